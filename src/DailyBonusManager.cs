/*
 * Runs a seven-day daily login reward dialog and keeps its progress in PlayerPrefs: the last
 * claimed day index under "CanreceiveDays", the UTC midnight of the last claim under
 * "LastReceiveTime", and a flag per day under "<n>CanGet". Awake labels and wires the buttons.
 * Init reads the stored state to decide which day is claimable and paints every button to match. A
 * click on the claimable button pays coins and writes the new state through SaveReceiveState. A
 * day becomes claimable once a whole day has passed since the stored midnight, and the index wraps
 * from 6 back to 0.
 */
using UnityEngine;
using System;
using System.Globalization;
public class DailyBonusManager : MonoBehaviour, OnButtonClickListener
{
    /// <summary>
    /// Day index claimable in this dialog, 0 to 6, or -1 when today's reward is already taken; set
    /// by Init and read by OnButtonClick.
    /// </summary>
    int bonusIndex;
    public Transform[] buttonBonus;
    public MenuScene menuScene;
    public GameObject buttonClose;
    public SoundManager soundManager;
    public String bgYesterday = "hui";
    public String bgToday = "huang";
    public String bgTomorrow = "lv";
    void Awake()
    {
        // The close button uses id 100 so it cannot clash with the bonus buttons, whose ids are
        // their array indexes.
        GameHelper.InitButtonClickListener(buttonClose, 100, this);

	      for (int i = 0; i < buttonBonus.Length; i++) 
	      {
	            if (buttonBonus[i] != null)
	            {
	                  // Each button shows the reward at its own index in Var.dailyReward and a
	                  // one-based day number.
	                  buttonBonus[i].Find("Label").GetComponent<UILabel>().text = "" + Var.dailyReward[i];
                      buttonBonus[i].Find("day/Label").GetComponent<UILabel>().text = "" + (1+i);

	                  GameHelper.InitButtonClickListener(buttonBonus[i].gameObject, i, this);
	            }
	      }
    }

    /// <summary>
    /// Returns the next day index to claim, or -1 when less than a whole day has passed since the
    /// last claim. Example: a stored day of 6 gives 7 after a day, which wraps to 0; with nothing
    /// stored, the -1 default becomes 0.
    /// </summary>
    public int DailyBonusDaysCurrent()
    {
        TimeSpan ts = DateTime.UtcNow - GetLastDateTime();

        int lastReceive = LastRewardDay();

        // The cast truncates, so 23 hours counts as 0 days.
        if ((int)ts.TotalDays >= 1 )
        {
            lastReceive += 1;
            if (lastReceive >= 7 )
            {
                lastReceive = 0;
            }
        }
        else
        {
            lastReceive = -1;
        }

        return lastReceive;
    }


    public int LastRewardDay()
    {
        // Returns -1 when no reward has ever been claimed.
        int receivedday =  PlayerPrefs.GetInt("CanreceiveDays",-1);
        return receivedday;

    }

    public DateTime GetLastDateTime()
    {
        // With no stored time the default is two days before today's UTC midnight, so on a first
        // launch at least a day has always passed. Both the writing and the parsing use the
        // invariant culture, so the string round-trips whatever the device locale.
        DateTime dt =DateTime.Parse(PlayerPrefs.GetString("LastReceiveTime", InitDateTime().ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
        return dt;

    }

    public static DateTime InitDateTime()
    {
        DateTime utcNow = DateTime.UtcNow;
        DateTime dateTime = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, 00, 00, 00);
        DateTime lastday = dateTime.AddDays(-2);

        return lastday;

    }
    public static DateTime GetToday()
    {
        DateTime utcNow = DateTime.UtcNow;
        DateTime dateTime = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, 00, 00, 00);

        return dateTime;

    }


