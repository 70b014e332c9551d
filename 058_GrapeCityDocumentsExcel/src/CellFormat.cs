/*
 * Holds a cell's formatting as typed entries in a PropertyBag rather than in backing fields. Each
 * public property is a thin wrapper: its getter calls GetTypedValue and its setter calls SetValue,
 * each with one static PropertyKey. The keys are created once in the static constructor, each with
 * a name, an initial value, a value type and CellFormat as owner, so every instance shares the
 * same key objects. Several property names differ from the key they use, so a property reads and
 * writes the key named in its accessor, not a key matching its own name.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.AutoIo.Styles;
using GrapeCity.Documents.Excel.AutoIo.WorksheetStyles;

namespace GrapeCity.Documents.Excel
{
	/// <summary>
	/// Extends PropertyBag, so storage and lookup are done by the base class; this class only
	/// declares keys and typed accessors over them.
	/// </summary>
	internal class CellFormat : PropertyBag
	{
		/// <summary>
		/// Static keys shared by all instances; they are assigned only in the static constructor,
		/// which the runtime runs before any accessor of this class can use them.
		/// </summary>
		public static readonly PropertyKey FontKey;

		public static readonly PropertyKey FillKey;

		public static readonly PropertyKey BorderKey;

		public static readonly PropertyKey NumberFormatKey;

		public static readonly PropertyKey AlignmentKey;

		public static readonly PropertyKey LockedKey;

		public static readonly PropertyKey HiddenKey;

		public static readonly PropertyKey QuotePrefixKey;

		public static readonly PropertyKey CellTypeKey;

		public static readonly PropertyKey ShowEllipsisKey;

		public static readonly PropertyKey ShowTipKey;

		public static readonly PropertyKey TabStopKey;

		public static readonly PropertyKey CellButtonsKey;

		public static readonly PropertyKey DropDownsKey;

		public static readonly PropertyKey WatermarkKey;

		public static readonly PropertyKey CellPaddingKey;

		public static readonly PropertyKey LabelOptionsKey;

		public static readonly PropertyKey DecorationKey;

		public static readonly PropertyKey MaskKey;

		public static readonly PropertyKey BackgroundImageLayoutKey;

		public static readonly PropertyKey BackgroundImageKey;

		public static readonly PropertyKey XfIdKey;

		/// <summary>
		/// Stored in the bag under XfIdKey as an int; it is the only int-valued accessor in the
		/// class.
		/// </summary>
		public int XfId
		{
			get { return GetTypedValue<int>(XfIdKey); }
			set { SetValue(XfIdKey, value); }
		}

		/// <summary>
		/// Font, Fill, Border, NumberFormat and Alignment hold reference-typed style parts whose
		/// keys are created with null.
		/// </summary>
		public HtmlFontInfo Font
		{
			get { return GetTypedValue<HtmlFontInfo>(FontKey); }
			set { SetValue(FontKey, value); }
		}

		public FlaggedPropertyBag Fill
		{
			get { return GetTypedValue<FlaggedPropertyBag>(FillKey); }
			set { SetValue(FillKey, value); }
		}

		public BorderSet Border
		{
			get { return GetTypedValue<BorderSet>(BorderKey); }
			set { SetValue(BorderKey, value); }
		}

		public NumberFormatInfo2 NumberFormat
		{
			get { return GetTypedValue<NumberFormatInfo2>(NumberFormatKey); }
			set { SetValue(NumberFormatKey, value); }
		}

		public CellAlignment Alignment
		{
			get { return GetTypedValue<CellAlignment>(AlignmentKey); }
			set { SetValue(AlignmentKey, value); }
		}

		/// <summary>
		/// Entries reads and writes LockedKey, the key created under the name "Locked" with false;
		/// code that wants the locked flag has to go through this property or LockedKey.
		/// </summary>
		public bool Entries
		{
			get { return GetTypedValue<bool>(LockedKey); }
			set { SetValue(LockedKey, value); }
		}

		/// <summary>
		/// HasEntries is backed by HiddenKey ("Hidden"), a key separate from the one behind
		/// Entries, so setting it leaves Entries unchanged.
		/// </summary>
		public bool HasEntries
		{
			get { return GetTypedValue<bool>(HiddenKey); }
			set { SetValue(HiddenKey, value); }
		}

		/// <summary>
		/// IsSealed stores its value under QuotePrefixKey ("QuotePrefix"), created with false.
		/// </summary>
		public bool IsSealed
		{
			get { return GetTypedValue<bool>(QuotePrefixKey); }
			set { SetValue(QuotePrefixKey, value); }
		}

		/// <summary>
		/// Json returns the ColumnSpec stored under CellTypeKey ("CellType"), a key created with
		/// null.
		/// </summary>
		public GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec Json
		{
			get { return GetTypedValue<GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec>(CellTypeKey); }
			set { SetValue(CellTypeKey, value); }
		}

		public bool ShowEllipsis
		{
			get { return GetTypedValue<bool>(ShowEllipsisKey); }
			set { SetValue(ShowEllipsisKey, value); }
		}

		public bool ShowTip
		{
			get { return GetTypedValue<bool>(ShowTipKey); }
			set { SetValue(ShowTipKey, value); }
		}

		public bool TabStop
		{
			get { return GetTypedValue<bool>(TabStopKey); }
			set { SetValue(TabStopKey, value); }
		}

		public BackgroundImageLayout BackgroundImageLayout
		{
			get { return GetTypedValue<BackgroundImageLayout>(BackgroundImageLayoutKey); }
			set { SetValue(BackgroundImageLayoutKey, value); }
		}

		public ImageSource2 BackgroundImage
		{
			get { return GetTypedValue<ImageSource2>(BackgroundImageKey); }
			set { SetValue(BackgroundImageKey, value); }
		}

		/// <summary>
		/// Watermark and CellPadding are plain strings whose keys are created with null; these
		/// accessors do no parsing or checks on the text.
		/// </summary>
		public string Watermark
		{
			get { return GetTypedValue<string>(WatermarkKey); }
			set { SetValue(WatermarkKey, value); }
		}

		public string CellPadding
		{
			get { return GetTypedValue<string>(CellPaddingKey); }
			set { SetValue(CellPaddingKey, value); }
		}

		public GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect LabelOptions
		{
			get { return GetTypedValue<GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect>(LabelOptionsKey); }
			set { SetValue(LabelOptionsKey, value); }
		}

		/// <summary>
		/// CellButtons and DropDowns share one value type, an IReadOnlyList of CombinedStyle, but
		/// use separate keys, so assigning one list does not change the other.
		/// </summary>
		public IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle> CellButtons
		{
			get { return GetTypedValue<IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle>>(CellButtonsKey); }
			set { SetValue(CellButtonsKey, value); }
		}

		public IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle> DropDowns
		{
			get { return GetTypedValue<IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle>>(DropDownsKey); }
			set { SetValue(DropDownsKey, value); }
		}

		public GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle Decoration
		{
			get { return GetTypedValue<GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle>(DecorationKey); }
			set { SetValue(DecorationKey, value); }
		}

		/// <summary>
		/// Mask is read and written as ExtendedStyle, the same accessor type as Decoration, but
		/// under its own MaskKey.
		/// </summary>
		public GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle Mask
		{
			get { return GetTypedValue<GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle>(MaskKey); }
			set { SetValue(MaskKey, value); }
		}

		/// <summary>
		/// Runs once, before the first use of CellFormat. It creates every key with
		/// PropertyKey.Create, passing the name string, the initial value, the value type and
		/// typeof(CellFormat). Keys are assigned in a different order from their field
		/// declarations.
		/// </summary>
		static CellFormat()
		{
			FontKey = PropertyKey.Create("Font", null, typeof(HtmlFontInfo), typeof(CellFormat));
			FillKey = PropertyKey.Create("Fill", null, typeof(FlaggedPropertyBag), typeof(CellFormat));
			BorderKey = PropertyKey.Create("Border", null, typeof(BorderSet), typeof(CellFormat));
			NumberFormatKey = PropertyKey.Create("NumberFormat", null, typeof(NumberFormatInfo2), typeof(CellFormat));
			AlignmentKey = PropertyKey.Create("Alignment", null, typeof(CellAlignment), typeof(CellFormat));
			// Locked, Hidden and QuotePrefix are created with false, like the later bool keys
			// ShowEllipsis, ShowTip and TabStop.
			LockedKey = PropertyKey.Create("Locked", false, typeof(bool), typeof(CellFormat));
			HiddenKey = PropertyKey.Create("Hidden", false, typeof(bool), typeof(CellFormat));
			QuotePrefixKey = PropertyKey.Create("QuotePrefix", false, typeof(bool), typeof(CellFormat));
			CellTypeKey = PropertyKey.Create("CellType", null, typeof(GrapeCity.Documents.Excel.AutoIo.Styles.ColumnSpec), typeof(CellFormat));
			ShowEllipsisKey = PropertyKey.Create("ShowEllipsis", false, typeof(bool), typeof(CellFormat));
			ShowTipKey = PropertyKey.Create("ShowTip", false, typeof(bool), typeof(CellFormat));
			TabStopKey = PropertyKey.Create("TabStop", false, typeof(bool), typeof(CellFormat));
			CellPaddingKey = PropertyKey.Create("CellPadding", null, typeof(string), typeof(CellFormat));
			LabelOptionsKey = PropertyKey.Create("LabelOptions", null, typeof(GrapeCity.Documents.Excel.AutoIo.WorksheetStyles.NamedEffect), typeof(CellFormat));
			DecorationKey = PropertyKey.Create("Decoration", null, typeof(GrapeCity.Documents.Excel.AutoIo.Styles.ExtendedStyle), typeof(CellFormat));
			MaskKey = PropertyKey.Create("Mask", null, typeof(GrapeCity.Documents.Excel.AutoIo.Styles.StyleFlags), typeof(CellFormat));
			// BackgroundImageLayout is the only enum-valued key here, and it is created with
			// BackgroundImageLayout.None instead of null.
			BackgroundImageLayoutKey = PropertyKey.Create("BackgroundImageLayout", BackgroundImageLayout.None, typeof(BackgroundImageLayout), typeof(CellFormat));
			BackgroundImageKey = PropertyKey.Create("BackgroundImage", null, typeof(ImageSource2), typeof(CellFormat));
			WatermarkKey = PropertyKey.Create("Watermark", null, typeof(string), typeof(CellFormat));
			CellButtonsKey = PropertyKey.Create("CellButtons", null, typeof(IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle>), typeof(CellFormat));
			DropDownsKey = PropertyKey.Create("DropDowns", null, typeof(IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Styles.CombinedStyle>), typeof(CellFormat));
			// XfId is the one int key; it is created with -1, unlike the null, false or None used
			// for every other key.
			XfIdKey = PropertyKey.Create("XfId", -1, typeof(int), typeof(CellFormat));
		}
	}
}
