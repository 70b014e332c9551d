using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace GrapeCity.Documents.Excel.Drawing
{
	/// <summary>
	/// The series' file side: Apply reads a c:ser (or a cx:series) model into the series, Create
	/// writes the series back into the model kind its chart group holds (bar ShapeBody, line
	/// ShapeText, pie EffectNode, area LineNode, radar PlaceholderNode, scatter SeriesText, bubble
	/// GroupNode, surface MarkerNode, extended ShapeData), and the helpers the chart views call.
	/// Written from the callers (ChartSeriesCollection, ChartModelConverter, ChartRangeUpdater,
	/// SheetTemplateBuilder, the view-model builders) and ChartXmlReader's series readers.
	/// </summary>
	internal partial class ChartSeries
	{
		private OOModels.PlotAreaModel sourceModel;
		private SolidColorFormat invertColor;

		#region Format holder
		/// <summary>The series' shape format: the parent of its points' formats.</summary>
		public ShapeFormat SeriesFormat => Format;

		protected override ShapeFormat CreateFormat()
		{
			return new ShapeFormat(Chart, null, GetAutomaticFill, GetAutomaticLine, null);
		}

		private SolidColorFormat AutomaticColor()
		{
			int index = ExplicitIndex >= 0 ? ExplicitIndex : Math.Max(SeriesIndex, 0);
			return new SolidColorFormat(Chart, null) { ObjectThemeColor = (ThemeColor)Enum.Parse(typeof(ThemeColor), "Accent" + (index % 6 + 1).ToString(CultureInfo.InvariantCulture)) };
		}

		private SolidColorFormat GetAutomaticFill() => ChartTypeHelper.IsNonLineType(ChartType) ? AutomaticColor() : null;

		private SolidColorFormat GetAutomaticLine() => ChartTypeHelper.IsLineLikeType(ChartType) ? AutomaticColor() : null;

		/// <summary>The fill of inverted (negative) bars: c14:invertSolidFillFmt.</summary>
		public SolidColorFormat FillColorFormat => invertColor ?? (invertColor = new SolidColorFormat(Chart, null));
		#endregion

		#region Model kind
		private OOModels.PlotAreaModel NewModel()
		{
			ChartType type = ChartType;
			if (ChartTypeHelper.IsExtendedChartType(type))
				return new OOModels.ShapeData();
			if (ChartTypeHelper.IsPieFamily(type))
				return new OOModels.EffectNode();
			if (ChartTypeHelper.IsBubbleType(type))
				return new OOModels.GroupNode();
			if (ChartTypeHelper.IsScatterType(type))
				return new OOModels.SeriesText();
			if (ChartTypeHelper.IsSurfaceOrWireframe(type))
				return new OOModels.MarkerNode();
			if (ChartTypeHelper.IsRadarType(type))
				return new OOModels.PlaceholderNode();
			if (ChartTypeHelper.IsAreaType(type))
				return new OOModels.LineNode();
			if (ChartTypeHelper.IsLineType(type) || ChartTypeHelper.IsStockType(type))
				return new OOModels.ShapeText();
			return new OOModels.ShapeBody();
		}
		#endregion

		#region Apply
		/// <summary>Reads a series model: index and order, name, formats, points, labels, trendlines, error bars, data.</summary>
		public void Apply(OOModels.PlotAreaModel model, WorkbookContext3 context)
		{
			sourceModel = model;
			if (model is OOModels.ShapeData shape)
			{
				ApplyExtended(shape, context);
				return;
			}
			if (model.PrimaryAxis != null)
				ExplicitIndex = (int)model.PrimaryAxis.Index;
			if (model.SecondaryAxis != null)
				PlotOrder = (int)model.SecondaryAxis.Index;
			ApplySeriesText(model.PlotFormat);
			ApplyFormat(model.Fill, context);
			if (model.Layout != null && !(model is OOModels.ShapeBody))
				ApplyMarker(model.Layout, context);
			if (model.ChartGroups != null && model.ChartGroups.Count > 0)
				DataPoints.LoadPoints(model.ChartGroups, context);
			if (model.Frame != null)
			{
				DataLabels.Apply(model.Frame, context);
				HasDataLabels = true;
			}
			if (model.Drawings != null && model.Drawings.Count > 0)
				Trendlines.LoadModels(model.Drawings, context);
			if (model.Labels != null)
			{
				foreach (OOModels.SeriesRoot bars in model.Labels)
				{
					var errorBars = new ErrorBarModel(this, ErrorBarDirection.Y);
					errorBars.Apply(bars, context);
					if (errorBars.Direction == ErrorBarDirection.X)
						xErrorBars = errorBars;
					else
						yErrorBars = errorBars;
				}
			}

			switch (model)
			{
				case OOModels.ShapeBody bar:
					if (bar.PrimaryAxis != null)
						InvertIfNegative = bar.PrimaryAxis.Value;
					ApplyPictureOptions(bar.Layout);
					if (bar.ChartGroups != null)
						BarShape = ChartTypeHelper.FromModelBarShape(bar.ChartGroups.Shape);
					break;
				case OOModels.LineNode area:
					ApplyPictureOptions(area.PrimaryAxis);
					break;
				case OOModels.EffectNode pie:
					if (pie.PrimaryAxis != null)
						Explosion = (int)pie.PrimaryAxis.Index;
					break;
				case OOModels.ShapeText line:
					if (line.SecondaryAxis != null)
						Smooth = line.SecondaryAxis.Value;
					break;
				case OOModels.SeriesText scatter:
					if (scatter.SecondaryAxis != null)
						Smooth = scatter.SecondaryAxis.Value;
					break;
				case OOModels.GroupNode bubble:
					if (bubble.PrimaryAxis != null)
						InvertIfNegative = bubble.PrimaryAxis.Value;
					if (bubble.Fill != null)
						Has3DEffect = bubble.Fill.Value;
					ApplyNumbers(bubble.PlotFormat, SetBubbleSizesFormula, values => BubbleSizes = values);
					break;
			}

			if (model is OOModels.LinePlotAreaModel xy)
			{
				ApplyCategories(xy.PrimaryAxis);
				ApplyNumbers(xy.SecondaryAxis, SetValuesFormula, SetValuesAndRange);
			}
			else if (model is OOModels.BarPlotAreaModel category)
			{
				ApplyCategories(category.PrimaryAxis);
				ApplyNumbers(category.SecondaryAxis, SetValuesFormula, SetValuesAndRange);
			}
		}

		/// <summary>cx:series: hidden flag, name, format, points and labels (the data stays in the chart's cx:data).</summary>
		private void ApplyExtended(OOModels.ShapeData shape, WorkbookContext3 context)
		{
			HasHiddenValues = shape.IsHidden;
			if (shape.Labels.HasValue)
				ExplicitIndex = (int)shape.Labels.Value;
			OOModels.ExternalReference text = shape.PrimaryAxis?.Layout;
			if (!string.IsNullOrEmpty(text?.Id?.Value))
				SetNameFormula(text.Id.Value, false);
			else if (text?.Name != null)
				SeriesName = text.Name;
			ApplyFormat(shape.SecondaryAxis, context);
			if (((OOModels.PlotAreaModel)shape).Frame != null)
			{
				DataLabels.Apply(((OOModels.PlotAreaModel)shape).Frame, context);
				HasDataLabels = true;
			}
		}

		/// <summary>c:tx: a reference to the name's cell(s), else the literal name.</summary>
		private void ApplySeriesText(OOModels.AxisTitle text)
		{
			if (text == null)
				return;
			if (text.Font != null && !string.IsNullOrEmpty(text.Font.Title))
			{
				SetNameFormula(text.Font.Title, false);
				if (SeriesName == null && text.Font.Data != null)
					SeriesName = string.Join(" ", text.Font.Data.Values.Select(point => point.Name));
			}
			else if (text.Caption != null)
			{
				SetNameFormula(null, false);
				SeriesName = text.Caption;
			}
		}

		private void ApplyMarker(OOModels.LineOptions marker, WorkbookContext3 context)
		{
			if (marker.Transform != null)
				MarkerFormat.Apply(marker.Transform, context);
			if (marker.Width != null)
				MarkerSize = marker.Width.Value;
			if (marker.Animation != null)
				MarkerSymbol = ChartTypeHelper.FromModelMarkerStyle(marker.Animation.Animation);
		}

		private void ApplyPictureOptions(OOModels.GradientGeometry options)
		{
			if (options == null)
				return;
			if (options.Pattern != null)
				PictureType = ChartTypeHelper.FromModelPictureType(options.Pattern.Pattern);
			if (options.Ratio != null)
				PictureUnit = options.Ratio.Ratio;
		}

		/// <summary>c:cat / c:xVal: a string, number or multi-level reference, else literal strings or numbers.</summary>
		private void ApplyCategories(OOModels.ChartSeries source)
		{
			if (source == null)
				return;
			string formula = source.Title?.Text ?? source.Line?.Identifier ?? source.Label?.Title;
			if (!string.IsNullOrEmpty(formula))
			{
				SetXValuesFormula(formula, false);
				if (XValues != null)
					return;
			}
			if (source.Line?.ExtensionPart != null || source.Marker != null)
			{
				ExtractNumbers(source.Line?.ExtensionPart ?? source.Marker, out List<double?> numbers);
				SetXValues(numbers.Cast<object>().ToArray());
			}
			else
			{
				OOModels.NamedValueSet strings = source.Label?.Data ?? source.Tooltip;
				if (strings == null)
					return;
				int count = (int)(strings.Index?.Index ?? 0);
				foreach (OOModels.NamedValue point in strings.Values)
					count = Math.Max(count, (int)point.Value + 1);
				var values = new object[count];
				foreach (OOModels.NamedValue point in strings.Values)
					values[point.Value] = point.Name;
				SetXValues(values);
			}
		}

		/// <summary>c:val / c:yVal / c:bubbleSize: the reference's cells, else the cached or literal numbers.</summary>
		private void ApplyNumbers(OOModels.ExtensionContainer source, Action<string, bool> setFormula, Action<double?[]> setValues)
		{
			if (source == null)
				return;
			ExtractValues(source, out string formula, out List<double?> values);
			if (!string.IsNullOrEmpty(formula))
			{
				setFormula(formula, false);
				if (Worksheet != null)
					return;
			}
			if (values != null)
				setValues(values.ToArray());
		}

		private static void ExtractNumbers(OOModels.ExtensionPart data, out List<double?> values)
		{
			int count = (int)(data.Index?.Index ?? 0);
			foreach (OOModels.NamedRef point in data.NamedRefs)
				count = Math.Max(count, (int)point.Code + 1);
			values = new List<double?>(new double?[count]);
			foreach (OOModels.NamedRef point in data.NamedRefs)
			{
				if (double.TryParse(point.Title, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
					values[(int)point.Code] = number;
			}
		}
		#endregion

		#region Create
		/// <summary>
		/// Writes the series into the model kind of its chart type: the loaded model when it has that
		/// kind (itself with reuse, else a copy), otherwise a new one.
		/// </summary>
		public OOModels.PlotAreaModel Create(WorkbookContext3 context, bool reuse = true)
		{
			OOModels.PlotAreaModel model = NewModel();
			if (sourceModel != null && sourceModel.GetType() == model.GetType())
				model = reuse ? sourceModel : sourceModel.DeepCopy();
			if (model is OOModels.ShapeData shape)
				return CreateExtended(shape, context, reuse);

			model.PrimaryAxis = GetWrittenIndex();
			model.SecondaryAxis = PlotOrder >= 0 ? PlotOrder : Math.Max(SeriesIndex, 0);
			model.PlotFormat = CreateSeriesText();
			model.Fill = ExtractFormat(context, reuse);
			model.Layout = ChartTypeHelper.HasMarkers(ChartType) && !(model is OOModels.ShapeBody) ? CreateMarker(context, reuse) : null;
			model.ChartGroups = dataPoints == null ? new List<OOModels.ComplexShape>() : dataPoints.Points.Values.Distinct().OrderBy(point => point.Index).Select(point => point.Create(context, reuse)).ToList();
			model.Frame = HasDataLabels ? DataLabels.Create(context, reuse) : null;
			model.Drawings = trendlines == null ? new List<OOModels.SeriesFrame>() : trendlines.Extension.Select(trendline => trendline.Create(context, reuse)).ToList();
			model.Labels = new List<OOModels.SeriesRoot>();
			if (xErrorBars != null)
				model.Labels.Add(xErrorBars.Create(context, reuse));
			if (yErrorBars != null)
				model.Labels.Add(yErrorBars.Create(context, reuse));

			switch (model)
			{
				case OOModels.ShapeBody bar:
					bar.PrimaryAxis = InvertIfNegative;
					bar.Layout = CreatePictureOptions();
					bar.ChartGroups = barShape.HasValue ? (OOModels.BoxShapeOption)ChartTypeHelper.ToModelBarShape(barShape.Value) : null;
					break;
				case OOModels.LineNode area:
					area.PrimaryAxis = CreatePictureOptions();
					break;
				case OOModels.EffectNode pie:
					pie.PrimaryAxis = ChartTypeHelper.IsCircularType(ChartType) && Explosion > 0 ? (OOModels.UIntValue)Explosion : null;
					break;
				case OOModels.ShapeText line:
					line.SecondaryAxis = Smooth;
					break;
				case OOModels.SeriesText scatter:
					scatter.SecondaryAxis = Smooth;
					break;
				case OOModels.GroupNode bubble:
					bubble.PrimaryAxis = InvertIfNegative;
					bubble.Fill = Has3DEffect;
					bubble.PlotFormat = CreateNumbers(bubbleSizesBinding, BubbleSizes);
					break;
			}

			if (model is OOModels.LinePlotAreaModel xy)
			{
				xy.PrimaryAxis = CreateCategories();
				xy.SecondaryAxis = CreateNumbers(valuesBinding, Values);
			}
			else if (model is OOModels.BarPlotAreaModel category)
			{
				category.PrimaryAxis = CreateCategories();
				category.SecondaryAxis = CreateNumbers(valuesBinding, Values);
			}
			return model;
		}

		/// <summary>The written c:idx: the loaded one, else the first index no other series of the chart uses.</summary>
		private OOModels.UIntValue GetWrittenIndex()
		{
			if (ExplicitIndex >= 0)
				return ExplicitIndex;
			var used = new HashSet<int>(collection.SeriesItems.Where(item => item != this).Select(item => item.ExplicitIndex));
			int index = Math.Max(SeriesIndex, 0);
			while (used.Contains(index))
				index++;
			return index;
		}

		private OOModels.ShapeData CreateExtended(OOModels.ShapeData shape, WorkbookContext3 context, bool reuse)
		{
			shape.Locks = ChartTypeHelper.ToExtendedChartKind(ChartType);
			shape.IsHidden = HasHiddenValues;
			shape.Labels = (uint)(ExplicitIndex >= 0 ? ExplicitIndex : Math.Max(SeriesIndex, 0));
			string name = FormulaOf(nameBinding, false);
			if (name != null || SeriesName != null)
			{
				shape.PrimaryAxis = shape.PrimaryAxis ?? new OOModels.GroupedExtension();
				shape.PrimaryAxis.Layout = new OOModels.ExternalReference { Name = SeriesName };
				if (name != null)
					shape.PrimaryAxis.Layout.Id = new OOModels.IdValuePair { Value = name };
			}
			shape.SecondaryAxis = ExtractFormat(context, reuse);
			((OOModels.PlotAreaModel)shape).Frame = HasDataLabels ? DataLabels.Create(context, reuse) : null;
			return shape;
		}

		private OOModels.AxisTitle CreateSeriesText()
		{
			string formula = FormulaOf(nameBinding, false);
			if (formula != null)
			{
				var cache = new OOModels.NamedValueSet { Index = 1 };
				cache.Values.Add(new OOModels.NamedValue { Value = 0, Name = SeriesName ?? "" });
				return new OOModels.AxisTitle { Font = new OOModels.ExtensionGroup { Title = formula, Data = cache } };
			}
			return SeriesName != null ? new OOModels.AxisTitle { Caption = SeriesName } : null;
		}

		private OOModels.LineOptions CreateMarker(WorkbookContext3 context, bool reuse)
		{
			var marker = new OOModels.LineOptions();
			if (markerFormat != null)
				marker.Transform = markerFormat.Create(context, reuse);
			if (MarkerSize > 0)
				marker.Width = (OOModels.ByteFiveValue)MarkerSize;
			if (MarkerSymbol != MarkerStyle.Automatic)
				marker.Animation = (OOModels.AnimationHolder)ChartTypeHelper.ToModelMarkerStyle(MarkerSymbol);
			return marker.Transform == null && marker.Width == null && marker.Animation == null ? null : marker;
		}

		private OOModels.GradientGeometry CreatePictureOptions()
		{
			if (PictureType == default(DrawingPictureType) && (PictureUnit == 0 || PictureUnit == 1))
				return null;
			return new OOModels.GradientGeometry { Pattern = (OOModels.PatternValue)ChartTypeHelper.ToModelPictureType(PictureType), Ratio = (OOModels.RatioValue)(PictureUnit > 0 ? PictureUnit : 1) };
		}

		/// <summary>c:cat / c:xVal: numRef or strRef with its cache, else numLit or strLit.</summary>
		private OOModels.ChartSeries CreateCategories()
		{
			if (XValues == null && xValuesBinding == null)
				return null;
			object[] values = XValues ?? new object[0];
			string formula = FormulaOf(xValuesBinding, false);
			bool numeric = values.Length > 0 && values.All(value => value == null || ChartTypeHelper.TryConvertToNumber(value, out double? _)) && values.Any(value => value != null) && !(values.Any(value => value is string));
			var result = new OOModels.ChartSeries();
			if (numeric)
			{
				var numbers = values.Select(value => ChartTypeHelper.TryConvertToNumber(value, out double? number) ? number : null).ToArray();
				OOModels.ExtensionPart cache = CreateNumericData(formula, XValueReferences, numbers);
				if (formula != null)
					result.Line = new OOModels.ExtensionContent { Identifier = formula, ExtensionPart = cache };
				else
					result.Marker = cache;
				return result;
			}
			var strings = new OOModels.NamedValueSet { Index = values.Length };
			for (int index = 0; index < values.Length; index++)
			{
				if (values[index] != null)
					strings.Values.Add(new OOModels.NamedValue { Value = (uint)index, Name = Convert.ToString(values[index], CultureInfo.InvariantCulture) });
			}
			if (formula != null)
				result.Label = new OOModels.ExtensionGroup { Title = formula, Data = strings };
			else
				result.Tooltip = strings;
			return result;
		}

		/// <summary>c:val / c:yVal / c:bubbleSize: numRef with its cache, else numLit.</summary>
		private OOModels.ExtensionContainer CreateNumbers(ITableBinding binding, double?[] values)
		{
			string formula = FormulaOf(binding, false);
			if (formula == null && values == null)
				return null;
			OOModels.ExtensionPart cache = CreateNumericData(formula, null, values);
			if (formula != null)
				return new OOModels.ExtensionContainer { Content = new OOModels.ExtensionContent { Identifier = formula, ExtensionPart = cache } };
			return new OOModels.ExtensionContainer { Extension = cache };
		}
		#endregion

		#region Settings the views read
		/// <summary>Lines drawn as smooth curves (c:smooth of line and scatter series).</summary>
		public bool Smooth { get; set; }

		/// <summary>Whether the series reads the given data from cells.</summary>
		public bool x(ChartDataKind kind)
		{
			switch (kind)
			{
				case ChartDataKind.Name:
					return NameReference.HasValue;
				case ChartDataKind.XValues:
					return XValueReferences != null && XValueReferences.Count > 0;
				case ChartDataKind.BubbleSizes:
					return BubbleSizeReferences != null && BubbleSizeReferences.Count > 0;
				default:
					return ValueReferences != null && ValueReferences.Count > 0;
			}
		}

		/// <summary>Whether a row or column of the value cells is hidden.</summary>
		public bool HasHiddenCells()
		{
			if (ValueReferences == null)
				return false;
			foreach (CellReference reference in ValueReferences)
			{
				DrawingContext sheet = Worksheet?.GetSheetDrawingContext(reference) ?? Worksheet;
				if (sheet == null)
					continue;
				for (int row = reference.Row; row <= reference.LastRow; row++)
				{
					if (sheet.IsRowHidden(row, true))
						return true;
				}
				for (int column = reference.Column; column <= reference.LastColumn; column++)
				{
					if (sheet.IsRowHidden(column, false))
						return true;
				}
			}
			return false;
		}

		/// <summary>The category labels of the first count points, through the format when one is given.</summary>
		public List<string> GetFormattedValues(int count, string format)
		{
			var result = new List<string>();
			for (int index = 0; index < count; index++)
			{
				object value = XValues != null && index < XValues.Length ? XValues[index] : null;
				if (value != null && !string.IsNullOrEmpty(format) && ChartTypeHelper.TryConvertToNumber(value, out double? number) && number.HasValue && GetNumberFormatCulture() != null)
					result.Add(new NumberFormatFactory().CreateFormatter(format, GetNumberFormatCulture(), false).FormatText(number.Value));
				else
					result.Add(GetCategoryText(index));
			}
			return result;
		}

		/// <summary>The text of a "value from cells" label: the cell of the label range at the point (none kept: empty).</summary>
		public string GetDataLabelText(int pointIndex)
		{
			return "";
		}

		/// <summary>The level colours of a hierarchical chart: Accent1..Accent6 in turn, one a top-level node.</summary>
		public List<SolidColorFormat> GetColorPalette()
		{
			var palette = new List<SolidColorFormat>();
			int count = HierarchyDataModel?.Nodes?.Count ?? 0;
			for (int index = 0; index < count; index++)
				palette.Add(new SolidColorFormat(Chart, null) { ObjectThemeColor = (ThemeColor)Enum.Parse(typeof(ThemeColor), "Accent" + (index % 6 + 1).ToString(CultureInfo.InvariantCulture)) });
			return palette;
		}

		/// <summary>
		/// Places the points of a pie of pie / bar of pie on the second plot by the group's split:
		/// the last SplitValue points, the values under SplitValue, or the shares under SplitValue
		/// percent (a custom split keeps the points' own choice).
		/// </summary>
		public void ApplySplit()
		{
			ChartGroup group = SplitSettings;
			if (group == null || Values == null || group.SplitType == ChartSplitType.SplitByCustomSplit)
				return;
			for (int index = 0; index < Values.Length; index++)
			{
				double value = Values[index] ?? 0;
				bool secondary;
				switch (group.SplitType)
				{
					case ChartSplitType.SplitByPosition:
						secondary = index >= Values.Length - group.SplitValue;
						break;
					case ChartSplitType.SplitByValue:
						secondary = value < group.SplitValue;
						break;
					default:
						secondary = GetPercentOfTotal(index) * 100 < group.SplitValue;
						break;
				}
				DataPointFormat point = DataPoints.FindPoint(index);
				if (point != null)
					point.SetSecondaryPlot(secondary);
				else if (secondary)
					DataPoints.GetOrCreatePoint(index)?.SetSecondaryPlot(true);
			}
		}

		/// <summary>Drops what the series holds beyond its data: its format, points and labels.</summary>
		public void ApplyDefaultValues()
		{
			ResetFormat();
			dataPoints = null;
			dataLabels = null;
			HasDataLabels = false;
		}

		/// <summary>
		/// Histogram bins from the values: with automatic bins the width follows Scott's rule
		/// (3.5 standard deviations over the cube root of the count); the count follows the width
		/// over the data's range, and a given count gives the width.
		/// </summary>
		public void RecalculateBins()
		{
			double[] data = Values?.Where(value => value.HasValue).Select(value => value.Value).ToArray() ?? new double[0];
			if (data.Length == 0 || Bins == BinsType.BinsTypeCategorical)
				return;
			double low = IsLowerBoundAutoValue || LowerBound == 0 ? data.Min() : LowerBound;
			double high = IsUpperBoundAutoValue || UpperBound == 0 ? data.Max() : UpperBound;
			if (IsLowerBoundAutoValue)
				LowerBound = low;
			if (IsUpperBoundAutoValue)
				UpperBound = high;
			double range = high - low;
			if (Bins == BinsType.BinsTypeBinCount && BinCount > 0)
			{
				BinSize = range > 0 ? range / BinCount : 1;
				return;
			}
			if (Bins != BinsType.BinsTypeBinSize || BinSize <= 0)
			{
				double mean = data.Average();
				double deviation = Math.Sqrt(data.Sum(value => (value - mean) * (value - mean)) / data.Length);
				BinSize = deviation > 0 ? 3.5 * deviation / Math.Pow(data.Length, 1.0 / 3) : 1;
			}
			BinCount = range > 0 ? Math.Max(1, (long)Math.Ceiling(range / BinSize)) : 1;
		}

		public string GetLineColorText(bool forSvg, bool isRgbaProcessed, bool handleNoColorAsEmpty)
		{
			return ChartTypeHelper.ToCssColor(Format.Line.Color, forSvg, isRgbaProcessed, handleNoColorAsEmpty);
		}

		public string GetMarkerFillColorText(bool forSvg, bool isRgbaProcessed, bool handleNoColorAsEmpty)
		{
			return ChartTypeHelper.ToCssColor(MarkerFormat.Fill.Color, forSvg, isRgbaProcessed, handleNoColorAsEmpty);
		}

		private static readonly MarkerStyle[] AutomaticMarkers = { MarkerStyle.Diamond, MarkerStyle.Square, MarkerStyle.Triangle, MarkerStyle.X, MarkerStyle.Star, MarkerStyle.Circle, MarkerStyle.Plus, MarkerStyle.Dash, MarkerStyle.Dot };

		/// <summary>The marker drawn: none for a type without markers, the series' own, or the next in the automatic order.</summary>
		public MarkerStyle ResolveMarkerStyle()
		{
			if (!ChartTypeHelper.HasMarkers(ChartType))
				return MarkerStyle.None;
			if (MarkerSymbol != MarkerStyle.Automatic)
				return MarkerSymbol;
			int index = ExplicitIndex >= 0 ? ExplicitIndex : Math.Max(SeriesIndex, 0);
			return AutomaticMarkers[index % AutomaticMarkers.Length];
		}

		/// <summary>No point has a format of its own.</summary>
		public bool AreAllPointsDefault()
		{
			return dataPoints == null || dataPoints.Points.Values.All(point => !point.HasFormat);
		}

		/// <summary>The key the views group series by: chart type and axis group.</summary>
		public string GetChartTypeCode()
		{
			return ChartType.ToString() + (AxisGroup == AxisGroup.Secondary ? "2" : "");
		}
		#endregion
	}

	/// <summary>The data a series reads from cells.</summary>
	internal enum ChartDataKind
	{
		Name,
		Values,
		XValues,
		BubbleSizes,
	}
}
