/*
 * Builds the outline of a drawing shape as lists of path commands in EMU coordinates. The
 * constructor adds up the rotation of the shape and all its ancestors. Unless the shape is a
 * PictureShape, it then picks a geometry description, evaluates its named guide formulas against
 * the bounds, and turns the geometry entries into ShapePath commands. BuildPaths adds arrowheads
 * to connectors and line presets. It then applies each flip and rotation found from the shape up
 * through its parent chain, and widens Box to the rotated extent, which it also stores on the
 * shape. Guide formulas are evaluated in order, so each can only use names evaluated before it.
 */
namespace GrapeCity.Documents.Excel.ViewModel
{
	using GrapeCity.Documents.Excel.Drawing;
	using GrapeCity.Documents.Excel.Drawing.OOModels;
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Numerics;
	using ShapeBase = GrapeCity.Documents.Excel.Drawing.ShapeBase; // two imported namespaces hold this name: the one this file means
	using ConnectorShape = GrapeCity.Documents.Excel.Drawing.ConnectorShape; // two imported namespaces hold this name: the drawing shape this file measures

	internal class ShapeGeometry
	{
		/// <summary>
		/// Sum of the Rotation of the shape and of every ancestor, set once in the constructor.
		/// </summary>
		public double TotalLength;
		/// <summary>
		/// Stays an empty list for a PictureShape, because BuildPaths is then never called.
		/// </summary>
		public List<ShapePath> Paths;
		public ShapeBase Shape;
		/// <summary>
		/// Bounds in points; they scale the geometry to the shape and give the centre of the
		/// shape's own flip and rotation.
		/// </summary>
		public DoubleRect SourceBounds;
		/// <summary>
		/// Starts as the caller's box, in points. BuildPaths replaces it with the union of that box
		/// and the extent of the final path points, so it can only grow.
		/// </summary>
		public DoubleRect Box;
		public ChartModel Geometry;
		/// <summary>
		/// Guide name to value table; it always holds "w" and "h", the bounds size in EMU, plus
		/// every evaluated formula.
		/// </summary>
		public Dictionary<string, double> Guides;
		/// <summary>
		/// One entry per shape in the chain (the shape first, then its ancestors) that is rotated
		/// or flipped. Each entry holds the rotation in degrees, the flip kind (0 none, 1 vertical,
		/// 2 horizontal, 3 both) and the centre in EMU.
		/// </summary>
		public List<Tuple<double, int, Vector2>> Rotations;
		/// <summary>
		/// Filled alongside Rotations: an accumulated angle, the origin before the step, and the
		/// offset that a flip moved that origin by.
		/// </summary>
		public List<Tuple<double, Vector2, Vector2>> Transforms;

		/// <summary>
		/// The order of steps is fixed: BuildPaths reads this.Geometry and this.Guides, so both
		/// must be set before it runs.
		/// </summary>
		public ShapeGeometry(ShapeBase shape, DoubleRect sourceBounds, DoubleRect box)
		{
			this.Paths = new List<ShapePath>();
			this.Transforms = new List<Tuple<double, Vector2, Vector2>>();
			this.Shape = shape;
			this.SourceBounds = sourceBounds;
			this.TotalLength = shape.Rotation;
			this.Box = box;
			// Walks to the root of the group chain, adding each ancestor's rotation, so a shape at
			// 30° inside a group at 45° gets 75.
			ShapeBase parent = shape;
			while (parent.Parent != null)
			{
				parent = parent.Parent;
				this.TotalLength += parent.Rotation;
			}
			// For pictures, Geometry, Guides and Rotations stay null and no bounding box is
			// written back to the shape.
			if (!(shape is PictureShape))
			{
				this.Geometry = this.GetGeometry(shape);
				this.Guides = this.EvaluateGuides(this.Geometry, shape, sourceBounds);
				this.Paths = this.BuildPaths(shape, sourceBounds);
			}
		}

