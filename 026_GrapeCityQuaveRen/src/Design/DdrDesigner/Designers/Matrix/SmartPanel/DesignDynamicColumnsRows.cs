/*
 * Gives the binding UI a view of a dynamic columns or rows object. The grouping is wrapped on
 * first access, together with the owning report item, and that wrapper is reused. Sorting and
 * visibility are returned from the model object as they are.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel
{
	internal sealed class DesignDynamicColumnsRows
	{
		private DynamicColumnsRows _realObject;
		private GroupingWrapper _grouping;
		private readonly ReportItem _owner;

		public DesignDynamicColumnsRows(DynamicColumnsRows dynamicColumnsRows, ReportItem owner)
		{
			_realObject = dynamicColumnsRows;
			_owner = owner;
		}

		public GroupingWrapper Grouping
		{
			get
			{
				if (_grouping == null)
					_grouping = new GroupingWrapper(_realObject.Grouping, _owner);
				return _grouping;
			}
		}

		public SortByCollection Sorting
		{
			get { return _realObject.Sorting; }
		}

		public Visibility Visibility
		{
			get { return _realObject.Visibility; }
		}
	}
}
