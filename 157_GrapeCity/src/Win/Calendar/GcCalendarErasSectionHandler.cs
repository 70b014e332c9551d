/*
 * Turns a configuration section made of add, remove and clear elements into a Hashtable of
 * per-element attribute tables, indexed by the value of one required key attribute.
 * KeyOtherSectionHandler does the generic work: it copies the parent result, applies each child
 * element in document order, and validates and converts attributes through XmlAttributeInfo rules.
 * GcCalendarErasSectionHandler fixes those rules for eras (name as key; abbreviation, symbol and
 * startDate as required fields). It also unwraps a parent SignedObject and wraps its own result in
 * one tagged with the JapaneseErasConfiguration type. JapaneseErasConfiguration exposes era arrays
 * as copies, and Configurations holds one shared instance.
 */
using System;
using System.Xml;
using System.Collections;
using System.Globalization;
using System.ComponentModel;
using System.Configuration;

namespace GrapeCity.Win.Calendar
{
	internal sealed class KeyOtherSectionHandler : IConfigurationSectionHandler
	{
		private const string ADD_ELEMENT_NAME = "add";
		private const string REMOVE_ELEMENT_NAME = "remove";
		private const string CLEAR_ELEMENT_NAME = "clear";

		/// <summary>
		/// Maps each accepted attribute name to its XmlAttributeInfo, including the key attribute.
		/// </summary>
		private Hashtable _attributeInfos;
		private string _keyAttributeName;

		public KeyOtherSectionHandler(XmlAttributeInfo keyAttributeInfo, XmlAttributeInfo[] otherAttributeInfos)
		{
			// The key must be Required because every add element is stored under its key value.
			if (keyAttributeInfo == null)
				throw new ArgumentException("The keyAttributeInfo parameter should not be null.");
			if (keyAttributeInfo.Use != System.Xml.Schema.XmlSchemaUse.Required)
				throw new ArgumentException("As a key, the use property of the keyAttributeInfo must be XmlSchemaUse.Required.");
			if (otherAttributeInfos == null)
				otherAttributeInfos = new XmlAttributeInfo[0];

			_attributeInfos = new Hashtable();
			for (int i = 0; i < otherAttributeInfos.Length; i++)
				_attributeInfos[otherAttributeInfos[i].Name] = otherAttributeInfos[i];
			// The key is written after the loop, so an entry in otherAttributeInfos with the same
			// name is replaced by the key's rules.
			_attributeInfos[keyAttributeInfo.Name] = keyAttributeInfo;

			_keyAttributeName = keyAttributeInfo.Name;
		}

		public object Create(object parent, object configContext, XmlNode section)
		{
			// The parent's entries are copied into a new table so inherited settings can be
			// changed here without altering the parent dictionary.
			IDictionary dict = parent is IDictionary ? new Hashtable(parent as IDictionary) : new Hashtable();

			Hashtable allAttributes = _attributeInfos;
			// Three rule sets: add accepts every known attribute, remove accepts only the key, and
			// clear (null) accepts none.
			Hashtable onlyKeyAttributes = new Hashtable();
			onlyKeyAttributes.Add(_keyAttributeName, _attributeInfos[_keyAttributeName]);
			Hashtable noAttributes = null;

			// Elements are applied in order, so "add A, clear, add B" leaves only B.
			for (int i = 0; i < section.ChildNodes.Count; i++)
			{
				// Comments, whitespace and other non-element nodes are skipped.
				if (section.ChildNodes[i].NodeType != XmlNodeType.Element)
					continue;

				if (section.ChildNodes[i].HasChildNodes)
					throw new System.Xml.Schema.XmlSchemaException("The element " + section.ChildNodes[i].Name + " should not have any content.");

				switch (section.ChildNodes[i].Name)
				{
					case ADD_ELEMENT_NAME:
						Hashtable addPara = this.ParseAttributes(section.ChildNodes[i], allAttributes);
						// An add with a key already present overwrites the earlier entry, so the
						// last add for a name wins.
						dict[addPara[_keyAttributeName]] = addPara;
						break;
					case REMOVE_ELEMENT_NAME:
						Hashtable removePara = this.ParseAttributes(section.ChildNodes[i], onlyKeyAttributes);
						// Removing a key that is not present leaves the table unchanged.
						dict.Remove(removePara[_keyAttributeName]);
						break;
					case CLEAR_ELEMENT_NAME:
						// Parsing with no rule set makes any attribute other than shortcuts on a
						// clear element throw; the parsed table itself is not used.
						Hashtable clearPara = ParseAttributes(section.ChildNodes[i], noAttributes);
						dict.Clear();
						break;
					default:
						throw new System.Xml.Schema.XmlSchemaException("Invalidated element: " + section.ChildNodes[i].Name + " .");
				}
			}
			return dict;
		}

