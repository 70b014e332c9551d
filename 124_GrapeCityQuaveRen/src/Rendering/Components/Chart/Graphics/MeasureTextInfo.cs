using System.CodeDom.Compiler;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// This is a simple class that just stores information about text when measuring.
	/// It is actually an exploed PointF[] list. It had to be exploed becuase PointF[] is a reference
	/// and it can not be changed in this way.
	/// </summary>
	internal struct MeasureTextInfoEx
	{
		/// <summary>
		/// This is the text bounds.
		/// </summary>
		private System.Drawing.PointF[] textBounds;
		/// <summary>
		/// This is the text bounds not rotated.
		/// </summary>
		private System.Drawing.RectangleF textRectangle;

		/// <summary>
		/// Returns the text bounds.
		/// </summary>
		public PointF[] TextBounds
		{
			// The array is returned by reference, so callers can change its points even though the
			// struct has no setter.
			get	{ return textBounds; }
}

		/// <summary>
		/// Returns the text bounds not rotated.
		/// </summary>
		public RectangleF TextRectangle
		{
			get	{ return textRectangle; }
		}

		/// <summary>
		/// Constructor. nothing special
		/// </summary>
		public MeasureTextInfoEx(PointF[] textBounds,RectangleF textRectangle)
		{
			this.textBounds = textBounds;
			this.textRectangle = textRectangle;
		}
	}

	internal sealed class MeasureTextInfo
	{
		System.Drawing.RectangleF bounds;
		/// <summary>
		/// Size before rotation; Bounds holds the axis-aligned box after rotation.
		/// </summary>
		System.Drawing.RectangleF norRotatedBounds;

		private MeasureTextInfo()
		{
		}

		internal MeasureTextInfo(System.Drawing.RectangleF bounds,System.Drawing.RectangleF norRotatedBounds)
		{
			this.bounds = bounds;
			this.norRotatedBounds = norRotatedBounds;
		}

		public System.Drawing.RectangleF Bounds
		{
			get	{ return this.bounds; }
		}

		public System.Drawing.RectangleF NorRotatedBounds
		{
			get	{ return this.norRotatedBounds; }
		}
	}
}
