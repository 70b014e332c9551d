/*
 * Turns a conditional-formatting icon rule set into designer code statements on the owner
 * expression taken from the ExpressionContext. It only does so when the set differs from the one a
 * fresh IconSetConditionalFormattingRule of the same IconSetStyle builds. Each icon value is
 * serialized by its own serializer. A set with no style gets one Add call per value, and a styled
 * set gets SetItem calls with each value's position. A styled set that matches its default returns
 * null.
 */
using System.CodeDom;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FarPoint.Win.Spread;
using Microsoft.DotNet.DesignTools.Serialization;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    class ConditionalFormattingIconRuleSetCodeDomSerializer : CodeDomSerializer
    {
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            CodeStatementCollection codeManyStatement = new CodeStatementCollection();
            ExpressionContext context = manager.Context[typeof(ExpressionContext)] as ExpressionContext;
            CodeExpression ownerExpression = context.Expression;
            ConditionalFormattingIconRuleSet rule = (ConditionalFormattingIconRuleSet)value;

            // Position passed to SetItem; it starts at 0 and advances once per value in
            // enumeration order.
            int index = 0;
            // The rule built from the same style supplies the default icon values that each entry
            // is compared against by position.
            var defaultRule = new IconSetConditionalFormattingRule(rule.IconSetStyle);
            // A set whose style is None has no default to compare with, so it always falls through
            // to serialization.
            bool flag = rule.IconSetStyle != IconSetStyles.None;
            if (flag == true)
            {
                for (int i = 0; i < rule.Count; i++)
                {
                    // The first entry that differs from the default at the same position stops the
                    // scan; for example, a change at position 1 sets flag to false after two
                    // comparisons.
                    if (!rule[i].Equals(defaultRule.IconRuleSet[i]))
                    {
                        flag = false;
                        break;
                    }
                }
            }

            if (flag == false)
            {
                foreach (ConditionalFormattingIconValue iconValue in rule)
                {
                    var serializer = GetSerializer(manager, iconValue);
                    var value1 = serializer.Serialize(manager, iconValue);
                    CodeExpression iconRuleExpression = value1 as CodeExpression;
                    // With no style, values are appended in order; with a style, each value
                    // targets its position, so the third value produces SetItem(2, value).
                    if (rule.IconSetStyle == IconSetStyles.None)
                    {//Add
                        codeManyStatement.Add(new CodeMethodInvokeExpression(ownerExpression, "Add", new CodeExpression[] { iconRuleExpression }));
                    }
                    else
                    {//SetItem
                        codeManyStatement.Add(new CodeMethodInvokeExpression(ownerExpression, "SetItem", new CodeExpression[] { new CodePrimitiveExpression(index), iconRuleExpression }));
                    }
                    index++;
                }
                return codeManyStatement;
            }
            return null;
        }
    }
}
