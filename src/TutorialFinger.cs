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
        fingerImage.color = new Color(1, 1, 1, 0);
    }

    private void HideFinger()
    {
        fingerTrans_.gameObject.SetActive(false);
    }
}
