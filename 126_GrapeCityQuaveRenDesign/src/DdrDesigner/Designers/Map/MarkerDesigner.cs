/*
 * Edits one map marker at design time, even before the marker exists: with no marker, the style
 * reads as Circle and nothing is created until a value is set. Setting the style creates the
 * marker if needed, raises MarkerCreated so the owner can attach it, stores the value and rebuilds
 * the image sub-properties. Image properties are listed only while the style is the image style.
 * Switching away removes them, while switching to it creates a marker image if absent and pulls
 * its descriptors into this designer.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Modeling;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;
using System;
using System.ComponentModel;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal class MarkerDesigner : ItemDesignerBase, IItemDesigner<MapMarker>
    {
        public readonly PropertyDescriptor MarkerStyleProperty;

        public MarkerDesigner(MapMarker? mapMarker)
        {
            // The null-forgiving operator only silences the compiler; Component can still be null,
            // which later members check.
            Component = mapMarker!;
            MarkerStyleProperty = this.AddProperty(this, m => m.MarkerStyle);
            UpdateMarkerImageProperties();
        }

        /// <summary>
        /// Raised when <see cref="MapMarker"/> instance is created.
        /// </summary>
        public event Action<MapMarker>? MarkerCreated;

        [RefreshProperties(RefreshProperties.All)]
        [ExpressionBaseType(typeof(MapMarkerStyle))]
        [DefaultValue(MapMarker.MarkerStyle.Circle)]
        public ExpressionInfo MarkerStyle
        {
            // With no marker, reports Circle as an expression, so the grid shows a default without
            // creating a marker.
            get => Component != null ? Component.MapMarkerStyle : ExpressionInfo.FromString(MapMarker.MarkerStyle.Circle.ToString());
            set
            {
                // Must run first, because the assignment below needs a marker to exist.
                EnsureMarkerCreated();
                Component!.MapMarkerStyle = value;
                UpdateMarkerImageProperties();
            }
        }

        private void EnsureMarkerCreated()
        {
            if (Component != null)
                return;
            Component = new MapMarker();
            MarkerCreated?.Invoke(Component);
        }

        private void UpdateMarkerImageProperties()
        {
            // Removes every descriptor taken from the previous image designer, so stale image
            // properties stay off the list.
            while (Image != null)
            {
                foreach (var prop in Image.GetProperties())
                {
                    RemoveProperty(prop.Name);
                }
                Image = null;
            }

            // Compares the style expression text with the image style name: an exact match creates
            // or reuses an image, and any other text leaves no image properties.
            if (MarkerStyle != null &&
                StringComparer.InvariantCulture.Equals(MarkerStyle.ToString(), MapMarkerStyle.MarkerImage.ToString()))
            {
                EnsureMarkerCreated();
                if (Component!.MapMarkerImage == null)
                {
                    Component!.MapMarkerImage = new MapMarkerImage();
                }
                Image = new MapMarkerImageDesigner(Component!.MapMarkerImage);
                GrabProperties(Image);
            }
        }

        public MapMarkerImageDesigner? Image { get; private set; }

        public MapMarker? Component { get; private set; }
    }
}
