using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Specialized;

namespace GrapeCity.Viewer.Common.Model
{
  /// <summary>
  /// Run loader options.
  /// </summary>
  /// <remarks>All properties may be modified by model, until you return this run options
  /// object to <see cref="IViewerModel"/> object.</remarks>
  public sealed class RunOptions
  {
    /// <summary>
    /// Force data refresh. If set to <c>true</c> it will force data to be loaded from
    /// the original data source, bypassing all the cache that is normally used.
    /// </summary>
    public bool ForceDataRefresh { get; set; }

    /// <summary>
    /// Custom stream provider.
    /// </summary>
    /// <remarks>
    /// Type of object depends on viewer factory type.
    /// 
    /// For Windows Forms there should be an instance of 
    /// WinFormsViewer.IWinFormsExportRenderer. Using of this instance
    /// gives ability to render static reports without lagre memory consumption.
    /// </remarks>
    public object StreamProvider { get; set; }

    /// <summary>
    /// Is called before actually report loading when there is something to load
    /// (i.e. when the report provides a valid <see cref="IDocumentLoader"/> instance)
    /// </summary>
    /// <remarks>
    /// Note: if <see cref="IDocumentLoader.Load"/> isn't called after <see cref="IDocumentLoader.LoadDefinition" />
    ///  or exception is raised in the latter <see cref="Action{DocumentModel, NameValueCollection}"/> never gets called.  
    /// </remarks>
    public Action<DocumentModel, NameValueCollection> LoadStartedCallback { get; set; }

    /// <summary>
    /// Is called when the report is fully loaded and ready to view (i.e. when processing is complete).
    /// </summary>
    public Action LoadCompleteCallback { get; set; }

    /// <summary>
    /// Called each time page is ready to view
    /// </summary>
    public event CancelEventHandler PageReady;

    /// <summary>
    /// Event is processed as cancel event and notifies to loader that
    /// processing should be cancelled.
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event args</param>
    public void OnPageReady(object sender, CancelEventArgs e)
    {
      // Handlers can set e.Cancel to ask the loader to stop processing.
      if (PageReady != null)
      {
        PageReady(sender, e);
      }
    }

    /// <summary>
    /// Provides run options for arguments null.
    /// </summary>
    /// <returns>Run options.</returns>
    public static RunOptions CreateDefault()
    {
      var options = new RunOptions();
      // The defaults always force a data refresh, bypassing the cache.
      options.ForceDataRefresh = true;
      return options;
    }
  }
}
