/*
 * Collects static helpers for the report renderer: exception-based string parsers, text-angle
 * tests, item geometry in twips, and the canvas transform for rotated text. The central path is
 * AdjustDrawingCanvasForAngledText. It normalises the angle, clips the text size to the item and
 * asks CalcRectRotation for the rotated bounding box. It then appends translate-rotate-translate
 * steps to a copy of the canvas matrix and assigns it back, so text drawn at the item's location
 * comes out rotated and aligned.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.ReportsCore.Tools;

namespace GrapeCity.QuaveRen.Tools
{
    internal static class Utils
    {
		[Obsolete("Stop using this method as it catches exceptions which causes ill performance effects.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool TryParseBoolean ( string value, out bool result )
		{
			// The comparison ignores case and culture, so "TRUE" and "true" succeed; a null value
			// compares unequal to both words and ends at false.
			var compareResult = String.Compare("True", value, /* ignoreCase  */ true, CultureInfo.InvariantCulture);
			if (compareResult == 0)
			{
				result = true;
				return true;
			}

			compareResult = String.Compare("False", value, /* ignoreCase */ true, CultureInfo.InvariantCulture);
			if (compareResult == 0)
			{
				result = false;
				return true;
			}

			result = false;
			return false;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Stop using this method as it catches exceptions which causes ill performance effects.")]
		public static bool TryParseInt32 ( string s, out int result )
		{
			try
			{
				// int.Parse uses the current culture; a null string throws ArgumentNullException,
				// which the ArgumentException handler catches.
				result = int.Parse(s);
				return true;
			}
			catch (ArgumentException)
			{
				result = 0;
				return false;
			}
			catch (FormatException)
			{
				result = 0;
				return false;
			}
			catch (OverflowException)
			{
				result = 0;
				return false;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Stop using this method as it catches exceptions which causes ill performance effects.")]
		public static bool TryParseDouble ( string s, out double result )
		{
			try
			{
				// Same pattern as TryParseInt32, so the accepted decimal separator follows the
				// current culture.
				result = double.Parse(s);
				return true;
			}
			catch (ArgumentException)
			{
				result = 0;
				return false;
			}
			catch (FormatException)
			{
				result = 0;
				return false;
			}
			catch (OverflowException)
			{
				result = 0;
				return false;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Stop using this method as it catches exceptions which causes ill performance effects.")]
		public static bool TryParseDateTime ( string s, out DateTime result )
		{
			try
			{
				// A failed parse leaves DateTime.MinValue rather than zero.
				result = DateTime.Parse(s);
				return true;
			}
			catch (ArgumentException)
			{
				result = DateTime.MinValue;
				return false;
			}
			catch (FormatException)
			{
				result = DateTime.MinValue;
				return false;
			}
		}
		[Obsolete("Stop using this method as it catches exceptions which causes ill performance effects.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static bool TryParseSingle ( string s, out float result )
		{
			try
			{
				result = Single.Parse(s);
				return true;
			}
			catch ( ArgumentException )
			{
				result = 0;
				return false;
			}
			catch ( FormatException )
			{
				result = 0;
				return false;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Obsolete("Stop using this method as it catches exceptions which causes ill performance effects.")]
		public static bool TryParseSingle ( string s, System.Globalization.NumberStyles style, IFormatProvider provider, out float result )
		{
			try
			{
				// style and provider go straight to float.Parse, letting callers fix the culture
				// and allowed formats.
				result = float.Parse(s, style, provider);
				return true;
			}
			catch ( ArgumentException )
			{
				result = 0;
				return false;
			}
			catch ( FormatException )
			{
				result = 0;
				return false;
			}
		}

		public static bool IsVerticalAngled(Extensibility.Rendering.Components.ITextBox tb)
		{
			if (tb == null)
				return false;
			// The C# remainder keeps the sign, so -90 % 360 is -90 and the next step makes it 270;
			// 450 becomes 90.
			var textBoxAngle = (tb != null) ? tb.Angle % 360 : 0;
			if (textBoxAngle < 0)
				textBoxAngle += 360;
			return IsVerticalAngled(textBoxAngle);
		}
		public static bool IsVerticalAngled(float textBoxAngle)
		{
			// Exact float comparison: only angles that normalise to exactly 90 or 270 count, so
			// 89.9 is not vertical.
			return (textBoxAngle == 90 || textBoxAngle == 270);
		}

		public static bool IsNullOrDBNull ( object value )
		{
			// DBNull.Value, the database null marker, counts as missing just like null.
			return ( ( value == null ) || ( value is DBNull ) );
		}

		public static bool AreEqualIgnoreCaseInvariant ( string stringA, string stringB )
		{
			return 0 == String.Compare(stringA, stringB,
				/*ignoreCase*/ true,
				System.Globalization.CultureInfo.InvariantCulture
				);
		}

		#region Misc
		internal static float ConvertFromPointsToTwips(double points)
    {
	    // One point is 20 twips, so 12 points become 240.
	    const int POINTS_PER_TWIP = 20;
      return (float)(points * POINTS_PER_TWIP);
    }

    internal static bool AreItemsOverlapped(PageReportModel.ReportItem firstItem, PageReportModel.ReportItem secondItem)
    {
      // Lines and containers never count as overlapping anything.
      if ((firstItem is PageReportModel.Line || firstItem is PageReportModel.Container) ||
          (secondItem is PageReportModel.Line || secondItem is PageReportModel.Container)) return false;

      var a = new System.Drawing.RectangleF(firstItem.Left.ToTwips(), firstItem.Top.ToTwips(), firstItem.Width.ToTwips(), firstItem.Height.ToTwips());
      var b = new System.Drawing.RectangleF(secondItem.Left.ToTwips(), secondItem.Top.ToTwips(), secondItem.Width.ToTwips(), secondItem.Height.ToTwips());

      // IntersectsWith uses strict comparisons, so two items that only share an edge are not
      // overlapped.
      return a.IntersectsWith(b);
    }

    public static string GetReportItemTypeName ( PageReportModel.ReportItem item )
    {
      // Custom items are named by their Type string rather than by their CLR class.
      if ( item is PageReportModel.CustomReportItem )
        return ( item as PageReportModel.CustomReportItem ).Type;
      return item.GetType().Name;
    }

    public static System.Drawing.RectangleF AdjustChartSelectionSize( System.Drawing.RectangleF rect )
		{
			var left = rect.Left;
			var top = rect.Top;
			var width = rect.Width;
			var height = rect.Height;
			// Only one dimension is widened: a narrow rectangle grows in width even if its height
			// is also small. Example: left 100, width 10 becomes left 80, width 40, spanning 80 to
			// 120, because the shift is half the minimum size, not half the growth.
			const int MIN_ALLOWED_SIZE = 40;
			if ( width < MIN_ALLOWED_SIZE )
			{
				left = rect.Left - MIN_ALLOWED_SIZE / 2f;
				width = MIN_ALLOWED_SIZE;
			}
			else if ( height < MIN_ALLOWED_SIZE )
			{
				top -= MIN_ALLOWED_SIZE / 2f;
				height = MIN_ALLOWED_SIZE;
			}

			return new System.Drawing.RectangleF( left, top, width, height );
		}
		#endregion

		private static void Swap<T> ( ref T first, ref T second )
		{
			var temp = first;
			first = second;
			second = temp;
		}

		public static void ConvertToLTRB ( ref System.Drawing.PointF topLeft, ref System.Drawing.PointF rightBottom )
		{
			var x1 = topLeft.X;
			var y1 = topLeft.Y;
			var x2 = rightBottom.X;
			var y2 = rightBottom.Y;
			// Example: corners (10,5) and (2,8) become (2,5) and (10,8), so the first point ends
			// up top-left and the second bottom-right.
			if ( x1 > x2 )
				Swap(ref x1, ref x2);
			if ( y1 > y2 )
				Swap(ref y1, ref y2);
			topLeft = new System.Drawing.PointF(x1, y1);
			rightBottom = new System.Drawing.PointF(x2, y2);
		}

		public static Extensibility.Rendering.Components.IReport GetReport(Extensibility.Rendering.Components.IRenderComponent reportItem)
		{
			// The item is asked for its IReport service; a null item, or a service of another
			// type, yields null.
			return reportItem == null ? null : reportItem.GetService(typeof(Extensibility.Rendering.Components.IReport)) as Extensibility.Rendering.Components.IReport;
		}

		internal static void AdjustDrawingCanvasForAngledText(
       GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IDrawingCanvas drawingCanvas,
 float textAngle, System.Drawing.StringAlignment horizontalAlignment, System.Drawing.StringAlignment verticalAlignment,
		  System.Drawing.RectangleF reportItemBounds, System.Drawing.SizeF textBounds,
			out float offsetX, out float offsetY)
		{
			// Same adjustment without forcing the width and height swap.
			AdjustDrawingCanvasForAngledText(drawingCanvas, textAngle, horizontalAlignment, verticalAlignment,
				reportItemBounds, textBounds, out offsetX, out offsetY, false);
		}

		internal static void AdjustDrawingCanvasForAngledText(
       GrapeCity.QuaveRen.Extensibility.Rendering.Drawing.IDrawingCanvas drawingCanvas,
 float textAngle, System.Drawing.StringAlignment horizontalAlignment, System.Drawing.StringAlignment verticalAlignment,
		  System.Drawing.RectangleF reportItemBounds, System.Drawing.SizeF textBounds,
			out float offsetX, out float offsetY, bool forceSwapWidthHeight)
		{
			var reportItemActualBounds = reportItemBounds;
			// Builds an independent copy from the canvas matrix's six elements, so the canvas
			// stays unchanged until the final assignment.
			var transform = new System.Drawing.Drawing2D.Matrix(
				drawingCanvas.Transform.Elements[0],
				drawingCanvas.Transform.Elements[1],
				drawingCanvas.Transform.Elements[2],
				drawingCanvas.Transform.Elements[3],
				drawingCanvas.Transform.Elements[4],
				drawingCanvas.Transform.Elements[5]);

			var angle = textAngle % 360;
			if (angle < 0)
				angle += 360;

			float textBoundsWidth;
			float textBoundsHeight;
			// At 90 or 270 degrees the text runs along the item's height, so its width is clipped
			// to the item's height and vice versa; forceSwapWidthHeight applies this swap at any
			// angle.
			if (IsVerticalAngled(angle) || forceSwapWidthHeight)
			{
				textBoundsWidth = Math.Min(textBounds.Width, reportItemActualBounds.Height);
				textBoundsHeight = Math.Min(textBounds.Height, reportItemActualBounds.Width);
			}
			else
			{
				textBoundsWidth = Math.Min(textBounds.Width, reportItemActualBounds.Width);
				textBoundsHeight = Math.Min(textBounds.Height, reportItemActualBounds.Height);
			}

			float leftMostX;
			float topMostY;
			float rotatedTextBoundsWidth;
			float rotatedTextBoundsHeight;

			CalcRectRotation(textBoundsWidth, textBoundsHeight, angle,
				out leftMostX, out topMostY, out rotatedTextBoundsWidth, out rotatedTextBoundsHeight);

			//first adjust for angle
			var adjustment = new System.Drawing.PointF(leftMostX, topMostY);

			// Transforming the location and the location minus the rotation offset, then
			// subtracting, expresses that offset in the canvas's transformed space with the
			// translation cancelled out.
			var points = new[]
                             {
                                 reportItemActualBounds.Location,
                                 reportItemActualBounds.Location - new System.Drawing.SizeF(adjustment)
                             };
			transform.TransformPoints(points);
			var reportItemLocation = points[0];
			adjustment = reportItemLocation - new System.Drawing.SizeF(points[1]);

			offsetY = 0f;
			offsetX = 0f;
			// The alignment gap is measured along the text's own vertical axis and then split into
			// x and y by the angle. Example: Center with item height 100 and rotated height 40
			// gives 30, which becomes (0, 30) at 0 degrees and (30, 0) at 90 degrees, where
			// sin(-90) is -1 and cos is 0. These values only leave through offsetX and offsetY;
			// the transform does not include them.
			if (verticalAlignment != System.Drawing.StringAlignment.Near)
			{
				var angleCos = Math.Cos(-angle * System.Math.PI / 180);
				var angleSin = Math.Sin(-angle * System.Math.PI / 180);

				var availableSpace = reportItemBounds;

				if (verticalAlignment == System.Drawing.StringAlignment.Far)
					offsetY = availableSpace.Height - rotatedTextBoundsHeight;
				else if (verticalAlignment == System.Drawing.StringAlignment.Center)
					offsetY = (availableSpace.Height - rotatedTextBoundsHeight) / 2;

				offsetX = -((float)(offsetY * angleSin));
				offsetY = ((float)(offsetY * angleCos));
			}

			var dxByHorz = 0f;
			// Example: item width 200 and rotated width 20 give a shift of 180 for Far and 90 for
			// Center; Near keeps 0.
			if (horizontalAlignment == System.Drawing.StringAlignment.Far)
				dxByHorz = reportItemBounds.Width - rotatedTextBoundsWidth;
			else if (horizontalAlignment == System.Drawing.StringAlignment.Center)
				dxByHorz = (reportItemBounds.Width - rotatedTextBoundsWidth) / 2;

			var horizontalAlignmentTransformArr = new[]
				{
					new System.Drawing.PointF(dxByHorz, 0),
					new System.Drawing.PointF(0, 0)
				};

			// Same trick as above: transforming the shift and the origin, then subtracting, leaves
			// the shift in canvas space without translation; only its X is used below.
			transform.TransformPoints(horizontalAlignmentTransformArr);
			horizontalAlignmentTransformArr[0] -= new System.Drawing.SizeF(horizontalAlignmentTransformArr[1]);

			// The appended steps move the item's transformed location to the origin, rotate there,
			// and move back less the rotation offset and plus the horizontal shift. The rotated
			// text's bounding box therefore starts at the item's corner instead of sticking out
			// left of it or above it.
			transform.Translate(-reportItemLocation.X, -reportItemLocation.Y, System.Drawing.Drawing2D.MatrixOrder.Append);
			transform.Rotate(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
			transform.Translate(
					reportItemLocation.X - adjustment.X + horizontalAlignmentTransformArr[0].X,
					reportItemLocation.Y - adjustment.Y, System.Drawing.Drawing2D.MatrixOrder.Append);

			// Nothing above touches the canvas; this assignment alone applies the result.
			drawingCanvas.Transform = new Extensibility.Drawing.MatrixEx(
				transform
				);
		}

		// Rotates a rectangle around its origin and returns rotated dimensions
		internal static void CalcRectRotation(float width, float height, float angle,
			out float leftMostX, out float topMostY, out float dx, out float dy)
		{
			// The rectangle's fourth corner is the origin, which rotation leaves at (0,0); that is
			// why 0 joins each Min and Max below.
			var point1 = new System.Drawing.PointF(width, 0);
			var point2 = new System.Drawing.PointF(0, height);
			var point3 = new System.Drawing.PointF(width, height);
			var newPoint1 = new System.Drawing.PointF(); //upper right rotated
			var newPoint2 = new System.Drawing.PointF(); // lower left rotated
			var newPoint3 = new System.Drawing.PointF(); // lower right rotated

			var cosAngle = Math.Cos(angle * Math.PI / 180);
			var sinAngle = Math.Sin(angle * Math.PI / 180);

			newPoint1.X = (float)(point1.X * cosAngle - point1.Y * sinAngle);
			newPoint1.Y = (float)(point1.X * sinAngle + point1.Y * cosAngle);
			newPoint2.X = (float)(point2.X * cosAngle - point2.Y * sinAngle);
			newPoint2.Y = (float)(point2.X * sinAngle + point2.Y * cosAngle);
			newPoint3.X = (float)(point3.X * cosAngle - point3.Y * sinAngle);
			newPoint3.Y = (float)(point3.X * sinAngle + point3.Y * cosAngle);

			// Example: width 100 and height 20 at 90 degrees rotate the corners to (0,100),
			// (-20,0) and (-20,100), so leftMostX is -20, dx 20, topMostY 0 and dy 100: a box 20
			// wide and 100 tall lying left of the origin.
			leftMostX = Math.Min(0, Math.Min(newPoint1.X, Math.Min(newPoint2.X, newPoint3.X)));
			dx = Math.Max(0, Math.Max(newPoint1.X, Math.Max(newPoint2.X, newPoint3.X))) - leftMostX;
			topMostY = Math.Min(0, Math.Min(newPoint1.Y, Math.Min(newPoint2.Y, newPoint3.Y)));
			dy = Math.Max(0, Math.Max(newPoint1.Y, Math.Max(newPoint2.Y, newPoint3.Y))) - topMostY;
		}

		/// <summary>
		/// Returns the hyperlink string by removing any leading and trailing spaces.
		/// </summary>
		internal static string ProcessLink(string hyperlink)
		{
			// URLs should be trimmed
			return hyperlink == null ? null : hyperlink.Trim();
		}
	}
}
