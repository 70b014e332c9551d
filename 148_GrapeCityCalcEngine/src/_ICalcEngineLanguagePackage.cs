using System;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// What the engine needs of a host's language package besides function names: the built-in
    /// function a localized name stands for, the names of table item specifiers, and the character
    /// codes of CODE and CHAR in the package's code page.
    /// </summary>
    internal interface _ICalcEngineLanguagePackage : ICalcEngineLanguagePackage
    {
        bool IsJapanese { get; }

        /// <summary>
        /// The <see cref="BuiltinFunction"/> id a localized function name stands for, or -1.
        /// </summary>
        int GetBuiltinFunction(string name);

        string GetName(StructuredItemSpecifiers itemSpecifiers);

        int Code(EvaluationContext context, char c);

        string Char(EvaluationContext context, int code);

        /// <summary>
        /// Reads the package's TRUE/FALSE words; false when the text is neither.
        /// </summary>
        bool TryGetBoolean(string text, out bool value);
    }
}
