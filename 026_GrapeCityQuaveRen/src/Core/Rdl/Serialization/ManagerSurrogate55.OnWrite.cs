/*
 * Serialises a Chart as a dd:DVChart element in the RDL extension namespace and is the counterpart
 * of the reader in OnRead. OnWrite writes the chart-level elements in a fixed order and passes
 * nested parts to the Write* helpers. Each helper opens its element, writes the children and
 * closes it within the same method, so start and end calls stay paired. Most values are written
 * only when they differ from a default, for example LogBase 10, Sweep 360 or Opacity 1. Null
 * nested objects are logged through Manager.RegisterVerbose and skipped.
 */
using System;
using System.Linq;
using System.Xml;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	partial class ManagerSurrogate55
	{
		#region OnWrite
		/// <summary>
		/// Writes nothing when the chart is null or its Name is empty, so an unnamed chart is left
		/// out of the output. Height, Left, Top and Width are written only when the chart is not
		/// inside another data region. Left and Top are also skipped at zero: a Left of 0 twips
		/// gives no element, while a valid Height of 0 is still written.
		/// </summary>
		protected override void OnWrite(XmlWriter writer, Chart element)
		{
			Manager.RegisterVerbose("Begin DVChart Surrogate OnWrite");

			if (element == null || element.Name.Length == 0)
			{
				Manager.RegisterVerbose("Chart object passed in is null");
				return;
			}

			const string Namespace = "dd";

			// Children below are written with plain names, without the dd prefix; only LayerName
			// is written again explicitly in the same extension namespace.
			writer.WriteStartElement(Namespace, "DVChart", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			// Name
			writer.WriteAttributeString("Name", element.Name);

			// Bookmark
			if (element.Bookmark != null && element.Bookmark != ExpressionInfo.EmptyString)
				writer.WriteElementString("Bookmark", element.Bookmark);

			// Custom
			if (element.Custom.InnerXML.Length > 0)
				WriteIfNotEmpty(writer, element.Custom);

			// DataElementName
			if (element.DataElementName.Length > 0 && element.DataElementName != element.Name)
				writer.WriteElementString("DataElementName", element.DataElementName);

			// DataElementOutput
			if (element.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", element.DataElementOutput.ToString());

			// Shared data-region content is written here, between DataElementOutput and Filters,
			// which fixes its place in the element order.
			WriteDataRegion(writer, element);

			// Filters
			if (element.Filters != null && element.Filters.Count > 0)
				WriteSurrogate(element.Filters, "Filters", writer);

			// Height
			if (!IsWithinDataRegion(element))
				if (!element.Height.IsUndefined)
					if (element.Height.IsValid)
						writer.WriteElementString("Height", element.Height);

			// KeepTogether
			if (element.KeepTogether != Manager.Defaults.KeepTogetherDefault)
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(element.KeepTogether));

			// DisplayTypeSelector
			writer.WriteElementString("DisplayTypeSelector", XmlConvert.ToString(element.DisplayTypeSelector));
			// Label
			if (element.Label != null && element.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", element.Label);

			// Left
			if (!IsWithinDataRegion(element))
				if (!element.Left.IsUndefined)
					if (element.Left.IsValid)
						if (Math.Abs(element.Left.ToTwips()) > double.Epsilon)
							writer.WriteElementString("Left", element.Left);

			// LinkToChild
			if (element.LinkToChild.Length > 0)
				writer.WriteElementString("LinkToChild", element.LinkToChild);

			// NoRows
			if (element.NoRows != ExpressionInfo.EmptyString)
				writer.WriteElementString("NoRows", element.NoRows);

			// PageBreakAtEnd
			if (element.PageBreakAtEnd != Manager.Defaults.PageBreakAtEndDefault)
				writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(element.PageBreakAtEnd));

			// PageBreakAtStart
			if (element.PageBreakAtStart != Manager.Defaults.PageBreakAtStartDefault)
				writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString(element.PageBreakAtStart));

			// Style
			WriteIfNotEmpty(writer, element.Style);

			// Header and Footer share one writer, which emits nothing for a null option.
			WriteHeaderFooter(writer, element.Header, "Header");
			WriteHeaderFooter(writer, element.Footer, "Footer");

			// Bar
			WriteBarOption(element.Bar, writer);

			// PlotAreas
			WritePlotArea(element.PlotArea, writer);

			// GlobalLegendOption
			WriteGlobalLegend(element.Legend, writer);

			// Palette is always written as the enum name, even at its default.
			writer.WriteElementString("Palette", element.Palette.ToString());

			// Each custom colour becomes a Color child; the reader collects their text without
			// checking the child name.
			if (element.CustomPalette != null && element.CustomPalette.Count > 0)
			{
				writer.WriteStartElement("CustomPalette");

				foreach (var color in element.CustomPalette)
				{
					writer.WriteElementString("Color", color);
				}
				writer.WriteEndElement();
			}

			// Plots
			if (element.Plots != null && element.Plots.Count > 0)
			{
				// Plots is left out entirely when there are none; otherwise each plot becomes one
				// Plot child.
				writer.WriteStartElement("Plots");

				foreach (var plot in element.Plots)
				{
					WritePlot(plot, writer);
				}

				writer.WriteEndElement();
			}

			if (element.ToolTip != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("ToolTip", element.ToolTip);
			}

			// Top
			if (!IsWithinDataRegion(element))
				if (!element.Top.IsUndefined)
					if (element.Top.IsValid)
						if (Math.Abs(element.Top.ToTwips()) > double.Epsilon)
							writer.WriteElementString("Top", element.Top);

			// Visibility
			WriteIfNotEmpty(writer, element.Visibility);

			// Width
			if (!IsWithinDataRegion(element))
				if (!element.Width.IsUndefined)
					if (element.Width.IsValid)
						writer.WriteElementString("Width", element.Width);

			// ZIndex
			if (element.ZIndex != Manager.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", XmlConvert.ToString(element.ZIndex));

			// LayerName is left out when empty or equal to "default" in any letter case: "Default"
			// is not written, while "Overlay" is.
			if (!(string.IsNullOrEmpty(element.LayerName) || string.Equals(element.LayerName, "default", StringComparison.InvariantCultureIgnoreCase)))
			{
				writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), element.LayerName);
			}

			writer.WriteEndElement();

			Manager.RegisterVerbose("End DVChart Surrogate OnWrite");
		}
		#endregion

		#region Write BarOption
		/// <summary>
		/// Writes a Bar element whenever bar is non-null, even when every child is at its default
		/// and the element ends up empty. Nullable widths appear only when set. NeckHeight is
		/// skipped at 1 and Overlap at 0, so a NeckHeight of 0.5 writes "0.5".
		/// </summary>
		void WriteBarOption(BarOption bar, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteBarOption");

			if (bar == null)
			{
				Manager.RegisterVerbose("Bar object passed in is null");
				return;
			}

			writer.WriteStartElement("Bar");

			if (bar.TopWidth.HasValue) writer.WriteElementString("TopWidth", XmlConvert.ToString(bar.TopWidth.Value));
			if (bar.BottomWidth.HasValue) writer.WriteElementString("BottomWidth", XmlConvert.ToString(bar.BottomWidth.Value));
			if (bar.Width.HasValue) writer.WriteElementString("Width", XmlConvert.ToString(bar.Width.Value));
			if (Math.Abs(bar.NeckHeight - 1) > double.Epsilon) writer.WriteElementString("NeckHeight", XmlConvert.ToString(bar.NeckHeight));
			if (Math.Abs(bar.Overlap) > double.Epsilon) writer.WriteElementString("Overlap", XmlConvert.ToString(bar.Overlap));

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteBarOption");
		}
		#endregion

		#region Write GlobalLegend
		/// <summary>
		/// Writes the chart-level Legend. Text and Title containers appear only for a non-null
		/// style. Hidden appears only when true, Orientation only when not Vertical, Position only
		/// when not Right, and Wrapping only when false.
		/// </summary>
		void WriteGlobalLegend(GlobalLegendOption legend, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteGlobalLegend");

			if (legend == null)
			{
				Manager.RegisterVerbose("Legend object passed in is null");
				return;
			}

			writer.WriteStartElement("Legend");

			WriteIfNotEmpty(writer, legend.Style);

			WritePanedItem(writer, legend.TextStyle, "Text");
			WritePanedItem(writer, legend.TitleStyle, "Title");

			if (legend.Hidden) writer.WriteElementString("Hidden", XmlConvert.ToString(legend.Hidden));

			if (legend.Orientation != Orientation.Vertical)
				writer.WriteElementString("Orientation", legend.Orientation.ToString());

			if (legend.Position != Position.Right)
				writer.WriteElementString("Position", legend.Position.ToString());

			if (!legend.Wrapping) writer.WriteElementString("Wrapping", legend.Wrapping.ToString());

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteGlobalLegend");
		}
		#endregion

		#region Write PlotArea
		/// <summary>
		/// Writes the PlotArea's Style, then the Axes and Legends wrappers. Each wrapper is left
		/// out when its list is null or empty.
		/// </summary>
		void WritePlotArea(PlotArea plotArea, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WritePlotArea");

			if (plotArea == null)
			{
				Manager.RegisterVerbose("PlotArea object passed in is null");
				return;
			}

			writer.WriteStartElement("PlotArea");

			// Style
			WriteIfNotEmpty(writer, plotArea.Style);

			// Axes
			if (plotArea.Axes != null && plotArea.Axes.Count > 0)
			{
				writer.WriteStartElement("Axes");

				foreach (var axis in plotArea.Axes)
				{
					WriteAxis(axis, writer);
				}

				writer.WriteEndElement();
			}

			// Legends
			if (plotArea.Legends != null && plotArea.Legends.Count > 0)
			{
				writer.WriteStartElement("Legends");

				foreach (var legend in plotArea.Legends)
				{
					WriteLegend(legend, writer);
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WritePlotArea");
		}
		#endregion

		#region Write Legend
		/// <summary>
		/// Writes one plot-area LegendOption. Unlike the global legend, Title is always written as
		/// a container with an optional Caption, and Type is always written.
		/// </summary>
		void WriteLegend(LegendOption legend, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteLegend");

			if (legend == null)
			{
				Manager.RegisterVerbose("Legend object passed in is null");
				return;
			}

			writer.WriteStartElement("Legend");

			// Style
			WriteIfNotEmpty(writer, legend.Style);

			// Title
			WritePanedItem(writer, legend.TitleStyle, legend.Title, "Title");

			// Text
			WritePanedItem(writer, legend.TextStyle, "Text");

			// Hidden
			if (legend.Hidden) writer.WriteElementString("Hidden", XmlConvert.ToString(legend.Hidden));

			// Orientation
			if (legend.Orientation != Orientation.Vertical)
				writer.WriteElementString("Orientation", legend.Orientation.ToString());

			// Position
			if (legend.Position != Position.Right)
				writer.WriteElementString("Position", legend.Position.ToString());

			writer.WriteElementString("Type", legend.Type.ToString());

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteLegend");
		}
		#endregion

		#region Write Axis
		/// <summary>
		/// Writes one Axis. AxisLine and Labels count as visible by default, so their Visible
		/// appears only when false; MajorGrid, MinorGrid and Text count as hidden by default.
		/// Defaults such as LabelAngle 0, LogBase 10, Position Near and Scale Linear are left out,
		/// and Type is always written.
		/// </summary>
		void WriteAxis(Axis axis, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteAxis");

			if (axis == null)
			{
				Manager.RegisterVerbose("Axis object passed in is null");
				return;
			}

			writer.WriteStartElement("Axis");

			// AxisLine
			WriteClosedReportItem(writer, axis.LineStyle, axis.AxisLine, "AxisLine", true);

			// Format
			Write(writer, "Format", axis.Format, IsNotEmptyExpression);

			// LabelAngle
			if (axis.LabelAngle != 0)
				writer.WriteElementString("LabelAngle", XmlConvert.ToString(axis.LabelAngle));

			// Labels
			WriteClosedReportItem(writer, axis.LabelStyle, axis.Labels, "Labels", true);

			// LogBase
			if (Math.Abs(axis.LogBase - 10) > double.Epsilon)
				writer.WriteElementString("LogBase", XmlConvert.ToString(axis.LogBase));

			// MajorGrid
			WriteClosedReportItem(writer, axis.MajorGridStyle, axis.MajorGrid, "MajorGrid");

			// MinorGrid
			WriteClosedReportItem(writer, axis.MinorGridStyle, axis.MinorGrid, "MinorGrid");

			// MajorTicks
			WriteClosedReportItem(writer, axis.MajorTickStyle, axis.MajorTicks, axis.MajorTickSize, "MajorTicks");

			// MinorTicks
			WriteClosedReportItem(writer, axis.MinorTickStyle, axis.MinorTicks, axis.MinorTickSize, "MinorTicks");

			// Max
			Write(writer, "Max", axis.Max, IsNotEmptyExpression);

			// Min
			Write(writer, "Min", axis.Min, IsNotEmptyExpression);

			// MinorUnit
			Write(writer, "MinorUnit", axis.MinorUnit, IsNotEmptyExpression);

			// MajorUnit
			Write(writer, "MajorUnit", axis.MajorUnit, IsNotEmptyExpression);

			// Origin
			Write(writer, "Origin", axis.Origin, IsNotEmptyExpression);

			// OverlappingLabels is compared with 0, so only the enum member whose value is zero is
			// left out.
			if (axis.OverlappingLabels != 0)
				writer.WriteElementString("OverlappingLabels", axis.OverlappingLabels.ToString());

			// Plots
			writer.WriteStartElement("Plots");
			// Plots is written even for an axis with no plots, giving an empty element. Each name
			// becomes a Plot child, which ReadExpressionCollectionAsStringArray reads back from
			// its text.
			foreach (var plotName in axis.Plots)
			{
				writer.WriteElementString("Plot", plotName);
			}
			writer.WriteEndElement();

			// Position
			if (axis.Position != AxisPosition.Near)
				writer.WriteElementString("Position", axis.Position.ToString());

			// Reversed
			if (axis.Reversed) writer.WriteElementString("Reversed", XmlConvert.ToString(axis.Reversed));

			// Scale
			if (axis.Scale != ValueScaleType.Linear)
				writer.WriteElementString("Scale", axis.Scale.ToString());

			// Style
			WriteIfNotEmpty(writer, axis.Style);

			// Text
			WriteClosedReportItem(writer, axis.TextStyle, false, "Text");

			// Title
			WritePanedItem(writer, axis.TitleStyle, axis.Title, "Title");

			// Type
			writer.WriteElementString("Type", axis.Type.ToString());

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteAxis");
		}
		#endregion

		#region Write Plot
		/// <summary>
		/// Writes one Plot. Config and Encodings are always written, and their members are used
		/// without null checks, so a plot reaching this point needs non-null Config and Encodings.
		/// Type and Name are always written.
		/// </summary>
		void WritePlot(Plot plot, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WritePlot");

			if (plot == null)
			{
				Manager.RegisterVerbose("Plot object passed in is null");
				return;
			}

			writer.WriteStartElement("Plot");

			// Type
			writer.WriteElementString("Type", plot.Type.ToString());

			// Name
			writer.WriteElementString("Name", plot.Name);

			// PlotChartType
			if (plot.PlotChartType != PlotChartType.Primary)
				writer.WriteElementString("PlotChartType", plot.PlotChartType.ToString());

			// PlotChartSubtype
			if (plot.PlotChartSubtype != PlotChartSubtype.Linear)
				writer.WriteElementString("PlotChartSubtype", plot.PlotChartSubtype.ToString());

			// Config
			writer.WriteStartElement("Config");

			// Each config member is written only away from its default. Offset and InnerRadius are
			// written only when positive, and the opacities only below 1, so an Opacity of 0.4
			// writes "0.4" while 1 writes nothing.
			if (plot.Config.BarLines) writer.WriteElementString("BarLines", XmlConvert.ToString(plot.Config.BarLines));
			if (plot.Config.ClippingMode != ClippingMode.None) writer.WriteElementString("ClippingMode", plot.Config.ClippingMode.ToString());
			if (plot.Config.Offset > 0) writer.WriteElementString("Offset", XmlConvert.ToString(plot.Config.Offset));
			if (plot.Config.ShowNulls != ShowNulls.Gaps) writer.WriteElementString("ShowNulls", plot.Config.ShowNulls.ToString());
			if (plot.Config.Radial) writer.WriteElementString("Radial", XmlConvert.ToString(plot.Config.Radial));
			if (plot.Config.StartAngle != 0) writer.WriteElementString("StartAngle", XmlConvert.ToString(plot.Config.StartAngle));
			if (plot.Config.Sweep != 360) writer.WriteElementString("Sweep", XmlConvert.ToString(plot.Config.Sweep));
			if (plot.Config.InnerRadius > 0) writer.WriteElementString("InnerRadius", XmlConvert.ToString(plot.Config.InnerRadius));
			if (plot.Config.SwapAxes) writer.WriteElementString("SwapAxes", XmlConvert.ToString(plot.Config.SwapAxes));
			if (plot.Config.LineAspect != LineAspect.Area) writer.WriteElementString("LineAspect", plot.Config.LineAspect.ToString());
			if (plot.Config.Opacity < 1) writer.WriteElementString("Opacity", XmlConvert.ToString(plot.Config.Opacity));
			if (plot.Config.SymbolOpacity < 1) writer.WriteElementString("SymbolOpacity", XmlConvert.ToString(plot.Config.SymbolOpacity));

			// Action and Style go through WriteIfNotEmpty. The Symbols container is always
			// written, by the SymbolShape overload.
			WriteIfNotEmpty(writer, plot.Config.Action);
			WriteIfNotEmpty(writer, plot.Config.Style);
			WriteClosedReportItem(writer, plot.Config.SymbolStyle, plot.Config.Symbols, plot.Config.SymbolShape);
			WriteTextConfig(writer, plot.Config.Text);
			WriteTooltipConfig(writer, plot.Config.Tooltip);

			writer.WriteEndElement();

			// Encodings
			writer.WriteStartElement("Encodings");

			// C# picks the WriteEncoding overload from each argument's compile-time type; the
			// ValueAggregateEncoding overload is the one that can write complex fields.
			if (plot.Encodings.Values != null && plot.Encodings.Values.Count > 0)
			{
				writer.WriteStartElement("Values");

				foreach (var value in plot.Encodings.Values)
				{
					WriteEncoding(value, "Value", writer);
				}

				writer.WriteEndElement();
			}

			if (plot.Encodings.Details != null && plot.Encodings.Details.Count > 0)
			{
				writer.WriteStartElement("Details");

				foreach (var detail in plot.Encodings.Details)
				{
					WriteEncoding(detail, "Detail", writer);
				}

				writer.WriteEndElement();
			}

			WriteEncoding(plot.Encodings.Category, "Category", writer);

			WriteEncoding(plot.Encodings.Color, "Color", writer);
			WriteEncoding(plot.Encodings.Shape, "Shape", writer);
			WriteEncoding(plot.Encodings.Size, "Size", writer);

			writer.WriteEndElement();

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WritePlot");
		}
		#endregion

		#region Write TextConfig
		/// <summary>
		/// Writes the Text element of a plot Config. ConnectingLine is always written as a
		/// container, even when empty, and the values that differ from their defaults follow it.
		/// </summary>
		void WriteTextConfig(XmlWriter writer, TextConfig textConfig)
		{
			Manager.RegisterVerbose("Begin WriteTextConfig");

			if (textConfig == null)
			{
				Manager.RegisterVerbose("TextConfig object passed in is null");
				return;
			}

			writer.WriteStartElement("Text");
			writer.WriteStartElement("ConnectingLine");
			WriteIfNotEmpty(writer, textConfig.ConnectingLine);

			// LinePosition
			if (textConfig.LinePosition != LinePosition.FromLabelToPoint)
				writer.WriteElementString("LinePosition", textConfig.LinePosition.ToString());

			writer.WriteEndElement();

			// Offset
			if (Math.Abs(textConfig.Offset) > double.Epsilon)
				writer.WriteElementString("Offset", XmlConvert.ToString(textConfig.Offset));

			// OverlappingLabels
			if (textConfig.OverlappingLabels != 0)
				writer.WriteElementString("OverlappingLabels", textConfig.OverlappingLabels.ToString());

			// TextPosition
			if (textConfig.TextPosition != TextPosition.OutsideEnd)
				writer.WriteElementString("TextPosition", textConfig.TextPosition.ToString());

			// Template
			if (!string.IsNullOrEmpty(textConfig.Template)) writer.WriteElementString("Template", textConfig.Template);

			// Style
			WriteIfNotEmpty(writer, textConfig.Style);

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteTextConfig");
		}
		#endregion

		#region Write TooltipConfig
		/// <summary>
		/// The Tooltip element appears whenever the config is non-null; Template is written only
		/// when it is not empty.
		/// </summary>
		void WriteTooltipConfig(XmlWriter writer, TooltipConfig tooltipConfig)
		{
			Manager.RegisterVerbose("Begin WriteTooltipConfig");

			if (tooltipConfig == null)
			{
				Manager.RegisterVerbose("TooltipConfig object passed in is null");
				return;
			}

			writer.WriteStartElement("Tooltip");

			// Template
			if (!string.IsNullOrEmpty(tooltipConfig.Template)) writer.WriteElementString("Template", tooltipConfig.Template);

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteTooltipConfig");
		}
		#endregion

		#region Write Encoding
		/// <summary>
		/// Writes a value encoding, and its Field must be non-null. The Field element carries
		/// fieldType as the enum name, which ReadEncodingField lower-cases before matching. Simple
		/// fields list their items as FieldItem elements and drop null or empty ones. Complex
		/// fields write each subfield as a Name/Value pair. Aggregate is left out at List.
		/// </summary>
		void WriteEncoding(ValueAggregateEncoding encoding, string name, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteEncoding");

			if (encoding == null)
			{
				Manager.RegisterVerbose("Encoding object passed in is null");
				return;
			}

			writer.WriteStartElement(name);

			writer.WriteStartElement("Field");
			writer.WriteAttributeString("fieldType", encoding.Field.Type.ToString());
			switch (encoding.Field.Type)
			{
				case EncodingField.FieldType.Simple:
					{
						writer.WriteStartElement("Value");

						foreach (var v in ((SimpleField)encoding.Field).Value)
						{
							Write(writer, "FieldItem", v, IsNotNullOrEmpty);
						}

						writer.WriteEndElement();
					}
					break;
				case EncodingField.FieldType.Complex:
					{
						writer.WriteStartElement("Subfields");

						// Each dictionary entry becomes one Subfield; on reading, entries whose
						// Name or Value text is empty are skipped.
						foreach (var f in ((ComplexField)encoding.Field).Subfields)
						{
							writer.WriteStartElement("Subfield");

							writer.WriteElementString("Name", f.Key);
							writer.WriteElementString("Value", f.Value.ToString());

							writer.WriteEndElement();
						}

						writer.WriteEndElement();
					}
					break;
			}
			writer.WriteEndElement();

			// Aggregate
			if (encoding.Aggregate != AggregateType.List)
				writer.WriteElementString("Aggregate", encoding.Aggregate.ToString());

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteEncoding");
		}

		/// <summary>
		/// Writes category, detail and aggregate encodings, whose Field is always written as a
		/// simple Value list of FieldItem elements. The type-specific members follow and are tested
		/// with is, so an object gets every block whose type it matches.
		/// </summary>
		void WriteEncoding(Encoding encoding, string name, XmlWriter writer)
		{
			Manager.RegisterVerbose("Begin WriteEncoding");

			if (encoding == null)
			{
				Manager.RegisterVerbose("Encoding object passed in is null");
				return;
			}

			writer.WriteStartElement(name);

			writer.WriteStartElement("Field");
			writer.WriteStartElement("Value");
			foreach (var fieldItem in encoding.Field.Value)
			{
				Write(writer, "FieldItem", fieldItem, IsNotNullOrEmpty);
			}
			writer.WriteEndElement();
			writer.WriteEndElement();

			if (encoding is AggregateEncoding aggregateEncoding)
			{
				// Aggregate is written even when it is List, unlike the ValueAggregateEncoding
				// overload. Size, which the reader starts from a plain AggregateEncoding,
				// therefore keeps its aggregate when read back.
				writer.WriteElementString("Aggregate", aggregateEncoding.Aggregate.ToString());
			}

			// Detail defaults that are left out: Group Area, ExcludeNulls false, Sort None and
			// SortingAggregate List.
			if (encoding is DetailEncoding detailEncoding)
			{
				if (detailEncoding.Group != DetailEncoding.GroupType.Area)
					writer.WriteElementString("Group", detailEncoding.Group.ToString());

				if (detailEncoding.ExcludeNulls)
					writer.WriteElementString("ExcludeNulls", XmlConvert.ToString(detailEncoding.ExcludeNulls));

				if (detailEncoding.Sort != SortType.None)
					writer.WriteElementString("Sort", detailEncoding.Sort.ToString());

				Write(writer, "SortingField", detailEncoding.SortingField, IsNotNullOrEmpty);

				if (detailEncoding.SortingAggregate != AggregateType.List)
					writer.WriteElementString("SortingAggregate", detailEncoding.SortingAggregate.ToString());
			}

			if (encoding is CategoryEncoding categoryEncoding)
			{
				if (categoryEncoding.Sort != SortType.None)
					writer.WriteElementString("Sort", categoryEncoding.Sort.ToString());

				Write(writer, "SortingField", categoryEncoding.SortingField, IsNotNullOrEmpty);
			}

			writer.WriteEndElement();

			Manager.RegisterVerbose("End WriteEncoding");
		}
		#endregion

		#region Write Symbols(Style)
		/// <summary>
		/// Writes the Symbols container for a plot Config. Visible appears only when true, and
		/// Shape only when it is not None.
		/// </summary>
		void WriteClosedReportItem(XmlWriter writer, Style style, bool symbols, SymbolShape shape)
		{
			writer.WriteStartElement("Symbols");
			WriteIfNotEmpty(writer, style);
			if (symbols)
				writer.WriteElementString("Visible", XmlConvert.ToString(symbols));

			if (shape != SymbolShape.None)
				writer.WriteElementString("Shape", shape.ToString());

			writer.WriteEndElement();
		}
		#endregion
		#region Write HeaderFooterOption
		/// <summary>
		/// Writes nothing for a null option. Height is written only when it has a value that is not
		/// NaN, so 0.75 writes "0.75".
		/// </summary>
		void WriteHeaderFooter(XmlWriter writer, HeaderFooterOption option, string name)
		{
			if (option != null)
			{
				writer.WriteStartElement(name);

				WriteIfNotEmpty(writer, option.Style);
				WritePanedItem(writer, option.TextStyle, "Text");

				if (option.HAlign != HAlign.Default)
				{
					writer.WriteElementString("HAlign", option.HAlign.ToString());
				}
				if (option.VAlign != VAlign.Middle)
				{
					writer.WriteElementString("VAlign", option.VAlign.ToString());
				}
				Write(writer, "Title", option.Title, IsNotEmptyExpression);
				if (option.Height != null)
				{
					if (!double.IsNaN(option.Height.Value))
					{
						writer.WriteElementString("Height", XmlConvert.ToString(option.Height.Value));
					}
				}

				writer.WriteEndElement();

			}
		}
		#endregion
		#region Write Title
		/// <summary>
		/// Always writes the element, even when both style and caption are empty, so legend and
		/// axis Title containers are always present.
		/// </summary>
		void WritePanedItem(XmlWriter writer, Style style, ExpressionInfo value, string name)
		{
			writer.WriteStartElement(name);
			WriteIfNotEmpty(writer, style);
			Write(writer, "Caption", value, IsNotEmptyExpression);
			writer.WriteEndElement();
		}
		#endregion
		#region WriteRdlPanedItem
		/// <summary>
		/// Unlike the overload above, writes nothing at all when style is null.
		/// </summary>
		void WritePanedItem(XmlWriter writer, Style style, string name)
		{
			if (style != null)
			{
				writer.WriteStartElement(name);
				WriteIfNotEmpty(writer, style);
				writer.WriteEndElement();
			}
		}
		#endregion
		#region Write Symbols(Normal)
		/// <summary>
		/// Writes a container whose Visible child appears only when visible differs from
		/// defaultVisible. With defaultVisible true, hidden Labels give
		/// &lt;Visible&gt;false&lt;/Visible&gt;, while shown Labels give no Visible element.
		/// </summary>
		void WriteClosedReportItem(XmlWriter writer, Style style, bool visible, string name, bool defaultVisible = false)
		{
			writer.WriteStartElement(name);
			WriteIfNotEmpty(writer, style);
			if (visible != defaultVisible)
				writer.WriteElementString("Visible", XmlConvert.ToString(visible));
			writer.WriteEndElement();
		}
		#endregion
		#region Write Ticks
		/// <summary>
		/// Writes a tick container: TickMark is left out at Outside, and Size is written only when
		/// not null or empty.
		/// </summary>
		void WriteClosedReportItem(XmlWriter writer, Style style, TickMark tickMark, ExpressionInfo size, string name)
		{
			writer.WriteStartElement(name);
			WriteIfNotEmpty(writer, style);
			if (tickMark != TickMark.Outside)
				writer.WriteElementString("TickMark", tickMark.ToString());
			Write(writer, "Size", size, IsNotNullOrEmpty);
			writer.WriteEndElement();
		}
		#endregion
	}
}
