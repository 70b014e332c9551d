/*
 * Holds one alias string; any value, including null or empty, is stored unchanged.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class AliasHolder
    {
        string alias;

        public string Alias
        {
            get { return alias; }
            set { alias = value; }
        }
    }
}
