namespace GrapeCity.Spreadsheet.Charts
{
    /// <summary>
    /// Represents Charts.
    /// </summary>
    public interface ICharts
    {
        /// <summary>
        /// Gets the number of Chart objects in the collection.
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets the charts by an index.
        /// </summary>
        IChart this[int index] { get; }

        /// <summary>
        /// Gets the charts by a name.
        /// </summary>
        IChart this[string name] { get; }

        /// <summary>
        /// Gets the charts by index array.
        /// </summary>
        ICharts this[params int[] indexes] { get; }

        /// <summary>
        /// Gets the charts by name array.
        /// </summary>
        ICharts this[params string[] names] { get; }

        /// <summary>
        /// Adds a new chart.
        /// </summary>
        void Add();

        /// <summary>
        /// Adds a new chart before or after another chart.
        /// </summary>
        /// <param name="before">Specifies the chart name before which the new chart is added.</param>
        /// <param name="after">Specifies the chart object after which the new chart is added.</param>
        /// <param name="count">Specifies the number of chart objects to add.</param>
        void Add(
            string before = null,
            string after = null,
            int count = 1);

        /// <summary>
        /// Adds a new chart before or after another chart.
        /// </summary>
        /// <param name="before">Specifies the chart object before which the new chart is added.</param>
        /// <param name="after">Specifies the chart object after which the new chart is added.</param>
        /// <param name="count">Specifies the number of chart objects to add.</param>
        void Add(
            ISheet before = null,
            ISheet after = null,
            int count = 1);

        /// <summary>
        /// Adds a new chart before or after another chart.
        /// </summary>
        /// <param name="before">Specifies the chart index before which the new chart is added.</param>
        /// <param name="after">Specifies the chart index after which the new chart is added.</param>
        /// <param name="count">Specifies the number of chart objects to add.</param>
        void Add(
            int before = -1,
            int after = -1,
            int count = 1);

        /// <summary>
        /// Copies the chart.
        /// </summary>
        /// <param name="before">An object that specifies where you want to copy the new objects to. You can specify the object by the name. Optional.</param>
        /// <param name="after">An object that specifies where you want to copy the new objects to. You can specify the object by the name. Optional.</param>
        void Copy(
            string before = null,
            string after = null);

        /// <summary>
        /// Copies the chart. always copies the new object to the active workbook.
        /// </summary>
        /// <param name="before">An object that specifies where you want to copy the new objects to. Example: Workbooks.Copy sheet3 in worksheet. Optional.</param>
        /// <param name="after">An object that specifies where you want to copy the new objects to. Example: Workbooks.Copy sheet3 in worksheet. Optional.</param>
        void Copy(int before = -1, int after = -1);

        /// <summary>
        /// Moves the chart.
        /// </summary>
        /// <param name="before">An object that specifies where you want to move the new objects to. You can specify the object by the name. Optional.</param>
        /// <param name="after">An object that specifies where you want to move the new objects to. You can specify the object by the name. Optional.</param>
        void Move(string before = null, string after = null);

        /// <summary>
        /// Moves the chart. 
        /// </summary>
        /// <param name="before">An object that specifies where you want to move the new objects to. Example: Workbook.Move sheet3 in worksheet. Optional.</param>
        /// <param name="after">An object that specifies where you want to move the new objects to. Example: Workbook.Move sheet3 in worksheet. Optional.</param>
        void Move(int before = -1, int after = -1);

        /// <summary>
        /// Deletes the chart.
        /// </summary>
        /// <returns>Returns true if the object is deleted.</returns>
        bool Delete();

        /// <summary>
        /// Selects the chart.
        /// </summary>
        /// <param name="replace">Specifies whether the items are selected regardless of their existing state if the value is true.</param>
        void Select(bool replace = true);
    }
}
