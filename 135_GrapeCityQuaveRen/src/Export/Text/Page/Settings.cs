/*
 * Collects the options of the fixed-page plain-text export and turns them into a character-cell
 * size in twips, which TxtSettings carries to the renderer. Font family and font size are measured
 * through the system font collection: cell width comes from the average character width and cell
 * height from the line spacing. Explicit CharWidth and CharHeight values in points override that
 * measurement by clearing the family. Each accepted FontFamily or FontSize assignment recomputes
 * both cell sizes, and the collection constructor recomputes them again after applying the
 * name-value pairs unless the family was cleared. The nested converters supply designer
 * suggestions and localized enum text.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using GrapeCity.QuaveRen.Export.Xml.DDR.AssemblyResources;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Text;
using ExtensibilitySettings = GrapeCity.QuaveRen.Extensibility.Rendering.ISettings;
using NameValueCollectionExtensions = GrapeCity.QuaveRen.Rendering.Tools.NameValueCollectionExtensions;
using GrapeCity.QuaveRen.Export.Xml.Internal;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Export.Text.Page
{
	using Resources = GrapeCity.QuaveRen.Export.Xml.DDR.AssemblyResources.Resources;

	/// <summary>
	/// Holds settings for fixed-page Text rendering extension.
	/// </summary>
	public sealed class Settings : ExtensibilitySettings
	{
		/// <summary>
		/// All sizes are stored as whole twips, and the point-based properties divide or multiply
		/// by this factor.
		/// </summary>
		const int TwipsPerPoint = 20; //twips per inch = twipsPerPoint * 72

		const string DefaultFont = "Consolas";
		const int DefaultFontWidth = 120; //twips
		const int DefaultFontHeight = 257; //twips
		string _fontFamily = DefaultFont;
		float _fontSize = 11; //points
		/// <summary>
		/// Holds the cell width that feeds TxtSettings; the FontFamily, FontSize and CharWidth
		/// setters keep it current.
		/// </summary>
		int _charWidth { get; set; } = DefaultFontWidth; //twips
		int _charHeight { get; set; } = DefaultFontHeight; //twips

		/// <summary/>
		public Settings()
		{
			// Matches the DefaultValue attribute on HorizontalPaddings. The line ending follows
			// the platform, so it is "\r\n" on Windows and "\n" elsewhere.
			HorizontalPaddings = PaddingsType.Keep;
			LineEnding = System.Environment.NewLine;
		}

		/// <summary/>
		public Settings(NameValueCollection settings) : this()
		{
			((ExtensibilitySettings)this).ApplySettings(settings);
			// Runs after every pair is applied, so the measured sizes reflect the final family and
			// size together. Without any settings the family is still the default font, so a found
			// font replaces the 120 by 257 twip fallbacks with its measured metrics. An empty
			// family means CharWidth or CharHeight was set explicitly, and skipping this step
			// keeps those values.
			if (!string.IsNullOrEmpty(FontFamily) && FontSize > 0)
			{
				_charWidth = GetCharWidth(FontFamily, FontSize);
				_charHeight = GetCharHeight(FontFamily, FontSize);
			}

		}

		internal static TxtSettings GetTxtRESettings(NameValueCollection settings)
		{
			// Only the derived twip sizes, paddings and line ending leave this method; the family
			// name and point size stay here.
			Settings outputSettings = new Settings(settings);
			return new TxtSettings
			{
				CharWidthInTwips = outputSettings._charWidth,				
				CharHeightInTwips = outputSettings._charHeight,
				
				HorizontalPaddings = outputSettings.HorizontalPaddings,
				LineEnding = outputSettings.LineEnding,

			};

		}

		int GetCharWidth(string fontFamily, float fontSize)
		{
			// If neither the requested family nor the default family is found, the fixed 120-twip
			// width is used.
			Font font = FontCollection.SystemFonts.FindFamilyName(fontFamily, false, false) ?? FontCollection.SystemFonts.FindFamilyName(DefaultFont, false, false);
			if (font == null)
				return DefaultFontWidth;

			// Converts font design units to twips. For example, an average width of 1126 units in
			// a 2048-unit em at 11 pt gives 1126*11*20/2048 = 120.96, truncated to 120 twips.
			return (int)(font.AvgCharWidth * fontSize * TwipsPerPoint / font.UnitsPerEm);
		}

		int GetCharHeight(string fontFamily, float fontSize)
		{

			// The requested name is looked up as a family name. The fallback is the default
			// family, and if neither is found the fixed default height is used.
			Font font = FontCollection.SystemFonts.FindFamilyName(fontFamily, false, false) ?? FontCollection.SystemFonts.FindFamilyName(DefaultFont, false, false);
			if (font == null)
				return DefaultFontHeight;

			// The line spacing stands in for the cell height and is scaled from design units to
			// twips the same way as the width.
			return (int)(font.HorizontalLineSpacing * fontSize * TwipsPerPoint / font.UnitsPerEm);
		}

		/// <summary>
		/// Gets or sets the font family used for all rendering.
		/// </summary>
		[ResourceDescription("TxtRenderingExtension_Settings_FontFamily_Description")]
		[ResourceName("TxtRenderingExtension_Settings_FontFamily_Name")]
		[TypeConverter(typeof(FontFamilyConverter))]
		[NotifyParentProperty(true)]
		public string FontFamily
		{
			get => _fontFamily;
			set
			{
				// An empty or null name falls back to the default font, so this setter never
				// leaves the family empty.
				_fontFamily = string.IsNullOrEmpty(value) ? DefaultFont : value;
				_charWidth = GetCharWidth(_fontFamily, _fontSize);
				_charHeight = GetCharHeight(_fontFamily, _fontSize);
			}
		}


		/// <summary>
		/// Gets or sets the FontSize in points.
		/// </summary>
		[ResourceDescription("TxtRenderingExtension_Settings_FontSize_Description")]
		[ResourceName("TxtRenderingExtension_Settings_FontSize_Name")]
		[TypeConverter(typeof(FontSizeConverter))]
		[NotifyParentProperty(true)]
		public float FontSize
		{
			get => _fontSize;
			set
			{
				// Rejected before any state changes, so a failed assignment keeps the previous
				// size and metrics.
				if (value <= 0)
					throw new Exception(Resources.Invalid_Size_Value_Exception);
				_fontSize = value;
			    // The sizes are recomputed from the current family. If CharWidth or CharHeight
			    // cleared the family earlier, this replaces those explicit sizes with whatever the
			    // lookup returns.
			    _charWidth = GetCharWidth(_fontFamily, _fontSize);
			    _charHeight = GetCharHeight(_fontFamily, _fontSize);
			}
		}

		/// <summary>
		/// Gets or sets the width of each character in points.
		/// </summary>
		[ResourceDescription("TxtRenderingExtension_Settings_CharWidth_Description")]
		[ResourceName("TxtRenderingExtension_Settings_CharWidth_Name")]
		[NotifyParentProperty(true)]
		public float CharWidth
		{
			get
			{
				// For example, the 120-twip default reads as 6 pt and the 257-twip default height
				// as 12.85 pt.
				return _charWidth / (float)TwipsPerPoint;
			}
			set
			{
				if (value <= 0)
					throw new Exception(Resources.Invalid_Size_Value_Exception);
				// Clearing the family marks the size as explicit, so the collection constructor
				// does not overwrite it with measured metrics.
				_fontFamily = string.Empty;
				// The value is truncated toward zero, so 6.53 pt becomes 130 twips and reads back
				// as 6.5 pt.
				_charWidth = (int)(value * TwipsPerPoint);
			}
		}

		/// <summary>
		/// Gets or sets the height for each character in points.
		/// </summary>
		[ResourceDescription("TxtRenderingExtension_Settings_CharHeight_Description")]
		[ResourceName("TxtRenderingExtension_Settings_CharHeight_Name")]
		[NotifyParentProperty(true)]
		public float CharHeight
		{
			get
			{
				return _charHeight / (float)TwipsPerPoint;
			}
			set
			{
				if (value <= 0)
					throw new Exception(Resources.Invalid_Size_Value_Exception);
				_fontFamily = string.Empty;
				_charHeight = (int)(value * TwipsPerPoint);
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="PaddingsType"/> value, which determines a type of the paddings on horizontal calculation.
		/// </summary>
		[DefaultValue(PaddingsType.Keep)]
		[TypeConverter(typeof(HorizontalPaddingsConverter))]
		[ResourceDescription("TxtRenderingExtension_Settings_HorizontalPaddings_Description")]
		[ResourceName("TxtRenderingExtension_Settings_HorizontalPaddings_Name")]
		public PaddingsType HorizontalPaddings { get; set; }

		/// <summary>
		/// Initializes or reads value of the string that will delineate lines in the output document.
		/// </summary>
		[TypeConverter(typeof(LineEndingConverter))]
		[NotLocalizable]
		[ResourceDescription("TxtRenderingExtension_Settings_LineEnding_Description")]
		[ResourceName("TxtRenderingExtension_Settings_LineEnding_Name")]
		public string LineEnding { get; set; }


		internal sealed class FontFamilyConverter : StringConverter
		{
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				// These are suggestions only; because the list is not exclusive, any other family
				// name can be typed.
				return new TypeConverter.StandardValuesCollection(new string[] { DefaultFont , "Courier New", "Lucida Console"});
			}

			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return false;
			}

		}

		internal sealed class FontSizeConverter : StringConverter
		{
			public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
			{
				return true;
			}

			public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
			{
				return new TypeConverter.StandardValuesCollection(new float[] { 10, 11, 12, 13, 14, 15, 16 });
			}

			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return false;
			}

			/// <summary>
			/// Formats with the current culture's float format rather than the culture argument,
			/// and only when a context is supplied.
			/// </summary>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (context != null && value is float && destinationType == typeof(string))
				{
					return (value).ToString();
				}
				return base.ConvertTo(context, culture, value, destinationType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (context != null && value is string)
				{
					// Parses with the current culture. Text that does not parse, or a call without
					// context, goes to the base string conversion.
					if(float.TryParse(value as string, out var result))
						return result;
				}
				return base.ConvertFrom(context, culture, value);
			}
		}

		internal sealed class HorizontalPaddingsConverter : EnumConverter
		{
			/// <summary>
			/// Each culture's display-text-to-value table is built once, on first use, and then
			/// reused.
			/// </summary>
			private readonly Dictionary<CultureInfo, Dictionary<string, object>> _lookupTables = new Dictionary<CultureInfo, Dictionary<string, object>>();

			public HorizontalPaddingsConverter(Type type) : base(type)
			{
			}

			private Dictionary<string, object> GetLookupTable(CultureInfo culture)
			{
				if (culture == null)
				{
					culture = CultureInfo.CurrentUICulture;
				}
				Dictionary<string, object> table;
				if (!_lookupTables.TryGetValue(culture, out table))
				{
					table = new Dictionary<string, object>();
					var values = GetStandardValues();
					if (values != null)
					{
						foreach (object value in values)
						{
							// A value whose text is already in the table would make Add throw, so
							// display texts must be distinct per culture.
							string text = GetValueText(culture, value);
							if (text != null)
							{
								table.Add(text, value);
							}
						}
					}
					_lookupTables.Add(culture, table);
				}
				return table;
			}

			private string GetValueText(CultureInfo culture, object value)
			{
				Type type = value.GetType();
				// The resource key is the enum type name and value joined by an underscore, for
				// example PaddingsType_Keep. That key is also the display text when no resource
				// exists.
				string key = string.Format("{0}_{1}", type.Name, value);

				return Resources.ResourceManager.GetString(key, culture) ?? key;
			}


			private object GetValue(CultureInfo culture, string text)
			{
				object value;
				Dictionary<string, object> lookupTable = GetLookupTable(culture);
				lookupTable.TryGetValue(text, out value);
				return value;
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					// Localized text is matched first; otherwise the base enum parsing handles
					// names such as Keep.
					return GetValue(culture, (string)value) ?? base.ConvertFrom(context, culture, value);
				}

				return base.ConvertFrom(context, culture, value);
			}

			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (value != null && destinationType == typeof(string))
				{
					return GetValueText(culture, value);
				}

				return base.ConvertTo(context, culture, value, destinationType);
			}
		}

		/// <summary>
		/// Converts the input <see cref="NameValueCollection"/> to a <see cref="Settings"/> object and applies the converted settings.
		/// <seealso cref="ISettings"/>
		/// </summary>
		/// <param name="settings"></param>
		public void ApplySettings(NameValueCollection settings)
		{
			// A null collection is treated as empty, so nothing is applied and the current values
			// stay.
			settings = settings ?? new NameValueCollection();
			NameValueCollectionExtensions.ApplyTo(settings, this, false, true);
		}

		/// <summary>
		/// Returns a <see cref="NameValueCollection"/> representing currently applied settings.
		/// </summary>
		/// <returns>A <c>NameValueCollection</c> containing <see cref="Settings"/> data</returns>
		/// <seealso cref="ISettings"/>
		public NameValueCollection GetSettings()
		{
			var settings = new NameValueCollection();
			NameValueCollectionExtensions.UpdateSettings(settings, this);
			return settings;
		}

		/// <summary>
		/// Returns a <see cref="NameValueCollection"/> representing currently applied settings.
		/// </summary>
		/// <param name="settings">A <c>NameValueCollection</c> instance containing <see cref="Settings"/> data.</param>
		public static implicit operator NameValueCollection(Settings settings)
		{
			// A null Settings reference throws NullReferenceException here.
			return settings.GetSettings();
		}

	}
}
