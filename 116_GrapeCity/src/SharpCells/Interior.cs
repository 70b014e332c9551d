using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// The fill of a range, a style or a chart part: its colour and pattern.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Interior
	{
		private readonly Implementation.IInterior impl;

		internal Interior(Implementation.IInterior impl)
		{
			this.impl = impl;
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

		public Pattern Pattern
		{
			get { return impl.Pattern; }
			set { impl.Pattern = value; }
		}

		public Color PatternColor
		{
			get { return impl.PatternColor; }
			set { impl.PatternColor = value; }
		}

		public int PatternColorIndex
		{
			get { return impl.PatternColorIndex; }
			set { impl.PatternColorIndex = value; }
		}

		public BooleanWrapper InvertIfNegative
		{
			get { return impl.InvertIfNegative; }
			set { impl.InvertIfNegative = value; }
		}
	}
}
