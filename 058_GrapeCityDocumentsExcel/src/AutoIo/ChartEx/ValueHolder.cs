/*
 * Holds one string value; this.value tells the field apart from the setter's implicit value
 * parameter.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class ValueHolder
    {
        string value;

        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
