/*
 * Pooled tutorial finger that repeatedly acts out a drag from startTrans to endTrans. The DOTween
 * sequence behind it starts on spawn and is killed on despawn.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public partial class TutorialFinger : MonoBehaviour
{
    public Transform startTrans;
    public Transform endTrans;
    public Image fingerImage;

    private Transform fingerTrans_;

    private Sequence seqTweener_ = null;

    void Awake()
    {
        fingerTrans_ = fingerImage.transform;
    }

    void OnSpawned()
    {
        Perform();
    }

    void OnDespawned()
    {
        if (seqTweener_ != null)
        {
            seqTweener_.Kill();
            seqTweener_ = null;
        }
    }

    private void ResetFinger()
    {
        fingerTrans_.gameObject.SetActive(true);
        fingerTrans_.localRotation = Quaternion.identity;
        // White at zero alpha, so every loop begins invisible and the next tween fades the finger
        // in.
        fingerImage.color = new Color(1, 1, 1, 0);
    }

    private void HideFinger()
    {
        fingerTrans_.gameObject.SetActive(false);
    }

    /// <summary>
    /// Loops: the finger appears at startTrans, fades in, slides to endTrans, hides, then waits.
    /// </summary>
    private void Perform()
    {
        ResetFinger();
        fingerTrans_.position = startTrans.position;

        seqTweener_ = DOTween.Sequence();
        seqTweener_.AppendCallback(ResetFinger);
        seqTweener_.Append(DOTween.To(() => fingerImage.color, x => fingerImage.color = x, Color.white, 0.3f));
        // endTrans.position is read once, when the sequence is built. One loop lasts 0.3 + 1 + 0.5
        // = 1.8 seconds.
        seqTweener_.Append(fingerTrans_.DOMove(endTrans.position, 1f));
        seqTweener_.AppendCallback(HideFinger);
        seqTweener_.AppendInterval(0.5f);
        seqTweener_.SetLoops(-1, LoopType.Restart);
    }
}
