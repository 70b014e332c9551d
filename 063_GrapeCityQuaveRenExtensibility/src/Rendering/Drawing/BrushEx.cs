using System;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// Defines objects used to fill the interiors of graphical shapes such as rectangles, ellipses, pies, polygons, and paths.
	/// </summary>
	public abstract class BrushEx : MarshalByRefObject, ICloneable, IDisposable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="BrushEx">BrushEx</see> class.
		/// </summary>
		protected BrushEx()
		{
		}

		/// <summary>
		/// Creates an exact copy of this <see cref="BrushEx">BrushEx</see>.
		/// </summary>
		/// <returns>An <see cref="Object">Object</see> implements the <see cref="ICloneable">ICloneable</see> interface.</returns>
		public abstract object Clone();

		/// <summary>
		/// When overridden in a class that implements IDisposable, releases all resources used by this extended brush.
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
			// GC.SuppressFinalize is not called; the base type declares no finalizer, so derived
			// types that add one must suppress it themselves.
			this.Dispose(true);
		}
	}
}
