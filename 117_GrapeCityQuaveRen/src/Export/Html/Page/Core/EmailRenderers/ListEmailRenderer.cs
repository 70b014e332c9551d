/*
 * Lays out a list report item for e-mail HTML by flattening two levels of its layout tree into one
 * grid. GetCoordinates gathers, through the base method, the row and column edges of each visible
 * child into sorted lists. GetItemRegions maps each visible grandchild onto the coordinate lists
 * it is given, producing one ItemRegion per grandchild. Both methods skip hidden items.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.Export.Html.Page.Tools;
using GrapeCity.QuaveRen.Extensibility.Layout;

namespace GrapeCity.QuaveRen.Export.Html.Page.Core.EmailRenderers
{
    internal sealed class ListEmailRenderer : ReportItemContainerEmailRenderer
    {
        /// <summary>
        /// Grandchild regions are all computed with the list's own Top as the vertical offset, so
        /// every child shares one vertical origin.
        /// </summary>
        protected override ICollection<ItemRegion> GetItemRegions( ILayoutArea layoutArea, IList<float> verticalCoordinates,
            IList<float> horizontalCoordinates )
        {
            var itemRegions = new List<ItemRegion>();
            if( layoutArea.Children != null )
            {
                foreach( var item in layoutArea.Children )
                {
                    if( HtmlUtils.IsHidden( item ) )
                        continue;
                    var listCells = GetListContentRegions( layoutArea.Top, item, verticalCoordinates, horizontalCoordinates );
                    if( listCells != null )
                        itemRegions.AddRange( listCells );
                }
            }

            return itemRegions;
        }

        /// <summary>
        /// Returns one region per visible child of the given area, in child order. An area without
        /// children yields an empty list.
        /// </summary>
        private ICollection<ItemRegion> GetListContentRegions( float verticalOffset, ILayoutArea area, IList<float> verticalCoordinates, IList<float> horizontalCoordinates )
        {
            var itemRegions = new List<ItemRegion>();
            if( area.Children != null )
            {
                foreach( var item in area.Children )
                {
                    if( HtmlUtils.IsHidden( item ) )
                        continue;
                    var itemRegion = GetItemRegion( verticalOffset, item, verticalCoordinates, horizontalCoordinates );

                    itemRegions.Add( itemRegion );
                }
            }

            return itemRegions;
        }

        /// <summary>
        /// Each visible child is measured by the base method with this area's Top as the offset,
        /// and its edges are merged into lists keyed by coordinate.
        /// </summary>
        protected override void GetCoordinates( float verticalOffset, ILayoutArea area, out ICollection<float> verticalCoordinates, out ICollection<float> horizontalsCoordinates )
        {
            var yCoordinates = new SortedList<float, object>();
            var xCoordinates = new SortedList<float, object>();

            if( area.Children != null )
            {
                foreach( var item in area.Children )
                {
                    if( HtmlUtils.IsHidden( item ) )
                        continue;
                    base.GetCoordinates( area.Top, item, out var yChild, out var xChild );

                    ReportItemContainerEmailRenderer.InsertCoordinates( yChild, yCoordinates );
                    ReportItemContainerEmailRenderer.InsertCoordinates( xChild, xCoordinates );
                }
            }

            // Only the keys are returned, so both collections hold distinct coordinates in
            // ascending order.
            verticalCoordinates = yCoordinates.Keys;
            horizontalsCoordinates = xCoordinates.Keys;
        }
    }
}
