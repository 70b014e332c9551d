using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    /// <summary>
    /// Text and Value are compared by value; a null Value only equals another null Value.
    /// </summary>
    internal class ValueEntry
    {
        public string Text { get; set; }
        public DoubleOrTextValue Value { get; set; }

        public override bool Equals(object obj)
        {
            ValueEntry other = obj as ValueEntry;
            return other != null
                && Text == other.Text
                && EqualityComparer<DoubleOrTextValue>.Default.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = 466187128;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Text);
                hashCode = hashCode * -1521134295 + EqualityComparer<DoubleOrTextValue>.Default.GetHashCode(Value);
                return hashCode;
            }
        }
    }

    /// <summary>
    /// Text and Value both live in one lazily created ValueEntry; until either is set, the entry
    /// stays null.
    /// </summary>
    internal class CellDetail
    {
        private ValueEntry entry;

        public string Text { get => entry?.Text; set { if (entry == null) entry = new ValueEntry(); entry.Text = value; } }
        public DoubleOrTextValue Value { get => entry?.Value; set { if (entry == null) entry = new ValueEntry(); entry.Value = value; } }

        public override bool Equals(object obj)
        {
            CellDetail other = obj as CellDetail;
            // Compares the entries, so two details with no entry are equal, but a detail whose
            // fields were set to null holds an empty entry and is not equal to one with no entry.
            return other != null && EqualityComparer<ValueEntry>.Default.Equals(entry, other.entry);
        }

        public override int GetHashCode()
        {
            return -1685323708 + EqualityComparer<ValueEntry>.Default.GetHashCode(entry);
        }
    }

    /// <summary>
    /// Value-compared; every member here is also compared in Equals and hashed in GetHashCode, and
    /// the two must stay in step.
    /// </summary>
    internal class ConditionalRule
    {
        public string Name { get; set; }
        public JsonTableData Table { get; set; }
        public string Color { get; set; }
        public string Pattern { get; set; }
        public string Alignment { get; set; }
        public int? Order { get; set; }
        public bool? Wrap { get; set; }
        public DoubleOrTextValue Value { get; set; }

        public override bool Equals(object obj)
        {
            ConditionalRule other = obj as ConditionalRule;
            return other != null
                && Name == other.Name
                && EqualityComparer<JsonTableData>.Default.Equals(Table, other.Table)
                && Color == other.Color
                && Pattern == other.Pattern
                && Alignment == other.Alignment
                && Order == other.Order
                && Wrap == other.Wrap
                && EqualityComparer<DoubleOrTextValue>.Default.Equals(Value, other.Value);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -122698311;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
                hashCode = hashCode * -1521134295 + EqualityComparer<JsonTableData>.Default.GetHashCode(Table);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Color);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Pattern);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Alignment);
                hashCode = hashCode * -1521134295 + Order.GetHashCode();
                hashCode = hashCode * -1521134295 + Wrap.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<DoubleOrTextValue>.Default.GetHashCode(Value);
                return hashCode;
            }
        }
    }
}
