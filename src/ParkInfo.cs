/*
 * Records whether a flying bubble parked, at which cell, and on what; it starts unparked, attached
 * to other bubbles.
 */
using UnityEngine;

public class ParkInfo 
{
	public enum ParkType
	{
		ParkWithRoot,
		ParkWithOtherBubble,
	};
	
	public bool isParked;
	public RowCol parkRowCol;
	public ParkType parkType;
	public FlyBubble flyBubble;
	
	public ParkInfo()
	{
		isParked = false;
		parkRowCol = null;
		parkType = ParkType.ParkWithOtherBubble;
		flyBubble = null;
	}
}
