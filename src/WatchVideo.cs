/***
 * 观看奖励
 * 
 * **/
using System;
using System.Globalization;
using UnityEngine;

public class WatchVideo : MonoBehaviour {
    private const int COIN_CNT = 50;
    private float MinutesTime = 1;//一次限时奖励 冷却时期

    
    public UILabel _timeleft;
    public UILabel des;//描述
    public UIButton btn;
    public Animation ani;

    void OnEnable()
    {
		// Removing the handler before adding it keeps it registered only once, even if OnEnable
		// runs again without an OnDisable.
		RiseSdkListener.OnRewardAdEvent -= GetFreeCoin;
        RiseSdkListener.OnRewardAdEvent += GetFreeCoin;
		// Setting handAd makes HomeKey skip its ad on the next resume.
		HomeKey.handAd = true;
    }

    void SetLabelPos(GameObject obj)
    {
        UILabel label = obj.GetComponent<UILabel>();
        if (label != null)
        {
            Vector3 pos = label.transform.localPosition;
            label.transform.localPosition = new Vector3(0, pos.y, pos.z);
            label.fontSize = 39;
        }
    }

    void OnDisable()
    {
        RiseSdkListener.OnRewardAdEvent -= GetFreeCoin;
		HomeKey.handAd = true;
    }
    // Update is called once per frame
    void Update()
    {
        // A positive remaining time means the cooldown is running, so the countdown shows as
        // hh:mm:ss and the button is disabled. At zero or below, the description shows and the
        // button animates.
        if (CalculateTime().TotalSeconds > 0)
        {
            System.TimeSpan curTimeSpan = CalculateTime();
            _timeleft.gameObject.SetActive(true);
            des.gameObject.SetActive(false);

                _timeleft.text = curTimeSpan.Hours.ToString("00") + ":" + curTimeSpan.Minutes.ToString("00") + ":" + curTimeSpan.Seconds.ToString("00");
                btn.isEnabled = false;
                ani.Stop();
        }
        else
        {
            _timeleft.gameObject.SetActive(false);
            des.gameObject.SetActive(true);
            btn.isEnabled = true; 
            if (!ani.isPlaying)
            {
                ani.Play();
            }
        }
    }

    void GetFreeCoin(bool success, int rewardId)
    {
        if (success) //成功
        {
            switch (rewardId)
            {
                case 1:
                    // Only reward id 1 grants coins; other ids are only logged.
                    WatchSuccess(COIN_CNT);
                    break;
                default:
                    break;
            }
            Debug.LogError("success: free coin: " + rewardId);
        }
        else //失败
        {
            Debug.LogError("fails: free coin: " + rewardId);
        }
    }

    public void OnClick()
    {
        if (CalculateTime().TotalSeconds <= 0)
        {
            RiseSdk.Instance.ShowRewardAd(1);
			HomeKey.handAd = true;
        }
    }

    public DateTime LastWatchTime
    {
        get
        {
            // With no stored time, the current time is stored and returned. The first check
            // therefore sees about zero remaining and enables the button.
            string time = PlayerPrefs.GetString("nextBonusDate", "-");
            if (time.Equals("-"))
            {
                time = DateTime.UtcNow.ToString(CultureInfo.InvariantCulture);
                PlayerPrefs.SetString("nextBonusDate", time);
            }
            // Times are written and parsed with the invariant culture, so the stored string reads
            // back the same under any device locale.
            return DateTime.Parse(time, CultureInfo.InvariantCulture);
        }
        set
        {
            PlayerPrefs.SetString("nextBonusDate", value.ToString(CultureInfo.InvariantCulture));
        }
    }

    private void WatchSuccess(int Gold)
    {
        GameVar.SaveCoins(Gold);
        // Each reward starts a one-minute cooldown counted from now.
        LastWatchTime = DateTime.UtcNow.AddMinutes(MinutesTime);
        //每天次数
        int watchTimes = PlayerPrefs.GetInt("WATCHTIMES", 0);
        watchTimes++;
        // On the 21st reward the count resets and today's UTC midnight is stored in LASTWATCHTIME.
        // The cooldown then becomes 1440 minutes, a full day.
        if (watchTimes > 20)
        {
            PlayerPrefs.SetInt("WATCHTIMES", 0);
            //关闭奖金
            PlayerPrefs.SetString("LASTWATCHTIME", GetToday().ToString(CultureInfo.InvariantCulture));
            LastWatchTime = DateTime.UtcNow.AddMinutes(1440);
        }
        else
        {
            PlayerPrefs.SetInt("WATCHTIMES", watchTimes);
        }
    }

    protected TimeSpan CalculateTime()
    {
        DateTime unlockTime = LastWatchTime;
        // The result is positive while the unlock time is in the future. For example, a reward at
        // 12:00:00 UTC leaves 60 seconds then and minus 1 at 12:01:01.
        TimeSpan timeleft = unlockTime - DateTime.UtcNow;
        return timeleft;
    }

    /// <summary>
    /// 当前时间 减去 最后看视频的时间
    /// </summary>
    /// <returns></returns>
    public bool CanWatchVideo()
    {
        TimeSpan ts = DateTime.UtcNow - GetLastDateTime();
        // Whole days are counted by truncation, so 1 day 23 hours gives true and 23 hours gives
        // false. The default last time is two days back, which gives true.
        if ((int)ts.TotalDays >= 1)
        {
            return true;
        }
        return false;
    }

    public DateTime GetLastDateTime()
    {
        return DateTime.Parse(PlayerPrefs.GetString("LASTWATCHTIME", WatchVideo.InitDateTime().ToString(CultureInfo.InvariantCulture)), CultureInfo.InvariantCulture);
    }

    public static DateTime InitDateTime()
    {
        DateTime utcNow = DateTime.UtcNow;
        // Today's UTC midnight minus two days, used as the LASTWATCHTIME default when nothing is
        // stored.
        return new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, 0, 0, 0).AddDays(-2);
    }

    public static DateTime GetToday()
    {
        DateTime utcNow = DateTime.UtcNow;
        DateTime today = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, 0, 0, 0);
        return today;
    }
}
