/*
 * Shows the current value as text in a white box, as the font button does, but edits through a
 * StyleNameEditor and serves as its own IServiceProvider. SelectValue passes the button itself to
 * EditValue, so service requests made during the edit come to GetService here. GetService tries
 * the item's own services first and falls back to the designer host.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal sealed class ToolStripStyleNameButton : ToolStripDropDownButtonEx, IServiceProvider
	{
		private readonly StyleNameEditor _editor;
		private readonly Designer _designer;
		private object _value;
		private readonly Font _defaultFont = new Font("Tahoma", 8.25f);
		
		public ToolStripStyleNameButton(StyleNameEditor editor, Designer designer)
		{
			this._editor = editor;
			this._designer = designer;
		}

		internal override object Value
		{
			get
			{
				return this._value;
			}
			set
			{
				_value = value;
				Invalidate();
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			string value = _value == null ? string.Empty : _value.ToString();

			Rectangle contentRect = ContentRectangle;
			// Draw border
			Pen borderPen = Enabled ? SystemPens.ActiveBorder : SystemPens.InactiveBorder;
			e.Graphics.DrawRectangle(borderPen, contentRect);
			contentRect.Inflate(-1, -1);

			if (!Enabled) // Draw disabled
				ControlPaint.DrawStringDisabled(e.Graphics, string.Empty, _defaultFont, Color.FromKnownColor(KnownColor.ControlLight), contentRect, null);
			else
			{
				// Fill rectangle with white color
				e.Graphics.FillRectangle(Brushes.White, contentRect);
				// Draw the string
				e.Graphics.DrawString(value, _defaultFont, Brushes.Black, contentRect);
			}
		}

		protected override object SelectValue()
		{
			_editor.Width = this.Width;
			// Assigning through Value rather than the field calls Invalidate, so the new style
			// name is painted.
			Value = _editor.EditValue(this, Value);
			return Value;
		}

		public object GetService(Type serviceType)
		{
			var service = base.GetService(serviceType); // we need owner-specific IPropertyValueUIService & IComponentChangeService, can't switch to designer host here
			if (service != null)
				return service;
			// Reached only when the base lookup returns null; _designer and its DesignerHost must
			// be set at that point, or this line throws.
			return _designer.DesignerHost.GetService(serviceType);
		}
	}
}
