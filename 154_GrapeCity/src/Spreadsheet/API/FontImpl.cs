/*
 * Gives read and write access to font formatting for a single worksheet range, a set of ranges, a
 * named style or a differential format. Getters refresh a cached Font from the workbook style
 * storage and read from it. Setters build a Font holding only the change and pass it to
 * ApplyChanged. ApplyChanged gives that Font to the nested FontModifier, which merges the flagged
 * fields into each target's style data and interns the result. Afterwards the object is marked
 * dirty and the UI is notified. When the workbook's RichText compatible feature is off, the same
 * font is also pushed into the character runs of affected string cells.
 */
using GrapeCity.Spreadsheet.UI;
using System;

using System.Runtime.Versioning;

namespace GrapeCity.Spreadsheet.API
{
	internal class FontImpl : CacheableRangeStyleImpl, IFont
	{
		/// <summary>
		/// Sign bit of the attribute mask. When it is set on the modifier's font, Modify points the
		/// style at font id 0 instead of merging individual fields.
		/// </summary>
		const FontAttributes NormalFontAttribute = (FontAttributes)int.MinValue;
		/// <summary>
		/// Marks _fontSize as a step direction (+1 or -1) rather than an absolute size.
		/// IncreaseSize sets it and Modify reads it.
		/// </summary>
		const FontAttributes SizeIncrementAttribute = (FontAttributes)0x10000000;

		/// <summary>
		/// Snapshot filled by UpdateLocalData. Every getter calls UpdateStyles before reading it.
		/// </summary>
		Font _cachedFontData;
		/// <summary>
		/// Reused for every write. Its _fontData is overwritten before each Apply call.
		/// </summary>
		FontModifier _fontModifier;

		public FontImpl(Range worksheetRange)
			: base(worksheetRange)
		{
			_fontModifier = new FontModifier(_worksheetStyleStorage);
		}

		public FontImpl(MultiRange multiRange)
			: base(multiRange)
		{
			_fontModifier = new FontModifier(_worksheetStyleStorage);
		}

		public FontImpl(WorkbookStyleStorage workbookStyleStorage)
			: base(workbookStyleStorage)
		{
			// Workbook-level styles never use the extended dxf storage, so false is passed here.
			_fontModifier = new FontModifier(workbookStyleStorage, false);
		}

		public FontImpl(WorkbookStyleStorage workbookStyleStorage, IDxf differentialFormat, bool immutable, bool isExtendDxfStorage)
			: base(workbookStyleStorage, differentialFormat, immutable, isExtendDxfStorage)
		{
			_fontModifier = new FontModifier(workbookStyleStorage, isExtendDxfStorage);
		}

		/// <summary>
		/// A named style id or font id of int.MinValue means nothing is set, and the cache falls
		/// back to an empty font. Font id 0 resolves to the normal style's font rather than an
		/// entry in the font table.
		/// </summary>
		protected override void UpdateLocalData()
		{
			if (_namedStyleDataId != int.MinValue)
			{
				WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
				int fontID = _styleData._fontID;
				if (fontID != int.MinValue)
				{
					_cachedFontData = (fontID == 0) ? workbookStyleStorage._normalStyleFormat.Font : workbookStyleStorage._fonts.Get(fontID);
				}
				else
				{
					_cachedFontData = Font.EmptyInternal;
				}
			}
			else
			{
				_cachedFontData = Font.EmptyInternal;
			}
		}

		/// <summary>
		/// Lets internal callers refresh the cache without reading a property.
		/// </summary>
		internal void ForceUpdateStyles()
		{
			UpdateStyles();
		}

		bool IFont.Bold
		{
			get
			{
				UpdateStyles();
				return _cachedFontData.Bold;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				fd.Bold = value;
				ApplyChanged(ref fd, ActionCategory.Layout);
			}

		}
		public Color Color
		{
			get
			{
				UpdateStyles();
				// A color type of 0xFF counts as unset and is reported as the automatic color.
				return (_cachedFontData._color._colorType != (ColorType)0xFF) ? _cachedFontData._color : Color.AutoInternal;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				fd._color = value;
				fd._attributes = FontAttributes.Color;
				ApplyChanged(ref fd, ActionCategory.StyleFormat);
			}
		}

