/*
 * Forwards pointer down and up events to subscribers. Between a down and the matching up it keeps
 * the event data, so Update can raise onPointerMove each frame the pointer moves. While
 * inputEnable is false, nothing is raised and the stored data is not changed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class InputController : Singleton<InputController>, IPointerDownHandler, IPointerUpHandler
{
	public delegate void OnPointerCallback(PointerEventData eventData);
	public event OnPointerCallback onPointerDown;
	public event OnPointerCallback onPointerMove;
	public event OnPointerCallback onPointerUp;
	
	private PointerEventData pointerEventData_;
	
	public bool inputEnable {	 
		get;
		set;
	}
	
	void Awake() {
		inputEnable = true;
	}
	
	void Update() {
		if (inputEnable && 
		    onPointerMove != null && 
		    pointerEventData_ != null &&
		    pointerEventData_.IsPointerMoving()) {
			onPointerMove(pointerEventData_);
		}
	}
	
	#region IPointerDownHandler implementation
	public void OnPointerDown (PointerEventData eventData) {
		if (inputEnable && onPointerDown != null) {
			// Stored here only when a down listener exists. This is what enables move callbacks
			// until OnPointerUp clears it.
			pointerEventData_ = eventData;
			onPointerDown(eventData);
		}
	}
	#endregion

	#region IPointerUpHandler implementation

	public void OnPointerUp (PointerEventData eventData)
	{
		if (inputEnable && onPointerUp != null) {
			onPointerUp(eventData);
			pointerEventData_ = null;
		}
	}
	#endregion
}
