using System;
namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Represents the "Highlight cells that are unique or duplicate" rule.
    /// </summary>
    public interface IUniqueValues
    {
        /// <summary>
        /// 属于格式条件应用范围的区域。
        /// Range representing the conditional formatting appliesTo range.
        /// </summary>
        IRange AppliesTo { get; set; }
        /// <summary>
        /// Border settings applied to cells that match this rule. Only a getter is exposed, so
        /// changes are made through the returned object.
        /// </summary>
        IBorders Borders { get; }
        /// <summary>
        /// 条件格式规则优先级。
        /// The conditional formatting rule priority.
        /// </summary>
        int Priority { get; set; }
        /// <summary>
        /// Font settings applied to matching cells. Only a getter is exposed, so changes are made
        /// through the returned object.
        /// </summary>
        IFont Font { get; }
        /// <summary>
        /// Fill settings applied to matching cells. Only a getter is exposed, so changes are made
        /// through the returned object.
        /// </summary>
        IInterior Interior { get; }
        /// <summary>
        /// Number format string applied to matching cells.
        /// </summary>
        string NumberFormat { get; set; }
        /// <summary>
        /// 指定是否使此规则优先于低优先级的规则。
        /// True to make this rule preempt and prevent application of lower-priority rules.
        /// </summary>
        bool StopIfTrue { get; set; }
        /// <summary>
        /// 条件格式化规则类型。
        /// The type value.
        /// </summary>
        FormatConditionType Type { get; }

        /// <summary>
        /// Chooses whether the rule matches unique values or duplicate values.
        /// </summary>
        DupeUnique DupeUnique { get; set; }
        /// <summary>
        /// Removes this rule from the conditional formats of its range.
        /// </summary>
        void Delete();
        /// <summary>
        /// 将条件格式规则的评估顺序优先级设置为最高。
        /// Sets the condition format's priority to the first in a priority list of condition format rules.
        /// </summary>
        void SetFirstPriority();
        /// <summary>
        /// 将条件格式规则的评估顺序优先级设置为最低。
        /// Sets the condition format's priority to the last in a priority list of condition format rules.
        /// </summary>
        void SetLastPriority();
        /// <summary>
        /// Replaces this rule's settings with those read from a JSON string.
        /// </summary>
        void FromJson(string json);
        /// <summary>
        /// Serializes this rule to JSON in the form that FromJson reads back.
        /// </summary>
        string ToJson();
    }
}
