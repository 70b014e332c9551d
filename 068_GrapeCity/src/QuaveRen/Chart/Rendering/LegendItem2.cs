/*
 * Legend entry holding text, a marker set, a line, backdrop placement, a layout border and a label
 * marker, with a shallow Clone.
 */
using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Graphics;
using System;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal class LegendItem2 : ICloneable
    {
        public string Text
        {
            get { return text; }
            set { text = value; }
        }
        /// <summary>
        /// Defaults to empty; the other members start unset.
        /// </summary>
        private string text = string.Empty;

        public StdLegendMarkers Markers
        {
            get { return markers; }
            set { markers = value; }
        }
        private StdLegendMarkers markers;

        public Line Line {
            get { return line; }
            set { line = value; }
        }
        private Line line;

        public BackdropElement Placement {
            get { return placement; }
            set { placement = value; }
        }
        private BackdropElement placement;

        public LineBorder Layout {
            get { return layout; }
            set { layout = value; }
        }
        private LineBorder layout = null;

        public LegendMarker Label
        {
            get { return label; }
            set { label = value; }
        }
        private LegendMarker label = null;

        /// <summary>
        /// MemberwiseClone copies fields as they are, so objects they refer to are shared with the
        /// clone. To change such a member on a clone only, assign it a new object.
        /// </summary>
        public object Clone ()
        {
            return MemberwiseClone ();
        }
    }
}
