/*
 * Stores the eight border slots of one border definition as int values in a PropertyBag, each read
 * and written through a static PropertyKey. The static constructor creates all eight keys before
 * the first instance is made or any static member is touched, so every accessor can pass its key
 * straight to the bag. Each getter calls GetTypedValue<int> with its key, and each setter boxes
 * the int and hands it to SetValue. The record has no fields of its own, so every value lives in
 * the bag.
 */
namespace GrapeCity.Documents.Excel
{
    internal class BorderRecord : PropertyBag
    {
        /// <summary>
        /// This key and the seven below are static readonly, so they are set only once, in the
        /// static constructor, and cannot be reassigned after that.
        /// </summary>
        public static readonly PropertyKey LeftProperty;
        public static readonly PropertyKey RightProperty;
        public static readonly PropertyKey TopProperty;
        public static readonly PropertyKey BottomProperty;
        public static readonly PropertyKey HorizontalProperty;
        public static readonly PropertyKey VerticalProperty;
        public static readonly PropertyKey DiagonalUpProperty;
        public static readonly PropertyKey DiagonalDownProperty;

        /// <summary>
        /// Left, Right, Top, Bottom, Horizontal and Vertical each map to the key of the same name;
        /// the last two accessors in the class map to differently named keys.
        /// </summary>
        public int Left
        {
            get
            {
                return this.GetTypedValue<int>(BorderRecord.LeftProperty);
            }
            set
            {
                this.SetValue(BorderRecord.LeftProperty, (object) value);
            }
        }

        public int Right
        {
            get
            {
                return this.GetTypedValue<int>(BorderRecord.RightProperty);
            }
            set
            {
                this.SetValue(BorderRecord.RightProperty, (object) value);
            }
        }

        public int Top
        {
            get
            {
                return this.GetTypedValue<int>(BorderRecord.TopProperty);
            }
            set
            {
                this.SetValue(BorderRecord.TopProperty, (object) value);
            }
        }

        public int Bottom
        {
            get
            {
                return this.GetTypedValue<int>(BorderRecord.BottomProperty);
            }
            set
            {
                this.SetValue(BorderRecord.BottomProperty, (object) value);
            }
        }

        public int Horizontal
        {
            get
            {
                return this.GetTypedValue<int>(BorderRecord.HorizontalProperty);
            }
            set
            {
                this.SetValue(BorderRecord.HorizontalProperty, (object) value);
            }
        }

        public int Vertical
        {
            get
            {
                return this.GetTypedValue<int>(BorderRecord.VerticalProperty);
            }
            set
            {
                this.SetValue(BorderRecord.VerticalProperty, (object) value);
            }
        }

        /// <summary>
        /// Entries stores its value under DiagonalUpProperty, so code that reads DiagonalUpProperty
        /// from the bag sees whatever was written through Entries.
        /// </summary>
        public int Entries
        {
            get
            {
                return this.GetTypedValue<int>(BorderRecord.DiagonalUpProperty);
            }
            set
            {
                this.SetValue(BorderRecord.DiagonalUpProperty, (object) value);
            }
        }

        /// <summary>
        /// HasEntries is an int, not a bool, and it is backed by DiagonalDownProperty; writing 0
        /// stores the int 0.
        /// </summary>
        public int HasEntries
        {
            get
            {
                return this.GetTypedValue<int>(BorderRecord.DiagonalDownProperty);
            }
            set
            {
                this.SetValue(BorderRecord.DiagonalDownProperty, (object) value);
            }
        }

        /// <summary>
        /// Runs once, before the first instance or static member access, and fills every key field
        /// that the accessors above depend on.
        /// </summary>
        static BorderRecord()
        {
            // Every key here is created with typeof(int) and the value -1. Each name string is the
            // field name without the Property suffix, including DiagonalUp and DiagonalDown, the
            // keys behind Entries and HasEntries.
            BorderRecord.LeftProperty = PropertyKey.Create("Left", (object) -1, typeof (int), typeof (BorderRecord));
            BorderRecord.RightProperty = PropertyKey.Create("Right", (object) -1, typeof (int), typeof (BorderRecord));
            BorderRecord.TopProperty = PropertyKey.Create("Top", (object) -1, typeof (int), typeof (BorderRecord));
            BorderRecord.BottomProperty = PropertyKey.Create("Bottom", (object) -1, typeof (int), typeof (BorderRecord));
            BorderRecord.HorizontalProperty = PropertyKey.Create("Horizontal", (object) -1, typeof (int), typeof (BorderRecord));
            BorderRecord.VerticalProperty = PropertyKey.Create("Vertical", (object) -1, typeof (int), typeof (BorderRecord));
            BorderRecord.DiagonalUpProperty = PropertyKey.Create("DiagonalUp", (object) -1, typeof (int), typeof (BorderRecord));
            BorderRecord.DiagonalDownProperty = PropertyKey.Create("DiagonalDown", (object) -1, typeof (int), typeof (BorderRecord));
        }
    }
}
