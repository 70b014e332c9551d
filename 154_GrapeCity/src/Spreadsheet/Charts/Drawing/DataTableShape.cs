/*
 * Builds and lays out a chart data table. It is a grid whose header rows hold category labels,
 * whose left column holds one legend entry per visible series, and whose cells hold each series'
 * formatted value per category. PaintLabels creates the child shapes: category and value labels
 * first, legend entries last. It also records how many legend entries there are, so later steps
 * can split the child list. OnAfterLayout finds where the table sits under the plot area, calls
 * Measure and MeasureHeader to fill the shared row heights and header width when there is no table
 * margin, and passes the rectangle to Layout, which places every child. DrawShape paints border
 * and divider lines from the same row heights, column count and header width.
 */
using System;
using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Localization;
using System.Collections.Generic;

namespace GrapeCity.Spreadsheet.Charts.Drawing
{
	internal class DataTableShape : ChartElementShape
	{
		/// <summary>
		/// Fallback height of the first row when nothing measured gives it any height, for example
		/// when there are no category labels.
		/// </summary>
		private const int EMPTY_COLUMN_HEADER_HEIGHT = 5;
		private PlotArea _plotArea;
		private bool _catReverseOrder;
		private bool _paintCatGridline;
		/// <summary>
		/// Number of legend entry shapes, which PaintLabels adds after every label shape; the
		/// children before them are category and value labels.
		/// </summary>
		private int _legendLabelCount;
		/// <summary>
		/// Number of category columns: for a date axis the smaller of the data point count and the
		/// axis source count, otherwise the axis delta plus one.
		/// </summary>
		private int ColumnCount;
		/// <summary>
		/// Number of category header rows; even when this is zero, one header row is still reserved
		/// in the heights array.
		/// </summary>
		private int _catLevelCount;
		/// <summary>
		/// Row heights, header rows first and then one row per legend entry; allocated once by
		/// Measure or MeasureHeader, whose Math.Max calls only let each height grow.
		/// </summary>
		private double[] _rowHeights;
		/// <summary>
		/// Cached sum of the row heights; NaN means it has not been computed yet.
		/// </summary>
		private double _height;
		/// <summary>
		/// Width of the left column holding the legend entries, set by MeasureHeader.
		/// </summary>
		internal double RowHeaderWidth;

		/// <summary>
		/// Reads the column count, header row count and category order from the category axis
		/// layout; row heights are measured later.
		/// </summary>
		public DataTableShape(ChartPaintingContext context, ShapeProperties spPr) : base(spPr, AutoShapeType.Default, ChartElement.DataTable)
		{
			this._height = double.NaN;
			this._plotArea = context.ChartObject.PlotArea;

			var catLayout = context.GetCategoryAxisLayout();

			if (catLayout.IsDateAxis)
			{
				var chart = this._plotArea.GetChartFromAxis(catLayout.Axis);
				var axisDataSource = chart.GetAxisDataSource(context.ChartObject, catLayout);
				// With no axis source, the data point count alone decides the column count.
				int axisDataCount = axisDataSource == null ? int.MaxValue : axisDataSource.Data.Count;
				this.ColumnCount = Math.Min(chart.GetDataPointCount(), axisDataCount);
				this._catLevelCount = 1;		// data table always only show first level.
			}
			else
			{
				this.ColumnCount = (int)catLayout.Delta(context.Worksheet._workbook) + 1;
				this._catLevelCount = catLayout.LabelLevelCount;
			}

			this._catReverseOrder = catLayout.ReverseOrder;
		}

		internal override bool AntiAlias { get { return false; } }
		internal double TableHeight
		{
			get
			{
				if (double.IsNaN(this._height))
				{
					this._height = CalcHelper.Sum(this._rowHeights);
				}
				return this._height;
			}
		}

		/// <summary>
		/// Builds the selection geometry from the four corners of shapeRect, with a fixed indicator
		/// size of 3.
		/// </summary>
		public override IGeometry[] GetSelectionGeometries(IDrawingContext drawingContext, Rectangle shapeRect, out double indicatorSize)
		{
			indicatorSize = 3;
			IVisualShape visualShape = drawingContext.CreateVisualShape(null, shapeRect.Size);
			IGeometry geometry = visualShape.CreateGeometry(true);

			double left = shapeRect.Left;
			double right = shapeRect.Right;
			double top = shapeRect.Top;
			double bottom = shapeRect.Bottom;

			geometry.MoveTo(new Point(left, top));
			geometry.MoveTo(new Point(right, top));
			geometry.MoveTo(new Point(right, bottom));
			geometry.MoveTo(new Point(left, bottom));

			return visualShape.GetGeometries();
		}

