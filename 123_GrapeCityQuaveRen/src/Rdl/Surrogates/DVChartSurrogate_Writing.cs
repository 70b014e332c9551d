/*
 * Writes a Chart model back out as report XML, mirroring the reading methods of this class.
 * WriteElement emits the chart's own properties and then delegates to WriteBarOption,
 * WritePlotArea, WriteGlobalLegend and WritePlot, which in turn call the axis, legend, overlay,
 * encoding and style helpers. Most properties are written only when they differ from a fixed
 * default or a value from Manager.Defaults, so a reader must apply the same default when an
 * element is missing. A few elements are written every time, among them DisplayTypeSelector,
 * Palette, axis Type and each plot's Config and Encodings. Element names match the names the
 * reader dispatches on, and most numbers go through XmlConvert or the invariant culture.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
	using PlotArea = GrapeCity.QuaveRen.PageReportModel.DV.PlotArea;
	using Axis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;
	using Elements = DataRegionSurrogateBase.Elements;

	partial class DVChartSurrogate
	{
		/// <summary>
		/// A null chart, or one with an empty name, produces no output at all. The order of the
		/// writes fixes the order of the child elements, and the Name attribute has to be written
		/// before any child element.
		/// </summary>
		protected override void WriteElement(XmlWriter writer, Chart element)
		{
			//Empty element should not be written to ReportML
			if (element == null || element.Name.Length == 0)
				return;
			writer.WriteDDStartElement( DataRegionSurrogateBase.Elements.DVChart, Manager );
			writer.WriteAttributeString("Name", element.Name);

			// Custom XML is written only when it has content.
			if (element.Custom.InnerXML.Length > 0)
				Write( writer, element.Custom );

			// DataElementName is left out when it is empty or equal to the chart name.
			if (element.DataElementName.Length > 0 && element.DataElementName != element.Name)
				writer.WriteElementString("DataElementName", element.DataElementName);
			if (element.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", element.DataElementOutput.ToString());

			WriteDataRegionProperties( writer, element );

			if (element.Filters != null && element.Filters.Count > 0)
				WriteUsingSurrogate( element.Filters, Elements.Filters, writer );
			WriteReportItemProperties(writer, element);

			// KeepTogether, PageBreakAtEnd and PageBreakAtStart are compared against the Manager
			// defaults and written only when they differ.
			if (element.KeepTogether != Manager.Defaults.KeepTogetherDefault)
				writer.WriteElementString("KeepTogether", System.Xml.XmlConvert.ToString(element.KeepTogether));

			// DisplayTypeSelector is always written, even at its default.
			writer.WriteElementString("DisplayTypeSelector", XmlConvert.ToString(element.DisplayTypeSelector));
			// Label is skipped when it is null or the empty-string expression.
			if (element.Label != null && element.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", (string)element.Label);

			if (element.LinkToChild.Length > 0)
				writer.WriteElementString("LinkToChild", element.LinkToChild);

			if (element.NoRows != ExpressionInfo.EmptyString)
				writer.WriteElementString("NoRows", (string)element.NoRows);

			if (element.PageBreakAtEnd != Manager.Defaults.PageBreakAtEndDefault)
				writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString( element.PageBreakAtEnd ));
			if (element.PageBreakAtStart != Manager.Defaults.PageBreakAtStartDefault)
				writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString( element.PageBreakAtStart ));

			// NewPage goes through the same DD writer as the chart's start element and is left out
			// when it is None.
			if (element.NewPage != StartNewPage.None)
				writer.WriteDDElementString( "NewPage", element.NewPage.ToString(), Manager);

			// Header and footer share one helper under different element names; a null option
			// writes nothing.
			WriteHeaderFooterSettings( writer, element.Header, "Header" );
			WriteHeaderFooterSettings( writer, element.Footer, "Footer" );

			WriteBarOption(element.Bar, writer);
			WritePlotArea( element.PlotArea, writer );
			WriteGlobalLegend( element.Legend, writer );

			// Palette is always written. CustomPalette is written only when it has colors, each as
			// a Color element whose text the reader parses back into an expression.
			writer.WriteElementString("Palette", element.Palette.ToString());
			if(element.CustomPalette != null && element.CustomPalette.Count > 0)
			{
				writer.WriteStartElement("CustomPalette");
				foreach(ExpressionInfo color in element.CustomPalette)
					writer.WriteElementString("Color", (string)color);
				writer.WriteEndElement();
			}

			// The Plots wrapper appears only when the chart has at least one plot.
			if(element.Plots != null && element.Plots.Count > 0)
			{
				writer.WriteStartElement( "Plots" );
				foreach (var plot in element.Plots)
					WritePlot(plot, writer);
				writer.WriteEndElement();
			}

			if(element.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", (string)element.ToolTip);

			// AccessibleDescription is written only when it is not empty.
			SurrogateBase<Chart>.WriteIf(writer, "AccessibleDescription", element.AccessibleDescription, IsNotEmpty);
			writer.WriteEndElement();//DVChart
		}

		/// <summary>
		/// Writes the Bar element whenever the option is not null, even if every value is skipped,
		/// which gives an empty &lt;Bar/&gt;. A value is skipped when it is null or NaN. NeckHeight
		/// is also skipped when it equals 1, and Overlap when it equals 0, both within
		/// double.Epsilon. The reader divides values above 1 by 100, so values stored as fractions,
		/// such as 0.75, read back unchanged.
		/// </summary>
		private void WriteBarOption(BarOption bar, XmlWriter writer)
		{
			if (bar == null) return;
			writer.WriteStartElement("Bar");

			if (bar.TopWidth.HasValue && !double.IsNaN(bar.TopWidth.Value))
				writer.WriteElementString("TopWidth", XmlConvert.ToString(bar.TopWidth.Value));
			if (bar.BottomWidth.HasValue && !double.IsNaN(bar.BottomWidth.Value))
				writer.WriteElementString("BottomWidth", XmlConvert.ToString(bar.BottomWidth.Value));
			if (bar.Width.HasValue && !double.IsNaN(bar.Width.Value))
				writer.WriteElementString("Width", XmlConvert.ToString(bar.Width.Value));
			if (bar.NeckHeight.HasValue && !double.IsNaN(bar.NeckHeight.Value) && System.Math.Abs(bar.NeckHeight.Value - 1d) > double.Epsilon)
				writer.WriteElementString("NeckHeight", XmlConvert.ToString(bar.NeckHeight.Value));
			if (bar.Overlap.HasValue && !double.IsNaN(bar.Overlap.Value) && System.Math.Abs(bar.Overlap.Value) > double.Epsilon)
				writer.WriteElementString("Overlap", XmlConvert.ToString(bar.Overlap.Value));
			writer.WriteEndElement();	//Bar
		}

		/// <summary>
		/// The legend Style is written directly, while TextStyle and TitleStyle are each written
		/// inside a wrapper and only when not null. Hidden is written only when true, Orientation
		/// when not Vertical, Position when not Right, and Wrapping only when false.
		/// </summary>
		private void WriteGlobalLegend(GlobalLegendOption legend, XmlWriter writer)
		{
			if (legend == null) return;
			writer.WriteStartElement("Legend");
			Write(writer, legend.Style);
			WriteStyle(writer, legend.TextStyle, "Text");
			WriteStyle( writer, legend.TitleStyle, "Title" );			
			if( legend.Hidden )
				writer.WriteElementString( "Hidden", XmlConvert.ToString( legend.Hidden ) );
			if (legend.Orientation != Orientation.Vertical)
				writer.WriteElementString("Orientation", legend.Orientation.ToString());
			if (legend.Position != Position.Right)
				writer.WriteElementString("Position", legend.Position.ToString());
			if (!legend.Wrapping)
				writer.WriteElementString("Wrapping", legend.Wrapping.ToString());

			writer.WriteEndElement();
		}

		/// <summary>
		/// The Axes and Legends wrappers are written only when their lists have entries. The
		/// PlotArea element itself is written for any plot area that is not null.
		/// </summary>
		private void WritePlotArea(PlotArea plotArea, XmlWriter writer)
		{
			if(plotArea == null)
				return;
			writer.WriteStartElement("PlotArea");
			Write(writer, plotArea.Style);
			if(plotArea.Axes != null && plotArea.Axes.Count > 0)
			{
				writer.WriteStartElement("Axes");
				foreach(var axis in plotArea.Axes)
					WriteAxis(axis, writer);
				writer.WriteEndElement(); // Axes
			}
			if(plotArea.Legends != null && plotArea.Legends.Count > 0)
			{
				writer.WriteStartElement("Legends");
				foreach(var legend in plotArea.Legends)
					WriteLegend(legend, writer);
				writer.WriteEndElement(); // Legends
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// IconColor is written only for Shape and Size legends, and only when set. MaxHeight and
		/// MaxWidth are left out when null, NaN or equal to the manager's default. Type is always
		/// written.
		/// </summary>
		private void WriteLegend(LegendOption legend, XmlWriter writer)
		{
			if(legend == null)
				return;
			writer.WriteStartElement("Legend");
			Write(writer, legend.Style);
			WriteTitleSettings( writer, legend.TitleStyle, legend.DefaultTitle, "Title" );
			WriteStyle( writer, legend.TextStyle, "Text" );
			if( legend.Hidden )
				writer.WriteElementString( "Hidden", XmlConvert.ToString( legend.Hidden ) );
			if( !string.IsNullOrEmpty( (string)legend.IconColor ) && (legend.Type == LegendType.Shape || legend.Type == LegendType.Size))
				writer.WriteElementString( "IconColor", (string)legend.IconColor );
			if( legend.Orientation != Orientation.Vertical )
				writer.WriteElementString( "Orientation", legend.Orientation.ToString() );
			if( legend.Position != Position.Right )
				writer.WriteElementString( "Position", legend.Position.ToString() );
			if( legend.MaxHeight.HasValue && !double.IsNaN(legend.MaxHeight.Value) && legend.MaxHeight.Value != Manager.Defaults.MaxWidthHeightDefault)
				writer.WriteElementString( "MaxHeight", XmlConvert.ToString( legend.MaxHeight.Value ) );
			if (legend.MaxWidth.HasValue && !double.IsNaN(legend.MaxWidth.Value) && legend.MaxWidth.Value != Manager.Defaults.MaxWidthHeightDefault)
				writer.WriteElementString( "MaxWidth", XmlConvert.ToString( legend.MaxWidth.Value ) );
			writer.WriteElementString( "Type", legend.Type.ToString() );
			
			// LegendRangeOptions appears only when there is at least one range, and each range
			// becomes one LegendRange child.
			var hasRangeSettings = legend.RangeOptions != null && legend.RangeOptions.Count > 0;
			if (hasRangeSettings)
			{
				writer.WriteStartElement("LegendRangeOptions");
				foreach(var range in legend.RangeOptions)
					WriteLegendRange(range, writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// AxisLine and Labels count as visible by default and the grids as hidden, so Visible is
		/// written only when a flag differs from that. LogBase is left out when it is 10, and
		/// OverlappingLabels when it is Rotate45. Plots is always written, as an empty element when
		/// the axis lists no plots.
		/// </summary>
		private void WriteAxis(Axis axis, XmlWriter writer)
		{
			if(axis == null)
				return;
			writer.WriteStartElement("Axis");
			WriteVisibleAndStyle(writer, axis.LineStyle, axis.AxisLine, "AxisLine", true );
			SurrogateBase<Chart>.WriteIf(writer, "Format", axis.Format, IsNotEmpty);
			if( axis.LabelAngle != 00 )
				writer.WriteElementString( "LabelAngle", XmlConvert.ToString( axis.LabelAngle ) );
			WriteVisibleAndStyle( writer, axis.LabelStyle, axis.Labels, "Labels", true );
			if( System.Math.Abs( axis.LogBase - 10d ) > double.Epsilon )
				writer.WriteElementString( "LogBase", XmlConvert.ToString( axis.LogBase ) );
			WriteVisibleAndStyle(writer, axis.MajorGridStyle, axis.MajorGrid, "MajorGrid", false );
			WriteVisibleAndStyle(writer, axis.MinorGridStyle, axis.MinorGrid, "MinorGrid", false );
			WriteAxisTicksStyle( writer, axis.MajorTickStyle, axis.MajorTicks, axis.MajorTickSize, "MajorTicks" );
			WriteAxisTicksStyle( writer, axis.MinorTickStyle, axis.MinorTicks, axis.MinorTickSize, "MinorTicks" );
			SurrogateBase<Chart>.WriteIf(writer, "Max", axis.Max, IsNotEmpty);
			SurrogateBase<Chart>.WriteIf(writer, "Min", axis.Min, IsNotEmpty);
			SurrogateBase<Chart>.WriteIf(writer, "MinorUnit", axis.MinorUnit, IsNotEmpty);
			SurrogateBase<Chart>.WriteIf(writer, "MajorUnit", axis.MajorUnit, IsNotEmpty);
			SurrogateBase<Chart>.WriteIf(writer, "Origin", axis.Origin, IsNotEmpty);
			if( axis.OverlappingLabels != AxisOverlappingLabels.Rotate45 )
				writer.WriteElementString( "OverlappingLabels", axis.OverlappingLabels.ToString() );
			writer.WriteStartElement( "Plots" );
			foreach (var plot in axis.Plots )
				writer.WriteElementString( "Plot", plot );
			writer.WriteEndElement();
			if( axis.Position != AxisPosition.Near )
				writer.WriteElementString( "Position", axis.Position.ToString() );
			if( axis.Reversed )
				writer.WriteElementString( "Reversed", XmlConvert.ToString(axis.Reversed) );
			if( axis.Scale != ValueScaleType.Linear )
				writer.WriteElementString( "Scale", axis.Scale.ToString() );
			Write(writer, axis.Style);
			// Text passes false as both the value and the default, so no Visible child is ever
			// written for it, only its style.
			WriteVisibleAndStyle(writer, axis.TextStyle, false, "Text", false);
			WriteTitleSettings( writer, axis.TitleStyle, axis.DefaultTitle, "Title" );
			// Type and DateMode are written on every axis.
			writer.WriteElementString("Type", axis.Type.ToString());
			writer.WriteElementString("DateMode", axis.DateMode.ToString());
			if(axis.MaxHeight.HasValue && !double.IsNaN(axis.MaxHeight.Value) && axis.MaxHeight.Value != Manager.Defaults.MaxWidthHeightDefault)
				writer.WriteElementString("MaxHeight", XmlConvert.ToString(axis.MaxHeight.Value));
			if(axis.MaxWidth.HasValue && !double.IsNaN(axis.MaxWidth.Value) && axis.MaxWidth.Value != Manager.Defaults.MaxWidthHeightDefault)
				writer.WriteElementString("MaxWidth", XmlConvert.ToString(axis.MaxWidth.Value));
			if( axis.Height.HasValue && !double.IsNaN( axis.Height.Value ) )
				writer.WriteElementString( "Height", XmlConvert.ToString( axis.Height.Value ) );
			if( axis.Width.HasValue && !double.IsNaN( axis.Width.Value ) )
				writer.WriteElementString( "Width", XmlConvert.ToString( axis.Width.Value ) );
			SurrogateBase<Chart>.WriteIf(writer, "LabelField", axis.LabelField, IsNotEmpty);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Config and Encodings are always written. plot.Config and plot.Encodings are used without
		/// a null check, so both must be set on every plot that is not null.
		/// </summary>
		private void WritePlot(Plot plot, XmlWriter writer)
		{
			if(plot == null)
				return;
			writer.WriteStartElement("Plot");
			writer.WriteElementString("Type", plot.Type.ToString());
			writer.WriteElementString("Name", plot.Name);
			if(plot.PlotChartType != PlotChartType.None)
				writer.WriteElementString("PlotChartType", plot.PlotChartType.ToString());
			if(plot.PlotChartSubtype != PlotChartSubtype.None)
				writer.WriteElementString("PlotChartSubtype", plot.PlotChartSubtype.ToString());
			writer.WriteStartElement("Config");
			// BarLines is written only when true, as are SwapAxes and UnpivotData.
			if (plot.Config.BarLines)
				writer.WriteElementString("BarLines", XmlConvert.ToString( plot.Config.BarLines ));
			// BarLineStyle is written even when it holds nothing.
			writer.WriteStartElement("BarLineStyle");
			Write(writer, plot.Config.BarLineStyle);
			writer.WriteEndElement();
			if( plot.Config.ClippingMode != ClippingMode.Clip )
				writer.WriteElementString( "ClippingMode", plot.Config.ClippingMode.ToString() );
			// Offset and InnerRadius are written only when positive, StartAngle when not 0, Sweep
			// when not 360, and Opacity and SymbolOpacity only when below 1.
			if( plot.Config.Offset > 0d )
				writer.WriteElementString( "Offset", XmlConvert.ToString( plot.Config.Offset ) );
			if( plot.Config.ShowNulls != ShowNulls.Gaps )
				writer.WriteElementString( "ShowNulls", plot.Config.ShowNulls.ToString() );
			// Only AxisMode is written, never the Radial flag the reader also accepts.
			if( plot.Config.AxisMode != AxisMode.Cartesian )
				writer.WriteElementString( "AxisMode", plot.Config.AxisMode.ToString() );
			if( plot.Config.StartAngle != 0 )
				writer.WriteElementString( "StartAngle", XmlConvert.ToString(plot.Config.StartAngle) );
			if( plot.Config.Sweep != 360 )
				writer.WriteElementString( "Sweep", XmlConvert.ToString( plot.Config.Sweep ) );
			if( plot.Config.InnerRadius > 0d )
				writer.WriteElementString( "InnerRadius", XmlConvert.ToString( plot.Config.InnerRadius ) );
			if( plot.Config.SwapAxes )
				writer.WriteElementString( "SwapAxes", XmlConvert.ToString( plot.Config.SwapAxes ) );
			if(plot.Config.LineAspect != LineAspect.Line)
				writer.WriteElementString("LineAspect", plot.Config.LineAspect.ToString());
			if(plot.Config.Opacity < 1.0)
				writer.WriteElementString( "Opacity", XmlConvert.ToString( plot.Config.Opacity ) );
			if(plot.Config.SymbolOpacity < 1.0)
				writer.WriteElementString("SymbolOpacity", XmlConvert.ToString(plot.Config.SymbolOpacity));
			Write(writer, plot.Config.Action);
			// The plot's bar goes through WriteBarOption, which skips null values; this matches
			// the reader's all-null starting bar for plots.
			WriteBarOption(plot.Config.Bar, writer);
			Write(writer, plot.Config.Style);
			WriteSymbolsSettings( writer, plot.Config.SymbolStyle, plot.Config.Symbols, plot.Config.SymbolShape );
			WriteTextConfig(writer, plot.Config.Text);
			WriteTooltipConfig(writer, plot.Config.Tooltip);
			if (plot.Config.Rules != null && plot.Config.Rules.Count > 0)
			{
				writer.WriteStartElement("Rules");
				foreach (var rule in plot.Config.Rules)
					WriteRule(rule, writer);
				writer.WriteEndElement();
			}
			if (plot.Config.Overlays != null && plot.Config.Overlays.Count > 0)
			{
				writer.WriteStartElement("Overlays");
				foreach (var overlay in plot.Config.Overlays)
					WriteOverlay(overlay, writer);
				writer.WriteEndElement();
			}
			if (plot.Config.CustomLabels != null && plot.Config.CustomLabels.Count > 0)
			{
				writer.WriteStartElement("CustomLabels");
				foreach (var label in plot.Config.CustomLabels)
					WriteCustomLabel(label, writer);
				writer.WriteEndElement();
			}
			if (plot.Config.Pointers != null && plot.Config.Pointers.Count > 0)
			{
				writer.WriteStartElement("Pointers");
				foreach (var pointer in plot.Config.Pointers)
					WritePointer(pointer, writer);
				writer.WriteEndElement();
			}
			if( plot.Config.UnpivotData )
				writer.WriteElementString("UnpivotData", XmlConvert.ToString(plot.Config.UnpivotData));

			writer.WriteEndElement(); // Config


			writer.WriteStartElement("Encodings");
			if(plot.Encodings.Values != null && plot.Encodings.Values.Count > 0)
			{
				writer.WriteStartElement("Values");
				foreach( var value in plot.Encodings.Values )
					WriteValueAggregateEncoding(value, "Value", writer);
				writer.WriteEndElement();
			}
			// The Values and Details wrappers are written only when their lists have entries.
			if(plot.Encodings.Details != null && plot.Encodings.Details.Count > 0)
			{
				writer.WriteStartElement("Details");
				foreach( var detail in plot.Encodings.Details )
					WriteEncoding( detail, "Detail", writer );
				writer.WriteEndElement();
			}

			// Category, Color, Shape and Size are single encodings, and WriteEncoding writes
			// nothing when one of them is null.
			WriteEncoding( plot.Encodings.Category, "Category", writer );
			WriteEncoding( plot.Encodings.Color, "Color", writer );
			WriteEncoding( plot.Encodings.Shape, "Shape", writer );
			WriteEncoding( plot.Encodings.Size, "Size", writer );

			if(plot.Encodings.Texts != null && plot.Encodings.Texts.Count > 0)
			{
				writer.WriteStartElement("Texts");
				foreach( var text in plot.Encodings.Texts )
					WriteTextAggregateEncoding( text, "Text", writer );
				writer.WriteEndElement();
			}
			writer.WriteEndElement(); // Encodings
			writer.WriteEndElement(); // Plot
		}

		/// <summary>
		/// Condition and Name are skipped when empty. RuleProperties is written only when there is
		/// at least one property.
		/// </summary>
		private void WriteRule(Rule rule, XmlWriter writer)
		{
			writer.WriteStartElement("Rule");
			if(!string.IsNullOrEmpty( (string)rule.Condition ))
				writer.WriteElementString("Condition", (string)rule.Condition);
			if(!string.IsNullOrEmpty( rule.Name ))
				writer.WriteElementString("Name", rule.Name);
			if (rule.RuleProperties != null && rule.RuleProperties.Count > 0)
			{
				writer.WriteStartElement("RuleProperties");
				foreach (var ruleProperty in rule.RuleProperties)
					WriteRuleProperty(ruleProperty, writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Type is always written. Display, Axis, DetailLevel, AggregateType, Start, End, Order,
		/// Period and the two forecast periods are compared against the Manager defaults and left
		/// out when equal.
		/// </summary>
		private void WriteOverlay(Overlay overlay, XmlWriter writer)
		{
            writer.WriteStartElement("Overlay");
			if (!string.IsNullOrEmpty(overlay.Name))
				writer.WriteElementString("Name", overlay.Name);
			writer.WriteElementString("Type", overlay.Type.ToString());
			if (overlay.Display != Manager.Defaults.OverlayDisplayDefault)
				writer.WriteElementString("Display", overlay.Display.ToString());

            Write(writer, overlay.Style);
			if(!string.IsNullOrEmpty( overlay.Field ))
				writer.WriteElementString("Field", overlay.Field);
			// Value may hold a double or the raw string the reader kept. It is written with
			// ToString, which uses the current culture, the same culture the reader's
			// double.TryParse applies.
			if (overlay.Value != null)
				writer.WriteElementString("Value", overlay.Value.ToString());
			if (!string.IsNullOrEmpty(overlay.LegendLabel))
				writer.WriteElementString("LegendText", overlay.LegendLabel);
			if (overlay.Axis != Manager.Defaults.OverlayAxisDefault)
				writer.WriteElementString("Axis", overlay.Axis.ToString());
			if (overlay.DetailLevel != Manager.Defaults.OverlayDetailLevelDefault)
				writer.WriteElementString("DetailLevel", overlay.DetailLevel.ToString());
			if (overlay.AggregateType != Manager.Defaults.OverlayReferenceLineAggregateTypeDefault)
				writer.WriteElementString("AggregateType", overlay.AggregateType.ToString());
			// Start, End and Intercept are formatted with the invariant culture, which the reader
			// also uses.
			if (overlay.Start != Manager.Defaults.OverlayStartEndDefault)
				writer.WriteElementString("Start", System.Convert.ToString(overlay.Start, System.Globalization.CultureInfo.InvariantCulture));
			if (overlay.End != Manager.Defaults.OverlayStartEndDefault)
				writer.WriteElementString("End", System.Convert.ToString(overlay.End, System.Globalization.CultureInfo.InvariantCulture));
			if (overlay.Order != Manager.Defaults.OverlayOrderPeriodDefault)
				writer.WriteElementString("Order", overlay.Order.ToString());
			if (overlay.Period != Manager.Defaults.OverlayOrderPeriodDefault)
				writer.WriteElementString("Period", overlay.Period.ToString());
			if (overlay.ForwardForecastPeriod != Manager.Defaults.OverlayForecastPeriodDefault)
				writer.WriteElementString("ForwardForecastPeriod", overlay.ForwardForecastPeriod.ToString());
			if (overlay.BackwardForecastPeriod != Manager.Defaults.OverlayForecastPeriodDefault)
				writer.WriteElementString("BackwardForecastPeriod", overlay.BackwardForecastPeriod.ToString());
			if (overlay.Intercept.HasValue)
				writer.WriteElementString("Intercept", System.Convert.ToString(overlay.Intercept, System.Globalization.CultureInfo.InvariantCulture));

			writer.WriteEndElement();
		}

		/// <summary>
		/// End is skipped when it is null or empty, and each needle width when it is zero.
		/// </summary>
		private void WritePointer(Pointer pointer, XmlWriter writer)
		{
			if(pointer == null)
				return;
			writer.WriteStartElement("Pointer");
			Write(writer, pointer.Style);
			if (pointer.End != null && !pointer.End.IsEmptyString)
                writer.WriteElementString("End",pointer.End.ToString());
			if(!pointer.NeedlePinWidth.IsZero)
                writer.WriteElementString("NeedlePinWidth", pointer.NeedlePinWidth.ToString());
			if(!pointer.NeedleWidth.IsZero)
                writer.WriteElementString("NeedleWidth", pointer.NeedleWidth.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// An offset is skipped when it is undefined or zero, and Text when it is null or empty.
		/// </summary>
		private void WriteCustomLabel(CustomLabel label, XmlWriter writer)
		{
			if(label == null)
				return;
			writer.WriteStartElement("CustomLabel");
			Write( writer, label.Style );
			if (!label.OffsetX.IsUndefined && !label.OffsetX.IsZero)
                writer.WriteElementString("OffsetX", label.OffsetX.ToString());
			if (!label.OffsetY.IsUndefined && !label.OffsetY.IsZero)
                writer.WriteElementString("OffsetY", label.OffsetY.ToString());
			if (label.Text != null && !label.Text.IsEmptyString)
				writer.WriteElementString("Text", label.Text.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// To is always written; Title is written only when it is not empty.
		/// </summary>
		private void WriteLegendRange(LegendRangeOption range, XmlWriter writer)
		{
			writer.WriteStartElement("LegendRange");
            writer.WriteElementString("To", range.To.ToString());
			if (!string.IsNullOrEmpty(range.Title))
				writer.WriteElementString("Title", range.Title);
			writer.WriteEndElement();
		}

		/// <summary>
		/// TargetProperty is always written; Value is written only when its text is not empty.
		/// </summary>
		private void WriteRuleProperty(RuleProperty property, XmlWriter writer)
		{
			writer.WriteStartElement("RuleProperty");
			writer.WriteElementString("TargetProperty", property.TargetProperty.ToString());
			if (!string.IsNullOrEmpty((string)property.Value))
				writer.WriteElementString("Value", property.Value.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// ConnectingLine is always written inside Text, even with no style and LinePosition at
		/// Auto. Offset is left out when it is zero within double.Epsilon.
		/// </summary>
		private void WriteTextConfig(XmlWriter writer, TextConfig textConfig)
		{
			if (textConfig == null)
				return;
			writer.WriteStartElement("Text");
			writer.WriteStartElement("ConnectingLine");
			Write(writer, textConfig.ConnectingLine);
			if(textConfig.LinePosition != LinePosition.Auto)
				writer.WriteElementString("LinePosition", textConfig.LinePosition.ToString());
			writer.WriteEndElement();
			if(System.Math.Abs(textConfig.Offset) > double.Epsilon)
				writer.WriteElementString("Offset", XmlConvert.ToString(textConfig.Offset));
			if (textConfig.OverlappingLabels != OverlappingLabels.Auto)
				writer.WriteElementString("OverlappingLabels", textConfig.OverlappingLabels.ToString());
			if (textConfig.TextPosition != TextPosition.Inside)
				writer.WriteElementString("TextPosition", textConfig.TextPosition.ToString());
			if (!string.IsNullOrEmpty(textConfig.Template))
				writer.WriteElementString("Template", textConfig.Template);
			Write(writer, textConfig.Style);
			writer.WriteEndElement();
		}

		private void WriteTooltipConfig(XmlWriter writer, TooltipConfig tooltipConfig)
		{
			if (tooltipConfig == null)
				return;
			writer.WriteStartElement("Tooltip");
			if (!string.IsNullOrEmpty(tooltipConfig.Template))
				writer.WriteElementString("Template", tooltipConfig.Template);
			writer.WriteEndElement();
		}

		/// <summary>
		/// The fieldType attribute is the enum name, for example Simple, which ReadField lowercases
		/// before matching. Simple items with a null value are skipped, and an item with a caption
		/// gets a fieldName attribute that ReadNamedExpressions pairs with its text. A complex
		/// field writes one Subfield per dictionary entry. Aggregate is left out when it is First.
		/// </summary>
		private void WriteValueAggregateEncoding(ValueAggregateEncoding encoding, string name, XmlWriter writer )
		{
			if(encoding == null)
				return;
			writer.WriteStartElement(name);
			writer.WriteStartElement("Field");
			writer.WriteAttributeString("fieldType", encoding.Field.Type.ToString());
			switch(encoding.Field.Type)
			{
				case EncodingField.FieldType.Simple:
					writer.WriteStartElement("Value");
					foreach( var item in ( (SimpleField)encoding.Field ).Items )
					{
						if(item.Value != null)
						{
							writer.WriteStartElement( "FieldItem" );
							if(!string.IsNullOrEmpty( item.Caption ))
								writer.WriteAttributeString( "fieldName", item.Caption );
							writer.WriteString( (string)item.Value );
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();
					break;
				case EncodingField.FieldType.Complex:
					writer.WriteStartElement("Subfields");
					foreach( var field in ((ComplexField)encoding.Field).Items )
					{
						writer.WriteStartElement("Subfield");
						writer.WriteElementString("Name", field.Key);
						writer.WriteStartElement("Value");
						if(!string.IsNullOrEmpty( field.Value.Caption ))
							writer.WriteAttributeString("fieldName", field.Value.Caption);
						writer.WriteString( (string)field.Value.Value );
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					break;
			}
			writer.WriteEndElement();
			if (encoding.Aggregate != AggregateType.First)
				writer.WriteElementString("Aggregate", encoding.Aggregate.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Text encodings are always simple, so no fieldType attribute is written;
		/// ReadTextEncodingField does not need one. Target is always written.
		/// </summary>
		private void WriteTextAggregateEncoding(ValueAggregateEncoding.TextAggregateEncoding encoding, string name, XmlWriter writer)
		{
			if (encoding == null)
				return;
			writer.WriteStartElement(name);
			writer.WriteStartElement("Field");
			writer.WriteStartElement("Value");
			foreach( var item in encoding.Field.Items )
			{
				if(item.Value != null)
				{
					writer.WriteStartElement( "FieldItem" );
					if(!string.IsNullOrEmpty( item.Caption ))
						writer.WriteAttributeString( "fieldName", item.Caption );
					writer.WriteString( (string)item.Value );
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
			if (encoding.Aggregate != AggregateType.First)
				writer.WriteElementString("Aggregate", encoding.Aggregate.ToString());
			writer.WriteElementString( "Target", encoding.Target.ToString() );
			writer.WriteEndElement();
		}

		/// <summary>
		/// Each item value that is not null is written as a FieldItem through WriteIf. Each of the
		/// blocks below runs only for the runtime type it casts to. Aggregate encodings always
		/// write Aggregate and their Action. Detail and category encodings write their sort
		/// settings only when those differ from the defaults.
		/// </summary>
		private void WriteEncoding(ValueAggregateEncoding.Encoding encoding, string name, XmlWriter writer)
		{
			if(encoding == null)
				return;
			writer.WriteStartElement(name);
			writer.WriteStartElement("Field");
			writer.WriteStartElement("Value");
			foreach(var item in encoding.Field.Items)
				SurrogateBase<Chart>.WriteIf(writer, "FieldItem", item.Value, IsNotNull);
			writer.WriteEndElement();
			writer.WriteEndElement();
			var aggEncoding = encoding as ValueAggregateEncoding.AggregateEncoding;
			if(aggEncoding != null)
			{
				writer.WriteElementString("Aggregate", aggEncoding.Aggregate.ToString() );
				Write( writer, aggEncoding.Action );
			}
			var detailEncoding = encoding as ValueAggregateEncoding.DetailEncoding;
			if(detailEncoding != null)
			{
				if( detailEncoding.Group != ValueAggregateEncoding.DetailEncoding.GroupType.None )
					writer.WriteElementString( "Group", detailEncoding.Group.ToString() );
				if(detailEncoding.ExcludeNulls)
					writer.WriteElementString( "ExcludeNulls", XmlConvert.ToString( detailEncoding.ExcludeNulls ) );
				if( detailEncoding.Sort !=SortType.None )
					writer.WriteElementString( "Sort", detailEncoding.Sort.ToString() );
				SurrogateBase<Chart>.WriteIf(writer, "SortingField", detailEncoding.SortingField, IsNotNull);
				if( detailEncoding.SortingAggregate != AggregateType.First )
					writer.WriteElementString( "SortingAggregate", detailEncoding.SortingAggregate.ToString());
			}
			var categoryEncoding = encoding as ValueAggregateEncoding.CategoryEncoding;
			if(categoryEncoding != null)
			{
				if(categoryEncoding.Sort != SortType.None)
					writer.WriteElementString("Sort", categoryEncoding.Sort.ToString());
				SurrogateBase<Chart>.WriteIf(writer, "SortingField", categoryEncoding.SortingField, IsNotNull);
				if(categoryEncoding.SortingAggregate != AggregateType.First)
					writer.WriteElementString("SortingAggregate", categoryEncoding.SortingAggregate.ToString());
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The Symbols element is always written. Visible appears only when symbols are on, and
		/// Shape only when it is not None.
		/// </summary>
		private void WriteSymbolsSettings( XmlWriter writer, Style style, bool symbols, SymbolShape shape)
		{
			writer.WriteStartElement( "Symbols" );
			Write( writer, style );
			if( symbols )
				writer.WriteElementString( "Visible", XmlConvert.ToString( symbols ) );
			if( shape != SymbolShape.None )
				writer.WriteElementString( "Shape", shape.ToString() );
			writer.WriteEndElement();
		}

		/// <summary>
		/// Title comes from DefaultTitle and is skipped when empty. Height is skipped when null or
		/// NaN, HAlign when Center, and VAlign when Middle.
		/// </summary>
		private void WriteHeaderFooterSettings( XmlWriter writer, HeaderFooterOption option, string name)
		{
			if (option == null)
				return;
			writer.WriteStartElement(name);
			Write(writer, option.Style);
			WriteStyle( writer, option.TextStyle, "Text" );
			if (option.HAlign != HAlign.Center)
				writer.WriteElementString("HAlign", option.HAlign.ToString());
			if( option.VAlign != VAlign.Middle )
				writer.WriteElementString( "VAlign", option.VAlign.ToString() );
			SurrogateBase<Chart>.WriteIf(writer, "Title", option.DefaultTitle, IsNotEmpty);
			if( option.Height.HasValue && !double.IsNaN(option.Height.Value))
				writer.WriteElementString( "Height", XmlConvert.ToString( option.Height.Value ) );
			writer.WriteEndElement();
		}

		/// <summary>
		/// Always writes the wrapper element, even when there is neither a style nor a caption.
		/// </summary>
		private void WriteTitleSettings( XmlWriter writer, Style style, ExpressionInfo value, string name )
		{
			writer.WriteStartElement(name );
			Write( writer, style );
			SurrogateBase<Chart>.WriteIf(writer, "Caption", value, IsNotEmpty);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Unlike WriteTitleSettings, writes nothing at all when the style is null.
		/// </summary>
		private void WriteStyle(XmlWriter writer, Style style, string name)
		{
			if( style != null )
			{
				writer.WriteStartElement( name );
				Write( writer, style );
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Visible is written only when it differs from defaultVisible, so the reader must apply
		/// the same default when that child is missing.
		/// </summary>
		private void WriteVisibleAndStyle(XmlWriter writer, Style style, bool visible, string name, bool defaultVisible = false)
		{
			writer.WriteStartElement(name);
			Write(writer, style);
			if(visible != defaultVisible)
				writer.WriteElementString("Visible", XmlConvert.ToString(visible));
			writer.WriteEndElement();
		}

		/// <summary>
		/// TickMark is left out when it is Outside, and Size is written only when it is not null.
		/// </summary>
		private void WriteAxisTicksStyle(XmlWriter writer, Style style, TickMark tickMark, ExpressionInfo size, string name)
		{
			writer.WriteStartElement(name);
			Write(writer, style);
			if( tickMark != TickMark.Outside )
				writer.WriteElementString( "TickMark", tickMark.ToString() );
			SurrogateBase<Chart>.WriteIf(writer, "Size", size, IsNotNull);
			writer.WriteEndElement();
		}
	}
}
