using UnityEngine;

/// <summary>
/// small animations of game objects
/// </summary>
public class AnimateGO
{
    /// <summary>
    /// Pops the object to the given scale at once and takes it back to its own over half a second.
    /// </summary>
    public static void scaleTo(Vector3 scale, GameObject go)
    {
        iTween.ScaleFrom(go, iTween.Hash("scale", scale, "time", 0.5f));
    }
}
