namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// Area of a PivotTable that holds a field. Hidden is listed first and so has the value 0,
    /// which a new value of this type also holds by default. Hidden cannot be passed as the
    /// orientation argument; hide a field through other PivotField properties instead.
    /// </summary>
    public enum PivotFieldOrientation
    {
        /// <summary>
        /// The PivotField object is hidden from the user. A PivotField object with an orientation of xlHidden cannot be specified for the orientation argument. Use other PivotField properties instead.
        /// </summary>
        Hidden,
        /// <summary>
        /// The PivotField object is used to create the row area in the PivotTable. A row field is an element, such as a grouping of customers, departments, etc., that allows for viewing detailed data (sales, expenses, etc.).
        /// </summary>
        RowField,
        /// <summary>
        /// The PivotField object is used to create the column area in the PivotTable. A column field is an element, such as a grouping of months, salesperson, etc., that allows for viewing multidimensional data arranged in columns.
        /// </summary>
        ColumnField,
        /// <summary>
        /// The PivotField object is used to create the page area in the PivotTable. A page field is an element, such as a grouping of cities, countries, products, etc., that allows for viewing your data against a particular member of this field. These fields, in combination with row and column fields, let you see different relationships in your data.
        /// </summary>
        PageField,
        /// <summary>
        /// The PivotField object is used to create the data area in the PivotTable. A data field contains the values that are used to determine the summary values of the PivotTable, such as invoices, prices, expenses, etc. Although a PivotTable report's source data must have a data field, PivotTable reports can exist without one because you can display a count of each item as the summary value.
        /// </summary>
        DataField
    }
}
