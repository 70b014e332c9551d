/*
 * Groups one IntegerValue with two PercentValue values as independent settable properties. Nothing
 * links or checks them, so any one may be left at its default while the others are set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class AxisGroup2
    {
        IntegerValue source;
        PercentValue primary;
        PercentValue secondary;

        public IntegerValue Source
        {
            get { return source; }
            set { source = value; }
        }

        public PercentValue Primary
        {
            get { return primary; }
            set { primary = value; }
        }

        public PercentValue Secondary
        {
            get { return secondary; }
            set { secondary = value; }
        }
    }
}
