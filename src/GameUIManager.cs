/*
 * Opens named windows through CommonWindowManager and switches audio for game states. The win and
 * lose screens stop the playlist and play a one-shot sound. AddMoreBubbleToContinue buys five
 * bubbles with coins and resumes through OpManager, or shows the insufficient-coin alert.
 */
using UnityEngine;

public class GameUIManager : Singleton<GameUIManager>
{
    public Transform tenBubbleAlertTxtTrans;

    public void EnterGameUI()
    {
        LoadingScreenManager.Instance().EndLoadingScreen();
    }

    public void EnterPauseUI()
    {
        CommonWindowManager.Instance().OpenWindow("Pause");
    }

    public void EnterWinUI()
    {
        CommonWindowManager.Instance().OpenWindow("Win");

        MasterAudio.StopPlaylist();
        MasterAudio.PlaySoundAndForget("Win");
    }

    public void EnterNoBubbleUI()
    {
        CommonWindowManager.Instance().OpenWindow("NoBubble");
    }

    public void EnterLoseUI()
    {
        CommonWindowManager.Instance().OpenWindow("Lose");

        MasterAudio.StopPlaylist();
        MasterAudio.PlaySoundAndForget("Lose");
    }

    public void AddMoreBubbleToContinue()
    {
        // On success the window closes and OpManager continues the level. On failure the window
        // closes with the extra flag set before the coin alert opens.
        if (PlayerDataManager.Instance().BuyDaoju(ItemType.AddFiveBubble))
        {
            CommonWindowManager.Instance().CloseCurWindow(true);

            OpManager.Instance().AddBubbleToContinue();
        }
        else
        {
            CommonWindowManager.Instance().CloseCurWindow(true, true);

            AlertManager.Instance().OpenInsufficientCoinWindow();
        }
    }

    void HideBubbleAlertTxt()
    {
        tenBubbleAlertTxtTrans.gameObject.SetActive(false);
    }
}
