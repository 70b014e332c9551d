/*
 * Collects every leaf report item under a container by walking its tree depth first. A fixed page
 * is opened into the items of its content pages. Containers are walked into but left out of the
 * result.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Word.Extensions
{
    internal static class ReportItemExtensions
    {
        public static IEnumerable<IReportItem> AllReportItems(this IReportItemContainer rootContainer)
        {
            // A null root, or a root whose ReportItems is null, gives an empty sequence.
            if (rootContainer == null)
            {
                return Enumerable.Empty<IReportItem>();
            }

            if (rootContainer.ReportItems != null)
            {
                return Flatten(rootContainer.ReportItems, x => x switch
                {
                    IFixedPage fp => fp.Contents.SelectMany(c => c.Pages).SelectMany(p => p.ReportItems),
                    IReportItemContainer r => r.ReportItems,
                    _ => Enumerable.Empty<IReportItem>()
                }).Where(x => !(x is IReportItemContainer));
            }

            return Enumerable.Empty<IReportItem>();
        }

        /// <summary>
        /// Recursive pre-order walk. For A with children B and C, it yields A, then B and all of
        /// B's descendants, then C.
        /// </summary>
        public static IEnumerable<T> Flatten<T>(this IEnumerable<T> source, System.Func<T, IEnumerable<T>> childSelector)
        {
            foreach (var item in source)
            {
                yield return item;

                foreach (var child in Flatten(childSelector(item), childSelector))
                    yield return child;
            }
        }
    }
}