		/// <summary>
		/// Indexed colors are stored with an offset of 8, so a stored index of 10 reads as 2, while
		/// stored indexes below 8 are returned unchanged. -4105 means automatic and -4142 covers
		/// every other color type.
		/// </summary>
		int IFont.ColorIndex
		{
			get
			{
				Color color = Color;
				if (color._colorType == ColorType.Index)
				{
					return (color._index >= 8) ? (int)(color._index - 8) : (int)color._index;
				}
				if (color._colorType == Color.AutoInternal._colorType)
				{
					return -4105;
				}
				return -4142;
			}
			set
			{
				// -4142 clears the color and -4105 selects automatic. Values 0 to 55 become stored
				// indexes 8 to 63, for example 3 becomes 11. Any other value is ignored without
				// error.
				if (value == -4142)
				{
					this.Color = Color.EmptyInternal;
				}
				else if (value == -4105)
				{
					this.Color = Color.AutoInternal;
				}
				else if (value >= 0 && value < 56)
				{
					this.Color = Color.FromIndexedColorInternal((uint)(value + 8), 0);
				}
			}
		}

		FontStyle IFont.FontStyle
		{
			get
			{
				UpdateStyles();
				return _cachedFontData.Style;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				fd.Style = value;
				ApplyChanged(ref fd, ActionCategory.Layout);
			}
		}

		bool IFont.Italic
		{
			get
			{
				UpdateStyles();
				return _cachedFontData.Italic;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				fd.Italic = value;
				ApplyChanged(ref fd, ActionCategory.Layout);
			}
		}

		string IFont.Name
		{
			get
			{
				UpdateStyles();
				return _cachedFontData._fontName;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				fd.Name = value;
				ApplyChanged(ref fd, ActionCategory.Layout);
			}
		}

		public double Size
		{
			get
			{
				UpdateStyles();
				return _cachedFontData._fontSize;
			}
			set
			{
				// Sizes outside 1 to 409 points are ignored silently, with no exception.
				if (value >= 1 && value <= 409)
				{
					Font fd = Font.EmptyInternal;
					fd.Size = value;
					ApplyChanged(ref fd, ActionCategory.Layout);
				}
			}
		}

		double IFont.SizeInPixels
		{
			get
			{
				// Converts points to pixels at 96 pixels per inch and 72 points per inch, so 12 pt
				// reads as 16 px. The setter goes through Size, so its 1 to 409 point range check
				// still applies.
				return Size * 96.0 / 72.0;
			}
			set
			{
				Size = value * 72.0 / 96.0;
			}
		}

		bool IFont.Strikethrough
		{
			get
			{
				UpdateStyles();
				return _cachedFontData.Strikethrough;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				fd.Strikethrough = value;
				ApplyChanged(ref fd, ActionCategory.StyleFormat);
			}
		}

		bool IFont.Subscript
		{
			get
			{
				UpdateStyles();
				return _cachedFontData._fontVerticalAlign == VerticalTextAlignment.Subscript;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				// Writing false stores Baseline, which also clears a superscript setting.
				fd.VerticalAlign = (value ? VerticalTextAlignment.Subscript : VerticalTextAlignment.Baseline);
				ApplyChanged(ref fd, ActionCategory.Layout);
			}
		}

		bool IFont.Superscript
		{
			get
			{
				UpdateStyles();
				return _cachedFontData._fontVerticalAlign == VerticalTextAlignment.Superscript;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				// Writing false stores Baseline, which also clears a subscript setting.
				fd.VerticalAlign = (value ? VerticalTextAlignment.Superscript : VerticalTextAlignment.Baseline);
				ApplyChanged(ref fd, ActionCategory.Layout);
			}
		}

		UnderlineStyle IFont.Underline
		{
			get
			{
				UpdateStyles();
				return _cachedFontData._fontUnderline;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				fd.Underline = value;
				ApplyChanged(ref fd, ActionCategory.StyleFormat);
			}
		}

