/*
 * Fills a rectangle with a multi-stop linear gradient in a straight or diagonal GradientDirection.
 * FillRectangle first handles no colours and a single colour, then rewrites leftward and upward
 * directions as Right, Down or Left|Down with the colours reversed. Straight gradients are cut
 * into bands, each filled by the device context with a two-colour gradient. Diagonals are split
 * into two triangles filled by the base class's FillTriangle.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi
{
	using System.Drawing;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;

	internal sealed class LinearBoxGradientBrush : BoxGradientBrush
	{
		private Color[] _colors;
		private GradientDirection _direction;
		public LinearBoxGradientBrush(Color[] colors, GradientDirection direction)
		{
			_colors = colors;
			_direction = direction;
		}

		public Color[] Colors
		{
			get
			{
				return _colors;
			}
			set
			{
				_colors = value;
			}
		}

		public GradientDirection Direction
		{
			get
			{
				return _direction;
			}
			set
			{
				_direction = value;
			}
		}

		internal override void FillRectangle(DeviceContext deviceContext, Rectangle rectangle)
		{
			Color[] colors = Colors;
			GradientDirection direction = Direction;
			// With no colours, nothing is drawn.
			if (colors == null || colors.Length == 0)
			{
				return;
			}
			// One colour has no gradient, so a temporary SolidBrush fills the whole rectangle and
			// is disposed straight after.
			if (colors.Length == 1)
			{
				var brush = new SolidBrush(colors[0]);
				deviceContext.FillRectangle(brush.Handle, rectangle);
				brush.Dispose();
				return;
			}

			// For example, Left with [A, B, C] becomes Right with [C, B, A], and Right|Up becomes
			// Left|Down with reversed colours.
			switch (direction)
			{
				case GradientDirection.Left:
					colors = ReverseColors(colors);
					direction = GradientDirection.Right;
					break;
				case GradientDirection.Up:
					colors = ReverseColors(colors);
					direction = GradientDirection.Down;
					break;
				case GradientDirection.Left | GradientDirection.Up:
					colors = ReverseColors(colors);
					direction = GradientDirection.Right | GradientDirection.Down;
					break;
				case GradientDirection.Right | GradientDirection.Up:
					colors = ReverseColors(colors);
					direction = GradientDirection.Left | GradientDirection.Down;
					break;
			}

			switch (direction)
			{
				case GradientDirection.Right:
					// n colours make n-1 bands, and band i starts at Width*i/(n-1). With Width 10
					// and 4 colours the starts are 0, 3 and 6, and the first two bands are 3 wide.
					// False is passed for these left-to-right bands.
					for (int i = 0; i < colors.Length - 2; i++)
					{
						deviceContext.FillRectangle(colors[i], colors[i + 1], new Rectangle(rectangle.X + rectangle.Width * i / (colors.Length - 1), rectangle.Y, rectangle.Width * (i + 1) / (colors.Length - 1) - rectangle.Width * i / (colors.Length - 1), rectangle.Height), false);
					}
					// The last band runs to the far edge and takes the rounding remainder, 10 - 6
					// = 4 in the example, so no column is left unfilled.
					deviceContext.FillRectangle(colors[colors.Length - 2], colors[colors.Length - 1], new Rectangle(rectangle.X + rectangle.Width * (colors.Length - 2) / (colors.Length - 1), rectangle.Y, rectangle.Width - rectangle.Width * (colors.Length - 2) / (colors.Length - 1), rectangle.Height), false);
					break;
				case GradientDirection.Down:
					for (int i = 0; i < colors.Length - 2; i++)
					{
						deviceContext.FillRectangle(colors[i], colors[i + 1], new Rectangle(rectangle.X, rectangle.Y + rectangle.Height * i / (colors.Length - 1), rectangle.Width, rectangle.Height * (i + 1) / (colors.Length - 1) - rectangle.Height * i / (colors.Length - 1)), true);
					}
					deviceContext.FillRectangle(colors[colors.Length - 2], colors[colors.Length - 1], new Rectangle(rectangle.X, rectangle.Y + rectangle.Height * (colors.Length - 2) / (colors.Length - 1), rectangle.Width, rectangle.Height - rectangle.Height * (colors.Length - 2) / (colors.Length - 1)), true);
					break;
				case GradientDirection.Left | GradientDirection.Down:
				case GradientDirection.Right | GradientDirection.Down:
					// colors1 gets the first half plus a middle colour, and colors2 gets the
					// middle colour plus the second half: [A, B, C, D] gives [A, B, M] and [M, C,
					// D].
					Color[] colors1 = new Color[colors.Length / 2 + 1];
					Color[] colors2 = new Color[colors.Length / 2 + 1];
					System.Array.Copy(colors, colors1, colors.Length / 2);
					System.Array.Copy(colors, colors.Length - colors.Length / 2, colors2, 1, colors.Length / 2);

					if (colors.Length % 2 == 0)
					{
						// With an even count, the middle colour is the channel-wise average of the
						// two central colours, truncated; for example, R values 255 and 0 give
						// 127.
						Color color = Color.FromArgb((colors[colors.Length / 2 - 1].A + colors[colors.Length / 2].A) / 2, (colors[colors.Length / 2 - 1].R + colors[colors.Length / 2].R) / 2, (colors[colors.Length / 2 - 1].G + colors[colors.Length / 2].G) / 2, (colors[colors.Length / 2 - 1].B + colors[colors.Length / 2].B) / 2);
						colors1[colors1.Length - 1] = color;
						colors2[0] = color;
					}
					else
					{
						// With an odd count, the central colour itself is shared, so [A, B, C]
						// gives [A, B] and [B, C].
						colors1[colors1.Length - 1] = colors2[0] = colors[colors.Length / 2];
					}

					// Reversed so that colors2 runs from the far end back to the middle colour,
					// for example [D, C, M].
					System.Array.Reverse(colors2);

					if (direction == (GradientDirection.Right | GradientDirection.Down))
					{
						// The first triangle starts at the top-left corner and the second at the
						// bottom-right corner; they share the diagonal from top-right to
						// bottom-left.
						FillTriangle(deviceContext, new Point(rectangle.X, rectangle.Y), new Point(rectangle.Right, rectangle.Y), new Point(rectangle.X, rectangle.Bottom), colors1);
						FillTriangle(deviceContext, new Point(rectangle.Right, rectangle.Bottom), new Point(rectangle.X, rectangle.Bottom), new Point(rectangle.Right, rectangle.Y), colors2);
					}
					else
					{
						FillTriangle(deviceContext, new Point(rectangle.Right, rectangle.Y), new Point(rectangle.Right, rectangle.Bottom), new Point(rectangle.X, rectangle.Y), colors1);
						FillTriangle(deviceContext, new Point(rectangle.X, rectangle.Bottom), new Point(rectangle.X, rectangle.Y), new Point(rectangle.Right, rectangle.Bottom), colors2);
					}
					break;
			}
		}
	}
}
