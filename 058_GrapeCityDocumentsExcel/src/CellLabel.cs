/*
 * Holds a cell label's name and title together with three integer indexes, and Clone copies all
 * five values into a new instance.
 */
namespace GrapeCity.Documents.Excel
{
    internal class CellLabel
    {
        public string Name;
        public string Title;
        public CellLabel Clone()
        {
            return new CellLabel()
            {
                Name = Name,
                Primary = Primary,
                Secondary = Secondary,
                Tertiary = Tertiary,
                Title = Title
            };
        }

        /// <summary>
        /// All three indexes start at -1 until they are assigned.
        /// </summary>
        public int Primary = -1;
        public int Secondary = -1;
        public int Tertiary = -1;
    }
}
