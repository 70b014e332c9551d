/*
 * Draws a button face as a filled swatch of the current color with a small black down-pointing
 * triangle at its right edge, and opens a full color dialog on click. Every assignment to Color,
 * whether from the dialog or from code, raises ColorChanged. Text always reads as empty.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ThemeEditor
{
	internal sealed class ColorPickerButton : System.Windows.Forms.Button
	{
		private const int Shift = 4;
		private const int ArrowRectWidth = 12;

		private System.Drawing.Color _color;
		private System.Drawing.Rectangle _colorRect;
		private System.Drawing.Rectangle _arrowRect;

		public event System.EventHandler ColorChanged;

		public override string Text { get => string.Empty; set => base.Text = value; }

		public System.Drawing.Color Color
		{
			get => _color;
			// Raises ColorChanged on every assignment, even when the new value equals the old one.
			set
			{
				_color = value;
				this.OnColorChanged();
			}
		}

		private void OnColorChanged()
		{
			if (this.ColorChanged == null)
			{
				return;
			}

			if (this.InvokeRequired)
			{
				this.Invoke(this.ColorChanged, new object[] { new System.EventArgs() });
			}
			else
			{
				this.ColorChanged(this, new System.EventArgs());
			}
		}

		protected override void OnClick(System.EventArgs e)
		{
			base.OnClick(e);
			var dialog = new System.Windows.Forms.ColorDialog { AllowFullOpen = true, FullOpen = true };
			// Cancelling the dialog leaves the color unchanged and raises no event.
			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				this.Color = dialog.Color;
			}
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
		{
			base.OnPaint(pevent);
			// For a 100x24 button: the arrow area is (84, 4, 12x16) and the swatch is (4, 4,
			// 80x16).
			_arrowRect = new System.Drawing.Rectangle(this.Width - Shift - ArrowRectWidth, Shift, ArrowRectWidth, this.Height - 8);
			_colorRect = new System.Drawing.Rectangle(Shift, Shift, this.Width - ArrowRectWidth - 8, this.Height - 8);
			pevent.Graphics.FillRectangle(new System.Drawing.SolidBrush(_color), _colorRect);
			// Integer division sets the triangle corners; for arrow area (84, 4, 12x16) they are
			// (87, 9), (93, 9) and (90, 14).
			System.Drawing.Point[] colorRectPoints =
			{
				new System.Drawing.Point(_arrowRect.X + _arrowRect.Width / 4, _arrowRect.Y + _arrowRect.Height / 3),
				new System.Drawing.Point(_arrowRect.X + 3 * _arrowRect.Width / 4, _arrowRect.Y + _arrowRect.Height / 3),
				new System.Drawing.Point(_arrowRect.X + _arrowRect.Width / 2, _arrowRect.Y + 2 * _arrowRect.Height / 3),
			};
			pevent.Graphics.FillPolygon(System.Drawing.Brushes.Black, colorRectPoints);
		}
	}
}
