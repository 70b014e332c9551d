/*
 * Wraps one LegendEntry behind a get/set property with no logic; Options is null until a caller
 * assigns it.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class OptionsHolder
    {
        private LegendEntry options;
        public LegendEntry Options
          {
            get
            {
                return this.options;
            }	
            set
            {
                this.options = value;
            }
        }
    }
}