		ThemeFont IFont.ThemeFont
		{
			get
			{
				UpdateStyles();
				return _cachedFontData._themeFont;
			}
			set
			{
				Font fd = Font.EmptyInternal;
				fd.ThemeFont = value;
				ApplyChanged(ref fd, ActionCategory.Layout);
			}
		}
		/// <summary>
		/// Targets are tried in a fixed priority: differential format, then single range, then
		/// multiple ranges, then named style. Immutable instances ignore all writes.
		/// </summary>
		private protected virtual void ApplyChanged(ref Font font, ActionCategory category = ActionCategory.General)
		{
			if (!_immutable)
			{
				FontModifier fontModifier = _fontModifier;
				fontModifier._fontData = font;
				if (_differentialFormat != null)
				{
					fontModifier.Apply(_differentialFormat);
				}
				else if (_worksheetRange != null)
				{
					fontModifier.Apply(Row, Column, Row2, Column2);
					// With RichText off, cell text runs carry their own font and must be updated
					// alongside the cell style.
					if (!_workbookStyleStorage._workbook.CompatibleFeatures.RichText)
					{
						var ws = _worksheetRange._worksheet;
						var rangeRef = _worksheetRange.GetAccessibleRangeRef();
						if (ws.ContainsText(rangeRef.Row, rangeRef.Column, rangeRef.Row2, rangeRef.Column2, true))
						{
							var rows = _worksheetRange.RowCount;
							var cols = _worksheetRange.ColumnCount;

							// A single cell is handled directly through a CharactersImpl covering
							// all of its text.
							if (rows == 1 && cols == 1)
							{
								var chars = new CharactersImpl(_worksheetRange, -1, -1, true);
								chars.Composite(ref font);
							}
							else
							{
								var columnJumper = default(ColumnDataJumper);
								// Otherwise only string blocks of non-empty columns are scanned.
								// Cells whose stored value index is negative get their characters
								// composited.
								for (var colData = columnJumper.Init(ws, rangeRef.Column, rangeRef.Column2, rangeRef.Row, rangeRef.Row2, true, false); colData != null; colData = columnJumper.MoveNextNonEmptyColumn())
								{
									while (columnJumper.MoveNextBlock())
									{
										if (columnJumper.DataType == ColumnData.DataType.String)
										{
											int[] valueArray = columnJumper.GetInt32Array();
											for (int i = columnJumper.ArrayIndex, exclusiveMax = i + columnJumper.Length; i < exclusiveMax; i++)
											{
												var valueIndex = valueArray[i];
												if (valueIndex < 0)
												{
													// The row comes from the block's first row plus the
													// position inside the array block.
													var chars = new CharactersImpl(ws.Cells[columnJumper.RowIndex + (i - columnJumper.ArrayIndex), colData.ColumnIndex], -1, -1, true);
													chars.Composite(ref font);
												}
											}
										}
									}
								}
							}
						}
					}
				}
				else
				{
					var ranges = _worksheetRanges;
					if (ranges != null)
					{
						// For multiple ranges, the characters of each range are composited without
						// the ContainsText check.
						var checkRichText = !_workbookStyleStorage._workbook.CompatibleFeatures.RichText;
						for (int i = 0; i < ranges.Length; i++)
						{
							var r = ranges[i];
							fontModifier.Apply(r.Row, r.Column, r.Row2, r.Column2);
							if (checkRichText)
							{
								((CharactersImpl)r.Characters(-1, -1)).Composite(ref font);
							}
						}
					}
					else
					{
						var namedStyleDataId = _namedStyleDataId;
						// Applying to a named style can widen the notification category beyond the
						// one the caller passed in.
						category |= fontModifier.Apply(namedStyleDataId, true);
					}
				}
				Dirty();
				NotifyStyleUIChanged(category);
			}
		}
		/// <summary>
		/// Only the sign of the size matters: Modify steps up when it is positive and down
		/// otherwise.
		/// </summary>
		internal void IncreaseSize(bool increase)
		{
			Font fd = Font.EmptyInternal;
			fd._fontSize = (increase ? 1 : (-1));
			fd._attributes = SizeIncrementAttribute;
			ApplyChanged(ref fd, ActionCategory.Layout);
		}

