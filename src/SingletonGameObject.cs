/*
 * Sets global runtime options once and keeps its own object alive across scene loads. Start then
 * registers the persistent windows and creates the TalkingData and SMS payment objects.
 */
using UnityEngine;
using DG.Tweening;

public class SingletonGameObject : MonoBehaviour {
	public CommonWindow[] donnotDestroyCommonWindows;

	// Use this for initialization
	void Awake () {
		Application.targetFrameRate = 30;
		Screen.fullScreen = true;
		// Turns on recycling and safe mode and logs only errors; the capacity line after it
		// reserves 400 tweeners and 400 sequences.
		DOTween.Init(true, true, LogBehaviour.ErrorsOnly);
		DOTween.SetTweensCapacity(400, 400);
		DontDestroyOnLoad(gameObject);
	}

	// Use this for initialization
	void Start () {
		for (int i = 0; i < donnotDestroyCommonWindows.Length; i++) {
			CommonWindow cw = donnotDestroyCommonWindows[i];
			cw.Register();
		}

		//register TalkingData
		GameObject tdGo = new GameObject();
		tdGo.name = "TalkingData";
		tdGo.AddComponent<TalkingDataSingleton>();

		//register sms pay manager
		GameObject smsGo = new GameObject();
		smsGo.name = "SMSPayManager";
		smsGo.AddComponent<SMSPayManager>();
	}
}
