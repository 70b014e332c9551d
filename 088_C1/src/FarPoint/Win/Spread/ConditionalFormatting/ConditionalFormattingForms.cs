using System;
using System.Globalization;
using System.Windows.Forms;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet;

namespace FarPoint.Win.Spread
{
    using CellRange = FarPoint.Win.Spread.Model.CellRange; // not 154's global CellRange

    /// <summary>
    /// The conditional formatting forms of the ribbon: the quick rule of a menu item, the new rule seeded with a rule,
    /// and the manager of the active sheet's rules. Each is a plain DialogForm (captions show resource names); a rule
    /// goes to the sheet's worksheet as an undoable action. The format of a matching cell is a fill colour ("Fill":
    /// none until one is picked).
    /// </summary>
    public static partial class ConditionalFormattingUtils
    {
        /// <summary>The form of a Highlight Cells / Top Bottom menu item (its name) over the ranges.</summary>
        public static Form ConditionalFormatDialog(RalraNo spread, string name, CellRange[] ranges)
        {
            return new QuickRuleForm(spread, name, ranges);
        }

        /// <summary>The new rule form seeded with the rule; OK adds it over the active sheet's selections.</summary>
        public static Form ConditionalFFormattingForm(RalraNo spread, IConditionalFormattingRule rule)
        {
            return new NewRuleForm(spread, rule);
        }

        /// <summary>The rules of the active sheet, each with the range it applies to; Delete removes the selected one.</summary>
        public static Form ConditionalFormattingManagerForm(Form owner, RalraNo spread)
        {
            return new RulesManagerForm(spread) { Owner = owner };
        }

        /// <summary>The selections of the active sheet, or its active cell when none.</summary>
        internal static CellRange[] GetSelections(SheetView sheet)
        {
            CellRange[] ranges = sheet.GetSelections();
            return ranges.Length > 0 ? ranges : new[] { new CellRange(sheet.ActiveRowIndex, sheet.ActiveColumnIndex, 1, 1) };
        }

        private static Button FillField(DialogForm form, Func<string, Button, Button> add)
        {
            var fill = add("Fill", new Button { Width = 60, BackColor = System.Drawing.Color.Empty });
            fill.Click += (s, e) =>
            {
                using (var dialog = new ColorDialog { Color = fill.BackColor })
                    if (dialog.ShowDialog(form) == DialogResult.OK)
                        fill.BackColor = dialog.Color;
            };
            return fill;
        }

        /// <summary>A rule made of the worksheet calls that add it, with the fill given to the condition it adds.</summary>
        private sealed class FilledRule : IConditionalFormattingRule
        {
            private readonly Action<IFormatConditions> add;
            private readonly System.Drawing.Color fill;

            public FilledRule(Action<IFormatConditions> add, System.Drawing.Color fill)
            {
                this.add = add;
                this.fill = fill;
            }

            public void AddTo(IFormatConditions conditions)
            {
                add(conditions);
                if (!fill.IsEmpty && !(conditions[conditions.Count - 1] is IColorScale || conditions[conditions.Count - 1] is IDatabar
                    || conditions[conditions.Count - 1] is IIconSetCondition))
                    conditions[conditions.Count - 1].Interior.Color = GrapeCity.Spreadsheet.Color.FromArgb(fill.ToArgb());
            }
        }

        private sealed class QuickRuleForm : DialogForm
        {
            private readonly RalraNo spread;
            private readonly string name;
            private readonly CellRange[] ranges;
            private readonly TextBox value, value2;
            private readonly ComboBox choice;
            private readonly NumericUpDown rank;
            private readonly Button fill;

