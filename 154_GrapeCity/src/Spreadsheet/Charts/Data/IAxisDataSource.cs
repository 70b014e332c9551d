namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>
    /// The values of a series (c:val, c:yVal, c:bubbleSize): a reference or literal list of numbers.
    /// </summary>
    internal interface INumberDataSource
    {
        /// <summary>Gets the numbers (evaluating the reference when it has one).</summary>
        NumberData Data { get; }

        /// <summary>Gets the value an empty cell of the reference plots as (zero or a gap).</summary>
        NumberValue EmptyValue { get; }

        NumberFormat GetLinkedNumberFormat();

        string GetFormula(bool isA1);

        void SetFormula(ChartObject chartObject, Series series, string formula, bool isA1);

        double[] GetSeriesValues();

        INumberDataSource Clone();
    }

    /// <summary>
    /// The categories of a series (c:cat, c:xVal): numbers, or one or more levels of text.
    /// </summary>
    internal interface IAxisDataSource : INumberDataSource
    {
        int Count { get; }

        bool Hidden { get; }

        /// <summary>Gets the number of text levels of a multi-level category list.</summary>
        int LevelCount { get; }

        /// <summary>Gets or sets the text level that filters the categories of a multi-level list.</summary>
        int FilterLevel { get; set; }

        /// <summary>Gets the category at index: its text at the level, or its NumberValue.</summary>
        object GetValue(int index, int level);

        NumberValue GetNumberValue(int index);

        int GetDateSortedIndex(int index);

        bool CanShowAsDateAxis(bool checkNumFmt, bool showNumberAsDate, bool isDate1904, bool excelDateTimeCompatible);

        string GetFormula(bool isA1, bool formulaOnly);

        void SetFormula(bool isA1, string formula, ChartObject chartObject);

        void SetCategoryType(ChartObject chartObject, CategoryType type);

        /// <summary>Gets the categories as numbers.</summary>
        new double[] GetSeriesValues();

        /// <summary>Gets the categories as text.</summary>
        string[] GetStringSeriesValues();

        void SetSeriesValues(string[] values);
    }
}
