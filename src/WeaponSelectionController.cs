/*
 * Drives a weapon shop screen where the player steps through weapons 1 to maxWeapons, sees each
 * one's stats, and buys, equips or starts a level. Ownership, the equipped weapon and cash live in
 * PlayerPrefs, so each change is written there first and the screen is then refreshed from it. The
 * equip button's sprite doubles as state: updateLocks sets it from the saved lock flags for
 * currentWeapon, and equipWeapon branches on it, so updateLocks must run after every change of
 * currentWeapon or of the saved data. Stepping between weapons slides the camera sideways by one
 * gap per weapon with iTween.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// main weapon selection controller
/// </summary>
public class WeaponSelectionController : MonoBehaviour
{
    public GameObject mainCamera;
    public Image equipButtonImg;
    public Sprite equipImage, equippedImage,buyImage;

    public GameObject nextButtonGO, prevButtonGO;

    public  Text gunNameText, damageText, accuracyText, fireRateText, rangeText, costText;

    public Text playerCashText;

    public GameObject loadingGO, loadingSkullGO;

    public Button playButton;

    /// <summary>
    /// PlayerPrefs keys; XP reads and writes PLAYER_CASH through this field too, so both screens
    /// share one saved cash total.
    /// </summary>
    [HideInInspector]
    public static string EQUIPED_WEAPON = "equipedWeapon";
    [HideInInspector]
    public static string PLAYER_CASH = "playerCash";
    [HideInInspector]
    public static string PLAYER_XP = "playerXP";

    /// <summary>
    /// Cash shown on screen; after a purchase it lags the saved total, and Update counts it down
    /// until the two match.
    /// </summary>
    int playerCash;

    /// <summary>
    /// One-based index of the weapon in view, 1 to maxWeapons; it selects the WeaponSpecs entry and
    /// the "weapon" + index lock key.
    /// </summary>
    int currentWeapon = 1;

    int equipedWeapon = 1;


    /// <summary>
    /// Camera travel per weapon step along x; with 80, next moves the camera +80 and prev moves it
    /// -80.
    /// </summary>
    public int gap = 80; 

    /// <summary>
    /// Number of weapons; setupLocks, the nav buttons and next use it, while updateWeaponSpecs and
    /// tryToBuy have branches only for weapons 1 to 8.
    /// </summary>
    public int maxWeapons = 8;

    public Image weapons;


    /// <summary>
    /// Sign of the next camera move: +1 for next and -1 for prev, set just before adjustCameraPos
    /// reads it.
    /// </summary>
    float offset = 1.5f;

    // Use this for initialization
    void Start ()
    {
        // Restores normal time so the iTween camera moves, which run on scaled time, play at full
        // speed.
        Time.timeScale = 1;

        //audio
        if(PlayerPrefs.GetInt("sound") == 0)
        {
            AudioListener.pause = true;
        }

        else
        {
            AudioListener.pause = false;
        }

        loadingGO.SetActive(false);

        currentWeapon = 1;

        offset = 1f;

        equipedWeapon = PlayerPrefs.GetInt(EQUIPED_WEAPON, 1);

        playerCash = PlayerPrefs.GetInt(PLAYER_CASH, 0);

        playerCashText.text = playerCash.ToString();

        updateNavButtons();

        updateWeaponSpecs();

        // setupLocks must run before updateLocks: on a first launch it creates the lock flags, so
        // weapon 1 then reads as unlocked and equipped instead of showing the buy sprite.
        setupLocks();

        updateLocks();

        AdsManager.ShowBanner();

        AdsManager.ShowAdmobInterstitial();
    }


    /// <summary>
    /// Runs only when no weapon1 flag has been saved yet: weapon 1 is unlocked and equipped, and
    /// weapons 2 to maxWeapons are marked locked. Flags that already exist are left as they are.
    /// </summary>
    void setupLocks()
    {
        //unlock first weapon only
        if(PlayerPrefs.GetString("weapon1", string.Empty) == string.Empty)
        {
            print("setting up locks");

            PlayerPrefs.SetString("weapon1", "unlocked");
            PlayerPrefs.SetInt(EQUIPED_WEAPON, 1); 
            for (int i = 2; i <= maxWeapons; i++)
            {
                PlayerPrefs.SetString("weapon" + i, "locked");
            }
        }

            
    }

    /// <summary>
    /// Sets the equip button sprite for currentWeapon: equipped if it is unlocked and saved as
    /// equipped, equip if it is only unlocked, buy otherwise. Any value other than "unlocked",
    /// including a missing key, counts as locked.
    /// </summary>
    void updateLocks()
    {
        if(PlayerPrefs.GetString("weapon" + currentWeapon) == "unlocked")
        {
            print("weapon" + currentWeapon + " is unlocked");

            if(PlayerPrefs.GetInt(EQUIPED_WEAPON) == currentWeapon)
            {
                equipButtonImg.sprite = equippedImage;
            }

            else
            {
                equipButtonImg.sprite = equipImage;
            }
        }

        else
        {
            print("weapon" + currentWeapon + " is locked");

            equipButtonImg.sprite = buyImage;
        }
    }

    // Update is called once per frame
    void Update () {

        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape goes back to the scene one build index before this one.
            Application.LoadLevel(Application.loadedLevel - 1);
        }

        // Counts the displayed cash down by one per frame until it matches the saved total; for
        // example, 500 shown after a 50-cost purchase saved 450 takes 50 frames to settle. It
        // never counts up.
        if(playerCash > PlayerPrefs.GetInt(PLAYER_CASH))
        {
            playerCash--;
            playerCashText.text = playerCash.ToString();
        }
    }



    /// <summary>
    /// Steps to the next weapon; at the last one nothing moves, but the nav buttons are still
    /// refreshed.
    /// </summary>
    public void next()
    {
        if(currentWeapon < maxWeapons)
        {
            currentWeapon++;

            offset = 1f;
            // The camera move starts before the texts and the button change, so the stats update
            // at once while the camera is still travelling.
            adjustCameraPos();
            updateWeaponSpecs();
            updateLocks();
        }

        updateNavButtons();

        print("current weapon: " + currentWeapon) ;
        
    }

    /// <summary>
    /// Mirror of next with a negative offset; weapon 1 is the lower bound.
    /// </summary>
    public void prev()
    {
        if (currentWeapon > 1)
        {
            currentWeapon--;
            offset = -1f;
            adjustCameraPos();
            updateWeaponSpecs();
            updateLocks();
        }

        updateNavButtons();

        print("current weapon: " + currentWeapon);
        

    }

    /// <summary>
    /// Acts on what the button shows: equip saves currentWeapon as equipped, buy attempts a
    /// purchase, and equipped does nothing. updateLocks then changes the sprite, so buy becomes
    /// equip once tryToBuy has saved the weapon as unlocked; a failed purchase leaves it on buy.
    /// </summary>
    public void equipWeapon()
    {
        if (equipButtonImg.sprite != equippedImage)
        {
            if (equipButtonImg.sprite == equipImage)
            {
                PlayerPrefs.SetInt(EQUIPED_WEAPON, currentWeapon);
            }

            else if (equipButtonImg.sprite == buyImage)
            {
                tryToBuy();
            }

            updateLocks();
        }

        else
        {
            print("weapon already equipped");
        }
    }

    /// <summary>
    /// Charges the WeaponSpecs cost of currentWeapon only when cash is strictly greater than that
    /// cost, so exactly 50 cash does not buy a 50-cost pistol. On success the reduced total and the
    /// unlock flag are saved, while playerCash is left unchanged for Update to count down. Buying
    /// does not equip the weapon.
    /// </summary>
    void tryToBuy()
    {
        switch(currentWeapon)
        {
            case 1:

                if(playerCash > WeaponSpecs.revolver.cost)
                {
                    PlayerPrefs.SetInt(PLAYER_CASH, playerCash - WeaponSpecs.revolver.cost);
                    PlayerPrefs.SetString("weapon1", "unlocked");
                }
                break;

            case 2:

                if (playerCash > WeaponSpecs.pistol.cost)
                {
                    PlayerPrefs.SetInt(PLAYER_CASH, playerCash - WeaponSpecs.pistol.cost);
                    PlayerPrefs.SetString("weapon2", "unlocked");
                }
                break;

            case 3:

                if (playerCash > WeaponSpecs.oldMachineGun.cost)
                {
                    PlayerPrefs.SetInt(PLAYER_CASH, playerCash - WeaponSpecs.oldMachineGun.cost);
                    PlayerPrefs.SetString("weapon3", "unlocked");
                }
                break;

            case 4:

                if (playerCash > WeaponSpecs.assaultRifle.cost)
                {
                    PlayerPrefs.SetInt(PLAYER_CASH, playerCash - WeaponSpecs.assaultRifle.cost);
                    PlayerPrefs.SetString("weapon4", "unlocked");
                }
                break;

            case 5:

                if (playerCash > WeaponSpecs.shotgun.cost)
                {
                    PlayerPrefs.SetInt(PLAYER_CASH, playerCash - WeaponSpecs.shotgun.cost);
                    PlayerPrefs.SetString("weapon5", "unlocked");
                }
                break;

            case 6:

                if (playerCash > WeaponSpecs.ak47.cost)
                {
                    PlayerPrefs.SetInt(PLAYER_CASH, playerCash - WeaponSpecs.ak47.cost);
                    PlayerPrefs.SetString("weapon6", "unlocked");
                }
                break;

            case 7:

                if (playerCash > WeaponSpecs.skorpian.cost)
                {
                    PlayerPrefs.SetInt(PLAYER_CASH, playerCash - WeaponSpecs.skorpian.cost);
                    PlayerPrefs.SetString("weapon7", "unlocked");
                }
                break;

            case 8:

                if (playerCash > WeaponSpecs.ump45.cost)
                {
                    PlayerPrefs.SetInt(PLAYER_CASH, playerCash - WeaponSpecs.ump45.cost);
                    PlayerPrefs.SetString("weapon8", "unlocked");
                }
                break;
        }

        // Shows the amount from before the purchase; Update then animates it down to the saved
        // total.
        playerCashText.text = playerCash.ToString();
    }




    /// <summary>
    /// Fills the stat texts from the WeaponSpecs entry for currentWeapon, giving stats a % suffix
    /// and cost a $ suffix. An index outside 1 to 8 matches no branch and leaves the previous texts
    /// in place.
    /// </summary>
    void updateWeaponSpecs()
    {
        if (currentWeapon == 1)
        {
            gunNameText.text = WeaponSpecs.revolver.name;

            damageText.text = WeaponSpecs.revolver.damage.ToString() + "%";

            accuracyText.text = WeaponSpecs.revolver.accuracy.ToString() + "%";

            fireRateText.text = WeaponSpecs.revolver.fireRate.ToString() + "%";

            rangeText.text = WeaponSpecs.revolver.range.ToString() + "%";

            costText.text = WeaponSpecs.revolver.cost.ToString() + "$";
        }

        else if (currentWeapon == 2)
        {
            gunNameText.text = WeaponSpecs.pistol.name;

            damageText.text = WeaponSpecs.pistol.damage.ToString() + "%";

            accuracyText.text = WeaponSpecs.pistol.accuracy.ToString() + "%";

            fireRateText.text = WeaponSpecs.pistol.fireRate.ToString() + "%";

            rangeText.text = WeaponSpecs.pistol.range.ToString() + "%";

            costText.text = WeaponSpecs.pistol.cost.ToString() + "$";
        }

        else if (currentWeapon == 3)
        {
            gunNameText.text = WeaponSpecs.oldMachineGun.name;

            damageText.text = WeaponSpecs.oldMachineGun.damage.ToString() + "%";

            accuracyText.text = WeaponSpecs.oldMachineGun.accuracy.ToString() + "%";

            fireRateText.text = WeaponSpecs.oldMachineGun.fireRate.ToString() + "%";

            rangeText.text = WeaponSpecs.oldMachineGun.range.ToString() + "%";

            costText.text = WeaponSpecs.oldMachineGun.cost.ToString() + "$";
        }

        else if (currentWeapon == 4)
        {
            gunNameText.text = WeaponSpecs.assaultRifle.name;

            damageText.text = WeaponSpecs.assaultRifle.damage.ToString() + "%";

            accuracyText.text = WeaponSpecs.assaultRifle.accuracy.ToString() + "%";

            fireRateText.text = WeaponSpecs.assaultRifle.fireRate.ToString() + "%";

            rangeText.text = WeaponSpecs.assaultRifle.range.ToString() + "%";

            costText.text = WeaponSpecs.assaultRifle.cost.ToString() + "$";
        }

        else if (currentWeapon == 5)
        {
            gunNameText.text = WeaponSpecs.shotgun.name;

            damageText.text = WeaponSpecs.shotgun.damage.ToString() + "%";

            accuracyText.text = WeaponSpecs.shotgun.accuracy.ToString() + "%";

            fireRateText.text = WeaponSpecs.shotgun.fireRate.ToString() + "%";

            rangeText.text = WeaponSpecs.shotgun.range.ToString() + "%";

            costText.text = WeaponSpecs.shotgun.cost.ToString() + "$";
        }

        else if (currentWeapon == 6)
        {
            gunNameText.text = WeaponSpecs.ak47.name;

            damageText.text = WeaponSpecs.ak47.damage.ToString() + "%";

            accuracyText.text = WeaponSpecs.ak47.accuracy.ToString() + "%";

            fireRateText.text = WeaponSpecs.ak47.fireRate.ToString() + "%";

            rangeText.text = WeaponSpecs.ak47.range.ToString() + "%";

            costText.text = WeaponSpecs.ak47.cost.ToString() + "$";
        }

        else if (currentWeapon == 7)
        {
            gunNameText.text = WeaponSpecs.skorpian.name;

            damageText.text = WeaponSpecs.skorpian.damage.ToString() + "%";

            accuracyText.text = WeaponSpecs.skorpian.accuracy.ToString() + "%";

            fireRateText.text = WeaponSpecs.skorpian.fireRate.ToString() + "%";

            rangeText.text = WeaponSpecs.skorpian.range.ToString() + "%";

            costText.text = WeaponSpecs.skorpian.cost.ToString() + "$";
        }

        else if (currentWeapon == 8)
        {
            gunNameText.text = WeaponSpecs.ump45.name;

            damageText.text = WeaponSpecs.ump45.damage.ToString() + "%";

            accuracyText.text = WeaponSpecs.ump45.accuracy.ToString() + "%";

            fireRateText.text = WeaponSpecs.ump45.fireRate.ToString() + "%";

            rangeText.text = WeaponSpecs.ump45.range.ToString() + "%";

            costText.text = WeaponSpecs.ump45.cost.ToString() + "$";
        }
       
    }



    /// <summary>
    /// Disables the play button so repeated taps cannot start a second load, shows the loading
    /// overlay, and spins the skull -3 turns on z every 10 seconds, looping on unscaled time.
    /// </summary>
    public void play()
    {
        playButton.interactable = false;

        loadingGO.SetActive(true);

        iTween.RotateBy(loadingSkullGO, iTween.Hash("z", -3, "time", 10, "looptype", iTween.LoopType.loop, "ignoretimescale", true));
        StartCoroutine(loadLevel());
       
    }

    IEnumerator loadLevel()
    {
        // Loads the scene whose build index was saved under
        // LevelSelectionController.SELECTED_LEVEL; the coroutine resumes when the load completes.
        AsyncOperation async = Application.LoadLevelAsync(PlayerPrefs.GetInt(LevelSelectionController.SELECTED_LEVEL));
        yield return async;

        print("loading complete");
    }

    /// <summary>
    /// Hides prev on weapon 1 and next on the last weapon, and shows both in between; with
    /// maxWeapons at 1, both are hidden.
    /// </summary>
    void updateNavButtons()
    {
        if(currentWeapon == 1)
        {
            prevButtonGO.SetActive(false);
        }

        else
        {
            prevButtonGO.SetActive(true);
        }

        if (currentWeapon == maxWeapons)
        {
            nextButtonGO.SetActive(false);
        }

        else
        {
            nextButtonGO.SetActive(true);
        }
    }


    /// <summary>
    /// Moves the camera by offset * gap on x over 2 seconds, relative to its current position, so
    /// each call shifts the view by one weapon slot.
    /// </summary>
    void adjustCameraPos()
    {
       
        iTween.MoveBy(mainCamera, iTween.Hash("x", offset * gap, "time", 2, "onstart", "deactivateButtons", "oncomplete", "activateButtons"));
    }

    
}
