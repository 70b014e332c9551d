/*
 * Reads and writes the XML element for a custom report item. Known child elements are mapped onto
 * a CustomReportItem, and any child element it does not recognise is carried through as raw
 * InnerXml so it can be written back out. Reading walks the element once: shared report-item
 * properties go to ReadReportItemProp, nested content goes to other surrogates looked up through
 * Manager.Surrogates, and a chain of private readers descends CustomData into groupings, rows,
 * cells and values. Nested report item collections reach the ReportItems surrogate by being pushed
 * onto Manager.Context just before that surrogate's Read is called. Writing mirrors this in a
 * fixed element order and replays the preserved InnerXml near the end.
 */
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class CustomReportItemSurrogate : ReportItemSurrogate<CustomReportItem>
    {
        public CustomReportItemSurrogate(Manager manager)
          : base(manager, "CustomReportItem")
        {
        }

        /// <summary>
        /// Reads Name and Type from attributes, then loops over child nodes until the end tag
        /// matching ElementName; a Type child element, if present, overrides the attribute value.
        /// </summary>
        protected override void ReadElement(ManagedXmlReader reader, CustomReportItem customReportItem)
        {
            reader.MoveToContent();
            customReportItem.Name = reader.GetAttribute("Name");
            customReportItem.Type = reader.GetAttribute("Type");
            // Unrecognised child elements are copied into this writer and end up in InnerXml.
            var sw = new StringWriter();
            var xtw = new XmlTextWriter(sw);
            // Set after WriteNode, which already leaves the reader on the next node, so the loop
            // skips its own Read and that node is not passed over.
            var gettingReader = false;

            while (gettingReader || reader.Read())
            {
                gettingReader = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Common report item properties are consumed first; only elements that call
                    // declines fall through to the switch.
                    if (ReadReportItemProp(reader, customReportItem, this))
                        continue;

                    switch (reader.LocalName)
                    {
                        case "Container":
                            // Moves from Container to its ReportItems child, pushes the item's own
                            // collection onto Manager.Context as the target, and lets the
                            // ReportItems surrogate fill it.
                            reader.ReadToDescendant("ReportItems");
                            Manager.Context.Push(customReportItem.ReportItems);
                            Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri).Read(reader);
                            continue;
                        case "LayerName":
                            customReportItem.LayerName = reader.ReadString();
                            break;
                        case "Type":
                            customReportItem.Type = reader.ReadString();
                            break;
                        // A bare ReportItems child is wrapped in a new Container and stored as
                        // AltReportItem, not added to the item's ReportItems.
                        case "ReportItems":
                            var subReport = new Container();
                            subReport.ReportItems.AddRange(ReadUsingSurrogate<System.Collections.Generic.ICollection<ReportItem>>("ReportItems", reader));
                            customReportItem.AltReportItem = subReport;
                            break;
                        case "AltReportItem":
                            customReportItem.AltReportItem = ReadAltReportItem(reader);
                            break;
                        case "CustomData":
                            customReportItem.CustomData = ReadCustomData(reader, customReportItem);
                            break;
                        case "AccessibleDescription":
                            customReportItem.AccessibleDescription = ReadStringExpr(reader);
                            break;
                        default:
                            // Copies the whole element with its subtree, so an unknown element
                            // such as <Foo><Bar/></Foo> is kept verbatim and written back by
                            // WriteElement.
                            xtw.WriteNode(reader, true);
                            gettingReader = true;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                {
                    break;
                }
            }

            // Closing flushes the writer before its text is taken; when no unknown element was
            // met, InnerXml becomes an empty string.
            xtw.Close();
            customReportItem.InnerXml = sw.ToString();
        }

        /// <summary>
        /// Collects every report item found inside AltReportItem and returns the first entry of the
        /// collection.
        /// </summary>
        private ReportItem ReadAltReportItem(ManagedXmlReader reader)
        {
            ReportItemCollection collection;
            // Takes a ReportItemCollection left on top of Manager.Context and pops it so it is
            // consumed once; otherwise a fresh collection is used.
            if (Manager.Context.Count > 0 && Manager.Context.Peek() is ReportItemCollection)
                collection = (ReportItemCollection)Manager.Context.Pop();
            else
                collection = new ReportItemCollection();
            while (reader.Read())
            {
                var localName = reader.LocalName;

                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Elements with no registered surrogate, or whose surrogate yields something
                    // other than a ReportItem, are skipped.
                    var surrogate = Manager.Surrogates.GetSurrogate(localName, NamespaceURI);
                    if (surrogate == null)
                    {
                        reader.Skip();
                        continue;
                    }

                    var ri = surrogate.Read(reader) as ReportItem;
                    if (ri == null)
                    {
                        reader.Skip();
                        continue;
                    }

                    collection.Add(ri);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && "AltReportItem" == localName)
                {
                    break;
                }
            }

            // Returns the collection's first entry, so at least one entry must exist by this
            // point.
            return collection[0];
        }

        /// <summary>
        /// Reads each child element of CustomData through ReadCustomDataElement; a self-closing
        /// &lt;CustomData/&gt; yields an empty object.
        /// </summary>
        private CustomData ReadCustomData(ManagedXmlReader reader, CustomReportItem owner)
        {
            CustomData customData = new CustomData();

            if (!reader.IsEmptyElement)
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement && "CustomData" == reader.LocalName)
                        break;
                    if (reader.NodeType == XmlNodeType.Element)
                        ReadCustomDataElement(reader, owner, customData);
                }

            // When no DataSetName element was read, falls back to the owner's DataSetName custom
            // property, which only works if the owner's custom properties were read before
            // CustomData.
            if (string.IsNullOrEmpty(customData.DataSetName) && owner.CustomProperties["DataSetName"] != null)
                customData.DataSetName = (string)owner.CustomProperties["DataSetName"].Value;

            return customData;
        }

        private void ReadCustomDataElement(ManagedXmlReader reader, CustomReportItem owner, CustomData customData)
        {
            string localName = reader.LocalName;
            switch (localName)
            {
                case "DataSetName":
                    // An empty DataSetName element leaves the current value unchanged.
                    if (!reader.IsEmptyElement)
                    {
                        customData.DataSetName = reader.ReadString();
                        break;
                    }
                    break;
                case "Filters":
                    // Filters are appended rather than assigned, so filters already on customData
                    // are kept.
                    SurrogateBase surrogate1 = this.Manager.Surrogates.GetSurrogate(reader.LocalName, this.Manager.NamespaceUri);
                    if (surrogate1 != null)
                    {
                        if (surrogate1.Read(reader) is IList<Filter> filterList)
                        {
                            foreach (Filter filter in filterList)
                                customData.Filters.Add(filter);
                        }
                        break;
                    }
                    break;
                case "DatasetParameters":
                    // Parameters are appended one by one when the surrogate returns a parameter
                    // list; any other result is ignored.
                    if (!(this.Manager.Surrogates.GetSurrogate(reader.LocalName, this.Manager.NamespaceUri).Read(reader) is IList<Parameter> parameterList))
                        break;
                    foreach (Parameter parameter in parameterList)
                        customData.DataSetParameters.Add(parameter);
                    break;
                case "DataColumnGroupings":
                    this.ReadDataRowColumnGroupings(reader, customData.DataColumnGroupings, "DataColumnGroupings", owner);
                    break;
                case "DataRowGroupings":
                    this.ReadDataRowColumnGroupings(reader, customData.DataRowGroupings, "DataRowGroupings", owner);
                    break;
                case "DataRows":
                    this.ReadDataRows(reader, customData.DataRows);
                    break;
                // DataGroupings directly under CustomData is not skipped, so the caller's next
                // Read enters it and its children return through this switch, where a DataGrouping
                // child reaches the default case and is skipped.
                case "DataGroupings":
                    break;
                default:
                    reader.Skip();
                    break;
            }
        }

        /// <summary>
        /// Reads the DataGroupings children of a wrapper named by elementName, appends them to the
        /// target and sets their owner; an empty wrapper reads nothing.
        /// </summary>
        private void ReadDataRowColumnGroupings(ManagedXmlReader reader, DataGroupingCollection dataRowColumnGroupings, string elementName, CustomReportItem owner)
        {
            if (reader.IsEmptyElement)
                return;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "DataGroupings")
                    {
                        if (this.Manager.Surrogates.GetSurrogate(reader.LocalName, this.Manager.NamespaceUri).Read(reader) is DataGroupingCollection groupings)
                        {
                            dataRowColumnGroupings.AddRange(groupings);
                            // Ownership is applied right after each collection is read,
                            // recursively, so nested groupings are attached to the owner as well.
                            SetOwnerForDataGrouping(groupings, owner);
                        }
                    }
                    else
                    {
                        reader.Skip();
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && elementName == reader.LocalName)
                    break;
            }
        }

        /// <summary>
        /// Recursive: each grouping gets SetParent(owner), its report items take the grouping's
        /// Parent, then its nested groupings are handled the same way; a null collection ends the
        /// recursion.
        /// </summary>
        private static void SetOwnerForDataGrouping(DataGroupingCollection dataGroupings, CustomReportItem owner)
        {
            if (dataGroupings == null)
                return;

            foreach (DataGrouping dataGrouping in dataGroupings)
            {
                dataGrouping.SetParent(owner);
                // Runs after SetParent so the items take the grouping's Parent as it stands after
                // that call.
                foreach (ReportItem reportItem in dataGrouping.ReportItems)
                    reportItem.Parent = dataGrouping.Parent;

                SetOwnerForDataGrouping(dataGrouping.DataGroupings, owner);
            }
        }

        /// <summary>
        /// Each reader in this chain stops at its own end tag, so DataRows, DataRow, DataCells and
        /// DataCell are walked in one forward pass, with unexpected children skipped at every
        /// level.
        /// </summary>
        private void ReadDataRows(ManagedXmlReader reader, DataRowCollection dataRows)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "DataRow")
                        dataRows.Add(this.ReadDataRow(reader));
                    else
                        reader.Skip();
                }
                else if (reader.NodeType == XmlNodeType.EndElement && "DataRows" == reader.LocalName)
                    break;
            }
        }

        private DataRow ReadDataRow(ManagedXmlReader reader)
        {
            var dataRow = new DataRow();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "DataCells")
                        ReadDataCells(reader, dataRow.DataCells);
                    else
                        reader.Skip();
                }
                else if (reader.NodeType == XmlNodeType.EndElement && "DataRow" == reader.LocalName)
                    break;
            }
            return dataRow;
        }

        private void ReadDataCells(ManagedXmlReader reader, DataCellCollection dataCells)
        {
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "DataCell")
                        dataCells.Add(ReadDataCell(reader));
                    else
                        reader.Skip();
                }
                else if (reader.NodeType == XmlNodeType.EndElement && "DataCells" == reader.LocalName)
                    break;
            }
        }

        /// <summary>
        /// Builds one cell from its DataValues and an optional Container of report items.
        /// </summary>
        private DataCell ReadDataCell(ManagedXmlReader reader)
        {
            var dataCell = new DataCell();
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    string localName = reader.LocalName;
                    switch (localName)
                    {
                        case "DataValues":
                            SurrogateBase surrogate1 = Manager.Surrogates.GetSurrogate("DataValues", Manager.NamespaceUri);
                            if (surrogate1 != null)
                            {
                                dataCell.DataValues.AddRange(surrogate1.Read(reader) as DataValueCollection);
                                break;
                            }

                            break;
                        case "Container":
                            // Unlike ReadElement, the reader stays on Container when the
                            // ReportItems surrogate is called; the cell's collection is the pushed
                            // target.
                            Manager.Context.Push(dataCell.ReportItems);
                            Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri).Read(reader);
                            break;
                        default:
                            reader.Skip();
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && "DataCell" == reader.LocalName)
                    break;
            }
            return dataCell;
        }

        /// <summary>
        /// Writes children in a fixed order: Type, shared report item properties, Label, ToolTip,
        /// Custom, AltReportItem, Container, CustomData, DataElementName, DataElementOutput,
        /// preserved unknown elements, AccessibleDescription.
        /// </summary>
        protected override void WriteElement(XmlWriter writer, CustomReportItem customReportItem)
        {
            writer.WriteStartElement(ElementName, NamespaceURI);
            writer.WriteAttributeString("Name", customReportItem.Name);
            // Type is always written as an element, whereas reading also accepts it as an
            // attribute.
            writer.WriteElementString("Type", customReportItem.Type);
            WriteReportItemProperties(writer, customReportItem);
            if (customReportItem.Label != null && customReportItem.Label != Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
                writer.WriteElementString("Label", (string)customReportItem.Label);
            if (customReportItem.ToolTip != null && customReportItem.ToolTip != Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
                writer.WriteElementString("ToolTip", (string)customReportItem.ToolTip);
            // Custom is written only when it holds inner XML.
            if (customReportItem.Custom.InnerXML.Length > 0)
            {
                var surrogate = Manager.Surrogates.GetSurrogate("Custom", NamespaceURI);
                if (surrogate != null)
                    surrogate.Write(customReportItem.Custom, writer);
            }

            if (customReportItem.AltReportItem != null)
            {
                // The item inside AltReportItem is written by the surrogate registered for its
                // runtime object; with none, an empty AltReportItem element is emitted.
                writer.WriteStartElement("AltReportItem");
                var surrogate = Manager.Surrogates.GetSurrogate(customReportItem.AltReportItem);
                if (surrogate != null)
                    surrogate.Write(customReportItem.AltReportItem, writer);
                writer.WriteEndElement();
            }
            if (customReportItem.ReportItems != null && customReportItem.ReportItems.Count > 0)
            {
                // Each child item is written by the surrogate found for it; an item with no
                // surrogate is left out without error.
                writer.WriteDDStartElement("Container", Manager);
                writer.WriteStartElement("ReportItems");
                foreach (var ri in customReportItem.ReportItems)
                {
                    var surrogate = Manager.Surrogates.GetSurrogate(ri);
                    if (surrogate != null)
                        surrogate.Write(ri, writer);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            WriteCustomData(customReportItem, writer);
            // Omitted when empty or equal to Name: for example, Name "Chart1" with DataElementName
            // "Chart1" writes nothing.
            if (customReportItem.DataElementName.Length > 0 && customReportItem.DataElementName != customReportItem.Name)
                writer.WriteElementString("DataElementName", customReportItem.DataElementName);
            // Auto is left out; any other value is written by its enum name.
            if (customReportItem.DataElementOutput != Tablix.DataElementOutputEnum.Auto)
                writer.WriteElementString("DataElementOutput", customReportItem.DataElementOutput.ToString());
            if (customReportItem.InnerXml != null && customReportItem.InnerXml.Length > 0)
            {
                // Parses the stored InnerXml as an element fragment; after the first Read, each
                // WriteNode copies one top-level node and advances, so the loop ends at EOF having
                // replayed every preserved element.
                var xtr = new XmlTextReader(customReportItem.InnerXml, XmlNodeType.Element, null);
                xtr.Read();
                while (!xtr.EOF)
                    writer.WriteNode(xtr, true);
                xtr.Close();
            }

            WriteIf(writer, "AccessibleDescription", customReportItem.AccessibleDescription, IsNotEmpty);
            writer.WriteEndElement();
        }

        /// <summary>
        /// CustomData is emitted only when it has a data set name, groupings, rows or filters;
        /// DataSetParameters alone do not cause it to be written.
        /// </summary>
        private void WriteCustomData(CustomReportItem customReportItem, XmlWriter writer)
        {
            if (customReportItem.CustomData == null ||
                (customReportItem.CustomData.DataSetName.Length == 0
                 && customReportItem.CustomData.DataColumnGroupings.Count == 0
                 && customReportItem.CustomData.DataRowGroupings.Count == 0
                 && customReportItem.CustomData.DataRows.Count == 0
                 && customReportItem.CustomData.Filters.Count == 0))
                return;

            // Child order is DataSetName, Filters, DatasetParameters, DataColumnGroupings,
            // DataRowGroupings, DataRows.
            writer.WriteStartElement("CustomData");
            if (!string.IsNullOrEmpty(customReportItem.CustomData.DataSetName))
                writer.WriteElementString("DataSetName", customReportItem.CustomData.DataSetName);
            if (customReportItem.CustomData.Filters != null && customReportItem.CustomData.Filters.Count > 0)
            {
                SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Filters", Manager.NamespaceUri);
                surrogate.Write(customReportItem.CustomData.Filters, writer);
            }
            if (customReportItem.CustomData.DataSetParameters != null && customReportItem.CustomData.DataSetParameters.Count > 0)
            {
                SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("DatasetParameters", Manager.NamespaceUri);
                surrogate.Write(customReportItem.CustomData.DataSetParameters, writer);
            }

            WriteDataRowColumnGroupings(customReportItem.CustomData.DataColumnGroupings, writer, "DataColumnGroupings");
            WriteDataRowColumnGroupings(customReportItem.CustomData.DataRowGroupings, writer, "DataRowGroupings");
            WriteDataRows(customReportItem.CustomData.DataRows, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps the output of the DataGroupings surrogate in the named element; a null or empty
        /// collection writes nothing.
        /// </summary>
        private void WriteDataRowColumnGroupings(DataGroupingCollection dataRowColumnGroupings, XmlWriter writer, string elementName)
        {
            if (dataRowColumnGroupings == null || dataRowColumnGroupings.Count == 0)
                return;

            writer.WriteStartElement(elementName);
            var surrogate = Manager.Surrogates.GetSurrogate("DataGroupings", Manager.NamespaceUri);
            surrogate.Write(dataRowColumnGroupings, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes DataRows, DataRow, DataCells and DataCell, mirroring the readers; a row with no
        /// cells still yields an empty DataRow element.
        /// </summary>
        private void WriteDataRows(DataRowCollection dataRows, XmlWriter writer)
        {
            if (dataRows == null || dataRows.Count == 0)
                return;

            writer.WriteStartElement("DataRows");
            foreach (DataRow dataRow in dataRows)
                this.WriteDataRow(dataRow, writer);
            writer.WriteEndElement();
        }

        private void WriteDataRow(DataRow dataRow, XmlWriter writer)
        {
            if (dataRow == null)
                return;

            writer.WriteStartElement("DataRow");
            this.WriteDataCells(dataRow.DataCells, writer);
            writer.WriteEndElement();
        }

        private void WriteDataCells(DataCellCollection dataCells, XmlWriter writer)
        {
            if (dataCells == null || dataCells.Count == 0)
                return;

            writer.WriteStartElement("DataCells");
            foreach (DataCell dataCell in dataCells)
                this.WriteDataCell(dataCell, writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// A cell's DataValues are written by the DataValues surrogate when one is registered,
        /// followed by a Container with the cell's report items.
        /// </summary>
        private void WriteDataCell(DataCell dataCell, XmlWriter writer)
        {
            if (dataCell == null)
                return;

            writer.WriteStartElement("DataCell");

            if (dataCell.DataValues != null && dataCell.DataValues.Count > 0)
            {
                SurrogateBase surrogate = this.Manager.Surrogates.GetSurrogate("DataValues", this.NamespaceURI);
                if (surrogate != null)
                    surrogate.Write(dataCell.DataValues, writer);
            }

            if (dataCell.ReportItems != null && dataCell.ReportItems.Count > 0)
            {
                writer.WriteDDStartElement("Container", this.Manager);
                writer.WriteStartElement("ReportItems");
                foreach (ReportItem reportItem in dataCell.ReportItems)
                {
                    SurrogateBase surrogate = this.Manager.Surrogates.GetSurrogate(reportItem);
                    if (surrogate != null)
                        surrogate.Write(reportItem, writer);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }
}
