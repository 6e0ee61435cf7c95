/*
 * Central UI helper that outlives scene loads. It routes coin and energy purchases and switches
 * between purchase windows through CommonWindowManager. It also shows text alerts on its own
 * canvas. The purchase methods refresh the home UI only when the active scene is named "Home",
 * then show an alert or open a window.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class AlertManager : Singleton<AlertManager> {
	public Canvas alertCanvas;
	public TextAlertController textAlertController;
	
	public static string PURCHASE_SUCCESS = "购买成功!";

	/// <summary>
	/// Persisting the object across scene loads lets the registered instance outlive the scene that
	/// created it.
	/// </summary>
	private void Awake() {
		DontDestroyOnLoad(gameObject);
		Singleton<AlertManager>.SetInstance(this);
	}

	/// <summary>
	/// Puts the alert canvas in camera space so it renders through the given UI camera.
	/// SetAlertCanvasOverlay switches back to overlay mode without clearing the camera.
	/// </summary>
	public void SetAlertCanvasCamera(Camera uiCamera) {
		alertCanvas.renderMode = RenderMode.ScreenSpaceCamera;
		alertCanvas.worldCamera = uiCamera;
		alertCanvas.planeDistance = -10f;
	}
	
	public void SetAlertCanvasOverlay() {
		alertCanvas.renderMode = RenderMode.ScreenSpaceOverlay;
	}

	public void PurchaseCoin() {
		Singleton<SMSPayManager>.Instance().Pay(CoinItemType.Coin_5000);
		if (SceneManager.GetActiveScene().name.Equals("Home")) {
			Singleton<HomeUIManager>.Instance().UpdateCoinCount();
		}
		Singleton<CommonWindowManager>.Instance().CloseCurWindow(true, false);
		Singleton<CommonWindowManager>.Instance().OpenSavedWindow();
	}
	
	
		
	public void PurchaseEnergy() {
		// A false result from BuyDaoju is treated as too few coins and opens the insufficient-coin
		// window. On success, the home counters are refreshed and AlertText runs with no text
		// argument.
		if (Singleton<PlayerDataManager>.Instance().BuyDaoju(ItemType.UpgradeEnergy)) {
			if (SceneManager.GetActiveScene().name.Equals("Home")) {
				Singleton<HomeUIManager>.Instance().UpdateEnergyInfo();
				Singleton<HomeUIManager>.Instance().UpdateCoinCount();
			}
			
			Singleton<AlertManager>.Instance().AlertText();
		} else {
			Singleton<AlertManager>.Instance().OpenInsufficientCoinWindow();
		}
	}

	public void OpenInsufficientCoinWindow() {
		if (Singleton<CommonWindowManager>.Instance() != null) {
			Singleton<CommonWindowManager>.Instance().CloseCurWindow(true, true);
			Singleton<CommonWindowManager>.Instance().OpenWindow("InSufficientCoin");
		}
	}
	
	public void CloseInsufficientCoinWindow() {
		if (Singleton<CommonWindowManager>.Instance() != null) {
			Singleton<CommonWindowManager>.Instance().CloseCurWindow(true, false);
			Singleton<CommonWindowManager>.Instance().OpenWindow("CoinStore");
		}
	}

	public void OpenBuyEnergyWindow() {
		if (Singleton<CommonWindowManager>.Instance() != null) {
			Singleton<CommonWindowManager>.Instance().OpenWindow("BuyEnergy");
		}
	}
	
	public void OpenCoinStoreWindow() {
		if (Singleton<CommonWindowManager>.Instance() != null) {
			Singleton<CommonWindowManager>.Instance().OpenWindow("CoinStore");
		}
	}
	
	public void AlertText(string txt = null) {
		if (textAlertController == null) {
			return;
		}
		textAlertController.gameObject.SetActive(true);
		// Moving the alert to the last sibling draws it above every other child of its parent.
		textAlertController.gameObject.transform.SetAsLastSibling();
		textAlertController.AlertText(txt);
	}
}
