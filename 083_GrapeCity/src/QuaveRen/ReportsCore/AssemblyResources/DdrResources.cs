/*
 * Central lookup for the localized strings and embedded files of the report library. String keys
 * are members of ResourceKey: GetString turns a member into its name and asks a lazily created,
 * lock-guarded ResourceManager for it under the current UI culture. The params overload feeds that
 * text to string.Format. Small helpers such as TopNFilterValueMustBeInteger and
 * OnValidateCollectionError pair one key with its arguments. Separate constants name embedded
 * bitmaps and other manifest resources; bitmaps are loaded through GetImage, and GetThemeSchema
 * reads the theme schema straight from the assembly.
 */
namespace GrapeCity.QuaveRen.ReportsCore.AssemblyResources
{
    using System;
    using System.Globalization;
    using System.Drawing;
    using System.IO;
    using System.Resources;
    using System.Reflection;
    using System.Threading;
    using System.Xml.Schema;
    using System.CodeDom.Compiler;
    using GrapeCity.QuaveRen.Diagnostics;

    #region Resource Class
    /// <summary>
    /// Defines the strings used throughout the QuaveRen Report Processing Library
    /// and exposes them through strongly-typed resource keys.
    /// </summary>
    internal static class DdrResources
    {
        #region Embedded Resource Keys Common Across Several Classes
        /// <summary>
        /// Lock object that guards only the one-time creation of the strings manager; nothing else
        /// locks on it.
        /// </summary>
        private static readonly object synchRoot = new Object();
        /// <summary>
        /// GetString uses only each member's name, produced by ToString, as the resource key.
        /// Renaming or misspelling a member therefore changes which string is fetched, and the
        /// resource file must hold an entry with exactly that name.
        /// </summary>
        [global::SmartAssembly.Attributes.DoNotObfuscateTypeAttribute]
        internal enum ResourceKey
        {
            /// <summary>
            /// The trailing comments list, in order, the arguments each message expects. With
            /// GetString(key, args) these arguments fill the placeholders by position, so the order
            /// passed must match the order of the placeholders in the stored text.
            /// </summary>
            BlankValueAssignedToNonBlankParameter, // name, type
            InvalidDataTypeForParameter, // name, expected type, actual type, actual value
            NullValueAssignedToNonNullableParameter, // name, type
            ErrorWithParameter, //error, parameter name, type , actual value
            ParameterDoesntHaveValidValue, // name, type, actual value

            InvalidFieldNameSpecified,
            InvalidDataSourceSpecified,

            SubreportErrorMessage,
            ReportItemOutOfScope,
            BadReportItemName, //report item, class name
            RepeatWithInInvalidSection, //report item, section
            InvalidRepeatWithReference, 
            InvalidReportItemExpression,
            InvalidRepeatWithHostedControl,
            DataRegionMissingDataSetName,
            InvalidNumberOfTableCells, 
            InvalidTableDetailGrouping,
            InvalidDefaultValueValuesReference,
            InvalidValidValueValuesParameterReference,
            InvalidValidValueValuesReference,
            InvalidDefaultValueValuesParameterReference,
            InvalidToggleControlInPageHeaderFooter,
            MissingReportParameterName, 

            DuplicateReportParameterName,
            InvalidDataSetName,
            InvalidDataRegionDataSetName,
            InvalidDataSourceName,
            InvalidMatrixColumnGrouping,
            InvalidGroupingName,
            InvalidGroupingParent,
            DataRegionWithNoGrouping,
            MissingFieldName,
            DuplicateFieldName,
            InvalidToggleItemReference,
            InvalidUsingPageNumberReference,
            InvalidUsingReportItemReference,
            InvalidChartFewerDataPointsThanStaticCategories,
            InvalidChartChartSeriesStaticSeries,
            InvalidChartNumberOfDataPointsAndStatMembers,
            InvalidChartMustBeOnlyOneStaticSeriesGrouping,
            InvalidChartMustBeOnlyOneStaticCategoryGrouping,
            InvalidChartDataValuesCount,
            InvalidChartScalarValue,

            /// <summary>
            /// A key with no trailing comment may still have placeholders; only the stored text
            /// shows how many arguments it needs.
            /// </summary>
            InvalidReportExpression, //expression  details
            InvalidValueExpression,
            InvalidFieldValueExpression,
            InvalidFieldValueReference, //field name
            InvalidQueryCommandTextExpression, //query name
            InvalidQueryParameterValueExpression, //query name, parameter name
            InvalidQueryParameterValueReference, //query name, parameter name /reference
            InvalidFilterExpression,
            InvalidHiddenExpression,
            InvalidUnnamedElementExpression, //error message, report element type, name of element or "unnamed", className
            InvalidDataSetDataRegionFilterExpression,
            InvalidGroupingFilterExpression,
            InvalidTopNBottomNExpression,
            InvalidTopPercentBottomPercentExpression,
                            
