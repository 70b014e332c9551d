using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using DataElementOutput = GrapeCity.QuaveRen.PageReportModel.DataElementOutput;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    /// <summary>
    /// Provides helper methods to maintain ReportItems
    /// </summary>
    internal static class RenderTools
    {
        /// <summary>
        /// Helper method to convert DataElementOutput in the RDL model into an appropriate enumeration value in Dataset Rendering components.
        /// </summary>
        internal static Extensibility.Rendering.Components.DataElementOutput ConvertRdlDataElementOutput(DataElementOutput rdlDataElementOutput, ReportItem reportItemDefinition)
        {
            // Maps the report definition's export setting to the renderer's value; only Auto looks
            // at the item itself, the other three map one to one.
            switch (rdlDataElementOutput)
            {
                case DataElementOutput.ContentsOnly:
                    return Extensibility.Rendering.Components.DataElementOutput.ContentOnly;

                case DataElementOutput.NoOutput:
                    return Extensibility.Rendering.Components.DataElementOutput.NoOutput;

                case DataElementOutput.Output:
                    return Extensibility.Rendering.Components.DataElementOutput.Output;

                case DataElementOutput.Auto:
                    //If value is missing or constant, auto will output it as NoOutput
                    if (reportItemDefinition is PageReportModel.TextBox textBoxRdlDefinition &&
                        (textBoxRdlDefinition.Value == null || (textBoxRdlDefinition.Value.IsConstant)))
                        return Extensibility.Rendering.Components.DataElementOutput.NoOutput;

                    // Auto on a container exports only its contents, so the container adds no
                    // element of its own. Any other item, including a text box whose value is an
                    // expression, is exported in full.
                    return reportItemDefinition is PageReportModel.Container ?
                        Extensibility.Rendering.Components.DataElementOutput.ContentOnly :
                        Extensibility.Rendering.Components.DataElementOutput.Output;

                // An unknown value is reported through the diagnostic context, but rendering goes
                // on and treats the item as Output.
                default:
                    Diagnostics.DiagContext.Data.Fail("Unexpected DataElementOutput definition value '{0}'.", rdlDataElementOutput);
                    return Extensibility.Rendering.Components.DataElementOutput.Output;
            }
        }
    }
}
