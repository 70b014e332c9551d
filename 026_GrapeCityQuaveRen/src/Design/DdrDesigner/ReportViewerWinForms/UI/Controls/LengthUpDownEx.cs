using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	using Image = System.Drawing.Image;
	
	/// <summary>
	/// This class simulates the functionality of a designer numeric up/down
	/// control. It enables entering values in the millimeter, inch or picas
	/// units.
	/// </summary>
	[ToolboxItem(false)]
	public sealed class LengthUpDownEx : ButtonEditBaseEx, ILayoutControl, ILayoutIndentable
	{
		private readonly System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();		
		private readonly Image _buttonDownBitmap;
		private readonly Image _buttonUpBitmap;
		private readonly ControlInfo _controlInfo;		
		private NumericDirection _direction;
		private bool _isDownPressed;
		private bool _isUpPressed;
		private int _tickCount;
		private int _increment = 1;
        
        /// <summary>
        /// Creates a new instance of the <see cref="LengthUpDownEx"/> class.
        /// </summary>
        /// <param name="serviceProvider"></param>
		public LengthUpDownEx(IServiceProvider serviceProvider) : base(serviceProvider)
		{
			_timer.Tick += Tick;
            this.TextBox.Validating += this.TextBoxValidating;
            this.TextBox.KeyDown += TextBox_KeyDown;
            TextBox.TextChanged += TextBox_TextChanged;
            _buttonUpBitmap = new Bitmap(CommonResources.SpinUp);
			 ((Bitmap)_buttonUpBitmap).MakeTransparent();
            _buttonDownBitmap = new Bitmap(CommonResources.SpinDown);
            ((Bitmap)_buttonDownBitmap).MakeTransparent();
			this.Flat = true;			
			var cr = new ControlRendering(serviceProvider);
			_controlInfo = cr.ControlInfo(typeof(NumericUpDownEx));
			this.TextBox.Font = _controlInfo.Font;
		}

		public override string Text
		{
			get { return this.TextBox.Text; }
			set { this.TextBox.Text = value; }
		}
        private bool IsUpMouseOver => this.RectangleToScreen(GetUpButtonRect(this.ClientRectangle, this.Flat)).Contains(Cursor.Position);
        private bool IsDownMouseOver => this.RectangleToScreen(GetDownButtonRect(this.ClientRectangle, this.Flat)).Contains(Cursor.Position);
        /// <summary>
        /// Gets or sets a value stored in the control.
        /// </summary>
        public Length Value
		{
			get { return new Length(this.TextBox.Text); }
			set
			{
				this.TextBox.Text = value.ToString();
				SetCaret();
			}
		}

		/// <summary>
		/// Sets the caret (the vertical line indicating the edit position)
		/// to the beginning of the text in the control.
		/// </summary>
		private void SetCaret()
		{
			this.TextBox.SelectionStart = 0;
			this.TextBox.SelectionLength = 0;
		}
        
        /// <summary>
        /// Increments a numeric value by the increment of the control.
        /// </summary>
		private void DoUp()
		{
			// Value re-parses the text box text on every step, so a step works on whatever the
			// user has typed, in the unit that text was written in.
			var newValue = Value;
			// The increment is applied in the value's own unit: with _increment 1, "2cm" becomes
			// "3cm" and "2in" becomes "3in".
			newValue = newValue + new Length(_increment, newValue.OriginalUnit);

			// Steps that would pass 160 inches are dropped rather than clamped, so a value of
			// 159.5in stays put on an inch step.
			if (newValue <= new Length("160in"))
			{
				Value = newValue;
			}
		}

        /// <summary>
        /// Decrements a numeric value by the increment of the control.
        /// </summary>
        private void DoDown()
		{
            var newValue = Value;
            newValue = newValue - new Length(_increment, newValue.OriginalUnit);
			// A step that would go below zero is dropped, so the value never turns negative
			// through the buttons or arrow keys.
			if (newValue >= Length.Zero)
			{
				Value = newValue;
			}
		}
        
		/// <summary>
		/// Determines a rectangle on which the default up button will be drawn,
		/// using the specified rectangle of the whole control.
		/// </summary>
        /// <param name="clientRect">A rectangle of the whole control.</param>
        /// <param name="flat">Indicates whether numeric up and down control is drawn
        /// in a flat (2003) style or "old" (XP) style.</param>
        /// <returns>A rectangle on which the up default button will be drawn.</returns>
        private Rectangle GetUpButtonRect(Rectangle clientRect, bool flat)
		{
			var rect = this.ControlRendering.GetButtonRect(clientRect, flat);
			// The up and down heights differ (half minus 1 against half plus 2), which leaves a
			// gap of a few pixels between the two buttons.
			int buttonHeight = rect.Height / 2 - 1;

			if (flat)
			{
				return new Rectangle(rect.X, rect.Y + 0, rect.Width, buttonHeight);
			}
			else
			{
                return new Rectangle(rect.X, rect.Y + 0, rect.Width, buttonHeight + 1);
			}
		}
		
		/// <summary>
		/// Determines a rectangle on which the default down button will be drawn,
		/// using the specified rectangle of the whole control.
		/// </summary>
        /// <param name="clientRect">A rectangle of the whole control.</param>
        /// <param name="flat">Indicates whether numeric up and down control is drawn
        /// in a flat (2003) style or "old" (XP) style.</param>
        /// <returns>A rectangle on which the down default button will be drawn.</returns>
        private Rectangle GetDownButtonRect(Rectangle clientRect, bool flat)
		{
			var rect = this.ControlRendering.GetButtonRect(clientRect, flat);
			int buttonHeight = rect.Height / 2 + 2;

			if (flat)
			{
				return new Rectangle(rect.X, rect.Y + buttonHeight, rect.Width, rect.Height - buttonHeight);
			}
			else
			{
                return new Rectangle(rect.X, rect.Y + buttonHeight - 1, rect.Width, rect.Height - buttonHeight + 1);
			}
		}
		
		/// <summary>
		/// Provides custom drawing for the standard <see cref="LengthUpDownEx"/>
		/// control.
		/// </summary>
		/// <param name="g">The graphics the rendering operations will apply to.</param>
		/// <param name="rect">Rectangle of the whole control.</param>
		/// <param name="text">The text that the control will display.</param>
		/// <param name="font">The font of the text that the control will display.</param>
		/// <param name="foreColor">Indicates a color of the text.</param>
		/// <param name="backColor">Indicates a color of background.</param>
		/// <param name="isEnabled">Indicates whether the control is enabled.</param>
		/// <param name="isMouseOver">Indicates whether the mouse pointer is over the control.</param>
		/// <param name="isUpMouseOver">Indicates whether the mouse pointer is over the up button part of the control.</param>
		/// <param name="isDownMouseOver">Indicates whether the mouse pointer is over the down button part of the control.</param>
		/// <param name="isUpPressed">Indicates whether the up button of the control is pressed.</param>
		/// <param name="isDownPressed">Indicates whether the down button of the control is pressed.</param>
		/// <param name="isFocused">Indicates whether the control has input focus.</param>
		/// <param name="flat">Indicates whether numeric up and down control is drawn in a flat (2003) style
		/// or "old" (XP) style.</param>
        /// <param name="fillContent">Indicates whether the control's background should be
        /// filled with the value specified by the <paramref name="backColor"/> parameter.</param>
        /// <param name="buttonUpBitmap">The image on up numereic button.</param>
        /// <param name="buttonDownBitmap">The image on down numereic button.</param>
        private void DrawNumericUpDown(
			Graphics g,
			Rectangle rect,
			string text,
			Font font,
			Color foreColor,
			Color backColor,
			bool isEnabled,
			bool isMouseOver,
			bool isUpMouseOver,
			bool isDownMouseOver,
			bool isUpPressed,
			bool isDownPressed,
			bool isFocused,
			bool flat,
            bool fillContent,
            Image buttonUpBitmap,
            Image buttonDownBitmap)
		{
			// While enabled the text box paints its own text, so the text is blanked here to avoid
			// drawing it twice.
			if (isEnabled)
				text = string.Empty;
			
			if (fillContent)
			{
				using (var backColorBrush = new SolidBrush(backColor))
                {
                    g.FillRectangle(backColorBrush, rect);
                }
			}
			
			if (!isEnabled)
            {
                using (var dimOverlayBrush = new SolidBrush(SystemColors.Control))
                {
                    var labelRect = rect;
                    labelRect.X += 2;
                    labelRect.Y += 2;
                    labelRect.Height -= 3;
                    labelRect.Width -= 2;
                    g.FillRectangle(dimOverlayBrush, labelRect);
                }
            }
			
			var buttonUpRect = GetUpButtonRect(rect, flat);
			var buttonDownRect = GetDownButtonRect(rect, flat);
			var textRect = this.ControlRendering.GetContentRect(rect, flat);
			
			// The content rectangle is grown by one pixel in height before the buttons and border
			// are drawn.
			textRect.Height += 1;
			
			if (flat)
			{
				var color = this.ControlRendering.Colors.ControlDark;
								
				if (isFocused)
				{
					color = this.ControlRendering.Colors.SelectedText; 
				}
				
				using (var pen = new Pen(color))
				{
					g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
				}
			}
			else
			{
				// In the non-flat style the rectangle grows by one pixel so the sunken 3D border
				// covers the outer edge; the text below is drawn in this enlarged rectangle.
				rect.Width += 1;
				rect.Height += 1;
				
				ControlPaint.DrawBorder3D(g, rect, Border3DStyle.Sunken);
			}

            if (buttonUpBitmap != null && buttonDownBitmap != null)
            {
                this.ControlRendering.DrawButton(
                    g,
                    buttonUpRect,
                    buttonUpBitmap,
                    isUpPressed,
                    isUpMouseOver || isFocused,
                    isUpMouseOver,
                    isEnabled,
                    flat,
                    this.ControlRendering.Colors);
            }

            if (buttonUpBitmap != null && buttonDownBitmap != null)
            {
                this.ControlRendering.DrawButton(
                    g,
                    buttonDownRect,
                    buttonDownBitmap,
                    isDownPressed,
                    isDownMouseOver || isFocused,
                    isDownMouseOver,
                    isEnabled,
                    flat,
                    this.ControlRendering.Colors);
            }
			
			if (text != null)
			{
				Color textColor = foreColor;
				
				if (!isEnabled)
				{
					textColor = this.ControlRendering.Colors.ControlDark;
				}
				
				using (var sf = new StringFormat())
				using (var brush = new SolidBrush(textColor))
				{
                    sf.FormatFlags = StringFormatFlags.NoWrap;
                    sf.LineAlignment = StringAlignment.Center;
					g.DrawString(text, font, brush, rect, sf);
				}
			}
			
			if (isMouseOver)
			{
				g.DrawRectangle(this.ControlRendering.Pens.SelectedText, rect);
			}
		}
		
		#region Overrides

		protected override void OnPaint(PaintEventArgs e)
		{
			var g = e.Graphics;
			// The rectangle is one pixel smaller than the control because DrawRectangle covers
			// Width + 1 by Height + 1 pixels.
			var rect = new Rectangle(0, 0, Width - 1, Height - 1);
			DrawNumericUpDown(
				g,
				rect,
				Text,
				Font,
				ForeColor,
				BackColor,
				Enabled,
				IsMouseOver,
				IsUpMouseOver,
				IsDownMouseOver,
				_isUpPressed,
				_isDownPressed,
				Focused,
				Flat,
                false,
                _buttonUpBitmap,
                _buttonDownBitmap);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Only the left button starts stepping and auto-repeat; other buttons fall through to
			// the base handler.
			if ((e.Button & MouseButtons.Left) > 0)
			{
				if (IsMouseOverButton)
				{
					if (IsUpMouseOver)
					{
						_direction = NumericDirection.Up;

						DoUp();
					}

					if (IsDownMouseOver)
					{
						_direction = NumericDirection.Down;

						DoDown();
					}

					// Auto-repeat starts at a 300 ms delay and speeds up in Tick; the press flags
					// are kept for painting until the mouse is released.
					_tickCount = 0;
					_timer.Interval = 300;
					_timer.Enabled = true;
					_isUpPressed = IsUpMouseOver;
					_isDownPressed = IsDownMouseOver;
				}

				Focus();
				Invalidate();
			}

			base.OnMouseDown(e);
		}

        protected override void OnMouseUp(MouseEventArgs e)
		{
			// The base handler runs first, then releasing the left button stops the timer and
			// clears the pressed look.
			base.OnMouseUp (e);

			if ((e.Button & MouseButtons.Left) > 0)
			{
				_isUpPressed = false;
				_isDownPressed = false;
				_timer.Enabled = false;
				Invalidate();
			}			
		}

        protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// The hover state of the buttons is read from the cursor when painting, so every move
			// repaints.
			Invalidate();
		}

        #endregion // Overrides
        /// <summary>
        /// Passes a <see cref="Control.Validating"/> event of a text box that
        /// is a part of the control.
        /// </summary>
        private void TextBoxValidating(object sender, CancelEventArgs e)
        {
            this.OnValidating(e);
        }

        /// <summary>
        /// Occurs when the <see cref="LengthUpDownEx.Text"/> is changed
        /// by a user.
        /// </summary>
        public event EventHandler TextChanged;
        /// <summary>
        /// Raises the <see cref="LengthUpDownEx.TextChanged"/> event.
        /// </summary>
        /// <param name="e">An object that contains event data.</param>
        protected override void OnTextChanged(EventArgs e)
        {            
            this.TextChanged?.Invoke(this, e);
        }

        private void TextBox_TextChanged(object sender, EventArgs e) { OnTextChanged(e); }

        public ControlInfo ControlInfo => _controlInfo;

        public int Indentions { get ; set ; }

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_buttonUpBitmap != null)
				{
					_buttonUpBitmap.Dispose();
				}

				if (_buttonDownBitmap != null)
				{
					_buttonDownBitmap.Dispose();
				}

				if (_timer != null)
				{
					// The timer is only unhooked here; its Tick handler is removed so no step
					// fires on a disposed control.
					_timer.Tick -= Tick;
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Each tick repeats the last pressed direction. After 3 ticks the interval drops from 300
		/// to 100 ms, and after 11 ticks to 30 ms.
		/// </summary>
		private void Tick(object sender, EventArgs e)
		{
			if (_direction == NumericDirection.Up)
			{
				DoUp();
			}
			else
			{
				DoDown();
			}

			_tickCount++;
			
			if (_tickCount > 2 && _timer.Interval == 300)
			{
				_timer.Interval = 100;
			}
			
			if (_tickCount > 10 && _timer.Interval == 100)
			{
				_timer.Interval = 30;
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Up)
			{
				DoUp();
				// Marking the arrow keys as handled keeps the text box from also moving the caret.
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Down)
			{
				DoDown();
				e.Handled = true;
			}
		}
	}
}
