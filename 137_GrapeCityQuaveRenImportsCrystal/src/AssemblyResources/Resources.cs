/*
 * Supplies the importer's localized warning texts. Each public method looks up a fixed key in the
 * resource set bound to this class, using the current UI culture, and fills any arguments into
 * that text's placeholders. One ResourceManager is created lazily under a lock and shared by every
 * call.
 */
namespace GrapeCity.QuaveRen.Imports.Crystal.AssemblyResources {
    using System;
    using System.Resources;
    using System.Globalization;
    
    internal class Resources {
        
        /// <summary>
        /// Lock object that guards the one-time creation of _stringsManager; nothing else locks on
        /// it.
        /// </summary>
        private static object synchRoot = new object();
        
        /// <summary>
        /// Stays null until StringsManager is first read, then holds the one shared manager for the
        /// life of the process.
        /// </summary>
        private static ResourceManager _stringsManager;
        
        /// <summary>
        /// Hide all constructors
        /// </summary>
        private Resources() {
        }
        
        /// <summary>
        /// Gets the strings resource manager
        /// </summary>
        private static ResourceManager StringsManager {
            get {
                // Double-checked locking. The outer test lets every read after the first skip the
                // lock. The inner test stops a thread that waited on the lock from building a
                // second manager.
                if (_stringsManager == null) {
                    lock (synchRoot) {
                        if (_stringsManager == null) {
                            // ResourceManager(Type) takes the resource base name from the type's
                            // full name and loads the resources from that type's assembly.
                            ResourceManager rm = new ResourceManager(typeof(Resources));
                            // The barrier stops the manager's construction from being reordered
                            // after its publication to the field. Without it, a thread passing the
                            // unlocked null test could see a partly built object.
                            System.Threading.Thread.MemoryBarrier();
                            _stringsManager = rm;
                        }
                    }
                }
                return _stringsManager;
            }
        }

        private static string GetString(string resourceName) {
            // ResourceManager.GetString falls back through parent cultures to the neutral
            // resources and returns null when the key exists nowhere.
            return StringsManager.GetString(resourceName, CultureInfo.CurrentUICulture);
        }
        
        private static string GetString(string resourceName, params object[] args) {
            string resource = GetString(resourceName);
            // Placeholders are filled positionally: a resource text "X {0} in {1}" with args
            // ("Line", "G1") gives "X Line in G1". A null resource text makes String.Format throw
            // ArgumentNullException.
            return String.Format(CultureInfo.CurrentUICulture, resource, args);
        }

        public static string ControlTypeReplacedWhileImporting(string controlType) {
            // The lookup key differs in case from the method name; the resource lookup is
            // case-sensitive, so the key must match the resource entry exactly as written.
            string resource = GetString("controlTypeReplacedWhileimporting", controlType);
            return resource;
        }

        public static string ControlTypeNotImported(string controlType) {
            string resource = GetString("controlTypeNotImported", controlType);
            return resource;
        }

        public static string SortOrderNotImported(string sortOrderType, string groupName) {
            string resource = GetString("sortOrderNotImported", sortOrderType, groupName);
            return resource;
        }

        public static string SortOrderNotFound(string groupName) {
            string resource = GetString("sortOrderNotFound", groupName);
            return resource;
        }

        public static string GroupNameFieldWarning(string groupName) {
            string resource = GetString("groupNameFieldWarning", groupName);
            return resource;
        }

        public static string GroupMismatch() {
            // With no extra arguments, overload resolution picks GetString(string), so no
            // formatting happens and any braces in the text stay as they are.
            string resource = GetString("groupMismatch");
            return resource;
        }

        public static string AreaSectionKindNotSupported(string kind) {
            string resource = GetString("areaSectionKindNotSupported", kind);
            return resource;
        }

        public static string UnderlineAndStrikeout(string name) {
            string resource = GetString("underlineAndStrikeout", name);
            return resource;
        }

        public static string BorderStyleNotRecognized(string name) {
            string resource = GetString("borderStyleNotRecognized", name);
            return resource;
        }

        public static string AlignmentNotSupported(string type, string name) {
            string resource = GetString("alignmentNotSupported", type, name);
            return resource;
        }

        public static string UnexpectedFieldFormat(string expression) {
            string resource = GetString("unexpectedFieldFormat", expression);
            return resource;
        }

        public static string FormulaNotFound(string formula) {
            string resource = GetString("formulaNotFound", formula);
            return resource;
        }

        public static string ReportNameDifference() {
            string resource = GetString("reportNameDifference");
            return resource;
        }

        public static string SpecialExpressionNotSupported(string specialExpression) {
            string resource = GetString("specialExpressionNotSupported", specialExpression);
            return resource;
        }

        public static string DataSourceKindNotSupported(string DataSourceKind, string reportObjectName) {
            // Argument order fixes placeholder meaning: {0} is the data source kind and {1} the
            // report object's name.
            string resource = GetString("dataSourceKindNotSupported", DataSourceKind, reportObjectName);
            return resource;
        }

        public static string SummaryOperationNotSupported(string summaryOperation) {
            string resource = GetString("summaryOperationNotSupported", summaryOperation);
            return resource;
        }

        public static string RunningFieldWarning(string expression) {
            string resource = GetString("runningFieldWarning", expression);
            return resource;
        }
    }
}
