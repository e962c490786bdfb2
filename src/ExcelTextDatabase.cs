/*
 * Loads a spreadsheet exported as a Unity text resource into Rows, each a header-keyed set of
 * ExcelCell values. ParseHeaders reads the column count and header names, then ParseDataRow runs
 * until the lines run out, each call consuming a ROW: line and the cell lines after it. All
 * parsers share the cursor m_parseLineIndex, which must point at the next unread line when each
 * returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExcelTextDatabase
{
	private const string K_TOKEN_NUM_COLUMNS = "Num Columns: ";
	private const string K_TOKEN_DATA = "d:";
	private const string K_TOKEN_DATA_MULTILINE = "m:";
	private const string K_TOKEN_EMPTY_CELL_COUNT = "e:";
	private const string K_TOKEN_ROW_NUMBER = "ROW:";

	private string m_sheetName;
	private int m_parseLineIndex;
	private string m_debug_mostRecentLine = string.Empty;
	

	public List<ExcelRow> Rows = new List<ExcelRow>();
	public List<string> Headers = new List<string>();
	public int NumColumns = -1;

	public ExcelTextDatabase(string excelFileSavedAsText_ResourceName, string sheetNameForDebugging)
	{
		m_sheetName = sheetNameForDebugging; // This is useful when debugging single sheet imports

		// In a debug build with this flag set, exceptions propagate to the caller; otherwise they
		// are caught and reported, and any rows parsed before the failure stay in Rows.
		if (Debug.isDebugBuild && DEBUG.AllowCrashIntoDataLoading)
		{
			LoadAndParseData(excelFileSavedAsText_ResourceName);
		}
		else
		{
			try
			{
				LoadAndParseData(excelFileSavedAsText_ResourceName);
			}
			catch (Exception exception)
			{
				string debugString = !Debug.isDebugBuild ? string.Empty : "\nMost recent line: " + m_debug_mostRecentLine;
				GuiManager.ErrorMessage(exception, "Error trying to load Excel-Text Data file: \n" + excelFileSavedAsText_ResourceName + debugString);
			}
		}
	}

	public string SheetName{ get { return m_sheetName; } }

	private void LoadAndParseData(string textUnityResourcePath)
	{
		// Load the data
		UnityEngine.Object unityObjFromFile = Resources.Load(textUnityResourcePath);
		TextAsset textAsset = unityObjFromFile as TextAsset;

		if (textAsset == null || textAsset.text == null)
		{
			GuiManager.ErrorMessage("Could not find " + textUnityResourcePath + " or load it as a text resource.");
			return;
		}

		string[] lines = textAsset.text.Split('\n');
		ParseHeaders(lines);
		// Stops one short of the final split element, so that element is never read as the start
		// of a row.
		while (m_parseLineIndex < (lines.Length - 1)) // Keep parsing until we get to the end of the file
		{
			ParseDataRow(lines);
		}
	}

	private void ParseHeaders(string[] lines)
	{
		NumColumns = Convert.ToInt32(lines[0].Substring(K_TOKEN_NUM_COLUMNS.Length));
		m_parseLineIndex = 1;
		for (int i = 0; i < NumColumns; i++)
		{
			string str = lines[m_parseLineIndex];
			str = str.Substring(0, str.Length - 1); // Strip newline
			Headers.Add(str);
			m_parseLineIndex++;
		}
	}

	private void ParseDataRow(string[] lines)
	{
		UberDictionary<string, ExcelCell> currentRowData = new UberDictionary<string, ExcelCell>("currentRowData", "ExcelTextDatabase.cs::ParseDataRow()");

		if (DEBUG.CheckErrors_ThisIsASlowOperation && !lines[m_parseLineIndex].StartsWith(K_TOKEN_ROW_NUMBER))
		{
			GuiManager.ErrorMessage("Was expecting a ROW: token when parsing " + m_sheetName + " but instead got: " + lines[m_parseLineIndex]);
		}
		m_parseLineIndex++;

		for (int columnIndex = 0; columnIndex < NumColumns; columnIndex++)
		{
			string line = lines[m_parseLineIndex];
			line = line.Substring(0, line.Length - 1); // Strip newline
			// Every cell line begins with a two-character token; any token other than e: or m: is
			// read as single-line data.
			string token = line.Substring(0, 2);
			string data = line.Substring(2);

			if (Debug.isDebugBuild) // Mostly for crash debugging
			{
				m_debug_mostRecentLine = line;
			}

			if (token == K_TOKEN_EMPTY_CELL_COUNT)
			{
				// An e: line covers a run of empty columns: e:3 at column 2 fills columns 2, 3 and
				// 4 and leaves columnIndex at 5, and the decrement makes the loop increment land
				// on 5.
				int emptyCount = Convert.ToInt32(data);
				for (int emptyIndex = 0; emptyIndex < emptyCount; emptyIndex++)
				{
					currentRowData.Add(Headers[columnIndex], new ExcelCell());
					columnIndex++;
				}
				columnIndex--; // offset the ++ at the end of the for loop
			}
			else
			{
				string header = Headers[columnIndex];
				if (token != K_TOKEN_DATA_MULTILINE) // A single line of data
				{
					currentRowData.Add(header, new ExcelCell(data, header));
				}
				else // Multiple lines of data
				{
					ReadMultilineData(columnIndex, header, token, data, lines, currentRowData);
				}
			}

			m_parseLineIndex++;
		}

		Rows.Add(new ExcelRow(currentRowData, m_sheetName));
	}

	private void ReadMultilineData(int columnIndex, string header, string token, string data, string[] lines, UberDictionary<string, ExcelCell> currentRowData)
	{
		// An m: line holds the count of text lines that follow. For m:2 at line p, lines p+1 and
		// p+2 are joined with "\n" and the cursor is left on p+2, so the caller's increment moves
		// past the block.
		int lineCount = Convert.ToInt32(data);
		m_parseLineIndex++;
		string multilineData = string.Empty;
		for (int multilineIndex = 0; multilineIndex < lineCount; multilineIndex++)
		{
			multilineData += lines[m_parseLineIndex];
			if (multilineIndex < lineCount - 1)
			{
				multilineData += "\n";
				m_parseLineIndex++;
			}
		}
		multilineData = multilineData.Substring(0, multilineData.Length - 1); // Strip newline
		currentRowData.Add(header, new ExcelCell(multilineData, header));
	}

	public UberDictionary<string, ExcelCell> GetTwoColumnDictionary(string column1, string column2)
	{
		UberDictionary<string, ExcelCell> columnDictionary = new UberDictionary<string, ExcelCell>("columnDictionary", "ExcelTextDatabase::GetTwoColumnDictionary()");
		foreach (ExcelRow currentRow in Rows)
		{
			// Rows with both cells empty are skipped silently; rows with only one filled are
			// reported and left out of the dictionary.
			if (currentRow[column1].HasValue && currentRow[column2].HasValue)
			{
				columnDictionary.Add(currentRow[column1].String(), currentRow[column2]);
			}
			else if (!currentRow[column1].HasValue && !currentRow[column2].HasValue)
			{
				continue;
			}
			else if (currentRow[column1].HasValue)
			{
				GuiManager.ErrorMessage("Herpaderp loading Global Variable [" + currentRow[column1] + "]. The value cell in the data sheet is empty!");
			}
			else
			{
				GuiManager.ErrorMessage("Herpaderp loading Global Variable. Variable name is empty, but value is set to [" + currentRow[column2] + "]!");
			}
		}
		return columnDictionary;
	}
}
