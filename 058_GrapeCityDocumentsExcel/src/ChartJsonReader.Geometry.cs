/*
 * Builds drawing model objects for shape geometry, paths, adjust handles, connection sites, dash
 * patterns and line ends from a Json.NET token stream, with one static reader per JSON object
 * shape. Most readers record the reader's depth on entry, pull tokens until an EndObject at or
 * above that depth, and switch on property names. Nested objects and arrays go to sibling readers
 * such as ReadGeometryPoint, ReadPathDefinition or ReadGeometryGuideList. Arrays are walked with
 * the same depth rule against EndArray, and the element reader is called on each StartObject. All
 * callers share one forward-only reader, so the loop-based readers stop with it on their own
 * closing EndObject. Several readers only skip their object and return a fixed enum default.
 */
using System;
using System.Collections.Generic;
namespace GrapeCity.Documents.Excel
{
    internal partial class ChartJsonReader
    {

        /// <summary>
        /// Fills a ParagraphStyle from a polar adjust-handle object. "pos" goes through
        /// ReadGeometryPoint into Link, and the six guide and limit names are kept as raw strings
        /// in the font and layout properties. The method works whether the caller leaves the reader
        /// on the property name or on the StartObject. For {"ahPolar":{...}} entered at the
        /// property's depth, the object's own EndObject ends the loop. EndObjects of deeper nested
        /// values do not end it.
        /// </summary>
        public static Drawing.OOModels.ParagraphStyle ReadPolarAdjustHandle(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.ParagraphStyle FinalResult = new Documents.Excel.Drawing.OOModels.ParagraphStyle();

            // Depth of the token the caller left the reader on. Only an EndObject at this depth or
            // shallower closes the object being read.
            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // Handled names consume their value inside the case. An unhandled scalar value
                    // is passed over by the next Read because it is not a PropertyName token.
                    switch (reader.Value as string)
                    {
                        case "pos":
                            FinalResult.Link = ReadGeometryPoint(reader);
                            break;
                        case "gdRefR":
                            // ReadAsString advances onto the value and returns it as text, so a
                            // numeric guide value such as 5400000 is stored as the string
                            // "5400000". A JSON null gives null.
                            FinalResult.FontFamily = reader.ReadAsString();
                            break;
                        case "minR":
                            FinalResult.FontSize = reader.ReadAsString();
                            break;
                        case "maxR":
                            FinalResult.FontColor = reader.ReadAsString();
                            break;
                        case "gdRefAng":
                            FinalResult.FontStyle = reader.ReadAsString();
                            break;
                        case "minAng":
                            FinalResult.Alignment = reader.ReadAsString();
                            break;
                        case "maxAng":
                            FinalResult.Spacing = reader.ReadAsString();
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Builds a LinkedStyle from an object with a point under "pos" (to Link) and an angle
        /// string under "ang" (to Name). ReadConnectionSiteList also uses it to read each element
        /// of a "cxn" array.
        /// </summary>
        public static Drawing.OOModels.LinkedStyle ReadAngleAdjustHandle(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.LinkedStyle FinalResult = new Documents.Excel.Drawing.OOModels.LinkedStyle();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "pos":
                            FinalResult.Link = ReadGeometryPoint(reader);
                            break;
                        case "ang":
                            FinalResult.Name = reader.ReadAsString();
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Collects adjust handles. Each "ahXY" property adds one item from ReadGeometryHandle, and
        /// each "ahPolar" property adds one item from ReadPolarAdjustHandle, in the order they
        /// appear. Because the two kinds go into separate lists, the relative order between an XY
        /// handle and a polar handle is not kept.
        /// </summary>
        public static Drawing.OOModels.StyleList ReadAdjustHandleList(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.StyleList FinalResult = new Documents.Excel.Drawing.OOModels.StyleList();
            // Both lists are created before reading, so Add never meets a null list. An object
            // with no handles yields two empty lists.
            FinalResult.TextStyles = new List<Drawing.OOModels.TextStyle>();
            FinalResult.ParagraphStyles = new List<Drawing.OOModels.ParagraphStyle>();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "ahXY":
                            FinalResult.TextStyles.Add(ReadGeometryHandle(reader));
                            break;
                        case "ahPolar":
                            FinalResult.ParagraphStyles.Add(ReadPolarAdjustHandle(reader));
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads connection sites: a "cxn" array whose object elements become LinkedStyle entries,
        /// plus the "dumy" boolean into IsEnabled.
        /// </summary>
        public static Drawing.OOModels.StyleSet ReadConnectionSiteList(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.StyleSet FinalResult = new Documents.Excel.Drawing.OOModels.StyleSet();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "cxn":
                            List<Drawing.OOModels.LinkedStyle> _cxn__List = new List<Drawing.OOModels.LinkedStyle>();
                            // Moves from the property name onto the StartArray. The array depth
                            // taken next is the bound for the EndArray test, so EndArrays of
                            // arrays nested inside elements do not stop the loop early.
                            reader.Read();
                            int _arrayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && reader.Depth <= _arrayDepth)
                                {
                                    break;
                                }

                                // Only object elements are read. Scalars and nulls in the array
                                // are passed over.
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    _cxn__List.Add(ReadAngleAdjustHandle(reader));
                                }
                            }
                            // Assigned once the array is finished, so a repeated "cxn" key
                            // replaces the earlier list instead of appending to it.
                            FinalResult.LinkedStyles = _cxn__List;
                            break;
                        case "dumy":
                            reader.Read();
                            // reader.Value holds the boxed token value. Convert.ToBoolean turns a
                            // null token into false, and a string such as "true" is parsed.
                            FinalResult.IsEnabled = Convert.ToBoolean(reader.Value);
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads a connection reference into a SizePair: "id" becomes Width and "idx" becomes
        /// Height. A missing key leaves that property at the value the constructor gave it.
        /// </summary>
        public static Drawing.OOModels.SizePair ReadConnectionReference(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.SizePair FinalResult = new Documents.Excel.Drawing.OOModels.SizePair();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "id":
                            reader.Read();
                            // A JSON integer arrives as a boxed long. Convert.ToInt32 maps a null
                            // token to 0 and throws OverflowException for values outside the int
                            // range, for example 3000000000.
                            FinalResult.Width = Convert.ToInt32(reader.Value);
                            break;
                        case "idx":
                            reader.Read();
                            FinalResult.Height = Convert.ToInt32(reader.Value);
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads an object holding one point under "pt" into MarkerStyle2.Link. It has the same
        /// layout as ReadTextPointContainer apart from the model type.
        /// </summary>
        public static Drawing.OOModels.MarkerStyle2 ReadPointContainer(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.MarkerStyle2 FinalResult = new Documents.Excel.Drawing.OOModels.MarkerStyle2();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "pt":
                            FinalResult.Link = ReadGeometryPoint(reader);
                            break;
                    }
                }
            }
            return FinalResult;
        }


