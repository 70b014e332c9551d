/*
 * Holds an SVG path as a pair of arrays: one byte per segment and a flat run of float operands. It
 * turns that data into drawable geometry or back into path text. Each segment byte carries its
 * command in the low four bits, and relative, large-arc, sweep and rotation-present flags in the
 * upper bits. The float array is read front to back, and each command takes its fixed share of
 * operands. ToGraphicsPath and BuildPath walk the data with the same state machine, which tracks
 * the current point, the subpath start and the last control point for smooth curves; they differ
 * only in the target they feed and how unclosed figures end. ToString replays the stored operands
 * without resolving relative coordinates, so each segment keeps its recorded relative or absolute
 * form.
 */
using System.Drawing;
using System.Text;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;

namespace GrapeCity.Documents.Svg
{
	/// <summary>
	/// Fields are readonly and set only in the constructor; the two arrays are stored as passed,
	/// not copied.
	/// </summary>
	internal class SvgPathData
	{
		/// <summary>
		/// pathSegTable and data must agree. Each segment implies an operand count: 2 for M, L and
		/// T; 1 for H and V; 6 for C; 4 for S and Q; 4 or 5 for A; 0 for Z. All of these must fit
		/// within data, or the readers below index past its end and throw IndexOutOfRangeException.
		/// </summary>
		internal SvgPathData(byte[] pathSegTable, float[] data, int figureCount, bool containsOpenFigures, bool hasFillingArea)
		{
			this.pathSegTable = pathSegTable;
			this.data = data;
			this.figureCount = figureCount;
			this.containsOpenFigures = containsOpenFigures;
			this.hasFillingArea = hasFillingArea;
		}

		/// <summary>
		/// A zero count makes ToGraphicsPath and BuildPath return null and ToString return an empty
		/// string, whatever the arrays hold.
		/// </summary>
		public int FigureCount => figureCount;

		/// <summary>
		/// Both flags are only reported back. The conversions below decide whether a figure is open
		/// or closed from Z segments and their own arguments.
		/// </summary>
		public bool ContainsOpenFigures => containsOpenFigures;

		public bool HasFillingArea => hasFillingArea;

