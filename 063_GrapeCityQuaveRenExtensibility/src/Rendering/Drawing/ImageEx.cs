using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// Abstract case for extended image objects.
	/// </summary>
	public abstract class ImageEx : MarshalByRefObject, ICloneable, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ImageEx">ImageEx</see> class.
		/// </summary>
		protected ImageEx()
		{
		}

		/// <summary>
		/// Creates an exact copy of this <see cref="ImageEx">ImageEx</see> object.
		/// </summary>
		/// <returns>An <see cref="Object">Object</see> object implements the <see cref="ICloneable">ICloneable</see> interface.</returns>
		public abstract object Clone();

		/// <summary>
		/// When overridden in a class that implements IDisposable, releases allresources used by this ExtObject.
		/// </summary>
		/// <param name="disposing">True if the method was called from the <see cref="Dispose()">Dispose</see> method directly or indirectly. False if the method was called by the runtime from inside the finalizer and you should not reference other objects.</param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Releases all resources used by this ExtObject.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "audited")]
		public void Dispose()
		{
			// A derived image that adds a finalizer must call GC.SuppressFinalize itself, since
			// this method does not.
			this.Dispose(true);
		}
	}
}