		/// <summary>
		/// Turns the geometry into commands, adds arrowheads, then rewrites every point in place
		/// through each recorded flip and rotation. It finally sets Box and
		/// shape.RotatedBoundingBox from the extreme point coordinates.
		/// </summary>
		private List<ShapePath> BuildPaths(ShapeBase shape, DoubleRect bounds)
		{
			// The minimum starts at int.MaxValue and the maximum at long.MinValue, so the first
			// point sets both. If no MoveTo or LnTo exists, they stay at these extremes and the
			// Min/Max against Box below leaves Box unchanged.
			long minX = 2147483647L;
			long maxX = long.MinValue;
			long minY = 2147483647L;
			long maxY = long.MinValue;
			List<ShapePath> list = this.BuildSegments(shape, this.Geometry, this.Guides, bounds);
			// A connector, or an auto shape (ShapeType.AutoShape, as ShapeViewBuilder's like test) drawn from a line preset.
			if (shape.Connector || (shape.Type == GrapeCity.Documents.Excel.Drawing.ShapeType.AutoShape && shape.AutoShapeType == AutoShapeType.None && ((AutoShape2)shape).Extension.LayoutInfo.PlotOptions != null))
			{
				// Arrowheads are added before the rotation pass so they turn and flip together
				// with the line they sit on.
				this.AddArrowheads(list, shape);
			}
			this.Rotations = new List<Tuple<double, int, Vector2>>();
			// The centre of the bounds, in EMU, is the starting origin that CollectRotations
			// carries up the parent chain.
			float x = FormulaUtil.PointsToEmu((bounds.Right + bounds.Left) / 2.0);
			float y = FormulaUtil.PointsToEmu((bounds.Bottom + bounds.Top) / 2.0);
			Vector2 current = new Vector2(x, y);
			this.CollectRotations(this.Rotations, shape, bounds, 0.0, current);
			// Steps run in the order collected, the shape's own first and then each ancestor's.
			// Every command is changed in place, so each step works on the result of the one
			// before.
			foreach (Tuple<double, int, Vector2> rotation in this.Rotations)
			{
				foreach (ShapePath path in list)
				{
					foreach (PathCommand command in path.Commands)
					{
						switch (command.Kind)
						{
						case PathCommand2.MoveTo:
						case PathCommand2.LnTo:
						{
							// The point is mirrored about the step's centre first and then rotated
							// about that same centre.
							Vector2 source = this.Flip(rotation, ((PathPointCommand)command).X, ((PathPointCommand)command).Y);
							Vector2 rotated = this.Rotate(rotation, source.X, source.Y);
							((PathPointCommand)command).X = (double)rotated.X;
							((PathPointCommand)command).Y = (double)rotated.Y;
							// The bounds are tracked only after the last rotation is applied, so
							// the box holds final positions and no intermediate ones.
							if (object.ReferenceEquals(rotation, this.Rotations[this.Rotations.Count - 1]))
							{
								minX = Math.Min((long)rotated.X, minX);
								maxX = Math.Max((long)rotated.X, maxX);
								minY = Math.Min((long)rotated.Y, minY);
								maxY = Math.Max((long)rotated.Y, maxY);
							}
							break;
						}
						case PathCommand2.ArcTo:
						{
							PathArcCommand arc = (PathArcCommand)command;
							// Arcs hold no points, only angles. A flip changes the signs of the
							// angles, and flip kinds 2 and 3 also shift the start angle by the
							// constant used here. The step's rotation is then added to EndAngle,
							// wrapped below 360.
							if (rotation.Item2 == 1)
							{
								arc.StartAngle = -arc.StartAngle;
								arc.EndAngle = -arc.EndAngle;
								arc.SwingAngle = -arc.SwingAngle;
							}
							else if (rotation.Item2 == 2)
							{
								arc.StartAngle = 1.08E+07 - arc.StartAngle;
								arc.EndAngle = -arc.EndAngle;
								arc.SwingAngle = -arc.SwingAngle;
							}
							else if (rotation.Item2 == 3)
							{
								arc.StartAngle += 1.08E+07;
							}
							arc.EndAngle += rotation.Item1;
							arc.EndAngle %= 360.0;
							break;
						}
						case PathCommand2.CubicBezTo:
						case PathCommand2.QuadBezTo:
						{
							// Every control point and the end point of a Bézier get the same
							// flip-then-rotate as a plain point.
							PathCurveCommand curve = (PathCurveCommand)command;
							for (int i = 0; i < curve.Points.Count; i++)
							{
								Vector2 point = this.Flip(rotation, curve.Points[i].Item1, curve.Points[i].Item2);
								point = this.Rotate(rotation, point.X, point.Y);
								curve.Points[i] = new Tuple<double, double>((double)point.X, (double)point.Y);
							}
							break;
						}
						}
					}
				}
			}
			// This second pass reads the final coordinates of every MoveTo and LnTo. It is the
			// only bounds pass when Rotations is empty. Arc and curve points never affect the box.
			foreach (ShapePath path in list)
			{
				foreach (PathCommand command in path.Commands)
				{
					PathCommand2 kind = command.Kind;
					if (kind == PathCommand2.MoveTo || kind == PathCommand2.LnTo)
					{
						minX = Math.Min((long)((PathPointCommand)command).X, minX);
						maxX = Math.Max((long)((PathPointCommand)command).X, maxX);
						minY = Math.Min((long)((PathPointCommand)command).Y, minY);
						maxY = Math.Max((long)((PathPointCommand)command).Y, maxY);
					}
				}
			}
			// The EMU extremes are turned back into points and joined with Box. If a rotated
			// corner lies left of Box.Left, the left edge moves out to it.
			double left = Math.Min(this.Box.Left, FormulaUtil.EmuToPoints(minX));
			double right = Math.Max(this.Box.Right, FormulaUtil.EmuToPoints(maxX));
			double top = Math.Min(this.Box.Top, FormulaUtil.EmuToPoints(minY));
			double bottom = Math.Max(this.Box.Bottom, FormulaUtil.EmuToPoints(maxY));
			this.Box = new DoubleRect(left, top, right - left, bottom - top);
			// This writes the result onto the shape itself, not just onto this object.
			shape.RotatedBoundingBox = this.Box;
			return list;
		}

		/// <summary>
		/// Turns the point about the step's centre (Item3) by Item1 degrees, in float precision, so
		/// large EMU values lose some low digits.
		/// </summary>
		private Vector2 Rotate(Tuple<double, int, Vector2> rotation, double x, double y)
		{
			return Vector2.Transform(new Vector2((float)x, (float)y), Matrix3x2.CreateRotation((float)FormulaUtil.DegreesToRadians(rotation.Item1), rotation.Item3));
		}

