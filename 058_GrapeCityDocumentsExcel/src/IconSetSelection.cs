/*
 * Mutable struct that pairs an IconSetType2 with an int icon index.
 */
namespace GrapeCity.Documents.Excel
{
    internal struct IconSetSelection
    {
        public IconSetType2 IconSet;
        public int IconIndex;
    }
}
