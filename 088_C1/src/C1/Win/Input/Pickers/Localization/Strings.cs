/*
 * Supplies localizable text for the picker controls: captions, yes/no and on/off words, validation
 * errors, exception messages and colour-picker labels, grouped into nested static classes of
 * read-only properties. Each getter passes StringsManager its own MethodBase together with an
 * English fallback string, and every read calls StringsManager again because nothing is stored in
 * this class. Several messages are composite format strings with numbered placeholders, so callers
 * must fill them with string.Format before display. MiscStrings also offers an indexed lookup
 * whose key is built from a base name and a number.
 */
using System;
using System.Globalization;
using C1.Win.Localization;

namespace C1.Win.Input.Pickers.Localization
{
	/// <summary>
	/// Static and internal, so all picker code in the assembly shares one set of strings and one
	/// resource-manager slot.
	/// </summary>
	internal static class Strings
	{
		#region culture and resources

		/// <summary>
		/// A single static slot shared by every control in the process; assigning it through the
		/// property replaces it for all of them at once.
		/// </summary>
		static System.Resources.ResourceManager s_ResourceManager;

		/// <summary>
		/// Gets or sets the ResourceManager used for localization.
		/// </summary>
		public static System.Resources.ResourceManager ResourceManager
		{
			// Returns whatever was last assigned, which is null until some caller sets it.
			get { return s_ResourceManager; }
			set { s_ResourceManager = value; }
		}

		/// <summary>
		/// Gets or sets the culture used to localize control.
		/// </summary>
		public static CultureInfo UICulture
		{
			// Reads CultureInfo.CurrentUICulture on every call, so a change to the thread's UI
			// culture shows up on the next read; the property has no setter.
			get { return CultureInfo.CurrentUICulture; }
		}
		#endregion

		#region Static Strings

		/// <summary>
		/// General-purpose words that do not belong to a single control.
		/// </summary>
		public static class MiscStrings
		{
			/// <summary>
			/// Each getter hands over System.Reflection.MethodBase.GetCurrentMethod(), which is the
			/// getter itself, so renaming a property changes the method passed to the lookup; the
			/// literal is the fallback text.
			/// </summary>
			public static string StrEmptyPlaceholderName
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Empty");
				}
			}

