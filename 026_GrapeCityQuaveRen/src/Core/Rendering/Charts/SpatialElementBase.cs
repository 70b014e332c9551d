/*
 * Base class for one map spatial element that holds its name, shape and display properties, with
 * the display properties kept as lazily evaluated values. Derived classes pass in Lazy wrappers,
 * so an offset, hidden flag, transparency or shadow expression is computed only when its property
 * is first read, and the cached result is reused after that. Name and Shape are fixed at
 * construction, while the action and data-element fields can be set afterwards.
 */
using GrapeCity.QuaveRen.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal abstract class SpatialElementBase : IMapSpatialElement
    {
        private readonly Lazy<bool> _hidden;

        private readonly Lazy<double> _offsetX;

        private readonly Lazy<double> _offsetY;

        private readonly Lazy<double> _transparency;

        private readonly Lazy<double> _shadowIntensity;

        private IEnumerable<KeyValuePair<string, object>> _values;

        private string _name;

        private GeoShape _shape;

        private IAction _action;

        private string _dataElementLabel;

        private string _dataElementName;

        private DataElementOutput _dataElementOutput;

        /// <summary>
        /// Name and Shape are assigned only here through their private setters. The five Lazy
        /// arguments are stored without being read, so none of them is evaluated during
        /// construction.
        /// </summary>
        protected SpatialElementBase(
            string name,
            GeoShape shape,
            Lazy<bool> hidden,
            Lazy<double> offsetX,
            Lazy<double> offsetY,
            Lazy<double> transparency,
            Lazy<double> shadowIntensity)
        {
            Name = name;
            Shape = shape;
            _hidden = hidden;
            _offsetX = offsetX;
            _offsetY = offsetY;
            _transparency = transparency;
            _shadowIntensity = shadowIntensity;
        }

        public string Name
        {
            get => _name;
            private set => _name = value;
        }

        public GeoShape Shape
        {
            get => _shape;
            private set => _shape = value;
        }

        /// <summary>
        /// The first read of each of these properties runs its Lazy factory; every later read
        /// returns the cached value without evaluating again.
        /// </summary>
        public double OffsetX => _offsetX.Value;

        public double OffsetY => _offsetY.Value;

        public bool Hidden => _hidden.Value;

        public double Transparency => _transparency.Value;

        public double ShadowIntensity => _shadowIntensity.Value;

        public IAction Action
        {
            get => _action;
            set => _action = value;
        }

        public string DataElementLabel
        {
            get => _dataElementLabel;
            set => _dataElementLabel = value;
        }

        public string DataElementName
        {
            get => _dataElementName;
            set => _dataElementName = value;
        }

        public DataElementOutput DataElementOutput
        {
            get => _dataElementOutput;
            set => _dataElementOutput = value;
        }

        /// <summary>
        /// Reads never return null: if the field is unset or set to null, an empty sequence comes
        /// back, so callers can enumerate it without a check.
        /// </summary>
        public IEnumerable<KeyValuePair<string, object>> Values
        {
            get => _values ?? Enumerable.Empty<KeyValuePair<string, object>>();
            set => _values = value;
        }
    }
}
