/*
 * Holds one grouping: a required grouping field plus an optional sort, filter and date mode. All
 * four are fixed in the constructor and have private setters, so they cannot be reassigned from
 * outside after construction.
 */
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;

using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
	public class _GroupingDefinition : IDataFieldQueryGroupingDefinition, IQueryGroupingDefinition
	{
		private IDataFieldDefinition groupingFieldDefinition;

		private ISortDefinition sortDefinition;

		private IFilterDefinition filterDefinition;

		/// <summary>
		/// Stays null when the caller supplies no date mode.
		/// </summary>
		private DateMode? dateMode;

		/// <summary>
		/// Only the grouping field is required; sort and filter default to null and `dateMode` to
		/// no value.
		/// </summary>
		public _GroupingDefinition(IDataFieldDefinition groupingFieldDefinition, ISortDefinition sortDefinition = null, IFilterDefinition filterDefinition = null, DateMode? dateMode = default(DateMode?))
		{
			_groupingFieldDefinition = groupingFieldDefinition;
			_filterDefinition = filterDefinition;
			_sortDefinition = sortDefinition;
			_dateMode = dateMode;
		}

		public IDataFieldDefinition _groupingFieldDefinition
		{
			get
			{
				return groupingFieldDefinition;
			}
			private set
			{
				groupingFieldDefinition = value;
			}
		}

		public ISortDefinition _sortDefinition
		{
			get
			{
				return sortDefinition;
			}
			private set
			{
				sortDefinition = value;
			}
		}

		public IFilterDefinition _filterDefinition
		{
			get
			{
				return filterDefinition;
			}
			private set
			{
				filterDefinition = value;
			}
		}

		public DateMode? _dateMode
		{
			get
			{
				return dateMode;
			}
			private set
			{
				dateMode = value;
			}
		}
	}
}
