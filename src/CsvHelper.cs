using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Collections.Generic;

/// <summary>
/// Turns lines into a rectangular table of cells. A quoted cell may hold commas, doubled quotes and
/// line breaks.
/// </summary>
public class CsvHelper
{
	private const string QUOTE = "\"";
	
	private const string ESCAPED_QUOTE = "\"\"";
	
	/// <summary>
	/// Splits only on commas followed by an even number of quotes up to the end of the text. This
	/// keeps commas inside a quoted cell intact.
	/// </summary>
	private static Regex rexCsvSplitter = new Regex(@",(?=(?:[^""]*""[^""]*"")*(?![^""]*""))");
	
	/// <summary>
	/// Matches text with an odd number of quotes, meaning a quoted cell is still open and goes on
	/// in the next line.
	/// </summary>
	private static Regex lineContainsStartQuoteButNoEndQuote = new Regex(@"^[^""]*(?:""[^""]*""[^""]*)*""[^""]*$");
	
	private static char[] CHARACTERS_THAT_MUST_BE_QUOTED = { ',', '"', '\n' };

	public static string[,] Read(string[] lines)
	{
		if (lines == null)
		{
			throw new ArgumentNullException("lines");
		}

		
		if (!lines.Any())
		{
			return new string[0, 0];
		}

		string line;
		var rows = new List<string[]>();
		
		while ((line = GetLine(ref lines)) != null)
		{
			// Appends lines with Environment.NewLine until the quotes balance. If the input runs
			// out first, the unbalanced text is split as it is.
			while (lineContainsStartQuoteButNoEndQuote.IsMatch(line))
			{
				string nextLine = GetLine(ref lines);

				if (nextLine == null)
				{
					break;
				}

				line += Environment.NewLine + nextLine;
			}

			string[] cells = rexCsvSplitter.Split(line);
			for (int i = 0; i < cells.Length; i++)
			{
				cells[i] = Unescape(cells[i]);	
			}

			rows.Add(cells);
		}

		return To2DArray(rows);
	}

	private static string[,] To2DArray(List<string[]> rows)
	{
		// Every row must have as many cells as the widest. For example, counts 5, 5 and 4 give
		// five columns and the third row is reported.
		int colCount = rows.Max(row => row.Length);

		// detect invalid lines like this: val1,val2,val3,val4,val5
		// <important>val6,val7,val8,val9,val10</important>
		var lines = rows.Where(row => row.Length != colCount);
		if (lines.Any())
		{
			var ls = lines.Select(row => string.Join(",", row));
			throw new ArgumentException("the following rows have too many or too few values: " + string.Join(Environment.NewLine, ls.ToArray()));
		}

		var table = new string[rows.Count, colCount];
		for (int r = 0; r < rows.Count; r++)
		{
			for (int c = 0; c < rows[r].Length; c++)
			{
				table[r, c] = rows[r][c];
			}
		}

		return table;
	}

	/// <summary>
	/// Returns the first entry and replaces the caller's array with the rest. Returns null once the
	/// array is empty, which ends the loop in Read.
	/// </summary>
	private static string GetLine(ref  string[] lines)
	{
		string line = lines.FirstOrDefault();

		if (lines.Length > 0)
		{
			lines = lines.Skip(1).ToArray();
		}

		return line;
	}
	
	/***
	 * Escapes a string according to the format specified in 
	 * http://tools.ietf.org/html/rfc4180
	 * 
	 * If a string contains a double-quote, it will be replaced with 
	 * two double-quotes. 
	 * 
	 * If a string contains a comma, new-line or double-quote, it will be 
	 * quoted.
	 */
	public static string Escape(string s)
	{
		// Quotes are doubled before wrapping, otherwise the wrapping quotes would be doubled too.
		// a"b becomes a""b, then "a""b".
		if (s.Contains(QUOTE))
			s = s.Replace(QUOTE, ESCAPED_QUOTE);

		if (s.IndexOfAny(CHARACTERS_THAT_MUST_BE_QUOTED) > -1)
			s = QUOTE + s + QUOTE;

		return s;
	}
	
	/***
	 * Unescapes a string according to the format specified in 
	 * http://tools.ietf.org/html/rfc4180
	 * 
	 * If a string is quoted, the quotes will be removed. 
	 * 
	 * If a string contains two double-quotes, they will be replaced with 
	 * a single double-quote. 
	 */
	private static string Unescape(string s)
	{
		// Doubled quotes collapse only inside a quoted cell, so "x,""y""" becomes x,"y".
		if (s.StartsWith(QUOTE) && s.EndsWith(QUOTE))
		{
			s = s.Substring(1, s.Length - 2);
			
			if (s.Contains(ESCAPED_QUOTE))
				s = s.Replace(ESCAPED_QUOTE, QUOTE);
		}
		
		return s;
	}
}
