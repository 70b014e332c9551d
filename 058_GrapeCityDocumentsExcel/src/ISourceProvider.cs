/*
 * Yields the range value providers that apply to one worksheet.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal interface ISourceProvider
    {
        IEnumerable<IRangeValueProvider> GetProviders(Worksheet4 sheet);
    }
}
