using System;
using System.Collections.Specialized;
using System.ComponentModel;
using GrapeCity.QuaveRen.Export.Xml.DDR.AssemblyResources;
using ExtensibilitySettings = GrapeCity.QuaveRen.Extensibility.Rendering.ISettings;
using ArXmlRenderingExtension = GrapeCity.QuaveRen.Export.Xml.Page.XmlRenderingExtension;
using GrapeCity.QuaveRen.Export.Xml.Internal;

namespace GrapeCity.QuaveRen.Export.Xml.Page
{
	/// <summary>
	/// Used to adjust and store all of the settings necessary
	/// for the operation of an instance of the <see cref="ArXmlRenderingExtension"/>.
	/// </summary>
	public sealed class Settings : ExtensibilitySettings
	{
		#region Settings
		
		/// <summary>
		/// <c>String</c> constant containing OutputHiddenMatrixMembers 
		/// property name used to read or write this property 
		/// as a name-value pair (in a <see cref="NameValueCollection"/>)
		/// </summary>
		public static string OutputHiddenMatrixMembersPropertyName
		{
			get { return "OutputHiddenMatrixMembers"; }
		}

		/// <summary>
		/// <c>String</c> constant containing Encoding
		/// property name used to read or write this property 
		/// as a name-value pair (in a <see cref="NameValueCollection"/>)
		/// </summary>
		public static string EncodingPropertyName
		{
			get { return "Encoding"; }
		}

		/// <summary>
		/// <c>String</c> constant containing XslStylesheet
		/// property name used to read or write this property 
		/// as a name-value pair (in a <see cref="NameValueCollection"/>)
		/// </summary>		
		public static string XslStylesheetPropertyName
		{
			get { return "XslStylesheet"; }
		}

		internal static string SuggestedFileExtensionPropertyName
		{
			get { return "SuggestedFileExtension"; }
		}

		internal static string OutputTextboxConstantValuesPropertyName
		{
			get { return "OutputTextboxConstantValues"; }
		}

		internal static string WriteEmptyAttributesPropertyName
		{
			get { return "WriteEmptyAttributes"; }
		}

