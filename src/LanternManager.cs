using UnityEngine;
using System.Collections;
using DG.Tweening;

public class LanternManager : Singleton<LanternManager>
{
	public Transform lanternUIRoot;
	
	public Transform redLanternStartTrans;
	public Transform redLanternEndTrans;
	
	public Transform greenLanternStartTrans;
	public Transform greenLanternEndTrans;
	
	public Transform yellowLanternStartTrans;
	public Transform yellowLanternEndTrans;
	
	public Transform blueLanternStartTrans;
	public Transform blueLanternEndTrans;
	
	private Transform redLanternRootTrans_;
	private Transform greenLanternRootTrans_;
	private Transform yellowLanternRootTrans_;
	private Transform blueLanternRootTrans_;
	
	private Lantern redLantern_;
	private Lantern greenLantern_;
	private Lantern yellowLantern_;
	private Lantern blueLantern_;
	
	public bool isUsingLantern {
		get {
			if (redLantern_ != null && redLantern_.isInActiving) return true;
			if (greenLantern_ != null && greenLantern_.isInActiving) return true;
			if (yellowLantern_ != null && yellowLantern_.isInActiving) return true;
			if (blueLantern_ != null && blueLantern_.isInActiving) return true;
			return false;
		}
	}
	
	private LevelDataManager levelDataManager_;
	private LevelData levelData_;
	
	IEnumerator Start () {
		levelDataManager_ = Singleton<LevelDataManager>.Instance();
		while (!levelDataManager_.IsReady) {
			yield return null;
		}
		
		levelData_ = levelDataManager_.levelData;
		if (levelData_.bombFill > 0.0f) {
			AddLanternToUIPanel(BubbleTypeEnum.SUPER_BUBBLE_BOMB);
		}
		if (levelData_.snakeFill > 0.0f) {
			AddLanternToUIPanel(BubbleTypeEnum.SUPER_BUBBLE_SNAKE);
		}
		if (levelData_.fireFill > 0.0f) {
			AddLanternToUIPanel(BubbleTypeEnum.SUPER_BUBBLE_FIREWORK);
		}
		if (levelData_.horzFill > 0.0f) {
			AddLanternToUIPanel(BubbleTypeEnum.SUPER_BUBBLE_HORZ);
		}
	}
	
	private void AddLanternToUIPanel(BubbleTypeEnum type) {
		GameObject lanternPrefab = null;
		GameObject lanternGo = null;
		switch (type) {
		case BubbleTypeEnum.SUPER_BUBBLE_BOMB:
			lanternPrefab = Resources.Load("Prefabs/Game/Lantern/Lantern_Red") as GameObject;
			lanternGo = Object.Instantiate(lanternPrefab) as GameObject;
			redLanternRootTrans_ = lanternGo.transform;
			redLanternRootTrans_.SetParent(lanternUIRoot, false);
			redLanternRootTrans_.position = redLanternStartTrans.position;
			redLantern_ = lanternGo.GetComponent<Lantern>();
			break;
		case BubbleTypeEnum.SUPER_BUBBLE_SNAKE:
			lanternPrefab = Resources.Load("Prefabs/Game/Lantern/Lantern_Green") as GameObject;
			lanternGo = Object.Instantiate(lanternPrefab) as GameObject;
			greenLanternRootTrans_ = lanternGo.transform;
			greenLanternRootTrans_.SetParent(lanternUIRoot, false);
			greenLanternRootTrans_.position = greenLanternStartTrans.position;
			greenLantern_ = lanternGo.GetComponent<Lantern>();
			break;
		case BubbleTypeEnum.SUPER_BUBBLE_FIREWORK:
			lanternPrefab = Resources.Load("Prefabs/Game/Lantern/Lantern_Yellow") as GameObject;
			lanternGo = Object.Instantiate(lanternPrefab) as GameObject;
			yellowLanternRootTrans_ = lanternGo.transform;
			yellowLanternRootTrans_.SetParent(lanternUIRoot, false);
			yellowLanternRootTrans_.position = yellowLanternStartTrans.position;
			yellowLantern_ = lanternGo.GetComponent<Lantern>();
			break;
		case BubbleTypeEnum.SUPER_BUBBLE_HORZ:
			lanternPrefab = Resources.Load("Prefabs/Game/Lantern/Lantern_Blue") as GameObject;
			lanternGo = Object.Instantiate(lanternPrefab) as GameObject;
			blueLanternRootTrans_ = lanternGo.transform;
			blueLanternRootTrans_.SetParent(lanternUIRoot, false);
			blueLanternRootTrans_.position = blueLanternStartTrans.position;
			blueLantern_ = lanternGo.GetComponent<Lantern>();
			break;
		default:
			break;
		}
		
		lanternPrefab = null;
		lanternGo = null;
		#if !UNITY_WEBGL
		Resources.UnloadUnusedAssets();
		#endif
	}
	
	private void MoveLantern(Transform rootTrans, float endPosX) {
		rootTrans.DOLocalMoveX(endPosX, 1.5f).SetEase(Ease.OutElastic);
	}
	
	public void ShowLantern() {
		if (levelData_.bombFill > 0.0f) {
			MoveLantern(redLanternRootTrans_, redLanternEndTrans.localPosition.x);
			if (!Mathf.Approximately(levelData_.bombFill, 0.25f)) {
				redLantern_.AddEnergy(levelData_.bombFill);
			}
		}
		
		if (levelData_.snakeFill > 0.0f) {
			MoveLantern(greenLanternRootTrans_, greenLanternEndTrans.localPosition.x);
			if (!Mathf.Approximately(levelData_.snakeFill, 0.25f)) {
				greenLantern_.AddEnergy(levelData_.snakeFill);
			}
		}
		
		if (levelData_.fireFill > 0.0f) {
			MoveLantern(yellowLanternRootTrans_, yellowLanternEndTrans.localPosition.x);
			if (!Mathf.Approximately(levelData_.fireFill, 0.25f)) {
				yellowLantern_.AddEnergy(levelData_.fireFill);
			}
		}
		
		if (levelData_.horzFill > 0.0f) {
			MoveLantern(blueLanternRootTrans_, blueLanternEndTrans.localPosition.x);
			if (!Mathf.Approximately(levelData_.horzFill, 0.25f)) {
				blueLantern_.AddEnergy(levelData_.horzFill);
			}
		}
	}
	
	public void AddLanternEnergy(BubbleTypeEnum type, bool fullImmediately = false) {
		Lantern lantern = null;
		switch (type) {
		case BubbleTypeEnum.BUBBLE_COLOR_RED:
			lantern = redLantern_;
			break;
		case BubbleTypeEnum.BUBBLE_COLOR_GREEN:
			lantern = greenLantern_;
			break;
		case BubbleTypeEnum.BUBBLE_COLOR_YELLOW:
			lantern = yellowLantern_;
			break;
		case BubbleTypeEnum.BUBBLE_COLOR_BLUE:
			lantern = blueLantern_;
			break;
		}
		
		if (lantern != null) {
			lantern.AddEnergy(GameConfig.LanternFillRate);
		}
	}
	
	public void OnLanternFillerPurchased(ItemType type) {
		Lantern lantern = null;
		switch (type) {
		case ItemType.RedLanternFiller:
			lantern = redLantern_;
			break;
		case ItemType.BlueLanternFiller:
			lantern = blueLantern_;
			break;
		case ItemType.GreenLanternFiller:
			lantern = greenLantern_;
			break;
		case ItemType.YellowLanternFiller:
			lantern = yellowLantern_;
			break;
		}
		
		if (lantern != null) {
			lantern.FullFill();
		}
	}
}
