/*
 * Reads and writes the Subreport report item of a report definition, converting between XML
 * elements and a PageReportModel.Subreport. OnRead walks the element's children until its closing
 * tag and fills properties from several sources: plain text, validated lengths and integers,
 * parsed expressions, and nested surrogates found through Manager.Surrogates. Parameters are read
 * by ReadParameters. OnWrite writes the element back in a fixed child order, leaves out most
 * properties that are empty or equal to Manager defaults, and hands Parameters to WriteParameters.
 * Extension elements sit in a separate namespace and are written with the dd prefix.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using ARPageReportModel = GrapeCity.QuaveRen.PageReportModel;
using DataEngineExpressions = GrapeCity.Enterprise.Data.DataEngine.Expressions;


namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    /// <summary>
    /// Subreport (ReportItem) Surrogate class.
    /// </summary>
    sealed internal class SubreportSurrogate : SurrogateBase
    {
        /// <summary>
        /// Line and position of the most recent standard element start. Both OnRead and
        /// ReadParameters set them and use them in error messages; they are fields so the two
        /// methods share them.
        /// </summary>
        private int _lineNumber;
        private int _linePosition;

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="manager">Manager that persists the actual XML report definition.</param>
        public SubreportSurrogate(Manager manager) : base(manager) { }

        #endregion

        #region Overriden Methods and Properties
        ///<summary>
        /// Subreport element name.
        ///</summary>
        public override string ElementName { get { return "Subreport"; } }

        ///<summary>
        /// Subreport type.
        ///</summary>
        public override Type ObjectType { get { return typeof(ARPageReportModel.Subreport); } }

        ///<summary>
        /// Reads Subreport from the XML serialization.
        /// </summary>
        /// <param name="reader">XML Reader.</param>
        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin Subreport surrogate OnRead");

            // The instance comes from the Manager rather than a constructor, and it is returned
            // even when the element has no content.
            ARPageReportModel.Subreport subreport = (ARPageReportModel.Subreport)Manager.CreateComponent(typeof(ARPageReportModel.Subreport));

            // An empty element returns at once, so its attributes are not read, Name included.
            if (reader.IsEmptyElement) return subreport;

            if (reader.AttributeCount > 0)
            {
                // MoveToElement takes the reader from the attribute back to the element node, so
                // the next Read continues with the children.
                subreport.Name = reader.GetAttribute("Name");
                reader.MoveToElement();
            }

            // The loop ends at the closing Subreport tag, or when Read returns false at the end of
            // input.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Elements in the extension namespace are matched first, so an extension
                    // element that shares a local name with a standard one is never treated as
                    // standard.
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        switch (reader.LocalName)
                        {
                            // A value that is not an XML boolean is reported, and the property
                            // keeps its current value; the same rule applies to InheritStyleSheet,
                            // KeepTogether and MergeTransactions.
                            case "SubstituteThemeOnSubreport":
                                try
                                {
                                    subreport.SubstituteThemeOnSubreport = reader.ReadBool();
                                }
                                catch (FormatException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError("SubstituteThemeOnSubreport", _lineNumber, _linePosition);
                                }
                                break;
                            case "InheritStyleSheet":
                                try
                                {
                                    subreport.InheritStyleSheet = reader.ReadBool();
                                }
                                catch (FormatException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError("InheritStyleSheet", _lineNumber, _linePosition);
                                }
                                break;
                            // LayerName and OverflowName are taken as raw text, without
                            // validation.
                            case "LayerName":
                                subreport.LayerName = reader.ReadString();
                                break;
                            case "OverflowName":
                                subreport.OverflowName = reader.ReadString();
                                break;
                        }
                    }
                    else
                    {
                        // Recorded before the value is read, so errors point at the start of this
                        // element.
                        _lineNumber = reader.LineNumber;
                        _linePosition = reader.LinePosition;

                        switch (reader.LocalName)
                        {
                            case "Action":
                                Manager.RegisterVerbose("Finding Action Surrogate");
                                // Nested surrogates are looked up by name in the Manager's
                                // namespace and read the whole child element themselves. The as
                                // cast leaves the property null if the result is another type, and
                                // a missing surrogate leaves the property untouched.
                                var actionSurrogate = Manager.Surrogates.GetSurrogate("Action", Manager.NamespaceUri);
                                if (actionSurrogate != null)
                                {
                                    subreport.Action = actionSurrogate.Read(reader) as ARPageReportModel.Action;
                                }
                                break;
                            case "Bookmark":
                                // Bookmark, Label, NoRows and ToolTip are parsed as expressions,
                                // so their text may be either a constant or an expression.
                                subreport.Bookmark = DataEngineExpressions.ExpressionInfo.Parse(reader.ReadString());
                                break;
                            case "Custom":
                                Manager.RegisterVerbose("Finding Custom Surrogate");
                                var customSurrogate = Manager.Surrogates.GetSurrogate("Custom", Manager.NamespaceUri);
                                if (customSurrogate != null)
                                {
                                    subreport.Custom = customSurrogate.Read(reader) as ARPageReportModel.Custom;
                                }
                                break;
                            case "DataElementName":
                                subreport.DataElementName = reader.ReadString();
                                break;
                            case "DataElementOutput":
                                try
                                {
                                    // Enum.Parse is case-sensitive here, so the text must match a
                                    // DataElementOutput member name exactly; otherwise the
                                    // ArgumentException is reported and the property keeps its
                                    // value.
                                    subreport.DataElementOutput = (ARPageReportModel.DataElementOutput)Enum.Parse(typeof(ARPageReportModel.DataElementOutput), reader.ReadString());
                                }
                                catch (ArgumentException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                }
                                break;
                            case "Height":
                                // Lengths must carry a valid unit and lie between 0in and 160in;
                                // Left, Top and Width use the same bounds.
                                subreport.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0, 160);
                                break;
                            case "KeepTogether":
                                try
                                {
                                    subreport.KeepTogether = reader.ReadBool();
                                }
                                catch (FormatException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError("KeepTogether", _lineNumber, _linePosition);
                                }
                                break;
                            case "Label":
                                subreport.Label = DataEngineExpressions.ExpressionInfo.Parse(reader.ReadString());
                                break;
                            case "Left":
                                subreport.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0, 160);
                                break;
                            case "LinkToChild":
                                subreport.LinkToChild = reader.ReadString();
                                break;
                            case "MergeTransactions":
                                try
                                {
                                    subreport.MergeTransactions = reader.ReadBool();
                                }
                                catch (FormatException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError("MergeTransactions", _lineNumber, _linePosition);
                                }
                                break;
                            case "NoRows":
                                subreport.NoRows = DataEngineExpressions.ExpressionInfo.Parse(reader.ReadString());
                                break;
                            case "Parameters":
                                // Parameters are appended to any already in the collection, so
                                // repeated Parameters elements add up.
                                subreport.Parameters.AddRange(ReadParameters(reader));
                                break;
                            case "RepeatWith":
                                subreport.RepeatWith = reader.ReadString();
                                break;
                            case "ReportName":
                                subreport.ReportName = reader.ReadString();
                                break;
                            case "Style":
                                Manager.RegisterVerbose("Finding Style Surrogate");
                                var styleSurrogate = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
                                if (styleSurrogate != null)
                                {
                                    subreport.Style = styleSurrogate.Read(reader) as ARPageReportModel.Style;
                                }
                                break;
                            case "ToolTip":
                                subreport.ToolTip = DataEngineExpressions.ExpressionInfo.Parse(reader.ReadString());
                                break;
                            case "Top":
                                subreport.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0, 160);
                                break;
                            case "Visibility":
                                Manager.RegisterVerbose("Finding Visibility Surrogate");
                                var visibilitySurrogate = Manager.Surrogates.GetSurrogate("Visibility", Manager.NamespaceUri);
                                if (visibilitySurrogate != null)
                                {
                                    subreport.Visibility = visibilitySurrogate.Read(reader) as ARPageReportModel.Visibility;
                                }
                                break;
                            case "Width":
                                subreport.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0, 160);
                                break;
                            case "ZIndex":
                                // ZIndex must parse as an integer from 0 to Int32.MaxValue, so a
                                // negative value is reported as out of range.
                                subreport.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", 0, System.Int32.MaxValue, _lineNumber, _linePosition);
                                break;
                            default:
                                // Unknown standard elements only raise a warning; the reader does
                                // not skip them, so the loop goes on into their children.
                                Manager.RegisterWarning("Unexpected node for Subreport: {0},", reader.LocalName);
                                break;
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    // Only the closing Subreport tag ends the loop; the end tags of children are
                    // passed over.
                    if (this.ElementName == reader.LocalName) break;
                }
            }

            Manager.RegisterVerbose("End Subreport surrogate OnRead");

            return subreport;
        }

        /// <summary>
        /// Called with the reader on the Parameters element. Each child element becomes a
        /// Parameter, filled by an inner loop that runs until its closing Parameter tag. The outer
        /// loop stops at the closing tag of the element it started on.
        /// </summary>
        private ARPageReportModel.ParameterCollection ReadParameters(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadParameters");

            // The starting element's name is kept because the reader moves on; it identifies the
            // end tag that finishes the collection.
            string parentNode = reader.LocalName;

            ARPageReportModel.ParameterCollection parameters = new ARPageReportModel.ParameterCollection();

            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    ARPageReportModel.Parameter i = new ARPageReportModel.Parameter();
                    if (reader.AttributeCount > 0)
                    {
                        i.Name = reader.GetAttribute("Name");
                        reader.MoveToElement();
                    }
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element)
                        {
                            _lineNumber = reader.LineNumber;
                            _linePosition = reader.LinePosition;

                            switch (reader.LocalName)
                            {
                                case "Omit":
                                    // Omit is kept as a boolean expression. A constant that is not
                                    // a boolean is reported, while a non-constant expression is
                                    // accepted as is.
                                    i.Omit = SurrogateCommon.ValidateBooleanExpression(reader.ReadString(), "Hidden", _lineNumber, _linePosition);
                                    break;
                                case "Value":
                                    i.Value = DataEngineExpressions.ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                default:
                                    Manager.RegisterWarning("Unexpected node for Parameter: {0},", reader.LocalName);
                                    // Unlike OnRead, unknown children here are skipped whole, so
                                    // their contents are not read as Omit or Value.
                                    reader.Skip();
                                    break;
                            }
                        }
                        else if (reader.NodeType == XmlNodeType.EndElement)
                        {
                            if (reader.LocalName == "Parameter") break;
                        }
                    }
                    // Added only after its end tag is reached, so the Parameter already carries
                    // its Name, Omit and Value.
                    parameters.Add(i);
                }
                else if (reader.NodeType == XmlNodeType.EndElement)
                {
                    if (reader.LocalName == parentNode) break;
                }
            }

            Manager.RegisterVerbose("End ReadParameters");

            return parameters;
        }

        /// <summary>
        /// Writes subreport to the XML serialization.
        /// </summary>
        /// <param name="subReportObject">Subreport object to be serialized.</param>
        /// <param name="writer">XmlWriter</param>
        protected override void OnWrite(object subReportObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin Subreport Surrogate OnWrite");

            ARPageReportModel.Subreport subreport = subReportObject as ARPageReportModel.Subreport;
            // A null object, an object of another type, or a Subreport with an empty Name writes
            // nothing, so an unnamed subreport does not appear in the output.
            if (subreport == null || subreport.Name.Length == 0)
            {
                Manager.RegisterVerbose("Subreport object passed in is null");
                return;
            }

            // Children follow a fixed order, mostly alphabetical by local name with the dd
            // extension elements placed among them; reordering the steps below changes the XML
            // produced.
            writer.WriteStartElement("Subreport");
            writer.WriteAttributeString("Name", subreport.Name);


            Manager.RegisterVerbose("Finding Action Surrogate");
            // Lookups here use this surrogate's NamespaceURI, whereas OnRead uses
            // Manager.NamespaceUri. Action is handed to its surrogate whether or not it is set.
            SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Action", NamespaceURI);
            if (surrogate != null)
            {
                Manager.RegisterVerbose("Returned Action Surrogate");
                surrogate.Write(subreport.Action, writer);
            }

            // Expression properties are written only when they are non-null and not the empty
            // expression; Label, NoRows and ToolTip follow the same rule.
            if (subreport.Bookmark != null && subreport.Bookmark != DataEngineExpressions.ExpressionInfo.EmptyString)
                writer.WriteElementString("Bookmark", subreport.Bookmark);

            // Custom is written only when it holds inner XML.
            if (subreport.Custom.InnerXML.Length > 0)
            {
                surrogate = Manager.Surrogates.GetSurrogate("Custom", NamespaceURI);
                if (surrogate != null)
                {
                    Manager.RegisterVerbose("Returned Custom Surrogate");
                    surrogate.Write(subreport.Custom, writer);
                }
            }

            // DataElementName is left out when it is empty or equal to Name. For example, Name
            // "Sub1" with DataElementName "Sub1" writes no element.
            if (subreport.DataElementName.Length > 0 && subreport.DataElementName != subreport.Name)
                writer.WriteElementString("DataElementName", subreport.DataElementName);

            // The value is compared with Manager.Defaults, so one equal to the default is left
            // out, and reading it back relies on the component carrying that same default.
            if (subreport.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
                writer.WriteElementString("DataElementOutput", subreport.DataElementOutput.ToString());

            if (subreport.KeepTogether != Manager.Defaults.KeepTogetherDefault)
                writer.WriteElementString("KeepTogether", XmlConvert.ToString(subreport.KeepTogether));

            // Position and size are left out for a subreport placed in a cell, as decided by
            // SurrogateBase.IsCellLocated; the same check guards Left, Top and Width.
            if (!SurrogateBase.IsCellLocated(subreport))
            {
                if (!subreport.Height.IsUndefined && subreport.Height.IsValid)
                {
                    writer.WriteElementString("Height", subreport.Height);
                }
            }

            if (subreport.Label != null && subreport.Label != DataEngineExpressions.ExpressionInfo.EmptyString)
                writer.WriteElementString("Label", subreport.Label);

            if (!SurrogateBase.IsCellLocated(subreport))
            {
                // Left and Top are also left out at zero. For example, a Left of "0in" converts to
                // 0 twips, so no Left element is written.
                if (!subreport.Left.IsUndefined && subreport.Left.IsValid && subreport.Left.ToTwips() != 0)
                {
                    writer.WriteElementString("Left", subreport.Left);
                }
            }

            if (subreport.LinkToChild.Length > 0)
                writer.WriteElementString("LinkToChild", subreport.LinkToChild);

            // Written only when true; when the element is absent on read, the property keeps
            // whatever the created component holds.
            if (subreport.MergeTransactions)
                writer.WriteElementString("MergeTransactions", XmlConvert.ToString(subreport.MergeTransactions));

            if (subreport.SubstituteThemeOnSubreport)
                writer.WriteElementString("dd", "SubstituteThemeOnSubreport", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(subreport.SubstituteThemeOnSubreport));

            // Written only when false, the opposite of SubstituteThemeOnSubreport, so a true value
            // produces no element.
            if (!subreport.InheritStyleSheet)
                writer.WriteElementString("dd", "InheritStyleSheet", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(subreport.InheritStyleSheet));

            if (subreport.NoRows != null && subreport.NoRows != DataEngineExpressions.ExpressionInfo.EmptyString)
                writer.WriteElementString("NoRows", subreport.NoRows);

            // WriteParameters may still write nothing, depending on the contents of the
            // collection.
            if (subreport.Parameters != null)
                WriteParameters(subreport.Parameters, writer);

            if (subreport.RepeatWith.Length > 0)
                writer.WriteElementString("RepeatWith", subreport.RepeatWith);

            // ReportName is written unconditionally.
            writer.WriteElementString("ReportName", subreport.ReportName);

            Manager.RegisterVerbose("Finding Style Surrogate");
            surrogate = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);
            if (surrogate != null)
            {
                Manager.RegisterVerbose("Returned Style Surrogate");
                surrogate.Write(subreport.Style, writer);
            }

            if (subreport.ToolTip != null && subreport.ToolTip != DataEngineExpressions.ExpressionInfo.EmptyString)
                writer.WriteElementString("ToolTip", subreport.ToolTip);

            if (!SurrogateBase.IsCellLocated(subreport))
            {
                if (!subreport.Top.IsUndefined && subreport.Top.IsValid && subreport.Top.ToTwips() != 0)
                {
                    writer.WriteElementString("Top", subreport.Top);
                }
            }

            Manager.RegisterVerbose("Finding Visibility Surrogate");
            surrogate = Manager.Surrogates.GetSurrogate("Visibility", NamespaceURI);
            if (surrogate != null)
            {
                Manager.RegisterVerbose("Returned Visibility Surrogate");
                surrogate.Write(subreport.Visibility, writer);
            }

            if (!SurrogateBase.IsCellLocated(subreport))
            {
                if (!subreport.Width.IsUndefined && subreport.Width.IsValid)
                {
                    writer.WriteElementString("Width", subreport.Width);
                }
            }

            if (subreport.ZIndex != this.Manager.Defaults.ZIndexDefault)
                writer.WriteElementString("ZIndex", XmlConvert.ToString(subreport.ZIndex));

            // A LayerName equal to "default" in any letter case, such as "Default", is not
            // written.
            if (!string.IsNullOrEmpty(subreport.LayerName)
                && !string.Equals(subreport.LayerName, @"default", StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), subreport.LayerName);

            if (!string.IsNullOrEmpty(subreport.OverflowName))
                writer.WriteElementString("dd", "OverflowName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), subreport.OverflowName);

            writer.WriteEndElement();

            Manager.RegisterVerbose("End Subreport Surrogate OnWrite");
        }

        /// <summary>
        /// Writes one Parameters element holding a Parameter child for each entry, with each Name
        /// written as an attribute.
        /// </summary>
        private void WriteParameters(ARPageReportModel.ParameterCollection parameters, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteParameters");


            if (parameters == null || parameters.Count == 0)
            {
                Manager.RegisterVerbose("Parameters passed in is null");
                return;
            }
            else if (parameters[0].Name.Length == 0)
            {
                // Reached when the first parameter's Name is empty; the whole collection is then
                // left out, even if later parameters are named.
                Manager.RegisterVerbose("Parameter passed in is empty");
                return;
            }

            writer.WriteStartElement("Parameters");
            foreach (ARPageReportModel.Parameter i in parameters)
            {
                writer.WriteStartElement("Parameter");
                writer.WriteAttributeString("Name", i.Name);
                // Omit is written only when its text is non-empty and is not the literal false
                // expression.
                if (((string)i.Omit).Length > 0 && i.Omit.Expression != @"false")
                    writer.WriteElementString("Omit", i.Omit);

                // Value is always written, as an empty element when the expression is empty, so
                // every Parameter has a Value child.
                if (i.Value != DataEngineExpressions.ExpressionInfo.EmptyString)
                    writer.WriteElementString("Value", i.Value);
                else
                    writer.WriteElementString("Value", "");

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End WriteParameters");

        }
        #endregion
    }
}
