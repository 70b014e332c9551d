/*
 * Pairs a map tile key with its image for IMapTile; both are assigned in the constructor and have
 * private setters.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  using Extensibility.Rendering.Components.Map;
  using Extensibility.Rendering;

  internal sealed class EmbeddedMapTile : IMapTile
  {
    public EmbeddedMapTile(MapTileKey id, ImageInfo imageStream)
    {
      Id = id;
      Image = imageStream;
    }

    public MapTileKey Id { get; private set; }

    public ImageInfo Image { get; private set; }
  }
}
