/*
 * Wraps a model column grouping for a bindable list and exposes its Name through a wrapper of the
 * grouping's dynamic columns. That wrapper is created on first use. Renaming notifies the owning
 * collection so bound controls refresh that item, and an explicit cast returns the wrapped model
 * object.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	internal sealed class DesignColumnGrouping
	{
		private ColumnGrouping _realColumnGrouping;
		private DesignColumnGroupingCollection _owner;
		private readonly ReportItem _reportItem;

		public const string DisplayMemberPropertyName = "Name";

		public DesignColumnGrouping(ColumnGrouping rowGrouping, DesignColumnGroupingCollection owner, ReportItem reportItem)
		{
			_realColumnGrouping = rowGrouping;
			_owner = owner;
			_reportItem = reportItem;
		}

		private DesignDynamicColumnsRows _dynamicColumnsRows;

		public DesignDynamicColumnsRows DynamicColumnsRows
		{
			get
			{
				if (_dynamicColumnsRows == null)
				{
					// Created once on first use and reused, so later reads see the same wrapper.
					_dynamicColumnsRows = new DesignDynamicColumnsRows(_realColumnGrouping.DynamicColumns, _reportItem);
				}
				return _dynamicColumnsRows;
			}
		}

		public string Name
		{
			get { return DynamicColumnsRows.Grouping.Name; }
			set
			{
				// Equal names are skipped, so no change event is raised for an edit that changes
				// nothing.
				if (DynamicColumnsRows.Grouping.Name != value)
				{
					DynamicColumnsRows.Grouping.Name = value;
					RaiseItemChanged();
				}
			}
		}

		private void RaiseItemChanged()
		{
			if (_owner != null)
				_owner.NotifyListItemChanged(this);
		}

		/// <summary>
		/// The collection uses this cast to put the model object, not the wrapper, into the model
		/// collection.
		/// </summary>
		public static explicit operator ColumnGrouping(DesignColumnGrouping designColumnGrouping)
		{
			return designColumnGrouping._realColumnGrouping;
		}
	}
}
