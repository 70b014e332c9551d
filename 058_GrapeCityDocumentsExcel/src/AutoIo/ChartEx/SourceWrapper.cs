/*
 * Wraps one SourceHolder; LineStyleFacade creates this wrapper on the first assignment to its
 * Source.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class SourceWrapper
    {
        SourceHolder holder;

        public SourceHolder Holder
        {
            get { return holder; }
            set { holder = value; }
        }

    }
}
