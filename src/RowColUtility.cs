/*
 * Neighbourhood queries on a hexagonal grid stored as offset rows. Rows alternate by the parity of
 * row + GlobalRef.ColOffset: rows where it is odd are shifted and hold one column fewer. colBase =
 * col - 1 + parity is the left of the two cells a row above or below touches. Every query builds
 * new RowCol objects, drops positions that IsValidPos rejects, and neighbour queries return an
 * empty list for an invalid centre.
 */
using UnityEngine;
using System.Collections.Generic;

public class RowColUtility
{
	public RowColUtility ()
	{
	}

	public static List<RowCol> GetAround(int row, int col)
	{
		List<RowCol> result = new List<RowCol>();
		
		if (!IsValidPos(row, col)) {
			return result;
		}
		
		// With even parity colBase is col - 1, so the cells above are (row-1, col-1) and (row-1,
		// col); with odd parity they are (row-1, col) and (row-1, col+1). Neighbours are added
		// clockwise from up-left.
		int colBase = col - 1 + (row + GlobalRef.ColOffset) % 2;
	 
		if (IsValidPos(row - 1, colBase)) {
			result.Add(new RowCol(row - 1, colBase));
		}
		
		if (IsValidPos(row - 1, colBase + 1)) {
			result.Add(new RowCol(row - 1, colBase + 1));
		}
		
		if (IsValidPos(row, col + 1)) {
			result.Add(new RowCol(row, col + 1));
		}
		
		if (IsValidPos(row + 1, colBase + 1)) {
			result.Add(new RowCol(row + 1, colBase + 1));
		}
		
		if (IsValidPos(row + 1, colBase)) {
			result.Add(new RowCol(row + 1, colBase));
		}
		
		if (IsValidPos(row, col - 1)) {
			result.Add(new RowCol(row, col - 1));
		}
			
		return result;
	}
	
	public static List<RowCol> GetAround(RowCol rc)
	{
		return GetAround(rc.row, rc.col);
	}
	
	public static List<RowCol> GetBigAround(int row, int col)
	{
		if (!IsValidPos(row, col)) {
			return new List<RowCol>();
		}
		
		// Takes the up-to-six ring and adds the outer ring: two cells out on each side in the same
		// row, the outer pair in each adjacent row, and three cells in each row two away, which
		// share the centre's parity and so use col directly.
		List<RowCol> result = GetAround(row, col);
		// big around logic, get 18 rowcols
		if (IsValidPos(row, col - 2)) {
			result.Add(new RowCol(row, col - 2));
		}
		
		if (IsValidPos(row, col + 2)) {
			result.Add(new RowCol(row, col + 2));
		}
		
		int colBase = col - 1 + (row + GlobalRef.ColOffset) % 2;
		
		if (IsValidPos(row - 1, colBase - 1)) {
			result.Add(new RowCol(row - 1, colBase - 1));
		}
		
		if (IsValidPos(row - 1, colBase + 2)) {
			result.Add(new RowCol(row - 1, colBase + 2));
		}
		
		if (IsValidPos(row + 1, colBase - 1)) {
			result.Add(new RowCol(row + 1, colBase - 1));
		}
		
		if (IsValidPos(row + 1, colBase + 2)) {
			result.Add(new RowCol(row + 1, colBase + 2));
		}
		
		if (IsValidPos(row - 2, col)) {
			result.Add(new RowCol(row - 2, col));
		}
		
		if (IsValidPos(row - 2, col - 1)) {
			result.Add(new RowCol(row - 2, col - 1));
		}
		
		if (IsValidPos(row - 2, col + 1)) {
			result.Add(new RowCol(row - 2, col + 1));
		}
		
		if (IsValidPos(row + 2, col)) {
			result.Add(new RowCol(row + 2, col));
		}
		
		if (IsValidPos(row + 2, col - 1)) {
			result.Add(new RowCol(row + 2, col - 1));
		}
		
		if (IsValidPos(row + 2, col + 1)) {
			result.Add(new RowCol(row + 2, col + 1));
		}
		
		return result;
	}
	
	public static List<RowCol> GetBigAround(RowCol rc)
	{
		return GetBigAround(rc.row, rc.col);
	}
	
	public static List<RowCol> GetSnake(int row, int col)
	{
		List<RowCol> result = new List<RowCol>();
		
		if (!IsValidPos(row, col)) {
			return result;
		}
		
		int colBase = col - 1 + (row + GlobalRef.ColOffset) % 2;
		// Walks upward in a zigzag. Even steps take the two touching cells on rows of the other
		// parity, and odd steps take the single cell at col on rows of the same parity. Step 0
		// gives two cells on row-1 and step 1 one cell on row-2; rows above the top are dropped.
		for (int count = 0; count < GameConfig.MaxSnakeRow; ++count) {
			if (count % 2 == 0) {
				if (IsValidPos(row - count - 1, colBase)) {
					result.Add(new RowCol(row - count - 1, colBase));
				}
				
				if (IsValidPos(row - count - 1, colBase + 1)) {
					result.Add(new RowCol(row - count - 1, colBase + 1));
				}
			} else {
				if (IsValidPos(row - count - 1, col)) {
					result.Add(new RowCol(row - count - 1, col));
				}
			}
		}
		
		return result;
	}
	
	public static List<RowCol> GetSnake(RowCol rc)
	{
		return GetSnake(rc.row, rc.col);
	}
	
	public static List<RowCol> GetRow(int row)
	{
		List<RowCol> result = new List<RowCol>();
		
		// A row equal to MaxRow passes this test, but IsValidPos rejects every cell in it, so the
		// list comes back empty.
		if (row < 0 || row > GameConfig.MaxRow) {
			return result;
		}
		
		for (int col = 0; col < GameConfig.MaxCol; ++col)
		{
			if (IsValidPos(row, col)) {
				result.Add(new RowCol(row, col));
			}
		}
		
		return result;
	}
	
	public static bool IsValidPos(int row, int col)
	{
		if (row < 0 || col < 0) {
			return false;
		}

		// A shifted row accepts columns 0 to MaxCol - 2, and an unshifted row accepts 0 to MaxCol
		// - 1.
		if (row >= GameConfig.MaxRow || col >= (GameConfig.MaxCol - (row + GlobalRef.ColOffset) % 2)) {
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Matches by coordinates with a linear scan; RowCol's hash code is per instance, so hash-based
	/// sets would not match equal coordinates.
	/// </summary>
	public static bool RowColListContains(List<RowCol> rowColList, int row, int col)
	{
		if (rowColList == null || rowColList.Count <= 0) {
			return false;
		}
		
		for (int i = 0; i < rowColList.Count; ++i) {
			RowCol rc = rowColList[i];
			if (rc.row == row && rc.col == col) {
				return true;
			}
		}
		
		return false;
	}
	
	public static bool RowColListContains(List<RowCol> rowColList, RowCol rc)
	{
		return RowColListContains(rowColList, rc.row, rc.col);
	}
	
	/// <summary>
	/// Appends only when the coordinates aren't already present, so a list built solely through
	/// this stays free of duplicates.
	/// </summary>
	public static void AddRowColToList(List<RowCol> rowColList, RowCol rc)
	{
		if (!RowColListContains(rowColList, rc)) {
			rowColList.Add(rc);
		}
	}
}
