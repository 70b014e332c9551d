/*
 * Wraps a single ContentBlock in a get/set property; the wrapper adds no logic and Data is null
 * until assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class DataHolder
    {
        private ContentBlock data;
        public ContentBlock Data
          {
            get
            {
                return this.data;
            }	
            set
            {
                this.data = value;
            }
        }
    }
}
