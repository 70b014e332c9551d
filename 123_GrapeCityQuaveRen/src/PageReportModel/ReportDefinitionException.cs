/*
 * Builds exceptions for report-definition errors through internal static factory methods, each
 * pairing an ErrorCodes member with a localized message from the resource class. The code-taking
 * private constructors store the code's member name under the "ErrorCode" key of the exception's
 * Data dictionary. Some factories also add extra Data entries, such as the offending item name or
 * the range bounds. The ErrorCode property parses the stored name back into the enum, so callers
 * can branch on the code without reading the message text.
 */
namespace GrapeCity.QuaveRen.PageReportModel
{
	using System;
	using System.ComponentModel;
	using System.Globalization;
	using GrapeCity.QuaveRen.Rdl;
	using GrapeCity.QuaveRen.Rdl.AssemblyResources;
	using AssemblyResources = GrapeCity.QuaveRen.Rdl.AssemblyResources;

	[Serializable]
	public sealed class ReportDefinitionException : Exception
	{
		/// <summary>
		/// Error codes
		/// </summary>
		public enum ErrorCodes
		{
			ContentReportNonUniqReportItemName,

			UnableToReadTheme,

			InvalidLengthUnitRange,

			InvalidIntegerRange,

			PostiveNonZeroValueRequired,
		}

		/// <summary>
		/// Use this property to get ErrorCode value from the Exception.
		/// </summary>
		public ErrorCodes ErrorCode
		{
			get
			{
				// The code is kept in Data as its member name, so Enum.Parse turns a string such
				// as "InvalidIntegerRange" back into ErrorCodes.InvalidIntegerRange.
				return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data[@"ErrorCode"].ToString());
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ReportDefinitionException() : base()
		{ }

		internal ReportDefinitionException(String message)
			: base(message)
		{ }

		private ReportDefinitionException(ErrorCodes errorCode, String message)
			: base(message)
		{
			// Writes the Data entry that the ErrorCode getter later parses.
			Data[@"ErrorCode"] = errorCode.ToString();
		}
		private ReportDefinitionException(ErrorCodes code, String message, Exception innerEx)
			: base(message, innerEx)
		{
			Data[@"ErrorCode"] = code.ToString();
		}

		/// <summary>
		/// Deserialization constructor; all state, including Data, is restored by the Exception
		/// base.
		/// </summary>
		private ReportDefinitionException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{ }

		static internal ReportDefinitionException ContentReportNonUniqReportItemName(string reportItemName)
		{
			// The object initializer adds ItemName to Data after construction, so a handler can
			// read the repeated name without parsing the message.
			return new ReportDefinitionException(ErrorCodes.ContentReportNonUniqReportItemName, string.Format(AssemblyResources.Resources.rdlerr_ContentReport_NonUniqReportItemName, reportItemName)){Data = { [@"ItemName"] = reportItemName }};
		}

		static internal ReportDefinitionException InvalidLengthUnitRange(Length min, Length max)
		{
			// Bounds are formatted with the invariant culture, so the message text does not follow
			// the current culture's number format, while the raw Length values go into Data as Min
			// and Max.
			return new ReportDefinitionException(ErrorCodes.InvalidLengthUnitRange, String.Format(AssemblyResources.Resources.rdlerr_Report_InvalidLengthUnitRange,
																			   min.ToString(CultureInfo.InvariantCulture),
																			   max.ToString(CultureInfo.InvariantCulture))){Data = { [@"Min"] = min, [@"Max"] = max }};
		}

		static internal ReportDefinitionException InvalidIntegerRange(int min, int max)
		{
			return new ReportDefinitionException(ErrorCodes.InvalidIntegerRange, String.Format(AssemblyResources.Resources.rdlerr_Report_InvalidIntegerRange,
																			   min.ToString(CultureInfo.InvariantCulture),
																			   max.ToString(CultureInfo.InvariantCulture))){Data = { [@"Min"] = min, [@"Max"] = max }};
		}

		/// <summary>
		/// This double overload shares the InvalidIntegerRange code and message with the int
		/// overload; only the type of the Min and Max values stored in Data differs.
		/// </summary>
		static internal ReportDefinitionException InvalidIntegerRange(double min, double max)
		{
			return new ReportDefinitionException(ErrorCodes.InvalidIntegerRange, String.Format(AssemblyResources.Resources.rdlerr_Report_InvalidIntegerRange,
																			   min.ToString(CultureInfo.InvariantCulture),
																			   max.ToString(CultureInfo.InvariantCulture))){Data = { [@"Min"] = min, [@"Max"] = max }};
		}

		static internal ReportDefinitionException UnableToReadTheme(System.Xml.XmlException ex)
		{
			// The XmlException becomes the InnerException, so the parser's details travel with the
			// report error.
			return new ReportDefinitionException(ErrorCodes.UnableToReadTheme,
				Resources.rdlerr_CannotReadTheme,
				ex);
		}

		static internal ReportDefinitionException PostiveNonZeroValueRequired()
		{
			return new ReportDefinitionException(ErrorCodes.PostiveNonZeroValueRequired,
				Resources.rdlerr_PositiveNonZeroValueRequired);
		}
	}
}
