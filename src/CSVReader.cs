using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Reads a CSV text asset into one dictionary a row, keyed by the header's column names. Fields
/// may be quoted; a quoted field may hold commas, line breaks and doubled quotes.
/// </summary>
public class CSVReader
{
	public static List<Dictionary<string, object>> Read (string file)
	{
		var list = new List<Dictionary<string, object>> ();
		TextAsset data = Resources.Load<TextAsset> (file);

		if (data == null)
		{
			Debug.LogErrorFormat ("CSVReader::Read - no file found at {0}", file);
			return list;
		}

		List<List<string>> rows = Parse (data.text);

		if (rows.Count == 0)
			return list;

		List<string> header = rows [0];

		for (int i = 1; i < rows.Count; i++)
		{
			var entry = new Dictionary<string, object> ();

			for (int j = 0; j < header.Count && j < rows [i].Count; j++)
			{
				entry [header [j]] = rows [i] [j];
			}

			list.Add (entry);
		}

		return list;
	}

	static List<List<string>> Parse (string text)
	{
		var rows = new List<List<string>> ();
		var row = new List<string> ();
		var field = new StringBuilder ();
		bool quoted = false;

		for (int i = 0; i < text.Length; i++)
		{
			char c = text [i];

			if (quoted)
			{
				if (c == '"' && i + 1 < text.Length && text [i + 1] == '"')
				{
					field.Append ('"');
					i++;
				}
				else if (c == '"')
					quoted = false;
				else
					field.Append (c);
			}
			else if (c == '"')
				quoted = true;
			else if (c == ',')
			{
				row.Add (field.ToString ());
				field.Clear ();
			}
			else if (c == '\n')
			{
				row.Add (field.ToString ());
				field.Clear ();
				if (row.Count > 1 || row [0].Length > 0)
					rows.Add (row);
				row = new List<string> ();
			}
			else if (c != '\r')
				field.Append (c);
		}

		row.Add (field.ToString ());
		if (row.Count > 1 || row [0].Length > 0)
			rows.Add (row);

		return rows;
	}
}
