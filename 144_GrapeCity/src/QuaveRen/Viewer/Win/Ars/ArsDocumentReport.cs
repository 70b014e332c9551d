/*
 * Loads a report's document from a remote report server through a REST client. LoadFromRemote must
 * be called first: it builds the RemoteReport, connects the client and fills the parameter
 * collection, either from the server's parameter definitions or by validating values the caller
 * supplied. The run command calls LoadImpl, which shows the wait message, marks the load as in
 * progress and passes control to the subclass's OnLoad. Subclasses end each load through
 * OnLoadCompleted, OnLoadCancelled or OnError. Client, RemoteReport and ReportId are not usable
 * until LoadFromRemote has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GrapeCity.QuaveRen.ArsClient;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Internal.ArsClient;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Viewer.Win.Ars
{
	abstract class ArsDocumentReport : ReportModelBase, ILoadableFromRemote, IParameterizedReport
	{
		/// <summary>
		/// The long-poll wait in milliseconds (30000), used directly or as a cap by
		/// LongPollTimeout.
		/// </summary>
		static readonly int LongPollInterval = (int)TimeSpan.FromSeconds(30).TotalMilliseconds;

		readonly DisposablesCollection _disposablesCollection;
		readonly SynchronizationContext _syncContext;
		readonly IDocumentConsumer _documentConsumer;
		RemoteReport _remoteReport;
		ArsReportParameterCollection _parameters;
		ArsRestClient _client;

		public int PreviewPages { get; set; }

		protected ArsDocumentReport(SynchronizationContext syncContext, IDocumentConsumer documentConsumer)
		{
			if (syncContext == null)
			{
				throw new ArgumentNullException(nameof(syncContext));
			}

			if (documentConsumer == null)
			{
				throw new ArgumentNullException(nameof(documentConsumer));
			}

			_syncContext = syncContext;
			_documentConsumer = documentConsumer;
			// Both subscriptions are kept so that Dispose releases them. A change in parameter
			// validity re-queries Run's CanExecute, and a change of GalleyMode reruns the report
			// when AutoRun is set and the command can execute.
			_disposablesCollection = new DisposablesCollection
			{
				this.Listen(m => m.AllParametersValid, () => this.Run.RaiseCanExecuteChanged()),
				this.Listen(m => m.GalleyMode, () =>
				{
					if (AutoRun && this.Run.CanExecute(null))
					{
						this.Run.Execute(null);
					}
				})
			};
		}

		public override void Dispose()
		{
			base.Dispose();
			_disposablesCollection.Dispose();
		}

		public override void Load(IDocumentLoader loader)
		{
			// Documents load only through LoadFromRemote.
			throw new NotSupportedException();
		}

		protected override IDelegateCommand CreateExecuteCommand()
		{
			// The command stays disabled while a load is in progress, so a second run cannot
			// overlap a running one.
			return new DelegateCommand<RunOptions>(LoadImpl,
				options => LoadState != LoadState.InProgress && !DisableRefreshCancel && AllParametersValid);
		}

		void LoadImpl(RunOptions options)
		{
			// Send blocks until the consumer's flag is set on the context's thread, so the wait
			// message is shown before the load state changes.
			_syncContext.Send(_ =>
			{
				_documentConsumer.ShowWaitMessage = true;
			},
				null);
			LoadState = LoadState.InProgress;
			OnLoad(options);
		}

		protected void OnError(Exception e)
		{
			LoadState = LoadState.Error;
			HandleError(_documentConsumer, e);
		}

		protected void OnLoadCancelled()
		{
			LoadState = LoadState.Cancelled;
		}

		protected void OnLoadCompleted()
		{
			LoadState = LoadState.Completed;
		}

		protected RemoteReport RemoteReport
		{
			get { return _remoteReport; }
		}

		protected abstract void OnLoad(RunOptions options);

		protected ArsParameter[] CreateArsParameters()
		{
			return _parameters.CreateArsParameters();
		}

		protected ArsRestClient Client
		{
			get { return _client; }
		}

		protected long LongPollTimeout
		{
			// For example, a report timeout of 0 or less gives 30000, a timeout of 10000 gives
			// 10000, and a timeout of 60000 is capped at 30000.
			get { return RemoteReport.Timeout <= 0 ? LongPollInterval : Math.Min(RemoteReport.Timeout, LongPollInterval); }
		}

		protected string ReportId
		{
			// For example, report "abc" with revision 3 gives "abc.3"; with no revision it gives
			// "abc".
			get { return !RemoteReport.RevisionNumber.HasValue ? RemoteReport.ReportId : $"{RemoteReport.ReportId}.{RemoteReport.RevisionNumber}"; }
		}

		protected SynchronizationContext SyncContext
		{
			get
			{
				return _syncContext;
			}
		}

		protected IDocumentConsumer DocumentConsumer
		{
			get
			{
				return _documentConsumer;
			}
		}

		protected static int GetPageCount(IRenderingExtensionInternal renderer)
		{
			// A renderer with no layout tree yet counts as having no pages.
			if (renderer.LayoutTree == null)
			{
				return 0;
			}
			return renderer.LayoutTree.PageCount;
		}

		public void LoadFromRemote(RemoteReportDescriptor remoteReport)
		{
			if (remoteReport == null)
			{
				throw new ArgumentNullException(nameof(remoteReport));
			}

			// The client must be connected before GetInitialParameters runs, because that method
			// calls the server.
			_remoteReport = new RemoteReport(remoteReport);
			_client = new ArsRestClient();
			_client.ConnectToServer(_remoteReport.ReportServerUrl, _remoteReport.AuthToken);
			IEnumerable<ArsParameterInfo> initialParameters = GetInitialParameters();
			_parameters = new ArsReportParameterCollection(initialParameters);
			// The handler is attached after construction, so every later change to the collection
			// sends the current values to the server for validation.
			_parameters.CollectionChanged += (sender, args) => ValidateParameters();
			if (_remoteReport.ParametersValues != null)
			{
				ValidateParameters();
			}
			OnParametersUpdate();
		}

		IEnumerable<ArsParameterInfo> GetInitialParameters()
		{
			if (_remoteReport.ParametersValues == null)
			{
				return ResolveParameters();
			}
		    // Null parameters and null values are dropped. Each value is converted to a string
		    // with the invariant culture, so 1.5 becomes "1.5" whatever the current culture is.
		    var parameters = _remoteReport.ParametersValues
		        .Where(parameter => null != parameter)
		        .Select(parameter => new ArsParameter
		        {
		            Name = parameter.Name,
		            Domain = ParameterDomain.SpecifiedValues.ToString(),
		            Values = (parameter.Values ?? new string[0])
		                .Where(parameterValue => null != parameterValue)
		                .Select(parameterValue => (string)Convert.ChangeType(parameterValue, typeof(string), System.Globalization.CultureInfo.InvariantCulture))
		                .ToArray()
		        });
		    return ValidateParameters(parameters);
		}

	    System.Collections.Generic.IList<IReportParameter> IParameterizedReport.Parameters
		{
			get
			{
				// Hidden parameters are excluded, and each call returns a new list.
				return _parameters.Where(p => !p.Hidden).Select<ArsReportParameter, IReportParameter>(p => p).ToList();
			}
		}

		public void Refresh()
		{
			IEnumerable<ArsParameterInfo> parameters = ResolveParameters();
			_parameters.Refresh(parameters);
			OnParametersUpdate();
		}

		IEnumerable<ArsParameterInfo> ResolveParameters()
		{
			return _client.GetReportParameters(ReportId);
		}

		void ValidateParameters()
		{
			// The finally block ends validation even when the server call throws; in that case
			// OnParametersUpdate is not reached.
			_parameters.BeginValidateParameters();
			try
			{
				ArsParameter[] parameters = _parameters.CreateArsParameters();
				IEnumerable<ArsParameterInfo> validatedParameters = ValidateParameters(parameters);
				_parameters.Refresh(validatedParameters);
			}
			finally
			{
				_parameters.EndValidateParameters();
			}
			OnParametersUpdate();
		}

		IEnumerable<ArsParameterInfo> ValidateParameters(IEnumerable<ArsParameter> parameters)
		{
			return _client.ValidateReportParameters(ReportId, parameters);
		}
	}
}
