/*
 * Selects children of each source element by an optional index. With Index set, each source
 * element goes to qwj and any non-null result is yielded; without it, array sources are flattened
 * into their items. Results are produced lazily, one source element at a time.
 */
using System.Collections.Generic;
using System.Globalization;

namespace GrapeCity.QuaveRen.Core.DataProviders.Json
{
    internal class IndexedElementSelector : JsonElementSelector
    {
        private int? index;

        public int? Index { get => index; set => index = value; }

        public override IEnumerable<System.Text.Json.JsonElement> SelectElements(System.Text.Json.JsonElement element, IEnumerable<System.Text.Json.JsonElement> sourceElements, bool strict)
        {
            foreach (var child in sourceElements)
            {
                if (this.Index.HasValue)
                {
                    var res = qwj(child, strict, this.Index.Value);

                    if (res != null)
                    {
                        yield return res.Value;
                    }
                }
                else if (child.ValueKind == System.Text.Json.JsonValueKind.Array)
                {
                    // With no index, every item of an array source is yielded in order, so [1, 2]
                    // yields 1 then 2.
                    foreach (var c in child.EnumerateArray())
                    {
                        yield return c;
                    }
                }
                else if (strict)
                {
                    // A non-array source without an index is skipped unless strict is set; because
                    // this is an iterator, the exception surfaces only when enumeration reaches
                    // that element.
                    throw new System.Text.Json.JsonException(MessageFormatter.rac(ResourceStrings.rid(37651), CultureInfo.InvariantCulture, child.GetType().Name));
                }
            }
        }
    }
}
