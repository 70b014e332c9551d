/*
 * Base for tokens whose id carries a class in bits 5–6. It stores the id with those bits forced to
 * 0x20, keeps the class in a separate field, and rebuilds the full id on read.
 */
using System;
using System.Text;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation.Formulas
{
	internal abstract class ClassifiedToken : Token
	{
		public TokenClass TokenClass;

		/// <summary>
		/// For example, id byte 0x45 is stored as 0x25 with class Value, and Id then returns 0x25 +
		/// 0x20 = 0x45; for 0x65 the class is Array and Id returns 0x25 | 0x40.
		/// </summary>
		protected ClassifiedToken( FormulaTokenId id )
			: base( (FormulaTokenId)( ( ( (byte)id & 0x1F ) | 0x20 ) ) )
		{
			this.TokenClass = GetTokenClass( id );
		}

		public override FormulaTokenId Id
		{
			get
			{
				switch ( TokenClass )
				{
					case TokenClass.Array:
						return (FormulaTokenId)( (byte)base.Id | (byte)0x40 );
					case TokenClass.Reference:
						return base.Id;
					case TokenClass.Value:
						return (FormulaTokenId)( (byte)base.Id + 0x20 );
					default:
						throw new ApplicationException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "InternalError" ), 0x8D, "Unknown Token Class " + TokenClass.ToString() ) );
				}
			}
		}

		public static TokenClass GetTokenClass( FormulaTokenId id )
		{
			// An id whose 0x60 bits are both clear matches no class and throws
			// ApplicationException.
			switch ( ( (byte)id & 0x60 ) )
			{
				case 0x20:
					return TokenClass.Reference;
				case 0x40:
					return TokenClass.Value;
				case 0x60:
					return TokenClass.Array;
				default:
					throw new ApplicationException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "InternalError" ), 0x8D, "Unknown Token Class " + id.ToString() ) );
			}
		}
	}
}
