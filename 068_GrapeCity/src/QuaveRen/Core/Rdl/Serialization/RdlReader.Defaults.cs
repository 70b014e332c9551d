/*
 * Serializers that read and write report-definition XML for check boxes, cover flows and
 * custom-property lists. Each reader walks the child elements of its own element and fills the
 * model object, handing back any element it doesn't recognize. Each writer emits child elements in
 * a fixed order and leaves out values equal to their defaults, so that reading the output back
 * restores the same object.
 */
using System;
using System.Collections;
using System.Xml;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using ReportObject = System.Object;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class CheckBoxSerializer : ReportItemSurrogate<CheckBox>
	{
		public CheckBoxSerializer(SerializationContext manager) : base(manager, "CheckBox")
		{
		}

		protected override void ReadContent(XmlElementReader reader, CheckBox checkBox)
		{
			ReadElements(
				reader, checkBox,
				ReadCheckBoxElement,
				ElementSerializer<CheckBox>.HandleUnknownElement);
		}

		/// <summary>
		/// Returns true when the element was consumed. The shared report-item reader is tried
		/// first, so common elements never reach this switch. Returning false hands the element to
		/// the unknown-element handler that ReadContent passes in.
		/// </summary>
		private static bool ReadCheckBoxElement(CheckBox checkBox, XmlElementReader reader, ElementSerializer<CheckBox> surrogate)
		{
			bool readObjectProperties = ReportItemSurrogate<CheckBox>.TryReadReportItemElement(reader, checkBox, surrogate);
			if (readObjectProperties)
				return true;

			string elementName = reader.LocalName;

			switch (elementName)
			{
				case "DataElementStyle":
					checkBox.DataElementStyle = EnumReader.ReadEnum<DataElementStyle>(reader, checkBox.DataElementStyle, false);
					return true;
				case "Checked":
					checkBox.Checked = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "CheckAlignment":
					checkBox.CheckAlignment = EnumReader.ReadEnum<CheckAlignment>(reader, checkBox.CheckAlignment, false);
					break;
				case "Text":
					checkBox.Text = ExpressionInfo.Parse(reader.ReadString());
					break;
				default:
					// LayerName is accepted only in the extension namespace. A LayerName element
					// in any other namespace falls through to the unknown handler.
					if (elementName == "LayerName" && EnumReader.IsDDRdlExtensionNamespace(reader))
					{
						checkBox.LayerName = reader.ReadString();
						break;
					}
					return false;
			}

			return true;
		}

		protected override void WriteContent(System.Xml.XmlWriter writer, CheckBox checkBox)
		{
			// A check box without a name is not written at all, not even an empty element. A
			// message is registered instead, so it disappears from the output.
			if (string.IsNullOrEmpty(checkBox.Name))
			{
				NamespaceHelper.RegisterVerbose("CheckBox object name can not be emptu");
				return;
			}

			writer.WriteStartElement("CheckBox");
			writer.WriteAttributeString("Name", checkBox.Name);
			WriteExpressionElement(writer, "Bookmark", checkBox.Bookmark, IsEmptyExpression);
			if (checkBox.Custom.InnerXML.Length > 0)
			{
				WriteObject(checkBox.Custom, "Custom", writer);
			}

			// A DataElementName equal to Name is omitted, because it adds nothing to the output.
			if (checkBox.DataElementName.Length > 0 && checkBox.DataElementName != checkBox.Name)
			{
				writer.WriteElementString("DataElementName", checkBox.DataElementName);
			}

			if (checkBox.DataElementOutput != NamespaceHelper.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", checkBox.DataElementOutput.ToString());
			}

			if (checkBox.DataElementStyle != NamespaceHelper.Defaults.DataElementStyleDefault)
			{
				writer.WriteElementString("DataElementStyle", checkBox.DataElementStyle.ToString());
			}

			// Items whose layout is managed by a container get no Height, Left, Top or Width
			// elements. The same check repeats around each of these positions to keep the element
			// order intact.
			if (!ElementSerializerBase.IsLayoutManaged(checkBox))
			{
				if (!checkBox.Height.IsUndefined && checkBox.Height.IsValid)
					writer.WriteElementString("Height", (string)checkBox.Height);
			}

			WriteExpressionElement(writer, "Label", checkBox.Label, IsEmptyExpression);
			if (!ElementSerializerBase.IsLayoutManaged(checkBox))
			{
				// Left and Top are also dropped when they convert to 0 twips. Height and Width are
				// written whenever they are defined and valid, even when they are zero.
				if (!checkBox.Left.IsUndefined && checkBox.Left.IsValid)
					if (checkBox.Left.ToTwips() != 0)
					writer.WriteElementString("Left", (string)checkBox.Left);
			}

			WriteObject(checkBox.Style, "Style", writer);
			WriteExpressionElement(writer, "ToolTip", checkBox.ToolTip, IsEmptyExpression);
			if (!ElementSerializerBase.IsLayoutManaged(checkBox))
			{
				if (!checkBox.Top.IsUndefined && checkBox.Top.IsValid)
					if (checkBox.Top.ToTwips() != 0)
					writer.WriteElementString("Top", (string)checkBox.Top);
			}

			// Checked is written only when it differs from the empty expression and is not the
			// text "false" in any case. For example, "False" is left out, but "=Fields!X.Value" is
			// kept.
			if (checkBox.Checked != ExpressionInfo.EmptyString && !string.Equals((string)checkBox.Checked, bool.FalseString, StringComparison.InvariantCultureIgnoreCase))
			{
				writer.WriteElementString("Checked", (string)checkBox.Checked);
			}

			if (checkBox.CheckAlignment != NamespaceHelper.Defaults.CheckAlignment)
			{
				writer.WriteElementString("CheckAlignment", checkBox.CheckAlignment.ToString());
			}

			// Text is always emitted; an empty expression becomes an empty element rather than
			// being left out.
			if (checkBox.Text != ExpressionInfo.EmptyString)
				writer.WriteElementString("Text", (string)checkBox.Text);
			else
				writer.WriteElementString("Text", string.Empty);

			WriteObject(checkBox.Visibility, "Visibility", writer);
			if (!ElementSerializerBase.IsLayoutManaged(checkBox))
			{
				if (!checkBox.Width.IsUndefined && checkBox.Width.IsValid)
				writer.WriteElementString("Width", (string)checkBox.Width);
			}

			if (checkBox.ZIndex != NamespaceHelper.Defaults.ZIndexDefault)
			{
				writer.WriteElementString("ZIndex", XmlConvert.ToString(checkBox.ZIndex));
			}

			// A layer name that is null, empty or "default" (in any case) is not written. Any
			// other name goes under the "dd" prefix in the extension namespace.
			if (!string.IsNullOrEmpty(checkBox.LayerName))
			{
				if (!string.Equals(checkBox.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
					writer.WriteElementString("dd", "LayerName", NamespaceHelper.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), checkBox.LayerName);
			}
			writer.WriteEndElement(); // "CheckBox"
		}
	}

	internal sealed class CoverFlowSerializer : ElementSerializer<CoverFlow>
	{
		public CoverFlowSerializer(SerializationContext manager) : base(manager, "CoverFlow")
		{
		}

		/// <summary>
		/// Only NavigationItem and Slider are read. The null unknown-element handler is passed to
		/// ReadElements for every other child.
		/// </summary>
		protected override void ReadContent(XmlElementReader rdr, CoverFlow elem)
		{
			ReadElements(
				rdr, elem,
				static (coverFlow, reader, surr) =>
				{
					var elementName = reader.LocalName;
					switch (elementName)
					{
						case "NavigationItem":
							coverFlow.NavigationItem = surr.ReadObject<NavigationItem>(reader.LocalName, reader);
							break;
						case "Slider":
							coverFlow.Slider = surr.ReadObject<Slider>(reader.LocalName, reader);
							break;
						default: return false;
					}
					return true;
				},
				null);
		}

		protected override void WriteContent(System.Xml.XmlWriter writer, CoverFlow coverFlow)
		{
			// A child that is null is simply not written, so a cover flow with neither child
			// produces an empty CoverFlow element.
			WriteElement(
				writer, "CoverFlow", coverFlow,
				static (w, cf, s) =>
				{
					if (cf.NavigationItem != null)
						s.WriteObject(cf.NavigationItem, "NavigationItem", w);
					if (cf.Slider != null)
						s.WriteObject(cf.Slider, "Slider", w);
				});
		}// WriteContent
	}

	internal sealed class CustomPropertyCollectionSerializer : ElementSerializerBase
	{
		public CustomPropertyCollectionSerializer(SerializationContext manager) : base(manager)
		{
		}

		/// <summary>
		/// Fills a collection that a caller may have left on top of the context stack, or else a
		/// new one. Reading continues until the CustomProperties end element.
		/// </summary>
		protected override ReportObject ReadCollection(XmlElementReader reader)
		{
			IList definitions = null;
			// The loop has an empty body. When the stack is not empty, definitions ends up as the
			// top item cast to the collection type; it is null when the stack is empty or the top
			// holds another type.
			for (int c = NamespaceHelper.Context.Count, i = 0; i < c; i++
				, definitions = NamespaceHelper.Context.Peek() as CustomPropertyDefinitionCollection);
			// The reused collection is popped so that it is not found again for a later list.
			if (definitions != null)
				NamespaceHelper.Context.Pop();
			else
				definitions = new CustomPropertyDefinitionCollection();

			while (reader.Read())
			{
				string name = reader.LocalName;
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Elements other than CustomProperty are not skipped; reading just moves into
					// them and on.
					if (string.Equals(name, "CustomProperty"))
					{
						var ret = ReadCustomPropertyChild(reader);
						// Properties without a name come back as null and are dropped here, so the
						// list holds only named entries.
						if (ret != null)
							definitions.Add(ret);
					}
					continue;
				}

				if (reader.NodeType == XmlNodeType.EndElement
					&& ElementName == name)
					break;
			}// while
			return definitions;
		}

		/// <summary>
		/// Gathers the Name and Value children up to the CustomProperty end tag. A repeated Name or
		/// Value overwrites the earlier one.
		/// </summary>
		private CustomPropertyDefinition ReadCustomPropertyChild(XmlElementReader reader)
		{
			string definitionName = "";
			string definitionValue = "";
			bool skipped = false;

			// Skip already moves the reader to the next node. The flag keeps Read from being
			// called again, which would step over that node.
			while (skipped || reader.Read())
			{
				skipped = false;
				string name = reader.LocalName;
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (name)
					{
						case "Name":
							definitionName = reader.ReadString();
							break;
						case "Value":
							definitionValue = reader.ReadString();
							break;
						default:
							reader.Skip();
							skipped = true;
							break;
					}
					continue;
				}
				if (reader.NodeType == XmlNodeType.EndElement && "CustomProperty" == name)
					break;
			}
			if (string.IsNullOrEmpty(definitionName))
			{
				NamespaceHelper.RegisterError("CustomProperty has no name.");
				return null;
			}
			// If Value is absent, the empty default is parsed, so every returned definition
			// carries an expression.
			if(definitionValue == null)
			definitionValue = "";
			return new CustomPropertyDefinition(definitionName, ExpressionInfo.FromString(definitionValue));
		}

		/// <summary>
		/// Input that is not enumerable writes nothing. Otherwise each item is cast to
		/// CustomPropertyDefinition, and its Value is written through ToString.
		/// </summary>
		protected override void WriteCollection(ReportObject reportObject, XmlWriter writer)
		{
			IEnumerable defitions = reportObject as IEnumerable;

			if (defitions == null)
				return;

			writer.WriteStartElement(ElementName, NamespaceHelper.NamespaceUri);

			foreach (CustomPropertyDefinition def in defitions)
			{
				writer.WriteStartElement("CustomProperty");
				writer.WriteElementString("Name", def.Name);
				writer.WriteElementString("Value", def.Value.ToString());
				writer.WriteEndElement(); // "CustomProperty"
			}

			writer.WriteEndElement(); // "CustomProperties"
		}

		public override Type ObjectType
		{
			get { return typeof(CustomPropertyDefinitionCollection); }
		}

		/// <summary>
		/// XML element name
		/// </summary>
		public override string ElementName
		{
			// The read loop uses this name to find the closing tag, and the writer uses it to open
			// the collection element.
			get { return "CustomProperties"; }
		}
	}
}
