/*
 * Turns the JSON form of chart axes into axis model objects, by two routes that fill the same
 * members. The typed readers (ReadCategoryAxis, ReadDateAxis, ReadSeriesAxis, ReadValueAxis) each
 * walk one axis object and assign every recognised property straight onto a new model.
 * ReadAxisModel instead reads an axis object of any kind into a PropertyBag2 of name/value tuples
 * and notes the numeric "axisType" key wherever it appears. Only at the end does it hand the bag
 * to the matching Convert method, which copies the tuples onto the same members the corresponding
 * typed reader would set. Every reader expects the JsonTextReader to sit on the axis object's
 * start and stops at the first EndObject no deeper than that start.
 */
using System;

namespace GrapeCity.Documents.Excel {
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Reads one axis object and returns the model picked by its "axisType" value: 0 goes to
        /// ConvertCategoryAxis, 1 to ConvertDateAxis, 2 to ConvertSeriesAxis and 3 to
        /// ConvertValueAxis. The key may come after other properties, so values are first collected
        /// in a bag rather than assigned to a model. The result is null when the key is missing,
        /// null or outside 0 to 3, even if other properties were read.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.SeriesFormatDetail ReadAxisModel(Newtonsoft.Json.JsonTextReader reader)
        {
            // Holds the parsed values in reading order as (name, value) tuples. A repeated key is
            // appended again rather than replaced, so the Convert method sees it twice and the
            // later value wins.
            PropertyBag2 properties = new PropertyBag2();
            // Stays null unless an "axisType" property is read; a JSON null there also leaves it
            // null.
            int? axisType = null;
            // Depth of the token the reader is on at entry. With the reader on the axis object's
            // StartObject, the object's own properties sit one level deeper and its closing
            // EndObject is back at this depth.
            int depth = reader.Depth;
            while (reader.Read())
            {
                // Closing tokens of nested objects are deeper than the recorded depth and do not
                // stop the loop; only an EndObject at this depth or shallower does. For example,
                // entering at depth 2, a nested EndObject at depth 3 is passed over, while the
                // axis object's EndObject at depth 2 ends the loop.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
                {
                    break;
                }
                // Only PropertyName tokens are matched; other tokens are read past.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                    // This lowercase key picks the Convert method and is not stored in the bag.
                    // ReadAsInt32 advances onto the value and parses it, so a later "axisType"
                    // overwrites an earlier one.
                    case "axisType":
                        axisType = reader.ReadAsInt32();
						continue;
                    // reader.Read steps from the name onto its value, and Convert.ToInt32 turns
                    // the boxed number into an int, so a JSON 3 becomes AxisGroup2 value 3. The
                    // enum cast makes no range check, a null value converts to 0, and a number
                    // beyond the Int32 range makes Convert.ToInt32 throw OverflowException.
                    case "AxisGroup":
                        reader.Read();
                        properties.Properties.Add(new Tuple<string, object>("AxisGroup", (Drawing.OOModels.AxisGroup2)Convert.ToInt32(reader.Value)));
						continue;
					// Unlike the lowercase "axisType", this key is stored as an AxisType2 value on
					// the model and plays no part in choosing the Convert method.
					case "AxisType":
                        reader.Read();
                        properties.Properties.Add(new Tuple<string, object>("AxisType", (Drawing.OOModels.AxisType2)Convert.ToInt32(reader.Value)));
						continue;
					// axId and crossAx both go through ReadIntValue with the same true argument
					// and are kept as separate entries.
					case "axId":
						properties.Properties.Add(new Tuple<string, object>("axId", ReadIntValue(reader, true)));
						continue;
					case "crossAx":
						properties.Properties.Add(new Tuple<string, object>("crossAx", ReadIntValue(reader, true)));
						continue;
					// Each remaining case hands the reader to a helper that consumes the
					// property's value, and stores the result under the same JSON name. The
					// Convert methods expect each entry to hold the type they cast it to, for
					// example "scaling" as a BoundsFormat.
					case "scaling":
						properties.Properties.Add(new Tuple<string, object>("scaling", ReadScalingOptions(reader)));
						continue;
					case "delete":
						properties.Properties.Add(new Tuple<string, object>("delete", ReadFlagValue(reader)));
						continue;
					case "axPos":
						properties.Properties.Add(new Tuple<string, object>("axPos", ReadTickLabelPositionElement(reader)));
						continue;
					case "majorGridlines":
						properties.Properties.Add(new Tuple<string, object>("majorGridlines", ReadDropLines(reader)));
						continue;
					case "minorGridlines":
						properties.Properties.Add(new Tuple<string, object>("minorGridlines", ReadDropLines(reader)));
						continue;
					case "title":
						properties.Properties.Add(new Tuple<string, object>("title", ReadTitle(reader)));
						continue;
					case "numFmt":
						properties.Properties.Add(new Tuple<string, object>("numFmt", ReadNumberFormat(reader)));
						continue;
					// majorTickMark and minorTickMark are parsed by ReadAxisCrossElement and
					// tickLblPos by ReadTickMarkElement. The Convert methods cast these to
					// TickMarkValue and LabelPositionValue respectively.
					case "majorTickMark":
						properties.Properties.Add(new Tuple<string, object>("majorTickMark", ReadAxisCrossElement(reader)));
						continue;
					case "minorTickMark":
						properties.Properties.Add(new Tuple<string, object>("minorTickMark", ReadAxisCrossElement(reader)));
						continue;
					case "tickLblPos":
						properties.Properties.Add(new Tuple<string, object>("tickLblPos", ReadTickMarkElement(reader)));
						continue;
					case "spPr":
						properties.Properties.Add(new Tuple<string, object>("spPr", ReadShapeProperties2(reader)));
						continue;
					// Passes true to ReadTextBody, while the typed readers in this file pass false
					// for the same key, so an axis read through this method may carry a
					// differently built text body.
					case "txPr":
						properties.Properties.Add(new Tuple<string, object>("txPr", ReadTextBody(reader, true)));
						continue;
					case "crosses":
						properties.Properties.Add(new Tuple<string, object>("crosses", ReadCrossesElement(reader)));
						continue;
					case "crossesAt":
						properties.Properties.Add(new Tuple<string, object>("crossesAt", ReadDoubleValue(reader)));
						continue;
					// From here on the keys are used by only some of the Convert methods, but they
					// are collected regardless. A Convert method with no case for a key ignores
					// the entry; for example, "crossBetween" is used only by ConvertValueAxis and
					// "baseTimeUnit" only by ConvertDateAxis.
					case "auto":
						properties.Properties.Add(new Tuple<string, object>("auto", ReadFlagValue(reader)));
						continue;
					case "lblAlgn":
						properties.Properties.Add(new Tuple<string, object>("lblAlgn", ReadTextAlignmentElement(reader)));
						continue;
					// lblOffset uses ReadUnsignedShortValue, while tickLblSkip and tickMarkSkip
					// use ReadUnsignedShortElement; the Convert methods cast them to SizeValue and
					// UShortValue respectively.
					case "lblOffset":
						properties.Properties.Add(new Tuple<string, object>("lblOffset", ReadUnsignedShortValue(reader)));
						continue;
					case "tickLblSkip":
						properties.Properties.Add(new Tuple<string, object>("tickLblSkip", ReadUnsignedShortElement(reader)));
						continue;
					case "tickMarkSkip":
						properties.Properties.Add(new Tuple<string, object>("tickMarkSkip", ReadUnsignedShortElement(reader)));
						continue;
					case "noMultiLvlLbl":
						properties.Properties.Add(new Tuple<string, object>("noMultiLvlLbl", ReadFlagValue(reader)));
						continue;
					case "baseTimeUnit":
						properties.Properties.Add(new Tuple<string, object>("baseTimeUnit", ReadTimeUnitElement(reader)));
						continue;
					case "majorUnit":
						properties.Properties.Add(new Tuple<string, object>("majorUnit", ReadDoubleElement(reader)));
						continue;
					case "majorTimeUnit":
						properties.Properties.Add(new Tuple<string, object>("majorTimeUnit", ReadTimeUnitElement(reader)));
						continue;
					case "minorUnit":
						properties.Properties.Add(new Tuple<string, object>("minorUnit", ReadDoubleElement(reader)));
						continue;
					case "minorTimeUnit":
						properties.Properties.Add(new Tuple<string, object>("minorTimeUnit", ReadTimeUnitElement(reader)));
						continue;
					case "crossBetween":
						properties.Properties.Add(new Tuple<string, object>("crossBetween", ReadCrossBetweenElement(reader)));
						continue;
					case "dispUnits":
						properties.Properties.Add(new Tuple<string, object>("dispUnits", ReadDisplayUnits(reader)));
						continue;
					case "extLst":
						properties.Properties.Add(new Tuple<string, object>("extLst", ReadExtensionList2(reader)));
						continue;
					// Names not listed add nothing to the bag.
					default:
						continue;
					}
                }
            }
			// The bag is converted only after the whole object has been read, so "axisType" may
			// appear before or after the properties it governs. For example, an object with "axId"
			// first and "axisType": 3 last still yields a ChartBinding from ConvertValueAxis with
			// BaseExtensions set from axId.
			if (axisType.HasValue)
			{
				switch (axisType.Value)
				{
					case 0:
						return ConvertCategoryAxis(properties);
					case 1:
						return ConvertDateAxis(properties);
					case 2:
						return ConvertSeriesAxis(properties);
					case 3:
						return ConvertValueAxis(properties);
				}
			}
			// Reached when no "axisType" was read or its value is not 0, 1, 2 or 3; everything
			// gathered in the bag is dropped.
			return null;
        }
		/// <summary>
		/// Reads one axis object straight into a SeriesDetailExtended. It covers auto, lblAlgn,
		/// lblOffset, tickLblSkip, tickMarkSkip and noMultiLvlLbl, plus the 19 keys all four typed
		/// readers share. Each key lands on the same member that ConvertCategoryAxis fills, so both
		/// routes agree apart from the txPr flag.
		/// </summary>
		public static Drawing.OOModels.SeriesDetailExtended ReadCategoryAxis(Newtonsoft.Json.JsonTextReader reader)
		{
			// A new model per call; members whose key is absent are left as the constructor sets
			// them.
			Drawing.OOModels.SeriesDetailExtended axis = new Drawing.OOModels.SeriesDetailExtended();
			// Same depth-based stop rule as ReadAxisModel: the loop ends at the first EndObject no
			// deeper than the entry token.
			int depth = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.Value as string)
					{
						// Several keys map to members whose names differ from the key, such as
						// "auto" to Caption and "lblOffset" to Size. This pairing must stay
						// identical to ConvertCategoryAxis for the two routes to give matching
						// models.
						case "auto":
							axis.Caption = ReadFlagValue(reader);
							continue;
						case "lblAlgn":
							axis.Font = ReadTextAlignmentElement(reader);
							continue;
						case "lblOffset":
							axis.Size = ReadUnsignedShortValue(reader);
							continue;
						case "tickLblSkip":
							axis.Width = ReadUnsignedShortElement(reader);
							continue;
						case "tickMarkSkip":
							axis.Height = ReadUnsignedShortElement(reader);
							continue;
						case "noMultiLvlLbl":
							axis.Rotation = ReadFlagValue(reader);
							continue;
						// Same read-and-cast as in ReadAxisModel: a JSON null becomes enum value 0
						// and no range check is made.
						case "AxisGroup":
							reader.Read();
							axis.Lock = (GrapeCity.Documents.Excel.Drawing.OOModels.AxisGroup2)Convert.ToInt32(reader.Value);
							continue;
						case "AxisType":
							reader.Read();
							axis.Visibility = (GrapeCity.Documents.Excel.Drawing.OOModels.AxisType2)Convert.ToInt32(reader.Value);
							continue;
						case "axId":
							axis.BaseExtensions = ReadIntValue(reader, true);
							continue;
						case "crossAx":
							axis.Extensions = ReadIntValue(reader, true);
							continue;
						case "scaling":
							axis.Bounds = ReadScalingOptions(reader);
							continue;
						case "delete":
							axis.Text = ReadFlagValue(reader);
							continue;
						case "axPos":
							axis.AxisPosition = ReadTickLabelPositionElement(reader);
							continue;
						case "majorGridlines":
							axis.Entries = ReadDropLines(reader);
							continue;
						case "minorGridlines":
							axis.Options = ReadDropLines(reader);
							continue;
						case "title":
							axis.Effect = ReadTitle(reader);
							continue;
						case "numFmt":
							axis.Fill = ReadNumberFormat(reader);
							continue;
						case "majorTickMark":
							axis.TickMark = ReadAxisCrossElement(reader);
							continue;
						case "minorTickMark":
							axis.MinorTickMark = ReadAxisCrossElement(reader);
							continue;
						case "tickLblPos":
							axis.LabelPosition = ReadTickMarkElement(reader);
							continue;
						case "spPr":
							axis.Style = ReadShapeProperties2(reader);
							continue;
						// Passes false here, whereas ReadAxisModel passes true for "txPr".
						case "txPr":
							axis.Shadow = ReadTextBody(reader, false);
							continue;
						case "crosses":
							axis.Crosses = ReadCrossesElement(reader);
							continue;
						case "crossesAt":
							axis.Appearance = ReadDoubleValue(reader);
							continue;
						case "extLst":
							axis.Effects = ReadExtensionList2(reader);
							continue;
						// Unlisted keys, including "axisType", change nothing.
						default:
							continue;
					}
				}
			}
			// Returned even when no recognised property was found, so an empty object yields a
			// model with none of these members assigned.
			return axis;
		}
		/// <summary>
		/// Builds a SeriesDetailExtended from a bag filled by ReadAxisModel, walking the tuples in
		/// order so that a key appearing twice ends with its later value. Entries with no case
		/// here, such as "crossBetween" or "majorTimeUnit", are skipped.
		/// </summary>
		public static Drawing.OOModels.SeriesDetailExtended ConvertCategoryAxis(PropertyBag2 properties)
		{
			Drawing.OOModels.SeriesDetailExtended axis = new Drawing.OOModels.SeriesDetailExtended();
			foreach (Tuple<string, object> tuple in properties.Properties)
			{
				switch (tuple.Item1)
				{
					case "auto":
						// The as cast leaves the member null, rather than throwing, when the
						// stored object is of another type.
						axis.Caption = (tuple.Item2 as Drawing.OOModels.BoolFlag);
						break;
					case "lblAlgn":
						axis.Font = (tuple.Item2 as Drawing.OOModels.Wrapper);
						break;
					case "lblOffset":
						axis.Size = (tuple.Item2 as Drawing.OOModels.SizeValue);
						break;
					case "tickLblSkip":
						axis.Width = (tuple.Item2 as Drawing.OOModels.UShortValue);
						break;
					case "tickMarkSkip":
						axis.Height = (tuple.Item2 as Drawing.OOModels.UShortValue);
						break;
					case "noMultiLvlLbl":
						axis.Rotation = (tuple.Item2 as Drawing.OOModels.BoolFlag);
						break;
					// The enum entries are unboxed with a direct cast because as cannot target a
					// value type. ReadAxisModel stores them as boxed AxisGroup2 and AxisType2,
					// which matches these casts; an entry of any other type under these names
					// would throw InvalidCastException.
					case "AxisGroup":
						axis.Lock = (Drawing.OOModels.AxisGroup2)tuple.Item2;
						break;
					case "AxisType":
						axis.Visibility = (Drawing.OOModels.AxisType2)tuple.Item2;
						break;
					case "axId":
						axis.BaseExtensions = (tuple.Item2 as Drawing.OOModels.IntValue);
						break;
					case "crossAx":
						axis.Extensions = (tuple.Item2 as Drawing.OOModels.IntValue);
						break;
					case "scaling":
						axis.Bounds = (tuple.Item2 as Drawing.OOModels.BoundsFormat);
						break;
					case "delete":
						axis.Text = (tuple.Item2 as Drawing.OOModels.BoolFlag);
						break;
					case "axPos":
						axis.AxisPosition = (tuple.Item2 as Drawing.OOModels.AxisPositionValue);
						break;
					case "majorGridlines":
						axis.Entries = (tuple.Item2 as Drawing.OOModels.EntryList);
						break;
					case "minorGridlines":
						axis.Options = (tuple.Item2 as Drawing.OOModels.EntryList);
						break;
					case "title":
						axis.Effect = (tuple.Item2 as Drawing.OOModels.DataSeries);
						break;
					case "numFmt":
						axis.Fill = (tuple.Item2 as Drawing.OOModels.FlaggedText);
						break;
					case "majorTickMark":
						axis.TickMark = (tuple.Item2 as Drawing.OOModels.TickMarkValue);
						break;
					case "minorTickMark":
						axis.MinorTickMark = (tuple.Item2 as Drawing.OOModels.TickMarkValue);
						break;
					case "tickLblPos":
						axis.LabelPosition = (tuple.Item2 as Drawing.OOModels.LabelPositionValue);
						break;
					case "spPr":
						axis.Style = (tuple.Item2 as Drawing.OOModels.ChartOptions3);
						break;
					case "txPr":
						axis.Shadow = (tuple.Item2 as Drawing.OOModels.ShapeContainer);
						break;
					case "crosses":
						axis.Crosses = (tuple.Item2 as Drawing.OOModels.CrossesValue);
						break;
					case "crossesAt":
						axis.Appearance = (tuple.Item2 as Drawing.OOModels.DoubleValue);
						break;
					case "extLst":
						axis.Effects = (tuple.Item2 as Drawing.OOModels.ExtensionList);
						break;
				}
			}
			// An empty bag gives a model with none of these members assigned.
			return axis;
		}
		/// <summary>
		/// Reads one axis object into a ShapeBinding. It covers the 19 shared keys plus auto,
		/// lblOffset, baseTimeUnit, majorUnit, majorTimeUnit, minorUnit and minorTimeUnit, paired
		/// with members exactly as ConvertDateAxis pairs them. lblAlgn, tickLblSkip, tickMarkSkip
		/// and noMultiLvlLbl have no case here.
		/// </summary>
		public static Drawing.OOModels.ShapeBinding ReadDateAxis(Newtonsoft.Json.JsonTextReader reader)
		{
			Drawing.OOModels.ShapeBinding axis = new Drawing.OOModels.ShapeBinding();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.Value as string)
					{
						// "auto" fills Owner here, whereas ReadCategoryAxis puts it in Caption;
						// each model type has its own member for the same key.
						case "auto":
							axis.Owner = ReadFlagValue(reader);
							continue;
						case "lblOffset":
							axis.Geometry = ReadUnsignedShortValue(reader);
							continue;
						// The three time-unit keys all go through ReadTimeUnitElement and the two
						// unit keys through ReadDoubleElement; ConvertDateAxis casts these to
						// TimeUnitValue and ScaleValue.
						case "baseTimeUnit":
							axis.StartPoint = ReadTimeUnitElement(reader);
							continue;
						case "majorUnit":
							axis.StartMarker = ReadDoubleElement(reader);
							continue;
						case "majorTimeUnit":
							axis.EndPoint = ReadTimeUnitElement(reader);
							continue;
						case "minorUnit":
							axis.EndMarker = ReadDoubleElement(reader);
							continue;
						case "minorTimeUnit":
							axis.Anchor = ReadTimeUnitElement(reader);
							continue;
						case "AxisGroup":
							reader.Read();
							axis.Lock = (GrapeCity.Documents.Excel.Drawing.OOModels.AxisGroup2)Convert.ToInt32(reader.Value);
							continue;
						case "AxisType":
							reader.Read();
							axis.Visibility = (GrapeCity.Documents.Excel.Drawing.OOModels.AxisType2)Convert.ToInt32(reader.Value);
							continue;
						case "axId":
							axis.BaseExtensions = ReadIntValue(reader, true);
							continue;
						case "crossAx":
							axis.Extensions = ReadIntValue(reader, true);
							continue;
						case "scaling":
							axis.Bounds = ReadScalingOptions(reader);
							continue;
						case "delete":
							axis.Text = ReadFlagValue(reader);
							continue;
						case "axPos":
							axis.AxisPosition = ReadTickLabelPositionElement(reader);
							continue;
						case "majorGridlines":
							axis.Entries = ReadDropLines(reader);
							continue;
						case "minorGridlines":
							axis.Options = ReadDropLines(reader);
							continue;
						case "title":
							axis.Effect = ReadTitle(reader);
							continue;
						case "numFmt":
							axis.Fill = ReadNumberFormat(reader);
							continue;
						case "majorTickMark":
							axis.TickMark = ReadAxisCrossElement(reader);
							continue;
						case "minorTickMark":
							axis.MinorTickMark = ReadAxisCrossElement(reader);
							continue;
						case "tickLblPos":
							axis.LabelPosition = ReadTickMarkElement(reader);
							continue;
						case "spPr":
							axis.Style = ReadShapeProperties2(reader);
							continue;
						// Passes false, as the other typed readers do.
						case "txPr":
							axis.Shadow = ReadTextBody(reader, false);
							continue;
						case "crosses":
							axis.Crosses = ReadCrossesElement(reader);
							continue;
						case "crossesAt":
							axis.Appearance = ReadDoubleValue(reader);
							continue;
						case "extLst":
							axis.Effects = ReadExtensionList2(reader);
							continue;
						default:
							continue;
					}
				}
			}
			// As with the other typed readers, the model is returned whatever was found.
			return axis;
		}
		/// <summary>
		/// Builds a ShapeBinding from a ReadAxisModel bag using the same pairings as ReadDateAxis.
		/// Entries with no case here, such as "lblAlgn" or "dispUnits", are ignored, and a repeated
		/// key ends with its later value.
		/// </summary>
		public static Drawing.OOModels.ShapeBinding ConvertDateAxis(PropertyBag2 properties)
		{
			Drawing.OOModels.ShapeBinding axis = new Drawing.OOModels.ShapeBinding();
			foreach (Tuple<string, object> tuple in properties.Properties)
			{
				switch (tuple.Item1)
				{
					case "auto":
						axis.Owner = (tuple.Item2 as Drawing.OOModels.BoolFlag);
						break;
					case "lblOffset":
						axis.Geometry = (tuple.Item2 as Drawing.OOModels.SizeValue);
						break;
					// baseTimeUnit, majorTimeUnit and minorTimeUnit go to StartPoint, EndPoint and
					// Anchor, and the two units to StartMarker and EndMarker. All three time
					// entries share one type, so swapping cases would misplace values without any
					// cast failing.
					case "baseTimeUnit":
						axis.StartPoint = (tuple.Item2 as Drawing.OOModels.TimeUnitValue);
						break;
					case "majorUnit":
						axis.StartMarker = (tuple.Item2 as Drawing.OOModels.ScaleValue);
						break;
					case "majorTimeUnit":
						axis.EndPoint = (tuple.Item2 as Drawing.OOModels.TimeUnitValue);
						break;
					case "minorUnit":
						axis.EndMarker = (tuple.Item2 as Drawing.OOModels.ScaleValue);
						break;
					case "minorTimeUnit":
						axis.Anchor = (tuple.Item2 as Drawing.OOModels.TimeUnitValue);
						break;
					// Direct unboxing casts: an entry under these names holding anything but the
					// matching boxed enum throws InvalidCastException.
					case "AxisGroup":
						axis.Lock = (Drawing.OOModels.AxisGroup2)tuple.Item2;
						break;
					case "AxisType":
						axis.Visibility = (Drawing.OOModels.AxisType2)tuple.Item2;
						break;
					case "axId":
						axis.BaseExtensions = (tuple.Item2 as Drawing.OOModels.IntValue);
						break;
					case "crossAx":
						axis.Extensions = (tuple.Item2 as Drawing.OOModels.IntValue);
						break;
					case "scaling":
						axis.Bounds = (tuple.Item2 as Drawing.OOModels.BoundsFormat);
						break;
					case "delete":
						axis.Text = (tuple.Item2 as Drawing.OOModels.BoolFlag);
						break;
					case "axPos":
						axis.AxisPosition = (tuple.Item2 as Drawing.OOModels.AxisPositionValue);
						break;
					case "majorGridlines":
						axis.Entries = (tuple.Item2 as Drawing.OOModels.EntryList);
						break;
					case "minorGridlines":
						axis.Options = (tuple.Item2 as Drawing.OOModels.EntryList);
						break;
					case "title":
						axis.Effect = (tuple.Item2 as Drawing.OOModels.DataSeries);
						break;
					case "numFmt":
						axis.Fill = (tuple.Item2 as Drawing.OOModels.FlaggedText);
						break;
					case "majorTickMark":
						axis.TickMark = (tuple.Item2 as Drawing.OOModels.TickMarkValue);
						break;
					case "minorTickMark":
						axis.MinorTickMark = (tuple.Item2 as Drawing.OOModels.TickMarkValue);
						break;
					case "tickLblPos":
						axis.LabelPosition = (tuple.Item2 as Drawing.OOModels.LabelPositionValue);
						break;
					case "spPr":
						axis.Style = (tuple.Item2 as Drawing.OOModels.ChartOptions3);
						break;
					case "txPr":
						axis.Shadow = (tuple.Item2 as Drawing.OOModels.ShapeContainer);
						break;
					case "crosses":
						axis.Crosses = (tuple.Item2 as Drawing.OOModels.CrossesValue);
						break;
					case "crossesAt":
						axis.Appearance = (tuple.Item2 as Drawing.OOModels.DoubleValue);
						break;
					case "extLst":
						axis.Effects = (tuple.Item2 as Drawing.OOModels.ExtensionList);
						break;
				}
			}
			return axis;
		}
		/// <summary>
		/// Reads one axis object into a ConnectorBinding: the 19 shared keys plus tickLblSkip and
		/// tickMarkSkip. Keys such as auto, lblOffset or the unit keys have no case here and are
		/// ignored.
		/// </summary>
		public static Drawing.OOModels.ConnectorBinding ReadSeriesAxis(Newtonsoft.Json.JsonTextReader reader)
		{
			Drawing.OOModels.ConnectorBinding axis = new Drawing.OOModels.ConnectorBinding();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.Value as string)
					{
						// Both skip values use ReadUnsignedShortElement, so Source and Target hold
						// the same kind of object. Their pairing must match ConvertSeriesAxis.
						case "tickLblSkip":
							axis.Source = ReadUnsignedShortElement(reader);
							continue;
						case "tickMarkSkip":
							axis.Target = ReadUnsignedShortElement(reader);
							continue;
						case "AxisGroup":
							reader.Read();
							axis.Lock = (GrapeCity.Documents.Excel.Drawing.OOModels.AxisGroup2)Convert.ToInt32(reader.Value);
							continue;
						case "AxisType":
							reader.Read();
							axis.Visibility = (GrapeCity.Documents.Excel.Drawing.OOModels.AxisType2)Convert.ToInt32(reader.Value);
							continue;
						case "axId":
							axis.BaseExtensions = ReadIntValue(reader, true);
							continue;
						case "crossAx":
							axis.Extensions = ReadIntValue(reader, true);
							continue;
						case "scaling":
							axis.Bounds = ReadScalingOptions(reader);
							continue;
						case "delete":
							axis.Text = ReadFlagValue(reader);
							continue;
						case "axPos":
							axis.AxisPosition = ReadTickLabelPositionElement(reader);
							continue;
						case "majorGridlines":
							axis.Entries = ReadDropLines(reader);
							continue;
						case "minorGridlines":
							axis.Options = ReadDropLines(reader);
							continue;
						case "title":
							axis.Effect = ReadTitle(reader);
							continue;
						case "numFmt":
							axis.Fill = ReadNumberFormat(reader);
							continue;
						case "majorTickMark":
							axis.TickMark = ReadAxisCrossElement(reader);
							continue;
						case "minorTickMark":
							axis.MinorTickMark = ReadAxisCrossElement(reader);
							continue;
						case "tickLblPos":
							axis.LabelPosition = ReadTickMarkElement(reader);
							continue;
						case "spPr":
							axis.Style = ReadShapeProperties2(reader);
							continue;
						case "txPr":
							axis.Shadow = ReadTextBody(reader, false);
							continue;
						case "crosses":
							axis.Crosses = ReadCrossesElement(reader);
							continue;
						case "crossesAt":
							axis.Appearance = ReadDoubleValue(reader);
							continue;
						case "extLst":
							axis.Effects = ReadExtensionList2(reader);
							continue;
						default:
							continue;
					}
				}
			}
			// Returned whatever was found, as with the other typed readers.
			return axis;
		}
		/// <summary>
		/// Builds a ConnectorBinding from a ReadAxisModel bag. Beyond the shared keys only
		/// tickLblSkip and tickMarkSkip are used; entries such as auto, crossBetween or
		/// baseTimeUnit are dropped.
		/// </summary>
		public static Drawing.OOModels.ConnectorBinding ConvertSeriesAxis(PropertyBag2 properties)
		{
			Drawing.OOModels.ConnectorBinding axis = new Drawing.OOModels.ConnectorBinding();
			foreach (Tuple<string, object> tuple in properties.Properties)
			{
				switch (tuple.Item1)
				{
					// A tickLblSkip entry that is not a UShortValue leaves Source null.
					case "tickLblSkip":
						axis.Source = (tuple.Item2 as Drawing.OOModels.UShortValue);
						break;
					case "tickMarkSkip":
						axis.Target = (tuple.Item2 as Drawing.OOModels.UShortValue);
						break;
					case "AxisGroup":
						axis.Lock = (Drawing.OOModels.AxisGroup2)tuple.Item2;
						break;
					case "AxisType":
						axis.Visibility = (Drawing.OOModels.AxisType2)tuple.Item2;
						break;
					case "axId":
						axis.BaseExtensions = (tuple.Item2 as Drawing.OOModels.IntValue);
						break;
					case "crossAx":
						axis.Extensions = (tuple.Item2 as Drawing.OOModels.IntValue);
						break;
					case "scaling":
						axis.Bounds = (tuple.Item2 as Drawing.OOModels.BoundsFormat);
						break;
					case "delete":
						axis.Text = (tuple.Item2 as Drawing.OOModels.BoolFlag);
						break;
					case "axPos":
						axis.AxisPosition = (tuple.Item2 as Drawing.OOModels.AxisPositionValue);
						break;
					case "majorGridlines":
						axis.Entries = (tuple.Item2 as Drawing.OOModels.EntryList);
						break;
					case "minorGridlines":
						axis.Options = (tuple.Item2 as Drawing.OOModels.EntryList);
						break;
					case "title":
						axis.Effect = (tuple.Item2 as Drawing.OOModels.DataSeries);
						break;
					case "numFmt":
						axis.Fill = (tuple.Item2 as Drawing.OOModels.FlaggedText);
						break;
					case "majorTickMark":
						axis.TickMark = (tuple.Item2 as Drawing.OOModels.TickMarkValue);
						break;
					case "minorTickMark":
						axis.MinorTickMark = (tuple.Item2 as Drawing.OOModels.TickMarkValue);
						break;
					case "tickLblPos":
						axis.LabelPosition = (tuple.Item2 as Drawing.OOModels.LabelPositionValue);
						break;
					case "spPr":
						axis.Style = (tuple.Item2 as Drawing.OOModels.ChartOptions3);
						break;
					case "txPr":
						axis.Shadow = (tuple.Item2 as Drawing.OOModels.ShapeContainer);
						break;
					case "crosses":
						axis.Crosses = (tuple.Item2 as Drawing.OOModels.CrossesValue);
						break;
					case "crossesAt":
						axis.Appearance = (tuple.Item2 as Drawing.OOModels.DoubleValue);
						break;
					case "extLst":
						axis.Effects = (tuple.Item2 as Drawing.OOModels.ExtensionList);
						break;
				}
			}
			return axis;
		}
		/// <summary>
		/// Reads one axis object into a ChartBinding: the 19 shared keys plus crossBetween,
		/// majorUnit, minorUnit and dispUnits. Time-unit keys such as majorTimeUnit, and keys such
		/// as auto or lblAlgn, have no case here.
		/// </summary>
		public static Drawing.OOModels.ChartBinding ReadValueAxis(Newtonsoft.Json.JsonTextReader reader)
		{
			Drawing.OOModels.ChartBinding axis = new Drawing.OOModels.ChartBinding();
			int depth = reader.Depth;
			while (reader.Read())
			{
				if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= reader.Depth)
				{
					break;
				}
				if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
				{
					switch (reader.Value as string)
					{
						// crossBetween fills Series, majorUnit Label, minorUnit Marker and
						// dispUnits Format. These pairings must match ConvertValueAxis.
						case "crossBetween":
							axis.Series = ReadCrossBetweenElement(reader);
							continue;
						case "majorUnit":
							axis.Label = ReadDoubleElement(reader);
							continue;
						case "minorUnit":
							axis.Marker = ReadDoubleElement(reader);
							continue;
						case "dispUnits":
							axis.Format = ReadDisplayUnits(reader);
							continue;
						case "AxisGroup":
							reader.Read();
							axis.Lock = (GrapeCity.Documents.Excel.Drawing.OOModels.AxisGroup2)Convert.ToInt32(reader.Value);
							continue;
						case "AxisType":
							reader.Read();
							axis.Visibility = (GrapeCity.Documents.Excel.Drawing.OOModels.AxisType2)Convert.ToInt32(reader.Value);
							continue;
						case "axId":
							axis.BaseExtensions = ReadIntValue(reader, true);
							continue;
						case "crossAx":
							axis.Extensions = ReadIntValue(reader, true);
							continue;
						case "scaling":
							axis.Bounds = ReadScalingOptions(reader);
							continue;
						case "delete":
							axis.Text = ReadFlagValue(reader);
							continue;
						case "axPos":
							axis.AxisPosition = ReadTickLabelPositionElement(reader);
							continue;
						case "majorGridlines":
							axis.Entries = ReadDropLines(reader);
							continue;
						case "minorGridlines":
							axis.Options = ReadDropLines(reader);
							continue;
						case "title":
							axis.Effect = ReadTitle(reader);
							continue;
						case "numFmt":
							axis.Fill = ReadNumberFormat(reader);
							continue;
						case "majorTickMark":
							axis.TickMark = ReadAxisCrossElement(reader);
							continue;
						case "minorTickMark":
							axis.MinorTickMark = ReadAxisCrossElement(reader);
							continue;
						case "tickLblPos":
							axis.LabelPosition = ReadTickMarkElement(reader);
							continue;
						case "spPr":
							axis.Style = ReadShapeProperties2(reader);
							continue;
						case "txPr":
							axis.Shadow = ReadTextBody(reader, false);
							continue;
						case "crosses":
							axis.Crosses = ReadCrossesElement(reader);
							continue;
						case "crossesAt":
							axis.Appearance = ReadDoubleValue(reader);
							continue;
						case "extLst":
							axis.Effects = ReadExtensionList2(reader);
							continue;
						default:
							continue;
					}
				}
			}
			// Returned even if the object held none of the listed keys.
			return axis;
		}
		/// <summary>
		/// Builds a ChartBinding from a ReadAxisModel bag. Entries such as auto, lblAlgn or
		/// baseTimeUnit have no case here and are ignored; a repeated key ends with its later
		/// value.
		/// </summary>
		public static Drawing.OOModels.ChartBinding ConvertValueAxis(PropertyBag2 properties)
		{
			Drawing.OOModels.ChartBinding axis = new Drawing.OOModels.ChartBinding();
			foreach (Tuple<string, object> tuple in properties.Properties)
			{
				switch (tuple.Item1)
				{
					case "crossBetween":
						axis.Series = (tuple.Item2 as Drawing.OOModels.AlignmentHolder);
						break;
					// majorUnit and minorUnit both hold ScaleValue objects, so only the key
					// decides whether a value lands in Label or Marker.
					case "majorUnit":
						axis.Label = (tuple.Item2 as Drawing.OOModels.ScaleValue);
						break;
					case "minorUnit":
						axis.Marker = (tuple.Item2 as Drawing.OOModels.ScaleValue);
						break;
					case "dispUnits":
						axis.Format = (tuple.Item2 as Drawing.OOModels.FormatSet);
						break;
					case "AxisGroup":
						axis.Lock = (Drawing.OOModels.AxisGroup2)tuple.Item2;
						break;
					case "AxisType":
						axis.Visibility = (Drawing.OOModels.AxisType2)tuple.Item2;
						break;
					case "axId":
						axis.BaseExtensions = (tuple.Item2 as Drawing.OOModels.IntValue);
						break;
					case "crossAx":
						axis.Extensions = (tuple.Item2 as Drawing.OOModels.IntValue);
						break;
					case "scaling":
						axis.Bounds = (tuple.Item2 as Drawing.OOModels.BoundsFormat);
						break;
					case "delete":
						axis.Text = (tuple.Item2 as Drawing.OOModels.BoolFlag);
						break;
					case "axPos":
						axis.AxisPosition = (tuple.Item2 as Drawing.OOModels.AxisPositionValue);
						break;
					case "majorGridlines":
						axis.Entries = (tuple.Item2 as Drawing.OOModels.EntryList);
						break;
					case "minorGridlines":
						axis.Options = (tuple.Item2 as Drawing.OOModels.EntryList);
						break;
					case "title":
						axis.Effect = (tuple.Item2 as Drawing.OOModels.DataSeries);
						break;
					case "numFmt":
						axis.Fill = (tuple.Item2 as Drawing.OOModels.FlaggedText);
						break;
					case "majorTickMark":
						axis.TickMark = (tuple.Item2 as Drawing.OOModels.TickMarkValue);
						break;
					case "minorTickMark":
						axis.MinorTickMark = (tuple.Item2 as Drawing.OOModels.TickMarkValue);
						break;
					case "tickLblPos":
						axis.LabelPosition = (tuple.Item2 as Drawing.OOModels.LabelPositionValue);
						break;
					case "spPr":
						axis.Style = (tuple.Item2 as Drawing.OOModels.ChartOptions3);
						break;
					case "txPr":
						axis.Shadow = (tuple.Item2 as Drawing.OOModels.ShapeContainer);
						break;
					case "crosses":
						axis.Crosses = (tuple.Item2 as Drawing.OOModels.CrossesValue);
						break;
					case "crossesAt":
						axis.Appearance = (tuple.Item2 as Drawing.OOModels.DoubleValue);
						break;
					case "extLst":
						axis.Effects = (tuple.Item2 as Drawing.OOModels.ExtensionList);
						break;
				}
			}
			// A new model is returned even for an empty bag.
			return axis;
		}
    }
}
