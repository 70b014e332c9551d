/*
 * Edits the server part of a SQL connection in the smart panel. A server-name label and combo box
 * are stacked above a logon editor and a database-connect editor, and all three share one
 * SqlConnectionBuilder. Picking or typing a server writes the "Data Source" key to the builder.
 * When the builder reports a string or property change and its connection string is constant, the
 * combo box text is reloaded from that key. Dispose removes the event handlers added by the
 * constructor and InitializeComponents.
 */
using System;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Controls;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal sealed class SqlConnectionEditor : DesignerActionContainer
    {
        /// <summary>
        /// The same builder instance is handed to both child editors, so all three read and write
        /// one set of connection settings.
        /// </summary>
        private Designers.DataSource.SmartPanel.ConnectionBuilders.SqlConnectionBuilder _sqlConnectionBuilder;
        private LabelEx _labelServerName;
        private SqlServerComboBox _sqlServerComboBox;
        private AssociatedControlGroup _serverControlGroup;
        private SqlServerLogonEditor _sqlServerLogonEditor;
        private SqlDatabaseConnectEditor _sqlDatabaseConnectEditor;
        private GrapeCity.QuaveRen.PageReportModel.DataSource _dataSource;

        public SqlConnectionEditor(
          IServiceProvider serviceProvider,
          Designers.DataSource.SmartPanel.ConnectionBuilders.SqlConnectionBuilder sqlConnectionBuilder,
          GrapeCity.QuaveRen.PageReportModel.DataSource dataSource)
          : base(serviceProvider, false)
        {
            this._sqlConnectionBuilder = sqlConnectionBuilder ?? throw new ArgumentNullException(nameof (sqlConnectionBuilder));
            // Both events go to the same handler, so either kind of change refreshes the server
            // text.
            this._sqlConnectionBuilder.ConnectionStringChanged += new EventHandler(this.OnConnectionStringChanged);
            this._sqlConnectionBuilder.ConnectionPropertyChanged += new EventHandler(this.OnConnectionStringChanged);
            this._dataSource = dataSource ?? throw new ArgumentNullException(nameof (dataSource));
            this.InitializeComponents();
            // The combo box is filled from the builder only when its connection string is
            // constant; otherwise it keeps the state InitializeComponents gave it.
            if (!this._sqlConnectionBuilder.ConnectionString.IsConstant)
                return;
            this.UpdateUI();
        }

        private void InitializeComponents()
        {
            this._labelServerName = new LabelEx(this.ServiceProvider, null)
            {
                AutoSize = true,
                Text = GrapeCity.QuaveRen.Design.Resources.DataSourceSmartPanel.ServerName
            };
            this._sqlServerComboBox = new SqlServerComboBox(this.ServiceProvider);
            this._sqlServerComboBox.SqlServerChanged += new EventHandler(this.OnSqlServerChanged);
            this._serverControlGroup = new AssociatedControlGroup((Control) this._labelServerName, (Control) this._sqlServerComboBox, this.ServiceProvider);
            this._sqlServerLogonEditor = new SqlServerLogonEditor(this.ServiceProvider, this._sqlConnectionBuilder, this._dataSource);
            this._sqlDatabaseConnectEditor = new SqlDatabaseConnectEditor(this.ServiceProvider, this._sqlConnectionBuilder);
            // Stack arranges the server row, the logon editor and the database-connect editor; the
            // control it returns becomes the only child once Controls.Clear has run below.
            var layout = this.Stack(new Control[] { (Control)this._serverControlGroup, (Control)this._sqlServerLogonEditor, (Control)this._sqlDatabaseConnectEditor });
            SuspendLayoutTransaction suspendLayoutTransaction = (SuspendLayoutTransaction) null;
            try
            {
                suspendLayoutTransaction = new SuspendLayoutTransaction(this, true);
                this.Controls.Clear();
                this.AutoScroll = true;
                Controls.Add((Control) layout);
            }
            finally
            {
                // Disposed in finally so the layout transaction ends even if adding the controls
                // throws.
                suspendLayoutTransaction?.Dispose();
            }
            Resize += (sender, args) => {
                // Redoes layout when a vertical scroll bar is shown, its Maximum is over 100, and
                // it differs from the stacked layout's height minus one. For example, with a
                // layout height of 300, a Maximum of 299 is left alone, while 350 triggers
                // PerformLayout.
                if (VerticalScroll.Visible && VerticalScroll.Maximum > 100 && (VerticalScroll.Maximum != layout.Height - 1)) {
                    PerformLayout();
                }
            };
        }

        private void OnSqlServerChanged(object sender, EventArgs e)
        {
            // A typed server name has no selected item, so the typed text is used; otherwise the
            // selected item's invariant-culture string is written to "Data Source".
            if (this._sqlServerComboBox.SelectedItem == null)
                this._sqlConnectionBuilder["Data Source"] = Convert.ToString((object) this._sqlServerComboBox.Text, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
            else
                this._sqlConnectionBuilder["Data Source"] = Convert.ToString(this._sqlServerComboBox.SelectedItem, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture);
        }

        private void OnConnectionStringChanged(object sender, EventArgs e)
        {
            if (!this._sqlConnectionBuilder.ConnectionString.IsConstant)
                return;
            this.UpdateUI();
        }

        private void UpdateUI()
        {
            // A key missing from the builder shows up as whatever the indexer returns for it,
            // which becomes the combo box text.
            this._sqlServerComboBox.Text = this._sqlConnectionBuilder["Data Source"];
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the handlers that were added to the builder and the combo box, so those
                // objects no longer hold delegates that point into this disposed control.
                if (this._sqlConnectionBuilder != null)
                {
                    this._sqlConnectionBuilder.ConnectionStringChanged -= new EventHandler(this.OnConnectionStringChanged);
                    this._sqlConnectionBuilder.ConnectionPropertyChanged -= new EventHandler(this.OnConnectionStringChanged);
                }
                if (this._sqlServerComboBox != null)
                    this._sqlServerComboBox.SqlServerChanged -= new EventHandler(this.OnSqlServerChanged);
            }
            base.Dispose(disposing);
        }
    }
}
