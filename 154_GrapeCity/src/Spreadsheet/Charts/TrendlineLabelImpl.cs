/*
 * Specializes the data-label wrapper for a trendline label, redirecting text, formatting, layout,
 * number format, formula and deletion to the TrendlineLabel of one trendline of the series. The
 * trendline is picked from the series' Trendlines by _dataPointIndex. Most writers call
 * GetOrCreateTrendlineLabel, so the label exists, with the chart style applied, before it changes.
 * Rich text edits pass through EnsureChartTextData and then map flat character offsets to
 * paragraph, run and offset positions. Options a trendline label does not keep, such as position,
 * separator and the show flags, read as default and ignore writes.
 */
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.CalcEngine;


namespace GrapeCity.Spreadsheet.Charts
{
	internal sealed class TrendlineLabelImpl : DataLabelImpl
	{
		/// <summary>
		/// Looked up on every access from the series' trendline array by _dataPointIndex.
		/// </summary>
		private Trendline Trendline => _series.Trendlines._innerArray[_dataPointIndex];

		public TrendlineLabelImpl(ChartObject chartObject, Chart chart, Series series, int chartIndex, int seriesIndex, int dataPointIndex)
			: base(chartObject, chart, series, chartIndex, seriesIndex, dataPointIndex)
		{
		}

		private GrapeCity.Spreadsheet.Charts.Data.ChartText EnsureChartTextData()
		{
			var labelObj = GetOrCreateTrendlineLabel();
			var chartText = labelObj._tx;
			// 若 chartText 為 null 則從 Text 屬性初始化
			if (chartText == null)
			{
				// Captured before GetOrCreateLabelChartText runs, then written into the new text
				// document.
				var text = base.Text;
				chartText = GetOrCreateLabelChartText();
				chartText.TextDocument.Text = text;
			}
			return chartText;
		}

		#region IDataLabel

		public override void OnUpdatedTextFormat(TextFormat textFormat, int start, int length)
		{
			var chartText = EnsureChartTextData();
			var textDocument = chartText.TextDocument;
			// Converts the flat character range into start and end paragraph, run and offset
			// positions for ApplyRangeFormat.
			textDocument.FindPosition(start, length, out int startPara, out int startRun, out int startOffset, out int endPara, out int endRun, out int endOffset);
			textDocument.ApplyRangeFormat(textFormat, startPara, startRun, startOffset, endPara, endRun, endOffset);
		}

		public override TextFormat GetTextFormat(int start, int length)
		{
			var chartText = EnsureChartTextData();
			var textDocument = chartText.TextDocument;
			textDocument.FindPosition(start, length, out int startPara, out int startRun, out _, out int endPara, out int endRun, out _);
			// If either end gives a negative paragraph, no format is returned.
			if (startPara >= 0 && endPara >= 0)
			{
				return textDocument.GetRangeFormat(startPara, startRun, endPara, endRun);
			}
			return null;
		}

		public override void Insert(string text, int start, int length)
		{
			var chartText = EnsureChartTextData();
			var textDocument = chartText.TextDocument;
			textDocument.FindPosition(start, length, out int startPara, out int startRun, out int startOffset, out int endPara, out int endRun, out int endOffset);
			// Negative positions leave the text unchanged.
			if (startPara >= 0 && endPara >= 0)
			{
				textDocument.ReplaceRange(text, startPara, startRun, startOffset, endPara, endRun, endOffset);
			}
		}

		public override ShapeProperties ShapeProperties
		{
			// Getters read without creating the label and give null when none exists; setters
			// create it first.
			get => Trendline.TrendlineLbl?.ShapeProperties;
			set
			{
				var labelObj = GetOrCreateTrendlineLabel();
				labelObj.ShapeProperties = value;
			}
		}

		public override TextDocument TextDocument
		{
			get => Trendline.TrendlineLbl?.TextDocument;
			set
			{
				var labelObj = GetOrCreateTrendlineLabel();
				labelObj.TextDocument = value;
			}
		}

		private protected override IChartFormatOwner GetOrCreateLabel()
		{
			var labelObj = GetOrCreateTrendlineLabel();
			return labelObj;
		}

		private TrendlineLabel GetOrCreateTrendlineLabel()
		{
			var trendline = this.Trendline;
			if (trendline.TrendlineLbl == null)
			{
				var label = trendline.TrendlineLbl = new();
				label.ApplyChartStyle(_chartObject);
			}
			return trendline.TrendlineLbl;
		}

		private protected override Shape GetLabelShape()
		{
			var m = _chartObject.PaintMeasuringChart(true);
			var shape = m.FindTrendLineLabelShape(_seriesIndex, _dataPointIndex);
			return shape;
		}

