using System;
using System.Globalization;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using DdrResources = GrapeCity.QuaveRen.ReportsCore.AssemblyResources.DdrResources;

namespace GrapeCity.QuaveRen
{
    /// <summary>
    /// Static-only holder of localized error text; the private constructor prevents instances.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods")]
    internal sealed class ReportErrorMessages
    {
        private ReportErrorMessages()
        {
        }

        private static string FormatString(string format, params object[] args)
        {
            // Invariant culture keeps argument formatting independent of the current thread
            // culture, while the format text itself still comes from localized resources.
            return string.Format(CultureInfo.InvariantCulture, format, args);
        } //FormatString

        //Run-time (RDL)
        public static string DataRegionsNotPermittedInHeaderFooter
        {
            //"Data regions are not supported in headers/footers in this release of report server."
            get
            {
                // Each property call reads the resource again, so the text follows the current
                // resource culture rather than being cached.
                return DdrResources.GetString(
                    DdrResources.ResourceKey.DataRegionsNotPermittedInHeaderFooter
                );
            }
        } //DataRegionsNotPermittedInHeaderFooter

        //Run-time (RDL)
        public static string ReportDataDefinitionAndDataMismatch
        {
            //"The report structure and data is out of sync.  Clear the snapshot and rerun the report before rendering the snapshot."
            get
            {
                return DdrResources.GetString(
                    DdrResources.ResourceKey.ReportDataDefinitionAndDataMismatch
                );
            }
        } //ReportDataDefinitionAndDataMismatch

        //Run-time (RDL)
        public static string ReportItemDefinitionAndDataMismatch
        {
            //"The report item structure and data is out of sync.  Clear the snapshot and rerun the report before rendering the snapshot."
            get
            {
                return DdrResources.GetString(
                    DdrResources.ResourceKey.ReportItemDefinitionAndDataMismatch
                );
            }
        } //ReportItemDefinitionAndDataMismatch

        //Should never happen
        public static string ReportItemNotInitialized
        {
            //"Report item is not initialized"
            get
            {
                return DdrResources.GetString(
                    DdrResources.ResourceKey.ReportItemNotInitialized
                );
            }
        } //ReportItemNotInitialized

        //Run-time (RDL)
        public static string DataSourceNotFound(
            string dataSourceName,
            string referencingDataSetName)
        {
            // The resource format is expected to take the data source name first and the
            // referencing data set name second.
            return
                FormatString(
                    DdrResources.GetString(
                        DdrResources.ResourceKey.DataSourceNotFoundFormat
                    ),
                    dataSourceName,
                    referencingDataSetName
                );
        } //DataSourceNotFound

        //Run-time (RDL)
        //no dataset defined
        public static string NoDataSets()
        {
            // "Need to define at least one data set."
            return FormatString(
                DdrResources.GetString(
                    DdrResources.ResourceKey.NoDataSets
                )
            );
        } //NoDataSets

        //Run-time (RDL)
        public static string DataSetNotFound(string referencedDataSetName)
        {
            // "The referenced data set '{0}' does not exist."
            return FormatString(
                DdrResources.GetString(
                    DdrResources.ResourceKey.DataSetNotFoundFormat
                ),
                referencedDataSetName
            );
        } //DataSetNotFound
        //Run-time (RDL)
        public static string SharedDataSourceCannotBeLoaded(string dataSourceReference)
        {
            // "Shared data source '{0}' could not be loaded."
            return FormatString(DdrResources.GetString
                                         (DdrResources.ResourceKey.SharedDataSourceCannotBeLoadedFormat),
                                        dataSourceReference);
        }

        //Run-time
        public static string ResourceLocatorNotInitialized
        {
            //"Resource locator is not initialized."
            get
            {
                return DdrResources.GetString(
                    DdrResources.ResourceKey.ResourceLocatorNotInitialized
                );
            }
        } //ResourceLocatorNotInitialized

        //Run-time
        public static string InvalidThemeConfiguration
        {
            //"Theme configuration is invalid."
            get
            {
                return DdrResources.GetString(
                    DdrResources.ResourceKey.InvalidThemeConfiguration
                );
            }
        } //InvalidThemeConfiguration

        //Run-time
        public static string InvalidScopeArguemntForAggregateFunction(string scope)
        {
            // "Aggregate expression has invalid scope argument '{0}'."
            return FormatString(
                DdrResources.GetString(
                    DdrResources.ResourceKey.InvalidScopeArguemntForAggregateFunctionFormat
                ),
                scope
            );
        } //InvalidScopeArguemntForAggregateFunction

