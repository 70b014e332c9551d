/*
 * Replays a page's canvas items in order. Items that set state, such as colors, alignment,
 * wrapping, fonts and pen settings, become fields of a RenderState that stays in effect until a
 * later item changes it. BeginPage must come first, because it binds the page whose font table
 * SelectFont reads and creates a fresh state; EndPage drops the page again. The protected helpers
 * convert between inches and device units using DeviceInfo's DPI, which has to be set before they
 * are used.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Core.Document;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class CanvasItemRenderer : ICanvasItemRenderer
	{
		protected Page Page;

		private RenderState state;

		public DeviceInfo DeviceInfo;

		public RenderState State
		{
			get => state;
            protected set => state = value;
        }

		public virtual void BeginPage(Page page)
		{
			Page = page;
			State = new RenderState();
		}

		public virtual void EndPage()
		{
			Page = null;
		}

		/// <summary>Starts again from the default state (a ResetContext item).</summary>
		protected void Reset()
		{
			State = new RenderState();
		}

		public virtual void Render(CanvasItem item)
		{
			// Item types with no case here leave the state unchanged.
			switch (item)
			{
				case ForeColor foreColor:
					State.ForeColor = foreColor.Color;
					break;
				case BackColor backColor:
					State.BackColor = backColor.Color;
					break;
				case TextAngle textAngle:
					State.TextAngle = textAngle.Angle;
					break;
				case Align align:
					// Horizontal and vertical alignment are separate fields, so AlignCenter
					// followed by AlignMiddle sets both. Left, Center and Right leave TextJustify
					// at whatever an earlier justify item set.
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
					}
					break;
				case RTL rTL:
					State.RightToLeft = rTL.Type == CanvasType.RightToLeft;
					break;
				case BackStyle backStyle:
					State.BackStyleTransparent = CanvasType.BackStyleTransparent == backStyle.Type;
					break;
				case WordWrap wordWrap:
					// Only the on and off types change WrapMode; any other type leaves it as it
					// is.
					switch (wordWrap.Type)
					{
						case CanvasType.WordWrapOn:
							State.WrapMode = WrapMode.WordWrap;
							break;
						case CanvasType.WordWrapOff:
							State.WrapMode = WrapMode.NoWrap;
							break;
					}
					break;
				case WrapModeItem wrapModeItem:
					// Unlike WordWrap, this item sets the exact mode and the EnableKinsoku flag
					// together.
					State.WrapMode = wrapModeItem.Mode;
					State.EnableKinsoku = wrapModeItem.Kinsoku;
					break;
				case SelectFont selectFont:
					// The index is stored as well as the resolved font, and the lookup needs the
					// page set by BeginPage.
					State.CurrentFontIndex = selectFont.FontIndex;
					State.Font = Page.Fonts[State.CurrentFontIndex];
					break;
				case VerticalText verticalText:
					State.VerticalText = verticalText.IsVerticalText;
					break;
				case PenStyle penStyle:
					State.PenStyle = penStyle.Style;
					// The transparency flag is derived from the style, so after this item the two
					// always agree.
					State.PenStyleTransparent = penStyle.Style == PenStyles.Transparent;
					break;
				case PenWidth penWidth:
					State.PenThickness = penWidth.PenThickness;
					break;
				case SetCharacterSpacing setCharacterSpacing:
					State.CharacterSpacing = setCharacterSpacing.CharacterSpacing;
					break;
				case SetScaleX setScaleX:
					State.ScaleX = setScaleX.ScaleX;
					break;
				case SetLineSpacing setLineSpacing:
					State.LineSpacing = setLineSpacing.LineSpacing;
					break;
				case SetPadding setPadding:
					State.Padding = setPadding.Padding;
					break;
				case TextRenderHintItem textRenderHintItem:
					State.TextRenderingHint = textRenderHintItem.Hint;
					break;
				case TabStopsItem tabStopsItem:
					State.TabStops = tabStopsItem.TabStops;
					break;
			}
		}

		protected float DeviceXToInches(float value)
		{
			// Divides device units by DPI: 144 at 96 DPI gives 1.5 inches.
			return value / (float) DeviceInfo.DpiX;
		}

		protected float InchesToDeviceX(float value)
		{
			return value * (float) DeviceInfo.DpiX;
		}

		protected float InchesToDeviceY(float value)
		{
			return value * (float) DeviceInfo.DpiY;
		}

		protected SizeF InchesToDevice(SizeF value)
		{
			return new SizeF(InchesToDeviceX(value.Width), InchesToDeviceY(value.Height));
		}

		protected PointF InchesToDevice(PointF value)
		{
			return new PointF(InchesToDeviceX(value.X), InchesToDeviceY(value.Y));
		}

		protected RectangleF InchesToDevice(RectangleF value)
		{
			float x = InchesToDeviceX(value.X);
			float y = InchesToDeviceY(value.Y);
			float width = InchesToDeviceX(value.Width);
			float height = InchesToDeviceY(value.Height);
			RectangleF result = new RectangleF(x, y, width, height);
			// Padding is scaled by DPI / 72, so it is read in 1/72-inch units. A left padding of 9
			// at 96 DPI moves X by 12 device units, and width and height shrink by the horizontal
			// and vertical amounts.
			result.X += State.Padding.Left * (float) DeviceInfo.DpiX / 72f;
			result.Y += State.Padding.Top * (float) DeviceInfo.DpiX / 72f;
			result.Width -= State.Padding.Horizontal * (float) DeviceInfo.DpiX / 72f;
			result.Height -= State.Padding.Vertical * (float) DeviceInfo.DpiX / 72f;
			return result;
		}
	}
}
