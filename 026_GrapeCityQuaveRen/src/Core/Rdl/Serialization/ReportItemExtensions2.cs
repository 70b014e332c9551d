/*
 * Walks a report's item tree and returns every report item in the page header, body and page
 * footer as one flat sequence. Each item is followed by its descendants, found by recursing
 * through fixed pages, RDL containers and component containers. Custom report items also
 * contribute the items held in their data groupings.
 */
#region Using Directives
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Extensions;
#endregion

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
  internal static class ReportItemExtensions2
  {
    /// <summary>
    /// Results come header first, then body, then footer.
    /// </summary>
    public static IEnumerable<ReportItem> AllReportItems(this Report report)
    {
      return
        ContainerItems(report.PageHeader)
          .Concat(ContainerItems(report.Body))
          .Concat(ContainerItems(report.PageFooter));
    }

    /// <summary>
    /// The item comes before its descendants, and null yields an empty sequence.
    /// </summary>
    private static IEnumerable<ReportItem> SelfAndDescendants(ReportItem item)
    {
      if (item == null)
        return Enumerable.Empty<ReportItem>();
      return
        new[] {item}
          .Concat(
            ChildItems(item)
          );
    }

    private static IEnumerable<ReportItem> ChildItems(ReportItem item)
    {
      if (item == null)
        return Enumerable.Empty<ReportItem>();
      // FixedPage is tested before IRdlContainer, so a fixed page's items are gathered from its
      // Pages. Any other type yields nothing.
      return FunctionalExtensions.Match<object, IEnumerable<ReportItem>>(item)
        .When<FixedPage>(
          x => x.Pages.SelectMany(page => ContainerItems(page))
        ).When<IRdlContainer>(
          x => ContainerItems(x)
        ).When<IReportComponentContainer>(
          x => x.Components.SelectMany(component => ComponentItems(component))
        ).Otherwise(
          x => Enumerable.Empty<ReportItem>()
        )
        .Result;
    }

    private static IEnumerable<ReportItem> ComponentItems(IReportComponent item)
    {
      if (item == null)
        return Enumerable.Empty<ReportItem>();
      // A component that is itself a ReportItem is expanded with SelfAndDescendants, which reaches
      // its children through ChildItems.
      return FunctionalExtensions.Match<object, IEnumerable<ReportItem>>(item)
        .When<ReportItem>(
          x => SelfAndDescendants(x)
        ).When<IRdlContainer>(
          x => ContainerItems(x)
        ).When<IReportComponentContainer>(
          x => x.Components.SelectMany(component => ComponentItems(component))
        ).Otherwise(
          x => Enumerable.Empty<ReportItem>()
        ).Result;
    }

    private static IEnumerable<ReportItem> ContainerItems(IRdlContainer container)
    {
      // When ReportItems is null, the grouping items of a custom item are skipped too, because
      // this returns before CustomData is read.
      if (container == null || container.ReportItems == null)
        return Enumerable.Empty<ReportItem>();
      // This list is filled right away, while the traversal of ReportItems stays deferred.
      var tablixMembers = new List<ReportItem>();
      {
        var customReportItem = container as CustomReportItem;
        if (customReportItem != null && customReportItem.CustomData != null)
        {
          // Grouping items are added without their descendants, row groupings before column
          // groupings.
          foreach (var g in customReportItem.CustomData.DataRowGroupings)
            tablixMembers.AddRange(g.ReportItems);
          foreach (var g in customReportItem.CustomData.DataColumnGroupings)
            tablixMembers.AddRange(g.ReportItems);
        }
      }

      // The container's own items, each with its descendants, come before the grouping items.
      return container.ReportItems
        .SelectMany(
          it => SelfAndDescendants(it)
        ).Concat(tablixMembers);
    }
  }
}
