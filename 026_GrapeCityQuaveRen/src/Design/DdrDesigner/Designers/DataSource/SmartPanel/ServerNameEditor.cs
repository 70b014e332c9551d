/*
 * Shows a labeled text box for the server name and keeps it in step with the "Data Source" entry
 * of a shared ConnectionBuilder. Edits are written to the builder only when the text box raises
 * Validated, which is normally on focus loss, not on each keystroke. When the builder raises
 * ConnectionStringChanged, the text box is refreshed, but only while the connection string is a
 * constant expression. The constructor subscribes to that event and Dispose unsubscribes.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
	#region class ServerNameEditor
	internal sealed class ServerNameEditor : DesignerActionContainer
	{
		private LabelEx _labelServerName;
		private TextBoxEx _textBoxServerName;
		private ConnectionBuilder _connectionBuilder;
		private AssociatedControlGroup _controlGroup;

		public ServerNameEditor(IServiceProvider serviceProvider,
			ConnectionBuilder connectionBuilder)
			:base(serviceProvider)
		{
			if (connectionBuilder == null)
				throw new ArgumentNullException("connectionBuilder");

			_connectionBuilder = connectionBuilder;
			// The builder can outlive this editor, so Dispose removes this handler.
			_connectionBuilder.ConnectionStringChanged += new EventHandler(OnConnectionStringChanged);

			InitializeComponents();

			// With a non-constant expression the text box starts empty, because there are no
			// parsed values to show.
			if (_connectionBuilder.ConnectionString.IsConstant)
			{
				UpdateUI();
			}
		}

		private void InitializeComponents()
		{
			_labelServerName = new LabelEx(ServiceProvider, null);
			_textBoxServerName = new TextBoxEx(ServiceProvider, null);

			using (new SuspendLayoutTransaction(this))
			{
				Controls.Clear();

				_labelServerName.AutoSize = true;
				_labelServerName.Text = DataSourceSmartPanel.ServerName;

				_textBoxServerName.Validated += OnServerNameValidated;

				_controlGroup = new AssociatedControlGroup(_labelServerName, _textBoxServerName, ServiceProvider);
				Controls.Add(_controlGroup);

				ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_connectionBuilder != null)
				{
					// A new delegate instance still removes the handler, because delegates compare
					// equal when their target and method match.
					_connectionBuilder.ConnectionStringChanged -= new EventHandler(OnConnectionStringChanged);
				}
			}
			base.Dispose(disposing);
		}

		private void OnServerNameValidated(object sender, EventArgs e)
		{
			// The builder decides what an empty string means for this key; the text box does not
			// filter it.
			_connectionBuilder["Data Source"] = _textBoxServerName.Text;
		}

		private void OnConnectionStringChanged(object sender, EventArgs e)
		{
			if (_connectionBuilder.ConnectionString.IsConstant)
			{
				UpdateUI();
			}
		}

		private void UpdateUI()
		{
			// The text box shows whatever the builder's indexer returns, including an empty string
			// when no value is present.
			_textBoxServerName.Text = _connectionBuilder["Data Source"];
		}
	}
	#endregion
}