		/// <summary>
		/// Feeds a PathBuilder. A figure is begun lazily at the current point when the first
		/// drawing command after M or Z arrives, so a bare M, or M followed directly by Z, adds no
		/// figure. Figures ended by Z are closed; figures ended by a new M or by the end of the
		/// data are left open.
		/// </summary>
		internal GraphicsPath ToGraphicsPath(FillMode fillMode)
		{
			if (this.figureCount == 0)
				return null;

			PathBuilder pathBuilder = new PathBuilder(this.figureCount, false);

			float cx = 0, cy = 0, ssx = 0, ssy = 0; // current x-coord, current y-coord, subpath start x-coord, subpath start y-coord

			// prevCtrlPt keeps the last explicit or reflected control point so that S and T can
			// mirror it about the current point.
			PointF cp1, cp2, prevCtrlPt = PointF.Empty;
			ArcSegment arcSeg;

			var pathSegTypeArray = this.pathSegTable;
			var dataArray = this.data;
			int di = 0;
			// hasStarted marks a figure that is open in the builder. prevCurveTo is set only after
			// C or S, and prevShorthandCurve only after Q or T. So S reflects only cubic control
			// points and T only quadratic ones, as the SVG path grammar defines.
			bool hasStarted = false, prevCurveTo = false, prevShorthandCurve = false;
			for (int i = 0; i < pathSegTypeArray.Length; ++i)
			{
				var segType = pathSegTypeArray[i];
				// The low four bits select the command. Values 10 to 15 match no case and are
				// skipped without consuming operands.
				switch (segType & CommandMask)
				{
					case 0: // abs (false) / relative (true) M,m
						{
							// A new M ends any running figure as open and drops the smooth-curve
							// state. It does not begin a figure itself; it only moves the current
							// point.
							if (hasStarted)
							{
								hasStarted = false;
								pathBuilder.EndFigure(false);
								prevCurveTo = prevShorthandCurve = false;
							}

							// X
							if ((segType & RelativeFlag) != 0)
								cx += dataArray[di];
							else
								cx = dataArray[di];

							++di;

							// Y
							if ((segType & RelativeFlag) != 0)
								cy += dataArray[di];
							else
								cy = dataArray[di];

							++di;
							break;
						}
					case 1: // Z|z
						{
							// Z acts only on a running figure. Afterwards the current point
							// returns to the subpath start recorded at BeginFigure, so a following
							// relative command is measured from there.
							if (hasStarted)
							{
								hasStarted = false;
								pathBuilder.EndFigure(true);
								cx = ssx; cy = ssy; // restore position of last M
								prevCurveTo = prevShorthandCurve = false;
							}
							
							break;
						}
					case 2: // abs (false)/(true) L,l
						{
							// Each drawing command begins a figure at the current point if none is
							// running, and records that point as the subpath start that Z returns
							// to.
							if (!hasStarted)
							{
								hasStarted = true;
								pathBuilder.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							// X
							if ((segType & RelativeFlag) != 0)
								cx += dataArray[di];
							else
								cx = dataArray[di];

							++di;

							// Y
							if ((segType & RelativeFlag) != 0)
								cy += dataArray[di];
							else
								cy = dataArray[di];

							++di;

							// Relative operands are added to the current point. After M 10,20, a
							// segment l 5,-5 draws to (15,15), and that becomes the new current
							// point.
							pathBuilder.AddLine(new PointF(cx, cy));

							prevCurveTo = prevShorthandCurve = false;

							break;
						}
					// H changes only x and V changes only y; the other coordinate carries over
					// from the current point, so H 30 from (10,20) draws to (30,20).
					case 3: // abs (false)/(true) H,h
						if (!hasStarted)
						{
							hasStarted = true;
							pathBuilder.BeginFigure(new PointF(cx, cy));
							ssx = cx;
							ssy = cy;
						}

						// X
						if ((segType & RelativeFlag) != 0)
							cx += dataArray[di];
						else
							cx = dataArray[di];

						++di;

						pathBuilder.AddLine(new PointF(cx, cy));

						prevCurveTo = prevShorthandCurve = false;

						break;
					// A relative v 5 from (30,20) draws to (30,25).
					case 4: // abs (false)/(true) V,v
						if (!hasStarted)
						{
							hasStarted = true;
							pathBuilder.BeginFigure(new PointF(cx, cy));
							ssx = cx;
							ssy = cy;
						}

						// Y
						if ((segType & RelativeFlag) != 0)
							cy += dataArray[di];
						else
							cy = dataArray[di];

						++di;

						pathBuilder.AddLine(new PointF(cx, cy));

						prevCurveTo = prevShorthandCurve = false;

						break;
					case 5: // abs (false)/(true) C,c
						{
							if (!hasStarted)
							{
								hasStarted = true;
								pathBuilder.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							// For c, both control points and the end point are offsets from the
							// point where the segment starts. This holds because cx and cy are
							// updated only after the control points are computed.
							if ((segType & RelativeFlag) != 0)
							{
								cp1 = new PointF(cx + dataArray[di], cy + dataArray[di + 1]); // cp1x/cp1y
								cp2 = new PointF(cx + dataArray[di + 2], cy + dataArray[di + 3]); // cp2x/cp2y

								cx += dataArray[di + 4]; // xc increasing by x
								cy += dataArray[di + 5]; // yxc increasing by y
							}
							else
							{
								cp1 = new PointF(dataArray[di], dataArray[di + 1]); // cp1x/cp1y
								cp2 = new PointF(dataArray[di + 2], dataArray[di + 3]); // cp2x/cp2y

								cx = dataArray[di + 4]; // xc = x
								cy = dataArray[di + 5]; // yc = y
							}

							pathBuilder.AddCubicBezier(cp1, cp2, new PointF(cx, cy));

							// The second control point is kept so that a following S can mirror
							// it.
							prevCtrlPt = cp2;
							di += 6;

							prevCurveTo = true;
							prevShorthandCurve = false;

							break;
						}
					case 6: // abs (false)/(true) S,s
						{
							if (!hasStarted)
							{
								hasStarted = true;
								pathBuilder.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							// A smooth cubic mirrors the previous cubic's second control point
							// about the current point. With current (10,10) and previous control
							// (8,6), cp1 is (12,14). After any other command, cp1 falls on the
							// current point.
							if (prevCurveTo)
								cp1 = new PointF(cx + cx - prevCtrlPt.X, cy + cy - prevCtrlPt.Y);
							else
								cp1 = new PointF(cx, cy);

							if ((segType & RelativeFlag) != 0)
							{
								cp2 = new PointF(cx + dataArray[di], cy + dataArray[di + 1]);
								cx += dataArray[di + 2];
								cy += dataArray[di + 3];
							}
							else
							{
								cp2 = new PointF(dataArray[di], dataArray[di + 1]);
								cx = dataArray[di + 2];
								cy = dataArray[di + 3];
							}

							pathBuilder.AddCubicBezier(cp1, cp2, new PointF(cx, cy));

							prevCtrlPt = cp2;
							di += 4;

							prevCurveTo = true;
							prevShorthandCurve = false;

							break;
						}
					case 7: // abs (false)/(true) Q,q
						{
							if (!hasStarted)
							{
								hasStarted = true;
								pathBuilder.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							if ((segType & RelativeFlag) != 0)
							{
								cp1 = new PointF(cx + dataArray[di], cy + dataArray[di + 1]); // cp1x/cp1y

								cx += dataArray[di + 2]; // xc increasing by x
								cy += dataArray[di + 3]; // yc increasing by y
							}
							else
							{
								cp1 = new PointF(dataArray[di], dataArray[di + 1]); // cp1x/cp1y

								cx = dataArray[di + 2]; // xc = x
								cy = dataArray[di + 3]; // yc = y
							}

							pathBuilder.AddQuadraticBezier(cp1, new PointF(cx, cy));

							// The quadratic control point is stored so that a following T can
							// reflect it.
							prevCtrlPt = cp1;
							di += 4;

							prevCurveTo = false;
							prevShorthandCurve = true;

							break;
						}
					case 8: // abs (false)/(true) T,t
						{
							if (!hasStarted)
							{
								hasStarted = true;
								pathBuilder.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							// T reflects the previous quadratic control point the same way, and
							// the reflected point is then stored. A run of T segments therefore
							// keeps mirroring: control (5,0) with current (10,0) gives (15,0) for
							// this T.
							if (prevShorthandCurve)
								cp1 = new PointF(cx + cx - prevCtrlPt.X, cy + cy - prevCtrlPt.Y);
							else
								cp1 = new PointF(cx, cy);

							if ((segType & RelativeFlag) != 0)
							{
								cx += dataArray[di]; // xc increasing by x
								cy += dataArray[di + 1]; // yc increasing by y
							}
							else
							{
								cx = dataArray[di]; // xc = x
								cy = dataArray[di + 1]; // yc = y
							}

							pathBuilder.AddQuadraticBezier(cp1, new PointF(cx, cy));

							prevCtrlPt = cp1;
							di += 2;

							prevCurveTo = false;
							prevShorthandCurve = true;

							break;
						}
					// Arc operands are laid out as end x, end y, rx, ry, then a rotation only when
					// RotationFlag is set, so an arc consumes four or five floats. The large-arc
					// and sweep choices live in the segment byte, not in data.
					case 9: // abs (false)/(true) A,a
						{
							if (!hasStarted)
							{
								hasStarted = true;
								pathBuilder.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							// X
							if ((segType & RelativeFlag) != 0)
								cx += dataArray[di];
							else
								cx = dataArray[di];

							// Y
							if ((segType & RelativeFlag) != 0)
								cy += dataArray[di + 1];
							else
								cy = dataArray[di + 1];

							// Each flag bit maps to enum value 0 when clear and 1 when set.
							arcSeg = new ArcSegment
							{
								ArcSize = (ArcSize)((segType & ArcSizeFlag) == 0 ? 0 : 1),
								SweepDirection = (SweepDirection)((segType & SweepFlag) == 0 ? 0 : 1),

								Size = new SizeF(this.data[di + 2], this.data[di + 3]), // A|a
								Point = new PointF(cx, cy) // A|a
							};
							di += 4;

							// Without the flag, RotationAngle is left unset and di is not
							// advanced.
							if ((segType & RotationFlag) != 0)
							{
								arcSeg.RotationAngle = this.data[di];
								++di;
							}

							pathBuilder.AddArc(arcSeg);
							prevCurveTo = prevShorthandCurve = false;
							break;
						}
				}
			}

			// Data that ends without Z leaves the last figure open.
			if (hasStarted)
				pathBuilder.EndFigure(false);

			return pathBuilder.ToPath(fillMode);
		}

		/// <summary>
		/// Follows the same walk as ToGraphicsPath but writes to an IPath created by gcGraphics.
		/// Figures that Z does not end are finished with the caller's defFigureEnd, while Z still
		/// ends its figure with FigureEnd.Closed.
		/// </summary>
		internal IPath BuildPath(GcGraphics gcGraphics, FillMode fillMode, FigureEnd defFigureEnd)
		{
			if (figureCount == 0)
				return null;

			var path = gcGraphics.CreatePath();

			float cx = 0, cy = 0, ssx = 0, ssy = 0; // current x-coord, current y-coord, subpath start x-coord, subpath start y-coord

			PointF cp1, cp2, prevCtrlPt = PointF.Empty;
			ArcSegment arcSeg;

			var pathSegTypeArray = this.pathSegTable;
			var dataArray = this.data;
			int di = 0;
			bool hasStarted = false, prevCurveTo = false, prevShorthandCurve = false;
			for (int i = 0; i < pathSegTypeArray.Length; ++i)
			{
				var segType = pathSegTypeArray[i];
				switch (segType & CommandMask)
				{
					case 0: // abs (false) / relative (true) M,m
						{
							if (hasStarted)
							{
								hasStarted = false;
								path.EndFigure(defFigureEnd);
								prevCurveTo = prevShorthandCurve = false;
							}

							// X
							if ((segType & RelativeFlag) != 0)
								cx += dataArray[di];
							else
								cx = dataArray[di];

							++di;

							// Y
							if ((segType & RelativeFlag) != 0)
								cy += dataArray[di];
							else
								cy = dataArray[di];

							++di;
							break;
						}
					case 1: // Z|z
						{
							if (hasStarted)
							{
								hasStarted = false;
								path.EndFigure(FigureEnd.Closed);
								cx = ssx; cy = ssy; // restore position of last M
								prevCurveTo = prevShorthandCurve = false;
							}

							break;
						}
					case 2: // abs (false)/(true) L,l
						{
							if (!hasStarted)
							{
								hasStarted = true;
								path.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							// X
							if ((segType & RelativeFlag) != 0)
								cx += dataArray[di];
							else
								cx = dataArray[di];

							++di;

							// Y
							if ((segType & RelativeFlag) != 0)
								cy += dataArray[di];
							else
								cy = dataArray[di];

							++di;

							path.AddLine(new PointF(cx, cy));

							prevCurveTo = prevShorthandCurve = false;

							break;
						}
					case 3: // abs (false)/(true) H,h
						if (!hasStarted)
						{
							hasStarted = true;
							path.BeginFigure(new PointF(cx, cy));
							ssx = cx;
							ssy = cy;
						}

						// X
						if ((segType & RelativeFlag) != 0)
							cx += dataArray[di];
						else
							cx = dataArray[di];

						++di;

						path.AddLine(new PointF(cx, cy));

						prevCurveTo = prevShorthandCurve = false;

						break;
					case 4: // abs (false)/(true) V,v
						if (!hasStarted)
						{
							hasStarted = true;
							path.BeginFigure(new PointF(cx, cy));
							ssx = cx;
							ssy = cy;
						}

						// Y
						if ((segType & RelativeFlag) != 0)
							cy += dataArray[di];
						else
							cy = dataArray[di];

						++di;

						path.AddLine(new PointF(cx, cy));

						prevCurveTo = prevShorthandCurve = false;

						break;
					case 5: // abs (false)/(true) C,c
						{
							if (!hasStarted)
							{
								hasStarted = true;
								path.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							if ((segType & RelativeFlag) != 0)
							{
								cp1 = new PointF(cx + dataArray[di], cy + dataArray[di + 1]); // cp1x/cp1y
								cp2 = new PointF(cx + dataArray[di + 2], cy + dataArray[di + 3]); // cp2x/cp2y

								cx += dataArray[di + 4]; // xc increasing by x
								cy += dataArray[di + 5]; // yxc increasing by y
							}
							else
							{
								cp1 = new PointF(dataArray[di], dataArray[di + 1]); // cp1x/cp1y
								cp2 = new PointF(dataArray[di + 2], dataArray[di + 3]); // cp2x/cp2y

								cx = dataArray[di + 4]; // xc = x
								cy = dataArray[di + 5]; // yc = y
							}

							path.AddBezier(cp1, cp2, new PointF(cx, cy));

							prevCtrlPt = cp2;
							di += 6;

							prevCurveTo = true;
							prevShorthandCurve = false;

							break;
						}
					case 6: // abs (false)/(true) S,s
						{
							if (!hasStarted)
							{
								hasStarted = true;
								path.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							if (prevCurveTo)
								cp1 = new PointF(cx + cx - prevCtrlPt.X, cy + cy - prevCtrlPt.Y);
							else
								cp1 = new PointF(cx, cy);

							if ((segType & RelativeFlag) != 0)
							{
								cp2 = new PointF(cx + dataArray[di], cy + dataArray[di + 1]);
								cx += dataArray[di + 2];
								cy += dataArray[di + 3];
							}
							else
							{
								cp2 = new PointF(dataArray[di], dataArray[di + 1]);
								cx = dataArray[di + 2];
								cy = dataArray[di + 3];
							}

							path.AddBezier(cp1, cp2, new PointF(cx, cy));

							prevCtrlPt = cp2;
							di += 4;

							prevCurveTo = true;
							prevShorthandCurve = false;

							break;
						}
					case 7: // abs (false)/(true) Q,q
						{
							if (!hasStarted)
							{
								hasStarted = true;
								path.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							if ((segType & RelativeFlag) != 0)
							{
								cp1 = new PointF(cx + dataArray[di], cy + dataArray[di + 1]); // cp1x/cp1y

								cx += dataArray[di + 2]; // xc increasing by x
								cy += dataArray[di + 3]; // yc increasing by y
							}
							else
							{
								cp1 = new PointF(dataArray[di], dataArray[di + 1]); // cp1x/cp1y

								cx = dataArray[di + 2]; // xc = x
								cy = dataArray[di + 3]; // yc = y
							}

							path.AddQuadraticBezier(cp1, new PointF(cx, cy));

							prevCtrlPt = cp1;
							di += 4;

							prevCurveTo = false;
							prevShorthandCurve = true;

							break;
						}
					case 8: // abs (false)/(true) T,t
						{
							if (!hasStarted)
							{
								hasStarted = true;
								path.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							if (prevShorthandCurve)
								cp1 = new PointF(cx + cx - prevCtrlPt.X, cy + cy - prevCtrlPt.Y);
							else
								cp1 = new PointF(cx, cy);

							if ((segType & RelativeFlag) != 0)
							{
								cx += dataArray[di]; // xc increasing by x
								cy += dataArray[di + 1]; // yc increasing by y
							}
							else
							{
								cx = dataArray[di]; // xc = x
								cy = dataArray[di + 1]; // yc = y
							}

							path.AddQuadraticBezier(cp1, new PointF(cx, cy));

							prevCtrlPt = cp1;
							di += 2;

							prevCurveTo = false;
							prevShorthandCurve = true;

							break;
						}
					case 9: // abs (false)/(true) A,a
						{
							if (!hasStarted)
							{
								hasStarted = true;
								path.BeginFigure(new PointF(cx, cy));
								ssx = cx;
								ssy = cy;
							}

							// X
							if ((segType & RelativeFlag) != 0)
								cx += dataArray[di];
							else
								cx = dataArray[di];

							// Y
							if ((segType & RelativeFlag) != 0)
								cy += dataArray[di + 1];
							else
								cy = dataArray[di + 1];

							arcSeg = new ArcSegment
							{
								ArcSize = (ArcSize)((segType & ArcSizeFlag) == 0 ? 0 : 1),
								SweepDirection = (SweepDirection)((segType & SweepFlag) == 0 ? 0 : 1),

								Size = new SizeF(this.data[di + 2], this.data[di + 3]), // A|a
								Point = new PointF(cx, cy) // A|a
							};
							di += 4;

							if ((segType & RotationFlag) != 0)
							{
								arcSeg.RotationAngle = this.data[di];
								++di;
							}

							path.AddArc(arcSeg);
							prevCurveTo = prevShorthandCurve = false;
							break;
						}
				}
			}

			if (hasStarted)
				path.EndFigure(defFigureEnd);

			// The fill mode is set once on the whole path after the last figure has ended, and
			// Close is the final step before the path is returned.
			path.SetFillMode(fillMode);

			path.Close();

			return path;
		}

		/// <summary>
		/// Writes SVG path text straight from the stored operands, so relative segments stay
		/// relative and no current point is tracked. A command letter is written only when the
		/// command or its relativity changes. A repeat of the same command gets a space instead,
		/// using SVG's implicit repetition: two absolute lines give "L1,2 3,4".
		/// </summary>
		public override string ToString()
		{
			if (this.figureCount == 0)
				return string.Empty;

			var pathSegTypeArray = this.pathSegTable;
			var dataArray = this.data;
			int pathSegTypeArrayCount = pathSegTypeArray.Length;
			int di = 0;
			// The capacity reserves 16 characters per segment, so 10 segments reserve 160.
			var sb = new StringBuilder(pathSegTypeArrayCount << 4);
			var prevSegType = SvgPathCommandType.ClosePath;
			// isRel tracks the case of the last letter written and changes only where a letter is
			// emitted.
			bool isRel = false;
			for (int i = 0; i < pathSegTypeArrayCount; ++i)
			{
				byte segType = pathSegTypeArray[i];
				switch (segType & CommandMask)
				{
					case 0: // abs (false) / relative (true) M,m
						{
							if ((segType & RelativeFlag) != 0)
							{
								sb.Append('m');
								isRel = true;
							}
							else
							{
								sb.Append('M');
								isRel = false;
							}

							// X
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 1]));
							prevSegType = SvgPathCommandType.MoveTo;
							di += 2;

							break;
						}
					case 1: // Z|z
						{
							// Z takes no operands, so di is unchanged.
							if ((segType & RelativeFlag) != 0)
							{
								sb.Append('z');
								isRel = true;
							}
							else
							{
								sb.Append('Z');
								isRel = false;
							}

							prevSegType = SvgPathCommandType.ClosePath;

							break;
						}
					case 2: // abs (false)/(true) L,l
						{
							if ((segType & RelativeFlag) != 0)
							{
								if (isRel && (prevSegType == SvgPathCommandType.LineTo || prevSegType == 0))
									sb.Append(' ');
								else
								{
									sb.Append('l');
									isRel = true;
								}
							}
							else
							{
								if (!isRel && (prevSegType == SvgPathCommandType.LineTo || prevSegType == 0))
									sb.Append(' ');
								else
								{
									sb.Append('L');
									isRel = false;
								}
							}

							// X
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 1]));
							prevSegType = SvgPathCommandType.LineTo;
							di += 2;

							break;
						}
					case 3: // abs (false)/(true) H,h
						if ((segType & RelativeFlag) != 0)
						{
							if (isRel && prevSegType == SvgPathCommandType.HorizontalLineTo)
								sb.Append(' ');
							else
							{
								sb.Append('h');
								isRel = true;
							}
						}
						else
						{
							if (!isRel && prevSegType == SvgPathCommandType.HorizontalLineTo)
								sb.Append(' ');
							else
							{
								sb.Append('H');
								isRel = false;
							}
						}

						// X
						sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di]));
						prevSegType = SvgPathCommandType.HorizontalLineTo;
						++di;

						break;
					case 4: // abs (false)/(true) V,v
						if ((segType & RelativeFlag) != 0)
						{
							if (isRel && prevSegType == SvgPathCommandType.VerticalLineTo)
								sb.Append(' ');
							else
							{
								sb.Append('v');
								isRel = true;
							}
						}
						else
						{
							if (!isRel && prevSegType == SvgPathCommandType.VerticalLineTo)
								sb.Append(' ');
							else
							{
								sb.Append('V');
								isRel = false;
							}
						}

						// Y
						sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di]));
						prevSegType = SvgPathCommandType.VerticalLineTo;
						++di;

						break;
					case 5: // abs (false)/(true) C,c
						{
							if ((segType & RelativeFlag) != 0)
							{
								if (isRel && prevSegType == SvgPathCommandType.CurveTo)
									sb.Append(' ');
								else
								{
									sb.Append('c');
									isRel = true;
								}
							}
							else
							{
								if (!isRel && prevSegType == SvgPathCommandType.CurveTo)
									sb.Append(' ');
								else
								{
									sb.Append('C');
									isRel = false;
								}
							}

							// cp1x/cp1y
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 1]));
							sb.Append(' ');

