/*
 * Keeps one run's score, kill count and cash earned, along with a kill streak that scales XP. Each
 * addXP adds 3 streak seconds, and Update drains them at 1.5 per second and derives from them a
 * multiplier of 1 to 4 and the streak bar's width. Cash pickups add to both the run tally and the
 * saved total, which is written back to PlayerPrefs at once. Start resets the static counters,
 * since statics keep their values across scene loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
/// <summary>
/// handles XP 
/// <para> scoring and animating when zombies are killed</para>
/// </summary>
public class XP : MonoBehaviour
{
    public GameObject xpTextGO;

    Text xpText;

    public static int xp;

    public static int zombiesKilled;

    Vector3 XPTextOriginalScale, XPTextScaled, ZombieTextOriginalScale, ZombieTextScaled;

    public static int multiplier = 1;

    public Image multiplierImage;

    public Sprite x1, x2, x3, x4;

    public GameObject streakBar;

    RectTransform streakBarRect;

    public float streakSeconds;

    int playerCash;

    public static int cashEarned;

    //gui
    public Text cashText;

 


    void Awake()
    {
        xpText = xpTextGO.GetComponent<Text>();
        streakBarRect = streakBar.transform.GetComponent<RectTransform>();
    }

    // Use this for initialization
    void Start()
    {
        Time.timeScale = 1;

        // Reads the saved total so pickups add onto it; pickup saves it back for the shop.
        playerCash = PlayerPrefs.GetInt(WeaponSelectionController.PLAYER_CASH);

        cashEarned = 0;

        xp = 0;

        zombiesKilled = 0;

        multiplier = 1;

        streakSeconds = 0;

        XPTextOriginalScale = xpText.transform.localScale;
        // Target scale that addXP animates the XP text to: 3 units wider and taller than the
        // original, with z fixed at 1.
        XPTextScaled = new Vector3(XPTextOriginalScale.x + 3, XPTextOriginalScale.y + 3, 1);

        ZombieTextScaled = new Vector3(ZombieTextOriginalScale.x + 3, ZombieTextOriginalScale.y + 3, 1);
    }

    // Update is called once per frame
    void Update()
    {

        if (streakSeconds > 0)
        {
            // Drains 1.5 streak seconds per real second; the value can dip below 0 for one frame
            // before the else branch clamps it.
            streakSeconds -= Time.deltaTime * 1.5f;  
        }
      
        else
        {
            streakSeconds = 0;
        }


        cashText.text = cashEarned.ToString();

        calculateMultiplier();

        updateStreakBar();


    }

    /// <summary>
    /// Width follows streakSeconds from 0 to 40 onto 0 to 1.5, capped at 1.5, and the x position
    /// follows the width onto -259 to -187, so the bar grows and shifts together.
    /// </summary>
    void updateStreakBar()
    {
        float scale = Map.map(streakSeconds, 0, 40, 0f, 1.5f);

        if (scale > 1.5f)
        {
            scale = 1.5f;
        }

        streakBarRect.localScale = new Vector3(scale, streakBarRect.localScale.y, streakBarRect.localScale.z);

        float pos = Map.map(scale, 0, 1.5f, -259, -187);

        streakBarRect.localPosition = new Vector3(pos, streakBarRect.localPosition.y, streakBarRect.localPosition.z);
      

    }

    IEnumerator decreaseStreakSeconds()
    {
        yield return new WaitForSeconds(1);

        if(streakSeconds > 0)
         streakSeconds--;
    }

    /// <summary>
    /// Streaks above 0 and up to 5 match no branch and keep the previous multiplier: one kill from
    /// 0 gives 3 seconds and stays x1, a second kill reaches 6 and gives x2, and decaying back to 3
    /// stays x2 until the streak reaches 0.
    /// </summary>
    void calculateMultiplier()
    {
        if (streakSeconds == 0)
        {
            multiplier = 1;
            multiplierImage.sprite = x1;
        }

        else if(streakSeconds > 5 && streakSeconds <= 15)
        {
            multiplier = 2;
            multiplierImage.sprite = x2;
        }  
        else if(streakSeconds > 15 && streakSeconds <= 25)
        {
            multiplier = 3;
            multiplierImage.sprite = x3;
        }
        else if(streakSeconds > 25)
        {
            multiplier = 4;
            multiplierImage.sprite = x4;
        }

      
    }

    public void addXP(int _xp)
    {
        // Uses the multiplier from before this kill's streak time is added; for example, 10 XP at
        // x3 adds 30.
        xp += _xp * multiplier;

        xpText.text = xp.ToString();

        AnimateGO.scaleTo(XPTextScaled, xpText.gameObject);
        streakSeconds += 3;
    }

    void pickup(PickupParams pickupParam)
    {
        if (pickupParam.pickupType == PickupType.Cash)
        {

            playerCash += pickupParam.amount;
            cashEarned += pickupParam.amount;
            PlayerPrefs.SetInt(WeaponSelectionController.PLAYER_CASH, playerCash);
            print("player cash: " + playerCash + " : " + cashEarned);
        }
    }


    public void zombieKilled()
    {
        zombiesKilled++;



    }

    public int getScore()
    {
        return xp;
    }
}
