using System.Collections;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// Represents the report item entry that's going to be shown in the designer toolbox.
    /// </summary>
    public sealed class ToolboxItemConfig
    {
        /// <summary>
        /// Holds the designer type name given to the constructor; it is exposed as
        /// ReportItemDesignerType.
        /// </summary>
        private readonly string _reportItemType;
        private readonly string _bitmapResource;
        private readonly bool _clearItems;

        /// <summary>
        /// Values are stored exactly as passed in and are not checked, so any of the strings may be
        /// null.
        /// </summary>
        internal ToolboxItemConfig(string reportItemDesignerType, string bitmapResource, bool clearItems)
        {
            _reportItemType = reportItemDesignerType;
            _bitmapResource = bitmapResource;
            _clearItems = clearItems;
        }

        /// <summary>
        /// True if the default toolbox items insead of new toolbox items.
        /// </summary>
        public bool ClearItems => _clearItems;

        /// <summary>
        /// Gets the type of report item designer.
        /// </summary>
        public string ReportItemDesignerType => _reportItemType;

        /// <summary>
        /// Gets the name of the resource file for the bitmap displayed with the report item type.
        /// </summary>
        public string BitmapResource => _bitmapResource;
    }

    /// <summary>
    /// Strongly typed collection of <see cref=" ToolboxItemConfig"/>.
    /// </summary>
    internal sealed class ToolboxItemConfigCollection : ReadOnlyCollectionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolboxItemConfigCollection"/> class
        /// by using the specified <see cref="ToolboxItemConfig"/> array.
        /// </summary>
        /// <param name="items">The array of <see cref="ToolboxItemConfig"/> objects.</param>
        public ToolboxItemConfigCollection(ToolboxItemConfig[] items)
        {
            // Copies the elements of the array, so changes made to the array later do not reach
            // the collection; a null array throws.
            foreach (ToolboxItemConfig item in items)
                InnerList.Add(item);
        }

        /// <summary>
        /// Gets the <see cref="ToolboxItemConfig"/> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <value>The item with specified index.</value>
        public ToolboxItemConfig this[int index] => (ToolboxItemConfig)InnerList[index];
    }
}
