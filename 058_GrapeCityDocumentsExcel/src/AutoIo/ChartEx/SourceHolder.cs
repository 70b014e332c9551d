/*
 * Holds one IntegerValue; LineStyleFacade reaches it through SourceWrapper by way of its Source
 * property.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class SourceHolder
    {
        IntegerValue source;

        public IntegerValue Source
        {
            get { return source; }
            set { source = value; }
        }
    }
}
