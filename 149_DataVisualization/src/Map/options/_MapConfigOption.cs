/*
 * Holds the placement and projection settings for a map view, together with its GeoJSON model.
 * Each setter writes its backing field only when the value changes. The model and point setters
 * also ignore null.
 */
using System;
using System.Drawing;
using Newtonsoft.Json;
using DataVisualization.options;


namespace DataVisualization.Map.options
{
    public class _MapConfigOption : ___Option, IMapConfigOption
    {
        private _GeoModelOption ___geojson;
        private PointF? ___center;
        private PointF? ___translate;
        private PointF? ___rotate;
        private System.Double ___zoom;
        private ProjectionType ___projection;
        private HAlign? ___hAlign;
        private VAlign? ___vAlign;

        public _MapConfigOption()
        {
            // These setters ignore a null value, so the fields simply keep their default null;
            // zoom starts as NaN and the projection as Meractor.
            center = null;
            geojson = null;
            translate = null;
            rotate = null;
            zoom = System.Double.NaN;
            projection = ProjectionType.Meractor;
            hAlign = null;
            vAlign = null;
        }
        public _GeoModelOption geojson
        {
            get { return ___geojson; }
            set
            {
                // Once set, geojson, center, rotate and translate cannot be cleared back to null
                // through their setters.
                if ((value != null) && (value != ___geojson))
                {
                    ___geojson = value;
                }
            }
        }
        public PointF? center
        {
            get { return ___center; }
            set
            {
                if ((value != null) && (value != ___center))
                {
                    ___center = value;
                }
            }
        }
        public PointF? rotate
        {
            get { return ___rotate; }
            set
            {
                if ((value != null) && (value != ___rotate))
                {
                    ___rotate = value;
                }
            }
        }
        public PointF? translate
        {
            get { return ___translate; }
            set
            {
                if ((value != null) && (value != ___translate))
                {
                    ___translate = value;
                }
            }
        }
        public System.Double zoom
        {
            get { return ___zoom; }
            set
            {
                // NaN never equals anything, so assigning NaN always writes the field, which gives
                // the same result as skipping it.
                if (value != ___zoom)
                {
                    ___zoom = value;
                }
            }
        }
        public ProjectionType projection
        {
            get { return ___projection; }
            set
            {
                if (___projection != value)
                {
                    ___projection = value;
                }
            }
        }
        public HAlign? hAlign
        {
            get { return ___hAlign; }
            // Unlike the model and point settings, the alignments accept null, so they can be
            // cleared.
            set { if (___hAlign != value) { ___hAlign = value; } }
        }
        public VAlign? vAlign
        {
            get { return ___vAlign; }
            set { if (___vAlign != value) { ___vAlign = value; } }
        }
    }
}
