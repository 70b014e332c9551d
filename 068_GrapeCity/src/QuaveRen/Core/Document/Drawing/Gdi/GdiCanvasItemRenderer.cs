/*
 * Draws canvas items onto a System.Drawing Graphics. Render calls base.Render and then switches on
 * the item type. Pen-style, color and pen-width items only mark the cached pen or brush as stale,
 * and CurrentPen and CurrentBrush rebuild them from State on their next use. Shape items add
 * Origin to their bounds in inches and convert them with InchesToDevice before drawing. Text items
 * are turned into RText objects set up from State and drawn through the GraphicsCache. Graphics
 * must be assigned before any item is rendered, because its setter creates _gdiCache. Tables
 * render each visible cell's page by calling Render again, and save and restore page, State,
 * Origin and graphics state around each cell.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Annotations;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Document;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text;
using GrapeCity.QuaveRen.Core.Document.Utility;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi
{
	/// <summary>
	/// Renderer that draws on a GDI+ surface; pen and brush are cached and shared by all the shape
	/// cases below.
	/// </summary>
	public sealed class GdiCanvasItemRenderer : CanvasItemRenderer
	{
		#region Fields

		/// <summary>
		/// Offset in inches added to item bounds before conversion; the Table case replaces it with
		/// the table's location while its cells render.
		/// </summary>
		public PointF Origin = PointF.Empty;
		/// <summary>
		/// Used in place of the device DPI in every conversion while Printing is true.
		/// </summary>
		private const float SCREEN_DPI = 100;
		/// <summary>
		/// Holds the Region objects saved by push ClipRect items, in LIFO order, for the matching
		/// pop items to restore.
		/// </summary>
		private readonly Stack _clipRegionStack = new Stack();
		private Brush _currentBrush;
		private Pen _currentPen;
		private GraphicsCache _gdiCache;
		/// <summary>
		/// Both flags start true so that the first use of CurrentBrush or CurrentPen builds the
		/// object.
		/// </summary>
		private bool _invalidBrush = true;
		private bool _invalidPen = true;
		/// <summary>
		/// Corner sizes of RoundRectEx at or below this value, in device units, get a zero-length
		/// line instead of an arc.
		/// </summary>
		private const float PIXEL_TO_LOM_CORRECTION_COEFF = 0.01f;
		private bool _printing;

		#endregion Fields 

		#region Constructors

		public GdiCanvasItemRenderer()
		{
		}

		#endregion Constructors 

		#region Properties

		/// <summary>
		/// On rendering to print
		/// </summary>
		public bool Printing
		{
			// Rebuilds DeviceInfo when Graphics is already set, so Printing may be assigned before
			// or after Graphics and the result is the same.
			set
			{
				_printing = value;
				if (Graphics != null)
				{
                    DeviceInfo = new DeviceInfo(Printing ? SCREEN_DPI : Graphics.DpiX, 
					  Printing ? SCREEN_DPI : Graphics.DpiY,   
                       Graphics.PageScale);
				}
			}
			get { return _printing; }
		}

		/// <summary>
		/// Graphics to render onto
		/// </summary>
		public Graphics Graphics
		{
			set
			{
			    if (value == null)
			    {
			        throw new ArgumentNullException( StringResources.GetString(16662) );
			    }

				// Each assignment creates a fresh GraphicsCache; DeviceInfo uses SCREEN_DPI for
				// both axes when printing, otherwise the device DPI, plus the page scale.
				_gdiCache = new GraphicsCache(value);
                DeviceInfo = new DeviceInfo(Printing ? SCREEN_DPI : value.DpiX,
                    Printing ? SCREEN_DPI : value.DpiY, value.PageScale);
			}
			// Null until a Graphics has been assigned.
			get { return _gdiCache?.Graphics; }
		}

		private int TextAngle
		{
			// Integer division, then sign flip: a State.TextAngle of 455 becomes 45 and then -45.
			get { return -(State.TextAngle / 10); }
		} //TextAngle

		/// <summary>
		/// Current Pen depending to Selected ForeColor and LineStyle
		/// </summary>
		private Pen CurrentPen
		{
			get
			{
				if (_invalidPen)
				{
					// The pen is rebuilt only after a PenStyle, ForeColor or PenWidth item, or
					// after a table cell, marks it stale; its width comes from PenThickness.
					_currentPen = new Pen(State.ForeColor, PenThickness(State.PenThickness));
					if (_currentPen != null)
					{
						_currentPen.DashStyle = GdiHelpers.ToDashStyle(State.PenStyle);
					}
					_invalidPen = false;
				}
				return _currentPen;
			}
		}

		/// <summary>
		/// Current Brush depending to Selected BackColor
		/// </summary>
		private Brush CurrentBrush
		{
			get
			{
				if (_invalidBrush)
				{
					// Rebuilt only after a BackColor item or a table cell marks the brush stale.
					_currentBrush = new SolidBrush(State.BackColor);
					_invalidBrush = false;
				}
				return _currentBrush;
			}
		}

		#endregion Properties 

		#region Methods

		/// Convert Pen Width
		private float PenThickness(float cx)
		{
			// Scales by DPI over 144: for printing, cx 14.4 gives 14.4*100/144 = 10; on a 96 DPI
			// screen it gives 9.6.
			float dpi = Printing ? SCREEN_DPI : _gdiCache.DpiY;
			return cx * dpi / 144;
		} //PenThickness

		/// <summary>
		/// Reset Renderer and set new Clip Region
		/// </summary>
		/// <param name="clipRegion">New clip region</param>
		public void Reset(Region clipRegion)
		{
			// Self-assignment reruns the Printing setter so that DeviceInfo matches the current
			// Graphics again.
			Printing = Printing;
			// A null region removes all clipping; an ArgumentException from the assignment is
			// swallowed, so the previous clip stays in place.
			if(_gdiCache != null && _gdiCache.Graphics != null)
				try
				{
					if(clipRegion != null)
						_gdiCache.Graphics.Clip = clipRegion;
					else
						_gdiCache.Graphics.ResetClip();
				}
				catch(ArgumentException) {}
		} //Reset

		//RenderTextLink
		private void RenderTextLink(DrawTextLink a)
		{
			// Empty or null text draws nothing.
			if (String.IsNullOrEmpty(a.Text) == true)
				return;

			Color foreColor = State.ForeColor;
			Color backColor = State.BackColor;
			Font font = State.Font;

			// With hyperlink settings on, the preference colors replace State's, and the font gets
			// Underline added whenever the preference differs from the current font's underline
			// flag.
			if (a.Page.Pages.Document.UserPreferences != null
					&& a.Page.Pages.Document.UserPreferences.UseHyperLinkSettings)
			{
				UserPreferences p=a.Page.Pages.Document.UserPreferences;
				foreColor=p.HyperLinkForeColor;
				backColor=p.HyperLinkBackColor;
				if (p.HyperLinkUnderline != State.Font.Underline)
				{
					FontStyle s = FontStyle.Underline | State.Font.Style;
					font = new Font(State.Font, s);
				}
			}
			RText text=new RText(a.Text, font, foreColor)
			{
				BackColor=backColor, 
				Printing=Printing, 
				TextAngle= TextAngle,
				VerticalText=State.VerticalText,
				WrapMode=State.WrapMode,
				Kinsoku=State.EnableKinsoku,
				Alignment=State.TextAlignment,
				TextJustify = State.TextJustify,
				VertAlignment=State.VerticalTextAlignment,
				RightToLeft=State.RightToLeft,
				CharacterSpacing = State.CharacterSpacing,
				LineSpacing = State.LineSpacing,
				Padding = State.Padding.ToGdiPadding()
			};
			// A SelectionOffset of -1 means no selection; otherwise the range is set and the
			// selection colors are applied from State.
			if (-1 != a.SelectionOffset)
			{
				text.Selection = new RText.SelectionRange(a.SelectionOffset, a.SelectionLength);
				GdiHelpers.ApplySelectionColors(State, a, text);
			}

			RectangleF bounds = a.Bounds;
			// Bounds stay in the item's units with Origin added; unlike shapes, they are not
			// passed through InchesToDevice here.
			bounds.Offset(Origin);

			RenderText(text, bounds);
		} //RenderTextLink

		private void RenderText(RText text, RectangleF bounds)
		{
			// For horizontal scaling, X, Width and the side paddings are divided by ScaleX before
			// the transform scales them back: with ScaleX 2, X 1 becomes 0.5 and is drawn at 1. A
			// ScaleX of 0 or less, or exactly 1, draws without any transform.
			if(State.ScaleX > 0 && State.ScaleX != 1)
			{
				System.Drawing.Drawing2D.Matrix oldTransform = Graphics.Transform.Clone();
				bounds.X = bounds.X / State.ScaleX;
				bounds.Width = bounds.Width / State.ScaleX;
				Graphics.ScaleTransform(State.ScaleX, 1);
				// Left and right padding are cast to int, so any fraction after the division is
				// truncated.
				text.Padding = 
					new PaddingEx(
						(int)(text.Padding.Left / State.ScaleX),
						text.Padding.Top,
						(int)(text.Padding.Right / State.ScaleX),
						text.Padding.Bottom).
						ToGdiPadding();
				text.Render(_gdiCache, bounds);
				// Puts back the transform saved before scaling, so later items are not stretched.
				Graphics.Transform = oldTransform;
			}
			else
				text.Render(_gdiCache, bounds);
		}
		//RenderText
		private void RenderText(DrawText a)
		{
			if (String.IsNullOrEmpty(a.Text) == true)
				return;

			RectangleF bounds = a.Bounds;
			PointF origin = Origin;

		    // The measured size is divided by the DPI and used only to enlarge the bounds: a
		    // 192-unit width at 96 DPI gives 2, so a width of 1.5 grows to 2, while a width of 3
		    // stays 3.
		    SizeF size = Graphics.MeasureString( a.Text, State.Font );
			bounds.Width = Math.Max(bounds.Width, size.Width / Graphics.DpiX);
			bounds.Height = Math.Max(bounds.Height, size.Height / Graphics.DpiY);

			if (State.TextAlignment == TextAlignment.Right) 
				bounds.X = bounds.Right - bounds.Width;

			RText text=new RText(a.Text, State.Font, State.ForeColor)
			{
				Printing=Printing, 
				TextAngle= TextAngle,
				WrapMode=State.WrapMode,
				Kinsoku=State.EnableKinsoku,
				Alignment=State.TextAlignment,
				TextJustify = State.TextJustify,
				VertAlignment=State.VerticalTextAlignment,
				RightToLeft=State.RightToLeft,
				CharacterSpacing = State.CharacterSpacing,
				LineSpacing = State.LineSpacing
			};
			if (-1 != a.SelectionOffset)
			{
				text.Selection = new RText.SelectionRange(a.SelectionOffset, a.SelectionLength);
				GdiHelpers.ApplySelectionColors(State, a, text);
			}
			bounds.Offset(origin);
			text.Render(_gdiCache, bounds);
		} //RenderText

		/// <summary>
		/// DrawText2 render
		/// </summary>
		/// <param name="a"></param>
		private void RenderText(DrawText2 a)
		{
			if (String.IsNullOrEmpty(a.Text) == true)
				return;
#pragma warning disable 618
			// Picks the text object: auto-fit when the lowest bit of the hint's integer value is
			// set and the raw angle is 0; otherwise an RText with State's tab stops converted, if
			// there are any; otherwise a plain RText.
			bool fX16 = ((int)State.TextRenderingHint & 0x1) != 0;
#pragma warning restore 618
			int nAngle = State.TextAngle;
			RText text = 
				((fX16 && nAngle == 0)
					? new RTextWithAutoFit(a.Text, State.Font, State.ForeColor)
					: ((State.TabStops != null && State.TabStops.Length > 0)
						? new RText(a.Text, State.Font, State.ForeColor, State.TabStops.Select(x => new RText.TabStop(x.Position, (RText.TabType)(byte)x.Type, x.Leading)))
						: new RText(a.Text, State.Font, State.ForeColor)));

			// One-shot height measurement: the flag is cleared on the item, the paragraph is
			// measured at a.Width, a.Height can only grow, and the runs are cleared so the draw
			// pass formats again.
			if(a.MeasureTextHeight == true)
			{
				a.MeasureTextHeight = false;

				text.TextAngle = TextAngle;
				text.WrapMode = State.WrapMode;
				text.Kinsoku = State.EnableKinsoku;
				text.Alignment = State.TextAlignment;
				text.VertAlignment = State.VerticalTextAlignment;
				text.TextJustify = State.TextJustify;
				text.CharacterSpacing = State.CharacterSpacing;
				text.LineSpacing = State.LineSpacing;
				text.Padding = State.Padding.ToGdiPadding();
				SizeF size = text.GetParagraphSize(_gdiCache, a.Width);
				a.Height = Math.Max(size.Height, a.Height);
				text.ClearRuns();
			}

			RectangleF bounds = a.Bounds;
			bounds.Offset(Origin);

			// Marks the text as unformatted and sets every property again from State for the draw
			// pass after any measurement.
			text.m_bFormatted = false;
			text.Font = State.Font;
            text.TextColor = State.ForeColor;
			text.Printing = Printing;
			text.TextAngle = TextAngle;
			text.WrapMode = State.WrapMode;
			text.Kinsoku = State.EnableKinsoku;
			text.VerticalText = State.VerticalText;
			text.Alignment = State.TextAlignment;
			text.TextJustify = State.TextJustify;
			text.VertAlignment = State.VerticalTextAlignment;
			text.Text = a.Text;
			text.RightToLeft = State.RightToLeft;
			text.CharacterSpacing = State.CharacterSpacing;
			text.LineSpacing = State.LineSpacing;
			text.Padding = State.Padding.ToGdiPadding();
			if (-1 != a.SelectionOffset)
			{
				text.Selection = new RText.SelectionRange(a.SelectionOffset, a.SelectionLength);
				GdiHelpers.ApplySelectionColors(State, a, text);
			}
			text.MultiParagraphProcessing = false;

			// Goes through the overload that handles State.ScaleX, which the DrawText path does
			// not use.
			RenderText(text, bounds);
		} //RenderText
		/// <summary>
		/// PageCell render
		/// </summary>
		/// <param name="a"></param>
		private void PageCellRender(TextOut a)
		{
			if (String.IsNullOrEmpty(a.Text) == true)
				return;
			RText text;
			float x = a.X;
			float y = a.Y;
			// A 10000 by 10000 box anchored at the item's X and Y; unlike the other text paths, a
			// selection here gets no selection colors applied.
			float width = 10000;
			float height = 10000;
			RectangleF bounds = new RectangleF(x, y, width, height);
			PointF origin = Origin;
			text = new RText(a.Text, State.Font, State.ForeColor)
			{
				m_bFormatted=false, 
				Printing=Printing, 
				TextAngle = TextAngle,
				WrapMode=State.WrapMode,
				Kinsoku=State.EnableKinsoku,
				Alignment=State.TextAlignment,
				VertAlignment=State.VerticalTextAlignment,
				RightToLeft=State.RightToLeft
			};
			if (-1 != a.SelectionOffset)
			{
				text.Selection = new RText.SelectionRange(a.SelectionOffset, a.SelectionLength);
			}
			bounds.Offset(origin);
			text.Render(_gdiCache, bounds);
		} //PageCellRender

		/// <summary>
		/// Transform Inch coordinates to Origin with Screen coordinates
		/// </summary>
		/// <param name="a"></param>
		private RectangleF TransformInch2GdiRectFOrigin(RectangleF a)
		{
			// Origin is added in inches before the conversion, so it is scaled together with the
			// bounds.
			a.Offset(Origin);
			return this.InchesToDevice(a);
		} //TransFormInch2GdiRecFOrigin

		/// <summary>
		/// Transform Inch points to Origin with Screen coordinates
		/// </summary>
		/// <param name="a"></param>
		/// <returns></returns>
		private PointF TransformInch2GdiPointOrigin(PointF a)
		{
			return this.InchesToDevice(new PointF(a.X + Origin.X, a.Y + Origin.Y));
		} //TransformInch2GdiFPointOrigin

		/// <summary>
		/// base.Render runs first, then the first matching case handles the item; cases are tested
		/// in order, so a type that matches more than one case goes to the earliest.
		/// </summary>
		public override void Render(CanvasItem item)
		{
			base.Render( item );
			switch(item)
			{
				case ResetContext c:
                    Reset(null);
                    break;
				// Style and color items draw nothing; they only mark the cached pen or brush
				// stale.
				case PenStyle ps:
					_invalidPen = true;
					break;
				case ForeColor fc:
					_invalidPen = true;
					break;
				case BackColor bc:
					_invalidBrush = true;
					break;
				case PenWidth pw:
					_invalidPen = true;
					break;
				case IntersectClip _Clip:
					// Narrows the current clip; this is not recorded on _clipRegionStack, so only
					// a pop restores an earlier clip.
					RectangleF rect1 = TransformInch2GdiRectFOrigin(_Clip.Bounds);
                    _gdiCache.Graphics.IntersectClip(rect1);
                    break;
				case Ellipse _Ellipse:
					RectangleF _Rect1 = TransformInch2GdiRectFOrigin(_Ellipse.Bounds);
					// Fill comes before outline, and each is skipped when State marks it
					// transparent.
					if ( !State.BackStyleTransparent )
					{
						_gdiCache.Graphics.FillEllipse(CurrentBrush, _Rect1.X, _Rect1.Y, 
							_Rect1.Width, _Rect1.Height);
					}
					if ( !State.PenStyleTransparent )
					{
						// Inset keeps the stroke inside the bounds; the alignment is set back to
						// Center because the same cached pen is used by later items.
						CurrentPen.Alignment = PenAlignment.Inset;
						_gdiCache.Graphics.DrawEllipse(CurrentPen, _Rect1.X, _Rect1.Y,
							_Rect1.Width, _Rect1.Height);
						CurrentPen.Alignment = PenAlignment.Center;
					}
					break;
				case RoundRect _RoundRect:
					RectangleF RoundRectBounds = TransformInch2GdiRectFOrigin(_RoundRect.Bounds);
					// Corner sizes are converted and clamped to the rectangle; when both come out
					// as zero, a plain rectangle is drawn instead of a path.
					SizeF _Size1 = InchesToDevice(new SizeF(_RoundRect.R1, _RoundRect.R2));
					if (RoundRectBounds.Width < _Size1.Width)
					{
						_Size1.Width = RoundRectBounds.Width;
					}									
					if (RoundRectBounds.Height < _Size1.Height)
					{
						_Size1.Height = RoundRectBounds.Height;
					}
					if (_Size1.IsEmpty)
					{
						if ( !State.BackStyleTransparent )
						{
							_gdiCache.Graphics.FillRectangle(CurrentBrush, RoundRectBounds.X, RoundRectBounds.Y, 
								RoundRectBounds.Width, RoundRectBounds.Height);
						}
						if ( !State.PenStyleTransparent )
						{
							CurrentPen.Alignment = PenAlignment.Inset;
							_gdiCache.Graphics.DrawRectangle(CurrentPen, RoundRectBounds.X, RoundRectBounds.Y,
								RoundRectBounds.Width, RoundRectBounds.Height );
							CurrentPen.Alignment = PenAlignment.Center;
						}
						break;
					}
					else
					{
						// Arcs go clockwise from the top-right corner at 270, 360, 90 and 180
						// degrees. Each arc's ellipse has the corner size, so each rounded corner
						// spans half of it.
						GraphicsPath path = new GraphicsPath();
						path.StartFigure();
						path.AddArc((RoundRectBounds.Right - 
							_Size1.Width), RoundRectBounds.Top, _Size1.Width, _Size1.Height, 270F, 
							90F );
						path.AddArc((RoundRectBounds.Right - _Size1.Width), (RoundRectBounds.Bottom - _Size1.Height), _Size1.Width, _Size1.Height, 360F, 90F);
						path.AddArc(RoundRectBounds.Left, (RoundRectBounds.Bottom - _Size1.Height),
							_Size1.Width, _Size1.Height, 90F, 90F);
						path.AddArc(RoundRectBounds.Left, RoundRectBounds.Top, 
							_Size1.Width, _Size1.Height, 180F, 90F);
						path.CloseFigure();
						if ( !State.BackStyleTransparent )
						{
							_gdiCache.Graphics.FillPath(CurrentBrush, path);
						}
						if ( !State.PenStyleTransparent )
						{
							CurrentPen.Alignment = PenAlignment.Inset;
							_gdiCache.Graphics.DrawPath(CurrentPen, path);
							CurrentPen.Alignment = PenAlignment.Center;
						}
						path.Dispose();
						break;
					}
				case RoundRectEx _RoundRectEx:
					RectangleF _Rect2 = TransformInch2GdiRectFOrigin(_RoundRectEx.Bounds);					
					SizeF _Size2 = InchesToDevice(new SizeF(_RoundRectEx.TopLeftCornerWidth, 
						_RoundRectEx.TopLeftCornerHeight));					
					SizeF _Size3 = InchesToDevice(new SizeF(_RoundRectEx.BottomLeftCornerWidth, 
						_RoundRectEx.BottomLeftCornerHeight));
					SizeF _Size4 = InchesToDevice(new SizeF(_RoundRectEx.TopRightCornerWidth, 
						_RoundRectEx.TopRigthCornerHeight));
					SizeF _Size5 = InchesToDevice(new SizeF(_RoundRectEx.BottomRightCornerWidth, 
						_RoundRectEx.BottomRightCornerHeight));
					// Each corner is clamped on its own to the full width and height of the
					// rectangle.
					_Size2.Width = Math.Min(_Size2.Width, _Rect2.Width);
					_Size2.Height = Math.Min(_Size2.Height, _Rect2.Height);
					_Size3.Width = Math.Min(_Size3.Width, _Rect2.Width);
					_Size3.Height = Math.Min(_Size3.Height, _Rect2.Height);
					_Size4.Width = Math.Min(_Size4.Width, _Rect2.Width);
					_Size4.Height = Math.Min(_Size4.Height, _Rect2.Height);
					_Size5.Width = Math.Min(_Size5.Width, _Rect2.Width);
					_Size5.Height = Math.Min(_Size5.Height, _Rect2.Height);
					// Only when all four corners are zero is a plain rectangle drawn.
					if (_Size2.IsEmpty && _Size3.IsEmpty && _Size4.IsEmpty && 
							_Size5.IsEmpty)
					{
						if (!State.BackStyleTransparent)
						{
							_gdiCache.Graphics.FillRectangle(CurrentBrush, 
	                        _Rect2.X, _Rect2.Y, _Rect2.Width, _Rect2.Height);
						}
						if (!State.PenStyleTransparent)
						{
							CurrentPen.Alignment = PenAlignment.Inset;
							_gdiCache.Graphics.DrawRectangle(CurrentPen, 
								_Rect2.X, _Rect2.Y, _Rect2.Width, _Rect2.Height);
							CurrentPen.Alignment = PenAlignment.Center;
						}
						break;
					}
					else
					{
						GraphicsPath path1 = new GraphicsPath();
						path1.StartFigure();
						// Same clockwise order as RoundRect; a corner whose width or height is at
						// or below the threshold adds a zero-length line at the rectangle's
						// corner, which keeps that corner square in the closed figure.
						if (_Size4.Width > PIXEL_TO_LOM_CORRECTION_COEFF && _Size4.Height > PIXEL_TO_LOM_CORRECTION_COEFF)
						{
							path1.AddArc((_Rect2.Right - _Size4.Width),
								_Rect2.Top, _Size4.Width, _Size4.Height, 270F, 90F);
						}
						else
						{
							path1.AddLine(_Rect2.Right, _Rect2.Top, _Rect2.Right, _Rect2.Top);
						}
						if (_Size5.Width > PIXEL_TO_LOM_CORRECTION_COEFF && _Size5.Height > PIXEL_TO_LOM_CORRECTION_COEFF)						
						{
							path1.AddArc((_Rect2.Right - _Size5.Width),
								(_Rect2.Bottom - _Size5.Height),
								_Size5.Width, _Size5.Height, 360F, 90F);
						}
						else
						{
							path1.AddLine(_Rect2.Right, _Rect2.Bottom, _Rect2.Right, _Rect2.Bottom);
						}
						if (_Size3.Width > PIXEL_TO_LOM_CORRECTION_COEFF && _Size3.Height > PIXEL_TO_LOM_CORRECTION_COEFF)
						{
							path1.AddArc(_Rect2.Left,
								(_Rect2.Bottom - _Size3.Height),
								_Size3.Width, _Size3.Height, 90F, 90F);
						}
						else
						{
							path1.AddLine(_Rect2.Left, _Rect2.Bottom, _Rect2.Left, _Rect2.Bottom);
						}
						if (_Size2.Width > PIXEL_TO_LOM_CORRECTION_COEFF && _Size2.Height > PIXEL_TO_LOM_CORRECTION_COEFF)
						{
							path1.AddArc(_Rect2.Left, _Rect2.Top,
								_Size2.Width, _Size2.Height, 180F, 90F);
						}
						else
						{
							path1.AddLine(_Rect2.Left, _Rect2.Top, _Rect2.Left, _Rect2.Top);
						}
						path1.CloseFigure();
						if (!State.BackStyleTransparent)
						{
							_gdiCache.Graphics.FillPath(CurrentBrush, path1);
						}						
						if (!State.PenStyleTransparent)
						{
						    CurrentPen.Alignment = PenAlignment.Inset;
							_gdiCache.Graphics.DrawPath(CurrentPen, path1);
							CurrentPen.Alignment = PenAlignment.Center;
						}
                        path1.Dispose();
                        break;
					}
				case ClipRect _Clip:
				    // A push saves the current clip; a pop replaces the clip with the last saved
				    // one, and a pop on an empty stack is ignored.
				    if (CanvasType.PushClipRect == _Clip.Type)
				    {
				        Region clipRegion1 = _gdiCache.Graphics.Clip;
				        _clipRegionStack.Push( clipRegion1 );
				    }
				    else
				    {
				        if ( _clipRegionStack.Count > 0 )
				        {
				            Region clipRegion1 = (Region)_clipRegionStack.Pop();
				            _gdiCache.Graphics.SetClip( clipRegion1, CombineMode.Replace );
				        }
				    }
				    break;
				case Rect _Rect:
					// Unlike Ellipse and RoundRect, the stroke stays Center-aligned, so it
					// straddles the rectangle's edge.
					RectangleF rect = TransformInch2GdiRectFOrigin(_Rect.Bounds);
					if ( !State.BackStyleTransparent )
					{
						_gdiCache.Graphics.FillRectangle(CurrentBrush, rect);
					}
					if ( !State.PenStyleTransparent )
					{
						CurrentPen.Alignment = PenAlignment.Center;
						_gdiCache.Graphics.DrawRectangle(CurrentPen, rect.X, rect.Y, rect.Width, rect.Height);
						CurrentPen.Alignment = PenAlignment.Center;
					}
					break;
				case ResourcedCanvasItem ri:
					RectangleF _Rect6 = TransformInch2GdiRectFOrigin(ri.Bounds);
					// The image is created for this one draw and disposed by the using block.
					using (SyncImage _SImg = Page.CreateSyncImage(ri, GdiImagePersistenceService.Instance))
					{
						_gdiCache.Graphics.DrawImage(_SImg.Image, _Rect6);
					}
					break;
				case LineItem line:
					// Lines have no fill, so a transparent pen skips them entirely.
					if (State.PenStyleTransparent)
					{
						break;
					}
					PointF point1 = TransformInch2GdiPointOrigin(new PointF(line.X1, line.Y1));
					PointF point2 = TransformInch2GdiPointOrigin(new PointF(line.X2, line.Y2));
					_gdiCache.Graphics.DrawLine(CurrentPen, point1, point2);
					break;
				case BorderItem bi:
					// The border gets bounds in inches with Origin added, together with the
					// Printing flag, and does its own conversion.
					RectangleF _Rect7 = bi.Bounds;
					_Rect7.Offset(Origin);
					bi.InternalBorder.Render(_gdiCache.Graphics, _Rect7,
						bi.TopBorderWidth, bi.LeftBorderWidth, bi.BottomBorderWidth, bi.RightBorderWidth, Printing);
					break;
				case FillRect _FillRect:
					// Fills with the current brush even when State.BackStyleTransparent is set.
					_gdiCache.Graphics.FillRectangle(CurrentBrush, TransformInch2GdiRectFOrigin(_FillRect.Bounds));
					break;
				case Table _Table:
					Table table = _Table;
                    // Origin is replaced with the table's location rather than added to it; both
                    // Origin and the graphics state are restored in the outer finally.
                    PointF saveOrigin = Origin;
                    GraphicsState saveGraphicState = Graphics.Save( );
				    try
				    {
                        Origin = table.Bounds.Location;
					    GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.RowCollection _Rows = table.Rows;
					    for (int nRowCount = _Rows.Count, i = 0; i < nRowCount; i++)
					    {
						    GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.Row _Row = _Rows[i];
                            // Every PageCell page in the row gets the parent page's
                            // UserPreferences before any cell renders, so hyperlink settings carry
                            // into cells.
                            foreach (object cellObj in _Row.Cells)
                            {
                                if (cellObj is PageCell cell) cell.Page.UserPreferences = Page.UserPreferences;
                            }
						    GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.CellCollection _Cells = _Row.Cells;
						    for (int nCellCount = _Cells.Count, j = 0; j < nCellCount; j++)
						    {
							    GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.ITableCell _Cell = _Cells[j];
							    // Only visible PageCells render; other ITableCell kinds are
							    // skipped.
							    if (_Cell is PageCell && ((PageCell)_Cell).Visible)
							    {
							        // For each cell the parent page, graphics state and a clone of
							        // State are saved. The cell page is made current and each of
							        // its items goes back through Render, then the finally block
							        // restores everything and marks pen and brush stale, because
							        // the cell's items may have changed State.
							        Page saveParentPage = Page;
							        GraphicsState saveCell = _gdiCache.Graphics.Save();
							        RenderState saveRenderState = State.Clone();
							        try
							        {
                                        EndPage();
                                        BeginPage(((PageCell)_Cell).Page);

							            foreach (CanvasItem cellItem in ((PageCell)_Cell).Page.CanvasItems)
							            {
                                            Render(cellItem);
							            }
                                        EndPage();
                                    }
							        finally
							        {
							            _gdiCache.Graphics.Restore(saveCell);
							            BeginPage(saveParentPage);
							            State = saveRenderState;
							            _invalidPen = true;
							            _invalidBrush = true;
							        }
							    }
							}
						}
                        // Gridlines are drawn after all cells, so they lie on top. Inches are
                        // converted by hand: when printing with Origin (1,2), a start point
                        // (0.5,0) maps to (150,200).
                        float dpiX = Graphics.DpiX;
                        float dpiY = Graphics.DpiY;
                        PointF pt1 = PointF.Empty;
                        PointF pt2 = PointF.Empty;
                        float x = Origin.X * (_printing ? SCREEN_DPI : dpiX);
                        float y = Origin.Y * (_printing ? SCREEN_DPI : dpiY);
                        using ( Pen pen = new Pen( System.Drawing.Color.Black ) )
                        {
                            // Square caps extend each line by half its width past both ends, so
                            // lines that meet at a corner overlap instead of leaving a notch.
                            pen.SetLineCap(LineCap.Square, LineCap.Square, DashCap.Flat);
                            // Smoothing mode set as 'High Quality' for crystal clear table gridlines
                            	
                                SmoothingMode mode = Graphics.SmoothingMode;
                                // The caller's smoothing mode is restored even if drawing throws.
                                try
                                {
                                    Graphics.SmoothingMode = SmoothingMode.HighQuality;
                                    ArrayList borderLines = table.BorderLines;
                                    int lineCount = borderLines.Count;
                                    for (int i = 0; i < lineCount; i++)
                                    {
                                        BorderLine borderLine = borderLines[i] as BorderLine;

                                        pt1.X = borderLine.StartPoint.X * (_printing ? SCREEN_DPI : dpiX);
                                        pt1.Y = borderLine.StartPoint.Y * (_printing ? SCREEN_DPI : dpiY);
                                        pt1.X += x;
                                        pt1.Y += y;

                                        pt2.X = borderLine.EndPoint.X * (_printing ? SCREEN_DPI : dpiX);
                                        pt2.Y = borderLine.EndPoint.Y * (_printing ? SCREEN_DPI : dpiY);
                                        pt2.X += x;
                                        pt2.Y += y;

                                        pen.Color = borderLine.Color;
                                        // Thickness is scaled by the X DPI for every line,
                                        // horizontal or vertical.
                                        pen.Width = borderLine.Thickness * (_printing ? SCREEN_DPI : dpiX);
                                        pen.DashStyle = borderLine.Style;

                                        _gdiCache.Graphics.DrawLine( pen, pt1, pt2 );
                                    }
                                }
                                finally
                                {
                                    Graphics.SmoothingMode = mode;
                                }
                            
                        }
                    }
                    finally
				    {
                        // Origin and the graphics state saved before the table are restored even
                        // if a cell or line throws.
                        Origin = saveOrigin;
                        Graphics.Restore(saveGraphicState);
				    }
					break;
				// DrawText2 is tested before DrawTextLink and DrawText, so an item matching more
				// than one of these goes to the earliest case.
				case DrawText2 dtext:
					RenderText(dtext);
					break;
				case DrawTextLink dtextLink:
					RenderTextLink(dtextLink);
					break;
				case DrawText dtext:
					RenderText(dtext);
					break;
				// TextOut items use the fixed 10000 by 10000 box of PageCellRender.
				case TextOut tout:
				    PageCellRender(tout);
                    break;
			} //switch
		} //Render
		#endregion Methods 
	} //GdiCanvasItemRenderer
} //namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi
