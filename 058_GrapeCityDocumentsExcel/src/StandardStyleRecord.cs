/*
 * Stores an int Index and a bool IsStandard in the PropertyBag under static keys. The static
 * constructor creates those keys with -1 and false before any instance is used.
 */
namespace GrapeCity.Documents.Excel
{
    internal class StandardStyleRecord : PropertyBag
    {
        public static readonly PropertyKey IndexProperty;
        public static readonly PropertyKey IsStandardProperty;

        public int Index
        {
            get
            {
                return this.GetTypedValue<int>(StandardStyleRecord.IndexProperty);
            }
            set
            {
                this.SetValue(StandardStyleRecord.IndexProperty, (object) value);
            }
        }

        /// <summary>
        /// IsStandard and Index use independent keys, so setting one never changes the other, and
        /// neither value is checked here.
        /// </summary>
        public bool IsStandard
        {
            get
            {
                return this.GetTypedValue<bool>(StandardStyleRecord.IsStandardProperty);
            }
            set
            {
                this.SetValue(StandardStyleRecord.IsStandardProperty, (object) value);
            }
        }

        static StandardStyleRecord()
        {
            StandardStyleRecord.IndexProperty = PropertyKey.Create("Index", (object) -1, typeof (int), typeof (StandardStyleRecord));
            StandardStyleRecord.IsStandardProperty = PropertyKey.Create("IsStandard", (object) false, typeof (bool), typeof (StandardStyleRecord));
        }
    }
}
