/*
 * Serves localized text from one embedded resource table through static read-only string
 * properties. Each property passes its own fixed key and the shared resourceCulture to
 * ResourceManager.GetString. The ResourceManager property builds the manager on first read and
 * caches it in resourceMan, so every later property read reuses that one instance. Culture only
 * stores a CultureInfo in resourceCulture, and it takes effect on the next property read. While it
 * is null, each lookup uses the calling thread's current UI culture. Keys are grouped by name
 * prefix: exception messages, display names, defaults stored as text, and Desc_ entries per
 * control, section or collection.
 */
namespace GrapeCity.QuaveRen {


    /// <summary>
    /// Strongly typed wrapper over the embedded resource table "GrapeCity.QuaveRen.Resources":
    /// every static property below returns the string stored under a key equal to its own name, so
    /// renaming a property without renaming the key still compiles but changes nothing at runtime.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    internal class Resources {
        /// <summary>
        /// Null until the ResourceManager getter first runs, then holds the cached manager. Nothing
        /// in this class resets it, so the same instance serves every later lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        /// <summary>
        /// Null unless the Culture setter has stored a value. It is passed unchanged to every
        /// GetString call. Because the field is static, one assignment changes the language for all
        /// properties and all callers from then on.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor is empty, and no code in this class calls it. All members are static, so
        /// an instance gives access to nothing extra. The attribute keeps the uncalled-code
        /// analysis rule from flagging it.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        /// Hides the member from the default completion lists of editors that honour this
        /// attribute. It does not change accessibility: internal callers can still use it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            // Creates the manager lazily on the first read and returns the cached one on every
            // read after that.
            get {
                // ReferenceEquals compares the raw reference, so no overloaded equality operator
                // can affect the null test.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The manager pairs the base name with the assembly that defines this class.
                    // It searches that assembly's manifest for the neutral table and its satellite
                    // assemblies for culture-specific ones. A missing table does not fail here:
                    // the later GetString calls throw MissingManifestResourceException instead.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Resources", typeof(Resources).Assembly);
                    // The field is assigned only after the constructor has returned, so it never
                    // holds a partly built manager.
                    resourceMan = temp;
                }
                // On every read after the first, this returns the instance stored above without
                // building a new one.
                return resourceMan;
            }
        }
        
        /// <summary>
        /// Hidden from default completion lists like ResourceManager. The value it exposes is the
        /// one argument every string property below forwards to GetString.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns whatever was last assigned. Before any assignment this is null, which
                // means lookups use each calling thread's current UI culture.
                return resourceCulture;
            }
            // Stores the value with no validation and no copy, and null is accepted. For example,
            // after setting de-DE, each lookup tries the de-DE table, then de, then the neutral
            // table. It returns the first table's entry that has the key.
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// The first of the plain lookups: it reads the key spelled exactly as the property name.
        /// GetString returns null when no table in the culture fallback chain has that key.
        /// Matching is case-sensitive, because the manager's IgnoreCase is left at its default of
        /// false.
        /// </summary>
        internal static string AggergatorException1 {
            get {
                return ResourceManager.GetString("AggergatorException1", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads its own key. The text is returned as stored, and nothing here inserts values into
        /// it.
        /// </summary>
        internal static string DocumentToAddAfterReportException {
            get {
                return ResourceManager.GetString("DocumentToAddAfterReportException", resourceCulture);
            }
        }

        /// <summary>
        /// Separate key from the After variant above, so the two texts can be translated
        /// independently.
        /// </summary>
        internal static string DocumentToAddBeforeReportException {
            get {
                return ResourceManager.GetString("DocumentToAddBeforeReportException", resourceCulture);
            }
        }

        /// <summary>
        /// ARException1 through ARException9 are nine independent keys. The number only tells them
        /// apart: this code gives no ordering or meaning to it.
        /// </summary>
        internal static string ARException1 {
            get {
                return ResourceManager.GetString("ARException1", resourceCulture);
            }
        }
        
        internal static string ARException2 {
            get {
                return ResourceManager.GetString("ARException2", resourceCulture);
            }
        }
        
        internal static string ARException3 {
            get {
                return ResourceManager.GetString("ARException3", resourceCulture);
            }
        }
        
        internal static string ARException4 {
            get {
                return ResourceManager.GetString("ARException4", resourceCulture);
            }
        }
        
        internal static string ARException5 {
            get {
                return ResourceManager.GetString("ARException5", resourceCulture);
            }
        }
        
        internal static string ARException6 {
            get {
                return ResourceManager.GetString("ARException6", resourceCulture);
            }
        }
        
        internal static string ARException7 {
            get {
                return ResourceManager.GetString("ARException7", resourceCulture);
            }
        }
        
        internal static string ARException8 {
            get {
                return ResourceManager.GetString("ARException8", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last of the ARException family. There is no ARException10, so the numbered series here
        /// ends at 9.
        /// </summary>
        internal static string ARException9 {
            get {
                return ResourceManager.GetString("ARException9", resourceCulture);
            }
        }
        
        /// <summary>
        /// The keys in this stretch mix BarCode and Barcode. Since lookups are case-sensitive, each
        /// property must keep the exact casing of its key.
        /// </summary>
        internal static string BarCode_RowCountValueException {
            get {
                return ResourceManager.GetString("BarCode_RowCountValueException", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads the key with lower-case c, unlike the neighbours on either side.
        /// </summary>
        internal static string BarcodeDisplayName {
            get {
                return ResourceManager.GetString("BarcodeDisplayName", resourceCulture);
            }
        }
        
        internal static string BarCodeErrorInvalidData {
            get {
                return ResourceManager.GetString("BarCodeErrorInvalidData", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads its key each time it is accessed. If Culture changes between two reads, the two
        /// reads can return different texts.
        /// </summary>
        internal static string BarHeightOutOfRange {
            get {
                return ResourceManager.GetString("BarHeightOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns text, not a number. Any numeric meaning has to be parsed by the caller.
        /// </summary>
        internal static string BarWidth {
            get {
                return ResourceManager.GetString("BarWidth", resourceCulture);
            }
        }
        
        internal static string BarWidthOutOfRange {
            get {
                return ResourceManager.GetString("BarWidthOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every property here, a read before the resource table is present in the assembly
        /// throws MissingManifestResourceException rather than returning null.
        /// </summary>
        internal static string CalendarPropertyDescription {
            get {
                return ResourceManager.GetString("CalendarPropertyDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Category_ keys in this class are Category_Chart and Category_Summary, and each is
        /// read independently.
        /// </summary>
        internal static string Category_Chart {
            get {
                return ResourceManager.GetString("Category_Chart", resourceCulture);
            }
        }
        
        internal static string Category_Summary {
            get {
                return ResourceManager.GetString("Category_Summary", resourceCulture);
            }
        }
        
        internal static string ChartDisplayName {
            get {
                return ResourceManager.GetString("ChartDisplayName", resourceCulture);
            }
        }
        
        internal static string CheckBoxDisplayName {
            get {
                return ResourceManager.GetString("CheckBoxDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// ControlBoundsException sorts ahead of ControlException1, so the families here are
        /// ordered by full name rather than by numeric suffix.
        /// </summary>
        internal static string ControlBoundsException {
            get {
                return ResourceManager.GetString("ControlBoundsException", resourceCulture);
            }
        }
        
        /// <summary>
        /// ControlException1 and 2 belong to a separate family from the ControlsException1–6 keys
        /// below. The added s makes them different keys.
        /// </summary>
        internal static string ControlException1 {
            get {
                return ResourceManager.GetString("ControlException1", resourceCulture);
            }
        }
        
        internal static string ControlException2 {
            get {
                return ResourceManager.GetString("ControlException2", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads its own key. A missing entry in every table yields null.
        /// </summary>
        internal static string ControlMustHaveAName {
            get {
                return ResourceManager.GetString("ControlMustHaveAName", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of six ControlsException keys, numbered 1 to 6.
        /// </summary>
        internal static string ControlsException1 {
            get {
                return ResourceManager.GetString("ControlsException1", resourceCulture);
            }
        }
        
        internal static string ControlsException2 {
            get {
                return ResourceManager.GetString("ControlsException2", resourceCulture);
            }
        }
        
        internal static string ControlsException3 {
            get {
                return ResourceManager.GetString("ControlsException3", resourceCulture);
            }
        }
        
        internal static string ControlsException4 {
            get {
                return ResourceManager.GetString("ControlsException4", resourceCulture);
            }
        }
        
        internal static string ControlsException5 {
            get {
                return ResourceManager.GetString("ControlsException5", resourceCulture);
            }
        }
        
        internal static string ControlsException6 {
            get {
                return ResourceManager.GetString("ControlsException6", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CrossSection keys are spread out here and again in the Desc_CrossSection entries
        /// further down. Search by full name to find them.
        /// </summary>
        internal static string CrossSectionBoxDisplayName {
            get {
                return ResourceManager.GetString("CrossSectionBoxDisplayName", resourceCulture);
            }
        }
        
        internal static string CrossSectionControlRadiusException {
            get {
                return ResourceManager.GetString("CrossSectionControlRadiusException", resourceCulture);
            }
        }
        
        internal static string CrossSectionControlsInsertException {
            get {
                return ResourceManager.GetString("CrossSectionControlsInsertException", resourceCulture);
            }
        }
        
        internal static string CrossSectionLineDisplayName {
            get {
                return ResourceManager.GetString("CrossSectionLineDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Sorts ahead of CSSException1. The CSSException series then runs 1, 10–16, 2–9, so search
        /// for a member by its full name rather than by number.
        /// </summary>
        internal static string CSSException_InvalidFontUnits {
            get {
                return ResourceManager.GetString("CSSException_InvalidFontUnits", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of the numbered CSSException keys. Each number is an independent entry.
        /// </summary>
        internal static string CSSException1 {
            get {
                return ResourceManager.GetString("CSSException1", resourceCulture);
            }
        }
        
        /// <summary>
        /// CSSException10 is placed right after CSSException1 because of the text ordering, not the
        /// numeric one.
        /// </summary>
        internal static string CSSException10 {
            get {
                return ResourceManager.GetString("CSSException10", resourceCulture);
            }
        }
        
        internal static string CSSException11 {
            get {
                return ResourceManager.GetString("CSSException11", resourceCulture);
            }
        }
        
        internal static string CSSException12 {
            get {
                return ResourceManager.GetString("CSSException12", resourceCulture);
            }
        }
        
        internal static string CSSException13 {
            get {
                return ResourceManager.GetString("CSSException13", resourceCulture);
            }
        }
        
        internal static string CSSException14 {
            get {
                return ResourceManager.GetString("CSSException14", resourceCulture);
            }
        }
        
        internal static string CSSException15 {
            get {
                return ResourceManager.GetString("CSSException15", resourceCulture);
            }
        }
        
        /// <summary>
        /// CSSException16 is the highest number in this series.
        /// </summary>
        internal static string CSSException16 {
            get {
                return ResourceManager.GetString("CSSException16", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CSSException series resumes at 2 after the two-digit numbers.
        /// </summary>
        internal static string CSSException2 {
            get {
                return ResourceManager.GetString("CSSException2", resourceCulture);
            }
        }
        
        internal static string CSSException3 {
            get {
                return ResourceManager.GetString("CSSException3", resourceCulture);
            }
        }
        
        internal static string CSSException4 {
            get {
                return ResourceManager.GetString("CSSException4", resourceCulture);
            }
        }
        
        internal static string CSSException5 {
            get {
                return ResourceManager.GetString("CSSException5", resourceCulture);
            }
        }
        
        internal static string CSSException6 {
            get {
                return ResourceManager.GetString("CSSException6", resourceCulture);
            }
        }
        
        internal static string CSSException7 {
            get {
                return ResourceManager.GetString("CSSException7", resourceCulture);
            }
        }
        
        internal static string CSSException8 {
            get {
                return ResourceManager.GetString("CSSException8", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last CSSException member. The series covers 1 through 16 with no gaps.
        /// </summary>
        internal static string CSSException9 {
            get {
                return ResourceManager.GetString("CSSException9", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads its own key under the shared resourceCulture. This culture is unrelated to any
        /// culture a report itself might use.
        /// </summary>
        internal static string CulturePropertyDescription {
            get {
                return ResourceManager.GetString("CulturePropertyDescription", resourceCulture);
            }
        }
        
        internal static string CustomControlDisplayName {
            get {
                return ResourceManager.GetString("CustomControlDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is all upper case, and lookups are case-sensitive. A table entry spelled in any
        /// other case is not found, and the property returns null.
        /// </summary>
        internal static string CUSTOMPAPER {
            get {
                return ResourceManager.GetString("CUSTOMPAPER", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads its own key. The text comes back unmodified.
        /// </summary>
        internal static string DataFieldExecutionError {
            get {
                return ResourceManager.GetString("DataFieldExecutionError", resourceCulture);
            }
        }
        
        /// <summary>
        /// DataLayerException1 has no numbered siblings in this class.
        /// </summary>
        internal static string DataLayerException1 {
            get {
                return ResourceManager.GetString("DataLayerException1", resourceCulture);
            }
        }
        
        /// <summary>
        /// DataSourcesException1 through 5 are five independent keys.
        /// </summary>
        internal static string DataSourcesException1 {
            get {
                return ResourceManager.GetString("DataSourcesException1", resourceCulture);
            }
        }
        
        internal static string DataSourcesException2 {
            get {
                return ResourceManager.GetString("DataSourcesException2", resourceCulture);
            }
        }
        
        internal static string DataSourcesException3 {
            get {
                return ResourceManager.GetString("DataSourcesException3", resourceCulture);
            }
        }
        
        internal static string DataSourcesException4 {
            get {
                return ResourceManager.GetString("DataSourcesException4", resourceCulture);
            }
        }
        
        internal static string DataSourcesException5 {
            get {
                return ResourceManager.GetString("DataSourcesException5", resourceCulture);
            }
        }
        
        /// <summary>
        /// The DDEvalException family runs 1 through 14, ordered as 1, 10–14, 2–9.
        /// </summary>
        internal static string DDEvalException1 {
            get {
                return ResourceManager.GetString("DDEvalException1", resourceCulture);
            }
        }
        
        /// <summary>
        /// DDEvalException10 sits between 1 and 2 because of the text ordering.
        /// </summary>
        internal static string DDEvalException10 {
            get {
                return ResourceManager.GetString("DDEvalException10", resourceCulture);
            }
        }
        
        internal static string DDEvalException11 {
            get {
                return ResourceManager.GetString("DDEvalException11", resourceCulture);
            }
        }
        
        internal static string DDEvalException12 {
            get {
                return ResourceManager.GetString("DDEvalException12", resourceCulture);
            }
        }
        
        internal static string DDEvalException13 {
            get {
                return ResourceManager.GetString("DDEvalException13", resourceCulture);
            }
        }
        
        /// <summary>
        /// DDEvalException14 is the highest DDEvalException number.
        /// </summary>
        internal static string DDEvalException14 {
            get {
                return ResourceManager.GetString("DDEvalException14", resourceCulture);
            }
        }
        
        /// <summary>
        /// The DDEvalException series resumes at 2 after the two-digit numbers.
        /// </summary>
        internal static string DDEvalException2 {
            get {
                return ResourceManager.GetString("DDEvalException2", resourceCulture);
            }
        }
        
        internal static string DDEvalException3 {
            get {
                return ResourceManager.GetString("DDEvalException3", resourceCulture);
            }
        }
        
        internal static string DDEvalException4 {
            get {
                return ResourceManager.GetString("DDEvalException4", resourceCulture);
            }
        }
        
        internal static string DDEvalException5 {
            get {
                return ResourceManager.GetString("DDEvalException5", resourceCulture);
            }
        }
        
        internal static string DDEvalException6 {
            get {
                return ResourceManager.GetString("DDEvalException6", resourceCulture);
            }
        }
        
        internal static string DDEvalException7 {
            get {
                return ResourceManager.GetString("DDEvalException7", resourceCulture);
            }
        }
        
        internal static string DDEvalException8 {
            get {
                return ResourceManager.GetString("DDEvalException8", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last DDEvalException entry.
        /// </summary>
        internal static string DDEvalException9 {
            get {
                return ResourceManager.GetString("DDEvalException9", resourceCulture);
            }
        }
        
        /// <summary>
        /// DDExpressionException1 through 4 are independent keys.
        /// </summary>
        internal static string DDExpressionException1 {
            get {
                return ResourceManager.GetString("DDExpressionException1", resourceCulture);
            }
        }
        
        internal static string DDExpressionException2 {
            get {
                return ResourceManager.GetString("DDExpressionException2", resourceCulture);
            }
        }
        
        internal static string DDExpressionException3 {
            get {
                return ResourceManager.GetString("DDExpressionException3", resourceCulture);
            }
        }
        
        internal static string DDExpressionException4 {
            get {
                return ResourceManager.GetString("DDExpressionException4", resourceCulture);
            }
        }
        
        /// <summary>
        /// DDFormatException1 through 5 are independent keys.
        /// </summary>
        internal static string DDFormatException1 {
            get {
                return ResourceManager.GetString("DDFormatException1", resourceCulture);
            }
        }
        
        internal static string DDFormatException2 {
            get {
                return ResourceManager.GetString("DDFormatException2", resourceCulture);
            }
        }
        
        internal static string DDFormatException3 {
            get {
                return ResourceManager.GetString("DDFormatException3", resourceCulture);
            }
        }
        
        internal static string DDFormatException4 {
            get {
                return ResourceManager.GetString("DDFormatException4", resourceCulture);
            }
        }
        
        internal static string DDFormatException5 {
            get {
                return ResourceManager.GetString("DDFormatException5", resourceCulture);
            }
        }
        
        /// <summary>
        /// DDLexerException1 has no numbered siblings here.
        /// </summary>
        internal static string DDLexerException1 {
            get {
                return ResourceManager.GetString("DDLexerException1", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name and key are spelled identically. Any change to one must be matched in
        /// the other, character for character.
        /// </summary>
        internal static string DDSctipring_UnsupportedProvider_Exception {
            get {
                return ResourceManager.GetString("DDSctipring_UnsupportedProvider_Exception", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Default keys return text, including the heights, widths and script language below.
        /// Any conversion to another type happens outside this class.
        /// </summary>
        internal static string DefaultGroupFooterName {
            get {
                return ResourceManager.GetString("DefaultGroupFooterName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A height returned as a string. A culture-specific table can hold a different text than
        /// the neutral one, so the default can vary with Culture.
        /// </summary>
        internal static string DefaultGroupHeaderFooterHeight {
            get {
                return ResourceManager.GetString("DefaultGroupHeaderFooterHeight", resourceCulture);
            }
        }
        
        internal static string DefaultGroupHeaderName {
            get {
                return ResourceManager.GetString("DefaultGroupHeaderName", resourceCulture);
            }
        }
        
        internal static string DefaultPageFooterName {
            get {
                return ResourceManager.GetString("DefaultPageFooterName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same pattern as the group height above: text that can differ per culture.
        /// </summary>
        internal static string DefaultPageHeaderFooterHeight {
            get {
                return ResourceManager.GetString("DefaultPageHeaderFooterHeight", resourceCulture);
            }
        }
        
        internal static string DefaultPageHeaderName {
            get {
                return ResourceManager.GetString("DefaultPageHeaderName", resourceCulture);
            }
        }
        
        internal static string DefaultReportFooterName {
            get {
                return ResourceManager.GetString("DefaultReportFooterName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same pattern as the other header/footer heights.
        /// </summary>
        internal static string DefaultReportHeaderFooterHeight {
            get {
                return ResourceManager.GetString("DefaultReportHeaderFooterHeight", resourceCulture);
            }
        }
        
        internal static string DefaultReportHeaderName {
            get {
                return ResourceManager.GetString("DefaultReportHeaderName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the section height default as text. It is read fresh on each access.
        /// </summary>
        internal static string DefaultSectionHeight {
            get {
                return ResourceManager.GetString("DefaultSectionHeight", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads the default document name under resourceCulture.
        /// </summary>
        internal static string DefaultSectionReportDocumentName {
            get {
                return ResourceManager.GetString("DefaultSectionReportDocumentName", resourceCulture);
            }
        }
        
        /// <summary>
        /// A width returned as text. Like the heights, it follows the culture fallback chain.
        /// </summary>
        internal static string DefaultSectionReportPrintWidth {
            get {
                return ResourceManager.GetString("DefaultSectionReportPrintWidth", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the script-language default as a string value, not a typed enum.
        /// </summary>
        internal static string DefaultSectionReportScriptLanguage {
            get {
                return ResourceManager.GetString("DefaultSectionReportScriptLanguage", resourceCulture);
            }
        }

        /// <summary>
        /// The prompt and the data source name format (with the data source's origin) that a
        /// section report hands to its LocateCredentials handler.
        /// </summary>
        internal static string DefaultCredentialsPrompt {
            get {
                return ResourceManager.GetString("DefaultCredentialsPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads a key whose name does not share the Default prefix of its neighbours. It is looked
        /// up the same way.
        /// </summary>
        internal static string DataSourceNameSuffix {
            get {
                return ResourceManager.GetString("DataSourceNameSuffix", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Desc_ActiveReport_ keys are grouped by that prefix, with the member name after the
        /// underscore. Each is an ordinary string lookup.
        /// </summary>
        internal static string Desc_ActiveReport_AddCode {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_AddCode", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_AddControlLicense {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_AddControlLicense", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_AddNamedItem {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_AddNamedItem", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_AddScriptReference {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_AddScriptReference", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_CalculatedFields {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_CalculatedFields", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Cancel {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Cancel", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Changed {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// The CmToInch and InchToCm entries are plain text. Nothing in this class performs any
        /// unit conversion.
        /// </summary>
        internal static string Desc_ActiveReport_CmToInch {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_CmToInch", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_CurrentPage {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_CurrentPage", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_DataInitialize {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_DataInitialize", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_DataMember {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_DataMember", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_DataSource {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_DataSource", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_DataSourceChanged {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_DataSourceChanged", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Disposed {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Disposed", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Document {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Document", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_EnableScriptDebugging {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_EnableScriptDebugging", resourceCulture);
            }
        }
        
        /// <summary>
        /// A Desc_ key that holds message text. It is read like every other entry.
        /// </summary>
        internal static string Desc_ActiveReport_ExpressionErrorMessage {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_ExpressionErrorMessage", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_FetchData {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_FetchData", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Fields {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Fields", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_InchToCm {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_InchToCm", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_IsDirty {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_IsDirty", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_LayoutAction {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_LayoutAction", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_LayoutLoaded {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_LayoutLoaded", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_LayoutLoading {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_LayoutLoading", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_LoadLayout {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_LoadLayout", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_LoadStyleError {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_LoadStyleError", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_LoadStyles {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_LoadStyles", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_MasterReport {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_MasterReport", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns text only. It does not enforce any page limit.
        /// </summary>
        internal static string Desc_ActiveReport_MaxPages {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_MaxPages", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_NoData {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_NoData", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_PageEnd {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_PageEnd", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_PageNumber {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_PageNumber", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_PageSettings {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_PageSettings", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_PageStart {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_PageStart", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_ParameterUIClosed {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_ParameterUIClosed", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_ParentReport {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_ParentReport", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_PrintAborted {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_PrintAborted", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_PrintProgress {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_PrintProgress", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_PrintWidth {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_PrintWidth", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_ReportEnd {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_ReportEnd", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_ReportStart {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_ReportStart", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_ResetScripts {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_ResetScripts", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Restart {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Restart", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Run {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Run", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_SaveLayout {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_SaveLayout", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_SaveStyles {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_SaveStyles", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Script {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Script", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_ScriptLanguage {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_ScriptLanguage", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_SectionAdded {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_SectionAdded", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_SectionRemoved {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_SectionRemoved", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Sections {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Sections", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_ShowParameterUI {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_ShowParameterUI", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_State {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_State", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Stop {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Stop", resourceCulture);
            }
        }
        
        /// <summary>
        /// StreamIsNull and WriteIsNull sit inside the Desc_ActiveReport_ family. They are read the
        /// same way as the description entries around them.
        /// </summary>
        internal static string Desc_ActiveReport_StreamIsNull {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_StreamIsNull", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_StyleSheet {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_StyleSheet", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_UserData {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_UserData", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Version {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Version", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_Watermark {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_Watermark", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_WatermarkAlignment {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_WatermarkAlignment", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_WatermarkPrintOnPages {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_WatermarkPrintOnPages", resourceCulture);
            }
        }
        
        internal static string Desc_ActiveReport_WatermarkSizeMode {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_WatermarkSizeMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last entry of the Desc_ActiveReport_ family.
        /// </summary>
        internal static string Desc_ActiveReport_WriteIsNull {
            get {
                return ResourceManager.GetString("Desc_ActiveReport_WriteIsNull", resourceCulture);
            }
        }
        
        /// <summary>
        /// Desc_ARControl and the Desc_ARControl_ keys below form the shared group. Several control
        /// families further down repeat member names such as Left, Top and Tag under their own
        /// prefixes, each as a separate key.
        /// </summary>
        internal static string Desc_ARControl {
            get {
                return ResourceManager.GetString("Desc_ARControl", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Border {
            get {
                return ResourceManager.GetString("Desc_ARControl_Border", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_BringToFront {
            get {
                return ResourceManager.GetString("Desc_ARControl_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_DataField {
            get {
                return ResourceManager.GetString("Desc_ARControl_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_GetBounds {
            get {
                return ResourceManager.GetString("Desc_ARControl_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Height {
            get {
                return ResourceManager.GetString("Desc_ARControl_Height", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Left {
            get {
                return ResourceManager.GetString("Desc_ARControl_Left", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Location {
            get {
                return ResourceManager.GetString("Desc_ARControl_Location", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Name {
            get {
                return ResourceManager.GetString("Desc_ARControl_Name", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_SendToBack {
            get {
                return ResourceManager.GetString("Desc_ARControl_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_SetBounds {
            get {
                return ResourceManager.GetString("Desc_ARControl_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Size {
            get {
                return ResourceManager.GetString("Desc_ARControl_Size", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Tag {
            get {
                return ResourceManager.GetString("Desc_ARControl_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Top {
            get {
                return ResourceManager.GetString("Desc_ARControl_Top", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Visible {
            get {
                return ResourceManager.GetString("Desc_ARControl_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_ARControl_Width {
            get {
                return ResourceManager.GetString("Desc_ARControl_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Desc_Barcode_ keys each have their own entry. Names shared with other controls, such
        /// as Desc_Barcode_Left versus Desc_Label_Left, are separate keys.
        /// </summary>
        internal static string Desc_Barcode {
            get {
                return ResourceManager.GetString("Desc_Barcode", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Alignment {
            get {
                return ResourceManager.GetString("Desc_Barcode_Alignment", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_AutoSize {
            get {
                return ResourceManager.GetString("Desc_Barcode_AutoSize", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_BackColor {
            get {
                return ResourceManager.GetString("Desc_Barcode_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_BarHeight {
            get {
                return ResourceManager.GetString("Desc_Barcode_BarHeight", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_BarWidth {
            get {
                return ResourceManager.GetString("Desc_Barcode_BarWidth", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Border {
            get {
                return ResourceManager.GetString("Desc_Barcode_Border", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_BringToFront {
            get {
                return ResourceManager.GetString("Desc_Barcode_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_CaptionGrouping {
            get {
                return ResourceManager.GetString("Desc_Barcode_CaptionGrouping", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_CaptionPosition {
            get {
                return ResourceManager.GetString("Desc_Barcode_CaptionPosition", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_CheckSumEnabled {
            get {
                return ResourceManager.GetString("Desc_Barcode_CheckSumEnabled", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_DataField {
            get {
                return ResourceManager.GetString("Desc_Barcode_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Direction {
            get {
                return ResourceManager.GetString("Desc_Barcode_Direction", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Draw {
            get {
                return ResourceManager.GetString("Desc_Barcode_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Font {
            get {
                return ResourceManager.GetString("Desc_Barcode_Font", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_ForeColor {
            get {
                return ResourceManager.GetString("Desc_Barcode_ForeColor", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_GetBounds {
            get {
                return ResourceManager.GetString("Desc_Barcode_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Height {
            get {
                return ResourceManager.GetString("Desc_Barcode_Height", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Left {
            get {
                return ResourceManager.GetString("Desc_Barcode_Left", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Location {
            get {
                return ResourceManager.GetString("Desc_Barcode_Location", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Name {
            get {
                return ResourceManager.GetString("Desc_Barcode_Name", resourceCulture);
            }
        }
        
        /// <summary>
        /// The description text for NWRatio is a separate key from NWRatioOutOfRange further down.
        /// </summary>
        internal static string Desc_Barcode_NWRatio {
            get {
                return ResourceManager.GetString("Desc_Barcode_NWRatio", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four QuietZone description keys pair with the four QuietZone...OutOfRange keys near
        /// the end of the class. Each of the eight is looked up on its own.
        /// </summary>
        internal static string Desc_Barcode_QuietZoneBottom {
            get {
                return ResourceManager.GetString("Desc_Barcode_QuietZoneBottom", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_QuietZoneLeft {
            get {
                return ResourceManager.GetString("Desc_Barcode_QuietZoneLeft", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_QuietZoneRight {
            get {
                return ResourceManager.GetString("Desc_Barcode_QuietZoneRight", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_QuietZoneTop {
            get {
                return ResourceManager.GetString("Desc_Barcode_QuietZoneTop", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Rotation {
            get {
                return ResourceManager.GetString("Desc_Barcode_Rotation", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_SendToBack {
            get {
                return ResourceManager.GetString("Desc_Barcode_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_SetBounds {
            get {
                return ResourceManager.GetString("Desc_Barcode_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Size {
            get {
                return ResourceManager.GetString("Desc_Barcode_Size", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Style {
            get {
                return ResourceManager.GetString("Desc_Barcode_Style", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Tag {
            get {
                return ResourceManager.GetString("Desc_Barcode_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Text {
            get {
                return ResourceManager.GetString("Desc_Barcode_Text", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Top {
            get {
                return ResourceManager.GetString("Desc_Barcode_Top", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Visible {
            get {
                return ResourceManager.GetString("Desc_Barcode_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_Barcode_Width {
            get {
                return ResourceManager.GetString("Desc_Barcode_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_ChartControl_ family. It is keyed the same way as the other control
        /// families.
        /// </summary>
        internal static string Desc_ChartControl {
            get {
                return ResourceManager.GetString("Desc_ChartControl", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_AutoRefresh {
            get {
                return ResourceManager.GetString("Desc_ChartControl_AutoRefresh", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Backdrop {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Backdrop", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_BlackAndWhiteMode {
            get {
                return ResourceManager.GetString("Desc_ChartControl_BlackAndWhiteMode", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Border {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Border", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_BringToFront {
            get {
                return ResourceManager.GetString("Desc_ChartControl_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_ChartAreas {
            get {
                return ResourceManager.GetString("Desc_ChartControl_ChartAreas", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_ChartBorder {
            get {
                return ResourceManager.GetString("Desc_ChartControl_ChartBorder", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_ColorPalette {
            get {
                return ResourceManager.GetString("Desc_ChartControl_ColorPalette", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_DataSource {
            get {
                return ResourceManager.GetString("Desc_ChartControl_DataSource", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_DataSourceChanged {
            get {
                return ResourceManager.GetString("Desc_ChartControl_DataSourceChanged", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Draw {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_GetBounds {
            get {
                return ResourceManager.GetString("Desc_ChartControl_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_GridLayout {
            get {
                return ResourceManager.GetString("Desc_ChartControl_GridLayout", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Height {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Height", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_ImageType {
            get {
                return ResourceManager.GetString("Desc_ChartControl_ImageType", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_ImeMode {
            get {
                return ResourceManager.GetString("Desc_ChartControl_ImeMode", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Left {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Left", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Legends {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Legends", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Location {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Location", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Name {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Name", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Restart {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Restart", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_RightToLeft {
            get {
                return ResourceManager.GetString("Desc_ChartControl_RightToLeft", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_SendToBack {
            get {
                return ResourceManager.GetString("Desc_ChartControl_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Series {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Series", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_SeriesLine {
            get {
                return ResourceManager.GetString("Desc_ChartControl_SeriesLine", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_SetBounds {
            get {
                return ResourceManager.GetString("Desc_ChartControl_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Size {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Size", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Tag {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Titles {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Titles", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Top {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Top", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_UIOptions {
            get {
                return ResourceManager.GetString("Desc_ChartControl_UIOptions", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Visible {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_ChartControl_Width {
            get {
                return ResourceManager.GetString("Desc_ChartControl_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_CheckBox_ family.
        /// </summary>
        internal static string Desc_CheckBox {
            get {
                return ResourceManager.GetString("Desc_CheckBox", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_BackColor {
            get {
                return ResourceManager.GetString("Desc_CheckBox_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Border {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Border", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_BringToFront {
            get {
                return ResourceManager.GetString("Desc_CheckBox_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_CheckAlignment {
            get {
                return ResourceManager.GetString("Desc_CheckBox_CheckAlignment", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Checked {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Checked", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_ClassName {
            get {
                return ResourceManager.GetString("Desc_CheckBox_ClassName", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_DataField {
            get {
                return ResourceManager.GetString("Desc_CheckBox_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Draw {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Font {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Font", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_ForeColor {
            get {
                return ResourceManager.GetString("Desc_CheckBox_ForeColor", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_GetBounds {
            get {
                return ResourceManager.GetString("Desc_CheckBox_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Height {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Height", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Left {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Left", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Location {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Location", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Name {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Name", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Padding {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Padding", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_SendToBack {
            get {
                return ResourceManager.GetString("Desc_CheckBox_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_SetBounds {
            get {
                return ResourceManager.GetString("Desc_CheckBox_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Size {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Size", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Style {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Style", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Tag {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Text {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Text", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Top {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Top", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Visible {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_Width {
            get {
                return ResourceManager.GetString("Desc_CheckBox_Width", resourceCulture);
            }
        }
        
        internal static string Desc_CheckBox_WrapMode {
            get {
                return ResourceManager.GetString("Desc_CheckBox_WrapMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Desc_ControlCollection_ keys name collection members such as Add and RemoveAt. They are
        /// returned as plain text.
        /// </summary>
        internal static string Desc_ControlCollection {
            get {
                return ResourceManager.GetString("Desc_ControlCollection", resourceCulture);
            }
        }
        
        internal static string Desc_ControlCollection_Add {
            get {
                return ResourceManager.GetString("Desc_ControlCollection_Add", resourceCulture);
            }
        }
        
        internal static string Desc_ControlCollection_AddRange {
            get {
                return ResourceManager.GetString("Desc_ControlCollection_AddRange", resourceCulture);
            }
        }
        
        internal static string Desc_ControlCollection_Clear {
            get {
                return ResourceManager.GetString("Desc_ControlCollection_Clear", resourceCulture);
            }
        }
        
        internal static string Desc_ControlCollection_Contains {
            get {
                return ResourceManager.GetString("Desc_ControlCollection_Contains", resourceCulture);
            }
        }
        
        internal static string Desc_ControlCollection_IndexOf {
            get {
                return ResourceManager.GetString("Desc_ControlCollection_IndexOf", resourceCulture);
            }
        }
        
        internal static string Desc_ControlCollection_Item {
            get {
                return ResourceManager.GetString("Desc_ControlCollection_Item", resourceCulture);
            }
        }
        
        internal static string Desc_ControlCollection_Remove {
            get {
                return ResourceManager.GetString("Desc_ControlCollection_Remove", resourceCulture);
            }
        }
        
        internal static string Desc_ControlCollection_RemoveAt {
            get {
                return ResourceManager.GetString("Desc_ControlCollection_RemoveAt", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Desc_CrossSectionBox_ keys are followed by Desc_CrossSectionControl_ keys for Start
        /// and End, which sit under a different prefix.
        /// </summary>
        internal static string Desc_CrossSectionBox {
            get {
                return ResourceManager.GetString("Desc_CrossSectionBox", resourceCulture);
            }
        }
        
        internal static string Desc_CrossSectionBox_BackColor {
            get {
                return ResourceManager.GetString("Desc_CrossSectionBox_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_CrossSectionBox_CloseBorder {
            get {
                return ResourceManager.GetString("Desc_CrossSectionBox_CloseBorder", resourceCulture);
            }
        }
        
        internal static string Desc_CrossSectionBox_Radius {
            get {
                return ResourceManager.GetString("Desc_CrossSectionBox_Radius", resourceCulture);
            }
        }
        
        internal static string Desc_CrossSectionControl_End {
            get {
                return ResourceManager.GetString("Desc_CrossSectionControl_End", resourceCulture);
            }
        }
        
        internal static string Desc_CrossSectionControl_Start {
            get {
                return ResourceManager.GetString("Desc_CrossSectionControl_Start", resourceCulture);
            }
        }
        
        internal static string Desc_CrossSectionLine {
            get {
                return ResourceManager.GetString("Desc_CrossSectionLine", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_CustomControl_ family.
        /// </summary>
        internal static string Desc_CustomControl {
            get {
                return ResourceManager.GetString("Desc_CustomControl", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Border {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Border", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_BringToFront {
            get {
                return ResourceManager.GetString("Desc_CustomControl_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Control {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Control", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_DataField {
            get {
                return ResourceManager.GetString("Desc_CustomControl_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Draw {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_GetBounds {
            get {
                return ResourceManager.GetString("Desc_CustomControl_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Height {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Height", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Left {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Left", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Location {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Location", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Name {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Name", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_SendToBack {
            get {
                return ResourceManager.GetString("Desc_CustomControl_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_SetBounds {
            get {
                return ResourceManager.GetString("Desc_CustomControl_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Size {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Size", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Tag {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Top {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Top", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Visible {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_CustomControl_Width {
            get {
                return ResourceManager.GetString("Desc_CustomControl_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Desc_Detail and its members. The section families that follow (GroupFooter, GroupHeader,
        /// PageFooter, PageHeader, ReportFooter, ReportHeader, Section) reuse member names under
        /// their own prefixes.
        /// </summary>
        internal static string Desc_Detail {
            get {
                return ResourceManager.GetString("Desc_Detail", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_AddBookmark {
            get {
                return ResourceManager.GetString("Desc_Detail_AddBookmark", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_AfterPrint {
            get {
                return ResourceManager.GetString("Desc_Detail_AfterPrint", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_BackColor {
            get {
                return ResourceManager.GetString("Desc_Detail_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_BeforePrint {
            get {
                return ResourceManager.GetString("Desc_Detail_BeforePrint", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_CanGrow {
            get {
                return ResourceManager.GetString("Desc_Detail_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_CanShrink {
            get {
                return ResourceManager.GetString("Desc_Detail_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_ColumnCount {
            get {
                return ResourceManager.GetString("Desc_Detail_ColumnCount", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_ColumnDirection {
            get {
                return ResourceManager.GetString("Desc_Detail_ColumnDirection", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_ColumnSpacing {
            get {
                return ResourceManager.GetString("Desc_Detail_ColumnSpacing", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_ControlAdded {
            get {
                return ResourceManager.GetString("Desc_Detail_ControlAdded", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_ControlRemoved {
            get {
                return ResourceManager.GetString("Desc_Detail_ControlRemoved", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_Controls {
            get {
                return ResourceManager.GetString("Desc_Detail_Controls", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_Format {
            get {
                return ResourceManager.GetString("Desc_Detail_Format", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_Height {
            get {
                return ResourceManager.GetString("Desc_Detail_Height", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_KeepTogether {
            get {
                return ResourceManager.GetString("Desc_Detail_KeepTogether", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_NewColumn {
            get {
                return ResourceManager.GetString("Desc_Detail_NewColumn", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_NewPage {
            get {
                return ResourceManager.GetString("Desc_Detail_NewPage", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_RepeatToFill {
            get {
                return ResourceManager.GetString("Desc_Detail_RepeatToFill", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_Tag {
            get {
                return ResourceManager.GetString("Desc_Detail_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_Type {
            get {
                return ResourceManager.GetString("Desc_Detail_Type", resourceCulture);
            }
        }
        
        internal static string Desc_Detail_Visible {
            get {
                return ResourceManager.GetString("Desc_Detail_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        /// A single key with the Desc_Event_ prefix. No other Desc_Event_ entries appear in this
        /// class.
        /// </summary>
        internal static string Desc_Event_OnCancel {
            get {
                return ResourceManager.GetString("Desc_Event_OnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Desc_GroupFooter_ family has no bare Desc_GroupFooter key, unlike Desc_GroupHeader
        /// below, which has one.
        /// </summary>
        internal static string Desc_GroupFooter_AddBookmark {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_AddBookmark", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_AfterPrint {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_AfterPrint", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_BackColor {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_BeforePrint {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_BeforePrint", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_CanGrow {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_CanShrink {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_ColumnLayout {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_ColumnLayout", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_ControlAdded {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_ControlAdded", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_ControlRemoved {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_ControlRemoved", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_Controls {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_Controls", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_Format {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_Format", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_Height {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_Height", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_KeepTogether {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_KeepTogether", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_NewColumn {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_NewColumn", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_NewPage {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_NewPage", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_PrintAtBottom {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_PrintAtBottom", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_Tag {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_Type {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_Type", resourceCulture);
            }
        }
        
        internal static string Desc_GroupFooter_Visible {
            get {
                return ResourceManager.GetString("Desc_GroupFooter_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        /// Bare Desc_GroupHeader key, followed by its member keys.
        /// </summary>
        internal static string Desc_GroupHeader {
            get {
                return ResourceManager.GetString("Desc_GroupHeader", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_AddBookmark {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_AddBookmark", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_AfterPrint {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_AfterPrint", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_BackColor {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_BeforePrint {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_BeforePrint", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_CanGrow {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_CanShrink {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_ColumnGroupKeepTogether {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_ColumnGroupKeepTogether", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_ColumnLayout {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_ColumnLayout", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_ControlAdded {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_ControlAdded", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_ControlRemoved {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_ControlRemoved", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_Controls {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_Controls", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_DataField {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_Format {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_Format", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_GroupKeepTogether {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_GroupKeepTogether", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_Height {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_Height", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_KeepTogether {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_KeepTogether", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_NewColumn {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_NewColumn", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_NewPage {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_NewPage", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_RepeatStyle {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_RepeatStyle", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_Tag {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_Type {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_Type", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_UnderlayNext {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_UnderlayNext", resourceCulture);
            }
        }
        
        internal static string Desc_GroupHeader_Visible {
            get {
                return ResourceManager.GetString("Desc_GroupHeader_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_Label_ family. Its MultiLine key uses a capital L, while
        /// Desc_RichTextBox_Multiline uses a lower-case one, so each must be used as spelled.
        /// </summary>
        internal static string Desc_Label {
            get {
                return ResourceManager.GetString("Desc_Label", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Alignment {
            get {
                return ResourceManager.GetString("Desc_Label_Alignment", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Angle {
            get {
                return ResourceManager.GetString("Desc_Label_Angle", resourceCulture);
            }
        }
        
        internal static string Desc_Label_BackColor {
            get {
                return ResourceManager.GetString("Desc_Label_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Border {
            get {
                return ResourceManager.GetString("Desc_Label_Border", resourceCulture);
            }
        }
        
        internal static string Desc_Label_BringToFront {
            get {
                return ResourceManager.GetString("Desc_Label_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_Label_CharacterSpacing {
            get {
                return ResourceManager.GetString("Desc_Label_CharacterSpacing", resourceCulture);
            }
        }
        
        internal static string Desc_Label_ClassName {
            get {
                return ResourceManager.GetString("Desc_Label_ClassName", resourceCulture);
            }
        }
        
        internal static string Desc_Label_DataField {
            get {
                return ResourceManager.GetString("Desc_Label_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Draw {
            get {
                return ResourceManager.GetString("Desc_Label_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Font {
            get {
                return ResourceManager.GetString("Desc_Label_Font", resourceCulture);
            }
        }
        
        internal static string Desc_Label_ForeColor {
            get {
                return ResourceManager.GetString("Desc_Label_ForeColor", resourceCulture);
            }
        }
        
        internal static string Desc_Label_GetBounds {
            get {
                return ResourceManager.GetString("Desc_Label_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Height {
            get {
                return ResourceManager.GetString("Desc_Label_Height", resourceCulture);
            }
        }
        
        internal static string Desc_Label_HyperLink {
            get {
                return ResourceManager.GetString("Desc_Label_HyperLink", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Justify {
            get {
                return ResourceManager.GetString("Desc_Label_Justify", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Left {
            get {
                return ResourceManager.GetString("Desc_Label_Left", resourceCulture);
            }
        }
        
        internal static string Desc_Label_LineSpacing {
            get {
                return ResourceManager.GetString("Desc_Label_LineSpacing", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Location {
            get {
                return ResourceManager.GetString("Desc_Label_Location", resourceCulture);
            }
        }
        
        internal static string Desc_Label_MultiLine {
            get {
                return ResourceManager.GetString("Desc_Label_MultiLine", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Name {
            get {
                return ResourceManager.GetString("Desc_Label_Name", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Padding {
            get {
                return ResourceManager.GetString("Desc_Label_Padding", resourceCulture);
            }
        }
        
        internal static string Desc_Label_RightToLeft {
            get {
                return ResourceManager.GetString("Desc_Label_RightToLeft", resourceCulture);
            }
        }
        
        internal static string Desc_Label_SendToBack {
            get {
                return ResourceManager.GetString("Desc_Label_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_Label_SetBounds {
            get {
                return ResourceManager.GetString("Desc_Label_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Label_ShrinkToFit {
            get {
                return ResourceManager.GetString("Desc_Label_ShrinkToFit", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Size {
            get {
                return ResourceManager.GetString("Desc_Label_Size", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Style {
            get {
                return ResourceManager.GetString("Desc_Label_Style", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Tag {
            get {
                return ResourceManager.GetString("Desc_Label_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Text {
            get {
                return ResourceManager.GetString("Desc_Label_Text", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Top {
            get {
                return ResourceManager.GetString("Desc_Label_Top", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Value {
            get {
                return ResourceManager.GetString("Desc_Label_Value", resourceCulture);
            }
        }
        
        internal static string Desc_Label_VerticalAlignment {
            get {
                return ResourceManager.GetString("Desc_Label_VerticalAlignment", resourceCulture);
            }
        }
        
        internal static string Desc_Label_VerticalText {
            get {
                return ResourceManager.GetString("Desc_Label_VerticalText", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Visible {
            get {
                return ResourceManager.GetString("Desc_Label_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_Label_Width {
            get {
                return ResourceManager.GetString("Desc_Label_Width", resourceCulture);
            }
        }
        
        internal static string Desc_Label_WrapMode {
            get {
                return ResourceManager.GetString("Desc_Label_WrapMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_Line_ family, including the X1, X2, Y1 and Y2 entries at its end.
        /// </summary>
        internal static string Desc_Line {
            get {
                return ResourceManager.GetString("Desc_Line", resourceCulture);
            }
        }
        
        internal static string Desc_Line_AnchorBottom {
            get {
                return ResourceManager.GetString("Desc_Line_AnchorBottom", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Border {
            get {
                return ResourceManager.GetString("Desc_Line_Border", resourceCulture);
            }
        }
        
        internal static string Desc_Line_BringToFront {
            get {
                return ResourceManager.GetString("Desc_Line_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Draw {
            get {
                return ResourceManager.GetString("Desc_Line_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_Line_GetBounds {
            get {
                return ResourceManager.GetString("Desc_Line_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Height {
            get {
                return ResourceManager.GetString("Desc_Line_Height", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Left {
            get {
                return ResourceManager.GetString("Desc_Line_Left", resourceCulture);
            }
        }
        
        internal static string Desc_Line_LineColor {
            get {
                return ResourceManager.GetString("Desc_Line_LineColor", resourceCulture);
            }
        }
        
        internal static string Desc_Line_LineStyle {
            get {
                return ResourceManager.GetString("Desc_Line_LineStyle", resourceCulture);
            }
        }
        
        internal static string Desc_Line_LineWeight {
            get {
                return ResourceManager.GetString("Desc_Line_LineWeight", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Name {
            get {
                return ResourceManager.GetString("Desc_Line_Name", resourceCulture);
            }
        }
        
        internal static string Desc_Line_SendToBack {
            get {
                return ResourceManager.GetString("Desc_Line_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_Line_SetBounds {
            get {
                return ResourceManager.GetString("Desc_Line_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Tag {
            get {
                return ResourceManager.GetString("Desc_Line_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Top {
            get {
                return ResourceManager.GetString("Desc_Line_Top", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Visible {
            get {
                return ResourceManager.GetString("Desc_Line_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Width {
            get {
                return ResourceManager.GetString("Desc_Line_Width", resourceCulture);
            }
        }
        
        internal static string Desc_Line_X1 {
            get {
                return ResourceManager.GetString("Desc_Line_X1", resourceCulture);
            }
        }
        
        internal static string Desc_Line_X2 {
            get {
                return ResourceManager.GetString("Desc_Line_X2", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Y1 {
            get {
                return ResourceManager.GetString("Desc_Line_Y1", resourceCulture);
            }
        }
        
        internal static string Desc_Line_Y2 {
            get {
                return ResourceManager.GetString("Desc_Line_Y2", resourceCulture);
            }
        }
        
        /// <summary>
        /// Standalone description key. MinCondenseRate_ValidationError further down is a separate
        /// entry.
        /// </summary>
        internal static string Desc_MinCondenseRate {
            get {
                return ResourceManager.GetString("Desc_MinCondenseRate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_OleObject_ family.
        /// </summary>
        internal static string Desc_OleObject {
            get {
                return ResourceManager.GetString("Desc_OleObject", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_BackColor {
            get {
                return ResourceManager.GetString("Desc_OleObject_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Border {
            get {
                return ResourceManager.GetString("Desc_OleObject_Border", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_BringToFront {
            get {
                return ResourceManager.GetString("Desc_OleObject_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_CanEdit {
            get {
                return ResourceManager.GetString("Desc_OleObject_CanEdit", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Class {
            get {
                return ResourceManager.GetString("Desc_OleObject_Class", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_ContentSize {
            get {
                return ResourceManager.GetString("Desc_OleObject_ContentSize", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_CreateFrom {
            get {
                return ResourceManager.GetString("Desc_OleObject_CreateFrom", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_DataField {
            get {
                return ResourceManager.GetString("Desc_OleObject_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Draw {
            get {
                return ResourceManager.GetString("Desc_OleObject_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Edit {
            get {
                return ResourceManager.GetString("Desc_OleObject_Edit", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_GetBounds {
            get {
                return ResourceManager.GetString("Desc_OleObject_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Height {
            get {
                return ResourceManager.GetString("Desc_OleObject_Height", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_HyperLink {
            get {
                return ResourceManager.GetString("Desc_OleObject_HyperLink", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Left {
            get {
                return ResourceManager.GetString("Desc_OleObject_Left", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Location {
            get {
                return ResourceManager.GetString("Desc_OleObject_Location", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Name {
            get {
                return ResourceManager.GetString("Desc_OleObject_Name", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_PictureAlignment {
            get {
                return ResourceManager.GetString("Desc_OleObject_PictureAlignment", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_SendToBack {
            get {
                return ResourceManager.GetString("Desc_OleObject_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_SetBounds {
            get {
                return ResourceManager.GetString("Desc_OleObject_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Size {
            get {
                return ResourceManager.GetString("Desc_OleObject_Size", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Tag {
            get {
                return ResourceManager.GetString("Desc_OleObject_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Top {
            get {
                return ResourceManager.GetString("Desc_OleObject_Top", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Value {
            get {
                return ResourceManager.GetString("Desc_OleObject_Value", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Visible {
            get {
                return ResourceManager.GetString("Desc_OleObject_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_OleObject_Width {
            get {
                return ResourceManager.GetString("Desc_OleObject_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_PageBreak_ family.
        /// </summary>
        internal static string Desc_PageBreak {
            get {
                return ResourceManager.GetString("Desc_PageBreak", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Border {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Border", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_BringToFront {
            get {
                return ResourceManager.GetString("Desc_PageBreak_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Draw {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Enabled {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Enabled", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_GetBounds {
            get {
                return ResourceManager.GetString("Desc_PageBreak_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Height {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Height", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Left {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Left", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Name {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Name", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_SendToBack {
            get {
                return ResourceManager.GetString("Desc_PageBreak_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_SetBounds {
            get {
                return ResourceManager.GetString("Desc_PageBreak_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Tag {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Top {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Top", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Visible {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_PageBreak_Width {
            get {
                return ResourceManager.GetString("Desc_PageBreak_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_PageFooter_ family.
        /// </summary>
        internal static string Desc_PageFooter {
            get {
                return ResourceManager.GetString("Desc_PageFooter", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_AddBookmark {
            get {
                return ResourceManager.GetString("Desc_PageFooter_AddBookmark", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_AfterPrint {
            get {
                return ResourceManager.GetString("Desc_PageFooter_AfterPrint", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_BackColor {
            get {
                return ResourceManager.GetString("Desc_PageFooter_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_BeforePrint {
            get {
                return ResourceManager.GetString("Desc_PageFooter_BeforePrint", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_CanGrow {
            get {
                return ResourceManager.GetString("Desc_PageFooter_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_CanShrink {
            get {
                return ResourceManager.GetString("Desc_PageFooter_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_ControlAdded {
            get {
                return ResourceManager.GetString("Desc_PageFooter_ControlAdded", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_ControlRemoved {
            get {
                return ResourceManager.GetString("Desc_PageFooter_ControlRemoved", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_Controls {
            get {
                return ResourceManager.GetString("Desc_PageFooter_Controls", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_Format {
            get {
                return ResourceManager.GetString("Desc_PageFooter_Format", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_Height {
            get {
                return ResourceManager.GetString("Desc_PageFooter_Height", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_Tag {
            get {
                return ResourceManager.GetString("Desc_PageFooter_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_Type {
            get {
                return ResourceManager.GetString("Desc_PageFooter_Type", resourceCulture);
            }
        }
        
        internal static string Desc_PageFooter_Visible {
            get {
                return ResourceManager.GetString("Desc_PageFooter_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_PageHeader_ family.
        /// </summary>
        internal static string Desc_PageHeader {
            get {
                return ResourceManager.GetString("Desc_PageHeader", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_AddBookmark {
            get {
                return ResourceManager.GetString("Desc_PageHeader_AddBookmark", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_AfterPrint {
            get {
                return ResourceManager.GetString("Desc_PageHeader_AfterPrint", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_BackColor {
            get {
                return ResourceManager.GetString("Desc_PageHeader_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_BeforePrint {
            get {
                return ResourceManager.GetString("Desc_PageHeader_BeforePrint", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_CanGrow {
            get {
                return ResourceManager.GetString("Desc_PageHeader_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_CanShrink {
            get {
                return ResourceManager.GetString("Desc_PageHeader_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_ControlAdded {
            get {
                return ResourceManager.GetString("Desc_PageHeader_ControlAdded", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_ControlRemoved {
            get {
                return ResourceManager.GetString("Desc_PageHeader_ControlRemoved", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_Controls {
            get {
                return ResourceManager.GetString("Desc_PageHeader_Controls", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_Format {
            get {
                return ResourceManager.GetString("Desc_PageHeader_Format", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_Height {
            get {
                return ResourceManager.GetString("Desc_PageHeader_Height", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_Tag {
            get {
                return ResourceManager.GetString("Desc_PageHeader_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_Type {
            get {
                return ResourceManager.GetString("Desc_PageHeader_Type", resourceCulture);
            }
        }
        
        internal static string Desc_PageHeader_Visible {
            get {
                return ResourceManager.GetString("Desc_PageHeader_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Desc_Parameter_ keys have no bare Desc_Parameter entry.
        /// </summary>
        internal static string Desc_Parameter_DefaultValue {
            get {
                return ResourceManager.GetString("Desc_Parameter_DefaultValue", resourceCulture);
            }
        }
        
        internal static string Desc_Parameter_Key {
            get {
                return ResourceManager.GetString("Desc_Parameter_Key", resourceCulture);
            }
        }
        
        internal static string Desc_Parameter_Prompt {
            get {
                return ResourceManager.GetString("Desc_Parameter_Prompt", resourceCulture);
            }
        }
        
        internal static string Desc_Parameter_PromptUser {
            get {
                return ResourceManager.GetString("Desc_Parameter_PromptUser", resourceCulture);
            }
        }
        
        internal static string Desc_Parameter_QueryCreated {
            get {
                return ResourceManager.GetString("Desc_Parameter_QueryCreated", resourceCulture);
            }
        }
        
        internal static string Desc_Parameter_Tag {
            get {
                return ResourceManager.GetString("Desc_Parameter_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_Parameter_Type {
            get {
                return ResourceManager.GetString("Desc_Parameter_Type", resourceCulture);
            }
        }
        
        internal static string Desc_Parameter_Value {
            get {
                return ResourceManager.GetString("Desc_Parameter_Value", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_Picture_ family.
        /// </summary>
        internal static string Desc_Picture {
            get {
                return ResourceManager.GetString("Desc_Picture", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_BackColor {
            get {
                return ResourceManager.GetString("Desc_Picture_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Border {
            get {
                return ResourceManager.GetString("Desc_Picture_Border", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_BringToFront {
            get {
                return ResourceManager.GetString("Desc_Picture_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_DataField {
            get {
                return ResourceManager.GetString("Desc_Picture_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Description {
            get {
                return ResourceManager.GetString("Desc_Picture_Description", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Draw {
            get {
                return ResourceManager.GetString("Desc_Picture_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_GetBounds {
            get {
                return ResourceManager.GetString("Desc_Picture_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Height {
            get {
                return ResourceManager.GetString("Desc_Picture_Height", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_HyperLink {
            get {
                return ResourceManager.GetString("Desc_Picture_HyperLink", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Image {
            get {
                return ResourceManager.GetString("Desc_Picture_Image", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Left {
            get {
                return ResourceManager.GetString("Desc_Picture_Left", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_LineColor {
            get {
                return ResourceManager.GetString("Desc_Picture_LineColor", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_LineStyle {
            get {
                return ResourceManager.GetString("Desc_Picture_LineStyle", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_LineWeight {
            get {
                return ResourceManager.GetString("Desc_Picture_LineWeight", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Location {
            get {
                return ResourceManager.GetString("Desc_Picture_Location", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Name {
            get {
                return ResourceManager.GetString("Desc_Picture_Name", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_PictureAlignment {
            get {
                return ResourceManager.GetString("Desc_Picture_PictureAlignment", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_ResetImage {
            get {
                return ResourceManager.GetString("Desc_Picture_ResetImage", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_SendToBack {
            get {
                return ResourceManager.GetString("Desc_Picture_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_SetBounds {
            get {
                return ResourceManager.GetString("Desc_Picture_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Size {
            get {
                return ResourceManager.GetString("Desc_Picture_Size", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_SizeMode {
            get {
                return ResourceManager.GetString("Desc_Picture_SizeMode", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Tag {
            get {
                return ResourceManager.GetString("Desc_Picture_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Title {
            get {
                return ResourceManager.GetString("Desc_Picture_Title", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Top {
            get {
                return ResourceManager.GetString("Desc_Picture_Top", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Visible {
            get {
                return ResourceManager.GetString("Desc_Picture_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_Picture_Width {
            get {
                return ResourceManager.GetString("Desc_Picture_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_ReportFooter_ family.
        /// </summary>
        internal static string Desc_ReportFooter {
            get {
                return ResourceManager.GetString("Desc_ReportFooter", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_AddBookmark {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_AddBookmark", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_AfterPrint {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_AfterPrint", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_BackColor {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_BeforePrint {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_BeforePrint", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_CanGrow {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_CanShrink {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_ControlAdded {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_ControlAdded", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_ControlRemoved {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_ControlRemoved", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_Controls {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_Controls", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_Format {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_Format", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_Height {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_Height", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_KeepTogether {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_KeepTogether", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_NewPage {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_NewPage", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_PrintAtBottom {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_PrintAtBottom", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_Tag {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_Type {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_Type", resourceCulture);
            }
        }
        
        internal static string Desc_ReportFooter_Visible {
            get {
                return ResourceManager.GetString("Desc_ReportFooter_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_ReportHeader_ family.
        /// </summary>
        internal static string Desc_ReportHeader {
            get {
                return ResourceManager.GetString("Desc_ReportHeader", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_AddBookmark {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_AddBookmark", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_AfterPrint {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_AfterPrint", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_BackColor {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_BeforePrint {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_BeforePrint", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_CanGrow {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_CanShrink {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_ControlAdded {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_ControlAdded", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_ControlRemoved {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_ControlRemoved", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_Controls {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_Controls", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_Format {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_Format", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_Height {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_Height", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_NewPage {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_NewPage", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_Tag {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_Type {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_Type", resourceCulture);
            }
        }
        
        internal static string Desc_ReportHeader_Visible {
            get {
                return ResourceManager.GetString("Desc_ReportHeader_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_ReportInfo_ family.
        /// </summary>
        internal static string Desc_ReportInfo {
            get {
                return ResourceManager.GetString("Desc_ReportInfo", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Alignment {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Alignment", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_BackColor {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Border {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Border", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_BringToFront {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_CanGrow {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_CanShrink {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_ClassName {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_ClassName", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_DataField {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Date {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Date", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Draw {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Font {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Font", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_ForeColor {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_ForeColor", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_FormatString {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_FormatString", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_GetBounds {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Height {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Height", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Left {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Left", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Location {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Location", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_MultiLine {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_MultiLine", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Name {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Name", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_RightToLeft {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_RightToLeft", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_SendToBack {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_SetBounds {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Size {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Size", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Style {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Style", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_SummaryGroup {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_SummaryGroup", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_SummaryRunning {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_SummaryRunning", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Tag {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Text {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Text", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Top {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Top", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_VerticalAlignment {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_VerticalAlignment", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Visible {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_Width {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_Width", resourceCulture);
            }
        }
        
        internal static string Desc_ReportInfo_WrapMode {
            get {
                return ResourceManager.GetString("Desc_ReportInfo_WrapMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_RichTextBox_ family. Its RTF key is all upper case and must be matched
        /// exactly.
        /// </summary>
        internal static string Desc_RichTextBox {
            get {
                return ResourceManager.GetString("Desc_RichTextBox", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_AutoReplaceFields {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_AutoReplaceFields", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_BackColor {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Border {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Border", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_BringToFront {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_BulletIndent {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_BulletIndent", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_CanGrow {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_CanShrink {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Clear {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Clear", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_DataField {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Draw {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Find {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Find", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Font {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Font", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_ForeColor {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_ForeColor", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_GetBounds {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Height {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Height", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_InsertField {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_InsertField", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Left {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Left", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_LoadFile {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_LoadFile", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Location {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Location", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_MaxLength {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_MaxLength", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Multiline {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Multiline", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Name {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Name", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_ReplaceField {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_ReplaceField", resourceCulture);
            }
        }
        
        /// <summary>
        /// Upper-case key. A table entry spelled Rtf or rtf would not be found.
        /// </summary>
        internal static string Desc_RichTextBox_RTF {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_RTF", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectedText {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectedText", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionAlignment {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionAlignment", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionBackColor {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionBackColor", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionBullet {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionBullet", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionCharOffset {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionCharOffset", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionColor {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionColor", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionFont {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionFont", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionHangingIndent {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionHangingIndent", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionIndent {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionIndent", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionLength {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionLength", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionProtected {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionProtected", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionRightIndent {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionRightIndent", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SelectionStart {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SelectionStart", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SendToBack {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_SetBounds {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Size {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Size", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Tag {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Text {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Text", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Top {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Top", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Visible {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_RichTextBox_Width {
            get {
                return ResourceManager.GetString("Desc_RichTextBox_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Desc_Section and its members, a separate set of keys from the specific section families
        /// above.
        /// </summary>
        internal static string Desc_Section {
            get {
                return ResourceManager.GetString("Desc_Section", resourceCulture);
            }
        }
        
        internal static string Desc_Section_AddBookmark {
            get {
                return ResourceManager.GetString("Desc_Section_AddBookmark", resourceCulture);
            }
        }
        
        internal static string Desc_Section_AfterPrint {
            get {
                return ResourceManager.GetString("Desc_Section_AfterPrint", resourceCulture);
            }
        }
        
        internal static string Desc_Section_BackColor {
            get {
                return ResourceManager.GetString("Desc_Section_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_Section_BeforePrint {
            get {
                return ResourceManager.GetString("Desc_Section_BeforePrint", resourceCulture);
            }
        }
        
        internal static string Desc_Section_CanGrow {
            get {
                return ResourceManager.GetString("Desc_Section_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_Section_CanShrink {
            get {
                return ResourceManager.GetString("Desc_Section_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_Section_ControlAdded {
            get {
                return ResourceManager.GetString("Desc_Section_ControlAdded", resourceCulture);
            }
        }
        
        internal static string Desc_Section_ControlRemoved {
            get {
                return ResourceManager.GetString("Desc_Section_ControlRemoved", resourceCulture);
            }
        }
        
        internal static string Desc_Section_Controls {
            get {
                return ResourceManager.GetString("Desc_Section_Controls", resourceCulture);
            }
        }
        
        internal static string Desc_Section_CurrentLocation {
            get {
                return ResourceManager.GetString("Desc_Section_CurrentLocation", resourceCulture);
            }
        }
        
        /// <summary>
        /// An error-message key inside the Desc_Section_ family. It is looked up like the
        /// description next to it.
        /// </summary>
        internal static string Desc_Section_CurrentLocation_ErrorMessage {
            get {
                return ResourceManager.GetString("Desc_Section_CurrentLocation_ErrorMessage", resourceCulture);
            }
        }
        
        internal static string Desc_Section_Format {
            get {
                return ResourceManager.GetString("Desc_Section_Format", resourceCulture);
            }
        }
        
        internal static string Desc_Section_Height {
            get {
                return ResourceManager.GetString("Desc_Section_Height", resourceCulture);
            }
        }
        
        internal static string Desc_Section_Tag {
            get {
                return ResourceManager.GetString("Desc_Section_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_Section_Type {
            get {
                return ResourceManager.GetString("Desc_Section_Type", resourceCulture);
            }
        }
        
        internal static string Desc_Section_Visible {
            get {
                return ResourceManager.GetString("Desc_Section_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_Shape_ family.
        /// </summary>
        internal static string Desc_Shape {
            get {
                return ResourceManager.GetString("Desc_Shape", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_BackColor {
            get {
                return ResourceManager.GetString("Desc_Shape_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_BackgroundPattern {
            get {
                return ResourceManager.GetString("Desc_Shape_BackgroundPattern", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_BackStyle {
            get {
                return ResourceManager.GetString("Desc_Shape_BackStyle", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Border {
            get {
                return ResourceManager.GetString("Desc_Shape_Border", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_BringToFront {
            get {
                return ResourceManager.GetString("Desc_Shape_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Draw {
            get {
                return ResourceManager.GetString("Desc_Shape_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_GetBounds {
            get {
                return ResourceManager.GetString("Desc_Shape_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_GradientStyle {
            get {
                return ResourceManager.GetString("Desc_Shape_GradientStyle", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Height {
            get {
                return ResourceManager.GetString("Desc_Shape_Height", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Left {
            get {
                return ResourceManager.GetString("Desc_Shape_Left", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_LineColor {
            get {
                return ResourceManager.GetString("Desc_Shape_LineColor", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_LineStyle {
            get {
                return ResourceManager.GetString("Desc_Shape_LineStyle", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_LineWeight {
            get {
                return ResourceManager.GetString("Desc_Shape_LineWeight", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Location {
            get {
                return ResourceManager.GetString("Desc_Shape_Location", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Name {
            get {
                return ResourceManager.GetString("Desc_Shape_Name", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_RoundingRadius {
            get {
                return ResourceManager.GetString("Desc_Shape_RoundingRadius", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_SendToBack {
            get {
                return ResourceManager.GetString("Desc_Shape_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_SetBounds {
            get {
                return ResourceManager.GetString("Desc_Shape_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Style {
            get {
                return ResourceManager.GetString("Desc_Shape_Style", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Tag {
            get {
                return ResourceManager.GetString("Desc_Shape_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Top {
            get {
                return ResourceManager.GetString("Desc_Shape_Top", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Visible {
            get {
                return ResourceManager.GetString("Desc_Shape_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_Shape_Width {
            get {
                return ResourceManager.GetString("Desc_Shape_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_SubReport_ family.
        /// </summary>
        internal static string Desc_SubReport {
            get {
                return ResourceManager.GetString("Desc_SubReport", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Border {
            get {
                return ResourceManager.GetString("Desc_SubReport_Border", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_BringToFront {
            get {
                return ResourceManager.GetString("Desc_SubReport_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_CanGrow {
            get {
                return ResourceManager.GetString("Desc_SubReport_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_CanShrink {
            get {
                return ResourceManager.GetString("Desc_SubReport_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_DataField {
            get {
                return ResourceManager.GetString("Desc_SubReport_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Draw {
            get {
                return ResourceManager.GetString("Desc_SubReport_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_GetBounds {
            get {
                return ResourceManager.GetString("Desc_SubReport_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Height {
            get {
                return ResourceManager.GetString("Desc_SubReport_Height", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Left {
            get {
                return ResourceManager.GetString("Desc_SubReport_Left", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Location {
            get {
                return ResourceManager.GetString("Desc_SubReport_Location", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Name {
            get {
                return ResourceManager.GetString("Desc_SubReport_Name", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Report {
            get {
                return ResourceManager.GetString("Desc_SubReport_Report", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_ReportName {
            get {
                return ResourceManager.GetString("Desc_SubReport_ReportName", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_SendToBack {
            get {
                return ResourceManager.GetString("Desc_SubReport_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_SetBounds {
            get {
                return ResourceManager.GetString("Desc_SubReport_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Size {
            get {
                return ResourceManager.GetString("Desc_SubReport_Size", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Tag {
            get {
                return ResourceManager.GetString("Desc_SubReport_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Top {
            get {
                return ResourceManager.GetString("Desc_SubReport_Top", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Visible {
            get {
                return ResourceManager.GetString("Desc_SubReport_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_SubReport_Width {
            get {
                return ResourceManager.GetString("Desc_SubReport_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Start of the Desc_TextBox_ family, the last Desc_ group in the class.
        /// </summary>
        internal static string Desc_TextBox {
            get {
                return ResourceManager.GetString("Desc_TextBox", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Alignment {
            get {
                return ResourceManager.GetString("Desc_TextBox_Alignment", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_BackColor {
            get {
                return ResourceManager.GetString("Desc_TextBox_BackColor", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Border {
            get {
                return ResourceManager.GetString("Desc_TextBox_Border", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_BringToFront {
            get {
                return ResourceManager.GetString("Desc_TextBox_BringToFront", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_CanGrow {
            get {
                return ResourceManager.GetString("Desc_TextBox_CanGrow", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_CanShrink {
            get {
                return ResourceManager.GetString("Desc_TextBox_CanShrink", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_CharacterSpacing {
            get {
                return ResourceManager.GetString("Desc_TextBox_CharacterSpacing", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_ClassName {
            get {
                return ResourceManager.GetString("Desc_TextBox_ClassName", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_CountNullValues {
            get {
                return ResourceManager.GetString("Desc_TextBox_CountNullValues", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_DataField {
            get {
                return ResourceManager.GetString("Desc_TextBox_DataField", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_DistinctField {
            get {
                return ResourceManager.GetString("Desc_TextBox_DistinctField", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Draw {
            get {
                return ResourceManager.GetString("Desc_TextBox_Draw", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Font {
            get {
                return ResourceManager.GetString("Desc_TextBox_Font", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_ForeColor {
            get {
                return ResourceManager.GetString("Desc_TextBox_ForeColor", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_GetBounds {
            get {
                return ResourceManager.GetString("Desc_TextBox_GetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Height {
            get {
                return ResourceManager.GetString("Desc_TextBox_Height", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_HyperLink {
            get {
                return ResourceManager.GetString("Desc_TextBox_HyperLink", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Justify {
            get {
                return ResourceManager.GetString("Desc_TextBox_Justify", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Left {
            get {
                return ResourceManager.GetString("Desc_TextBox_Left", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_LineSpacing {
            get {
                return ResourceManager.GetString("Desc_TextBox_LineSpacing", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Location {
            get {
                return ResourceManager.GetString("Desc_TextBox_Location", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_MultiLine {
            get {
                return ResourceManager.GetString("Desc_TextBox_MultiLine", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Name {
            get {
                return ResourceManager.GetString("Desc_TextBox_Name", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_OutputFormat {
            get {
                return ResourceManager.GetString("Desc_TextBox_OutputFormat", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Padding {
            get {
                return ResourceManager.GetString("Desc_TextBox_Padding", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_RightToLeft {
            get {
                return ResourceManager.GetString("Desc_TextBox_RightToLeft", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_SendToBack {
            get {
                return ResourceManager.GetString("Desc_TextBox_SendToBack", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_SetBounds {
            get {
                return ResourceManager.GetString("Desc_TextBox_SetBounds", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_ShrinkToFit {
            get {
                return ResourceManager.GetString("Desc_TextBox_ShrinkToFit", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Size {
            get {
                return ResourceManager.GetString("Desc_TextBox_Size", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Style {
            get {
                return ResourceManager.GetString("Desc_TextBox_Style", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_SummaryFunc {
            get {
                return ResourceManager.GetString("Desc_TextBox_SummaryFunc", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_SummaryGroup {
            get {
                return ResourceManager.GetString("Desc_TextBox_SummaryGroup", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_SummaryRunning {
            get {
                return ResourceManager.GetString("Desc_TextBox_SummaryRunning", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_SummaryType {
            get {
                return ResourceManager.GetString("Desc_TextBox_SummaryType", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Tag {
            get {
                return ResourceManager.GetString("Desc_TextBox_Tag", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Text {
            get {
                return ResourceManager.GetString("Desc_TextBox_Text", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Top {
            get {
                return ResourceManager.GetString("Desc_TextBox_Top", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Value {
            get {
                return ResourceManager.GetString("Desc_TextBox_Value", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_VerticalAlignment {
            get {
                return ResourceManager.GetString("Desc_TextBox_VerticalAlignment", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_VerticalText {
            get {
                return ResourceManager.GetString("Desc_TextBox_VerticalText", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Visible {
            get {
                return ResourceManager.GetString("Desc_TextBox_Visible", resourceCulture);
            }
        }
        
        internal static string Desc_TextBox_Width {
            get {
                return ResourceManager.GetString("Desc_TextBox_Width", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last Desc_ entry. The remaining properties are messages, display names and defaults
        /// outside the Desc_ scheme.
        /// </summary>
        internal static string Desc_TextBox_WrapMode {
            get {
                return ResourceManager.GetString("Desc_TextBox_WrapMode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads its own key. Any name inserted into the message is supplied by the caller, since
        /// this property returns the stored text unchanged.
        /// </summary>
        internal static string DuplicateComponentNameException {
            get {
                return ResourceManager.GetString("DuplicateComponentNameException", resourceCulture);
            }
        }
        
        internal static string ErrBarcodeFit {
            get {
                return ResourceManager.GetString("ErrBarcodeFit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Upper-case key with underscores, unlike most keys here. It must keep exactly this
        /// spelling.
        /// </summary>
        internal static string ERROR_INVALID_CULTURE {
            get {
                return ResourceManager.GetString("ERROR_INVALID_CULTURE", resourceCulture);
            }
        }
        
        /// <summary>
        /// A short key. It is read like all the others.
        /// </summary>
        internal static string Html {
            get {
                return ResourceManager.GetString("Html", resourceCulture);
            }
        }
        
        /// <summary>
        /// The x64 and x86 texts are separate keys, and choosing between them is left to the
        /// caller.
        /// </summary>
        internal static string InteropNotLoaded_x64 {
            get {
                return ResourceManager.GetString("InteropNotLoaded_x64", resourceCulture);
            }
        }
        
        internal static string InteropNotLoaded_x86 {
            get {
                return ResourceManager.GetString("InteropNotLoaded_x86", resourceCulture);
            }
        }
        
        internal static string LabelDisplayName {
            get {
                return ResourceManager.GetString("LabelDisplayName", resourceCulture);
            }
        }
        
        internal static string LineDisplayName {
            get {
                return ResourceManager.GetString("LineDisplayName", resourceCulture);
            }
        }
        
        internal static string LineLocationException {
            get {
                return ResourceManager.GetString("LineLocationException", resourceCulture);
            }
        }
        
        internal static string LineWeightException {
            get {
                return ResourceManager.GetString("LineWeightException", resourceCulture);
            }
        }
        
        internal static string MasterReportException {
            get {
                return ResourceManager.GetString("MasterReportException", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from Desc_MinCondenseRate above. Each key can be translated independently.
        /// </summary>
        internal static string MinCondenseRate_ValidationError {
            get {
                return ResourceManager.GetString("MinCondenseRate_ValidationError", resourceCulture);
            }
        }
        
        /// <summary>
        /// Pairs by name with Desc_Barcode_NWRatio, but only the key spelling connects them.
        /// </summary>
        internal static string NWRatioOutOfRange {
            get {
                return ResourceManager.GetString("NWRatioOutOfRange", resourceCulture);
            }
        }
        
        internal static string OleObjectDisplayName {
            get {
                return ResourceManager.GetString("OleObjectDisplayName", resourceCulture);
            }
        }
        
        internal static string OleObjectException1 {
            get {
                return ResourceManager.GetString("OleObjectException1", resourceCulture);
            }
        }
        
        internal static string OleObjectException2 {
            get {
                return ResourceManager.GetString("OleObjectException2", resourceCulture);
            }
        }
        
        internal static string PageBreakDisplayName {
            get {
                return ResourceManager.GetString("PageBreakDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The PageSettings_Default keys return margins, gutter and mirror flag as text. A
        /// culture-specific table can override any of them for that culture.
        /// </summary>
        internal static string PageSettings_DefaultBottomMargin {
            get {
                return ResourceManager.GetString("PageSettings_DefaultBottomMargin", resourceCulture);
            }
        }
        
        internal static string PageSettings_DefaultGutter {
            get {
                return ResourceManager.GetString("PageSettings_DefaultGutter", resourceCulture);
            }
        }
        
        internal static string PageSettings_DefaultLeftMargin {
            get {
                return ResourceManager.GetString("PageSettings_DefaultLeftMargin", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returned as a string, not a bool. The caller decides how to interpret it.
        /// </summary>
        internal static string PageSettings_DefaultMirrorMargins {
            get {
                return ResourceManager.GetString("PageSettings_DefaultMirrorMargins", resourceCulture);
            }
        }
        
        internal static string PageSettings_DefaultRightMargin {
            get {
                return ResourceManager.GetString("PageSettings_DefaultRightMargin", resourceCulture);
            }
        }
        
        internal static string PageSettings_DefaultTopMargin {
            get {
                return ResourceManager.GetString("PageSettings_DefaultTopMargin", resourceCulture);
            }
        }
        
        /// <summary>
        /// PageSettingsException1 through 3 are independent keys.
        /// </summary>
        internal static string PageSettingsException1 {
            get {
                return ResourceManager.GetString("PageSettingsException1", resourceCulture);
            }
        }
        
        internal static string PageSettingsException2 {
            get {
                return ResourceManager.GetString("PageSettingsException2", resourceCulture);
            }
        }
        
        internal static string PageSettingsException3 {
            get {
                return ResourceManager.GetString("PageSettingsException3", resourceCulture);
            }
        }
        
        internal static string ParametersIncorrect {
            get {
                return ResourceManager.GetString("ParametersIncorrect", resourceCulture);
            }
        }
        
        internal static string ParametersTitle {
            get {
                return ResourceManager.GetString("ParametersTitle", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key starts with a lower-case p, and it must match exactly because lookups are
        /// case-sensitive.
        /// </summary>
        internal static string pDeclaration_null_Exception {
            get {
                return ResourceManager.GetString("pDeclaration_null_Exception", resourceCulture);
            }
        }
        
        internal static string PictureDisplayName {
            get {
                return ResourceManager.GetString("PictureDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// ProcessReportException1 and 2 are independent keys.
        /// </summary>
        internal static string ProcessReportException1 {
            get {
                return ResourceManager.GetString("ProcessReportException1", resourceCulture);
            }
        }
        
        internal static string ProcessReportException2 {
            get {
                return ResourceManager.GetString("ProcessReportException2", resourceCulture);
            }
        }
        
        internal static string QueryCreateParameterCannotRemove {
            get {
                return ResourceManager.GetString("QueryCreateParameterCannotRemove", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four QuietZone...OutOfRange keys each return their own text. No range check happens
        /// in this class.
        /// </summary>
        internal static string QuietZoneBottomOutOfRange {
            get {
                return ResourceManager.GetString("QuietZoneBottomOutOfRange", resourceCulture);
            }
        }
        
        internal static string QuietZoneLeftOutOfRange {
            get {
                return ResourceManager.GetString("QuietZoneLeftOutOfRange", resourceCulture);
            }
        }
        
        internal static string QuietZoneRightOutOfRange {
            get {
                return ResourceManager.GetString("QuietZoneRightOutOfRange", resourceCulture);
            }
        }
        
        internal static string QuietZoneTopOutOfRange {
            get {
                return ResourceManager.GetString("QuietZoneTopOutOfRange", resourceCulture);
            }
        }
        
        /// <summary>
        /// The RepeatToFill_ keys are four independent messages. RepeatToFill_Newpage uses a
        /// lower-case p, while the section descriptions use NewPage.
        /// </summary>
        internal static string RepeatToFill_EnabledPageBreak {
            get {
                return ResourceManager.GetString("RepeatToFill_EnabledPageBreak", resourceCulture);
            }
        }
        
        internal static string RepeatToFill_NewColumn {
            get {
                return ResourceManager.GetString("RepeatToFill_NewColumn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Lower-case p in the key. A table entry named with NewPage would not be found here.
        /// </summary>
        internal static string RepeatToFill_Newpage {
            get {
                return ResourceManager.GetString("RepeatToFill_Newpage", resourceCulture);
            }
        }
        
        internal static string RepeatToFill_SubReport {
            get {
                return ResourceManager.GetString("RepeatToFill_SubReport", resourceCulture);
            }
        }
        
        internal static string ReportInfoDisplayName {
            get {
                return ResourceManager.GetString("ReportInfoDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returned raw, and any placeholders are left unfilled. If a caller passes it to
        /// string.Format and a table's text uses an index beyond the arguments supplied, that call
        /// throws FormatException.
        /// </summary>
        internal static string ReportScriptCompileErrorDetailedFormat {
            get {
                return ResourceManager.GetString("ReportScriptCompileErrorDetailedFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same handling as the detailed variant above: raw text with placeholders filled
        /// elsewhere.
        /// </summary>
        internal static string ReportScriptCompileErrorFormat {
            get {
                return ResourceManager.GetString("ReportScriptCompileErrorFormat", resourceCulture);
            }
        }
        
        internal static string RichTextBoxDisplayName {
            get {
                return ResourceManager.GetString("RichTextBoxDisplayName", resourceCulture);
            }
        }
        
        internal static string RoundingRadiusException {
            get {
                return ResourceManager.GetString("RoundingRadiusException", resourceCulture);
            }
        }
        
        /// <summary>
        /// RptFieldsException1 through 3 are independent keys.
        /// </summary>
        internal static string RptFieldsException1 {
            get {
                return ResourceManager.GetString("RptFieldsException1", resourceCulture);
            }
        }
        
        internal static string RptFieldsException2 {
            get {
                return ResourceManager.GetString("RptFieldsException2", resourceCulture);
            }
        }
        
        internal static string RptFieldsException3 {
            get {
                return ResourceManager.GetString("RptFieldsException3", resourceCulture);
            }
        }
        
        /// <summary>
        /// RTFDecoderException1 through 3 are independent keys.
        /// </summary>
        internal static string RTFDecoderException1 {
            get {
                return ResourceManager.GetString("RTFDecoderException1", resourceCulture);
            }
        }
        
        internal static string RTFDecoderException2 {
            get {
                return ResourceManager.GetString("RTFDecoderException2", resourceCulture);
            }
        }
        
        internal static string RTFDecoderException3 {
            get {
                return ResourceManager.GetString("RTFDecoderException3", resourceCulture);
            }
        }
        
        internal static string ScriptCompilationFailed {
            get {
                return ResourceManager.GetString("ScriptCompilationFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// A format-style entry returned unformatted. Any placeholder indexes in a translated table
        /// must match what its caller passes.
        /// </summary>
        internal static string ScriptCompileErrorInAddedItemFormat {
            get {
                return ResourceManager.GetString("ScriptCompileErrorInAddedItemFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returned unformatted, like the other ...Format keys.
        /// </summary>
        internal static string ScriptCompileErrorInControlExpressionFormat {
            get {
                return ResourceManager.GetString("ScriptCompileErrorInControlExpressionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        /// SectionException1 through 9 are independent keys, followed by the separate
        /// SectionHeightException.
        /// </summary>
        internal static string SectionException1 {
            get {
                return ResourceManager.GetString("SectionException1", resourceCulture);
            }
        }
        
        internal static string SectionException2 {
            get {
                return ResourceManager.GetString("SectionException2", resourceCulture);
            }
        }
        
        internal static string SectionException3 {
            get {
                return ResourceManager.GetString("SectionException3", resourceCulture);
            }
        }
        
        internal static string SectionException4 {
            get {
                return ResourceManager.GetString("SectionException4", resourceCulture);
            }
        }
        
        internal static string SectionException5 {
            get {
                return ResourceManager.GetString("SectionException5", resourceCulture);
            }
        }
        
        internal static string SectionException6 {
            get {
                return ResourceManager.GetString("SectionException6", resourceCulture);
            }
        }
        
        internal static string SectionException7 {
            get {
                return ResourceManager.GetString("SectionException7", resourceCulture);
            }
        }
        
        internal static string SectionException8 {
            get {
                return ResourceManager.GetString("SectionException8", resourceCulture);
            }
        }
        
        internal static string SectionException9 {
            get {
                return ResourceManager.GetString("SectionException9", resourceCulture);
            }
        }
        
        internal static string SectionHeightException {
            get {
                return ResourceManager.GetString("SectionHeightException", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returned raw. Any name inserted into it is supplied by the caller.
        /// </summary>
        internal static string SectionReportNameIsNotValidFormat {
            get {
                return ResourceManager.GetString("SectionReportNameIsNotValidFormat", resourceCulture);
            }
        }
        
        internal static string ShapeDisplayName {
            get {
                return ResourceManager.GetString("ShapeDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// StyleException1 through 7 are independent keys.
        /// </summary>
        internal static string StyleException1 {
            get {
                return ResourceManager.GetString("StyleException1", resourceCulture);
            }
        }
        
        internal static string StyleException2 {
            get {
                return ResourceManager.GetString("StyleException2", resourceCulture);
            }
        }
        
        internal static string StyleException3 {
            get {
                return ResourceManager.GetString("StyleException3", resourceCulture);
            }
        }
        
        internal static string StyleException4 {
            get {
                return ResourceManager.GetString("StyleException4", resourceCulture);
            }
        }
        
        internal static string StyleException5 {
            get {
                return ResourceManager.GetString("StyleException5", resourceCulture);
            }
        }
        
        internal static string StyleException6 {
            get {
                return ResourceManager.GetString("StyleException6", resourceCulture);
            }
        }
        
        internal static string StyleException7 {
            get {
                return ResourceManager.GetString("StyleException7", resourceCulture);
            }
        }
        
        internal static string SubReportDisplayName {
            get {
                return ResourceManager.GetString("SubReportDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reads its own key. It is unrelated to the Desc_SubReport_ entries except by name.
        /// </summary>
        internal static string SubreportNotFoundException {
            get {
                return ResourceManager.GetString("SubreportNotFoundException", resourceCulture);
            }
        }
        
        internal static string TextBoxDisplayName {
            get {
                return ResourceManager.GetString("TextBoxDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns text only. No timeout is measured or enforced here.
        /// </summary>
        internal static string TileProviderTimeoutException {
            get {
                return ResourceManager.GetString("TileProviderTimeoutException", resourceCulture);
            }
        }
        
        /// <summary>
        /// UnrecognizedFileFormat and UnrecognizedReportDefinition are separate keys with separate
        /// texts.
        /// </summary>
        internal static string UnrecognizedFileFormat {
            get {
                return ResourceManager.GetString("UnrecognizedFileFormat", resourceCulture);
            }
        }
        
        internal static string UnrecognizedReportDefinition {
            get {
                return ResourceManager.GetString("UnrecognizedReportDefinition", resourceCulture);
            }
        }
        
        internal static string WPFormatterException1 {
            get {
                return ResourceManager.GetString("WPFormatterException1", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last property in the class. New keys can be added as further properties of the same
        /// shape, each passing its own key and resourceCulture.
        /// </summary>
        internal static string WPPieceTableException1 {
            get {
                return ResourceManager.GetString("WPPieceTableException1", resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
