using System.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI
{
}
