/*
 * Precompiles a table row's action, visibility and grouping label once, so rendering only invokes
 * the stored delegates against each data scope.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Eval;
using GrapeCity.QuaveRen.Rendering.RenderingTree.Tools;

namespace GrapeCity.QuaveRen.Rendering.RenderingTree.Components.Table
{
    internal class TableRowProgram
    {
        public readonly ActionProgram Action;
        public readonly EvalFunc<bool> Hidden;
        public readonly EvalFunc<string> GroupingLabel;
        public TableRowProgram(TableRow definition, PageReportModel.Table tableDef, ProgramBase program)
        {
            // An empty action definition leaves Action null instead of building an ActionProgram.
            Action = definition.Action.IsEmpty() ? null : new ActionProgram(program, definition.Action);
            // A row without a Visibility element gets a function that always returns false, so the
            // row is shown.
            Hidden = definition.Visibility?.Hidden.CompileBool() ?? EvalFunc.New<bool>(_ => false);
            // GroupingLabel stays null unless the table's details section has a grouping.
            if (tableDef.Details?.Grouping != null)
            {
                GroupingLabel = tableDef.Details.Grouping.Label.CompileString();
            }

        }
    }
}