		internal void PaintLabels(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			ChartAxisLayout axisLayout = context.GetCategoryAxisLayout();
			ChartObject chartObject = context.ChartObject;
			bool labelOverlayPlotArea = this._plotArea.IsPaintAxisLabels(context, axisLayout.Axis, true);
			Axis axis = axisLayout.Axis;

			TextFormat dataTableTextFormat;
			var dataTableTextDoc = this._plotArea.DataTable.TextDocument;
			// Text settings of the data table: its first paragraph's default format with the
			// end-paragraph format layered on, or the workbook default font when it has no text
			// document.
			if (dataTableTextDoc == null)
			{
				dataTableTextFormat = ShapeProperties.GetDefaultFont(drawingContext.Workbook, this._shapeProperties);
			}
			else
			{
				var dataTableTextParagraph = dataTableTextDoc[0];
				dataTableTextFormat = dataTableTextParagraph.DefaultFormat;
				if (dataTableTextParagraph.DefaultFormat == null)
				{
					dataTableTextFormat = dataTableTextParagraph.EndParagraphFormat;
				}
				else
				{
					var tempFormat = dataTableTextParagraph.EndParagraphFormat;
					if (tempFormat != null)
					{
						// Cloning first means Update works on this copy, not on the paragraph's
						// stored default format.
						dataTableTextFormat = dataTableTextFormat.Clone(true);
						dataTableTextFormat.Update(tempFormat);
					}
				}
			}

			// Formatting from the chart element text document is applied last, over the settings
			// gathered above.
			var dataTable = chartObject.GetChartElementTextDocument(ChartElement.DataTable,
				chartObject.Worksheet.Workbook, null, true);

			if (dataTable.ParagraphCount > 0)
			{
				var paragraph = dataTable[0];
				if (paragraph.DefaultFormat != null)
				{
					dataTableTextFormat.Update(paragraph.DefaultFormat);
				}
			}

			// The auto tick label width drives both insets below: insetSize equals that width, and
			// offsetSize is half of it scaled by one plus the label offset, so width 8 and offset
			// 0 give 4.
			var tickLabelSize = AxisShape.GetAutoTickSize(drawingContext, dataTableTextFormat);

			double vLabelMarginWidth = tickLabelSize.Width;

			double insetSize = (vLabelMarginWidth * 2) / 2.0;
			double offsetSize;

			// Date axes and labels that overlay the plot area get no extra top and bottom inset.
			if (axisLayout.IsDateAxis || labelOverlayPlotArea)
			{
				offsetSize = 0;
			}
			else
			{
				offsetSize = (vLabelMarginWidth * (1 + ((ICategoryAxis)axis).LabelOffset) / 2.0);
			}

			// Header gridlines are drawn only for multi-level categories whose labels overlay the
			// plot area; the flag also flips which header row each level lands in.
			this._paintCatGridline = this._catLevelCount > 1 && labelOverlayPlotArea;

			// render category labels
			var workbook = context.Worksheet._workbook;
			ShapeProperties dataTableShapeProperty = this.ShapeProperties;
			ChartStyle style = chartObject.Style;
			var textFormat = style.GetDefaultTextFormat(ChartElement.DataTable, workbook, chartObject);

			// Template for every label in the table: the field's own text merged with the style
			// default, or the style default alone, then cloned so the inset and wrap edits below
			// don't touch either source.
			TextDocument templateCategoryLabelTextDocument = this._plotArea.DataTableField._txPr;
			if (templateCategoryLabelTextDocument != null)
			{
				templateCategoryLabelTextDocument.MergeDefaultFormat(textFormat[0].DefaultFormat);
			}
			else
			{
				templateCategoryLabelTextDocument = textFormat;
			}
			templateCategoryLabelTextDocument = templateCategoryLabelTextDocument.CloneDocument(true, true);
			if (templateCategoryLabelTextDocument.BodyProperties == null)
			{
				templateCategoryLabelTextDocument.BodyProperties = DataTable.GetDefaultBodyProperties();
			}
			// Category labels use the offset inset vertically and no horizontal inset.
			templateCategoryLabelTextDocument.BodyProperties.InsetTop = templateCategoryLabelTextDocument.BodyProperties.InsetBottom = offsetSize;
			templateCategoryLabelTextDocument.BodyProperties.InsetLeft = templateCategoryLabelTextDocument.BodyProperties.InsetRight = 0;

			double columnWidth = 1.0 / ColumnCount;

			// Each entry holds a visible series, its chart and the count of all series, hidden
			// ones included, in the charts before it.
			var seriesTable = new List<(Series, Chart, int)>();

			var totalSeries = 0;

			for (int i = 0, n = this._plotArea.ChartCount; i < n; i++)
			{
				Chart chart = this._plotArea.GetChart(i);
				int chartStart = seriesTable.Count;
				for (int j = 0, m = chart.Count; j < m; j++)
				{
					Series series = chart[j];
					if (series.Visible)
					{
						seriesTable.Add((series, chart, totalSeries));
					}
				}

				// Some charts show their series in reverse order. The reversed range starts at the
				// first visible series added for this chart.
				if (chart.ShouldRevertSeriesOrder(chartObject))
				{
					// Reversing from chartStart leaves the series of earlier charts where they
					// are.
					seriesTable.Reverse(chartStart, seriesTable.Count - chartStart);
				}

				totalSeries += chart.Count;
			}

			// Row index of the first series: rows below it are header rows, and at least one
			// header row is kept even without category levels.
			int zoffset = Math.Max(1, this._catLevelCount);

			Chart axisChart = this._plotArea.GetChartFromAxis(axis);

			int valueArrayCount = ColumnCount;

			bool dateAxis = axisLayout.IsDateAxis;
			// For a date axis this maps each display column to its date-sorted data index; the
			// category loop below fills it and the value loop reads it, so the category loop must
			// run first.
			int[] categoryOrderToDataOrder = dateAxis ? new int[valueArrayCount] : null;
			var axisDataSource = axisChart[0].GetCategoryAxisSource(axisChart);
			// Sorted list of columns where a higher-level label starts, seeded with the category
			// count (or column count) as the end marker.
			DynamicArray<int> listBetweenIndexs = new DynamicArray<int>(new[] { axisDataSource == null ? valueArrayCount : axisDataSource.Count });

			// Levels run from the outermost down to level 0 and columns from right to left, so
			// outer boundaries are recorded before inner labels measure their spans.
			for (int catLevel = this._catLevelCount - 1; catLevel >= 0; catLevel--)
			{
				int catRow, catRowZOrderFix;
				// With gridlines the outermost level becomes row 0 and level 0 the last header
				// row; without them each level keeps its own index as row. catRowZOrderFix is the
				// z-order argument passed on to AddChild.
				if (this._paintCatGridline)
				{
					catRow = this._catLevelCount - catLevel - 1;
					catRowZOrderFix = ChildCount;
				}
				else
				{
					catRow = catLevel;
					catRowZOrderFix = 0;
				}

				for (int col = ColumnCount - 1; col >= 0; col--)
				{
					int dataCol;

					if (dateAxis)
					{
						categoryOrderToDataOrder[col] = dataCol = axis.GetDateSortedIndex(axisChart, col);
					}
					else
					{
						dataCol = col;
					}

					FormatResult result = axis.GetLabelFormat(workbook, context, drawingContext, chartObject, axisChart, catLevel, dataCol, col, double.NaN, false);
					// A failed or empty label leaves that cell without a shape.
					if (result.Success && !string.IsNullOrEmpty(result.Text))
					{
						var labelShape = this.PaintLabel(ref result, dataTableShapeProperty, templateCategoryLabelTextDocument, col, catRow, catRowZOrderFix);

						// A label above level 0 inserts its column into the boundary list, and
						// ExtendCount becomes the number of further columns up to the next
						// boundary: with 6 columns and level-1 labels at 3 then 0, the list goes
						// [6], [3,6], [0,3,6], giving ExtendCount 2 for both.
						if (catLevel != 0)
						{
							int searchIndex = listBetweenIndexs.BinarySearch(col);
							if (searchIndex < 0)
							{
								searchIndex = ~searchIndex;
								listBetweenIndexs.Insert(searchIndex, col);
							}
							labelShape.ExtendCount = listBetweenIndexs._innerArray[searchIndex + 1] - col - 1;
						}
					}
				}
			}

			var style1 = workbook._styles._workbookStyleStorage._numberFormats;
			var language = workbook._workbookSet.Culture;
			var lanzenneLia = workbook._workbookSet.LanguagePackage;
			var formatOptions = workbook.FormatOptions;

			// From here the template serves value cells and legend entries: no wrapping, no
			// end-paragraph format, and insetSize as the vertical inset. Category labels were
			// built before these edits.
			if (templateCategoryLabelTextDocument.BodyProperties != null)
				templateCategoryLabelTextDocument.BodyProperties.WrapText = false;
			if (templateCategoryLabelTextDocument.ParagraphCount > 0)
				templateCategoryLabelTextDocument[0].EndParagraphFormat = null;

			templateCategoryLabelTextDocument.BodyProperties.InsetTop = templateCategoryLabelTextDocument.BodyProperties.InsetBottom = insetSize;

			bool showLegendKey = this._plotArea.DataTableField.ShowKeys;
			double legendEntryLabelMaxWidth = 0;
			Size legendKeySize = new Size();
			double legendHeight = 0;

			Chart chart1 = null;
			// The first visible series sets the key size, label width and line height. If keys are
			// hidden, the key width is removed and the loop stops; otherwise each later series
			// widens the key to its symbol, requested at half the line height. With legendHeight
			// 20 the symbol is asked for at 10 by 10.
			for (int index = 0, m = seriesTable.Count; index < m; index++)
			{
				(Series series, Chart chart, int levelIndex) = seriesTable[index];
				if (chart1 == null)
				{
					var textDocument = templateCategoryLabelTextDocument.CloneDocument(true, true);
					textDocument.Text = series.GetDisplayName(context.ChartObject, chart);

					Legend.GetLegendEntrySettings(context, drawingContext, chart,
												  series, false, textDocument,
												  out legendKeySize, out legendEntryLabelMaxWidth,
												  out legendHeight, false);

					if (!showLegendKey)
					{
						legendEntryLabelMaxWidth -= legendKeySize.Width;
						break;
					}

					chart1 = chart;
				}
				else
				{
					var legendMarkSizeHeight = legendHeight * 0.5;
					var legendMarkInset = legendMarkSizeHeight * 0.5;

					var legendMarkSize = chart.GetLegendSymbolSize(context, drawingContext, series, new Size(legendMarkSizeHeight, legendMarkSizeHeight));

					legendEntryLabelMaxWidth = Math.Max(legendEntryLabelMaxWidth, legendMarkInset + legendMarkSize.Width);
					legendKeySize.Width = Math.Max(legendMarkSize.Width, legendKeySize.Width);
					chart1 = chart;
				}
			}

			// Hidden keys take no space at all.
			if (!showLegendKey)
				legendKeySize = new Size();

			List<ChartElementShape> legendLabelShapeList = new List<ChartElementShape>();

			// For each series: one centered, clipped legend entry, then one label per column in
			// row index + zoffset.
			for (int index = 0, n = seriesTable.Count; index < n; index++)
			{
				(Series series, Chart chart, int levelIndex) = seriesTable[index];

				var textDocument = templateCategoryLabelTextDocument.CloneDocument(true, true);
				textDocument.Text = series.GetDisplayName(context.ChartObject, chart);
				textDocument[0].ParagraphProperties.Alignment = TextAlign.Center;
				var textBodyProperties = textDocument.BodyProperties;
				textBodyProperties.WrapText = true;
				textBodyProperties.VerticalAnchor = VerticalAnchor.Middle;
				textBodyProperties.HorizontalCenter = true;
				textBodyProperties.HorizontalOverflowValue = TextOverflowType.Clip;
				textBodyProperties.VerticalOverflowValue = TextOverflowType.Clip;

				LegendEntryShape legendEntry = Legend.PaintLegendEntry(context, drawingContext, index, index, dataTableShapeProperty,
					textDocument, legendEntryLabelMaxWidth, legendKeySize, true);

				legendEntry.Selectable = false;
				legendEntry.LineHeight = legendHeight;
				legendLabelShapeList.Add(legendEntry);

				INumberDataSource numberDataSource = series.GetValueSource(false);
				var numberData = numberDataSource.Data;

				for (int col = 0; col < valueArrayCount; col++)
				{
					// Date axes read values through the display-to-data map built by the category
					// loop.
					NumberValue numberValue = numberData.GetValue(dateAxis ? categoryOrderToDataOrder[col] : col);

					// NaN, infinite and empty values leave the cell blank.
					if (CoreRT.IsInfinityOrNaN(numberValue._value) || numberValue.IsEmptyValue())
						continue;

					// NOTE: legendEntry can be displayed even if number is empty.
					IFormatter formatter = numberValue._numFmt.GetFormatterInternal(style1, language, lanzenneLia, NumberFormatConvertMode.Current);
					FormatResult res;
					// General-format cells get a blank placeholder and keep the raw value and
					// formatter; Layout then replaces the text with one fitted to the column
					// width.
					bool isGeneralformatter = formatter.IsGeneral();
					if (isGeneralformatter)
					{
						res = FormatResult.Create(" ", DisplayValueStyle.Text, default(FormatColorEnum));
					}
					else
					{
						res = formatter.Format(numberValue._value, formatOptions);
					}
					LabelShape legendEntryLabel = this.PaintLabel(ref res, dataTableShapeProperty, templateCategoryLabelTextDocument, col, index + zoffset, -1);
					if (isGeneralformatter)
					{
						legendEntryLabel.Value = numberValue._value;
						legendEntryLabel.Formatter = formatter;
					}
				}
			}

			// Legend entries are added only after every label, which puts them at the end of the
			// child list, where Measure, Layout, OnAfterLayout and DrawShape look for them.
			this._legendLabelCount = legendLabelShapeList.Count;

			for (int index1 = 0, n = this._legendLabelCount; index1 < n; index1++)
			{
				this.AddChild(legendLabelShapeList[index1]);
			}
		}

