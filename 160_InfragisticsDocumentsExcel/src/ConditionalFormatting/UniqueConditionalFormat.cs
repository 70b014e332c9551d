namespace Infragistics.Documents.Excel.ConditionalFormatting
{
	using System;
	using System.Collections.Generic;
	using System.Linq;


	/// <summary>
	/// Represents a unique conditional format.
	/// </summary>
	/// <seealso cref="UniqueConditionalFormat"/>
	/// <seealso cref="IConditionalFormatCollection.AddUniqueFormat(ICollection{WorksheetRegion})" />
	public sealed class UniqueConditionalFormat : ConditionalFormatBase
	{
		#region Constants

		internal const string UniquePropertyName = "Unique";

		#endregion Constants

		#region Nested Classes

		/// <summary>
		/// Records which cell values occur more than once in the regions. Strings are compared
		/// ignoring case in the current culture, and all other values use default equality.
		/// </summary>
		internal class DuplicateValueHolder
		{
			HashSet<string> _stringHash;
			HashSet<object> _nonStringHash;

			// Now that we are comparing strings with StringComparer.CurrentCultureIgnoreCase, we can't look at the difference in the 
			// count of the two hashes to determine which string holds the duplicates. It will always find one match. Normally this 
			// worked since the number of distinct strings is expected to be larger than the number of distinct other objects, but 
			// this is not always the case and not guaranteed. Instead of relying on the difference in the hash sizes, we will store
			// booleans to indicate which hash contains the duplicates.
			bool _stringHashContainsDuplicates;
			bool _nonStringHashContainsDuplicates;

			internal DuplicateValueHolder(IEnumerable<WorksheetRegion> regions)
			{
				// Now sort the strings by the unique ignoring the case.
				var stringsWithMatches = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
				var otherValuesWithMatches = new HashSet<object>();

				var stringUniques = new HashSet<string>(StringComparer.CurrentCultureIgnoreCase);
				var otherValueUniques = new HashSet<object>();

				foreach (var value in regions.GetCellValues(true))
				{
					// Blank cells are ignored, so they neither count as duplicates nor make other
					// values duplicates.
					if (value == null)
						continue;

					string stringValue = value as string;

					if (stringValue != null)
					{
						// The first sighting of a value goes into the uniques set. Any later
						// sighting moves it into the matches set.
						if (stringUniques.Contains(stringValue))
						{
							stringsWithMatches.Add(stringValue);
						}

						else
						{
							stringUniques.Add(stringValue);
						}
					}
					else
					{
						if (otherValueUniques.Contains(value))
						{
							otherValuesWithMatches.Add(value);
						}

						else
						{
							otherValueUniques.Add(value);
						}
					}
				}

				// This removes repeated values, so the uniques sets end up holding only values
				// seen exactly once.
				foreach (string value in stringsWithMatches)
				{
					stringUniques.Remove(value);
				}

				foreach (object value in otherValuesWithMatches)
				{
					otherValueUniques.Remove(value);
				}

				// Only the smaller of the two sets is kept to save memory. The flag records which
				// one was kept, because the set sizes cannot tell them apart later. For example, 8
				// single strings and 2 repeated strings keep the repeated set, with the flag true.
				_stringHashContainsDuplicates = stringsWithMatches.Count <= stringUniques.Count;

				if (_stringHashContainsDuplicates)
				{
					_stringHash = stringsWithMatches;
				}
				else
				{
					_stringHash = stringUniques;
				}

				_nonStringHash = otherValuesWithMatches.Count <= otherValueUniques.Count ? otherValuesWithMatches : otherValueUniques;
				// The same rule as for strings: the smaller set is kept, and the flag records
				// whether it holds the duplicates.
				_nonStringHashContainsDuplicates = otherValuesWithMatches.Count <= otherValueUniques.Count;

				// also trim the hash tables. it's important that we keep the allocated memory
				// to a minimum because it can be a large data structure
				_stringHash.TrimExcess();
				_nonStringHash.TrimExcess();
			}

			internal bool IsDuplicate(object cellValue)
			{
				string stringValue = cellValue as string;

				// Strings are looked up only in the string set and all other values in the
				// non-string set, so the number 1 and the text "1" never count as duplicates of
				// each other.
				bool contains = stringValue != null
					? _stringHash.Contains(stringValue)
					: _nonStringHash.Contains(cellValue);

				if (stringValue == null)
				{
					// if CONTAINS == _NonStringHashContainsDuplicates then it is unique
					return _nonStringHashContainsDuplicates == contains;
				}
				else
				{
					// Found in a duplicates set, or missing from a uniques set, both mean the
					// value repeats.
					return _stringHashContainsDuplicates == contains;
				}
			}
		} 
		#endregion	// Nested Classes

		#region Member Variables

		private DuplicateValueHolder _duplicateValues;

		#endregion Member Variables

		#region Constructor

		private UniqueConditionalFormat()
		{
		}

		internal UniqueConditionalFormat(IList<WorksheetRegion> regions)
			: base(regions, FormatConditionType.UniqueValues)
		{

		}
		#endregion Constructor

		#region Properties

		#region NotificationType
		internal override FormatConditionNotificationType NotificationType
		{
			get { return FormatConditionNotificationType.WhenCellInRegionChanges; }
		}
		#endregion	// NotificationType

		#region TestsNumbers
		internal override bool TestsNumbers
		{
			get { return false; }
		} 
		#endregion	// TestsNumbers

		#region TestsStrings
		internal override bool TestsStrings
		{
			get { return true; }
		} 
		#endregion	// TestsStrings

		#endregion Properties

		#region Methods

		#region CreateInstance

		internal override ConditionBase CreateInstance()
		{
			return new UniqueConditionalFormat();
		} 
		#endregion	// CreateInstance

		#region InitializeFrom
		internal override void InitializeFrom(ConditionBase source, bool keepSourceFormatting)
		{
			base.InitializeFrom(source, keepSourceFormatting);
		}
		#endregion	// InitializeFrom

		#region MeetsCriteria
		internal override ConditionMatchResult MeetsCriteria(object cellValue, int rowIndex, int columnIndex, Infragistics.Documents.Excel.FormulaUtilities.CalcEngine.RefBase cellRef)
		{
			// An empty cell is never unique.
			if (cellValue == null)
				return ConditionMatchResult.NoMatch;

			// Built lazily and shared by all cells until the region contents change or the rule is
			// removed.
			if (this._duplicateValues == null)
				this._duplicateValues = new DuplicateValueHolder(this.Regions);

			if (this._duplicateValues.IsDuplicate(cellValue))
				return ConditionMatchResult.NoMatch;

			return ConditionMatchResult.Match;
		} 
		#endregion	// MeetsCriteria

		#region OnCellInRegionChanged
		internal override void OnCellInRegionChanged()
		{
			base.OnCellInRegionChanged();
			// This forces the duplicate table to be rebuilt from the new cell values on the next
			// test.
			this._duplicateValues = null;
		} 
		#endregion	// OnCellInRegionChanged

		#region OnRemoved
		internal override void OnRemoved()
		{
			base.OnRemoved();
			this._duplicateValues = null;
		} 
		#endregion	// OnRemoved
		#endregion Methods
	}
}