            public QuickRuleForm(RalraNo spread, string name, CellRange[] ranges) : base(name)
            {
                this.spread = spread;
                this.name = name;
                this.ranges = ranges;
                switch (name)
                {
                    case "GreaterThan":
                    case "LessThan":
                    case "EqualTo":
                    case "TextThatContains":
                        value = AddField("Value", new TextBox());
                        break;
                    case "Between":
                        value = AddField("Value", new TextBox());
                        value2 = AddField("Value2", new TextBox());
                        break;
                    case "ADateOccurring":
                        choice = AddField("TimePeriod", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
                        choice.Items.AddRange(Enum.GetNames(typeof(TimePeriods)));
                        choice.SelectedIndex = 0;
                        break;
                    case "DuplicateValues":
                        choice = AddField("DupeUnique", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
                        choice.Items.AddRange(new object[] { DupeUnique.Duplicate.ToString(), DupeUnique.Unique.ToString() });
                        choice.SelectedIndex = 0;
                        break;
                    case "TopBottomRules":
                    case "Top10Items":
                    case "Top10Percentage":
                    case "Bottom10Items":
                    case "Bottom10Percentage":
                        rank = AddField("Rank", new NumericUpDown { Minimum = 1, Maximum = 1000, Value = 10 });
                        break;
                }
                fill = FillField(this, AddField);
            }

            private Action<IFormatConditions> Rule()
            {
                string text = value?.Text;
                switch (name)
                {
                    case "GreaterThan": return c => c.Add(FormatConditionType.CellValue, FormatConditionOperator.Greater, text);
                    case "LessThan": return c => c.Add(FormatConditionType.CellValue, FormatConditionOperator.Less, text);
                    case "EqualTo": return c => c.Add(FormatConditionType.CellValue, FormatConditionOperator.Equal, text);
                    case "Between": return c => c.Add(FormatConditionType.CellValue, FormatConditionOperator.Between, text, value2.Text);
                    case "TextThatContains": return c => c.Add(ContainsOperator.Contains, text);
                    case "ADateOccurring":
                        var period = (TimePeriods)Enum.Parse(typeof(TimePeriods), (string)choice.SelectedItem);
                        return c => c.Add(period);
                    case "DuplicateValues":
                        var dupe = (DupeUnique)Enum.Parse(typeof(DupeUnique), (string)choice.SelectedItem);
                        return c => c.AddUniqueValues().DupeUnique = dupe;
                    case "AboveAverage": return c => c.AddAboveAverage().AboveBelow = AboveBelow.AboveAverage;
                    case "BelowAverage": return c => c.AddAboveAverage().AboveBelow = AboveBelow.BelowAverage;
                    default:
                        bool bottom = name.StartsWith("Bottom", StringComparison.Ordinal), percent = name.EndsWith("Percentage", StringComparison.Ordinal);
                        int count = (int)rank.Value;
                        return c =>
                        {
                            ITop10 top = c.AddTop10();
                            top.Rank = count;
                            top.Percent = percent;
                            top.TopBottom = bottom ? TopBottom.Top10Bottom : TopBottom.Top10Top;
                        };
                }
            }

            protected override bool Apply()
            {
                if (value != null && value.Text.Length == 0)
                    return false;
                var rule = new FilledRule(Rule(), fill.BackColor);
                return spread.UndoManager.Perform(new AddConditionalFormattingRuleUndoAction(spread.ActiveSheet, ranges, rule));
            }
        }

        private sealed class NewRuleForm : DialogForm
        {
            private readonly RalraNo spread;
            private readonly IConditionalFormattingRule rule;
            private readonly ComboBox comparison;
            private readonly TextBox value;
            private readonly Button fill;

            public NewRuleForm(RalraNo spread, IConditionalFormattingRule rule) : base("NewFormattingRule")
            {
                this.spread = spread;
                this.rule = rule;
                AddField("Rule", new Label { Text = rule.GetType().Name, AutoSize = true });
                if (rule is UnaryComparisonConditionalFormattingRule unary)
                {
                    comparison = AddField("Operator", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
                    comparison.Items.AddRange(Enum.GetNames(typeof(UnaryComparisonOperator)));
                    comparison.SelectedItem = unary.Operator.ToString();
                    value = AddField("Value", new TextBox { Text = Convert.ToString(unary.Value, CultureInfo.CurrentCulture) });
                }
                fill = FillField(this, AddField);
            }

            protected override bool Apply()
            {
                if (rule is UnaryComparisonConditionalFormattingRule unary)
                {
                    unary.Operator = (UnaryComparisonOperator)Enum.Parse(typeof(UnaryComparisonOperator), (string)comparison.SelectedItem);
                    unary.Value = value.Text;
                }
                SheetView sheet = spread.ActiveSheet;
                var filled = new FilledRule(rule.AddTo, fill.BackColor);
                return spread.UndoManager.Perform(new AddConditionalFormattingRuleUndoAction(sheet, GetSelections(sheet), filled));
            }
        }

        private sealed class RulesManagerForm : DialogForm
        {
            private readonly RalraNo spread;
            private readonly ListBox rules;

            public RulesManagerForm(RalraNo spread) : base("ConditionalFormattingRulesManager")
            {
                this.spread = spread;
                rules = AddField("Rules", new ListBox { Width = 320, Height = 160 });
                var delete = AddField("DeleteRule", new Button { Text = "DeleteRule" });
                delete.Click += (s, e) => Delete();
                Fill();
            }

            private IFormatConditions Conditions => spread.ActiveSheet.AsWorksheet().Cells.FormatConditions;

            private void Fill()
            {
                rules.Items.Clear();
                IFormatConditions conditions = Conditions;
                for (int index = 0; index < conditions.Count; index++)
                    rules.Items.Add(conditions[index].Type + " " + conditions[index].AppliesTo.Address(false, false));
            }

            private void Delete()
            {
                int index = rules.SelectedIndex;
                if (index < 0)
                    return;
                spread.UndoManager.Perform(new DeleteConditionalFormattingRuleUndoAction(spread.ActiveSheet, index));
                Fill();
            }
        }

        /// <summary>Deletes the sheet's rule at the index (in the order the sheet lists them).</summary>
        private sealed class DeleteConditionalFormattingRuleUndoAction : ConditionalFormattingUndoAction
        {
            private readonly int index;

            public DeleteConditionalFormattingRuleUndoAction(SheetView sheet, int index) : base(sheet)
            {
                this.index = index;
            }

            protected override void Change() => Sheet.AsWorksheet().Cells.FormatConditions[index].Delete();
        }
    }
}
