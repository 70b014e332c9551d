/*
 * Builds an axis-aligned bounding rectangle for SVG geometry. Each path's figures are first
 * clipped against a chain of quadrilateral clip regions, then used to widen the running bounds.
 * The calculator keeps a current transform, a clip chain, a viewport size and a font size and
 * units. PushState and PopState save and restore these through a linked stack whose nodes are
 * recycled from a free list. PushClip maps a rectangle through the current transform into a
 * ClipRegion2 linked to the previous clip. AddPath runs every figure through each clip's
 * ClipPolygon and hands what survives to IncludePoints.
 */
using System;
using GraphicsPath = GrapeCity.Documents.Imaging.GraphicsPath;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.OpenType
{
	internal class SvgBoundingBoxCalculator : ISvgElement
	{
		/// <summary>
		/// Top of the saved-state stack built by PushState; it is null until the first push and
		/// again after every push has been popped.
		/// </summary>
		internal SavedState CurrentState
		{
			get { return _currentState; }
		}
		internal SvgGeometryElement Geometry
		{
			get { return _element; }
			set { _element = value; }
		}
		internal GraphicsPath Path
		{
			get { return _path; }
			set { _path = value; }
		}
		internal Common.Matrix PathTransform
		{
			get { return _pathTransformMatrix; }
			set { _pathTransformMatrix = value; }
		}

		/// <summary>
		/// Both values are fixed by the constructor and are only exposed here; AddPath and
		/// IncludePoints do not consult them.
		/// </summary>
		internal SvgBoundingBoxType BoundingBoxType { get { return _boundingBoxType; } }
		internal bool IncludeStroke { get { return _includeStroke; } }
		/// <summary>
		/// Stays false until IncludePoints receives a non-empty point array; until then the four
		/// edge values below read 0.
		/// </summary>
		internal bool HasBounds { get { return _hasBounds; } }
		internal float BoundsLeft { get { return _left; } }
		internal float BoundsTop { get { return _top; } }
		internal float BoundsRight { get { return _right; } }
		internal float BoundsBottom { get { return _bottom; } }
		/// <summary>
		/// Width and height are derived as right minus left and bottom minus top. For example, left
		/// 2, top 1, right 10, bottom 4 gives a rectangle at (2,1) of size 8 by 3. Before any
		/// bounds exist it yields an empty rectangle at the origin.
		/// </summary>
		internal RectangleF Bounds { get { return new RectangleF(_left, _top, _right - _left, _bottom - _top); } }
		/// <summary>
		/// The matrix that PushClip and AddPath map coordinates through; ApplyTransform replaces it
		/// and PopState restores it.
		/// </summary>
		public Common.Matrix Transform { get { return _transform; } }
		/// <summary>
		/// Holds the matrix moved aside by the last ResetTransform, or identity if ResetTransform
		/// has not been called.
		/// </summary>
		internal Common.Matrix SavedTransform { get { return _savedTransform; } }
		/// <summary>
		/// The setter swaps the chain head directly, so the corners of a region set here are not
		/// mapped through the current transform the way PushClip maps them.
		/// </summary>
		internal ClipRegion2 ClipRegion { get { return _clip; } set { _clip = value; } }

		/// <summary>
		/// X and Y return the current viewport width and height. Height returns the current font
		/// size, and Width passes the current units and font size to NumberFormatter.t.
		/// </summary>
		public float X { get { return _viewportWidth; } }
		public float Y { get { return _viewportHeight; } }
		public SvgLengthUnits LengthUnit { get { return _svgUnits; } }
		public float Width { get { return NumberFormatter.t(_svgUnits, _svgFontSize); } }
		public float Height { get { return _svgFontSize; } }
		public string[] ClassNames => _classNames;

		/// <summary>
		/// The camera matrix becomes the starting transform, and w, h, emUnits and fontSize become
		/// the starting viewport and font state. The clip chain starts null, so AddPath at first
		/// includes every figure unclipped.
		/// </summary>
		internal SvgBoundingBoxCalculator(GcSvgDocument document, SvgBoundingBoxType boundingBoxType, bool includeStroke, Common.Matrix cameraMatrix, float w, float h, SvgLengthUnits emUnits, float fontSize)
		{
			_boundingBoxType = boundingBoxType;
			_includeStroke = includeStroke;
			_transform = cameraMatrix;
			_savedTransform = Common.Matrix.Identity;
			_viewportWidth = w;
			_viewportHeight = h;
			_svgUnits = emUnits;
			_svgFontSize = fontSize;
			_classNames = NumberFormatter.v(document.Cultures);
			// Allocated once and lent to every ClipPolygon call. ClipPolygon clears it before and
			// after use, so no points carry over between calls.
			_scratchPoints = new List<PointF>();
		}
		/// <summary>
		/// The current matrix is not pushed anywhere else, so calling this twice leaves identity in
		/// _savedTransform and loses the first matrix.
		/// </summary>
		internal void ResetTransform() { _savedTransform = _transform; _transform = Common.Matrix.Identity; }
		/// <summary>
		/// Takes a node from the free list, or allocates one if the list is empty, and links it
		/// above the current top. It then copies the transform, clip, viewport and font state into
		/// it. Current values are not changed, so later edits are undone by the matching PopState.
		/// _savedTransform and the accumulated bounds are not part of the snapshot.
		/// </summary>
		internal void PushState()
		{
			SavedState e = _freeStates;
			if (e != null) _freeStates = e.Next;
			else e = new SavedState();
			e.Next = _currentState; _currentState = e;
			e.Matrix = _transform;
			e.Clip = _clip;
			e.ViewportWidth = _viewportWidth;
			e.ViewportHeight = _viewportHeight;
			e.FontUnits = _svgUnits;
			e.FontSize = _svgFontSize;
		}
		/// <summary>
		/// Must follow a matching PushState: on an empty stack e is null and reading e.Next throws
		/// NullReferenceException. Bounds gathered since the push are kept, because only the
		/// drawing state is restored.
		/// </summary>
		internal void PopState()
		{
			SavedState e = _currentState;
			_currentState = e.Next;
			_transform = e.Matrix;
			_clip = e.Clip;
			_viewportWidth = e.ViewportWidth;
			_viewportHeight = e.ViewportHeight;
			_svgUnits = e.FontUnits;
			_svgFontSize = e.FontSize;
			// The popped node goes back on the free list so the next PushState reuses it without
			// allocating.
			e.Next = _freeStates; _freeStates = e;
		}

		/// <summary>
		/// The matrix replaces the current transform rather than being multiplied into it, so the
		/// caller must pass the fully combined matrix.
		/// </summary>
		public void ApplyTransform(Common.Matrix matrix)
		{
			_transform = matrix;
		}
		/// <summary>
		/// Only the viewport size read by X and Y changes; the transform used for geometry is
		/// untouched.
		/// </summary>
		public void Translate(float width, float height)
		{
			_viewportWidth = width;
			_viewportHeight = height;
		}
		/// <summary>
		/// Keyword steps and units whose integer value is at least 16 update only _svgUnits. Every
		/// other case sets a font size from length.a and resets the units to Number. For example,
		/// Medium followed by Larger gives Large with the font size unchanged.
		/// </summary>
		public void SetLength(SvgLength length)
		{
			var units = length.Units;
			bool done = false;
			switch (units)
			{
				// Moves the current keyword one step up. From XXLarge, or from any non-keyword
				// unit, done stays false and the numeric fallback below runs.
				case SvgLengthUnits.Larger:
					done = true;
					switch (_svgUnits)
					{
						case SvgLengthUnits.XXSmall: _svgUnits = SvgLengthUnits.XSmall; break;
						case SvgLengthUnits.XSmall: _svgUnits = SvgLengthUnits.Small; break;
						case SvgLengthUnits.Small: _svgUnits = SvgLengthUnits.Medium; break;
						case SvgLengthUnits.Medium: _svgUnits = SvgLengthUnits.Large; break;
						case SvgLengthUnits.Large: _svgUnits = SvgLengthUnits.XLarge; break;
						case SvgLengthUnits.XLarge: _svgUnits = SvgLengthUnits.XXLarge; break;
						default: done = false; break;
					}
					break;
				// Mirror of the Larger case one step down. XXSmall or a non-keyword unit falls
				// through to the numeric fallback.
				case SvgLengthUnits.Smaller:
					done = true;
					switch (_svgUnits)
					{
						case SvgLengthUnits.XXLarge: _svgUnits = SvgLengthUnits.XLarge; break;
						case SvgLengthUnits.XLarge: _svgUnits = SvgLengthUnits.Large; break;
						case SvgLengthUnits.Large: _svgUnits = SvgLengthUnits.Medium; break;
						case SvgLengthUnits.Medium: _svgUnits = SvgLengthUnits.Small; break;
						case SvgLengthUnits.Small: _svgUnits = SvgLengthUnits.XSmall; break;
						case SvgLengthUnits.XSmall: _svgUnits = SvgLengthUnits.XXSmall; break;
						default: done = false; break;
					}
					break;
				default:
					// Units at or above this integer value are stored as they are, leaving
					// _svgFontSize untouched.
					if ((int)units >= 16)
					{
						_svgUnits = units;
						done = true;
					}
					break;
			}
			// This calculator itself is passed to length.a as the context. Afterwards the font is
			// tracked as a plain number, so a later Larger or Smaller also lands here.
			if (!done)
			{
				_svgFontSize = length.a(this, SvgPaintType2.d);
				_svgUnits = SvgLengthUnits.Number;
			}
		}
		/// <summary>
		/// The four rectangle corners are mapped through the current transform in order, so a
		/// rotated or skewed transform produces a general quadrilateral. The new region points at
		/// the previous clip, so clips nest. The caller receives null; the earlier clip comes back
		/// only when PopState restores the saved _clip.
		/// </summary>
		public IDisposable PushClip(RectangleF clipRect)
		{
			var m = _transform;
			_clip = new ClipRegion2(_clip, new[]
			{
				m.Transform(clipRect.X, clipRect.Y),
				m.Transform(clipRect.X + clipRect.Width, clipRect.Y),
				m.Transform(clipRect.X + clipRect.Width, clipRect.Y + clipRect.Height),
				m.Transform(clipRect.X, clipRect.Y + clipRect.Height)
			});
			return null;
		}


		// (This method expects the clip region to be a 4-point convex polygon)
		internal void AddPath(GraphicsPath path)
		{
			// The path's bounds under the current transform are used only for the quick rejection
			// test against each clip's bounds.
			RectangleF aBounds = path.GetBounds(_transform.ToMatrix3x2());

			// Remains true only when the clip chain is empty; any clip in the chain sets it false
			// before the figure loop runs.
			bool addClip = true;

			// Returns before any figure is added if any clip in the chain is degenerate or its
			// bounds miss the path's bounds. Each clip can only shrink the figure, so nothing
			// could survive.
			for (var clip = _clip; clip != null; clip = clip.Parent)
			{
				if (clip.IsDegenerate || !clip.Bounds.IntersectsWith(aBounds))
					return;
				addClip = false;
			}

			foreach (var fig in path.Figures)
			{
				var points = fig.TransformedPoints;

				// With no clip, every figure's points feed straight into the bounds.
				if (addClip)
				{
					IncludePoints(points);
					continue;
				}

				// Walks from the most recently pushed clip back to the root, feeding each clip's
				// output into the next. A figure whose transformed extents fall wholly outside one
				// clip's bounds is dropped.
				for (var clip = _clip; clip != null; clip = clip.Parent)
				{
					RectangleF abounds = clip.Bounds;
					if (fig.TransformedMaxX < abounds.Left || fig.TransformedMaxY < abounds.Top ||
						fig.TransformedMinX > abounds.Right || fig.TransformedMinY > abounds.Bottom)
					{
						points = null; // doesn't intersect
						break;
					}
					// The shared scratch list is safe to reuse on each pass, because ClipPolygon
					// returns either its input array, the shared empty array or a fresh copy,
					// never the list itself.
					points = clip.ClipPolygon(_scratchPoints, points, fig.Closed);
				}

				// Clipping can return an empty array, which IncludePoints ignores, so a fully
				// clipped figure leaves the bounds unchanged.
				if (points != null)
				{
					IncludePoints(points);
				}
			}
		}
		/// <summary>
		/// Takes the min and max of the points, then widens the stored rectangle. For example,
		/// points (1,5) and (3,2) give l=1, t=2, r=3, b=5; merged with stored bounds 0,3,2,4 the
		/// result is 0,2,3,5.
		/// </summary>
		void IncludePoints(PointF[] cpoints)
		{
			int count = cpoints.Length;
			if (count == 0) return;
			PointF p = cpoints[0];
			float r, l, t, b;
			l = r = p.X;
			t = b = p.Y;
			for (int i = 1; i < count; i++)
			{
				p = cpoints[i];
				if (p.X < l) l = p.X;
				if (p.Y < t) t = p.Y;
				if (r < p.X) r = p.X;
				if (b < p.Y) b = p.Y;
			}
			// The first non-empty call copies the extents outright, so the initial zero fields
			// never pull the box toward the origin.
			if (!_hasBounds)
			{
				_left = l;
				_top = t;
				_right = r;
				_bottom = b;
				_hasBounds = true;
				return;
			}
			if (l < _left) _left = l;
			if (t < _top) _top = t;
			if (_right < r) _right = r;
			if (_bottom < b) _bottom = b;
		}
		/// <summary>
		/// One node type serves both the saved-state stack and the free list; Next links whichever
		/// list the node currently sits on.
		/// </summary>
		internal class SavedState
		{
			internal SavedState Next;
			internal Common.Matrix Matrix;
			internal ClipRegion2 Clip;
			internal float ViewportWidth;
			internal float ViewportHeight;
			internal SvgLengthUnits FontUnits;
			internal float FontSize;
		}

		/// <summary>
		/// A clip quadrilateral linked to its enclosing clip through Parent. It classifies points
		/// into an inside region (0) and four outside regions, and clips point sequences against
		/// its edges.
		/// </summary>
		internal class ClipRegion2
		{
			internal ClipRegion2(ClipRegion2 dnext, PointF[] dpoints)
			{
				_parent = dnext;
				// Any corner count other than four marks the region degenerate. The parent link is
				// still kept, but the coordinates stay zero.
				if (dpoints.Length != 4)
				{
					_empty = true;
					return;
				}
				PointF p = dpoints[0];
				float x0 = p.X, y0 = p.Y;
				p = dpoints[1];
				float x1 = p.X, y1 = p.Y;
				p = dpoints[2];
				float x2 = p.X, y2 = p.Y;
				p = dpoints[3];
				float x3 = p.X, y3 = p.Y;
				// If PixelOps.gg holds for the difference between corners 1 and 3, 0 and 1, or 0
				// and 3, the region is marked degenerate and AddPath rejects any path under it.
				if (PixelOps.gg(x1 - x3, y1 - y3) || PixelOps.gg(x0 - x1, y0 - y1) || PixelOps.gg(x0 - x3, y0 - y3))
				{
					_empty = true;
					return;
				}
				_x0 = x0;
				_y0 = y0;
				_x1 = x1;
				_y1 = y1;
				_x2 = x2;
				_y2 = y2;
				_x3 = x3;
				_y3 = y3;
				// The sign of PixelOps.gp over corners 0, 1 and 2 is stored once, and GetRegion
				// uses it to choose which comparison direction means outside.
				_ccw = PixelOps.gp(x0, y0, x1, y1, x2, y2) >= 0;
				// The bounds are the axis-aligned box around the four corners; corners (0,0),
				// (4,0), (4,2), (0,2) give the box (0,0,4,2).
				float l = Math.Min(Math.Min(x0, x1), Math.Min(x2, x3));
				float t = Math.Min(Math.Min(y0, y1), Math.Min(y2, y3));
				float r = Math.Max(Math.Max(x0, x1), Math.Max(x2, x3));
				float b = Math.Max(Math.Max(y0, y1), Math.Max(y2, y3));
				_bounds = new RectangleF(l, t, r - l, b - t);
			}
			internal ClipRegion2 Parent => _parent;
			internal RectangleF Bounds => _bounds;
			internal bool IsDegenerate => _empty;
			/// <summary>
			/// A shared zero-length result, so empty outputs allocate nothing.
			/// </summary>
			internal static readonly PointF[] EmptyPoints = new PointF[0];

			/// <summary>
			/// Walks the points while tracking the region of the previous point (cr) and the
			/// current point (r). Inside points are kept, and edge intersections are emitted where
			/// the path leaves or enters. Quad corners are inserted for the stretch spent outside.
			/// The points list is only scratch space, and the result is a new array only when
			/// something changed.
			/// </summary>
			internal PointF[] ClipPolygon(List<PointF> points, PointF[] spoints, bool closed)
			{
				int count = spoints.Length;
				// A lone point survives only if it lies inside; an empty input or a lone outside
				// point yields EmptyPoints.
				if (count < 2)
				{
					if (count != 0 && GetRegion(spoints[0]) == 0)
						return spoints; // single point
					return EmptyPoints; // empty path
				}
				// One counter per quad corner: counter 1 is corner 0, 2 is corner 1, 3 is corner 2
				// and 4 is corner 3. The sign records the direction the path went around that
				// corner while outside. The before counters collect turns made before any exit,
				// and the after counters collect turns since the last exit.
				int before1 = 0, before2 = 0, before3 = 0, before4 = 0;
				int after1 = 0, after2 = 0, after3 = 0, after4 = 0;
				float x0 = _x0, y0 = _y0, x1 = _x1, y1 = _y1, x2 = _x2, y2 = _y2, x3 = _x3, y3 = _y3;
				PointF pp = PointF.Empty;
				// Holds the edge (1 to 4) of the most recent exit from the quad, or -1 while the
				// path has not yet left it.
				int exitRegion = -1;
				int cr = -1;
				// For a closed figure the last point acts as the previous point, so the closing
				// segment is handled first. For an open one, cr of -1 makes the first point simply
				// seed the walk.
				if (closed)
				{
					pp = spoints[count - 1];
					cr = GetRegion(pp);
				}
				points.Clear();
				bool modified = false;
				bool hasNewPoints = false;
				for (int i = 0; i < spoints.Length; i++)
				{
					PointF cp = spoints[i];
					int r = GetRegion(cp);
					// No region change means no crossing, so the point is kept only if it is
					// inside.
					if (r == cr || cr < 0)
					{
						if (r == 0)
						{
							points.Add(cp);
						}
						pp = cp;
						cr = r;
						continue;
					}

					// Keeps the real current point and region, because the crossing branch may
					// swap cp for a point on a diagonal and finish the segment in two passes.
					PointF end = cp;
					int er = r;
					while (true)
					{
						float f;
						// Leaving the quad resets the after counters and records the exit point on
						// the edge facing region r. When f falls beyond either end of that edge,
						// the neighbouring edge is used instead and the corner just passed is
						// counted with its direction.
						if (cr == 0) // `pp` is inside the quad; `cp` is outside
						{
							after1 = after2 = after3 = after4 = 0;
							modified = true;
							switch (r)
							{
								case 1:
									// For example, a segment leaving into region 1 that meets edge
									// 0-1 beyond corner 0 (f < 0) exits through edge 3-0.
									// exitRegion becomes 4 and corner 0 is counted once forward.
									f = EdgeIntersection(pp, cp, x0, y0, x1, y1);
									if (f < 0)
									{
										f = EdgeIntersection(pp, cp, x3, y3, x0, y0);
										points.Add(new PointF((x0 - x3) * f + x3, (y0 - y3) * f + y3));
										exitRegion = 4;
										after1 = 1;
									}
									else if (f > 1)
									{
										f = EdgeIntersection(pp, cp, x1, y1, x2, y2);
										points.Add(new PointF((x2 - x1) * f + x1, (y2 - y1) * f + y1));
										exitRegion = 2;
										after2 = -1;
									}
									else
									{
										points.Add(new PointF((x1 - x0) * f + x0, (y1 - y0) * f + y0));
										exitRegion = 1;
									}
									break;
								case 2:
									f = EdgeIntersection(pp, cp, x1, y1, x2, y2);
									if (f < 0)
									{
										f = EdgeIntersection(pp, cp, x0, y0, x1, y1);
										points.Add(new PointF((x1 - x0) * f + x0, (y1 - y0) * f + y0));
										exitRegion = 1;
										after2 = 1;
									}
									else if (f > 1)
									{
										f = EdgeIntersection(pp, cp, x2, y2, x3, y3);
										points.Add(new PointF((x3 - x2) * f + x2, (y3 - y2) * f + y2));
										exitRegion = 3;
										after3 = -1;
									}
									else
									{
										points.Add(new PointF((x2 - x1) * f + x1, (y2 - y1) * f + y1));
										exitRegion = 2;
									}
									break;
								case 3:
									f = EdgeIntersection(pp, cp, x2, y2, x3, y3);
									if (f < 0)
									{
										f = EdgeIntersection(pp, cp, x1, y1, x2, y2);
										points.Add(new PointF((x2 - x1) * f + x1, (y2 - y1) * f + y1));
										exitRegion = 2;
										after3 = 1;
									}
									else if (f > 1)
									{
										f = EdgeIntersection(pp, cp, x3, y3, x0, y0);
										points.Add(new PointF((x0 - x3) * f + x3, (y0 - y3) * f + y3));
										exitRegion = 4;
										after4 = -1;
									}
									else
									{
										points.Add(new PointF((x3 - x2) * f + x2, (y3 - y2) * f + y2));
										exitRegion = 3;
									}
									break;
								case 4:
									f = EdgeIntersection(pp, cp, x3, y3, x0, y0);
									if (f < 0)
									{
										f = EdgeIntersection(pp, cp, x2, y2, x3, y3);
										points.Add(new PointF((x3 - x2) * f + x2, (y3 - y2) * f + y2));
										exitRegion = 3;
										after4 = 1;
									}
									else if (f > 1)
									{
										f = EdgeIntersection(pp, cp, x0, y0, x1, y1);
										points.Add(new PointF((x1 - x0) * f + x0, (y1 - y0) * f + y0));
										exitRegion = 1;
										after1 = -1;
									}
									else
									{
										points.Add(new PointF((x0 - x3) * f + x3, (y0 - y3) * f + y3));
										exitRegion = 4;
									}
									break;
							}
						}
						else if (r == 0) // `cp` is inside the quad; `pp` is outside
						{
							modified = true;
							switch (cr)
							{
								case 1:
									f = EdgeIntersection(pp, cp, x0, y0, x1, y1);
									if (f < 0)
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1 - 1, after2, after3, after4);
										}
										else
										{
											before1--;
										}
										f = EdgeIntersection(pp, cp, x3, y3, x0, y0);
										points.Add(new PointF((x0 - x3) * f + x3, (y0 - y3) * f + y3));
									}
									else if (f > 1)
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2 + 1, after3, after4);
										}
										else
										{
											before2++;
										}
										f = EdgeIntersection(pp, cp, x1, y1, x2, y2);
										points.Add(new PointF((x2 - x1) * f + x1, (y2 - y1) * f + y1));
									}
									else
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2, after3, after4);
										}
										points.Add(new PointF((x1 - x0) * f + x0, (y1 - y0) * f + y0));
									}
									break;
								case 2:
									f = EdgeIntersection(pp, cp, x1, y1, x2, y2);
									if (f < 0)
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2 - 1, after3, after4);
										}
										else
										{
											before2--;
										}
										f = EdgeIntersection(pp, cp, x0, y0, x1, y1);
										points.Add(new PointF((x1 - x0) * f + x0, (y1 - y0) * f + y0));
									}
									else if (f > 1)
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2, after3 + 1, after4);
										}
										else
										{
											before3++;
										}
										f = EdgeIntersection(pp, cp, x2, y2, x3, y3);
										points.Add(new PointF((x3 - x2) * f + x2, (y3 - y2) * f + y2));
									}
									else
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2, after3, after4);
										}
										points.Add(new PointF((x2 - x1) * f + x1, (y2 - y1) * f + y1));
									}
									break;
								case 3:
									f = EdgeIntersection(pp, cp, x2, y2, x3, y3);
									if (f < 0)
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2, after3 - 1, after4);
										}
										else
										{
											before3--;
										}
										f = EdgeIntersection(pp, cp, x1, y1, x2, y2);
										points.Add(new PointF((x2 - x1) * f + x1, (y2 - y1) * f + y1));
									}
									else if (f > 1)
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2, after3, after4 + 1);
										}
										else
										{
											before4++;
										}
										f = EdgeIntersection(pp, cp, x3, y3, x0, y0);
										points.Add(new PointF((x0 - x3) * f + x3, (y0 - y3) * f + y3));
									}
									else
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2, after3, after4);
										}
										points.Add(new PointF((x3 - x2) * f + x2, (y3 - y2) * f + y2));
									}
									break;
								case 4:
									f = EdgeIntersection(pp, cp, x3, y3, x0, y0);
									if (f < 0)
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2, after3, after4 - 1);
										}
										else
										{
											before4--;
										}
										f = EdgeIntersection(pp, cp, x2, y2, x3, y3);
										points.Add(new PointF((x3 - x2) * f + x2, (y3 - y2) * f + y2));
									}
									else if (f > 1)
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1 + 1, after2, after3, after4);
										}
										else
										{
											before1++;
										}
										f = EdgeIntersection(pp, cp, x0, y0, x1, y1);
										points.Add(new PointF((x1 - x0) * f + x0, (y1 - y0) * f + y0));
									}
									else
									{
										if (exitRegion >= 0)
										{
											AddCorners(points, exitRegion, after1, after2, after3, after4);
										}
										points.Add(new PointF((x0 - x3) * f + x3, (y0 - y3) * f + y3));
									}
									break;
							}
							// The inside point follows its entry intersection, so the output keeps
							// the path's order.
							points.Add(cp);
						}
						else
						{
							// crossing the quad
							float g;
							// Both points are outside but in different regions. Between adjacent
							// regions the segment is tested against a diagonal. When f > 0, a
							// diagonal point is substituted and marked inside, so the loop handles
							// the first half as an entry and then, through hasNewPoints, the rest
							// as an exit. Otherwise only the corner passed is counted.
							switch (cr)
							{
								case 1:
									switch (r)
									{
										case 4:
											f = EdgeIntersection(pp, cp, x0, y0, x2, y2);
											if (f > 0)
											{
												cp = new PointF((x2 - x0) * f + x0, (y2 - y0) * f + y0);
												hasNewPoints = true;
												r = 0;
												continue;
											}
											if (exitRegion >= 0) after1--;
											else before1--;
											break;
										case 2:
											f = EdgeIntersection(pp, cp, x1, y1, x3, y3);
											if (f > 0)
											{
												cp = new PointF((x3 - x1) * f + x1, (y3 - y1) * f + y1);
												hasNewPoints = true;
												r = 0;
												continue;
											}
											if (exitRegion >= 0) after2++;
											else before2++;
											break;
										// Opposite regions are tested against both diagonals. Both
										// parameters at most 0, or both at least 1, mean the
										// segment passed two corners on one side. Otherwise the
										// crossing point on each diagonal hit strictly inside its
										// span becomes the substitute point.
										case 3:
											f = EdgeIntersection(pp, cp, x0, y0, x2, y2);
											g = EdgeIntersection(pp, cp, x3, y3, x1, y1);
											if (f <= 0 && g <= 0)
											{
												if (exitRegion >= 0) { after1--; after4--; }
												else { before1--; before4--; }
											}
											else if (f >= 1 && g >= 1)
											{
												if (exitRegion >= 0) { after2++; after3++; }
												else { before2++; before3++; }
											}
											else
											{
												if (f > 0 && f < 1)
												{
													cp = new PointF((x2 - x0) * f + x0, (y2 - y0) * f + y0);
													hasNewPoints = true;
												}
												if (g > 0 && g < 1)
												{
													if (hasNewPoints)
													{
														// When both diagonals are hit inside their spans,
														// the two crossing points are averaged into one
														// substitute point.
														cp = new PointF(((x1 - x3) * g + x3 + cp.X) * 0.5f, ((y1 - y3) * g + y3 + cp.Y) * 0.5f);
													}
													else
													{
														cp = new PointF((x1 - x3) * g + x3, (y1 - y3) * g + y3);
														hasNewPoints = true;
													}
												}
												r = 0;
												continue;
											}
											break;
									}
									break;
								case 2:
									switch (r)
									{
										case 1:
											f = EdgeIntersection(pp, cp, x1, y1, x3, y3);
											if (f > 0)
											{
												cp = new PointF((x3 - x1) * f + x1, (y3 - y1) * f + y1);
												hasNewPoints = true;
												r = 0;
												continue;
											}
											if (exitRegion >= 0) after2--;
											else before2--;
											break;
										case 3:
											f = EdgeIntersection(pp, cp, x2, y2, x0, y0);
											if (f > 0)
											{
												cp = new PointF((x0 - x2) * f + x2, (y0 - y2) * f + y2);
												hasNewPoints = true;
												r = 0;
												continue;
											}
											if (exitRegion >= 0) after3++;
											else before3++;
											break;
										case 4:
											f = EdgeIntersection(pp, cp, x1, y1, x3, y3);
											g = EdgeIntersection(pp, cp, x0, y0, x2, y2);
											if (f <= 0 && g <= 0)
											{
												if (exitRegion >= 0) { after2--; after1--; }
												else { before2--; before1--; }
											}
											else if (f >= 1 && g >= 1)
											{
												if (exitRegion >= 0) { after3++; after4++; }
												else { before3++; before4++; }
											}
											else
											{
												if (f > 0 && f < 1)
												{
													cp = new PointF((x3 - x1) * f + x1, (y3 - y1) * f + y1);
													hasNewPoints = true;
												}
												if (g > 0 && g < 1)
												{
													if (hasNewPoints)
													{
														cp = new PointF(((x2 - x0) * g + x0 + cp.X) * 0.5f, ((y2 - y0) * g + y0 + cp.Y) * 0.5f);
													}
													else
													{
														cp = new PointF((x2 - x0) * g + x0, (y2 - y0) * g + y0);
														hasNewPoints = true;
													}
												}
												r = 0;
												continue;
											}
											break;
									}
									break;
								case 3:
									switch (r)
									{
										case 2:
											f = EdgeIntersection(pp, cp, x2, y2, x0, y0);
											if (f > 0)
											{
												cp = new PointF((x0 - x2) * f + x2, (y0 - y2) * f + y2);
												hasNewPoints = true;
												r = 0;
												continue;
											}
											if (exitRegion >= 0) after3--;
											else before3--;
											break;
										case 4:
											f = EdgeIntersection(pp, cp, x3, y3, x1, y1);
											if (f > 0)
											{
												cp = new PointF((x1 - x3) * f + x3, (y1 - y3) * f + y3);
												hasNewPoints = true;
												r = 0;
												continue;
											}
											if (exitRegion >= 0) after4++;
											else before4++;
											break;
										case 1:
											f = EdgeIntersection(pp, cp, x2, y2, x0, y0);
											g = EdgeIntersection(pp, cp, x1, y1, x3, y3);
											if (f <= 0 && g <= 0)
											{
												if (exitRegion >= 0) { after3--; after2--; }
												else { before3--; before2--; }
											}
											else if (f >= 1 && g >= 1)
											{
												if (exitRegion >= 0) { after4++; after1++; }
												else { before4++; before1++; }
											}
											else
											{
												if (f > 0 && f < 1)
												{
													cp = new PointF((x0 - x2) * f + x2, (y0 - y2) * f + y2);
													hasNewPoints = true;
												}
												if (g > 0 && g < 1)
												{
													if (hasNewPoints)
													{
														cp = new PointF(((x3 - x1) * g + x1 + cp.X) * 0.5f, ((y3 - y1) * g + y1 + cp.Y) * 0.5f);
													}
													else
													{
														cp = new PointF((x3 - x1) * g + x1, (y3 - y1) * g + y1);
														hasNewPoints = true;
													}
												}
												r = 0;
												continue;
											}
											break;
									}
									break;
								case 4:
									switch (r)
									{
										case 3:
											f = EdgeIntersection(pp, cp, x3, y3, x1, y1);
											if (f > 0)
											{
												cp = new PointF((x1 - x3) * f + x3, (y1 - y3) * f + y3);
												hasNewPoints = true;
												r = 0;
												continue;
											}
											if (exitRegion >= 0) after4--;
											else before4--;
											break;
										case 1:
											f = EdgeIntersection(pp, cp, x0, y0, x2, y2);
											if (f > 0)
											{
												cp = new PointF((x2 - x0) * f + x0, (y2 - y0) * f + y0);
												hasNewPoints = true;
												r = 0;
												continue;
											}
											if (exitRegion >= 0) after1++;
											else before1++;
											break;
										case 2:
											f = EdgeIntersection(pp, cp, x3, y3, x1, y1);
											g = EdgeIntersection(pp, cp, x2, y2, x0, y0);
											if (f <= 0 && g <= 0)
											{
												if (exitRegion >= 0) { after4--; after3--; }
												else { before4--; before3--; }
											}
											else if (f >= 1 && g >= 1)
											{
												if (exitRegion >= 0) { after1++; after2++; }
												else { before1++; before2++; }
											}
											else
											{
												if (f > 0 && f < 1)
												{
													cp = new PointF((x1 - x3) * f + x3, (y1 - y3) * f + y3);
													hasNewPoints = true;
												}
												if (g > 0 && g < 1)
												{
													if (hasNewPoints)
													{
														cp = new PointF(((x0 - x2) * g + x2 + cp.X) * 0.5f, ((y0 - y2) * g + y2 + cp.Y) * 0.5f);
													}
													else
													{
														cp = new PointF((x0 - x2) * g + x2, (y0 - y2) * g + y2);
														hasNewPoints = true;
													}
												}
												r = 0;
												continue;
											}
											break;
									}
									break;
							}
						}

						// The processed point becomes the previous one for the next segment or the
						// next half of this one.
						pp = cp;
						cr = r;
						// After a diagonal point was inserted, the loop runs once more from that
						// point to the saved real endpoint and region.
						if (!hasNewPoints) break;
						hasNewPoints = false;
						cp = end;
						r = er;
					}
				}

				// The walk ended outside, so the turns made before the first exit join those made
				// after the last exit.
				if (cr != 0)
				{
					after1 += before1;
					after2 += before2;
					after3 += before3;
					after4 += before4;
					if (exitRegion < 0)
					{
						modified = true;
						// The path never left the quad from inside but turned at all four corners,
						// so it wound around the quad; the whole quad is output.
						if (before1 != 0 && before2 != 0 && before3 != 0 && before4 != 0)
						{
							points.Add(new PointF(x0, y0));
							points.Add(new PointF(x1, y1));
							points.Add(new PointF(x2, y2));
							points.Add(new PointF(x3, y3));
						}
					}
					else if (closed)
					{
						// A closed figure that ended outside gets the corners from its last exit
						// back around to where it started.
						AddCorners(points, exitRegion, after1, after2, after3, after4);
					}
				}

				// With no crossing and no outside stretch, the input array itself is returned, so
				// a fully inside figure costs no copy.
				if (modified)
				{
					spoints = points.ToArray();
				}
				// Cleared so the shared list holds no points between calls.
				points.Clear();
				return spoints;
			}

			/// <summary>
			/// Returns the parameter along the edge from (dx0,dy0) to (dx1,dy1) where the line
			/// through dp0 and dp1 crosses it: 0 is the edge start and 1 its end. For the line
			/// through (0,-1) and (0,1) against the edge (-1,0) to (3,0): numerator 2, denominator
			/// 8, f = 0.25, giving point (0,0). Parallel lines give a zero denominator, so the
			/// result follows float division by zero.
			/// </summary>
			static float EdgeIntersection(PointF dp0, PointF dp1, float dx0, float dy0, float dx1, float dy1)
			{
				float x1 = dp1.X - dp0.X, y1 = dp1.Y - dp0.Y;
				return ((dy0 - dp0.Y) * x1 - (dx0 - dp0.X) * y1) /
					   ((dx1 - dx0) * y1 - (dy1 - dy0) * x1);
			}
			/// <summary>
			/// Returns 0 for inside, or 1 to 4 for the outside zones facing edges 0-1, 1-2, 2-3 and
			/// 3-0. At most one of each opposite edge pair is flagged. A point flagged against two
			/// edges is assigned to one of them by a further PixelOps.gp test against a diagonal.
			/// </summary>
			int GetRegion(PointF cdp)
			{
				float px = cdp.X, py = cdp.Y;
				int region = 0;
				bool outside01 = false;
				bool outside23 = false;
				bool outside30 = false;
				bool outside12 = false;

				// The comparison direction follows _ccw: here a negative PixelOps.gp result counts
				// as outside an edge.
				if (_ccw)
				{
					if (PixelOps.gp(_x0, _y0, _x1, _y1, px, py) < 0)
						outside01 = true;
					else if (PixelOps.gp(_x2, _y2, _x3, _y3, px, py) < 0)
						outside23 = true;

					if (PixelOps.gp(_x1, _y1, _x2, _y2, px, py) < 0)
						outside12 = true;
					else if (PixelOps.gp(_x3, _y3, _x0, _y0, px, py) < 0)
						outside30 = true;

					// A point beyond two adjacent edges sits in a corner zone; the diagonal test
					// decides which edge's region it joins.
					if (outside01)
					{
						if (outside30)
							region = PixelOps.gp(_x0, _y0, _x2, _y2, px, py) < 0 ? 1 : 4;
						else if (outside12)
							region = PixelOps.gp(_x3, _y3, _x1, _y1, px, py) < 0 ? 1 : 2;
						else
							region = 1;
					}
					else if (outside23)
					{
						if (outside30)
							region = PixelOps.gp(_x3, _y3, _x1, _y1, px, py) < 0 ? 4 : 3;
						else if (outside12)
							region = PixelOps.gp(_x0, _y0, _x2, _y2, px, py) < 0 ? 2 : 3;
						else
							region = 3;
					}
					else if (outside30)
					{
						region = 4;
					}
					else if (outside12)
					{
						region = 2;
					}
				}
				else
				{
					// Opposite orientation, so a non-negative PixelOps.gp result counts as
					// outside.
					if (PixelOps.gp(_x0, _y0, _x1, _y1, px, py) >= 0)
						outside01 = true;
					else if (PixelOps.gp(_x2, _y2, _x3, _y3, px, py) >= 0)
						outside23 = true;

					if (PixelOps.gp(_x1, _y1, _x2, _y2, px, py) >= 0)
						outside12 = true;
					else if (PixelOps.gp(_x3, _y3, _x0, _y0, px, py) >= 0)
						outside30 = true;

					if (outside01)
					{
						if (outside30)
							region = PixelOps.gp(_x0, _y0, _x2, _y2, px, py) >= 0 ? 1 : 4;
						else if (outside12)
							region = PixelOps.gp(_x3, _y3, _x1, _y1, px, py) >= 0 ? 1 : 2;
						else
							region = 1;
					}
					else if (outside23)
					{
						if (outside30)
							region = PixelOps.gp(_x3, _y3, _x1, _y1, px, py) >= 0 ? 4 : 3;
						else if (outside12)
							region = PixelOps.gp(_x0, _y0, _x2, _y2, px, py) >= 0 ? 2 : 3;
						else
							region = 3;
					}
					else if (outside30)
					{
						region = 4;
					}
					else if (outside12)
					{
						region = 2;
					}
				}
				return region;
			}
			/// <summary>
			/// Starting from exit edge dr, it emits corners in forward order while each successive
			/// counter is positive, or backward while negative, stopping at the first counter
			/// without the needed sign. The first corner is repeated when its count passes one,
			/// which happens when the path wrapped fully around the quad.
			/// </summary>
			void AddCorners(List<PointF> points, int dr, int dc, int dwc, int dsc, int dec)
			{
				switch (dr)
				{
					// For example, exit edge 1 with counter dwc = 1 and dsc = 1, and the rest 0,
					// emits corner 1 then corner 2.
					case 1:
						if (dwc > 0)
						{
							points.Add(new PointF(_x1, _y1));
							if (dsc > 0)
							{
								points.Add(new PointF(_x2, _y2));
								if (dec > 0)
								{
									points.Add(new PointF(_x3, _y3));
									if (dc > 0)
									{
										points.Add(new PointF(_x0, _y0));
										if (dwc > 1)
										{
											points.Add(new PointF(_x1, _y1));
										}
									}
								}
							}
						}
						else if (dc < 0)
						{
							points.Add(new PointF(_x0, _y0));
							if (dec < 0)
							{
								points.Add(new PointF(_x3, _y3));
								if (dsc < 0)
								{
									points.Add(new PointF(_x2, _y2));
									if (dwc < 0)
									{
										points.Add(new PointF(_x1, _y1));
										if (dc < -1)
										{
											points.Add(new PointF(_x0, _y0));
										}
									}
								}
							}
						}
						break;
					case 2:
						if (dsc > 0)
						{
							points.Add(new PointF(_x2, _y2));
							if (dec > 0)
							{
								points.Add(new PointF(_x3, _y3));
								if (dc > 0)
								{
									points.Add(new PointF(_x0, _y0));
									if (dwc > 0)
									{
										points.Add(new PointF(_x1, _y1));
										if (dsc > 1)
										{
											points.Add(new PointF(_x2, _y2));
										}
									}
								}
							}
						}
						else if (dwc < 0)
						{
							points.Add(new PointF(_x1, _y1));
							if (dc < 0)
							{
								points.Add(new PointF(_x0, _y0));
								if (dec < 0)
								{
									points.Add(new PointF(_x3, _y3));
									if (dsc < 0)
									{
										points.Add(new PointF(_x2, _y2));
										if (dwc < -1)
										{
											points.Add(new PointF(_x1, _y1));
										}
									}
								}
							}
						}
						break;
					case 3:
						if (dec > 0)
						{
							points.Add(new PointF(_x3, _y3));
							if (dc > 0)
							{
								points.Add(new PointF(_x0, _y0));
								if (dwc > 0)
								{
									points.Add(new PointF(_x1, _y1));
									if (dsc > 0)
									{
										points.Add(new PointF(_x2, _y2));
										if (dec > 1)
										{
											points.Add(new PointF(_x3, _y3));
										}
									}
								}
							}
						}
						else if (dsc < 0)
						{
							points.Add(new PointF(_x2, _y2));
							if (dwc < 0)
							{
								points.Add(new PointF(_x1, _y1));
								if (dc < 0)
								{
									points.Add(new PointF(_x0, _y0));
									if (dec < 0)
									{
										points.Add(new PointF(_x3, _y3));
										if (dsc < -1)
										{
											points.Add(new PointF(_x2, _y2));
										}
									}
								}
							}
						}
						break;
					case 4:
						if (dc > 0)
						{
							points.Add(new PointF(_x0, _y0));
							if (dwc > 0)
							{
								points.Add(new PointF(_x1, _y1));
								if (dsc > 0)
								{
									points.Add(new PointF(_x2, _y2));
									if (dec > 0)
									{
										points.Add(new PointF(_x3, _y3));
										if (dc > 1)
										{
											points.Add(new PointF(_x0, _y0));
										}
									}
								}
							}
						}
						else if (dec < 0)
						{
							points.Add(new PointF(_x3, _y3));
							if (dsc < 0)
							{
								points.Add(new PointF(_x2, _y2));
								if (dwc < 0)
								{
									points.Add(new PointF(_x1, _y1));
									if (dc < 0)
									{
										points.Add(new PointF(_x0, _y0));
										if (dec < -1)
										{
											points.Add(new PointF(_x3, _y3));
										}
									}
								}
							}
						}
						break;
				}
			}

			/// <summary>
			/// The enclosing clip, or null for the outermost region; AddPath follows these links
			/// through the whole chain.
			/// </summary>
			readonly ClipRegion2 _parent;

			/// <summary>
			/// Axis-aligned box around the corners, used by AddPath for quick rejection.
			/// </summary>
			readonly RectangleF _bounds;

			/// <summary>
			/// Corner coordinates in transformed space, in the order PushClip supplied them; they
			/// stay zero for a degenerate region.
			/// </summary>
			readonly float _x0;
			readonly float _y0;
			readonly float _x1;
			readonly float _y1;
			readonly float _x2;
			readonly float _y2;
			readonly float _x3;
			readonly float _y3;
			/// <summary>
			/// Set when the region is degenerate; AddPath then discards any path drawn under it.
			/// </summary>
			readonly bool _empty;
			/// <summary>
			/// Selects the sign convention GetRegion uses for outside.
			/// </summary>
			readonly bool _ccw;
		}


		/// <summary>
		/// Top of the saved-state stack; null when nothing has been pushed.
		/// </summary>
		SavedState _currentState;
		/// <summary>
		/// Popped nodes waiting for reuse by PushState.
		/// </summary>
		SavedState _freeStates;
		Common.Matrix _transform;
		Common.Matrix _savedTransform;
		/// <summary>
		/// Head of the clip chain, most recent clip first; null means no clipping.
		/// </summary>
		ClipRegion2 _clip;
		float _viewportWidth;
		float _viewportHeight;
		SvgLengthUnits _svgUnits;
		float _svgFontSize;
		SvgGeometryElement _element;
		GraphicsPath _path;
		Common.Matrix _pathTransformMatrix;
		readonly string[] _classNames;
		/// <summary>
		/// The four edges below are meaningful only once _hasBounds is true; they only ever widen.
		/// </summary>
		float _left;
		float _top;
		float _right;
		float _bottom;
		/// <summary>
		/// Shared by every ClipPolygon call made from AddPath.
		/// </summary>
		readonly List<PointF> _scratchPoints;
		readonly SvgBoundingBoxType _boundingBoxType;
		readonly bool _includeStroke;
		bool _hasBounds;
	}
}
