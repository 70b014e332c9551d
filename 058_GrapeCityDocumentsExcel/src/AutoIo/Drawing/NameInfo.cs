/*
 * Holds Name and AltText strings as independent fields. ChartStyle creates one on the first write
 * to either of its Name or AltText properties and forwards both here.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class NameInfo
    {
        private string name;

        private string altText;

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public string AltText
        {
            get
            {
                return this.altText;
            }
            set
            {
                this.altText = value;
            }
        }
    }
}
