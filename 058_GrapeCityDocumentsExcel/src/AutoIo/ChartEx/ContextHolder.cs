/*
 * Wraps one DoubleOrTextValue; ContextSet holds it, and LineStyleFacade.Context reaches it through
 * that set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class ContextHolder
    {
        DoubleOrTextValue context;

        public DoubleOrTextValue Context
        {
            get { return context; }
            set { context = value; }
        }
    }

}