		/// <summary>
		/// Builds a table of attribute name to converted value, checking each attribute against
		/// attrInfos and then checking that every Required attribute appeared.
		/// </summary>
		private Hashtable ParseAttributes(XmlNode eleNode, Hashtable attrInfos)
		{
			Hashtable dict = new Hashtable();
			foreach (XmlAttribute attribute in eleNode.Attributes)
			{
				// The shortcuts attribute is skipped case-insensitively before any check, so it is
				// tolerated on every element and never appears in the result.
				if (string.Compare(attribute.Name, GcCalendarErasSectionHandler.SHORTCUTS_ATTRIBUTE_NAME, StringComparison.OrdinalIgnoreCase) == 0)
					continue;

				// Name lookup in the Hashtable is case-sensitive, so "Name" is rejected where
				// "name" is expected.
				if (attrInfos == null || !attrInfos.Contains(attribute.Name))
					throw new System.Xml.Schema.XmlSchemaException("The " + eleNode.Name + " element should not include the " + attribute.Name + " attribute.");

				XmlAttributeInfo attrInfo = (XmlAttributeInfo)attrInfos[attribute.Name];
				// A known attribute marked Prohibited is still rejected.
				if (attrInfo.Use == System.Xml.Schema.XmlSchemaUse.Prohibited)
					throw new System.Xml.Schema.XmlSchemaException("The " + attribute.Name + " attribute is prohibited in the" + eleNode.Name + " element.");

				object value = attribute.Value;

				// Without a converter that accepts strings, the raw attribute string is stored.
				if (attrInfo.Converter != null && attrInfo.Converter.CanConvertFrom(typeof(string)))
				{
					try
					{
						value = attrInfo.Converter.ConvertFrom(value);
					}
					catch (Exception ex)
					{
						// Conversion failures, such as a FormatException from StringLengthChecker,
						// are rewrapped as schema errors that keep the original as inner
						// exception.
						throw new System.Xml.Schema.XmlSchemaException("The value of the " + attribute.Name + " attribute is not right in the" + eleNode.Name + " element.", ex);
					}
				}

				dict[attribute.Name] = value;
			}

			// With a null rule set nothing is required, so a bare clear element passes.
			if (attrInfos != null)
			{
				foreach (XmlAttributeInfo attrInfo in attrInfos.Values)
					if (attrInfo.Use == System.Xml.Schema.XmlSchemaUse.Required && !dict.Contains(attrInfo.Name))
						throw new System.Xml.Schema.XmlSchemaException("The " + eleNode.Name + " element must include the " + attrInfo.Name + " attribute.");
			}

			return dict;
		}

		/// <summary>
		/// Describes one allowed attribute: its name, whether it is required, optional or
		/// prohibited, and an optional converter applied to its string value.
		/// </summary>
		public class XmlAttributeInfo
		{
			private string _name;
			private System.Xml.Schema.XmlSchemaUse _use;
			private TypeConverter _converter;

			public XmlAttributeInfo(string name, System.Xml.Schema.XmlSchemaUse use) : this(name, use, null) { }

			public XmlAttributeInfo(string name, System.Xml.Schema.XmlSchemaUse use, TypeConverter converter)
			{
				if (name == null && name.Length == 0)
					throw new ArgumentException("Must have a valid attribute name in the name parameter");

				_name = name;
				_use = use;
				_converter = converter;
			}

			public string Name { get { return _name; } }

			public System.Xml.Schema.XmlSchemaUse Use { get { return _use; } }

			public TypeConverter Converter { get { return _converter; } }
		}
	}

	/// <summary>
	/// Pairs a tag object with a payload; the eras handler uses the tag to mark which configuration
	/// type the payload belongs to.
	/// </summary>
	internal class SignedObject
	{
		private object _obj;
		private object _sign;
		public SignedObject(object sign, object obj)
		{
			_sign = sign;
			_obj = obj;
		}

		public object Obj { get { return _obj; } }

		public object Sign { get { return _sign; } }
	}

