/*
 * Draws a 2D legend marker centred on Position and spanning Size, with FillStyle for the interior
 * and LineStyle for the outline. RenderTo builds a vertex list for the polygon types (square,
 * triangles, diamond), then fills and strokes it. Cross and Plus stroke two separate lines, and
 * Circle and Point use ring fills. Nothing is drawn when Size is zero, Type is None, or both
 * styles are null. The square's corners are used to fit the fill before the shape is chosen, so
 * every type gets the fill fitted to the same square.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Core.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class MarkerShape2 : ChartShape
	{
		private PointF _position = new PointF(0, 0);
		private float _size;
		private Backdrop2 _fill;
		private StrokeStyle _line;
		private LegendMarker.MarkerType _type;
		/// <summary>
		/// Equals 0.5/√3, about 0.2887. Together with Size and 0.88 it sets the triangle's vertical
		/// offset: Size 10 gives iHalf ≈ 2.54.
		/// </summary>
		private static readonly float ScaleFactor = 0.5f / (float)Math.Sqrt(3.0d);

		//---------------

		//constructor
		public MarkerShape2(LegendMarker.MarkerType type, PointF position, float size)
		{
			this._position = position;
			this._type		= type;
			this._size		= size;
		}

		//---------------

		#region Properties

		public PointF Position
		{
			get { return _position; }
			set { _position = value; }
		}

		public float Size
		{
			get { return _size; }
			set { _size = value; }
		}

		public LegendMarker.MarkerType Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public Backdrop2 FillStyle
		{
			get { return _fill; }
			set { _fill = value; }
		}
		public StrokeStyle LineStyle
		{
			get { return _line; }
			set { _line = value; }
		}

		#endregion

		//----

		protected override void RenderTo(ProjectedDeviceBase d)
		{
			// Zero size, None, or no style at all leave the device untouched.
			if (Size==0F)
				return;

			switch (Type)
			{
				case LegendMarker.MarkerType.None:
					return;

				default:
					if (FillStyle == null && LineStyle == null)
						return;

					PointF[] au	= null;
					// Half the size, the distance from the centre to each edge of the square; Size
					// 10 puts the corners at ±5.
					float iWeight	= Size / 2;
					float iHalf = Size * ScaleFactor * 0.88f;
					//	1------------2
					//	|	 Square	|
					//	4------------3
					PointF[] poiSquare =
						new PointF [] {
									  new PointF(Position.X - iWeight, Position.Y - iWeight),
									  new PointF(Position.X + iWeight, Position.Y - iWeight),
									  new PointF(Position.X + iWeight, Position.Y + iWeight),
									  new PointF(Position.X - iWeight, Position.Y + iWeight)
				};

					// set the fill style to fit the Square
					if (FillStyle != null)
						FillStyle.FitToRectangle(poiSquare);
					// A missing or unlocked fill negates iHalf and so flips both triangle types
					// vertically. With Size 10 the Triangle apex moves from Y + 5.08 to Y − 5.08,
					// and its base from Y − 2.54 to Y + 2.54.
					if (FillStyle == null || !FillStyle.IsLocked)
					{
						iHalf = -iHalf;
					}

					switch (Type)
					{
						case LegendMarker.MarkerType.Square:
							au = poiSquare;
							break;

						// Pyramid shares the Triangle outline in 2D. The apex is 2·iHalf from the
						// centre and the base is iHalf on the other side, so the total height is
						// 3·iHalf.
						case LegendMarker.MarkerType.Triangle: //   1
						case LegendMarker.MarkerType.Pyramid: //	 / \		TRIANGLE
						{				 //	 3---2
							PointF[] poiTriangle =
								new PointF[] {
										 new PointF(Position.X, Position.Y + 2 *iHalf),
										 new PointF(Position.X + iWeight, Position.Y - iHalf),
										 new PointF(Position.X - iWeight, Position.Y - iHalf)
					};
							au = poiTriangle;
							break;
						}

						// Mirror of the triangle: the apex and base offsets are negated.
						case LegendMarker.MarkerType.InvTriangle://	 3---2
						{				 //	 \ /		INVERTED TRIANGLE
							//	  1
							PointF[] poiInvTriangle =
								new PointF[] {
										 new PointF(Position.X, Position.Y - 2 *iHalf),
										 new PointF(Position.X + iWeight, Position.Y + iHalf),
										 new PointF(Position.X - iWeight, Position.Y + iHalf)
					};
							au = poiInvTriangle;
							break;
						}

						case LegendMarker.MarkerType.Diamond:// 	  1
						{				// 	1 2		DIAMOND
							PointF[] poiDiamond =
								new PointF[] {
										 new PointF(Position.X, Position.Y - iWeight),
										 new PointF(Position.X + iWeight, Position.Y),
										 new PointF(Position.X, Position.Y + iWeight),
										 new PointF(Position.X - iWeight, Position.Y)
					};
							au = poiDiamond;
							break;
						}

						// Cross and Plus are only stroked, never filled, and leave au null so the
						// polygon step below is skipped. Without a LineStyle they draw nothing.
						case LegendMarker.MarkerType.Cross: //	  1   X
						{				// 	  X
							//	3   2		CROSS
							if (LineStyle != null)
							{
								PointF[] poiData1 =
									new PointF[] {
												 new PointF(Position.X - iWeight, Position.Y - iWeight),
												 new PointF(Position.X + iWeight, Position.Y + iWeight)
						};

								PointF[] poiData2 =
									new PointF[] {
												 new PointF(Position.X - iWeight, Position.Y + iWeight),
												 new PointF(Position.X + iWeight, Position.Y - iWeight)
						};

								// draw outline
								d.StrokePolyline(LineStyle, poiData1, false);
								d.StrokePolyline(LineStyle, poiData2, false);
							}
							break;
						} // case cross: 


						case LegendMarker.MarkerType.Plus: //		- 		PLUS
						{						//	|
							if (LineStyle != null)
							{
								PointF[] poiData1 =
									new PointF[] {
													 new PointF(Position.X - iWeight, Position.Y),
												 new PointF(Position.X + iWeight, Position.Y)
						};

								PointF[] poiData2 =
									new PointF[] {
												 new PointF(Position.X, Position.Y + iWeight),
													 new PointF(Position.X, Position.Y - iWeight)
						};

								d.StrokePolyline(LineStyle, poiData1, false);
								d.StrokePolyline(LineStyle, poiData2, false);
							}
							break;
						} // case plus

						case LegendMarker.MarkerType.Circle: // o	CIRCLE
						{
							// One full turn from 0 to 2π, with iWeight passed as both radius
							// values. Either style may be null here.
							d.FillRingStyled(LineStyle, FillStyle,
								Position, 0, 0, iWeight, iWeight, 0, (float)Math.PI * 2, false);
							break;
						}

						// Point markers are filled with the line colour, so without a LineStyle
						// nothing is drawn for this type.
						case LegendMarker.MarkerType.Point:
						{
							if (LineStyle != null)
								d.FillRingStyled(null, new Backdrop2(LineStyle.Color), 
									Position, 0, 0, iWeight, iWeight, 0, (float)Math.PI * 2, true);
							break;
						}
					}
					// draw the fill for the object
					if (au != null)
					{
						// Polygon types are filled first and stroked after, so the outline lies
						// over the fill.
						if (FillStyle != null)
							d.FillPolygonStyled(FillStyle, au);
						// draw the outline of object
						if (LineStyle != null)
							d.StrokePolyline(LineStyle, au, true);
					}
					break;
			}
		}
	}
}
