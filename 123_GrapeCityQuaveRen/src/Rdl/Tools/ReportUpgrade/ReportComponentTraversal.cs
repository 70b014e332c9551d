/*
 * Walks a report component tree depth-first in pre-order. The action runs on each component before
 * its children. Null components end that branch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Rdl.Tools.ReportUpgrade
{
	internal static class ReportComponentTraversal
	{
		public static void Traverse(this IReportComponent component, Action<IReportComponent> Action)
		{
			if (component == null)
				return;

			Action?.Invoke(component);

			if (!(component is IReportComponentContainer container))
				return;

			IEnumerable<IReportComponent> subcomponents = null;
			// A Tablix yields its four parts in a fixed order: corner, column hierarchy, row
			// hierarchy, then body. Its Components are not used, and a null part is skipped by the
			// null check on entry.
			if (container is Tablix tablix)
				subcomponents = new IReportComponent[]{tablix.TablixCorner,
					tablix.TablixColumnHierarchy, tablix.TablixRowHierarchy, tablix.TablixBody};
			else
				subcomponents = container.Components;

			(subcomponents ?? Enumerable.Empty<IReportComponent>()).ForEach(c => Traverse(c, Action));
		}
	}
}
