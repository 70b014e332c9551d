using GrapeCity.QuaveRen.Viewer.Win.Theming;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// The base type of control that contains an additional extended button.
	/// </summary>
	// ReSharper disable once InconsistentNaming
	public abstract class ButtonEditBaseEx : EditBaseEx
	{
		private bool _isPressed;
		private ButtonAlign _buttonAlign;
		private int _buttonWidth = 16;

		/// <summary>
		/// Initializes a new instance of the ButtonEditBaseEx class.
		/// </summary>
		protected ButtonEditBaseEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
			: base(serviceProvider, themeManager)
		{
			_buttonAlign = ButtonAlign.Right;
		}

		/// <summary>
		/// Gets the bounds of the button.
		/// </summary>
		/// <param name="bounds">Current bounds.</param>
		/// <returns>The bounds of the button.</returns>
		public Rectangle GetButtonRect(Rectangle bounds)
		{
			// The renderer's rectangle is shifted one pixel left and made one pixel shorter; for a
			// right-aligned button that is the final result.
			Rectangle rect = this.ControlRendering.GetButtonRect(bounds, Flat, ButtonWidth);
			rect.X--;
			rect.Height--;
			if (ButtonAlign == ButtonAlign.Right)
			{
				return rect;
			}

			// A left-aligned button starts just inside the border: one pixel when flat, else the
			// 3D border width, and loses two pixels of width.
			int x = SystemInformation.Border3DSize.Width;
			if (Flat)
			{
				x = 1;
			}

			rect.X = x;
			rect.Width -= 2;
			return rect;
		}

		/// <summary>
		/// Gets the rectangle that represents the portion of the control that contains its content.
		/// </summary>
		/// <returns></returns>
		protected override Rectangle GetContentRect()
		{
			Rectangle contentRect = this.ControlRendering.GetContentRect(ClientRectangle, Flat);
			Rectangle buttonRect = GetButtonRect(ClientRectangle);
			// The two extra pixels give the content a gap next to the button, matching the width
			// trimmed in GetButtonRect.
			buttonRect.Width += 2;
			contentRect.Width -= buttonRect.Width - SystemInformation.HorizontalScrollBarArrowWidth + SystemInformation.Border3DSize.Width;
			if (ButtonAlign == ButtonAlign.Right)
			{
				contentRect.X += 2;
			}
			else
			{
				// With the button on the left, the content starts after the widened button; on the
				// right it only gets a two-pixel inset.
				contentRect.X += buttonRect.Width;
			}

			return contentRect;
		}

		/// <summary>
		/// Gets a value indicating whether the mouse is over the button.
		/// </summary>
		protected bool IsMouseOverButton
		{
			// Reads the live cursor position, so it is correct even while no mouse message is
			// being handled, such as during painting.
			get { return GetButtonRect(ClientRectangle).Contains(PointToClient(Cursor.Position)); }
		}

		/// <summary>
		/// Alignment of the button.
		/// </summary>
		public virtual ButtonAlign ButtonAlign
		{
			get { return _buttonAlign; }
			set
			{
				_buttonAlign = value;
				// The inner text box has to be repositioned whenever the button moves or resizes,
				// before the repaint.
				SetPosTextBox();
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the width of the button.
		/// </summary>
		public virtual int ButtonWidth
		{
			get { return _buttonWidth; }
			set
			{
				// Clamped to at least 4 and at most Width - 10; on a control narrower than 14 the
				// upper limit is checked second and wins, so the result can be below 4.
				if (value < 4)
				{
					value = 4;
				}
				else if (value > Width - 10)
				{
					value = Width - 10;
				}

				_buttonWidth = value;
				SetPosTextBox();
				Invalidate();
			}
		}

		/// <summary>
		/// Draws a paint event for the control.
		/// </summary>
		protected override void OnPaint(PaintEventArgs p)
		{
			base.OnPaint(p);
			Graphics g = p.Graphics;
			Rectangle buttonRect = GetButtonRect(ClientRectangle);
			this.ControlRendering.DrawButton(g, buttonRect, null, _isPressed, (Focused || IsMouseOver), IsMouseOverButton, Enabled, Flat, this.ControlRendering.Colors);
		}

		/// <summary>
		/// Raises the MouseDown event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			if ((e.Button & MouseButtons.Left) > 0)
			{
				// Pressed only if the press starts on the button; a left press elsewhere still
				// takes focus.
				_isPressed = IsMouseOverButton;
				Focus();
				Invalidate();
			}
		}

		/// <summary>
		/// Raises the MouseUp event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if ((e.Button & MouseButtons.Left) > 0)
			{
				_isPressed = false;
				Invalidate();
			}
		}

		/// <summary>
		/// Raises the MouseMove event.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// Flat rendering shows hover on the button, so every move repaints to follow the
			// cursor.
			if (Flat)
			{
				Invalidate();
			}
		}
	}
}
