/*
 * Chart option strings with an order and a visibility flag; Clone is a plain member copy of these
 * strings, the int and the bool.
 */
namespace GrapeCity.Documents.Excel
{
    internal class ChartOptions
    {
        public string Key;
        public string Name;
        public string Label;
        public string Format;
        public string Source;
        public int Order;
        public bool IsVisible=false;
        public string Description;

        public ChartOptions Clone()
        {
            return (ChartOptions)MemberwiseClone();
        }
    }
}