	/// <summary>
	/// This class is used to read the calendar <see cref="JapaneseErasConfiguration">calendar eras configuration element</see> in the app.config.
	/// </summary>
	/// <example>
	/// Config example:
	/// <code>
	/// &lt;?xml version="1.0" encoding="utf-8"?>
	/// &lt;configuration>
	/// &lt;gcCalendarEras>
	///		&lt;add name="Meiji" abbreviation="m" symbol="M" startDate="10/23/1868" />
	///		&lt;add name="Taisho" abbreviation="T" symbol="T" startDate="7/30/1912" />
	/// &lt;/gcCalendarEras>
	/// &lt;/configuration>
	/// </code>
	/// </example>
	public class GcCalendarErasSectionHandler : IConfigurationSectionHandler
	{

#region Static Fields

		internal static string NAME_ATTRIBUTE_NAME = "name";
		internal static string ABBREVIATION_ATTRIBUTE_NAME = "abbreviation";
		internal static string SYMBOL_ATTRIBUTE_NAME = "symbol";
		internal static string START_DATE_ATTRIBUTE_NAME = "startDate";
		/// <summary>
		/// Attribute name that ParseAttributes ignores on every element.
		/// </summary>
		internal static string SHORTCUTS_ATTRIBUTE_NAME = "shortcuts";

		/// <summary>
		/// Each of the three string rules uses a minimum length of 1, so an empty value such as
		/// name="" fails; startDate is parsed into a DateTime.
		/// </summary>
		private static readonly IConfigurationSectionHandler _innerSectionHandler = new KeyOtherSectionHandler(
			new KeyOtherSectionHandler.XmlAttributeInfo(NAME_ATTRIBUTE_NAME, System.Xml.Schema.XmlSchemaUse.Required, new StringLengthChecker(1, int.MaxValue)),
			new KeyOtherSectionHandler.XmlAttributeInfo[] {
				new KeyOtherSectionHandler.XmlAttributeInfo(ABBREVIATION_ATTRIBUTE_NAME, System.Xml.Schema.XmlSchemaUse.Required, new StringLengthChecker(1, int.MaxValue)),
				new KeyOtherSectionHandler.XmlAttributeInfo(SYMBOL_ATTRIBUTE_NAME, System.Xml.Schema.XmlSchemaUse.Required, new StringLengthChecker(1, int.MaxValue)),
				new KeyOtherSectionHandler.XmlAttributeInfo(START_DATE_ATTRIBUTE_NAME, System.Xml.Schema.XmlSchemaUse.Required, new JapaneseEraStartDateConverter())
			});

#endregion // Static Fields

#region IConfigurationSectionHandler interface

		/// <summary>
		/// Called by the .Net Configuration system to parse the section.
		/// </summary>
		/// <param name="parent">The configuration settings of the parent section.</param>
		/// <param name="configContext">HttpConfigurationContext for web apps. Unused ("reserved") for Windows apps.</param>
		/// <param name="section">Section XmlNode from configuration file.</param>		
		public object Create(object parent, object configContext, System.Xml.XmlNode section)
		{
			// Only a SignedObject parent is unwrapped; any other parent makes the inner handler
			// start from an empty table.
			object innerObj = _innerSectionHandler.Create(parent is SignedObject ? (parent as SignedObject).Obj : null, configContext, section);
			return new SignedObject(typeof(JapaneseErasConfiguration), innerObj);
		}

#endregion // IConfigurationSectionHandler interface

#region Help data struct

		/// <summary>
		/// Validates string length and returns the same string unchanged; non-string input goes to
		/// the base TypeConverter.
		/// </summary>
		private class StringLengthChecker : TypeConverter
		{
			private int _minLength = 0;
			private int _maxLength = 2147483647;

			public StringLengthChecker(int minLength, int maxLength)
			{
				this._minLength = minLength;
				this._maxLength = maxLength;
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					int length = (value as string).Length;
					// For example, a length of 0 with a minimum of 1 throws here.
					if (length < _minLength)
						throw new FormatException("The length must bigger than 0.");
					if( length > _maxLength)
						throw new FormatException("The length must less than int.MaxValue.");

					return value;
				}
				return base.ConvertFrom(context, culture, value);
			}
		}

