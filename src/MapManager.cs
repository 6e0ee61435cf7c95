/*
 * Builds the level map and plays its entry sequence. Start first runs Init, which finds the
 * furthest unlocked level, fills every big level up to it with instantiated level buttons and lets
 * each group show itself, possibly with an unlock animation. Start then places the avatar, ends
 * the loading screen and waits for that animation. It moves the avatar onto a newly unlocked
 * level, highlights that level and sets isReady, which every level button and home-bar button
 * checks before acting. The GlobalRef flags that requested these animations are cleared once they
 * have played.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

public class MapManager : Singleton<MapManager>
{
    public ScrollRect scrollRect;
	public RectTransform scrollContent;
	public Transform scrollRectCenter;
	public List<BigLevelGroup> bigLevelGroupList;
	public Transform levelInfoTrans;
    public GameObject levelButtonPref;
    public GameObject levelHighlightPref;
	public GameObject avatarPref;

    private PlayerDataManager playerDataManager_;
    private List<LevelInfo> levelInfoList_;
    private PlayLevelController playLevelController_;
    private Transform avatarTrans_;

	private bool isUnlocking_;
	public bool isReady { get; set; }
	public bool isUnlocking { get { return isUnlocking_; } }

	// 计算 新解锁 的最大大关卡和小关卡
	private int maxBigLevel;
	private int maxSmallLevel;
	/// <summary>
	/// Walks the levels in order and stops at the first locked one, so the result is the last
	/// unlocked level before any gap. With 1-1 to 2-3 unlocked and 2-4 locked, it is (2, 3). An
	/// empty list or a locked first level gives (1, 1).
	/// </summary>
	private void ComputeMaxBigAndSmallLevel(out int bigLevel, out int smallLevel) {
		bigLevel = 1;
		smallLevel = 1;
		for(int i = 0; i < levelInfoList_.Count; i++)
		{
			var levelInfo = levelInfoList_[i];
			if (levelInfo.IsUnlocked())
			{
				bigLevel = levelInfo.bigLevelId;
				smallLevel = levelInfo.smallLevelId;
			}
			else
			{
				break;
			}
		}
	}

	// 计算 新关卡解锁的设置的 要在这两个位置中间设置的 关卡按钮
	// 目的是为了做解锁动画
    private void ComputeLastTwoLevelButton(out Transform lastFirst, out Transform lastSecond) {
        lastFirst = null;
        lastSecond = null;

        if (maxBigLevel == 1 && maxSmallLevel == 1)
        {
            lastFirst = bigLevelGroupList[0].levelButtonControllerList[0].transform;
        }
        else
        {
            // lastFirst is the newest unlocked button and lastSecond the one before it. For the
            // first small level of a later big level, lastSecond is button 9 of the previous
            // group, so maxBig 3 with maxSmall 1 gives group 1, button 9. At level 1-1 lastSecond
            // stays null.
            lastFirst = bigLevelGroupList[maxBigLevel - 1].levelButtonControllerList[maxSmallLevel - 1].transform;

            if (maxSmallLevel == 1)
            {
                lastSecond = bigLevelGroupList[maxBigLevel - 2].levelButtonControllerList[9].transform;
            }
            else
            {
                lastSecond = bigLevelGroupList[maxBigLevel - 1].levelButtonControllerList[maxSmallLevel - 2].transform;
            }
        }
    }

	// 设置 游戏中心位置的关卡按钮上面出现的 头像
    private void SetAvatar(Transform dstPosTrans) {
		if (avatarTrans_ == null)
		{
            // Starts the scroll at the bottom and raises it in 0.01 steps until the avatar, which
            // moves with the content, is no higher than the view's center. It stops at the top
            // after at most 100 steps.
            scrollRect.verticalNormalizedPosition = 0.0f;
			var avatarGo = GameObject.Instantiate(avatarPref) as GameObject;
			avatarGo.transform.SetParent(levelInfoTrans, false);
			avatarTrans_ = avatarGo.transform;
			avatarTrans_.position = dstPosTrans.position;

            float bias = 0.01f;
            float currVal = 0.0f;
            while (avatarTrans_.position.y > scrollRectCenter.position.y)
            {
                currVal += bias;
                if (currVal > 1f)
                {
                    scrollRect.verticalNormalizedPosition = 1.0f;
                    break;
                }
                else
                {
                    scrollRect.verticalNormalizedPosition = currVal;
                }
            }
		}
	}

    // 设置高亮 关卡按钮
    private void SetHighLightLevelButton(Transform dstTrans) {
        var levelHighlightPrefInstaneGo = GameObject.Instantiate(levelHighlightPref) as GameObject;
        levelHighlightPrefInstaneGo.transform.SetParent(dstTrans, false);
        // First sibling, so the highlight draws behind the button.
        levelHighlightPrefInstaneGo.transform.SetAsFirstSibling();
    }

	private void Init() {
		playerDataManager_ = Singleton<PlayerDataManager>.Instance();
		levelInfoList_ = playerDataManager_.levelInfoList;
		playLevelController_ = Singleton<PlayLevelController>.Instance();

		for(int i = 0; i < bigLevelGroupList.Count; i++)
		{
			bigLevelGroupList[i].Init();
		}

		isReady = false;
		isUnlocking_ = false;

		ComputeMaxBigAndSmallLevel(out maxBigLevel, out maxSmallLevel);

		// Only big levels up to the furthest unlocked one get buttons; the rest stay hidden by
		// their own Init.
		for(int i = 0; i < maxBigLevel; i++)
		{
			// 大关卡Group
			BigLevelGroup bigLevelGroup = bigLevelGroupList[i];

			// 当前大关卡 所有小关卡信息信息
			var smallLevelInfoGroup = levelInfoList_.GetRange(i * 10, 10);
			bigLevelGroup.smallLevelInfoList = smallLevelInfoGroup;
			bigLevelGroup.levelButtonControllerList = new List<LevelButtonController>(10);

			for(int j = 0; j < bigLevelGroup.smallLevelTransList.Count; j++)
			{
				// 每个小关卡的Group和Controller
				var levelButtonGroupTrans = bigLevelGroup.smallLevelTransList[j];
				var levelInfo = smallLevelInfoGroup[j];

				var levelButtonGo = GameObject.Instantiate(levelButtonPref) as GameObject;
				levelButtonGo.transform.SetParent(levelButtonGroupTrans, false);
				var levelButtonController = levelButtonGo.GetComponent<LevelButtonController>();
				levelButtonController.SetLevelInfo(levelInfo);

                // Only unlocked buttons get a click listener, so locked ones never respond.
                if (levelInfo.IsUnlocked())
                {
                    var btn = levelButtonGo.GetComponent<Button>();
                    AddBtnListener(btn, levelInfo.bigLevelId, levelInfo.smallLevelId);
                }
				
				bigLevelGroup.levelButtonControllerList.Add(levelButtonController);
				// 隐藏当前的Group
				levelButtonGroupTrans.gameObject.SetActive(false);
			}

			// Only the last group plays the unlock reveal, and only when a new big level was just
			// unlocked.
			if (i == maxBigLevel - 1 && GlobalRef.MapNewBigLevelUnlocked)
			{
				bigLevelGroup.needUnlockAnimation = true;
			}

			bigLevelGroup.Display();
		}
	}

    // Use this for initialization
    IEnumerator Start()
    {
        Init();

		Transform lastFirst;
		Transform lastSecond;
		ComputeLastTwoLevelButton(out lastFirst, out lastSecond);
		if (GlobalRef.MapNewSmallLevelUnlocked == false)
		{
			SetAvatar(lastFirst);
		}
		else
		{
			// 解锁了一个 --> 当前位置是 倒数第二个
			// 解锁了两个 --> 先设置倒数第二个，再终解锁倒数第一个
			SetAvatar(lastSecond);
		}

		Singleton<LoadingScreenManager>.Instance().EndLoadingScreen();

        MasterAudio.StartPlaylist("BgMusic");
        MasterAudio.TriggerPlaylistClip("UI_Bg_Music");

        // Waits out the last group's reveal before the avatar moves or isReady is set.
        while (bigLevelGroupList[maxBigLevel - 1].isInUnlocking)
        {
            yield return null;
        }

		if (GlobalRef.MapNewSmallLevelUnlocked)
		{
			avatarTrans_.DOLocalMove(levelInfoTrans.InverseTransformPoint(lastFirst.position), 1.5f);
			yield return new WaitForSeconds(1.5f);
		}

		SetHighLightLevelButton(lastFirst);

		isReady = true;

		GlobalRef.MapNewBigLevelUnlocked = false;
		GlobalRef.MapNewSmallLevelUnlocked = false;
		if (GlobalRef.MapPlayNextLevel)
		{
			// The next level opens only if it exists and is unlocked; the flag is cleared either
			// way.
			var levelInfo = playerDataManager_.GetLevelInfo(GlobalRef.BigLevelToLoad, GlobalRef.SmallLevelToLoad + 1);
			if (levelInfo != null && levelInfo.IsUnlocked())
			{
                GlobalRef.BigLevelToLoad = levelInfo.bigLevelId;
                GlobalRef.SmallLevelToLoad = levelInfo.smallLevelId;

                playLevelController_.OpenPlayLevelPanel();
			}
			GlobalRef.MapPlayNextLevel = false;
		}
    }

	private void AddBtnListener(Button btn, int bigLevel, int smallLevel) {
		btn.onClick.AddListener(
            () =>
            {
                OnLevelButtonClick(bigLevel, smallLevel);
            }
        );
	}

	// 当前关卡按钮被点击
    private void OnLevelButtonClick(int bigLevel, int smallLevel) {
		// Clicks during the entry sequence are ignored.
		if (isReady == false)
		{
			return ;
		}
		MasterAudio.PlaySoundAndForget("LevelButton");

        GlobalRef.BigLevelToLoad = bigLevel;
        GlobalRef.SmallLevelToLoad = smallLevel;

		playLevelController_.OpenPlayLevelPanel();
    }
}
