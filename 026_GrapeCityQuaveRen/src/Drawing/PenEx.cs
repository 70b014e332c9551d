namespace GrapeCity.QuaveRen.Drawing
{
	using System;
	using System.Drawing;

	/// <summary>
	/// Represents pen to draw lines and curves
	/// </summary>
	public abstract class PenEx:ICloneable,IDisposable
	{
        /// <summary>
        ///  Makes an exact copy of the <see cref="PenEx"/> object.
        /// </summary>
        /// <returns>object of <see cref="PenEx"/></returns>
		public abstract object Clone();

        
		/// <summary>
        /// Gets or sets the color of the pen.
		/// </summary>
		/// <value>
		/// The color of the pen. 
		/// The default is black.
		/// </value>
		public abstract Color Color { get; set; }

        
		/// <summary>
        /// Gets or sets the width of the pen.
		/// </summary>
		/// <value>
		/// The width of the pen, in pixels.
		/// The default value is 1. 
		/// </value>
		public abstract float Width { get; set; }


		/// <summary>
		/// Gets or sets the style used for dashed lines.
		/// </summary>
		/// <value>
		/// The <see cref="PenStyleEx"/> used for dashed lines.
		/// The default value is <see cref="PenStyleEx.Solid" />
		/// </value>
		public abstract PenStyleEx DashStyle { get; set; }


		/// <summary>
		/// Gets or sets an array of custom dashes and spaces
		/// </summary>
		/// <value>
		/// An array of real numbers that specifies the distance between dashes and spaces.
		/// </value>
		public abstract float[] DashPattern { get; set; }


		/// <summary>
		/// Gets or sets the alignment for <see cref="PenEx" /> objects.
		/// </summary>
		/// <value> 
		/// The <see cref="PenAlignment" /> of this <see cref="PenEx" />.
		/// The default is <see cref="PenAlignment.Center" />.
		/// </value>
		public abstract PenAlignment Alignment { get; set; }


		/// <summary>
		/// Gets or sets the cap style used at the beginning of lines drawn with this <see cref="PenEx" /> .
		/// </summary>
		/// <value>
		/// The <see cref="LineCap" /> used at the beginning of lines drawn with this <see cref="PenEx" />.
		/// The default value is <see cref="LineCap.Flat" />
		/// </value>
		public abstract LineCap StartCap { get; set; }


		/// <summary>
		/// Gets or sets the cap style used at the end of lines drawn with this <see cref="PenEx" />.
		/// </summary>
		/// <value> 
		/// The <see cref="LineCap" /> that is used at the end of lines drawn with this <see cref="PenEx" />.
		/// The default value is <see cref="LineCap.Flat" />. 
		/// </value>
		public abstract LineCap EndCap { get; set; }


		/// <summary>
		/// Gets or sets the cap style at either end of the dashes in a dashed line.
		/// </summary>
		/// <value>
		/// The <see cref="DashCap" /> that is used at either end of the dashes that make up a dashed line drawn with this <see cref="PenEx" />. 
		/// The default value is <see cref="DashCap.Flat" />.
		/// </value>
		public abstract DashCap DashCap { get; set; }


		/// <summary>
		/// Gets or sets the join style for the ends of two consecutive lines drawn with this <see cref="PenEx" />.
		/// </summary>
		/// <value>
		/// The <see cref="LineJoin" /> that is used at the ends of two consecutive lines drawn with this <see cref="PenEx" />.
		/// The default value is <see cref="LineJoin.Miter" />.
		/// </value>
		public abstract LineJoin LineJoin { get; set; }

		/// <summary> Releases any resources associated with this object.</summary>
		public virtual void Dispose()
		{
		}
	}
}
