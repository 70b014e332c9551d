using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Styles
{
    /// <summary>
    /// One item choice of a cell type (a combo box or list entry) as stored in the sjs styles: its
    /// name, the text/value pair (Rule), the ranges it applies to, a flag and a number. Unset members
    /// stay null.
    /// </summary>
    internal class ConditionalSpec
    {
        public string Name { get; set; }

        public CellDetail Rule { get; set; }

        public IReadOnlyList<EmptyOptions> Ranges { get; set; }

        public bool? Flag { get; set; }

        public double? Threshold { get; set; }
    }
}
