/*
 * Describes a function to an editing aid: its overloads, argument counts and grouping, localized
 * descriptions, argument names, option lists and value types.
 */
using GrapeCity.Spreadsheet.Localization;
using System;

namespace GrapeCity.CalcEngine
{
    public interface IIntelliSenseFunction
    {
        int Overloads { get; }
        int GetArgumentCount(int argsCount, int overload, out bool limited);

        bool GetGroupedArguments(int index, out int lowerIndex, out int upperIndex);
        string GetDescription(LanguagePackage languagePackage);
        string GetDescription2(LanguagePackage languagePackage);

        string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0);
        /// <summary>
        /// Takes the Function itself instead of a LanguagePackage, and overload defaults to 0 as in
        /// GetArgumentName.
        /// </summary>
        ValueType GetArgumentType(Function function, int index, int argCount, int overload = 0);

        Object[] GetArgumentOptions(LanguagePackage languagePackage, int index);
        string GetArgumentDescription(LanguagePackage languagePackage, int index);
    }
}
