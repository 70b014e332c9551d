/*
 * Workbook task: executes, renders a Workbook2 directly or to a stream under a CancellationToken,
 * and builds a binding plan.
 */
using System.Threading;

namespace GrapeCity.Documents.Excel
{
    internal interface WorkbookTaskBase
    {
        void Execute();

        void Render(Workbook2 workbook, CancellationToken cancellationToken);

        void RenderToStream(Workbook2 workbook, CancellationToken cancellationToken);

        object BuildBindingPlan();
    }
}
