using System;
namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// Defines the font wrapper.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The FontEx provides features of the ReportingDrawingFontWrapper class and can 
	/// be used instead of its.
	/// </para>
	/// <para>
	/// It wraps the Font from System.Drawing or from the System.Drawing.Parallel assembly 
	/// depending on build. In the first case this class is implemented as ReportingDrawingFontWrapper 
	/// class wrapper. In the second case the ParallelFontWrapper class is used to wrap a  Font.
	/// </para>
	/// <para>
	/// The Report class has the Pages property that returns a Pages collection where the GetGraphics 
	/// method can be used to get the graphics. Actually it returns the GraphicsWrapper object 
	/// but implicitly supports ReportingDrawingGraphicsWrapper class to wrap the System.Drawing.Graphics. 
	/// Unfortunately Font from System.Drawing is not Emitted Supported and the FontEx uses 
	/// the ParallelFontWrapper class to provide the same features for both build and keeps 
	/// them unified.
	/// </para>
	/// </remarks>
	public abstract class FontEx : MarshalByRefObject, ICloneable, IDisposable
	{
		#region ICloneable Members

		/// <summary>
		/// Gets a clone of this font object.
		/// </summary>
		/// <returns>The clone font object.</returns>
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
			// Calls the virtual overload with true, where subclasses release wrapped resources.
			// There is no finalizer in this class.
			this.Dispose(true);
		}
		#endregion
	}
}
