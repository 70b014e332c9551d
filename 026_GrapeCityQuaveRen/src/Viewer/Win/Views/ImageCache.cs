/*
 * Caches images by integer key and weighs each entry by its pixel count, so capacity is measured
 * in pixels; 0.7 and capacity are passed to the GenericCache base.
 */
using System.Drawing;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	internal sealed class ImageCache : GenericCache<int, Image, ImageCache.ImagePoolNodeFactory>
	{
		public ImageCache(long capacity) : base(0.7, capacity)
		{
		}

		private class ImagePoolNode : CacheNode<int, Image>
		{
			private readonly int _pxCount;

			public ImagePoolNode(int key, Image value) : base(key, value)
			{
				// Computed once when the node is created; for example, an 800x600 image uses
				// 480000.
				_pxCount = value.Width*value.Height;
			}

			public override int SpaceUsed
			{
				get { return this._pxCount; }
			}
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