		/// <summary>
		/// Replaces the whole font rather than one attribute. Unlike ApplyChanged, it writes
		/// character runs only for a single range. notifyUI set to false skips both Dirty and the
		/// UI notification.
		/// </summary>
		internal void Apply(ref Font font, bool notifyUI)
		{
			if (!_immutable)
			{
				FontModifier fontModifier = _fontModifier;
				// An empty font clears the modifier data and also clears the differential format's
				// own Font.
				if (font.IsEmpty())
				{
					fontModifier._fontData = Font.Empty;
					if (_differentialFormat != null)
					{
						((DifferentialFormat)_differentialFormat).Font = Font.Empty;
					}
				}
				else
				{
					fontModifier._fontData = font;
					// A font equal to the normal style's font is flagged so that Modify maps it to
					// font id 0 instead of interning a duplicate.
					if (font.Equals(ref _workbookStyleStorage._normalStyleFormat._font))
					{
						fontModifier._fontData._attributes |= NormalFontAttribute;
					}
				}
				if (_differentialFormat != null)
				{
					fontModifier.Apply(_differentialFormat);
				}
				else if (_worksheetRange != null)
				{
					fontModifier.Apply(Row, Column, Row2, Column2);
				}
				else
				{
					var ranges = _worksheetRanges;
					if (ranges != null)
					{
						for (int i = 0; i < ranges.Length; i++)
						{
							fontModifier.Apply(ranges[i].Row, ranges[i].Column, ranges[i].Row2, ranges[i].Column2);
						}
					}
					else
					{
						fontModifier.Apply(_namedStyleDataId, true);
					}
				}
				if (_worksheetRange != null && !_workbookStyleStorage._workbook.CompatibleFeatures.RichText)
				{
					var ws = _worksheetRange.Worksheet;
					var columnJumper = default(ColumnDataJumper);
					for (var colData = columnJumper.Init(ws, _worksheetRange.Column, _worksheetRange.Column2, _worksheetRange.Row, _worksheetRange.Row2, false, true); colData != null; colData = columnJumper.MoveNextNonEmptyColumn())
					{
						while (columnJumper.MoveNextBlock())
						{
							if (columnJumper.DataType == ColumnData.DataType.String)
							{
								int[] valueArray = columnJumper.GetInt32Array();
								for (int i = columnJumper.ArrayIndex, exclusiveMax = i + columnJumper.Length; i < exclusiveMax; i++)
								{
									var valueIndex = valueArray[i];
									if (valueIndex < 0)
									{
										// Each such cell gets the font through its own Characters
										// font, which calls back into ApplyFont on that object.
										ws.Range(columnJumper.RowIndex + (i - columnJumper.ArrayIndex), colData.ColumnIndex, true).Characters(-1,-1).Font.ApplyFont(font);
									}
								}
							}
						}
					}
				}
				if (notifyUI)
				{
					Dirty();
					NotifyStyleUIChanged(ActionCategory.Layout);
				}
			}
		}
		void IFont.ApplyFont(Font font)
		{
			Apply(ref font, true);
		}

		/// <summary>
		/// Merges _fontData into a StyleData's font id and Font applyment flag, according to which
		/// attribute bits are set.
		/// </summary>
		internal sealed class FontModifier : StyleModifier
		{
			internal Font _fontData;
			public FontModifier(WorksheetStyleStorage worksheetStyleStorage)
				: base(worksheetStyleStorage)
			{
			}

			public FontModifier(WorkbookStyleStorage workbookStyleStorage, bool isExtendDxfStorage)
				: base(workbookStyleStorage, isExtendDxfStorage)
			{
			}
			/// <summary>
			/// Releases the font referenced by a temporary style so it does not stay in the font
			/// table.
			/// </summary>
			private protected override void CleanTemporaryIntern(int modifiedStyleDataId, ref StyleData cellStyleData)
			{
				ReleaseUnusedFont(ref cellStyleData);
			}
			internal override int Intern(ref StyleData cellStyleData, bool updateApplyment)
			{
				// If Modify reports that the style data became empty, int.MinValue is returned
				// instead of interning. Otherwise the data goes to the cell style storage or,
				// without one, to the dxf storage with a reference count.
				return Modify(ref cellStyleData, updateApplyment, false) ? int.MinValue : ((_styleDataStorage != null) ? _styleDataStorage.Intern(ref cellStyleData, 0L) : _dxfStyleDataStorage.InternWithRefCount(ref cellStyleData, 0));
			}
			bool Modify(ref StyleData cellStyleData, bool updateApplyment, bool isNamedStyle)
			{
				return Modify(_workbookStyleStorage, ref _fontData, ref cellStyleData, updateApplyment, isNamedStyle);
			}

