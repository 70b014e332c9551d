/*
 * Builds chart series models from JSON, with one streaming reader and, for most kinds, one
 * pair-mapping twin per method name (up/down bars, line, scatter, area, bar, picture). The
 * streaming readers share one pattern: note the reader's depth, read tokens until the matching
 * EndObject, and pass each recognised property name to the class's other Read helpers.
 * Array-valued keys (dPt, trendline, errBars) are gathered into lists one element object at a
 * time. The FromPairs methods take an already-built PropertyBag2 and put the same keys into the
 * same members with as-casts instead of parsing. Unlisted keys are ignored, and a repeated key
 * overwrites the earlier value.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartJsonReader
    {
        /// <summary>
        /// Streams one JSON object into a new SeriesFormat, mapping gapWidth, upBars, downBars and
        /// extLst to Fill, Border, Shadow and Effects. It keys on the JSON property name rather
        /// than on the member name, so this switch is the only record of which key lands in which
        /// member.
        /// </summary>
        public static SeriesFormat ReadUpDownBars(Newtonsoft.Json.JsonTextReader r)
        {
            var target = new SeriesFormat();
            // Depth at entry is the reference level. Newtonsoft gives a property name, its object
            // value and that object's EndObject the same depth, and puts their contents one level
            // deeper. So this value matches the closing brace whether the reader starts on the
            // StartObject or on the property name before it.
            int depth = r.Depth;
            // If the stream runs out before the closing brace, Read returns false, the loop ends
            // and the partly filled target is still returned.
            while (r.Read())
            {
                // Stops at the first EndObject that is not deeper than the starting level. For
                // example, entering at depth 1, an EndObject that closes an unlisted nested value
                // is at depth 2 and is passed over, while the series object's own EndObject at
                // depth 1 ends the loop.
                if (r.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= r.Depth)
                    break;
                else if (r.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // Only PropertyName tokens reach this switch, and a null or unmatched name
                    // falls through. Unlisted values are not skipped as a unit, so the loop keeps
                    // reading through their tokens, and any property name found inside them is
                    // tested against these same cases.
                    switch (r.Value as string)
                    {
                        case "gapWidth":
                            // The gapWidth value goes through ReadUInt16Value and is stored in
                            // Fill. The helper receives the reader while it still sits on the
                            // property name.
                            target.Fill = ReadUInt16Value(r);
                            break;
                        case "upBars":
                            // Both upBars and downBars use ReadShapeProps; they differ only in the
                            // target member, Border for up and Shadow for down.
                            target.Border = ReadShapeProps(r);
                            break;
                        case "downBars":
                            target.Shadow = ReadShapeProps(r);
                            break;
                        case "extLst":
                            // Uses the ReadExtensionList2 helper, the same one that fills
                            // Transform in the series readers below.
                            target.Effects = ReadExtensionList2(r);
                            break;
                    }
                }
            }
            // Any key that never appeared leaves its member at whatever value the SeriesFormat
            // constructor gave it.
            return target;
        }

        /// <summary>
        /// Streams one series object into a ShapeText. It uses the same depth-bounded loop as
        /// ReadUpDownBars and adds three array keys whose elements are read one object at a time.
        /// Some keys write through casts to BarPlotAreaModel or PlotAreaModel. Member lookup then
        /// uses that class's view, so those writes reach the member visible there, which need not
        /// be the one the uncast target names.
        /// </summary>
        public static ShapeText ReadLineSeries(Newtonsoft.Json.JsonTextReader r)
        {
            var target = new ShapeText();
            int depth = r.Depth;
            while (r.Read())
            {
                if (r.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= r.Depth)
                    break;
                else if (r.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // Matching is an exact, case-sensitive string comparison, so "Smooth" or "IDX"
                    // would fall into the unmatched path and be skipped.
                    switch (r.Value as string)
                    {
                        case "smooth":
                            // smooth is stored in the uncast SecondaryAxis. Both val and order
                            // also write a member called SecondaryAxis, each through a different
                            // cast, so keep each cast exactly as written when editing any of these
                            // three cases.
                            target.SecondaryAxis = ReadFlagValue(r);
                            break;
                        // The category source is assigned through the BarPlotAreaModel view of the
                        // target.
                        case "cat":
                            ((BarPlotAreaModel)target).PrimaryAxis = ReadCategorySource(r);
                            break;
                        // The numeric values also go through the BarPlotAreaModel view, matching
                        // cat above.
                        case "val":
                            ((BarPlotAreaModel)target).SecondaryAxis = ReadNumericDataSource(r);
                            break;
                        // Both idx and order are read with ReadUIntValue and are assigned through
                        // the PlotAreaModel view. idx goes to its PrimaryAxis and order to its
                        // SecondaryAxis.
                        case "idx":
                            ((PlotAreaModel)target).PrimaryAxis = ReadUIntValue(r);
                            break;
                        case "order":
                            ((PlotAreaModel)target).SecondaryAxis = ReadUIntValue(r);
                            break;
                        case "tx":
                            // Series text (tx) is read by ReadTextValueSource into PlotFormat.
                            target.PlotFormat = ReadTextValueSource(r);
                            break;
                        case "spPr":
                            // The shape properties (spPr) go into Fill, and the marker below goes
                            // into Layout.
                            target.Fill = ReadShapeProperties2(r);
                            break;
                        case "marker":
                            target.Layout = ReadMarker(r);
                            break;
                        // dPt holds an array of data point objects, collected into a fresh list
                        // each time the key is met, so a repeated dPt replaces the earlier list
                        // rather than adding to it.
                        case "dPt":
                            {
                                var collection = new List<ComplexShape>();
                                // Moves the reader from the property name onto the array's opening
                                // token, so that depth2 is taken at the array's own level.
                                r.Read();
                                // Newtonsoft reports StartArray and its EndArray at the same depth
                                // and the elements one deeper. Example: an array opening at depth
                                // 2 closes at depth 2, while its element objects start at depth 3.
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    // Ends at the array's own EndArray. A closing bracket of any
                                    // array nested inside an element is deeper and does not stop
                                    // the loop.
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        // Only element objects are handed to ReadDataPoint.
                                        // Numbers, strings, nulls or other non-object tokens
                                        // inside the array are passed over without being added.
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadDataPoint(r));
                                    }
                                }
                                // An empty array leaves an empty list here, not null, so callers
                                // can tell "present but empty" apart from "absent".
                                target.ChartGroups = collection;
                            }
                            break;
                        case "dLbls":
                            target.Frame = ReadDataLabels(r);
                            break;
                        // trendline uses the same array walk as dPt, building a list of
                        // SeriesFrame through ReadTrendline and storing it in Drawings.
                        case "trendline":
                            {
                                var collection = new List<SeriesFrame>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadTrendline(r));
                                    }
                                }
                                target.Drawings = collection;
                            }
                            break;
                        // errBars uses the same array walk again, building a list of SeriesRoot
                        // through ReadErrorBars and storing it in Labels.
                        case "errBars":
                            {
                                var collection = new List<SeriesRoot>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadErrorBars(r));
                                    }
                                }
                                target.Labels = collection;
                            }
                            break;
                        case "extLst":
                            // The extension list is stored in Transform, not in a member named for
                            // extensions.
                            target.Transform = ReadExtensionList2(r);
                            break;
                    }
                }
            }
            // The returned ShapeText carries only the keys that were seen, and any others keep
            // their constructor defaults.
            return target;
        }

        /// <summary>
        /// Builds a ShapeText from name/value pairs whose values are already model objects. Each
        /// key goes to the same member, through the same cast, as in ReadLineSeries, so the two
        /// methods give matching results for the same content.
        /// </summary>
        public static ShapeText ReadLineSeriesFromPairs(PropertyBag2 r)
        {
            var target = new ShapeText();
            // Pairs are applied in the order Properties yields them. With duplicate keys the last
            // pair wins, and unknown keys are ignored.
            foreach (var t in r.Properties)
            {
                var value = t.Item2;
                // Item1 is the key and is matched exactly and case-sensitively, as in the
                // streaming reader.
                switch (t.Item1)
                {
                    case "smooth":
                        // The as-cast never throws. A value of the wrong type, such as a string
                        // under smooth, stores null and clears anything an earlier pair set.
                        target.SecondaryAxis = value as BoolFlag;
                        break;
                    case "cat":
                        ((BarPlotAreaModel)target).PrimaryAxis = value as ChartSeries;
                        break;
                    case "val":
                        ((BarPlotAreaModel)target).SecondaryAxis = value as ExtensionContainer;
                        break;
                    case "idx":
                        ((PlotAreaModel)target).PrimaryAxis = value as UIntValue;
                        break;
                    case "order":
                        ((PlotAreaModel)target).SecondaryAxis = value as UIntValue;
                        break;
                    case "tx":
                        target.PlotFormat = value as AxisTitle;
                        break;
                    case "spPr":
                        target.Fill = value as ChartOptions3;
                        break;
                    case "marker":
                        target.Layout = value as LineOptions;
                        break;
                    case "dPt":
                        // Only a List<ComplexShape> (or a subclass of it) passes the as-cast. An
                        // array or a List<object> holding ComplexShape items yields null.
                        target.ChartGroups = value as List<ComplexShape>;
                        break;
                    case "dLbls":
                        target.Frame = value as ChartGroup;
                        break;
                    case "trendline":
                        // The same exact-type rule applies to the trendline and errBars lists.
                        // Each must arrive as a List of SeriesFrame or SeriesRoot respectively.
                        target.Drawings = value as List<SeriesFrame>;
                        break;
                    case "errBars":
                        target.Labels = value as List<SeriesRoot>;
                        break;
                    case "extLst":
                        // The full namespace is spelled out here for ExtensionList, the type that
                        // is stored in Transform.
                        target.Transform = value as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList;
                        break;
                }
            }
            // A bag with none of the listed keys produces a ShapeText left entirely at its
            // defaults.
            return target;
        }

        /// <summary>
        /// Streams one series object into a SeriesText. It follows the ReadLineSeries layout, but
        /// the x and y values come from xVal and yVal and are written through the LinePlotAreaModel
        /// view rather than BarPlotAreaModel.
        /// </summary>
        public static SeriesText ReadScatterSeries(Newtonsoft.Json.JsonTextReader r)
        {
            var target = new SeriesText();
            int depth = r.Depth;
            while (r.Read())
            {
                if (r.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= r.Depth)
                    break;
                else if (r.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // The same exact key matching and nested-name behaviour applies as in the
                    // other streaming readers.
                    switch (r.Value as string)
                    {
                        case "smooth":
                            // As in the line reader, smooth goes to the uncast SecondaryAxis. It
                            // stays apart from the yVal and order writes only through their casts.
                            target.SecondaryAxis = ReadFlagValue(r);
                            break;
                        // The x values are read by ReadCategorySource, the same helper used for
                        // cat, and are assigned through the LinePlotAreaModel view.
                        case "xVal":
                            ((LinePlotAreaModel)target).PrimaryAxis = ReadCategorySource(r);
                            break;
                        // The y values are read by ReadNumericDataSource and are likewise assigned
                        // through the LinePlotAreaModel view.
                        case "yVal":
                            ((LinePlotAreaModel)target).SecondaryAxis = ReadNumericDataSource(r);
                            break;
                        // idx and order use the PlotAreaModel view, as in every other series
                        // reader.
                        case "idx":
                            ((PlotAreaModel)target).PrimaryAxis = ReadUIntValue(r);
                            break;
                        case "order":
                            ((PlotAreaModel)target).SecondaryAxis = ReadUIntValue(r);
                            break;
                        case "tx":
                            target.PlotFormat = ReadTextValueSource(r);
                            break;
                        case "spPr":
                            target.Fill = ReadShapeProperties2(r);
                            break;
                        case "marker":
                            target.Layout = ReadMarker(r);
                            break;
                        // The dPt, trendline and errBars arrays are read exactly as in
                        // ReadLineSeries: step onto the array, note its depth, and hand each
                        // element object to its helper.
                        case "dPt":
                            {
                                var collection = new List<ComplexShape>();
                                // This extra Read puts the reader on the array's opening token,
                                // and that is the depth the loop below waits for.
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    // Stops at the closing bracket that sits at the same depth as
                                    // the opening one.
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadDataPoint(r));
                                    }
                                }
                                // Each dPt key starts a new list, so a duplicate key keeps only
                                // the later array's points.
                                target.ChartGroups = collection;
                            }
                            break;
                        case "dLbls":
                            target.Frame = ReadDataLabels(r);
                            break;
                        case "trendline":
                            {
                                var collection = new List<SeriesFrame>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadTrendline(r));
                                    }
                                }
                                target.Drawings = collection;
                            }
                            break;
                        case "errBars":
                            {
                                var collection = new List<SeriesRoot>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadErrorBars(r));
                                    }
                                }
                                target.Labels = collection;
                            }
                            break;
                        case "extLst":
                            // The extension list goes into Transform, as in the other series
                            // readers.
                            target.Transform = ReadExtensionList2(r);
                            break;
                    }
                }
            }
            // Returns the SeriesText with only the keys that were seen filled in.
            return target;
        }

        /// <summary>
        /// Pair-based twin of ReadScatterSeries. It uses the same keys, members and casts, with an
        /// as-cast on each value so that a mismatched type stores null instead of throwing.
        /// </summary>
        public static SeriesText ReadScatterSeriesFromPairs(PropertyBag2 r)
        {
            var target = new SeriesText();
            foreach (var t in r.Properties)
            {
                var value = t.Item2;
                // Keys are matched exactly, and if a key repeats, the later pair replaces the
                // earlier value.
                switch (t.Item1)
                {
                    case "smooth":
                        target.SecondaryAxis = value as BoolFlag;
                        break;
                    // Like the streaming version, xVal is assigned through the LinePlotAreaModel
                    // view. A value that is not a ChartSeries stores null.
                    case "xVal":
                        ((LinePlotAreaModel)target).PrimaryAxis = value as ChartSeries;
                        break;
                    case "yVal":
                        ((LinePlotAreaModel)target).SecondaryAxis = value as ExtensionContainer;
                        break;
                    case "idx":
                        ((PlotAreaModel)target).PrimaryAxis = value as UIntValue;
                        break;
                    case "order":
                        ((PlotAreaModel)target).SecondaryAxis = value as UIntValue;
                        break;
                    case "tx":
                        target.PlotFormat = value as AxisTitle;
                        break;
                    case "spPr":
                        target.Fill = value as ChartOptions3;
                        break;
                    case "marker":
                        target.Layout = value as LineOptions;
                        break;
                    case "dPt":
                        // dPt must already be a List<ComplexShape>, and any other collection type
                        // stores null.
                        target.ChartGroups = value as List<ComplexShape>;
                        break;
                    case "dLbls":
                        target.Frame = value as ChartGroup;
                        break;
                    case "trendline":
                        target.Drawings = value as List<SeriesFrame>;
                        break;
                    case "errBars":
                        target.Labels = value as List<SeriesRoot>;
                        break;
                    case "extLst":
                        target.Transform = value as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList;
                        break;
                }
            }
            // Returns the SeriesText built from whatever keys the bag held.
            return target;
        }

        /// <summary>
        /// Streams one series object into a PlaceholderNode. It has the line reader's keys except
        /// smooth. Unlike the line reader, val writes the uncast SecondaryAxis, while cat still
        /// goes through the BarPlotAreaModel view.
        /// </summary>
        public static PlaceholderNode ReadAreaSeries(Newtonsoft.Json.JsonTextReader r)
        {
            var target = new PlaceholderNode();
            int depth = r.Depth;
            while (r.Read())
            {
                if (r.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= r.Depth)
                    break;
                else if (r.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // A smooth key has no case here, so it is ignored like any other unlisted
                    // name.
                    switch (r.Value as string)
                    {
                        case "cat":
                            ((BarPlotAreaModel)target).PrimaryAxis = ReadCategorySource(r);
                            break;
                        case "val":
                            // Because no smooth case writes the uncast SecondaryAxis in this
                            // reader, val is the only key that sets it here.
                            target.SecondaryAxis = ReadNumericDataSource(r);
                            break;
                        case "idx":
                            ((PlotAreaModel)target).PrimaryAxis = ReadUIntValue(r);
                            break;
                        case "order":
                            ((PlotAreaModel)target).SecondaryAxis = ReadUIntValue(r);
                            break;
                        case "tx":
                            target.PlotFormat = ReadTextValueSource(r);
                            break;
                        case "spPr":
                            target.Fill = ReadShapeProperties2(r);
                            break;
                        case "marker":
                            target.Layout = ReadMarker(r);
                            break;
                        // The same array walk fills ChartGroups with ReadDataPoint results for
                        // element objects only.
                        case "dPt":
                            {
                                var collection = new List<ComplexShape>();
                                // Advances onto the array's opening token before its depth is
                                // taken.
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    // The walk ends at the EndArray that matches the array's
                                    // opening depth.
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadDataPoint(r));
                                    }
                                }
                                // An empty dPt array still assigns an empty list.
                                target.ChartGroups = collection;
                            }
                            break;
                        case "dLbls":
                            target.Frame = ReadDataLabels(r);
                            break;
                        // trendline and errBars below follow the dPt pattern and fill Drawings and
                        // Labels.
                        case "trendline":
                            {
                                var collection = new List<SeriesFrame>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadTrendline(r));
                                    }
                                }
                                target.Drawings = collection;
                            }
                            break;
                        case "errBars":
                            {
                                var collection = new List<SeriesRoot>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadErrorBars(r));
                                    }
                                }
                                target.Labels = collection;
                            }
                            break;
                        case "extLst":
                            // The extension list is stored in Transform.
                            target.Transform = ReadExtensionList2(r);
                            break;
                    }
                }
            }
            // Returns the PlaceholderNode, leaving any keys that were not seen at their defaults.
            return target;
        }

        /// <summary>
        /// Pair-based twin of ReadAreaSeries. It writes val to the uncast SecondaryAxis just as the
        /// streaming version does, so both paths agree.
        /// </summary>
        public static PlaceholderNode ReadAreaSeriesFromPairs(PropertyBag2 r)
        {
            var target = new PlaceholderNode();
            foreach (var t in r.Properties)
            {
                var value = t.Item2;
                // Unknown keys, including smooth, are ignored. Repeated keys keep the last value.
                switch (t.Item1)
                {
                    case "cat":
                        ((BarPlotAreaModel)target).PrimaryAxis = value as ChartSeries;
                        break;
                    case "val":
                        // A value that is not an ExtensionContainer stores null here.
                        target.SecondaryAxis = value as ExtensionContainer;
                        break;
                    case "idx":
                        ((PlotAreaModel)target).PrimaryAxis = value as UIntValue;
                        break;
                    case "order":
                        ((PlotAreaModel)target).SecondaryAxis = value as UIntValue;
                        break;
                    case "tx":
                        target.PlotFormat = value as AxisTitle;
                        break;
                    case "spPr":
                        target.Fill = value as ChartOptions3;
                        break;
                    case "marker":
                        target.Layout = value as LineOptions;
                        break;
                    case "dPt":
                        // A dPt value that is not exactly a List<ComplexShape> (or subclass)
                        // stores null.
                        target.ChartGroups = value as List<ComplexShape>;
                        break;
                    case "dLbls":
                        target.Frame = value as ChartGroup;
                        break;
                    case "trendline":
                        target.Drawings = value as List<SeriesFrame>;
                        break;
                    case "errBars":
                        target.Labels = value as List<SeriesRoot>;
                        break;
                    case "extLst":
                        target.Transform = value as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList;
                        break;
                }
            }
            // Returns the PlaceholderNode filled from the pairs.
            return target;
        }

        /// <summary>
        /// Streams one series object into a ShapeBody. It adds three keys that the other series
        /// readers lack: invertIfNegative into PrimaryAxis, pictureOptions into Layout and shape
        /// into ChartGroups. Because marker and dPt also target Layout and ChartGroups, they are
        /// written through the PlotAreaModel view.
        /// </summary>
        public static ShapeBody ReadBarSeries(Newtonsoft.Json.JsonTextReader r)
        {
            var target = new ShapeBody();
            int depth = r.Depth;
            while (r.Read())
            {
                if (r.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= r.Depth)
                    break;
                else if (r.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // The key set is the widest of these readers. Matching is exact and
                    // case-sensitive, and unmatched names are skipped.
                    switch (r.Value as string)
                    {
                        case "invertIfNegative":
                            // invertIfNegative is read by ReadFlagValue and stored in the uncast
                            // PrimaryAxis. cat and idx write PrimaryAxis through their
                            // BarPlotAreaModel and PlotAreaModel casts.
                            target.PrimaryAxis = ReadFlagValue(r);
                            break;
                        case "pictureOptions":
                            // pictureOptions writes the uncast Layout, while marker writes Layout
                            // through PlotAreaModel. The casts decide which member each one
                            // reaches.
                            target.Layout = ReadPictureOptions(r);
                            break;
                        case "shape":
                            // shape is read with ReadFanValue into the uncast ChartGroups, while
                            // the dPt list goes to ChartGroups through the PlotAreaModel view.
                            target.ChartGroups = ReadFanValue(r);
                            break;
                        case "cat":
                            ((BarPlotAreaModel)target).PrimaryAxis = ReadCategorySource(r);
                            break;
                        case "val":
                            // val writes the uncast SecondaryAxis, as in the area reader.
                            target.SecondaryAxis = ReadNumericDataSource(r);
                            break;
                        case "idx":
                            ((PlotAreaModel)target).PrimaryAxis = ReadUIntValue(r);
                            break;
                        case "order":
                            ((PlotAreaModel)target).SecondaryAxis = ReadUIntValue(r);
                            break;
                        case "tx":
                            target.PlotFormat = ReadTextValueSource(r);
                            break;
                        case "spPr":
                            target.Fill = ReadShapeProperties2(r);
                            break;
                        // Written through the PlotAreaModel view so that it targets the Layout
                        // seen there, separate from the uncast write made by pictureOptions.
                        case "marker":
                            ((PlotAreaModel)target).Layout = ReadMarker(r);
                            break;
                        // The dPt elements are collected as in the other readers, but the finished
                        // list is stored through the PlotAreaModel view of ChartGroups.
                        case "dPt":
                            {
                                var collection = new List<ComplexShape>();
                                // Steps onto the array's opening token so that depth2 refers to
                                // the array itself.
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    // Ends at the EndArray that matches depth2, and any deeper
                                    // closing brackets are passed over.
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        // Only element objects become data points.
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadDataPoint(r));
                                    }
                                }
                                ((PlotAreaModel)target).ChartGroups = collection;
                            }
                            break;
                        case "dLbls":
                            target.Frame = ReadDataLabels(r);
                            break;
                        // The trendline and errBars arrays fill Drawings and Labels without casts,
                        // as in the other readers.
                        case "trendline":
                            {
                                var collection = new List<SeriesFrame>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadTrendline(r));
                                    }
                                }
                                target.Drawings = collection;
                            }
                            break;
                        case "errBars":
                            {
                                var collection = new List<SeriesRoot>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadErrorBars(r));
                                    }
                                }
                                target.Labels = collection;
                            }
                            break;
                        case "extLst":
                            // The extension list goes into Transform.
                            target.Transform = ReadExtensionList2(r);
                            break;
                    }
                }
            }
            // Returns the ShapeBody with the keys that were seen filled in.
            return target;
        }

        /// <summary>
        /// Pair-based twin of ReadBarSeries. It keeps the same split between uncast and
        /// PlotAreaModel writes for Layout and ChartGroups, so the two paths place each key
        /// identically.
        /// </summary>
        public static ShapeBody ReadBarSeriesFromPairs(PropertyBag2 r)
        {
            var target = new ShapeBody();
            foreach (var t in r.Properties)
            {
                var value = t.Item2;
                // Keys are matched exactly, and a later duplicate overwrites an earlier one.
                switch (t.Item1)
                {
                    case "invertIfNegative":
                        // A value that is not a BoolFlag stores null in the uncast PrimaryAxis.
                        target.PrimaryAxis = value as BoolFlag;
                        break;
                    case "pictureOptions":
                        // pictureOptions must arrive as a GradientGeometry, the type that is
                        // accepted for the uncast Layout.
                        target.Layout = value as GradientGeometry;
                        break;
                    case "shape":
                        // shape must be a BoxShapeOption, and anything else clears the uncast
                        // ChartGroups.
                        target.ChartGroups = value as BoxShapeOption;
                        break;
                    case "cat":
                        ((BarPlotAreaModel)target).PrimaryAxis = value as ChartSeries;
                        break;
                    case "val":
                        target.SecondaryAxis = value as ExtensionContainer;
                        break;
                    case "idx":
                        ((PlotAreaModel)target).PrimaryAxis = value as UIntValue;
                        break;
                    case "order":
                        ((PlotAreaModel)target).SecondaryAxis = value as UIntValue;
                        break;
                    case "tx":
                        target.PlotFormat = value as AxisTitle;
                        break;
                    case "spPr":
                        target.Fill = value as ChartOptions3;
                        break;
                    case "marker":
                        ((PlotAreaModel)target).Layout = value as LineOptions;
                        break;
                    case "dPt":
                        ((PlotAreaModel)target).ChartGroups = value as List<ComplexShape>;
                        break;
                    case "dLbls":
                        target.Frame = value as ChartGroup;
                        break;
                    case "trendline":
                        target.Drawings = value as List<SeriesFrame>;
                        break;
                    case "errBars":
                        target.Labels = value as List<SeriesRoot>;
                        break;
                    case "extLst":
                        target.Transform = value as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList;
                        break;
                }
            }
            // Returns the ShapeBody built from the pairs.
            return target;
        }

        /// <summary>
        /// Streams one series object into a LineNode. It has the area reader's keys plus
        /// pictureOptions, which is read by ReadPictureOptions into the uncast PrimaryAxis. cat and
        /// idx also write PrimaryAxis, but through their casts.
        /// </summary>
        public static LineNode ReadPictureSeries(Newtonsoft.Json.JsonTextReader r)
        {
            var target = new LineNode();
            int depth = r.Depth;
            while (r.Read())
            {
                if (r.TokenType == Newtonsoft.Json.JsonToken.EndObject && depth >= r.Depth)
                    break;
                else if (r.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // Matching rules are the same as in the other streaming readers.
                    switch (r.Value as string)
                    {
                        case "pictureOptions":
                            // pictureOptions lands in PrimaryAxis here, not in Layout as in the
                            // bar reader.
                            target.PrimaryAxis = ReadPictureOptions(r);
                            break;
                        case "cat":
                            ((BarPlotAreaModel)target).PrimaryAxis = ReadCategorySource(r);
                            break;
                        case "val":
                            // val writes the uncast SecondaryAxis, as in the area and bar readers.
                            target.SecondaryAxis = ReadNumericDataSource(r);
                            break;
                        case "idx":
                            ((PlotAreaModel)target).PrimaryAxis = ReadUIntValue(r);
                            break;
                        case "order":
                            ((PlotAreaModel)target).SecondaryAxis = ReadUIntValue(r);
                            break;
                        case "tx":
                            target.PlotFormat = ReadTextValueSource(r);
                            break;
                        case "spPr":
                            target.Fill = ReadShapeProperties2(r);
                            break;
                        case "marker":
                            // marker writes the uncast Layout, since no other key targets Layout
                            // in this reader.
                            target.Layout = ReadMarker(r);
                            break;
                        // The dPt elements are gathered into a new list, stored uncast in
                        // ChartGroups.
                        case "dPt":
                            {
                                var collection = new List<ComplexShape>();
                                // Moves onto the array's opening token before its depth is
                                // recorded.
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    // Stops at the closing bracket at the array's own depth.
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadDataPoint(r));
                                    }
                                }
                                // An empty array yields an empty list, and a repeated key replaces
                                // the earlier list.
                                target.ChartGroups = collection;
                            }
                            break;
                        case "dLbls":
                            target.Frame = ReadDataLabels(r);
                            break;
                        // trendline and errBars below use the same walk, storing their lists in
                        // Drawings and Labels.
                        case "trendline":
                            {
                                var collection = new List<SeriesFrame>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadTrendline(r));
                                    }
                                }
                                target.Drawings = collection;
                            }
                            break;
                        case "errBars":
                            {
                                var collection = new List<SeriesRoot>();
                                r.Read();
                                int depth2 = r.Depth;
                                while (r.Read())
                                {
                                    if (r.TokenType == Newtonsoft.Json.JsonToken.EndArray && depth2 >= r.Depth)
                                        break;
                                    else
                                    {
                                        if (r.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                            collection.Add(ReadErrorBars(r));
                                    }
                                }
                                target.Labels = collection;
                            }
                            break;
                        case "extLst":
                            // The extension list is stored in Transform.
                            target.Transform = ReadExtensionList2(r);
                            break;
                    }
                }
            }
            // Returns the LineNode with only the keys that were seen filled in.
            return target;
        }

        /// <summary>
        /// Pair-based twin of ReadPictureSeries. Each key maps to the same member and cast as in
        /// the streaming version, with as-casts that store null on a type mismatch.
        /// </summary>
        public static LineNode ReadPictureSeriesFromPairs(PropertyBag2 r)
        {
            var target = new LineNode();
            foreach (var t in r.Properties)
            {
                var value = t.Item2;
                // Keys are matched exactly, unknown keys are ignored and the last duplicate wins.
                switch (t.Item1)
                {
                    case "pictureOptions":
                        // pictureOptions must be a GradientGeometry, the same type the bar pair
                        // reader accepts for its Layout.
                        target.PrimaryAxis = value as GradientGeometry;
                        break;
                    case "cat":
                        ((BarPlotAreaModel)target).PrimaryAxis = value as ChartSeries;
                        break;
                    case "val":
                        target.SecondaryAxis = value as ExtensionContainer;
                        break;
                    case "idx":
                        ((PlotAreaModel)target).PrimaryAxis = value as UIntValue;
                        break;
                    case "order":
                        ((PlotAreaModel)target).SecondaryAxis = value as UIntValue;
                        break;
                    case "tx":
                        target.PlotFormat = value as AxisTitle;
                        break;
                    case "spPr":
                        target.Fill = value as ChartOptions3;
                        break;
                    case "marker":
                        target.Layout = value as LineOptions;
                        break;
                    case "dPt":
                        // dPt is accepted only as a List<ComplexShape> (or subclass).
                        target.ChartGroups = value as List<ComplexShape>;
                        break;
                    case "dLbls":
                        target.Frame = value as ChartGroup;
                        break;
                    case "trendline":
                        target.Drawings = value as List<SeriesFrame>;
                        break;
                    case "errBars":
                        target.Labels = value as List<SeriesRoot>;
                        break;
                    case "extLst":
                        target.Transform = value as GrapeCity.Documents.Excel.Drawing.OOModels.ExtensionList;
                        break;
                }
            }
            // Returns the LineNode filled from the pairs.
            return target;
        }
    }
}
