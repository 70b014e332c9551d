/*
 * Abstract base for one chart series: it holds the series name text, its shape formatting, error
 * bars, a data-label range and a display index, and it leaves values, categories, data points,
 * markers and trendlines to subclasses through virtual members. Import reads a series element
 * child by child and sends unknown children to ImportNode and extension blocks to ReadExt. Export
 * writes the fixed order idx, tx, spPr, subclass nodes, then extLst. The style methods walk the
 * series, its custom data points, markers, trendlines, error bars and labels against defaults
 * taken from the owning Chart. The formula setters turn parsed expressions into constant arrays or
 * worksheet references. PickUpFrom moves name, formatting and labels out of another series and
 * nulls them there, so each object stays owned by one series.
 */
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Readers;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	/// <summary>
	/// Base for every series kind. Members a kind does not support return null, zero or false, or
	/// do nothing, so callers can query any series the same way without type checks.
	/// </summary>
	internal abstract class Series : IChartFormatOwner
	{
		public abstract DataLabels DataLabels { get; set; }

		private protected abstract DataLabels CreateDataLabels();

		/// <summary>
		/// Members here read _size and _innerArray directly, so only the first _size slots of the
		/// inner array hold live error bars. The list starts empty.
		/// </summary>
		private protected DynamicArray<ErrorBars> _errorBarsList = new DynamicArray<ErrorBars>(0);
		/// <summary>
		/// 値がないときは-1。
		/// </summary>
		private int _idx = -1;
		/// <summary>
		/// Null means the series has no explicit formatting. ApplyChartStyle and ClearInitFormat
		/// replace this reference with a new object rather than editing it in place.
		/// </summary>
		private protected ShapeProperties seriesShapeProperties;
		/// <summary>
		/// Null means the series has no name. When its FilterLevel is -3, Name reports null, Export
		/// skips the tx element, and ExportExt writes the text under filteredSeriesTitle instead.
		/// </summary>
		private SeriesText _text;
		/// <summary>
		/// Read from and written to the extension block that ReadExt and Export handle. Delete,
		/// LoadFormulaBindings and DetachFromCalcEngine manage its formula bindings alongside the
		/// name text.
		/// </summary>
		private Data.StringDataSource _dataLabelsRange;
		internal abstract Data.IAxisDataSource GetCategoryAxisSource(Chart chart, bool createIfNeed = false, bool processData = false, bool includeFilter = true);
		internal abstract void SetCategorySourceData(ChartObject chartObj, Chart chart, ICategoryAxis catAxis, Worksheet worksheet, int row, int column, int row2, int column2);
		/// <summary>
		/// if axisDataSource is null then the default value is returned.
		/// </summary>
		internal abstract Data.IAxisDataSource SetCategorySourceData(ChartObject chartObject, Worksheet worksheet, Data.IAxisDataSource axisDataSource);

		internal abstract void SetSourceData(ChartObject chartObj, Worksheet worksheet, int row, int column, int row2, int column2);
		internal abstract void SetSourceData(ChartObject chartObj, Worksheet worksheet, Reference[] references);

		internal abstract void ClearDataLabels();

		internal abstract bool ResetDataPointCache();

		internal abstract (WorksheetReference sx, WorksheetReference sy, WorksheetReference sb) GetDataRange(ref Direction direction);

		private protected abstract Series CreateInstance();

		private protected virtual DataLabelVisibilities UnsupportDataLabelVisibilities => DataLabelVisibilities.BubbleSize;

		/// <summary>
		/// The color comes from the series' display position among all series of the plot area. For
		/// example, the third displayed series out of five asks the color style for
		/// GetSchemeColor(2, 5).
		/// </summary>
		public SchemeColor GetAutoColor(ChartObject chartObject)
		{
			var plotArea = chartObject.PlotArea;
			return chartObject.ColorStyle.GetSchemeColor(plotArea.GetSeriesDisplayIndex(plotArea.GetChartFromSeries(this, out _), this), plotArea.GetSeriesCount());
		}
		/// <summary>
		/// A point index of -1 means the whole series and falls back to the series-level color. Any
		/// other index colors a single point by its position among dataPointCount points.
		/// </summary>
		internal SchemeColor GetAutoColor(ChartObject chartObject, int dataPointIndex, int dataPointCount)
		{
			if (dataPointIndex == -1)
			{
				return GetAutoColor(chartObject);
			}
			else
			{
				return chartObject.ColorStyle.GetSchemeColor(dataPointIndex, dataPointCount);
			}
		}

		#region IChartFormatOwner

		public IChartFormatOwner Parent => null;

		/// <summary>
		/// Returns a mutable default built by the owning chart. PickUpFrom uses it to check whether
		/// this series' default carries a line at all.
		/// </summary>
		public ShapeProperties GetAutoFormat(Theme theme, ChartObject chartObject)
		{
			var chart = chartObject.PlotArea.GetChartFromSeries(this);
			return chart.GetDefaultDataPointSpPr(chartObject, this, true);
		}


		/// <summary>
		/// Seriesで設定されたSpPrで、テーマで指定されたデフォルトのものと等しいところをクリアする。
		/// </summary>
		internal virtual void ClearInitFormat(Theme theme, ChartObject chartObject, bool clearNoPen, ChartType chartType = ChartType.Unspecified)
		{
			var spPr = seriesShapeProperties;
			// The theme default is fetched lazily and shared between the series and its data
			// points, so it is built at most once and only when some properties exist to compare.
			ShapeProperties autoSpPr = null;
			var chart = chartObject.PlotArea.GetChartFromSeries(this);
			if (spPr != null)
			{
				seriesShapeProperties = ClearInitFormat(chartObject, spPr, autoSpPr ?? (autoSpPr = chart.GetDefaultDataPointSpPr(chartObject, this, mutable: false)), clearNoPen);
			}

			// Custom data points are compared against the same series-level default, not a
			// per-point one. Points without their own shape properties are left as they are.
			int dataPointCount = GetCustomDataPointCount();
			if (dataPointCount > 0)
			{
				if (autoSpPr == null)
				{
					autoSpPr = chart.GetDefaultDataPointSpPr(chartObject, this, mutable: false);
				}
				for (int i = 0; i < dataPointCount; i++)
				{
					var dataPoint = this.GetCustomDataPoint(i);
					spPr = dataPoint.ShapeProperties;
					if (spPr != null)
					{
						dataPoint.ShapeProperties = ClearInitFormat(chartObject, spPr, autoSpPr, clearNoPen);
					}
				}
			}
		}

		/// <summary>
		/// RemoveSimilarData may return null, which the null-conditional access tolerates. With
		/// clearNoPen set, a line whose brush is the shared Brush.Empty instance is dropped
		/// entirely, so the line falls back to the default. The check is by reference, so an equal
		/// but separate empty brush is kept.
		/// </summary>
		private protected ShapeProperties ClearInitFormat(ChartObject chartObject, ShapeProperties spPr, ShapeProperties autoSpPr, bool clearNoPen)
		{
			spPr = spPr.RemoveSimilarData(chartObject, autoSpPr: autoSpPr);
			var pen = spPr?._lineProperties;
			if (pen != null)
			{
				if (clearNoPen && ReferenceEquals(pen.Brush, Brush.Empty))
				{
					spPr._lineProperties = null;
				}
			}
			return spPr;
		}

		#endregion

		/// <summary>
		/// Returns WorksheetReference.Empty when the series has no name text.
		/// </summary>
		private protected WorksheetReference SeriesNameRef
		{
			get => _text != null ? _text.Reference : WorksheetReference.Empty;
		}

		/// <summary>
		/// The base kind refuses error bars, so ErrorBar does nothing for it. Subclasses that
		/// accept one return an index of -1 to append it, or an existing index to replace the bar
		/// there.
		/// </summary>
		internal virtual bool AllowAddErrorBar(ErrorBarDirection direction, out int errorbarIndex)
		{
			errorbarIndex = -1;
			return false;
		}

		private protected virtual bool IgnoreErrorBarDirection => false;

		internal virtual bool PreferXValuesAsNumeric => false;

		/// <summary>
		/// Linear search over the live entries. It returns the index of the first bar with the
		/// given direction, or -1 when none matches or the list is empty.
		/// </summary>
		internal int FindErrorbar(ErrorBarDirection direction)
		{
			var array = this.ErrorBarsList;
			for (int size = array._size, i = 0; i < size; i++)
			{
				ref readonly var errorBar = ref array._innerArray[i];
				if (errorBar.ErrorDirection == direction)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// An index at or past the live count is ignored, so the call does nothing on an empty
		/// list.
		/// </summary>
		internal void ChangeErrorbarDirection(ErrorBarDirection direction, int index = 0)
		{
			if (index < _errorBarsList._size)
			{
				_errorBarsList._innerArray[index].ErrorDirection = direction;
			}
		}

		/// <summary>
		/// A negative index applies the type and value to every error bar. A non-negative index
		/// must point at a live entry, because it writes the inner array directly.
		/// </summary>
		internal void ChangeErrorBarsType(ErrorBarType type, double errorValue, int index)
		{
			var arry = this.ErrorBarsList;
			if (index >= 0)
			{
				arry._innerArray[index].ErrorBarType = type;
				arry._innerArray[index].ErrorValue = errorValue;
			}
			else
			{
				for (int size = arry._size, i = 0; i < size; i++)
				{
					ref var errorBar = ref arry._innerArray[i];
					errorBar.ErrorBarType = type;
					errorBar.ErrorValue = errorValue;
				}
			}
		}

		/// <summary>
		/// The new bar takes its line formatting from the chart style's ErrorBar element under the
		/// workbook theme before it is stored.
		/// </summary>
		internal void ErrorBar(ErrorBarDirection direction, ErrorBarInclude include, ErrorBarType type, double amount, double negativeAmount, ChartObject chartObject)
		{
			if (AllowAddErrorBar(direction, out var index))
			{
				var errorBars = new ErrorBars(direction, include, type, amount, negativeAmount);

				var style = chartObject.Style;
				var workbook = chartObject.Worksheet.Workbook;
				errorBars.ShapeProperties = style.GetChartElementSpPr(ChartElement.ErrorBar, workbook.Theme, true);
				if (index == -1)
				{
					_errorBarsList.Add(errorBars); // addItem
				}
				else
				{
					// Deleting and then inserting at the same index replaces the bar in place, so
					// bars in other directions keep their positions.
					DeleteErrorBar(index);
					_errorBarsList.Insert(index, errorBars); // insItem
				}


			}
		}

		/// <summary>
		/// A negative index clears every error bar; a non-negative one removes just that entry.
		/// </summary>
		internal void DeleteErrorBar(int index)
		{
			if (index >= 0)
			{
				_errorBarsList.RemoveAt(index); //delItem
			}
			else
			{
				_errorBarsList.Clear();
			}
		}

		/// <summary>
		/// Releases the name and label-range bindings; subclasses extend this for their own data
		/// sources.
		/// </summary>
		internal virtual void Delete(Chart owner)
		{
			_text?.Delete();
			_dataLabelsRange?.DeleteInternal(false);
		}

		/// <summary>
		/// With keepCustomSettings set, the label's current shape properties and text document
		/// serve as the base for the style lookup; otherwise the style alone decides. Padding goes
		/// onto the style text document before it replaces the label's own, and it only fills
		/// insets the document leaves unset.
		/// </summary>
		private protected virtual void InitDataLabels(DataLabels dataLabels, ChartObject chartObject, bool isCallout, bool keepCustomSettings = false)
		{
			var chart = chartObject.PlotArea.GetChartFromSeries(this);
			var ownerElement = isCallout ? ChartElement.DataLabelCallout : ChartElement.DataLabel;
			dataLabels.ShapeProperties = chartObject.GetChartElementSpPr(ownerElement, chart, keepCustomSettings ? dataLabels.ShapeProperties : null);
			dataLabels.ShapeProperties.Immune();

			var styleTextDoc = chartObject.GetChartElementTextDocument(ownerElement, chartObject.Worksheet.Workbook, keepCustomSettings ? dataLabels.TextDocument : null);

			dataLabels.ApplyDataLabels(chartObject, DataLabelVisibilities.None);
			ApplyDefaultPadding(styleTextDoc.BodyProperties);

			dataLabels.TextDocument = styleTextDoc;
		}


		/// <summary>
		/// Only unset insets are filled, so an inset a document sets explicitly, including zero,
		/// survives.
		/// </summary>
		internal static void ApplyDefaultPadding(GrapeCity.Drawing.TextBodyProperties textBodyProperties)
		{
			// 左右4pt、上下2ptのpaddingを使用します
			if (textBodyProperties.IsLeftInsetUnset) textBodyProperties.InsetLeft = 4;
			if (textBodyProperties.IsRightInsetUnset) textBodyProperties.InsetRight = 4;
			if (textBodyProperties.IsTopInsetUnset) textBodyProperties.InsetTop = 2;
			if (textBodyProperties.IsBottomInsetUnset) textBodyProperties.InsetBottom = 2;
		}

		/// <summary>
		/// Tries three sources in order: live labels not marked Deleted are returned as they are;
		/// otherwise the chart-level labels are deep-cloned and initialized while keeping their
		/// custom settings; otherwise the subclass factory is used, which may return null, and its
		/// result is initialized from the style only.
		/// </summary>
		internal DataLabels GetOrCreateDataLabels(Chart chart, ChartObject chartObject, bool isCallout = false)
		{
			DataLabels dataLabels = this.DataLabels;
			if (dataLabels == null || dataLabels.Deleted)
			{
				if (chart != null)
				{
					this.DataLabels = dataLabels = (DataLabels)chart.DataLabels?.Clone(true, true);
					if (dataLabels != null)
					{
						this.InitDataLabels(dataLabels, chartObject, isCallout, keepCustomSettings: true);
						return dataLabels;
					}
				}
				dataLabels = CreateDataLabels();
				if (dataLabels != null)
				{
					this.InitDataLabels(dataLabels: dataLabels, chartObject: chartObject, isCallout: isCallout);
				}
				return dataLabels;
			}
			else
			{
				return dataLabels;
			}
		}

		/// <summary>
		/// Missing or deleted labels are replaced by new ones showing the requested parts, Value by
		/// default. Existing labels that show nothing just get their value turned on. Labels that
		/// already show something are returned unchanged.
		/// </summary>
		internal DataLabels ShowDataLabels(ChartObject chartObject, Workbook workbook, DataLabelVisibilities dataLabelVisibilities = DataLabelVisibilities.Value, ChartStyle oldStyle = null)
		{
			var dataLabels = this.DataLabels;
			if (dataLabels == null || dataLabels.Deleted)
			{
				this.DataLabels = dataLabels = this.CreateDataLabels(chartObject, workbook);

				dataLabels.ApplyDataLabels(chartObject, dataLabelVisibilities, null, oldStyle);
			}
			else if (dataLabels.Visibility == DataLabelVisibilities.None)
			{
				dataLabels.ShowValue = true;
			}
			return dataLabels;
		}

		private protected virtual DataLabels CreateDataLabels(ChartObject chartObject, Workbook workbook)
		{
			var dataLabels = new DataLabels();
			dataLabels.Initialize(chartObject, workbook, true);
			return dataLabels;
		}

		internal DynamicArray<ErrorBars> ErrorBarsList { get => this._errorBarsList; set => _errorBarsList = value; }

		internal Data.StringDataSource DataLabelsRange { get => _dataLabelsRange; set => _dataLabelsRange = value; }

		/// <summary>
		/// Creates an empty label-range source only when it is absent and createIfNeed is set;
		/// otherwise returns the current field, which may be null.
		/// </summary>
		internal Data.StringDataSource GetDataLabelsRangeSource(Chart chart, bool createIfNeed = false) => (_dataLabelsRange == null && createIfNeed) ? (_dataLabelsRange = new Data.StringDataSource()) : _dataLabelsRange;

		internal int DisplayIndex { get => _idx; set => _idx = value; }
		public ShapeProperties ShapeProperties { get => this.seriesShapeProperties; set => this.seriesShapeProperties = value; }

		internal virtual ShapeProperties GetShapeProperties(ChartObject chartObject)
		{
			return this.ShapeProperties;
		}

		/// <summary>
		/// A missing marker or the shared NoMarker is replaced by a new Marker through the virtual
		/// setter. Whether that marker is kept therefore depends on the subclass, because the base
		/// setter discards it.
		/// </summary>
		internal Marker MutableMarker
		{
			get
			{
				var marker = this.Marker;
				return marker == null || marker == Marker.NoMarker ? (Marker = new Marker()) : marker;
			}
		}

		internal virtual Marker Marker { get => null; set { } }

		/// <summary>
		/// Yields null both when there is no name text and when the text's FilterLevel is -3. With
		/// no text, the comparison of null against -3 is true, and text?.Text then gives null.
		/// </summary>
		internal virtual string Name
		{
			get
			{
				var text = this._text;
				return (text?.FilterLevel != -3) ? text?.Text : null;
			}
		}

		/// <summary>
		/// The old text is deleted first so its bindings are released. The new text refers to the
		/// given range on the sheet and is bound to the workbook's calculation.
		/// </summary>
		internal virtual void SetNameDataSource(ChartObject chartObj, Worksheet worksheet, int row, int column, int row2, int column2)
		{
			_text?.Delete();
			_text = new SeriesText(ChartHelper.UnparseSourceReference(chartObj, worksheet, row, column, row2, column2));
			_text.LoadFormulaBindings(chartObj.Worksheet._workbook, chartObj);
		}

		internal virtual int TrendlineCount => 0;

		internal virtual bool RequireNonEmptySeriesName => false;

		internal virtual bool SupportNumberFormatSourceLinked => true;

		internal virtual Trendline GetTrendline(int index) => null;

		internal virtual DynamicArray<Trendline> Trendlines => default;

		internal virtual void AddTrendline(Trendline trendline) { }

		internal virtual void ShowTrendline(ChartObject chartObject, bool displayEquation, bool displayRSqure) { }

		internal virtual void HideTrendline() { }

		internal virtual void RemoveTrendline(int index) { }

		/// <summary>
		/// Each trendline paints a child shape. The children share one container that is clipped to
		/// the unit square, and the containers are created lazily. Both outputs stay null when
		/// there are no trendlines or none of them produced a shape.
		/// </summary>
		internal GrapeCity.Spreadsheet.Charts.Drawing.ChartElementShape PaintTrendline(ChartPaintingContext context, GrapeCity.Drawing.IDrawingContext drawingContext, int seriesIndex, int seriesCount, int catAxisId, int valAxisId, double barWidth, double categoryWidth, bool isBarChart, Func<int, double> catValueFn, int[] dataPointIndexMapper, out GrapeCity.Spreadsheet.Charts.Drawing.ChartElementShape labelShape)
		{
			var trendlineCount = TrendlineCount;
			if (trendlineCount > 0)
			{
				GrapeCity.Spreadsheet.Charts.Drawing.ChartElementShape shape = null, labelShape2 = null;
				var sourceDataSource = GetNumberValues();
				var chart = context.ChartObject.PlotArea.GetChartFromSeries(this);
				int chartIndex = context.ChartObject.PlotArea.GetChartIndex(chart);
				for (int i = 0; i < trendlineCount; i++)
				{
					var trendline = GetTrendline(i);
					var childShape = trendline.Paint(context, drawingContext, chart, seriesIndex, seriesCount, catAxisId, valAxisId, sourceDataSource, barWidth, categoryWidth, isBarChart, catValueFn, dataPointIndexMapper, chartIndex, i);
					if (childShape != null)
					{
						if (shape == null)
						{
							shape = new Charts.Drawing.ChartElementShape(ChartElement.Trendline)
							{
								BoundsCore = Rectangle.UnitSquare,
								ClipToBounds = true
							};
						}
						shape.AddChild(childShape);
						if (childShape.ChildCount > 0)
						{
							if (labelShape2 == null)
							{
								labelShape2 = new Charts.Drawing.ChartElementShape(ChartElement.TrendlineLabel)
								{
									BoundsCore = Rectangle.UnitSquare,
								};
							}
							// The trendline's label part is taken from the child and gathered
							// under a separate label container. That container has no clipping,
							// unlike the trendline container.
							labelShape2.AddChild(childShape.PickUpChartElementShape(ChartElement.TrendlineLabel, true));
						}

					}
				}
				labelShape = labelShape2;

				return shape;
			}

			labelShape = null;
			return null;
		}

		/// <summary>
		/// Counts numeric values, so a series without a value source reports zero points.
		/// </summary>
		internal virtual int GetDataPointCount()
		{
			var numberValues = this.GetNumberValues();
			return numberValues != null ? numberValues.Count : 0;
		}

		internal virtual DataPoint GetDataPoint(int index, bool create = false, Chart chart = null) => null;

		internal virtual void InitializeVaryColorDataPoints(ChartObject chartObject, Chart chart, ChartType? chartType, int seriesIndex) { }

		internal virtual void InitializeDataPoint(DataPoint dataPoint, Chart chart) { }

		internal virtual int GetCustomDataPointCount() => 0;

		internal virtual DataPoint GetCustomDataPoint(int index) => null;

		internal virtual int PickUpCustomDataPointCount(Chart ownerChart) => GetCustomDataPointCount();
		internal virtual DataPoint GetPickUpCustomDataPoint(ChartObject chartObject, Chart ownerChart, Chart targetChart, int index) => GetCustomDataPoint(index);

		internal virtual Data.INumberDataSource PickUpYSource(ChartObject chartObject) => null;

		internal virtual Data.IAxisDataSource PickUpXSource(ChartObject chartObject) => null;

		internal virtual Data.NumberDataSource PickUpBubbleSizeSource() => null;

		internal virtual Data.INumericValues GetNumberValues()
		{
			var valuesSource = this.GetValueSource();
			return valuesSource?.Data;
		}

		/// <summary>
		/// A series counts as visible only when its value source yields at least one number. A null
		/// source or an empty one hides it.
		/// </summary>
		internal virtual bool Visible
		{
			get
			{
				var values = this.GetNumberValues();
				return values != null && values.Count > 0;
			}
		}

		#region IChartFormatOwner

		public TextDocument TextDocument { get => null; set { } }
		public void SetText(string text, ChartObject chartObject) { }

		internal virtual bool IsDataSeries => true;

		public bool CanChangeShapeType => false;

		void IChartFormatOwner.ChangeShapeType(AutoShapeType type) { }
		public virtual bool CanChangeLabelShapeType => true;

		#endregion

		/// <summary>
		/// Reads -3 when there is no name text, which Name treats as no name. The setter does
		/// nothing without a text object.
		/// </summary>
		internal int SeriesNameLevel
		{
			get => _text != null ? _text.FilterLevel : -3;
			set { if (_text != null) { _text.FilterLevel = value; } }
		}

		internal virtual double EnsureDisplayDataLabelPercent(double value) => value;

		internal virtual Data.INumberDataSource GetValueSource(bool createIfNeed = false) => null;

		internal virtual bool HasLineSetting(ChartObject chartObject)
		{
			var spPr = this.ShapeProperties;
			return (spPr != null) && (spPr.HasLineSetting());
		}

		/// <summary>
		/// Returns null when the value source does not implement INumberFormats, or when there is
		/// no value source.
		/// </summary>
		internal virtual Data.INumberFormats GetNumberFormats(ChartPaintingContext context) => this.GetValueSource() as Data.INumberFormats;

		#region Import

		/// <summary>
		/// Reads children until the end tag of the series element. Each recognized child is handed
		/// to its own importer, which consumes that child's subtree. Extension blocks go through
		/// ReadExt, and every other element goes to ImportNode, which subclasses extend.
		/// </summary>
		internal virtual void Import(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
		{
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						{
							switch (reader.LocalName)
							{
								case "idx":
									// The index is parsed from the val attribute; a non-numeric
									// value makes Int32.Parse throw.
									_idx = Int32.Parse(reader.GetValAttributeAsText());
									break;
								case "spPr":
									seriesShapeProperties = new ShapeProperties(false);
									seriesShapeProperties.Import(reader, packagePart, context, null);
									break;
								case "tx":
									_text = new SeriesText();
									_text.Import(reader, packagePart, context);
									break;
								case "extLst":
									ChartReader.ReadExtLst(reader, packagePart, context, ReadExt);
									break;
								default:
									ImportNode(reader, packagePart, context);
									break;
							}
							break;
						}
					case XmlNodeType.EndElement:
						return;
				}
			}
		}


		/// <summary>
		/// Returns true when the uri is one this series understands and its content has been
		/// consumed, and false so the extension reader can deal with an unknown block. Inside the
		/// known block, unknown children are skipped.
		/// </summary>
		private protected virtual bool ReadExt(XmlReader reader, PackagePart packagePart, ImportContext context, string uri)
		{
			switch (uri)
			{
				case "{02D57815-91ED-43cb-92C2-25804820EDAC}":
					if (reader.IsEmptyElement)
					{
						return true;
					}

					#region lt 2013
					while (reader.Read())
					{
						switch (reader.NodeType)
						{
							case XmlNodeType.Element:
								switch (reader.LocalName)
								{
									case "datalabelsRange":
										this._dataLabelsRange = new Data.StringDataSource();
										_dataLabelsRange.Import(reader, packagePart, context);
										break;
									case "filteredCategoryTitle":
										ReadFilteredCategoryTitle(reader, packagePart, context);
										break;
									case "filteredSeriesTitle":
										ReadFilteredSeriesTitle(reader, packagePart, context);
										break;
									default:
										reader.IgnoreReadingElement();
										break;
								}
								break;
							case XmlNodeType.EndElement:
								return true;
						}
					}
					#endregion

					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Replaces any earlier name with the filtered text. The import flag marks it as filtered,
		/// which later keeps it out of the plain tx element on export.
		/// </summary>
		void ReadFilteredSeriesTitle(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			if (reader.IsEmptyElement) return;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:

						switch (reader.LocalName)
						{
							case "tx":
								_text = new Charts.SeriesText();
								_text.Import(reader, packagePart, context, isFilterred: true);
								break;
							default:
								reader.IgnoreReadingElement();
								break;
						}
						break;
					case XmlNodeType.EndElement:
						return;
				}
			}
		}

		/// <summary>
		/// Category data from the filtered title goes to the subclass with null chart object and
		/// worksheet, so that subclass overload must accept nulls while importing.
		/// </summary>
		void ReadFilteredCategoryTitle(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			if (reader.IsEmptyElement) return;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:

						switch (reader.LocalName)
						{
							case "cat":
								var axisDataSource = new Data.AxisDataSource();
								axisDataSource.Import(reader, packagePart, context);
								this.SetCategorySourceData(null, null, axisDataSource);
								break;
							default:
								reader.IgnoreReadingElement();
								break;
						}
						break;
					case XmlNodeType.EndElement:
						return;
				}
			}
		}

		/// <summary>
		/// An index of -1 appends; any other index inserts before that position.
		/// </summary>
		internal void AddErrorBar(ErrorBars errorBar, int index = -1)
		{
			if (index == -1)
			{
				this._errorBarsList.Add(errorBar);//addItem
			}
			else
			{
				this._errorBarsList.Insert(index, errorBar);//insItem
			}
		}

		/// <summary>
		/// The base handles only errBars, appending each in document order. Other elements are
		/// skipped so the reader stays aligned.
		/// </summary>
		private protected virtual void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context)
		{
			switch (reader.LocalName)
			{
				case "errBars":
					{
						var errBars = new ErrorBars();
						errBars.Import(reader, packagePart, context);
						this.AddErrorBar(errBars);
						break;
					}
				default:
					reader.IgnoreReadingElement();
					break;
			}
		}

		#endregion

		#region Export

		/// <summary>
		/// Writes the error bars in list order and passes IgnoreErrorBarDirection so kinds that do
		/// not use a direction can leave it out.
		/// </summary>
		private protected virtual void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context,
			GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c")
		{
			var errorBars = this._errorBarsList;
			int count = errorBars._size;
			for (int i = 0; i < count; i++)
			{
				errorBars._innerArray[i].Export(writer, packagePart, context, parent, prefix, ignoreErrDir: IgnoreErrorBarDirection);
			}
		}

		/// <summary>
		/// Emits the filtered name only when FilterLevel is -3, which is exactly the case where
		/// Export skips tx. The name therefore round-trips through the same extension that ReadExt
		/// reads.
		/// </summary>
		private protected virtual void ExportExt(XmlWriter writer, PackagePart packagePart, ExportContext context,
			GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			if (_text?.FilterLevel == -3)
			{
				// 2013+
				var c15 = "c15";
				writer.WriteStartElement(prefix, "ext", null);
				writer.WriteAttributeString("uri", "{02D57815-91ED-43cb-92C2-25804820EDAC}");
				writer.WriteAttributeString("xmlns", c15, null, "http://schemas.microsoft.com/office/drawing/2012/chart");
				writer.WriteStartElement(c15, "filteredSeriesTitle", null);
				_text.ExportExt(writer, c15);
				writer.WriteEndElement();
				writer.WriteEndElement();
			}
		}

		internal virtual void Export(XmlWriter writer, PackagePart packagePart, ExportContext context,
			GraphicFrame parent, Chart chart, ref int rImageId, string prefix = "c", string name = "ser")
		{
			writer.WriteStartElement(prefix, name, null);
			if (_idx >= 0) { writer.WritePropertyWithVal("idx", _idx, prefix); }

			if (_text != null && _text.FilterLevel != -3)
			{
				_text.Export(writer, packagePart, context, parent, "c");
			}
			// If any part of the series uses an automatic color, the export context gets this
			// series' scheme color before spPr and the subclass nodes are written. For example,
			// the second displayed series in a chart of four gets GetSchemeColor(1, 4).
			bool containsAutoColor = this.ContainsAutoColor();
			if (containsAutoColor)
			{
				var chartObj = parent.GraphicObject as ChartObject;
				var seriesIndex = chartObj.PlotArea.GetSeriesDisplayIndex(chart, this);
				context.ChartContext.SetAutoColor(chartObj.ColorStyle.GetSchemeColor(seriesIndex, chart.Count));
			}

			if (this.seriesShapeProperties != null)
			{
				this.seriesShapeProperties.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
			}

			this.ExportNode(writer, packagePart, context, parent, chart, ref rImageId, prefix);

			// The extension list is always written, because it carries at least the uniqueId. A
			// new Guid is generated on every export, so the id differs between saves of the same
			// series.
			writer.WriteStartElement(prefix, "extLst", null);
			if (this._dataLabelsRange != null)
			{
				writer.WriteStartElement(prefix, "ext", null);
				writer.WriteAttributeString("uri", "{02D57815-91ED-43cb-92C2-25804820EDAC}");
				writer.WriteAttributeString("xmlns", "c15", null, "http://schemas.microsoft.com/office/drawing/2012/chart");
				this._dataLabelsRange.Export(writer, packagePart, context, parent, "c15", "datalabelsRange", "dlblRangeCache");
				writer.WriteEndElement();
			}

			this.ExportExt(writer, packagePart, context, parent, ref rImageId, prefix);

			writer.WriteStartElement(prefix, "ext", null);
			writer.WriteAttributeString("uri", "{C3380CC4-5D6E-409C-BE32-E72D297353CC}");
			writer.WriteAttributeString("xmlns", "c16", null, "http://schemas.microsoft.com/office/drawing/2014/chart");
			writer.WriteStartElement("c16", "uniqueId", null);
			var guid = System.Guid.NewGuid();
			writer.WriteAttributeString("val", OpenXmlHelper.ToString(guid, true));
			writer.WriteEndElement();//c16:uniqueld
			writer.WriteEndElement();//uri="{C3380CC4-5D6E-409C-BE32-E72D297353CC}"
			writer.WriteEndElement();//c:extLst

			writer.WriteEndElement();//ser
		}

		#endregion

		/// <summary>
		/// True when the series shape, the data-label text, the marker shape or any trendline shape
		/// uses an automatic color. Each check runs only when the earlier ones found nothing.
		/// </summary>
		private protected virtual bool ContainsAutoColor()
		{
			if (!ChartHelper.IsAutoColor(seriesShapeProperties) && !ChartHelper.IsAutoColor(this.DataLabels?.TextDocument) && !MarkerContainsAutoColor())
			{
				var partentContainsAutoColor = this.TrendlineContainsAutoColor();
				return partentContainsAutoColor;
			}
			return true;
		}

		private bool MarkerContainsAutoColor()
		{
			var marker = this.Marker;
			return marker != null ? ChartHelper.IsAutoColor(marker.ShapeProperties) : false;
		}

		internal bool TrendlineContainsAutoColor()
		{
			var trendlineCount = TrendlineCount;
			if (trendlineCount == 0)
			{
				return false;
			}
			for (int i = 0; i < trendlineCount; i++)
			{
				if (ChartHelper.IsAutoColor(GetTrendline(i).ShapeProperties))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Binds the name, the label range, the labels and each trendline label's text to the
		/// workbook's calculation. DetachFromCalcEngine undoes the same set.
		/// </summary>
		internal virtual void LoadFormulaBindings(Workbook workbook, ChartObject chartObj)
		{
			this._text?.LoadFormulaBindings(workbook, chartObj);
			this._dataLabelsRange?.LoadFormulaBindings(workbook, chartObj, true);
			this.DataLabels?.LoadFormulaBindings(workbook, chartObj);
			var array = this.Trendlines;
			for (int i = 0, size = array._size; i < size; i++)
			{
				array._innerArray[i]?.TrendlineLbl?._tx?.LoadFormulaBindings(workbook, chartObj, true);
			}
		}

		internal virtual void DetachFromCalcEngine()
		{
			this._text?.DetachFromCalcEngine();
			this._dataLabelsRange?.DetachFromCalcEngine();
			this.DataLabels?.DetachFromCalcEngine();
			var array = this.Trendlines;
			for (int i = 0, size = array._size; i < size; i++)
			{
				array._innerArray[i].TrendlineLbl?._tx?.DetachFromCalcEngine();
			}
		}

		internal virtual Color GetDefaultDataLabelColor() => Color.FromArgb(0xff595959);

		internal virtual int GetSourceDataPointIndex(int index) => index;

		internal virtual void SetCategorySourceData(Chart chart, double[] values) { }

		internal virtual void SetCategorySourceData(Chart chart, string[] texts) { }

		/// <summary>
		/// Custom label text is reset to the style's data-label document before the series is
		/// rebound, so old custom text does not stay on the new data. The overload that takes
		/// references skips this reset.
		/// </summary>
		internal virtual void SetAutoSourceData(ChartObject chartObj, Worksheet worksheet, int row, int column, int row2, int column2, bool byColumns)
		{
			this.DataLabels?.ClearCustomText(chartObj.GetChartElementTextDocument(ChartElement.DataLabel, worksheet.Workbook));
			this.SetSourceData(chartObj, worksheet, row, column, row2, column2);
		}

		internal virtual void SetAutoSourceData(ChartObject chartObj, Worksheet worksheet, Reference[] references, bool byColumns)
		{
			this.SetSourceData(chartObj, worksheet, references);
		}

		internal virtual void SetSourceData(double[] values) { }

		/// <summary>
		/// The first call creates a bound number source for the references. Later calls rewrite the
		/// formula of the existing source, so the same object stays in place for anyone holding it.
		/// </summary>
		private protected static void SetSourceData(ref Data.NumberDataSource valDataSource, ChartObject chartObj, Worksheet worksheet, Reference[] references)
		{
			var unparsed = ChartHelper.UnparseSourceReference(chartObj, worksheet, references);
			if (valDataSource == null)
			{
				var numberRef = new Data.NumberReference(unparsed);
				valDataSource = new Data.NumberDataSource(numberRef);
				valDataSource.LoadFormulaBindings(chartObj.Worksheet._workbook, chartObj);
			}
			else
			{
				valDataSource.SetFormula(chartObj, null, unparsed, true);
			}
		}

		private protected static void SetSourceData(ref Data.NumberDataSource valDataSource, ChartObject chartObj, Worksheet worksheet, int row, int column, int row2, int column2)
		{
			var unparsed = ChartHelper.UnparseSourceReference(chartObj, worksheet, row, column, row2, column2);
			if (valDataSource == null)
			{
				var numberRef = new Data.NumberReference(unparsed);
				valDataSource = new Data.NumberDataSource(numberRef);
				valDataSource.LoadFormulaBindings(chartObj.Worksheet._workbook, chartObj);
			}
			else
			{
				valDataSource.SetFormula(chartObj, null, unparsed, true);
			}
		}

		/// <summary>
		/// Creates an unbound source when none exists, then stores the constants in it.
		/// </summary>
		private protected static void SetSourceData(ref Data.NumberDataSource valDataSource, double[] values)
		{
			if (valDataSource == null)
			{
				valDataSource = new Data.NumberDataSource();
			}
			valDataSource.SetSeriesValues(values);
		}

		/// <summary>
		/// A null or empty array cleans the existing source and sets the field to null, removing
		/// the categories. Otherwise the source is reused or created and filled with the numbers.
		/// </summary>
		private protected static void SetCategorySourceData(Chart chart, ref Data.AxisDataSource axisDataSource, double[] values)
		{
			if (values == null || (values != null && values.Length == 0))
			{
				if (axisDataSource != null)
				{
					axisDataSource.CleanData();
					axisDataSource = null;
				}
			}
			else
			{
				if (axisDataSource == null)
				{
					axisDataSource = new Data.AxisDataSource();
				}
				((Data.NumberDataSource)axisDataSource).SetSeriesValues(values);
			}
		}

		private protected static void SetCategorySourceData(Chart chart, ref Data.AxisDataSource axisDataSource, string[] texts)
		{
			if (texts == null || (texts != null && texts.Length == 0))
			{
				if (axisDataSource != null)
				{
					axisDataSource.CleanData();
					axisDataSource = null;
				}
			}
			else
			{
				if (axisDataSource == null)
				{
					axisDataSource = new Data.AxisDataSource();
				}
				axisDataSource.SetSeriesValues(texts);
			}
		}

		/// <summary>
		/// Fill is false when there is no fill or it is the shared empty brush. Pen width is 0 for
		/// no line, NoPen or an empty brush. Marker data is read only when shape properties exist,
		/// so a series without them reports no marker even if it has one.
		/// </summary>
		internal virtual void GetFillStrokeSettings(out bool fill, out double penWidth, out MarkerStyle markerStyle, out int markerSize)
		{
			var spPr = this.ShapeProperties;
			if (spPr != null)
			{
				if (spPr._fill == null || ReferenceEquals(spPr._fill, Brush.Empty))
				{
					fill = false;
				}
				else
				{
					fill = true;
				}

				if (spPr._lineProperties == null || ReferenceEquals(spPr._lineProperties, Pen.NoPen) || ReferenceEquals(spPr._lineProperties.Brush, Brush.Empty))
				{
					penWidth = 0;
				}
				else
				{
					penWidth = spPr._lineProperties.Width;
				}

				var marker = this.Marker;
				if (marker != null)
				{
					markerStyle = marker.Symbol;
					markerSize = marker.Size;
				}
				else
				{
					markerStyle = MarkerStyle.None;
					markerSize = 0;
				}
			}
			else
			{
				fill = false;
				penWidth = 0;
				markerStyle = MarkerStyle.None;
				markerSize = 0;
			}
		}

		/// <summary>
		/// Stores the index first so Export and later lookups see it, then runs the shared
		/// initialization with the index already known.
		/// </summary>
		internal virtual void Initialize(int seriesIndex, ChartObject chartObject, Chart ownerChart, ChartType chartType)
		{
			this._idx = seriesIndex;
			this.Initialize(chartObject, ownerChart, chartType, seriesIndex);
		}
		/// <summary>
		/// Every copied property is cloned, so source and target never share formatting objects.
		/// Data points are copied only where both series already hold a point at that index,
		/// because create is false.
		/// </summary>
		private protected virtual void CopySeriesFormat(Series sourceSeries, Chart ownerChart)
		{
			seriesShapeProperties = sourceSeries.seriesShapeProperties?.Clone();
			var dataPointCount = sourceSeries.GetCustomDataPointCount();
			for (int i = 0; i < dataPointCount; i++)
			{
				var sourceDataPoint = sourceSeries.GetDataPoint(i);
				if (sourceDataPoint is null) continue;
				var targetDataPoint = this.GetDataPoint(i, create: false, chart: ownerChart);
				if (targetDataPoint is null) continue;
				targetDataPoint.ShapeProperties = sourceDataPoint?.ShapeProperties?.Clone();
			}
			Marker = sourceSeries.Marker?.Clone();
		}
		protected virtual void ClearToMatchStyle(Chart chart, DataPoint dataPoint) { }

		/// <summary>
		/// Rewrites style-derived colors on the marker, on custom points (only when the chart
		/// varies colors by category), on the series shape, the trendlines, the error bars and the
		/// labels. Each default is computed at most once and reused.
		/// </summary>
		internal void ReplaceChartStyleColor(ChartObject chartObject, Chart chart)
		{
			var colorStyle = chartObject.ColorStyle;
			ShapeProperties chartStyleSpPr = null;
			ShapeProperties chartStyleTrendlineSpPr = null;

			var marker = this.Marker;
			if (marker != null)
			{
				var spPr = marker.ShapeProperties;
				if (spPr != null)
				{
					var varyColor = chart.GetVaryColor(chartObject, this);
					ChartHelper.ReplaceChartStyleColor(spPr, Marker.GetDefaultSpPr(chartObject, chart, marker.Symbol), colorStyle, varyColor.Item1, varyColor.Item2);
				}
			}

			if (chart.VaryByCategories(chartObject))
			{
				var dataPointCount = GetCustomDataPointCount();
				for (int i = 0; i < dataPointCount; i++)
				{
					var dataPoint = GetCustomDataPoint(i);
					var varyColor = chart.GetVaryColor(chartObject, this, dataPoint.Index);
					var spPr = dataPoint.ShapeProperties;
					if (spPr != null)
					{
						ChartHelper.ReplaceChartStyleColor(spPr, chartStyleSpPr ?? (chartStyleSpPr = chart.GetDefaultDataPointSpPr(chartObject, this, true)), colorStyle, varyColor.Item1, varyColor.Item2);
					}
					marker = dataPoint.Marker;
					if (marker != null)
					{
						spPr = marker.ShapeProperties;
						if (spPr != null)
						{
							ChartHelper.ReplaceChartStyleColor(spPr, Marker.GetDefaultSpPr(chartObject, chart, marker.Symbol), colorStyle, varyColor.Item1, varyColor.Item2);
						}
					}
				}
			}

			if (seriesShapeProperties != null)
			{
				var varyColor = chart.GetVaryColor(chartObject, this);
				ChartHelper.ReplaceChartStyleColor(seriesShapeProperties, chartStyleSpPr ?? (chartStyleSpPr = chart.GetDefaultDataPointSpPr(chartObject, this, true)), colorStyle, varyColor.Item1, varyColor.Item2);
			}

			var trendlineCount = TrendlineCount;
			// trendline
			for (int i = 0; i < trendlineCount; i++)
			{
				var trendline = GetTrendline(i);
				var spPr = trendline.ShapeProperties;
				if (spPr != null)
				{
					var varyColor = chart.GetVaryColor(chartObject, this);
					ChartHelper.ReplaceChartStyleColor(spPr, chartStyleTrendlineSpPr ?? (chartStyleTrendlineSpPr = chartObject.GetChartElementSpPr(ChartElement.Trendline, chart)), colorStyle, varyColor.Item1, varyColor.Item2);
				}
			}

			// errorbar
			var errorBars = ErrorBarsList;
			var errorBarCount = errorBars._size;
			if (errorBarCount > 0)
			{
				var items = errorBars._innerArray;
				for (int i = 0; i < errorBarCount; i++)
				{
					items[i].ReplaceChartStyleColor(chartObject, chart, this);
				}
			}

			// datalabel
			var styleText = chartObject.GetChartElementTextDocument(ChartElement.DataLabel);
			var styleSpPr = chartObject.GetChartElementSpPr(ChartElement.DataLabel, chart);
			this.DataLabels?.ReplaceChartStyleColor(chartObject, chart, this, styleText, styleSpPr, dataPointIndex: -1);
		}

		/// <summary>
		/// Clears the marker, labels, trendlines, error bars and each custom point with its marker,
		/// then lets the chart finish last. Points go through both the DataPoint method and the
		/// subclass hook.
		/// </summary>
		internal void ClearToMatchStyle(ChartObject chartObject, Chart chart, bool keepCustomSettingsOnly)
		{
			var marker = this.Marker;
			marker?.ClearToMatchStyle(chartObject, chart, this, keepCustomSettingsOnly, dataPointIndex: -1);

			DataLabels defaultDataLabel = this.DataLabels;
			defaultDataLabel?.ClearToMatchStyle(chartObject, keepCustomSettingsOnly);

			var trendlineCount = TrendlineCount;
			for (int i = 0; i < trendlineCount; i++)
			{
				var trendline = GetTrendline(i);
				trendline.ClearToMatchStyle(chartObject, chart, this, keepCustomSettingsOnly);
			}

			// errorbars
			var errorBars = ErrorBarsList;
			var errorBarCount = errorBars._size;
			if (errorBarCount > 0)
			{
				var items = errorBars._innerArray;
				for (int i = 0; i < errorBarCount; i++)
				{
					items[i].ClearToMatchStyle(chartObject, keepCustomSettingsOnly);
				}
			}

			// customDataPoint
			var dataPointCount = GetCustomDataPointCount();
			for (int i = 0; i < dataPointCount; i++)
			{
				var dataPoint = GetCustomDataPoint(i);
				dataPoint.ClearToMatchStyle(chartObject, chart, this, keepCustomSettingsOnly);
				ClearToMatchStyle(chart, dataPoint);

				marker = dataPoint.Marker;
				marker?.ClearToMatchStyle(chartObject, chart, this, keepCustomSettingsOnly, dataPointIndex: dataPoint.Index);
			}

			chart.ClearToMatchStyle(chartObject, this, keepCustomSettingsOnly);
		}

		internal void ApplyChartStyleErrorBar(ChartObject chartObject)
		{
			var errorBars = ErrorBarsList;
			var errorBarCount = errorBars._size;
			if (errorBarCount > 0)
			{
				var chart = chartObject.PlotArea.GetChartFromSeries(this);
				var items = errorBars._innerArray;
				for (int i = 0; i < errorBarCount; i++)
				{
					items[i].ShapeProperties = chartObject.ApplyChartStyle(items[i].ShapeProperties, ChartElement.ErrorBar, chart);
				}
			}
		}

		/// <summary>
		/// Combines the theme default with the series' own properties through Composite, marks the
		/// result Immune, and stores it as the new series properties.
		/// </summary>
		private protected virtual void ApplyChartStyle(ShapeProperties dataPointDefaultSpPr)
		{
			var spPr = dataPointDefaultSpPr.Composite(seriesShapeProperties);
			spPr.Immune();
			seriesShapeProperties = spPr;
		}


		/// <summary>
		/// Each custom data point gets its own clone of the default, so the points never share one
		/// instance. Trendlines are restyled from the chart style's Trendline element.
		/// </summary>
		internal void ApplyChartStyle(ChartObject chartObject, Chart chart, int seriesIndex, int seriesCount)
		{
			var dataPointDefaultSpPr = chart.GetDefaultDataPointSpPr(chartObject, this, mutable: false);
			this.ApplyChartStyle(dataPointDefaultSpPr);

			ApplyChartStyleErrorBar(chartObject);

			var trendlineCount = TrendlineCount;
			for (int i = 0; i < trendlineCount; i++)
			{
				var trendline = GetTrendline(i);
				trendline.ShapeProperties = ApplyChartStyle(trendline.ShapeProperties, chartObject, ChartElement.Trendline);
				trendline.ShapeProperties.Immune();

				trendline.TrendlineLbl?.ApplyChartStyle(chartObject);
			}
			var dataPointCount = GetCustomDataPointCount();
			if (dataPointCount > 0)
			{
				for (int i = 0; i < dataPointCount; i++)
				{
					var dataPoint = GetCustomDataPoint(i);
					chart.ApplyChartStyle(chartObject, dataPoint, dataPointDefaultSpPr.Clone());
				}
			}

			var dataLabels = DataLabels;
			dataLabels?.ApplyChartStyle(chartObject, chart);
			var marker = Marker;
			if (marker != null && marker != Marker.NoMarker)
			{
				marker.ApplyChartStyle(chartObject, chart);
			}
		}

		/// <summary>
		/// Without properties of its own, the element gets the style properties as they are;
		/// otherwise both are combined through Composite.
		/// </summary>
		internal static ShapeProperties ApplyChartStyle(ShapeProperties spPr, ChartObject chartObject, ChartElement element)
		{
			var styleSpPr = chartObject.Style.GetChartElementSpPr(element, chartObject.Worksheet.Workbook.Theme, false);
			return spPr != null ? styleSpPr.Composite(spPr) : styleSpPr;
		}

		/// <summary>
		/// Without an index, the series is found by reference, searching ownerChart from the last
		/// entry, so the series must already be in that chart. For example, in a chart of three
		/// series where this one is last, the loop stops at once with i = 2.
		/// </summary>
		internal virtual void Initialize(ChartObject chartObject, Chart ownerChart, ChartType? chartType, int? seriesIndex = null)
		{
			if (seriesIndex == null)
			{
				int i = ownerChart.Count - 1;
				for (; !ReferenceEquals(ownerChart[i], this); i--)
				{ }
				seriesIndex = i;
			}

			if (ownerChart.VaryByCategories(chartObject))
			{
				this.InitializeVaryColorDataPoints(chartObject, ownerChart, chartType, seriesIndex.Value);
			}

			var dataPointDefaultSpPr = ownerChart.GetDefaultDataPointSpPr(chartObject, this, mutable: true);
			this.ApplyChartStyle(dataPointDefaultSpPr);

			this.Marker = ownerChart.GetInitializedMarker(chartObject, chartType, seriesIndex.Value);
		}

		/// <summary>
		/// Unnamed series get the localized series label plus a one-based display position. Display
		/// index 0 gives the label followed by 1.
		/// </summary>
		internal string GetDisplayName(ChartObject chartObject, Chart chart)
		{
			var name = this.Name;
			if (name == null)
			{
				var index = chartObject.PlotArea.GetSeriesDisplayIndex(chart, this);
				return GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Chart.Series", null) + (index + 1).ToString(CultureInfo.CurrentCulture);
			}
			else
			{
				return name;
			}
		}

		internal void ClearErrorsBars()
		{
			_errorBarsList.Clear();
		}

		internal virtual void InitializeErrorsBars(ErrorBarDirection direction, ErrorBarType? errorBarType = null, double? errorValue = null)
		{
			InitializeErrorsBar(direction, errorBarType, errorValue);
		}

		/// <summary>
		/// Defaults to a fixed-value bar of amount 1 with its effects cleared. It appends without
		/// checking for a bar in the same direction.
		/// </summary>
		private protected void InitializeErrorsBar(ErrorBarDirection errorBarDirection, ErrorBarType? errorBarType, double? errorValue)
		{
			var spPr = new ShapeProperties(false);
			spPr._effects._innerArray = null;
			var errorBars = new ErrorBars(errorBarDirection, errorBarType.GetValueOrDefault(ErrorBarType.FixedValue), false, errorValue.GetValueOrDefault(1), spPr);
			_errorBarsList.Add(errorBars);
		}

		internal virtual string GetSeriesNameFormula(bool isA1) => _text?.GetFormula(isA1);

		internal virtual string GetXValuesFormula(bool isA1, bool asOneParam = false) => null;

		internal virtual string GetYValuesFormula(bool isA1, bool asOneParam = false) => null;

		/// <summary>
		/// A null name removes the text and cleans its data; otherwise a text object is created if
		/// needed and given the name.
		/// </summary>
		internal virtual void SetSeriesName(string name)
		{
			if (_text != null)
			{
				if (name == null)
				{
					_text.CleanData();
					_text = null;
					return;
				}
			}
			else
			{
				if (name == null)
				{
					return;
				}
				_text = new SeriesText();
			}
			_text.Text = name;
		}

		/// <summary>
		/// A null expression removes the name. A string constant becomes the name and Missing drops
		/// it. A reference is used only when it resolves to exactly one range that is one cell, one
		/// row or one column. Every other expression leaves the name unchanged.
		/// </summary>
		internal virtual void SetSeriesNameFormula(ChartObject chartObj, Expression seriesNameExpr)
		{
			if (seriesNameExpr is null)
			{
				if (_text != null)
				{
					_text.CleanData();
					_text = null;
				}
				return;
			}

			switch (seriesNameExpr._exprType)
			{
				case ExpressionTypes.String:
					{
						var name = ((StringExpression)seriesNameExpr).ConstantValue;
						if (_text == null)
						{
							_text = new SeriesText();
						}
						_text.Text = name;
						break;
					}
				case ExpressionTypes.Missing:
					_text = null;
					break;
				case ExpressionTypes.Reference:
					{
						var worksheet = chartObj.Worksheet;
						if (GrapeCity.Spreadsheet.UI.UIHelper.TryGetReferences(worksheet, 0, 0, seriesNameExpr, out var references) && references.Length == 1)
						{
							var reference = references[0];
							var range = reference.Range;
							if (range.IsOneCell() || range.RowCount == 1 || range.ColumnCount == 1)
							{
								SetNameDataSource(chartObj, reference.WorksheetInternal, range.Row, range.Column, range.Row2, range.Column2);
							}
						}
						break;
					}
			}
		}

		internal void SetXValuesFormula(ChartObject chartObj, Chart chart, Expression xValuesExpr)
		{
			SetXYFormula(chartObj, chart, xValuesExpr, true);
		}

		internal void SetYValuesFormula(ChartObject chartObj, Chart chart, Expression yValuesExpr)
		{
			SetXYFormula(chartObj, chart, yValuesExpr, false);
		}

		/// <summary>
		/// Parentheses are stripped first. A string constant gives one value of 0, Missing clears
		/// the data, and an integer or double gives a one-element array. Array constants become
		/// numbers or texts, and references rebind the series to sheet ranges.
		/// </summary>
		private void SetXYFormula(ChartObject chartObj, Chart chart, Expression expr, bool isXFormula)
		{
			while (expr._exprType == ExpressionTypes.Parentheses)
			{
				expr = ((ParenthesesExpression)expr)._expr;
			}

			switch (expr._exprType)
			{
				case ExpressionTypes.String:
					if (isXFormula)
					{
						this.SetCategorySourceData(chart, new double[1]);
					}
					else
					{
						this.SetSourceData(new double[1]);
					}
					return;
				case ExpressionTypes.Missing:
					if (isXFormula)
					{
						this.SetCategorySourceData(chart, (double[])null);
					}
					else
					{
						this.SetSourceData((double[])null);
					}
					return;
				case ExpressionTypes.Integer:
					{
						double value = ((IntegerExpression)expr).ConstantValue;
						if (isXFormula)
						{
							this.SetCategorySourceData(chart, new double[] { value });
						}
						else
						{
							this.SetSourceData(new double[] { value });
						}
						return;
					}
				case ExpressionTypes.Double:
					{
						double value = ((DoubleExpression)expr).ConstantValue;
						if (isXFormula)
						{
							this.SetCategorySourceData(chart, new double[] { value });
						}
						else
						{
							this.SetSourceData(new double[] { value });
						}
						return;
					}
				case ExpressionTypes.ArrayConstants:
					{
						var arrayConstants = ((ArrayConstantsExpression)expr).ConstantValue;
						int rowCount = arrayConstants._rowCount;
						int columnCount = arrayConstants._columnCount;
						int count = rowCount * columnCount;
						var values = new double[count];
						string[] texts = null;
						int index = 0;
						for (int row = 0; row < rowCount; row++)
						{
							for (int column = 0; column < columnCount; column++)
							{
								// For Y values every item is read as a number. For X values, the
								// first non-number item switches the rest to text. For example,
								// {1,2,"a"} becomes the texts "1", "2", "a".
								ref var cellValue = ref arrayConstants.GetArrayItemRef(row, column);
								if (texts != null)
								{
									texts[index++] = cellValue.GetText(null);
								}
								else if (isXFormula && cellValue.ValueType != GrapeCity.CalcEngine.ValueType.Number)
								{
									texts = new string[count];
									for (int i = 0; i < index; i++)
									{
										texts[i] = values[i].ToString();
									}
									texts[index++] = cellValue.GetText(null);
								}
								else
								{
									values[index++] = cellValue.GetNumber(null);
								}
							}
						}
						if (isXFormula)
						{
							if (texts == null)
							{
								this.SetCategorySourceData(chart, values);
							}
							else
							{
								this.SetCategorySourceData(chart, texts);
							}
						}
						else
						{
							this.SetSourceData(values);
						}
						return;
					}
				case ExpressionTypes.Reference:
					{
						var worksheet = chartObj.Worksheet;
						if (!GrapeCity.Spreadsheet.UI.UIHelper.TryGetReferences(worksheet, 0, 0, expr, out var references) || references.Length != 1)
						{
							return;
						}
						var reference = references[0];
						if (isXFormula)
						{
							// If a category source already exists, only its formula is rewritten,
							// so the existing object is kept. Otherwise a new source is built from
							// the single reference, with a numeric preference taken from
							// PreferXValuesAsNumeric.
							var axisDataSource = GetCategoryAxisSource(chart);
							if (axisDataSource == null)
							{
								var catAxis = chartObj.GetAxis(chart.CategoryAxisId) as ICategoryAxis;
								var newAxisDataSource = ChartHelper.CreateAxisDataSource(chartObj, catAxis, null, reference.WorksheetInternal, reference.Row, reference.Column, reference.Row2, reference.Column2, PreferXValuesAsNumeric, true);
								this.SetCategorySourceData(chartObj, worksheet, newAxisDataSource);
							}
							else
							{
								axisDataSource.SetFormula(true, worksheet.UnparseFormula(expr, 0, 0, true), chartObj);
							}
						}
						else
						{
							this.SetSourceData(chartObj, reference.WorksheetInternal, reference.Row, reference.Column, reference.Row2, reference.Column2);
						}
						return;
					}
				default:
					{
						// Handles multi-area references such as unions. All areas must lie on one
						// worksheet, or nothing changes, and a failed resolution also leaves the
						// data as it was.
						var worksheet = chartObj.Worksheet;
						if (GrapeCity.Spreadsheet.UI.UIHelper.TryGetReferences(worksheet, 0, 0, expr, out var references))
						{
							int count = references.Length;
							var ranges = new Reference[count];
							Worksheet sourceWorksheet = null;
							for (int i = 0; i < count; i++)
							{
								var reference = references[i];
								ranges[i] = reference.Range;
								if (sourceWorksheet == null)
								{
									sourceWorksheet = reference.WorksheetInternal;
								}
								else if (!ReferenceEquals(sourceWorksheet, reference.WorksheetInternal))
								{
									return;
								}
							}
							if (isXFormula)
							{
								var catAxis = chartObj.GetAxis(chart.CategoryAxisId) as ICategoryAxis;
								var axisDataSource = ChartHelper.CreateAxisDataSource(chartObj, catAxis, null, sourceWorksheet, ranges, null, true);
								this.SetCategorySourceData(chartObj, worksheet, axisDataSource);
							}
							else
							{
								this.SetSourceData(chartObj, sourceWorksheet, ranges);
							}
						}
						return;
					}
			}
		}

		/// <summary>
		/// The base kind cannot show bubble sizes, so that flag is removed before the label is
		/// applied.
		/// </summary>
		internal virtual void ApplyDataLabels(ChartObject chartObject, PaintableDataLabel dataLabel, DataLabelVisibilities visible, string separator = null, ChartStyle oldStyle = null)
		{
			visible &= ~DataLabelVisibilities.BubbleSize;
			dataLabel.ApplyDataLabels(chartObject, visible, separator, oldStyle);
		}

		internal void ResetAutoTextIfNeeded(DataLabelVisibilities types)
		{
			var dataLabels = this.DataLabels;
			if (dataLabels != null)
			{
				int count = dataLabels.Count;
				for (int i = 0; i < count; i++)
				{
					dataLabels[i].ResetAutoTextIfNeeded(types);
				}
			}
		}

		/// <summary>
		/// The base kind drops the source's error bars instead of moving them.
		/// </summary>
		private protected virtual void PickUpErrorBar(ChartObject chartObj, Series sourceSeries)
		{
			sourceSeries._errorBarsList.Clear();
		}

		internal virtual DataLabels GetPickUpDataLabels(Series target) => this.DataLabels;

		internal virtual void AttachToCalcEngine() { }

		/// <summary>
		/// Takes over the source's name, label range and labels, and combines its shape properties
		/// into this series. A scheme-colored line becomes NoPen when this series' default format
		/// has no line. The source's fields are nulled so each object has one owner. The index is
		/// not copied from a SeriesEx source.
		/// </summary>
		internal virtual void PickUpFrom(ChartObject chartObj, Worksheet worksheet, Series series)
		{
			_text = series._text;
			seriesShapeProperties = seriesShapeProperties?.Composite(series.seriesShapeProperties) ?? series.seriesShapeProperties;
			var lineProperties = seriesShapeProperties?._lineProperties;
			if (lineProperties != null && lineProperties.Brush != null && lineProperties.Brush.IsSchemeBased())
			{
				var autoSpPr = GetAutoFormat(worksheet._workbook.Theme, chartObj);
				if (autoSpPr._lineProperties == null)
				{
					seriesShapeProperties._lineProperties = Pen.NoPen;
				}
			}
			PickUpErrorBar(chartObj, series);
			series._text = null;
			series.seriesShapeProperties = null;
			if (!(series is SeriesEx))
			{
				_idx = series._idx;
			}
			var dataLabels = series.GetPickUpDataLabels(this);
			if (dataLabels != null)
			{
				// Labels that show parts this kind cannot display have those parts reset, both on
				// the whole label set and on each individual label.
				if (UnsupportDataLabelVisibilities != DataLabelVisibilities.None)
				{
					dataLabels.ResetDataLabelVisibilities(UnsupportDataLabelVisibilities);
					for (int i = 0, count = dataLabels.Count; i < count; i++)
					{
						dataLabels[i].ResetDataLabelVisibilities(UnsupportDataLabelVisibilities);
					}
				}
				this.DataLabels = dataLabels;
			}
			series.DataLabels = null;
			_dataLabelsRange = series._dataLabelsRange;
			series._dataLabelsRange = null;
		}

		/// <summary>
		/// Moves the custom data points only on request. Each point is adapted from the old chart
		/// to the target chart, and then the source's custom points are cleared.
		/// </summary>
		internal void PickUpFrom(ChartObject chartObj, ChartObject oldChartObject, Worksheet worksheet, Series series, bool pickUpDataPoint)
		{
			PickUpFrom(chartObj, worksheet, series);
			if (pickUpDataPoint)
			{
				var ownerChart = oldChartObject.PlotArea.GetChartFromSeries(series);
				var targetChart = chartObj.PlotArea.GetChartFromSeries(this);
				for (int i = 0, count = series.PickUpCustomDataPointCount(ownerChart); i < count; i++)
				{
					PickUpDataPoint(series.GetPickUpCustomDataPoint(oldChartObject, ownerChart, targetChart, i));
				}
				series.ClearCustomDataPoints();
			}
		}

		private protected virtual void PickUpDataPoint(DataPoint dataPoint)
		{
			AddDataPoint(dataPoint);
		}

		internal virtual void ClearCustomDataPoints() { }

		internal virtual void AddDataPoint(DataPoint dataPoint) { }

		internal virtual void RemoveName()
		{
			if (_text != null)
			{
				_text.CleanData();
				_text = null;
			}
		}

		internal virtual bool SupportCustomSizeDataLabel() => true;

		/// <summary>
		/// Copies only the base fields: index, shape properties, error bars, name text and label
		/// range. Subclasses add their own state on the new instance from CreateInstance.
		/// </summary>
		internal virtual Series Clone(ChartObject chartObject)
		{
			var series = CreateInstance();
			series._idx = _idx;
			series.seriesShapeProperties = seriesShapeProperties?.Clone(seriesShapeProperties.Mutable);
			series._errorBarsList = _errorBarsList.Clone();
			series._text = _text?.Clone(true);
			series._dataLabelsRange = (Data.StringDataSource)_dataLabelsRange?.Clone(true);
			return series;
		}

		internal virtual void DumpData(Series target)
		{
			_text?.DumpData(target._text);
			_dataLabelsRange?.DumpData(target._dataLabelsRange);
		}

		internal virtual Series Duplicate(ChartObject chartObject) => Clone(chartObject);

		/// <summary>
		/// A negative index gives an empty string, which GetDataPointTooltip turns into the
		/// no-data-point message. Otherwise the value is formatted with the value source's linked
		/// number format.
		/// </summary>
		internal virtual string GetDataPointTooltipText(ChartObject chartObject, int dataPointIndex)
		{
			if (dataPointIndex < 0)
			{
				return string.Empty;
			}

			var linkedFormat = this.GetValueSource()
												 .GetLinkedNumberFormat();
			var value = this.GetNumberValues()
											.GetValue(dataPointIndex);

			return LinkedNumberFormat
						 .Format(chartObject.Worksheet.Workbook, value._value, ref linkedFormat)
						 .Text;
		}

		internal virtual string GetDataPointTooltip(ChartHitTestResult chartHitTestResult)
		{
			var chartObject = chartHitTestResult.ChartObjectHit;
			var chart = chartHitTestResult.ChartHit;
			var dataPointIndex = chartHitTestResult.DataPointIndex;

			var dataPointValueDisplayName = this.GetDataPointTooltipText(chartObject, dataPointIndex);
			var seriesDisplayName = chartObject.GetSeriesDisplayName(chartHitTestResult);

			if (string.IsNullOrEmpty(dataPointValueDisplayName))
			{
				var localizedText = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Series.NoDataPoint", null);
				return string.Format(localizedText, seriesDisplayName);
			}

			var categoryDisplayName = chartObject.GetPointDisplayName(chart, this, dataPointIndex);
			{
				var localizedText = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Series.DataPoint", null);
				return string.Format(localizedText, seriesDisplayName, categoryDisplayName, dataPointValueDisplayName);
			}
		}

		/// <summary>
		/// In category mode the entry is named by its one-based position, so index 0 shows as 1.
		/// Otherwise it shows the series' display name.
		/// </summary>
		internal virtual string GetLegendEntryTooltip(ChartHitTestResult chartHitTestResult)
		{
			var chartObject = chartHitTestResult.ChartObjectHit;
			var isDisplayCategory = chartObject.PlotArea.ShowCategoryInLegend(chartObject);
			if (isDisplayCategory)
			{
				var localizedText = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Legend.Entry.Category", null);
				return string.Format(localizedText, chartHitTestResult.Index + 1);
			}
			else
			{
				var localizedText = GrapeCity.Spreadsheet.Localization.Localizer.Chart.GetLocalizedText("Tooltip.Legend.Entry", null);
				return string.Format(localizedText, chartHitTestResult.ChartObjectHit.GetSeriesDisplayName(chartHitTestResult));
			}
		}

		#region IChartElementOwner

		public TextDocument GetAutoTextDocument(ChartObject chartObject) => null;

		#endregion

		/// <summary>
		/// The range is inclusive: 0 and 0.5 pass, and 0.6 or any negative value fails.
		/// </summary>
		internal virtual bool IsValidBackward(double value)
		{
			return 0 <= value && value <= 0.5;
		}
		public void OnUpdatedText() { }

		/// <summary>
		/// Resets the series-wide label layout first, then the layout of each point label that
		/// exists for the current point count.
		/// </summary>
		internal void ResetDataLabelsLayout()
		{
			if (this.DataLabels != null)
			{
				var dataLabels = this.DataLabels;
				dataLabels.ResetLayout(this);

				var dataPointCount = this.GetDataPointCount();
				for (int i = 0; i < dataPointCount; i++)
				{
					if (dataLabels.TryGet(i, out var dataLabel))
					{
						dataLabel.ResetLayout(this);
					}
				}
			}
		}

		internal static MarkerStyle AutoMarkerStyle = MarkerStyle.Auto;

		internal virtual bool HasLineDataPointSetting(ChartObject chartObject, Chart chart, int customDataPointIndex) => false;

		internal virtual void InitializeVaryColorDataLabels(ChartObject chartObject, bool keepCustomSettings = false) { }

		internal virtual Reference GetDataRange()
		{
			return Reference.Empty;
		}

		/// <summary>
		/// Works like ClearToMatchStyle with keepCustomSettingsOnly always false, and leaves data
		/// labels and error bars untouched.
		/// </summary>
		internal void ClearToMatchColorStyle(ChartObject chartObject, Chart chart)
		{
			var marker = this.Marker;
			marker?.ClearToMatchStyle(chartObject, chart, this, keepCustomSettingsOnly: false, dataPointIndex: -1);

			var trendlineCount = TrendlineCount;
			for (int i = 0; i < trendlineCount; i++)
			{
				var trendline = GetTrendline(i);
				trendline.ClearToMatchStyle(chartObject, chart, this, keepCustomSettingsOnly: false);
			}

			// customDataPoint
			var dataPointCount = GetCustomDataPointCount();
			for (int i = 0; i < dataPointCount; i++)
			{
				var dataPoint = GetCustomDataPoint(i);
				dataPoint.ClearToMatchColorStyle(chartObject, chart, this);
				ClearToMatchStyle(chart, dataPoint);

				marker = dataPoint.Marker;
				marker?.ClearToMatchStyle(chartObject, chart, this, keepCustomSettingsOnly: false, dataPointIndex: dataPoint.Index);
			}
			chart.ClearToMatchColorStyle(chartObject, this);
		}
	}
}
