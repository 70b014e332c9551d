/*
 * Declares a shared int-to-int lookup and two integer bounds.
 */
using System.Collections.Generic;

internal static partial class IvsSequenceHelper
{
	private static readonly Dictionary<int, int> ivsBases;

	private const int SupplementStart = 917760;

	/// <summary>
	/// Together with SupplementStart, this covers 240 values, both ends included.
	/// </summary>
	private const int MaxVariationSelector = 917999;
}
