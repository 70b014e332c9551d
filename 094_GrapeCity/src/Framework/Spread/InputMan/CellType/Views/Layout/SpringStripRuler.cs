/*
 * Strip ruler that marks an element as sharing leftover strip width. MinWidth, which the
 * constructor requires to be non-negative, is the least width the element gets.
 */
using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
	internal class SpringStripRuler : StripRuler
	{
		public SpringStripRuler(int minWidth)
		{
			if (minWidth < 0)
			{
				throw new ArgumentOutOfRangeException();
			}
			this._minWidth = minWidth;
		}

		public int MinWidth
		{
			get
			{
				return this._minWidth;
			}
		}

		private int _minWidth;
	}
}
