/*
 * Queues axis-aligned grid line segments between SetGraphics or SetRenderTarget and EndDraw, then
 * draws the whole batch at once through a System.Drawing Graphics or a GdiGraphics target, chosen
 * by useGraphics. EndDraw calls DrawLines, which has AnalyzeLines sort the segments, trim or
 * extend each end where it meets lines of the other direction, and split them into single-stroke
 * lines and LineKind.c lines drawn as two parallel strokes. While the single-stroke lines draw,
 * the pixels along each LineKind.c line are excluded from the clip, so single-stroke lines don't
 * paint between the two strokes. EndDraw then drops both target references and empties the queue,
 * so every batch needs a new Set call first.
 */
using System;
using System.Drawing;
using GrapeCity.Framework.Drawing.Gdi;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
internal class LineBatchRenderer {
	private Graphics graphics;
	private GdiGraphics renderTarget;
	/// <summary>
	/// Picks the drawing path in DrawLines and which of graphics or renderTarget the Set methods
	/// fill; EndDraw checks only the one for the active path.
	/// </summary>
	private bool useGraphics;
	/// <summary>
	/// True only after SetGraphics built renderTarget itself; DrawLines then disposes that target
	/// after drawing, while a target handed to SetRenderTarget is left to its caller.
	/// </summary>
	private bool ownsRenderTarget;
	public void SetGraphics(Graphics graphics) {
		// A target still held means EndDraw hasn't run since the last Set call, so a second Set
		// throws instead of replacing it.
		if (this.graphics != null || this.renderTarget != null) {
			// BeginDraw 메서드와 EndDraw 메서드가 번갈아 호출되야 합니다.
			throw new System.ArgumentException("The BeginDraw and EndDraw method must be invoked alternately.");
		}
		this.graphics = graphics;
		if (!this.useGraphics) {
			this.renderTarget = GdiGraphics.FromGraphics(this.graphics);
			// 이 그래픽은 이 메서드의 내부에서 dc을 만들기 때문에 Dispose 메서드 호출 시에 dc을 Dispose해야 한다.
			this.ownsRenderTarget = true;
		}
	}
	public void SetRenderTarget(GdiGraphics target) {
		if (this.graphics != null || this.renderTarget != null)
			throw new System.ArgumentException("The BeginDraw and EndDraw method must be invoked alternately.");
		// The caller keeps ownership of target, so ownsRenderTarget is false and it is not
		// disposed after drawing; in Graphics mode a Graphics is also taken from it through
		// GdiGraphics.ToGraphics.
		this.renderTarget = target;
		this.ownsRenderTarget = false;
		if (this.useGraphics)
			this.graphics = GdiGraphics.ToGraphics(this.renderTarget);
	}
	/// <summary>
	/// Segments are only queued here; nothing is drawn until EndDraw, and a segment added twice is
	/// queued and processed twice.
	/// </summary>
	public void AddSegment(GridLine line) {
		this.Enqueue(line);
	}
	public void AddLine(Point start, Point end, LineKind kind, LineDashStyle dashStyle, Color color) {
		this.AddSegment(new GridLine(start, end, kind, dashStyle, color));
	}
	public void AddLineAt(int x1, int y1, int x2, int y2, LineKind kind, LineDashStyle dashStyle, Color color) {
		this.AddSegment(new GridLine(new Point(x1, y1), new Point(x2, y2), kind, dashStyle, color));
	}
	public void AddTransposedSegment(GridLine line) {
		this.Enqueue(GridLine.a(line));
	}
	public void AddTransposedLine(Point start, Point end, LineKind kind, LineDashStyle dashStyle, Color color) {
		this.AddTransposedSegment(new GridLine(start, end, kind, dashStyle, color));
	}
	/// <summary>
	/// Builds a horizontal segment from (start, position) to (end, position) and queues it through
	/// AddSegment.
	/// </summary>
	public void AddTransposedLineAt(int position, int start, int end, LineKind kind, LineDashStyle dashStyle, Color color) {
		this.AddSegment(new GridLine(new Point(start, position), new Point(end, position), kind, dashStyle, color));
	}
	public void AddReflectedSegment(GridLine line) {
		this.Enqueue(GridLine.b(line));
	}
	public void AddReflectedLine(Point start, Point end, LineKind kind, LineDashStyle dashStyle, Color color) {
		this.AddReflectedSegment(new GridLine(start, end, kind, dashStyle, color));
	}
	public void AddReflectedLineAt(int position, int start, int end, LineKind kind, LineDashStyle dashStyle, Color color) {
		// Builds a vertical segment from (position, start) to (position, end) and passes it
		// through AddReflectedSegment.
		this.AddReflectedSegment(new GridLine(new Point(position, start), new Point(position, end), kind, dashStyle, color));
	}
	public void EndDraw() {
		// Only the target of the active path has to be set: graphics when useGraphics is true,
		// renderTarget otherwise.
		if (this.graphics == null && this.useGraphics || this.renderTarget == null && !this.useGraphics) {
			// BeginDraw 메서드와 EndDraw 메서드가 번갈아 호출되야 합니다.
			throw new System.ArgumentException("The BeginDraw and EndDraw method must be invoked alternately.");
		}
		this.DrawLines();
		// Clearing both references is what lets the next SetGraphics or SetRenderTarget pass its
		// guard; a GDI target created by SetGraphics has already been disposed inside DrawLines.
		this.graphics = null;
		this.renderTarget = null;
		if ((this.lines.Count > 1000)) {
			// 그리려던 선이 너무 많아 비효율적인 경우 이전 List를 Dispose하고 새로운 List를 만듭니다.
			this.lines = new System.Collections.Generic.List<GridLine>();
		} else {
			this.lines.Clear();
		}
	}
	private void Enqueue(GridLine line) {
		this.lines.Add(line);
	}
	private void DrawLines() {
		System.Collections.Generic.List<GridLine> commonLines = null;
		System.Collections.Generic.List<GridLine> doubleLines = null;
		Region doubleLineRegion = null;
		// AnalyzeLines always returns a region, empty when there are no LineKind.c lines, so the
		// clip calls below never receive null.
		AnalyzeLines(this.lines, out commonLines, out doubleLines, out doubleLineRegion);
		if (this.useGraphics) {
			// The caller's clip is saved and put back afterwards; excluding doubleLineRegion keeps
			// single-stroke lines out of the one-pixel row or column between each pair of double
			// strokes, which lie one pixel to either side of it.
			Region oldClip = this.graphics.Clip;
			this.graphics.SetClip(doubleLineRegion, CombineMode.Exclude);
			DrawCommonLines(this.graphics, commonLines);
			// Anti-aliasing is switched on only for the double strokes and the caller's mode is
			// put back, so the Graphics leaves this method with its own settings.
			System.Drawing.Drawing2D.SmoothingMode oldSmoothingMode = this.graphics.SmoothingMode;
			this.graphics.SmoothingMode = SmoothingMode.HighQuality;
			DrawDoubleLines(this.graphics, doubleLines);
			this.graphics.SmoothingMode = oldSmoothingMode;
			this.graphics.Clip = oldClip;
		} else {
			// The old clip is fetched as a GdiRegion and disposed by the using block once it has
			// been restored.
			using (GdiRegion oldClip = this.renderTarget.GetClip()) {
				GdiRegion excludedRegion = GdiRegion.FromRegion(doubleLineRegion);
				// The System.Drawing region is converted and shifted by the negated Surface.k
				// point before being excluded from the GDI clip.
				Point origin = this.renderTarget.Surface.k;
				excludedRegion.Translate(-origin.X, -origin.Y);
				this.renderTarget.ApplyClipRegion(excludedRegion, CombineMode.Exclude);
				DrawCommonLines(this.renderTarget, commonLines);
				DrawDoubleLines(this.renderTarget, doubleLines);
				// The clip is restored before an owned target is disposed, so the restore still
				// runs on a live target.
				this.renderTarget.SetClipRegion(oldClip);
				if (this.ownsRenderTarget)
					this.renderTarget.Dispose();
				excludedRegion.Dispose();
			}

		}
		// The region from AnalyzeLines is disposed on both paths.
		doubleLineRegion.Dispose();
	}

