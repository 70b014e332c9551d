/*
 * Abstract base for a report view model exposing Run and Cancel commands, a load state with its
 * error, galley mode and parameter validity. Changes to LoadState, IsRemoteReport or
 * DisableRefreshCancel re-raise can-execute on both commands. Derived classes supply the run
 * command and loading, and call OnParametersUpdate when their parameter list changes so
 * AllParametersValid follows each parameter's State; Dispose releases those subscriptions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;

namespace GrapeCity.Viewer.Common.Model
{
	public abstract class ReportModelBase : ActiveModel, IDisposable
	{
		private bool _galleyMode;
		private bool _disableRefreshCancel;
		private bool _isRemoteReport;
		private IDelegateCommand _runCommand;
		private IDelegateCommand _cancelCommand;
		private LoadState _executeState;

		public const int MaxTotalPageCount = 1000000;
		public const int GracefulShutdownTimeoutMs = 5000;

		protected Action ExtractBookmarksAction;
		protected Action ClearBookmarksAction;

		public abstract void Load( IDocumentLoader input );
		protected abstract IDelegateCommand CreateExecuteCommand();

		/// <summary>
		/// Starts as an empty array so Dispose has a list to walk even if OnParametersUpdate never
		/// ran.
		/// </summary>
		IList<IDisposable> _subscriptions = new IDisposable[] { };

		#region public properties

		public bool HasParameters
		{
			get
			{
				// Only models that also implement IParameterizedReport can report parameters.
				var pr = this as IParameterizedReport;
				return pr != null && pr.Parameters.Count > 0;
			}
		}

		/// <summary>
		/// Prevents the user from cancelling the operation.
		/// </summary>
		public bool DisableRefreshCancel
		{
			get { return _disableRefreshCancel; }
			set
			{
				SetProperty( () => DisableRefreshCancel, ref _disableRefreshCancel, value,
					_ => SafeRaiseCanExecute( _runCommand, Cancel ) );
			}
		}

		public bool IsRemoteReport
		{
			get { return _isRemoteReport; }
			set
			{
				SetProperty( () => IsRemoteReport, ref _isRemoteReport, value,
					_ => SafeRaiseCanExecute( _runCommand, Cancel ) );
			}
		}

		#endregion

		protected void HandleError( IErrorHandler errorHandler, Exception exception )
		{
			if ( exception == null )
				throw new ArgumentNullException( "exception" );
			if ( errorHandler == null )
				throw new ArgumentNullException( "errorHandler" );

			// Error is set first so it is already readable when the state change is announced; the
			// LoadState setter keeps it for the Error state.
			Error = exception;
			LoadState = LoadState.Error;
			errorHandler.HandleError( exception );
		}

		public bool AllParametersValid { get; private set; }
		
		public bool GalleyMode
		{
			get { return _galleyMode; }
			set
			{
				SetProperty( () => GalleyMode, ref _galleyMode, value );
			}
		}

		public CultureInfo ReportCulture { get; protected set; }

		#region public commands

		public virtual bool AllowGalleyMode { get { return false; } }
		
		public virtual bool AllowBackToParent { get { return false; } }

		public IDelegateCommand Run
		{
			get
			{
				// Created by the derived class on first access and reused afterwards.
				return _runCommand ?? ( ( _runCommand = CreateExecuteCommand() ) );
			}
		}

		protected virtual void CancelLoad()
		{
			LoadState = LoadState.Cancelling;
		}

		public IDelegateCommand Cancel
		{
			get
			{
				// Created on first access; it can execute only while LoadState is InProgress and
				// DisableRefreshCancel is false.
				return _cancelCommand ??
						( _cancelCommand = new DelegateCommand( CancelLoad,
							() => !DisableRefreshCancel && LoadState == LoadState.InProgress ) );
			}
		}

		#endregion

		public LoadState LoadState
		{
			get { return _executeState; }
			protected set
			{
				// Moving to any state other than Error drops the previous exception.
				if ( value != LoadState.Error )
					Error = null;
				// The callback reads the _runCommand field, which stays null and is skipped until
				// Run is first read, whereas Cancel goes through its property and is created if
				// needed.
				SetProperty( () => LoadState, ref _executeState, value,
					_ => SafeRaiseCanExecute( _runCommand, Cancel ) );
			}
		}

		public Exception Error { get; protected set; }

		/// <summary>
		/// Some commands might be Null Command, which is singleton
		/// and is useless for event handling.
		/// </summary>
		static void SafeRaiseCanExecute( params IDelegateCommand[] commands )
		{
			if ( commands == null ) return;
			foreach ( var c in commands )
			{
				var dc = c;
				if ( dc != null )
					dc.RaiseCanExecuteChanged();
			}
		}

		public virtual bool AutoRun
		{
			get { return true; }
		}

		/// <summary>
		/// Call this method each time the list of report parameters changes.
		/// Resubscribes the event handling on parameter modification, and validity check runs.
		/// Could be a property setter, or being called explicitly.
		/// </summary>
		protected void OnParametersUpdate()
		{
			var pr = this as IParameterizedReport;
			// Each parameter's State change re-runs UpdateIsValid; the new subscriptions replace
			// the stored list.
			Func<IReportParameter, IDisposable> handleValidityChanges = p => p.Listen( m => m.State, UpdateIsValid );
			if ( pr != null )
			{
				_subscriptions = pr.Parameters.Select( handleValidityChanges ).ToList();
			}
			// Validity is recomputed right away, not only on later State changes.
			UpdateIsValid();
		}

		public virtual void SetupExecutionContext( SynchronizationContext context, IDocumentConsumer consumer )
		{
		}

		void UpdateIsValid()
		{
			var pr = this as IParameterizedReport;
			// True when the model has no parameter interface or every parameter is Ok; an empty
			// parameter list also counts as valid.
			var newValue = pr == null || pr.Parameters.All( p => p.State == ErrorState.Ok );
			if ( AllParametersValid != newValue )
			{
				AllParametersValid = newValue;
				RaisePropertyChanged( () => AllParametersValid );
			}
		}

		sealed class NullReportModel : ReportModelBase
		{
			/// <summary>
			/// Shared singleton whose run command is DelegateCommand.NullCommand, whose Load does
			/// nothing and which ignores PropertyChanged subscriptions.
			/// </summary>
			public static readonly ReportModelBase Instance = new NullReportModel();

			private NullReportModel()
			{
			}

			protected override IDelegateCommand CreateExecuteCommand()
			{
				return DelegateCommand.NullCommand;
			}

			public override void Load( IDocumentLoader input )
			{
			}
			
			protected override void AddPropertyChanged( PropertyChangedEventHandler value )
			{
			}

			protected override void RemovePropertyChanged( PropertyChangedEventHandler value )
			{
			}
		}

		internal static ReportModelBase NullReport { get { return NullReportModel.Instance; } }

		public virtual void Dispose()
		{
			if ( _subscriptions != null )
			{
				// All is used only for its side effect: the lambda returns true so every
				// subscription is disposed, and nulling the list makes a second Dispose do
				// nothing.
				_subscriptions.All( d => { d.Dispose(); return true; } );
				_subscriptions = null;
			}
		}

		public void ClearBookmarks()
		{
			// Bookmark actions are optional hooks for derived classes; when unset, both methods do
			// nothing.
			if ( ClearBookmarksAction != null ) ClearBookmarksAction();
		}

		public void RefreshBookmarks()
		{
			if ( ExtractBookmarksAction != null ) ExtractBookmarksAction();
		}
	}
}
