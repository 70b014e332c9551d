/*
 * Compiles a check box's Checked expression into a boolean evaluator, adding it to the value,
 * style and other compilation that the text item base already does for the same item.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;
using CheckBox = GrapeCity.QuaveRen.PageReportModel.CheckBox;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal sealed class CheckBoxProgram : TextItemProgram<CheckBox>
    {
        public readonly EvalFunc<bool> Checked;

        public CheckBoxProgram(IProgramServices services, CheckBox item, Content dataContent)
            : base(services, item, dataContent)
        {
            Checked = CompileExpression<bool>(item.Checked);
        }
    }
}
