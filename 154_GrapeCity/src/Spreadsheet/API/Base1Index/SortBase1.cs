using System;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    /// <summary>
    /// Wraps a zero-based sort; the range and sort fields are wrapped, and an IRange passed in is
    /// converted back to zero-based.
    /// </summary>
    internal sealed class SortBase1 : ISort
    {
        private ISort _sort;

        public SortBase1(ISort sort)
        {
            _sort = sort;
        }

        /// <summary>
		/// Gets and sets whether the sort should be case sensitive.
		/// </summary>
		public bool MatchCase
		{
			get
			{
				return _sort.MatchCase;
			}
			set
			{
				_sort.MatchCase = value;
			}
		}
		
		/// <summary>
		/// Gets or sets the sort orientation
		/// </summary>
		public SortOrientation Orientation
		{
			get
			{
				return _sort.Orientation;
			}
			set
			{
				_sort.Orientation = value;
			}
		}
		
		/// <summary>
		/// Gets the range involved in the sort
		/// </summary>
		public IRange Rng
		{
			get
			{
				// Wrapped so that coordinates read from the sort range stay one-based.
				return new RangeBase1(_sort.Rng);
			}
		}
		
		/// <summary>
		/// Gets SortFields collection used to sort a range
		/// </summary>		
		public ISortFields SortFields
		{
			get
			{
				// Wrapped so that field indexes stay one-based.
				return new SortFieldsBase1(_sort.SortFields);
			}
		}
		
		/// <summary>
		/// Gets or sets the Chinese phonetic sorting. This property cannot be applied for English text.
		/// </summary>
		public SortMethod SortMethod
		{
			get
			{
				return _sort.SortMethod;
			}
			set
			{
				_sort.SortMethod = value;
			}
		}
		
		/// <summary>
		/// Gets or sets whether the first row is the header row in the specified range. 
		/// </summary>
		public YesNoGuess Header
		{
			get
			{
				return _sort.Header;
			}
			set
			{
				_sort.Header = value;
			}
        }
		
		/// <summary>
		/// Sorts the specified range according to all properties applied on the instance.
		/// </summary>
		public void Apply()
		{
			_sort.Apply();
        }
		
		/// <summary>
		/// Sets the range involved in the sort by Reference.
		/// </summary>
		/// <param name="rng">Specifies the range to be sorted. 
		/// <para>it must be a single range.</para>
		/// <para> Does not support overlapping ranges, full rows, or full columns.</para>
		/// </param>
		/// <exception cref="T:System.InvalidOperationException">Thrown when the range is invalid.</exception>   
		public void SetRange(Reference rng)
		{
			// References and strings carry their own addressing and pass through unchanged.
			_sort.SetRange(rng);
        }
		
		/// <summary>
		/// Sets the range involved in the sort by string.
		/// </summary>
		/// <param name="rng">Specifies the range to be sorted. 
		/// <para>it must be a single range.</para>
		/// <para> Only support A1 reference notation.</para>
		/// <para>Does not support overlapping ranges, full rows, or full columns.</para>
		/// </param>
		/// <exception cref="T:System.InvalidOperationException">Thrown when the range is invalid.</exception>   
		public void SetRange(string rng)
		{
			_sort.SetRange(rng);
		}
		
		/// <summary>
		/// Only the IRange overload converts, because IRange is the type that carries one-based
		/// coordinates here.
		/// </summary>
		public void SetRange(IRange rng)
		{
			//Since the Irange exposed to users are Base1 index, let's convert the source of the range to base0 index.
            _sort.SetRange(RangeBase1.Base1To0(rng));
        }
    }
}
