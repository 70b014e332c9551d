/*
 * Measurement and splitting helpers for text content ranges. Measure subtracts the style's
 * margins, borders and any interactivity icon width from the bounds. It then asks the text metrics
 * provider for the text size and adds the margins back. For rotated boxes that can grow or shrink,
 * it fits the height to the rotated bounding box. The other helpers read the owner's style to
 * decide wrapping, growing, shrinking and shrink-to-fit. They also split, shift or blank a range.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering.Tools;

namespace GrapeCity.QuaveRen.Layout
{
	internal static class TextLayoutExtensions
	{
		/// <summary>
		/// Used only by the rough width check in OneLineRoughMeasure.
		/// </summary>
		private const int TwipsPerPoint = 20;

		/// <summary>
		/// Cuts the range after charactersFit characters. For example, start 10 and charactersFit
		/// 25 give one range from 10 to 35 and one from 35 with end -1. Both keep the original
		/// offset and scale.
		/// </summary>
		public static ITextContentRange[] Split(this ITextContentRange range, int charactersFit)
		{
			var mid = range.StartPosition + charactersFit;
			var range1 = new TextContentRange( range, range.HorizontalOffset, range.StartPosition, mid, false, range.ScaleX );
			var range2 = new TextContentRange( range, range.HorizontalOffset, mid, -1, false, range.ScaleX );

			return new[] { range1, range2 };
		}

		/// <summary>
		/// Returns the same instance when the offset is zero. Otherwise it returns a new range
		/// shifted horizontally by the offset.
		/// </summary>
		public static ITextContentRange Offset(this ITextContentRange range, int offset)
		{
			if( offset == 0 )
				return range;

			return new TextContentRange( range, range.HorizontalOffset + offset, range.StartPosition, range.EndPosition, false, range.ScaleX );
		}

		/// <summary>
		/// The WrapMode test ignores case. Any other value, including null, counts as wrappable.
		/// </summary>
		public static bool CanWrap(this ITextContentRange range)
		{
			return !string.Equals( range.Owner.Style.WrapMode, "NoWrap", StringComparison.InvariantCultureIgnoreCase );
		}

		/// <summary>
		/// Owners that are not ITextBox never grow.
		/// </summary>
		public static bool CanGrow(this ITextContentRange range)
		{
			return (range.Owner as ITextBox)?.CanGrow ?? false;
		}

		/// <summary>
		/// Reports false whenever ShrinkToFit applies, so CanShrink and ShrinkToFit are never both
		/// true for one range.
		/// </summary>
		public static bool CanShrink(this ITextContentRange range)
		{
			return ( range.Owner as ITextBox )?.CanShrink == true && !range.ShrinkToFit();
		}

		/// <summary>
		/// Shrink-to-fit is ignored for vertical text.
		/// </summary>
		public static bool ShrinkToFit(this ITextContentRange range)
		{
			return ( range.Owner as ITextBox )?.Style.ShrinkToFit == true && !range.IsVertical();
		}

		public static bool IsVertical(this ITextContentRange range)
		{
			return range.Owner.Style.IsVertical();
		}

		/// <summary>
		/// True when the box cannot grow and its top plus bottom padding is at least its height.
		/// For example, padding 100 + 100 against height 200 leaves no room for text.
		/// </summary>
		public static bool IsWorkspaceVoid(this ITextContentRange range)
		{
			var style = range.Owner.Style;
			if( style is null )
				throw new InvalidOperationException();

			var padding = style.PaddingTop.ToLayoutUnits() + style.PaddingBottom.ToLayoutUnits();
			return !range.CanGrow() && !( padding < range.Height );
		}

		public static ITextContentRange ToEmpty(this ITextContentRange range)
		{
			return new EmptyTextRange( range.Owner, range.Width, range.Height );
		}

		/// <summary>
		/// A quick rejection pass. Empty text yields the margin-and-border size as fitted; every
		/// other path returns zero metrics marked not fitted.
		/// </summary>
		public static TextMetrics OneLineRoughMeasure(this ITextContentRange range, string contentText, float boundWidth, float boundHeight, DeviceCaps caps, Drawing.ITextMetricsProvider rootProvider)
		{
			if( !( range.Owner is ITextItem textItem ) )
				throw new InvalidOperationException( "Invalid ITextItem for IContentRange" );

			var style = textItem.Style;
			if( style is null )
				throw new InvalidOperationException();

			var fontInfo = style.GetDrawingFont();
			var charsCount = string.IsNullOrEmpty( contentText ) ? 0 : contentText.Length;
			// This is a coarse width estimate of twice the font size in twips per character. For
			// example, a 10 pt font with 5 characters gives 10 * 20 * 5 * 2 = 2000, which exceeds
			// a width of 1800 and is rejected.
			if( fontInfo.Size * TwipsPerPoint * charsCount * 2 > boundWidth )
				return new TextMetrics( 0, 0, 0, 0, false );

			var boundsHeight = boundHeight;
			var boundsWidth = boundWidth;

			//	workspace
			var horzMarginsAndBorders = style.HorzMarginsAndBorders();
			// Icon width is reserved only for a range starting at position 0, so after Split only
			// the first piece carries the icon.
			if( range.StartPosition == 0 )
				horzMarginsAndBorders += InteractivityIconPadding( textItem, caps.SupportsInteractivity, caps.SupportsInteractiveSorting );
			var vertMarginsAndBorders = style.VertMarginsAndBorders();

			if( string.IsNullOrEmpty( contentText ) )
				return new TextMetrics( (int)Math.Ceiling( horzMarginsAndBorders ), (int)Math.Ceiling( vertMarginsAndBorders ), 0, 0, true );

			boundsWidth -= horzMarginsAndBorders;
			boundsHeight -= vertMarginsAndBorders;
			if( boundsHeight <= 0 )
				return new TextMetrics( 0, 0, 0, 0, false );

			return new TextMetrics( 0, 0, 0, 0, false );
		}

		/// <summary>
		/// Returns the size needed including margins and borders, in whole units rounded up, plus
		/// the characters fitted, lines filled and fit flag reported by the provider.
		/// </summary>
		public static TextMetrics Measure(this ITextContentRange range, string contentText, float boundWidth, float boundHeight, float minHeight, DeviceCaps caps, Drawing.ITextMetricsProvider rootProvider, bool ignorePadding = false)
		{
			if( !( range.Owner is ITextItem textItem ) )
				throw new InvalidOperationException( "Invalid ITextItem for IContentRange" );

			var style = textItem.Style;
			if( style is null )
				throw new InvalidOperationException();

			var boundsHeight = boundHeight;
			// Bounds are measured in unscaled units. For example, ScaleX 0.5 turns a width of 1000
			// into 2000.
			var boundsWidth = boundWidth / range.ScaleX;

			//	workspace
			var horzMarginsAndBorders = ignorePadding ? 0 : style.HorzMarginsAndBorders() / range.ScaleX;
			if( range.StartPosition == 0 )
				horzMarginsAndBorders += InteractivityIconPadding( textItem, caps.SupportsInteractivity, caps.SupportsInteractiveSorting );
			var vertMarginsAndBorders = style.VertMarginsAndBorders();

			// Empty text needs only its margins and borders and always counts as fitted.
			if( string.IsNullOrEmpty( contentText ) )
				return new TextMetrics( (int)Math.Ceiling( horzMarginsAndBorders ), (int)Math.Ceiling( vertMarginsAndBorders ), 0, 0, true );

			boundsWidth -= horzMarginsAndBorders;
			boundsHeight -= vertMarginsAndBorders;
			// The not-fitted result applies only when a positive height was given. A boundHeight
			// of zero or less goes on to measurement with a non-positive height.
			if( boundsHeight <= 0 && boundHeight > 0 )
				return new TextMetrics( (int)Math.Ceiling( boundsWidth ), 0, 0, 0, false );

			var textBox = textItem as ITextBox;
			var vert = textBox.IsVerticalAngled();
			// Vertically angled text is laid out sideways, so the measuring width and height are
			// swapped.
			var measuringSize = vert
				? new SizeF( boundsHeight, boundsWidth )
				: new SizeF( boundsWidth, boundsHeight );

			var iFont = style.GetDrawingFont();
			var lcidProvider = textItem.GetService( typeof( ITextLayoutService ) ) as ITextLayoutService;
			var size = rootProvider.MeasureString( iFont, contentText, style, measuringSize.Width, measuringSize.Height, lcidProvider?.CurrentCulture );
			// If the sideways text's length exceeds minHeight, the text is measured again
			// horizontally and the vertical layout is dropped.
			if( vert && size.Width > minHeight )
			{
				vert = false;
				measuringSize = new SizeF( boundsWidth, boundsHeight );
				size = rootProvider.MeasureString( iFont, contentText, style, measuringSize.Width, measuringSize.Height, lcidProvider?.CurrentCulture );
			}
			// Swaps the measured size back to page orientation before adding margins and borders.
			boundsHeight = ( vert ? size.Width : size.Height ) + vertMarginsAndBorders;
			boundsWidth = ( vert ? size.Height : size.Width ) + horzMarginsAndBorders;

			AdjustForAngle( textBox, vert, ref boundsWidth, ref boundsHeight );
			if( textBox != null && textBox.Style.Angle != 0 )
			{
				if( textBox.CanGrow || textBox.CanShrink )
				{
					// For rotated boxes that can grow or shrink, the result is capped at the
					// measuring area, swapped back for vertical text, plus margins.
					boundsHeight = Math.Min( boundsHeight, ( vert ? measuringSize.Width : measuringSize.Height ) + vertMarginsAndBorders );
					boundsWidth = Math.Min( boundsWidth, ( vert ? measuringSize.Height : measuringSize.Width ) + horzMarginsAndBorders );
				}
			}

			return new TextMetrics( (int)Math.Ceiling( boundsWidth ), (int)Math.Ceiling( boundsHeight ), size.CharsFitted, size.LinesFilled, size.Fitted );
		}

		/// <summary>
		/// Replaces the height with the height of the box rotated by minus the style angle. It only
		/// raises the height when the box can grow and only lowers it when it can shrink; the width
		/// is left as is. For example, 100 wide by 20 high at 90 degrees gives a rotated height of
		/// 100, used when CanGrow is set.
		/// </summary>
		private static void AdjustForAngle(ITextBox textBox, bool isVerticalAngled, ref float boundWidth, ref float boundHeight)
		{
			if( textBox == null || textBox.Style.Angle == 0 || ( !textBox.CanGrow && !textBox.CanShrink ) )
				return;

			var r = CalcRectRotation(
				isVerticalAngled ? boundHeight : boundWidth,
				isVerticalAngled ? boundWidth : boundHeight,
				-textBox.Style.Angle );

			if( r.Height > boundHeight && textBox.CanGrow )
				boundHeight = r.Height;
			else if( r.Height < boundHeight && textBox.CanShrink )
				boundHeight = r.Height;
		}

		/// <summary>
		/// Rotates the three non-origin corners of a width by height box about the origin and
		/// returns their bounding box including the origin. For example, 100 by 50 at 90 degrees
		/// gives corners (0,100), (-50,0) and (-50,100), so the result is x -50, y 0, width 50,
		/// height 100.
		/// </summary>
		internal static RectangleF CalcRectRotation(float width, float height, float angle)
		{
			var p1 = new PointF( width, 0 );
			var p2 = new PointF( 0, height );
			var p3 = new PointF( width, height );
			PointF p1Rot, p2Rot, p3Rot;
			p1Rot = p2Rot = p3Rot = new PointF();

			var cos = Math.Cos( angle * Math.PI / 180 );
			var sin = Math.Sin( angle * Math.PI / 180 );
			p1Rot.X = (float)( p1.X * cos - p1.Y * sin );
			p1Rot.Y = (float)( p1.X * sin + p1.Y * cos );
			p2Rot.X = (float)( p2.X * cos - p2.Y * sin );
			p2Rot.Y = (float)( p2.X * sin + p2.Y * cos );
			p3Rot.X = (float)( p3.X * cos - p3.Y * sin );
			p3Rot.Y = (float)( p3.X * sin + p3.Y * cos );

			var x = Math.Min( 0, Math.Min( p1Rot.X, Math.Min( p2Rot.X, p3Rot.X ) ) );
			var w = Math.Max( 0, Math.Max( p1Rot.X, Math.Max( p2Rot.X, p3Rot.X ) ) ) - x;
			var y = Math.Min( 0, Math.Min( p1Rot.Y, Math.Min( p2Rot.Y, p3Rot.Y ) ) );
			var h = Math.Max( 0, Math.Max( p1Rot.Y, Math.Max( p2Rot.Y, p3Rot.Y ) ) ) - y;

			return new RectangleF( x, y, w, h );
		}

		/// <summary>
		/// Calculate the width needed for the interactive control icon width
		/// </summary>
		private static float InteractivityIconPadding(ITextItem textItem, bool supportsInteractivity, bool supportsInteractiveSorting)
		{
			var orginalTextWidth = 0f;
			// The toggle icon and the sort icon widths add up when an item is both a toggle and
			// sortable.
			if( supportsInteractivity && textItem is IToggleController controller && controller.IsToggle )
				orginalTextWidth += GraphicalUtils.ToggleImageLeftOffset + GraphicalUtils.ToggleImageWidth;

			if( supportsInteractiveSorting && textItem is ISortingController sortController && sortController.CanSort )
				orginalTextWidth += GraphicalUtils.SortingImageTextSpacing + GraphicalUtils.SortingImageWidth;

			return orginalTextWidth;
		}
	}
}
