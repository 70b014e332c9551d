/*
 * Caches images by integer key, with each entry's size counted in pixels. The capacity is
 * therefore a pixel budget, and it is passed to the base cache together with 0.7. The factory lets
 * the base cache build entries that report this pixel size.
 */
using System.Drawing;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Implementation;
using GrapeCity.Viewer.Common.Model.Memento;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal sealed class ImageCache : GenericCache<int, Image, ImageCache.ImagePoolNodeFactory>
	{
		public ImageCache(long capacity) : base(0.7, capacity)
		{
		}

		private class ImagePoolNode : CacheNode<int, Image>
		{
			readonly int _pxCount;

			public ImagePoolNode(int key, Image value) : base(key, value)
			{
				// Width times height, so an 800×600 image uses 480000 of the capacity.
				_pxCount = value.Width * value.Height;
			}

			public override int SpaceUsed => _pxCount;
		}

		public sealed class ImagePoolNodeFactory : CacheNodeFactory<int, Image>
		{
			public override CacheNode<int, Image> CreateNew(int key, Image node)
			{
				return new ImagePoolNode(key, node);
			}
		}
	}
}
