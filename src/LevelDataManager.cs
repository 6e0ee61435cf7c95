/*
 * Loads the current level's JSON from Resources on Start and exposes it as levelData. IsReady is
 * set true at the end of Start, and LanternManager polls it before it reads the data. It also
 * chooses colours for bubbles in two ways. Shot colours use the level's start chances, limited to
 * colours still on the grid. Random placeholder bubbles use per-index tables; a global index draws
 * once and then keeps that colour for the rest of the level.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class LevelDataManager : Singleton<LevelDataManager>
{
	public LevelData levelData {
		get;
		private set;
	}
	private List<BubbleTypeEnum> randomColor_;
	
	public bool IsReady {
		get;
		private set;
	}
	
	/// <summary>
	/// Pads each number to two digits: big 1, small 5 gives "Level_01_05". Values of 10 or more are
	/// used as they are.
	/// </summary>
	private string GetLevelName(int bigLevel, int smallLevel) {
		string bigStr = bigLevel.ToString();
		if (bigLevel < 10) {
			bigStr = "0" + bigLevel.ToString();
		}
		string smallStr = smallLevel.ToString();
		if (smallLevel < 10) {
			smallStr = '0' + smallLevel.ToString();
		}
		return string.Format("Level_{0}_{1}", bigStr, smallStr);
	}
	
	private void Start () {
		IsReady = false;
		int bigLevel = GlobalRef.BigLevelToLoad;
		int smallLevel = GlobalRef.SmallLevelToLoad;
		
		string levelName = GetLevelName(bigLevel, smallLevel);
		// The path is relative to a Resources folder, for example "Data/Level/Level_01_05".
		TextAsset textAsset = Resources.Load(string.Format("Data/Level/{0}", levelName)) as TextAsset;
		if (textAsset != null) {
			levelData = JsonConvert.DeserializeObject<LevelData>(textAsset.text);
		} else {
			Debug.LogError("Error level, please check!");
		}
		
		Resources.UnloadAsset(textAsset);
		
		randomColor_ = new List<BubbleTypeEnum>();
		
		IsReady = true;
	}
	
	/// <summary>
	/// Non-random types map to index -1 and always return red.
	/// </summary>
	public BubbleTypeEnum GetRandomBubbleColorByType(BubbleTypeEnum type) {
		int index = GetRandomIndexByType(type);
		if (index == -1) {
			return BubbleTypeEnum.BUBBLE_COLOR_RED;
		}
		bool isRandomGlobal = IsRandomGlobal(index);
		if (isRandomGlobal) {
			return RandomColor[index];
		} else {
			return GetRandomBubbleColor(index);
		}
	}
	
	
	public BubbleTypeEnum GetShotRandomBubbleColor() {
		List<BubbleTypeEnum> remainingBubbleColors = Singleton<GridManager>.Instance().remainingBubbleColors;
		// Turns fractional chances into integer weights: 0.25 becomes 25.
		int blueChance = Mathf.RoundToInt(levelData.blueStartChance * 100);
		int redChance = Mathf.RoundToInt(levelData.redStartChance * 100);
		int yellowChance = Mathf.RoundToInt(levelData.yellowStartChance * 100);
		int greenChance = Mathf.RoundToInt(levelData.greenStartChance * 100);
		// Colours not left on the grid get weight 0. When the list is null or empty, all start
		// chances are kept.
		if (remainingBubbleColors != null && remainingBubbleColors.Count > 0) {
			if (!remainingBubbleColors.Contains(BubbleTypeEnum.BUBBLE_COLOR_BLUE)) {
				blueChance = 0;
			}
			if (!remainingBubbleColors.Contains(BubbleTypeEnum.BUBBLE_COLOR_RED)) {
				redChance = 0;
			}
			if (!remainingBubbleColors.Contains(BubbleTypeEnum.BUBBLE_COLOR_YELLOW)) {
				yellowChance = 0;
			}
			if (!remainingBubbleColors.Contains(BubbleTypeEnum.BUBBLE_COLOR_GREEN)) {
				greenChance = 0;
			}
		}
		
		int totalNum = 0;
		totalNum += blueChance;
		int blueIdx = totalNum;
		totalNum += redChance;
		int redIdx = totalNum;
		totalNum += yellowChance;
		int yellowIdx = totalNum;
		totalNum += greenChance;
		// Draws 0..totalNum-1; each colour wins when the draw is below its running sum.
		int randomNum = Random.Range(0, totalNum);
		// Example with blue 25, red 25, yellow 0, green 50: the running sums are 25, 50 and 50 out
		// of 100. Draws 0 to 24 give blue, 25 to 49 give red, and 50 to 99 give green, because
		// yellow's zero weight skips it. If every weight is 0, Random.Range(0, 0) returns 0 and
		// the result is green.
		if ((blueChance != 0) && (randomNum < blueIdx)) {
			return BubbleTypeEnum.BUBBLE_COLOR_BLUE;
		} else if ((redChance != 0) && (randomNum < redIdx)) {
			return BubbleTypeEnum.BUBBLE_COLOR_RED;
		} else if ((yellowChance != 0) && (randomNum < yellowIdx)) {
			return BubbleTypeEnum.BUBBLE_COLOR_YELLOW;
		} else {
			return BubbleTypeEnum.BUBBLE_COLOR_GREEN;
		}
	}
	
	private int GetRandomIndexByType(BubbleTypeEnum thisType) {
		switch (thisType) {
		case BubbleTypeEnum.BUBBLE_RANDOM_1:
			return 0;
		case BubbleTypeEnum.BUBBLE_RANDOM_2:
			return 1;
		case BubbleTypeEnum.BUBBLE_RANDOM_3:
			return 2;
		case BubbleTypeEnum.BUBBLE_RANDOM_4:
			return 3;
		case BubbleTypeEnum.BUBBLE_RANDOM_5:
			return 4;
		case BubbleTypeEnum.BUBBLE_RANDOM_6:
			return 5;
		case BubbleTypeEnum.BUBBLE_RANDOM_7:
			return 6;
		case BubbleTypeEnum.BUBBLE_RANDOM_8:
			return 7;
		case BubbleTypeEnum.BUBBLE_RANDOM_9:
			return 8;
		case BubbleTypeEnum.BUBBLE_RANDOM_10:
			return 9;
		case BubbleTypeEnum.BUBBLE_RANDOM_11:
			return 10;
		case BubbleTypeEnum.BUBBLE_RANDOM_12:
			return 11;
		case BubbleTypeEnum.BUBBLE_RANDOM_13:
			return 12;
		default:
			break;
		}
		return -1;
	}
	
	/// <summary>
	/// Each weight defaults to 1, giving equal odds, when the index is 13 or more. Otherwise the
	/// index's table entries are scaled by 100. The colours are tested in the order red, blue,
	/// green, yellow, and yellow is the fallback.
	/// </summary>
	private BubbleTypeEnum GetRandomBubbleColor(int index) {
		int redChance = 1;
		int blueChance = 1;
		int greenChance = 1;
		int yellowChance = 1;
		if (index < 13) {
			redChance = Mathf.RoundToInt(levelData.randomRedChance[index] * 100);
			blueChance = Mathf.RoundToInt((levelData.randomBlueChance[index]) * 100);
			greenChance = Mathf.RoundToInt((levelData.randomGreenChance[index]) * 100);
			yellowChance = Mathf.RoundToInt((levelData.randomYellowChance[index]) * 100);
		}
		int totalNum = 0;
		totalNum += redChance;
		int redIdx = totalNum;
		totalNum += blueChance;
		int blueIdx = totalNum;
		totalNum += greenChance;
		int greenIdx = totalNum;
		totalNum += yellowChance;
		int randomNum = Random.Range(0, totalNum);
		if ((redChance != 0) && (randomNum < redIdx)) {
			return BubbleTypeEnum.BUBBLE_COLOR_RED;
		} else if ((blueChance != 0) && (randomNum < blueIdx)) {
			return BubbleTypeEnum.BUBBLE_COLOR_BLUE;
		} else if ((greenChance != 0) && (randomNum < greenIdx)) {
			return BubbleTypeEnum.BUBBLE_COLOR_GREEN;
		} else {
			return BubbleTypeEnum.BUBBLE_COLOR_YELLOW;
		}
	}
	
	/// <summary>
	/// Fills all 13 entries on first use, one draw per index. Later calls return the same list, so
	/// a global index keeps its colour for the whole level.
	/// </summary>
	private List<BubbleTypeEnum> RandomColor {
		get {
			if (randomColor_ == null || randomColor_.Count < 13) {
				randomColor_.Clear();
				for (int i = 0; i < 13; i++) {
					randomColor_.Add(GetRandomBubbleColor(i));
				}
			}
			return randomColor_;
		}
	}
	
	/// <summary>
	/// Only the value 1 counts as global.
	/// </summary>
	private bool IsRandomGlobal(int index) {
		return levelData.randomIsGlobal[index] == 1?true:false;
	}
}
