/*
 * Holds TalkingData channel and event-key constants and keeps one persistent TalkingData session
 * running. TalkingDataSingleton copies the current channel in Awake. In Start it opens the session
 * and registers an anonymous account keyed by the device id. The session ends when the app is
 * paused or the object is destroyed, and reopens on resume.
 */
using UnityEngine;

public class TalkingDataConst
{
    /// <summary>
    /// Selects which of the channel strings below is reported as the session channel.
    /// </summary>
    public const string CUR_CHANNEL = TalkingDataConst.CHANNEL_UC;

    public const string TALKING_DATA_APP_ID = "YOUR_TALKINGDATA_APP_ID";
    //渠道 
    public const string CHANNEL_YDMM = "YDMM";
    public const string CHANNEL_CHINA_UNION= "China_Union";
    public const string CHANNEL_CHINA_TELECOM = "China_Telecom";
    public const string CHANNEL_IOS = "IOS";
    public const string CHANNEL_WP8_OPENXLIVE = "WP8_OPENXLIVE";
    public const string CHANNEL_UC = "uc";
    public const string CHANNEL_OPPO = "oppo";
    public const string CHANNEL_JINLI = "jinli";

    //事件key
    public const string EVENT_EVERY_RUN = "event_every_run";
    public const string KEY_DISTANCE_EVERY_RUN = "distance_every_run";
    public const string KEY_COIN_EVERY_RUN = "coin_every_run";
    public const string KEY_REVIVE_EVERY_RUN = "revive_every_run";
    //开枪次数
    public const string KEY_SHOT_EVERY_RUN = "shot_every_run";
    public const string KEY_PAY_SHOT_EVERY_RUN = "pay_shot_every_run";
    public const string KEY_SHOT_DIAMOND_EVERY_RUN = "shot_diamond_every_run";
}

/// <summary>
///  管理TalkingData移动统计单机模式
///  <remark>避免在每个场景重复添加一个脚本添加此脚本，场景不会销毁它。</remark>
/// </summary>
public class TalkingDataSingleton : MonoBehaviour
{
    private string channel;

    private void Awake()
    {
        // Awake runs before Start, so the channel is already set when the session opens.
        channel = TalkingDataConst.CUR_CHANNEL;
    }

    void Start()
    {
        DontDestroyOnLoad(this.gameObject);

        //统计体验时间，TalkindataGA必须在被调用的时候初始化！
        TalkingDataGA.OnStart(TalkingDataConst.TALKING_DATA_APP_ID, channel);

        //游客统计
        TDGAAccount account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
        account.SetAccountType(AccountType.ANONYMOUS);
    }

    /// <summary>
    /// 进入后台或前台
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        // Pausing closes the session, and resuming opens a new one with the same app id and
        // channel, so time spent in the background is not counted.
        if (paused)
        {
            TalkingDataGA.OnEnd();
        }
        else if (channel != null)
        {
            TalkingDataGA.OnStart(TalkingDataConst.TALKING_DATA_APP_ID, channel);
        }
    }

    void OnDestroy()
    {
        TalkingDataGA.OnEnd();
    }
}
