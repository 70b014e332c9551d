/*
 * Reads and writes the RDL CustomReportItem element, turning it into a CustomReportItem model
 * object and back. ReadContent walks the element's children. Common report-item elements go to the
 * base class helper, known children go to private readers or to surrogate serializers looked up
 * through the manager, and other elements outside the extension namespace are copied as raw XML
 * into InnerXml. The CustomData subtree is read top-down by a chain of private readers, and each
 * one loops until the end tag of its own element. WriteContent writes the element in a fixed
 * order, hands CustomData to a matching chain of writers, and appends the saved InnerXml last, so
 * unknown content survives a read-then-write round trip. Some surrogates get their target
 * collection through the manager's shared Context stack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using NamespaceUriIdentifier = GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier;


namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    /// <summary>
    /// Serializer for the custom report item element in the RDL.
    /// </summary>
    internal sealed class CustomReportItemSerializer :
        ElementSerializer<CustomReportItem>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomReportItemSerializer" /> class.
        /// </summary>
        public CustomReportItemSerializer(RdlManager manager)
            : base(manager, "CustomReportItem")
        { }

        /// <summary>
        /// Fills the given item from the reader, which starts on or before the CustomReportItem
        /// start tag. The method returns once it reaches the matching end tag or the input ends.
        /// </summary>
        protected override void ReadContent(ReportXmlReader reader, CustomReportItem customReportItem)
        {
            // Skips whitespace and declarations so that the Name and Type attributes are read from
            // the element itself.
            reader.MoveToContent();
            customReportItem.Name = reader.GetAttribute("Name");
            customReportItem.Type = reader.GetAttribute("Type");
            // Collects every child element that no branch below recognizes, so WriteContent can
            // write it back unchanged.
            StringWriter innerXml = new StringWriter();
            XmlTextWriter innerXmlWriter = new XmlTextWriter(innerXml);
            // WriteNode copies a whole element and leaves the reader on the node after it. This
            // flag makes the next pass handle that node without calling Read() again. Without it,
            // the node right after an unknown element would be skipped.
            bool nodeWritten = false;
            while (nodeWritten || reader.Read())
            {
                nodeWritten = false;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Only the end tag named like this serializer's element stops the loop. Other
                    // end tags and text nodes are passed over.
                    if (reader.NodeType == XmlNodeType.EndElement && this.ElementName == reader.LocalName)
                        break;
                    continue;
                }
                // When the base helper recognizes and consumes a common report-item element, it
                // returns true and nothing more is done with that node.
                if (ElementSerializer<CustomReportItem>.ReadReportItemElement(reader, customReportItem, this))
                    continue;
                // Elements in the designer extension namespace are handled here and never reach
                // InnerXml. Extension elements other than Container and LayerName are dropped
                // silently.
                if (this.Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                {
                    switch (reader.LocalName)
                    {
                        case "Container":
                            // Moves the reader to the inner ReportItems element. The collection
                            // pushed next onto the shared Context stack is where that surrogate's
                            // read is meant to place the nested items.
                            reader.ReadToDescendant("ReportItems");
                            this.Manager.Context.Push(customReportItem.ReportItems);
                            this.Manager.Surrogates.GetSurrogate("ReportItems", this.Manager.NamespaceUri).Read(reader);
                            break;
                        case "LayerName":
                            customReportItem.LayerName = reader.ReadString();
                            break;
                    }
                    continue;
                }
                switch (reader.LocalName)
                {
                    // A Type child element overwrites any Type taken from the attribute above,
                    // because it is read later.
                    case "Type":
                        customReportItem.Type = reader.ReadString();
                        continue;
                    case "CustomProperties":
                        // With no CustomProperties surrogate registered, the element is left
                        // unread. The next Read() then walks into its children, which are handled
                        // one by one.
                        ReportObjectSerializer surrogate = this.Manager.Surrogates.GetSurrogate(reader.LocalName, this.Manager.NamespaceUri);
                        if (surrogate == null)
                            continue;
                        this.Manager.Context.Push(customReportItem.CustomProperties);
                        surrogate.Read(reader);
                        continue;
                    // A bare ReportItems child is wrapped in a new Container and stored as the
                    // alternate item. Any AltReportItem read earlier is replaced.
                    case "ReportItems":
                        Container container = new Container();
                        container.ReportItems.AddRange(this.ReadSurrogate<ICollection<ReportItem>>("ReportItems", reader));
                        customReportItem.AltReportItem = container;
                        continue;
                    case "AltReportItem":
                        customReportItem.AltReportItem = this.ReadAltReportItem(reader);
                        continue;
                    case "CustomData":
                        customReportItem.CustomData = this.ReadCustomData(reader, customReportItem);
                        continue;
                }
                // This is the fall-through for unrecognized elements outside the extension
                // namespace. The copy includes the element's attributes and all of its
                // descendants.
                innerXmlWriter.WriteNode(reader, true);
                nodeWritten = true;
            }
            // Closing the writer flushes it, so the string read next holds every copied element.
            innerXmlWriter.Close();
            customReportItem.InnerXml = innerXml.ToString();
        }

        /// <summary>
        /// Reads the children of an AltReportItem element with their surrogates and returns the
        /// first report item read, or null.
        /// </summary>
        private ReportItem ReadAltReportItem(ReportXmlReader reader)
        {
            this.Manager.RegisterVerbose("Begin AltReportItems Collection OnRead");
            ReportItemCollection itemCollection;
            // Reuses a ReportItemCollection left on top of the Context stack and pops it so it is
            // not used twice. Otherwise a fresh collection is made.
            if (this.Manager.Context.Count != 0 && this.Manager.Context.Peek() is ReportItemCollection)
                itemCollection = (ReportItemCollection)this.Manager.Context.Pop();
            else
                itemCollection = new ReportItemCollection();
            // An empty element has no children, so null is returned without reading further.
            if (reader.IsEmptyElement)
                return null;
            while (reader.Read())
            {
                string localName = reader.LocalName;
                string namespaceUri = reader.NamespaceURI;
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.NodeType == XmlNodeType.EndElement && "AltReportItem" == localName)
                        break;
                    continue;
                }
                // The surrogate is looked up by the child's local name, using this serializer's
                // NamespaceURI rather than the manager's.
                ReportObjectSerializer surrogate = this.Manager.Surrogates.GetSurrogate(localName, NamespaceURI);
                if (surrogate == null)
                {
                    // An element with no surrogate is logged as a warning and skipped whole, so
                    // its children are not read as siblings.
                    this.Manager.RegisterWarning("Surrogate for ReportItem [{0}] was not found", localName);
                    reader.Skip();
                    continue;
                }
                // A surrogate that returns something other than a ReportItem is logged as an
                // error, and the rest of the element is skipped.
                ReportItem reportItem = surrogate.Read(reader) as ReportItem;
                if (reportItem != null)
                {
                    itemCollection.Add(reportItem);
                    continue;
                }

                this.Manager.RegisterError("AlReportItem deserialization failed for element: [{0}].", (namespaceUri + ":" + localName));

                reader.Skip();
            }
            // Only the first item read is returned as the alternate item, even when several
            // children were read; null is returned when none was read.
            return itemCollection.Count > 0 ? itemCollection[0] : null;
        }

        /// <summary>
        /// Builds a CustomData from the CustomData element. Each known child goes to a surrogate or
        /// to one of the nested readers, and unknown children are skipped whole.
        /// </summary>
        private CustomData ReadCustomData(ReportXmlReader reader, CustomReportItem owner)
        {
            CustomData customData = new CustomData();
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.NodeType == XmlNodeType.EndElement && "CustomData" == reader.LocalName)
                        break;
                    continue;
                }
                switch (reader.LocalName)
                {
                    case "DataSetName":
                        // An empty DataSetName element leaves the name unset, so the fallback
                        // after the loop can still fill it.
                        if (!reader.IsEmptyElement)
                            customData.DataSetName = reader.ReadString();
                        break;
                    case "Filters":
                        ReportObjectSerializer surrogate1 = this.Manager.Surrogates.GetSurrogate(reader.LocalName, this.Manager.NamespaceUri);
                        if (surrogate1 == null)
                            break;
                        // The Filters surrogate's result is used only if it is an IList<Filter>.
                        // Its items are appended one by one, because customData.Filters is an
                        // existing collection.
                        IList<Filter> filterList = surrogate1.Read(reader) as IList<Filter>;
                        if (filterList != null)
                        {
                            foreach (Filter filter in filterList)
                                customData.Filters.Add(filter);
                        }
                        else
                        {
                            this.Manager.RegisterError("Failed to read CustomData.Filters.");
                        }
                        break;
                    case "DatasetParameters":
                        // This looks up the surrogate under the element name DatasetParameters and
                        // adds its items to DataSetParameters.
                        IList<Parameter> parameterList = this.Manager.Surrogates.GetSurrogate(reader.LocalName, this.Manager.NamespaceUri).Read(reader) as IList<Parameter>;
                        if (parameterList != null)
                        {
                            foreach (Parameter parameter in parameterList)
                                customData.DataSetParameters.Add(parameter);
                        }
                        else
                        {
                            this.Manager.RegisterError("Failed to read CustomData.Parameters.");
                        }
                        break;
                    case "DataGroupings":
                        // The plain DataGroupings child is only reported as an error. Groupings
                        // are read from DataColumnGroupings and DataRowGroupings instead.
                        this.Manager.RegisterError("CustomReportItem/CustomData/DataGroupings element is no longer supported. See RDL 2005 specification.");
                        break;
                    case "DataColumnGroupings":
                        this.ReadDataGroupings(reader, customData.DataColumnGroupings, "DataColumnGroupings", owner);
                        break;
                    case "DataRowGroupings":
                        this.ReadDataGroupings(reader, customData.DataRowGroupings, "DataRowGroupings", owner);
                        break;
                    case "DataRows":
                        this.ReadDataRows(reader, customData.DataRows);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            // Falls back to a custom property for the dataset name. For example, if the CustomData
            // element has no DataSetName and the property DataSetName has the value "Sales", the
            // result is "Sales". The cast assumes that property's value is a string.
            if (string.IsNullOrEmpty(customData.DataSetName) && owner.CustomProperties["DataSetName"] != null)
                customData.DataSetName = (string)owner.CustomProperties["DataSetName"].Value;
            return customData;
        }

        /// <summary>
        /// Reads one wrapper element (DataColumnGroupings or DataRowGroupings) whose children
        /// should all be DataGroupings. Results are appended to the target collection, and each
        /// grouping's parent is linked to the owning item.
        /// </summary>
        private void ReadDataGroupings(ReportXmlReader reader, DataGroupingCollection dataRowColumnGroupings, string elementName, CustomReportItem owner)
        {
            // An empty wrapper has no end tag, so looping would run past it into sibling content.
            // Returning at once prevents that.
            if (reader.IsEmptyElement)
                return;
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // Returns at the end tag whose name matches elementName, so the same method
                    // serves both wrapper names.
                    if (reader.NodeType == XmlNodeType.EndElement && elementName == reader.LocalName)
                        return;
                    continue;
                }
                if (reader.LocalName == "DataGroupings")
                {
                    DataGroupingCollection dataGroupingCollection = this.Manager.Surrogates.GetSurrogate(reader.LocalName, this.Manager.NamespaceUri).Read(reader) as DataGroupingCollection;
                    if (dataGroupingCollection == null)
                    {
                        this.Manager.RegisterError("Failed to read DataGroupings.");
                    }
                    else
                    {
                        dataRowColumnGroupings.AddRange(dataGroupingCollection);
                        // Parents are set only on the groupings just read, after they have been
                        // added to the owner's collection.
                        SetGroupingParents(dataGroupingCollection, owner);
                    }
                }
                else
                {
                    // Any child other than DataGroupings is reported as a warning with the
                    // invariant culture and skipped whole.
                    string format = string.Format(CultureInfo.InvariantCulture, "Unexpected element ('{0}') found in '{1}'. Expected 'DataGroupings'.", reader.LocalName, elementName);
                    this.Manager.RegisterWarning(format);
                    reader.Skip();
                }
            }
        }

        /// <summary>
        /// Walks the grouping tree depth-first. Every grouping at every level is parented to the
        /// same owner, and the report items in a grouping get the Parent value the grouping holds
        /// after SetParent. A null collection ends the recursion.
        /// </summary>
        private static void SetGroupingParents(DataGroupingCollection dataGroupings, CustomReportItem owner)
        {
            if (dataGroupings == null)
                return;
            foreach (DataGrouping dataGrouping in dataGroupings)
            {
                dataGrouping.SetParent(owner);
                foreach (ReportItem reportItem in dataGrouping.ReportItems)
                    reportItem.Parent = dataGrouping.Parent;
                SetGroupingParents(dataGrouping.DataGroupings, owner);
            }
        }

        /// <summary>
        /// Reads DataRow children into the given collection until the DataRows end tag. Any other
        /// child is skipped whole.
        /// </summary>
        private void ReadDataRows(ReportXmlReader reader, DataRowCollection dataRows)
        {
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.NodeType == XmlNodeType.EndElement && "DataRows" == reader.LocalName)
                        return;
                    continue;
                }
                if (reader.LocalName == "DataRow")
                    dataRows.Add(this.ReadDataRow(reader));
                else
                    reader.Skip();
            }
        }

        /// <summary>
        /// Builds one DataRow. Only DataCells children are read, and each adds to the same row's
        /// cell collection.
        /// </summary>
        private DataRow ReadDataRow(ReportXmlReader reader)
        {
            DataRow dataRow = new DataRow();
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.NodeType == XmlNodeType.EndElement && "DataRow" == reader.LocalName)
                        break;
                    continue;
                }
                if (reader.LocalName == "DataCells")
                    this.ReadDataCells(reader, dataRow.DataCells);
                else
                    reader.Skip();
            }
            return dataRow;
        }

        /// <summary>
        /// Reads DataCell children until the DataCells end tag and adds each one in document order.
        /// </summary>
        private void ReadDataCells(ReportXmlReader reader, DataCellCollection dataCells)
        {
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.NodeType == XmlNodeType.EndElement && "DataCells" == reader.LocalName)
                        return;
                    continue;
                }
                if (reader.LocalName == "DataCell")
                    dataCells.Add(this.ReadDataCell(reader));
                else
                    reader.Skip();
            }
        }

        /// <summary>
        /// Builds one DataCell from its DataValues and from an extension Container holding nested
        /// report items. Anything else is skipped.
        /// </summary>
        private DataCell ReadDataCell(ReportXmlReader reader)
        {
            DataCell dataCell = new DataCell();
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.NodeType == XmlNodeType.EndElement && "DataCell" == reader.LocalName)
                        break;
                    continue;
                }
                switch (reader.LocalName)
                {
                    case "DataValues":
                        // If no DataValues surrogate is registered, the element is not skipped,
                        // and the next Read() walks into its children.
                        ReportObjectSerializer surrogate = this.Manager.Surrogates.GetSurrogate("DataValues", this.Manager.NamespaceUri);
                        if (surrogate != null)
                            dataCell.DataValues.AddRange(surrogate.Read(reader) as DataValueCollection);
                        break;
                    case "Container":
                        // Same Context-stack handoff as the item-level Container, but here the
                        // nested items are meant to go into this cell's ReportItems.
                        reader.ReadToDescendant("ReportItems");
                        this.Manager.Context.Push(dataCell.ReportItems);
                        this.Manager.Surrogates.GetSurrogate("ReportItems", this.Manager.NamespaceUri).Read(reader);
                        break;
                    default:
                        reader.Skip();
                        break;
                }
            }
            return dataCell;
        }

        /// <summary>
        /// Writes the whole element, start tag included. The order is attributes, layout,
        /// appearance, properties, alternate item, container, data, data element settings, layer,
        /// and the raw InnerXml last.
        /// </summary>
        protected override void WriteContent(XmlWriter writer, CustomReportItem customReportItem)
        {
            writer.WriteStartElement(this.ElementName, this.NamespaceURI);
            writer.WriteAttributeString("Name", customReportItem.Name);
            writer.WriteElementString("Type", customReportItem.Type);
            // Position and size are written only for items outside a data region. Top and Left are
            // also left out when zero, so an item at 0,0 has neither element. Width and Height are
            // written even when zero, as long as they are defined and valid.
            if (!ReportObjectSerializer.IsWithinDataRegion(customReportItem) && !customReportItem.Top.IsUndefined && customReportItem.Top.IsValid && !customReportItem.Top.IsZero)
                writer.WriteElementString("Top", customReportItem.Top.ToString());
            if (!ReportObjectSerializer.IsWithinDataRegion(customReportItem) && !customReportItem.Left.IsUndefined && customReportItem.Left.IsValid && !customReportItem.Left.IsZero)
                writer.WriteElementString("Left", customReportItem.Left.ToString());
            if (!ReportObjectSerializer.IsWithinDataRegion(customReportItem) && !customReportItem.Width.IsUndefined && customReportItem.Width.IsValid)
                writer.WriteElementString("Width", customReportItem.Width.ToString());
            if (!ReportObjectSerializer.IsWithinDataRegion(customReportItem) && !customReportItem.Height.IsUndefined && customReportItem.Height.IsValid)
                writer.WriteElementString("Height", customReportItem.Height.ToString());
            if (customReportItem.ZIndex != 0)
                writer.WriteElementString("ZIndex", customReportItem.ZIndex.ToString());
            if (customReportItem.Style != null)
                this.Manager.Surrogates.GetSurrogate("Style", this.Manager.NamespaceUri).Write(customReportItem.Style, writer);
            if (customReportItem.Visibility != null)
                this.Manager.Surrogates.GetSurrogate("Visibility", this.Manager.NamespaceUri).Write(customReportItem.Visibility, writer);
            // An expression that is null or equal to the empty-string expression produces no
            // element.
            if (customReportItem.Label != (ExpressionInfo)null && customReportItem.Label != ExpressionInfo.EmptyString)
                writer.WriteElementString("Label", (string)customReportItem.Label);
            if (customReportItem.Bookmark != (ExpressionInfo)null && customReportItem.Bookmark != ExpressionInfo.EmptyString)
                writer.WriteElementString("Bookmark", (string)customReportItem.Bookmark);
            if (customReportItem.ToolTip != (ExpressionInfo)null && customReportItem.ToolTip != ExpressionInfo.EmptyString)
                writer.WriteElementString("ToolTip", (string)customReportItem.ToolTip);
            if (customReportItem.CustomProperties.Count > 0)
                this.Manager.Surrogates.GetSurrogate("CustomProperties", this.Manager.NamespaceUri).Write(customReportItem.CustomProperties, writer);
            // The Custom block is written only when it has inner XML and a Custom surrogate is
            // registered for this serializer's namespace.
            if (customReportItem.Custom.InnerXML.Length > 0)
            {
                ReportObjectSerializer surrogate = this.Manager.Surrogates.GetSurrogate("Custom", this.NamespaceURI);
                if (surrogate != null)
                {
                    this.Manager.RegisterVerbose("Returned Custom Surrogate");
                    surrogate.Write(customReportItem.Custom, writer);
                }
            }
            if (customReportItem.AltReportItem != null)
            {
                // The wrapper element is written even when no surrogate is found for the alternate
                // item, so it can come out empty. That case is logged as an error.
                writer.WriteStartElement("AltReportItem");
                ReportObjectSerializer surrogate = this.Manager.Surrogates.GetSurrogate(customReportItem.AltReportItem);
                if (surrogate != null)
                    surrogate.Write(customReportItem.AltReportItem, writer);
                else
                    this.Manager.RegisterError("Surrogate not available for AltReportItem '{0}'.", customReportItem.AltReportItem.GetType().FullName);
                writer.WriteEndElement();
            }
            if (customReportItem.ReportItems != null && customReportItem.ReportItems.Count > 0)
            {
                // Nested report items are written under the extension-namespace
                // Container/ReportItems path, the same shape ReadContent reads back into
                // ReportItems. Items without a surrogate are left out and logged.
                writer.WriteStartElement("dd", "Container", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                writer.WriteStartElement("ReportItems");
                foreach (ReportItem reportItem in customReportItem.ReportItems)
                {
                    ReportObjectSerializer surrogate = this.Manager.Surrogates.GetSurrogate(reportItem);
                    if (surrogate != null)
                        surrogate.Write(reportItem, writer);
                    else
                        this.Manager.RegisterError("Surrogate not available for Container ReportItem '{0}'.", reportItem.GetType().FullName);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            this.WriteCustomData(customReportItem, writer);
            // DataElementName is left out when it is empty or equal to Name.
            if (customReportItem.DataElementName.Length > 0 && customReportItem.DataElementName != customReportItem.Name)
                writer.WriteElementString("DataElementName", customReportItem.DataElementName);
            // The enum's default value (zero) is left out.
            if (customReportItem.DataElementOutput != default(DataElementOutput))
                writer.WriteElementString("DataElementOutput", customReportItem.DataElementOutput.ToString());
            // A layer named "default" (in any letter case) is treated the same as no layer and is
            // not written.
            if (!string.IsNullOrEmpty(customReportItem.LayerName) && !string.Equals(customReportItem.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("dd", "LayerName", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), customReportItem.LayerName);
            if (customReportItem.InnerXml != null && customReportItem.InnerXml.Length > 0)
            {
                // Parses the saved InnerXml as an element-content fragment, so several sibling
                // elements such as "<A/><B>x</B>" are accepted. A null resolver keeps external
                // resources from being resolved.
                XmlTextReader innerXmlReader = new XmlTextReader(customReportItem.InnerXml, XmlNodeType.Element, null);
                innerXmlReader.XmlResolver = null;
                // The first Read() moves onto the first node. Each WriteNode call then copies one
                // node and its subtree and moves past it, until the fragment ends.
                innerXmlReader.Read();
                while (!innerXmlReader.EOF)
                    writer.WriteNode(innerXmlReader, true);
                innerXmlReader.Close();
            }
            // Closes the CustomReportItem element opened at the top of this method.
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the CustomData element from the item's CustomData. A null CustomData writes
        /// nothing.
        /// </summary>
        private void WriteCustomData(CustomReportItem customReportItem, XmlWriter writer)
        {
            CustomData customData = customReportItem.CustomData;
            if (customData == null)
                return;
            // When DataSetName, both grouping collections, the rows and the filters are all empty,
            // no CustomData element is written. DataSetParameters is not part of this check.
            if (customData.DataSetName.Length == 0 && customData.DataColumnGroupings.Count == 0 && customData.DataRowGroupings.Count == 0 && customData.DataRows.Count == 0 && customData.Filters.Count == 0)
                return;
            writer.WriteStartElement("CustomData");
            if (!string.IsNullOrEmpty(customReportItem.CustomData.DataSetName))
                writer.WriteElementString("DataSetName", customReportItem.CustomData.DataSetName);
            if (customReportItem.CustomData.Filters != null && customReportItem.CustomData.Filters.Count > 0)
                this.Manager.Surrogates.GetSurrogate("Filters", this.Manager.NamespaceUri).Write(customReportItem.CustomData.Filters, writer);
            if (customReportItem.CustomData.DataSetParameters != null && customReportItem.CustomData.DataSetParameters.Count > 0)
                this.Manager.Surrogates.GetSurrogate("DatasetParameters", this.Manager.NamespaceUri).Write(customReportItem.CustomData.DataSetParameters, writer);
            // Column groupings are written before row groupings, and rows come last, inside the
            // same CustomData element.
            this.WriteDataGroupings(customReportItem.CustomData.DataColumnGroupings, writer, "DataColumnGroupings");
            this.WriteDataGroupings(customReportItem.CustomData.DataRowGroupings, writer, "DataRowGroupings");
            this.WriteDataRows(customReportItem.CustomData.DataRows, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps the collection in an element named by elementName, which matches what
        /// ReadDataGroupings expects back. A null or empty collection writes nothing.
        /// </summary>
        private void WriteDataGroupings(DataGroupingCollection dataRowColumnGroupings, XmlWriter writer, string elementName)
        {
            if (dataRowColumnGroupings == null || dataRowColumnGroupings.Count == 0)
                return;
            writer.WriteStartElement(elementName);
            this.Manager.Surrogates.GetSurrogate("DataGroupings", this.Manager.NamespaceUri).Write(dataRowColumnGroupings, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A null or empty collection writes no DataRows element. Null entries are skipped by
        /// WriteDataRow.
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

        /// <summary>
        /// A row with no cells is still written, as an empty DataRow element.
        /// </summary>
        private void WriteDataRow(DataRow dataRow, XmlWriter writer)
        {
            if (dataRow == null)
                return;
            writer.WriteStartElement("DataRow");
            this.WriteDataCells(dataRow.DataCells, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// A null or empty cell collection writes no DataCells element, so the row stays empty.
        /// </summary>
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
        /// A non-null cell always produces a DataCell element, even when it has no values and no
        /// nested items.
        /// </summary>
        private void WriteDataCell(DataCell dataCell, XmlWriter writer)
        {
            if (dataCell == null)
                return;
            writer.WriteStartElement("DataCell");
            if (dataCell.DataValues != null && dataCell.DataValues.Count > 0)
            {
                // If this surrogate is missing, the values are dropped from the output and an
                // error is logged. The rest of the cell is still written.
                ReportObjectSerializer b = this.Manager.Surrogates.GetSurrogate("DataValues", NamespaceURI);
                if (b != null)
                    b.Write(dataCell.DataValues, writer);
                else
                    this.Manager.RegisterError("DataValues surrogate not found.");
            }
            if (dataCell.ReportItems != null && dataCell.ReportItems.Count > 0)
            {
                // Nested items are written under the same extension Container/ReportItems shape
                // that ReadDataCell reads back into the cell.
                writer.WriteStartElement("dd", "Container", this.Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                writer.WriteStartElement("ReportItems");
                foreach (ReportItem reportItem in dataCell.ReportItems)
                {
                    ReportObjectSerializer b = this.Manager.Surrogates.GetSurrogate(reportItem);
                    if (b != null)
                        b.Write(reportItem, writer);
                    else
                        this.Manager.RegisterError("Surrogate not available for Container ReportItem '{0}'.", reportItem.GetType().FullName);
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
