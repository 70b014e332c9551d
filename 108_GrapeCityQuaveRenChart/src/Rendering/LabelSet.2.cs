/*
 * Resolves the LabelSet for a data index. An optional IItemLookup supplies sets per index, and
 * Default is used when there is no lookup or when it returns null or an empty set. Marker and
 * ChartObject read and write the default set.
 */
#region Using Directives

using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Objects;

#endregion

namespace GrapeCity.QuaveRen.Chart.Rendering
{
	internal class Labels
	{
		// Constructors

		public Labels()
		{
			this.Default = null;
		}

		// Properties

		public LabelSet Default
		{
			get
			{
				return this.defaultSet;
			}
			set
			{
				// Default is never null: assigning null installs a new empty LabelSet, which the
				// constructor relies on.
				this.defaultSet = (value == null) ? new LabelSet() : value;
			}
		}

		public DataPointMarker Marker
		{
			get
			{
				return this.defaultSet.Marker;
			}
			set
			{
				this.defaultSet.Marker = value;
			}
		}

		public ChartObjectBase ChartObject
		{
			get
			{
				return this.defaultSet.ChartObject;
			}
			set
			{
				this.defaultSet.ChartObject = value;
			}
		}
		// indexer

		[System.Runtime.CompilerServices.IndexerName("Item")]
		public LabelSet this[int i]
		{
			get
			{
				LabelSet l = this.Find(i);
				return (l != null && (!l.IsEmpty)) ? l : this.Default;
			}
		}

		/// <summary>
		/// Looks only at the lookup, so a ChartObject set on Default does not count.
		/// </summary>
		public bool HasChartObject(int index)
		{
			LabelSet l = this.Find(index);
			return l != null && l.ChartObject != null;
		}

		public IItemLookup Lookup
		{
			get
			{
				return this.lookup;
			}
			set
			{
				this.lookup = value;
			}
		}

		public bool HasLookup
		{
			get
			{
				return this.lookup != null;
			}
		}

		// Methods

		private LabelSet Find(int index)
		{
			return (this.lookup != null) ? this.lookup.GetItem(index) : null;
		}

		// Fields

		private LabelSet defaultSet;
		private IItemLookup lookup;
	}

	internal class SeriesLabels : Labels
	{
	}
}
