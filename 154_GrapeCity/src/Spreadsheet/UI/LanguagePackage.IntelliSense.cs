using System;
using System.Globalization;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.Localization
{
    /// <summary>
    /// What IntelliSenseItems asks of the package about a function: a function that brings its own
    /// IntelliSense (IIntelliSenseFunction: the visual and lambda functions) answers for itself;
    /// for the others the function's own argument counts stand, and the texts no package holds
    /// (descriptions, option lists) are null, an argument name the key asked for.
    /// </summary>
    public partial class LanguagePackage
    {
        /// <summary>No description texts are held.</summary>
        internal string GetDescription(StructuredItemSpecifiers itemSpecifiers) => null;

        internal string GetDescription(Function function) => function is IIntelliSenseFunction f ? f.GetDescription(this) : null;

        /// <summary>Hidden functions and names with no definition are not offered.</summary>
        internal bool IsIntelliSenseAvailable(Function function) => !function.Hidden && !function.IsUnknownFunction();

        /// <summary>The argument's option list; null when it has none.</summary>
        internal object[] GetArgumentOptions(Function function, int index)
            => function is IIntelliSenseFunction f ? f.GetArgumentOptions(this, index) : null;

        internal string GetArgumentName(Function function, int index, int argsCount, int overload)
            => function is IIntelliSenseFunction f ? f.GetArgumentName(this, index, argsCount, overload) : index.ToString(CultureInfo.InvariantCulture);

        internal static int GetOverloads(Function function) => function is IIntelliSenseFunction f ? f.Overloads : 1;

        internal static int GetMinimumArgumentCount(Function function, int overload) => function.GetMinimumArgumentCount(overload);

        /// <summary>
        /// The arguments the signature shows: the required ones and one past those typed, up to
        /// MaxArgs; limited when that reaches MaxArgs (else the signature ends with an ellipsis).
        /// </summary>
        internal static int GetArgumentCount(Function function, int argsCount, int overload, out bool limited)
        {
            if (function is IIntelliSenseFunction f)
                return f.GetArgumentCount(argsCount, overload, out limited);
            int count = Math.Min(function.MaxArgs, Math.Max(function.GetMinimumArgumentCount(overload), argsCount) + 1);
            limited = count >= function.MaxArgs;
            return count;
        }

        internal static bool GetGroupedArguments(Function function, int index, out int lowerIndex, out int upperIndex)
        {
            if (function is IIntelliSenseFunction f)
                return f.GetGroupedArguments(index, out lowerIndex, out upperIndex);
            lowerIndex = upperIndex = -1;
            return false;
        }
    }
}