		/// <summary>
		/// Creates a centered, clipped label in a grid cell and adds it as a child, dropping the
		/// format result's color; with reversed category order the column is mirrored, so column 0
		/// of 6 becomes 5.
		/// </summary>
		private DataTableLabelShape PaintLabel(ref FormatResult result, ShapeProperties spPr, TextDocument txDoc, int column, int row, int zOrder = -1)
		{
			result.Color = FormatColorEnum.None;
			var shape = new DataTableLabelShape(ref result, spPr, txDoc);
			shape.ClipToBounds = true;
			var bodyProperties = shape.TextDocument.BodyProperties;
			shape.TextDocument[0].ParagraphProperties.Alignment = TextAlign.Center;
			bodyProperties.VerticalAnchor = VerticalAnchor.Middle;
			bodyProperties.HorizontalCenter = true;
			bodyProperties.HorizontalOverflowValue = TextOverflowType.Clip;
			bodyProperties.VerticalOverflowValue = TextOverflowType.Clip;

			if (this._catReverseOrder)
				column = ColumnCount - 1 - column;

			shape.Row = row;
			shape.Column = column;
			this.AddChild(shape, zOrder);
			return shape;
		}

		/// <summary>
		/// Places the table under the plot area in absolute coordinates, lays out its children,
		/// then stores the table's bounds relative to the plot area.
		/// </summary>
		internal override void OnAfterLayout(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			var chartObject = context.ChartObject;
			var plotAreaRect = context.PlotAreaRect;
			var view3D = chartObject.View3D;

			double depth = context.ChartObject.GetDepthValue(context, plotAreaRect);
			double left, right, bottom;
			var rect = plotAreaRect.ApplyRelative(BoundsCore);
			// Until it is recomputed below, top holds the table's previous height.
			var top = rect.Height;

			int horThickness, verticalThickness, depthThickness;
			Base3DChartShape.GetThickness(chartObject, plotAreaRect, out horThickness, out verticalThickness, out depthThickness);

			bool paintRightSide = Chart3DHelper.ShouldPaintRightSideWall(view3D, true);
			bool paintFront = Chart3DHelper.ShouldPaintFrontWall(view3D);
			bool hasTableMargin = chartObject.PlotArea.HasTableMargin(context);

			// For charts whose data points are not horizontal, vertical and depth thickness swap
			// roles before the edge points are built.
			if (!chartObject.PlotArea.GetChart(0).IsHorizontalDataPoint)
			{
				GrapeCity.CalcEngine.Utils.Swap(ref verticalThickness, ref depthThickness);
			}

			// Points along the plot area's bottom edge, projected to 2D: two front points without
			// a table margin, and four points also covering walls and depth with one; the largest
			// projected Y becomes the table's top.
			Point3D[] point3d3 = !hasTableMargin
				? new Point3D[]
				{
					new Point3D(0, plotAreaRect.Height + depthThickness, 0),
					new Point3D(plotAreaRect.Width, plotAreaRect.Height + depthThickness, 0)
				}
				: new Point3D[]
				{
					new Point3D(paintRightSide ? 0 : -verticalThickness, plotAreaRect.Height + depthThickness, paintFront ? -horThickness : 0),
					new Point3D(paintRightSide ? plotAreaRect.Width + verticalThickness : plotAreaRect.Width,
						plotAreaRect.Height + depthThickness, paintFront ? -horThickness : 0),
					new Point3D(paintRightSide ? 0 : -verticalThickness, plotAreaRect.Height + depthThickness,
						paintFront ? depth : depth + horThickness),
					new Point3D(paintRightSide ? plotAreaRect.Width + verticalThickness : plotAreaRect.Width,
						plotAreaRect.Height + depthThickness, paintFront ? depth : depth + horThickness)
				};

			Point[] point3d2 = Chart3DHelper.ConvertFrom3DTo2D(context.ThreeDGeometryShape, chartObject.View3D, plotAreaRect, depth, point3d3, false);

			GeometryHelper.MinMax(point3d2, out var minX, out var maxX, out _, out var maxY);
			bottom = maxY;

			// Children are stored relative to the table's previous rectangle, label shapes first
			// and legend entries last, with each legend symbol relative to its entry.
			var legendItemCount = this.ChildCount;
			var axisLabelItemCount = legendItemCount - this._legendLabelCount;

			for (int childIndex = 0; childIndex < axisLabelItemCount; childIndex++)
			{
				var child = this.GetChildShape(childIndex);
				child.BoundsCore = rect.ApplyRelative(child.BoundsCore);
			}

			for (int i = axisLabelItemCount; i < legendItemCount; i++)
			{
				var shape = (LegendEntryShape)this.GetChildShape(i);
				var legendRect = rect.ApplyRelative(shape.BoundsCore);
				shape.BoundsCore = legendRect;
				if (shape.SymbolShape != null)
				{
					shape.SymbolShape.BoundsCore = legendRect.ApplyRelative(shape.SymbolShape.BoundsCore);
				}
			}

			// With a table margin the table spans the new plot area width and is pushed below
			// bottom axis labels that don't overlay the plot area, and below each 3D axis label
			// anchor plus its last multi-level offset. It then moves down a further 6 scaled
			// units.
			if (hasTableMargin)
			{
				left = context.NewPlotAreaRect.X;
				right = context.NewPlotAreaRect.Right;
				var axisShapes = context.ChartShape.PlotAreaShape.HorizontalAxisShapes;
				var scale = Utils.ZoomScaleIncludeDpi(drawingContext);
				if (axisShapes != null)
				{
					// Starts below any real height, so only a positive label height moves bottom.
					double height = int.MinValue;
					for (int i = 0; i < axisShapes.Length; i++)
					{
						if (!axisShapes[i].LabelOverlayPlotArea
							&& axisShapes[i].GetLabelPaintingPosition() == Position.Bottom)
						{
							height = Math.Max(height, axisShapes[i].BoundsCore.Height);
						}
					}

					if (height > 0)
					{
						bottom += height;
					}

					// 3D HOR AND SERIES AXIS.
					for (int i = 0; i < axisShapes.Length; i++)
					{
						var axisShape = axisShapes[i];
						if (axisShape.LabelShapeLayer != null)
						{
							//the axis shape.
							var axisRect = plotAreaRect.ApplyRelative(axisShape.LabelShapeLayer.BoundsCore);
							double offsetY;
							if (axisShape is IAxis3D axis3DShape)
							{
								double[] offsets =
									axisShape.GetMultiLevelLabelOffsets(axisRect.Size);

								var axisAnchorPoints = axisShape.GetAxesLabelAnchorPoints(context);
								Point3D point3D = axisAnchorPoints.Item1;
								Point3D point3D2 = axisAnchorPoints.Item2;
								Point[] array = Chart3DHelper.ConvertFrom3DTo2D(context.ThreeDGeometryShape, view3D, plotAreaRect, axis3DShape.Depth,
									new [] { point3D, point3D2 }, false);
								offsetY = Math.Max(array[0].Y, array[1].Y);
								if (offsets.Length != 0)
								{
									offsetY += offsets[offsets.Length - 1];
								}
							}
							else
							{
								offsetY = axisRect.Bottom;
							}

							if (bottom < offsetY)
							{
								bottom = offsetY;
							}
						}
					}
				}

				// margin size.
				bottom += 6 * scale;
			}
			else
			{
				// Without a margin, rows are measured against the projected width, the header
				// column is placed left of the front edge, and the height is the sum of the row
				// heights.
				Measure(context, drawingContext, maxX - minX);
				var plotWidth = MeasureHeader(context, drawingContext, plotAreaRect);

				left = Math.Min(point3d2[0].X, point3d2[1].X) - plotWidth;
				right = Math.Max(point3d2[0].X, point3d2[1].X);

				top = this._height = CalcHelper.Sum(this._rowHeights);
			}

			rect = new Rectangle(left, bottom, right, bottom + top);

			Layout(context, drawingContext, rect);

			BoundsCore = rect.RelativeTo(plotAreaRect);
		}

