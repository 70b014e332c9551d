using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Drawing
{
	/// <summary>
	/// One series of a chart, as the chart object model holds it: its type and axis group, the
	/// name, value, category and bubble-size references with the values read from them, its
	/// formats, labels, points, trendlines and error bars. Written from its callers
	/// (ChartSeriesCollection, ChartGroup, ChartObject, the Series wrapper in ChartTitleBase.cs).
	/// </summary>
	internal partial class ChartSeries : ChartFormatHolder<SeriesProperty>
	{
		private readonly ChartSeriesCollection collection;
		private ChartType chartType;
		private BarShape? barShape;
		private ShapeFormat markerFormat;
		private SeriesDataLabels dataLabels;
		private DataPointCollection dataPoints;
		private TrendlineCollection trendlines;
		private ErrorBarModel xErrorBars;
		private ErrorBarModel yErrorBars;

		/// <summary>
		/// A series of the collection; chartType and axisGroup null take the chart's own (a new
		/// series added through the collection), index -1 means no index read from the file.
		/// </summary>
		public ChartSeries(ChartSeriesCollection collection, ChartType? chartType, AxisGroup? axisGroup, int index) : base(null)
		{
			this.collection = collection;
			this.chartType = chartType ?? (collection.Extension != null ? collection.Extension.ChartKind : ChartType.ColumnClustered);
			DisplayChartType = this.chartType;
			AxisGroup = axisGroup ?? AxisGroup.Primary;
			InitialIndex = index;
			ExplicitIndex = index;
			PlotOrder = index;
		}

		#region Owners
		/// <summary>The collection that holds the series (the Series wrapper's SeriesCollection).</summary>
		public ChartSeriesCollection ChartGroup => collection;

		public ChartObject Chart => collection.Extension;

		/// <summary>The sheet the chart stands on: references without a sheet name point there.</summary>
		public DrawingContext Worksheet => Chart != null && Chart.Owner != null ? Chart.Owner.OwnerSheet : null;
		#endregion

		#region Type and group
		public ChartType ChartType
		{
			get => chartType;
			set
			{
				chartType = value;
				DisplayChartType = value;
			}
		}

		/// <summary>
		/// Called when the chart's type changes: the series takes the given type (null: the
		/// chart's) and, when one is given, the axis group (the volume stock charts set both).
		/// </summary>
		public void ResetChartType(ChartType? type, AxisGroup? axisGroup)
		{
			ChartType = type ?? (Chart != null ? Chart.ChartKind : chartType);
			if (axisGroup.HasValue)
				AxisGroup = axisGroup.Value;
		}

		/// <summary>The type the series was loaded or last drawn with.</summary>
		public ChartType DisplayChartType { get; set; }

		public AxisGroup AxisGroup { get; set; }

		/// <summary>The series' own bar shape, else the chart's (Bar3DShape).</summary>
		public BarShape BarShape
		{
			get => barShape ?? (Chart != null ? Chart.Bar3DShape : BarShape.Box);
			set => barShape = value;
		}

		/// <summary>Drops the series' own bar shape: the chart's is set for all its series.</summary>
		public void ResetBarShape()
		{
			barShape = null;
		}

		/// <summary>The index written as c:idx (-1: none read, the position is used).</summary>
		public int ExplicitIndex { get; set; }

		/// <summary>The index the series was created with (-1 for a series added by code).</summary>
		public int InitialIndex { get; set; }

		/// <summary>The series' place in the drawing order (c:order).</summary>
		public int PlotOrder { get; set; }

		public uint GroupIndex { get; set; }

		public void SetPlotOrderIndex(int plotOrder)
		{
			PlotOrder = plotOrder;
		}

		/// <summary>The series' position in the chart's series list.</summary>
		public int SeriesIndex => collection.SeriesItems.IndexOf(this);

		/// <summary>A series with a plot order behind the removed one moves up by one.</summary>
		public void ShiftPlotOrder(int removedPlotOrder)
		{
			if (PlotOrder > removedPlotOrder)
				PlotOrder--;
		}

		public override void Delete()
		{
			base.Delete();
			collection.RemoveSeries(this);
		}
		#endregion

		#region Data
		public string SeriesName { get; set; }

		public double?[] Values { get; set; }

		public object[] XValues { get; set; }

		public double?[] BubbleSizes { get; set; }

		/// <summary>The cell holding the series name, when the name is a reference.</summary>
		public CellReference? NameReference { get; set; }

		public List<CellReference> ValueReferences { get; set; }

		public List<CellReference> XValueReferences { get; set; }

		public List<CellReference> BubbleSizeReferences { get; set; }

		/// <summary>Values of hidden rows and columns are left out of the plot.</summary>
		public bool PlotVisibleOnly { get; set; }

		public int ValueLength => Values != null ? Values.Length : 0;

		/// <summary>The series' points: one a value.</summary>
		public int PointCount => ValueLength;

		public CellReference? GetNameCell() => NameReference;

		public List<CellReference> GetValueRanges() => ValueReferences;

		public List<CellReference> GetXValueRanges() => XValueReferences;

		/// <summary>
		/// The point's share of the series total (a fraction, shown as a percentage by the
		/// label's "0%" format); the total is taken over the absolute values, as a pie draws them.
		/// </summary>
		public double GetPercentOfTotal(int index)
		{
			if (Values == null || index < 0 || index >= Values.Length || !Values[index].HasValue)
				return 0;
			double total = Values.Where(value => value.HasValue).Sum(value => Math.Abs(value.Value));
			return total == 0 ? 0 : Math.Abs(Values[index].Value) / total;
		}

		/// <summary>No X values, or none but empty ones.</summary>
		public bool HasEmptyXValues()
		{
			return XValues == null || XValues.Length == 0 || XValues.All(value => value == null);
		}

		/// <summary>A formula as the user gives it, without its leading '='.</summary>
		public string StripFormulaPrefix(string formula)
		{
			if (!string.IsNullOrEmpty(formula) && formula[0] == '=')
				return formula.Substring(1);
			return formula;
		}

		/// <summary>Whether any of the references overlaps one of the changed ranges.</summary>
		public bool IntersectsRanges(List<CellReference> references, List<CellRange4> ranges)
		{
			if (references == null || ranges == null)
				return false;
			foreach (CellReference reference in references)
			{
				CellRange4 area = new CellRange4(reference.Row, reference.Column, reference.LastRow - reference.Row + 1, reference.LastColumn - reference.Column + 1);
				foreach (CellRange4 range in ranges)
				{
					if (area.Intersects(range))
						return true;
				}
			}
			return false;
		}
		#endregion

		#region Formats and parts
		public ShapeFormat ChartFormat => Format;

		public ShapeFormat MarkerFormat => markerFormat ?? (markerFormat = new ShapeFormat(Chart));

		/// <summary>Drops the series' formats; they are made again, empty, on next use.</summary>
		public void ResetFormat()
		{
			format = null;
			markerFormat = null;
		}

		public SeriesDataLabels DataLabels => dataLabels ?? (dataLabels = new SeriesDataLabels(this));

		public bool HasDataLabels { get; set; }

		public DataPointCollection DataPoints => dataPoints ?? (dataPoints = new DataPointCollection(this));

		public TrendlineCollection Trendlines => trendlines ?? (trendlines = new TrendlineCollection(this));

		public ErrorBarModel XErrorBars => xErrorBars ?? (xErrorBars = new ErrorBarModel(this, ErrorBarDirection.X));

		public ErrorBarModel YErrorBars => yErrorBars ?? (yErrorBars = new ErrorBarModel(this, ErrorBarDirection.Y));

		public bool HasXErrorBars => xErrorBars != null;

		public bool HasYErrorBars => yErrorBars != null;

		/// <summary>Turning error bars on gives the series Y error bars; off drops both.</summary>
		public bool HasErrorBars
		{
			get => HasXErrorBars || HasYErrorBars;
			set
			{
				if (!value)
				{
					xErrorBars = null;
					yErrorBars = null;
				}
				else if (!HasErrorBars)
				{
					yErrorBars = new ErrorBarModel(this, ErrorBarDirection.Y);
				}
			}
		}

		public int Explosion { get; set; }

		public bool Has3DEffect { get; set; }

		public bool InvertIfNegative { get; set; }

		public int MarkerSize { get; set; }

		public MarkerStyle MarkerSymbol { get; set; }

		public DrawingPictureType PictureType { get; set; }

		public double PictureUnit { get; set; }

		public bool VaryColors { get; set; }

		public bool LegendVisible { get; set; }
		#endregion

		#region Box and whisker, waterfall, sunburst/treemap
		public bool ShowConnectorLines { get; set; }

		public bool ShowSubtotalPoints { get; set; }

		public bool HasTotalMarkers { get; set; }

		public bool ShowFirstTotal { get; set; }

		public bool IsOutlierInclusive { get; set; }

		public ParentDataLabelOptions ParentLabelOptions { get; set; }
		#endregion

		#region Histogram bins
		public BinsType Bins { get; set; }

		public long BinCount { get; set; }

		public double BinSize { get; set; }

		public double UpperBound { get; set; }

		public double LowerBound { get; set; }

		public bool IsUpperBoundAutoValue { get; set; }

		public bool IsLowerBoundAutoValue { get; set; }
		#endregion

		#region Ranges and categories
		/// <summary>The type the series groups and draws with (as loaded or last drawn).</summary>
		public ChartType EffectiveChartType => DisplayChartType;

		/// <summary>
		/// The chart group (the chart's settings per chart kind and axis) that draws this series:
		/// gap width, doughnut hole, bubble scale, split of a pie of pie, automatic fill.
		/// </summary>
		public ChartGroup SplitSettings
		{
			get
			{
				if (Chart == null)
					return null;
				ChartGroupKind kind = ChartTypeHelper.GetChartGroup(EffectiveChartType);
				if (kind == ChartGroupKind.UnKnown)
					return null;
				return Chart.GetGroup(kind).GetOrAddGroup(AxisGroup);
			}
		}

		/// <summary>The workbook's number formats and culture, as the series' labels format with them.</summary>
		public InvariantFormats GetNumberFormatCulture()
		{
			return Worksheet?.Workbook?.Culture;
		}

		/// <summary>
		/// A point's value as a label shows it: through the number format when one is given
		/// ("General" or none: the plain number), empty for a missing value.
		/// </summary>
		public string GetFormattedValue(int index, string format)
		{
			if (Values == null || index < 0 || index >= Values.Length || !Values[index].HasValue)
				return "";
			double value = Values[index].Value;
			if (string.IsNullOrEmpty(format) || format == "General" || GetNumberFormatCulture() == null)
				return value.ToString(System.Globalization.CultureInfo.CurrentCulture);
			return new NumberFormatFactory().CreateFormatter(format, GetNumberFormatCulture(), false).FormatText(value);
		}

		/// <summary>
		/// A point's category as a label shows it: its category cell (the innermost level of
		/// multi-level categories), else its number from 1.
		/// </summary>
		public string GetCategoryText(int index)
		{
			int levels = GetCategoryCount();
			int position = index * levels + levels - 1;
			if (XValues == null || index < 0 || position >= XValues.Length || XValues[position] == null)
				return (index + 1).ToString(System.Globalization.CultureInfo.CurrentCulture);
			return Convert.ToString(XValues[position], System.Globalization.CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The sheet cell that holds the index-th value of the references, counted through them in
		/// order, row by row within each.
		/// </summary>
		public bool FindCellByIndex(List<CellReference> references, int index, out DrawingContext sheet, out int row, out int column)
		{
			sheet = null;
			row = column = -1;
			if (references == null || index < 0)
				return false;
			foreach (CellReference reference in references)
			{
				int count = reference.RowCount * reference.ColumnCount;
				if (index < count)
				{
					sheet = Worksheet?.GetSheetDrawingContext(reference) ?? Worksheet;
					row = reference.Row + index / reference.ColumnCount;
					column = reference.Column + index % reference.ColumnCount;
					return true;
				}
				index -= count;
			}
			return false;
		}

		/// <summary>A series the user filtered out of the chart (its values are not drawn).</summary>
		public bool HasHiddenValues { get; set; }

		/// <summary>Whether the categories are numbers only (a category chart then spaces them by value).</summary>
		public bool HasNumericCategories { get; set; }

		/// <summary>
		/// Smallest and largest value; an empty series gives Minimum = double.MaxValue and
		/// Maximum = double.MinValue, so it takes no part in an axis range.
		/// </summary>
		public AxisScaleRange ValueRange => RangeOf(Values);

		/// <summary>The same over the numeric X values (scatter and bubble series).</summary>
		public AxisScaleRange XValueRange => RangeOf(XValues?.Select(value => ChartTypeHelper.TryConvertToNumber(value, out double? number) ? number : null));

		private static AxisScaleRange RangeOf(IEnumerable<double?> values)
		{
			var range = new AxisScaleRange { Minimum = double.MaxValue, Maximum = double.MinValue };
			if (values == null)
				return range;
			foreach (double? value in values)
			{
				if (!value.HasValue)
					continue;
				range.Minimum = Math.Min(range.Minimum, value.Value);
				range.Maximum = Math.Max(range.Maximum, value.Value);
			}
			return range;
		}

		/// <summary>
		/// Levels of the categories: the category cells per point (a two-column category range
		/// beside one value column gives two).
		/// </summary>
		public int GetCategoryCount()
		{
			if (XValues == null || Values == null || Values.Length == 0)
				return 1;
			return Math.Max(1, XValues.Length / Values.Length);
		}

		public bool IsMultiLevelXValues => GetCategoryCount() > 1;

		private CategoryTreeBuilder hierarchy;

		/// <summary>The category tree of a treemap or sunburst series (null for other types).</summary>
		public CategoryTreeBuilder HierarchyDataModel
		{
			get
			{
				if (ChartType != ChartType.Treemap && ChartType != ChartType.Sunburst)
					return null;
				return hierarchy ?? (hierarchy = new CategoryTreeBuilder(this));
			}
		}
		#endregion

		#region Formulas
		// The sheet watches each of the series' formulas; a change in the cells reads them again.
		private ITableBinding nameBinding;
		private ITableBinding valuesBinding;
		private ITableBinding xValuesBinding;
		private ITableBinding bubbleSizesBinding;

		/// <summary>
		/// Drops the old watch and watches the new formula, raising changed when its cells change
		/// and updated when its reference moves or resizes.
		/// </summary>
		public ITableBinding ReplaceFormulaReference(ITableBinding binding, string formula, EventHandler changed, EventHandler updated)
		{
			DrawingContext sheet = Worksheet;
			if (binding != null)
			{
				binding.Changed -= changed;
				binding.Resized -= updated;
				binding.Reset -= updated;
				if (sheet != null)
					sheet.RemoveWatch(binding);
			}
			if (sheet == null || string.IsNullOrEmpty(formula))
				return null;
			ITableBinding result = sheet.CreateWatch(formula, 0, 0, false, false);
			result.Changed += changed;
			result.Resized += updated;
			result.Reset += updated;
			return result;
		}

		public string GetFormulaText(object spec, bool r1c1, bool flag)
		{
			if (spec == null || Worksheet == null)
				return null;
			return Worksheet.GetFormulaText(spec, 0, 0, r1c1, flag);
		}

		private string FormulaOf(ITableBinding binding, bool r1c1)
		{
			return binding != null ? GetFormulaText(binding.Spec, r1c1, false) : null;
		}

		private static FormulaToken2 RootOf(ITableBinding binding)
		{
			return (binding?.Spec as FormulaBody)?.Parsed?.Root;
		}

		/// <summary>The cells of the references, row by row, as the sheet holds them.</summary>
		private List<object> ReadCells(List<CellReference> references)
		{
			var cells = new List<object>();
			if (Worksheet == null || references == null)
				return cells;
			foreach (object[,] grid in ChartTypeHelper.ReadValueGrids(Worksheet, references, false))
			{
				if (grid == null)
					continue;
				for (int row = grid.GetLowerBound(0); row <= grid.GetUpperBound(0); row++)
					for (int column = grid.GetLowerBound(1); column <= grid.GetUpperBound(1); column++)
						cells.Add(grid[row, column]);
			}
			return cells;
		}

		private static double?[] ToNumbers(IEnumerable<object> cells)
		{
			return cells.Select(cell => ChartTypeHelper.TryConvertToNumber(cell, out double? number) ? number : null).ToArray();
		}

		/// <summary>
		/// The references of a formula, or, for a literal array, its values (a name that stands
		/// for a range is evaluated to the range).
		/// </summary>
		private List<CellReference> ReadOperand(FormulaToken2 token, out object[] literal)
		{
			literal = null;
			if (token is ArrayToken array)
			{
				CellMatrix matrix = array.Values;
				literal = new object[matrix.GetDimension(1)];
				for (int index = 0; index < literal.Length; index++)
					literal[index] = matrix[0, index].ToObject(null);
				return null;
			}
			if (token is TextToken text)
			{
				literal = new object[] { text.Text };
				return null;
			}
			if (token is NumberToken number)
			{
				literal = new object[] { number.Value };
				return null;
			}
			if (token is NameToken name && Worksheet != null)
				return Worksheet.Evaluate(name.Name, true) as List<CellReference>;
			List<CellReference> references = ChartTypeHelper.FlattenReferences(token, false);
			return references != null && references.Count > 0 ? references : null;
		}

		/// <summary>
		/// Sets the series name from a formula: a reference names the cell(s) that hold it, a
		/// text literal is the name itself. notify is not used for the name.
		/// </summary>
		public void SetNameFormula(string formula, bool notify)
		{
			formula = StripFormulaPrefix(formula);
			nameBinding = ReplaceFormulaReference(nameBinding, formula, OnNameChanged, OnNameChanged);
			if (nameBinding == null)
			{
				NameReference = null;
				return;
			}
			ReadName();
		}

		private void OnNameChanged(object sender, EventArgs e) => ReadName();

		private void ReadName()
		{
			List<CellReference> references = ReadOperand(RootOf(nameBinding), out object[] literal);
			NameReference = references != null ? references[0] : (CellReference?)null;
			object[] cells = references != null ? ReadCells(references).ToArray() : literal;
			if (cells != null)
				SeriesName = string.Join(" ", cells.Where(cell => cell != null).Select(cell => Convert.ToString(cell, System.Globalization.CultureInfo.CurrentCulture)));
		}

		public void SetValuesFormula(string formula, bool notify)
		{
			formula = StripFormulaPrefix(formula);
			valuesBinding = ReplaceFormulaReference(valuesBinding, formula, OnValuesChanged, OnValuesChanged);
			if (valuesBinding == null)
			{
				ValueReferences = null;
				Values = null;
				return;
			}
			ReadValues();
		}

		private void OnValuesChanged(object sender, EventArgs e) => ReadValues();

		private void ReadValues()
		{
			List<CellReference> references = ReadOperand(RootOf(valuesBinding), out object[] literal);
			hierarchy = null;
			ValueReferences = references;
			Values = ToNumbers(references != null ? ReadCells(references) : (IEnumerable<object>)literal ?? new object[0]);
		}

		/// <summary>
		/// Sets the categories (X values). With notify, the other category series of the same
		/// axis group take the same categories, as a category chart shares one axis.
		/// </summary>
		public void SetXValuesFormula(string formula, bool notify)
		{
			formula = StripFormulaPrefix(formula);
			xValuesBinding = ReplaceFormulaReference(xValuesBinding, formula, OnXValuesChanged, OnXValuesChanged);
			if (xValuesBinding == null)
			{
				XValueReferences = null;
				XValues = null;
			}
			else
			{
				ReadXValues();
			}
			if (notify && collection != null && ChartTypeHelper.GetChartTypeKind(ChartType) == 1)
				collection.UpdateSiblingSeriesRange(this, formula);
		}

		private void OnXValuesChanged(object sender, EventArgs e) => ReadXValues();

		private void ReadXValues()
		{
			List<CellReference> references = ReadOperand(RootOf(xValuesBinding), out object[] literal);
			hierarchy = null;
			XValueReferences = references;
			XValues = references != null ? ReadCells(references).ToArray() : literal;
		}

		/// <summary>Cached categories, as a category chart's shared axis hands them on.</summary>
		public void SetXValues(object[] values)
		{
			XValues = values;
		}

		/// <summary>Values computed by the chart itself (a hierarchy's sums), without a reference.</summary>
		public void SetValuesAndRange(double?[] values)
		{
			Values = values;
		}

		public void SetBubbleSizesFormula(string formula, bool notify)
		{
			formula = StripFormulaPrefix(formula);
			bubbleSizesBinding = ReplaceFormulaReference(bubbleSizesBinding, formula, OnBubbleSizesChanged, OnBubbleSizesChanged);
			if (bubbleSizesBinding == null)
			{
				BubbleSizeReferences = null;
				BubbleSizes = null;
				return;
			}
			ReadBubbleSizes();
		}

		private void OnBubbleSizesChanged(object sender, EventArgs e) => ReadBubbleSizes();

		private void ReadBubbleSizes()
		{
			List<CellReference> references = ReadOperand(RootOf(bubbleSizesBinding), out object[] literal);
			BubbleSizeReferences = references;
			BubbleSizes = ToNumbers(references != null ? ReadCells(references) : (IEnumerable<object>)literal ?? new object[0]);
		}

		/// <summary>Reads again the parts whose cells lie in the changed ranges.</summary>
		public void RefreshRanges(List<CellRange4> ranges)
		{
			if (NameReference.HasValue && IntersectsRanges(new List<CellReference> { NameReference.Value }, ranges))
				ReadName();
			if (IntersectsRanges(ValueReferences, ranges))
				ReadValues();
			if (IntersectsRanges(XValueReferences, ranges))
				ReadXValues();
			if (IntersectsRanges(BubbleSizeReferences, ranges))
				ReadBubbleSizes();
			xErrorBars?.RefreshValues(ranges);
			yErrorBars?.RefreshValues(ranges);
		}

		/// <summary>The series formula: =SERIES(name, categories, values, plot order[, bubble sizes]).</summary>
		public string FormulaA1
		{
			get => GetSeriesFormula(false);
			set => SetSeriesFormula(value);
		}

		public string FormulaR1C1
		{
			get => GetSeriesFormula(true);
			set => SetSeriesFormula(value);
		}

		private string GetSeriesFormula(bool r1c1)
		{
			string name = FormulaOf(nameBinding, r1c1);
			if (name == null && !string.IsNullOrEmpty(SeriesName))
				name = "\"" + SeriesName.Replace("\"", "\"\"") + "\"";
			var parts = new List<string> { name ?? "", FormulaOf(xValuesBinding, r1c1) ?? "", FormulaOf(valuesBinding, r1c1) ?? "", (PlotOrder + 1).ToString(System.Globalization.CultureInfo.InvariantCulture) };
			if (bubbleSizesBinding != null)
				parts.Add(FormulaOf(bubbleSizesBinding, r1c1));
			return "=SERIES(" + string.Join(",", parts) + ")";
		}

		private void SetSeriesFormula(string formula)
		{
			string text = StripFormulaPrefix(formula)?.Trim() ?? "";
			if (!text.StartsWith("SERIES(", StringComparison.OrdinalIgnoreCase) || !text.EndsWith(")"))
				throw new InvalidFormulaException(formula);
			List<string> args = SplitArguments(text.Substring(7, text.Length - 8));
			if (args.Count < 3)
				throw new InvalidFormulaException(formula);
			SetNameFormula(args[0], true);
			SetXValuesFormula(args[1], true);
			SetValuesFormula(args[2], true);
			if (args.Count > 4)
				SetBubbleSizesFormula(args[4], true);
		}

		// Splits at the commas outside parentheses, braces and quotes.
		private static List<string> SplitArguments(string text)
		{
			var args = new List<string>();
			int depth = 0, start = 0;
			bool quoted = false;
			for (int index = 0; index < text.Length; index++)
			{
				char c = text[index];
				if (c == '"' || c == '\'')
					quoted = !quoted;
				else if (quoted)
					continue;
				else if (c == '(' || c == '{')
					depth++;
				else if (c == ')' || c == '}')
					depth--;
				else if (c == ',' && depth == 0)
				{
					args.Add(text.Substring(start, index - start).Trim());
					start = index + 1;
				}
			}
			args.Add(text.Substring(start).Trim());
			return args;
		}

		/// <summary>
		/// Reads a numRef/numLit source (error-bar plus/minus): its formula, and the cached or
		/// literal numbers by point index.
		/// </summary>
		public void ExtractValues(OOModels.ExtensionContainer container, out string formula, out List<double?> values)
		{
			formula = container?.Content?.Identifier;
			OOModels.ExtensionPart data = container?.Content != null ? container.Content.ExtensionPart : container?.Extension;
			values = null;
			if (data == null)
				return;
			int count = (int)(data.Index?.Index ?? 0);
			foreach (OOModels.NamedRef point in data.NamedRefs)
				count = Math.Max(count, (int)point.Code + 1);
			values = new List<double?>(new double?[count]);
			foreach (OOModels.NamedRef point in data.NamedRefs)
			{
				if (double.TryParse(point.Title, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double number))
					values[(int)point.Code] = number;
			}
		}

		/// <summary>The numbers written as a numCache/numLit: one point per value that is set.</summary>
		public OOModels.ExtensionPart CreateNumericData(string formula, List<CellReference> references, double?[] values)
		{
			var data = new OOModels.ExtensionPart { Key = "General" };
			int count = values != null ? values.Length : 0;
			data.Index = count;
			for (int index = 0; index < count; index++)
			{
				if (values[index].HasValue)
					data.NamedRefs.Add(new OOModels.NamedRef { Code = (uint)index, Title = values[index].Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) });
			}
			return data;
		}
		#endregion
	}
}