		private class JapaneseEraStartDateConverter : TypeConverter
		{
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
				{
					// Parsing with en-US fixes month/day order, so "7/30/1912" reads as 30 July
					// 1912 whatever the machine culture is.
					CultureInfo c = new CultureInfo("en-US");
					return DateTime.Parse(value as string, c);
				}
				return base.ConvertFrom(context, culture, value);
			}
		}

		/// <summary>
		/// Splits a string into an array on the given separators; a null separator becomes an empty
		/// array, which String.Split treats as splitting on white space.
		/// </summary>
		private class StringArrayConverter : TypeConverter
		{
			private char[] _separator;
			public StringArrayConverter(char[] separator)
			{
				this._separator = (separator == null) ? new char[0] : separator;
			}

			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				if (sourceType == typeof(string))
					return true;
				return base.CanConvertFrom(context, sourceType);
			}

			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value is string)
					return (value as string).Split(_separator);
				return base.ConvertFrom(context, culture, value);
			}
		}
#endregion // Help data struct

	}

	/// <summary>
	/// Represents the calendar <see cref="JapaneseErasConfiguration">calendar eras configuration element</see> in the app.config.
	/// </summary>
	/// <example>
	/// Config example:
	/// <code>
	/// &lt;?xml version="1.0" encoding="utf-8"?>
	/// &lt;configuration>
	/// &lt;gcCalendarEras>
	///		&lt;add name="Meiji" abbreviation="m" symbol="M" startDate="10/23/1868" />
	///		&lt;add name="Taisho" abbreviation="T" symbol="T" startDate="7/30/1912" />
	/// &lt;/gcCalendarEras>
	/// &lt;/configuration>
	/// </code>
	/// </example>
	internal class JapaneseErasConfiguration
	{
#region Static Fields

		private const string JAPANESE_ERAS_SECTION_NAME = "gcCalendarEras";
		private const string JAPANESE_COMMON_ERSA_SECTION_NAME = "GrapeCityEra";

		private const string ABBREVIATION_NAME = "Abbreviation";
		private const string SYMBOL_NAME = "Symbol";
		private const string ERANAME_NAME = "Name";
		private const string SHORTCUTS_NAME = "Shortcuts";

		/// <summary>
		/// Matches exactly four non-empty fields separated by underscores, none containing an
		/// underscore, captured as Name, Abbreviation, Symbol and Shortcuts; "a_b_c_d" matches,
		/// "a_b_c" does not.
		/// </summary>
		private const string COMMON_ERA_VALUE_MATCH_REGEX_STR = "^(?<Name>[^_]+)_(?<Abbreviation>[^_]+)_(?<Symbol>[^_]+)_(?<Shortcuts>[^_]+)$";

#endregion // Static Fields

#region Fields

		private bool _isValid;
		private string[] _names;
		private string[] _abbreviations;
		private string[] _symbols;
		private DateTime[] _startDates;
		private int _eraCount;
		private string[][] _shortcuts;

#endregion // Fields

#region Properties

		/// <summary>
		/// The Configuration whether is valid.
		/// </summary>
		public bool IsValid { get { return _isValid; } }

		/// <summary>
		/// The Era name array in the configration.
		/// </summary>
		public string[] Names
		{
			get
			{
				// Returns a shallow copy so callers cannot change the stored array; a null array
				// stays null.
				return _names == null ? null : (string[])_names.Clone();
			}
		}

		/// <summary>
		/// The Era abbreviation array in the configration.
		/// </summary>
		public string[] Abbreviations
		{
			get
			{
				// Same copy-on-read rule as Names.
				return _abbreviations == null ? null : (string[])_abbreviations.Clone();
			}
		}

		/// <summary>
		/// The Era symbol array in configration.
		/// </summary>
		public string[] Symbols
		{
			get
			{
				// Same copy-on-read rule as Names.
				return _symbols == null ? null : (string[])_symbols.Clone();
			}
		}

		/// <summary>
		/// The start date of eras in configration.
		/// </summary>
		public DateTime[] StartDates
		{
			get
			{
				// Same copy-on-read rule; DateTime is a value type, so the copy is fully
				// independent.
				return _startDates == null ? null : (DateTime[])_startDates.Clone();
			}
		}

		/// <summary>
		/// The era count.
		/// </summary>
		public int EraCount { get { return _eraCount; } }

#endregion // Properties
	}

#region JapaneseErasConfigurationMerger

	internal class Configurations
	{

		/// <summary>
		/// Created once, with the parameterless constructor, when Configurations is first used; all
		/// readers share this instance.
		/// </summary>
		public static readonly JapaneseErasConfiguration JapaneseEras = new JapaneseErasConfiguration();
	}

#endregion // JapaneseErasConfigurationMerger
}
