/*
 * Orders report parameters so that each one comes after the parameters its valid values and
 * default values refer to. BuildGraph maps every parameter, in collection order, to the distinct
 * parameters those expressions name. CheckCyclicParameters throws when any parameter can reach
 * itself through that map, and SortCascadParam then reorders the map pass after pass until its
 * order stops changing. The cycle check must come first, because with a cycle such as A→B, B→A
 * each pass swaps the two and the sort would recurse without end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;


namespace GrapeCity.QuaveRen.Rdl.Tools
{
    public static class ParameterCollectionExtensions
    {
        /// <summary>
        /// The returned dictionary maps each parameter to the list of parameters it refers to, with
        /// its keys in dependency order.
        /// </summary>
        public static IOrderedDictionary Sort(this ReportParameterCollection initialParameters)
        {
            var graph = BuildGraph(initialParameters);
            CheckCyclicParameters(graph);
            return SortCascadParam(graph);
        }
        #region Private Methods

        private static IOrderedDictionary BuildGraph(ReportParameterCollection parameters)
        {
            var map = new OrderedDictionary();

            foreach (var parameter in parameters)
            {
                var list = new List<ReportParameter>();
                // Valid-value and default-value expressions both count as references, and each
                // referenced parameter is listed once however often it is named.
                foreach (var param in parameter.ValidValues.ParameterValues)
                {
                    foreach (var refParam in Find(param.Value, parameters))
                        if (!list.Contains(refParam))
                            list.Add(refParam);
                }

                foreach (var exp in parameter.DefaultValue.Values)
                {
                    foreach (var refParam in Find(exp, parameters))
                        if (!list.Contains(refParam))
                            list.Add(refParam);
                }

                map.Add(parameter, list); 
            }
            return map;
        }

        /// <summary>
        /// Returns every referenced name that matches a parameter in the collection.
        /// </summary>
        private static IEnumerable<ReportParameter> Find(ExpressionInfo expParam, ReportParameterCollection parameters)
        {
            // A referenced name with no matching parameter is skipped, and when names repeat in
            // the collection the first parameter with that name is taken.
            var refParameters = expParam.GetReferencedParameters();

            for (var i = 0; i < refParameters.Length; i++)
            {
                var refparam = refParameters[i];
                var match = parameters.FirstOrDefault(n => n.Name == refparam);
                if (match != null)
                    yield return match;
            }
        }

        private static void CheckCyclicParameters(IOrderedDictionary cascadParameters)
        {
            foreach (var parameterMap in cascadParameters)
            {
                var recParams = (List<ReportParameter>) ((DictionaryEntry) parameterMap).Value;
                var parameter = (ReportParameter) ((DictionaryEntry) parameterMap).Key;

                // Reports the prompt, or the name when the prompt is empty, of the first parameter
                // found on a cycle; a parameter whose own expressions name itself counts as a
                // cycle.
                if (IsDependentParameter(parameter, recParams, cascadParameters))
                    throw new Exception("Cyclic report parameter references." + ((string.IsNullOrEmpty(parameter.Prompt)) ? parameter.Name : parameter.Prompt));
            }
        }

        /// <summary>
        /// Walks dependencies depth first and returns true when the walk reaches parameterToMatch.
        /// Each parameter is followed at most once, so a cycle that does not pass through
        /// parameterToMatch ends the walk; it is found when its own member is checked.
        /// </summary>
        private static bool IsDependentParameter(ReportParameter parameterToMatch, IList<ReportParameter> dependencies, IOrderedDictionary cascadParameters, HashSet<ReportParameter> visited = null)
        {
            visited = visited ?? new HashSet<ReportParameter>();
            foreach (var dependency in dependencies)
            {
                var dependentParams = FindDependentParam(dependency, cascadParameters);

                if (ReferenceEquals(dependency, parameterToMatch))
                    return true;
                
                if(visited.Add(dependency) && IsDependentParameter(parameterToMatch, dependentParams, cascadParameters, visited))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// One pass puts each parameter's direct dependencies ahead of it and keeps the first place
        /// a parameter gets, so parameters without dependencies keep their relative order. Example:
        /// A→B, B→C and C give B, A, C on the first pass, then C, B, A on the second, and a third
        /// pass leaves that order unchanged.
        /// </summary>
        private static IOrderedDictionary SortCascadParam(IOrderedDictionary cascadParameters)
        {
            var sortedCascadParams = new OrderedDictionary();
            foreach (DictionaryEntry cascadParameter in cascadParameters)
            {
                foreach (ReportParameter parameter in (IEnumerable)cascadParameter.Value)
                {
                    var depRepParams = FindDependentParam(parameter, cascadParameters);
                    if (!sortedCascadParams.Contains(parameter))
                        sortedCascadParams.Add(parameter, depRepParams);
                }
                if (!sortedCascadParams.Contains(cascadParameter.Key))
                    sortedCascadParams.Add(cascadParameter.Key, cascadParameter.Value);
            }

            for (var i = 0; i < sortedCascadParams.Count; i++)
            {
                // The values are the per-parameter lists from the map, so a different reference at
                // an index means a different parameter sits there and another pass is needed.
                if (cascadParameters[i] != sortedCascadParams[i])
                {
                    sortedCascadParams = (OrderedDictionary)SortCascadParam(sortedCascadParams);
                    break;
                }
            }
            return sortedCascadParams;
        }

        private static IList<ReportParameter> FindDependentParam(ReportParameter parameter, IOrderedDictionary cascadParameters)
        {
            foreach(DictionaryEntry cascadParam in cascadParameters)
            {
                // Keys are compared by reference, and a parameter that is not a key gives null.
                if (cascadParam.Key == (object)parameter)
                    return (List<ReportParameter>) cascadParam.Value;
            }
            return null;
        }

        #endregion Private Methods
    }
}
