/*
 * Queries each source element with every stored index through qwj and yields the non-null results,
 * grouped by source element and ordered as the list within each group.
 */
using System.Collections.Generic;
using System.Text.Json;
namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    internal class ListElementSelector : JsonElementSelector
    {
        internal List<int> indexes;

        public ListElementSelector(List<int> el)
        {
            // The list is kept by reference, so later changes by the caller affect later
            // enumerations; a repeated index is queried again.
            this.indexes = el;
        }

        public override IEnumerable<JsonElement> SelectElements(JsonElement element, IEnumerable<JsonElement> sourceElements, bool strict)
        {
            foreach (var child in sourceElements)
            {
                foreach (var el in this.indexes)
                {
                    var res = qwj(child, strict, el);

                    if (res != null)
                    {
                        yield return res.Value;
                    }
                }
            }
        }
    }
}
