using System;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// Defines the image wrapper.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The ImageEx provides features of the ReportingDrawingImageWrapper  class and can 
	/// be used instead of its.
	/// </para>
	/// <para>
	/// It wraps the Image from System.Drawing or from the System.Drawing.Parallel assembly 
	/// depending on build. In the first case this class is implemented as ReportingDrawingImageWrapper  
	/// class wrapper. In the second case the ParallelImageWrapper class is used to wrap a Image.
	/// </para>
	/// <para>
	/// The Report class has the Pages property that returns a Pages collection where the GetGraphics 
	/// method can be used to get the graphics. Actually it returns the GraphicsWrapper  object 
	/// but implicitly supports ReportingDrawingGraphicsWrapper class to wrap the System.Drawing.Graphics. 
	/// Unfortunately Image from System.Drawing is not Emitted Supported and the ImageEx uses 
	/// the ParallelImageWrapper class to provide the same features for both build and will 
	/// be unified.
	/// </para>
	/// </remarks>
	public abstract class ImageEx : MarshalByRefObject, ICloneable, IDisposable
	{

		#region ICloneable Members

		/// <summary>
		/// Gets a clone of this image object.
		/// </summary>
		/// <returns>The clone image object.</returns>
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
			// Calls the virtual overload with true, where subclasses release the wrapped image.
			// There is no finalizer in this class.
			this.Dispose(true);
		}
		#endregion
	}
}
