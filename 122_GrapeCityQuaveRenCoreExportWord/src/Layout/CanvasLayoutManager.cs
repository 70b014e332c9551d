/*
 * Merges each group of overlapping canvases into one rebuilt Canvas, unless the merged box would
 * overlap a non-canvas item; all other layout items pass through unchanged.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Word.Layout
{
    internal static class CanvasLayoutManager
    {
        internal static List<ILayoutItem> MergeCanvases(IEnumerable<ILayoutItem> layoutItems)
        {
            var canvases = new List<Canvas>();
            var newItems = new List<ILayoutItem>();
            foreach (var layoutItem in layoutItems)
            {
                if (layoutItem is Canvas)
                {
                    canvases.Add(layoutItem as Canvas);
                }
                else
                {
                    newItems.Add(layoutItem);
                }
            }
            var queue = new Queue<Canvas>(canvases);
            while (queue.Count > 1)
            {
                var c = queue.Dequeue();
                // A canvas that nothing overlaps is not re-queued; it is checked again only if a
                // later merge rebuilds the queue.
                var intersected = queue.Where(x => x.IsIntersected(c)).ToList();
                if (intersected.Count == 0) continue;

                intersected.Add(c);
                var mergedCanvas = new Canvas(intersected.SelectMany(x => x.Items).Select(x => x.ReportItem));
                if (newItems.Any(x => x.IsIntersected(mergedCanvas))) continue;

                foreach (var item in intersected)
                {
                    canvases.Remove(item);
                }
                canvases.Add(mergedCanvas);

                // Restarts from all remaining canvases so that ones dropped earlier are tested
                // against the new box. Each merge lowers the canvas count, so the loop ends.
                queue = new Queue<Canvas>(canvases);
            }
            return newItems.Union(canvases.OfType<ILayoutItem>()).ToList();
        }
    }
}
