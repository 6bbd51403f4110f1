using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace HDModel
{
	/// A table asset (Resources/<path>.txt): UTF-8, one row a line, columns separated by TAB,
	/// the first line a header (skipped), empty lines skipped. Rows are handed to readRow in order.
	public abstract class DataFile
	{
		private readonly string resourcePath;
		private List<string[]> rows = new List<string[]>();
		private int nextRow;

		protected DataFile(string resourcePath, bool flag)
		{
			this.resourcePath = resourcePath;
		}

		/// Number of rows (header and empty lines not counted).
		public int Length
		{
			get { return rows.Count; }
		}

		/// Opens and splits the file; reads no row yet.
		public void LoadData()
		{
			rows = new List<string[]>();
			nextRow = 0;

			TextAsset asset = Resources.Load<TextAsset>(resourcePath);
			string text = asset != null ? asset.text : null;
			if (text == null)
			{
				Debug.LogWarning("DataFile: table not found: " + resourcePath);
				return;
			}

			string[] lines = text.Split('\n');
			for (int i = 1; i < lines.Length; i++)
			{
				string line = lines[i].TrimEnd('\r');
				if (line.Trim().Length == 0)
					continue;
				rows.Add(line.Split('\t'));
			}
		}

		/// Reads every not yet read row up to and including row.
		public void gotoRow(int row)
		{
			while (nextRow <= row && nextRow < rows.Count)
			{
				string[] columns = rows[nextRow];
				nextRow++;
				readRow(new RowReader(columns), true);
			}
		}

		protected abstract void readRow(RowReader reader, bool isTrueRead);

		/// Hands out one row's columns in order.
		public class RowReader
		{
			private readonly string[] columns;
			private int next;

			public RowReader(string[] columns)
			{
				this.columns = columns ?? new string[0];
			}

			private string nextColumn()
			{
				if (next >= columns.Length)
				{
					next++;
					return string.Empty;
				}
				return columns[next++];
			}

			public int getInt()
			{
				return (int)toLong(nextColumn());
			}

			public long getLong()
			{
				return toLong(nextColumn());
			}

			public string getString()
			{
				return nextColumn();
			}

			private static long toLong(string s)
			{
				s = s.Trim();
				if (s.Length == 0)
					return 0;
				long l;
				if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
					return l;
				double d;
				if (double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
					return (long)d;
				return 0;
			}
		}
	}
}
