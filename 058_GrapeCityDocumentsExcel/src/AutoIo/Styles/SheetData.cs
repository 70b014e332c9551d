/*
 * Defines small value types for cell settings whose Equals and GetHashCode go through every stored
 * member, so matching instances count as equal in hashed collections. CellDetail wraps a
 * ValueEntry that it creates on its first write and compares by that entry. ConditionalRule is a
 * flat property bag compared field by field.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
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
            // unchecked lets the multiply-and-add steps wrap on overflow instead of throwing in a
            // checked build. Each member is hashed with the same comparer that Equals uses for it.
            unchecked
            {
                int hashCode = 466187128;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Text);
                hashCode = hashCode * -1521134295 + EqualityComparer<DoubleOrTextValue>.Default.GetHashCode(Value);
                return hashCode;
            }
        }
    }

    internal class CellDetail
    {
        /// <summary>
        /// Created on the first write of Text or Value, even when the value written is null; until
        /// then both getters return null.
        /// </summary>
        private ValueEntry entry;

        public string Text { get => entry?.Text; set { if (entry == null) entry = new ValueEntry(); entry.Text = value; } }
        public DoubleOrTextValue Value { get => entry?.Value; set { if (entry == null) entry = new ValueEntry(); entry.Value = value; } }

        public override bool Equals(object obj)
        {
            CellDetail other = obj as CellDetail;
            // Two details with no entry are equal. A detail whose Text was set to null has an
            // entry with null members, so it does not equal a fresh detail.
            return other != null && EqualityComparer<ValueEntry>.Default.Equals(entry, other.entry);
        }

        public override int GetHashCode()
        {
            return -1685323708 + EqualityComparer<ValueEntry>.Default.GetHashCode(entry);
        }
    }

    /// <summary>
    /// Every member takes part in Equals and GetHashCode, including TypeName, TextAlign and
    /// BoxSize, which ColumnSpec does not expose.
    /// </summary>
    internal class ConditionalRule
    {
        public string TypeName { get; set; }
        public JsonTableData Caption { get; set; }
        public string TextTrue { get; set; }
        public string TextIndeterminate { get; set; }
        public string TextFalse { get; set; }
        public int? TextAlign { get; set; }
        public bool? IsThreeState { get; set; }
        public DoubleOrTextValue BoxSize { get; set; }

        public override bool Equals(object obj)
        {
            ConditionalRule other = obj as ConditionalRule;
            return other != null
                && TypeName == other.TypeName
                && EqualityComparer<JsonTableData>.Default.Equals(Caption, other.Caption)
                && TextTrue == other.TextTrue
                && TextIndeterminate == other.TextIndeterminate
                && TextFalse == other.TextFalse
                && TextAlign == other.TextAlign
                && IsThreeState == other.IsThreeState
                && EqualityComparer<DoubleOrTextValue>.Default.Equals(BoxSize, other.BoxSize);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = -122698311;
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TypeName);
                hashCode = hashCode * -1521134295 + EqualityComparer<JsonTableData>.Default.GetHashCode(Caption);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TextTrue);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TextIndeterminate);
                hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TextFalse);
                // A nullable with no value hashes to 0, so TextAlign null and TextAlign 0 add the
                // same amount here even though Equals tells them apart.
                hashCode = hashCode * -1521134295 + TextAlign.GetHashCode();
                hashCode = hashCode * -1521134295 + IsThreeState.GetHashCode();
                hashCode = hashCode * -1521134295 + EqualityComparer<DoubleOrTextValue>.Default.GetHashCode(BoxSize);
                return hashCode;
            }
        }
    }
}
