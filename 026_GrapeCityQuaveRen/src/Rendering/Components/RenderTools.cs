/*
 * Converts the page model's DataElementOutput into the extensibility enum of the same name. It
 * passes explicit settings through unchanged and decides Auto from the kind and content of the
 * report item.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	/// <summary>
	/// Helper methods for rendering.
	/// </summary>
	public static class RenderTools
	{
		/// <summary>
		/// RdlDataElementOutput to extensibility.
		/// </summary>
		/// <param name="rdlDataElementOutput"></param>
		/// <param name="reportItemDefinition"></param>
		/// <returns></returns>
		public static Extensibility.Rendering.Components.DataElementOutput ConvertRdlDataElementOutput(PageReportModel.DataElementOutput rdlDataElementOutput, PageReportModel.ReportItem reportItemDefinition)
		{
			Extensibility.Rendering.Components.DataElementOutput dataElementOutput;
			// ContentsOnly, NoOutput and Output map one-to-one, and the item definition is only
			// consulted for Auto.
			switch (rdlDataElementOutput)
			{
				case PageReportModel.DataElementOutput.ContentsOnly:
					dataElementOutput = Extensibility.Rendering.Components.DataElementOutput.ContentsOnly;
					break;

				case PageReportModel.DataElementOutput.NoOutput:
					dataElementOutput = Extensibility.Rendering.Components.DataElementOutput.NoOutput;
					break;

				case PageReportModel.DataElementOutput.Output:
					dataElementOutput = Extensibility.Rendering.Components.DataElementOutput.Output;
					break;

				// Under Auto, a text box whose value is missing or constant gets NoOutput, a
				// Container gets ContentsOnly, and anything else gets Output. For example, a text
				// box showing a field expression gets Output.
				case PageReportModel.DataElementOutput.Auto:
					var initialValue = reportItemDefinition as PageReportModel.TextBox;
					if (initialValue != null && (initialValue.Value == null || initialValue.Value.IsConstant))
					{
						dataElementOutput = Extensibility.Rendering.Components.DataElementOutput.NoOutput;
					}
					else if (reportItemDefinition is Container)
					{
						dataElementOutput = Extensibility.Rendering.Components.DataElementOutput.ContentsOnly;
					}
					else
					{
						dataElementOutput = Extensibility.Rendering.Components.DataElementOutput.Output;
					}
					break;

				default:
					// Any value not listed above falls back to Output.
					dataElementOutput = Extensibility.Rendering.Components.DataElementOutput.Output;
					break;
			}
			return dataElementOutput;
		}
	}
}
