using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.CalcEngine;

namespace GrapeCity.Spreadsheet.Win
{
    /// <summary>
    /// The class FormulaEngineExtension.
    /// </summary>
    internal static class FormulaEngineExtension
    {
        /// <summary>
        /// GetIsRequiredFullSyntax
        /// </summary>
        /// <param name="engine">engine</param>
        /// <returns>bool</returns>
        public static bool GetIsRequiredFullSyntax(this FormulaEngine engine)
        {
            return engine.IsRequiredFullSyntax;
        }
        /// <summary>
        /// SetIsRequiredFullSyntax
        /// </summary>
        /// <param name="engine">engine</param>
        /// <param name="isRequiredFullSyntax">isRequiredFullSyntax</param>
        public static void SetIsRequiredFullSyntax(this GrapeCity.CalcEngine.FormulaEngine engine, bool isRequiredFullSyntax)
        {
            engine.IsRequiredFullSyntax = isRequiredFullSyntax;
        }

        /// <summary>
        /// SetIndexesWrappingEnabled
        /// </summary>
        /// <param name="engine">engine</param>
        /// <param name="value">value</param>
        public static void SetIndexesWrappingEnabled(this GrapeCity.CalcEngine.FormulaEngine engine, bool value)
        {
            engine.IndexesWrappingEnabled = value;
        }

        /// <summary>
        /// GetIndexesWrappingEnabled
        /// </summary>
        /// <param name="engine">FormulaEngine</param>
        /// <returns>bool</returns>
        public static bool GetIndexesWrappingEnabled(this FormulaEngine engine)
        {
            return engine.IndexesWrappingEnabled;
        }
    }
}
