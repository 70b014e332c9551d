/*
 * Temporarily resizes and repositions report items, table columns and table rows so that Excel
 * template layout can work on them, and records each value before its first change so that
 * everything can be put back. Normalize turns negative widths or heights into positive ones by
 * moving the opposite edge, and gives zero-size lines a minimal size. The Grow methods then add
 * inch amounts to sizes and positions. RevertGrowth writes the recorded values back, and should be
 * called after all growth work on the same instance is done.
 */
namespace GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator
{
    using System.Collections.Generic;
    using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators;
    using GrapeCity.QuaveRen.PageReportModel;

    internal class GrowthWrapper
    {
        /// <summary>
        /// Maps each changed component to its width before its first change, so RevertGrowth
        /// restores the starting value however many grow or normalize calls followed.
        /// </summary>
        private readonly Dictionary<object, Length> _grownWidths = new Dictionary<object, Length>();

        private readonly Dictionary<object, Length> _grownHeights = new Dictionary<object, Length>();

        private readonly Dictionary<ReportItem, Length> _grownLefts = new Dictionary<ReportItem, Length>();

        private readonly Dictionary<ReportItem, Length> _grownTops = new Dictionary<ReportItem, Length>();

        /// <summary>
        /// Only ReportItem and TableColumn carry a width here; any other component yields null.
        /// </summary>
        private static Length GetComponentWidth(object component)
        {
            if (component is ReportItem)
                return (component as ReportItem).Width;

            if (component is TableColumn)
                return (component as TableColumn).Width;

            return null;
        }

        /// <summary>
        /// Mirrors GetComponentWidth; for any other component type the value is silently not
        /// stored.
        /// </summary>
        private static void SetComponentWidth(object component, Length value)
        {
            if (component is ReportItem)
                (component as ReportItem).Width = value;

            if (component is TableColumn)
                (component as TableColumn).Width = value;
        }

        private static Length GetComponentHeight(object component)
        {
            if (component is ReportItem)
                return (component as ReportItem).Height;

            if (component is TableRow)
                return (component as TableRow).Height;

            return null;
        }

        private static void SetComponentHeight(object component, Length value)
        {
            if (component is ReportItem)
                (component as ReportItem).Height = value;

            if (component is TableRow)
                (component as TableRow).Height = value;
        }

        /// <summary>
        /// Makes an item's geometry non-negative. A negative width is flipped and the left edge
        /// moved by that amount; for example, Left 1440 and Width -720 twips become Left 720 and
        /// Width 720, so the same span is covered. A zero-width Line is given a width of 20 twips.
        /// </summary>
        public void Normalize(ReportItem item)
        {
            var width = item.Width;
            var twips = width.ToTwips();
            if (twips < 0)
            {
                var left = item.Left;
                var twipsLeft = left.ToTwips();

                if (!_grownLefts.ContainsKey(item))
                    _grownLefts.Add(item, left);

                item.Left = Length.FromTwips(twipsLeft + twips, left.OriginalUnit);

                if (!_grownWidths.ContainsKey(item))
                    _grownWidths.Add(item, width);

                item.Width = Length.FromTwips(-twips, width.OriginalUnit);
            }

            if (twips == 0 && item is Line)
            {
                if (!_grownWidths.ContainsKey(item))
                    _grownWidths.Add(item, width);

                item.Width = Length.FromTwips(20, width.OriginalUnit);
            }

            // The same steps follow for height and top; the width variable is reused to hold the
            // height.
            width = item.Height;
            twips = width.ToTwips();
            if (twips < 0)
            {
                var top = item.Top;
                var twipsTop = top.ToTwips();

                if (!_grownTops.ContainsKey(item))
                    _grownTops.Add(item, top);

                item.Top = Length.FromTwips(twipsTop + twips, top.OriginalUnit);

                if (!_grownHeights.ContainsKey(item))
                    _grownHeights.Add(item, width);

                item.Height = Length.FromTwips(-twips, width.OriginalUnit);
                // After flipping a negative height there is nothing more to do, since the
                // zero-height Line case cannot apply.
                return;
            }

            if (twips != 0)
                return;

            if (!(item is Line))
                return;

            if (!_grownHeights.ContainsKey(item))
                _grownHeights.Add(item, width);

            item.Height = Length.FromTwips(20, width.OriginalUnit);
        }

