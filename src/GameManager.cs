/*
 * Runs one level session. Start, a coroutine, registers windows, wires GridManager's win,
 * no-bubble and lose callbacks, and sets the background. It then waits for the grid to be Ready,
 * starts music, score and UI, calls InitGridPos and waits for Ready again. Next it initialises
 * OpManager and plays a 1.2-second Ready/Go animation before setting status to Play and queuing
 * tutorials. The public On methods are reached from those callbacks and UI buttons; they change
 * status, update player data, and open windows or load scenes.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Status goes from Init to Play after Ready/Go. It becomes Pause through OnPause, returns to
    /// Play through OnResume, and becomes Over on win, confirmed loss or paid pass.
    /// </summary>
    public GameStatus status { get; private set; }

    public UnityEngine.UI.Image backgroundImage;
    public CommonWindow[] gameCommonWindows;
    public Camera gameUICamera;
    public GameObject readyGoPanelGo;
    public Transform readyTxtTrans;
    public Transform goTxtTrans;

    private GridManager gridMananger_;
    private GameUIManager gameUIMananger_;
    private OpManager opMananger_;

    IEnumerator Start()
    {
        gridMananger_ = GridManager.Instance();
        gameUIMananger_ = GameUIManager.Instance();
        opMananger_ = OpManager.Instance();

        AlertManager.Instance().SetAlertCanvasCamera(gameUICamera);

        for (int i = 0; i < gameCommonWindows.Length; i++)
        {
            gameCommonWindows[i].Register();
        }

        status = GameStatus.Init;

        // The callbacks are wired before any waiting, so grid outcomes reach this manager from the
        // first frame.
        gridMananger_.onWin = OnWin;
        gridMananger_.onNoBubble = OnNoBubble;
        gridMananger_.onLose = OnLose;

        SetGameBackground();

        // Checks once per frame until the grid reports Ready.
        while (gridMananger_.state != GridState.Ready)
        {
            yield return null;
        }

        MasterAudio.TriggerPlaylistClip(GetGameMusicName());

        ShoterController.Instance().PlayAnimation(ShoterAnimationType.Idle_Middle);

        ScoreManager.Instance().Init();

        gameUIMananger_.EnterGameUI();

        gridMananger_.InitGridPos();

        // Waits again after InitGridPos, so OpManager.Init runs only once the grid reports Ready.
        while (gridMananger_.state != GridState.Ready)
        {
            yield return null;
        }

        opMananger_.Init();

        // Ready go.
        {
            MasterAudio.PlaySoundAndForget("ReadyGo");


            readyGoPanelGo.SetActive(true);
            readyTxtTrans.gameObject.SetActive(true);
            goTxtTrans.gameObject.SetActive(false);

            // Each word grows from 0.1 to full scale over 0.6 seconds. The wait matches the tween
            // length, so the next step starts as the tween ends.
            readyTxtTrans.localScale = 0.1f * Vector3.one;

            readyTxtTrans.DOScale(Vector3.one, 0.6f);

            yield return new WaitForSeconds(0.6f);

            readyTxtTrans.gameObject.SetActive(false);
            goTxtTrans.gameObject.SetActive(true);

            goTxtTrans.localScale = 0.1f * Vector3.one;

            goTxtTrans.DOScale(Vector3.one, 0.6f);

            yield return new WaitForSeconds(0.6f);

            goTxtTrans.gameObject.SetActive(false);
        }

        readyGoPanelGo.SetActive(false);
        status = GameStatus.Play;

        TutorialManager.Instance().PerformTutorial(TutorialType.Shot);
        TutorialManager.Instance().PerformTutorial(TutorialType.SwapBubble);
        TutorialManager.Instance().PerformTutorial(TutorialType.ShotBounce);

        TutorialManager.Instance().PerformTutorial(TutorialType.LanternEnergyIncrease);

        // The pay-fill tutorial is offered only on world 1, levels 6 and 7.
        if ((GlobalRef.BigLevelToLoad == 1 && GlobalRef.SmallLevelToLoad == 6) || (GlobalRef.BigLevelToLoad == 1 && GlobalRef.SmallLevelToLoad == 7))
        {
            TutorialManager.Instance().PerformTutorial(TutorialType.LanternPayFill);
        }

        TutorialManager.Instance().PerformTutorial(TutorialType.MetalBubble);
        TutorialManager.Instance().PerformTutorial(TutorialType.FrozenBubble);
        TutorialManager.Instance().PerformTutorial(TutorialType.SpikeBubble);
        TutorialManager.Instance().PerformTutorial(TutorialType.MorphBubble);
        TutorialManager.Instance().PerformTutorial(TutorialType.MinusBubble);
        TutorialManager.Instance().PerformTutorial(TutorialType.PlusBubble);
        TutorialManager.Instance().PerformTutorial(TutorialType.DeathBubble);

        TutorialManager.Instance().PerformTutorial(TutorialType.FiveMoreBubble);
        TutorialManager.Instance().PerformTutorial(TutorialType.Aimer);
        TutorialManager.Instance().PerformTutorial(TutorialType.RainbowBubble);
        TutorialManager.Instance().PerformTutorial(TutorialType.GuanyinStone);

        // Reports the mission start. OnWin and OnLose report completion and failure under the same
        // mission name.
        TDGAMission.OnBegin(GlobalRef.GetMissionName());
    }

    void Update()
    {
        // Escape closes the top window when that is allowed, and pauses otherwise. The pause
        // itself is ignored unless the grid is Ready.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (CommonWindowManager.Instance().hasWindowOpened)
            {
                if (CommonWindowManager.Instance().canCloseCurWindow)
                {
                    CommonWindowManager.Instance().CloseCurWindow();
                }
            }
            else
            {
                OnPause();
            }     
        }

        // Debug builds only: W forces a win with the score set to the two-star threshold, and L
        // forces a loss with zero score.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.W))
        {
            ScoreManager.Instance().score = LevelDataManager.Instance().levelData.star2;
            OnWin();
        }

        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.L))
        {
            ScoreManager.Instance().score = 0;
            OnLose();
        }

    }

    /// <summary>
    /// Builds a two-digit name, so 3 becomes "World_03" and 12 becomes "World_12", then loads it
    /// from Resources/GameBg. A missing asset loads as null and leaves the image with no sprite.
    /// </summary>
    private void SetGameBackground()
    {
        string imgName = null;

        if (GlobalRef.BigLevelToLoad < 10)
        {
            imgName = string.Format("World_0{0}", GlobalRef.BigLevelToLoad);
        }
        else
        {
            imgName = string.Format("World_{0}", GlobalRef.BigLevelToLoad);
        }

        Sprite sprite = Resources.Load<Sprite>("GameBg/" + imgName);

        backgroundImage.sprite = sprite;
    }

    /// <summary>
    /// Unregisters the windows Start registered and puts the alert canvas back in overlay mode.
    /// Either step is skipped when that manager's Instance is null.
    /// </summary>
    void OnDestroy()
    {
        if (CommonWindowManager.Instance() != null)
        {
            for (int i = 0; i < gameCommonWindows.Length; i++)
            {
                CommonWindowManager.Instance().UnRegisterWindow(gameCommonWindows[i].windowName);
            }
        }

        if (AlertManager.Instance() != null)
        {
            AlertManager.Instance().SetAlertCanvasOverlay();
        }  
    }

    public void PerformReadyGo()
    {
    }

    public void OnWin()
    {
        // Three stars grants one energy.
        if (ScoreManager.Instance().star == 3)
        {
            PlayerDataManager.Instance().AddOneEnergy();
        }

        PlayerDataManager playerMan = PlayerDataManager.Instance();
        ScoreManager scoreMan = ScoreManager.Instance();

        // The level record is written only for a new high score. Unlocking the next level and
        // checking item unlocks happen on every win.
        if (playerMan.IsCurLevelNewHighScore(scoreMan.score))
        {
            scoreMan.isNewHighScore = true;

            playerMan.UpdateCurLevelInfo(scoreMan.score,scoreMan.star);
        }

        playerMan.UnlockNextLevel();
        playerMan.CheckDaojuUnlock();

        status = GameStatus.Over;

        gameUIMananger_.EnterWinUI();

        TDGAMission.OnCompleted(GlobalRef.GetMissionName());
    }

    /// <summary>
    /// Status is not changed here. The NoBubble window leads on to AddMoreBubbleToContinue or
    /// OnCloseNoBubble.
    /// </summary>
    public void OnNoBubble()
    {
        gameUIMananger_.EnterNoBubbleUI();
    }

    /// <summary>
    /// Opens the lose window and reports failure but leaves status unchanged. OnReallyLose instead
    /// sets Over without reporting.
    /// </summary>
    public void OnLose()
    {
        gameUIMananger_.EnterLoseUI();

        TDGAMission.OnFailed(GlobalRef.GetMissionName(), "Lose");
    }

    public void OnReallyLose()
    {
        gameUIMananger_.EnterLoseUI();

        status = GameStatus.Over;
    }

    /// <summary>
    /// A replay costs one energy. With none left, the player goes to the map instead.
    /// </summary>
    public void OnReplay()
    {
        if (!PlayerDataManager.Instance().UseEnergy())
        {
            OnMap();
            return;
        }

        CommonWindowManager.Instance().CloseCurWindow(false);

        LoadingScreenManager.Instance().LoadLevel("Game");
    }

    public void OnMap()
    {
        CommonWindowManager.Instance().CloseCurWindow(false);

        LoadingScreenManager.Instance().LoadLevel("Home");
    }

    public void OnNextLevel()
    {
        // The flag lets the Home scene start the next level on arrival.
        GlobalRef.MapPlayNextLevel = true;

        OnMap();
    }

    public void OnPause()
    {
        if (gridMananger_.state != GridState.Ready)
        {
            return;
        }

        gameUIMananger_.EnterPauseUI();

        status = GameStatus.Pause;
    }

    public void OnResume()
    {
        status = GameStatus.Play;
    }

    /// <summary>
    /// Buying BuyThreeStar sets the score to the three-star threshold, marks the grid Win and
    /// status Over, and grants the same rewards as a three-star OnWin. It then loads Home directly,
    /// with no win window. Without enough coins, the insufficient-coin alert opens instead.
    /// </summary>
    public void OnPayPass()
    {
        if (PlayerDataManager.Instance().BuyDaoju(ItemType.BuyThreeStar))
        {
            status = GameStatus.Over;

            gridMananger_.state = GridState.Win;

            ScoreManager scoreMan = ScoreManager.Instance();

            scoreMan.score = LevelDataManager.Instance().levelData.star3;

            PlayerDataManager.Instance().AddOneEnergy();

            if (PlayerDataManager.Instance().IsCurLevelNewHighScore(scoreMan.score))
            {
                scoreMan.isNewHighScore = true;

                PlayerDataManager.Instance().UpdateCurLevelInfo(scoreMan.score, scoreMan.star);
            }

            PlayerDataManager.Instance().UnlockNextLevel();
            PlayerDataManager.Instance().CheckDaojuUnlock();

            CommonWindowManager.Instance().CloseCurWindow(false);

            LoadingScreenManager.Instance().LoadLevel("Home");
        }
        else
        {
            AlertManager.Instance().OpenInsufficientCoinWindow();
        }
    }

    /// <summary>
    /// Ends the level as a loss: status Over, grid Lose, the current window closed, the lose window
    /// opened and the shooter's lose animation played.
    /// </summary>
    public void OnCloseNoBubble()
    { 
        status = GameStatus.Over;

        gridMananger_.state = GridState.Lose;

        CommonWindowManager.Instance().CloseCurWindow(true);

        gameUIMananger_.EnterLoseUI();

        ShoterController.Instance().PlayAnimation(ShoterAnimationType.Lose);
    }

    /// <summary>
    /// Maps worlds 1 to 10 to tracks, several of them shared; for example world 6 uses
    /// WorldMusic_01 and world 9 uses WorldMusic_04. Any other world falls back to WorldMusic_02.
    /// </summary>
    private string GetGameMusicName()
    {
        string musicName = "WorldMusic_02";

        switch (GlobalRef.BigLevelToLoad)
        {
            case 1:
                musicName = "WorldMusic_01";
                break;
            case 2:
                musicName = "WorldMusic_02";
                break;
            case 3:
                musicName = "WorldMusic_03";
                break;
            case 4:
                musicName = "WorldMusic_04";
                break;
            case 5:
                musicName = "WorldMusic_05";
                break;
            case 6:
                musicName = "WorldMusic_01";
                break;
            case 7:
                musicName = "WorldMusic_02";
                break;
            case 8:
                musicName = "WorldMusic_08";
                break;
            case 9:
                musicName = "WorldMusic_04";
                break;
            case 10:
                musicName = "WorldMusic_05";
                break;
            default:
                break;
        }

        return musicName;
    }
}