		/// <summary>
		/// Implicit conversion of <see cref="Settings"/> to a <see cref="NameValueCollection"/>.
		/// </summary>
		/// <param name="settings">Instance of the <c>Settings</c> that should be converted.</param>
		/// <returns><c>NameValueCollection</c> containing the converted <c>Settings</c>.</returns>
		public static implicit operator NameValueCollection(Settings settings)
		{
			return settings.GetSettings();
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the encoding/character set used in the output stream.
		/// This is the value specified in the encoding attribute of the used XML declaration.
		/// If this setting is not specified, default is UTF-8
		/// The possible values can be found in <see href="https://docs.microsoft.com/en-us/dotnet/api/system.text.encodingvalue2"/>
		/// </summary>
		[TypeConverter(typeof(EncodingConverter))]
		[ResourceDescription("EncodingPropertyDescription")]
		[ResourceName("EncodingName")]
		public string Encoding
		{
			get
			{
				//set default value in case when it is not there. BUG work around.
				if (_settings == null || _settings.Get(EncodingPropertyName) == null)
					return EncodingDefaultValue.WebName.ToUpper();

				return _settings.Get(EncodingPropertyName);
			}
			set { _settings.Set(EncodingPropertyName, value); }
		}

		/// <summary>
		/// Path of the XSLT file to use to 
		/// transform the data into a desired view format.
		/// </summary>
		[Editor("System.Windows.Forms.Design.FileNameEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [ResourceDescription("XslStylesheetPropertyDescription")]
		[ResourceName("XslStyleSheetName")]
		public string XslStylesheet
		{
			get
			{
				string xsl;
				// A missing or empty stylesheet reads as an empty string, meaning none is applied.
				if (_settings == null || string.IsNullOrEmpty(xsl = _settings.Get(XslStylesheetPropertyName)))
				{
					return XslStylesheetDefaultValue;
				}
				return xsl;
			}
			set { _settings.Set(XslStylesheetPropertyName, value); }
		}

		internal string SuggestedFileExtension
		{
			get
			{
				//set default value in case when it is not there. BUG work around.
				if (_settings == null || _settings.Get(SuggestedFileExtensionPropertyName) == null)
					return string.Empty;

				return _settings.Get(SuggestedFileExtensionPropertyName);
			}
			set { _settings.Set(SuggestedFileExtensionPropertyName, value); }
		}

		internal System.Text.Encoding EncodingValue
		{
			get
			{
				if (string.IsNullOrEmpty(Encoding))
					return EncodingDefaultValue;
				// Encoding.GetEncoding throws ArgumentException for names the runtime does not
				// know, so a bad value fails here and not when it is stored.
				return System.Text.Encoding.GetEncoding(Encoding);
			}
		}

		internal bool WriteEmptyAttributes
		{
			get
			{
				//set default value in case when it is not there. BUG work around.
				if (_settings == null || _settings.Get(WriteEmptyAttributesPropertyName) == null)
					return WriteEmptyAttributesDefaultValue;

				return ToBoolean(_settings.Get(WriteEmptyAttributesPropertyName));
			}
			// bool.ToString stores "True" or "False", which ToBoolean reads back.
			set { _settings[WriteEmptyAttributesPropertyName] = value.ToString(); }
		}

		internal bool OutputHiddenMatrixMembers
		{
			get
			{
				//set default value in case when it is not there. BUG work around.
				if (_settings == null || _settings.Get(OutputHiddenMatrixMembersPropertyName) == null)
					return OutputHiddenMatrixMembersDefaultValue;

				return ToBoolean(_settings.Get(OutputHiddenMatrixMembersPropertyName));
			}
            set { _settings[OutputHiddenMatrixMembersPropertyName] = value.ToString(); }
		}

		internal bool OutputTextboxConstantValues
		{
			get
			{
				//set default value in case when it is not there. BUG work around.
				if (_settings == null || _settings.Get(OutputTextboxConstantValuesPropertyName) == null)
					return OutputTextboxConstantValuesDefaultValue;

				return ToBoolean(_settings.Get(OutputTextboxConstantValuesPropertyName));
			}
			set { _settings[OutputTextboxConstantValuesPropertyName] = value.ToString(); }
		}

		#endregion

		#region Defaults For Settings
		private static bool OutputHiddenMatrixMembersDefaultValue
		{
			// This flag defaults to true, unlike the other two flags.
			get { return true; }
		}

		private static bool OutputTextboxConstantValuesDefaultValue
		{
			get { return false; }
		}

		private static bool WriteEmptyAttributesDefaultValue
		{
			get { return false; }
		}

		private static System.Text.Encoding EncodingDefaultValue
		{
			get { return System.Text.Encoding.UTF8; }
		}

		/// <summary>
		/// Returns 'default' value for Xsl Stylesheet property
		/// </summary>
		private static string XslStylesheetDefaultValue
		{
			get { return string.Empty; }
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="Settings"/> class.
		/// </summary>
		public Settings()
		{
			_settings = new NameValueCollection();
		    // These defaults are written to the collection itself, so GetSettings always includes
		    // them even if nothing is applied.
		    _settings.Add(EncodingPropertyName, EncodingDefaultValue.WebName.ToUpper());
			_settings.Add(OutputHiddenMatrixMembersPropertyName, "true");
			_settings.Add(OutputTextboxConstantValuesPropertyName, "false");
			_settings.Add(WriteEmptyAttributesPropertyName, "false");
		}
		#endregion

		#region Fields
		/// <summary>
		/// Holds all of the current settings for the device info.
		/// </summary>
		private readonly NameValueCollection _settings;

        /// <summary>
        /// This key has no public name constant. It is only copied through by ApplySettings and
        /// read back as is.
        /// </summary>
        private const string DefaultDateFormatString = "DefaultDateFormat";
        #endregion

        #region Properties
        internal string DefaultDateFormat
        {
            get { return _settings[DefaultDateFormatString]; }
        }

        internal static bool ToBoolean(string stringValue)
		{
			// "yes" and "no" are matched case-insensitively. Any other text goes to
			// Convert.ToBoolean, which accepts "true" or "false" in any case, returns false for
			// null, and throws FormatException otherwise.
			if (string.Compare("no", stringValue, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				return false;
			}

			if (string.Compare("yes", stringValue, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
			{
				return true;
			}
			return Convert.ToBoolean(stringValue);
		}
        /// <summary>
        /// Always tabular, whatever settings are applied.
        /// </summary>
        internal PageReportModel.TargetDeviceKind Target => PageReportModel.TargetDeviceKind.Export;
	    #endregion

		/// <summary>
		/// Parses an instance of a <c>NameValueCollection</c> 
		/// and applies the settings contained within to the
		/// current object.
		/// </summary>
		/// <param name="settings">The collection that must be parsed.</param>
		public void ApplySettings(NameValueCollection settings)
		{
			// Only keys present in the input overwrite values, and absent keys keep their current
			// values. Flag texts are parsed here, so invalid text throws during apply.
			var encoding = settings.Get(EncodingPropertyName);
			if (encoding != null)
			{
				Encoding = encoding;
			}

			var outputMatrixMembers = settings.Get(OutputHiddenMatrixMembersPropertyName);
			if (outputMatrixMembers != null)
			{
				OutputHiddenMatrixMembers = ToBoolean(outputMatrixMembers);
			}

			var constantValues = settings.Get(OutputTextboxConstantValuesPropertyName);
			if (constantValues != null)
			{
			    OutputTextboxConstantValues = ToBoolean(constantValues);
			}

			var writeEmptyAttributes = settings.Get(WriteEmptyAttributesPropertyName);
			if (writeEmptyAttributes != null)
			{
				WriteEmptyAttributes = ToBoolean(writeEmptyAttributes);
			}

			var suggestedFileExtension = settings.Get(SuggestedFileExtensionPropertyName);
			if (suggestedFileExtension != null)
			{
				SuggestedFileExtension = suggestedFileExtension;
			}

			var styleSheet = settings.Get(XslStylesheetPropertyName);
			if (styleSheet != null)
			{
				XslStylesheet = styleSheet;
			}

            if (settings[DefaultDateFormatString] != null)
			{
                // Copied without checking, so any string is accepted as the date format.
                _settings[DefaultDateFormatString] = settings[DefaultDateFormatString];
			}
		}

		/// <summary>
		/// Returns a string representation of
		/// the settings used by this instance of the device.
		/// </summary>
		/// <returns>A string listing the device settings.</returns>
		public override string ToString()
		{
			var builder = new System.Text.StringBuilder();
			builder.Append("XmlRenderingExtension Settings {");
			if (_settings == null)
			{
				builder.Append("<none>");
			}
			else
			{
				foreach (string key in _settings.AllKeys)
				{
					builder.Append(' ').Append(key).Append(":").Append(_settings[key]);
				}
			}
			builder.Append(" }");

			return builder.ToString();
		}

		/// <summary>
		/// Returns a <see cref="NameValueCollection"/> of
		/// the settings used by this instance of the device. Typically used 
		/// to pass the constructor for a <see cref="ArXmlRenderingExtension"/>
		/// instance.
		/// </summary>
		/// <returns>A <c>NameValueCollection</c> representing the settings
		/// used by this instance.</returns>
		public NameValueCollection GetSettings()
		{
			// The live collection is returned, not a copy. Changes made to it change this object's
			// settings, including through the implicit conversion.
			return _settings;
		}
	}
}
