/*
 * Reads and writes a DataGroupings element as a DataGroupingCollection, one DataGrouping per
 * child. Each grouping's Grouping, Sorting, CustomProperties, report item container and nested
 * DataGroupings are handed to other surrogates from Manager.Surrogates. Nested DataGroupings come
 * back through the registered DataGroupings surrogate, so trees of any depth are read and written
 * recursively. Writing omits an empty collection entirely and emits each grouping's children in a
 * fixed order.
 */
using System.Collections;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal class DataGroupingsSurrogate : SurrogateBase<DataGroupingCollection>
    {
        public DataGroupingsSurrogate(Manager manager)
            : base(manager, "DataGroupings")
        {
        }

        /// <summary>
        /// Only DataGrouping children are read; other elements are skipped.
        /// </summary>
        protected override void ReadElement(ManagedXmlReader reader, DataGroupingCollection dataGroupings)
        {
            while (ReadNextElement(reader))
            {
                if (reader.LocalName == "DataGrouping")
                {
                    DataGrouping dataGrouping = ReadDataGrouping(reader);
                    if (dataGrouping != null)
                        dataGroupings.Add(dataGrouping);
                }
                else
                    reader.Skip();
            }
        }

        /// <summary>
        /// Returns an empty grouping for a self-closing element without reading further.
        /// </summary>
        private DataGrouping ReadDataGrouping(ManagedXmlReader reader)
        {
            var dataGrouping = new DataGrouping();
            if (reader.IsEmptyElement)
                return dataGrouping;

            // Set after Skip, which already moves to the next node, so the loop does not Read past
            // that node.
            bool skipped = false;
            while (skipped || reader.Read())
            {
                skipped = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var localName = reader.LocalName;
                    switch (localName)
                    {
                        // Both Grouping and Group element names are accepted; a named grouping
                        // also sets Scope, so a grouping named "Region" gives Scope "Region".
                        case "Grouping":
                        case "Group":
                            if (Manager.Surrogates.GetSurrogate(localName, Manager.NamespaceUri).Read(reader) is Grouping grouping)
                            {
                                dataGrouping.Grouping = grouping;
                                if (grouping?.Name != null && grouping.Name.Length > 0)
                                    dataGrouping.Scope = grouping.Name;
                            }

                            break;
                        case "Sorting":
                            object sortBy = Manager.Surrogates.GetSurrogate(localName, Manager.NamespaceUri).Read(reader);
                            // Sorting entries are appended to the grouping's existing collection.
                            if (sortBy != null && sortBy is SortByCollection)
                            {
                                foreach (SortBy sb in (SortByCollection)sortBy)
                                    dataGrouping.Sorting.Add(sb);
                            }
                            break;
                        case "CustomProperties":
                            SurrogateBase surrogate1 = Manager.Surrogates.GetSurrogate(localName, Manager.NamespaceUri);
                            if (surrogate1 == null)
                                break;
                            // The grouping's CustomProperties are pushed onto Manager.Context as
                            // the target collection; the surrogate's return value is not used.
                            Manager.Context.Push(dataGrouping.CustomProperties);
                            surrogate1.Read(reader);
                            break;
                        case "DataGroupings":
                            var dataGroupingCollection = Manager.Surrogates.GetSurrogate(localName, Manager.NamespaceUri).Read(reader) as DataGroupingCollection;
                            if (dataGroupingCollection != null && dataGroupingCollection.Count > 0)
                            {
                                // Every grouping of a nested DataGroupings element is kept.
                                foreach (DataGrouping nested in dataGroupingCollection)
                                    dataGrouping.DataGroupings.Add(nested);
                            }

                            break;
                        case "Container":
                            // Moves from Container to its ReportItems child before reading; every
                            // element of the returned collection is cast to ReportItem.
                            reader.ReadToDescendant("ReportItems");
                            if (Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri).Read(reader) is ICollection collection)
                            {
                                foreach (object report in collection)
                                    dataGrouping.ReportItems.Add((ReportItem)report);
                            }
                            break;
                        case "Static":
                            dataGrouping.Static = reader.Read(dataGrouping.Static);
                            break;
                        case "Subtotal":
                            dataGrouping.Subtotal = reader.Read(dataGrouping.Subtotal);
                            break;
                        default:
                            reader.Skip();
                            skipped = true;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && "DataGrouping" == reader.LocalName)
                    break;
            }
            return dataGrouping;
        }

        protected override void WriteElement(XmlWriter writer, DataGroupingCollection dataGroupings)
        {
            // A null or empty collection writes nothing, not even an empty DataGroupings element.
            if (dataGroupings == null || dataGroupings.Count == 0)
                return;

            writer.WriteStartElement("DataGroupings", NamespaceURI);

            foreach (var dataGrouping in dataGroupings)
            {
                WriteDataGrouping(dataGrouping, writer);
            }

            writer.WriteEndElement();
        }

        private void WriteDataGrouping(DataGrouping dataGrouping, XmlWriter writer)
        {
            if (dataGrouping == null)
                return;
            writer.WriteStartElement("DataGrouping", NamespaceURI);

            // Static and Subtotal are written only when true.
            if (dataGrouping.Static)
                writer.WriteElementString("Static", XmlConvert.ToString(dataGrouping.Static));

            if (dataGrouping.Subtotal)
                writer.WriteElementString("Subtotal", XmlConvert.ToString(dataGrouping.Subtotal));

            if (dataGrouping.Grouping != null)
            {
                var groupingSurrogate = Manager.Surrogates.GetSurrogate("Grouping", NamespaceURI);
                groupingSurrogate.Write(dataGrouping.Grouping, writer);
            }

            // Sorting is handed to its surrogate whenever the collection exists, even when it is
            // empty.
            if (dataGrouping.Sorting != null)
            {
                var sortingSurrogate = Manager.Surrogates.GetSurrogate("Sorting", NamespaceURI);
                sortingSurrogate.Write(dataGrouping.Sorting, writer);
            }

            // CustomProperties and the report item Container are written only when they have
            // entries.
            if (dataGrouping.CustomProperties.Count > 0)
            {
                var customPropertiesSurrogate = Manager.Surrogates.GetSurrogate("CustomProperties", Manager.NamespaceUri);
                customPropertiesSurrogate.Write(dataGrouping.CustomProperties, writer);
            }

            if (dataGrouping.ReportItems != null && dataGrouping.ReportItems.Count > 0)
            {
                writer.WriteDDStartElement("Container", Manager);
                writer.WriteStartElement("ReportItems");
                foreach (var ri in dataGrouping.ReportItems)
                {
                    var surrogate = Manager.Surrogates.GetSurrogate(ri);
                    if (surrogate != null)
                        surrogate.Write(ri, writer);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            if (dataGrouping.DataGroupings != null && dataGrouping.DataGroupings.Count > 0)
            {
                // Nested groupings are written by the registered DataGroupings surrogate, which
                // goes through WriteDataGrouping again for each level.
                var dataGroupingsSurrogate = Manager.Surrogates.GetSurrogate("DataGroupings", NamespaceURI);
                dataGroupingsSurrogate.Write(dataGrouping.DataGroupings, writer);
            }

            writer.WriteEndElement();
        }
    }
}