		/// <summary>
		/// Mirrors about the step's centre: kind 1 maps y to 2·cy − y (cy 100, y 30 gives 170),
		/// kind 2 maps x to 2·cx − x, and any other non-zero kind does both.
		/// </summary>
		private Vector2 Flip(Tuple<double, int, Vector2> rotation, double x, double y)
		{
			Vector2 vector = new Vector2((float)x, (float)y);
			if (rotation.Item2 == 0)
			{
				return vector;
			}
			if (rotation.Item2 == 1)
			{
				vector = Vector2.Transform(vector, new Matrix3x2(1f, 0f, 0f, -1f, 0f, rotation.Item3.Y * 2f));
			}
			else if (rotation.Item2 == 2)
			{
				vector = Vector2.Transform(vector, new Matrix3x2(-1f, 0f, 0f, 1f, rotation.Item3.X * 2f, 0f));
			}
			else
			{
				vector = Vector2.Transform(vector, new Matrix3x2(1f, 0f, 0f, -1f, 0f, rotation.Item3.Y * 2f));
				vector = Vector2.Transform(vector, new Matrix3x2(-1f, 0f, 0f, 1f, rotation.Item3.X * 2f, 0f));
			}
			return vector;
		}

		/// <summary>
		/// Reads the start and end line-end settings from the line format, then adds one arrowhead
		/// path for each end that is set. The head goes at the first point of paths[0] and the tail
		/// at its last. For filled end types, the line end is then pulled back to the arrowhead's
		/// base. The code expects paths[0] to begin with a PathPointCommand and to hold enough
		/// commands for the connector type.
		/// </summary>
		private void AddArrowheads(List<ShapePath> paths, ShapeBase shape)
		{
			ChartSeriesOptions3 options = ((LineFormatImpl)shape.Line).Create(shape.OwnerWorksheet.Workbook, true);
			// Without line settings, or with neither end set, the paths are left untouched.
			if (options == null)
			{
				return;
			}
			if (options.ValueTrackerA == null && options.ValueTrackerB == null)
			{
				return;
			}
			// ValueTrackerA is drawn at the start of the line and ValueTrackerB at its end.
			ValueTracker head = options.ValueTrackerA;
			ValueTracker tail = options.ValueTrackerB;
			double startX = ((PathPointCommand)paths[0].Commands[0]).X;
			double startY = ((PathPointCommand)paths[0].Commands[0]).Y;
			// OoLongRangeB is used here as an integer point: Low is X and High is Y, truncated to
			// long.
			OoLongRangeB start = new OoLongRangeB();
			start.Low = (long)startX;
			start.High = (long)startY;
			bool reversed = false;
			IColorFormat color = shape.Line.Color;
			// The weight is raised to at least 2 points, so thinner lines get arrowheads sized as
			// for a 2-point line.
			double weight = Math.Max(shape.Line.Weight, 2.0);
			long weightEmu = FormulaUtil.PointsToEmu(weight);
			double endX = 0.0;
			double endY = 0.0;
			int segmentCount = 2;
			ConnectorType connectorType = ConnectorType.Straight;
			// Auto shapes read the segment count and connector type from their preset Range;
			// ConnectorShape reads them from its Extension and ConnectorFormat.Style.
			if (!(shape is ConnectorShape))
			{
				PlotOptions preset = ((AutoShape2)shape).Extension.LayoutInfo.PlotOptions;
				segmentCount = AutoShapeGeometryMap.GetConnectorSegmentCount(preset.Range);
				connectorType = AutoShapeGeometryMap.GetConnectorType(preset.Range);
			}
			else
			{
				segmentCount = ((ConnectorShape)shape).Extension;
				connectorType = ((ConnectorShape)shape).ConnectorFormat.Style;
			}
			double angle;
			OoLongRangeB end;
			// With two segments the end point sits at command 2 for an elbow, at Points[2] of the
			// curve at command 1 for a curve, and at command 1 for a straight line. Only a
			// straight line takes its angle from the start→end direction: start (0,0) and end
			// (100,0) give 0.
			if (segmentCount == 2)
			{
				if (connectorType == ConnectorType.Elbow)
				{
					endX = ((PathPointCommand)paths[0].Commands[2]).X;
					endY = ((PathPointCommand)paths[0].Commands[2]).Y;
					angle = 1.5707963267948966;
				}
				else if (connectorType == ConnectorType.Curve)
				{
					endX = ((PathCurveCommand)paths[0].Commands[1]).Points[2].Item1;
					endY = ((PathCurveCommand)paths[0].Commands[1]).Points[2].Item2;
					angle = 1.5707963267948966;
				}
				else
				{
					endX = ((PathPointCommand)paths[0].Commands[1]).X;
					endY = ((PathPointCommand)paths[0].Commands[1]).Y;
					angle = Math.Atan2(endY - (double)start.High, endX - (double)start.Low);
				}
				end = new OoLongRangeB();
				end.Low = (long)endX;
				end.High = (long)endY;
			}
			else if (connectorType == ConnectorType.Elbow)
			{
				endX = ((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 1]).X;
				endY = ((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 1]).Y;
				end = new OoLongRangeB();
				end.Low = (long)endX;
				end.High = (long)endY;
				double previousX = ((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 2]).X;
				double previousY = ((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 2]).Y;
				angle = 0.0;
				if ((previousX > (double)start.Low && previousX > endX) || (previousY > (double)start.High && previousY > endY))
				{
					reversed = true;
				}
				if ((previousX < (double)start.Low && previousX < endX) || (previousY < (double)start.High && previousY < endY))
				{
					reversed = true;
					angle = Math.PI;
				}
			}
			else
			{
				endX = ((PathCurveCommand)paths[0].Commands[paths[0].Commands.Count - 1]).Points[2].Item1;
				endY = ((PathCurveCommand)paths[0].Commands[paths[0].Commands.Count - 1]).Points[2].Item2;
				end = new OoLongRangeB();
				end.Low = (long)endX;
				end.High = (long)endY;
				double previousX = ((PathCurveCommand)paths[0].Commands[paths[0].Commands.Count - 2]).Points[2].Item1;
				double previousY = ((PathCurveCommand)paths[0].Commands[paths[0].Commands.Count - 2]).Points[2].Item2;
				angle = 0.0;
				if ((previousX > (double)start.Low && previousX > endX) || (previousY > (double)start.High && previousY > endY))
				{
					reversed = true;
				}
				if ((previousX < (double)start.Low && previousX < endX) || (previousY < (double)start.High && previousY < endY))
				{
					reversed = true;
					angle = Math.PI;
				}
			}
			if (head != null && head.Value != LineEndType.none)
			{
				ArrowSizing headSizing = new ArrowSizing(head.Mode, head.Kind, weightEmu);
				// For multi-segment lines the head angle is recomputed from the first two
				// commands. An elbow follows its first segment; a curve gets π when the second
				// point lies left of the first, otherwise 0.
				if (segmentCount != 2)
				{
					angle = 0.0;
					double firstX = 0.0;
					double secondX = 0.0;
					double firstY = 0.0;
					double secondY = 0.0;
					if (paths[0].Commands[0] is PathPointCommand)
					{
						firstX = ((PathPointCommand)paths[0].Commands[0]).X;
						firstY = ((PathPointCommand)paths[0].Commands[0]).Y;
					}
					else if (paths[0].Commands[0] is PathCurveCommand)
					{
						firstX = ((PathCurveCommand)paths[0].Commands[0]).Points[2].Item1;
						firstY = ((PathCurveCommand)paths[0].Commands[0]).Points[2].Item2;
					}
					if (paths[0].Commands[1] is PathPointCommand)
					{
						secondX = ((PathPointCommand)paths[0].Commands[1]).X;
						secondY = ((PathPointCommand)paths[0].Commands[1]).Y;
					}
					else if (paths[0].Commands[1] is PathCurveCommand)
					{
						secondX = ((PathCurveCommand)paths[0].Commands[1]).Points[2].Item1;
						secondY = ((PathCurveCommand)paths[0].Commands[1]).Points[2].Item2;
					}
					if (connectorType == ConnectorType.Elbow)
					{
						angle = Math.Atan2(secondY - firstY, secondX - firstX);
					}
					if (connectorType == ConnectorType.Curve && secondX < firstX)
					{
						angle = Math.PI;
					}
				}
				// For arrow, stealth and triangle ends the first point is rewritten from start
				// afterwards; AddArrowhead writes a notch position into its tip argument for
				// closed ends.
				this.AddArrowhead(shape, paths, start, angle, weight, color, head.Value, headSizing);
				if (head.Value == LineEndType.arrow || head.Value == LineEndType.stealth || head.Value == LineEndType.triangle)
				{
					((PathPointCommand)paths[0].Commands[0]).X = (double)start.Low;
					((PathPointCommand)paths[0].Commands[0]).Y = (double)start.High;
				}
			}
			if (tail == null || tail.Value == LineEndType.none)
			{
				return;
			}
			// The head angle points from the start into the line, so the tail is turned by π to
			// point back along it. Oval tails and reversed multi-segment lines keep the angle.
			if (tail.Value != LineEndType.oval && !reversed)
			{
				angle += Math.PI;
			}
			// For multi-segment lines that angle is replaced. An elbow uses the direction from the
			// last point back to the one before it; a curve gets π when the previous point lies
			// left of the last.
			if (segmentCount != 2)
			{
				angle = 0.0;
				double lastX = 0.0;
				double previousX = 0.0;
				double lastY = 0.0;
				double previousY = 0.0;
				if (paths[0].Commands[paths[0].Commands.Count - 1] is PathPointCommand)
				{
					lastX = ((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 1]).X;
					lastY = ((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 1]).Y;
				}
				else if (paths[0].Commands[paths[0].Commands.Count - 1] is PathCurveCommand)
				{
					lastX = ((PathCurveCommand)paths[0].Commands[paths[0].Commands.Count - 1]).Points[2].Item1;
					lastY = ((PathCurveCommand)paths[0].Commands[paths[0].Commands.Count - 1]).Points[2].Item2;
				}
				if (paths[0].Commands[paths[0].Commands.Count - 2] is PathPointCommand)
				{
					previousX = ((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 2]).X;
					previousY = ((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 2]).Y;
				}
				else if (paths[0].Commands[paths[0].Commands.Count - 2] is PathCurveCommand)
				{
					previousX = ((PathCurveCommand)paths[0].Commands[paths[0].Commands.Count - 2]).Points[2].Item1;
					previousY = ((PathCurveCommand)paths[0].Commands[paths[0].Commands.Count - 2]).Points[2].Item2;
				}
				if (connectorType == ConnectorType.Elbow)
				{
					angle = Math.Atan2(previousY - lastY, previousX - lastX);
				}
				if (connectorType == ConnectorType.Curve && previousX < lastX)
				{
					angle = Math.PI;
				}
			}
			ArrowSizing tailSizing = new ArrowSizing(tail.Mode, tail.Kind, weightEmu);
			this.AddArrowhead(shape, paths, end, angle, weight, color, tail.Value, tailSizing);
			// Only arrow, stealth and triangle ends change the line; other end types leave the end
			// point as it was.
			if (tail.Value != LineEndType.arrow && tail.Value != LineEndType.stealth && tail.Value != LineEndType.triangle)
			{
				return;
			}
			// The end is written back to the same command it was read from, chosen by the same
			// segment-count and type tests.
			if (segmentCount == 2)
			{
				if (connectorType == ConnectorType.Elbow)
				{
					((PathPointCommand)paths[0].Commands[2]).X = (double)end.Low;
					((PathPointCommand)paths[0].Commands[2]).Y = (double)end.High;
				}
				else if (connectorType == ConnectorType.Curve)
				{
					((PathCurveCommand)paths[0].Commands[1]).Points[2] = new Tuple<double, double>((double)end.Low, (double)end.High);
				}
				else
				{
					((PathPointCommand)paths[0].Commands[1]).X = (double)end.Low;
					((PathPointCommand)paths[0].Commands[1]).Y = (double)end.High;
				}
			}
			else if (connectorType == ConnectorType.Elbow)
			{
				((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 1]).X = (double)end.Low;
				((PathPointCommand)paths[0].Commands[paths[0].Commands.Count - 1]).Y = (double)end.High;
			}
			else
			{
				((PathCurveCommand)paths[0].Commands[paths[0].Commands.Count - 1]).Points[2] = new Tuple<double, double>((double)end.Low, (double)end.High);
			}
		}

