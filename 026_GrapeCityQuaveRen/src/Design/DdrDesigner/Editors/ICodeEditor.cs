/*
 * A code editor component: it exposes its view control and Flush, and through IContextSelector a
 * user context Guid.
 */
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using System.ServiceModel.Channels;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors
{
  internal interface ICodeEditor : IComponent, IContextSelector
  {
    Control CodeEditorView { get; }
    void Flush();
  }
}
