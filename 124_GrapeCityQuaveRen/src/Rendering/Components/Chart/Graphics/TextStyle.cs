using System;
using System.CodeDom.Compiler;
using System.Drawing;

using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics
{
	/// <summary>
	/// Formatting and layout settings for chart text.
	/// </summary>
	internal sealed class TextStyle : ICloneable
	{
		TextAnchor anchor = TextAnchor.TopLeft;

		private string direction;
		private string writingMode;
		private SizeF externalBounds;
		private GrapeCity.QuaveRen.Drawing.FontInfo font;
		private Color color = System.Drawing.Color.Black;
		private float angle;

		// Using ex-StringAlignment.
		private StringAlignmentEx alignment = StringAlignmentEx.Center;
		private StringLineAlignmentEx lineAlignment = StringLineAlignmentEx.Center;

		/// <summary>
		/// Truncates toward zero, for example 12.9 becomes 12.
		/// </summary>
		public int MaxHeight {get {return (int)this.externalBounds.Height;}}
		public int MaxWidth {get {return (int)this.externalBounds.Width;}}
		/// <summary>
		/// When set, the measuring device stacks the characters one per line.
		/// </summary>
		public bool IsVertical{get;set;}

		/// <summary>
		/// Null means unset, which is distinct from false.
		/// </summary>
		public bool? VerticalLabelAxis { get; set; } = null;
		public string Direction { get => direction; set => direction = value; }
		public string WritingMode { get => writingMode; set => writingMode = value; }
		/// <summary>
		/// A zero width or height makes the measuring device use the output region for that side.
		/// </summary>
		public SizeF ExternalBounds { get => externalBounds; set => externalBounds = value; }
		/// <summary>
		/// Returns font.
		/// </summary>
		public FontInfo Font
		{
			get	{ return font; }
			set	{ font = value; }
		}

		public GrapeCity.QuaveRen.Drawing.FontInfo SysFont { get => font; }

		/// <summary>
		/// Gets or sets text anchor.
		/// </summary>
		public TextAnchor Anchor
		{
			get	{ return this.anchor; }

			set	{ this.anchor = value; }
		}

		/// <summary>
		/// Gets or sets the text color.
		/// </summary>
		public Color Color
		{
			get	{ return this.color; }

			set	{ this.color = value; }
		}

		/// <summary>
		/// Gets or sets the text angle.
		/// </summary>
		public float Angle
		{
			// Degrees; the measuring device treats values within float.Epsilon of zero as
			// unrotated.
			get	{ return this.angle; }

			set	{ this.angle = value; }
		}

		/// <summary>
		/// Gets or sets alignment of string in bounding rectangle.
		/// </summary>
		public StringAlignmentEx Alignment
		{
			get	{ return this.alignment; }

			set	{ this.alignment = value; }
		}

		public StringLineAlignmentEx LineAlignment
		{
			set	{ this.lineAlignment = value; }

		    get
		    {
                return this.lineAlignment;
		    }
		}

		/// <summary>
		/// returns a shallow copy of this object.
		/// </summary>
		/// <returns>The cloned TextStyle object.</returns>
		public object Clone()
		{
			// Shallow copy: the copy shares the same FontInfo reference.
			return this.MemberwiseClone();
		}
	}
}
