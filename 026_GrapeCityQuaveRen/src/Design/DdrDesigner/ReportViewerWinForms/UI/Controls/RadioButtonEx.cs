/*
 * Draws a radio button in a custom flat style, with font and sizes taken from a RadioButtonInfo
 * looked up through a ControlRendering. Mouse and focus events record state and invalidate the
 * control. OnPaint then hands that state to DrawRadioButton, which clears the background and
 * places the circle and text rectangles. It then calls DrawRadioEllipse, DrawFocus and DrawString
 * in turn. Any FlatStyle other than Flat falls back to standard painting.
 */
#region Using directives

using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

#endregion

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
	#region RadioButtonEx

	/// <summary>
	/// Extended RadioButton Control.
	/// </summary>
	[ToolboxItem( false )]
	public sealed class RadioButtonEx : RadioButton, ILayoutControl, ILayoutIndentable
	{
		#region Fields (4) 

		/// <summary>
		/// True between MouseEnter and MouseLeave; selects the highlighted circle outline.
		/// </summary>
		private bool _isMouseOver;
		private readonly ControlRendering _controlRendering;
		private readonly RadioButtonInfo _controlInfo;
		private int _indentions;

		#endregion Fields 

		#region Constructors (1) 

		public RadioButtonEx(IServiceProvider serviceProvider)
		{
			// GDI+ text rendering matches the Graphics.DrawString calls used by the custom
			// painting.
			UseCompatibleTextRendering = true;
			SetStyle( ControlStyles.ResizeRedraw, true );
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.SupportsTransparentBackColor, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, false );
			SetStyle( ControlStyles.Opaque, false );
			// Flat is the only style OnPaint draws itself, so this turns the custom look on.
			FlatStyle = FlatStyle.Flat;
			_controlRendering = new ControlRendering(serviceProvider, null);
			// The lookup must yield a RadioButtonInfo; otherwise the as cast gives null and the
			// next line throws.
			_controlInfo = _controlRendering.ControlInfo(typeof(RadioButtonEx)) as RadioButtonInfo;
			Font = _controlInfo.Font;
		}

		#endregion Constructors 

		#region Properties (3) 

		public ControlInfo ControlInfo
		{
			get
			{
				return _controlInfo;
			}
		}

		public int Indentions
		{
			get
			{
				return _indentions;
			}
			set
			{
				_indentions = value;
			}
		}

		private RadioButtonInfo RadioButtonInfo
		{
			get
			{
				return _controlInfo;
			}
		}

		#endregion Properties 

		#region Methods (9) 

		// Protected Methods (5) 

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			_isMouseOver = true;
			// Repaint so the circle outline switches between the hover pen and the normal pen.
			Invalidate();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			_isMouseOver = false;
			Invalidate();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// Focus affects both the outline and the focus rectangle, so each change needs a
			// repaint.
			Invalidate();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (FlatStyle != FlatStyle.Flat)
			{
				base.OnPaint( e );
				return;
			}

			Graphics graphics = e.Graphics;
			var rectangle = new Rectangle(0, 0, Width, Height);

			DrawRadioButton(graphics, rectangle, Text, Font, ForeColor, BackColor, RightToLeft, Enabled, _isMouseOver, Focused, Checked, Appearance);

		}

		// Private Methods (4) 

		private static void DrawString( Graphics g, string text, Font font, Color foreColor, Color backColor, RightToLeft rightToLeft, bool isEnabled, Rectangle textRect )
		{
		    var sf = new StringFormat();
			using( sf )
			{
			    // Text is centred vertically and cut with an ellipsis when too wide; the hotkey
			    // prefix is shown, so an ampersand underlines the following character.
			    sf.LineAlignment = StringAlignment.Center;

				sf.Trimming = StringTrimming.EllipsisCharacter;
				sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;

				if( rightToLeft == RightToLeft.Yes )
				{
					sf.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				}

			    Brush b = new SolidBrush(foreColor);
			    using( b )
				{
					if( isEnabled )
					{
						g.DrawString(text, font, b, textRect, sf);
					}
					else
					{
						// Disabled text uses the disabled drawing style based on the back colour
						// instead of the fore colour.
						ControlPaint.DrawStringDisabled(g, text, font, backColor, textRect, sf);
					}
				}
			}
		}

		private static void DrawFocus( Graphics g, string text, Font font, RightToLeft rightToLeft, Rectangle textRect )
		{
		    Rectangle focusRect = textRect;

			SizeF textSize = g.MeasureString( text, font );
		    focusRect.Width = (int) textSize.Width;
			// The box is as wide as the measured text and two pixels taller, centred by height;
			// e.g. a 20-pixel rectangle and 13-pixel text give Y = (20 - 15) / 2 = 2.
			focusRect.Y = ( focusRect.Height - ( (int) textSize.Height + 2 ) ) / 2;
			focusRect.Height = (int) textSize.Height + 2;

			if ( rightToLeft == RightToLeft.Yes )
			{
				focusRect.X = textRect.Right - focusRect.Width;
			}

			ControlPaint.DrawFocusRectangle(g, focusRect);
		}

		private void DrawRadioEllipse(Graphics g, bool isEnabled, bool isMouseOver, bool isFocused, bool isChecked, Rectangle checkRect)
		{
			SmoothingMode oldMode = g.SmoothingMode;
			// Antialiasing smooths the circles; the earlier mode is restored at the end so later
			// drawing on this Graphics is unaffected.
			g.SmoothingMode = SmoothingMode.AntiAlias;

			// Outline: the highlight pen when enabled and hovered or focused; a colour from
			// ControlColors.Dark on the control background with 30 when disabled; otherwise the
			// ControlDark pen.
			if (isEnabled && (isMouseOver || isFocused))
			{
				g.DrawEllipse(_controlRendering.Pens.SelectedText, checkRect.X, checkRect.Y, checkRect.Width, checkRect.Height);
			}
			else if (!isEnabled)
			{
				var p = new Pen(ControlColors.Dark( _controlRendering.Colors.ControlBackground,30));
				using(p)
				{
					g.DrawEllipse(p, checkRect.X, checkRect.Y, checkRect.Width, checkRect.Height);    
				}
			}
			else
			{
			   g.DrawEllipse(_controlRendering.Pens.ControlDark, checkRect.X, checkRect.Y, checkRect.Width, checkRect.Height);
			}
				
			if( isEnabled )
			{
			    // Enabled circles get a 45 degree gradient, inset one pixel so the outline stays
			    // visible.
			    var b = new LinearGradientBrush(checkRect, _controlRendering.Colors.ContentDark, _controlRendering.Colors.ControlLightLight, 45);
			    using(b)
				{
					g.FillEllipse(b, checkRect.X + 1, checkRect.Y + 1, checkRect.Width - 2, checkRect.Width - 2);
				}
			}
			else
			{
				g.FillEllipse(_controlRendering.Brushes.ControlBackground, checkRect.X + 1, checkRect.Y + 1, checkRect.Width - 2, checkRect.Width - 2);
			}
		
			if( isChecked )
			{
				// The dot starts 4 pixels in from the circle's corner. A dark gray disc of
				// CircleRadius diameter sits under a disc 2 pixels smaller, black or dim gray when
				// disabled, leaving a gray rim on the right and bottom.
				if(isEnabled)
				{
					g.FillEllipse(Brushes.DarkGray, checkRect.X+4, checkRect.Y+4, RadioButtonInfo.CircleRadius, RadioButtonInfo.CircleRadius);
					g.FillEllipse(Brushes.Black, checkRect.X+4, checkRect.Y+4, RadioButtonInfo.CircleRadius-2, RadioButtonInfo.CircleRadius-2);
				}
				else
				{
					g.FillEllipse(Brushes.DarkGray, checkRect.X+4, checkRect.Y+4, RadioButtonInfo.CircleRadius, RadioButtonInfo.CircleRadius);
					g.FillEllipse(Brushes.DimGray, checkRect.X+4, checkRect.Y+4, RadioButtonInfo.CircleRadius-2, RadioButtonInfo.CircleRadius-2);
				}
			}

			g.SmoothingMode = oldMode;
		}

		private void DrawRadioButton(Graphics graphics, Rectangle rectangle, string text, Font font, Color foreColor, Color backColor, RightToLeft rightToLeft, bool isEnabled, bool isMouseOver, bool isFocused, bool isChecked, Appearance appearance)
		{
			using(Brush b = new SolidBrush(backColor))
			{
				graphics.FillRectangle(b, rectangle);
			}
		
			// Text starts TextPadingLeft minus 2 pixels in; with Normal appearance it moves right
			// again by the circle's width.
			int x = ControlInfo.TextPadingLeft - 2;

			var textRect = new Rectangle( rectangle.X + x, rectangle.Y, rectangle.Width - x, rectangle.Height);
			int dimension = RadioButtonInfo.CircleRadius*2;
			Rectangle checkRect;
			if (rightToLeft == RightToLeft.No)
			{
				// Example: height 20 and dimension 12 put the circle's top at (20 - 12) / 2 - 1 =
				// 3, centred and raised one pixel.
				checkRect = new Rectangle( rectangle.X, rectangle.Y + ( rectangle.Height - dimension ) / 2 - 1, dimension, dimension );
			}
			else
			{
				// In right to left layout the circle sits 15 pixels in from the right edge.
				checkRect = new Rectangle( rectangle.Right - 15, rectangle.Y + ( rectangle.Height - dimension ) / 2 - 1, dimension, dimension );
			}


			// Only Normal appearance draws the circle, focus box and text; any other appearance
			// leaves just the filled background.
			if(appearance == Appearance.Normal)
			{
				if(rightToLeft == RightToLeft.No)
				{
					textRect.X += dimension;
					textRect.Width -= dimension;
				}
				else
				{
					// Right to left text keeps its left edge and loses the circle's width plus one
					// radius on the right.
					textRect.Width -= dimension + RadioButtonInfo.CircleRadius;
				}
					
				DrawRadioEllipse(graphics, isEnabled, isMouseOver, isFocused, isChecked, checkRect);

				if( isFocused )
				{
					DrawFocus(graphics, text, font, rightToLeft, textRect);
				}
			}

			if(appearance == Appearance.Normal)
			{
				DrawString( graphics, text, font, foreColor, backColor, rightToLeft, isEnabled, textRect );
			}
		}

		#endregion Methods 
	}

	#endregion
}