        /// <summary>
        /// Adds excess inches to the current width; for example, 2 in plus 0.5 in is stored as 3600
        /// twips in the original unit. Near-zero or negative excess leaves the item untouched.
        /// </summary>
        public void GrowWidth(object item, float excess)
        {
            if (TemplateGenerators.Utils.ApproxLessOrEquals(excess, 0))
                return;

            var originalWidth = GetComponentWidth(item);
            // The original is recorded even when the method later returns without changing the
            // width; restoring it then just writes the same value back.
            if (!_grownWidths.ContainsKey(item))
            {
                // save original value for future restore
                _grownWidths.Add(item, originalWidth);
            }

            var width = originalWidth.ToInches();
            // An unset width on a report item falls back to its resolved rectangle width, divided
            // by ReportItemTemplateGenerator.SingleUnitWidth.
            if (width == 0 && item is ReportItem)
                width = CoordinatesResolver.GetItemRect(item as ReportItem).Width / ReportItemTemplateGenerator.SingleUnitWidth;

            if (width == 0)
                return;

            var newLength = Length.FromTwips((width + excess) * 1440, originalWidth.OriginalUnit);
            SetComponentWidth(item, newLength);
        }

        /// <summary>
        /// Works like GrowWidth but for heights, with a strict non-positive check on excess instead
        /// of an approximate one.
        /// </summary>
        public void GrowHeight(object item, float excess)
        {
            if (excess <= 0)
                return;

            var original = GetComponentHeight(item);
            var height = original.ToInches();
            if (!_grownHeights.ContainsKey(item))
            {
                // save original value for future restore
                _grownHeights.Add(item, original);
            }

            // A zero height on a report item falls back to its resolved rectangle height divided
            // by 72.
            if (height == 0 && item is ReportItem)
                height = CoordinatesResolver.GetItemRect(item as ReportItem).Height / 72f;

            if (height == 0)
                return;

            var newLength = Length.FromTwips((height + excess) * 1440, original.OriginalUnit);
            SetComponentHeight(item, newLength);
        }

        /// <summary>
        /// Shifts the item right by excess inches, recording the first original left edge for
        /// RevertGrowth.
        /// </summary>
        public void GrowLeft(ReportItem item, float excess)
        {
            if (excess <= 0) return;
            var original = item.Left;
            if (!_grownLefts.ContainsKey(item))
            {
                // save original value for future restore
                _grownLefts.Add(item, original);
            }

            var inches = original.ToInches();

            item.Left = Length.FromTwips((inches + excess) * 1440, original.OriginalUnit);
        }

        /// <summary>
        /// Shifts the item down by excess inches, recording the first original top edge for
        /// RevertGrowth.
        /// </summary>
        public void GrowTop(ReportItem item, float excess)
        {
            if (excess <= 0) return;
            var original = item.Top;
            if (!_grownTops.ContainsKey(item))
            {
                // save original value for future restore
                _grownTops.Add(item, original);
            }

            var inches = original.ToInches();

            item.Top = Length.FromTwips((inches + excess) * 1440, original.OriginalUnit);
        }

        /// <summary>
        /// Restores sizes first, then positions. Entries are kept afterwards, so calling it again
        /// writes the same originals once more.
        /// </summary>
        public void RevertGrowth()
        {
            foreach (var pair in _grownWidths)
            {
                SetComponentWidth(pair.Key, pair.Value);
            }

            foreach (var pair in _grownHeights)
            {
                SetComponentHeight(pair.Key, pair.Value);
            }

            foreach (var pair in _grownLefts)
            {
                pair.Key.Left = pair.Value;
            }

            foreach (var pair in _grownTops)
            {
                pair.Key.Top = pair.Value;
            }
        }
    }
}
