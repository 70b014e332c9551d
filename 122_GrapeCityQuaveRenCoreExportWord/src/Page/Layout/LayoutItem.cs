/*
 * Provides the base for items placed on a ReportCanvas, turning negative sizes into positive ones
 * and expressing position and size in thousandths of the parent's dimensions.
 * MergeOverlappingCanvases separates ReportCanvas instances from the other items. It then
 * repeatedly combines a canvas with every canvas that intersects it into a new ReportCanvas built
 * from their report items. A merge is kept only if the combined canvas does not intersect any of
 * the other items.
 */
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
    internal abstract class LayoutItem
    {
        /// <summary>
        /// Relative values are in permille, where 1000 is the full parent dimension.
        /// </summary>
        protected const int Permiles = 1000;

        protected Length itemWidth;
        protected Length itemHeight;

        private static readonly Length ZeroPt = new Length("0pt");

        private LayoutItem2 itemParent;
        private IReportItem itemValue;
        private Length leftField;
        private Length topField;

        protected LayoutItem(IReportItem i, ReportCanvas canvas)
        {
            Parent = canvas;
            ReportItem = i;

            // A negative size is flipped while the box keeps the same span: Top 2in with Height
            // -1in becomes Top 1in with height 1in. Width is handled the same way below.
            if ((int)i.Height.ToTwips() >= 0)
            {
                Top = i.Top;
                itemHeight = i.Height;
            }
            else
            {
                Top = i.Top + i.Height;
                itemHeight = ZeroPt - i.Height;
            }

            if ((int)i.Width.ToTwips() >= 0)
            {
                Left = i.Left;
                itemWidth = i.Width;
            }
            else
            {
                Left = i.Left + i.Width;
                itemWidth = ZeroPt - i.Width;
            }
        }

        public LayoutItem2 Parent
        {
            get => itemParent;
            private set => itemParent = value;
        }

        public IReportItem ReportItem
        {
            get => itemValue;
            private set => itemValue = value;
        }

        public Length Left
        {
            get => leftField;
            set => leftField = value;
        }

        public Length Top
        {
            get => topField;
            set => topField = value;
        }

        public virtual Length Width => itemWidth;
        public virtual Length Height => itemHeight;
        /// <summary>
        /// Left over the parent width, scaled by 1000 and truncated. For example, Left 1in (1440
        /// twips) on a 6in parent (8640 twips) gives 166.
        /// </summary>
        public virtual int RelativeLeft => (int)((Left.ToTwips() * Permiles) / Parent.Width.ToTwips());
        public int RelativeTop => (int)((Top.ToTwips() * Permiles) / Parent.Height.ToTwips());
        public virtual int RelativeWidth => (int)((Width.ToTwips() * Permiles) / Parent.Width.ToTwips());
        public int RelativeHeight => (int)((Height.ToTwips() * Permiles) / Parent.Height.ToTwips());

        public override string ToString()
        {
            // Falls back to the type name when the report item or its name is missing or empty.
            if (!string.IsNullOrEmpty(ReportItem?.Name))
            {
                return ReportItem.Name;
            }

            return base.ToString();
        }
    }

    internal static class CanvasMerger
    {
        internal static List<LayoutItem2> MergeOverlappingCanvases(IEnumerable<LayoutItem2> items)
        {
            var itemCanvases = new List<ReportCanvas>();
            var simpleCanvases = new List<LayoutItem2>();
            // Only ReportCanvas instances are merged. Other items pass through unchanged, but they
            // can still block a merge that would cover them.
            foreach (var canvas in items)
            {
                if (canvas is ReportCanvas itemsCanvas)
                {
                    itemCanvases.Add(itemsCanvas);
                }
                else
                {
                    simpleCanvases.Add(canvas);
                }
            }

            var canvases = new Queue<ReportCanvas>(itemCanvases);
            // Each pass removes the head canvas and looks for intersecting canvases among those
            // still queued. The loop stops once one canvas or none is left in the queue.
            while (canvases.Count > 1)
            {
                var canvas = canvases.Dequeue();
                var intersecting = canvases.Where(i => LayoutGeometry.IsIntersected(i, canvas)).ToList();
                if (intersecting.Count != 0)
                {
                    // The removed canvas joins the canvases that intersect it, and one new
                    // ReportCanvas is built from all their report items, so its bounds cover all
                    // of them.
                    intersecting.Add(canvas);
                    var mergedCanvas = new ReportCanvas(intersecting.SelectMany(i => i.Items).Select(i => i.ReportItem));
                    // If the combined bounds would cover a non-canvas item, the merge is dropped.
                    // The removed canvas then stays in the result but is not queued again.
                    if (!simpleCanvases.Any(i => LayoutGeometry.IsIntersected(i, mergedCanvas)))
                    {
                        foreach (var i in intersecting)
                        {
                            itemCanvases.Remove(i);
                        }
                        itemCanvases.Add(mergedCanvas);
                        // Rebuilding the queue from the updated list restarts the scan, with the
                        // merged canvas last, so it can absorb canvases it now reaches.
                        canvases = new Queue<ReportCanvas>(itemCanvases);
                    }
                }
            }

            // Non-canvas items come first, followed by the remaining and merged canvases.
            return simpleCanvases.Union(itemCanvases.OfType<LayoutItem2>()).ToList();
        }
    }
}
