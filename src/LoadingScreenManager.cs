/*
 * Shows a loading overlay whose three dots fade in one after another, and keeps it across scene
 * loads. Start builds the looping dot sequence, shows the overlay, waits until player data is
 * ready, then loads Home. LoadLevel loads any scene the same way. The overlay stays up until
 * EndLoadingScreen is called.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;

public class LoadingScreenManager : Singleton<LoadingScreenManager> {
  public Image loadingDot01;
  public Image loadingDot02;
  public Image loadingDot03;
  public GameObject loadingGo;

  Sequence loadingSeq_;

  void Awake () {
    // The object must survive the scene change that the overlay covers.
    Object.DontDestroyOnLoad(gameObject);
  }

	IEnumerator Start () {
    SetAllLoadingDotTransparent();
    Color opaqueColor = new Color(1, 1, 1, 1);

    loadingSeq_ = DOTween.Sequence();
    // Without auto-kill, the sequence survives being paused and can be restarted any number of
    // times.
    loadingSeq_.SetAutoKill(false);
    loadingSeq_.Append(DOTween.To(() => { return loadingDot01.color; }, x => loadingDot01.color = x, opaqueColor, 0.5f));
    loadingSeq_.Append(DOTween.To(() => { return loadingDot02.color; }, x => loadingDot02.color = x, opaqueColor, 0.5f));
    // When dot 3 finishes, all dots are cleared, so each loop starts blank. One cycle is 0.5 × 3 +
    // 0.2 = 1.7 seconds.
    loadingSeq_.Append(DOTween.To(() => { return loadingDot03.color; }, x => loadingDot03.color = x, opaqueColor, 0.5f).OnComplete(SetAllLoadingDotTransparent));
    loadingSeq_.AppendInterval(0.2f);
    loadingSeq_.SetLoops(-1, LoopType.Restart);
    // The sequence is built paused and hidden. StartLoadingSceen is what shows and plays it.
    loadingSeq_.Pause();
    loadingGo.SetActive(false);

    StartLoadingSceen();

    while (!Singleton<PlayerDataManager>.Instance().isReady) {
      yield return null;
    }

    Singleton<PlayerDataManager>.Instance().isMusicOn = Singleton<PlayerDataManager>.Instance().isMusicOn;
    Singleton<PlayerDataManager>.Instance().isSoundOn = Singleton<PlayerDataManager>.Instance().isSoundOn;

    Application.LoadLevelAsync("Home");
	}

  void SetAllLoadingDotTransparent () {
    Color cTrans = new Color(1, 1, 1, 0);
    loadingDot01.color = cTrans;
    loadingDot02.color = cTrans;
    loadingDot03.color = cTrans;
  }

  public void LoadLevel (string levelName) {
    // The load starts first, and the overlay then shows while it runs.
    Application.LoadLevelAsync(levelName);
    StartLoadingSceen();
  }

  void StartLoadingSceen () {
    // Does nothing before Start has built the sequence.
    if (loadingGo != null && loadingSeq_ != null) {
      loadingGo.SetActive(true);
      loadingSeq_.Restart(true);
    }
  }

  public void EndLoadingScreen () {
    if (loadingGo != null && loadingSeq_ != null) {
      loadingGo.SetActive(false);
      loadingSeq_.Pause();
    }
  }
}
