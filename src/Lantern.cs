/*
 * Drives one coloured lantern: a progress bar that fills with energy, a pulsing light once it is
 * full, and a button. A click on a full lantern asks OpManager whether it may be drained. If it
 * may, the bar empties and a pooled effect flies to the first shot position before DrainLantern is
 * called. A click on a lantern that is not full opens the purchase panel for the matching filler
 * item. LanternManager feeds energy through AddEnergy and calls FullFill after a purchase.
 * isInActiving stays true from the drain click until the effect finishes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PathologicalGames;

public partial class Lantern : MonoBehaviour
{
	public BubbleTypeEnum type;
	
	public Button lanternBtn;
	public Slider lanternProgressBar;
	public Image lanternLight;
	
	/// <summary>
	/// The looping light sequence. SetLightActive kills it before starting another, so at most one
	/// pulse runs at a time.
	/// </summary>
	private Sequence lightTweener_;
	
	private Transform useLanternEffectTrans_;
	
	private Color lightColor_;
	
	public Transform selfTrans {
		private set;
		get;
	}
	
	/// <summary>
	/// Set true when a drain starts and false only in the effect's final callback;
	/// LanternManager.isUsingLantern reads it.
	/// </summary>
	public bool isInActiving {
		private set;
		get;
	}
	
	void Start () {	
		selfTrans = transform;
		lanternBtn.onClick.AddListener(OnLanternClick);
		
		lightTweener_ = null;
		SetLightActive(false);
		
		isInActiving = false;
		
		// Captured once as the base colour. SetLightActive(true) restores it before each pulse, so
		// the pulse never starts from a faded alpha.
		lightColor_ = lanternLight.color;
	}
	
	private void OnLanternClick() {
		// Clicks are ignored unless the grid is in the Ready state.
		if (Singleton<GridManager>.Instance().state != GridState.Ready) {
			return;
		}
		
		Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.LanternEnergyIncrease);
		Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.LanternPayFill);
		
		// The bar is only treated as full when its value is approximately 1.
		if (Mathf.Approximately(lanternProgressBar.value, 1.0f)) {
			if (Singleton<OpManager>.Instance().CanDrainLantern(type)) {
				MasterAudio.PlaySoundAndForget("UseLantern");
				SetLightActive(false);
				isInActiving = true;
				DOTween.To(()=> lanternProgressBar.value, x=> lanternProgressBar.value = x, 0, 0.4f).OnComplete(()=>{
					// 使用灯笼
					StartUseLanternEffect();
				});
			} else {
				Debug.Log("Lantern " + type + " is already in use!");
			}
		} else {
			// Bomb, snake, firework and horizontal lanterns map to the red, green, yellow and blue
			// fillers. Any other type leaves item null.
			DaojuItem item = null;
			PlayerDataManager playerDataMgr = Singleton<PlayerDataManager>.Instance();
			switch (type) {
				case BubbleTypeEnum.SUPER_BUBBLE_BOMB:
					item = playerDataMgr.GetDaojuItemByType(ItemType.RedLanternFiller);
					break;
				case BubbleTypeEnum.SUPER_BUBBLE_SNAKE:
					item = playerDataMgr.GetDaojuItemByType(ItemType.GreenLanternFiller);
					break;
				case BubbleTypeEnum.SUPER_BUBBLE_FIREWORK:
					item = playerDataMgr.GetDaojuItemByType(ItemType.YellowLanternFiller);
					break;
				case BubbleTypeEnum.SUPER_BUBBLE_HORZ:
					item = playerDataMgr.GetDaojuItemByType(ItemType.BlueLanternFiller);
					break;
				default:
					break;
			};
			
			Singleton<InGamePurchaseManager>.Instance().OpenInGamePurchasePanel(item);
		};
	}
	
	private void StartUseLanternEffect() {
		
		if (GlobalRef.BigLevelToLoad == 1 && GlobalRef.SmallLevelToLoad == 5) {
			Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.LanternActive);
		}
		Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.LanternCombo2);
		Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.LanternCombo3);
		Singleton<TutorialManager>.Instance().ClearTutorial(TutorialType.LanternCombo4);
		
		// The effect is taken from the "EffectPool" pool and despawned in the sequence callback
		// below.
		useLanternEffectTrans_ = PoolManager.Pools["EffectPool"].Spawn("ActiveLiandanlu");
		Vector3 startPos = selfTrans.position;
		// The effect's start and end points share the same fixed z.
		startPos.z = -70.0f;
		useLanternEffectTrans_.position = startPos;
		
		Vector3 endPos = Singleton<OpManager>.Instance().firstShotPos.position;
		endPos.z = -70.0f;
		// Moves for 0.6s and waits 0.1s, so the drain happens about 0.7s after the bar emptied.
		Sequence seq = DOTween.Sequence();
		seq.Append(useLanternEffectTrans_.DOMove(endPos, 0.6f, false));
		seq.AppendInterval(0.1f);
		seq.AppendCallback(()=>{
			PoolManager.Pools["EffectPool"].Despawn(useLanternEffectTrans_);
			// 使用灯笼(灯笼插入对列)
			Singleton<OpManager>.Instance().DrainLantern(type);
			isInActiving = false;
		});
	}
	
	public void FullFill() {
		// Unlike AddEnergy, this does not disable the button and does not start any tutorial.
		MasterAudio.PlaySoundAndForget("LanternFull");
		
		DOTween.To(()=> lanternProgressBar.value, x=> lanternProgressBar.value = x, 1, 0.5f).OnComplete(()=>{
			SetLightActive(true);
		});
	}
	
	/// <summary>
	/// 增加灯笼的能量
	/// fullImmediately在补充道具是使用
	/// </summary>
	public void AddEnergy(float energy, bool fullImmediately = false) {
		// A full lantern gains nothing, so it neither replays the full sound nor restarts the
		// light.
		if (Mathf.Approximately(lanternProgressBar.value, 1.0f)) {
			return;
		}
		float nextProgressValue = 0;
		if (fullImmediately) {
			nextProgressValue = 1.0f;
		} else {
			// Adds energy and clamps the sum: 0.8 + 0.25 = 1.05 becomes 1.0, which counts as full.
			nextProgressValue = lanternProgressBar.value + energy;
			if (nextProgressValue > 1.0f) {
				nextProgressValue = 1.0f;
			}
		}
		
		// The full sound plays as the tween starts, while the light waits for the tween to end.
		if (Mathf.Approximately(nextProgressValue, 1.0f)) {
			MasterAudio.PlaySoundAndForget("LanternFull");
		}
		
		// The button stays disabled during the 0.4s tween, so a click cannot act on a half-filled
		// bar.
		lanternBtn.enabled = false;
		DOTween.To(()=> lanternProgressBar.value, x=> lanternProgressBar.value = x, nextProgressValue, 0.4f).OnComplete(()=>{
			lanternBtn.enabled = true;
			if (Mathf.Approximately(nextProgressValue, 1.0f)) {
				SetLightActive(true);
				
				// Each tutorial step is started only on its specific big and small level.
				if (GlobalRef.BigLevelToLoad == 1 && GlobalRef.SmallLevelToLoad == 5) {
					Singleton<TutorialManager>.Instance().PerformTutorial(TutorialType.LanternActive);
				}
				if (GlobalRef.BigLevelToLoad == 1 && GlobalRef.SmallLevelToLoad == 10) {
					Singleton<TutorialManager>.Instance().PerformTutorial(TutorialType.LanternCombo2);
				}
				if (GlobalRef.BigLevelToLoad == 2 && GlobalRef.SmallLevelToLoad == 7) {
					Singleton<TutorialManager>.Instance().PerformTutorial(TutorialType.LanternCombo3);
				}
				if (GlobalRef.BigLevelToLoad == 2 && GlobalRef.SmallLevelToLoad == 10) {
					Singleton<TutorialManager>.Instance().PerformTutorial(TutorialType.LanternCombo4);
				}
			}
		});
	}
	
	/// <summary>
	/// A shown light pulses between its own colour and a faint one until it is hidden.
	/// </summary>
	private void SetLightActive(bool active) {
		if (lightTweener_ != null) {
			lightTweener_.Kill();
			lightTweener_ = null;
		}
		
		lanternLight.gameObject.SetActive(active);
		if (active) {
			lanternLight.color = lightColor_;
			Color faintColor = new Color(lightColor_.r, lightColor_.g, lightColor_.b, 0.3f);
			lightTweener_ = DOTween.Sequence();
			lightTweener_.Append(DOTween.To(()=> lanternLight.color, x=> lanternLight.color = x, faintColor, 0.5f));
			lightTweener_.SetLoops(-1, LoopType.Yoyo);
		}
	}
}
