/*
 * Presents one flat set of style properties backed by four optional parts: a CellStyleData for
 * font and format values, a StyleEntry2 for indent, text and alignment, a StyleRule for borders,
 * and a StyleFlags for fill colours and enabled or hidden state. Each part stays null until one of
 * its properties is first set, and each getter returns null while its part is absent. Equality and
 * hashing go part by part. Two instances match only when each of the four parts is null on both
 * sides or equal on both.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
	internal class CombinedStyle : IStyleData, IAlignmentData, IBorderCollectionData, IFillData
	{
		/// <summary>
		/// Created lazily by the first setter below that touches it; nothing in this class sets it
		/// back to null.
		/// </summary>
		private CellStyleData _cellStyle;

		/// <summary>
		/// Each property in this group reads through to _cellStyle. Setting any of them, even to
		/// null, creates the part first. So an instance that only ever had FontColor = null
		/// assigned no longer equals a fresh CombinedStyle: its _cellStyle is an empty
		/// CellStyleData rather than null.
		/// </summary>
		public string FontColor
		{
			get { return _cellStyle?.FontColor; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.FontColor = value;
			}
		}

		public string FontName
		{
			get { return _cellStyle?.FontName; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.FontName = value;
			}
		}

		public string FontFamily
		{
			get { return _cellStyle?.FontFamily; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.FontFamily = value;
			}
		}

		public int? FontSize
		{
			get { return _cellStyle?.FontSize; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.FontSize = value;
			}
		}

		public bool? IsBold
		{
			get { return _cellStyle?.IsBold; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.IsBold = value;
			}
		}

		public string Pattern
		{
			get { return _cellStyle?.Pattern; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.Pattern = value;
			}
		}

		/// <summary>
		/// Returns the part's own PointPair, not a copy, so changing Vertical or Horizontal on the
		/// returned object changes this style's stored value and its hash.
		/// </summary>
		public PointPair Fill
		{
			get { return _cellStyle?.Fill; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.Fill = value;
			}
		}

		public int? IndentLevel
		{
			get { return _cellStyle?.IndentLevel; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.IndentLevel = value;
			}
		}

		public string NumberFormat
		{
			get { return _cellStyle?.NumberFormat; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.NumberFormat = value;
			}
		}

		public int? Rotation
		{
			get { return _cellStyle?.Rotation; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.Rotation = value;
			}
		}

		public bool? WrapText
		{
			get { return _cellStyle?.WrapText; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.WrapText = value;
			}
		}

		public int? BorderWeight
		{
			get { return _cellStyle?.BorderWeight; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.BorderWeight = value;
			}
		}

		public double? Opacity
		{
			get { return _cellStyle?.Opacity; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.Opacity = value;
			}
		}

		public bool? IsItalic
		{
			get { return _cellStyle?.IsItalic; }
			set
			{
				if (_cellStyle == null)
				{
					_cellStyle = new CellStyleData();
				}
				_cellStyle.IsItalic = value;
			}
		}

		/// <summary>
		/// Backs Indent, Text and Alignment with the same lazy creation as _cellStyle; Indent here
		/// is a separate value from IndentLevel on the cell-style part.
		/// </summary>
		private StyleEntry2 _alignmentData;

		public int? Indent
		{
			get { return _alignmentData?.Indent; }
			set
			{
				if (_alignmentData == null)
				{
					_alignmentData = new StyleEntry2();
				}
				_alignmentData.Indent = value;
			}
		}

		public string Text
		{
			get { return _alignmentData?.Text; }
			set
			{
				if (_alignmentData == null)
				{
					_alignmentData = new StyleEntry2();
				}
				_alignmentData.Text = value;
			}
		}

		public CellStyleData2 Alignment
		{
			get { return _alignmentData?.Alignment; }
			set
			{
				if (_alignmentData == null)
				{
					_alignmentData = new StyleEntry2();
				}
				_alignmentData.Alignment = value;
			}
		}

		private StyleRule _rule;

		public StyleKey Border
		{
			get { return _rule?.Border; }
			set
			{
				// Same lazy creation written with ??: an existing rule is kept, otherwise a new
				// one is stored before the value is put on it.
				StyleRule rule = _rule ?? new StyleRule();
				_rule = rule;
				rule.Border = value;
			}
		}

		public IReadOnlyList<RangeEntry> Borders
		{
			// Borders hands back the list object exactly as it was assigned; this class neither
			// copies nor wraps it.
			get { return _rule?.Borders; }
			set
			{
				StyleRule rule = _rule ?? new StyleRule();
				_rule = rule;
				rule.Borders = value;
			}
		}

		/// <summary>
		/// Unlike the other parts, the flags part is also exposed whole through Flags. Assigning
		/// Flags replaces the object behind FillColor, PatternColor, IsEnabled and IsHidden, and
		/// reading Flags returns that same shared instance.
		/// </summary>
		private StyleFlags _flags;
		public StyleFlags Flags
		{
			get { return _flags; }
			set { _flags = value; }
		}

		public string FillColor
		{
			get { return _flags?.FillColor; }
			set
			{
				if (_flags == null)
				{
					_flags = new StyleFlags();
				}
				_flags.FillColor = value;
			}
		}

		public string PatternColor
		{
			get { return _flags?.PatternColor; }
			set
			{
				if (_flags == null)
				{
					_flags = new StyleFlags();
				}
				_flags.PatternColor = value;
			}
		}

		public bool? IsEnabled
		{
			get { return _flags?.IsEnabled; }
			set
			{
				if (_flags == null)
				{
					_flags = new StyleFlags();
				}
				_flags.IsEnabled = value;
			}
		}

		public bool? IsHidden
		{
			get { return _flags?.IsHidden; }
			set
			{
				if (_flags == null)
				{
					_flags = new StyleFlags();
				}
				_flags.IsHidden = value;
			}
		}

		public override bool Equals(object obj)
		{
			// Compares the private parts rather than the public properties, so an absent part and
			// a present part whose values are all null count as different.
			return obj is CombinedStyle other &&
				   EqualityComparer<CellStyleData>.Default.Equals(_cellStyle, other._cellStyle) &&
				   EqualityComparer<StyleEntry2>.Default.Equals(_alignmentData, other._alignmentData) &&
				   EqualityComparer<StyleRule>.Default.Equals(_rule, other._rule) &&
				   EqualityComparer<StyleFlags>.Default.Equals(_flags, other._flags);
		}

		public override int GetHashCode()
		{
			// Same multiply-and-add combine over the four parts; an absent part contributes 0, and
			// because the parts are mutable, changing a value inside one changes this hash.
			int hashCode = -1451561983;
			hashCode = hashCode * -1521134295 + EqualityComparer<CellStyleData>.Default.GetHashCode(_cellStyle);
			hashCode = hashCode * -1521134295 + EqualityComparer<StyleEntry2>.Default.GetHashCode(_alignmentData);
			hashCode = hashCode * -1521134295 + EqualityComparer<StyleRule>.Default.GetHashCode(_rule);
			hashCode = hashCode * -1521134295 + EqualityComparer<StyleFlags>.Default.GetHashCode(_flags);
			return hashCode;
		}
	}
}
