using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;

namespace GrapeCity.QuaveRen.Chart.Win.Designer.ToolBtns
{
	using Graphics = System.Drawing.Graphics;

	/// <summary>
	/// The text angle drop-down of the font toolbar. Its face shows a letter turned by the angle;
	/// the drop-down holds an AnglePicker.
	/// </summary>
	internal class AngleToolBtn : ToolStripDropDown, IButtonRenderer
	{
		private readonly AnglePicker control = new AnglePicker();

		public AngleToolBtn()
		{
			control.Size = new Size(150, 150);
			// The picker host stays hidden until the button is first drawn.
			Items.Add(new ToolStripControlHost(control) { AutoSize = false, Size = control.Size, Visible = false });
		}

		internal AnglePicker Control => control;

		/// <summary>
		/// The angle in degrees, -90 to 90.
		/// </summary>
		public int Angle
		{
			get => control.Angle;
			set => control.Angle = value;
		}

		void IButtonRenderer.Draw(Graphics g, Rectangle bounds, bool enabled, bool pressed, bool hot)
		{
			Items[0].Visible = true;
			// The rightmost 12 pixels are left for the arrow drawn by the toolbar renderer.
			var face = new RectangleF(bounds.X, bounds.Y, bounds.Width - 12, bounds.Height);
			GraphicsState state = g.Save();
			g.TranslateTransform(face.X + face.Width / 2, face.Y + face.Height / 2);
			g.RotateTransform(-Angle);
			using (var font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold))
			using (var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
				g.DrawString("ab", font, enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, PointF.Empty, format);
			g.Restore(state);
		}
	}

	/// <summary>
	/// Picks a text angle from -90 to 90 degrees: by clicking on the dial (the angle from its centre
	/// to the mouse, in steps of 15) or by typing it. Picked is raised for each choice.
	/// </summary>
	internal sealed class AnglePicker : UserControl
	{
		private readonly FlickerFreePanel dial = new FlickerFreePanel();
		private readonly NumericUpDown number = new NumericUpDown();
		private int angle;

		public event EventHandler Picked;

		public AnglePicker()
		{
			number.Minimum = -90;
			number.Maximum = 90;
			number.Dock = DockStyle.Bottom;
			number.ValueChanged += (s, e) =>
			{
				if (angle != (int)number.Value)
				{
					angle = (int)number.Value;
					dial.Invalidate();
					Picked?.Invoke(this, EventArgs.Empty);
				}
			};
			dial.Dock = DockStyle.Fill;
			dial.Paint += Dial_Paint;
			dial.MouseUp += Dial_MouseUp;
			Controls.Add(dial);
			Controls.Add(number);
			AccessibleName = strings.ChooseTextAngle;
		}

		public int Angle
		{
			get => angle;
			set
			{
				angle = Math.Max(-90, Math.Min(90, value));
				number.Value = angle;
				dial.Invalidate();
			}
		}

		private Point Center => new Point(dial.Width / 4, dial.Height / 2);

		private int Radius => Math.Max(1, Math.Min(dial.Width * 3 / 4, dial.Height / 2) - 6);

		private void Dial_Paint(object sender, PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			Point c = Center;
			int r = Radius;
			g.DrawArc(SystemPens.ControlDark, c.X - r, c.Y - r, 2 * r, 2 * r, -90, 180);
			for (int a = -90; a <= 90; a += 15)
			{
				double rad = a * Math.PI / 180;
				var outer = new PointF(c.X + (float)(r * Math.Cos(rad)), c.Y - (float)(r * Math.Sin(rad)));
				g.FillEllipse(a == angle ? SystemBrushes.Highlight : SystemBrushes.ControlDark, outer.X - 2, outer.Y - 2, 4, 4);
			}
			double current = angle * Math.PI / 180;
			g.DrawLine(SystemPens.ControlText, c, new PointF(c.X + (float)(r * Math.Cos(current)), c.Y - (float)(r * Math.Sin(current))));
		}

		private void Dial_MouseUp(object sender, MouseEventArgs e)
		{
			Point c = Center;
			double degrees = Math.Atan2(c.Y - e.Y, Math.Max(0, e.X - c.X)) * 180 / Math.PI;
			int picked = (int)Math.Round(degrees / 15) * 15;
			Angle = picked;
			Picked?.Invoke(this, EventArgs.Empty);
			(Parent as ToolStripDropDown)?.Close(ToolStripDropDownCloseReason.ItemClicked);
		}
	}
}