        //Run-time
        public static string InvalidReportLanguage(string languageValue)
        {
            // "Reported contains invalid language '{0}'."
            return FormatString(
                DdrResources.GetString(
                    DdrResources.ResourceKey.InvalidReportLanguageFormat
                ),
                languageValue
            );
        } //InvalidReportLanguage

        //Run-time
        public static string UnexpectedErrorOccured(Exception innerException)
        {
            // Falls back to the text without a placeholder when there is no inner exception or its
            // message is empty, so no dangling separator appears.
            if (innerException != null && innerException.Message != null && innerException.Message.Length > 0)
            {
                //"Unexpected error occurred.  {0}"
                return FormatString(
                    DdrResources.GetString(
                        DdrResources.ResourceKey.UnexpectedErrorOccuredFormat
                    ),
                    innerException.Message
                );
            }

            //"Unexpected error occurred."
            return DdrResources.GetString(
                DdrResources.ResourceKey.UnexpectedErrorOccured
            );
        } //UnexpectedErrorOccured

        public static string DataEngineErrorOccured() =>
            DdrResources.GetString(DdrResources.ResourceKey.DataEngineErrorOccured);

        // In order to resolve a scope name and locate data for a containing scope (the correct row in a group), a data set must be
        //  specified for a data region.
        public static string DataRegionMustSpecifyDataSet(string dataRegionName)
        {
            // Combines the localized format with the data region name as its only argument.
            return FormatString(DdrResources.GetString(DdrResources.ResourceKey.DataRegionMustSpecifyDataSetFormat), dataRegionName);
        }

        // The command for the data region cannot be found in the specified data set.
        public static string CommandForDataRegionNotFound(string dataSetName, string dataRegionName)
        {
            // The format receives the data set name as argument 0 and the data region name as
            // argument 1.
            string unexpandedMsg = DdrResources.GetString(DdrResources.ResourceKey.CommandForDataRegionNotFoundFormat);
            return FormatString(unexpandedMsg, dataSetName, dataRegionName);
        }

        // A value is being calculated at a row or column outside the bounds of the containing object.
        public static string RowOrColumnOutOfRange()
        {
            // Takes no arguments, so the resource text is returned as stored.
            return DdrResources.GetString(DdrResources.ResourceKey.RowOrColumnOutOfRange);
        }

        /// <summary>
        /// The aggregate expression text fills the single placeholder of the format.
        /// </summary>
        public static string AggregateMustSpecifyDataSet(string aggregateExpression)
        {
            // "The '{0}' aggregate must be specified on a data region or a group in a data region."
            return FormatString(DdrResources.GetString(DdrResources.ResourceKey.AggregateMustSpecifyDataSetFormat), aggregateExpression);
        }

        /// <summary>
        /// Returned without formatting, so any braces in the resource text stay literal.
        /// </summary>
        public static string ScopeIsRequiredForRunningValueInCells()
        {
            return DdrResources.GetString(DdrResources.ResourceKey.ScopeIsRequiredForRunningValueInCells);
        }

        public static string ContentReportHasReportItemWithTheSameNameAsMaster(string reportItemName)
        {
            // Uses the current culture rather than FormatString, so argument formatting here
            // differs from the other messages.
            return string.Format(DdrResources.GetString(DdrResources.ResourceKey.ContentReportHasReportItemWithTheSameNameAsMasterFormat), reportItemName);
        }

        /// <summary>
        /// Plain resource lookup with no arguments.
        /// </summary>
        public static string DataSetNotSpecified()
        {
            return DdrResources.GetString(DdrResources.ResourceKey.DataSetNotSpecified);
        }

        /// <summary>
        /// The element name is passed to GetString, not to FormatString, which receives no
        /// arguments and only applies its own placeholder handling to the result.
        /// </summary>
        public static string SharedDataSourceXmlMissingElement(string elementName)
        {
            // This string references code in the RDL engine
            // Resources: "The shared data source does not contain a required element '{0}'. This file may not be a valid RDSD as this
            // element may be missing. It is required for all RDSD files."
            return FormatString(DdrResources.GetString(DdrResources.ResourceKey.SharedDataSourceXmlMissingElement, elementName));
        }
    } //ReportErrorMessages
}
