/*
 * Tracks drawing settings for one page at a time and converts inch coordinates to device units.
 * BeginPage stores the page and starts a fresh RenderState. Render then copies the values of
 * settings items such as colors, alignment, fonts, wrap mode, pen and spacing into that state, so
 * output drawn later reads the settings that came before it. EndPage drops the page. The
 * conversion helpers scale by the DeviceInfo resolutions, so DeviceInfo must be assigned before
 * any of them run.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class CanvasItemRenderer : ICanvasItemRenderer
	{
		/// <summary>
		/// Set only between BeginPage and EndPage; a SelectFont item reads this page's Fonts, so it
		/// needs a current page.
		/// </summary>
		protected Page Page = null;
		public RenderState State
		{
			get;
			protected set;
		}

		/// <summary>
		/// Stays null until a caller assigns it.
		/// </summary>
		public DeviceInfo DeviceInfo = null;

		public virtual void BeginPage(Page page)
		{
			Page = page;
			// A new state for each page keeps settings from one page out of the next.
			State = new RenderState();
		}

		public virtual void EndPage()
		{
			Page = null;
		}

		// this simplifies the render process because all global properties (fields - bold,italic, 
		// underlined and fonts - all come in as canvas items 
		// also ForeColor. BackColor, BackStyle
		public virtual void Render(CanvasItem item)
		{
			// Each item matches at most one branch. Items of any other type leave the state
			// unchanged.
			if (item is ForeColor color)
			{
				State.ForeColor = color.Color;
			}
			else if (item is BackColor backcolor)
			{
				State.BackColor = backcolor.Color;
			}
			else if (item is TextAngle textAngle)
			{
				State.TextAngle = textAngle.Angle;
			}
			else if (item is Align align)
			{
				// The item's Type selects either horizontal or vertical alignment. The justify
				// cases also set TextJustify: Auto for AlignJustify, and the matching distribute
				// mode for the other two.
				switch (align.Type)
				{
					case CanvasType.AlignLeft:
						State.TextAlignment = TextAlignment.Left;
						break;
					case CanvasType.AlignCenter:
						State.TextAlignment = TextAlignment.Center;
						break;
					case CanvasType.AlignRight:
						State.TextAlignment = TextAlignment.Right;
						break;
					case CanvasType.AlignJustify:
						State.TextAlignment = TextAlignment.Justify;
						State.TextJustify = TextJustify.Auto;
						break;
					case CanvasType.AlignTop:
						State.VerticalTextAlignment = VerticalTextAlignment.Top;
						break;
					case CanvasType.AlignMiddle:
						State.VerticalTextAlignment = VerticalTextAlignment.Middle;
						break;
					case CanvasType.AlignBottom:
						State.VerticalTextAlignment = VerticalTextAlignment.Bottom;
						break;
					case CanvasType.JustifyDistribute:
						State.TextAlignment = TextAlignment.Justify;
						State.TextJustify = TextJustify.Distribute;
						break;
					case CanvasType.JustifyDistributeAllLines:
						State.TextAlignment = TextAlignment.Justify;
						State.TextJustify = TextJustify.DistributeAllLines;
						break;
					case CanvasType.TextAngle:
						// we ignore that
						break;
				}
			}
			else if (item is RTL rtl)
			{
				// Any RTL type other than RightToLeft switches right-to-left off.
				State.RightToLeft = (rtl.Type == CanvasType.RightToLeft);
			}
			else if (item is BackStyle backstyle)
			{
				State.BackStyleTransparent = (CanvasType.BackStyleTransparent == backstyle.Type);
			}
			else if (item is WordWrap wordWrap)
			{
				// Types other than on and off leave WrapMode as it was.
				switch (wordWrap.Type)
				{
					case CanvasType.WordWrapOn: // corresponding to ANSI_ON
						State.WrapMode = WrapMode.WordWrap;
						break;
					case CanvasType.WordWrapOff: // corresponding to ANSI_OFF
						State.WrapMode = WrapMode.NoWrap;
						break;
				}
			}
			else if (item is WrapModeItem wrapModeItem)
			{
				State.WrapMode = wrapModeItem.Mode;
				State.EnableKinsoku = wrapModeItem.Kinsoku;
			}
			else if (item is SelectFont selectFont)
			{
				State.CurrentFontIndex = selectFont.FontIndex;
				// Both the index and the font it resolves to in the page's Fonts list are kept.
				State.Font = Page.Fonts[State.CurrentFontIndex];
			}
			else if (item is VerticalText vertex)
			{
				State.VerticalText = vertex.IsVerticalText;
			}
			else if (item is PenStyle penStyle)
			{
				State.PenStyle = penStyle.Style;
				State.PenStyleTransparent = (penStyle.Style == PenStyles.Transparent);
			}
			else if (item is PenWidth penWidth)
			{
				State.PenThickness = penWidth.PenThickness;
			}
			else if (item is SetCharacterSpacing characterSpacing)
			{
				State.CharacterSpacing = characterSpacing.CharacterSpacing;
			}
			else if (item is SetScaleX scaleX)
			{
				State.ScaleX = scaleX.ScaleX;
			}
			else if (item is SetLineSpacing lineSpacing)
			{
				State.LineSpacing = lineSpacing.LineSpacing;
			}
			else if (item is SetPadding padding)
			{
				State.Padding = padding.Padding;
			}
			else if (item is TextRenderHintItem item1)
			{
				State.TextRenderingHint = item1.Hint;
			}
			else if (item is TabStopsItem item2)
			{
				State.TabStops = item2.TabStops;
			}
		}

		protected float DeviceXToInches(float value)
		{
			// For example, 192 device units at 96 dpi give 2 inches.
			return value / DeviceInfo.DpiX;
		}

		protected float InchesToDeviceX(float value)
		{
			return value * DeviceInfo.DpiX;
		}

		protected float InchesToDeviceY(float value)
		{
			return value * DeviceInfo.DpiY;
		}

		protected SizeF InchesToDevice(SizeF value)
		{
			return new SizeF(InchesToDeviceX(value.Width),
				InchesToDeviceY(value.Height));
		}

		protected PointF InchesToDevice(PointF value)
		{
			return new PointF(InchesToDeviceX(value.X),
				InchesToDeviceY(value.Y));
		}

		protected RectangleF InchesToDevice(RectangleF value)
		{
			RectangleF rect = new RectangleF(
				InchesToDeviceX(value.X),
				InchesToDeviceY(value.Y),
				InchesToDeviceX(value.Width),
				InchesToDeviceY(value.Height));
			// Padding is treated as 1/72-inch units. Left and top move the origin, and horizontal
			// and vertical shrink the size. For example, a left padding of 9 at DpiX 96 adds 9 ×
			// 96 / 72 = 12 device units to X.
			rect.X += State.Padding.Left * DeviceInfo.DpiX / 72;
			rect.Y += State.Padding.Top * DeviceInfo.DpiX / 72;
			rect.Width -= State.Padding.Horizontal * DeviceInfo.DpiX / 72;
			rect.Height -= State.Padding.Vertical * DeviceInfo.DpiX / 72;
			return rect;
		}

		protected void Reset()
		{
			// Discards every accumulated setting but keeps the current Page.
			State = new RenderState();
		}
	}
}
