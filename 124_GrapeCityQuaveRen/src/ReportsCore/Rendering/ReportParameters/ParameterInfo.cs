/*
 * Fills a report parameter's default, valid and current values from its definition. It relies on
 * three caller-supplied delegates: one evaluates expressions, one finds a data set by name, and
 * one fetches that set's records. Default and valid values each come either from a named data set,
 * read through ParameterTools.SaveParameterValues, or from a list of expressions. Defaults are set
 * first and valid values second. Current values are then seeded from the defaults or from a single
 * null or blank entry, and are either stored or left for validation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Diagnostics.CodeAnalysis;
using ParameterValue = GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ParameterValue;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
	internal sealed class ParameterInfo : IParameterInfo
	{
		private readonly Func<IDataSet, RecordSet> _getRecordSet;
		private readonly Func<string, IDataSet> _getDataSet;
		private readonly Func<ExpressionInfo, object> _evalExpr;

		/// <summary>
		/// The delegates are stored as given and are only invoked inside ResolveParameterValues.
		/// </summary>
		public ParameterInfo(Func<ExpressionInfo, object> evalExpr, Func<IDataSet, RecordSet> getRecordSet, Func<string, IDataSet> getDataSet)
		{
			_getRecordSet = getRecordSet;
			_getDataSet = getDataSet;
			_evalExpr = evalExpr;
		}

		void IParameterInfo.ResolveParameterValues(Parameter parameter)
		{
			// Values may rely on other parameters, so loading is refused until those dependencies
			// are resolved.
			if (parameter.State == ParameterState.DependenciesOutstanding)
				throw new InvalidOperationException("Cannot load values for a parameter with outstanding dependencies.");

			IDataSet? defaultSet = null;
			RecordSet? defaultSetRecord = null;
			var defaultValues = new List<ParameterValue>();
			if (parameter.RdlParameter.DefaultValue != null)
			{
				if (parameter.RdlParameter.DefaultValue.DataSetReference != null && !string.IsNullOrEmpty(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName))
				{
					defaultSet = _getDataSet.Invoke(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName);
					defaultSetRecord = _getRecordSet.Invoke(defaultSet);

					var resultSet = ParameterTools.SaveParameterValues(parameter, defaultSetRecord, defaultSet, parameter.RdlParameter.DefaultValue.DataSetReference.LabelField,
						parameter.RdlParameter.DefaultValue.DataSetReference.ValueField);
					defaultValues.AddRange(resultSet);
				}
				else if (parameter.RdlParameter.DefaultValue.Values != null && parameter.RdlParameter.DefaultValue.Values.Count > 0)
				{
					foreach (ExpressionInfo expr in parameter.RdlParameter.DefaultValue.Values)
					{
						var val = _evalExpr.Invoke(expr);
						// An array result adds one default per element, but a single-valued
						// parameter keeps only the first element of each array; nested arrays are
						// rejected.
						if (val is System.Array)
						{
							var arr = val as System.Array;
							for (var i = 0; i < arr.Length; i++)
							{
								var item = arr.GetValue(i);
								if (item is System.Array)
								{
									throw new InvalidOperationException("The items in the default values array must not be array!");
								}
								var param = new ParameterValue(parameter) { Value = item };
								defaultValues.Add(param);
								if (!parameter.MultiValue) break;
							}
						}
						else
						{
							var param = new ParameterValue(parameter) { Value = val };
							defaultValues.Add(param);
						}
					}
				}
			}
			parameter.SetDefaultValues(defaultValues);

			IEnumerable<ParameterValue>? validValues = null;
			if (parameter.RdlParameter.ValidValues != null)
			{
				if(parameter.RdlParameter.ValidValues.DataSetReference != null && !string.IsNullOrEmpty(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName))
				{
					var valueSet = _getDataSet.Invoke(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName);
					// When the valid values name the same data set object as the defaults, the
					// records already fetched are reused instead of being requested again.
					var valueSetRecord = ReferenceEquals(valueSet, defaultSet) ? defaultSetRecord : _getRecordSet.Invoke(valueSet);
					validValues = ParameterTools.SaveParameterValues(parameter, valueSetRecord, valueSet, parameter.RdlParameter.ValidValues.DataSetReference.LabelField,
						parameter.RdlParameter.ValidValues.DataSetReference.ValueField);
				}
				else if(parameter.RdlParameter.ValidValues.ParameterValues != null && parameter.RdlParameter.ValidValues.ParameterValues.Count > 0)
				{
					// The query is deferred, so the label and value expressions run only when the
					// sequence is enumerated, not at this line.
					validValues = parameter.RdlParameter.ValidValues.ParameterValues.OfType<GrapeCity.QuaveRen.PageReportModel.ParameterValue>().Select(pvRdl =>
						new ParameterValue(parameter) { Label = Convert.ToString(_evalExpr.Invoke(pvRdl.Label)), Value = (_evalExpr.Invoke(pvRdl.Value)) });
					if (parameter.MultiValue)
					{
						// For multi-valued parameters, entries whose evaluated value is null are
						// dropped.
						validValues = validValues.Where(p => p.Value != null);
					}
				}
			}
			// If neither source produced valid values, whatever valid values the parameter already
			// holds are left unchanged.
			if(validValues != null)
			{
				parameter.SetValidValues(validValues);
			}

			var currentValues = new ParameterValueCollection(parameter.MultiValue);
			// Defaults seed the current values only when no current value exists; a single-valued
			// parameter takes just the first, so defaults A and B give current value A.
			if (parameter.CurrentValue == null && defaultValues.Count > 0)
			{
				foreach (var val in defaultValues)
				{
					currentValues.Add(new ParameterValue(val));
					if (!parameter.MultiValue) break;
				}
			}
			// With nothing seeded, a nullable or single-valued parameter gets one null entry, or
			// an empty string if it is a non-nullable string that allows blanks. A non-nullable
			// multi-valued parameter stays empty.
			if (currentValues.Count == 0 && (parameter.Nullable || !parameter.MultiValue))
			{
				var nullValue = new ParameterValue(parameter);
				if(!parameter.Nullable && parameter.AllowBlank && parameter.DataType == ParameterType.String)
				{
					nullValue.Value = string.Empty;
				}
				currentValues.Add(nullValue);
			}
			// When no value was added, values are not replaced and the parameter is only
			// validated.
			if (currentValues.Count > 0)
				parameter.SetValues(currentValues);
			else
				parameter.Validate();
		}
	}
}
