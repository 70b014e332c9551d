/*
 * Builds the text shape for a chart label. When the text is turned, a second, rotated child label
 * (RotatedLabelShape) holds the text and this outer shape only carries the bounds. The constructor
 * adjusts the incoming TextDocument: it folds the end-paragraph format into the first paragraph's
 * default format, applies the result color, adds zero insets where none exist and sets the
 * formatted text. Sizing, alignment, bounds moves and rotation queries go to the rotated child
 * when one exists. The shared Empty instance is skipped by drawing, sizing, relative conversion
 * and hit testing. For axis labels, OnAfterLayout and ProcessAutoRotation project 3D anchor points
 * to 2D and pass them to the axis.
 */
using System;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;


namespace GrapeCity.Spreadsheet.Charts.Drawing
{
	internal class LabelShape : ChartElementShape
	{
		/// <summary>
		/// NaN until a caller assigns a value.
		/// </summary>
		public double Value { get; set; } = double.NaN;

        /// <summary>
        /// Checked by reference (this == Empty) in the overrides below, so only this exact instance
        /// gets the no-op behavior.
        /// </summary>
        internal static readonly LabelShape Empty = new LabelShape(null, null, ChartElement.Label);

        internal AxisShape AxisShape { get; set; }

        internal int Level { get; private set; }

		internal int ExtendCount { get; set; }


		// The empty result the text-only constructor hands on (FormatResult.Default is a property).
		private static FormatResult s_defaultResult = FormatResult.Default;

		/// <summary>
		/// Passes level 0 and noBorder false, so the border from spPr is kept and a set, nonzero
		/// body rotation still produces a rotated child.
		/// </summary>
		public LabelShape(ShapeProperties spPr, TextDocument format, ChartElement element = ChartElement.Label)
			: this(ref s_defaultResult, spPr, format, 0, false, element)
		{
		}

		/// <summary>
		/// Only level 0 labels can get a rotated child; deeper levels always have their rotation
		/// reset to 0 and draw flat.
		/// </summary>
		public LabelShape(ref FormatResult result, ShapeProperties spPr, TextDocument format, int level, bool noBorder = true, ChartElement element = ChartElement.Label)
			: base(spPr, AutoShapeType.RoundRectangle, element)
		{
			this.Selectable = false;
			// Reads back the properties the base constructor stored, so the fill later handed to a
			// rotated child comes from this shape.
			spPr = this.ShapeProperties;
			if (noBorder)
			{
				// A label with noBorder set loses any line it was given; without a line there is
				// nothing to replace.
				if (spPr != null && spPr.LineProperties != null)
				{
					spPr = this.GetOrCreateShapeProperties();
					spPr.LineProperties = Pen.NoPen;
				}
			}
			if (!result.IsEmptyText())
			{
				// Non-empty text needs a non-null format with at least one paragraph, since
				// format[0] is read right after the clone; all edits below go to the cloned
				// document.
				format = format.CloneDocument(true, true);
				var firstPara = format[0];
				// Without this merge, text written into the first paragraph would not carry the
				// end-paragraph run properties.
				if (firstPara.EndParagraphFormat != null)
				{
					if (firstPara.DefaultFormat == null)
					{
						firstPara.DefaultFormat = firstPara.EndParagraphFormat;
					}
					else
					{
						firstPara.DefaultFormat.Update(firstPara.EndParagraphFormat);
					}
				}
				if (result.Color != FormatColorEnum.None)
				{
					firstPara.DefaultFormat.Fill = new SolidColorBrush(SchemeColor.ToColor(result.Color));
				}

				var bodyProperties = format.BodyProperties;
				// Zero insets are added only when the document has no body properties; existing
				// insets are left as they are.
				if (bodyProperties == null)
				{
					format.BodyProperties = bodyProperties = new TextBodyProperties();
					bodyProperties.InsetLeft = bodyProperties.InsetRight = 0;
					bodyProperties.InsetTop = bodyProperties.InsetBottom = 0;
				}

				format.Text = result.Text;
			}
			else
			{
                // With empty text the document is kept as given, and is cloned only when body
                // properties must be added.
                if (format != null)
                {
                    var bodyProperties = format.BodyProperties;
                    if (bodyProperties == null)
                    {
                        format = format.CloneDocument(true, true);
                        format.BodyProperties = bodyProperties = new TextBodyProperties();
                        bodyProperties.InsetLeft = bodyProperties.InsetRight = 0;
                        bodyProperties.InsetTop = bodyProperties.InsetBottom = 0;
                    }
                }
			}
			if (format != null)
			{
				var bodyProperties = format.BodyProperties;
				var rotation = bodyProperties?.Rotation ?? 0;
				// Example: rotation 45 at level 0 with an explicit rotation builds a rotated
				// child, and this.TextDocument stays unset; the same rotation at level 1 is zeroed
				// and the text is drawn flat.
				if (rotation != 0 && level == 0 && !bodyProperties.IsRotationUnset)
				{
					this.AddRotationLabel(format, spPr?.Fill, rotation);
				}
				else
				{
					if (bodyProperties != null)
					{
						bodyProperties.Rotation = 0;
					}
					this.TextDocument = format;
				}
			}
			this.Level = level;
		}