            InvalidTextboxValueExpression,
            InvalidCheckBoxExpression,
            InvalidImageMIMEExpression,
            InvalidSubreportNoRowsExpression,
            InvalidParameterExpression,
            InvalidDataRegionNoRowsExpression,
            InvalidGroupingExpression,
            InvalidGroupExpressionReference,
            InvalidSortExpressionReference,

            MissingRequiredElement, //xml exception
            
            ReportParameterMissingDefaultValue,
            InvalidValidValuesElement,
            InvalidDefaultValuesElement,
            InvalidBooleanReportParameter,
            InvalidFieldElement,
            InvalidDataSourceElement,

            InvalidReportItemInPageHeaderFooter, //report element type name
            
            InvalidFilterValuesExpectedOne, //name
            InvalidFilterValuesExpectedTwo, //name
            InvalidFilterValuesExpectedOneOrMore, //name
            InvalidActionElement, //type, value

            InvalidMatrixCornerReportItems,
            InvalidMatrixDynamicRowsColumnsReportItems,
            InvalidMatrixStaticRowColumnReportItems,
            InvalidMatrixRowGrouping,
            InvalidMatrixSubtotalReportItems,
            InvalidMatrixRowNoCells,
            InvalidMatrixCellReportItems,
            InvalidTableControlNoSections,
            InvalidTableCellReportItems,
            InvalidChartMissingGroupings,
            InvalidSeriesGroupingBothSeries,
            InvalidCategoryGroupingBothCategories,
            
            PageBreaksIgnored,
            MatrixPageBreaksIgnored,
            TableGroupingPageBreaksIgnored,
            MatrixCellPageBreaksIgnored,
            DynamicCategorySeriesPageBreaksIgnored,
            InvalidDataRegionName, 
            
            /// <summary>
            /// Several keys share one line here; each one still maps to its resource entry only by
            /// its own name.
            /// </summary>
            InvalidMatrixMultipleStaticColumnGroupings, InvalidMatrixMatrixColumnStaticColumn, InvalidMatrixMustBeOneMatrixColumn, 
            InvalidMatrixMultipleStaticRowGroupings, InvalidMatrixMustBeOneMatrixRow, InvalidMatrixMatrixRowStaticRow,
            InvalidMatrixMustBeOneMatrixCell, 
            
            InvalidMIMEType, 
            
            InvalidFilterExpressionValueExpression,
            InvalidCollectionType,
            
            InvalidLengthUnit, //propName, value
            InvalidLengthUnitRange, //propName, value, min, max
            InvalidIntegerRange, //propName, value, min, max
            InvalidEnumValue, //value, enuum
            InvalidBooleanExpression,

            TopNFilterValueMustBeInteger, //actual value
            PercentageFilterValueMustBeFloat, //actual value            
            BaseUriIsNull,
            ResourceNameIsNull,
            UriSchemeIsNotSupported, //uri
            ResourceNotFound, //uri,
            ResourceUriIncorrect, //uri
            UnableToLoadMasterReportException, //master name
            UnableToDecodeSpatialData, //details
            UnableToReadGeoDatasetData, //detail
            InvalidUserSortSortExpressionNoScope, //uri
    
            InvalidExpressionReportItemReference, //item name
            InvalidActionControlInPageHeaderFooter,
            
            InvalidCustomDataDataGrouping,

            ChildDataRegionHasNewSectionSet,
            ChildGroupHasNewSectionSet,
            SeveralGroupsHasNewSectionSet,
            
            InvalidBarcodeTextDefault,

            // PreviewListBox
            SqlDataProviderCaption,
            /// <summary>
            /// Captions for data provider choices are fetched through the same GetString path as
            /// the error messages, so they follow the current UI culture as well.
            /// </summary>
            OleDbDataProviderCaption,
            OracleDataProviderCaption,
            OdbcDataProviderCaption,
            DatasetDataProviderCaption,
            ObjectDataProviderCaption,
            XmlDataProviderCaption,

            ReportItemExpressionReferenceMustBeInScope,
            ReportItemExpressionReferenceShouldNotContainOtherReferences,

            InvalidConnectStringExpression, 

