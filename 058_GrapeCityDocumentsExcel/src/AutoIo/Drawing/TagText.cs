/*
 * Holds one Tag string in a plain field that reads null until it is set.
 */
namespace GrapeCity.Documents.Excel.AutoIo.Drawing
{
    internal class TagText
    {
        private string tag;

        public string Tag
        {
            get
            {
                return this.tag;
            }
            set
            {
                this.tag = value;
            }
        }
    }
}
