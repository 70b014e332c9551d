/*
 * Builds the tree of rendering areas for a banded list from named ranges already present in the
 * worksheet. The constructor looks up the list's wrapper and builds the children at once, in the
 * order list header, then either the nested group chain or the detail band, then list footer.
 * Groups nest recursively: each group container holds its header, then the next group (or the
 * detail band for the last group), then its footer. A band becomes a child only when it has report
 * items and a non-empty named range called "<list>.Header", "<list>.<group>.Footer" and so on. For
 * a list "L" with groups G1 and G2, the tree is L.Header, L.G1{L.G1.Header, L.G2{L.G2.Header,
 * L.Detail, L.G2.Footer}, L.G1.Footer}, L.Footer.
 */
using System;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelGenerator;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators;
using GrapeCity.QuaveRen.Export.Excel.Page.ExcelTemplateGenerator.TemplateGenerators.BandedListTemplateGenerator;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Excel.Page.Core.RenderingAreas
{
	internal sealed class BandedListRenderingArea : ContainerRenderingArea
	{
		private readonly ExcelRenderingContext _renderingContext;
		private readonly BandedListWrapper _bandedList;
		private readonly string _bandedListName;

		public BandedListRenderingArea(ReportItem reportItem, ExcelRenderingContext renderingContext, Range range)
            : base(renderingContext.GetName(reportItem), range)
        {
			_renderingContext = renderingContext;
			// The report item is cast to CustomReportItem to key the context's wrapper pool. All
			// three fields must be set before the child build on the next line, because that build
			// reads them.
			_bandedList = renderingContext.WrapperPool[reportItem as CustomReportItem];
			_bandedListName = renderingContext.GetName(reportItem);
			GenerateChildRenderingAreas();
        }

		private void GenerateChildRenderingAreas()
		{
			ComponentRenderingArea templateGeneratorChild = CreateBandTemplate(_bandedList.Header, string.Format("{0}.Header", _bandedListName));
			if (templateGeneratorChild != null)
			{
				Children.Add(templateGeneratorChild);
			}

			// Only the outermost group is started here, and CreateGroupsTemplate reaches the inner
			// ones. The detail band is added at this level only when the list has no groups, so it
			// is never added twice.
			if (_bandedList.Groups != null && _bandedList.Groups.Count > 0)
			{
				ComponentRenderingArea renderingArea = CreateGroupsTemplate(_bandedList.Groups[0]);
				if (renderingArea != null)
				{
					Children.Add(renderingArea);
				}
			}
			else if (_bandedList.Detail != null && _bandedList.Detail.ReportItems != null &&
			         _bandedList.Detail.ReportItems.Count > 0)
			{
			    ComponentRenderingArea renderingArea = CreateDetailsTemplate();
			    if (renderingArea != null)
			        Children.Add(renderingArea);
			}

			templateGeneratorChild = CreateBandTemplate(_bandedList.Footer, string.Format("{0}.Footer", _bandedListName));
			if (templateGeneratorChild != null)
			{
				Children.Add(templateGeneratorChild);
			}
		}

		private ComponentRenderingArea CreateDetailsTemplate()
		{
			return CreateBandTemplate(_bandedList.Detail, string.Format("{0}.Detail", _bandedListName));
		}

		private ComponentRenderingArea CreateGroupsTemplate(Group group)
		{
			// The container starts with an empty range, and its real range is set further down
			// from the union of its children.
			ContainerRenderingArea containerRenderingArea = new ContainerRenderingArea(string.Format("{0}.{1}", _bandedListName, group.Name), Range.Empty);
			ComponentRenderingArea templateGeneratorChild = CreateBandTemplate(group.Header, string.Format("{0}.{1}.Header", _bandedListName, group.Name));
			if (templateGeneratorChild != null)
			{
				containerRenderingArea.Children.Add(templateGeneratorChild);
			}

			// The group's position in the list decides what goes between its header and footer:
			// the detail band for the last group, or a recursive call for the next group.
			int indexOfCurrentGroup = _bandedList.Groups.IndexOf(group);
			if (indexOfCurrentGroup == _bandedList.Groups.Count - 1)
			{
				if (_bandedList.Detail != null && _bandedList.Detail.ReportItems != null && _bandedList.Detail.ReportItems.Count > 0)
				{
					ComponentRenderingArea renderingArea = CreateDetailsTemplate();
					if (renderingArea != null)
					{
						containerRenderingArea.Children.Add(renderingArea);
					}
				}
			}
			else
			{
				ComponentRenderingArea renderingArea = CreateGroupsTemplate(_bandedList.Groups[indexOfCurrentGroup + 1]);
				if (renderingArea != null)
				{
					containerRenderingArea.Children.Add(renderingArea);
				}
			}
			templateGeneratorChild = CreateBandTemplate(group.Footer, string.Format("{0}.{1}.Footer", _bandedListName, group.Name));
			if (templateGeneratorChild != null)
			{
				containerRenderingArea.Children.Add(templateGeneratorChild);
			}

			containerRenderingArea.Range = _renderingContext.UnionRanges(containerRenderingArea.Children);

			// A group with no header, footer, inner group or detail that found a named range
			// yields null, so the caller adds nothing for it.
			return containerRenderingArea.Range.IsEmpty() ? null : containerRenderingArea;
		}

		private ComponentRenderingArea CreateBandTemplate(Band band, string name)
		{
			if (band != null && band.ReportItems != null && band.ReportItems.Count > 0)
			{
				// The band's place in the sheet comes only from a worksheet named range with this
				// exact name. If no such range is found, the band is skipped even when it has
				// items.
				Range nameRange = _renderingContext.Worksheet.GetNamedRange(name);
				if (!nameRange.IsEmpty())
				{
					return ProcessBand(band, nameRange);
				}
			}
			return null;
		}

		private ComponentRenderingArea ProcessBand(Band band, Range range)
		{
			// The container takes the named range's own name and bounds, and each item is laid out
			// by the context inside that same band range. Null items, and items for which the
			// context returns no area, are left out.
			ContainerRenderingArea containerRenderingArea = new ContainerRenderingArea(range.Name, range);
			foreach (ReportItem reportItem in band.ReportItems)
			{
				ReportItem templateReportItem = reportItem;
				if (templateReportItem != null)
				{
					ComponentRenderingArea renderingArea = _renderingContext.CreateRenderingArea(templateReportItem, range);
					if (renderingArea != null)
						containerRenderingArea.Children.Add(renderingArea);
				}
			}

			return containerRenderingArea;
		}
	}
}
