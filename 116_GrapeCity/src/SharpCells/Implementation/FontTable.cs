using System;
using System.Collections.Generic;

namespace GrapeCity.SharpCells.Implementation
{
	/// <summary>
	/// The workbook's fonts. A font's place in the table is its index in the file; the file has no
	/// font 4, so that place holds a copy of font 0 that is never written. Entries are shared by
	/// the Font handles: a change gives the handle an entry equal to the changed font, a new one
	/// if none is equal yet.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public sealed class FontTable
	{
		internal const int MissingIndex = 4;

		private readonly WorkbookData workbook;
		private readonly List<FontData> fonts = new List<FontData>();
		private readonly Dictionary<FontData, FontData> unique = new Dictionary<FontData, FontData>();

		public FontTable(WorkbookData workbook)
		{
			this.workbook = workbook;
		}

		internal WorkbookData Workbook
		{
			get { return workbook; }
		}

		public int Count
		{
			get { return fonts.Count; }
		}

		public bool RuntimeOptimization { get; set; }

		internal Font this[int index]
		{
			get { return new Font(this, fonts[index]); }
		}

		/// <summary>
		/// A handle on the default font (the workbook's font 0; Arial 10 in an empty table).
		/// </summary>
		internal Font CreateFont()
		{
			FontData data = fonts.Count > 0
				? fonts[0].Copy()
				: new FontData(Background.Automatic, false, Colors.Automatic, "Arial", false, false, false, 10, false, false, false, UnderlineStyle.None);
			return new Font(this, data);
		}

		/// <summary>
		/// Adds a font read from a file at the next file index.
		/// </summary>
		internal Font CreateFont(FontData data)
		{
			return new Font(this, data, true);
		}

		internal FontData Add(FontData data)
		{
			// An entry of the table (as the indexer hands out) keeps its own place.
			if (data.Index >= 0 && data.Index < fonts.Count && fonts[data.Index] == data)
			{
				data.Count++;
				return data;
			}
			FontData existing;
			if (unique.TryGetValue(data, out existing))
			{
				existing.Count++;
				return existing;
			}
			Append(data);
			data.Count = 1;
			return data;
		}

		internal FontData AddReserve(FontData data)
		{
			Append(data);
			data.Count = 1;
			if (!unique.ContainsKey(data))
				unique.Add(data, data);
			return data;
		}

		private void Append(FontData data)
		{
			if (fonts.Count == MissingIndex)
			{
				FontData missing = fonts[0].Copy();
				missing.Index = MissingIndex;
				fonts.Add(missing);
			}
			data.Index = fonts.Count;
			fonts.Add(data);
			if (!unique.ContainsKey(data))
				unique.Add(data, data);
		}

		internal FontData Replace(FontData data, int index)
		{
			data.Count--;
			FontData result = fonts[index];
			result.Count++;
			return result;
		}

		private FontData Change(FontData data, Action<FontData> change)
		{
			FontData changed = data.Copy();
			change(changed);
			if (changed.Equals(data))
				return data;
			data.Count--;
			return Add(changed);
		}

		internal FontData SetBackground(FontData data, Background value) => Change(data, f => f.Background = value);
		internal FontData SetBold(FontData data, bool value) => Change(data, f => f.Bold = value);
		internal FontData SetColorIndex(FontData data, int value) => Change(data, f => f.ColorIndex = value);
		internal FontData SetFontStyle(FontData data, string value) => Change(data, f => f.FontStyle = value);
		internal FontData SetItalic(FontData data, bool value) => Change(data, f => f.Italic = value);
		internal FontData SetOutlineFont(FontData data, bool value) => Change(data, f => f.OutlineFont = value);
		internal FontData SetShadow(FontData data, bool value) => Change(data, f => f.Shadow = value);
		internal FontData SetSize(FontData data, double value) => Change(data, f => f.Size = value);
		internal FontData SetStrikethrough(FontData data, bool value) => Change(data, f => f.Strikethrough = value);
		internal FontData SetSubscript(FontData data, bool value) => Change(data, f => f.Subscript = value);
		internal FontData SetSuperscript(FontData data, bool value) => Change(data, f => f.Superscript = value);
		internal FontData SetUnderline(FontData data, UnderlineStyle value) => Change(data, f => f.Underline = value);

		/// <summary>
		/// One font of the table: its attributes, its index in the file and how many handles share
		/// it. Fonts with the same attributes are equal.
		/// </summary>
		internal sealed class FontData
		{
			public Background Background;
			public bool Bold;
			public int ColorIndex;
			public string FontStyle;
			public bool Italic;
			public bool OutlineFont;
			public bool Shadow;
			public double Size;
			public bool Strikethrough;
			public bool Subscript;
			public bool Superscript;
			public UnderlineStyle Underline;

			public int Index = -1;
			public int Count;

			public FontData(Background background, bool bold, int colorIndex, string fontStyle, bool italic, bool outlineFont, bool shadow, double size, bool strikethrough, bool subscript, bool superscript, UnderlineStyle underline)
			{
				Background = background;
				Bold = bold;
				ColorIndex = colorIndex;
				FontStyle = fontStyle;
				Italic = italic;
				OutlineFont = outlineFont;
				Shadow = shadow;
				Size = size;
				Strikethrough = strikethrough;
				Subscript = subscript;
				Superscript = superscript;
				Underline = underline;
			}

			public FontData Copy()
			{
				FontData copy = (FontData)MemberwiseClone();
				copy.Index = -1;
				copy.Count = 0;
				return copy;
			}

			public override bool Equals(object obj)
			{
				FontData other = obj as FontData;
				return other != null && other.Background == Background && other.Bold == Bold && other.ColorIndex == ColorIndex
					&& other.FontStyle == FontStyle && other.Italic == Italic && other.OutlineFont == OutlineFont
					&& other.Shadow == Shadow && other.Size == Size && other.Strikethrough == Strikethrough
					&& other.Subscript == Subscript && other.Superscript == Superscript && other.Underline == Underline;
			}

			public override int GetHashCode()
			{
				return (FontStyle ?? "").GetHashCode() ^ Size.GetHashCode() ^ (ColorIndex << 4)
					^ (Bold ? 1 : 0) ^ (Italic ? 2 : 0) ^ ((int)Underline << 8);
			}
		}
	}
}
