/*
 * Holds an Image's monitor lock while a SyncImage lives: the constructor enters it and Dispose
 * exits it, so Dispose must run on the same thread. A null image takes no lock.
 */
using System;
using System.Drawing;
using System.Threading;

namespace GrapeCity.QuaveRen.Document.Section
{
	public sealed class SyncImage : IDisposable
	{
		private readonly Image _image;

		public Image Image => _image;

		public SyncImage(Image image)
		{
			_image = image;
			if (_image != null)
			{
				Monitor.Enter(_image);
			}
		}

		[Obsolete("For internal use only")]
		public SyncImage(Image image, bool bUnused)
			: this(image)
		{
		}

		public void Dispose()
		{
			if (_image != null)
			{
				Monitor.Exit(_image);
			}
		}
	}
}
