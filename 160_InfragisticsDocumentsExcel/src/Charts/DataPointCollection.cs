using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.Charts
{
	/// <summary>
	/// Represents a collection of <see cref="T:Infragistics.Documents.Excel.Charts.DataPoint" /> objects that have been defined for a series.
	/// </summary>
	/// <remarks>
	/// <para class="body">
	/// Note that the collection is read-only, as it is the point count and the assigned values that determine the number of data points, not the collection.
	/// However, the properties of <see cref="T:Infragistics.Documents.Excel.Charts.DataPoint" /> objects are writable.
	/// </para>
	/// <para class="note">
	/// <b>Note:</b> Certain properties may be ignored by charts that display a single point per series.
	/// It is therefore recommended that data points always be populated to have a correspondence between the number of points and the number of values.
	/// </para>
	/// </remarks>
	/// <seealso cref="P:Infragistics.Documents.Excel.Charts.Series.DataPoints" />
	/// <seealso cref="P:Infragistics.Documents.Excel.Charts.SingleSeriesGroup.DataPoints" />
	/// <seealso cref="T:Infragistics.Documents.Excel.Charts.DataPoint" />
	public class DataPointCollection : ChartObject, IEnumerable<DataPoint>
	{
		#region Member Variables

		private Dictionary< int, DataPoint > _deserializedDataPoints;
		private List< DataPoint > _dataPoints = new List< DataPoint >();
		private bool _synchronizePending;

		#endregion Member Variables

		#region Constructor

		internal DataPointCollection( IChartObject owner )
			: base( owner )
		{
		}

		#endregion // Constructor

		#region Base class overrides

		internal override bool IsReferencingAnythingInRegionImpl( Worksheet ws, WorksheetRegionAddress region )
		{
			foreach ( var dataPoint in this )
			{
				if ( dataPoint.IsReferencingAnythingInRegionImpl( ws, region ) )
					return true;
			}

			return false;
		}

		internal override void IterateFormulasImpl( Action< Sheet, Formula > callback )
		{
			foreach ( var dataPoint in this )
				dataPoint.IterateFormulasImpl( callback );
		}

		internal override void OnShiftRegionImpl( Action< IChartObject, object > callback, CellShiftOperation shiftOperation, ICellShiftOperationOverride operationOverride )
		{
			foreach ( var dataPoint in this )
				dataPoint.OnShiftRegionImpl( callback, shiftOperation, operationOverride );
		}

		internal override object UndoShiftImpl( object context )
		{
			List< UndoContext > undoContextList = context as List< UndoContext >;
			if ( null == undoContextList )
				return null;

			int countDelta = 0;
			List< UndoContext > newContextList = new List< UndoContext >();
			for ( int i = 0; i < undoContextList.Count; i++ )
			{
				UndoContext ctxt = undoContextList[ i ];
				bool wasDelete = ctxt._isDelete;

				int index = countDelta + ctxt._index;
				DataPoint[] dataPoints = ctxt._dataPoints;
				int count = dataPoints.Length;
				if ( wasDelete )
				{
					_dataPoints.InsertRange( index, dataPoints );
					countDelta += count;
				}
				else
				{
					_dataPoints.RemoveRange( index, count );
					countDelta -= count;
				}

				newContextList.Add( new UndoContext( ! wasDelete, index, dataPoints ) );
			}
			
			if ( newContextList.Count > 0 )
			{
				newContextList.TrimExcess();
				return newContextList;
			}

			return null;
		}		

		internal override void VerifyFormulasImpl( Worksheet removedWorksheet )
		{
			foreach ( var dataPoint in this )
				dataPoint.VerifyFormulasImpl( removedWorksheet );
		}

		#endregion // Base class overrides
			
		#region Properties

		#region Public

		#region Count

		/// <summary>
		/// Gets the number of <see cref="T:Infragistics.Documents.Excel.Charts.DataPoint" /> objects in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				if ( this._synchronizePending )
					this.SynchronizeFromSeriesValues();

				return this._dataPoints.Count;
			}
		}

		#endregion Count

		#region this[int]

		/// <summary>
		/// Gets the <see cref="T:Infragistics.Documents.Excel.Charts.DataPoint" /> at the specified index.
		/// </summary>
		/// <param name="index">The zero-based index of the <see cref="P:Infragistics.Documents.Excel.Charts.DataPointCollection.this[int]" /> to retrieve.</param>
		/// <returns>The requested <see cref="T:Infragistics.Documents.Excel.Charts.DataPoint" /></returns>
		/// <exception cref="T:System.IndexOutOfRangeException"><i>index</i> is out of range.</exception>
		public DataPoint this[ int index ]
		{
			get 
			{ 
				if ( this._synchronizePending )
					this.SynchronizeFromSeriesValues();

				if ( index < 0 || index >= this._dataPoints.Count )
					throw new IndexOutOfRangeException();

				return this._dataPoints[ index ];
			}
		}

		#endregion this[int]

		#endregion Public

		#region Internal

		#region Series

		internal Series Series { get { return this.Owner as Series; } }

		#endregion Series

		#endregion Internal

		#endregion Properties

		#region Methods

		#region Public

		#region Clear

		private void Clear()
		{
			this._dataPoints.Clear();
		}

		#endregion Clear

		#region Contains

		/// <summary>
		/// Determines whether the collection contains a specific element.
		/// </summary>
		/// <param name="item">The object to locate.</param>
		/// <returns>True if <i>item</i> is found in the collection; otherwise, false.</returns>
		public bool Contains( DataPoint item )
		{
			if ( this._synchronizePending )
				this.SynchronizeFromSeriesValues();

			return this._dataPoints.Contains( item );
		}

		#endregion Contains

		#region GetEnumerator

		/// <summary>
		/// Returns an enumerator for the collection.
		/// </summary>
		/// <returns>An enumerator for the collection.</returns>
		public IEnumerator< DataPoint > GetEnumerator()
		{
			if ( this._synchronizePending )
				this.SynchronizeFromSeriesValues();

			return this._dataPoints.GetEnumerator();
		}

		#endregion GetEnumerator

		#region IndexOf

		/// <summary>
		/// Returns the index of the specified item in the collection, or -1 if the item was not found.
		/// </summary>
		/// <param name="item">The object to locate</param>
		/// <returns>The zero-based index of the item, or -1 if the item was not found.</returns>
		public int IndexOf( DataPoint item )
		{
			if ( this._synchronizePending )
				this.SynchronizeFromSeriesValues();

			return this._dataPoints.IndexOf( item );
		}

		#endregion IndexOf

		#endregion Public

		#region Internal

		#region OnSeriesShift

		internal void OnSeriesShift(
			int totalPointsExpected,
			List< Tuple< bool, int, int > > changeRanges,
			Action< IChartObject, object > callback )
		{
			while ( this.Count < totalPointsExpected )
			{
				this._dataPoints.Add( new DataPoint( this ) );
			}

			if ( this._dataPoints.Count > totalPointsExpected )
			{
				this._dataPoints.RemoveRange(
					totalPointsExpected,
					this._dataPoints.Count - totalPointsExpected );
			}

			var countDelta = 0;
			var changes = new List< DataPoint >();
			var undoContexts = new List< UndoContext >();
			for ( int i = 0; i < changeRanges.Count; i++ )
			{
				Tuple< bool, int, int > changeRange = changeRanges[ i ];
				bool isDelete = changeRange.Item1;
				int index = countDelta + changeRange.Item2;
				int repeatCount = changeRange.Item3;

				for ( int j = index; repeatCount > 0; repeatCount-- )
				{
					changes.Add( isDelete ? this._dataPoints[ j++ ] : new DataPoint( this ) );
				}

				if ( isDelete )
				{
					this._dataPoints.RemoveRange( index, changes.Count );
					countDelta -= changes.Count;
				}
				else
				{
					this._dataPoints.InsertRange( index, changes );
					countDelta += changes.Count;
				}

				undoContexts.Add( new UndoContext( isDelete, index, changes.ToArray() ) );
				changes.Clear();
			}

			if ( undoContexts.Count > 0 )
			{
				undoContexts.TrimExcess();
				callback( this, undoContexts );
			}
		}

		#endregion OnSeriesShift

		#region SynchronizeFromSeriesValues

		internal void SynchronizeFromSeriesValues()
		{
			Series series = this.Series;

			Workbook workbook = this.Workbook;
			if ( workbook == null || workbook.IsLoading )
			{
				this._synchronizePending = true;
				return;
			}
			this._synchronizePending = false;

			if ( series == null )
				return;

			if ( series.ChartType == ChartType.Treemap &&
				this.SynchronizeFromSeriesValues_Treemap( series ) )
				return;

			SeriesValues seriesValues = series.Values;
			if ( seriesValues == null )
			{
				this.Clear();
				return;
			}

			var values = seriesValues.GetValues();
			if ( values == null || values.Length == 0 )
			{
				this.Clear();
				return;
			}

			if ( this.Count > values.Length )
			{
				this._dataPoints.RemoveRange( values.Length, this.Count - values.Length );
				return;
			}

			while ( this.Count < values.Length )
			{
				this._dataPoints.Add( new DataPoint( this ) );
			}
		}

		private bool SynchronizeFromSeriesValues_Treemap( Series series )
		{
			return this.InitializeDataPoints_Treemap( series, false );
		}

		#endregion SynchronizeFromSeriesValues

		#region ToArray

		internal DataPoint[] ToArray()
		{
			if ( this._synchronizePending )
				this.SynchronizeFromSeriesValues();

			return this._dataPoints.ToArray();
		}

		#endregion ToArray

		#endregion Internal

		#endregion Methods

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			if ( this._synchronizePending )
				this.SynchronizeFromSeriesValues();

			return this._dataPoints.GetEnumerator();
		}

		#endregion IEnumerable

		#region Deserialize Methods

		internal void DeserializeDataPoints()
		{
			if ( this._deserializedDataPoints != null )
			{
				Series series = this.Owner as Series;
				if ( series != null && 
					series.ChartType == ChartType.Treemap &&
					series.XValues != null &&
					this.InitializeDataPoints_Treemap( series, true ) )
					return;

				object[] values = series != null && series.Values != null ?
											series.Values.GetValues() : new object[ 0 ];

				this._dataPoints = new List<DataPoint>( values.Length );

				for ( int i = 0; i < values.Length; i++ )
				{
					DataPoint point = null;
					this._deserializedDataPoints.TryGetValue( i, out point );

					if ( point == null )
						point = new DataPoint( this );
					else
						point.Initialize( this );

					this._dataPoints.Add( point );
				}

				this._deserializedDataPoints = null;
			}
		}

		internal bool InitializeDataPoints_Treemap( Series series, bool isDeserializing )
		{
			// Get the string array values of the treemap nodes
			GetXValuesResult xValuesRes =
				series.XValues != null ? series.XValues.GetXValues() : null;

			if ( xValuesRes == null || xValuesRes.DataType != XValuesDataType.StringArray )
				return false;

			var arrList = new List< string >();

			// Utility method to return the first non-empty string in a given array position
			// by re-iterating backwards to find a non-empty string
			Func< List<XValue>, int, string > firstNonEmptyElement =
				( List<XValue> xValList, int index ) =>
				{
					for ( int i = index; i >= 0; i-- )
					{
						XValue xVal = xValList[ i ];
						string firstElement = xVal.StringArrayValue[ 0 ];

						if ( !string.IsNullOrEmpty( firstElement ) )
							return firstElement;
					}

					return null;
				};

			// Iterate through each XValue, collecting its node strings once they
			// stop matching those of the previous XValue
			for ( int i = 0; i < xValuesRes.Values.Count; i++ )
			{
				XValue curVal = xValuesRes.Values[ i ];
				XValue prevVal = i > 0 ? xValuesRes.Values[ i - 1 ] : null;

				bool notReferencingSameAsPrevious = true;
				int stopIndex = curVal.StringArrayValue.Length - 1;

				// Iterate new array
				for ( int j = 0; j < curVal.StringArrayValue.Length; j++ )
				{
					string curStrVal = curVal.StringArrayValue[ j ];
					if ( string.IsNullOrEmpty( curStrVal ) )
					{
						if ( j > 0 )
							continue;

						// Workaround for if the first element in not a string value
						// due to how chart first inits RootNode
						curStrVal = firstNonEmptyElement( xValuesRes.Values, i );
					}

					if ( prevVal != null && j < stopIndex )
					{
						string prevStrVal = prevVal.StringArrayValue[ j ];

						bool isSameAsLast = string.Equals(
							curStrVal, prevStrVal,
							StringComparison.InvariantCulture );

						if ( notReferencingSameAsPrevious && !isSameAsLast )
						{
							notReferencingSameAsPrevious = false;
						}

						if ( !notReferencingSameAsPrevious )
						{
							arrList.Add( curStrVal );
						}
					}
					else
					{
						arrList.Add( curStrVal );
					}
				}
			}

			Dictionary< int, DataPoint > deserializedDataPoints =
				isDeserializing ? this._deserializedDataPoints : this.GetExistingDataPoints();

			this._dataPoints = new List< DataPoint >( arrList.Count );

			// Reuse the existing data points by index where possible
			for ( int i = 0; i < arrList.Count; i++ )
			{
				DataPoint point = null;
				if ( deserializedDataPoints != null )
					deserializedDataPoints.TryGetValue( i, out point );
				
				// Create new DataPoint if we can't re-use
				if ( point == null )
					point = new DataPoint( this );
				else
					point.Initialize( this );

				this._dataPoints.Add( point );
			}

			if ( isDeserializing )
				this._deserializedDataPoints = null;

			return true;
		}

		private Dictionary< int, DataPoint > GetExistingDataPoints()
		{
			var existDataPoints = new Dictionary< int, DataPoint >();

			if ( this._dataPoints == null )
				return existDataPoints;

			for ( int i = 0; i < this._dataPoints.Count; i++ )
				existDataPoints.Add( i, this._dataPoints[ i ] );

			return existDataPoints;
		}

		internal void InitializeDataPoints( Dictionary< int, DataPoint > dataPoints )
		{
			this._deserializedDataPoints =
				new Dictionary< int, DataPoint >( dataPoints.Count );

			foreach ( var item in dataPoints )
			{
				item.Value.Initialize( this );
				this._deserializedDataPoints.Add( item.Key, item.Value );
			}
		}
		#endregion

		#region Workbook Deserialization Methods

		internal void OnWorkbookLoaded()
		{
			Sheet sheet = this.Sheet;

			// Deserialize added DataPoints 
			this.DeserializeDataPoints();
		}

		#endregion

		#region UndoContext struct

		private struct UndoContext
		{
			internal readonly bool _isDelete;
			internal readonly int _index;
			internal readonly DataPoint[] _dataPoints;

			internal UndoContext( bool isDelete, int index, DataPoint[] dataPoints )
			{
				this._isDelete = isDelete;
				this._index = index;
				this._dataPoints = dataPoints;
			}
		}

		#endregion UndoContext struct
	}
}
