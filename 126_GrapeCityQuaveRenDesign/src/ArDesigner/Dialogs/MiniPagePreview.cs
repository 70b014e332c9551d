/*
 * Draws a small preview of a page layout: the page sized from PageWidth and PageHeight, a shaded
 * gutter, a printable area inside the margins, filler paragraphs made of black bars, and crop
 * marks at the printable corners. Page, gutter and margin values are multiplied by the screen DPI
 * and then by a fit-to-control scale factor. Each property setter validates where needed and calls
 * Invalidate, so every change repaints. OnPaint works out the scale and the centred page rectangle
 * and calls PaintAPage once, or twice side by side when MirrorMargins is set, with the gutter on
 * the inner edge of each page.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Resources = GrapeCity.QuaveRen.Design.Resources.CommonResources;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Dialogs
{
	internal class MiniPagePreview : Control
	{
		/// <summary>
		/// Vertical step in pixels between the bars of a filler paragraph, and the arm length of
		/// each crop mark on either side of its centre.
		/// </summary>
		private const int LineThickness = 4;
		/// <summary>
		/// Extra pixels left empty between two filler paragraphs.
		/// </summary>
		private const int ParagraphYSpace = 3;

		/// <summary>
		/// Selects the page edge that gets the gutter; Right also swaps which margin is drawn on
		/// which side.
		/// </summary>
		protected enum GutterDirection { Left, Right }

		#region Fields

		/// <summary>
		/// Page size in the same unit as the margins and gutter, since all are multiplied by DPI
		/// when painting; a zero width or height means nothing but the background is drawn.
		/// </summary>
		private float m_pageWidth = 0f;
		private float m_pageHeight = 0f;
		private float m_gutter = 0f;
		private bool m_isMirrorMargins = false;
		private bool m_isLandscape = false;
		private GrapeCity.QuaveRen.Document.Section.Margins m_margins;

		#endregion

		#region Constructor(s)

		public MiniPagePreview()
		{
			// ResizeRedraw is needed because the layout depends on the client size; double
			// buffering with all painting in WM_PAINT keeps the repaint from flickering.
			SetStyle(ControlStyles.ResizeRedraw | ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
		}

		#endregion

		#region Properties

		public float PageWidth
		{
			get
			{
				return m_pageWidth;
			}
			set
			{
				// Assigning the current value skips both the validation and the repaint.
				if (value != m_pageWidth)
				{
					if (value < 0)
					{
						throw new ApplicationException(Resources.MiniPagePreviewPageWidthError);
					}
					m_pageWidth = value;
					Invalidate();
				}
			}
		}

		public float PageHeight
		{
			get
			{
				return m_pageHeight;
			}
			set
			{
				if (value != m_pageHeight)
				{
					if (value < 0)
					{
						throw new ApplicationException(Resources.MiniPagePreviewPageHeightError);
					}
					m_pageHeight = value;
					Invalidate();
				}
			}
		}

		public float Gutter
		{
			get
			{
				return m_gutter;
			}
			set
			{
				if (value != m_gutter)
				{
					if (value < 0)
					{
						throw new ApplicationException(Resources.MiniPagePreviewGutterError);
					}
					// The limit depends on the current width and margins, so PageWidth and Margins
					// should be set before Gutter; with width 8.5 and left and right margins of 1,
					// the largest gutter accepted is 6.5.
					if (value > MaxGutter)
					{
						throw new ApplicationException(Resources.MiniPagePreviewGutterError2);
					}
					m_gutter = value;
					Invalidate();
				}
			}
		}

		internal float MaxGutter
		{
			get
			{
				// The result is not clamped, so when the margins exceed the width it is negative
				// and any positive gutter is rejected.
				return m_pageWidth - Margins.Left - Margins.Right;
			}
		}

		/// <summary>
		/// True if page orientation is landscape, False otherwise
		/// </summary>
		[DefaultValue(false)]
		public bool Landscape
		{
			get
			{
				return m_isLandscape;
			}
			set
			{
				if (value != m_isLandscape)
				{
					m_isLandscape = value;
					Invalidate();
				}
			}
		}

		public bool MirrorMargins
		{
			get
			{
				return m_isMirrorMargins;
			}
			set
			{
				if (value != m_isMirrorMargins)
				{
					m_isMirrorMargins = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Get or set Margins
		/// </summary>
		public GrapeCity.QuaveRen.Document.Section.Margins Margins
		{
			get
			{
				// Created lazily with 1 on every side; because the setter accepts null, the next
				// read brings this default back.
				if (m_margins == null)
				{
					m_margins = new GrapeCity.QuaveRen.Document.Section.Margins(1f, 1f, 1f, 1f);
				}
				return m_margins;
			}
			set
			{
				m_margins = value;
				Invalidate();
			}
		}

		#endregion

		#region Protected methods

		/// <summary>
		/// Clips the left and top edges by moving the origin without changing the size, so the far
		/// edge moves with it; only overflow past the right or bottom edge shrinks the rectangle.
		/// </summary>
		protected static void RestrictRect(ref RectangleF rc, RectangleF rcBounds)
		{
			if (rc.X < rcBounds.X)
			{
				rc.X = rcBounds.X;
			}
			if (rc.Right > rcBounds.Right)
			{
				rc.Width = rcBounds.Right - rc.X;
			}
			if (rc.Y < rcBounds.Y)
			{
				rc.Y = rcBounds.Y;
			}
			if (rc.Bottom > rcBounds.Bottom)
			{
				rc.Height = rcBounds.Bottom - rc.Y;
			}
		}

		protected static void DrawCropMark(Graphics graphics, RectangleF rcPage, float left, float top, Brush brush)
		{
			// The horizontal arm is 4*2+1 = 9 px wide and 1 px tall, centred on left.
			RectangleF rc = new RectangleF(left - LineThickness, top, LineThickness*2 + 1, 1);

			RestrictRect(ref rc, rcPage);

			graphics.FillRectangle(brush, rc);

			// The vertical arm is the same bar turned upright and centred on top; both arms are
			// clipped to the page so marks near an edge stay on the page.
			rc.X = left;
			rc.Y = top - LineThickness;
			rc.Width = 1;
			rc.Height = LineThickness*2 + 1;

			RestrictRect(ref rc, rcPage);

			graphics.FillRectangle(brush, rc);
		}

		protected void PaintAPage(Graphics graphics, RectangleF rcPage, float scaleFactor, GutterDirection direction)
		{
			// Any exception while drawing is swallowed, which leaves the page partly drawn.
			try
			{
				// Draw a page
				graphics.FillRectangle(Brushes.White, rcPage);
				graphics.DrawRectangle(SystemPens.ControlDark, rcPage.X, rcPage.Y, rcPage.Width, rcPage.Height);
				// Draw shadow
				RectangleF rc = rcPage;
				// Two 2 px shadow strips run along the right and bottom edges; the bottom strip is
				// 2 px wider so it also fills the corner.
				rc.X = rc.Right;
				rc.Width = 2;
				graphics.FillRectangle(SystemBrushes.ControlDarkDark, rc);
				rc = rcPage;
				rc.Y = rc.Bottom;
				rc.Width += 2;
				rc.Height = 2;
				graphics.FillRectangle(SystemBrushes.ControlDarkDark, rc);

				// Draw gutter
				RectangleF rcPrinterableArea = rcPage;
				if (m_gutter > 0)
				{
					// Converts the gutter to pixels; for example, 0.5 at 96 DPI with a scale of
					// 0.1 gives 4.8 px.
					float gutter = m_gutter*graphics.DpiX*scaleFactor;
					RectangleF rcGutter = rcPage;
					switch (direction)
					{
						case GutterDirection.Left:
							rcGutter.Width = gutter;
							rcPrinterableArea.X += gutter;
							rcPrinterableArea.Width -= gutter;
							break;
						case GutterDirection.Right:
							rcGutter.X = rcGutter.Right - gutter;
							rcGutter.Width = gutter;
							rcPrinterableArea.Width -= gutter;
							break;
					}
					graphics.FillRectangle(SystemBrushes.ControlDark, rcGutter);
				}

				// Calculate margins
				float leftMargin = Margins.Left * graphics.DpiX * scaleFactor;
				float topMargin = Margins.Top * graphics.DpiY * scaleFactor;
				// For the Right direction the margins swap sides: the Right margin is drawn on the
				// left and the Left margin on the right, so the two pages of a mirrored pair
				// match.
				if (direction == GutterDirection.Right)
				{
					float rightMargin = leftMargin;
					leftMargin = Margins.Right * graphics.DpiX * scaleFactor;
					rcPrinterableArea.X += leftMargin;
					rcPrinterableArea.Width -= rightMargin + leftMargin;
				}
				else
				{
					rcPrinterableArea.X += leftMargin;
					rcPrinterableArea.Width -= Margins.Right * graphics.DpiX * scaleFactor + leftMargin;
				}
				rcPrinterableArea.Y += topMargin;
				rcPrinterableArea.Height -= Margins.Bottom * graphics.DpiY * scaleFactor + topMargin;

				//Draw paragraphes
				if (rcPrinterableArea.Right > rcPrinterableArea.Left)
				{
					// determine how many paragraphes we may place in printable area
					int n = (int)(rcPrinterableArea.Height / (LineThickness*4 + ParagraphYSpace));
					int y = (int)rcPrinterableArea.Top;
					for (int i = 0; i < n; i++)
					{
						// A paragraph is four 1 px bars spaced 4 px apart: an indented first line,
						// two full lines, and a short last line. The y counter advances by
						// LineThickness per bar so it stays in step with the 4 px bar spacing.
						rc = rcPrinterableArea;
						rc.Y = y + 2;
						rc.Height = 1;
						rc.X += 4;
						rc.Width -= 4;
						graphics.FillRectangle(Brushes.Black, rc);
						y += LineThickness;

						rc.Y += 4;
						rc.X = rcPrinterableArea.X;
						// Undoes the 4 px indent of the first line, giving the full printable
						// width.
						rc.Width += 4;
						graphics.FillRectangle(Brushes.Black, rc);
						y += LineThickness;

						rc.Y += 4;
						graphics.FillRectangle(Brushes.Black, rc);
						y += LineThickness;

						rc.Y += 4;
						// The last line is a third of the width, but never more than 20 px.
						rc.Width = Math.Min(rcPrinterableArea.Width / 3, 20);
						graphics.FillRectangle(Brushes.Black, rc);
						y += LineThickness;

						y += ParagraphYSpace;
					}

					// TL
					DrawCropMark(graphics, rcPage, rcPrinterableArea.Left, rcPrinterableArea.Top, SystemBrushes.ControlDark);
					// TR
					DrawCropMark(graphics, rcPage, rcPrinterableArea.Right, rcPrinterableArea.Top, SystemBrushes.ControlDark);
					// BL
					DrawCropMark(graphics, rcPage, rcPrinterableArea.Left, rcPrinterableArea.Bottom, SystemBrushes.ControlDark);
					// BR
					DrawCropMark(graphics, rcPage, rcPrinterableArea.Right, rcPrinterableArea.Bottom, SystemBrushes.ControlDark);
				}
			}
			catch
			{
			}
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			try
			{
				base.OnPaint(pe);
				// The background is filled first, so an empty control or a zero page size still
				// shows a cleared area.
				pe.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle);
				if ((ClientRectangle.Height == 0) || (ClientRectangle.Width == 0) || (0 == m_pageWidth) || (0 == m_pageHeight))
				{
					return;
				}
				SizeF pageSize;
				if (m_isLandscape)
				{
					// Landscape swaps the page dimensions before scaling.
					pageSize = new SizeF(m_pageHeight*pe.Graphics.DpiX, m_pageWidth*pe.Graphics.DpiY);
				}
				else
				{
					pageSize = new SizeF(m_pageWidth*pe.Graphics.DpiX, m_pageHeight*pe.Graphics.DpiY);
				}
				RectangleF rcBounds = ClientRectangle;
				// The 2 px inset keeps the page and its shadow inside the control.
				rcBounds.Inflate(-2, -2);
				if (m_isMirrorMargins)
				{
					// calculate bounds of the first page
					RectangleF rcPreview = RectangleF.Empty;
					float scaleFactor;
					RectangleF rc = rcBounds;
					// Each page gets half the width minus 4 px, which leaves an 8 px gap between
					// the two pages.
					rc.Width = (rcBounds.Width/2) - 4;
					// The smaller of the two ratios is taken so the whole page fits; with an area
					// of 200x300 and a page of 816x1056 px, the ratios are 0.284 and 0.245, so
					// 0.245 is used.
					if (rc.Height/pageSize.Height < rc.Width/pageSize.Width)
					{
						scaleFactor = rc.Height/pageSize.Height;
					}
					else
					{
						scaleFactor = rc.Width/pageSize.Width;
					}

					float width = pageSize.Width * scaleFactor;
					float height = pageSize.Height * scaleFactor;
					rcPreview.X = (rc.Width - width)/2;
					rcPreview.Width = width;
					rcPreview.Y = (rc.Height - height)/2;
					rcPreview.Height = height;
					// The left page of the pair gets its gutter on the right and the right page
					// gets it on the left, so the gutters meet in the middle.
					PaintAPage(pe.Graphics, rcPreview, scaleFactor, GutterDirection.Right);

					// calculate bounds of the second page
					rc.X = rcBounds.X + rcBounds.Width / 2 + 4;
					rc.Width = (rcBounds.Width/2) - 4;
					if (rc.Height/pageSize.Height < rc.Width/pageSize.Width)
					{
						scaleFactor = rc.Height/pageSize.Height;
					}
					else
					{
						scaleFactor = rc.Width/pageSize.Width;
					}

					width = pageSize.Width * scaleFactor;
					height = pageSize.Height * scaleFactor;
					rcPreview.X = rc.X + (rc.Width - width)/2;
					rcPreview.Width = width;
					rcPreview.Y = (rc.Height - height)/2;
					rcPreview.Height = height;
					PaintAPage(pe.Graphics, rcPreview, scaleFactor, GutterDirection.Left);
				}
				else
				{
					// calculate bounds of the page
					float scaleFactor;
					if (rcBounds.Height/pageSize.Height < rcBounds.Width/pageSize.Width)
					{
						scaleFactor = rcBounds.Height/pageSize.Height;
					}
					else
					{
						scaleFactor = rcBounds.Width/pageSize.Width;
					}
					float width = pageSize.Width * scaleFactor;
					float height = pageSize.Height * scaleFactor;
					// These checks clamp the scaled size to the bounds and recompute the other
					// dimension from the same scale, so the aspect ratio is kept.
					if (width > rcBounds.Width)
					{
						scaleFactor = rcBounds.Width/pageSize.Width;
						width = rcBounds.Width;
						height = pageSize.Height * scaleFactor;
					}
					if (height > rcBounds.Height)
					{
						scaleFactor = rcBounds.Height/pageSize.Height;
						height = rcBounds.Height;
						width = pageSize.Width * scaleFactor;
					}
					RectangleF rcPreview = RectangleF.Empty;
					rcPreview.X = (rcBounds.Width - width)/2;
					rcPreview.Width = width;
					rcPreview.Y = (rcBounds.Height - height)/2;
					rcPreview.Height = height;
					PaintAPage(pe.Graphics, rcPreview, scaleFactor, GutterDirection.Left);
				}
			}
			catch
			{
			}
		}
		#endregion
	}
}
