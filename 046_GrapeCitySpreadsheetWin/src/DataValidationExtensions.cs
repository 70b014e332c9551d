using System;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>A data validation's validators and the ranges it is set over, as the sheet's code-DOM serializer writes them.</summary>
    public static class DataValidationExtensions
    {
        public static DataValidator[] GetItems(DataValidation validation)
        {
            var items = new DataValidator[validation._itemLength];
            Array.Copy(validation._items, items, items.Length);
            return items;
        }

        public static Reference[] GetRangeRefs(DataValidation validation) => (Reference[])validation._refs.Clone();
    }
}
