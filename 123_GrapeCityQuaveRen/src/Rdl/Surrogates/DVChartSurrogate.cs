/*
 * Reads a DV chart element of a report definition into a Chart model. ReadElement passes each
 * child of the chart element to ReadChartProp. ReadChartProp first offers the child to the shared
 * data-region reader, and otherwise dispatches on its local name to nested readers for the header,
 * footer, plot area, legend, bar and plots; these in turn call ReadPlotConfig, ReadPlotEncodings,
 * ReadField and the small list readers. Each reader fills either a new model object or one the
 * chart already holds, so an element missing from the XML leaves that property at its default.
 * Numbers go through TryReadDouble and TryReadInt, and a value that fails to parse is skipped
 * rather than raising an error. The instance field _axisModeRead carries state from one plot to
 * the next, so an explicit AxisMode takes priority over the older Radial flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	using Chart = GrapeCity.QuaveRen.PageReportModel.DV.Chart;
	using PlotArea = GrapeCity.QuaveRen.PageReportModel.DV.PlotArea;
	using Axis = GrapeCity.QuaveRen.PageReportModel.DV.Axis;
	using Elements = DataRegionSurrogateBase.Elements;

	sealed partial class DVChartSurrogate : DataRegionSurrogate<Chart>
	{
		/// <summary>
		/// Set once an AxisMode element has been read, and from then on Radial elements are
		/// ignored. Nothing in the reading code clears it, so it stays set for every later plot
		/// read through this instance.
		/// </summary>
		private bool _axisModeRead;
		public DVChartSurrogate(Persistence.Manager manager)
			: base( manager, Elements.DVChart )
		{
		}

		/// <summary>
		/// An empty chart element has no children, so the chart keeps all its defaults. Otherwise
		/// ReadNode is given ReadChartProp for the child elements and ReadNameFromAttr for the
		/// name.
		/// </summary>
		protected override void ReadElement(ManagedXmlReader reader, Chart chart)
		{
			if(reader.IsEmptyElement)
				return;
			ReadNode( reader, chart, ReadChartProp, ReadNameFromAttr );
		}

		/// <summary>
		/// Returns true when the current element was consumed and false for names it does not
		/// handle. Data-region properties are tried before the switch, so a name handled there
		/// never reaches the chart-specific cases. surr is the surrogate driving the read, and it
		/// is cast back to DVChartSurrogate to reach the private readers of this class.
		/// </summary>
		private bool ReadChartProp(Chart chart, ManagedXmlReader reader, SurrogateBase<Chart> surr)
		{
			if(ReadDataRegionProperty(chart, reader, surr))
				return true;
			switch(reader.LocalName)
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
					// Filters are appended to the existing list rather than replacing it, so a
					// second Filters element adds more entries.
					chart.Filters.AddRange( surr.ReadUsingSurrogate<IList<Filter>>( Elements.Filters, reader ) );
					break;
				case "KeepTogether":
					chart.KeepTogether = reader.Read(chart.KeepTogether);
					break;
				case "LinkToChild":
					chart.LinkToChild = reader.ReadString();
					break;
				case "NoRows":
					// NoRows, like the header and footer titles, is stored as a parsed expression
					// rather than as raw text.
					chart.NoRows = ExpressionInfo.Parse( reader.ReadString() );
					break;
				case "PageBreakAtEnd":
					chart.PageBreakAtEnd = reader.Read(chart.PageBreakAtEnd);
					break;
				case "PageBreakAtStart":
					chart.PageBreakAtStart = reader.Read(chart.PageBreakAtStart);
					break;
				case "NewPage":
					chart.NewPage = reader.ReadEnum(chart.NewPage);
					break;
				case "Palette":
					chart.Palette = reader.ReadEnum( chart.Palette );
					break;
				case "CustomPalette":
					// Each text node inside CustomPalette becomes one parsed expression, and the
					// names of the nested elements are not checked.
					chart.CustomPalette = ReadExpressions( reader, Elements.CustomPalette );
					break;
				case "Header":
					// Header children fill chart.Header in place, so an element missing from the
					// XML leaves the existing header value untouched.
					ReadNode( reader, reader.LocalName, () =>
					{
						switch(reader.LocalName)
						{
							case "Title":
								chart.Header.Title = ExpressionInfo.Parse( reader.ReadString() );
								break;
							case "Style":
								chart.Header.Style = surr.ReadUsingSurrogate<Style>( Elements.Style, reader );
								break;
							case "Text":
								// Text only carries a nested Style here; any other child of Text
								// is ignored.
								ReadNode(reader, reader.LocalName, () =>
								{
									if (reader.LocalName == Elements.Style)
										chart.Header.TextStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, reader );
								});
								break;
							case "Height":
								// A Height that does not parse is skipped, and the header keeps
								// its previous height.
								if(TryReadDouble(reader, out var headerHeight))
									chart.Header.Height = headerHeight;
								break;
							case "HAlign":
								chart.Header.HAlign = reader.ReadEnum( chart.Header.HAlign );
								break;
							case "VAlign":
								chart.Header.VAlign = reader.ReadEnum( chart.Header.VAlign );
								break;
						}
					});
					break;
				case "Footer":
					// Footer is read the same way as Header, but into chart.Footer.
					ReadNode( reader, reader.LocalName, () =>
					{
						switch(reader.LocalName)
						{
							case "Title":
								chart.Footer.Title = ExpressionInfo.Parse( reader.ReadString() );
								break;
							case "Style":
								chart.Footer.Style = surr.ReadUsingSurrogate<Style>(Elements.Style, reader );
								break;
							case "Text":
								ReadNode(reader, reader.LocalName, () =>
								{
									if (reader.LocalName == Elements.Style)
										chart.Footer.TextStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, reader );
								});
								break;
							case "Height":
								if(TryReadDouble(reader, out var footerHeight))
									chart.Footer.Height = footerHeight;
								break;
							case "HAlign":
								chart.Footer.HAlign = reader.ReadEnum( chart.Footer.HAlign );
								break;
							case "VAlign":
								chart.Footer.VAlign = reader.ReadEnum( chart.Footer.VAlign );
								break;
						}
					});
					break;
				case "PlotArea":
					// ReadPlotArea builds a new PlotArea that replaces the chart's one. The chart
					// is passed along so that axes and legends are created through its factory
					// methods.
					chart.PlotArea = ((DVChartSurrogate)surr).ReadPlotArea( reader, chart );
					// After the plot area is read, every Y axis on a percentage scale with no
					// format gets the format "f". An axis whose format came from the XML keeps it.
					foreach (var percentAxis in chart.PlotArea.Axes.Where(x => x.Type == AxisType.Y && x.Scale == ValueScaleType.Percentage && x.Format.IsEmptyString))
					{
						percentAxis.Format = (ExpressionInfo)"f";
					}
					break;
				case "Legend":
					// The global legend is replaced by a freshly read object, so its unset
					// properties return to the GlobalLegendOption defaults.
					chart.Legend = ((DVChartSurrogate)surr).ReadGlobalLegend( reader );
					break;
				case "Bar":
					// The global bar starts from a BarOption with its default widths. The per-plot
					// bar in ReadPlotConfig differs: it starts with every value null.
					chart.Bar = ((DVChartSurrogate)surr).ReadBarEncoding( reader, new BarOption() );
					break;
				case "Plots":
					// Each Plot element becomes one Plot. The callback returns false for any child
					// name it does not recognise.
					chart.Plots.AddRange( ReadCollection( reader, new Collection<Plot>(), Elements.Plot, (plot, r, s) =>
					{
						switch(r.LocalName)
						{
							case "Type":
								plot.Type = r.ReadEnum( plot.Type );
								break;
							case "Name":
								plot.Name = r.ReadString();
								break;
							case "PlotChartType":
								plot.PlotChartType = r.ReadEnum( plot.PlotChartType );
								break;
							case "PlotChartSubtype":
								plot.PlotChartSubtype = r.ReadEnum( plot.PlotChartSubtype );
								break;
							case "Config":
								plot.Config = ((DVChartSurrogate)surr).ReadPlotConfig( r );
								break;
							case "Encodings":
								plot.Encodings = ((DVChartSurrogate)surr).ReadPlotEncodings( r );
								break;
							default:
								return false;
						}
						return true;
					}));
					break;
				case "AccessibleDescription":
					chart.AccessibleDescription = ReadStringExpr(reader);
					break;
				default: return false;
			}
			return true;
		}

		#region Read

		/// <summary>
		/// Collects the text of every text node met before the end tag named endElementName, nested
		/// or not, so
		/// &lt;Plots&gt;&lt;Plot&gt;A&lt;/Plot&gt;&lt;Plot&gt;B&lt;/Plot&gt;&lt;/Plots&gt; yields
		/// ["A", "B"]. An empty element returns an empty array without the reader being moved.
		/// </summary>
		private static string[] ReadStrings(ManagedXmlReader reader, string endElementName)
		{
			var strings = new List<string>();
			if(!reader.IsEmptyElement)
				while( reader.Read() )
				{
					// Stopping at the matching end tag leaves the caller positioned on it, ready
					// to continue with the next sibling.
					if( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElementName )
						break;
					if( reader.NodeType == XmlNodeType.Text )
						strings.Add( reader.Value );
				}
			return strings.ToArray();
		}

		/// <summary>
		/// Uses the same scan as ReadStrings, but parses each text node into an expression. An
		/// empty element yields an empty collection.
		/// </summary>
		private static ExpressionInfoCollection ReadExpressions(ManagedXmlReader reader, string endElementName)
		{
			var exprs = new ExpressionInfoCollection();
			if(!reader.IsEmptyElement)
				while( reader.Read() )
				{
					if( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElementName )
						break;
					if( reader.NodeType == XmlNodeType.Text )
						exprs.Add( ExpressionInfo.Parse( reader.Value ) );
				}
			return exprs;
		}

		/// <summary>
		/// Pairs each text node with the fieldName attribute of the element that started most
		/// recently, so &lt;FieldItem
		/// fieldName="A"&gt;x&lt;/FieldItem&gt;&lt;FieldItem&gt;y&lt;/FieldItem&gt; gives the items
		/// (x, "A") and (y, ""). fieldName is reset after each text node, so a caption never
		/// carries over to the next item.
		/// </summary>
		private static Collection<FieldItem> ReadNamedExpressions(ManagedXmlReader reader, string endElementName)
		{
			var items = new Collection<FieldItem>();
			if(!reader.IsEmptyElement)
			{
				string fieldName = string.Empty;
				while( reader.Read() )
				{
					if( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElementName )
						break;
					if( reader.NodeType == XmlNodeType.Element )
						fieldName = reader.GetAttribute("fieldName") ?? string.Empty;
					if(reader.NodeType == XmlNodeType.Text)
					{
						var item = new FieldItem(ExpressionInfo.Parse(reader.Value), fieldName);
						items.Add( item );
						fieldName = string.Empty;
					}
				}
			}
			return items;
		}

		/// <summary>
		/// Builds a map from name to item out of Subfield children. Each child holds a Name and a
		/// Value, and the fieldName attribute of the Value becomes the item's caption.
		/// </summary>
		private Dictionary<string, FieldItem> ReadSubfields(ManagedXmlReader reader)
		{
			var fields = new Dictionary<string, FieldItem>();
			if(!reader.IsEmptyElement)
				while( reader.Read() )
				{
					if( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == Elements.Subfields )
						break;
					if( reader.LocalName == Elements.Subfield)
					{
						// These locals collect Name and Value across the Subfield's children,
						// since the two may appear in either order.
						string name = null, value = null, valueName = null;
						ReadNode( reader, Elements.Subfield, () =>
						{
							switch(reader.LocalName)
							{
								case Elements.Name:
									name = reader.ReadString();
									break;
								case Elements.Value:
									// The attribute has to be read while the reader is still on
									// the Value start tag, before ReadString moves past it.
									valueName = reader.GetAttribute("fieldName") ?? string.Empty;
									value = reader.ReadString();
									break;
								default:
									return false;
							}
							return true;
						});
						// A subfield missing either Name or Value text is dropped. Dictionary.Add
						// throws ArgumentException when two subfields share a name.
						if(!string.IsNullOrEmpty( name ) && !string.IsNullOrEmpty( value ))
							fields.Add( name, new FieldItem((ExpressionInfo)value, valueName) );
					}
				}
			return fields;
		}

		/// <summary>
		/// Reads the chart-level legend into a new GlobalLegendOption; any property absent from the
		/// XML keeps that object's default.
		/// </summary>
		private GlobalLegendOption ReadGlobalLegend(ManagedXmlReader reader)
		{
			return ReadNode(reader, new GlobalLegendOption(), (legend, rdr, s) =>
			{
				switch (rdr.LocalName)
				{
					case "Hidden":
						legend.Hidden = rdr.Read(legend.Hidden);
						break;
					case "Orientation":
						legend.Orientation = rdr.ReadEnum(legend.Orientation);
						break;
					case "Position":
						legend.Position = rdr.ReadEnum(legend.Position);
						break;
					case "Style":
						legend.Style = s.ReadUsingSurrogate<Style>(Elements.Style, rdr);
						break;
					case "Text":
						// In the global legend, Text and Title carry only a nested Style, and no
						// title caption is read here.
						ReadNode(rdr, Elements.Text, () =>
						{
							if (rdr.LocalName == Elements.Style)
								legend.TextStyle = s.ReadUsingSurrogate<Style>(Elements.Style, rdr);
						});
						break;
					case "Title":
						ReadNode(rdr, Elements.Title, () =>
						{
							if (rdr.LocalName == Elements.Style)
								legend.TitleStyle = s.ReadUsingSurrogate<Style>(Elements.Style, rdr);
						});
						break;
					case "Wrapping":
						legend.Wrapping = rdr.Read(legend.Wrapping);
						break;
					default: return false;
				}
				return true;
			});
		}

		private BarOption ReadBarEncoding(ManagedXmlReader reader, BarOption defaultObject)
		{
			// Values above 1 are divided by 100 and rounded to two decimals, so 75 becomes 0.75
			// and 150 becomes 1.5. Values of 1 or less pass through unchanged, so 0.6 stays 0.6
			// and 1 stays 1.
			Func<double, double> correctV7BarPrecision = 
				x => x > 1 ? Math.Round( x / 100, 2) : x;

			return ReadNode(reader, defaultObject, (bar, rdr, s) =>
			{
				switch (rdr.LocalName)
				{
					case Elements.BottomWidth:
						if(TryReadDouble(reader, out var bottomWidth))
							bar.BottomWidth = correctV7BarPrecision(bottomWidth);
						break;
					case Elements.TopWidth:
						if(TryReadDouble(reader, out var topWidth))
							bar.TopWidth = correctV7BarPrecision(topWidth);
						break;
					case Elements.Width:
						if(TryReadDouble(reader, out var width))
							bar.Width = correctV7BarPrecision(width);
						break;
					case Elements.NeckHeight:
						if(TryReadDouble(reader, out var neckHeight))
							bar.NeckHeight = correctV7BarPrecision(neckHeight);
						break;
					case Elements.Overlap:
						if(TryReadDouble( reader, out var overlap))
							bar.Overlap = correctV7BarPrecision(overlap);
						break;
					default: return false;
				}
				return true;
			});
		}

		private PlotConfig ReadPlotConfig(ManagedXmlReader reader)
		{
			return ReadNode( reader, new PlotConfig(), (plotConfig, rdr, s) =>
			{
				switch( rdr.LocalName )
				{
					case Elements.Action:
						plotConfig.Action = s.ReadUsingSurrogate<PageReportModel.Action>( rdr );
						break;
					case Elements.Bar:
						// Every bar value starts as null here, so a plot-level bar carries only
						// the widths its XML sets, and the writer leaves out the rest.
						plotConfig.Bar = ((DVChartSurrogate)s).ReadBarEncoding(reader, new BarOption {TopWidth = null, BottomWidth = null, NeckHeight = null, Overlap = null, Width = null});
						break;
					case Elements.BarLines:
						plotConfig.BarLines = rdr.Read( plotConfig.BarLines );
						break;
					case Elements.BarLineStyle:
						// BarLineStyle wraps a single Style child; any other children are skipped.
						ReadNode( rdr, Elements.BarLineStyle, () =>
						{
							if( rdr.LocalName == Elements.Style )
								plotConfig.BarLineStyle = s.ReadUsingSurrogate<Style>( Elements.Style, rdr );
						} );
						break;
					case Elements.ClippingMode:
						plotConfig.ClippingMode = rdr.ReadEnum( plotConfig.ClippingMode );
						break;
					case Elements.Offset:
						// If Offset does not parse, the config keeps its current offset.
						if(TryReadDouble(rdr, out var offset))
							plotConfig.Offset = offset;
						break;
					case Elements.ShowNulls:
						plotConfig.ShowNulls = rdr.ReadEnum( plotConfig.ShowNulls );
						break;
					case Elements.Radial:
						// Radial is a boolean form of AxisMode: true maps to Radial and false to
						// Cartesian. It is ignored once an AxisMode element has been seen, and an
						// AxisMode read later overwrites it, so AxisMode wins whichever comes
						// first.
						if (!_axisModeRead)
							plotConfig.AxisMode = rdr.Read(false) ? AxisMode.Radial : AxisMode.Cartesian;
						break;
					case Elements.AxisMode:
						plotConfig.AxisMode = rdr.ReadEnum(plotConfig.AxisMode);
						// Setting the flag here makes every later Radial element leave AxisMode
						// alone.
						_axisModeRead = true;
						break;
					case Elements.StartAngle:
						// StartAngle and Sweep are integers. Text with a nonzero fraction, such as
						// "90.5", fails to parse and leaves the current value.
						if(TryReadInt(rdr, out var startAngle))
							plotConfig.StartAngle = startAngle;
						break;
					case Elements.Sweep:
						if(TryReadInt(rdr, out var sweep))
							plotConfig.Sweep = sweep;
						break;
					case Elements.InnerRadius:
						if(TryReadDouble(rdr, out var innerRadius))
							plotConfig.InnerRadius = innerRadius;
						break;
					case Elements.SwapAxes:
						plotConfig.SwapAxes = rdr.Read( plotConfig.SwapAxes );
						break;
					case Elements.Symbols:
						// The Symbols element groups the symbol style, visibility and shape;
						// unknown children are ignored.
						ReadNode(rdr, Elements.Symbols, () =>
						{
							switch (rdr.LocalName)
							{
								case Elements.Style:
									plotConfig.SymbolStyle = s.ReadUsingSurrogate<Style>(Elements.Style, rdr);
									break;
								case Elements.Visible:
									plotConfig.Symbols = rdr.Read(plotConfig.Symbols);
									break;
								case "Shape":
									plotConfig.SymbolShape = rdr.ReadEnum(plotConfig.SymbolShape);
									break;
							}
						});
						break;
					case Elements.LineAspect:
						plotConfig.LineAspect = rdr.ReadEnum( plotConfig.LineAspect );
						break;
					case Elements.Style:
						plotConfig.Style = s.ReadUsingSurrogate<Style>( Elements.Style, rdr );
						break;
					case Elements.Text:
						// Text and Tooltip are each read into a new config object that replaces
						// the current one.
						plotConfig.Text = ReadPlotTextConfig( rdr );
						break;
					case Elements.Tooltip:
						plotConfig.Tooltip = ReadPlotTooltipConfig( rdr );
						break;
					case Elements.Opacity:
						if(TryReadDouble(rdr, out var opacity))
							plotConfig.Opacity = opacity;
						break;
					case Elements.SymbolOpacity:
						if(TryReadDouble(rdr, out var symbolOpacity))
							plotConfig.SymbolOpacity = symbolOpacity;
						break;
					case Elements.UnpivotData:
						plotConfig.UnpivotData = rdr.ReadBool();
						break;
					case Elements.Rules:
						// Each Rule reads a name, a condition expression and a nested list of
						// RuleProperty entries. Each RuleProperty pairs a target property with a
						// value expression.
						plotConfig.Rules.AddRange(ReadCollection(reader, new Collection<Rule>(), Elements.Rule,
							(rule, ruleReader, surr) =>
							{
								switch (ruleReader.LocalName)
								{
									case Elements.Name:
										rule.Name = ruleReader.ReadString();
										break;
									case Elements.Condition:
										rule.Condition = (ExpressionInfo)ruleReader.ReadString();
										break;
									case Elements.RuleProperties:
										rule.RuleProperties.AddRange(ReadCollection(ruleReader, new Collection<RuleProperty>(), Elements.RuleProperty,
										(property, propertyReader, surr2) =>
										{
											switch (propertyReader.LocalName)
											{
												case Elements.TargetProperty:
													property.TargetProperty = ruleReader.ReadEnum( property.TargetProperty );
													break;
												case Elements.Value:
													property.Value = (ExpressionInfo)ruleReader.ReadString();
													break;
												default: return false;
											}
											return true;
										}));
										break;
									default: return false;
								}
								return true;
							}));
						break;
					case Elements.Overlays:
						// Each Overlay child is read into a new Overlay. Numeric properties that
						// fail to parse keep the overlay's defaults.
						plotConfig.Overlays.AddRange(ReadCollection(reader, new Collection<Overlay>(), Elements.Overlay,
							(overlay, overlayReader, surr) =>
							{
								switch (overlayReader.LocalName)
								{
									case Elements.Name:
										overlay.Name = overlayReader.ReadString();
										break;
									case Elements.AggregateType:
										overlay.AggregateType = overlayReader.ReadEnum(overlay.AggregateType);
										break;
									case Elements.Axis:
										overlay.Axis = overlayReader.ReadEnum(overlay.Axis);
										break;
									case Elements.DetailLevel:
										overlay.DetailLevel = overlayReader.ReadEnum(overlay.DetailLevel);
										break;
									case Elements.Value:
										// A value that parses as a number in the current culture
										// is stored as a double. Anything else, such as an
										// expression, is kept as the raw string.
										var strValue = overlayReader.ReadString();
										if (double.TryParse(strValue, out var doubleValue))
										{
											overlay.Value = doubleValue;
										}
										else
										{
											overlay.Value = strValue;
										}
										break;
									case Elements.LegendText:
										overlay.LegendLabel = overlayReader.ReadString();
										break;
									case Elements.Type:
										overlay.Type = overlayReader.ReadEnum(overlay.Type);
										break;
									case Elements.Display:
										overlay.Display = overlayReader.ReadEnum(overlay.Display);
										break;
									case Elements.Field:
										overlay.Field = overlayReader.ReadString();
										break;
									case Elements.Start:
										if(TryReadDouble(rdr, out var start))
											overlay.Start = start;
										break;
									case Elements.End:
										if(TryReadDouble(rdr, out var end))
											overlay.End = end;
										break;
									case Elements.Order:
										if(TryReadInt(rdr, out var order))
											overlay.Order = order;
										break;
									case Elements.Period:
										if(TryReadInt(rdr, out var perioid))
											overlay.Period = perioid;
										break;
									case Elements.Style:
										overlay.Style = ReadUsingSurrogate<Style>(Elements.Style, overlayReader);
										break;
									case Elements.ForwardForecastPeriod:
										if(TryReadInt(rdr, out var forwardForecastPeriod))
											overlay.ForwardForecastPeriod = forwardForecastPeriod;
										break;
									case Elements.BackwardForecastPeriod:
										if(TryReadInt(rdr, out var backwardForecastPeriod))
											overlay.BackwardForecastPeriod = backwardForecastPeriod;
										break;
									case Elements.Intercept:
										if(TryReadDouble(rdr, out var interceptValue))
											overlay.Intercept = interceptValue;
										break;
									default: return false;
								}
								return true;
							}));
						break;
					case Elements.Pointers:
						// Pointer needle widths are converted to Length directly from the element
						// text.
						plotConfig.Pointers.AddRange(ReadCollection(reader, new Collection<Pointer>(), Elements.Pointer,
							(pointer, pointerReader, surr) =>
							{
								switch (pointerReader.LocalName)
								{
									case Elements.End:
										pointer.End = (ExpressionInfo)pointerReader.ReadString();
										break;
									case Elements.Style:
										pointer.Style = ReadUsingSurrogate<Style>(Elements.Style, pointerReader);
										break;
									case Elements.NeedleWidth:
										pointer.NeedleWidth = (Length)pointerReader.ReadString();
										break;
									case Elements.NeedlePinWidth:
										pointer.NeedlePinWidth = (Length)pointerReader.ReadString();
										break;
									default: return false;
								}
								return true;
							}));
						break;
					case Elements.CustomLabels:
						// Custom label offsets are converted to Length, and the label text is cast
						// straight to an expression.
						plotConfig.CustomLabels.AddRange(ReadCollection(reader, new Collection<CustomLabel>(), Elements.CustomLabel,
							(label, labelReader, surr) =>
							{
								switch (labelReader.LocalName)
								{
									case Elements.Style:
										label.Style = ReadUsingSurrogate<Style>(Elements.Style, labelReader);
										break;
									case Elements.OffsetX:
										label.OffsetX = (Length)labelReader.ReadString();
										break;
									case Elements.OffsetY:
										label.OffsetY = (Length)labelReader.ReadString();
										break;
									case Elements.Text:
										label.Text = (ExpressionInfo)labelReader.ReadString();
										break;
									default: return false;
								}
								return true;
							}));
						break;
					default: return false;
				}
				return true;
			} );
		}

		/// <summary>
		/// Reads a plot's label settings. ConnectingLine groups the line's style and its position.
		/// </summary>
		private TextConfig ReadPlotTextConfig(ManagedXmlReader reader)
		{
			return ReadNode( reader, new TextConfig(), ( text, rdr, s ) =>
			{
				switch( rdr.LocalName )
				{
					case Elements.ConnectingLine:
						ReadNode( rdr, Elements.ConnectingLine, () =>
						{
							switch( rdr.LocalName )
							{
								case Elements.Style:
									text.ConnectingLine = s.ReadUsingSurrogate<Style>( Elements.Style, rdr );
									break;
								case Elements.LinePosition:
									text.LinePosition = rdr.ReadEnum( text.LinePosition );
									break;
							}
						} );
						break;
					case Elements.Offset:
						if(TryReadDouble( rdr, out var offset ))
							text.Offset = offset;
						break;
					case Elements.OverlappingLabels:
						text.OverlappingLabels = rdr.ReadEnum( text.OverlappingLabels );
						break;
					case Elements.TextPosition:
						text.TextPosition = rdr.ReadEnum( text.TextPosition );
						break;
					case Elements.Template:
						text.Template = rdr.ReadString();
						break;
					case Elements.Style:
						text.Style = s.ReadUsingSurrogate<Style>( Elements.Style , rdr);
						break;
					default: return false;
				}
				return true;
			});
		}

		private TooltipConfig ReadPlotTooltipConfig(ManagedXmlReader reader)
		{
			return ReadNode( reader, new TooltipConfig(), ( tooltip, rdr, s ) =>
			{
				// Template is the only tooltip child recognised; any other returns false.
				if( rdr.LocalName == "Template" )
					tooltip.Template = rdr.ReadString();
				else
					return false;
				return true;
			} );
		}

		/// <summary>
		/// Chooses the field model from the fieldType attribute, compared case-insensitively, so
		/// "Simple" and "simple" both give a SimpleField. A missing or different value returns null
		/// before any of the element's content is read.
		/// </summary>
		private EncodingField ReadField(ManagedXmlReader reader)
		{
			EncodingField field;
			switch((reader.GetAttribute( "fieldType" ) ?? string.Empty).ToLower())
			{
				case "simple": field = new SimpleField(); break;
				case "complex": field = new ComplexField(); break;
				default: return null;
			}
			return ReadNode( reader, field, ( f, rdr, s ) =>
			{
				// Only the child that matches the created type is applied: Value fills a simple
				// field and Subfields fills a complex one. The other child is accepted but
				// ignored.
				var simple = f as SimpleField;
				switch( rdr.LocalName )
				{
					case Elements.Value:
						if(simple != null)
							simple.Items = ReadNamedExpressions( rdr, Elements.Value );
						break;
					case Elements.Subfields:
						var complex = f as ComplexField;
						if(complex != null)
							complex.Items = ReadSubfields( rdr );
						break;
					default: return false;
				}
				return true;
			} );
		}

		/// <summary>
		/// Reads a field that is always simple and ignores any fieldType attribute. The category,
		/// detail, color, shape and size encodings use it.
		/// </summary>
		private SimpleField ReadSimpleField(ManagedXmlReader reader)
		{
			return ReadNode(reader, new SimpleField(), (field, rdr, s) =>
			{
				if (rdr.LocalName == Elements.Value)
				{
					if (field != null)
					{
						var f = field;
						f.Items = ReadNamedExpressions(rdr, Elements.Value);
					}
				}
				else
					return false;
				return true;
			});
		}

		/// <summary>
		/// Same as ReadSimpleField; text encodings are always simple fields.
		/// </summary>
		private SimpleField ReadTextEncodingField(ManagedXmlReader reader)
		{
			return ReadNode( reader, new SimpleField(), ( field, rdr, s ) =>
			{
				if( rdr.LocalName == Elements.Value )
					field.Items = ReadNamedExpressions( rdr, Elements.Value );
				else
					return false;
				return true;
			});
		}

		private PlotEncodings ReadPlotEncodings(ManagedXmlReader reader)
		{
			return ReadNode( reader, new PlotEncodings(), ( plotEncodings, rdr, s ) =>
			{
				switch( rdr.LocalName )
				{
					case Elements.Values:
						// Value encodings go through ReadField, so each can be simple or complex
						// depending on its fieldType attribute.
						plotEncodings.Values.AddRange( ReadCollection( reader, new Collection<ValueAggregateEncoding>(), Elements.Value, //values
							( encoding, r, surr ) =>
							{
								switch(r.LocalName)
								{
									case Elements.Field:
										encoding.Field = ReadField( r );
										break;
									case Elements.Aggregate:
										encoding.Aggregate = r.ReadEnum( encoding.Aggregate );
										break;
									default: return false;
								}
								return true;
							}));
						break;
					case Elements.Category:
						// Category is a single encoding that replaces the current one, whereas
						// Values, Details and Texts append to their lists.
						plotEncodings.Category = ReadNode( rdr, new ValueAggregateEncoding.CategoryEncoding(),
							( encoding, r, surr ) =>
							{
								switch(r.LocalName)
								{
									case Elements.Field:
										encoding.Field = ReadSimpleField( r );
										break;
									case Elements.Sort:
										encoding.Sort = r.ReadEnum( encoding.Sort );
										break;
									case Elements.SortingField:
										encoding.SortingField = ExpressionInfo.Parse( r.ReadString() );
										break;
									case Elements.SortingAggregate:
										encoding.SortingAggregate = r.ReadEnum( encoding.SortingAggregate );
										break;
									default: return false;
								}
								return true;
							} );
						break;
					case Elements.Details:
						plotEncodings.Details.AddRange( ReadCollection( reader, new Collection<ValueAggregateEncoding.DetailEncoding>(), Elements.Detail,
							( encoding, r, surr ) =>
							{
								switch(r.LocalName)
								{
									case Elements.Field:
										encoding.Field = ReadSimpleField( r );
										break;
									case Elements.Group:
										encoding.Group = r.ReadEnum( encoding.Group );
										break;
									case Elements.ExcludeNulls:
										encoding.ExcludeNulls = r.ReadBool();
										break;
									case Elements.Sort:
										encoding.Sort = r.ReadEnum( encoding.Sort );
										break;
									case Elements.SortingField:
										encoding.SortingField = ExpressionInfo.Parse( r.ReadString() );
										break;
									case Elements.SortingAggregate:
										encoding.SortingAggregate = r.ReadEnum( encoding.SortingAggregate );
										break;
									default: return false;
								}
								return true;
							}));
						break;
					case Elements.Color:
						// Color and Shape start with a List aggregate, which stays their value
						// when no Aggregate element is present. Size starts from the type's own
						// default.
						plotEncodings.Color = ReadNode( rdr, new ValueAggregateEncoding.AggregateEncoding{ Aggregate = AggregateType.List }, ( encoding, r, surr ) =>
						{
							switch(r.LocalName)
							{
								case Elements.Field:
									encoding.Field = ReadSimpleField( r );
									break;
								case Elements.Aggregate:
									encoding.Aggregate = r.ReadEnum( encoding.Aggregate );
									break;
								case Elements.Action:
									encoding.Action = s.ReadUsingSurrogate<PageReportModel.Action>( rdr );
									break;
								default: return false;
							}
							return true;
						} );
						break;
					case Elements.Shape:
						plotEncodings.Shape = ReadNode( rdr, new ValueAggregateEncoding.AggregateEncoding{ Aggregate = AggregateType.List }, ( encoding, r, surr ) =>
						{
							switch(r.LocalName)
							{
								case Elements.Field:
									encoding.Field = ReadSimpleField( r );
									break;
								case Elements.Aggregate:
									encoding.Aggregate = r.ReadEnum( encoding.Aggregate );
									break;
								case Elements.Action:
									encoding.Action = s.ReadUsingSurrogate<PageReportModel.Action>( rdr );
									break;
								default: return false;
							}
							return true;
						});
						break;
					case Elements.Size:
						plotEncodings.Size = ReadNode( rdr, new ValueAggregateEncoding.AggregateEncoding(), ( encoding, r, surr ) =>
						{
							switch(r.LocalName)
							{
								case Elements.Field:
									encoding.Field = ReadSimpleField( r );
									break;
								case Elements.Aggregate:
									encoding.Aggregate = r.ReadEnum( encoding.Aggregate );
									break;
								case Elements.Action:
									encoding.Action = s.ReadUsingSurrogate<PageReportModel.Action>( rdr );
									break;
								default: return false;
							}
							return true;
						} );
						break;
					case Elements.Texts:
						// Texts read their fields through ReadTextEncodingField and also carry a
						// Target enum value.
						plotEncodings.Texts.AddRange( ReadCollection( reader, new Collection<ValueAggregateEncoding.TextAggregateEncoding>(), Elements.Text,
							( encoding, r, surr ) =>
							{
								switch(r.LocalName)
								{
									case Elements.Field:
										encoding.Field = ReadTextEncodingField( r );
										break;
									case Elements.Aggregate:
										encoding.Aggregate = r.ReadEnum( encoding.Aggregate );
										break;
									case Elements.Target:
										encoding.Target = r.ReadEnum( encoding.Target );
										break;
									default: return false;
								}
								return true;
							}));
						break;
					default: return false;
				}
				return true;
			} );
		}

		private PlotArea ReadPlotArea(ManagedXmlReader reader, Chart chart)
		{
			// Each case returns directly. Besides Axes and Legends, Style is the only plot-area
			// property read.
			return ReadNode( reader, new PlotArea(), ( plotArea, rdr, s ) =>
			{
				switch(rdr.LocalName)
				{
					case Elements.Axes:
						// chart.CreateAxis supplies each Axis instance, so the chart creates its
						// axes rather than this method constructing them.
						plotArea.Axes.AddRange( ReadCollection( reader, new Collection<Axis>(), Elements.Axis, //axes
							chart.CreateAxis,
							( axis, r, surr ) =>
							{
								switch(r.LocalName)
								{
									case Elements.AxisLine:
										ReadNode( r, r.LocalName, () =>
										{
											switch(r.LocalName)
											{
												case Elements.Style:
													axis.LineStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
													break;
												case Elements.Visible:
													axis.AxisLine = r.Read( axis.AxisLine );
													break;
											}
										} );
										break;
									case Elements.Format:
										// Format is parsed with an explicit result type, and Min,
										// Max, MajorUnit and MinorUnit below use another one. The
										// titles, by contrast, are parsed without a result type.
										axis.Format = ExpressionInfo.Parse( r.ReadString(), (ExpressionResultType)0 );
										break;
									case Elements.LabelAngle:
										if( TryReadInt( rdr, out var labelAngle ) )
											axis.LabelAngle = labelAngle;
										break;
									case Elements.Labels:
										ReadNode( r, r.LocalName, () =>
										{
											switch( r.LocalName )
											{
												case Elements.Style:
													axis.LabelStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
													break;
												case Elements.Visible:
													axis.Labels = r.Read( axis.Labels );
													break;
											}
										} );
										break;
									case Elements.LogBase:
										if( TryReadDouble(rdr, out var logBase ))
											axis.LogBase = logBase;
										break;
									case Elements.MajorGrid:
										ReadNode( r, r.LocalName, () =>
										{
											switch(r.LocalName)
											{
												case Elements.Style:
													axis.MajorGridStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
													break;
												case Elements.Visible:
													axis.MajorGrid = r.Read( axis.MajorGrid );
													break;
											}
										} );
										break;
									case Elements.MajorTicks:
										ReadNode( r, r.LocalName, () =>
										{
											switch(r.LocalName)
											{
												case Elements.Style:
													axis.MajorTickStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
													break;
												case Elements.TickMark:
													axis.MajorTicks = r.ReadEnum( axis.MajorTicks );
													break;
												case Elements.Size:
													// Tick sizes are cast from the text rather than
													// parsed, in the same way as Origin and IconColor.
													axis.MajorTickSize = (ExpressionInfo)r.ReadString();
													break;
											}
										} );
										break;
									case Elements.MajorUnit:
										axis.MajorUnit = ExpressionInfo.Parse( r.ReadString(), (ExpressionResultType)6 );
										break;
									case Elements.Max:
										axis.Max = ExpressionInfo.Parse( r.ReadString(), (ExpressionResultType)6 );
										break;
									case Elements.Min:
										axis.Min = ExpressionInfo.Parse( r.ReadString(), (ExpressionResultType)6 );
										break;
									case Elements.MinorGrid:
										ReadNode( r, r.LocalName, () =>
										{
											switch(r.LocalName)
											{
												case Elements.Style:
													axis.MinorGridStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
													break;
												case Elements.Visible:
													axis.MinorGrid = r.Read( axis.MinorGrid );
													break;
											}
										} );
										break;
									case Elements.MinorTicks:
										ReadNode( r, r.LocalName, () =>
										{
											switch(r.LocalName)
											{
												case Elements.Style:
													axis.MinorTickStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
													break;
												case Elements.TickMark:
													axis.MinorTicks = r.ReadEnum( axis.MinorTicks );
													break;
												case Elements.Size:
													axis.MinorTickSize = (ExpressionInfo)r.ReadString();
													break;
											}
										} );
										break;
									case Elements.MinorUnit:
										axis.MinorUnit = ExpressionInfo.Parse( r.ReadString(), (ExpressionResultType)6 );
										break;
									case Elements.Origin:
										axis.Origin = (ExpressionInfo)r.ReadString();
										break;
									case Elements.OverlappingLabels:
										axis.OverlappingLabels = rdr.ReadEnum( axis.OverlappingLabels );
										break;
									case Elements.Plots:
										// Plot names are appended to the axis's existing list.
										axis.Plots.AddRange( ReadStrings( r, Elements.Plots ) );
										break;
									case Elements.Position:
										axis.Position = rdr.ReadEnum( axis.Position );
										break;
									case Elements.Reversed:
										axis.Reversed = r.Read( axis.Reversed );
										break;
									case Elements.Scale:
										axis.Scale = rdr.ReadEnum(axis.Scale);
										break;
									case Elements.Style:
										axis.Style = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
										break;
									case Elements.Text:
										ReadNode( r, r.LocalName, () =>
										{
											if( r.LocalName == Elements.Style )
												axis.TextStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
										} );
										break;
									case Elements.Title:
										ReadNode( r, r.LocalName, () =>
										{
											switch(r.LocalName)
											{
												case Elements.Caption:
													axis.Title = ExpressionInfo.Parse( r.ReadString() );
													break;
												case Elements.Style:
													axis.TitleStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
													break;
											}
										} );
										break;
									case Elements.Type:
										axis.Type = rdr.ReadEnum( axis.Type );
										break;
									case Elements.DateMode:
										axis.DateMode = rdr.ReadEnum( axis.DateMode );
										break;
									case Elements.MaxHeight:
										if(TryReadDouble(reader, out var maxHeigth))
											axis.MaxHeight = maxHeigth;
										break;
									case Elements.MaxWidth:
										if(TryReadDouble(reader, out var maxWidth))
											axis.MaxWidth = maxWidth;
										break;
									case Elements.Height:
										if(TryReadDouble(reader, out var height))
											axis.Height = height;
										break;
									case Elements.Width:
										if(TryReadDouble(reader, out var width))
											axis.Width = width;
										break;
									case Elements.LabelField:
										axis.LabelField = ExpressionInfo.Parse( r.ReadString() );
										break;
									default: return false;
								}
								return true;
							} ) );
						return true;
					case Elements.Legends:
						plotArea.Legends.AddRange( ReadCollection( reader, new Collection<LegendOption>(), Elements.Legend, //legends
							chart.CreateLegend,
							( legend, r, surr ) =>
							{
								switch(r.LocalName)
								{
									case Elements.Hidden:
										legend.Hidden = r.Read( legend.Hidden );
										break;
									case Elements.Orientation:
										legend.Orientation = rdr.ReadEnum( legend.Orientation );
										break;
									case Elements.Position:
										legend.Position = rdr.ReadEnum( legend.Position );
										break;
									case Elements.Style:
										legend.Style = surr.ReadUsingSurrogate<Style>( r );
										break;
									case Elements.Text:
										ReadNode( r, r.LocalName, () =>
										{
											if( r.LocalName == Elements.Style )
												legend.TextStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
										} );
										break;
									case Elements.Title:
										ReadNode( r, r.LocalName, () =>
										{
											switch(r.LocalName)
											{
												case Elements.Caption:
													legend.Title = ExpressionInfo.Parse( r.ReadString() );
													break;
												case Elements.Style:
													legend.TitleStyle = surr.ReadUsingSurrogate<Style>( Elements.Style, r );
													break;
											}
										} );
										break;
									case Elements.Type:
										legend.Type = rdr.ReadEnum( legend.Type );
										break;
									case Elements.IconColor:
										legend.IconColor = (ExpressionInfo)r.ReadString();
										break;
									case Elements.MaxHeight:
										if(TryReadDouble(reader, out var height))
											legend.MaxHeight = height;
										break;
									case Elements.MaxWidth:
										if(TryReadDouble(reader, out var width))
											legend.MaxWidth = width;
										break;
									case Elements.LegendRangeOptions:
										// Ranges are read from LegendRange children. A To that
										// does not parse leaves the range's previous value.
										legend.RangeOptions.AddRange(ReadCollection(reader, new Collection<LegendRangeOption>(), "LegendRange", (range, rangeReader, surrogate) =>
										{
											var local = rangeReader.LocalName;
											switch (local)
											{
												case Elements.To:
													if(TryReadDouble(rangeReader, out var to))
														range.To = to;
													break;
												case Elements.Title:
													range.Title = rangeReader.ReadString();
													break;
												default: return false;
											}
											return true;
										}));
										break;
									default: return false;
								}
								return true;
							} ) );
						return true;
					case Elements.Style:
						plotArea.Style = s.ReadUsingSurrogate<Style>( Elements.Style, rdr );
						return true;
					default: return false;
				}
			} );
		}

		private static bool TryReadDouble(ManagedXmlReader reader, out double result)
		{
			// Parses the element text with NumberStyles.Any and the invariant culture, so "." is
			// the decimal point and "," a group separator: "1.5" gives 1.5 and "1,500" gives 1500.
			// On failure result is 0 and the caller keeps its current value. The text is consumed
			// either way.
			return double.TryParse( reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture, out result );
		}

		private static bool TryReadInt(ManagedXmlReader reader, out int result)
		{
			// Integer counterpart of TryReadDouble with the same culture rules, so "45" gives 45.
			// Text with a nonzero fraction, or outside the Int32 range, fails.
			return int.TryParse( reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture, out result );
		}
		#endregion
	}
}