            ReportItemsOverlapped, //report item a, report item b
            RoundingRadiusLarge, //report item, report item class name

            EmptyParamValueIsNotValid, //name
            ParamValueIsNotConvertible, // parameter, value, type 
            DefaultParamValueIsNotConvertible, //parameter, value, type

            TextboxCircularReferenceToItself, //textbox name
            TextboxCircularReferenceFromAnother, //textbox name

            OverflowWidthTooSmall, //textbox name
            OverflowHeightTooSmall, //textbox name

            FplTextBoxHasCanGrowSet, //textbox name 
            FplTextBoxHasCanShrinkSet, //textbox name
            FplImageHasAutoSizeSizing, //image name
            FplNestedDataRegions, 
                    
            IncorrectDataManagerDefinitionMessage, 
            TupleDefinitionMustContainAnAttributeMessage,
            LevelCountMustBeGreaterThanOneMessage,
            PercentageFilterValueMustBeFloatMessage, //actual value
            InvalidFilterValuesExpectedOneMessage, //name
            InvalidFilterValuesExpectedTwoMessage, //name
            InvalidFilterValuesExpectedAtLeastOneMessage, //name
            InvalidFilterExpressionMessage,
            InvalidPredefinedMemberConditionalsFormat,
            ThrowIfInvalidCollectionElementTypeFormat, //expected type, actual type
            ThrowExceededMaximumConnectionThreadWaitTimeFormat, //time
            ThrowArgumentUsedTooManyTimesException,
            
            InvalidParameterIndexExceptionMessage,
            ParameterNotValidated,
            ParameterValueIsNotValid,
            
            /// <summary>
            /// "DataRegions are not permitted within Page headers and footers."
            /// </summary>
            DataRegionsNotPermittedInHeaderFooter,

            ReportDataDefinitionAndDataMismatch,
            ReportItemDefinitionAndDataMismatch,

            /// <summary>
            /// "The report item '{0}' is not yet initialized."
            /// </summary>
            ReportItemNotInitialized,
            DataSourceNotFoundFormat, 
            NoDataSets, 
            DataSetNotFoundFormat, 
            DataSetNotSpecified,
            SharedDataSourceCannotBeLoadedFormat, 
                        
            ResourceLocatorNotInitialized,
            InvalidThemeConfiguration, //uri
            InvalidScopeArguemntForAggregateFunctionFormat, 
            InvalidReportLanguageFormat,

            UnexpectedErrorOccuredFormat,

            UnexpectedErrorOccured,
            DataEngineErrorOccured,

            /// <summary>
            /// "DataRegion '{0}' must specify a DataSet to execute against
            /// and generate data."
            /// </summary>
            DataRegionMustSpecifyDataSetFormat,

            /// <summary>
            /// "The Command '{0}', for DataRegion '{1}',
            /// was not found in the report definition."
            /// </summary>
            CommandForDataRegionNotFoundFormat,
            RowOrColumnOutOfRange,
            AggregateMustSpecifyDataSetFormat,
            ScopeIsRequiredForRunningValueInCells,

            ContentReportHasReportItemWithTheSameNameAsMasterFormat,

            /// <summary>
            /// Display names for report item kinds. ResourceDisplayNameAttribute can take one of
            /// these keys and reads it through GetString(ResourceKey) each time DisplayName is
            /// read, so the name shown follows the UI culture at that moment, not at attribute
            /// creation.
            /// </summary>
            ChartDisplayName,
            CheckBoxDisplayName,
            ContainerDisplayName,
            ImageDisplayName,
            LineDisplayName,
            ListDisplayName,
            MatrixDisplayName,
            ShapeDisplayName,
            SubreportDisplayName,
            TableDisplayName,
            TablixDisplayName,
            TextboxDisplayName,
            OverflowPlaceHolderDisplayName,
                        
            EvalBannerPosition,
            EvaluationNotice,
            EvaluationNoticePro,
            FormattedTextDefaultFontFamily,
            InfinitePagesMessage,
            /// <summary>
            /// Entries marked //index take one argument, the member index, when formatted through
            /// the params overload.
            /// </summary>
            InvalidTablixMemberColumnRepeatOnNewPage, //index
            InvalidTablixMemberColumnKeepWithGroup, //index
            InvalidTablixMemberGroupDetailAncestor,
            InvalidTablixMemberSortingWithoutGroup,
            InvalidTablixMemberDynamicKeepWithGroup, //index
            InvalidTablixMemberDynamicDescendantKeepWithGroup, //index
            InvalidTablixPageBreaksIgnored,
            InvalidTablixCornerCellCoveredBySpan,
            InvalidTablixCornerRowsCount,
            InvalidTablixCornerCellCount,
            InvalidDataElementName,
            InvalidTablixCellCoveredBySpan, //row, column
            InvalidTablixBodyColumnCount, //column count
            InvalidTablixRowCellCount, //row index, cell count
            InvalidTablixBodyRowCount, //row count
            InvalidTablixHierarchySize, //size

