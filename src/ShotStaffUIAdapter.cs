/*
 * At Start, moves shoter, boxBackward and remainInfo to the X and Y of their matching anchor
 * transforms. Each object keeps its own Z, so depth order is unchanged.
 */
using UnityEngine;

public class ShotStaffUIAdapter : MonoBehaviour {
  public Transform shoter;
  public Transform boxBackward;
  public Transform remainInfo;

  public Transform shoterPos;
  public Transform boxBackwardPos;
  public Transform remainInfoPos;
  
	void Start () {
    shoter.position = new Vector3(shoterPos.position.x, shoterPos.position.y, shoter.position.z);
    boxBackward.position = new Vector3(boxBackwardPos.position.x, boxBackwardPos.position.y, boxBackward.position.z);
    remainInfo.position = new Vector3(remainInfoPos.position.x, remainInfoPos.position.y, remainInfo.position.z);
	}
}
