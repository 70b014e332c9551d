/*
 * Draws a button with a flat gradient look, tracking whether the mouse is over it. The constructor
 * hands all painting to OnPaint, which draws the layers in order: the vertical gradient backdrop,
 * a solid border, the centred text, and a dotted focus border. The hot or normal gradient is
 * chosen from a hover flag. That flag is set by the mouse handlers, and the focus handlers repaint
 * when it changes. PaintGradientBackdrop is public and static, so another control can paint the
 * same backdrop.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;
using Win32;

namespace GrapeCity.QuaveRen.Chart.Designer
{
	[ToolboxBitmapAttribute( typeof( Button ) )]
	[Obfuscation( Exclude = true, Feature = "renaming" )]
	class FlatButton
		: Button
	{
		/// <summary>
		/// True from the first mouse move over the button until the mouse leaves; OnPaint passes it
		/// on to pick the hot gradient.
		/// </summary>
		private bool isHovering;

		/// <summary>
		/// UserPaint and AllPaintingInWmPaint leave all drawing to OnPaint without a separate erase
		/// step. ResizeRedraw repaints after a resize so the gradient stretches to the new height.
		/// </summary>
		public FlatButton()
		{
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.ResizeRedraw, true );
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			Rectangle rect = new Rectangle( Point.Empty, this.Size );
			PaintGradientBackdrop( this, e.Graphics, this.isHovering );
			ControlPaint.DrawBorder( e.Graphics,
				rect,
				OfficeColors.BorderColor,
				ButtonBorderStyle.Solid );
			// Disabled buttons draw their text in ControlDark instead of ControlText.
			using ( Brush brush = new SolidBrush( ( Color.FromKnownColor( this.Enabled ? KnownColor.ControlText : KnownColor.ControlDark ) ) ) )
			{
				StringFormat stringFormat = new StringFormat();
				// Show turns an ampersand into an underline under the next character rather than
				// printing it.
				stringFormat.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
				stringFormat.Alignment = StringAlignment.Center;
				stringFormat.LineAlignment = StringAlignment.Center;
				stringFormat.Trimming = StringTrimming.EllipsisWord;

				e.Graphics.DrawString( this.Text,
					this.Font,
					brush,
					rect,
					stringFormat );
			}

			if ( this.Focused )
			{
				// Shrinks the rectangle 2 pixels on every side, so a 75x23 button gets its dotted
				// border at (2,2) with size 71x19, inside the solid one.
				rect.Inflate( -2, -2 );
				ControlPaint.DrawBorder( e.Graphics,
					rect,
					OfficeColors.BorderColor,
					ButtonBorderStyle.Dotted );
			}
		}

		/// <summary>
		/// A disabled control gets one colour whatever isHot says; an enabled one gets the hot or
		/// the normal start/end pair.
		/// </summary>
		public static void PaintGradientBackdrop( Control ctrl, Graphics g, bool isHot )
		{
			Rectangle rect = new Rectangle( Point.Empty, ctrl.Size );
			ColorUtil.GradientColors colors;
			if ( ctrl.Enabled )
			{
				if ( isHot )
					colors = new ColorUtil.GradientColors( OfficeColors.HotStartColor, OfficeColors.HotEndColor );
				else
					colors = new ColorUtil.GradientColors( OfficeColors.NormalStartColor, OfficeColors.NormalEndColor );
			}
			else
				colors = new ColorUtil.GradientColors( OfficeColors.NormalStartColor );

			DrawBackground( g, colors, rect );
		}

		private static void DrawBackground( Graphics g, ColorUtil.GradientColors colors, Rectangle rect )
		{
			// A control with zero width or height gets no fill, since a LinearGradientBrush cannot
			// be built on an empty rectangle.
			if ( rect.Width <= 0 || rect.Height <= 0 )
				return;
			// When start and end match, a plain solid brush is used instead of a gradient.
			using ( Brush brush = ( colors.Start == colors.End ) ?
					( Brush )( new SolidBrush( colors.Start ) ) :
					( Brush )( new LinearGradientBrush( rect, colors.Start, colors.End, LinearGradientMode.Vertical ) ) )
			{
				g.FillRectangle( brush, rect );
			}
		}

		protected override void OnLostFocus( EventArgs e )
		{
			base.OnLostFocus( e );
			// Repaints so the dotted focus border is removed.
			this.Invalidate();
		}

		protected override void OnGotFocus( EventArgs e )
		{
			base.OnGotFocus( e );
			this.Invalidate();
		}

		protected override void OnMouseMove( MouseEventArgs e )
		{
			base.OnMouseMove( e );
			// Invalidates only on the change from not hovering to hovering, not on every mouse
			// move.
			if ( !isHovering )
			{
				isHovering = true;
				this.Invalidate();
			}
		}

		protected override void OnMouseLeave( EventArgs e )
		{
			base.OnMouseLeave( e );
			if ( isHovering )
			{
				isHovering = false;
				this.Invalidate();
			}
		}
	}
}
