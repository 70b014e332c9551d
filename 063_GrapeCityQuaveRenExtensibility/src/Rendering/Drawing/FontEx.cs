using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// Defines a particular format for text, including font face, size, and style attributes.
	/// </summary>
	public abstract class FontEx : MarshalByRefObject, ICloneable, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="FontEx">FontEx</see> class.
		/// </summary>
		protected FontEx()
		{
		}

		/// <summary>
		/// Creates an exact copy of this <see cref="FontEx">FontEx</see> object.
		/// </summary>
		/// <returns>An <see cref="Object">Object</see> object impementing the <see cref="ICloneable">ICloneable</see> interface.</returns>
		public abstract object Clone();

		/// <summary>
		/// When overridden in a class that implements IDisposable, releases all resources used by this ExtFont.
		/// </summary>
		/// <param name="disposing">True if the method was called from the <see cref="Dispose()">Dispose</see> method directly or indirectly. False if the method was called by the runtime from inside the finalizer and you should not reference other objects.</param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Releases all resources used by this ExtFont.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "audited")]
		public void Dispose()
		{
			// Only Dispose(true) runs here; derived fonts release their resources by overriding
			// Dispose(bool).
			this.Dispose(true);
		}
	}
	
}
