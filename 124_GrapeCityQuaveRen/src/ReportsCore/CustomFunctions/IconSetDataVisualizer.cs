/*
 * Draws one icon of an icon set into a rectangle on an IDrawingCanvas, using an argument array
 * that holds a strip name followed by five flags. RenderIconSet finds the first flag that converts
 * to true. For a name not in standardImageStrips it can load a PNG strip through the
 * ResourceLocator, then clips to the area and builds a transform that either centres one scaled
 * icon or tiles icons at their native size. Each tile goes to RenderIconSetImpl, which tries the
 * loaded strip first and otherwise dispatches by name to a built-in drawer. Built-in icons are
 * laid out in a 360-unit square, and path-based ones are built on a 24-unit grid and scaled by
 * Matrix2Twips, so grid box (5,5,14,14) becomes the shared circle rectangle (75,75,210,210).
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using BackgroundRepeatOption = GrapeCity.QuaveRen.Rendering.GraphicalRenderers.BackgroundRepeatOption;

namespace GrapeCity.QuaveRen.ReportsCore.CustomFunctions
{
	internal static class IconSetDataVisualizer
	{
		/// <summary>
		/// Returns without drawing on any malformed input. The position of the chosen flag selects
		/// the icon: the flag at argIndex k draws icon k-1. For example, {"Arrows", false, true,
		/// false, false, false} skips flag 1 and draws Arrows icon 1. Once one icon has been drawn,
		/// later flags are ignored even if they are true.
		/// </summary>
		internal static void RenderIconSet( RectangleF area, IDrawingCanvas canvas, object[] args, BackgroundRepeatOption? repeatOption, ResourceLocator resourceLocator )
		{
			if ( args == null )
				return;

			if ( args.Length != 6 )
				return;  //Arg's  tatal count

			if ( !( args[ 0 ] is string imageStripName ) || string.IsNullOrEmpty( imageStripName ) )
				return;  //Icon File name is invalid or absent

			for ( int argIndex = 1; argIndex < 6; argIndex++  ) //Iterate from 1 to skip IconSetType
			{
				if ( args[ argIndex ] == null )
					break;	//no need to check further bool values due to their sequence (see CreateIconSetTask ctor)

				bool drawOption;
				// Convert.ToBoolean accepts bools, numbers (non-zero is true) and the strings
				// "True"/"False". Any other object throws InvalidCastException and any other
				// string throws FormatException, and either one ends the scan as if the remaining
				// flags were absent.
				try { drawOption = Convert.ToBoolean( args[ argIndex ] ); }
				catch ( InvalidCastException ) { break; }
				catch ( FormatException ) { break; }

				if ( !drawOption )
					continue;

				// 360 is the side of the square that every built-in drawer uses as its coordinate
				// space. It stays in effect unless an external strip is actually loaded.
				var singleIconSize = new SizeF( 360f, 360f );
				ImageEx iconStripImage = null;
				// Built-in names never reach the locator, so a resource that shares a built-in
				// name is not loaded. The match is case-sensitive, the same as the name switch in
				// RenderIconSetImpl. With no locator or a null stream, iconStripImage stays null
				// and drawing falls through to the name switch.
				if ( resourceLocator != null && !standardImageStrips.Contains( imageStripName ) )
				{
					var stream = resourceLocator.GetResource( new ResourceInfo( imageStripName ) ).Value;
					if ( stream != null )
					{
						//Load image
						iconStripImage = canvas.CreateImage( new ImageInfo( stream, "image/png" ) );
						// For an external strip the tile size becomes one square icon of the strip
						// height; the height is also the scale basis in GetAreaTransform, because
						// each icon is assumed square (width == height).
						singleIconSize = new SizeF( iconStripImage.Size.Height, iconStripImage.Size.Height );
					}
				}

				// A using block on a null reference is legal in C# and disposes nothing. A loaded
				// strip is disposed only after every tile has been drawn.
				using ( iconStripImage )
				{
					try
					{
						// The push is matched by the PopState in finally, so the clip and
						// transform changed below are restored even if a drawer throws.
						canvas.PushState();
						canvas.IntersectClip( area );

						var transform = GetAreaTransform( area, singleIconSize.Height, repeatOption );
						// With System.Numerics row vectors the left matrix applies first, so the
						// area placement is expressed inside the caller's existing transform.
						// areaTransform is kept so that every tile starts again from it instead of
						// compounding offsets.
						var areaTransform = canvas.Transform = transform * canvas.Transform;

						// Without a repeat option exactly one tile is drawn. Otherwise the counts
						// come from GraphicalUtils, based on the area size and the icon size.
						int rowsCount = repeatOption.HasValue ? GraphicalUtils.GetNumberOfRows( repeatOption.Value, area.Height, singleIconSize.Height ) : 1;
						int colsCount = repeatOption.HasValue ? GraphicalUtils.GetNumberOfColumns( repeatOption.Value, area.Width, singleIconSize.Width ) : 1;
						for ( int rowIdx = 0; rowIdx < rowsCount; rowIdx++ )
						{
							for ( int colIdx = 0; colIdx < colsCount; colIdx++ )
							{
								float xPos = colIdx * singleIconSize.Width;
								float yPos = rowIdx * singleIconSize.Height;

								// Tile offsets are in icon units and applied before areaTransform.
								// For example, with a 360-unit icon, tile (row 2, column 1) is
								// shifted by (360, 720) before the area translation.
								canvas.Transform = new Matrix3x2( 1, 0, 0, 1, xPos, yPos ) * areaTransform;

								//Draw an icon
								RenderIconSetImpl( canvas, iconStripImage, argIndex, imageStripName );
							}
						}
						// Leaves the flag loop once the first true flag has been drawn; finally
						// still pops the state.
						break;
					}
					finally
					{
						canvas.PopState();
					}
				}
			}
		}

		/// <summary>
		/// i is the 1-based argIndex, so every drawer receives i-1. The loaded strip wins whenever
		/// it has an icon at that index. If there is no strip, or the index is at or past its icon
		/// count, the name switch runs instead. "Blank" and unknown names draw nothing.
		/// </summary>
		private static void RenderIconSetImpl( IDrawingCanvas canvas, ImageEx stripImage, int i, string imageStripName )
		{
			if ( RenderExternalImage( stripImage, i - 1, canvas ) )
				return;

			switch ( imageStripName )
			{
				case "Blank":
					break;

				case "Arrows":
					DrawArrows( i - 1, canvas );
					break;

				case "GrayArrows":
					DrawGrayArrows( i - 1, canvas );
					break;

				case "Checkbox":
					DrawCheckbox( i - 1, canvas );
					break;

				case "Flags":
					DrawFlags( i - 1, canvas );
					break;

				case "Quarters":
					DrawQuarters( i - 1, canvas );
					break;

				case "Ratings":
					DrawRatings( i - 1, canvas );
					break;

				case "RedToBlack":
					DrawRedToBlack( i - 1, canvas );
					break;

				case "Signs":
					DrawSigns( i - 1, canvas );
					break;

				case "Symbols1":
					DrawSymbol1( i - 1, canvas );
					break;

				case "Symbols2":
					DrawSymbol2( i - 1, canvas );
					break;

				case "TrafficLights":
					DrawTrafficLights( i - 1, canvas );
					break;

				case "3TrafficLights":
					Draw3TrafficLights( i - 1, canvas );
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Example for the non-tiling case: area (0,0,100,50) with iconHeight 360 gives scale
		/// 50/360, so the icon is 50 units square; posx = 0 + 50 - 25 = 25 and posy = 0 + 25 - 25 =
		/// 0, which centres it.
		/// </summary>
		private static Matrix3x2 GetAreaTransform( RectangleF area, float iconHeight, BackgroundRepeatOption? repeatOption )
		{
			// In any tiling mode other than NoRepeat no scale is applied: icons keep their native
			// size, start at the area's top-left, and the caller's clip cuts off partial tiles.
			if ( repeatOption.HasValue && repeatOption.Value != BackgroundRepeatOption.NoRepeat )
				return new Matrix3x2( 1, 0, 0, 1, area.X, area.Y );

			// Uses the shorter side of the area because the icon is treated as square, so it fits
			// without overflow.
			float scale = ( area.Width < area.Height ) ? area.Width / iconHeight : area.Height / iconHeight;
			//At a first step fit scaled icon into area
			float posx = area.X + ( area.Width / 2 ) - ( scale * iconHeight / 2 );
			float posy = area.Y + ( area.Height / 2 ) - ( scale * iconHeight / 2 );
			return new Matrix3x2( scale, 0, 0, scale, posx, posy );
		}

		/// <summary>
		/// Three prebuilt SVG images indexed directly by icon index 0 to 2.
		/// </summary>
		private static readonly SvgImageLite[] Image3TrafficLights = new[]
		{
			SvgImageLite.FromString("<svg><defs><radialGradient id=\"a\" cx=\"8\" cy=\"8\" r=\"10\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#8bcb8a\"/><stop offset=\"1\" stop-color=\"#249009\"/></radialGradient><radialGradient id=\"b\" cx=\"5\" cy=\"5\" r=\"13\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#555353\"/><stop offset=\"1\" stop-color=\"#363434\"/></radialGradient></defs><circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"#363434\"/> <circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"url(#b)\"/> <circle cx=\"11\" cy=\"11\" r=\"6\" fill=\"url(#a)\"/> </svg>", 15f),
			SvgImageLite.FromString("<svg><defs><radialGradient id=\"a\" cx=\"8\" cy=\"8\" r=\"10\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#f8e553\"/><stop offset=\"1\" stop-color=\"#f3cd2a\"/></radialGradient><radialGradient id=\"b\" cx=\"5\" cy=\"5\" r=\"13\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#555353\"/><stop offset=\"1\" stop-color=\"#363434\"/></radialGradient></defs><circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"#363434\"/> <circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"url(#b)\"/> <circle cx=\"11\" cy=\"11\" r=\"6\" fill=\"url(#a)\"/> </svg>", 15f),
			SvgImageLite.FromString("<svg><defs><radialGradient id=\"a\" cx=\"8\" cy=\"8\" r=\"10\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#f57b78\"/><stop offset=\"1\" stop-color=\"#f02e2f\"/></radialGradient><radialGradient id=\"b\" cx=\"5\" cy=\"5\" r=\"13\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#555353\"/><stop offset=\"1\" stop-color=\"#363434\"/></radialGradient></defs><circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"#363434\"/> <circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"url(#b)\"/> <circle cx=\"11\" cy=\"11\" r=\"6\" fill=\"url(#a)\"/> </svg>", 15f)
		};

		/// <summary>
		/// Draws at the tile origin; indexes outside the array draw nothing.
		/// </summary>
		private static void Draw3TrafficLights( int index, IDrawingCanvas canvas )
		{
			if ( index < 0 || index >= Image3TrafficLights.Length )
				return;

			canvas.DrawSvg( 0, 0, Image3TrafficLights[ index ] );
		}

		/// <summary>
		/// Indexes 0 to 3 each pick a fill and border colour for the shared circle; any other index
		/// returns before drawing.
		/// </summary>
		private static void DrawTrafficLights( int index, IDrawingCanvas canvas )
		{
			Color fillColor = Color.Empty;
			Color borderColor = Color.Empty;
			switch ( index )
			{
				case 0:
					fillColor = Color.FromArgb( 255, 97, 189, 122 );
					borderColor = Color.FromArgb( 255, 39, 94, 29 );
					break;

				case 1:
					fillColor = Color.FromArgb( 255, 254, 221, 105 );
					borderColor = Color.FromArgb( 255, 216, 113, 3 );
					break;

				case 2:
					fillColor = Color.FromArgb( 255, 245, 130, 130 );
					borderColor = Color.FromArgb( 255, 144, 39, 27 );
					break;

				case 3:
					fillColor = Color.FromArgb( 255, 57, 57, 57 );
					borderColor = Color.Black;
					break;

				default:
					return;
			}
			// The fill is drawn before the border so that the outline stays visible on top.
			using ( var fillBrush = canvas.CreateSolidBrush( fillColor ) )
				canvas.FillEllipse( fillBrush, new RectangleF( 75f, 75f, 210f, 210f ) );
			using ( var pen = canvas.CreatePen( borderColor ) )
				canvas.DrawEllipse( pen, new RectangleF( 75f, 75f, 210f, 210f ) );
		}

		/// <summary>
		/// Draws a coloured mark with no background circle. Indexes 0 and 1 build open lines and
		/// Widen them into a fillable outline; index 2 is a closed polygon. Any other index returns
		/// before drawing.
		/// </summary>
		private static void DrawSymbol2( int index, IDrawingCanvas canvas )
		{
			Color fillColor = Color.Empty;
			Color borderColor = Color.Empty;
			var path = new PathEx();
			switch ( index )
			{
				case 0:
					fillColor = Color.FromArgb( 255, 114, 196, 136 );
					borderColor = Color.FromArgb( 255, 38, 93, 28 );
					path.AddLines(
						new Vector2( 6, 13 ),
						new Vector2( 11, 18 ),
						new Vector2( 18, 8 )
						);
					// Widen runs before the grid is scaled, so its width is in grid units and
					// grows by 15 together with the points.
					path.Widen( 2 );
					break;

				case 1:
					fillColor = Color.FromArgb( 255, 248, 210, 126 );
					borderColor = Color.FromArgb( 255, 212, 113, 5 );
					path.AddLine( new Vector2( 12, 5 ), new Vector2( 12, 14 ) );
					path.CloseFigure();
					path.AddLine( new Vector2( 12, 18 ), new Vector2( 12, 18 ) );
					path.Widen( 2 );
					break;

				case 2:
					fillColor = Color.FromArgb( 255, 255, 142, 132 );
					borderColor = Color.FromArgb( 255, 142, 41, 29 );
					path.AddLines(
						new Vector2( 12, 10 ),
						new Vector2( 7, 5 ),
						new Vector2( 5, 7 ),
						new Vector2( 10, 12 ),
						new Vector2( 5, 17 ),
						new Vector2( 7, 19 ),
						new Vector2( 12, 14 ),
						new Vector2( 17, 19 ),
						new Vector2( 19, 17 ),
						new Vector2( 14, 12 ),
						new Vector2( 19, 7 ),
						new Vector2( 17, 5 )
						);
					path.CloseFigure();
					break;

				default:
					return;
			}

			// Maps the 24-unit grid onto the 360-unit icon square.
			path.Transform( Matrix2Twips );

			using ( var pen = canvas.CreatePen( borderColor ) )
			using ( var brush = canvas.CreateSolidBrush( fillColor ) )
				canvas.DrawAndFillPath( pen, brush, path );
		}

		/// <summary>
		/// Two switches on the same index: the first picks the circle colours and rejects indexes
		/// outside 0 to 2, and the second draws the white mark on top of the finished circle.
		/// </summary>
		private static void DrawSymbol1( int index, IDrawingCanvas canvas )
		{
			Color fillColor = Color.Empty;
			Color borderColor = Color.Empty;
			switch ( index )
			{
				case 0:
					fillColor = Color.FromArgb( 255, 114, 196, 136 );
					borderColor = Color.FromArgb( 255, 38, 93, 28 );
					break;

				case 1:
					fillColor = Color.FromArgb( 255, 248, 210, 126 );
					borderColor = Color.FromArgb( 255, 212, 113, 5 );
					break;

				case 2:
					fillColor = Color.FromArgb( 255, 255, 142, 132 );
					borderColor = Color.FromArgb( 255, 142, 41, 29 );
					break;

				default:
					return;
			}
			using ( var fillBrush = canvas.CreateSolidBrush( fillColor ) )
				canvas.FillEllipse( fillBrush, new RectangleF( 75f, 75f, 210f, 210f ) );
			using ( var pen = canvas.CreatePen( borderColor ) )
				canvas.DrawEllipse( pen, new RectangleF( 75f, 75f, 210f, 210f ) );

			switch ( index )
			{
				case 0:
					// A pen width of 30 is 2 grid units. The check points (135,180), (165,210),
					// (225,150) are grid (9,12), (11,14), (15,10), the same shape DrawSymbol2
					// widens for index 0.
					using ( var whitePen = canvas.CreatePen( Color.White, 30f ) )
						canvas.DrawLines( whitePen, new PointF( 135f, 180f ), new PointF( 165f, 210f ), new PointF( 225f, 150f ) );
					break;

				case 1:
					using ( var whitePen = canvas.CreatePen( Color.White, 30f ) )
					{
						// Flat caps stop the bar exactly at y 120 and 195, which leaves a visible
						// gap above the dot drawn at y 225 to 255.
						whitePen.StartCap = whitePen.EndCap = LineCap.Flat;
						canvas.DrawLine( whitePen, new PointF( 180f, 120f ), new PointF( 180f, 195f ) );
						using ( var whiteBrush = canvas.CreateSolidBrush( Color.White ) )
							canvas.FillEllipse( whiteBrush, new RectangleF( 165f, 225f, 30f, 30f ) );
					}
					break;

				case 2:
					using ( var whitePen = canvas.CreatePen( Color.White, 30f ) )
					{
						canvas.DrawLine( whitePen, new PointF( 135f, 135f ), new PointF( 225f, 225f ) );
						canvas.DrawLine( whitePen, new PointF( 135f, 225f ), new PointF( 225f, 135f ) );
					}
					break;

			}
		}

		/// <summary>
		/// Index 0 is the shared circle, index 1 a triangle with its apex at grid (12,5), and index
		/// 2 a four-point diamond around the centre. Other indexes draw nothing.
		/// </summary>
		private static void DrawSigns( int index, IDrawingCanvas canvas )
		{
			switch ( index )
			{
				case 0:
					using ( var fillBrush = canvas.CreateSolidBrush( Color.FromArgb( 255, 97, 189, 122 ) ) )
						canvas.FillEllipse( fillBrush, new RectangleF( 75f, 75f, 210f, 210f ) );
					using ( var borderPen = canvas.CreatePen( Color.FromArgb( 255, 39, 94, 29 ) ) )
						canvas.DrawEllipse( borderPen, new RectangleF( 75f, 75f, 210f, 210f ) );
					break;
				case 1:
					{
						var path = new PathEx();
						path.AddLines(
							new Vector2( 12f, 5f ),
							new Vector2( 5f, 19f ),
							new Vector2( 19f, 19f )
						);
						path.Transform( Matrix2Twips );
						path.CloseFigure();
						using ( var fillBrush = canvas.CreateSolidBrush( Color.FromArgb( 255, 254, 221, 105 ) ) )
						using ( var borderPen = canvas.CreatePen( Color.FromArgb( 255, 216, 113, 3 ) ) )
							canvas.DrawAndFillPath( borderPen, fillBrush, path );
						break;
					}

				case 2:
					{
						var path = new PathEx();
						path.AddLines(
							new Vector2( 12f, 5f ),
							new Vector2( 5f, 12f ),
							new Vector2( 12f, 19f ),
							new Vector2( 19f, 12f )
						);
						path.Transform( Matrix2Twips );
						path.CloseFigure();
						using ( var fillBrush = canvas.CreateSolidBrush( Color.FromArgb( 255, 245, 130, 130 ) ) )
						using ( var borderPen = canvas.CreatePen( Color.FromArgb( 255, 144, 39, 27 ) ) )
							canvas.DrawAndFillPath( borderPen, fillBrush, path );
						break;
					}
				default:
				break;
			}
		}

		/// <summary>
		/// Indexes 0 to 3 pick circle colours; any other index returns before drawing.
		/// </summary>
		private static void DrawRedToBlack( int index, IDrawingCanvas canvas )
		{
			Color fillColor = Color.Empty;
			Color borderColor = Color.Empty;
			switch ( index )
			{
				case 0:
					fillColor = Color.Red;
					borderColor = Color.FromArgb( 255, 214, 0, 0 );
					break;

				case 1:
					fillColor = Color.FromArgb( 255, 254, 141, 137 );
					borderColor = Color.FromArgb( 255, 238, 138, 136 );
					break;

				case 2:
					fillColor = Color.FromArgb( 255, 181, 181, 181 );
					borderColor = Color.FromArgb( 255, 167, 167, 167 );
					break;

				case 3:
					fillColor = borderColor = Color.Black;
					break;
				default:
					return;
			}
			using ( var fillBrush = canvas.CreateSolidBrush( fillColor ) )
				canvas.FillEllipse( fillBrush, new RectangleF( 75f, 75f, 210f, 210f ) );
			using ( var pen = canvas.CreatePen( borderColor ) )
				canvas.DrawEllipse( pen, new RectangleF( 75f, 75f, 210f, 210f ) );
		}

		/// <summary>
		/// Five rating levels. Each case fills its own background and sets borderColor, and the
		/// single border after the switch outlines whichever was drawn. Indexes 1 and 3 fill a half
		/// circle over a white circle, with a null pen so that only the fill is painted.
		/// </summary>
		private static void DrawRatings( int index, IDrawingCanvas canvas )
		{
			Color borderColor = Color.Empty;
			var path = new PathEx();
			switch ( index )
			{
				case 0:
					using ( var redBrush = canvas.CreateSolidBrush( Color.Red ) )
						canvas.FillEllipse( redBrush, new RectangleF( 75f, 75f, 210f, 210f ) );
					using ( var whiteBrush = canvas.CreateSolidBrush( Color.White ) )
						canvas.FillEllipse( whiteBrush, new RectangleF( 150f, 150f, 60f, 60f ) );
					borderColor = Color.FromArgb( 255, 214, 0, 0 );
					break;

				case 1:
					{
						using ( var whiteBrush = canvas.CreateSolidBrush( Color.White ) )
							canvas.FillEllipse( whiteBrush, new RectangleF( 75f, 75f, 210f, 210f ) );

						// The arc uses the grid box (5,5,14,14), the same box as the circle, so
						// after scaling the half fill lines up exactly with the circle edge.
						path.AddArc( 5f, 5f, 14f, 14f, 0f, -180f );
						path.Transform( Matrix2Twips );

						using ( var redBrush = canvas.CreateSolidBrush( Color.Red ) )
							canvas.DrawAndFillPath( null, redBrush, path );

						borderColor = Color.FromArgb( 255, 214, 0, 0 );
					}
					break;

				case 2:
					using ( var blackBrush = canvas.CreateSolidBrush( Color.Black ) )
						canvas.FillEllipse( blackBrush, new RectangleF( 75f, 75f, 210f, 210f ) );
					borderColor = Color.Black;
					break;

				case 3:
					{
						using ( var whiteBrush = canvas.CreateSolidBrush( Color.White ) )
							canvas.FillEllipse( whiteBrush, new RectangleF( 75f, 75f, 210f, 210f ) );

						path.AddArc( 5f, 5f, 14f, 14f, 0f, -180f );
						path.Transform( Matrix2Twips );

						using ( var blackBrush = canvas.CreateSolidBrush( Color.Black ) )
							canvas.DrawAndFillPath( null, blackBrush, path );

						borderColor = Color.Black;
						break;
					}

				case 4:
					using ( var whiteBrush = canvas.CreateSolidBrush( Color.White ) )
						canvas.FillEllipse( whiteBrush, new RectangleF( 75f, 75f, 210f, 210f ) );
					borderColor = Color.Black;
					break;

				default:
					return;
			}
			using ( var borderPen = canvas.CreatePen( borderColor ) )
				canvas.DrawEllipse( borderPen, new RectangleF( 75f, 75f, 210f, 210f ) );
		}

		/// <summary>
		/// Paints a white circle, then a black pie covering the fraction for the index, then a
		/// black border on top. Index 0 fills the full circle, 1 a 270-degree arc closed through
		/// the centre (12,12), 2 a half arc closed by its chord through the centre, and 3 a
		/// 90-degree wedge. Any other index leaves the path empty, so only the white circle and its
		/// border appear.
		/// </summary>
		private static void DrawQuarters( int index, IDrawingCanvas canvas )
		{
			var path = new PathEx();
			switch ( index )
			{
				case 0:
					path.AddEllipse( 5, 5, 14, 14 );
					break;

				case 1:
					path.AddArc( 5, 5, 14, 14, -90, 270 );
					path.AddLineTo( new Vector2( 12, 12 ) );
					break;

				case 2:
					path.AddArc( 5, 5, 14, 14, -90, 180 );
					break;

				case 3:
					path.AddArc( 5, 5, 14, 14, -90, 90 );
					path.AddLineTo( new Vector2( 12, 12 ) );
					break;
			}
			path.Transform( Matrix2Twips );
			path.CloseFigure();

			using ( var fillBrush = canvas.CreateSolidBrush( Color.White ) )
				canvas.FillEllipse( fillBrush, new RectangleF( 75f, 75f, 210f, 210f ) );

			using ( var pathBrush = canvas.CreateSolidBrush( Color.Black ) )
				canvas.DrawAndFillPath( null, pathBrush, path );

			using ( var borderPen = canvas.CreatePen( Color.Black ) )
				canvas.DrawEllipse( borderPen, new RectangleF( 75f, 75f, 210f, 210f ) );
		}

		/// <summary>
		/// All three indexes share one flag outline and differ only in colour. The pole is drawn
		/// last so that it lies over the flag; it runs from grid (5,5) to (11,20).
		/// </summary>
		private static void DrawFlags( int index, IDrawingCanvas canvas )
		{
			Color fillColor, borderColor;
			switch ( index )
			{
				case 0:
					fillColor = Color.FromArgb( 255, 153, 211, 124 );
					borderColor = Color.FromArgb( 255, 88, 140, 75 );
					break;

				case 1:
					fillColor = Color.FromArgb( 255, 247, 218, 121 );
					borderColor = Color.FromArgb( 255, 176, 160, 117 );
					break;

				case 2:
					fillColor = Color.FromArgb( 255, 245, 121, 124 );
					borderColor = Color.FromArgb( 255, 212, 65, 31 );
					break;

				default:
					return;  //Index out of range
			}

			var path = new PathEx();
			path.AddBeziers(
			 new Vector2( 6, 6 ),
			 new Vector2( 11, 2 ),
			 new Vector2( 12, 12 ),
			 new Vector2( 18, 10 ),
			 new Vector2( 17, 12 ),
			 new Vector2( 15, 13 ),
			 new Vector2( 13, 13 ),
			 new Vector2( 12, 13 ),
			 new Vector2( 11, 12 ),
			 new Vector2( 8, 11 )
			 );
			path.Transform( Matrix2Twips );
			path.CloseFigure();

			using ( var fillBrush = canvas.CreateSolidBrush( fillColor ) )
			using ( var borderPen = canvas.CreatePen( borderColor ) )
				canvas.DrawAndFillPath( borderPen, fillBrush, path );

			using ( var lastFlagPen = canvas.CreatePen( Color.Black ) )
				canvas.DrawLine( lastFlagPen, new PointF( 75f, 75f ), new PointF( 165f, 300f ) );
		}

		/// <summary>
		/// Only indexes 0 and 1 draw. The box spans 90 to 270, which centres a 180-unit square in
		/// the 360-unit icon. Index 0 adds a green check mark at the same points as the DrawSymbol1
		/// check.
		/// </summary>
		private static void DrawCheckbox( int index, IDrawingCanvas canvas )
		{

			if ( index < 0 || index > 1 )
				return;

			using ( var boxBrush = canvas.CreateSolidBrush( Color.White ) )
				canvas.FillRectangle( boxBrush, new RectangleF( 90f, 90f, 180f, 180f ) );

			using ( var boxPen = canvas.CreatePen( Color.FromArgb( 255, 26, 79, 127 ) ) )
				canvas.DrawRectangle( boxPen, new RectangleF( 90f, 90f, 180f, 180f ) );

			if ( index == 0 )
			{
				using ( var checkPen = canvas.CreatePen( Color.FromArgb( 255, 31, 160, 31 ), 30f ) )
					canvas.DrawLines( checkPen, new PointF( 135f, 180f ), new PointF( 165f, 210f ), new PointF( 225f, 150f ) );
			}
		}

		/// <summary>
		/// Scale of 15 with no offset, so a 24-unit grid maps onto the 360-unit icon square.
		/// </summary>
		private static readonly Matrix3x2 Matrix2Twips = new Matrix3x2( 15, 0, 0, 15, 0, 0 );

		/// <summary>
		/// Index 0 has one colour pair, indexes 1 to 3 share a second and index 4 has a third. The
		/// shape for each index comes from BuildArrow.
		/// </summary>
		private static void DrawArrows( int index, IDrawingCanvas canvas )
		{
			Color fillColor = Color.Empty;
			Color borderColor = Color.Empty;
			switch ( index )
			{
				case 0:
					fillColor = Color.FromArgb( 255, 103, 185, 121 );
					borderColor = Color.FromArgb( 255, 50, 102, 38 );
					break;

				case 1:
				case 2:
				case 3:
					fillColor = Color.FromArgb( 255, 240, 213, 108 );
					borderColor = Color.FromArgb( 255, 207, 119, 17 );
					break;

				case 4:
					fillColor = Color.FromArgb( 255, 231, 121, 116 );
					borderColor = Color.FromArgb( 255, 144, 54, 38 );
					break;

				default:
					return;
			}
			using ( var fillBrush = canvas.CreateSolidBrush( fillColor ) )
			using ( var borderPen = canvas.CreatePen( borderColor ) )
				canvas.DrawAndFillPath( borderPen, fillBrush, BuildArrow( index ) );
		}

		/// <summary>
		/// Same five shapes as DrawArrows, all in a single gray fill and border.
		/// </summary>
		private static void DrawGrayArrows( int index, IDrawingCanvas canvas )
		{
			if ( index < 0 || index > 4)
				return;
			using ( var fillBrush = canvas.CreateSolidBrush( Color.FromArgb( 255, 160, 160, 160 ) ) )
			using ( var borderPen = canvas.CreatePen( Color.FromArgb( 255, 64, 64, 64 ) ) )
				canvas.DrawAndFillPath( borderPen, fillBrush, BuildArrow( index ) );
		}

		/// <summary>
		/// Builds closed arrow outlines on the 24-unit grid. Indexes 0, 2 and 4 put the tip at
		/// (12,5), (19,12) and (12,19); indexes 1 and 3 put a right-angle corner at (19,5) and
		/// (19,19). Any other index yields an empty path, but both callers filter the index before
		/// calling.
		/// </summary>
		private static PathEx BuildArrow( int index )
		{
			var path = new PathEx();
			switch ( index )
			{
				case 0:
					path.AddLines(
						new Vector2( 9, 19 ),
						new Vector2( 15, 19 ),
						new Vector2( 15, 11 ),
						new Vector2( 19, 11 ),
						new Vector2( 12, 5 ),
						new Vector2( 5, 11 ),
						new Vector2( 9, 11 ) );
					break;

				case 1:
					path.AddLines(
						new Vector2( 8, 5 ),
						new Vector2( 19, 5 ),
						new Vector2( 19, 16 ),
						new Vector2( 16, 12 ),
						new Vector2( 9, 19 ),
						new Vector2( 5, 15 ),
						new Vector2( 12, 8 )
						);
					break;

				case 2:
					path.AddLines(
						new Vector2( 5, 9 ),
						new Vector2( 5, 15 ),
						new Vector2( 12, 15 ),
						new Vector2( 12, 19 ),
						new Vector2( 19, 12 ),
						new Vector2( 12, 5 ),
						new Vector2( 12, 9 )
						);
					break;

				case 3:
					path.AddLines(
						new Vector2( 8, 19 ),
						new Vector2( 19, 19 ),
						new Vector2( 19, 8 ),
						new Vector2( 16, 13 ),
						new Vector2( 9, 5 ),
						new Vector2( 5, 9 ),
						new Vector2( 12, 16 )
						);
					break;

				case 4:
					path.AddLines(
						new Vector2( 9, 5 ),
						new Vector2( 15, 5 ),
						new Vector2( 15, 13 ),
						new Vector2( 19, 13 ),
						new Vector2( 12, 19 ),
						new Vector2( 5, 13 ),
						new Vector2( 9, 13 )
						);
					break;
			}
			path.Transform( Matrix2Twips );
			path.CloseFigure();
			return path;
		}

		/// <summary>
		/// These names match the cases of the RenderIconSetImpl switch. The list is used only to
		/// skip the resource lookup for names that are drawn in code.
		/// </summary>
		private static readonly string[] standardImageStrips = new[] { "Blank", "Arrows", "GrayArrows", "Checkbox", "Flags", "Quarters", "Ratings", "RedToBlack", "Signs", "Symbols1", "Symbols2", "TrafficLights", "3TrafficLights" };

		/// <summary>
		/// Example: an 80x16 strip holds 80/16 = 5 icons. Index 2 clips to (0,0,16,16) and draws
		/// the strip at x = -32, so the third icon lands inside the clip. Returns false with no
		/// strip or an out-of-range index, which lets the caller fall back to the name switch.
		/// </summary>
		private static bool RenderExternalImage( ImageEx stripImage, int index, IDrawingCanvas canvas )
		{
			if ( stripImage != null )
			{
				var size = stripImage.Size;
				// Integer truncation ignores a partial icon at the right end of the strip.
				var iconsCount = ( int )( size.Width / size.Height );
				if ( index < 0 || index >= iconsCount )
					return false;

				var imageSize = size.Height; //now icons in icon strip have equal widths and heights
				var iconSize = size.Height;

				// Pushes state so that the per-icon clip does not narrow the clip for the next
				// tile.
				canvas.PushState();
				canvas.IntersectClip( new RectangleF( 0, 0, imageSize, iconSize ) );
				canvas.DrawImage( stripImage, -imageSize * index, 0, size.Width, size.Height, 100f );
				canvas.PopState();

				return true;
			}
			return false;
		}
	}
}
