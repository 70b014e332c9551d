/*
 * Stores a single ExtensionFactory slot per chart object, which ExtensionFactory fills on demand
 * and reads back.
 */
namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ChartObjectHolder
    {
        private ExtensionFactory extension;
        public ExtensionFactory Extension
        {
            get
            {
                return extension;
            }
            set
            {
                extension = value;
            }
        }
    }
}
