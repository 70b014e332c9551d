/*
 * Supplies localized message texts from the DdrResources table, and small helpers that throw
 * argument or invalid-operation exceptions built from formatted resource strings. The properties
 * fetch their text on each access, and the throw helpers are marked DebuggerStepThrough so that
 * stepping passes over them to the caller.
 */
namespace GrapeCity.BI
{
	using System;
	using System.Data;
	using System.Diagnostics;
	using System.Globalization;
	using System.Text;

	using GrapeCity.BI.Data;
	using GrapeCity.Enterprise.Data.DataEngine.Extensions;
	using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;

	/// <summary>
	/// Error utility class.
	/// </summary>
	internal static class ErrorUtility
	{
		/// <summary>
		/// Each getter looks the resource up again on every read; nothing is cached here.
		/// </summary>
		public static string IncorrectDataManagerDefinitionMessage
		{
			get { return DdrResources.GetString(DdrResources.ResourceKey.IncorrectDataManagerDefinitionMessage); }
		}

		public static string TupleDefinitionMustContainAnAttributeMessage
		{
			get { return DdrResources.GetString(DdrResources.ResourceKey.TupleDefinitionMustContainAnAttributeMessage); }
		}

		public static string LevelCountMustBeGreaterThanOneMessage
		{
			get { return DdrResources.GetString(DdrResources.ResourceKey.LevelCountMustBeGreaterThanOneMessage); }
		}

		public static string PercentageFilterValueMustBeFloatMessage
		{
			get { return DdrResources.GetString(DdrResources.ResourceKey.PercentageFilterValueMustBeFloatMessage); }
		}

		public static string InvalidFilterValuesExpectedOneMessage
		{
			get { return DdrResources.GetString(DdrResources.ResourceKey.InvalidFilterValuesExpectedOneMessage); }
		}

		public static string InvalidFilterValuesExpectedTwoMessage
		{
			get { return DdrResources.GetString(DdrResources.ResourceKey.InvalidFilterValuesExpectedTwoMessage); }
		}

		public static string InvalidFilterValuesExpectedAtLeastOneMessage
		{
			get { return DdrResources.GetString(DdrResources.ResourceKey.InvalidFilterValuesExpectedAtLeastOneMessage); }
		}

		public static string InvalidFilterExpressionMessage
		{
			get { return DdrResources.GetString(DdrResources.ResourceKey.InvalidFilterExpressionMessage); }
		}

		/// <summary>
		/// Throws an <see cref="ArgumentException"/> if the specified <paramref name="actualElement"/> element 
		/// is not compatible with <paramref name="expectedElementType"/> type.
		/// </summary>
		/// <param name="expectedElementType">The expected type.</param>
		/// <param name="actualElement">The actual element.</param>
		[DebuggerStepThrough]
		public static void ThrowIfInvalidCollectionElementType(Type expectedElementType, object actualElement)
		{
			// A null element always fails, and a derived type passes: expecting Stream with a
			// MemoryStream instance succeeds.
			if (actualElement == null || !expectedElementType.IsAssignableFrom(actualElement.GetType()))
			{
				// When actualElement is null, the throw is reached without calling
				// IsAssignableFrom, so a null expectedElementType then shows as <unknown> in the
				// message.
				throw new ArgumentException(
					String.Format(
						DdrResources.GetString(DdrResources.ResourceKey.ThrowIfInvalidCollectionElementTypeFormat),
					expectedElementType != null ? expectedElementType.FullName : "<unknown>"
					));
			}
		}

		[DebuggerStepThrough]
		public static Exception ThrowExceededMaximumConnectionThreadWaitTime(int seconds)
		{
			// The seconds value is formatted with the invariant culture, so the number does not
			// follow the current culture's formatting.
			string message =
				String.Format(CultureInfo.InvariantCulture,
					DdrResources.GetString(DdrResources.ResourceKey.ThrowExceededMaximumConnectionThreadWaitTimeFormat),
					seconds);
			// The declared Exception result is never produced, because every call ends in this
			// throw.
			throw new InvalidOperationException(message);
		}

		[DebuggerStepThrough]
		public static ArgumentException ThrowArgumentUsedTooManyTimesException(string argumentName)
		{
			// argumentName goes into the exception's ParamName, not into the resource message
			// text.
			throw new ArgumentException(DdrResources.GetString(
				DdrResources.ResourceKey.ThrowArgumentUsedTooManyTimesException), argumentName);
		}
	}
}
