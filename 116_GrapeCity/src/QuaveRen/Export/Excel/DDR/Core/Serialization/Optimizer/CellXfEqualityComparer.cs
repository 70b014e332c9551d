/*
 * Compares cell formats by what they contain rather than by identity. Borders, fills, fonts,
 * number formats and parent styles are compared through the positions that shared
 * UniqueIndexMapper instances assigned, so two formats that point at separate but equal fonts
 * still match. Alignment, orientation, wrap, indent, used attributes and reading order are
 * compared directly. The mappers must be filled before this comparer is used.
 */
using System;
using System.Collections.Generic;
using GrapeCity.SharpCells.Implementation;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.Serialization.Optimizer
{
	internal class CellXfEqualityComparer : EqualityComparer<CellXf>
	{
		private readonly UniqueIndexMapper<IBorders> _bordersMapper;
		private readonly UniqueIndexMapper<NumberFormat> _formatsMapper;
		private readonly UniqueIndexMapper<IInterior> _fillsMapper;
		private readonly UniqueIndexMapper<Font> _fontsMapper;
		private readonly UniqueIndexMapper<StyleXf> _styleXfsMapper;

		public CellXfEqualityComparer(
			UniqueIndexMapper<IBorders> bordersMapper,
			UniqueIndexMapper<NumberFormat> formatsMapper,
			UniqueIndexMapper<IInterior> fillsMapper,
			UniqueIndexMapper<Font> fontsMapper, 
			UniqueIndexMapper<StyleXf> styleXfsMapper)
		{
			_bordersMapper = bordersMapper;
			_formatsMapper = formatsMapper;
			_fillsMapper = fillsMapper;
			_fontsMapper = fontsMapper;
			_styleXfsMapper = styleXfsMapper;
		}

		public override bool Equals(CellXf x, CellXf y)
		{
			// Border and fill lookups use the format's own Index, while fonts, number formats and
			// parent styles use the referenced object's Index, so each mapper must hold keys of
			// that same kind. An index that was never added reads as -1, so two formats that both
			// lack an entry count as equal on that part.
			return
				_bordersMapper[x.Index] == _bordersMapper[y.Index] &&
				_fillsMapper[x.Index] == _fillsMapper[y.Index] &&
				_fontsMapper[x.Font.Index] == _fontsMapper[y.Font.Index] &&
				_formatsMapper[x.NumberFormat.Index] == _formatsMapper[y.NumberFormat.Index] &&
				_styleXfsMapper[x.Parent.Index] == _styleXfsMapper[y.Parent.Index] &&
				x.HAlign == y.HAlign &&
				x.VAlign == y.VAlign &&
				x.Orientation == y.Orientation &&
				x.WrapText == y.WrapText &&
				x.Indent == y.Indent &&
				x.UsedAttrib == y.UsedAttrib &&
				x.ReadingOrder == y.ReadingOrder;
		}

		public override int GetHashCode(CellXf obj)
		{
			unchecked
			{
				// This mixes the same twelve values as Equals, so formats that compare equal hash
				// alike. An unmapped index adds -1, and unchecked lets the products wrap.
				int hash = 17;
				hash = hash * 31 + _bordersMapper[obj.Index];
				hash = hash * 31 + _fillsMapper[obj.Index];
				hash = hash * 31 + _fontsMapper[obj.Font.Index];
				hash = hash * 31 + _formatsMapper[obj.NumberFormat.Index];
				hash = hash * 31 + _styleXfsMapper[obj.Parent.Index];
				hash = hash * 31 + obj.HAlign.GetHashCode();
				hash = hash * 31 + obj.VAlign.GetHashCode();
				hash = hash * 31 + obj.Orientation.GetHashCode();
				hash = hash * 31 + obj.WrapText.GetHashCode();
				hash = hash * 31 + obj.Indent.GetHashCode();
				hash = hash * 31 + obj.UsedAttrib.GetHashCode();
				hash = hash * 31 + obj.ReadingOrder.GetHashCode();
				return hash;
			}
		}
	}
}
