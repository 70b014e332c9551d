/*
 * Writes two pieces of worksheet XML through an XmlWriterBase: the column list and the conditional
 * formatting blocks. ColumnsPart.WriteChildren may narrow the shared write area in the context to
 * the used range. It then takes the sheet's range map from the root context, asks the worksheet
 * for column segments and writes one element per segment. ConditionalFormatsPart.WriteXml walks
 * the worksheet's rule list and skips some icon-set and date rules. For each remaining rule it
 * writes a conditionalFormatting element holding a single cfRule, and type-specific helpers fill
 * in the rule's attributes and children. Every helper balances its own Start/End calls, and format
 * ids are remapped through context.Extras.FillMap before they are written.
 */
using System;
using System.Globalization;

namespace GrapeCity.Documents.Excel
{
    internal class ColumnsPart : XmlPart
    {
        private readonly Worksheet3 worksheet;
        private readonly WriteContext context;

        /// <summary>
        /// Passes "cols" to the base part and keeps the worksheet and the write context that
        /// WriteChildren reads.
        /// </summary>
        public ColumnsPart(Worksheet3 worksheet, WriteContext p) : base("cols")
        {
            this.worksheet = worksheet;
            context = p;
        }

        public override void WriteChildren(XmlWriterBase writer)
        {
            // When empty-region cells are excluded, the write area becomes the block from (0,0) to
            // the last row and column of the used range. That range is computed with the Data and
            // Style bits cleared from All. For example, a used range ending at row 40, column 7
            // gives CellRange4(0, 0, 40, 7). The result overwrites context.TextMode2, which is
            // shared through the context and read by the BuildSegments call below.
            if (!context.SaveOptions2.IncludeEmptyRegionCells)
            {
                var rangeType = UsedRangeType.All;
                rangeType &= ~UsedRangeType.Data;
                rangeType &= ~UsedRangeType.Style;
                var usedRange = worksheet.GetUsedRange(rangeType, default(CellRange4?), UsedRangeOptions.Default);
                context.TextMode2 = new CellRange4(0, 0, usedRange.EndRow, usedRange.EndColumn);
            }

            // The range map comes from this sheet's entry in RootContext.Sheets, looked up by
            // worksheet name. It stays null when the sheet has no entry or the entry's map is
            // null.
            RangeMap<int> hiddenColumns = null;
            SheetContext passInfo;
            if (context.RootContext.Sheets.TryGetValue(worksheet.Name, out passInfo))
            {
                hiddenColumns = passInfo.Diff.rowDeltas;
            }

            // Falls back to a fresh RangeMap built with (-1, false), so BuildSegments never
            // receives null.
            if (hiddenColumns == null)
            {
                hiddenColumns = new RangeMap<int>(-1, false);
            }

            // Segments are built over TextMode2. The second argument is true exactly when
            // empty-region cells are excluded, which matches the narrowing done above.
            var columns = worksheet.BuildSegments(context.TextMode2, !context.SaveOptions2.IncludeEmptyRegionCells, hiddenColumns, true);

            // With no segments, nothing is written, not even the opening of the child part.
            if (columns.Count == 0)
            {
                return;
            }

            writer.WriteStartPart(XmlNames.ColorPrefix);

            writer.WriteStartChildren();
            foreach (var col in columns)
            {
                // Each segment becomes one element with its min and max attributes and then only
                // the optional attributes that apply to it.
                writer.WriteStartElement();
                writer.WriteAttribute(XmlNames.NumberPrefix, "col");

                writer.WriteAttribute("min", col.Min.ToString());
                writer.WriteAttribute("max", col.Max.ToString());

                // A negative width is left out entirely. The invariant culture keeps the decimal
                // point fixed, so 8.43 is always written as "8.43" and never as "8,43".
                if (col.Width >= 0)
                {
                    writer.WriteAttribute("width", col.Width.ToString(CultureInfo.InvariantCulture));
                }

                // The value read from OutlineLevel is written only when it is non-negative and
                // styles are included in the save.
                int xfIx = col.OutlineLevel;
                if (xfIx >= 0 && context.SaveOptions2.IncludeStyles)
                {
                    writer.WriteProperty(SheetElementNames.ErrorType, xfIx);
                }

                // Each boolean on the segment produces its attribute with value "1" only when it
                // is true; a false flag leaves the attribute absent.
                if (col.Collapsed)
                {
                    writer.WriteAttribute("hidden", "1");
                }
                if (col.Hidden)
                {
                    writer.WriteAttribute("customWidth", "1");
                }
                // A StyleIndex of 0 or less is omitted, as is any value when styles are excluded
                // from the save.
                if (col.StyleIndex > 0 && context.SaveOptions2.IncludeStyles)
                {
                    writer.WriteAttribute("outlineLevel", col.StyleIndex.ToString());
                }
                if (col.BestFit)
                {
                    writer.WriteAttribute("collapsed", "1");
                }

                writer.WriteEndElement();
            }

            writer.WriteEndChildren();
        }
    }

