using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Colour picker of the section designer's dialogs: shows the colour beside a drop-down arrow;
	/// a click opens the colour editor (the host's, when the dialog sets Editor) under the control
	/// and a picked colour raises ColorChanged.
	/// </summary>
	internal class DDColorDropDown : UserControl, IServiceProvider, IWindowsFormsEditorService
	{
		private const int ArrowWidth = 14;
		private Color _color = Color.Empty;
		private ToolStripDropDownButtonEx.DropDownForm _dropDownForm;

		public DDColorDropDown()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		public event EventHandler ColorChanged;

		[DefaultValue(typeof(Color), "")]
		public Color Color
		{
			get => _color;
			set
			{
				if (_color == value)
					return;
				_color = value;
				Invalidate();
			}
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ColorEditor Editor { get; set; } = new ColorEditor();

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var bounds = ClientRectangle;
			ControlPaint.DrawBorder3D(e.Graphics, bounds, Border3DStyle.Sunken);
			var swatch = new Rectangle(bounds.X + 3, bounds.Y + 3, Math.Max(0, bounds.Width - ArrowWidth - 6), Math.Max(0, bounds.Height - 6));
			if (_color.IsEmpty)
				e.Graphics.FillRectangle(SystemBrushes.Window, swatch);
			else
				using (var brush = new SolidBrush(_color))
					e.Graphics.FillRectangle(brush, swatch);
			e.Graphics.DrawRectangle(Enabled ? SystemPens.ControlText : SystemPens.GrayText, swatch);
			var arrow = new Rectangle(bounds.Right - ArrowWidth - 2, bounds.Y + 2, ArrowWidth, Math.Max(0, bounds.Height - 4));
			ControlPaint.DrawComboButton(e.Graphics, arrow, Enabled ? ButtonState.Normal : ButtonState.Inactive);
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			var editor = Editor ?? new ColorEditor();
			var value = editor.EditValue(this, _color);
			if (value is Color picked && picked != _color)
			{
				Color = picked;
				ColorChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			return serviceType == typeof(IWindowsFormsEditorService) ? this : GetService(serviceType);
		}

		void IWindowsFormsEditorService.CloseDropDown()
		{
			if (_dropDownForm != null && _dropDownForm.Visible)
			{
				_dropDownForm.Component = null;
				_dropDownForm.Visible = false;
			}
		}

		/// <summary>Shows the editor's control under this one and returns once it is closed.</summary>
		void IWindowsFormsEditorService.DropDownControl(Control control)
		{
			if (_dropDownForm == null)
				_dropDownForm = new ToolStripDropDownButtonEx.DropDownForm(this);
			_dropDownForm.Visible = false;
			_dropDownForm.Component = control;
			_dropDownForm.Location = PointToScreen(new Point(0, Height));
			_dropDownForm.Visible = true;
			control.Focus();
			while (_dropDownForm.Visible)
			{
				Application.DoEvents();
				ToolStripDropDownButtonEx.UnsafeNativeMethods.MsgWaitForMultipleObjects(0, 0, true, 250, 255);
			}
		}

		DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
		{
			return dialog.ShowDialog(this);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_dropDownForm?.Dispose();
			base.Dispose(disposing);
		}
	}
}
