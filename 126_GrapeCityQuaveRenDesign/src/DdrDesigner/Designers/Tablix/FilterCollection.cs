/*
 * Builds a design-time collection that pairs each report filter in the given list with a
 * FilterDesigner.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class FilterCollection : DesignCollection<Filter, FilterDesigner>
	{
		public FilterCollection(IList<Filter> filters)
		{
			Initialize(filters);
		}
	}
}
