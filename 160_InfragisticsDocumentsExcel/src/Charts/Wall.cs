namespace Infragistics.Documents.Excel.Charts
{
	using System;
	using System.Drawing.Design;

	/// <summary>
	/// Represents one of the walls of a 3D chart.
	/// </summary>
	public class Wall : ChartObject
	{
		/// <summary>
		/// The Border property index.
		/// </summary>
		private const int BorderID = 0;

		/// <summary>
		/// The Fill property index.
		/// </summary>
		private const int FillID = 1;

		/// <summary>
		/// The Thickness property index.
		/// </summary>
		private const int ThicknessID = 2;

		/// <summary>
		/// The next available property index.
		/// </summary>
		private const int NextID = 3;

		// properties
		private ChartBorder       _border;
		private ChartFillBase     _fill;
		private int               _thickness;

		// change tracking support
		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();



		/// <summary>
		/// Constructs a new <see cref="Wall"/> instance. This constructor
		/// is intended for internal use only.
		/// </summary>
		/// <param name="owner">The base chart object used to initialize the
		/// <see cref="P:ChartObject.Owner"/> property.</param>
		/// <param name="wallType">The <see cref="T:Type"/> of wall corresponding
		/// to this instance.</param>
		internal Wall( IChartObject owner, WallType wallType )
			: base( owner )
		{
			this.Type = wallType;
		}


		/// <summary>
		/// The index is one of the property IDs, which must match the slots filled in
		/// CreateChangeInfos.
		/// </summary>
		internal override ChangeInfo GetChangeInfo( int index ) { return _ChangeInfos[ index ]; }




		/// <summary>
		/// Gets or sets the <see cref="ChartBorder"/> of the wall.
		/// </summary>
		public ChartBorder Border
		{
			get { return _border; }
			set
			{
				if ( value != _border )
				{
					if ( value != null )
					{
						ChartObject.VerifyOwner( value.Owner, this.Owner );
						// The new border is bound to this wall before the old one is released, and
						// VerifyOwner runs first so a border from another owner is rejected before
						// anything changes.
						value.Initialize( this );
					}

					// The old border is detached only after the new value passed the owner check,
					// so a rejected value leaves the current border attached.
					if ( _border != null )
						_border.Initialize( null );

					// Goes through change tracking, so the swap can be undone and needs the
					// FormatCells worksheet permission; the stored value is replaced only by
					// SetProperty.
					this.SetProperty( this, BorderID, ref _border, value );
				}
			}
		}


		/// <summary>
		/// Gets or sets the <see cref="ChartFillBase"/> indicating how to
		/// fill the wall.
		/// </summary>
		public ChartFillBase Fill
		{
			get { return _fill; }
			set
			{
				// Reference comparison: assigning the same fill instance again records no change.
				if ( value != _fill )
				{
					if ( value != null )
					{
						ChartObject.VerifyOwner( value.Owner, this.Owner );
						// Same order as Border: verify the owner, attach the new fill, then detach
						// the old one.
						value.Initialize( this );
					}

					if ( _fill != null )
						_fill.Initialize( null );

					this.SetProperty( this, FillID, ref _fill, value );
				}
			}
		}


		/// <summary>
		/// Returns or sets the thickness of the wall drawn.
		/// </summary>
		public int Thickness
		{
			get { return _thickness; }
			set
			{
				// Equal values are skipped, so no undo step is recorded for a no-op assignment.
				if ( value != _thickness )
					this.SetProperty( this, ThicknessID, ref _thickness, value );
			}
		}


		/// <summary>
		/// Indicates which type of wall this instance represents.
		/// </summary>
		public WallType Type { get; private set; }




		#region Infrastructure

		#region CreateChangeInfo
		private static ChangeInfo CreateChangeInfo<TValue>( string name,
															ExcelChangeAction changeType,
															Func<Wall, TValue> getter,
															Action<Wall, TValue> setter,
															Action<Wall, TValue> setterCore = null,
															bool isUndoable = true,
															WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<Wall, TValue>( name,
												 changeType,
												 getter,
												 setter,
												 setterCore,
												 isUndoable,
												 permissionsRequired,
												 false );
		}
		#endregion // CreateChangeInfo

		#region CreateChangeInfos
		private static ChangeInfo[] CreateChangeInfos()
		{
			// create and populate array with change infos
			ChangeInfo[] infos = new ChangeInfo[ NextID ];

			// Each info sits at its property ID; the array has NextID slots, so a new property
			// needs a new ID below NextID.
			ChangeInfo.PopulateArray( infos, BorderID, CreateChangeInfo(
				"Border",
				ExcelChangeAction.ChartWallChange,
				d => d.Border,
				( d, v ) => d.Border = v ) );

			ChangeInfo.PopulateArray( infos, FillID, CreateChangeInfo(
				"Fill",
				ExcelChangeAction.ChartWallChange,
				d => d.Fill,
				( d, v ) => d.Fill = v ) );

			ChangeInfo.PopulateArray( infos, ThicknessID, CreateChangeInfo(
				"Thickness",
				ExcelChangeAction.ChartWallChange,
				d => d.Thickness,
				( d, v ) => d.Thickness = v ) );
			return infos;
		}
		#endregion // CreateChangeInfos

		#endregion // Infrastructure
	}
}
