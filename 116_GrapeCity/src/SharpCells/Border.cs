using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.SharpCells
{
	/// <summary>
	/// A border: of a chart part, or one side of the cell borders of a range or style.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Border : QuaveRen.Export.Excel.DDR.Core.Interfaces.ICellBorder
	{
		private readonly Implementation.IBorders impl;
		private readonly BordersIndex? index;

		/// <summary>The border as a whole, as a chart part has one.</summary>
		internal Border(Implementation.IBorders impl)
		{
			this.impl = impl;
		}

		/// <summary>One side of cell borders.</summary>
		internal Border(Implementation.IBorders impl, BordersIndex index)
		{
			this.impl = impl;
			this.index = index;
		}

		public BorderLineStyle LineStyle
		{
			get { return index.HasValue ? impl.GetLineStyle(index.Value) : impl.LineStyle; }
			set
			{
				if (index.HasValue)
					impl.SetLineStyle(index.Value, value);
				else
					impl.LineStyle = value;
			}
		}

		public BorderWeight Weight
		{
			get { return index.HasValue ? impl.GetWeight(index.Value) : impl.Weight; }
			set
			{
				if (index.HasValue)
					impl.SetWeight(index.Value, value);
				else
					impl.Weight = value;
			}
		}

		public Color Color
		{
			get { return index.HasValue ? impl.GetColor(index.Value) : impl.Color; }
			set
			{
				if (index.HasValue)
					impl.SetColor(index.Value, value);
				else
					impl.Color = value;
			}
		}

		public int ColorIndex
		{
			get { return index.HasValue ? impl.GetColorIndex(index.Value) : impl.ColorIndex; }
			set
			{
				if (index.HasValue)
					impl.SetColorIndex(index.Value, value);
				else
					impl.ColorIndex = value;
			}
		}
	}
}