		/// <summary>
		/// Builds one new ShapePath for a single line end at tip and appends it to paths, so
		/// paths[0] stays the line. Winged ends run from one wing to the tip to the other wing.
		/// Take tip (1000,0), angle 0, Length 300 and sizing angle 0.5 rad: the wings land near
		/// (1263,−144) and (1263,144), and the stealth notch at (1180,0).
		/// </summary>
		private void AddArrowhead(ShapeBase shape, List<ShapePath> paths, OoLongRangeB tip, double angle, double weight, IColorFormat color, LineEndType endType, ArrowSizing sizing)
		{
			double[] offsets = sizing.Offsets;
			PathPointCommand notch = new PathPointCommand();
			ShapePath path = new ShapePath();
			path.FillMode = ColorModification.Normal2;
			PathPointCommand tipPoint = new PathPointCommand();
			if (endType == LineEndType.oval)
			{
				PathPointCommand moveTo = new PathPointCommand();
				moveTo.Kind = PathCommand2.MoveTo;
				// The oval's starting point is offsets[0] to the right of the tip, turned about
				// the tip by angle.
				Vector2 point = Vector2.Transform(new Vector2((float)((double)tip.Low + offsets[0]), (float)tip.High), Matrix3x2.CreateRotation((float)angle, new Vector2((float)tip.Low, (float)tip.High)));
				moveTo.X = point.X;
				moveTo.Y = point.Y;
				path.Commands.Add(moveTo);
				PathArcCommand arc = new PathArcCommand();
				arc.Kind = PathCommand2.ArcTo;
				arc.RadiusX = offsets[0];
				arc.RadiusY = offsets[1];
				arc.StartAngle = 0.0;
				arc.SwingAngle = 2.16E+07;
				// The arrow angle is kept in degrees in EndAngle, where the BuildPaths rotation
				// pass adds each step's rotation.
				arc.EndAngle = FormulaUtil.RadiansToDegrees(angle);
				path.Commands.Add(arc);
				PathCloseCommand close = new PathCloseCommand();
				close.Kind = PathCommand2.Close;
				path.Commands.Add(close);
				path.IsStroked = false;
			}
			else
			{
				bool isOpen = endType == LineEndType.arrow;
				if (endType == LineEndType.diamond)
				{
					// The diamond's four corners lie a quarter turn apart, starting at angle, with
					// radii that alternate between offsets[0] and offsets[1].
					for (int i = 0; i < 4; i++)
					{
						double cornerAngle = angle + 1.5707963267948966 * (double)i;
						PathPointCommand corner = new PathPointCommand();
						corner.Kind = PathCommand2.LnTo;
						corner.X = (double)tip.Low + offsets[i % 2] * Math.Cos(cornerAngle);
						corner.Y = (double)tip.High + offsets[i % 2] * Math.Sin(cornerAngle);
						path.Commands.Add(corner);
					}
				}
				else
				{
					PathPointCommand leftWing = new PathPointCommand();
					leftWing.Kind = PathCommand2.LnTo;
					leftWing.X = (double)tip.Low + sizing.Length * Math.Cos(angle - sizing.Angle);
					leftWing.Y = (double)tip.High + sizing.Length * Math.Sin(angle - sizing.Angle);
					path.Commands.Add(leftWing);
					PathPointCommand rightWing = new PathPointCommand();
					rightWing.Kind = PathCommand2.LnTo;
					rightWing.X = (double)tip.Low + sizing.Length * Math.Cos(angle + sizing.Angle);
					rightWing.Y = (double)tip.High + sizing.Length * Math.Sin(angle + sizing.Angle);
					path.Commands.Add(rightWing);
					// The notch is computed for both stealth and triangle, but only stealth adds
					// it to the outline; triangle uses it only to move the tip.
					if (endType == LineEndType.stealth || endType == LineEndType.triangle)
					{
						notch.Kind = PathCommand2.LnTo;
						notch.X = (double)tip.Low + sizing.Length * 0.6 * Math.Cos(angle);
						notch.Y = (double)tip.High + sizing.Length * 0.6 * Math.Sin(angle);
						if (endType == LineEndType.stealth)
						{
							path.Commands.Add(notch);
						}
					}
					tipPoint.Kind = PathCommand2.LnTo;
					tipPoint.X = (double)tip.Low;
					tipPoint.Y = (double)tip.High;
					// The tip goes between the two wings, so the outline runs wing, tip, wing
					// (then the notch for stealth).
					path.Commands.Insert(1, tipPoint);
				}
				// The first command becomes a MoveTo: the first corner for a diamond, otherwise
				// the first wing.
				path.Commands[0].Kind = PathCommand2.MoveTo;
				if (isOpen)
				{
					// An open arrow is drawn as an unclosed stroke, with IsHidden set.
					path.IsHidden = true;
					path.IsStroked = true;
				}
				else
				{
					// Closed ends that computed a notch move tip there. The caller writes tip back
					// into the line, so the line stops inside the filled head.
					if (notch.Kind == PathCommand2.LnTo)
					{
						tip.Low = (long)notch.X;
						tip.High = (long)notch.Y;
					}
					PathCloseCommand close = new PathCloseCommand();
					close.Kind = PathCommand2.Close;
					path.Commands.Add(close);
					path.IsStroked = false;
				}
			}
			paths.Add(path);
		}

