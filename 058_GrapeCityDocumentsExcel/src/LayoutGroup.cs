/*
 * A run from Start of Length units with two lists of LayoutBox, both created empty so callers can
 * add at once; End is exclusive, e.g. Start 4, Length 3 gives 7.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class LayoutGroup
    {
        public int Start;

        public int Length;

        public List<LayoutBox> PrimaryBoxes;

        public List<LayoutBox> SecondaryBoxes;

        public int End
        {
            get
            {
                return this.Start + this.Length;
            }
        }

        public LayoutGroup()
        {
            this.PrimaryBoxes = new List<LayoutBox>();
            this.SecondaryBoxes = new List<LayoutBox>();
        }
    }
}
