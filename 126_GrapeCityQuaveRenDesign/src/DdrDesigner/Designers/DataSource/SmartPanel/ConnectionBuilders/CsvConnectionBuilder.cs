/*
 * Keeps a CSV data source connection string as one whole expression instead of splitting it into
 * pairs. Both constructors store the expression as given, and ConnectionString returns that same
 * object unchanged. Editing happens through the action from GetWizardAction, which opens a dialog
 * with the evaluated text and, on OK, replaces the stored expression with the parsed dialog
 * result.
 */
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.Controls.CsvDataSourceEditor;
using System;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders.Base;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.ConnectionBuilders
{
    internal sealed class CsvConnectionBuilder : BaseCustomTypeDescriptor, IConnectionBuilder
    {
        private IExpressionEvaluatorService _eval;
        private ExpressionInfo _connectionString;

        /// <summary>
        /// Passed to the editor dialog each time the wizard action runs.
        /// </summary>
        private readonly ResourceLocator _resourceLocator;

        public event EventHandler ConnectionStringChanged;
        public event EventHandler ConnectionPropertyChanged;

        /// <summary>
        /// Starts from an empty string; the `as` casts give null when the provider lacks a service.
        /// </summary>
        public CsvConnectionBuilder(IServiceProvider serviceProvider)
            : this(ExpressionInfo.EmptyString,
                serviceProvider.GetService(typeof(IExpressionEvaluatorService)) as IExpressionEvaluatorService,
                serviceProvider.GetService(typeof(ResourceLocator)) as ResourceLocator)
        {
        }
        public CsvConnectionBuilder(ExpressionInfo originalConnectionString, IExpressionEvaluatorService eval, ResourceLocator resourceLocator)
        {
            _eval = eval;
            _resourceLocator = resourceLocator;
            ParseConnectionString(originalConnectionString);
        }

        public ExpressionInfo ConnectionString => BuildConnectionString();

        private void ParseConnectionString(ExpressionInfo connectionString)
        {
            _connectionString = connectionString;
        }

        private void OnConnectionPropertyChanged()
        {
            ConnectionPropertyChanged?.Invoke(this, EventArgs.Empty);
        }

        private ExpressionInfo BuildConnectionString()
        {
            return _connectionString;
        }

        public override AdvancedPropertyInfo[] GetAdvancedProperties()
        {
            return new AdvancedPropertyInfo[]
            {
            };
        }

        /// <summary>
        /// Evaluation happens when the action runs, not when it is created, so it uses whatever
        /// expression is stored at that moment.
        /// </summary>
        public Action GetWizardAction()
        {
            return () =>
            {
                // A null evaluation result passes null text to the form through the
                // null-conditional call.
                var form = new CsvConnectionStringEditorForm(_eval.Evaluate(_connectionString)?.ToString(),
                    _resourceLocator);

                if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Only an OK result replaces the expression; cancelling keeps the previous
                    // one.
                    _connectionString = ExpressionInfo.Parse(form.ConnectionString);
                }
            };
        }

        protected override void AdvancedConnectionPropertyValueChanged(object sender, EventArgs e)
        {
            OnConnectionPropertyChanged();
        }

        public void SetConnectionString(ExpressionInfo connectionString)
        {
            ParseConnectionString(connectionString);
        }

        public void Dispose()
        {
            _connectionString = null;
        }
    }
}
