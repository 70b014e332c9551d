using System;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.PageReportModel
{
  /// <summary>
  /// Models an xml element that can contain a collection of report items.
  /// </summary>
  public abstract class ReportComponentContainer :
    ReportComponent, IReportComponentContainer, IRdlContainer
  {
    private bool _sorted;

    ReportItemCollection _reportItems = new ReportItemCollection();

    /// <summary>
    /// Base constructor for ReportComponentContainer.
    /// Enables events on the report item collection.
    /// </summary>
    internal ReportComponentContainer()
    {
      _reportItems.ItemAdded += new ReportItemCollectionEventHandler(_reportItems_ItemAdded);
    }

    void _reportItems_ItemAdded(object sender, ReportItemCollectionEventArgs e)
    {
      // Adding an item marks the collection unsorted and claims the item as a child of this
      // container.
      _sorted = false;
      e.Value.Parent = this;
    }

    /// <summary>
    /// Collection of report items.
    /// </summary>
    public ReportItemCollection ReportItems
    {
      get { return _reportItems; }
    }

    /// <summary>
    /// Resorts report items.
    /// </summary>
    public void SortReportItems()
    {
        // The handler is passed in so the replacement collection that SortReportItems creates
        // keeps setting parents and clearing the sorted flag.
        RomUtils.SortReportItems(_reportItems_ItemAdded, ref _reportItems, ref _sorted);
    }

    #region IReportComponentContaine Members

    /// <summary>
    /// Enumerates report items and any child containers.  The idea being to access
    /// every report item and contaier in the report.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
    public virtual ReportComponentCollection Components
    {
      get
      {
        // Only direct report items are returned, as a snapshot; nested containers are not expanded
        // here.
        IReportComponent[] temp = ReportItems.ToArray();
        return new ReportComponentCollection(temp);
      }
    }
    #endregion

    #region IDisposable Members

    void IDisposable.Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The override does nothing, so disposing the container releases neither its report items nor
    /// anything held by the base Component.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
    }

    #endregion
  }
}
