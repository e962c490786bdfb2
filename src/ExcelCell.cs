/*
 * Wraps one spreadsheet cell's raw text and converts it on demand to strings, trimmed
 * comma-separated lists, integers, floats, integer or float ranges, booleans and enum values. Each
 * implicit operator just calls the matching method, so assigning a cell to a typed variable parses
 * it. An empty cell gives a default instead of an error: null for lists and ranges, zero for
 * numbers and false for booleans. Parse failures are reported with the cell text and ColumnHeader,
 * and the same default is returned.
 */
using System;
using System.Globalization;

public class ExcelCell
{
	/// <summary>
	/// Raw cell text; it is never trimmed, so a cell holding only spaces counts as having a value.
	/// </summary>
	private string cellData;

	public string ColumnHeader = "(unknown)";

	public ExcelCell()
	{
		// The parser creates these for runs of empty columns, so the empty string is the marker
		// every converter tests for.
		this.cellData = string.Empty;
	}

	public ExcelCell(string data)
	{
		this.cellData = data;
	}

	public ExcelCell(string data, string columnHeaderForThisCell)
	{
		this.cellData = data;
		this.ColumnHeader = columnHeaderForThisCell;
	}

	public bool HasValue
	{
		get { return this.cellData != string.Empty; }
	}

	public static implicit operator string(ExcelCell cell)
	{
		return cell.cellData;
	}

	// For getting enums directly from ExcelCell cells
	public T Enum<T>()
	{
		return Globals.GetEnumValue<T>(cellData);
	}

	public string StringNoSpaces()
	{
		return this.cellData.Replace(" ", string.Empty);
	}

	public string String()
	{
		return this.cellData;
	}

	public static implicit operator string[](ExcelCell cell)
	{
		return cell.StringArray();
	}

	public string[] StringArray()
	{
		try
		{
			if (cellData == string.Empty)
			{
				return null;
			}
			// Splitting "a, b ,c" gives ["a","b","c"] after trimming, while "a,,b" keeps an empty
			// middle entry.
			string[] obj = cellData.Split(new char[]{','});
			for (int i = 0; i < obj.Length; i++)
			{
				obj[i] = obj[i].Trim();
			}
			return obj;
		}
		catch (Exception ex)
		{
			GuiManager.ErrorMessage(ex, "Error in ExcelCell::StringList(). Trying to convert:\n\n   " + cellData + "\n\n...to a String List under row " + this.ColumnHeader + ".");
			return null;
		}
	}

	public static implicit operator int(ExcelCell cell)
	{
		return cell.Int32();
	}

	public int Int32()
	{
		try
		{
			if (cellData == string.Empty)
			{
				return 0;
			}
			return Convert.ToInt32(cellData);
		}
		catch (Exception ex)
		{
			GuiManager.ErrorMessage(ex, "Error in ExcelCell::Int32(). Trying to convert:\n\n   " + cellData + "\n\n...to an Int32 under row " + this.ColumnHeader + ".");
			return 0;
		}
	}

	public static implicit operator float(ExcelCell cell)
	{
		return cell.Float();
	}

	public float Float()
	{
		try
		{
			if (cellData == string.Empty)
			{
				return 0f;
			}
			// The sheets are written with a decimal point, whatever the device's culture.
			return Convert.ToSingle(cellData, CultureInfo.InvariantCulture);
		}
		catch (Exception ex)
		{
			GuiManager.ErrorMessage(ex, "Error in ExcelCell::Float(). Trying to convert:\n\n   " + cellData + "\n\n...to a float under row " + this.ColumnHeader + ".");
			return 0f;
		}
	}

	public static implicit operator RangeI(ExcelCell cell)
	{
		return cell.RangeI();
	}

	public RangeI RangeI()
	{
		try
		{
			if (cellData == string.Empty)
			{
				return null;
			}
			// The parts are not trimmed, but Convert.ToInt32 accepts surrounding whitespace, so
			// "3, 7" still parses.
			string[] array = cellData.Split(k_splitListChars);
			// More than two parts, as in "1,2,3", is reported and gives null rather than picking
			// which values to use.
			if (array.Length > 2)
			{
				GuiManager.ErrorMessage(string.Concat(new object[]{"Error in ExcelCell::RangeI(). Trying to convert:\n\n   ", cellData, "\n\n...to a RangeI. This expects 1 or 2 numbers, but it got ", array.Length, ".  Under row ", this.ColumnHeader, "."}));
				return null;
			}
			int min = Convert.ToInt32(array[0]);
			// One number gives a zero-width range: "5" becomes (5,5), while "3,7" becomes (3,7).
			int max = (array.Length != 1) ? Convert.ToInt32(array[1]) : min;
			return new RangeI(min, max);
		}
		catch (Exception ex)
		{
			GuiManager.ErrorMessage(ex, "Error in ExcelCell::RangeI(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeI under row " + this.ColumnHeader + ".");
			return null;
		}
	}

	public static implicit operator RangeF(ExcelCell cell)
	{
		return cell.RangeF();
	}

	public RangeF RangeF()
	{
		try
		{
			if (cellData == string.Empty)
			{
				return null;
			}
			string[] array = cellData.Split(k_splitListChars);
			if (array.Length > 2)
			{
				GuiManager.ErrorMessage(string.Concat(new object[]{"Error in ExcelCell::RangeF(). Trying to convert:\n\n   ", cellData, "\n\n...to a RangeF. This expects 1 or 2 numbers, but it got ", array.Length, ". Under row ", this.ColumnHeader, "."}));
				return null;
			}
			float min = Convert.ToSingle(array[0], CultureInfo.InvariantCulture);
			// Same rule as RangeI: "0.5" gives (0.5,0.5) and "0.5,2" gives (0.5,2).
			float max = (array.Length != 1) ? Convert.ToSingle(array[1], CultureInfo.InvariantCulture) : min;
			return new RangeF(min, max);
		}
		catch (Exception ex)
		{
			GuiManager.ErrorMessage(ex, "Error in ExcelCell::RangeF(). Trying to convert:\n\n   " + cellData + "\n\n...to a RangeF under row " + this.ColumnHeader + ".");
			return null;
		}
	}

	public override string ToString()
	{
		return this.String();
	}

	public static implicit operator bool(ExcelCell cell)
	{
		return cell.Bool();
	}

	public bool Bool()
	{
		if (cellData == string.Empty)
		{
			return false;
		}
		// Only the exact letters x or X, or a case-insensitive true, t or 1, count as true; any
		// other text, such as yes or 0, is false without an error.
		if (cellData == "x" || cellData == "X")
		{
			return true;
		}
		string text = cellData.ToLower();
		if (text == "true" || text == "t" || text == "1")
		{
			return true;
		}
		return false;
	}

	private static char[] k_splitListChars = new char[]
	{
		','
	};
}
