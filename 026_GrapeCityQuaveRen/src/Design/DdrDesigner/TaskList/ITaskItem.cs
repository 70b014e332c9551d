namespace GrapeCity.QuaveRen.Design.DdrDesigner.TaskList
{
    /// <summary>
    /// One task list entry. SubCategoryIndex is a position in its provider's SubcategoryList, so it
    /// has to stay within that array's bounds.
    /// </summary>
    internal interface ITaskItem
    {
        #region Fields

        bool CanDelete { get; set; }

        /// <summary>
        /// Category
        /// </summary>
        TaskCategory Category { get; set; }

        /// <summary>
        /// Document
        /// </summary>
        string Document { get; set; }

        /// <summary>
        /// Is checked?
        /// </summary>
        bool IsChecked { get; set; }

        /// <summary>
        /// Task Text
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// Is Read Only?
        /// </summary>
        bool IsReadOnly { get; set; }

        /// <summary>
        /// SubCategory index
        /// </summary>
        int SubCategoryIndex { get; set; }

        #endregion Fields

        #region Methods

        void OnDelete();

        void NavigateTo();

        #endregion Methods
    }
}
