/*
 * Holds the query text for a data-binding wizard step and validates it in two stages.
 * LinkParameterCommand asks the injected selectParameterFn for a parameter and inserts its display
 * value into the query at a given position. ValidateAsync first runs the synchronous validation of
 * the base class. Only if that passes does it wrap the text in a Query, turn it into validation
 * settings through the injected function, and await the validator's query check.
 */
using System;
using System.ComponentModel.Design;
using System.Data;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Viewer.Common;
using Query = GrapeCity.QuaveRen.PageReportModel.Query;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel;


namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal class QueryViewModel : ValidatableViewModelBase
    {
        /// <summary>
        /// Supplied by the caller and used only in ValidateAsync to turn the current text into
        /// settings for the validator.
        /// </summary>
        private Func<Query, QueryValidationSettings> _getQueryValidationSettings;
        private string _query;

        public QueryViewModel(
            QueryValidator validator,
            TreeQueryEditorViewModel queryEditor,
            Action<Action<ParameterChoice>, string> selectParameterFn,
            string query,
            Func<Query, QueryValidationSettings> getQueryValidationSettings) : base(validator)
        {
            _selectParameterFn = selectParameterFn;

            InitCommands();

            QueryEditor = queryEditor;
            Query = query;
            _getQueryValidationSettings = getQueryValidationSettings;
        }

        private void InitCommands()
        {
            // The int parameter is a character position in the query text.
            LinkParameterCommand = new DelegateCommand<int>(position =>
            {
                _selectParameterFn.Invoke(parameter =>
                {
                    // For the query "SELECT 1" with position 7, the value "p" gives "SELECT p1";
                    // when Query is null the value becomes the whole query. A position past the
                    // text length makes string.Insert throw.
                    Query = Query?.Insert(position, parameter.DisplayValue) ?? parameter.DisplayValue;
                }, DefaultParameterName);


            });
        }
        public IDelegateCommand LinkParameterCommand { get; private set; }

        public const string DefaultParameterName = "Query";

        /// <summary>
        /// Assigning the same text does nothing. The change event uses DefaultParameterName, whose
        /// value "Query" matches this property's name.
        /// </summary>
        public string Query
        {
            get { return _query; }
            set
            {
                if (value == _query)
                    return;

                _query = value;
                RaisePropertyChanged(DefaultParameterName);
            }
        }

        public TreeQueryEditorViewModel QueryEditor;
        private readonly Action<Action<ParameterChoice>, string> _selectParameterFn;

        /// <summary>
        /// Runs no query check when the base validation fails, so IsValidated stays as Validate
        /// left it.
        /// </summary>
        public async Task ValidateAsync()
        {
            Validate();

            if (IsValidated)
            {
                var query = new Query()
                {
                    CommandText = Query, CommandType = QueryCommandType.Text
                };

                var queryValidationSettings = _getQueryValidationSettings(query);

                try
                {
                    await Validator.ValidateQueryAsync(queryValidationSettings);
                }
                finally
                {
                    // In the finally block, so IsValidated follows the validator's final state
                    // even if ValidateQueryAsync throws.
                    IsValidated = Validator.ValidationState == ValidationState.Validated;
                }
            }
        }
    }
}