        /// <summary>
        /// Same logic as ReadPointContainer, but it fills a LabelStyle. "pt" is the only property
        /// read.
        /// </summary>
        public static Drawing.OOModels.LabelStyle ReadTextPointContainer(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.LabelStyle FinalResult = new Documents.Excel.Drawing.OOModels.LabelStyle();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "pt":
                            FinalResult.Link = ReadGeometryPoint(reader);
                            break;
                    }
                }
            }
            return FinalResult;
        }


        /// <summary>
        /// Reads an arc description into a CellTextStyle. Width radius, height radius, start angle
        /// and swing angle are stored as strings in FontName, FontSize, FontColor and FontStyle.
        /// ReadPathSegment fills the same four properties when it builds its arc result.
        /// </summary>
        public static Drawing.OOModels.CellTextStyle ReadArcGeometry(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.CellTextStyle FinalResult = new Documents.Excel.Drawing.OOModels.CellTextStyle();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "wR":
                            FinalResult.FontName = reader.ReadAsString();
                            break;
                        case "hR":
                            FinalResult.FontSize = reader.ReadAsString();
                            break;
                        case "stAng":
                            FinalResult.FontColor = reader.ReadAsString();
                            break;
                        case "swAng":
                            FinalResult.FontStyle = reader.ReadAsString();
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads a point list. "pt" is tested with == instead of a switch, and any other property
        /// is ignored.
        /// </summary>
        public static Drawing.OOModels.ColorList ReadPolylinePoints(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.ColorList FinalResult = new Documents.Excel.Drawing.OOModels.ColorList();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "pt")
                {
                    // A fresh list for each "pt" occurrence. Assigning it to Colors after the
                    // array means the last "pt" array in the object wins.
                    List<Drawing.OOModels.LinkTarget> _pt__List = new List<Drawing.OOModels.LinkTarget>();
                    reader.Read();
                    // Depth of the StartArray reached by the Read above. Only the EndArray at this
                    // depth ends the element loop.
                    int _arrayDepth = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && reader.Depth <= _arrayDepth)
                        {
                            break;
                        }

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            // Each object element is handed to ReadGeometryPoint, which consumes
                            // the point before the loop resumes.
                            _pt__List.Add(ReadGeometryPoint(reader));
                        }
                    }
                    FinalResult.Colors = _pt__List;
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Same logic as ReadPolylinePoints, producing a PaletteList. Points from the last "pt"
        /// array end up in Colors.
        /// </summary>
        public static Drawing.OOModels.PaletteList ReadPolygonPoints(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.PaletteList FinalResult = new Documents.Excel.Drawing.OOModels.PaletteList();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "pt")
                {
                    List<Drawing.OOModels.LinkTarget> _pt__List = new List<Drawing.OOModels.LinkTarget>();
                    reader.Read();
                    int _arrayDepth = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && reader.Depth <= _arrayDepth)
                        {
                            break;
                        }

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            _pt__List.Add(ReadGeometryPoint(reader));
                        }
                    }
                    FinalResult.Colors = _pt__List;
                }
            }
            return FinalResult;
        }


        /// <summary>
        /// Reads no data. It walks to the object's closing EndObject so the caller resumes after
        /// it, then returns a new OptionalExtension.
        /// </summary>
        public static Drawing.OOModels.OptionalExtension SkipAlternateGeometry(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.OptionalExtension FinalResult = new Documents.Excel.Drawing.OOModels.OptionalExtension();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    // The discard has no effect on the reader. The Read of the next loop pass is
                    // what moves past each value.
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }

        /// <summary>
        /// Skips the whole object and returns ColorModification.none whatever the object contains.
        /// By contrast, ReadPathDefinition reads the fill mode from an integer.
        /// </summary>
        public static Drawing.OOModels.ColorModification ReadFillMode(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.ColorModification FinalResult = Drawing.OOModels.ColorModification.none;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }


        /// <summary>
        /// Skips the object and returns PathSegmentType.PathLine. The segment types that are
        /// actually used come from "pathToType" in ReadPathGeometry and ReadPathSegment.
        /// </summary>
        public static Drawing.OOModels.PathSegmentType ReadPathSegmentType(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.PathSegmentType FinalResult = Drawing.OOModels.PathSegmentType.PathLine;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads a path geometry into DataSeries2. "PtList" is an array of point objects stored in
        /// Values, and "pathToType" is the segment kind stored in Range.
        /// </summary>
        public static Drawing.OOModels.DataSeries2 ReadPathGeometry(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.DataSeries2 FinalResult = new Documents.Excel.Drawing.OOModels.DataSeries2();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "PtList":
                            List<Drawing.OOModels.LinkTarget> _PtList__List = new List<Drawing.OOModels.LinkTarget>();
                            reader.Read();
                            int _arrayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && reader.Depth <= _arrayDepth)
                                {
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    _PtList__List.Add(ReadGeometryPoint(reader));
                                }
                            }
                            FinalResult.Values = _PtList__List;
                            break;
                        case "pathToType":
                            reader.Read();
                            // The integer is cast straight to PathSegmentType, so it must already
                            // be the enum's underlying number. A null token becomes 0.
                            // ReadPathSegment instead maps 1, 2 and 3 to named kinds.
                            FinalResult.Range = (Drawing.OOModels.PathSegmentType)Convert.ToInt32(reader.Value);
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads one path segment whose JSON object may describe any of three model types and
        /// returns the one chosen by "typeName". Every candidate is filled while the object is
        /// read. The choice is made after the loop, so the order of "typeName" and the data keys in
        /// the object does not matter.
        /// </summary>
        public static Drawing.OOModels.CloneableBase ReadPathSegment(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.DataSeries2 FinalResult = new Documents.Excel.Drawing.OOModels.DataSeries2();
            // Result returned when "typeName" is 2. No property of the object is written into it.
            Drawing.OOModels.OptionalExtension Select_1F18_ThenOf_UnionOOModels_A__Drawing_CT_Path2D_ClosePath_CT_Path2D_MoveTo_CT_Path2D_LnTo_CT_Path2D_ArcTo_CT_Path2D_QuadBezTo_CT_Path2D_CubicBezTo_F18ThenOfA__Drawing_CT_Path2D_ClosePath = new Documents.Excel.Drawing.OOModels.OptionalExtension();
            // Arc result returned when "typeName" is 1. It is filled from "wR", "hR", "stAng" and
            // "swAng".
            Drawing.OOModels.CellTextStyle Select_1F18_ThenOf_UnionOOModels_A__Drawing_CT_Path2D_ClosePath_CT_Path2D_MoveTo_CT_Path2D_LnTo_CT_Path2D_ArcTo_CT_Path2D_QuadBezTo_CT_Path2D_CubicBezTo_F18ThenOfA__Drawing_CT_Path2D_ArcTo = new Documents.Excel.Drawing.OOModels.CellTextStyle();

            // 0 selects the DataSeries2 in FinalResult. Only a "typeName" of 1 or 2 changes it,
            // and a later "typeName" key overrides an earlier one.
            int _selectChoice_1F18 = 0;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "PtList":
                            List<Drawing.OOModels.LinkTarget> _PtList__List = new List<Drawing.OOModels.LinkTarget>();
                            // Unlike the other list readers, the depth is taken on the property
                            // name itself. The first Read inside the loop returns the StartArray,
                            // which is neither an EndArray nor a StartObject, so it is skipped.
                            int _arrayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && reader.Depth <= _arrayDepth)
                                {
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    _PtList__List.Add(ReadGeometryPoint(reader));
                                }
                            }
                            FinalResult.Values = _PtList__List;
                            break;
                        case "typeName":
                            // ReadAsInt32 advances onto the value. 1 picks the arc result and 2
                            // picks the OptionalExtension. Any other number, or null, leaves the
                            // earlier choice in place.
                            switch (reader.ReadAsInt32())
                            {
                                case 1:
                                    _selectChoice_1F18 = 1;
                                    break;
                                case 2:
                                    _selectChoice_1F18 = 2;
                                    break;
                            }
                            break;
                        case "pathToType":
                            // Maps the segment code: 1 gives PathMove, 2 gives PathQuadBez and 3
                            // gives PathCubicBez. Any other number, such as 0 or 7, gives
                            // PathLine. A null leaves Range as the constructor set it.
                            switch (reader.ReadAsInt32())
                            {
                                case null:
                                    break;
                                case 1:
                                    FinalResult.Range = Drawing.OOModels.PathSegmentType.PathMove;
                                    break;
                                case 2:
                                    FinalResult.Range = Drawing.OOModels.PathSegmentType.PathQuadBez;
                                    break;
                                case 3:
                                    FinalResult.Range = Drawing.OOModels.PathSegmentType.PathCubicBez;
                                    break;
                                default:
                                    FinalResult.Range = Drawing.OOModels.PathSegmentType.PathLine;
                                    break;
                            }
                            break;
                        case "wR":
                            // Arc values are stored even when "typeName" never selects the arc. In
                            // that case they are dropped along with that object.
                            Select_1F18_ThenOf_UnionOOModels_A__Drawing_CT_Path2D_ClosePath_CT_Path2D_MoveTo_CT_Path2D_LnTo_CT_Path2D_ArcTo_CT_Path2D_QuadBezTo_CT_Path2D_CubicBezTo_F18ThenOfA__Drawing_CT_Path2D_ArcTo.FontName = reader.ReadAsString();
                            break;
                        case "hR":
                            Select_1F18_ThenOf_UnionOOModels_A__Drawing_CT_Path2D_ClosePath_CT_Path2D_MoveTo_CT_Path2D_LnTo_CT_Path2D_ArcTo_CT_Path2D_QuadBezTo_CT_Path2D_CubicBezTo_F18ThenOfA__Drawing_CT_Path2D_ArcTo.FontSize = reader.ReadAsString();
                            break;
                        case "stAng":
                            Select_1F18_ThenOf_UnionOOModels_A__Drawing_CT_Path2D_ClosePath_CT_Path2D_MoveTo_CT_Path2D_LnTo_CT_Path2D_ArcTo_CT_Path2D_QuadBezTo_CT_Path2D_CubicBezTo_F18ThenOfA__Drawing_CT_Path2D_ArcTo.FontColor = reader.ReadAsString();
                            break;
                        case "swAng":
                            Select_1F18_ThenOf_UnionOOModels_A__Drawing_CT_Path2D_ClosePath_CT_Path2D_MoveTo_CT_Path2D_LnTo_CT_Path2D_ArcTo_CT_Path2D_QuadBezTo_CT_Path2D_CubicBezTo_F18ThenOfA__Drawing_CT_Path2D_ArcTo.FontStyle = reader.ReadAsString();
                            break;
                    }
                }
            }
            // Worked case: {"typeName":1,"wR":"50","PtList":[{...}]} returns the CellTextStyle
            // with FontName "50". The points already read into FinalResult are discarded.
            switch (_selectChoice_1F18)
            {
                // A default label placed before the cases is legal C#. Here it covers choice 0 and
                // any other value.
                default: return FinalResult;
                case 1: return Select_1F18_ThenOf_UnionOOModels_A__Drawing_CT_Path2D_ClosePath_CT_Path2D_MoveTo_CT_Path2D_LnTo_CT_Path2D_ArcTo_CT_Path2D_QuadBezTo_CT_Path2D_CubicBezTo_F18ThenOfA__Drawing_CT_Path2D_ArcTo;
                case 2: return Select_1F18_ThenOf_UnionOOModels_A__Drawing_CT_Path2D_ClosePath_CT_Path2D_MoveTo_CT_Path2D_LnTo_CT_Path2D_ArcTo_CT_Path2D_QuadBezTo_CT_Path2D_CubicBezTo_F18ThenOfA__Drawing_CT_Path2D_ClosePath;
            }
        }


        /// <summary>
        /// Reads one path definition into SeriesEntry. Its fields are the segment list, width and
        /// height as longs, a fill kind, and stroke and extrusion flags.
        /// </summary>
        public static Drawing.OOModels.SeriesEntry ReadPathDefinition(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.SeriesEntry FinalResult = new Documents.Excel.Drawing.OOModels.SeriesEntry();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "pathToList":
                            // The list is typed as CloneableBase because each element may be a
                            // DataSeries2, a CellTextStyle or an OptionalExtension, depending on
                            // that segment's "typeName".
                            List<Drawing.OOModels.CloneableBase> _pathToList__List = new List<Drawing.OOModels.CloneableBase>();
                            reader.Read();
                            int _arrayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && reader.Depth <= _arrayDepth)
                                {
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    // ReadPathSegment is entered on the element's StartObject, and
                                    // its loop ends on that element's matching EndObject.
                                    _pathToList__List.Add(ReadPathSegment(reader));
                                }
                            }
                            FinalResult.Items = _pathToList__List;
                            break;
                        case "w":
                            reader.Read();
                            // Convert.ToInt64 takes the boxed long directly. A null token yields
                            // 0.
                            FinalResult.Offset = Convert.ToInt64(reader.Value);
                            break;
                        case "h":
                            reader.Read();
                            FinalResult.Length = Convert.ToInt64(reader.Value);
                            break;
                        case "fill":
                            reader.Read();
                            // The integer is cast directly into ColorModification without a range
                            // check. 0 becomes whatever member has the underlying value 0.
                            FinalResult.Kind = (Drawing.OOModels.ColorModification)Convert.ToInt32(reader.Value);
                            break;
                        case "stroke":
                            reader.Read();
                            // "stroke" sets IsVisible and "extrusionOk" sets IsLocked. A null
                            // token makes either flag false.
                            FinalResult.IsVisible = Convert.ToBoolean(reader.Value);
                            break;
                        case "extrusionOk":
                            reader.Read();
                            FinalResult.IsLocked = Convert.ToBoolean(reader.Value);
                            break;
                    }
                }
            }
            return FinalResult;
        }


        /// <summary>
        /// Reads the "path" array of path definitions into Entries. Any other property is ignored,
        /// and a repeated "path" key replaces the earlier list.
        /// </summary>
        public static Drawing.OOModels.SeriesList ReadPathList(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.SeriesList FinalResult = new Documents.Excel.Drawing.OOModels.SeriesList();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "path")
                {
                    List<Drawing.OOModels.SeriesEntry> _path__List = new List<Drawing.OOModels.SeriesEntry>();
                    reader.Read();
                    int _arrayDepth = reader.Depth;
                    while (reader.Read())
                    {
                        if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && reader.Depth <= _arrayDepth)
                        {
                            break;
                        }

                        if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                        {
                            _path__List.Add(ReadPathDefinition(reader));
                        }
                    }
                    FinalResult.Entries = _path__List;
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads a preset geometry: adjust values under "avLst" through ReadGeometryGuideList, and
        /// the preset number under "prst" cast to AutoShapeType2.
        /// </summary>
        public static Drawing.OOModels.PlotOptions ReadPresetGeometry(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.PlotOptions FinalResult = new Documents.Excel.Drawing.OOModels.PlotOptions();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "avLst":
                            FinalResult.Items = ReadGeometryGuideList(reader);
                            break;
                        case "prst":
                            reader.Read();
                            // The preset arrives as a number, not a name. Convert.ToInt32 maps
                            // null to 0 before the cast.
                            FinalResult.Range = (Drawing.OOModels.AutoShapeType2)Convert.ToInt32(reader.Value);
                            break;
                    }
                }
            }
            return FinalResult;
        }


        /// <summary>
        /// Same layout as ReadPresetGeometry, but the "prst" number is cast to TextWarpShape and
        /// stored in FormatOptions.
        /// </summary>
        public static Drawing.OOModels.FormatOptions ReadPresetShape(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.FormatOptions FinalResult = new Documents.Excel.Drawing.OOModels.FormatOptions();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "avLst":
                            FinalResult.Items = ReadGeometryGuideList(reader);
                            break;
                        case "prst":
                            reader.Read();
                            FinalResult.Range = (Drawing.OOModels.TextWarpShape)Convert.ToInt32(reader.Value);
                            break;
                    }
                }
            }
            return FinalResult;
        }


        /// <summary>
        /// Reads a custom geometry into ChartModel by delegating each section. Both "avLst" and
        /// "gdLst" use ReadGeometryGuideList but land in Items and SecondaryItems. The handle,
        /// connection and rect sections go to their own readers.
        /// </summary>
        public static Drawing.OOModels.ChartModel ReadCustomGeometry(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.ChartModel FinalResult = new Documents.Excel.Drawing.OOModels.ChartModel();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "avLst":
                            FinalResult.Items = ReadGeometryGuideList(reader);
                            break;
                        case "gdLst":
                            FinalResult.SecondaryItems = ReadGeometryGuideList(reader);
                            break;
                        case "ahLst":
                            FinalResult.PlotDetails = ReadAdjustHandleList(reader);
                            break;
                        case "cxnLst":
                            FinalResult.LegendDetails = ReadConnectionSiteList(reader);
                            break;
                        case "rect":
                            FinalResult.TitleText = ReadGeometryRect(reader);
                            break;
                        case "pathLst":
                            // The path array is read inline, with the same element reader as
                            // ReadPathList. The definitions are stored directly in Entries instead
                            // of being wrapped in a SeriesList.
                            List<Drawing.OOModels.SeriesEntry> _pathLst__List = new List<Drawing.OOModels.SeriesEntry>();
                            reader.Read();
                            int _arrayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && reader.Depth <= _arrayDepth)
                                {
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    _pathLst__List.Add(ReadPathDefinition(reader));
                                }
                            }
                            FinalResult.Entries = _pathLst__List;
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Skips the object and returns LineEndType.none. Real line-end types are read from the
        /// "type" integer in ReadLineEnd.
        /// </summary>
        public static Drawing.OOModels.LineEndType ReadLineEndType(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.LineEndType FinalResult = Drawing.OOModels.LineEndType.none;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Skips the object and returns LineEndSize.sm whatever it contains.
        /// </summary>
        public static Drawing.OOModels.LineEndSize ReadLineEndWidth(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.LineEndSize FinalResult = Drawing.OOModels.LineEndSize.sm;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }


        /// <summary>
        /// Skips the object and returns LineEndLength.sm whatever it contains.
        /// </summary>
        public static Drawing.OOModels.LineEndLength ReadLineEndLength(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.LineEndLength FinalResult = Drawing.OOModels.LineEndLength.sm;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads a line end as three value and flag pairs. "type", "w" and "len" are integers cast
        /// to their enums. The matching "...Specified" booleans are stored separately, so
        /// {"type":2} on its own leaves IsValueSet at its constructed value.
        /// </summary>
        public static Drawing.OOModels.ValueTracker ReadLineEnd(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.ValueTracker FinalResult = new Documents.Excel.Drawing.OOModels.ValueTracker();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "type":
                            reader.Read();
                            // A null token casts as 0. The flag read by "typeSpecified" is what
                            // records whether the value was given.
                            FinalResult.Value = (Drawing.OOModels.LineEndType)Convert.ToInt32(reader.Value);
                            break;
                        case "typeSpecified":
                            reader.Read();
                            FinalResult.IsValueSet = Convert.ToBoolean(reader.Value);
                            break;
                        case "w":
                            reader.Read();
                            FinalResult.Mode = (Drawing.OOModels.LineEndSize)Convert.ToInt32(reader.Value);
                            break;
                        case "wSpecified":
                            reader.Read();
                            FinalResult.IsModeSet = Convert.ToBoolean(reader.Value);
                            break;
                        case "len":
                            reader.Read();
                            FinalResult.Kind = (Drawing.OOModels.LineEndLength)Convert.ToInt32(reader.Value);
                            break;
                        case "lenSpecified":
                            reader.Read();
                            FinalResult.IsKindSet = Convert.ToBoolean(reader.Value);
                            break;
                    }
                }
            }
            return FinalResult;
        }


        /// <summary>
        /// Walks past the effect object and returns an empty MarkerOptions2. No property is copied
        /// into it.
        /// </summary>
        public static Drawing.OOModels.MarkerOptions2 ReadShapeEffect(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.MarkerOptions2 FinalResult = new Documents.Excel.Drawing.OOModels.MarkerOptions2();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads exactly one token as a boolean flag. true yields a new, empty DataOptions, while
        /// false or a JSON null yields null. It has no object loop, so it must be called just
        /// before a boolean value.
        /// </summary>
        public static Drawing.OOModels.DataOptions ReadFillSpecification(Newtonsoft.Json.JsonTextReader reader)
        {
            bool? _bool = reader.ReadAsBoolean();

            if (_bool.HasValue && _bool.Value)
            {
                Drawing.OOModels.DataOptions _ = new GrapeCity.Documents.Excel.Drawing.OOModels.DataOptions();
                return _;
            }
            return null;
        }

        /// <summary>
        /// Reads a line limit. Only "lim" is used, and it is parsed by ReadIntegerValue into
        /// Border.
        /// </summary>
        public static Drawing.OOModels.BorderOptions ReadLineLimit(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.BorderOptions FinalResult = new Documents.Excel.Drawing.OOModels.BorderOptions();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName && reader.Value as string == "lim")
                {
                    FinalResult.Border = ReadIntegerValue(reader, true);
                }
            }
            return FinalResult;
        }

        /// <summary>
        /// Skips the object and returns LineDashStyle2.solid. The actual dash preset is read by
        /// ReadDashSetting.
        /// </summary>
        public static Drawing.OOModels.LineDashStyle2 ReadDashType(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.LineDashStyle2 FinalResult = Drawing.OOModels.LineDashStyle2.solid;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }

        /// <summary>
        /// Advances one token and casts its integer to LineDashStyle2. It has no object loop. If
        /// the next token starts a container, its Value is null, which gives 0, and the container's
        /// contents are left for the caller.
        /// </summary>
        public static Drawing.OOModels.FormatHolder ReadDashSetting(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.FormatHolder FinalResult = new Documents.Excel.Drawing.OOModels.FormatHolder();
            reader.Read();
            FinalResult.Format = (Drawing.OOModels.LineDashStyle2)Convert.ToInt32(reader.Value);
            return FinalResult;
        }


        /// <summary>
        /// Reads one custom dash stop: "d" becomes First and "sp" becomes Second, both through
        /// ReadIntegerValue. A missing key leaves that side at its constructed value.
        /// </summary>
        public static Drawing.OOModels.RangePair ReadDashStop(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.RangePair FinalResult = new Documents.Excel.Drawing.OOModels.RangePair();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "d":
                            FinalResult.First = ReadIntegerValue(reader, true);
                            break;
                        case "sp":
                            FinalResult.Second = ReadIntegerValue(reader, true);
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Reads the "ds" array of dash stops into Ranges, in array order, and the "dumy" boolean
        /// into IsEnabled.
        /// </summary>
        public static Drawing.OOModels.RangeList ReadDashStops(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.RangeList FinalResult = new Documents.Excel.Drawing.OOModels.RangeList();

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    switch (reader.Value as string)
                    {
                        case "ds":
                            // The list is rebuilt for each "ds" key, so only the last array is
                            // kept.
                            List<Drawing.OOModels.RangePair> _ds__List = new List<Drawing.OOModels.RangePair>();
                            reader.Read();
                            int _arrayDepth = reader.Depth;
                            while (reader.Read())
                            {
                                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndArray && reader.Depth <= _arrayDepth)
                                {
                                    break;
                                }

                                if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
                                {
                                    _ds__List.Add(ReadDashStop(reader));
                                }
                            }
                            FinalResult.Ranges = _ds__List;
                            break;
                        case "dumy":
                            reader.Read();
                            FinalResult.IsEnabled = Convert.ToBoolean(reader.Value);
                            break;
                    }
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Skips the object and returns LineCapStyle2.rnd whatever it contains.
        /// </summary>
        public static Drawing.OOModels.LineCapStyle2 ReadLineJoinStyle(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.LineCapStyle2 FinalResult = Drawing.OOModels.LineCapStyle2.rnd;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }



        /// <summary>
        /// Skips the object and returns PenAlignment.Center2 whatever it contains.
        /// </summary>
        public static Drawing.OOModels.PenAlignment ReadPenAlignment(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.PenAlignment FinalResult = Drawing.OOModels.PenAlignment.Center2;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }

        /// <summary>
        /// Skips the object and returns LineCompoundType.Single2 whatever it contains.
        /// </summary>
        public static Drawing.OOModels.LineCompoundType ReadCompoundLineType(Newtonsoft.Json.JsonTextReader reader)
        {
            Drawing.OOModels.LineCompoundType FinalResult = Drawing.OOModels.LineCompoundType.Single2;

            int _objectDepth = reader.Depth;

            while (reader.Read())
            {
                if (reader.TokenType == Newtonsoft.Json.JsonToken.EndObject && reader.Depth <= _objectDepth)
                {
                    break;
                }
                if (reader.TokenType == Newtonsoft.Json.JsonToken.PropertyName)
                {
                    _ = reader.Value;
                }
            }
            return FinalResult;
        }
    }
}
