/*
 * Turns a chart-group JSON object into the typed OOModels chart elements, by two routes.
 * ReadChartByType streams one object with a Newtonsoft JsonTextReader and stores each known
 * property as a name/value pair in a PropertyBag2, in the order the properties appear. Only after
 * the whole object is read does it pick a builder from the chartType number. The Build* methods
 * then walk that bag and copy each entry into the matching member. ReadBarChart, ReadAreaChart and
 * ReadPieChart instead fill their element directly while reading. All methods share the one
 * reader, and the single-value helpers expect it on a property name and step it onto that name's
 * value.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class ChartJsonReader
	{
		#region DeserializeRadarChart_Space
		/// <summary>
		/// DeserializeRadarChartStyle
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.SeriesTypeHolder ReadRadarStyle(Newtonsoft.Json.JsonTextReader reader)
		{
			// Called with the reader on the property name. The single Read moves it onto the value
			// token, so no other part of the stream is consumed.
			GrapeCity.Documents.Excel.Drawing.OOModels.SeriesTypeHolder x = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesTypeHolder();
			reader.Read();
			// Convert.ToInt32 accepts an Integer token (a boxed long) or a numeric string, and a
			// JSON null gives 0. The number is then cast straight to RadarStyle.
			x.Kind = (GrapeCity.Documents.Excel.Drawing.OOModels.RadarStyle)Convert.ToInt32(reader.Value);
			return x;
		}

		/// <summary>
		/// DeserializeRadarChartSpace
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.LineSeriesElement BuildRadarChart(PropertyBag2 bag)
		{
			// Builds the radar group from a bag filled by ReadChartByType. Entries are applied in
			// bag order by plain assignment, so a repeated key keeps its last value. An entry
			// whose value is not of the expected type is stored as null through the as cast.
			GrapeCity.Documents.Excel.Drawing.OOModels.LineSeriesElement x = new GrapeCity.Documents.Excel.Drawing.OOModels.LineSeriesElement();
			foreach (var t in bag.Properties)
			{
				switch (t.Item1)
				{
					case "radarStyle":
						x.Items = t.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.SeriesTypeHolder;
						break;
					case "varyColors":
						x.Text = t.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag;
						break;
					case "ser":
						List<GrapeCity.Documents.Excel.Drawing.OOModels.PlaceholderNode> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.PlaceholderNode>();
						// The ser entry must hold a List<PropertyBag2>, which is how
						// ReadChartByType stores it. Each bag becomes a series through
						// ReadAreaSeriesFromPairs, and the series keep their array order.
						foreach (PropertyBag2 item in t.Item2 as List<PropertyBag2>)
						{
							GrapeCity.Documents.Excel.Drawing.OOModels.PlaceholderNode ser = ChartJsonReader.ReadAreaSeriesFromPairs(item);
							// Any marker on the series (its Layout, the c:marker slot) is dropped, so
							// radar series built here never keep a marker.
							if (ser.Layout != null)
							{
								ser.Layout = null;
							}
							list.Add(ser);
						}
						x.Items4 = list;
						break;
					case "dLbls":
						x.Insets4 = t.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup;
						break;
					// The cast reaches the Items declared on ChartGroupBase, which takes the axis
					// ids. Plain x.Items on this type is the member that holds the radarStyle
					// holder.
					case "axId":
						((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)x).Items = t.Item2 as List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>;
						break;
					case "extLst":
						x.Insets = t.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList;
						break;
				}
			}
			return x;
		}
		#endregion DeserializeRadarChart_Space

		#region DeserializeBarChart
		/// <summary>
		/// DeserializeBarChartGrouping
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.BarGrouping ReadDefaultGrouping(Newtonsoft.Json.JsonTextReader reader)
		{
			// Returns percentStacked whatever the object contains. The loop only consumes tokens,
			// so the reader ends on the close of the current object.
			GrapeCity.Documents.Excel.Drawing.OOModels.BarGrouping res = BarGrouping.percentStacked;
			int num = reader.Depth;
			while (reader.Read())
			{
				// num is the depth at entry, and the first EndObject at that depth or shallower
				// ends the loop, so nested objects are stepped over. For example, entered on a
				// StartObject at depth 2, an inner object closing at depth 3 is skipped, and the
				// outer object closing at depth 2 stops the read.
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && num >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value != null)
				{
					// The property name is read and then discarded, and no property changes the
					// returned value.
					_ = reader.Value;
				}
			}
			return res;
		}

		/// <summary>
		/// DeserializeBarChartGroup
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.DirectionValue ReadGrouping(Newtonsoft.Json.JsonTextReader reader)
		{
			// Same pattern as ReadRadarStyle: one Read onto the value, then an int conversion cast
			// to BarGrouping. A JSON null gives BarGrouping value 0.
			GrapeCity.Documents.Excel.Drawing.OOModels.DirectionValue x = new GrapeCity.Documents.Excel.Drawing.OOModels.DirectionValue();
			reader.Read();
			x.Direction = (GrapeCity.Documents.Excel.Drawing.OOModels.BarGrouping)Convert.ToInt32(reader.Value);
			return x;
		}

		/// <summary>
		/// DeserializeBarChartDir
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.BarDirection ReadDefaultBarDirection(Newtonsoft.Json.JsonTextReader reader)
		{
			// Skips the current object with the same depth test as ReadDefaultGrouping and always
			// returns BarDirection.bar, since res is never reassigned.
			GrapeCity.Documents.Excel.Drawing.OOModels.BarDirection res = BarDirection.bar;
			int num = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && num >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value != null)
				{
					_ = reader.Value;
				}
			}
			return res;
		}

		/// <summary>
		/// DeserializeBarChartDir
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.SizingValue ReadBarDirection(Newtonsoft.Json.JsonTextReader reader)
		{
			// Used for barDir by both ReadBarChart and ReadChartByType. The direction is kept in
			// the Sizing member of a SizingValue.
			GrapeCity.Documents.Excel.Drawing.OOModels.SizingValue x = new GrapeCity.Documents.Excel.Drawing.OOModels.SizingValue();
			reader.Read();
			x.Sizing = (GrapeCity.Documents.Excel.Drawing.OOModels.BarDirection)Convert.ToInt32(reader.Value);
			return x;
		}

		/// <summary>
		/// DeserializeBarChartShape
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.Bar3DShape ReadDefaultConeType(Newtonsoft.Json.JsonTextReader reader)
		{
			// Skips the current object like the other default readers and returns Bar3DShape.cone
			// whatever the object holds.
			GrapeCity.Documents.Excel.Drawing.OOModels.Bar3DShape res = Bar3DShape.cone;
			int num = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && num >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value != null)
				{
					_ = reader.Value;
				}
			}
			return res;
		}

		/// <summary>
		/// DeserializeBarChart_Space
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartAreaElement ReadBarChart(Newtonsoft.Json.JsonTextReader reader)
		{
			// Fills a ChartAreaElement straight from the stream, without the bag step of
			// ReadChartByType. Each property is stored as soon as its name is met, and a repeated
			// name overwrites the earlier value.
			GrapeCity.Documents.Excel.Drawing.OOModels.ChartAreaElement x = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartAreaElement();
			int num = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && num >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value != null)
				{
					// A name outside these cases matches nothing, and the loop reads on into that
					// property's value tokens.
					switch (reader.Value as string)
					{
						case "barDir":
							x.Sizing = ChartJsonReader.ReadBarDirection(reader);
							break;
						case "grouping":
							x.Direction = ChartJsonReader.ReadGrouping(reader);
							break;
						case "varyColors":
							x.Text = ChartJsonReader.ReadFlagValue(reader);
							break;
						case "ser":
							{
								List<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBody> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBody>();
								// This Read moves from the property name onto the StartArray, so
								// depth then records the array's own level.
								reader.Read();
								// The loop ends at the EndArray at that level, or when the stream
								// runs out. An EndArray deeper down closes an array inside an
								// element and does not stop it.
								for (int depth = reader.Depth; reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || depth < reader.Depth); )
								{
									// Each StartObject met starts a series, which ReadBarSeries
									// reads. Other token types between elements are passed over.
									if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										list.Add(ChartJsonReader.ReadBarSeries(reader));
									}
								}
								// An empty ser array still replaces the member with an empty list.
								x.Items5 = list;
								break;
							}
						case "dLbls":
							x.Insets5 = ChartJsonReader.ReadDataLabels(reader);
							break;
						case "gapWidth":
							x.Caption = ChartJsonReader.ReadUInt16Value(reader);
							break;
						case "axId":
							{
								List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue> list2 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>();
								reader.Read();
								for (int depth2 = reader.Depth; reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || depth2 < reader.Depth); )
								{
									// Only Integer tokens become axis ids, and strings, nulls and
									// floats are skipped. For example, [1, "2", 3] yields two ids,
									// 1 and 3.
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
									{
										list2.Add(ChartJsonReader.ReadIntValue(reader, false));
									}
								}
								x.Items = list2;
								break;
							}
						case "extLst":
							x.Insets = ChartJsonReader.ReadExtensionList2(reader);
							break;
					}
				}
			}
			return x;
		}

		/// <summary>
		/// DeserializeBarChartSpace
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaElement BuildBarChart2(PropertyBag2 bag)
		{
			// Used for chartType 6. Besides the shared bar keys it reads overlap and serLines, and
			// it has no case for gapDepth or shape. Unmatched bag entries are left out of the
			// result.
			GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaElement x = new GrapeCity.Documents.Excel.Drawing.OOModels.PlotAreaElement();
			foreach (Tuple<string, object> item in bag.Properties)
			{
				switch (item.Item1)
				{
					case "overlap":
						x.Items = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.SByteZeroValue);
						break;
					case "serLines":
						x.Insets = (item.Item2 as List<GrapeCity.Documents.Excel.Drawing.OOModels.EntryList>);
						break;
					case "barDir":
						x.Sizing = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.SizingValue);
						break;
					case "grouping":
						{
							GrapeCity.Documents.Excel.Drawing.OOModels.DirectionValue direction = new GrapeCity.Documents.Excel.Drawing.OOModels.DirectionValue();
							// The bag holds grouping as the int? that ReadAsInt32 returned rather
							// than as a model object, so it is wrapped here. A JSON null arrives
							// as a null object, Convert.ToInt32 turns it into 0, and the result is
							// BarGrouping value 0.
							direction.Direction = (GrapeCity.Documents.Excel.Drawing.OOModels.BarGrouping)Convert.ToInt32(item.Item2);
							x.Direction = direction;
							break;
						}
					case "varyColors":
						x.Text = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag);
						break;
					case "ser":
						{
							List<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBody> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBody>();
							// Bar series come from ReadBarSeriesFromPairs, one per bag and in
							// array order. Unlike the radar builder and BuildAreaChart2, no member
							// of the series is cleared afterwards.
							foreach (PropertyBag2 item2 in item.Item2 as List<PropertyBag2>)
							{
								list.Add(ChartJsonReader.ReadBarSeriesFromPairs(item2));
							}
							x.Items5 = list;
							break;
						}
					case "dLbls":
						x.Insets5 = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup);
						break;
					case "gapWidth":
						x.Caption = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ShadowBlurValue);
						break;
					case "axId":
						((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)x).Items = (item.Item2 as List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>);
						break;
					// The same applies to Insets: x.Insets here holds the serLines list, so the
					// extension list goes through the base class.
					case "extLst":
						((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)x).Insets = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
						break;
				}
			}
			return x;
		}

		/// <summary>
		/// DeserializeBar3DChartSpace
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ValueAxisElement Build3DBarChart(PropertyBag2 bag)
		{
			// Used for chartType 7. It reads gapDepth and shape on top of the shared bar keys, and
			// leaves any overlap or serLines entry out.
			GrapeCity.Documents.Excel.Drawing.OOModels.ValueAxisElement x = new GrapeCity.Documents.Excel.Drawing.OOModels.ValueAxisElement();
			foreach (Tuple<string, object> item in bag.Properties)
			{
				switch (item.Item1)
				{
					case "gapDepth":
						x.Items = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ShadowBlurValue);
						break;
					case "shape":
						// The shape entry is whatever ReadFanValue produced in ReadChartByType,
						// and this as cast expects it to be a BoxShapeOption.
						x.Insets = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.BoxShapeOption);
						break;
					case "barDir":
						x.Sizing = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.SizingValue);
						break;
					case "grouping":
						{
							GrapeCity.Documents.Excel.Drawing.OOModels.DirectionValue direction = new GrapeCity.Documents.Excel.Drawing.OOModels.DirectionValue();
							direction.Direction = (GrapeCity.Documents.Excel.Drawing.OOModels.BarGrouping)Convert.ToInt32(item.Item2);
							x.Direction = direction;
							break;
						}
					case "varyColors":
						x.Text = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag);
						break;
					case "ser":
						{
							List<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBody> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.ShapeBody>();
							foreach (PropertyBag2 item2 in item.Item2 as List<PropertyBag2>)
							{
								list.Add(ChartJsonReader.ReadBarSeriesFromPairs(item2));
							}
							x.Items5 = list;
							break;
						}
					case "dLbls":
						x.Insets5 = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup);
						break;
					case "gapWidth":
						x.Caption = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ShadowBlurValue);
						break;
					// On this type x.Items and x.Insets take gapDepth and shape, so the axis ids
					// and the extension list go through the base-class casts.
					case "axId":
						((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)x).Items = (item.Item2 as List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>);
						break;
					case "extLst":
						((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)x).Insets = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
						break;
				}
			}
			return x;
		}
		#endregion DeserializeBarChart

		#region DeserializeChartSpace
		/// <summary>
		/// DeserializeChartSpace
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase ReadChartByType(Newtonsoft.Json.JsonTextReader reader)
		{
			// Collects first and builds afterwards because chartType may come after the other
			// properties, and the target type is unknown until the whole object has been read.
			PropertyBag2 x = new PropertyBag2();
			// Stays null when no chartType property appears, and in that case the method returns
			// null.
			int? num = null;
			int depth = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName || reader.Value == null)
				{
					continue;
				}
				switch (reader.Value as string)
				{
					case "chartType":
						// ReadAsInt32 reads the next token as an int?, so a JSON null leaves num
						// null. A repeated chartType keeps the last value.
						num = reader.ReadAsInt32();
						break;
					case "dLbls":
						x.Properties.Add(new Tuple<string, object>("dLbls", ChartJsonReader.ReadDataLabels(reader)));
						break;
					case "dropLines":
						// dropLines and hiLowLines share the ReadDropLines reader but stay under
						// their own keys, so a builder can tell them apart.
						x.Properties.Add(new Tuple<string, object>("dropLines", ChartJsonReader.ReadDropLines(reader)));
						break;
					case "hiLowLines":
						x.Properties.Add(new Tuple<string, object>("hiLowLines", ChartJsonReader.ReadDropLines(reader)));
						break;
					case "upDownBars":
						x.Properties.Add(new Tuple<string, object>("upDownBars", ChartJsonReader.ReadUpDownBars(reader)));
						break;
					case "scatterStyle":
						x.Properties.Add(new Tuple<string, object>("scatterStyle", ChartJsonReader.ReadScatterStyleValue(reader)));
						break;
					case "varyColors":
						x.Properties.Add(new Tuple<string, object>("varyColors", ChartJsonReader.ReadFlagValue(reader)));
						break;
					case "radarStyle":
						x.Properties.Add(new Tuple<string, object>("radarStyle", ChartJsonReader.ReadRadarStyle(reader)));
						break;
					case "marker":
						x.Properties.Add(new Tuple<string, object>("marker", ChartJsonReader.ReadFlagValue(reader)));
						break;
					case "smooth":
						x.Properties.Add(new Tuple<string, object>("smooth", ChartJsonReader.ReadFlagValue(reader)));
						break;
					case "gapDepth":
						x.Properties.Add(new Tuple<string, object>("gapDepth", ChartJsonReader.ReadUInt16Value(reader)));
						break;
					case "barDir":
						x.Properties.Add(new Tuple<string, object>("barDir", ChartJsonReader.ReadBarDirection(reader)));
						break;
					case "gapWidth":
						x.Properties.Add(new Tuple<string, object>("gapWidth", ChartJsonReader.ReadUInt16Value(reader)));
						break;
					case "overlap":
						x.Properties.Add(new Tuple<string, object>("overlap", ChartJsonReader.ReadSByteValue(reader)));
						break;
					case "serLines":
						{
							// serLines is an array, and each object in it is read by
							// ReadDropLines. The whole list is stored as a single bag entry.
							List<GrapeCity.Documents.Excel.Drawing.OOModels.EntryList> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.EntryList>();
							reader.Read();
							for (int depth2 = reader.Depth; reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || depth2 < reader.Depth); )
							{
								if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
								{
									list.Add(ChartJsonReader.ReadDropLines(reader));
								}
							}
							x.Properties.Add(new Tuple<string, object>("serLines", list));
							break;
						}
					case "shape":
						x.Properties.Add(new Tuple<string, object>("shape", ChartJsonReader.ReadFanValue(reader)));
						break;
					case "grouping":
						// grouping is stored raw as a boxed int? rather than as a model object.
						// Each builder converts it to its own enum, BarGrouping for bars and
						// GroupingType for areas.
						x.Properties.Add(new Tuple<string, object>("grouping", reader.ReadAsInt32()));
						break;
					case "ser":
						{
							// Series are kept as bags, not finished series, because the series
							// type depends on which builder is chosen later. The shown builders
							// turn them into series with ReadAreaSeriesFromPairs,
							// ReadBarSeriesFromPairs, ReadPictureSeriesFromPairs or
							// BuildPieSeries.
							List<PropertyBag2> list2 = new List<PropertyBag2>();
							reader.Read();
							for (int depth3 = reader.Depth; reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || depth3 < reader.Depth); )
							{
								if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
								{
									list2.Add(ChartJsonReader.ReadSeries(reader));
								}
							}
							x.Properties.Add(new Tuple<string, object>("ser", list2));
							break;
						}
					case "bubble3D":
						x.Properties.Add(new Tuple<string, object>("bubble3D", ChartJsonReader.ReadFlagValue(reader)));
						break;
					case "bubbleScale":
						x.Properties.Add(new Tuple<string, object>("bubbleScale", ChartJsonReader.ReadUInt32Value(reader)));
						break;
					case "showNegBubbles":
						x.Properties.Add(new Tuple<string, object>("showNegBubbles", ChartJsonReader.ReadFlagValue(reader)));
						break;
					case "sizeRepresents":
						x.Properties.Add(new Tuple<string, object>("sizeRepresents", ChartJsonReader.ReadPlotAreaTypeElement(reader)));
						break;
					case "holeSize":
						x.Properties.Add(new Tuple<string, object>("holeSize", ChartJsonReader.ReadByteValue(reader)));
						break;
					case "firstSliceAng":
						x.Properties.Add(new Tuple<string, object>("firstSliceAng", ChartJsonReader.ReadUInt16Item(reader)));
						break;
					case "ofPieType":
						x.Properties.Add(new Tuple<string, object>("ofPieType", ChartJsonReader.ReadOfPieTypeElement(reader)));
						break;
					case "splitType":
						x.Properties.Add(new Tuple<string, object>("splitType", ChartJsonReader.ReadValueBasisElement(reader)));
						break;
					case "splitPos":
						x.Properties.Add(new Tuple<string, object>("splitPos", ChartJsonReader.ReadDoubleValue(reader)));
						break;
					case "custSplit":
						x.Properties.Add(new Tuple<string, object>("custSplit", ChartJsonReader.ReadPieSecondaryPoints(reader)));
						break;
					case "secondPieSize":
						x.Properties.Add(new Tuple<string, object>("secondPieSize", ChartJsonReader.ReadUInt16Index(reader)));
						break;
					case "wireframe":
						x.Properties.Add(new Tuple<string, object>("wireframe", ChartJsonReader.ReadFlagValue(reader)));
						break;
					case "bandFmts":
						x.Properties.Add(new Tuple<string, object>("bandFmts", ChartJsonReader.ReadBandFormats(reader)));
						break;
					case "axId":
						{
							List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue> list3 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>();
							reader.Read();
							// Same integer-only filter as ReadBarChart. The ids are collected into
							// one list entry under axId.
							for (int depth4 = reader.Depth; reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || depth4 < reader.Depth); )
							{
								if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
								{
									list3.Add(ChartJsonReader.ReadIntValue(reader, false));
								}
							}
							x.Properties.Add(new Tuple<string, object>("axId", list3));
							break;
						}
					case "extLst":
						x.Properties.Add(new Tuple<string, object>("extLst", ChartJsonReader.ReadExtensionList2(reader)));
						break;
				}
			}
			// Maps chartType 0 to 15 onto a builder, and any other number falls through to null.
			// Every builder is handed the same bag, holding every key that was read whatever the
			// chart type.
			if (num.HasValue)
			{
				switch (num.Value)
				{
					case 0:
						return ChartJsonReader.BuildAreaChart(x);
					case 1:
						return ChartJsonReader.BuildScatterChart(x);
					case 2:
						return ChartJsonReader.BuildRadarChart(x);
					case 3:
						return ChartJsonReader.ReadBubbleChart(x);
					case 4:
						return ChartJsonReader.BuildAreaChart2(x);
					case 5:
						return ChartJsonReader.Build3DAreaChart(x);
					case 6:
						return ChartJsonReader.BuildBarChart2(x);
					case 7:
						return ChartJsonReader.Build3DBarChart(x);
					case 8:
						return ChartJsonReader.BuildLineChart(x);
					case 9:
						return ChartJsonReader.BuildBarChart(x);
					case 10:
						return ChartJsonReader.BuildPieChart(x);
					case 11:
						return ChartJsonReader.BuildDoughnutChart(x);
					case 12:
						return ChartJsonReader.ReadDoughnutChart(x);
					case 13:
						return ChartJsonReader.ReadOfPieChart(x);
					case 14:
						return ChartJsonReader.BuildSurfaceChart(x);
					case 15:
						return ChartJsonReader.BuildSurface3DChart(x);
				}
			}
			return null;
		}

		/// <summary>
		/// Streaming counterpart of BuildAreaChart2. It fills a ShapeGroupElement while reading,
		/// with grouping read by ReadGroupingValue and each series object by ReadPictureSeries.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupElement ReadAreaChart(Newtonsoft.Json.JsonTextReader reader)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupElement x = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupElement();
			int num = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && num >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value != null)
				{
					switch (reader.Value as string)
					{
						case "grouping":
							x.Mode = ChartJsonReader.ReadGroupingValue(reader);
							break;
						case "varyColors":
							x.Text = ChartJsonReader.ReadFlagValue(reader);
							break;
						case "ser":
							{
								List<GrapeCity.Documents.Excel.Drawing.OOModels.LineNode> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.LineNode>();
								reader.Read();
								for (int depth = reader.Depth; reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || depth < reader.Depth); )
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										list.Add(ChartJsonReader.ReadPictureSeries(reader));
									}
								}
								x.Items6 = list;
								break;
							}
						case "dLbls":
							x.Insets6 = ChartJsonReader.ReadDataLabels(reader);
							break;
						case "dropLines":
							// dropLines goes into Options. Unlike ReadChartByType, this reader has
							// no case for hiLowLines.
							x.Options = ChartJsonReader.ReadDropLines(reader);
							break;
						case "axId":
							{
								List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue> list2 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>();
								reader.Read();
								for (int depth2 = reader.Depth; reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || depth2 < reader.Depth); )
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
									{
										list2.Add(ChartJsonReader.ReadIntValue(reader, false));
									}
								}
								x.Items = list2;
								break;
							}
						case "extLst":
							x.Insets = ChartJsonReader.ReadExtensionList2(reader);
							break;
					}
				}
			}
			return x;
		}

		/// <summary>
		/// Used for chartType 4. It reads the same keys as ReadAreaChart, but from the bag instead
		/// of the stream.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupWide BuildAreaChart2(PropertyBag2 bag)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupWide x = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupWide();
			foreach (Tuple<string, object> item in bag.Properties)
			{
				switch (item.Item1)
				{
					case "grouping":
						{
							GrapeCity.Documents.Excel.Drawing.OOModels.ModeHolder modeHolder = new GrapeCity.Documents.Excel.Drawing.OOModels.ModeHolder();
							// Converted the same way as in the bar builders, but to GroupingType.
							// A null value becomes 0.
							modeHolder.Mode = (GrapeCity.Documents.Excel.Drawing.OOModels.GroupingType)Convert.ToInt32(item.Item2);
							x.Mode = modeHolder;
							break;
						}
					case "varyColors":
						x.Text = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag);
						break;
					case "ser":
						{
							List<GrapeCity.Documents.Excel.Drawing.OOModels.LineNode> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.LineNode>();
							foreach (PropertyBag2 item2 in item.Item2 as List<PropertyBag2>)
							{
								GrapeCity.Documents.Excel.Drawing.OOModels.LineNode series = ChartJsonReader.ReadPictureSeriesFromPairs(item2);
								// Each series has its Layout set to null, so series from this
								// builder never carry it, whereas Build3DAreaChart keeps it.
								if (series.Layout != null)
								{
									series.Layout = null;
								}
								list.Add(series);
							}
							x.Items6 = list;
							break;
						}
					case "dLbls":
						x.Insets6 = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup);
						break;
					case "dropLines":
						x.Options = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.EntryList);
						break;
					case "axId":
						// Assigned without a cast here, because on this type x.Items is the
						// axis-id list; Build3DAreaChart needs the cast instead.
						x.Items = (item.Item2 as List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>);
						break;
					case "extLst":
						x.Insets = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
						break;
				}
			}
			return x;
		}

		/// <summary>
		/// Used for chartType 5. It adds gapDepth, and unlike BuildAreaChart2 it keeps each series
		/// as ReadPictureSeriesFromPairs returned it.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupCaption Build3DAreaChart(PropertyBag2 bag)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupCaption x = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeGroupCaption();
			foreach (Tuple<string, object> item in bag.Properties)
			{
				switch (item.Item1)
				{
					case "gapDepth":
						x.Items = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ShadowBlurValue);
						break;
					case "grouping":
						{
							GrapeCity.Documents.Excel.Drawing.OOModels.ModeHolder modeHolder = new GrapeCity.Documents.Excel.Drawing.OOModels.ModeHolder();
							modeHolder.Mode = (GrapeCity.Documents.Excel.Drawing.OOModels.GroupingType)Convert.ToInt32(item.Item2);
							x.Mode = modeHolder;
							break;
						}
					case "varyColors":
						x.Text = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag);
						break;
					case "ser":
						{
							List<GrapeCity.Documents.Excel.Drawing.OOModels.LineNode> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.LineNode>();
							foreach (PropertyBag2 item2 in item.Item2 as List<PropertyBag2>)
							{
								list.Add(ChartJsonReader.ReadPictureSeriesFromPairs(item2));
							}
							x.Items6 = list;
							break;
						}
					case "dLbls":
						x.Insets6 = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup);
						break;
					case "dropLines":
						x.Options = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.EntryList);
						break;
					case "axId":
						((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)x).Items = (item.Item2 as List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>);
						break;
					case "extLst":
						x.Insets = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
						break;
				}
			}
			return x;
		}
		#endregion DeserializeChartSpace

		#region DeserializePieChart
		/// <summary>
		/// DeserializePieChart_Space
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeriesElement ReadPieChart(Newtonsoft.Json.JsonTextReader reader)
		{
			// Streaming pie reader. The pie element keeps varyColors in Items and firstSliceAng in
			// Legend, and it fills them as the names are met.
			GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeriesElement x = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeriesElement();
			int num = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && num >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value != null)
				{
					switch (reader.Value as string)
					{
						case "varyColors":
							x.Items = ChartJsonReader.ReadFlagValue(reader);
							break;
						case "ser":
							{
								List<GrapeCity.Documents.Excel.Drawing.OOModels.EffectNode> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.EffectNode>();
								reader.Read();
								for (int depth = reader.Depth; reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || depth < reader.Depth); )
								{
									if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
									{
										list.Add(ChartJsonReader.ReadPieSeries(reader));
									}
								}
								x.Items7 = list;
								break;
							}
						case "dLbls":
							x.Insets7 = ChartJsonReader.ReadDataLabels(reader);
							break;
						case "firstSliceAng":
							x.Legend = ChartJsonReader.ReadUInt16Item(reader);
							break;
						case "axId":
							{
								List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue> list2 = new List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>();
								reader.Read();
								for (int depth2 = reader.Depth; reader.Read() && (reader.TokenType != Newtonsoft.Json.JsonToken.EndArray || depth2 < reader.Depth); )
								{
									// Same integer-only filter as the other axId arrays. The list
									// is then assigned through ChartGroupBase because x.Items
									// holds varyColors.
									if (reader.TokenType == Newtonsoft.Json.JsonToken.Integer)
									{
										list2.Add(ChartJsonReader.ReadIntValue(reader, false));
									}
								}
								((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)x).Items = list2;
								break;
							}
						case "extLst":
							x.Insets = ChartJsonReader.ReadExtensionList2(reader);
							break;
					}
				}
			}
			return x;
		}

		/// <summary>
		/// DeserializePieChartSpace
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.SeriesLineElement BuildPieChart(PropertyBag2 bag)
		{
			// Used for chartType 10. Each series bag goes through BuildPieSeries, and
			// firstSliceAng is expected as the UShortNoneValue that ReadUInt16Item produced.
			GrapeCity.Documents.Excel.Drawing.OOModels.SeriesLineElement x = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesLineElement();
			foreach (Tuple<string, object> item in bag.Properties)
			{
				switch (item.Item1)
				{
					case "varyColors":
						x.Items = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag);
						break;
					case "ser":
						{
							List<GrapeCity.Documents.Excel.Drawing.OOModels.EffectNode> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.EffectNode>();
							foreach (PropertyBag2 item2 in item.Item2 as List<PropertyBag2>)
							{
								list.Add(ChartJsonReader.BuildPieSeries(item2));
							}
							x.Items7 = list;
							break;
						}
					case "dLbls":
						x.Insets7 = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup);
						break;
					case "firstSliceAng":
						x.Legend = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.UShortNoneValue);
						break;
					// Base-class cast again, because x.Items holds the varyColors flag.
					case "axId":
						((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)x).Items = (item.Item2 as List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>);
						break;
					case "extLst":
						x.Insets = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
						break;
				}
			}
			return x;
		}

		/// <summary>
		/// Used for chartType 11. It reads exactly the keys BuildPieChart reads and builds its
		/// series the same way, but into a SeriesBarElement. Other bag entries, holeSize among
		/// them, are not copied.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.SeriesBarElement BuildDoughnutChart(PropertyBag2 bag)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.SeriesBarElement x = new GrapeCity.Documents.Excel.Drawing.OOModels.SeriesBarElement();
			foreach (Tuple<string, object> item in bag.Properties)
			{
				switch (item.Item1)
				{
					case "varyColors":
						x.Items = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag);
						break;
					case "ser":
						{
							List<GrapeCity.Documents.Excel.Drawing.OOModels.EffectNode> list = new List<GrapeCity.Documents.Excel.Drawing.OOModels.EffectNode>();
							foreach (PropertyBag2 item2 in item.Item2 as List<PropertyBag2>)
							{
								list.Add(ChartJsonReader.BuildPieSeries(item2));
							}
							x.Items7 = list;
							break;
						}
					case "dLbls":
						x.Insets7 = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup);
						break;
					case "firstSliceAng":
						x.Legend = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.UShortNoneValue);
						break;
					// As in BuildPieChart, the axis ids and extension list reach the
					// ChartGroupBase members, since x.Items holds the varyColors flag.
					case "axId":
						((GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroupBase)x).Items = (item.Item2 as List<GrapeCity.Documents.Excel.Drawing.OOModels.IntValue>);
						break;
					case "extLst":
						x.Insets = (item.Item2 as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList);
						break;
				}
			}
			return x;
		}
		#endregion DeserializePieChart
	}
}
