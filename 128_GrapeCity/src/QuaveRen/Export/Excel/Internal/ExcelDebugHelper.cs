/*
 * Builds developer diagnostics for the Excel layout. It renders layout rows, columns and page
 * items onto in-memory bitmaps at 96 pixels per inch, and writes per-column statistics into a
 * DDSheet. A static constructor fills a 256-entry column-letter table before any member runs, and
 * the statistics sheet reads that table to label its columns. The tweak helpers test whether
 * Section.TweakFlags values share any bits. Each drawing method sizes its bitmap from the layout
 * extent in inches and disposes the graphics when done.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Imaging;
using GrapeCity.Documents.Text;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;
using Pen = GrapeCity.Documents.Drawing.Pen;
using SolidBrush = GrapeCity.Documents.Drawing.SolidBrush;

namespace GrapeCity.QuaveRen.Export.Excel.Internal
{
	/// <summary>
	/// Helper class with computational Helper functions
	/// </summary>
	internal sealed class ExcelDebugHelper
	{
		/// <summary>
		/// Index n holds the spreadsheet-style name of zero-based column n, from A at 0 to IV at
		/// 255.
		/// </summary>
		private static readonly System.String [] _ColumnLetterTable;

		/// <summary>
		/// Used both to turn inch extents into bitmap pixel sizes and as the bitmap's horizontal
		/// and vertical DPI.
		/// </summary>
		private const Single DEFAULTPIXELSPERINCH = 96.0f;

		static ExcelDebugHelper() 
		{
			// The array must exist before InitColumnLetterTable runs, because that method fills it
			// in place and builds two-letter names from single letters already stored.
			_ColumnLetterTable = new System.String[256] ;
			InitColumnLetterTable() ;
		}

		#region tweakflags methods

		/// <summary>
		///		Shortcut to the common tweak evaluation
		/// </summary>
		internal static bool IsTweakSet( Section.TweakFlags tweakToCheck , Section.TweakFlags tweakValue )
		{
			// True when the two values share at least one set bit; for example 0b0110 against
			// 0b0010 gives true, while against 0b1001 it gives false.
			return ( tweakToCheck & tweakValue) != 0 ;
		}

		/// <summary>
		///		Shortcut to the common tweak evaluation, leave 
		///		the comparison test as int
		/// </summary>
		internal static bool IsTweakSet( Section.TweakFlags tweakToCheck , int tweakValue )
		{
			// Same any-bit test, with the flags cast to int so a raw mask can be passed without
			// converting it to the enum.
			return ((int)tweakToCheck & tweakValue) != 0 ;
		}

		#endregion	// tweakflags methods

		/// <summary>
		///		Initialize a simple table of column letters
		///		the first 26 entries are A B C ... Z
		///		and the remaining 230
		///		AA AB AC .... IV
		/// </summary>
		private static void InitColumnLetterTable()
		{
			_ColumnLetterTable[ 0] = "A" ;
			_ColumnLetterTable[ 1] = "B" ;
			_ColumnLetterTable[ 2] = "C" ;
			_ColumnLetterTable[ 3] = "D" ;
			_ColumnLetterTable[ 4] = "E" ;
			_ColumnLetterTable[ 5] = "F" ;
			_ColumnLetterTable[ 6] = "G" ;
			_ColumnLetterTable[ 7] = "H" ;
			_ColumnLetterTable[ 8] = "I" ;
			_ColumnLetterTable[ 9] = "J" ;
			_ColumnLetterTable[10] = "K" ;
			_ColumnLetterTable[11] = "L" ;
			_ColumnLetterTable[12] = "M" ;
			_ColumnLetterTable[13] = "N" ;
			_ColumnLetterTable[14] = "O" ;
			_ColumnLetterTable[15] = "P" ;
			_ColumnLetterTable[16] = "Q" ;
			_ColumnLetterTable[17] = "R" ;
			_ColumnLetterTable[18] = "S" ;
			_ColumnLetterTable[19] = "T" ;
			_ColumnLetterTable[20] = "U" ;
			_ColumnLetterTable[21] = "V" ;
			_ColumnLetterTable[22] = "W" ;
			_ColumnLetterTable[23] = "X" ;
			_ColumnLetterTable[24] = "Y" ;
			_ColumnLetterTable[25] = "Z" ;

			int i = 0 ;
			for( int j = 26 ; j < _ColumnLetterTable.Length ; ++j )
			{
				// The prefix is the block of 26 minus one. For j = 26 the prefix index is 0 ("A")
				// and the suffix j%26 is 0 ("A"), giving "AA"; for j = 255 the prefix index is 8
				// ("I") and the suffix is 21 ("V"), giving "IV". Every prefix index is below 26,
				// so only the single letters stored above are read.
				i = (j/26)-1 ;
				_ColumnLetterTable[j] = _ColumnLetterTable[i] + _ColumnLetterTable[j%26];
			}
		}

		#region debugging helper methods

		/// <summary>
		/// Draws row bands in dark blue and column bands in light green across the full extent. It
		/// then fills every page item of every row with translucent red and writes text items into
		/// their bounds; the bitmap is not returned.
		/// </summary>
		public static void GraphicalDebugLayoutRowsAndColumns( IList<LayoutRow> rows , List<LayoutColumn> columns )
		{
			List<LayoutItem> pageItems = new List<LayoutItem>() ;
			//! make bmp same size as sheet imaghe
			Single maxHeight = 0.0f ;
			Single maxWidth  = 0.0f ;

			// get width member of last array member
			if( rows.Count < 1 || columns.Count < 1 )
			{
				// With no rows or no columns there is no last element to measure the extent from,
				// so nothing is drawn.
				return;
			}
			// The extent comes from the last row and column, so it is right only when those end
			// furthest out. For example, a last row at 10.0 inches with height 0.25 gives 10.25
			// inches, or 984 pixels.
			LayoutRow vi = (LayoutRow)rows[rows.Count-1];
			maxHeight = vi.Position + vi.Height;

			LayoutColumn ak = (LayoutColumn)columns[columns.Count-1];
			maxWidth = ak.Position + ak.Width;

			GcBitmap bmp = new GcBitmap( InchesToPixels(maxWidth ) , InchesToPixels( maxHeight ), false ,
				DEFAULTPIXELSPERINCH , DEFAULTPIXELSPERINCH , false);
			var key = "YOUR-LICENSE-KEY";
			bmp.ApplyLicenseKey(key);
			// The canvas starts white, and the shapes below use the layout's Position and size
			// values directly as coordinates.
			GcBitmapGraphics xg = bmp.CreateGraphics(System.Drawing.Color.White) ;

			Pen borderPen = new Pen( System.Drawing.Color.DarkBlue , 0.01f ) ;

			foreach( LayoutRow vj in rows )
			{
				xg.DrawRectangle( new RectangleF( 0, vj.Position, maxWidth, vj.Height) , borderPen ) ;
			}

			Pen borderPen2 = new Pen( System.Drawing.Color.LightGreen , 0.01f ) ;

			foreach( LayoutColumn cv in columns )
			{
				// draw border around column
				xg.DrawRectangle( new RectangleF( cv.Position , 0, cv.Width , maxHeight) , borderPen2 ) ;
			}

			SolidBrush opaqueHitBrush = new SolidBrush(System.Drawing.Color.FromArgb( 25 , System.Drawing.Color.Red )) ;
			foreach( LayoutRow vj in rows )
			{
				foreach( LayoutItem api in vj.PageItems )
				{
					pageItems.Add( api ) ;

					// The fill is drawn before the text, so the text sits on top of the tint.
					xg.FillRectangle( api.Bounds, opaqueHitBrush);
					if( api is TextPageItem )
					{
						TextPageItem bci = (TextPageItem)api ;
						xg.PushClip( api.Bounds );
						TextFormat tf = new TextFormat();
						xg.DrawString( bci.Text , tf , bci.Bounds ,TextAlignment.Leading , ParagraphAlignment.Near,true);
					}
				}
			}
			xg.Dispose() ;
		}

		/// <summary>
		/// Convert.ToInt32 rounds to the nearest integer, with ties going to even; 8.5 inches at 96
		/// dpi gives 816 pixels.
		/// </summary>
		private static int InchesToPixels( Single inches , Single dpi )
		{
			return Convert.ToInt32(inches*dpi);
		}

		private static int InchesToPixels( Single inches )
		{
			return InchesToPixels( inches, DEFAULTPIXELSPERINCH );
		}

		/// <summary>Intended to be used by developers only, used to create a hitmap that we can fetch inspect page items by x y location.</summary>
		/// <param name="caption">not used</param>
		/// <param name="pageItems">List of pageItems to explode into a hitmap</param>
		public static void GraphicalDebugPageItems( IEnumerable pageItems , string caption )
		{
			Single maxHeight = 0.0f ;
			Single maxWidth  = 0.0f ;
			// The extent starts at zero and grows to the largest Right and Bottom, so items at
			// negative coordinates do not enlarge it. An empty sequence leaves a 0 by 0 size.
			foreach( LayoutItem api in pageItems )
			{
				// find the extent of all items
				maxWidth  =  Math.Max( api.Bounds.Right , maxWidth );
				maxHeight =  Math.Max( api.Bounds.Bottom , maxHeight );
			}

			Int32 sizeX = InchesToPixels( maxWidth  );
			Int32 sizeY = InchesToPixels( maxHeight );

			// Create hit map image
			GcBitmap bmp = new GcBitmap( sizeX , sizeY , false , DEFAULTPIXELSPERINCH , DEFAULTPIXELSPERINCH , false);
			var key = "YOUR-LICENSE-KEY";
			bmp.ApplyLicenseKey(key);
			GcBitmapGraphics xg = bmp.CreateGraphics(System.Drawing.Color.White) ;
			SolidBrush opaqueHitBrush = new SolidBrush(System.Drawing.Color.FromArgb( 25 , System.Drawing.Color.Red )) ;
			// Here the red fill is drawn after the text, so the text is tinted. An alpha of 25 out
			// of 255 lets overlapping items show as darker areas.
			foreach( LayoutItem api in pageItems )
			{
				TextPageItem bci = api as TextPageItem ;
				xg.PushClip( api.Bounds) ;
				if( bci != null )
				{
					TextFormat tf = new TextFormat();
					xg.DrawString( bci.Text , tf , bci.Bounds ,TextAlignment.Leading , ParagraphAlignment.Near,true);
				}
				
				// draw mask color
				xg.FillRectangle( api.Bounds , opaqueHitBrush );
			}
			xg.Dispose() ;
		}

		/// <summary>
		/// Writes two header rows, then for each column a summary row (letter, position, width,
		/// item count) followed by one row per page item, starting at column 1. For example, two
		/// columns holding 3 and 1 items fill row 2 (A), rows 3–5, row 6 (B) and row 7.
		/// </summary>
		public static void OutputColumnStatisticsSheet(
			IList<LayoutColumn> cols,
			DDSheet destSheet , string sheetName)
		{
			int rowCount = 0 ;
			int colCount = 0 ;

			destSheet.Name = sheetName ;

			// First header row for column headers
			DDCell ch1 = destSheet.Cell( rowCount , 0 ) ;
			ch1.SetValue("Column") ;
			StyleCellH1(ch1,true);
			DDCell ch2 = destSheet.Cell( rowCount , 1 ) ;
			ch2.SetValue("Col Position") ;
			StyleCellH1(ch2,true);
			DDCell ch3 = destSheet.Cell( rowCount , 2 ) ;
			ch3.SetValue("Col Width") ;
			StyleCellH1(ch3,true);
			DDCell ch4 = destSheet.Cell( rowCount , 3 ) ;
			ch4.SetValue("# of Items Begining at Col") ;
			StyleCellH1(ch4,true);

			rowCount++ ;

			DDCell ch5 = destSheet.Cell( rowCount , 1 ) ;
			ch5.SetValue("Item X") ;
			StyleCellH2(ch5,true);
			DDCell ch6 = destSheet.Cell( rowCount , 2 ) ;
			ch6.SetValue("Item Y") ;
			StyleCellH2(ch6,true);
			DDCell ch7 = destSheet.Cell( rowCount , 3 ) ;
			ch7.SetValue("Item Width") ;
			StyleCellH2(ch7,true);
			DDCell ch8 = destSheet.Cell( rowCount , 4 ) ;
			ch8.SetValue("Item Height") ;
			StyleCellH2(ch8,true);
			DDCell ch9 = destSheet.Cell( rowCount , 5 ) ;
			ch9.SetValue("Item Type") ;
			StyleCellH2(ch9,true);
			DDCell ch10 = destSheet.Cell( rowCount , 6 ) ;
			ch10.SetValue("Item Value/Color") ;
			StyleCellH2(ch10,true);

			rowCount++ ;

			for( int i = 0; i< cols.Count ; ++i )
			{
				LayoutColumn ac = (LayoutColumn) cols[i];

				DDCell cc0 = destSheet.Cell( rowCount , 0) ;
				// The letter table holds 256 names, so a 257th column throws
				// IndexOutOfRangeException on this lookup.
				cc0.SetValue( _ColumnLetterTable[i] ) ;
				StyleCellH1(cc0,false);
				DDCell cc1 = destSheet.Cell( rowCount , 1) ;
				cc1.SetValue( ac.Position ) ;
				StyleCellH1(cc1,false);
				DDCell cc2 = destSheet.Cell( rowCount , 2) ;
				cc2.SetValue( ac.Width ) ;
				StyleCellH1(cc2,false);
				DDCell cc3 = destSheet.Cell( rowCount , 3) ;
				cc3.SetValue( (double)ac.PageItems.Count) ;
				StyleCellH1(cc3,false);

				rowCount++;
				colCount++ ;

				for( int j = 0 ; j < ac.PageItems.Count ; ++j )
				{
					LayoutItem api = (LayoutItem) ac.PageItems[j] ;
					DDCell ccx1 = destSheet.Cell( rowCount , 1 ) ;
					ccx1.SetValue( api.Bounds.X ) ;
					StyleCellH2(ccx1,false);
					DDCell ccx2 = destSheet.Cell( rowCount , 2 ) ;
					ccx2.SetValue( api.Bounds.Y ) ;
					StyleCellH2(ccx2,false);
					DDCell ccx3 = destSheet.Cell( rowCount , 3 ) ;
					ccx3.SetValue( api.Bounds.Width ) ;
					StyleCellH2(ccx3,false);
					DDCell ccx4 = destSheet.Cell( rowCount , 4 ) ;
					ccx4.SetValue( api.Bounds.Height ) ;
					StyleCellH2(ccx4,false);
					// The type checks run in order and the first match wins. Only text and
					// back-color items get a value; images leave the value cell empty.
					String ccs5 = "unknown" ;
					String ccs6 = "" ;
					DDCell ccx5 = destSheet.Cell( rowCount , 5 ) ;
					if( api is TextPageItem )
					{	// just content tags
						ccs5 = "text";
						ccs6 = ((TextPageItem)api).Text ;
					}
					else 
					{
						if( api is OriginalBoundsLayoutItem )
						{
							ccs5 = "backcolor" ;
							ccs6 = ((OriginalBoundsLayoutItem)api).Style.BackColor.ToString();
						}
						else if( api is ImagePageItem )
						{
							ccs5 = "image" ;
						}
						else
						{
							ccs5 = "unknown?" ;
						}
					}
					ccx5.SetValue( ccs5 ) ;
					StyleCellH2(ccx5,false);
					DDCell ccx6 = destSheet.Cell( rowCount , 6 ) ;
					ccx6.SetValue( ccs6 ) ;
					StyleCellH2(ccx6,false);
					rowCount++;
				}
			}
		}

		/// <summary>
		/// H1 and H2 differ only in size, 12 versus 10 point; wrapping is requested only for header
		/// rows.
		/// </summary>
		private static void StyleCellH1( DDCell cell , bool wrap )
		{
			cell.FontBold = true ;
			cell.FontSize = 12;
			cell.WrapText = wrap ;
		}

		private static void StyleCellH2( DDCell cell , bool wrap )
		{
			cell.FontBold = true ;
			cell.FontSize = 10;
			cell.WrapText = wrap ;
		}

		#endregion	// debugging helper methods
	}
}
