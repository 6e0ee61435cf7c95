using UnityEngine;
using System.Collections.Generic;

public class RowCol
{
	public int row;
	public int col;
	
	public RowCol(int r, int c)
	{
		row = r;
		col = c;
	}
	
	public override bool Equals(object obj)
	{
		if (obj is RowCol)
		{
			RowCol other = (RowCol)obj;
			return (this.row == other.row) && (this.col == other.col);
		}
			
		return false;
	}
	
	public override string ToString()
	{
        return string.Format("({0}, {1})", this.row, this.col);
    }
	
	/// <summary>
	/// Equals compares by value, but the hash comes from identity, so equal RowCols from different
	/// instances will not match in hash-based lookups. Use RowColListContains for value matching.
	/// </summary>
	public override int GetHashCode ()
	{
		// The hashcode we need for Dictionary<K,V> must not be based on the value of fields 
		// that can change after object creation
		return base.GetHashCode();
	}
}