	/// <summary>
	/// Normalizes and splits the queue: lines of kind LineKind.a are dropped, each horizontal
	/// segment gets its smaller X in i and each vertical its smaller Y, and a segment that is
	/// neither horizontal nor vertical is left out. Horizontals are sorted by row and verticals by
	/// column, with LineKind.c first within a row or column, before the horizontal pass and then
	/// the vertical pass adjust the ends. For example (10,5)-(2,5) becomes (2,5)-(10,5).
	/// </summary>
	private static void AnalyzeLines(System.Collections.Generic.List<GridLine> lines, out System.Collections.Generic.List<GridLine> commonLines, out System.Collections.Generic.List<GridLine> doubleLines, out Region doubleLineRegion) {
		commonLines = new System.Collections.Generic.List<GridLine>();
		doubleLines = new System.Collections.Generic.List<GridLine>();
		doubleLineRegion = new Region(Rectangle.Empty);
		System.Collections.Generic.List<GridLine> horizontalLines = new System.Collections.Generic.List<GridLine>();
		System.Collections.Generic.List<GridLine> verticalLines = new System.Collections.Generic.List<GridLine>();
		for (int index = 0; index < lines.Count; index++) {
			GridLine line = lines[index];
			if ((line.k != LineKind.a)) {
				if (line.i.Y == line.j.Y) {
					if (line.i.X > line.j.X) {
						Point swap = line.i;
						line.i = line.j;
						line.j = swap;
					}
					horizontalLines.Add(line);
				} else if (line.i.X == line.j.X) {
					if (line.i.Y > line.j.Y) {
						Point swap = line.i;
						line.i = line.j;
						line.j = swap;
					}
					verticalLines.Add(line);
				}
			}
		}
		horizontalLines.Sort(new HorizontalOrderComparer());
		verticalLines.Sort(new VerticalOrderComparer());
		AnalyzeHorizontalLines(horizontalLines, verticalLines, ref commonLines, ref doubleLines, ref doubleLineRegion);
		AnalyzeVerticalLines(horizontalLines, verticalLines, ref commonLines, ref doubleLines, ref doubleLineRegion);
		commonLines.Sort(new LineOrderComparer());
		doubleLines.Sort(new LineOrderComparer());
	}
	/*horizontalLines 는 가로선, verticalLines 는 세로선 리스트이다*/
	private static void AnalyzeHorizontalLines(System.Collections.Generic.List<GridLine> horizontalLines, System.Collections.Generic.List<GridLine> verticalLines, ref System.Collections.Generic.List<GridLine> commonLines, ref System.Collections.Generic.List<GridLine> doubleLines, ref Region doubleLineRegion) {
		{
			Point point;
			// For each horizontal, the verticals are scanned in column order and each contact
			// found by ClassifyIntersection moves the start i (kinds d, g, h) or the end j (kinds
			// f, i, j); crossings and other kinds change nothing. A shift of the start is also
			// added to n. The vertical's o sets the step: the start moves right by (o - 1) / 2 + 1
			// and the end left by o / 2 + 1, so o = 1 gives 1 and 1, o = 3 gives 2 and 2, o = 2
			// gives 1 and 2.
			for (int horizontalIndex = 0; horizontalIndex < horizontalLines.Count; horizontalIndex++) {
				GridLine horizontal = horizontalLines[horizontalIndex];
				for (int verticalIndex = 0; verticalIndex < verticalLines.Count; verticalIndex++) {
					GridLine vertical = verticalLines[verticalIndex];
					IntersectionKind kind;
					Point intersection;
					kind = ClassifyIntersection(horizontal, vertical, out intersection);
					switch (kind) {
						case IntersectionKind.d:
							// A left end resting on the side of a vertical is pulled clear of it,
							// except where both lines are LineKind.c.
							if (vertical.k != LineKind.c || horizontal.k != LineKind.c) {
								point = horizontal.i;
								if (vertical.o != 0) {
									point.Offset((vertical.o - 1) / 2 + 1, 0);
									horizontal.n += (vertical.o - 1) / 2 + 1;
								}
								horizontal.i = point;
							}
							break;
						case IntersectionKind.g:
						case IntersectionKind.h:
							// A double horizontal meeting a double vertical at its start corner
							// keeps its start and records the corner in g for DrawDoubleLines;
							// against a single vertical it is shifted only while g is still 0, so
							// a corner already taken from a double vertical sorted earlier at the
							// same column isn't moved again.
							if (horizontal.k == LineKind.c) {
								if (vertical.k == LineKind.c) {
									horizontal.g = kind;
								} else if (horizontal.g == 0) {
									point = horizontal.i;
									if (vertical.o != 0) {
										point.Offset((vertical.o - 1) / 2 + 1, 0);
										horizontal.n += (vertical.o - 1) / 2 + 1;
									}
									horizontal.i = point;
								}
							} else {
								// A single horizontal starting at a double vertical's corner is
								// stretched one pixel left, so it reaches that vertical's left
								// stroke at x - 1.
								point = horizontal.i;
								if (vertical.k == LineKind.c) {
									point.Offset(-1, 0);
									horizontal.n += -1;
								} else {
									if (vertical.o != 0) {
										point.Offset((vertical.o - 1) / 2 + 1, 0);
										horizontal.n += (vertical.o - 1) / 2 + 1;
									}
								}
								horizontal.i = point;
							}
							// Against a LineKind.e vertical, g records the corner only for an e
							// horizontal at an h corner or an f horizontal at a g corner;
							// DrawCommonLines reads g to place its white line.
							if (vertical.k == LineKind.e) {
								if (((horizontal.k == LineKind.e) && (kind == IntersectionKind.h)) || ((horizontal.k == LineKind.f) && (kind == IntersectionKind.g))) {
									horizontal.g = kind;
								}
							}
							break;
						case IntersectionKind.f:
							if (vertical.k != LineKind.c || horizontal.k != LineKind.c) {
								// The right end is pulled back left by o / 2 + 1 of the vertical;
								// n is not changed for the end.
								point = horizontal.j;
								if (vertical.o != 0) {
									point.Offset(-(vertical.o / 2 + 1), 0);
								}
								horizontal.j = point;
							}
							break;
						case IntersectionKind.i:
						case IntersectionKind.j:
							if (horizontal.k == LineKind.c) {
								if (vertical.k == LineKind.c) {
									horizontal.h = kind;
								} else {
									point = horizontal.j;
									if (vertical.o != 0)
										point.Offset(-(vertical.o / 2 + 1), 0);
									horizontal.j = point;
								}
							} else {
								point = horizontal.j;
								// A single horizontal ending at a double vertical's corner is
								// stretched one pixel right to reach that vertical's right stroke.
								if (vertical.k == LineKind.c) {
									point.Offset(1, 0);
								} else if (vertical.o != 0) {
									point.Offset(-(vertical.o / 2 + 1), 0);
								}
								horizontal.j = point;
							}
							if (vertical.k == LineKind.f) {
								if (((horizontal.k == LineKind.e) && (kind == IntersectionKind.i)) || ((horizontal.k == LineKind.f) && (kind == IntersectionKind.j))) {
									horizontal.h = kind;
								}
							}
							break;
					}
					// Verticals are sorted by column, so the first vertical met at the right end
					// decides the end, with LineKind.c ones sorted first at that column; the scan
					// stops there.
					if ((kind == IntersectionKind.f) || (kind == IntersectionKind.i) || (kind == IntersectionKind.j)) {
						break;
					}
				}
				// j moves one pixel right past the last drawn pixel; a LineKind.c line's region
				// rectangle, j.X - i.X wide, then covers i.X through the old j.X, e.g. 2 to 10 for
				// a line from 2 to 10.
				point = horizontal.j;
				point.Offset(1, 0);
				horizontal.j = point;
				if (horizontal.k == LineKind.c) {
					doubleLines.Add(horizontal);
					doubleLineRegion.Union(new Rectangle(horizontal.i, new System.Drawing.Size(horizontal.j.X - horizontal.i.X, 1)));
				
				} else {
					commonLines.Add(horizontal);
				}
			}
		}
	}
	/// <summary>
	/// Mirrors the horizontal pass for verticals against horizontals in row order, with its own
	/// steps taken from the horizontal's o: a top end on a horizontal's side (kind e) moves down by
	/// (o - 1) / 2 + 1 and n grows by the same, a bottom end on a side (kind c) moves up by 2 when
	/// o &gt; 1 and by 1 otherwise, and the scan stops at the first bottom contact (c, g or j). For
	/// example o = 3 moves the top down 2 and the bottom up 2.
	/// </summary>
	private static void AnalyzeVerticalLines(System.Collections.Generic.List<GridLine> horizontalLines, System.Collections.Generic.List<GridLine> verticalLines, ref System.Collections.Generic.List<GridLine> commonLines, ref System.Collections.Generic.List<GridLine> doubleLines, ref Region doubleLineRegion) {
		{
			Point point;
			for (int verticalIndex = 0; verticalIndex < verticalLines.Count; verticalIndex++) {
				GridLine vertical = verticalLines[verticalIndex];
				for (int horizontalIndex = 0; horizontalIndex < horizontalLines.Count; horizontalIndex++) {
					GridLine horizontal = horizontalLines[horizontalIndex];
					IntersectionKind kind;
					Point intersection;
					kind = ClassifyIntersection(horizontal, vertical, out intersection);
					switch (kind) {
						case IntersectionKind.e:
							if (horizontal.k != LineKind.c || vertical.k != LineKind.c) {
								point = vertical.i;
								if (horizontal.o != 0) {
									point.Offset(0, (horizontal.o - 1) / 2 + 1);
									vertical.n += (horizontal.o - 1) / 2 + 1;
								}
								vertical.i = point;
							}
							break;
						case IntersectionKind.h:
						case IntersectionKind.i:
							// Double verticals record double-horizontal corners in g or h as in
							// the horizontal pass; a single vertical is stretched up one pixel at
							// a top corner only when the horizontal's o is above 1.
							if (vertical.k == LineKind.c) {
								if (horizontal.k == LineKind.c) {
									vertical.g = kind;
								} else if (vertical.g == 0) {
									point = vertical.i;
									if (horizontal.o != 0) {
										point.Offset(0, (horizontal.o - 1) / 2 + 1);
										vertical.n += (horizontal.o - 1) / 2 + 1;
									}
									vertical.i = point;
								}
							} else if (horizontal.o > 1) {
								point = vertical.i;
								point.Offset(0, -1);
								vertical.n += -1;
								vertical.i = point;
							}
							if (horizontal.k == LineKind.e) {
								if (((vertical.k == LineKind.e) && (kind == IntersectionKind.h)) || ((vertical.k == LineKind.f) && (kind == IntersectionKind.i))) {
									vertical.g = kind;
								}
							}
							break;
						case IntersectionKind.c:
							if (horizontal.k != LineKind.c || vertical.k != LineKind.c) {
								point = vertical.j;
								if (horizontal.o > 1) {
									point.Offset(0, -2);
								} else {
									point.Offset(0, -1);
								}
								vertical.j = point;
							}
							break;
						case IntersectionKind.g:
						case IntersectionKind.j:
							if (vertical.k == LineKind.c) {
								if (horizontal.k == LineKind.c) {
									vertical.h = kind;
								} else {
									point = vertical.j;
									if (horizontal.o > 1) {
										point.Offset(0, -2);
									} else {
										point.Offset(0, -1);
									}
									vertical.j = point;
								}
							} else if (horizontal.o == 3) {
								point = vertical.j;
								point.Offset(0, 1);
								vertical.j = point;
							}
							// Against a LineKind.f horizontal, h records the bottom corner for an
							// e vertical at g or an f vertical at j.
							if (horizontal.k == LineKind.f) {
								if (((vertical.k == LineKind.e) && (kind == IntersectionKind.g)) || ((vertical.k == LineKind.f) && (kind == IntersectionKind.j))) {
									vertical.h = kind;
								}
							}
							break;
					}
					if ((kind == IntersectionKind.c) || (kind == IntersectionKind.g) || (kind == IntersectionKind.j)) {
						break;
					}
				}
				// As in the horizontal pass, j moves one pixel past the end so the region
				// rectangle's height j.Y - i.Y covers the whole span.
				point = vertical.j;
				point.Offset(0, 1);
				vertical.j = point;
				if (vertical.k == LineKind.c) {
					doubleLines.Add(vertical);
					doubleLineRegion.Union(new Rectangle(vertical.i, new System.Drawing.Size(1, vertical.j.Y - vertical.i.Y)));
				} else {
					commonLines.Add(vertical);
				}
			}
		}
	}
	/// <summary>
	/// Sets the System.Drawing dash style for each LineDashStyle value from a to f, with e as a
	/// custom two-on, two-off pattern; any other value leaves the pen's current dash settings
	/// unchanged, and the callers reuse one pen across lines.
	/// </summary>
	private static void ApplyDashStyle(Pen pen, LineDashStyle style) {
		switch (style) {
			case LineDashStyle.a:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
				break;
			case LineDashStyle.b:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
				break;
			case LineDashStyle.c:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDotDot;
				break;
			case LineDashStyle.d:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.DashDot;
				break;
			case LineDashStyle.e:
				pen.DashPattern = new float[] { 2, 2 };
				break;
			case LineDashStyle.f:
				pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
				break;
			default:
				break;
		}
	}
	/// <summary>
	/// Builds the GDI drawer for a line with the same style mapping as ApplyDashStyle, two pixels
	/// wide for LineKind.d and one otherwise; any other style value yields null.
	/// </summary>
	private static GdiDrawer CreateDrawer(GridLine line) {
		int width = 1;
		if (line.k == LineKind.d) {
			width = 2;
		}
		switch (line.l) {
			case LineDashStyle.a:
				return new DashedPen(GrapeCity.Framework.Drawing.Gdi.DashStyle.Dot, line.m, width);
			case LineDashStyle.b:
				return new DashedPen(GrapeCity.Framework.Drawing.Gdi.DashStyle.Dash, line.m, width);
			case LineDashStyle.c:
				return new DashedPen(GrapeCity.Framework.Drawing.Gdi.DashStyle.DashDotDot, line.m, width);
			case LineDashStyle.d:
				return new DashedPen(GrapeCity.Framework.Drawing.Gdi.DashStyle.DashDot, line.m, width);
			case LineDashStyle.e:
				return new CustomDashPen(new int[] { 2, 2 }, line.m, width);
			case LineDashStyle.f:
				return new GeometricPen(line.m, width);
			default:
				return null;
		}
	}
	/// <summary>
	/// Draws each LineKind.c line as two one-pixel strokes, above and below a horizontal or left
	/// and right of a vertical, leaving the middle row or column to the clip. Corner kinds in g and
	/// h push one stroke a pixel outward so the outer strokes of two meeting double lines join:
	/// with a top-left corner at (10,10), the horizontal's upper stroke and the vertical's left
	/// stroke both start at (9,9).
	/// </summary>
	private static void DrawDoubleLines(Graphics graphics, System.Collections.Generic.List<GridLine> lines) {
		Point start;
		Point end;
		Pen pen = new Pen(Color.Transparent);
		foreach (GridLine line in lines) {
			start = line.i;
			end = line.j;
			pen.Color = line.m;
			pen.Width = 1;
			ApplyDashStyle(pen, line.l);
			if (end.Y == start.Y) {
				start.Offset(0, -1);
				end.Offset(0, -1);
				if (line.g == IntersectionKind.h) {
					start.Offset(-1, 0);
				}
				if (line.h == IntersectionKind.i) {
					end.Offset(1, 0);
				}
				// DashOffset ties the dash phase to the stroke's position from RenderingOrigin
				// rather than to the stroke's own start.
				pen.DashOffset = start.X - graphics.RenderingOrigin.X;
				graphics.DrawLine(pen, start, end);
				start = line.i;
				end = line.j;
				start.Offset(0, 1);
				end.Offset(0, 1);
				if (line.g == IntersectionKind.g) {
					start.Offset(-1, 0);
				}
				if (line.h == IntersectionKind.j) {
					end.Offset(1, 0);
				}
				pen.DashOffset = start.X - graphics.RenderingOrigin.X;
				graphics.DrawLine(pen, start, end);
			} else if (end.X == start.X) {
				start.Offset(-1, 0);
				end.Offset(-1, 0);
				if (line.g == IntersectionKind.h) {
					start.Offset(0, -1);
				}
				if (line.h == IntersectionKind.g) {
					end.Offset(0, 1);
				}
				pen.DashOffset = start.Y - graphics.RenderingOrigin.Y;
				graphics.DrawLine(pen, start, end);
				start = line.i;
				end = line.j;
				start.Offset(1, 0);
				end.Offset(1, 0);
				if (line.g == IntersectionKind.i) {
					start.Offset(0, -1);
				}
				if (line.h == IntersectionKind.j) {
					end.Offset(0, 1);
				}
				pen.DashOffset = start.Y - graphics.RenderingOrigin.Y;
				graphics.DrawLine(pen, start, end);
			}
		}
		pen.Dispose();
	}
	/// <summary>
	/// Same stroke placement as the Graphics overload; no dash offset is set, and a drawer from
	/// CreateDrawer is created and disposed for each line.
	/// </summary>
	private static void DrawDoubleLines(GdiGraphics target, System.Collections.Generic.List<GridLine> lines) {
		Point start;
		Point end;
		foreach (GridLine line in lines) {
			start = line.i;
			end = line.j;
			GdiDrawer drawer = CreateDrawer(line);
			if (end.Y == start.Y) {
				start.Offset(0, -1);
				end.Offset(0, -1);
				if (line.g == IntersectionKind.h) {
					start.Offset(-1, 0);
				}
				if (line.h == IntersectionKind.i) {
					end.Offset(1, 0);
				}
				target.DrawLine(drawer, start, end);
				start = line.i;
				end = line.j;
				start.Offset(0, +1);
				end.Offset(0, +1);
				if (line.g == IntersectionKind.g) {
					start.Offset(-1, 0);
				}
				if (line.h == IntersectionKind.j) {
					end.Offset(1, 0);
				}
				target.DrawLine(drawer, start, end);
			} else if (end.X == start.X) {
				start.Offset(-1, 0);
				end.Offset(-1, 0);
				if (line.g == IntersectionKind.h) {
					start.Offset(0, -1);
				}
				if (line.h == IntersectionKind.g) {
					end.Offset(0, 1);
				}
				target.DrawLine(drawer, start, end);
				start = line.i;
				end = line.j;
				start.Offset(1, 0);
				end.Offset(1, 0);
				if (line.g == IntersectionKind.i) {
					start.Offset(0, -1);
				}
				if (line.h == IntersectionKind.j) {
					end.Offset(0, 1);
				}
				target.DrawLine(drawer, start, end);
			}
			drawer.Dispose();
		}
	}
	/*가로선, 세로선 그림*/
	private static void DrawCommonLines(Graphics graphics, System.Collections.Generic.List<GridLine> lines) {
		// Draws single-stroke lines in one colored pass, then draws every white line collected in
		// innerLines on top, so later colored lines can't cover them. LineKind.d doubles the pen
		// width; LineKind.f adds a white line one pixel left of or above the colored one;
		// LineKind.e draws white at the line's own position and moves the colored line one pixel
		// left or up.
		Pen pen = new Pen(Color.Transparent);
		System.Collections.Generic.List<GridLine> innerLines = new System.Collections.Generic.List<GridLine>();
		foreach (GridLine line in lines) {
			if (line.k != LineKind.a) {
				int x1 = line.i.X;
				int y1 = line.i.Y;
				int x2 = line.j.X;
				int y2 = line.j.Y;
				pen.Color = line.m;
				pen.Width = 1;
				ApplyDashStyle(pen, line.l);
				switch (line.k) {
					case LineKind.d:
						pen.Width = 2;
						break;
					case LineKind.f:
						Point innerStart = Point.Empty;
						Point innerEnd = Point.Empty;
						// For a vertical f line the white line is trimmed a pixel at a top corner
						// recorded as i or a bottom corner recorded as j; for a horizontal one the
						// colored line is instead lengthened at g and j corners.
						if (x1 == x2) {
							innerStart.X = x1 - 1;
							innerStart.Y = y1;
							innerEnd.X = x2 - 1;
							innerEnd.Y = y2;
							if (line.g == IntersectionKind.i) {
								innerStart.Y++;
							}
							if (line.h == IntersectionKind.j) {
								innerEnd.Y--;
							}
							innerLines.Add(new GridLine(innerStart, innerEnd, LineKind.b, line.l, Color.White));
						} else {
							innerStart.X = x1;
							innerStart.Y = y1 - 1;
							innerEnd.X = x2;
							innerEnd.Y = y2 - 1;
							innerLines.Add(new GridLine(innerStart, innerEnd, LineKind.b, line.l, Color.White));
							if (line.g == IntersectionKind.g) {
								x1--;
							}
							if (line.h == IntersectionKind.j) {
								x2++;
							}
						}
						break;
					case LineKind.e:
						Point centerStart = Point.Empty;
						Point centerEnd = Point.Empty;
						if (x1 == x2) {
							centerStart.X = x1;
							centerStart.Y = y1;
							centerEnd.X = x2;
							centerEnd.Y = y2;
							// The white center line of a vertical e line is trimmed at an h top
							// corner or a g bottom corner, while for a horizontal one the colored
							// line is lengthened at h and i corners.
							if (line.g == IntersectionKind.h) {
								centerStart.Y++;
							}
							if (line.h == IntersectionKind.g) {
								centerEnd.Y--;
							}
							innerLines.Add(new GridLine(centerStart, centerEnd, LineKind.b, line.l, Color.White));
							x1--;
							x2--;
						} else {
							centerStart.X = x1;
							centerStart.Y = y1;
							centerEnd.X = x2;
							centerEnd.Y = y2;
							innerLines.Add(new GridLine(centerStart, centerEnd, LineKind.b, line.l, Color.White));
							if (line.g == IntersectionKind.h) {
								x1--;
							}
							if (line.h == IntersectionKind.i) {
								x2++;
							}
							y1--;
							y2--;
						}
						break;
					default:
						break;
				}
				graphics.DrawLine(pen, x1, y1, x2, y2);
			}
		}
		// A LineKind.d line may have left the pen two pixels wide, so width goes back to 1 before
		// the white lines.
		pen.Width = 1;
		foreach (GridLine inner in innerLines) {
			pen.Color = inner.m;
			ApplyDashStyle(pen, inner.l);
			graphics.DrawLine(pen, inner.i, inner.j);
		}
		pen.Dispose();
	}
	/// <summary>
	/// Same geometry as the Graphics overload; width comes from CreateDrawer, which is why
	/// LineKind.d needs no case here, and each drawer, including the one for every white line, is
	/// disposed right after its line.
	/// </summary>
	private static void DrawCommonLines(GdiGraphics target, System.Collections.Generic.List<GridLine> lines) {
		System.Collections.Generic.List<GridLine> innerLines = new System.Collections.Generic.List<GridLine>();
		foreach (GridLine line in lines) {
			if (line.k != LineKind.a) {
				int x1 = line.i.X;
				int y1 = line.i.Y;
				int x2 = line.j.X;
				int y2 = line.j.Y;
				GdiDrawer drawer = CreateDrawer(line);
				switch (line.k) {
					case LineKind.d:
						break;
					case LineKind.f:
						Point innerStart = Point.Empty;
						Point innerEnd = Point.Empty;
						if (x1 == x2) {
							innerStart.X = x1 - 1;
							innerStart.Y = y1;
							innerEnd.X = x2 - 1;
							innerEnd.Y = y2;
							if (line.g == IntersectionKind.i) {
								innerStart.Y++;
							}
							if (line.h == IntersectionKind.j) {
								innerEnd.Y--;
							}
							innerLines.Add(new GridLine(innerStart, innerEnd, LineKind.b, line.l, Color.White));
						} else {
							innerStart.X = x1;
							innerStart.Y = y1 - 1;
							innerEnd.X = x2;
							innerEnd.Y = y2 - 1;
							innerLines.Add(new GridLine(innerStart, innerEnd, LineKind.b, line.l, Color.White));
							if (line.g == IntersectionKind.g) {
								x1--;
							}
							if (line.h == IntersectionKind.j) {
								x2++;
							}
						}
						break;
					case LineKind.e:
						Point centerStart = Point.Empty;
						Point centerEnd = Point.Empty;
						if (x1 == x2) {
							centerStart.X = x1;
							centerStart.Y = y1;
							centerEnd.X = x2;
							centerEnd.Y = y2;
							if (line.g == IntersectionKind.h) {
								centerStart.Y++;
							}
							if (line.h == IntersectionKind.g) {
								centerEnd.Y--;
							}
							innerLines.Add(new GridLine(centerStart, centerEnd, LineKind.b, line.l, Color.White));
							x1--;
							x2--;
						} else {
							centerStart.X = x1;
							centerStart.Y = y1;
							centerEnd.X = x2;
							centerEnd.Y = y2;
							innerLines.Add(new GridLine(centerStart, centerEnd, LineKind.b, line.l, Color.White));
							if (line.g == IntersectionKind.h) {
								x1--;
							}
							if (line.h == IntersectionKind.i) {
								x2++;
							}
							y1--;
							y2--;
						}
						break;
					default:
						break;
				}
				using (drawer) {
					target.DrawLine(drawer, new Point(x1, y1), new Point(x2, y2));
				}
			}
		}
		foreach (GridLine inner in innerLines) {
			using (GdiDrawer innerDrawer = CreateDrawer(inner)) {
				target.DrawLine(innerDrawer, inner.i, inner.j);
			}
		}
	}
	/// <summary>
	/// Classifies where a horizontal and a vertical meet, taking both to have their smaller
	/// coordinate in i. No contact gives a; shared end points come first (h start at vertical top,
	/// g start at vertical bottom, i end at vertical top, j end at vertical bottom), then an end of
	/// one lying on the other's side (d horizontal start, e vertical top, f horizontal end, c
	/// vertical bottom), and a plain crossing gives b. Example: (0,5)-(10,5) against (4,0)-(4,5)
	/// gives c with the intersection at (4,5).
	/// </summary>
	public static IntersectionKind ClassifyIntersection(GridLine horizontal, GridLine vertical, out Point intersection) {
		int left = horizontal.i.X;
		int right = horizontal.j.X;
		int y = horizontal.i.Y;
		int top = vertical.i.Y;
		int bottom = vertical.j.Y;
		int x = vertical.i.X;
		intersection = Point.Empty;
		if (left <= x && (x <= right) && top <= y && y <= bottom) {
			if (horizontal.i == vertical.i) {
				intersection = horizontal.i;
				return IntersectionKind.h;
			}
			if (horizontal.i == vertical.j) {
				intersection = horizontal.i;
				return IntersectionKind.g;
			}
			if (horizontal.j == vertical.i) {
				intersection = horizontal.j;
				return IntersectionKind.i;
			}
			if (horizontal.j == vertical.j) {
				intersection = horizontal.j;
				return IntersectionKind.j;
			}
			if (left == x) {
				intersection = horizontal.i;
				return IntersectionKind.d;
			}
			if (top == y) {
				intersection = vertical.i;
				return IntersectionKind.e;
			}
			if (right == x) {
				intersection = horizontal.j;
				return IntersectionKind.f;
			}
			if (bottom == y) {
				intersection = vertical.j;
				return IntersectionKind.c;
			}
			intersection = new Point(x, y);
			return IntersectionKind.b;
		}
		return IntersectionKind.a;
	}
	/// <summary>
	/// The queue shared by the Add methods and EndDraw; it lives across batches and is cleared or
	/// replaced after each one.
	/// </summary>
	private System.Collections.Generic.List<GridLine> lines = new System.Collections.Generic.List<GridLine>();
	/// <summary>
	/// Orders horizontals by row only; within one row a LineKind.c line comes before others, and
	/// List.Sort is unstable so equal entries keep no set order. The untyped overload throws
	/// ArgumentException for anything that isn't a GridLine.
	/// </summary>
	private class HorizontalOrderComparer : System.Collections.Generic.IComparer<GridLine>, System.Collections.IComparer {
		public int Compare(object x, object y) {
			if (x is GridLine && y is GridLine)
				return this.Compare((GridLine) x, (GridLine) y);
			throw new System.ArgumentException();
		}
		public int Compare(GridLine x, GridLine y) {
			if (x.i.Y > y.i.Y)
				return 1;
			if (x.i.Y == y.i.Y) {
				if (x.k == y.k) {
					return 0;
				} else if (x.k == LineKind.c) {
					return -1;
				} else {
					return 1;
				}
			}
			if (x.i.Y < y.i.Y)
				return -1;
			return 0;
		}
	}
	/// <summary>
	/// Same rule by column for verticals, which the horizontal pass relies on when it stops at the
	/// first vertical on a line's right end.
	/// </summary>
	private class VerticalOrderComparer : System.Collections.Generic.IComparer<GridLine>, System.Collections.IComparer {
		public int Compare(object x, object y) {
			if (x is GridLine && y is GridLine)
				return this.Compare((GridLine) x, (GridLine) y);
			throw new System.ArgumentException();
		}
		public int Compare(GridLine x, GridLine y) {
			if (x.i.X > y.i.X)
				return 1;
			if (x.i.X == y.i.X) {
				if (x.k == y.k) {
					return 0;
				} else if (x.k == LineKind.c) {
					return -1;
				} else {
					return 1;
				}
			}
			if (x.i.X < y.i.X) {
				return -1;
			}
			return 0;
		}
	}
}
