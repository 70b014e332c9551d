using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Wrapper around ExtensionItemList. Several chart parts each keep their own instance, so none
    /// is shared by default.
    /// </summary>
    internal class ExtensionList
    {
        private ExtensionItemList items;
        /// <summary>
        /// Gets or sets a value.
        /// </summary>
        public ExtensionItemList Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionList"/> class.
        /// </summary>
        public ExtensionList()
        {
        }
    }
}
