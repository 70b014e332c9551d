/*
 * Builds a design-time collection that pairs each sort expression in the given list with a
 * SortingDesigner.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class SortingCollection : DesignCollection<SortBy, SortingDesigner>
	{
		public SortingCollection(IList<SortBy> collection)
		{
			Initialize(collection);
		}
	}
}
