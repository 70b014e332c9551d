/*
 * Turns a document-properties object into JSON through a Newtonsoft JsonWriter. The result is an
 * object with up to three groups: custom, core and extended. Each method writes exactly one JSON
 * value at the writer's current position. For a null input that value is JSON null; otherwise the
 * method opens an object or array, adds a name/value pair only for members that are non-null (or
 * HasValue), and closes it, so absent members are left out rather than written as null. The
 * top-level call descends through the helpers: custom items lead to their typed values, and the
 * extended bag leads to its numeric and named sets, then to label entries and string arrays. All
 * methods are static and keep no state between calls.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.DocumentProperties;

namespace GrapeCity.Documents.Excel.AutoIo
{
	/// <summary>
	/// Holds only static writers; callers pass the same JsonWriter down every nested call, so
	/// output order follows call order.
	/// </summary>
	internal class DocumentPropertiesSerializer
	{
		/// <summary>
		/// Writes the whole properties tree as one value, with keys always in the order
		/// docPropsCustom, docPropsCore, docPropsApp. For example, if only CoreProperties is set,
		/// the output is {"docPropsCore":{...}}; if all three are null, it is {}.
		/// </summary>
		public static void WriteDocumentProperties(JsonWriter writer, DocumentPropertiesConverter properties) 
		{
			if (properties == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				writer.WriteStartObject();
				// Each name must be written before the nested call, because the nested method
				// supplies the value that completes the pair. The surrounding check drops the key
				// entirely instead of emitting "docPropsCustom": null.
				if (properties.CustomProperties != null) 
				{
					writer.WritePropertyName("docPropsCustom");
					DocumentPropertiesSerializer.WriteCustomProperties(writer, properties.CustomProperties);
				}
				if (properties.CoreProperties != null) 
				{
					writer.WritePropertyName("docPropsCore");
					DocumentPropertiesSerializer.WriteCoreProperties(writer, properties.CoreProperties);
				}
				if (properties.ExtendedProperties != null) 
				{
					writer.WritePropertyName("docPropsApp");
					DocumentPropertiesSerializer.WriteAppProperties(writer, properties.ExtendedProperties);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// Emits a flat object of scalar values, one key per non-null member, in the fixed order of
		/// the checks below. A CoreProperties with every member null produces {} rather than null.
		/// </summary>
		public static void WriteCoreProperties(JsonWriter writer, CoreProperties core) 
		{
			if (core == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				// Only the non-null check decides inclusion, so an empty string member is still
				// written, as "".
				writer.WriteStartObject();
				if (core.Title != null) 
				{
					writer.WritePropertyName("title");
					writer.WriteValue(core.Title);
				}
				if (core.Subject != null) 
				{
					writer.WritePropertyName("subject");
					writer.WriteValue(core.Subject);
				}
				if (core.Author != null) 
				{
					writer.WritePropertyName("creator");
					writer.WriteValue(core.Author);
				}
				if (core.Keywords != null) 
				{
					writer.WritePropertyName("keywords");
					writer.WriteValue(core.Keywords);
				}
				if (core.Comments != null) 
				{
					writer.WritePropertyName("description");
					writer.WriteValue(core.Comments);
				}
				if (core.LastSavedBy != null) 
				{
					writer.WritePropertyName("lastModifiedBy");
					writer.WriteValue(core.LastSavedBy);
				}
				if (core.RevisionNumber != null) 
				{
					writer.WritePropertyName("revision");
					writer.WriteValue(core.RevisionNumber);
				}
				if (core.CreatedDate != null) 
				{
					writer.WritePropertyName("created");
					writer.WriteValue(core.CreatedDate);
				}
				if (core.LastSavedTime != null) 
				{
					writer.WritePropertyName("modified");
					writer.WriteValue(core.LastSavedTime);
				}
				if (core.Category != null) 
				{
					writer.WritePropertyName("category");
					writer.WriteValue(core.Category);
				}
				if (core.ContentStatus != null) 
				{
					writer.WritePropertyName("contentStatus");
					writer.WriteValue(core.ContentStatus);
				}
				if (core.LastPrinted != null) 
				{
					writer.WritePropertyName("lastPrinted");
					writer.WriteValue(core.LastPrinted);
				}
				if (core.Language != null) 
				{
					writer.WritePropertyName("language");
					writer.WriteValue(core.Language);
				}
				if (core.DocumentVersion != null) 
				{
					writer.WritePropertyName("version");
					writer.WriteValue(core.DocumentVersion);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// Each member of the bag is written under the key named just before it, in the order of
		/// the checks. The scalar members come first, and the two nested sets are always last,
		/// after Words.
		/// </summary>
		public static void WriteAppProperties(JsonWriter writer, DocumentPropertyBag app) 
		{
			if (app == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				// As with the core group, a bag whose members are all null yields {}, which is
				// distinct from the null written for a missing bag.
				writer.WriteStartObject();
				if (app.Title != null) 
				{
					writer.WritePropertyName("AppVersion");
					writer.WriteValue(app.Title);
				}
				if (app.Subject != null) 
				{
					writer.WritePropertyName("Application");
					writer.WriteValue(app.Subject);
				}
				if (app.Author != null) 
				{
					writer.WritePropertyName("Bytes");
					writer.WriteValue(app.Author);
				}
				if (app.Keywords != null) 
				{
					writer.WritePropertyName("Characters");
					writer.WriteValue(app.Keywords);
				}
				if (app.Comments != null) 
				{
					writer.WritePropertyName("CharactersWithSpaces");
					writer.WriteValue(app.Comments);
				}
				if (app.Category != null) 
				{
					writer.WritePropertyName("Company");
					writer.WriteValue(app.Category);
				}
				if (app.Manager != null) 
				{
					writer.WritePropertyName("DigSig");
					writer.WriteValue(app.Manager);
				}
				if (app.Company != null) 
				{
					writer.WritePropertyName("DocSecurity");
					writer.WriteValue(app.Company);
				}
				if (app.Created != null) 
				{
					writer.WritePropertyName("HiddenSlides");
					writer.WriteValue(app.Created);
				}
				if (app.Modified != null) 
				{
					writer.WritePropertyName("HyperlinkBase");
					writer.WriteValue(app.Modified);
				}
				if (app.LastModifiedBy != null) 
				{
					writer.WritePropertyName("HyperlinksChanged");
					writer.WriteValue(app.LastModifiedBy);
				}
				if (app.Revision != null) 
				{
					writer.WritePropertyName("Lines");
					writer.WriteValue(app.Revision);
				}
				if (app.Application != null) 
				{
					writer.WritePropertyName("LinksUpToDate");
					writer.WriteValue(app.Application);
				}
				if (app.Version != null) 
				{
					writer.WritePropertyName("MMClips");
					writer.WriteValue(app.Version);
				}
				if (app.Template != null) 
				{
					writer.WritePropertyName("Manager");
					writer.WriteValue(app.Template);
				}
				if (app.Status != null) 
				{
					writer.WritePropertyName("Notes");
					writer.WriteValue(app.Status);
				}
				if (app.ContentType != null) 
				{
					writer.WritePropertyName("Pages");
					writer.WriteValue(app.ContentType);
				}
				if (app.Language != null) 
				{
					writer.WritePropertyName("Paragraphs");
					writer.WriteValue(app.Language);
				}
				if (app.Identifier != null) 
				{
					writer.WritePropertyName("ScaleCrop");
					writer.WriteValue(app.Identifier);
				}
				if (app.Description != null) 
				{
					writer.WritePropertyName("SharedDoc");
					writer.WriteValue(app.Description);
				}
				if (app.Source != null) 
				{
					writer.WritePropertyName("Slides");
					writer.WriteValue(app.Source);
				}
				if (app.Generator != null) 
				{
					writer.WritePropertyName("Template");
					writer.WriteValue(app.Generator);
				}
				if (app.Rights != null) 
				{
					writer.WritePropertyName("TotalTime");
					writer.WriteValue(app.Rights);
				}
				if (app.Locale != null) 
				{
					writer.WritePropertyName("Words");
					writer.WriteValue(app.Locale);
				}
				// HeadingPairs and TitlesOfParts are written as nested objects by their own
				// helpers rather than as scalars. The name is emitted first so that the helper's
				// object becomes its value.
				if (app.Numeric != null) 
				{
					writer.WritePropertyName("HeadingPairs");
					DocumentPropertiesSerializer.WriteNumericValueSet(writer, app.Numeric);
				}
				if (app.Named != null) 
				{
					writer.WritePropertyName("TitlesOfParts");
					DocumentPropertiesSerializer.WriteNamedValueSet(writer, app.Named);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// Value is a nullable struct, so it is tested with HasValue rather than a null check. The
		/// items list becomes the workbookInfoArray array, with one object per label entry.
		/// </summary>
		private static void WriteNumericValueSet(JsonWriter writer, NumericValueSet valueSet) 
		{
			if (valueSet == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				writer.WriteStartObject();
				if (valueSet.Value.HasValue) 
				{
					writer.WritePropertyName("size");
					// Passes the nullable itself; this runs only when HasValue is true, so a
					// number is written here.
					writer.WriteValue(valueSet.Value);
				}
				if (valueSet.Format != null) 
				{
					writer.WritePropertyName("baseType");
					writer.WriteValue(valueSet.Format);
				}
				if (valueSet.Items != null) 
				{
					writer.WritePropertyName("workbookInfoArray");
					DocumentPropertiesSerializer.WriteLabelEntries(writer, valueSet.Items);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// Called once per list element by WriteLabelEntries. A null element becomes a null array
		/// slot, so the array keeps the list's length: [a, null] is written as [{...}, null].
		/// </summary>
		private static void WriteLabelEntry(JsonWriter writer, LabelEntry entry) 
		{
			if (entry == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				writer.WriteStartObject();
				if (entry.Text != null) 
				{
					writer.WritePropertyName("elementType");
					writer.WriteValue(entry.Text);
				}
				if (entry.Key != null) 
				{
					writer.WritePropertyName("value");
					writer.WriteValue(entry.Key);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// Mirrors WriteNumericValueSet, but the Amount count is written as size and the names
		/// become a plain string array under sheetsNameArray.
		/// </summary>
		private static void WriteNamedValueSet(JsonWriter writer, NamedValueSet valueSet) 
		{
			if (valueSet == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				writer.WriteStartObject();
				if (valueSet.Amount.HasValue) 
				{
					writer.WritePropertyName("size");
					writer.WriteValue(valueSet.Amount);
				}
				if (valueSet.Format != null) 
				{
					writer.WritePropertyName("baseType");
					writer.WriteValue(valueSet.Format);
				}
				if (valueSet.Names != null) 
				{
					writer.WritePropertyName("sheetsNameArray");
					DocumentPropertiesSerializer.WriteStrings(writer, valueSet.Names);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// Writes one custom property as an object with up to four scalar keys and an optional
		/// nested value object. Called per element by WriteCustomProperties.
		/// </summary>
		private static void WritePropertyItem(JsonWriter writer, DocumentPropertyItem item) 
		{
			if (item == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				writer.WriteStartObject();
				if (item.Name != null) 
				{
					writer.WritePropertyName("fmtid");
					writer.WriteValue(item.Name);
				}
				if (item.Value != null) 
				{
					writer.WritePropertyName("pid");
					writer.WriteValue(item.Value);
				}
				if (item.Label != null) 
				{
					writer.WritePropertyName("name");
					writer.WriteValue(item.Label);
				}
				if (item.Description != null) 
				{
					writer.WritePropertyName("linkTarget");
					writer.WriteValue(item.Description);
				}
				// ValueInfo is delegated so that its typed slots sit in their own object under
				// propertyItemChildElement, not in the item object itself.
				if (item.ValueInfo != null) 
				{
					writer.WritePropertyName("propertyItemChildElement");
					DocumentPropertiesSerializer.WritePropertyValue(writer, item.ValueInfo);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// Each typed slot is checked on its own, with no else chain. If several are set, all of
		/// them appear side by side in one object, in the order below. If none is set, the result
		/// is {}.
		/// </summary>
		private static void WritePropertyValue(JsonWriter writer, PropertyValue value) 
		{
			if (value == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				writer.WriteStartObject();
				if (value.StringValue != null) 
				{
					writer.WritePropertyName("vt:lpwstr");
					writer.WriteValue(value.StringValue);
				}
				if (value.RawText != null) 
				{
					writer.WritePropertyName("lpwstr");
					writer.WriteValue(value.RawText);
				}
				if (value.IntValue != null) 
				{
					writer.WritePropertyName("vt:i4");
					writer.WriteValue(value.IntValue);
				}
				if (value.DoubleValue != null) 
				{
					writer.WritePropertyName("vt:r8");
					writer.WriteValue(value.DoubleValue);
				}
				if (value.BoolValue != null) 
				{
					writer.WritePropertyName("vt:bool");
					writer.WriteValue(value.BoolValue);
				}
				if (value.DateValue != null) 
				{
					writer.WritePropertyName("vt:filetime");
					writer.WriteValue(value.DateValue);
				}
				writer.WriteEndObject();
			}
		}

		/// <summary>
		/// A null list writes null, and an empty list writes []. Otherwise each item becomes one
		/// array element, in list order, including null elements.
		/// </summary>
		public static void WriteCustomProperties(JsonWriter writer, IReadOnlyList<DocumentPropertyItem> items) {
			if (items == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				writer.WriteStartArray();
				foreach (DocumentPropertyItem item in items) 
				{
					DocumentPropertiesSerializer.WritePropertyItem(writer, item);
				}
				writer.WriteEndArray();
			}
		}

		/// <summary>
		/// Builds the workbookInfoArray value. It has the same null, empty and order rules as
		/// WriteCustomProperties, with each element written by WriteLabelEntry.
		/// </summary>
		private static void WriteLabelEntries(JsonWriter writer, IReadOnlyList<LabelEntry> entries) 
		{
			if (entries == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				writer.WriteStartArray();
				foreach (LabelEntry entry in entries) 
				{
					DocumentPropertiesSerializer.WriteLabelEntry(writer, entry);
				}
				writer.WriteEndArray();
			}
		}

		/// <summary>
		/// Builds the sheetsNameArray value. Each string is written directly as an array element in
		/// list order, with no object wrapper.
		/// </summary>
		private static void WriteStrings(JsonWriter writer, IReadOnlyList<string> values) 
		{
			if (values == null) 
			{
				writer.WriteNull();
			}
			else 
			{
				writer.WriteStartArray();
				foreach (string value in values) 
				{
					writer.WriteValue(value);
				}
				writer.WriteEndArray();
			}
		}
	}
}
