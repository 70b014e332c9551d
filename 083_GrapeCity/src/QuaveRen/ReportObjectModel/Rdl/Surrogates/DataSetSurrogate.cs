/*
 * Converts a report data set between its XML element form and the in-memory data set model, in
 * both directions. OnRead walks the DataSet element's children with a Read loop that stops at the
 * matching end tag and hands each known child to a helper (ReadFields, ReadQuery,
 * ReadSharedDataSet, ReadQueryParameters). Each helper remembers the element name it started on
 * and loops until that element closes, leaving the reader on it for the caller's loop to continue.
 * OnWrite does the reverse, emitting child elements in alphabetical order and leaving out values
 * that match Manager.Defaults. Filters and parameter default values are handed to other surrogates
 * found through Manager.Surrogates. The two position fields are shared by all the read helpers, so
 * error reports use whichever element was entered last.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;
using LayoutEnterprise = GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    /// <summary>
    /// Ties the element name "DataSet" to the data set model type through ElementName and
    /// ObjectType, and keeps the per-element reading and writing rules in the OnRead and OnWrite
    /// overrides.
    /// </summary>
    internal sealed class DataSetSurrogate : SurrogateBase
    {
        /// <summary>
        /// Line and column of the element most recently entered by any read helper. They are
        /// captured before ReadString consumes the element's content, so a parse error can point at
        /// where the bad value's element begins. Nested helpers overwrite them, so they hold only
        /// the latest element.
        /// </summary>
        private int _linePosition;
        private int _lineNumber;

        /// <summary>
        /// Manager supplies the namespace tests, logging, defaults and the lookup of other
        /// surrogates used throughout this class.
        /// </summary>
        public DataSetSurrogate(Manager manager) : base(manager) { }

        /// <summary>
        /// OnRead also uses this name to recognise the closing DataSet tag that ends its loop.
        /// </summary>
        public override string ElementName
        {
            get { return "DataSet"; }
        }

        public override Type ObjectType
        {
            get { return typeof(GrapeCity.QuaveRen.PageReportModel.DataSet); }
        }

        /// <summary>
        /// Expects the reader to be on the DataSet start element and returns a new data set filled
        /// from its children. Child elements may come in any order. A repeated scalar element
        /// overwrites the earlier value, while repeated Fields or Filters elements append to the
        /// same collections.
        /// </summary>
        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin DataSet surrogate OnRead");

            GrapeCity.QuaveRen.PageReportModel.IDataSet paramObject = new GrapeCity.QuaveRen.PageReportModel.DataSet();

            // An empty element has no children and no end tag, so the loop below would otherwise
            // read on into sibling elements. The return happens before the attributes are read, so
            // Name stays unset for an empty DataSet element.
            if (reader.IsEmptyElement)
                return paramObject;
            // Only the Name attribute is taken; any other attributes are ignored. MoveToElement
            // keeps the reader on the element node so the next Read moves into its children.
            if (reader.AttributeCount > 0)
            {
                paramObject.Name = reader.GetAttribute("Name");
                reader.MoveToElement();
            }

            // Elements outside the Rdl namespace are passed over without a warning. Text and other
            // node types fall through both branches and are ignored.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (Manager.IsRdlNamespace(reader.NamespaceURI))
                    {
                        // Saved before ReadString moves the reader, so the catch blocks below
                        // still report where the element started.
                        _lineNumber = reader.LineNumber;
                        _linePosition = reader.LinePosition;

                        switch (reader.LocalName)
                        {
                            case "Fields":
                                // ReadFields fills the data set's existing Fields collection in
                                // place instead of returning a new one.
                                ReadFields(reader, paramObject.Fields);
                                break;
                            case "Query":
                                paramObject.Query = ReadQuery(reader);
                                break;
                            case "SharedDataSet":
                                paramObject.SharedDataSet = ReadSharedDataSet(reader);
                                break;
                            case "CaseSensitivity":
                                // Enum.Parse is case-sensitive here and throws ArgumentException
                                // for an unknown name. That error is reported through
                                // ProcessInvalidDataTypeError and the property keeps its prior
                                // value. A numeric string is also accepted and is cast to the
                                // enum.
                                try
                                {
                                    paramObject.CaseSensitivity = (CaseSensitivity)Enum.Parse(typeof(CaseSensitivity), reader.ReadString());
                                }
                                catch (ArgumentException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                }
                                break;
                            case "Collation":
                                // Collation is stored as raw text with no validation.
                                paramObject.Collation = reader.ReadString();
                                break;
                            case "AccentSensitivity":
                                try
                                {
                                    paramObject.AccentSensitivity = (AccentSensitivity)Enum.Parse(typeof(AccentSensitivity), reader.ReadString());
                                }
                                catch (ArgumentException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                }
                                break;
                            case "KanatypeSensitivity":
                                try
                                {
                                    paramObject.KanatypeSensitivity = (KanatypeSensitivity)Enum.Parse(typeof(KanatypeSensitivity), reader.ReadString());
                                }
                                catch (ArgumentException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                }
                                break;
                            case "WidthSensitivity":
                                try
                                {
                                    paramObject.WidthSensitivity = (WidthSensitivity)Enum.Parse(typeof(WidthSensitivity), reader.ReadString());
                                }
                                catch (ArgumentException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                }
                                break;
                            case "Filters":
                                Manager.RegisterVerbose("Finding Filters Surrogate");
                                // The Filters surrogate is found by element name and the Rdl
                                // namespace and reads the whole Filters element itself. If no
                                // surrogate is registered, this loop simply goes on reading the
                                // Filters children, and each of them falls into the default
                                // warning.
                                var filtersSurrogate = Manager.Surrogates.GetSurrogate("Filters", Manager.NamespaceUri);
                                if (filtersSurrogate != null)
                                    paramObject.Filters.AddRange(filtersSurrogate.Read(reader) as IList<Filter>);
                                break;
                            default:
                                // An unknown element is not skipped as a whole: the loop keeps
                                // reading its descendants, so each nested Rdl element is matched
                                // or warned about on its own.
                                Manager.RegisterWarning("Unexpected node for DataSet: {0},", reader.LocalName);
                                break;
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                    break;
            }

            Manager.RegisterVerbose("End DataSet surrogate OnRead");

            return paramObject;
        }

        /// <summary>
        /// Reads a container of ChildDataSet entries and returns them as a new collection. The
        /// container and its entries are matched only in the DD Rdl extension namespace, while the
        /// entries' own children must be in the Rdl namespace. Each entry takes the same collation
        /// and sensitivity settings as a data set, but has no Query, SharedDataSet or Filters.
        /// </summary>
        private ChildDataSetCollection ReadChildDataSets(ManagedXmlReader reader)
        {
            // The container's name is saved up front because LocalName changes as the reader
            // moves, and it is needed to recognise the container's end tag.
            string startNode = reader.LocalName;

            ChildDataSetCollection paramDestinationCollection = new ChildDataSetCollection();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        switch (reader.LocalName)
                        {

                            case "ChildDataSet":

                                IChildDataSet childDatatSet = new ChildDataSet();

                                // As in OnRead, only Name is read, and MoveToElement returns the
                                // reader to the element before its children are read.
                                if (reader.AttributeCount > 0)
                                {
                                    childDatatSet.Name = reader.GetAttribute("Name");
                                    reader.MoveToElement();
                                }

                                // The inner loop consumes one ChildDataSet up to its end tag.
                                // After that, the outer loop resumes with the next sibling.
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.Element)
                                    {
                                        if (Manager.IsRdlNamespace(reader.NamespaceURI))
                                        {
                                            _lineNumber = reader.LineNumber;
                                            _linePosition = reader.LinePosition;

                                            // These cases repeat the data set rules from OnRead:
                                            // enum names go through Enum.Parse, with errors
                                            // reported at the saved position, and collation is
                                            // taken as plain text.
                                            switch (reader.LocalName)
                                            {
                                                case "Fields":
                                                    ReadFields(reader, childDatatSet.Fields);
                                                    break;
                                                case "CaseSensitivity":
                                                    try
                                                    {
                                                        childDatatSet.CaseSensitivity = (CaseSensitivity)Enum.Parse(typeof(CaseSensitivity), reader.ReadString());
                                                    }
                                                    catch (ArgumentException)
                                                    {
                                                        SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                                    }
                                                    break;
                                                case "Collation":
                                                    childDatatSet.Collation = reader.ReadString();
                                                    break;
                                                case "AccentSensitivity":
                                                    try
                                                    {
                                                        childDatatSet.AccentSensitivity = (AccentSensitivity)Enum.Parse(typeof(AccentSensitivity), reader.ReadString());
                                                    }
                                                    catch (ArgumentException)
                                                    {
                                                        SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                                    }
                                                    break;
                                                case "KanatypeSensitivity":
                                                    try
                                                    {
                                                        childDatatSet.KanatypeSensitivity = (KanatypeSensitivity)Enum.Parse(typeof(KanatypeSensitivity), reader.ReadString());
                                                    }
                                                    catch (ArgumentException)
                                                    {
                                                        SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                                    }
                                                    break;
                                                case "WidthSensitivity":
                                                    try
                                                    {
                                                        childDatatSet.WidthSensitivity = (WidthSensitivity)Enum.Parse(typeof(WidthSensitivity), reader.ReadString());
                                                    }
                                                    catch (ArgumentException)
                                                    {
                                                        SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                                    }
                                                    break;
                                                default:
                                                    Manager.RegisterWarning("Unexpected node for DataSet: {0},", reader.LocalName);
                                                    break;
                                            }
                                        }
                                    }
                                    else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ChildDataSet")
                                        break;
                                }

                                // The entry is added once its end tag is reached, or when the
                                // input runs out.
                                paramDestinationCollection.Add(childDatatSet);
                                break;
                            default:
                                // Any other extension element directly inside the container is
                                // warned about, and its children are then read by this same loop.
                                Manager.RegisterWarning("Expected element 'ChildDataSet', got '{0}'.", reader.LocalName);
                                break;
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == startNode)
                    break;
            }


            return paramDestinationCollection;
        }

        /// <summary>
        /// Appends a Field for every child element of the container, whatever its name or
        /// namespace, into the collection the caller passes in. It returns nothing. The reader is
        /// left on the container's end tag.
        /// </summary>
        private void ReadFields(ManagedXmlReader reader, FieldCollection destinationCollection)
        {
            Manager.RegisterVerbose("Begin ReadFields");

            // Saved so the outer loop can stop on the container's end tag, whatever that element
            // is called.
            string startNode = reader.LocalName;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    Field field = new Field();

                    if (reader.AttributeCount > 0)
                    {
                        // A self-closing Field with attributes has no children and no end tag. It
                        // is added at once and the loop continues, because the inner loop would
                        // otherwise run on past it into the following siblings.
                        field.Name = reader.GetAttribute("Name");
                        if (reader.IsEmptyElement)
                        {
                            destinationCollection.Add(field);
                            continue;
                        }

                        reader.MoveToElement();
                    }

                    // Reads the Field's children until the Field end tag. Child elements are
                    // matched by local name only, without a namespace check.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName)
                            {
                                case "DataField":
                                    // DataField is kept as a plain string, for example a source
                                    // column name.
                                    field.DataField = reader.ReadString();
                                    break;
                                case "Value":
                                    // Value text is parsed into an expression object, unlike
                                    // DataField.
                                    field.Value = LayoutEnterprise.ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                default:
                                    Manager.RegisterWarning("Unexpected node for Field: {0},", reader.LocalName);
                                    break;
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Field")
                            break;
                    }

                    // The field is added only after its inner loop ends, so every child value is
                    // set before the field joins the collection.
                    destinationCollection.Add(field);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == startNode)
                {
                    break;
                }
            }

            Manager.RegisterVerbose("End ReadFields");
        }

        /// <summary>
        /// Builds a new Query from the children of the current element. Children are matched by
        /// local name in any namespace, and the reader is left on the element's end tag.
        /// </summary>
        private Query ReadQuery(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadQuery");

            string startNode = reader.LocalName;

            Query paramDestinationObject = new GrapeCity.QuaveRen.PageReportModel.Query();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Saved for the CommandType and Timeout error reports below.
                    _lineNumber = reader.LineNumber;
                    _linePosition = reader.LinePosition;

                    switch (reader.LocalName)
                    {
                        case "CommandText":
                            // CommandText is parsed as an expression, so it can hold either
                            // literal query text or an expression.
                            paramDestinationObject.CommandText = LayoutEnterprise.ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "CommandType":
                            try
                            {
                                // An unknown command type name is reported at the saved position,
                                // and the Query keeps its initial CommandType.
                                paramDestinationObject.CommandType = (QueryCommandType)Enum.Parse(typeof(QueryCommandType), reader.ReadString());
                            }
                            catch (ArgumentException)
                            {
                                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                            }
                            break;
                        case "DataSourceName":
                            paramDestinationObject.DataSourceName = reader.ReadString();
                            break;
                        case "QueryParameters":
                            // ReadQueryParameters consumes the whole QueryParameters element. Its
                            // results are appended to the Query's existing collection, so a second
                            // QueryParameters element adds more entries rather than replacing
                            // them.
                            paramDestinationObject.QueryParameters.AddRange(ReadQueryParameters(reader));
                            break;
                        case "Timeout":
                            // ValidateInteger checks the text as an integer between 0 and
                            // int.MaxValue, for example "30" gives 30. It receives the saved
                            // position and the element name for its error report.
                            paramDestinationObject.Timeout = SurrogateCommon.ValidateInteger(reader.ReadString(), "Timeout",
                                0, int.MaxValue, _lineNumber, _linePosition);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for ReadQuery: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == startNode)
                {
                    break;
                }
            }

            Manager.RegisterVerbose("End ReadQuery");

            return paramDestinationObject;
        }

        /// <summary>
        /// Builds a SharedDataSet from a reference string and optional query parameters. Children
        /// are matched by local name in any namespace, and reading stops at the element's own end
        /// tag.
        /// </summary>
        private GrapeCity.QuaveRen.PageReportModel.SharedDataSet ReadSharedDataSet(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadSharedDataSet");

            string startNode = reader.LocalName;

            GrapeCity.QuaveRen.PageReportModel.SharedDataSet paramDestinationObject = new GrapeCity.QuaveRen.PageReportModel.SharedDataSet();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    _lineNumber = reader.LineNumber;
                    _linePosition = reader.LinePosition;

                    switch (reader.LocalName)
                    {
                        case "SharedDataSetReference":
                            // The reference is kept as raw text; this method does not resolve it.
                            paramDestinationObject.SharedDataSetReference = reader.ReadString();
                            break;
                        case "QueryParameters":
                            // Parameters are read by the same helper as Query parameters, so both
                            // places accept the same parameter format.
                            paramDestinationObject.QueryParameters.AddRange(ReadQueryParameters(reader));
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for ReadSharedDataSet: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == startNode)
                {
                    break;
                }
            }

            Manager.RegisterVerbose("End ReadSharedDataSet");

            return paramDestinationObject;
        }

        /// <summary>
        /// Reads every child element of the container as one QueryParameter, whatever its name, and
        /// returns them in document order. The reader ends on the container's end tag.
        /// </summary>
        private QueryParameterCollection ReadQueryParameters(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadQueryParameters");

            var startNode = reader.LocalName;
            var paramDestinationCollection = new QueryParameterCollection();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var queryParameter = new QueryParameter();
                    // Only the Name attribute is read from each parameter element.
                    if (reader.AttributeCount > 0)
                    {
                        queryParameter.Name = reader.GetAttribute("Name");
                        reader.MoveToElement();
                    }

                    // Reads the parameter's children until the QueryParameter end tag. Elements in
                    // the DD Rdl extension namespace go to the first switch, and elements in every
                    // other namespace go to the second.
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                            {
                                switch (reader.LocalName)
                                {
                                    // These two flags exist only in the extension namespace; they
                                    // are matched by namespace, not by the prefix used in the
                                    // file.
                                    case "IsMultiline":
                                        queryParameter.IsMultiline = reader.ReadBool();
                                        break;
                                    case "IsHidden":
                                        queryParameter.IsHidden = reader.ReadBool();
                                        break;
                                    default:
                                        Manager.RegisterWarning("Unexpected node for QueryParameters: {0},", reader.LocalName);
                                        break;
                                }
                            }
                            else
                            {
                                switch (reader.LocalName)
                                {
                                    case "AllowBlank":
                                        queryParameter.AllowBlank = reader.ReadBool();
                                        break;
                                    case "Caption":
                                        queryParameter.Caption = reader.ReadString();
                                        break;
                                    case "DbType":
                                        // DbType is parsed with Enum.Parse on the enum name, as
                                        // written by WriteQueryParameters through ToString.
                                        queryParameter.DbType =
                                            (ReportParameterDataType)Enum.Parse(typeof(ReportParameterDataType), reader.ReadString());
                                        break;
                                    case "DefaultValue":
                                        // The DefaultValue surrogate is looked up by model type
                                        // and reads the entire DefaultValue element itself.
                                        var defaultValueSurrogate =
                                            Manager.Surrogates.GetSurrogate(typeof(DefaultValue));
                                        queryParameter.DefaultValue = defaultValueSurrogate.Read(reader) as DefaultValue;
                                        break;
                                    case "IsMultiValued":
                                        queryParameter.IsMultiValued = reader.ReadBool();
                                        break;
                                    case "IsNullable":
                                        queryParameter.IsNullable = reader.ReadBool();
                                        break;
                                    case "Value":
                                        // Value is parsed as an expression, like Field values and
                                        // CommandText.
                                        queryParameter.Value = LayoutEnterprise.ExpressionInfo.Parse(reader.ReadString());
                                        break;
                                    default:
                                        Manager.RegisterWarning("Unexpected node for QueryParameters: {0},", reader.LocalName);
                                        break;
                                }
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "QueryParameter")
                            break;
                    }

                    // Each parameter is added after its end tag, so entries appear in the order
                    // they occur in the document.
                    paramDestinationCollection.Add(queryParameter);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == startNode)
                {
                    break;
                }
            }

            Manager.RegisterVerbose("End ReadQueryParameters");

            return paramDestinationCollection;
        }

        /// <summary>
        /// Writes the data set as a DataSet element in the manager's namespace with a Name
        /// attribute. Child elements are written in alphabetical order (AccentSensitivity,
        /// CaseSensitivity, Collation, Fields, Filters, KanatypeSensitivity, Query, SharedDataSet,
        /// WidthSensitivity). OnRead accepts them in any order.
        /// </summary>
        protected override void OnWrite(object dataSetObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin DataSet Surrogate OnWrite");

            var dataSet = dataSetObject as GrapeCity.QuaveRen.PageReportModel.IDataSet;

            writer.WriteStartElement("DataSet", Manager.NamespaceUri);
            writer.WriteAttributeString("Name", dataSet.Name);
            // Sensitivity enums are written only when they differ from Manager.Defaults. ToString
            // gives the enum name, which Enum.Parse in OnRead turns back into the same value. An
            // omitted element leaves the property at whatever a new data set starts with on read.
            if (dataSet.AccentSensitivity != Manager.Defaults.AccentSensitivityDefault)
                writer.WriteElementString("AccentSensitivity", dataSet.AccentSensitivity.ToString());
            if (dataSet.CaseSensitivity != Manager.Defaults.CaseSensitivityDefault)
                writer.WriteElementString("CaseSensitivity", dataSet.CaseSensitivity.ToString());
            // An empty Collation is left out instead of being written as an empty element.
            if (dataSet.Collation.Length > 0)
                writer.WriteElementString("Collation", dataSet.Collation);
            // Fields are written only when there is at least one entry, so no empty Fields element
            // is produced.
            if (dataSet.Fields != null && dataSet.Fields.Count > 0)
                WriteFields(dataSet.Fields, writer);
            // Filters are handed to the Filters surrogate whenever the collection exists, and that
            // surrogate writes its own element.
            if (dataSet.Filters != null)
            {
                Manager.RegisterVerbose("Finding Filters Surrogate");
                SurrogateBase filtersSurrogate = Manager.Surrogates.GetSurrogate("Filters", this.NamespaceURI);
                Manager.RegisterVerbose("Returned Filters Surrogate");
                filtersSurrogate.Write(dataSet.Filters, writer);
            }
            if (dataSet.KanatypeSensitivity != Manager.Defaults.KanatypeSensitivityDefault)
                writer.WriteElementString("KanatypeSensitivity", dataSet.KanatypeSensitivity.ToString());
            // Query is always written, so its CommandText and DataSourceName elements appear even
            // for a data set with an empty query.
            WriteQuery(dataSet.Query, writer);
            // SharedDataSet is written only when one is set.
            if (dataSet.SharedDataSet != null)
                WriteSharedDataSet(dataSet.SharedDataSet, writer);
            if (dataSet.WidthSensitivity != Manager.Defaults.WidthSensitivityDefault)
                writer.WriteElementString("WidthSensitivity", dataSet.WidthSensitivity.ToString());

            writer.WriteEndElement();

            Manager.RegisterVerbose("End DataSet Surrogate OnWrite");
        }

        /// <summary>
        /// Writes a ChildDataSets container in the extension namespace. LookupPrefix reuses a
        /// prefix already declared in scope for that namespace, and both the container and each
        /// ChildDataSet use it. A null or empty collection writes nothing at all.
        /// </summary>
        private void WriteChildDataSets(ChildDataSetCollection childDataSets, XmlWriter writer)
        {
            if (childDataSets == null || childDataSets.Count == 0)
            {
                Manager.RegisterVerbose("ChildDataSets passed in is either null or empty");
                return;
            }

            //writes 'ddXX1:ChildDataSets' node
            writer.WriteStartElement(writer.LookupPrefix(Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension)), "ChildDataSets", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

            foreach (IChildDataSet item in childDataSets)
            {
                writer.WriteStartElement(writer.LookupPrefix(Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension)), "ChildDataSet", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                // Each entry follows the same default-skipping rules as OnWrite, but writes no
                // Query, Filters or SharedDataSet.
                writer.WriteAttributeString("Name", item.Name);
                if (item.AccentSensitivity != Manager.Defaults.AccentSensitivityDefault)
                    writer.WriteElementString("AccentSensitivity", item.AccentSensitivity.ToString());
                if (item.CaseSensitivity != Manager.Defaults.CaseSensitivityDefault)
                    writer.WriteElementString("CaseSensitivity", item.CaseSensitivity.ToString());
                if (item.Collation.Length > 0)
                    writer.WriteElementString("Collation", item.Collation);
                if (item.Fields != null && item.Fields.Count > 0)
                    WriteFields(item.Fields, writer);
                if (item.KanatypeSensitivity != Manager.Defaults.KanatypeSensitivityDefault)
                    writer.WriteElementString("KanatypeSensitivity", item.KanatypeSensitivity.ToString());
                if (item.WidthSensitivity != Manager.Defaults.WidthSensitivityDefault)
                    writer.WriteElementString("WidthSensitivity", item.WidthSensitivity.ToString());
                // Closes one ChildDataSet; the WriteEndElement after the loop closes the
                // container.
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a Fields element with one Field per entry, each carrying its Name attribute. An
        /// empty collection writes nothing, not even the Fields element.
        /// </summary>
        private void WriteFields(FieldCollection fields, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteFields");

            if (fields.Count == 0)
            {
                Manager.RegisterVerbose("Fields passed in is empty");
                return;
            }

            writer.WriteStartElement("Fields");

            foreach (Field field in fields)
            {
                writer.WriteStartElement("Field");

                writer.WriteAttributeString("Name", field.Name);

                // DataField is written only when non-empty.
                if (field.DataField.Length > 0)
                    writer.WriteElementString("DataField", field.DataField);
                // Value is written only when it is neither the empty-expression value nor null.
                // Its ToString text is what ReadFields parses back with ExpressionInfo.Parse.
                if (field.Value != LayoutEnterprise.ExpressionInfo.EmptyString && field.Value != null)
                    writer.WriteElementString("Value", field.Value.ToString());

                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            Manager.RegisterVerbose("End WriteFields");
        }

        /// <summary>
        /// Writes one Query element. CommandText and DataSourceName are always present, while
        /// CommandType, QueryParameters and Timeout appear only when they differ from the defaults
        /// or are non-empty.
        /// </summary>
        private void WriteQuery(Query query, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteQuery");

            writer.WriteStartElement("Query");

            // When CommandText equals the empty expression, an empty CommandText element is still
            // written. The element is always present, either with text from the explicit string
            // conversion or empty.
            if (query.CommandText != LayoutEnterprise.ExpressionInfo.EmptyString)
                writer.WriteElementString("CommandText", (string)query.CommandText);
            else
                writer.WriteElementString("CommandText", "");
            // DataSourceName is written even when empty.
            writer.WriteElementString("DataSourceName", query.DataSourceName);
            if (query.CommandType != Manager.Defaults.QueryCommandTypeDefault)
                writer.WriteElementString("CommandType", query.CommandType.ToString());
            if (query.QueryParameters != null && query.QueryParameters.Count > 0)
                WriteQueryParameters(query.QueryParameters, writer);
            if (query.Timeout != Manager.Defaults.TimeoutDefault)
                writer.WriteElementString("Timeout", XmlConvert.ToString(query.Timeout));

            writer.WriteEndElement();

            Manager.RegisterVerbose("End WriteQuery");
        }

        /// <summary>
        /// Writes the SharedDataSet element with its reference always present and its parameters
        /// only when there are any.
        /// </summary>
        private void WriteSharedDataSet(GrapeCity.QuaveRen.PageReportModel.SharedDataSet sharedDataSet, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteSharedDataSet");

            writer.WriteStartElement("SharedDataSet");
            writer.WriteElementString("SharedDataSetReference", sharedDataSet.SharedDataSetReference);
            if (sharedDataSet.QueryParameters != null && sharedDataSet.QueryParameters.Count > 0)
                WriteQueryParameters(sharedDataSet.QueryParameters, writer);
            writer.WriteEndElement();

            Manager.RegisterVerbose("End WriteSharedDataSet");
        }

        /// <summary>
        /// Writes a QueryParameters element with one QueryParameter per entry. A null or empty
        /// collection writes nothing. Nullable settings are written only when they have a value, so
        /// unset flags and types stay absent from the output.
        /// </summary>
        private void WriteQueryParameters(QueryParameterCollection queryParameters, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteQueryParameters");

            if (queryParameters == null || queryParameters.Count == 0)
            {
                Manager.RegisterVerbose("QueryParameters passed in is null");
                return;
            }

            writer.WriteStartElement("QueryParameters");

            foreach (QueryParameter queryParameter in queryParameters)
            {
                writer.WriteStartElement("QueryParameter");
                writer.WriteAttributeString("Name", queryParameter.Name);

                // XmlConvert writes booleans as lowercase "true" or "false".
                if (queryParameter.AllowBlank.HasValue)
                    writer.WriteElementString("AllowBlank", XmlConvert.ToString(queryParameter.AllowBlank.Value));

                if (!string.IsNullOrEmpty(queryParameter.Caption))
                    writer.WriteElementString("Caption", queryParameter.Caption);

                // ToString on the nullable enum yields the enum name, which ReadQueryParameters
                // parses back with Enum.Parse.
                if (queryParameter.DbType.HasValue)
                    writer.WriteElementString("DbType", queryParameter.DbType.ToString());

                if (queryParameter.DefaultValue != null)
                {
                    // The DefaultValue surrogate writes the whole DefaultValue element.
                    var defaultValueSurrogate = Manager.Surrogates.GetSurrogate(typeof(DefaultValue));
                    defaultValueSurrogate.Write(queryParameter.DefaultValue, writer);
                }

                if (queryParameter.IsMultiValued.HasValue)
                    writer.WriteElementString("IsMultiValued", XmlConvert.ToString(queryParameter.IsMultiValued.Value));

                if (queryParameter.IsNullable.HasValue)
                    writer.WriteElementString("IsNullable", XmlConvert.ToString(queryParameter.IsNullable.Value));

                // IsMultiline and IsHidden go in the extension namespace with the literal prefix
                // "dd". The reader matches them by namespace, so any prefix bound to that
                // namespace would read back the same way.
                if (queryParameter.IsMultiline.HasValue)
                    writer.WriteElementString("dd", "IsMultiline", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension),
                        XmlConvert.ToString(queryParameter.IsMultiline.Value));

                if (queryParameter.IsHidden.HasValue)
                    writer.WriteElementString("dd", "IsHidden", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension),
                        XmlConvert.ToString(queryParameter.IsHidden.Value));

                // Value is always written, and is left empty when it equals the empty expression.
                // A parameter therefore always carries a Value element, which is read back through
                // ExpressionInfo.Parse.
                if (queryParameter.Value != LayoutEnterprise.ExpressionInfo.EmptyString)
                    writer.WriteElementString("Value", (string)queryParameter.Value);
                else
                    writer.WriteElementString("Value", "");

                // Closes one QueryParameter; the WriteEndElement after the loop closes the
                // QueryParameters container.
                writer.WriteEndElement();
            }

            writer.WriteEndElement();

            Manager.RegisterVerbose("End WriteQueryParameters");
        }
    }
}
