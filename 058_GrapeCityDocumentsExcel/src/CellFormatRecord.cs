/*
 * Carries the attributes of one cell format in a PropertyBag. These are integer fields named as
 * ids (FillId, FontId, PartialFontId, BorderId, NumberFormatId, XfId, AlignmentId), two alignment
 * enums, many boolean flags, and further int and double settings. Each attribute has a static
 * PropertyKey created in the static constructor, which runs before any instance exists, so each
 * accessor passes its key straight to GetTypedValue or SetValue. The class holds no fields, so
 * every read goes to the bag, and every write boxes the value and passes it to SetValue. Several
 * accessors use keys whose names differ from the property name, so the key decides where a value
 * lives.
 */
namespace GrapeCity.Documents.Excel
{
    internal class CellFormatRecord : PropertyBag
    {
        /// <summary>
        /// Forty-one keys follow, one for each accessor. All are assigned in the static
        /// constructor, and being readonly, none can be reassigned afterwards.
        /// </summary>
        public static readonly PropertyKey FillIdProperty;
        public static readonly PropertyKey FontIdProperty;
        public static readonly PropertyKey PartialFontIdProperty;
        /// <summary>
        /// HalignProperty and ValignProperty back the HorizontalAlignment and VerticalAlignment
        /// properties; the name strings passed when they are created are Halign and Valign.
        /// </summary>
        public static readonly PropertyKey HalignProperty;
        public static readonly PropertyKey ValignProperty;
        public static readonly PropertyKey BorderIdProperty;
        public static readonly PropertyKey LockedProperty;
        public static readonly PropertyKey WordWrapProperty;
        public static readonly PropertyKey ShowEllipsisProperty;
        public static readonly PropertyKey ShowTipProperty;
        public static readonly PropertyKey ShrinkToFitProperty;
        public static readonly PropertyKey TabStopProperty;
        public static readonly PropertyKey QuotePrefixProperty;
        public static readonly PropertyKey IsVerticalTextProperty;
        public static readonly PropertyKey ApplyFontProperty;
        public static readonly PropertyKey ApplyFillProperty;
        public static readonly PropertyKey ApplyAlignmentProperty;
        public static readonly PropertyKey ApplyBorderProperty;
        public static readonly PropertyKey ApplyProtectionProperty;
        public static readonly PropertyKey ApplyNumberFormatProperty;
        public static readonly PropertyKey TextIndentProperty;
        public static readonly PropertyKey ImeModeProperty;
        public static readonly PropertyKey OpacityProperty;
        public static readonly PropertyKey BackgroundImageLayoutProperty;
        public static readonly PropertyKey TextOrientationProperty;
        public static readonly PropertyKey BackgroundImageProperty;
        public static readonly PropertyKey StyleNameProperty;
        public static readonly PropertyKey WatermarkProperty;
        public static readonly PropertyKey CellPaddingProperty;
        public static readonly PropertyKey TextBaselineProperty;
        public static readonly PropertyKey LabelOptionsProperty;
        public static readonly PropertyKey CellTypeProperty;
        public static readonly PropertyKey CellButtonsProperty;
        public static readonly PropertyKey DropDownsProperty;
        public static readonly PropertyKey NumberFormatIdProperty;
        public static readonly PropertyKey SheetIdProperty;
        public static readonly PropertyKey DecorationProperty;
        public static readonly PropertyKey MaskProperty;
        public static readonly PropertyKey XfIdProperty;
        public static readonly PropertyKey AlignmentIdProperty;
        public static readonly PropertyKey HiddenProperty;

