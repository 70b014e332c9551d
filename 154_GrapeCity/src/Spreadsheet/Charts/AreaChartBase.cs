/*
 * Holds what all area charts share: the grouping, the ids of the category and value axes, optional
 * drop lines and the vary-colors flag. Grouping drives several answers: Stacked100 makes a 100%
 * chart that starts from zero and prefers compact axes, both stacked groupings turn off trendlines
 * and draw blanks as zero, and each grouping picks how the axis range is computed. ImportNode
 * reads one child element of the chart XML per call, and ExportNode writes them back in schema
 * order, ending with both axis ids. Clone copies this state onto the clone made by the base class.
 */
using GrapeCity.Drawing;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet.Charts.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	internal abstract class AreaChartBase : Chart<AreaSeries>
	{
		/// <summary>
		/// Category and value axis ids. They start as int.MinValue until an axId import or
		/// SetValueAxis/SetCategoryAxis assigns them.
		/// </summary>
		private protected int _catAxId;

		private protected int _valAxId;

		/// <summary>
		/// When this is null, no dropLines element is exported.
		/// </summary>
		private ShapeProperties _dropLines;

		private protected Grouping _grouping;

		private bool _varyColors;

		internal override DataLabelVisibilities SupportedDataLabelVisibilities
		{
			get
			{
				return DataLabelVisibilities.SeriesName | DataLabelVisibilities.CategoryName | DataLabelVisibilities.Value | DataLabelVisibilities.LegendKey | DataLabelVisibilities.LeaderLines | DataLabelVisibilities.ValueFromCells;
			}
		}

		internal Grouping Grouping
		{
			get
			{
				return this._grouping;
			}
			set
			{
				this._grouping = value;
			}
		}

		internal override ShapeProperties DropLines
		{
			get
			{
				return this._dropLines;
			}
			set
			{
				this._dropLines = value;
			}
		}

		internal override int CategoryAxisId
		{
			get
			{
				return this._catAxId;
			}
		}

		internal override int ValueAxisId
		{
			get
			{
				return this._valAxId;
			}
		}

		internal sealed override bool VaryByCategories(ChartObject chartObject)
		{
			return false;
		}

		internal override bool VaryColors
		{
			get
			{
				return this._varyColors;
			}
			set
			{
				this._varyColors = value;
			}
		}

		internal override bool Is100PercentChart
		{
			get
			{
				return this._grouping == Grouping.Stacked100;
			}
		}

		internal override bool ShowFromZero
		{
			get
			{
				return this._grouping == Grouping.Stacked100;
			}
		}

		internal override bool FillableSeries
		{
			get
			{
				return true;
			}
		}

		internal override bool PaintBeforeAxis
		{
			get
			{
				return true;
			}
		}

		internal override bool IsSupportedMarker
		{
			get
			{
				return false;
			}
		}

		public AreaChartBase()
		{
			// Both ids share one sentinel, so a chart that was never bound to axes matches no real
			// axis id in IsShownInValueAxis.
			this._catAxId = (this._valAxId = int.MinValue);
		}

		internal override bool IsDisplayNaAsEmpty(ChartObject chartObject)
		{
			return true;
		}

		private protected override AreaSeries CreateSeries()
		{
			return new AreaSeries();
		}

		internal override bool SupportCategoryDateAxis
		{
			get
			{
				return true;
			}
		}

		internal override Chart.CompactAxis PreferCompactAxis
		{
			get
			{
				if (this._grouping != Grouping.Stacked100)
				{
					return Chart.CompactAxis.None;
				}
				return Chart.CompactAxis.Both;
			}
		}

		internal override bool IsShownInValueAxis(IValueAxis axis)
		{
			return this.ValueAxisId == axis.Id;
		}

		internal override void Initialize(ChartObject chartObject, ChartType chartType)
		{
			// The flag is reset before the base initialization runs, so a reused chart does not
			// keep a vary-colors value imported earlier.
			this._varyColors = false;
			base.Initialize(chartObject, chartType);
		}

		private protected override void ImportNode(XmlReader reader, PackagePart packagePart, ImportContext context, ChartObject chartObject)
		{
			string text = reader.LocalName;
			switch (text)
			{
				case "axId":
					// Every axId element goes through the same helper with both ids passed by
					// reference. This matches the export, which writes the category id first and
					// the value id second.
					ImportAxId(reader, ref this._catAxId, ref this._valAxId);
					return;
				case "dLbls":
					(this._dLbls = new DataLabels()).Import(reader, packagePart, context);
					return;
				case "dropLines":
					this._dropLines = reader.ReadShapePropertiesFromSpPrChild(packagePart, context);
					return;
				case "grouping":
					this._grouping = reader.ReadGrouping();
					return;
				case "ser":
					AreaSeries areaSeries = new AreaSeries();
					areaSeries.Import(reader, packagePart, context, chartObject);
					this.AddSeries(areaSeries);
					return;
				case "varyColors":
					this._varyColors = reader.GetValAttributeAsBoolean(true);
					return;
				default:
					// Unknown child elements are skipped, so the reader moves on and import
					// continues.
					OpenXmlHelper.IgnoreReadingElement(reader);
					return;
			}
		}

		private protected override void ExportNode(XmlWriter writer, PackagePart packagePart, ExportContext context, GraphicFrame parent, ref int rImageId, string prefix = "c")
		{
			// The writes follow the areaChart child order of the chart schema: grouping,
			// varyColors, ser, dLbls, dropLines, then axId.
			OpenXmlHelper.WritePropertyWithVal(writer, "grouping", this._grouping.GetGrouping(), prefix);
			// Only a false value is written. A true value leaves the element out.
			if (!this._varyColors)
			{
				OpenXmlHelper.WritePropertyWithVal(writer, "varyColors", "0", prefix);
			}
			int count = this.Count;
			int i = 0;
			while (i < count)
			{
				this[i].Export(writer, packagePart, context, parent, this, ref rImageId, prefix, "ser");
				i++;
			}
			if (this._dLbls != null)
			{
				this._dLbls.Export(writer, packagePart, context, parent, this, ref rImageId, prefix, "dLbls");
			}
			if (this._dropLines != null)
			{
				writer.WriteStartElement(prefix, "dropLines", null);
				this._dropLines.Export(writer, packagePart, context, ref rImageId, parent, false, "spPr", prefix);
				writer.WriteEndElement();
			}
			OpenXmlHelper.WritePropertyWithVal(writer, "axId", this._catAxId, prefix);
			OpenXmlHelper.WritePropertyWithVal(writer, "axId", this._valAxId, prefix);
		}

		internal override void UpdateAxisMinMaxValues(ChartObject chartObject, ref double min, ref double max, IValueAxis axis, Size chartSize)
		{
			// Percent and any other unlisted grouping leave min and max as they came in.
			switch (this._grouping)
			{
				case Grouping.Standard:
				{
					base.UpdateAxisMinMaxValues(chartObject, ref min, ref max, axis, chartSize);
					break;
				}
				case Grouping.Stacked:
				{
					// Both stacked groupings use the same stacking helper and differ only in the
					// flag, which is true for Stacked100.
					LineChartBase.UpdateMinMaxValuesStack<AreaSeries>(this, ref min, ref max, false, axis);
					break;
				}
				case Grouping.Stacked100:
				{
					LineChartBase.UpdateMinMaxValuesStack<AreaSeries>(this, ref min, ref max, true, axis);
					break;
				}
			}
		}

		/// <summary>
		/// Binding one axis also takes the other id from its crossing axis. For example, a value
		/// axis with id 5 that crosses axis 3 gives _valAxId 5 and _catAxId 3.
		/// </summary>
		internal override void SetValueAxis(IValueAxis primaryValueAxis)
		{
			this._valAxId = primaryValueAxis.Id;
			this._catAxId = primaryValueAxis.CrossAx;
		}

		/// <summary>
		/// This mirrors SetValueAxis: the category axis gives its own id, and the axis it crosses
		/// becomes the value axis.
		/// </summary>
		internal override void SetCategoryAxis(Axis primaryCategoryAxis)
		{
			this._catAxId = primaryCategoryAxis.Id;
			this._valAxId = primaryCategoryAxis.CrossAx;
		}

		internal override bool SupportTrendline()
		{
			Grouping grouping = this._grouping;
			return grouping != Grouping.Stacked && grouping != Grouping.Stacked100;
		}

		internal override Chart Clone(ChartObject chartObject, bool includeSeries)
		{
			AreaChartBase areaChartBase = (AreaChartBase)base.Clone(chartObject, includeSeries);
			areaChartBase._catAxId = this._catAxId;
			areaChartBase._valAxId = this._valAxId;
			areaChartBase._grouping = this._grouping;
			ShapeProperties dropLines = this._dropLines;
			// The drop lines are cloned with their Mutable flag, so the copy does not share the
			// ShapeProperties instance.
			areaChartBase._dropLines = ((dropLines != null) ? dropLines.Clone(this._dropLines.Mutable) : null);
			areaChartBase._varyColors = this._varyColors;
			return areaChartBase;
		}

		internal override DataLabelPosition GetDataLabelPosition(DataLabelPosition dataLabelPosition, AutoShapeType shapeType)
		{
			// Unspecified resolves to Center, the only position that SupportDataLabelPosition
			// accepts.
			if (dataLabelPosition != DataLabelPosition.Unspecified)
			{
				return dataLabelPosition;
			}
			return DataLabelPosition.Center;
		}

		internal override bool SupportDataLabelPosition(DataLabelPosition position)
		{
			return position == DataLabelPosition.Center;
		}

		internal override DisplayBlanksAs GetDisplayBlankAs(ChartObject chartObject)
		{
			Grouping grouping = this._grouping;
			// Stacked groupings draw blanks as zero. Other groupings defer to the base setting.
			if (grouping != Grouping.Stacked && grouping != Grouping.Stacked100)
			{
				return base.GetDisplayBlankAs(chartObject);
			}
			return DisplayBlanksAs.Zero;
		}
	}
}
