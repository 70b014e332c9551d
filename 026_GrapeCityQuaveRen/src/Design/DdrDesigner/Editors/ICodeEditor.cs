using GrapeCity.QuaveRen.Design.DataDynamics.CoreDesigner;
using GrapeCity.QuaveRen.Design.DataDynamics.CoreDesigner.Extension;
using GrapeCity.QuaveRen.Design.DataDynamics.CoreDesigner.UITypeInterfaces;
using GrapeCity.QuaveRen.Design.DataDynamics.Utils;
using EnvDTE;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.CoreDesigner.Components;
using GrapeCity.QuaveRen.Design.DdrDesigner.CoreDesigner.Extensibility;
using GrapeCity.QuaveRen.Design.DdrDesigner.CoreDesigner;
using GrapeCity.QuaveRen.Rdlx.ObjectModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Script;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using GrapeCity.QuaveRen.Design.CoreDesigner.Components.Tools;
using GrapeCity.QuaveRen.Data;
using GrapeCity.Metadata.Data;
using GrapeCity.Metadata.Settings;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using Microsoft.VisualStudio.Shell;
using System.ServiceModel.Channels;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors
{
  /// <summary>
  /// Code editor component. Through IContextSelector it also gives a help context.
  /// </summary>
  internal interface ICodeEditor : IComponent, IContextSelector
  {
    Control CodeEditorView { get; }
    /// <summary>
    /// Pushes pending edits from the editor view.
    /// </summary>
    void Flush();
  }
}
