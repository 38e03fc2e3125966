/*
 * Shared helpers for these tests and LevelTests. open wipes the saved data, sets the cash and
 * starts the game as a launch would; run feeds commands and returns the last status; printed
 * captures console output. The tests check first-launch defaults, browsing, buying, equipping,
 * play and back. Parallel runs are turned off because PlayerPrefs, the console and Game's state
 * are shared statics.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopTests
{
    const string CASH = "playerCash";

    /// <summary>Opens the shop on fresh saved data with the given cash, as the program starts.</summary>
    public static void open(int cash)
    {
        // Clearing first stops weapons, the equipped weapon or the sound setting from an earlier
        // test leaking in.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt(CASH, cash);
        Game.start();
    }

    public static string run(params string[] commands)
    {
        // Stays null when no commands are given.
        string shown = null;
        foreach (string command in commands)
        {
            shown = Game.command(command);
        }
        return shown;
    }

    public static string printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // The console is restored even if the action throws, so later output isn't swallowed.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    [Fact]
    public void firstLaunchUnlocksWeaponOneAndShowsItWithTheSavedCash()
    {
        string output = printed(() => open(500));

        Assert.Equal("unlocked", PlayerPrefs.GetString("weapon1"));
        Assert.Equal(1, PlayerPrefs.GetInt("equipedWeapon"));
        Assert.All(Enumerable.Range(2, 7), i => Assert.Equal("locked", PlayerPrefs.GetString("weapon" + i)));
        Assert.Equal("shop (scene 1) | cash 500 | Colt M1892 20% 60% 20% 40% 0$ | button equipped | prev hidden, next shown | camera x 0.0 | loading hidden", Game.status());
        Assert.Contains("ads: banner asked for", output);
        Assert.Contains("ads: interstitial asked for", output);
        // With no sound setting saved, audio starts paused; a saved "sound" of 1 unpauses it.
        Assert.True(AudioListener.pause);
    }

    [Fact]
    public void laterLaunchKeepsPurchasesAndTheSoundSetting()
    {
        open(500);
        PlayerPrefs.SetString("weapon3", "unlocked");
        PlayerPrefs.SetInt("equipedWeapon", 3);
        PlayerPrefs.SetInt("sound", 1);
        // Starting again without open keeps the saved data, as a later launch would.
        Game.start();

        Assert.Equal("unlocked", PlayerPrefs.GetString("weapon3"));
        Assert.False(AudioListener.pause);
        Assert.Contains("button equipped", run("next", "wait 125", "next"));
    }

    [Fact]
    public void browsingSlidesTheCameraWithTheButtonsBlockedAndHidesPrevAndNextAtTheEnds()
    {
        open(0);

        // The text switches to weapon 2 at once while the camera is still at 0.
        Assert.Equal("shop (scene 1) | cash 0 | Beretta M9 30% 50% 35% 60% 50$ | button buy | prev shown, next shown | camera x 0.0 | loading hidden", run("next"));
        // Weapons sit 80 units apart: 60 steps reach halfway (40) with next blocked, and 125 reach
        // 80 with it enabled again. Weapon 8 ends at 560.
        Assert.Contains("camera x 40.0", run("next", "wait 60"));
        Assert.False(Game.nextButton.interactable);
        Assert.Contains("camera x 80.0", run("wait 65"));
        Assert.True(Game.nextButton.interactable);

        for (int i = 3; i <= 8; i++)
        {
            run("next", "wait 125");
        }
        Assert.Equal("shop (scene 1) | cash 0 | UMP-45 85% 70% 85% 95% 1000$ | button buy | prev shown, next hidden | camera x 560.0 | loading hidden", Game.status());
        Assert.Contains("Skorpion VZ.61 70% 75% 95% 85% 800$ | button buy | prev shown, next shown | camera x 560.0", run("prev"));
    }

    [Fact]
    public void buyingNeedsMoreCashThanTheCostAndCountsTheShownCashDown()
    {
        open(50);
        // Cash equal to the 50$ cost is not enough, so nothing is bought.
        Assert.Contains("cash 50 | Beretta M9 30% 50% 35% 60% 50$ | button buy", run("next", "wait 125", "equip", "wait 1"));
        Assert.Equal("locked", PlayerPrefs.GetString("weapon2"));

        open(500);
        Assert.Contains("cash 500 | Beretta M9 30% 50% 35% 60% 50$ | button equip", run("next", "wait 125", "equip"));
        Assert.Equal(450, PlayerPrefs.GetInt(CASH));
        Assert.Equal("unlocked", PlayerPrefs.GetString("weapon2"));
        // The saved cash drops to 450 at once, while the shown cash counts down by 1 a step: 499
        // after 1, 450 after 50, then it stays.
        Assert.Contains("cash 499 |", run("wait 1"));
        Assert.Contains("cash 450 |", run("wait 49"));
        Assert.Contains("cash 450 |", run("wait 10"));
    }

    [Fact]
    public void equippingAnOwnedWeaponSavesItOnce()
    {
        open(500);
        PlayerPrefs.SetString("weapon2", "unlocked");

        Assert.Contains("button equip |", run("next", "wait 125"));
        Assert.Contains("button equipped", run("equip"));
        Assert.Equal(2, PlayerPrefs.GetInt("equipedWeapon"));
        Assert.Contains("weapon already equipped", printed(() => run("equip")));
        Assert.Equal(2, PlayerPrefs.GetInt("equipedWeapon"));
        // The Colt is no longer the equipped weapon, so its button offers equip.
        Assert.Contains("Colt M1892 20% 60% 20% 40% 0$ | button equip |", run("prev"));
    }

    [Fact]
    public void playDisablesItselfShowsTheSpinningSkullAndLoadsTheSavedLevel()
    {
        open(0);
        GameObject skull = Game.shop.loadingSkullGO;

        // The scene change waits a step: the button is disabled and scene 1 is still loaded.
        Assert.EndsWith("loading shown", run("play"));
        Assert.False(Game.playButton.interactable);
        Assert.Equal(1, Application.loadedLevel);
        Assert.StartsWith("level (scene 0) |", run("wait 1"));
        Assert.Equal(0, Application.loadedLevel);
        // One step turns the skull by -1.8 degrees, which reads back as 358.2.
        Assert.Equal(360 - 1.8f, skull.transform.rotation.eulerAngles.z, 0.01f);
    }

    [Fact]
    public void escapeLoadsTheSceneOneIndexEarlier()
    {
        open(0);

        // Back from scene 1 goes to scene 0.
        Assert.StartsWith("level (scene 0) |", run("back"));
        Assert.Equal(0, Application.loadedLevel);
    }
}
