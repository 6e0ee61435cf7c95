/*
 * Sets orthographicSize so the visible width is 792 world units at any aspect ratio.
 */
using UnityEngine;

public class CameraSizeController : MonoBehaviour {

	private Camera mainCamera_;
	
	void Awake () {
	
		mainCamera_ = camera;
		
		mainCamera_.orthographicSize = (768f + 24f) / mainCamera_.aspect / 2f;
	}
}
