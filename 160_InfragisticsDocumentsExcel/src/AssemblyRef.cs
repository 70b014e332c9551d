/*
 * Holds compile-time constants naming the assembly, its product and description, and the embedded
 * resource base names that SR loads strings from.
 */
using System.Reflection;

internal class AssemblyRef
{
    /// <summary>
    /// Semicolon-separated list that SR splits into one resource manager per entry and searches in
    /// this order, so earlier names win on duplicate keys.
    /// </summary>
    public const string BaseResourceName = "Infragistics.Documents.Excel.strings;Infragistics.Documents.Excel.strings.CalcEngine;Infragistics.Documents.Excel.strings.CalcManager;Infragistics.Documents.Excel.strings.CalcManager_Functions";

    internal const string AssemblyPrefix = "Fensarix";
    internal const string AssemblySuffix = ".v23.1";
    internal const string AssemblyName = "Fensarix.Documents.Excel" + AssemblySuffix;
    internal const string AssemblyProduct = "Fensarix.Documents.Excel";
    internal const string AssemblyDescriptionBase = "Infragistics Excel class library";
    internal const string Configuration = "Release";
    internal const string ProductTitleSuffix = "";
    public const string GrammaticaResourceName = "Infragistics.Documents.Excel.UltraCalcEngine.Compiler.Grammatica";
}
