/*
 * Binds two UI toggles to the player's music and sound flags. A toggle change writes its flag, and
 * each enable resets the toggles from the stored flags.
 */
using UnityEngine;
using UnityEngine.UI;

public class AudioSettingController : MonoBehaviour {
  public Toggle musicToggle;
  public Toggle soundToggle;

	void Awake () {
    musicToggle.onValueChanged.AddListener((isOn) => { Singleton<PlayerDataManager>.Instance().isMusicOn = isOn; });
    soundToggle.onValueChanged.AddListener((isOn) => { Singleton<PlayerDataManager>.Instance().isSoundOn = isOn; });
	}

	/// <summary>
	/// Awake has already added the listeners, so these assignments also write the same values back
	/// through them.
	/// </summary>
	void OnEnable () {
    musicToggle.isOn = Singleton<PlayerDataManager>.Instance().isMusicOn;
    soundToggle.isOn = Singleton<PlayerDataManager>.Instance().isSoundOn;
	}
}