		/// <summary>
		/// Walks up the parent chain recursively, adding one Rotations entry and one Transforms
		/// entry for each shape that is rotated or flipped. Shapes with neither add nothing, but
		/// the walk still passes through them. The first call uses the shape's own bounds; each
		/// later call uses the parent's BoundingBox, with the updated angle and origin.
		/// </summary>
		private void CollectRotations(List<Tuple<double, int, Vector2>> rotations, ShapeBase shape, DoubleRect bounds, double angle, Vector2 origin)
		{
			if (shape.Rotation != 0.0 || shape.IsFlippedHorizontal || shape.IsFlippedVertical)
			{
				double left = bounds.Left;
				double top = bounds.Top;
				double width = bounds.Width;
				double height = bounds.Height;
				double centerX = left + width * 0.5;
				double centerY = top + height * 0.5;
				Vector2 center = new Vector2((float)FormulaUtil.PointsToEmu(centerX), (float)FormulaUtil.PointsToEmu(centerY));
				double rotation = shape.Rotation;
				int flipKind = 0;
				Vector2 source = origin;
				double transformAngle = 0.0;
				// A flip on both axes mirrors the origin through the centre; the centre (50,50)
				// maps (10,20) to (90,80).
				if (shape.IsFlippedVertical && shape.IsFlippedHorizontal)
				{
					transformAngle = 180.0;
					flipKind = 3;
					source.X = center.X * 2f - origin.X;
					source.Y = center.Y * 2f - origin.Y;
				}
				else if (shape.IsFlippedVertical)
				{
					// A single flip mirrors one coordinate and reflects the accumulated angle,
					// giving 180 − 2·angle for vertical and −2·angle for horizontal.
					transformAngle = 180.0 - angle * 2.0;
					flipKind = 1;
					source.Y = center.Y * 2f - origin.Y;
				}
				else if (shape.IsFlippedHorizontal)
				{
					transformAngle = 0.0 - angle * 2.0;
					flipKind = 2;
					source.X = center.X * 2f - origin.X;
				}
				else
				{
					// Without a flip, the origin is turned about the centre by the shape's
					// rotation instead.
					source = Vector2.Transform(source, Matrix3x2.CreateRotation((float)FormulaUtil.DegreesToRadians(rotation), center));
				}
				transformAngle %= 360.0;
				Vector2 offset = new Vector2(0f, 0f);
				if (shape.IsFlippedVertical || shape.IsFlippedHorizontal)
				{
					// The offset is only non-zero for flipped shapes: it is how far the flip moved
					// the origin.
					offset = new Vector2(source.X - origin.X, source.Y - origin.Y);
				}
				this.Transforms.Add(new Tuple<double, Vector2, Vector2>(transformAngle, origin, offset));
				transformAngle += rotation;
				origin = source;
				// The stored angle is the shape's own Rotation, whatever the flip; the flip kind
				// tells Flip and the arc code which mirror to apply.
				rotations.Add(new Tuple<double, int, Vector2>(shape.Rotation, flipKind, center));
				angle = transformAngle;
			}
			if (shape.Parent != null)
			{
				this.CollectRotations(rotations, shape.Parent, shape.Parent.BoundingBox, angle, origin);
			}
		}

