/*
 * Turns the results of report validation into read-only task items for the designer's task list.
 * The constructor finds the notification service, designer host, document data and task list
 * through the service container. It then subscribes to the report-loaded and saving events and
 * registers the provider to get an id. Each event re-runs validation, replaces the task item array
 * and asks the task list to refresh by that id. Dispose reverses the registration and the
 * subscriptions once.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.TaskList
{
	using System;
	using System.Collections;
	using System.ComponentModel.Design;
	using System.Diagnostics;
	using GrapeCity.QuaveRen.Rendering;
	using GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;

	internal sealed class ValidationTaskProvider : ITaskProvider, IDisposable
	{
		/// <summary>
		/// Indices line up with GetSubCategoryId: Error is 0, Warning is 1, the enum's default
		/// value is 2 and any other severity is 3.
		/// </summary>
		private static readonly string[] _subCategoryList = new string[] { "Error", "Warning", "Info", "Unknown" };
		private bool _isDisposed = false;

		private CoreNotificationService _notificationService = null;
		private PageReport _reportDefinition = null;
		private IDocData _docData = null;
		private ITaskItem[] _taskItems;

		private int _id;
		private ICoreTaskList _parentTaskList;

		public ValidationTaskProvider(IServiceContainer serviceContainer)
		{
			if (serviceContainer == null)
				throw new ArgumentNullException("serviceContainer");

			_taskItems = new ITaskItem[0];

			// Get a hold of the notification service.
			_notificationService = serviceContainer.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
			if(_notificationService == null)
				Trace.TraceError("ValidationTaskProvider cannot locate the notification service.");
			else
			{
				_notificationService.ReportLoaded += new EventHandler(LoadCompleted);
				_notificationService.Saving += new EventHandler(Saving);
			}

			// Get the hold of report definition.
			IDesignerHost designerHost = serviceContainer.GetService(typeof(IDesignerHost)) as IDesignerHost;
			// A missing host returns early, before the document data and task list lookups, so the
			// provider is never registered and _id stays 0.
			if (designerHost == null)
			{
				Trace.TraceError("ValidationTaskProvider cannot locate the designer host");
				return;
			}

			_reportDefinition = designerHost.RootComponent as PageReport;

			_docData = serviceContainer.GetService(typeof(IDocData)) as IDocData;
			if(_docData == null)
				Trace.TraceError("ValidationTaskProvider failed to obtain IDocData");

			// Get the task list service and register this provider with it
			_parentTaskList = serviceContainer.GetService(typeof(ICoreTaskList)) as ICoreTaskList;
			if (_parentTaskList == null)
			{
				Trace.TraceError("A valid ICoreTaskList service was not found.");
				return;
			}			
			// The returned id is kept because the refresh and unregister calls identify this
			// provider by it.
			_id = _parentTaskList.RegisterTaskProvider(this);
		}

		public IEnumerator TaskItems
		{
			// Enumerates the array that is current at the time of the call. Validation replaces
			// the array rather than editing it, so an open enumerator keeps the older results.
			get { return _taskItems.GetEnumerator(); }
		}

		public string[] SubcategoryList
		{
			get { return _subCategoryList; }
		}

		public void Dispose()
		{
			// Repeat calls return here, so unregistering and unsubscribing happen only once.
			if (_isDisposed)
				return;

			if(_reportDefinition!=null)
				_reportDefinition = null;

			_taskItems = new ITaskItem[0];

			// Unregister from the task list.
			if (_parentTaskList != null)
			{
				_parentTaskList.UnregisterTaskProvider(this._id);
				_parentTaskList = null;
			}

			// Unsubscribe from notifications
			if (_notificationService != null)
			{
				// Removing with new delegates works because delegate equality compares target and
				// method.
				_notificationService.ReportLoaded -= new EventHandler(LoadCompleted);
				_notificationService.Saving -= new EventHandler(Saving);
				_notificationService = null;
			}

			// mark yourself as disposed
			_isDisposed = true;
		}

		private void PerformContextualValidation()
		{
			if (_reportDefinition == null)
			{
				return;
			}

			Validator validator = Validator.Create();
			validator.Validate(_reportDefinition.Report);
			ValidationEntry[] errors = validator.ValidationEntries;

			// Sized to the entry count, so a run with no entries gives an empty array that
			// replaces earlier results.
			_taskItems = new ITaskItem[errors.Length];
			int count = 0;
			foreach (ValidationEntry error in errors)
			{
				ValidationTaskItem taskItem = new ValidationTaskItem(error.Owner);

				taskItem.CanDelete = false;
				// The report name is only a fallback; when document data was found, its path
				// overwrites it below.
				taskItem.Document = _reportDefinition.Report.Name;
				taskItem.IsChecked = false;
				taskItem.IsReadOnly = true;
				taskItem.Category = TaskCategory.BuildCompile;
				taskItem.Text = error.Message;
				taskItem.SubCategoryIndex = GetSubCategoryId(error.Severity);
				if(_docData!=null)
					taskItem.Document = _docData.Path;

				_taskItems.SetValue(taskItem, count);
				++count;
			}
		}

		private int GetSubCategoryId(GrapeCity.QuaveRen.PageReportModel.Severity severity)
		{
			if (severity == Severity.Error)
				return 0;
			else if (severity == Severity.Warning)
				return 1;
			else if (severity == default(Severity))
				return 2;
			else
				return 3;
		}

		private void LoadCompleted(object sender, EventArgs e)
		{
			PerformContextualValidation();
			
			// make a notification to refresh all the tasks
			_parentTaskList.RefreshTasks(_id);
		}

		private void Saving(object sender, EventArgs e)
		{
			PerformContextualValidation();

			// make a notification to refresh all the tasks
			_parentTaskList.RefreshTasks(_id);
		}
	}
}