		public IFormatter Formatter { get; set; }

		internal override void FromRelative(Rectangle parentRect)
		{
			if (this != Empty)
			{
				base.FromRelative(parentRect);
			}
		}

		internal override void ToRelative(Rectangle parentRect)
		{
			if (this != Empty)
			{
				base.ToRelative(parentRect);
			}
		}

		private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
		{
			if (this == Empty)
			{
				return null;
			}
			return base.DrawShape(workbook, drawingContext, shapeSize);
		}

		public override bool FlipComposition => false;

		/// <summary>
		/// Reuses the existing child and only changes its transform rotation, or builds a child
		/// from this shape's own text and fill. Then it clears TextDocument so the text is drawn
		/// only once, by the child.
		/// </summary>
		internal void AddRotateShape(double rotation, ChartElementShape owner)
		{
			if (this == Empty)
			{
				return;
			}

			if (this.RotatedLabelShape != null)
			{
				this.RotatedLabelShape._shapeProperties._transform2D.Rotation = rotation;
			}
			else
			{
				this.AddRotationLabel(this.TextDocument, _shapeProperties.Fill, rotation);
			}
			RotatedLabelShape.Owner = owner;
			this.TextDocument = null;
		}

		/// <summary>
		/// The rotation moves from the body properties into the child's 2D transform. Zeroing it
		/// first makes the child's constructor take the flat branch instead of nesting another
		/// rotated label. Wrapping stays on only for multiples of 90: 0, 90 and 180 wrap, while 45
		/// does not.
		/// </summary>
		private void AddRotationLabel(TextDocument txDoc, Brush fill, double rotation)
		{
			var sp = new ShapeProperties(true);
			sp.Fill = fill;
			if (txDoc.BodyProperties != null)
			{
				txDoc.BodyProperties.Rotation = 0;
				txDoc.BodyProperties.WrapText = rotation % 90 == 0;
			}
			var rotatedLabel = new LabelShape(sp, txDoc);
			rotatedLabel._shapeProperties._transform2D.Rotation = rotation;
			this.RotatedLabelShape = rotatedLabel;
		}

		internal ChartElementShape RotatedLabelShape { get; private set; }


		internal double AlignOffset { get; set; }

		internal int IndexOffset { get; set; }

        /// <summary>
        /// Order of precedence: the rotated child's own rotation, then an explicitly set body
        /// rotation, otherwise 0.
        /// </summary>
        public double TextRotation
        {
            get
            {
                var rotatedLabelShape = this.RotatedLabelShape;
                if (rotatedLabelShape != null)
                {
                    return rotatedLabelShape.Rotation;
                }
                var bodyProperties = this.TextDocument.BodyProperties;
                if (bodyProperties != null && !bodyProperties.IsRotationUnset)
                {
                    return bodyProperties.Rotation;
                }
                return 0;
            }
        }

        /// <summary>
        /// Reads the first paragraph of whichever shape actually holds the text.
        /// </summary>
        public TextFormat DefaultFormat
        {
            get
            {
                var shape = this.RotatedLabelShape ?? this;
                return shape.TextDocument[0].DefaultFormat;
            }
        }

		internal override Size GetAutoSize(IDrawingContext context, WorksheetDrawing drawing, Size initialSize)
		{
			if (this == Empty)
			{
				return new Size();
			}
			if (this.RotatedLabelShape != null)
			{
				return this.RotatedLabelShape.GetAutoSize(context, drawing, initialSize);
			}
			return base.GetAutoSize(context, drawing, initialSize);
		}

		private TextOverflowType HorizontalOverflow => (this.RotatedLabelShape ?? this).TextDocument.BodyProperties.HorizontalOverflow;


		/// <summary>
		/// The child is placed at the origin with its unrotated size, while this shape takes the
		/// rectangle spanning (x, y) to (x2, y2).
		/// </summary>
		internal void SetRotatedRect(Size originSize, double x, double y, double x2, double y2)
        {
            if (this.RotatedLabelShape != null)
            {
                this.RotatedLabelShape.BoundsCore = new Rectangle(new Point(0, 0), originSize);
            }
			this.BoundsCore = new Rectangle(x, y, x2, y2);
		}

