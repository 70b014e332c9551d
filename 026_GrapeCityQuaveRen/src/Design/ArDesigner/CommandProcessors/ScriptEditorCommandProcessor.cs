/*
 * Binds the standard editing commands to the script editor's own operations, while undo and redo
 * go through the report designer's UndoManager. The constructor registers the action handlers
 * first and the state handlers second. Each state handler pairs an enabled test with a value fixed
 * at false.
 */
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Editor;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal sealed class ScriptEditorCommandProcessor : StandardCommandProcessor
	{
		public ScriptEditorCommandProcessor(ScriptEditor editor, ReportDesigner.ReportDesigner designer)
		{
			SetMenuCommandsHandlers(editor, designer);
			SetStateHandlers(editor, designer);
		}

		/// <summary>
		/// The enabled tests are the editor's Can* methods passed as delegates, so they are
		/// evaluated at each query. Undo and Redo are enabled only while the shared undo manager
		/// has entries; for example, an UndoCount of 0 disables Undo.
		/// </summary>
		private void SetStateHandlers(ScriptEditor editor, ReportDesigner.ReportDesigner designer)
		{
			AddStateHandler(StandardCommands.Delete, editor.CanDelete, ConstantGetter(false));
			AddStateHandler(StandardCommands.Copy, editor.CanCopy, ConstantGetter(false));
			AddStateHandler(StandardCommands.Paste, editor.CanPaste, ConstantGetter(false));
			AddStateHandler(StandardCommands.Cut, editor.CanCut, ConstantGetter(false));
			AddStateHandler(StandardCommands.SelectAll, ConstantGetter(true), ConstantGetter(false));
			AddStateHandler(ReportDesigner.ARMenuCommands.Indent, editor.CanIndent, ConstantGetter(false));
			AddStateHandler(ReportDesigner.ARMenuCommands.Outdent, editor.CanOutdent, ConstantGetter(false));
			AddStateHandler(StandardCommands.Undo, () => designer.UndoManager.UndoCount != 0, ConstantGetter(false));
			AddStateHandler(StandardCommands.Redo, () => designer.UndoManager.RedoCount != 0, ConstantGetter(false));
		}

		private void SetMenuCommandsHandlers(ScriptEditor editor, ReportDesigner.ReportDesigner designer)
		{
			AddMenuCommandHandler(StandardCommands.Delete, o => editor.DeleteSelected());
			AddMenuCommandHandler(StandardCommands.Copy, o => editor.CopySelected());
			AddMenuCommandHandler(StandardCommands.Paste, o => editor.Paste());
			AddMenuCommandHandler(StandardCommands.Cut, o => editor.CutSelected());
			AddMenuCommandHandler(StandardCommands.SelectAll, o => editor.SelectAll());
			AddMenuCommandHandler(ReportDesigner.ARMenuCommands.Indent, o => editor.Indent());
			AddMenuCommandHandler(ReportDesigner.ARMenuCommands.Outdent, o => editor.Outdent());
			// The third argument repeats the count test used by the state handlers: Undo needs
			// UndoCount above zero and Redo needs RedoCount above zero.
			AddMenuCommandHandler(StandardCommands.Undo, o => designer.UndoManager.Undo(), () => designer.UndoManager.UndoCount > 0);
			AddMenuCommandHandler(StandardCommands.Redo, o => designer.UndoManager.Redo(), () => designer.UndoManager.RedoCount > 0);
		}
	}
}
