/*
 * Abstract base for map elements that carries a name, a geo shape and display settings. Hidden,
 * offset, transparency and shadow intensity are supplied as Lazy values and resolved only when
 * their properties are first read. Action, data-element and Values properties are plain settable
 * state for callers to fill in after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map.GeoData;

namespace GrapeCity.QuaveRen.Rendering.Components.Map {
  internal abstract class MapSpatialElement : IMapSpatialElement {

    /// <summary>
    /// Each Lazy is evaluated at most once, so an expression behind it is computed on first access
    /// and then cached for the element's lifetime.
    /// </summary>
    private readonly Lazy<bool> _hidden;
    private readonly Lazy<double> _offsetX;
    private readonly Lazy<double> _offsetY;
    private readonly Lazy<double> _transparency;
    private readonly Lazy<double> _shadowIntensity;
    private IEnumerable<KeyValuePair<string, object>> _values;

    protected MapSpatialElement(
      string name, GeoShape shape, Lazy<bool> hidden, Lazy<double> offsetX, Lazy<double> offsetY,
      Lazy<double> transparency, Lazy<double> shadowIntensity ) {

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

    public double OffsetX {
      get { return _offsetX.Value; }
    }

    public double OffsetY {
      get { return _offsetY.Value; }
    }

    public bool Hidden {
      get { return _hidden.Value; }
    }

    public double Transparency {
      get { return _transparency.Value; }
    }

    public double ShadowIntensity {
      get { return _shadowIntensity.Value; }
    }

    public IAction Action { get; set; }

    public string DataElementLabel { get; set; }

    public string DataElementName { get; set; }

    public DataElementOutput DataElementOutput { get; set; }

    public IEnumerable<KeyValuePair<string, object>> Values {
      // A null or never-assigned value reads as an empty sequence, so callers can enumerate
      // without a null check.
      get { return _values ?? Enumerable.Empty<KeyValuePair<string, object>>(); }
      set { _values = value; }
    }
  }
}
