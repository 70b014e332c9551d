using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	/// <summary>
	/// Editable list of database names on the current server.
	/// </summary>
	internal sealed class DatabaseComboBox : ComboBoxEx
	{
		private Guid _dbNamesRequestId;
		private IConnectionBuilder _connectionBuilder;
		private readonly object _syncObj = new object();

		public DatabaseComboBox(IServiceProvider serviceProvider, IConnectionBuilder connectionBuilder)
			: base(serviceProvider, null)
		{
			if (connectionBuilder == null)
			{
				throw new ArgumentNullException("connectionBuilder");
			}
			_connectionBuilder = connectionBuilder;
			_connectionBuilder.ConnectionStringChanged += ConnectionStringChangedHandler;
			_connectionBuilder.ConnectionPropertyChanged += ConnectionPropertyChangedHandler;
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

		/// <summary>
		/// Fired when the database has been changed.
		/// </summary>
		public event EventHandler DatabaseChanged;

		protected override void OnValidated(EventArgs e)
		{
			base.OnValidated(e);
			// Raised on every validation, whether or not the text actually changed.
			DatabaseChanged?.Invoke(this, EventArgs.Empty);
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Loading waits for a handle because the callback marshals back with Invoke; before
			// this, InvalidateDatabaseList only clears the items.
			InvalidateDatabaseList();
		}

		public void InvalidateDatabaseList()
		{
			// Items are cleared first so that no stale names stay when the settings become too
			// incomplete to query.
			Items.Clear();

			if (_connectionBuilder == null)
			{
				return;
			}

			IAdvancedConnectionBuilder advConnectionBuilder = _connectionBuilder as IAdvancedConnectionBuilder;

			if (advConnectionBuilder == null)
			{
				return;
			}

			string integratedSecurityStr = advConnectionBuilder["Integrated Security"];
			string dataSource = advConnectionBuilder["Data Source"];
			string userId = advConnectionBuilder["User Id"];
			string password = advConnectionBuilder.GetPassword();

			// Invalid data source
			if (dataSource == null || dataSource.Length == 0)
			{
				return;
			}

			SqlServerBrowser.AuthenticationMode authenticationMode;
			bool integratedSecurity;
			// A missing or unparsable Integrated Security value counts as false, so the
			// user/password path is taken.
			if (bool.TryParse(integratedSecurityStr, out integratedSecurity) && integratedSecurity)
			{
				authenticationMode = SqlServerBrowser.AuthenticationMode.TrustedAuthentication;
			}
			else
			{
				// User ID is required for user/password authentication
				if (userId == null || userId.Length == 0)
				{
					return;
				}
				authenticationMode = SqlServerBrowser.AuthenticationMode.UserPassword;
			}
			// Only get database names if the handle has been created
			if (IsHandleCreated)
			{
				// UI should at least look as if it's busy while the database list is loading
				Cursor = Cursors.AppStarting;

				Guid newRequestId;
				// The id is replaced under the same lock the callback checks, so a reply cannot be
				// compared against a half-issued request.
				lock (_syncObj)
				{
					newRequestId = Guid.NewGuid();
					_dbNamesRequestId = newRequestId;
					Enabled = false;
					if (Parent != null)
						Parent.Cursor = Cursors.WaitCursor;
				}

				// Data Source is read again here, not taken from the checked local.
				SqlServerBrowser.GetDatabaseNamesAsync(advConnectionBuilder["Data Source"], authenticationMode, userId, password, new WaitCallback(names =>
				{
					// When we reach this point we check if our request is last one made
					//		then process results, else discard
					// This way we won't display wrongly ordered results (e.g. previous 
					//		requests results after the new ones)
					lock (_syncObj)
					{
						// Only the newest request may fill the list; a reply to an older request
						// arrives after a newer one has replaced the id, and is dropped without
						// touching the items or re-enabling the box.
						if (_dbNamesRequestId != newRequestId)
							return;
						GetDatabaseNamesCallbackHandler(names);
						// Invoke blocks this worker thread until the UI thread runs the delegate,
						// while _syncObj is still held.
						Invoke(new MethodInvoker(() =>
						{
							if (Parent != null)
								Parent.Cursor = Cursors.Default;

							Enabled = true;
						}));
						// Clearing the id means a duplicate or late reply for this same request no
						// longer matches, so the list is filled once per request.
						_dbNamesRequestId = Guid.Empty;
					}
				}), this, CancellationToken.None);
			}
		}

		private void GetDatabaseNamesCallbackHandler(object state)
		{
			FillDatabaseNames(state as string[]);
		}

		/// <summary>
		/// A null array leaves the list empty; the cursor is reset even if filling throws.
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