		/// <summary>
		/// Makes one ShapePath per geometry entry. Each coordinate token is looked up in the
		/// guides, scaled from the entry's own coordinate size to the bounds in EMU, then shifted
		/// by the bounds origin. Take an entry Offset of 1000 with bounds 2000 EMU wide: scaleX is
		/// 2, so an x of 250 lands 500 EMU right of the left edge.
		/// </summary>
		public List<ShapePath> BuildSegments(ShapeBase shape, ChartModel geometry, Dictionary<string, double> guides, DoubleRect bounds)
		{
			List<ShapePath> list = new List<ShapePath>();
			if (geometry == null)
			{
				return list;
			}
			foreach (Drawing.OOModels.SeriesEntry entry in geometry.Entries)
			{
				ShapePath path = new ShapePath();
				path.IsClosed = entry.IsLocked;
				path.IsStroked = entry.IsVisible;
				path.FillMode = entry.Kind;
				double scaleX = 1.0;
				double scaleY = 1.0;
				// If either entry size is zero, the scale stays 1, so coordinates are used as EMU;
				// this suits formulas built on "w" and "h".
				if (entry.Offset != 0 && entry.Length != 0)
				{
					scaleX = FormulaUtil.PointsToEmu(bounds.Width) * 1.0 / (double)entry.Offset;
					scaleY = FormulaUtil.PointsToEmu(bounds.Height) * 1.0 / (double)entry.Length;
				}
				foreach (CloneableBase segment in entry.Items)
				{
					if (segment is DataSeries2)
					{
						DataSeries2 series = (DataSeries2)segment;
						switch (series.Range)
						{
						case PathSegmentType.PathLine:
						{
							PathPointCommand lineTo = new PathPointCommand();
							lineTo.Kind = PathCommand2.LnTo;
							// Address holds the x token and DisplayText the y token of each point.
							lineTo.X = this.ResolveValue(guides, series.Values[0].Address) * scaleX + FormulaUtil.PointsToEmu(bounds.X);
							lineTo.Y = this.ResolveValue(guides, series.Values[0].DisplayText) * scaleY + FormulaUtil.PointsToEmu(bounds.Y);
							path.Commands.Add(lineTo);
							break;
						}
						case PathSegmentType.PathMove:
						{
							PathPointCommand moveTo = new PathPointCommand();
							moveTo.Kind = PathCommand2.MoveTo;
							moveTo.X = this.ResolveValue(guides, series.Values[0].Address) * scaleX + FormulaUtil.PointsToEmu(bounds.X);
							moveTo.Y = this.ResolveValue(guides, series.Values[0].DisplayText) * scaleY + FormulaUtil.PointsToEmu(bounds.Y);
							path.Commands.Add(moveTo);
							break;
						}
						case PathSegmentType.PathQuadBez:
						{
							PathCurveCommand quad = new PathCurveCommand();
							quad.Kind = PathCommand2.QuadBezTo;
							foreach (LinkTarget point in series.Values)
							{
								double x = this.ResolveValue(guides, point.Address) * scaleX + FormulaUtil.PointsToEmu(bounds.X);
								double y = this.ResolveValue(guides, point.DisplayText) * scaleY + FormulaUtil.PointsToEmu(bounds.Y);
								quad.Points.Add(new Tuple<double, double>(x, y));
							}
							path.Commands.Add(quad);
							break;
						}
						case PathSegmentType.PathCubicBez:
						{
							PathCurveCommand cubic = new PathCurveCommand();
							cubic.Kind = PathCommand2.CubicBezTo;
							foreach (LinkTarget point in series.Values)
							{
								double x = this.ResolveValue(guides, point.Address) * scaleX + FormulaUtil.PointsToEmu(bounds.X);
								double y = this.ResolveValue(guides, point.DisplayText) * scaleY + FormulaUtil.PointsToEmu(bounds.Y);
								cubic.Points.Add(new Tuple<double, double>(x, y));
							}
							path.Commands.Add(cubic);
							break;
						}
						}
					}
					else if (segment is CellTextStyle)
					{
						// An arc stores no point: its radii are scaled like coordinates, while its
						// start and swing angles are used unscaled.
						CellTextStyle arcSegment = (CellTextStyle)segment;
						PathArcCommand arc = new PathArcCommand();
						arc.Kind = PathCommand2.ArcTo;
						arc.RadiusX = this.ResolveValue(guides, arcSegment.FontName) * scaleX;
						arc.RadiusY = this.ResolveValue(guides, arcSegment.FontSize) * scaleY;
						arc.StartAngle = this.ResolveValue(guides, arcSegment.FontColor);
						arc.SwingAngle = this.ResolveValue(guides, arcSegment.FontStyle);
						path.Commands.Add(arc);
					}
					else if (segment is OptionalExtension)
					{
						PathCloseCommand close = new PathCloseCommand();
						close.Kind = PathCommand2.Close;
						path.Commands.Add(close);
					}
				}
				list.Add(path);
			}
			return list;
		}

