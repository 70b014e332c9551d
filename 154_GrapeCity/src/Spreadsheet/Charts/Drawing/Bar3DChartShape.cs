using System;
using System.Collections.Generic;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Charts;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
	/// <summary>
	/// Three-dimensional bar or column chart; _isColumn picks the orientation, and with it which
	/// background geometry is used as the side wall and which as the floor.
	/// </summary>
	internal class Bar3DChartShape : Base3DChartShape
	{
		#region Fields
		internal double _gapDepth;

		internal bool _isColumn;

		internal int _backWallThickness;

		internal int _sideWallThickness;
		#endregion

		#region Constructor
		internal Bar3DChartShape(ChartObject chartObject, ShapeProperties shapeProperties, AutoShapeType type)
			: base(chartObject, shapeProperties, type)
		{
		}
		#endregion

		#region Properties
		internal override LightRigType PreferLightRigType => LightRigType.TwoPoint;

		internal override LightRigDirection PreferLightRigDirection => LightRigDirection.Bottom;

		protected override bool IsHorizontalDataPoints => _isColumn;
		#endregion

		#region Methods

		/// <summary>
		/// Collects a copy of every data point's 3D solid into one shape, in series order and then
		/// point order. The result is used to measure the chart, not painted directly.
		/// </summary>
		internal ThreeDGeometryShape Build3DGeometryInternal(ChartObject chartObject, Rectangle plotAreaRect)
		{
			Rectangle lowLeftPlotAreaRect = plotAreaRect.ApplyRelative(BoundsCore);
			ThreeDGeometryShape chartWorldShape = new ThreeDGeometryShape();
			chartWorldShape.Geometry3DPositions = new List<Point3D>();
			int seriesCount = ChildCount;
			for (int i = 0; i < seriesCount; i++)
			{
				Bar3DSeriesShape series = ChildShapes[i] as Bar3DSeriesShape;
				int childCount = series.ChildCount;
				for (int j = 0; j < childCount; j++)
				{
					Bar3DDataPointShape dataPoint = series.GetChildShape(j) as Bar3DDataPointShape;
					Rectangle dataPointRectInLocal = lowLeftPlotAreaRect.ApplyRelative(dataPoint.BoundsCore);
					// A data point's solid is built only the first time; later calls reuse child
					// 0, so that child must stay the geometry shape.
					if (dataPoint.ChildCount == 0)
					{
						dataPoint.Build3DShape(dataPointRectInLocal, chartObject.View3D);
					}
					ThreeDGeometryShape dataPointGeometry = dataPoint.GetChildShape(0) as ThreeDGeometryShape;
					var dataPointGeometryClone = new ThreeDGeometryShape();
					// The position list is copied into a new list, so work on the combined shape
					// does not alter the point's own list.
					dataPointGeometryClone.Geometry3DPositions = new List<Point3D>(dataPointGeometry.Geometry3DPositions);

					chartWorldShape.AddChild(dataPointGeometryClone);
				}
			}
			return chartWorldShape;
		}

		protected internal override ThreeDGeometryShape Build3DGeometry(ChartPaintingContext context, Rectangle plotAreaRect)
		{
			return Build3DGeometryInternal(context.ChartObject, plotAreaRect);
		}

		/// <summary>
		/// Background walls and gridlines go into threeDWorldShape first. Labels are laid out
		/// afterwards against a plot rectangle moved to the origin, so their positions are relative
		/// to the plot area.
		/// </summary>
		protected internal override void Build3DShape(ChartPaintingContext context, IDrawingContext drawingContext, Shape threeDWorldShape, double depth, Rectangle plotAreaRect)
		{
			BuildBackground(context, threeDWorldShape, depth, _isColumn);
			Rectangle rect = context.PlotAreaRect;
			rect.Location = default(Point);
			ThreeDGeometryShape chartWorldShape = Build3DGeometry(context, rect);
			if (DataLabelLayerShape != null)
			{
				LayoutDataLabels(context, drawingContext, this, plotAreaRect);
			}
		}

        /// <summary>
        /// For each label layer, builds a new layer of cloned labels and leader lines moved to
        /// their projected 3D spots. It then adds that layer to the plot area. The source layers
        /// are left unchanged.
        /// </summary>
        internal static void LayoutDataLabels(ChartPaintingContext context, IDrawingContext drawingContext, Base3DChartShape chart3dShape, Rectangle plotAreaRect)
		{
            View3D view3D = context.ChartObject.View3D;
             
			Rectangle lowLeftPlotAreaRect = context.PlotAreaRect;
			lowLeftPlotAreaRect.Location = default(Point);
			double depth = chart3dShape._depth;
			// Generate projection world geometryShape
			ThreeDGeometryShape chart3DGeometryWithGridlineShape = new ThreeDGeometryShape();
			// Projection measures the bars together with the axis measuring geometry, so label
			// points are scaled the same way as the painted chart.
			chart3DGeometryWithGridlineShape.AppendChilds(chart3dShape.Chart3DGeometryShape);
			chart3DGeometryWithGridlineShape.AddChild(chart3dShape.GetMeasuringGeometries(lowLeftPlotAreaRect, lowLeftPlotAreaRect));

			for (int ii = 0; ii < chart3dShape.DataLabelLayerShape.Count; ii++)
			{
				DataLabelLayerShape oldLabelLayerShape = chart3dShape.DataLabelLayerShape[ii];
				DataLabelLayerShape labelLayershape2D = new DataLabelLayerShape(oldLabelLayerShape.ChartIndex, oldLabelLayerShape.SeriesIndex);
				// The new layer is given bounds relative to the plotAreaRect passed in, while
				// label rectangles below are worked out from the origin.
				labelLayershape2D.BoundsCore = context.PlotAreaRect.RelativeTo(plotAreaRect);
				// Only DataLabel children are copied. Any other element in the source layer is
				// left out of the new layer.
				for (int jj = oldLabelLayerShape.ChildCount, sequence = 0; sequence < jj; sequence++)
				{
					ChartElementShape child = (ChartElementShape)oldLabelLayerShape.GetChildShape(sequence);
					if (child.ChartElement == ChartElement.DataLabel)
					{
						DataLabelShape oldDataLabelShape = (DataLabelShape)child;
						DataLabelShape dataLabelShapeClone = (DataLabelShape)oldDataLabelShape.Clone();
						ChartElementShape oldTextShape = dataLabelShapeClone.TextShape;
						labelLayershape2D.AddChild(dataLabelShapeClone);
						LeaderLineShape leaderLine = dataLabelShapeClone.LeaderLineShape;
						if (leaderLine != null)
						{
							// The leader line is cloned as well and attached to the cloned label,
							// so arranging it does not move the source label's line.
							leaderLine = (LeaderLineShape)leaderLine.Clone();
							dataLabelShapeClone.LeaderLineShape = leaderLine;
							labelLayershape2D.AddChild(leaderLine);
						}
						Rectangle oldLowLeftLabelRect = lowLeftPlotAreaRect.ApplyRelative(dataLabelShapeClone.BoundsCore);
						DataLabelPosition labelPosition = dataLabelShapeClone.DataLabelPosition;
						Position anchorPosition = dataLabelShapeClone.AnchorPosition;

						//set  3dlabel position
						Point3D labelPosition3D = chart3dShape.GetLabelPosition(lowLeftPlotAreaRect, oldLowLeftLabelRect, dataLabelShapeClone);
						//Project 2D
 
						Point labelPosition2DLocation = Chart3DHelper.ConvertFrom3DTo2D(chart3DGeometryWithGridlineShape, view3D, lowLeftPlotAreaRect, depth / 2, labelPosition3D, chart3dShape.ApplyRightAngleAxes);

						// If projection gives NaN, the label is left at its cloned bounds and no
						// callout or leader line work is done.
						if (!double.IsNaN(labelPosition2DLocation.X) && !double.IsNaN(labelPosition2DLocation.Y))
						{
							//Adjust labelPosition
							switch (labelPosition)
							{
								case DataLabelPosition.Center:
									// GetLabelPosition returned the label centre, so half the size
									// is taken off to get the top-left corner. For a 40 by 20
									// label at (100,50), the corner is (80,40).
									labelPosition2DLocation.X -= oldLowLeftLabelRect.Width / 2;
									labelPosition2DLocation.Y -= oldLowLeftLabelRect.Height / 2;
									// The 3D point is shifted the same way because the callout
									// rectangle below is built from it.
									labelPosition3D.X -= oldLowLeftLabelRect.Width / 2;
									labelPosition3D.Y -= oldLowLeftLabelRect.Height / 2;
									break;
								case DataLabelPosition.OutsideEnd:
									if (anchorPosition == Position.Left)
									{
										// A left anchor was mapped to the label's right edge, so
										// the full width is taken off. A top anchor was mapped to
										// the bottom edge, so the full height is taken off.
										labelPosition2DLocation.X -= oldLowLeftLabelRect.Width;
										labelPosition3D.X -= oldLowLeftLabelRect.Width;
									}
									else if (anchorPosition == Position.Top)
									{
										labelPosition2DLocation.Y -= oldLowLeftLabelRect.Height;
										labelPosition3D.Y -= oldLowLeftLabelRect.Height;
									}
									break;
							}

							oldLowLeftLabelRect.Location = labelPosition2DLocation;
							dataLabelShapeClone.BoundsCore = oldLowLeftLabelRect.RelativeTo(lowLeftPlotAreaRect);

							// set the position of adjust handle for callout.
							if (PaintableDataLabel.IsCallout(oldTextShape.ShapeProperties))
							{
								Rectangle oldLowLeftCalloutRect = oldLowLeftLabelRect.ApplyRelative(oldTextShape.BoundsCore);
								// Built from the shifted 3D point, so it lives in unprojected
								// coordinates next to the 3D handle lookup.
								Rectangle calloutRect = new Rectangle(labelPosition3D.X, labelPosition3D.Y, labelPosition3D.X + oldLowLeftCalloutRect.Width, labelPosition3D.Y + oldLowLeftCalloutRect.Height);
								Point3D calloutHandleOrgin3DPosition = chart3dShape.GetCalloutAdjustHandlePoint(context, lowLeftPlotAreaRect, dataLabelShapeClone, calloutRect, labelPosition3D.Z);
								Point calloutHandleOrgin = Chart3DHelper.ConvertFrom3DTo2D(chart3DGeometryWithGridlineShape, view3D, lowLeftPlotAreaRect, depth / 2, calloutHandleOrgin3DPosition, chart3dShape.ApplyRightAngleAxes);
								// The handle is only pointed at the bar when its projection falls
								// outside the label. Otherwise a fixed adjustment pair is written.
								if (!oldLowLeftLabelRect.ContainsPoint(calloutHandleOrgin))
								{
									double x = oldLowLeftCalloutRect.CenterX;
									double y = oldLowLeftCalloutRect.CenterY;
									if (oldTextShape.Rotation != 0)
									{
										IVisualShape visualShape = drawingContext.CreateVisualShape(oldTextShape, oldLowLeftCalloutRect.Size);
										if (visualShape.IsSupportRotatedText(context.Worksheet.Workbook))
										{
											// The point is turned back by the text rotation about
											// the callout centre, so the adjustment is measured in
											// the text's unrotated frame. This is done only when
											// the visual shape supports rotated text.
											calloutHandleOrgin = GeometryHelper.Rotate(new Point(x, y), calloutHandleOrgin, GeometryHelper.ToRadians(-oldTextShape.Rotation));
										}
									}
									// Each adjustment is the offset from the callout centre as a
									// fraction of its size, scaled by SHAPE_GUIDE_ADJUSTMENT. A
									// handle 30 to the right of the centre of a 60-wide callout
									// gives 0.5 times that constant.
									oldTextShape.SetAdjustmentValue(0, (calloutHandleOrgin.X - x) / oldLowLeftCalloutRect.Width * SHAPE_GUIDE_ADJUSTMENT, addIfNecessary: true);
									oldTextShape.SetAdjustmentValue(1, (calloutHandleOrgin.Y - y) / oldLowLeftCalloutRect.Height * SHAPE_GUIDE_ADJUSTMENT, addIfNecessary: true);
								}
								else
								{
									oldTextShape.SetAdjustmentValue(0, -50000, addIfNecessary: true);
									oldTextShape.SetAdjustmentValue(1, 0, addIfNecessary: true);
								}
							}

							if (leaderLine != null)
							{
								// LabelRect must hold the final label rectangle before
								// ArrangeLeaderLine runs.
								leaderLine.LabelRect = oldLowLeftLabelRect;
								chart3dShape.ArrangeLeaderLine(leaderLine, chart3DGeometryWithGridlineShape, context, lowLeftPlotAreaRect, depth, leaderLine.SeriesIndex, leaderLine.DataPointIndex);
							}
						}
					}
				}
				// One layer is added per source layer, even when none of its labels could be
				// projected.
				context.ChartShape.PlotAreaShape.AddChartElementShape(labelLayershape2D, false);
			}
		}


		/// <summary>
		/// Returns the middle-left point of the matching bar. It falls back to the origin when no
		/// series or point matches.
		/// </summary>
		protected internal override Point3D GetCalloutAdjustHandlePoint(ChartPaintingContext context, Rectangle plotAreaRect, DataLabelShape dataLabelShape, Rectangle calloutRect, double z)
		{
			int seriesIndex = dataLabelShape.SeriesIndex;
			int dataPointIndex = dataLabelShape.DataPointIndex;

			for (int i = 0; i < ChildCount; i++)
			{
				Bar3DSeriesShape seriesShape = ChildShapes[i] as Bar3DSeriesShape;
				if (seriesShape.SeriesIndex == seriesIndex)
				{
					for (int j = 0; j < seriesShape.ChildCount; j++)
					{
						Bar3DDataPointShape dataPointShape = seriesShape.GetChildShape(j) as Bar3DDataPointShape;
						if (dataPointShape.DataPointIndex == dataPointIndex)
						{
							Rectangle lowLeftPlotAreaRect = plotAreaRect.ApplyRelative(BoundsCore);
							Rectangle datapointBounds = lowLeftPlotAreaRect.ApplyRelative(dataPointShape.BoundsCore);
							return dataPointShape.GetMiddleLeftPoint(datapointBounds);
						}
					}
				}
			}
			//if cannot get the datapoint, default return point3D.
			return default(Point3D);
		}

		/// <summary>
		/// Get the depth of series by its index.
		/// </summary>
		private double GetSeriesDepth(int seriesIndex)
		{
			// A series index with no matching shape gives depth 0, the front plane.
			double depth = 0;
			for (int i = 0; i < ChildCount; i++)
			{
				Bar3DSeriesShape seriesShape = GetChildShape(i) as Bar3DSeriesShape;
				if (seriesShape != null && seriesShape.SeriesIndex == seriesIndex)
				{
					depth = seriesShape.ZPosition;
					break;
				}
			}
			return depth;
		}

		#region 3DHelper_DataLabel
		internal override Point3D GetLabelPosition(Rectangle plotAreaRect, Rectangle labelBound, DataLabelShape datalabelShape)
		{
			int seriesIndex = datalabelShape.SeriesIndex;
			int dataPointIndex = datalabelShape.DataPointIndex;
			double xValue;
			double yValue;

			switch (datalabelShape.DataLabelPosition)
			{
				case DataLabelPosition.Center:
					xValue = labelBound.X + labelBound.Width / 2;
					yValue = labelBound.Y + labelBound.Height / 2;
					break;
				case DataLabelPosition.OutsideEnd:
					if (datalabelShape.AnchorPosition == Position.Left)
					{
						xValue = labelBound.Right;
						yValue = labelBound.Y;
					}
					else if (datalabelShape.AnchorPosition == Position.Top)
					{
						xValue = labelBound.X;
						yValue = labelBound.Bottom;
					}
					else
					{
						xValue = labelBound.X;
						yValue = labelBound.Y;
					}
					break;
				default:
					xValue = labelBound.X;
					yValue = labelBound.Y;
					break;
			}

			double depthValue = GetSeriesDepth(seriesIndex);
			if (_isColumn)
			{
				return new Point3D(xValue, yValue, depthValue);
			}
			else
			{
				// For bars, x is capped at the plot width so labels past the right edge stay on
				// the chart.
				return new Point3D(Math.Min(xValue, plotAreaRect.Width), yValue, depthValue);
			}
		}

		protected override Point3D GetLeaderLinePoints(Rectangle plotAreaRect, Point startPoint, int seriesIndex, int dataPointIndex)
		{
			double depthValue = GetSeriesDepth(seriesIndex);
			return new Point3D(startPoint.X, startPoint.Y, depthValue);
		}
		#endregion

		#region Gridline 
		private (List<Point3D> points, int[] indices) GetBackWallPoints(Rectangle plotAreaRect, bool frontWall)
		{
			// Depth 0 is used when the front wall is the one shown. The two branches list the
			// corners in opposite orders, so the same indices give triangles that wind the
			// opposite way.
			double depthValue = frontWall ? 0 : this._depth;
			List<Point3D> backWall;
			if (frontWall)
			{
				backWall = new List<Point3D>
				{
					new Point3D(0, 0, depthValue),
					new Point3D(plotAreaRect.Width, 0, depthValue),
					new Point3D(plotAreaRect.Width, plotAreaRect.Height, depthValue),
					new Point3D(0, plotAreaRect.Height, depthValue)
				};
			}
			else
			{
				backWall = new List<Point3D>
				{
					new Point3D(0, 0, depthValue),
					new Point3D(0, plotAreaRect.Height, depthValue),
					new Point3D(plotAreaRect.Width, plotAreaRect.Height, depthValue),
					new Point3D(plotAreaRect.Width, 0, depthValue)
				};
			}

			// Two triangles, (0,1,2) and (0,2,3), split the quad along one diagonal.
			int[] backWallIndices = { 0, 1, 2, 0, 2, 3 };
			return (backWall, backWallIndices);
		}

		private (List<Point3D> points, int[] indices) GetSideWallPoints(Rectangle plotAreaRect, bool isRightSide)
		{
			List<Point3D> sideWall;
			int[] sideWallIndices;
			if (isRightSide)
			{
				double right = plotAreaRect.Width;
				sideWall = new List<Point3D>
				{
					new Point3D(right, 0, 0),
					new Point3D(right, 0, _depth),
					new Point3D(right, plotAreaRect.Height, _depth),
					new Point3D(right, plotAreaRect.Height, 0)
				};
			}
			else
			{
				sideWall = new List<Point3D>
				{
					new Point3D(0, 0, 0),
					new Point3D(0, plotAreaRect.Height, 0),
					new Point3D(0, plotAreaRect.Height, _depth),
					new Point3D(0, 0, _depth)
				};
			}
			sideWallIndices = new int[] { 0, 1, 2, 0, 2, 3 };

			return (sideWall, sideWallIndices);
		}

		private (List<Point3D> points, int[] indices) GetFloorPoints(Rectangle plotAreaRect)
		{
			List<Point3D> floorWall = new List<Point3D>
			{
				new Point3D(0, plotAreaRect.Height, 0),
				new Point3D(plotAreaRect.Width, plotAreaRect.Height, 0),
				new Point3D(plotAreaRect.Width, plotAreaRect.Height, _depth),
				new Point3D(0, plotAreaRect.Height, _depth)
			};
			int[] floorWallIndices = { 0, 1, 2, 0, 2, 3 };

			return (floorWall, floorWallIndices);
		}
		#endregion

		#region  Background

		internal void BuildBackground(ChartPaintingContext context, Shape threeDWorldShape, double depthValue)
		{
			ChartObject chartObject = context.ChartObject;
			View3D view3D = chartObject.View3D;
			PlotAreaShape plotArea = context.ChartShape.PlotAreaShape;

			var gridlinesShapes = plotArea.GridlinesShapes;
			bool hasGridlines = gridlinesShapes != null && gridlinesShapes.Count > 0;

			Rectangle plotAreaRect = context.PlotAreaRect;
			if (chartObject._backWall != null)
			{ 
				var backWallPorps = chartObject._backWall.ShapeProperties; 
				// Shared properties that cannot be changed are cloned, so the wall shape can use
				// and change its own copy.
				if (backWallPorps != null && !backWallPorps.Mutable) 
					backWallPorps = backWallPorps.Clone(true);

				ThreeDGeometryShape backWallShape = new ThreeDGeometryShape(backWallPorps, AutoShapeType.Rect);
				bool backWallVisible = Chart3DHelper.ShouldPaintFrontWall(view3D);
				var (backWall, backWallIndices) = GetBackWallPoints(plotAreaRect, backWallVisible);

				backWallShape.Geometry3DPositions = backWall;
				backWallShape.TriangleIndices = backWallIndices;
				backWallShape.BoundsCore = Rectangle.UnitSquare;
				threeDWorldShape.AddChild(backWallShape);

				if (backWallPorps != null && !IsTransparentPen(backWallPorps.LineProperties))
				{
					GridlineGeometryShape backWallBorderShape = new GridlineGeometryShape(backWallPorps, AutoShapeType.Rect);
					backWallBorderShape.Geometry3DPositions = new List<Point3D>();
					double backWallDepthValue = backWallVisible ? 0 : this._depth;
					// Points are read in pairs as line segments. Each corner is repeated so the
					// four pairs draw the four edges of the wall.
					backWallBorderShape.Geometry3DPositions.Add(new Point3D(0, 0, backWallDepthValue));
					backWallBorderShape.Geometry3DPositions.Add(new Point3D(plotAreaRect.Width, 0, backWallDepthValue));
					backWallBorderShape.Geometry3DPositions.Add(new Point3D(plotAreaRect.Width, 0, backWallDepthValue));
					backWallBorderShape.Geometry3DPositions.Add(new Point3D(plotAreaRect.Width, plotAreaRect.Height, backWallDepthValue));
					backWallBorderShape.Geometry3DPositions.Add(new Point3D(plotAreaRect.Width, plotAreaRect.Height, backWallDepthValue));
					backWallBorderShape.Geometry3DPositions.Add(new Point3D(0, plotAreaRect.Height, backWallDepthValue));
					backWallBorderShape.Geometry3DPositions.Add(new Point3D(0, plotAreaRect.Height, backWallDepthValue));
					backWallBorderShape.Geometry3DPositions.Add(new Point3D(0, 0, backWallDepthValue));
					backWallShape.AddChild(backWallBorderShape);
				}

				// Collect major axis grid lines list. Used to exclude grid lines between category axis and z axis.
				var axisLayerCount = plotArea.AxisLayer.ChildCount;
				GridLine[] gridlineArray = null;
				if (axisLayerCount > 0)
				{
					for (int i = 0; i < axisLayerCount; i++)
					{
						AxisShape axisShape = plotArea.AxisLayer.GetChildShape(i) as AxisShape;
						// Bounds are reset to the unit square before building gridlines, so the
						// lines are placed against the full plot area.
						axisShape.BoundsCore = Rectangle.UnitSquare;
						IAxis3D axis3D = (IAxis3D)axisShape;
						axis3D.BuildGridLines(context, depthValue);

						if (axis3D.Borders != null)
						{
							GridlineGeometryShape axisGridlineShape = new GridlineGeometryShape(axisShape.ShapeProperties.Clone(false), AutoShapeType.Rect);
							axisGridlineShape.BoundsCore = Rectangle.UnitSquare;
							axisGridlineShape.Geometry3DPositions = new List<Point3D>();
							ShapeProperties axisGridlineShapeProperties = axisGridlineShape.ShapeProperties;
							bool transparentBorder = IsTransparentPen(axisGridlineShapeProperties.LineProperties);
							for (int k = 0; k < axis3D.Borders.Length; k++)
							{
								if (!transparentBorder)
								{
									if (gridlineArray == null)
									{
										gridlineArray = new GridLine[1];
										gridlineArray[0] = axis3D.Borders[k];
									}
									else
									{
										int oldLength = gridlineArray.Length;
										// The array grows by one per border, which keeps a null
										// array to mean "no borders" for ContainsGridline.
										Array.Resize<GridLine>(ref gridlineArray, oldLength + 1);
										gridlineArray[oldLength] = axis3D.Borders[k];
									}
								}
								axisGridlineShape.Geometry3DPositions.Add(axis3D.Borders[k].StartPoint);
								axisGridlineShape.Geometry3DPositions.Add(axis3D.Borders[k].EndPoint);
							}
							axisShape.AddChild(axisGridlineShape);
							threeDWorldShape.AddChild(axisShape);
						}
					}
				} 
				// Every gridline axis is built first, then all of them are turned into geometry in
				// a second pass.
				if (gridlinesShapes != null && gridlinesShapes.Count > 0)
				{
					foreach (var axisShape in gridlinesShapes)
					{ 
						var axis3D = axisShape as IAxis3D;
						//reset axisShape's location 
						axisShape.BoundsCore = Rectangle.UnitSquare;
						axis3D.BuildGridLines(context, depthValue);
					}

					foreach (var axisShape in gridlinesShapes)
					{
						IAxis3D axis3D = axisShape as IAxis3D;
						if (axis3D.GridLineMajors != null)
						{
							GridlineGeometryShape majorGridlineShape = new GridlineGeometryShape(axisShape.ShapeProperties, AutoShapeType.Rect);
							majorGridlineShape.BoundsCore = Rectangle.UnitSquare;
							majorGridlineShape.Geometry3DPositions = new List<Point3D>();
							for (int l = 0; l < axis3D.GridLineMajors.Length; l++)
							{
								// A major gridline is skipped if it matches a drawn axis border,
								// so the same edge is not painted twice.
								if (!ContainsGridline(gridlineArray, axis3D.GridLineMajors[l]))
								{
									majorGridlineShape.Geometry3DPositions.Add(axis3D.GridLineMajors[l].StartPoint);
									majorGridlineShape.Geometry3DPositions.Add(axis3D.GridLineMajors[l].EndPoint);
								}
							}
							axisShape.AddChild(majorGridlineShape);
						}

						if (axis3D.GridLineMinors != null)
						{
							GridlineGeometryShape minorGridlineShape = new GridlineGeometryShape(axisShape.ShapeProperties, AutoShapeType.Rect);
							minorGridlineShape.BoundsCore = Rectangle.UnitSquare;
							minorGridlineShape.Geometry3DPositions = new List<Point3D>();
							for (int j = 0; j < axis3D.GridLineMinors.Length; j++)
							{
								minorGridlineShape.Geometry3DPositions.Add(axis3D.GridLineMinors[j].StartPoint);
								minorGridlineShape.Geometry3DPositions.Add(axis3D.GridLineMinors[j].EndPoint);
							}
							axisShape.AddChild(minorGridlineShape);
						}
						// Gridlines can be selected but not resized or moved.
						axisShape.Selectable = true;
						axisShape.CanSize = Sizing.None;
						axisShape.CanMove = Moving.None;
						threeDWorldShape.AddChild(axisShape);
					}
				}
			}
			if (chartObject._sideWall != null)
			{
				var sideWallProps = chartObject._sideWall.ShapeProperties; 
				if (sideWallProps != null && !sideWallProps.Mutable) 
					sideWallProps = sideWallProps.Clone(true);

				ThreeDGeometryShape sideWallShape = new ThreeDGeometryShape(sideWallProps, AutoShapeType.Rect);
				sideWallShape.BoundsCore = Rectangle.UnitSquare;
				bool sideWallVisible = Chart3DHelper.ShouldPaintRightSideWall(view3D, true);
				(List<Point3D> points, int[] indices) geoms;
				// For bars the axes are swapped, so the side wall uses floor geometry and the
				// floor below uses side-wall geometry.
				if (!_isColumn)
				{
					geoms = GetFloorPoints(plotAreaRect);
				}
				else
				{
					geoms = GetSideWallPoints(plotAreaRect, sideWallVisible);
				}

				sideWallShape.Geometry3DPositions = geoms.points;
				sideWallShape.TriangleIndices = geoms.indices;
				threeDWorldShape.AddChild(sideWallShape);

				if (sideWallProps != null && !IsTransparentPen(sideWallProps.LineProperties))
				{
					GridlineGeometryShape sideWallBorderShape = new GridlineGeometryShape(sideWallProps, AutoShapeType.Rect);
					// isFloor is !_isColumn, so the border follows the geometry picked above.
					GenerateSideWallPoints(sideWallBorderShape, plotAreaRect, !_isColumn, sideWallVisible);
					sideWallShape.AddChild(sideWallBorderShape);
				}
			}

			if (chartObject._floor != null)
			{
				var floorProps = chartObject._floor.ShapeProperties; 
				if (floorProps != null && !floorProps.Mutable) 
					floorProps = floorProps.Clone(true);

				ThreeDGeometryShape floorShape = new ThreeDGeometryShape(floorProps, AutoShapeType.Rect);
				floorShape.BoundsCore = Rectangle.UnitSquare;
				bool floorVisible = Chart3DHelper.ShouldPaintRightSideWall(view3D, true);
				(List<Point3D> points, int[] indices) geoms;
				if (!_isColumn)
				{
					geoms = GetSideWallPoints(plotAreaRect, floorVisible);
				}
				else
				{
					geoms = GetFloorPoints(plotAreaRect);
				}

				floorShape.Geometry3DPositions = geoms.points;
				floorShape.TriangleIndices = geoms.indices;
				threeDWorldShape.AddChild(floorShape);

				if (floorProps != null && !IsTransparentPen(floorProps.LineProperties))
				{
					GridlineGeometryShape floorBorderShape = new GridlineGeometryShape(floorProps, AutoShapeType.Rect);
					GenerateSideWallPoints(floorBorderShape, plotAreaRect, _isColumn, floorVisible);
					floorShape.AddChild(floorBorderShape);
				}
			}
		}

		/// <summary>
		/// Lines match when every coordinate agrees after rounding to 4 decimals, in either
		/// direction. For example, 1.00004 and 1.0 count as equal, and a line from A to B matches
		/// one from B to A. A null array matches nothing.
		/// </summary>
		private bool ContainsGridline(GridLine[] gridlineArray, GridLine gridLine)
		{
			Point3D gridlineStart = gridLine.StartPoint;
			double firstStartX = Math.Round(gridlineStart.X, 4);
			double firstStartY = Math.Round(gridlineStart.Y, 4);
			double firstStartZ = Math.Round(gridlineStart.Z, 4);

			Point3D gridlineEnd = gridLine.EndPoint;
			double firstEndX = Math.Round(gridlineEnd.X, 4);
			double firstEndY = Math.Round(gridlineEnd.Y, 4);
			double firstEndZ = Math.Round(gridlineEnd.Z, 4);

			if (gridlineArray != null)
			{
				for (int i = 0; i < gridlineArray.Length; i++)
				{
					Point3D lineStart = gridlineArray[i].StartPoint;
					Point3D lineEnd = gridlineArray[i].EndPoint;
					double secondStartX = Math.Round(lineStart.X, 4);
					double secondStartY = Math.Round(lineStart.Y, 4);
					double secondStartZ = Math.Round(lineStart.Z, 4);

					double secondEndX = Math.Round(lineEnd.X, 4);
					double secondEndY = Math.Round(lineEnd.Y, 4);
					double secondEndZ = Math.Round(lineEnd.Z, 4);

					if (firstStartX == secondStartX
						 && firstStartY == secondStartY
						 && firstStartZ == secondStartZ
						 && firstEndX == secondEndX
						 && firstEndY == secondEndY
						 && firstEndZ == secondEndZ
						)
					{
						return true;
					}

					if (firstStartX == secondEndX
						 && firstStartY == secondEndY
						 && firstStartZ == secondEndZ
						 && firstEndX == secondStartX
						 && firstEndY == secondStartY
						 && firstEndZ == secondStartZ
						)
					{
						return true;
					}
				}
			}

			return false;
		}

		private bool IsTransparentPen(Pen pen)
		{
			// A null pen counts as transparent, so no border is drawn.
			return pen == null || pen.IsTransparent();
		}

		/// <summary>
		/// Writes the outline as four segments in repeated-corner pairs. A floor is the quad at y =
		/// plot height. A wall is the quad at x = 0, or at the plot width when isRight is set.
		/// </summary>
		private void GenerateSideWallPoints(GridlineGeometryShape borderShape, Rectangle plotAreaRect, bool isFloor, bool isRight)
		{
			borderShape.Geometry3DPositions = new List<Point3D>();
			if (isFloor)
			{
				double y = plotAreaRect.Height;
				borderShape.Geometry3DPositions.Add(new Point3D(0, y, 0));
				borderShape.Geometry3DPositions.Add(new Point3D(plotAreaRect.Width, y, 0));
				borderShape.Geometry3DPositions.Add(new Point3D(plotAreaRect.Width, y, 0));
				borderShape.Geometry3DPositions.Add(new Point3D(plotAreaRect.Width, y, _depth));
				borderShape.Geometry3DPositions.Add(new Point3D(plotAreaRect.Width, y, _depth));
				borderShape.Geometry3DPositions.Add(new Point3D(0, y, _depth));
				borderShape.Geometry3DPositions.Add(new Point3D(0, y, _depth));
				borderShape.Geometry3DPositions.Add(new Point3D(0, y, 0));
			}
			else
			{
				double x = isRight ? plotAreaRect.Width : 0;
				borderShape.Geometry3DPositions.Add(new Point3D(x, 0, 0));
				borderShape.Geometry3DPositions.Add(new Point3D(x, 0, _depth));
				borderShape.Geometry3DPositions.Add(new Point3D(x, 0, _depth));
				borderShape.Geometry3DPositions.Add(new Point3D(x, plotAreaRect.Height, _depth));
				borderShape.Geometry3DPositions.Add(new Point3D(x, plotAreaRect.Height, _depth));
				borderShape.Geometry3DPositions.Add(new Point3D(x, plotAreaRect.Height, 0));
				borderShape.Geometry3DPositions.Add(new Point3D(x, plotAreaRect.Height, 0));
				borderShape.Geometry3DPositions.Add(new Point3D(x, 0, 0));
			}
		}
		#endregion
		#endregion
	}
}
