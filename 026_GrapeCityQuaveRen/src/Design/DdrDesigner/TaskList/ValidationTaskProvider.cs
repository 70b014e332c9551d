using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.TaskList;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using System;
using System.ComponentModel.Design;
using System.Diagnostics;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TaskList
{
  /// <summary>
  /// Gathers task list entries for errors encountered during a contextual page report
  /// validation and posts them to the task list for the user.
  /// </summary>
  internal sealed class ValidationTaskProvider : ITaskProvider, IDisposable
  {
    #region Public Constructor

    /// <summary>
    /// Constuctor of validation task provider
    /// </summary>
    /// <param name="serviceContainer">Service provider for designer services</param>
    public ValidationTaskProvider(IServiceContainer serviceContainer)
    {
      // Without the container no service can be resolved, so a missing container is refused
      // outright.
      if (serviceContainer == null)
      {
        throw new ArgumentNullException("serviceContainer");
      }

      // Starts with an empty array so TaskItems can enumerate before any validation has run.
      this._taskItems = new ITaskItem[0];
      this._notificationService = serviceContainer.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
      if (this._notificationService == null)
      {
        Trace.TraceError("ValidationTaskProvider cannot locate the notification service.");
      }
      else
      {
        // The handlers are attached before the designer host is checked, so loading and saving still
        // trigger validation even when the host lookup fails and the constructor returns early.
        this._notificationService.ReportLoaded += new EventHandler(this.LoadCompleted);
        this._notificationService.Saving += new EventHandler(this.Saving);
      }
      IDesignerHost designerHost = serviceContainer.GetService(typeof(IDesignerHost)) as IDesignerHost;
      if (designerHost == null)
      {
        Trace.TraceError("ValidationTaskProvider cannot locate the designer host");
        // Returning here leaves the report definition, document data and task list unset;
        // validation then does nothing because the report definition is null.
        return;
      }

      this._reportDefinition = designerHost.RootComponent as PageReport;
      this._docData = serviceContainer.GetService(typeof(IDocData)) as IDocData;
      if (this._docData == null)
      {
        Trace.TraceError("ValidationTaskProvider failed to obtain IDocData");
      }
      this._parentTaskList = serviceContainer.GetService(typeof(ICoreTaskList)) as ICoreTaskList;
      if (this._parentTaskList == null)
      {
        Trace.TraceError("A valid ICoreTaskList service was not found.");
        // Without a task list the provider is never registered and _id stays 0.
        return;
      }
      // The returned id is needed for RefreshTasks and for UnregisterTaskProvider in Dispose.
      this._id = this._parentTaskList.RegisterTaskProvider((ITaskProvider) this);
    }

    #endregion Public Constructor

    #region ITaskProvider implementation

    /// <summary>
    /// Gets the list of task items
    /// </summary>
    public System.Collections.IEnumerator TaskItems
    {
      get
      {
        return (System.Collections.IEnumerator) this._taskItems.GetEnumerator();
      }
    }

    #endregion

    /// <summary>
    /// Gets the list of subcategories
    /// </summary>
    public string[] SubcategoryList
    {
      get
      {
        return ValidationTaskProvider._subCategoryList;
      }
    }

    #region IDisposable implementation

    /// <summary>
    /// Releases the resources.
    /// </summary>
    public void Dispose()
    {
      // Dispose may be called repeatedly; only the first call unregisters and detaches handlers.
      if (this._isDisposed)
      {
        return;
      }
      if (this._reportDefinition != null)
      {
        this._reportDefinition = (PageReport) null;
      }
      // Clears the items so a later enumeration of TaskItems yields nothing instead of stale
      // entries.
      this._taskItems = new ITaskItem[0];
      if (this._parentTaskList != null)
      {
        this._parentTaskList.UnregisterTaskProvider(this._id);
        this._parentTaskList = (ICoreTaskList) null;
      }
      if (this._notificationService != null)
      {
        // Removing a new delegate works because delegate equality compares target and method, so
        // it matches the one added in the constructor.
        this._notificationService.ReportLoaded -= new EventHandler(this.LoadCompleted);
        this._notificationService.Saving -= new EventHandler(this.Saving);
        this._notificationService = (CoreNotificationService) null;
      }
      this._isDisposed = true;
    }

    #endregion IDisposable implementation

    #region Private implementation

    /// <summary>
    /// Initiates validation of report and adds task items to the TaskItems property
    /// so it can be used to populate the task list. Validation errors are
    /// non-fatal, but should be corrected (as they can cause failures at runtime).
    /// </summary>
    private void PerformContextualValidation()
    {
      // Happens when the designer host was not found or the root component is not a PageReport.
      if (this._reportDefinition == null)
      {
        return;
      }
      Validator validator = Validator.Create();
      validator.Validate(this._reportDefinition.Report);
      ValidationEntry[] validationEntries = validator.ValidationEntries;
      // Replaces the previous array on every run, so entries from an earlier load or save are
      // dropped rather than accumulated.
      this._taskItems = new ITaskItem[validationEntries.Length];
      int index = 0;
      foreach (ValidationEntry validationEntry in validationEntries)
      {
        // The entry owner is passed so the task item can refer back to the report element that
        // caused it.
        ValidationTaskItem validationTaskItem = new ValidationTaskItem(validationEntry.Owner);
        validationTaskItem.CanDelete = false;
        // The report name is only a fallback; the document path from IDocData overrides it below
        // when available.
        validationTaskItem.Document = this._reportDefinition.Report.Name;
        validationTaskItem.IsChecked = false;
        validationTaskItem.IsReadOnly = true;
        // Entries are shown as build errors and are read-only and undeletable, because they are
        // regenerated on each load and save.
        validationTaskItem.Category = TaskCategory.BuildCompile;
        validationTaskItem.Text = validationEntry.Message;
        validationTaskItem.SubCategoryIndex = this.GetSubCategoryId(validationEntry.Severity);
        if (this._docData != null)
        {
          validationTaskItem.Document = this._docData.Path;
        }
        this._taskItems.SetValue((object) validationTaskItem, index);
        ++index;
      }
    }

    /// <summary>
    /// Gets id of the subcategory corresponding to the given severity
    /// </summary>
    /// <param name="severity">Severity</param>
    /// <returns>Subcategory index</returns>
    private int GetSubCategoryId(Severity severity)
    {
      // The returned index must match the position in _subCategoryList: 0 Error, 1 Warning, 2
      // Info, 3 Unknown.
      if (severity == Severity.Error)
      {
        return 0;
      }
      if (severity == Severity.Warning)
      {
        return 1;
      }
      if (severity == Severity.Information)
      {
        return 2;
      }
      // Any severity not listed above maps to the Unknown subcategory.
      return 3;
    }

    /// <summary>
    /// Gathers validation errors and reports them to the tasklist
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event parameters</param>
    private void LoadCompleted(object sender, EventArgs e)
    {
      this.PerformContextualValidation();
      // Skipped if the task list service was not found in the constructor, because _parentTaskList
      // is then null.
      if (this._parentTaskList != null)
      {
        this._parentTaskList.RefreshTasks(this._id);
      }
    }

    /// <summary>
    /// Handles the Saving event
    /// </summary>
    /// <param name="sender">Sender</param>
    /// <param name="e">Event parameters</param>
    private void Saving(object sender, EventArgs e)
    {
      // Validation runs again on save so the task list reflects edits made since the report
      // loaded.
      this.PerformContextualValidation();
      if (this._parentTaskList != null)
      {
        this._parentTaskList.RefreshTasks(this._id);
      }
    }

    #endregion

    #region Fields

    /// <summary>
    /// Parent task list
    /// </summary>
    private ICoreTaskList _parentTaskList;

    /// <summary>
    /// Id for parent task list registration
    /// </summary>
    private int _id;

    /// <summary>
    /// Notification service
    /// </summary>
    private CoreNotificationService _notificationService;

    /// <summary>
    /// Page report 
    /// </summary>
    private PageReport _reportDefinition;

    /// <summary>
    /// Document data
    /// </summary>
    private IDocData _docData;

    /// <summary>
    /// List of task items
    /// </summary>
    private ITaskItem[] _taskItems;

    /// <summary>
    /// Flag indicating status of the object
    /// </summary>
    private bool _isDisposed;

    /// <summary>
    /// List of subcategories available for validation tasks
    /// </summary>
    private static readonly string[] _subCategoryList = new string[4]
    {
      "Error",
      "Warning",
      "Info",
      "Unknown"
    };

    #endregion
  }
}
