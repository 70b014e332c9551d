namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.AutoIo.Chart;
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    internal partial class ChartJsonReader
    {
        public static BarPlotAreaModel ReadBarSeries2(JsonReader2 reader)
        {
            BarPlotAreaModel result = new BarPlotAreaModel();
            // The value saved here marks the level this object was entered at. The loop ends only
            // on an EndObject seen while the current level is no greater than this value.
            // EndObject tokens of nested objects come at a deeper level and pass through without
            // stopping it.
            var depth = reader.mi;
            while (reader.zf())
            {
                // If input ends before the closing brace, the loop ends when the while condition
                // fails and the partly filled model is still returned. Keys that never appear keep
                // whatever the constructor gave them.
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    // Unknown property names match no case and are passed over. If a key appears
                    // twice, the later value overwrites the earlier one.
                    switch (reader.mg as string)
                    {
                        case "cat":
                            // "cat" and "idx" both assign a PrimaryAxis member, but through
                            // different static types. Keep the cast under "idx" so each key goes
                            // to its own member.
                            result.PrimaryAxis = ReadCategorySource(reader);
                            break;
                        case "val":
                            result.SecondaryAxis = ReadNumericDataSource(reader);
                            break;
                        case "idx":
                            ((PlotAreaModel)result).PrimaryAxis = ReadUIntValue(reader);
                            break;
                        case "order":
                            ((PlotAreaModel)result).SecondaryAxis = ReadUIntValue(reader);
                            break;
                        case "tx":
                            result.PlotFormat = ReadTextValueSource(reader);
                            break;
                        case "spPr":
                            result.Fill = ReadShapeProperties2(reader);
                            break;
                        case "marker":
                            result.Layout = ReadMarker(reader);
                            break;
                        case "dPt":
                            List<ComplexShape> points = new List<ComplexShape>();
                            // The array level is saved only after this extra call, so pointDepth
                            // refers to the array itself and not to the "dPt" property.
                            reader.zf();
                            int pointDepth = reader.mi;
                            while (reader.zf())
                            {
                                // Only an EndArray at or above the array's level closes the list.
                                // EndArray tokens of arrays nested inside a point are read past.
                                if (reader.mf == JsonTokenType.EndArray && pointDepth >= reader.mi) break;

                                // Only StartObject tokens start an entry, and scalars in the array
                                // are ignored. An empty array still assigns an empty list, never
                                // null.
                                if (reader.mf == JsonTokenType.StartObject) { points.Add(ReadDataPoint(reader)); }
                            }
                            // The list replaces any value from an earlier "dPt" key. Entries are
                            // not merged.
                            result.ChartGroups = points;
                            break;
                        case "dLbls":
                            result.Frame = ReadDataLabels(reader);
                            break;
                        case "trendline":
                            List<SeriesFrame> trendlines = new List<SeriesFrame>();
                            // Same array pattern as "dPt": the level is saved after this call and
                            // the loop stops at the matching EndArray.
                            reader.zf();
                            int trendlineDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && trendlineDepth >= reader.mi) break;

                                if (reader.mf == JsonTokenType.StartObject) { trendlines.Add(ReadTrendline(reader)); }
                            }
                            result.Drawings = trendlines;
                            break;
                        case "errBars":
                            List<SeriesRoot> errorBars = new List<SeriesRoot>();
                            // Same array pattern. An empty "errBars" array yields an empty list in
                            // Labels.
                            reader.zf();
                            int errorBarDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && errorBarDepth >= reader.mi) break;

                                if (reader.mf == JsonTokenType.StartObject) { errorBars.Add(ReadErrorBars(reader)); }
                            }
                            result.Labels = errorBars;
                            break;
                        case "extLst":
                            result.Transform = ReadExtensionList2(reader);
                            break;
                    }
                }
            }
            return result;
        }

        public static LinePlotAreaModel ReadScatterSeries2(JsonReader2 reader)
        {
            LinePlotAreaModel result = new LinePlotAreaModel();
            // Same object-walking rule as the bar series: the loop stops at the EndObject at or
            // above this level.
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    // The scatter series uses "xVal"/"yVal" where the bar series uses "cat"/"val".
                    // The remaining keys are handled the same way as in ReadBarSeries2.
                    switch (reader.mg as string)
                    {
                        case "xVal":
                            result.PrimaryAxis = ReadCategorySource(reader);
                            break;
                        case "yVal":
                            result.SecondaryAxis = ReadNumericDataSource(reader);
                            break;
                        case "idx":
                            ((PlotAreaModel)result).PrimaryAxis = ReadUIntValue(reader);
                            break;
                        case "order":
                            ((PlotAreaModel)result).SecondaryAxis = ReadUIntValue(reader);
                            break;
                        case "tx":
                            result.PlotFormat = ReadTextValueSource(reader);
                            break;
                        case "spPr":
                            result.Fill = ReadShapeProperties2(reader);
                            break;
                        case "marker":
                            result.Layout = ReadMarker(reader);
                            break;
                        case "dPt":
                            List<ComplexShape> points = new List<ComplexShape>();
                            // The array level is saved after this call, so only the "dPt" array's
                            // own EndArray ends the loop.
                            reader.zf();
                            int pointDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && pointDepth >= reader.mi) break;

                                if (reader.mf == JsonTokenType.StartObject) { points.Add(ReadDataPoint(reader)); }
                            }
                            result.ChartGroups = points;
                            break;
                        case "dLbls":
                            result.Frame = ReadDataLabels(reader);
                            break;
                        case "trendline":
                            List<SeriesFrame> trendlines = new List<SeriesFrame>();
                            // Same array pattern for trendlines. Non-object tokens are skipped.
                            reader.zf();
                            int trendlineDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && trendlineDepth >= reader.mi) break;

                                if (reader.mf == JsonTokenType.StartObject) { trendlines.Add(ReadTrendline(reader)); }
                            }
                            result.Drawings = trendlines;
                            break;
                        case "errBars":
                            List<SeriesRoot> errorBars = new List<SeriesRoot>();
                            // Same array pattern for error bars. An empty array gives an empty
                            // list.
                            reader.zf();
                            int errorBarDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && errorBarDepth >= reader.mi) break;

                                if (reader.mf == JsonTokenType.StartObject) { errorBars.Add(ReadErrorBars(reader)); }
                            }
                            result.Labels = errorBars;
                            break;
                        case "extLst":
                            result.Transform = ReadExtensionList2(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// The object is read through to its closing EndObject so the caller resumes after it. The
        /// value returned is GridlineType.major whatever the object holds.
        /// </summary>
        public static GridlineType ReadFontSchemeKind(JsonReader2 reader)
        {
            GridlineType result = GridlineType.major;
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    _ = reader.mg;
                }
            }
            return result;
        }

        /// <summary>
        /// Each theme slot is read as an integer and cast to EmptyStyleSetModel. The cast does no
        /// range check, so any integer is stored as it stands.
        /// </summary>
        public static AxisSet ReadThemeColorScheme(JsonReader2 reader)
        {
            AxisSet result = new AxisSet();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "extLst":
                            result.Scaling = ReadExtensionList(reader);
                            break;
                        case "bg1":
                            // The property name and its value arrive as separate tokens, so the
                            // value is taken only after this call. Keep the call before the
                            // conversion.
                            reader.zf();
                            // Convert.ToInt32 gives 0 for a null value. It throws FormatException
                            // for non-numeric text and OverflowException for numbers outside the
                            // Int32 range.
                            result.XAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "tx1":
                            reader.zf();
                            result.YAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "bg2":
                            reader.zf();
                            result.ZAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "tx2":
                            reader.zf();
                            result.SecondaryXAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "accent1":
                            reader.zf();
                            result.SecondaryYAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "accent2":
                            reader.zf();
                            result.CategoryAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "accent3":
                            reader.zf();
                            result.ValueAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "accent4":
                            reader.zf();
                            result.SeriesAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "accent5":
                            reader.zf();
                            result.MajorGridlines = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "accent6":
                            reader.zf();
                            result.MinorGridlines = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "hlink":
                            reader.zf();
                            result.TitleAxis = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                        case "folHlink":
                            reader.zf();
                            result.DisplayUnits = (EmptyStyleSetModel)Convert.ToInt32(reader.mg);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Like ReadFontSchemeKind, this reads the object to its end so reading stays aligned. It
        /// always returns EmptyStyleSetModel.dk1.
        /// </summary>
        public static EmptyStyleSetModel ReadThemeColorKind(JsonReader2 reader)
        {
            EmptyStyleSetModel result = EmptyStyleSetModel.dk1;
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    _ = reader.mg;
                }
            }
            return result;
        }

        /// <summary>
        /// Only "sqref" is kept and other keys are ignored. If "sqref" repeats, the last one wins.
        /// If it is absent, Text is left as constructed.
        /// </summary>
        public static AxisTitleText ReadConditionalRangeSet(JsonReader2 reader)
        {
            AxisTitleText result = new AxisTitleText();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "sqref")
                {
                    result.Text = reader.zh();
                }
            }
            return result;
        }

        /// <summary>
        /// Same single-key reading as ReadConditionalRangeSet, producing a LegendEntryText.
        /// </summary>
        public static LegendEntryText ReadValidationRangeSet(JsonReader2 reader)
        {
            LegendEntryText result = new LegendEntryText();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "sqref")
                {
                    result.Text = reader.zh();
                }
            }
            return result;
        }

        /// <summary>
        /// Same single-key reading again, producing a DataLabelText.
        /// </summary>
        public static DataLabelText ReadDataValidationRangeSet(JsonReader2 reader)
        {
            DataLabelText result = new DataLabelText();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "sqref")
                {
                    result.Text = reader.zh();
                }
            }
            return result;
        }

        /// <summary>
        /// Only "tx" is read here. A nested "tx" inside the value is handled by ReadSeriesText and
        /// is not matched again at this level.
        /// </summary>
        public static ShapeReference ReadSeriesText2(JsonReader2 reader)
        {
            ShapeReference result = new ShapeReference();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "tx")
                {
                    result.Target = ReadSeriesText(reader);
                }
            }
            return result;
        }

        public static OptionsWrapper ReadCategoryRef(JsonReader2 reader)
        {
            OptionsWrapper result = new OptionsWrapper();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "cat")
                {
                    result.Options = ReadCategorySource(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// Each group reader takes only its "ser" key. If "ser" appears more than once, the last
        /// one replaces the earlier ones. Names of the series readers called here differ from the
        /// group names and are used as they stand.
        /// </summary>
        public static AxisBinding ReadBarChartGroup(JsonReader2 reader)
        {
            AxisBinding result = new AxisBinding();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "ser")
                {
                    result.Binding = ReadBarSeries(reader);
                }
            }
            return result;
        }

        public static MarkerOptions ReadLineChartGroup(JsonReader2 reader)
        {
            MarkerOptions result = new MarkerOptions();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "ser")
                {
                    result.Marker = ReadLineSeries(reader);
                }
            }
            return result;
        }

        public static DataPointOptions ReadPieChartGroup(JsonReader2 reader)
        {
            DataPointOptions result = new DataPointOptions();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "ser")
                {
                    result.Point = ReadScatterSeries(reader);
                }
            }
            return result;
        }

        public static LabelOptions ReadAreaChartGroup(JsonReader2 reader)
        {
            LabelOptions result = new LabelOptions();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "ser")
                {
                    result.Label = ReadPictureSeries(reader);
                }
            }
            return result;
        }

        public static TrendlineOptions ReadRadarChartGroup(JsonReader2 reader)
        {
            TrendlineOptions result = new TrendlineOptions();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "ser")
                {
                    result.Trendline = ReadPieSeries(reader);
                }
            }
            return result;
        }

        public static ErrorBarOptions ReadBubbleChartGroup(JsonReader2 reader)
        {
            ErrorBarOptions result = new ErrorBarOptions();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "ser")
                {
                    result.ErrorBar = ReadBubbleSeries(reader);
                }
            }
            return result;
        }

        public static DropLineOptions ReadDoughnutChartGroup(JsonReader2 reader)
        {
            DropLineOptions result = new DropLineOptions();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "ser")
                {
                    result.DropLine = ReadAreaSeries(reader);
                }
            }
            return result;
        }

        public static SeriesLinesOptions ReadSurfaceChartGroup(JsonReader2 reader)
        {
            SeriesLinesOptions result = new SeriesLinesOptions();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "ser")
                {
                    result.SeriesLines = ReadAreaSeries2(reader);
                }
            }
            return result;
        }

        /// <summary>
        /// "f" holds the formula text and "dlblRangeCache" its cached strings. The two are read
        /// independently and either may be absent.
        /// </summary>
        public static FormulaHolder ReadDataLabelRangeCache(JsonReader2 reader)
        {
            FormulaHolder result = new FormulaHolder();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "f":
                            result.Formula = reader.zh();
                            break;
                        case "dlblRangeCache":
                            result.FormulaSettings = ReadStringCache(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A single style entry. "explosion" is read as an unsigned value, and the two flags are
        /// read by ReadFlagValue.
        /// </summary>
        public static SeriesStyle ReadPieDataPoint(JsonReader2 reader)
        {
            SeriesStyle result = new SeriesStyle();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "sqref":
                            result.Name = reader.zh();
                            break;
                        case "spPr":
                            result.Fill = ReadShapeProperties2(reader);
                            break;
                        case "explosion":
                            result.Axis = ReadUIntValue(reader);
                            break;
                        case "invertIfNegative":
                            result.Format = ReadFlagValue(reader);
                            break;
                        case "bubble3D":
                            result.Outline = ReadFlagValue(reader);
                            break;
                        case "marker":
                            result.StyleLayout = ReadMarker(reader);
                            break;
                        case "dLbl":
                            result.StyleEffects = ReadDataLabelItem(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Only "categoryFilterException" is read, as an array of objects. Each object is parsed by
        /// ReadPieDataPoint.
        /// </summary>
        public static SeriesStyleList ReadCategoryFilterSet(JsonReader2 reader)
        {
            SeriesStyleList result = new SeriesStyleList();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName && reader.mg as string == "categoryFilterException")
                {
                    List<SeriesStyle> styles = new List<SeriesStyle>();
                    // The array level is saved after this call, so the loop stops at the EndArray
                    // that closes "categoryFilterException".
                    reader.zf();
                    int styleDepth = reader.mi;
                    while (reader.zf())
                    {
                        if (reader.mf == JsonTokenType.EndArray && styleDepth >= reader.mi) break;

                        if (reader.mf == JsonTokenType.StartObject) { styles.Add(ReadPieDataPoint(reader)); }
                    }
                    result.SeriesStyles = styles;
                }
            }
            return result;
        }

        /// <summary>
        /// "txfldGUID", "f" and "dlblFieldTableCache" map to SheetName, Address and Cache. Each is
        /// optional.
        /// </summary>
        public static DataPointReference ReadDataLabelFieldEntry(JsonReader2 reader)
        {
            DataPointReference result = new DataPointReference();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "txfldGUID":
                            result.SheetName = reader.zh();
                            break;
                        case "f":
                            result.Address = reader.zh();
                            break;
                        case "dlblFieldTableCache":
                            result.Cache = ReadStringCache(reader);
                            break;
                    }
                }
            }
            return result;
        }

        public static ReferenceList ReadDataLabelFieldSet(JsonReader2 reader)
        {
            ReferenceList result = new ReferenceList();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "dlblFTEntry":
                            List<DataPointReference> entries = new List<DataPointReference>();
                            // The array level is saved after this call. An empty "dlblFTEntry"
                            // array yields an empty References list.
                            reader.zf();
                            int entryDepth = reader.mi;
                            while (reader.zf())
                            {
                                if (reader.mf == JsonTokenType.EndArray && entryDepth >= reader.mi) break;

                                if (reader.mf == JsonTokenType.StartObject) { entries.Add(ReadDataLabelFieldEntry(reader)); }
                            }
                            result.References = entries;
                            break;
                        case "dumy":
                            // The value comes after this call. Convert.ToBoolean gives false for
                            // null and throws FormatException for a string other than "True" or
                            // "False".
                            reader.zf();
                            result.IsCached = Convert.ToBoolean(reader.mg);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A graphic frame. "fPublished" is converted with Convert.ToBoolean, so a missing value
        /// (null) reads as false. "macro" is kept as text.
        /// </summary>
        public static ChartSeriesOptions ReadGraphicFrame(JsonReader2 reader)
        {
            ChartSeriesOptions result = new ChartSeriesOptions();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "nvGraphicFramePr":
                            result.Title = ReadNonVisualFrame(reader);
                            break;
                        case "xfrm":
                            result.Fill = ReadTransform2D(reader);
                            break;
                        case "graphic":
                            result.Marker = ReadGraphicDataContainer(reader);
                            break;
                        case "macro":
                            result.Name = reader.zh();
                            break;
                        case "fPublished":
                            // Keep this call before the conversion, because the value follows the
                            // property-name token.
                            reader.zf();
                            result.IsHidden = Convert.ToBoolean(reader.mg);
                            break;
                    }
                }
            }
            return result;
        }

        public static StrokeFormat ReadNonVisualFrame(JsonReader2 reader)
        {
            StrokeFormat result = new StrokeFormat();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "cNvPr":
                            result.Stroke = ReadNonVisualProps(reader);
                            break;
                        case "cNvGraphicFramePr":
                            result.Shadow = ReadGraphicFrameProps(reader);
                            break;
                    }
                }
            }
            return result;
        }

        public static Dimensions ReadLayoutOffset(JsonReader2 reader)
        {
            Dimensions result = new Dimensions();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "x":
                            // The value token comes after this call. Without it the property name
                            // itself would be converted.
                            reader.zf();
                            result.Width = Convert.ToDouble(reader.mg);
                            break;
                        case "y":
                            reader.zf();
                            result.Height = Convert.ToDouble(reader.mg);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Shape properties are gathered into a bag in the order they appear, and "typeName"
        /// decides which shape is built only after the whole object is read. So "typeName" may come
        /// before or after the other keys.
        /// </summary>
        public static RangeSegment ReadChartShape(JsonReader2 reader)
        {
            PropertyBag2 bag = new PropertyBag2();
            string typeName = string.Empty;
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "name":
                            // Properties are appended, not replaced. A repeated key leaves two
                            // entries in the bag.
                            bag.Properties.Add(new Tuple<string, object>("name", reader.zh()));
                            break;
                        case "typeName":
                            typeName = reader.zh();
                            break;
                        case "x":
                            bag.Properties.Add(new Tuple<string, object>("x", reader.zj()));
                            break;
                        case "y":
                            bag.Properties.Add(new Tuple<string, object>("y", reader.zj()));
                            break;
                        case "width":
                            bag.Properties.Add(new Tuple<string, object>("width", reader.zj()));
                            break;
                        case "height":
                            bag.Properties.Add(new Tuple<string, object>("height", reader.zj()));
                            break;
                        case "chartSpace":
                            // The nested chart space is read in full here, so the outer loop
                            // resumes after it.
                            bag.Properties.Add(new Tuple<string, object>("chartSpace", ReadChartSpace(reader)));
                            break;
                        case "src":
                            bag.Properties.Add(new Tuple<string, object>("src", reader.zh()));
                            break;
                        case "useAnimation":
                            bag.Properties.Add(new Tuple<string, object>("useAnimation", reader.zk()));
                            break;
                        case "hoverStyle":
                            bag.Properties.Add(new Tuple<string, object>("hoverStyle", ReadHoverStyle(reader)));
                            break;
                    }
                }
            }
            // A missing or empty "typeName" returns null even when other properties were read.
            if (typeName != string.Empty)
            {
                switch (typeName)
                {
                    // "1" builds a picture shape and "2" a chart shape. Any other typeName falls
                    // through to null, so callers must handle a null shape.
                    case "1":
                        return CreatePictureShape(bag);
                    case "2":
                        return CreateChartShape(bag);
                }
            }
            return null;
        }

        /// <summary>
        /// Hover options. "borderStyle" and "symbolStyle" are nested objects read by their own
        /// readers, and the other keys are scalars.
        /// </summary>
        public static ChartElement ReadHoverStyle(JsonReader2 reader)
        {
            ChartElement result = new ChartElement();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "applyHoverStyle":
                            result.Enabled = reader.zk();
                            break;
                        case "borderStyle":
                            result.Layout = ReadBorderStyle(reader);
                            break;
                        case "transparency":
                            result.Weight = reader.zj();
                            break;
                        case "color":
                            result.Title = reader.zh();
                            break;
                        case "symbolStyle":
                            result.Border = ReadSymbolStyle(reader);
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// "dashStyle" is read with a different reader call from the other keys and lands in Index.
        /// "width" and "transparency" go to X and Y.
        /// </summary>
        public static ChartPosition ReadBorderStyle(JsonReader2 reader)
        {
            ChartPosition result = new ChartPosition();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "width":
                            result.X = reader.zj();
                            break;
                        case "transparency":
                            result.Y = reader.zj();
                            break;
                        case "color":
                            result.Text = reader.zh();
                            break;
                        case "dashStyle":
                            result.Index = reader.zg();
                            break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A symbol style may contain its own "borderStyle", which is read with the same
        /// ReadBorderStyle used for hover borders.
        /// </summary>
        public static ChartBorder ReadSymbolStyle(JsonReader2 reader)
        {
            ChartBorder result = new ChartBorder();
            var depth = reader.mi;
            while (reader.zf())
            {
                if (reader.mf == JsonTokenType.EndObject && depth >= reader.mi) break;

                if (reader.mf == JsonTokenType.PropertyName)
                {
                    switch (reader.mg as string)
                    {
                        case "color":
                            result.Style = reader.zh();
                            break;
                        case "transparency":
                            result.Width = reader.zj();
                            break;
                        case "borderStyle":
                            result.Position = ReadBorderStyle(reader);
                            break;
                    }
                }
            }
            return result;
        }
    }
}
