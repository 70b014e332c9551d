/*
 * Describes a gradient fill as a list of GradientStop3 entries plus five double values (Left,
 * Right, Top, Bottom and Degree), all kept in the PropertyBag through static keys. The static
 * constructor creates the keys, passing null for Stops and 0 for each double. Every call to the
 * instance constructor then sets IsSealed to true. The class derives from StyleRecordBase, as
 * PatternFillRecord does.
 */
namespace GrapeCity.Documents.Excel
{
    internal class GradientFillRecord : StyleRecordBase
    {
        public static readonly PropertyKey StopsProperty;
        public static readonly PropertyKey LeftProperty;
        public static readonly PropertyKey RightProperty;
        public static readonly PropertyKey TopProperty;
        public static readonly PropertyKey BottomProperty;
        public static readonly PropertyKey DegreeProperty;

        /// <summary>
        /// Stops is the only reference-typed property in this record. Its key is created with null
        /// rather than a number, and the list type is ChildList&lt;GradientStop3&gt;.
        /// </summary>
        public ChildList<GradientStop3> Stops
        {
            get
            {
                return this.GetTypedValue<ChildList<GradientStop3>>(GradientFillRecord.StopsProperty);
            }
            set
            {
                this.SetValue(GradientFillRecord.StopsProperty, (object) value);
            }
        }

        /// <summary>
        /// Left, Right, Top and Bottom are doubles whose keys are created with 0. This class puts
        /// no range on them and does not relate them to each other.
        /// </summary>
        public double Left
        {
            get
            {
                return this.GetTypedValue<double>(GradientFillRecord.LeftProperty);
            }
            set
            {
                this.SetValue(GradientFillRecord.LeftProperty, (object) value);
            }
        }

        public double Right
        {
            get
            {
                return this.GetTypedValue<double>(GradientFillRecord.RightProperty);
            }
            set
            {
                this.SetValue(GradientFillRecord.RightProperty, (object) value);
            }
        }

        public double Top
        {
            get
            {
                return this.GetTypedValue<double>(GradientFillRecord.TopProperty);
            }
            set
            {
                this.SetValue(GradientFillRecord.TopProperty, (object) value);
            }
        }

        public double Bottom
        {
            get
            {
                return this.GetTypedValue<double>(GradientFillRecord.BottomProperty);
            }
            set
            {
                this.SetValue(GradientFillRecord.BottomProperty, (object) value);
            }
        }

        /// <summary>
        /// Degree is passed to SetValue unchanged, and nothing here wraps or clamps the angle.
        /// </summary>
        public double Degree
        {
            get
            {
                return this.GetTypedValue<double>(GradientFillRecord.DegreeProperty);
            }
            set
            {
                this.SetValue(GradientFillRecord.DegreeProperty, (object) value);
            }
        }

        static GradientFillRecord()
        {
            GradientFillRecord.StopsProperty = PropertyKey.Create("Stops", (object) null, typeof (ChildList<GradientStop3>), typeof (GradientFillRecord));
            GradientFillRecord.LeftProperty = PropertyKey.Create("Left", (object) 0, typeof (double), typeof (GradientFillRecord));
            GradientFillRecord.RightProperty = PropertyKey.Create("Right", (object) 0, typeof (double), typeof (GradientFillRecord));
            GradientFillRecord.TopProperty = PropertyKey.Create("Top", (object) 0, typeof (double), typeof (GradientFillRecord));
            GradientFillRecord.BottomProperty = PropertyKey.Create("Bottom", (object) 0, typeof (double), typeof (GradientFillRecord));
            GradientFillRecord.DegreeProperty = PropertyKey.Create("Degree", (object) 0, typeof (double), typeof (GradientFillRecord));
        }

        /// <summary>
        /// Each new GradientFillRecord sets IsSealed to true in its constructor, so the flag is
        /// already set by the time the caller receives the instance.
        /// </summary>
        public GradientFillRecord()
        {
            this.IsSealed = true;
        }
    }
}