		/// <summary>
		/// The old bounds must be read before assigning, because the child moves by the same delta.
		/// Example: left 10 moved to 25 shifts the rotated child right by 15.
		/// </summary>
		internal override void SetBoundsCore(Rectangle rectangle)
		{
			if (this.RotatedLabelShape != null)
			{
				var oldRotatedRect = this.RotatedLabelShape.BoundsCore;
				var oldRect = this.BoundsCore;
				oldRotatedRect.Offset(rectangle.Left - oldRect.Left, rectangle.Top - oldRect.Top);
				this.RotatedLabelShape.BoundsCore = oldRotatedRect;
			}
			this.BoundsCore = rectangle;
		}

		/// <summary>
		/// Only the first paragraph is aligned; a document with no paragraphs is left alone.
		/// </summary>
		internal void SetTextAlignment(TextAlign textAlign)
		{
			if (this == Empty)
			{
				return;
			}
			var textBody = this.RotatedLabelShape != null ? this.RotatedLabelShape.TextDocument : this.TextDocument;
			if (textBody.ParagraphCount > 0)
			{
				textBody[0].ParagraphProperties.Alignment = textAlign;
			}
		}

		/// <summary>
		/// Runs only for labels attached to an axis. Every child of the axis label layer must be a
		/// LabelShape. The children and their rotated shapes are first turned into absolute
		/// coordinates within the layer rectangle, then LayoutLabels places them at the projected
		/// positions, and then they are turned back into relative coordinates.
		/// </summary>
		internal override void OnAfterLayout(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			if (this.AxisShape != null)
			{
                var axisShape = this.AxisShape;
				var labelShapeLayer = axisShape.LabelShapeLayer as LabelShape;
                var (startPoint, endPoint) = axisShape.GetAxesLabelAnchorPoints(context);
                var plotAreaRect = context.PlotAreaRect;
                var rect = plotAreaRect.ApplyRelative(labelShapeLayer.BoundsCore);
                var childCount = labelShapeLayer._childShapes._size;
                for (int i = 0; i != childCount; i++)
                {
                    var labelShape = (LabelShape)labelShapeLayer._childShapes._innerArray[i];
                    labelShape.FromRelative(rect);
                    labelShape.RotatedLabelShape?.FromRelative(rect);
                }
                
                var labelPositions = LabelShape.GetLabelPositions(labelShapeLayer, context, axisShape, startPoint, endPoint, plotAreaRect);
                axisShape.LayoutLabels(labelShapeLayer, context, labelPositions);
                // Read again after LayoutLabels, so any child present after layout is converted
                // back to relative form.
                childCount = labelShapeLayer._childShapes._size;
                for (int i = 0; i != childCount; i++)
                {
                    var labelShape = (LabelShape)labelShapeLayer._childShapes._innerArray[i];
                    labelShape.ToRelative(rect);
                    labelShape.RotatedLabelShape?.ToRelative(rect);
                }
			}
		}

        /// <summary>
        /// With several label levels, points are projected with the cross-axis coordinate pinned to
        /// the axis line. Left/right axes pin X to startPoint.X; all other positions pin Y to
        /// startPoint.Y. Each point's world distance from the axis is then added back as a flat 2D
        /// offset. Example: startPoint.X 0 and label X -12 projects at X 0, then shifts by -12.
        /// Single-level labels are projected directly.
        /// </summary>
        private static Point[] GetLabelPositions(LabelShape labelShapeLayer, ChartPaintingContext context, AxisShape axisShape, Point3D startPoint, 
            Point3D endPoint, Rectangle plotAreaRect)
        {
            var points2D_World = ValueAxis3DShape.GetLabelPosition3Ds(context, axisShape, startPoint, endPoint);
            var threeDShape = context.ThreeDGeometryShape;
            var view3d = context.ChartObject.View3D;
            if (axisShape.LabelLevelCount > 1)
            {
                var points3D = new Point3D[points2D_World.Length];
                Point[] points;
                switch (axisShape.Position)
                {
                    case Position.Left:
                    case Position.Right:
                        for (int i = 0; i < points3D.Length; i++)
                        {
                            var point = points2D_World[i];
                            points3D[i] = new Point3D(startPoint.X, point.Y, point.Z);
                        }
                        points = Chart3DHelper.ConvertFrom3DTo2D(threeDShape, view3d, plotAreaRect, ((IAxis3D)axisShape).Depth, points3D, false, true);
                        for (int i = 0; i < points.Length; i++)
                        {
                            points[i].X += points2D_World[i].X - startPoint.X;
                        }
                        break;
                    default:
                        for (int i = 0; i < points3D.Length; i++)
                        {
                            var point = points2D_World[i];
                            points3D[i] = new Point3D(point.X, startPoint.Y, point.Z);
                        }
                        points = Chart3DHelper.ConvertFrom3DTo2D(threeDShape, view3d, plotAreaRect, ((IAxis3D)axisShape).Depth, points3D, false, true);
                        for (int i = 0; i < points.Length; i++)
                        {
                            points[i].Y += points2D_World[i].Y - startPoint.Y;
                        }
                        break;
                }
                return points;
            }
            return Chart3DHelper.ConvertFrom3DTo2D(threeDShape, view3d, plotAreaRect, ((IAxis3D)axisShape).Depth, points2D_World, false, true);
        }