		/// <summary>
		/// Places label children on the grid and legend entries in the header column. An invalid
		/// rect means re-layout inside the current bounds: label sizes are kept and legend symbols
		/// are not moved.
		/// </summary>
		internal override void Layout(ChartPaintingContext context, IDrawingContext drawingContext, Rectangle rect)
		{
			bool recalculateLayoutRect = rect.IsInvalid;

			if (recalculateLayoutRect)
			{
				rect = this.BoundsCore;
			}

			// determine where to draw label.

			var wbDrawContext = context.Worksheet.Drawing;
			var origRect = rect;
			// Values start after the header column; the clamp keeps the value area at least 1e-5
			// wide when the header is wider than the table.
			rect.Left = Math.Min(rect.Left + this.RowHeaderWidth, rect.Right - 1e-5);

			var childCount = this.ChildCount;
			var labelStartIndex = childCount - this._legendLabelCount;

			// cury only moves down, so label children must come in non-decreasing Row order for
			// each label to get its own row's top.
			double cury = rect.Top;
			int lastRow = 0;
			var heights = this._rowHeights;
			double columnWidth = rect.Width / ColumnCount;
			double legendY = rect.Top;

			for (int i = 0; i < labelStartIndex; i++)
			{
				var label = this.GetChildShape(i);

				Rectangle labelSize = label.BoundsCore;
				DataTableLabelShape labelShape = (DataTableLabelShape)label;
				double dataLabelItemWidth = (labelShape.ExtendCount + 1) * columnWidth;
				int col = labelShape.Column;
				int row = labelShape.Row;

				Size dataLabelSize;
				var labelValue = labelShape.Value;
				// General-format values are reformatted to fit their span width, falling back to
				// plain ToString; other labels keep the size measured earlier.
				if (recalculateLayoutRect || double.IsNaN(labelValue))
				{
					dataLabelSize = labelShape.BoundsCore.Size;
				}
				else
				{
					string autoText = drawingContext.GetAutoNumberFormatText(labelValue, dataLabelItemWidth, labelShape.TextDocument[0].DefaultFormat);
					if (autoText == null)
						autoText = labelValue.ToString();

					labelShape.TextDocument.Text = autoText;
					dataLabelSize = labelShape.GetAutoSize(drawingContext, wbDrawContext, new Size(dataLabelItemWidth, heights[row]));
				}

				if (row != lastRow)
				{
					for (int j = lastRow; j < row; j++)
					{
						cury += heights[j];
					}

					lastRow = row;
				}

				var width = Math.Min(dataLabelSize.Width, dataLabelItemWidth);

				// Labels are centered in their span. With reversed order the stored column is
				// already mirrored, so a span starts ExtendCount columns to its left: column 2
				// with ExtendCount 2 covers columns 0 to 2.
				var labelLeft = rect.X + (this._catReverseOrder ? col - labelShape.ExtendCount : col) * columnWidth + (dataLabelItemWidth - width) / 2;

				var labelTop = cury + (heights[row] - dataLabelSize.Height) / 2;

				labelShape.BoundsCore = new Rectangle(labelLeft, labelTop, labelLeft + width, labelTop + dataLabelSize.Height).RelativeTo(origRect);
			}

			// Legend rows start below the header rows, which are one row tall when there are no
			// category levels.
			if (this._catLevelCount == 0)
				legendY += heights[0];
			else
			{
				for (int i = 0; i < this._catLevelCount; i++)
				{
					legendY += heights[i];
				}
			}

			// All entries share one x: the table's left edge plus the smallest left inset minus
			// symbol width among them.
			var minInsetLeft = double.MaxValue;
			for (int i = labelStartIndex; i < childCount; i++)
			{
				var label = (LegendEntryShape)this.GetChildShape(i);
				minInsetLeft = Math.Min(minInsetLeft, label.LabelShape._txBody.BodyProperties.InsetLeft - label.SymbolWidth);
			}

			var legendX = this.RowHeaderWidth;

			var curx = rect.X - legendX + minInsetLeft;

			var showLegendKey = this._plotArea.DataTableField.ShowKeys;
			var skipCount = Math.Max(1, this._catLevelCount);

			// r maps each legend entry to its row: skipCount header rows come first, then one row
			// per entry.
			for (int i = labelStartIndex, j = labelStartIndex - skipCount; i < childCount; i++)
			{
				var legend = (LegendEntryShape)this.GetChildShape(i);
				var symbolRect = legend.BoundsCore;

				var r = i - j;

				double h = heights[r];
				var y = legendY + (h - symbolRect.Height) / 2;
				symbolRect = new Rectangle(curx, y, curx + symbolRect.Width, y + symbolRect.Height);
				legend.BoundsCore = symbolRect.RelativeTo(origRect);

				if (recalculateLayoutRect == false)
				{
					ChartElementShape symbol = legend.SymbolShape;
					if (showLegendKey && symbol != null)
					{
						var legendKeyRight = curx;

						// The key is centered on the first text line, pushed down by the text's
						// top inset rounded up.
						y += (legend.LineHeight - symbol.Height) / 2 + Math.Ceiling(legend.LabelShape._txBody.BodyProperties.InsetTop);
						var symbolRect2 = new Rectangle(legendKeyRight, y, legendKeyRight + symbol.Width, y + symbol.Height);
						symbol.BoundsCore = symbolRect2.RelativeTo(symbolRect);
					}
				}

				legendY += h;
			}
		}

