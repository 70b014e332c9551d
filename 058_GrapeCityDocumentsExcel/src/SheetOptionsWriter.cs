/*
 * Collects the sheet's date-occurring conditional format rules whose PriorityIndex is at least 10
 * and writes them as a dateOccurringRules list. Each entry carries ruleType 4, the type, the
 * clamped target ranges, stopIfTrue, priority and an optional style. When no rule qualifies,
 * nothing is written.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class SheetOptionsWriter : XmlPart
    {
        private readonly Worksheet3 sheet;

        public SheetOptionsWriter(Worksheet3 sheet) : base("dateOccurringRules")
        {
            this.sheet = sheet;
        }

        public override void WriteXml(XmlWriterBase writer)
        {
            IList<DateOccurringRule> dateOccurringRules = new List<DateOccurringRule>();
            // IsInline is set first, so it changes even when no rules are written.
            writer.IsInline = this.IsVisible;
            if (this.sheet.Cells2.Rules != null && this.sheet.Cells2.Rules.Count > 0)
            {
                for (int i = 0; i < this.sheet.Cells2.Rules.Count; i++)
                {
                    ConditionalFormatRule2 info = this.sheet.Cells2.Rules[i];
                    // Null rules, rules of other types, and date rules with a PriorityIndex below
                    // 10 are all skipped.
                    if (info != null && info is DateOccurringRule && (int)((DateOccurringRule)info).PriorityIndex >= 10)
                    {
                        dateOccurringRules.Add((DateOccurringRule)info);
                    }
                }
            }
            // With no qualifying rules, not even an empty container is written.
            if (dateOccurringRules.Count == 0)
            {
                return;
            }
            writer.WriteStartPart("dateOccurringRules");
            writer.WriteStartChildren();
            foreach (DateOccurringRule info in dateOccurringRules)
            {
                writer.WriteStartElement();
                writer.WriteProperty("ruleType", 4);
                writer.WriteProperty("type", (int)info.PriorityIndex);
                writer.WriteStartPart("ranges");
                writer.WriteStartChildren();
                foreach (CellRange4 range in info.AppliesTo)
                {
                    CellRange4 temp = range;
                    // The counts are clamped to 1048576 rows and 16384 columns, so a range with
                    // 2000000 rows is written with 1048576.
                    temp.RowCount = global::System.Math.Min(temp.RowCount, 1048576);
                    temp.ColumnCount = global::System.Math.Min(temp.ColumnCount, 16384);
                    XmlWriterHelpers.WriteCellRange(temp, writer);
                }
                writer.WriteEndChildren();
                writer.WriteProperty("stopIfTrue", info.StopIfTrue);
                writer.WriteProperty("priority", ((ConditionalFormatRule2)info).Priority);
                // The style is written only for a non-negative DxfId; the font comes from the
                // top-left cell of the first range, and it is null when AppliesTo is empty.
                if (info.DxfId >= 0)
                {
                    writer.WriteStartPart("style");
                    FontStyle2 style = null;
                    if (info.AppliesTo.Count > 0)
                    {
                        style = this.sheet.GetCellFormat(info.AppliesTo[0].Row, info.AppliesTo[0].Column).Font;
                    }
                    StateRulesSerializer.WriteStyle(this.sheet.Workbook2, info.DxfId, writer, style);
                }
                writer.WriteEndElement();
            }
            writer.WriteEndChildren();
        }
    }
}