        public override HitTestInfo HitTest(IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            if (this != Empty)
            {
                return LabelShape.HitTestText(this, context, x, y, rect, zoomFactor);
            }

            return HitTestInfo.Transparent;
        }

        /// <summary>
        /// With children, the first non-Empty child whose hit test is not -1 is reported with code
        /// 1. Without children, the rectangle is first rotated by the shape's rotation when that
        /// rotation is neither NaN nor 0. A miss returns Transparent.
        /// </summary>
        public static HitTestInfo HitTestText(Shape shape, IDrawingContext context, double x, double y, Rectangle rect, double zoomFactor)
        {
            var count = shape.ChildCount;
            var shapes = shape._childShapes._innerArray;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var child = (Shape)shapes[i];
                    if (child != LabelShape.Empty)
                    {
                        var r = shape.CalculateRect(context, child, rect, zoomFactor);
                        var hitTestInfo = child.HitTest(context, x, y, r, zoomFactor);
                        if (hitTestInfo.HitTest != -1)
                        {
                            return new HitTestInfo(1, child);
                        }
                    }
                }
            }
            else
            {
                var rotation = shape.Rotation;
                if (!double.IsNaN(rotation) && rotation != 0d)
                {
                    rect = shape.GetRotatedRectangle(rect, rotation);
                }
                if (rect.Contains(x, y))
                {
                    return new HitTestInfo(1, shape);
                }
            }

            return HitTestInfo.Transparent;
        }

        /// <summary>
        /// Needs AxisShape set. Only category axes with auto label rotation or a negative label
        /// interval are considered, and only when the axis agrees. The preferred size is the
        /// horizontal span of the projected label positions by half the plot height. Returns true
        /// only when the axis rotated or wrapped its labels.
        /// </summary>
        internal bool ProcessAutoRotation(ChartPaintingContext context, IDrawingContext drawingContext)
        {
            var axisShape = this.AxisShape;
            var axis = axisShape.Axis;
            if (axis is ICategoryAxis)
            {
                if (axis.AutoLabelRotation || axisShape.LabelInterval < 0)
                {
                    if (axisShape.ShouldProcessAutoRotation())
                    {
                        var labelShapeLayer = axisShape.LabelShapeLayer as LabelShape;
                        var (startPoint, endPoint) = axisShape.GetAxesLabelAnchorPoints(context);
                        var plotAreaRect = context.PlotAreaRect;
                        var rect = plotAreaRect.ApplyRelative(labelShapeLayer.BoundsCore);

                        var labelPositions = LabelShape.GetLabelPositions(labelShapeLayer, context, axisShape, startPoint, endPoint, plotAreaRect);
                        GeometryHelper.MinMax(labelPositions, out var minX, out var maxX, out var minY, out var maxY);

                        axisShape.EnsureTickSize(drawingContext, out var tickSize);
                        var maxHeight = plotAreaRect.Height / 2;
                        var preferSize = new Size(maxX - minX, maxHeight);

                        if (axisShape.ProcessAutoRotationOrWrap(context, drawingContext, context.Worksheet.Drawing, ref preferSize))
                        {
                            // Example: preferred height 30 and tick size 8 give a delta of 22; for
                            // bottom labels the plot bottom rises by 22, and the layer rectangle's
                            // Y follows it. Deltas that are not positive, or not less than the
                            // plot height, leave the plot area unchanged.
                            var delta = preferSize.Height - tickSize;
                            if (delta > 0 && delta < plotAreaRect.Height)
                            {
                                switch (axisShape.GetLabelPaintingPosition())
                                {
                                    case Position.Bottom:
                                        plotAreaRect.bottom -= delta;
                                        rect.Y = plotAreaRect.bottom;
                                        break;
                                    case Position.Top:
                                        plotAreaRect.top += delta;
                                        break;
                                }

                                context.PlotAreaRect = plotAreaRect;
                            }
                            context.PlotAreaRect = plotAreaRect;
                            labelShapeLayer.BoundsCore = rect;
                            // The layer's bounds are stored relative to the possibly shrunken plot
                            // area.
                            labelShapeLayer.ToRelative(plotAreaRect);

                            return true;
                        }
                    }
                }

            }
            return false;
        }
    }
}
