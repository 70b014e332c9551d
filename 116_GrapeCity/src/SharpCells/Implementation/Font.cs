/*
 * Wraps one FontTable entry as IFont. Each setter passes the current data and the new value to a
 * FontTable method and keeps the data that method returns. The constructor registers the data
 * through AddReserve or Add, depending on isReserve. Clone gives CellXf's font wrapper a Font to
 * change before handing it to XfTable.SetFont. Equality and hashing go by the underlying data, not
 * by object identity.
 */
using System;
using System.Drawing;

namespace GrapeCity.SharpCells.Implementation
{
	internal sealed class Font : IFont, ICloneable
	{	
		private FontTable fontTable;
		internal FontTable.FontData impl;

		public Font( FontTable fontTable, FontTable.FontData impl ) : this( fontTable, impl, false )
		{
		}

		/// <summary>
		/// impl is replaced by the table's return value, so the entry kept can be a different one
		/// from the data passed in.
		/// </summary>
		public Font( FontTable fontTable, FontTable.FontData impl, bool isReserve )
		{
			this.fontTable = fontTable;
			this.impl = impl;
			if ( isReserve )
				this.impl = fontTable.AddReserve( this.impl );
			else
				this.impl = fontTable.Add( this.impl );
		}

		#region ICloneable 成员

		/// <summary>
		/// MemberwiseClone copies fields shallowly. The clone starts with this Font's table and
		/// impl, and impl's Count is raised by one before the clone is returned.
		/// </summary>
		public object Clone()
		{
			Font result = (Font)this.MemberwiseClone();
			result.impl.Count++;
			return result;
		}

		#endregion

		#region IFont 成员

		public Background Background
		{
			get
			{
				return impl.Background;
			}
			set
			{
				impl = fontTable.SetBackground( impl, value );
			}
		}

		public BooleanWrapper Bold
		{
			get
			{
				// Stored flags are plain bools, cast to BooleanWrapper for callers. The setters
				// cast back before calling the table.
				return (BooleanWrapper)impl.Bold;
			}
			set
			{
				impl = fontTable.SetBold( impl, (bool)value ); 
			}
		}

		public Color Color
		{
			get
			{
				return fontTable.Workbook.Colors[ impl.ColorIndex ];
			}
			set
			{
				// Maps the colour to a palette index and then delegates to ColorIndex, so both
				// properties take the same table path.
				ColorIndex = fontTable.Workbook.Colors.GetColorIndex( value );
			}
		}

		public int ColorIndex
		{
			get
			{
				return impl.ColorIndex;
			}
			set
			{
				impl = fontTable.SetColorIndex( impl, value );
			}
		}

		public string FontStyle
		{
			get
			{
				return impl.FontStyle;
			}
			set
			{
				impl = fontTable.SetFontStyle( impl, value );
			}
		}

		public BooleanWrapper Italic
		{
			get
			{
				return (BooleanWrapper)impl.Italic;
			}
			set
			{
				impl = fontTable.SetItalic( impl, (bool)value ); 
			}
		}

		public BooleanWrapper OutlineFont
		{
			get
			{
				return (BooleanWrapper)impl.OutlineFont;
			}
			set
			{
				impl = fontTable.SetOutlineFont( impl, (bool)value ); 
			}
		}

		public BooleanWrapper Shadow
		{
			get
			{
				return (BooleanWrapper)impl.Shadow;
			}
			set
			{
				impl = fontTable.SetShadow( impl, (bool)value );
			}
		}

		public double Size
		{
			get
			{
				return impl.Size;
			}
			set
			{
				impl = fontTable.SetSize( impl, value );
			}
		}

		public BooleanWrapper Strikethrough
		{
			get
			{
				return (BooleanWrapper)impl.Strikethrough;
			}
			set
			{
				impl = fontTable.SetStrikethrough( impl, (bool)value ); 
			}
		}

		public BooleanWrapper Subscript
		{
			get
			{
				return (BooleanWrapper)impl.Subscript;
			}
			set
			{
				impl = fontTable.SetSubscript( impl, (bool)value ); 
			}
		}

		public BooleanWrapper Superscript
		{
			get
			{
				return (BooleanWrapper)impl.Superscript;
			}
			set
			{
				impl = fontTable.SetSuperscript( impl, (bool)value );
			}
		}

		public UnderlineStyle Underline
		{
			get
			{
				return impl.Underline;
			}
			set
			{
				impl = fontTable.SetUnderline( impl, value ); 
			}
		}

		/// <summary>
		/// The index is shifted down by four and clamped at zero before Replace. Example: 6 becomes
		/// 2, while 2 would become -2 and is clamped to 0.
		/// </summary>
		public void Rebind( int index )
		{
			index-=4;
			if ( index < 0 )
				index = 0;
			impl = fontTable.Replace( impl, index );
		}

		public int Index
		{
			get
			{
				return impl.Index;
			}
		}

		#endregion

		/// <summary>
		/// Two Fonts are equal when their impl values compare equal. A null or non-Font argument
		/// gives false.
		/// </summary>
		public override bool Equals(object value)
		{
			Font temp = value as Font;
			if ( (object)temp == null )
			{
				return false;
			}
			return impl.Equals( temp.impl );
		}

		public override int GetHashCode()
		{
			return impl.GetHashCode();
		}

		/// <summary>
		/// Casting to object keeps the null checks from calling this operator again. Two nulls
		/// compare equal, and a null on one side only gives false.
		/// </summary>
		public static bool operator ==( Font a, Font b )
		{
			if ( (object)a == null )
				return (object)b == null;
			return a.Equals( b );
		}

		public static bool operator !=( Font a, Font b )
		{
			return !( a == b );
		}

	}
}
