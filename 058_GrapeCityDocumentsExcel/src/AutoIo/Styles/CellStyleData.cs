/*
 * Holds one flat set of nullable cell-format values: font, fill pattern, indent, number format,
 * rotation, wrapping, border weight and opacity. A null value means "not set". Clone gives an
 * independent copy. It duplicates Fill, the one non-string reference member, so edits to the
 * copy's fill cannot reach the source. Equals and GetHashCode compare all fourteen properties by
 * value, so two instances built separately with identical settings act as the same key in
 * hash-based collections. CombinedStyle's equality relies on this.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;
using Newtonsoft.Json.Linq;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
	internal class CellStyleData : IStyleData, ICopyable<CellStyleData>
	{
		private string _fontName;
		public string FontName
		{
			get { return _fontName; }
			set { _fontName = value; }
		}

		private string _fontColor;
		public string FontColor
		{
			get { return _fontColor; }
			set { _fontColor = value; }
		}

		private string _fontFamily;
		public string FontFamily
		{
			get { return _fontFamily; }
			set { _fontFamily = value; }
		}

		/// <summary>
		/// Nullable so that "not set" (null) is distinct from an explicit 0; Equals treats null and
		/// 0 as different values.
		/// </summary>
		private int? _fontSize;
		public int? FontSize
		{
			get { return _fontSize; }
			set { _fontSize = value; }
		}

		private bool? _isBold;
		public bool? IsBold
		{
			get { return _isBold; }
			set { _isBold = value; }
		}

		private string _pattern;
		public string Pattern
		{
			get { return _pattern; }
			set { _pattern = value; }
		}

		private PointPair _fill;
		public PointPair Fill
		{
			get { return _fill; }
			set { _fill = value; }
		}

		private int? _indentLevel;
		public int? IndentLevel
		{
			get { return _indentLevel; }
			set { _indentLevel = value; }
		}

		private string _numberFormat;
		public string NumberFormat
		{
			get { return _numberFormat; }
			set { _numberFormat = value; }
		}

		private int? _rotation;
		public int? Rotation
		{
			get { return _rotation; }
			set { _rotation = value; }
		}

		private bool? _wrapText;
		public bool? WrapText
		{
			get { return _wrapText; }
			set { _wrapText = value; }
		}

		private int? _borderWeight;
		public int? BorderWeight
		{
			get { return _borderWeight; }
			set { _borderWeight = value; }
		}

		private double? _opacity;
		public double? Opacity
		{
			get { return _opacity; }
			set { _opacity = value; }
		}

		private bool? _isItalic;
		public bool? IsItalic
		{
			get { return _isItalic; }
			set { _isItalic = value; }
		}

		public CellStyleData Clone()
		{
			// MemberwiseClone copies every field as is, and the strings and nullable value fields
			// need nothing more because they are immutable or copied by value.
			var clone = (CellStyleData)MemberwiseClone();
			// Fill is replaced by a new PointPair with the same Vertical and Horizontal values.
			// Without this, clone and source would share one PointPair, and setting Fill.Vertical
			// on one would change both. A null Fill stays null.
			clone.Fill = Fill == null ? null : new PointPair
			{
				Vertical = Fill.Vertical,
				Horizontal = Fill.Horizontal,
			};

			return clone;
		}

		public override bool Equals(object obj)
		{
			// Strings compare by content. Nullable members use lifted ==, which is true when both
			// sides are null and false when only one is. Fill uses whatever equality PointPair
			// defines, or reference identity if it defines none.
			return obj is CellStyleData other &&
				   FontName == other.FontName &&
				   FontColor == other.FontColor &&
				   FontFamily == other.FontFamily &&
				   FontSize == other.FontSize &&
				   IsBold == other.IsBold &&
				   Pattern == other.Pattern &&
				   EqualityComparer<PointPair>.Default.Equals(Fill, other.Fill) &&
				   IndentLevel == other.IndentLevel &&
				   NumberFormat == other.NumberFormat &&
				   Rotation == other.Rotation &&
				   WrapText == other.WrapText &&
				   BorderWeight == other.BorderWeight &&
				   Opacity == other.Opacity &&
				   IsItalic == other.IsItalic;
		}

		public override int GetHashCode()
		{
			// Seed-and-multiply combine over exactly the fields Equals uses, so equal objects hash
			// alike. A null string or a nullable with no value contributes 0. The products
			// overflow and wrap under C#'s default unchecked arithmetic.
			int hashCode = 1534892570;
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FontName);
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FontColor);
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FontFamily);
			hashCode = hashCode * -1521134295 + FontSize.GetHashCode();
			hashCode = hashCode * -1521134295 + IsBold.GetHashCode();
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Pattern);
			hashCode = hashCode * -1521134295 + EqualityComparer<PointPair>.Default.GetHashCode(Fill);
			hashCode = hashCode * -1521134295 + IndentLevel.GetHashCode();
			hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(NumberFormat);
			hashCode = hashCode * -1521134295 + Rotation.GetHashCode();
			hashCode = hashCode * -1521134295 + WrapText.GetHashCode();
			hashCode = hashCode * -1521134295 + BorderWeight.GetHashCode();
			hashCode = hashCode * -1521134295 + Opacity.GetHashCode();
			hashCode = hashCode * -1521134295 + IsItalic.GetHashCode();
			return hashCode;
		}
	}
}
