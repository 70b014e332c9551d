using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.Controls
{
	/// <summary>
	/// A choice tile of the flat new-report dialog: icon, title and description; it takes the hover
	/// colour under the mouse, draws a frame in FocusBorderColor while focused, and a click raises
	/// PlateClick.
	/// </summary>
	internal class Plate : Control
	{
		private string _title;
		private string _description;
		private Image _icon;
		private bool _hover;

		public Plate()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw
				| ControlStyles.Selectable | ControlStyles.UserPaint, true);
		}

		public event EventHandler PlateClick;

		public string Title
		{
			get => _title;
			set
			{
				_title = value;
				Invalidate();
			}
		}

		public string Description
		{
			get => _description;
			set
			{
				_description = value;
				Invalidate();
			}
		}

		[DefaultValue(null)]
		public Image Icon
		{
			get => _icon;
			set
			{
				_icon = value;
				Invalidate();
			}
		}

		public Color HoverColor { get; set; } = SystemColors.ControlDark;

		public Color FocusBorderColor { get; set; } = SystemColors.ControlDarkDark;

		protected override void OnMouseEnter(EventArgs e)
		{
			_hover = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			_hover = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button != MouseButtons.Left)
				return;
			Focus();
			PlateClick?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var g = e.Graphics;
			var bounds = ClientRectangle;
			using (var back = new SolidBrush(_hover ? HoverColor : BackColor))
				g.FillRectangle(back, bounds);

			var left = Padding.Left + 8;
			if (_icon != null)
			{
				g.DrawImage(_icon, left, bounds.Y + (bounds.Height - _icon.Height) / 2, _icon.Width, _icon.Height);
				left += _icon.Width + 8;
			}
			var textWidth = Math.Max(0, bounds.Right - left - 8);
			using (var titleFont = new Font(Font.FontFamily, Font.Size * 1.3f, FontStyle.Bold))
			{
				var titleHeight = titleFont.Height;
				TextRenderer.DrawText(g, _title, titleFont, new Rectangle(left, bounds.Y + 8, textWidth, titleHeight), ForeColor,
					TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
				TextRenderer.DrawText(g, _description, Font,
					new Rectangle(left, bounds.Y + 12 + titleHeight, textWidth, Math.Max(0, bounds.Height - titleHeight - 16)), ForeColor,
					TextFormatFlags.Left | TextFormatFlags.WordBreak | TextFormatFlags.EndEllipsis);
			}

			if (Focused)
				using (var pen = new Pen(FocusBorderColor))
					g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
		}
	}
}
