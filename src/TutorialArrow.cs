/*
 * Pooled tutorial arrow that bobs back and forth along one axis toward its local origin. Each
 * spawn places the arrow image offset plus 24 units out, on the side opposite the way it points.
 * It then starts an endless one-second yoyo tween back to offset. Despawning kills that tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialArrow : MonoBehaviour
{
    public enum TutorialArrowType
    {
        LeftArrow,
        RightArrow,
        UpArrow,
        DownArrow,
    }

    public float offset;
    public Image arrowImage;
    public TutorialArrowType type;

    private Transform arrowTrans_;

    /// <summary>
    /// Length of the bob, fixed at 24 in Awake.
    /// </summary>
    private float moveDis_;

    /// <summary>
    /// Kept so OnDespawned can kill the looping tween; otherwise a reused arrow would gain another
    /// tween on every spawn.
    /// </summary>
    private Tweener moveTweener_ = null;

    void Awake()
    {
        arrowTrans_ = arrowImage.transform;
        moveDis_ = 24;
    }

    void OnSpawned()
    {
        Perform();
    }

    void OnDespawned()
    {
        if (moveTweener_ != null)
        {
            moveTweener_.Kill();
            moveTweener_ = null;
        }
    }

    private void Perform()
    {
        Vector3 startPos = arrowTrans_.localPosition;
        Vector3 endPos = Vector3.zero;
        switch (type)
        {
            case TutorialArrowType.LeftArrow:
                // With offset 50, a left arrow starts at x 74 and swings to x 50. Right, up and
                // down mirror this on negative x, negative y and positive y, and the other axes
                // keep their current local values.
                startPos = new Vector3(offset + moveDis_, startPos.y, startPos.z);
                arrowTrans_.localPosition = startPos;
                endPos = new Vector3(offset, startPos.y, startPos.z);
                break;
            case TutorialArrowType.RightArrow:
                startPos = new Vector3(-offset - moveDis_, startPos.y, startPos.z);
                arrowTrans_.localPosition = startPos;
                endPos = new Vector3(-offset, startPos.y, startPos.z);
                break;
            case TutorialArrowType.UpArrow:
                startPos = new Vector3(startPos.x, -offset - moveDis_, startPos.z);
                arrowTrans_.localPosition = startPos;
                endPos = new Vector3(startPos.x, -offset, startPos.z);
                break;
            case TutorialArrowType.DownArrow:
                startPos = new Vector3(startPos.x, offset + moveDis_, startPos.z);
                arrowTrans_.localPosition = startPos;
                endPos = new Vector3(startPos.x, offset, startPos.z);
                break;
        }
        moveTweener_ = arrowTrans_.DOLocalMove(endPos, 1).SetLoops(-1, LoopType.Yoyo);
    }
}