			internal static bool Modify(WorkbookStyleStorage workbookStyleStorage, ref Font _fontData, ref StyleData cellStyleData, bool updateApplyment, bool isNamedStyle)
			{
				// A named style with xf id 0 that has no font applied is left untouched.
				if (isNamedStyle && cellStyleData._xfId == 0 && (cellStyleData._applyment & StyleFormatApplyment.Font) == 0)
				{
					return false;
				}
				FontAttributes attributes = _fontData._attributes;
				// An empty attribute mask resets the font to that of the parent xf and drops the
				// Font applyment flag.
				if (attributes == 0)
				{
					StyleData styleData = workbookStyleStorage._styleDatas._valueLookup[cellStyleData._xfId];
					cellStyleData._fontID = styleData._fontID;
					if (updateApplyment)
					{
						cellStyleData._applyment &= (~StyleFormatApplyment.Font);
					}
					return false;
				}
				if ((attributes & NormalFontAttribute) != 0)
				{
					cellStyleData._fontID = 0;
					if (updateApplyment)
					{
						cellStyleData._applyment &= (~StyleFormatApplyment.Font);
					}
					return false;
				}
				int fontID = cellStyleData._fontID;
				// Starts from the style's current font, or an empty font, and copies only the
				// fields whose attribute bit is set.
				Font font = (fontID != int.MinValue) ? workbookStyleStorage._fonts.Get(fontID) : Font.EmptyInternal;
				if ((attributes & FontAttributes.Bold) != 0)
				{
					font.Bold = _fontData.Bold;
				}
				if ((attributes & FontAttributes.Italic) != 0)
				{
					font.Italic = _fontData.Italic;
				}
				if ((attributes & FontAttributes.Extend) != 0)
				{
					font.Extend = _fontData.Extend;
				}
				if ((attributes & FontAttributes.Condense) != 0)
				{
					font.Condense = _fontData.Condense;
				}
				if ((attributes & FontAttributes.Outline) != 0)
				{
					font.Outline = _fontData.Outline;
				}
				if ((attributes & FontAttributes.Shadow) != 0)
				{
					font.Shadow = _fontData.Shadow;
				}
				if ((attributes & FontAttributes.Strikethrough) != 0)
				{
					font.Strikethrough = _fontData.Strikethrough;
				}
				if ((attributes & FontAttributes.Family) != 0)
				{
					font.Family = _fontData.Family;
				}
				if ((attributes & FontAttributes.ThemeFont) != 0)
				{
					font.ThemeFont = _fontData.ThemeFont;
				}
				if ((attributes & FontAttributes.Underline) != 0)
				{
					font.Underline = _fontData.Underline;
				}
				switch (attributes & (FontAttributes.Size | SizeIncrementAttribute))
				{
				case FontAttributes.Size:
					font._unit = _fontData._unit;
					font.Size = _fontData.Size;
					break;
				case SizeIncrementAttribute:
					{
						// A NaN from the size helper leaves the size unchanged.
						double num = (_fontData.Size > 0.0) ? UIHelper.IncreaseFontSize(font) : UIHelper.DecreaseFontSize(font);
						if (!double.IsNaN(num))
						{
							font.Size = num;
						}
						break;
					}
				}
				if ((attributes & FontAttributes.VerticalAlign) != 0)
				{
					font.VerticalAlign = _fontData.VerticalAlign;
				}
				if ((attributes & FontAttributes.CharSet) != 0)
				{
					font.CharSet = _fontData.CharSet;
				}
				if ((attributes & FontAttributes.Name) != 0)
				{
					font.Name = _fontData.Name;
					// An explicit name overrides any theme font.
					font.ThemeFont = ThemeFont.None;
				}
				if ((attributes & FontAttributes.Color) != 0)
				{
					font.Color = _fontData.Color;
					if (font.IsEmpty())
					{
						cellStyleData._fontID = int.MinValue;
						if (updateApplyment)
						{
							cellStyleData._applyment &= (~StyleFormatApplyment.Font);
						}
					}
				}
				if (updateApplyment)
				{
					// The normal flag survives only when the merged font, with the flag set,
					// equals the workbook's normal named font.
					font._attributes |= NormalFontAttribute;
					if (!font.Equals(ref workbookStyleStorage._normalNamedFont))
					{
						font._attributes &= ~NormalFontAttribute;
					}
				}
				else if (cellStyleData._fontID == 0)
				{
					if (cellStyleData._xfId != 0)
					{
						font._attributes &= ~NormalFontAttribute;
					}
					else
					{
						// Editing the normal font itself, with font id 0 and xf id 0, updates slot
						// 0 of the font table in place instead of interning a new font.
						workbookStyleStorage._fonts.Update(0, font);
						return false;
					}
				}
				else
				{
					font._attributes &= ~NormalFontAttribute;
				}
				// A successful intern stores the new id and marks Font as applied. If interning
				// yields int.MinValue, Font is unmarked and the caller learns whether the style
				// data is now empty.
				if ((cellStyleData._fontID = workbookStyleStorage._fonts.Intern(ref font, 0L)) != int.MinValue)
				{
					if (updateApplyment)
					{
						cellStyleData._applyment |= StyleFormatApplyment.Font;
					}
					return false;
				}
				if (updateApplyment)
				{
					cellStyleData._applyment &= ~StyleFormatApplyment.Font;
				}
				return cellStyleData.IsEmpty();
			}

			internal override void Modify(ref NamedStyleData namedStyleData)
			{
				// A named style that becomes empty is reset. One left without a font falls back to
				// the normal named style's font id without marking Font as applied.
				if (Modify(ref namedStyleData._styleData, false, true))
				{
					namedStyleData.Reset(_workbookStyleStorage);
					return;
				}
				if (namedStyleData._styleData._fontID == int.MinValue)
				{
					namedStyleData._styleData._fontID = _workbookStyleStorage._normalNamedStyleData._fontID;
					namedStyleData._styleData._applyment &= ~StyleFormatApplyment.Font;
				}
			}
		}
	}
}
