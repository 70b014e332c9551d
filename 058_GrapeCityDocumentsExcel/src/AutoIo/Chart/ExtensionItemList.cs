using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo.Chart
{
    /// <summary>
    /// Its items are DataLabel objects, held singly or as a list by SingleOrListContainer.
    /// </summary>
    internal class ExtensionItemList : SingleOrListContainer<DataLabel>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExtensionItemList"/> class.
        /// </summary>
        public ExtensionItemList()
        {
        }
    }
}
