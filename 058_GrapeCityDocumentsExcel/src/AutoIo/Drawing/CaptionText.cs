/*
 * Holds one caption string, which TextStyleSet creates on the first write to its Caption property
 * and reads back through Caption.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class CaptionText
    {
        private string caption;

        public string Caption
        {
            get
            {
                return this.caption;
            }
            set
            {
                this.caption = value;
            }
        }
    }
}