		internal override void ToRelative(Rectangle parentRect)
		{
			this.BoundsCore = this.BoundsCore.RelativeTo(parentRect);
		}

		internal override void FromRelative(Rectangle parentRect)
		{
			this.BoundsCore = parentRect.ApplyRelative(this.BoundsCore);
		}

		/// <summary>
		/// Adds border lines to the base shape's geometry in shape-local units, using the row
		/// heights, header column width and column count set by the measuring and layout steps.
		/// </summary>
		private protected override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
		{
			var pgnVisualShape = base.DrawShape(workbook, drawingContext, shapeSize);

			var geometry = pgnVisualShape.CreateGeometry(true);

			var dataTable = this._plotArea.DataTable;
			bool outlineOnly = dataTable.ShowOutline;
			double[] heights = this._rowHeights;
			double leftHeaderWidth = this.RowHeaderWidth;

			int columnCount = this.ColumnCount;
			var columnWidth = 1.0 / columnCount;
			int headerRowCount = this._catLevelCount;
			// More than one header row is spanned as a whole; otherwise the header height is the
			// first row's height.
			double headerRowHeight = headerRowCount > 1 ? CalcHelper.Sum(heights, headerRowCount) : heights[0];

			if (dataTable.ShowHorizontalBorder)
			{
				// Paint horizontal divider lines between legend key[s] and non-overlapping category axis labels.
				var op = heights[0];
				// Gridlines between header rows span only the value area, right of the header
				// column.
				if (this._paintCatGridline)
				{
					for (int i = 1; i < headerRowCount; i++)
					{
						geometry.MoveTo(new Point(leftHeaderWidth, op));
						geometry.LineTo(new Point(shapeSize.Width, op));
						op += heights[i];
					}
				}

				op = headerRowHeight;
				// One divider goes under every series row except the last, counted from below the
				// header rows: a header of 10 and series rows of 12 give lines at 22 and 34 for
				// three series.
				var legendLabels = this._plotArea.GetSeriesVisibleCount() - 1;
				for (int i = 0, skip = Math.Max(1, headerRowCount); i < legendLabels; i++)
				{
					op += heights[i + skip];
					geometry.MoveTo(new Point(0, op));
					geometry.LineTo(new Point(shapeSize.Width, op));
				}
			}

			if (dataTable.ShowVerticalBorder)
			{
				// Paint vertical divider lines between non-legend key[s] and non-overlapping category axis labels.
				var valueWidth = columnWidth * (shapeSize.Width - leftHeaderWidth);
				double op;
				double labelBorderY = 0;
				// With several header rows, each row gets vertical lines at the edges of its
				// labels' spans. Columns where a label starts go into indexes, so later rows draw
				// at those recorded boundaries where they have no label; the last row draws at
				// every column.
				if (headerRowCount > 1)
				{
					var chart = this._plotArea.GetChartFromAxis(this._plotArea.PrimaryCategoryAxis);
					int categoryCount = chart[0].GetCategoryAxisSource(chart).Count;
					var indexes = new DynamicArray<int>(new[] { categoryCount });

					int start, end, order;
					// Either way the walk starts at the row holding the outermost level, so its
					// boundaries are recorded first.
					if (this._paintCatGridline)
					{
						start = 0;
						end = headerRowCount;
						order = 1;
					}
					else
					{
						start = headerRowCount - 1;
						end = -1;
						order = -1;
					}
					var catLevel = start;
					while (catLevel != end)
					{
						int childIndex = 0;
						bool lastLevel = this._paintCatGridline ? catLevel == headerRowCount - 1 : catLevel == 0;
						var labelY = catLevel > 0 ? CalcHelper.Sum(heights, catLevel) : 0;

						for (int i = 0, labelCount = this.ChildCount - this._legendLabelCount; i < labelCount; i++)
						{
							DataTableLabelShape labelShape = (DataTableLabelShape)this.GetChildShape(i);
							// Finds the first label child in this row; that row's labels are then
							// read in sequence from there.
							if (labelShape.Row == catLevel)
							{
								childIndex = i;
								break;
							}
						}

						for (int col = 0; col < columnCount; col++)
						{
							DataTableLabelShape labelShape = (DataTableLabelShape)this.GetChildShape(childIndex);
							if (labelShape.Row == catLevel)
							{
								int labelColumn = this._catReverseOrder ? columnCount - labelShape.Column - 1 : labelShape.Column;
								if (labelColumn == col)
								{
									childIndex++;
									int searchIndex = indexes.BinarySearch(col);
									if (searchIndex < 0)
									{
										searchIndex = ~searchIndex;
										indexes.Insert(searchIndex, col);
									}
									// Skips the columns this label spans, so the line lands on its
									// right edge.
									col += labelShape.ExtendCount;
								}

								op = leftHeaderWidth + valueWidth * (this._catReverseOrder ? columnCount - col - 1 : col + 1);
							}
							else
							{
								int labelCol;
								if (lastLevel || col >= categoryCount)
								{
									labelCol = this._catReverseOrder ? columnCount - col - 1 : col;
								}
								else
								{
									labelCol = indexes.BinarySearch(col);
									if (labelCol < 0)
										continue;
									labelCol = this._catReverseOrder ? columnCount - indexes._innerArray[labelCol + 1] - 1 : indexes._innerArray[labelCol + 1];
									if (labelCol < 0)
										continue;
								}
								op = leftHeaderWidth + valueWidth * labelCol;
							}

							geometry.MoveTo(new Point(op, labelY));
							geometry.LineTo(new Point(op, labelY + heights[catLevel]));
						}

						labelBorderY += heights[catLevel];
						catLevel += order;
					}

					// Value-column lines start below the header rows; with a single header row
					// labelBorderY stays 0 and they run the full height.
					headerRowHeight = labelBorderY;
				}

				var bottom = shapeSize.Height;
				for (int i = 1; i < columnCount; i++)
				{
					op = leftHeaderWidth + valueWidth * i;
					geometry.MoveTo(new Point(op, labelBorderY));
					geometry.LineTo(new Point(op, bottom));
				}
			}

			// Outline: top and bottom edges, the line under the header rows, the left edge below
			// the header, the header column's right edge, and the right edge.
			if (outlineOnly)
			{
				double left, top;
				left = 0;
				top = 0;
				var width = shapeSize.Width;
				var height = shapeSize.Height;

				// top header border. include leftHeader
				geometry.MoveTo(new Point(left + leftHeaderWidth, top));
				geometry.LineTo(new Point(width, top));

				geometry.MoveTo(new Point(left, top + headerRowHeight));
				geometry.LineTo(new Point(width, top + headerRowHeight));

				//bottom
				geometry.MoveTo(new Point(left, top + height));
				geometry.LineTo(new Point(width, top + height));

				// left header border and value's left border.
				geometry.MoveTo(new Point(left, top + headerRowHeight));
				geometry.LineTo(new Point(left, top + height));

				// value's top border(ie. line above series lines) and left header's right border
				geometry.MoveTo(new Point(left + leftHeaderWidth, top));
				geometry.LineTo(new Point(left + leftHeaderWidth, top + height));

				// value's right header
				geometry.MoveTo(new Point(width, top));
				geometry.LineTo(new Point(width, top + height));
			}

			return pgnVisualShape;
		}

