using System;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents a Icon Sets condition for a cell range.
    /// </summary>
    internal class IconSetCondition : FormatConditionBase, IIconSetCondition
    {
        #region 属性成员

        private IconCriteriaCollection iconCriteria;

        /// <summary>
        /// create instance
        /// </summary>
        /// <param name="format"></param>
        /// <param name="sheet"></param>
        /// <param name="conditions"></param>
        public IconSetCondition(ConditionalFormatRule2 format, CellRange sheet, FormatConditionCollection conditions) : base(format, sheet, conditions)
        {
        }

        #endregion

        /// <summary>
        /// Gets a reference to an IconCriteria collection.
        /// </summary>
        public IIconCriteria IconCriteria
        {
            get
            {
                if (this.iconCriteria == null)
                {
                    // Built on first read and reset when FromJson replaces the rule, so it always
                    // wraps the current rule.
                    this.iconCriteria = new IconCriteriaCollection(this.Rule as IconSetRule2, this);
                }
                return this.iconCriteria;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="IconSet"/> object
        /// that represents the cell icons and icon display rules for an icon set.
        /// </summary>
        public IIconSet IconSet
        {
            get
            {
                // A new wrapper is made on every read; assigning one writes its icon set type back
                // to the rule.
                return new IconSetItem(((IconSetRule2)Rule).PriorityIndex);
            }
            set
            {
                ((IconSetRule2)Rule).PriorityIndex = ((IconSetItem)value).iconSetType;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether percentile values are used for cell icons.
        /// </summary>
        public bool PercentileValues
        {
            get
            {
                var a = true;
                // Starts at 1, since the first threshold is not checked; with one or no thresholds
                // this reads true.
                for (var i = 1; i < IconCriteria.Count; i++)
                {
                    if (IconCriteria[i].Type != ConditionValueTypes.Percentile)
                    {
                        a = false;
                        break;
                    }
                }

                return a;
            }
            set
            {
                // Setting false changes nothing, so threshold types must be set one by one to
                // leave percentile mode.
                if (value)
                {
                    for (var i = 1; i < IconCriteria.Count; i++)
                    {
                        IconCriteria[i].Type = ConditionValueTypes.Percentile;
                    }
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that indicates whether the direction changes in which the icons are chosen.
        /// </summary>
        public bool ReverseOrder
        {
            get
            {
                return ((IconSetRule2)Rule).ReverseOrder;
            }
            set
            {
                ((IconSetRule2)Rule).ReverseOrder = value;
                Refresh();
            }
        }

        /// <summary>
        /// Returns or sets the icon type for each cell.
        /// </summary>
        public bool ShowIconOnly
        {
            get
            {
                // Reads as the inverse of the rule's hide flag: HideValues false means
                // ShowIconOnly true.
                return !((IconSetRule2)(Rule)).HideValues;
            }
            set
            {
                ((IconSetRule2)Rule).HideValues = !value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets a flag of whether a custom icon set has been set or not.
        /// </summary>
        public bool Custom
        {
            get
            {
                return ((IconSetRule2)Rule).IsCustom;
            }
        }

        /// <summary>
        /// Sets the first formula for the cell icon set conditional formatting rule.
        /// </summary>
        /// <param name="pstrCondition">The first formula for the cell icon set conditional formatting rule.</param>
        public void FromJson(string pstrCondition)
        {
            var val = new ConditionalFormatSerializer().ReadRule(Sheet.Core as Worksheet3, pstrCondition);
            // Only icon set rules are accepted; the current rule stays in place if the type is
            // wrong.
            if (val.Type != ConditionalRuleType.IconSet)
            {
                throw new InvalidOperationException(string.Format(GrapeCity.Documents.Excel.Resources.ResourceStrings.ExceptionWrongTypeCFFromJson, FormatConditionType.IconSets));
            }

            // The new rule takes the old one's slot to keep its priority, and its range comes from
            // this condition, not the JSON.
            var idx = RuleSet.Rules.IndexOf(Rule);
            RuleSet.Rules.Remove(Rule);
            val.AppliesTo = new RangeList(Range.CellRanges);
            RuleSet.Rules.Insert(idx, val);
            Rule = val as IconSetRule2;

            //重新设置IconCriteria
            iconCriteria = null;
        }

        /// <summary>
        /// Returns a string that represents the first formula for the cell icon set conditional formatting rule.
        /// </summary>
        /// <returns>The first formula for the cell icon set conditional formatting rule.</returns>
        public string ToJson()
        {
            var val = JsonWriterFactory.CreateString();
            ConditionalFormatSerializer.WriteRule(Sheet.Core as Worksheet3, Rule, val);
            return val.ToString();
        }

        // end class
    }
}
