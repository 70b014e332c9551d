/*
 * Wraps one SizeHolder; ChartPartFacade creates this pair on the first assignment to Sizes.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class SizePair
    {
        SizeHolder size;

        public SizeHolder Size
        {
            get { return size; }
            set { size = value; }
        }
    }
}
