namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using System;
    
    using System.Xml;
    
    using GrapeCity.QuaveRen.Rdl.Tools;
    
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;
    
    using GrapeCity.QuaveRen.Rdl;
    
    using GrapeCity.QuaveRen.PageReportModel;
    
    
    /// <summary>
    /// Serializes a ReportParameter to and from its "ReportParameter" element. Unknown child
    /// elements produce warnings rather than errors. Values that fail to parse are reported with
    /// the position of their element.
    /// </summary>
    internal sealed class ManagerSurrogate52 : ReportObjectSerializer
    {
        
        private int lineNumber;
        
        private int linePosition;
        
        public ManagerSurrogate52(RdlManager manager)
            : 
                base(manager)
        {
        }
        
        public override System.Type ObjectType
        {
            get
            {
                return typeof(GrapeCity.QuaveRen.PageReportModel.ReportParameter);
            }
        }
        
        public override string ElementName
        {
            get
            {
                return "ReportParameter";
            }
        }
        
        /// <summary>
        /// Reads children until the closing "ReportParameter" tag. The Name attribute is read
        /// first, and the reader returns to the element so that the loop starts from the element
        /// itself.
        /// </summary>
        protected override object ReadObject(ReportXmlReader reader)
        {
            GrapeCity.QuaveRen.PageReportModel.ReportParameter obj = new GrapeCity.QuaveRen.PageReportModel.ReportParameter();
            if (reader.AttributeCount > 0)
            {
                obj.Name = reader.GetAttribute("Name");
                reader.MoveToElement();
            }
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element) {
                    if (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "ReportParameter") {
                        continue;
                    }
                    break;
                }
                // Children in the RDL extension namespace are handled apart from standard RDL
                // children, so an extension element that shares a standard name does not reach the
                // standard cases.
                if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI)) {
                    switch (reader.LocalName)
                    {
                        case "Multiline":
                            obj.Multiline = reader.ReadBool();
                            break;
                        case "SelectAllValue":
                            obj.SelectAllValue = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "DateOnly":
                            obj.DateOnly = reader.ReadBool();
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for Report Parameter: {0},", new object[] {
                                    reader.LocalName});
                            break;
                    }
                }
                else
                {
                    // The position is captured before the value is read, because ReadBool and
                    // ReadString move the reader past the element. Error reports then point at the
                    // start of the bad element.
                    lineNumber = reader.LineNumber;
                    linePosition = reader.LinePosition;
                    switch (reader.LocalName)
                    {
                        case "AllowBlank":
                            try
                            {
                                obj.AllowBlank = reader.ReadBool();
                            }
                            catch (FormatException)
                            {
                                ValueValidator.ProcessInvalidDataTypeError("AllowBlank", lineNumber, linePosition);
                            }
                            break;
                        case "DataType":
                            // Enum.Parse throws ArgumentException for text that names no enum
                            // member. That case is reported as a data type error, and DataType
                            // keeps its prior value.
                            try
                            {
                                obj.DataType = (GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType)System.Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.ReportParameterDataType), reader.ReadString());

                            }
                            catch (System.ArgumentException)
                            {
                                ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                            }
                            break;
                        case "DefaultValue":
                            // The DefaultValue subtree is delegated to the surrogate registered
                            // for DefaultValue, which consumes the element itself.
                            ReportObjectSerializer defaultValueSurrogate = Manager.Surrogates.GetSurrogate(typeof(GrapeCity.QuaveRen.PageReportModel.DefaultValue));
                            obj.DefaultValue = defaultValueSurrogate.Read(reader) as GrapeCity.QuaveRen.PageReportModel.DefaultValue;
                            break;
                        // A multi-value parameter is never nullable. This rule is enforced here
                        // and in the Nullable case, so it holds whichever of the two elements
                        // comes first. For example, with MultiValue=true followed by
                        // Nullable=true, Nullable still ends as false.
                        case "MultiValue":
                            try
                            {
                                obj.MultiValue = reader.ReadBool();
                                if (obj.MultiValue)
                                {
                                    obj.Nullable = false;
                                }
                            }
                            catch (FormatException)
                            {
                                ValueValidator.ProcessInvalidDataTypeError("MultiValue", lineNumber, linePosition);
                            }
                            break;
                        case "Nullable":
                            try
                            {
                                obj.Nullable = reader.ReadBool();
                                // Repeats the MultiValue rule for files where Nullable comes after
                                // MultiValue.
                                if (obj.MultiValue)
                                {
                                    obj.Nullable = false;
                                }
                            }
                            catch (FormatException)
                            {
                                ValueValidator.ProcessInvalidDataTypeError("Nullable", lineNumber, linePosition);
                            }
                            break;
                        case "Hidden":
                            try
                            {
                                obj.Hidden = reader.ReadBool();
                            }
                            catch (FormatException)
                            {
                                ValueValidator.ProcessInvalidDataTypeError("Hidden", lineNumber, linePosition);
                            }
                            break;
                        case "Prompt":
                            obj.Prompt = reader.ReadString();
                            break;
                        case "UsedInQuery":
                            try
                            {
                                obj.UsedInQuery = (GrapeCity.QuaveRen.PageReportModel.ReportParameterUsedInQuery)System.Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.ReportParameterUsedInQuery), reader.ReadString());

                            }
                            catch (System.ArgumentException)
                            {
                                ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                            }
                            break;
                        case "ValidValues":
                            obj.ValidValues = ReadValidValues(reader);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for ReportParameter: {0},", new object[] {
                                    reader.LocalName});
                            break;
                    }
                }
            }
            return obj;
        }
        
        /// <summary>
        /// Name and DataType are always written. Every other setting is written only when it
        /// differs from the manager's defaults, or when it is non-empty for strings and
        /// expressions. Extension settings are written with the "dd" prefix in the RDL extension
        /// namespace.
        /// </summary>
        protected override void WriteObject(object reportObject, System.Xml.XmlWriter writer)
        {
            var obj = reportObject as GrapeCity.QuaveRen.PageReportModel.ReportParameter;
            writer.WriteStartElement("ReportParameter");
            writer.WriteAttributeString("Name", obj.Name);
            if (obj.AllowBlank != Manager.Defaults.AllowBlanksDefault) {
                writer.WriteElementString("AllowBlank", System.Xml.XmlConvert.ToString(obj.AllowBlank));
            }
            writer.WriteElementString("DataType", obj.DataType.ToString());
            if (obj.Nullable != Manager.Defaults.ReportParameterNullableDefault) {
                writer.WriteElementString("Nullable", System.Xml.XmlConvert.ToString(obj.Nullable));
            }
            // An empty prompt is omitted, so it reads back as an empty prompt.
            if (obj.Prompt.Length > 0) {
                writer.WriteElementString("Prompt", obj.Prompt);
            }
            if (obj.Multiline != Manager.Defaults.ReportParameterMultilineDefault) {
                writer.WriteElementString("dd", "Multiline", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(obj.Multiline));
            }
            if (!obj.SelectAllValue.IsEmptyString) {
                writer.WriteElementString("dd", "SelectAllValue", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), (string)obj.SelectAllValue);
            }
            if (obj.DateOnly != Manager.Defaults.ReportParameterDateOnlyDefault) {
                writer.WriteElementString("dd", "DateOnly", Manager.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(obj.DateOnly));
            }
            if (obj.UsedInQuery != Manager.Defaults.UsedInQueryDefault) {
                writer.WriteElementString("UsedInQuery", obj.UsedInQuery.ToString());
            }
            if (obj.MultiValue != Manager.Defaults.MultiValueDefault) {
                writer.WriteElementString("MultiValue", System.Xml.XmlConvert.ToString(obj.MultiValue));
            }
            if (obj.Hidden != Manager.Defaults.ReportParameterHiddenDefault) {
                writer.WriteElementString("Hidden", System.Xml.XmlConvert.ToString(obj.Hidden));
            }
            // ValidValues and DefaultValue come last, after all scalar settings.
            WriteValidValues(obj.ValidValues, writer);
            ReportObjectSerializer defaultValueSurrogate = Manager.Surrogates.GetSurrogate(typeof(GrapeCity.QuaveRen.PageReportModel.DefaultValue));
            defaultValueSurrogate.Write(obj.DefaultValue, writer);
            writer.WriteEndElement();
        }
        
        /// <summary>
        /// Writes nothing when validValues is null or holds only defaults. As a result, a file
        /// without a ValidValues element and a file with an empty one both save the same way.
        /// </summary>
        private void WriteValidValues(ValidValues validValues, System.Xml.XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteValidValues", new object[0]);
            // Returns early, so the "End" verbose message is logged only when an element was
            // written.
            if (validValues == null || IsValidValuesDefault(validValues)) {
                Manager.RegisterVerbose("ValidValues object passed in is either null or set to default", new object[0]);
                return;
            } else {
                writer.WriteStartElement("ValidValues");
                if (validValues.DataSetReference != null) {
                    var surrogate = Manager.Surrogates.GetSurrogate("DataSetReference", NamespaceURI);
                    if (surrogate != null) {
                        surrogate.Write(validValues.DataSetReference, writer);
                    }
                }
                if (validValues.ParameterValues != null) {
                    WriteParameterValues(validValues.ParameterValues, writer);
                }
                writer.WriteEndElement();
            }
            Manager.RegisterVerbose("End WriteValidValues", new object[0]);
        }
        
        /// <summary>
        /// ValidValues counts as default when it has no parameter values and either has no
        /// DataSetReference or one whose DataSetName, LabelField and ValueField are all empty. Any
        /// non-empty field or any parameter value means the element is written.
        /// </summary>
        private static bool IsValidValuesDefault(GrapeCity.QuaveRen.PageReportModel.ValidValues validValues)
        {
            if (validValues.ParameterValues.Count > 0) {
                return false;
            }

            if (validValues.DataSetReference != null)
            {
                if (validValues.DataSetReference.DataSetName.Length > 0)
                {
                    return false;
                }
                if (validValues.DataSetReference.LabelField.Length > 0)
                {
                    return false;
                }
                if (validValues.DataSetReference.ValueField.Length > 0)
                {
                    return false;
                }
                return true;
            }
            return true;
        }
        
        /// <summary>
        /// Writes one ParameterValue element per item. An empty collection writes no
        /// ParameterValues element at all.
        /// </summary>
        private void WriteParameterValues(GrapeCity.QuaveRen.PageReportModel.ParameterValueCollection parameterValues, System.Xml.XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteParameterValues", new object[0]);
            if (parameterValues != null && parameterValues.Count > 0)
            {
                writer.WriteStartElement("ParameterValues");
                foreach (GrapeCity.QuaveRen.PageReportModel.ParameterValue parameterValue in parameterValues) {
                    writer.WriteStartElement("ParameterValue");
                    // Label is omitted when it is the empty string.
                    if (parameterValue.Label != GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString) {
                        writer.WriteElementString("Label", parameterValue.Label.ToString());
                    }
                    // Value is always written, as an empty element when blank. This keeps one
                    // Value per ParameterValue, so the item count survives a save and reload.
                    writer.WriteElementString("Value", parameterValue.Value != GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.EmptyString ? parameterValue.Value.ToString() : "");
                    writer.WriteEndElement();
                }
                
                writer.WriteEndElement();
            }
            else {
                Manager.RegisterVerbose("ParamterValues passed in is null", new object[0]);
                return;
            }
            Manager.RegisterVerbose("End WriteParameterValues", new object[0]);
        }
        
        /// <summary>
        /// Reads the ValidValues element whose name is captured on entry, and stops at its matching
        /// end tag.
        /// </summary>
        private GrapeCity.QuaveRen.PageReportModel.ValidValues ReadValidValues(ReportXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadValidValues", new object[0]);
            var strLocalName = reader.LocalName;
            var result = new GrapeCity.QuaveRen.PageReportModel.ValidValues();
            // A self-closing element has no end tag. Without this check the loop below would read
            // past it into sibling elements.
            if (reader.IsEmptyElement) {
                return result;
            }
            while (reader.Read()) {
                if (reader.NodeType != XmlNodeType.Element) {
                    if (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != strLocalName) {
                        continue;
                    }
                    break;
                }
                switch (reader.LocalName)
                {
                    case "DataSetReference":
                        // If no DataSetReference surrogate is registered, the element's content is
                        // skipped by the loop instead of being read.
                        ReportObjectSerializer surrogate = Manager.Surrogates.GetSurrogate("DataSetReference", Manager.NamespaceUri);
                        if (surrogate != null)
                        {
                            result.DataSetReference = surrogate.Read(reader) as GrapeCity.QuaveRen.PageReportModel.DataSetReference;
                        }
                        break;
                    case "ParameterValues":
                        // Parsed values are appended, so repeated ParameterValues elements
                        // accumulate.
                        result.ParameterValues.AddRange(ReadParameterValues(reader));
                        break;
                    default:
                        Manager.RegisterWarning("Unexpected node for ValidValues: {0},", new object[] {
                                reader.LocalName});
                        break;
                }
            }
            Manager.RegisterVerbose("End ReadValidValues", new object[0]);
            return result;
        }
        
        /// <summary>
        /// Every child element of ParameterValues is taken as one ParameterValue, whatever its
        /// name. Its children are read up to the next "ParameterValue" end tag.
        /// </summary>
        private GrapeCity.QuaveRen.PageReportModel.ParameterValueCollection ReadParameterValues(ReportXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadParameterValues", new object[0]);
            var strLocalName = reader.LocalName;
            var result = new GrapeCity.QuaveRen.PageReportModel.ParameterValueCollection();
            // A self-closing element has no end tag. Without this check the loop below would read
            // past it into sibling elements.
            if (reader.IsEmptyElement) {
                return result;
            }
            while (reader.Read()) {
                if (reader.NodeType != XmlNodeType.Element) {
                    if (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != strLocalName) {
                        continue;
                    }
                    break;
                }
                // A new ParameterValue is added for each child element, even one with no Label or
                // Value.
                var parameterValue = new GrapeCity.QuaveRen.PageReportModel.ParameterValue();
                while (reader.Read()) {
                    if (reader.NodeType != XmlNodeType.Element) {
                        if (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != "ParameterValue") {
                            continue;
                        }
                        break;
                    }
                    switch (reader.LocalName)
                    {
                        case "Label":
                            parameterValue.Label = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "Value":
                            // Value is parsed with a Variant result type, so its type is not fixed
                            // at load time. Label is parsed with default settings.
                            parameterValue.Value = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString(), GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionResultType.Variant);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for ParameterValues: {0},", new object[] {
                                    reader.LocalName});
                            break;
                    }
                }
                result.Add(parameterValue);
            }
            Manager.RegisterVerbose("End ReadParameterValues", new object[0]);
            return result;
        }
    }
}
