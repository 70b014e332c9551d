/*
 * Reads the JSON form of a workbook's document properties from a Newtonsoft JsonReader into a
 * DocumentPropertiesConverter and the objects nested below it. Each JSON object type has two
 * methods: an entry method that checks for the opening brace, creates the result and checks the
 * reader's depth afterwards, and a member loop that switches on property names. The top object
 * splits into custom properties (an array of items, each with a typed value), core properties, and
 * application properties (which hold heading-pair and titles-of-parts objects). The only state the
 * methods share is the reader's position. Unknown names, wrongly shaped values and format errors
 * all go to the UnknownValueHandler.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
	/// <summary>
	/// Holds only static methods and no fields. Several calls can run at once as long as each uses
	/// its own reader and handler. Public entry points are the top-level reader, the core and
	/// extended property readers and the custom property list reader. Every reader here follows the
	/// same contract: it starts on the value's first token and returns with the reader on that
	/// value's last token, either a primitive or the matching EndObject or EndArray. The calling
	/// member loop depends on this when it reads the next token.
	/// </summary>
	internal class DocumentPropertiesLoader
	{
		/// <summary>
		/// Top-level entry. Returns null, not an exception, when the current token is not an
		/// object; the handler has already been given that value to skip. Returns a converter whose
		/// three sections are filled only for the keys present. For example, input {} gives a
		/// converter with all three sections at their defaults.
		/// </summary>
		public static GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertiesConverter ReadDocumentProperties(JsonReader reader, UnknownValueHandler handler)
		{
			// A reader that has not been advanced yet reports None, so this lets a caller pass a
			// fresh reader. The return value of Read is ignored here: on empty input the token
			// stays None and the StartObject test below sends it to the handler.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// Covers a top-level array, primitive or null. The handler gets the type name plus the
			// start-object marker so it can report or skip the value, and the caller has to handle
			// a null result.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtDocumentProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertiesConverter result = new GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertiesConverter();
			// Json.NET gives an EndObject the same depth as its StartObject. Keeping the opening
			// depth lets the check after the member loop confirm the reader finished on this
			// object's own closing brace and not inside a child.
			int depth = reader.Depth;
			// Moves past the opening brace so the member loop starts on the first property name,
			// or on EndObject for an empty object. A stream that ends right after the brace is
			// reported as truncated.
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// On return the reader should sit on this object's EndObject. The depth test that
			// follows is what enforces that.
			DocumentPropertiesLoader.ReadDocumentPropertiesMembers(reader, result, handler);
			// Catches a member loop that stopped on a token at another depth. That happens when
			// the stream runs out inside a nested value, or when a skip or child reader leaves the
			// reader somewhere unexpected. An empty object passes: {} at depth 0 ends on EndObject
			// at depth 0.
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// The member loop for the top-level object. It is a do/while because the caller has
		/// already read the first token inside the braces. After each property is handled, Read
		/// moves to the next property name or to the closing brace. So every branch has to leave
		/// the reader on the last token of the value it consumed, or the next pass would see a
		/// value token and throw.
		/// </summary>
		private static void ReadDocumentPropertiesMembers(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertiesConverter target, UnknownValueHandler handler)
		{
			// The loop ends in one of three ways: returning on EndObject, throwing on an
			// unexpected token, or Read returning false at end of stream. In the last case the
			// caller's depth check raises the truncation-style error.
			do
			{
				// Inside an object, Json.NET only produces property names and the closing brace at
				// this level, so any other token means the reader is out of step.
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string) reader.Value;
						switch (propertyName)
						{
							// Custom properties are a JSON array of items, each parsed by
							// ReadCustomPropertyList.
							case "docPropsCustom":
							{
								// Moves from the property name to its value. A name with no
								// following token means the stream was cut off.
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								// An explicit JSON null clears the section. A key that is absent
								// leaves whatever value the new converter already had.
								if (reader.TokenType == JsonToken.Null)
								{
									target.CustomProperties = null;
								}
								else
								{
									// Returns null for a non-array value after the handler has
									// skipped it. So a wrong shape also leaves this section null
									// instead of failing the whole load.
									target.CustomProperties = ReadCustomPropertyList(reader, handler);
								}
								break;
							}
							// The core section (title, author, dates and so on) is one object read
							// by ReadCoreProperties.
							case "docPropsCore":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.CoreProperties = null;
								}
								else
								{
									// A non-object value here gives null through
									// ReadCoreProperties' own StartObject check.
									target.CoreProperties = ReadCoreProperties(reader, handler);
								}
								break;
							}
							// The application section is an object read into a
							// DocumentPropertyBag. It also holds two nested objects, HeadingPairs
							// and TitlesOfParts.
							case "docPropsApp":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.ExtendedProperties = null;
								}
								else
								{
									// The bag returned here has already had its nested
									// heading-pair and titles-of-parts objects read. The reader
									// sits on the bag's closing brace.
									target.ExtendedProperties = ReadExtendedProperties(reader, handler);
								}
								break;
							}
							default:
							{
								// Unrecognised keys are passed to the handler together with the
								// owning type name. The next Read in this loop assumes the handler
								// has consumed the whole value, nested content included.
								handler.SkipUnknownProperty("SjsCtDocumentProperties", propertyName, reader);
								break;
							}
						}
						break;
					}
					// Returns with the reader still on the closing brace. ReadDocumentProperties
					// compares that token's depth with the opening depth.
					case JsonToken.EndObject:
					{
						return;
					}
					// Reached for tokens such as a JSON comment or a stray value. Comments are not
					// skipped here, so a commented document fails at this point.
					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Same shape as ReadDocumentProperties, for the core section. It is public, so it can also
		/// be called directly on a reader positioned at, or just before, a core-properties object.
		/// </summary>
		public static GrapeCity.Documents.Excel.AutoIo.DocumentProperties.CoreProperties ReadCoreProperties(JsonReader reader, UnknownValueHandler handler)
		{
			// Lets this method start from a fresh reader. An empty stream still ends up at the
			// handler through the StartObject test.
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// Anything other than an object, such as a string or array given for docPropsCore, is
			// skipped and produces null.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtCoreDocumentProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.DocumentProperties.CoreProperties result = new GrapeCity.Documents.Excel.AutoIo.DocumentProperties.CoreProperties();
			// Depth of the opening brace, compared again after the member loop to confirm the
			// reader stopped on the matching closing brace.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Fills result in place. Keys missing from the JSON leave their properties at the
			// defaults CoreProperties sets itself.
			ReadCorePropertiesMembers(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Member loop for core properties. Every key holds a scalar and is stored as a string.
		/// Null clears the property, a nested object or array is skipped and leaves the property as
		/// it was, and any other primitive is converted with Convert.ToString.
		/// </summary>
		private static void ReadCorePropertiesMembers(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.DocumentProperties.CoreProperties target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string) reader.Value;
						switch (propertyName)
						{
							// Reads the document title. This case is the pattern the other scalar
							// cases in this method repeat, with only the key and target property
							// changed.
							case "title":
							{
								// Moves to the value token. Running out of input between a key and
								// its value is treated as truncation.
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								// An explicit JSON null overwrites any earlier value with null.
								// This matters if the same key appears twice, since the last
								// occurrence wins.
								if (reader.TokenType == JsonToken.Null)
								{
									target.Title = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									// A title given as an object or array can't be turned into
									// text, so the handler skips the whole nested value. Title
									// keeps its previous value.
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									// Strings pass through unchanged. Numbers and booleans are
									// formatted with the current culture, so 12 becomes "12", true
									// becomes "True", and 1.5 may become "1,5" where a comma is
									// the decimal separator.
									target.Title = System.Convert.ToString(reader.Value);
								}
								break;
							}
							case "subject":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Subject = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Subject = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The creator key fills Author. The JSON key and the property name
							// differ, so search by the case label when tracing where a value
							// lands.
							case "creator":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Author = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Author = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Keywords are kept as one string. An array of keywords is not split;
							// it is skipped and leaves Keywords unchanged.
							case "keywords":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Keywords = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Keywords = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The description key fills Comments.
							case "description":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Comments = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Comments = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The lastModifiedBy key fills LastSavedBy.
							case "lastModifiedBy":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.LastSavedBy = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.LastSavedBy = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// A revision given as a number, for example 3, is stored as the string
							// "3" through Convert.ToString.
							case "revision":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.RevisionNumber = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.RevisionNumber = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Dates are stored as strings, not DateTime. If the reader is set to
							// parse date-like strings, the token arrives as a DateTime and
							// Convert.ToString formats it with the current culture instead of
							// keeping the original text.
							case "created":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.CreatedDate = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.CreatedDate = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The modified key fills LastSavedTime, with the same date-formatting
							// behaviour as created.
							case "modified":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.LastSavedTime = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.LastSavedTime = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Category is a plain string copy with no checking of allowed values.
							case "category":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Category = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Category = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Content status is kept as the raw string. No set of allowed values
							// is enforced.
							case "contentStatus":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.ContentStatus = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.ContentStatus = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// lastPrinted is another date kept as text, following the same
							// conversion rules as created and modified.
							case "lastPrinted":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.LastPrinted = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.LastPrinted = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Language tags are stored without checking. Any primitive value is
							// accepted and turned into text.
							case "language":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Language = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Language = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The version key fills DocumentVersion. A numeric version such as 1.0
							// is formatted by Convert.ToString, which may drop the trailing zero
							// and write "1".
							case "version":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.DocumentVersion = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCoreDocumentProperties", propertyName, reader);
								}
								else
								{
									target.DocumentVersion = System.Convert.ToString(reader.Value);
								}
								break;
							}
							default:
							{
								// Unknown core keys go to the handler under the core type name, so
								// its reports can say which object held the key.
								handler.SkipUnknownProperty("SjsCtCoreDocumentProperties", propertyName, reader);
								break;
							}
						}
						break;
					}
					case JsonToken.EndObject:
					{
						return;
					}
					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the application section into a DocumentPropertyBag. It follows the same entry
		/// pattern: fresh-reader handling, a non-object value skipped with null returned, and the
		/// reader checked to end on the matching brace.
		/// </summary>
		public static GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyBag ReadExtendedProperties(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			// A non-object docPropsApp value is passed to the handler with the app-properties type
			// name and gives a null section.
			if (reader.TokenType != JsonToken.StartObject)
			{
				handler.SkipUnknownValue("SjsCtAppDocumentProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyBag result = new GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyBag();
			// Opening depth, checked after the member loop in the same way as the other entry
			// methods.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Besides its scalar fields, the bag also receives its heading-pair and
			// titles-of-parts objects during this call.
			ReadExtendedPropertiesMembers(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Member loop for application properties. Most keys are scalars stored as strings, with
		/// the same null, skip and Convert.ToString rules as the core loop. HeadingPairs and
		/// TitlesOfParts are handed to dedicated object readers instead.
		/// </summary>
		private static void ReadExtendedPropertiesMembers(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyBag target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string) reader.Value;
						switch (propertyName)
						{
							// Each key's value lands in the bag property named in its case body,
							// and those property names don't match the JSON keys. Here AppVersion
							// fills Title, so go by the case labels when tracing a value.
							case "AppVersion":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Title = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Title = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The Application key fills Subject.
							case "Application":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Subject = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Subject = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Counts such as Bytes arrive as integer tokens and are kept as text,
							// so 20480 is stored as "20480".
							case "Bytes":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Author = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Author = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Characters fills Keywords. A numeric count is stored in its string
							// form.
							case "Characters":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Keywords = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Keywords = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// CharactersWithSpaces fills Comments. An object or array value is
							// skipped and leaves Comments unchanged.
							case "CharactersWithSpaces":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Comments = null;
								}
								else if (reader.TokenType == JsonToken.StartObject ||
								         reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Comments = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Company fills Category.
							case "Company":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Category = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Category = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// DigSig is read only as a scalar. An object value is skipped through
							// the handler and Manager keeps its previous value.
							case "DigSig":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Manager = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Manager = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// DocSecurity fills Company. A number such as 0 is stored as "0".
							case "DocSecurity":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Company = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Company = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// HiddenSlides fills Created.
							case "HiddenSlides":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Created = null;
								}
								else if (reader.TokenType == JsonToken.StartObject ||
								         reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Created = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// HyperlinkBase fills Modified.
							case "HyperlinkBase":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Modified = null;
								}
								else if (reader.TokenType == JsonToken.StartObject ||
								         reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Modified = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// HyperlinksChanged fills LastModifiedBy. A JSON boolean false becomes
							// the string "False" through Boolean's own formatting.
							case "HyperlinksChanged":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.LastModifiedBy = null;
								}
								else if (reader.TokenType == JsonToken.StartObject ||
								         reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.LastModifiedBy = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Lines fills Revision.
							case "Lines":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Revision = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Revision = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// LinksUpToDate fills Application. A boolean true is stored as "True",
							// not "true".
							case "LinksUpToDate":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Application = null;
								}
								else if (reader.TokenType == JsonToken.StartObject ||
								         reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Application = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// MMClips fills Version.
							case "MMClips":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Version = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Version = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Manager fills Template.
							case "Manager":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Template = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Template = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Notes fills Status.
							case "Notes":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Status = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Status = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Pages fills ContentType.
							case "Pages":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.ContentType = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.ContentType = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Paragraphs fills Language.
							case "Paragraphs":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Language = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Language = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// ScaleCrop fills Identifier, stored as the text of whatever primitive
							// arrives.
							case "ScaleCrop":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Identifier = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Identifier = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// SharedDoc fills Description.
							case "SharedDoc":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Description = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Description = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Slides fills Source.
							case "Slides":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Source = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Source = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Template fills Generator.
							case "Template":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Generator = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Generator = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// TotalTime fills Rights. A numeric value such as 15 becomes "15".
							case "TotalTime":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Rights = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Rights = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// Words fills Locale.
							case "Words":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Locale = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtAppDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Locale = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// HeadingPairs is an object, not a scalar, so there is no
							// object-or-array skip branch here. Shape checking is left to
							// ReadHeadingPairs, which skips non-objects and returns null.
							case "HeadingPairs":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Numeric = null;
								}
								else
								{
									// ReadHeadingPairs returns with the reader on the object's
									// closing brace. This loop's next Read then moves to the
									// following key.
									target.Numeric = ReadHeadingPairs(reader, handler);
								}
								break;
							}
							// TitlesOfParts is also an object, read by ReadTitlesOfParts. A JSON
							// null clears Named.
							case "TitlesOfParts":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Named = null;
								}
								else
								{
									// Any shape other than an object gives null after the handler
									// has skipped it.
									target.Named = ReadTitlesOfParts(reader, handler);
								}
								break;
							}
							default:
							{
								handler.SkipUnknownProperty("SjsCtAppDocumentProperties", propertyName, reader);
								break;
							}
						}
						break;
					}
					case JsonToken.EndObject:
					{
						return;
					}
					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Entry for the heading-pairs object. Same pattern: skip and return null for a non-object,
		/// fill a NumericValueSet, and check that the reader ends at the opening depth.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.DocumentProperties.NumericValueSet ReadHeadingPairs(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				// The handler gets the heading-pairs type name so its reports show where the bad
				// value was found.
				handler.SkipUnknownValue("SjsHeadingPairs", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.DocumentProperties.NumericValueSet result = new GrapeCity.Documents.Excel.AutoIo.DocumentProperties.NumericValueSet();
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Fills size, baseType and the workbook-info array on the result. Keys that are absent
			// leave their defaults.
			ReadHeadingPairsMembers(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Member loop for heading pairs. size is read as a number, baseType as text, and
		/// workbookInfoArray as a list of label entries.
		/// </summary>
		private static void ReadHeadingPairsMembers(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.DocumentProperties.NumericValueSet target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string) reader.Value;
						switch (propertyName)
						{
							case "size":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Value = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsHeadingPairs", propertyName, reader);
								}
								else
								{
									// Integer tokens convert exactly (4 becomes 4.0), and true
									// becomes 1. A string token is parsed with the current
									// culture, so "abc" throws FormatException here instead of
									// going to the handler.
									target.Value = System.Convert.ToDouble(reader.Value);
								}
								break;
							}
							// baseType is copied as text into Format. An object or array value is
							// skipped and Format is left unchanged.
							case "baseType":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Format = null;
								}
								else if (reader.TokenType == JsonToken.StartObject ||
								         reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsHeadingPairs", propertyName, reader);
								}
								else
								{
									target.Format = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The array of workbook entries. There is no object-or-array branch
							// because ReadWorkbookInfoList does its own shape check.
							case "workbookInfoArray":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Items = null;
								}
								else
								{
									// A non-array value gives null after skipping. A real array
									// gives a list with one slot per element.
									target.Items = ReadWorkbookInfoList(reader, handler);
								}
								break;
							}
							default:
							{
								handler.SkipUnknownProperty("SjsHeadingPairs", propertyName, reader);
								break;
							}
						}
						break;
					}
					case JsonToken.EndObject:
					{
						return;
					}
					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads one workbook-info object into a LabelEntry. ReadWorkbookInfoItems calls it only
		/// when the current token is StartObject, so the None and non-object branches here are not
		/// reached from that caller.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.DocumentProperties.LabelEntry ReadWorkbookInfo(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				// Kept so the method can stand alone. A non-object is skipped and null is
				// returned.
				handler.SkipUnknownValue("SjsWorkbookInfo", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.DocumentProperties.LabelEntry result = new GrapeCity.Documents.Excel.AutoIo.DocumentProperties.LabelEntry();
			// Depth of this element's opening brace, so the check confirms the reader stopped on
			// this element's own closing brace and not the array's.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Leaves the reader on the element's closing brace. The list loop's Read then moves to
			// the next element or to the array's end.
			ReadWorkbookInfoMembers(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Member loop for one workbook-info entry. It has two scalar keys, both stored as text.
		/// </summary>
		private static void ReadWorkbookInfoMembers(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.DocumentProperties.LabelEntry target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string) reader.Value;
						switch (propertyName)
						{
							// elementType fills Text. Null clears it, an object or array is
							// skipped, and other primitives are converted to string.
							case "elementType":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Text = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsWorkbookInfo", propertyName, reader);
								}
								else
								{
									target.Text = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// value fills Key. A numeric value such as 2 is stored as "2".
							case "value":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Key = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsWorkbookInfo", propertyName, reader);
								}
								else
								{
									target.Key = System.Convert.ToString(reader.Value);
								}
								break;
							}
							default:
							{
								// Unknown keys inside an entry go to the handler under the
								// workbook-info type name.
								handler.SkipUnknownProperty("SjsWorkbookInfo", propertyName, reader);
								break;
							}
						}
						break;
					}
					case JsonToken.EndObject:
					{
						return;
					}
					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Entry for the titles-of-parts object. It mirrors ReadHeadingPairs but builds a
		/// NamedValueSet whose list holds plain strings.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.DocumentProperties.NamedValueSet ReadTitlesOfParts(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				// A non-object value is skipped and gives null, which the bag then stores as its
				// Named value.
				handler.SkipUnknownValue("SjsTitlesOfParts", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.DocumentProperties.NamedValueSet result = new GrapeCity.Documents.Excel.AutoIo.DocumentProperties.NamedValueSet();
			// Opening depth, compared after the member loop.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Fills size, baseType and the sheet-name list on the result.
			ReadTitlesOfPartsMembers(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Member loop for titles of parts. size is read as a double, baseType as text, and
		/// sheetsNameArray as a string list.
		/// </summary>
		private static void ReadTitlesOfPartsMembers(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.DocumentProperties.NamedValueSet target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string) reader.Value;
						switch (propertyName)
						{
							// size goes into Amount, not Value as it does in the heading-pairs
							// object.
							case "size":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Amount = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsTitlesOfParts", propertyName, reader);
								}
								else
								{
									// Same conversion as heading pairs: 3 becomes 3.0, true
									// becomes 1, and a string that doesn't parse under the current
									// culture throws.
									target.Amount = System.Convert.ToDouble(reader.Value);
								}
								break;
							}
							// baseType is copied as text into Format.
							case "baseType":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Format = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsTitlesOfParts", propertyName, reader);
								}
								else
								{
									target.Format = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The sheet names form a JSON array. Shape checking is left to
							// ReadStringList.
							case "sheetsNameArray":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Names = null;
								}
								else
								{
									// Non-string elements in the array become null entries instead
									// of being dropped, so the list length still equals the
									// element count.
									target.Names = ReadStringList(reader, handler);
								}
								break;
							}
							default:
							{
								handler.SkipUnknownProperty("SjsTitlesOfParts", propertyName, reader);
								break;
							}
						}
						break;
					}
					case JsonToken.EndObject:
					{
						return;
					}
					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads one custom-property object. ReadCustomPropertyItems calls it only on a StartObject
		/// token. The reader ends on the item's closing brace.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem ReadCustomProperty(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				// Reached only when called directly on a non-object. The handler skips the value
				// and null is returned.
				handler.SkipUnknownValue("SjsCtCustomDocumentProperties", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem result = new GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem();
			// Depth of this item's opening brace, checked after the member loop so the list loop
			// resumes in the right place.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Fills the item's scalar fields and its nested typed value.
			ReadCustomPropertyMembers(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Member loop for one custom property. It has four scalar keys, stored as text under the
		/// usual null and skip rules, and one nested object holding the typed value.
		/// </summary>
		private static void ReadCustomPropertyMembers(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string) reader.Value;
						switch (propertyName)
						{
							// fmtid fills Name.
							case "fmtid":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Name = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCustomDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Name = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// pid fills Value. A numeric id such as 2 is stored as the string "2".
							case "pid":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Value = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCustomDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Value = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// name fills Label.
							case "name":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Label = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCustomDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Label = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// linkTarget fills Description.
							case "linkTarget":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.Description = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsCtCustomDocumentProperties", propertyName, reader);
								}
								else
								{
									target.Description = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The typed value is a nested object whose single key names the type.
							// It is read by ReadPropertyValue, and a JSON null clears ValueInfo.
							case "propertyItemChildElement":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.ValueInfo = null;
								}
								else
								{
									// A non-object value is skipped and gives null. Otherwise the
									// reader comes back on the value object's closing brace.
									target.ValueInfo = ReadPropertyValue(reader, handler);
								}
								break;
							}
							default:
							{
								// Unknown keys on a custom property go to the handler under the
								// custom-properties type name.
								handler.SkipUnknownProperty("SjsCtCustomDocumentProperties", propertyName, reader);
								break;
							}
						}
						break;
					}
					case JsonToken.EndObject:
					{
						return;
					}
					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Entry for a custom property's typed value. It fills a PropertyValue from whichever
		/// type-named keys are present. If several are present, each one is stored in its own
		/// field.
		/// </summary>
		private static GrapeCity.Documents.Excel.AutoIo.DocumentProperties.PropertyValue ReadPropertyValue(JsonReader reader, UnknownValueHandler handler)
		{
			if (reader.TokenType == JsonToken.None)
			{
				reader.Read();
			}
			if (reader.TokenType != JsonToken.StartObject)
			{
				// A value that isn't an object, for example a bare string, is skipped and gives
				// null.
				handler.SkipUnknownValue("SjsOlePropertyValueChoice", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
				return null;
			}
			GrapeCity.Documents.Excel.AutoIo.DocumentProperties.PropertyValue result = new GrapeCity.Documents.Excel.AutoIo.DocumentProperties.PropertyValue();
			// Opening depth, checked once the member loop has returned.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Fills one field per recognised type key. Keys that are absent stay at their
			// defaults.
			ReadPropertyValueMembers(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Member loop for the typed value. Every recognised key is stored as a string, whatever
		/// its declared type, so numbers, booleans and dates arrive in their Convert.ToString form.
		/// </summary>
		private static void ReadPropertyValueMembers(JsonReader reader, GrapeCity.Documents.Excel.AutoIo.DocumentProperties.PropertyValue target, UnknownValueHandler handler)
		{
			do
			{
				switch (reader.TokenType)
				{
					case JsonToken.PropertyName:
					{
						string propertyName = (string) reader.Value;
						switch (propertyName)
						{
							// vt:lpwstr and lpwstr are separate keys that fill separate fields,
							// StringValue and RawText. Data written under one is not seen under
							// the other.
							case "vt:lpwstr":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.StringValue = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsOlePropertyValueChoice", propertyName, reader);
								}
								else
								{
									target.StringValue = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The key without a prefix fills RawText.
							case "lpwstr":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.RawText = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsOlePropertyValueChoice", propertyName, reader);
								}
								else
								{
									target.RawText = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The integer type is kept as text: 42 becomes "42". No range check is
							// done here.
							case "vt:i4":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.IntValue = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsOlePropertyValueChoice", propertyName, reader);
								}
								else
								{
									target.IntValue = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The double type is kept as text, formatted with the current culture,
							// so 2.5 may be stored as "2,5".
							case "vt:r8":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.DoubleValue = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsOlePropertyValueChoice", propertyName, reader);
								}
								else
								{
									target.DoubleValue = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// A JSON boolean becomes "True" or "False". A string value such as "1"
							// is kept exactly as written.
							case "vt:bool":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.BoolValue = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsOlePropertyValueChoice", propertyName, reader);
								}
								else
								{
									target.BoolValue = System.Convert.ToString(reader.Value);
								}
								break;
							}
							// The file-time value is kept as text. If the reader has parsed it as
							// a DateTime, it is reformatted in the current culture.
							case "vt:filetime":
							{
								if (!reader.Read())
								{
									throw handler.CreateException("Error reading from JsonReader. File was truncated.");
								}
								if (reader.TokenType == JsonToken.Null)
								{
									target.DateValue = null;
								}
								else if (reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray)
								{
									handler.SkipUnknownValue("SjsOlePropertyValueChoice", propertyName, reader);
								}
								else
								{
									target.DateValue = System.Convert.ToString(reader.Value);
								}
								break;
							}
							default:
							{
								// Unrecognised type keys go to the handler, and none of the typed
								// fields is set for them.
								handler.SkipUnknownProperty("SjsOlePropertyValueChoice", propertyName, reader);
								break;
							}
						}
						break;
					}
					case JsonToken.EndObject:
					{
						return;
					}
					default:
					{
						throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
					}
				}
			}
			while (reader.Read());
		}

		/// <summary>
		/// Public entry for the custom-property array. Unlike the object readers, it throws if a
		/// fresh reader has no token at all, and it returns null only after skipping a non-array
		/// value.
		/// </summary>
		public static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem> ReadCustomPropertyList(JsonReader reader, UnknownValueHandler handler)
		{
			// Advances a fresh reader. Here a failed Read is reported as truncation instead of
			// being left to the shape check.
			if ((reader.TokenType == JsonToken.None) && !reader.Read())
			{
				throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			// An object, string or number given for docPropsCustom is skipped under the list type
			// name, and the section becomes null.
			if (reader.TokenType != JsonToken.StartArray)
			{
				handler.SkipUnknownValue("IReadOnlyListOfSjsCtCustomDocumentProperties", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem>();
			// Depth of the StartArray token. Json.NET gives the matching EndArray the same depth,
			// so the check below confirms the array was closed.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Appends one entry per array element, in order, and leaves the reader on EndArray.
			ReadCustomPropertyItems(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Element loop. Each element adds exactly one entry, even when it is null or skipped, so
		/// positions in the list match positions in the JSON. For example, [{...}, null, 7] gives
		/// three entries, the last two null.
		/// </summary>
		private static void ReadCustomPropertyItems(JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem> items, UnknownValueHandler handler)
		{
			do
			{
				GrapeCity.Documents.Excel.AutoIo.DocumentProperties.DocumentPropertyItem item;
				switch (reader.TokenType)
				{
					// Objects are parsed as custom properties. The reader returns on the element's
					// closing brace, ready for the next Read.
					case JsonToken.StartObject:
					{
						item = ReadCustomProperty(reader, handler);
						break;
					}
					// A JSON null element keeps its slot as a null entry.
					case JsonToken.Null:
					{
						item = null;
						break;
					}
					case JsonToken.EndArray:
					{
						return;
					}
					// Any other element type is passed to the handler with the array-element
					// marker and stored as null.
					default:
					{
						handler.SkipUnknownValue("IReadOnlyListOfSjsCtCustomDocumentProperties", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				// Runs for every element branch except EndArray, which returns before reaching it.
				items.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the workbook-info array of a heading-pairs object, using the same contract as
		/// ReadCustomPropertyList: truncation throws, a non-array is skipped and gives null, and
		/// one slot is kept per element.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.LabelEntry> ReadWorkbookInfoList(JsonReader reader, UnknownValueHandler handler)
		{
			if ((reader.TokenType == JsonToken.None) && !reader.Read())
			{
				throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				// A non-array workbookInfoArray is skipped under the workbook-info list type name,
				// and Items becomes null.
				handler.SkipUnknownValue("IReadOnlyListOfSjsWorkbookInfo", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.LabelEntry> result = new System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.LabelEntry>();
			// Opening depth of the array, compared with the depth of the token the element loop
			// stops on.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Leaves the reader on EndArray. The heading-pairs member loop then reads on to its
			// next key.
			ReadWorkbookInfoItems(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Element loop for workbook entries. Objects become LabelEntry values, while nulls and
		/// unsupported elements become null slots, so ["x", {...}] gives [null, entry].
		/// </summary>
		private static void ReadWorkbookInfoItems(JsonReader reader, System.Collections.Generic.List<GrapeCity.Documents.Excel.AutoIo.DocumentProperties.LabelEntry> items, UnknownValueHandler handler)
		{
			do
			{
				GrapeCity.Documents.Excel.AutoIo.DocumentProperties.LabelEntry item;
				switch (reader.TokenType)
				{
					case JsonToken.StartObject:
					{
						item = ReadWorkbookInfo(reader, handler);
						break;
					}
					case JsonToken.Null:
					{
						item = null;
						break;
					}
					case JsonToken.EndArray:
					{
						return;
					}
					default:
					{
						// Elements such as numbers or strings go to the handler and keep their
						// position as null.
						handler.SkipUnknownValue("IReadOnlyListOfSjsWorkbookInfo", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				items.Add(item);
			}
			while (reader.Read());
		}

		/// <summary>
		/// Reads the sheet-name array of a titles-of-parts object into a list of strings, following
		/// the same truncation, shape and depth rules as the other list readers.
		/// </summary>
		private static System.Collections.Generic.IReadOnlyList<string> ReadStringList(JsonReader reader, UnknownValueHandler handler)
		{
			if ((reader.TokenType == JsonToken.None) && !reader.Read())
			{
				throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
			}
			if (reader.TokenType != JsonToken.StartArray)
			{
				// A non-array value is skipped under the string-list type name, and Names becomes
				// null.
				handler.SkipUnknownValue("IReadOnlyListOfString", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
				return null;
			}
			System.Collections.Generic.List<string> result = new System.Collections.Generic.List<string>();
			// Depth of the opening bracket, confirmed again once the element loop has stopped.
			int depth = reader.Depth;
			if (!reader.Read())
			{
				throw handler.CreateException("Error reading from JsonReader. File was truncated.");
			}
			// Leaves the reader on the closing bracket, with one list entry added per element.
			ReadStringItems(reader, result, handler);
			if (reader.Depth != depth)
			{
				throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
			}
			return result;
		}

		/// <summary>
		/// Element loop for strings. Only String tokens keep their text. Nulls and every other
		/// token type become null entries, so ["Sheet1", 2, null] gives ["Sheet1", null, null].
		/// </summary>
		private static void ReadStringItems(JsonReader reader, System.Collections.Generic.List<string> items, UnknownValueHandler handler)
		{
			do
			{
				string item;
				switch (reader.TokenType)
				{
					// Only real JSON strings are copied. A number is not turned into text here,
					// unlike the scalar fields elsewhere in this loader.
					case JsonToken.String:
					{
						item = System.Convert.ToString(reader.Value);
						break;
					}
					case JsonToken.Null:
					{
						item = null;
						break;
					}
					case JsonToken.EndArray:
					{
						return;
					}
					default:
					{
						// Numbers, booleans, objects and nested arrays are passed to the handler
						// with the array-element marker. For nested content, the next Read assumes
						// the skip consumed the whole element.
						handler.SkipUnknownValue("IReadOnlyListOfString", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
						item = null;
						break;
					}
				}
				// Every element except EndArray adds one entry, so the list length matches the
				// array length.
				items.Add(item);
			}
			while (reader.Read());
		}
	}
}
