namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;


	/// <summary>
	/// Represents a rank conditional format.
	/// </summary>
	/// <seealso cref="RankConditionalFormat"/>
	/// <seealso cref="IConditionalFormatCollection.AddRankFormat(ICollection{WorksheetRegion}, FormatConditionTopBottom, int)"/>
	public sealed class RankConditionalFormat : ConditionalFormatBase
	{
		#region Member Variables

		internal const string TopBottomPropertyName = "TopBottom";
		internal const string IsPercentPropertyName = "IsPercent";
		internal const string RankPropertyName = "Rank";

		internal const int DefaultRankValue = 10;

		/// <summary>
		/// These IDs index into _ChangeInfos, and NextID sizes that array, so a new property needs
		/// a new ID placed before NextID.
		/// </summary>
		private const int IsPercentID = 0;
		private const int RankID = 1;
		private const int TopBottomID = 2;
		private const int NextID = 3;

		private static readonly ChangeInfo[] _ChangeInfos = CreateChangeInfos();

		bool _isPercent;

		int _rank;

		Infragistics.Documents.Excel.ConditionalFormatting.FormatConditionTopBottom _topBottom;

		private ValueCache _matchingValueCache;
		#endregion Member Variables

		#region Constructor

		private RankConditionalFormat()
		{
		}

		internal RankConditionalFormat(IList<WorksheetRegion> regions, FormatConditionTopBottom topBottom = FormatConditionTopBottom.Top, int rank = DefaultRankValue)
			: base(regions, FormatConditionType.Rank)
		{
			_topBottom = topBottom;
			_rank = rank;
		}
		#endregion Constructor

		#region Base Class Overrides

		#region CreateInstance
		internal override ConditionBase CreateInstance()
		{
			return new RankConditionalFormat();
		} 
		#endregion	// CreateInstance

		#region DirtyCachedValues
		internal override void DirtyCachedValues()
		{
			// The base cache also holds the computed percentile. Clearing both makes the next
			// MeetsCriteria call rebuild from the current cell values.
			base.DirtyCachedValues();

			// Dropping the value cache makes the next rank test rebuild it from the current region
			// contents.
			this._matchingValueCache = null;
		} 
		#endregion	// DirtyCachedValues

		#region InitializeFrom
		internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
		{
			base.InitializeFrom(source, keepSourceFormatting);

			RankConditionalFormat debc = source as RankConditionalFormat;
			Debug.Assert(debc != null, "source RankConditionalFormat is null!");

			this._isPercent = debc._isPercent;
			this._rank = debc._rank;
			this._topBottom = debc._topBottom;
		}
		#endregion	// InitializeFrom

		#region NotificationType
		internal override FormatConditionNotificationType NotificationType
		{
			get { return FormatConditionNotificationType.WhenCellInRegionChanges; }
		} 
		#endregion	// FormatConditionNotificationType

		#region RequiresCellReference
		internal override bool RequiresCellReference
		{
			// Only the count-based rank needs a cell reference. The percent form compares against
			// one percentile shared by the whole region.
			get { return !this.IsPercent; }
		} 
		#endregion	// RequiresCellReference
		#endregion Base Class Overrides

		#region Properties

		#region IsPercent

		/// <summary>
		/// Returns or sets a value indicating if rank conditional is a percentage.
		/// </summary>
		public bool IsPercent
		{
			get { return this._isPercent; }
			set
			{
				if (value != this._isPercent)
					_ChangeInfos[IsPercentID].UpdateField(this, ref this._isPercent, value);
			}
		} 
		#endregion	// IsPercent

		#region Rank

		/// <summary>
		/// Returns or sets the rank number.
		/// </summary>
		public int Rank
		{
			get { return this._rank; }
			set
			{
				if (value != this._rank)
					_ChangeInfos[RankID].UpdateField(this, ref this._rank, value);
			}
		} 
		#endregion	// Rank

		#region TopBottom

		/// <summary>
		/// Returns or sets a value specifying if cells to be ranked are on the top or the bottom.
		/// </summary>
		public FormatConditionTopBottom TopBottom
		{
			get { return this._topBottom; }
			set
			{
				if (value != this._topBottom)
					_ChangeInfos[TopBottomID].UpdateField(this, ref this._topBottom, value);
			}
		}
		#endregion	// TopBottom

		#endregion Properties

		#region Methods

		#region MeetsCriteria
		internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.RefBase cellRef)
		{
			bool matches = false;
			if (this.IsPercent)
			{
				double cellDblValue = ConditionBase.GetComparableCellValue(this.Workbook, cellValue);

				if (double.IsNaN(cellDblValue))
					return ConditionMatchResult.NoMatch;

                // NaN means the percentile has not been computed since the cache was last dirtied.
                // It is computed once and reused for every cell in the regions.
                double percentile = this.CachedValue;       // returns NaN unless CachedValue was set

				// compute it
				if (double.IsNaN(percentile))
				{
					// Rank is read as a whole-number percent here, so a Rank of 10 becomes 0.1.
					double percent = this.Rank / 100.0d;
					double usePercent = this.TopBottom == FormatConditionTopBottom.Top ? 1 - percent : percent;

					percentile = Utilities.CalculatePercentile(
						this.Workbook,
						usePercent,
						this.Regions);

					// cache the result
					this.CachedValue = percentile;
				}

				// Negative infinity means no percentile could be produced for the regions, so no
				// cell can match.
				if (double.IsNegativeInfinity(percentile))
					return ConditionMatchResult.NoMatch;

				switch (this.TopBottom)
				{
					case FormatConditionTopBottom.Top:
						matches = cellDblValue >= percentile;
						break;
					case FormatConditionTopBottom.Bottom:
						matches = cellDblValue <= percentile;
						break;
				}

			}
			else
			{
				// test the value against the rank. this would be the top x values or bottom x values.
				// we will create a sorted list of all the values, take the appropriate section from that list
				// and save it in a hash table for later look-ups. the reason for this is that sorting the 
				// values and getting the proper range of values is expensive, so we'll do it once when the 
				// dormula is first evaluated against a cell.
				// also - i'm calling TrimExcess to shrink the size of the collections. because I expect that
				// these collections will potentially have a lot of elements, it is worthwhile to try to keep
				// the allocated memory to the minimum needed.
				if (this._matchingValueCache == null)
					this._matchingValueCache = new ValueCache(this);

				double value;
				// Cells that cannot be read as numbers are never ranked, so they never match.
				if (!Utilities.TryConvertToCalcDouble(cellValue, this.Workbook, this.Workbook.CultureResolved, false, out value))
					return ConditionMatchResult.NoMatch;

				matches = this._matchingValueCache.Matches(value);
			}


			if (!matches)
				return ConditionMatchResult.NoMatch;

			return ConditionMatchResult.Match;
		}

		#region ValueCache
		private class ValueCache
		{
			private HashSet<double> _valueHash;

			#region Constructor
			internal ValueCache(RankConditionalFormat cf)
			{
				Workbook wbk = cf.Workbook;
				var culture = wbk.CultureResolved;
				List<double> comparables = new List<double>();


				// Empty cells and values that are not numeric are skipped, so they take no rank
				// position.
				foreach (var value in cf.Regions.GetCellValues(true))
				{
					double d;
					if (value != null && Utilities.TryConvertToCalcDouble(value, wbk, culture, false, out d))
						comparables.Add(d);
				}

				// Sorting is ascending, so the top N sit at the end of the list and the bottom N
				// at the start.
				comparables.Sort();

				// put the values in the hash table
				// iterate the list and pick out the values that match the rank specification
				bool isBottom = cf.TopBottom == FormatConditionTopBottom.Bottom;
				// With 5 values and Rank 3, Top takes indexes 2..4 and Bottom takes 0..2. A Rank
				// larger than the count is clamped to the whole list, and a Rank of 0 or less
				// leaves the range empty.
				int startAt = Math.Max(0, isBottom ? 0 : comparables.Count - cf.Rank);
				int endAt = Math.Min(comparables.Count - 1, isBottom ? cf.Rank - 1 : comparables.Count - 1);

				// The slice is stored by value. Every cell equal to a value in the slice matches,
				// so ties with a boundary value are highlighted too.
				this._valueHash = new HashSet<double>();
				for (int i = startAt; i <= endAt; i++)
					this._valueHash.Add(comparables[i]);

				// optimize for space
				this._valueHash.TrimExcess();
			} 
			#endregion	// Constructor

			#region Methods

			internal bool Matches(double cellValue)
			{
				return this._valueHash.Contains(cellValue);
			}

			#endregion	// Methods

			#region Properties

			#region Count

			internal int Count
			{
				get { return this._valueHash.Count; }
			}
			#endregion	// Count

			#endregion	// Properties

		}	// end of class ValueCache
		#endregion	// ValueCache
		#endregion // MeetsCriteria

		#region CreateChangeInfo<TValue>
		private static ChangeInfo CreateChangeInfo<TValue>(string name, Func<RankConditionalFormat, TValue> getter,
			Action<RankConditionalFormat, TValue> setter, Action<RankConditionalFormat, TValue> setterCore = null,
			bool isUndoable = true, WorksheetPermissions permissionsRequired = WorksheetPermissions.FormatCells)
		{
			return new ChangeInfo<RankConditionalFormat, TValue>(name, ExcelChangeAction.ConditionalFormat, getter, setter, setterCore, isUndoable, permissionsRequired);
		} 
		#endregion	// CreateChangeInfo<TValue>

		#region CreateChangeInfos
		private static ChangeInfo[] CreateChangeInfos()
		{
			// The array is sized by NextID and filled by ID, so each property's undo and change
			// info can be found by its ID.
			ChangeInfo[] retVal = new ChangeInfo[NextID];

			ChangeInfo.PopulateArray(retVal, IsPercentID,
				CreateChangeInfo(IsPercentPropertyName, d => d.IsPercent,
													(d, v) => d.IsPercent = v));

			ChangeInfo.PopulateArray(retVal, RankID,
				CreateChangeInfo(RankPropertyName, d => d.Rank,
													(d, v) => d.Rank = v));

			ChangeInfo.PopulateArray(retVal, TopBottomID,
				CreateChangeInfo(TopBottomPropertyName, d => d.TopBottom,
													(d, v) => d.TopBottom = v));

			return retVal;
		} 
		#endregion	// CreateChangeInfos

		#endregion Methods
	}
}