		/// <summary>
		/// Fills row heights. Labels are limited to their column span in header rows or to one
		/// column otherwise, legend entries to a third of the chart width, all with a 10000 height
		/// limit. General-value labels in a row that already has a height are skipped, since Layout
		/// sizes them.
		/// </summary>
		internal void Measure(ChartPaintingContext context, IDrawingContext drawingContext,
			double plotAreaWidth)
		{
			var wbDrawContext = context.Worksheet.Drawing;
			var columnCount = this.ColumnCount;

			// Zero width is raised to 1e-5 before dividing by the column count.
			if (plotAreaWidth == 0)
				plotAreaWidth = 1e-5;

			var plotAreaSize = new Size(plotAreaWidth / columnCount, 10000);
			double[] heights = this._rowHeights ?? (this._rowHeights = new double[this._legendLabelCount + Math.Max(1, this._catLevelCount)]);

			int childCount = this.ChildCount;
			var len = childCount - this._legendLabelCount;

			for (var i = 0; i < len; i++)
			{
				var label = (DataTableLabelShape)this.GetChildShape(i);
				var row = label.Row;

				if (double.IsNaN(label.Value) || heights[row] == 0)
				{
					var size = label.GetAutoSize(drawingContext, wbDrawContext,
						row < this._catLevelCount ? new Size(plotAreaSize.Width * (label.ExtendCount + 1), plotAreaSize.Height) : plotAreaSize);
					label.BoundsCore = new Rectangle(new Point(0, 0), size);
					heights[row] = Math.Max(heights[row], size.Height);
				}
			}

			plotAreaSize = new Size(context.ChartSize.Width / 3, 10000);
			for (var i = len; i < childCount; i++)
			{
				var child = (LegendEntryShape)this.GetChildShape(i);

				// Legend entry k goes to row k plus the header row count, counted as at least 1.
				var row = i - len + Math.Max(1, this._catLevelCount);
				var size = child.GetAutoSize(drawingContext, wbDrawContext, plotAreaSize);
				heights[row] = Math.Max(heights[row], size.Height);
			}

			// An empty first row gets EMPTY_COLUMN_HEADER_HEIGHT.
			if (heights[0] == 0)
			{
				heights[0] = EMPTY_COLUMN_HEADER_HEIGHT;
			}
		}

