/*
 * Orders report parameters so that each one comes after the parameters its valid-value and
 * default-value expressions refer to. Sort first builds an ordered map from every parameter to the
 * distinct parameters it references. It then walks that map and throws if any reference cycle
 * exists. Only after that does it reorder the map, in repeated passes, until a pass changes
 * nothing. The result is an OrderedDictionary whose keys are the parameters and whose values are
 * their reference lists. Those lists stay the same instances throughout, and the ordering pass
 * relies on this when it compares positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Tools
{
    public static class ParameterCollectionExtensions
    {
        public static IOrderedDictionary Sort(
            this ReportParameterCollection initialParameters)
        {
            IOrderedDictionary parametersMap = BuildGraph(initialParameters);

            // This must run before sorting, because the reorder loop repeats until the order is
            // stable. Sorting therefore only starts once no parameter can reach itself through its
            // references.
            CheckCyclicParameters(parametersMap);

            return SortCascadParam(parametersMap);
        }

        /// <summary>
        /// Builds dependency between parameters.
        /// </summary>
        /// <param name="parameters">Report parameters.</param>
        /// <returns>Parameters map with dependency list.</returns>
        private static IOrderedDictionary BuildGraph(ReportParameterCollection parameters)
        {
            // Keys keep the collection's order. Each value lists the parameters this key
            // references, without duplicates, in the order they are first met.
            IOrderedDictionary cascadParameters = new OrderedDictionary();
            foreach (var parameter in parameters)
            {
                List<ReportParameter> dependentParams = new List<ReportParameter>();
                // Only the Value expression of each valid value is searched here, and the default
                // values are searched after it.
                foreach (var validValue in parameter.ValidValues.ParameterValues)
                {
                    foreach (var dependentParam in Find(validValue.Value, parameters))
                    {
                        if (!dependentParams.Contains(dependentParam))
                        {
                            dependentParams.Add(dependentParam);
                        }
                    }
                }

                foreach (var defaultValue in parameter.DefaultValue.Values)
                {
                    foreach (var dependentParam in Find(defaultValue, parameters))
                    {
                        if (!dependentParams.Contains(dependentParam))
                        {
                            dependentParams.Add(dependentParam);
                        }
                    }
                }
                cascadParameters.Add(parameter, dependentParams);
            }

            return cascadParameters;
        }


        /// <summary>
        /// Gets referenced parameters.
        /// </summary>
        /// <param name="expParam">Parameter expression.</param>
        /// <param name="parameters">Parameters.</param>
        /// <returns>Referenced parameters.</returns>
        private static IEnumerable<ReportParameter> Find(ExpressionInfo expParam,
            ReportParameterCollection parameters)
        {
            // Extracts referenced parameters from a valid values or default values.
            var referenecedParamNames = expParam.GetReferencedParameters();
            // Every referenced name that matches a parameter in the collection is returned.
            foreach (var refparam in referenecedParamNames)
            {
                // Names are matched with string ==, so the match is case-sensitive and the first
                // parameter with that name wins. A referenced name with no matching parameter is
                // dropped.
                var match = parameters.FirstOrDefault(n => n.Name == refparam);
                if (match != null)
                {
                    yield return match;
                }
            }
        }


        /// <summary>
        /// Checks for cyclic parameters.
        /// </summary>
        /// <param name="cascadParameters">Cascading parameters.</param>
        private static void CheckCyclicParameters(IOrderedDictionary cascadParameters)
        {
            foreach (DictionaryEntry dictionaryEntry in cascadParameters)
            {
                // A parameter that reaches itself, directly or through others, is a cycle. For
                // example, if A's default names B and B's valid values name A, the check stops at
                // A. A parameter that references itself also stops here.
                if (IsDependentParameter(
                    (ReportParameter)dictionaryEntry.Key,
                    (List<ReportParameter>)dictionaryEntry.Value,
                    cascadParameters))
                {
                    // The message ends with the parameter's prompt, or with its name when the
                    // prompt is empty.
                    throw new Exception("Cyclic report parameter references." +
                                        (((ReportParameter)dictionaryEntry.Key).Prompt.IsNullOrEmpty()
                                            ? ((ReportParameter)dictionaryEntry.Key).Name
                                            : (string)((ReportParameter)dictionaryEntry.Key).Prompt));
                }
            }
        }

        /// <summary>
        /// Determines whether parameter is dependent parameter.
        /// </summary>
        /// <param name="parameterToMatch">Report parameter.</param>
        /// <param name="dependencies">Dependency list.</param>
        /// <param name="cascadParameters">Cascading parameters.</param>
        /// <returns>If it is dependent param, true; else false.</returns>
        private static bool IsDependentParameter(ReportParameter parameterToMatch,
            IList<ReportParameter> dependencies, IOrderedDictionary cascadParameters, HashSet<ReportParameter> visited = null)
        {
            // Each parameter is followed at most once, so a cycle that does not include
            // parameterToMatch ends the walk; it is found when its own members are checked.
            visited = visited ?? new HashSet<ReportParameter>();
            // A depth-first walk over the references that succeeds as soon as any reachable
            // parameter is parameterToMatch itself.
            foreach (var reportParameter in dependencies)
            {
                // Dependencies come from the map built by BuildGraph, and every parameter found
                // there is also a key, so a list is found for each one.
                var dependParams = FindDependentParam(reportParameter, cascadParameters);
                if (reportParameter == parameterToMatch ||
                    (visited.Add(reportParameter) && IsDependentParameter(parameterToMatch, dependParams, cascadParameters, visited)))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Sorts cascading parameter.
        /// </summary>
        /// <param name="cascadParameters">Cascading parameters.</param>
        /// <returns>Sorted cascading parameters.</returns>
        private static IOrderedDictionary SortCascadParam(IOrderedDictionary cascadParameters)
        {
            IOrderedDictionary sortedDictionary = new OrderedDictionary();

            // Each pass places a key's not-yet-placed references ahead of the key itself. This
            // only goes one level deep, so deeper chains need further passes.
            foreach (DictionaryEntry dictionaryEntry in cascadParameters)
            {
                foreach (ReportParameter reportParameter in (IEnumerable)dictionaryEntry.Value)
                {
                    var dependentParams = FindDependentParam(reportParameter, cascadParameters);
                    if (!sortedDictionary.Contains(reportParameter))
                    {
                        sortedDictionary.Add(reportParameter, dependentParams);
                    }
                }
                if (!sortedDictionary.Contains(dictionaryEntry.Key))
                {
                    sortedDictionary.Add(dictionaryEntry.Key, dictionaryEntry.Value);
                }
            }

            // Values are compared by reference, and any shifted position starts another pass over
            // the new order. Example: A refs C, C refs B, B refs nothing. A,B,C becomes C,A,B,
            // then B,C,A, which the next pass leaves unchanged.
            for (int i = 0; i < sortedDictionary.Count; i++)
            {
                if (cascadParameters[i] != sortedDictionary[i])
                {
                    sortedDictionary = (OrderedDictionary)SortCascadParam(sortedDictionary);
                    break;
                }
            }

            return sortedDictionary;
        }

        /// <summary>
        /// Gets dependency parameter list.
        /// </summary>
        /// <param name="parameter">Report Parameter.</param>
        /// <param name="cascadParameters">Cascading parameters.</param>
        /// <returns>Parameter dependency list.</returns>
        private static IList<ReportParameter> FindDependentParam(
            ReportParameter parameter, IOrderedDictionary cascadParameters)
        {
            // Searches linearly, comparing keys by reference, and returns null for a parameter
            // that is not a key.
            foreach (DictionaryEntry dictionaryEntry in cascadParameters)
            {
                if (dictionaryEntry.Key == parameter)
                {
                    return (List<ReportParameter>)dictionaryEntry.Value;
                }
            }

            return null;
        }
    }
}
