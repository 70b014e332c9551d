/*
 * Routes formatting, alignment, clipboard, undo and arrow-key commands to the in-place text editor
 * of a TextEditDesigner, and supplies enabled and checked states for them. The constructor rejects
 * a null designer before InitializeHandlersMap captures it in every handler, so each lambda reads
 * the editor as it is when the command runs. Font-style and alignment states pair an enabled test
 * with a second test that reports the current bold, italic, underline or alignment value;
 * alignment is enabled only for TextBox and Label controls.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	internal sealed class TextEditCommandProcessor : StandardCommandProcessor
	{
		private readonly TextEditDesigner _designer;

		public TextEditCommandProcessor(TextEditDesigner designer)
		{
			if(designer == null)
				throw new ArgumentNullException(nameof(designer));
			_designer = designer;
			InitializeHandlersMap();
		}

		/// <summary>
		/// Maps an arrow key, with or without Shift and Control, to the editor's matching key-press
		/// call; the modifiers select the same call as the bare key, and any other value, such as
		/// Keys.Left | Keys.Alt or Keys.Enter, matches no case and does nothing.
		/// </summary>
		private void ArrowKeyDown(Keys keyCode)
		{
			switch(keyCode)
			{
				case Keys.Left:
				case Keys.Left | Keys.Shift:
				case Keys.Left | Keys.Control:
				case Keys.Left | Keys.Control | Keys.Shift:
					_designer.Editor.KeyPressLeft();
					break;
				case Keys.Up:
				case Keys.Up | Keys.Shift:
				case Keys.Up | Keys.Control:
				case Keys.Up | Keys.Control | Keys.Shift:
					_designer.Editor.KeyPressUp();
					break;
				case Keys.Right:
				case Keys.Right | Keys.Shift:
				case Keys.Right | Keys.Control:
				case Keys.Right | Keys.Control | Keys.Shift:
					_designer.Editor.KeyPressRight();
					break;
				case Keys.Down:
				case Keys.Down | Keys.Shift:
				case Keys.Down | Keys.Control:
				case Keys.Down | Keys.Control | Keys.Shift:
					_designer.Editor.KeyPressDown();
					break;
			}
		}

		private void InitializeHandlersMap()
		{
			AddMenuCommandHandler(ARMenuCommands.Bold, a => _designer.Editor.ToggleFontStyle(FontStyle.Bold));
			AddMenuCommandHandler(ARMenuCommands.Italic, a => _designer.Editor.ToggleFontStyle(FontStyle.Italic));
			AddMenuCommandHandler(ARMenuCommands.Underline, a => _designer.Editor.ToggleFontStyle(FontStyle.Underline));
			AddMenuCommandHandler(ARMenuCommands.LeftJustify, a => _designer.Editor.TextAlignment = TextAlignment.Left);
			AddMenuCommandHandler(ARMenuCommands.RightJustify, a => _designer.Editor.TextAlignment = TextAlignment.Right);
			AddMenuCommandHandler(ARMenuCommands.CenterJustify, a => _designer.Editor.TextAlignment = TextAlignment.Center);
			AddMenuCommandHandler(ARMenuCommands.FullJustify, a => _designer.Editor.TextAlignment = TextAlignment.Justify);
			AddMenuCommandHandler(StandardCommands.Delete, a => _designer.Editor.Delete());
			AddMenuCommandHandler(StandardCommands.Copy, a => _designer.Editor.Copy());
			AddMenuCommandHandler(StandardCommands.Paste, a => _designer.Editor.Paste());
			AddMenuCommandHandler(StandardCommands.Cut, a => _designer.Editor.Cut());
			AddMenuCommandHandler(StandardCommands.SelectAll, a => _designer.Editor.SelectAll());
			AddMenuCommandHandler(StandardCommands.Undo, a => _designer.Editor.Box.Undo());
			AddMenuCommandHandler(StandardCommands.Redo, a => _designer.Editor.Redo());
			// Both handlers cast the designer to ISupportsActivation, so a TextEditDesigner that
			// does not implement it throws InvalidCastException here.
			AddMenuCommandHandler(ARMenuCommands.ToggleEditMode, obj => ((ISupportsActivation) _designer).CloseDesigner());
			AddMenuCommandHandler(ARMenuCommands.ParentSelection, obj => ((ISupportsActivation) _designer).CloseImmediate());
			// The command parameter must be a boxed Keys value; null or another boxed type fails
			// the unboxing cast and throws.
			AddMenuCommandHandler(ARMenuCommands.ArrowKey, obj => ArrowKeyDown((Keys) obj));

			// Delete, Copy and Cut depend on the editor having a selection, while Paste and
			// SelectAll are registered without any condition.
			AddStateHandler(StandardCommands.Delete, () => _designer.Editor.HasSelection);
			AddStateHandler(StandardCommands.Copy, () => _designer.Editor.HasSelection);
			AddStateHandler(StandardCommands.Paste);
			AddStateHandler(StandardCommands.Cut, () => _designer.Editor.HasSelection);
			AddStateHandler(StandardCommands.SelectAll);
			AddStateHandler(ARMenuCommands.Bold, Fn(true), () => _designer.Editor.Font.Bold);
			AddStateHandler(ARMenuCommands.Italic, Fn(true), () => _designer.Editor.Font.Italic);
			AddStateHandler(ARMenuCommands.Underline, Fn(true), () => _designer.Editor.Font.Underline);
			AddStateHandler(ARMenuCommands.LeftJustify, IsAlignmentEnabled, () => _designer.Editor.TextAlignment == TextAlignment.Left);
			AddStateHandler(ARMenuCommands.RightJustify, IsAlignmentEnabled, () => _designer.Editor.TextAlignment == TextAlignment.Right);
			AddStateHandler(ARMenuCommands.CenterJustify, IsAlignmentEnabled, () => _designer.Editor.TextAlignment == TextAlignment.Center);
			AddStateHandler(ARMenuCommands.FullJustify, IsAlignmentEnabled, () => _designer.Editor.TextAlignment == TextAlignment.Justify);
		}

		/// <summary>
		/// True only when the edited control is a section-report TextBox or Label; for any other
		/// control type, all four justify commands get false from this test.
		/// </summary>
		private bool IsAlignmentEnabled()
		{
			return _designer.Control is TextBox || _designer.Control is SectionReportModel.Label;
		}
	}
}
