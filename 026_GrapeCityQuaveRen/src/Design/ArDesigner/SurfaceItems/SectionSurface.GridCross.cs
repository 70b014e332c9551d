using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems
{
	internal partial class SectionSurface
	{
		/// <summary>
		/// Cross for dotted grid.
		/// </summary>
		private sealed class GridCross : IDisposable
		{
			private readonly Color _color;
			private readonly int _weight;
			private readonly Image _image;

			/// <summary>
			/// Create instance of <see cref="GridCross"/> class.
			/// </summary>
			/// <param name="zoom">Parent Zoom.</param>
			/// <param name="color">Color of grid line.</param>
			public GridCross(float zoom, Color color)
			{
				_color = color;
				_weight = 1;
				// The cross grows with the zoom: 1 pixel below 2x, then 3, 5 and 7 pixels at 2x,
				// 4x and 8x and above.
				if (zoom >= 8)
				{
					_weight = 7;
				}
				else if (zoom >= 4)
				{
					_weight = 5;
				}
				else if (zoom >= 2)
				{
					_weight = 3;
				}
				_image = new Bitmap(Size.Width, Size.Height);
				using (Graphics g = Graphics.FromImage(_image))
				{
					CreateImage(g);
				}
			}

			/// <summary>
			/// Image size.
			/// </summary>
			private Size Size
			{
				get { return new Size(_weight, _weight); }
			}

			/// <summary>
			/// Create cross image on graphics.
			/// </summary>
			/// <param name="graphics">Graphics context.</param>
			private void CreateImage(Graphics graphics)
			{
				// A one-pixel cross is a single filled dot.
				if (Size.Width == 1 || Size.Height == 1)
				{
					graphics.Clear(_color);
					return;
				}

				using (Pen pen = new Pen(_color))
				{
					// The weight is odd, so weight / 2 is the exact middle pixel; for example, a
					// weight of 5 puts the middle at 2.
					graphics.DrawLine(pen, _weight / 2, 0, _weight / 2, _weight - 1);
					graphics.DrawLine(pen, 0, _weight / 2, _weight - 1, _weight / 2);
				}
			}

			/// <summary>
			/// Draw cross on specified graphics.
			/// </summary>
			/// <param name="graphics">Provide canvas for drawing.</param>
			/// <param name="x">Horizontal coordinate.</param>
			/// <param name="y">Vertical coordinate.</param>
			public void Draw(Graphics graphics, float x, float y)
			{
				if (_image != null)
				{
					// The image is offset by half its size so the cross is centered on the point.
					graphics.DrawImage(_image,
										x - Size.Width / 2,
										y - Size.Height / 2);
				}
			}

			public void Dispose()
			{
				if (_image != null)
				{
					_image.Dispose();
				}
			}
		}
	}
}
