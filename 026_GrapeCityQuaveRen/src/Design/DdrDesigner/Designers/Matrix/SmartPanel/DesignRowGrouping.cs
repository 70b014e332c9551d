/*
 * Row-side counterpart of the column grouping wrapper. It wraps a model row grouping and reads and
 * writes its Name through the grouping of the dynamic rows. On an actual rename it notifies its
 * owning collection so bound lists refresh that entry. The explicit cast returns the wrapped model
 * object.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	internal sealed class DesignRowGrouping
	{
		private RowGrouping _realRowGrouping;
		private DesignRowGroupingCollection _owner;
		private readonly ReportItem _reportItem;

		public const string DisplayMemberPropertyName = "Name";

		public DesignRowGrouping(RowGrouping rowGrouping, DesignRowGroupingCollection owner, ReportItem reportItem)
		{
			_realRowGrouping = rowGrouping;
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
					// Built over the dynamic rows once, then reused for every later Name access.
					_dynamicColumnsRows = new DesignDynamicColumnsRows(_realRowGrouping.DynamicRows, _reportItem);
				}
				return _dynamicColumnsRows;
			}
		}

		public string Name
		{
			get { return DynamicColumnsRows.Grouping.Name; }
			set
			{
				if (DynamicColumnsRows.Grouping.Name != value)
				{
					DynamicColumnsRows.Grouping.Name = value;
					RaiseItemChanged();
				}
			}
		}

		private void RaiseItemChanged()
		{
			// A wrapper made without an owner still renames but raises no change notice.
			if (_owner != null)
				_owner.NotifyListItemChanged(this);
		}

		public static explicit operator RowGrouping(DesignRowGrouping designRowGrouping)
		{
			return designRowGrouping._realRowGrouping;
		}
	}
}
