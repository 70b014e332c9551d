using System.Collections.Generic;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// The workbook's number formats by their index in the file. Indexes below SystemCount are the
	/// built-in formats, which a file does not need to hold; a format added at run time takes the
	/// next free index from SystemCount on. An index that holds no format has a null format.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class NumberFormatTable
	{
		internal static readonly Dictionary<int, string> builtIn = new Dictionary<int, string>
		{
			{ 0, "General" }, { 1, "0" }, { 2, "0.00" }, { 3, "#,##0" }, { 4, "#,##0.00" },
			{ 5, "\"$\"#,##0_);(\"$\"#,##0)" }, { 6, "\"$\"#,##0_);[Red](\"$\"#,##0)" },
			{ 7, "\"$\"#,##0.00_);(\"$\"#,##0.00)" }, { 8, "\"$\"#,##0.00_);[Red](\"$\"#,##0.00)" },
			{ 9, "0%" }, { 10, "0.00%" }, { 11, "0.00E+00" }, { 12, "# ?/?" }, { 13, "# ??/??" },
			{ 14, "m/d/yyyy" }, { 15, "d-mmm-yy" }, { 16, "d-mmm" }, { 17, "mmm-yy" },
			{ 18, "h:mm AM/PM" }, { 19, "h:mm:ss AM/PM" }, { 20, "h:mm" }, { 21, "h:mm:ss" },
			{ 22, "m/d/yyyy h:mm" }, { 37, "#,##0_);(#,##0)" }, { 38, "#,##0_);[Red](#,##0)" },
			{ 39, "#,##0.00_);(#,##0.00)" }, { 40, "#,##0.00_);[Red](#,##0.00)" },
			{ 41, "_(* #,##0_);_(* (#,##0);_(* \"-\"_);_(@_)" },
			{ 42, "_(\"$\"* #,##0_);_(\"$\"* (#,##0);_(\"$\"* \"-\"_);_(@_)" },
			{ 43, "_(* #,##0.00_);_(* (#,##0.00);_(* \"-\"??_);_(@_)" },
			{ 44, "_(\"$\"* #,##0.00_);_(\"$\"* (#,##0.00);_(\"$\"* \"-\"??_);_(@_)" },
			{ 45, "mm:ss" }, { 46, "[h]:mm:ss" }, { 47, "mm:ss.0" }, { 48, "##0.0E+0" }, { 49, "@" },
		};

		private readonly List<NumberFormatData> numberFormats = new List<NumberFormatData>();

		public NumberFormatTable()
		{
			foreach (KeyValuePair<int, string> format in builtIn)
			{
				Set(format.Key, format.Value);
			}
		}

		/// <summary>The first index of a format the workbook defines itself.</summary>
		public int SystemCount
		{
			get { return 164; }
		}

		public int Count
		{
			get { return numberFormats.Count; }
		}

		public bool RuntimeOptimization { get; set; }

		internal NumberFormat this[int index]
		{
			get
			{
				NumberFormatData data = index < numberFormats.Count ? numberFormats[index] : null;
				if (data == null)
					data = Set(index, null);
				return new NumberFormat(this, data);
			}
		}

		/// <summary>
		/// A handle on the format with this text, which is added when the workbook has none.
		/// </summary>
		internal NumberFormat this[string format]
		{
			get { return new NumberFormat(this, Find(format) ?? Set(NextFreeIndex(), format)); }
		}

		/// <summary>
		/// Puts a format read from a file at the index the file gives it.
		/// </summary>
		internal void CreateReserveNumberFormat(string format, int index)
		{
			Set(index, format);
		}

		internal void AddReference(NumberFormatData data)
		{
			data.Count++;
		}

		internal NumberFormatData SetFormat(NumberFormatData data, string format)
		{
			if (data.Format == format)
				return data;
			data.Count--;
			NumberFormatData result = Find(format) ?? Set(NextFreeIndex(), format);
			result.Count++;
			return result;
		}

		private NumberFormatData Find(string format)
		{
			foreach (NumberFormatData data in numberFormats)
			{
				if (data != null && data.Format == format)
					return data;
			}
			return null;
		}

		private int NextFreeIndex()
		{
			return System.Math.Max(SystemCount, numberFormats.Count);
		}

		private NumberFormatData Set(int index, string format)
		{
			while (numberFormats.Count <= index)
				numberFormats.Add(null);
			NumberFormatData data = numberFormats[index];
			if (data == null)
			{
				data = new NumberFormatData(index, format);
				numberFormats[index] = data;
			}
			else
			{
				data.Format = format;
			}
			return data;
		}

		/// <summary>
		/// One number format: its text, its index in the file and how many handles share it.
		/// </summary>
		internal sealed class NumberFormatData
		{
			public string Format;
			public readonly int Index;
			public int Count;

			public NumberFormatData(int index, string format)
			{
				Index = index;
				Format = format;
			}
		}
	}
}
