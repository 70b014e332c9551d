namespace Infragistics.Documents.Excel
{
	using System;
	using System.Diagnostics.CodeAnalysis;
	using System.Drawing;
	using System.Text;



	using Infragistics.Documents.Excel.Serialization.OOXML;

	/// <summary>
	/// A class that defines workbook window options
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// The default values of this class are the same as the default values in an Excel document.
	/// </para>
	/// <para class="body">
	/// This class can be initialized to Excel 2003-based default values by calling <see cref="Workbook.ResetOptions()"/> and then setting <see cref="Workbook.MinimumDocumentVersion"/> to 1997. This class can be initialized to Excel 2007-based default values by calling <see cref="Workbook.ResetOptions()"/>.
	/// </para>
	/// </remarks>
	/// <seealso cref="Workbook.Options2007"/>
	/// <seealso cref="Infragistics.Documents.Excel.Workbook.ResetOptions()"/>
	/// <seealso cref="Infragistics.Documents.Excel.WindowOptions"/>
	/// <seealso cref="Workbook.Windows"/>
	public class WorkbookWindowOptions : WindowOptions
	{
		#region Constants

		/// <summary>
		/// Each ID is a slot in _ChangeInfos and NextID is the array length, so a new ID takes
		/// NextID's value and NextID moves up by one.
		/// </summary>
		private const int BoundsInTwipsID = 0;
		private const int FirstVisibleTabIndexID = 1;
		private const int MinimizedID = 2;
		private const int NextID = 3;


		#endregion // Constants

		#region Fields

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		private int firstVisibleTabIndex;
		private bool minimized;
		private int selectedSheetIndex;
		/// <summary>
		/// Default is a window at (1000, 1000), 15000 wide and 10000 high, in twips; Reset must use
		/// the same values.
		/// </summary>
		private Rectangle boundsInTwips = new Rectangle( 1000, 1000, 15000, 10000 );

		#endregion // Fields

		#region Constructor

		internal WorkbookWindowOptions( Workbook workbook )
			: base( workbook ) { }

		#endregion // Constructor

		#region Base Class Overrides

		internal override bool AllowNullSelectedSheet
		{
			// A null selected sheet is accepted only while the workbook has no sheets.
			get { return this.Workbook.Sheets.Count == 0; }
		} 

		internal override DisplayOptionsBase GetDisplayOptionsForSheet( Sheet sheet )
		{
			return sheet.DisplayOptionsInternal;
		}

		#endregion // Base Class Overrides

		#region Methods

		#region Public Methods

		/// <summary>
		/// Resets the values of this object to their defaults.
		/// </summary>
		/// <seealso cref="Infragistics.Documents.Excel.Workbook.ResetOptions()"/>
		public override void Reset()
		{
			// These must match the field initializers so a reset object equals a new one; the base
			// class is reset after these fields.
			this.boundsInTwips = new Rectangle( 1000, 1000, 15000, 10000 );
			this.firstVisibleTabIndex = 0;
			this.minimized = false;
			this.selectedSheetIndex = 0;

			base.Reset();
		}

		#endregion // Public Methods

		#region Internal Methods

		internal override void ResetSelection()
		{
			// At most one tab ends up selected: the one that is the selected sheet, or none if it
			// is null.
			foreach ( Sheet sheet in this.Workbook.Sheets )
				sheet.IsTabSelected = ( sheet == this.SelectedSheet );
		}

		#endregion // Internal Methods

		#region Private Methods

		
		/// <summary>
		/// Every entry is recorded under the WindowOptions action; by default it is not undoable
		/// and needs no worksheet permissions.
		/// </summary>
		private static ChangeInfo CreateChangeInfo<TValue>(
			string name,
			Func<WorkbookWindowOptions, TValue> getter,
			Action<WorkbookWindowOptions, TValue> setter,
			Action<WorkbookWindowOptions, TValue> setterCore = null,
			bool isUndoable = false,
			WorksheetPermissions permissionsRequired = WorksheetPermissions.None )
		{
			return new ChangeInfo<WorkbookWindowOptions, TValue>( name, ExcelChangeAction.WindowOptions, getter, setter, setterCore, isUndoable, permissionsRequired );
		}

		
		private static ChangeInfo[] CreateChangeInfos()
		{
			// Each entry goes in the slot of its ID, so a missing PopulateArray call leaves a null
			// slot that the matching setter would use.
			ChangeInfo[] changeInfos = new ChangeInfo[ NextID ];

			// None of the three window changes is undoable.
			ChangeInfo.PopulateArray( changeInfos, BoundsInTwipsID, CreateChangeInfo<Rectangle>(
				"BoundsInTwips",
				delegate( WorkbookWindowOptions d ) { return d.BoundsInTwips; },
				delegate( WorkbookWindowOptions d, Rectangle v ) { d.BoundsInTwips = v; },
				isUndoable: false ) );

			ChangeInfo.PopulateArray( changeInfos, FirstVisibleTabIndexID, CreateChangeInfo<int>(
				"FirstVisibleTabIndex",
				delegate( WorkbookWindowOptions d ) { return d.FirstVisibleTabIndex; },
				delegate( WorkbookWindowOptions d, int v ) { d.FirstVisibleTabIndex = v; },
				isUndoable: false ) );

			ChangeInfo.PopulateArray( changeInfos, MinimizedID, CreateChangeInfo<bool>(
				"Minimized",
				delegate( WorkbookWindowOptions d ) { return d.Minimized; },
				delegate( WorkbookWindowOptions d, bool v ) { d.Minimized = v; },
				isUndoable: false ) );
			
			return changeInfos;
		}

		#endregion // Private Methods

		#region Internal Methods

		/// <summary>
		/// The index of the sheet that will be selected when the workbook is firs opened.
		/// </summary>
		internal int SelectedSheetIndex
		{
			// No range check; the value is not compared with the number of sheets.
			get { return this.selectedSheetIndex; }
			set { this.selectedSheetIndex = value; }
		}

		#endregion // Internal Methods

		#endregion // Methods

		#region Properties

		#region Public Properties

		/// <summary>
		/// Specifies the bounds of this window in twips. The default value is (1000, 1000, 15000, 10000).
		/// </summary>
		/// <exception cref="System.ArgumentException"><c>Width</c> and <c>Height</c> must each be non-negative.</exception>
		/// <seealso cref="Excel.Workbook.MinimumDocumentVersion"/>
		public Rectangle BoundsInTwips
		{
			get { return this.boundsInTwips; }
			set
			{
				// Setting the current value returns early, so no validation runs and no change is
				// recorded.
				if ( this.boundsInTwips != value )
				{
					// Negative X and Y are allowed; only the size must be non-negative, and zero
					// is valid.
					if ( value.Width < 0 || value.Height < 0 )
						throw new ArgumentException( Utilities.GetString( "LE_ArgumentException_WidthHeightWindowBounds" ), "value" );

					_ChangeInfos[ BoundsInTwipsID ].UpdateField( this, ref this.boundsInTwips, value );
				}
			}
		}

		/// <summary>
		/// Specifies the index of the first visible sheet tab. The default value is 0.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">This property must be set to a non-negative value.</exception>
		/// <seealso cref="Excel.Workbook.MinimumDocumentVersion"/>
		public int FirstVisibleTabIndex
		{
			get { return this.firstVisibleTabIndex; }
			set
			{
				if ( this.firstVisibleTabIndex != value )
				{
					// Zero is valid, and there is no upper bound against the sheet count.
					if ( value < 0 )
						throw Utilities.CreateArgumentOutOfRangeException( "value", value, Utilities.GetString( "LE_ArgumentOutOfRangeException_FirstVisibleTabIndex" ) );

					_ChangeInfos[ FirstVisibleTabIndexID ].UpdateField( this, ref this.firstVisibleTabIndex, value );
				}
			}
		}

		/// <summary>
		/// Gets or sets whether the document window is minimized. The default value is false
		/// </summary>
		/// <seealso cref="Excel.Workbook.MinimumDocumentVersion"/>
		public bool Minimized
		{
			get { return this.minimized; }
			set
			{
				if ( this.minimized != value )
				{
					_ChangeInfos[ MinimizedID ].UpdateField( this, ref this.minimized, value );
				}
			}
		}

		#endregion // Public Properties

		#endregion // Properties
	}
}
