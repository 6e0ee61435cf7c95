/*
 * Runs the start scene's panels. The start panel is shown only until the player first presses
 * Start, the Yimao gift panel may open then, and Escape steps back through windows and panels.
 */
using UnityEngine;

public class StartSceneManager : MonoBehaviour {
	public GameObject homeCanvasPanelGo;
	public GameObject startCanvasPanelGo;
	public GameObject exitGamePanelGo;

	// Use this for initialization
	void Start () {
		Singleton<LoadingScreenManager>.Instance().EndLoadingScreen();

		// GlobalRef.StartSceneIsLoaded outlives this scene, so returning here later skips straight
		// past the start panel.
		if(GlobalRef.StartSceneIsLoaded){
			startCanvasPanelGo.SetActive(false);
		}else{
			startCanvasPanelGo.SetActive(true);
		}
	}

	public void OnStartBtnClick(){
		startCanvasPanelGo.SetActive(false);
		homeCanvasPanelGo.SetActive(true);
		GlobalRef.StartSceneIsLoaded = true;
		
		// Opens the gift panel only when the payment manager wants it and the player has not
		// already received or dismissed it.
		if(Singleton<SMSPayManager>.Instance().needYimaoGift && !Singleton<PlayerDataManager>.Instance().isYimaoGiftReceived){
			GameObject yimaoPf = Resources.Load<GameObject>("Prefabs/UI/YimaoGiftPanel");
			GameObject newGo = Instantiate(yimaoPf) as GameObject;
			newGo.transform.SetParent(homeCanvasPanelGo.transform,false);
			yimaoPf = null;
			Resources.UnloadUnusedAssets();
		}
	}

	public void ExitGame(){
		Application.Quit();
	}

	// Update is called once per frame
	void Update () {
		// Escape first closes an open window. Otherwise it shows the exit prompt on the start
		// panel, or returns from home to the start panel.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if(Singleton<CommonWindowManager>.Instance().hasWindowOpened){
				Singleton<CommonWindowManager>.Instance().CloseCurWindow(true, false);
			}else{
				if(startCanvasPanelGo.activeSelf){
					if(exitGamePanelGo != null && !exitGamePanelGo.activeSelf){
						exitGamePanelGo.SetActive(true);
					}
					
				}else{
					startCanvasPanelGo.SetActive(true);
					homeCanvasPanelGo.SetActive(false);
				}
			}
		}
	}
}
