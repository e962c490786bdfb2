/// <summary>
/// Wraps one sheet row as a map from column header to cell, and keeps the sheet name so that a
/// lookup of a missing column can say which sheet lacked it.
/// </summary>
public class ExcelRow
{
	private UberDictionary<string, ExcelCell> Data;
	private string m_sheetName;

	public ExcelRow(UberDictionary<string, ExcelCell> rowData, string sheetName)
	{
		this.Data = rowData;
		this.m_sheetName = sheetName;
		return;
	}

	public bool HasColumn(string columnHeader)
	{
		return this.Data.ContainsKey(columnHeader);
	}

	public ExcelCell this[string indexer]
	{
		get
		{
			if (this.Data.ContainsKey(indexer) != false)
			{
				return this.Data[indexer];
			}

			GuiManager.ErrorMessage("Trying to access cell data for a column [" + indexer + "] that wasn\'t in the sheet: " + this.m_sheetName);
			return null;
		}
	}

	public override string ToString()
	{
		string result = string.Empty;
		int filledCount = 0;
		foreach (string key in this.Data.Keys)
		{
			result = result + "[" + key.ToUpper() + ": " + (string)this.Data[key] + "]";
			if (this.Data[key].ToString() != string.Empty)
			{
				filledCount++;
			}
		}

		// Example: three columns with two non-empty cells give "(2 of 3 filled)" followed by each
		// [KEY: value] pair.
		result = "(" + filledCount + " of " + this.Data.Keys.Count + " filled)" + result;
		return result;
	}
}
