/*
 * Validates data-binding wizard input and reports the results through ValidationState, an alert
 * manager and the shared busy state. The input covers a query, a resource name, data set names and
 * parameter names. ValidateQueryAsync turns the current query parameters into a dictionary of
 * testing values and wraps it in two nested expression contexts, so expressions reach it under the
 * name "Parameters". It then asks the data wizard service to validate the settings. Name checks
 * require a valid CLR identifier that differs from every other item's name. SetState changes the
 * state, optionally toggles busy, and shows success or error or hides the info alert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using GrapeCity.QuaveRen.Core.Rendering;
using GrapeCity.QuaveRen.Design.DataBindingWizard;
using GrapeCity.QuaveRen.Design.DataBindingWizard.ViewModels;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.ExpressionEvaluation;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.Enterprise.Data.Expressions.Evaluation;
using GrapeCity.Enterprise.Data.Expressions.Parser;
using GrapeCity.QuaveRen.Design.QueryDesignerImpl;
using GrapeCity.QuaveRen.Expressions;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class ValidationViewModel : IQueryValidator
	{
		private readonly IDataWizardService _dataWizardService;
		private readonly IValidatonContext _validationHost;
		private readonly Func<BindingList<QueryParameterInfo>> _getParameters;
		private string _validationError;
		private readonly IAlertManager _alertManager;
		private readonly IStateUpdater _stateUpdater;
		private readonly Func<bool> _getIntegratedSecurity;

		public ValidationState ValidationState { get; set; }

		public ValidationViewModel(IAlertManager alertManager, IStateUpdater stateUpdater, IDataWizardService dataWizardService, IValidatonContext validationHost,
			Func<BindingList<QueryParameterInfo>> getParameters, Func<bool> getIntegratedSecurity)
		{
			_alertManager = alertManager;
			_stateUpdater = stateUpdater;
			_dataWizardService = dataWizardService;
			_validationHost = validationHost;
			_getParameters = getParameters;
			_getIntegratedSecurity = getIntegratedSecurity;
		}

		/// <summary>
		/// True only when a ResourceLocator service exists, the name is not blank, and the lookup
		/// as a file resource yields a non-null stream.
		/// </summary>
		public bool ValidateResource(string resourceName)
		{
			if (_dataWizardService == null)
				return false;

			var locator = _dataWizardService.ServiceProvider.GetService(typeof(ResourceLocator)) as ResourceLocator;
			if (string.IsNullOrWhiteSpace(resourceName) || locator == null)
				return false;

			var res = locator.GetResource(new ResourceInfo(resourceName, ResourceType.File));
			Stream stream = res.Value;
			return stream != null;
		}

		public async Task ValidateQueryAsync(QuerySettings settings)
		{
			if (settings == null)
				return;

			// Same busy handshake as the connection test: later SetState calls release busy only
			// if this request returned true.
			var updateState = SetState(ValidationState.InProgress, true);
			try
			{
				// ToDictionary throws on duplicate parameter names; that exception is reported as a
				// validation error and clears busy.
				var dictParams = _getParameters().ToDictionary(x => x.Name, x => new ParameterProxy(x.Name, x.TestingValue));
				// The evaluator resolves parameter names to ParameterProxy records that hold each
				// parameter's testing value as a string.
				var evalSvc = new ExpressionEvaluatorService(new ExpressionContext(dictParams));
				var validationResult = await _dataWizardService.ValidateAsync(settings, evalSvc, _getIntegratedSecurity());
				if (validationResult.IsSuccess)
					SetState(ValidationState.Validated, updateState);
				else
				{
					_validationError = validationResult.ErrorMessage;
					SetState(ValidationState.Error, updateState);
				}
			}
			catch (Exception ex)
			{
				_validationError = ex.Message;
				SetState(ValidationState.Error, updateState);
			}
		}

		public void ValidateDataSet(DataSetInfo dataSet)
		{
			// The data set is excluded by reference so it never clashes with its own name; a null
			// DataSets collection yields no names.
			var existingNames = _validationHost.DataSets?.Where(ds => ds != dataSet)
				?.Select(ds => ds.DataSetName) ?? Enumerable.Empty<string>();

			ValidateItemName(dataSet.DataSetName, existingNames, true);
		}

		/// <summary>
		/// displayAlert controls only whether an error alert is shown; the success path never shows
		/// an alert.
		/// </summary>
		public void ValidateParameter(ParameterInfo parameter, bool displayAlert)
		{
			var existingNames = _validationHost.Parameters?.Where(p => p != parameter)
				?.Select(p => p.Name) ?? Enumerable.Empty<string>();

			ValidateItemName(parameter.Name, existingNames, displayAlert);
		}

		/// <summary>
		/// Busy state is never touched here, and entering InProgress hides the info alert. The
		/// duplicate check is ordinal and case-sensitive, so "Total" and "total" do not clash.
		/// Success sets ValidationState directly, bypassing SetState, so no success alert appears.
		/// </summary>
		private void ValidateItemName(string name, IEnumerable<string> existingNames, bool displayAlert)
		{
			SetState(ValidationState.InProgress, false, true);

			if (!name.IsValidCLRIdentifier())
			{
				_validationError = string.Format(CommonResources.ErrorInvalidComponentItemName, name);
				SetState(ValidationState.Error, false, displayAlert);
				return;
			}

			if (existingNames.Any(existingName => string.Equals(existingName, name)))
			{
				_validationError = string.Format(CommonResources.NameAlreadyExists, name);
				SetState(ValidationState.Error, false, displayAlert);
				return;
			}

			ValidationState = ValidationState.Validated;
		}

		/// <summary>
		/// The alert follows the state just set: Validated and Error respect displayAlert, while
		/// InProgress and Unknown always hide the info alert.
		/// </summary>
		private bool SetState(ValidationState state, bool updateState, bool displayAlert = true)
		{
			ValidationState = state;
			bool stateUpdated = false;
			if (updateState)
				stateUpdated = _stateUpdater.SetBusyState(state == ValidationState.InProgress);
			switch (ValidationState)
			{
				case ValidationState.Validated:
					if (displayAlert)
						_alertManager.ShowSuccess(DataBindingWizardResources.QuerySuccess);
					break;
				case ValidationState.Error:
					if (displayAlert)
						_alertManager.ShowError(DataBindingWizardResources.QueryValidationErrorTitle,
							DataBindingWizardResources.QueryError, _validationError);
					break;
				case ValidationState.InProgress:
				case ValidationState.Unknown:
					_alertManager.HideInfo();
					break;
			}

			return stateUpdated;
		}

		private record ParameterProxy(string Name, string Value);

		/// <summary>
		/// Resolves parameter names from the dictionary built for the query; unknown names return
		/// null.
		/// </summary>
		private class ExpressionContext : IDynamicObject
		{
			private readonly Dictionary<string, ParameterProxy> _parameters;

			public ExpressionContext(Dictionary<string, ParameterProxy> parameters)
			{
				_parameters = parameters;
			}

			public object GetValue(string name)
			{
				if (_parameters.TryGetValue(name, out var value))
				{
					return value;
				}
				return null;
			}

			/// <summary>
			/// The member name is ignored; the first argument's text is used as the parameter name,
			/// and no arguments or blank text give null.
			/// </summary>
			public object Invoke(string name, object[] args)
			{
				if (args != null && args.Count() > 0)
				{
					var str = args[0].ToString();
					if (!string.IsNullOrWhiteSpace(str))
						return GetValue(str);
				}
				return null;
			}
		}

		private class ExpressionEvaluatorService: IExpressionEvaluatorService
		{
			private EvaluationContext _ctx;

			public ExpressionEvaluatorService(ExpressionContext parameters) => _ctx = new EvaluationContext(parameters);

			/// <summary>
			/// The result is returned as its string form, so callers receive text rather than a
			/// typed value.
			/// </summary>
			public object Evaluate(ExpressionInfo expression)
			{
				var value = expression.Evaluate((IDynamicObject)_ctx);
				return value.ToString();
			}

			public bool IsValid(ExpressionInfo expression) => expression.IsValid();

			/// <summary>
			/// Root context for evaluation: only the name "Parameters" resolves, to the parameter
			/// context; any other name gives null and Invoke is unsupported.
			/// </summary>
			internal class EvaluationContext : IExpressionContext, IDynamicObject
			{
				private readonly ExpressionContext _parameters;

				public EvaluationContext(ExpressionContext parameters)
				{
					_parameters = parameters;
				}

				public object GetValue(string name)
				{
					if (name == "Parameters")
						return _parameters;
					return null;
				}

				public object Invoke(string name, object[] args)
				{
					throw new NotSupportedException();
				}

				public CultureInfo Culture { get; }
			}
		}
	}
}
