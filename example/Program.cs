// The host's part, which the game engine does: builds the objects of the two scenes, wired as the
// scripts' fields expect (blank objects stand for art), runs frames at a fixed time step and turns
// typed commands, one a line, into the player's input. Scene 0 is the level, scene 1 the shop.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// builds the scenes and plays the player's part
/// </summary>
public class Game
{
    /// <summary>
    /// Each step advances game time by this amount, times Time.timeScale, so "wait 60" is one
    /// second of game time at the normal scale.
    /// </summary>
    public const float FRAME = 1f / 60;

    /// <summary>
    /// These are set by the build of whichever scene was loaded last; after a load, the other
    /// scene's references still point at destroyed objects, which is why command checks the scene
    /// before it uses them.
    /// </summary>
    public static WeaponSelectionController shop;
    public static GameObject mainCamera;
    public static Button nextButton, prevButton, equipButton, playButton;

    public static GameObject player;
    public static vp_FPPlayerDamageHandler playerHealth;
    public static XP xp;
    public static ActivateZombies activateZombies;
    public static SoundEffects soundEffects;
    public static ZombieLean[] zombies;

    /// <summary>
    /// A snapshot of the scene's objects right after it was built, which status subtracts so that
    /// only objects created later are listed as spawned.
    /// </summary>
    static GameObject[] built;

