// Replacement for the iTween tweening library: the calls that the scripts make (Hash, MoveBy,
// RotateBy, ScaleFrom, LoopType.loop). A tween is a component on its object that moves, rotates
// or scales it linearly over "time" seconds, sends its "onstart" and "oncomplete" messages to that
// object, starts again with looptype loop, and uses unscaled time with "ignoretimescale".
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum LoopType
    {
        none,
        loop
    }

    string kind;
    Hashtable args;
    Vector3 from, to;
    float elapsed;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    /// <summary>Moves by "x", "y" and "z" units.</summary>
    public static void MoveBy(GameObject target, Hashtable args)
    {
        launch(target, args, "move");
    }

    /// <summary>Rotates by "x", "y" and "z" full turns.</summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        launch(target, args, "rotate");
    }

    /// <summary>Sets the scale to "scale" at once, then takes it back to the one it had.</summary>
    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        launch(target, args, "scale");
    }

    /// <summary>
    /// A tween of the same kind already running on the object is finished first, then restarted.
    /// </summary>
    static void launch(GameObject target, Hashtable args, string kind)
    {
        iTween tween = target.components.OfType<iTween>().FirstOrDefault(t => t.kind == kind);
        if (tween == null)
        {
            tween = target.AddComponent<iTween>();
        }
        else
        {
            tween.apply(tween.to);
        }
        tween.kind = kind;
        tween.args = args;
        tween.elapsed = 0;
        tween.from = tween.current();
        Vector3 amount = new Vector3(number(args, "x", 0), number(args, "y", 0), number(args, "z", 0));
        tween.to = kind == "move" ? tween.from + amount : kind == "rotate" ? tween.from + amount * 360 : tween.from;
        if (kind == "scale")
        {
            tween.from = (Vector3)args["scale"];
            tween.apply(tween.from);
        }
        tween.send("onstart");
    }

    void Update()
    {
        if (kind == null)
        {
            return;
        }
        elapsed += args["ignoretimescale"] is true ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = number(args, "time", 1);
        apply(Vector3.Lerp(from, to, elapsed / time));
        if (elapsed < time)
        {
            return;
        }
        if (args["looptype"] is LoopType.loop)
        {
            elapsed = 0;
            return;
        }
        kind = null;
        Destroy(this);
        send("oncomplete");
    }

    Vector3 current()
    {
        return kind == "move" ? transform.position : kind == "rotate" ? transform.rotation.eulerAngles : transform.localScale;
    }

    void apply(Vector3 value)
    {
        if (kind == "move")
        {
            transform.position = value;
        }
        else if (kind == "rotate")
        {
            transform.rotation = Quaternion.Euler(value.x, value.y, value.z);
        }
        else
        {
            transform.localScale = value;
        }
    }

    void send(string key)
    {
        if (args[key] is string message)
        {
            gameObject.SendMessage(message, null, SendMessageOptions.DontRequireReceiver);
        }
    }

    static float number(Hashtable args, string key, float missing)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : missing;
    }
}
