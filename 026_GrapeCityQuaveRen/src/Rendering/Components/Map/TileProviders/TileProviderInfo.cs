using System;
using System.Collections.Specialized;

namespace GrapeCity.QuaveRen.Rendering.Components.Map.TileProviders
{
    /// <summary>
    /// Tile provider information.
    /// </summary>
    public class TileProviderInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TileProviderInfo"/> class.
        /// </summary>
        /// <param name="name">
        /// Provider name.
        /// </param>
        /// <param name="typeName">
        /// Tile provider type name, see <see cref="Type.AssemblyQualifiedName"/>.
        /// </param>
        public TileProviderInfo(string name, string typeName)
            : this(name, null, typeName)
        {
        }

        /// <summary>
        /// Tile provider settings.
        /// </summary>
        public readonly NameValueCollection Settings = new NameValueCollection();

        /// <summary>
        /// Initializes a new instance of the <see cref="TileProviderInfo"/> class.
        /// </summary>
        /// <param name="name">
        /// Provider name.
        /// </param>
        /// <param name="displayName">
        /// Provider display name, or null if the display name is the same as <see cref="Name"/>.
        /// </param>
        /// <param name="typeName">
        /// Tile provider type name, see <see cref="Type.AssemblyQualifiedName"/>.
        /// </param>
        public TileProviderInfo(string name, string displayName, string typeName)
        {
            Name = name;
            // This string is the type name given to the constructor, stored unchanged; it can also
            // be replaced later through the setter.
            AssemblyQualifiedName = typeName;
            // A null display name falls back to the provider name, so DisplayName is null only
            // when the name is.
            DisplayName = displayName ?? name;
        }

        /// <summary>
        /// Gets the tile provider name.
        /// </summary>
        /// <value>
        /// The tile provider name.
        /// </value>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the tile provider assembly qualified name.
        /// </summary>
        /// <value>
        /// The tile provider assembly qualified name.
        /// </value>
        public string AssemblyQualifiedName { get; set; }

        /// <summary>
        /// Gets or sets the tile provider display name.
        /// </summary>
        /// <value>
        /// The tile provider display name.
        /// </value>
        public string DisplayName { get; set; }
    }
}
