/*
 * Sizes and hit-tests one chart legend entry built from an optional symbol child and a text label
 * child. GetAutoSize calls GetAutoRotatedSize, which measures the label and strips its insets.
 * CombineContentSize then widens the result to the symbol and to MinHeight, and for a rotated
 * label the method places the label's bounds itself. The label is read without a null check, so
 * LabelShape must be set before sizing, as should LineHeight and MinHeight.
 */
using System;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
	internal sealed class LegendEntryShape : ChartElementShape
	{
		private int _index;

		private bool _isDataTable;

		private int _trendlineIndex;

		/// <summary>
		/// Height of one legend line: the floor in GetAutoSize, the entry height for the two
		/// vertical text orientations, and the hit band for a symbol of zero height.
		/// </summary>
		internal double LineHeight;

		private ChartElementShape _symbolShape;

		private LegendEntryLabelShape _labelShape;

		public LegendEntryShape(ShapeProperties spPr, int index, bool isDataTable, int trendlineIndex)
			: base(spPr, default(AutoShapeType), ChartElement.LegendEntry)
		{
			_labelShape = null;
			_symbolShape = null;
			_index = index;
			_isDataTable = isDataTable;
			_trendlineIndex = trendlineIndex;
		}

		internal int TrendlineIndex
		{
			get
			{
				return _trendlineIndex;
			}
		}

		internal bool IsDataTable
		{
			get
			{
				return _isDataTable;
			}
		}

		internal int Index
		{
			get
			{
				return _index;
			}
		}

		internal double MinHeight { get; set; }

		internal double SymbolWidth { get; set; }

		internal LegendEntryLabelShape LabelShape
		{
			get
			{
				return _labelShape;
			}
			set
			{
				_labelShape = value;
				// Every assignment, null included, is also handed to AddChild, so the setter does
				// more than store the field.
				AddChild(_labelShape, -1);
			}
		}

		internal ChartElementShape SymbolShape
		{
			get
			{
				return _symbolShape;
			}
			set
			{
				_symbolShape = value;
				AddChild(_symbolShape, -1);
			}
		}

		internal string Text
		{
			get
			{
				return _labelShape.TextDocument.Text;
			}
		}

		/// <summary>
		/// Returns the entry's content size and reports the same value through contentSize on every
		/// path; for a rotated label it also writes the label's BoundsCore.
		/// </summary>
		internal Size GetAutoRotatedSize(IDrawingContext context, WorksheetDrawing drawing, Size initialSize, out Size contentSize)
		{
			ChartElementShape labelShape = LabelShape;
			double rotation = labelShape.Rotation;
			double radians = GeometryHelper.ToRadians(labelShape.Rotation);
			TextBodyProperties bodyProperties = labelShape.TextDocument.BodyProperties;
			// The absolute sine caps the width offered to a tilted label so that its rotated
			// height fits the slot: at 30 degrees sin is 0.5, so a slot 20 high allows a width of
			// 40. Near 0 or 180 degrees the quotient is huge and Min keeps the width.
			double num = Math.Abs(Math.Sin(radians));
			double insetLeft = bodyProperties.InsetLeft;
			double insetTop = bodyProperties.InsetTop;
			double insetRight = bodyProperties.InsetRight;
			double insetBottom = bodyProperties.InsetBottom;
			if (rotation != 0.0)
			{
				// At exactly plus or minus 90 degrees the text runs along the slot's height, so
				// width and height swap instead of using the sine cap.
				if (rotation == 90.0 || rotation == -90.0)
				{
					initialSize = new Size(initialSize.Height, initialSize.Width);
				}
				else
				{
					initialSize.Width = Math.Min(initialSize.Width, initialSize.Height / num);
				}
			}
			Size result = labelShape.GetAutoSize(context, drawing, initialSize);
			Size size = result;
			size.Width -= insetLeft + insetRight;
			size.Height -= insetTop + insetBottom;
			contentSize = CombineContentSize(result);
			if (rotation != 0.0)
			{
				Rectangle rotatedRectangle = labelShape.GetRotatedRectangle(new Rectangle(default(Point), size), rotation);
				double num2 = insetLeft + rotatedRectangle.Width;
				Point point;
				Point point2;
				// The anchor sits at the left inset for positive angles and at the right edge less
				// the right inset for negative ones, vertically centred. The label centre starts
				// half a content width from the anchor and is rotated about it.
				if (rotation < 0.0)
				{
					point2 = new Point(num2 - insetRight, result.Height / 2.0);
					point = new Point(point2.X - contentSize.Width / 2.0, point2.Y);
				}
				else
				{
					point2 = new Point(insetLeft, result.Height / 2.0);
					point = new Point(contentSize.Width / 2.0, point2.Y);
				}
				point = GeometryHelper.Rotate(point2, point, radians);
				Point point3 = new Point(point2.X, 0.0);
				Point point4 = new Point(point2.X, contentSize.Height);
				point3 = GeometryHelper.Rotate(point2, point3, radians);
				point4 = GeometryHelper.Rotate(point2, point4, radians);
				// Rotating the anchor column's top and bottom gives the shifts that bring the
				// higher rotated end to y = 0 and the rotated bottom end back onto the anchor's x.
				double num3 = 0.0 - Math.Min(point3.Y, point4.Y);
				double num4 = ((rotation >= 0.0) ? (insetLeft - point4.X) : (num2 - insetRight - point4.X));
				Rectangle rectangle = new Rectangle(point.X - contentSize.Width / 2.0, point.Y - contentSize.Height / 2.0, point.X + contentSize.Width / 2.0, point.Y + contentSize.Height / 2.0);
				rectangle.Offset(num4, num3);
				labelShape.BoundsCore = rectangle;
				contentSize.Width = num2;
				labelShape.ToRelative(new Rectangle(default(Point), contentSize));
				return contentSize;
			}
			TextOrientation verticalText = bodyProperties.VerticalText;
			// The unsigned subtraction folds a two-sided range test into one compare. It is true
			// only for the TextOrientation values whose underlying numbers are int.MinValue and
			// int.MinValue + 1, and those get height LineHeight.
			if ((uint)(verticalText - int.MinValue) <= 1u)
			{
				contentSize = CombineContentSize(new Size(result.Width, LineHeight));
				labelShape.BoundsCore = new Rectangle(default(Point), result).RelativeToSize(contentSize);
			}
			return contentSize;
		}

		/// <summary>
		/// Never shorter than LineHeight: an entry measured at 12 with LineHeight 15 reports 15.
		/// </summary>
		internal override Size GetAutoSize(IDrawingContext context, WorksheetDrawing drawing, Size initialSize)
		{
			Size contentSize;
			Size autoRotatedSize = GetAutoRotatedSize(context, drawing, initialSize, out contentSize);
			if (autoRotatedSize.Height < LineHeight)
			{
				autoRotatedSize.Height = LineHeight;
			}
			return autoRotatedSize;
		}

		public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
		{
			if (SymbolShape != null)
			{
				Rectangle rectangle = rect.ApplyRelative(SymbolShape.BoundsCore);
				// A symbol of zero height gets a band LineHeight tall, centred in rect: with
				// rect.Y 100, height 30 and LineHeight 10, the band covers 110 to 120.
				if (rectangle.Height == 0.0)
				{
					rectangle.Y = rect.Y + (rect.Height - LineHeight) / 2.0;
					rectangle.Height = LineHeight;
				}
				if (rectangle.Contains(x, y))
				{
					return new HitTestInfo(1, this);
				}
			}
			if (LabelShape != null)
			{
				Rectangle rectangle2 = rect.ApplyRelative(LabelShape.BoundsCore);
				TextBodyProperties bodyProperties = LabelShape.TextDocument.BodyProperties;
				bool isUsingPercentage = bodyProperties.IsUsingPercentage;
				double left = rectangle2.Left;
				double num = rectangle2.Right - (isUsingPercentage ? (bodyProperties.InsetRight * rectangle2.Width) : bodyProperties.InsetRight);
				double top = rectangle2.Top;
				double num2 = rectangle2.Bottom - (isUsingPercentage ? (bodyProperties.InsetBottom * rectangle2.Height) : bodyProperties.InsetBottom);
				// If the right inset passes the left edge, the box collapses to zero width at
				// left; otherwise the left inset moves left in, but never beyond right. With width
				// 10, right inset 4 and left inset 8, both edges end at left+6.
				if (left > num)
				{
					num = left;
				}
				else
				{
					double num3 = left + (isUsingPercentage ? (bodyProperties.InsetLeft * rectangle2.Width) : bodyProperties.InsetLeft);
					left = Math.Min(num3, num);
				}
				if (top > num2)
				{
					num2 = top;
				}
				else
				{
					double num4 = top + (isUsingPercentage ? (bodyProperties.InsetTop * rectangle2.Height) : bodyProperties.InsetTop);
					top = Math.Min(num4, num2);
				}
				Rectangle rectangle3 = new Rectangle(left, top, num, num2);
				if (LabelShape.Rotation != 0.0)
				{
					rectangle3 = GeometryHelper.Rotate(new Point(rectangle2.X + rectangle2.Width / 2.0, rectangle2.Y + rectangle2.Height / 2.0), rectangle3, GeometryHelper.ToRadians(LabelShape.Rotation));
					rectangle3 = GetRotatedRectangle(rectangle3, LabelShape.Rotation);
				}
				if (rectangle3.Contains(x, y))
				{
					return new HitTestInfo(1, this);
				}
			}
			return HitTestInfo.Transparent;
		}

		/// <summary>
		/// Grows size to at least the symbol's bounds, then lifts the height to MinHeight: a 40×12
		/// label, a 10×16 symbol and MinHeight 18 give 40×18.
		/// </summary>
		private Size CombineContentSize(Size size)
		{
			Shape symbolShape = SymbolShape;
			if (symbolShape != null)
			{
				size.Height = Math.Max(size.Height, symbolShape.BoundsCore.Height);
				size.Width = Math.Max(size.Width, symbolShape.BoundsCore.Width);
			}
			if (size.Height < MinHeight)
			{
				size.Height = MinHeight;
			}
			return size;
		}
	}
}
