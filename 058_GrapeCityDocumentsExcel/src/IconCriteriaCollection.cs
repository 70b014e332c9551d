/*
 * Gives indexed access to the thresholds of one icon set rule, creating a new criterion view on
 * each read.
 */
namespace GrapeCity.Documents.Excel
{
    internal class IconCriteriaCollection : IIconCriteria
    {
        private readonly IconSetRule2 rule;
        private readonly FormatConditionBase condition;

        public IconCriteriaCollection(IconSetRule2 rule, FormatConditionBase condition)
        {
            this.rule = rule;
            this.condition = condition;
        }

        #region 属性成员

        /// <summary>
        /// Returns the number of objects in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                // Count follows the rule's thresholds, so it tracks changes to the rule.
                return this.rule.Thresholds.Count;
            }
        }

        #endregion

        #region 方法成员

        /// <summary>
        /// 获取iconSetRule的IIconCriterion对象
        /// </summary>
        /// <param name="index"></param>
        public IIconCriterion this[int index]
        {
            get
            {
                // A new view is built on each access and the index is not checked here; writes
                // through the view call Refresh on the owning condition.
                return new IconCriterion(this.rule, index, this.condition);
            }
        }

        #endregion
        // end class
    }
}
