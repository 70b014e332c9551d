/*
 * Converts a chart data region between its report XML definition and the in-memory Chart model, in
 * both directions. Reading starts at ReadItemContent2, which hands each child element to
 * FillOwnAttributes. That method switches on the element's local name and passes nested sections
 * (plot area, legend, bar, and each plot's config and encodings) to private Read helpers. All of
 * these are built on the base class's ReadAttributesAndChildren, ReadCollection and
 * ReadElementWithAction loops. Writing starts at WriteItemContent2 and walks the same tree through
 * matching Write helpers, usually leaving out values that equal their defaults. The one field
 * declared here lets an AxisMode element take precedence over the boolean Radial element.
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;
using Custom = GrapeCity.QuaveRen.PageReportModel.Custom;
using Filter = GrapeCity.QuaveRen.PageReportModel.Filter;
using StartNewPage = GrapeCity.QuaveRen.PageReportModel.StartNewPage;
using Style = GrapeCity.QuaveRen.PageReportModel.Style;
using TickMark = GrapeCity.QuaveRen.PageReportModel.TickMark;
using ChartType = GrapeCity.QuaveRen.PageReportModel.ChartType;
using ChartPalette = GrapeCity.QuaveRen.PageReportModel.ChartPalette;
using Position = GrapeCity.QuaveRen.PageReportModel.Position;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;

	/// <summary>
	/// Reads and writes the definition of the DV chart.
	/// </summary>
	internal sealed class DvChartSerializer : DataRegionReader<Chart>
	{
		/// <summary>
		/// Registers the reader under the element name DVChart. WriteItemContent2 also opens its
		/// output with that name, so what is written can be read back by this same serializer.
		/// </summary>
		public DvChartSerializer(SerializationContext manager)
			: base(manager, "DVChart")
		{ }

		/// <summary>
		/// Entry point for reading one chart element into an already created Chart item.
		/// </summary>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Chart item)
		{
			// A self-closing element has no children, so the method returns before the shared loop
			// runs and the item keeps the values it was constructed with.
			if (reader.IsEmptyElement)
				return;
			// FillOwnAttributes is the per-child handler and ReadNameAttribute is passed as the
			// attribute handler. The base loop supplies the surrogate serializer that reaches
			// FillOwnAttributes as its last argument.
			ReadAttributesAndChildren(reader, item, FillOwnAttributes, ReadNameAttribute);
		}

		/// <summary>
		/// Called once for each child element of the chart. It returns true when it consumed the
		/// element and false for a local name it does not know, so the calling loop can deal with
		/// that element. Nested sections go through surr cast to this class, because their readers
		/// are instance methods here; a surrogate of any other type would make the cast throw
		/// InvalidCastException.
		/// </summary>
		private bool FillOwnAttributes(Chart item, NamespaceMappingXmlReader reader, ReportElementSerializer<Chart> surr)
		{
			// Common data-region elements are tried first. A name handled there never reaches the
			// chart-specific switch below.
			if (TryReadDataRegionElement(item, reader, surr))
				return true;
			switch (reader.LocalName)
			{
				case "DisplayTypeSelector":
					item.DisplayTypeSelector = reader.ReadBool();
					break;
				case "LayerName":
					item.LayerName = reader.ReadString();
					break;
				case "DataSetName":
					item.DataSetName = reader.ReadString();
					break;
				case "Filters":
					// Filters are appended to the existing collection rather than replacing it, so
					// two Filters elements would both contribute.
					item.Filters.AddRange(surr.ReadSurrogateNamed<IList<Filter>>("Filters", reader));
					break;
				case "KeepTogether":
					item.KeepTogether = RdlReaderExtensions.Read(reader, item.KeepTogether);
					break;
				case "LinkToChild":
					item.LinkToChild = reader.ReadString();
					break;
				case "NoRows":
					item.NoRows = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "PageBreakAtEnd":
					item.PageBreakAtEnd = RdlReaderExtensions.Read(reader, item.PageBreakAtEnd);
					break;
				case "PageBreakAtStart":
					item.PageBreakAtStart = RdlReaderExtensions.Read(reader, item.PageBreakAtStart);
					break;
				case "NewPage":
					item.NewPage = RdlReaderExtensions.ReadEnum<StartNewPage>(reader, item.NewPage, false);
					break;
				case "Palette":
					item.Palette = RdlReaderExtensions.ReadEnum<ChartPalette>(reader, item.Palette, false);
					break;
				case "CustomPalette":
					// Collects the text of every node inside CustomPalette as parsed expressions.
					// The writer emits each colour as a Color child, but child names are not
					// checked here; only their text is used.
					item.CustomPalette = ReadExpressionInfoArrayItems(reader, "CustomPalette");
					break;
				case "Header":
					// Header children are dispatched by name inside ReadElementWithAction and
					// written into the existing item.Header object rather than a new one. A child
					// name not listed in the switch has no effect.
					ReadElementWithAction(reader, XName.Get(reader.LocalName), delegate
					{
						switch (reader.LocalName)
						{
							case "Title":
								item.Header.Title = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Style":
								item.Header.Style = surr.ReadSurrogateNamed<Style>("Style", reader);
								break;
							// The Text wrapper carries only a Style child, which becomes the
							// header's TextStyle. Any other child inside the wrapper is ignored.
							case "Text":
								ReadElementWithAction(reader, XName.Get(reader.LocalName), delegate
								{
									if (reader.LocalName == "Style")
									{
										item.Header.TextStyle = surr.ReadSurrogateNamed<Style>("Style", reader);
									}
								});
								break;
							case "Height":
								{
									// Height changes only when the text parses. The literal NaN
									// parses but comes back as null, which clears any height
									// already set.
									if (TryReadNullableDouble(reader, out double? value))
										item.Header.Height = value;
									break;
								}
							case "HAlign":
								item.Header.HAlign = RdlReaderExtensions.ReadEnum<HAlign>(reader, item.Header.HAlign, false);
								break;
							case "VAlign":
								item.Header.VAlign = RdlReaderExtensions.ReadEnum<VAlign>(reader, item.Header.VAlign, false);
								break;
						}
					});
					break;
				// Mirrors the Header branch element for element, writing into item.Footer instead.
				case "Footer":
					ReadElementWithAction(reader, XName.Get(reader.LocalName), delegate
					{
						switch (reader.LocalName)
						{
							case "Title":
								item.Footer.Title = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "Style":
								item.Footer.Style = surr.ReadSurrogateNamed<Style>("Style", reader);
								break;
							case "Text":
								ReadElementWithAction(reader, XName.Get(reader.LocalName), delegate
								{
									if (reader.LocalName == "Style")
									{
										item.Footer.TextStyle = surr.ReadSurrogateNamed<Style>("Style", reader);
									}
								});
								break;
							case "Height":
								{
									if (TryReadNullableDouble(reader, out double? value))
										item.Footer.Height = value;
									break;
								}
							case "HAlign":
								item.Footer.HAlign = RdlReaderExtensions.ReadEnum<HAlign>(reader, item.Footer.HAlign, false);
								break;
							case "VAlign":
								item.Footer.VAlign = RdlReaderExtensions.ReadEnum<VAlign>(reader, item.Footer.VAlign, false);
								break;
						}
					});
					break;
				case "PlotArea":
					// The chart is passed along so that axes and legends are created through its
					// own CreateAxis and CreateLegend factories.
					item.PlotArea = ((DvChartSerializer)surr).ReadPlotArea(reader, item);
					// Runs after all axes are read. A Y axis on a percentage scale whose Format is
					// still the empty expression is given the format f, so such an axis read
					// without a Format element does not end up with an empty format.
					foreach (var axis in item.PlotArea.Axes.Where(axis => axis.Type == AxisType.Y && axis.Scale == ValueScaleType.Percentage && axis.Format.IsEmptyString))
					{
						axis.Format = "f";
					}
					break;
				case "Legend":
					// The chart-level legend is replaced by a freshly read GlobalLegendOption, not
					// merged with the existing one.
					item.Legend = ((DvChartSerializer)surr).ReadLegend(reader);
					break;
				case "Bar":
					// The chart-level bar starts from a default-constructed BarOption, so widths
					// missing from the XML keep those defaults. The plot-level Bar in
					// ReadPlotConfig starts with every value null instead.
					item.Bar = ((DvChartSerializer)surr).ReadBarItems(reader, new BarOption());
					break;
				case "Plots":
					// ReadCollection makes a new Plot for each Plot element and calls the lambda
					// once per child. Plot names the lambda does not handle return false. The
					// finished plots are appended to item.Plots.
					item.Plots.AddRange(ReadCollection(reader, new Collection<Plot>(), "Plot", (Plot plot, NamespaceMappingXmlReader plotReader, ReportElementSerializer<Chart> plotSurr) =>
					{
						switch (plotReader.LocalName)
						{
							case "Type":
								plot.Type = RdlReaderExtensions.ReadEnum<ChartType>(plotReader, plot.Type, false);
								break;
							case "Name":
								plot.Name = plotReader.ReadString();
								break;
							case "PlotChartType":
								plot.PlotChartType = RdlReaderExtensions.ReadEnum<PlotChartType>(plotReader, plot.PlotChartType, false);
								break;
							case "PlotChartSubtype":
								plot.PlotChartSubtype = RdlReaderExtensions.ReadEnum<PlotChartSubtype>(plotReader, plot.PlotChartSubtype, false);
								break;
							case "Config":
								// Config and Encodings go through the outer surr cast to this
								// class, since ReadPlotConfig and ReadEncodings are instance
								// methods.
								plot.Config = ((DvChartSerializer)surr).ReadPlotConfig(plotReader);
								break;
							case "Encodings":
								plot.Encodings = ((DvChartSerializer)surr).ReadEncodings(plotReader);
								break;
							default:
								return false;
						}
						return true;
					}, null, false));
					break;
				case "AccessibleDescription":
					item.AccessibleDescription = ReadExpression(reader);
					break;
				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Collects the text of every text node until the first end tag whose local name is
		/// itemName, ignoring the element names in between. For example, a Plots element holding
		/// Plot children with texts p1 and p2 yields [p1, p2]. A self-closing element gives an
		/// empty array, and a child with no text adds nothing. The loop stops at the first matching
		/// end tag, so a nested element must not reuse itemName.
		/// </summary>
		private static string[] ReadValueArrayItems(NamespaceMappingXmlReader reader, string itemName)
		{
			var values = new List<string>();
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == itemName)
						break;
					if (reader.NodeType == XmlNodeType.Text)
					{
						values.Add(reader.Value);
					}
				}
			}
			return values.ToArray();
		}

		/// <summary>
		/// Uses the same scan as ReadValueArrayItems but parses each text node with
		/// ExpressionInfo.Parse. An empty element gives an empty collection rather than null.
		/// </summary>
		private static ExpressionInfoCollection ReadExpressionInfoArrayItems(NamespaceMappingXmlReader reader, string itemName)
		{
			var values = new ExpressionInfoCollection();
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == itemName)
						break;
					if (reader.NodeType == XmlNodeType.Text)
					{
						values.Add(ExpressionInfo.Parse(reader.Value));
					}
				}
			}
			return values;
		}

		/// <summary>
		/// Pairs each text node with the fieldName attribute of the element most recently opened
		/// before it. A FieldItem with fieldName a and text t gives caption a, and one without the
		/// attribute gives an empty caption. The caption is reset after each text so it cannot
		/// carry over to the next item. An element with no text produces no FieldItem, so empty
		/// values are dropped.
		/// </summary>
		private static Collection<FieldItem> ReadFieldItems(NamespaceMappingXmlReader reader, string itemName)
		{
			var fieldItems = new Collection<FieldItem>();
			if (!reader.IsEmptyElement)
			{
				string fieldName = string.Empty;
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == itemName)
						break;
					if (reader.NodeType == XmlNodeType.Element)
						fieldName = reader.GetAttribute("fieldName") ?? string.Empty;
					if (reader.NodeType == XmlNodeType.Text)
					{
						var fieldItem = new FieldItem(ExpressionInfo.Parse(reader.Value), fieldName);
						fieldItems.Add(fieldItem);
						fieldName = string.Empty;
					}
				}
			}
			return fieldItems;
		}

		/// <summary>
		/// Builds a name-to-FieldItem map from the Subfield children, filling three locals for each
		/// one through ReadChildElements. A Subfield that lacks a Name or has an empty Value is
		/// dropped. Because Dictionary.Add is used, a second Subfield with a name already seen
		/// throws ArgumentException.
		/// </summary>
		private Dictionary<string, FieldItem> ReadSubfields(NamespaceMappingXmlReader reader)
		{
			var fieldItems = new Dictionary<string, FieldItem>();
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Subfields")
						break;
					// Only nodes named Subfield are processed. Whitespace and other nodes between
					// them fall through the loop unchanged.
					if (reader.LocalName == "Subfield")
					{
						string name = null;
						string value = null;
						string valueName = null;
						ReadChildElements(reader, XName.Get("Subfield"), () =>
						{
							switch (reader.LocalName)
							{
								case "Name":
									name = reader.ReadString();
									break;
								case "Value":
									// The attribute is read before ReadString, because ReadString
									// moves the reader off the Value element and its attributes
									// are then out of reach. A Value without the attribute gets an
									// empty caption.
									valueName = reader.GetAttribute("fieldName") ?? string.Empty;
									value = reader.ReadString();
									break;
								default:
									return false;
							}
							return true;
						});
						if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
						{
							fieldItems.Add(name, new FieldItem(value, valueName));
						}
					}

				}
			}
			return fieldItems;
		}

		/// <summary>
		/// Parses the element text with the invariant culture and NumberStyles.Any. Thousands
		/// separators are therefore accepted: "1,5" reads as 15, not 1.5. ReadString consumes the
		/// content whether or not parsing succeeds. On failure, value is 0 and callers leave their
		/// property unchanged.
		/// </summary>
		private static bool TryReadDouble(NamespaceMappingXmlReader reader, out double value)
		{
			return Double.TryParse(reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>
		/// Has three outcomes. Unparsable text returns false with null. A number returns true with
		/// that value, for example 12.5 gives (true, 12.5). The text NaN parses but gives (true,
		/// null), so callers that assign on true clear the property instead of storing NaN. This
		/// keeps NaN out of the model, and the writers likewise skip NaN values.
		/// </summary>
		private static bool TryReadNullableDouble(NamespaceMappingXmlReader reader, out double? value)
		{
			value = null;
			double tmp;
			if (Double.TryParse(reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture, out tmp))
			{
				if (!Double.IsNaN(tmp))
					value = tmp;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Uses NumberStyles.Any, so 12.0 is accepted as 12, while 12.5 fails because of its
		/// fractional digits and leaves value at 0.
		/// </summary>
		private static bool TryReadInt(NamespaceMappingXmlReader reader, out int value)
		{
			return Int32.TryParse(reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>
		/// Returns a new GlobalLegendOption built only from the XML. Its Text and Title wrappers
		/// each contribute just their Style child, as TextStyle and TitleStyle.
		/// </summary>
		private GlobalLegendOption ReadLegend(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren(reader, new GlobalLegendOption(), (GlobalLegendOption item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> s) =>
			{
				switch (rdr.LocalName)
				{
					case "Hidden":
						item.Hidden = RdlReaderExtensions.Read(rdr, item.Hidden);
						break;
					case "Orientation":
						item.Orientation = RdlReaderExtensions.ReadEnum<Orientation>(rdr, item.Orientation, false);
						break;
					case "Position":
						item.Position = RdlReaderExtensions.ReadEnum<Position>(rdr, item.Position, false);
						break;
					case "Style":
						item.Style = s.ReadSurrogateNamed<Style>("Style", rdr);
						break;
					case "Text":
						ReadElementWithAction(rdr, XName.Get(rdr.LocalName), () =>
						{
							if (rdr.LocalName == "Style")
							{
								item.TextStyle = s.ReadSurrogateNamed<Style>("Style", rdr);
							}
						});
						break;
					case "Title":
						ReadElementWithAction(rdr, XName.Get("Title"), () =>
						{
							if (rdr.LocalName == "Style")
							{
								item.TitleStyle = s.ReadSurrogateNamed<Style>("Style", rdr);
							}
						});
						break;
					case "Wrapping":
						item.Wrapping = RdlReaderExtensions.Read(rdr, item.Wrapping);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Fills the BarOption passed in and returns it, so the caller chooses the starting values.
		/// The check function treats any value above 1 as a percentage and turns it into a fraction
		/// rounded to two places. For example, 75 becomes 0.75, 150 becomes 1.5 and 33.333 becomes
		/// 0.33, while 0.6 and exactly 1 stay as given.
		/// </summary>
		private BarOption ReadBarItems(NamespaceMappingXmlReader reader, BarOption item)
		{
			Func<double, double> check = v => v > 1 ? Math.Round(v / 100, 2) : v;
			return ReadAttributesAndChildren(reader, item, (BarOption newItem, NamespaceMappingXmlReader r, ReportElementSerializer<Chart> s) =>
			{
				double d;
				switch (r.LocalName)
				{
					case "BottomWidth":
						if (TryReadDouble(reader, out d))
							newItem.BottomWidth = check(d);
						break;
					case "TopWidth":
						if (TryReadDouble(reader, out d))
							newItem.TopWidth = check(d);
						break;
					case "Width":
						if (TryReadDouble(reader, out d))
							newItem.Width = check(d);
						break;
					case "NeckHeight":
						if (TryReadDouble(reader, out d))
							newItem.NeckHeight = check(d);
						break;
					case "Overlap":
						if (TryReadDouble(reader, out d))
							newItem.Overlap = check(d);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Set once an AxisMode element has been read. After that, a Radial element no longer
		/// changes AxisMode, so AxisMode wins over Radial whichever order the two appear in.
		/// </summary>
		private bool isConfigRadialVisited = false;

		/// <summary>
		/// Fills a new PlotConfig from a Config element. Scalar children are parsed in place, and
		/// nested sections go to their own readers: Bar to ReadBarItems, Text and Tooltip to their
		/// config readers. The Rules, Overlays, Pointers and CustomLabels lists are appended
		/// through ReadCollection.
		/// </summary>
		private PlotConfig ReadPlotConfig(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren(reader, new PlotConfig(), (PlotConfig plotConfig, NamespaceMappingXmlReader r, ReportElementSerializer<Chart> s) =>
			{
				switch (r.LocalName)
				{
					case "Action":
						plotConfig.Action = s.ReadSurrogate<Action>(r);
						break;
					case "Bar":
						// This BarOption starts with every value null, so only widths present in
						// the XML are set, and WriteGlobalLegendBar later skips the rest.
						plotConfig.Bar = ReadBarItems(reader, new BarOption { TopWidth = null, BottomWidth = null, NeckHeight = null, Overlap = null, Width = null });
						break;
					case "BarLines":
						plotConfig.BarLines = RdlReaderExtensions.Read(r, plotConfig.BarLines);
						break;
					case "BarLineStyle":
						// The BarLineStyle wrapper contributes only its Style child. Other
						// children inside it are ignored.
						ReadElementWithAction(r, XName.Get("BarLineStyle"), () =>
						{
							if (r.LocalName == "Style")
							{
								plotConfig.BarLineStyle = s.ReadSurrogateNamed<Style>("Style", r);
							}
						});
						break;
					case "ClippingMode":
						plotConfig.ClippingMode = RdlReaderExtensions.ReadEnum<ClippingMode>(r, plotConfig.ClippingMode, false);
						break;
					case "Offset":
						if (TryReadDouble(r, out var offset))
							plotConfig.Offset = offset;
						break;
					case "ShowNulls":
						plotConfig.ShowNulls = RdlReaderExtensions.ReadEnum<ShowNulls>(r, plotConfig.ShowNulls, false);
						break;
					case "Radial":
						// Radial is a boolean form of the axis mode: true maps to AxisMode.Radial
						// and false to Cartesian, with false given as the default. The writer in
						// this class emits only AxisMode, never Radial.
						if (!isConfigRadialVisited)
							plotConfig.AxisMode = RdlReaderExtensions.Read(r, false) ? AxisMode.Radial : AxisMode.Cartesian;
						break;
					case "AxisMode":
						plotConfig.AxisMode = RdlReaderExtensions.ReadEnum<AxisMode>(r, plotConfig.AxisMode, false);
						// Marks AxisMode as seen so that any later Radial element cannot overwrite
						// it.
						isConfigRadialVisited = true;
						break;
					case "StartAngle":
						if (TryReadInt(r, out var startAngle))
							plotConfig.StartAngle = startAngle;
						break;
					case "Sweep":
						if (TryReadInt(r, out var sweep))
							plotConfig.Sweep = sweep;
						break;
					case "InnerRadius":
						if (TryReadDouble(r, out var innerRadius))
							plotConfig.InnerRadius = innerRadius;
						break;
					case "SwapAxes":
						plotConfig.SwapAxes = RdlReaderExtensions.Read(r, plotConfig.SwapAxes);
						break;
					case "Symbols":
						// Maps the three children of the Symbols wrapper onto three flat
						// PlotConfig properties: Visible to Symbols, Shape to SymbolShape and
						// Style to SymbolStyle.
						ReadElementWithAction(r, XName.Get("Symbols"), () =>
						{
							switch (r.LocalName)
							{
								case "Visible":
									plotConfig.Symbols = RdlReaderExtensions.Read(r, plotConfig.Symbols);
									break;
								case "Shape":
									plotConfig.SymbolShape = RdlReaderExtensions.ReadEnum<SymbolShape>(r, plotConfig.SymbolShape, false);
									break;
								case "Style":
									plotConfig.SymbolStyle = s.ReadSurrogateNamed<Style>("Style", r);
									break;
							}
						});
						break;
					case "LineAspect":
						plotConfig.LineAspect = RdlReaderExtensions.ReadEnum<LineAspect>(r, plotConfig.LineAspect, false);
						break;
					case "Style":
						plotConfig.Style = s.ReadSurrogateNamed<Style>("Style", r);
						break;
					case "Text":
						plotConfig.Text = ReadTextConfigItems(r);
						break;
					case "Tooltip":
						plotConfig.Tooltip = ReadTooltipConfigItems(r);
						break;
					case "Opacity":
						if (TryReadDouble(r, out var opacity))
							plotConfig.Opacity = opacity;
						break;
					case "SymbolOpacity":
						if (TryReadDouble(r, out var symbolOpacity))
							plotConfig.SymbolOpacity = symbolOpacity;
						break;
					case "SymbolSize":
						if (TryReadInt(r, out var symbolSize))
							plotConfig.SymbolSize = symbolSize;
						break;
					case "UnpivotData":
						plotConfig.UnpivotData = r.ReadBool();
						break;
					case "Rules":
						// Each Rule element becomes a Rule with a name, a condition string and a
						// nested list of RuleProperty items. Each RuleProperty pairs a
						// TargetProperty value with a string value.
						plotConfig.Rules.AddRange(ReadCollection(reader, new Collection<Rule>(), "Rule", (Rule item, NamespaceMappingXmlReader ruleReader, ReportElementSerializer<Chart> surr) =>
						{
							switch (ruleReader.LocalName)
							{
								case "Name":
									item.Name = ruleReader.ReadString();
									break;
								case "Condition":
									item.Condition = ruleReader.ReadString();
									break;
								case "RuleProperties":
									item.RuleProperties.AddRange(ReadCollection(ruleReader, new Collection<RuleProperty>(), "RuleProperty", (RuleProperty itemProp, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> str) =>
									{
										switch (rdr.LocalName)
										{
											case "TargetProperty":
												itemProp.TargetProperty = RdlReaderExtensions.ReadEnum<TargetProperty>(ruleReader, itemProp.TargetProperty, false);
												break;
											case "Value":
												itemProp.Value = ruleReader.ReadString();
												break;
											default:
												return false;
										}
										return true;
									}, null, false));
									break;
								default:
									return false;
							}
							return true;
						}, null, false));
						break;
					case "Overlays":
						plotConfig.Overlays.AddRange(ReadCollection(reader, new Collection<Overlay>(), "Overlay", (Overlay item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> overlaySurr) =>
						{
							switch (rdr.LocalName)
							{
								case "Name":
									item.Name = rdr.ReadString();
									break;
								case "Type":
									item.Type = RdlReaderExtensions.ReadEnum<OverlayType>(rdr, item.Type, false);
									break;
								case "Display":
									item.Display = RdlReaderExtensions.ReadEnum<DisplayType>(rdr, item.Display, false);
									break;
								case "Style":
									item.Style = ReadSurrogateNamed<Style>("Style", rdr);
									break;
								case "Field":
									item.Field = rdr.ReadString();
									break;
								case "Value":
									// The overlay value is stored as a double when the text parses
									// under the current culture's number rules, and as the raw
									// string otherwise. The property can therefore hold either
									// type, and the writer outputs it with ToString.
									var valueString = rdr.ReadString();
									if (Double.TryParse(valueString, out var value))
									{
										item.Value = value;
									}
									else
									{
										item.Value = valueString;
									}
									break;
								case "LegendText":
									item.LegendLabel = rdr.ReadString();
									break;
								case "Axis":
									item.Axis = RdlReaderExtensions.ReadEnum<AxisType>(rdr, item.Axis, false);
									break;
								case "DetailLevel":
									item.DetailLevel = RdlReaderExtensions.ReadEnum<DetailLevel>(rdr, item.DetailLevel, false);
									break;
								case "AggregateType":
									item.AggregateType = RdlReaderExtensions.ReadEnum<ReferenceLineAggregateType>(rdr, item.AggregateType, false);
									break;
								case "Start":
									if (TryReadDouble(r, out var start))
									{
										item.Start = start;
									}
									break;
								case "End":
									if (TryReadDouble(r, out var end))
									{
										item.End = end;
									}
									break;
								case "Order":
									if (TryReadInt(r, out var order))
									{
										item.Order = order;
									}
									break;
								case "Period":
									if (TryReadInt(r, out var period))
									{
										item.Period = period;
									}
									break;
								case "ForwardForecastPeriod":
									if (TryReadInt(r, out var forward))
									{
										item.ForwardForecastPeriod = forward;
									}
									break;
								case "BackwardForecastPeriod":
									if (TryReadInt(r, out var backward))
									{
										item.BackwardForecastPeriod = backward;
									}
									break;
								case "Intercept":
									if (TryReadDouble(r, out var inter))
									{
										item.Intercept = inter;
									}
									break;
								default:
									return false;
							}
							return true;
						}, null, false));
						break;
					case "Pointers":
						// Pointer children are read as element text and assigned to the End,
						// NeedlePinWidth and NeedleWidth properties. WritePointer skips these when
						// they are empty or zero.
						plotConfig.Pointers.AddRange(ReadCollection(reader, new Collection<Pointer>(), "Pointer", (Pointer item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> surr) =>
						{
							switch (rdr.LocalName)
							{
								case "End":
									item.End = rdr.ReadString();
									break;
								case "Style":
									item.Style = ReadSurrogateNamed<Style>("Style", rdr);
									break;
								case "NeedlePinWidth":
									item.NeedlePinWidth = rdr.ReadString();
									break;
								case "NeedleWidth":
									item.NeedleWidth = rdr.ReadString();
									break;
								default:
									return false;
							}
							return true;
						}, null, false));
						break;
					case "CustomLabels":
						// Custom labels carry a style, two offsets and a text, each assigned from
						// element text. Unknown children return false.
						plotConfig.CustomLabels.AddRange(ReadCollection(reader, new Collection<CustomLabel>(), "CustomLabel", (CustomLabel item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> surr) =>
						{
							switch (rdr.LocalName)
							{
								case "Style":
									item.Style = ReadSurrogateNamed<Style>("Style", rdr);
									break;
								case "OffsetX":
									item.OffsetX = rdr.ReadString();
									break;
								case "OffsetY":
									item.OffsetY = rdr.ReadString();
									break;
								case "Text":
									item.Text = rdr.ReadString();
									break;
								default:
									return false;
							}
							return true;
						}, null, false));
						break;

					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Fills a new TextConfig. The ConnectingLine wrapper holds both a LinePosition and a
		/// Style, and that style is stored in TextConfig.ConnectingLine, so the property is a style
		/// rather than a flag.
		/// </summary>
		private TextConfig ReadTextConfigItems(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren(reader, new TextConfig(), (TextConfig text, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> s) =>
			{
				switch (rdr.LocalName)
				{
					case "ConnectingLine":
						ReadElementWithAction(rdr, XName.Get("ConnectingLine"), () =>
						{
							switch (rdr.LocalName)
							{
								case "LinePosition":
									text.LinePosition = RdlReaderExtensions.ReadEnum<LinePosition>(rdr, text.LinePosition, false);
									break;
								case "Style":
									text.ConnectingLine = s.ReadSurrogateNamed<Style>("Style", rdr);
									break;
							}
						});
						break;
					case "Offset":
						if (TryReadDouble(rdr, out var offset))
							text.Offset = offset;
						break;
					case "OverlappingLabels":
						text.OverlappingLabels = RdlReaderExtensions.ReadEnum<OverlappingLabels>(rdr, text.OverlappingLabels, false);
						break;
					case "TextPosition":
						text.TextPosition = RdlReaderExtensions.ReadEnum<TextPosition>(rdr, text.TextPosition, false);
						break;
					case "Template":
						text.Template = rdr.ReadString();
						break;
					case "Style":
						text.Style = s.ReadSurrogateNamed<Style>("Style", rdr);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Only the Template child is recognised. Every other child of Tooltip returns false.
		/// </summary>
		private TooltipConfig ReadTooltipConfigItems(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren(reader, new TooltipConfig(), (TooltipConfig item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> s) =>
			{
				switch (rdr.LocalName)
				{
					case "Template":
						item.Template = rdr.ReadString();
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Picks the concrete field class from the fieldType attribute after lower-casing it, so
		/// Simple and simple both give a SimpleField. The writer emits the enum name, such as
		/// Simple or Complex. A missing or other value returns null before the element's content is
		/// read. The child handler then fills only the part that matches the chosen class: Value
		/// for a simple field, Subfields for a complex one. The other part is still reported as
		/// handled but is ignored.
		/// </summary>
		private EncodingField ReadEncodingField(NamespaceMappingXmlReader reader)
		{
			EncodingField field;
			switch ((reader.GetAttribute("fieldType") ?? string.Empty).ToLower())
			{
				case "simple":
					field = new SimpleField();
					break;
				case "complex":
					field = new ComplexField();
					break;
				default:
					return null;
			}

			return ReadAttributesAndChildren(reader, field, (EncodingField item, NamespaceMappingXmlReader fieldReader, ReportElementSerializer<Chart> surr) =>
			{
				var simple = item as SimpleField;
				switch (fieldReader.LocalName)
				{
					case "Value":
						if (simple != null)
							simple.Items = ReadFieldItems(fieldReader, "Value");
						break;
					case "Subfields":
						if (item is ComplexField complex)
							complex.Items = this.ReadSubfields(fieldReader);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Always produces a SimpleField, whatever the attributes say. It is used for the category,
		/// colour, shape, size and detail fields, which WriteDetail writes without a fieldType
		/// attribute.
		/// </summary>
		private SimpleField ReadFieldVariableItem(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren(reader, new SimpleField(), (SimpleField item, NamespaceMappingXmlReader fieldReader, ReportElementSerializer<Chart> surr) =>
			{
				switch (fieldReader.LocalName)
				{
					case "Value":
						if (item != null)
							item.Items = ReadFieldItems(fieldReader, "Value");
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Same shape as ReadFieldVariableItem, used for text encodings. WriteTextValue writes
		/// those without a fieldType attribute too.
		/// </summary>
		private SimpleField ReadTextField(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren(reader, new SimpleField(), (SimpleField item, NamespaceMappingXmlReader fieldReader, ReportElementSerializer<Chart> s) =>
			{
				switch (fieldReader.LocalName)
				{
					case "Value":
						item.Items = ReadFieldItems(fieldReader, "Value");
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Fills a new PlotEncodings. Each Values entry has a field whose class is chosen by
		/// ReadEncodingField. Category, Color, Shape, Size and each Detail carry simple fields
		/// only. Values, Details and Texts are appended as lists, while the others replace a single
		/// property.
		/// </summary>
		private PlotEncodings ReadEncodings(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren(reader, new PlotEncodings(), (PlotEncodings plot, NamespaceMappingXmlReader r, ReportElementSerializer<Chart> s) =>
			{
				switch (r.LocalName)
				{
					case "Values":
						plot.Values.AddRange(ReadCollection(r, new Collection<ValueAggregateEncoding>(), "Value", (ValueAggregateEncoding item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> surr) =>
						{
							switch (rdr.LocalName)
							{
								case "Field":
									item.Field = ReadEncodingField(rdr);
									break;
								case "Aggregate":
									item.Aggregate = RdlReaderExtensions.ReadEnum<AggregateType>(rdr, item.Aggregate, false);
									break;
								default:
									return false;
							}
							return true;
						}, null, false));
						break;
					case "Category":
						plot.Category = ReadAttributesAndChildren(r, new ValueAggregateEncoding.CategoryEncoding(), (ValueAggregateEncoding.CategoryEncoding item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> surr) =>
						{
							switch (rdr.LocalName)
							{
								case "Field":
									item.Field = ReadFieldVariableItem(rdr);
									break;
								case "Sort":
									item.Sort = RdlReaderExtensions.ReadEnum<SortType>(rdr, item.Sort, false);
									break;
								case "SortingField":
									item.SortingField = ExpressionInfo.Parse(rdr.ReadString());
									break;
								case "SortingAggregate":
									item.SortingAggregate = RdlReaderExtensions.ReadEnum<AggregateType>(rdr, item.SortingAggregate, false);
									break;
								default:
									return false;
							}
							return true;
						}, null);
						break;
					case "Color":
						// Color starts with Aggregate set to List, so a Color element without an
						// Aggregate child reads as List.
						plot.Color = ReadAttributesAndChildren(r, new ValueAggregateEncoding.AggregateEncoding { Aggregate = AggregateType.List }, (ValueAggregateEncoding.AggregateEncoding item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> surr) =>
						{
							switch (rdr.LocalName)
							{
								case "Field":
									item.Field = ReadFieldVariableItem(rdr);
									break;
								case "Aggregate":
									item.Aggregate = RdlReaderExtensions.ReadEnum<AggregateType>(rdr, item.Aggregate, false);
									break;
								case "Action":
									item.Action = surr.ReadSurrogate<Action>(rdr);
									break;
								default:
									return false;
							}
							return true;
						}, null);
						break;
					case "Shape":
						// Shape starts with Aggregate set to List, just as Color does.
						plot.Shape = ReadAttributesAndChildren(r, new ValueAggregateEncoding.AggregateEncoding { Aggregate = AggregateType.List }, (ValueAggregateEncoding.AggregateEncoding item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> surr) =>
						{
							switch (rdr.LocalName)
							{
								case "Field":
									item.Field = ReadFieldVariableItem(rdr);
									break;
								case "Aggregate":
									item.Aggregate = RdlReaderExtensions.ReadEnum<AggregateType>(rdr, item.Aggregate, false);
									break;
								case "Action":
									item.Action = surr.ReadSurrogate<Action>(rdr);
									break;
								default:
									return false;
							}
							return true;
						}, null);
						break;
					case "Size":
						{
							// Unlike Color and Shape, Size starts from the default aggregate of a
							// new AggregateEncoding. WriteDetail always writes Aggregate, which
							// keeps the value explicit when it is read back.
							plot.Size = ReadAttributesAndChildren(r, new ValueAggregateEncoding.AggregateEncoding(), (ValueAggregateEncoding.AggregateEncoding item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> surr) =>
							{
								switch (rdr.LocalName)
								{
									case "Field":
										item.Field = ReadFieldVariableItem(rdr);
										break;
									case "Aggregate":
										item.Aggregate = RdlReaderExtensions.ReadEnum<AggregateType>(rdr, item.Aggregate, false);
										break;
									case "Action":
										item.Action = surr.ReadSurrogate<Action>(rdr);
										break;
									default:
										return false;
								}
								return true;
							}, null);
							break;
						}
					case "Details":
						plot.Details.AddRange(ReadCollection(r, new Collection<ValueAggregateEncoding.DetailEncoding>(), "Detail", (ValueAggregateEncoding.DetailEncoding item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> surr) =>
						{
							switch (rdr.LocalName)
							{
								case "Field":
									item.Field = ReadFieldVariableItem(rdr);
									break;
								case "Group":
									item.Group = RdlReaderExtensions.ReadEnum<ValueAggregateEncoding.DetailEncoding.GroupType>(rdr, item.Group, false);
									break;
								case "ExcludeNulls":
									item.ExcludeNulls = rdr.ReadBool();
									break;
								case "Sort":
									item.Sort = RdlReaderExtensions.ReadEnum<SortType>(rdr, item.Sort, false);
									break;
								case "SortingField":
									item.SortingField = ExpressionInfo.Parse(rdr.ReadString());
									break;
								case "SortingAggregate":
									item.SortingAggregate = RdlReaderExtensions.ReadEnum<AggregateType>(rdr, item.SortingAggregate, false);
									break;
								default:
									return false;
							}
							return true;
						}, null, false));
						break;
					case "Texts":
						plot.Texts.AddRange(ReadCollection(r, new Collection<ValueAggregateEncoding.TextAggregateEncoding>(), "Text", (ValueAggregateEncoding.TextAggregateEncoding item, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> surr) =>
						{
							switch (rdr.LocalName)
							{
								case "Field":
									item.Field = ReadTextField(rdr);
									break;
								case "Aggregate":
									item.Aggregate = RdlReaderExtensions.ReadEnum<AggregateType>(rdr, item.Aggregate, false);
									break;
								case "Target":
									item.Target = RdlReaderExtensions.ReadEnum<TextEncodingTarget>(rdr, item.Target, false);
									break;
								default:
									return false;
							}
							return true;
						}, null, false));
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Axes and legends are created by the chart's CreateAxis and CreateLegend rather than
		/// constructed here, then filled by the lambdas for each child. PlotArea itself is new, so
		/// a second PlotArea element would replace the first.
		/// </summary>
		private PlotArea ReadPlotArea(NamespaceMappingXmlReader reader, Chart chart)
		{
			return ReadAttributesAndChildren(reader, new PlotArea(), (PlotArea a, NamespaceMappingXmlReader rdr, ReportElementSerializer<Chart> s) =>
			{
				switch (rdr.LocalName)
				{
					case "Axes":
						a.Axes.AddRange(ReadCollectionWithConstructor(rdr, new Collection<Axis>(), "Axis", chart.CreateAxis, (Axis axis, NamespaceMappingXmlReader r, ReportElementSerializer<Chart> surr) =>
						{
							switch (r.LocalName)
							{
								case "AxisLine":
									ReadElementWithAction(r, XName.Get(r.LocalName), () =>
									{
										switch (r.LocalName)
										{
											case "Visible":
												axis.AxisLine = RdlReaderExtensions.Read(r, axis.AxisLine);
												break;
											case "Style":
												axis.LineStyle = surr.ReadSurrogateNamed<Style>("Style", r);
												break;
										}
									});
									break;
								case "Format":
									// Format is parsed with a Text result type, while Min, Max,
									// MajorUnit and MinorUnit below are parsed as Float
									// expressions.
									axis.Format = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Text);
									break;
								case "LabelAngle":
									if (TryReadInt(rdr, out var labelAngle))
										axis.LabelAngle = labelAngle;
									break;
								case "LabelRowCount":
									if (TryReadInt(rdr, out var labelRowCount))
										axis.LabelRowCount = labelRowCount;
									break;
								case "Labels":
									ReadElementWithAction(r, XName.Get(r.LocalName), () =>
									{
										switch (r.LocalName)
										{
											case "Visible":
												axis.Labels = RdlReaderExtensions.Read(r, axis.Labels);
												break;
											case "Style":
												axis.LabelStyle = surr.ReadSurrogateNamed<Style>("Style", r);
												break;
										}
									});
									break;
								case "LogBase":
									if (TryReadDouble(rdr, out var logBase))
										axis.LogBase = logBase;
									break;
								case "MajorGrid":
									ReadElementWithAction(r, XName.Get(r.LocalName), () =>
									{
										switch (r.LocalName)
										{
											case "Visible":
												axis.MajorGrid = RdlReaderExtensions.Read(r, axis.MajorGrid);
												break;
											case "Style":
												axis.MajorGridStyle = surr.ReadSurrogateNamed<Style>("Style", r);
												break;
										}
									});
									break;
								case "MajorTicks":
									ReadElementWithAction(r, XName.Get(r.LocalName), () =>
									{
										switch (r.LocalName)
										{
											case "TickMark":
												axis.MajorTicks = RdlReaderExtensions.ReadEnum<TickMark>(r, axis.MajorTicks, false);
												break;
											case "Size":
												axis.MajorTickSize = r.ReadString();
												break;
											case "Style":
												axis.MajorTickStyle = surr.ReadSurrogateNamed<Style>("Style", r);
												break;
										}
									});
									break;
								case "MajorUnit":
									axis.MajorUnit = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Float);
									break;
								case "Max":
									axis.Max = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Float);
									break;
								case "Min":
									axis.Min = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Float);
									break;
								case "MinorGrid":
									ReadElementWithAction(r, XName.Get(r.LocalName), () =>
									{
										switch (r.LocalName)
										{
											case "Visible":
												axis.MinorGrid = RdlReaderExtensions.Read(r, axis.MinorGrid);
												break;
											case "Style":
												axis.MinorGridStyle = surr.ReadSurrogateNamed<Style>("Style", r);
												break;
										}
									});
									break;
								case "MinorTicks":
									ReadElementWithAction(r, XName.Get(r.LocalName), () =>
									{
										switch (r.LocalName)
										{
											case "TickMark":
												axis.MinorTicks = RdlReaderExtensions.ReadEnum<TickMark>(r, axis.MinorTicks, false);
												break;
											case "Size":
												axis.MinorTickSize = r.ReadString();
												break;
											case "Style":
												axis.MinorTickStyle = surr.ReadSurrogateNamed<Style>("Style", r);
												break;
										}
									});
									break;
								case "MinorUnit":
									axis.MinorUnit = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Float);
									break;
								case "Origin":
									axis.Origin = r.ReadString();
									break;
								case "OverlappingLabels":
									axis.OverlappingLabels = RdlReaderExtensions.ReadEnum<AxisOverlappingLabels>(rdr, axis.OverlappingLabels, false);
									break;
								case "Plots":
									// Collects the names of the plots bound to this axis from the
									// text of the Plot children. WriteAxis writes them back as one
									// Plot element per name.
									axis.Plots.AddRange(ReadValueArrayItems(r, "Plots"));
									break;
								case "Position":
									axis.Position = RdlReaderExtensions.ReadEnum<AxisPosition>(rdr, axis.Position, false);
									break;
								case "Reversed":
									axis.Reversed = RdlReaderExtensions.Read(r, axis.Reversed);
									break;
								case "Scale":
									axis.Scale = RdlReaderExtensions.ReadEnum<ValueScaleType>(rdr, axis.Scale, false);
									break;
								case "Style":
									axis.Style = surr.ReadSurrogateNamed<Style>("Style", r);
									break;
								case "Text":
									ReadElementWithAction(r, XName.Get(r.LocalName), () =>
									{
										if (r.LocalName == "Style")
										{
											axis.TextStyle = surr.ReadSurrogateNamed<Style>("Style", r);
										}
									});
									break;
								case "Title":
									ReadElementWithAction(r, XName.Get(r.LocalName), () =>
									{
										switch (r.LocalName)
										{
											case "Caption":
												axis.Title = ExpressionInfo.Parse(r.ReadString());
												break;
											case "Style":
												axis.TitleStyle = surr.ReadSurrogateNamed<Style>("Style", r);
												break;
										}
									});
									break;
								case "Type":
									axis.Type = RdlReaderExtensions.ReadEnum<AxisType>(rdr, axis.Type, false);
									break;
								case "DateMode":
									axis.DateMode = RdlReaderExtensions.ReadEnum<AxisDateMode>(rdr, axis.DateMode, false);
									break;
								case "MaxHeight":
									if (TryReadNullableDouble(reader, out var maxheight))
										axis.MaxHeight = maxheight;
									break;
								case "MaxWidth":
									if (TryReadNullableDouble(reader, out var maxWidth))
										axis.MaxWidth = maxWidth;
									break;
								case "Height":
									if (TryReadNullableDouble(reader, out var height))
										axis.Height = height;
									break;
								case "Width":
									if (TryReadNullableDouble(reader, out var width))
										axis.Width = width;
									break;
								case "LabelField":
									axis.LabelField = ExpressionInfo.Parse(r.ReadString());
									break;
								default:
									return false;
							}
							return true;
						}, null, false));
						break;
					case "Legends":
						a.Legends.AddRange(ReadCollectionWithConstructor(rdr, new Collection<LegendOption>(), "Legend", chart.CreateLegend, (LegendOption legend, NamespaceMappingXmlReader r, ReportElementSerializer<Chart> surr) =>
						{
							switch (r.LocalName)
							{
								case "Hidden":
									legend.Hidden = RdlReaderExtensions.Read(r, legend.Hidden);
									break;
								case "Orientation":
									legend.Orientation = RdlReaderExtensions.ReadEnum<Orientation>(rdr, legend.Orientation, false);
									break;
								case "Position":
									legend.Position = RdlReaderExtensions.ReadEnum<Position>(rdr, legend.Position, false);
									break;
								case "Style":
									legend.Style = surr.ReadSurrogate<Style>(r);
									break;
								case "Text":
									ReadElementWithAction(r, XName.Get(r.LocalName), () =>
									{
										if (r.LocalName == "Style")
										{
											legend.TextStyle = surr.ReadSurrogateNamed<Style>("Style", r);
										}
									});
									break;
								case "Title":
									ReadElementWithAction(r, XName.Get("Title"), () =>
									{
										switch (r.LocalName)
										{
											case "Caption":
												legend.Title = ExpressionInfo.Parse(r.ReadString());
												break;
											case "Style":
												legend.TitleStyle = surr.ReadSurrogateNamed<Style>("Style", r);
												break;
										}
									});
									break;
								case "Type":
									legend.Type = RdlReaderExtensions.ReadEnum<LegendType>(rdr, legend.Type, false);
									break;
								case "IconColor":
									legend.IconColor = r.ReadString();
									break;
								case "MaxHeight":
									if (TryReadNullableDouble(reader, out var maxHeight))
										legend.MaxHeight = maxHeight;
									break;
								case "MaxWidth":
									if (TryReadNullableDouble(reader, out var maxwidth))
										legend.MaxWidth = maxwidth;
									break;
								case "LegendRangeOptions":
									// Each LegendRange gives an upper bound To, read with the
									// invariant culture, and a Title. An unparsable To leaves the
									// item's existing value in place.
									legend.RangeOptions.AddRange(ReadCollection(reader, new Collection<LegendRangeOption>(), "LegendRange", (LegendRangeOption item, NamespaceMappingXmlReader rangeReader, ReportElementSerializer<Chart> rangeSurr) =>
									{
										switch (rangeReader.LocalName)
										{
											case "To":
												if (TryReadDouble(rangeReader, out var to))
													item.To = to;
												break;
											case "Title":
												item.Title = rangeReader.ReadString();
												break;
											default:
												return false;
										}
										return true;
									}, null, false));
									break;
								default:
									return false;
							}
							return true;
						}, null, false));
						break;
					case "Style":
						a.Style = s.ReadSurrogateNamed<Style>("Style", rdr);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Nothing is written for a null chart or one with an empty name, since the element is
		/// identified by its Name attribute. Most properties are written only when they differ from
		/// Manager2.Defaults or a fixed value, so reading them back restores the defaults from the
		/// model's starting values. DisplayTypeSelector and Palette are always written.
		/// </summary>
		protected override void WriteItemContent2(XmlWriter w, Chart item)
		{
			if (item == null || item.Name.Length == 0)
				return;
			w.WriteDDStartElement("DVChart", Manager2);
			w.WriteAttributeString("Name", item.Name);
			if (item.Custom.InnerXML.Length > 0)
				WriteNonEmptyValue<Custom>(w, item.Custom);
			// DataElementName is written only when it is set and differs from Name.
			if (item.DataElementName.Length > 0 && item.DataElementName != item.Name)
				w.WriteElementString("DataElementName", item.DataElementName);
			if (item.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
				w.WriteElementString("DataElementOutput", item.DataElementOutput.ToString());
			WriteDataRegionProperties(w, item);
			if (item.Filters != null && item.Filters.Count > 0)
				WriteSurrogateNamed(item.Filters, "Filters", w);
			WriteItemAttributes(w, item);
			if (item.KeepTogether != Manager2.Defaults.KeepTogetherDefault)
				w.WriteElementString("KeepTogether", XmlConvert.ToString(item.KeepTogether));
			w.WriteElementString("DisplayTypeSelector", XmlConvert.ToString(item.DisplayTypeSelector));
			if (item.Label != null && item.Label != ExpressionInfo.EmptyString)
				w.WriteElementString("Label", item.Label);
			if (item.LinkToChild.Length > 0)
				w.WriteElementString("LinkToChild", item.LinkToChild);
			if (item.NoRows != ExpressionInfo.EmptyString)
				w.WriteElementString("NoRows", item.NoRows);
			if (item.PageBreakAtEnd != Manager2.Defaults.PageBreakAtEndDefault)
				w.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(item.PageBreakAtEnd));
			if (item.PageBreakAtStart != Manager2.Defaults.PageBreakAtStartDefault)
				w.WriteElementString("PageBreakAtStart", XmlConvert.ToString(item.PageBreakAtStart));
			if (item.NewPage != StartNewPage.None)
				w.WriteDDElementString("NewPage", item.NewPage.ToString(), Manager2);
			// Header, Footer, Bar, PlotArea and Legend are written in this order. The reader here
			// dispatches each element by its name, not by its position.
			WriteChartHeaderFooter(w, item.Header, "Header");
			WriteChartHeaderFooter(w, item.Footer, "Footer");
			WriteGlobalLegendBar(item.Bar, w);
			WritePlotArea(item.PlotArea, w);
			WriteLegend(item.Legend, w);
			w.WriteElementString("Palette", item.Palette.ToString());
			// Each palette entry is written as a Color child. ReadExpressionInfoArrayItems reads
			// them back by text alone.
			if (item.CustomPalette != null && item.CustomPalette.Count > 0)
			{
				w.WriteStartElement("CustomPalette");
				foreach (ExpressionInfo colorExpr in item.CustomPalette)
				{
					w.WriteElementString("Color", colorExpr);
				}
				w.WriteEndElement();
			}
			if (item.Plots != null && item.Plots.Count > 0)
			{
				w.WriteStartElement("Plots");
				foreach (var plot in item.Plots)
				{
					WritePlot(plot, w);
				}
				w.WriteEndElement();
			}
			if (item.ToolTip != ExpressionInfo.EmptyString)
				w.WriteElementString("ToolTip", item.ToolTip);
			WriteValue(w, "AccessibleDescription", item.AccessibleDescription, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			w.WriteEndElement();
		}

		/// <summary>
		/// Shared by the chart-level Bar and each plot's Config Bar. A null option writes nothing.
		/// Null or NaN values are left out. NeckHeight is also skipped when it equals 1, and
		/// Overlap when it equals 0. Values are stored as fractions, for example 0.75, which the
		/// reader's percentage check keeps as they are because they do not exceed 1.
		/// </summary>
		private void WriteGlobalLegendBar(BarOption option, XmlWriter writer)
		{
			if (option == null)
				return;
			writer.WriteStartElement("Bar");
			if (option.TopWidth.HasValue && option.TopWidth.HasValue && !double.IsNaN(option.TopWidth.Value))
				writer.WriteElementString("TopWidth", XmlConvert.ToString(option.TopWidth.Value));
			if (option.BottomWidth.HasValue && option.BottomWidth.HasValue && !double.IsNaN(option.BottomWidth.Value))
				writer.WriteElementString("BottomWidth", XmlConvert.ToString(option.BottomWidth.Value));
			if (option.Width.HasValue && option.Width.HasValue && !double.IsNaN(option.Width.Value))
				writer.WriteElementString("Width", XmlConvert.ToString(option.Width.Value));
			if (option.NeckHeight.HasValue && option.NeckHeight.HasValue && !double.IsNaN(option.NeckHeight.Value) && Math.Abs(option.NeckHeight.Value - 1) > double.Epsilon)
				writer.WriteElementString("NeckHeight", XmlConvert.ToString(option.NeckHeight.Value));
			if (option.Overlap.HasValue && option.Overlap.HasValue && !double.IsNaN(option.Overlap.Value) && Math.Abs(option.Overlap.Value) > double.Epsilon)
				writer.WriteElementString("Overlap", XmlConvert.ToString(option.Overlap.Value));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the chart-level legend. Hidden is written only when true, Orientation unless it
		/// is Vertical, and Position unless it is Right. The Text and Title wrappers appear only
		/// when their style is not null.
		/// </summary>
		private void WriteLegend(GlobalLegendOption option, XmlWriter writer)
		{
			if (option == null)
				return;
			writer.WriteStartElement("Legend");
			WriteNonEmptyValue(writer, option.Style);
			WriteChartStyleItem(writer, option.TextStyle, "Text");
			WriteChartStyleItem(writer, option.TitleStyle, "Title");
			if (option.Hidden != false)
			{
				writer.WriteElementString("Hidden", XmlConvert.ToString(option.Hidden));
			}
			if (option.Orientation != Orientation.Vertical)
			{
				writer.WriteElementString("Orientation", option.Orientation.ToString());
			}
			if (option.Position != Position.Right)
			{
				writer.WriteElementString("Position", option.Position.ToString());
			}
			// Wrapping is written only when it is false, using the bool's ToString text.
			if (!option.Wrapping)
			{
				writer.WriteElementString("Wrapping", option.Wrapping.ToString());
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes Style, then Axes, then Legends. Each list wrapper is written only when the list
		/// has items.
		/// </summary>
		private void WritePlotArea(PlotArea item, XmlWriter writer)
		{
			if (item == null)
				return;
			writer.WriteStartElement("PlotArea");
			WriteNonEmptyValue(writer, item.Style);
			if (item.Axes != null && item.Axes.Count > 0)
			{
				writer.WriteStartElement("Axes");
				foreach (Axis axis in item.Axes)
				{
					WriteAxis(axis, writer);
				}
				writer.WriteEndElement();
			}
			if (item.Legends != null && item.Legends.Count > 0)
			{
				writer.WriteStartElement("Legends");
				foreach (LegendOption legend in item.Legends)
				{
					WriteChartLegend(legend, writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one legend of the plot area. The Title wrapper is always written, carrying
		/// DefaultTitle as its Caption when that is not empty. MaxHeight and MaxWidth are skipped
		/// when null, NaN or equal to Manager2.Defaults.MaxWidthHeightDefault, and Type is always
		/// written.
		/// </summary>
		private void WriteChartLegend(LegendOption item, XmlWriter writer)
		{
			if (item == null)
				return;
			writer.WriteStartElement("Legend");
			WriteNonEmptyValue(writer, item.Style);
			WriteChartStyleItem(writer, item.TitleStyle, item.DefaultTitle, "Title");
			WriteChartStyleItem(writer, item.TextStyle, "Text");
			if (item.Hidden != false)
			{
				writer.WriteElementString("Hidden", XmlConvert.ToString(item.Hidden));
			}
			// IconColor is written only for Shape and Size legends, and only when it is non-empty.
			if (!string.IsNullOrEmpty(item.IconColor) &&
				(item.Type == LegendType.Shape || item.Type == LegendType.Size))
				writer.WriteElementString("IconColor", item.IconColor);
			if (item.Orientation != Orientation.Vertical)
			{
				writer.WriteElementString("Orientation", item.Orientation.ToString());
			}
			if (item.Position != Position.Right)
			{
				writer.WriteElementString("Position", item.Position.ToString());
			}
			if (item.MaxHeight.HasValue && !double.IsNaN(item.MaxHeight.Value) &&
				item.MaxHeight.Value != Manager2.Defaults.MaxWidthHeightDefault)
				writer.WriteElementString("MaxHeight", XmlConvert.ToString(item.MaxHeight.Value));
			if (item.MaxWidth.HasValue && !double.IsNaN(item.MaxWidth.Value) &&
				item.MaxWidth.Value != Manager2.Defaults.MaxWidthHeightDefault)
				writer.WriteElementString("MaxWidth", XmlConvert.ToString(item.MaxWidth.Value));
			writer.WriteElementString("Type", item.Type.ToString());
			if (item.RangeOptions != null && item.RangeOptions.Count > 0)
			{
				writer.WriteStartElement("LegendRangeOptions");
				foreach (var rangeOption in item.RangeOptions)
				{
					WriteLegendRangeOption(rangeOption, writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one axis. AxisLine and Labels treat true as the default and write Visible only
		/// when it is false, while MajorGrid and MinorGrid treat false as the default. LogBase is
		/// left out when it is 10, LabelAngle when it is 0, and LabelRowCount unless it is above 1.
		/// The Plots wrapper, Type and DateMode are written even when empty or at their defaults.
		/// </summary>
		private void WriteAxis(Axis axis, XmlWriter writer)
		{
			if (axis == null)
				return;
			writer.WriteStartElement("Axis");
			WriteLabelsTypeItem(writer, axis.LineStyle, axis.AxisLine, "AxisLine", true);
			WriteValue(writer, "Format", axis.Format, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			if (axis.LabelAngle != 0)
				writer.WriteElementString("LabelAngle", XmlConvert.ToString(axis.LabelAngle));
			if (axis.LabelRowCount > 1)
				writer.WriteElementString("LabelRowCount", XmlConvert.ToString(axis.LabelRowCount));
			WriteLabelsTypeItem(writer, axis.LabelStyle, axis.Labels, "Labels", true);
			// Compares within double.Epsilon, so only a value exactly 10 or within that margin of
			// it counts as the default and is skipped.
			if (Math.Abs(axis.LogBase - 10.0) > double.Epsilon)
				writer.WriteElementString("LogBase", XmlConvert.ToString(axis.LogBase));
			WriteLabelsTypeItem(writer, axis.MajorGridStyle, axis.MajorGrid, "MajorGrid", false);
			WriteLabelsTypeItem(writer, axis.MinorGridStyle, axis.MinorGrid, "MinorGrid", false);
			WriteMajorMinorTicks(writer, axis.MajorTickStyle, axis.MajorTicks, axis.MajorTickSize, "MajorTicks");
			WriteMajorMinorTicks(writer, axis.MinorTickStyle, axis.MinorTicks, axis.MinorTickSize, "MinorTicks");
			WriteValue(writer, "Max", axis.Max, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteValue(writer, "Min", axis.Min, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteValue(writer, "MinorUnit", axis.MinorUnit, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteValue(writer, "MajorUnit", axis.MajorUnit, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			WriteValue(writer, "Origin", axis.Origin, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			if (axis.OverlappingLabels != AxisOverlappingLabels.None)
				writer.WriteElementString("OverlappingLabels", axis.OverlappingLabels.ToString());
			// The Plots wrapper is written even when the axis is bound to no plot, which gives an
			// empty element.
			writer.WriteStartElement("Plots");
			foreach (var plot in axis.Plots)
			{
				writer.WriteElementString("Plot", plot);
			}
			writer.WriteEndElement();
			if (axis.Position != AxisPosition.Near)
				writer.WriteElementString("Position", axis.Position.ToString());
			if (axis.Reversed)
				writer.WriteElementString("Reversed", XmlConvert.ToString(axis.Reversed));
			if (axis.Scale != ValueScaleType.Linear)
				writer.WriteElementString("Scale", axis.Scale.ToString());
			WriteNonEmptyValue(writer, axis.Style);
			// Both the visible flag and the default are false here, so only the Style wrapper is
			// ever written for Text.
			WriteLabelsTypeItem(writer, axis.TextStyle, false, "Text");
			WriteChartStyleItem(writer, axis.TitleStyle, axis.DefaultTitle, "Title");
			writer.WriteElementString("Type", axis.Type.ToString());
			writer.WriteElementString("DateMode", axis.DateMode.ToString());
			if (axis.MaxHeight.HasValue && !double.IsNaN(axis.MaxHeight.Value) &&
				axis.MaxHeight.Value != Manager2.Defaults.MaxWidthHeightDefault)
				writer.WriteElementString("MaxHeight", XmlConvert.ToString(axis.MaxHeight.Value));
			if (axis.MaxWidth.HasValue && !double.IsNaN(axis.MaxWidth.Value) &&
				axis.MaxWidth.Value != Manager2.Defaults.MaxWidthHeightDefault)
				writer.WriteElementString("MaxWidth", XmlConvert.ToString(axis.MaxWidth.Value));
			if (axis.Height.HasValue)
				if (!double.IsNaN(axis.Height.Value))
					writer.WriteElementString("Height", XmlConvert.ToString(axis.Height.Value));
			if (axis.Width.HasValue)
				if (!double.IsNaN(axis.Width.Value))
					writer.WriteElementString("Width", XmlConvert.ToString(axis.Width.Value));
			WriteValue(writer, "LabelField", axis.LabelField, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			writer.WriteEndElement();
		}

		/// <summary>
		/// Type and Name are always written. The Config and Encodings wrappers are always opened,
		/// so both item.Config and item.Encodings must be non-null. Inside Config, each scalar is
		/// skipped at its default: BarLines false, ClippingMode None, Offset not above 0, ShowNulls
		/// Gaps, StartAngle 0, Sweep 360, InnerRadius not above 0, SwapAxes false, LineAspect
		/// Height, both opacities 1 or more, and SymbolSize 10.
		/// </summary>
		private void WritePlot(Plot item, XmlWriter writer)
		{
			if (item == null)
				return;
			writer.WriteStartElement("Plot");
			writer.WriteElementString("Type", item.Type.ToString());
			writer.WriteElementString("Name", item.Name);
			if (item.PlotChartType != PlotChartType.None)
				writer.WriteElementString("PlotChartType", item.PlotChartType.ToString());
			if (item.PlotChartSubtype != PlotChartSubtype.None)
				writer.WriteElementString("PlotChartSubtype", item.PlotChartSubtype.ToString());
			writer.WriteStartElement("Config");
			if (item.Config.BarLines)
			{
				writer.WriteElementString("BarLines", XmlConvert.ToString(item.Config.BarLines));
			}
			// BarLineStyle is always written, even as an empty wrapper when the plot has no bar
			// line style.
			writer.WriteStartElement("BarLineStyle");
			WriteNonEmptyValue(writer, item.Config.BarLineStyle);
			writer.WriteEndElement();
			if (item.Config.ClippingMode != ClippingMode.None)
				writer.WriteElementString("ClippingMode", item.Config.ClippingMode.ToString());
			if (item.Config.Offset > 0)
				writer.WriteElementString("Offset", XmlConvert.ToString(item.Config.Offset));
			if (item.Config.ShowNulls != ShowNulls.Gaps)
			{
				writer.WriteElementString("ShowNulls", item.Config.ShowNulls.ToString());
			}
			// AxisMode is written by name whenever it is not Cartesian. Radial is never emitted
			// here, so the reader's Radial branch only matters for input that contains it.
			if (item.Config.AxisMode != AxisMode.Cartesian)
			{
				writer.WriteElementString("AxisMode", item.Config.AxisMode.ToString());
			}
			if (item.Config.StartAngle != 0)
				writer.WriteElementString("StartAngle", XmlConvert.ToString(item.Config.StartAngle));
			if (item.Config.Sweep != 360)
				writer.WriteElementString("Sweep", XmlConvert.ToString(item.Config.Sweep));
			if (item.Config.InnerRadius > 0)
				writer.WriteElementString("InnerRadius", XmlConvert.ToString(item.Config.InnerRadius));
			if (item.Config.SwapAxes)
				writer.WriteElementString("SwapAxes", XmlConvert.ToString(item.Config.SwapAxes));
			if (item.Config.LineAspect != LineAspect.Height)
			{
				writer.WriteElementString("LineAspect", item.Config.LineAspect.ToString());
			}
			if (item.Config.Opacity < 1.0)
				writer.WriteElementString("Opacity", XmlConvert.ToString(item.Config.Opacity));
			if (item.Config.SymbolOpacity < 1.0)
				writer.WriteElementString("SymbolOpacity", XmlConvert.ToString(item.Config.SymbolOpacity));
			if (item.Config.SymbolSize != 10)
				writer.WriteElementString("SymbolSize", XmlConvert.ToString(item.Config.SymbolSize));
			WriteNonEmptyValue(writer, item.Config.Action);
			WriteGlobalLegendBar(item.Config.Bar, writer);
			WriteNonEmptyValue(writer, item.Config.Style);
			WriteConfigSymbols(writer, item.Config.SymbolStyle, item.Config.Symbols, item.Config.SymbolShape);
			WriteConfigText(writer, item.Config.Text);
			WriteConfigTooltip(writer, item.Config.Tooltip);
			if (item.Config.Rules != null && item.Config.Rules.Count > 0)
			{
				writer.WriteStartElement("Rules");
				foreach (var rule in item.Config.Rules)
				{
					WriteRule(rule, writer);
				}
				writer.WriteEndElement();
			}
			if (item.Config.Overlays != null && item.Config.Overlays.Count > 0)
			{
				writer.WriteStartElement("Overlays");
				foreach (var overlay in item.Config.Overlays)
				{
					WriteOverlays(overlay, writer);
				}
				writer.WriteEndElement();
			}
			if (item.Config.CustomLabels != null && item.Config.CustomLabels.Count > 0)
			{
				writer.WriteStartElement("CustomLabels");
				foreach (var customLabel in item.Config.CustomLabels)
				{
					WriteCustomLabel(customLabel, writer);
				}
				writer.WriteEndElement();
			}
			if (item.Config.Pointers != null && item.Config.Pointers.Count > 0)
			{
				writer.WriteStartElement("Pointers");
				foreach (var pointer in item.Config.Pointers)
				{
					WritePointer(pointer, writer);
				}
				writer.WriteEndElement();
			}
			if (item.Config.UnpivotData)
				writer.WriteElementString("UnpivotData", XmlConvert.ToString(item.Config.UnpivotData));
			writer.WriteEndElement();

			// Writes Values, then Details, then the single Category, Color, Shape and Size
			// encodings, then Texts. The lists are written only when they have items, and
			// WriteDetail returns without output for a null single encoding.
			writer.WriteStartElement("Encodings");
			if (item.Encodings.Values != null && item.Encodings.Values.Count > 0)
			{
				writer.WriteStartElement("Values");
				foreach (var value in item.Encodings.Values)
				{
					WriteValue(value, "Value", writer);
				}
				writer.WriteEndElement();
			}
			if (item.Encodings.Details != null && item.Encodings.Details.Count > 0)
			{
				writer.WriteStartElement("Details");
				foreach (var detail in item.Encodings.Details)
				{
					WriteDetail(detail, "Detail", writer);
				}
				writer.WriteEndElement();
			}
			WriteDetail(item.Encodings.Category, "Category", writer);
			WriteDetail(item.Encodings.Color, "Color", writer);
			WriteDetail(item.Encodings.Shape, "Shape", writer);
			WriteDetail(item.Encodings.Size, "Size", writer);
			if (item.Encodings.Texts != null && item.Encodings.Texts.Count > 0)
			{
				writer.WriteStartElement("Texts");
				foreach (var text in item.Encodings.Texts)
				{
					WriteTextValue(text, "Text", writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes Condition before Name. Each is left out when empty, and the RuleProperties
		/// wrapper is written only when there are properties.
		/// </summary>
		private void WriteRule(Rule item, XmlWriter writer)
		{
			writer.WriteStartElement("Rule");
			if (!string.IsNullOrEmpty(item.Condition))
				writer.WriteElementString("Condition", item.Condition);
			if (!string.IsNullOrEmpty(item.Name))
				writer.WriteElementString("Name", item.Name);
			if (item.RuleProperties != null && item.RuleProperties.Count > 0)
			{
				writer.WriteStartElement("RuleProperties");
				foreach (var property in item.RuleProperties)
				{
					WriteRuleProperty(property, writer);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Overlay Type is always written. The other enum and numeric members are compared against
		/// the overlay defaults in Manager2.Defaults and written only when they differ. Start, End
		/// and Intercept are formatted with the invariant culture, and Value uses its own ToString.
		/// </summary>
		private void WriteOverlays(Overlay item, XmlWriter writer)
		{
			writer.WriteStartElement("Overlay");
			if (!string.IsNullOrEmpty(item.Name))
				writer.WriteElementString("Name", item.Name);
			writer.WriteElementString("Type", item.Type.ToString());
			if (item.Display != Manager2.Defaults.OverlayDisplayDefault)
				writer.WriteElementString("Display", item.Display.ToString());
			WriteNonEmptyValue(writer, item.Style);
			if (!string.IsNullOrEmpty(item.Field))
				writer.WriteElementString("Field", item.Field);
			if (item.Value != null)
				writer.WriteElementString("Value", item.Value.ToString());
			if (!string.IsNullOrEmpty(item.LegendLabel))
				writer.WriteElementString("LegendText", item.LegendLabel);
			if (item.Axis != Manager2.Defaults.OverlayAxisDefault)
				writer.WriteElementString("Axis", item.Axis.ToString());
			if (item.DetailLevel != Manager2.Defaults.OverlayDetailLevelDefault)
				writer.WriteElementString("DetailLevel", item.DetailLevel.ToString());
			if (item.AggregateType != Manager2.Defaults.OverlayReferenceLineAggregateTypeDefault)
				writer.WriteElementString("AggregateType", item.AggregateType.ToString());
			if (item.Start != Manager2.Defaults.OverlayStartEndDefault)
				writer.WriteElementString("Start", Convert.ToString(item.Start, CultureInfo.InvariantCulture));
			if (item.End != Manager2.Defaults.OverlayStartEndDefault)
				writer.WriteElementString("End", Convert.ToString(item.End, CultureInfo.InvariantCulture));
			if (item.Order != Manager2.Defaults.OverlayOrderPeriodDefault)
				writer.WriteElementString("Order", item.Order.ToString());
			if (item.Period != Manager2.Defaults.OverlayOrderPeriodDefault)
				writer.WriteElementString("Period", item.Period.ToString());
			if (item.ForwardForecastPeriod != Manager2.Defaults.OverlayForecastPeriodDefault)
				writer.WriteElementString("ForwardForecastPeriod", item.ForwardForecastPeriod.ToString());
			if (item.BackwardForecastPeriod != Manager2.Defaults.OverlayForecastPeriodDefault)
				writer.WriteElementString("BackwardForecastPeriod", item.BackwardForecastPeriod.ToString());
			if (item.Intercept != null)
				writer.WriteElementString("Intercept", Convert.ToString(item.Intercept, CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}

		/// <summary>
		/// A null pointer writes nothing. End is written when it is set and not an empty string,
		/// and the widths are written when they are not zero.
		/// </summary>
		private void WritePointer(Pointer item, XmlWriter writer)
		{
			if (item == null)
				return;
			writer.WriteStartElement("Pointer");
			WriteNonEmptyValue(writer, item.Style);
			if (item.End != null && !item.End.IsEmptyString)
				writer.WriteElementString("End", item.End.ToString());
			if (!item.NeedlePinWidth.IsZero)
				writer.WriteElementString("NeedlePinWidth", item.NeedlePinWidth.ToString());
			if (!item.NeedleWidth.IsZero)
				writer.WriteElementString("NeedleWidth", item.NeedleWidth.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Offsets are left out when they are undefined or zero. Text is left out when it is null
		/// or empty. The Style comes first.
		/// </summary>
		private void WriteCustomLabel(CustomLabel item, XmlWriter writer)
		{
			if (item == null)
				return;
			writer.WriteStartElement("CustomLabel");
			WriteNonEmptyValue(writer, item.Style);
			if (!item.OffsetX.IsUndefined && !item.OffsetX.IsZero)
				writer.WriteElementString("OffsetX", item.OffsetX.ToString());
			if (!item.OffsetY.IsUndefined && !item.OffsetY.IsZero)
				writer.WriteElementString("OffsetY", item.OffsetY.ToString());
			if (item.Text != null && !item.Text.IsEmptyString)
				writer.WriteElementString("Text", item.Text.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// To is always written with the invariant culture, so 0 appears as 0. Title is written
		/// only when it is non-empty.
		/// </summary>
		private void WriteLegendRangeOption(LegendRangeOption option, XmlWriter writer)
		{
			writer.WriteStartElement("LegendRange");
			writer.WriteElementString("To", Convert.ToString(option.To, CultureInfo.InvariantCulture));
			if (!string.IsNullOrEmpty(option.Title))
				writer.WriteElementString("Title", option.Title);
			writer.WriteEndElement();
		}

		/// <summary>
		/// TargetProperty is always written by its enum name. Value is written only when it is
		/// non-empty.
		/// </summary>
		private void WriteRuleProperty(RuleProperty item, XmlWriter writer)
		{
			writer.WriteStartElement("RuleProperty");
			writer.WriteElementString("TargetProperty", item.TargetProperty.ToString());
			if (!string.IsNullOrEmpty(item.Value))
				writer.WriteElementString("Value", item.Value.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// The ConnectingLine wrapper is always written, holding the connecting-line style and
		/// LinePosition when that is not End. Offset is written when it differs from 0 by more than
		/// double.Epsilon. OverlappingLabels is written unless it is None, and TextPosition unless
		/// it is Outside.
		/// </summary>
		private void WriteConfigText(XmlWriter writer, TextConfig text)
		{
			if (text == null)
				return;
			writer.WriteStartElement("Text");
			writer.WriteStartElement("ConnectingLine");
			WriteNonEmptyValue(writer, text.ConnectingLine);
			if (text.LinePosition != LinePosition.End)
				writer.WriteElementString("LinePosition", text.LinePosition.ToString());
			writer.WriteEndElement();
			if (Math.Abs(text.Offset) > double.Epsilon)
				writer.WriteElementString("Offset", XmlConvert.ToString(text.Offset));
			if (text.OverlappingLabels != OverlappingLabels.None)
				writer.WriteElementString("OverlappingLabels", text.OverlappingLabels.ToString());
			if (text.TextPosition != TextPosition.Outside)
				writer.WriteElementString("TextPosition", text.TextPosition.ToString());
			if (!string.IsNullOrEmpty(text.Template))
				writer.WriteElementString("Template", text.Template);
			WriteNonEmptyValue(writer, text.Style);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Tooltip is written as a wrapper even when its Template is empty.
		/// </summary>
		private void WriteConfigTooltip(XmlWriter writer, TooltipConfig text)
		{
			if (text == null)
				return;
			writer.WriteStartElement("Tooltip");
			if (!string.IsNullOrEmpty(text.Template))
				writer.WriteElementString("Template", text.Template);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one Values entry. The fieldType attribute carries the enum name so that
		/// ReadEncodingField can choose the same class again, which means item.Field must not be
		/// null. A simple field writes one FieldItem per non-null value, with fieldName only when
		/// the caption is non-empty; ReadFieldItems restores a missing attribute as an empty
		/// caption. A complex field writes each dictionary entry as Subfield, Name and Value.
		/// Aggregate is skipped when it is None.
		/// </summary>
		private void WriteValue(ValueAggregateEncoding item, string name, XmlWriter writer)
		{
			if (item == null)
				return;
			writer.WriteStartElement(name);

			writer.WriteStartElement("Field");
			writer.WriteAttributeString("fieldType", item.Field.Type.ToString());
			switch (item.Field.Type)
			{
				case EncodingField.FieldType.Simple:
					writer.WriteStartElement("Value");
					foreach (var fieldItem in ((SimpleField)item.Field).Items)
					{
						if (fieldItem.Value != null)
						{
							writer.WriteStartElement("FieldItem");
							if (!string.IsNullOrEmpty(fieldItem.Caption))
								writer.WriteAttributeString("fieldName", fieldItem.Caption);
							writer.WriteString(fieldItem.Value);
							writer.WriteEndElement();
						}
					}
					writer.WriteEndElement();
					break;
				case EncodingField.FieldType.Complex:
					writer.WriteStartElement("Subfields");
					foreach (var subfield in ((ComplexField)item.Field).Items)
					{
						writer.WriteStartElement("Subfield");
						writer.WriteElementString("Name", subfield.Key);
						writer.WriteStartElement("Value");
						if (!string.IsNullOrEmpty(subfield.Value.Caption))
							writer.WriteAttributeString("fieldName", subfield.Value.Caption);
						writer.WriteString(subfield.Value.Value);
						writer.WriteEndElement();
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					break;
			}
			writer.WriteEndElement();

			if (item.Aggregate != AggregateType.None)
				writer.WriteElementString("Aggregate", item.Aggregate.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// No fieldType attribute is written, since ReadTextField always produces a SimpleField.
		/// Captions are written as fieldName only when non-empty. Target is always written.
		/// </summary>
		private void WriteTextValue(ValueAggregateEncoding.TextAggregateEncoding item, string name, XmlWriter writer)
		{
			if (item == null)
				return;
			writer.WriteStartElement(name);
			writer.WriteStartElement("Field");
			writer.WriteStartElement("Value");
			foreach (var fieldItem in item.Field.Items)
			{
				if (fieldItem.Value != null)
				{
					writer.WriteStartElement("FieldItem");
					if (!string.IsNullOrEmpty(fieldItem.Caption))
						writer.WriteAttributeString("fieldName", fieldItem.Caption);
					writer.WriteString(fieldItem.Value);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
			writer.WriteEndElement();
			if (item.Aggregate != AggregateType.None)
				writer.WriteElementString("Aggregate", item.Aggregate.ToString());
			writer.WriteElementString("Target", item.Target.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// Shared by Category, Color, Shape, Size and each Detail. The three type tests are
		/// independent ifs, not else-ifs, so an object that matches more than one writes each
		/// matching block. Aggregate is always written for aggregate encodings, because the reader
		/// gives Color and Shape a starting aggregate of List but Size a different one.
		/// </summary>
		private void WriteDetail(ValueAggregateEncoding.Encoding item, string name, XmlWriter writer)
		{
			if (item == null)
				return;
			writer.WriteStartElement(name);

			writer.WriteStartElement("Field");
			writer.WriteStartElement("Value");
			foreach (var fieldItem in item.Field.Items)
			{
				// Each value is written as a FieldItem whenever the expression is not null. No
				// fieldName attribute is written here, so captions of these fields are not stored.
				WriteValue(writer, "FieldItem", fieldItem.Value, new Predicate<ExpressionInfo>[] { IsNotNullExpression });
			}
			writer.WriteEndElement();
			writer.WriteEndElement();

			if (item is ValueAggregateEncoding.AggregateEncoding value)
			{
				writer.WriteElementString("Aggregate", value.Aggregate.ToString());
				WriteNonEmptyValue(writer, value.Action);
			}
			if (item is ValueAggregateEncoding.DetailEncoding detail)
			{
				if (detail.Group != ValueAggregateEncoding.DetailEncoding.GroupType.None)
					writer.WriteElementString("Group", detail.Group.ToString());
				if (detail.ExcludeNulls)
					writer.WriteElementString("ExcludeNulls", XmlConvert.ToString(detail.ExcludeNulls));
				if (detail.Sort != SortType.Auto)
					writer.WriteElementString("Sort", detail.Sort.ToString());
				WriteValue(writer, "SortingField", detail.SortingField, new Predicate<ExpressionInfo>[] { IsNotNullExpression });
				if (detail.SortingAggregate != AggregateType.None)
					writer.WriteElementString("SortingAggregate", detail.SortingAggregate.ToString());
			}
			if (item is ValueAggregateEncoding.CategoryEncoding category)
			{
				if (category.Sort != SortType.Auto)
					writer.WriteElementString("Sort", category.Sort.ToString());
				WriteValue(writer, "SortingField", category.SortingField, new Predicate<ExpressionInfo>[] { IsNotNullExpression });
				if (category.SortingAggregate != AggregateType.None)
					writer.WriteElementString("SortingAggregate", category.SortingAggregate.ToString());
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// The Symbols wrapper is always written. Visible is written only when true, and Shape
		/// unless it is Default, which matches the three children ReadPlotConfig reads back.
		/// </summary>
		private void WriteConfigSymbols(XmlWriter writer, Style style, bool symbols, SymbolShape symbolShape)
		{
			writer.WriteStartElement("Symbols");
			WriteNonEmptyValue(writer, style);
			if (symbols)
				writer.WriteElementString("Visible", XmlConvert.ToString(symbols));
			if (symbolShape != SymbolShape.Default)
				writer.WriteElementString("Shape", symbolShape.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// A null option writes nothing. HAlign is written unless it is Center, and VAlign unless
		/// it is Middle. The title comes from DefaultTitle and is left out when that is empty.
		/// Height is skipped when it is null or NaN.
		/// </summary>
		private void WriteChartHeaderFooter(XmlWriter writer, HeaderFooterOption item, string name)
		{
			if (item != null)
			{
				writer.WriteStartElement(name);
				WriteNonEmptyValue(writer, item.Style);
				WriteChartStyleItem(writer, item.TextStyle, "Text");
				if (item.HAlign != HAlign.Center)
					writer.WriteElementString("HAlign", item.HAlign.ToString());
				if (item.VAlign != VAlign.Middle)
					writer.WriteElementString("VAlign", item.VAlign.ToString());
				WriteValue(writer, "Title", item.DefaultTitle, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
				if (item.Height.HasValue && !double.IsNaN(item.Height.Value))
					writer.WriteElementString("Height", XmlConvert.ToString(item.Height.Value));
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Always writes the element, even for a null style and an empty title, unlike the
		/// three-argument overload below, which writes nothing when the style is null.
		/// </summary>
		private void WriteChartStyleItem(XmlWriter writer, Style style, ExpressionInfo defaultTitle, string name)
		{
			writer.WriteStartElement(name);
			WriteNonEmptyValue(writer, style);
			WriteValue(writer, "Caption", defaultTitle, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a wrapper holding only the style, and only when a style exists.
		/// </summary>
		private void WriteChartStyleItem(XmlWriter writer, Style style, string name)
		{
			if (style != null)
			{
				writer.WriteStartElement(name);
				WriteNonEmptyValue(writer, style);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Visible is written only when it differs from the caller's default. For example, AxisLine
		/// passes true as its default, so only a hidden line writes Visible false.
		/// </summary>
		private void WriteLabelsTypeItem(XmlWriter writer, Style style, bool visible, string name, bool defaultValue = false)
		{
			writer.WriteStartElement(name);
			WriteNonEmptyValue(writer, style);
			if (visible != defaultValue)
				writer.WriteElementString("Visible", XmlConvert.ToString(visible));
			writer.WriteEndElement();
		}

		/// <summary>
		/// TickMark is written unless it is Outside. Size is written whenever the expression is not
		/// null, so an empty but non-null size is still written.
		/// </summary>
		private void WriteMajorMinorTicks(XmlWriter writer, Style tickStyle, TickMark tickMark, ExpressionInfo tickSize, string name)
		{
			writer.WriteStartElement(name);
			WriteNonEmptyValue(writer, tickStyle);
			if (tickMark != TickMark.Outside)
				writer.WriteElementString("TickMark", tickMark.ToString());
			WriteValue(writer, "Size", tickSize, new Predicate<ExpressionInfo>[] { IsNotNullExpression });
			writer.WriteEndElement();
		}
	}
}
