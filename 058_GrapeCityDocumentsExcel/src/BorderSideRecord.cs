/*
 * Describes one border side as an int color index plus a BorderLineStyle2 value, both kept in the
 * PropertyBag under static keys. The static constructor creates those keys with -1 and
 * BorderLineStyle2.Empty before any instance is used.
 */
namespace GrapeCity.Documents.Excel
{
    internal class BorderSideRecord : PropertyBag
    {
        public static readonly PropertyKey ColorIndexProperty;
        public static readonly PropertyKey StyleProperty;

        public int ColorIndex
        {
            get
            {
                return this.GetTypedValue<int>(BorderSideRecord.ColorIndexProperty);
            }
            set
            {
                this.SetValue(BorderSideRecord.ColorIndexProperty, (object) value);
            }
        }

        /// <summary>
        /// Style uses the fully qualified AutoIo.Styles enum, which is the same type its key is
        /// created with in the static constructor, so the typed read and the key declaration agree.
        /// </summary>
        public GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2 Style
        {
            get
            {
                return this.GetTypedValue<GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2>(BorderSideRecord.StyleProperty);
            }
            set
            {
                this.SetValue(BorderSideRecord.StyleProperty, (object) value);
            }
        }

        static BorderSideRecord()
        {
            BorderSideRecord.ColorIndexProperty = PropertyKey.Create("ColorIndex", (object) -1, typeof (int), typeof (BorderSideRecord));
            BorderSideRecord.StyleProperty = PropertyKey.Create("Style", GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2.Empty, typeof (GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2), typeof (BorderSideRecord));
        }
    }
}