			/// <summary>
			/// The Yes/No and On/Off pairs below share a StrFormat prefix, with the suffix after
			/// the underscore naming the word returned.
			/// </summary>
			public static string StrFormatYesNo_Yes
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Yes");
				}
			}
			public static string StrFormatYesNo_No
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "No");
				}
			}
			public static string StrFormatOnOff_On
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "On");
				}
			}
			public static string StrFormatOnOff_Off
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Off");
				}
			}
			/// <summary>
			/// Looks up a string by a composed key rather than by calling method, so one method
			/// serves any number of indexed entries; defaultValue is passed on as the fallback.
			/// </summary>
			public static string GetString(string baseName, int index, string defaultValue)
			{
				// Builds the key with string.Format; for example, baseName "StrFormatYesNo" and
				// index 1 give "MiscStrings.StrFormatYesNo.1". The type passed is MiscStrings, not
				// Strings.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings.MiscStrings), string.Format("MiscStrings.{0}.{1}", (object) baseName, (object) index), defaultValue);
			}
		}
		/// <summary>
		/// Short messages describing why an entered value was rejected; none of them take
		/// placeholders.
		/// </summary>
		public static class Errors
		{
			public static string ExactListError
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "String not found in the ExactList.");
				}
			}

			public static string WildcardError
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Wildcard Error");
				}
			}

			public static string RegularExpressionError
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "String does not match the specified Regular expression.");
				}
			}

			public static string PrenvoZoationError
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "String rejected by validation before parsing.");
				}
			}

			public static string DbNullNotAllowed
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Null value is not allowed for this field.");
				}
			}

			public static string ValuesIntervalsError
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The value is out of range or does not belong to the list of possible values.");
				}
			}

			public static string PostValidationError
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Entered value rejected by validation after parsing.");
				}
			}

			public static string ForbiddenValue
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The value is not allowed, excluded from range.");
				}
			}
            /// <summary>
            /// Used when the entered text cannot be converted to the target value at all.
            /// </summary>
            public static string ParsingError
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The entered string cannot be parsed.");
                }
            }
		}

        /// <summary>
        /// Exception and dialog texts; unlike Errors, several of these contain numbered
        /// placeholders that callers must fill.
        /// </summary>
        public static class ExceptionMessages
        {
            public static string ValueNotFoundInItems
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The specified value was not found in the Items collection.");
                }
            }

            public static string MaxLengthCantBeLess0
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The MaxLength property value cannot be less than 0.");
                }
            }

            /// <summary>
            /// {0} receives the rejected value; the text itself states the allowed range of 0 to
            /// 100.
            /// </summary>
            public static string WrongMaxDropDownItems
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Value of '{0}' is not valid for 'MaxDropDownItems'. 'MaxDropDownItems' should be between 0 and 100.");
                }
            }

            public static string CantChangeComboboxItem
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Changing the item is not possible if the ItemsDataSource property is set.");
                }
            }

            public static string CantChangeComboboxItemsCollection
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Changing the item collection is not possible if the ItemsDataSource property is set.");
                }
            }

            public static string TryToConvertNull
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Nothing (null) cannot be converted to any type.");
                }
            }

            public static string NoTypeConverter
            {
                get
                {
                    // {0} is the type name and sits inside escaped double quotes, so the formatted
                    // text shows it quoted.
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "TypeConverter not found for the type \"{0}\".");
                }
            }

            public static string ParsingFormatTypeError
            {
                get
                {
                    // Takes three arguments: {0} the value, {1} the destination type and {2} the
                    // format. The embedded \n characters split it over three lines; for example,
                    // arguments "abc", "Int32" and "N0" yield a first line ending "\"abc\" cannot
                    // be converted".
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Parsing error: Value \"{0}\" cannot be converted\nto the destination type {1}\nusing format \"{2}\".");
                }
            }

            public static string NonPrintablePromptChar
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "PromptChar must be a printable character.");
                }
            }

            public static string LongContentError
            {
                get
                {
                    // {0} is the content and {1} the mask, both shown in quotes.
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The content \"{0}\" is too long for the mask: \"{1}\".");
                }
            }

			/// <summary>
			/// Value of \'r\' or \'R\' format specifier cannot be used with values of type other than Single or Double.
			/// </summary>
			public static string InvalidRFormat
            {
                get
                {
                    // The fallback wording differs from the summary above, but only this literal
                    // is passed to the lookup.
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Formats 'r' and 'R' are used with Single and Double types only.");
                }
            }

            public static string InvalidXFormat
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Hexadecimal formats apply to integer numbers only.");
                }
            }

            public static string DBNullArg
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Increment is DbNull.");
                }
            }

            public static string ValidationError
            {
                get
                {
                    // A single {0} slot for the underlying error text.
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Error occurred: {0}");
                }
            }

            #region C1Combo

            /// <summary>
            /// Placeholder-collection messages; ReservedPlaceholder alone takes an argument, {0}
            /// for the placeholder character.
            /// </summary>
            public static string DuplicatePlaceholder
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "There are duplicate placeholders in the collection.");
                }
            }

            public static string EmptyPlaceholder
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Placeholders with empty PlaceHolder char are not allowed.");
                }
            }

            public static string ReservedPlaceholder
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The placeholder '{0}' is reserved as a special character.");
                }
            }

            public static string LookupCharsWanted
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Placeholders with empty LookupChars are not allowed.");
                }
            }

            public static string EmptyItemSeparator
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Item separator cannot be an empty string.");
                }
            }

            /// <summary>
            /// Title text for a validation message box, distinct from the message bodies in Errors.
            /// </summary>
            public static string ValidatonErrorCaption
			{
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Validation Error");
                }
            }

            public static string ValueOnErrorCaption
            {
                get
                {
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Data Type Conversion Error");
                }
            }

            public static string ValueOnErrorSetToDbNull
            {
                get
                {
                    // Holds a \n, so it shows as two lines, the second naming
                    // ErrorInfo.ValueOnError.
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Unable to convert ValueOnError to the destination type.\nErrorInfo.ValueOnError will be set to DbNull.");
                }
            }

            public static string EditMaskError
            {
                get
                {
                    // {0} is the text and {1} the mask, each wrapped in escaped quotes.
                    return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "\"{0}\" does not conform to the mask: \"{1}\".");
                }
            }
            #endregion
        }

		/// <summary>
		/// Labels for the colour picker's editor and preview.
		/// </summary>
		public static class ColorPicker
		{
			public static string EmptyColor
			{
				get
				{
					// The fallback shown for the empty colour is "Auto".
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Auto");
				}
			}
			public static string Apply
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Apply");
				}
			}
			/// <summary>
			/// The Red, Green, Blue and Alpha fallbacks end in a colon, so they can serve as field
			/// labels without extra punctuation.
			/// </summary>
			public static string Red
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Red:");
				}
			}
			public static string Green
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Green:");
				}
			}
			public static string Blue
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Blue:");
				}
			}
			public static string Alpha
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Alpha:");
				}
			}
			/// <summary>
			/// The Initial and Current pair label the two halves of the preview control.
			/// </summary>
			public static string PreviewControlInitial
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Initial");
				}
			}
			public static string PreviewControlCurrent
			{
				get
				{
					return StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Current");
				}
			}
		}
		#endregion
	}
}