    public static void Main()
    {
        start();
        Console.WriteLine(status());
        string line;
        // The loop ends at the end of input or on a line that is "quit" once spaces are trimmed.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            try
            {
                Console.WriteLine(command(line));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("usage: " + (Application.loadedLevel == 1 ? "next, prev, equip, play, back" : "fire X Z, move X Z, body N S, head N, damage N D, pickup A, shop") + ", wait N, quit");
            }
        }
    }

    /// <summary>Opens the shop and runs its first frame.</summary>
    public static void start()
    {
        // Engine.load(1) destroys every object and calls build(1), so the shop is rebuilt from
        // scratch, even when it is opened from the level.
        Engine.loadScene = build;
        Engine.load(1);
        // Start runs on each behaviour in this first frame, so the shop has set itself up before
        // status reads its texts.
        frames(1);
    }

    public static void frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Engine.step(FRAME);
        }
    }

    /// <summary>Clicks and messages land between frames; back and fire are input to one frame.</summary>
    public static string command(string line)
    {
        // Runs of spaces are ignored; an empty line gives the name "", which falls through to the
        // FormatException and so to the usage line.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        Func<int, float> number = i => float.Parse(words[i], CultureInfo.InvariantCulture);
        string name = words.FirstOrDefault() ?? "";
        bool inShop = Application.loadedLevel == 1;
        // The zombie is looked up before the branches, so a bad number fails at this point;
        // numbers are 1-based, and only body, head and damage in the level look one up.
        ZombieLean zombie = !inShop && new[] { "body", "head", "damage" }.Contains(name) ? zombies[(int)number(1) - 1] : null;
        if (name == "wait")
        {
            // The count is truncated, so "wait 2.5" runs 2 frames, and a count of zero or less
            // runs none.
            frames((int)number(1));
        }
        else if (inShop && name == "next")
        {
            click(nextButton, shop.next);
        }
        else if (inShop && name == "prev")
        {
            click(prevButton, shop.prev);
        }
        else if (inShop && name == "equip")
        {
            click(equipButton, shop.equipWeapon);
        }
        else if (inShop && name == "play")
        {
            click(playButton, shop.play);
        }
        else if (inShop && name == "back")
        {
            // The key is down for exactly one frame, because Engine.step clears the keys at the
            // end of each frame.
            Engine.press(KeyCode.Escape);
            frames(1);
        }
        else if (!inShop && name == "shop")
        {
            start();
        }
        else if (!inShop && name == "fire")
        {
            // The firing flag is set and the zombies are alerted at ground point (X, 0, Z) before
            // the frame runs, so that frame's Update calls see both.
            vp_FPWeaponHandler.isFiring = true;
            activateZombies.alertZombies(new Vector3(number(1), 0, number(2)));
            frames(1);
        }
        else if (!inShop && name == "move")
        {
            // This is a teleport with no frame run; the new position is seen at the next wait,
            // fire or back.
            player.transform.position = new Vector3(number(1), 0, number(2));
        }
        else if (zombie != null && !zombie)
        {
            return "zombie " + words[1] + " is gone";
        }
        else if (name == "body")
        {
            // The hit point is the zombie's own position.
            zombie.SendMessage("BodyHit", new Bullet { bulletStrength = number(2), hitPoint = zombie.transform.position });
        }
        else if (name == "head")
        {
            zombie.SendMessage("HeadHit", zombie.transform.position);
        }
        else if (name == "damage")
        {
            zombie.SendMessage("Damage", number(2));
        }
        else if (!inShop && name == "pickup")
        {
            player.SendMessage("pickup", new PickupParams { pickupType = PickupType.Cash, amount = (int)number(1) });
        }
        else
        {
            // This is reached by an unknown word and also by a command from the other scene (for
            // example, "next" in the level).
            throw new FormatException();
        }
        return status();
    }

    /// <summary>
    /// Mirrors a real click: a hidden button, or one made non-interactable, as ShopCamera does
    /// through setButtons, ignores the click.
    /// </summary>
    static void click(Button button, Action onClick)
    {
        if (button.gameObject.activeSelf && button.interactable)
        {
            onClick();
        }
    }

    public static string status()
    {
        if (Application.loadedLevel == 1)
        {
            Text[] specs = { shop.gunNameText, shop.damageText, shop.accuracyText, shop.fireRateText, shop.rangeText, shop.costText };
            return string.Format(CultureInfo.InvariantCulture, "shop (scene 1) | cash {0} | {1} | button {2} | prev {3}, next {4} | camera x {5:F1} | loading {6}",
                shop.playerCashText.text, string.Join(" ", specs.Select(t => t.text)), shop.equipButtonImg.sprite?.name,
                shown(prevButton.gameObject), shown(nextButton.gameObject), mainCamera.transform.position.x, shown(shop.loadingGO));
        }
        // Objects created since build are grouped by name. Copies made by Instantiate keep their
        // source's name, so two cash drops show as "cashPickup x2".
        string spawned = string.Join(", ", Engine.objects.Except(built).GroupBy(o => o.name).Select(g => g.Key + " x" + g.Count()));
        return string.Format(CultureInfo.InvariantCulture, "level (scene 0) | health {0:F3} | XP {1} | {2} | cash {3} | kills {4} | spawned: {5}",
            playerHealth.CurrentHealth, xp.xpTextGO.GetComponent<Text>().text, xp.multiplierImage.sprite?.name, xp.cashText.text, XP.zombiesKilled, spawned)
            + string.Concat(zombies.Select((z, i) => string.Format(CultureInfo.InvariantCulture, "\n  zombie {0} at {1} health {2} {3}{4}",
                i + 1, z.transform.position, z.health, z.transform.FindChild("zombie").GetComponent<Animation>().playing, z ? "" : " (gone)")));
    }

    static string shown(GameObject go)
    {
        return go.activeSelf ? "shown" : "hidden";
    }

    static void build(int level)
    {
        if (level == 1)
        {
            buildShop();
        }
        else
        {
            buildLevel();
        }
        built = Engine.objects.ToArray();
    }

    static T ui<T>(string name) where T : Component, new()
    {
        return new GameObject(name).AddComponent<T>();
    }

    static Sprite sprite(string name)
    {
        return new Sprite { name = name };
    }

    static void buildShop()
    {
        mainCamera = new GameObject("Main Camera");
        shop = new GameObject("WeaponSelection").AddComponent<WeaponSelectionController>();
        shop.mainCamera = mainCamera;
        shop.equipButtonImg = ui<Image>("equip");
        equipButton = shop.equipButtonImg.gameObject.AddComponent<Button>();
        shop.equipImage = sprite("equip");
        shop.equippedImage = sprite("equipped");
        shop.buyImage = sprite("buy");
        nextButton = ui<Button>("next");
        prevButton = ui<Button>("prev");
        shop.nextButtonGO = nextButton.gameObject;
        shop.prevButtonGO = prevButton.gameObject;
        shop.gunNameText = ui<Text>("gunName");
        shop.damageText = ui<Text>("damage");
        shop.accuracyText = ui<Text>("accuracy");
        shop.fireRateText = ui<Text>("fireRate");
        shop.rangeText = ui<Text>("range");
        shop.costText = ui<Text>("cost");
        shop.playerCashText = ui<Text>("playerCash");
        shop.loadingGO = new GameObject("loading");
        shop.loadingSkullGO = new GameObject("loadingSkull");
        playButton = ui<Button>("play");
        shop.playButton = playButton;
        mainCamera.AddComponent<ShopCamera>().buttons = new[] { nextButton, prevButton, equipButton, playButton };
    }

    static void buildLevel()
    {
        // The player is made inactive while it is wired, so the Awake of the damage handler and of
        // XP runs at SetActive(true), after every XP field is set; while the player is active,
        // AddComponent runs Awake at once.
        player = new GameObject("Player") { tag = "Player" };
        playerHealth = player.AddComponent<vp_FPPlayerDamageHandler>();
        player.SetActive(false);
        xp = player.AddComponent<XP>();
        xp.xpTextGO = ui<Text>("xpText").gameObject;
        xp.multiplierImage = ui<Image>("multiplier");
        xp.x1 = sprite("x1");
        xp.x2 = sprite("x2");
        xp.x3 = sprite("x3");
        xp.x4 = sprite("x4");
        xp.streakBar = ui<RectTransform>("streakBar").gameObject;
        xp.cashText = ui<Text>("cashText");
        player.SetActive(true);

        // The first within smelling range, the second within sight, eight more far off.
        float[] places = { 0, 6, 0, 12, 0, 40, 40, 0, -40, 0, 0, -40, 40, 40, -40, -40, -40, 40, 40, -40 };
        // Each pair of numbers is an X,Z spot: 20 numbers give 10 zombies, and zombie i+1 stands
        // at (places[2i], places[2i+1]), for example zombie 2 at (0, 12).
        zombies = Enumerable.Range(0, places.Length / 2).Select(i => zombie("zombie" + (i + 1), places[2 * i], places[2 * i + 1])).ToArray();

        activateZombies = new GameObject("ActivateZombies").AddComponent<ActivateZombies>();
        GameObject ambient = new GameObject("SoundEffects");
        soundEffects = ambient.AddComponent<SoundEffects>();
        soundEffects.source = ambient.AddComponent<AudioSource>();
        soundEffects.background = new AudioClip { name = "background" };
    }

    static ZombieLean zombie(string name, float x, float z)
    {
        GameObject go = new GameObject(name) { tag = "zombie" };
        go.transform.position = new Vector3(x, 0, z);
        // This uses the same inactive trick as the player, so ZombieLean's Awake sees its
        // colliders, blood, prefabs and clips.
        go.SetActive(false);
        child(go, "zombie").AddComponent<Animation>();
        go.AddComponent<AudioSource>();
        go.AddComponent<CharacterController>();
        ZombieLean zombie = go.AddComponent<ZombieLean>();
        zombie.bodyCol = go.AddComponent<CapsuleCollider>();
        zombie.bodyHitXP = 10;
        zombie.headHitXP = 50;
        // The head blood's particle system sits on a grandchild named "Blood_streak01" under this
        // child.
        zombie.headBlood = child(go, "headBlood");
        child(zombie.headBlood, "Blood_streak01").AddComponent<ParticleSystem>();
        zombie.healthPref = prefab("healthPickup");
        zombie.cashPref = prefab("cashPickup");
        zombie.ammoPref = prefab("ammoPickup");
        zombie.grenadePref = prefab("grenadePickup");
        zombie.idleSound1 = new AudioClip { name = "idle1" };
        zombie.idleSound2 = new AudioClip { name = "idle2" };
        zombie.awaredSound1 = new AudioClip { name = "awared1" };
        zombie.awaredSound2 = new AudioClip { name = "awared2" };
        zombie.attackingSound1 = new AudioClip { name = "attacking1" };
        zombie.attackingSound2 = new AudioClip { name = "attacking2" };
        zombie.zombieDiedClip1 = new AudioClip { name = "died1" };
        zombie.zombieDiedClip2 = new AudioClip { name = "died2" };
        go.SetActive(true);
        return zombie;
    }

    /// <summary>
    /// Setting the parent leaves the local position at zero, so the child's world position follows
    /// its parent's.
    /// </summary>
    static GameObject child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>A blank prefab: inactive, so it is not part of the scene's play.</summary>
    static GameObject prefab(string name)
    {
        // The prefab stays in the scene's object list and so is part of built; copies made with
        // Instantiate start active, because Instantiate does not copy the active state.
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }
}
