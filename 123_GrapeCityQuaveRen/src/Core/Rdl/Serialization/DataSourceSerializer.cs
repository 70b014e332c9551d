/*
 * Reads and writes XML elements for report data sources, for lists of name/value data items and
 * for parameter default values. The typed serializers read child elements by local name inside
 * ReadAttributesAndChildren callbacks. Each callback returns true for names it handles and false
 * otherwise. DataValuesSerializer and ReadValues instead loop over the reader themselves until the
 * end tag of the element they started on. On write, most children are emitted only when they
 * differ from an empty or default value, so the XML stays small.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class DataSourceSerializer : ReportElementSerializer<DataSource>
    {
        public DataSourceSerializer(SerializationContext manager)
            : base(manager, "DataSource")
        {
        }

        /// <summary>
        /// The attribute delegate reads only Name, and the child delegate handles three element
        /// names; any other child name returns false and is left to the base routine.
        /// </summary>
        protected override void ReadItemContent2(NamespaceMappingXmlReader a, DataSource b)
        {
            ReadAttributesAndChildren(a, b, (dataSource, reader, serializer) =>
            {
                string text3 = reader.LocalName;
                switch (text3)
                {
                case "ConnectionProperties":
                    // ReadConnectionProperties is a private instance method, so the shared
                    // serializer argument is cast back to this type; the direct cast throws
                    // InvalidCastException if any other serializer is passed in.
                    dataSource.ConnectionProperties = ((DataSourceSerializer)serializer).ReadConnectionProperties(reader);
                    return true;
                case "Transaction":
                    // RdlReaderExtensions.Read receives the element reader together with the
                    // current Transaction value.
                    dataSource.Transaction = RdlReaderExtensions.Read(reader, dataSource.Transaction);
                    return true;
                case "DataSourceReference":
                    dataSource.DataSourceReference = reader.ReadString();
                    return true;
                }

                return false;
            }, delegate(DataSource dataSource, NamespaceMappingXmlReader reader)
            {
                dataSource.Name = reader.GetAttribute("Name");
            });
        }

        /// <summary>
        /// Builds a fresh ConnectionProperties and returns the instance filled by
        /// ReadAttributesAndChildren; null is passed for the attribute handler, so no attributes of
        /// this element are read.
        /// </summary>
        private ConnectionProperties ReadConnectionProperties(NamespaceMappingXmlReader a)
        {
            return ReadAttributesAndChildren(a, new ConnectionProperties(), (properties, reader, serializer) =>
            {
                string text2 = reader.LocalName;
                switch (text2)
                {
                case "DataProvider":
                    properties.DataProvider = reader.ReadString();
                    return true;
                case "ConnectString":
                    // ConnectString is the only child here read as an expression; DataProvider and
                    // Prompt are kept as raw text.
                    properties.ConnectString = ReadExpression(reader);
                    return true;
                case "IntegratedSecurity":
                    properties.IntegratedSecurity = RdlReaderExtensions.Read(reader, properties.IntegratedSecurity);
                    return true;
                case "Prompt":
                    properties.Prompt = reader.ReadString();
                    return true;
                case "ConnectStringType":
                    // Parsing ignores case, and any text that does not parse falls back to
                    // default(ConnectStringType); Enum.TryParse also accepts numeric text, so "7"
                    // parses even if no member has that value.
                    properties.ConnectStringType = (Enum.TryParse<ConnectStringType>(reader.ReadString(), ignoreCase: true, out ConnectStringType result) ? result : default(ConnectStringType));
                    return true;
                }

                return false;
            }, null);
        }

        /// <summary>
        /// Unlike the collection serializers, this method opens and closes the DataSource element
        /// itself, with Name written as an attribute.
        /// </summary>
        protected override void WriteItemContent2(XmlWriter a, DataSource b)
        {
            a.WriteStartElement("DataSource");
            a.WriteAttributeString("Name", b.Name);
            // DataSourceReference must not be null because Length is read directly. A non-empty
            // reference wins: the connection properties are then not written at all, even if they
            // hold values.
            if (b.DataSourceReference.Length > 0)
            {
                a.WriteElementString("DataSourceReference", b.DataSourceReference);
            }
            else
            {
                WriteConnectionProperties(b.ConnectionProperties, a);
            }

            // Transaction is written only when it differs from the context's Defaults value,
            // through XmlConvert so that the text uses XML formatting.
            if (b.Transaction != Manager2.Defaults.TransactionDefault)
            {
                string value = XmlConvert.ToString(b.Transaction);
                a.WriteElementString("Transaction", value);
            }

            a.WriteEndElement();
        }

        /// <summary>
        /// The ConnectionProperties element is always opened and closed, so a source with no
        /// non-default settings still produces an empty element.
        /// </summary>
        private void WriteConnectionProperties(ConnectionProperties a, XmlWriter b)
        {
            b.WriteStartElement("ConnectionProperties");
            // The predicate arrays give WriteValue its conditions: IsNotEmptyExpression for
            // ConnectString, and a not-default check for ConnectStringType.
            WriteValue(b, "ConnectString", a.ConnectString, new Predicate<GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>[] { IsNotEmptyExpression });
            WriteValue(b, "ConnectStringType", a.ConnectStringType, new Predicate<ConnectStringType>[] { type => type != default(ConnectStringType) });
            // DataProvider and Prompt must not be null, because Length is read without a check;
            // empty strings leave those elements out.
            if (a.DataProvider.Length > 0)
            {
                b.WriteElementString("DataProvider", a.DataProvider);
            }

            if (a.IntegratedSecurity != Manager2.Defaults.IntegratedSecurityDefault)
            {
                string value = XmlConvert.ToString(a.IntegratedSecurity);
                b.WriteElementString("IntegratedSecurity", value);
            }

            if (a.Prompt.Length > 0)
            {
                b.WriteElementString("Prompt", a.Prompt);
            }

            b.WriteEndElement();
        }
    }

    /// <summary>
    /// Supplies only the DataSources element name, and all collection reading and writing comes
    /// from CollectionSerializer.
    /// </summary>
    internal sealed class DataSourcesSerializer : CollectionSerializer<DataSourceCollection, DataSource>
    {
        public override string ElementName => "DataSources";

        public DataSourcesSerializer(SerializationContext manager)
            : base(manager)
        {
        }
    }

    internal sealed class DataValuesSerializer : RdlSerializer
    {
        public override string ElementName => "DataValues";

        public override Type ObjectType => typeof(DataValue);

        public DataValuesSerializer(SerializationContext manager)
            : base(manager)
        {
        }

        /// <summary>
        /// The starting element's local name is saved, so the outer loop stops at its matching end
        /// tag. Every child element starts a new DataValue, whatever its name, and the inner loop
        /// fills it until it reaches a DataValue end tag.
        /// </summary>
        protected override object ReadCore(NamespaceMappingXmlReader a)
        {
            string localName = a.LocalName;
            DataValueCollection dataValueCollection = new DataValueCollection();
            // A self-closing element has no end tag, so the loop would read past it; returning
            // here gives an empty collection instead.
            if (a.IsEmptyElement)
            {
                return dataValueCollection;
            }

            while (a.Read())
            {
                if (a.NodeType == XmlNodeType.Element)
                {
                    DataValue dataValue = new DataValue();
                    while (a.Read())
                    {
                        if (a.NodeType == XmlNodeType.Element)
                        {
                            switch (a.LocalName)
                            {
                            case "Value":
                                // Both Name and Value are parsed as expressions from the element
                                // text; other child names inside a DataValue are skipped.
                                dataValue.Value = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(a.ReadString());
                                break;
                            case "Name":
                                dataValue.Name = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(a.ReadString());
                                break;
                            }
                        }
                        else if (a.NodeType == XmlNodeType.EndElement && a.LocalName == "DataValue")
                        {
                            break;
                        }
                    }

                    dataValueCollection.Add(dataValue);
                }
                else if (a.NodeType == XmlNodeType.EndElement && a.LocalName == localName)
                {
                    break;
                }
            }

            return dataValueCollection;
        }

        /// <summary>
        /// The `as` cast makes any object that is not a DataValueCollection act like an empty one,
        /// and null or empty input writes no DataValues element.
        /// </summary>
        protected override void WriteCore(object a, XmlWriter b)
        {
            DataValueCollection dataValueCollection = a as DataValueCollection;
            if (dataValueCollection == null || dataValueCollection.Count == 0)
            {
                return;
            }

            b.WriteStartElement("DataValues");
            foreach (DataValue item in dataValueCollection)
            {
                b.WriteStartElement("DataValue");
                // Name is left out when it equals ExpressionInfo.EmptyString, but every DataValue
                // still gets a Value child.
                if (item.Name != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
                {
                    b.WriteElementString("Name", (string)item.Name);
                }

                if (item.Value != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
                {
                    b.WriteElementString("Value", (string)item.Value);
                }
                else
                {
                    // An empty Value is written as an element with empty text rather than being
                    // left out.
                    b.WriteElementString("Value", "");
                }

                b.WriteEndElement();
            }

            b.WriteEndElement();
        }
    }

    internal sealed class DefaultValueSerializer : ReportElementSerializer<DefaultValue>
    {
        public DefaultValueSerializer(SerializationContext manager)
            : base(manager, "DefaultValue")
        {
        }

        /// <summary>
        /// DataSetReference is read through the surrogate reader, and Values entries are appended
        /// with AddRange. Existing items are kept, and several Values elements add up into one
        /// list.
        /// </summary>
        protected override void ReadItemContent2(NamespaceMappingXmlReader a, DefaultValue b)
        {
            ReadAttributesAndChildren<DefaultValue>(a, b, delegate(DefaultValue defaultValue, NamespaceMappingXmlReader reader, ReportElementSerializer<DefaultValue> serializer)
            {
                string text3 = reader.LocalName;
                switch (text3)
                {
                case "DataSetReference":
                    defaultValue.DataSetReference = serializer.ReadSurrogateNamed<DataSetReference>("DataSetReference", reader);
                    return true;
                case "Values":
                    defaultValue.Values.AddRange(((DefaultValueSerializer)serializer).ReadValues(reader));
                    return true;
                }

                return false;
            }, null);
        }

        /// <summary>
        /// Works like the DataValues reader: every child element, whatever its name, becomes one
        /// expression parsed with an explicit ExpressionResultType, and the loop stops at the
        /// starting element's end tag.
        /// </summary>
        private GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection ReadValues(NamespaceMappingXmlReader a)
        {
            string localName = a.LocalName;
            GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection expressionInfoCollection = new GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection();
            if (a.IsEmptyElement)
            {
                return expressionInfoCollection;
            }

            while (a.Read())
            {
                if (a.NodeType == XmlNodeType.Element)
                {
                    expressionInfoCollection.Add(GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.Parse(a.ReadString(), (GrapeCity.Enterprise.Data.Expressions.ExpressionResultType)6));
                }
                else if (a.NodeType == XmlNodeType.EndElement && a.LocalName == localName)
                {
                    break;
                }
            }

            return expressionInfoCollection;
        }

        protected override void WriteItemContent2(XmlWriter a, DefaultValue b)
        {
            // Nothing is written when Values is null, or when Values is empty and DataSetReference
            // is null or has empty DataSetName, LabelField and ValueField. For example, empty
            // Values with a reference whose DataSetName is "ds" still writes the element.
            if (b.Values == null || (((System.Collections.CollectionBase)(object)b.Values).Count == 0 && (b.DataSetReference == null || (b.DataSetReference.DataSetName.Length == 0 && b.DataSetReference.LabelField.Length == 0 && b.DataSetReference.ValueField.Length == 0))))
            {
                return;
            }

            a.WriteStartElement("DefaultValue");
            // Once the element is written, a non-null reference is always included, even when all
            // three of its fields are blank.
            if (b.DataSetReference != null)
            {
                WriteSurrogateNamed(b.DataSetReference, "DataSetReference", a);
            }

            if (b.Values != null && ((System.Collections.CollectionBase)(object)b.Values).Count > 0)
            {
                WriteValues(b.Values, a);
            }

            a.WriteEndElement();
        }

        /// <summary>
        /// Repeats the null and empty check, so an empty Values wrapper is never written; each item
        /// is written through ExpressionInfo's explicit string conversion.
        /// </summary>
        private void WriteValues(GrapeCity.Enterprise.Data.Expressions.ExpressionInfoCollection a, XmlWriter b)
        {
            if (a == null || ((System.Collections.CollectionBase)(object)a).Count == 0)
            {
                return;
            }

            b.WriteStartElement("Values");
            foreach (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo item in a)
            {
                b.WriteElementString("Value", (string)item);
            }

            b.WriteEndElement();
        }
    }
}