		/// <summary>
		/// A preset auto-shape type comes straight from the factory. Otherwise groups and charts
		/// get an empty ChartModel, and connectors get a preset built from style and segment count.
		/// Other shapes use their PlotOptions preset if set, or else their own ChartModel from
		/// LayoutInfo, which may be null.
		/// </summary>
		private ChartModel GetGeometry(ShapeBase shape)
		{
			ChartModel geometry = new ChartModel();
			if (shape.AutoShapeType == AutoShapeType.None)
			{
				if (!(shape is GroupModel))
				{
					if (shape.Connector)
					{
						AutoShapeType2 preset = AutoShapeGeometryMap.GetConnectorPreset(((ConnectorShape)shape).ConnectorFormat.Style, ((ConnectorShape)shape).Extension);
						geometry = PresetGeometryFactory.Instance.GetConnectorGeometry(preset);
					}
					else if (!shape.HasChart)
					{
						if (((AutoShape2)shape).Extension.LayoutInfo.PlotOptions != null)
						{
							geometry = PresetGeometryFactory.Instance.GetConnectorGeometry(((AutoShape2)shape).Extension.LayoutInfo.PlotOptions.Range);
						}
						else
						{
							geometry = ((AutoShape2)shape).Extension.LayoutInfo.ChartModel;
						}
					}
				}
			}
			else
			{
				geometry = PresetGeometryFactory.Instance.GetAutoShapeGeometry(shape.AutoShapeType);
			}
			return geometry;
		}

