/*
 * One stop in a gradient: a double Position and an int ColorIndex stored in the PropertyBag. Their
 * keys are created once in the static constructor, with 0 and -1.
 */
namespace GrapeCity.Documents.Excel
{
    internal class GradientStop3 : PropertyBag
    {
        public static readonly PropertyKey PositionProperty;
        public static readonly PropertyKey ColorIndexProperty;

        /// <summary>
        /// Position is stored as given. Nothing here checks that it falls within a range or that
        /// the stops in a ChildList stay in order.
        /// </summary>
        public double Position
        {
            get
            {
                return this.GetTypedValue<double>(GradientStop3.PositionProperty);
            }
            set
            {
                this.SetValue(GradientStop3.PositionProperty, (object) value);
            }
        }

        public int ColorIndex
        {
            get
            {
                return this.GetTypedValue<int>(GradientStop3.ColorIndexProperty);
            }
            set
            {
                this.SetValue(GradientStop3.ColorIndexProperty, (object) value);
            }
        }

        static GradientStop3()
        {
            GradientStop3.PositionProperty = PropertyKey.Create("Position", (object) 0, typeof (double), typeof (GradientStop3));
            GradientStop3.ColorIndexProperty = PropertyKey.Create("ColorIndex", (object) -1, typeof (int), typeof (GradientStop3));
        }
    }
}