							// cp2x/cp2y
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 2]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 3]));
							sb.Append(' ');

							// x/y
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 4]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 5]));

							prevSegType = SvgPathCommandType.CurveTo;
							di += 6;

							break;
						}
					case 6: // abs (false)/(true) S,s
						{
							if ((segType & RelativeFlag) != 0)
							{
								if (isRel && prevSegType == SvgPathCommandType.SmoothCurveTo)
									sb.Append(' ');
								else
								{
									sb.Append('s');
									isRel = true;
								}
							}
							else
							{
								if (!isRel && prevSegType == SvgPathCommandType.SmoothCurveTo)
									sb.Append(' ');
								else
								{
									sb.Append('S');
									isRel = false;
								}
							}

							// cp2x/cp2y
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 1]));
							sb.Append(' ');

							// x/y
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 2]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 3]));

							prevSegType = SvgPathCommandType.SmoothCurveTo;
							di += 4;

							break;
						}
					case 7: // abs (false)/(true) Q,q
						{
							if ((segType & RelativeFlag) != 0)
							{
								if (isRel && prevSegType == SvgPathCommandType.QuadraticBezierCurveTo)
									sb.Append(' ');
								else
								{
									sb.Append('q');
									isRel = true;
								}
							}
							else
							{
								if (!isRel && prevSegType == SvgPathCommandType.QuadraticBezierCurveTo)
									sb.Append(' ');
								else
								{
									sb.Append('Q');
									isRel = false;
								}
							}

							// cpx/cpy
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 1]));
							sb.Append(' ');

							// x/y
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 2]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 3]));

							prevSegType = SvgPathCommandType.QuadraticBezierCurveTo;
							di += 4;

							break;
						}
					case 8: // abs (false)/(true) T,t
						{
							if ((segType & RelativeFlag) != 0)
							{
								if (isRel && prevSegType == SvgPathCommandType.SmoothQuadraticBezierCurveTo)
									sb.Append(' ');
								else
								{
									sb.Append('t');
									isRel = true;
								}
							}
							else
							{
								if (!isRel && prevSegType == SvgPathCommandType.SmoothQuadraticBezierCurveTo)
									sb.Append(' ');
								else
								{
									sb.Append('T');
									isRel = false;
								}
							}

							// x/y
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 1]));

							prevSegType = SvgPathCommandType.SmoothQuadraticBezierCurveTo;
							di += 2;

							break;
						}
					case 9: // abs (false)/(true) A,a
						{
							if ((segType & RelativeFlag) != 0)
							{
								if (isRel && prevSegType == SvgPathCommandType.EllipticalArc)
									sb.Append(' ');
								else
								{
									sb.Append('a');
									isRel = true;
								}
							}
							else
							{
								if (!isRel && prevSegType == SvgPathCommandType.EllipticalArc)
									sb.Append(' ');
								else
								{
									sb.Append('A');
									isRel = false;
								}
							}

							// x/y
							float x = this.data[di];
							// The end point is read first but written last. The stored order (x,
							// y, rx, ry, rotation) differs from SVG's text order (rx,ry rotation
							// large-arc,sweep x,y).
							float y = this.data[di + 1];

							// radii
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 2]));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di + 3]));
							sb.Append(' ');
							// At this point di has moved past x, y and both radii. A rotation
							// value follows only when RotationFlag is set; otherwise '0' is
							// written in its place.
							di += 4;

							// rot
							if ((segType & RotationFlag) == 0)
								sb.Append('0');
							else
							{
								sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(this.data[di]));
								++di;
							}

							// The large-arc and sweep flags come from bits 32 and 64 of the
							// segment byte. A byte of 9 | 32 = 41 writes " 1,0 ".
							sb.Append(((segType & ArcSizeFlag) != 0) ? " 1," : " 0,");
							sb.Append(((segType & SweepFlag) != 0) ? "1 " : "0 ");

							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(x));
							sb.Append(',');
							sb.Append(GrapeCity.Documents.OpenType.NumberFormatter.j(y));

							prevSegType = SvgPathCommandType.EllipticalArc;
							break;
						}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// pathSegTable holds one byte per segment, and data holds the operands of all segments
		/// back to back. Each method above walks the two in step.
		/// </summary>
		private readonly byte[] pathSegTable;
		private readonly float[] data;
		private readonly int figureCount;
		private readonly bool containsOpenFigures;
		private readonly bool hasFillingArea;
		/// <summary>
		/// The low nibble is the command code 0 to 9, in the order M, Z, L, H, V, C, S, Q, T, A.
		/// Each higher bit is an independent flag, so 16 | 5 = 21 is a relative c.
		/// </summary>
		internal const int CommandMask = 15;
		internal const int RelativeFlag = 16;
		internal const int ArcSizeFlag = 32;
		internal const int SweepFlag = 64;
		internal const int RotationFlag = 128;
	}
}
