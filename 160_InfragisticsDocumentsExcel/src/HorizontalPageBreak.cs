using System;

namespace Infragistics.Documents.Excel
{
	/// <summary>
	/// Represents information about a horizontal page break.
	/// </summary>
	/// <seealso cref="PrintOptions.HorizontalPageBreaks"/>
	/// <seealso cref="HorizontalPageBreakCollection"/>
	public sealed class HorizontalPageBreak : PageBreak, IComparable<HorizontalPageBreak>
	{
		#region Constructor
		
		/// <summary>
		/// Initializes instance of HorizontalPageBreak
		/// </summary>
		/// <param name="firstRowOnPage">The page break appears above the specified row.</param>
		public HorizontalPageBreak( int firstRowOnPage )
			: this( firstRowOnPage, null, null ) { }

		/// <summary>
		/// Initializes instance of HorizontalPageBreak
		/// </summary>
		/// <param name="firstRowOnPage">The page break appears above the specified row.</param>
		/// <param name="printArea">The region the page break applies to. The breaks only specifies a row boundary inside this region..</param>
		/// <exception cref="ArgumentException"><paramref name="firstRowOnPage"/> is not within the <paramref name="printArea"/>.</exception>
		public HorizontalPageBreak( int firstRowOnPage, WorksheetRegion printArea )
			: this( 
				firstRowOnPage, 
				GetMinMax( printArea, true ), 
				GetMinMax( printArea, false ) )
		{
			this.PrintArea = printArea;

			// The row must lie strictly below the print area's first row and no lower than its
			// last row. With FirstRow 5 and LastRow 10, rows 6 through 10 pass and row 5 throws.
			if ( printArea != null &&
				( firstRowOnPage <= printArea.FirstRow || printArea.LastRow < firstRowOnPage ) )
			{
				throw new ArgumentException( 
					Utilities.GetString( "LE_ArgumentException_PB_MustBeWithinPrintArea" ),
					"printArea" );
			}
		}

		/// <summary>
		/// Min and max come from GetMinMax and are both null when there is no print area.
		/// </summary>
		internal HorizontalPageBreak( int firstRowOnPage, int? min, int? max )
			: base( firstRowOnPage, min, max ) { }

		#endregion //Constructor

		#region Methods

		#region IComparable<HorizontalPageBreak> Members

		int IComparable<HorizontalPageBreak>.CompareTo( HorizontalPageBreak other )
		{
			return this.CompareToHelper( other );
		}

		#endregion //IComparable<HorizontalPageBreak> Members

		#region GetMinMax
		
		/// <summary>
		/// Returns null when there is no print area, so both bounds are null together.
		/// </summary>
		private static int? GetMinMax( WorksheetRegion printArea, bool getMin )
		{
			if ( printArea == null )
				return null;

			if ( getMin )
				return printArea.FirstColumn;
			else
				return printArea.LastColumn;
		}

		#endregion //GetMinMax

		#endregion //Methods

		#region Properties
			
		#region FirstRowOnPage

		/// <summary>
		/// Returns the first row on the configured page.
		/// </summary>
		public int FirstRowOnPage
		{
			// The row index is stored as the base Id, and ShiftPageBreaksVertically moves a break
			// by changing Id.
			get { return this.Id; }
		}


		#endregion FirstRowOnPage

		#endregion //Properties
	}
}
