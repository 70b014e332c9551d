using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Reflection;


namespace Valtatia.FormulaEval
{
    /// <summary>
    /// Manages function definitions
    /// </summary>
    public class FunctionManager
    {
        /// <summary>
        /// Registered definitions in the order they were added; a name may appear several times
        /// with different parameter lists, giving overloads.
        /// </summary>
        private List<FuncDefinition> m_lstFunctions;

        /// <summary>
        /// Internal so that only this assembly can create a manager; callers receive one rather
        /// than building their own.
        /// </summary>
        internal FunctionManager()
        {
            m_lstFunctions = new List<FuncDefinition>();
        }

        /// <summary>
        /// Clears all mapped functions and their definitions 
        /// </summary>
        public void Clear()
        {
            m_lstFunctions.Clear();
        }

        /// <summary>
        /// Adds the given function definition to the manager
        /// </summary>
        /// <param name="strName">The name of the function (i.e. "ABS" or "MIN")</param>
        /// <param name="dFunction">The delegate mapped to this function</param>
        public void Add(string strName, Delegate dFunction)
        {
            // Building a definition reads the delegate's parameters, so a null delegate fails here
            // before anything is stored.
            FuncDefinition def = new FuncDefinition(strName, dFunction);

            // Equality ignores name case and the delegate target, so a second delegate with the
            // same name and parameter signature is silently ignored and the first one stays.
            if (!m_lstFunctions.Contains(def))
            {
                m_lstFunctions.Add(def);
            }
        }

        /// <summary>
        /// Removes the given function definition from the manager
        /// </summary>
        /// <param name="strName">The name of the function (i.e. "ABS" or "MIN")</param>
        /// <param name="dFunction">The delegate mapped to this function</param>
        public void Remove(string strName, Delegate dFunction)
        {
            // Removal matches by name and signature only, so any delegate with the same parameter
            // types removes the registered one.
            FuncDefinition def = new FuncDefinition(strName, dFunction);

            if (m_lstFunctions.Contains(def))
            {
                m_lstFunctions.Remove(def);
            }
        }

        /// <summary>
        /// Executes the given function using the provided arguments
        /// </summary>
        /// <param name="strName">The name of the function (i.e. "ABS" or "MIN")</param>
        /// <param name="aobjArgs">The arguments for the function definition</param>
        public object Execute(string strName, object[] aobjArgs)
        {
            // Find method signature that matches the passed function name and argument count
            FuncDefinition funcDef = FindFunc(strName, aobjArgs);

            // Convert argument types if needed
            object[] objParams = new object[funcDef.Params.Length - 1 + 1];
            // FindFunc only returns definitions whose parameter count equals the argument count,
            // so aobjArgs[i] is always in range here.
            for (int i = 0; i <= funcDef.Params.Length - 1; i++)
            {
                // A null argument is passed as it is; FindFunc only lets it reach a reference-type
                // parameter.
                if (aobjArgs[i] != null && funcDef.ParamTypes[i] != aobjArgs[i].GetType())
                {
                    objParams[i] = DataConverter.ConvertParamDataType(aobjArgs[i], funcDef.ParamTypes[i]);
                }
                else
                {
                    objParams[i] = aobjArgs[i];
                }
            }

            // DynamicInvoke wraps any exception thrown by the function in a
            // TargetInvocationException.
            return funcDef.Func.DynamicInvoke(objParams);
        }

