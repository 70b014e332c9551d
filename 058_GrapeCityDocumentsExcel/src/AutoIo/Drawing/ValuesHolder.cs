/*
 * Wraps a single ImageData behind a get/set property with no logic; Values is null until a caller
 * assigns it.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class ValuesHolder
    {
        private ImageData values;
        public ImageData Values
          {
            get
            {
                return this.values;
            }	
            set
            {
                this.values = value;
            }
        }
    }
}
