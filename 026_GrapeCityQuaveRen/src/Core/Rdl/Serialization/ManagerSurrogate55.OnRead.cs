/*
 * Turns a DVChart XML element into a Chart model by dispatching on each child element's local
 * name. ReadContent passes the chart to the base Read loop with ReadChartElement as the per-child
 * handler. That handler first offers each child to ReadDataRegionElement, then fills
 * chart-specific properties, and returns false for names it does not know so HandleUnknownElement
 * receives them. Each nested part (plot area, axes, legends, bar, plots, configs, encodings) has
 * its own reader that builds a new model object and fills it through the same switch-on-name
 * callback pattern, so the handlers do not depend on child order. Numeric text goes through
 * ReadDouble and ReadInteger, and the target keeps its value when parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;

using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	partial class ManagerSurrogate55
	{
		#region OnRead
		/// <summary>
		/// Entry point for a DVChart element. An empty element such as &lt;DVChart/&gt; has no
		/// children, so returning early leaves the chart as constructed. Otherwise every child goes
		/// through ReadChartElement, and anything it rejects goes to HandleUnknownElement.
		/// </summary>
		protected override void ReadContent(ReportXmlReader reader, Chart chart)
		{
			if (reader.IsEmptyElement)
				return;

			Read(reader, chart, ReadChartElement, HandleUnknownElement);
			Manager.RegisterVerbose("End DVChart surrogate OnRead");
		}

		/// <summary>
		/// Per-child callback for the chart element. Returning true means the child was consumed;
		/// false hands it back to the caller as unknown. Data-region members shared with other
		/// regions are tried first, so the switch below only needs the DVChart-specific names.
		/// </summary>
		bool ReadChartElement(Chart chart, ReportXmlReader reader, ElementSurrogate<Chart> surr)
		{
			if (ReadDataRegionElement(chart, reader, surr))
				return true;

			switch (reader.LocalName)
			{
				case "DisplayTypeSelector":
					chart.DisplayTypeSelector = reader.ReadBool();
					break;
				case "LayerName":
					chart.LayerName = reader.ReadString();
					break;
				case "DataSetName":
					chart.DataSetName = reader.ReadString();
					break;
				case "Filters":
					// Filters are appended rather than assigned, so filters already on the chart
					// are kept and a second Filters element adds to the list.
					chart.Filters.AddRange(surr.ReadSurrogate<IList<Filter>>("Filters", reader));
					break;
				case "KeepTogether":
					chart.KeepTogether = ReaderExtensions.Read(reader, chart.KeepTogether);
					break;
				case "LinkToChild":
					chart.LinkToChild = reader.ReadString();
					break;
				case "NoRows":
					chart.NoRows = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "PageBreakAtEnd":
					chart.PageBreakAtEnd = ReaderExtensions.Read(reader, chart.PageBreakAtEnd);
					break;
				case "PageBreakAtStart":
					chart.PageBreakAtStart = ReaderExtensions.Read(reader, chart.PageBreakAtStart);
					break;
				case "Palette":
					chart.Palette = ReaderExtensions.ReadEnum<ChartPalette>(reader, chart.Palette);
					break;
				case "CustomPalette":
					// CustomPalette children are not matched by name. Every text node inside the
					// element becomes one parsed expression, in document order, until
					// </CustomPalette>, and the new collection replaces the previous palette.
					chart.CustomPalette = ReadExpressionCollection(reader, "CustomPalette");
					break;
				case "Header":
					// The lambda switches on the current child's local name inside Header. Names
					// it does not list fall through the switch and change nothing.
					ReadPanedItem(reader, reader.LocalName, () =>
					{
						switch (reader.LocalName)
						{
							case "Height":
								// Height is assigned only when the text parses as an
								// invariant-culture double: "12.5" sets 12.5, while "abc" keeps
								// the existing Height.
								if (ReadDouble(reader, out double outvalue))
								{
									chart.Header.Height = outvalue;
								}
								break;
							case "HAlign":
								chart.Header.HAlign = ReaderExtensions.ReadEnum<HAlign>(reader, chart.Header.HAlign);
								break;
							case "Style":
								chart.Header.Style = surr.ReadSurrogate<Style>("Style", reader);
								break;
							case "Text":
								// Text is a nested container whose only read child is Style,
								// stored as TextStyle and kept separate from the header's own
								// Style.
								ReadPanedItem(reader, reader.LocalName, () =>
								{
									switch (reader.LocalName)
									{
										case "Style":
											chart.Header.TextStyle = surr.ReadSurrogate<Style>("Style", reader);
											break;
									}
								});
								break;
							case "Title":
								chart.Header.Title = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "VAlign":
								chart.Header.VAlign = ReaderExtensions.ReadEnum<VAlign>(reader, chart.Header.VAlign);
								break;
						}
					});
					break;
				case "Footer":
					// Footer mirrors the Header case one for one but writes into chart.Footer, so
					// the two blocks must be changed together to keep them reading alike.
					ReadPanedItem(reader, reader.LocalName, () =>
					{
						switch (reader.LocalName)
						{
							case "Height":
								if (ReadDouble(reader, out double outvalue))
								{
									chart.Footer.Height = outvalue;
								}
								break;
							case "HAlign":
								chart.Footer.HAlign = ReaderExtensions.ReadEnum<HAlign>(reader, chart.Footer.HAlign);
								break;
							case "Style":
								chart.Footer.Style = surr.ReadSurrogate<Style>("Style", reader);
								break;
							case "Text":
								ReadPanedItem(reader, reader.LocalName, () =>
								{
									switch (reader.LocalName)
									{
										case "Style":
											chart.Footer.TextStyle = surr.ReadSurrogate<Style>("Style", reader);
											break;
									}
								});
								break;
							case "Title":
								chart.Footer.Title = ExpressionInfo.Parse(reader.ReadString());
								break;
							case "VAlign":
								chart.Footer.VAlign = ReaderExtensions.ReadEnum<VAlign>(reader, chart.Footer.VAlign);
								break;
						}
					});
					break;
				case "PlotArea":
					// The cast reaches this class's private ReadPlotArea and needs surr to be a
					// ManagerSurrogate55 at run time, otherwise it throws InvalidCastException.
					// The chart's PlotArea is replaced by the newly built one, not merged into it.
					chart.PlotArea = ((ManagerSurrogate55)surr).ReadPlotArea(reader);

					// percentage value axes without a format get the default one
					foreach (var axis in chart.PlotArea.Axes.Where(x =>
						x.Type == AxisType.Y && x.Scale == ValueScaleType.Percentage && x.Format.IsEmptyString))
					{
						// This runs after the whole PlotArea has been read, so it sees each axis's
						// final Type, Scale and Format whatever the element order was. A Y axis
						// with Percentage scale and no Format ends with "f"; one that has a Format
						// keeps it.
						axis.Format = "f";
					}
					break;
				case "Legend":
					chart.Legend = ((ManagerSurrogate55)surr).ReadGlobalLegend(reader);
					break;
				case "Bar":
					chart.Bar = ((ManagerSurrogate55)surr).ReadBar(reader);
					break;
				case "Plots":
					// Each Plot child becomes a new Plot filled by this callback. Returning false
					// passes other names back to the collection reader, and the finished
					// collection is appended to chart.Plots.
					chart.Plots.AddRange(Read(reader, new Collection<Plot>(), "Plot",
						(plot, r, s) => {
							switch (r.LocalName)
							{
								case "Name":
									plot.Name = r.ReadString();
									break;
								case "Type":
									plot.Type = ReaderExtensions.ReadEnum<ChartType>(r, plot.Type);
									break;
								case "PlotChartType":
									plot.PlotChartType = ReaderExtensions.ReadEnum<PlotChartType>(r, plot.PlotChartType);
									break;
								case "PlotChartSubtype":
									plot.PlotChartSubtype = ReaderExtensions.ReadEnum<PlotChartSubtype>(r, plot.PlotChartSubtype);
									break;
								case "Config":
									// Config and Encodings each replace the plot's object with one
									// built fresh by their own reader.
									plot.Config = ((ManagerSurrogate55)s).ReadPlotConfig(r);
									break;
								case "Encodings":
									plot.Encodings = ((ManagerSurrogate55)s).ReadPlotEncodings(r);
									break;
								default:
									return false;
							}
							return true;
						}));
					break;
				default:
					return false;
			}
			return true;
		}
		#endregion

		#region Read Expression Collection
		/// <summary>
		/// Collects the text of every text node below the current element, at any depth and under
		/// any element name, until the first end tag whose local name equals endElementName. For
		/// example, &lt;Plots&gt;&lt;Plot&gt;a&lt;/Plot&gt;&lt;Plot&gt;b&lt;/Plot&gt;&lt;/Plots&gt;
		/// yields ["a","b"]. Whitespace-only nodes have node type Whitespace rather than Text, so
		/// they are not collected.
		/// </summary>
		static string[] ReadExpressionCollectionAsStringArray(ReportXmlReader reader, string endElementName)
		{
			List<string> tmpStorage = new List<string>();
			// An empty element has no end tag to stop on, so reading forward would run past it;
			// the empty array is returned without moving the reader.
			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Text:
							{
								tmpStorage.Add(reader.Value);
							}
							break;
						case XmlNodeType.EndElement:
							{
								if (reader.LocalName == endElementName)
									return tmpStorage.ToArray();
							}
							break;
					}
				}
			}
			// Reached only for an empty element or when the input ends before the matching end
			// tag; whatever was collected is returned.
			return tmpStorage.ToArray();
		}

		/// <summary>
		/// Same walk as ReadExpressionCollectionAsStringArray, except each text node is parsed with
		/// ExpressionInfo.Parse. Used for CustomPalette colours and for the FieldItem list inside
		/// an encoding's Value element.
		/// </summary>
		static ExpressionInfoCollection ReadExpressionCollection(ReportXmlReader reader, string endElementName)
		{
			var collection = new ExpressionInfoCollection();

			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Text:
							{
								collection.Add(ExpressionInfo.Parse(reader.Value));
							}
							break;
						case XmlNodeType.EndElement:
							{
								if (reader.LocalName == endElementName)
									return collection;
							}
							break;
					}
				}
			}
			return collection;
		}
		#endregion

		#region Read Custom Class
		/// <summary>
		/// Builds a name-to-expression map from Subfield entries, each holding Name and Value
		/// children, and stops at &lt;/Subfields&gt;. An entry with a missing or empty Name or
		/// Value is dropped. A repeated name makes Dictionary.Add throw ArgumentException.
		/// </summary>
		Dictionary<string, ExpressionInfo> ReadSubfields(ReportXmlReader reader)
		{
			string name = null, value = null;
			var fields = new Dictionary<string, ExpressionInfo>();

			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Subfields")
						break;

					// Any node not named Subfield, such as whitespace or another element, is
					// passed over.
					if (reader.LocalName != "Subfield")
						continue;

					// Reset for each entry so that a Name or Value from the previous Subfield
					// cannot carry over into one that lacks it.
					name = value = null;
					ReadClosedReportItem(reader, "Subfield", () =>
					{
						switch (reader.LocalName)
						{
							case "Name":
								name = reader.ReadString();
								break;
							case "Value":
								value = reader.ReadString();
								break;
							default:
								return false;
						}
						return true;
					});
					if (string.IsNullOrEmpty(name)) continue;
					if (string.IsNullOrEmpty(value)) continue;

					fields.Add(name, ExpressionInfo.FromString(value));
				}
			}
			return fields;
		}
		#endregion

		#region Read GlobalLegendOption
		/// <summary>
		/// Builds a GlobalLegendOption from the chart-level Legend element. Text and Title are
		/// containers whose only read child is Style, stored as TextStyle and TitleStyle.
		/// </summary>
		GlobalLegendOption ReadGlobalLegend(ReportXmlReader reader) =>
			Read(reader, new GlobalLegendOption(),
				(legend, rdr, s) =>
				{
					switch (rdr.LocalName)
					{
						case "Hidden":
							legend.Hidden = ReaderExtensions.Read(rdr, legend.Hidden);
							break;
						case "Orientation":
							legend.Orientation = ReaderExtensions.ReadEnum<Orientation>(rdr, legend.Orientation);
							break;
						case "Position":
							legend.Position = ReaderExtensions.ReadEnum<Position>(rdr, legend.Position);
							break;
						case "Style":
							legend.Style = s.ReadSurrogate<Style>("Style", rdr);
							break;
						case "Text":
							ReadPanedItem(rdr, "Text", () =>
							{
								switch (rdr.LocalName)
								{
									case "Style":
										legend.TextStyle = s.ReadSurrogate<Style>("Style", rdr);
										break;
								}
							});
							break;
						case "Title":
							ReadPanedItem(rdr, "Title", () =>
							{
								switch (rdr.LocalName)
								{
									case "Style":
										legend.TitleStyle = s.ReadSurrogate<Style>("Style", rdr);
										break;
								}
							});
							break;
						case "Wrapping":
							legend.Wrapping = ReaderExtensions.Read(rdr, legend.Wrapping);
							break;
						default:
							return false;
					}
					return true;
				});
		#endregion

		#region Read BarOption
		/// <summary>
		/// Builds the BarOption. Each size is set only when its text parses as a double, so an
		/// unparsable value leaves the BarOption's initial value in place.
		/// </summary>
		BarOption ReadBar(ReportXmlReader reader) =>
			Read(reader, new BarOption(),
				(bar, rdr, s) =>
				{
					switch (rdr.LocalName)
					{
						case "TopWidth":
							if (ReadDouble(reader, out double tpWidth))
							{
								bar.TopWidth = tpWidth;
							}
							break;
						case "BottomWidth":
							if (ReadDouble(reader, out double btWidth))
							{
								bar.BottomWidth = btWidth;
							}
							break;
						case "Width":
							if (ReadDouble(reader, out double width))
							{
								bar.Width = width;
							}
							break;
						case "NeckHeight":
							if (ReadDouble(reader, out double nHeight))
							{
								bar.NeckHeight = nHeight;
							}
							break;
						case "Overlap":
							if (ReadDouble(reader, out double overlap))
							{
								bar.Overlap = overlap;
							}
							break;
						default:
							return false;
					}
					return true;
				});
		#endregion

		#region Read Plotconfig
		/// <summary>
		/// Builds a PlotConfig from a plot's Config element. Every numeric child follows one
		/// pattern: on a parse failure it breaks out before assigning, so the PlotConfig's initial
		/// value stays. StartAngle and Sweep are read as integers, for example " 90 " reads as 90
		/// because NumberStyles.Any allows surrounding whitespace; the other numbers are doubles.
		/// </summary>
		PlotConfig ReadPlotConfig(ReportXmlReader reader) =>
			Read(reader, new PlotConfig(),
				(plotConfig, rdr, s) =>
				{
					switch (rdr.LocalName)
					{
						case "Action":
							plotConfig.Action = s.ReadSurrogateByType<Action>(rdr);
							break;
						case "BarLines":
							plotConfig.BarLines = ReaderExtensions.Read(rdr, plotConfig.BarLines);
							break;
						case "ClippingMode":
							plotConfig.ClippingMode = ReaderExtensions.ReadEnum<ClippingMode>(rdr, plotConfig.ClippingMode);
							break;
						case "Offset":
							if (!ReadDouble(rdr, out double offset))
								break;
							plotConfig.Offset = offset;
							break;
						case "ShowNulls":
							plotConfig.ShowNulls = ReaderExtensions.ReadEnum<ShowNulls>(rdr, plotConfig.ShowNulls);
							break;
						case "Radial":
							plotConfig.Radial = ReaderExtensions.Read(rdr, plotConfig.Radial);
							break;
						case "StartAngle":
							if (!ReadInteger(rdr, out int startAngle))
								break;
							plotConfig.StartAngle = startAngle;
							break;
						case "Sweep":
							if (!ReadInteger(rdr, out int sweep))
								break;
							plotConfig.Sweep = sweep;
							break;
						case "InnerRadius":
							if (!ReadDouble(rdr, out double innerRadius))
								break;
							plotConfig.InnerRadius = innerRadius;
							break;
						case "SwapAxes":
							plotConfig.SwapAxes = ReaderExtensions.Read(rdr, plotConfig.SwapAxes);
							break;
						case "Symbols":
							// Symbols groups three settings: Style goes to SymbolStyle, Visible to
							// the Symbols flag, and Shape to SymbolShape.
							ReadPanedItem(rdr, "Symbols", () =>
							{
								switch (rdr.LocalName)
								{
									case "Style":
										plotConfig.SymbolStyle = s.ReadSurrogate<Style>("Style", rdr);
										break;
									case "Visible":
										plotConfig.Symbols = ReaderExtensions.Read(rdr, plotConfig.Symbols);
										break;
									case "Shape":
										plotConfig.SymbolShape = ReaderExtensions.ReadEnum<SymbolShape>(rdr, plotConfig.SymbolShape);
										break;
								}
							});
							break;
						case "LineAspect":
							plotConfig.LineAspect = ReaderExtensions.ReadEnum<LineAspect>(rdr, plotConfig.LineAspect);
							break;
						case "Style":
							plotConfig.Style = s.ReadSurrogate<Style>("Style", rdr);
							break;
						case "Text":
							// Text and Tooltip are built by their own readers and replace the
							// existing objects.
							plotConfig.Text = ReadTextConfig(rdr);
							break;
						case "Tooltip":
							plotConfig.Tooltip = ReadTooltipConfig(rdr);
							break;
						case "Opacity":
							if (!ReadDouble(rdr, out double opacity))
								break;
							plotConfig.Opacity = opacity;
							break;
						case "SymbolOpacity":
							if (!ReadDouble(rdr, out double symbolOpacity))
								break;
							plotConfig.SymbolOpacity = symbolOpacity;
							break;
						default:
							return false;
					}
					return true;
				});
		#endregion

		#region Read TextConfig
		/// <summary>
		/// Builds a TextConfig from the Text element of a plot Config. ConnectingLine is a
		/// container: its Style becomes the ConnectingLine style, and its LinePosition is stored on
		/// the TextConfig itself.
		/// </summary>
		TextConfig ReadTextConfig(ReportXmlReader reader) =>
			Read(reader, new TextConfig(),
				(text, rdr, s) =>
				{
					switch (rdr.LocalName)
					{
						case "ConnectingLine":
							ReadPanedItem(rdr, "ConnectingLine", () =>
							{
								switch (rdr.LocalName)
								{
									case "Style":
										text.ConnectingLine = s.ReadSurrogate<Style>("Style", rdr);
										break;
									case "LinePosition":
										text.LinePosition = ReaderExtensions.ReadEnum<LinePosition>(rdr, text.LinePosition);
										break;
								}
							});
							break;
						case "Offset":
							if (!ReadDouble(rdr, out double offset))
								break;
							text.Offset = offset;
							break;
						case "OverlappingLabels":
							text.OverlappingLabels = ReaderExtensions.ReadEnum<OverlappingLabels>(rdr, text.OverlappingLabels);
							break;
						case "Style":
							text.Style = s.ReadSurrogate<Style>("Style", rdr);
							break;
						case "Template":
							text.Template = rdr.ReadString();
							break;
						case "TextPosition":
							text.TextPosition = ReaderExtensions.ReadEnum<TextPosition>(rdr, text.TextPosition);
							break;
						default:
							return false;
					}
					return true;
				});
		#endregion

		#region Read TooltipConfig
		/// <summary>
		/// Builds a TooltipConfig. Template is its only recognised child and is kept as a raw
		/// string, not parsed as an expression.
		/// </summary>
		TooltipConfig ReadTooltipConfig(ReportXmlReader reader) =>
			Read(reader, new TooltipConfig(),
				(tooltip, rdr, s) =>
				{
					switch (rdr.LocalName)
					{
						case "Template":
							tooltip.Template = rdr.ReadString();
							break;
						default:
							return false;
					}
					return true;
				});
		#endregion

		#region Read EncodingField
		/// <summary>
		/// Picks the field class from the fieldType attribute after lower-casing it, so "Simple" as
		/// written by WriteEncoding matches "simple". A missing or unrecognised attribute returns
		/// null before any content is read.
		/// </summary>
		EncodingField ReadEncodingField(ReportXmlReader reader)
		{
			EncodingField field = null;
			switch (reader.GetAttribute("fieldType")?.ToLower() ?? string.Empty)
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

			return Read(reader, field,
				(f, rdr, s) =>
				{
					switch (rdr.LocalName)
					{
						case "Value":
							// Value applies only to a SimpleField and Subfields only to a
							// ComplexField. A mismatch returns false, so the element is treated as
							// unknown instead of being set on the wrong type.
							if (f is SimpleField simpleField)
							{
								simpleField.Value = ReadExpressionCollection(rdr, "Value");
								break;
							}
							return false;
						case "Subfields":
							if (f is ComplexField complexField)
							{
								complexField.Subfields = ReadSubfields(rdr);
								break;
							}
							return false;
						default:
							return false;
					}
					return true;
				});
		}

		/// <summary>
		/// Reads a field as a SimpleField without looking at fieldType. The category, detail,
		/// colour, shape and size encodings all use this.
		/// </summary>
		SimpleField ReadSimpleField(ReportXmlReader reader) =>
			Read(reader, new SimpleField(),
				(field, rdr, s) =>
				{
					switch (rdr.LocalName)
					{
						case "Value":
							field.Value = ReadExpressionCollection(rdr, "Value");
							break;
						default:
							return false;
					}
					return true;
				});
		#endregion

		#region Read PlotEncodings
		/// <summary>
		/// Builds PlotEncodings from an Encodings element. Items of the Values and Details lists
		/// are appended, while Category, Color, Shape and Size each replace their property with a
		/// new object.
		/// </summary>
		PlotEncodings ReadPlotEncodings(ReportXmlReader reader) =>
			Read(reader, new PlotEncodings(),
				(plotEncodings, rdr, s) =>
				{
					switch (rdr.LocalName)
					{
						case "Values":
							plotEncodings.Values.AddRange(Read(reader, new Collection<ValueAggregateEncoding>(), "Value",
								(encoding, r, surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											// Value items go through ReadEncodingField, which
											// makes them the only encodings here that can hold a
											// ComplexField.
											encoding.Field = ReadEncodingField(r);
											break;
										case "Aggregate":
											encoding.Aggregate = ReaderExtensions.ReadEnum<AggregateType>(r, encoding.Aggregate);
											break;
										default:
											return false;
									}
									return true;
								}));
							break;
						case "Category":
							plotEncodings.Category = Read(rdr, new CategoryEncoding(),
								(encoding, r, surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = ReadSimpleField(r);
											break;
										case "Sort":
											encoding.Sort = ReaderExtensions.ReadEnum<SortType>(r, encoding.Sort);
											break;
										case "SortingField":
											encoding.SortingField = ExpressionInfo.Parse(r.ReadString());
											break;
										default:
											return false;
									}
									return true;
								});
							break;
						case "Details":
							plotEncodings.Details.AddRange(Read(reader, new Collection<DetailEncoding>(), "Detail",
								(encoding, r, surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = ReadSimpleField(r);
											break;
										case "Group":
											encoding.Group = ReaderExtensions.ReadEnum<DetailEncoding.GroupType>(r, encoding.Group);
											break;
										case "ExcludeNulls":
											encoding.ExcludeNulls = r.ReadBool();
											break;
										case "Sort":
											encoding.Sort = ReaderExtensions.ReadEnum<SortType>(r, encoding.Sort);
											break;
										case "SortingField":
											encoding.SortingField = ExpressionInfo.Parse(r.ReadString());
											break;
										case "SortingAggregate":
											encoding.SortingAggregate = ReaderExtensions.ReadEnum<AggregateType>(r, encoding.SortingAggregate);
											break;
										default:
											return false;
									}
									return true;
								}));
							break;
						case "Color":
							// Color and Shape start from Aggregate = List, so without an Aggregate
							// child they read as List. Size starts from a plain new
							// AggregateEncoding instead.
							plotEncodings.Color = Read(rdr, new AggregateEncoding { Aggregate = AggregateType.List },
								(encoding, r, surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = ReadSimpleField(r);
											break;
										case "Aggregate":
											encoding.Aggregate = ReaderExtensions.ReadEnum<AggregateType>(r, encoding.Aggregate);
											break;
										default:
											return false;
									}
									return true;
								});
							break;
						case "Shape":
							plotEncodings.Shape = Read(rdr, new AggregateEncoding { Aggregate = AggregateType.List },
								(encoding, r, surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = ReadSimpleField(r);
											break;
										case "Aggregate":
											encoding.Aggregate = ReaderExtensions.ReadEnum<AggregateType>(r, encoding.Aggregate);
											break;
										default:
											return false;
									}
									return true;
								});
							break;
						case "Size":
							plotEncodings.Size = Read(rdr, new AggregateEncoding(),
								(encoding, r, surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = ReadSimpleField(r);
											break;
										case "Aggregate":
											encoding.Aggregate = ReaderExtensions.ReadEnum<AggregateType>(r, encoding.Aggregate);
											break;
										default:
											return false;
									}
									return true;
								});
							break;
						default:
							return false;
					}
					return true;
				});
		#endregion

		#region Read PlotArea
		/// <summary>
		/// Builds a PlotArea from its Axes, Legends and Style children. Each Axis and Legend child
		/// gets a new object filled by its callback, and the results are appended to the PlotArea's
		/// lists.
		/// </summary>
		PlotArea ReadPlotArea(ReportXmlReader reader) =>
			Read(reader, new PlotArea(),
				(plotArea, rdr, s) =>
				{
					switch (rdr.LocalName)
					{
						case "Axes":
							plotArea.Axes.AddRange(Read(reader, new Collection<Axis>(), "Axis",
								(axis, r, surr) =>
								{
									switch (r.LocalName)
									{
										case "AxisLine":
											ReadPanedItem(r, r.LocalName, () =>
											{
												switch (r.LocalName)
												{
													case "Style":
														axis.LineStyle = surr.ReadSurrogate<Style>("Style", r);
														break;
													case "Visible":
														axis.AxisLine = ReaderExtensions.Read(r, axis.AxisLine);
														break;
												}
											});
											break;
										case "Format":
											// Format is parsed with a String result type, while
											// Max, Min, MinorUnit and MajorUnit below use Variant.
											axis.Format = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.String);
											break;
										case "LabelAngle":
											if (!ReadInteger(rdr, out int labelAngle))
												break;
											axis.LabelAngle = labelAngle;
											break;
										case "Labels":
											ReadPanedItem(r, r.LocalName, () =>
											{
												switch (r.LocalName)
												{
													case "Style":
														axis.LabelStyle = surr.ReadSurrogate<Style>("Style", r);
														break;
													case "Visible":
														axis.Labels = ReaderExtensions.Read(r, axis.Labels);
														break;
												}
											});
											break;
										case "LogBase":
											if (!ReadDouble(rdr, out double logBase))
												break;
											axis.LogBase = logBase;
											break;
										case "MajorGrid":
											ReadPanedItem(r, r.LocalName, () =>
											{
												switch (r.LocalName)
												{
													case "Style":
														axis.MajorGridStyle = surr.ReadSurrogate<Style>("Style", r);
														break;
													case "Visible":
														axis.MajorGrid = ReaderExtensions.Read(r, axis.MajorGrid);
														break;
												}
											});
											break;
										case "MajorTicks":
											ReadPanedItem(r, r.LocalName, () =>
											{
												switch (r.LocalName)
												{
													case "Style":
														axis.MajorTickStyle = surr.ReadSurrogate<Style>("Style", r);
														break;
													case "TickMark":
														axis.MajorTicks = ReaderExtensions.ReadEnum<TickMark>(r, axis.MajorTicks);
														break;
													case "Size":
														axis.MajorTickSize = r.ReadString();
														break;
												}
											});
											break;
										case "Max":
											axis.Max = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
											break;
										case "Min":
											axis.Min = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
											break;
										case "MinorGrid":
											ReadPanedItem(r, r.LocalName, () =>
											{
												switch (r.LocalName)
												{
													case "Style":
														axis.MinorGridStyle = surr.ReadSurrogate<Style>("Style", r);
														break;
													case "Visible":
														axis.MinorGrid = ReaderExtensions.Read(r, axis.MinorGrid);
														break;
												}
											});
											break;
										case "MinorTicks":
											ReadPanedItem(r, r.LocalName, () =>
											{
												switch (r.LocalName)
												{
													case "Style":
														axis.MinorTickStyle = surr.ReadSurrogate<Style>("Style", r);
														break;
													case "TickMark":
														axis.MinorTicks = ReaderExtensions.ReadEnum<TickMark>(r, axis.MinorTicks);
														break;
													case "Size":
														axis.MinorTickSize = r.ReadString();
														break;
												}
											});
											break;
										case "MinorUnit":
											axis.MinorUnit = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
											break;
										case "MajorUnit":
											axis.MajorUnit = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
											break;
										case "Origin":
											axis.Origin = r.ReadString();
											break;
										case "OverlappingLabels":
											axis.OverlappingLabels = ReaderExtensions.ReadEnum(rdr, axis.OverlappingLabels);
											break;
										case "Plots":
											// Axis plot names are the text children of Plots and
											// are appended in document order.
											axis.Plots.AddRange(ReadExpressionCollectionAsStringArray(r, "Plots"));
											break;
										case "Position":
											axis.Position = ReaderExtensions.ReadEnum<AxisPosition>(rdr, axis.Position);
											break;
										case "Reversed":
											axis.Reversed = ReaderExtensions.Read(r, axis.Reversed);
											break;
										case "Scale":
											axis.Scale = ReaderExtensions.ReadEnum<ValueScaleType>(rdr, axis.Scale);
											break;
										case "Style":
											axis.Style = surr.ReadSurrogate<Style>("Style", r);
											break;
										case "Text":
											ReadPanedItem(r, r.LocalName, () =>
											{
												switch (r.LocalName)
												{
													case "Style":
														axis.TextStyle = surr.ReadSurrogate<Style>("Style", r);
														break;
												}
											});
											break;
										case "Title":
											ReadPanedItem(r, r.LocalName, () =>
											{
												switch (r.LocalName)
												{
													case "Caption":
														axis.Title = ExpressionInfo.Parse(r.ReadString());
														break;
													case "Style":
														axis.TitleStyle = surr.ReadSurrogate<Style>("Style", r);
														break;
												}
											});
											break;
										case "Type":
											axis.Type = ReaderExtensions.ReadEnum<AxisType>(rdr, axis.Type);
											break;
										default:
											return false;
									}
									return true;
								}));
							break;
						case "Legends":
							// Plot-area legends are LegendOption objects, which carry a Type and a
							// Title with a Caption, unlike the chart-level GlobalLegendOption.
							plotArea.Legends.AddRange(Read(reader, new Collection<LegendOption>(), "Legend", (legend, r, surr) =>
							{
								switch (r.LocalName)
								{
									case "Hidden":
										legend.Hidden = ReaderExtensions.Read(r, legend.Hidden);
										break;
									case "Orientation":
										legend.Orientation = ReaderExtensions.ReadEnum<Orientation>(rdr, legend.Orientation);
										break;
									case "Position":
										legend.Position = ReaderExtensions.ReadEnum<Position>(rdr, legend.Position);
										break;
									case "Style":
										legend.Style = surr.ReadSurrogateByType<Style>(r);
										break;
									case "Text":
										ReadPanedItem(r, r.LocalName, () =>
										{
											switch (r.LocalName)
											{
												case "Style":
													legend.TextStyle = surr.ReadSurrogate<Style>("Style", r);
													break;
											}
										});
										break;
									case "Title":
										ReadPanedItem(r, r.LocalName, () =>
										{
											switch (r.LocalName)
											{
												case "Caption":
													legend.Title = ExpressionInfo.Parse(r.ReadString());
													break;
												case "Style":
													legend.TitleStyle = surr.ReadSurrogate<Style>("Style", r);
													break;
											}
										});
										break;
									case "Type":
										legend.Type = ReaderExtensions.ReadEnum<LegendType>(rdr, legend.Type);
										break;
									default:
										return false;
								}
								return true;
							}));
							break;
						case "Style":
							plotArea.Style = s.ReadSurrogate<Style>("Style", rdr);
							break;
						default:
							return false;
					}
					return true;
				});
		#endregion

		#region Additional functions to read data
		/// <summary>
		/// Reads the specified value from xml and converts it for double type without any exceptions
		/// </summary>
		/// <value>Whether parsing is successful</value>
		static bool ReadDouble(ReportXmlReader reader, out double result) => double.TryParse(reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture, out result);

		/// <summary>
		/// Reads the specified value from xml and converts it for int type without any exceptions
		/// </summary>
		/// <value>Whether parsing is successful</value>
		static bool ReadInteger(ReportXmlReader reader, out int result) => int.TryParse(reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture, out result);
		#endregion
	}
}
