/*
 * Extension helpers for text content ranges. They split a range or shift it sideways, read
 * wrapping, growing and shrinking from the owner's style and text box settings, and measure text
 * into a TextMeasurement. Measure subtracts margins, borders and any toggle or sort image width
 * from the bounds, then asks the metrics provider to measure. It swaps axes for vertically angled
 * text and adds the margins back. For rotated text boxes that can grow or shrink, it also fits the
 * height to the rotated bounding box. OneLineRoughMeasure is a cheaper single-line estimate based
 * on the font's maximum character width.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	using System;
	using System.Drawing;
	using System.Linq;
	using GrapeCity.QuaveRen.Drawing;
	using GrapeCity.QuaveRen.Extensibility.Layout;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
	using GrapeCity.QuaveRen.Rendering.Text;
	using GrapeCity.QuaveRen.Rendering.Tools;
	using ISortingController = GrapeCity.QuaveRen.ReportsCore.Rendering.Interactivity.ISortingController;

	static class TextRangeExtensions
	{
		/// <summary>
		/// Used only in OneLineRoughMeasure's early cutoff: a size 10 font and 5 characters give
		/// 10*20*5*2 = 2000, so any bound width under 2000 fails at once.
		/// </summary>
		const int charWidthMultiplier = 20;

		#region Utilities

		#region Split & Offset
		/// <summary>
		/// For start 10 and charactersFit 4, part1 covers positions 10 to 14 and part2 starts at 14
		/// with end -1. Both wrap the original range and keep its offset and scale.
		/// </summary>
		public static ITextContentRange[] Split(this ITextContentRange range, int charactersFit)
		{
			int endPosition = range.StartPosition + charactersFit;
			var part1 = new OffsetTextRange(
				range, range.HorizontalOffset, range.StartPosition, endPosition, false, range.ScaleX);
			var part2 = new OffsetTextRange(
				range, range.HorizontalOffset, endPosition, -1, false, range.ScaleX);

			return new ITextContentRange[] { part1, part2 };
		}

		/// <summary>
		/// A zero offset returns the same instance, while any other value wraps the range with its
		/// offset shifted and its positions unchanged.
		/// </summary>
		public static ITextContentRange Offset(this ITextContentRange range, int offset)
		{
			if (offset == 0) return range;
			var newRange = new OffsetTextRange(
				range, range.HorizontalOffset + offset, range.StartPosition, range.EndPosition, false, range.ScaleX);
			return newRange;
		}

		#endregion

		#region Specific behaviors

		public static bool CanWrap(this ITextContentRange range)
		{
			// Wrapping is allowed unless WrapMode equals "NoWrap" ignoring case, so a null
			// WrapMode also allows it.
			return !string.Equals(range.Owner.Style.WrapMode, "NoWrap", StringComparison.InvariantCultureIgnoreCase);
		}

		public static bool CanGrow(this ITextContentRange range)
		{
			var textBox = range.Owner as ITextBox;
			return textBox != null ? textBox.CanGrow : false;
		}

		public static bool CanShrink(this ITextContentRange range)
		{
			var textBox = range.Owner as ITextBox;
			// A text box with CanShrink still reports false while ShrinkToFit is in effect for it.
			return ( textBox != null && textBox.CanShrink ) ? !range.ShrinkToFit() : false;
		}


		public static bool ShrinkToFit(this ITextContentRange range)
		{
			var textBox = range.Owner as ITextBox;
			// Applies only to text boxes whose style sets ShrinkToFit, and never to vertical text.
			return ( textBox != null && textBox.Style.ShrinkToFit ) ? !range.IsVertical() : false;
		}

		public static bool IsVertical(this ITextContentRange range)
		{
			return range.Owner.Style.IsVertical();
		}
		/// <summary>
		/// True when the range cannot grow and its top plus bottom padding fills its height: for
		/// example 5 + 5 padding against a height of 10. Throws when the owner has no style.
		/// </summary>
		public static bool IsWorkspaceVoid(this ITextContentRange range)
		{
			var style = range.Owner.Style;
			if (style == null) throw new InvalidOperationException();

			int marginsAndBorders = style.PaddingTop.ToLayoutUnits()
				+ style.PaddingBottom.ToLayoutUnits();

			return !range.CanGrow() && marginsAndBorders >= range.Height;
		}

		#endregion

		#region Measure

		public static ITextContentRange ToEmpty(this ITextContentRange range)
		{
			return new EmptyTextRange(range.Owner, range.Width, range.Height);
		}

		public static TextMeasurement OneLineRoughMeasure(this ITextContentRange range, string contentText,
			float boundWidth, float boundHeight, TextCapabilities caps, ITextMetricsProvider rootProvider)
		{
			// The owner must be an ITextItem with a style, or InvalidOperationException is thrown.
			var item = range.Owner as ITextItem;
			if (item == null) throw new InvalidOperationException("Invalid ITextItem for IContentRange");

			var style = item.Style;
			if (style == null) throw new InvalidOperationException();
			var font = style.GetDrawingFont();

			int length = string.IsNullOrEmpty(contentText) ? 0 : contentText.Length;
			// This cutoff runs before the empty-text check, so empty text never fails here unless
			// boundWidth is negative.
			if (font.Size * charWidthMultiplier * length * 2 > boundWidth)
				return new TextMeasurement(0, 0, 0, 0, false);

			float availHeight = boundHeight;
			float availWidth = boundWidth;

			// hbm lrm
			float specMarginsAndBorders = style.HorzMarginsAndBorders();
			// Toggle and sort image widths are reserved only for a range starting at position 0,
			// so later split parts do not reserve them again.
			if (range.StartPosition == 0)
			{
				specMarginsAndBorders += CalculateWidthSpecificity(item, caps.SupportsInteractivity, caps.SupportsInteractiveSorting);
			}

			// vbm trm
			float vertMarginsAndBorders = style.VertMarginsAndBorders();

			// Empty text measures as just the margins and borders, fitted with zero characters and
			// lines.
			if (string.IsNullOrEmpty(contentText))
				return new TextMeasurement(
					(int)Math.Ceiling(specMarginsAndBorders),
					(int)Math.Ceiling(vertMarginsAndBorders), 0, 0, true);

			availWidth -= specMarginsAndBorders;
			availHeight -= vertMarginsAndBorders;

			// not enough room to render anything
			if (availHeight <= 0 && boundHeight > 0)
				return new TextMeasurement(0, 0, 0, 0, false);

			// One line only
			var fm = rootProvider.GetFontMetrics(font);

			// A zero maximum character width, or room for less than one line, counts as failure.
			if (fm.MaxCharWidth == 0 || availHeight < fm.LineSpacing)
				return new TextMeasurement(0, 0, 0, 0, false);

			// This is a worst-case width: 8 characters with a maximum width of 7 need 56, so an
			// available width of 50 fails.
			int width = contentText.Length * fm.MaxCharWidth;
			if (width > availWidth)
				return new TextMeasurement(0, 0, 0, 0, false);

			// On success the text takes exactly one line, and margins and borders are added back
			// to both sides.
			return new TextMeasurement(
				(int)Math.Ceiling(width + specMarginsAndBorders),
				(int)Math.Ceiling(fm.LineSpacing + vertMarginsAndBorders), contentText.Length, 1, true);
		}

		public static TextMeasurement Measure(this ITextContentRange range, string contentText, 
			float boundWidth, float boundHeight, float minHeight, TextCapabilities caps, 
			ITextMetricsProvider rootProvider, bool ignorePadding = false)
		{
			var item = range.Owner as ITextItem;
			if (item == null) throw new InvalidOperationException("Invalid ITextItem for IContentRange");

			var style = item.Style;
			if (style == null) throw new InvalidOperationException();

			float availHeight = boundHeight;
			// Width is measured in unscaled units: a bound of 200 with ScaleX 2 leaves 100, and
			// horizontal margins are divided the same way.
			float availWidth = boundWidth / range.ScaleX;

			// hbm lrm
			float specMarginsAndBorders = ignorePadding ? 0 : style.HorzMarginsAndBorders() / range.ScaleX;
			if (range.StartPosition == 0)
			{
				specMarginsAndBorders += CalculateWidthSpecificity(item, caps.SupportsInteractivity, caps.SupportsInteractiveSorting);
			}

			// vbm trm
			float vertMarginsAndBorders = style.VertMarginsAndBorders();
			
			if (string.IsNullOrEmpty(contentText))
				return new TextMeasurement(
					(int)Math.Ceiling(specMarginsAndBorders),
					(int)Math.Ceiling(vertMarginsAndBorders), 0, 0, true);

			availWidth -= specMarginsAndBorders;
			availHeight -= vertMarginsAndBorders;

			// not enough room to render anything
			if (availHeight <= 0 && boundHeight > 0)
				return new TextMeasurement((int)Math.Ceiling(availWidth), 0, 0, 0, false);

			bool isVerticalAngled = (item as ITextBox).IsVerticalAngled();

			// For vertically angled text the available width and height are swapped before
			// measuring.
			var availableSize = isVerticalAngled ?
				new SizeF(availHeight, availWidth) : new SizeF(availWidth, availHeight);

			var font = style.GetDrawingFont();

			var textLayoutService = item.GetService(typeof(ITextLayoutService)) as ITextLayoutService;
			var measured = rootProvider.MeasureString(font, contentText, style, availableSize.Width, availableSize.Height, 
				textLayoutService?.CurrentCulture );

			// If the vertical layout's run length, which becomes the height, is longer than
			// minHeight, the text is measured again laid out horizontally.
			if (isVerticalAngled && measured.Width > minHeight)
			{
				isVerticalAngled = false;
				availableSize = new SizeF(availWidth, availHeight);
				measured = rootProvider.MeasureString(font, contentText, style, availableSize.Width, availableSize.Height, 
					textLayoutService?.CurrentCulture);
			}

			// Maps the measured size back to the cell's axes, then adds the subtracted margins and
			// borders so the result is an outer size.
			availHeight = isVerticalAngled ? measured.Width : measured.Height;
			availWidth = isVerticalAngled ? measured.Height : measured.Width;

			availHeight += vertMarginsAndBorders;
			availWidth += specMarginsAndBorders;

			CalculateBoundSizeForAngle(item as ITextBox, isVerticalAngled, ref availWidth, ref availHeight);
			// For rotated text boxes that can grow or shrink, the result is capped at the
			// available size plus margins, so rotation never reports more than the bounds.
			if (item is ITextBox textBox && textBox.Style.Angle != 0 && (textBox.CanGrow || textBox.CanShrink))
			{
				availHeight = Math.Min(availHeight, (isVerticalAngled ? availableSize.Width : availableSize.Height) + vertMarginsAndBorders);
				availWidth = Math.Min(availWidth, (isVerticalAngled ? availableSize.Height : availableSize.Width) + specMarginsAndBorders);
			}
			// Sizes are rounded up, and characters, lines and the fitted flag come straight from
			// the provider.
			return new TextMeasurement(
				(int)Math.Ceiling(availWidth), (int)Math.Ceiling(availHeight),
				measured.CharsFitted, measured.LinesFilled, measured.Fitted);
		}

		/// <summary>
		/// Only the height changes. It becomes the rotated bounding box height when that is larger
		/// and the box can grow, or smaller and it can shrink. For example, 100 by 20 at 90 degrees
		/// with CanGrow gives a height of 100. Null text boxes, zero angles, and boxes that can
		/// neither grow nor shrink are left untouched.
		/// </summary>
		private static void CalculateBoundSizeForAngle(ITextBox textBox, bool isVerticalAngled, ref float boundWidth, ref float boundHeight)
		{
			if (textBox == null)
				return;
			var angle = textBox.Style.Angle;
			if (angle == 0 || (!textBox.CanGrow && !textBox.CanShrink))
				return;
			RectangleF rect = GetRotatedBounds(isVerticalAngled ? boundHeight : boundWidth, isVerticalAngled ? boundWidth : boundHeight, -textBox.Style.Angle);
			if (rect.Height > boundHeight )
			{
				if (textBox.CanGrow)
				{
					boundHeight = rect.Height;
					return;
				}
			}
			else if (rect.Height < boundHeight)
			{
				if (textBox.CanShrink)
				{
					boundHeight = rect.Height;
					return;
				}
			}
		}

		/// <summary>
		/// Rotates the corners (w,0), (0,h) and (w,h) about the origin by angle degrees and returns
		/// their bounding box, which always includes the origin. For 100 by 20 at 90 degrees the
		/// corners go to (0,100), (-20,0) and (-20,100), giving x -20, y 0, width 20 and height
		/// 100.
		/// </summary>
		internal static RectangleF GetRotatedBounds(float width, float height, float angle)
		{
			PointF b = new PointF(width, 0);
			PointF c = new PointF(0, height);
			PointF d = new PointF(width, height);
			PointF bR = new PointF();
			PointF cR = new PointF();
			PointF dR = new PointF();

			double cosAlpha = Math.Cos(angle * Math.PI / 180);
			double sinAlpha = Math.Sin(angle * Math.PI / 180);

			bR.X = (float)(b.X * cosAlpha - b.Y * sinAlpha);
			bR.Y = (float)(b.X * sinAlpha + b.Y * cosAlpha);

			cR.X = (float)(c.X * cosAlpha - c.Y * sinAlpha);
			cR.Y = (float)(c.X * sinAlpha + c.Y * cosAlpha);

			dR.X = (float)(d.X * cosAlpha - d.Y * sinAlpha);
			dR.Y = (float)(d.X * sinAlpha + d.Y * cosAlpha);

			float x = Math.Min(0, Math.Min(bR.X, Math.Min(cR.X, dR.X)));
			float w = Math.Max(0, Math.Max(bR.X, Math.Max(cR.X, dR.X)))-x;

			float y = Math.Min(0, Math.Min(bR.Y, Math.Min(cR.Y, dR.Y)));
			float h = Math.Max(0, Math.Max(bR.Y, Math.Max(cR.Y, dR.Y)))-y;
			
			return new RectangleF(x, y, w, h);
		}

		/// <summary>
		/// Adds the toggle image offset and width when interactivity is on and the item is a
		/// toggle. Adds the sorting spacing and image width when sorting is on and the item can
		/// sort. Otherwise it returns 0.
		/// </summary>
		static float CalculateWidthSpecificity(ITextItem textBox, bool supportsInteractivity, bool supportsInteractiveSorting)
		{
			var specWidth = 0f;

			if (supportsInteractivity)
			{
				var toggleController = textBox as IToggleController;
				if (toggleController != null && toggleController.IsToggle)
					specWidth += (float)( FrameRenderer.ToggleImageLeftOffset + FrameRenderer.ToggleImageWidth );

			}

			if (supportsInteractiveSorting)
			{
				var sort = textBox as ISortingController;
				if (sort != null && sort.CanSort)
					specWidth += (float)( FrameRenderer.SortingImageTextSpacing + FrameRenderer.SortingImageWidth );
			}

			return specWidth;
		}

		#endregion

		#endregion
	}
}
