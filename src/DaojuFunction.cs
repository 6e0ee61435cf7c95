/*
 * Applies each item effect through a manager singleton. Using up the item is left to the caller,
 * and UseAddFiveBubble also refreshes the remaining-shots display.
 */
using UnityEngine;

/// <summary>
/// Daoju function.
/// </summary>
public class DaojuFunction {
	
	public static void UseAddFiveBubble()
	{
		Singleton<OpManager>.Instance().AddRemainingBublle(5);
        Singleton<OpManager>.Instance().UpdateRemainingCount();
	}
	
	public static void UseSuperAimer()
	{
		Singleton<AimerManager>.Instance().isAimerOn = true;
	}
	
	public static void UseRainbowBubble()
	{
		Singleton<OpManager>.Instance().UseRainBubble();
	}
	
	public static void UseGuanyinStone()
	{
		Singleton<OpManager>.Instance().UseGuanyinStone();
	}
}
