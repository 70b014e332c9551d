/*
 * Reads and writes a CustomProperties element as a collection of name/value pairs, with each value
 * kept as an expression. Reading either fills a collection that a caller has pushed onto the
 * manager's shared Context stack, consuming that entry, or builds a new one. It then scans forward
 * to the matching end element, turns each CustomProperty child into a definition, and drops any
 * child that has no name. Writing emits the same structure with Name and Value child elements.
 */
using System;
using System.Collections;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class CustomPropertiesSurrogate : SurrogateBase
    {
        public CustomPropertiesSurrogate(Manager manager) : base(manager)
        {
        }

        #region Methods

        protected override object OnRead(ManagedXmlReader reader)
        {
            IList customPropertyCollection = null;

            // The pushed collection is reused only when the top of Context is a
            // CustomPropertyDefinitionCollection; any other top entry stays on the stack untouched
            // and a fresh collection is used.
            if (Manager.Context.Count > 0)
            {
                customPropertyCollection = Manager.Context.Peek() as CustomPropertyDefinitionCollection;
            }

            if (customPropertyCollection == null)
            {
                customPropertyCollection = new CustomPropertyDefinitionCollection();
            }
            else
            {
                // Popping the pushed collection means it is filled at most once; the caller then
                // finds the properties in its own collection as well as in the returned one.
                Manager.Context.Pop();
            }

            // A self-closing CustomProperties element has no end element, so the loop below would
            // read past it; the collection is returned without being changed.
            if (reader.IsEmptyElement)
            {
                return customPropertyCollection;
            }
            // The loop starts on the CustomProperties start element itself, which is ignored
            // because its name differs; after each CustomProperty is read, the reader sits on that
            // property's end element and Read moves past it.
            do
            {
                string localName = reader.LocalName;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (String.Equals(localName, "CustomProperty"))
                    {
                        var customProperty = ReadCustomProperty(reader);
                        if (customProperty != null)
                        {
                            customPropertyCollection.Add(customProperty);
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && ElementName == localName)
                {
                    break;
                }
            } while (reader.Read());

            return customPropertyCollection;
        }

        /// <summary>
        /// Reads the children of one CustomProperty up to its end element, taking the text of Name
        /// and Value and skipping any other child; a property whose Name is missing or empty yields
        /// null and is not added.
        /// </summary>
        private CustomPropertyDefinition ReadCustomProperty(ManagedXmlReader reader)
        {
            String name = String.Empty;
            String value = String.Empty;

            // Skip already moves to the node after the skipped subtree, so this flag suppresses
            // the next Read; without it, that sibling would be passed over unseen.
            bool skipped = false;
            while (skipped || reader.Read())
            {
                skipped = false;
                string localName = reader.LocalName;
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
                {
                    break;
                }
            }

            if (String.IsNullOrEmpty(name))
            {
                return null;
            }
            if (value == null)
            {
                value = String.Empty;
            }
            return new CustomPropertyDefinition(name, ExpressionInfo.FromString(value));
        }

        protected override void OnWrite(object reportObject, XmlWriter writer)
        {
            // A value that is not enumerable writes nothing at all, not even an empty element;
            // every enumerated item must be a CustomPropertyDefinition, or the foreach cast
            // throws.
            var customProperties = reportObject as IEnumerable;
            if (customProperties == null)
            {
                return;
            }

            writer.WriteStartElement(ElementName, Manager.NamespaceUri);

            foreach (CustomPropertyDefinition customProperty in customProperties)
            {
                writer.WriteStartElement("CustomProperty");
                writer.WriteElementString("Name", customProperty.Name);
                // The value is written as the expression's ToString text, which reading passes
                // back through FromString.
                writer.WriteElementString("Value", customProperty.Value.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        #endregion

        #region Properties and Invariant Methods

        /// <summary>
        /// SurrogateFactory registers this surrogate under ObjectType and ElementName.
        /// </summary>
        public override Type ObjectType
        {
            get
            {
                return typeof(CustomPropertyDefinitionCollection);
            }
        }

        public override string ElementName
        {
            get { return "CustomProperties"; }
        }

        #endregion
    }
}
