using System.Text;
using System.Text.Json;

namespace Elnebex.Utils;

public static class MiniCsv
{
	/// <summary>
	/// The first row names T's properties; each later row gives one new T. A quoted cell may hold
	/// the separator and line breaks, and inside quotes the escape char makes the next char
	/// literal. Strings take the text; other types are parsed as JSON, e.g. true or ["a","b"]. An
	/// empty cell leaves the property unset.
	/// </summary>
	public static List<T> Read<T>(StreamReader reader, char separator, char quote, char escape) where T : new()
	{
		var rows = ReadRows(reader.ReadToEnd(), separator, quote, escape);
		var result = new List<T>();
		if (rows.Count == 0) return result;

		var properties = rows[0].Select(name => typeof(T).GetProperty(name)
			?? throw new InvalidDataException($"{typeof(T).Name} has no property '{name}'")).ToArray();

		foreach (var row in rows.Skip(1))
		{
			var item = new T();
			for (int i = 0; i < row.Count && i < properties.Length; i++)
			{
				if (row[i].Length == 0) continue;
				var property = properties[i];
				property.SetValue(item, property.PropertyType == typeof(string)
					? row[i]
					: JsonSerializer.Deserialize(row[i], property.PropertyType));
			}
			result.Add(item);
		}

		return result;
	}

	private static List<List<string>> ReadRows(string text, char separator, char quote, char escape)
	{
		var rows = new List<List<string>>();
		var row = new List<string>();
		var cell = new StringBuilder();
		bool quoted = false;

		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == escape && i + 1 < text.Length) cell.Append(text[++i]);
				else if (c == quote) quoted = false;
				else cell.Append(c);
			}
			else if (c == quote) quoted = true;
			else if (c == separator)
			{
				row.Add(cell.ToString());
				cell.Clear();
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
				EndRow();
			}
			else cell.Append(c);
		}
		EndRow();
		return rows;

		void EndRow()
		{
			row.Add(cell.ToString());
			cell.Clear();
			// A blank line gives no row.
			if (row.Count > 1 || row[0].Length > 0) rows.Add(row);
			row = new List<string>();
		}
	}
}