		public override string Text
		{
			get => base.Text;
			set
			{
				// A null value is applied only to an existing label, so clearing text never
				// creates one; any other value creates the label as needed.
				var labelObj = (value == null) ? Trendline.TrendlineLbl : GetOrCreateTrendlineLabel();
				if (labelObj != null)
				{
					// SetText receives the label's _tx by reference, along with the label's text
					// document.
					ChartText.SetText(ref labelObj._tx, value, labelObj.TextDocument);
					NotifyUI();
				}
			}
		}
		private protected override bool IsSupportResize => true;

		private protected override ManualLayout Layout
		{
			get => Trendline.TrendlineLbl?._layout;
			set => SetLabelLayout(value);
		}

		/// <summary>
		/// The Layout setter lands here and creates the label when needed, so the layout has an
		/// owner.
		/// </summary>
		private protected override void SetLabelLayout(ManualLayout layout)
		{
			var label = GetOrCreateTrendlineLabel();
			label._layout = layout;
		}

		private protected override LinkedNumberFormat GetNumberFormat()
		{
			// Without a label, the default linked number format is reported and nothing is
			// created.
			if (Trendline.TrendlineLbl != null)
				return Trendline.TrendlineLbl._numFmt;
			return LinkedNumberFormat.Default;
		}

		private protected override void SetNumberFormat(LinkedNumberFormat numberFormat)
		{
			var label = GetOrCreateTrendlineLabel();
			label._numFmt = numberFormat;
		}

		public override DataLabelPosition Position
		{
			// Always reports Unspecified, whatever is set.
			get => DataLabelPosition.Unspecified;
			set
			{
				//Do nothing
			}
		}

		private protected override GrapeCity.Spreadsheet.Charts.Data.ChartText GetOrCreateLabelChartText()
		{
			var labelObj = GetOrCreateTrendlineLabel();
			if (labelObj._tx == null)
			{
				labelObj._tx = new GrapeCity.Spreadsheet.Charts.Data.ChartText();
			}
			// A ChartText without a text document is given the result of cloning the label's text
			// document.
			if (labelObj._tx.TextDocument == null)
			{
				labelObj._tx.TextDocument = labelObj.TextDocument.Clone();
			}
			return labelObj._tx;
		}

		private protected override GrapeCity.Spreadsheet.Charts.Data.ChartText GetLabelChartText()
		{
			return Trendline.TrendlineLbl?._tx;
		}

		/// <summary>
		/// Returns whether a label existed. Removal also detaches its text source from the calc
		/// engine and turns off the equation and R-squared display.
		/// </summary>
		private protected override bool DeleteLabel()
		{
			var trendline = Trendline;
			if (trendline.TrendlineLbl != null)
			{
				(trendline.TrendlineLbl._tx)?.DetachFromCalcEngine();
				trendline.TrendlineLbl = null;
				trendline.DisplayEquation = false;
				trendline.SetDisplayRSquare(_chartObject, false);
				return true;
			}
			return false;
		}

		private protected override void SetFormula(string formula, bool isA1)
		{
			// A null or empty formula counts as no formula.
			var hasFormula = !string.IsNullOrEmpty(formula);

			var labelObj = GetOrCreateTrendlineLabel();

			var dataSource = labelObj._tx;
			// Without a source attached to the calc engine, a formula creates a new ChartText from
			// it, or clears the existing one's text document, and then attaches it. An empty
			// formula in this state changes nothing.
			if (dataSource == null || !dataSource.IsAttachedToCalcEngine())
			{
				if (hasFormula)
				{
					if (dataSource == null)
					{
						labelObj._tx = dataSource = new GrapeCity.Spreadsheet.Charts.Data.ChartText(formula);
					}
					else
					{
						dataSource.TextDocument = null;
					}
					ChartHelper.AttachFormulaDataSource<GrapeCity.Spreadsheet.Charts.Data.StringValue>(this._chartObject, dataSource, formula, isA1);
				}
			}
			else
			{
				// An already attached source only gets new references: the A1 form through
				// SetRefersTo with 0, 0, and R1C1 through RefersToR1C1.
				if (isA1)
					dataSource.SetRefersTo(0, 0, formula);
				else
					dataSource.RefersToR1C1 = formula;
			}
		}


		/// <summary>
		/// These data-label options are not kept for a trendline label: they read as default (null
		/// or false) and drop writes.
		/// </summary>
		public override string Separator { get => default; set { } }
		public override bool ShowCategoryName { get => default; set { } }
		public override bool ShowLegendKey { get => default; set { } }
		public override bool ShowPercentage { get => default; set { } }
		public override bool ShowRange { get => default; set { } }
		public override bool ShowValue { get => default; set { } }
		public override bool ShowBubbleSize { get => default; set { } }
		public override bool ShowSeriesName { get => default; set { } }
		#endregion
	}
}
