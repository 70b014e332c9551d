/*
 * Converts the specific exceptions raised by report data building, data processing, data
 * providers, era configuration, layout, parameters, validation and the report store into
 * ReportException objects that carry a localized message and a ReportProcessingError code. Each
 * public method switches on the incoming exception's own error code and picks a resource string
 * from ReportsCore.AssemblyResources.CommonResources. Where the text has placeholders, it fills
 * them from named entries in the exception's Data dictionary. Unrecognized codes fall back to the
 * original message wrapped with a generic code. DataProviderException is the one dispatcher: it
 * routes a DataException to the XML, JSON or Excel mapper by runtime type, or else to the generic
 * invalid-data wrapper.
 */
using System;
using System.Collections;
using System.Data;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.BI.Data.DataProviders.DataSet;
using GrapeCity.BI.Data.DataProviders.ObjectDataSource;
using GrapeCity.BI.Data.DataProviders.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.BI.Data.DataProviders.Json;

namespace GrapeCity.QuaveRen.Internal
{
    /// <summary>
    /// Stateless static mapper, so every method can be called in any order and from any thread;
    /// each call builds and returns a new exception and never throws it.
    /// </summary>
    internal static class ReportExceptionMapper
    {
        /// <summary>
        /// Wraps any exception no specific mapper handles, putting its text into the
        /// UnexpectedErrorOccuredFormat template and tagging the result as an internal error.
        /// </summary>
        public static ReportException UnexpectedError(Exception eUnexpected)
        {
            // The template's placeholder receives only eUnexpected.Message; the full exception,
            // stack trace included, stays reachable through the inner exception passed below.
            var message = string.Format(ReportsCore.AssemblyResources.CommonResources.UnexpectedErrorOccuredFormat, eUnexpected.Message);

            return new ReportException(message, eUnexpected)
            {
                ErrorCode = ReportProcessingError.InternalError
            };
        }

        /// <summary>
        /// Maps a data-building failure (missing data sets, subreports, cyclic subreport
        /// references) to a ReportException and returns it typed as Exception; codes not listed
        /// here keep the original message and become InternalError.
        /// </summary>
        public static Exception DataBuilderException(GrapeCity.QuaveRen.Rendering.DataBuilderException e)
        {
            switch (e.ErrorCode)
            {
                // Most cases pass e as the inner exception, so callers can still inspect the
                // original error code and Data entries.
                case GrapeCity.QuaveRen.Rendering.DataBuilderException.ErrorCodes.NoDataSets:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.NoDataSetsError, e) { ErrorCode = ReportProcessingError.NoDataSets };

                case GrapeCity.QuaveRen.Rendering.DataBuilderException.ErrorCodes.SubreportNotFound:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.SubreportNotFoundError) { ErrorCode = ReportProcessingError.SubreportNotFound };

