/*
 * Holds two independent three-state flags; each is true, false, or null when unset, and null is
 * also where both start.
 */
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class NullableBoolPair
    {
        private bool? firstFlag = null;
        private bool? secondFlag = null;
        public bool? FirstFlag { get => firstFlag; set => firstFlag = value; }
        public bool? SecondFlag { get => secondFlag; set => secondFlag = value; }
    }
}
