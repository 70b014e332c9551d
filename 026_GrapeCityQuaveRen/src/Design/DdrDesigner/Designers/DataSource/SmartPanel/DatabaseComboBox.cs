/*
 * Combo box listing the databases on the server named by the builder's Data Source, fetched in the
 * background through SqlServerBrowser. Each change of the connection string or of a single setting
 * clears the list and fetches it again, and a per-request id lets only the latest answer fill it.
 * While a fetch runs the box is disabled and shows wait cursors; Dispose detaches from the
 * builder's events. DatabaseChanged fires after each validation of the control.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class DatabaseComboBox : ComboBoxEx
	{
		private ConnectionBuilder _connectionBuilder;
		private Guid _dbNamesRequestId;
		private readonly object _syncObj = new object();

		public DatabaseComboBox(IServiceProvider serviceProvider, ConnectionBuilder connectionBuilder)
			: base(serviceProvider, null)
		{
			if (connectionBuilder == null)
			{
				throw new ArgumentNullException("connectionBuilder");
			}
			_connectionBuilder = connectionBuilder;
			_connectionBuilder.ConnectionStringChanged += ConnectionStringChangedHandler;
			_connectionBuilder.ConnectionPropertyChanged += ConnectionPropertyChangedHandler;
			InvalidateDatabaseList();
		}

		protected override void Dispose(bool disposing)
		{
			if (_connectionBuilder != null)
			{
				_connectionBuilder.ConnectionStringChanged -= ConnectionStringChangedHandler;
				_connectionBuilder.ConnectionPropertyChanged -= ConnectionPropertyChangedHandler;
			}
			base.Dispose(disposing);
		}

		private void ConnectionStringChangedHandler(object sender, EventArgs e)
		{
			InvalidateDatabaseList();
		}

		private void ConnectionPropertyChangedHandler(object sender, EventArgs e)
		{
			InvalidateDatabaseList();
		}

		public event EventHandler DatabaseChanged;

		protected override void OnValidated(EventArgs e)
		{
			base.OnValidated(e);
			if (DatabaseChanged != null)
			{
				DatabaseChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Leaves the list empty when Data Source is empty, or when Integrated Security and User Id
		/// are both empty; any non-empty Integrated Security value selects trusted authentication.
		/// No fetch starts before the window handle exists.
		/// </summary>
		public void InvalidateDatabaseList()
		{
			Items.Clear();
			if (_connectionBuilder == null)
			{
				return;
			}

			SqlServerBrowser.AuthenticationMode authMode;
			string integratedSecurity = _connectionBuilder[ConnectionBuilder.IntegratedSecurityKey];
			string dataSource = _connectionBuilder[ConnectionBuilder.DataSourceKey];
			string userId = _connectionBuilder[ConnectionBuilder.UserIDKey];
			string password = _connectionBuilder[ConnectionBuilder.PasswordKey];
			if (dataSource == null || dataSource.Length == 0)
			{
				return;
			}
			if (integratedSecurity != null && integratedSecurity.Length > 0)
			{
				authMode = SqlServerBrowser.AuthenticationMode.TrustedAuthentication;
			}
			else
			{
				if (userId == null || userId.Length == 0)
				{
					return;
				}
				authMode = SqlServerBrowser.AuthenticationMode.UserPassword;
			}
			if (IsHandleCreated)
			{
				Cursor = Cursors.AppStarting;

				Guid newRequestId;
				// A new id replaces the previous one, so an earlier request still running becomes
				// stale: after requests A then B, A's callback sees id B and returns without
				// touching the list.
				lock (_syncObj)
				{
					newRequestId = Guid.NewGuid();
					_dbNamesRequestId = newRequestId;
					Enabled = false;
					if (Parent != null)
					{
						Parent.Cursor = Cursors.WaitCursor;
					}
				}
				SqlServerBrowser.GetDatabaseNamesAsync(
					_connectionBuilder[ConnectionBuilder.DataSourceKey],
					authMode,
					userId,
					password,
					names => {
						lock (_syncObj)
						{
							if (_dbNamesRequestId != newRequestId)
							{
								return;
							}
							GetDatabaseNamesCallbackHandler(names);
							// Invoke moves the cursor and Enabled reset onto the UI thread; the
							// list has already been filled just before, inside the lock.
							Invoke(
								new MethodInvoker(
									() => {
										if (Parent != null)
										{
											Parent.Cursor = Cursors.Default;
										}
										Enabled = true;
									}));
							// Clearing the id makes any further answer carrying this request's id
							// count as stale too.
							_dbNamesRequestId = Guid.Empty;
						}
					}, this);
			}
		}

		private void GetDatabaseNamesCallbackHandler(object state)
		{
			FillDatabaseNames(state as string[]);
		}

		/// <summary>
		/// A state that is not a string array, or null, leaves the list empty; the control's cursor
		/// is restored even if filling throws.
		/// </summary>
		private void FillDatabaseNames(string[] dbNames)
		{
			BeginUpdate();
			try
			{
				Items.Clear();
				if (dbNames != null)
				{
					Items.AddRange(dbNames);
				}
			}
			finally
			{
				Cursor = Cursors.Default;
				EndUpdate();
			}
		}
	}
}
