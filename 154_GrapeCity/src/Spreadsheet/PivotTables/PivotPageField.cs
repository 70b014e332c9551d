/*
 * Holds one page (report filter) field of a pivot table: the index of the pivot field it filters,
 * an optional selected item, and hierarchy data. Export writes it as a pageField element with
 * invariant-culture numbers. ApplyFilter pushes the selection into the pivot field, and
 * GetFilterIndexBitmap applies it on demand before returning the field's filter bitmap.
 */
using System.Xml;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.PivotTables
{
    internal class PivotPageField
    {
        internal string _hierarchyUniqueName;
        internal string _hierarchyDisplayName;

        /// <summary>
        /// Index into the pivot table's fields, used by GetField in ApplyFilter and
        /// GetFilterIndexBitmap.
        /// </summary>
        private int _field;
        internal int _itemIndex;
        internal int _olapHierarchyIndex;

        public PivotPageField()
        {
            // -1 means no single item is selected; Export then omits the item attribute.
            _itemIndex = -1;
        }

        public PivotPageField(int dataFieldIndex) : this()
        {
            _field = dataFieldIndex;
        }

        public int Position { get; set; }

        public int Field
        {
            get { return _field; }
            internal set { _field = value; }
        }

        internal void Export(XmlWriter writer)
        {
            var culture = SpreadsheetHelper.InvariantCultureInfo;
            writer.WriteStartElement("pageField"); // e.g. <pageField fld="2" item="2" />
            writer.WriteAttributeString("fld", _field.ToString(culture));

            if (_itemIndex >= 0)
                writer.WriteAttributeString("item", _itemIndex.ToString(culture));

            // The hier attribute is always written, as 0 when no hierarchy index was set.
            writer.WriteAttributeString("hier", _olapHierarchyIndex.ToString(culture));

            if (!string.IsNullOrEmpty(_hierarchyUniqueName))
                writer.WriteAttributeString("name", _hierarchyUniqueName);

            if (!string.IsNullOrEmpty(_hierarchyDisplayName))
                writer.WriteAttributeString("cap", _hierarchyDisplayName);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Fields that allow multiple selection get an empty filter instead of the single stored
        /// item.
        /// </summary>
        internal void ApplyFilter(PivotTable pivotTable)
        {
            var pivotField = pivotTable.GetField(_field);
            if (pivotField.MultipleItemSelectionAllowed)
            {//by selecting ALL
                pivotField.Filter(default(DynamicArray<int>));
                return;
            }

            pivotField.ApplyManualFilter(_itemIndex);
        }

        /// <summary>
        /// The filter is applied only when the field has no applied bitmap yet, so an existing
        /// filter is kept.
        /// </summary>
        internal int[] GetFilterIndexBitmap(PivotTable pivotTable)
        {
            var pivotField = pivotTable.GetField(_field);
            if (!pivotField.IsAppliedFilterIndexBitmap)
            {//by selecting ALL
                ApplyFilter(pivotTable);
            }
            return pivotField.GetFilterIndexBitmap();
        }

        /// <summary>
        /// Copies every field, including Position, into a new page field.
        /// </summary>
        internal PivotPageField Clone()
        {
            return new PivotPageField()
            {
                _field = _field,
                _hierarchyDisplayName = _hierarchyDisplayName,
                _hierarchyUniqueName = _hierarchyUniqueName,
                _itemIndex = _itemIndex,
                _olapHierarchyIndex = _olapHierarchyIndex,
                Position = Position,
            };
        }
    }
}