        /// <summary>
        /// Attempts to find a function mapping that matches the given function name and arguments
        /// </summary>
        /// <param name="strName">The name of the function (i.e. "ABS" or "MIN")</param>
        /// <param name="aobjArgs">The arguments to be passed to the function</param>
        private FuncDefinition FindFunc(string strName, object[] aobjArgs)
        {
            // Get functions with the passed name
            List<FuncDefinition> lstMatchingNames = new List<FuncDefinition>();
            // Name matching ignores case, so "abs" and "ABS" find the same definitions.
            foreach (FuncDefinition def in m_lstFunctions)
            {
                if (def.Name.Equals(strName, StringComparison.OrdinalIgnoreCase))
                {
                    lstMatchingNames.Add(def);
                }
            }

            if (lstMatchingNames.Count == 0)
            {
                throw new Exception(string.Format("Function \"{0}\" is not defined", strName));
            }

            // Filter on passed argument count
            List<FuncDefinition> lstMatchingNamesAndArgs = new List<FuncDefinition>();
            foreach (FuncDefinition def in lstMatchingNames)
            {
                // Optional parameters still count, so a function must be called with every
                // declared parameter.
                if (def.Params.Length == aobjArgs.Length)
                {
                    lstMatchingNamesAndArgs.Add(def);
                }
            }

            if (lstMatchingNamesAndArgs.Count == 0)
            {
                throw new Exception(string.Format("Function \"{0}\" has no definition that takes {1} parameters", strName, aobjArgs.Length));
            }

            // Look for a match with exact argument data types first
            bool blnParamMismatch;
            // First pass: the first definition in registration order whose types match exactly
            // wins, even if other overloads could also be reached by conversion.
            foreach (FuncDefinition def in lstMatchingNamesAndArgs)
            {
                // See if passed argument types match
                blnParamMismatch = false;
                for (int i = 0; i <= aobjArgs.Length - 1; i++)
                {
                    // A null argument matches any reference-type parameter.
                    if (aobjArgs[i] == null & def.ParamTypes[i].IsValueType)
                    {
                        blnParamMismatch = true;
                        break;
                    }
                    else if (aobjArgs[i] != null && aobjArgs[i].GetType() != def.ParamTypes[i])
                    {
                        blnParamMismatch = true;
                        break;
                    }
                }

                if (!(blnParamMismatch == true))
                {
                    // No mismatches found, this is our function
                    return def;
                }
            }

            // No exact data-type match, so see if any can be implicilty data converted
            List<FuncDefinition> lstImplicitMatches = new List<FuncDefinition>();
            // Second pass: collect every overload reachable by conversion; exactly one must
            // remain, otherwise the call is treated as ambiguous.
            foreach (FuncDefinition def in lstMatchingNamesAndArgs)
            {
                // See if passed argument types can be data converted to types
                // in the current definition
                blnParamMismatch = false;
                for (int i = 0; i <= aobjArgs.Length - 1; i++)
                {
                    if (aobjArgs[i] == null & def.ParamTypes[i].IsValueType)
                    {
                        blnParamMismatch = true;
                        break;
                    }
                    else if (aobjArgs[i] != null && DataConverter.CanConvertParam(aobjArgs[i].GetType(), def.ParamTypes[i]) == false)
                    {
                        blnParamMismatch = true;
                        break;
                    }
                }

                if (!(blnParamMismatch == true))
                {
                    // Possible match found
                    lstImplicitMatches.Add(def);
                }
            }

            // See if any matches were found through implicit data conversions
            if (lstImplicitMatches.Count == 0)
            {
                // No matches found, return error message
                StringBuilder mismatchErrorBuilder = new StringBuilder();
                mismatchErrorBuilder.AppendLine(string.Format("Function \"{0}\" has no matching argument signatures that can be called with implicit data conversions", strName));
                // Null arguments are shown as "<null>" so the message can still be built.
                mismatchErrorBuilder.Append("Passed arguments: (" + string.Join(", ", aobjArgs.Select(o => o == null ? "<null>" : o.GetType().Name)) + ")");
                throw new Exception(mismatchErrorBuilder.ToString());
            }
            else if (lstImplicitMatches.Count > 1)
            {
                // Multiple matching functions found, return error message
                StringBuilder ambiguiousFunctionError = new StringBuilder();
                ambiguiousFunctionError.Append(string.Format("Function \"{0}\" has multiple function signatures that can be called with the passed arguments.", strName));
                ambiguiousFunctionError.Append("\r\nPassed arguments: (" + string.Join(", ", aobjArgs.Select(o => o == null ? "<null>" : o.GetType().Name)) + ")");
                ambiguiousFunctionError.Append("\r\nMatching function definitions:");
                // Lists every overload with the matching argument count, not only the implicit
                // matches.
                foreach (FuncDefinition funcDef in lstMatchingNamesAndArgs)
                {
                    ambiguiousFunctionError.Append("\r\n" + string.Format("    {0}(", funcDef.Name) + string.Join(", ", funcDef.ParamTypes.Select(t => t.Name)) + ") is not the best match");
                }
                throw new Exception(ambiguiousFunctionError.ToString());
            }
            else
            {
                // Single matching function found
                return lstImplicitMatches[0];
            }
        }

        /// <summary>
        /// Identity of a registered function: name plus parameter types and optional flags. The
        /// delegate itself is not part of equality.
        /// </summary>
        private class FuncDefinition
        {
            public readonly string Name;
            public readonly Delegate Func;
            public readonly ParameterInfo[] Params;
            public readonly Type[] ParamTypes;

            public FuncDefinition(string strName, Delegate dFunc)
            {
                this.Name = strName;
                this.Func = dFunc;
                this.Params = dFunc.GetMethodInfo().GetParameters();
                this.ParamTypes = Params.Select(pi => pi.ParameterType).ToArray();
            }

            public override int GetHashCode()
            {
                // Hash uses the case-sensitive name and the delegate, which is not consistent with
                // the case-insensitive, signature-based Equals; List.Contains does not use the
                // hash.
                return this.Name.GetHashCode() ^ this.Func.GetHashCode();
            }

            public override bool Equals(object obj)
            {
                // Attempt to cast passed object as FuncDefinition
                FuncDefinition other = obj as FuncDefinition;

                if (other == null)
                {
                    // Passed object is not a function definition
                    return false;
                }
                else if (!this.Name.Equals(other.Name, StringComparison.OrdinalIgnoreCase))
                {
                    // Names do not match
                    return false;
                }
                else if (this.Params.Length != other.Params.Length)
                {
                    // Parameter count mismatch
                    return false;
                }
                else
                {
                    // Loop through all parameters on both sides
                    for (int i = 0; i <= Params.Length - 1; i++)
                    {
                        // Both parameter type and optional flag must agree, so (int) and (int = 0)
                        // count as different signatures.
                        if (this.Params[i].ParameterType != other.Params[i].ParameterType || this.Params[i].IsOptional != other.Params[i].IsOptional)
                        {
                            // Mismatch in either type or optional attribute
                            return false;
                        }
                    }

                    // If function name matches and has the same amount of parameters
                    // with the same type and optional attribute, then consider it equal
                    return true;
                }
            }
        }
    }
}
