/*
 * Replays GDI-style drawing calls (lines, Béziers, polygons, rectangles, ellipses, pies, text and
 * images) onto a PDF page, passing every source coordinate through a shared PdfRenderContext
 * before it reaches the PsPage. Between BeginPath and EndPath, line and Bézier calls append to the
 * context's CurrentPath instead of painting. DrawCurrentPath, FillCurrentPath and
 * IntersectClipWithCurrentPath later convert that GraphicsPath into a PdfPath. Saves and restores
 * push and pop the context and the page's graphics state together, so their depths stay matched. A
 * private 1×1 bitmap graphics serves only to measure text. A monochrome image may be held back as
 * a mask for the next image drawn.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using DataDynamics.JaldaFen.PdfEngine;
using System.Globalization;

namespace DataDynamics.GDI
{
	
	/// <summary>
	/// Owns the drawing context, the pending image mask and the measuring graphics objects, all
	/// released in Dispose; the page and renderer are only referenced.
	/// </summary>
	internal sealed class PdfRenderDevice : IRenderDevice, IDisposable
	{

		#region PdfRenderDevice Methods

		#region Constructor

		/// <summary>
		/// The 1×1 bitmap exists only to obtain a Graphics for MeasureCharacterRanges, and
		/// GenericTypographic keeps GDI+ padding out of measured widths. ResetClip runs last, so
		/// every device starts with a save tagged 0x1A0B that later ResetClip calls unwind to.
		/// </summary>
		public PdfRenderDevice(PsPage page, PdfRender render)
		{
			_page = page; // PsPage
			_render = render;
			_context = new PdfRenderContext();

			_bitmap = new Bitmap(1, 1);
			_graphics = Graphics.FromImage(_bitmap);
			_stringFormat = new StringFormat(StringFormat.GenericTypographic);

			ResetClip();
 		}
	
		#endregion

		#region IRenderDevice Implementation

		#region Drawing

		public void DrawLines(PointF[] points)
		{
			if (points == null) throw new ArgumentNullException("points");
			if (points.Length < 2)
				throw new ArgumentException("Must have at least two points.", "points");

			// _pts is the same array as points, not a copy, and the transformed coordinates are
			// read back from it.
			PointF[] _pts = points;
			_context.TransformPoints(_pts);

			Pen _pen = _context.Pen;
			float _penWidth = _context.TransformedPenWidth;
			
			// Draws n−1 separate segments for n points. For example, 3 points give segments 0→1
			// and 1→2. This always paints immediately, even while a path is under construction.
			for (int i = 1; i<_pts.Length; i++)
			{
				PointF p1 = _pts[i - 1];
				PointF p2 = _pts[i];
				_page.DrawLine(_pen.Color, p1.X, p1.Y, p2.X, p2.Y, _penWidth);
			}
		}

		/// <summary>
		/// Continues from the context's CurrentPoint, so the first segment runs from CurrentPoint
		/// to points[0]. points must hold at least one point, because the last one becomes the new
		/// CurrentPoint.
		/// </summary>
		public void DrawLinesTo(PointF[] points)
		{
			int len = points.Length;
			PointF[] _pts = points;
			_context.TransformPoints(_pts);
			if (_context.IsPathUnderConstruction)
			{
				if (_context.CurrentPath == null) _context.CurrentPath = new GraphicsPath();
				GraphicsPath _path = _context.CurrentPath;
				PointF _currPoint = _context.CurrentPoint;
				for (int i = 0; i<len; i++)
				{
					PointF _ptNew = _pts[i];
					_path.AddLine(_currPoint, _ptNew);
					_currPoint = _ptNew;
				}
			}
			else
			{				
				Pen _pen = _context.Pen;
				float _penWidth = _context.TransformedPenWidth;
				for (int i = 0; i<_pts.Length; i++)
				{
					PointF p1 = i == 0 ? _context.CurrentPoint : _pts[i - 1];
					PointF p2 = _pts[i];
					_page.DrawLine(_pen.Color, p1.X, p1.Y, p2.X, p2.Y, _penWidth);
				}
			}
			_context.CurrentPoint = _pts[len - 1];
		}

		public void DrawBeziers(PointF[] points)
		{
			int len = points.Length;
			// Valid counts are one start point plus whole groups of three, that is 4, 7, 10 and so
			// on. For example, 7 points pass because (7−1)%3 is 0, and they give two curves.
			if (len <= 3 || ((len - 1) % 3) != 0) throw new ArgumentException("Invalid number of points", "points");
			
			// In path mode the curves join the shared CurrentPath and nothing is painted.
			// Otherwise a throwaway path is built and stroked with no fill.
			bool _drawPath = !_context.IsPathUnderConstruction;
			GraphicsPath _path;
			if (!_drawPath)
			{
				//make sure currentpath exists
				if (_context.CurrentPath == null) _context.CurrentPath = new GraphicsPath();
				_path = _context.CurrentPath;
			}
			else
				_path = new GraphicsPath();

			PointF[] _pts = points;
			_context.TransformPoints(_pts);
			
			// begin
			int j = 1; // start after beginning point
			PointF _ptnStart = _pts[0];

			// Each pass consumes a (control, control, end) triple, and that end becomes the start
			// of the next curve.
			while ((j < len))
			{
				PointF _pt1 = _pts[j++];
				PointF _pt2 = _pts[j++];
				PointF _pt3 = _pts[j++];
				_path.AddBezier(_ptnStart, _pt1, _pt2, _pt3);
				_ptnStart = _pt3;
			}
			// end

			if (_drawPath)
			{
				PdfPath _curPath = GraphicsPathToPdfPath(_path, false);
				Pen _pen = _context.Pen;
				float _penWidth = _context.TransformedPenWidth;
				_page.PaintPath(_curPath, Color.Empty, _context.PolyFillMode, _pen.Color, _pen.DashStyle, _penWidth);
			}
		}

        public bool IsWordpadDocObject
        {
            get;
            set;
        }

		/// <summary>
		/// Like DrawBeziers but starting from CurrentPoint, so points must be a multiple of three
		/// long. An empty array leaves _ptnEnd as PointF.Empty, which moves CurrentPoint to (0,0).
		/// </summary>
		public void DrawBeziersTo(PointF[] points)
		{
			bool _drawPath = !_context.IsPathUnderConstruction;
			GraphicsPath _path;
			if (!_drawPath)
			{
				//make sure currentpath exists
				if (_context.CurrentPath == null) _context.CurrentPath = new GraphicsPath();
				_path = _context.CurrentPath;
			}
			else
				_path = new GraphicsPath();

			PointF[] _pts = points;
			_context.TransformPoints(_pts);

			int len = points.Length;
 
			// begin
			int j = 0; // don't need worry, since bzitems len%3==0

			PointF _ptnStart = _context.CurrentPoint; // move to last point in Lines, for new CurrentPoint
			PointF _ptnEnd = PointF.Empty;
			while ((j < len))
			{
				PointF _pt1 = _pts[j++];
				PointF _pt2 = _pts[j++];
				_ptnEnd = _pts[j++];
				_path.AddBezier(_ptnStart, _pt1, _pt2, _ptnEnd);
				_ptnStart = _ptnEnd;
			}
			      
			// end
			_context.CurrentPoint = _ptnEnd;
			
			if (_drawPath)
			{
				PdfPath _curPath = GraphicsPathToPdfPath(_path, false);
				Pen _pen = _context.Pen;
				float _penWidth = _context.TransformedPenWidth;
				_page.PaintPath(_curPath, Color.Empty, _context.PolyFillMode, _pen.Color, _pen.DashStyle, _penWidth);
			}
		}

		/// <summary>
		/// In path mode with no CurrentPath the segment is dropped, but CurrentPoint still
		/// advances. Outside path mode the line uses the pen's dash style.
		/// </summary>
		public void DrawLineTo(System.Drawing.Point toPoint)
		{
			PointF _pt = toPoint;
			_context.TransformPoint(ref _pt);

			if (_context.IsPathUnderConstruction)
			{
				if (_context.CurrentPath != null)
					_context.CurrentPath.AddLine(_context.CurrentPoint, _pt);
			}
			else
			{
				Pen p = _context.Pen;
				float _penWidth = _context.TransformedPenWidth; 
				_page.DrawLine(p.Color, _context.CurrentPoint.X, _context.CurrentPoint.Y, _pt.X, _pt.Y, p.DashStyle, _penWidth, true); //will draw if pen is valid
			}

			_context.CurrentPoint = _pt;
		}

		/// <summary>
		/// Only updates CurrentPoint; no figure is started in CurrentPath.
		/// </summary>
		public void MoveTo(System.Drawing.Point toPoint)
		{
			PointF _pt = toPoint;
			_context.TransformPoint(ref _pt);
			_context.CurrentPoint = _pt;
		}
	
		public void Polygon(PointF[] points)
		{
			if (points==null)
				throw new ArgumentNullException("points");
			else if (points.Length<2)
				throw new ArgumentException("Must have at least two points.", "points");

			PointF[] _polyPoints = points;
			_context.TransformPoints(_polyPoints);

			if (_context.IsPathUnderConstruction)
			{
				_context.CurrentPath.AddPolygon(_polyPoints);
			}
			else 
			{
				Pen p = _context.Pen;
				float _penWidth = _context.TransformedPenWidth;

				// Transparent in the context means no fill and is passed on as Color.Empty.
				Color _fillColor = Color.Empty;
				if (_context.FillColorFromBrush!=Color.Transparent)
					_fillColor = _context.FillColorFromBrush;

                // A texture brush is painted as an image fill first. The outline is then stroked
                // as a separate path, and only when the pen colour is visible.
                if (_context.Brush is TextureBrush)
                {
                    _page.DrawPolygon(_render, _polyPoints, (((TextureBrush)_context.Brush)).Image, _context.PolyFillMode, _fillColor);
                    //we need to draw pen line.
                    if (p.Color != Color.Empty && p.Color != Color.Transparent)
                            _page.DrawPolygon(_polyPoints, Color.Empty, _context.PolyFillMode, p.Color, p.DashStyle, _penWidth);
                }
                else
                {
                    _page.DrawPolygon(_polyPoints, _fillColor, _context.PolyFillMode, p.Color, p.DashStyle, _penWidth);
                }
			}
		}

		/// <summary>
		/// Always paints, even during path construction. All polygons go into one PdfPath, so the
		/// fill mode works across them. For example, under alternate filling a polygon inside
		/// another leaves a hole.
		/// </summary>
		public void Polygons(GdiPolygon[] polys)
		{
			if (polys == null) throw new ArgumentNullException("polys");

			GdiPolygon[] _gpolys = new GdiPolygon[polys.Length];

			for (int i = 0; i<polys.Length;i++)
			{
				PointF[] _pts = polys[i].Points;
				_context.TransformPoints(_pts);
				_gpolys[i] = new GdiPolygon(_pts);
			}

			Pen p = _context.Pen;
			float _penWidth = _context.TransformedPenWidth;

			Color _fillColor = Color.Empty;
			if (_context.FillColorFromBrush != Color.Transparent)
				_fillColor = _context.FillColorFromBrush;

			if (_context.Brush is TextureBrush)
			{
				DrawPolygons(_gpolys, (((TextureBrush)_context.Brush)).Image, _context.PolyFillMode, _fillColor);
				//we need to draw pen line.
				if (p.Color != Color.Empty && p.Color != Color.Transparent)
					DrawPolygons(_gpolys, Color.Empty, _context.PolyFillMode, p.Color, p.DashStyle, _penWidth);
			}
			else
				DrawPolygons(_gpolys, _fillColor, _context.PolyFillMode, p.Color, p.DashStyle, _penWidth);
		}

		/// <summary>
		/// Each polygon becomes a closed subpath starting at its first point, so every polygon
		/// needs at least one point.
		/// </summary>
		private void DrawPolygons(GdiPolygon[] polys, Color fillColor, GdiPolyFillMode polyFillMode, Color strokeColor, DashStyle strokeDashStyle, float strokeThickness)
		{
			if (polys == null) throw new ArgumentNullException("polys");

			PdfPath path = new PdfPath(_page);
            for (int i = 0; i<polys.Length; i++)
			{
                path.BeginNewSubPath(polys[i].Points[0]);
                for (int j = 1; j<polys[i].Points.Length; j++)
				{
                    PointF pt = polys[i].Points[j];
					path.LineTo(pt);
				}
				path.ClosePath();
			}

			_page.PaintPath(path, fillColor, polyFillMode, strokeColor, strokeDashStyle, strokeThickness);
		}
		private void DrawPolygons(GdiPolygon[] polys, Image fillImage, GdiPolyFillMode polyFillMode, Color monoChromeFillColor)
		{
			if (polys == null) throw new ArgumentNullException("polys");

			PdfPath path = new PdfPath(_page);
            for (int i = 0; i < polys.Length; i++)
			{
                path.BeginNewSubPath(polys[i].Points[0]);
                for (int j = 1; j < polys[i].Points.Length; j++)
				{
                    PointF pt = polys[i].Points[j];
					path.LineTo(pt);
				}
				path.ClosePath();
			}

			_page.PaintPath(_render, path, fillImage, polyFillMode, monoChromeFillColor);
		}

		/// <summary>
		/// Width and height come from the transformed corners, so a transform that flips an axis
		/// gives a negative extent. The fill is painted before the outline so the stroke stays on
		/// top.
		/// </summary>
		public void Rectangle(int x, int y, int width, int height)
		{
			PointF point1 = new PointF(x, y);
			PointF point2 = new PointF(x + width, y + height);
			PointF[] _pts = {point1, point2};
			_context.TransformPoints(_pts);
			float _penWidth = _context.TransformedPenWidth;

			if (_context.FillColorFromBrush != Color.Transparent)
			{
				_page.FillRect(_context.FillColorFromBrush, _pts[0].X, _pts[0].Y, _pts[1].X - _pts[0].X, _pts[1].Y - _pts[0].Y);
			}

			_page.DrawRect(_context.Pen.Color, _pts[0].X, _pts[0].Y, _pts[1].X - _pts[0].X, _pts[1].Y - _pts[0].Y, _context.Pen.DashStyle, _penWidth);
		}

		public void FillRectangle(int x, int y, int width, int height, Color color)
		{
			PointF point1 = new PointF(x, y);
			PointF point2 = new PointF(x + width, y + height);
			PointF[] _pts = {point1, point2};
			_context.TransformPoints(_pts);
			
			if (color != Color.Transparent)
			{
				// FromLTRB takes the transformed corners directly as edges rather than computing
				// width and height first.
				_page.FillRect(color, RectangleF.FromLTRB(_pts[0].X, _pts[0].Y, _pts[1].X, _pts[1].Y));
			}
		}

		public void FillRectangle(int x, int y, int width, int height, Image image, Color color)
		{
			PointF point1 = new PointF(x, y);
			PointF point2 = new PointF(x + width, y + height);
			PointF[] _pts = {point1, point2};
			_context.TransformPoints(_pts);
			
			// A Transparent colour skips the whole call, image included.
			if (color != Color.Transparent)
			{
				RectangleF rect = new RectangleF(_pts[0], new SizeF(_pts[1]) - new SizeF(_pts[0]));
				_page.FillRect(_render, image, color, rect.X, rect.Y, rect.Width, rect.Height);
			}
		}

		public void RoundRectangle(int x, int y, int width, int height, int cornerWidth, int cornerHeight)
		{
			PdfPath path = CreateTransformedRoundRectPath(x, y, width, height, cornerWidth, cornerHeight);
			// A pen narrower than 2 source units, before transformation, is dropped, so only the
			// fill is painted. The fill colour is passed as it is, Transparent included.
			Color pen = _context.Pen.Width < 2 ? Color.Empty : _context.Pen.Color;
			_page.PaintPath(path, _context.FillColorFromBrush, _context.PolyFillMode, pen,
				_context.Pen.DashStyle, _context.TransformedPenWidth);
		}

		/// <summary>
		/// Walks the outline clockwise in source coordinates as four sides, each followed by a
		/// corner curve whose two control points both sit on the sharp corner. For example, x=0,
		/// y=0, width=100, height=50, cornerWidth=10, cornerHeight=5 starts at (10,0), runs to
		/// (90,0) and curves via (100,0) to (100,5). cornerWidth and cornerHeight are used in full
		/// as the corner extents, not halved.
		/// </summary>
		private PdfPath CreateTransformedRoundRectPath(int x, int y, int width, int height, int cornerWidth, int cornerHeight)
		{
			// 8 points
			PointF[] _pts = new PointF[4]; // interim working memory

			// 1
			_pts[0] = new PointF(x + cornerWidth, y);
			_pts[1] = new PointF(x + width - cornerWidth, y);
			_pts[2] = new PointF(x + width, y);
			_pts[3] = new PointF(x + width, y + cornerHeight);
			
			// Each group of four is transformed before use, because the PdfPath receives device
			// coordinates.
			_context.TransformPoints(_pts);
			
			PdfPath resPath = new PdfPath(_pts[0], _page);
			resPath.LineTo(_pts[1]);
			resPath.BezierTo(_pts[2], _pts[2],_pts[3]);

			// 2
			_pts[0] = new PointF(x + width, y + cornerHeight);
			_pts[1] = new PointF(x + width, y + height - cornerHeight);
			_pts[2] = new PointF(x + width, y + height);
			_pts[3] = new PointF(x + width - cornerWidth, y + height);
			
			_context.TransformPoints(_pts);
			
			resPath.LineTo(_pts[1]);
			resPath.BezierTo(_pts[2], _pts[2], _pts[3]);

			// 3
			_pts[0] = new PointF(x + width - cornerWidth, y + height);
			_pts[1] = new PointF(x + cornerWidth, y + height);
			_pts[2] = new PointF(x, y + height);
			_pts[3] = new PointF(x, y + height - cornerHeight);
			
			_context.TransformPoints(_pts);
			
			resPath.LineTo(_pts[1]);
			resPath.BezierTo(_pts[2], _pts[2], _pts[3]);
			
			// 4
			_pts[0] = new PointF(x, y + height - cornerHeight);
			_pts[1] = new PointF(x, y + cornerHeight);
			_pts[2] = new PointF(x, y);
			_pts[3] = new PointF(x + cornerWidth, y);
			
			_context.TransformPoints(_pts);
			
			resPath.LineTo(_pts[1]);
			resPath.BezierTo(_pts[2], _pts[2], _pts[3]);

			return resPath;
		}

		/// <summary>
		/// Only the two opposite corners are transformed, so the ellipse stays axis-aligned even
		/// under a rotating transform. The fill is painted before the outline.
		/// </summary>
		public void Ellipse(Rectangle boundingBox)
		{
			PointF[] _pts = new PointF[2];
			_pts[0] = boundingBox.Location;
			_pts[1] = new PointF(boundingBox.Right, boundingBox.Bottom);
			_context.TransformPoints(_pts);
			
			float _right = _pts[1].X;
			float _left = _pts[0].X;
			float _top = _pts[0].Y;
			float _bottom = _pts[1].Y;

			float _penWidth = _context.TransformedPenWidth;

			if (_context.FillColorFromBrush != Color.Transparent)
			{
				_page.FillEllipse(_context.FillColorFromBrush, _left, _top, _right - _left, _bottom - _top);
			}

			_page.DrawEllipse(_context.Pen.Color, _left, _top, _right - _left, _bottom - _top, _context.Pen.DashStyle, _penWidth);
		}

		/// <summary>
		/// Strokes without filling and leaves CurrentPath in place, so a fill or clip can reuse it
		/// afterwards.
		/// </summary>
		public void DrawCurrentPath()
		{
			if (_context.CurrentPath == null) return;
			
			Pen p = _context.Pen;
			float _penWidth = _context.TransformedPenWidth;
			PdfPath _curPath = GraphicsPathToPdfPath(_context.CurrentPath, false);
			_page.PaintPath(_curPath, Color.Empty, _context.PolyFillMode, p.Color, p.DashStyle, _penWidth);
		}
		public void FillCurrentPath()
		{
			if (_context.CurrentPath == null) return;

			// Only a solid brush supplies its colour; any other brush fills with black. No outline
			// is drawn.
			SolidBrush br = _context.Brush as SolidBrush;
			Color fillColor = Color.Black;
			if (br != null) fillColor = br.Color;
			
			PdfPath _curPath = GraphicsPathToPdfPath(_context.CurrentPath, false);
			_page.PaintPath(_curPath, fillColor, _context.PolyFillMode,
				Color.Empty, System.Drawing.Drawing2D.DashStyle.Solid, 0);
		}

		private PdfPath GraphicsPathToPdfPath(GraphicsPath path, bool transformPoints)
		{
			return GraphicsPathToPdfPath(path, transformPoints, false);
		}

		/// <summary>
		/// Points appended during path construction are already transformed, so callers pass false.
		/// isDeviceUnits is consulted only when transformPoints is false, and it converts device
		/// units to inches instead. PathPoints returns a copy, so transforming it leaves the
		/// GraphicsPath itself untouched.
		/// </summary>
		private PdfPath GraphicsPathToPdfPath(GraphicsPath path, bool transformPoints, bool isDeviceUnits)
		{
			int _numPoints = path.PointCount;
			if (_numPoints < 1) return new PdfPath(_page);
            
			PointF[] _pathPoints = path.PathPoints;
			byte[] _pointTypes = path.PathTypes;
            
			if (transformPoints)
				_context.TransformPoints(_pathPoints);
			else if (isDeviceUnits)
				_context.TransformPointsToInches(_pathPoints);

			return ConvertPathPointsToPdfPath(_numPoints, _pathPoints, _pointTypes);
		}

		private PdfPath ConvertPathPointsToPdfPath(int pointCount, PointF[] pathPoints, byte[] pointTypes)
		{
			int _ctr = 0;
			
			PdfPath _pdfPath = new PdfPath(_page);

			while (_ctr<pointCount)
			{
				// The low bits of each type byte select Start, Line or Bezier3, and a Bézier
				// consumes three points at once.
				switch ((PathPointType)(pointTypes[_ctr] & (int)PathPointType.PathTypeMask))
				{
					case PathPointType.Bezier3:
						_pdfPath.BezierTo(pathPoints[_ctr++], pathPoints[_ctr++], pathPoints[_ctr++]);
						break;
					case PathPointType.Line:
						_pdfPath.LineTo(pathPoints[_ctr++]);
						break;
					case PathPointType.Start:
						_pdfPath.BeginNewSubPath(pathPoints[_ctr++]);
						break;
				}
				// The close flag is read from the last point consumed. For example, a rectangle
				// path with types [Start, Line, Line, Line|CloseSubpath] yields one subpath, three
				// LineTo calls and a ClosePath after the fourth point.
				if (((pointTypes[_ctr - 1] & (int)PathPointType.CloseSubpath)) != 0)
				{
					_pdfPath.ClosePath();
				}
			}
			return _pdfPath;
		}

		/// <summary>
		/// The clip path is converted from device units to inches rather than through the world
		/// transform.
		/// </summary>
		public void IntersectClipDeviceUnits(GraphicsPath clipPath)
		{
			PdfPath _pdfClipPath = GraphicsPathToPdfPath(clipPath, false, true);
			_page.IntersectClip(_pdfClipPath);
		}

		public void DrawImage(Image image, Rectangle destRect, Rectangle srcRect)
		{
			if ((srcRect.X != 0 || srcRect.Y != 0) && srcRect.Size != destRect.Size)
				System.Diagnostics.Debug.WriteLine("Src and Dest size are different");

			// The first monochrome image seen while no mask is pending is stored and not drawn. It
			// becomes the mask for the next image.
			if (_mask == null && PsPage.IsMonochromePalette(image))
			{
				_mask = image;
			}
			else
			{
				Bitmap bmp = image as Bitmap ?? new Bitmap(image);
				Bitmap newImage = bmp;
				if (_mask != null)
				{
					// The mask is applied only when the sizes match: every pixel whose mask pixel
					// is black becomes transparent, and the mask is then cleared. With a different
					// size the image is drawn unmasked and the mask stays pending.
					if (image.Size.Equals(_mask.Size))
					{
						Bitmap mask = _mask as Bitmap ?? new Bitmap(_mask);
						newImage = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
						for (int x = 0; x < bmp.Width; x++)
						{
							for (int y = 0; y < bmp.Height; y++)
							{
								Color pixel = bmp.GetPixel(x, y);
								Color maskPixel = mask.GetPixel(x, y);
								newImage.SetPixel(x, y, maskPixel.ToArgb().Equals(Color.Black.ToArgb()) ? Color.Transparent : pixel);
							}
						}
						_mask = null;
					}
				}

				PointF[] p = new PointF[2];
				p[0] = destRect.Location;
				p[1] = destRect.Location + destRect.Size;
				_context.TransformPoints(p);

				// Min and Abs normalise the transformed corners, so a transform that flips an axis
				// still gives a positive width and height.
				_page.DrawImage(_render, RawImageData.FromImage(newImage), Math.Min(p[1].X, p[0].X), Math.Min(p[1].Y, p[0].Y), Math.Abs(p[1].X - p[0].X), Math.Abs(p[1].Y - p[0].Y));
			}
		}

        private SizeF MeasureStringByCharacterRanges(string measureString, Font font)
        {
            // The range length is the number of text elements with newlines removed. Null or empty
            // text measures as SizeF.Empty.
            int characters = GetCharPlaces(measureString);
            if (characters == 0)
                return SizeF.Empty;
            CharacterRange[] characterRanges = new[] { new CharacterRange(0, characters) };

            _stringFormat.SetMeasurableCharacterRanges(characterRanges);
            // An effectively unbounded layout rectangle keeps the text from wrapping, so the
            // bounds reflect a single run.
            RectangleF maxRect = new RectangleF(0, 0, float.MaxValue, float.MaxValue);
            Region[] regions = _graphics.MeasureCharacterRanges(measureString, font, maxRect, _stringFormat);
            RectangleF result = regions[0].GetBounds(_graphics);
            return new SizeF(result.Width, result.Height);
        }

        /// <summary>
        /// ParseCombiningCharacters returns the start index of each text element, so its length is
        /// the element count. For example, "ab\n" becomes "ab" and counts 2, and a letter followed
        /// by a combining accent counts 1.
        /// </summary>
        private static int GetCharPlaces(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return 0;
            }
            text = text.Replace("\n", "");
            var parsedText = StringInfo.ParseCombiningCharacters(text);
            return parsedText.Length;
        }

        public void DrawString(string s, System.Drawing.Point point)
		{
			Font font = _context.Font;
			// The point size is carried as a Y offset so that the scale-only transform resizes it
			// like a vertical distance. Wordpad objects keep the font's own size.
			PointF sizeInPt = new PointF(0, font.SizeInPoints);
			
			if (!IsWordpadDocObject)
				_context.TransformPointScaleOnly(ref sizeInPt);

			int fontId = _render.Fonts.AddFont(-1, font.Name, font.Style, sizeInPt.Y, false);

			PointF _pt = point;

		    SizeF strSize = MeasureStringByCharacterRanges(s, font);

			// The baseline sits at ascent/(ascent+descent) of the measured height. For example,
			// ascent 80, descent 20 and height 50 give 40.
			float fBaseLine = (float)font.FontFamily.GetCellAscent(font.Style) / ((float)font.FontFamily.GetCellAscent(font.Style) + (float)font.FontFamily.GetCellDescent(font.Style)) * strSize.Height;
			
			// Baseline is tested before bottom, and centre before right, so a value carrying both
			// flags takes the first match. The alignment shifts are applied in source units,
			// before the point is transformed.
			if ((_context.TextAlign & GdiTextAlign.TA_BASELINE) == GdiTextAlign.TA_BASELINE)
				_pt.Y -= fBaseLine;
			else if ((_context.TextAlign & GdiTextAlign.TA_BOTTOM) == GdiTextAlign.TA_BOTTOM)
				_pt.Y -= strSize.Height;
			
			if ((_context.TextAlign & GdiTextAlign.TA_CENTER) == GdiTextAlign.TA_CENTER)
				_pt.X -= strSize.Width / 2;
			else if ((_context.TextAlign & GdiTextAlign.TA_RIGHT) == GdiTextAlign.TA_RIGHT)
				_pt.X -= strSize.Width;

			_context.TransformPoint(ref _pt);

            if (!IsWordpadDocObject)
			{
				// Rescales from the source resolution to 96 dpi. For example, SourceDpiY 192 gives
				// 0.5, which is then passed through the scale transform.
				float yScaleFactor = 96 / SourceDpiY;
				float xScaleFactor = 96 / SourceDpiX;
				
				PointF pf = new PointF(xScaleFactor, yScaleFactor);
				_context.ScaleTransformPoint(ref pf);
				xScaleFactor = pf.X;
				yScaleFactor = pf.Y;
				
				// Vertical fonts use fixed arguments, so FontEscapement and the dpi scale factors
				// do not apply to them.
				if (font.GdiVerticalFont)
					_page.DrawText(_render.Fonts, fontId, s, _pt.X, _pt.Y, _context.TextColor, 0, 0, true, 1, 1);
				else
					_page.DrawText(_render.Fonts, fontId, s, _pt.X, _pt.Y, FontEscapement, _context.TextColor, xScaleFactor, yScaleFactor);
			}
			else
			{
				if (font.GdiVerticalFont)
					_page.DrawText(_render.Fonts, fontId, s, _pt.X, _pt.Y, _context.TextColor, 0, 0, true, 1, 1);
				else
					_page.DrawText(_render.Fonts, fontId, s, _pt.X, _pt.Y, FontEscapement, _context.TextColor);
			}
		}

		/// <summary>
		/// The angles are computed in source coordinates from the untransformed box, and only the
		/// box corners are transformed. The pie replaces any CurrentPath, then it is filled and
		/// stroked.
		/// </summary>
		public void DrawPie(RectL box, PointF ptStart, PointF ptEnd)
		{
			float _startAngle, _endAngle;
			float _sweepAngle = CalculateSweepAngle(box, ptStart, ptEnd, out _startAngle, out _endAngle);

			//define as line drawn on a path
			GraphicsPath path = new GraphicsPath();
			PointF ptLT = new PointF(box.Left, box.Top);
			PointF ptRB = new PointF(box.Right, box.Bottom);
			_context.TransformPoint(ref ptLT);
			_context.TransformPoint(ref ptRB);
			path.AddPie(ptLT.X, ptLT.Y, ptRB.X - ptLT.X, ptRB.Y - ptLT.Y, _startAngle, _sweepAngle);

			_context.CurrentPath = path;

			FillCurrentPath();
			DrawCurrentPath();
		}
		/// <summary>
		/// GDI pies run counter-clockwise from the start radial, while GraphicsPath angles run
		/// clockwise, so start and end swap and both are negated. For example, start at angle 0 and
		/// end at 90 give a clockwise start of −90 and an end of 0, so the sweep is 90. Equal
		/// points give a sweep of 0, which becomes a full 360.
		/// </summary>
		internal static float CalculateSweepAngle(RectL rect, PointF start, PointF end, out float startAngle_Clockwise, out float endAngle_Clockwise)
		{				
			float _StartAngle_CC = CalculateAngle_CounterClockwise(rect, start);
			float _EndAngle_CC = CalculateAngle_CounterClockwise(rect, end);
				
			startAngle_Clockwise = TransformAngle(_EndAngle_CC);
			endAngle_Clockwise = TransformAngle(_StartAngle_CC);

			float _SweepAngle_Clockwise = endAngle_Clockwise - startAngle_Clockwise;
			if (_SweepAngle_Clockwise <= 0) _SweepAngle_Clockwise += 360;

			return _SweepAngle_Clockwise;
		}
		/// <summary>
		/// Negates the angle and wraps it into [−180, 180]. For example, 270 becomes −270, then
		/// +360 gives 90.
		/// </summary>
		static private float TransformAngle(float angle)
		{
			float _a = -(angle);
			if (_a > 180) _a -= 360;
			if (_a < -180) _a += 360;
			return _a;
		}
		/// <returns>in degree</returns>
		internal static float CalculateAngle_CounterClockwise(RectL box, PointF point)
		{
			// The Y difference is taken as centre minus point because Y grows downward. Atan
			// covers only −90..90, so points left of centre add 180. For example, in box 0..100 ×
			// 0..100 the point (100,0) gives atan(50/50) = 45°, and (0,50) gives 180°.
			float _x_center = (box.Left + box.Right) / 2;
			
			float _resultStartAngle = (float)(Math.Atan(((((box.Top + box.Bottom) / 2) - point.Y) / (point.X - _x_center)))
				* 180 / Math.PI);
			if ((point.X - _x_center) < 0) _resultStartAngle += 180;

			return _resultStartAngle;
		}

		#endregion

		#region DC/State Management

		public void SaveContext()
		{
			_context.Save();
			_page.SaveState();
		}

		/// <summary>
		/// contextId tags the saved level so RestoreToState can later unwind straight to it.
		/// </summary>
		public void SaveContext(int contextId)
		{
			_context.Save(contextId);
			_page.SaveState();
		}

		public void RestoreContext(int relative)
		{
			// Restore reports how many levels it popped, and the page pops the same number to stay
			// in step.
			int _number = _context.Restore(relative);
			for (int i = 0; i<_number; i++)
				_page.RestoreState();
		}

		/// <summary>
		/// Returns the context states popped on the way down to the tagged level, or null if none
		/// were popped. The page pops one graphics state for each.
		/// </summary>
		DefaultRenderContext.ContextState[] RestoreToState(int stateId)
		{
			DefaultRenderContext.ContextState[] states = _context.RestoreWithID(stateId);
			if (states != null)
			{
				for (int i = 0; i < states.Length; i++)
					_page.RestoreState();
			}

			return states;
		}
		public void SaveHandleTable()
		{
			_context.SaveHandleTable();
		}

		public void RestoreHandleTable()
		{
			_context.RestoreHandleTable();
		}

		public void IntersectClip(Rectangle clipRect)
		{
			// clipRect can be empty
			RectangleF _transformedClipRect = _context.TransformRectangle(clipRect);
			_page.IntersectClip(_transformedClipRect);
		}

		public void ResetClip()
		{
			// The clip lives in the page's graphics state, so unwinding to the base save tagged
			// 0x1A0B drops every clip intersected since. The base is then saved again, and the
			// intermediate levels are re-pushed from the second entry on so that later restores
			// find the depth they expect. The current values are put back last.
			DefaultRenderContext.ContextState state = _context.State;
			DefaultRenderContext.ContextState[] states = RestoreToState(0x1A0B); // 6667
			SaveContext(0x1A0B);
			if (states != null)
			{
				for (int i = 1; i < states.Length; i++)
				{
					_context.State = states[i];
					SaveContext();
				}

				_context.State = state;
			}
		}

		public void IntersectClipWithCurrentPath()
		{
			if (_context.CurrentPath == null) return;
			PdfPath _currPath = GraphicsPathToPdfPath(_context.CurrentPath, false);
			_page.IntersectClip(_currPath);
		}

		#endregion DC/State Management

		/// <summary>
		/// Holds the GDI objects the context selects. Dispose releases every entry that is
		/// IDisposable.
		/// </summary>
		public ArrayList HandleTable
		{
			get { return _context.HandleTable; }
		}

		public Pen Pen 
		{
			get { return _context.Pen; }
			set { _context.Pen = value; }
		}

		public Brush Brush 
		{
			get { return _context.Brush;}
			set { _context.Brush = value; }
		}

		public Color BackgroundFillColor 
		{
			get {return _backgroundFillColor;}
			set {_backgroundFillColor = value; }
		}

		public ROP2 Rop2
		{
			get {return _context.Rop2;}
			set { _context.Rop2 = value; }
		}

		public GdiBackgroundFillMode BackgroundFillMode
		{
			get {return _context.BackgroundFillMode;}
			set { _context.BackgroundFillMode = value;}
		}

		public GdiPolyFillMode PolyFillMode
		{
			get {return _context.PolyFillMode;}
			set { _context.PolyFillMode = value; }
		}

		public Font Font
		{
			get {return _context.Font;}
			set { _context.Font = value; }
		}

		public int FontEscapement 
		{
			get { return _context.FontEscapement; }
			set { _context.FontEscapement = value; }
		}

		/// <summary>
		/// Discards any earlier CurrentPath. Drawing calls then append to the new one until
		/// EndPath.
		/// </summary>
		public void BeginPath()
		{
			_context.CurrentPath = new GraphicsPath();
			_context.CurrentPath.StartFigure();
			_context.IsPathUnderConstruction = true;
		}

		/// <summary>
		/// Keeps CurrentPath, so it can still be drawn, filled or used as a clip after construction
		/// ends.
		/// </summary>
		public void EndPath()
		{
			_context.IsPathUnderConstruction = false;
		}

		/// <summary>
		/// Needs a CurrentPath, so BeginPath must have run first.
		/// </summary>
		public void CloseFigure()
		{
			_context.CurrentPath.CloseFigure();
		}

		public SizeF Frame
		{
			get {return _context.Frame;}
			set {_context.Frame = value; }
		}

		public float SourceDpiX {
			get { return _context.SourceDpiX; }
			set { _context.SourceDpiX = value; }
		}

		public float SourceDpiY {
			get { return _context.SourceDpiY; }
			set { _context.SourceDpiY = value; }
		}

		public MapMode MapMode
		{
			get {return _context.MapMode; }
			set {_context.MapMode = value; }
		}

		public Size WindowExtent
		{
			get {return _context.WindowExtent; }
			set {_context.WindowExtent = value; }
		}
		public Size ViewportExtent
		{
			get {return _context.ViewportExtent; }
			set {_context.ViewportExtent = value; }
		}
		public Point WindowOrigin 
		{
			get {return _context.WindowOrigin; }
			set {_context.WindowOrigin = value; }
		}
		public Point ViewportOrigin 
		{
			get { return _context.ViewportOrigin; }
			set { _context.ViewportOrigin = value; }
		}

		public void SetScaleTransform(Matrix matrix)
		{
			_context.ScaleTransform = matrix;
		}
		public void MultiplyScaleTransform(Matrix matrix)
		{
			// Multiplies the context's existing matrix in place rather than replacing it.
			_context.ScaleTransform.Multiply(matrix);
		}

		public void MultiplyTransform(Matrix matrix, MatrixOrder order)
		{
			_context.MultiplyTransform(matrix, order);
		}

		public void SetTransform(Matrix matrix)
		{
			_context.SetTransform(matrix);
		}

		public PointF LocationOffset 
		{
			get { return _context.LocationOffset; }
			set { _context.LocationOffset = value; }
		}

		public Color TextColor 
		{
			get { return _context.TextColor; }
			set { _context.TextColor = value; }
		}

		public Color BackColor 
		{
			get { return _context.BackColor; }
			set { _context.BackColor = value; }
		}

		public GdiTextAlign TextAlign 
		{
			get { return _context.TextAlign; }
			set { _context.TextAlign = value; }
		}

		public Size Size
		{
			get { return _size; }
			set { _size = value; }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Runs only once; _disposed is set even when called without disposing. The lock serialises
		/// teardown of the shared context.
		/// </summary>
		private void Dispose( bool disposing )
		{
			if ( !_disposed && disposing )
			{
				lock(this)
				{
					// so, we sometimes miss save/restore context statement pairs
					// so, we need to restore the context states up to the initial state
					RestoreContext(-1);

					// The handle table is read before _context is released, so this loop must stay
					// ahead of that assignment.
					for (int i=0; i<_context.HandleTable.Count; i++)
					{
						IDisposable d = _context.HandleTable[i] as IDisposable;
						if (d != null) d.Dispose();
					}
					_context = null;

					if (_mask != null)
					{
						_mask.Dispose();
					}
					_graphics.Dispose();
					_stringFormat.Dispose();
				}
			}
			_disposed = true;
		}

	
		#endregion //IRenderDevice Implementation

		#endregion
	
		#region Private Fields & Methods

		private bool _disposed;

		// current draw context
		private PdfRenderContext _context;

		// PageSize
		private Size _size;

		// device fields
		private Image _mask;

		private readonly PsPage _page;
		private readonly PdfRender _render;
		/// <summary>
		/// Kept only on the device, not in the context, so saves and restores leave it untouched.
		/// </summary>
		private Color _backgroundFillColor = Color.Transparent;

        // For MeasureCharacterRanges
        private readonly Bitmap _bitmap;
        private readonly Graphics _graphics;
        private readonly StringFormat _stringFormat;
		#endregion //Private Methods
	}
}
