using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// The font of a range, a style or a chart part.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Font
	{
		private readonly Implementation.IFont impl;

		internal Font(Implementation.IFont impl)
		{
			this.impl = impl;
		}

		public string Name
		{
			get { return impl.FontStyle; }
			set { impl.FontStyle = value; }
		}

		public double Size
		{
			get { return impl.Size; }
			set { impl.Size = value; }
		}

		public BooleanWrapper Bold
		{
			get { return impl.Bold; }
			set { impl.Bold = value; }
		}

		public BooleanWrapper Italic
		{
			get { return impl.Italic; }
			set { impl.Italic = value; }
		}

		public BooleanWrapper Strikethrough
		{
			get { return impl.Strikethrough; }
			set { impl.Strikethrough = value; }
		}

		public BooleanWrapper Subscript
		{
			get { return impl.Subscript; }
			set { impl.Subscript = value; }
		}

		public BooleanWrapper Superscript
		{
			get { return impl.Superscript; }
			set { impl.Superscript = value; }
		}

		public BooleanWrapper OutlineFont
		{
			get { return impl.OutlineFont; }
			set { impl.OutlineFont = value; }
		}

		public BooleanWrapper Shadow
		{
			get { return impl.Shadow; }
			set { impl.Shadow = value; }
		}

		public UnderlineStyle Underline
		{
			get { return impl.Underline; }
			set { impl.Underline = value; }
		}

		public Color Color
		{
			get { return impl.Color; }
			set { impl.Color = value; }
		}

		public int ColorIndex
		{
			get { return impl.ColorIndex; }
			set { impl.ColorIndex = value; }
		}

		public Background Background
		{
			get { return impl.Background; }
			set { impl.Background = value; }
		}

		/// <summary>The font's index in the workbook's font table.</summary>
		public int Index
		{
			get { return impl.Index; }
		}
	}
}
