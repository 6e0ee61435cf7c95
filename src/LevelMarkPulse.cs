/*
 * Pulses X and Y scale to 1.3 and back, one second each way, forever from Start.
 */
using UnityEngine;
using DG.Tweening;

public class LevelMarkPulse : MonoBehaviour {
	
	void Start () {
    transform.DOScale(new Vector3(1.3f, 1.3f, 1.0f), 1).SetLoops(-1, LoopType.Yoyo);
	}
}