    /// <summary>
    /// Writes one conditionalFormatting element per rule. The dxfId of each rule is translated
    /// through context.Extras.FillMap, so that map must already be filled when WriteXml runs.
    /// </summary>
    internal class ConditionalFormatsPart : XmlPart
    {
        private readonly WriteContext context;
        private readonly Worksheet3 worksheet;

        public ConditionalFormatsPart(Worksheet3 worksheet, WriteContext p) : base("conditionalFormats")
        {
            this.context = p;
            this.worksheet = worksheet;
        }

        /// <summary>
        /// Writes nothing at all when the save options exclude styles.
        /// </summary>
        public override void WriteXml(XmlWriterBase writer)
        {
            if (!context.SaveOptions2.IncludeStyles)
            {
                return;
            }

            writer.IsInline = IsVisible;
            // A null or empty rule list produces no output.
            if (this.worksheet.Cells2.Rules != null && this.worksheet.Cells2.Rules.Count > 0)
            {
                for (int i = 0; i < this.worksheet.Cells2.Rules.Count; i++)
                {
                    var item = this.worksheet.Cells2.Rules[i];
                    // Null entries in the rule list are skipped without writing anything.
                    if (item != null)
                    {
                        // These three checks drop extended IconSetRule2 rules, every IconSetRule,
                        // and DateOccurringRule rules whose PriorityIndex converts to an integer
                        // of 10 or more. None of these get a conditionalFormatting element here.
                        if (item is IconSetRule2 && (item as IconSetRule2).IsExtended)
                        {
                            continue;
                        }
                        if (item is IconSetRule)
                        {
                            continue;
                        }
                        if ((item is DateOccurringRule) && ((int)(item as DateOccurringRule).PriorityIndex >= 10))
                        {
                            continue;
                        }

                        // The target range goes in the sqref attribute as AppliesTo's string form.
                        // Suspended rules also get pivot=1.
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "conditionalFormatting");
                        writer.WriteAttribute("sqref", item.AppliesTo.ToString());
                        if (item.IsSuspended)
                        {
                            writer.WriteProperty("pivot", 1);
                        }

                        // Opens the child list that holds the single cfRule element for this rule.
                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();

                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "cfRule");
                        // The rule type is written as the camel-cased enum name. Priority is
                        // always written, and stopIfTrue=1 is written only when it is set.
                        writer.WriteAttribute("type", StringHelper.ToCamelCase(item.Type.ToString()));
                        writer.WriteProperty("priority", item.Priority);
                        if (item.StopIfTrue)
                        {
                            writer.WriteProperty("stopIfTrue", 1);
                        }

                        // These type tests are separate ifs, not an else-if chain. A rule that
                        // matches several types gets the output of each matching helper, in this
                        // order.
                        if (item is CellValueRule)
                        {
                            WriteCellValue(writer, item);
                        }
                        if (item is ExpressionRule)
                        {
                            WriteExpression(writer, item);
                        }
                        if (item is BlankOrErrorRule)
                        {
                            WriteBlankOrError(writer, item);
                        }
                        if (item is DateOccurringRule)
                        {
                            WriteTimePeriod(writer, item);
                        }
                        if (item is TopBottomRule)
                        {
                            WriteTopBottom(writer, item);
                        }
                        if (item is DuplicateValuesRule)
                        {
                            var style = item as DuplicateValuesRule;
                            // A negative DxfId means no differential format. A DxfId missing from
                            // FillMap also produces no dxfId attribute.
                            if (style.DxfId >= 0)
                            {
                                int id = -1;
                                if (context.Extras.FillMap.TryGetValue(style.DxfId, out id))
                                {
                                    writer.WriteProperty("dxfId", id);
                                }
                            }
                        }
                        if (item is AboveAverageRule)
                        {
                            this.WriteAboveAverage(writer, item);
                        }
                        if (item is ColorScaleRule)
                        {
                            this.WriteColorScale(writer, item);
                        }
                        if (item is DataBarRule2)
                        {
                            this.WriteDataBar(writer, item);
                        }
                        if (item is IconSetRule2)
                        {
                            this.WriteIconSet(writer, item);
                        }

                        // The closes below end, in order, the cfRule element, the child list and
                        // the conditionalFormatting element.
                        writer.WriteEndElement(); // cfRule

                        writer.WriteEndChildren();
                        writer.WriteEndElement();
                    }
                }
            }
        }

        /// <summary>
        /// Writes average-rule attributes, leaving each one out at its default. On
        /// AboveAverageRule, Priority and PriorityIndex are booleans and Bounds is a number,
        /// separate from the base rule's integer priority.
        /// </summary>
        private void WriteAboveAverage(XmlWriterBase writer, ConditionalFormatRule2 f)
        {
            var m = (AboveAverageRule)f;
            if (f.DxfId >= 0)
            {
                int id = -1;
                if (context.Extras.FillMap.TryGetValue(f.DxfId, out id))
                {
                    writer.WriteProperty("dxfId", id);
                }
            }
            // A false Priority writes aboveAverage="0". A true PriorityIndex writes
            // equalAverage="1". A nonzero Bounds is written as stdDev, so 0 never appears.
            if (!m.Priority)
            {
                writer.WriteAttribute("aboveAverage", "0");
            }
            if (m.PriorityIndex)
            {
                writer.WriteAttribute("equalAverage", "1");
            }

            if (m.Bounds != 0)
            {
                writer.WriteAttribute("stdDev", m.Bounds.ToString());
            }
        }

        /// <summary>
        /// Writes a colorScale element inside its own child part. All threshold values are written
        /// first, followed by all colors.
        /// </summary>
        private void WriteColorScale(XmlWriterBase writer, ConditionalFormatRule2 f)
        {
            var cs = (ColorScaleRule)f;

            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            writer.WriteStartElement();
            writer.WriteAttribute("n_", "colorScale");

            // When there are neither thresholds nor colors, the colorScale element is written with
            // no child list.
            if (cs.Thresholds.Count > 0 || cs.Colors.Count > 0)
            {
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();

                if (cs.Thresholds.Count > 0)
                {
                    foreach (var cfvo in cs.Thresholds)
                    {
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "cfvo");
                        writer.WriteAttribute("type", StringHelper.ToCamelCase(cfvo.kind.ToString()));

                        // Values are converted with InvariantFormats.e, and one leading "=" is
                        // removed, so "=A1" is written as val="A1". A null value leaves out the
                        // val attribute.
                        if (cfvo.Value != null)
                        {
                            var strCfvoValue = Convert.ToString(cfvo.Value, InvariantFormats.e);
                            writer.WriteAttribute("val", strCfvoValue.StartsWith("=", StringComparison.Ordinal) ? strCfvoValue.Substring(1) : strCfvoValue);
                        }

                        writer.WriteEndElement();
                    }
                }

                if (cs.Colors.Count > 0)
                {
                    // ColorWriter.WriteColor supplies the attributes of each color element.
                    foreach (var color in cs.Colors)
                    {
                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "color");

                        ColorWriter.WriteColor(writer, color); // color write

                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndChildren();
            }

            // Closes the colorScale element and then the child part opened at the start of this
            // method.
            writer.WriteEndElement();
            writer.WriteEndChildren();
        }

        /// <summary>
        /// Writes the dataBar element. For extended rules that are not fully written through the
        /// extension list, it also writes an extLst element that carries the rule's id.
        /// </summary>
        private void WriteDataBar(XmlWriterBase writer, ConditionalFormatRule2 f)
        {
            var db = (DataBarRule2)f;

            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            writer.WriteStartElement();
            writer.WriteAttribute("n_", "dataBar");

            // showValue=0 is written whenever HideValues is anything other than true.
            if (db.HideValues != true)
            {
                writer.WriteProperty("showValue", 0);
            }

            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            // Null or empty thresholds write no cfvo elements, but the bar color element below is
            // still written.
            if (db.Thresholds != null && db.Thresholds.Count > 0)
            {
                foreach (var cfvo in db.Thresholds)
                {
                    writer.WriteStartElement();

                    // AutoMin and AutoMax thresholds are written with the Min and Max type names.
                    // Every other kind keeps its own camel-cased name.
                    if (cfvo.kind == ColorScaleValueType.AutoMin)
                    {
                        writer.WriteAttribute("n_", "cfvo");
                        writer.WriteAttribute("type", StringHelper.ToCamelCase(ColorScaleValueType.Min.ToString()));
                    }
                    else if (cfvo.kind == ColorScaleValueType.AutoMax)
                    {
                        writer.WriteAttribute("n_", "cfvo");
                        writer.WriteAttribute("type", StringHelper.ToCamelCase(ColorScaleValueType.Max.ToString()));
                    }
                    else
                    {
                        writer.WriteAttribute("n_", "cfvo");
                        writer.WriteAttribute("type", StringHelper.ToCamelCase(cfvo.kind.ToString()));
                    }

                    if (cfvo.Value != null)
                    {
                        var strCfvoValue = Convert.ToString(cfvo.Value, InvariantFormats.e);
                        writer.WriteAttribute("val", strCfvoValue.StartsWith("=", StringComparison.Ordinal) ? strCfvoValue.Substring(1) : strCfvoValue);
                    }

                    writer.WriteEndElement();
                }
            }

            // Exactly one color element follows the thresholds, with rgb taken as the hex string
            // of BarFill.Value.
            writer.WriteStartElement();
            writer.WriteAttribute("n_", "color");

            writer.WriteAttribute("rgb", ExcelColor.ToHexString(db.BarFill.Value));
            writer.WriteEndElement(); // color write

            // Closes the dataBar child list and then the dataBar element, so the optional extLst
            // element below becomes a sibling of dataBar.
            writer.WriteEndChildren(); // dataBar

            writer.WriteEndElement();

            // This is the counterpart of ExtensionListPart.WriteXml. That method skips extended
            // data bars only when both GradientEnabled and Name are true, and these are the cases
            // where either one is false, which are the ones it keeps.
            if (db.IsExtended)
            {
                if (db.GradientEnabled == false || db.Name == false)
                {
                    // write extLst
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "extLst");
                    writer.WriteStartPart("c_");
                    writer.WriteStartChildren();
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "ext");
                    // The r_ part holds the two integers 1 and 17, written before the id element.
                    writer.WriteStartPart("r_");
                    writer.WriteStartChildren();
                    writer.WriteValue5(1);
                    writer.WriteValue5(17);
                    writer.WriteEndChildren();
                    writer.WriteStartPart("c_");
                    writer.WriteStartChildren();
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "id");
                    writer.WriteStartPart("c_");
                    writer.WriteStartChildren();
                    // Name is a boolean on DataBarRule2, so the cast to the base type is needed to
                    // read the string id.
                    string id = ((ConditionalFormatRule2)db).Name;
                    // Curly braces are added only where they are missing. For example, "ABC"
                    // becomes "{ABC}" and "{ABC}" stays unchanged.
                    string guid = (!id.StartsWith("{", StringComparison.Ordinal) ? "{" : "") + id + (!id.EndsWith("}", StringComparison.Ordinal) ? "}" : "");
                    writer.WriteValue6(guid);
                    writer.WriteEndChildren();
                    writer.WriteEndElement();

                    writer.WriteEndChildren();
                    writer.WriteEndElement();

                    writer.WriteEndChildren();
                    writer.WriteEndElement();
                }
            }

            // Closes the child list opened at the start of this method, which holds dataBar and
            // any extLst.
            writer.WriteEndChildren(); // end cfRule
        }

        /// <summary>
        /// Writes an iconSet element for icon-set rules that are not extended, because WriteXml
        /// skips the extended ones before reaching this method.
        /// </summary>
        private void WriteIconSet(XmlWriterBase writer, ConditionalFormatRule2 f)
        {
            var ic = (IconSetRule2)f;

            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            writer.WriteStartElement();
            writer.WriteAttribute("n_", "iconSet");

            // Icon3TrafficLights1 is treated as the default, so no iconSet attribute is written
            // for it. Any other set is written by the name that IconSetTable gives it.
            if (ic.PriorityIndex != IconSetType2.Icon3TrafficLights1)
            {
                writer.WriteAttribute("iconSet", IconSetTable.ToName(ic.PriorityIndex));
            }

            // A false HideValues writes showValue="0". ShowIconOnly and ReverseOrder each add
            // their attribute only when true.
            if (ic.HideValues == false)
            {
                writer.WriteAttribute("showValue", "0");
            }

            if (ic.ShowIconOnly)
            {
                writer.WriteAttribute("percent", "1");
            }

            if (ic.ReverseOrder)
            {
                writer.WriteAttribute("reverse", "1");
            }

            // The threshold child list is opened only when at least one threshold exists.
            if (ic.Thresholds.Count > 0)
            {
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();

                foreach (var cfvo in ic.Thresholds)
                {
                    writer.WriteStartElement();
                    writer.WriteAttribute("n_", "cfvo");
                    writer.WriteAttribute("type", StringHelper.ToCamelCase(cfvo.kind.ToString()));

                    // The value conversion and the stripping of a leading "=" are the same as in
                    // WriteColorScale.
                    if (cfvo.Value != null)
                    {
                        var strCfvoValue = Convert.ToString(cfvo.Value, InvariantFormats.e);
                        writer.WriteAttribute("val", strCfvoValue.StartsWith("=", StringComparison.Ordinal) ? strCfvoValue.Substring(1) : strCfvoValue);
                    }

                    // A threshold that is not inclusive gets gte="0". An inclusive one leaves the
                    // attribute absent.
                    if (!cfvo.isInclusive)
                    {
                        writer.WriteAttribute("gte", "0");
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndChildren();
            }

            writer.WriteEndElement();
            writer.WriteEndChildren(); // end cfRule
        }

        /// <summary>
        /// Writes top/bottom attributes. On TopBottomRule, Bounds and Priority are booleans and
        /// PriorityIndex is the rank.
        /// </summary>
        private void WriteTopBottom(XmlWriterBase writer, ConditionalFormatRule2 f)
        {
            var i = (TopBottomRule)f;
            if (f.DxfId >= 0)
            {
                int id = -1;
                if (context.Extras.FillMap.TryGetValue(f.DxfId, out id))
                {
                    writer.WriteProperty("dxfId", id);
                }
            }

            // A true Bounds writes percent="1" and a true Priority writes bottom="1". A rank of 0
            // is omitted.
            if (i.Bounds)
            {
                writer.WriteAttribute("percent", "1");
            }
            if (i.Priority)
            {
                writer.WriteAttribute("bottom", "1");
            }

            if (i.PriorityIndex != 0)
            {
                writer.WriteProperty("rank", i.PriorityIndex);
            }
        }

        /// <summary>
        /// Writes the dxfId, the comparison operator and one formula element for each operand whose
        /// display text is not null.
        /// </summary>
        private void WriteCellValue(XmlWriterBase writer, ConditionalFormatRule2 f)
        {
            var c = (CellValueRule)f;
            if (f.DxfId >= 0)
            {
                int id = -1;
                if (context.Extras.FillMap.TryGetValue(f.DxfId, out id))
                {
                    writer.WriteProperty("dxfId", id);
                }
            }

            writer.WriteAttribute("operator", StringHelper.ToCamelCase(c.Operator.ToString()));

            if (c.Formulas.Count > 0)
            {
                writer.WriteStartPart("c_");
                writer.WriteStartChildren();

                foreach (var cfv in c.Formulas)
                {
                    string formula = cfv.GetDisplayText(FormulaFormat.General, null, null);
                    if (formula != null)
                    {
                        // Constant operands are normalised. A numeric text is reformatted in the
                        // invariant culture, so "1.50" becomes "1.5". Any other text is wrapped in
                        // quotes, so abc becomes "abc".
                        if (cfv.IsFormula == false)
                        {
                            double? val = ValueConverter.ToNullableDouble(formula, InvariantFormats.e);
                            if (val != null)
                            {
                                formula = ((double)val).ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                formula = "\"" + formula + "\"";
                            }
                        }

                        writer.WriteStartElement();
                        writer.WriteAttribute("n_", "formula");
                        writer.WriteStartPart("c_");
                        writer.WriteStartChildren();
                        // Unlike the other writers, which strip a leading "=", this one adds "="
                        // when it is missing. So "1.5" is written as "=1.5" and the quoted abc as
                        // ="abc".
                        formula = formula.StartsWith("=", StringComparison.Ordinal) ? formula : "=" + formula;
                        writer.WriteValue6(formula);
                        writer.WriteEndChildren();
                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndChildren();
            }
        }

        /// <summary>
        /// Writes an expression rule. The operator comes from the rule's Priority member, the
        /// optional text attribute from PriorityIndex, and the single formula from Bounds.
        /// </summary>
        private void WriteExpression(XmlWriterBase writer, ConditionalFormatRule2 f)
        {
            var td = (ExpressionRule)f;
            if (f.DxfId >= 0)
            {
                int id = -1;
                if (context.Extras.FillMap.TryGetValue(f.DxfId, out id))
                {
                    writer.WriteProperty("dxfId", id);
                }
            }

            writer.WriteAttribute("operator", StringHelper.ToCamelCase(td.Priority.ToString()));

            // The text attribute is omitted when PriorityIndex is null.
            if (td.PriorityIndex != null)
            {
                writer.WriteAttribute("text", td.PriorityIndex);
            }

            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            writer.WriteStartElement();
            writer.WriteAttribute("n_", "formula");
            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            // The formula is always written, with one leading "=" removed. For example,
            // "=ISBLANK(A1)" becomes "ISBLANK(A1)".
            string formula = td.Bounds.GetDisplayText(FormulaFormat.General, null, null);
            formula = formula.StartsWith("=", StringComparison.Ordinal) ? formula.Substring(1) : formula;
            writer.WriteValue6(formula);
            writer.WriteEndChildren();
            writer.WriteEndElement();
            writer.WriteEndChildren();
        }

        /// <summary>
        /// Writes the dxfId and a single formula element taken from PriorityIndex. A leading "=" is
        /// removed as in WriteExpression.
        /// </summary>
        private void WriteBlankOrError(XmlWriterBase writer, ConditionalFormatRule2 f)
        {
            var c = (BlankOrErrorRule)f;
            if (f.DxfId >= 0)
            {
                int id = -1;
                if (context.Extras.FillMap.TryGetValue(f.DxfId, out id))
                {
                    writer.WriteProperty("dxfId", id);
                }
            }

            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            writer.WriteStartElement();
            writer.WriteAttribute("n_", "formula");
            writer.WriteStartPart("c_");
            writer.WriteStartChildren();
            string formula = c.PriorityIndex.GetDisplayText(FormulaFormat.General, null, null);
            formula = formula.StartsWith("=", StringComparison.Ordinal) ? formula.Substring(1) : formula;
            writer.WriteValue6(formula);
            writer.WriteEndChildren();
            writer.WriteEndElement();
            writer.WriteEndChildren();
        }

        /// <summary>
        /// Writes the dxfId and the timePeriod name, camel-cased from PriorityIndex. Only values
        /// below 10 arrive here, because WriteXml skips the rest.
        /// </summary>
        private void WriteTimePeriod(XmlWriterBase writer, ConditionalFormatRule2 f)
        {
            var tp = (DateOccurringRule)f;
            if (f.DxfId >= 0)
            {
                int id = -1;
                if (context.Extras.FillMap.TryGetValue(f.DxfId, out id))
                {
                    writer.WriteProperty("dxfId", id);
                }
            }

            writer.WriteAttribute("timePeriod", StringHelper.ToCamelCase(tp.PriorityIndex.ToString()));
        }
    }
}
