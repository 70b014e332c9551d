/*
 * Exposes one cell format entry from an XfTable through the IXf interface. The CellXf holds only a
 * reference to shared format data. Each setter passes that data and the new value to a table
 * method and keeps whatever the table returns in impl. Getters for number format, text layout and
 * protection read from the parent StyleXf when this entry does not use that group itself and the
 * parent includes it. Font, interior and borders are reached through lazily created wrappers that
 * act on the owning CellXf's current impl.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace GrapeCity.SharpCells.Implementation
{
	internal sealed class CellXf : IXf
	{
		/// <summary>
		/// Current format data. Every table setter replaces it with its return value, so a copy
		/// taken before a set may no longer be the data this CellXf uses.
		/// </summary>
		internal XfTable.CellXfData impl;
		private XfTable table;

		/// <summary>
		/// AddReference is called on the table for the given data whenever a CellXf is built,
		/// including through the copy constructor.
		/// </summary>
		public CellXf( XfTable table, XfTable.CellXfData impl )
		{
			this.impl = impl;
			this.table = table;
			this.table.AddReference( this.impl );
		}

		/// <summary>
		/// Shares the other CellXf's table and data, and the chained constructor calls AddReference
		/// again for that same data. Later setters on either object replace only that object's
		/// impl.
		/// </summary>
		public CellXf( CellXf xf ) : this( xf.table, xf.impl )
		{
		}
		public XfUsedAttrib UsedAttrib
		{
			get
			{
				return impl.UsedAttrib;
			}
		}

		private FontImpl fontImpl;

		/// <summary>
		/// Created once and cached. The wrapper keeps a link back to this CellXf, so it always
		/// reads and writes the current impl rather than a snapshot taken at creation.
		/// </summary>
		public IFont Font
		{
			get
			{
				if ( fontImpl == null )
				{
					fontImpl = new FontImpl( this );
				}
				return fontImpl;
			}
		}

		/// <summary>
		/// Each setter clones the current Font, changes one property on the clone and hands the
		/// clone to SetFont. The table's result becomes the owning CellXf's new impl, so the Font
		/// object reached through the old impl is not edited directly.
		/// </summary>
		private class FontImpl : IFont
		{
			private CellXf xf;
			public FontImpl( CellXf xf )
			{
				this.xf = xf;
			}

			#region IFont 成员

			public Background Background
			{
				get
				{
					return xf.impl.Font.Background;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Background = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			/// <summary>
			/// Follows the same clone-and-SetFont path as the property setters. Font.Rebind shifts
			/// and clamps the index before replacing the clone's font data.
			/// </summary>
			public void Rebind( int index )
			{
				Font font = (Font)xf.impl.Font.Clone( );
				font.Rebind( index );
				xf.impl = xf.table.SetFont( xf.impl, font );
			}

			public BooleanWrapper Bold
			{
				get
				{
					return xf.impl.Font.Bold;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Bold = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public Color Color
			{
				get
				{
					return xf.impl.Font.Color;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Color = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public int ColorIndex
			{
				get
				{
					return xf.impl.Font.ColorIndex;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.ColorIndex = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public string FontStyle
			{
				get
				{
					return xf.impl.Font.FontStyle;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.FontStyle = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public BooleanWrapper Italic
			{
				get
				{
					return xf.impl.Font.Italic;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Italic = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public BooleanWrapper OutlineFont
			{
				get
				{
					return xf.impl.Font.OutlineFont;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.OutlineFont = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public BooleanWrapper Shadow
			{
				get
				{
					return xf.impl.Font.Shadow;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Shadow = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public double Size
			{
				get
				{
					return xf.impl.Font.Size;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Size = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public BooleanWrapper Strikethrough
			{
				get
				{
					return xf.impl.Font.Strikethrough;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Strikethrough = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public BooleanWrapper Subscript
			{
				get
				{
					return xf.impl.Font.Subscript;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Subscript = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public BooleanWrapper Superscript
			{
				get
				{
					return xf.impl.Font.Superscript;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Superscript = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			public UnderlineStyle Underline
			{
				get
				{
					return xf.impl.Font.Underline;
				}
				set
				{
					Font font = (Font)xf.impl.Font.Clone( );
					font.Underline = value;
					xf.impl = xf.table.SetFont( xf.impl, font );
				}
			}

			/// <summary>
			/// Read-only: reports the index of the font that the owning CellXf's impl currently
			/// references.
			/// </summary>
			public int Index
			{
				get
				{
					return xf.impl.Font.Index;
				}
			}

			#endregion

		}


		private InteriorImpl interiorImpl;

		/// <summary>
		/// Created once and cached, like the font wrapper.
		/// </summary>
		public IInterior Interior
		{
			get
			{
				if ( interiorImpl == null )
				{
					interiorImpl = new InteriorImpl( this );
				}
				return interiorImpl;
			}
		}

		/// <summary>
		/// Fill settings. Color and PatternColor convert between Color values and workbook palette
		/// indexes, while the two index properties read and write the stored indexes directly.
		/// </summary>
		private class InteriorImpl : IInterior
		{
			private CellXf xf;

			public InteriorImpl( CellXf xf )
			{
				this.xf = xf;
			}

			#region IInterior 成员

			public Color Color
			{
				get
				{
					// The stored background index is looked up in the workbook palette.
					return xf.table.Workbook.Colors[ xf.impl.PatternBgColorIndex ];
				}
				set
				{
					// GetColorIndex maps the colour to a palette index, so the table stores an
					// index rather than the Color itself.
					xf.impl = xf.table.SetPatternBgColorIndex( xf.impl, xf.table.Workbook.Colors.GetColorIndex( value ) );
				}
			}

			public int ColorIndex
			{
				get
				{
					return xf.impl.PatternBgColorIndex;
				}
				set
				{
					xf.impl = xf.table.SetPatternBgColorIndex( xf.impl, value );
				}
			}

			public BooleanWrapper InvertIfNegative
			{
				get
				{
					throw new NotSupportedException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "InvalidGet" ), "InvertIfNegative is supported" ) );
				}
				set
				{
					throw new NotImplementedException( string.Format( CultureInfo.InvariantCulture, Resources.GetString( "InvalidSet" ), "InvertIfNegative", GetType( ).FullName ) );
				}
			}

			public Pattern Pattern
			{
				get
				{
					return xf.impl.Pattern;
				}
				set
				{
					xf.impl = xf.table.SetPattern( xf.impl, value );
				}
			}

			public Color PatternColor
			{
				get
				{
					// The foreground index goes through the same palette lookup as the background
					// colour.
					return xf.table.Workbook.Colors[ xf.impl.PatternFgColorIndex ];
				}
				set
				{
					xf.impl = xf.table.SetPatternFgColorIndex( xf.impl, xf.table.Workbook.Colors.GetColorIndex( value ) );
				}
			}

			public int PatternColorIndex
			{
				get
				{
					return xf.impl.PatternFgColorIndex;
				}
				set
				{
					xf.impl = xf.table.SetPatternFgColorIndex( xf.impl, value );
				}
			}

			#endregion

		}


		public bool IsStyle
		{
			get
			{
				return impl.IsStyle;
			}
		}

		/// <summary>
		/// Falls back to the parent style only when this entry has not set its own number format
		/// and the parent includes number formats. Otherwise impl's value is returned.
		/// </summary>
		public NumberFormat NumberFormat
		{
			get
			{
				if ( !impl.UsedNumberFormat && Parent.IncludeNumberFormat )
				{
					return Parent.NumberFormat;
				}
				return impl.NumberFormat;
			}
			set
			{
				impl = table.SetNumberFormat( impl, value );
			}
		}

		/// <summary>
		/// Every text-format getter from here on follows one rule: if UsedTextFormat is false and
		/// the parent has IncludeTextFormat, the parent's value is returned. Example: a cell with
		/// no alignment of its own under a style that includes text format reports the style's
		/// alignment.
		/// </summary>
		public ReadingOrder ReadingOrder
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.ReadingOrder;
				}
				return impl.ReadingOrder;
			}
			set
			{
				impl = table.SetReadingOrder( impl,  value );
			}
		}


		/// <summary>
		/// Returns impl's protection directly, without the parent fallback that Locked and Hidden
		/// apply.
		/// </summary>
		public XfTypeProtection Protection
		{
			get
			{
				return impl.Protection;
			}
		}

		/// <summary>
		/// Replacement goes through the table like every setter, and the returned data becomes
		/// impl.
		/// </summary>
		public void SetProtection( XfTypeProtection newProtection )
		{
			impl = table.SetProtection( impl, newProtection );
		}

		/// <summary>
		/// Locked and Hidden fall back to the parent when UsedProtection is false and the parent
		/// has IncludeProtection.
		/// </summary>
		public bool Locked
		{
			get
			{
				if ( !impl.UsedProtection && Parent.IncludeProtection )
				{
					return Parent.Locked;
				}
				return impl.Locked;
			}
			set
			{
				impl = table.SetLocked( impl, value );
			}
		}

		public bool Hidden
		{
			get
			{
				if ( !impl.UsedProtection && Parent.IncludeProtection )
				{
					return Parent.Hidden;
				}
				return impl.Hidden;
			}
			set
			{
				impl = table.SetHidden( impl, value );
			}
		}


		public HAlign HAlign
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.HAlign;
				}
				return impl.HAlign;
			}
			set
			{
				impl = table.SetHAlign( impl, value );
			}
		}

		public bool WrapText
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.WrapText;
				}
				return impl.WrapText;
			}
			set
			{
				impl = table.SetWrapText( impl, value );
			}
		}

		public VAlign VAlign
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.VAlign;
				}
				return impl.VAlign;
			}
			set
			{
				impl = table.SetVAlign( impl, value );
			}
		}

		public int Orientation
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.Orientation;
				}
				return impl.Orientation;
			}
			set
			{
				impl = table.SetOrientation( impl, value );
			}
		}

		public bool JustLast
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.JustLast;
				}
				return impl.JustLast;
			}
			set
			{
				impl = table.SetJustLast( impl, value );
			}
		}

		public int Indent
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.Indent;
				}
				return impl.Indent;
			}
			set
			{
				impl = table.SetIndent( impl, value );
			}
		}

		public bool ShrinkToFit
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.ShrinkToFit;
				}
				return impl.ShrinkToFit;
			}
			set
			{
				impl = table.SetShrinkToFit( impl, value );
			}
		}

		public bool MergeCells
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.MergeCells;
				}
				return impl.MergeCells;
			}
			set
			{
				impl = table.SetMergeCells( impl, value );
			}
		}


		/// <summary>
		/// Cached wrapper, created on first access like the font and interior wrappers.
		/// </summary>
		private IBorders borders;

		public IBorders Borders
		{
			get
			{
				if ( borders == null )
					borders = new BordersImpl( this );
				return borders;
			}
		}

		/// <summary>
		/// The combined getters compare all eight border entries and report one value only when
		/// they all match. Otherwise they return -1 or Undefined. The per-index methods read or set
		/// a single entry.
		/// </summary>
		private class BordersImpl : IBorders
		{
			private CellXf xf;

			public BordersImpl( CellXf xf )
			{
				this.xf = xf;
			}

			#region IBorders 成员

			public Color Color
			{
				get
				{
					int index = ColorIndex;
					// A result of -1 from ColorIndex means the entries differ. It is reported as
					// Color.Empty instead of going through a palette lookup.
					if ( index != -1 )
						return xf.table.Workbook.Colors[ index ];
					else
						return Color.Empty;
				}
				set
				{
					ColorIndex = xf.table.Workbook.Colors.GetColorIndex( value );
				}
			}

			public int ColorIndex
			{
				get
				{
					int[] colors = xf.impl.BorderColors;
					// Example: colours {3,3,3,3,3,3,3,3} give 3. If one entry is 5, the loop
					// returns -1 at the first mismatch.
					int index = colors[ 0 ];
					for ( int i = 1; i < 8;i++ )
					{
						if ( colors[ i ] != index )
						{
							return -1;
						}
					}
					return index;
				}
				set
				{
					// A single table call sets the colour index on every entry.
					xf.impl = xf.table.SetBorderColorIndexs( xf.impl, value );
				}
			}

			public BorderLineStyle LineStyle
			{
				get
				{
					// Same comparison as ColorIndex, with Undefined standing for mixed line
					// styles.
					BorderLineStyle[] lineStyles = xf.impl.BorderLineStyles;
					BorderLineStyle line = lineStyles[ 0 ];
					for ( int i = 1; i < 8; i++ )
					{
						if ( lineStyles[ i ] != line )
						{
							return BorderLineStyle.Undefined;
						}
					}
					return line;
				}
				set
				{
					xf.impl = xf.table.SetBorderLineStyles( xf.impl, value );
				}
			}

			public BorderWeight Weight
			{
				get
				{
					// Same comparison again, with Undefined standing for mixed weights.
					BorderWeight[] weights = xf.impl.BorderWeights;
					BorderWeight weight = weights[ 0 ];
					for ( int i = 1; i < 8; i++ )
					{
						if ( weights[ i ] != weight )
						{
							return BorderWeight.Undefined;
						}
					}
					return weight;
				}
				set
				{
					// Each border entry goes through the table, so other cells that use the same
					// entry keep their weights.
					for ( int i = 0; i < 8; i++ )
					{
						xf.impl = xf.table.SetBorderWeight( xf.impl, (BordersIndex)i, value );
					}
				}
			}

			public Color GetColor( BordersIndex index )
			{
				// Reads one entry's index and converts it through the workbook palette.
				return xf.table.Workbook.Colors[ GetColorIndex( index ) ];
			}

			public void SetColor( BordersIndex index, Color color )
			{
				SetColorIndex( index, xf.table.Workbook.Colors.GetColorIndex( color ) );
			}

			public int GetColorIndex( BordersIndex index )
			{
				return xf.impl.BorderColors[ (int)index ];
			}

			public void SetColorIndex( BordersIndex index, int colorIndex )
			{
				// Only the entry for index changes, and the table returns the data to use
				// afterwards.
				xf.impl = xf.table.SetBorderColorIndex( xf.impl, index, colorIndex );
			}

			public BorderLineStyle GetLineStyle( BordersIndex index )
			{
				return xf.impl.BorderLineStyles[ (int)index ];
			}

			public void SetLineStyle( BordersIndex index, BorderLineStyle lineStyle )
			{
				xf.impl = xf.table.SetBorderLineStyle( xf.impl, index, lineStyle );
			}

			public BorderWeight GetWeight( BordersIndex index )
			{
				return xf.impl.BorderWeights[ (int)index ];
			}

			public void SetWeight( BordersIndex index, BorderWeight weight )
			{
				xf.impl = xf.table.SetBorderWeight( xf.impl, index, weight );
			}

			#endregion
		}



		public bool Lotus123
		{
			get
			{
				if ( !impl.UsedTextFormat && Parent.IncludeTextFormat )
				{
					return Parent.Locked;
				}

				return impl.Locked;
			}
			set
			{
				impl = table.SetLocked( impl, value );
			}
		}

		/// <summary>
		/// Setting goes through SetParent, so changing the parent replaces impl like any other
		/// setter. The fallback getters then read from the new parent.
		/// </summary>
		public StyleXf Parent
		{
			get
			{
				return impl.Parent;
			}
			set
			{
				impl = table.SetParent( impl, value );
			}
		}

		public int Index
		{
			get
			{
				return impl.Index;
			}
		}

		/// <summary>
		/// Switches to the table entry at index unless impl already has that index. The GetImpl
		/// result is cast to CellXfData and passed to Replace along with the current data. Example:
		/// Reset(Index) leaves impl unchanged.
		/// </summary>
		public void Reset( int index )
		{
			if ( impl.Index != index )
			{
				impl = table.Replace( impl, (XfTable.CellXfData)table.GetImpl( index ) );
			}
		}
	}
}
