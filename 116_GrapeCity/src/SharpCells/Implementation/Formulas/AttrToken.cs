/*
 * Abstract base for attribute tokens, which fixes the token id to Attr and stores which attribute
 * the token is.
 */
namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal abstract class AttrToken : Token
	{
		/// <summary>
		/// Every member except Empty is a single bit.
		/// </summary>
		public enum AttrType : byte
		{
			Empty = 0x00,
			Semi = 0x01,
			If = 0x02,
			Choose = 0x04,
			Goto = 0x08,
			Sum = 0x10,
			Baxcel = 0x20,
			Space = 0x40
		}

		private AttrType attr;

		public AttrToken( AttrType attr ) : base( FormulaTokenId.Attr )
		{
			this.attr = attr;
		}

		public AttrType Attr
		{
			get
			{
				return attr;
			}
		}
	}
}
