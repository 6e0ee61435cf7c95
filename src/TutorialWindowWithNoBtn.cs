/*
 * Pooled tutorial window with only a label, which TutorialManager fills. Each spawn scales it from
 * 0.1 to full size over 0.2 seconds, and it has no button of its own.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TutorialWindowWithNoBtn : MonoBehaviour
{
    public Text desLabel;

    private Transform selfTrans_;

    void Awake()
    {
        selfTrans_ = transform;
    }

    void OnSpawned()
    {
        Perform();
    }

    void Perform()
    {
        selfTrans_.localScale = Vector3.one * 0.1f;
        selfTrans_.DOScale(Vector3.one, 0.2f);
    }
}
