/*
 * Controls one big level's group of small-level slots and its optional lock. MapManager calls
 * Init, which hides every slot and resets the lock. It then fills the slots and calls Display,
 * which either shows them at once or runs a timed unlock reveal. isInUnlocking stays true until
 * that reveal ends, so the map can wait on it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BigLevelGroup : MonoBehaviour {
	public int bigLevel;
	public List<Transform> smallLevelTransList;
	public LockController lockController;

    public Transform selfTrans { get; private set; }
	public List<LevelInfo> smallLevelInfoList { get; set; }
    public List<LevelButtonController> levelButtonControllerList { get; set; }

	public bool isInUnlocking { get; private set; }
	public bool needUnlockAnimation { get; set; }

	// Use this for initialization
	void Start () {
		selfTrans = transform;
	}

	public void Init() {
		if (lockController != null)
		{
			// Must run before Hide so that SetLocked formats the label with this group's star
			// count.
			lockController.bigLevelUnlockStar = Singleton<PlayerDataManager>.Instance().GetUnlockStarCountOfBigLevle(bigLevel);
		}

		Hide();

		isInUnlocking = false;
	}

	public void Hide() {
		for(int i = 0; i < smallLevelTransList.Count; i++)
		{
			smallLevelTransList[i].gameObject.SetActive(false);
		}

		if (lockController != null)
		{
			lockController.SetLocked();
		}
	}

	/// <summary>
	/// Starts after 1 s, the length of the lock's move-and-fade sequence. It then hides the slots,
	/// waits 1.5 s and shows them one every 0.05 s; with 10 slots the reveal ends about 3 s after
	/// Display.
	/// </summary>
	IEnumerator StartSeqDisplay() {
		yield return new WaitForSeconds(1f);

		for(int i = 0; i < smallLevelTransList.Count; i++)
		{
			smallLevelTransList[i].gameObject.SetActive(false);
		}
		yield return new WaitForSeconds(1.5f);

		for(int i = 0; i < smallLevelTransList.Count; i++)
		{
			smallLevelTransList[i].gameObject.SetActive(true);
			yield return new WaitForSeconds(0.05f);
		}

		isInUnlocking = false;
	}

	public void Display() {
		if (needUnlockAnimation == true)
		{
			isInUnlocking = true;
			// The slots are revealed, and isInUnlocking cleared, with or without a lockController.
			if (lockController != null)
			{
				lockController.PerformUnlock();
			}
			StartCoroutine(StartSeqDisplay());
		}
		else
		{
			for(int i = 0; i < smallLevelTransList.Count; i++)
			{
				smallLevelTransList[i].gameObject.SetActive(true);
			}
			
			if (lockController != null)
			{
				lockController.SetUnlocked();
			}
		}
	}
}
