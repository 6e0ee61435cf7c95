/*
 * Shows a big level's lock in three states. SetLocked puts the lock together and pulses the
 * required-star label, PerformUnlock animates it open, and SetUnlocked hides the whole lock
 * object. Each state first kills the running label pulse, so pulses never stack.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LockController : MonoBehaviour {
	public int bigLevelUnlockStar;

	public Transform lockPosTrans;
	public Transform unlockPosTrans;
	public Image lockHead;
	public Image lockBody;
	public Text unlockStarCountLabel;

	public Tween starCountLabelTween_ = null;

	public void SetLocked() {
		if (starCountLabelTween_ != null)
		{
			starCountLabelTween_.Kill();
			starCountLabelTween_ = null;
		}

		// Full alpha and the closed head position undo an earlier unlock animation.
		lockHead.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		lockBody.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		lockHead.transform.position = lockPosTrans.transform.position;

        unlockStarCountLabel.gameObject.SetActive(true);
        unlockStarCountLabel.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		unlockStarCountLabel.text = string.Format(GlobalRef.stringFormatResource.bigLevelUnlock, bigLevelUnlockStar);
		// Grows to 1.05 over 1 s and back, looping until the next state kills it.
		starCountLabelTween_ = unlockStarCountLabel.transform.DOScale(new Vector3(1.05f, 1.05f, 1.0f), 1.0f).SetLoops(-1, LoopType.Yoyo);
	}

	public void SetUnlocked() {
		if (starCountLabelTween_ != null)
		{
			starCountLabelTween_.Kill();
			starCountLabelTween_ = null;
		}

		gameObject.SetActive(false);
	}

    void HideUnlockStarCountLabel()
    {
        unlockStarCountLabel.gameObject.SetActive(false);
    }

	/// <summary>
	/// The lock head opens towards unlockPosTrans, the lock fades out, and SetUnlocked hides it.
	/// </summary>
	public void PerformUnlock() {
		if (starCountLabelTween_ != null)
		{
			starCountLabelTween_.Kill();
			starCountLabelTween_ = null;
		}

		HideUnlockStarCountLabel();

		Sequence seq = DOTween.Sequence();
		seq.Append(lockHead.transform.DOMove(unlockPosTrans.position, 0.5f));
		// The fade reads the body's color but writes both colors, so head and body fade together
		// from the body's current color to alpha 0.
		seq.Append(DOTween.To(() => lockBody.color, x => { lockHead.color = x; lockBody.color = x; }, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f));
		seq.AppendCallback(SetUnlocked);
	}
}
