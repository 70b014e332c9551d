using System;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.Excel
{
	/// <summary>Specifies the return value type of a dynamic array function.</summary>
	[GcPublicEnum]
	public enum FunctionValueType
	{
		/// <summary>
		/// The return value is a number. The dynamic array holds its number value.
		/// </summary>
		Number,
		/// <summary>
		/// The return value is text. The dynamic array holds its string value.
		/// </summary>
		Text,
		/// <summary>
		/// The return value is a boolean. The dynamic array holds its boolen value.
		/// </summary>
		Boolean,
		/// <summary>
		/// The return value can be number, text or boolean. The dynamic array holds its value as a variant.
		/// </summary>
		Variant,
		/// <summary>
		/// The return value can be any value including range. The dynamic array holds its value as an <see cref="T:System.Object" />.
		/// </summary>
		Object
	}
}
