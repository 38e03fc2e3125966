/*
 * Starts a level from the shop with a fixed seed and 500 cash, then drives it through text
 * commands, each returning a status line. It checks zombie animations and movement, health and
 * blood, XP and streak scoring, the streak bar, and cash pickups. Every test, and every block
 * within one, calls level first to reset the shared Game state before changing anything.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>Plays from the shop with 500 cash saved; the level is loaded, its first frame not yet run.</summary>
    static void level()
    {
        // Fixes the random sequence so each call starts the same way; the exact positions,
        // animations and spawn counts asserted below depend on it.
        UnityEngine.Random.seed = 7;
        ShopTests.open(500);
        // Play only asks for the level; one wait step is needed before the level is loaded.
        run("play", "wait 1");
    }

    static string run(params string[] commands)
    {
        // Only the last command's status comes back.
        return ShopTests.run(commands);
    }

    static ZombieLean zombie(int n)
    {
        // Zombies are numbered from 1 here; Game.zombies is indexed from 0.
        return Game.zombies[n - 1];
    }

    static string animation(int n)
    {
        // Returns the animation playing on the child named "zombie", where the model's animation
        // lives.
        return zombie(n).transform.FindChild("zombie").GetComponent<Animation>().playing;
    }

    [Fact]
    public void ambientSoundLoopsTheBackgroundClipAtVolumeThreeTenths()
    {
        level();
        run("wait 1");

        AudioSource source = Game.soundEffects.source;
        Assert.Equal("background", source.clip.name);
        Assert.True(source.loop);
        Assert.Equal(0.3f, source.volume);
        Assert.True(source.isPlaying);
    }

    [Fact]
    public void zombiesNoticeThePlayerBySmellGunshotAndNearbySound()
    {
        level();
        run("wait 300");
        Assert.Equal("attack1", animation(1));

        level();
        // With smell turned off and the zombies set 4 units ahead and behind, only the gunshot can
        // make them notice.
        zombie(1).smellingPower = 0;
        zombie(1).transform.position = new Vector3(0, 0, 4);
        zombie(2).smellingPower = 0;
        zombie(2).transform.position = new Vector3(0, 0, -4);
        run("fire 100 100", "wait 300");
        Assert.Equal("attack1", animation(1));
        Assert.Equal("attack1", animation(2));

        level();
        // The shot at (0, 12) makes zombie 2 notice through nearby sound.
        run("fire 0 12", "wait 400");
        Assert.Equal("attack1", animation(2));
    }

    [Fact]
    public void alertReachesTheZombiesWithinFifteenUnitsOnly()
    {
        level();
        run("fire 40 14", "wait 30");

        // Zombie 4 stays at (40, 0, 0), while zombies 7 and 3 end up more than one unit from the
        // points checked.
        Assert.Equal("(40.0, 0.0, 0.0)", zombie(4).transform.position.ToString());
        Assert.True(Vector3.Distance(zombie(7).transform.position, new Vector3(40, 0, 40)) > 1);
        Assert.True(Vector3.Distance(zombie(3).transform.position, new Vector3(0, 0, 40)) > 1);
    }

    [Fact]
    public void zombieChasesAndAttacksInSightLosesHimBeyondItAndEatsOnceHeIsDead()
    {
        level();
        run("wait 300");
        Assert.Equal("attack1", animation(1));
        Assert.True(Vector3.Distance(zombie(1).transform.position, Game.player.transform.position) < zombie(1).attackRange);
        Assert.True(Game.playerHealth.CurrentHealth < 1);

        // At zero health, zombie 1 plays falldown on the next step and idlefloor on the step
        // after.
        Game.playerHealth.CurrentHealth = 0;
        run("wait 1");
        Assert.Equal("falldown", animation(1));
        run("wait 1");
        Assert.Equal("idlefloor", animation(1));

        level();
        // Moving 100 units away takes the player out of sight, so zombie 1 goes back to idlebreak.
        run("wait 10", "move 0 -100", "wait 1");
        Assert.Equal("idlebreak", animation(1));
    }

    [Fact]
    public void hitsTakeHealthWithBloodAndAHeadShotKills()
    {
        level();
        run("wait 1");

        // A 0.3 hit leaves 70 health and spawns six blood bursts at the zombie's x and z, at
        // height 1.
        Assert.Contains("spawned: Blood_Explosion x6", run("damage 1 0.3"));
        Assert.Equal(70, zombie(1).health, 3);
        Vector3 at = zombie(1).transform.position;
        Assert.All(Engine.objects.Where(o => o.name == "Blood_Explosion"), o => Assert.Equal(new Vector3(at.x, 1, at.z).ToString(), o.transform.position.ToString()));

        // A body hit of 20 leaves 50 health, and the count grows to seven, the newest burst at the
        // zombie's own position.
        Assert.Contains("spawned: Blood_Explosion x7", run("body 1 20"));
        Assert.Equal(50, zombie(1).health, 3);
        Assert.Equal(at, Engine.objects.Last().transform.position);
        run("wait 1");
        Assert.Equal("hit", animation(1));

        run("head 3");
        Assert.Equal(0, zombie(3).health);
        Assert.True(zombie(3).headBlood.activeSelf);
        Assert.True(zombie(3).headBlood.transform.FindChild("Blood_streak01").GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void deathRewardsXpTimesTheMultiplierCountsTheKillAndDropsOnlyAfterFiveKills()
    {
        level();
        run("wait 1");
        // Ten streak seconds give the x2 shown after the kill.
        Game.xp.streakSeconds = 10;
        run("wait 1", "head 2", "wait 1");

        Assert.Equal("die", animation(2));
        Assert.StartsWith("died", zombie(2).GetComponent<AudioSource>().clip.name);
        Assert.Contains("XP 100 | x2 | cash 0 | kills 1", Game.status());
        run("wait 290");
        // The body stays for 290 more steps and is gone within 20 more; this relies on Unity's
        // object-to-bool conversion.
        Assert.True(zombie(2));
        run("wait 20");
        Assert.False(zombie(2));

        level();
        run("wait 1");
        XP.zombiesKilled = 5;
        // With five kills preset, the first kill spawns nothing, and a pickup shows only after
        // kills 2 to 8.
        Assert.EndsWith("spawned: ", run("head 1", "wait 1").Split('\n')[0]);
        for (int n = 2; n <= 8; n++)
        {
            run("head " + n, "wait 1");
        }
        Assert.Contains("Pickup x", Game.status());
    }

    [Fact]
    public void scoringPopsTheXpAndTheStreakSetsTheMultiplierAndTheBar()
    {
        level();
        run("wait 1", "head 5", "wait 1");
        // A kill pops the XP text to scale 4 and sets the streak to 3 seconds; 60 steps later the
        // scale is back to 1 and 1.5 seconds remain.
        Assert.Equal(4, Game.xp.xpTextGO.transform.localScale.x);
        Assert.Equal(3, Game.xp.streakSeconds);
        run("wait 60");
        Assert.Equal(1, Game.xp.xpTextGO.transform.localScale.x);
        Assert.Equal(1.5f, Game.xp.streakSeconds, 0.01f);

        // Each pair is streak seconds and the expected multiplier. Order matters: 3 seconds shows
        // x4 right after 30, but x1 right after 0.
        string[] steps = { "30 x4", "3 x4", "0 x1", "3 x1", "10 x2", "20 x3" };
        foreach (string step in steps)
        {
            Game.xp.streakSeconds = float.Parse(step.Split(' ')[0]);
            Assert.Contains("| " + step.Split(' ')[1] + " |", run("wait 1"));
        }
        RectTransform bar = Game.xp.streakBar.GetComponent<RectTransform>();
        // The bar scale is seconds * 1.5 / 40, and its x is -259 + scale * 48. At 60 seconds the
        // scale caps at 1.5, giving x = -259 + 72 = -187.
        Assert.Equal(Game.xp.streakSeconds * 1.5f / 40, bar.localScale.x, 0.001f);
        Assert.Equal(-259 + bar.localScale.x * 48, bar.localPosition.x, 0.01f);
        Game.xp.streakSeconds = 60;
        run("wait 1");
        Assert.Equal(1.5f, bar.localScale.x);
        Assert.Equal(-187, bar.localPosition.x, 0.01f);
    }

    [Fact]
    public void cashPickupsShowAndAreSavedForTheShop()
    {
        level();
        // A 50 pickup shows as cash at once and is saved on top of the 500, so the shop opens with
        // 550.
        Assert.Contains("| cash 50 |", run("wait 1", "pickup 50", "wait 1"));
        Assert.Equal(550, PlayerPrefs.GetInt(WeaponSelectionController.PLAYER_CASH));
        Assert.StartsWith("shop (scene 1) | cash 550 |", run("shop"));
    }
}
