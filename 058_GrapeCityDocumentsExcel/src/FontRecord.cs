/*
 * Keeps one font description as seven int indexes plus a VerticalAlignment2 and a TextDecoration
 * value, all held in the PropertyBag under static keys. The static constructor creates the nine
 * keys once. It passes -1 for every int key, VerticalAlignment2.Bottom for the vertical alignment
 * key and TextDecoration.None for the decoration key. Each accessor forwards to GetTypedValue or
 * SetValue with its key, so the values exist only in the bag. Three accessors use keys whose names
 * differ from the property name.
 */
namespace GrapeCity.Documents.Excel
{
    internal class FontRecord : PropertyBag
    {
        public static readonly PropertyKey HtmlFontIndexProperty;
        public static readonly PropertyKey ThemeFontIndexProperty;
        public static readonly PropertyKey ForegroundColorIndexProperty;
        public static readonly PropertyKey VerticalAlignmentProperty;
        public static readonly PropertyKey TextDecorationProperty;
        public static readonly PropertyKey FontStyleIndexProperty;
        public static readonly PropertyKey FontWeightIndexProperty;
        public static readonly PropertyKey FontSizeIndexProperty;
        public static readonly PropertyKey FontFamilyIndexProperty;

        /// <summary>
        /// HtmlFontIndex, ForegroundColorIndex, ThemeFontIndex and FontStyleIndex each map to the
        /// key of the same name, and each key is created with -1.
        /// </summary>
        public int HtmlFontIndex
        {
            get
            {
                return this.GetTypedValue<int>(FontRecord.HtmlFontIndexProperty);
            }
            set
            {
                this.SetValue(FontRecord.HtmlFontIndexProperty, (object) value);
            }
        }

        /// <summary>
        /// Created with VerticalAlignment2.Bottom, while CellFormatRecord's vertical alignment key
        /// uses Top. The two keys are distinct objects, so setting one never affects the other.
        /// </summary>
        public GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2 VerticalAlignment
        {
            get
            {
                return this.GetTypedValue<GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>(FontRecord.VerticalAlignmentProperty);
            }
            set
            {
                this.SetValue(FontRecord.VerticalAlignmentProperty, (object) value);
            }
        }

        /// <summary>
        /// TextDecoration is typed as the AutoIo.Styles enum of the same name, and its key is
        /// created with TextDecoration.None.
        /// </summary>
        public GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration TextDecoration
        {
            get
            {
                return this.GetTypedValue<GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration>(FontRecord.TextDecorationProperty);
            }
            set
            {
                this.SetValue(FontRecord.TextDecorationProperty, (object) value);
            }
        }

        public int ForegroundColorIndex
        {
            get
            {
                return this.GetTypedValue<int>(FontRecord.ForegroundColorIndexProperty);
            }
            set
            {
                this.SetValue(FontRecord.ForegroundColorIndexProperty, (object) value);
            }
        }

        public int ThemeFontIndex
        {
            get
            {
                return this.GetTypedValue<int>(FontRecord.ThemeFontIndexProperty);
            }
            set
            {
                this.SetValue(FontRecord.ThemeFontIndexProperty, (object) value);
            }
        }

        public int FontStyleIndex
        {
            get
            {
                return this.GetTypedValue<int>(FontRecord.FontStyleIndexProperty);
            }
            set
            {
                this.SetValue(FontRecord.FontStyleIndexProperty, (object) value);
            }
        }

        /// <summary>
        /// Entries is backed by FontWeightIndexProperty, so a value written through Entries is the
        /// one found under that key in the bag.
        /// </summary>
        public int Entries
        {
            get
            {
                return this.GetTypedValue<int>(FontRecord.FontWeightIndexProperty);
            }
            set
            {
                this.SetValue(FontRecord.FontWeightIndexProperty, (object) value);
            }
        }

        /// <summary>
        /// HasEntries is an int backed by FontSizeIndexProperty, not a bool.
        /// </summary>
        public int HasEntries
        {
            get
            {
                return this.GetTypedValue<int>(FontRecord.FontSizeIndexProperty);
            }
            set
            {
                this.SetValue(FontRecord.FontSizeIndexProperty, (object) value);
            }
        }

        /// <summary>
        /// Here IsSealed is an int over FontFamilyIndexProperty. It has nothing to do with the
        /// IsSealed that the fill record constructors set, which those classes reach through
        /// StyleRecordBase.
        /// </summary>
        public int IsSealed
        {
            get
            {
                return this.GetTypedValue<int>(FontRecord.FontFamilyIndexProperty);
            }
            set
            {
                this.SetValue(FontRecord.FontFamilyIndexProperty, (object) value);
            }
        }

        /// <summary>
        /// Keys are created in a different order from the property declarations, with
        /// VerticalAlignment and TextDecoration second and third. Each accessor refers to its key
        /// field by name.
        /// </summary>
        static FontRecord()
        {
            FontRecord.HtmlFontIndexProperty = PropertyKey.Create("HtmlFontIndex", (object) -1, typeof (int), typeof (FontRecord));
            FontRecord.VerticalAlignmentProperty = PropertyKey.Create("VerticalAlignment", GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2.Bottom, typeof (GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2), typeof (FontRecord));
            FontRecord.TextDecorationProperty = PropertyKey.Create("TextDecoration", GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration.None, typeof (GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration), typeof (FontRecord));
            FontRecord.ForegroundColorIndexProperty = PropertyKey.Create("ForegroundColorIndex", (object) -1, typeof (int), typeof (FontRecord));
            FontRecord.ThemeFontIndexProperty = PropertyKey.Create("ThemeFontIndex", (object) -1, typeof (int), typeof (FontRecord));
            FontRecord.FontStyleIndexProperty = PropertyKey.Create("FontStyleIndex", (object) -1, typeof (int), typeof (FontRecord));
            FontRecord.FontWeightIndexProperty = PropertyKey.Create("FontWeightIndex", (object) -1, typeof (int), typeof (FontRecord));
            FontRecord.FontSizeIndexProperty = PropertyKey.Create("FontSizeIndex", (object) -1, typeof (int), typeof (FontRecord));
            FontRecord.FontFamilyIndexProperty = PropertyKey.Create("FontFamilyIndex", (object) -1, typeof (int), typeof (FontRecord));
        }
    }
}
