using System;
using System.Windows.Forms;
using System.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	/// <summary>
	/// Control for displaying a preview of a page
	/// </summary>
	internal class MiniPagePreview : Control
	{
		/// <summary>
		/// Line thickness
		/// </summary>
		private const int LineThickness = 4;
		/// <summary>
		/// Paragraph y space
		/// </summary>
		private const int ParagraphYSpace = 3;

		/// <summary>
		/// Gutter direction
		/// </summary>
		protected enum GutterDirection
		{
			/// <summary>
			/// Left
			/// </summary>
			Left,
			/// <summary>
			/// Right
			/// </summary>
			Right
		}
        /* Members */
		private float m_pageWidth;
		private float m_pageHeight;
		private float m_gutter;
		private bool m_isMirrorMargins = false;
		private bool m_isLandscape = false;
		private Margins m_margins = null;
        /* Properties */
        /// <summary>
        /// Page width in inches
        /// </summary>
		public float PageWidth
		{
			get { return m_pageWidth; }
			set 
			{ 
				// Assigning the current value skips both validation and repaint. Zero is accepted,
				// and OnPaint then draws no page.
				if( m_pageWidth != value ) 
				{ 
					if( value < 0 )
						throw new System.ApplicationException( CommonResources.MiniPagePreviewPageWidthError );

					m_pageWidth = value; 
					Invalidate(); 
				} 
			}
		}
        /// <summary>
        /// Page height in inches
        /// </summary>
		public float PageHeight
		{
			get { return m_pageHeight; }
			set 
			{ 
				if (m_pageHeight != value)
				{ 
					if( value < 0 )
						throw new System.ApplicationException( CommonResources.MiniPagePreviewPageHeightError );
					m_pageHeight = value; Invalidate(); 
				} 
			}
		}

		/// <summary>
		/// Gutter in inches
		/// </summary>
		public float Gutter
		{
			get { return m_gutter; }
			set 
			{ 
				if( m_gutter != value )
				{
					if( value < 0 )
						throw new System.ApplicationException( CommonResources.MiniPagePreviewGutterError );
					// The limit depends on the current PageWidth and Margins, so set those before
					// the gutter. A value exactly equal to MaxGutter is accepted.
					if( value > MaxGutter )
						throw new System.ApplicationException( CommonResources.MiniPagePreviewGutterError2 );
					m_gutter = value; Invalidate();
				}
			}
		}

		/// <summary>
		/// Max gutter setting
		/// </summary>
		internal float MaxGutter
		{
			// Example: width 8.5 with left and right margins of 1 gives 6.5. If the margins exceed
			// the width the result is negative, and any new gutter value is rejected.
			get{ return PageWidth - Margins.Left - Margins.Right; }
		}

		/// <summary>
		/// Landscape or portrait.
		/// </summary>
		public bool Landscape 
		{
			get { return m_isLandscape; } 
			set 
			{ 
				if( m_isLandscape != value ) 
				{ 
					m_isLandscape = value; Invalidate(); 
				} 
			}
		}
        /// <summary>
        /// Mirror margins?  True or false.
        /// </summary>
		public bool MirrorMargins 
		{
			get { return m_isMirrorMargins; }
			set 
			{ 
				if( m_isMirrorMargins != value )
				{
					m_isMirrorMargins = value; Invalidate(); 
				}
			}
		}
        /// <summary>
        /// Page Margins in inches
        /// </summary>
		public Margins Margins 
		{
			get
			{
				// Lazily creates 1-inch margins on all sides. The setter accepts null, and the
				// next read replaces it with this default.
				if ( m_margins != null )
					return m_margins;
				else
				{
					m_margins = new Margins( 1,1,1,1 );
					return m_margins;
				}
			}
			set
			{
				m_margins = value; Invalidate();
			}
		}
		#region Constructor, etc.
		/// <summary>
		/// Creates a page preview.
		/// </summary>
		public MiniPagePreview()
		{
			// The page scale depends on the client size, so ResizeRedraw repaints fully on resize.
			// Double buffering avoids flicker from clearing and redrawing.
			SetStyle( ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true );
		}

		#endregion

		/// <summary>
		/// Restricts a rectangle to the bounds of another rectangle
		/// </summary>
		/// <param name="rc">Rectangle.</param>
		/// <param name="rcBounds">Rectangle that defines the bounds of the restriction.</param>
		protected static void RestrictRect( ref RectangleF rc, RectangleF rcBounds )
		{
			// X and Y are moved before the right and bottom checks, so those checks measure from
			// the moved edge.
			if( rc.X < rcBounds.X )
				rc.X = rcBounds.X;
			if( rc.Right > rcBounds.Right )
				rc.Width = rcBounds.Right - rc.X;
			if( rc.Y < rcBounds.Y )
				rc.Y = rcBounds.Y;
			if( rc.Bottom > rcBounds.Bottom )
				rc.Height = rcBounds.Bottom - rc.Y;
		}

		/// <summary>
		/// Draws a crop mark in the page preview.
		/// </summary>
		/// <param name="graphics">Graphics with which to draw the crop mark.</param>
		/// <param name="rcPage">Bounds of the page to which the crop mark is restricted.</param>
		/// <param name="left">X position of the crop mark.</param>
		/// <param name="top">Y position of the crop mark.</param>
		/// <param name="brush">Brush with which to draw the crop mark.</param>
		protected static void DrawCropMark( Graphics graphics, RectangleF rcPage, float left, float top, Brush brush )
		{
			RectangleF rcText = RectangleF.Empty;
			// Two 1-pixel bars, each LineThickness*2+1 = 9 px long, cross at (left, top), e.g.
			// horizontally from left-4 to left+4.
			rcText.X = left - LineThickness;
			rcText.Y = top;
			rcText.Width = LineThickness * 2 + 1;
			rcText.Height = 1;
			RestrictRect( ref rcText, rcPage );
			graphics.FillRectangle( brush, rcText );
			rcText.X = left;
			rcText.Y = top - LineThickness;
			rcText.Width = 1;
			rcText.Height = LineThickness * 2 + 1;
			RestrictRect( ref rcText, rcPage );
			graphics.FillRectangle( brush, rcText );
		}

		/// <summary>
		/// Paints a page.
		/// </summary>
		/// <param name="graphics">Graphics with which to paint the page.</param>
		/// <param name="rcPage">Rectangle that defines the bounds of the page to paint.</param>
		/// <param name="scaleFactor">Scaling factor for the page.</param>
		/// <param name="direction">Indicates the direction in which to draw the gutter (left or right).</param>
		protected void PaintAPage( Graphics graphics, RectangleF rcPage, float scaleFactor, GutterDirection direction )
		{
			try
			{
				float flLeft, flTop;

				// Draw background
				graphics.FillRectangle( Brushes.White, rcPage );
				graphics.DrawRectangle( SystemPens.ControlDark, rcPage.X, rcPage.Y, rcPage.Width, rcPage.Height );
				RectangleF rcRight = rcPage;
				rcRight.X = rcRight.Right;
				rcRight.Width = 2;
				// Shadow strips lie just outside the right and bottom edges. The bottom strip is 2
				// px wider so it fills the corner.
				graphics.FillRectangle( SystemBrushes.ControlDarkDark, rcRight );
				RectangleF rcBottom = rcPage;
				rcBottom.Y = rcBottom.Bottom;
				rcBottom.Width += 2;
				rcBottom.Height = 2;
				graphics.FillRectangle( SystemBrushes.ControlDarkDark, rcBottom );

				//	Calc text area
				RectangleF rcText = rcPage;
				if (m_gutter > 0)
				{
					// Inches times DPI times scale gives pixels, e.g. 0.5 in at 96 dpi and scale
					// 0.1 gives 4.8 px.
					float flGutter = m_gutter * graphics.DpiX * scaleFactor;
					RectangleF rcMarginArea = rcPage;
					switch( direction )
					{
						case GutterDirection.Left:
							rcMarginArea.Width = flGutter;
							rcText.X += flGutter;
							rcText.Width -= flGutter;
							break;
						case GutterDirection.Right:
							rcMarginArea.X = rcMarginArea.Right - flGutter;
							rcMarginArea.Width = flGutter;
							rcText.Width -= flGutter;
							break;
					}
					graphics.FillRectangle( SystemBrushes.ControlDark, rcMarginArea );
				}

				flLeft = Margins.Left * graphics.DpiX * scaleFactor;
				flTop = Margins.Top * graphics.DpiY * scaleFactor;
				// On a page whose gutter is on the right, the margins are mirrored: the left side
				// uses Margins.Right and the right side uses Margins.Left.
				if (direction == GutterDirection.Right)
				{
					float flTemp = flLeft;
					flLeft = Margins.Right * graphics.DpiX * scaleFactor;
					rcText.X += flLeft;
					rcText.Width -= flTemp + flLeft;
				}
				else
				{
					rcText.X += flLeft;
					rcText.Width -= Margins.Right * graphics.DpiX * scaleFactor + flLeft;
				}
				rcText.Y += flTop;
				rcText.Height -= Margins.Bottom * graphics.DpiY * scaleFactor + flTop;
				// Text lines and crop marks appear only when margins and gutter leave a positive
				// width.
				if (rcText.Right > rcText.Left)
				{
					// Each paragraph is four lines of LineThickness plus ParagraphYSpace, 4*4+3 =
					// 19 px. A 100 px text height gives 5 whole paragraphs.
					int line_rows = (int) (rcText.Height / (LineThickness * 4 + ParagraphYSpace));

					int iTop = (int) rcText.Top;
					for (int i = 0; i < line_rows; i++)
					{
						RectangleF rcTemp = rcText;

						// Integer division gives 2. The first line of each paragraph is indented
						// by LineThickness.
						rcTemp.Y = iTop + LineThickness / 2;
						rcTemp.Height = 1;
						rcTemp.X += LineThickness;
						rcTemp.Width -= LineThickness;
						graphics.FillRectangle( Brushes.Black, rcTemp );
						iTop += LineThickness;

						rcTemp.Y += LineThickness;
						// Resetting X and adding LineThickness back restores the full text width
						// for the middle lines.
						rcTemp.X = rcText.X;
						rcTemp.Width += LineThickness;
						graphics.FillRectangle( Brushes.Black, rcTemp );
						iTop += LineThickness;

						rcTemp.Y += LineThickness;
						graphics.FillRectangle( Brushes.Black, rcTemp );
						iTop += LineThickness;

						rcTemp.Y += LineThickness;
						// The closing line is a third of the text width, capped at 20 px.
						rcTemp.Width = Math.Min( rcText.Width / 3, 20 );
						graphics.FillRectangle( Brushes.Black, rcTemp );
						iTop += LineThickness;

						iTop += ParagraphYSpace;
					}

					// Draw the crop marks
					DrawCropMark( graphics, rcPage, rcText.Left, rcText.Top, SystemBrushes.ControlDark );
					DrawCropMark( graphics, rcPage, rcText.Right, rcText.Top, SystemBrushes.ControlDark );
					DrawCropMark( graphics, rcPage, rcText.Left, rcText.Bottom, SystemBrushes.ControlDark );
					DrawCropMark( graphics, rcPage, rcText.Right, rcText.Bottom, SystemBrushes.ControlDark );
				}
			}
			catch( Exception )
			{
				// Ignore
			}
		}

		/// <summary>
		/// Draws page to fit control.
		/// </summary>
		/// <param name="pe">Paint event arguments.</param>
		protected override void OnPaint( PaintEventArgs pe )
		{
			try
			{
				base.OnPaint (pe);

				// Clear the background
				pe.Graphics.FillRectangle( SystemBrushes.Control, ClientRectangle );

				// No painting in zero area or empty page
				if ( ClientRectangle.Height == 0 || ClientRectangle.Width == 0
					|| 0 == m_pageWidth || 0 == m_pageHeight )
					return;

				// Get the page rectangle in pixels
				SizeF sizePage;
				// Landscape swaps width and height before scaling.
				if (m_isLandscape)
					sizePage = new SizeF( m_pageHeight * pe.Graphics.DpiX, m_pageWidth * pe.Graphics.DpiY );
				else
					sizePage = new SizeF( m_pageWidth * pe.Graphics.DpiX, m_pageHeight * pe.Graphics.DpiY );

				RectangleF rcClient = ClientRectangle;
				// The 2-px inset leaves room for the shadow strips drawn past the page's right and
				// bottom edges.
				rcClient.Inflate( -2, -2 );
				float flScale;
				RectangleF rcPage = RectangleF.Empty;

				if (m_isMirrorMargins)
				{
					RectangleF rcPaint = rcClient;

					// Mirrored mode splits the client into two halves with a 4-px gap on each side
					// of the center. Each page is scaled to fit its half.
					rcPaint.Width = rcClient.Width / 2 - 4;
					// The smaller ratio keeps the page inside both dimensions. Example: a 100x150
					// half and an 816x1056 page give ratios 0.1225 and 0.142, so the scale is
					// 0.1225 and the page is about 100x129.
					if (rcPaint.Height / sizePage.Height < rcPaint.Width / sizePage.Width)
						flScale = rcPaint.Height / sizePage.Height;
					else
						flScale = rcPaint.Width / sizePage.Width;
					float flWidth = sizePage.Width * flScale;
					float flHeight = sizePage.Height * flScale;
					rcPage.X = (rcPaint.Width - flWidth) / 2;
					rcPage.Width = flWidth;
					rcPage.Y = (rcPaint.Height - flHeight) / 2;
					rcPage.Height = flHeight;
					// The left page gets its gutter on the right and the right page on the left,
					// so both gutters meet at the center.
					PaintAPage( pe.Graphics, rcPage, flScale, GutterDirection.Right );

					rcPaint = rcClient;
					rcPaint.X = rcClient.X + rcClient.Width / 2 + 4;
					rcPaint.Width = rcClient.Width / 2 - 4;
					if( rcPaint.Height / sizePage.Height < rcPaint.Width / sizePage.Width )
						flScale = rcPaint.Height / sizePage.Height;
					else
						flScale = rcPaint.Width / sizePage.Width;
					flWidth = sizePage.Width * flScale;
					flHeight = sizePage.Height * flScale;
					rcPage.X = rcPaint.X + (rcPaint.Width - flWidth) / 2;
					rcPage.Width = flWidth;
					rcPage.Y = (rcPaint.Height - flHeight) / 2;
					rcPage.Height = flHeight;
					PaintAPage( pe.Graphics, rcPage, flScale, GutterDirection.Left );
				}
				else
				{
					// Scale for page
					if( rcClient.Height / sizePage.Height < rcClient.Width / sizePage.Width )
						flScale = rcClient.Height / sizePage.Height;
					else
						flScale = rcClient.Width / sizePage.Width;

					float flWidth = sizePage.Width * flScale;
					float flHeight = sizePage.Height * flScale;
					// These clamps only act if the scaled size still exceeds the client area.
					if (flWidth > rcClient.Width)
					{
						flScale = rcClient.Width / sizePage.Width;
						flWidth = rcClient.Width;
						flHeight = sizePage.Height * flScale;
					}
					if (flHeight > rcClient.Height)
					{
						flScale = rcClient.Height / sizePage.Height;
						flHeight = rcClient.Height;
						flWidth = sizePage.Width * flScale;
					}
					rcPage.X = (rcClient.Width - flWidth) / 2;
					rcPage.Width = flWidth;
					rcPage.Y = (rcClient.Height - flHeight) / 2;
					rcPage.Height = flHeight;
					PaintAPage( pe.Graphics, rcPage, flScale, GutterDirection.Left );
				}
			}
			catch( Exception )
			{
				// Ignore
			}
		}
	}
}
