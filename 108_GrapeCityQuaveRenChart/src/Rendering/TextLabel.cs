/*
 * Draws one text string inside a chart element, shrinking the font when the framed content
 * overflows the client area and shifting the text toward the side named by Placement.
 * MeasureContent sizes the text with the label's own style. A single TextShape is kept, and its
 * style and position are overwritten on each call.
 */
using System;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class TextLabel : ChartElement2
	{
		private TextShape shape;
		private bool isHidden;
		private Alignment placement;

		public TextLabel()
		{
			shape = new TextShape(new TextStyle(), ClientBounds.Location, string.Empty);
		}

		public bool IsHidden
		{
			get
			{
				return isHidden;
			}
			set
			{
				isHidden = value;
			}
		}

		public string Text
		{
			get
			{
				return shape.Text;
			}
			set
			{
				shape.Text = value;
			}
		}

		public Alignment Placement
		{
			get
			{
				return placement;
			}
			set
			{
				placement = value;
			}
		}

		private static bool IsAnyOf(Alignment value, Alignment first, Alignment second, Alignment third)
		{
			return (value == first || value == second || value == third);
		}

		protected override void DrawContent(ChartRendererBase renderer)
		{
			if (MouseHandler != null)
			{
				renderer.OnFlush();
			}

			base.DrawContent(renderer);
			if (Text != null && Text.Length != 0)
			{
				LabelStyle style = LabelFormat;
				bool fontFailed = false;
				System.Drawing.RectangleF frameRect = new System.Drawing.RectangleF(System.Drawing.PointF.Empty, ContentSize);
				if (base.Frame != null)
				{
					base.Frame.AdjustRectangle(ref frameRect, true);
				}

				// Shrinks only when the framed text exceeds the client area by more than 3 units
				// in either direction.
				if (frameRect.Width > ClientBounds.Width + 3 || frameRect.Height > ClientBounds.Height + 3)
				{
					style = new LabelStyle();
					style.Angle = LabelFormat.Angle;
					style.Color = LabelFormat.Color;
					style.Font = LabelFormat.Font;
					// The extra 1 in each divisor keeps the ratio slightly low; client 100x20 and
					// frame 150x30 give min(100/151, 20/31) ≈ 0.645, so a 12-point font becomes
					// about 7.7.
					float scale = Math.Min(ClientBounds.Width / (frameRect.Width + 1), ClientBounds.Height / (frameRect.Height + 1));
					GrapeCity.QuaveRen.Chart.Drawing.Font font = style.Font;
					if (scale < 1)
					{
						try
						{
							// Keeps the stored original font name when there is one and never goes
							// below size 1; if construction throws, the old font stays and the
							// text is not drawn.
							style.Font = new Drawing.Font(!string.IsNullOrEmpty(font.OriginalFontName) ? font.OriginalFontName : font.Name, Math.Max(font.Size * scale, 1), font.Style, font.Unit, font.GdiCharSet, font.GdiVerticalFont);
						}
						catch
						{
							style.Font = font;
							fontFailed = true;
						}
					}
				}

				// A centre anchor makes Position the text's midpoint, so the offsets below move
				// that midpoint.
				shape.Style = style.CreateStyle();
				shape.Style.Anchor = TextAnchor.Center;
				var textBounds = GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(shape, false));
				var bounds = Bounds;
				// With bounds 100 wide at Left 0 and text 40 wide, the centre is 50 and dx is 30,
				// so a left placement puts the centre at 20 and the text's left edge at 0.
				var position = new System.Drawing.PointF((float)Math.Floor(bounds.Left + bounds.Width / 2), (float)Math.Floor(bounds.Top + bounds.Height / 2));
				var dx = (float)Math.Ceiling(bounds.Width / 2 - textBounds.Width / 2);
				var dy = (float)Math.Ceiling(bounds.Height / 2 - textBounds.Height / 2);

				if (IsAnyOf(Placement, Alignment.Left, Alignment.BottomLeft, Alignment.TopLeft))
				{
					position.X -= dx;
				}
				else if (IsAnyOf(Placement, Alignment.Right, Alignment.TopRight, Alignment.BottomRight))
				{
					position.X += dx;
				}

				if (IsAnyOf(Placement, Alignment.Top, Alignment.TopLeft, Alignment.TopRight))
				{
					position.Y -= dy;
				}
				else if (IsAnyOf(Placement, Alignment.Bottom, Alignment.BottomLeft, Alignment.BottomRight))
				{
					position.Y += dy;
				}

				shape.Position = position;
				if (!fontFailed)
				{
					renderer.DrawItem(shape);
				}
			}

			if (MouseHandler != null)
			{
				renderer.OnRegisterMouseHandler(MouseHandler);
			}
		}

		/// <summary>
		/// Returns a zero size for null or empty text; otherwise it returns the bounds of the
		/// renderer's outline points, each side rounded up.
		/// </summary>
		protected override System.Drawing.SizeF MeasureContent(ChartRendererBase renderer)
		{
			System.Drawing.RectangleF bounds = System.Drawing.RectangleF.Empty;
			if (Text != null && Text.Length != 0)
			{
				shape.Style = LabelFormat.CreateStyle();
				bounds = GeometryUtil.GetQuadBounds(renderer.OnGetCurvePoints(shape, false));
			}

			return new System.Drawing.SizeF((float)Math.Ceiling(bounds.Size.Width), (float)Math.Ceiling(bounds.Size.Height));
		}

		/// <summary>
		/// Gives 1 when hidden and 0 when shown, the reverse of OffsetY.
		/// </summary>
		public override float OffsetX
		{
			get
			{
				if (!IsHidden)
				{
					return 0f;
				}
				else
				{
					return 1;
				}
			}
		}

		public override float OffsetY
		{
			get
			{
				if (!IsHidden)
				{
					return 1;
				}

				return 0;
			}
		}
	}
}
