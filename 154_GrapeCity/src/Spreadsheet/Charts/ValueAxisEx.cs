/*
 * Represents a chart value axis that holds min, max, major unit and minor unit scaling, reads and
 * writes them as c:valScaling, and builds the display-units label shape when painting. NaN marks
 * an automatic value: Initialize and ImportValueScaling set min and max to NaN, and export omits
 * any value IsAuto reports as automatic. Label text goes through IValueAxis.GetUnitLabel and
 * SetUnitLabel, while formula access and manual label layout are inert. Default text and style
 * formatting use the CategoryAxis element rather than ValueAxis.
 */
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Drawing;
namespace GrapeCity.Spreadsheet.Charts
{
	internal class ValueAxisEx : AxisEx, IValueAxis
	{
		private double _max;
		private double _min;
		private double _majorUnit;
		private double _minorUnit;

		public ValueAxisEx()
		{
		}

		public double Max
		{
			get
			{
				return this._max;
			}
			set
			{
				_max = value;
			}
		}

		public double Min
		{
			get
			{
				return this._min;
			}
			set
			{
				_min = value;
			}
		}

		public double MajorUnit
		{
			get
			{
				return _majorUnit;
			}
			set
			{
				_majorUnit = value;
			}
		}

		public double MinorUnit
		{
			get
			{
				return _minorUnit;
			}
			set
			{
				_minorUnit = value;
			}
		}

		private protected override ChartElement ChartElement
		{
			get
			{
				return ChartElement.ValueAxis;
			}
		}

		/// <summary>
		/// The cross layout for this axis comes from the context's category axis layout.
		/// </summary>
		private protected override ChartAxisLayout GetCrossAxisLayout(ChartPaintingContext context)
		{
			return context.GetCategoryAxisLayout();
		}

		/// <summary>
		/// Manual layout for the display-units label is not stored: get returns null and set
		/// discards the value.
		/// </summary>
		ManualLayout IValueAxis.DisplayUnitLayout
		{
			get
			{
				return null;
			}
			set
			{
			}
		}

		/// <summary>
		/// Returns explicit label text when it is non-empty. With no text document, it returns the
		/// unit's display name only if autoRotation1 is set. Otherwise, including a document with
		/// empty text, it returns null.
		/// </summary>
		string IValueAxis.GetUnitLabel(Workbook workbook, ChartObject chartObject)
		{
			TextDocument txBody = _units._unitsLabel.GetText(workbook, chartObject, out bool autoRotation1, ChartElement.Title);
			if (txBody != null)
			{
				var res1 = txBody.Text;
				if (!string.IsNullOrEmpty(res1))
					return res1;
			}
			else if (autoRotation1)
				return _units._unit.GetDisplayAxisUnit();

			return null;
		}

		void IValueAxis.SetUnitLabel(string text)
		{
			var t = _units._unitsLabel.Text;
			// The ChartText and TextDocument are created only when needed, so clearing an absent
			// label with null allocates nothing.
			if (t == null)
			{
				if (text == null)
					return;
				_units._unitsLabel.Text = t = new Data.ChartText();
				t.TextDocument = new TextDocument();
			}

			t.TextDocument.Text = text;
		}

		public override TextDocument GetTextFormat(ChartPaintingContext context)
		{
			// A cached _displayedTxPr is returned as is. Otherwise the base format's first
			// paragraph is aligned by axis position: right for Left, left for None. Other
			// positions keep the base alignment.
			if (_displayedTxPr == null)
			{
				var tb = base.GetTextFormat(context);
				var pos = context.GetAxisPosition(this);

				if (tb.ParagraphCount > 0)
				{
					switch (pos)
					{
						case Position.Left:
							tb[0].TextAlign = TextAlign.Right;
							break;
						case Position.None:
							tb[0].TextAlign = TextAlign.Left;
							break;
					}
				}

				return tb;
			}

			return _displayedTxPr;
		}

		internal override void Initialize(bool secondary)
		{
			// Defaults are outside tick marks, tick labels on and automatic (NaN) min and max.
			// Only a primary axis gets major gridlines; major and minor units are not reset.
			this._majorTickMark = this._minorTickMark = TickMark.Outside;
			if (!secondary)
				this._majorGridlines = ShapeProperties.Empty;
			this._hasTickLabels = true;
			_min = _max = double.NaN;
			this.Deleted = false;
		}

		/// <summary>
		/// Returns null when there is no units label. Otherwise it returns a selectable shape that
		/// cannot be rotated, resized or moved, styled with the AxisTitle shape properties.
		/// </summary>
		private protected override ChartElementShape PaintExtra(ChartPaintingContext context, IDrawingContext drawingContext)
		{
			DisplayUnitsShapeEx res = null;
			if (_units != null && _units._unitsLabel != null)
			{
				var chartObject = context.ChartObject;
				var plot = chartObject.PlotArea;
				var chart = plot.GetChartFromAxis(this);
				var spPr = chartObject.GetChartElementSpPr(ChartElement.AxisTitle, chart, _units._unitsLabel._spPr);

				res = new DisplayUnitsShapeEx(chartObject, this, _units, spPr);
				res.Selectable = true;
				res.CanRotate = false;
				res.CanSize = Sizing.None;
				res.CanMove = Moving.None;
			}

			return res;
		}

