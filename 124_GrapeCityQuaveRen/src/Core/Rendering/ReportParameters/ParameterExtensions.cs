/*
 * Builds a closure that loads a report parameter's default values, valid values and current values
 * from its definition, in that order. Default values come either from a referenced data set,
 * through ParameterTools.SaveParameterValues, or from evaluating each default expression, with
 * array results spread into separate values. Valid values are drawn the same two ways, and the
 * default's records are reused when both references resolve to the same data set object. When no
 * current value is set, the defaults seed it, and the result is passed to SetValues, or Validate
 * runs when no value was produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Properties;
using GrapeCity.Enterprise.Data.DataEngine;
using GrapeCity.Enterprise.Data.DataEngine.DataProcessing;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rendering.ReportParameters
{
	internal static class ParameterInfo
	{
		/// <summary>   Resolve parameter values function. </summary>
		/// <param name="evalExpr">Eval expression used to evaluate expression.</param>
		/// <param name="getRecordSet">Function that returns the records of a data set.</param>
		/// <param name="getDataSet">Function that returns a data set by its name.</param>
		/// <returns>	A function. </returns>
		public static Action<Parameter> ResolveParameterValuesFn(
			Func<ExpressionInfo, object> evalExpr,
			Func<IDataSet, IEnumerable<Record>> getRecordSet,
			Func<string, IDataSet> getDataSet)
		{
			// The closure captures the three functions and changes the parameter it is given
			// through SetDefaultValues, SetValidValues and SetValues.
			return parameter =>
			{
				// Values cannot be loaded yet, because data set queries receive the current values
				// of the parameters this one depends on.
				if (parameter.State == ParameterState.HasOutstandingDependencies)
				{
					throw new OutstandingDependenciesException("Cannot load values for a parameter with outstanding dependencies.");
				}

				// These are declared outside the default-value branch so that the valid-values
				// step can reuse the same records.
				IDataSet dataSet = null;
				IEnumerable<Record> recordSet = null;
				var values = new List<ParameterValue>();
				if (parameter.RdlParameter.DefaultValue != null)
				{
					// A named data set reference takes precedence over literal expressions, and
					// only one of the two sources is used.
					if (parameter.RdlParameter.DefaultValue.DataSetReference != null
						&& !string.IsNullOrEmpty(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName))
					{
						dataSet = getDataSet(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName);
						recordSet = getRecordSet(dataSet);
						var dataSetValues = ParameterTools.SaveParameterValues(parameter, recordSet, dataSet,
																parameter.RdlParameter.DefaultValue.DataSetReference.LabelField,
																parameter.RdlParameter.DefaultValue.DataSetReference.ValueField);
						values.AddRange(dataSetValues);
					}
					else if (parameter.RdlParameter.DefaultValue.Values != null && parameter.RdlParameter.DefaultValue.Values.Count > 0)
					{
						foreach (ExpressionInfo pvRdl in parameter.RdlParameter.DefaultValue.Values)
						{
							object val = evalExpr(pvRdl);
							// An array result gives one value per element. For example, {1,2,3}
							// gives three values for a multi-value parameter but only 1 for a
							// single-value one, and nested arrays are rejected.
							if (val is Array)
							{
								var arrayVal = val as Array;
								for (int jj = 0; jj < arrayVal.Length; jj++)
								{
									var element = arrayVal.GetValue(jj);
									if (element is Array)
									{
										throw new InvalidOperationException("The items in the default values array must not be array!");
									}
									var pv = new ParameterValue(parameter)
									{
										Value = element
									};
									values.Add(pv);
									//add one value only in case of non Multi Value parameter
									if (!parameter.MultiValue)
									{
										break;
									}
								}
							}
							else
							{
								var pv = new ParameterValue(parameter)
								{
									Value = val
								};
								values.Add(pv);
							}
						}
					}
				}
				// This is called even when values is empty, so the defaults are replaced on every
				// run.
				parameter.SetDefaultValues(values);

				// handle ValidValues
				var convertedValidValues = (IEnumerable<ParameterValue>)null;
				if (parameter.RdlParameter.ValidValues != null)
				{
					if (parameter.RdlParameter.ValidValues.DataSetReference != null
						&& !string.IsNullOrEmpty(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName))
					{
						var dataSet1 = getDataSet(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName);
						// The comparison is by reference: when both references resolve to the same
						// data set object, its records are not fetched a second time.
						var recordSet1 = dataSet1 == dataSet ? recordSet : getRecordSet(dataSet1);
						convertedValidValues = ParameterTools.SaveParameterValues(parameter, recordSet1, dataSet1,
																					parameter.RdlParameter.ValidValues.DataSetReference.LabelField,
																					parameter.RdlParameter.ValidValues.DataSetReference.ValueField);
					}
					else if (parameter.RdlParameter.ValidValues.ParameterValues != null
						&& parameter.RdlParameter.ValidValues.ParameterValues.Count > 0)
					{
						// Select is lazy, so the label and value expressions are evaluated only
						// when the sequence is enumerated.
						convertedValidValues = parameter.RdlParameter.ValidValues.ParameterValues
							.Select(pvRdl => new ParameterValue(parameter)
							{
								Label = ParameterTools.ConvertLabel(evalExpr(pvRdl.Label), parameter.DisplayFormat),
								Value = evalExpr(pvRdl.Value),
							});

						// Multi-value parameters drop literal valid values whose value is null,
						// while single-value parameters keep them.
						if (parameter.MultiValue)
						{
							convertedValidValues = convertedValidValues.Where(p => p.Value != null);
						}
					}
				}

				// Without any valid-values source, SetValidValues is not called at all.
				if (convertedValidValues != null)
				{
					parameter.SetValidValues(convertedValidValues);
				}

				var paramValues = new ParameterValueCollection(parameter.MultiValue);

				// Defaults seed the values only when nothing is current, and a single-value
				// parameter takes just the first default.
				if (parameter.CurrentValue == null && values.Count > 0)
				{
					foreach (var v in values)
					{
						paramValues.Add(new ParameterValue(v));
						//add one value only in case of non Multi Value parameter
						if (!parameter.MultiValue)
						{
							break;
						}
					}
				}

				// With no defaults and no current value, a nullable or single-value parameter gets
				// one placeholder value, and a non-nullable multi-value parameter gets none.
				if (paramValues.Count == 0 && parameter.CurrentValue == null)
				{
					if (parameter.Nullable || !parameter.MultiValue)
					{
						var pv = new ParameterValue(parameter);
						// The placeholder keeps its default value, except for non-nullable string
						// parameters that allow blank, which get an empty string.
						if (!parameter.Nullable && parameter.AllowBlank && parameter.DataType == ParameterType.String)
						{
							pv.Value = string.Empty;
						}
						paramValues.Add(pv);
					}
				}

				// When no values were produced, the parameter is validated as it stands instead.
				if (paramValues.Count > 0)
				{
					parameter.SetValues(paramValues);
				}
				else
				{
					parameter.Validate();
				}
			};
		}
	}

	/// <summary>
	/// The closure throws this for the HasOutstandingDependencies state. Because it derives from
	/// InvalidOperationException, handlers for that type also catch it.
	/// </summary>
	internal sealed class OutstandingDependenciesException : InvalidOperationException
	{
		public OutstandingDependenciesException()
		{
		}

		public OutstandingDependenciesException(string message) : base(message)
		{
		}
	}
}
