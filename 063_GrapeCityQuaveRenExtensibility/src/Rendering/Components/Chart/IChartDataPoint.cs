using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
    /// <summary>
    /// Represents a DataPoint.
    /// </summary>
    public interface IChartDataPoint
    {
        #region public

        #region properties
        /// <summary>
        /// DataElementOutput.
        /// </summary>
        DataElementOutput DataElementOutput { get; }
        /// <summary>
        /// Raw values of the point; how many there are depends on the chart type.
        /// </summary>
        object[] DataValues { get; }
        /// <summary>
        /// Custom properties attached to this data point.
        /// </summary>
        CustomPropertyCollection CustomProperties { get; }
        /// <summary>
        /// Element name used when the point is exported as data.
        /// </summary>
        string DataElementName { get; }
        /// <summary>
        /// Tooltip text of the point.
        /// </summary>
        string ToolTip { get; }
        /// <summary>
        /// Interaction linked to the data point.
        /// </summary>
        IAction Action { get; }
        /// <summary>
        /// Image map areas for hit-testing the point in chart images.
        /// </summary>
        System.Collections.ObjectModel.Collection<GrapeCity.QuaveRen.Extensibility.Rendering.Interactivity.ImageMapArea> MapAreas { get; }

        #endregion properties

        #endregion public
        #region internal

        #region fields

        /// <summary>
        /// Style that applies to this single data point.
        /// </summary>
        IStyle Style { get; }

        /// <summary>
        /// Marker at a data point.
        /// </summary>
        IMarker Marker { get; }
        /// <summary>
        /// DataLabel.
        /// </summary>
        IDataLabel DataLabel { get; }
        /// <summary>
        /// Gets custom data point styles.
        /// </summary>
        /// <remarks>
        /// Read-only collection of style names and values.
        /// </remarks>
        IEnumerable<KeyValuePair<string, string>> StyleProperties { get; }
        /// <summary>
        /// Obsolete field. To remove.
        /// </summary>
        bool ShowBeginEndMarkersOnly { get; }

        #endregion
        #endregion
    }
}
