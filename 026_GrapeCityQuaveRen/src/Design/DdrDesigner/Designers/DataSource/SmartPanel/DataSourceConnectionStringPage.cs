/*
 * Shows a report data source's connection string on a smart-panel page and lets the user edit it.
 * When the selected data provider supplies a custom editor type, the page uses a typed value
 * editor bound to the ConnectString property; otherwise it uses a multiline text box under a
 * toolbar. Text-box edits are written back when the box is validated, and changes raised by the
 * connection builder are copied into the control and the report model. Validation prompts for
 * credentials, subscribes to the schema provider's completion event and starts an asynchronous
 * check. The completion handler unsubscribes, shows any warning and may start validation again.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	internal sealed class DataSourceConnectionStringPage : DataSourcePageBase
	{
		#region members
		/// <summary>
		/// Set to true by every text change and never reset in this class, so it records whether
		/// the text was ever edited.
		/// </summary>
		public bool ConnectionStringIsChanged;
		private ConnectionStringToolbar _connectionStringToolbar;
		private TextBoxEx _textBoxConnectionString;
		/// <summary>
		/// Lets SetCursorSafely marshal itself onto the control's UI thread.
		/// </summary>
		private delegate void SetCursorDelegate(Control control, Cursor cursor);


		private const string ConnectStringPropertyName = "ConnectString";
		private TypedValueEditor _connectStringEditor;

		private readonly ConnectionBuilder _connectionBuilder;
		/// <summary>
		/// Cleared when validation starts and set by text changes, so the completion handler can
		/// drop results for text that has since changed.
		/// </summary>
		private bool _connectionChangesSinceValidationStarted;
		private readonly ICredentialsCacheService _credentialsCacheService;
		/// <summary>
		/// Result of the most recent credentials dialog; it stays at the default value until a
		/// prompt is shown.
		/// </summary>
		private DialogResult _dialogResult;
		private ToolTip _toolTip;
		/// <summary>
		/// Stops MouseMove from showing the tooltip again on every move; MouseLeave clears it.
		/// </summary>
		private bool _tooltipIsShown;
		#endregion

		#region constructor
		public DataSourceConnectionStringPage(IServiceProvider serviceProvider, PageReportModel.DataSource dataSource, ConnectionBuilder connectionBuilder)
			: base(serviceProvider, dataSource, "ConnectionString_Panel")
		{
			if (connectionBuilder == null)
			{
				throw new ArgumentNullException(nameof(connectionBuilder));
			}

			_connectionBuilder = connectionBuilder;
			_connectionBuilder.ConnectionPropertyChanged += OnConnectionBuilderPropertyChanged;

			_credentialsCacheService = serviceProvider.GetService(typeof(ICredentialsCacheService)) as ICredentialsCacheService;
			// Null when no available provider matches or the matching provider has no custom
			// editor, which selects the text-box layout.
			var connectStringCustomEditor = GetConnectStringCustomEditor(serviceProvider, dataSource);
			InitializeComponents(connectStringCustomEditor);

			_toolTip = new();
			MouseMove += OnDataSourceConnectionStringPageMouseMove;
			MouseLeave += OnDataSourceConnectionStringPageMouseLeave;
		}

		#endregion

		#region methods
		/// <summary>
		/// Creates either the text box or the typed editor, never both, and later code tells the
		/// modes apart by checking whether _textBoxConnectionString is null.
		/// </summary>
		private void InitializeComponents(Type connectStringCustomEditor)
		{
			if (connectStringCustomEditor == null)
			{
				_textBoxConnectionString = new(ServiceProvider, null) { MaxLength = MaxConnectionStringLength };
			}
			else
			{
				var connectStringProperty = ComponentProperty.Create(DataSource.ConnectionProperties, ConnectStringPropertyName, connectStringCustomEditor);
				connectStringProperty.AddComponentUpdateNotification(Report, DataSourcesDescriptor);

				_connectStringEditor = new(ServiceProvider, LayoutStyle.LabelAbove, CommonResources.LabelConnectionString,
					connectStringProperty);
			}

			if (connectStringCustomEditor == null)
			{
				_connectionStringToolbar = new(ServiceProvider);
				// The edit button appears only when the builder offers a wizard action.
				if (_connectionBuilder.GetWizardAction() != null)
				{
					_connectionStringToolbar.ShowEditButton();
				}
				_connectionStringToolbar.Dock = DockStyle.Top;
				_connectionStringToolbar.ItemCommand += OnConnectionToolbarClick;
				// Validation stays off until the first text change enables it.
				_connectionStringToolbar.DisableValidateButton();

				_textBoxConnectionString.Dock = DockStyle.Fill;
				_textBoxConnectionString.Multiline = true;
				_textBoxConnectionString.ScrollBars = ScrollBars.Both;
				var connectionString = Utils.IsEmptyExpression(_connectionBuilder.ConnectionString) ? string.Empty : _connectionBuilder.ConnectionString.ToString();
				// A 70000-character string shows its first 65536 characters in a disabled box, and
				// OnConnectionStringValidated then ignores the box so the truncated text never
				// replaces the full value.
				if (connectionString.Length > MaxConnectionStringLength)
				{
					_textBoxConnectionString.Text = connectionString.Substring(0, MaxConnectionStringLength);
					_textBoxConnectionString.Enabled = false;
				}
				else
				{
					_textBoxConnectionString.Text = connectionString;
					_textBoxConnectionString.Enabled = true;
				}
				// Handlers are attached after Text is set, so filling the box does not count as a
				// user edit.
				_textBoxConnectionString.Validated += OnConnectionStringValidated;
				_textBoxConnectionString.TextChanged += OnConnectionStringTextChanged;
			}

			if (_textBoxConnectionString != null)
			{
				Controls.Add(_connectionStringToolbar);
				Controls.Add(_textBoxConnectionString);
			}
			else
			{
				Controls.Add(_connectStringEditor);
			}
			Dock = DockStyle.Fill;

			// Bringing the fill-docked box to the front makes it dock last, so it takes the space
			// left below the top-docked toolbar.
			_textBoxConnectionString?.BringToFront();
		}

		private void OnConnectionToolbarClick(ToolbarEx sender, ToolbarEx.ItemCommandArgs e)
		{
			if (_connectionStringToolbar == null)
			{
				return;
			}

			if (_connectionStringToolbar.IsBuildExpressionItem(e.Item))
			{
				BuildExpression();
			}
			else if (_connectionStringToolbar.IsValidateItem(e.Item))
			{
				Validate();
			}
			else if (_connectionStringToolbar.IsEditItem(e.Item))
			{
				// After the wizard runs, the builder's string is read back into the control and
				// the model.
				var action = _connectionBuilder.GetWizardAction();
				if (action != null)
				{
					action();
					UpdateConnectionString();
				}
			}
		}

		private void OnConnectionBuilderPropertyChanged(object sender, EventArgs e)
		{
			UpdateConnectionString();
		}

		/// <summary>
		/// Applies the same truncate-and-disable rule as initialization; setting Text fires
		/// TextChanged, which marks the string changed and can enable validation.
		/// </summary>
		private void UpdateConnectionString()
		{
			var connectionString = _connectionBuilder.ConnectionString;
			if (_textBoxConnectionString != null)
			{
				if (connectionString.ToString().Length > MaxConnectionStringLength)
				{
					_textBoxConnectionString.Enabled = false;
					_textBoxConnectionString.Text = connectionString.ToString().Substring(0, MaxConnectionStringLength);
				}
				else
				{
					_textBoxConnectionString.Enabled = true;
					_textBoxConnectionString.Text = (string)connectionString;
				}
			}
			else
			{
				_connectStringEditor.ValueAsExpression = connectionString;
			}

			UpdateReportConnectionString(connectionString);
		}

		/// <summary>
		/// Parses the box text as an expression and pushes it to the model and then the builder; a
		/// disabled box holds truncated text, so it is skipped.
		/// </summary>
		private void OnConnectionStringValidated(object sender, EventArgs e)
		{
			if (_textBoxConnectionString == null || !_textBoxConnectionString.Enabled)
			{
				return;
			}

			var connectionString = ExpressionInfo.FromString(_textBoxConnectionString.Text);
			UpdateReportConnectionString(connectionString);
			_connectionBuilder.ConnectionString = connectionString;
		}

		private void OnConnectionStringTextChanged(object sender, EventArgs e)
		{
			_connectionChangesSinceValidationStarted = true;

			// Builders of type BasicConnectionBuilder never get an enabled validate button.
			if (_connectionStringToolbar != null && !(_connectionBuilder is BasicConnectionBuilder))
			{
				_connectionStringToolbar.EnabledValidateButton();
			}

			ConnectionStringIsChanged = true;
		}

		/// <summary>
		/// Runs when the asynchronous validation started by Validate finishes; it resets the cursor
		/// first and shows any message in the finally block.
		/// </summary>
		private void OnDataSourceValidationCompleted(object sender, ValidateDataSourceCompletedEventArgs args)
		{
			SetCursor(Cursors.Default);

			var messageKind = MessageKind.None;
			var messageText = string.Empty;
			var positiveResult = true;
			try
			{
				// The text changed while validation ran, so the result is stale; the finally block
				// still runs but, with no message and a positive result, does nothing.
				if (_connectionChangesSinceValidationStarted)
				{
					DataSchemaProvider.ValidateDataSourceCompleted -= OnDataSourceValidationCompleted;
					return;
				}

				if (_connectionStringToolbar != null)
				{
					_connectionStringToolbar.DisableValidateButton();
				}
				DataSchemaProvider.ValidateDataSourceCompleted -= OnDataSourceValidationCompleted;

				// Results not listed here keep the defaults, so no message is shown and validation
				// is not repeated.
				switch (args.ValidationResult.Result)
				{
					case DataSourceValidationResult.NotSupported:
						messageKind = MessageKind.Warning;
						messageText = args.ValidationResult.Message;
						break;
					case DataSourceValidationResult.NoConnection:
						messageKind = MessageKind.None;
						messageText = string.Empty;
						break;
					case DataSourceValidationResult.Invalid:
						messageKind = MessageKind.Warning;
						messageText = args.ValidationResult.Message;
						// Invalid after the user confirmed the credentials dialog starts
						// validation again, which prompts for credentials anew; Invalid after a
						// cancelled dialog does not.
						positiveResult = _dialogResult != DialogResult.OK;
						break;
				}
			}
			finally
			{
				// The handler can fire after the page is torn down, so the message is skipped once
				// the text box is disposed; in editor mode the box is null and the message is
				// still shown.
				var isTextboxDisposed = _textBoxConnectionString?.IsDisposed == true;
				if (!isTextboxDisposed && messageKind != MessageKind.None)
				{
					MessageBox.Show(this, messageText, "GrapeCity QuaveRen Report Designer", MessageBoxButtons.OK,
						MessageBoxIcon.Warning);
				}
				if (!positiveResult)
				{
					Validate();
				}
			}
		}

		/// <summary>
		/// Detaches every handler this page attached, including the schema-provider subscription,
		/// and clears the builder and editor values.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				MouseMove -= OnDataSourceConnectionStringPageMouseMove;
				MouseLeave -= OnDataSourceConnectionStringPageMouseLeave;
				SetCursor(Cursors.Default);
				if (_connectionStringToolbar != null)
				{
					_connectionStringToolbar.ItemCommand -= OnConnectionToolbarClick;
					_connectionStringToolbar.Dispose();
					_connectionStringToolbar = null;
				}

				if (_connectionBuilder != null)
				{
					_connectionBuilder.ConnectionPropertyChanged -= OnConnectionBuilderPropertyChanged;
					_connectionBuilder.ConnectionString = null;
				}

				if (_connectStringEditor != null)
				{
					_connectStringEditor.ValueAsExpression = null;
				}

				if (_textBoxConnectionString != null)
				{
					_textBoxConnectionString.Validated -= OnConnectionStringValidated;
					_textBoxConnectionString.TextChanged -= OnConnectionStringTextChanged;
					_textBoxConnectionString.Text = null;
				}

				DataSchemaProvider.ValidateDataSourceCompleted -=
					OnDataSourceValidationCompleted;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Shows the explanatory tooltip only while the pointer is over a disabled, truncated text
		/// box, and only once until the pointer leaves.
		/// </summary>
		private void OnDataSourceConnectionStringPageMouseMove(object sender, MouseEventArgs e)
		{
			var child = GetChildAtPoint(e.Location);
			if (_textBoxConnectionString != null && child == _textBoxConnectionString && !_textBoxConnectionString.Enabled && !_tooltipIsShown)
			{
				_toolTip.Show(DataSourceSmartPanel.ConnectionString_EditDisabledMessage, _textBoxConnectionString, 50, 100);
				_tooltipIsShown = true;
			}
		}

		private void OnDataSourceConnectionStringPageMouseLeave(object sender, EventArgs e)
		{
			if (_textBoxConnectionString == null)
			{
				return;
			}
			_toolTip.Hide(_textBoxConnectionString);
			_tooltipIsShown = false;
		}

		/// <summary>
		/// Writes the expression into the model inside a ComponentUpdate scope. For a constant
		/// string, "Integrated Security" set to True or SSPI, in any letter case, turns integrated
		/// security on, and any other value turns it off. A non-constant expression returns early
		/// and leaves the flag unchanged.
		/// </summary>
		private void UpdateReportConnectionString(ExpressionInfo connectionString)
		{
			using (new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(Report, DataSourcesDescriptor))
			{
				DataSource.ConnectionProperties.ConnectString = connectionString;

				if (!connectionString.IsConstant)
				{
					return;
				}

				var authType = _connectionBuilder["Integrated Security"];
				if (string.Compare(authType, "True", true, System.Globalization.CultureInfo.InvariantCulture) == 0 ||
					string.Compare(authType, "SSPI", true, System.Globalization.CultureInfo.InvariantCulture) == 0)
				{
					DataSource.ConnectionProperties.IntegratedSecurity = true;
				}
				else
				{
					DataSource.ConnectionProperties.IntegratedSecurity = false;
				}
			}
		}

		/// <summary>
		/// Does nothing unless both the designer host and the UI service are available. A confirmed
		/// expression is written to the active control and parsed into the model.
		/// </summary>
		private void BuildExpression()
		{
			var designerHost = ServiceProvider.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
			if (designerHost == null)
			{
				return;
			}
			if (!(ServiceProvider.GetService(typeof(System.Windows.Forms.Design.IUIService)) is System.Windows.Forms.Design.IUIService uiService))
			{
				return;
			}

			var form = new ExpressionForm(designerHost);
			if (_textBoxConnectionString != null)
			{
				form.Expression = _textBoxConnectionString.Text;
			}
			else
			{
				form.Expression = (string)_connectStringEditor.ValueAsExpression;
			}

			if (uiService.ShowDialog(form) == DialogResult.OK)
			{
				var converter = new StringExpressionInfoConverter();
				// In text-box mode, assigning this string fires TextChanged, which enables
				// validation like a typed edit.
				var newConnectionString = converter.ConvertToString(form.Expression);
				if (_textBoxConnectionString != null)
				{
					_textBoxConnectionString.Text = newConnectionString;
				}
				else
				{
					_connectStringEditor.ValueAsExpression = (ExpressionInfo)form.Expression;
				}

				UpdateReportConnectionString(ExpressionInfo.Parse(newConnectionString, ExpressionResultType.String));
			}
		}

		/// <summary>
		/// Prompts only when the data source defines a prompt. Cached credentials are cleared
		/// first, so a cancelled dialog leaves none cached.
		/// </summary>
		private void PromptCredentials(PageReportModel.DataSource dataSource)
		{
			if (string.IsNullOrEmpty(dataSource.ConnectionProperties.Prompt))
			{
				return;
			}

			_credentialsCacheService.ClearCredentials(dataSource);
			using (var dlg = new CredentialsDialog(dataSource.Name, dataSource.ConnectionProperties.Prompt))
			{
				var dialogResult = dlg.ShowDialog();
				_dialogResult = dialogResult;
				if (dialogResult == DialogResult.OK)
				{
					var credentials = new Credentials(dlg.UserName, dlg.Password);
					_credentialsCacheService.SetCredentials(dataSource, credentials);
				}
			}
		}

		/// <summary>
		/// The order matters: credentials are gathered before the change flag is reset, and the
		/// handler is subscribed before the async call so a fast completion is not missed.
		/// </summary>
		private void Validate()
		{
			SetCursor(Cursors.AppStarting);

			PromptCredentials(DataSource);

			var credentialsMaybe = _credentialsCacheService.GetCredentials(DataSource);
			if (credentialsMaybe == null)
			{
				// Without cached credentials, validation runs with an empty user name and
				// password.
				credentialsMaybe = new Credentials(string.Empty, string.Empty);
			}

			_connectionChangesSinceValidationStarted = false;
			DataSchemaProvider.ValidateDataSourceCompleted += OnDataSourceValidationCompleted;

			// A clone of the data source is validated, so the check does not act on the live model
			// object.
			DataSchemaProvider.ValidateDataSourceAsync(GetDataSourceClone(), credentialsMaybe.Value, this);
		}

		private void SetCursor(Cursor cursor)
		{
			if (Parent != null && Parent.Parent != null)
			{
				SetCursorSafely(Parent.Parent, cursor);
			}

			// In editor mode the cursor goes to the editor's top control.
			SetCursorSafely(_textBoxConnectionString ?? _connectStringEditor.TopControl, cursor);
		}

		/// <summary>
		/// When called off the UI thread it invokes itself on that thread, where InvokeRequired is
		/// false and the cursor is set directly.
		/// </summary>
		private static void SetCursorSafely(Control control, Cursor cursor)
		{
			if (control.InvokeRequired)
			{
				var method = new SetCursorDelegate(SetCursorSafely);
				control.Invoke(method, new object[] { control, cursor });
			}
			else
			{
				control.Cursor = cursor;
			}
		}

		#endregion

		#region properties
		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ReportDataSourceSPGeneralConnectionStringContext; }
		}

		#endregion

		#region Static

		#region Constants
		/// <summary>
		/// Display limit in characters; longer strings are truncated and made read-only.
		/// </summary>
		internal const int MaxConnectionStringLength = 65536;
		#endregion

		/// <summary>
		/// Compares the data source's provider name with each available invariant name, ignoring
		/// case, and returns the first match's editor type, or null if none match.
		/// </summary>
		private static Type GetConnectStringCustomEditor(IServiceProvider serviceProvider, PageReportModel.DataSource dataSource)
		{
			var dataProviderManager = SmartPanelDataProviderManager.Create(serviceProvider);

			foreach (DataProviderInfo info in dataProviderManager.AvailableDataProviders)
			{
				if (string.Compare(dataSource.ConnectionProperties.DataProvider, info.InvariantName, true) == 0)
				{
					return info.ConnectStringEditorType;
				}
			}

			return null;
		}

		#endregion

		#region overrides

		/// <summary>
		/// The wait image exists only in text-box mode, because the toolbar is created only there.
		/// </summary>
		protected override void SchemaUpdateStarted()
		{
			base.SchemaUpdateStarted();
			if (_connectionStringToolbar != null)
			{
				_connectionStringToolbar.ShowWaitImage(true);
			}
		}

		protected override void SchemaUpdateStopped()
		{
			base.SchemaUpdateStopped();
			if (_connectionStringToolbar != null)
			{
				_connectionStringToolbar.ShowWaitImage(false);
			}
		}
		#endregion
	}
}
