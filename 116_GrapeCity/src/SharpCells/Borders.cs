using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// The cell borders of a range or style: all sides together, or one side by its index.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Borders
	{
		private readonly Implementation.IBorders impl;

		internal Borders(Implementation.IBorders impl)
		{
			this.impl = impl;
		}

		public Border this[BordersIndex index]
		{
			get { return new Border(impl, index); }
		}

		public BorderLineStyle LineStyle
		{
			get { return impl.LineStyle; }
			set { impl.LineStyle = value; }
		}

		public BorderWeight Weight
		{
			get { return impl.Weight; }
			set { impl.Weight = value; }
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
	}
}
