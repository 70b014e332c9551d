/*
 * Routes rich-text editing commands for an in-place rich edit designer. The constructor registers,
 * through the base processor, one handler per menu command that forwards to the designer's
 * DesignTime object, plus state handlers that report whether each command is enabled and its
 * current value. Most formatting commands are enabled only when the content is not HTML. When the
 * report designer's VSHosted flag is set, colour-dialog commands are added that pick a colour,
 * apply it inside a designer-host transaction and mark the report dirty. GetCommandState disables
 * any command this processor can handle while DesignTime has no edit box.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
    internal sealed class RichTextBoxCommandProcessor : StandardCommandProcessor
    {
        /// <summary>
        /// Designer whose DesignTime object receives every forwarded edit, query and key press.
        /// </summary>
        private readonly ReportRichEditDesigner _designer;
        /// <summary>
        /// Component whose site supplies the UI service and the designer host, and whose designer
        /// is looked up as the report designer.
        /// </summary>
        private readonly IComponent _parent;
        /// <summary>
        /// Cache filled by the ReportDesigner property. A null lookup result is not stored, so the
        /// lookup runs again on the next access.
        /// </summary>
        private ReportDesigner.ReportDesigner _reportDesigner;
        /// <summary>
        /// Cache filled by the DesignerHost property, with the same retry on null as the report
        /// designer cache.
        /// </summary>
        private IDesignerHost _designerHost;

        /// <summary>
        /// The fields must be assigned before InitializeHandlersMap runs, because registration
        /// reads ReportDesigner, which resolves through _parent.
        /// </summary>
        public RichTextBoxCommandProcessor(ReportRichEditDesigner designer, IComponent parent)
        {
            _designer = designer;
            _parent = parent;
            InitializeHandlersMap();
        }

        /// <summary>
        /// Handles an arrow key alone or combined with Control, Shift or both, and drops the
        /// modifiers. For example, Keys.Left | Keys.Shift calls KeyPressLeft, the same as plain
        /// Left. Any other combination, such as one that includes Alt, matches no case and does
        /// nothing.
        /// </summary>
        private void ArrowKeyDown(Keys keyCode)
        {
            switch (keyCode)
            {
                case Keys.Down | Keys.Control:
                case Keys.Down | Keys.Shift:
                case Keys.Down | Keys.Control | Keys.Shift:
                case Keys.Down:
                    _designer.DesignTime.KeyPressDown();
                    break;
                case Keys.Right | Keys.Control:
                case Keys.Right | Keys.Shift:
                case Keys.Right | Keys.Control | Keys.Shift:
                case Keys.Right:
                    _designer.DesignTime.KeyPressRight();
                    break;
                case Keys.Left | Keys.Control:
                case Keys.Left | Keys.Shift:
                case Keys.Left | Keys.Control | Keys.Shift:
                case Keys.Left:
                    _designer.DesignTime.KeyPressLeft();
                    break;
                case Keys.Up | Keys.Control:
                case Keys.Up | Keys.Shift:
                case Keys.Up | Keys.Control | Keys.Shift:
                case Keys.Up:
                    _designer.DesignTime.KeyPressUp();
                    break;
            }
        }

        private void InsertNewField()
        {
            // The body either returns or breaks on its first pass, so only the site of _parent is
            // ever consulted.
            for (IComponent parent = _parent; parent != null; parent = parent.Site as IComponent)
            {
                var uiSvs = parent.Site.GetService(typeof(IUIService)) as IUIService;
                // Without an IUIService no dialog can be shown, so nothing is inserted.
                if (uiSvs == null)
                {
                    return;
                }

                var dlg = new RichEditInsertFieldDlg();
                // The field name is inserted only on OK. Cancelling leaves the text unchanged.
                if (uiSvs.ShowDialog(dlg) == DialogResult.OK)
                {
                    _designer.DesignTime.InsertField(dlg.FieldName);
                }

                break;
            }
        }

        /// <summary>
        /// Handlers receive the command's parameter as o. Font size and name read it with "as
        /// string", so any other type arrives as null. The colour handlers unbox it and expect a
        /// System.Drawing.Color.
        /// </summary>
        private void InitializeHandlersMap()
        {
            AddMenuCommandHandler(ARMenuCommands.Bold, (o) => _designer.DesignTime.ToggleSelBold());
            AddMenuCommandHandler(ARMenuCommands.Italic, (o) => _designer.DesignTime.ToggleSelItalic());
            AddMenuCommandHandler(ARMenuCommands.Underline, (o) => _designer.DesignTime.ToggleSelUnderline());
            AddMenuCommandHandler(ARMenuCommands.LeftJustify, (o) => _designer.DesignTime.SetSelAlignment(TextAlignment.Left));
            AddMenuCommandHandler(ARMenuCommands.RightJustify, (o) => _designer.DesignTime.SetSelAlignment(TextAlignment.Right));
            AddMenuCommandHandler(ARMenuCommands.CenterJustify, (o) => _designer.DesignTime.SetSelAlignment(TextAlignment.Center));
            AddMenuCommandHandler(ARMenuCommands.FullJustify, (o) => _designer.DesignTime.SetSelAlignment(TextAlignment.Justify));
            AddMenuCommandHandler(StandardCommands.Delete, (o) => _designer.DesignTime.EditDelete());
            AddMenuCommandHandler(StandardCommands.Copy, (o) => _designer.DesignTime.EditCopy());
            AddMenuCommandHandler(StandardCommands.Cut, (o) => _designer.DesignTime.EditCut());
            AddMenuCommandHandler(StandardCommands.Paste, (o) => _designer.DesignTime.EditPaste());
            AddMenuCommandHandler(StandardCommands.Undo, (o) => _designer.DesignTime.EditUndo());
            AddMenuCommandHandler(StandardCommands.Redo, (o) => _designer.DesignTime.EditRedo());
            AddMenuCommandHandler(ARMenuCommands.Bullets, (o) => _designer.DesignTime.ToggleBullet());
            AddMenuCommandHandler(ARMenuCommands.Indent, (o) => _designer.DesignTime.Indent());
            AddMenuCommandHandler(ARMenuCommands.Outdent, (o) => _designer.DesignTime.Outdent());
            AddMenuCommandHandler(ARMenuCommands.InsertField, (o) => InsertNewField());
            AddMenuCommandHandler(StandardCommands.SelectAll, (o) => _designer.DesignTime.SelectAll());
            AddMenuCommandHandler(ARMenuCommands.FontSize, (o) => _designer.DesignTime.SetSelFontSize(o as string));
            AddMenuCommandHandler(ARMenuCommands.FontName, (o) => _designer.DesignTime.SetSelFontName(o as string));
            // This sets the colour directly, outside the transaction and dirty-marking that
            // SetForeColor performs.
            AddMenuCommandHandler(ARMenuCommands.ForeColor, (o) => ((IRichEditDesignTarget)_designer.DesignTime).ForeColor = (System.Drawing.Color)o);
            AddMenuCommandHandler(ARMenuCommands.BackColor, (o) => ((IRichEditDesignTarget)_designer.DesignTime).SelectionBackColor = (System.Drawing.Color)o);
            // Both commands leave text editing through ISupportsActivation, using CloseDesigner
            // and CloseImmediate respectively.
            AddMenuCommandHandler(ARMenuCommands.ToggleEditMode, (obj) => ((ISupportsActivation)_designer).CloseDesigner());
            AddMenuCommandHandler(ARMenuCommands.ParentSelection, (obj) => ((ISupportsActivation)_designer).CloseImmediate());
            AddMenuCommandHandler(ARMenuCommands.ArrowKey, (obj) => ArrowKeyDown((Keys)obj));

            // Each state handler pairs an enabled test with a value. Cut uses the copy test, so it
            // is enabled exactly when Copy is.
            this.AddStateHandler(StandardCommands.Delete, () => _designer.DesignTime.CanEditDelete(), Fn(false));
            this.AddStateHandler(StandardCommands.Cut, () => _designer.DesignTime.CanEditCopy(), Fn(false));
            this.AddStateHandler(StandardCommands.Copy, () => _designer.DesignTime.CanEditCopy(), Fn(false));
            this.AddStateHandler(StandardCommands.Paste, () => _designer.DesignTime.CanEditPaste(), Fn(false));
            this.AddStateHandler(StandardCommands.SelectAll, Fn(true), Fn(false));

            this.AddStateHandler(ARMenuCommands.InsertField, Fn(true), Fn(false));
            // IsHtml is read once, here, when the argument to Fn is evaluated, so these enabled
            // states reflect the content type at construction.
            this.AddStateHandler(ARMenuCommands.Bold, Fn(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.FontBold);
            this.AddStateHandler(ARMenuCommands.Italic, Fn(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.FontItalic);
            this.AddStateHandler(ARMenuCommands.Underline, Fn(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.FontUnderline);
            this.AddStateHandler(ARMenuCommands.LeftJustify, Fn(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelAlignment() == (int)HorizontalAlignment.Left);
            this.AddStateHandler(ARMenuCommands.RightJustify, Fn(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelAlignment() == (int)HorizontalAlignment.Right);
            this.AddStateHandler(ARMenuCommands.CenterJustify, Fn(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelAlignment() == (int)HorizontalAlignment.Center);
            // Full justify never reports a current value, because the WinForms HorizontalAlignment
            // enum used by the other three comparisons has only Left, Right and Center.
            this.AddStateHandler(ARMenuCommands.FullJustify, Fn(!_designer.DesignTime.IsHtml), Fn(false));
            this.AddStateHandler(ARMenuCommands.Bullets, Fn(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.ParagraphBullet);
            this.AddStateHandler(ARMenuCommands.Indent, Fn(!_designer.DesignTime.IsHtml), Fn(false));
            this.AddStateHandler(ARMenuCommands.Outdent, Fn(!_designer.DesignTime.IsHtml), Fn(false));
            this.AddStateHandler(ARMenuCommands.FontSize, Fn(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelFontSize());
            this.AddStateHandler(ARMenuCommands.FontName, Fn(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelFontName());
            this.AddStateHandler(ARMenuCommands.ForeColor, Fn(!_designer.DesignTime.IsHtml), () => ((IRichEditDesignTarget)_designer.DesignTime).ForeColor);
            this.AddStateHandler(ARMenuCommands.BackColor, Fn(!_designer.DesignTime.IsHtml), () => ((IRichEditDesignTarget)_designer.DesignTime).BackColor);

            // Reading ReportDesigner here triggers the lazy lookup through the designer host.
            if (ReportDesigner != null && ReportDesigner.VSHosted)
            {
                AddMenuCommandHandler(ARMenuCommands.ForeColorDlg, ShowForeColorDlg);
                AddMenuCommandHandler(ARMenuCommands.BackColorDlg, ShowBackColorDlg);
                this.AddStateHandler(ARMenuCommands.ForeColorDlg, Fn(!_designer.DesignTime.IsHtml), () => ((IRichEditDesignTarget)_designer.DesignTime).ForeColor);
                this.AddStateHandler(ARMenuCommands.BackColorDlg, Fn(!_designer.DesignTime.IsHtml), () => ((IRichEditDesignTarget)_designer.DesignTime).BackColor);
            }
        }

        /// <summary>
        /// Creates a ColorChooser seeded with the current fore colour and reads its Color back. An
        /// Empty result falls back to the current colour, which SetForeColor then ignores as
        /// unchanged.
        /// </summary>
        private void ShowForeColorDlg(object obj)
        {
            var res = new ColorChooser(DesignerHost) { Color = ((IRichEditDesignTarget)_designer.DesignTime).ForeColor }.Color;
            var c = res != System.Drawing.Color.Empty ? res : ((IRichEditDesignTarget)_designer.DesignTime).ForeColor;
            SetForeColor(c);
        }

        /// <summary>
        /// Mirrors ShowForeColorDlg for the background. The chooser is seeded with BackColor, and
        /// the result is applied as the selection background.
        /// </summary>
        private void ShowBackColorDlg(object obj)
        {
            var res = new ColorChooser(DesignerHost) { Color = ((IRichEditDesignTarget)_designer.DesignTime).BackColor }.Color;
            var c = res != System.Drawing.Color.Empty ? res : ((IRichEditDesignTarget)_designer.DesignTime).BackColor;
            SetBackColor(c);
        }

        /// <summary>
        /// Returns early for null or an unchanged colour. Comparing ToArgb treats Color.Red and
        /// Color.FromArgb(255, 0, 0) as equal, whereas Color equality would not. Otherwise it
        /// applies the colour in a designer-host transaction labelled with a resource string, then
        /// flags the report as modified.
        /// </summary>
        private void SetForeColor(System.Drawing.Color? c)
        {
            if (!c.HasValue || c.Value.ToArgb() == ((IRichEditDesignTarget)_designer.DesignTime).ForeColor.ToArgb())
                return;

            BehaviorsImpl.DoTransaction(DesignerHost, CommonResources.Transaction_ForeColorChange,
                (_) => ((IRichEditDesignTarget)_designer.DesignTime).ForeColor = c.Value);

            if (ReportDesigner.Report != null)
                ReportDesigner.Report.IsDirty = true;
        }

        /// <summary>
        /// Checks for a change against BackColor but writes SelectionBackColor inside the
        /// transaction, then flags the report as modified.
        /// </summary>
        private void SetBackColor(System.Drawing.Color? c)
        {
            if (!c.HasValue || c.Value.ToArgb() == ((IRichEditDesignTarget)_designer.DesignTime).BackColor.ToArgb())
                return;

            BehaviorsImpl.DoTransaction(DesignerHost, CommonResources.Transaction_BackColorChange,
                (_) => ((IRichEditDesignTarget)_designer.DesignTime).SelectionBackColor = c.Value);

            if (ReportDesigner.Report != null)
                ReportDesigner.Report.IsDirty = true;
        }

        /// <summary>
        /// Resolved on first successful use from the designer host, by asking for the designer of
        /// _parent. The "as" cast yields null if that designer is some other type.
        /// </summary>
        private ReportDesigner.ReportDesigner ReportDesigner => 
            _reportDesigner ?? (_reportDesigner = DesignerHost.GetDesigner(_parent) as ReportDesigner.ReportDesigner);
        /// <summary>
        /// Taken from the container of the parent's site. Null-conditional access yields null when
        /// the parent or its site is missing.
        /// </summary>
        private IDesignerHost DesignerHost => _designerHost ?? (_designerHost = _parent?.Site?.Container as IDesignerHost);

        /// <summary>
        /// Reports a command as disabled when this processor handles it and DesignTime.EditBox is
        /// null, so rich-text commands are unavailable until an edit box exists. Otherwise the base
        /// implementation supplies the state.
        /// </summary>
        public override CommandState GetCommandState(CommandID id)
        {
            return (CanProcessCommand(id) && _designer.DesignTime.EditBox == null) ? new CommandState(false) : base.GetCommandState(id);
        }
    }
}
