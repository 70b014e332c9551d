/*
 * Reads a chart element of a report definition from XML into a Chart model and, if the import
 * options ask for it, converts the finished chart into another report item. ReadElement hands each
 * child element to ReadChartProp. ReadChartProp first offers the element to the shared data-region
 * reader, then switches on the element name to private readers for hierarchies, series, areas,
 * palette, titles and legends. Each reader builds its model object through the base ReadNode or
 * ReadCollection, passing a lambda that switches on the child's local name. Nested lambdas get the
 * surrogate typed as SurrogateBase<Chart> and cast it back to RdlChartSurrogate to reach the
 * private helpers, some of which recurse.
 */
using GrapeCity.QuaveRen.Import.Converters;
using GrapeCity.QuaveRen.Import.Models;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Import;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Surrogates;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Linq;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Import.Surrogates
{
    using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;

	/// <summary>
	/// Chart import surrogate; it also exposes an optionally converted item through
	/// IImportSurrogate.
	/// </summary>
	internal sealed class RdlChartSurrogate : DataRegionSurrogate<Chart>, IImportSurrogate
	{
		/// <summary>
		/// Set once in the constructor; only its ConvertToDV flag is consulted, at the end of each
		/// ReadElement.
		/// </summary>
		ChartImportOptions importOptions;

		public RdlChartSurrogate(Manager manager, ChartImportOptions options) : base(manager, "Chart")
		{
			importOptions = options;
		}

		/// <summary>
		/// Assigned only when ConvertToDV is set; otherwise it keeps whatever value it already had,
		/// null for a fresh surrogate.
		/// </summary>
		public ReportItem ConvertedItem { get; set; }

		protected override void ReadElement(ManagedXmlReader reader, Chart chart)
		{
			// ReadChartProp handles every child element; ReadNameFromAttr is passed as the
			// attribute step for the chart element itself.
			ReadNode(reader, chart, ReadChartProp, ReadNameFromAttr);

			if (importOptions.ConvertToDV)
			{
				// The conversion runs after ReadNode returns, so the converter sees the chart with
				// all series, areas and legends already filled in.
				ConvertedItem = RdlChartConverter.ConvertToDV(chart);
			}
		}

		bool ReadChartProp(Chart chart, ManagedXmlReader reader, SurrogateBase<Chart> surr)
		{

			// Data-region properties are checked first, so an element handled there never reaches
			// the chart-specific cases below.
			if (ReadDataRegionProperty(chart, reader, surr))
				return true;

			switch (reader.LocalName)
			{
				case "ChartCategoryHierarchy":
					// A category hierarchy contributes only its ChartMembers child; the lambda
					// returns false for any other element.
					chart.ChartCategoryHierarchy = surr.ReadNode(
						reader, 
						new ChartHeirarchy(),
						(ChartHeirarchy categories, ManagedXmlReader r, SurrogateBase<Chart> s) =>
						{
							if (r.LocalName == "ChartMembers")
							{
								// The cast recovers this surrogate so the private ReadChartMembers
								// can be called, which builds the whole member tree.
								categories.ChartMembers.AddRange(((RdlChartSurrogate)s).ReadChartMembers(r));
								return true;
							}
							return false;
						});
					break;

				case "ChartSeriesHierarchy":
					// Same shape as the category hierarchy, stored separately for the series axis.
					chart.ChartSeriesHierarchy = surr.ReadNode(
						reader, 
						new ChartHeirarchy(),
						(ChartHeirarchy categories, ManagedXmlReader r, SurrogateBase<Chart> s) =>
						{
							if (r.LocalName == "ChartMembers")
							{
								categories.ChartMembers.AddRange(((RdlChartSurrogate)s).ReadChartMembers(r));
								return true;
							}
							return false;
						});
					break;

				case "ChartData":
					// ChartData has no model object of its own, so a throwaway object is the
					// target and the series are added straight to the captured chart's ChartData.
					surr.ReadNode(
						reader,
						new object(),
						(axis, r, s) =>
						{
							if (r.LocalName == "ChartSeriesCollection")
							{
								chart.ChartData.ChartSeriesCollection.AddRange(((RdlChartSurrogate)s).ReadChartSeriesCollection(r));
								return true;
							}
							return false;
						});
					break;

				case "ChartAreas":
					chart.ChartAreas.AddRange(((RdlChartSurrogate)surr).ReadChartAreas(reader));
					break;

				case "Palette":
					// Palette is kept as a plain string, not parsed as an expression.
					chart.Palette = reader.ReadString();
					break;

				case "ChartCustomPaletteColors":
					chart.CustomPaletteColors.AddRange(((RdlChartSurrogate)surr).ReadCustomPaletteColors(reader));
					break;

				case "ChartTitles":
					// Only the first ChartTitle under ChartTitles becomes the chart's Title.
					chart.Title = ((RdlChartSurrogate)surr).ReadFirstChartTitle(reader);
					break;

				case "ChartLegends":
					chart.Legends.AddRange(((RdlChartSurrogate)surr).ReadChartLegends(reader));
					break;

				case "ChartNoDataMessage":
					// The no-data message reuses the title reader, so it takes Position,
					// TextAlign, Caption and Style.
					chart.ChartNoDataMessage = ReadTitle(reader);
					break;

				case "PageBreak":
					chart.PageBreak = (PageBreak)surr.ReadUsingSurrogate<PageBreak>(reader);
					break;

				default:
					return false;

			}

			// True reports the element as consumed; the default case returns false for names this
			// switch does not know.
			return true;
		}

		/// <summary>
		/// Each ChartMember element becomes one member. A nested ChartMembers calls this method
		/// again, so the member tree's depth follows the XML nesting. No attribute reader is
		/// passed.
		/// </summary>
		ICollection<ChartMember> ReadChartMembers(ManagedXmlReader reader)
		{
			return ReadCollection(reader,
					new Collection<ChartMember>(),
					"ChartMember",
					(member, r, surr) =>
					{
						switch (r.LocalName)
						{
							case "Group":
								// The group is read by the surrogate registered for Grouping, and
								// the result is cast to that type.
								member.Grouping = (Grouping)surr.ReadUsingSurrogate<Grouping>(r);
								break;

							case "SortExpressions":
								member.SortExpressions.AddRange(((RdlChartSurrogate)surr).ReadSortExpressions(r));
								break;

							case "Label":
								member.Label = ReadStringExpr(r);
								break;

							case "ChartMembers":
								member.ChartMembers.AddRange(((RdlChartSurrogate)surr).ReadChartMembers(r));
								break;

							default:
								return false;
						}

						return true;
					},
					null,
					false);
		}

		/// <summary>
		/// Builds one SortExpression per SortExpression element, reading Direction as an enum and
		/// Value as an expression.
		/// </summary>
		ICollection<SortExpression> ReadSortExpressions(ManagedXmlReader reader)
		{
			return ReadCollection(reader,
					new Collection<SortExpression>(),
					"SortExpression",
					(sort, r, surr) =>
					{
						switch (r.LocalName)
						{
							case "Direction":
								sort.Direction = r.ReadEnum(sort.Direction, false);
								break;

							case "Value":
								sort.Value = ReadStringExpr(r);
								break;

							default:
								return false;
						}
						return true;
					},
					null,
					false);

		}

		/// <summary>
		/// Legends take their Name from the element's Name attribute through the second lambda; the
		/// child elements fill in the other properties.
		/// </summary>
		ICollection<ChartLegend> ReadChartLegends(ManagedXmlReader reader)
		{
			return ReadCollection(reader,
					new Collection<ChartLegend>(),
					"ChartLegend",
					(legend, r, surr) =>
					{
						switch (r.LocalName)
						{
							case "Hidden":
								legend.Hidden = ReadStringExpr(r);
								break;

							case "Style":
								legend.Style = (Style)surr.ReadUsingSurrogate<Style>(r);
								break;

							case "Position":
								// Legend Position is a plain string, unlike Title.Position, which
								// is an expression.
								legend.Position = r.ReadString();
								break;

							case "ChartLegendTitle":
								legend.Title = ReadTitle(r);
								break;

							case "MaxAutoSize":
								legend.MaxAutoSize = ReadStringExpr(r);
								break;

							default:
								return false;
							}

						return true;
					},
					(legend, r) =>
					{
						legend.Name = r.GetAttribute("Name");
					},
					true);
		}


		/// <summary>
		/// Shared by the no-data message, legend titles, axis titles and the chart title, so a
		/// change here affects all four.
		/// </summary>
		Title ReadTitle(ManagedXmlReader reader)
		{
			return ReadNode<Title>(
				reader, 
				new Title(), 
				(Title title, ManagedXmlReader r, SurrogateBase<Chart> surr) =>
				{
					switch (reader.LocalName)
					{
						case "Position":
							title.Position = ReadStringExpr(r);
							break;
						case "TextAlign":
							title.TextAlign = ReadStringExpr(r);
							break;
						case "Caption":
							title.Caption = ReadStringExpr(r);
							break;
						case "Style":
							title.Style = (Style)surr.ReadUsingSurrogate<Style>(r);
							break;
						default:
							return false;
					}
					return true;
				});
		}

		/// <summary>
		/// Scans forward from the ChartTitles start tag. It returns ReadTitle for the first
		/// ChartTitle, or an empty Title if the container's end tag or the end of the stream comes
		/// first. For ChartTitles holding titles A and B, it returns A right after reading it and
		/// does not consume B or the closing tag.
		/// </summary>
		Title ReadFirstChartTitle(ManagedXmlReader reader)
		{
			// The container's name is captured so its matching end tag can be recognised while
			// skipping other nodes.
			string name = reader.LocalName;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "ChartTitle")
						{
							return ReadTitle(reader);
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == name)
						{
							return new Title();
						}
						break;
				}
			}
			return new Title();
		}

		/// <summary>
		/// One ChartArea per element, with its Style and its category and value axes. No attribute
		/// reader is passed.
		/// </summary>
		ICollection<ChartArea> ReadChartAreas(ManagedXmlReader reader)
		{
			return ReadCollection(reader,
					new Collection<ChartArea>(),
					"ChartArea",
					(area, r, surr) =>
					{
						switch (r.LocalName)
						{
							case "Style":
								area.Style = (Style)surr.ReadUsingSurrogate<Style>(r);
								break;

							case "ChartCategoryAxes":
								// Category and value axes share ReadChartAxesCollection and differ
								// only in which list they are added to.
								area.CategoryAxes.AddRange(((RdlChartSurrogate)surr).ReadChartAxesCollection(r));
								break;

							case "ChartValueAxes":
								area.ValueAxes.AddRange(((RdlChartSurrogate)surr).ReadChartAxesCollection(r));
								break;

							default:
								return false;
						}
						return true;

					},
					null,
					true
				);
		}

		/// <summary>
		/// Walks the container by hand. For each child element it reads inner nodes until the
		/// ChartCustomPaletteColor end tag, parsing each text node as a string expression. For
		/// example, colours Red and =Fields!C.Value yield two expressions in document order.
		/// </summary>
		CustomPaletteColorsCollection ReadCustomPaletteColors(ManagedXmlReader reader)
		{
			var palette = new CustomPaletteColorsCollection();

			var name = reader.LocalName;

			while (reader.Read())
			{
				// Reading stops at the first self-closing node reached, returning the colours
				// collected so far.
				if (reader.IsEmptyElement)
					return palette;

				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						while (reader.Read())
						{
							// The inner loop ends only on the ChartCustomPaletteColor end tag, so
							// text from every node inside one colour element is added.
							if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ChartCustomPaletteColor")
								break;

							if (reader.NodeType == XmlNodeType.Text)
							{
								var expr = ExpressionInfo.Parse(reader.Value, ExpressionResultType.String);
								palette.Add(expr);
							}
						}
						continue;

					case XmlNodeType.EndElement:
						// End tags of other elements are passed over; only the container's own end
						// tag finishes the read.
						if (reader.LocalName != name)
							continue;
						return palette;

					default:
						continue;
				}
			}
			return palette;
		}

		/// <summary>
		/// One ChartAxis per element, with Name taken from its attribute. Gridlines and tick marks
		/// are delegated; most scalar settings are read as expressions.
		/// </summary>
		IEnumerable<ChartAxis> ReadChartAxesCollection(ManagedXmlReader reader)
		{
			return ReadCollection(reader,
				new Collection<ChartAxis>(),
				"ChartAxis",
				(axis, r, surr) =>
				{
					switch (r.LocalName)
					{
						case "ChartMajorGridLines":
							axis.MajorGridLines = ((RdlChartSurrogate)surr).ReadGridLines(r);
							break;

						case "ChartMajorTickMarks":
							axis.MajorTickMarks = ((RdlChartSurrogate)surr).ReadTickMarks(r);
							break;

						case "ChartMinorGridLines":
							axis.MinorGridLines = ((RdlChartSurrogate)surr).ReadGridLines(r);
							break;

						case "ChartMinorTickMarks":
							axis.MinorTickMarks = ((RdlChartSurrogate)surr).ReadTickMarks(r);
							break;

						case "Interval":
							axis.Interval = ReadStringExpr(reader);
							break;

						case "HideLabels":
							axis.HideLabels = ReadStringExpr(reader);
							break;

						case "Angle":
							axis.LabelsAngle = ReadStringExpr(reader);
							break;

						case "Location":
							// Location is a plain string; every other scalar on the axis is an
							// expression.
							axis.Location = r.ReadString();
							break;

						case "Reverse":
							axis.Reverse = ReadStringExpr(reader);
							break;

						case "LogBase":
							axis.LogBase = ReadStringExpr(reader);
							break;

						case "LogScale":
							axis.LogScale = ReadStringExpr(reader);
							break;

						case "CrossAt":
							// CrossAt, Maximum and Minimum parse the raw element text directly as
							// string-typed expressions instead of going through ReadStringExpr.
							axis.CrossAt = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.String);
							break;

						case "Style":
							axis.Style = (Style)surr.ReadUsingSurrogate<Style>(r);
							break;

						case "Maximum":
							axis.Max = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.String);
							break;

						case "Minimum":
							axis.Min = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.String);
							break;

						case "ChartAxisTitle":
							axis.Title = ((RdlChartSurrogate)surr).ReadTitle(r);
							break;

						case "Visible":
							axis.Visible = ReadStringExpr(reader);
							break;

						default:
							return false;
					}
					return true;
				},
				(axis, r) =>
				{
					axis.Name = r.GetAttribute("Name");
				},
				true
			);
		}

		/// <summary>
		/// Reused for both major and minor gridlines; Interval and Enabled are expressions and
		/// Style goes through its surrogate.
		/// </summary>
		GridLines ReadGridLines(ManagedXmlReader reader)
		{
			return ReadNode(
				reader,
				new GridLines(),
				(lines, r, surr) =>
				{
					switch (r.LocalName)
					{
						case "Interval":
							lines.Interval = ReadStringExpr(reader);
							break;

						case "Enabled":
							lines.Enabled = ReadStringExpr(reader);
							break;

						case "Style":
							lines.Style = (Style)surr.ReadUsingSurrogate<Style>(r);
							break;

						default:
							return false;
						}
					return true;
				});
		}

		/// <summary>
		/// Reused for major and minor tick marks; each recognised case returns true directly.
		/// </summary>
		TickMarks ReadTickMarks(ManagedXmlReader reader)
		{
			return ReadNode(
				reader,
				new TickMarks(),
				(tick, r, surr) =>
				{
					switch (r.LocalName)
					{
						case "Length":
							tick.Length = ReadStringExpr(reader);
							return true;
						case "Type":
							tick.Type = ReadStringExpr(reader);
							return true;
						case "Enabled":
							tick.Enabled = ReadStringExpr(reader);
							return true;
						case "Style":
							tick.Style = (Style)surr.ReadUsingSurrogate<Style>(r);
							return true;

						default:
							return false;
					}
				});
		}

		/// <summary>
		/// One ChartSeries per element, named from its Name attribute. Type, Subtype and the two
		/// axis names are plain strings; data points are delegated to ReadChartDataPoints.
		/// </summary>
		ICollection<ChartSeries> ReadChartSeriesCollection(ManagedXmlReader reader)
		{
			return ReadCollection(reader,
					new Collection<ChartSeries>(),
					"ChartSeries",
					(series, r, surr) =>
					{
						switch (r.LocalName)
						{
							case "ChartDataPoints":
								series.DataPoints.AddRange(((RdlChartSurrogate)surr).ReadChartDataPoints(r));
								break;

							case "Type":
								series.Type = r.ReadString();
								break;

							case "Subtype":
								series.Subtype = r.ReadString();
								break;

							case "ValueAxisName":
								series.ValueAxisName = r.ReadString();
								break;

							case "CategoryAxisName":
								series.CategoryAxisName = r.ReadString();
								break;

							case "Hidden":
								series.Visible = ReadStringExpr(r);
								break;

							case "ChartItemInLegend":
								// A nested ReadNode fills ChartItemInLegend, reading LegendText
								// and Hidden as expressions.
								series.ChartItemInLegend = surr.ReadNode<ChartItemInLegend>(r, new ChartItemInLegend(), (item, r3, surr4) =>
								{
									switch (r.LocalName)
									{
										case "LegendText":
											{
												item.LegendText = ReadStringExpr(r3);
												break;
											}
										case "Hidden":
											{
												item.Hidden = ReadStringExpr(r3);
												break;
											}
									}

									return true;
								});

								break;

							default:
								return false;
						}
						return true;
					},
					(series, r) =>
					{
						series.Name = r.GetAttribute("Name");
					},
					true);
		}

		/// <summary>
		/// Same forward scan as ReadFirstChartTitle, but it looks for an Action element under
		/// ActionInfo and reads it with the Action surrogate. It returns a new empty Action when
		/// none is found before the container ends.
		/// </summary>
		Action ReadFirstAction(ManagedXmlReader reader, SurrogateBase<Chart> surr)
		{
			string name = reader.LocalName;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "Action")
						{
							return surr.ReadUsingSurrogate<Action>(reader);
						}
						break;
					case XmlNodeType.EndElement:
						if (reader.LocalName == name)
						{
							return new Action();
						}
						break;
				}
			}
			return new Action();
		}

		/// <summary>
		/// This overload takes a lambda that reads a whole item itself: each ChartDataPoint is
		/// built by surr2.ReadNode and returned as the collection entry. No attribute reader is
		/// passed.
		/// </summary>
		ICollection<DataPoint> ReadChartDataPoints(ManagedXmlReader reader)
		{
			return ReadCollection(reader,
					new Collection<DataPoint>(),
					"ChartDataPoint",
					(reader2, surr2) =>
					{
						return surr2.ReadNode(reader2,
							new DataPoint(),
							(dataPoint, r, surr) =>
							{
								switch (r.LocalName)
								{
									case "ActionInfo":
										// Only the first Action inside ActionInfo is kept on the
										// data point.
										dataPoint.Action = ReadFirstAction(r, surr);
										break;

									case "DataElementName":
										dataPoint.DataElementName = r.ReadString();
										break;

									case "DataElementOutput":
										dataPoint.DataElementOutput = r.ReadEnum(dataPoint.DataElementOutput, false);
										break;

									case "ChartDataPointValues":
										// The data point's values, Y, X, High, Low, Start, End,
										// Mean, Median and Size, are each read as an expression
										// into one DataPointValue.
										dataPoint.ChartDataPointValues = surr.ReadNode(
											reader,
											new DataPointValue(),
											(value, r2, surr3) =>
											{
												switch (r.LocalName)
												{
													case "Y":
														value.Y = ReadStringExpr(r);
														break;

													case "X":
														value.X = ReadStringExpr(r);
														break;

													case "High":
														value.High = ReadStringExpr(r);
														break;

													case "Low":
														value.Low = ReadStringExpr(r);
														break;

													case "Start":
														value.Start = ReadStringExpr(r);
														break;

													case "End":
														value.End = ReadStringExpr(r);
														break;

													case "Mean":
														value.Mean = ReadStringExpr(r);
														break;

													case "Median":
														value.Median = ReadStringExpr(r);
														break;

													case "Size":
														value.Size = ReadStringExpr(r);
														break;

													default:
														value = null;
														break;
												}

												return true;
											});

										break;

									case "ChartDataLabel":
										// Label and marker are delegated to their own readers
										// through the cast surrogate.
										dataPoint.ChartDataLabel = ((RdlChartSurrogate)surr).ReadDataLabel(r);
										break;

									case "ChartMarker":
										dataPoint.Marker = ((RdlChartSurrogate)surr).ReadMarker(r);
										break;

									case "Style":
										dataPoint.Style = (Style)surr.ReadUsingSurrogate<Style>(r);
										break;

									case "ToolTip":
										dataPoint.ToolTip = ReadStringExpr(r);
										break;

									case "ChartItemInLegend":
										dataPoint.ChartItemInLegend = surr.ReadNode<ChartItemInLegend>(reader, new ChartItemInLegend(), (item, r3, surr4) =>
										{
											switch (r.LocalName)
											{
												case "LegendText":
													{
														item.LegendText = ReadStringExpr(r3);
														break;
													}
												case "Hidden":
													{
														item.Hidden = ReadStringExpr(r3);
														break;
													}
											}

											return true;
										});

										break;

									default:
										return false;
								}
								return true;
							});
					},
					false
				);
		}

		/// <summary>
		/// Reads a data label; note that the Label element is stored in the Value property, while
		/// Position, Rotation, Tooltip and Visible keep their names.
		/// </summary>
		DataLabel ReadDataLabel(ManagedXmlReader reader)
		{
			return ReadNode(
				reader,
				new DataLabel(),
				(dataLabel, r, surr) =>
				{
					switch (r.LocalName)
					{
						case "Position":
							dataLabel.Position = ReadStringExpr(r);
							break;

						case "Rotation":
							dataLabel.Rotation = ReadStringExpr(r);
							break;

						case "Style":
							dataLabel.Style = (Style)surr.ReadUsingSurrogate<Style>(r);
							break;

						case "Label":
							dataLabel.Value = ReadStringExpr(r);
							break;

						case "Tooltip":
							dataLabel.Tooltip = ReadStringExpr(r);
							break;

						case "Visible":
							dataLabel.Visible = ReadStringExpr(r);
							break;

						default:
							return false;

					}
					return true;
				});
		}

		/// <summary>
		/// Reads a data-point marker: Size and Type as expressions, Style through the Style
		/// surrogate.
		/// </summary>
		Marker ReadMarker(ManagedXmlReader reader)
		{
			return ReadNode(
			reader,
			new Marker(),
			(marker, r, surr) =>
			{
				switch (r.LocalName)
				{

					case "Size":
						marker.Size = ReadStringExpr(reader);
						break;

					case "Style":
						marker.Style = (Style)surr.ReadUsingSurrogate<Style>(r);
						break;

					case "Type":
						marker.Type = ReadStringExpr(r);
						break;

					default:
						return false;
				}
				return true;
			});
		}

	}
}
