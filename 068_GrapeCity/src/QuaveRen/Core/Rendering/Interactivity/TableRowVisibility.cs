/*
 * Compiles a table row's hidden expression and, when the table has a details section, that
 * section's grouping label into evaluators. GroupingLabel stays null for tables without details.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Core.Rendering.Interactivity
{
    internal class TableRowVisibility
    {
        public readonly EvalFunc<bool> Hidden;
        public readonly EvalFunc<string> GroupingLabel;

        public TableRowVisibility(TableRow definition, Table tableDef)
        {
            Hidden = definition.Visibility.Hidden.CompileBool();
            if (tableDef.Details != null)
            {
                GroupingLabel = tableDef.Details.Grouping.Label.CompileString();
            }
        }
    }
}
