using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Threading;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.Model
{
	/// <summary>
	/// Base class for all report models.
	/// </summary>
	public abstract class ReportModelBase : ActiveModel, IDisposable
	{
		/// <summary>
		/// Maximum allowed pages number.
		/// </summary>
		public const int MaxTotalPageCount = 1000000;

		/// <summary>
		/// True to open report in galley mode.
		/// </summary>
		private bool _galleyMode;

		/// <summary>
		/// True to disable run and cancel.
		/// </summary>
		private bool _disableRefreshCancel;

		/// <summary>
		/// True for remote report.
		/// </summary>
		private bool _isRemoteReport;

		/// <summary>
		/// Run action.
		/// </summary>
		private IDelegateCommand _runCommand;

    /// <summary>
    /// Cancel command.
    /// </summary>
    private IDelegateCommand _cancelCommand;

		/// <summary>
		/// Execute state.
		/// </summary>
		private LoadState _executeState;

    /// <summary>
    /// Number of milliseconds to wait for a load execution termination.
    /// </summary>
    public const int GracefulShutdownTimeoutMs = 5000;

    /// <summary>
    /// Callback to extract bookmarks from report model.
    /// </summary>
    protected Action ExtractBookmarksAction;

    /// <summary>
    /// Callback to clear bookmarks from report model.
    /// </summary>
    protected Action ClearBookmarksAction;

		/// <summary>
		/// Loads report.
		/// </summary>
		/// <param name="input">Report input data.</param>
    /// <remarks>This method is expected to implement report loading. Asynchronously
    /// is prefered if the implementation allows it. When the execution is cancelled, let the loader
    /// decide which state it is to end up with, <see cref="LoadState.Loaded"/> or
    /// <see cref="LoadState.Unloaded"/>.</remarks>
		public abstract void Load(IDocumentLoader input);

		/// <summary>
		/// Creates Run command.
		/// </summary>
		/// <returns>Run delegate command.</returns>
		protected abstract IDelegateCommand CreateExecuteCommand();

		/// <summary>
		/// Subscriptions.
		/// </summary>
		private IList<IDisposable> _subscriptions = new IDisposable[0];

		/// <summary>
		/// Initializes new instance of <see cref="ReportModelBase"/>
		/// </summary>
		protected ReportModelBase()
		{
		}

		/// <summary>
		/// True if report has parameters. Read-only property
		/// </summary>
		public bool HasParameters
		{
			get
			{
				var prm = this as IParameterizedReport;
				// Only models that also implement IParameterizedReport can report parameters.
				return prm != null && prm.Parameters.Count > 0;
			}
		}


		/// <summary>
		/// Property that indicates whether report refresh / cancel behavior are disabled. 
		/// </summary>
		public bool DisableRefreshCancel
		{
			get { return _disableRefreshCancel; }
			set
			{
				// Run and Cancel must re-evaluate CanExecute whenever this flag changes.
				SetProperty(() => DisableRefreshCancel, ref _disableRefreshCancel, value, b =>
				{
					SafeRaiseCanExecute(_runCommand, Cancel);
				});
			}
		}

		/// <summary>
		/// Indicates whether the report loaded is a remote report.
		/// </summary>
		public bool IsRemoteReport
		{
			get { return _isRemoteReport; }
			set
			{
				SetProperty(() => IsRemoteReport, ref _isRemoteReport, value, b =>
				{
					SafeRaiseCanExecute(_runCommand, Cancel);
				});
			}
		}

		/// <summary>
		/// Handles error.
		/// </summary>
		/// <param name="errorHandler">Error handled.</param>
		/// <param name="exception">Exception occurred.</param>
		protected void HandleError(IErrorHandler errorHandler, Exception exception)
		{
			// Both arguments are checked before any state changes, so a null leaves the model
			// untouched.
			if (exception == null) throw new ArgumentNullException("exception");
			if (errorHandler == null) throw new ArgumentNullException("errorHandler");

			Error = exception;
			// Error is assigned before LoadState, because the LoadState setter clears Error for
			// any state other than Error.
			LoadState = LoadState.Error;
			errorHandler.HandleError(exception);
		}

		/// <summary>
		/// True when all report parameters are valid.
		/// </summary>
		public bool AllParametersValid { get; private set; }

		/// <summary>
		/// True to open report in galley mode.
		/// </summary>
		public bool GalleyMode
		{
			get { return _galleyMode; }
			set
			{
				SetProperty(() => GalleyMode, ref _galleyMode, value);
			}
		}

		/// <summary>
		/// Gets report culture.
		/// </summary>
		/// <remarks>
		/// This is not a thread safe call if report is not loaded.
		/// </remarks>
		public CultureInfo ReportCulture { get; protected set; }

		/// <summary>
		/// Returns if report model supports galley mode.
		/// </summary>
		public virtual bool AllowGalleyMode
		{
			get { return false; }
		}

		/// <summary>
		/// Returns if report model supports back to parent
		/// </summary>
		public virtual bool AllowBackToParent
		{
			get { return false; }
		}
				/// <summary>
		/// Refresh report (re - execute)
		/// </summary>
		public IDelegateCommand Run { get { return _runCommand ?? (_runCommand = CreateExecuteCommand()); } }
    
		/// <summary>
    /// Handles a cancel request.
		/// </summary>
		/// <remarks>
		/// This method is called when report execution is cancelled. Resources associated with this
    /// report model should be released gracefully in this method (free disk space, free memory,
    /// stop asynchronous operations, etc.). The cancel is treated as "immediate" only if the execution
    /// takes no more than <see cref="GracefulShutdownTimeoutMs"/>.
		/// </remarks>
		protected virtual void CancelLoad()
		{
			// The base implementation only marks the state; overrides release resources and decide
			// the final state.
			LoadState = LoadState.Cancelling;
		}

		/// <summary>
    /// Cancels report rendering.
		/// </summary>
    public IDelegateCommand Cancel
    {
      get
      {
        // The command is created lazily. It can run only while a load is in progress and
        // refresh/cancel is not disabled.
        return _cancelCommand ?? (
          _cancelCommand = new DelegateCommand(CancelLoad, () => !DisableRefreshCancel && LoadState == LoadState.InProgress));
      }
    }

		/// <summary>
		/// Gets current execute state.
		/// </summary>
		public LoadState LoadState
		{
			get { return _executeState; }
			protected set
			{
				// Error is cleared on every transition except into Error, so it is non-null only
				// in the Error state.
				if (value != LoadState.Error)
				{
					Error = null;
				}
				SetProperty(() => LoadState, ref _executeState, value, b =>
					{
						// Passing the Cancel property builds the cancel command if it does not
						// exist yet; the run command is raised only once it has been created.
						SafeRaiseCanExecute(_runCommand, Cancel);
					});
			}
		}

		/// <summary>
		/// Returns error happened on load.
		/// </summary>
		public Exception Error { get; protected set; }

		private static void SafeRaiseCanExecute(params IDelegateCommand[] commands)
		{
			if (commands == null) return;
			foreach (var c in commands)
			{
				if (c != null) c.RaiseCanExecuteChanged();
			}
		}

		/// <summary>
		/// Automatically runs report if HasParameters is <c>false</c> or when all parameters are
		/// specified. If report has no parameters or all parameters are specified and 
		/// this property is <c>false</c> report run
		/// </summary>
		public virtual bool AutoRun
		{
			get { return true; }
		}

		/// <summary>
		/// Called when user clicked apply
		/// </summary>
		protected void OnParametersUpdate()
		{
			var prm = this as IParameterizedReport;
			if (prm != null)
			{
				// This replaces earlier subscriptions without disposing them. Each parameter state
				// change re-checks validity.
				_subscriptions = prm.Parameters.Select(p => p.Listen(m => m.State, UpdateIsValid)).ToList();
			}
			UpdateIsValid();
		}

    /// <summary>
    /// Sets up various variables that are needed by the report loader at the
    /// execution time. This is to be called by <see cref="IViewerModel"/> before
    /// execution is begun.
    /// </summary>
    /// <param name="context">Model's synchronization context, to be used for posting
    /// notifications to it.</param>
    /// <param name="consumer">Objects, containing this model.</param>
    public virtual void SetupExecutionContext(SynchronizationContext context, IDocumentConsumer consumer)
    {
    }

		private void UpdateIsValid()
		{
			var prm = this as IParameterizedReport;
			// A model without parameters always counts as valid.
			var value = prm == null ? true : prm.Parameters.All(p => p.State == ErrorState.Ok);
			if (AllParametersValid != value)
			{
				AllParametersValid = value;
				RaisePropertyChanged(() => AllParametersValid);
			}
		}

		/// <summary>
		/// Null report instance.
		/// </summary>
		internal static ReportModelBase NullReport
		{
			get { return NullReportImpl.Instance; }
		}

		/// <summary>
		/// Null implementation of ReportModel.
		/// </summary>
		private sealed class NullReportImpl : ReportModelBase
		{
			/// <summary>
			/// Prevents default instantiation.
			/// </summary>
			private NullReportImpl()
			{
			}

			/// <summary>
			/// Singleton instance
			/// </summary>
			public static readonly ReportModelBase Instance = new NullReportImpl();

			/// <inheritdoc />
			protected override IDelegateCommand CreateExecuteCommand()
			{
				// The null model runs nothing, and property change subscriptions are ignored.
				return DelegateCommand.NullCommand;
			}

			/// <inheritdoc />
			public override void Load(IDocumentLoader input)
			{
			}

			/// <inheritdoc />
			protected override void AddPropertyChanged(PropertyChangedEventHandler value)
			{
			}

			/// <inheritdoc />
			protected override void RemovePropertyChanged(PropertyChangedEventHandler value)
			{
			}
		}

		/// <summary>
		/// Releases all managed resources.
		/// </summary>
		public virtual void Dispose()
		{
			if (_subscriptions != null)
			{
				// All is used here only to visit every item; the lambda returns true so the loop
				// never stops early.
				_subscriptions.All(d =>
				{
					d.Dispose();
					return true;
				});
				// The field is set to null so a second Dispose does nothing.
				_subscriptions = null;
			}
		}

    /// <summary>
    /// Clears bookmarks tree.
    /// </summary>
    public void ClearBookmarks()
    {
      if (ClearBookmarksAction != null)
        ClearBookmarksAction();
    }

    /// <summary>
    /// Updates bookmarks tree.
    /// </summary>
    public void RefreshBookmarks()
    {
      if (ExtractBookmarksAction != null)
        ExtractBookmarksAction();
    }
	}
}
