using System;
using GrapeCity.QuaveRen.Extensibility.Drawing;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Drawing
{
	/// <summary>
	/// A pen used for drawing lines and curves on a drawing surface.
	/// </summary>
	public abstract class PenEx : MarshalByRefObject, ICloneable, IDisposable
	{
		/// <summary>
		/// Gets or sets the type of fill for this instance of <see cref="PenEx">PenEx</see>.
		/// </summary>
		/// <returns>A <see cref="BrushEx">BrushEx</see> that determines the characteristics of the fill.</returns>
		public abstract BrushEx Brush { get; set; }

		/// <summary>
		/// Creates an exact copy of this <see cref="PenEx">PenEx</see>.
		/// </summary>
		/// <returns>An <see cref="Object">Object</see> that implements the <see cref="ICloneable">ICloneable</see> interface.</returns>
		public abstract object Clone();

		/// <summary>
		/// Gets or sets the color of this <see cref="PenEx">PenEx</see>.
		/// </summary>
		/// <returns>A <see cref="ColorEx">ColorEx</see> object that represents the color of this <see cref="PenEx">PenEx</see>.</returns>
		public abstract ColorEx Color { get; set; }

		/// <summary>
		/// Gets or sets the width of this <see cref="PenEx">PenEx</see>, in units.
		/// </summary>
		/// <returns>The width of this <see cref="PenEx">PenEx</see>, i.e., Pen, in units.</returns>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "Float", Justification="By spec.")]
		public abstract float Width { get; set; }

		/// <summary>
		/// Gets or sets the style used for dashed lines drawn with this <see cref="PenEx">PenEx</see>.
		/// </summary>
		/// <returns>A <see cref="PenStyleEx">PenStyleEx</see> that indicates the style for dashed lines drawn with this <see cref="PenEx">PenEx</see>.</returns>
		public abstract PenStyleEx DashStyle { get; set; }

		/// <summary>
		/// Gets or sets the alignment for this Pen.
		/// </summary>
		/// <returns>The PenAlignmentEx that specifies the alignment for this Pen.</returns>
		public abstract PenAlignment Alignment { get; set; }

		/// <summary>
		/// Gets or sets the cap style to use at the beginning of lines drawn with this Pen.
		/// </summary>
		/// <returns>The LineCapEx that represents the cap style to use at the beginning of lines drawn with this Pen.</returns>
		public abstract LineCap StartCap { get; set; }

		/// <summary>
		/// Gets or sets the cap style to use at the end of lines drawn with this Pen.
		/// </summary>
		/// <returns>The LineCapEx that represents the cap style to use at the end of lines drawn with this Pen.</returns>
		public abstract LineCap EndCap { get; set; }

		/// <summary>
		/// Gets or sets the cap style to use at the beginning and end of dashes that make up dashed lines drawn with this Pen.
		/// </summary>
		/// <returns>The DashCapEx that represents the cap style to use at the beginning and end of dashes drawn with this Pen.</returns>
		public abstract DashCap DashCap { get; set; }

		/// <summary>
		/// Gets or sets the join style for the ends of two consecutive lines drawn with this Pen.
		/// </summary>
		/// <returns>The LineJoinEx that represents the join style for the ends of two consecutive lines drawn with this Pen.</returns>
		public abstract LineJoin LineJoin { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="PenEx">PenEx</see> class.
		/// </summary>
		protected PenEx()
		{
		}

		/// <summary>
		/// When overridden in a class that implements IDisposable, releases all resources used by this ExtPen.
		/// </summary>
		/// <param name="disposing">True if the method was called from the <see cref="Dispose()">Dispose</see> method directly or indirectly. False if the method was called by the runtime from inside the finalizer and you should not reference other objects.</param>
		protected virtual void Dispose(bool disposing)
		{
		}

		/// <summary>
		/// Releases all resources used by this ExtPen.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA1816:CallGCSuppressFinalizeCorrectly", Justification = "audited")]
		public void Dispose()
		{
			// The Brush is not disposed by this base class; whether a pen owns its brush is left
			// to the derived type.
			this.Dispose(true);
		}
	}
}
