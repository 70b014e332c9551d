/*
 * Reads one conditionalFormatting part of a worksheet from its JSON node tree and turns it into a
 * rule on the worksheet's Cells2 collection. ReadChildren walks the cfRule nodes, reads their
 * attributes and formulas, picks a rule class by the type attribute and leaves the result in
 * currentRule. ReadUnknownProperty stores the sqref ranges and the pivot flag in fields.
 * OnAfterLoad runs after both: it joins the rule with those values, adds it when styles are being
 * loaded, and clears the shared fields for the next part. Differential-format ids are translated
 * through the old-to-new style map passed to the constructor.
 */
namespace GrapeCity.Documents.Excel
{
    using GrapeCity.Documents.Excel.Reader;
    using System;
    using System.Collections.Generic;

    internal class ConditionalFormattingReader : JsonPartReader
    {
        /// <summary>
        /// The collection that receives the rules, taken from the worksheet's Cells2 in the
        /// constructor; OnAfterLoad adds each finished rule to its Rules.
        /// </summary>
        private IFormatConditions2 formatConditions;
        /// <summary>
        /// Hand-off between ReadChildren, which builds the rule, and OnAfterLoad, which attaches
        /// ranges to it, adds it and sets this back to null.
        /// </summary>
        private ConditionalFormatRule2 currentRule;
        /// <summary>
        /// Ranges from the sqref property; null until that property is read and reset to null after
        /// each OnAfterLoad. A rule whose ranges are still null is not added.
        /// </summary>
        private RangeList ranges;
        /// <summary>
        /// Pivot flag from the pivot property; copied into the rule's IsSuspended and then reset to
        /// false.
        /// </summary>
        private bool isPivot;
        /// <summary>
        /// Maps dxfId values as stored in the source to style ids in the loaded workbook; an id
        /// missing from the map leaves the rule's DxfId at -1.
        /// </summary>
        private Dictionary<int, int> styleMap;
        private Worksheet3 worksheet;

        /// <summary>
        /// The reader keeps references to the worksheet and to the caller's dictionary; the map is
        /// not copied, so the caller's later changes are seen here.
        /// </summary>
        public ConditionalFormattingReader(Worksheet3 data, Dictionary<int, int> styleMapOld2New)
        {
            this.worksheet = data;
            this.PartName = "conditionalFormatting";
            this.formatConditions = this.worksheet.Cells2;
            this.Index = 2;
            this.styleMap = styleMapOld2New;
        }

