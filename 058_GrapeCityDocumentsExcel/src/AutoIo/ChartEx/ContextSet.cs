/*
 * Wraps one ContextHolder; LineStyleFacade creates this set on the first assignment to its
 * Context.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class ContextSet
    {
        ContextHolder context;

        public ContextHolder Context
        {
            get { return context; }
            set { context = value; }
        }

    }
}
