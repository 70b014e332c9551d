/*
 * Wraps one ChartFormat2, whose eight members hold the actual formatting; this class only stores
 * and returns that reference.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class FormattingHolder
    {
        private ChartFormat2 formatting;
        public ChartFormat2 Formatting
          {
            get
            {
                return this.formatting;
            }	
            set
            {
                this.formatting = value;
            }
        }
    }
}
