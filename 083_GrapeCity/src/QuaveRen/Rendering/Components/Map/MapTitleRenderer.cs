/*
 * Measures and draws a map title, a styled text label that may be rotated, with a shadow, backdrop
 * and border. Measure works out the bounding box of the rotated text. When the title is docked,
 * that box is stretched across the constraint. Render draws each layer inside a tracked
 * interactive area and passes the text to DrawText, which builds a string format from the style's
 * alignment strings. For rotated text, DrawText transforms the canvas between a saved and a
 * restored state. A NaN angle means the default angle for the title's position.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Drawing;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Tools;
using SmartAssembly.Attributes;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Text;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
	internal sealed class MapTitleRenderer : IMapItemRenderer
	{
		private readonly IMapTitle _title;

		public MapTitleRenderer(IMapTitle title)
		{
			if (title == null) throw new ArgumentNullException("title");
			_title = title;
		}

		private IStyle Style => _title.Style;

		private string Text => _title.Text;

		/// <summary>
		/// True for the left and right positions, the same ones that get a default angle of 270 or
		/// 90.
		/// </summary>
		private bool IsVertical
		{
			get
			{
				switch (_title.Position)
				{
					case MapPosition.LeftBottom:
					case MapPosition.LeftCenter:
					case MapPosition.LeftTop:
					case MapPosition.RightBottom:
					case MapPosition.RightCenter:
					case MapPosition.RightTop:
						return true;
					default:
						return false;
				}
			}
		}

		#region Rendering

		public SizeFEx Measure(ITextMetricsProvider tm, SizeFEx constraints)
		{
			Debug.Assert(_title.Visible);

			if (string.IsNullOrEmpty(Text)) return new SizeFEx();

			var width = 0f;
			var height = 0f;
			Style.MeasureString(tm, Text, ref width, ref height);
			
			// Angles within 0.1 degree of zero count as unrotated. A NaN angle is first resolved
			// to the default for the title's position by EvaluateAngle.
			if (Math.Abs(EvaluateAngle(_title.Angle)) > 0.1f)
			{
				// The sign of the angle does not matter because only absolute sine and cosine are
				// used. For example, 100 by 20 text at 90 degrees gives width 20 and height 100.
				// At 45 degrees both sides become about 84.9.
				var angle = -EvaluateAngle(_title.Angle)*Math.PI/180;
				var height0 = (width * Math.Abs(Math.Sin(angle)) + height * Math.Abs(Math.Cos(angle)));
				var width0 = (width * Math.Abs(Math.Cos(angle)) + height * Math.Abs(Math.Sin(angle)));
				height = (float) height0;
				width = (float) width0;
			}

			if (_title.IsDocked())
			{
				// A docked title on the left or right takes the full constraint height. Any other
				// docked title takes the full constraint width.
				return IsVertical ? new SizeFEx(width, constraints.Height) : new SizeFEx(constraints.Width, height);
			}

			return new SizeFEx(width, height);
		}

		public void Render(IMapRenderDevice device, RectangleFEx bounds)
		{
			var canvas = device.Canvas;

			// The title is registered as an interactive area over its whole bounds, whether or not
			// it has an action.
			using (device.TrackInteractiveArea(_title, GrapeCity.QuaveRen.Layout.Utils.IsActionEmpty(Map.ResolveElementAction(_title)), bounds))
			{
				// Layers are drawn from the bottom up, so the border is drawn last and sits on top
				// of the text.
				canvas.RenderShadow(Style, bounds, _title.ShadowIntensity);
				canvas.RenderBackdrop(Style, bounds);

				// Measuring is deferred and only happens for rotated text. Without a metrics
				// provider it returns an empty size.
				Func<SizeF> measureText = () =>
				{
					var textSize = SizeF.Empty;
					var tp = device.TextMetricsProvider;
					if (tp != null)
					{
						float width = 0, height = 0;
						Style.MeasureString(tp, Text, ref width, ref height);
						textSize = new SizeF(width, height);
					}
					return textSize;
				};

				DrawText(canvas, bounds, measureText);

				canvas.RenderBorder(Style, bounds);
			}
		}

		private void DrawText(IDrawingCanvas canvas, RectangleFEx rect, Func<SizeF> measureText)
		{
			using (var sf = GetStringFormat(_title))
			using (var font = canvas.CreateFont(Style))
			using (var brush = canvas.CreateSolidBrush(Style.Color.ToColor()))
			using (var stringFormat = canvas.CreateStringFormat(sf))
			{
				stringFormat.WrapMode = TextMetricsUtils.WrapModeFromString(Style.WrapMode);
				if (Math.Abs(EvaluateAngle(_title.Angle)) > 0.1f)
				{
					try
					{
						// The finally block pops the state, so the rotation is undone even if
						// drawing throws.
						canvas.PushState();

						var angle = (float)(-EvaluateAngle(_title.Angle));
						float dx;
						float dy;
						var textSize = measureText();
						canvas.AdjustDrawingCanvasForAngledText(angle, sf.Alignment, sf.LineAlignment, new RectangleF(rect.X, rect.Y, rect.Width, rect.Height), textSize,
							out dx, out dy, IsVertical);

						// The rectangle is moved by the offsets the canvas adjustment returns. It
						// is then resized to the unrotated text size, so the text is laid out in
						// its own rotated frame.
						rect.Offset(dx, dy);
						rect.Width = textSize.Width;
						rect.Height = textSize.Height;

						DrawTextShadow(canvas, font, rect, stringFormat);
						canvas.DrawString(Text, font, brush, rect, stringFormat);
					}
					finally
					{
						canvas.PopState();
					}
				}
				else
				{
					DrawTextShadow(canvas, font, rect, stringFormat);
					canvas.DrawString(Text, font, brush, rect, stringFormat);
				}
			}
		}

		private void DrawTextShadow(IDrawingCanvas canvas, FontEx font, RectangleFEx rect, StringFormatEx stringFormat)
		{
			// A shadow offset of zero or less turns off the text shadow.
			var offset = (_title.TextShadowOffset).ToTwips();
			if (offset <= 0) return;

			// ShadowIntensity is a percentage mapped to black's alpha. For example, 50 becomes
			// 127.5 and is truncated to 127.
			var shadowColor = ColorEx.FromArgb((byte)(_title.ShadowIntensity * 255d / 100d), 0, 0, 0);
			using (var brush = canvas.CreateSolidBrush(shadowColor))
			{
				rect.Offset(offset, offset);
				canvas.DrawString(Text, font, brush, rect, stringFormat);
			}
		}

		#endregion

		#region Angle

		/// <summary>
		/// An explicit angle, including 0, is used as given. Only NaN falls back to the default for
		/// the position.
		/// </summary>
		private double EvaluateAngle(double angle)
		{
			return double.IsNaN(angle) ? ResolveDefaultAngle(_title.Position) : angle;
		}

		private static double ResolveDefaultAngle(MapPosition position)
		{
			switch (position)
			{
				case MapPosition.TopCenter:
				case MapPosition.TopLeft:
				case MapPosition.TopRight:
				case MapPosition.BottomRight:
				case MapPosition.BottomCenter:
				case MapPosition.BottomLeft:
					return 0;
				case MapPosition.LeftTop:
				case MapPosition.LeftCenter:
				case MapPosition.LeftBottom:
					return 270;
				case MapPosition.RightTop:
				case MapPosition.RightCenter:
				case MapPosition.RightBottom:
					return 90;
				default:
					// A position outside the listed ones throws, so Measure and DrawText fail for
					// it when the angle is NaN.
					throw new ArgumentOutOfRangeException("position");
			}
		}

		#endregion
		
		#region TextAlignment

		private static StringFormat GetStringFormat(IMapTitle title)
		{
			// The format starts from a copy of the generic typographic format. Only the two
			// alignments are replaced.
			var sf = new StringFormat(StringFormat.GenericTypographic);
			sf.Alignment = HorizontalAlignment(title.Style.TextAlign);
			sf.LineAlignment = LineAlignment(title.Style.VerticalAlign);
			return sf;
		}

		[DoNotObfuscateType]
		private enum TextAlign
		{
			Left,
			Center,
			Right,
			General,
			Justify
		}

		[DoNotObfuscateType]
		private enum LineAlign
		{
			Top,
			Middle,
			Bottom
		}

		private static StringAlignment HorizontalAlignment(string textAlignment)
		{
			// Parsing ignores case. General and Justify are both centred, because Justify falls to
			// the default branch.
			switch ((TextAlign)Enum.Parse(typeof(TextAlign), textAlignment, true))
			{
				case TextAlign.Left:
					return StringAlignment.Near;
				case TextAlign.Right:
					return StringAlignment.Far;
				case TextAlign.General:
				case TextAlign.Center:
				default:
					return StringAlignment.Center;
			}
		}

		private static StringAlignment LineAlignment(string verticalAlign)
		{
			// Parsing ignores case. Middle, and any parsed value outside the enum, is centred
			// vertically.
			switch ((LineAlign)Enum.Parse(typeof(LineAlign), verticalAlign, true))
			{
				case LineAlign.Top:
					return StringAlignment.Near;
				case LineAlign.Bottom:
					return StringAlignment.Far;
				case LineAlign.Middle:
				default:
					return StringAlignment.Center;
			}
		}

		#endregion
	}
}
