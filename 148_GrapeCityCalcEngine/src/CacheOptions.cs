using System;

namespace GrapeCity.CalcEngine
{
	/// <summary>
	/// The CalcEngine.CacheOptions enumeration specifies temporary storage (caching) options used in the evaluation of a formula.
	/// </summary>
	/// <remarks>
	/// The processing of formulas can be optimized by caching (temporarily saving) the values of certain expressions such as references to other cells. To specify the degree of caching to use during formula evaluation, assign the appropriate CacheOption to the FormulaElement.Options property of the Excel14Utility.FormulaParses instance used to create the parse.
	/// </remarks>
	[Flags]
	public enum CacheOptions
	{
		/// <summary>
		/// Enable caching (save data temporarily)for formulas only. This setting must be explicitly enabled otherwise no caching occurs.
		/// </summary>
		On = 0x1,

		/// <summary>
		/// Aggressive caching. Enable caching for formulas and cell Text.
		/// </summary>				
		Aggressive = 0x3,

		/// <summary>
		/// Disables all caching.
		/// </summary>
		None = 0x0,

		/// <summary>
		/// No caching (<see cref="None"/>), as the spreadsheet engine (154) tests for it.
		/// </summary>
		Default = None,

		Off = None,

		// The spreadsheet engine (154) names the two bits of Aggressive: ranges cached (On) and their values too.
		Range = On,
		RangeValue = 0x2,
	}
}
