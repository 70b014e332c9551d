/*
 * Reads chart series and chart-group JSON into the OOC drawing model in two ways. The Read methods
 * walk a Newtonsoft JsonTextReader token by token and dispatch on property names. The Build
 * methods assemble the same model objects from a PropertyBag2 whose values are already converted.
 * Each Read method stops at the first EndObject or EndArray whose depth is at or above the depth
 * it recorded on entry. Nested helpers therefore consume their own value and leave the reader on
 * its closing token, so the caller's next Read moves to the following sibling property. Property
 * names the switch does not list are passed over, and a repeated name overwrites the earlier
 * value.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;
using OOC = GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartJsonReader
    {
        #region serialize

        #region dump
        /// <summary>
        /// Builds one pie series from the reader. The reader must be positioned on the series'
        /// StartObject or on the PropertyName that holds it. Keys that are absent leave the
        /// matching member of the new EffectNode at its default.
        /// </summary>
        public static OOC.EffectNode ReadPieSeries(Newtonsoft.Json.JsonTextReader p)
        {
            var po = new OOC.EffectNode();
            // The depth recorded on entry marks where this object closes. For a series object
            // whose StartObject is at depth 2, its own properties sit at depth 3 and nested
            // objects close at depth 3 or deeper, so only the series' own EndObject at depth 2
            // meets the break test.
            int L = p.Depth;
            while (p.Read())
            {
                // The test uses L >= Depth rather than equality so that an EndObject shallower
                // than the start also ends the loop instead of reading on into the parent.
                if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && L >= p.Depth) { break; }
                if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // The reader is left on the PropertyName here, and each helper advances into
                    // the value itself. A name with no case falls through, and the outer loop just
                    // keeps reading tokens.
                    switch (p.Value as string)
                    {
                        case "explosion":
                            // The explosion value becomes PrimaryAxis. A later idx key writes
                            // PrimaryAxis again through the PlotAreaModel view of the same object.
                            po.PrimaryAxis = ReadUIntValue(p);
                            break;
                        case "cat":
                            ((OOC.BarPlotAreaModel)po).PrimaryAxis = ReadCategorySource(p);
                            break;
                        case "val":
                            po.SecondaryAxis = ReadNumericDataSource(p);
                            break;
                        case "idx":
                            ((OOC.PlotAreaModel)po).PrimaryAxis = ReadUIntValue(p);
                            break;
                        case "order":
                            ((OOC.PlotAreaModel)po).SecondaryAxis = ReadUIntValue(p);
                            break;
                        case "tx":
                            po.PlotFormat = ReadTextValueSource(p);
                            break;
                        case "spPr":
                            po.Fill = ReadShapeProperties2(p);
                            break;
                        case "marker":
                            po.Layout = ReadMarker(p);
                            break;
                        case "dPt":
                            var l_dPt = new List<OOC.ComplexShape>();
                            // The first Read steps from the PropertyName onto the StartArray, and
                            // L01 takes that array's depth. The array's own EndArray then has the
                            // same depth and ends the inner loop, while EndArray tokens inside the
                            // elements are deeper.
                            p.Read(); int L01 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L01 >= p.Depth) { break; }
                                // Only object elements are turned into data points. Scalars, nulls
                                // or nested arrays directly inside the dPt array are read past
                                // without producing an entry.
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    // ReadDataPoint starts on the element's StartObject and
                                    // returns on its EndObject, so the inner loop resumes on the
                                    // next element or the closing bracket.
                                    l_dPt.Add(ReadDataPoint(p));
                                }
                            }
                            // A fresh list is assigned, so a second dPt key in the same object
                            // replaces the first list rather than appending to it. An empty array
                            // yields an empty list, not null.
                            po.ChartGroups = l_dPt;
                            break;
                        case "dLbls":
                            po.Frame = ReadDataLabels(p);
                            break;
                        case "trendline":
                            var l_trendline = new List<OOC.SeriesFrame>();
                            // Trendline arrays follow the same pattern as dPt, with L02 scoping
                            // the array and ReadTrendline consuming each object element.
                            p.Read(); int L02 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L02 >= p.Depth) { break; }
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    l_trendline.Add(ReadTrendline(p));
                                }
                            }
                            po.Drawings = l_trendline;
                            break;
                        case "errBars":
                            var l_errBars = new List<OOC.SeriesRoot>();
                            // Error-bar arrays use the same scheme, with each object element
                            // handed to ReadErrorBars and collected into the Labels list.
                            p.Read(); int L03 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L03 >= p.Depth) { break; }
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    l_errBars.Add(ReadErrorBars(p));
                                }
                            }
                            po.Labels = l_errBars;
                            break;
                        case "extLst":
                            po.Transform = ReadExtensionList2(p);
                            break;
                    }
                }
            }
            // The node is returned even if the object was empty, in which case every member is
            // still at its default.
            return po;
        }
        #endregion

        #region load
        /// <summary>
        /// Fills a pie series from property pairs whose Item2 values are already model objects.
        /// Nothing here parses JSON, so the bag must carry values of the exact types each case
        /// casts to.
        /// </summary>
        public static OOC.EffectNode BuildPieSeries(PropertyBag2 pW)
        {
            var po = new OOC.EffectNode();
            // Pairs are applied in enumeration order, so when a name appears twice the last pair
            // wins.
            foreach(var p in pW.Properties)
            {
                switch (p.Item1)
                {
                    case "explosion":
                        // The as cast yields null when Item2 is of another type, so a mismatched
                        // value silently clears the member instead of throwing.
                        po.PrimaryAxis = p.Item2 as OOC.UIntValue;
                        break;
                    case "cat":
                        ((OOC.BarPlotAreaModel)po).PrimaryAxis = p.Item2 as OOC.ChartSeries;
                        break;
                    case "val":
                        po.SecondaryAxis = p.Item2 as OOC.ExtensionContainer;
                        break;
                    case "idx":
                        ((OOC.PlotAreaModel)po).PrimaryAxis = p.Item2 as OOC.UIntValue;
                        break;
                    case "order":
                        ((OOC.PlotAreaModel)po).SecondaryAxis = p.Item2 as OOC.UIntValue;
                        break;
                    case "tx":
                        po.PlotFormat = p.Item2 as OOC.AxisTitle;
                        break;
                    case "spPr":
                        po.Fill = p.Item2 as OOC.ChartOptions3;
                        break;
                    case "marker":
                        po.Layout = p.Item2 as OOC.LineOptions;
                        break;
                    case "dPt":
                        // The list value must be a List<OOC.ComplexShape> itself. For example, a
                        // List<object> holding ComplexShape items fails the as cast and assigns
                        // null.
                        po.ChartGroups = p.Item2 as List<OOC.ComplexShape>;
                        break;
                    case "dLbls":
                        po.Frame = p.Item2 as OOC.ChartGroup;
                        break;
                    case "trendline":
                        po.Drawings = p.Item2 as List<OOC.SeriesFrame>;
                        break;
                    case "errBars":
                        po.Labels = p.Item2 as List<OOC.SeriesRoot>;
                        break;
                    case "extLst":
                        po.Transform = p.Item2 as OOC.ExtensionList;
                        break;
                }
            }
            // Keys not matched by any case are ignored, and their values are left unused.
            return po;
        }
        #endregion

        #region dump
        /// <summary>
        /// Reads a bubble series using the same depth-bounded loop and array handling as the pie
        /// reader. The keys differ: two flags, a bubble-size data source, and x/y value sources
        /// take the places that hold explosion, cat and val in the pie version.
        /// </summary>
        public static OOC.GroupNode ReadBubbleSeries(Newtonsoft.Json.JsonTextReader p)
        {
            var po = new OOC.GroupNode();
            int L = p.Depth;
            while (p.Read())
            {
                if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && L >= p.Depth) { break; }
                if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (p.Value as string)
                    {
                        case "invertIfNegative":
                            // invertIfNegative is read as a flag into PrimaryAxis. An idx key read
                            // later writes PrimaryAxis again through the PlotAreaModel view.
                            po.PrimaryAxis = ReadFlagValue(p);
                            break;
                        case "bubbleSize":
                            // Bubble sizes are parsed with the same numeric data-source reader as
                            // yVal, but they are stored in PlotFormat.
                            po.PlotFormat = ReadNumericDataSource(p);
                            break;
                        case "bubble3D":
                            po.Fill = ReadFlagValue(p);
                            break;
                        case "xVal":
                            ((OOC.LinePlotAreaModel)po).PrimaryAxis = ReadCategorySource(p);
                            break;
                        case "yVal":
                            po.SecondaryAxis = ReadNumericDataSource(p);
                            break;
                        case "idx":
                            ((OOC.PlotAreaModel)po).PrimaryAxis = ReadUIntValue(p);
                            break;
                        case "order":
                            ((OOC.PlotAreaModel)po).SecondaryAxis = ReadUIntValue(p);
                            break;
                        case "tx":
                            ((OOC.PlotAreaModel)po).PlotFormat = ReadTextValueSource(p);
                            break;
                        case "spPr":
                            ((OOC.PlotAreaModel)po).Fill = ReadShapeProperties2(p);
                            break;
                        case "marker":
                            po.Layout = ReadMarker(p);
                            break;
                        case "dPt":
                            var l_dPt = new List<OOC.ComplexShape>();
                            // L01 is the depth of the dPt StartArray, and the loop collects one
                            // ComplexShape per object element, ending on that array's EndArray.
                            p.Read(); int L01 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L01 >= p.Depth) { break; }
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    l_dPt.Add(ReadDataPoint(p));
                                }
                            }
                            po.ChartGroups = l_dPt;
                            break;
                        case "dLbls":
                            po.Frame = ReadDataLabels(p);
                            break;
                        case "trendline":
                            var l_trendline = new List<OOC.SeriesFrame>();
                            p.Read(); int L02 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L02 >= p.Depth) { break; }
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    l_trendline.Add(ReadTrendline(p));
                                }
                            }
                            po.Drawings = l_trendline;
                            break;
                        case "errBars":
                            var l_errBars = new List<OOC.SeriesRoot>();
                            p.Read(); int L03 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L03 >= p.Depth) { break; }
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    l_errBars.Add(ReadErrorBars(p));
                                }
                            }
                            po.Labels = l_errBars;
                            break;
                        case "extLst":
                            po.Transform = ReadExtensionList2(p);
                            break;
                    }
                }
            }
            return po;
        }
        #endregion

        #region load
        /// <summary>
        /// Bag-based counterpart of ReadBubbleSeries. Each value is taken by an as cast to the type
        /// its key maps to, and the last pair for a repeated key wins.
        /// </summary>
        public static OOC.GroupNode BuildBubbleSeries(PropertyBag2 pW)
        {
            var po = new OOC.GroupNode();
            foreach(var p in pW.Properties)
            {
                switch (p.Item1)
                {
                    case "invertIfNegative":
                        // A value that is not an OOC.BoolFlag becomes null here. The same applies
                        // to bubble3D below.
                        po.PrimaryAxis = p.Item2 as OOC.BoolFlag;
                        break;
                    case "bubbleSize":
                        po.PlotFormat = p.Item2 as OOC.ExtensionContainer;
                        break;
                    case "bubble3D":
                        po.Fill = p.Item2 as OOC.BoolFlag;
                        break;
                    case "xVal":
                        ((OOC.LinePlotAreaModel)po).PrimaryAxis = p.Item2 as OOC.ChartSeries;
                        break;
                    case "yVal":
                        po.SecondaryAxis = p.Item2 as OOC.ExtensionContainer;
                        break;
                    case "idx":
                        ((OOC.PlotAreaModel)po).PrimaryAxis = p.Item2 as OOC.UIntValue;
                        break;
                    case "order":
                        ((OOC.PlotAreaModel)po).SecondaryAxis = p.Item2 as OOC.UIntValue;
                        break;
                    case "tx":
                        ((OOC.PlotAreaModel)po).PlotFormat = p.Item2 as OOC.AxisTitle;
                        break;
                    case "spPr":
                        ((OOC.PlotAreaModel)po).Fill = p.Item2 as OOC.ChartOptions3;
                        break;
                    case "marker":
                        po.Layout = p.Item2 as OOC.LineOptions;
                        break;
                    case "dPt":
                        po.ChartGroups = p.Item2 as List<OOC.ComplexShape>;
                        break;
                    case "dLbls":
                        po.Frame = p.Item2 as OOC.ChartGroup;
                        break;
                    case "trendline":
                        po.Drawings = p.Item2 as List<OOC.SeriesFrame>;
                        break;
                    case "errBars":
                        po.Labels = p.Item2 as List<OOC.SeriesRoot>;
                        break;
                    case "extLst":
                        po.Transform = p.Item2 as OOC.ExtensionList;
                        break;
                }
            }
            return po;
        }
        #endregion

        #region dump
        /// <summary>
        /// Reads an area series. The key set matches the pie series without explosion, and the
        /// depth-bounded loop and array handling are the same.
        /// </summary>
        public static OOC.MarkerNode ReadAreaSeries2(Newtonsoft.Json.JsonTextReader p)
        {
            var po = new OOC.MarkerNode();
            int L = p.Depth;
            while (p.Read())
            {
                if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && L >= p.Depth) { break; }
                if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (p.Value as string)
                    {
                        case "cat":
                            ((OOC.BarPlotAreaModel)po).PrimaryAxis = ReadCategorySource(p);
                            break;
                        case "val":
                            po.SecondaryAxis = ReadNumericDataSource(p);
                            break;
                        case "idx":
                            ((OOC.PlotAreaModel)po).PrimaryAxis = ReadUIntValue(p);
                            break;
                        case "order":
                            ((OOC.PlotAreaModel)po).SecondaryAxis = ReadUIntValue(p);
                            break;
                        case "tx":
                            po.PlotFormat = ReadTextValueSource(p);
                            break;
                        case "spPr":
                            po.Fill = ReadShapeProperties2(p);
                            break;
                        case "marker":
                            po.Layout = ReadMarker(p);
                            break;
                        case "dPt":
                            var l_dPt = new List<OOC.ComplexShape>();
                            // L01 scopes the dPt array, so only its own EndArray stops collection
                            // of ReadDataPoint results.
                            p.Read(); int L01 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L01 >= p.Depth) { break; }
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    l_dPt.Add(ReadDataPoint(p));
                                }
                            }
                            po.ChartGroups = l_dPt;
                            break;
                        case "dLbls":
                            po.Frame = ReadDataLabels(p);
                            break;
                        case "trendline":
                            var l_trendline = new List<OOC.SeriesFrame>();
                            p.Read(); int L02 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L02 >= p.Depth) { break; }
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    l_trendline.Add(ReadTrendline(p));
                                }
                            }
                            po.Drawings = l_trendline;
                            break;
                        case "errBars":
                            var l_errBars = new List<OOC.SeriesRoot>();
                            p.Read(); int L03 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L03 >= p.Depth) { break; }
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    l_errBars.Add(ReadErrorBars(p));
                                }
                            }
                            po.Labels = l_errBars;
                            break;
                        case "extLst":
                            po.Transform = ReadExtensionList2(p);
                            break;
                    }
                }
            }
            return po;
        }
        #endregion

        #region load
        /// <summary>
        /// Bag counterpart of ReadAreaSeries2. It fills a MarkerNode from pre-built values, and any
        /// value of the wrong type is stored as null.
        /// </summary>
        public static OOC.MarkerNode BuildAreaSeries(PropertyBag2 pW)
        {
            var po = new OOC.MarkerNode();
            foreach(var p in pW.Properties)
            {
                switch (p.Item1)
                {
                    case "cat":
                        ((OOC.BarPlotAreaModel)po).PrimaryAxis = p.Item2 as OOC.ChartSeries;
                        break;
                    case "val":
                        po.SecondaryAxis = p.Item2 as OOC.ExtensionContainer;
                        break;
                    case "idx":
                        ((OOC.PlotAreaModel)po).PrimaryAxis = p.Item2 as OOC.UIntValue;
                        break;
                    case "order":
                        ((OOC.PlotAreaModel)po).SecondaryAxis = p.Item2 as OOC.UIntValue;
                        break;
                    case "tx":
                        po.PlotFormat = p.Item2 as OOC.AxisTitle;
                        break;
                    case "spPr":
                        po.Fill = p.Item2 as OOC.ChartOptions3;
                        break;
                    case "marker":
                        po.Layout = p.Item2 as OOC.LineOptions;
                        break;
                    case "dPt":
                        po.ChartGroups = p.Item2 as List<OOC.ComplexShape>;
                        break;
                    case "dLbls":
                        po.Frame = p.Item2 as OOC.ChartGroup;
                        break;
                    case "trendline":
                        po.Drawings = p.Item2 as List<OOC.SeriesFrame>;
                        break;
                    case "errBars":
                        po.Labels = p.Item2 as List<OOC.SeriesRoot>;
                        break;
                    case "extLst":
                        po.Transform = p.Item2 as OOC.ExtensionList;
                        break;
                }
            }
            return po;
        }
        #endregion

        #region dump
        /// <summary>
        /// Walks the object to its closing token using the same depth test as the other readers.
        /// The value it returns is the one assigned to po before the loop.
        /// </summary>
        public static OOC.GroupingType ReadBarGrouping(Newtonsoft.Json.JsonTextReader p)
        {
            var po = OOC.GroupingType.percentStacked;
            // L bounds the scan exactly as in the series readers, so the reader ends on this
            // object's EndObject.
            int L = p.Depth;
            while (p.Read())
            {
                if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && L >= p.Depth) { break; }
                if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (p.Value as string)
                    {
                    }
                }
            }
            return po;
        }
        #endregion

        #region dump
        /// <summary>
        /// Reads a grouping given as a bare number. The reader must be on the PropertyName, and one
        /// Read moves it onto the value token, which is also where the method leaves it.
        /// </summary>
        public static OOC.ModeHolder ReadGroupingValue(Newtonsoft.Json.JsonTextReader p)
        {
            var po = new OOC.ModeHolder();
            // Json.NET reports integers as Int64, and Convert.ToInt32 narrows them, throwing
            // OverflowException outside the int range. A numeric string is parsed, and a null
            // value gives 0. The enum cast keeps any number unchecked, so 2 becomes
            // (GroupingType)2 whether or not a member has that value.
            p.Read();po.Mode = (OOC.GroupingType)Convert.ToInt32(p.Value);
            return po;
        }
        #endregion

        #region dump
        /// <summary>
        /// Reads a drop-lines object whose only recognised key is spPr. The shape properties are
        /// stored in Settings, and every other key is read past.
        /// </summary>
        public static OOC.EntryList ReadDropLines(Newtonsoft.Json.JsonTextReader p)
        {
            var po = new OOC.EntryList();
            int L = p.Depth;
            while (p.Read())
            {
                // The break test stops at this object's EndObject, which has the depth recorded on
                // entry.
                if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && L >= p.Depth) { break; }
                if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (p.Value as string)
                    {
                        case "spPr":
                            po.Settings = ReadShapeProperties2(p);
                            break;
                    }
                }
            }
            return po;
        }
        #endregion

        #region dump
        /// <summary>
        /// Reads a line-chart group. It combines the number-to-enum grouping reader, a flag, and
        /// arrays of series and axis ids, each bounded by the depth of its own StartArray.
        /// </summary>
        public static OOC.ChartElement ReadLineChart(Newtonsoft.Json.JsonTextReader p)
        {
            var po = new OOC.ChartElement();
            int L = p.Depth;
            while (p.Read())
            {
                if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && L >= p.Depth) { break; }
                if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (p.Value as string)
                    {
                        case "grouping":
                            // ReadGroupingValue consumes just the scalar after this PropertyName
                            // and wraps it in a ModeHolder.
                            po.Mode = ReadGroupingValue(p);
                            break;
                        case "varyColors":
                            po.Offset = ReadFlagValue(p);
                            break;
                        case "ser":
                            var l_ser = new List<OOC.ShapeText>();
                            // L01 is the ser array's depth. Each object element is parsed by
                            // ReadLineSeries and kept in document order in Items2.
                            p.Read(); int L01 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L01 >= p.Depth) { break; }
                                if (p.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    // ReadLineSeries must return with the reader on the element's
                                    // EndObject. Otherwise the inner loop would treat that
                                    // element's inner tokens as further array entries.
                                    l_ser.Add(ReadLineSeries(p));
                                }
                            }
                            po.Items2 = l_ser;
                            break;
                        case "dLbls":
                            po.Insets2 = ReadDataLabels(p);
                            break;
                        case "dropLines":
                            po.Options = ReadDropLines(p);
                            break;
                        case "axId":
                            var l_axId = new List<OOC.IntValue>();
                            // axId is expected as a JSON array of numbers, bounded by L02 in the
                            // same way as the ser array.
                            p.Read(); int L02 = p.Depth;
                            while (p.Read())
                            {
                                if (p.TokenType == Newtonsoft.Json.JsonToken.EndArray && L02 >= p.Depth) { break; }
                                // Only Integer tokens become axis ids. Floats, strings or nulls in
                                // the array are read past, so for [1, "2", 3] the list holds two
                                // entries.
                                if (p.TokenType == Newtonsoft.Json.JsonToken.Integer)
                                {
                                    // The reader is already on the integer token here, and
                                    // ReadIntValue turns it into an IntValue.
                                    l_axId.Add(ReadIntValue(p, false));
                                }
                            }
                            po.Items = l_axId;
                            break;
                        case "extLst":
                            po.Insets = ReadExtensionList2(p);
                            break;
                    }
                }
            }
            return po;
        }
        #endregion

        #region load
        /// <summary>
        /// Bag counterpart for a line chart, returning a ChartAxisElement. Besides the keys the
        /// JSON reader handles, it also accepts hiLowLines, upDownBars, marker and smooth values.
        /// </summary>
        public static OOC.ChartAxisElement BuildLineChart(PropertyBag2 pW)
        {
            var po = new OOC.ChartAxisElement();
            foreach(var p in pW.Properties)
            {
                switch (p.Item1)
                {
                    // hiLowLines and dropLines both arrive as EntryList values, but they go to
                    // different members: Items here and Options below.
                    case "hiLowLines":
                        po.Items = p.Item2 as OOC.EntryList;
                        break;
                    case "upDownBars":
                        po.Insets = p.Item2 as OOC.SeriesFormat;
                        break;
                    case "marker":
                        po.Title = p.Item2 as OOC.BoolFlag;
                        break;
                    case "smooth":
                        po.Labels = p.Item2 as OOC.BoolFlag;
                        break;
                    case "grouping":
                        // In the bag, grouping is a raw number rather than a model object, so a
                        // ModeHolder is created and filled with the same Convert.ToInt32 and enum
                        // cast as ReadGroupingValue.
                        var grouping = new OOC.ModeHolder();
                        grouping.Mode = (OOC.GroupingType)Convert.ToInt32(p.Item2);
                        po.Mode = grouping;
                        break;
                    case "varyColors":
                        po.Offset = p.Item2 as OOC.BoolFlag;
                        break;
                    case "ser":
                        var olist0 = new List<OOC.ShapeText>();
                        // ser must hold a List<PropertyBag2>. Any other value makes a0 null, and
                        // the foreach then throws NullReferenceException.
                        var a0 = p.Item2 as List<PropertyBag2>;
                        foreach (var v0 in a0) {
                            // Each nested bag is converted by ReadLineSeriesFromPairs, so series
                            // arrive as bags rather than as finished model objects.
                            olist0.Add(ReadLineSeriesFromPairs(v0));
                        }
                        po.Items2 = olist0;
                        break;
                    case "dLbls":
                        po.Insets2 = p.Item2 as OOC.ChartGroup;
                        break;
                    case "dropLines":
                        po.Options = p.Item2 as OOC.EntryList;
                        break;
                    case "axId":
                        ((OOC.ChartGroupBase)po).Items = p.Item2 as List<OOC.IntValue>;
                        break;
                    case "extLst":
                        ((OOC.ChartGroupBase)po).Insets = p.Item2 as OOC.ExtensionList;
                        break;
                }
            }
            return po;
        }
        #endregion

        #region load
        /// <summary>
        /// Bag-based builder returning a ChartTitleElement. It shares the grouping, varyColors,
        /// ser, dLbls, dropLines and axId handling with BuildLineChart and adds gapDepth.
        /// </summary>
        public static OOC.ChartTitleElement BuildBarChart(PropertyBag2 pW)
        {
            var po = new OOC.ChartTitleElement();
            foreach(var p in pW.Properties)
            {
                switch (p.Item1)
                {
                    // gapDepth must already be an OOC.ShadowBlurValue, and it is stored in Items.
                    // The separate axId list goes to the base ChartGroupBase Items member.
                    case "gapDepth":
                        po.Items = p.Item2 as OOC.ShadowBlurValue;
                        break;
                    case "grouping":
                        var grouping = new OOC.ModeHolder();
                        // The raw grouping number is converted here as in BuildLineChart, so a
                        // value outside the int range throws OverflowException.
                        grouping.Mode = (OOC.GroupingType)Convert.ToInt32(p.Item2);
                        po.Mode = grouping;
                        break;
                    case "varyColors":
                        po.Offset = p.Item2 as OOC.BoolFlag;
                        break;
                    case "ser":
                        var olist0 = new List<OOC.ShapeText>();
                        var a0 = p.Item2 as List<PropertyBag2>;
                        foreach (var v0 in a0) {
                            // Series bags here are also converted with ReadLineSeriesFromPairs, so
                            // each one yields a ShapeText.
                            olist0.Add(ReadLineSeriesFromPairs(v0));
                        }
                        po.Items2 = olist0;
                        break;
                    case "dLbls":
                        po.Insets2 = p.Item2 as OOC.ChartGroup;
                        break;
                    case "dropLines":
                        po.Options = p.Item2 as OOC.EntryList;
                        break;
                    case "axId":
                        ((OOC.ChartGroupBase)po).Items = p.Item2 as List<OOC.IntValue>;
                        break;
                    case "extLst":
                        po.Insets = p.Item2 as OOC.ExtensionList;
                        break;
                }
            }
            return po;
        }
        #endregion

        #region load
        /// <summary>
        /// Bag-based builder returning a LegendElement. The series list, labels, drop lines,
        /// high-low lines and up-down bars are mapped to its own members, and axId and extLst go
        /// through the ChartGroupBase view.
        /// </summary>
        public static OOC.LegendElement BuildAreaChart(PropertyBag2 pW)
        {
            var po = new OOC.LegendElement();
            foreach(var p in pW.Properties)
            {
                switch (p.Item1)
                {
                    case "ser":
                        var olist0 = new List<OOC.ShapeText>();
                        var a0 = p.Item2 as List<PropertyBag2>;
                        foreach (var v0 in a0) {
                            olist0.Add(ReadLineSeriesFromPairs(v0));
                        }
                        // Converted series are stored in Items, not Items2. Later, the axId case
                        // assigns Items through the ChartGroupBase cast.
                        po.Items = olist0;
                        break;
                    case "dLbls":
                        po.Insets = p.Item2 as OOC.ChartGroup;
                        break;
                    case "dropLines":
                        po.Options = p.Item2 as OOC.EntryList;
                        break;
                    case "hiLowLines":
                        // hiLowLines shares the EntryList type with dropLines but is stored in
                        // Layout.
                        po.Layout = p.Item2 as OOC.EntryList;
                        break;
                    case "upDownBars":
                        po.Frame = p.Item2 as OOC.SeriesFormat;
                        break;
                    case "axId":
                        ((OOC.ChartGroupBase)po).Items = p.Item2 as List<OOC.IntValue>;
                        break;
                    case "extLst":
                        ((OOC.ChartGroupBase)po).Insets = p.Item2 as OOC.ExtensionList;
                        break;
                }
            }
            return po;
        }
        #endregion

        #region dump
        /// <summary>
        /// Advances the reader to the EndObject at the entry depth and returns the value po
        /// received before the loop.
        /// </summary>
        public static OOC.SeriesChartStyle ReadScatterStyle(Newtonsoft.Json.JsonTextReader p)
        {
            var po = OOC.SeriesChartStyle.none;
            int L = p.Depth;
            while (p.Read())
            {
                if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && L >= p.Depth) { break; }
                if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (p.Value as string)
                    {
                    }
                }
            }
            return po;
        }
        #endregion

        #region dump
        /// <summary>
        /// Reads a scatter style given as a bare number, leaving the reader on the value token. The
        /// conversion rules are those of ReadGroupingValue: Int64 is narrowed, overflow throws,
        /// null gives 0, and the enum cast is unchecked.
        /// </summary>
        public static OOC.MarkerHolder ReadScatterStyleValue(Newtonsoft.Json.JsonTextReader p)
        {
            var po = new OOC.MarkerHolder();
            // The converted number is cast straight to SeriesChartStyle and held in Marker.
            p.Read();po.Marker = (OOC.SeriesChartStyle)Convert.ToInt32(p.Value);
            return po;
        }
        #endregion

        #region load
        /// <summary>
        /// Bag-based builder for a scatter-chart group. Unlike grouping in the line and bar
        /// builders, scatterStyle is expected here as an already-built MarkerHolder, so a raw
        /// number in the bag fails the as cast and stores null.
        /// </summary>
        public static OOC.DataPointElement BuildScatterChart(PropertyBag2 pW)
        {
            var po = new OOC.DataPointElement();
            foreach(var p in pW.Properties)
            {
                switch (p.Item1)
                {
                    case "scatterStyle":
                        po.Items = p.Item2 as OOC.MarkerHolder;
                        break;
                    case "varyColors":
                        po.Text = p.Item2 as OOC.BoolFlag;
                        break;
                    case "ser":
                        var olist0 = new List<OOC.SeriesText>();
                        var a0 = p.Item2 as List<PropertyBag2>;
                        foreach (var v0 in a0) {
                            // Each series bag goes through ReadScatterSeriesFromPairs and yields a
                            // SeriesText. As in the other builders, a ser value that is not a
                            // List<PropertyBag2> throws in the foreach.
                            olist0.Add(ReadScatterSeriesFromPairs(v0));
                        }
                        po.Items3 = olist0;
                        break;
                    case "dLbls":
                        po.Insets3 = p.Item2 as OOC.ChartGroup;
                        break;
                    case "axId":
                        ((OOC.ChartGroupBase)po).Items = p.Item2 as List<OOC.IntValue>;
                        break;
                    case "extLst":
                        po.Insets = p.Item2 as OOC.ExtensionList;
                        break;
                }
            }
            return po;
        }
        #endregion

        #region dump
        /// <summary>
        /// Reads the radar style object with the same depth-bounded scan and returns the value po
        /// was given before the loop.
        /// </summary>
        public static OOC.RadarStyle ReadStandardStyle(Newtonsoft.Json.JsonTextReader p)
        {
            var po = OOC.RadarStyle.standard;
            // The recorded depth keeps the scan inside this object, so the caller resumes on the
            // token after its EndObject.
            int L = p.Depth;
            while (p.Read())
            {
                if (p.TokenType == Newtonsoft.Json.JsonToken.EndObject && L >= p.Depth) { break; }
                if (p.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (p.Value as string)
                    {
                    }
                }
            }
            return po;
        }
        #endregion

        #endregion
    }
}
