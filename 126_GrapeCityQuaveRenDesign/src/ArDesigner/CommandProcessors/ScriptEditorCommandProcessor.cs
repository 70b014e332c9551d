/*
 * Binds the script editor's clipboard, select-all and indent commands to the given ScriptEditor,
 * and binds Undo and Redo to the report designer's UndoManager. The constructor first registers
 * every action handler and then every state handler, each pairing a command ID with a lambda or
 * method group that captures the editor or designer passed in.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Editor;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	internal sealed class ScriptEditorCommandProcessor : StandardCommandProcessor
	{
		public ScriptEditorCommandProcessor(ScriptEditor editor, ReportDesigner.ReportDesigner designer)
		{
			SetMenuCommandsHandlers(editor, designer);
			SetStateHandlers(editor, designer);
		}

		private void SetStateHandlers(ScriptEditor editor, ReportDesigner.ReportDesigner designer)
		{
			AddStateHandler(StandardCommands.Delete, editor.CanDelete);
			AddStateHandler(StandardCommands.Copy, editor.CanCopy);
			AddStateHandler(StandardCommands.Paste, editor.CanPaste);
			AddStateHandler(StandardCommands.Cut, editor.CanCut);
			AddStateHandler(StandardCommands.SelectAll);
			AddStateHandler(ARMenuCommands.Indent, editor.CanIndent);
			AddStateHandler(ARMenuCommands.Outdent, editor.CanOutdent);
			// Undo and Redo state comes from the designer's undo history, not from the editor, and
			// is read each time the state is queried; for example, UndoCount 0 makes the Undo
			// check false.
			AddStateHandler(StandardCommands.Undo, () => designer.UndoManager.UndoCount != 0);
			AddStateHandler(StandardCommands.Redo, () => designer.UndoManager.RedoCount != 0);
		}

		private void SetMenuCommandsHandlers(ScriptEditor editor, ReportDesigner.ReportDesigner designer)
		{
			// Each action lambda ignores its argument a and acts on the current selection or text
			// of the captured editor.
			AddMenuCommandHandler(StandardCommands.Delete, a => editor.DeleteSelected());
			AddMenuCommandHandler(StandardCommands.Copy, a => editor.CopySelected());
			AddMenuCommandHandler(StandardCommands.Paste, a => editor.Paste());
			AddMenuCommandHandler(StandardCommands.Cut, a => editor.CutSelected());
			AddMenuCommandHandler(StandardCommands.SelectAll, a => editor.SelectAll());
			AddMenuCommandHandler(ARMenuCommands.Indent, a => editor.Indent());
			AddMenuCommandHandler(ARMenuCommands.Outdent, a => editor.Outdent());
			AddMenuCommandHandler(StandardCommands.Undo, a => designer.UndoManager.Undo(), () => designer.UndoManager.UndoCount > 0);
			AddMenuCommandHandler(StandardCommands.Redo, a => designer.UndoManager.Redo(), () => designer.UndoManager.RedoCount > 0);
		}
	}
}
