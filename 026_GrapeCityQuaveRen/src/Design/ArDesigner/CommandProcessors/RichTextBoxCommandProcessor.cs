/*
 * Routes menu commands and command-state queries for a rich text control being edited in place to
 * its design-time editing surface. The constructor fills the base class's handler maps once. Each
 * command ID gets an action that forwards to _designer.DesignTime, plus a state handler that pairs
 * an enabled getter with a value getter. The colour-dialog commands are added only when the report
 * designer is VS-hosted. Colour changes run inside a designer transaction and mark the report
 * dirty. GetCommandState overrides the registered states while the editing surface has no edit
 * box.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	internal sealed class RichTextBoxCommandProcessor : StandardCommandProcessor
	{
		/// <summary>
		/// Supplies DesignTime, the editing surface every handler forwards to, and the
		/// CloseDesigner and CloseImmediate calls that leave in-place editing.
		/// </summary>
		private readonly Designers.ReportRichEditDesigner _designer;
		/// <summary>
		/// The component whose site supplies the IUIService and the designer host, and whose
		/// designer is looked up as the ReportDesigner. If it is null, field insertion does
		/// nothing.
		/// </summary>
		private readonly IComponent _parent;

		/// <summary>
		/// Both caches are filled lazily by the ReportDesigner and DesignerHost properties below.
		/// </summary>
		private ReportDesigner.ReportDesigner _reportDesigner;
		private IDesignerHost _designerHost;

		public RichTextBoxCommandProcessor(Designers.ReportRichEditDesigner designer, IComponent parent)
		{
			_designer = designer;
			_parent = parent;

			// Registration reads IsHtml and ReportDesigner right now, so both must already be
			// available when the processor is built.
			InitializeHandlersMap();
		}

		/// <summary>
		/// keyCode carries modifier flags. Every Shift and Control combination maps to the same
		/// call as the bare arrow, so the modifier is dropped. Any other combination, such as
		/// Alt+Up, matches no case and does nothing.
		/// </summary>
		private void ArrowKeyDown(Keys keyCode)
		{
			switch (keyCode)
			{
				case Keys.Up | Keys.Shift:
				case Keys.Up | Keys.Control:
				case Keys.Up | Keys.Shift | Keys.Control:
				case Keys.Up:
					_designer.DesignTime.KeyPressUp();
					break;
				case Keys.Left:
				case Keys.Left | Keys.Shift:
				case Keys.Left | Keys.Control:
				case Keys.Left | Keys.Shift | Keys.Control:
					_designer.DesignTime.KeyPressLeft();
					return;
				case Keys.Right:
				case Keys.Right | Keys.Shift:
				case Keys.Right | Keys.Control:
				case Keys.Right | Keys.Shift | Keys.Control:
					_designer.DesignTime.KeyPressRight();
					break;
				case Keys.Down:
				case Keys.Down | Keys.Shift:
				case Keys.Down | Keys.Control:
				case Keys.Down | Keys.Shift | Keys.Control:
					_designer.DesignTime.KeyPressDown();
					break;
			}
		}

		private void InsertNewField()
		{
			// Without a parent there is no site to ask for the UI service.
			if (_parent == null)
				return;

			var service = _parent.Site.GetService(typeof(IUIService)) as IUIService;

			if (service == null)
				return;

			var dialog = new Dialogs.RichEditInsertFieldDlg();
			// Only OK inserts the chosen field name; any other result leaves the text unchanged.
			if (service.ShowDialog(dialog) == DialogResult.OK)
			{
				_designer.DesignTime.InsertField(dialog.FieldName);
			}
		}

		private void InitializeHandlersMap()
		{
			// o is the command's parameter. FontSize and FontName take it with "as string", so a
			// non-string arrives as null. ForeColor and BackColor unbox it, so anything other than
			// a boxed Color throws.
			AddMenuCommandHandler(ARMenuCommands.Bold, o => _designer.DesignTime.ToggleSelBold());
			AddMenuCommandHandler(ARMenuCommands.Italic, o => _designer.DesignTime.ToggleSelItalic());
			AddMenuCommandHandler(ARMenuCommands.Underline, o => _designer.DesignTime.ToggleSelUnderline());
			AddMenuCommandHandler(ARMenuCommands.LeftJustify, o => _designer.DesignTime.SetSelAlignment(GrapeCity.QuaveRen.Drawing.TextAlignment.Left));
			AddMenuCommandHandler(ARMenuCommands.RightJustify, o => _designer.DesignTime.SetSelAlignment(GrapeCity.QuaveRen.Drawing.TextAlignment.Right));
			AddMenuCommandHandler(ARMenuCommands.CenterJustify, o => _designer.DesignTime.SetSelAlignment(GrapeCity.QuaveRen.Drawing.TextAlignment.Center));
			AddMenuCommandHandler(ARMenuCommands.FullJustify, o => _designer.DesignTime.SetSelAlignment(GrapeCity.QuaveRen.Drawing.TextAlignment.Justify));
			AddMenuCommandHandler(StandardCommands.Delete, o => _designer.DesignTime.EditDelete());
			AddMenuCommandHandler(StandardCommands.Copy, o => _designer.DesignTime.EditCopy());
			AddMenuCommandHandler(StandardCommands.Cut, o => _designer.DesignTime.EditCut());
			AddMenuCommandHandler(StandardCommands.Paste, o => _designer.DesignTime.EditPaste());
			AddMenuCommandHandler(StandardCommands.Undo, o => _designer.DesignTime.EditUndo());
			AddMenuCommandHandler(StandardCommands.Redo, o => _designer.DesignTime.EditRedo());
			AddMenuCommandHandler(ARMenuCommands.Bullets, o => _designer.DesignTime.ToggleBullet());
			AddMenuCommandHandler(ARMenuCommands.Indent, o => _designer.DesignTime.Indent());
			AddMenuCommandHandler(ARMenuCommands.Outdent, o => _designer.DesignTime.Outdent());
			AddMenuCommandHandler(ARMenuCommands.InsertField, o => InsertNewField());
			AddMenuCommandHandler(StandardCommands.SelectAll, o => _designer.DesignTime.SelectAll());
			AddMenuCommandHandler(ARMenuCommands.FontSize, o => _designer.DesignTime.SetSelFontSize(o as string));
			AddMenuCommandHandler(ARMenuCommands.FontName, o => _designer.DesignTime.SetSelFontName(o as string));
			AddMenuCommandHandler(ARMenuCommands.ForeColor, o => ((IRichEditDesignTarget)_designer.DesignTime).ForeColor = (Color)o);
			AddMenuCommandHandler(ARMenuCommands.BackColor, o => ((IRichEditDesignTarget)_designer.DesignTime).SelectionBackColor = (Color)o);
			// ToggleEditMode and ParentSelection both end in-place editing, through CloseDesigner
			// and CloseImmediate respectively.
			AddMenuCommandHandler(ARMenuCommands.ToggleEditMode, _ => _designer.CloseDesigner());
			AddMenuCommandHandler(ARMenuCommands.ParentSelection, _ => _designer.CloseImmediate());
			AddMenuCommandHandler(ARMenuCommands.ArrowKey, obj => ArrowKeyDown((Keys)obj));

			// Each state handler gets an enabled getter first and a value getter second. Cut
			// shares Copy's CanEditCopy test.
			AddStateHandler(StandardCommands.Delete, () => _designer.DesignTime.CanEditDelete(), ConstantGetter(false));
			AddStateHandler(StandardCommands.Cut, () => _designer.DesignTime.CanEditCopy(), ConstantGetter(false));
			AddStateHandler(StandardCommands.Copy, () => _designer.DesignTime.CanEditCopy(), ConstantGetter(false));
			AddStateHandler(StandardCommands.Paste, () => _designer.DesignTime.CanEditPaste(), ConstantGetter(false));
			AddStateHandler(StandardCommands.SelectAll, ConstantGetter(true), ConstantGetter(false));
			AddStateHandler(ARMenuCommands.InsertField, ConstantGetter(true), ConstantGetter(false));
			// ConstantGetter(!IsHtml) is evaluated once, here. The formatting commands therefore
			// keep the enabled state that matches IsHtml at construction, and a later change is
			// not reflected.
			AddStateHandler(ARMenuCommands.Bold, ConstantGetter(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.FontBold);
			AddStateHandler(ARMenuCommands.Italic, ConstantGetter(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.FontItalic);
			AddStateHandler(ARMenuCommands.Underline, ConstantGetter(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.FontUnderline);
			// Alignment codes used here are 0 for left, 1 for right and 2 for center.
			// FullJustify's value is fixed at false.
			AddStateHandler(ARMenuCommands.LeftJustify, ConstantGetter(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelAlignment() == 0);
			AddStateHandler(ARMenuCommands.RightJustify, ConstantGetter(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelAlignment() == 1);
			AddStateHandler(ARMenuCommands.CenterJustify, ConstantGetter(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelAlignment() == 2);
			AddStateHandler(ARMenuCommands.FullJustify, ConstantGetter(!_designer.DesignTime.IsHtml), ConstantGetter(false));
			AddStateHandler(ARMenuCommands.Bullets, ConstantGetter(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.ParagraphBullet);
			AddStateHandler(ARMenuCommands.Indent, ConstantGetter(!_designer.DesignTime.IsHtml), ConstantGetter(false));
			AddStateHandler(ARMenuCommands.Outdent, ConstantGetter(!_designer.DesignTime.IsHtml), ConstantGetter(false));
			AddStateHandler(ARMenuCommands.FontSize, ConstantGetter(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelFontSize());
			AddStateHandler(ARMenuCommands.FontName, ConstantGetter(!_designer.DesignTime.IsHtml), () => _designer.DesignTime.GetSelFontName());
			AddStateHandler(ARMenuCommands.ForeColor, ConstantGetter(!_designer.DesignTime.IsHtml), () => ((IRichEditDesignTarget)_designer.DesignTime).ForeColor);
			AddStateHandler(ARMenuCommands.BackColor, ConstantGetter(!_designer.DesignTime.IsHtml), () => ((IRichEditDesignTarget)_designer.DesignTime).BackColor);

			// Only when ReportDesigner.VSHosted is true do the dialog-based colour commands exist.
			// This first access also caches the report designer.
			if (ReportDesigner != null && ReportDesigner.VSHosted)
			{
				AddMenuCommandHandler(ARMenuCommands.ForeColorDlg, ShowForeColorDlg);
				AddMenuCommandHandler(ARMenuCommands.BackColorDlg, ShowBackColorDlg);
				AddStateHandler(ARMenuCommands.ForeColorDlg, ConstantGetter(!_designer.DesignTime.IsHtml), () => ((IRichEditDesignTarget)_designer.DesignTime).ForeColor);
				AddStateHandler(ARMenuCommands.BackColorDlg, ConstantGetter(!_designer.DesignTime.IsHtml), () => ((IRichEditDesignTarget)_designer.DesignTime).BackColor);
			}
		}

		private void ShowForeColorDlg(object obj)
		{
			var chooser = new DdrDesigner.Services.UI.ColorChooser(DesignerHost)
			{
				Color = ((IRichEditDesignTarget)_designer.DesignTime).ForeColor
			};

			// The chooser's Color is read back; Color.Empty means no colour was picked, so nothing
			// is applied.
			var result = chooser.Color;

			if (result == Color.Empty)
				return;

			SetForeColor(result);
		}

		private void ShowBackColorDlg(object obj)
		{
			var chooser = new DdrDesigner.Services.UI.ColorChooser(DesignerHost)
			{
				Color = ((IRichEditDesignTarget)_designer.DesignTime).BackColor
			};
			var result = chooser.Color;

			if (result == Color.Empty)
				return;
			SetBackColor(result);
		}

		private void SetForeColor(Color? c)
		{
			if (c == null)
				return;
			// Colours are compared by ARGB, so Color.Red and Color.FromArgb(255, 0, 0) count as
			// equal. An unchanged colour opens no transaction and leaves the dirty flag alone.
			if (((IRichEditDesignTarget)_designer.DesignTime).ForeColor.ToArgb() == c.Value.ToArgb())
				return;

			// The write happens inside a designer transaction labelled with the resource text.
			// Afterwards a loaded report is flagged dirty.
			Behaviors.BehaviorsImpl.DoTransaction(DesignerHost, Resources.CommonResources.Transaction_ForeColorChange,
				o => ((IRichEditDesignTarget)_designer.DesignTime).ForeColor = c.Value);
			if (ReportDesigner.Report != null)
				ReportDesigner.Report.IsDirty = true;
		}

		private void SetBackColor(Color? c)
		{
			if (c == null)
				return;
			// The current BackColor is compared here, while the transaction below writes
			// SelectionBackColor.
			if (((IRichEditDesignTarget)_designer.DesignTime).BackColor.ToArgb() == c.Value.ToArgb())
				return;

			Behaviors.BehaviorsImpl.DoTransaction(DesignerHost, Resources.CommonResources.Transaction_BackColorChange,
				o => ((IRichEditDesignTarget)_designer.DesignTime).SelectionBackColor = c.Value);
			if (ReportDesigner.Report != null)
				ReportDesigner.Report.IsDirty = true;
		}

		/// <summary>
		/// Only a successful lookup is cached, so a null result is retried on the next access.
		/// </summary>
		private ReportDesigner.ReportDesigner ReportDesigner
		{
			get
			{
				if (_reportDesigner != null)
					return _reportDesigner;

				_reportDesigner = DesignerHost.GetDesigner(_parent) as ReportDesigner.ReportDesigner;

				return _reportDesigner;
			}
		}

		/// <summary>
		/// Stays null while the parent or its site is missing. Once the site's container is found,
		/// it is kept.
		/// </summary>
		private IDesignerHost DesignerHost
		{
			get
			{
				if (_designerHost == null && _parent != null && _parent.Site != null)
				{
					_designerHost = _parent.Site.Container as IDesignerHost;
				}

				return _designerHost;
			}
		}

		/// <summary>
		/// For a command registered here, a missing EditBox yields new CommandState(false, null)
		/// instead of the registered handlers' result. Commands not handled here always go to the
		/// base.
		/// </summary>
		public override CommandState GetCommandState(CommandID id)
		{
			return CanProcessCommand(id) && _designer.DesignTime.EditBox == null ? new CommandState(false, null) : base.GetCommandState(id);
		}
	}
}
