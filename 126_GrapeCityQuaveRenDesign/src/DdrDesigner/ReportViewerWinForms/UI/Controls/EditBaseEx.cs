/*
 * Serves as the base for controls that host a borderless TextBox inside a painted frame.
 * SetPosTextBox keeps the box in the content area whenever either control resizes. Text, focus and
 * mouse events are relayed between the inner box and the outer control, so Text, Focused and the
 * hover highlight reflect both. In flat mode the frame is a one-pixel rectangle; otherwise it is a
 * sunken 3D border.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	public abstract class EditBaseEx : Control
	{
		private readonly ControlRendering _controlRendering;

		private bool _flat;

		private bool _hotFocus;

		protected TextBox TextBox;

		protected ControlRendering ControlRendering => _controlRendering;

		public virtual bool Flat
		{
			get
			{
				return _flat;
			}
			set
			{
				_flat = value;
				Invalidate();
			}
		}

		public virtual bool IsMouseOver
		{
			get
			{
				// Worked out from the cursor position rather than tracked by events, so it stays
				// true while the pointer is over the child TextBox.
				return ClientRectangle.Contains(PointToClient(Cursor.Position));
			}
		}

		public bool HotFocus
		{
			get
			{
				return _hotFocus;
			}
			set
			{
				_hotFocus = value;
			}
		}

		public override bool Focused
		{
			get
			{
				// Either the outer control or the inner TextBox having focus counts as focused,
				// which drives the flat highlight.
				if (!base.Focused)
				{
					return TextBox.Focused;
				}
				return true;
			}
		}

		protected EditBaseEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
		{
			// ResizeRedraw repaints the frame on every resize, and the buffering styles avoid
			// flicker while it is redrawn.
			base.SetStyle(ControlStyles.ResizeRedraw, value: true);
			base.SetStyle(ControlStyles.AllPaintingInWmPaint, value: true);
			base.SetStyle(ControlStyles.DoubleBuffer, value: true);
			base.SetStyle(ControlStyles.Selectable, value: true);
			// The TextBox must exist before the size and BackColor below are set. Those setters
			// reach SetPosTextBox and OnBackColorChanged, which both use it.
			TextBox = new TextBox();
			_hotFocus = true;
			_flat = true;
			_controlRendering = new ControlRendering(serviceProvider, themeManager);
			base.Width = 100;
			base.Height = 20;
			BackColor = ControlRendering.Colors.Window;
			TextBox.BorderStyle = BorderStyle.None;
			TextBox.GotFocus += TextBox_GotFocus;
			TextBox.LostFocus += TextBox_LostFocus;
			TextBox.SizeChanged += TextBox_SizeChanged;
			TextBox.TextChanged += TextBox_TextChanged;
			TextBox.MouseEnter += InvokeMouseEnter;
			TextBox.MouseLeave += InvokeMouseLeave;
			base.Controls.Add(TextBox);
			SetPosTextBox();
			base.TabStop = true;
		}

		protected override void OnBackColorChanged(System.EventArgs e)
		{
			base.OnBackColorChanged(e);
			TextBox.BackColor = BackColor;
		}

		protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged(e);
			// Text is synced both ways with TextBox_TextChanged. The loop stops because setting a
			// control's Text to its current value raises no change event.
			TextBox.Text = Text;
		}

		protected override void OnEnabledChanged(System.EventArgs e)
		{
			base.OnEnabledChanged(e);
			// A disabled control hides the text box, and OnPaint fills the background instead.
			TextBox.Visible = base.Enabled;
			Invalidate();
		}

		protected override void OnGotFocus(System.EventArgs e)
		{
			base.OnGotFocus(e);
			TextBox.Focus();
			if (Flat)
			{
				Invalidate();
			}
		}

		protected override void OnSizeChanged(System.EventArgs e)
		{
			SetPosTextBox();
			base.OnSizeChanged(e);
		}

		protected override void OnPaint(PaintEventArgs p)
		{
			Graphics graphics = p.Graphics;
			// Shrunk by one pixel because DrawRectangle draws its outline one pixel past the given
			// width and height; the 3D branch restores the full size.
			Rectangle rectangle = new Rectangle(0, 0, base.Width - 1, base.Height - 1);
			if (!base.Enabled)
			{
				graphics.FillRectangle(ControlRendering.Brushes.ControlBackground, rectangle);
			}
			Color color = ControlRendering.Colors.ControlDark;
			if (Flat)
			{
				// The frame turns to the SelectedText color only when HotFocus is on and the
				// pointer is over the control or it has focus; otherwise it stays ControlDark.
				if ((IsMouseOver || Focused) & HotFocus)
				{
					color = ControlRendering.Colors.SelectedText;
				}
				using (Pen pen = new Pen(color))
				{
					graphics.DrawRectangle(pen, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
				}
				return;
			}
			rectangle.Width++;
			rectangle.Height++;
			ControlPaint.DrawBorder3D(graphics, rectangle, Border3DStyle.Sunken);
		}

		protected override void OnLostFocus(System.EventArgs e)
		{
			base.OnLostFocus(e);
			if (Flat)
			{
				Invalidate();
			}
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			base.OnMouseEnter(e);
			if (Flat)
			{
				Invalidate();
			}
		}

		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);
			if (Flat)
			{
				Invalidate();
			}
		}

		/// <summary>
		/// Relayed so the hover highlight also updates when the pointer crosses the inner TextBox.
		/// </summary>
		private void InvokeMouseEnter(object sender, System.EventArgs e)
		{
			OnMouseEnter(e);
		}

		private void InvokeMouseLeave(object sender, System.EventArgs e)
		{
			OnMouseLeave(e);
		}

		private void TextBox_TextChanged(object sender, System.EventArgs e)
		{
			Text = TextBox.Text;
		}

		private void TextBox_GotFocus(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		private void TextBox_LostFocus(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		private void TextBox_SizeChanged(object sender, System.EventArgs e)
		{
			SetPosTextBox();
			Invalidate();
		}

		/// <summary>
		/// Insets two pixels on each side; for example, a 100 by 20 control gives (2, 2, 96, 16).
		/// </summary>
		protected virtual Rectangle GetContentRect()
		{
			return new Rectangle(2, 2, base.Width - 4, base.Height - 4);
		}

		/// <summary>
		/// Adds one more pixel horizontally, so a 100-wide control gets Left 3 and Width 94. An
		/// auto-sized box is centered on the full height, so one 16 high in a 20-high control sits
		/// at Top 2. A box that is not auto-sized is centered within the content rectangle.
		/// </summary>
		protected virtual void SetPosTextBox()
		{
			Rectangle contentRect = GetContentRect();
			TextBox.Left = contentRect.Left + 1;
			TextBox.Width = contentRect.Width - 2;
			if (TextBox.AutoSize)
			{
				TextBox.Top = (base.Height - TextBox.Height) / 2;
				TextBox.Height = contentRect.Height;
				return;
			}
			TextBox.Top = contentRect.Top + (contentRect.Height - TextBox.Height) / 2;
		}
	}
}
