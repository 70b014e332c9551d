namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// A pivot cache item: its field and item index, and, when it comes from a calculated item's
    /// formula, the field and item names written there. Two locations are equal when they point at
    /// the same field and item (the calculated item dependency sort compares them).
    /// </summary>
    internal class ItemLocation
    {
        public ItemLocation(int fieldIndex, int itemIndex)
        {
            this.FieldIndex = fieldIndex;
            this.ItemIndex = itemIndex;
        }

        public ItemLocation(string fieldName, string itemName)
        {
            this.FieldName = fieldName;
            this.ItemName = itemName;
        }

        public int FieldIndex { get; set; }

        public int ItemIndex { get; set; }

        public string FieldName { get; }

        public string ItemName { get; }

        public override bool Equals(object obj) => obj is ItemLocation other && other.FieldIndex == this.FieldIndex && other.ItemIndex == this.ItemIndex;

        public override int GetHashCode() => this.FieldIndex * 397 ^ this.ItemIndex;
    }
}
