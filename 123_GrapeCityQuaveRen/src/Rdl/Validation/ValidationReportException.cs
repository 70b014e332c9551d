/*
 * Defines the exception raised when a report fails validation. Each static factory builds its
 * message from a resource format string, or from a literal for SubreportNotFound. It stores the
 * error code's name in Data under "ErrorCode" and adds its arguments under their own keys. The
 * ErrorCode property parses that stored name back into the nested enum, so it expects the
 * code-taking constructor to have run.
 */
namespace GrapeCity.QuaveRen.Rdl.Validation
{
	using System;
	using System.ComponentModel;
	using System.Resources;
	using System.Runtime.Serialization;
	using GrapeCity.QuaveRen.Rdl;

#pragma warning disable 1591
    /// <summary>
    /// Exception class
    /// </summary>
    [Serializable]
    public sealed class ValidationReportException : Exception
    {
        /// <summary>
        /// Looks up the name stored under "ErrorCode" and parses it back into the enum. For
        /// example, a stored "SubreportNotFound" yields ErrorCodes.SubreportNotFound (18). The
        /// parameterless and message-only constructors store no such entry, so this property
        /// depends on the code-taking constructor.
        /// </summary>
        public ErrorCodes ErrorCode => (ErrorCodes)Enum.Parse(typeof(ErrorCodes), Data[nameof(ErrorCode)].ToString());

        [EditorBrowsable(EditorBrowsableState.Never)]
        public ValidationReportException()
        { }

        internal ValidationReportException(ErrorCodes errorCode, string message) : base(message)
        {
            // The enum name string is stored rather than the enum value itself, and the ErrorCode
            // property parses that name back.
            Data[nameof(ErrorCode)] = errorCode.ToString();
        }

        internal ValidationReportException(string message) : base(message) { }


        /// <summary>
        /// The collection initializer runs after the constructor, so Data ends up holding both the
        /// "ErrorCode" entry and the "Name" entry.
        /// </summary>
        internal static ValidationReportException TextboxCircularReferenceToItself(string textboxName) =>
            new ValidationReportException(ErrorCodes.CircularReferenceToItself, 
                    string.Format(AssemblyResources.Resources.erp,textboxName)) { Data = { ["Name"] = textboxName } };


        internal static ValidationReportException TextboxCircularReferenceFromAnother(string circularChain) =>
            new ValidationReportException(ErrorCodes.CircularReferenceFromAnother,
                    String.Format(AssemblyResources.Resources.ero, circularChain)) { Data = { ["circularChain"] = circularChain } };


        internal static ValidationReportException MissingRequiredElement(string owner, string missingElement) =>
            new ValidationReportException(ErrorCodes.MissingRequiredElement, 
                    string.Format(AssemblyResources.Resources.eqc, owner, missingElement)) { Data = { ["owner"] = owner, ["missingElement"] = missingElement } };

        /// <summary>
        /// The array is passed as string.Format's params argument, so element 0 fills {0}, element
        /// 1 fills {1}, and so on. The array itself is also kept in Data.
        /// </summary>
        internal static ValidationReportException InvalidUsingPageNumberReference(object[] resourceArgs) =>
            new ValidationReportException(ErrorCodes.InvalidUsingPageNumberReference, 
                    string.Format(AssemblyResources.Resources.epi, resourceArgs)) { Data = { ["resourceArgs"] = resourceArgs } };

        /// <summary>
        /// Unlike the other factories, this one builds its message from a literal. A null name
        /// shows as "&lt;null&gt;" in the text, while Data still records the original null.
        /// </summary>
        public static ValidationReportException SubreportNotFound(string reportName) => 
            new ValidationReportException(ErrorCodes.SubreportNotFound, "Subreport not found: " + (reportName ?? "<null>")) { Data = { ["ReportName"] = reportName } };

        public static ValidationReportException InvalidGroupingName(string groupName) =>
            new ValidationReportException(ErrorCodes.InvalidGroupingName, 
            string.Format(AssemblyResources.Resources.emw, groupName)) { Data = { ["groupName"] = groupName } };

        public static ValidationReportException InvalidGroupingParent(string groupName) =>
            new ValidationReportException(ErrorCodes.InvalidGroupingParent, 
                string.Format(AssemblyResources.Resources.emx, groupName)) { Data = { ["groupName"] = groupName } };

        /// <summary>
        /// Follows the same pattern as the other factories: the resource format string receives the
        /// region, and the region is also kept under its own Data key.
        /// </summary>
        internal static ValidationReportException DataRegionWithNoGrouping(string region) =>
            new ValidationReportException(ErrorCodes.DataRegionWithNoGrouping, string.Format(AssemblyResources.Resources.ekk, region)) { Data = { ["region"] = region } };

        /// <summary>
        /// Constructor required for deserialization support
        /// </summary>
        /// <param name="info">Serialization information</param>
        /// <param name="context">Streaming context</param>
        private ValidationReportException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The values are numbered explicitly. Because codes are stored and read back by name,
        /// renaming a member would stop an existing stored name from parsing.
        /// </summary>
        public enum ErrorCodes
        {
            CircularReferenceFromAnother = 0,
            CircularReferenceToItself = 1,
            MissingRequiredElement = 2,
            InvalidUsingPageNumberReference = 3,
            InvalidUserSortSortExpressionNoScope = 4,
            ReportItemExpressionReferenceMustBeInScope = 5,
            ReportItemExpressionReferenceShouldNotContainOtherReferences = 6,
            BadReportItemName = 7,
            InvalidActionControlInPageHeaderFooter = 8,
            InvalidToggleControlInPageHeaderFooter = 9,
            InvalidToggleItemReference = 10,
            InvalidUsingReportItemReference = 11,
            InvalidCustomDataDataGrouping = 12,
            InvalidDataRegionDataSetName = 13,
            InvalidDataRegionName = 14,
            DataRegionMissingDataSetName = 15,
            OverflowWidthTooSmall = 16,
            OverflowHeightTooSmall = 17,
            SubreportNotFound = 18,
            InvalidGroupingName = 19,
            InvalidGroupingParent = 20,
            DataRegionWithNoGrouping = 21,
        }
    }
}
