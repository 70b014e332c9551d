/*
 * A smart-panel editor that shows a labelled text box tied to the "Data Source" key of an advanced
 * connection builder. When the text box is validated, its text is written into the builder. When
 * the builder raises ConnectionStringChanged, the key is copied back into the box, but only if the
 * connection string is constant. The constructor subscribes to that event and Dispose unsubscribes
 * from it.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Controls;
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel
{
    internal sealed class ServerNameEditor : DesignerActionContainer
    {
        private LabelEx _labelServerName;
        private TextBoxEx _textBoxServerName;
        private readonly IAdvancedConnectionBuilder _connectionBuilder;
        private AssociatedControlGroup _controlGroup;

        public ServerNameEditor(IServiceProvider serviceProvider, IAdvancedConnectionBuilder connectionBuilder) : base(serviceProvider)
        {
            if (connectionBuilder == null)
            {
                throw new ArgumentNullException(nameof(connectionBuilder));
            }

            _connectionBuilder = connectionBuilder;
            _connectionBuilder.ConnectionStringChanged += OnConnectionStringChanged;

            InitializeComponents();

            // This first fill must come after InitializeComponents, because UpdateUI writes to the
            // text box that method creates. A non-constant connection string leaves the box as it
            // was created.
            if (_connectionBuilder.ConnectionString.IsConstant)
                UpdateUI();
        }

        private void InitializeComponents()
        {
            _labelServerName = new LabelEx(ServiceProvider);
            _textBoxServerName = new TextBoxEx(ServiceProvider);

            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();

                _labelServerName.AutoSize = true;
                _labelServerName.Text = DataSourceSmartPanel.ServerName;
                // Handling Validated rather than each text change means the builder gets one write
                // when focus leaves the box and validation succeeds.
                _textBoxServerName.Validated += OnServerNameValidated;

                _controlGroup = new AssociatedControlGroup(_labelServerName, _textBoxServerName, ServiceProvider);
                Controls.Add(_controlGroup);

                ComponentsToDispose.Add(new StackLayoutManager(this, ServiceProvider));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The break makes this loop run at most once, so it acts as an if. Unsubscribing is
            // skipped when disposing is false.
            while (disposing)
            {
                if (_connectionBuilder != null)
                {
                    _connectionBuilder.ConnectionStringChanged -= OnConnectionStringChanged;
                }

                break;
            }
            base.Dispose(disposing);
        }

        private void OnServerNameValidated(object sender, EventArgs e)
        {
            // The text is stored as is, so an empty box writes an empty "Data Source" value.
            _connectionBuilder["Data Source"] = _textBoxServerName.Text;
        }

        private void OnConnectionStringChanged(object sender, EventArgs e)
        {
            // For a non-constant connection string the box is not refreshed and keeps its last
            // text.
            if (_connectionBuilder.ConnectionString.IsConstant)
            {
                UpdateUI();
            }
        }

        private void UpdateUI()
        {
            _textBoxServerName.Text = _connectionBuilder["Data Source"];
        }
    }
}
