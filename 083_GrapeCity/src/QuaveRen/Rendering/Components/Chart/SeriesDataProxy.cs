using System;
using System.Collections;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart
{
	/// <summary>
	/// Base class which works with series data.
	/// </summary>
	internal class SeriesDataProxy : ISeriesDataProvider
	{
		/// <summary>
		/// DataProvider specific for current plot.
		/// </summary>
		private ISeriesDataProvider dataProvider = NullDataProvider.Instance;
		/// <summary>
		/// Gets or sets DataProvider specific for current plot.
		/// </summary>
		/// <returns>DataProvider specific for current plot if it is initialized. Otherwise, returns null.</returns>
        public ISeriesDataProvider DataProvider
		{
			get
			{
                if (!dataProvider.Equals(NullDataProvider.Instance))
				    return dataProvider;
                return null;
			}
			set
			{
                // Stores the shared empty provider instead of null, so the members below need no
                // null checks.
                dataProvider = (value == null) ? NullDataProvider.Instance : value;
			}
		} 

		/// <summary>
		/// For internal use.
		/// Make DataProxy with passed data provider.
		/// </summary>
		/// <param name="dataProvider">Data provider which data are reveal through this object.</param>
		public	SeriesDataProxy(ISeriesDataProvider dataProvider)
		{			
			// Unlike the setter this stores null as given; a proxy built with null throws on Count
			// and the other members.
			this.dataProvider = dataProvider;
		}

		#region Data operations
		/// <summary>
		/// Get maximum and minimum values from source.
		/// </summary>
		/// <param name="minValue">Minimum value.</param>
		/// <param name="maxValue">Maximum value.</param>
		virtual internal void CalcMinMaxValue( out double minValue, out double maxValue )
		{
			// Starting values are the opposite extremes; with no non-empty items they come back
			// unchanged, so min > max marks "no data".
			maxValue = double.MinValue;
			minValue = double.MaxValue;
			int i = Count;
			while ( 0 <= --i )
				if ( !IsEmpty(i) ) 
				{
					double d = this[i];
					maxValue = d > maxValue ? d : maxValue;
					minValue = d < minValue ? d : minValue;
				}
		}

		/// <summary>
		/// Calculates aggregate function on the whole data.
		/// </summary>
		/// <param name="func">Function to calculate.</param>
		/// <returns>The result of the function.</returns>
		virtual internal double CalcAggValue( AggregateFunc func )
		{
			return CalcAggValue(func, 0, Count);
		}

		/// <summary>
		/// Calculates aggregate function at a part of the data.
		/// </summary>
		/// <param name="func">Function to calculate.</param>
		/// <param name="startPoint">First point index.</param>
		/// <param name="count">Number of points to be calculated.</param>
		/// <returns>The result of the function.</returns>
		virtual internal double CalcAggValue( AggregateFunc func, int startPoint, int count )
		{
			// Count returns the total number of items, empty ones included, and ignores startPoint
			// and count.
			if ( func == AggregateFunc.Count )
			{
				return Count;
			}

            double val = 0.0;
            // A negative start is treated as zero.
            startPoint = Math.Max(0, startPoint);
            // -1 means "to the end". Other counts are cut to what is left: 10 items, start 7,
            // count 5 gives 3.
            if (count == -1)
                count = Count - startPoint;
            else
				count = Math.Min(count, Count - startPoint );

            switch (func)
            {
                // With no non-empty points in range, Max returns Double.MinValue and Min returns
                // Double.MaxValue; Sum and PosSum return 0.
                case AggregateFunc.Max:
                    val = Double.MinValue;
                    for (int i = count - 1; 0 <= i; --i)
                        if (!IsEmpty(i + startPoint))
                            val = Math.Max( val, this[i + startPoint] );
                    break;
                case AggregateFunc.Min:
                    val = Double.MaxValue;
					for ( int i = count - 1; 0 <= i; --i )
                        if (!IsEmpty(i + startPoint))
                            val = Math.Min( val, this[i + startPoint] );
                    break;
                case AggregateFunc.Sum:
                	for (int i = count - 1; 0 <= i; --i)
                        if (!IsEmpty(i + startPoint))
                            val += this[i + startPoint];
                    break;
                // Negative values add nothing: 3, -2 and 4 give 7.
                case AggregateFunc.PosSum:
				    for ( int i = count - 1; 0 <= i; --i )
                        if (!IsEmpty(i + startPoint))
                            val += Math.Max( 0, this[i + startPoint] );
                    break;
            }
            // An AggregateFunc not handled above returns 0.
            return val;
		}
		#endregion

		#region ISeriesDataProvider members
		/// <summary>
		/// Count of data items.
		/// </summary>
		public int Count
		{
			get
			{
				return dataProvider.Count;
			}
		}

		/// <summary>
		/// Indexing value.
		/// </summary>
		public double this[int index]
		{
			get
			{
				return dataProvider[index];
			}
		}

		/// <summary>
		/// Indicates current data generation.
		/// If changed renderers will process all series data again.
		/// </summary>
		public int DataGeneration
		{
			get
			{
				return dataProvider.DataGeneration;
			}
		}

		/// <summary>
		/// Determines whether the data item is empty.
		/// </summary>
		/// <param name="index">Data item index.</param>
		/// <returns>True, if the index is out of range or the item is empty. Otherwise, false.</returns>
		public bool IsEmpty(int index)
		{
			// Out-of-range indexes count as empty instead of reaching the provider, so the
			// aggregate loops need no bounds check.
			if (0 > index || index >= Count)
				return true;

			return dataProvider.IsEmpty(index);
		}

		/// <summary>
		/// Determines is item null.		
		/// </summary>
		/// <param name="index">Data item index.</param>
		/// <returns>True, if item is null. Otherwise, false.</returns>
		public bool IsNull(int index)
		{
			// Null and empty are treated as the same thing here.
			return IsEmpty(index);
		}

        public bool IsDateTime { get { return dataProvider.IsDateTime; } }

		#endregion
	}

	/// <summary>
	/// Collection for holding DataProxy and providing several methods of handling its members.
	/// </summary>
	internal class DataProxyCollection : System.Collections.CollectionBase
	{
		// Summary:
		//     Adds an object to the end of the collection.
		//
		// Parameters:
		//   value:
		//     The object to be added to the end of the collection.
		//
		// Returns:
		//     The index at which the value has been added.
		public int Add(SeriesDataProxy anObject)
		{
			return this.List.Add(anObject);
		}
		
		// Summary:
		//     Removes the first occurrence of a specific object from the collection.
		//
		// Parameters:
		//   obj:
		//     The object to remove from the collection.
		public void Remove(SeriesDataProxy value)
		{
			this.List.Remove(value);
		}

		// Summary:
		//     Gets or sets the element at the specified index of this collection.
		//
		// Parameters:
		//   index:
		//     The zero-based index of the element to get or set.
		//
		// Returns:
		//     The element at the specified index of this collection.
		public SeriesDataProxy this[int index]
		{
			get
			{
				return (SeriesDataProxy)this.List[index];
			}
			set
			{
				this.List[index] = value;
			}
		}

		// Summary:
		//     Returns the zero-based index of the first occurrence of a value in the entire
		//     collection.
		//
		// Parameters:
		//   value:
		//     The object to locate in the collection. The value
		//     can be null.
		//
		// Returns:
		//     The zero-based index of the first occurrence of value within the entire collection,
		//     if found; otherwise, -1.
		public int IndexOf(SeriesDataProxy value)
		{
			return this.List.IndexOf(value);
		}
	}
}