		private protected override NumberFormat GetLinkedNumberFormat(ChartObject chartObject, Chart chart)
		{
			// The number format comes from the visible series' processed value dimension.
			// Histogram series, or a missing dimension, fall back to the base format.
			SeriesEx series = (SeriesEx)((ChartEx)chart).GetVisibleSeries(out int _, null);
			if (series.SeriesLayout != SeriesLayout.Histogram)
			{
				ChartData data = series.ProcessedData;
				var nd = data.GetDimension(data.GetValueDimensionType(series.SeriesLayout));
				if (nd != null)
					return nd.GetLinkedNumberFormat();
			}

			return base.GetLinkedNumberFormat(chartObject, chart);
		}

		internal void ImportValueScaling(XmlReader reader)
		{
			// Captured before moving to attributes, because on an attribute node IsEmptyElement
			// reports false.
			bool isEmpty = reader.IsEmptyElement;
			// Min and max reset to automatic, but absent majorUnit or minorUnit attributes keep
			// their earlier values.
			_min = _max = double.NaN;
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					string val = reader.Value;
					switch (reader.LocalName)
					{
						// "auto" maps to NaN. Any other text is parsed with the invariant culture,
						// so "2.5" becomes 2.5 under any locale; unparsable text throws.
						case "min":
							if (val != "auto")
								_min = double.Parse(val, SpreadsheetHelper.InvariantCultureInfo);
							else
								_min = double.NaN;
							break;
						case "max":
							if (val != "auto")
								_max = double.Parse(val, SpreadsheetHelper.InvariantCultureInfo);
							else
								_max = double.NaN;
							break;
						case "majorUnit":
							if (val != "auto")
								_majorUnit = double.Parse(val, SpreadsheetHelper.InvariantCultureInfo);
							else
								_majorUnit = double.NaN;
							break;
						case "minorUnit":
							if (val != "auto")
								_minorUnit = double.Parse(val, SpreadsheetHelper.InvariantCultureInfo);
							else
								_minorUnit = double.NaN;
							break;
					}
				} while (reader.MoveToNextAttribute());
			}

			// Only a non-empty element has remaining content for IgnoreReadingElement to consume.
			if (!isEmpty)
				reader.IgnoreReadingElement();
		}

		private protected override void ExportCore(XmlWriter writer, PackagePart packagePart,
			ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			writer.WriteStartElement(prefix, "valScaling", null);
			if (!IsAuto(_min))
				writer.WriteAttributeString("min", _min.ToString(SpreadsheetHelper.InvariantCultureInfo));
			if (!IsAuto(_max))
				writer.WriteAttributeString("max", _max.ToString(SpreadsheetHelper.InvariantCultureInfo));
			// Units are written only when positive, so a majorUnit of 0 or less is omitted, the
			// same as an automatic one.
			if (!IsAuto(_majorUnit) && _majorUnit > 0)
				writer.WriteAttributeString("majorUnit", _majorUnit.ToString(SpreadsheetHelper.InvariantCultureInfo));
			if (!IsAuto(_minorUnit) && _minorUnit > 0)
				writer.WriteAttributeString("minorUnit", _minorUnit.ToString(SpreadsheetHelper.InvariantCultureInfo));

			writer.WriteEndElement();//c:valScaling
			
			// valScaling is written ahead of the base axis content.
			base.ExportCore(writer, packagePart, context, parent, ref rImageId, prefix);
		}

		string IValueAxis.GetUnitLabelFormula(bool isA1)
		{
			return null;
		}

		void IValueAxis.SetUnitLabelFormula(bool isA1, string formula, ChartObject chartObject)
		{
		}

		private protected override Axis CreateInstance()
		{
			return new ValueAxisEx();
		}

		public override Axis Clone()
		{
			// The four scaling fields are copied onto the instance produced by the base clone.
			var axis = (ValueAxisEx)base.Clone();
			axis._majorUnit = this._majorUnit;
			axis._minorUnit = this._minorUnit;
			axis._max = this._max;
			axis._min = this._min;

			return axis;
		}

		public override TextDocument GetAutoTextDocument(ChartObject chartObject)
		{
			var t = chartObject.Style.GetDefaultTextFormat(ChartElement.CategoryAxis, chartObject.Worksheet.Workbook, chartObject);
			chartObject.PrepareAutoTextDocument(t);
			return t;
		}
		
		internal override void UpdateAreaTextFormat(ChartObject chartObject, TextFormat defaultFormat)
		{
			TextDocument = chartObject.MergeAreaTextFormat(TextDocument, defaultFormat, ChartElement.CategoryAxis);
			// The display-units label is merged separately with the AxisTitle element before the
			// base update runs.
			AxisExTittle displayUnitTitle = this._units._unitsLabel;
			if (displayUnitTitle != null)
				displayUnitTitle.TextDocument = chartObject.MergeAreaTextFormat(displayUnitTitle.TextDocument, defaultFormat, ChartElement.AxisTitle);
			base.UpdateAreaTextFormat(chartObject, defaultFormat);
		}

		internal override ChartElement GetDefaultStyleAxisElement()
		{
			return ChartElement.CategoryAxis;
		}
	}
}
