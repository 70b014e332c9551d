/*
 * Holds one identifier string; nothing here checks that it is unique, non-empty or non-null.
 */
namespace GrapeCity.Documents.Excel.AutoIo.ChartEx
{
    using GrapeCity.Documents.Excel.AutoIo.Drawing;

    class IdHolder
    {
        string identifier;

        public string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }
    }
}
