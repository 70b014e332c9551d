/*
 * Holds the parameter collection together with two delegates: one finds a dataset by name and one
 * fetches its records. ValidateAndResolveValues starts validation from parameters without
 * dependencies, through their ValidateAndUpdateDependents. ValidateQueryParameters throws for the
 * first invalid query parameter. RefreshParameterData re-queries datasets to replace dataset-based
 * default and valid values. GetDataSet and GetRecordSet expose the two delegates internally.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.QuaveRen.Core.Rendering.I;
using GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
	/// <summary>
	/// Manages a parameter collection.
	/// </summary>
	public sealed class ReportParametersManager : IReportParametersManager
	{
		private readonly ParameterCollection _parameters;
		private readonly Func<IDataSet, IEnumerable<Record>> _getRecordSet;
		private readonly Func<string, IDataSet> _getDataSetFn;

		public ReportParametersManager(ParameterCollection parameters, Func<IDataSet, IEnumerable<Record>> getRecordSet, Func<string, IDataSet> getDataSet)
		{
			_getDataSetFn = getDataSet;
			_getRecordSet = getRecordSet;
			// Only the collection is checked for null; the delegates are stored as given.
			_parameters = parameters ?? throw new ArgumentNullException(nameof(parameters));
		}

		/// <summary>
		/// Parameter collection object.
		/// </summary>
		public ParameterCollection Parameters => _parameters;

		/// <summary>
		/// Validates the parameters that have no dependencies and updates their dependents.
		/// </summary>
		public void ValidateAndResolveValues()
		{
			// A parameter counts as having no dependencies when MyDependencies is null or empty;
			// every other parameter is skipped by this loop.
			foreach (Parameter cast in _parameters)
			{
				if (cast.MyDependencies != null && cast.MyDependencies.Count > 0)
					continue;
				cast.ValidateAndUpdateDependents();
			}
		}

		/// <summary>
		/// Validates all parameters for Query Parameter
		/// </summary>
		/// <exception cref="Expressions.ExpressionObjectModel.ReportParameterException">
		/// Parameter validation failed.
		/// </exception>
		public void ValidateQueryParameters()
		{
			foreach (Parameter parameter in _parameters)
			{
				// Non-query and valid parameters are skipped, so the method throws at the first
				// invalid query parameter in collection order and reports none after it.
				if (!parameter.QueryParameter || parameter.IsValid)
					continue;
				// An empty ErrorMessage falls back to a resource string. A ValidationState of
				// NoErrors on an invalid parameter is reported as ParameterNotValidated, because
				// GetErrorCode would throw for it.
				string message = !string.IsNullOrEmpty(parameter.ErrorMessage) ? parameter.ErrorMessage : Resources.qwt;
				var reportParameterException = new ReportParameterException(message, parameter.ValidationState != ParameterValidationError.NoErrors ? GetErrorCode(parameter.ValidationState) : ReportParameterException.ErrorCodes.ParameterNotValidated);
				// Data["Parameter"] carries the Prompt, or the Name when the prompt is empty.
				reportParameterException.Data["Parameter"] = (string.IsNullOrEmpty(parameter.Prompt) ? parameter.Name : parameter.Prompt);
				throw reportParameterException;
			}
		}

		/// <summary>
		/// Maps each validation error to the exception's code of the same name; any other value,
		/// NoErrors included, throws InvalidOperationException.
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
		/// Invalidates previously fetched Valid Values and Default Values.
		/// </summary>
		public void RefreshParameterData()
		{
			// For each parameter, default values and then valid values are re-fetched, but only
			// when they reference a dataset with a non-empty name; other parameters are left
			// unchanged.
			foreach (Parameter item in _parameters)
			{
				// refresh default values manually
				if (item.RdlParameter.DefaultValue != null && item.RdlParameter.DefaultValue.DataSetReference != null)
				{
					if (!string.IsNullOrEmpty(item.RdlParameter.DefaultValue.DataSetReference.DataSetName))
					{
						var dataSet = _getDataSetFn(item.RdlParameter.DefaultValue.DataSetReference.DataSetName);
						var recordSet = _getRecordSet(dataSet);
						// Records are turned into ParameterValue items using the reference's
						// LabelField and ValueField.
						IEnumerable<ParameterValue> defaultValues = ParameterValuesHelper.SaveParameterValues(null,
							recordSet, dataSet, item.RdlParameter.DefaultValue.DataSetReference.LabelField,
							item.RdlParameter.DefaultValue.DataSetReference.ValueField);
						item.SetDefaultValues(defaultValues);
					}
				}
				// refresh valid values manually
				if (item.RdlParameter != null && item.RdlParameter.ValidValues != null && item.RdlParameter.ValidValues.DataSetReference != null)
				{
					if (!string.IsNullOrEmpty(item.RdlParameter.ValidValues.DataSetReference.DataSetName))
					{
						// Same lookup and fetch as for default values, run again for the
						// valid-values dataset reference.
						var dataSet = _getDataSetFn(item.RdlParameter.ValidValues.DataSetReference.DataSetName);
						var recordSet = _getRecordSet(dataSet);
						var value = ParameterValuesHelper.SaveParameterValues(null, recordSet, dataSet,
							item.RdlParameter.ValidValues.DataSetReference.LabelField,
							item.RdlParameter.ValidValues.DataSetReference.ValueField);
						item.SetValidValues(value);
					}
				}
			}
		}

		/// <summary>
		/// Exposes the dataset lookup passed to the constructor.
		/// </summary>
		internal IDataSet GetDataSet(string dataSetName)
		{
			return _getDataSetFn(dataSetName);
		}

		/// <summary>
		/// Exposes the record fetcher passed to the constructor.
		/// </summary>
		internal IEnumerable<Record> GetRecordSet(IDataSet dataSet)
		{
			return _getRecordSet(dataSet);
		}
	}
}