    public void SaveReceiveState(int receiveday)
    {
        // Stores today's UTC midnight rather than the current time, so the next claim opens at the
        // following UTC midnight whatever hour this claim was made.
        PlayerPrefs.SetString("LastReceiveTime", GetToday().ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("CanreceiveDays", receiveday);

        // Clears this day's flag and sets the next day's flag. Day 6 and out-of-range values set
        // day 0's flag instead. The expression receiveday + 1 is added before it is joined to the
        // string, so day 2 writes the key "3CanGet".
        if (receiveday >= 0 && receiveday < 6)
        {
            PlayerPrefs.SetInt(receiveday + "CanGet", 0);
            PlayerPrefs.SetInt(receiveday + 1 + "CanGet", 1);
        }
        else
        {
            PlayerPrefs.SetInt(receiveday + "CanGet", 0);
            PlayerPrefs.SetInt(0 + "CanGet", 1);
        }
    }


    public bool CurrentDayCanGet(int  current)
    {
        // Keys that were never written default to 1, so a day counts as claimable until
        // SaveReceiveState clears its flag.
        if (PlayerPrefs.GetInt(current + "CanGet", 1) != 1)
        {
            return false;
        }
        return true;

    }


    public bool CanShowBonus()
    {
        // Uses the same whole-day test as DailyBonusDaysCurrent, so the two agree on whether a
        // bonus is pending.
        TimeSpan ts = DateTime.UtcNow - GetLastDateTime();

        if ((int)ts.TotalDays >= 1 )
        {
            return true;
        }
        return false;
    }


    // -1: all reward
    public void Init(int  bonusIndex)
    {
        // The argument is only logged; the index comes from the stored state. A result of -1 means
        // today's reward is taken, so every button is disabled and the days up to the last claimed
        // one are marked obtained.
        this.bonusIndex = DailyBonusDaysCurrent();

        Debug.Log("---bonus dialog init: " + bonusIndex);

        if (this.bonusIndex == -1)//bonus all received
        {
            int rewardday = LastRewardDay();

            // Requires the stored day to be less than buttonBonus.Length.
            for (int i = 0; i <= rewardday; i++)
            {
                buttonBonus[i].transform.FindChild("Sprite").GetComponent<UISprite>().enabled = false;
                buttonBonus[i].GetComponent<UIButton>().enabled = false;
                buttonBonus[i].Find("light").gameObject.active = false;
                buttonBonus[i].Find("obtained").gameObject.active = true;
            }

            for (int i = rewardday+1; i < buttonBonus.Length; i++)
            {
                buttonBonus[i].transform.FindChild("Sprite").GetComponent<UISprite>().enabled = true;
                buttonBonus[i].GetComponent<UIButton>().enabled = false;
                buttonBonus[i].Find("light").gameObject.active = false;
                buttonBonus[i].Find("obtained").gameObject.active = false;
            }
        }
        else
        {
            // DailyBonusDaysCurrent already keeps the value between 0 and 6, so this modulo leaves
            // it unchanged.
            this.bonusIndex %= 7; // just in case

            if (this.bonusIndex >= 0 && this.bonusIndex < buttonBonus.Length)
            {
                // Only the claimable day is lit and clickable. Earlier days show the obtained
                // mark, and later days show neither.
                buttonBonus[this.bonusIndex].FindChild("Sprite").GetComponent<UISprite>().enabled = false;
                buttonBonus[this.bonusIndex].GetComponent<UIButton>().enabled = true;
                buttonBonus[this.bonusIndex].Find("light").gameObject.active = true;
                buttonBonus[this.bonusIndex].Find("obtained").gameObject.active = false;
            }

            for ( int i = 0; i < this.bonusIndex; i++ )
            {
                buttonBonus[i].FindChild("Sprite").GetComponent<UISprite>().enabled = false;
                buttonBonus[i].GetComponent<UIButton>().enabled = false;
                buttonBonus[i].Find("light").gameObject.active = false;
                buttonBonus[i].Find("obtained").gameObject.active = true;
            }

            for ( int i = this.bonusIndex+1; i < buttonBonus.Length; i++ )
            {
                buttonBonus[i].FindChild("Sprite").GetComponent<UISprite>().enabled = false;
                buttonBonus[i].GetComponent<UIButton>().enabled = false;
                buttonBonus[i].Find("light").gameObject.active = false;
                buttonBonus[i].Find("obtained").gameObject.active = false;
            }
        }        
    }
    
    public void OnButtonClick(int buttonId)
    {
        if (buttonId == 100)
        {
            GameHelper.DismissDialog(this);
        }

        else if (buttonId >= 0 && buttonId < buttonBonus.Length && bonusIndex >= 0)
        {
            if (soundManager != null)
            {
                soundManager.PlaySound(SoundIds.SOUND_COINS);
            }

            // The reward paid is the one for bonusIndex, not for buttonId; Init leaves only that
            // day's button enabled.
            buttonBonus[bonusIndex].GetComponent<UIButton>().enabled = false;

            GameVar.SaveCoins(Var.dailyReward[ bonusIndex % 7 ]);

            GameVar.Setloginday();

            // Saving the claim moves the stored time to today's midnight, so CanShowBonus returns
            // false until the next UTC day.
            SaveReceiveState(bonusIndex);

            GameHelper.DismissDialog(this);

        }

    }
}
