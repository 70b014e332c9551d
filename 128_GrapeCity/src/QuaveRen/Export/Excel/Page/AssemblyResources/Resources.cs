/*
 * Supplies localized strings for the Excel page export by looking up resource entries whose names
 * are the ResourceKey member names. A single ResourceManager built from the Resources type is
 * created lazily under a lock and shared by every caller. GetString fetches a value for the
 * current UI culture, and its overload formats that value with arguments. The static properties
 * are shortcuts for some of the keys.
 */
using System.Globalization;
using System.Resources;
using System.Threading;

namespace GrapeCity.QuaveRen.Export.Excel.Page.AssemblyResources
{
    /// <exclude/>
    internal class Resources
    {
        #region Resource Keys
        /// <summary>
        /// Each member name is the resource entry name, because GetString looks up key.ToString(),
        /// so renaming a member changes which entry is read.
        /// </summary>
        internal enum ResourceKey
        {
            InvalidStreamErrorMessage,
            InvalidPrimaryStreamInfoErrorMessage,
            MissingTemplateFileErrorFormat,
            Desc_Template,
            Desc_ReadOnlyRecommended,
            Desc_ProtectWorkbookPassword,
            SaveDialogFilter,
            OpenTemplateDialogTitle,
            OpenTemplateDialogFilter,
            TemplateName,
            ReadOnlyRecommendedName,
            ProtectWorkbookPasswordName,

        PaperWidthName,
        Desc_PaperWidth,
        PaperHeightName,
        Desc_PaperHeight,

        TooManyRowsMessage,
        Desc_UseDefaultPalette,
        UseDefaultPaletteName,

        }
        #endregion

        /// <summary>
        /// The private constructor keeps the class from being instantiated, since every member is
        /// static.
        /// </summary>
        private Resources() {}

        private static readonly object synchRoot = new object();

        private static ResourceManager _stringsManager;
        private static ResourceManager StringsManager
        {
            get
            {
                // This is double-checked locking: the outer check skips the lock once the manager
                // exists, and the inner check stops a thread that waited on the lock from building
                // a second manager.
                if (_stringsManager == null)
                {
                    lock (synchRoot)
                    {
                        if (_stringsManager == null)
                        {
                            var manager = new ResourceManager(typeof(Resources));
                            // The barrier makes sure the manager is fully constructed before it is
                            // published to the field, so a thread passing the unlocked check never
                            // sees a half-built object.
                            Thread.MemoryBarrier();
                            _stringsManager = manager;
                        }
                    }
                }
                return _stringsManager;
            }
        }

        public static string GetString(ResourceKey key)
        {
            string id = key.ToString();
            // The culture is read on every call, so a change to the thread's UI culture affects
            // the next lookup.
            return StringsManager.GetString(id, CultureInfo.CurrentUICulture);
        }

        public static string GetString(ResourceKey key, params object[] args)
        {
            string resourceFormat = GetString(key);
            // If the entry is missing, ResourceManager.GetString returns null and string.Format
            // then throws ArgumentNullException.
            return string.Format(CultureInfo.CurrentUICulture, resourceFormat, args);
        }

        #region Properties

        /// <summary>
        /// The properties cover only some keys; the Desc_ and Name keys are reached through
        /// GetString directly.
        /// </summary>
        public static string InvalidStreamErrorMessage
        {
            get { return GetString(ResourceKey.InvalidStreamErrorMessage); }
        }

        public static string InvalidPrimaryStreamInfoErrorMessage
        {
            get { return GetString(ResourceKey.InvalidPrimaryStreamInfoErrorMessage); }
        }

        /// <summary>
        /// This returns the raw pattern unformatted; the GetString overload with arguments fills
        /// its placeholders.
        /// </summary>
        public static string MissingTemplateFileErrorFormat
        {
            get { return GetString(ResourceKey.MissingTemplateFileErrorFormat); }
        }

        public static string SaveDialogFilter
        {
            get { return GetString(ResourceKey.SaveDialogFilter); }
        }

        public static string OpenTemplateDialogFilter
        {
            get { return GetString(ResourceKey.OpenTemplateDialogFilter); }
        }

        public static string OpenTemplateDialogTitle
        {
            get { return GetString(ResourceKey.OpenTemplateDialogTitle); }
        }
        
        public static string TooManyRowsMessage
        {
            get { return GetString(ResourceKey.TooManyRowsMessage); }
        }

        #endregion
    }
}
