using System;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// Defines base class for brushes.
	/// </summary>
	public abstract class BrushEx : MarshalByRefObject, ICloneable, IDisposable
	{
		#region ICloneable Members

		/// <summary>
		/// Gets a clone of this brush object.
		/// </summary>
		/// <returns>The clone brush object.</returns>
		public abstract object Clone();

		#endregion

		#region Implementation of IDisposable
		/// <summary>
		/// Performs object-defined tasks associated with freeing, releasing, or resetting
		/// unmanaged resources.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Performs object-defined tasks associated with freeing, releasing, or resetting
		/// unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			// Public Dispose always calls the virtual overload with true. The base overload does
			// nothing, so subclasses release their resources there.
			this.Dispose(true);
		}
		#endregion
	}
}
