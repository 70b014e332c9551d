/*
 * Grid track of fixed size, truncated to whole pixels when track sizes are computed.
 */
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal sealed class AbsoluteTableRuler : TableRuler
	{
		public float Size;

		public AbsoluteTableRuler(float size)
		{
			Size = size;
		}
	}
}
