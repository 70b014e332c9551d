namespace GrapeCity.Documents.Excel
{
    internal class IconCriterion : IIconCriterion
    {
        #region 属性成员

        private readonly IconSetRule2 rule;

        private readonly int index;

        private readonly FormatConditionBase condition;
        
        /// <summary>
        /// create instance
        /// </summary>
        /// <param name="rule"></param>
        /// <param name="index"></param>
        /// <param name="condition"></param>
        public IconCriterion(IconSetRule2 rule, int index, FormatConditionBase condition)
        {
            this.rule = rule;
            this.index = index;
            this.condition = condition;
        }

        #endregion

        #region 方法成员

        /// <summary>
        /// Returns or sets the index of the IconCriterion.
        /// </summary>
        public IconType Icon
        {
            get
            {
                // Reads the live rule each time, so changes made elsewhere show up at once.
                var iconCriterion = this.rule.IconStates[this.index];
                return IconMapping.ToIconType(iconCriterion);
            }
            set
            {
                IconSetSelection icon = IconMapping.ToIconSpec(value);
                this.rule.IconStates[this.index] = icon;
                // Refresh follows every setter so the sheet shows the change.
                this.condition.Refresh();
            }
        }

        /// <summary>
        /// Returns the index of the IconCriteria.
        /// </summary>
        public int Index
        {
            get
            {
                return this.index;
            }
        }

        /// <summary>
        /// Returns or sets the Operator values for the object.
        /// </summary>
        public GrapeCity.Documents.Excel.FormatConditionOperator Operator
        {
            get
            {
                // The flag chooses between greater-or-equal and strictly greater for this
                // threshold.
                if (this.rule.Thresholds[this.index].isInclusive)
                {
                    return FormatConditionOperator.GreaterEqual;
                }
                return FormatConditionOperator.Greater;
            }
            set
            {
                switch (value)
                {
                    case FormatConditionOperator.Greater:
                        this.rule.Thresholds[this.index].isInclusive = false;
                        break;
                    case FormatConditionOperator.GreaterEqual:
                        this.rule.Thresholds[this.index].isInclusive = true;
                        break;
                    default:
                        // Only Greater and GreaterEqual can be stored; any other operator throws
                        // before the threshold changes.
                        throw new System.ArgumentOutOfRangeException();
                }
                this.condition.Refresh();
            }
        }

        /// <summary>
        /// Returns or sets an ConditionValueTypes object represents the value types for the object.
        /// </summary>
        public GrapeCity.Documents.Excel.ConditionValueTypes Type
        {
            get
            {
                return IconMapping.FromValueKind(this.rule.Thresholds[this.index].kind);
            }
            set
            {
                this.rule.Thresholds[this.index].kind = IconMapping.ToValueKind(value);
                this.condition.Refresh();
            }
        }

        /// <summary>
        /// Returns or sets a value that represents the minimum value.
        /// </summary>
        public object Value
        {
            get
            {
                return this.rule.Thresholds[this.index].Value;
            }
            set
            {
                this.rule.Thresholds[this.index].Value = value;
                this.condition.Refresh();
            }
        }

        #endregion
        // end class
    }
}
