/*
 * Shows the preferential-store button only during the preferential time window. It checks once at
 * Start and then every 30 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreferentialStoreManager : MonoBehaviour {
	public Button preferentialStoreBtn;
	public Text preferentialCountDownLabel;

	private bool isPreferentialStoreOpened_;

	// Use this for initialization
	void Start () {
		isPreferentialStoreOpened_ = false;

		CheckPreferentialTime();
		InvokeRepeating("CheckPreferentialTime", 30.0f, 30);
	}

	void CheckPreferentialTime(){
		if(TimeUtility.IsPreferentialTime()){
				// The guard makes the item-count reset run once per window opening, not on every
				// 30-second check.
				if(!isPreferentialStoreOpened_){
					StartPreferentialStore();
				}
		}else{
			// Runs on every check outside the window; hiding the button again changes nothing.
			EndPreferentialStore();
		}
	}

	private void StartPreferentialStore(){
		preferentialStoreBtn.gameObject.SetActive(true);
		Singleton<PlayerDataManager>.Instance().ResetPreferentialItemCount();
		isPreferentialStoreOpened_ = true;
	}

	private void EndPreferentialStore(){
		preferentialStoreBtn.gameObject.SetActive(false);
		isPreferentialStoreOpened_ = false;
	}
}
