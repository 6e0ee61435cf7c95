/*
 * Holds one level as deserialized from JSON. It carries the bubble count, three star score
 * thresholds, four lantern fill amounts, the starting odds for each shot colour, and per-index
 * colour tables for random bubbles. It also holds the list of placed bubble cells. The grid size
 * is derived from the largest row and column found in that list.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelData
{
	public class BubbleDataUnit
	{
		public int row;
		public int col;
		public BubbleTypeEnum typeID;
		public int dataValue;
		public BubbleTypeEnum normalBubbleSubType;
		
		/// <summary>
		/// typeID and normalBubbleSubType both start as BUBBLE_UNKNOWN, and dataValue stays 0 until
		/// it is set.
		/// </summary>
		public BubbleDataUnit (int row, int col) {
			this.row = row;
			this.col = col;
			typeID = BubbleTypeEnum.BUBBLE_UNKNOWN;
			normalBubbleSubType = BubbleTypeEnum.BUBBLE_UNKNOWN;
		}
	}
	
	// 剩余泡泡的个数
	public int remainingBubble;
	// 3个星分数要求
	public int star1;
	public int star2;
	public int star3;
	
	public float bombFill;
	public float horzFill;
	public float snakeFill;
	public float fireFill;
	
	public BubbleTypeEnum forcedFirstBubble;
	public BubbleTypeEnum forcedSecondBubble;
	
	public float redStartChance;
	public float blueStartChance;
	public float yellowStartChance;
	public float greenStartChance;
	
	/// <summary>
	/// Indexed 0 to 12 by the BUBBLE_RANDOM_1 to BUBBLE_RANDOM_13 types. LevelDataManager
	/// multiplies each entry by 100 to use it as a weight.
	/// </summary>
	public List<int> randomRedChance;
	public List<int> randomBlueChance;
	public List<int> randomGreenChance;
	public List<int> randomYellowChance;
	
	/// <summary>
	/// An entry of 1 means that index uses one colour shared across the level; any other value
	/// means a fresh draw each time.
	/// </summary>
	public List<int> randomIsGlobal;
	
	public List<BubbleDataUnit> bubbles;
	
	/// <summary>
	/// Returns the highest row plus one, assuming rows start at 0: cells in rows 0 to 4 give 5. It
	/// returns 0 when the list is null or empty.
	/// </summary>
	public int GetRowCount() {
		if (bubbles != null && bubbles.Count > 0) {
			int maxRow = 0;
			for (int i = 0; i < bubbles.Count; i++) {
				BubbleDataUnit unit = bubbles[i];
				if (unit.row > maxRow) {
					maxRow = unit.row;
				}
			}
			return maxRow + 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Works the same way as GetRowCount, but over columns.
	/// </summary>
	public int GetColCount() {
		if (bubbles != null && bubbles.Count > 0) {
			int maxCol = 0;
			for (int i = 0; i < bubbles.Count; i++) {
				BubbleDataUnit unit = bubbles[i];
				if (unit.col > maxCol) {
					maxCol = unit.col;
				}
			}
			return maxCol + 1;
		}
		return 0;
	}
	
	/// <summary>
	/// Does a linear scan and returns the first cell at the position, or null if there is none.
	/// </summary>
	public BubbleDataUnit GetBubbleDataUnit(int row, int col) {
		for (int i = 0; i < bubbles.Count; i++) {
			BubbleDataUnit unit = bubbles[i];
			if (unit.row == row && unit.col == col) {
				return unit;
			}
		}
		return null;
	}
}
