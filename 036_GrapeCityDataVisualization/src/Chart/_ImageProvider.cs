/*
 * Resolves image sources to image info by handing each source, with the optional async resource
 * pool, to an info builder; a null builder falls back to the shared
 * _ImageInfoBuilder._imageInfoBuilder.
 */
using GrapeCity.DataVisualization.Chart;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ImageProvider : IImageProvider
    {
        IImageInfoBuilder _imageInfoBuilder;
        IAsyncResourcePool _asyncResourcePool;

        public _ImageProvider(IImageInfoBuilder imageInfoBuilder = null, IAsyncResourcePool asyncResiurcePool = null)
        {
            _imageInfoBuilder = imageInfoBuilder != null ? imageInfoBuilder : _ImageInfoBuilder._imageInfoBuilder;
            _asyncResourcePool = asyncResiurcePool;
        }

        public IImageInfo getImageInfo(string src)
        {
            return _imageInfoBuilder.buildImageInfo(src, _asyncResourcePool);
        }
    }
}
