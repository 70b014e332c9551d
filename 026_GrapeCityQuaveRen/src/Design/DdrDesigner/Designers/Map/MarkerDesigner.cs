/*
 * Edits a map marker that may not exist yet. While the model marker is null the style reads as
 * None, and the first write creates the marker and raises MarkerCreated so the owner can store it.
 * When the style is Image, the properties of a MapMarkerImageDesigner are merged into this
 * designer; moving to another style removes them, so the visible properties follow the current
 * style.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
    internal class MarkerDesigner : ItemDesignerBase, IItemDesigner<MapMarker>
    {
        public readonly PropertyDescriptor MarkerStyleProperty;

        public MarkerDesigner(MapMarker? mapMarker)
        {
            Component = mapMarker;
            MarkerStyleProperty = this.AddProperty(m => m.MarkerStyle);
            UpdateMarkerImageProperties();
        }

        public event Action<MapMarker>? MarkerCreated;

        [ExpressionBaseType(typeof(MapMarkerStyle))]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(MapMarker.MarkerStyle.None)]
        public ExpressionInfo MarkerStyle
        {
            // A missing marker reports None, matching the declared default, without creating a
            // marker just by being read.
            get => Component is null ? ExpressionInfo.FromString(MapMarker.MarkerStyle.None.ToString()) : Component.MapMarkerStyle;
            set
            {
                // Must come first because the next line dereferences Component, which is still
                // null for a template that had no marker.
                EnsureMarkerCreated();
                Component!.MapMarkerStyle = value;
                UpdateMarkerImageProperties();
            }
        }

        /// <summary>
        /// Creates the model marker only once; later calls return at once because Component is then
        /// non-null.
        /// </summary>
        private void EnsureMarkerCreated()
        {
            if (Component != null)
                return;

            Component = new MapMarker();
            if (MarkerCreated != null)
                MarkerCreated.Invoke(Component);
        }

        private void UpdateMarkerImageProperties()
        {
            // Removes the previous image properties by name before anything else, so switching
            // styles or setting Image twice does not leave stale or duplicate image rows.
            if (Image is not null)
            {
                foreach (PropertyDescriptor propertyName in Image.GetProperties())
                {
                    RemoveProperty(propertyName.Name);
                }
                Image = null;
            }
            // Compares the style's text with the Image enum name; on a match it makes sure both
            // the marker and its MapMarkerImage exist, so the new image designer has an object to
            // bind to.
            if (MarkerStyle != null &&
                StringComparer.InvariantCulture.Equals(MarkerStyle.ToString(), MapMarkerStyle.Image.ToString()))
            {
                EnsureMarkerCreated();
                if (Component!.MapMarkerImage is null)
                    Component.MapMarkerImage = new MapMarkerImage();
                Image = new MapMarkerImageDesigner(Component.MapMarkerImage);
                this.GrabProperties(Image);
            }
        }

        public MapMarkerImageDesigner? Image { get; private set; }

        public MapMarker? Component { get; private set; }
    }
}