		/// <summary>
		/// Measures legend entries, raises their row heights and returns the widest as
		/// RowHeaderWidth. The first key's offset is its text's left inset minus the key width, and
		/// every key is placed at that offset in both x and y; entries without a key use their text
		/// inset. With inset 14 and key width 8 the offset is 6, and an entry 50 wide needs 62.
		/// </summary>
		internal double MeasureHeader(ChartPaintingContext context, IDrawingContext drawingContext,
			Rectangle plotAreaRect)
		{
			var maxLabelWidth = 0.0;
			var keyOffsetX = -1.0;

			var wbDrawContext = context.Worksheet.Drawing;

			double[] heights = this._rowHeights ?? (this._rowHeights = new double[this._legendLabelCount + Math.Max(1, this._catLevelCount)]);

			int childCount = this.ChildCount;
			var labelCount = childCount - this._legendLabelCount;
			// legendOffset turns a child index into its row, using the same mapping as Measure.
			var legendOffset = Math.Max(1, this._catLevelCount) - labelCount;
			var size = new Size(context.ChartSize.Width / 3, 10000);

			for (var i = labelCount; i < childCount; i++)
			{
				var child = ((LegendEntryShape)this.GetChildShape(i));

				var oldSize = child.GetAutoSize(drawingContext, wbDrawContext, size);

				var row = i + legendOffset;
				heights[row] = Math.Max(heights[row], oldSize.Height);

				var textInsetLeft = child.LabelShape.TextDocument.BodyProperties.InsetLeft;

				var symbol = child.SymbolShape;
				if (symbol is not null)
				{
					var symbolBounds = symbol.BoundsCore;
					var symbolSize = symbolBounds.Size;
					if (keyOffsetX < 0)
					{
						keyOffsetX = textInsetLeft - symbolSize.Width;
					}

					symbol.BoundsCore = new Rectangle(keyOffsetX, keyOffsetX, keyOffsetX + symbolBounds.Width,
						keyOffsetX + symbolBounds.Height);
				}
				else
				{
					keyOffsetX = textInsetLeft;
				}

				maxLabelWidth = Math.Max(maxLabelWidth, oldSize.Width + Math.Max(0d, keyOffsetX) * 2);

				// ledend labels.
				child.BoundsCore = new Rectangle(new Point(), oldSize);
				maxLabelWidth = Math.Max(maxLabelWidth, oldSize.Width);
			}

			return this.RowHeaderWidth = maxLabelWidth;
		}
	}
}
