/*
 * Maps a report Action to XML and back: a bookmark link, a hyperlink, and a drillthrough with a
 * report name and named parameters. Reading dispatches each child element by local name through
 * nested callbacks, from ReadElement into ReadDrilthrough into ReadParameters. The serializer
 * argument is cast back to ActionSerializer to reach the private helpers. Writing is skipped when
 * all three targets are empty, and the drillthrough is written only when it has a report name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ActionSerializer : ElementSerializer<PageReportModel.Action>
    {
        /// <summary>
        /// An action counts as empty only when the bookmark link, the hyperlink and the
        /// drillthrough report name are all empty strings. Drillthrough parameters alone do not
        /// make it non-empty.
        /// </summary>
        private static bool IsEmpty(Action action) =>
            action.BookmarkLink.IsEmptyString
                && action.Hyperlink.IsEmptyString
                && action.Drillthrough.ReportName.IsEmptyString;

        public ActionSerializer(SerializationContext manager)
            : base(manager, "Action")
        {
        }

        protected override void ReadElement(XmlElementReader reader, PageReportModel.Action action)
        {
            wvk(reader, action,
                (a, r, s) =>
                {
                    // Each recognised child name returns true, and any other name makes the
                    // callback return false.
                    switch (r.LocalName)
                    {
                        case "BookmarkLink":
                            a.BookmarkLink = wvh(r);
                            break;
                        case "Hyperlink":
                            a.Hyperlink = wvh(r);
                            break;
                        case "Drillthrough":
                            ((ActionSerializer)s).ReadDrilthrough(r, a.Drillthrough);
                            break;
                        default:
                            return false;
                    }
                    return true;
                }, null);
        }

        private void ReadDrilthrough(XmlElementReader reader, Drillthrough parent)
        {
            wvk(reader, parent, (d, r, s) =>
                {
                    switch (r.LocalName)
                    {
                        case "ReportName":
                            d.ReportName = wvh(r);
                            break;
                        case "Parameters":
                            // AddRange appends, so any parameters already in d.Parameters stay
                            // ahead of the ones read here.
                            d.Parameters.AddRange(((ActionSerializer)s).ReadParameters(r));
                            break;
                        default:
                            return false;

                    }
                    return true;
                }, null);
        }

        private ICollection<Parameter> ReadParameters(XmlElementReader reader)
        {
            return wvq(reader, new List<Parameter>(), "Parameter",
                 (parameter, r, s) =>
                 {
                     switch (r.LocalName)
                     {
                         case "Value":
                             parameter.Value = wvh(r);
                             break;
                         case "Omit":
                             parameter.Omit = wvg(r);
                             break;
                         default:
                             return false;
                     }
                     return true;
                 },
                (p, r) =>
                {
                    // The parameter's name comes from its Name attribute, not from a child
                    // element.
                    p.Name = r.GetAttribute("Name");
                }, false);
        }

        protected override void WriteElement(XmlWriter writer, PageReportModel.Action action)
        {
            if (IsEmpty(action))
                return; //empty

            writer.WriteStartElement("Action");

            // The output order is BookmarkLink, then Drillthrough, then Hyperlink.
            wwc(writer, "BookmarkLink", action.BookmarkLink, wvz);

            if (!action.Drillthrough.ReportName.IsEmptyString)
                this.WriteDrillthrough(action.Drillthrough, writer);

            wwc(writer, "Hyperlink", action.Hyperlink, wvz);

            writer.WriteEndElement();
        }

        private void WriteDrillthrough(Drillthrough drillThrough, XmlWriter writer)
        {
            this.wvp(writer, "Drillthrough", drillThrough, (w, d, surr) =>
            {
                if (d.Parameters != null)
                    ((ActionSerializer)surr).WriteParameters(d.Parameters, w);
                // Inside Drillthrough, ReportName is written after Parameters.
                w.WriteElementString("ReportName", (string)d.ReportName);
            });
        }

        private void WriteParameters(ParameterCollection parameters, XmlWriter writer)
        {
            bcbg.RegisterVerbose("Begin WriteParameters");

            if ((parameters == null) || (parameters.Count == 0))
            {
                bcbg.RegisterVerbose("Parameters passed in is null");
                return;
            }

            // Only the first parameter's name is checked. If it is empty, no Parameters element is
            // written at all, even when later parameters have names.
            if (parameters[0].Name.Length == 0)
            {
                bcbg.RegisterVerbose("Parameter passed in is empty");
                return;
            }

            this.wvs(writer, "Parameters", "Parameter", parameters, (wr, parameter) =>
            {
                wr.WriteAttributeString("Name", parameter.Name);

                // The loop writes Omit at most once. An expression other than "false" writes it
                // and breaks on the first pass, "false" runs the loop without writing, and an
                // empty expression skips the loop. For example, "=Fields!X.Value" writes Omit
                // once, while "false" writes nothing.
                int length = parameter.Omit.Expression.Length;
                for (int i = 0; i < length; i += 1)
                {
                    if (parameter.Omit.Expression != "false")
                    {
                        wr.WriteElementString("Omit", (string)parameter.Omit);
                        break;
                    }
                }

                // An empty Value still produces an empty Value element, so every written Parameter
                // has one.
                wr.WriteElementString("Value", parameter.Value != ExpressionInfo.EmptyString ? (string)parameter.Value : "");
            });

            bcbg.RegisterVerbose("End WriteParameters");
        }
    }
}