            MapDisplayName,
            MapLicenseBanner,
            MapMaxElementsLimitReached,
            MapMaxPointsLimitReached,

            TocDisplayName,
            DuplicateLayerName,
            TocLicenseBanner,
            DefaultLayerRequired,
            InvalidLayerName,
            InvalidLayerDesignerTransparency, //transparency
            ReferencedLayerDoesNotExist, //layer name

            //Bing
            BingMapsKeyIsInvalid, //description
            CloudMadeMapsKeyIsInvalid, //description
            MapQuestMapsKeyIsInvalid, //description

            MapTileProviderProxyRequiresAuthenticationError,
            InvalidNumberOfFields,
            ShapeFileHasInvalidContent, //details
            DuplicateEmbeddedStyleSheetNames, //stylesheet resource name
            ReportStyleSheetDoesNotExist, //report name

            SharedDataSourceXmlMissingElement, //element name
            
            CsvDataProviderCaption,
            JsonDataProviderCaption,
            SubreportNotFound,
            UnableToResolveResource, //resource name
            NoDataAndIDataSourceLocatorNotSpecified, 
            UnexpectedCharacterWhileParsingPath, //char
            InvalidKeyInConnectionString, //key
            UnableToCreateConnection, //connection string
            FplSubreportInvalidSize, //subreport name

            CommandTextNotBeenSet,
            RunMustBeCalledBefore,

            HtmlBodyNodeNotFound,

            InvalidXHTML,

            /// <summary>
            /// This is the last member and has no trailing comma, so one must be added here before
            /// appending another key.
            /// </summary>
            UnableToReadTheme // resource path
        }
        #endregion

        #region Image Resources

        /// <summary>
        /// Short bitmap names for GetImage. The Bitmap(Type, string) constructor resolves them
        /// relative to the namespace of DdrResources, so they carry no namespace prefix.
        /// </summary>
        public const string ImageCollapsed = "collapsed.bmp";
        public const string ImageExpanded = "expanded.bmp";
        public const string ImageSortingStateNone = "SortingStateNone.png";
        public const string ImageSortingStateAscending = "SortingStateAscending.png";
        public const string ImageSortingStateDescending = "SortingStateDescending.png";
        public const string TextBoxBitmap = "textbox.bmp";
        public const string CheckBoxBitmap = "checkbox.bmp";
        public const string TablixBitmap = "tablix.bmp";
        public const string TableBitmap = "table.bmp";
        public const string MatrixBitmap = "matrix.bmp";
        public const string ListBitmap = "list.bmp";
        public const string LineBitmap = "line.bmp";
        public const string RectangleBitmap = "rectangle.bmp";
        public const string SubreportBitmap = "subreport.bmp";
        public const string ChartBitmap = "chart.bmp";
        public const string ImageBitmap = "image.bmp";
        public const string OverflowPlaceHolder = "oph.bmp";
        public const string MapBitmap = "map.bmp";
        public const string TocBitmap = "toc.bmp";

        /// <summary>
        /// These constants hold full manifest names, unlike the short bitmap names above. They suit
        /// Assembly.GetManifestResourceStream(string); passing one to GetImage would prepend the
        /// namespace a second time and find nothing.
        /// </summary>
        public const string NoImageBitmap = "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.NoImage.bmp";

        public const string StrictDtd = "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.xhtml1-strict.dtd";
        public const string LatEnt = "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.xhtml-lat1.ent";
        public const string SpecialEnt =  "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.xhtml-special.ent";
        public const string SymbolEnt = "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.xhtml-symbol.ent";

        public const string LicensingPublicKeyXml = "GrapeCity.QuaveRen.ReportsCore.AssemblyResources.publickey.xml";

        #endregion

