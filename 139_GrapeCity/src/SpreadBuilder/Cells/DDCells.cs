using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.SpreadBuilder.Style;
using System.Collections;
namespace GrapeCity.SpreadBuilder.Cells
{
    /// <summary>
    /// Represents a range of cells.
    /// Can apply a property on all cells in the range at once using auto-generated property setters below.
    /// </summary>
    /// <example>
    /// This sample shows how to set the value of various properties for a group of cells.
    /// <code>
    ///   DDCells area = sheet.Range(CellRef.Make("B5"), CellRef.Make("F9"));
    ///   area.Alignment = HorzAlignments.Center;		// Center align for the entire area
    ///   area.FontBold = true;							// Bold for the entire area
    ///   area.BorderRightColor = Color.LightBlue;		// Light blue for each cell right border in the area
    /// </code>
    /// </example>
    public class DDCells : IEnumerable<DDCell>
    {
        readonly List<DDCell> _cells = new List<DDCell>();

        internal DDCells( DDSheet sheet, DDCell start, DDCell end )
        {
            // The corners can be given in any order, because they are normalised so that B5–F9 and
            // F9–B5 produce the same range.
            int startRow = Math.Min( start.Row, end.Row );
            int endRow = Math.Max( start.Row, end.Row );
            int startCol = Math.Min(
                start.Column, end.Column );
            int endCol = Math.Max( start.Column, end.Column );

            // Cells are stored row by row and left to right, which is also the order in which
            // setters and enumeration visit them. A 5×5 range such as B5:F9 holds 25 cells.
            for ( int row = startRow; row <= endRow; row++ )
            {
                for ( int col = startCol; col <= endCol; col++ )
                {
                    // The cell objects come from sheet.Cell and are kept for the life of the
                    // range; nothing is copied.
                    _cells.Add( sheet.Cell( row, col ) );
                }
            }
        }

        #region auto-generated property setters

        /// <summary>
        /// Sets the Alignment property on all cells in the range.
        /// <seealso cref="DDCell.Alignment"/>
        /// </summary>
        public HorzAlignments Alignment { set { UpdateProperty( "Alignment", value ); } }

        /// <summary>
        /// Sets the VertAlignment property on all cells in the range.
        /// <seealso cref="DDCell.VertAlignment"/>
        /// </summary>
        public VertAlignments VertAlignment { set { UpdateProperty( "VertAlignment", value ); } }

        /// <summary>
        /// Sets the TextAngle property on all cells in the range.
        /// <seealso cref="DDCell.TextAngle"/>
        /// </summary>
        public short TextAngle { set { UpdateProperty( "TextAngle", value ); } }

        /// <summary>
        /// Sets the BorderBottomStyle property on all cells in the range.
        /// <seealso cref="DDCell.BorderBottomStyle"/>
        /// </summary>
        public BorderLineStyle BorderBottomStyle { set { UpdateProperty( "BorderBottomStyle", value ); } }

        /// <summary>
        /// Sets the BorderDiagonalStyle property on all cells in the range.
        /// <seealso cref="DDCell.BorderDiagonalStyle"/>
        /// </summary>
        public BorderLineStyle BorderDiagonalStyle { set { UpdateProperty( "BorderDiagonalStyle", value ); } }

        /// <summary>
        /// Sets the BorderDiagonalEnum property on all cells in the range.
        /// <seealso cref="DDCell.BorderDiagonalEnum"/>
        /// </summary>
        public BorderDiagonalStyles BorderDiagonalEnum { set { UpdateProperty( "BorderDiagonalEnum", value ); } }

        /// <summary>
        /// Sets the BorderLeftStyle property on all cells in the range.
        /// <seealso cref="DDCell.BorderLeftStyle"/>
        /// </summary>
        public BorderLineStyle BorderLeftStyle { set { UpdateProperty( "BorderLeftStyle", value ); } }

        /// <summary>
        /// Sets the BorderRightStyle property on all cells in the range.
        /// <seealso cref="DDCell.BorderRightStyle"/>
        /// </summary>
        public BorderLineStyle BorderRightStyle { set { UpdateProperty( "BorderRightStyle", value ); } }

        /// <summary>
        /// Sets the BorderTopStyle property on all cells in the range.
        /// <seealso cref="DDCell.BorderTopStyle"/>
        /// </summary>
        public BorderLineStyle BorderTopStyle { set { UpdateProperty( "BorderTopStyle", value ); } }

        /// <summary>
        /// Sets the BorderBottomColor property on all cells in the range.
        /// <seealso cref="DDCell.BorderBottomColor"/>
        /// </summary>
        public Color BorderBottomColor { set { UpdateProperty( "BorderBottomColor", value ); } }

