using System;
using System.Drawing;
using System.Drawing.Text;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document.Drawing.Gdi.Text
{
	/// <summary>
	/// A multi paragraph rich text which can auto shrink to fit
	/// </summary>
	internal class RTextWithAutoFit : RText
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="RTextWithAutoFit"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="font">The font.</param>
		/// <param name="textColor">Color of the text.</param>
		public RTextWithAutoFit(string text, Font font, Color textColor) : base(text, font, textColor) { }

		/// <summary>
		/// Measures the block as the widest line and the summed line heights. Lines are walked from
		/// last to first, so trailing blank lines are skipped, while blank lines above the last
		/// non-blank line still count.
		/// </summary>
		private SizeF MeasureContent(GraphicsCache cache)
		{
			float width = 0;
			float height = 0;
			var graphics = cache.Graphics;

			// Unbounded layout rectangle, so measurement never wraps or clips a line.
			RectangleF GetClip() => new RectangleF(0, 0, float.MaxValue, float.MaxValue);

			var visiableLines = 0;
			var shouldConsiderEmptyLine = false;
			var lineHeight = Font.Height;
			using (var stringFormat = new StringFormat(cache.StringFormat))
			{
				for (int p = m_lines.Count - 1; p >= 0; p--)
				{
					var content = m_lines[p].GetText().Trim();
					// Once any non-blank line has been seen, every line above it counts, even an
					// empty one.
					if (string.IsNullOrEmpty(content) == false || shouldConsiderEmptyLine)
					{
						shouldConsiderEmptyLine = true;
						visiableLines++;
						stringFormat.SetMeasurableCharacterRanges(new[] { new CharacterRange(0, content.Length) });
						var regions = graphics.MeasureCharacterRanges(content, Font, GetClip(), stringFormat);
						// With no measured region, the line still takes one font height, so empty
						// lines keep their vertical space.
						if (regions.Length == 0)
						{
							height += lineHeight;
						}
						else
						{
							var layoutSize = regions[0].GetBounds(graphics);
							if (CharacterSpacing != 0)
							{
								// get the width without the last character spacing
								layoutSize.Width += MeasureCharacterSpacing(cache, content, _characterSpacing);
							}
							if (layoutSize.Width > width)
							{
								width = layoutSize.Width;
							}
							height += layoutSize.Height;
						}
					}
				}
			}

			// Spacing is added only between visible lines. For example, 3 lines with LineSpacing
			// 0.1 at 96 dpi adds 2 * 0.1 * 96 = 19.2.
			if (LineSpacing != 0 && visiableLines > 1)
			{
				height += (visiableLines - 1) * LineSpacing * GetEffectiveDpiY(cache);
			}

			return new SizeF(width, height);
		}

		/// <summary>
		/// Renders the text.
		/// </summary>
		/// <param name="cache">The cache.</param>
		/// <param name="outRect">The rectangle in which the text must be rendered in document units.</param>
		protected override void RenderImpl(GraphicsCache cache, RectangleF outRect)
		{
			MultiParagraphProcessing = true;
			base.RenderImpl(cache, outRect);
		}

		/// <summary>
		/// Measure the text width and height.
		/// </summary>
		/// <param name="cache">The VS-cache object with properly configured IGraphics and Unit properties.</param>
		/// <param name="outRect">The rectangle for the text in document units.</param>
		/// <param name="outRectDev">The rectangle for the text in device units.</param>
		public override void FormatText(GraphicsCache cache, RectangleF outRect, ref RectangleF outRectDev)
		{
			// Must be set before formatting so the base class treats the text as several
			// paragraphs.
			MultiParagraphProcessing = true;

			var g = cache.Graphics;
			// Shrink to fit doesn't support word wrapping or clipping
			if (_wrapMode == WrapMode.NoWrap || _align != TextAlignment.Justify)
			{
				// measure the text size to see whether if the shrinking is required
				FormatText(cache, Font, float.MaxValue, false, false);

				// initial size of the rectangle to format the text
				var rectangleSize = outRectDev.Size;

				// find the new font size to fit all characters
				var measuredSize = MeasureContent(cache);
				// A factor of 1 means no scaling; an empty measurement leaves the text at full
				// size.
				var fontSizeFactor = 1f;
				if (!measuredSize.IsEmpty)
				{
					// Fonts of 2 points or less are never shrunk further.
					if (Font.Size > 2f)
					{
						// fit the bigger size
						fontSizeFactor = Math.Min(rectangleSize.Width / (float)(measuredSize.Width), rectangleSize.Height / (float)(measuredSize.Height));
					}
					// the maximum font size factor can not be lower than the minimum font size
					fontSizeFactor = Math.Max(fontSizeFactor, 2f / Font.Size);
				}

				// shrink the text to fit the rectangle
				if (fontSizeFactor < 1f)
				{
					// Scaling also moves the origin toward the top-left, so the translation below
					// brings the text back into its box.
					g.ScaleTransform(fontSizeFactor, fontSizeFactor);
					// Extra distance, in scaled units, needed to keep a point in place. For
					// example, a factor of 0.5 gives 1, so X=100 needs an offset of 100 because
					// 200 * 0.5 = 100.
					float scaleControlFactor = (1f / fontSizeFactor) - 1.0f;
					// The 0.5 rounds to the nearest device pixel.
					float xOffs = (outRectDev.X * scaleControlFactor) + 0.5f;
					if (Alignment == TextAlignment.Center)
					{
						// Centered text keeps its center, so half of the enlarged slack is added.
						xOffs += (rectangleSize.Width * scaleControlFactor) / 2f;
					}
					else if (Alignment == TextAlignment.Right)
					{
						xOffs += rectangleSize.Width * scaleControlFactor;
					}

					float yOffs = (outRectDev.Y * scaleControlFactor) + 0.5f;
					if (VertAlignment == VerticalTextAlignment.Middle)
					{
						yOffs += (rectangleSize.Height * scaleControlFactor) / 2f;
					}
					else if (VertAlignment == VerticalTextAlignment.Bottom)
					{
						yOffs += rectangleSize.Height * scaleControlFactor;
					}

					g.TranslateTransform(xOffs, yOffs);
				}
			}
			else
			{
				// Justified wrapped text cannot be scaled by a transform, so a smaller font is
				// chosen instead.
				Font = FormatTextShrinkToFit(cache, Font, outRect.Width, outRect.Height, false);
			}
		}
	}
}
