/*
 * Represents errors found while reading a report definition from XML. The private constructors
 * store an error code as its enum name in the exception's Data under "ErrorCode", and the
 * ErrorCode property parses that name back into the enum. The internal factory methods each pick a
 * code, format a localized resource message, and attach extra Data entries, such as the item name
 * or the min and max bounds, so callers can inspect the values as well as read the text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// The exception that is thrown when one or more errors is discovered in a report definition read from XML.
	/// </summary>
	[Serializable]
	public sealed class ReportDefinitionException : Exception
	{
		/// <summary>
		/// This constructor sets no error code, so reading ErrorCode on such an instance finds no
		/// "ErrorCode" entry in Data.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public ReportDefinitionException()
		{
		}

		internal ReportDefinitionException(string message)
			: base(message)
		{
		}

		private ReportDefinitionException(ErrorCodes errorCode, string message)
			: base(message)
		{
			// The code is stored as its name; ErrorCode relies on this exact key and on Enum.Parse
			// accepting the stored name.
			Data["ErrorCode"] = errorCode.ToString();
		}

		private ReportDefinitionException(ErrorCodes code, string message, Exception innerEx)
			: base(message, innerEx)
		{
			Data["ErrorCode"] = code.ToString();
		}

		/// <summary>
		/// Deserialization constructor: base Exception restores the message and Data, so the stored
		/// "ErrorCode" entry survives a round trip.
		/// </summary>
		protected ReportDefinitionException(SerializationInfo info, StreamingContext context)
			: base(info, context) {}

		public enum ErrorCodes
		{
			ContentReportNonUniqReportItemName,

			UnableToReadTheme,

			InvalidLengthUnitRange,
			InvalidIntegerRange
		}

		public ErrorCodes ErrorCode
		{
			get
			{
				// Throws a NullReferenceException when Data has no "ErrorCode" entry, which
				// happens for instances built by the two public-facing message constructors.
				return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data["ErrorCode"].ToString());
			}
		}


		internal static ReportDefinitionException ContentReportNonUniqReportItemName(string reportItemName)
		{
			return new ReportDefinitionException(ErrorCodes.ContentReportNonUniqReportItemName,
			                                     string.Format(AssemblyResources.Resources.ContentReportHasReportItemWithTheSameNameAsMasterFormat,
																							 reportItemName)) { Data = { { "ItemName", reportItemName } } };
		}

		/// <summary>
		/// Bounds go into the message in invariant culture, so the text does not depend on the
		/// thread culture; Data keeps the original Length values.
		/// </summary>
		internal static ReportDefinitionException InvalidLengthUnitRange(Length min, Length max)
		{
			return new ReportDefinitionException(ErrorCodes.InvalidLengthUnitRange,
																					 string.Format(AssemblyResources.Resources.InvalidLengthUnitRange,
																												 min.ToString(CultureInfo.InvariantCulture), max.ToString(CultureInfo.InvariantCulture)))
			{Data = {{"Min", min}, {"Max", max}}};
		}

		internal static ReportDefinitionException InvalidIntegerRange(int min, int max)
		{
			return new ReportDefinitionException(ErrorCodes.InvalidIntegerRange,
																				 string.Format(AssemblyResources.Resources.InvalidIntegerRange,
																											 min.ToString(CultureInfo.InvariantCulture), max.ToString(CultureInfo.InvariantCulture)))
			{
				Data = { { "Min", min }, { "Max", max } }
			};
		}

		/// <summary>
		/// Overload for fractional bounds; it shares the InvalidIntegerRange code and message, and
		/// Data holds the doubles.
		/// </summary>
		internal static ReportDefinitionException InvalidIntegerRange(double min, double max)
		{
			return new ReportDefinitionException(ErrorCodes.InvalidIntegerRange,
																					 string.Format(AssemblyResources.Resources.InvalidIntegerRange,
																												 min.ToString(CultureInfo.InvariantCulture), max.ToString(CultureInfo.InvariantCulture)))
			{
				Data = { { "Min", min }, { "Max", max } }
			};
		}

		/// <summary>
		/// The message is the fixed resource text; the XmlException is kept only as InnerException,
		/// so its line and position details must be read from there.
		/// </summary>
		internal static ReportDefinitionException UnableToReadTheme(XmlException ex)
		{
			return new ReportDefinitionException(ErrorCodes.UnableToReadTheme, AssemblyResources.Resources.UnableToReadTheme, ex);
		}
	}
}