                // The missing data set's name is read from e.Data["DataSetName"], so whoever
                // throws this code must store that key for the message to name the set.
                case GrapeCity.QuaveRen.Rendering.DataBuilderException.ErrorCodes.DataSetNotFound:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.DataSetNotFoundFormatError, e.Data["DataSetName"]), e) { ErrorCode = ReportProcessingError.DataSetNotFound };

                case GrapeCity.QuaveRen.Rendering.DataBuilderException.ErrorCodes.DataSetNotSpecified:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.DataSetNotSpecifiedError, e) { ErrorCode = ReportProcessingError.DataSetNotSpecified };

                // The subreport's name comes from e.Data["Subreport"] and fills the resource
                // text's placeholder.
                case GrapeCity.QuaveRen.Rendering.DataBuilderException.ErrorCodes.SubreportNotSpecified:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.SubreportNotSpecifiedError, e.Data["Subreport"]), e) { ErrorCode = ReportProcessingError.SubreportNotFound };

                case GrapeCity.QuaveRen.Rendering.DataBuilderException.ErrorCodes.CyclicSubreportReferences:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.CyclicSubreportReferences, e) { ErrorCode = ReportProcessingError.CyclicSubreportReferences };

                // Fallback: reuses the builder's own message rather than a resource string, so the
                // text is not localized by this mapper.
                default:
                    return new ReportException(e.Message, e)
                    {
                        ErrorCode = ReportProcessingError.InternalError
                    };
            }
        }

        /// <summary>
        /// Fills the single placeholder of a data-processing resource text from the exception's
        /// "Argument" entry. For example, a text "Provider '{0}' not found" with Argument "OLEDB"
        /// becomes "Provider 'OLEDB' not found".
        /// </summary>
        private static string FormatDataProcessingError(string message, IDictionary data)
        {
            // Without an "Argument" entry, the resource text is returned as is, so any placeholder
            // braces stay in the message literally instead of string.Format being given nothing to
            // fill them.
            if (!data.Contains("Argument"))
                return message;

            return string.Format(message, data["Argument"]);
        }

        /// <summary>
        /// Maps data-processing failures about providers and shared data sources; every known case
        /// goes through FormatDataProcessingError, so each one's text may take one argument from
        /// e.Data.
        /// </summary>
        public static Exception DataProcessingException(GrapeCity.QuaveRen.Rendering.DataProcessingException e)
        {
            switch (e.ErrorCode)
            {
                // A missing or unspecified data provider is treated as a fault in the report
                // definition and tagged InvalidReport.
                case GrapeCity.QuaveRen.Rendering.DataProcessingException.ErrorCodes.DataProviderNotFound:
                    return new ReportException(FormatDataProcessingError(ReportsCore.AssemblyResources.CommonResources.DataProviderNotFound, e.Data), e) { ErrorCode = ReportProcessingError.InvalidReport };

                case GrapeCity.QuaveRen.Rendering.DataProcessingException.ErrorCodes.DataProviderNotSpecified:
                    return new ReportException(FormatDataProcessingError(ReportsCore.AssemblyResources.CommonResources.DataProviderNotSpecified, e.Data), e) { ErrorCode = ReportProcessingError.InvalidReport };

                // A shared data source that failed to load gets its own InvalidSharedDataSource
                // code, separate from InvalidReport.
                case GrapeCity.QuaveRen.Rendering.DataProcessingException.ErrorCodes.SharedDataSourceNotLoaded:
                    return new ReportException(FormatDataProcessingError(ReportsCore.AssemblyResources.CommonResources.SharedDataSourceNotLoaded, e.Data), e) { ErrorCode = ReportProcessingError.InvalidSharedDataSource };

                // Unknown processing codes keep the original message and are tagged InternalError.
                default:
                    return new ReportException(e.Message, e)
                    {
                        ErrorCode = ReportProcessingError.InternalError
                    };
            }
        }

        /// <summary>
        /// Maps JSON provider errors. It is called directly or through DataProviderException, and
        /// all three known codes are tagged InvalidReport.
        /// </summary>
        public static ReportException JsonDataProviderException(GrapeCity.BI.Data.DataProviders.Json.JsonDataProviderException e)
        {
            // Every case, known or not, passes e as the inner exception.
            switch (e.ErrorCode)
            {
                case GrapeCity.BI.Data.DataProviders.Json.JsonDataProviderException.ErrorCodes.CommandTextIsEmpty:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.CommandTextIsEmpty, e) { ErrorCode = ReportProcessingError.InvalidReport };
                case GrapeCity.BI.Data.DataProviders.Json.JsonDataProviderException.ErrorCodes.NoData:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.JsonDataSourceNotFound, e) { ErrorCode = ReportProcessingError.InvalidReport };
                // The offending connection-string key is taken from e.Data["Key"] and put into the
                // InvalidKeyInConnectionString text.
                case GrapeCity.BI.Data.DataProviders.Json.JsonDataProviderException.ErrorCodes.UnsupportedKey:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidKeyInConnectionString, e.Data["Key"]), e) { ErrorCode = ReportProcessingError.InvalidReport };
                // Unknown JSON codes are treated as internal errors, not report errors.
                default:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InternalError };
            }
        }

        /// <summary>
        /// Maps Excel provider errors, which arrive as a plain DataException. The error code is
        /// read as a string from e.Data["ErrorCode"], not from a typed property.
        /// </summary>
        public static ReportException ExcelDataProviderException(DataException e)
        {
            // The "as" cast yields null when the entry is absent or not a string; null matches no
            // case label, so such exceptions take the default branch.
            switch (e.Data["ErrorCode"] as string)
            {
                // The source that could not be found is read from e.Data["Source"] and put into
                // the message.
                case "SourceNotFound":
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.ExcelDataSourceNotFound, e.Data["Source"]), e) { ErrorCode = ReportProcessingError.InvalidReport };
                case "CommandTextIsEmpty":
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.CommandTextIsEmpty, e) { ErrorCode = ReportProcessingError.InvalidReport };
                // This case and the next create the ReportException without an inner exception, so
                // the original DataException is not linked to the result.
                case "LocateDataSourceReturnsNoData":
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.NoDataNoLocateDataSource) { ErrorCode = ReportProcessingError.InvalidReport };
                case "ConnectionStringIsEmpty":
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.ConnectionStringIsEmpty) { ErrorCode = ReportProcessingError.InvalidReport };
                // Unrecognized Excel codes keep the original message and are tagged InternalError.
                default:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InternalError };
            }
        }

        /// <summary>
        /// Maps era configuration errors. Only a value that fails its pattern counts as
        /// InvalidReport; every other known or unknown code is tagged InternalError.
        /// </summary>
        public static ReportException EraConfigurationException(GrapeCity.QuaveRen.Rendering.EraConfigurationException e)
        {
            switch (e.ErrorCode)
            {
                // This case keeps e.Message rather than a resource string, so the pattern details
                // composed by the thrower reach the user unchanged.
                case GrapeCity.QuaveRen.Rendering.EraConfigurationException.ErrorCodes.ValueNotMatchPattern:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InvalidReport };
                case GrapeCity.QuaveRen.Rendering.EraConfigurationException.ErrorCodes.InvalidStartDateFormat:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.InvalidStartDateFormat, e) { ErrorCode = ReportProcessingError.InternalError };
                // The era missing its shortcut key is read from e.Data["Era"].
                case GrapeCity.QuaveRen.Rendering.EraConfigurationException.ErrorCodes.EmptyShortcutKey:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.EmptyShortcutKey, e.Data["Era"]), e) { ErrorCode = ReportProcessingError.InternalError };
                // Two eras whose start dates collide are read from "Era1" and "Era2" and fill the
                // resource's two placeholders in that order.
                case GrapeCity.QuaveRen.Rendering.EraConfigurationException.ErrorCodes.DuplicateStartDates:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.DuplicateStartDates, e.Data["Era1"], e.Data["Era2"]), e) { ErrorCode = ReportProcessingError.InternalError };
                default:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InternalError };
            }
        }

        /// <summary>
        /// Maps layout errors. Some cases also attach ErrorData, a string array of extra detail
        /// alongside the message.
        /// </summary>
        public static ReportException LayoutException(GrapeCity.QuaveRen.Rendering.Layout.LayoutException e)
        {
            // Holds the result for cases that leave the switch with break instead of returning, so
            // the shared tail below can finish building it.
            ReportException ex;
            switch (e.ErrorCode)
            {
                // The subreport's and the containing report's names fill the SubreportTooSmall
                // text. The case then breaks, so the tail below also sets ErrorData to the
                // subreport name.
                case GrapeCity.QuaveRen.Rendering.Layout.LayoutException.ErrorCodes.Subreport2Small:
                    ex = new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.SubreportTooSmall, e.Data["Subreport"], e.Data["Report"]), e);
                    ex.ErrorCode = ReportProcessingError.InvalidSubreportSize;
                    break;
                // An InfinitePages layout returns at once, with its own error code and no
                // ErrorData.
                case GrapeCity.QuaveRen.Rendering.Layout.LayoutException.ErrorCodes.InfinitePages:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.InfinitePages, e) { ErrorCode = ReportProcessingError.InfinitePages };
                // Returns directly with ErrorData holding the offending column width, so it never
                // reaches the tail that would store a subreport name instead.
                case GrapeCity.QuaveRen.Rendering.Layout.LayoutException.ErrorCodes.InvalidColumnSpacing:
                    ex = new ReportException(ReportsCore.AssemblyResources.CommonResources.InvalidColumnSpacingError, e);
                    ex.ErrorCode = ReportProcessingError.InvalidReport;
                    // Convert.ToString turns a numeric width into text and a null entry into an
                    // empty string, so ErrorData always gets one element.
                    ex.ErrorData = new string[]
                    {
                        Convert.ToString(e.Data["ColumnWidth"])
                    };
                    return ex;
                // Unknown layout codes are tagged InvalidReport, unlike most other mappers here,
                // which fall back to InternalError.
                default:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InvalidReport };
            }
            // Reached only from the Subreport2Small case; its single element is the subreport
            // name, read from Data again after the message used it.
            ex.ErrorData = new string[]
            {
                (string)e.Data["Subreport"]
            };
            return ex;
        }

        /// <summary>
        /// Maps report parameter errors. Each known code maps one-to-one onto a
        /// ReportProcessingError member of the same name and uses a fixed resource text with no
        /// placeholders.
        /// </summary>
        public static ReportException ReportParameterException(GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ReportParameterException e)
        {
            // No case reads e.Data, so parameter names or values are not placed in these messages;
            // they stay available only through the inner exception.
            switch (e.ErrorCode)
            {
                case GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ReportParameterException.ErrorCodes.BlankValueAssignedToNonBlankParameter:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.BlankValueAssignedToNonBlankParameter, e) { ErrorCode = ReportProcessingError.BlankValueAssignedToNonBlankParameter };

                case GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ReportParameterException.ErrorCodes.CyclicParameter:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.CyclicParameter, e) { ErrorCode = ReportProcessingError.CyclicParameter };

                case GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ReportParameterException.ErrorCodes.InvalidDataTypeForParameter:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.InvalidDataTypeForParameter, e) { ErrorCode = ReportProcessingError.InvalidDataTypeForParameter };

                case GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ReportParameterException.ErrorCodes.NullValueAssignedToNonNullableParameter:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.NullValueAssignedToNonNullableParameter, e) { ErrorCode = ReportProcessingError.NullValueAssignedToNonNullableParameter };

                case GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ReportParameterException.ErrorCodes.ParameterNotValidated:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.ParameterNotValidated, e) { ErrorCode = ReportProcessingError.ParameterNotValidated };

                case GrapeCity.QuaveRen.Core.Rendering.ReportParameters.ReportParameterException.ErrorCodes.ParameterValueIsNotValid:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.ParameterValueIsNotValid, e) { ErrorCode = ReportProcessingError.ParameterValueIsNotValid };

                // Unknown parameter codes are tagged InvalidReport.
                default:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InvalidReport };
            }
        }

        /// <summary>
        /// Maps report validation errors into messages that name the offending item from e.Data.
        /// Each known case sets no ErrorCode, so only the default branch assigns one explicitly.
        /// </summary>
        public static ReportException ValidationReportException(GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException e)
        {
            // Data keys differ from case to case ("Name", "DataRegionName", "groupName",
            // "componentName" and others), so the thrower must use exactly the key the matching
            // case reads.
            switch (e.ErrorCode)
            {
                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.BadReportItemNameInScope:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.BadReportItemName, e.Data["Name"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.CircularReferenceFromAnother:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.CircularReferenceFromAnother, e.Data["circularChain"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.CircularReferenceToItself:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.CircularReferenceToItself, e.Data["Name"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.DataRegionMissingDataSetName:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.DataRegionMissingDataSetName, e.Data["DataRegionName"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidActionControlInPageHeaderFooter:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidActionControlInPageHeaderFooter, e.Data["Name"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidCustomDataDataGrouping:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.InvalidCustomDataDataGrouping, e);

                // Invalid data set names get one of two texts: a FixedPage region uses a message
                // naming only the data set, and any other region uses one naming both the region
                // and the data set.
                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidDataRegionDataSetName:
                    // The region type is compared against the simple type name of FixedPage,
                    // without its namespace.
                    if (e.Data["DataRegionType"] == typeof(FixedPage).Name)
                        return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidFixedPageDataSetName, e.Data["DataSetName"]), e);

                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidDataRegionDataSetName, e.Data["DataRegionName"], e.Data["DataSetName"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidDataRegionName:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidDataRegionName, e.Data["DataRegionName"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidToggleControlInPageHeaderFooter:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidToggleControlInPageHeaderFooter, e.Data["Name"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidToggleItemReference:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidToggleItemReference, e.Data["Name"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidUserSortSortExpressionNoScope:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.InvalidUserSortSortExpressionNoScope, e);

                // Unlike the other cases, this one takes its placeholder values as a ready-made
                // array from e.Data["resourceArgs"].
                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidUsingPageNumberReference:
                    var resourceText = ReportsCore.AssemblyResources.CommonResources.InvalidUsingPageNumberReference;
                    // The cast requires the entry to be a string array; an entry of any other type
                    // throws InvalidCastException here.
                    var args = (string[])e.Data["resourceArgs"];

                    // Because of array covariance a string[] binds to string.Format's params
                    // object[] directly, so args {"TextBox1", "PageHeader"} fill {0} and {1} in
                    // order, not as one argument.
                    return new ReportException(string.Format(resourceText, args), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidUsingReportItemReference:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidUsingReportItemReference, e.Data["Name"]), e);

                // The owner element and the missing child element fill the two placeholders in
                // that order.
                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.MissingRequiredElement:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.MissingRequiredElement, e.Data["owner"], e.Data["missingElement"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.OverflowHeightTooSmall:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.OverflowHeightTooSmall, e.Data["OverflowName"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.OverflowWidthTooSmall:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.OverflowWidthTooSmall, e.Data["OverflowName"]), e);

                // This case and the next pass the component holding the expression first and the
                // report item it refers to second.
                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.ReportItemExpressionReferenceMustBeInScope:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.ReportItemExpressionReferenceMustBeInScope, e.Data["componentName"], e.Data["referencedReportItem"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.ReportItemExpressionReferenceShouldNotContainOtherReferences:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.ReportItemExpressionReferenceShouldNotContainOtherReferences, e.Data["componentName"], e.Data["referencedReportItem"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidGroupingName:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidGroupingName, e.Data["groupName"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.InvalidGroupingParent:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.InvalidGroupingParent, e.Data["groupName"]), e);

                case GrapeCity.QuaveRen.Rdl.Validation.ValidationReportException.ErrorCodes.DataRegionWithNoGrouping:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.DataRegionWithNoGrouping, e.Data["region"]), e);

                // Unknown validation codes keep the original message and are tagged InvalidReport.
                default:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InvalidReport };
            }
        }

        /// <summary>
        /// Maps DataSet provider errors. All known codes are tagged InvalidData, and unknown ones
        /// InvalidReport.
        /// </summary>
        public static ReportException DataSetProviderException(GrapeCity.BI.Data.DataProviders.DataSet.DataSetProviderException e)
        {
            switch (e.ErrorCode)
            {
                // NoData reuses the same NoDataNoLocateDataSource text as the Excel and object
                // providers, so those failures read alike to the user.
                case GrapeCity.BI.Data.DataProviders.DataSet.DataSetProviderException.ErrorCodes.NoData:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.NoDataNoLocateDataSource, e) { ErrorCode = ReportProcessingError.InvalidData };

                case GrapeCity.BI.Data.DataProviders.DataSet.DataSetProviderException.ErrorCodes.DataSetNotLoaded:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.DataSetProviderNoData, e) { ErrorCode = ReportProcessingError.InvalidData };

                case GrapeCity.BI.Data.DataProviders.DataSet.DataSetProviderException.ErrorCodes.MainTableNotSpecified:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.DataSetProviderNotSpecifiedMainTable, e) { ErrorCode = ReportProcessingError.InvalidData };

                // Unknown DataSet provider codes keep the original message.
                default:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InvalidReport };
            }
        }

        /// <summary>
        /// Maps object data source errors, following the same pattern as DataSetProviderException:
        /// known codes become InvalidData, and unknown ones InvalidReport.
        /// </summary>
        public static ReportException ObjectProviderException(GrapeCity.BI.Data.DataProviders.ObjectDataSource.ObjectProviderException e)
        {
            switch (e.ErrorCode)
            {
                // An empty object source shares the generic no-data text with the other providers.
                case GrapeCity.BI.Data.DataProviders.ObjectDataSource.ObjectProviderException.ErrorCodes.NoData:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.NoDataNoLocateDataSource, e) { ErrorCode = ReportProcessingError.InvalidData };

                case GrapeCity.BI.Data.DataProviders.ObjectDataSource.ObjectProviderException.ErrorCodes.ObjectNotLoaded:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.ObjectProviderNoData, e) { ErrorCode = ReportProcessingError.InvalidData };

                case GrapeCity.BI.Data.DataProviders.ObjectDataSource.ObjectProviderException.ErrorCodes.DoesNotSupportIEnumerable:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.ObjectProviderDoesNotSupportIEnumerable, e) { ErrorCode = ReportProcessingError.InvalidData };

                case GrapeCity.BI.Data.DataProviders.ObjectDataSource.ObjectProviderException.ErrorCodes.CommandTextInvalid:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.ObjectProviderCommandTextInvalid, e) { ErrorCode = ReportProcessingError.InvalidData };

                // Unknown object provider codes keep the original message.
                default:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InvalidReport };
            }
        }

        /// <summary>
        /// Dispatches a generic DataException to the provider-specific mapper chosen by its runtime
        /// type, falling back to InvalidDataException when no mapper claims it.
        /// </summary>
        public static Exception DataProviderException(DataException dataException)
        {
            // The local copy is what the type patterns test, while the later checks use the
            // parameter itself; both refer to the same object.
            var the_exception = dataException;
            // Type patterns are tried top to bottom; a null value matches neither of them and goes
            // to default.
            switch (the_exception)
            {
                // XML provider exceptions have a typed mapper, which supplies its own fallback for
                // unknown XML codes.
                case XmlDataProviderException xmlException:
                    return XmlDataProvider(xmlException);
                // JSON provider exceptions go to the public JSON mapper, so unknown JSON codes
                // become InternalError, not InvalidData.
                case GrapeCity.BI.Data.DataProviders.Json.JsonDataProviderException jsonException:
                    return JsonDataProviderException(jsonException);
                // Everything else is either unrecognized or the Excel provider's exception, which
                // is recognized by its name here rather than by its type.
                default:
                    // A null argument skips the name lookup below and leaves the switch straight
                    // away.
                    if (dataException is null)
                        break;
                    // Matches on the simple type name only, so any DataException subclass named
                    // ExcelDataProviderException is routed to the Excel mapper, whatever its
                    // namespace.
                    switch (dataException.GetType().Name)
                    {
                        // The Excel mapper then reads its string error code from Data, since no
                        // typed ErrorCode property is used for it.
                        case "ExcelDataProviderException":
                            return ExcelDataProviderException(dataException);
                        default:
                            break;
                    }

                    break;
            }
            // Reached for every exception no branch above claimed; it is wrapped with its own
            // message and tagged InvalidData.
            return InvalidDataException(dataException);

        }

        /// <summary>
        /// Maps report store failures about libraries and their parts. It switches on the
        /// exception's Code property and Errors enumeration, and every known case is tagged
        /// InvalidLibrary.
        /// </summary>
        public static ReportException ReportStoreException(GrapeCity.QuaveRen.Rendering.ReportStoreException e)
        {
            // Each known case names the missing library, report item or report part from e.Data.
            switch (e.Code)
            {
                case GrapeCity.QuaveRen.Rendering.ReportStoreException.Errors.LibraryNotFound:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.LibraryNotFound, e.Data["Library"]), e) { ErrorCode = ReportProcessingError.InvalidLibrary };

                case GrapeCity.QuaveRen.Rendering.ReportStoreException.Errors.LibraryReferenceNotFound:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.LibraryReferenceNotFound, e.Data["Library"]), e) { ErrorCode = ReportProcessingError.InvalidLibrary };

                // The report item comes first and the report part second, matching the resource
                // text's placeholder order.
                case GrapeCity.QuaveRen.Rendering.ReportStoreException.Errors.LibraryReportItemNotFound:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.LibraryReportItemNotFound, e.Data["ReportItem"], e.Data["ReportPart"]), e) { ErrorCode = ReportProcessingError.InvalidLibrary };

                case GrapeCity.QuaveRen.Rendering.ReportStoreException.Errors.LibraryReportPartNotFound:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.LibraryReportPartNotFound, e.Data["ReportPart"]), e) { ErrorCode = ReportProcessingError.InvalidLibrary };

                // Unknown store codes keep the original message and are tagged InternalError.
                default:
                    return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InternalError };
            }
        }

        /// <summary>
        /// Shared fallback for data problems: keeps the exception's own message, links it as the
        /// inner exception and tags it InvalidData.
        /// </summary>
        private static Exception InvalidDataException(Exception e)
        {
            // Used both by DataProviderException for unclaimed types and by XmlDataProvider for
            // unknown XML codes.
            return new ReportException(e.Message, e) { ErrorCode = ReportProcessingError.InvalidData };
        }

        /// <summary>
        /// Maps XML provider errors. Its known cases set no ErrolrCode, while its fallback tags the
        /// result InvalidData.
        /// </summary>
        private static Exception XmlDataProvider(XmlDataProviderException e)
        {
            // Each case passes e as the inner exception, whether directly or through
            // InvalidDataException.
            switch (e.ErrorCode)
            {
                // The missing resource's address is read from e.Data["Uri"] and shown in the
                // message.
                case XmlDataProviderException.ErrorCodes.ResourceNotFound:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.XmlDataProviderResourceNotFound, e.Data["Uri"]), e);

                case XmlDataProviderException.ErrorCodes.InvalidKey:
                    return new ReportException(string.Format(ReportsCore.AssemblyResources.CommonResources.XmlDataProviderInvalidKey, e.Data["Key"]), e);

                case XmlDataProviderException.ErrorCodes.InvalidCommand:
                    return new ReportException(ReportsCore.AssemblyResources.CommonResources.XmlDataProviderEmptyCommand, e);

                // Unknown XML codes keep their message and become InvalidData, unlike the JSON
                // mapper, whose fallback is InternalError.
                default:
                    return InvalidDataException(e);
            }
        }
    }
}
