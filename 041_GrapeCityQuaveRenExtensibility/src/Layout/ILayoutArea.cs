using System.Collections.Generic;

using GrapeCity.QuaveRen.Extensibility.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
    /// <summary>
    /// Represents smallest compile-time piece of report layout
    /// </summary>
    public interface ILayoutArea : IMeasurements
    {
        /// <summary>
        /// Original content range.
        /// </summary>
        ContentRange ContentRange { get; }

        /// <summary>
        /// Area is first in the horizontal dimension.
        /// </summary>
        bool IsFirstHorizontally { get; }

        /// <summary>
        /// Area is last in the horizontal dimension.
        /// </summary>
        bool IsLastHorizontally { get; }

        /// <summary>
        /// Area is first in the vertical dimension.
        /// </summary>
        bool IsFirstVertically { get; }

        /// <summary>
        /// Area is last in the vertical dimension.
        /// </summary>
        bool IsLastVertically { get; }

        /// <summary>
        /// Dictionary that points to every reporting item and layout area that is contained in it.
        /// </summary>
        IMetadataDictionary MetadataDictionary { get; }

        /// <summary>
        /// Check for the object at the specified point
        /// </summary>
        /// <param name="point">Point to check</param>
        /// <returns>Hit test information</returns>
        HitTestInfo HitTest(PointFEx point);

        /// <summary>
        /// Collection of children items.
        /// </summary>
        IEnumerable<ILayoutArea> Children { get; }

        /// <summary>
        /// Page that layout area is placed on.
        /// </summary>
        ILayoutPage Page { get; }

        /// <summary>
        /// Parent layout area.
        /// </summary>
        ILayoutArea Parent { get; }

        /// <summary>
        /// Layout area name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Collection of layout areas nested into this area.
        /// </summary>
        ILayoutAreaCollection ChildrenList { get; }

        /// <summary>
        /// Get a nested layout area with a specific id.
        /// </summary>
        /// <param name="id">Layout area id.</param>
        /// <returns>Layout area.</returns>
        ILayoutArea this[string id] { get; }

        /// <summary>
        /// Get a nested layout area by index.
        /// </summary>
        /// <param name="index">Nested layout area order number.</param>
        /// <returns>Layout area.</returns>
        ILayoutArea this[int index] { get; }

        /// <summary>
        /// Report item that is represented by this layout area or null.
        /// </summary>
        IReportItem ReportItem { get; }
        
        /// <summary>
        /// Dictionary of interactivity actions.
        /// </summary>
        IDictionary<IImageMapArea, IAction> InteractivityAreas { get; }

        /// <summary>
        /// Enumerates nested layout areas in the sorted order.
        /// </summary>
        /// <remarks>
        /// SortedChildren is not equivalent to LINQ order by. This method returns children vertically sorted taking into automatically resized children into account
        /// </remarks>
        IEnumerable<ILayoutArea> SortedChildren { get; }
    }
}
