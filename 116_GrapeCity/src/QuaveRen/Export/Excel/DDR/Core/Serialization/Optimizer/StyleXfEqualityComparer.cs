/*
 * Compares style formats by content. Borders, fills, fonts and number formats are compared through
 * the positions that shared UniqueIndexMapper instances assigned, and alignment, orientation,
 * wrap, indent and reading order are compared directly. Unlike the cell-format comparer, it checks
 * no parent style and no used attributes. Border and fill lookups use the style's own Index, while
 * font and number-format lookups use the Index of the referenced object.
 */
using System;
using System.Collections.Generic;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization.Optimizer
{
	internal class StyleXfEqualityComparer : EqualityComparer<StyleXf>
	{
		private readonly UniqueIndexMapper<IBorders> _bordersMapper;
		private readonly UniqueIndexMapper<NumberFormat> _formatsMapper;
		private readonly UniqueIndexMapper<IInterior> _fillsMapper;
		private readonly UniqueIndexMapper<Font> _fontsMapper;

		public StyleXfEqualityComparer(
			UniqueIndexMapper<IBorders> bordersMapper,
			UniqueIndexMapper<NumberFormat> formatsMapper,
			UniqueIndexMapper<IInterior> fillsMapper,
			UniqueIndexMapper<Font> fontsMapper)
		{
			_bordersMapper = bordersMapper;
			_formatsMapper = formatsMapper;
			_fillsMapper = fillsMapper;
			_fontsMapper = fontsMapper;
		}

		public override bool Equals(StyleXf x, StyleXf y)
		{
			return
				_bordersMapper[x.Index] == _bordersMapper[y.Index] &&
				_fillsMapper[x.Index] == _fillsMapper[y.Index] &&
				_fontsMapper[x.Font.Index] == _fontsMapper[y.Font.Index] &&
				_formatsMapper[x.NumberFormat.Index] == _formatsMapper[y.NumberFormat.Index] &&
				x.HAlign == y.HAlign &&
				x.VAlign == y.VAlign &&
				x.Orientation == y.Orientation &&
				x.WrapText == y.WrapText &&
				x.Indent == y.Indent &&
				x.ReadingOrder == y.ReadingOrder;
		}

		public override int GetHashCode(StyleXf obj)
		{
			unchecked
			{
				// This mixes the same ten values as Equals in 17/31 form. An unmapped index
				// contributes -1, and unchecked lets the products wrap.
				int hash = 17;
				hash = hash * 31 + _bordersMapper[obj.Index];
				hash = hash * 31 + _fillsMapper[obj.Index];
				hash = hash * 31 + _fontsMapper[obj.Font.Index];
				hash = hash * 31 + _formatsMapper[obj.NumberFormat.Index];
				hash = hash * 31 + obj.HAlign.GetHashCode();
				hash = hash * 31 + obj.VAlign.GetHashCode();
				hash = hash * 31 + obj.Orientation.GetHashCode();
				hash = hash * 31 + obj.WrapText.GetHashCode();
				hash = hash * 31 + obj.Indent.GetHashCode();
				hash = hash * 31 + obj.ReadingOrder.GetHashCode();
				return hash;
			}
		}
	}
}
