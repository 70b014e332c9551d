/*
 * Settings dialog contract. Execute takes EditorSettingsTab flags naming the tabs to hide, e.g.
 * Keymapping|FontsAndColors = 0x000C, and the owner overloads set the parent window.
 */
using System.Windows.Forms;
using VelneNo.Common;
using VelneNo.Editor;
using VelneNo.Editor.CodeCompletion;
using VelneNo.Editor.Dialogs;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal interface IEditorSettingsDialog
	{
		DialogResult ShowDialog();
		DialogResult ShowDialog(IWin32Window owner);
		DialogResult Execute(EditorSettingsTab hiddenTabs);
		DialogResult Execute(EditorSettingsTab hiddenTabs, IWin32Window owner);
		ISyntaxSettings SyntaxSettings { get; set; }
		event HelpEventHandler HelpRequested;
	}
}
