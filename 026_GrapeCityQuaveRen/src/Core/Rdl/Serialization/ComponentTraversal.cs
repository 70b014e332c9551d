/*
 * Walks a report component tree depth-first, calling the action on each component before its
 * children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using IReportComponent = GrapeCity.QuaveRen.PageReportModel.IReportComponent;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal static class ComponentTraversal
	{
		public static void Traverse(IReportComponent component, Action<IReportComponent> Action)
		{
			// Null children end the recursion here, so null Tablix parts are skipped.
			if(component == null)
				return;
			Action?.Invoke(component);
			var container = component as IReportComponentContainer;
			if(container == null)
				return;
			IEnumerable<IReportComponent> comps = null;
			// A Tablix supplies its four fixed parts as children instead of Components.
			if(container is Tablix)
			{
				var tablix = container as Tablix;
				comps = new IReportComponent[] {tablix.TablixCorner, tablix.TablixColumnHierarchy, tablix.TablixRowHierarchy, tablix.TablixBody};
			}
			else
				comps = container.Components;
			(comps ?? Enumerable.Empty<IReportComponent>()).ForEach(c => Traverse(c, Action));
		}
	}
}
