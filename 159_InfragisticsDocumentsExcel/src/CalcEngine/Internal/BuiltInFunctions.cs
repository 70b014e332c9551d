using System;
using System.Collections.Generic;

namespace Infragistics.Documents.Excel.CalcEngine.Internal
{
    /// <summary>The library's own functions by name, found once among its BuiltInFunctionBase classes.</summary>
    internal static class BuiltInFunctions
    {
        private static Dictionary<string, ExcelCalcFunction> functions;

        /// <summary>Returns the function of the name, ignoring case, or null.</summary>
        internal static ExcelCalcFunction GetFunction(string name)
        {
            if (functions == null)
            {
                Dictionary<string, ExcelCalcFunction> found = new Dictionary<string, ExcelCalcFunction>(StringComparer.OrdinalIgnoreCase);
                foreach (Type type in typeof(BuiltInFunctionBase).Assembly.GetTypes())
                {
                    if (type.IsAbstract || !typeof(BuiltInFunctionBase).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                        continue;

                    ExcelCalcFunction function = (ExcelCalcFunction)Activator.CreateInstance(type);
                    if (!found.ContainsKey(function.Name))
                        found.Add(function.Name, function);
                }
                functions = found;
            }

            ExcelCalcFunction result;
            functions.TryGetValue(name, out result);
            return result;
        }
    }
}
