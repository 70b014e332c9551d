using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Rendering.Components.DV
{
    /// <summary> The LegendModel class represents a Legend placed in PlotArea. </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public struct LegendModel
    {
        private readonly string _title;
        private readonly RectangleF _bounds;
        private readonly LegendType _type;
      
        /// <summary>
        /// The type comes in as a raw int and is cast to LegendType without a range check. A value
        /// outside the enum is stored as it is.
        /// </summary>
        internal LegendModel(string title, RectangleF bounds, int type)
        {
            _title = title;
            _bounds = bounds;
            // The title is kept as given and may be null.
            _type = (LegendType)type;
        }

        /// <summary>
        /// The name of the Legend.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Title { [RenderingFlag] get => _title; }

        /// <summary>
        /// Coordinates defining Legend's position in PlotArea.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public RectangleF Bounds { [RenderingFlag] get => _bounds; }

        /// <summary>
        /// Type of legend.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public LegendType Type { [RenderingFlag] get => _type; }
    }
}
