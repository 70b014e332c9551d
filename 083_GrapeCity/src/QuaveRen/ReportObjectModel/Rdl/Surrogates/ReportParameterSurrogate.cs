/*
 * Converts report parameters to and from RDL XML. OnRead walks the children of a ReportParameter
 * element until its end tag and fills a new ReportParameter. Elements in the extension namespace
 * set Multiline, SelectAllValue and DateOnly, and the others set the standard properties.
 * ValidValues is read by ReadValidValues and ReadParameterValues, while DefaultValue is handed to
 * the surrogate registered for that type. OnWrite mirrors this: it writes most properties only
 * when they differ from Manager.Defaults, and bad booleans or enum names on read are reported
 * through SurrogateCommon at the element's recorded line position.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    sealed class ReportParameterSurrogate : SurrogateBase
    {
        #region Fields (2) 

        /// <summary>
        /// Position of the standard element being read, captured before its content is consumed so
        /// that error reports point at the element's start tag; overwritten for each such element.
        /// </summary>
        private int _lineNumber;
        private int _linePosition;

        #endregion Fields 

        #region Constructors (1) 

        public ReportParameterSurrogate(Manager manager) : base(manager) { }

        #endregion Constructors 

        #region Properties (2) 

        public override Type ObjectType
        {
            get { return typeof(ReportParameter); }
        }

        public override string ElementName
        {
            get { return "ReportParameter"; }
        }

        #endregion Properties 

        #region Methods (7) 

        // Protected Methods (2) 

        /// <summary>
        /// Specialized processing of reading RDL into ReportParameter object
        /// </summary>
        /// <param name="reader"></param>
        protected override object OnRead(ManagedXmlReader reader)
        {
            ReportParameter parameter = new ReportParameter();
            // The Name attribute is read first; MoveToElement puts the reader back on the element
            // node so the following Read calls walk its children. Without attributes, Name keeps
            // whatever the ReportParameter constructor gave it.
            if (reader.AttributeCount > 0)
            {
                parameter.Name = reader.GetAttribute("Name");
                reader.MoveToElement();
            }
            // Only element nodes are acted on; text, whitespace and comments are skipped, and the
            // loop stops at the first end tag named ReportParameter.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Extension elements are matched in their own switch, so their names cannot
                    // collide with standard RDL elements of the same name.
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        switch (reader.LocalName)
                        {
                            case "Multiline":
                                parameter.Multiline = reader.ReadBool();
                                break;
							case "SelectAllValue":
								// The raw text is parsed into an expression; OnWrite omits this
								// element when the expression is the empty string.
								parameter.SelectAllValue = GrapeCity.Enterprise.Data.DataEngine.Expressions.ExpressionInfo.Parse(reader.ReadString());
								break;
							case "DateOnly":
								parameter.DateOnly = reader.ReadBool();
								break;
							default:
                                // Unknown extension elements only raise a warning, and reading
                                // continues with the next node.
                                Manager.RegisterWarning("Unexpected node for Report Parameter: {0},", reader.LocalName);
                                break;
                        }
                    }
                    else
                    {
                        // Recorded here because ReadBool and ReadString advance the reader past
                        // the start tag.
                        _lineNumber = reader.LineNumber;
                        _linePosition = reader.LinePosition;
                        switch (reader.LocalName)
                        {
                            case "AllowBlank":
                                try
                                {
                                    parameter.AllowBlank = reader.ReadBool();
                                }
                                catch (FormatException e)
                                {
                                    // The error goes through SurrogateCommon instead of
                                    // propagating, and AllowBlank keeps its earlier value.
                                    SurrogateCommon.ProcessInvalidDataTypeError("AllowBlank", _lineNumber, _linePosition);
                                }
                                break;
                            case "DataType":
                                try
                                {
                                    // Enum.Parse without ignoreCase matches member names
                                    // case-sensitively and also accepts numeric text; any other
                                    // text throws ArgumentException, which is reported below.
                                    parameter.DataType = (ReportParameterDataType)Enum.Parse(typeof(ReportParameterDataType), reader.ReadString());
                                }
                                catch (ArgumentException e)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                }
                                break;
                            case "DefaultValue":
                                // The DefaultValue surrogate consumes the whole DefaultValue
                                // element; the "as" cast yields null if it returns another type.
                                SurrogateBase s = this.Manager.Surrogates.GetSurrogate(typeof(DefaultValue));
                                parameter.DefaultValue = s.Read(reader) as DefaultValue;
                                break;
                            case "MultiValue":
                                try
                                {
                                    parameter.MultiValue = reader.ReadBool();
                                    // MultiValue true forces Nullable false, and the Nullable case
                                    // applies the same rule, so the result is independent of
                                    // element order: Nullable=true then MultiValue=true clears
                                    // Nullable here, and MultiValue=true then Nullable=true clears
                                    // it below.
                                    if (parameter.MultiValue)
                                        parameter.Nullable = false;
                                }
                                catch (FormatException e)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError("MultiValue", _lineNumber, _linePosition);
                                }
                                break;
                            case "Nullable":
                                try // If the value is not a boolean, an error should appear
                                {
                                    parameter.Nullable = reader.ReadBool();
                                    if (parameter.MultiValue)
                                        parameter.Nullable = false;
                                }
                                catch (FormatException e)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError("Nullable", _lineNumber, _linePosition);
                                }
                                break;
                            case "Hidden":
                                try
                                {
                                    parameter.Hidden = reader.ReadBool();
                                }
                                catch (FormatException e)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError("Hidden", _lineNumber, _linePosition);
                                }
                                break;
                            case "Prompt":
                                // Prompt is taken as plain text, not parsed as an expression.
                                parameter.Prompt = reader.ReadString();
                                break;
                            case "UsedInQuery":
                                try
                                {
                                    parameter.UsedInQuery = (ReportParameterUsedInQuery)Enum.Parse(typeof(ReportParameterUsedInQuery), reader.ReadString());
                                }
                                catch (ArgumentException e)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                }
                                break;
                            case "ValidValues":
                                // ReadValidValues reads through the closing ValidValues tag, so
                                // this loop resumes at the next sibling.
                                parameter.ValidValues = ReadValidValues(reader);
                                break;
                            default:
                                Manager.RegisterWarning("Unexpected node for ReportParameter: {0},", reader.LocalName);
                                break;
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ReportParameter")
                {
                    break;
                }
            }
            return parameter;
        }

        /// <summary>
        /// Specialized processing for writing ReportParameter data to RDL
        /// </summary>
        /// <param name="reportObject"></param>
        /// <param name="writer"></param>
        protected override void OnWrite(object reportObject, XmlWriter writer)
        {
            // Expects a ReportParameter; rp is used without a null check.
            ReportParameter rp = reportObject as ReportParameter;
            // Name is written as an attribute, matching the GetAttribute call in OnRead.
            writer.WriteStartElement("ReportParameter");
            writer.WriteAttributeString("Name", rp.Name);

            // Properties equal to their Manager.Defaults value are omitted to keep the RDL short;
            // OnRead leaves such properties at the ReportParameter's own initial values.
            if (rp.AllowBlank != Manager.Defaults.AllowBlanksDefault)
                writer.WriteElementString("AllowBlank", XmlConvert.ToString(rp.AllowBlank));

            // DataType is always written, as the enum member name, which Enum.Parse in OnRead
            // accepts.
            writer.WriteElementString("DataType", rp.DataType.ToString());

            if (rp.Nullable != Manager.Defaults.ReportParameterNullableDefault)
                writer.WriteElementString("Nullable", XmlConvert.ToString(rp.Nullable));
            // An empty prompt is omitted.
            if (rp.Prompt.Length > 0)
                writer.WriteElementString("Prompt", rp.Prompt);

            // Extension properties are written with the "dd" prefix under the RdlExtension
            // namespace URI, which is how OnRead routes them to its extension switch.
            if (rp.Multiline != Manager.Defaults.ReportParameterMultilineDefault)
                writer.WriteElementString("dd", "Multiline", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(rp.Multiline));

			// The string cast yields the expression text that OnRead parses back with
			// ExpressionInfo.Parse.
			if (!rp.SelectAllValue.IsEmptyString)
				writer.WriteElementString("dd", "SelectAllValue", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension),
					(string)rp.SelectAllValue);

			if (rp.DateOnly != Manager.Defaults.ReportParameterDateOnlyDefault)
				writer.WriteElementString("dd", "DateOnly", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(rp.DateOnly));

			if (rp.UsedInQuery != Manager.Defaults.UsedInQueryDefault)
                writer.WriteElementString("UsedInQuery", rp.UsedInQuery.ToString());

            if (rp.MultiValue != Manager.Defaults.MultiValueDefault)
                writer.WriteElementString("MultiValue", XmlConvert.ToString(rp.MultiValue));
            if (rp.Hidden != Manager.Defaults.ReportParameterHiddenDefault)
                writer.WriteElementString("Hidden", XmlConvert.ToString(rp.Hidden));
            // ValidValues and then DefaultValue are written last, after all the simple properties.
            WriteValidValues(rp.ValidValues, writer);
            SurrogateBase s = this.Manager.Surrogates.GetSurrogate(typeof(DefaultValue));
            s.Write(rp.DefaultValue, writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing when there is no ValidValues object or it holds only defaults. Otherwise
        /// it writes the DataSetReference, through the surrogate found by element name and this
        /// surrogate's NamespaceURI, and then the parameter values. If no surrogate is found, the
        /// ValidValues element is still written, just without a DataSetReference.
        /// </summary>
        private void WriteValidValues(ValidValues validValues, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteValidValues");

            if (validValues == null || IsDefaultValidValues(validValues))
            {
                Manager.RegisterVerbose("ValidValues object passed in is either null or set to default");
                return;
            }

            writer.WriteStartElement("ValidValues");

            if (validValues.DataSetReference != null)
            {
                Manager.RegisterVerbose("Finding DataSetReference Surrogate");
                SurrogateBase s = Manager.Surrogates.GetSurrogate("DataSetReference", NamespaceURI);

                if (s != null)
                {
                    Manager.RegisterVerbose("Returned DataSetReference Surrogate");
                    s.Write(validValues.DataSetReference, writer);
                }
            }

            if (validValues.ParameterValues != null)
                WriteParameterValues(validValues.ParameterValues, writer);

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteValidValues");
        }

        /// <summary>
        /// Returns true only when there are no parameter values and the DataSetReference is either
        /// absent or has empty DataSetName, LabelField and ValueField. For example, a reference
        /// with DataSetName "Products" and empty fields returns false, and so does a single
        /// parameter value.
        /// </summary>
        private bool IsDefaultValidValues(ValidValues validValues)
        {
            if (validValues.ParameterValues.Count > 0)
                return false;

            if (validValues.DataSetReference == null)
                return true;

            if (validValues.DataSetReference.DataSetName.Length > 0)
                return false;
            if (validValues.DataSetReference.LabelField.Length > 0)
                return false;
            if (validValues.DataSetReference.ValueField.Length > 0)
                return false;

            return true;
        }

        /// <summary>
        /// Each entry becomes a ParameterValue element. Label is written only when it is not the
        /// empty expression, but Value is always written.
        /// </summary>
        private void WriteParameterValues(ParameterValueCollection parameterValues, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteParameterValues");
            if (parameterValues == null || parameterValues.Count == 0)
            {
                Manager.RegisterVerbose("ParamterValues passed in is null");
                return;
            }

            writer.WriteStartElement("ParameterValues");

            foreach (ParameterValue pv in parameterValues)
            {
                writer.WriteStartElement("ParameterValue");

                if (pv.Label != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Label", pv.Label.ToString());
                // An empty Value is written as an empty element rather than omitted, so every
                // ParameterValue carries a Value element on read-back.
                writer.WriteElementString("Value", pv.Value != ExpressionInfo.EmptyString ? pv.Value.ToString() : "");

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteParameterValues");
        }

        /// <summary>
        /// Reads one ValidValues element and stops at the end tag whose name matches the starting
        /// element.
        /// </summary>
        private ValidValues ReadValidValues(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadValidValues");
            string elementName = reader.LocalName;
            ValidValues validValues = new ValidValues();

            // An empty element has no EndElement node. Without this early return, the loop would
            // run on into sibling elements looking for a closing tag.
            if (reader.IsEmptyElement)
                return validValues;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "DataSetReference":
                            Manager.RegisterVerbose("Finding DataSetReference Surrogate");
                            // If no surrogate is registered, the DataSetReference element is not
                            // consumed here, and its child elements reach this switch and fall to
                            // the default warning.
                            SurrogateBase s = Manager.Surrogates.GetSurrogate("DataSetReference", Manager.NamespaceUri);

                            if (s == null)
                                break;

                            validValues.DataSetReference = s.Read(reader) as DataSetReference;
                            break;
                        case "ParameterValues":
                            // AddRange appends, so several ParameterValues elements accumulate
                            // into one collection.
                            validValues.ParameterValues.AddRange(ReadParameterValues(reader));
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for ValidValues: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                {
                    break;
                }
            }

            Manager.RegisterVerbose("End ReadValidValues");
            return validValues;
        }

        /// <summary>
        /// Each child element of ParameterValues is treated as one ParameterValue, whatever its
        /// name. An inner loop reads its Label and Value children up to the ParameterValue end tag,
        /// and the outer loop stops at the end tag matching the starting element.
        /// </summary>
        private ParameterValueCollection ReadParameterValues(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadParameterValues");
            string elementName = reader.LocalName;
            ParameterValueCollection parameterValues = new ParameterValueCollection();

            if (reader.IsEmptyElement)
                return parameterValues;

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ParameterValue parameterValue = new ParameterValue();
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            switch (reader.LocalName)
                            {
                                case "Label":
                                    // Label is parsed with the default result type, while Value
                                    // below is parsed as Variant so it can hold any parameter data
                                    // type.
                                    parameterValue.Label = ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                case "Value":
                                    parameterValue.Value = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
                                    break;
                                default:
                                    Manager.RegisterWarning("Unexpected node for ParameterValues: {0},", reader.LocalName);
                                    break;
                            }

                        }
                        else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ParameterValue")
                        {
                            break;
                        }
                    }

                    // The value is added even when Label or Value was missing, leaving those
                    // members at their ParameterValue defaults.
                    parameterValues.Add(parameterValue);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                {
                    break;
                }
            }

            Manager.RegisterVerbose("End ReadParameterValues");
            return parameterValues;
        }
        #endregion Methods
    }
}
