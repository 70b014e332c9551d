/*
 * Immutable pairing of a map tile key with its image behind IMapTile; both are set once in the
 * constructor and not changed afterwards.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;

namespace GrapeCity.QuaveRen.Rendering.Components.Map
{
    internal sealed class MapTile : IMapTile
    {
        public MapTile(MapTileKey id, ImageInfo imageStream)
        {
            Id = id;
            Image = imageStream;
        }

        public MapTileKey Id { get; private set; }

        public ImageInfo Image { get; private set; }
    }
}
