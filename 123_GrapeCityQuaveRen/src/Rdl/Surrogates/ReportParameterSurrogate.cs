/*
 * Reads and writes a report parameter as a ReportParameter XML element. OnRead walks the child
 * elements in any order and dispatches each by local name to a typed parse. DefaultValue and
 * DataSetReference go to other surrogates, and the nested ValidValues, ParameterValues and OrderBy
 * parts go to the private Read helpers. OnWrite emits the parts in a fixed order and omits most
 * scalar values that equal the Manager.Defaults value. For several elements, a FormatException or
 * ArgumentException from the parse is caught and passed to
 * SurrogateCommon.ProcessInvalidDataTypeError, along with the line and position OnRead stored in
 * the two fields.
 */
using System;
using System.Xml;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class ReportParameterSurrogate : SurrogateBase
    {
        /// <summary>
        /// Line and position of the most recent child start element inside ReportParameter,
        /// captured in OnRead; ReadOrderBy reports its errors with these same values.
        /// </summary>
        private int _lineNumber;
        private int _linePosition;

        public ReportParameterSurrogate(Manager manager) : base(manager)
        {
        }

        public override Type ObjectType
        {
            get { return typeof(ReportParameter); }
        }

        public override string ElementName
        {
            get { return "ReportParameter"; }
        }

        protected override object OnRead(ManagedXmlReader reader)
        {
            ReportParameter reportParameter = new ReportParameter();
            // Name is only read when the element has attributes; MoveToElement puts the reader
            // back on the element node before the child loop starts.
            if (reader.AttributeCount > 0)
            {
                reportParameter.Name = reader.GetAttribute("Name");
                reader.MoveToElement();
            }
            // Runs until the ReportParameter end tag and skips non-element nodes. A name not in
            // the switch is ignored and reading goes on into its content, so that element's own
            // child elements are also matched against the switch.
            while (reader.Read())
            {
                // only process start elements; skip over end elements
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // it's an end tag; now check if it's the the end of <ReportParameter>
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ReportParameter")
                        break;
                    else     // ignore end element
                        continue;
                }
                // Captured before the value is read, so an error raised while parsing reports
                // where the element started rather than where the reader ends up.
                _lineNumber = reader.LineNumber;
                _linePosition = reader.LinePosition;
                
                switch (reader.LocalName)
                {
                    case "Multiline":
                        // Unlike AllowBlank, MultiValue, Nullable and Hidden, this boolean read
                        // (and the DateOnly one) has no try/catch around it.
                        reportParameter.Multiline = reader.ReadBool();
                        break;
                    case "SelectAllValue":
                        // SelectAllValue is parsed as a Variant expression, whereas Prompt below
                        // is parsed as a String expression.
                        reportParameter.SelectAllValue = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
                        break;
                    case "DateOnly":
                        reportParameter.DateOnly = reader.ReadBool();
                        break;
                    case "DisplayFormat":
                        reportParameter.DisplayFormat = reader.ReadString();
                        break;
                    case "AllowBlank":
                        // If ReadBool throws FormatException, the error is reported with the
                        // recorded position, and AllowBlank keeps its previous value if the
                        // reporting call returns.
                        try
                        {
                            reportParameter.AllowBlank = reader.ReadBool();
                        }
                        catch (FormatException)
                        {
                            SurrogateCommon.ProcessInvalidDataTypeError(@"AllowBlank", _lineNumber, _linePosition);
                        }
                        break;
                    case "DataType":
                        try
                        {
                            // Enum.Parse here is case-sensitive; text that is neither a member
                            // name nor a number raises ArgumentException, which is reported
                            // instead of assigned.
                            reportParameter.DataType = (ReportParameterDataType)Enum.Parse(typeof(ReportParameterDataType), reader.ReadString());
                        }
                        catch (ArgumentException)
                        {
                            SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                        }
                        break;
                    case "DefaultValue":
                        // The whole DefaultValue element is read by the surrogate registered for
                        // the DefaultValue type; the as-cast leaves DefaultValue null if that
                        // surrogate returns some other type.
                        var sDef = Manager.Surrogates.GetSurrogate(typeof(DefaultValue));
                        reportParameter.DefaultValue = sDef.Read(reader) as DefaultValue;
                        break;
                    case "MultiValue":
                        try
                        {
                            reportParameter.MultiValue = reader.ReadBool();
                            // A multi-value parameter is never left nullable, whichever of the two
                            // elements comes first. For example, Nullable true then MultiValue
                            // true clears Nullable here, and MultiValue true then Nullable true is
                            // cleared in the Nullable case below.
                            if (reportParameter.MultiValue)
                            {
                                reportParameter.Nullable = false;
                            }
                        }
                        catch (FormatException)
                        {
                            SurrogateCommon.ProcessInvalidDataTypeError(@"MultiValue", _lineNumber, _linePosition);
                        }
                        break;
                    case "Nullable":
                        try
                        {
                            reportParameter.Nullable = reader.ReadBool();
                            // Re-applies the MultiValue rule for the case where Nullable appears
                            // after MultiValue in the document.
                            if (reportParameter.MultiValue)
                            {
                                reportParameter.Nullable = false;
                            }
                        }
                        catch (FormatException)
                        {
                            SurrogateCommon.ProcessInvalidDataTypeError(@"Nullable", _lineNumber, _linePosition);
                        }
                        break;
                    case "Hidden":
                        try
                        {
                            reportParameter.Hidden = reader.ReadBool();
                        }
                        catch (FormatException)
                        {
                            SurrogateCommon.ProcessInvalidDataTypeError(@"Hidden", _lineNumber, _linePosition);
                        }
                        break;
                    case "Prompt":
                        reportParameter.Prompt = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.String);
                        break;
                    case "UsedInQuery":
                        try
                        {
                            reportParameter.UsedInQuery = (ReportParameterUsedInQuery)Enum.Parse(typeof(ReportParameterUsedInQuery), reader.ReadString());
                        }
                        catch (ArgumentException)
                        {
                            SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                        }
                        break;
                    case "ValidValues":
                        // ReadValidValues consumes the ValidValues element up to its end tag, so
                        // its children do not reach this switch.
                        reportParameter.ValidValues = this.ReadValidValues(reader);
                        break;
                }
            }
            // A ReportParameter is returned even when no child matched; unset properties keep the
            // values the ReportParameter constructor gave them.
            return reportParameter;
        }

        protected override void OnWrite(object reportObject, XmlWriter writer)
        {
            // reportObject must be a ReportParameter; for any other type the as-cast yields null
            // and the property reads below throw NullReferenceException.
            var reportParameter = reportObject as ReportParameter;

            writer.WriteStartElement(@"ReportParameter");
            
            writer.WriteAttributeString(@"Name", reportParameter.Name);
            
            // Serialize as per OM schema
            if (reportParameter.AllowBlank != Manager.Defaults.AllowBlanksDefault)
            {
                writer.WriteElementString(@"AllowBlank", XmlConvert.ToString(reportParameter.AllowBlank));
            }
            // DataType is always written; AllowBlank, Nullable, Multiline, DateOnly, UsedInQuery,
            // MultiValue and Hidden are written only when they differ from the matching
            // Manager.Defaults value.
            writer.WriteElementString(@"DataType", reportParameter.DataType.ToString());
            if (reportParameter.Nullable != Manager.Defaults.ReportParameterNullableDefault)
            {
                writer.WriteElementString(@"Nullable", XmlConvert.ToString(reportParameter.Nullable));
            }
            if (!reportParameter.Prompt.IsNullOrEmpty())
            {
                writer.WriteElementString("Prompt", (string)reportParameter.Prompt);
            }
            if (reportParameter.Multiline != Manager.Defaults.ReportParameterMultilineDefault)
            {
                // Multiline, SelectAllValue, DateOnly and DisplayFormat go through
                // WriteDDElementString, which takes the Manager, instead of the plain
                // WriteElementString used for the other elements.
                writer.WriteDDElementString("Multiline", XmlConvert.ToString(reportParameter.Multiline), Manager);
            }
            if (!reportParameter.SelectAllValue.IsEmptyString)
            {
                writer.WriteDDElementString("SelectAllValue", (string)reportParameter.SelectAllValue, Manager);
            }
            if (reportParameter.DateOnly != Manager.Defaults.ReportParameterDateOnlyDefault)
            {
                writer.WriteDDElementString("DateOnly", XmlConvert.ToString(reportParameter.DateOnly), Manager);
            }
            // A DisplayFormat that is null, empty or only whitespace is treated as absent and not
            // written.
            if (!string.IsNullOrWhiteSpace(reportParameter.DisplayFormat))
            {
                writer.WriteDDElementString("DisplayFormat", reportParameter.DisplayFormat, Manager);
            }
            if (reportParameter.UsedInQuery != Manager.Defaults.UsedInQueryDefault)
            {
                writer.WriteElementString(@"UsedInQuery", reportParameter.UsedInQuery.ToString());
            }
            if (reportParameter.MultiValue != Manager.Defaults.MultiValueDefault)
            {
                writer.WriteElementString(@"MultiValue", XmlConvert.ToString(reportParameter.MultiValue));
            }
            if (reportParameter.Hidden != Manager.Defaults.ReportParameterHiddenDefault)
            {
                writer.WriteElementString(@"Hidden", XmlConvert.ToString(reportParameter.Hidden));
            }
            // ValidValues and DefaultValue come last, and each helper decides for itself whether
            // anything is emitted.
            this.WriteValidValues(reportParameter.ValidValues, writer);

            // The DefaultValue surrogate is called even when DefaultValue is null, leaving that
            // case to it.
            Manager.Surrogates.GetSurrogate(typeof(DefaultValue)).Write(reportParameter.DefaultValue, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes ValidValues
        /// </summary>
        /// <param name="validValues">ValidValues object</param>
        /// <param name="writer">writer object</param>
        private void WriteValidValues(ValidValues validValues, XmlWriter writer)
        {
            // Nothing at all is written for null or for a value IsDefaultValidValues treats as
            // empty, so no empty ValidValues element appears.
            if (validValues == null || IsDefaultValidValues(validValues))
            {
                return;
            }

            writer.WriteStartElement(@"ValidValues");
            if (validValues.DataSetReference != null)
            {
                // Looked up by element name and this surrogate's NamespaceURI. If no surrogate is
                // registered, the reference is left out without error while the ValidValues
                // element is still written.
                SurrogateBase s = this.Manager.Surrogates.GetSurrogate(@"DataSetReference", this.NamespaceURI);

                if (s != null)
                {
                    s.Write(validValues.DataSetReference, writer);
                }
            }

            // WriteParameterValues skips an empty collection and WriteOrderBy skips a None
            // condition, so a ValidValues element may close with only a DataSetReference inside.
            if (validValues.ParameterValues != null)
            {
                this.WriteParameterValues(validValues.ParameterValues, writer);
            }
            if (validValues.OrderBy != null)
            {
                this.WriteOrderBy(validValues.OrderBy, writer);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Treats ValidValues as empty when it has no parameter values and either no
        /// DataSetReference or one whose DataSetName, LabelField and ValueField are all empty.
        /// OrderBy is not checked, so an OrderBy alone does not get ValidValues written. Example:
        /// zero parameter values and DataSetName "Products" returns false at the DataSetName check.
        /// ParameterValues and the three field strings must be non-null, since they are
        /// dereferenced unchecked.
        /// </summary>
        private static bool IsDefaultValidValues(ValidValues validValues)
        {
            if (validValues.ParameterValues.Count > 0)
            {
                return false;
            }
            if (validValues.DataSetReference == null)
            {
                return true;
            }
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

        /// <summary>
        /// Write ParameterValues
        /// </summary>
        /// <param name="parameterValues">ParameterValueCollection object</param>
        /// <param name="writer">writer object</param>
        private void WriteParameterValues(ParameterValueCollection parameterValues, XmlWriter writer)
        {
            if (parameterValues == null || parameterValues.Count == 0)
            {
                return;
            }
            writer.WriteStartElement(@"ParameterValues");
            foreach (ParameterValue pv in parameterValues)
            {
                writer.WriteStartElement(@"ParameterValue");
                // Label is emitted only when it differs from ExpressionInfo.EmptyString. Value is
                // always emitted, as an empty element when it equals EmptyString, so every
                // ParameterValue written carries a Value.
                if (pv.Label != ExpressionInfo.EmptyString)
                {
                    writer.WriteElementString(@"Label", pv.Label.ToString());
                }
                writer.WriteElementString(@"Value", pv.Value != ExpressionInfo.EmptyString ? pv.Value.ToString() : "");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Write OrderBy
        /// </summary>
        /// <param name="orderBy">OrderBy object</param>
        /// <param name="writer"> XmlWrite for output<see cref="XmlWriter"/></param>
        private void WriteOrderBy(OrderBy orderBy, XmlWriter writer)
        {
            if (orderBy == null)
            {
                return;
            }

            // An OrderBy with Condition None writes nothing, so its Direction is dropped too;
            // otherwise Condition and Direction are both written.
            if (orderBy.Condition == OrderByCondition.None)
            {
                return;
            }

            writer.WriteDDStartElement(@"OrderBy", Manager);
            writer.WriteElementString(@"Condition", orderBy.Condition.ToString());
            writer.WriteElementString(@"Direction", orderBy.Direction.ToString());
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads a ValidValues
        /// </summary>
        /// <param name="reader">reader object</param>
        /// <returns>ValidValues object</returns>
        private ValidValues ReadValidValues(ManagedXmlReader reader)
        {
            // The element name is captured so the loop stops at the matching end tag; a
            // self-closing element returns an empty ValidValues at once, as it has no end tag to
            // wait for.
            string elementName = reader.LocalName;
            ValidValues validValues = new ValidValues();
            if (reader.IsEmptyElement)
            {
                return validValues;
            }

            while (reader.Read())
            {
                // only process start elements; skip over end elements
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // it's an end tag; now check if it's the the end of expected elementName
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                        break;
                    else     // ignore end element
                        continue;
                }
                
                switch (reader.LocalName)
                {
                    case "DataSetReference":
                        // Looked up with Manager.NamespaceUri. If no surrogate is found the
                        // element is not consumed, and its children then pass through this switch.
                        SurrogateBase s2 = this.Manager.Surrogates.GetSurrogate(@"DataSetReference", this.Manager.NamespaceUri);
                        if (s2 == null)
                            break;
                        validValues.DataSetReference = s2.Read(reader) as DataSetReference;
                        break;
                    case "ParameterValues":
                        // AddRange appends, so several ParameterValues elements accumulate into
                        // one collection.
                        validValues.ParameterValues.AddRange(this.ReadParameterValues(reader));
                        break;
                    case "OrderBy":
                            // Condition and Direction are copied into the OrderBy the new
                            // ValidValues already holds, which this step relies on being non-null.
                            OrderBy orderBy = ReadOrderBy(reader);
                            validValues.OrderBy.Condition = orderBy.Condition;
                            validValues.OrderBy.Direction = orderBy.Direction;
                        break;
                }
            }

            return validValues;
        }

        /// <summary>
        /// Read ParameterValues
        /// </summary>
        /// <param name="reader">reader object</param>
        /// <returns>ParameterValueCollection object</returns>
        private ParameterValueCollection ReadParameterValues(ManagedXmlReader reader)
        {
            // Every start element directly inside ParameterValues is taken as one ParameterValue,
            // whatever its name; the inner loop then fills Label and Value until a ParameterValue
            // end tag.
            string elementName = reader.LocalName;
            ParameterValueCollection parameterValues = new ParameterValueCollection();

            if (reader.IsEmptyElement)
                return parameterValues;

            while (reader.Read())
            {
                // only process start elements; skip over end elements
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // it's an end tag; now check if it's the the end of expected elementName
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                        break;
                    else     // ignore end element
                        continue;
                }
                // Process node
                var parameter = new ParameterValue();
                while (reader.Read())
                {
                    // only process start elements; skip over end elements
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        // it's an end tag; now check if it's the the end of "ParameterValue"
                        if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == @"ParameterValue")
                            break;
                        else     // ignore end element
                            continue;
                    }
                    switch (reader.LocalName)
                    {
                        case "Label":
                            // Label uses the single-argument Parse, whereas Value is parsed as a
                            // Variant expression.
                            parameter.Label = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "Value":
                            parameter.Value = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
                            break;
                    }
                }
                // A ParameterValue with neither Label nor Value is still added, holding the
                // ParameterValue constructor's values.
                parameterValues.Add(parameter);
            }
            return parameterValues;
        }

        /// <summary>
        /// Read OrderBy
        /// </summary>
        /// <param name="reader">reader object</param>
        /// <returns>OrderBy object</returns>
        private OrderBy ReadOrderBy(ManagedXmlReader reader)
        {
            // There is no IsEmptyElement check here; the loop reads on until an end tag with this
            // element's name.
            string elementName = reader.LocalName;
            var orderBy = new OrderBy();

            while (reader.Read())
            {
                // only process start elements; skip over end elements
                if (reader.NodeType != XmlNodeType.Element)
                {
                    // it's an end tag; now check if it's the the end of expected elementName
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                        break;
                    else     // ignore end element
                        continue;
                }
                
                switch (reader.LocalName)
                {
                    case "Condition":
                        try
                        {
                            orderBy.Condition = (OrderByCondition)Enum.Parse(typeof(OrderByCondition), reader.ReadString());
                        }
                        catch (ArgumentException)
                        {
                            // The position reported is the one OnRead last stored, the start of
                            // the enclosing ValidValues element, not that of Condition or
                            // Direction.
                            SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, this._lineNumber, this._linePosition);
                        }
                        break;
                    case "Direction":
                        try
                        {
                            orderBy.Direction = (OrderByDirection)Enum.Parse(typeof(OrderByDirection), reader.ReadString());
                        }
                        catch (ArgumentException)
                        {
                            SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, this._lineNumber, this._linePosition);
                        }
                        break;
                }
            }
            return orderBy;
        }
    }
}