        /// <summary>
        /// FillId, FontId and PartialFontId use three separate keys, each created with -1, so
        /// writing FontId leaves PartialFontId untouched.
        /// </summary>
        public int FillId
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.FillIdProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.FillIdProperty, (object) value);
            }
        }

        public int FontId
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.FontIdProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.FontIdProperty, (object) value);
            }
        }

        public int PartialFontId
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.PartialFontIdProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.PartialFontIdProperty, (object) value);
            }
        }

        /// <summary>
        /// Typed as the AutoIo.Styles HorizontalAlignment2 enum; its key is created with
        /// HorizontalAlignment2.Left.
        /// </summary>
        public GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2 HorizontalAlignment
        {
            get
            {
                return this.GetTypedValue<GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2>(CellFormatRecord.HalignProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.HalignProperty, (object) value);
            }
        }

        /// <summary>
        /// This key is created with VerticalAlignment2.Top, while FontRecord's VerticalAlignment
        /// key is created with VerticalAlignment2.Bottom. They are separate key objects, so the two
        /// records never share this value.
        /// </summary>
        public GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2 VerticalAlignment
        {
            get
            {
                return this.GetTypedValue<GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>(CellFormatRecord.ValignProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ValignProperty, (object) value);
            }
        }

        /// <summary>
        /// BorderId is an int like the other id-named fields, and its key is created with -1.
        /// </summary>
        public int BorderId
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.BorderIdProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.BorderIdProperty, (object) value);
            }
        }

        /// <summary>
        /// Entries is stored under LockedProperty, whose name string is Locked, so anything that
        /// reads LockedProperty from the bag sees what was written through Entries.
        /// </summary>
        public bool Entries
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.LockedProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.LockedProperty, (object) value);
            }
        }

        /// <summary>
        /// HasEntries is stored under WordWrapProperty, whose name string is WordWrap.
        /// </summary>
        public bool HasEntries
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.WordWrapProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.WordWrapProperty, (object) value);
            }
        }

        /// <summary>
        /// On a CellFormatRecord reference, IsSealed is this bool accessor over
        /// ShowEllipsisProperty. The IsSealed that the fill records set in their constructors is
        /// reached through StyleRecordBase, not through this class.
        /// </summary>
        public bool IsSealed
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.ShowEllipsisProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ShowEllipsisProperty, (object) value);
            }
        }

        /// <summary>
        /// Json is stored under ShowTipProperty, whose name string is ShowTip. NumberFormatRecord's
        /// JsonProperty is a separate key object and holds none of this value.
        /// </summary>
        public bool Json
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.ShowTipProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ShowTipProperty, (object) value);
            }
        }

        /// <summary>
        /// ShrinkToFit, TabStop, QuotePrefix and IsVerticalText each use the key of the same name,
        /// and all four keys are created with false.
        /// </summary>
        public bool ShrinkToFit
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.ShrinkToFitProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ShrinkToFitProperty, (object) value);
            }
        }

        public bool TabStop
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.TabStopProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.TabStopProperty, (object) value);
            }
        }

        public bool QuotePrefix
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.QuotePrefixProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.QuotePrefixProperty, (object) value);
            }
        }

        public bool IsVerticalText
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.IsVerticalTextProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.IsVerticalTextProperty, (object) value);
            }
        }

        /// <summary>
        /// Each of the six Apply flags has its own key created with false. This class does not tie
        /// a flag to the FontId, FillId, BorderId, NumberFormatId or alignment values it is named
        /// after; each flag is read and written on its own.
        /// </summary>
        public bool ApplyFont
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.ApplyFontProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ApplyFontProperty, (object) value);
            }
        }

        public bool ApplyFill
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.ApplyFillProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ApplyFillProperty, (object) value);
            }
        }

        public bool ApplyAlignment
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.ApplyAlignmentProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ApplyAlignmentProperty, (object) value);
            }
        }

        public bool ApplyBorder
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.ApplyBorderProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ApplyBorderProperty, (object) value);
            }
        }

        public bool ApplyProtection
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.ApplyProtectionProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ApplyProtectionProperty, (object) value);
            }
        }

        public bool ApplyNumberFormat
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.ApplyNumberFormatProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ApplyNumberFormatProperty, (object) value);
            }
        }

        /// <summary>
        /// TextIndent, ImeMode and the other plain int settings below have keys created with -1,
        /// and nothing in this class checks a range before a value is stored.
        /// </summary>
        public int TextIndent
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.TextIndentProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.TextIndentProperty, (object) value);
            }
        }

        public int ImeMode
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.ImeModeProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.ImeModeProperty, (object) value);
            }
        }

        /// <summary>
        /// Opacity and TextOrientation are the only double-typed attributes in this record.
        /// </summary>
        public double Opacity
        {
            get
            {
                return this.GetTypedValue<double>(CellFormatRecord.OpacityProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.OpacityProperty, (object) value);
            }
        }

        public int BackgroundImageLayout
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.BackgroundImageLayoutProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.BackgroundImageLayoutProperty, (object) value);
            }
        }

        /// <summary>
        /// TextOrientation is a double like Opacity; the setter passes the value to SetValue
        /// unchanged, with no rounding or range check.
        /// </summary>
        public double TextOrientation
        {
            get
            {
                return this.GetTypedValue<double>(CellFormatRecord.TextOrientationProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.TextOrientationProperty, (object) value);
            }
        }

        /// <summary>
        /// BackgroundImage, StyleName and Watermark are typed int here, so the record holds only a
        /// number for each of them.
        /// </summary>
        public int BackgroundImage
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.BackgroundImageProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.BackgroundImageProperty, (object) value);
            }
        }

        public int StyleName
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.StyleNameProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.StyleNameProperty, (object) value);
            }
        }

        public int Watermark
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.WatermarkProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.WatermarkProperty, (object) value);
            }
        }

        /// <summary>
        /// CellPadding, TextBaseline, LabelOptions, CellType, CellButtons and DropDowns are ints
        /// with keys created with -1. Each maps to the key of the same name.
        /// </summary>
        public int CellPadding
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.CellPaddingProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.CellPaddingProperty, (object) value);
            }
        }

        public int TextBaseline
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.TextBaselineProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.TextBaselineProperty, (object) value);
            }
        }

        public int LabelOptions
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.LabelOptionsProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.LabelOptionsProperty, (object) value);
            }
        }

        public int CellType
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.CellTypeProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.CellTypeProperty, (object) value);
            }
        }

        public int CellButtons
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.CellButtonsProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.CellButtonsProperty, (object) value);
            }
        }

        public int DropDowns
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.DropDownsProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.DropDownsProperty, (object) value);
            }
        }

        /// <summary>
        /// NumberFormatId is an int field in this record, separate from the keys that
        /// NumberFormatRecord declares for itself.
        /// </summary>
        public int NumberFormatId
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.NumberFormatIdProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.NumberFormatIdProperty, (object) value);
            }
        }

        /// <summary>
        /// SheetId's key is created with 0 rather than -1; the note on the static constructor's
        /// SheetId line lists the other keys that differ.
        /// </summary>
        public int SheetId
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.SheetIdProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.SheetIdProperty, (object) value);
            }
        }

        public int Decoration
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.DecorationProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.DecorationProperty, (object) value);
            }
        }

        /// <summary>
        /// Mask's key is created with 2. Like Decoration, the class reads and writes it as a plain
        /// int.
        /// </summary>
        public int Mask
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.MaskProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.MaskProperty, (object) value);
            }
        }

        /// <summary>
        /// Hidden is a bool under HiddenProperty, created with false, even though it is declared
        /// after the int settings here.
        /// </summary>
        public bool Hidden
        {
            get
            {
                return this.GetTypedValue<bool>(CellFormatRecord.HiddenProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.HiddenProperty, (object) value);
            }
        }

        /// <summary>
        /// XfId and AlignmentId are the last two id-named ints, and both keys are created with -1.
        /// </summary>
        public int XfId
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.XfIdProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.XfIdProperty, (object) value);
            }
        }

        public int AlignmentId
        {
            get
            {
                return this.GetTypedValue<int>(CellFormatRecord.AlignmentIdProperty);
            }
            set
            {
                this.SetValue(CellFormatRecord.AlignmentIdProperty, (object) value);
            }
        }

        /// <summary>
        /// Runs once, before the first use of CellFormatRecord, and creates all forty-one keys in
        /// the order shown. Each call passes a name string, a value, the value type and
        /// typeof(CellFormatRecord).
        /// </summary>
        static CellFormatRecord()
        {
            // The key name strings match the field names without the Property suffix, for example
            // Halign, Locked, WordWrap and ShowTip. That is why they differ from some accessor
            // names.
            CellFormatRecord.FillIdProperty = PropertyKey.Create("FillId", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.FontIdProperty = PropertyKey.Create("FontId", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.PartialFontIdProperty = PropertyKey.Create("PartialFontId", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.HalignProperty = PropertyKey.Create("Halign", GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Left, typeof (GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2), typeof (CellFormatRecord));
            CellFormatRecord.ValignProperty = PropertyKey.Create("Valign", GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2.Top, typeof (GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2), typeof (CellFormatRecord));
            CellFormatRecord.BorderIdProperty = PropertyKey.Create("BorderId", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.LockedProperty = PropertyKey.Create("Locked", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.WordWrapProperty = PropertyKey.Create("WordWrap", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.ShowEllipsisProperty = PropertyKey.Create("ShowEllipsis", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.ShowTipProperty = PropertyKey.Create("ShowTip", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.ShrinkToFitProperty = PropertyKey.Create("ShrinkToFit", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.TabStopProperty = PropertyKey.Create("TabStop", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.QuotePrefixProperty = PropertyKey.Create("QuotePrefix", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.IsVerticalTextProperty = PropertyKey.Create("IsVerticalText", (object) false, typeof (bool), typeof (CellFormatRecord));
            // HiddenProperty is created here, between the IsVerticalText and ApplyFont keys, even
            // though its accessor is declared near the end of the class.
            CellFormatRecord.HiddenProperty = PropertyKey.Create("Hidden", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.ApplyFontProperty = PropertyKey.Create("ApplyFont", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.ApplyFillProperty = PropertyKey.Create("ApplyFill", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.ApplyAlignmentProperty = PropertyKey.Create("ApplyAlignment", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.ApplyBorderProperty = PropertyKey.Create("ApplyBorder", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.ApplyProtectionProperty = PropertyKey.Create("ApplyProtection", (object) false, typeof (bool), typeof (CellFormatRecord));
            CellFormatRecord.ApplyNumberFormatProperty = PropertyKey.Create("ApplyNumberFormat", (object) false, typeof (bool), typeof (CellFormatRecord));
            // Only two keys in this block are typed double, Opacity and TextOrientation. All the
            // others between here and DropDowns are typed int.
            CellFormatRecord.TextIndentProperty = PropertyKey.Create("TextIndent", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.ImeModeProperty = PropertyKey.Create("ImeMode", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.OpacityProperty = PropertyKey.Create("Opacity", (object) -1, typeof (double), typeof (CellFormatRecord));
            CellFormatRecord.BackgroundImageLayoutProperty = PropertyKey.Create("BackgroundImageLayout", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.TextOrientationProperty = PropertyKey.Create("TextOrientation", (object) -1, typeof (double), typeof (CellFormatRecord));
            CellFormatRecord.BackgroundImageProperty = PropertyKey.Create("BackgroundImage", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.StyleNameProperty = PropertyKey.Create("StyleName", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.WatermarkProperty = PropertyKey.Create("Watermark", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.CellPaddingProperty = PropertyKey.Create("CellPadding", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.TextBaselineProperty = PropertyKey.Create("TextBaseline", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.LabelOptionsProperty = PropertyKey.Create("LabelOptions", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.CellTypeProperty = PropertyKey.Create("CellType", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.CellButtonsProperty = PropertyKey.Create("CellButtons", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.DropDownsProperty = PropertyKey.Create("DropDowns", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.NumberFormatIdProperty = PropertyKey.Create("NumberFormatId", (object) -1, typeof (int), typeof (CellFormatRecord));
            // SheetId, Decoration and Mask are the only int-typed keys not created with -1; they
            // receive 0, 1 and 2. Any code that compares these three against -1 has to account for
            // that.
            CellFormatRecord.SheetIdProperty = PropertyKey.Create("SheetId", (object) 0, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.DecorationProperty = PropertyKey.Create("Decoration", (object) 1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.MaskProperty = PropertyKey.Create("Mask", (object) 2, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.XfIdProperty = PropertyKey.Create("XfId", (object) -1, typeof (int), typeof (CellFormatRecord));
            CellFormatRecord.AlignmentIdProperty = PropertyKey.Create("AlignmentId", (object) -1, typeof (int), typeof (CellFormatRecord));
        }
    }
}
