/*
 * Reads a DVChart report item from XML into a Chart and writes a Chart back out as XML. OnRead
 * passes ReadChartElement to wvk as the per-child callback. ReadChartElement first offers each
 * child to vwo, then switches on its local name, handing nested parts (legend, plot area, bar,
 * plots) to private readers. Those readers build a fresh object and fill it through callbacks that
 * return true for names they handle and false otherwise. The writing method emits the chart in a
 * fixed order and leaves out many values that equal a default. The readers and writers use the
 * same element names, so a written chart can be read back: for example, a simple field is written
 * with fieldType "Simple", and ReadEncodingField lowercases that to "simple".
 */
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	// DVChart surrogate
	internal sealed class ChartSurrogate2 : ElementSurrogate<GrapeCity.QuaveRen.PageReportModel.DV.Chart>
	{
		/// <summary>
		/// Passes "DVChart" to the base class, the same local name the writing method uses for the
		/// element it starts.
		/// </summary>
		public ChartSurrogate2( SerializationContext manager) : base( manager, "DVChart")
		{
		}

		/// <summary>
		/// Fills an existing chart from the reader; any property whose child element is absent
		/// keeps the value it already had on the chart.
		/// </summary>
		protected override void OnRead( XmlElementReader reader,  GrapeCity.QuaveRen.PageReportModel.DV.Chart chart)
		{
			// A self-closing DVChart has no children, so there is nothing to hand to
			// ReadChartElement.
			if ( reader.IsEmptyElement)
				return;
			// ReadChartElement is the callback for each child element; its bool result tells wvk
			// whether the child was recognised.
			wvk(reader,  chart,  ReadChartElement,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > .wve);
			// Logged only on the non-empty path, because the empty-element case returns above.
			bcbg.RegisterVerbose( "End DVChart surrogate OnRead" );
		}

		/// <summary>
		/// Child-element dispatcher for the chart itself. It returns false for unknown names so the
		/// caller can deal with them, and true for every name it handled.
		/// </summary>
		private bool ReadChartElement( GrapeCity.QuaveRen.PageReportModel.DV.Chart chart,  XmlElementReader reader,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > surr)
		{
			// Names that vwo accepts never reach the switch below, so a case here for such a name
			// would not run.
			if ( vwo( chart,  reader,  surr))
				return  true;
			// Only the local name is compared, so "LayerName", which the writer puts in the dd
			// namespace, is matched whatever prefix it carries.
			string localName = reader.LocalName;
			switch ( localName)
			{
				case  "DisplayTypeSelector":
					chart.DisplayTypeSelector = reader.ReadBool();
					break;
				case  "LayerName":
					chart.LayerName = reader.ReadString();
					break;
				case  "DataSetName":
					chart.DataSetName = reader.ReadString();
					break;
				// Parsed filters are appended to the existing Filters collection rather than
				// replacing it, so a chart that already holds filters keeps them.
				case  "Filters":
					CollectionExtensions.AddRange <System.Collections.Generic.IList < GrapeCity.QuaveRen.PageReportModel.Filter >,  GrapeCity.QuaveRen.PageReportModel.Filter>(chart.Filters, surr.wuv <System.Collections.Generic.IList < GrapeCity.QuaveRen.PageReportModel.Filter > >("Filters", reader));
					break;
				case  "KeepTogether":
					// EnumReader.Read receives the current value, which it is given as the
					// fallback for that property.
					chart.KeepTogether = EnumReader.Read(reader,  chart.KeepTogether);
					break;
				case  "LinkToChild":
					chart.LinkToChild = reader.ReadString();
					break;
				case  "NoRows":
					// NoRows is stored as a parsed expression, so the text may be either a literal
					// or an expression.
					chart.NoRows = ExpressionInfo.Parse( reader.ReadString());
					break;
				case  "PageBreakAtEnd":
					chart.PageBreakAtEnd = EnumReader.Read(reader,  chart.PageBreakAtEnd);
					break;
				case  "PageBreakAtStart":
					chart.PageBreakAtStart = EnumReader.Read(reader,  chart.PageBreakAtStart);
					break;
				case  "Palette":
					// The current Palette is passed as the fallback value, with false as the final
					// flag, the same pattern used by every ReadEnum call in this file.
					chart.Palette = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.ChartPalette>( reader,  chart.Palette, false);
					break;
				case  "CustomPalette":
					// The end name "CustomPalette" stops the scan. Each Color child's text becomes
					// one parsed expression, in document order, matching the Color elements the
					// writer emits.
					chart.CustomPalette = ReadExpressionList(reader,  "CustomPalette");
					break;
				// Header and Footer are parsed the same way; each fills the existing option object
				// on the chart rather than creating a new one.
				case  "Header":
					// The current local name is captured before wvl advances the reader, and is
					// passed to wvl together with the per-child delegate.
					XName endElementName = reader.LocalName;
					wvl(reader,  endElementName,  delegate
						{
							// Each child under Header is matched by local name; names not listed
							// are ignored by this delegate.
							switch ( reader.LocalName)
							{
								case  "Title":
									chart.Header.Title = ExpressionInfo.Parse( reader.ReadString());
									break;
								case  "Style":
									chart.Header.Style = surr.wuv <GrapeCity.QuaveRen.PageReportModel.Style>("Style", reader);
									break;
								// Height changes only when the text parses as a number; on a parse
								// failure the previous Header height is kept.
								case  "Height":
									double num;
									if ( TryReadDouble(reader,  out num))
										chart.Header.Height = num;
									break;
								case  "HAlign":
									chart.Header.HAlign = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.HAlign>( reader,  chart.Header.HAlign, false);
									break;
								case  "VAlign":
									chart.Header.VAlign = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.VAlign>( reader,  chart.Header.VAlign, false);
									break;
								// Text only carries a Style child; the nested wvl call passes the
								// current local name, and the inner delegate ignores every other
								// name.
								case  "Text":
									this.wvl(reader, (XName) reader.LocalName, () =>
									{
										if (reader.LocalName != "Style")
											return;
										chart.Header.TextStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", reader);
									});
									break;
							}
						});
					break;
				// Mirrors the Header case, but targets chart.Footer.
				case  "Footer":
					XName endElementName2 = reader.LocalName;
					wvl(reader,  endElementName2,  delegate
						{
							switch ( reader.LocalName)
							{
								case  "Title":
									chart.Footer.Title = ExpressionInfo.Parse( reader.ReadString());
									break;
								case  "Style":
									chart.Footer.Style = surr.wuv <GrapeCity.QuaveRen.PageReportModel.Style>("Style", reader);
									break;
								case  "Height":
									double num;
									if ( TryReadDouble(reader,  out num))
										chart.Footer.Height = num;
									break;
								case  "HAlign":
									chart.Footer.HAlign = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.HAlign>( reader,  chart.Footer.HAlign, false);
									break;
								case  "VAlign":
									chart.Footer.VAlign = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.VAlign>( reader,  chart.Footer.VAlign, false);
									break;
								case  "Text":
									this.wvl(reader, (XName) reader.LocalName, () =>
									{
										if (reader.LocalName != "Style")
											return;
										chart.Footer.TextStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", reader);
									});
									break;
							}
						});
					break;
				// The cast is needed because surr is typed as the generic ElementSerializer, while
				// the readers below are private members of this class.
				case  "Legend":
					chart.Legend = (( ChartSurrogate2) surr).ReadGlobalLegend(reader);
					break;
				case  "PlotArea":
					// Replaces the whole PlotArea with a newly built object rather than merging
					// into the old one.
					chart.PlotArea = (( ChartSurrogate2) surr).ReadPlotArea(reader);
					// A category axis using a percentage scale but no format string is given the
					// format "f". For example, an Axis with Type Category, Scale Percentage and no
					// Format child ends up with Format "f". Axes that already carry a format are
					// not changed.
					foreach ( GrapeCity.QuaveRen.PageReportModel.DV.Axis axis in chart.PlotArea.Axes.Where <GrapeCity.QuaveRen.PageReportModel.DV.Axis> ( x => x.Type == GrapeCity.QuaveRen.PageReportModel.DV.AxisType.Category && x.Scale == GrapeCity.QuaveRen.PageReportModel.DV.ValueScaleType.Percentage && x.Format.IsEmptyString))
							axis.Format = "f";
					break;
				case  "Bar":
					// The top-level bar starts from a default BarOption, unlike PlotConfig's bar,
					// which starts with every value null.
					chart.Bar = (( ChartSurrogate2) surr).ReadBarOption( reader, new GrapeCity.QuaveRen.PageReportModel.DV.BarOption());
					break;
				case  "Plots":
					// Each "Plot" child becomes a new Plot filled by the delegate below, and the
					// results are appended to chart.Plots.
					CollectionExtensions.AddRange <System.Collections.ObjectModel.Collection < GrapeCity.QuaveRen.PageReportModel.DV.Plot >,  GrapeCity.QuaveRen.PageReportModel.DV.Plot>(chart.Plots, this.wvq < GrapeCity.QuaveRen.PageReportModel.DV.Plot >(reader,  new Collection <GrapeCity.QuaveRen.PageReportModel.DV.Plot>(),  (XName) "Plot",  delegate( GrapeCity.QuaveRen.PageReportModel.DV.Plot plot,  XmlElementReader r,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
						{
							// Returning false for an unknown name leaves that child to the caller;
							// each known name returns true once its value is assigned.
							switch ( r.LocalName)
							{
								case  "Type":
									plot.Type = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.ChartType>( r,  plot.Type, false);
									return  true;
								case  "Name":
									plot.Name = r.ReadString();
									return  true;
								case  "PlotChartType":
									plot.PlotChartType = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.PlotChartType>( r,  plot.PlotChartType, false);
									return  true;
								case  "PlotChartSubtype":
									plot.PlotChartSubtype = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.PlotChartSubtype>( r,  plot.PlotChartSubtype, false);
									return  true;
								case  "Config":
									// The Config and Encodings parsers are reached through the
									// outer surr cast, not through the delegate's own s parameter.
									plot.Config = (( ChartSurrogate2) surr).ReadPlotConfig(r);
									return  true;
								case  "Encodings":
									plot.Encodings = (( ChartSurrogate2) surr).ReadPlotEncodings(r);
									return  true;
								default:
									return  false;
							}
						},  null,  false));
					break;
				// Reports the child as not handled to the caller.
				default:
					return  false;
			}
			// Reached by every case that breaks out of the switch, so each recognised child
			// reports true.
			return  true;
		}

		/// <summary>
		/// Collects the text nodes found before the closing endElementName tag, in document order.
		/// Example: &lt;Plots&gt;&lt;Plot&gt;a&lt;/Plot&gt;&lt;Plot&gt;b&lt;/Plot&gt;&lt;/Plots&gt;
		/// gives ["a", "b"].
		/// </summary>
		private static string[] ReadStringList( XmlElementReader reader,  string endElementName)
		{
			System.Collections.Generic.List <string> list = new System.Collections.Generic.List < string > ();
			// An empty element yields an empty array, not null.
			if ( !reader.IsEmptyElement)
			{
				while ( reader.Read())
				{
					// The loop stops at the first end tag whose local name matches, so an inner
					// element with the same local name would end the scan early.
					if ( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElementName)
						break;
					// Only Text nodes are kept; element tags, whitespace nodes and comments are
					// skipped, so child element names do not matter.
					if ( reader.NodeType == XmlNodeType.Text)
						list.Add(reader.Value);
				}
			}
			return  list.ToArray();
		}

		/// <summary>
		/// Same scan as ReadStringList, but each text node is parsed into an expression. This is
		/// how both CustomPalette/Color and Value/FieldItem lists are read back.
		/// </summary>
		private static ExpressionInfoCollection ReadExpressionList( XmlElementReader reader,  string endElementName)
		{
			ExpressionInfoCollection expressionInfoCollection = new ExpressionInfoCollection();
			// A self-closing element gives an empty collection.
			if ( !reader.IsEmptyElement)
			{
				while ( reader.Read())
				{
					if ( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endElementName)
						break;
					if ( reader.NodeType == XmlNodeType.Text)
						expressionInfoCollection.Add( ExpressionInfo.Parse( reader.Value));
				}
			}
			return  expressionInfoCollection;
		}

		/// <summary>
		/// Builds a name-to-expression map from Subfield children until the closing Subfields tag.
		/// </summary>
		private System.Collections.Generic.Dictionary <string, ExpressionInfo> ReadSubfields( XmlElementReader reader)
		{
			System.Collections.Generic.Dictionary <string, ExpressionInfo> dictionary = new System.Collections.Generic.Dictionary < string, ExpressionInfo > ();
			if ( !reader.IsEmptyElement)
			{
				while ( reader.Read())
				{
					if ( reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Subfields")
						break;
					// Nodes other than Subfield are stepped over by the outer Read loop.
					if (reader.LocalName == "Subfield")
					{
						// These locals are reset for each Subfield, so a missing Name or Value in
						// one entry cannot borrow the value from the previous entry.
						string name = null;
						string value = null;
						// The delegate captures name and value by closure while wvj walks the
						// Subfield's children.
						this.wvj(reader, (XName) "Subfield", (() =>
						{
							switch (reader.LocalName)
							{
								case "Name":
									name = reader.ReadString();
									return true;
								case "Value":
									value = reader.ReadString();
									return true;
								default:
									return false;
							}
						}));
						// Entries with an empty name or an empty value are dropped. A repeated
						// name makes Dictionary.Add throw ArgumentException, so duplicate subfield
						// names are not accepted.
						if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
							dictionary.Add(name, ExpressionInfo.FromString(value));
					}
				}
			}
			return  dictionary;
		}

		/// <summary>
		/// Parses the chart-level Legend into a fresh GlobalLegendOption; children that are absent
		/// leave the constructor values in place.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption ReadGlobalLegend( XmlElementReader reader)
		{
			return  this.wvk(reader,  new GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption(),  delegate( GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption legend,  XmlElementReader rdr,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
				{
					switch ( rdr.LocalName)
					{
						// The Title child contributes only its Style; the writer likewise emits
						// Title with just a style through WriteStyleElement.
						case  "Title":
							this.wvl(rdr,  "Title",  delegate
								{
									if ( rdr.LocalName == "Style")
										legend.TitleStyle = s.wuv <GrapeCity.QuaveRen.PageReportModel.Style>("Style", rdr);
								});
							return  true;
						case  "Style":
							legend.Style = s.wuv <GrapeCity.QuaveRen.PageReportModel.Style>("Style", rdr);
							return  true;
						case  "Hidden":
							legend.Hidden = EnumReader.Read(rdr,  legend.Hidden);
							return  true;
						case  "Orientation":
							legend.Orientation = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.Orientation>( rdr,  legend.Orientation, false);
							return  true;
						case  "Wrapping":
							legend.Wrapping = EnumReader.Read(rdr,  legend.Wrapping);
							return  true;
						// Text holds only a Style child, which is read into TextStyle.
						case  "Text":
							this.wvl(rdr,  "Text",  delegate
								{
									if (rdr.LocalName != "Style")
										return;
									legend.TextStyle = s.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", rdr);
								});
							return  true;
						case  "Position":
							legend.Position = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.Position>( rdr,  legend.Position, false);
							return  true;
					}
					// Unrecognised legend children are reported as not handled.
					return  false;
				},  null);
		}

		/// <summary>
		/// Fills the supplied defaultObject, so the caller decides the starting values. The chart
		/// bar starts from a new BarOption, while PlotConfig's bar starts with all values null.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.DV.BarOption ReadBarOption( XmlElementReader reader,  GrapeCity.QuaveRen.PageReportModel.DV.BarOption defaultObject)
		{
			// Each width is set only when its text parses; otherwise that property keeps its
			// starting value.
			return  this.wvk(reader,  defaultObject,  delegate( GrapeCity.QuaveRen.PageReportModel.DV.BarOption bar,  XmlElementReader rdr,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
				{
					double num2;
					double num3;
					double num4;
					double num5;
					double num6;
					switch (rdr.LocalName)
					{
						// The case still returns true when parsing fails, so the child counts as
						// handled even though nothing was assigned.
						case "BottomWidth":
							if (TryReadDouble(reader, out num4))
								bar.BottomWidth = num4;
							return true;
						case "TopWidth":
							if (TryReadDouble(reader, out num2))
								bar.TopWidth = num2;
							return true;
						case "Width":
							if (TryReadDouble(reader, out num6))
								bar.Width = num6;
							return true;
						case "NeckHeight":
							if (TryReadDouble(reader, out num3))
								bar.NeckHeight = num3;
							return true;
						case "Overlap":
							if (TryReadDouble(reader, out num5))
								bar.Overlap = num5;
							return true;
					}
					return false;
				},  null);
		}

		/// <summary>
		/// Parses a plot's Config element into a new PlotConfig. Each numeric field changes only
		/// when its text parses.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.DV.PlotConfig ReadPlotConfig( XmlElementReader reader)
		{
			return  this.wvk(reader,  new GrapeCity.QuaveRen.PageReportModel.DV.PlotConfig(),  delegate( GrapeCity.QuaveRen.PageReportModel.DV.PlotConfig plotConfig,  XmlElementReader rdr,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
				{
					double value;
					switch ( rdr.LocalName)
					{
						case  "LineAspect":
							plotConfig.LineAspect = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.LineAspect>( rdr,  plotConfig.LineAspect, false);
							return  true;
						case  "Action":
							plotConfig.Action = s.wuw <GrapeCity.QuaveRen.PageReportModel.Action>(rdr);
							return  true;
						// Every bar value starts as null, so a Config/Bar that lists only Width
						// leaves the other four values null, and WriteBarOption skips null values
						// when writing.
						case  "Bar":
							plotConfig.Bar = (( ChartSurrogate2) s).ReadBarOption( reader, new GrapeCity.QuaveRen.PageReportModel.DV.BarOption
								{
									TopWidth = null,
									BottomWidth = null,
									NeckHeight = null,
									Overlap = null,
									Width = null
								});
							return  true;
						case  "BarLines":
							plotConfig.BarLines = EnumReader.Read(rdr,  plotConfig.BarLines);
							return  true;
						case  "ClippingMode":
							plotConfig.ClippingMode = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.ClippingMode>( rdr,  plotConfig.ClippingMode, false);
							return  true;
						case  "Offset":
							// Offset stays at the PlotConfig default when the text cannot be
							// parsed as a double.
							if ( TryReadDouble(rdr,  out value))
								plotConfig.Offset = value;
							return  true;
						case  "ShowNulls":
							plotConfig.ShowNulls = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.ShowNulls>( rdr,  plotConfig.ShowNulls, false);
							return  true;
						case  "Radial":
							plotConfig.Radial = EnumReader.Read(rdr,  plotConfig.Radial);
							return  true;
						// Whole-number text is required. Because TryReadInt allows a decimal
						// point, "45.0" gives 45, while "45.5" fails and StartAngle is left
						// unchanged.
						case  "StartAngle":
							int startAngle;
							if ( ChartSurrogate2.TryReadInt(rdr,  out startAngle))
								plotConfig.StartAngle = startAngle;
							return  true;
						case  "Sweep":
							int sweep;
							if ( ChartSurrogate2.TryReadInt(rdr,  out sweep))
								plotConfig.Sweep = sweep;
							return  true;
						case  "InnerRadius":
							double innerRadius;
							if ( TryReadDouble(rdr,  out innerRadius))
								plotConfig.InnerRadius = innerRadius;
							return  true;
						case  "SwapAxes":
							plotConfig.SwapAxes = EnumReader.Read(rdr,  plotConfig.SwapAxes);
							return  true;
						// Symbols groups three settings: Visible maps to the Symbols flag, and
						// Shape and Style map to SymbolShape and SymbolStyle; any other child is
						// ignored.
						case  "Symbols":
							this.wvl(rdr,  "Symbols",  delegate
								{
									switch (rdr.LocalName)
									{
										case "Visible":
											plotConfig.Symbols = EnumReader.Read(rdr, plotConfig.Symbols);
											break;
										case "Shape":
											plotConfig.SymbolShape = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.SymbolShape>(rdr, plotConfig.SymbolShape, false);
											break;
										case "Style":
											plotConfig.SymbolStyle = s.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", rdr);
											break;
									}
								});
							return  true;
						// Text and Tooltip each get a fresh object from their own reader,
						// replacing any value already set.
						case  "Text":
							plotConfig.Text = this.ReadTextConfig(rdr);
							return  true;
						case  "SymbolOpacity":
							double symbolOpacity;
							if ( TryReadDouble(rdr,  out symbolOpacity))
								plotConfig.SymbolOpacity = symbolOpacity;
							return  true;
						case  "Style":
							plotConfig.Style = s.wuv <GrapeCity.QuaveRen.PageReportModel.Style>("Style", rdr);
							return  true;
						case  "Tooltip":
							plotConfig.Tooltip = this.ReadTooltipConfig(rdr);
							return  true;
						case  "Opacity":
							double opacity;
							if ( TryReadDouble(rdr,  out opacity))
								plotConfig.Opacity = opacity;
							return  true;
					}
					return  false;
				},  null);
		}

		/// <summary>
		/// Parses a plot's Text settings. Unlike the other callbacks, this one breaks out of the
		/// switch and returns true at the end, with only the default case returning false.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.DV.TextConfig ReadTextConfig( XmlElementReader reader)
		{
			return  this.wvk(reader,  new GrapeCity.QuaveRen.PageReportModel.DV.TextConfig(),  delegate( GrapeCity.QuaveRen.PageReportModel.DV.TextConfig text,  XmlElementReader rdr,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
				{
					double value;
					switch (rdr.LocalName)
					{
						case "TextPosition":
							text.TextPosition = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.TextPosition>(rdr, text.TextPosition, false);
							break;
						case "Template":
							text.Template = rdr.ReadString();
							break;
						// ConnectingLine wraps two settings: its Style becomes
						// text.ConnectingLine, and its LinePosition sets text.LinePosition.
						case "ConnectingLine":
							this.wvl(rdr, (XName) "ConnectingLine", (() =>
							{
								if (rdr.LocalName == "Style")
								{
									text.ConnectingLine = s.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", rdr);
									return;
								}
								// Any child other than Style or LinePosition inside ConnectingLine
								// is ignored.
								if (!(rdr.LocalName == "LinePosition"))
									return;
								text.LinePosition = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.LinePosition>(rdr, text.LinePosition, false);
							}));
							break;
						case "Offset":
							if (TryReadDouble(rdr, out value))
								text.Offset = value;
							break;
						case "OverlappingLabels":
							text.OverlappingLabels = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.OverlappingLabels>(rdr, text.OverlappingLabels, false);
							break;
						case "Style":
							text.Style = s.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", rdr);
							break;
						default:
							return false;
					}
					return  true;
				},  null);
		}

		/// <summary>
		/// Only a Template child is recognised in a tooltip; everything else is reported as not
		/// handled.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.DV.TooltipConfig ReadTooltipConfig( XmlElementReader reader)
		{
			return  this.wvk(reader,  new GrapeCity.QuaveRen.PageReportModel.DV.TooltipConfig(),  delegate( GrapeCity.QuaveRen.PageReportModel.DV.TooltipConfig tooltip,  XmlElementReader rdr,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
				{
					if ( rdr.LocalName != "Template")
						return  false;
					tooltip.Template = rdr.ReadString();
					return  true;
				},  null);
		}

		/// <summary>
		/// Chooses the field class from the fieldType attribute, compared case-insensitively.
		/// "Simple" from the writer becomes "simple", giving a SimpleField; "Complex" gives a
		/// ComplexField.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.DV.EncodingField ReadEncodingField( XmlElementReader reader)
		{
			GrapeCity.QuaveRen.PageReportModel.DV.EncodingField encodingField;
			switch (reader.GetAttribute("fieldType")?.ToLower())
			{
				case "simple":
					encodingField = new GrapeCity.QuaveRen.PageReportModel.DV.SimpleField();
					break;
				case "complex":
					encodingField = new GrapeCity.QuaveRen.PageReportModel.DV.ComplexField();
					break;
				// A missing or unknown fieldType returns null without reading the element's
				// children, so the caller's Field becomes null.
				default:
					return  null;
			}
			return  this.wvk < GrapeCity.QuaveRen.PageReportModel.DV.EncodingField > (reader,  encodingField,  delegate( GrapeCity.QuaveRen.PageReportModel.DV.EncodingField f,  XmlElementReader rdr,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
				{
					// Value applies only to a SimpleField and Subfields only to a ComplexField. A
					// mismatched child is still reported as handled, but its content is not
					// assigned.
					if ( rdr.LocalName != "Value")
					{
						if ( rdr.LocalName != "Subfields")
							return  false;
						GrapeCity.QuaveRen.PageReportModel.DV.ComplexField complexField = f as GrapeCity.QuaveRen.PageReportModel.DV.ComplexField;
						if ( complexField != null)
							complexField.Subfields = this.ReadSubfields(rdr);
					}
					else
					{
						// Value children hold FieldItem elements; ReadExpressionList gathers their
						// text nodes until the closing Value tag.
						GrapeCity.QuaveRen.PageReportModel.DV.SimpleField simpleField = f as GrapeCity.QuaveRen.PageReportModel.DV.SimpleField;
						if ( simpleField != null)
							simpleField.Value = ChartSurrogate2.ReadExpressionList(rdr,  "Value");
					}
					return  true;
				},  null);
		}

		/// <summary>
		/// Reads a field that has no fieldType attribute. WriteEncoding writes Category, Detail,
		/// Color, Shape and Size fields without that attribute, so they are read back through this
		/// method.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.DV.SimpleField ReadSimpleField( XmlElementReader reader)
		{
			return  this.wvk(reader,  new GrapeCity.QuaveRen.PageReportModel.DV.SimpleField(),  delegate( GrapeCity.QuaveRen.PageReportModel.DV.SimpleField simpleField,  XmlElementReader rdr,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
				{
					if ( rdr.LocalName != "Value")
						return  false;
					// simpleField is the newly created object passed to wvk here, so this check
					// only matters if wvk passes something else.
					if ( simpleField != null)
						simpleField.Value = ChartSurrogate2.ReadExpressionList(rdr,  "Value");
					return  true;
				},  null);
		}

		/// <summary>
		/// Parses a plot's Encodings. Values and Details are lists appended to the existing
		/// collections; Category, Color, Shape and Size each replace their property with a new
		/// object.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.DV.PlotEncodings ReadPlotEncodings( XmlElementReader reader)
		{
			return  this.wvk(reader,  new GrapeCity.QuaveRen.PageReportModel.DV.PlotEncodings(),  delegate( GrapeCity.QuaveRen.PageReportModel.DV.PlotEncodings plotEncodings,  XmlElementReader rdr,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
				{
					switch (rdr.LocalName)
					{
						case "Values":
							// Value encodings read their Field through ReadEncodingField, so they
							// honour the fieldType attribute and can be simple or complex.
							CollectionExtensions.AddRange<Collection<GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding>, GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding>(plotEncodings.Values, this.wvq(reader, new Collection < GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding > (), (XName) "Value", (GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding encoding, XmlElementReader r, ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = this.ReadEncodingField(r);
											return true;
										case "Aggregate":
											encoding.Aggregate = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.AggregateType>(r, encoding.Aggregate, false);
											return true;
									}
									return false;
								}, null, false));
							break;
						case "Category":
							// Category reads a simple field plus its sorting settings; it has no
							// Aggregate child.
							plotEncodings.Category = this.wvk(rdr, new GrapeCity.QuaveRen.PageReportModel.DV.CategoryEncoding(), (GrapeCity.QuaveRen.PageReportModel.DV.CategoryEncoding encoding, XmlElementReader r, ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = this.ReadSimpleField(r);
											return true;
										case "Sort":
											encoding.Sort = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.SortType>(r, encoding.Sort, false);
											return true;
										case "SortingField":
											encoding.SortingField = ExpressionInfo.Parse(r.ReadString());
											return true;
										case "SortingAggregate":
											encoding.SortingAggregate = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.AggregateType>(r, encoding.SortingAggregate, false);
											return true;
									}
									return false;
								}, null);
							break;
						case "Details":
							// Each Detail entry adds grouping and null-exclusion flags to the same
							// sorting settings that Category has.
							CollectionExtensions.AddRange<Collection<GrapeCity.QuaveRen.PageReportModel.DV.DetailEncoding>, GrapeCity.QuaveRen.PageReportModel.DV.DetailEncoding>(plotEncodings.Details, this.wvq(reader, new Collection < GrapeCity.QuaveRen.PageReportModel.DV.DetailEncoding > (), (XName) "Detail", (GrapeCity.QuaveRen.PageReportModel.DV.DetailEncoding encoding, XmlElementReader r, ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = this.ReadSimpleField(r);
											return true;
										case "Group":
											encoding.Group = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.DetailEncoding.GroupType>(r, encoding.Group, false);
											return true;
										case "ExcludeNulls":
											encoding.ExcludeNulls = r.ReadBool();
											return true;
										case "Sort":
											encoding.Sort = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.SortType>(r, encoding.Sort, false);
											return true;
										case "SortingField":
											encoding.SortingField = ExpressionInfo.Parse(r.ReadString());
											return true;
										case "SortingAggregate":
											encoding.SortingAggregate = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.AggregateType>(r, encoding.SortingAggregate, false);
											return true;
									}
									return false;
								}, null, false));
							break;
						case "Color":
							// Color, Shape and Size start with Aggregate set to List, so an
							// encoding written without an Aggregate child reads back as List.
							plotEncodings.Color = this.wvk(rdr, new GrapeCity.QuaveRen.PageReportModel.DV.AggregateEncoding
								{
									Aggregate = GrapeCity.QuaveRen.PageReportModel.DV.AggregateType.List
								}, (GrapeCity.QuaveRen.PageReportModel.DV.AggregateEncoding encoding, XmlElementReader r, ElementSerializer<GrapeCity.QuaveRen.PageReportModel.DV.Chart> surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = this.ReadSimpleField(r);
											return true;
										case "Aggregate":
											encoding.Aggregate = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.AggregateType>(r, encoding.Aggregate, false);
											return true;
									}
									return false;
								}, null);
							break;
						case "Shape":
							plotEncodings.Shape = this.wvk(rdr, new GrapeCity.QuaveRen.PageReportModel.DV.AggregateEncoding
								{
									Aggregate = GrapeCity.QuaveRen.PageReportModel.DV.AggregateType.List
								}, (GrapeCity.QuaveRen.PageReportModel.DV.AggregateEncoding encoding, XmlElementReader r, ElementSerializer<GrapeCity.QuaveRen.PageReportModel.DV.Chart> surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = this.ReadSimpleField(r);
											return true;
										case "Aggregate":
											encoding.Aggregate = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.AggregateType>(r, encoding.Aggregate, false);
											return true;
									}
									return false;
								}, null);
							break;
						case "Size":
							plotEncodings.Size = this.wvk(rdr, new GrapeCity.QuaveRen.PageReportModel.DV.AggregateEncoding
								{
									Aggregate = GrapeCity.QuaveRen.PageReportModel.DV.AggregateType.List
								}, (GrapeCity.QuaveRen.PageReportModel.DV.AggregateEncoding encoding, XmlElementReader r, ElementSerializer<GrapeCity.QuaveRen.PageReportModel.DV.Chart> surr) =>
								{
									switch (r.LocalName)
									{
										case "Field":
											encoding.Field = this.ReadSimpleField(r);
											return true;
										case "Aggregate":
											encoding.Aggregate = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.AggregateType>(r, encoding.Aggregate, false);
											return true;
									}
									return false;
								}, null);
							break;
						// Unknown Encodings children are reported as not handled.
						default:
							return  false;
					}
					return  true;
				},  null);
		}

		/// <summary>
		/// Parses PlotArea into a new object. Axes and Legends are lists built item by item, and
		/// Style is read directly.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.DV.PlotArea ReadPlotArea( XmlElementReader reader)
		{
			return  this.wvk(reader,  new GrapeCity.QuaveRen.PageReportModel.DV.PlotArea(),  delegate( GrapeCity.QuaveRen.PageReportModel.DV.PlotArea plotArea,  XmlElementReader rdr,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > s)
				{
					switch ( rdr.LocalName)
					{
						case  "Axes":
							// Each "Axis" child becomes a new Axis filled by the delegate below
							// and appended to plotArea.Axes; ReadChartElement may adjust the
							// Format of some of these axes afterwards.
							CollectionExtensions.AddRange<Collection<GrapeCity.QuaveRen.PageReportModel.DV.Axis>, GrapeCity.QuaveRen.PageReportModel.DV.Axis>(plotArea.Axes, this.wvq < GrapeCity.QuaveRen.PageReportModel.DV.Axis > (reader,  new Collection <GrapeCity.QuaveRen.PageReportModel.DV.Axis>(),  (XName) "Axis",  delegate( GrapeCity.QuaveRen.PageReportModel.DV.Axis axis,  XmlElementReader r,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > surr)
									{
										switch ( r.LocalName)
										{
											// AxisLine, Labels, MajorGrid and MinorGrid share a
											// shape: an optional Style child and an optional
											// Visible flag.
											case  "AxisLine":
												this.wvl(r,  r.LocalName,  delegate
													{
														switch (r.LocalName)
														{
															case "Style":
																axis.LineStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
																break;
															case "Visible":
																axis.AxisLine = EnumReader.Read(r, axis.AxisLine);
																break;
														}
													});
												return  true;
											case  "Format":
												// Format is parsed with a String result type, while
												// Max, Min, MajorUnit and MinorUnit below use
												// Variant.
												axis.Format = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.String);
												return  true;
											case  "LabelAngle":
												int labelAngle;
												if ( ChartSurrogate2.TryReadInt(rdr,  out labelAngle))
													axis.LabelAngle = labelAngle;
												return  true;
											case  "Labels":
												this.wvl(r,  r.LocalName,  delegate
													{
														switch (r.LocalName)
														{
															case "Style":
																axis.LabelStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
																break;
															case "Visible":
																axis.Labels = EnumReader.Read(r, axis.Labels);
																break;
														}
													});
												return  true;
											case  "LogBase":
												double logBase;
												if ( TryReadDouble(rdr,  out logBase))
													axis.LogBase = logBase;
												return  true;
											case  "MajorGrid":
												this.wvl(r,  r.LocalName,  delegate
													{
														switch (r.LocalName)
														{
															case "Style":
																axis.MajorGridStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
																break;
															case "Visible":
																axis.MajorGrid = EnumReader.Read(r, axis.MajorGrid);
																break;
														}
													});
												return true;
											case  "MajorTicks":
												this.wvl(r,  r.LocalName,  delegate
													{
														switch (r.LocalName)
														{
															case "TickMark":
																axis.MajorTicks = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.TickMark>(r, axis.MajorTicks, false);
																break;
															case "Size":
																// Tick size is converted straight from text to an
																// expression by a cast, without calling Parse.
																axis.MajorTickSize = (ExpressionInfo) r.ReadString();
																break;
															case "Style":
																axis.MajorTickStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
																break;
														}
													});
												return  true;
											case  "MajorUnit":
												axis.MajorUnit = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
												return  true;
											case  "Max":
												axis.Max = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
												return  true;
											case  "Min":
												axis.Min = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
												return  true;
											case  "MinorGrid":
												this.wvl(r,  r.LocalName,  delegate
													{
														switch (r.LocalName)
														{
															case "Style":
																axis.MinorGridStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
																break;
															case "Visible":
																axis.MinorGrid = EnumReader.Read(r, axis.MinorGrid);
																break;
														}
													});
												return  true;
											case  "MinorTicks":
												this.wvl(r,  r.LocalName,  delegate
													{
														switch (r.LocalName)
														{
															case "TickMark":
																axis.MinorTicks = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.TickMark>(r, axis.MinorTicks, false);
																break;
															case "Size":
																axis.MinorTickSize = (ExpressionInfo) r.ReadString();
																break;
															case "Style":
																axis.MinorTickStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
																break;
														}
													});
												return  true;
											case  "MinorUnit":
												axis.MinorUnit = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
												return  true;
											case  "Origin":
												axis.Origin = (ExpressionInfo) r.ReadString();
												return  true;
											case  "OverlappingLabels":
												axis.OverlappingLabels = EnumReader.ReadEnum < GrapeCity.QuaveRen.PageReportModel.DV.AxisOverlappingLabels > ( rdr,  axis.OverlappingLabels, false);
												return  true;
											case  "Plots":
												// Plot names are appended to axis.Plots from the
												// text of each child of the Plots element, in order.
												CollectionExtensions.AddRange<Collection<string>, string>(axis.Plots, ChartSurrogate2.ReadStringList(r,  "Plots"));
												return  true;
											case  "Position":
												axis.Position = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.AxisPosition>(rdr, axis.Position, false);
												return  true;
											case  "Reversed":
												axis.Reversed = EnumReader.Read(r, axis.Reversed);
												return  true;
											case  "Scale":
												axis.Scale = EnumReader.ReadEnum<GrapeCity.QuaveRen.PageReportModel.DV.ValueScaleType>(rdr, axis.Scale, false);
												return  true;
											case  "Style":
												axis.Style = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
												return  true;
											case  "Text":
												this.wvl(r,  r.LocalName,  delegate
													{
														if (r.LocalName == "Style")
															axis.TextStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
													});
												return  true;
											case  "Title":
												this.wvl(r,  r.LocalName,  delegate
													{
														switch (r.LocalName)
														{
															case "Caption":
																axis.Title = ExpressionInfo.Parse(r.ReadString());
																break;
															case "Style":
																axis.TitleStyle = surr.wuv<GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
																break;
														}
													});
												return  true;
											case  "Type":
												axis.Type = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.AxisType>( rdr,  axis.Type, false);
												return  true;
										}
										return  false;
									},  null,  false));
							return  true;
						case  "Legends":
							// Each "Legend" child under Legends becomes a new LegendOption
							// appended to plotArea.Legends; the per-plot Title adds a Caption that
							// the global legend reader does not read.
							CollectionExtensions.AddRange<Collection<GrapeCity.QuaveRen.PageReportModel.DV.LegendOption>, GrapeCity.QuaveRen.PageReportModel.DV.LegendOption>(plotArea.Legends, this.wvq < GrapeCity.QuaveRen.PageReportModel.DV.LegendOption > (reader,  new Collection < GrapeCity.QuaveRen.PageReportModel.DV.LegendOption > (),  (XName) "Legend",  delegate( GrapeCity.QuaveRen.PageReportModel.DV.LegendOption legend,  XmlElementReader r,  ElementSerializer < GrapeCity.QuaveRen.PageReportModel.DV.Chart > surr)
								{
									switch ( r.LocalName)
									{
										case  "Title":
											this.wvl(r,  r.LocalName,  delegate
												{
													switch (r.LocalName)
													{
														case "Caption":
															legend.Title = ExpressionInfo.Parse(r.ReadString());
															break;
														case "Style":
															legend.TitleStyle = surr.wuv <GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
															break;
													}
												});
											return  true;
										case  "Text":
											this.wvl(r,  r.LocalName,  delegate
												{
													if ( r.LocalName == "Style")
														legend.TextStyle = surr.wuv <GrapeCity.QuaveRen.PageReportModel.Style>("Style", r);
												});
											return  true;
										case  "Style":
											// The per-plot legend reads Style with wuw, while the
											// other Style children in this file are read with
											// wuv("Style", ...).
											legend.Style = surr.wuw <GrapeCity.QuaveRen.PageReportModel.Style>(r);
											return  true;
										case  "Hidden":
											legend.Hidden = EnumReader.Read(r,  legend.Hidden);
											return  true;
										case  "Orientation":
											legend.Orientation = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.Orientation>( rdr,  legend.Orientation, false);
											return  true;
										// IconColor is kept as an expression cast from its text,
										// so a literal color and an expression are stored the same
										// way.
										case  "IconColor":
											legend.IconColor = ( ExpressionInfo) r.ReadString();
											return  true;
										case  "Position":
											legend.Position = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.Position>( rdr,  legend.Position, false);
											return  true;
										case  "Type":
											legend.Type = EnumReader.ReadEnum <GrapeCity.QuaveRen.PageReportModel.DV.LegendType>( rdr,  legend.Type, false);
											return  true;
									}
									return  false;
								},  null,  false));
							return  true;
						// Unrecognised PlotArea children are reported as not handled.
						case  "Style":
							plotArea.Style = s.wuv <GrapeCity.QuaveRen.PageReportModel.Style>("Style", rdr);
							return  true;
					}
					return  false;
				},  null);
		}

		/// <summary>
		/// Parses with NumberStyles.Any in the invariant culture, so "1,000.5" gives 1000.5 and
		/// "(2)" gives -2. The result is independent of the machine's locale.
		/// </summary>
		private static bool TryReadDouble( XmlElementReader reader,  out double result)
		{
			return double.TryParse(reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture, out result);
		}

		/// <summary>
		/// Uses the same style and culture as TryReadDouble; a fractional part is accepted only
		/// when it is zero, so "360.00" gives 360.
		/// </summary>
		private static bool TryReadInt( XmlElementReader reader,  out int result)
		{
			return int.TryParse(reader.ReadString(), NumberStyles.Any, CultureInfo.InvariantCulture, out result);
		}

		/// <summary>
		/// Writes the chart as dd:DVChart. A null chart or one with an empty Name writes nothing at
		/// all, not even an empty element.
		/// </summary>
		protected override void __n1add800a5124b47273590edf( XmlWriter writer,  GrapeCity.QuaveRen.PageReportModel.DV.Chart element)
		{
			bcbg.RegisterVerbose( "Begin DVChart Surrogate OnWrite");
			if ( element == null || element.Name.Length == 0)
			{
				bcbg.RegisterVerbose( "Chart object passed in is null");
				return;
			}
			// The element is created in the RdlExtension namespace under the dd prefix, and the
			// chart's Name is written as an attribute.
			writer.WriteStartElement("dd", "DVChart", bcbg.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension));
			writer.WriteAttributeString("Name", element.Name);
			// Bookmark, Label, NoRows and ToolTip are left out when their expression equals
			// ExpressionInfo.EmptyString.
			if ( element.Bookmark != null && element.Bookmark != ExpressionInfo.EmptyString)
				writer.WriteElementString("Bookmark", (string) element.Bookmark);
			// Custom content is written only when its InnerXML is non-empty.
			if ( element.Custom.InnerXML.Length > 0)
				this.wvb < GrapeCity.QuaveRen.PageReportModel.Custom > (writer,  element.Custom);
			// DataElementName is left out when it is empty or equal to Name. For example, a chart
			// named "Chart1" with DataElementName "Chart1" writes no DataElementName element.
			if ( element.DataElementName.Length > 0 && element.DataElementName != element.Name)
				writer.WriteElementString("DataElementName", element.DataElementName);
			if (element.DataElementOutput != bcbg.Defaults.DataElementOutputDefault)
				writer.WriteElementString("DataElementOutput", element.DataElementOutput.ToString());
			vwq(writer,  element);
			if ( element.Filters != null && element.Filters.Count > 0)
				wuy(element.Filters,  "Filters",  writer);
			// Height and Width are written only when wut is false for the element and the size is
			// both defined and valid.
			if ( !ElementSerializerBase.wut(element) && ( !element.Height.IsUndefined && element.Height.IsValid))
                writer.WriteElementString("Height", (string)element.Height);
            if (element.KeepTogether != bcbg.Defaults.KeepTogetherDefault)
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(element.KeepTogether));
			// DisplayTypeSelector is written unconditionally, even when false.
			writer.WriteElementString("DisplayTypeSelector", XmlConvert.ToString(element.DisplayTypeSelector));
			if ( element.Label != null && element.Label != ExpressionInfo.EmptyString)
				writer.WriteElementString("Label", (string) element.Label);
			// Left and Top add one more condition: a position whose size in twips is within
			// double.Epsilon of zero is left out.
			if ( !ElementSerializerBase.wut(element) && ( !element.Left.IsUndefined && element.Left.IsValid && Math.Abs( element.Left.ToTwips()) > double.Epsilon))
                writer.WriteElementString("Left", (string)element.Left);
            if (element.LinkToChild.Length > 0)
				writer.WriteElementString("LinkToChild", element.LinkToChild);
			if ( element.NoRows != ExpressionInfo.EmptyString)
				writer.WriteElementString("NoRows", (string) element.NoRows);
			if (element.PageBreakAtEnd != bcbg.Defaults.PageBreakAtEndDefault)
				writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(element.PageBreakAtEnd));
			if (element.PageBreakAtStart != bcbg.Defaults.PageBreakAtStartDefault)
				writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString(element.PageBreakAtStart));
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  element.Style);
			WriteHeaderFooter(writer,  element.Header,  "Header");
			WriteHeaderFooter(writer,  element.Footer,  "Footer");
			WriteBarOption(element.Bar,  writer);
			WritePlotArea(element.PlotArea,  writer);
			WriteGlobalLegend(element.Legend,  writer);
			// Palette is written unconditionally; CustomPalette appears only when it holds at
			// least one color.
			writer.WriteElementString("Palette", element.Palette.ToString());
			// Each palette entry is written as a Color child. ReadExpressionList reads the text of
			// these children back in the same order.
			if ( element.CustomPalette != null && element.CustomPalette.Count > 0)
			{
				writer.WriteStartElement("CustomPalette");
				foreach ( ExpressionInfo expressionInfo in element.CustomPalette)
				{
					ExpressionInfo value = expressionInfo;
					writer.WriteElementString("Color", (string) value);
				}
				writer.WriteEndElement();
			}
			// The Plots wrapper is written only when there is at least one plot.
			if ( element.Plots != null && element.Plots.Count > 0)
			{
				writer.WriteStartElement("Plots");
				foreach ( GrapeCity.QuaveRen.PageReportModel.DV.Plot current3 in element.Plots)
					WritePlot(current3,  writer);
				writer.WriteEndElement();
			}
			if ( element.ToolTip != ExpressionInfo.EmptyString)
				writer.WriteElementString("ToolTip", (string) element.ToolTip);
			if ( !ElementSerializerBase.wut(element) && ( !element.Top.IsUndefined && element.Top.IsValid && Math.Abs( element.Top.ToTwips()) > double.Epsilon))
                writer.WriteElementString("Top", (string)element.Top);
            this.wvb < GrapeCity.QuaveRen.PageReportModel.Visibility > (writer,  element.Visibility);
			if ( !ElementSerializerBase.wut(element) && ( !element.Width.IsUndefined && element.Width.IsValid))
                writer.WriteElementString("Width", (string)element.Width);
            if (element.ZIndex != bcbg.Defaults.ZIndexDefault)
				writer.WriteElementString("ZIndex", XmlConvert.ToString(element.ZIndex));
			// A LayerName of "default", in any letter case, is treated as unset and not written.
			if ( !string.IsNullOrEmpty(element.LayerName) && !string.Equals(element.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("dd", "LayerName", bcbg.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension),  element.LayerName);
			writer.WriteEndElement();
			bcbg.RegisterVerbose( "End DVChart Surrogate OnWrite");
		}

		/// <summary>
		/// A null bar writes nothing. Otherwise the Bar element is always written, even when no
		/// value inside it qualifies.
		/// </summary>
		private void WriteBarOption( GrapeCity.QuaveRen.PageReportModel.DV.BarOption bar,  System.Xml.XmlWriter writer)
		{
			bcbg.RegisterVerbose( "Begin WriteBarOption");
			if ( bar == null)
			{
				bcbg.RegisterVerbose( "Bar object passed in is null");
				return;
			}
			// A value is written only when it is present and not NaN, which keeps nulls from
			// PlotConfig's bar out of the output.
			writer.WriteStartElement("Bar");
			if ( bar.TopWidth.HasValue && bar.TopWidth.HasValue && !double.IsNaN( bar.TopWidth.Value))
				writer.WriteElementString("TopWidth", XmlConvert.ToString(bar.TopWidth.Value));
			if ( bar.BottomWidth.HasValue && bar.BottomWidth.HasValue && !double.IsNaN( bar.BottomWidth.Value))
				writer.WriteElementString("BottomWidth", XmlConvert.ToString(bar.BottomWidth.Value));
			if ( bar.Width.HasValue && bar.Width.HasValue && !double.IsNaN( bar.Width.Value))
				writer.WriteElementString("Width", XmlConvert.ToString(bar.Width.Value));
			// NeckHeight is left out when it equals 1.0, and Overlap when it equals 0. For
			// example, NeckHeight 1.0 and Overlap 0.25 write only <Overlap>0.25</Overlap>.
			if ( bar.NeckHeight.HasValue && bar.NeckHeight.HasValue && !double.IsNaN( bar.NeckHeight.Value) && Math.Abs( bar.NeckHeight.Value - 1.0) > double.Epsilon)
				writer.WriteElementString("NeckHeight", XmlConvert.ToString(bar.NeckHeight.Value));
			if ( bar.Overlap.HasValue && bar.Overlap.HasValue && !double.IsNaN( bar.Overlap.Value) && Math.Abs( bar.Overlap.Value) > double.Epsilon)
				writer.WriteElementString("Overlap", XmlConvert.ToString(bar.Overlap.Value));
			writer.WriteEndElement();
			bcbg.RegisterVerbose( "End WriteBarOption");
		}

		/// <summary>
		/// Writes the chart-level legend; a null legend writes nothing.
		/// </summary>
		private void WriteGlobalLegend( GrapeCity.QuaveRen.PageReportModel.DV.GlobalLegendOption legend,  System.Xml.XmlWriter writer)
		{
			bcbg.RegisterVerbose( "Begin WriteGlobalLegend");
			if ( legend == null)
			{
				bcbg.RegisterVerbose( "Legend object passed in is null");
				return;
			}
			writer.WriteStartElement("Legend");
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  legend.Style);
			// Text and Title are written only when their style is not null, and each holds just
			// that style.
			WriteStyleElement(writer,  legend.TextStyle,  "Text");
			WriteStyleElement(writer,  legend.TitleStyle,  "Title");
			// Hidden is written only when true, Orientation only when not Vertical, and Position
			// only when not Right.
			if ( legend.Hidden)
				writer.WriteElementString("Hidden", XmlConvert.ToString(legend.Hidden));
			if ( legend.Orientation != GrapeCity.QuaveRen.PageReportModel.DV.Orientation.Vertical)
				writer.WriteElementString("Orientation", legend.Orientation.ToString());
			if ( legend.Position != GrapeCity.QuaveRen.PageReportModel.DV.Position.Right)
				writer.WriteElementString("Position", legend.Position.ToString());
			// Wrapping is written only when false, using bool.ToString, which gives "False".
			if ( !legend.Wrapping)
				writer.WriteElementString("Wrapping", legend.Wrapping.ToString());
			writer.WriteEndElement();
			bcbg.RegisterVerbose( "End WriteGlobalLegend");
		}

		/// <summary>
		/// Writes PlotArea with its style, then Axes and Legends, each wrapper only when its list
		/// is non-empty; a null plot area writes nothing.
		/// </summary>
		private void WritePlotArea( GrapeCity.QuaveRen.PageReportModel.DV.PlotArea plotArea,  System.Xml.XmlWriter writer)
		{
			bcbg.RegisterVerbose( "Begin WritePlotArea");
			if ( plotArea == null)
			{
				bcbg.RegisterVerbose( "PlotArea object passed in is null");
				return;
			}
			writer.WriteStartElement("PlotArea");
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  plotArea.Style);
			if ( plotArea.Axes != null && plotArea.Axes.Count > 0)
			{
				writer.WriteStartElement("Axes");
				foreach ( GrapeCity.QuaveRen.PageReportModel.DV.Axis current in plotArea.Axes)
					WriteAxis(current,  writer);
				writer.WriteEndElement();
			}
			if ( plotArea.Legends != null && plotArea.Legends.Count > 0)
			{
				writer.WriteStartElement("Legends");
				foreach ( GrapeCity.QuaveRen.PageReportModel.DV.LegendOption current2 in plotArea.Legends)
					WriteLegend(current2,  writer);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
			bcbg.RegisterVerbose( "End WritePlotArea");
		}

		/// <summary>
		/// Writes one per-plot legend; a null entry writes nothing and adds no element.
		/// </summary>
		private void WriteLegend( GrapeCity.QuaveRen.PageReportModel.DV.LegendOption legend,  System.Xml.XmlWriter writer)
		{
			bcbg.RegisterVerbose( "Begin WriteLegend");
			if ( legend == null)
			{
				bcbg.RegisterVerbose( "Legend object passed in is null");
				return;
			}
			writer.WriteStartElement("Legend");
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  legend.Style);
			// Title is written unconditionally as a wrapper with style and caption, even when both
			// are empty.
			WriteTitle(writer,  legend.TitleStyle,  legend.Title,  "Title");
			WriteStyleElement(writer,  legend.TextStyle,  "Text");
			if ( legend.Hidden)
				writer.WriteElementString("Hidden", XmlConvert.ToString(legend.Hidden));
			if ( !string.IsNullOrEmpty((string) legend.IconColor))
				writer.WriteElementString("IconColor", (string) legend.IconColor);
			if ( legend.Orientation != GrapeCity.QuaveRen.PageReportModel.DV.Orientation.Vertical)
				writer.WriteElementString("Orientation", legend.Orientation.ToString());
			if ( legend.Position != GrapeCity.QuaveRen.PageReportModel.DV.Position.Right)
				writer.WriteElementString("Position", legend.Position.ToString());
			// Type is written unconditionally, so a per-plot legend always records its kind.
			writer.WriteElementString("Type", legend.Type.ToString());
			writer.WriteEndElement();
			bcbg.RegisterVerbose( "End WriteLegend");
		}

		/// <summary>
		/// Writes one axis. Several children, such as AxisLine, Labels, the grids, the ticks,
		/// Plots, Text, Title and Type, are written unconditionally, while scalar settings are left
		/// out at their defaults.
		/// </summary>
		private void WriteAxis( GrapeCity.QuaveRen.PageReportModel.DV.Axis axis,  System.Xml.XmlWriter writer)
		{
			bcbg.RegisterVerbose( "Begin WriteAxis");
			if ( axis == null)
			{
				bcbg.RegisterVerbose( "Axis object passed in is null");
				return;
			}
			writer.WriteStartElement("Axis");
			// AxisLine and Labels default to visible and the grids to hidden, so Visible appears
			// only when the value differs. For example, a visible axis line writes no Visible
			// child, while a visible major grid writes <Visible>true</Visible>.
			WriteVisibleElement(writer,  axis.LineStyle,  axis.AxisLine,  "AxisLine",  true);
			wwc(writer, (XName) "Format", axis.Format, wvz);
			if ( axis.LabelAngle != 0)
				writer.WriteElementString("LabelAngle", XmlConvert.ToString(axis.LabelAngle));
			WriteVisibleElement(writer,  axis.LabelStyle,  axis.Labels,  "Labels",  true);
			// LogBase is left out when it equals 10.
			if ( Math.Abs( axis.LogBase - 10.0) > double.Epsilon)
				writer.WriteElementString("LogBase", XmlConvert.ToString(axis.LogBase));
			WriteVisibleElement(writer,  axis.MajorGridStyle,  axis.MajorGrid,  "MajorGrid",  false);
			WriteVisibleElement(writer,  axis.MinorGridStyle,  axis.MinorGrid,  "MinorGrid",  false);
			WriteTicks(writer,  axis.MajorTickStyle,  axis.MajorTicks,  axis.MajorTickSize,  "MajorTicks");
			WriteTicks(writer,  axis.MinorTickStyle,  axis.MinorTicks,  axis.MinorTickSize,  "MinorTicks");
			wwc(writer, (XName) "Max", axis.Max, wvz);
			wwc(writer, (XName) "Min", axis.Min, wvz);
			wwc(writer, (XName) "MinorUnit", axis.MinorUnit, wvz);
			wwc(writer, (XName) "MajorUnit", axis.MajorUnit, wvz);
			wwc(writer, (XName) "Origin", axis.Origin, wvz);
			if ( axis.OverlappingLabels != default(GrapeCity.QuaveRen.PageReportModel.DV.AxisOverlappingLabels))
				writer.WriteElementString("OverlappingLabels", axis.OverlappingLabels.ToString());
			// The Plots wrapper is written even when the axis names no plots, giving an empty
			// element.
			writer.WriteStartElement("Plots");
			foreach ( string value in axis.Plots)
				writer.WriteElementString("Plot", value);
			writer.WriteEndElement();
			if ( axis.Position != GrapeCity.QuaveRen.PageReportModel.DV.AxisPosition.Near)
				writer.WriteElementString("Position", axis.Position.ToString());
			if ( axis.Reversed)
				writer.WriteElementString("Reversed", XmlConvert.ToString(axis.Reversed));
			if ( axis.Scale != default(GrapeCity.QuaveRen.PageReportModel.DV.ValueScaleType))
				writer.WriteElementString("Scale", axis.Scale.ToString());
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  axis.Style);
			// Passing false for both visible and its default means Text never gets a Visible
			// child, only its style; the reader accepts only Style under Text.
			WriteVisibleElement(writer,  axis.TextStyle,  false,  "Text",  false);
			WriteTitle(writer,  axis.TitleStyle,  axis.Title,  "Title");
			writer.WriteElementString("Type", axis.Type.ToString());
			writer.WriteEndElement();
			bcbg.RegisterVerbose( "End WriteAxis");
		}

		/// <summary>
		/// Writes one plot: Type and Name, then a Config block and an Encodings block, both written
		/// unconditionally. A null plot writes nothing.
		/// </summary>
		private void WritePlot( GrapeCity.QuaveRen.PageReportModel.DV.Plot plot,  System.Xml.XmlWriter writer)
		{
			bcbg.RegisterVerbose( "Begin WritePlot");
			if ( plot == null)
			{
				bcbg.RegisterVerbose( "Plot object passed in is null");
				return;
			}
			writer.WriteStartElement("Plot");
			// Type and Name are written unconditionally; the plot chart type and subtype are left
			// out at their enum defaults.
			writer.WriteElementString("Type", plot.Type.ToString());
			writer.WriteElementString("Name", plot.Name);
			if ( plot.PlotChartType != default(GrapeCity.QuaveRen.PageReportModel.DV.PlotChartType))
				writer.WriteElementString("PlotChartType", plot.PlotChartType.ToString());
			if ( plot.PlotChartSubtype != default(GrapeCity.QuaveRen.PageReportModel.DV.PlotChartSubtype))
				writer.WriteElementString("PlotChartSubtype", plot.PlotChartSubtype.ToString());
			// Each config value is written only when it differs from a fixed default: BarLines,
			// Radial and SwapAxes when true, ShowNulls when not Gaps, StartAngle when not 0, and
			// Sweep when not 360.
			writer.WriteStartElement("Config");
			if ( plot.Config.BarLines)
				writer.WriteElementString("BarLines", XmlConvert.ToString(plot.Config.BarLines));
			if ( plot.Config.ClippingMode != default(GrapeCity.QuaveRen.PageReportModel.DV.ClippingMode))
				writer.WriteElementString("ClippingMode", plot.Config.ClippingMode.ToString());
			// Offset and InnerRadius are written only when greater than zero.
			if ( plot.Config.Offset > 0.0)
				writer.WriteElementString("Offset", XmlConvert.ToString(plot.Config.Offset));
			if ( plot.Config.ShowNulls != GrapeCity.QuaveRen.PageReportModel.DV.ShowNulls.Gaps)
				writer.WriteElementString("ShowNulls", plot.Config.ShowNulls.ToString());
			if ( plot.Config.Radial)
				writer.WriteElementString("Radial", XmlConvert.ToString(plot.Config.Radial));
			if ( plot.Config.StartAngle != 0)
				writer.WriteElementString("StartAngle", XmlConvert.ToString(plot.Config.StartAngle));
			if ( plot.Config.Sweep != 360)
				writer.WriteElementString("Sweep", XmlConvert.ToString(plot.Config.Sweep));
			if ( plot.Config.InnerRadius > 0.0)
				writer.WriteElementString("InnerRadius", XmlConvert.ToString(plot.Config.InnerRadius));
			if ( plot.Config.SwapAxes)
				writer.WriteElementString("SwapAxes", XmlConvert.ToString(plot.Config.SwapAxes));
			if ( plot.Config.LineAspect != default(GrapeCity.QuaveRen.PageReportModel.DV.LineAspect))
				writer.WriteElementString("LineAspect", plot.Config.LineAspect.ToString());
			// Opacity and SymbolOpacity are written only when below 1.0; for example 0.5 is
			// written and 1.0 is left out.
			if ( plot.Config.Opacity < 1.0)
				writer.WriteElementString("Opacity", XmlConvert.ToString(plot.Config.Opacity));
			if ( plot.Config.SymbolOpacity < 1.0)
				writer.WriteElementString("SymbolOpacity", XmlConvert.ToString(plot.Config.SymbolOpacity));
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Action > (writer,  plot.Config.Action);
			WriteBarOption(plot.Config.Bar,  writer);
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  plot.Config.Style);
			WriteSymbols(writer,  plot.Config.SymbolStyle,  plot.Config.Symbols,  plot.Config.SymbolShape);
			WriteTextConfig(writer,  plot.Config.Text);
			WriteTooltipConfig(writer,  plot.Config.Tooltip);
			writer.WriteEndElement();
			// Values and Details are written only when non-empty. The single encodings go through
			// WriteEncoding, which writes nothing for a null one.
			writer.WriteStartElement("Encodings");
			if ( plot.Encodings.Values != null && plot.Encodings.Values.Count > 0)
			{
				writer.WriteStartElement("Values");
				foreach ( GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding current in plot.Encodings.Values)
					WriteValueEncoding(current,  "Value",  writer);
				writer.WriteEndElement();
			}
			if ( plot.Encodings.Details != null && plot.Encodings.Details.Count > 0)
			{
				writer.WriteStartElement("Details");
				foreach ( GrapeCity.QuaveRen.PageReportModel.DV.DetailEncoding current2 in plot.Encodings.Details)
					WriteEncoding(current2,  "Detail",  writer);
				writer.WriteEndElement();
			}
			WriteEncoding(plot.Encodings.Category,  "Category",  writer);
			WriteEncoding(plot.Encodings.Color,  "Color",  writer);
			WriteEncoding(plot.Encodings.Shape,  "Shape",  writer);
			WriteEncoding(plot.Encodings.Size,  "Size",  writer);
			writer.WriteEndElement();
			writer.WriteEndElement();
			bcbg.RegisterVerbose( "End WritePlot");
		}

		/// <summary>
		/// Writes the Text block; ConnectingLine is written unconditionally, while Offset,
		/// OverlappingLabels, TextPosition and Template are written only when non-default.
		/// </summary>
		private void WriteTextConfig( System.Xml.XmlWriter writer,  GrapeCity.QuaveRen.PageReportModel.DV.TextConfig textConfig)
		{
			bcbg.RegisterVerbose( "Begin WriteTextConfig");
			if ( textConfig == null)
			{
				bcbg.RegisterVerbose( "TextConfig object passed in is null");
				return;
			}
			writer.WriteStartElement("Text");
			// ConnectingLine carries both the connecting-line style and LinePosition, matching the
			// nesting that ReadTextConfig expects.
			writer.WriteStartElement("ConnectingLine");
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  textConfig.ConnectingLine);
			if ( textConfig.LinePosition != default(GrapeCity.QuaveRen.PageReportModel.DV.LinePosition))
				writer.WriteElementString("LinePosition", textConfig.LinePosition.ToString());
			writer.WriteEndElement();
			// An Offset within double.Epsilon of zero is left out, so unlike plot Offset a
			// negative value is written.
			if ( Math.Abs( textConfig.Offset) > double.Epsilon)
				writer.WriteElementString("Offset", XmlConvert.ToString(textConfig.Offset));
			if ( textConfig.OverlappingLabels != default(GrapeCity.QuaveRen.PageReportModel.DV.OverlappingLabels))
				writer.WriteElementString("OverlappingLabels", textConfig.OverlappingLabels.ToString());
			if ( textConfig.TextPosition != default(GrapeCity.QuaveRen.PageReportModel.DV.TextPosition))
				writer.WriteElementString("TextPosition", textConfig.TextPosition.ToString());
			if ( !string.IsNullOrEmpty( textConfig.Template))
				writer.WriteElementString("Template", textConfig.Template);
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  textConfig.Style);
			writer.WriteEndElement();
			bcbg.RegisterVerbose( "End WriteTextConfig");
		}

		/// <summary>
		/// Writes Tooltip; the element is written unconditionally and contains Template only when
		/// it is non-empty.
		/// </summary>
		private void WriteTooltipConfig( System.Xml.XmlWriter writer,  GrapeCity.QuaveRen.PageReportModel.DV.TooltipConfig tooltipConfig)
		{
			bcbg.RegisterVerbose( "Begin WriteTooltipConfig");
			if ( tooltipConfig == null)
			{
				bcbg.RegisterVerbose( "TooltipConfig object passed in is null");
				return;
			}
			writer.WriteStartElement("Tooltip");
			if ( !string.IsNullOrEmpty( tooltipConfig.Template))
				writer.WriteElementString("Template", tooltipConfig.Template);
			writer.WriteEndElement();
			bcbg.RegisterVerbose( "End WriteTooltipConfig");
		}

		/// <summary>
		/// Writes a value encoding whose Field carries a fieldType attribute, so ReadEncodingField
		/// can rebuild the right field class.
		/// </summary>
		private void WriteValueEncoding( GrapeCity.QuaveRen.PageReportModel.DV.ValueAggregateEncoding encoding,  string name,  System.Xml.XmlWriter writer)
		{
			bcbg.RegisterVerbose( "Begin WriteEncoding");
			if ( encoding == null)
			{
				bcbg.RegisterVerbose( "Encoding object passed in is null");
				return;
			}
			writer.WriteStartElement(name);
			writer.WriteStartElement("Field");
			// The attribute holds the enum name, for example "Simple" or "Complex", which the
			// reader lowercases before matching.
			writer.WriteAttributeString("fieldType", encoding.Field.Type.ToString());
			switch (encoding.Field.Type)
			{
				case GrapeCity.QuaveRen.PageReportModel.DV.EncodingField.FieldType.Simple:
					writer.WriteStartElement("Value");
					foreach (ExpressionInfo current in ((GrapeCity.QuaveRen.PageReportModel.DV.SimpleField) encoding.Field).Value)
						wwc(writer, (XName) "FieldItem", current, wvv);
					writer.WriteEndElement();
					break;
				case GrapeCity.QuaveRen.PageReportModel.DV.EncodingField.FieldType.Complex:
					writer.WriteStartElement("Subfields");
					// Each subfield is written as a Name and a Value child, which ReadSubfields
					// reads back into a dictionary.
					foreach (KeyValuePair <string, ExpressionInfo> current2 in ((GrapeCity.QuaveRen.PageReportModel.DV.ComplexField) encoding.Field).Subfields)
					{
						writer.WriteStartElement("Subfield");
						writer.WriteElementString("Name",  current2.Key);
						writer.WriteElementString("Value",  current2.Value.ToString());
						writer.WriteEndElement();
					}
					writer.WriteEndElement();
					break;
			}
			writer.WriteEndElement();
			// The aggregate is left out at its enum default; the other encodings written by
			// WriteEncoding always write their aggregate.
			if ( encoding.Aggregate != default(GrapeCity.QuaveRen.PageReportModel.DV.AggregateType))
				writer.WriteElementString("Aggregate", encoding.Aggregate.ToString());
			writer.WriteEndElement();
			bcbg.RegisterVerbose("End WriteEncoding");
		}

		/// <summary>
		/// Writes category, detail and aggregate encodings. The Field is written without a
		/// fieldType attribute, because these encodings are read back through ReadSimpleField.
		/// </summary>
		private void WriteEncoding( GrapeCity.QuaveRen.PageReportModel.DV.Encoding encoding,  string name,  System.Xml.XmlWriter writer)
		{
			bcbg.RegisterVerbose( "Begin WriteEncoding");
			if ( encoding == null)
			{
				bcbg.RegisterVerbose( "Encoding object passed in is null");
				return;
			}
			writer.WriteStartElement(name);
			writer.WriteStartElement("Field");
			writer.WriteStartElement("Value");
			foreach (ExpressionInfo current in encoding.Field.Value)
				wwc(writer, (XName) "FieldItem", current, wvv);
			writer.WriteEndElement();
			writer.WriteEndElement();
			// Aggregate is written unconditionally for an AggregateEncoding, so Color, Shape and
			// Size keep their aggregate, List included, when read back.
			GrapeCity.QuaveRen.PageReportModel.DV.AggregateEncoding aggregateEncoding = encoding as GrapeCity.QuaveRen.PageReportModel.DV.AggregateEncoding;
			if (aggregateEncoding != null)
				writer.WriteElementString("Aggregate", aggregateEncoding.Aggregate.ToString());
			// The type checks are separate ifs rather than else-ifs, so an object that is more
			// than one of these types writes every matching set of children.
			GrapeCity.QuaveRen.PageReportModel.DV.DetailEncoding detailEncoding = encoding as GrapeCity.QuaveRen.PageReportModel.DV.DetailEncoding;
			if (detailEncoding != null)
			{
				if (detailEncoding.Group != default(GrapeCity.QuaveRen.PageReportModel.DV.DetailEncoding.GroupType))
					writer.WriteElementString("Group", detailEncoding.Group.ToString());
				if (detailEncoding.ExcludeNulls)
					writer.WriteElementString("ExcludeNulls", XmlConvert.ToString(detailEncoding.ExcludeNulls));
				if (detailEncoding.Sort != default(GrapeCity.QuaveRen.PageReportModel.DV.SortType))
					writer.WriteElementString("Sort", detailEncoding.Sort.ToString());
				wwc(writer, (XName) "SortingField", detailEncoding.SortingField, wvv);
				if (detailEncoding.SortingAggregate != default(GrapeCity.QuaveRen.PageReportModel.DV.AggregateType))
					writer.WriteElementString("SortingAggregate", detailEncoding.SortingAggregate.ToString());
			}
			// A category encoding writes only its sorting settings, with Sort and SortingAggregate
			// left out at their defaults.
			GrapeCity.QuaveRen.PageReportModel.DV.CategoryEncoding categoryEncoding = encoding as GrapeCity.QuaveRen.PageReportModel.DV.CategoryEncoding;
			if (categoryEncoding != null)
			{
				if (categoryEncoding.Sort != default(GrapeCity.QuaveRen.PageReportModel.DV.SortType))
					writer.WriteElementString("Sort", categoryEncoding.Sort.ToString());
				wwc(writer, (XName) "SortingField", categoryEncoding.SortingField, wvv);
				if ( categoryEncoding.SortingAggregate != default(GrapeCity.QuaveRen.PageReportModel.DV.AggregateType))
					writer.WriteElementString("SortingAggregate", categoryEncoding.SortingAggregate.ToString());
			}
			writer.WriteEndElement();
			bcbg.RegisterVerbose("End WriteEncoding");
		}

		/// <summary>
		/// Writes Symbols unconditionally with its style; Visible appears only when true, and Shape
		/// only when it differs from the enum default.
		/// </summary>
		private void WriteSymbols( System.Xml.XmlWriter writer,  GrapeCity.QuaveRen.PageReportModel.Style style,  bool symbols,  GrapeCity.QuaveRen.PageReportModel.DV.SymbolShape shape)
		{
			writer.WriteStartElement("Symbols");
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  style);
			if ( symbols)
				writer.WriteElementString("Visible", XmlConvert.ToString(symbols));
			if ( shape != default(GrapeCity.QuaveRen.PageReportModel.DV.SymbolShape))
				writer.WriteElementString("Shape", shape.ToString());
			writer.WriteEndElement();
		}

		/// <summary>
		/// A null header or footer writes nothing; otherwise each setting is written only when
		/// non-default.
		/// </summary>
		private void WriteHeaderFooter( System.Xml.XmlWriter writer,  GrapeCity.QuaveRen.PageReportModel.DV.HeaderFooterOption option,  string name)
		{
			if ( option != null)
			{
				writer.WriteStartElement(name);
				this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  option.Style);
				WriteStyleElement(writer,  option.TextStyle,  "Text");
				if ( option.HAlign != default(GrapeCity.QuaveRen.PageReportModel.DV.HAlign))
				{
					System.Xml.XmlWriter xmlWriter = writer;
					string localName = "HAlign";
					GrapeCity.QuaveRen.PageReportModel.DV.HAlign hAlign = option.HAlign;
					xmlWriter.WriteElementString(localName,  hAlign.ToString());
				}
				// VAlign is left out when Middle, while HAlign is left out at its enum default.
				if ( option.VAlign != GrapeCity.QuaveRen.PageReportModel.DV.VAlign.Middle)
				{
					System.Xml.XmlWriter xmlWriter2 = writer;
					string localName2 = "VAlign";
					GrapeCity.QuaveRen.PageReportModel.DV.VAlign vAlign = option.VAlign;
					xmlWriter2.WriteElementString(localName2,  vAlign.ToString());
				}
				wwc(writer, (XName) "Title", option.Title, wvz);
				// Height is written only when it has a value that is not NaN; ReadChartElement
				// assigns Height only when the text parses.
				if ( option.Height.HasValue && !double.IsNaN(option.Height.Value))
				{
                    writer.WriteElementString("Height", XmlConvert.ToString(option.Height.Value));
                }
                writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Writes a named wrapper with a style and a Caption child; the wrapper is written even
		/// when both are empty.
		/// </summary>
		private void WriteTitle( System.Xml.XmlWriter writer,  GrapeCity.QuaveRen.PageReportModel.Style style,  GrapeCity.Enterprise.Data.Expressions.ExpressionInfo value,  string name)
		{
			writer.WriteStartElement(name);
            this.wvb(writer, style);
            wwc(writer, (XName) "Caption", value, wvz);
            writer.WriteEndElement();
		}

		/// <summary>
		/// Skips the wrapper entirely when the style is null, unlike WriteTitle and
		/// WriteVisibleElement.
		/// </summary>
		private void WriteStyleElement( System.Xml.XmlWriter writer,  GrapeCity.QuaveRen.PageReportModel.Style style,  string name)
		{
			if ( style != null)
			{
				writer.WriteStartElement(name);
				this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  style);
				writer.WriteEndElement();
			}
		}

		/// <summary>
		/// Always writes the wrapper and its style, but writes Visible only when it differs from
		/// defaultVisible.
		/// </summary>
		private void WriteVisibleElement( System.Xml.XmlWriter writer,  GrapeCity.QuaveRen.PageReportModel.Style style,  bool visible,  string name,  bool defaultVisible = false)
		{
			writer.WriteStartElement(name);
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  style);
			if ( visible != defaultVisible)
				writer.WriteElementString("Visible", XmlConvert.ToString(visible));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes a tick wrapper with its style, TickMark and Size; TickMark is left out when it is
		/// Outside.
		/// </summary>
		private void WriteTicks( System.Xml.XmlWriter writer,  GrapeCity.QuaveRen.PageReportModel.Style style,  GrapeCity.QuaveRen.PageReportModel.DV.TickMark tickMark,  GrapeCity.Enterprise.Data.Expressions.ExpressionInfo size,  string name)
		{
			writer.WriteStartElement(name);
			this.wvb < GrapeCity.QuaveRen.PageReportModel.Style > (writer,  style);
			if ( tickMark != GrapeCity.QuaveRen.PageReportModel.DV.TickMark.Outside)
				writer.WriteElementString("TickMark", tickMark.ToString());
			wwc(writer, (XName) "Size", size, wvv);
			writer.WriteEndElement();
		}
	}
}
