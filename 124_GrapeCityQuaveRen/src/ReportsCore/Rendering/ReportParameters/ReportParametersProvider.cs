/*
 * Builds runtime Parameter objects from report parameter definitions and links them through the
 * parameters their expressions reference. CreateParameters wraps each definition, wires the
 * dependencies, flags parameters used by query parameters and finally rejects cycles. The cycle
 * check comes last because it walks the MyDependencies links that the wiring step fills.
 * Dependencies come from default values and valid values. They are read either from a referenced
 * dataset's command text and query parameter values, or from the values' own expressions.
 */
using System;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.Rendering.Properties;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.ReportsCore.Rendering.ReportParameters
{
  internal static class ReportParametersProvider
  {
    public static ParameterCollection CreateParameters(
      ReportParameterCollection paramDefinitions,
      IParameterInfo parameterInfo,
      Func<string, IDataSet> getDataSet,
      IEnumerable<QueryParameter> queryParams)
    {
      // All four arguments are required; any null throws ArgumentNullException before anything is
      // built.
      if (null == paramDefinitions)
        throw new ArgumentNullException(nameof(paramDefinitions));
      if (null == parameterInfo)
        throw new ArgumentNullException(nameof(parameterInfo));
      if (null == getDataSet)
        throw new ArgumentNullException(nameof(getDataSet));
      if (queryParams == null)
        throw new ArgumentNullException(nameof(queryParams));

      var parameters = new ParameterCollection();
      foreach (ReportParameter reportParameter in paramDefinitions)
      {
        parameters.Add(new Parameter(reportParameter, parameterInfo));
      }

      SetParameterDependencies(parameters, getDataSet);
      MarkQueryParameters(parameters, queryParams );
      CheckOnCyclicParameters(parameters);

      return parameters;
    }

    private static void SetParameterDependencies(ParameterCollection parameters, Func<string, IDataSet> getDataSet)
    {
      foreach (var parameter in parameters)
      {
        // A default value drawn from a named dataset takes its dependencies from that dataset's
        // query. Otherwise each default value expression is scanned, and an empty Values list adds
        // nothing.
        var defaultValue = parameter.RdlParameter.DefaultValue;
        if (defaultValue != null)
        {
          var dataSetRef = parameter.RdlParameter.DefaultValue.DataSetReference;
          //The defaut value field extracts data from the referrence dataset
          if (dataSetRef != null && !string.IsNullOrEmpty(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName))
          {
            // getDataSet may return null, in which case the dataset overload adds no dependencies.
            SetDependenciesByReferencedParameters(parameter, parameters,
              getDataSet(parameter.RdlParameter.DefaultValue.DataSetReference.DataSetName));
          }
          else // get valueses from parameters or expressions, built from parameters  for defualt value
          {
            if (parameter.RdlParameter.DefaultValue.Values.Count > 0)
            {
              foreach (ExpressionInfo val in parameter.RdlParameter.DefaultValue.Values)
              {
                SetDependenciesByReferencedParameters(parameter, parameters, val);
              }
            }
          }
        }
        // Valid values follow the same rule. For listed values both the label and the value
        // expressions are scanned, and null entries are skipped.
        if ((parameter.RdlParameter.ValidValues != null))
        {
          //Parameter UI field extracts data from the referrence dataset
          if (parameter.RdlParameter.ValidValues.DataSetReference != null && !string.IsNullOrEmpty(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName))
          {
            SetDependenciesByReferencedParameters(parameter, parameters,
              getDataSet(parameter.RdlParameter.ValidValues.DataSetReference.DataSetName));
          }
          else if (parameter.RdlParameter.ValidValues.ParameterValues != null)
          {
            foreach (var validValue in parameter.RdlParameter.ValidValues.ParameterValues)
            {
              if ((validValue != null))
              {
                if (validValue.Label != null)
                {
                  SetDependenciesByReferencedParameters(parameter, parameters, validValue.Label);
                }
                if (validValue.Value != null)
                {
                  SetDependenciesByReferencedParameters(parameter, parameters, validValue.Value);
                }
              }
            }
          }
        }
      }
    }
    private static void SetDependenciesByReferencedParameters(Parameter parameter, ParameterCollection parameters, IDataSet ds)
    {
      if (ds != null)
      {
        // A missing dataset, query or QueryParameters collection adds nothing. The command text is
        // scanned only when the QueryParameters collection is non-null.
        if ( ds.Query != null )
        {
          if ( ds.Query.QueryParameters != null )
          {
            SetDependenciesByReferencedParameters(parameter, parameters, ds.Query.CommandText);
            foreach (var qpr in ds.Query.QueryParameters)
            {
              if (qpr.Value != null)
              {
                SetDependenciesByReferencedParameters(parameter, parameters, qpr.Value);
              }
            }
          }
        }        
      }
    }

    private static void SetDependenciesByReferencedParameters(Parameter parameter, ParameterCollection parameters, ExpressionInfo expr)
    {
      if (null == parameter)
        throw new ArgumentNullException(nameof(parameter));
      if (null == expr)
        throw new ArgumentNullException(nameof(expr));

      // Referenced names not found in the collection are skipped. For each one found, the link is
      // recorded both ways: the referenced parameter records this one through
      // SetDependentOnMeParameter, and this one records the referenced parameter through
      // SetMyDependentParameter.
      var refParams = expr.GetReferencedParameters();
      for ( int i = 0; i < refParams.Length; i++ )
      {
        var p = refParams[i];
        var payloadParam = parameters[p];
        if (null != payloadParam)
        {
          payloadParam.SetDependentOnMeParameter(parameter);
          parameter.SetMyDependentParameter(payloadParam);
        }
      }
    }

    private static void MarkQueryParameters(ParameterCollection parameters, IEnumerable<QueryParameter> _queryParams)
    {
      foreach (var qPar in _queryParams)
      {
        // Query parameters without a value are ignored. Any report parameter referenced by a value
        // is flagged UsedInQuery True; the flag is only ever set here and never cleared.
        if (qPar.Value != null)
        {
          var refParams = qPar.Value.GetReferencedParameters();
          for (int i = 0; i < refParams.Length; i++)
          {
            var p = refParams[i];
            var payloadParam = parameters[p];
            if (null != payloadParam)
            {
              payloadParam.RdlParameter.UsedInQuery = ReportParameterUsedInQuery.True;
            }
          }
        }       
      }
    }

    private static void CheckOnCyclicParameters(ParameterCollection parameters)
    {
      // The first parameter found on a cycle stops the check. The exception carries that
      // parameter's prompt, or its name when the prompt is empty, under the Data key Parameter.
      foreach (var p in parameters)
      {
        if (IsDependentParameter(p, p.MyDependencies))
        {
          throw new ReportParameterException( Resources.CyclicParameter, ReportParameterException.ErrorCodes.CyclicParameter )
          {
            Data = { { "Parameter", string.IsNullOrEmpty(p.Prompt) ? p.Name : p.Prompt} }
          };
        }
      }
    }

    /// <summary>
    /// Walks the chain depth first, following each parameter at most once, so a cycle that does
    /// not pass through parameterToMatch ends the walk without a match.
    /// </summary>
    private static bool IsDependentParameter(Parameter parameterToMatch, IEnumerable dependencies, HashSet<Parameter> visited = null)
    {
      // One visited set is shared across every branch of the walk. For example, if A depends on B
      // and B depends on A, starting at A: B is not A, so B is added to visited, and B's
      // dependency A matches, giving true. A parameter that depends on itself matches at once.
      visited = visited ?? new HashSet<Parameter>();
      return dependencies.Cast<Parameter>().Any(p => ReferenceEquals(p, parameterToMatch) || (visited.Add(p) && IsDependentParameter(parameterToMatch, p.MyDependencies, visited)));
    }

  }
}
