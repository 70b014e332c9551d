using System;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// Defines the pen wrapper.
	/// </summary>
	/// <remarks>
	/// <para>
	/// The PenEx provides features of the ReportingDrawingPenWrapper class and can 
	/// be used instead of its.
	/// </para>
	/// <para>
	/// It wraps the Pen from System.Drawing or from the DataDynamics.QuaveRen.Ext.Drawing.Parallel 
	/// assembly depending on build. In the first case this class is implemented as 
	/// ReportingDrawingPenWrapper class wrapper. In the second case the ParallelPenWrapper 
	/// class is used to wrap a Pen.
	/// </para>
	/// <para>
	/// The Report class has the Pages property that returns a Pages collection where the GetGraphics 
	/// method can be used to get the graphics. Actually it returns the GraphicsWrapper object 
	/// but implicitly supports ReportingDrawingGraphicsWrapper class to wrap the System.Drawing.Graphics. 
	/// Unfortunately Pen from System.Drawing is not Emitted Supported and the PenEx uses 
	/// the ParallelPenWrapper class to provide the same features for both build and keeps 
	/// them unified.
	/// </para>
	/// </remarks>
	public abstract class PenEx : MarshalByRefObject, ICloneable, IDisposable
	{
		#region Properties

		/// <summary>
		/// Specifies the brush for this pen.
		/// </summary>
		public abstract BrushEx Brush { get; set;}

		#endregion

		#region ICloneable Members

		/// <summary>
		/// Gets a clone of this pen object.
		/// </summary>
		/// <returns>The clone pen object.</returns>
		public abstract object Clone();

		#endregion

		#region Properties

		/// <summary>
		/// Specifies the color of this pen.
		/// </summary>
		public abstract ColorEx Color { get; set;}

		/// <summary>
		/// Specifies the width of this pen.
		/// </summary>
		public abstract float Width { get; set;}

		/// <summary>
		/// Specifies the style for dashed lines.
		/// </summary>
		public abstract PenStyleEx DashStyle { get; set;}

		/// <summary>
		/// Specifies the alignment for this pen.
		/// </summary>
		public abstract PenAlignment Alignment { get; set;}

		/// <summary>
		/// Specifies the cap style used at the beginning of lines drawn with this pen.
		/// </summary>
		public abstract LineCap StartCap { get; set;}

		/// <summary>
		/// Specifies the cap style used at the end of lines drawn with this pen.
		/// </summary>
		public abstract LineCap EndCap { get; set;}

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
			// Calls the virtual overload with true, where subclasses release the wrapped pen. This
			// base class holds no resources itself.
			this.Dispose(true);
		}
		#endregion
	}
}
