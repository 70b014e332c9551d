/*
 * Runs a connection test and exposes its outcome as bindable properties. The command built in the
 * constructor calls TestConnectionAsync, which gets the current connection definition from the
 * supplied delegate. It passes that definition's provider and connection string, with the query
 * validator, to the data wizard service, then records Connected, or Error with a message. SetState
 * writes ConnectionState and calls SetBusyState only when told to, and the test releases the busy
 * state only if its first SetBusyState(true) call returned true.
 */
using System;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class ConnectionViewModel : ActiveModel
	{
		private readonly IDataWizardService _dataWizardService;
		private readonly IStateUpdater _stateUpdater;
		private readonly Func<IConnectionDefinition> _getConnection;
		private bool _testConnectionButtonVisible;
		private string _connectionError;
		private ConnectionState _connectionState;
		private IQueryValidator _validator;

		public ConnectionViewModel(IDataWizardService dataWizardService, IStateUpdater stateUpdater,
			Func<IConnectionDefinition> getConnection, IQueryValidator validator)
		{
			_dataWizardService = dataWizardService;
			_stateUpdater = stateUpdater;
			_getConnection = getConnection;
			// CanExecute is false while ConnectionState is InProgress, so a second test cannot
			// start until the first finishes.
			TestConnectionCommand = new DelegateCommand(async () => await TestConnectionAsync(), () => ConnectionState != ConnectionState.InProgress);
			_validator = validator;
		}

		public bool TestConnectionButtonVisible
		{
			get => _testConnectionButtonVisible;
			set => SetProperty(() => TestConnectionButtonVisible, ref _testConnectionButtonVisible, value);
		}

		public string ConnectionError
		{
			get => _connectionError;
			set => SetProperty(() => ConnectionError, ref _connectionError, value);
		}

		public ConnectionState ConnectionState
		{
			get => _connectionState;
			set => SetProperty(() => ConnectionState, ref _connectionState, value);
		}

		public IDelegateCommand TestConnectionCommand { get; private set; }

		public async Task TestConnectionAsync()
		{
			// This result is passed to every later SetState call in this method, so the busy state
			// is released only when this request reported true.
			var updateState = SetState(ConnectionState.InProgress, true);
			IConnectionDefinition connection;
			try
			{
				// Exceptions thrown while building the definition become ConnectionError and end
				// the test in the Error state instead of propagating.
				connection = _getConnection();
			}
			catch (Exception ex)
			{
				ConnectionError = ex.Message;
				SetState(ConnectionState.Error, updateState);
				return;
			}

			var result = await _dataWizardService.TestConnectionAsync(connection.DataSource.Provider,
				connection.ConnectionString, _validator);
			if (result.IsSuccess)
				SetState(ConnectionState.Connected, updateState);
			else
			{
				ConnectionError = result.ErrorMessage;
				SetState(ConnectionState.Error, updateState);
			}
		}

		/// <summary>
		/// Returns the SetBusyState result when updateState is true, otherwise false; InProgress
		/// requests busy and any other state releases it.
		/// </summary>
		private bool SetState(ConnectionState state, bool updateState)
		{
			ConnectionState = state;
			if (updateState)
				return _stateUpdater.SetBusyState(state == ConnectionState.InProgress);
			return false;
		}
	}
}
