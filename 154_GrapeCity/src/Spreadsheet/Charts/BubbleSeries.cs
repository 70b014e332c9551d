/*
 * Implements the bubble chart series on top of the X/Y series. It adds a bubble-size number
 * source, a negative-inversion flag that defaults to true, and an optional per-series 3D override
 * that otherwise falls back to the chart's setting. Size data arrives in three ways: OpenXml
 * import, formulas handled by SetBubbleSizeFormula, or worksheet ranges that SetAutoSourceData
 * splits into category, value and size parts. At paint time each size value becomes a circular
 * BubbleMarker, scaled against the context's largest bubble and the zoom, and styled with an
 * inverted fill when negative or a gradient brush when 3D. The size source is owned by one series
 * at a time: PickUpBubbleSizeSource hands it over and forgets it, Clone copies it, and Delete
 * clears it.
 */
using System;
using System.Xml;

using GrapeCity.CalcEngine;
using GrapeCity.Drawing;
using GrapeCity.Drawing.Effects;
using GrapeCity.Core;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.API.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// 气泡图系列。
	/// </summary>
	class BubbleSeries : XYSeries, ILineSeries, IMarkerSeries
	{
		/// <summary>
		/// True unless imported as false; export writes the element only when it is false.
		/// </summary>
		bool _invertIfNegative;// 包含负数时，是否反转
		/// <summary>
		/// Null means the series has no sizes, so GetBubbleSizeValue yields NaN and no bubble is
		/// painted.
		/// </summary>
		NumberDataSource _bubbleSize;	// 气泡大小
		/// <summary>
		/// Null defers to the owning chart's Bubble3D; a value overrides it for this series.
		/// </summary>
		bool? _bubble3D;

        /// <summary>
        /// 返回当前系列不支持的数据标签显示项。
        /// </summary>
        override private protected DataLabelVisibilities UnsupportDataLabelVisibilities => DataLabelVisibilities.None;

        #region ILineSeries/IMarkerSeries接口成员实现

        /// <summary>
        /// Always reports false and ignores writes, so the line-series painting path never smooths
        /// this series.
        /// </summary>
        bool ILineSeries.Smooth { get => false; set { } }
        /// <summary>
        /// Bubbles come from GetPaintingMarker, so there is no stored marker.
        /// </summary>
        Marker IMarkerSeries.Marker => null;

        #endregion ILineSeries/IMarkerSeries接口成员实现

        public BubbleSeries() : base()
		{
			_invertIfNegative = true;
		}

		#region 共用

		/// <summary>
		/// 返回气泡大小的公式。
		/// </summary>
		/// <param name="isA1">是否返回A1格式的引用，否则返回R1C1格式的引用。</param>
		/// <returns>气泡大小的公式。</returns>
		internal string GetBubbleSizeFormula(bool isA1)
		{
			// Returns null when there is no size source.
			return _bubbleSize?.GetFormula(isA1, true, false);
		}

		internal WorksheetReference GetBubbleSizeRange()
		{
			// Falls back to WorksheetReference.Empty when there is no size source.
			return _bubbleSize != null ? _bubbleSize.Reference : WorksheetReference.Empty;
		}

		/// <summary>
		/// Clears the size data and drops the reference before the base class deletes the rest of
		/// the series.
		/// </summary>
		internal override void Delete(Chart owner = null)
		{
			if (_bubbleSize != null)
			{
				_bubbleSize.CleanData();
				_bubbleSize = null;
			}

			base.Delete(owner);
		}

		internal override void DetachFromCalcEngine()
		{
			// The size source's formula is detached along with the base series formulas.
			_bubbleSize?.DetachFormula();
			base.DetachFromCalcEngine();
		}

		internal override bool ResetDataPointCache()
		{
			bool forceResetPath = base.ResetDataPointCache();

			if (_bubbleSize != null)
			{
				// The non-short-circuit | makes ResetCache run even when the base already asked
				// for a path reset.
				return forceResetPath | _bubbleSize.ResetCache();
			}
			else
			{
				return forceResetPath;
			}
		}

		internal bool IsBubble3D(BubbleChart chart)
		{
			// The series value wins over the chart only when it has been set, by import,
			// SetBubble3D or ApplyBubble3D.
			return _bubble3D == null ? chart.Bubble3D : _bubble3D.Value;
		}

		internal void SetBubble3D(bool value)
		{
			_bubble3D = value;
		}

		#endregion 共用

		#region 导入导出

		/// <summary>
		/// Handles three bubble-specific elements and passes every other element to the base
		/// reader. A bubbleSize element replaces any existing size source with a newly imported
		/// one.
		/// </summary>
		override private protected void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			switch (reader.LocalName)
			{
				case "invertIfNegative":
					_invertIfNegative = reader.GetValAttributeAsBoolean();
					break;
				case "bubbleSize":
					_bubbleSize = new NumberDataSource();
					_bubbleSize.Import(reader, packagePart, context);
					break;
				case "bubble3D":
					_bubble3D = reader.GetValAttributeAsBoolean();
					break;
				default:
					base.ImportNode(reader, packagePart, context);
					break;
			}
		}

		/// <summary>
		/// Writes invertIfNegative before the base series nodes, and bubbleSize and bubble3D after
		/// them, so the elements appear in that order.
		/// </summary>
		override private protected void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GrapeCity.Spreadsheet.Drawing.GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
		{
			if (!_invertIfNegative)
			{
				// c:invertIfNegative默认值为true，当为false时，才导出标记。                
				OpenXmlHelper.WritePropertyWithVal(writer, "invertIfNegative", "0", prefix);
			}

			base.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);

			if (_bubbleSize != null)
			{
				_bubbleSize.Export(writer, packagePart, context, parent, "bubbleSize", prefix);
			}

			if (_bubble3D != null)
			{
				// Written only when the series carries its own override; otherwise the chart-level
				// setting applies.
				OpenXmlHelper.WritePropertyWithVal(writer, "bubble3D", _bubble3D.Value ? "1" : "0", prefix);
			}
		}

		internal override void LoadFormulaBindings(Workbook workbook, ChartObject chartObj)
		{
			// Size bindings are loaded before the base bindings, with null for the last argument.
			if (_bubbleSize != null)
				_bubbleSize.LoadFormulaBindings(workbook, chartObj, null);
			base.LoadFormulaBindings(workbook, chartObj);
		}

		#endregion

		#region IChartSeries成员

		private protected override void PickUpDataPoint(DataPoint dataPoint)
		{
			// Bubbles are drawn through GetPaintingMarker, so an incoming point's marker is
			// cleared before it is stored.
			dataPoint.Marker = null;

			AddDataPoint(dataPoint);
		}

		/// <summary>
		/// Pick up data source and other data info from original series.
		/// </summary>
		internal override void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series)
		{
			// When the source series is a bubble series with sizes, its size source is moved here,
			// and that series loses it. Otherwise every value gets size 1; for example, 4 values
			// give {1,1,1,1}. With no values the sizes are left as they were.
			base.PickUpFrom(chartObj, worksheet, series);

			var newSeries = series as BubbleSeries;
			if (newSeries != null && newSeries._bubbleSize != null)
			{
				_bubbleSize = newSeries.PickUpBubbleSizeSource();
			}
			else
			{
				int valueCount = GetNumberValues().Count;
				if (valueCount > 0)
				{
					var sizes = GenerateDefaultBubbleSizes(valueCount);
					SetBubbleSizeSourceData(sizes);
				}
			}
		}

		/// <summary>
		/// Moves ownership: the caller receives the source and this series no longer holds it, so
		/// the two never share one source.
		/// </summary>
		internal override NumberDataSource PickUpBubbleSizeSource()
		{
			var bubbleSize = _bubbleSize;
			_bubbleSize = null;
			return bubbleSize;
		}

		internal NumberDataSource GetBubbleSizeSource(bool createIfNeed = false)
		{
			if (!createIfNeed)
			{
				return _bubbleSize;
			}
			else
			{
				// Creates an empty source, stores it, and returns it when none exists yet.
				return _bubbleSize ?? (_bubbleSize = new NumberDataSource());
			}
		}

		internal void SetBubbleSizeSourceData(double[] values)
		{
			SetSourceData(ref _bubbleSize, values);
		}

		/// <summary>
		/// Maps the expression kind to size data. Null and Empty clear the sizes. Int and Double
		/// become one-item arrays. Array constants are flattened row by row, so a 2x3 array gives
		/// six values in the order r0c0, r0c1, r0c2, r1c0 and so on. References are bound only when
		/// they resolve to exactly one area. Any other kind leaves the sizes unchanged.
		/// </summary>
		internal void SetBubbleSizeFormula(ChartObject chartObj, Chart chart, Expression expr)
		{
			if (expr == null)
			{
				SetBubbleSizeSourceData((double[])null);
				return;
			}

			switch (expr._exprType)
			{
				case ExpressionTypes.Missing:
					SetSourceData(new double[] { 0 });
					return;
				case ExpressionTypes.Empty:
					SetBubbleSizeSourceData((double[])null);
					break;
				case ExpressionTypes.Int:
					SetBubbleSizeSourceData(new double[] { ((IntegerExpression)expr).ConstantValue });
					break;
				case ExpressionTypes.Double:
					SetBubbleSizeSourceData(new double[] { ((DoubleExpression)expr).ConstantValue });
					break;
				case ExpressionTypes.ArrayConstants:
					var arrayConstants = ((ArrayConstantsExpression)expr).ConstantValue;
					int rowCount = arrayConstants._rowCount;
					int colCount = arrayConstants._columnCount;
					int count = rowCount * colCount;
					double[] values = new double[count];
					int i = 0;

					for (int r = 0; r < rowCount; r++)
					{
						for (int c = 0; c < colCount; c++)
						{
							ref var cv = ref arrayConstants.GetArrayItemRef(r, c);
							// Each array item is converted to a number before it is stored.
							values[i++] = cv.GetNumber(null);
						}
					}

					SetBubbleSizeSourceData(values);
					break;
				case ExpressionTypes.Styled:
				case ExpressionTypes.Reference:
				case ExpressionTypes.Range:
					{
						var worksheet = chartObj.Worksheet;
						// If resolution fails or yields more than one area, the existing size
						// source is kept.
						if (UIHelper.TryGetReferences(worksheet, 0, 0, expr, out var references))
						{
							if (references.Length == 1)
							{
								var reference = references[0];
								SetBubbleSizeSourceData(chartObj, reference.WorksheetInternal, reference.Row, reference.Column, reference.Row2, reference.Column2);
							}
						}
					}
					break;
			}
		}

		private void SetBubbleSizeSourceData(ChartObject chartObj, Worksheet worksheet, int row, int column, int row2, int column2)
		{
			SetSourceData(ref _bubbleSize, chartObj, worksheet, row, column, row2, column2);
		}

		/// <summary>
		/// Builds dpCount ones; a count of 0 gives an empty array.
		/// </summary>
		internal static double[] GenerateDefaultBubbleSizes(int dpCount)
		{
			double[] values = new double[dpCount];
			ArrayHelper.Fill(values, 1, 0, dpCount);
			return values;
		}

		/// <summary>
		/// Only the first reference's span picks the layout. With plotByColumns the span is in
		/// rows, otherwise in columns. Span 0 means every cell is a value and each point gets size
		/// 1. Span 1 means values then sizes. Span 3 means categories, two value lines, then sizes.
		/// Any other span binds nothing. For example, rows 5 to 8 by columns give row 5 as
		/// categories, rows 6 and 7 as values, and row 8 as sizes.
		/// </summary>
		internal override void SetAutoSourceData(ChartObject chartObj, Worksheet worksheet, Reference[] references, bool plotByColumns)
		{
			var reference = references[0];
			int row = reference.Row;
			int column = reference.Column;
			int row2 = reference.Row2;
			int column2 = reference.Column2;

			if (plotByColumns)
			{
				switch (row2 - row)
				{
					case 0:
						SetSourceData(chartObj, worksheet, references);

						// 根据Excel 2016及LibreOffice 6.4.4的测试结果，当气泡大小数据全部为空且已经绘制了至少1个
						// 气泡时，气泡大小的值应统一为1，而不是像LibreOffice那样试图跳过不绘制气泡。
						// 而根据OpenXml SDK中DataSourceTests.GetDataValues方法的实现分析，其期望的结果也是每个
						// 数据点上的数据均应为1。
						int dpCount = 0;
						foreach (var reference1 in references)
						{
							// One default size per column across all references; two references of
							// 3 columns give 6 ones.
							dpCount += reference1.ColumnCount;
						}
						double[] sizes = GenerateDefaultBubbleSizes(dpCount);
						SetBubbleSizeSourceData(sizes);
						break;
					case 1:
						Reference[] xyReferences = new Reference[references.Length];
						Reference[] sizeReferences = new Reference[references.Length];
						int index = 0;
						foreach (var reference1 in references)
						{
							// The last row is held back for sizes, so the values stop one row
							// above it.
							xyReferences[index] = new Reference(reference1.Row, reference1.Column, reference1.Row2 - 1, reference1.Column2);
							sizeReferences[index] = new Reference(reference1.Row2, reference1.Column, reference1.Row2, reference1.Column2);
							index++;
						}
						SetSourceData(chartObj, worksheet, xyReferences);
						SetSourceData(ref _bubbleSize, chartObj, worksheet, sizeReferences);
						break;
					case 3:
						Reference[] categoryReferences = new Reference[references.Length];
						xyReferences = new Reference[references.Length];
						sizeReferences = new Reference[references.Length];
						index = 0;
						foreach (var reference1 in references)
						{
							categoryReferences[index] = new Reference(reference1.Row, reference1.Column, reference1.Row, reference1.Column2);
							// Values are the rows strictly between the category row and the size
							// row.
							xyReferences[index] = new Reference(reference1.Row + 1, reference1.Column, reference1.Row2 - 1, reference1.Column2);
							sizeReferences[index] = new Reference(reference1.Row2, reference1.Column, reference1.Row2, reference1.Column2);
							index++;
						}
						// The category source is built from the top row of every reference.
						var dataSource = ChartHelper.CreateAxisDataSource(chartObj, null, null, worksheet, categoryReferences, null, true);
						SetCategorySourceData(chartObj, worksheet, dataSource);
						SetSourceData(chartObj, worksheet, xyReferences);
						SetSourceData(ref _bubbleSize, chartObj, worksheet, sizeReferences);
						break;
					default:
						break;
				}
			}
			else
			{
				// Mirrors the column-wise layout, with rows and columns swapped and the span
				// measured across columns.
				switch (column2 - column)
				{
					case 0:
						SetSourceData(chartObj, worksheet, references);

						// 根据Excel 2016及LibreOffice 6.4.4的测试结果，当气泡大小数据全部为空且已经绘制了至少1个
						// 气泡时，气泡大小的值应统一为1，而不是像LibreOffice那样试图跳过不绘制气泡。
						// 而根据OpenXml SDK中DataSourceTests.GetDataValues方法的实现分析，其期望的结果也是每个
						// 数据点上的数据均应为1。
						int dpCount = 0;
						foreach (var reference1 in references)
						{
							// One default size per row across all references.
							dpCount += reference1.RowCount;
						}
						double[] sizes = GenerateDefaultBubbleSizes(dpCount);
						SetBubbleSizeSourceData(sizes);
						break;
					case 1:
						Reference[] xyReferences = new Reference[references.Length];
						Reference[] sizeReferences = new Reference[references.Length];
						int index = 0;
						foreach (var reference1 in references)
						{
							// The last column is held back for sizes.
							xyReferences[index] = new Reference(reference1.Row, reference1.Column, reference1.Row2, reference1.Column2 - 1);
							sizeReferences[index] = new Reference(reference1.Row, reference1.Column2, reference1.Row2, reference1.Column2);
							index++;
						}
						SetSourceData(chartObj, worksheet, xyReferences);
						SetSourceData(ref _bubbleSize, chartObj, worksheet, sizeReferences);
						break;
					case 3:
						Reference[] categoryReferences = new Reference[references.Length];
						xyReferences = new Reference[references.Length];
						sizeReferences = new Reference[references.Length];
						index = 0;
						foreach (var reference1 in references)
						{
							// The first column of each reference becomes the category source; the
							// interior columns become values.
							categoryReferences[index] = new Reference(reference1.Row, reference1.Column, reference1.Row2, reference1.Column);
							xyReferences[index] = new Reference(reference1.Row, reference1.Column + 1, reference1.Row2, reference1.Column2 - 1);
							sizeReferences[index] = new Reference(reference1.Row, reference1.Column2, reference1.Row2, reference1.Column2);
							index++;
						}
						var dataSource = ChartHelper.CreateAxisDataSource(chartObj, null, null, worksheet, categoryReferences, null, true);
						SetCategorySourceData(chartObj, worksheet, dataSource);
						SetSourceData(chartObj, worksheet, xyReferences);
						SetSourceData(ref _bubbleSize, chartObj, worksheet, sizeReferences);
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Drops any custom data-label text before the single range is rebound. The span rules
		/// match the reference-array overload: 0 gives default sizes, 1 gives a value line then a
		/// size line, and 3 gives categories, values and sizes.
		/// </summary>
		internal override void SetAutoSourceData(ChartObject chartObj, Worksheet worksheet, int row, int column, int row2, int column2, bool plotByColumns)
		{
			DataLabels?.ClearCustomText(chartObj.GetChartElementTextDocument(ChartElement.DataLabel, worksheet.Workbook));
			if (plotByColumns)
			{
				switch (row2 - row)
				{
					case 0:
						SetSourceData(chartObj, worksheet, row, column, row2, column2);
						// plotByColumns is always true in this branch, so this is the column
						// count; for example, columns 2 to 6 give 5 sizes.
						var dpCount = plotByColumns ? column2 - column + 1 : row2 - row + 1;
						double[] sizes = GenerateDefaultBubbleSizes(dpCount);
						SetBubbleSizeSourceData(sizes);
						break;
					case 1:
						SetSourceData(chartObj, worksheet, row, column, row, column2);
						SetSourceData(ref _bubbleSize, chartObj, worksheet, row2, column, row2, column2);
						break;
					case 3:
						var dataSource = ChartHelper.CreateAxisDataSource(chartObj, null, null, worksheet, row, column, row, column2, null, true);
						SetCategorySourceData(chartObj, worksheet, dataSource);
						// Only the line at row + 1 is bound as values in this overload; the size
						// line is row2.
						SetSourceData(chartObj, worksheet, row + 1, column, row + 1, column2);
						SetSourceData(ref _bubbleSize, chartObj, worksheet, row2, column, row2, column2);
						break;
					default:
						break;
				}
			}
			else
			{
				switch (column2 - column)
				{
					case 0:
						SetSourceData(chartObj, worksheet, row, column, row2, column2);

						// 根据Excel 2016及LibreOffice 6.4.4的测试结果，当气泡大小数据全部为空且已经绘制了至少1个
						// 气泡时，气泡大小的值应统一为1，而不是像LibreOffice那样试图跳过不绘制气泡。
						// 而根据OpenXml SDK中DataSourceTests.GetDataValues方法的实现分析，其期望的结果也是每个
						// 数据点上的数据均应为1。
						var dpCount = row2 - row + 1;
						double[] sizes = new double[dpCount];
						ArrayHelper.Fill(sizes, 1, 0, dpCount);
						SetBubbleSizeSourceData(sizes);
						break;
					case 1:
						// The first column is bound as values and the last column as sizes.
						SetSourceData(chartObj, worksheet, row, column, row2, column);
						SetSourceData(ref _bubbleSize, chartObj, worksheet, row, column2, row2, column2);
						break;
					case 3:
						var dataSource = ChartHelper.CreateAxisDataSource(chartObj, null, null, worksheet, row, column, row2, column, null, true);
						SetCategorySourceData(chartObj, worksheet, dataSource);
						SetSourceData(chartObj, worksheet, row, column + 1, row2, column + 1);
						SetSourceData(ref _bubbleSize, chartObj, worksheet, row, column2, row2, column2);
						break;
					default:
						break;
				}
			}
		}

		#endregion

		#region ILineSeries成员

		/// <summary>
		/// Bubble series have no end point to paint.
		/// </summary>
		void ILineSeries.OnPaintEndPoint(FreeFormBuilder builder, double baseY)
		{
		}

		LineSeriesShape ILineSeries.CreateSeriesShape(ShapeProperties spPr, AutoShapeType shapeType, int chartIndex, int seriesIndex)
		{
			// Uses the plain line series shape with the given properties.
			return new LineSeriesShape(chartIndex, seriesIndex, spPr, shapeType);
		}

		#endregion

		#region IMarkerSeries成员

		/// <summary>
		/// Returns null when there is no context, or when the size rounds to 0, which covers
		/// missing, zero and hidden negative values. Otherwise the size is divided by the zoom
		/// including DPI and rounded again; for example, 40 at a scale of 2 gives a 20 marker.
		/// </summary>
		Marker IMarkerSeries.GetPaintingMarker(ChartPaintingContext context, IDrawingContext drawingContext, Chart owner, int dataPointIndex)
		{
			if (context != null)
			{
				var bubbleChart = (BubbleChart)owner;
				int bubbleSize = NativeConvert.ToIntRound(GetBubbleSize(context, bubbleChart, dataPointIndex));
				if (bubbleSize > 0)
				{
					var spPr = GetPaintingMarkerSpPr(context, owner, dataPointIndex, false);
					bubbleSize = NativeConvert.ToIntRound(bubbleSize / drawingContext.ZoomScaleIncludeDpi());
					return new BubbleMarker(MarkerStyle.Circle, spPr, bubbleSize);
				}
			}

			return null;
		}

		#endregion IMarkerSeries成员

		/// <summary>
		/// Returns NaN when there is no size data or the index is past the end.
		/// </summary>
		internal double GetBubbleSizeValue(int dataPointIndex)
		{
			var numberData = _bubbleSize?.Data;

			if (numberData == null || dataPointIndex >= numberData.Count)
				return double.NaN;

			return numberData.GetDoubleValue(dataPointIndex);
		}

		/// <summary>
		/// Formats the stored value with its linked number format, using the workbook of the
		/// chart's worksheet. Returns null when no size exists at that index.
		/// </summary>
		internal string GetBubbleSizeText(ChartObject chartObject, int dataPointIndex)
		{
			var numberData = _bubbleSize?.Data;

			if (numberData == null || dataPointIndex >= numberData.Count)
				return null;

			var numberValue = numberData.GetValue(dataPointIndex);

			return LinkedNumberFormat.Format(chartObject.Worksheet.Workbook, numberValue._value, ref numberValue._numFmt).Text;
		}

		/// <summary>
		/// Returns null for a missing size unless skipCheckingValue is set. A negative size swaps
		/// in the inverted fill. A custom data point's Effect3D decides 3D; without one, the series
		/// or chart setting does.
		/// </summary>
		internal ShapeProperties GetPaintingMarkerSpPr(ChartPaintingContext context, Chart owner, int dataPointIndex, bool skipCheckingValue = false)
		{
			var numberValue = GetBubbleSizeValue(dataPointIndex);
			if (!skipCheckingValue && double.IsNaN(numberValue))
				return null;

			bool isNegativeNumber = numberValue < 0;

			var bubbleChart = owner as BubbleChart;
			var spPr = owner.GetDataPointSpPr(context, this, null, dataPointIndex, GetNumberValues().Count, -1, true);
			if (isNegativeNumber)
			{
				spPr = BarChartBase.GetInvertPaintingShapeProp(spPr, null, context.Worksheet.Workbook);
			}

			var dataPoint = GetDataPoint(dataPointIndex, false, owner);
			bool is3DBubble = dataPoint != null ? dataPoint.Effect3D : IsBubble3D(bubbleChart);
			if (is3DBubble)
			{
				UpdateTo3DShapeProperty(spPr);
			}
			return spPr;
		}

		/// <summary>
		/// Turns a flat fill into a 3D look in place. A solid fill uses its color. A gradient uses
		/// its second stop, so it needs at least two stops. A pattern puts the 3D gradient under a
		/// copy of the pattern with a transparent background. Any other non-null fill gets an inner
		/// shadow instead, and a null fill is left unchanged.
		/// </summary>
		void UpdateTo3DShapeProperty(ShapeProperties spPr)
		{
			var brush = spPr._fill;
			SchemeColor color;
			if (brush is SolidColorBrush solidColorBrush)
			{
				color = solidColorBrush.Color;
			}
			else if (brush is GradientBrush gradientBrush)
			{
				var stops = gradientBrush.GradientStops;
				color = stops[1].Color;
			}
			else if (brush is PatternBrush patternBrush)
			{
				color = patternBrush.BackgroundThemeColor;
				var patternBrush1 = new PatternBrush(patternBrush.Preset, SchemeColor.Transparent, patternBrush.ForegroundThemeColor);
				var brush1 = GetBubble3DBrush(color);
				spPr._fill = new CombinedBrush(new Brush[] { brush1, patternBrush1 });
				return;
			}
			else
			{
				if (brush is not null)
				{
					// 当气泡的无填充时，不添加3D效果
					var effect = new InnerShadowEffect();
					color = SchemeColor.Black;
					// Applies a 0.65 luminance transform to black to get the shadow color.
					color.Apply(new ColorTransform(ColorTransformType.Luminance, 0.65));
					effect.Color = color;
					effect.Radius = 20;
					effect.Distance = 13;
					effect.Direction = 45;
					spPr._effects.Add(effect);
				}
				return;
			}

			spPr._fill = GetBubble3DBrush(color);
		}

		Brush GetBubble3DBrush(SchemeColor color)
		{
			// The stops run white at 0, the base color at 0.15 and black at 1; the circle path
			// shade turns them into a radial highlight.
			var brush = new GradientBrush(new Rectangle(10000, 10000, 20000, 20000),
				new[] { new SchemeGradientStop(SchemeColor.White, 0), new SchemeGradientStop(color, 0.15), new SchemeGradientStop(SchemeColor.Black, 1) });
			brush.PathInfo.m_PathShade = PathShadeType.Circle;
			return brush;
		}

		/// <summary>
		/// Copies the base series data, then the size data, into the target's own size source.
		/// </summary>
		internal override void DumpData(Series target)
		{
			base.DumpData(target);

			var newSeries = target as BubbleSeries;

			if (_bubbleSize != null)
				_bubbleSize.DumpData(newSeries._bubbleSize);
		}

		/// <summary>
		/// Negative sizes are mirrored when the chart shows negative bubbles; otherwise they give
		/// 0. Size is measured against context.MaxBubbleSize. With area scaling, 25 against a
		/// maximum of 100 gives sqrt(0.25) = 0.5; with width scaling it gives 0.25. The result is
		/// multiplied by the chart's preferred size for the plot area.
		/// </summary>
		private double GetBubbleSize(ChartPaintingContext context, BubbleChart chart, int index)
		{
			var numberData = _bubbleSize?.Data;
			if (numberData != null && index < numberData.Count)
			{
				double number = numberData.GetDoubleValue(index);
				if (number < 0d)
				{
					if (chart.ShowNegativeBubbles)
					{
						number = -number;
					}
					else
					{
						return 0d;
					}
				}

				if (number != 0d)
				{
					double preferredBubbleSize = chart.GetBubbleBasedSize(context.AutoLayoutPlotRect.Size);
					double scale = chart.SizeRepresents == SizeRepresents.Area ? Math.Sqrt(number / context.MaxBubbleSize) : number / context.MaxBubbleSize;
					return scale * preferredBubbleSize;
				}
			}

			return 0d;
		}

		override internal void InitializeDataPoint(DataPoint dataPoint, Chart chart)
		{
			// New points take the series' effective 3D setting, including the chart fallback.
			dataPoint.Effect3D = IsBubble3D((BubbleChart)chart);
		}

		ShapeProperties ILineSeries.GetPaintingDataPointSpPr(ChartPaintingContext context, Chart owner, int index)
		{
			return null;
		}

		override private protected Series CreateInstance()
		{
			return new BubbleSeries();
		}

		internal override Series Clone(ChartObject chartObject)
		{
			// Copies the flags and passes true to Clone, so the clone holds its own size source.
			var newSeries = (BubbleSeries)base.Clone(chartObject);
			newSeries._invertIfNegative = _invertIfNegative;
			newSeries._bubble3D = _bubble3D;
			newSeries._bubbleSize = _bubbleSize?.Clone(true);
			return newSeries;
		}

		/// <summary>
		/// Sets the override and overwrites Effect3D on every custom data point, so any earlier
		/// per-point 3D choices are lost.
		/// </summary>
		internal void ApplyBubble3D(bool is3DBubble)
		{
			_bubble3D = is3DBubble;
			var count = GetCustomDataPointCount();
			if (count > 0)
			{
				for (int i = 0; i < count; i++)
				{
					var dataPoint = GetCustomDataPoint(i);
					dataPoint.Effect3D = is3DBubble;
				}
			}
		}

		/// <summary>
		/// Ignores the requested direction and sets up both the Y and the X error bars.
		/// </summary>
		internal override void InitializeErrorsBars(ErrorBarDirection direction, ErrorBarType? errorBarType, double? errorValue)
		{
			InitializeErrorsBar(ErrorBarDirection.Y, errorBarType, errorValue);
			InitializeErrorsBar(ErrorBarDirection.X, errorBarType, errorValue);
		}

		/// <summary>
		/// Falls back to the base tooltip when no default text exists. Otherwise it fills the
		/// localized format with the series name, the point name, the category, the default text
		/// and the formatted bubble size.
		/// </summary>
		internal override string GetDataPointTooltip(ChartHitTestResult chartHitTestResult)
		{
			var chartObject = chartHitTestResult.ChartObjectHit;
			var chart = chartHitTestResult.ChartHit;
			var index = chartHitTestResult.Index;
			// 根据Excel 2016的测试，在下列情况下显示默认的Tooltip。
			// （1）当在气泡系列之外时；
			// （2）当数据所在的单元格未定义数字格式时；
			// （1）在鼠标选中气泡时；
			// （2）当数据所在的单元格定义了数字格式时；
			var defaultTooltip = GetDataPointTooltipText(chartObject, index);
			if (string.IsNullOrEmpty(defaultTooltip))
				return base.GetDataPointTooltip(chartHitTestResult);

			var seriesName = chartObject.GetSeriesDisplayName(chartHitTestResult);
			var dpLabel = chartObject.GetPointDisplayName(chart, this, index);
			var format = Localizer.Chart.GetLocalizedText("Tooltip.BubbleSeries.DataPoint");
			var categories = GetCategoryAxisSource(chart, false, false, true);
			// Without a numeric category the position is 1-based, so index 0 shows as 1.
			var categoryValue = (object)(index + 1);
			if (categories != null)
			{
				if (categories.GetValue(index, 0) is NumberValue numValue)
				{
					categoryValue = LinkedNumberFormat.Format(chartObject.Worksheet.Workbook, numValue._value, ref numValue._numFmt).Text;
				}
			}
			var bubbleSize = GetBubbleSizeText(chartObject, index);
			return string.Format(format, seriesName, dpLabel, categoryValue, defaultTooltip, bubbleSize);
		}
	}
}
