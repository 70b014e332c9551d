/*
 * Wraps one NumericValueSource; ChartPartFacade reaches it through SizePair when its Sizes
 * property is set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class SizeHolder
    {
        NumericValueSource size;

        public NumericValueSource Size
        {
            get { return size; }
            set { size = value; }
        }
    }
}
