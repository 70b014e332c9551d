/*
 * Keeps a style table: cell formats and their fonts, fills, borders, number formats and shared
 * strings and objects are split into indexed lists, and records hold integer indices into those
 * lists instead of the values. AddStyle breaks a CellFormat into records, adding each part to its
 * list and keeping the returned index, while GetStyle and ToCellFormat rebuild a CellFormat by
 * following the same indices back. CreateStyleSheet copies the lists into a StyleSheetData, and
 * LoadStyleSheet clears the lists and refills them from one, so loaded records index the reloaded
 * lists. The listMode flag, fixed at construction, picks StyleLists and listFormats in place of
 * StyleSheetData and cellFormats, and keeps names, objects and tags out of the saved and loaded
 * sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GrapeCity.Documents.Excel.AutoIo.Styles;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// 这个类是导入导出的非公开接口，请无视。
	/// </summary>
	class StyleTable
	{
		/// <summary>
		/// Values are indices into namedFormats; GetNamedStyles lists them and GetStyle reaches
		/// them through styleNames.
		/// </summary>
		public Dictionary<string, int> NamedIndices
		{
			get { return namedIndices; }
			set { namedIndices = value; }
		}

		/// <summary>
		/// Color strings from font colors, pattern fills, gradient stops and border lines all live
		/// here by index, so replacing the list through this setter changes what existing records
		/// resolve to.
		/// </summary>
		public IndexedList<string> Names
		{
			get { return names; }
			set { names = value; }
		}

		/// <summary>
		/// Holds cell types, cell buttons, drop-downs, decorations and masks; ToCellFormat reads
		/// each entry back with as, so an entry of another type reads as null.
		/// </summary>
		public IndexedList<object> Values
		{
			get { return objects; }
			set { objects = value; }
		}

		/// <summary>
		/// Holds label option JSON, watermarks, cell padding, background image sources and font
		/// family names, all referenced by index.
		/// </summary>
		public IndexedList<string> Tags
		{
			get { return tags; }
			set { tags = value; }
		}

		/// <summary>
		/// Counts only the list GetStyle reads for non-negative indices; named formats are not
		/// included.
		/// </summary>
		public int Count
		{
			get { return listMode ? listFormats.Count : cellFormats.Count; }
		}

		/// <summary>
		/// Set once by the constructor; it selects listFormats over cellFormats for AddStyle,
		/// GetStyle and Count, and StyleLists over StyleSheetData when saving.
		/// </summary>
		private bool listMode;

		private IndexedList<string> names = new IndexedList<string>();
		private IndexedList<string> tags = new IndexedList<string>();
		private IndexedList<object> objects = new IndexedList<object>();
		/// <summary>
		/// Holds the format codes; each numberFormats entry points into this list through its
		/// Index.
		/// </summary>
		private IndexedList<NumberFormatRecord> numberFormatRecords = new IndexedList<NumberFormatRecord>();
		private IndexedList<string> fontFamilies = new IndexedList<string>();
		private IndexedList<string> fontStyles = new IndexedList<string>();
		private IndexedList<string> fontWeights = new IndexedList<string>();
		private IndexedList<string> fontSizes = new IndexedList<string>();
		private IndexedList<StyleRecordBase> fills = new IndexedList<StyleRecordBase>();
		private IndexedList<HtmlFontStyle> htmlFonts = new IndexedList<HtmlFontStyle>();
		private IndexedList<FontRecord> fonts = new IndexedList<FontRecord>();
		private IndexedList<BorderSideRecord> borderSides = new IndexedList<BorderSideRecord>();
		private IndexedList<BorderRecord> borders = new IndexedList<BorderRecord>();
		/// <summary>
		/// Each entry pairs an index into numberFormatRecords with the IsStandard flag, and a cell
		/// record's NumberFormatId points here.
		/// </summary>
		private IndexedList<StandardStyleRecord> numberFormats = new IndexedList<StandardStyleRecord>();
		private IndexedList<CellFormatRecord> cellFormats = new IndexedList<CellFormatRecord>();
		private IndexedList<CellFormatRecord> listFormats = new IndexedList<CellFormatRecord>();
		/// <summary>
		/// Formats added with named set to true; namedIndices values and XfId values point into
		/// this list.
		/// </summary>
		private IndexedList<CellFormatRecord> namedFormats = new IndexedList<CellFormatRecord>();
		/// <summary>
		/// Names reached through negative style indices in GetStyle, by taking the complement of
		/// the index.
		/// </summary>
		private IndexedList<string> styleNames = new IndexedList<string>();
		private Dictionary<string, int> namedIndices = new Dictionary<string, int>();

		public StyleTable(bool listMode)
		{
			this.listMode = listMode;
		}

		public StyleSheetData CreateStyleSheet()
		{
			StyleSheetData sheet;

			// In list mode names, objects and tags are not written; every other list is written in
			// both modes.
			if (listMode)
			{
				sheet = new StyleLists();
			}
			else
			{
				sheet = new StyleSheetData();
			}

			if (!listMode)
			{
				if (names.Count > 0)
				{
					sheet.Tables = names.Select(name => { return new AutoIo.Styles.TextValue { Text = name }; }).ToList();
				}

				if (objects.Count > 0)
				{
					// LoadStyleSheet reads Images back through StyleConverters.m into the same
					// objects list, so positions stay aligned with CellType and the other object
					// indices.
					sheet.Images = objects.Select(item => { return StyleConverters.n(item); }).ToList();
				}

				if (tags.Count > 0)
				{
					sheet.Comments = tags.ToList();
				}
			}

			if (numberFormatRecords.Count > 0)
			{
				// The sheet properties do not carry the field names: for example fontFamilies goes
				// to CellStyleNames and fontStyles to FontNames, and LoadStyleSheet reads each
				// property back into the same field, so the two methods must be changed together.
				sheet.Extensions = numberFormatRecords.Select(record => { return StyleConverters.l(record); }).ToList();
			}

			if (fontFamilies.Count > 0)
			{
				sheet.CellStyleNames = fontFamilies.ToList();
			}

			if (fontStyles.Count > 0)
			{
				sheet.FontNames = fontStyles.ToList();
			}

			if (fontWeights.Count > 0)
			{
				sheet.FillNames = fontWeights.ToList();
			}

			if (fontSizes.Count > 0)
			{
				sheet.BorderNames = fontSizes.ToList();
			}

			if (htmlFonts.Count > 0)
			{
				sheet.Colors = htmlFonts.Select(font => { return StyleConverters.j(font); }).ToList();
			}

			if (fonts.Count > 0)
			{
				sheet.Fills = fonts.Select(font => { return StyleConverters.h(font); }).ToList();
			}

			if (fills.Count > 0)
			{
				sheet.Alignments = fills.Select(fill => { return StyleConverters.f(fill); }).ToList();
			}

			if (borders.Count > 0)
			{
				sheet.Protections = borders.Select(border => { return StyleConverters.b(border); }).ToList();
			}

			if (borders.Count > 0)
			{
				sheet.Borders = borderSides.Select(side => { return StyleConverters.c(side); }).ToList();
			}

			// Standard entries put their number-format index into Columns and the others into
			// Rows. LoadStyleSheet reads Columns back with IsStandard set to true and Rows without
			// it.
			if (numberFormats.Count > 0)
			{
				var settings = new List<GridSettings>();

				foreach (var format in numberFormats)
				{
					var setting = new GridSettings();

					if (format.IsStandard)
					{
						setting.Columns = format.Index;
					}
					else
					{
						setting.Rows = format.Index;
					}

					settings.Add(setting);
				}

				sheet.Fonts = settings;
			}

			if (cellFormats.Count > 0)
			{
				// LoadStyleSheet reads all three format lists back through StyleConverters.o.
				sheet.CellXfs = cellFormats.Select(record => { return StyleConverters.p(record); }).ToList();
			}

			if (listFormats.Count > 0)
			{
				sheet.CellStyleXfs = listFormats.Select(record => { return StyleConverters.p(record); }).ToList();
			}

			if (namedFormats.Count > 0)
			{
				sheet.DifferentialFormats = namedFormats.Select(record => { return StyleConverters.p(record); }).ToList();
			}

			// The dictionary is copied, so later changes to namedIndices do not show in the sheet.
			sheet.IndexByKey = new Dictionary<string, int>(namedIndices);

			// styleNames is saved under Tags, while the tags field is saved under Comments.
			if (styleNames.Count > 0)
			{
				sheet.Tags = styleNames.ToList();
			}

			return sheet;
		}

		/// <summary>
		/// Builds a new list on each call, wrapping every color string, null ones included, in a
		/// TextValue, the same shape CreateStyleSheet writes to Tables.
		/// </summary>
		public IReadOnlyList<AutoIo.Styles.TextValue> GetNames()
		{
			return names.Select(name => { return new AutoIo.Styles.TextValue { Text = name }; }).ToList();
		}

		public IReadOnlyList<string> GetTags()
		{
			// ToList returns a copy, so changing the result leaves the table untouched.
			return tags.ToList();
		}

		/// <summary>
		/// Each list is cleared before refilling, so a null property on the sheet leaves that list
		/// empty instead of keeping old entries; in list mode names, objects and tags are left as
		/// they were.
		/// </summary>
		public void LoadStyleSheet(StyleSheetData sheet)
		{
			if (!listMode)
			{
				names.Clear();

				if (sheet.Tables != null)
				{
					foreach (var item in sheet.Tables)
					{
						// A null TextValue becomes a null entry rather than being skipped, so
						// later entries keep their saved positions and the color indices in
						// records still match.
						names.Append(item?.Text);
					}
				}

				objects.Clear();

				if (sheet.Images != null)
				{
					foreach (var item in sheet.Images)
					{
						objects.Append(StyleConverters.m(item));
					}
				}

				// The plain string lists are replaced through SetItems rather than cleared and
				// appended.
				tags.SetItems(sheet.Comments);
			}

			numberFormatRecords.Clear();

			if (sheet.Extensions != null)
			{
				foreach (var item in sheet.Extensions)
				{
					numberFormatRecords.Append(StyleConverters.k(item));
				}
			}

			fontFamilies.SetItems(sheet.CellStyleNames);
			fontStyles.SetItems(sheet.FontNames);
			fontWeights.SetItems(sheet.FillNames);
			fontSizes.SetItems(sheet.BorderNames);

			htmlFonts.Clear();

			if (sheet.Colors != null)
			{
				foreach (var item in sheet.Colors)
				{
					htmlFonts.Append(StyleConverters.i(item));
				}
			}

			fonts.Clear();

			if (sheet.Fills != null)
			{
				foreach (var item in sheet.Fills)
				{
					fonts.Append(StyleConverters.g(item));
				}
			}

			fills.Clear();

			if (sheet.Alignments != null)
			{
				foreach (var item in sheet.Alignments)
				{
					fills.Append(StyleConverters.e(item));
				}
			}

			borderSides.Clear();

			if (sheet.Borders != null)
			{
				foreach (var item in sheet.Borders)
				{
					borderSides.Append(StyleConverters.a(item));
				}
			}

			borders.Clear();

			if (sheet.Protections != null)
			{
				foreach (var item in sheet.Protections)
				{
					borders.Append(StyleConverters.d(item));
				}
			}

			numberFormats.Clear();

			if (sheet.Fonts != null)
			{
				foreach (var item in sheet.Fonts)
				{
					var format = new StandardStyleRecord();

					// Columns is checked first, so a setting with both values becomes a standard
					// entry; one with neither is still appended with Index left unset, keeping
					// later positions aligned with NumberFormatId values.
					if (item.Columns.HasValue)
					{
						format.Index = item.Columns.Value;
						format.IsStandard = true;
					}
					else if (item.Rows.HasValue)
					{
						format.Index = item.Rows.Value;
					}

					numberFormats.Append(format);
				}
			}

			cellFormats.Clear();

			if (sheet.CellXfs != null)
			{
				foreach (var item in sheet.CellXfs)
				{
					cellFormats.Append(StyleConverters.o(item));
				}
			}

			listFormats.Clear();

			if (sheet.CellStyleXfs != null)
			{
				foreach (var item in sheet.CellStyleXfs)
				{
					listFormats.Append(StyleConverters.o(item));
				}
			}

			namedFormats.Clear();

			if (sheet.DifferentialFormats != null)
			{
				foreach (var item in sheet.DifferentialFormats)
				{
					namedFormats.Append(StyleConverters.o(item));
				}
			}

			styleNames.Clear();

			if (sheet.Tags != null)
			{
				foreach (var item in sheet.Tags)
				{
					styleNames.Append(item);
				}
			}

			// The source is a dictionary, so its keys are distinct and Add meets no duplicate.
			namedIndices.Clear();

			if (sheet.IndexByKey != null)
			{
				foreach (var item in sheet.IndexByKey)
				{
					namedIndices.Add(item.Key, item.Value);
				}
			}
		}

		/// <summary>
		/// Returns each name not starting with __builtIn, its namedFormats index and the rebuilt
		/// format, which is null when the index lies past the end of namedFormats. The sort orders
		/// by index ascending: entries at 3, 0 and 1 come back as 0, 1, 3.
		/// </summary>
		public List<(string, int, CellFormat)> GetNamedStyles()
		{
			var styles = new List<(string, int, CellFormat)>();

			foreach (var entry in namedIndices)
			{
				if (!entry.Key.StartsWith("__builtIn"))
				{
					styles.Add((entry.Key, entry.Value, GetNamedStyleAt(entry.Value)));
				}
			}

			styles.Sort((first, second) => { return first.Item2 - second.Item2; });

			return styles;
		}

		/// <summary>
		/// Copies only the properties whose flag HasValue reports, turning each stored index back
		/// into the value in the list it came from; a null record gives null.
		/// </summary>
		private CellFormat ToCellFormat(CellFormatRecord record)
		{
			if (record == null)
			{
				return null;
			}

			var format = new CellFormat();

			if (record.HasValue(CellFormatRecord.FontIdProperty))
			{
				format.Font = GetFont(record.FontId);
			}

			if (record.HasValue(CellFormatRecord.FillIdProperty))
			{
				format.Fill = GetFill(record.FillId);
			}

			if (record.HasValue(CellFormatRecord.BorderIdProperty))
			{
				format.Border = GetBorder(record.BorderId);
			}

			if (record.HasValue(CellFormatRecord.NumberFormatIdProperty))
			{
				format.NumberFormat = GetNumberFormat(record.NumberFormatId);
			}

			// The alignment is always built but attached only when it has entries, so a record
			// with no alignment flags leaves Alignment unset.
			var alignment = ToAlignment(record);

			if (alignment.HasEntries)
			{
				format.Alignment = alignment;
			}

			// The member pairs do not share names, for example Locked is carried by Entries and
			// Hidden by HasEntries; AddStyle writes the same pairs in the other direction, so both
			// methods must stay matched.
			if (record.HasValue(CellFormatRecord.LockedProperty))
			{
				format.Entries = record.Entries;
			}

			if (record.HasValue(CellFormatRecord.HiddenProperty))
			{
				format.HasEntries = record.Hidden;
			}

			if (record.HasValue(CellFormatRecord.QuotePrefixProperty))
			{
				format.IsSealed = record.QuotePrefix;
			}

			if (record.HasValue(CellFormatRecord.CellTypeProperty))
			{
				// The object is recovered with as, so an entry of another type gives null instead
				// of throwing.
				format.Json = objects.GetItem(record.CellType) as ColumnSpec;
			}

			if (record.HasValue(CellFormatRecord.ShowEllipsisProperty))
			{
				format.ShowEllipsis = record.IsSealed;
			}

			if (record.HasValue(CellFormatRecord.ShowTipProperty))
			{
				format.ShowTip = record.Json;
			}

			if (record.HasValue(CellFormatRecord.TabStopProperty))
			{
				format.TabStop = record.TabStop;
			}

			if (record.HasValue(CellFormatRecord.CellButtonsProperty))
			{
				var item = objects.GetItem(record.CellButtons);

				format.CellButtons = item as IReadOnlyList<CombinedStyle>;
			}

			if (record.HasValue(CellFormatRecord.DropDownsProperty))
			{
				var item = objects.GetItem(record.DropDowns);

				format.DropDowns = item as IReadOnlyList<CombinedStyle>;
			}

			if (record.HasValue(CellFormatRecord.DecorationProperty))
			{
				var item = objects.GetItem(record.Decoration);

				format.Decoration = item as ExtendedStyle;
			}

			if (record.HasValue(CellFormatRecord.MaskProperty))
			{
				var item = objects.GetItem(record.Mask);

				format.Mask = item as ExtendedStyle;
			}

			if (record.HasValue(CellFormatRecord.LabelOptionsProperty))
			{
				var json = tags.GetItem(record.LabelOptions);

				// A missing entry and the text null both leave LabelOptions unset instead of being
				// deserialized.
				if (json != null && json != "null")
				{
					format.LabelOptions = StyleConverter.DeserializeStyles(json);
				}
			}

			if (record.HasValue(CellFormatRecord.WatermarkProperty))
			{
				format.Watermark = tags.GetItem(record.Watermark);
			}

			if (record.HasValue(CellFormatRecord.CellPaddingProperty))
			{
				format.CellPadding = tags.GetItem(record.CellPadding);
			}

			if (record.HasValue(CellFormatRecord.BackgroundImageProperty))
			{
				// Only the source string is kept in tags, so a fresh ImageSource2 is built around
				// it.
				format.BackgroundImage = new ImageSource2();

				format.BackgroundImage.Source = tags.GetItem(record.BackgroundImage);
			}

			if (record.HasValue(CellFormatRecord.BackgroundImageLayoutProperty))
			{
				format.BackgroundImageLayout = (BackgroundImageLayout)record.BackgroundImageLayout;
			}

			// The parent named style is merged after all own values are set; the parent's own XfId
			// is resolved the same way, so a chain of named styles is followed. An XfId past the
			// end of namedFormats skips the merge, but the id itself is still kept.
			if (record.HasValue(CellFormatRecord.XfIdProperty))
			{
				var parent = GetNamedStyleAt(record.XfId);

				if (parent != null)
				{
					format.MergeFrom(parent);
				}

				format.XfId = record.XfId;
			}

			return format;
		}

		/// <summary>
		/// A negative index names a style by complement: ~index turns -1 into 0 and -3 into 2, that
		/// position in styleNames gives a name, and namedIndices gives its namedFormats index; a
		/// name missing from namedIndices gives null. Non-negative indices read listFormats or
		/// cellFormats according to listMode.
		/// </summary>
		public CellFormat GetStyle(int index)
		{
			CellFormatRecord record;

			if (index < 0)
			{
				index = ~index;

				var name = styleNames.GetItem(index);

				if (namedIndices.TryGetValue(name, out var namedIndex))
				{
					return GetNamedStyleAt(namedIndex);
				}

				return null;
			}

			record = null;

			if (listMode)
			{
				record = listFormats.GetItem(index);
			}
			else
			{
				record = cellFormats.GetItem(index);
			}

			return ToCellFormat(record);
		}

		/// <summary>
		/// Each part is added to its own list first and only the returned index goes into the
		/// record, then the record itself is added. Properties absent from format stay unset in the
		/// record, which lets ToCellFormat leave them unset on the way back. Returns an index into
		/// namedFormats when named is true, otherwise into the list GetStyle reads in the same
		/// mode.
		/// </summary>
		public int AddStyle(CellFormat format, bool named = false)
		{
			var record = new CellFormatRecord();

			if (format.HasValue(CellFormat.XfIdKey))
			{
				record.XfId = format.XfId;
			}

			if (format.HasValue(CellFormat.FontKey))
			{
				record.FontId = AddFont(format.Font);
			}

			if (format.HasValue(CellFormat.FillKey))
			{
				record.FillId = AddFill(format.Fill);
			}

			if (format.HasValue(CellFormat.BorderKey))
			{
				record.BorderId = AddBorder(format.Border);
			}

			// The alignment object is dereferenced below, so a flag that is present with a null
			// value is skipped.
			if (format.HasValue(CellFormat.AlignmentKey) && format.Alignment != null)
			{
				var alignment = format.Alignment;

				if (alignment.HasValue(CellAlignment.HalignKey))
				{
					record.HorizontalAlignment = alignment.Halign;
				}

				if (alignment.HasValue(CellAlignment.ValignKey))
				{
					record.VerticalAlignment = alignment.Valign;
				}

				if (alignment.HasValue(CellAlignment.WordWrapKey))
				{
					record.HasEntries = alignment.WordWrap;
				}

				if (alignment.HasValue(CellAlignment.TextIndentKey))
				{
					record.TextIndent = alignment.TextIndent;
				}

				if (alignment.HasValue(CellAlignment.TextOrientationKey))
				{
					// Orientation 255 is stored as the IsVerticalText flag instead of a number:
					// 255 sets IsVerticalText, while 45 sets TextOrientation to 45. ToAlignment
					// maps the flag back to 255.
					if (alignment.TextOrientation == 255)
					{
						record.IsVerticalText = true;
					}
					else
					{
						record.TextOrientation = alignment.TextOrientation;
					}
				}

				if (alignment.HasValue(CellAlignment.ShrinkToFitKey))
				{
					record.ShrinkToFit = alignment.ShrinkToFit;
				}
			}

			if (format.HasValue(CellFormat.NumberFormatKey))
			{
				record.NumberFormatId = AddCellFormat(format.NumberFormat);
			}

			if (format.HasValue(CellFormat.LockedKey))
			{
				record.Entries = format.Entries;
			}

			if (format.HasValue(CellFormat.HiddenKey))
			{
				record.Hidden = format.HasEntries;
			}

			if (format.HasValue(CellFormat.QuotePrefixKey))
			{
				record.QuotePrefix = format.IsSealed;
			}

			if (format.HasValue(CellFormat.CellTypeKey))
			{
				record.CellType = objects.GetOrAddIndex(format.Json);
			}

			if (format.HasValue(CellFormat.ShowEllipsisKey))
			{
				record.IsSealed = format.ShowEllipsis;
			}

			if (format.HasValue(CellFormat.ShowTipKey))
			{
				record.Json = format.ShowTip;
			}

			if (format.HasValue(CellFormat.TabStopKey))
			{
				record.TabStop = format.TabStop;
			}

			if (format.HasValue(CellFormat.CellButtonsKey))
			{
				// A null list is stored as a null object entry; any other list is wrapped in a
				// ReadOnlyValueList before it is added.
				record.CellButtons = objects.GetOrAddIndex(format.CellButtons == null ? null : new ReadOnlyValueList<CombinedStyle>(format.CellButtons));
			}

			if (format.HasValue(CellFormat.DropDownsKey))
			{
				record.DropDowns = objects.GetOrAddIndex(format.DropDowns == null ? null : new ReadOnlyValueList<CombinedStyle>(format.DropDowns));
			}

			if (format.HasValue(CellFormat.DecorationKey))
			{
				record.Decoration = objects.GetOrAddIndex(format.Decoration);
			}

			if (format.HasValue(CellFormat.MaskKey))
			{
				record.Mask = objects.GetOrAddIndex(format.Mask);
			}

			if (format.HasValue(CellFormat.LabelOptionsKey))
			{
				// Label options are kept as JSON text in tags, and ToCellFormat deserializes that
				// text.
				string json = StyleConverter.SerializeStyles(format.LabelOptions, null);

				record.LabelOptions = tags.GetOrAddIndex(json);
			}

			if (format.HasValue(CellFormat.WatermarkKey))
			{
				record.Watermark = tags.GetOrAddIndex(format.Watermark);
			}

			if (format.HasValue(CellFormat.CellPaddingKey))
			{
				record.CellPadding = tags.GetOrAddIndex(format.CellPadding);
			}

			if (format.HasValue(CellFormat.BackgroundImageKey))
			{
				record.BackgroundImage = tags.GetOrAddIndex(format.BackgroundImage?.Source);
			}

			if (format.HasValue(CellFormat.BackgroundImageLayoutKey))
			{
				record.BackgroundImageLayout = (int)format.BackgroundImageLayout;
			}

			// named takes precedence over listMode.
			if (named)
			{
				return namedFormats.GetOrAddIndex(record);
			}

			if (listMode)
			{
				return listFormats.GetOrAddIndex(record);
			}
			else
			{
				return cellFormats.GetOrAddIndex(record);
			}
		}

		/// <summary>
		/// A null font is stored as a null entry, so GetFont gives null for it. Otherwise family,
		/// size, style and weight strings and the HTML font go to their own lists, FamilyName to
		/// tags and color to names, and the record of indices is added to fonts.
		/// </summary>
		private int AddFont(HtmlFontInfo font)
		{
			if (font == null)
			{
				return fonts.GetOrAddIndex(null);
			}

			FontRecord record = new FontRecord();

			if (font.HasValue(HtmlFontInfo.FamilyKey))
			{
				// The family index is carried by IsSealed, size by HasEntries and weight by
				// Entries; GetFont reads the same members, so both sides must change together.
				record.IsSealed = fontFamilies.GetOrAddIndex(font.FamilyVariant);
			}

			if (font.HasValue(HtmlFontInfo.SizeKey))
			{
				record.HasEntries = fontSizes.GetOrAddIndex(font.Size);
			}

			if (font.HasValue(HtmlFontInfo.StyleKey))
			{
				record.FontStyleIndex = fontStyles.GetOrAddIndex(font.Style);
			}

			if (font.HasValue(HtmlFontInfo.WeightKey))
			{
				record.Entries = fontWeights.GetOrAddIndex(font.Weight);
			}

			if (font.HasValue(HtmlFontInfo.VerticalAlignmentKey))
			{
				record.VerticalAlignment = font.VerticalAlignment;
			}

			if (font.HasValue(HtmlFontInfo.TextDecorationKey))
			{
				record.TextDecoration = font.TextDecoration;
			}

			if (font.HasValue(HtmlFontInfo.HtmlFontKey))
			{
				record.HtmlFontIndex = htmlFonts.GetOrAddIndex(font.HtmlFont);
			}

			// FamilyName is tested for null rather than with HasValue; GetFont reads it back only
			// when the record reports ThemeFontIndexProperty.
			if (font.FamilyName != null)
			{
				record.ThemeFontIndex = tags.GetOrAddIndex(font.FamilyName);
			}

			if (font.HasValue(HtmlFontInfo.ColorKey))
			{
				record.ForegroundColorIndex = names.GetOrAddIndex(font.Color);
			}

			return fonts.GetOrAddIndex(record);
		}

		/// <summary>
		/// Only PatternFill and GradientFill are handled, and any other fill type throws
		/// NotSupportedException, as GetFill does for an unknown record type. A null fill is stored
		/// as a null entry.
		/// </summary>
		private int AddFill(FlaggedPropertyBag fill)
		{
			if (fill == null)
			{
				return fills.GetOrAddIndex(null);
			}

			if (fill is PatternFill pattern)
			{
				var record = new PatternFillRecord();

				if (pattern.HasValue(PatternFill.PatternTypeKey))
				{
					record.PatternType = pattern.PatternType;
				}

				if (pattern.HasValue(PatternFill.ForegroundKey))
				{
					record.ForegroundIndex = names.GetOrAddIndex(pattern.Foreground);
				}

				if (pattern.HasValue(PatternFill.BackgroundKey))
				{
					record.BackgroundIndex = names.GetOrAddIndex(pattern.Background);
				}

				return fills.GetOrAddIndex(record);
			}

			if (fill is GradientFill gradient)
			{
				var record = new GradientFillRecord();

				if (gradient.HasValue(GradientFill.StopsKey))
				{
					// Stops are copied one by one in order, each color put into names; GetFill
					// rebuilds them in the same order.
					record.Stops = new ChildList<GradientStop3>();

					foreach (var stop in gradient.Stops)
					{
						var stopRecord = new GradientStop3();

						stopRecord.Position = stop.Position;

						stopRecord.ColorIndex = names.GetOrAddIndex(stop.Color);

						record.Stops.Add(stopRecord);
					}
				}

				if (gradient.HasValue(GradientFill.LeftKey))
				{
					record.Left = gradient.Left;
				}

				if (gradient.HasValue(GradientFill.RightKey))
				{
					record.Right = gradient.Right;
				}

				if (gradient.HasValue(GradientFill.TopKey))
				{
					record.Top = gradient.Top;
				}

				if (gradient.HasValue(GradientFill.BottomKey))
				{
					record.Bottom = gradient.Bottom;
				}

				if (gradient.HasValue(GradientFill.DegreeKey))
				{
					record.Degree = gradient.Degree;
				}

				return fills.GetOrAddIndex(record);
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// Each side present on the set becomes a BorderSideRecord index; the diagonal down line
		/// goes from Entries into HasEntries and the diagonal up line from HasEntries into Entries,
		/// the pairing GetBorder reverses.
		/// </summary>
		private int AddBorder(BorderSet border)
		{
			if (border == null)
			{
				return borders.GetOrAddIndex(null);
			}

			var record = new BorderRecord();

			if (border.HasValue(BorderSet.LeftKey))
			{
				record.Left = AddBorderSide(border.Left);
			}

			if (border.HasValue(BorderSet.RightKey))
			{
				record.Right = AddBorderSide(border.Right);
			}

			if (border.HasValue(BorderSet.TopKey))
			{
				record.Top = AddBorderSide(border.Top);
			}

			if (border.HasValue(BorderSet.BottomKey))
			{
				record.Bottom = AddBorderSide(border.Bottom);
			}

			if (border.HasValue(BorderSet.HorizontalKey))
			{
				record.Horizontal = AddBorderSide(border.Horizontal);
			}

			if (border.HasValue(BorderSet.VerticalKey))
			{
				record.Vertical = AddBorderSide(border.Vertical);
			}

			if (border.HasValue(BorderSet.DiagonalDownKey))
			{
				record.HasEntries = AddBorderSide(border.Entries);
			}

			if (border.HasValue(BorderSet.DiagonalUpKey))
			{
				record.Entries = AddBorderSide(border.HasEntries);
			}

			return borders.GetOrAddIndex(record);
		}

		/// <summary>
		/// line must not be null, since HasValue is called on it directly.
		/// </summary>
		private int AddBorderSide(BorderLine line)
		{
			var record = new BorderSideRecord();

			if (line.HasValue(BorderLine.StyleKey))
			{
				record.Style = line.Style;
			}

			if (line.HasValue(BorderLine.ColorKey))
			{
				record.ColorIndex = names.GetOrAddIndex(line.Color);
			}

			return borderSides.GetOrAddIndex(record);
		}

		/// <summary>
		/// Stores a number format in two steps: the format code goes into numberFormatRecords, then
		/// a StandardStyleRecord holding that index and IsStandard goes into numberFormats, whose
		/// index is returned. A null format is stored as a null entry, which GetNumberFormat turns
		/// back into null.
		/// </summary>
		public int AddCellFormat(NumberFormatInfo2 numberFormat)
		{
			if (numberFormat == null)
			{
				return numberFormats.GetOrAddIndex(null);
			}

			var record = new StandardStyleRecord();

			var formatRecord = new NumberFormatRecord();

			formatRecord.FormatCode = numberFormat.FormatCode;

			record.Index = numberFormatRecords.GetOrAddIndex(formatRecord);

			record.IsStandard = numberFormat.IsStandard;

			return numberFormats.GetOrAddIndex(record);
		}

		/// <summary>
		/// Indices at or past the end of namedFormats give null, so GetNamedStyles and ToCellFormat
		/// cope with names or XfId values beyond the list.
		/// </summary>
		private CellFormat GetNamedStyleAt(int index)
		{
			if (index >= namedFormats.Count)
			{
				return null;
			}

			var record = namedFormats.GetItem(index);

			return ToCellFormat(record);
		}

		/// <summary>
		/// IsVerticalText is applied after TextOrientation, so when both flags are set the result
		/// is 255.
		/// </summary>
		private CellAlignment ToAlignment(CellFormatRecord record)
		{
			var alignment = new CellAlignment();

			if (record.HasValue(CellFormatRecord.HalignProperty))
			{
				alignment.Halign = record.HorizontalAlignment;
			}

			if (record.HasValue(CellFormatRecord.ValignProperty))
			{
				alignment.Valign = record.VerticalAlignment;
			}

			if (record.HasValue(CellFormatRecord.WordWrapProperty))
			{
				alignment.WordWrap = record.HasEntries;
			}

			if (record.HasValue(CellFormatRecord.TextIndentProperty))
			{
				alignment.TextIndent = record.TextIndent;
			}

			if (record.HasValue(CellFormatRecord.ShrinkToFitProperty))
			{
				alignment.ShrinkToFit = record.ShrinkToFit;
			}

			if (record.HasValue(CellFormatRecord.TextOrientationProperty))
			{
				alignment.TextOrientation = record.TextOrientation;
			}

			if (record.HasValue(CellFormatRecord.IsVerticalTextProperty) && record.IsVerticalText)
			{
				alignment.TextOrientation = 255;
			}

			return alignment;
		}

		/// <summary>
		/// Reverses AddFont, reading each flagged index from the list AddFont wrote it to; a null
		/// entry gives null.
		/// </summary>
		private HtmlFontInfo GetFont(int index)
		{
			FontRecord record = fonts.GetItem(index);

			if (record == null)
			{
				return null;
			}

			var font = new HtmlFontInfo();

			if (record.HasValue(FontRecord.FontFamilyIndexProperty))
			{
				font.FamilyVariant = fontFamilies.GetItem(record.IsSealed);
			}

			if (record.HasValue(FontRecord.FontSizeIndexProperty))
			{
				font.Size = fontSizes.GetItem(record.HasEntries);
			}

			if (record.HasValue(FontRecord.FontStyleIndexProperty))
			{
				font.Style = fontStyles.GetItem(record.FontStyleIndex);
			}

			if (record.HasValue(FontRecord.FontWeightIndexProperty))
			{
				font.Weight = fontWeights.GetItem(record.Entries);
			}

			if (record.HasValue(FontRecord.VerticalAlignmentProperty))
			{
				font.VerticalAlignment = record.VerticalAlignment;
			}

			if (record.HasValue(FontRecord.TextDecorationProperty))
			{
				font.TextDecoration = record.TextDecoration;
			}

			if (record.HasValue(FontRecord.HtmlFontIndexProperty))
			{
				font.HtmlFont = htmlFonts.GetItem(record.HtmlFontIndex);
			}

			if (record.HasValue(FontRecord.ThemeFontIndexProperty))
			{
				font.FamilyName = tags.GetItem(record.ThemeFontIndex);
			}

			if (record.HasValue(FontRecord.ForegroundColorIndexProperty))
			{
				font.Color = names.GetItem(record.ForegroundColorIndex);
			}

			return font;
		}

		private FlaggedPropertyBag GetFill(int index)
		{
			var record = fills.GetItem(index);

			if (record == null)
			{
				return null;
			}

			if (record is PatternFillRecord patternRecord)
			{
				var fill = new PatternFill();

				if (patternRecord.HasValue(PatternFillRecord.PatternTypeProperty))
				{
					fill.PatternType = patternRecord.PatternType;
				}

				if (patternRecord.HasValue(PatternFillRecord.ForegroundIndexProperty))
				{
					fill.Foreground = names.GetItem(patternRecord.ForegroundIndex);
				}

				if (patternRecord.HasValue(PatternFillRecord.BackgroundIndexProperty))
				{
					fill.Background = names.GetItem(patternRecord.BackgroundIndex);
				}

				return fill;
			}

			if (record is GradientFillRecord gradientRecord)
			{
				var fill = new GradientFill();

				if (gradientRecord.HasValue(GradientFillRecord.StopsProperty))
				{
					fill.Stops = new ChildList<GradientStop2>();

					foreach (var stopRecord in gradientRecord.Stops)
					{
						var stop = new GradientStop2();

						stop.Position = stopRecord.Position;

						stop.Color = names.GetItem(stopRecord.ColorIndex);

						fill.Stops.Add(stop);
					}
				}

				if (gradientRecord.HasValue(GradientFillRecord.LeftProperty))
				{
					fill.Left = gradientRecord.Left;
				}

				if (gradientRecord.HasValue(GradientFillRecord.RightProperty))
				{
					fill.Right = gradientRecord.Right;
				}

				if (gradientRecord.HasValue(GradientFillRecord.TopProperty))
				{
					fill.Top = gradientRecord.Top;
				}

				if (gradientRecord.HasValue(GradientFillRecord.BottomProperty))
				{
					fill.Bottom = gradientRecord.Bottom;
				}

				if (gradientRecord.HasValue(GradientFillRecord.DegreeProperty))
				{
					fill.Degree = gradientRecord.Degree;
				}

				return fill;
			}

			throw new NotSupportedException();
		}

		/// <summary>
		/// A null entry gives null; otherwise each side flagged in the record is rebuilt with
		/// GetBorderSide.
		/// </summary>
		private BorderSet GetBorder(int index)
		{
			var record = borders.GetItem(index);

			if (record == null)
			{
				return null;
			}

			var border = new BorderSet();

			if (record.HasValue(BorderRecord.LeftProperty))
			{
				border.Left = GetBorderSide(record.Left);
			}

			if (record.HasValue(BorderRecord.RightProperty))
			{
				border.Right = GetBorderSide(record.Right);
			}

			if (record.HasValue(BorderRecord.TopProperty))
			{
				border.Top = GetBorderSide(record.Top);
			}

			if (record.HasValue(BorderRecord.BottomProperty))
			{
				border.Bottom = GetBorderSide(record.Bottom);
			}

			if (record.HasValue(BorderRecord.HorizontalProperty))
			{
				border.Horizontal = GetBorderSide(record.Horizontal);
			}

			if (record.HasValue(BorderRecord.VerticalProperty))
			{
				border.Vertical = GetBorderSide(record.Vertical);
			}

			if (record.HasValue(BorderRecord.DiagonalDownProperty))
			{
				border.Entries = GetBorderSide(record.HasEntries);
			}

			if (record.HasValue(BorderRecord.DiagonalUpProperty))
			{
				border.HasEntries = GetBorderSide(record.Entries);
			}

			return border;
		}

		/// <summary>
		/// The entry at index must be non-null, since HasValue is called on it; AddBorderSide
		/// always stores a new record, so indices it returns meet this.
		/// </summary>
		private BorderLine GetBorderSide(int index)
		{
			var line = new BorderLine();

			var record = borderSides.GetItem(index);

			if (record.HasValue(BorderSideRecord.StyleProperty))
			{
				line.Style = record.Style;
			}

			if (record.HasValue(BorderSideRecord.ColorIndexProperty))
			{
				line.Color = names.GetItem(record.ColorIndex);
			}

			return line;
		}

		/// <summary>
		/// Follows the two levels AddCellFormat built: numberFormats gives a StandardStyleRecord
		/// whose Index points into numberFormatRecords for the format code.
		/// </summary>
		private NumberFormatInfo2 GetNumberFormat(int index)
		{
			var numberFormat = new NumberFormatInfo2();

			var record = numberFormats.GetItem(index);

			// A null entry, stored by AddCellFormat for a null number format, gives null.
			if (record == null)
			{
				return null;
			}

			// FormatCode is taken whenever the entry exists, while IsStandard is copied only when
			// its flag is set.
			numberFormat.FormatCode = numberFormatRecords.GetItem(record.Index).FormatCode;

			if (record.HasValue(StandardStyleRecord.IsStandardProperty))
			{
				numberFormat.IsStandard = record.IsStandard;
			}

			return numberFormat;
		}
	}
}
