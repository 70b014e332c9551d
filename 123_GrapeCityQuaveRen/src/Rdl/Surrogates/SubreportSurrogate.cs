/*
 * Reads and writes a subreport report item as XML. On read, ReadElement gives ReadNode the
 * per-child handler ReadSubreportProp and a callback that takes Name from the element's attribute.
 * ReadSubreportProp tries the shared report item properties first, then the subreport-specific
 * child elements, and hands each nested Parameter to ReadParameterProp. On write, WriteElement
 * emits the Name attribute and the shared properties, then the subreport properties in a fixed
 * order, skipping most that hold default values, and writes the parameter list through
 * WriteParameters.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;
namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    internal sealed class SubreportSurrogate : ReportItemSurrogate<Subreport>
    {
        public SubreportSurrogate(Manager manager) : base(manager, "Subreport") { }

        protected override void ReadElement(ManagedXmlReader reader, Subreport subreport)
        {
            ReadNode(reader, subreport, ReadSubreportProp, (s, r) => s.Name = r.GetAttribute("Name"));
        }

        /// <summary>
        /// Returns true when it consumed the current child element and false for a name it does not
        /// recognise, so the caller can handle that element otherwise.
        /// </summary>
        private static bool ReadSubreportProp(Subreport subreport, ManagedXmlReader reader, SurrogateBase<Subreport> surr)
        {
            // Shared report item elements are checked before the switch, so a name handled there
            // never reaches the subreport cases.
            if (ReadReportItemProp(reader, subreport, surr))
                return true;
            switch (reader.LocalName)
            {
                case "SubstituteThemeOnSubreport":
                    subreport.SubstituteThemeOnSubreport = reader.Read(subreport.SubstituteThemeOnSubreport);
                    return true;
                case "InheritStyleSheet":
                    subreport.InheritStyleSheet = reader.Read(subreport.InheritStyleSheet);
                    return true;
                case "LayerName":
                    subreport.LayerName = reader.ReadString();
                    return true;
                case "OverflowName":
                    subreport.OverflowName = reader.ReadString();
                    return true;
                case "Action":
                    subreport.Action = surr.ReadUsingSurrogate<PageReportModel.Action>(reader);
                    return true;
                case "KeepTogether":
                    subreport.KeepTogether = reader.Read(subreport.KeepTogether);
                    return true;
                case "LinkToChild":
                    subreport.LinkToChild = reader.ReadString();
                    return true;
                case "MergeTransactions":
                    subreport.MergeTransactions = reader.Read(subreport.MergeTransactions);
                    return true;
                case "NoRows":
                    subreport.NoRows = ReadStringExpr(reader);
                    return true;
                case "Parameters":
                    // Parsed parameters are appended to the existing collection rather than
                    // replacing it. Each one takes its Name from the attribute, and its child
                    // elements go through ReadParameterProp.
                    subreport.Parameters.AddRange(
                        surr.ReadCollection(reader, new ParameterCollection(), "Parameter", ReadParameterProp,
                            (p, r) => p.Name = r.GetAttribute("Name"), false));
                    return true;
                case "ReportName":
                    subreport.ReportName = reader.ReadString();
                    return true;
                case "PageName":
                    // The text is turned into an expression through an explicit conversion from
                    // string.
                    subreport.PageName = (GrapeCity.Enterprise.Data.Expressions.ExpressionInfo)reader.ReadString();
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only Omit and Value are recognised; any other child yields false.
        /// </summary>
        private static bool ReadParameterProp(Parameter parameter, ManagedXmlReader reader, SurrogateBase<Subreport> surr)
        {
            switch (reader.LocalName)
            {
                case "Omit":
                    parameter.Omit = ReadBoolExpr(reader);
                    return true;
                case "Value":
                    parameter.Value = ReadStringExpr(reader);
                    return true;
                default:
                    return false;
            }
        }

        protected override void WriteElement(XmlWriter writer, Subreport subreport)
        {
            writer.WriteStartElement("Subreport");
            writer.WriteAttributeString("Name", subreport.Name);
            WriteReportItemProperties(writer, subreport);

            WriteUsingSurrogate(subreport.Action, "Action", writer);

            WriteUsingSurrogate(subreport.Custom, "Custom", writer);

            // Written only when it is set and differs from Name. For example, Name "Sub1" with
            // DataElementName "Sub1" writes nothing.
            if (subreport.DataElementName.Length > 0 && subreport.DataElementName != subreport.Name)
                writer.WriteElementString("DataElementName", subreport.DataElementName);

            // Values equal to the manager's defaults are left out of the output.
            if (subreport.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
                writer.WriteElementString("DataElementOutput", subreport.DataElementOutput.ToString());

            if (subreport.KeepTogether != Manager.Defaults.KeepTogetherDefault)
                writer.WriteElementString("KeepTogether", XmlConvert.ToString(subreport.KeepTogether));

            WriteIf(writer, "Label", subreport.Label, IsNotEmpty);

            WriteIf(writer, "LinkToChild", subreport.LinkToChild, IsNotEmpty);

            // MergeTransactions and SubstituteThemeOnSubreport are written only when true, but
            // InheritStyleSheet is written only when false, so each is emitted only when it is not
            // in its usual state.
            if (subreport.MergeTransactions)
                writer.WriteElementString("MergeTransactions", XmlConvert.ToString(subreport.MergeTransactions));

            if (subreport.SubstituteThemeOnSubreport)
                writer.WriteDDElementString("SubstituteThemeOnSubreport", XmlConvert.ToString(subreport.SubstituteThemeOnSubreport), Manager);
            if (!subreport.InheritStyleSheet)
                writer.WriteDDElementString("InheritStyleSheet", XmlConvert.ToString(subreport.InheritStyleSheet), Manager);

            WriteIf(writer, "NoRows", subreport.NoRows, IsNotEmpty);

            if (subreport.Parameters != null)
                WriteParameters(subreport.Parameters, writer);

            // ReportName is written unconditionally, even when it is empty.
            writer.WriteElementString("ReportName", subreport.ReportName);

            WriteIf(writer, "ToolTip", subreport.ToolTip, IsNotEmpty);

            if (!string.IsNullOrEmpty(subreport.OverflowName))
                writer.WriteDDElementString("OverflowName", subreport.OverflowName, Manager);

            WriteIf(writer, "PageName", subreport.PageName, IsNotEmpty);

            writer.WriteEndElement();
        }

        private void WriteParameters(ParameterCollection parameters, XmlWriter writer)
        {
            if (parameters == null || parameters.Count == 0)
                return;
            // When the first parameter has an empty name, the whole list is skipped, even if later
            // parameters are named.
            if (parameters[0].Name.Length == 0)
                return;
            writer.WriteStartElement("Parameters");
            foreach (Parameter p in parameters)
            {
                writer.WriteStartElement("Parameter");
                writer.WriteAttributeString("Name", p.Name);
                // Omit is skipped when empty or exactly "false". The comparison is case-sensitive,
                // so "False" or "=true" is still written.
                if (((string)p.Omit).Length > 0 && p.Omit.Expression != "false")
                    writer.WriteElementString("Omit", (string)p.Omit);
                // Value is always emitted; an empty expression produces an empty Value element
                // rather than none.
                if (p.Value != GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString)
                    writer.WriteElementString("Value", (string)p.Value);
                else
                    writer.WriteElementString("Value", "");
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
