using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Theming;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	/// <summary>
	/// Supports text editing in a bordered control hosting a text box.
	/// </summary>
	public abstract class EditBaseEx : Control
	{
		private readonly ControlRendering _controlRendering;
		private bool _flat;
		private bool _hotFocus;

		/// <summary>
		/// Contains a value indicating whether the control has the Flat border style; the default value is Flat=true.
		/// </summary>
		public virtual bool Flat
		{
			get => _flat;
			set
			{
				_flat = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Contains a value indicating that the mouse is over the control.
		/// </summary>
		public virtual bool IsMouseOver => ClientRectangle.Contains(PointToClient(Cursor.Position));

		/// <summary>
		/// Determines whether the border is highlighted when the control is focused or under the mouse pointer.
		/// </summary>
		public bool HotFocus
		{
			get => _hotFocus;
			set => _hotFocus = value;
		}

		/// <summary>
		/// Gets a value indicating whether the control has input focus.
		/// </summary>
		public override bool Focused => base.Focused || TextBox.Focused;

		/// <summary>
		/// The text box for editing in the control.
		/// </summary>
		protected TextBox TextBox;

		/// <summary>
		/// Initializes a new instance of the EditBaseEx class.
		/// </summary>
		protected EditBaseEx(IServiceProvider serviceProvider, IThemeManager themeManager = null)
		{
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.Selectable, true);
			// The text box is created before any property setter that forwards to it, since
			// BackColor and Text changes write through to TextBox.
			TextBox = new TextBox();
			_hotFocus = true;
			_flat = true;
			_controlRendering = new ControlRendering(serviceProvider, themeManager);

			Width = 100;
			Height = 20;

			BackColor = ControlRendering.Colors.Window;
			// The inner text box has no border because this control paints the border itself.
			TextBox.BorderStyle = BorderStyle.None;

			TextBox.GotFocus += TextBox_GotFocus;
			TextBox.LostFocus += TextBox_LostFocus;
			TextBox.SizeChanged += TextBox_SizeChanged;
			TextBox.TextChanged += TextBox_TextChanged;
			// Mouse events from the child text box are forwarded so hover highlighting still works
			// while the pointer is over the text.
			TextBox.MouseEnter += InvokeMouseEnter;
			TextBox.MouseLeave += InvokeMouseLeave;
			Controls.Add(TextBox);
			// Positions the text box for the initial 100 by 20 size.
			SetPosTextBox();

			TabStop = true;
		}

		/// <summary>
		/// Raises the BackColorChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnBackColorChanged(EventArgs e)
		{
			base.OnBackColorChanged(e);
			TextBox.BackColor = BackColor;
		}

		/// <summary>
		/// Raises the TextChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnTextChanged(EventArgs e)
		{
			base.OnTextChanged(e);
			// Text changes flow both ways; assigning the same string again should not raise
			// TextChanged, which stops the mutual updates from looping.
			TextBox.Text = Text;
		}

		/// <summary>
		/// Raises the EnabledChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// A disabled control hides its text box and shows the filled background painted in
			// OnPaint.
			TextBox.Visible = Enabled;
			Invalidate();
		}

		/// <summary>
		/// Occurs when the control receives input focus.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			TextBox.Focus();
			if (Flat)
				Invalidate();
		}

		/// <summary>
		/// Raises the SizeChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		/// <remarks>Sets proper bounds of a text box each time.</remarks>
		protected override void OnSizeChanged(EventArgs e)
		{
			SetPosTextBox();
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Raises the Paint event.
		/// </summary>
		/// <param name="p">A PaintEventArgs that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs p)
		{
			Graphics g = p.Graphics;
			// One pixel smaller than the control because DrawRectangle draws on the right and
			// bottom edges inclusively.
			Rectangle r = new Rectangle(0, 0, Width - 1, Height - 1);

			if (!Enabled)
				g.FillRectangle(ControlRendering.Brushes.ControlBackground, r);

			Color cBorderControl = ControlRendering.Colors.ControlDark;

			if (Flat)
			{
				if (((IsMouseOver) || (Focused)) && HotFocus)
					cBorderControl = ControlRendering.Colors.SelectedText;

				using (Pen p5 = new Pen(cBorderControl))
					g.DrawRectangle(p5, r.X, r.Y, r.Width, r.Height);
			}
			else
			{
				// The 3D border wants the full size, so the inset from the flat case is undone.
				r.Width++;
				r.Height++;
				ControlPaint.DrawBorder3D(g, r, Border3DStyle.Sunken);
			}
		}

		/// <summary>
		/// Occurs when the control loses focus.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			if (Flat)
				Invalidate();
		}

		/// <summary>
		/// Occurs when the mouse pointer enters the control.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (Flat)
				Invalidate();
		}

		/// <summary>
		/// Occurs when the mouse pointer leaves the control.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (Flat)
				Invalidate();
		}

		private void InvokeMouseEnter(object sender, EventArgs e)
		{
			OnMouseEnter(e);
		}

		private void InvokeMouseLeave(object sender, EventArgs e)
		{
			OnMouseLeave(e);
		}

		private void TextBox_TextChanged(object sender, EventArgs e)
		{
			Text = TextBox.Text;
		}

		private void TextBox_GotFocus(object sender, EventArgs e)
		{
			Invalidate();
		}

		private void TextBox_LostFocus(object sender, EventArgs e)
		{
			Invalidate();
		}

		private void TextBox_SizeChanged(object sender, EventArgs e)
		{
			SetPosTextBox();
			Invalidate();
		}

		/// <summary>
		/// Gets an area of drawing on a client area of a control.
		/// </summary>
		/// <returns>Rectangle value that defines an area of drawing.</returns>
		protected virtual Rectangle GetContentRect()
		{
			// Leaves a 2-pixel margin on each side for the border; a 100 by 20 control yields a 96
			// by 16 content area.
			return new Rectangle(2, 2, Width - 4, Height - 4);
		}

		/// <summary>
		/// Determines sizes and a position of the child TextBox control.
		/// </summary>
		/// <remarks>This method sets position of the child TextBox control on the child control.</remarks>
		protected virtual void SetPosTextBox()
		{
			Rectangle cr = GetContentRect();

			TextBox.Left = cr.Left + 1;
			TextBox.Width = cr.Width - 2;

			// An auto-sized text box is centred against the whole control height before its height
			// is set to the content height.
			if (TextBox.AutoSize)
			{
				TextBox.Top = (Height - TextBox.Height) / 2;
				TextBox.Height = cr.Height;
			}
			else
			{
				TextBox.Top = cr.Top + (cr.Height - TextBox.Height) / 2;
			}
		}

		/// <summary>
		/// Gets the ControlRendering associated with the control.
		/// </summary>
		protected ControlRendering ControlRendering => _controlRendering;
	}
}
