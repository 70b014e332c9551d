/*
 * Compiles every custom property of a custom report item into an object evaluator keyed by
 * property name, so each property can be evaluated later for whatever data context is current.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using static GrapeCity.Enterprise.Data.DataEngine.DataDefinitions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.Components
{
    internal sealed class CustomReportItemProgram : ReportItemProgram<CustomReportItem>
    {
        public readonly Dictionary<string, EvalFunc<object>> CustomProperties = new Dictionary<string, EvalFunc<object>>();

        public CustomReportItemProgram(IProgramServices services, CustomReportItem item, Content dataContent, StyleProgram style = null)
            : base(services, item, dataContent, style)
        {
            // A null item or a null property list leaves the dictionary empty, and a repeated
            // property name makes Add throw.
            if (item?.CustomProperties != null)
            {
                foreach (var prop in item.CustomProperties)
                {
                    CustomProperties.Add(prop.Name, CompileExpression<object>(prop.Value));
                }
            }
        }
    }
}