        /// <summary>
        /// Created once and then shared by all lookups; read it only through StringsManager so that
        /// creation goes through the lock.
        /// </summary>
        private static ResourceManager _stringsManager;
        private static ResourceManager StringsManager
        {
            get
            {
                // This is double-checked locking. The unlocked test skips the lock once the
                // manager exists. The second test inside the lock stops two threads that both saw
                // null from each building a manager.
                if (_stringsManager == null)
                {
                    lock(synchRoot) 
                    {
                        if (_stringsManager == null)
                        {
                            // ResourceManager(Type) takes its base name from the type's full name
                            // and searches the type's assembly. The strings must therefore be
                            // embedded under the DdrResources full name.
                            ResourceManager tmp = new ResourceManager(typeof(DdrResources));
                            // The barrier keeps the construction of the manager from being
                            // reordered after the field write. Without it, a thread passing the
                            // unlocked null test could see a reference to an object that is not
                            // fully built.
                            Thread.MemoryBarrier();
                            _stringsManager = tmp;
                        }
                    }
                }
                return _stringsManager;
            }
        }

        public static string GetString(DdrResources.ResourceKey key)
        {
            // For a defined member, ToString gives its name, e.g. ResourceKey.NoDataSets becomes
            // "NoDataSets". A numeric value cast to the enum that matches no member gives its
            // digits instead.
            string resKey = key.ToString();
            // Unlike GetString(string), this overload returns null for a missing key instead of
            // the key text, and it traces nothing.
            return StringsManager.GetString(resKey, CultureInfo.CurrentUICulture);
        }

        public static string GetString(string key)
        {
            // The lookup falls back through parent cultures to the neutral resources before it
            // gives up and returns null.
            string result = StringsManager.GetString(key, CultureInfo.CurrentUICulture);
            // A missing string is traced with its key and locale. The key itself is then returned,
            // so callers get readable text instead of null.
            if (result == null)
            {
                DiagContext.Designer.TraceError("String Resource '{0}' not found for locale '{1}'.", key, CultureInfo.CurrentUICulture);
                return key;
            }
            else
            {
                return result;
            }
        }
        
        public static string GetString(DdrResources.ResourceKey key, params object[] args)
        {
            // Formatting uses the UI culture, so numbers and dates in args follow it too. If the
            // key is missing, the format string is null and string.Format throws
            // ArgumentNullException. Fewer args than placeholders causes a FormatException.
            return string.Format(CultureInfo.CurrentUICulture, GetString(key), args);
        }

        public static Bitmap GetImage(string imageResourceName)
        {
            // Reads the manifest resource named by the namespace of DdrResources plus
            // imageResourceName, e.g. "chart.bmp" resolves inside that namespace. An unknown name
            // makes the constructor throw ArgumentException. The caller owns the new Bitmap.
            return new Bitmap(typeof(DdrResources), imageResourceName);
        }

        public static string OnValidateCollectionError(Type expectedType)
        {
            // A null expectedType formats as an empty type name instead of throwing.
            return GetString(
                ResourceKey.InvalidCollectionType,
                expectedType == null ? String.Empty : expectedType.FullName
                );
        }

        #region Resource Localized Error Messages

        //filters

        public static string TopNFilterValueMustBeInteger(object actualFilterValue)
        {
            // The value is formatted under the current UI culture, e.g. 2.5 under a culture that
            // uses a decimal comma appears as 2,5.
            return GetString(ResourceKey.TopNFilterValueMustBeInteger, actualFilterValue);
        }

        public static string PercentageFilterValueMustBeFloat(object actualFilterValue)
        {
            return GetString(ResourceKey.PercentageFilterValueMustBeFloat, actualFilterValue);
        }

        //BarcodeControl properties
        public static string BarcodeDefaultInvalidText()
        {
            // This uses the plain lookup without arguments. The text is returned as stored, any
            // placeholders included, or null if the key is missing.
            return GetString(DdrResources.ResourceKey.InvalidBarcodeTextDefault);
        }

        #endregion

        #region read theme resource
		public static Stream GetThemeSchema()
		{
			Stream result = null;
			try
			{
                // GetManifestResourceStream returns null without throwing when no resource has
                // that name, so callers must check the result for null. The stream returned is the
                // caller's to dispose.
                result = typeof(DdrResources).Assembly.GetManifestResourceStream("GrapeCity.QuaveRen.ReportsCore.AssemblyResources.Themes.xsd");
			}
			catch (ArgumentException ex)
			{
				// Both catches report to the render diagnostics; if Fail returns, the method goes
				// on to return null, the same result as a missing resource.
				DiagContext.Render.Fail("Error loading theme resource: " + ex);
			}
			catch (System.Security.SecurityException ex)
			{
				// This branch logs only the exception message, while the ArgumentException branch
				// logs the full exception text.
				DiagContext.Render.Fail("Error loading theme resource: " + ex.Message);
			}

			return result;
		}
        #endregion
    }
    #endregion
}