        public override void ReadChildren(JsonReaderBase reader)
        {
            // The children are expected as a JsonArray; if ReadObject returns anything else,
            // nothing is built and currentRule keeps its earlier value.
            JsonArray rules = reader.ReadObject() as JsonArray;
            if (rules != null)
            {
                foreach (object ruleObject in rules)
                {
                    TableJsonNode ruleNode = ruleObject as TableJsonNode;
                    // Only nodes named cfRule that carry properties are used; any other child is
                    // skipped without error.
                    if (((ruleNode != null) && (ruleNode.Name == "cfRule")) && (ruleNode.Properties != null))
                    {
                        JsonArray children;
                        CellValueRule cellValueRule;
                        ExpressionRule expressionRule;
                        BlankOrErrorRule blankOrErrorRule;
                        DateOccurringRule dateOccurringRule;
                        TopBottomRule topBottomRule;
                        DuplicateValuesRule duplicateValuesRule;
                        AboveAverageRule aboveAverageRule;
                        ColorScaleRule colorScaleRule;
                        DataBarRule2 dataBarRule;
                        IconSetRule2 iconSetRule;
                        // Per-attribute defaults, each overwritten only when the matching property
                        // is present: a missing type keeps CellIs, a missing dxfId keeps -1, and a
                        // missing aboveAverage keeps true.
                        ConditionalRuleType ruleType = ConditionalRuleType.CellIs;
                        int cellCondFontId = -1;
                        int priority = 0;
                        string operatorText = null;
                        bool stopIfTrue = false;
                        string text = null;
                        List<string> formulaList = new List<string>();
                        DateRangeType timePeriod = DateRangeType.Today;
                        bool bottom = false;
                        int rank = 0;
                        bool percent = false;
                        bool aboveAverage = true;
                        bool equalAverage = false;
                        int stdDev = 0;
                        object value = ruleNode.Properties["type"];
                        if (value != null)
                        {
                            // The type name is matched case-insensitively against
                            // ConditionalRuleType; an unknown name makes Enum.Parse throw, and the
                            // exception leaves ReadChildren.
                            ruleType = (ConditionalRuleType) Enum.Parse(typeof(ConditionalRuleType), value as string, true);
                        }
                        if ((value = ruleNode.Properties["dxfId"]) != null)
                        {
                            int mappedId = -1;
                            // Translates the stored style id to the new numbering; for example,
                            // with a map {3 → 7}, dxfId 3 gives DxfId 7 and dxfId 4 gives -1.
                            if (this.styleMap.TryGetValue(Convert.ToInt32(value), out mappedId))
                            {
                                cellCondFontId = mappedId;
                            }
                        }
                        if ((value = ruleNode.Properties["priority"]) != null)
                        {
                            priority = Convert.ToInt32(value);
                        }
                        if ((value = ruleNode.Properties["operator"]) != null)
                        {
                            operatorText = value.ToString();
                        }
                        if ((value = ruleNode.Properties["stopIfTrue"]) != null)
                        {
                            // Any nonzero integer counts as true; a value Convert.ToInt32 cannot
                            // convert throws.
                            stopIfTrue = Convert.ToInt32(value) != 0;
                        }
                        if ((value = ruleNode.Properties["text"]) != null)
                        {
                            text = value.ToString();
                        }
                        if ((value = ruleNode.Properties["timePeriod"]) != null)
                        {
                            // The period name is matched case-insensitively against DateRangeType;
                            // an unknown name throws.
                            timePeriod = (DateRangeType) Enum.Parse(typeof(DateRangeType), value.ToString(), true);
                        }
                        if ((value = ruleNode.Properties["bottom"]) != null)
                        {
                            // bottom, percent, aboveAverage and equalAverage go through
                            // JsonModelHelper.ToBool, whereas stopIfTrue, rank and stdDev are
                            // converted as integers.
                            bottom = JsonModelHelper.ToBool(value);
                        }
                        if ((value = ruleNode.Properties["rank"]) != null)
                        {
                            rank = Convert.ToInt32(value);
                        }
                        if ((value = ruleNode.Properties["percent"]) != null)
                        {
                            percent = JsonModelHelper.ToBool(value);
                        }
                        if ((value = ruleNode.Properties["aboveAverage"]) != null)
                        {
                            aboveAverage = JsonModelHelper.ToBool(value);
                        }
                        if ((value = ruleNode.Properties["equalAverage"]) != null)
                        {
                            equalAverage = JsonModelHelper.ToBool(value);
                        }
                        if ((value = ruleNode.Properties["stdDev"]) != null)
                        {
                            stdDev = Convert.ToInt32(value);
                        }
                        // Formulas are gathered from every formula child before any rule is built,
                        // so the branches below can use them wherever they appear among the
                        // children.
                        if ((children = ruleNode.Properties["c_"] as JsonArray) != null)
                        {
                            foreach (object child in children)
                            {
                                TableJsonNode childNode = child as TableJsonNode;
                                if ((childNode != null) && (childNode.Name == "formula"))
                                {
                                    JsonArray formulaContent = childNode.Properties["c_"] as JsonArray;
                                    if (formulaContent != null)
                                    {
                                        foreach (object formulaObject in formulaContent)
                                        {
                                            // Only string entries in a formula node count; entries
                                            // of other kinds are skipped.
                                            if (formulaObject is string)
                                            {
                                                string formula = (string) formulaObject;
                                                formula = FormulaUtil.UnescapeXml(formula);
                                                // One leading "=" is removed so the list holds bare
                                                // formulas, and each branch adds one back; for
                                                // example, "=A1>5" becomes "A1>5" here and "=A1>5"
                                                // on the rule, the same result as a stored "A1>5".
                                                if (formula.StartsWith("="))
                                                {
                                                    formula = formula.Substring(1);
                                                }
                                                formulaList.Add(formula);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Each branch builds one rule class and stores it in currentRule,
                        // replacing any rule made from an earlier cfRule in the same array, so
                        // only the last cfRule of the array reaches OnAfterLoad. A type with no
                        // branch leaves currentRule as it was.
                        switch (ruleType)
                        {
                            case ConditionalRuleType.CellIs:
                            {
                                cellValueRule = new CellValueRule();
                                cellValueRule.Type = ruleType;
                                // Unlike the text rules, the operator must be present and valid
                                // here: Enum.Parse throws on a null or unknown operator name.
                                cellValueRule.Operator = (CellIsOperator) Enum.Parse(typeof(CellIsOperator), operatorText, true);
                                cellValueRule.DxfId = cellCondFontId;
                                cellValueRule.Priority = priority;
                                cellValueRule.StopIfTrue = stopIfTrue;
                                // Every collected formula becomes one entry, in source order, with
                                // its "=" restored.
                                foreach (string formula in formulaList)
                                {
                                    cellValueRule.Formulas.Add(new ValidationCell((object) ("=" + formula), InvariantFormats.e, ValidationType.Custom));
                                }
                                this.currentRule = cellValueRule;
                                break;
                            }
                            case ConditionalRuleType.BeginsWith:
                            case ConditionalRuleType.ContainsText:
                            case ConditionalRuleType.EndsWith:
                            case ConditionalRuleType.NotContainsText:
                            {
                                TextRuleOperator textOperator = TextRuleOperator.ContainsText;
                                // TryParse does not throw; when operatorText is null or unknown it
                                // returns false and writes the enum's default value into
                                // textOperator, replacing the ContainsText set above.
                                Enum.TryParse<TextRuleOperator>(operatorText, true, out textOperator);
                                expressionRule = new ExpressionRule();
                                expressionRule.Type = ruleType;
                                // ExpressionRule's own Priority member takes the text operator;
                                // the cast on the next line reaches the base class's numeric
                                // Priority, which that member hides. The other branches use the
                                // same cast for the same reason.
                                expressionRule.Priority = textOperator;
                                expressionRule.DxfId = cellCondFontId;
                                ((ConditionalFormatRule2) expressionRule).Priority = priority;
                                expressionRule.StopIfTrue = stopIfTrue;
                                expressionRule.PriorityIndex = text;
                                // Text rules keep only the first formula and ignore any others; an
                                // empty list leaves Bounds untouched.
                                if ((formulaList != null) && (formulaList.Count > 0))
                                {
                                    expressionRule.Bounds.SetValue("=" + formulaList[0], InvariantFormats.e);
                                }
                                this.currentRule = expressionRule;
                                break;
                            }
                            case ConditionalRuleType.ContainsBlanks:
                            case ConditionalRuleType.ContainsErrors:
                            case ConditionalRuleType.Expression:
                            case ConditionalRuleType.NotContainsBlanks:
                            case ConditionalRuleType.NotContainsErrors:
                            {
                                // Expression rules share this class with the blank and error
                                // tests, and like them they keep only the first formula.
                                blankOrErrorRule = new BlankOrErrorRule();
                                blankOrErrorRule.Type = ruleType;
                                blankOrErrorRule.DxfId = cellCondFontId;
                                ((ConditionalFormatRule2) blankOrErrorRule).Priority = priority;
                                blankOrErrorRule.StopIfTrue = stopIfTrue;
                                if ((formulaList != null) && (formulaList.Count > 0))
                                {
                                    blankOrErrorRule.PriorityIndex.SetValue("=" + formulaList[0], InvariantFormats.e);
                                }
                                this.currentRule = blankOrErrorRule;
                                break;
                            }
                            case ConditionalRuleType.TimePeriod:
                            {
                                dateOccurringRule = new DateOccurringRule();
                                dateOccurringRule.Type = ruleType;
                                dateOccurringRule.DxfId = cellCondFontId;
                                ((ConditionalFormatRule2) dateOccurringRule).Priority = priority;
                                dateOccurringRule.StopIfTrue = stopIfTrue;
                                dateOccurringRule.PriorityIndex = timePeriod;
                                if ((formulaList != null) && (formulaList.Count > 0))
                                {
                                    dateOccurringRule.Priority.SetValue("=" + formulaList[0], InvariantFormats.e);
                                }
                                this.currentRule = dateOccurringRule;
                                break;
                            }
                            case ConditionalRuleType.Top10:
                            {
                                topBottomRule = new TopBottomRule();
                                topBottomRule.Type = ruleType;
                                topBottomRule.DxfId = cellCondFontId;
                                ((ConditionalFormatRule2) topBottomRule).Priority = priority;
                                topBottomRule.StopIfTrue = stopIfTrue;
                                // Top10 stores bottom, rank and percent in Priority, PriorityIndex
                                // and Bounds and reads no formula; a Top10 node with none of these
                                // attributes gives bottom false, rank 0 and percent false.
                                topBottomRule.Priority = bottom;
                                topBottomRule.PriorityIndex = rank;
                                topBottomRule.Bounds = percent;
                                this.currentRule = topBottomRule;
                                break;
                            }
                            case ConditionalRuleType.DuplicateValues:
                            case ConditionalRuleType.UniqueValues:
                            {
                                duplicateValuesRule = new DuplicateValuesRule();
                                duplicateValuesRule.Type = ruleType;
                                duplicateValuesRule.DxfId = cellCondFontId;
                                ((ConditionalFormatRule2) duplicateValuesRule).Priority = priority;
                                duplicateValuesRule.StopIfTrue = stopIfTrue;
                                // DuplicateValues leaves Priority at the value the new
                                // DuplicateValuesRule starts with; only UniqueValues writes false
                                // to it.
                                if (ruleType == ConditionalRuleType.UniqueValues)
                                {
                                    duplicateValuesRule.Priority = false;
                                }
                                this.currentRule = duplicateValuesRule;
                                break;
                            }
                            case ConditionalRuleType.AboveAverage:
                            {
                                aboveAverageRule = new AboveAverageRule();
                                aboveAverageRule.Type = ruleType;
                                aboveAverageRule.DxfId = cellCondFontId;
                                ((ConditionalFormatRule2) aboveAverageRule).Priority = priority;
                                aboveAverageRule.StopIfTrue = stopIfTrue;
                                // aboveAverage, equalAverage and stdDev go to Priority,
                                // PriorityIndex and Bounds in that order; for example,
                                // aboveAverage 0 with stdDev 1 gives Priority false and Bounds 1.
                                aboveAverageRule.Priority = aboveAverage;
                                aboveAverageRule.PriorityIndex = equalAverage;
                                aboveAverageRule.Bounds = stdDev;
                                this.currentRule = aboveAverageRule;
                                break;
                            }
                            case ConditionalRuleType.ColorScale:
                            {
                                // No DxfId is set for color scale, data bar or icon set rules,
                                // even when the cfRule carried a dxfId.
                                colorScaleRule = new ColorScaleRule();
                                colorScaleRule.Type = ruleType;
                                colorScaleRule.Priority = priority;
                                colorScaleRule.StopIfTrue = stopIfTrue;
                                // The c_ children are walked a second time, now looking for
                                // colorScale nodes; cfvo and color items are appended to
                                // Thresholds and Colors in source order, each list filled on its
                                // own.
                                if ((children = ruleNode.Properties["c_"] as JsonArray) != null)
                                {
                                    JsonArray scaleChildren;
                                    foreach (object child in children)
                                    {
                                        TableJsonNode scaleNode = child as TableJsonNode;
                                        if (((scaleNode != null) && (scaleNode.Name == "colorScale")) && ((scaleChildren = scaleNode.Properties["c_"] as JsonArray) != null))
                                        {
                                            foreach (object scaleChild in scaleChildren)
                                            {
                                                TableJsonNode scaleItem = scaleChild as TableJsonNode;
                                                if (scaleItem != null)
                                                {
                                                    if (scaleItem.Name == "cfvo")
                                                    {
                                                        ConditionalValue item = new ConditionalValue();
                                                        if ((value = scaleItem.Properties["type"]) != null)
                                                        {
                                                            // cfvo type names are matched case-insensitively
                                                            // against ColorScaleValueType, and an unknown name
                                                            // throws; the data bar and icon set branches parse
                                                            // them the same way.
                                                            item.kind = (ColorScaleValueType) Enum.Parse(typeof(ColorScaleValueType), value as string, true);
                                                        }
                                                        if ((value = scaleItem.Properties["val"]) != null)
                                                        {
                                                            // The threshold value gets "=" in front, so val 50
                                                            // becomes "=50"; a cfvo without val keeps the
                                                            // default Value of a new ConditionalValue.
                                                            item.Value = "=" + ((value != null) ? value.ToString() : null);
                                                        }
                                                        colorScaleRule.Thresholds.Add(item);
                                                    }
                                                    else if (scaleItem.Name == "color")
                                                    {
                                                        colorScaleRule.Colors.Add(JsonModelHelper.ReadColorValue(scaleItem));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                this.currentRule = colorScaleRule;
                                break;
                            }
                            case ConditionalRuleType.DataBar:
                            {
                                dataBarRule = new DataBarRule2();
                                dataBarRule.Type = ruleType;
                                dataBarRule.Priority = priority;
                                dataBarRule.StopIfTrue = stopIfTrue;
                                // Gradient starts on; an extLst child met later turns it off.
                                dataBarRule.GradientEnabled = true;
                                if ((children = ruleNode.Properties["c_"] as JsonArray) != null)
                                {
                                    foreach (object child in children)
                                    {
                                        TableJsonNode barNode = child as TableJsonNode;
                                        if (barNode != null)
                                        {
                                            JsonArray barChildren;
                                            if (barNode.Name == "dataBar")
                                            {
                                                if ((value = barNode.Properties["showValue"]) != null)
                                                {
                                                    dataBarRule.HideValues = Convert.ToInt32(value) != 0;
                                                }
                                                if ((barChildren = barNode.Properties["c_"] as JsonArray) != null)
                                                {
                                                    foreach (object barChild in barChildren)
                                                    {
                                                        TableJsonNode barItem = barChild as TableJsonNode;
                                                        if (barItem != null)
                                                        {
                                                            if (barItem.Name == "cfvo")
                                                            {
                                                                ConditionalValue item = new ConditionalValue();
                                                                if ((value = barItem.Properties["type"]) != null)
                                                                {
                                                                    item.kind = (ColorScaleValueType) Enum.Parse(typeof(ColorScaleValueType), value as string, true);
                                                                }
                                                                if ((value = barItem.Properties["val"]) != null)
                                                                {
                                                                    // A blank or whitespace-only val is stored as "=0"
                                                                    // instead of a bare "=".
                                                                    if (string.IsNullOrWhiteSpace(value as string))
                                                                    {
                                                                        item.Value = "=0";
                                                                    }
                                                                    else
                                                                    {
                                                                        item.Value = "=" + ((value != null) ? value.ToString() : null);
                                                                    }
                                                                }
                                                                dataBarRule.Thresholds.Add(item);
                                                            }
                                                            else if (barItem.Name == "color")
                                                            {
                                                                // Each color node overwrites BarFill, so the last
                                                                // color in the dataBar node wins.
                                                                dataBarRule.BarFill = JsonModelHelper.ReadColorValue(barItem);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (barNode.Name == "extLst")
                                            {
                                                dataBarRule.GradientEnabled = false;
                                                if ((barChildren = barNode.Properties["c_"] as JsonArray) != null)
                                                {
                                                    JsonArray extChildren;
                                                    foreach (object extObject in barChildren)
                                                    {
                                                        TableJsonNode extNode = extObject as TableJsonNode;
                                                        if (((extNode != null) && (extNode.Name == "ext")) && ((extChildren = extNode.Properties["c_"] as JsonArray) != null))
                                                        {
                                                            foreach (object extChild in extChildren)
                                                            {
                                                                TableJsonNode idNode = extChild as TableJsonNode;
                                                                if ((idNode != null) && (idNode.Name == "id"))
                                                                {
                                                                    JsonArray idValues = idNode.Properties["c_"] as JsonArray;
                                                                    if (idValues != null)
                                                                    {
                                                                        // Every entry in the id node's c_ is written to the
                                                                        // base Name, so the last one wins; an entry that is
                                                                        // not a string writes null.
                                                                        foreach (object idValue in idValues)
                                                                        {
                                                                            ((ConditionalFormatRule2) dataBarRule).Name = idValue as string;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                this.currentRule = dataBarRule;
                                break;
                            }
                            case ConditionalRuleType.IconSet:
                            {
                                iconSetRule = new IconSetRule2();
                                iconSetRule.Type = ruleType;
                                ((ConditionalFormatRule2) iconSetRule).Priority = priority;
                                iconSetRule.StopIfTrue = stopIfTrue;
                                if ((children = ruleNode.Properties["c_"] as JsonArray) != null)
                                {
                                    foreach (object child in children)
                                    {
                                        TableJsonNode iconNode = child as TableJsonNode;
                                        if ((iconNode != null) && (iconNode.Name == "iconSet"))
                                        {
                                            if ((value = iconNode.Properties["showValue"]) != null)
                                            {
                                                iconSetRule.HideValues = Convert.ToBoolean(Convert.ToInt32(value));
                                            }
                                            if ((value = iconNode.Properties["iconSet"]) != null)
                                            {
                                                // The icon set name is converted by
                                                // IconSetTable.ParseIconSet; a missing iconSet
                                                // attribute keeps the rule's starting value.
                                                iconSetRule.PriorityIndex = IconSetTable.ParseIconSet(value as string);
                                            }
                                            if ((value = iconNode.Properties["percent"]) != null)
                                            {
                                                iconSetRule.ShowIconOnly = Convert.ToBoolean(Convert.ToInt32(value));
                                            }
                                            if ((value = iconNode.Properties["reverse"]) != null)
                                            {
                                                iconSetRule.ReverseOrder = Convert.ToBoolean(Convert.ToInt32(value));
                                            }
                                            JsonArray iconChildren = iconNode.Properties["c_"] as JsonArray;
                                            if (iconChildren != null)
                                            {
                                                // Thresholds are collected into a new list and
                                                // assigned in one step, replacing what the rule
                                                // held; a second iconSet node would replace the
                                                // first node's list.
                                                List<ConditionalValue> thresholds = new List<ConditionalValue>();
                                                foreach (object iconChild in iconChildren)
                                                {
                                                    TableJsonNode cfvoNode = iconChild as TableJsonNode;
                                                    if ((cfvoNode != null) && (cfvoNode.Name == "cfvo"))
                                                    {
                                                        ConditionalValue item = new ConditionalValue();
                                                        if ((value = cfvoNode.Properties["type"]) != null)
                                                        {
                                                            item.kind = (ColorScaleValueType) Enum.Parse(typeof(ColorScaleValueType), value as string, true);
                                                        }
                                                        if ((value = cfvoNode.Properties["val"]) != null)
                                                        {
                                                            item.Value = "=" + ((value != null) ? value.ToString() : null);
                                                        }
                                                        if ((value = cfvoNode.Properties["gte"]) != null)
                                                        {
                                                            // gte is read as an integer, and any nonzero value
                                                            // sets isInclusive.
                                                            item.isInclusive = Convert.ToBoolean(Convert.ToInt32(value));
                                                        }
                                                        thresholds.Add(item);
                                                    }
                                                }
                                                iconSetRule.Thresholds = thresholds;
                                            }
                                        }
                                    }
                                }
                                this.currentRule = iconSetRule;
                                break;
                            }
                            // A rule type without a branch builds nothing.
                            default:
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the part's own attributes. Only a property-name token is acted on, and only
        /// sqref and pivot are read; their values wait in fields until OnAfterLoad, so it does not
        /// matter whether they come before or after the rules.
        /// </summary>
        public override void ReadUnknownProperty(JsonReaderBase reader)
        {
            if (reader.GetTokenType() == Newtonsoft.Json.JsonToken.PropertyName)
            {
                string name;
                if ((name = reader.ReadRaw() as string) != null)
                {
                    if (name == "sqref")
                    {
                        // sqref holds space-separated ranges; for example, "A1:B5 D1:D5" gives two
                        // ranges that both apply to the one rule.
                        this.ranges = RangeList.Parse(reader.ReadString(), RangeSeparator.Space);
                    }
                    else if (name == "pivot")
                    {
                        // Any nonzero integer marks the part as pivot-related.
                        this.isPivot = reader.ReadInt() != 0;
                    }
                }
            }
        }

        /// <summary>
        /// Precondition: ReadChildren has built a rule, because currentRule is used here without a
        /// null check.
        /// </summary>
        public override void OnAfterLoad()
        {
            base.OnAfterLoad();
            this.currentRule.AppliesTo = this.ranges;
            this.currentRule.IsSuspended = this.isPivot;
            // Clearing isPivot and ranges keeps these values from carrying over into the next
            // conditionalFormatting part read by the same instance.
            this.isPivot = false;
            this.ranges = null;
            // A rule without ranges, or any rule when OpenOptions.IncludeStyles is off, is not
            // added; currentRule is cleared in both cases.
            if ((this.currentRule.AppliesTo != null) && this.Workbook.OpenOptions.IncludeStyles)
            {
                this.formatConditions.Rules.Add(this.currentRule);
            }
            this.currentRule = null;
        }
    }
}
