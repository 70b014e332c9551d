using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a set of multiple page printing options.
    /// </summary>
    public class MultiPagePrinting : FormattingBag
    {
        internal MultiPagePrinting(IFormattingSource2 provider, string className)
            : base(provider, className)
        {
        }


        /// <summary>
        /// Gets or sets the type of multiple page printing.
        /// </summary>
        public MultiPagePrintingType Type
        {
            // Defaults to Normal when no value is stored.
            get => GetPropertyFormatting(MultiPagePrintingType.Normal, nameof(Type));
            set => SetPropertyFormatting(value, nameof(Type));
        }

        /// <summary>
        /// Gets or sets the number of pages per booklet when <see cref="Type"/> is set to <see cref="MultiPagePrintingType.Booklet"/>.
        /// </summary>
        public short SheetsPerBooklet
        {
            // Defaults to 1 when unset; no range check is applied to the value set.
            get => GetPropertyFormatting((short)1, nameof(SheetsPerBooklet));
            set => SetPropertyFormatting(value, nameof(SheetsPerBooklet));
        }
    }
}
