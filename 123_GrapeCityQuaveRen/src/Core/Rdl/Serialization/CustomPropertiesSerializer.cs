/*
 * Converts a CustomProperties element to and from a CustomPropertyDefinitionCollection, where each
 * CustomProperty child carries a Name and a Value expression. Reading fills a collection left on
 * top of the manager's context stack, popping it, or else a new one, and scans nodes until the
 * matching end tag, adding each named property. Writing emits one CustomProperty per item of an
 * enumerable value and nothing for any other value.
 */
using System;
using System.Collections;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class CustomPropertiesSerializer : RdlSerializer
    {
        public CustomPropertiesSerializer(SerializationContext manager)
            : base(manager)
        {
        }

        protected override object ReadCore(
            NamespaceMappingXmlReader reader)
        {
            IList ioDMEmbeddedModel = null;
            // Only a CustomPropertyDefinitionCollection on top of the stack is taken; any other
            // top object leaves the local null and stays on the stack.
            if (Manager2.Context.Count > 0)
            {
                ioDMEmbeddedModel =
                    Manager2.Context.Peek() as
                        CustomPropertyDefinitionCollection;
            }

            if (ioDMEmbeddedModel == null)
            {
                ioDMEmbeddedModel =
                    new CustomPropertyDefinitionCollection();
            }
            else
            {
                // The adopted collection is popped so it is filled once; when a new collection is
                // created, the stack is left untouched.
                Manager2.Context.Pop();
            }

            // A self-closing element has no end tag to wait for, so the collection returns as is,
            // with whatever items an adopted one already held.
            if (reader.IsEmptyElement)
            {
                return ioDMEmbeddedModel;
            }

            while (reader.Read())
            {
                string localName = reader.LocalName;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.NodeType == XmlNodeType.EndElement &&
                        ElementName == localName)
                    {
                        break;
                    }

                    continue;
                }

                // Other elements are not skipped as subtrees; the loop reads into them node by
                // node, so a CustomProperty nested inside one is still picked up.
                if (string.Equals(localName,
                    "CustomProperty", StringComparison.Ordinal))
                {
                    CustomPropertyDefinition
                        propertyDefinition = ReadCustomProperty(
                            reader);
                    if (propertyDefinition != null)
                    {
                        ioDMEmbeddedModel.Add(
                            propertyDefinition);
                    }
                }
            }

            return ioDMEmbeddedModel;
        }

        private CustomPropertyDefinition ReadCustomProperty(NamespaceMappingXmlReader reader)
        {
            string name = "";
            string expressionString = "";
            bool skipped = false;
            // After a Skip, the current node is processed without calling Read again; another Read
            // would pass over the sibling that follows the skipped element.
            while (skipped || reader.Read())
            {
                skipped = false;
                string localName = reader.LocalName;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.NodeType != XmlNodeType.EndElement ||
                        !("CustomProperty" ==
                           localName))
                    {
                        continue;
                    }

                    break;
                }

                switch (localName)
                {
                    case "Name":
                        name = reader.ReadString();
                        continue;
                    case "Value":
                        expressionString =
                            reader.ReadString();
                        continue;
                }

                // Unknown children are skipped with their whole subtree so their inner Name or
                // Value tags are not misread. Skip already moves to the next node.
                reader.Skip();
                skipped = true;
            }

            // A missing or empty Name discards the property, while a missing Value becomes an
            // empty expression string.
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (expressionString == null)
            {
                expressionString = "";
            }

            return
                new CustomPropertyDefinition(name,
                    ExpressionInfo.FromString(
                        expressionString));
        }

        protected override void WriteCore(
            object value, XmlWriter writer)
        {
            if (!(value is IEnumerable enumerable))
            {
                return;
            }

            writer.WriteStartElement(ElementName,
                Manager2.NamespaceUri);
            // The foreach casts each item to CustomPropertyDefinition, so an enumerable holding
            // any other type throws InvalidCastException.
            foreach (CustomPropertyDefinition item
                in enumerable)
            {
                // No namespace is given, so XmlWriter places these children in the namespace in
                // scope, Manager2.NamespaceUri from the parent element.
                writer.WriteStartElement(
                    "CustomProperty");
                writer.WriteElementString("Name",
                    item.Name);
                writer.WriteElementString("Value",
                    item.Value.ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        public override System.Type ObjectType =>
            typeof(CustomPropertyDefinitionCollection);
        public override string ElementName =>
            "CustomProperties";
    }
}
