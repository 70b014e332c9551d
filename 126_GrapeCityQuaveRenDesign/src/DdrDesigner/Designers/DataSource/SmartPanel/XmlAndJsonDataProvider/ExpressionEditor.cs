/*
 * A page that holds one editor bound to the connection builder's expression. The Expression
 * property passes reads and writes straight to the builder. A change handler copies the builder's
 * expression back into the editor whenever the builder reports a connection property change.
 */
#nullable enable

using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
    internal class ExpressionEditor : ItemBasePage
    {
        #region Constuructors

        public ExpressionEditor(IServiceProvider serviceProvider, XmlAndJsonConnectionBuilder connectionBuilder) : base(serviceProvider, "")
        {
            _connectionBuilder = connectionBuilder;
            InitializeComponents();
            _connectionBuilder.ConnectionPropertyChanged += ConnectionBuilderOnConnectionPropertyChanged;
            // The current expression is cleared and then restored after the handler is subscribed.
            // If the builder raises a change on assignment, the handler runs and the new editor
            // shows the existing value.
            var expression = _connectionBuilder.Expression;
            _connectionBuilder.Expression = string.Empty;
            connectionBuilder.Expression = expression;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _connectionBuilder.ConnectionPropertyChanged -= ConnectionBuilderOnConnectionPropertyChanged;
                base.Dispose(disposing);
            }
        }

        #endregion Constuructors

        #region Set Up Controls

        void ConnectionBuilderOnConnectionPropertyChanged(object? sender, EventArgs eventArgs)
        {
            // The handler detaches itself while it sets the editor value. If that assignment
            // writes back through Expression and makes the builder raise another change, the
            // handler cannot run again inside itself.
            _connectionBuilder.ConnectionPropertyChanged -= ConnectionBuilderOnConnectionPropertyChanged;
            _editor.Value = _connectionBuilder.Expression;
            _connectionBuilder.ConnectionPropertyChanged += ConnectionBuilderOnConnectionPropertyChanged;
        }

        private void InitializeComponents()
        {
            using (new SuspendLayoutTransaction(this))
            {
                AutoSize = true;
                // The editor is bound to this page's Expression property by name, so what the user
                // types goes directly into the builder.
                _editor = AddEditor(DataSourceSmartPanel.ConnectionEditor_TypeExpression, this, nameof(Expression));
                _editor.Dock = DockStyle.Fill;
            }
        }

        #endregion Set Up Controls

        #region Properties

        private readonly XmlAndJsonConnectionBuilder _connectionBuilder;

        /// <summary>
        /// The editing UI for this property comes from the named UITypeEditor instead of plain text
        /// entry.
        /// </summary>
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string Expression
        {
            get => _connectionBuilder.Expression;
            set => _connectionBuilder.Expression = value;
        }

        private TypedValueEditor _editor = null!;
        private Panel _panel = null!;

        #endregion Properties
    }
}
