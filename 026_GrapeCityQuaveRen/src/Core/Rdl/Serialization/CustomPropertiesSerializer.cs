/*
 * Converts a custom property collection to and from a CustomProperties element whose
 * CustomProperty entries each hold a Name and a Value. Reading either fills a collection taken
 * from the top of the manager's context stack or creates a new one. Each entry is parsed by
 * ReadCustomProperty, and entries without a name are reported and dropped. Writing emits every
 * definition in enumeration order.
 */
using System;
using System.Collections;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class CustomPropertiesSerializer : ReportObjectSerializer
	{
		public CustomPropertiesSerializer(RdlManager manager) : base(manager)
		{
		}

		public override Type ObjectType
		{
			get { return typeof(CustomPropertyDefinitionCollection); }
		}

		public override string ElementName
		{
			get { return "CustomProperties"; }
		}

		protected override object ReadObject(ReportXmlReader reader)
		{
			IList c = null;

			// When the top of the context stack is a custom property collection, entries are added
			// to it and it is popped; otherwise the stack is left unchanged and a new collection
			// is returned.
			if (Manager.Context.Count > 0)
				c = Manager.Context.Peek() as CustomPropertyDefinitionCollection;
			if (c == null)
				c = new CustomPropertyDefinitionCollection();
			else
				Manager.Context.Pop();

			// Nodes other than CustomProperty elements are ignored until the closing
			// CustomProperties tag ends the loop.
			while (reader.Read())
			{
				String elementName = reader.LocalName;
				if (reader.NodeType == XmlNodeType.Element && string.Equals(elementName, "CustomProperty"))
				{
					CustomPropertyDefinition p = ReadCustomProperty(reader);
					if (p != null)
						c.Add(p);
				}
				else if (reader.NodeType == XmlNodeType.EndElement && ElementName == elementName)
					break;
			}

			return c;
		}
		private CustomPropertyDefinition ReadCustomProperty(ReportXmlReader reader)
		{
			String name = "";
			String value = "";
			bool skipped = false;
			// After Skip the reader already sits on the next node, so the flag makes the loop
			// examine that node without calling Read again; otherwise a following sibling such as
			// Value would be passed over.
			while (skipped || reader.Read())
			{
				skipped = false;
				String localName = reader.LocalName;
				if (reader.NodeType == XmlNodeType.Element)
				{
					switch (localName)
					{
						case "Name":
							name = reader.ReadString();
							break;
						case "Value":
							value = reader.ReadString();
							break;
						default:
							reader.Skip();
							skipped = true;
							break;
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && "CustomProperty" == localName)
					break;
			}
			// A missing or empty Name registers an error and returns null, which the caller does
			// not add; a missing Value becomes an empty string expression.
			if (name == null || name.Length == 0)
			{
				Manager.RegisterError("CustomProperty has no name.");
				return null;
			}
			if (value == null)
				value = "";
			return new CustomPropertyDefinition(name, GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.FromString(value));
		}

		protected override void WriteObject(object reportObject, XmlWriter writer)
		{
			// An object that is not enumerable writes nothing, not even an empty CustomProperties
			// element.
			IEnumerable customProperties = reportObject as IEnumerable;
			if (customProperties == null)
				return;

			writer.WriteStartElement(this.ElementName, Manager.NamespaceUri);
			// Each item is cast to CustomPropertyDefinition, and its Value is written through
			// ToString.
			foreach (CustomPropertyDefinition cp in customProperties)
			{
				writer.WriteStartElement("CustomProperty");
				writer.WriteElementString("Name", cp.Name);
				writer.WriteElementString("Value", cp.Value.ToString());
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}
	}
}
