using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Flat image button of the border dialog's presets: the image is drawn centred, with a frame
	/// while the mouse is over the button or it is pressed.
	/// </summary>
	internal class SleekButton : UserControl
	{
		private Image _image;
		private bool _hover;
		private bool _pressed;

		public SleekButton()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
		}

		[DefaultValue(null)]
		public Image Image
		{
			get => _image;
			set
			{
				_image = value;
				Invalidate();
			}
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			_hover = true;
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			_hover = _pressed = false;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			_pressed = e.Button == MouseButtons.Left;
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			_pressed = false;
			Invalidate();
			base.OnMouseUp(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			var bounds = ClientRectangle;
			if (_image != null)
			{
				var x = bounds.X + (bounds.Width - _image.Width) / 2;
				var y = bounds.Y + (bounds.Height - _image.Height) / 2;
				if (Enabled)
					e.Graphics.DrawImage(_image, x, y, _image.Width, _image.Height);
				else
					ControlPaint.DrawImageDisabled(e.Graphics, _image, x, y, BackColor);
			}
			if (Enabled && (_hover || _pressed))
				ControlPaint.DrawBorder3D(e.Graphics, bounds, _pressed ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner);
		}
	}
}
