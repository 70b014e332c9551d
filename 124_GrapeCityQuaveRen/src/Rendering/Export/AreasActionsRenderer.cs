/*
 * Collects report actions for one layout area as named interactive areas in that area's
 * InteractivityAreas list. Each rectangle is shifted from area-local coordinates by the area's
 * Left and Top. Hyperlinks also take the offset of a split content range, and are dropped when
 * they belong to a different page than the area's.
 */
using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Rendering.Components;

namespace GrapeCity.QuaveRen.Rendering.Export
{
    internal sealed class AreasActionsRenderer : IActionsRenderer, GrapeCity.QuaveRen.Rendering.GraphicalRenderers.IInteractiveAreaRenderer
    {
        private readonly ILayoutArea _area;
        private int _index = 0;

        public AreasActionsRenderer(ILayoutArea area)
        {
            _area = area;
        }

        public void AddAction(ActionBase action, RectangleF area, int pageNumber, Matrix3x2 transform)
        {
            // With no list to fill, the action is ignored.
            if (_area.InteractivityAreas == null)
            {
                return;
            }
            if (action is HyperLinkAction)
            {
                PointF offset = PointF.Empty;
                // Without a split range, the offset stays zero and the page defaults to 1.
                int pageIndex = 1;

                if (_area.ContentRange is ISplittedContentRange splitted)
                {
                    offset = splitted.Offset;
                    pageIndex = splitted.CurrentPageNumber;
                }

                var rh = _area.ContentRange as GrapeCity.QuaveRen.Extensibility.Layout.IStaticContentRange;
                // The split offset is applied only when the content range is also a static range.
                if (rh != null)
                {
                    area = new RectangleF(new PointF(area.X + offset.X, area.Y + offset.Y), area.Size);
                }

                var topRegion = RegionEx.CreateRegion(new RectangleF(area.Location + new SizeF(_area.Left, _area.Top), area.Size));
                // The hyperlink is kept when the range isn't static, the area has no page, or its
                // page matches the area's page.
                if (rh == null || _area.Page == null || pageIndex == _area.Page.PageNumber)
                {
                    AddInteractiveArea(topRegion, action, null);
                }
            }
            else
            {
                var topRegion = RegionEx.CreateRegion(new RectangleF(area.Location + new SizeF(_area.Left, _area.Top), area.Size));
                AddInteractiveArea(topRegion, action);
            }
        }

        private void AddInteractiveArea(RegionEx shape, ActionBase action, Tooltip tooltip = null)
        {
            // Each name is the area name plus a running counter, so successive areas get the
            // suffixes 0, 1, 2.
            _area.InteractivityAreas.Add(new InteractiveArea(_area.Name + (_index++).ToString(), shape, action, tooltip));
        }

        public void FinishLinks()
        {
        }

        public void AddToggle(string bookmarkLink, int pageNumber, RectangleF area)
        {
        }

        public void AddSorting(string bookmarkLink, int pageNumber, RectangleF area)
        {
        }

        /// <summary>
        /// Adds an area built elsewhere as it is, with no renaming or shifting, and only when the
        /// list exists.
        /// </summary>
        public void RenderInteractiveArea(InteractiveArea area)
        {
            _area.InteractivityAreas?.Add(area);
        }
    }
}
