/*
 * Base for map spatial elements that pair a name and GeoShape with display settings. Hidden, the
 * offsets, transparency and shadow intensity arrive from the subclass as Lazy values, so each is
 * computed on the first read of its property and reused afterwards. Action, the data element
 * fields and Values are plain settable properties filled in after construction.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal abstract class MapSpatialElement : IMapSpatialElement
    {
        private readonly Lazy<bool> _hidden;
        private readonly Lazy<double> _offsetX;
        private readonly Lazy<double> _offsetY;
        private readonly Lazy<double> _transparency;
        private readonly Lazy<double> _shadowIntensity;
        private IEnumerable<KeyValuePair<string, object>> _values;

        protected MapSpatialElement(string name, GeoShape shape, Lazy<bool> hidden, Lazy<double> offsetX, Lazy<double> offsetY, Lazy<double> transparency, Lazy<double> shadowIntensity)
        {
            Name = name;
            Shape = shape;

            _hidden = hidden;
            _offsetX = offsetX;
            _offsetY = offsetY;
            _transparency = transparency;
            _shadowIntensity = shadowIntensity;
        }

        public string Name { get; private set; }

        public GeoShape Shape { get; private set; }

        /// <summary>
        /// The X and Y offsets shift the shape's bounds when MapViewportContentLimits computes the
        /// content extents.
        /// </summary>
        public double OffsetX => _offsetX.Value;

        public double OffsetY => _offsetY.Value;

        public bool Hidden => _hidden.Value;

        public double Transparency => _transparency.Value;

        public double ShadowIntensity => _shadowIntensity.Value;

        public IAction Action { get; set; }

        public string DataElementLabel { get; set; }

        public string DataElementName { get; set; }

        public DataElementOutput DataElementOutput { get; set; }

        /// <summary>
        /// The getter returns an empty sequence when nothing or null was assigned, so callers can
        /// enumerate it without a null check.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> Values
        {
            get => _values ?? Enumerable.Empty<KeyValuePair<string, object>>();
            set => _values = value;
        }
    }
}
