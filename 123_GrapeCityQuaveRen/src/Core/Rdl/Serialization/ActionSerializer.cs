/*
 * Reads and writes an Action element of a report definition. Reading walks the element's children
 * and matches each by local name. A callback returns true when it has used a child and false for a
 * name it doesn't know. Nested helpers read the drillthrough, apply-parameters and slice parts,
 * either through ReadAttributesAndChildren or through ReadCollection for repeated items. Writing
 * mirrors this: an empty action writes nothing. Otherwise it opens one Action element and writes
 * BookmarkLink, Drillthrough, Hyperlink, Slice and ApplyParameters in that order. Parameter and
 * slicer lists that are empty or have no named entries are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ActionSerializer : ReportElementSerializer<Action>
    {
        public ActionSerializer(SerializationContext manager) : base(manager, "Action")
        {
        }

        /// <summary>
        /// The callback's third argument is the serializer itself, cast back to ActionSerializer
        /// for the drillthrough helper. Drillthrough is read into the Action's existing
        /// Drillthrough object instead of being replaced, so its ReportName and Parameters fill an
        /// instance the Action already holds.
        /// </summary>
        protected override void ReadItemContent2(NamespaceMappingXmlReader a, Action b)
        {
            ReadAttributesAndChildren(a, b,
                 (d, c, g) =>
                 {
                     switch (c.LocalName)
                     {
                         case "BookmarkLink": d.BookmarkLink = ReadExpression(c); return true;
                     }
                     switch (c.LocalName)
                     {
                         case "ApplyParameters": d.ApplyParameters = ApplyParameters_(a); break;
                         case "Drillthrough": ((ActionSerializer)g).Drillthrough_(c, d.Drillthrough); break;
                         case "Hyperlink": d.Hyperlink = ReadExpression(c); return true;
                         case "Slice": d.Slice = Slice_(a); return true;
                         default: return false;
                     }
                     // Only the ApplyParameters and Drillthrough cases reach this line, because
                     // they break instead of returning; they too count as handled.
                     return true;
                 }, null);
        }

        private ApplyParametersAction ApplyParameters_(NamespaceMappingXmlReader a)
        {
            return ReadAttributesAndChildren(a, new ApplyParametersAction(),
                (b, c, d) =>
                {
                    if (c.LocalName == "Parameters")
                    {
                        b.Parameters.AddRange(ApplyParameterCollection_(c));
                        return true;
                    }
                    return false;
                }, null);
        }

        /// <summary>
        /// Each "Parameter" item gets its Name from the item's attribute through the second
        /// callback, and its Type and Value from child elements. Other child names are reported as
        /// not handled.
        /// </summary>
        private ICollection<ApplyParameter> ApplyParameterCollection_(NamespaceMappingXmlReader a)
        {
            return ReadCollection(a, new List<ApplyParameter>(), "Parameter",
                (b, c, d) =>
                {
                    switch (c.LocalName)
                    {
                        // Set is the same value the writer treats as the default and leaves out,
                        // so the two sides agree on it.
                        case "Type": b.Type = RdlReaderExtensions.ReadEnum(c, ApplyParameterType.Set, false); return true;
                        case "Value": b.Value = ReadExpression(c); return true;
                    }
                    return false;
                }, (A, B) => A.Name = B.GetAttribute("Name"),
            false);
        }

        private SliceAction Slice_(NamespaceMappingXmlReader a)
        {
            return ReadAttributesAndChildren(a, new SliceAction(),
                (b, c, d) =>
                {
                    if (c.LocalName == "Slicers")
                    {
                        b.Slicers.AddRange(SlicerCollection_(c));
                        return true;
                    }
                    return false;
                }, null);
        }

        private ICollection<Slicer> SlicerCollection_(NamespaceMappingXmlReader a)
        {
            return ReadCollection(a, new List<Slicer>(), "Slicer",
                (b, c, d) =>
                {
                    switch (c.LocalName)
                    {
                        case "Type": b.Type = RdlReaderExtensions.ReadEnum(c, SliceType.Set, false); return true;
                        case "Value": b.Value = ReadExpression(c); return true;
                    }
                    return false;
                }, (A, B) => A.Name = B.GetAttribute("Name"),
            false);
        }

        private void Drillthrough_(NamespaceMappingXmlReader a, Drillthrough b)
        {
            ReadAttributesAndChildren(a, b,
                (B, A, C) =>
                {
                    switch (A.LocalName)
                    {
                        case "ReportName": B.ReportName = ReadExpression(A); return true;
                    }
                    switch (A.LocalName)
                    {
                        case "Parameters": B.Parameters.AddRange(((ActionSerializer)C).Parameters_(A)); return true;
                    }
                    return false;
                }, null);
        }

        /// <summary>
        /// Drillthrough parameters differ from apply-parameters: they carry an Omit flag read as a
        /// boolean expression instead of a Type.
        /// </summary>
        private ICollection<Parameter> Parameters_(NamespaceMappingXmlReader a)
        {
            return ReadCollection(a, new List<Parameter>(), "Parameter",
                (b, c, d) =>
                {
                    switch (c.LocalName)
                    {
                        case "Omit": b.Omit = ReadBooleanExpression(c); return true;
                        case "Value": b.Value = ReadExpression(c); return true;
                    }
                    return false;
                }, (A, B) => A.Name = B.GetAttribute("Name"),
            false);
        }

        /// <summary>
        /// Drillthrough is written only when its ReportName is non-empty. A drillthrough that has
        /// parameters but no report name is therefore dropped entirely.
        /// </summary>
        protected override void WriteItemContent2(XmlWriter a, Action b)
        {
            if (b.IsEmpty())
            {
                return;
            }
            a.WriteStartElement("Action");
            WriteValue(a, XName.Get("BookmarkLink"), b.BookmarkLink, IsNotEmptyExpression);
            if (!b.Drillthrough.ReportName.IsEmptyString)
            {
                Drillthrough_(b.Drillthrough, a);
            }
            WriteValue(a, XName.Get("Hyperlink"), b.Hyperlink, IsNotEmptyExpression);
            if (b.Slice != null)
            {
                Slice_(b.Slice, a);
            }
            if (b.ApplyParameters != null)
            {
                ApplyParameters_(b.ApplyParameters, a);
            }
            a.WriteEndElement();
        }

        private void ApplyParameters_(ApplyParametersAction a, XmlWriter b)
        {
            var c = a.Parameters;
            // Nothing is written when the list is null, empty, or every entry is unnamed. For
            // example, two parameters both named "" produce no ApplyParameters element at all.
            if (c == null || c.Count == 0)
            {
                return;
            }
            if (a.Parameters.All(m => string.IsNullOrEmpty(m.Name)))
            {
                return;
            }
            WriteDesignerNode(b, "ApplyParameters", a,
            (F, E, G) =>
            {
                ApplyParameters_(E.Parameters, F);
            });
        }

        private void ApplyParameters_(ApplyParametersCollection a, XmlWriter b)
        {
            var writer = b;
            // Unnamed entries are filtered out before writing. Names "A", "" and "B" give two
            // Parameter elements. Inside each one, Type is written only when it isn't Set.
            var B = a.Where(A => !string.IsNullOrEmpty(A.Name)).ToList();
            WriteCollection(b, XName.Get("Parameters"), XName.Get("Parameter"), B,
                (C, D) =>
                {
                    C.WriteAttributeString("Name", D.Name);
                    WriteValue(writer, XName.Get("Value"), D.Value, IsNotEmptyExpression);
                    WriteValue(writer, XName.Get("Type"), D.Type, NotDefaultPredicate(ApplyParameterType.Set));
                });
        }

        private void Slice_(SliceAction a, XmlWriter b)
        {
            WriteDesignerNode(b, "Slice", a,
            (D, C, E) =>
            {
                // A Slice whose Slicers is null still gets its Slice node, just with no Slicers
                // inside.
                if (C.Slicers != null)
                {
                    Slicers_(C.Slicers, D);
                }
            });
        }

        private void Slicers_(SlicersCollection a, XmlWriter b)
        {
            var writer = b;
            if (a == null || a.Count == 0)
            {
                return;
            }
            // The early exits apply only when no slicer has a name; past this point the whole
            // collection is passed to WriteCollection. Type is written only when it isn't Set.
            if (a.All(m => string.IsNullOrEmpty(m.Name)))
            {
                return;
            }
            WriteCollection(writer, XName.Get("Slicers"), XName.Get("Slicer"), a,
                (C, D) =>
                {
                    C.WriteAttributeString("Name", D.Name);
                    WriteValue(writer, XName.Get("Value"), D.Value, IsNotEmptyExpression);
                    WriteValue(writer, XName.Get("Type"), D.Type, NotDefaultPredicate(SliceType.Set));
                });
        }

        private void Drillthrough_(Drillthrough a, XmlWriter b)
        {
            // Inside Drillthrough, Parameters is written before ReportName, the reverse of the
            // order the reader accepts them in. The reader matches by name, so order doesn't
            // matter when reading back.
            WriteNode(b, XName.Get("Drillthrough"), a,
                (A, B, C) =>
                {
                    if (B.Parameters != null)
                    {
                        ((ActionSerializer)C).Parameters_(B.Parameters, A);
                    }
                    A.WriteElementString("ReportName", (string)B.ReportName);
                });
        }

        private void Parameters_(ParameterCollection a, XmlWriter b)
        {
            if (a == null || a.Count == 0)
            {
                return;
            }
            if (a.All(m => string.IsNullOrEmpty(m.Name)))
            {
                return;
            }
            // As with apply-parameters, only named entries are written. Names "X" and "" give a
            // single Parameter element.
            var B = a.Where(A => !string.IsNullOrEmpty(A.Name)).ToList();
            WriteCollection(b, XName.Get("Parameters"), XName.Get("Parameter"), B,
                (D, C) =>
                {
                    D.WriteAttributeString("Name", C.Name);
                    // Omit is written only when its expression is non-empty and not the literal
                    // "false". So "=true" is kept, while "" and "false" are both left out.
                    if (C.Omit.Expression.Length > 0)
                    {
                        if (C.Omit.Expression != "false")
                        {
                            D.WriteElementString("Omit", (string)C.Omit);
                        }
                    }
                    // Value is always written, even when empty. It falls back to "" when it equals
                    // ExpressionInfo.EmptyString.
                    D.WriteElementString("Value", C.Value != Enterprise.Data.Expressions.ExpressionInfo.EmptyString ? (string)C.Value : "");
                });
        }

    }
}
