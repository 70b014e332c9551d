/*
 * Holds one label string, stored as assigned; null and empty values are kept unchanged.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class LabelHolder
    {
        string label;

        public string Label
        {
            get { return label; }
            set { label = value; }
        }
    }
}
