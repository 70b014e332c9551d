/*
 * Translates exceptions from data building, data processing, the JSON provider, era configuration,
 * layout and report parameters into ReportException instances that carry a ReportProcessingError
 * code. Each public method switches on the source exception's own ErrorCode and picks a
 * CommonResources message, filling any placeholders from the source's Data dictionary. The source
 * is kept as the inner exception in every case except a missing subreport. Unrecognised codes fall
 * through to a default that reuses the original message.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Extensibility.Data;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.BI.Data.DataProviders.Json;

namespace GrapeCity.QuaveRen.ReportsCore
{
	static class PageDocumentException
	{
		/// <summary>
		/// Treat all other exceptions as unexpected exceptions.
		///  Note: 2-parameter version, to preserve errorcode and errordata if needed.
		/// </summary>
		public static ReportException UnexpectedError(Exception eUnexpected)
		{
			// Wraps any exception as an internal error: the original Message is inserted into the
			// format resource, and the original stays reachable as InnerException.
			return new ReportException(
				string.Format(CommonResources.UnexpectedErrorOccuredFormat, eUnexpected.Message),
				eUnexpected) { ErrorCode = ReportProcessingError.InternalError };
		}

		public static Exception DataBuilderException(QuaveRen.Rendering.DataBuilderException e)
		{
			switch (e.ErrorCode)
			{
				case QuaveRen.Rendering.DataBuilderException.ErrorCodes.NoDataSets:
					return new ReportException(CommonResources.NoDataSetsError, e)
					{
						ErrorCode = ReportProcessingError.NoDataSets
					};
				// This case builds its ReportException without an inner exception, so the
				// data-builder stack trace is not attached.
				case QuaveRen.Rendering.DataBuilderException.ErrorCodes.SubreportNotFound:
					return new ReportException(CommonResources.SubreportNotFoundError)
					{
						ErrorCode = ReportProcessingError.SubreportNotFound
					};
				case QuaveRen.Rendering.DataBuilderException.ErrorCodes.DataSetNotFound:
					return new ReportException(
						string.Format(CommonResources.DataSetNotFoundFormatError, e.Data["DataSetName"]), e)
					{
						ErrorCode = ReportProcessingError.DataSetNotFound
					};
				case QuaveRen.Rendering.DataBuilderException.ErrorCodes.DataSetNotSpecified:
					return new ReportException(CommonResources.DataSetNotSpecifiedError, e)
					{
						ErrorCode = ReportProcessingError.DataSetNotSpecified
					};
				// A subreport that is not specified reuses the SubreportNotFound processing code,
				// so callers cannot tell the two cases apart by ErrorCode alone. The name comes
				// from Data["Subreport"].
				case QuaveRen.Rendering.DataBuilderException.ErrorCodes.SubreportNotSpecified:
					return new ReportException(string.Format(CommonResources.SubreportNotSpecifiedError, e.Data["Subreport"]), e)
					{
						ErrorCode = ReportProcessingError.SubreportNotFound
					};
				// Unmapped data-builder codes keep the builder's own message and are reported as
				// InternalError.
				default:
					return new ReportException(e.Message, e)
					{
						ErrorCode = ReportProcessingError.InternalError
					};
			}
		}

		/// <summary>
		/// Fills the message's placeholder from Data["Argument"] only when that key exists;
		/// otherwise the resource text is returned unformatted. For example, a message with one {0}
		/// and an Argument of "Sql" comes back with "Sql" in place of {0}.
		/// </summary>
		private static string FormatDataProcessingError(string message, IDictionary data)
		{
			if (!data.Contains("Argument"))
				return message;

			return string.Format(message, data["Argument"]);
		}

		/// <summary>
		/// All three known data-processing codes run through FormatDataProcessingError. A missing
		/// or unspecified provider counts as InvalidReport, and an unloaded shared data source
		/// counts as InvalidSharedDataSource.
		/// </summary>
		public static Exception DataProcessingException(QuaveRen.Rendering.DataProcessingException e)
		{
			switch (e.ErrorCode)
			{
				case QuaveRen.Rendering.DataProcessingException.ErrorCodes.DataProviderNotFound:
					return new ReportException(FormatDataProcessingError(CommonResources.DataProviderNotFound, e.Data), e)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
				case QuaveRen.Rendering.DataProcessingException.ErrorCodes.DataProviderNotSpecified:
					return new ReportException(FormatDataProcessingError(CommonResources.DataProviderNotSpecified, e.Data), e)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
				case QuaveRen.Rendering.DataProcessingException.ErrorCodes.SharedDataSourceNotLoaded:
					return new ReportException(FormatDataProcessingError(CommonResources.SharedDataSourceNotLoaded, e.Data), e)
					{
						ErrorCode = ReportProcessingError.InvalidSharedDataSource
					};
				default:
					return new ReportException(e.Message, e)
					{
						ErrorCode = ReportProcessingError.InternalError
					};
			}
		}

		/// <summary>
		/// Each of the three known JSON provider codes maps to InvalidReport, and the invalid-key
		/// message names the key taken from Data["Key"]. Unknown codes map to InternalError.
		/// </summary>
		public static ReportException JsonDataProviderException(JsonDataProviderException e)
		{
			switch (e.ErrorCode)
			{
				case GrapeCity.BI.Data.DataProviders.Json.JsonDataProviderException.ErrorCodes.CommandTextIsEmpty:
					return new ReportException(CommonResources.CommandTextIsEmpty, e)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
				case GrapeCity.BI.Data.DataProviders.Json.JsonDataProviderException.ErrorCodes.JsonDataSourceNotFound:
					return new ReportException(CommonResources.JsonDataSourceNotFound, e)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
				case GrapeCity.BI.Data.DataProviders.Json.JsonDataProviderException.ErrorCodes.InvalidKeyInConnectionString:
					return new ReportException(
							string.Format(CommonResources.InvalidKeyInConnectionString, e.Data["Key"]), e)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
				default:
					return new ReportException(e.Message, e)
					{
						ErrorCode = ReportProcessingError.InternalError
					};
			}
		}

		/// <summary>
		/// Only a value that fails its pattern counts as InvalidReport, and it keeps the source
		/// message. Bad start-date formats, empty shortcut keys and duplicate start dates map to
		/// InternalError with a resource message.
		/// </summary>
		public static ReportException EraConfigurationException(QuaveRen.Rendering.EraConfigurationException e)
		{
			switch (e.ErrorCode)
			{
				case QuaveRen.Rendering.EraConfigurationException.ErrorCodes.ValueNotMatchPattern:
					return new ReportException(e.Message, e)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
				case QuaveRen.Rendering.EraConfigurationException.ErrorCodes.InvalidStartDateFormat:
					return new ReportException(CommonResources.InvalidStartDateFormat, e)
					{
						ErrorCode = ReportProcessingError.InternalError
					};
				case QuaveRen.Rendering.EraConfigurationException.ErrorCodes.EmptyShortcutKey:
					return new ReportException(string.Format(CommonResources.EmptyShortcutKey, e.Data["Era"]), e)
					{
						ErrorCode = ReportProcessingError.InternalError
					};
				case QuaveRen.Rendering.EraConfigurationException.ErrorCodes.DuplicateStartDates:
					// Both era names are read from Data["Era1"] and Data["Era2"] to fill the
					// message's two placeholders.
					return new ReportException(string.Format(CommonResources.DuplicateStartDates, e.Data["Era1"], e.Data["Era2"]), e)
					{
						ErrorCode = ReportProcessingError.InternalError
					};
				default:
					return new ReportException(e.Message, e)
					{
						ErrorCode = ReportProcessingError.InternalError
					};
			}
		}

		/// <summary>
		/// Layout failures default to InvalidReport rather than InternalError. Two of the mapped
		/// cases also set ErrorData, so callers get the offending value as a string array.
		/// </summary>
		public static ReportException LayoutException(QuaveRen.Rendering.Layout.LayoutException e)
		{

			switch (e.ErrorCode)
			{
				case QuaveRen.Rendering.Layout.LayoutException.ErrorCodes.SubreportTooSmall:
					// ErrorData casts Data["Subreport"] directly to string, so that entry must be
					// a string or null for this mapping to succeed.
					return new ReportException(
						string.Format(CommonResources.SubreportTooSmall, e.Data["Subreport"], e.Data["Report"]), e)
					{
						ErrorCode = ReportProcessingError.InvalidReport,
						ErrorData = new[] { (string)e.Data["Subreport"] }
					};

				case QuaveRen.Rendering.Layout.LayoutException.ErrorCodes.InfinitePages:
					return new ReportException(CommonResources.InfinitePages, e)
					{
						ErrorCode = ReportProcessingError.InfinitePages
					};

				case QuaveRen.Rendering.Layout.LayoutException.ErrorCodes.InvalidColumnSpacing:
					// Convert.ToString accepts a column width of any type, unlike the direct cast
					// used for the subreport name.
					return new ReportException(CommonResources.InvalidColumnSpacingError, e)
					{
						ErrorCode = ReportProcessingError.InvalidReport,
						ErrorData = new[] { Convert.ToString(e.Data["ColumnWidth"]) }
					};

				default:
					return new ReportException(e.Message, e)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
			}
		}

		/// <summary>
		/// Parameter failures map one-to-one onto ReportProcessingError codes of the same name,
		/// each with a resource message. Any other code falls back to InvalidReport with the source
		/// message.
		/// </summary>
		public static ReportException ReportParameterException(GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ReportParameterException e)
		{
			switch (e.ErrorCode)
			{
				case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ReportParameterException.ErrorCodes.BlankValueAssignedToNonBlankParameter:
					return new ReportException(CommonResources.BlankValueAssignedToNonBlankParameter, e)
					{
						ErrorCode = ReportProcessingError.BlankValueAssignedToNonBlankParameter
					};
				case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ReportParameterException.ErrorCodes.CyclicParameter:
					return new ReportException(CommonResources.CyclicParameter, e)
					{
						ErrorCode = ReportProcessingError.CyclicParameter
					};
				case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ReportParameterException.ErrorCodes.InvalidDataTypeForParameter:
					return new ReportException(CommonResources.InvalidDataTypeForParameter, e)
					{
						ErrorCode = ReportProcessingError.InvalidDataTypeForParameter
					};
				case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ReportParameterException.ErrorCodes.NullValueAssignedToNonNullableParameter:
					return new ReportException(CommonResources.NullValueAssignedToNonNullableParameter, e)
					{
						ErrorCode = ReportProcessingError.NullValueAssignedToNonNullableParameter
					};
				case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ReportParameterException.ErrorCodes.ParameterNotValidated:
					return new ReportException(CommonResources.ParameterNotValidated, e)
					{
						ErrorCode = ReportProcessingError.ParameterNotValidated
					};
				case GrapeCity.QuaveRen.Expressions.ExpressionObjectModel.ReportParameterException.ErrorCodes.ParameterValueIsNotValid:
					return new ReportException(CommonResources.ParameterValueIsNotValid, e)
					{
						ErrorCode = ReportProcessingError.ParameterValueIsNotValid
					};
				default:
					return new ReportException(e.Message, e)
					{
						ErrorCode = ReportProcessingError.InvalidReport
					};
			}
		}
	}
}
