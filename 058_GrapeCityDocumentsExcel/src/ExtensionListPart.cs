/*
 * Writes the worksheet's extLst element. It can contain extension entries for extended conditional
 * format rules, sparkline groups and slicer references. WriteXml first collects the extended
 * rules, leaving out expression rules and data bars whose GradientEnabled and Name are both true.
 * It returns without output when that list, the sparkline groups and the slicer list are all
 * empty. The extended data bars written here are the ones that ConditionalFormatsPart.WriteDataBar
 * refers to by id inside the sheet's own cfRule. NextRelId is a counter that is advanced once per
 * slicer reference written; it is public so it can be set before the call and read afterwards.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ExtensionListPart : XmlPart, IPartWriter
    {
        /// <summary>
        /// Holds the number used for the next "rId" relationship id. WriteSlicerList increments it
        /// after each use.
        /// </summary>
        private int nextRelId;
        private readonly Worksheet3 worksheet;

        public int NextRelId
        {
            get
            {
                return nextRelId;
            }
            set
            {
                nextRelId = value;
            }
        }

        /// <summary>
        /// Passes the part name to the base and keeps the worksheet whose rules, sparklines and
        /// slicers are written.
        /// </summary>
        public ExtensionListPart(Worksheet3 worksheet) : base("extensionLsit")
        {
            this.worksheet = worksheet;
        }

        public override void WriteXml(XmlWriterBase writer)
        {
            writer.IsInline = IsVisible;

            // Despite its name, this list gathers every kind of extended rule that passes the
            // filters below, not only data bars.
            var dataBars = new List<ConditionalFormatRule2>();
            foreach (var item in this.worksheet.Cells2.Rules)
            {
                if (item.IsExtended)
                {
                    if (item is DataBarRule2)
                    {
                        var db = (DataBarRule2)item;
                        // A data bar whose GradientEnabled and Name are both true is skipped.
                        // ConditionalFormatsPart writes no extLst link for that case.
                        if (db.GradientEnabled && db.Name)
                        {
                            continue;
                        }
                    }

                    if (item is ExpressionRule)
                    {
                        continue;
                    }

                    dataBars.Add(item);
                }
            }
            // With nothing to write from any of the three sources, no extLst element is produced
            // at all.
            if (dataBars.Count == 0 && worksheet.Errors.Groups.Count == 0
                && worksheet.SlicerContext.oi.Count == 0)
            {
                return;
            }

            writer.WriteStartElement();
            writer.WriteAttribute("n_", "extLst");
            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            // Conditional formatting and sparkline entries also require IncludeStyles, but slicer
            // entries do not. When styles are excluded and there are no slicers, an empty extLst
            // element is still written.
            if (dataBars.Count != 0 && this.Link.SaveOptions2.IncludeStyles)
            {
                this.WriteConditionalFormattingExt(writer, dataBars);
            }
            if (worksheet.Errors.Groups.Count != 0 && this.Link.SaveOptions2.IncludeStyles)
            {
                this.WriteSparklineGroups(writer, worksheet.Errors.Groups);
            }
            if (worksheet.SlicerContext.oi.Count != 0)
            {
                this.WriteSlicerList(writer, worksheet.SlicerContext.oi);
            }

            writer.WriteEndChildren(); // end extLst
            writer.WriteEndElement();
        }

        /// <summary>
        /// Looks up each slicer's cache by CacheName. It then writes at most two ext entries, one
        /// for slicers with a linked table and one for caches with source tables, however many
        /// slicers there are.
        /// </summary>
        public void WriteSlicerList(XmlWriterBase writer, ekp slicers)
        {
            bool bSlicer = false;
            bool bTimeSlicer = false;
            foreach (SlicerCache4 slicer in worksheet.SlicerContext.oi)
            {
                // Slicers whose cache is missing or is not a SlicerCache3 are skipped and do not
                // affect either flag.
                var cache = worksheet.Workbook2.DrawingObjects.Shapes[slicer.CacheName] as SlicerCache3;
                if (cache == null)
                {
                    continue;
                }

                // A cache with a LinkedTable counts only as a regular slicer. The source-table
                // case is checked only when there is no linked table.
                if (cache.LinkedTable != null)
                {
                    bSlicer = true;
                }
                else if (cache.SourceTables != null && cache.SourceTables.Count > 0)
                {
                    bTimeSlicer = true;
                }
            }

            if (bSlicer)
            {
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "ext");
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "slicerList");
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "slicer");
                // The post-increment writes the current id and then advances it. For example,
                // starting from 3, the first entry is "rId3", and a second entry would be "rId4",
                // leaving NextRelId at 5.
                writer.WriteAttribute("r:id", "rId" + NextRelId++.ToString());
                writer.WriteEndElement();
                writer.WriteEndChildren();
                writer.WriteEndElement();
                writer.WriteEndChildren();
                writer.WriteEndElement();
            }

            if (bTimeSlicer)
            {
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "ext");
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "slicerList");
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "slicer");
                writer.WriteAttribute("r:id", "rId" + NextRelId++.ToString());
                writer.WriteEndElement();
                writer.WriteEndChildren();
                writer.WriteEndElement();
                writer.WriteEndChildren();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes one sparklineGroups extension. Groups are emitted from the last to the first, and
        /// each group carries its attributes, eight color elements, an optional formula and its
        /// sparkline list.
        /// </summary>
        public void WriteSparklineGroups(XmlWriterBase writer, List<SparklineGroup2> groups)
        {
            writer.WriteStartElement();
            writer.WriteAttribute("n_", "ext");
            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            writer.WriteStartElement();
            writer.WriteAttribute("n_", "sparklineGroups");
            writer.WriteStartPart("c_");
            writer.WriteStartChildren();

            // These three RGB colors are the fallbacks used when one of a group's colors has Kind
            // None.
            var defColor = new ExcelColor
            {
                Kind = ColorKind.RGB,
                Value = ExcelColor.ParseHex(""),
            };
            var defNegativeColor = new ExcelColor
            {
                Kind = ColorKind.RGB,
                Value = ExcelColor.ParseHex(""),
            };
            var defAxis = new ExcelColor
            {
                Kind = ColorKind.RGB,
                Value = ExcelColor.ParseHex(""),
            };

            for (int i = groups.Count - 1; i >= 0; i--)
            {
                var sg = groups[i];

                writer.WriteStartElement();
                writer.WriteAttribute("n_", "sparklineGroup");

                // Line is the default and writes no type. Column writes "column", and any other
                // type writes "stacked".
                if (sg.SparkType != SparkType.Line)
                {
                    if (sg.SparkType == SparkType.Column)
                    {
                        writer.WriteAttribute("type", "column");
                    }
                    else
                    {
                        writer.WriteAttribute("type", "stacked");
                    }
                }

                // Zero values and a line width of exactly 0.75 are omitted, so only values that
                // differ from those defaults are written.
                if (sg.ManualMin != 0)
                {
                    writer.WriteProperty("manualMax", sg.ManualMin);
                }

                if (sg.ManualMax != 0)
                {
                    writer.WriteProperty("manualMin", sg.ManualMax);
                }

                if (sg.LineWidth != 0.75)
                {
                    writer.WriteProperty("lineWeight", sg.LineWidth);
                }

                if (sg.RightToLeft)
                {
                    writer.WriteAttribute("dateAxis", "1");
                }

                // Zero is the default and is omitted. NotPlotted is written as "gap", and any
                // other value as "span".
                if (sg.DisplayBlanks != DisplayBlanksAs.Zero)
                {
                    string value = "span";
                    if (sg.DisplayBlanks == DisplayBlanksAs.NotPlotted)
                    {
                        value = "gap";
                    }
                    writer.WriteAttribute("displayEmptyCellsAs", value);
                }


                // Each boolean flag writes its attribute with value "1" only when it is true.
                if (sg.ShowFirst)
                {
                    writer.WriteAttribute("markers", "1");
                }
                if (sg.ShowLast)
                {
                    writer.WriteAttribute("high", "1");
                }
                if (sg.ShowHigh)
                {
                    writer.WriteAttribute("low", "1");
                }
                if (sg.ShowLow)
                {
                    writer.WriteAttribute("first", "1");
                }
                if (sg.ShowNegative)
                {
                    writer.WriteAttribute("last", "1");
                }
                if (sg.ShowMarkers)
                {
                    writer.WriteAttribute("negative", "1");
                }

                if (sg.ShowAxis)
                {
                    writer.WriteAttribute("displayXAxis", "1");
                }
                if (sg.ShowHiddenData)
                {
                    writer.WriteAttribute("displayHidden", "1");
                }

                // An axis group equal to "individual" is omitted. Any other string is written
                // exactly as stored.
                if (sg.AxisGroupMin != "individual")
                {
                    writer.WriteAttribute("minAxisType", sg.AxisGroupMin);
                }
                if (sg.AxisGroupMax != "individual")
                {
                    writer.WriteAttribute("maxAxisType", sg.AxisGroupMax);
                }
                if (sg.Locked)
                {
                    writer.WriteAttribute("rightToLeft", "1");
                }

                writer.WriteStartPart("c_");
                writer.WriteStartChildren();
                // All eight color elements are always written, in this fixed order. Each one uses
                // the group's color when its Kind is not None and otherwise the matching default.
                foreach (var c in new List<Tuple<string, ExcelColor>>
                {
                    new Tuple<string, ExcelColor>("colorSeries",sg.LineColor.Kind != ColorKind.None?sg.LineColor:defColor),
                    new Tuple<string, ExcelColor>("colorNegative",sg.MarkerColor.Kind != ColorKind.None?sg.MarkerColor:defNegativeColor),
                    new Tuple<string, ExcelColor>("colorAxis",sg.FirstPointColor.Kind != ColorKind.None?sg.FirstPointColor:defAxis),
                    new Tuple<string, ExcelColor>("colorMarkers",sg.LastPointColor.Kind != ColorKind.None?sg.LastPointColor:defNegativeColor),
                    new Tuple<string, ExcelColor>("colorFirst",sg.HighPointColor.Kind != ColorKind.None?sg.HighPointColor:defNegativeColor),
                    new Tuple<string, ExcelColor>("colorLast",sg.LowPointColor.Kind != ColorKind.None?sg.LowPointColor:defNegativeColor),
                    new Tuple<string, ExcelColor>("colorHigh",sg.NegativePointColor.Kind != ColorKind.None?sg.NegativePointColor:defNegativeColor),
                    new Tuple<string, ExcelColor>("colorLow",sg.MarkersColor.Kind != ColorKind.None?sg.MarkersColor:defNegativeColor),
                })
                {
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", c.Item1);

                    ColorWriter.WriteColor(writer, c.Item2);

                    writer.WriteEndElement();
                }

                // An empty formula writes no f element. When the data range has no sheet name or
                // names this sheet, the worksheet name is prepended, so "A1:A5" on sheet Data
                // becomes "Data!A1:A5".
                string group = sg.GetFormula();
                if (group != "")
                {
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "f");
                    writer.WriteStartPart("c_");
                    writer.WriteStartChildren();
                    if (sg.DataRange.SheetName == null || sg.DataRange.SheetName == worksheet.Name)
                    {
                        writer.WriteValue6(worksheet.Name + "!" + group);
                    }
                    else
                    {
                        writer.WriteValue6(group);
                    }

                    writer.WriteEndChildren();
                    writer.WriteEndElement();
                }

                writer.WriteStartElement();
                writer.WriteAttribute("n_", "sparklines");
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();
                foreach (var sparkline in sg.Items)
                {
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "sparkline");
                    writer.WriteStartPart("c_");
                    writer.WriteStartChildren();

                    // The sparkline's f element is written only when its data range flags are
                    // neither Empty nor Error. The sqref element with its location is always
                    // written.
                    if (sparkline.DataRange.Flags != ReferenceFlags.Empty && sparkline.DataRange.Flags != ReferenceFlags.Error)
                    {
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "f");
                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        writer.WriteValue6(sparkline.GetReference(worksheet.Name));
                        writer.WriteEndChildren();
                        writer.WriteEndElement();
                    }

                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "sqref");
                    writer.WriteStartPart("c_");
                    writer.WriteStartChildren();
                    writer.WriteValue6(sparkline.Location.ToString());
                    writer.WriteEndChildren();
                    writer.WriteEndElement();
                    writer.WriteEndChildren();
                    writer.WriteEndElement();
                }
                // Closes the sparklines list and element, then the group's child list and the
                // sparklineGroup element.
                writer.WriteEndChildren();
                //</ sparklines>
                writer.WriteEndElement();
                writer.WriteEndChildren();
                writer.WriteEndElement();
            }
            // After the loop, these calls close the sparklineGroups list and element and then the
            // ext list and element opened at the start of this method.
            writer.WriteEndChildren();
            writer.WriteEndElement();
            writer.WriteEndChildren();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the conditionalFormattings extension. Each rule gets its own
        /// conditionalFormatting element holding one cfRule, and its sqref is a child element
        /// rather than an attribute. An empty list writes nothing.
        /// </summary>
        public void WriteConditionalFormattingExt(XmlWriterBase writer, List<ConditionalFormatRule2> rules)
        {
            if (rules.Count > 0)
            {
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "ext");
                // The ext element carries an r_ part with the integers 1 and 3. Each
                // conditionalFormatting below carries an r_ part with the integer 2.
                writer.WriteStartPart("r_");
                writer.WriteStartChildren();
                writer.WriteValue5(1);
                writer.WriteValue5(3);
                writer.WriteEndChildren();
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();
                writer.WriteStartElement();
                writer.WriteAttribute("n_", "conditionalFormattings");
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();

                foreach (var item in rules)
                {
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "conditionalFormatting");
                    writer.WriteStartPart("r_");
                    writer.WriteStartChildren();
                    writer.WriteValue5(2);
                    writer.WriteEndChildren();
                    if (item.IsSuspended)
                    {
                        writer.WriteProperty("pivot", 1);
                    }

                    writer.WriteStartPart("c_");
                    writer.WriteStartChildren();

                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "cfRule");
                    writer.WriteAttribute("type", StringHelper.ToCamelCase(item.Type.ToString()));
                    // For rules that are not expressions, priority is written only for
                    // IconSetRule2 rules whose priority is not -1.
                    if (item.Priority != -1 && item is IconSetRule2)
                    {
                        writer.WriteProperty("priority", item.Priority);
                    }

                    if (item is ExpressionRule)
                    {
                        // The operator comes from ExpressionRule's own Priority member and is
                        // written with plain ToString, without camel-casing. The base-class
                        // priority is reached through the cast.
                        ExpressionRule expression = (ExpressionRule)item;
                        if ((expression as ConditionalFormatRule2).Priority != -1)
                        {
                            writer.WriteProperty("priority", (expression as ConditionalFormatRule2).Priority);
                        }
                        writer.WriteAttribute("operator", expression.Priority.ToString());
                        string id = expression.Name;
                        // The rule name is wrapped in curly braces where they are missing, as in
                        // the other id writers, and written as the id attribute.
                        string guid = (!id.StartsWith("{", StringComparison.Ordinal) ? "{" : "") + id + (!id.EndsWith("}", StringComparison.Ordinal) ? "}" : "");
                        writer.WriteAttribute("id", guid);
                        // Two f elements follow, the first from Bounds' display text and the
                        // second from PriorityIndex. One leading "=" is removed from each.
                        string cvalue = expression.Bounds.GetDisplayText(FormulaFormat.General, null, null);
                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "f");
                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        string fvalue = cvalue;
                        writer.WriteValue6(fvalue.StartsWith("=", StringComparison.Ordinal) ? fvalue.Substring(1) : fvalue);
                        writer.WriteEndChildren();
                        writer.WriteEndElement();
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "f");
                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        fvalue = expression.PriorityIndex;
                        writer.WriteValue6(fvalue.StartsWith("=", StringComparison.Ordinal) ? fvalue.Substring(1) : fvalue);
                        writer.WriteEndChildren();
                        writer.WriteEndElement();
                        writer.WriteEndChildren();
                    }
                    else if (item.Type == ConditionalRuleType.DataBar)
                    {
                        string id = item.Name;
                        string guid = (!id.StartsWith("{", StringComparison.Ordinal) ? "{" : "") + id + (!id.EndsWith("}", StringComparison.Ordinal) ? "}" : "");
                        writer.WriteAttribute("id", guid);

                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "dataBar");

                        var db = item as DataBarRule2;
                        // minLength and maxLength are omitted at 10 and 90. Any other value is
                        // written as a number.
                        if (db.MinPercent != 10)
                        {
                            writer.WriteProperty("minLength", db.MinPercent);
                        }

                        if (db.MaxPercent != 90)
                        {
                            writer.WriteProperty("maxLength", db.MaxPercent);
                        }

                        // showValue="0" unless HideValues is true. border="1" only when SolidFill
                        // is true. gradient="0" unless UseAutoRange is true.
                        if (db.HideValues != true)
                        {
                            writer.WriteAttribute("showValue", "0");
                        }

                        if (db.SolidFill == true)
                        {
                            writer.WriteAttribute("border", "1");
                        }

                        if (db.UseAutoRange != true)
                        {
                            writer.WriteAttribute("gradient", "0");
                        }

                        // Context is the default direction and is omitted. Other directions are
                        // written camel-cased.
                        if (db.Direction != TextDirection2.Context)
                        {
                            writer.WriteAttribute("direction", StringHelper.ToCamelCase(db.Direction.ToString()));
                        }

                        // negativeBarColorSameAsPositive="1" is written when UseNegativeFill is
                        // true, and negativeBarBorderColorSameAsPositive="0" when UseBaseBorder is
                        // false. An AxisPosition of None is omitted.
                        if (db.UseNegativeFill)
                        {
                            writer.WriteAttribute("negativeBarColorSameAsPositive", "1");
                        }

                        if (!db.UseBaseBorder)
                        {
                            writer.WriteAttribute("negativeBarBorderColorSameAsPositive", "0");
                        }

                        if (db.AxisPosition != AutoOrNoneMode.None)
                        {
                            writer.WriteAttribute("axisPosition", StringHelper.ToCamelCase(db.AxisPosition.ToString()));
                        }

                        // Inside dataBar the bar color always comes first, followed by the
                        // thresholds and then the optional border, negative and axis colors.
                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "color");
                        ColorWriter.WriteColor(writer, db.BarFill);
                        writer.WriteEndElement(); // color write

                        foreach (var cfvo in db.Thresholds)
                        {
                            writer.WriteStartElement();
                            writer.WriteAttribute("n_", "cfvo");
                            writer.WriteAttribute("type", StringHelper.ToCamelCase(cfvo.kind.ToString()));
                            // Here a threshold value goes into a nested f element, with a leading
                            // "=" removed, instead of the val attribute used in the main sheet
                            // part.
                            if (cfvo.Value != null)
                            {
                                writer.WriteStartPart("c_");
                                writer.WriteStartChildren();
                                writer.WriteStartElement();
                                writer.WriteAttribute("n_", "f");
                                writer.WriteStartPart("c_");
                                writer.WriteStartChildren();
                                var strCfvoValue = Convert.ToString(cfvo.Value, InvariantFormats.e);
                                writer.WriteValue6(strCfvoValue.StartsWith("=", StringComparison.Ordinal) ? strCfvoValue.Substring(1) : strCfvoValue);
                                writer.WriteEndChildren();
                                writer.WriteEndElement();
                                writer.WriteEndChildren();
                            }
                            writer.WriteEndElement();
                        }
                        // Each optional color is written only under its own condition.
                        // ApplyDefaults is called on the rule's color first, and the color is
                        // written only when its Flags are not None afterwards.
                        if (db.SolidFill == true)
                        {
                            db.BorderColor.ApplyDefaults();
                            if (db.BorderColor.Flags != ColorParts.None)
                            {
                                writer.WriteStartElement();
                                writer.WriteAttribute("n_", "borderColor");
                                ColorWriter.WriteColor(writer, db.BorderColor);
                                writer.WriteEndElement(); // color write
                            }
                        }

                        // The negative fill is written only when UseNegativeFill is not true. The
                        // negative border is written only when UseBaseBorder is not true.
                        if (db.UseNegativeFill != true)
                        {
                            db.NegativeFill.ApplyDefaults();
                            if (db.NegativeFill.Flags != ColorParts.None)
                            {
                                writer.WriteStartElement();
                                writer.WriteAttribute("n_", "negativeFillColor");
                                ColorWriter.WriteColor(writer, db.NegativeFill);
                                writer.WriteEndElement(); // color write
                            }
                        }
                        if (db.UseBaseBorder != true)
                        {
                            db.NegativeBorderColor.ApplyDefaults();
                            if (db.NegativeBorderColor.Flags != ColorParts.None)
                            {
                                writer.WriteStartElement();
                                writer.WriteAttribute("n_", "negativeBorderColor");
                                ColorWriter.WriteColor(writer, db.NegativeBorderColor);
                                writer.WriteEndElement(); // color write
                            }
                        }

                        // The axis color is written only when an axis position other than None is
                        // set.
                        if (db.AxisPosition != AutoOrNoneMode.None)
                        {
                            db.AxisColor.ApplyDefaults();
                            if (db.AxisColor.Flags != ColorParts.None)
                            {
                                writer.WriteStartElement();
                                writer.WriteAttribute("n_", "axisColor");
                                ColorWriter.WriteColor(writer, db.AxisColor);
                                writer.WriteEndElement(); // color write
                            }
                        }

                        // Closes the dataBar child list, the dataBar element and then the cfRule
                        // child list.
                        writer.WriteEndChildren(); // dataBar

                        writer.WriteEndElement();
                        writer.WriteEndChildren();
                    }
                    else if (item.Type == ConditionalRuleType.IconSet)
                    {
                        var sh = item as IconSetRule2;
                        string id = item.Name;
                        string guid = (!id.StartsWith("{", StringComparison.Ordinal) ? "{" : "") + id + (!id.EndsWith("}", StringComparison.Ordinal) ? "}" : "");
                        writer.WriteAttribute("id", guid);

                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "iconSet");

                        // The attribute defaults match WriteIconSet, plus custom="1" when IsCustom
                        // is true.
                        if (sh.PriorityIndex != IconSetType2.Icon3TrafficLights1)
                        {
                            writer.WriteAttribute("iconSet", IconSetTable.ToName(sh.PriorityIndex));
                        }

                        if (sh.HideValues == false)
                        {
                            writer.WriteAttribute("showValue", "0");
                        }

                        if (sh.ShowIconOnly)
                        {
                            writer.WriteAttribute("percent", "1");
                        }

                        if (sh.ReverseOrder)
                        {
                            writer.WriteAttribute("reverse", "1");
                        }

                        if (sh.IsCustom)
                        {
                            writer.WriteAttribute("custom", "1");
                        }

                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();

                        foreach (var cfvo in sh.Thresholds)
                        {
                            writer.WriteStartElement();
                            writer.WriteAttribute("n_", "cfvo");
                            writer.WriteAttribute("type", StringHelper.ToCamelCase(cfvo.kind.ToString()));

                            // In this extension form, gte="0" comes before the value, and the
                            // value is a nested f element.
                            if (!cfvo.isInclusive)
                            {
                                writer.WriteAttribute("gte", "0");
                            }

                            if (cfvo.Value != null)
                            {
                                writer.WriteStartPart("c_");
                                writer.WriteStartChildren();
                                writer.WriteStartElement();
                                writer.WriteAttribute("n_", "f");
                                writer.WriteStartPart("c_");
                                writer.WriteStartChildren();
                                var strCfvoValue = Convert.ToString(cfvo.Value, InvariantFormats.e);
                                writer.WriteValue6(strCfvoValue.StartsWith("=", StringComparison.Ordinal) ? strCfvoValue.Substring(1) : strCfvoValue);
                                writer.WriteEndChildren();
                                writer.WriteEndElement();
                                writer.WriteEndChildren();
                            }

                            writer.WriteEndElement();
                        }

                        // customs
                        foreach (var custom in sh.IconStates)
                        {
                            writer.WriteStartElement();
                            writer.WriteAttribute("n_", "cfIcon");

                            if (custom.IconSet != IconSetType2.Icon3TrafficLights1 || sh.IsCustom)
                            {
                                writer.WriteAttribute("iconSet", IconSetTable.ToName(custom.IconSet));
                            }
                            if (custom.IconIndex != -1)
                            {
                                writer.WriteProperty("iconId", custom.IconIndex);
                            }
                            writer.WriteEndElement();
                        }

                        writer.WriteEndChildren(); // end of iconSet

                        writer.WriteEndElement();
                        writer.WriteEndChildren(); // end cfRule
                    }

                    // Closes the cfRule element. sqref is then written as a sibling element after
                    // it, holding AppliesTo as text.
                    writer.WriteEndElement();

                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "sqref");
                    writer.WriteStartPart("c_");
                    writer.WriteStartChildren();
                    writer.WriteValue6(item.AppliesTo.ToString());
                    writer.WriteEndChildren();
                    writer.WriteEndElement();

                    // Closes this rule's child list and conditionalFormatting element. After the
                    // loop, the calls below close conditionalFormattings and then the ext element.
                    writer.WriteEndChildren();
                    writer.WriteEndElement();
                }
                writer.WriteEndChildren();
                writer.WriteEndElement();

                writer.WriteEndChildren();
                writer.WriteEndElement();
            }
        }
    }
}
