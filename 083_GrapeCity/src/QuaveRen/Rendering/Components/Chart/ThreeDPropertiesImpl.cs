/*
 * Exposes a report model ThreeDProperties object through the read-only IThreeDProperties
 * interface, reading each value from the wrapped object on every access instead of storing its own
 * copy.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
    sealed class ThreeDPropertiesImpl : IThreeDProperties
    {
        private readonly ThreeDProperties _properties;

        public ThreeDPropertiesImpl(ThreeDProperties properties)
        {
            // A null properties object is rejected here, so the getters can dereference
            // _properties without checks.
            if (properties == null )
                throw new ArgumentNullException("properties");
            _properties = properties;
        }
        public bool Enabled
        {
            get { return _properties.Enabled; }
        }
        public ThreeDPropertiesProjectionMode ProjectionMode
        {
            // Converts the model enum to the interface enum by numeric value through byte, so the
            // two enums must keep matching values; Shading and DrawingStyle below convert the same
            // way.
            get { return (ThreeDPropertiesProjectionMode)(byte)_properties.ProjectionMode; }
        }
        public int? Rotation
        {
            get { return _properties.Rotation; }
        }
        public int? Inclination {
            get { return _properties.Inclination; }
        }
        public int? Perspective
        {
            get { return _properties.Perspective; }
        }

        public ThreeDPropertiesShading Shading
        {
            get {
                return (ThreeDPropertiesShading)(byte)_properties.Shading;
            }
        }
        public int? WallThickness
        {
            get { return _properties.WallThickness; }
        }

        public ThreeDPropertiesDrawingStyle DrawingStyle
        {
            get { return (ThreeDPropertiesDrawingStyle)(byte)_properties.DrawingStyle; }
        }
        public bool Clustered
        {
            get { return _properties.Clustered; }
        }
    }
}
