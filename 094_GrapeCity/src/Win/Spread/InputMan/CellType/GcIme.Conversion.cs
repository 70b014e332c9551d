using System;
using System.Security.Permissions;
using GrapeCity.Win.Core;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
// GcIme's conversion-list lookups, kept apart from GcIme.cs (the IME extender for the input
// controls): the address box's region segment uses them without the extender.
internal sealed partial class GcIme
{
	/// <summary>
	/// <para>Gets the conversion list for a given reading string.</para>
	/// </summary>
	/// <param name="readingString">A reading string.</param>
	/// <returns>A conversion string array.</returns>
	[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
	public static string[] GetConversionList(string readingString)
	{
		if (readingString == null)
			throw new ArgumentNullException("readingString");

		var ifeLanguage = new IFELanguageWrapper();
		return ifeLanguage.GetConversionList(
			"MSIME.Japan",
			NativeMethods.FELANG_REQUEST.FELANG_REQ_CONV,
			NativeMethods.FELANG_CMODE.FELANG_CMODE_MERGECAND,
			readingString);
	}

	/// <summary>
	/// <para>Gets a reverse conversion list from a given conversion string.</para>
	/// </summary>
	/// <param name="resultString">A conversion string.</param>
	/// <returns>A reverse conversion string array.</returns>
	[SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
	public static string[] GetReverseConversionList(string resultString)
	{
		if (resultString == null)
			throw new ArgumentNullException("resultString");

		var ifeLanguage = new IFELanguageWrapper();
		return ifeLanguage.GetConversionList(
			"MSIME.Japan",
			NativeMethods.FELANG_REQUEST.FELANG_REQ_REV,
			NativeMethods.FELANG_CMODE.FELANG_CMODE_MERGECAND,
			resultString);
	}
}
}
