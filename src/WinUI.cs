/*
 * Drives the win panel. On enable, it lays out two or three buttons depending on whether the level
 * still has under three stars. It then spins the light endlessly, schedules a pooled win effect,
 * fills the score labels and animates the earned stars. Disabling cancels the pending effect,
 * stops the light and despawns the effect.
 */
using UnityEngine;
using DG.Tweening;
using PathologicalGames;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WinUI : MonoBehaviour {
	public GameObject[] starGoArr;
	public Text highScoreLabel;
	public Text curScoreLabel;
	public Transform winLight;

	public Transform twoBtnLeftTrans;
	public Transform twoBtnRightTrans;
	public Transform threeBtnLeftTrans;
	public Transform threeBtnMiddleTrans;
	public Transform threeBtnRightTrans;

	public Transform buyStarBtnTrans;
	public Transform replayBtnTrans;
	public Transform nextLevelBtnTrans;
	
	private Transform winEffectTrans_;
	
	private Button buyStarBtn_;
	
	private void Awake() {
		buyStarBtn_ = buyStarBtnTrans.GetComponent<Button>();
	}
	
	/// <summary>
	/// Reads the saved info for the level being loaded. Missing info counts as not needing the
	/// purchase.
	/// </summary>
	private bool NeedBuyStar() {
		var info = Singleton<PlayerDataManager>.Instance().GetLevelInfo(GlobalRef.BigLevelToLoad, GlobalRef.SmallLevelToLoad);
		if (info != null && info.scoreStar < 3) {
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Builds one sequence over the first ScoreManager.star stars, skipping any already active, so
	/// a second call animates only hidden stars. The first hidden star shows via its own callback.
	/// Each later one is shown by the previous iteration's callback. Example: star = 3, all hidden:
	/// 0.1 s wait, show star 0, 0.2 s shrink from 1.5, 0.1 s wait, show star 1, and so on, about
	/// 1.2 s in total.
	/// </summary>
	private void TweenStars() {
		bool soundPlayed = false;
		Sequence s = DOTween.Sequence();
		for (int i = 0; i < Singleton<ScoreManager>.Instance().star; ++i) {
			GameObject starGo = starGoArr[i];
			if (starGo.gameObject.activeSelf) {
				continue;
			}
			
			s.AppendInterval(0.1f);
			
			if (!soundPlayed) {
				GameObject curStarGo = starGo;
				s.AppendCallback(()=> { 
					curStarGo.SetActive(true); 
				});
				soundPlayed = true;
			}
			
			Transform starTrans = starGo.transform;
			starTrans.localScale = new Vector3(1.5f, 1.5f, 1f);
			s.Append(starTrans.DOScale(Vector3.one, 0.2f));
			s.AppendInterval(0.1f);
			
			if (i < (Singleton<ScoreManager>.Instance().star - 1)) {			
				GameObject nextStarGo = starGoArr[i+1];
				s.AppendCallback(()=> { 
					nextStarGo.SetActive(true); 
				});
			}
		}
	}
	
	private void OnEnable() {
		if (NeedBuyStar()) {
			buyStarBtnTrans.gameObject.SetActive(true);
			buyStarBtnTrans.position = threeBtnLeftTrans.position;
			buyStarBtn_.interactable = true;
			replayBtnTrans.position = threeBtnMiddleTrans.position;
			nextLevelBtnTrans.position = threeBtnRightTrans.position;
		} else {
			buyStarBtnTrans.gameObject.SetActive(false);
			replayBtnTrans.position = twoBtnLeftTrans.position;
			nextLevelBtnTrans.position = twoBtnRightTrans.position;
		}
	
		winLight.DOLocalRotate(new Vector3(0f, 0f, 360f), 3f, RotateMode.FastBeyond360)
				.SetLoops(-1, LoopType.Restart)
				.SetEase(Ease.Linear);
				
		Invoke("PerformWinEffect", 0.3f);
	
		ScoreManager scoreManager = Singleton<ScoreManager>.Instance();
		int curLevelHighScore = Singleton<PlayerDataManager>.Instance().GetCurLevelHighScore();
		// A non-zero score uses grouping, e.g. 12345 → "12,345" under en-US. Zero is written as
		// "0" because the two-digit pattern would give "00".
		highScoreLabel.text = curLevelHighScore > 0 ? string.Format("{0:0,0}", curLevelHighScore) : "0";
		curScoreLabel.text = scoreManager.scoreStr;

		for (int i = 0; i < starGoArr.Length; ++i) {
			starGoArr[i].SetActive(false);
		}
		TweenStars();
	}
	
	private void OnDisable() {
		CancelInvoke("PerformWinEffect");
		winLight.DOKill();
		if (winEffectTrans_ != null && PoolManager.Pools["EffectPool"].IsSpawned(winEffectTrans_)) {
			PoolManager.Pools["EffectPool"].Despawn(winEffectTrans_);		
		}
	}
	
	private void PerformWinEffect() {
		winEffectTrans_ = PoolManager.Pools["EffectPool"].Spawn("Win");
		
		Vector3 myPos = winLight.position;
		myPos.z = -80f;
		winEffectTrans_.position = myPos;
	}
	
	public void OnBuyStarClick() {
		// The button is disabled before buying and is re-enabled only by OnEnable.
		buyStarBtn_.interactable = false;
		
		if (Singleton<PlayerDataManager>.Instance().BuyDaoju(ItemType.BuyThreeStar)) {
			ScoreManager scoreManager = Singleton<ScoreManager>.Instance();
			// Sets the score to the level's star3 value and grants one energy. The level info is
			// saved only if the new score beats the stored high score.
			scoreManager.score = Singleton<LevelDataManager>.Instance().levelData.star3;
			Singleton<PlayerDataManager>.Instance().AddOneEnergy();

			if (Singleton<PlayerDataManager>.Instance().IsCurLevelNewHighScore(scoreManager.score)) {
				scoreManager.isNewHighScore = true;
				Singleton<PlayerDataManager>.Instance().UpdateCurLevelInfo(scoreManager.score, scoreManager.star);
			}

			Singleton<PlayerDataManager>.Instance().UnlockNextLevel();
			Singleton<PlayerDataManager>.Instance().CheckDaojuUnlock();
			
			TweenStars();

			MasterAudio.PlaySoundAndForget("Win", 1f, null, 0f, null);
		} else {
			Singleton<AlertManager>.Instance().OpenInsufficientCoinWindow();
		}
	}
}
