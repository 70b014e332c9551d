/*
 * Describes report-definition failures as a sealed, serializable exception whose kind is kept as
 * text in its Data dictionary. The internal factory methods build each case: they pick an
 * ErrorCodes value, format a resource message with the current culture and attach their inputs as
 * extra Data entries. ErrorCode parses the stored name back into the enum.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.Rdl;
using System.Globalization;
using System.Xml;
using System.Runtime.Serialization;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <summary>
	/// An exception which may be thrown during the report definition process.
	/// </summary>
	[Serializable]
	public sealed class ReportDefinitionException : Exception
	{
		/// <summary>
		/// Each member's name is the text written under the "ErrorCode" key, so renaming a member
		/// changes that stored text.
		/// </summary>
		public enum ErrorCodes
		{
			ContentReportNonUniqReportItemName,
			UnableToReadTheme,
			InvalidLengthUnitRange,
			InvalidIntegerRange,
		}

		public ErrorCodes ErrorCode
		{
			get
			{
				// Reads the entry written by the two code-taking constructors; the public
				// parameterless and message-only constructors do not write it.
				return (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data["ErrorCode"].ToString());
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public ReportDefinitionException()
			: base()
		{
		}

		internal ReportDefinitionException(string message)
			: base(message)
		{
		}

		private ReportDefinitionException(ErrorCodes errorCode, string message)
			: base(message)
		{
			Data["ErrorCode"] = errorCode.ToString();
		}

		private ReportDefinitionException(ErrorCodes code, string message, Exception innerEx)
			: base(message, innerEx)
		{
			Data["ErrorCode"] = code.ToString();
		}


		/// <summary>
		/// The base constructor restores the message and the Data dictionary, so the stored code
		/// and extra entries come back after deserialization.
		/// </summary>
		protected ReportDefinitionException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		internal static ReportDefinitionException ContentReportNonUniqReportItemName(string reportItemName)
		{
			return new ReportDefinitionException(ReportDefinitionException.ErrorCodes.ContentReportNonUniqReportItemName,
				string.Format(CultureInfo.CurrentCulture, AssemblyResources.Resources.bcby, reportItemName)) { Data = { { "ItemName", reportItemName } } };
		}

		internal static ReportDefinitionException InvalidLengthUnitRange(Length min, Length max)
		{
			// The limits are rendered with the invariant culture before going into a
			// current-culture message, so their number format stays fixed; the raw Length values
			// also go under "Min" and "Max".
			return new ReportDefinitionException(ReportDefinitionException.ErrorCodes.InvalidLengthUnitRange,
				string.Format(CultureInfo.CurrentCulture, AssemblyResources.Resources.bcfj,
							  min.ToString(System.Globalization.CultureInfo.InvariantCulture),
							  max.ToString(System.Globalization.CultureInfo.InvariantCulture)))
			{ Data = { { "Min", min }, { "Max", max } } };
		}

		internal static ReportDefinitionException InvalidIntegerRange(int min, int max)
		{
			return new ReportDefinitionException(ReportDefinitionException.ErrorCodes.InvalidIntegerRange,
				string.Format(CultureInfo.CurrentCulture, AssemblyResources.Resources.bcfe,
					min.ToString(CultureInfo.InvariantCulture),
					max.ToString(CultureInfo.InvariantCulture)))
			{ Data = { { "Min", min }, { "Max", max } } };
		}

		/// <summary>
		/// Shares the code and message of the int overload; for example (0.5, 2.5) stores Min 0.5
		/// and Max 2.5 and shows "0.5" and "2.5" in every culture.
		/// </summary>
		internal static ReportDefinitionException InvalidIntegerRange(double min, double max)
		{
			return new ReportDefinitionException(ReportDefinitionException.ErrorCodes.InvalidIntegerRange,
				string.Format(CultureInfo.CurrentCulture, AssemblyResources.Resources.bcfe,
					min.ToString(CultureInfo.InvariantCulture),
					max.ToString(CultureInfo.InvariantCulture)))
			{ Data = { { "Min", min }, { "Max", max } } };
		}

		internal static ReportDefinitionException UnableToReadTheme(XmlException ex)
		{
			// The resource text is used unformatted, and the XmlException becomes the inner
			// exception that carries the parse details.
			return new ReportDefinitionException(ReportDefinitionException.ErrorCodes.UnableToReadTheme, 
				AssemblyResources.Resources.bcky, ex);
		}
	}
}
