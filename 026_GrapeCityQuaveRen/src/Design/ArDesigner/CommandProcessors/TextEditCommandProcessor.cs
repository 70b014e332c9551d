/*
 * Binds the text-editing shortcuts and menu commands of a TextEditDesigner to its editor. The
 * constructor registers every execute and state handler. Formatting, alignment, clipboard and undo
 * commands go to Editor, and arrow keys arrive as ArrowKey with the key code as parameter and move
 * the caret. Escape and F2 leave editing through the designer's close methods.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.SectionReportModel;
using Keys = System.Windows.Forms.Keys;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
    internal sealed class TextEditCommandProcessor : StandardCommandProcessor
    {
        private readonly TextEditDesigner _designer;

        public TextEditCommandProcessor(TextEditDesigner designer)
        {
            // Handlers capture the designer, so it must be set before InitializeHandlersMap runs.
            _designer = designer ?? throw new ArgumentNullException(nameof(designer));
            InitializeHandlersMap();
        }

        /// <summary>
        /// Every flag value grouped under a direction calls that direction's KeyPress method; a
        /// code matching no case is ignored.
        /// </summary>
        private void ArrowKeyDown(Keys keyCode)
        {
            switch (keyCode)
            {
                case Keys.Down:
                case Keys.Back | Keys.Space | Keys.Shift:
                case Keys.Back | Keys.Space | Keys.Control:
                case Keys.Back | Keys.Space | Keys.Shift | Keys.Control:
                    _designer.Editor.KeyPressDown();
                    break;
                case Keys.Up:
                case Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift:
                case Keys.RButton | Keys.MButton | Keys.Space | Keys.Control:
                case Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Control:
                    _designer.Editor.KeyPressUp();
                    break;
                case Keys.Left:
                case Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift:
                case Keys.LButton | Keys.MButton | Keys.Space | Keys.Control:
                case Keys.LButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Control:
                    _designer.Editor.KeyPressLeft();
                    break;
                case Keys.Right:
                case Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift:
                case Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Control:
                case Keys.LButton | Keys.RButton | Keys.MButton | Keys.Space | Keys.Shift | Keys.Control:
                    _designer.Editor.KeyPressRight();
                    break;
            }
        }

        /// <summary>
        /// Undo, Redo, ToggleEditMode, ParentSelection and ArrowKey get execute handlers only, so
        /// CanProcessCommand reports false for them and GetCommandState returns null.
        /// </summary>
        private void InitializeHandlersMap()
        {
            AddMenuCommandHandler(ARMenuCommands.Bold, x => _designer.Editor.ToggleFontStyle(System.Drawing.FontStyle.Bold));
            AddMenuCommandHandler(ARMenuCommands.Italic, x => _designer.Editor.ToggleFontStyle(System.Drawing.FontStyle.Italic));
            AddMenuCommandHandler(ARMenuCommands.Underline, x => _designer.Editor.ToggleFontStyle(System.Drawing.FontStyle.Underline));
            AddMenuCommandHandler(ARMenuCommands.LeftJustify, x => _designer.Editor.TextAlignment = TextAlignment.Left);
            AddMenuCommandHandler(ARMenuCommands.RightJustify, x => _designer.Editor.TextAlignment = TextAlignment.Right);
            AddMenuCommandHandler(ARMenuCommands.CenterJustify, x => _designer.Editor.TextAlignment = TextAlignment.Center);
            AddMenuCommandHandler(ARMenuCommands.FullJustify, x => _designer.Editor.TextAlignment = TextAlignment.Justify);
            AddMenuCommandHandler(StandardCommands.Delete, x => _designer.Editor.Delete());
            AddMenuCommandHandler(StandardCommands.Copy, x => _designer.Editor.Copy());
            AddMenuCommandHandler(StandardCommands.Paste, x => _designer.Editor.Paste());
            AddMenuCommandHandler(StandardCommands.Cut, x => _designer.Editor.Cut());
            AddMenuCommandHandler(StandardCommands.SelectAll, x => _designer.Editor.SelectAll());
            // Undo goes through the editor's Box, while Redo and the other edits call the editor
            // directly.
            AddMenuCommandHandler(StandardCommands.Undo, x => _designer.Editor.Box.Undo());
            AddMenuCommandHandler(StandardCommands.Redo, x => _designer.Editor.Redo());
            // F2 (ToggleEditMode) closes the designer via CloseDesigner, and Escape
            // (ParentSelection) via CloseImmediate.
            AddMenuCommandHandler(ARMenuCommands.ToggleEditMode, obj => _designer.CloseDesigner());
            AddMenuCommandHandler(ARMenuCommands.ParentSelection, obj => _designer.CloseImmediate());
            // The parameter is the Keys value that ProcessCmdKey passed along.
            AddMenuCommandHandler(ARMenuCommands.ArrowKey, obj => ArrowKeyDown((Keys) obj));
            // Delete, Cut and Copy are enabled only while text is selected; their checked value is
            // always false.
            AddStateHandler(StandardCommands.Delete, () => _designer.Editor.HasSelection, ConstantGetter(false));
            AddStateHandler(StandardCommands.Cut, () => _designer.Editor.HasSelection, ConstantGetter(false));
            AddStateHandler(StandardCommands.Copy, () => _designer.Editor.HasSelection, ConstantGetter(false));
            AddStateHandler(StandardCommands.Paste, ConstantGetter(true), ConstantGetter(false));
            AddStateHandler(StandardCommands.SelectAll, ConstantGetter(true), ConstantGetter(false));
            // Font style commands are always enabled and show as checked when the editor's current
            // font has that style.
            AddStateHandler(ARMenuCommands.Bold, ConstantGetter(true), () => _designer.Editor.Font.Bold);
            AddStateHandler(ARMenuCommands.Italic, ConstantGetter(true), () => _designer.Editor.Font.Italic);
            AddStateHandler(ARMenuCommands.Underline, ConstantGetter(true), () => _designer.Editor.Font.Underline);
            // Alignment is enabled only when the edited control is a TextBox or Label. Each button
            // is checked when it matches the editor's current alignment.
            AddStateHandler(ARMenuCommands.LeftJustify, IsAlignmentEnabled, () => _designer.Editor.TextAlignment == TextAlignment.Left);
            AddStateHandler(ARMenuCommands.RightJustify, IsAlignmentEnabled, () => _designer.Editor.TextAlignment == TextAlignment.Right);
            AddStateHandler(ARMenuCommands.CenterJustify, IsAlignmentEnabled, () => _designer.Editor.TextAlignment == TextAlignment.Center);
            AddStateHandler(ARMenuCommands.FullJustify, IsAlignmentEnabled, () => _designer.Editor.TextAlignment == TextAlignment.Justify);
        }

        private bool IsAlignmentEnabled()
        {
            // Any other control type keeps all four alignment commands disabled.
            return _designer.Control is TextBox || _designer.Control is Label;
        }
    }
}
