/*
 * Opens the pre-level panel for the level named in GlobalRef and starts that level.
 * OpenPlayLevelPanel titles the panel and refreshes its item icons, and the play button spends
 * energy and loads the Game scene.
 */
using UnityEngine;

public class PlayLevelController : Singleton<PlayLevelController>
{
    public GameObject playLevelPanel;
    public UnityEngine.UI.Text levelTitle;
    public UnityEngine.UI.Button playButton;

	public HomeDaojuItemController[] daojuItemArr;

    // Use this for initialization
    void Start()
    {
        playButton.onClick.AddListener(OnPlayButtonClick);
    }

    public void OpenPlayLevelPanel()
    {
        if (Singleton<CommonWindowManager>.Instance() != null)
        {
            Singleton<CommonWindowManager>.Instance().OpenWindow("PlayLevel");
        }

        // Uses the same ten-per-big-level numbering as the level buttons: big 2, small 5 titles
        // level 15.
        levelTitle.text = string.Format(GlobalRef.stringFormatResource.playLevelTitle, (GlobalRef.BigLevelToLoad - 1) * 10 + GlobalRef.SmallLevelToLoad);
		UpdateHomeDaojuInfo();
    }

    public void OnPlayButtonClick()
    {
        if (Singleton<PlayerDataManager>.Instance().UseEnergy())
        {
            // Disabled at once, so a second click cannot spend energy again while the scene loads.
            playButton.interactable = false;
            if (Singleton<CommonWindowManager>.Instance() != null)
            {
                Singleton<CommonWindowManager>.Instance().CloseCurWindow(false, false);
            }
            Singleton<LoadingScreenManager>.Instance().LoadLevel("Game");
        }
        else
        {
            Singleton<AlertManager>.Instance().OpenBuyEnergyWindow();
        }
    }


	public void UpdateHomeDaojuInfo() {
		// Skipped while the panel is hidden.
		if (playLevelPanel.activeSelf == false)
		{
			return;
		}

		for(int i = 0; i < daojuItemArr.Length; i++)
		{
			daojuItemArr[i].UpdateDaojuItemInfo();
		}
	}
}
