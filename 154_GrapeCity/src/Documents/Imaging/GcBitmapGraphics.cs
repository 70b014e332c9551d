/*
 * Draws onto a GcBitmap by turning each GcGraphics primitive into a figure, path or region and
 * handing it to a BitmapRenderer. Strokes are widened by the pen and then filled. Callers always
 * work in 96-dpi units: a DPI scale plus optional origin offset is composed after the user
 * transform before anything reaches the renderer. Clips form a stack of device-space entries that
 * is recombined after every push or pop. Transparency layers form a linked stack headed by
 * _layersHead; while one is open, Renderer and most text, clip and group calls go to that layer,
 * and popping it composites it back. Glyph runs try a bitmap cache or hinted outlines for
 * axis-aligned transforms before using the base implementation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Text;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Imaging.Localization;
using Brush = GrapeCity.Documents.Drawing.Brush;
using Font = GrapeCity.Documents.Text.Font;
using Pen = GrapeCity.Documents.Drawing.Pen;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;

namespace GrapeCity.Documents.Imaging
{
	/// <summary>
	/// Created only through the internal constructor, which registers the instance as the bitmap's
	/// Graphics; Dispose removes that link again.
	/// </summary>
	public class GcBitmapGraphics : GcGraphics
	{
		#region Init

		private GcBitmap _bitmap;
		private BitmapRenderer _renderer;

		/// <summary>
		/// Maps 96-dpi units to bitmap pixels, then applies the origin offset, and is always the
		/// right-hand factor of the renderer transform. Example: at 192 dpi a 10-unit line covers
		/// 20 pixels.
		/// </summary>
		private Matrix3x2 _matrixSurfaceRes;
		/// <summary>
		/// Innermost open transparency layer, or null when drawing goes straight to _bitmap; each
		/// layer links to the one outside it through parent.
		/// </summary>
		private TransparencyLayer _layersHead;
		private bool _useBitmapCache;
		private bool _allowFontSbits;
		/// <summary>
		/// User transform as last set, without the surface scale; the renderer holds _xform *
		/// _matrixSurfaceRes.
		/// </summary>
		private Matrix3x2 _xform = Matrix3x2.Identity;
		/// <summary>
		/// Clip stack in push order. Each entry froze the renderer transform at push time, so later
		/// transform changes do not move clips already pushed.
		/// </summary>
		private readonly List<ClipEntry> _clipsList;
		/// <summary>
		/// Kept so SetDpi can rebuild the surface matrix with the same origin translation.
		/// </summary>
		private readonly int _offsetX;
		private readonly int _offsetY;

		internal GcBitmapGraphics(GcBitmap bitmap, Color? backColor, int originX, int originY)
		{
			_bitmap = bitmap;
			_renderer = bitmap.EnsureRendererCreated();

			// Row-vector order applies the scale before the translation, so the origin is in
			// device pixels and is not scaled. Example: 192 dpi and origin (5,0) map point (10,0)
			// to (20,0) and then to (25,0).
			_matrixSurfaceRes = Matrix3x2.CreateScale(
				bitmap.DpiX / 96.0f, bitmap.DpiY / 96.0f);

			if (originX != 0 || originY != 0)
			{
				_matrixSurfaceRes *= Matrix3x2.CreateTranslation(originX, originY);
				_offsetX = originX;
				_offsetY = originY;
			}

			_renderer.Transform = _matrixSurfaceRes;

			// The bitmap's Graphics must point back here, because transparency layers read
			// parentBitmap.Graphics; Dispose sets it to null.
			bitmap.Graphics = this;

			_clipsList = new List<ClipEntry>();

			// Without a back color the bitmap keeps its current pixels.
			if (backColor != null)
			{
				bitmap.Clear((Color)backColor, null);
			}
		}

		/// <summary>
		/// A second call does nothing, because _bitmap is null after the first call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposing || _bitmap == null)
				return;

			// Layers still open are disposed innermost first, walking parent links until the stack
			// is empty.
			while (_layersHead != null)
			{
				var layer = _layersHead;
				_layersHead = layer.parent;
				layer.Dispose();
			}

			// Detaching happens before the fields are cleared, so the bitmap no longer refers to a
			// graphics object that has lost its renderer.
			_bitmap.Graphics = null;

			_bitmap = null;
			_renderer = null;
		}

		#endregion

		#region Properties

		public GcBitmap Bitmap
		{
			get { return _bitmap; }
		}

		/// <summary>
		/// Returns the innermost layer's renderer while a layer is open, so every shape method
		/// below draws into that layer. For an empty layer it returns null, and those methods then
		/// draw nothing.
		/// </summary>
		public BitmapRenderer Renderer
		{
			get
			{
				var cur = _layersHead;

				return cur != null ? cur.Renderer3 : _renderer;
			}
		}

		public float Width
		{
			get { return _bitmap.Width; }
		}

		public float Height
		{
			get { return _bitmap.Height; }
		}

		/// <summary>
		/// Always reports 96. Setting 96 has no effect; setting any other value throws.
		/// </summary>
		public override float Resolution
		{
			get { return 96; }
			set
			{
				if (value != 96)
					throw new Exception(string.Format(Strings.ResolutionIsFixedTo96Dpi, "GcBitmapGraphics"));
			}
		}

		/// <summary>
		/// Uses the smaller of the two bitmap DPIs, e.g. 150 for a 300 x 150 dpi bitmap.
		/// </summary>
		public override float? SurfaceResolution
		{
			get { return Math.Min(_bitmap.DpiX, _bitmap.DpiY); }
		}

		/// <summary>
		/// Layers receive the plain user transform because their own graphics add their own surface
		/// matrix and offset. Empty layers have no graphics and are skipped.
		/// </summary>
		public override Matrix3x2 Transform
		{
			get { return _xform; }
			set
			{
				_xform = value;

				// The surface matrix is the right-hand factor, so the user transform is applied
				// first in 96-dpi units.
				_renderer.Transform = value * _matrixSurfaceRes;

				var cur = _layersHead;

				while (cur != null)
				{
					if (!cur.IsEmpty)
						cur.Graphics2.Transform = value;

					cur = cur.parent;
				}
			}
		}

		/// <summary>
		/// The value is also copied to every non-empty open layer; layers opened later copy it in
		/// their constructor.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool UseBitmapCache
		{
			get { return _useBitmapCache; }
			set
			{
				_useBitmapCache = value;

				var cur = _layersHead;

				while (cur != null)
				{
					if (!cur.IsEmpty)
						cur.Graphics2.UseBitmapCache = value;

					cur = cur.parent;
				}
			}
		}

		/// <summary>
		/// Read only by the Font overloads of DrawGlyphs and DrawVertGlyphs, where it must be true
		/// together with font.EnableHinting to take the hinted-outline path.
		/// </summary>
		private bool _enableFontHinting = true;

		/// <summary>Whether glyphs of fonts that have hinting are drawn hinted (on by default).</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool EnableFontHinting
		{
			get { return _enableFontHinting; }
			set { _enableFontHinting = value; }
		}

		/// <summary>
		/// Passed to GlyphCache.LoadGlyphs and copied to open layers in the same way as
		/// UseBitmapCache.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool AllowFontSbits
		{
			get { return _allowFontSbits; }
			set
			{
				_allowFontSbits = value;

				var cur = _layersHead;

				while (cur != null)
				{
					if (!cur.IsEmpty)
						cur.Graphics2.AllowFontSbits = value;

					cur = cur.parent;
				}
			}
		}

		#endregion

		#region Rendering

		/// <summary>
		/// One glyph path cache belongs to the bitmap and is shared by every graphics object
		/// created on it.
		/// </summary>
		protected internal override IGlyphPathCache GetGlyphPathCache()
		{
			return _bitmap.GlyphPathCache;
		}

		protected override IClipRegion InternalCreateClipRegion(RectangleF bounds)
		{
			return new GraphicsClipRegion(bounds);
		}

		/// <summary>
		/// Null throws ArgumentNullException, and an IPath of another class fails the cast. The
		/// GraphicsClipRegion constructor closes the path, so the path cannot be edited after it is
		/// used as a clip.
		/// </summary>
		protected override IClipRegion InternalCreateClipRegion(IPath graphicsPath)
		{
			return new GraphicsClipRegion((Path)graphicsPath ?? throw new ArgumentNullException(nameof(graphicsPath)));
		}

		protected override IPath InternalCreatePath()
		{
			return new Path();
		}

		/// <summary>
		/// After Dispose, or inside an empty layer, Renderer is null and nothing is drawn.
		/// </summary>
		protected override void InternalDrawTextLayout(TextLayout layout, PointF location)
		{
			Renderer?.DrawTextLayout(layout, location.X, location.Y);
		}

		/// <summary>
		/// Draws text as filled outlines. Backgrounds for every line are drawn first and the glyph
		/// outlines afterwards, so a later line's background cannot cover an earlier line's glyphs.
		/// </summary>
		protected override void InternalDrawTextLayoutAsPath(TextLayout layout, PointF location)
		{
			// While a layer is open, the whole layout goes to the layer's graphics, which carries
			// its own offset and transform.
			var l = this._layersHead;

			if (l != null)
			{
				l.Graphics2?.InternalDrawTextLayoutAsPath(layout, location);
				return;
			}

			// When Truncate returns false, nothing is drawn.
			if (!layout.Truncate(TrimmingGranularity.None))
				return;

			var x0 = location.X;
			var y0 = location.Y;
			// Converts layout units to this graphics' fixed 96 units. Example: a layout at 72 dpi
			// gives scale 1.333, so ContentX 36 becomes 48.
			var scale = this.Resolution / layout.Resolution;

			var contentBounds = new RectangleF(
				layout.ContentX * scale + x0, layout.ContentY * scale + y0,
				layout.ContentWidth * scale, layout.ContentHeight * scale);

			// Lines without glyph runs are skipped in both passes.
			foreach (var line in layout.Lines)
			{
				if (line.GlyphRuns == null)
					continue;

				this.InternalDrawTextLineBackground(
					layout, scale, line, x0, y0);
			}

			// These two lists are shared by all line calls of the layout rather than created per
			// line.
			var textShadows = new List<DecorationRun>();
			var textOutlines = new List<DecorationRun>();
			var r = this.Renderer;

			// Antialiasing is switched on only while the outlines are filled and is restored in
			// finally, even if a line throws.
			if (r.Aliased && r.ForceAntialiasingForText)
			{
				// enable antialiasing when drawing paths

				r.Aliased = false;
				try
				{
					foreach (var line in layout.Lines)
					{
						if (line.GlyphRuns == null)
							continue;

						this.InternalDrawTextLineAsPath(
							layout, scale, line, x0, y0, contentBounds,
							textShadows, textOutlines);
					}
				}
				finally
				{
					r.Aliased = true;
				}
			}
			else
			{
				foreach (var line in layout.Lines)
				{
					if (line.GlyphRuns == null)
						continue;

					this.InternalDrawTextLineAsPath(
						layout, scale, line, x0, y0, contentBounds,
						textShadows, textOutlines);
				}
			}
		}

		/// <summary>
		/// The segment is widened by the pen into an outline and filled; only pen.Color reaches the
		/// renderer.
		/// </summary>
		protected override void InternalDrawLine(PointF p1, PointF p2, Pen pen)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			var line = new PathFigure(p1)
			{
				Segments = new List<IPathSegment>()
				{
					new PointSegment(p2)
				}
			};

			var path = new GraphicsPath(
				Drawing.FillMode.Winding,
				new IFigure[] { line }).Widen(pen);

			renderer.FillPath(path, pen.Color);
		}

		/// <summary>
		/// Builds one open polyline figure from the points, widens it by the pen and fills the
		/// result with the pen color.
		/// </summary>
		protected override void InternalDrawLines(PointF[] points, Pen pen)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			PathFigure line;

			// An empty array draws nothing. A single point gives a figure with no segments, so the
			// output depends only on what Widen makes of it. Two points use one PointSegment, and
			// longer runs hand the whole array to PointArraySegment.
			switch (points.Length)
			{
				case 0:
					return;
				case 1:
					line = new PathFigure(points[0]);
					break;
				case 2:
					line = new PathFigure(points[0])
					{
						Segments = new List<IPathSegment>(1)
						{
							new PointSegment(points[1])
						}
					};
					break;
				default:
					line = new PathFigure(points[0])
					{
						Segments = new List<IPathSegment>(1)
						{
							new PointArraySegment(points, true)
						}
					};
					break;
			}

			var path = new GraphicsPath(
				Drawing.FillMode.Winding,
				new IFigure[] { line }).Widen(pen);

			renderer.FillPath(path, pen.Color);
		}

		/// <summary>
		/// The polygon outline is widened by the pen and filled, in the same way as lines.
		/// </summary>
		protected override void InternalDrawPolygon(PointF[] points, Pen pen)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			var line = new FreeFormPolygon(points);

			var path = new GraphicsPath(
				Drawing.FillMode.Winding,
				new IFigure[] { line }).Widen(pen);

			renderer.FillPath(path, pen.Color);
		}

		/// <summary>
		/// Fills a polygon with any brush. The brush is placed by a bounds rectangle and an
		/// optional brush matrix, which is installed through the renderer's inverse transform only
		/// for the duration of the fill.
		/// </summary>
		protected override void InternalFillPolygon(
			PointF[] points,
			Brush brush,
			Drawing.FillMode fillMode,
			RectangleF? brushBounds,
			Matrix3x2? brushTransform)
		{
			// Solid brushes need no bounds or matrix and take the color-only overload.
			if (brush is SolidBrush sb)
			{
				InternalFillPolygon(points, sb.Color, fillMode);
				return;
			}

			var renderer = Renderer;

			if (renderer == null)
				return;

			var line = new FreeFormPolygon(points);

			var region = new Region(
				fillMode,
				new IFigure[] { line });

			// Explicit brushBounds take priority. Hatch brushes get an empty rectangle. Any other
			// brush uses the points' axis-aligned box.
			RectangleF bounds;

			if (brushBounds != null)
			{
				bounds = brushBounds.Value;
			}
			else if (brush is HatchBrush)
			{
				bounds = RectangleF.Empty;
			}
			else
			{
				// Reads points[0], so this branch expects at least one point. Example: (0,0),
				// (10,5), (4,12) give the box (0, 0, 10, 12).
				PointF p;
				var minX = (p = points[0]).X;
				var maxX = p.X;
				var minY = p.Y;
				var maxY = p.Y;

				for (int i = 1; i < points.Length; i++)
				{
					p = points[i];
					minX = Math.Min(minX, p.X);
					maxX = Math.Max(maxX, p.X);
					minY = Math.Min(minY, p.Y);
					maxY = Math.Max(maxY, p.Y);
				}

				bounds = new RectangleF(minX, minY, maxX - minX, maxY - minY);
			}

			// The brush matrix starts from the full renderer transform (user times surface), so
			// brush space follows the shape.
			var brushMatrix = renderer.Transform;
			var hasTransform = false;

			// An image brush is anchored at the bounds corner by a translation applied before the
			// renderer transform, but only when both coordinates pass the PixelOps.fn checks.
			if (brush is ImageBrush)
			{
				if (!PixelOps.fn(bounds.X) &&
					!PixelOps.fn(bounds.Y))
				{
					brushMatrix = Matrix3x2.CreateTranslation(
						bounds.X, bounds.Y) * brushMatrix;

					hasTransform = true;
				}
			}

			// The caller's brush transform is applied first, before the anchor translation and the
			// renderer transform.
			if (brushTransform != null)
			{
				var b = (Matrix3x2)brushTransform;

				PixelOps.fm(b);

				brushMatrix = b * brushMatrix;
				hasTransform = true;
			}

			// With no extra brush matrix, the renderer uses its own transform and no swap is
			// needed.
			if (hasTransform == false)
			{
				renderer.FillRegion(region, brush, bounds);
				return;
			}

			// Temporarily install the inverse brush matrix as the transform

			if (Matrix3x2.Invert(brushMatrix, out Matrix3x2 transformInverse))
			{
				// If brushMatrix has no inverse, for example a zero scale, the shape is not filled
				// at all. Otherwise the previous inverse is restored after the fill.
				var prevInverse = renderer.TransformInverse;

				renderer.TransformInverse = transformInverse;

				renderer.FillRegion(region, brush, bounds);

				renderer.TransformInverse = prevInverse;
			}
		}

		protected override void InternalFillPolygon(PointF[] points, Color color, Drawing.FillMode fillMode)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			var line = new FreeFormPolygon(points);

			var region = new Region(
				fillMode,
				new IFigure[] { line });

			renderer.FillRegion(region, color);
		}

		protected override void InternalDrawRectangle(RectangleF bounds, Pen pen)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			var r = new RectangularFigure(bounds);

			var path = new GraphicsPath(
				Drawing.FillMode.Winding,
				new IFigure[] { r }).Widen(pen);

			renderer.FillPath(path, pen.Color);
		}

		/// <summary>
		/// Follows the same brush-placement steps as InternalFillPolygon, except that brush bounds
		/// default to the rectangle itself, hatch brushes included.
		/// </summary>
		protected override void InternalFillRectangle(
			RectangleF bounds,
			Brush brush,
			RectangleF? brushBounds,
			Matrix3x2? brushTransform)
		{
			if (brush is SolidBrush sb)
			{
				InternalFillRectangle(bounds, sb.Color);
				return;
			}

			var renderer = Renderer;

			if (renderer == null)
				return;

			var line = new RectangularFigure(bounds);

			var region = new Region(
				Drawing.FillMode.Winding,
				new IFigure[] { line });

			// Bounds given by the caller override the rectangle, which lets one brush span several
			// shapes.
			var bb = brushBounds ?? bounds;

			var brushMatrix = renderer.Transform;
			var hasTransform = false;

			if (brush is ImageBrush)
			{
				if (!PixelOps.fn(bb.X) &&
					!PixelOps.fn(bb.Y))
				{
					brushMatrix = Matrix3x2.CreateTranslation(
						bb.X, bb.Y) * brushMatrix;

					hasTransform = true;
				}
			}

			if (brushTransform != null)
			{
				var b = (Matrix3x2)brushTransform;

				PixelOps.fm(b);

				brushMatrix = b * brushMatrix;
				hasTransform = true;
			}

			if (hasTransform == false)
			{
				renderer.FillRegion(region, brush, bb);
				return;
			}

			// Temporarily install the inverse brush matrix as the transform

			if (Matrix3x2.Invert(brushMatrix, out Matrix3x2 transformInverse))
			{
				var prevInverse = renderer.TransformInverse;

				renderer.TransformInverse = transformInverse;

				renderer.FillRegion(region, brush, bb);

				renderer.TransformInverse = prevInverse;
			}
		}

		/// <summary>
		/// Color fills skip every brush-matrix step and go straight to FillRegion.
		/// </summary>
		protected override void InternalFillRectangle(RectangleF bounds, Color color)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			var line = new RectangularFigure(bounds);

			var region = new Region(
				Drawing.FillMode.Winding,
				new IFigure[] { line });

			renderer.FillRegion(region, color);
		}

		protected override void InternalDrawEllipse(RectangleF bounds, Pen pen)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			var e = new EllipticFigure(bounds);

			var path = new GraphicsPath(
				Drawing.FillMode.Winding,
				new IFigure[] { e }).Widen(pen);

			renderer.FillPath(path, pen.Color);
		}

		/// <summary>
		/// Same brush-placement steps as the rectangle fill; the brush bounds default to the
		/// ellipse's bounding rectangle.
		/// </summary>
		protected override void InternalFillEllipse(
			RectangleF bounds,
			Brush brush,
			RectangleF? brushBounds,
			Matrix3x2? brushTransform)
		{
			if (brush is SolidBrush sb)
			{
				InternalFillEllipse(bounds, sb.Color);
				return;
			}

			var renderer = Renderer;

			if (renderer == null)
				return;

			var line = new EllipticFigure(bounds);

			var region = new Region(
				Drawing.FillMode.Winding,
				new IFigure[] { line });

			// Example: an ellipse in (10, 20, 40, 30) anchors an image brush at (10, 20) when no
			// brushBounds are given.
			var bb = brushBounds ?? bounds;

			var brushMatrix = renderer.Transform;
			var hasTransform = false;

			if (brush is ImageBrush)
			{
				if (!PixelOps.fn(bb.X) &&
					!PixelOps.fn(bb.Y))
				{
					brushMatrix = Matrix3x2.CreateTranslation(
						bb.X, bb.Y) * brushMatrix;

					hasTransform = true;
				}
			}

			if (brushTransform != null)
			{
				var b = (Matrix3x2)brushTransform;

				PixelOps.fm(b);

				brushMatrix = b * brushMatrix;
				hasTransform = true;
			}

			if (hasTransform == false)
			{
				renderer.FillRegion(region, brush, bb);
				return;
			}

			// Temporarily install the inverse brush matrix as the transform

			if (Matrix3x2.Invert(brushMatrix, out Matrix3x2 transformInverse))
			{
				var prevInverse = renderer.TransformInverse;

				renderer.TransformInverse = transformInverse;

				renderer.FillRegion(region, brush, bb);

				renderer.TransformInverse = prevInverse;
			}
		}

		protected override void InternalFillEllipse(RectangleF bounds, Color color)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			var line = new EllipticFigure(bounds);

			var region = new Region(
				Drawing.FillMode.Winding,
				new IFigure[] { line });

			renderer.FillRegion(region, color);
		}

		protected override void InternalDrawRoundRect(RectangleF bounds, float radiusX, float radiusY, Pen pen)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			var r = new RoundRectFigure(bounds, radiusX, radiusY);

			var path = new GraphicsPath(
				Drawing.FillMode.Winding,
				new IFigure[] { r }).Widen(pen);

			renderer.FillPath(path, pen.Color);
		}

		/// <summary>
		/// Same brush-placement steps as the rectangle fill, using the round rectangle's outer
		/// bounds; the corner radii do not affect brush placement.
		/// </summary>
		protected override void InternalFillRoundRect(
			RectangleF bounds,
			float radiusX,
			float radiusY,
			Brush brush,
			RectangleF? brushBounds,
			Matrix3x2? brushTransform)
		{
			if (brush is SolidBrush sb)
			{
				InternalFillRoundRect(bounds, radiusX, radiusY, sb.Color);
				return;
			}

			var renderer = Renderer;

			if (renderer == null)
				return;

			var line = new RoundRectFigure(bounds, radiusX, radiusY);

			var region = new Region(
				Drawing.FillMode.Winding,
				new IFigure[] { line });

			var bb = brushBounds ?? bounds;

			var brushMatrix = renderer.Transform;
			var hasTransform = false;

			if (brush is ImageBrush)
			{
				if (!PixelOps.fn(bb.X) &&
					!PixelOps.fn(bb.Y))
				{
					brushMatrix = Matrix3x2.CreateTranslation(
						bb.X, bb.Y) * brushMatrix;

					hasTransform = true;
				}
			}

			if (brushTransform != null)
			{
				var b = (Matrix3x2)brushTransform;

				PixelOps.fm(b);

				brushMatrix = b * brushMatrix;
				hasTransform = true;
			}

			if (hasTransform == false)
			{
				renderer.FillRegion(region, brush, bb);
				return;
			}

			// Temporarily install the inverse brush matrix as the transform

			if (Matrix3x2.Invert(brushMatrix, out Matrix3x2 transformInverse))
			{
				var prevInverse = renderer.TransformInverse;

				renderer.TransformInverse = transformInverse;

				renderer.FillRegion(region, brush, bb);

				renderer.TransformInverse = prevInverse;
			}
		}

		protected override void InternalFillRoundRect(
			RectangleF bounds,
			float radiusX,
			float radiusY,
			Color color)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			var r = new RoundRectFigure(bounds, radiusX, radiusY);

			var region = new Region(
				Drawing.FillMode.Winding,
				new IFigure[] { r });

			renderer.FillRegion(region, color);
		}

		/// <summary>
		/// Close freezes the builder into a GraphicsPath even when no renderer is available, so the
		/// path cannot be edited after it is drawn.
		/// </summary>
		protected override void InternalDrawPath(IPath path, Pen pen)
		{
			var p = (Path)path ?? throw new ArgumentNullException(nameof(path));

			// The stroke uses the closed GraphicsPath; an unclosed Path has no GraphicsPath yet.
			p.Close();

			var renderer = Renderer;

			if (renderer == null)
				return;

			var gp = p.GraphicsPath.Widen(pen);

			renderer.FillPath(gp, pen.Color);
		}

		/// <summary>
		/// Same brush-placement steps as the other fills, with the path closed first so that its
		/// GraphicsPath exists.
		/// </summary>
		protected override void InternalFillPath(
			IPath path,
			Brush brush,
			RectangleF? brushBounds,
			Matrix3x2? brushTransform)
		{
			if (brush is SolidBrush sb)
			{
				InternalFillPath(path, sb.Color);
				return;
			}

			var p = (Path)path ?? throw new ArgumentNullException(nameof(path));

			p.Close();

			var renderer = Renderer;

			if (renderer == null)
				return;

			// Without explicit bounds, hatch brushes get an empty rectangle and other brushes get
			// the closed path's bounds from GetBounds2.
			var b = brushBounds ??
				(brush is HatchBrush ? RectangleF.Empty : p.GraphicsPath.GetBounds2());
			var brushMatrix = renderer.Transform;
			var hasTransform = false;

			if (brush is ImageBrush)
			{
				if (!PixelOps.fn(b.X) &&
					!PixelOps.fn(b.Y))
				{
					brushMatrix = Matrix3x2.CreateTranslation(
						b.X, b.Y) * brushMatrix;

					hasTransform = true;
				}
			}

			if (brushTransform != null)
			{
				var t = (Matrix3x2)brushTransform;

				PixelOps.fm(t);

				brushMatrix = t * brushMatrix;
				hasTransform = true;
			}

			if (hasTransform == false)
			{
				renderer.FillPath(p.GraphicsPath, brush, b);
				return;
			}

			// Temporarily install the inverse brush matrix as the transform

			if (Matrix3x2.Invert(brushMatrix, out Matrix3x2 transformInverse))
			{
				var prevInverse = renderer.TransformInverse;

				renderer.TransformInverse = transformInverse;

				renderer.FillPath(p.GraphicsPath, brush, b);

				renderer.TransformInverse = prevInverse;
			}
		}

		/// <summary>
		/// Closing happens before the renderer check, so the path is frozen even when nothing is
		/// drawn.
		/// </summary>
		protected override void InternalFillPath(IPath path, Color color)
		{
			var p = (Path)path ?? throw new ArgumentNullException(nameof(path));

			p.Close();

			var renderer = Renderer;

			if (renderer == null)
				return;

			renderer.FillPath(p.GraphicsPath, color);
		}

		/// <summary>
		/// While a layer is open, the clip goes onto that layer's own clip stack and this list is
		/// not touched.
		/// </summary>
		protected override void InternalSetClip(IClipRegion clipRegion)
		{
			var l = this._layersHead;

			if (l != null)
			{
				l.Graphics2?.InternalSetClip(clipRegion);

				return;
			}

			// The entry is converted to device space with the transform in effect now; changing
			// Transform later leaves this clip where it is.
			this._clipsList.Add(new ClipEntry(clipRegion, this._renderer.Transform));

			this.UpdateClip();
		}

		/// <summary>
		/// Only the most recently pushed clip can be removed, matched by reference. Removing from
		/// an empty stack or out of order throws ArgumentException.
		/// </summary>
		protected override void InternalRemoveClip(IClipRegion clipRegion)
		{
			var l = this._layersHead;

			if (l != null)
			{
				l.Graphics2?.InternalRemoveClip(clipRegion);

				return;
			}

			var clipsList = this._clipsList;

			var i = clipsList.Count - 1;

			// Reference equality is used, so an equal but different region object does not match.
			if (i < 0 || !ReferenceEquals(clipsList[i].clipRegion, clipRegion))
			{
				throw new ArgumentException(
					Strings.PopInvalidClip, nameof(clipRegion));
			}

			clipsList.RemoveAt(i);

			this.UpdateClip();
		}

		#endregion

		#region Drawing APIs

		/// <summary>
		/// A GcBitmap is drawn directly. Any other image is converted; a null conversion draws
		/// nothing, and the converted bitmap is disposed only when the conversion reports it as
		/// temporary.
		/// </summary>
		protected override void InternalDrawImage(RectangleF dstRect, IImage image, float opacity)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			if (image is GcBitmap bitmap)
			{
				renderer.DrawBitmap(bitmap, dstRect, opacity);
			}
			else
			{
				// isTemp tells whether the returned bitmap belongs to this call.
				var bmp = image.ToGcBitmap(out bool isTemp);

				if (bmp != null)
				{
					renderer.DrawBitmap(bmp, dstRect, opacity);

					if (isTemp)
						bmp.Dispose();
				}
			}
		}

		#endregion

		#region Transparency Support

		/// <summary>
		/// Transparency groups, layers and blend modes are all handled by the methods in this
		/// region.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override GcGraphicsFeatures Features => GcGraphicsFeatures.SupportsTransparencyGroups |
			GcGraphicsFeatures.SupportsTransparencyLayers |
			GcGraphicsFeatures.SupportsBlendMode |
			GcGraphicsFeatures.UsePatternInPdfTilling;

		/// <summary>
		/// Every blend mode and interpolation mode is accepted; each is handed to the current
		/// renderer unchanged.
		/// </summary>
		public override bool IsBlendModeSupported(BlendMode blendMode)
		{
			return true;
		}

		protected override void SetBlendMode(BlendMode value)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			renderer.BlendMode = value;
		}

		/// <summary>
		/// Once no renderer is available the getters return defaults: Normal for the blend mode and
		/// NearestNeighbor for interpolation.
		/// </summary>
		protected override BlendMode GetBlendMode()
		{
			var renderer = Renderer;

			if (renderer == null)
				return BlendMode.Normal;

			return renderer.BlendMode;
		}

		public override bool IsInterpolationModeSupported(Drawing.InterpolationMode interpolationMode)
		{
			return true;
		}

		protected override void SetInterpolationMode(Drawing.InterpolationMode value)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			renderer.InterpolationMode = value;
		}

		protected override Drawing.InterpolationMode GetInterpolationMode()
		{
			var renderer = Renderer;

			if (renderer == null)
				return Drawing.InterpolationMode.NearestNeighbor;

			return renderer.InterpolationMode;
		}

		/// <summary>
		/// Outside layers, a group is a clipped copy of the bitmap with its own renderer. A PDF
		/// soft mask is treated like an isolated group, so its backdrop starts cleared.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override IGcTransparencyGroup CreateTransparencyGroup(Rectangle bounds, bool isolated, bool knockout, bool pdfSoftMask)
		{
			var cur = _layersHead;

			if (cur != null)
			{
				return cur.Graphics2?.CreateTransparencyGroup(
					bounds, isolated, knockout, pdfSoftMask);
			}

			// The group keeps its own pixel-update mask and, for knockout, a background copy;
			// Composite reads both through the group's properties.
			var layer = new TransparencyGroup(_bitmap, bounds, (isolated || pdfSoftMask), knockout);

			return layer;
		}

		/// <summary>
		/// Blends a group back onto the bitmap: the group's updated-pixel mask is applied as
		/// transparency, then its pixels are drawn at a device-pixel position.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Composite(
			IGcTransparencyGroup srcGroup, Rectangle srcBounds,
			Point dstPosition, float? alpha)
		{
			var l = this._layersHead;

			if (l != null)
			{
				l.Graphics2?.Composite(srcGroup, srcBounds, dstPosition, alpha);

				return;
			}

			var gr = (TransparencyGroup)srcGroup;

			var dst = gr.ClippedBitmap;

			// Converts 96-dpi units to pixels and rounds. Example: X = 7 at 144 dpi gives 10.5 +
			// 0.5 = 11.
			var x = (int)(dstPosition.X * dst.DpiX / 96.0f + 0.5f);
			var y = (int)(dstPosition.Y * dst.DpiY / 96.0f + 0.5f);

			// A negative source origin shifts the destination by its size. Example: srcBounds.X =
			// -3 adds 3 to x.
			if (srcBounds.X < 0)
				x -= srcBounds.X;

			if (srcBounds.Y < 0)
				y -= srcBounds.Y;

			// Applying the group's pixel mask first means pixels the group never touched do not
			// cover the bitmap.
			dst.ApplyTransparencyMask(gr.PixelMask, null);

			var r = this._renderer;

			var s = r.Transform;

			// The rectangle is already in device pixels, so the renderer transform is set to
			// identity for the draw and restored afterwards. A null alpha draws at full opacity.
			r.Transform = Matrix3x2.Identity;

			r.DrawBitmap(dst, new RectangleF(x, y, dst.PixelWidth, dst.PixelHeight), alpha.GetValueOrDefault(1.0f));

			r.Transform = s;
		}

		/// <summary>
		/// Builds an 8-bit mask the size of the whole bitmap, cleared to 0, then fills only the
		/// rectangle where the group lands, from the group's alpha or luminosity. The result is
		/// returned as an object for SetTransparencyMask.
		/// </summary>
		public override unsafe object CreateTransparencyMask(
			IGcTransparencyGroup srcGroup, TransparencyMaskType maskType, Rectangle maskBounds,
			IGcTransparencyMaskFilter filter)
		{
			var l = this._layersHead;

			if (l != null)
			{
				return l.Graphics2?.CreateTransparencyMask(
					srcGroup, maskType, maskBounds, filter);
			}

			// The cast fails for a group not created by CreateTransparencyGroup on this class.
			var gr = (TransparencyGroup)srcGroup;

			var pixelsWide = this._bitmap.PixelWidth;
			var pixelsHigh = this._bitmap.PixelHeight;
			var x = (int)(maskBounds.X * _bitmap.DpiX / 96.0f + 0.5f);
			var pixelsWide1 = gr.ClippedBitmap.PixelWidth;
			var y = (int)(maskBounds.Y * _bitmap.DpiY / 96.0f + 0.5f);
			var pixelsHigh1 = gr.ClippedBitmap.PixelHeight;
			var groupWide = gr.ClippedBitmap.PixelWidth;

			// A negative origin pins the start to the first column, so the mask never writes before
			// the bitmap start. The group bitmap already lacks the overhang (Clip dropped it).
			if (x < 0)
			{
				x = 0;
			}

			if (y < 0)
			{
				y = 0;
			}

			// The copied width and height are trimmed so the mask stays inside the bitmap.
			// Example: bitmap 100 wide, x = 90, group 30 wide gives 10 columns, and dSkip is 20.
			if (x + pixelsWide1 > pixelsWide)
				pixelsWide1 = pixelsWide - x;

			if (y + pixelsHigh1 > pixelsHigh)
				pixelsHigh1 = pixelsHigh - y;

			// Pixels outside the group rectangle keep the cleared value 0.
			var clip = new GrayscaleBitmap(pixelsWide, pixelsHigh, false, false, 96.0f, 96.0f)
			{
				License = _bitmap.LicenseState
			};

			clip.Clear(0);

			// Pointer to the mask pixel at (x, y) of the full-size clip bitmap; each row advances
			// by the full bitmap width, while the group pointer advances by the group row width.
			var s = clip.fm_ + y * pixelsWide + x;

			// The group bitmap was clipped to the target when created, so it starts at the first
			// visible pixel; columns trimmed on the right are skipped at the end of each row.
			var d = gr.ClippedBitmap.PixelPointer;
			// dSkip is the number of group pixels per row that fall past the trimmed width; adding
			// it moves d to the next group row.
			var dSkip = groupWide - pixelsWide1;

			switch (maskType)
			{
				// Each mask byte is the top 8 bits of the 32-bit group pixel. A filter, when
				// given, maps every byte.
				case TransparencyMaskType.Alpha:
					if (filter == null)
					{
						for (var j = 0; j < pixelsHigh1; j++)
						{
							var ds1 = s;

							for (var k = 0; k < pixelsWide1; k++)
							{
								*ds1 = (byte)((*d) >> 24);

								d++;
								ds1++;
							}

							s += pixelsWide;
							d += dSkip;
						}
					}
					else
					{
						for (var j = 0; j < pixelsHigh1; j++)
						{
							var ds1 = s;

							for (var k = 0; k < pixelsWide1; k++)
							{
								*ds1 = filter.FilterAlphaValue((byte)((*d) >> 24));

								d++;
								ds1++;
							}

							s += pixelsWide;
							d += dSkip;
						}
					}

					break;

				// Each mask byte is a weighted gray of the three low color bytes. Fully
				// transparent pixels give 0 whatever their color.
				case TransparencyMaskType.Luminocity:
					if (filter == null)
					{
						for (var j = 0; j < pixelsHigh1; j++)
						{
							var ds1 = s;

							for (var k = 0; k < pixelsWide1; k++)
							{
								var v = *d;

								if ((v & 0xFF000000) == 0)
								{
									*ds1 = 0;
								}
								else
								{
									// Weights 0.21, 0.72 and 0.07 are applied to bits 16-23, 8-15
									// and 0-7. Example: 0xFF00FF00 gives 0.72 * 255 = 183.6,
									// rounded to 184.
									var gray = 0.21f * ((v >> 16) & 255) + 0.72f * ((v >> 8) & 255) + 0.07f * (v & 255);
									*ds1 = (byte)(gray + 0.5f);
								}

								d++;
								ds1++;
							}

							s += pixelsWide;
							d += dSkip;
						}
					}
					else
					{
						for (var j = 0; j < pixelsHigh1; j++)
						{
							var ds1 = s;

							for (var k = 0; k < pixelsWide1; k++)
							{
								var v = *d;

								byte gray;

								if ((v & 0xFF000000) == 0)
								{
									gray = 0;
								}
								else
								{
									var gray1 = 0.21f * ((v >> 16) & 255) + 0.72f * ((v >> 8) & 255) + 0.07f * (v & 255);
									gray = (byte)(gray1 + 0.5f);
								}

								*ds1 = filter.FilterAlphaValue(gray);

								d++;
								ds1++;
							}

							s += pixelsWide;
							d += dSkip;
						}
					}

					break;
			}

			return clip;
		}

		/// <summary>
		/// Expects the GrayscaleBitmap returned by CreateTransparencyMask; any other type fails the
		/// cast. The mask goes to the current renderer, which is the innermost layer's while one is
		/// open.
		/// </summary>
		public override void SetTransparencyMask(object nativeMask)
		{
			var renderer = Renderer;

			if (renderer == null)
				return;

			renderer.TransparencyMaskBitmap = (GrayscaleBitmap)nativeMask;
		}

		/// <summary>
		/// The layer constructor reads the current head as its parent before this assignment makes
		/// the new layer the head.
		/// </summary>
		public override void PushTransparencyLayer(RectangleF? contentBounds, float opacity)
		{
			this._layersHead = new TransparencyLayer(this, contentBounds, opacity);
		}

		/// <summary>
		/// Closes the innermost layer. If it has pixels, they are drawn onto the next layer out, or
		/// onto the bitmap, with the layer's opacity. The layer is then disposed. With no layer
		/// open, nothing happens.
		/// </summary>
		public override void PopTransparencyLayer()
		{
			var l = this._layersHead;

			if (l != null)
			{
				// The head is unlinked first, so the parent's Renderer and clip calls no longer go
				// to the layer being closed.
				var next = l.parent;

				this._layersHead = next;

				// Empty layers hold no bitmap and are only disposed.
				if (!l.IsEmpty)
				{
					IClipRegion clip = null;

					GcBitmapGraphics gr;
					BitmapRenderer r;

					var x = l.Left;
					var y = l.Top;
					var pixelsWide = l.Right - x;
					var pixelsHigh = l.Bottom - y;

					// Left, Top, Right and Bottom are in root-bitmap pixels; a nested parent's
					// bitmap starts at the parent's Left and Top.
					if (next == null)
					{
						gr = this;
						r = this._renderer;
					}
					else
					{
						gr = next.Graphics2;
						r = gr.Renderer;

						// Example: a layer at Left 40 inside a parent at Left 30 is drawn at x =
						// 10 in the parent bitmap.
						x -= next.Left;
						y -= next.Top;
					}

					// The parent is clipped to the layer's content bounds during the composite;
					// the clip is pushed in the parent's user space and popped afterwards.
					if (l.HasContentBounds)
					{
						clip = gr.CreateClipRegion(l.ContentBounds);
						gr.PushClip(clip);
					}

					var s = r.Transform;

					// The destination rectangle is in device pixels, so the parent renderer uses
					// identity while drawing and gets its transform back afterwards.
					r.Transform = Matrix3x2.Identity;

					r.DrawBitmap(
						l.Bitmap2,
						new RectangleF(x, y, pixelsWide, pixelsHigh),
						l.Opacity);

					r.Transform = s;

					if (clip != null)
						gr.PopClip(clip);
				}

				l.Dispose();
			}
		}

		/// <summary>
		/// Rebuilds the surface matrix in the same order as the constructor and reapplies the
		/// current user transform; open layers are not changed.
		/// </summary>
		internal void SetDpi(float dpix, float dpiy)
		{
			this._matrixSurfaceRes = Matrix3x2.CreateScale(dpix / 96.0f, dpiy / 96.0f);

			var offsetX = this._offsetX;
			var offsetY = this._offsetY;

			if (offsetX != 0 || offsetY != 0)
			{
				this._matrixSurfaceRes *= Matrix3x2.CreateTranslation(offsetX, offsetY);
			}

			this._renderer.Transform = this._xform * this._matrixSurfaceRes;
		}

		#endregion

		#region Text Rendering

		/// <summary>
		/// Draws a glyph run for an OpenType font. For axis-aligned transforms it tries the glyph
		/// bitmap cache, then hinted outlines. Any run that neither fast path handles goes to the
		/// base implementation.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void DrawGlyphs(
			Font font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16, int length,
			Color color, Matrix3x2 matrix)
		{
			var l = this._layersHead;

			if (l != null)
			{
				l.Graphics2?.DrawGlyphs(
					font, glyphs, glyphAdvances, glyphUtf16, length,
					color, matrix);

				return;
			}

			var renderer = this._renderer;

			// disableAA records whether antialiasing was switched on here, so the finally block
			// switches it off only in that case.
			var disableAA = false;

			if (renderer.Aliased && renderer.ForceAntialiasingForText)
			{
				// enable antialiasing when drawing paths

				renderer.Aliased = false;

				disableAA = true;
			}

			try
			{
				// handled stays false when the transform is not axis-aligned, the rounded size is
				// 0, or the cache and hinting are both unavailable.
				var handled = false;
				var requiresHinting = _enableFontHinting && font.EnableHinting;

				if (requiresHinting ||
					this._useBitmapCache)
				{
					// Sample count per pixel: 1 when aliased, 5 for slow antialiasing, otherwise
					// 3. Hinted outlines are built at pxDim times this count.
					var numSamples = 3;

					if (renderer.Aliased)
					{
						numSamples = 1;
					}
					else if (renderer.SlowAntialiasing)
					{
						numSamples = 5;
					}

					var m = matrix * this._matrixSurfaceRes;

					// 'matrix' has the positive Y-axis pointing downwards, while 'm' has it
					// pointing upwards. Correct it back to point the Y-axis downwards:
					m.M21 = -m.M21;
					m.M22 = -m.M22;

					// Only four orientations are handled: 0 or 180 degrees when the off-diagonals
					// are near 0 and the diagonal is equal, and 90 or 270 degrees when the
					// diagonal is near 0 and M12 = -M21. In every other case fontHeight stays 0.
					// Example: M11 = M22 = 15.6 with off-diagonals 0 picks the 0-degree delegates
					// with fontHeight 15.6.
					BitmapGlyphRenderer d1 = null;
					PathGlyphBuilder d2 = null;
					var fontHeight = 0.0f;

					// we track here only orthogonal rotations
					if (Math.Abs(m.M12) < 0.0001f && Math.Abs(m.M21) < 0.0001f && Math.Abs(m.M11 - m.M22) < 0.02f)
					{
						if (m.M11 > 0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs0);
							d2 = new PathGlyphBuilder(BuildGlyphPath0);
							fontHeight = m.M11;
						}
						else if (m.M11 < -0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs180);
							d2 = new PathGlyphBuilder(BuildGlyphPath180);
							fontHeight = -m.M11;
						}
					}
					else if (Math.Abs(m.M11) < 0.0001f && Math.Abs(m.M22) < 0.0001f && Math.Abs(m.M12 + m.M21) < 0.02f)
					{
						if (m.M12 > 0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs90);
							d2 = new PathGlyphBuilder(BuildGlyphPath90);
							fontHeight = m.M12;
						}
						else if (m.M12 < -0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs270);
							d2 = new PathGlyphBuilder(BuildGlyphPath270);
							fontHeight = -m.M12;
						}
					}

					// Rounds to whole pixels, e.g. 15.6 becomes 16. A result of 0 skips both fast
					// paths.
					var pxDim = (int)(fontHeight + 0.5f);

					if (pxDim != 0)
					{
						// The glyph cache is stored on the font and created on first use, so later
						// runs of the same font reuse its bitmaps.
						if (_useBitmapCache && font.UseBitmapCache && GlyphCache.IsCacheablePpem(pxDim))
						{
							var cache = font.CacheObject as GlyphCache;

							if (cache == null)
							{
								cache = font.GetOrCreateCacheObject(() => new GlyphCache(1200, 400)) as GlyphCache;
							}

							if (cache != null)
							{
								// Glyph ids are passed through SanitizeGlyphs before every cache
								// lookup or outline build.
								SanitizeGlyphs(font, glyphs, length);

								var glyphBitmaps = new GlyphEntry[length];

								cache.LoadGlyphs(
									font.CreateFontTables(Array.Empty<TableTag>()),
									pxDim, numSamples, requiresHinting,
									this._allowFontSbits, glyphs, glyphBitmaps, length);

								d1(
									glyphBitmaps, glyphAdvances, length,
									(uint)color.ToArgb(), m.M31, m.M32, fontHeight);

								handled = true;
							}
						}

						// Hinting is used when the cache did not handle the run, for example
						// because the size is not cacheable or UseBitmapCache is off.
						if (!handled && requiresHinting)
						{
							var tables = font.CreateFontTables(Array.Empty<TableTag>());
							var size = pxDim * numSamples;

							// A matching interpreter is taken from the font's pool. Otherwise a
							// new one is built; if Initialize throws, it is invalidated and the
							// run falls back to the base method.
							var scaler = HintingInterpreter.Acquire(font, size);

							if (scaler == null)
							{
								// If the constructor itself throws, scaler stays null and the
								// hinting step is skipped.
								try
								{
									scaler = new HintingInterpreter(tables);
									scaler.Initialize(size);
								}
								catch (Exception)
								{
									scaler?.Invalidate();
								}
							}

							// The finally block always hands the interpreter back through
							// CacheInstance, including invalidated ones and failed builds.
							if (scaler != null)
							{
								try
								{
									if (!scaler.IsInvalidated)
									{
										SanitizeGlyphs(font, glyphs, length);

										var pb = d2(
											glyphs, glyphAdvances, length,
											scaler, tables, fontHeight, m.M31, m.M32,
											numSamples);

										// The outline is already in device pixels, so the renderer
										// transform is identity during the fill and is restored in
										// finally.
										var p = pb.ToPath(Drawing.FillMode.Winding, Matrix3x2.Identity);
										var x0 = renderer.Transform;

										renderer.Transform = Matrix3x2.Identity;

										try
										{
											renderer.FillPath(p, color);
										}
										finally
										{
											renderer.Transform = x0;
										}

										handled = true;
									}
								}
								finally
								{
									scaler.CacheInstance(font);
								}
							}
						}
					}
				}

				// Reached for rotated or skewed text, zero sizes, or when neither cache nor
				// hinting applied.
				if (!handled)
				{
					base.DrawGlyphs(
						font, glyphs, glyphAdvances, glyphUtf16, length,
						color, matrix);
				}
			}
			finally
			{
				if (disableAA)
				{
					renderer.Aliased = true;
				}
			}
		}

		/// <summary>
		/// CFF runs have only the bitmap-cache fast path; there is no hinting step, so
		/// EnableFontHinting has no effect here.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void DrawGlyphs(
			CffTable font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16,
			int length, Color color, Matrix3x2 matrix)
		{
			var l = this._layersHead;

			if (l != null)
			{
				l.Graphics2?.DrawGlyphs(
					font, glyphs, glyphAdvances, glyphUtf16, length,
					color, matrix);

				return;
			}

			var renderer = this._renderer;

			var disableAA = false;

			if (renderer.Aliased && renderer.ForceAntialiasingForText)
			{
				// enable antialiasing when drawing paths

				renderer.Aliased = false;

				disableAA = true;
			}

			try
			{
				var handled = false;

				// Nothing except UseBitmapCache enables the fast path; every other run goes to the
				// base method.
				if (this._useBitmapCache)
				{
					var m = matrix * this._matrixSurfaceRes;

					// 'matrix' has the positive Y-axis pointing downwards, while 'm' has it
					// pointing upwards. Correct it back to point the Y-axis downwards:
					m.M21 = -m.M21;
					m.M22 = -m.M22;

					BitmapGlyphRenderer d1 = null;
					var fontHeight = 0.0f;

					// we track here only orthogonal rotations
					if (Math.Abs(m.M12) < 0.0001f && Math.Abs(m.M21) < 0.0001f && Math.Abs(m.M11 - m.M22) < 0.02f)
					{
						if (m.M11 > 0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs0);
							fontHeight = m.M11;
						}
						else if (m.M11 < -0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs180);
							fontHeight = -m.M11;
						}
					}
					else if (Math.Abs(m.M11) < 0.0001f && Math.Abs(m.M22) < 0.0001f && Math.Abs(m.M12 + m.M21) < 0.02f)
					{
						if (m.M12 > 0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs90);
							fontHeight = m.M12;
						}
						else if (m.M12 < -0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs270);
							fontHeight = -m.M12;
						}
					}

					var pxDim = (int)(fontHeight + 0.5f);

					// There is no pxDim != 0 test here; whether a size is cached is decided only
					// by CffGlyphCache.IsCachedCode.
					if (CffGlyphCache.IsCachedCode(pxDim))
					{
						var cache = font.at as CffGlyphCache;

						if (cache == null)
						{
							cache = font.c(() =>
								new CffGlyphCache(font, 1200, 400)) as CffGlyphCache;
						}

						if (cache != null)
						{
							SanitizeGlyphs(font, glyphs, length);

							var glyphBitmaps = new GlyphEntry[length];

							cache.GetGlyphs(pxDim, glyphs, glyphBitmaps, length);

							d1(
								glyphBitmaps, glyphAdvances, length,
								(uint)color.ToArgb(), m.M31, m.M32, fontHeight);

							handled = true;
						}
					}
				}

				if (!handled)
				{
					base.DrawGlyphs(
						font, glyphs, glyphAdvances, glyphUtf16, length,
						color, matrix);
				}
			}
			finally
			{
				if (disableAA)
				{
					renderer.Aliased = true;
				}
			}
		}

		/// <summary>
		/// Type 1 runs follow the same cache-only route as the CFF overload, with a Type1GlyphCache
		/// kept on the font.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void DrawGlyphs(Type1Font font, ushort[] glyphs, float[] glyphAdvances, string[] glyphUtf16,
			int length, Color color, Matrix3x2 matrix)
		{
			var l = this._layersHead;

			if (l != null)
			{
				l.Graphics2?.DrawGlyphs(
					font, glyphs, glyphAdvances, glyphUtf16, length,
					color, matrix);

				return;
			}

			var renderer = this._renderer;

			var disableAA = false;

			if (renderer.Aliased && renderer.ForceAntialiasingForText)
			{
				// enable antialiasing when drawing paths

				renderer.Aliased = false;

				disableAA = true;
			}

			try
			{
				var handled = false;

				if (this._useBitmapCache)
				{
					var m = matrix * this._matrixSurfaceRes;

					// 'matrix' has the positive Y-axis pointing downwards, while 'm' has it
					// pointing upwards. Correct it back to point the Y-axis downwards:
					m.M21 = -m.M21;
					m.M22 = -m.M22;

					BitmapGlyphRenderer d1 = null;
					var fontHeight = 0.0f;

					// we track here only orthogonal rotations
					if (Math.Abs(m.M12) < 0.0001f && Math.Abs(m.M21) < 0.0001f && Math.Abs(m.M11 - m.M22) < 0.02f)
					{
						if (m.M11 > 0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs0);
							fontHeight = m.M11;
						}
						else if (m.M11 < -0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs180);
							fontHeight = -m.M11;
						}
					}
					else if (Math.Abs(m.M11) < 0.0001f && Math.Abs(m.M22) < 0.0001f && Math.Abs(m.M12 + m.M21) < 0.02f)
					{
						if (m.M12 > 0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs90);
							fontHeight = m.M12;
						}
						else if (m.M12 < -0.0001f)
						{
							d1 = new BitmapGlyphRenderer(DrawBitmapGlyphs270);
							fontHeight = -m.M12;
						}
					}

					var pxDim = (int)(fontHeight + 0.5f);

					if (Type1GlyphCache.IsCachedCode(pxDim))
					{
						var cache = font.u as Type1GlyphCache;

						if (cache == null)
						{
							cache = font.b(() =>
								new Type1GlyphCache(font, 1200, 400)) as Type1GlyphCache;
						}

						if (cache != null)
						{
							SanitizeGlyphs(font, glyphs, length);

							var glyphBitmaps = new GlyphEntry[length];

							cache.GetGlyphs(pxDim, glyphs, glyphBitmaps, length);

							d1(
								glyphBitmaps, glyphAdvances, length,
								(uint)color.ToArgb(), m.M31, m.M32, fontHeight);

							handled = true;
						}
					}
				}

				if (!handled)
				{
					base.DrawGlyphs(
						font, glyphs, glyphAdvances, glyphUtf16, length,
						color, matrix);
				}
			}
			finally
			{
				if (disableAA)
				{
					renderer.Aliased = true;
				}
			}
		}

		/// <summary>
		/// Draws cached glyph bitmaps left to right from the device origin (x1, y1), advancing by
		/// each glyph's advance times scale.
		/// </summary>
		private void DrawBitmapGlyphs0(
			GlyphEntry[] bitmaps1, float[] advances, int length,
			uint argb, float x1, float y1, float scale)
		{
			for (var n = 0; n < length; n++)
			{
				var bitmap1 = bitmaps1[n];

				if (bitmap1.IsRendered)
				{
					// Emboldened glyphs are shifted 0.5 pixel along the advance direction.
					var adjust = bitmap1.IsEmboldened ? 0.5f : 0.0f;

					this._renderer.DrawGlyph(bitmap1, argb, x1 + adjust, y1);
				}

				// Glyphs that are not rendered still advance. Example: advances 0.5 and 0.6 at
				// scale 20 from x = 100 place glyphs at 100 and 110, and the pen ends at 122.
				x1 += advances[n] * scale;
			}
		}

		/// <summary>
		/// Upside-down variant: the pen moves left and the emboldening shift is subtracted.
		/// </summary>
		private void DrawBitmapGlyphs180(
			GlyphEntry[] bitmaps1, float[] advances, int length,
			uint argb, float x1, float y1, float scale)
		{
			for (var n = 0; n < length; n++)
			{
				var bitmap1 = bitmaps1[n];

				if (bitmap1.IsRendered)
				{
					var adjust = bitmap1.IsEmboldened ? 0.5f : 0.0f;

					this._renderer.RenderGlyphBitmap(bitmap1, argb, x1 - adjust, y1);
				}

				x1 -= advances[n] * scale;
			}
		}

		/// <summary>
		/// 90-degree variant: the pen moves down the y axis, and the emboldening shift is applied
		/// to y.
		/// </summary>
		private void DrawBitmapGlyphs90(
			GlyphEntry[] bitmaps1, float[] advances, int length,
			uint argb, float x1, float y1, float scale)
		{
			for (var n = 0; n < length; n++)
			{
				var bitmap1 = bitmaps1[n];

				if (bitmap1.IsRendered)
				{
					var adjust = bitmap1.IsEmboldened ? 0.5f : 0.0f;

					this._renderer.RenderGlyphBitmapRotated(bitmap1, argb, x1, y1 + adjust);
				}

				y1 += advances[n] * scale;
			}
		}

		/// <summary>
		/// 270-degree variant: the pen moves up the y axis.
		/// </summary>
		private void DrawBitmapGlyphs270(
			GlyphEntry[] bitmaps1, float[] advances, int length,
			uint argb, float x1, float y1, float scale)
		{
			for (var n = 0; n < length; n++)
			{
				var bitmap1 = bitmaps1[n];

				if (bitmap1.IsRendered)
				{
					var adjust = bitmap1.IsEmboldened ? 0.5f : 0.0f;

					this._renderer.BlitGlyphMask(bitmap1, argb, x1, y1 - adjust);
				}

				y1 -= advances[n] * scale;
			}
		}

		/// <summary>
		/// Builds hinted outlines at the upsampled size for an upright run; glyphs without points
		/// only advance the pen. Tables are loaded on each call before the points are read.
		/// </summary>
		private PathBuilder BuildGlyphPath0(
			ushort[] glyphs, float[] advances, int length,
			HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample)
		{
			var p = new PathBuilder(length << 1, false);

			// Outline, horizontal and vertical metrics and the horizontal header are loaded before
			// FillGlyphPoints reads them.
			tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx,
				TableTag.vmtx, TableTag.hhea });

			for (var n = 0; n < length; n++)
			{
				var ps = BitmapRenderer.FillGlyphPoints(
					tables, glyphs[n], scaler);

				// FillGlyphPoints may return null, for example for an empty glyph; only the
				// advance is applied then.
				if (ps != null)
				{
					BitmapRenderer.AddScaledContourFigures(
						scaler, p, ps, tx, ty, upSample);
				}

				tx += advances[n] * scale;
			}

			return p;
		}

		private PathBuilder BuildGlyphPath180(
			ushort[] glyphs, float[] advances, int length,
			HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample)
		{
			var p = new PathBuilder(length << 1, false);

			tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx,
				TableTag.vmtx, TableTag.hhea });

			for (var n = 0; n < length; n++)
			{
				var ps = BitmapRenderer.FillGlyphPoints(
					tables, glyphs[n], scaler);

				if (ps != null)
				{
					BitmapRenderer.AddMirroredXContourFigures(
						scaler, p, ps, tx, ty, upSample);
				}

				tx -= advances[n] * scale;
			}

			return p;
		}

		private PathBuilder BuildGlyphPath90(
			ushort[] glyphs, float[] advances, int length,
			HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample)
		{
			var p = new PathBuilder(length << 1, false);

			tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx,
				TableTag.vmtx, TableTag.hhea });

			for (var n = 0; n < length; n++)
			{
				var ps = BitmapRenderer.FillGlyphPoints(
					tables, glyphs[n], scaler);

				if (ps != null)
				{
					BitmapRenderer.AddSwappedContourFigures(
						scaler, p, ps, tx, ty, upSample);
				}

				ty += advances[n] * scale;
			}

			return p;
		}

		private PathBuilder BuildGlyphPath270(
			ushort[] glyphs, float[] advances, int length,
			HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample)
		{
			var p = new PathBuilder(length << 1, false);

			tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx,
				TableTag.vmtx, TableTag.hhea });

			for (var n = 0; n < length; n++)
			{
				var ps = BitmapRenderer.FillGlyphPoints(
					tables, glyphs[n], scaler);

				if (ps != null)
				{
					BitmapRenderer.AddRotatedContourFigures(
						scaler, p, ps, tx, ty, upSample);
				}

				ty -= advances[n] * scale;
			}

			return p;
		}

		/// <summary>
		/// Vertical counterpart of the OpenType DrawGlyphs: the same cache, hinting and fallback
		/// steps, but each glyph is offset by its own vx and vy, and the pen moves along the
		/// vertical advance.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void DrawVertGlyphs(
			Font font, ushort[] glyphs, float[] glyphAdvances,
			float[] glyphVx, float[] glyphVy, string[] glyphUtf16, int length,
			Color color, Matrix3x2 matrix)
		{
			var l = this._layersHead;

			if (l != null)
			{
				l.Graphics2?.DrawVertGlyphs(
					font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length,
					color, matrix);

				return;
			}

			var renderer = this._renderer;

			var disableAA = false;

			if (renderer.Aliased && renderer.ForceAntialiasingForText)
			{
				// enable antialiasing when drawing paths

				renderer.Aliased = false;

				disableAA = true;
			}

			try
			{
				var handled = false;
				var requiresHinting = _enableFontHinting && font.EnableHinting;

				if (requiresHinting ||
					this._useBitmapCache)
				{
					var numSamples = 3;

					if (renderer.Aliased)
					{
						numSamples = 1;
					}
					else if (renderer.SlowAntialiasing)
					{
						numSamples = 5;
					}

					var m = matrix * this._matrixSurfaceRes;

					// 'matrix' has the positive Y-axis pointing downwards, while 'm' has it
					// pointing upwards. Correct it back to point the Y-axis downwards:
					m.M21 = -m.M21;
					m.M22 = -m.M22;

					VertBitmapGlyphRenderer d1 = null;
					VertPathGlyphBuilder d2 = null;
					var fontHeight = 0.0f;

					// we track here only orthogonal rotations
					if (Math.Abs(m.M12) < 0.0001f && Math.Abs(m.M21) < 0.0001f && Math.Abs(m.M11 - m.M22) < 0.02f)
					{
						if (m.M11 > 0.0001f)
						{
							d1 = new VertBitmapGlyphRenderer(DrawVertBitmapGlyphs0);
							d2 = new VertPathGlyphBuilder(BuildVertGlyphPath0);
							fontHeight = m.M11;
						}
						else if (m.M11 < -0.0001f)
						{
							d1 = new VertBitmapGlyphRenderer(DrawVertBitmapGlyphs180);
							d2 = new VertPathGlyphBuilder(BuildVertGlyphPath180);
							fontHeight = -m.M11;
						}
					}
					else if (Math.Abs(m.M11) < 0.0001f && Math.Abs(m.M22) < 0.0001f && Math.Abs(m.M12 + m.M21) < 0.02f)
					{
						if (m.M12 > 0.0001f)
						{
							d1 = new VertBitmapGlyphRenderer(DrawVertBitmapGlyphs90);
							d2 = new VertPathGlyphBuilder(BuildVertGlyphPath90);
							fontHeight = m.M12;
						}
						else if (m.M12 < -0.0001f)
						{
							d1 = new VertBitmapGlyphRenderer(DrawVertBitmapGlyphs270);
							d2 = new VertPathGlyphBuilder(BuildVertGlyphPath270);
							fontHeight = -m.M12;
						}
					}

					var pxDim = (int)(fontHeight + 0.5f);

					if (pxDim != 0)
					{
						if (_useBitmapCache && font.UseBitmapCache && GlyphCache.IsCacheablePpem(pxDim))
						{
							var cache = font.CacheObject as GlyphCache;

							if (cache == null)
							{
								cache = font.GetOrCreateCacheObject(() =>
									new GlyphCache(1200, 400)) as GlyphCache;
							}

							if (cache != null)
							{
								SanitizeGlyphs(font, glyphs, length);

								var glyphBitmaps = new GlyphEntry[length];

								cache.LoadGlyphs(
									font.CreateFontTables(Array.Empty<TableTag>()),
									pxDim, numSamples, requiresHinting,
									this._allowFontSbits, glyphs, glyphBitmaps, length);

								d1(
									glyphBitmaps, glyphAdvances, glyphVx, glyphVy, length,
									(uint)color.ToArgb(), m.M31, m.M32, fontHeight);

								handled = true;
							}
						}

						// Both operands are always evaluated here; the result is the same as with
						// the short-circuit form used in DrawGlyphs.
						if (!handled & requiresHinting)
						{
							var tables = font.CreateFontTables(Array.Empty<TableTag>());
							var size = pxDim * numSamples;

							var scaler = HintingInterpreter.Acquire(font, size);

							if (scaler == null)
							{
								try
								{
									scaler = new HintingInterpreter(tables);
									scaler.Initialize(size);
								}
								catch (Exception)
								{
									scaler?.Invalidate();
								}
							}

							if (scaler != null)
							{
								try
								{
									if (!scaler.IsInvalidated)
									{
										SanitizeGlyphs(font, glyphs, length);

										var pb = d2(
											glyphs, glyphAdvances, glyphVx, glyphVy, length,
											scaler, tables, fontHeight, m.M31, m.M32,
											numSamples);

										var p = pb.ToPath(Drawing.FillMode.Winding, Matrix3x2.Identity);
										var x0 = renderer.Transform;

										renderer.Transform = Matrix3x2.Identity;

										try
										{
											renderer.FillPath(p, color);
										}
										finally
										{
											renderer.Transform = x0;
										}

										handled = true;
									}
								}
								finally
								{
									scaler.CacheInstance(font);
								}
							}
						}
					}
				}

				if (!handled)
				{
					base.DrawVertGlyphs(
						font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length,
						color, matrix);
				}
			}
			finally
			{
				if (disableAA)
				{
					renderer.Aliased = true;
				}
			}
		}

		/// <summary>
		/// Vertical CFF runs use only the bitmap cache, in the same way as the horizontal CFF
		/// overload.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void DrawVertGlyphs(
			CffTable font, ushort[] glyphs, float[] glyphAdvances,
			float[] glyphVx, float[] glyphVy, string[] glyphUtf16, int length,
			Color color, Matrix3x2 matrix)
		{
			var l = this._layersHead;

			if (l != null)
			{
				l.Graphics2?.DrawVertGlyphs(
					font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length,
					color, matrix);

				return;
			}

			var renderer = this._renderer;

			var disableAA = false;

			if (renderer.Aliased && renderer.ForceAntialiasingForText)
			{
				// enable antialiasing when drawing paths

				renderer.Aliased = false;

				disableAA = true;
			}

			try
			{
				var handled = false;

				if (this._useBitmapCache)
				{
					var m = matrix * this._matrixSurfaceRes;

					// 'matrix' has the positive Y-axis pointing downwards, while 'm' has it
					// pointing upwards. Correct it back to point the Y-axis downwards:
					m.M21 = -m.M21;
					m.M22 = -m.M22;

					VertBitmapGlyphRenderer d1 = null;
					var fontHeight = 0.0f;

					// we track here only orthogonal rotations
					if (Math.Abs(m.M12) < 0.0001f && Math.Abs(m.M21) < 0.0001f && Math.Abs(m.M11 - m.M22) < 0.02f)
					{
						if (m.M11 > 0.0001f)
						{
							d1 = new VertBitmapGlyphRenderer(DrawVertBitmapGlyphs0);
							fontHeight = m.M11;
						}
						else if (m.M11 < -0.0001f)
						{
							d1 = new VertBitmapGlyphRenderer(DrawVertBitmapGlyphs180);
							fontHeight = -m.M11;
						}
					}
					else if (Math.Abs(m.M11) < 0.0001f && Math.Abs(m.M22) < 0.0001f && Math.Abs(m.M12 + m.M21) < 0.02f)
					{
						if (m.M12 > 0.0001f)
						{
							d1 = new VertBitmapGlyphRenderer(DrawVertBitmapGlyphs90);
							fontHeight = m.M12;
						}
						else if (m.M12 < -0.0001f)
						{
							d1 = new VertBitmapGlyphRenderer(DrawVertBitmapGlyphs270);
							fontHeight = -m.M12;
						}
					}

					var pxDim = (int)(fontHeight + 0.5f);

					if (CffGlyphCache.IsCachedCode(pxDim))
					{
						var cache = font.at as CffGlyphCache;

						if (cache == null)
						{
							cache = font.c(() =>
								new CffGlyphCache(font, 1200, 400)) as CffGlyphCache;
						}

						if (cache != null)
						{
							SanitizeGlyphs(font, glyphs, length);

							var glyphBitmaps = new GlyphEntry[length];

							cache.GetGlyphs(pxDim, glyphs, glyphBitmaps, length);

							d1(
								glyphBitmaps, glyphAdvances, glyphVx, glyphVy, length,
								(uint)color.ToArgb(), m.M31, m.M32, fontHeight);

							handled = true;
						}
					}
				}

				if (!handled)
				{
					base.DrawVertGlyphs(
						font, glyphs, glyphAdvances, glyphVx, glyphVy, glyphUtf16, length,
						color, matrix);
				}
			}
			finally
			{
				if (disableAA)
				{
					renderer.Aliased = true;
				}
			}
		}

		/// <summary>
		/// Upright vertical run: the pen moves down by advance times scale, and each glyph is
		/// offset by -vx and +vy scaled to pixels.
		/// </summary>
		private void DrawVertBitmapGlyphs0(
			GlyphEntry[] bitmaps1, float[] advances, float[] vx, float[] vy,
			int length, uint argb, float x1, float y1, float scale)
		{
			for (var n = 0; n < length; n++)
			{
				var bitmap1 = bitmaps1[n];

				if (bitmap1.IsRendered)
				{
					var yAdjust = 0f;
					var xAdjust = 0f;

					if (bitmap1.IsEmboldened)
					{
						yAdjust = 0.5f;
						xAdjust = 0.5f;
					}

					// Example: vx = 0.5, vy = 0.88 at scale 20 place the glyph 10 pixels left of
					// and 17.6 pixels below the pen. Emboldened glyphs shift 0.5 pixel on both
					// axes.
					this._renderer.DrawGlyph(bitmap1, argb, x1 + xAdjust - vx[n] * scale, y1 + yAdjust + vy[n] * scale);
				}

				y1 += advances[n] * scale;
			}
		}

		/// <summary>
		/// 180-degree vertical variant: the offsets and the advance are all negated.
		/// </summary>
		private void DrawVertBitmapGlyphs180(
			GlyphEntry[] bitmaps1, float[] advances, float[] vx, float[] vy,
			int length, uint argb, float x1, float y1, float scale)
		{
			for (var n = 0; n < length; n++)
			{
				var bitmap1 = bitmaps1[n];

				if (bitmap1.IsRendered)
				{
					var yAdjust = 0f;
					var xAdjust = 0f;

					if (bitmap1.IsEmboldened)
					{
						yAdjust = 0.5f;
						xAdjust = 0.5f;
					}

					this._renderer.RenderGlyphBitmap(bitmap1, argb, x1 - xAdjust + vx[n] * scale, y1 - yAdjust - vy[n] * scale);
				}

				y1 -= advances[n] * scale;
			}
		}

		/// <summary>
		/// 90-degree vertical variant: the pen moves left along x, and vy and vx swap roles as the
		/// x and y offsets.
		/// </summary>
		private void DrawVertBitmapGlyphs90(
			GlyphEntry[] bitmaps1, float[] advances, float[] vx, float[] vy,
			int length, uint argb, float x1, float y1, float scale)
		{
			for (var n = 0; n < length; n++)
			{
				var bitmap1 = bitmaps1[n];

				if (bitmap1.IsRendered)
				{
					var yAdjust = 0f;
					var xAdjust = 0f;

					if (bitmap1.IsEmboldened)
					{
						yAdjust = 0.5f;
						xAdjust = 0.5f;
					}

					this._renderer.RenderGlyphBitmapRotated(bitmap1, argb, x1 - yAdjust - vy[n] * scale, y1 + xAdjust - vx[n] * scale);
				}

				x1 -= advances[n] * scale;
			}
		}

		/// <summary>
		/// 270-degree vertical variant: the pen moves right along x, with the swapped offsets
		/// added.
		/// </summary>
		private void DrawVertBitmapGlyphs270(
			GlyphEntry[] bitmaps1, float[] advances, float[] vx, float[] vy,
			int length, uint argb, float x1, float y1, float scale)
		{
			for (var n = 0; n < length; n++)
			{
				var bitmap1 = bitmaps1[n];

				if (bitmap1.IsRendered)
				{
					var yAdjust = 0f;
					var xAdjust = 0f;

					if (bitmap1.IsEmboldened)
					{
						yAdjust = 0.5f;
						xAdjust = 0.5f;
					}

					this._renderer.BlitGlyphMask(bitmap1, argb, x1 + yAdjust + vy[n] * scale, y1 - xAdjust + vx[n] * scale);
				}

				x1 += advances[n] * scale;
			}
		}

		/// <summary>
		/// Hinted-outline counterpart of DrawVertBitmapGlyphs0, using the same per-glyph offsets
		/// and the same downward pen movement.
		/// </summary>
		private PathBuilder BuildVertGlyphPath0(
			ushort[] glyphs, float[] advances, float[] vx, float[] vy,
			int length, HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample)
		{
			var p = new PathBuilder(length << 1, false);

			tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx,
				TableTag.vmtx, TableTag.hhea });

			for (var n = 0; n < length; n++)
			{
				var ps = BitmapRenderer.FillGlyphPoints(
					tables, glyphs[n], scaler);

				if (ps != null)
				{
					// The offset is applied only to this glyph's placement; the pen itself moves
					// only by the advance.
					BitmapRenderer.AddScaledContourFigures(
						scaler, p, ps, tx - vx[n] * scale,
						ty + vy[n] * scale, upSample);
				}

				ty += advances[n] * scale;
			}

			return p;
		}

		private PathBuilder BuildVertGlyphPath180(
			ushort[] glyphs, float[] advances, float[] vx, float[] vy,
			int length, HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample)
		{
			var p = new PathBuilder(length << 1, false);

			tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx,
				TableTag.vmtx, TableTag.hhea });

			for (var n = 0; n < length; n++)
			{
				var ps = BitmapRenderer.FillGlyphPoints(
					tables, glyphs[n], scaler);

				if (ps != null)
				{
					BitmapRenderer.AddMirroredXContourFigures(
						scaler, p, ps, tx + vx[n] * scale,
						ty - vy[n] * scale, upSample);
				}

				ty -= advances[n] * scale;
			}

			return p;
		}

		/// <summary>
		/// The offsets here mirror those of DrawVertBitmapGlyphs90, so cached and hinted 90-degree
		/// vertical text line up.
		/// </summary>
		private PathBuilder BuildVertGlyphPath90(
			ushort[] glyphs, float[] advances, float[] vx, float[] vy,
			int length, HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample)
		{
			var p = new PathBuilder(length << 1, false);

			tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx,
				TableTag.vmtx, TableTag.hhea });

			for (var n = 0; n < length; n++)
			{
				var ps = BitmapRenderer.FillGlyphPoints(
					tables, glyphs[n], scaler);

				if (ps != null)
				{
					BitmapRenderer.AddSwappedContourFigures(
						scaler, p, ps, tx - vy[n] * scale,
						ty - vx[n] * scale, upSample);
				}

				tx -= advances[n] * scale;
			}

			return p;
		}

		private PathBuilder BuildVertGlyphPath270(
			ushort[] glyphs, float[] advances, float[] vx, float[] vy,
			int length, HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample)
		{
			var p = new PathBuilder(length << 1, false);

			tables.LoadTables(new TableTag[] { TableTag.GlyfDraw, TableTag.hmtx,
				TableTag.vmtx, TableTag.hhea });

			for (var n = 0; n < length; n++)
			{
				var ps = BitmapRenderer.FillGlyphPoints(
					tables, glyphs[n], scaler);

				if (ps != null)
				{
					BitmapRenderer.AddRotatedContourFigures(
						scaler, p, ps, tx + vy[n] * scale,
						ty + vx[n] * scale, upSample);
				}

				tx += advances[n] * scale;
			}

			return p;
		}

		#endregion

		#region Clipping

		/// <summary>
		/// Rebuilds the renderer clip from the whole stack. Rectangle entries intersect into one
		/// Rectangle and path entries into one Region; both are installed, so the effective clip is
		/// the intersection of all entries.
		/// </summary>
		private void UpdateClip()
		{
			var clipsList = this._clipsList;

			Region region = null;
			var rect = Rectangle.Empty;

			var isRect = false;

			// Rectangles that do not overlap intersect to Rectangle.Empty, which leaves no
			// drawable area.
			for (var i = 0; i < clipsList.Count; i++)
			{
				var clip = clipsList[i];
				var path = clip.path;

				if (path == null)
				{
					if (isRect)
					{
						rect.Intersect(clip.bounds);
					}
					else
					{
						rect = clip.bounds;
						isRect = true;
					}
				}
				else
				{
					if (region != null)
					{
						region.CombineWithPath(path, RegionCombineMode.Intersect, false);
					}
					else
					{
						region = new Region(path, false);
					}
				}
			}

			// With no rectangle entries the clip rectangle is removed instead of being set to an
			// empty rectangle.
			if (!isRect)
			{
				this._renderer.ClipRect = default(Rectangle?);
			}
			else
			{
				this._renderer.ClipRect = rect;
			}

			// With no path entries this sets the region to null, so only the rectangle, if any,
			// applies.
			this._renderer.ClipRegion = region;
		}

		/// <summary>
		/// Clip converted to device pixels when pushed: an integer rectangle when the transform
		/// keeps the bounds on whole pixels and axis-aligned, otherwise a transformed path.
		/// </summary>
		private class ClipEntry
		{
			internal IClipRegion clipRegion;
			internal GraphicsPath path;
			internal Rectangle bounds;

			public ClipEntry(IClipRegion clipRegion, Matrix3x2 matrix)
			{
				this.clipRegion = clipRegion;

				// The cast fails for regions not created by this class's InternalCreateClipRegion.
				var rclip = (GraphicsClipRegion)clipRegion;

				// A path clip is stored as a transformed copy of the closed GraphicsPath.
				if (rclip.path != null)
				{
					this.path = rclip.path.GraphicsPath.TransformPath(matrix);
				}
				else
				{
					// Transforms two opposite corners and takes their box; the rectangle form is
					// kept only if all four edges land within 0.05 of whole pixels.
					var rb = rclip.bounds;
					var p3 = PixelOps.ge(rb.X, rb.Y, matrix);
					var p4 = PixelOps.ge(rb.Right, rb.Bottom, matrix);
					var minX = Math.Min(p3.X, p4.X);
					var maxX = Math.Max(p3.X, p4.X);
					var minY = Math.Min(p3.Y, p4.Y);
					var maxY = Math.Max(p3.Y, p4.Y);

					// Rounds half away from zero, e.g. 2.5 gives 3 and -2.5 gives -3.
					var r3 = (int)(minX >= 0.0f ? minX + 0.5f : minX - 0.5f);
					var r4 = (int)(minY >= 0.0f ? minY + 0.5f : minY - 0.5f);

					var rectRec = false;

					// Example: bounds (10, 10, 20, 20) at a 2x scale map to corners (20, 20) and
					// (60, 60), giving Rectangle(20, 20, 40, 40).
					if (Math.Abs(minX - r3) < 0.05f && Math.Abs(minY - r4) < 0.05f)
					{
						var r2 = (int)(maxX >= 0.0f ? maxX + 0.5f : maxX - 0.5f);
						var r1 = (int)(maxY >= 0.0f ? maxY + 0.5f : maxY - 0.5f);

						if (Math.Abs(maxX - r2) < 0.05f && Math.Abs(maxY - r1) < 0.05f)
						{
							// The third corner must share an x and a y with the box edges, which
							// rules out rotations such as 45 degrees that would still round to
							// whole pixels.
							var v3 = PixelOps.ge(rb.Right, rb.Y, matrix);

							if ((Math.Abs(maxX - v3.X) < 0.05f || Math.Abs(v3.X - minX) < 0.05f) &&
								(Math.Abs(maxY - v3.Y) < 0.05f || Math.Abs(v3.Y - minY) < 0.05f))
							{
								this.bounds = new Rectangle(r3, r4, r2 - r3, r1 - r4);
								rectRec = true;
							}
						}
					}

					// Any transform that fails these tests is clipped through the rectangle as a
					// transformed path.
					if (!rectRec)
					{
						var gp = new GraphicsPath(new IFigure[]
						{
							new RectangularFigure(rb)
						});

						this.path = gp.TransformPath(matrix);
					}
				}
			}
		}

		/// <summary>
		/// Holds either a rectangle or a closed path; ClipEntry tests path first and uses bounds
		/// only when path is null.
		/// </summary>
		private class GraphicsClipRegion : IClipRegion, IDisposable
		{
			internal Path path;
			internal RectangleF bounds;

			public GraphicsClipRegion(RectangleF bounds)
			{
				this.bounds = bounds;
			}

			public GraphicsClipRegion(Path path)
			{
				path.Close();

				this.path = path;
			}

			/// <summary>
			/// Drops only the path reference; the bounds stay set.
			/// </summary>
			public void Dispose()
			{
				this.path = null;
			}
		}

		#endregion

		/// <summary>
		/// Has two states. While open, a PathBuilder collects figures; Close turns it into a
		/// GraphicsPath once, after which every editing method throws NotSupportedOnClosedPath.
		/// </summary>
		public class Path : IPath, IDisposable
		{
			private GraphicsPath _graphicsPath;
			private PathBuilder _pathBuilder;
			private Drawing.FillMode _fillMode;

			internal Path()
			{
				this._pathBuilder = new PathBuilder(
					sizeof(float) << 2, false);
			}

			void IDisposable.Dispose()
			{
				this._pathBuilder = null;
				this._graphicsPath = null;
			}

			public PathBuilder PathBuilder
			{
				get { return this._pathBuilder; }
			}

			public GraphicsPath GraphicsPath
			{
				get { return _graphicsPath; }
			}

			/// <summary>
			/// Also true after Dispose, since that clears the builder as well.
			/// </summary>
			public bool IsClosed
			{
				get { return this._pathBuilder == null; }
			}

			public bool FigureStarted
			{
				get
				{
					var b = this._pathBuilder;

					return b != null && b.FigureStarted;
				}
			}

			public bool FigureHasSegments
			{
				get
				{
					var b = this._pathBuilder;

					return b != null && b.FigureHasSegments;
				}
			}

			/// <summary>
			/// The fill mode is read only here, so SetFillMode must come before Close. Later calls
			/// do nothing.
			/// </summary>
			public void Close()
			{
				var b = this._pathBuilder;

				if (b != null)
				{
					this._graphicsPath = b.ToPath(this._fillMode);

					this._pathBuilder = null;
				}
			}

			/// <summary>
			/// On an open path, bounds come from a temporary path and the path stays open.
			/// </summary>
			public RectangleF GetBounds()
			{
				var path = this._graphicsPath ?? this._pathBuilder.ToPath(this._fillMode);

				return path.GetBounds2();
			}

			public RectangleF GetBounds(Matrix3x2 worldTransform)
			{
				var path = this._graphicsPath ?? this._pathBuilder.ToPath(this._fillMode);

				return path.GetBounds(worldTransform);
			}

			/// <summary>
			/// Throws once the path is closed, because the mode has already been baked into the
			/// GraphicsPath.
			/// </summary>
			public void SetFillMode(Drawing.FillMode fillMode)
			{
				var p = this._pathBuilder;

				if (p == null)
				{
					throw new Exception(Strings.NotSupportedOnClosedPath);
				}

				_fillMode = fillMode;
			}

			public void BeginFigure(PointF point)
			{
				var p = this._pathBuilder;

				if (p == null)
				{
					throw new Exception(Strings.NotSupportedOnClosedPath);
				}

				p.BeginFigure(point);
			}

			/// <summary>
			/// Only FigureEnd.Closed closes the figure; any other value leaves it open.
			/// </summary>
			public void EndFigure(FigureEnd figureEnd)
			{
				var p = this._pathBuilder;

				if (p == null)
				{
					throw new Exception(Strings.NotSupportedOnClosedPath);
				}

				p.EndFigure(figureEnd == FigureEnd.Closed);
			}

			public void CancelFigure()
			{
				var p = this._pathBuilder;

				if (p == null)
				{
					throw new Exception(Strings.NotSupportedOnClosedPath);
				}

				p.CancelFigure();
			}

			public void AddArc(ArcSegment arcSegment)
			{
				var p = this._pathBuilder;

				if (p == null)
				{
					throw new Exception(Strings.NotSupportedOnClosedPath);
				}

				p.AddArc(arcSegment);
			}

			public void AddLine(PointF pointTo)
			{
				var p = this._pathBuilder;

				if (p == null)
				{
					throw new Exception(Strings.NotSupportedOnClosedPath);
				}

				p.AddLine(pointTo);
			}

			public void AddBezier(PointF p1, PointF p2, PointF endPoint)
			{
				var p = this._pathBuilder;

				if (p == null)
				{
					throw new Exception(Strings.NotSupportedOnClosedPath);
				}

				p.AddCubicBezier(p1, p2, endPoint);
			}

			public void AddQuadraticBezier(PointF p1, PointF endPoint)
			{
				var p = this._pathBuilder;

				if (p == null)
				{
					throw new Exception(Strings.NotSupportedOnClosedPath);
				}

				p.AddQuadraticBezier(p1, endPoint);
			}
		}

		/// <summary>
		/// A pixel copy of part of the bitmap with its own graphics and renderer. Its renderer
		/// marks every pixel it writes in a bilevel mask, and for knockout it keeps a background
		/// copy.
		/// </summary>
		private class TransparencyGroup : IGcTransparencyGroup, IDisposable
		{
			private GcBitmap _backdrop;
			private BilevelBitmap _pixelsUpdated;
			private GcBitmap _backBitmap;

			/// <summary>
			/// Example: bounds (10, 10, 50, 20) at 144 dpi become (15, 15, 75, 30) device pixels.
			/// </summary>
			internal TransparencyGroup(GcBitmap parent, Rectangle bounds, bool withBackdrop, bool knockout)
			{
				// Both the origin and the size are converted to device pixels before being passed
				// to Clip.
				bounds.X = (int)(bounds.X * parent.DpiX / 96.0f + 0.5f);
				bounds.Y = (int)(bounds.Y * parent.DpiY / 96.0f + 0.5f);
				bounds.Width = (int)(bounds.Width * parent.DpiX / 96.0f + 0.5f);
				bounds.Height = (int)(bounds.Height * parent.DpiY / 96.0f + 0.5f);

				// When withBackdrop is true, the copy is cleared to fully transparent white, so
				// the group starts without the bitmap's content.
				if (!withBackdrop)
				{
					_backdrop = parent.Clip(bounds, false);
				}
				else
				{
					_backdrop = parent.Clip(bounds, true);

					_backdrop.Clear(0x00FFFFFFu, null);
				}

				// Text and renderer settings are copied from the parent so the group draws like
				// the bitmap it belongs to.
				var gr0 = parent.Graphics;

				var gr = _backdrop.CreateGraphics();

				gr.UseBitmapCache = gr0.UseBitmapCache;
				gr.AllowFontSbits = gr0.AllowFontSbits;

				var r0 = parent.Renderer;
				var r = _backdrop.Renderer;

				r.InterpolationMode = r0.InterpolationMode;
				r.Aliased = r0.Aliased;
				r.ForceAntialiasingForText = r0.ForceAntialiasingForText;
				r.SlowAntialiasing = r0.SlowAntialiasing;
				r.Multithreaded = r0.Multithreaded;

				// The mask matches the group's pixel size and starts all false; Composite later
				// uses it to apply only written pixels.
				_pixelsUpdated = new BilevelBitmap(_backdrop.PixelWidth, _backdrop.PixelHeight,
					true, false, false, 96, 96);
				_pixelsUpdated.Clear(false);

				r.UpdatedPixelMask = _pixelsUpdated;

				// For knockout, a clone of the starting content becomes the renderer's background.
				// It is flagged as unmodified only when there is a real backdrop.
				if (knockout)
				{
					_backBitmap = _backdrop.Clone(false, false);

					r.BackgroundBitmap = _backBitmap;

					if (!withBackdrop)
					{
						r.BackgroundBitmapContainsUnmodifiedImage = true;
					}
				}
			}

			public void Dispose()
			{
				DisposeResources(true);
				GC.SuppressFinalize(this);
			}

			/// <summary>
			/// Nothing is released from the finalizer; every bitmap is released only through
			/// Dispose.
			/// </summary>
			~TransparencyGroup()
			{
				DisposeResources(false);
			}

			protected void DisposeResources(bool disposing)
			{
				if (disposing)
				{
					if (_backdrop != null)
					{
						_backdrop.Dispose();
						_backdrop = null;
					}

					if (_pixelsUpdated != null)
					{
						_pixelsUpdated.Dispose();
						_pixelsUpdated = null;
					}

					if (_backBitmap != null)
					{
						_backBitmap.Dispose();
						_backBitmap = null;
					}
				}
			}

			/// <summary>
			/// The group's pixels; Composite and CreateTransparencyMask read them directly.
			/// </summary>
			internal GcBitmap ClippedBitmap
			{
				get { return _backdrop; }
			}

			internal GcBitmap BackgroundBitmap
			{
				get { return this._backBitmap; }
			}

			internal BilevelBitmap PixelMask
			{
				get { return this._pixelsUpdated; }
			}

			public GcGraphics Graphics
			{
				get { return _backdrop.Graphics; }
			}

			public void Clear()
			{
				_backdrop.Clear(0x00FFFFFFu, null);
			}
		}

		/// <summary>
		/// One entry of the layer stack: its own bitmap, graphics and renderer covering a device
		/// rectangle in root-bitmap pixels. An empty layer has no bitmap, and drawing into it is
		/// discarded.
		/// </summary>
		internal class TransparencyLayer : IDisposable
		{
			internal TransparencyLayer parent;
			internal GcBitmap Bitmap2;
			internal GcBitmapGraphics Graphics2;
			internal BitmapRenderer Renderer3;
			internal RectangleF ContentBounds;
			/// <summary>
			/// Left and Top are the first covered pixel; Right and Bottom are exclusive edges, not
			/// sizes.
			/// </summary>
			internal int Left;
			internal int Top;
			internal int Right;
			internal int Bottom;
			internal float Opacity;
			internal bool HasContentBounds;
			internal bool IsEmpty;

			/// <summary>
			/// Links itself under the current head, sizes its bitmap from the content bounds or the
			/// parent's whole area, clears it to transparent, and copies the parent's settings.
			/// </summary>
			internal TransparencyLayer(GcBitmapGraphics parent, RectangleF? contentBounds, float opacity)
			{
				this.Opacity = opacity;

				var prev = parent._layersHead;

				this.parent = prev;

				GcBitmap parentBitmap;
				GcBitmapGraphics parentGraphics;
				BitmapRenderer parentRenderer;
				int x0;
				int y0;
				int width0;
				int height0;

				// The first layer covers the whole root bitmap; nested layers are limited to their
				// parent's rectangle.
				if (prev == null)
				{
					parentBitmap = parent.Bitmap;
					parentGraphics = parent;
					parentRenderer = parentBitmap.Renderer;

					x0 = 0;
					y0 = 0;
					width0 = parentBitmap.PixelWidth;
					height0 = parentBitmap.PixelHeight;
				}
				else
				{
					// A layer inside an empty layer is also empty, so nothing drawn there can
					// appear.
					if (prev.IsEmpty)
					{
						this.IsEmpty = true;
						return;
					}

					parentBitmap = prev.Bitmap2;
					parentGraphics = parentBitmap.Graphics;
					parentRenderer = parentBitmap.Renderer;

					x0 = prev.Left;
					y0 = prev.Top;
					width0 = prev.Right;
					height0 = prev.Bottom;
				}

				GcBitmap bitmap;
				GcBitmapGraphics graphics;

				if (contentBounds == null)
				{
					bitmap = parentBitmap.Clone(false, true);
					// The graphics origin is moved by -Left, -Top, so root-bitmap coordinates land
					// at the right place in the layer bitmap.
					graphics = bitmap.CreateGraphicsAt(-x0, -y0);

					this.Left = x0;
					this.Top = y0;
					this.Right = width0;
					this.Bottom = height0;
				}
				else
				{
					var bounds = (RectangleF)contentBounds;
					var x1 = bounds.X;
					var y1 = bounds.Y;
					var x2 = x1 + bounds.Width;
					var y2 = y1 + bounds.Height;

					this.ContentBounds = bounds;
					this.HasContentBounds = true;

					// The corners are transformed by the root renderer transform, so a rotated
					// content rectangle is covered by its device box.
					var m = parent.Bitmap.Renderer.Transform;

					var x3 = Vector2.Transform(new Vector2(x1, y1), m);
					var x4 = Vector2.Transform(new Vector2(x2, y1), m);
					var x5 = Vector2.Transform(new Vector2(x1, y2), m);
					var x6 = Vector2.Transform(new Vector2(x2, y2), m);

					x1 = Math.Min(Math.Min(x3.X, x4.X), Math.Min(x5.X, x6.X));
					y1 = Math.Min(Math.Min(x3.Y, x4.Y), Math.Min(x5.Y, x6.Y));
					x2 = Math.Max(Math.Max(x3.X, x4.X), Math.Max(x5.X, x6.X));
					y2 = Math.Max(Math.Max(x3.Y, x4.Y), Math.Max(x5.Y, x6.Y));

					// Grows the box by about a pixel on each side and clamps it to the parent.
					// Example: x from 10.3 to 20.2 gives x7 = 9 and x8 = 22.
					var x7 = Math.Max(x0, (int)x1 - 1);
					var y7 = Math.Max(y0, (int)y1 - 1);
					var x8 = Math.Min(width0, (int)(x2 + 0.99f) + 1);
					var y8 = Math.Min(height0, (int)(y2 + 0.99f) + 1);

					// Bounds that miss the parent area give an empty layer with no bitmap.
					if (x7 >= x8 || y7 >= y8)
					{
						this.IsEmpty = true;

						return;
					}

					// Only the size of this rectangle is used; the layer's position is carried by
					// Left and Top.
					bitmap = parentBitmap.Clip(new Rectangle(0, 0, x8 - x7, y8 - y7), true);
					graphics = bitmap.CreateGraphicsAt(-x7, -y7);

					this.Left = x7;
					this.Top = y7;
					this.Right = x8;
					this.Bottom = y8;
				}

				// The layer starts fully transparent, so popping it adds only what was drawn
				// inside it.
				bitmap.Opaque = false;
				bitmap.Clear(0x00FFFFFFu, null);

				this.Bitmap2 = bitmap;
				this.Graphics2 = graphics;

				// The user transform is copied so drawing continues in the same coordinates; the
				// layer graphics adds its own surface scale and offset.
				graphics.Transform = parentGraphics.Transform;
				graphics.UseBitmapCache = parentGraphics.UseBitmapCache;
				graphics.AllowFontSbits = parentGraphics.AllowFontSbits;

				var renderer0 = bitmap.Renderer;

				this.Renderer3 = renderer0;

				renderer0.InterpolationMode = parentRenderer.InterpolationMode;
				renderer0.Aliased = parentRenderer.Aliased;
				renderer0.ForceAntialiasingForText = parentRenderer.ForceAntialiasingForText;
				renderer0.SlowAntialiasing = parentRenderer.SlowAntialiasing;
				renderer0.Multithreaded = parentRenderer.Multithreaded;
			}

			/// <summary>
			/// Disposes the graphics before its bitmap and marks the layer empty, so a second call
			/// does nothing.
			/// </summary>
			public void Dispose()
			{
				if (!IsEmpty)
				{
					this.Graphics2.Dispose();
					this.Bitmap2.Dispose();

					this.IsEmpty = true;
				}
			}
		}

		#region Private

		/// <summary>
		/// Common signature of the four orientation variants, so DrawGlyphs picks one variant and
		/// calls it through this delegate. x and y are the device-pixel start, and scale turns
		/// advances into pixels.
		/// </summary>
		private delegate void BitmapGlyphRenderer(
			GlyphEntry[] bitmaps, float[] advances, int length,
			uint argb, float x, float y, float scale);

		private delegate PathBuilder PathGlyphBuilder(
			ushort[] glyphs, float[] advances, int length,
			HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample);

		/// <summary>
		/// Same as BitmapGlyphRenderer with per-glyph vertical offsets vx and vy, scaled in the
		/// same way as the advances.
		/// </summary>
		private delegate void VertBitmapGlyphRenderer(
			GlyphEntry[] bitmaps, float[] advances, float[] vx, float[] vy,
			int length, uint argb, float x, float y, float scale);

		private delegate PathBuilder VertPathGlyphBuilder(
			ushort[] glyphs, float[] advances, float[] vx, float[] vy,
			int length, HintingInterpreter scaler, FontTables tables,
			float scale, float tx, float ty, int upSample);

		#endregion
	}
}
