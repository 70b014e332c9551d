using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanelUITypeEditors
{
	/// <summary>
	/// The report's Themes property: runs the report designer's themes command, which opens the
	/// themes page of the report's smart panel.
	/// </summary>
	internal sealed class ReportThemesUiTypeEditor : SmartPanelUiTypeEditor<ReportDesigner>
	{
		public ReportThemesUiTypeEditor() : base(DdrCommands.ReportThemes)
		{
		}
	}
}
