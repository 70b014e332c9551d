/*
 * Describes a code editor as a context-tracking component that exposes its hosting WinForms
 * Control and a Flush method.
 */
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors
{
	internal interface ICodeEditor : IComponent, IContextSelector
	{
		Control CodeEditorView { get; }
		void Flush();
	}
}
