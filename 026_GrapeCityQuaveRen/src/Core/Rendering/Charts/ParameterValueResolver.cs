/*
 * Fills a parameter's default values, valid values and current values from its RDL definition.
 * Data comes through three delegates given at construction: one finds a dataset by name, one
 * produces its record set, and one evaluates an expression. Defaults are computed first. Valid
 * values follow and reuse the default record set when both refer to the same dataset. Current
 * values are then taken from the defaults or a placeholder; if none results, the parameter is only
 * validated.
 */
using System;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using System.Linq;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters;
using Parameter = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.Parameter;
using ParameterValue = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue;
using GrapeCity.Enterprise.Data.Expressions;
using ParameterValueCollection = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValueCollection;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal sealed class ParameterValueResolver : IParameterInfo
	{
		private readonly Func<IDataSet, RecordSet> _getRecordSet;
		private readonly Func<string, IDataSet> _getDataSet;
		private readonly Func<ExpressionInfo, object> _evalExpr;

		/// <summary>
		/// The delegates are stored as given, without null checks.
		/// </summary>
		public ParameterValueResolver(Func<ExpressionInfo, object> evalExpr, Func<IDataSet, RecordSet> getRecordSet, Func<string, IDataSet> getDataSet)
		{
			_getRecordSet = getRecordSet;
			_getDataSet = getDataSet;
			_evalExpr = evalExpr;
		}

		/// <summary>
		/// Initializing the parameter value with correct default value and valid values.
		/// </summary>
		/// <param name="parameter">Parameter object</param>
		void IParameterInfo.ResolveParameterValues(Parameter parameter)
		{
			// A parameter's dependencies must be resolved before its values can be loaded.
			if (parameter.State == ParameterState.HasOutstandingDependencies)
				throw new InvalidOperationException("Cannot load values for a parameter with outstanding dependencies.");

			// Kept so that the valid-values step can reuse the same record set.
			IDataSet dataSetDefalut = null;
			RecordSet recordSetDefault = null;

			var parameterValues = new List<ParameterValue>();
			if (parameter.RdlParameter.DefaultValue != null)
			{
				// A dataset reference with a non-empty name takes precedence over literal default
				// values.
				if (parameter.RdlParameter.DefaultValue.DataSetReference != null && !string.IsNullOrEmpty(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName))
				{
					dataSetDefalut = _getDataSet(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName);
					recordSetDefault = _getRecordSet(dataSetDefalut);

					var parameterDefaultValues = ParameterValueExtensions.SaveParameterValues(parameter, recordSetDefault, dataSetDefalut, parameter.RdlParameter.DefaultValue.DataSetReference.LabelField, parameter.RdlParameter.DefaultValue.DataSetReference.ValueField);
					parameterValues.AddRange(parameterDefaultValues);
				}
				else if (parameter.RdlParameter.DefaultValue.Values != null)
				{
					if (parameter.RdlParameter.DefaultValue.Values.Count > 0)
					{
						foreach (var value in parameter.RdlParameter.DefaultValue.Values)
						{
							// Each expression may give one value or an array; arrays are flattened
							// one level, and nested arrays throw.
							var array = _evalExpr(value);
							if (array is Array)
							{
								var list = array as Array;
								for (var i = 0; i < list.Length; i++)
								{
									var defaultParameterValue = list.GetValue(i);
									if (defaultParameterValue is Array)
										throw new InvalidOperationException("The items in the default values array must not be array!");

									var val = new ParameterValue(parameter) { Value = defaultParameterValue };
									parameterValues.Add(val);
									// The break leaves only the inner loop, so a single-value
									// parameter keeps the first element of each array. Example:
									// expressions giving [1,2] and 3 yield defaults 1 and 3.
									if (!parameter.MultiValue)
										break;
								}
							}
							else
							{
								// A non-array result, null included, is added as is.
								var val = new ParameterValue(parameter) { Value = array };
								parameterValues.Add(val);
							}
						}
					}
				}
			}
			// Called even when the list is empty.
			parameter.SetDefaultValues(parameterValues);

			IEnumerable<ParameterValue> validValues = null;
			if (parameter.RdlParameter.ValidValues != null)
			{
				if (parameter.RdlParameter.ValidValues.DataSetReference != null && !string.IsNullOrEmpty(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName))
				{
					var dataSet = _getDataSet(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName);
					//Use RecordSet from parameter.RdlParameter.DefaultValue.DataSetReference if its needed;
					var recordSet = dataSet == dataSetDefalut ? recordSetDefault : _getRecordSet(dataSet);
					validValues = ParameterValueExtensions.SaveParameterValues(parameter, recordSet, dataSet, parameter.RdlParameter.ValidValues.DataSetReference.LabelField, parameter.RdlParameter.ValidValues.DataSetReference.ValueField);
				}
				else
				{
					if (parameter.RdlParameter.ValidValues.ParameterValues != null && parameter.RdlParameter.ValidValues.ParameterValues.Count > 0)
					{
						// Only RDL ParameterValue items are used, and the expressions run when the
						// sequence is enumerated. Convert.ToString turns a null label into an
						// empty string.
						validValues = parameter.RdlParameter.ValidValues.ParameterValues.OfType<PageReportModel.ParameterValue>().Select(pvRdl => new ParameterValue(parameter)
						{
							Label = Convert.ToString(_evalExpr(pvRdl.Label)),
							Value = _evalExpr(pvRdl.Value)
						});
						// Multi-value parameters drop null values here, while the dataset path
						// drops DBNull instead.
						if (parameter.MultiValue)
							validValues = validValues.Where(p => p.Value != null);
					}
				}
			}
			// With no valid-values source, the parameter's existing valid values are left
			// untouched.
			if (validValues != null)
				parameter.SetValidValues(validValues);

			var paramValues = new ParameterValueCollection(parameter.MultiValue);
			//If Saved parameters is null we must use default parametervalues for assigned ParameterValue id null; 
			if (parameter.CurrentValue == null && parameterValues.Count > 0)
			{
				// Defaults are copied only when no current value exists; a single-value parameter
				// takes just the first one.
				foreach (var paramVal in parameterValues)
				{
					paramValues.Add(new ParameterValue(paramVal));
					if (!parameter.MultiValue)
						break;
				}
			}
			// The placeholder is added only for a nullable or single-value parameter. It gets an
			// empty string only if the parameter is a non-nullable String that allows blanks;
			// otherwise its value is left as constructed.
			if (paramValues.Count == 0 && (parameter.Nullable || !parameter.MultiValue))
			{
				var paramValue = new ParameterValue(parameter);
				if (!parameter.Nullable && parameter.AllowBlank && parameter.DataType == ParameterType.String)
					paramValue.Value = string.Empty;

				paramValues.Add(paramValue);
			}
			if(paramValues.Count > 0)
				parameter.SetValues(paramValues);
			else
				parameter.Validate();//Force assingning ValidationState for check required parameters;
		}
	}
}