        /// <summary>
        /// Sets the BorderDiagonalColor property on all cells in the range.
        /// <seealso cref="DDCell.BorderDiagonalColor"/>
        /// </summary>
        public Color BorderDiagonalColor { set { UpdateProperty( "BorderDiagonalColor", value ); } }

        /// <summary>
        /// Sets the BorderLeftColor property on all cells in the range.
        /// <seealso cref="DDCell.BorderLeftColor"/>
        /// </summary>
        public Color BorderLeftColor { set { UpdateProperty( "BorderLeftColor", value ); } }

        /// <summary>
        /// Sets the BorderRightColor property on all cells in the range.
        /// <seealso cref="DDCell.BorderRightColor"/>
        /// </summary>
        public Color BorderRightColor { set { UpdateProperty( "BorderRightColor", value ); } }

        /// <summary>
        /// Sets the BorderTopColor property on all cells in the range.
        /// <seealso cref="DDCell.BorderTopColor"/>
        /// </summary>
        public Color BorderTopColor { set { UpdateProperty( "BorderTopColor", value ); } }

        /// <summary>
        /// Sets the FillColor property on all cells in the range.
        /// <seealso cref="DDCell.FillColor"/>
        /// </summary>
        public Color FillColor { set { UpdateProperty( "FillColor", value ); } }

        /// <summary>
        /// Sets the ForeColor property on all cells in the range.
        /// <seealso cref="DDCell.ForeColor"/>
        /// </summary>
        public Color ForeColor { set { UpdateProperty( "ForeColor", value ); } }

        /// <summary>
        /// Sets the FontName property on all cells in the range.
        /// <seealso cref="DDCell.FontName"/>
        /// </summary>
        public String FontName { set { UpdateProperty( "FontName", value ); } }

        /// <summary>
        /// Sets the FontBold property on all cells in the range.
        /// <seealso cref="DDCell.FontBold"/>
        /// </summary>
        public Boolean FontBold { set { UpdateProperty( "FontBold", value ); } }

        /// <summary>
        /// Sets the FontItalic property on all cells in the range.
        /// <seealso cref="DDCell.FontItalic"/>
        /// </summary>
        public Boolean FontItalic { set { UpdateProperty( "FontItalic", value ); } }

        /// <summary>
        /// Sets the FontStrikeOut property on all cells in the range.
        /// <seealso cref="DDCell.FontStrikeOut"/>
        /// </summary>
        public Boolean FontStrikeOut { set { UpdateProperty( "FontStrikeOut", value ); } }

        /// <summary>
        /// Sets the FontSize property on all cells in the range.
        /// <seealso cref="DDCell.FontSize"/>
        /// </summary>
        public Double FontSize { set { UpdateProperty( "FontSize", value ); } }

        /// <summary>
        /// Sets the FontUnderlineStyle property on all cells in the range.
        /// <seealso cref="DDCell.FontUnderlineStyle"/>
        /// </summary>
        public FontUnderlineStyles FontUnderlineStyle { set { UpdateProperty( "FontUnderlineStyle", value ); } }

        /// <summary>
        /// Sets the NumberFormat property on all cells in the range.
        /// <seealso cref="DDCell.NumberFormat"/>
        /// </summary>
        public string NumberFormat { set { UpdateProperty( "NumberFormat", value ); } }

        /// <summary>
        /// Sets the WrapText property on all cells in the range.
        /// <seealso cref="DDCell.WrapText"/>
        /// </summary>
        public Boolean WrapText { set { UpdateProperty( "WrapText", value ); } }

        /// <summary>
        /// Number of cells in the range.
        /// </summary>
        public int Count
        {
            // The count is fixed when the range is built, since no member adds cells afterwards.
            get { return _cells.Count; }
        }
        #endregion

        #region IEnumerable<DDCell> Members

        IEnumerator<DDCell> IEnumerable<DDCell>.GetEnumerator()
        {
            return _cells.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            // The non-generic enumerator goes through the generic one, so both walk the same list
            // in the same order.
            return ( (IEnumerable<DDCell>)this ).GetEnumerator();
        }

        #endregion

        #region helpers

        /// <summary>
        /// Each property is set by name through reflection on every cell, so the individual cell
        /// setters carry out their own validation and value conversion.
        /// </summary>
        private void UpdateProperty( string propName, object value )
        {
            if ( propName == null ) throw new ArgumentNullException( "propName" );
            // An invalid value throws on the first cell that is visited, so the cells before it
            // keep the new value and the cells after it are left unchanged.
            foreach ( DDCell i in this )
            {
                // A property name with no matching cell property is skipped silently, so a
                // misspelt name in one of the setters would have no effect on any cell.
                PropertyDescriptor pd = TypeDescriptor.GetProperties( i )[ propName ];
                if ( pd != null ) { pd.SetValue( i, value ); }
            }
        }
        #endregion
    }
}
