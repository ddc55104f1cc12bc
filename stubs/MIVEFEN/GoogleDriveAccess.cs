// Stands in for the maker's MIVEFEN.GoogleDriveAccess library: sheets as tab separated text. The first header line
// names the columns, data starts after the header lines, and empty lines are skipped.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
	public class TSVData : List<TSVData.Row>
	{
		public class Row : Dictionary<string, string>
		{
		}

		public static TSVData GetDataFromTSVText(string text, int headerLines)
		{
			string[] lines = text.Split('\n');
			string[] columns = lines[0].TrimEnd('\r').Split('\t');
			TSVData data = new TSVData();
			for (int i = headerLines; i < lines.Length; i++)
			{
				string line = lines[i].TrimEnd('\r');
				if (line.Trim().Length == 0)
				{
					continue;
				}
				string[] cells = line.Split('\t');
				Row row = new Row();
				for (int c = 0; c < columns.Length; c++)
				{
					row[columns[c].Trim()] = c < cells.Length ? cells[c] : string.Empty;
				}
				data.Add(row);
			}
			return data;
		}
	}

	public class TSVManager
	{
		public static readonly TSVManager Instance = new TSVManager();

		/// <summary>
		/// Reads a local sheet (the editor's copy) from the resources folder.
		/// </summary>
		public TSVData LoadTSV(string name)
		{
			return TSVData.GetDataFromTSVText(File.ReadAllText(Path.Combine(EngineHost.ResourcesFolder, name + ".tsv")), 3);
		}
	}
}
