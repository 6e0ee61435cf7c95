/*
 * Turns skill or bubble types plus target grid cells into a SkillEffectInfo. It lists the cells
 * that explode, burn or get snake or row effects, and the bubbles that pop. GetCombineSkillType
 * collapses one to four skill types into a single, pair, triple or ultimate type.
 * GenerateSkillEffectInfo then dispatches to one generator per type. Generators build their cell
 * sets from RowColUtility neighbourhood, row and snake queries, and nothing is kept between calls.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class SkillUtility {
	/// <summary>
	/// Maps the four super bubble types to SkillA–SkillD, and every other bubble type to SkillNone.
	/// ConvertSkillTypeToBubbleType reverses these four pairs.
	/// </summary>
	public static SkillType ConvertBubbleTypeToSkillType(BubbleTypeEnum bubbleType) {
		var skillType = SkillType.SkillNone;
		switch (bubbleType) {
			case BubbleTypeEnum.SUPER_BUBBLE_BOMB:
				skillType = SkillType.SkillA;
				break;
			case BubbleTypeEnum.SUPER_BUBBLE_SNAKE:
				skillType = SkillType.SkillB;
				break;
			case BubbleTypeEnum.SUPER_BUBBLE_FIREWORK:
				skillType = SkillType.SkillC;
				break;
			case BubbleTypeEnum.SUPER_BUBBLE_HORZ:
				skillType = SkillType.SkillD;
				break;
			default:
				break;
		}

		return skillType;
	}
	
	/// <summary>
	/// Pair, triple and ultimate types have no bubble equivalent and return BUBBLE_UNKNOWN.
	/// </summary>
	public static BubbleTypeEnum ConvertSkillTypeToBubbleType(SkillType skillType) {
		var bubbleType = BubbleTypeEnum.BUBBLE_UNKNOWN;
		switch (skillType) {
			case SkillType.SkillA:
				bubbleType = BubbleTypeEnum.SUPER_BUBBLE_BOMB;
				break;
			case SkillType.SkillB:
				bubbleType = BubbleTypeEnum.SUPER_BUBBLE_SNAKE;
				break;
			case SkillType.SkillC:
				bubbleType = BubbleTypeEnum.SUPER_BUBBLE_FIREWORK;
				break;
			case SkillType.SkillD:
				bubbleType = BubbleTypeEnum.SUPER_BUBBLE_HORZ;
				break;
			default:
				break;
		}

		return bubbleType;
	}

	/// <summary>
	/// True only for a list of one or two entries that contains SkillC. Null, empty or three-plus
	/// lists give false. Example: [SkillC, SkillD] → true; [SkillA, SkillB, SkillC] → false.
	/// </summary>
	public static bool IsSkillTypeListHasMultiLine(List<SkillType> typeList) {
		if (typeList == null || typeList.Count == 0) {
			return false;
		}

		if (typeList.Count < 3 && typeList.Contains(SkillType.SkillC)) {
			return true;
		}

		return false;
	}

	/// <summary>
	/// One entry is returned as is. Two distinct base types map to their pair type. Three entries
	/// give SkillThree and four give SkillUltimate, whatever types they hold.
	/// </summary>
	public static SkillType GetCombineSkillType(List<SkillType> typeList) {
		if (typeList == null || typeList.Count == 0) {
			return SkillType.SkillNone;
		}

		if (typeList.Count == 1) {
			return typeList[0];
		}

		// Only membership is tested, so order does not matter. Example: [SkillC, SkillA] contains
		// A but not B, then contains C, so it returns SkillAC. An unmatched pair such as [SkillA,
		// SkillA] falls through every later check and returns SkillNone.
		if (typeList.Count == 2) {
			if (typeList.Contains(SkillType.SkillA)) {
				if (typeList.Contains(SkillType.SkillB)) {
					return SkillType.SkillAB;
				} 

				if (typeList.Contains(SkillType.SkillC)) {
					return SkillType.SkillAC;
				}

				if (typeList.Contains(SkillType.SkillD)) {
					return SkillType.SkillAD;
				}
			} else if (typeList.Contains(SkillType.SkillB)) {
				if (typeList.Contains(SkillType.SkillC)) {
					return SkillType.SkillBC;
				}

				if (typeList.Contains(SkillType.SkillD)) {
					return SkillType.SkillBD;
				}
			} else if (typeList.Contains(SkillType.SkillC) && typeList.Contains(SkillType.SkillD)) {
				return SkillType.SkillCD;
			}
		}

		if (typeList.Count == 3) {
			return SkillType.SkillThree;
		}

		if (typeList.Count == 4) {
			return SkillType.SkillUltimate;
		}
		
		// Lists of five or more entries also end here.
		return SkillType.SkillNone;
	}

	/// <summary>
	/// Wraps a single type and target in one-element lists so the list overload does the dispatch.
	/// A lone type passes through GetCombineSkillType unchanged.
	/// </summary>
	public static SkillEffectInfo GenerateSkillEffectInfo(SkillType type, RowCol dstRowCol) {
		if (type == SkillType.SkillNone) {
			return null;
		}

		var typeList = new List<SkillType> { type };
		var dstRowColList = new List<RowCol> { dstRowCol };
		
		return GenerateSkillEffectInfo(typeList, dstRowColList);
	}

	/// <summary>
	/// Returns null for null or empty inputs, or when the types do not combine. Only the
	/// SkillC-based generators (C, AC, BC, CD) receive the whole target list. All others use just
	/// its first cell, so extra targets are ignored for them.
	/// </summary>
	public static SkillEffectInfo GenerateSkillEffectInfo(List<SkillType> typeList, List<RowCol> dstRowColList) {
		if (typeList == null || typeList.Count <= 0 || dstRowColList == null || dstRowColList.Count <= 0) {
			return null;
		}

		var skillType = GetCombineSkillType(typeList);
		if (skillType == SkillType.SkillNone) {
			return null;
		}
		
		SkillEffectInfo result = null;
		switch (skillType) {
			case SkillType.SkillA:
				result = GenerateSkillA(dstRowColList[0]);
				break;
			case SkillType.SkillB:
				result = GenerateSkillB(dstRowColList[0]);
				break;
			case SkillType.SkillC:
				result = GenerateSkillC(dstRowColList);
				break;
			case SkillType.SkillD:
				result = GenerateSkillD(dstRowColList[0]);
				break;
			case SkillType.SkillAB:
				result = GenerateSkillAB(dstRowColList[0]);
				break;
			case SkillType.SkillAC:
				result = GenerateSkillAC(dstRowColList);
				break;
			case SkillType.SkillAD:
				result = GenerateSkillAD(dstRowColList[0]);
				break;
			case SkillType.SkillBC:
				result = GenerateSkillBC(dstRowColList);
				break;
			case SkillType.SkillBD:
				result = GenerateSkillBD(dstRowColList[0]);
				break;
			case SkillType.SkillCD:
				result = GenerateSkillCD(dstRowColList);
				break;
			case SkillType.SkillThree:
				result = GenerateSkillThree(dstRowColList[0]);
				break;
			case SkillType.SkillUltimate:
				result = GenerateSkillUltimate(dstRowColList[0]);
				break;
			default:
				break;
		}

		return result;
	}

	#region Single skill

	/// <summary>
	/// The target and every GetBigAround cell go into both bombList and bubbleToPopList, appended
	/// with plain Add.
	/// </summary>
	public static SkillEffectInfo GenerateSkillA(RowCol dstRowCol) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillA;
		
		var rowColList = RowColUtility.GetBigAround(dstRowCol);
		
		result.bombList.Add(dstRowCol);
		result.bubbleToPopList.Add(dstRowCol);
		for (var i = 0; i < rowColList.Count; i++) {
			var curRowCol = rowColList[i];
			result.bombList.Add(curRowCol);
			result.bubbleToPopList.Add(curRowCol);
		}
				
		return result;
	}

	/// <summary>
	/// Only the target is recorded in snakeList. The GetSnake cells go into bubbleToPopList alone.
	/// </summary>
	public static SkillEffectInfo GenerateSkillB(RowCol dstRowCol) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillB;
		
		result.snakeList.Add(dstRowCol);
		result.bubbleToPopList.Add(dstRowCol);
		var snakeRowCols = RowColUtility.GetSnake(dstRowCol);
		
		for (var i = 0; i < snakeRowCols.Count; i++) {
			result.bubbleToPopList.Add(snakeRowCols[i]);
		}
				
		return result;
	}

	/// <summary>
	/// For each target, the target and its GetAround cells go into both fireList and
	/// bubbleToPopList through AddRowColToList.
	/// </summary>
	public static SkillEffectInfo GenerateSkillC(List<RowCol> dstRowColList) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillC;
		
		for (var i = 0; i < dstRowColList.Count; i++) {
			var curRowCol = dstRowColList[i];
			var aroundRowCols = RowColUtility.GetAround(curRowCol);
			
			RowColUtility.AddRowColToList(result.fireList, curRowCol);
			RowColUtility.AddRowColToList(result.bubbleToPopList, curRowCol);
			
			for (var j = 0; j < aroundRowCols.Count; j++) {
				RowColUtility.AddRowColToList(result.fireList, aroundRowCols[j]);
				RowColUtility.AddRowColToList(result.bubbleToPopList, aroundRowCols[j]);
			}
		}
		
		return result;
	}

	/// <summary>
	/// The target is recorded in horzList, and every cell GetRow returns for its row is popped. The
	/// target itself is not added to bubbleToPopList separately.
	/// </summary>
	public static SkillEffectInfo GenerateSkillD(RowCol dstRowCol) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillD;
		
		var rowRowCols = RowColUtility.GetRow(dstRowCol.row);
		
		result.horzList.Add(dstRowCol);
		for (var i = 0; i < rowRowCols.Count; i++) {
			result.bubbleToPopList.Add(rowRowCols[i]);
		}
				
		return result;
	}

	#endregion

	#region Combine skill
	
	/// <summary>
	/// Uses the SkillA bomb area plus up to three snakes: on the target column and the columns
	/// either side. A side snake is added only when IsValidPos accepts its start cell. If
	/// IsValidPos rejects col - 1, only the centre and right snakes are produced. The centre snake
	/// is added without that check.
	/// </summary>
	public static SkillEffectInfo GenerateSkillAB(RowCol dstRowCol) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillAB;
		
		result.bombList.Add(dstRowCol);
		result.bubbleToPopList.Add(dstRowCol);
		
		var bigAroundRowCols = RowColUtility.GetBigAround(dstRowCol);
		for (var i = 0; i < bigAroundRowCols.Count; i++) {
			result.bombList.Add(bigAroundRowCols[i]);
			result.bubbleToPopList.Add(bigAroundRowCols[i]);
		}
		
		if (RowColUtility.IsValidPos(dstRowCol.row, dstRowCol.col - 1)) {
			var leftPos = new RowCol(dstRowCol.row, dstRowCol.col - 1);
			result.snakeList.Add(leftPos);
			var leftPosSnakeRowCols = RowColUtility.GetSnake(leftPos);
			for (var i = 0; i < leftPosSnakeRowCols.Count; i++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, leftPosSnakeRowCols[i]);
			}
		} 
		
		result.snakeList.Add(dstRowCol);
		var snakeRowCols = RowColUtility.GetSnake(dstRowCol);
		for (var i = 0; i < snakeRowCols.Count; i++) {
			RowColUtility.AddRowColToList(result.bubbleToPopList, snakeRowCols[i]);
		}

		if (RowColUtility.IsValidPos(dstRowCol.row, dstRowCol.col + 1)) {
			var rightPos = new RowCol(dstRowCol.row, dstRowCol.col + 1);
			result.snakeList.Add(rightPos);
			var rightPosSnakeCols = RowColUtility.GetSnake(rightPos);
			for (var i = 0; i < rightPosSnakeCols.Count; i++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, rightPosSnakeCols[i]);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Applies the SkillA bomb area around each target in the list. All cells go into bombList and
	/// bubbleToPopList through AddRowColToList.
	/// </summary>
	public static SkillEffectInfo GenerateSkillAC(List<RowCol> dstRowColList) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillAC;
		
		for (var i = 0; i < dstRowColList.Count; i++) {
			var curRowCol = dstRowColList[i];
			var bigAroundRowCols = RowColUtility.GetBigAround(curRowCol);
			
			RowColUtility.AddRowColToList(result.bombList, curRowCol);
			RowColUtility.AddRowColToList(result.bubbleToPopList, curRowCol);
			
			for (var j = 0; j < bigAroundRowCols.Count; j++) {
				RowColUtility.AddRowColToList(result.bombList, bigAroundRowCols[j]);
				RowColUtility.AddRowColToList(result.bubbleToPopList, bigAroundRowCols[j]);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Uses the bomb area plus row effects on the target's row and the rows above and below. The
	/// target goes into bombList but reaches bubbleToPopList only through its own row. Unlike
	/// GenerateSkillBD, all three horzList entries are added even when GetRow returns no cells.
	/// </summary>
	public static SkillEffectInfo GenerateSkillAD(RowCol dstRowCol) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillAD;
		
		result.bombList.Add(dstRowCol);
		var bigAroundRowCols = RowColUtility.GetBigAround(dstRowCol);
		for (var i = 0; i < bigAroundRowCols.Count; i++) {
			result.bombList.Add(bigAroundRowCols[i]);
			result.bubbleToPopList.Add(bigAroundRowCols[i]);
		}

		var preRowRowCols = RowColUtility.GetRow(dstRowCol.row - 1);
		result.horzList.Add(new RowCol(dstRowCol.row - 1, dstRowCol.col));
		for (var i = 0; i < preRowRowCols.Count; i++) {
			RowColUtility.AddRowColToList(result.bubbleToPopList, preRowRowCols[i]);
		}
		
		var curRowRowCols = RowColUtility.GetRow(dstRowCol.row);
		result.horzList.Add(dstRowCol);
		for (var i = 0; i < curRowRowCols.Count; i++) {
			RowColUtility.AddRowColToList(result.bubbleToPopList, curRowRowCols[i]);
		}
		
		var lastRowRowCols = RowColUtility.GetRow(dstRowCol.row + 1);
		result.horzList.Add(new RowCol(dstRowCol.row + 1, dstRowCol.col));
		for (var i = 0; i < lastRowRowCols.Count; i++) {
			RowColUtility.AddRowColToList(result.bubbleToPopList, lastRowRowCols[i]);
		}
				
		return result;
	}
	
	/// <summary>
	/// For each target, combines the SkillC fire area with a snake starting at that target.
	/// snakeList gets one entry per target.
	/// </summary>
	public static SkillEffectInfo GenerateSkillBC(List<RowCol> dstRowColList) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillBC;
		
		for (var i = 0; i < dstRowColList.Count; i++) {
			var curRowCol = dstRowColList[i];
			var aroundRowCols = RowColUtility.GetAround(curRowCol);
			
			RowColUtility.AddRowColToList(result.fireList, curRowCol);
			RowColUtility.AddRowColToList(result.bubbleToPopList, curRowCol);
			
			for (var j = 0; j < aroundRowCols.Count; j++) {
				RowColUtility.AddRowColToList(result.fireList, aroundRowCols[j]);
				RowColUtility.AddRowColToList(result.bubbleToPopList, aroundRowCols[j]);
			}

			var snakeRowCols = RowColUtility.GetSnake(curRowCol);
			RowColUtility.AddRowColToList(result.snakeList, curRowCol);
			for (var j = 0; j < snakeRowCols.Count; j++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, snakeRowCols[j]);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Uses three snakes on the target column and its neighbours, plus row effects on three rows
	/// centred on the target. Each snake needs IsValidPos to accept its start cell. Each horzList
	/// entry needs GetRow to return at least one cell, so cells past the board edges drop out.
	/// Example: if GetRow(row - 1) is empty, horzList gets only two entries.
	/// </summary>
	public static SkillEffectInfo GenerateSkillBD(RowCol dstRowCol) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillBD;
		
		RowColUtility.AddRowColToList(result.bubbleToPopList, dstRowCol);

		if (RowColUtility.IsValidPos(dstRowCol.row, dstRowCol.col - 1)) {
			var leftPos = new RowCol(dstRowCol.row, dstRowCol.col - 1);
			var leftPosSnakeRowCols = RowColUtility.GetSnake(leftPos);
			result.snakeList.Add(leftPos);
			for (var i = 0; i < leftPosSnakeRowCols.Count; i++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, leftPosSnakeRowCols[i]);
			}
		}

		if (RowColUtility.IsValidPos(dstRowCol.row, dstRowCol.col)) {
			var snakeRowCols = RowColUtility.GetSnake(dstRowCol);
			result.snakeList.Add(dstRowCol);
			for (var i = 0; i < snakeRowCols.Count; i++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, snakeRowCols[i]);
			}
		}

		if (RowColUtility.IsValidPos(dstRowCol.row, dstRowCol.col + 1)) {
			var rightPos = new RowCol(dstRowCol.row, dstRowCol.col + 1);
			var rightPosSnakeCols = RowColUtility.GetSnake(rightPos);
			result.snakeList.Add(rightPos);
			for (var i = 0; i < rightPosSnakeCols.Count; i++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, rightPosSnakeCols[i]);
			}
		}
		
		var preRowRowCols = RowColUtility.GetRow(dstRowCol.row - 1);
		if (preRowRowCols.Count > 0) {
			result.horzList.Add(new RowCol(dstRowCol.row - 1, dstRowCol.col));
			for (var i = 0; i < preRowRowCols.Count; i++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, preRowRowCols[i]);
			}
		}
		
		var curRowRowCols = RowColUtility.GetRow(dstRowCol.row);
		if (curRowRowCols.Count > 0) {
			result.horzList.Add(dstRowCol);
			for (var i = 0; i < curRowRowCols.Count; i++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, curRowRowCols[i]);
			}
		}
		
		var lastRowRowCols = RowColUtility.GetRow(dstRowCol.row + 1);
		if (lastRowRowCols.Count > 0) {
			result.horzList.Add(new RowCol(dstRowCol.row + 1, dstRowCol.col));
			for (var i = 0; i < lastRowRowCols.Count; i++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, lastRowRowCols[i]);
			}
		}
				
		return result;
	}
	
	/// <summary>
	/// For each target, applies the fire area plus a row effect on the target's row. The target
	/// goes into fireList and horzList but enters bubbleToPopList only through its row.
	/// </summary>
	public static SkillEffectInfo GenerateSkillCD(List<RowCol> dstRowColList) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillCD;
		
		for (var i = 0; i < dstRowColList.Count; i++) {
			var curRowCol = dstRowColList[i];
			RowColUtility.AddRowColToList(result.fireList, curRowCol);

			var aroundRowCols = RowColUtility.GetAround(curRowCol);
			for (var j = 0; j < aroundRowCols.Count; j++) {
				RowColUtility.AddRowColToList(result.fireList, aroundRowCols[j]);
				RowColUtility.AddRowColToList(result.bubbleToPopList, aroundRowCols[j]);
			}
			
			var curRowRowCols = RowColUtility.GetRow(curRowCol.row);
			RowColUtility.AddRowColToList(result.horzList, curRowCol);
			for (var j = 0; j < curRowRowCols.Count; j++) {
				RowColUtility.AddRowColToList(result.bubbleToPopList, curRowRowCols[j]);
			}
		}
		
		return result;
	}
	
	#endregion
	
	#region triple/ultimate
	
	/// <summary>
	/// Covers seven rows, row - 3 to row + 3; a target on row 5 covers rows 2 to 8. Each row gets a
	/// horzList entry at the target column even when GetRow returns nothing for it. Every returned
	/// cell is added to both bombList and bubbleToPopList.
	/// </summary>
	public static SkillEffectInfo GenerateSkillThree(RowCol dstRowCol) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillThree;

		for (var i = (dstRowCol.row - 3); i <= (dstRowCol.row + 3); i++) {
			var curRow = RowColUtility.GetRow(i);
			RowColUtility.AddRowColToList(result.horzList, new RowCol(i, dstRowCol.col));

			for (var j = 0; j < curRow.Count; j++) {
				RowColUtility.AddRowColToList(result.bombList, curRow[j]);
				RowColUtility.AddRowColToList(result.bubbleToPopList, curRow[j]);
			}
		}
		
		return result;
	}
	
	/// <summary>
	/// Works like GenerateSkillThree over thirteen rows, row - 6 to row + 6, so row 5 covers rows
	/// -1 to 11. The target is also recorded in ultimateList.
	/// </summary>
	public static SkillEffectInfo GenerateSkillUltimate(RowCol dstRowCol) {
		var result = new SkillEffectInfo();
		result.type = SkillType.SkillUltimate;

		for (var i = (dstRowCol.row - 6); i <= (dstRowCol.row + 6); i++) {
			var curRow = RowColUtility.GetRow(i);
			RowColUtility.AddRowColToList(result.horzList, new RowCol(i, dstRowCol.col));

			for (var j = 0; j < curRow.Count; j++) {
				RowColUtility.AddRowColToList(result.bombList, curRow[j]);
				RowColUtility.AddRowColToList(result.bubbleToPopList, curRow[j]);
			}
		}
		
		result.ultimateList.Add(dstRowCol);
		
		return result;
	}
	
	#endregion
}
