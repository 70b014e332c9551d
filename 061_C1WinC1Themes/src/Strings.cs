using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace C1.Win.C1Themes
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public static class Strings
    {
        /// <summary>
        /// Set by the host before any string is looked up; the getters below do not read this
        /// field, they go through StringsManager.
        /// </summary>
        static System.Resources.ResourceManager _ResourceManager;
        /// <summary>
        /// Replacing the manager affects every caller that reads it, so set it once at startup
        /// rather than per lookup.
        /// </summary>
        public static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                return _ResourceManager;
            }
            set
            {
                _ResourceManager = value;
            }
        }

        /// <summary>
		/// Gets the current UI culture.
		/// </summary>
		public static CultureInfo UICulture { get { return CultureInfo.CurrentUICulture; } }

        /// <summary>
        /// Null = "Null"
        /// </summary>
        public static string Null
        {
            // GetCurrentMethod passes this getter's own method, so the lookup key comes from the
            // property, not from the text; renaming a property changes its key.
            get {
                // The literal is the fallback returned when no localised entry exists, so keep it
                // in step with the summary above.
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Null");
            }
        }

        /// <summary>
        /// Error = "Error"
        /// </summary>
        public static string Error {
            // Same pattern as Null: the key is this getter's method and the literal is the English
            // fallback.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Error");
            }
        }

        /// <summary>
        /// CanNotLoadBuiltinTheme = "Cannot load built-in theme [{0}].\r\n\r\nException:\r\n{1}\r\n\r\nInnerException:\r\n{2}"
        /// </summary>
        public static string CanNotLoadBuiltinTheme {
            // Callers format this with three arguments: the theme name, the exception and the
            // inner exception, in that order.
            get {
                // The embedded \r\n pairs lay the message out on separate lines; a translation
                // must keep {0} to {2} or string.Format will throw.
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot load built-in theme [{0}].\r\n\r\nException:\r\n{1}\r\n\r\nInnerException:\r\n{2}");
            }
        }

        /// <summary>
        /// CanNotLoadTheme = "Cannot load theme from file:\r\n{0}\r\nError:\r\n{1}."
        /// </summary>
        public static string CanNotLoadTheme {
            // Two placeholders: the file path as {0} and the error text as {1}.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot load theme from file:\r\n{0}\r\nError:\r\n{1}.");
            }
        }

        /// <summary>
        /// InvalidString = "String [{0}] does not represent an instance of type [{1}]."
        /// </summary>
        public static string InvalidString {
            // {0} is the rejected string and {1} the target type name.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "String [{0}] does not represent an instance of type [{1}].");
            }
        }

        /// <summary>
        /// InvalidType = "String [{0}] does not represent valid type."
        /// </summary>
        public static string InvalidType {
            // Only one placeholder, for the string that failed to resolve to a type.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "String [{0}] does not represent valid type.");
            }
        }

        /// <summary>
        /// CanNotWriteImageToStream= "Image [{0}] object cannot be saved to stream."
        /// </summary>
        public static string CanNotWriteImageToStream {
            // {0} names the image that failed to save to a stream.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Image [{0}] object cannot be saved to stream.");
            }
        }

        /// <summary>
        /// CanNotWriteIconToStream= "Icon [{0}] object cannot be saved to stream."
        /// </summary>
        public static string CanNotWriteIconToStream {
            // {0} names the icon that failed to save to a stream.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Icon [{0}] object cannot be saved to stream.");
            }
        }

        /// <summary>
        /// CanNotConvertToString= "Cannot convert value of type [{0}] to string."
        /// </summary>
        public static string CanNotConvertToString {
            // {0} is the type whose value could not be turned into text.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot convert value of type [{0}] to string.");
            }
        }

        /// <summary>
        /// ValueNotExists= "Value [{0}] does not exist."
        /// </summary>
        public static string ValueNotExists {
            // {0} is the missing value.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Value [{0}] does not exist.");
            }
        }

        /// <summary>
        /// InvalidReference= "Item [{0}] cannot reference [{1}]."
        /// </summary>
        public static string InvalidReference {
            // {0} is the referring item and {1} the item it may not reference.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Item [{0}] cannot reference [{1}].");
            }
        }

		/// <summary>
		/// ItemNotFound = "Item with name [{0}] not found."
		/// </summary>
		public static string ItemNotFound
		{
			// {0} is the name that was looked up and not found.
			get {
				return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Item with name [{0}] not found.");
			}
		}

		/// <summary>
		/// ItemAlreadyHasOwner = "The added item already has an owner."
		/// </summary>
		public static string ItemAlreadyHasOwner {
			// Has no placeholders, so it can be shown without formatting.
			get {
				return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The added item already has an owner.");
			}
		}

		/// <summary>
		/// ItemNameCanNotBeChanged = "Name of [{0}] cannot be changed."
		/// </summary>
		public static string ItemNameCanNotBeChanged {
			// {0} names the item whose name is fixed.
			get {
				return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Name of [{0}] cannot be changed.");
			}
		}

		/// <summary>
		/// ItemNameAlreadyExists = "Item names must be unique (an item with name [{0}] already exists)."
		/// </summary>
		public static string ItemNameAlreadyExists {
			// {0} is the duplicate name.
			get {
				return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Item names must be unique (an item with name [{0}] already exists).");
			}
		}

		/// <summary>
		/// ItemNameCanNotBeEmpty = "Item name cannot be empty."
		/// </summary>
		public static string ItemNameCanNotBeEmpty {
			// Has no placeholders.
			get {
				return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Item name cannot be empty.");
			}
		}

		/// <summary>
		/// InvalidItemName = "[{0}] is not a valid item name (must start with a letter or underscore, and may only contain alphanumeric characters or underscores)."
		/// </summary>
		public static string InvalidItemName {
			// The text states the naming rule; if the rule enforced elsewhere changes, this
			// message must change with it.
			get {
				return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "[{0}] is not a valid item name (must start with a letter or underscore, and may only contain alphanumeric characters or underscores).");
			}
		}

        /// <summary>
        /// CollectionCanNotBeModified = "Items of collection [{0}] cannot be modified."
        /// </summary>
        public static string CollectionCanNotBeModified {
            // {0} names the read-only collection.
            get {
                return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Items of collection [{0}] cannot be modified.");
            }
        }

        /// <summary>
        /// Strings used by <see cref="C1.Win.C1Themes.C1ThemeController"/> class.
        /// </summary>
        public static class C1ThemeController
        {
            /// <summary>
            /// SetThemeControlIsNull = "The control to theme is null."
            /// </summary>
            public static string SetThemeControlIsNull {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The control to theme is null.");
                }
            }

            /// <summary>
            /// SetThemeControlIsNotThemeable = "A theme cannot be applied to the {0} control."
            /// </summary>
            public static string SetThemeControlIsNotThemeable {
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "A theme cannot be applied to the {0} control.");
                }
            }

            /// <summary>
            /// NewerC1ThemesVersionRequired = "Theme can not be applied to {0} control it requires newer version of {1}.dll. Please download {2} version of {1}.dll."
            /// </summary>
            public static string NewerC1ThemesVersionRequired {
                // Nested-class strings still key on the getter's own method, so the same property
                // name here and in the outer class does not collide.
                get {
                    // Placeholders: {0} control, {1} assembly name without the .dll suffix, {2}
                    // version to download.
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Theme can not be applied to {0} control it requires newer version of {1}.dll. Please download {2} version of {1}.dll.");
                }
            }

            /// <summary>
            /// OldestC1ThemesVersionRequired = "Theme can not be applied to {0} control it requires old version of {1}.dll. Please update {2} control assembly or use {3} version of {1}.dll."
            /// </summary>
            public static string OldestC1ThemesVersionRequired {
                // Takes four arguments; {1} is reused twice, so the same assembly name fills both
                // spots.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Theme can not be applied to {0} control it requires old version of {1}.dll. Please update {2} control assembly or use {3} version of {1}.dll.");
                }
            }

            /// <summary>
            /// ThemeNameIsEmpty = "Theme cannot be registered its name is empty."
            /// </summary>
            public static string ThemeNameIsEmpty {
                // Has no placeholders.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Theme cannot be registered its name is empty.");
                }
            }

            /// <summary>
            /// ThemeIsUsed = "Theme [{0}] is used."
            /// </summary>
            public static string ThemeIsUsed {
                // {0} is the theme name that is still in use.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Theme [{0}] is used.");
                }
            }

            /// <summary>
            /// ThemeAlreadyRegistered = "Theme [{0}] already registered."
            /// </summary>
            public static string ThemeAlreadyRegistered {
                // {0} is the theme name already registered.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Theme [{0}] already registered.");
                }
            }

            /// <summary>
            /// ThemeNotFound = "Theme [{0}] not found."
            /// </summary>
            public static string ThemeNotFound {
                // {0} is the theme name that was not found.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Theme [{0}] not found.");
                }
            }

            /// <summary>
            /// ApplicationThemeCanNotBeDefault = "C1ThemeController.ApplicationTheme cannot be specified as default."
            /// </summary>
            public static string ApplicationThemeCanNotBeDefault {
                // Has no placeholders; the property path is fixed text.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "C1ThemeController.ApplicationTheme cannot be specified as default.");
                }
            }

            /// <summary>
            /// ApplicationThemeInvalid = "Theme \"{0}\" specified in application configuration file as application default theme cannot be used, error:\r\n{1}."
            /// </summary>
            public static string ApplicationThemeInvalid {
                // {0} is the configured theme name and {1} the error text; the escaped quotes
                // surround the name.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Theme \"{0}\" specified in application configuration file as application default theme cannot be used, error:\r\n{1}.");
                }
            }
        }

        /// <summary>
        /// Strings used by <see cref="C1Theme"/> class.
        /// </summary>
        public static class C1Theme
        {
            /// <summary>
            /// InvalidBlend = "ThemeBlend object cannot be converted to Blend object, it contains invalid data."
            /// </summary>
            public static string InvalidBlend {
                // Has no placeholders.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "ThemeBlend object cannot be converted to Blend object, it contains invalid data.");
                }
            }

            /// <summary>
            /// InvalidColorBlend = "ThemeColorBlend object cannot be converted to ColorBlend object, it contains invalid data."
            /// </summary>
            public static string InvalidColorBlend {
                // Has no placeholders.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "ThemeColorBlend object cannot be converted to ColorBlend object, it contains invalid data.");
                }
            }

            /// <summary>
            /// ThemePropValueNotSpecified = "Value of [{0}] property not specified."
            /// </summary>
            public static string ThemePropValueNotSpecified {
                // {0} is the property name with no value.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Value of [{0}] property not specified.");
                }
            }

            /// <summary>
            /// ThemeValueNotSpecified = "Value not specified."
            /// </summary>
            public static string ThemeValueNotSpecified {
                // Has no placeholders.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Value not specified.");
                }
            }

            /// <summary>
            /// ThemeXmlTooOld = "This version of theme XML is too old and currently is unsupported. Contact VelteNor support for details."
            /// </summary>
            public static string ThemeXmlTooOld {
                // Has no placeholders.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "This version of theme XML is too old and currently is unsupported. Contact VelteNor support for details.");
                }
            }

            /// <summary>
            /// ThemeXmlUnsupported = "This version of theme XML is unsupported by current {0} assembly, please download newer version of {0}.dll.\r\nMinimal version of assembly that can read current document is {1}."
            /// </summary>
            public static string ThemeXmlUnsupported {
                // {0} is the assembly name and {1} the lowest assembly version that can read the
                // document.
                get {
                    return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "This version of theme XML is unsupported by current {0} assembly, please download newer version of {0}.dll.\r\nMinimal version of assembly that can read current document is {1}.");
                }
            }
        }
    }
}