		/// <summary>
		/// Fills the guide table in a fixed order: "w" and "h", then the factory's shared guides,
		/// then the geometry's Items, the shape's adjustments, and the geometry's SecondaryItems.
		/// Each formula sees only what came before it.
		/// </summary>
		private Dictionary<string, double> EvaluateGuides(ChartModel geometry, ShapeBase shape, DoubleRect bounds)
		{
			Dictionary<string, double> dictionary = new Dictionary<string, double>();
			long height = FormulaUtil.PointsToEmu(bounds.Height);
			long width = FormulaUtil.PointsToEmu(bounds.Width);
			dictionary.Add("h", height);
			dictionary.Add("w", width);
			// Shared guides use Add, so a shared guide named "w" or "h", or a repeated shared
			// name, would throw.
			foreach (NameValuePair guide in PresetGeometryFactory.Instance.Guides)
			{
				string name = guide.Name;
				double value = this.EvaluateGuide(dictionary, guide);
				dictionary.Add(name, value);
			}
			List<NameValuePair> list = new List<NameValuePair>();
			if (geometry != null && geometry.Items != null)
			{
				list.AddRange(geometry.Items.Items);
			}
			if (shape.Adjustments.Count != 0)
			{
				int index = 0;
				for (int i = 0; i < shape.Adjustments.Count; i++)
				{
					NameValuePair adjustment = new NameValuePair();
					// Each adjustment becomes a "val" formula. With scale 100000, an adjustment of
					// 0.25 becomes "val 25000"; Convert.ToInt64 rounds to the nearest whole
					// number.
					int scale = AutoShapeGeometryMap.HasAdjustment(shape.AutoShapeType, i) ? 60000 : 100000;
					adjustment.Name = shape.Adjustments.Names[index];
					adjustment.Value = string.Format(CultureInfo.InvariantCulture, "val {0}", Convert.ToInt64(shape.Adjustments[i] * (double)scale));
					list.Add(adjustment);
					index++;
				}
			}
			if (geometry != null && geometry.SecondaryItems != null)
			{
				list.AddRange(geometry.SecondaryItems.Items);
			}
			foreach (NameValuePair guide in list)
			{
				string name = guide.Name;
				double value = this.EvaluateGuide(dictionary, guide);
				// Later formulas overwrite earlier names, so an adjustment replaces the geometry's
				// default of the same name, and SecondaryItems then use the adjusted value.
				if (dictionary.ContainsKey(name))
				{
					dictionary[name] = value;
				}
				else
				{
					dictionary.Add(name, value);
				}
			}
			return dictionary;
		}

		/// <summary>
		/// A formula is an operator and its arguments separated by single spaces. The token count
		/// picks the arity, and an unknown operator or count gives 0, as does a double space, which
		/// adds an empty token. Angle arguments are in 60000ths of a degree: "sin 100 5400000" is
		/// 100·sin 90° = 100.
		/// </summary>
		private double EvaluateGuide(Dictionary<string, double> guides, NameValuePair guide)
		{
			double result = 0.0;
			string[] array = guide.Value.Split(new char[1]
			{
				' '
			});
			if (array.Length == 2)
			{
				string op = array[0];
				string argument = array[1];
				if (op == "val")
				{
					result = this.ResolveValue(guides, argument);
				}
				else if (op == "abs")
				{
					result = Math.Abs(this.ResolveValue(guides, argument));
				}
				else if (op == "sqrt")
				{
					result = Math.Sqrt(this.ResolveValue(guides, argument));
				}
			}
			else if (array.Length == 3)
			{
				string op = array[0];
				double first = this.ResolveValue(guides, array[1]);
				double second = this.ResolveValue(guides, array[2]);
				if (op == "at2")
				{
					// at2 returns its angle in the same 60000ths-of-a-degree unit that cos, sin
					// and tan take.
					result = FormulaUtil.RadiansToDegrees(Math.Atan2(second, first)) * 60000.0;
				}
				else if (op == "cos")
				{
					double degrees = second / 60000.0;
					// Angles above 180° are moved down by 360 before the trig call, which leaves
					// the result unchanged.
					if (degrees > 180.0)
					{
						degrees -= 360.0;
					}
					result = first * Math.Cos(FormulaUtil.DegreesToRadians(degrees));
				}
				else if (op == "max")
				{
					result = Math.Max(first, second);
				}
				else if (op == "min")
				{
					result = Math.Min(first, second);
				}
				else if (op == "sin")
				{
					double degrees = second / 60000.0;
					if (degrees > 180.0)
					{
						degrees -= 360.0;
					}
					result = first * Math.Sin(FormulaUtil.DegreesToRadians(degrees));
				}
				else if (op == "tan")
				{
					double degrees = second / 60000.0;
					if (degrees > 180.0)
					{
						degrees -= 360.0;
					}
					result = first * Math.Tan(FormulaUtil.DegreesToRadians(degrees));
				}
			}
			else if (array.Length == 4)
			{
				string op = array[0];
				double first = this.ResolveValue(guides, array[1]);
				double second = this.ResolveValue(guides, array[2]);
				double third = this.ResolveValue(guides, array[3]);
				if (op == "*/")
				{
					result = first * second / third;
				}
				else if (op == "+-")
				{
					result = first + second - third;
				}
				else if (op == "+/")
				{
					result = (first + second) / third;
				}
				else if (op == "?:")
				{
					result = ((first > 0.0) ? second : third);
				}
				else if (op == "cat2")
				{
					result = first * Math.Cos(Math.Atan2(third, second));
				}
				else if (op == "mod")
				{
					result = Math.Sqrt(first * first + second * second + third * third);
				}
				else if (op == "pin")
				{
					result = ((second < first) ? first : ((!(second > third)) ? second : third));
				}
				else if (op == "sat2")
				{
					result = first * Math.Sin(Math.Atan2(third, second));
				}
			}
			return result;
		}

		/// <summary>
		/// Guide names win over numbers. A token that is neither a known name nor an
		/// invariant-culture number makes double.Parse throw, and a null token makes the dictionary
		/// lookup throw.
		/// </summary>
		private double ResolveValue(Dictionary<string, double> guides, string token)
		{
			double result = 0.0;
			if (!guides.TryGetValue(token, out result))
			{
				result = double.Parse(token, CultureInfo.InvariantCulture);
			}
			return result;
		}
	}
}
