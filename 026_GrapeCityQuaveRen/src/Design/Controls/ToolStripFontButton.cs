/*
 * Toolbar drop-down button that shows its current value as text in a white box and edits it
 * through a BaseFontEditor supplied by the caller. SelectValue hands the current value to the
 * editor and stores the result. The Value setter repaints the button, so the shown text keeps up
 * with each change.
 */
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	internal sealed class ToolStripFontButton : ToolStripDropDownButtonEx
	{
		private readonly BaseFontEditor _editor;
		private object _value;
		private readonly Font _defaultFont = new Font("Tahoma", 8.25f);

		public ToolStripFontButton(BaseFontEditor editor)
		{
			this._editor = editor;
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
			// Shrinks the rectangle by one pixel on each side so the fill and the text stay inside
			// the border just drawn.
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
			// Assigning through Value rather than the field calls Invalidate, so the edited value
			// is repainted.
			Value = _editor.EditValue(this, Value);
			return Value;
		}
	}
}
