/*
 * Strip ruler that gives an element a fixed width, which StripLayoutEngine uses as it is; the
 * constructor rejects negative widths with ArgumentOutOfRangeException.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal class AbsoluteStripRuler : StripRuler
	{
		public AbsoluteStripRuler(int width)
		{
			if (width < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			this._width = width;
		}

		public int Width
		{
			get
			{
				return this._width;
			}
		}

		private int _width;
	}
}
