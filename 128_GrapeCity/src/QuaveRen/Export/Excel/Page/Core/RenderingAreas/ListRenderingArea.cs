/*
 * Wraps a list's report items in a single inner container named "<list name>.ListContent", kept as
 * the list's first child, so the content is held and repeated as one block.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	class ListRenderingArea : ContainerRenderingArea
	{
		private ListRenderingArea(string name, ExcelGenerator.Range range)
			: base(name, range)
		{
		}
		internal ListRenderingArea(IRdlContainer container, ExcelRenderingContext context, ExcelGenerator.Range range) : 
			this(container is ReportItem ? context.GetName(container as ReportItem) : string.Empty, range)
		{
			var listContent = new ContainerRenderingArea(string.Format("{0}.ListContent", (container is ReportItem? context.GetName(container as ReportItem) : String.Empty)), range);
			Children.Add(listContent);
			foreach (ReportItem reportItem in container.ReportItems)
			{
				if (reportItem == null) continue;
				var reportItemRndArea = context.CreateRenderingArea(reportItem, range);
                if (reportItemRndArea != null) listContent.Children.Add(reportItemRndArea);
			}
		}

		/// <summary>
		/// The copy starts empty through the private constructor; the base duplication methods then
		/// add copies of its children.
		/// </summary>
		internal override ContainerRenderingArea CreateDuplicate(ExcelGenerator.Range range)
		{
			return new ListRenderingArea(Name, range) { Parent = Parent };
		}

		/// <summary>
		/// Null when there are no children or when the first child is not a container.
		/// </summary>
		internal ContainerRenderingArea ListContentRenderingArea
		{
			get { return Children.Count == 0 ? null : Children[0] as ContainerRenderingArea; }
		}
	}
}
