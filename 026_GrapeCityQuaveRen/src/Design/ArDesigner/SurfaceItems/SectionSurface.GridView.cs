/*
 * Draws a section's design-time grid: either fine grid lines or a cached one-unit tile of dot
 * crosses, and then heavier major lines at every whole inch or centimetre. The constructor copies
 * the parent's size and the grid colours, DPI, subdivisions and units from Globals. Changed
 * compares that copy with the current values so the owner can replace an out-of-date instance. The
 * dot tile is built lazily by PrepareImage and thrown away on every zoom change, because the cross
 * weight depends on zoom. Dispose frees the tile and unsubscribes from the zoom event, so every
 * instance must be disposed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using DataDynamics.Globalization;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal partial class SectionSurface
	{
		/// <summary>
		/// Encapsulate the logic of drawing report grid.
		/// </summary>
		private sealed class GridView : System.IDisposable
		{
			private readonly SectionSurface _parent;
			private readonly int _width;
			private readonly int _height;
			private readonly Color _regularLineColor;
			private readonly Color _majorLineColor;
			private readonly SizeF _size;
			private readonly Size _gridSize;
			private readonly MeasurementUnits _units;

			/// <summary>
			/// Cached tile covering one unit cell, used only in dot mode. It stays null until the
			/// first dots draw and is reset to null by ClearImage.
			/// </summary>
			private Image _image;

			/// <summary>
			/// Create instance of <see cref="GridView"/> class.
			/// </summary>
			/// <param name="parent">Parent <see cref="SectionSurface"/></param>
			public GridView(SectionSurface parent)
			{
				_parent = parent;
				_width = _parent.Bounds.Width;
				_height = _parent.Bounds.Height;
				_regularLineColor = Globals.RegularGridLineColor;
				_majorLineColor = Globals.MajorGridLineColor;
				_size = new SizeF(Globals.dpiX, Globals.dpiY);
				_gridSize = new Size(Globals.GridX, Globals.GridY);
				_units = Globals.DesignUnits;
				// Dispose removes this handler again; without that, the design view would keep
				// this grid alive.
				_parent.DesignSurfaceView.OnZoomChanged += OnZoomChanged;
			}

			/// <summary>
			/// Get value indicating if any settings that affect view of grid were changed after last call.
			/// </summary>
			public bool Changed
			{
				get
				{
					// True as soon as any copied value differs from its live source, which tells
					// the Grid property on the parent to build a new instance.
					return _width != _parent.Width
						|| _height != _parent.Bounds.Height
						|| _regularLineColor != Globals.RegularGridLineColor
						|| _majorLineColor != Globals.MajorGridLineColor
						|| _size.Width != Globals.dpiX
						|| _size.Height != Globals.dpiY
						|| _gridSize.Width != Globals.GridX
						|| _gridSize.Height != Globals.GridY
						|| _units != Globals.DesignUnits;
				}
			}

			/// <summary>
			/// Draw grid on specified canvas.
			/// </summary>
			/// <param name="graphics">Provide canvas for drawing.</param>
			/// <param name="gridMode">Provide grid mode to defile how draw grid.</param>
			public void Draw(Graphics graphics, GridMode gridMode)
			{
				// The size is taken at construction, so a section that was empty then draws
				// nothing until the grid is rebuilt.
				if (_width == 0 || _height == 0)
				{
					return;
				}

				// Maps the parent's corners to screen coordinates and back to the parent's local
				// space, then converts the result to inches, so later extents are in report units.
				Point start = _parent.DesignSurfaceView.LocalToScreen(_parent, new Point(0, 0));
				Point end = _parent.DesignSurfaceView.LocalToScreen(_parent, new Point(_parent.Bounds.Right, _parent.Bounds.Bottom));

				Rectangle parentScreenBounds = new Rectangle(start.X, start.Y, end.X - start.X, end.Y - start.Y);
				RectangleF parentBounds = DataDynamics.Globalization.Globals.DeviceToInches(_parent.DesignSurfaceView.ScreenToLocal(parentScreenBounds, _parent));

				float zoom = _parent.DesignSurfaceView.Zoom;
				// Rounds the right edge up to the next whole unit past it. Example with inches at
				// zoom 1: Right 3.4 gives Truncate(3.4)+1 = 4, so columns are stepped until 4.
				float scaledX = (float)(System.Math.Truncate(parentBounds.Right / Inches) + 1) * Inches * zoom;
				float scaledY = (float)(System.Math.Truncate(parentBounds.Bottom / Inches) + 1) * Inches * zoom;

				// Coordinates below already carry the zoom through Inches, so the canvas scale is
				// divided by zoom for the drawing and multiplied back at the end.
				graphics.ScaleTransform(1.0f / zoom, 1.0f / zoom);
				if (gridMode == GridMode.Dots)
				{
					Image image = PrepareImage(zoom);
					// Repeats the cached tile once per unit cell.
					for (float x = 0; x < scaledX; x += Inches)
					{
						for (float y = 0; y < scaledY; y += Inches)
						{
							graphics.DrawImage(image, x * Globals.dpiX, y * Globals.dpiY);
						}
					}
				}
				else
				{
					// Minor step in pixels: one unit split into GridX parts, times DPI. Example:
					// inches at zoom 1, GridX 16 and 96 DPI gives 1/16 × 96 = 6 px.
					float xdx = Inches / _gridSize.Width;
					float ydx = Inches / _gridSize.Height;
					float xdxD = xdx * _size.Width;
					float ydxD = ydx * _size.Width;

					for (float x = 0; x <= _width * zoom; x += xdxD)
					{
						for (float y = 0; y <= _height * zoom; y += ydxD)
						{
							// Each cell draws only its top and left edges; the next cell supplies
							// the rest. The +0.5 offsets centre the one-pixel lines on pixel rows
							// and columns.
							using (Pen pen = new Pen(_regularLineColor))
							{
								graphics.DrawLine(pen, x + 0.5f, y + 0.5f, x + 0.5f + xdxD, y + 0.5f);
								graphics.DrawLine(pen, x + 0.5f, y + 0.5f, x + 0.5f, y + 0.5f + ydxD);
							}
						}
					}
				}

				// drawing major lines
				for (float x = 0; x < scaledX; x += Inches)
				{
					for (float y = 0; y < scaledY; y += Inches)
					{
						float dx = x * Globals.dpiX;
						float dy = y * Globals.dpiY;
						using (Pen pen = new Pen(_majorLineColor))
						{
							// The row at y 0 and the column at x 0 are skipped, so no major line
							// is drawn along the section's top or left border.
							if (dy != 0)
							{
								graphics.DrawLine(pen, dx + 0.5f, dy + 0.5f, dx + 0.5f + Inches * Globals.dpiX, dy + 0.5f);
							}
							if (dx != 0)
							{
								graphics.DrawLine(pen, dx + 0.5f, dy + 0.5f, dx + 0.5f, dy + 0.5f + Inches * Globals.dpiY);
							}
						}
					}
				}
				// Restores the scale divided out at the start of Draw.
				graphics.ScaleTransform(zoom, zoom);
			}

			/// <summary>
			/// Create image on first call or return cached.
			/// </summary>
			/// <param name="zoom">Zoom taking into account, when image is being created.
			/// The other cases image is used in conjuction with change of zoom forced new creation of image anyway.</param>
			/// <returns>readonly image</returns>
			private Image PrepareImage(float zoom)
			{
				// The zoom argument only matters when building the tile; a zoom change clears the
				// cache, so a cached tile always matches the current zoom.
				if (_image != null)
				{
					return _image;
				}

				float imageWidth = Inches;
				float xdx = imageWidth / _gridSize.Width;
				float ydx = imageWidth / _gridSize.Height;
				float point_mult = _size.Width;
				float xdxD = xdx * point_mult;
				float ydxD = ydx * point_mult;

				// The tile is one unit square in pixels, rounded to the nearest pixel, e.g. 1 inch
				// × 96 DPI + 0.5 gives 96.
				_image = new Bitmap((int)(imageWidth * Globals.dpiX + 0.5),
					(int)(imageWidth * Globals.dpiY + 0.5));
				using (Graphics tGraphics = Graphics.FromImage(_image))
				{
					using (Pen pen = new Pen(_regularLineColor))
					{
						pen.Alignment = PenAlignment.Inset;
						// The cross grows with zoom, from 1 px below zoom 2 to 7 px at zoom 8 and
						// above.
						using (GridCross gridCross = new GridCross(zoom, Globals.DotColor))
						{
							// Dots start one step in from the edge. The tolerant compare still
							// places the last dot when accumulated float steps land just past the
							// image width.
							for (float x = xdxD; CompareFloats(x, _image.Width) <= 0; x += xdxD)
							{
								for (float y = ydxD; CompareFloats(y, _image.Height) <= 0; y += ydxD)
								{
									gridCross.Draw(tGraphics, (int)(x + 0.5), (int)(y + 0.5));
								}
							}
						}
					}
				}
				return _image;
			}

			private float Inches
			{
				get
				{
					// Length of one design unit at the current zoom: 1 inch, or 1 divided by
					// Globals.CmToInch in metric mode, times zoom.
					float inch = 1.0f;
					if (_units == MeasurementUnits.Metric)
					{
						inch /= Globals.CmToInch;
					}
					return inch * _parent.DesignSurfaceView.Zoom;
				}
			}

			public void Dispose()
			{
				ClearImage();
				_parent.DesignSurfaceView.OnZoomChanged -= OnZoomChanged;
			}

			/// <summary>
			/// A zoom change makes the tile's scale and cross weight stale, so it is dropped and
			/// rebuilt on the next dots draw.
			/// </summary>
			private void OnZoomChanged(object sender, System.EventArgs e)
			{
				ClearImage();
			}

			private void ClearImage()
			{
				if (_image != null)
				{
					_image.Dispose();
					_image = null;
				}
			}

			/// <summary>
			/// Returns 0 when the two values are within 0.001 of each other, otherwise the sign of
			/// f1 − f2.
			/// </summary>
			private static int CompareFloats(float f1, float f2)
			{
				float delta = System.Math.Abs(f1 - f2);
				return delta < 0.001f ? 0 : System.Math.Sign(f1 - f2);
			}
		}
	}
}
