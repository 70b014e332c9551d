using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// A wrapper of an Image for a thread-safe work
	/// </summary>
	[SuppressMessage( "Microsoft.Design", "CA1063:ImplementIDisposableCorrectly" )]
	public sealed class SyncImage : IDisposable
	{
		private readonly Image _image;

		/// <summary>
		/// Constructor, locks the image 
		/// </summary>
		/// <param name="image">Image</param>
		public SyncImage( Image image )
		{
			_image = image;
            // The image object itself is the lock, so any other code locking the same image waits
            // until this wrapper is disposed.
            Monitor.Enter(_image);
		}

		/// <summary>
		/// Constructor, locks the image
		/// </summary>
		/// <param name="image">Image</param>
		/// <param name="bUnused">Unused</param>
		[Obsolete( "For internal use only" )]
		public SyncImage( Image image, bool bUnused )
			: this( image )
		{
		}

		/// <summary>
		/// The Image
		/// </summary>
		public Image Image
		{
			get { return _image; }
		}

		/// <summary>
		/// Unlock the image
		/// </summary>
		public void Dispose()
		{
            // Monitor.Exit must run on the same thread that called Enter, or it throws
            // SynchronizationLockException; dispose the wrapper on the thread that created it.
            Monitor.Exit(_image);
		}
	}
}
