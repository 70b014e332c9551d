/*
 * Shared base for report models that tracks loading through LoadState and Error, exposes Run and
 * Cancel commands, and follows whether the parameters are valid. The subclass builds Run lazily
 * through CreateExecuteCommand. Whenever LoadState or DisableRefreshCancel changes, both commands
 * are told to re-query CanExecute. OnParametersUpdate subscribes to each parameter's State so that
 * AllParametersValid is recomputed on every change, and Dispose releases those subscriptions.
 * NullReport is a shared instance that does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace GrapeCity.Viewer.Common.Model
{
    public abstract class ReportModelBase : ActiveModel, IDisposable
    {
        public const int MaxTotalPageCount = 1000000;
        public const int GracefulShutdownTimeoutMs = 5000; 
        /// <summary>
        /// Starts as an empty array so Dispose has something to walk before any parameters are
        /// hooked up. OnParametersUpdate replaces it, and Dispose sets it to null.
        /// </summary>
        private IList<IDisposable> _subscriptions = new IDisposable[0];

        public abstract void Load(IDocumentLoader input);

        private bool _galleyMode;

        protected ReportModelBase()
        {
        }

        public bool HasParameters
        {
            get
            {
                var o = this as IParameterizedReport;
                // True only for a model that implements IParameterizedReport and has at least one
                // parameter.
                return o != null && o.Parameters.Count > 0;
            }
        }

        bool _disableRefreshCancel;
        public bool DisableRefreshCancel
        {
            get { return _disableRefreshCancel; }
            set
            {
                SetProperty(()=> DisableRefreshCancel, ref _disableRefreshCancel, value
                    , _ => 
                    {
                        // The CanExecute of Cancel reads this flag, so it must be re-queried. Run
                        // is passed by its field, so it is skipped if it has not been created yet.
                        SafeRaiseCanExecute(_runCommand, Cancel);
                    });
            }
        }
        /// <summary>
        /// Handles error during report execution, stores the error, sets the error load state and invokes error handler
        /// </summary>
        /// <param name="errorHandler">Error handler to handle errors</param>
        /// <param name="exception">exception to handle</param>
        protected void HandleError(IErrorHandler errorHandler, Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");
            if (errorHandler == null)
                throw new ArgumentNullException("errorHandler");

            // Error is assigned before LoadState. The LoadState setter clears Error for every
            // state except Error, so the stored exception survives. The handler runs last, after
            // observers have seen the Error state.
            Error = exception;
            LoadState = LoadState.Error;
            errorHandler.HandleError(exception);
        }

        public bool AllParametersValid { get; private set; }

        public bool GalleyMode
        {
            get { return _galleyMode; }
            set
            {
                SetProperty(() => GalleyMode, ref _galleyMode, value);
            }
        }

        public System.Globalization.CultureInfo ReportCulture { get; protected set; }

        public virtual bool AllowGalleyMode
        {
            get { return false; }
        }

        public virtual bool AllowBackToParent
        {
            get { return false; }
        }

        private IDelegateCommand _runCommand;
        public IDelegateCommand Run
        {
            get
            {
                return _runCommand ??
                       (_runCommand = CreateExecuteCommand());
            }
        }

        /// <summary>
        /// cancelling load enters *Cancelling* state
        /// </summary>
        protected virtual void CancelLoad()
        {
            // Only changes the state; derived models that override this do the actual stopping.
            // The new state also disables Cancel, whose CanExecute requires InProgress.
            LoadState = LoadState.Cancelling;
        }

        private IDelegateCommand _cancelCommand;
        public IDelegateCommand Cancel
        {
            get
            {
                return _cancelCommand ??
                       (_cancelCommand = new DelegateCommand(CancelLoad,
                                                             () => !DisableRefreshCancel && (LoadState == LoadState.InProgress)));
            }
        }

        protected abstract IDelegateCommand CreateExecuteCommand();

        LoadState _executeState;
        public LoadState LoadState
        {
            get { return _executeState; }
            protected set
            {
                // Any state other than Error drops the stored exception before change
                // notification, so listeners reacting to the new state see Error as null.
                if (value != LoadState.Error)
                    Error = null;
                SetProperty(() => LoadState, ref _executeState, value, e => 
                    {
                        SafeRaiseCanExecute(_runCommand, Cancel);
                    });
            }
        }

        public Exception Error { get; protected set; }

        private static void SafeRaiseCanExecute(params IDelegateCommand[] commands)
        {
            // Null entries are skipped, which covers a Run command that has not been created yet.
            if (commands == null)
                return;
            foreach (var c in commands)
            {
                if (c != null)
                    c.RaiseCanExecuteChanged();
            }
        }

        public virtual bool AutoRun
        {
            get { return true; }
        }

        /// <summary>
        /// handler for changing parameters
        /// notifies model that parameters have changed
        /// </summary>
        protected void OnParametersUpdate()
        {
            var parameterize = this as IParameterizedReport;
            // Each parameter gets a listener on its State that calls UpdateIsValid. The call after
            // the loop sets the value for the current parameters without waiting for a change.
            if(parameterize != null) 
                _subscriptions = parameterize.Parameters
                              .Select(p => p.Listen(m => m.State, UpdateIsValid))
                              .ToList();
            UpdateIsValid();
        }

        public virtual void SetupExecutionContext(SynchronizationContext context, IDocumentConsumer consumer)
        {
        }

        protected Action ExtractBookmarksAction;
        protected Action ClearBookmarksAction;

        void UpdateIsValid()
        {
            var parameterize = this as IParameterizedReport;
            // A model without IParameterizedReport, or with zero parameters, counts as valid,
            // because All is true on an empty list. Notification fires only on an actual change:
            // AllParametersValid starts false, so the first call on a non-parameterized model
            // switches it to true and raises the change.
            var check = parameterize == null ||
                        parameterize.Parameters.All(p => p.State == ErrorState.Ok);
            if(AllParametersValid != check)
            {
                AllParametersValid = check;
                RaisePropertyChanged(() => AllParametersValid);
            }
        }

        internal static ReportModelBase NullReport
        {
            get { return NullReportImpl.Instance; }
        }
    

        private sealed class NullReportImpl : ReportModelBase
        {
            public static readonly ReportModelBase Instance = new NullReportImpl();

            private NullReportImpl()
            {
            }

            protected override IDelegateCommand CreateExecuteCommand()
            {
                return DelegateCommand.NullCommand;
            }

            public override void Load(IDocumentLoader input)
            {
            }

            /// <summary>
            /// Empty overrides, so handlers added to or removed from the shared singleton are not
            /// passed to the base behaviour.
            /// </summary>
            protected override void AddPropertyChanged(PropertyChangedEventHandler value)
            {
            }

            protected override void RemovePropertyChanged(PropertyChangedEventHandler value)
            {
            }
        }

        public virtual void Dispose()
        {
            if (_subscriptions != null)
            {
                // All is used only to visit every item, with the lambda always returning true.
                // Setting the list to null makes a second Dispose do nothing.
                _subscriptions.All(d => { d.Dispose(); return true; });
                _subscriptions = null;
            }
        }

        public void ClearBookmarks()
        {
            // ClearBookmarksAction and ExtractBookmarksAction are assigned by derived models;
            // while they are null, these calls do nothing.
            if (ClearBookmarksAction != null)
            {
                ClearBookmarksAction();
            }
        }

        public void RefreshBookmarks()
        {
            if (ExtractBookmarksAction != null)
            {
                ExtractBookmarksAction();
            }
        }
    }
}
