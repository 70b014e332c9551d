/*
 * Reads and writes the map parts of a report definition as XML, converting between elements and
 * the report model's map objects. Each Read method is a per-element callback: it checks the
 * reader's current local name, fills one property and returns true, or returns false so the
 * calling loop can report the node. Each Write method emits the matching child elements. Its
 * helpers leave out empty strings, default-valued expressions, zero lengths and empty collections.
 * Output element names come from property names, type names or a plural suffix, so they must match
 * the strings the read switches test.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{

	sealed internal partial class MapSerializer : ElementSerializer<global::GrapeCity.QuaveRen.PageReportModel.Map>
	{
		/// <summary>
		/// Collects the text of each MapCustomColor child of the current element as a parsed
		/// expression, in document order. The loop stops at the end tag whose name matches the
		/// starting element. Text, whitespace and other node kinds are ignored, and other element
		/// names only produce a warning.
		/// </summary>
		private System.Collections.Generic.IEnumerable<global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo> ReadMapCustomColorRules(ReportXmlReader reader)
		{
			Manager.RegisterVerbose("Begin ReadMapCustomColorRules", System.Array.Empty<object>());
			string elementName = reader.LocalName;
			System.Collections.Generic.List<global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo> rules = new System.Collections.Generic.List<global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo>();
			// A self-closing element has no end tag, so reading on would run past it; the empty
			// list is returned instead.
			if (reader.IsEmptyElement)
			{
				return rules;
			}
			while (reader.Read())
			{
				System.Xml.XmlNodeType nodeType = reader.NodeType;
				if (nodeType == System.Xml.XmlNodeType.Element)
				{
					if (reader.LocalName == "MapCustomColor")
					{
						// ReadString takes the element's text, which Parse turns into an
						// expression.
						rules.Add(global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString()));
					}
					else
					{
						Manager.RegisterWarning("Unexpected node for MapCustomColors: {0},", new object[]{reader.LocalName});
					}
				}
				else if (nodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == elementName)
				{
					break;
				}
			}
			Manager.RegisterVerbose("End ReadMapCustomColorRules", System.Array.Empty<object>());
			return rules;
		}
		/// <summary>
		/// Field callback for a MapPolygon. The shared spatial-element fields are tried first, so
		/// VectorData and MapFields are handled the same way as for lines. Returning false tells
		/// the caller the node was not recognised.
		/// </summary>
		private bool ReadMapPolygon(ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.MapPolygon mapPolygon)
		{
			if (ReadMapSpatialElement(reader, mapPolygon))
			{
				return true;
			}
			switch (reader.LocalName)
			{
				case "UseCustomPolygonTemplate":
					mapPolygon.UseCustomPolygonTemplate = global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString());
					return true;
				case "UseCustomCenterPointTemplate":
					mapPolygon.UseCustomCenterPointTemplate = global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString());
					return true;
				case "MapPolygonTemplate":
					mapPolygon.MapPolygonTemplate = this.ReadObject<global::GrapeCity.QuaveRen.PageReportModel.MapPolygonTemplate>(reader, new System.Func<ReportXmlReader, global::GrapeCity.QuaveRen.PageReportModel.MapPolygonTemplate, bool>(ReadMapPolygonTemplate));
					return true;
				// The element is named after the template type, while the model property is
				// MapCenterPointTemplate. WriteMapPolygon produces the same element name because
				// WriteNamedObject uses typeof(MapMarkerTemplate).Name.
				case "MapMarkerTemplate":
					mapPolygon.MapCenterPointTemplate = this.ReadObject<global::GrapeCity.QuaveRen.PageReportModel.MapMarkerTemplate>(reader, new System.Func<ReportXmlReader, global::GrapeCity.QuaveRen.PageReportModel.MapMarkerTemplate, bool>(ReadMapMarkerTemplate));
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Output order follows these calls: the spatial-element fields, the center point template,
		/// the two flags and then the polygon template.
		/// </summary>
		private void WriteMapPolygon(System.Xml.XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.MapPolygon mapPolygon)
		{
			WriteMapSpatialElement(writer, mapPolygon);
			this.WriteNamedObject<global::GrapeCity.QuaveRen.PageReportModel.MapMarkerTemplate>(writer, mapPolygon.MapCenterPointTemplate, new System.Action<System.Xml.XmlWriter, global::GrapeCity.QuaveRen.PageReportModel.MapMarkerTemplate>(WriteMapMarkerTemplate));
			// A flag whose text equals "False" in any letter case, or is empty, is left out. For
			// example "false" is omitted while "True" is written.
			this.WriteExpressionWithDefault<global::GrapeCity.QuaveRen.PageReportModel.MapPolygon, string>(writer, mapPolygon, m => m.UseCustomPolygonTemplate, "False");
			this.WriteExpressionWithDefault<global::GrapeCity.QuaveRen.PageReportModel.MapPolygon, string>(writer, mapPolygon, m => m.UseCustomCenterPointTemplate, "False");
			this.WriteNamedObject<global::GrapeCity.QuaveRen.PageReportModel.MapPolygonTemplate>(writer, mapPolygon.MapPolygonTemplate, new System.Action<System.Xml.XmlWriter, global::GrapeCity.QuaveRen.PageReportModel.MapPolygonTemplate>(WriteMapPolygonTemplate));
		}
		private bool ReadMapLine(ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.MapLine mapLine)
		{
			if (ReadMapSpatialElement(reader, mapLine))
			{
				return true;
			}
			switch (reader.LocalName)
			{
				case "UseCustomLineTemplate":
					mapLine.UseCustomLineTemplate = global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString());
					return true;
				case "MapLineTemplate":
					mapLine.MapLineTemplate = this.ReadObject<global::GrapeCity.QuaveRen.PageReportModel.MapLineTemplate>(reader, new System.Func<ReportXmlReader, global::GrapeCity.QuaveRen.PageReportModel.MapLineTemplate, bool>(ReadMapLineTemplate));
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Handles the elements common to every spatial element. MapFields entries are appended to
		/// the existing collection rather than replacing it. Each MapField gets its Name from the
		/// item's Name attribute before its children are read.
		/// </summary>
		private bool ReadMapSpatialElement(ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.MapSpatialElement mapSpatialElement)
		{
			switch (reader.LocalName)
			{
				case "VectorData":
					mapSpatialElement.VectorData = reader.ReadString();
					return true;
				case "MapFields":
					global::GrapeCity.QuaveRen.Rdl.Tools.CollectionExtensions.AddRange<System.Collections.Generic.ICollection<global::GrapeCity.QuaveRen.PageReportModel.MapField>, global::GrapeCity.QuaveRen.PageReportModel.MapField>(mapSpatialElement.MapFields, this.ReadCollection<global::GrapeCity.QuaveRen.PageReportModel.MapField>(reader, "MapField", new System.Action<global::GrapeCity.QuaveRen.PageReportModel.MapField, string>((item, name) => item.Name = name), new System.Func<ReportXmlReader, global::GrapeCity.QuaveRen.PageReportModel.MapField, bool>(ReadMapField)));
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Writes VectorData only when it is non-empty. WriteItems pluralises "MapField" to
		/// "MapFields", matching the case ReadMapSpatialElement tests. Fields lacking a name or
		/// value are filtered out first, and no MapFields element appears when none remain.
		/// </summary>
		private void WriteMapSpatialElement(System.Xml.XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.MapSpatialElement mapSpatialElement)
		{
			WriteElement(writer, "VectorData", mapSpatialElement.VectorData);
			this.WriteItems<global::GrapeCity.QuaveRen.PageReportModel.MapField>(writer, "MapField", MapFieldExtensions.GetFieldsWithValue(mapSpatialElement.MapFields), new System.Action<System.Xml.XmlWriter, global::GrapeCity.QuaveRen.PageReportModel.MapField>(WriteMapField));
		}
		private void WriteMapLine(System.Xml.XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.MapLine mapLine)
		{
			WriteMapSpatialElement(writer, mapLine);
			// The expression's text is written only when non-empty, with no default comparison,
			// unlike the polygon flags.
			WriteElement(writer, "UseCustomLineTemplate", (string)mapLine.UseCustomLineTemplate);
			this.WriteNamedObject<global::GrapeCity.QuaveRen.PageReportModel.MapLineTemplate>(writer, mapLine.MapLineTemplate, new System.Action<System.Xml.XmlWriter, global::GrapeCity.QuaveRen.PageReportModel.MapLineTemplate>(WriteMapLineTemplate));
		}
		/// <summary>
		/// A field's Name may come from the Name attribute, set by ReadCollection, or from a Name
		/// child element; a child read later overwrites the attribute value.
		/// </summary>
		private bool ReadMapField(ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.MapField mapField)
		{
			switch (reader.LocalName)
			{
				case "Name":
					mapField.Name = reader.ReadString();
					return true;
				case "Value":
					mapField.Value = reader.ReadString();
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Both values are written as child elements, not as a Name attribute, and ReadMapField
		/// reads that child form back.
		/// </summary>
		private void WriteMapField(System.Xml.XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.MapField mapField)
		{
			writer.WriteElementString("Name", mapField.Name);
			writer.WriteElementString("Value", mapField.Value);
		}
		private bool ReadMapDataRegion(ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.MapDataRegion mapDataRegion)
		{
			switch (reader.LocalName)
			{
				case "DataSetName":
					mapDataRegion.DataSetName = reader.ReadString();
					return true;
				case "Filters":
					// Filters are read through the surrogate under "Filters" and appended to the
					// existing list.
					global::GrapeCity.QuaveRen.Rdl.Tools.CollectionExtensions.AddRange<System.Collections.Generic.IList<global::GrapeCity.QuaveRen.PageReportModel.Filter>, global::GrapeCity.QuaveRen.PageReportModel.Filter>(mapDataRegion.Filters, this.ReadSurrogate<System.Collections.Generic.IList<global::GrapeCity.QuaveRen.PageReportModel.Filter>>("Filters", reader));
					return true;
				case "MapMember":
					mapDataRegion.MapMember = this.ReadObject<global::GrapeCity.QuaveRen.PageReportModel.MapMember>(reader, new System.Func<ReportXmlReader, global::GrapeCity.QuaveRen.PageReportModel.MapMember, bool>(ReadMapMember));
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// The Name attribute has to be written before any child element, because an XmlWriter can
		/// only add attributes while the start tag is still open.
		/// </summary>
		private void WriteMapDataRegion(System.Xml.XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.MapDataRegion mapDataRegion)
		{
			writer.WriteAttributeString("Name", mapDataRegion.Name);
			this.WriteStringProperty<global::GrapeCity.QuaveRen.PageReportModel.MapDataRegion>(writer, mapDataRegion, m => m.DataSetName);
			this.WriteNamedObject<global::GrapeCity.QuaveRen.PageReportModel.MapMember>(writer, mapDataRegion.MapMember, new System.Action<System.Xml.XmlWriter, global::GrapeCity.QuaveRen.PageReportModel.MapMember>(WriteMapMember));
			// An empty filter list produces no Filters element at all.
			if (mapDataRegion.Filters.Count > 0)
			{
				WriteSurrogate(mapDataRegion.Filters, "Filters", writer);
			}
		}
		private bool ReadMapMember(ReportXmlReader reader, global::GrapeCity.QuaveRen.PageReportModel.MapMember mapMember)
		{
			switch (reader.LocalName)
			{
				// Both "Grouping" and "Group" element names are read into the same property
				// through the "Grouping" surrogate.
				case "Grouping":
				case "Group":
					mapMember.Group = this.ReadSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Grouping>("Grouping", reader);
					return true;
				// Nested MapMember elements are read recursively, so a chain of members becomes a
				// linked list through ChildMember, as deep as the XML nests.
				case "MapMember":
					mapMember.ChildMember = this.ReadObject<global::GrapeCity.QuaveRen.PageReportModel.MapMember>(reader, new System.Func<ReportXmlReader, global::GrapeCity.QuaveRen.PageReportModel.MapMember, bool>(ReadMapMember));
					return true;
				default:
					return false;
			}
		}
		/// <summary>
		/// Mirrors ReadMapMember: the group first, then the child member recursively, giving one
		/// nested MapMember per level.
		/// </summary>
		private void WriteMapMember(System.Xml.XmlWriter writer, global::GrapeCity.QuaveRen.PageReportModel.MapMember mapMember)
		{
			this.WriteIfNotEmpty<global::GrapeCity.QuaveRen.PageReportModel.Grouping>(writer, mapMember.Group);
			if (mapMember.ChildMember != null)
			{
				this.WriteNamedObject<global::GrapeCity.QuaveRen.PageReportModel.MapMember>(writer, mapMember.ChildMember, new System.Action<System.Xml.XmlWriter, global::GrapeCity.QuaveRen.PageReportModel.MapMember>(WriteMapMember));
			}
		}
		/// <summary>
		/// Reads a wrapper element whose children are items of type T0. For each child element a
		/// new T0 is created and optionally named from its Name attribute. Its children are then
		/// passed to fieldReader until the end tag named elementName. The item is added even if
		/// fieldReader recognised nothing. The outer loop ends at the end tag matching the
		/// wrapper's own name, captured before reading.
		/// </summary>
		private System.Collections.Generic.IEnumerable<T0> ReadCollection<T0>(ReportXmlReader reader, string elementName, System.Action<T0, string> nameSetter, System.Func<ReportXmlReader, T0, bool> fieldReader) where T0 : new()
		{
			Manager.RegisterVerbose("Begin Read Collection of " + elementName, System.Array.Empty<object>());
			string collectionName = reader.LocalName;
			System.Collections.Generic.List<T0> items = new System.Collections.Generic.List<T0>();
			// A self-closing wrapper yields an empty list without moving the reader.
			if (reader.IsEmptyElement)
			{
				Manager.RegisterVerbose("End Read Collection of " + elementName, System.Array.Empty<object>());
				return items;
			}
			while (reader.Read())
			{
				System.Xml.XmlNodeType nodeType = reader.NodeType;
				if (nodeType != System.Xml.XmlNodeType.Element)
				{
					if (nodeType == System.Xml.XmlNodeType.EndElement && reader.LocalName == collectionName)
					{
						break;
					}
					continue;
				}
				// Every child element is treated as an item regardless of its name; elementName is
				// only used to find the item's end tag and in warnings.
				T0 item = new T0();
				if (nameSetter != null)
				{
					ReadNameAttribute(reader, new System.Action<string>(name => nameSetter(item, name)));
				}
				// A self-closing item has no children and no end tag, so it is added as created
				// and named.
				if (!reader.IsEmptyElement)
				{
					// ReportUnexpectedNode skips past the unknown element, leaving the reader
					// already on the next node. Setting skipped makes the next pass examine that
					// node instead of calling Read and stepping over it.
					bool skipped = false;
					while (skipped || reader.Read())
					{
						skipped = false;
						nodeType = reader.NodeType;
						if (nodeType != System.Xml.XmlNodeType.Element)
						{
							if (nodeType != System.Xml.XmlNodeType.EndElement || !(reader.LocalName == elementName))
							{
								continue;
							}
							break;
						}
						if (!fieldReader(reader, item))
						{
							ReportUnexpectedNode(elementName, reader);
							skipped = true;
						}
					}
				}
				items.Add(item);
			}
			Manager.RegisterVerbose("End Read Collection of " + elementName, System.Array.Empty<object>());
			return items;
		}
		/// <summary>
		/// Reads the Name attribute only when the element has attributes; otherwise the setter is
		/// not called and the item keeps its default name. MoveToElement leaves the reader on the
		/// element, so IsEmptyElement is then checked for the element itself.
		/// </summary>
		private void ReadNameAttribute(ReportXmlReader reader, System.Action<string> setter)
		{
			if (reader.AttributeCount <= 0)
			{
				return;
			}
			setter.Invoke(reader.GetAttribute("Name"));
			reader.MoveToElement();
		}
		/// <summary>
		/// Logs the unexpected name and then skips the whole element, including its children, so
		/// their names are not read as fields.
		/// </summary>
		private void ReportUnexpectedNode(string elementName, ReportXmlReader reader)
		{
			Manager.RegisterWarning("Unexpected node for " + elementName + ": " + reader.LocalName + ",", System.Array.Empty<object>());
			reader.Skip();
		}

		/// <summary>
		/// Null or empty values produce no element, which is how optional string properties are
		/// left out of the output.
		/// </summary>
		public void WriteElement(global::System.Xml.XmlWriter writer, string name, string value)
		{
			if (!string.IsNullOrEmpty(value))
			{
				writer.WriteElementString(name, value);
			}
		}
		/// <summary>
		/// Wraps whatever fieldsWriter emits in start and end tags named name. A null element
		/// writes nothing, not even an empty tag.
		/// </summary>
		private void WriteObjectElement<T0>(System.Xml.XmlWriter writer, string name, T0 element, System.Action<System.Xml.XmlWriter, T0> fieldsWriter) where T0 : class
		{
			Manager.RegisterVerbose("Begin Write " + name, System.Array.Empty<object>());
			if (element == null)
			{
				Manager.RegisterVerbose(name + " object passed in is null or empty", System.Array.Empty<object>());
				return;
			}
			writer.WriteStartElement(name);
			fieldsWriter.Invoke(writer, element);
			writer.WriteEndElement();
			Manager.RegisterVerbose("End Write " + name, System.Array.Empty<object>());
		}
		/// <summary>
		/// The element name is the accessed member's name, so expr must be a direct member access
		/// such as m =&gt; m.DataSetName. Any other body fails the MemberExpression cast. The
		/// lambda is compiled on every call.
		/// </summary>
		private void WriteStringProperty<T0>(System.Xml.XmlWriter writer, T0 item, System.Linq.Expressions.Expression<System.Func<T0, string>> expr)
		{
			string value = expr.Compile().Invoke(item);
			string name = ((System.Linq.Expressions.MemberExpression)expr.Body).Member.Name;
			WriteElement(writer, name, value);
		}
		private void WriteExpression<T0>(System.Xml.XmlWriter writer, T0 item, System.Linq.Expressions.Expression<System.Func<T0, global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo>> expr, bool force = false)
		{
			this.WriteExpressionElement<T0>(writer, item, expr, force, null);
		}
		/// <summary>
		/// The default is turned into text with the invariant culture, so the comparison does not
		/// depend on the current locale; for "False" the text stays "False".
		/// </summary>
		private void WriteExpressionWithDefault<T0, T1>(System.Xml.XmlWriter writer, T0 item, System.Linq.Expressions.Expression<System.Func<T0, global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo>> expr, T1 defaultValue) where T1 : global::System.IConvertible
		{
			this.WriteExpressionElement<T0>(writer, item, expr, false, defaultValue.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
		private void WriteExpressionElement<T0>(System.Xml.XmlWriter writer, T0 item, System.Linq.Expressions.Expression<System.Func<T0, global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo>> expr, bool force, string defaultValue)
		{
			global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo value = expr.Compile().Invoke(item);
			string name = ((System.Linq.Expressions.MemberExpression)expr.Body).Member.Name;
			WriteExpressionInfo(writer, name, value, force, defaultValue);
		}
		/// <summary>
		/// Writes the expression unless it is empty, null or equal to defaultValue ignoring case. A
		/// null defaultValue never equals a non-null string, so every non-empty expression is then
		/// written. When nothing is written and force is set, an empty element is emitted so the
		/// element is still present.
		/// </summary>
		private static void WriteExpressionInfo(System.Xml.XmlWriter writer, string elementName, global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo expressionInfo, bool force, string defaultValue)
		{
			if (expressionInfo != global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString
				&& expressionInfo != (global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)null
				&& !System.StringComparer.InvariantCultureIgnoreCase.Equals(expressionInfo.ToString(), defaultValue))
			{
				writer.WriteElementString(elementName, (string)expressionInfo);
				return;
			}
			if (force)
			{
				writer.WriteElementString(elementName, null);
			}
		}
		/// <summary>
		/// The element name is the type's simple name, e.g. MapLineTemplate for T0 =
		/// MapLineTemplate, which is why the read switches test those exact type names.
		/// </summary>
		private void WriteNamedObject<T0>(System.Xml.XmlWriter writer, T0 element, System.Action<System.Xml.XmlWriter, T0> fieldsWriter) where T0 : class
		{
			string name = typeof(T0).Name;
			this.WriteObjectElement<T0>(writer, name, element, fieldsWriter);
		}
		private void WriteItems<T0>(System.Xml.XmlWriter writer, string itemElementName, System.Collections.Generic.ICollection<T0> items, System.Action<System.Xml.XmlWriter, T0> fieldsWriter) where T0 : class
		{
			// The collection name is the item name plus "s", e.g. MapField becomes MapFields.
			string collectionElementName = itemElementName + "s";
			this.WriteItemCollection<T0>(writer, collectionElementName, itemElementName, items, fieldsWriter);
		}
		private void WriteItemCollection<T0>(System.Xml.XmlWriter writer, string collectionElementName, string itemElementName, System.Collections.Generic.ICollection<T0> items, System.Action<System.Xml.XmlWriter, T0> fieldsWriter) where T0 : class
		{
			// Null or empty collections write no wrapper element; null items inside are skipped by
			// WriteObjectElement.
			if (items == null || items.Count == 0)
			{
				return;
			}
			writer.WriteStartElement(collectionElementName);
			foreach (T0 item in items)
			{
				this.WriteObjectElement<T0>(writer, itemElementName, item, fieldsWriter);
			}
			writer.WriteEndElement();
		}
		private void WriteExpressionCollection(System.Xml.XmlWriter writer, string collectionElementName, string itemElementName, System.Collections.Generic.ICollection<global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo> items)
		{
			if (items == null || items.Count == 0)
			{
				return;
			}
			writer.WriteStartElement(collectionElementName);
			foreach (global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo item in items)
			{
				// Null and empty expressions are dropped, so a collection holding only empty items
				// still writes an empty wrapper element.
				if (item != (global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)null
					&& item != global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString)
				{
					writer.WriteElementString(itemElementName, (string)item);
				}
			}
			writer.WriteEndElement();
		}
		private void WriteLength(global::GrapeCity.QuaveRen.PageReportModel.ReportItem owner, global::GrapeCity.QuaveRen.PageReportModel.Length value, string elementName, System.Xml.XmlWriter writer)
		{
			WriteLengthElement(owner, value, elementName, writer, false);
		}
		/// <summary>
		/// Nothing is written for an owner inside a data region, or for an undefined or invalid
		/// length. Otherwise the value is written unless it truncates to zero twips. A length below
		/// one twip casts to 0 and is omitted, unless writeNull is set.
		/// </summary>
		private void WriteLengthElement(global::GrapeCity.QuaveRen.PageReportModel.ReportItem owner, global::GrapeCity.QuaveRen.PageReportModel.Length value, string elementName, System.Xml.XmlWriter writer, bool writeNull)
		{
			if (ReportObjectSerializer.IsWithinDataRegion(owner) || value.IsUndefined || !value.IsValid)
			{
				return;
			}
			if (writeNull || (int)value.ToTwips() != 0)
			{
				writer.WriteElementString(elementName, (string)value);
			}
		}
		/// <summary>
		/// Null never matches. Otherwise the expression text is compared with value ignoring case
		/// under the invariant culture, so "FALSE" equals "False".
		/// </summary>
		private static bool IsExpressionEqual(global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo expr, string value)
		{
			if ((global::GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo)null == expr)
			{
				return false;
			}
			return System.StringComparer.InvariantCultureIgnoreCase.Equals(expr.ToString(), value);
		}
		/// <summary>
		/// Creates a fresh T0 and hands it to ReadElement, adapting func to its argument order and
		/// ignoring the surrogate argument; whatever ReadElement returns is passed back.
		/// </summary>
		private T0 ReadObject<T0>(ReportXmlReader reader, System.Func<ReportXmlReader, T0, bool> func) where T0 : new()
		{
			return this.ReadElement<T0>(reader, new T0(), new System.Func<T0, ReportXmlReader, ElementSurrogate<global::GrapeCity.QuaveRen.PageReportModel.Map>, bool>((item, itemReader, surrogate) => func(itemReader, item)), null);
		}
	}
	static internal class MapFieldExtensions
	{
		/// <summary>
		/// Keeps only fields whose Name and Value are both non-empty and copies them into a new
		/// list. The writer therefore iterates a snapshot that later changes to MapFields do not
		/// affect.
		/// </summary>
		public static System.Collections.Generic.ICollection<global::GrapeCity.QuaveRen.PageReportModel.MapField> GetFieldsWithValue(this System.Collections.Generic.IEnumerable<global::GrapeCity.QuaveRen.PageReportModel.MapField> mapFields)
		{
			return System.Linq.Enumerable.ToList<global::GrapeCity.QuaveRen.PageReportModel.MapField>(System.Linq.Enumerable.Where<global::GrapeCity.QuaveRen.PageReportModel.MapField>(mapFields, f => !string.IsNullOrEmpty(f.Name) && !string.IsNullOrEmpty(f.Value)));
		}
	}
}
