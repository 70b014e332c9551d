/*
 * Holds a report's parameter collection, validates it and reloads dataset-backed default and valid
 * values. Dataset and record-set access goes through two delegates given at construction, which
 * are also exposed internally. ValidateAndResolveValues starts only from parameters without
 * dependencies and has each update its dependents. ValidateQueryParameters turns the first invalid
 * query parameter into a ReportParameterException with a mapped error code. RefreshParameterData
 * reruns the dataset queries behind each parameter's defaults and valid values.
 */
using System;
using System.Linq;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Properties;
using ParameterCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterCollection;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
	/// <summary>
	/// Responsible for validation of passed parameter values for the provided parameter collection and
	/// allocation of default values.
	/// </summary>
	public sealed class ReportParametersManager : IReportParametersManager
	{
		private readonly ParameterCollection _parameters;
		private readonly Func<IDataSet, RecordSet> _getRecordSet;
		private readonly Func<string, IDataSet> _getDataSetFn;

		/// <summary>
		/// Constructs ReportParameters object
		/// </summary>
		/// <param name="parameters"></param>
		/// <param name="getDataSet"></param>
		/// <param name="getRecordSet"></param>
		public ReportParametersManager(ParameterCollection parameters, Func<IDataSet, RecordSet> getRecordSet, Func<string, IDataSet> getDataSet)
		{
			_getDataSetFn = getDataSet;
			_getRecordSet = getRecordSet;
			// Only the collection is null-checked; a null delegate fails only when it is called.
			_parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
		}

		/// <summary>
		/// Gather all runtime parameters
		/// </summary>
		public ParameterCollection Parameters => _parameters;

		/// <summary>
		/// Validates parameter values and dependencies
		/// </summary>
		public void ValidateAndResolveValues()
		{
			foreach (var param in _parameters)
			{
				// A null and an empty dependency list both count as none; parameters with
				// dependencies are not started here.
				if (param.MyDependencies == null || param.MyDependencies.Count <= 0)
				{
					param.ValidateAndUpdateDependents();
				}
			}
		}


		/// <summary>
		/// Validates parameters with query type for their validity
		/// </summary>
		public void ValidateQueryParameters()
		{
			foreach (var param in _parameters)
			{
				// Throws for the first invalid query parameter in collection order; non-query
				// parameters never throw here.
				if (param.QueryParameter && !param.IsValid)
				{
					// The parameter's own message wins, with the resource text as fallback.
					var errorMessage = !string.IsNullOrEmpty(param.ErrorMessage)
						? param.ErrorMessage
						: QuaveRen.Rendering.Properties.Resources.ParameterValueIsNotValid;
					// An invalid parameter whose state is still NoErrors is reported as
					// ParameterValueIsNotValid.
					var errorCode = param.ValidationState != ParameterValidationError.NoErrors
						? GetErrorCode(param.ValidationState)
						: ReportParameterException.ErrorCodes.ParameterValueIsNotValid;
					// Data["Parameter"] names the parameter by its prompt, or by its name when the
					// prompt is empty.
					throw new ReportParameterException(errorMessage, errorCode)
					{
						Data = {["Parameter"] = String.IsNullOrEmpty(param.Prompt) ? param.Name : param.Prompt}
					};
				}
			}
		}

		/// <summary>
		/// Maps five validation states one to one; any other state, NoErrors included, throws
		/// InvalidOperationException.
		/// </summary>
		private static ReportParameterException.ErrorCodes GetErrorCode(ParameterValidationError validationState)
		{
			switch (validationState)
			{
				case ParameterValidationError.BlankValueAssignedToNonBlankParameter:
					return ReportParameterException.ErrorCodes.BlankValueAssignedToNonBlankParameter;
				case ParameterValidationError.InvalidDataTypeForParameter:
					return ReportParameterException.ErrorCodes.InvalidDataTypeForParameter;
				case ParameterValidationError.NullValueAssignedToNonNullableParameter:
					return ReportParameterException.ErrorCodes.NullValueAssignedToNonNullableParameter;
				case ParameterValidationError.ParameterValueIsNotValid:
					return ReportParameterException.ErrorCodes.ParameterValueIsNotValid;
				case ParameterValidationError.ParameterNotValidated:
					return ReportParameterException.ErrorCodes.ParameterNotValidated;
				default:
					throw new InvalidOperationException();
			}
		}


		/// <summary>
		/// Refreshes parameters data
		/// </summary>
		public void RefreshParameterData()
		{
			foreach (var param in _parameters)
			{
				// Only dataset-backed sources are reloaded; literal defaults and valid values are
				// left as they are.
				var defaultValue = param.RdlParameter.DefaultValue;
				if (defaultValue != null)
				{
					var defValue = param.RdlParameter.DefaultValue.DataSetReference;
					if(defValue != null)
					{
						if (!string.IsNullOrEmpty(param.RdlParameter.DefaultValue.DataSetReference.DataSetName))
						{
							var dataSet = _getDataSetFn((param.RdlParameter.DefaultValue.DataSetReference.DataSetName));
							// Each source fetches its own record set; default and valid values do
							// not share one here.
							var recordSet = _getRecordSet(dataSet);
							// Passing null as the parameter means DBNull values are dropped
							// whatever MultiValue is.
							var parameterValues = ParameterValueExtensions.SaveParameterValues(null, recordSet, dataSet, param.RdlParameter.DefaultValue.DataSetReference.LabelField, param.RdlParameter.DefaultValue.DataSetReference.ValueField);
							param.SetDefaultValues(parameterValues);
						}
					}
				}


				var values = param.RdlParameter.ValidValues;
				if (values != null)
				{
					var dataSetRef = values.DataSetReference;
					if (dataSetRef != null)
					{
						if (!string.IsNullOrEmpty(param.RdlParameter.ValidValues.DataSetReference.DataSetName))
						{
							var dataSet = _getDataSetFn((param.RdlParameter.ValidValues.DataSetReference.DataSetName));
							var recordSet = _getRecordSet(dataSet);
							// As with defaults, null drops DBNull values for every parameter.
							var parameterValues = ParameterValueExtensions.SaveParameterValues(null, recordSet, dataSet, param.RdlParameter.ValidValues.DataSetReference.LabelField, param.RdlParameter.ValidValues.DataSetReference.ValueField);
							param.SetValidValues(parameterValues);
						}
					}
				}
			}
		}

		/// <summary>
		/// Pass-through to the constructor delegate, giving other code the same dataset lookup.
		/// </summary>
		internal IDataSet GetDataSet(string dataSetName)
		{
			return  _getDataSetFn(dataSetName);
		}

		internal RecordSet GetRecordSet(IDataSet dataSet)
		{
			return _getRecordSet(dataSet);
		}
	}
}
