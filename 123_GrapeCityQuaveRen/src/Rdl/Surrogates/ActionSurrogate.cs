/*
 * Reads and writes a report Action as XML. ReadElement fills an existing action by dispatching
 * each child element on its local name to helpers for bookmark, drillthrough, hyperlink, slice and
 * apply-parameters content. WriteElement emits the same parts back, and writes nothing for an
 * action that counts as empty. The nested lists (drillthrough parameters, slicers and apply
 * parameters) go through ReadCollection and WriteCollection, with each entry's Name held in an
 * attribute and its other values in child elements. On writing, unnamed entries, empty values and
 * the default Set type are left out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Surrogate class for the <see cref="Action"/> class.
    /// </summary>
    internal sealed class ActionSurrogate : SurrogateBase<Action>
    {
        /// <summary>
        /// Passes the element name Action to the base together with the manager.
        /// </summary>
        public ActionSurrogate(Manager manager)
            : base(manager, "Action")
        { }

        /// <summary>
        /// The callback sees one child element at a time and returns true when it recognised the
        /// name and false to report the child as unhandled.
        /// </summary>
        protected override void ReadElement(ManagedXmlReader reader, Action action)
        {
            ReadNode(reader, action, (a, r, s) =>
            {
                switch (r.LocalName)
                {
                    case "BookmarkLink":
                        a.BookmarkLink = ReadStringExpr(r);
                        break;
                    // Drillthrough is read into the action's existing Drillthrough object rather
                    // than a new one, so its ReportName and Parameters land in that instance.
                    case "Drillthrough":
                        ((ActionSurrogate)s).ReadDrillthrough(r, a.Drillthrough);
                        break;
                    case "Hyperlink":
                        a.Hyperlink = ReadStringExpr(r);
                        break;
                    // Slice and ApplyParameters are built as new objects and replace whatever the
                    // action held before.
                    case "Slice":
                        a.Slice = ReadSlice(reader);
                        break;
                    case "ApplyParameters":
                        a.ApplyParameters = ReadApplyParameters(reader);
                        break;
                    default:
                        return false;
                }

                return true;
            });
        }

        private ApplyParametersAction ReadApplyParameters(ManagedXmlReader reader)
        {
            return ReadNode(reader, new ApplyParametersAction(), (applyParameters, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "Parameters":
                        // AddRange appends, so several Parameters blocks under one ApplyParameters
                        // all add to the same collection.
                        applyParameters.Parameters.AddRange(ReadApplyParametersParameters(r));
                        break;
                    default:
                        return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Each Parameter element becomes one ApplyParameter whose Name comes from the attribute
        /// callback and whose Type and Value come from child elements. ReadEnum is given Set, which
        /// is the value WriteApplyParametersParameters leaves out.
        /// </summary>
        private ICollection<ApplyParameter> ReadApplyParametersParameters(ManagedXmlReader reader)
        {
            return ReadCollection(reader, new List<ApplyParameter>(), "Parameter",
                (param, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "Type":
                            param.Type = r.ReadEnum(ApplyParameterType.Set);
                            break;
                        case "Value":
                            param.Value = ReadStringExpr(r);
                            break;
                        default:
                            return false;
                    }

                    return true;
                },
                (param, r) => param.Name = r.GetAttribute("Name"));
        }

        private SliceAction ReadSlice(ManagedXmlReader reader)
        {
            return ReadNode(reader, new SliceAction(), (slice, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "Slicers":
                        slice.Slicers.AddRange(ReadSlicers(r));
                        break;
                    default:
                        return false;
                }

                return true;
            });
        }

        /// <summary>
        /// Works like ReadApplyParametersParameters but for slicers: Name comes from the attribute,
        /// and Type and Value come from children. Set is passed to ReadEnum to match the Type the
        /// writer omits.
        /// </summary>
        private ICollection<Slicer> ReadSlicers(ManagedXmlReader reader)
        {
            return ReadCollection(reader, new List<Slicer>(), "Slicer",
                (slicer, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "Type":
                            slicer.Type = r.ReadEnum(SliceType.Set);
                            break;
                        case "Value":
                            slicer.Value = ReadStringExpr(r);
                            break;
                        default:
                            return false;
                    }

                    return true;
                },
                (slicer, r) => slicer.Name = r.GetAttribute("Name"));
        }

        private void ReadDrillthrough(ManagedXmlReader reader, Drillthrough parent)
        {
            ReadNode(reader, parent, (drillthrough, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "ReportName":
                        drillthrough.ReportName = ReadStringExpr(r);
                        break;
                    case "Parameters":
                        // Drillthrough parameters are appended to the collection already on the
                        // Drillthrough object, not swapped in.
                        drillthrough.Parameters.AddRange(((ActionSurrogate)surr).ReadParameters(r));
                        break;
                    default:
                        return false;
                }

                return true;
            });
        }

        private ICollection<Parameter> ReadParameters(ManagedXmlReader reader)
        {
            return ReadCollection(reader, new List<Parameter>(), "Parameter",
                (param, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        // Omit is read as a boolean expression. WriteParameters writes it back
                        // only when it is non-empty and not the literal false.
                        case "Omit":
                            param.Omit = ReadBoolExpr(r);
                            break;
                        case "Value":
                            param.Value = ReadStringExpr(r);
                            break;
                        default:
                            return false;
                    }

                    return true;
                },
                (param, r) => param.Name = r.GetAttribute("Name"));
        }

        /// <summary>
        /// An action that ActionExtensions.IsEmpty judges empty produces no Action element at all.
        /// </summary>
        private static bool IsDefault(Action action)
        {
            return Tools.ActionExtensions.IsEmpty(action);
        }

        protected override void WriteElement(System.Xml.XmlWriter writer, Action action)
        {
            if (IsDefault(action))
                return;

            writer.WriteStartElement("Action");
            WriteIf(writer, "BookmarkLink", action.BookmarkLink, IsNotEmpty);

            // Drillthrough is written only when it names a report, so parameters of a drillthrough
            // without a ReportName are not written.
            if (!action.Drillthrough.ReportName.IsEmptyString)
                WriteDrillthrough(action.Drillthrough, writer);

            WriteIf(writer, "Hyperlink", action.Hyperlink, IsNotEmpty);

            // A null Slice or ApplyParameters means the action has no such part, so nothing is
            // written for it.
            if (action.Slice != null) 
                WriteSlice(action.Slice, writer);

            if (action.ApplyParameters != null) 
                WriteApplyParameters(action.ApplyParameters, writer);

            writer.WriteEndElement();
        }

        private void WriteApplyParameters(ApplyParametersAction applyParameters, System.Xml.XmlWriter writer)
        {
            var parameters = applyParameters.Parameters;
            // Skips the whole ApplyParameters element when there is nothing to write. For example,
            // two parameters that both have empty names give no element, while one named and one
            // unnamed write only the named one.
            if (parameters == null || parameters.Count == 0)
                return;

            if (applyParameters.Parameters.All(x => String.IsNullOrEmpty(x.Name)))
                return;

            WriteDDNode(writer, "ApplyParameters", applyParameters,
                (w, d, s) => { WriteApplyParametersParameters(d.Parameters, w); });
        }

        private void WriteApplyParametersParameters(ApplyParametersCollection parameters, System.Xml.XmlWriter writer)
        {
            // Only entries with a non-empty name reach WriteCollection. Value is written only when
            // non-empty, and Type only when it differs from Set.
            var namedParameters = parameters.Where(x => !String.IsNullOrEmpty(x.Name)).ToList();
            WriteCollection(writer, "Parameters", "Parameter",
                namedParameters,
                (w, slicer) =>
                {
                    w.WriteAttributeString("Name", slicer.Name);
                    WriteIf(writer, "Value", slicer.Value, IsNotEmpty);
                    WriteIf(writer, "Type", slicer.Type, IsNotDefault(ApplyParameterType.Set));
                });
        }

        private void WriteSlice(SliceAction slice, System.Xml.XmlWriter writer)
        {
            WriteDDNode(writer, "Slice", slice,
                (w, drillThrough, surr) =>
                {
                    // The Slice node holds only Slicers, and a null collection adds nothing inside
                    // it.
                    if (drillThrough.Slicers != null) 
                        WriteSlicers(drillThrough.Slicers, w);
                });
        }

        private void WriteSlicers(SlicersCollection slicers, System.Xml.XmlWriter writer)
        {
            // No Slicers element is written when the list is empty or when every slicer lacks a
            // name.
            if (slicers == null || slicers.Count == 0)
                return;

            if (slicers.All(x => String.IsNullOrEmpty(x.Name)))
                return;

            WriteCollection(writer, "Slicers", "Slicer",
                slicers,
                (w, slicer) =>
                {
                    w.WriteAttributeString("Name", slicer.Name);
                    WriteIf(writer, "Value", slicer.Value, IsNotEmpty);
                    WriteIf(writer, "Type", slicer.Type, IsNotDefault(SliceType.Set));
                });
        }

        private void WriteDrillthrough(Drillthrough drillThrough, System.Xml.XmlWriter writer)
        {
            WriteNode(writer, "Drillthrough", drillThrough,
                (w, drill, surr) =>
                {
                    // Parameters are written before ReportName inside Drillthrough. ReportName is
                    // written unconditionally because WriteElement calls this only when it is
                    // non-empty.
                    if (drill.Parameters != null)
                        ((ActionSurrogate)surr).WriteParameters(drill.Parameters, w);
                    w.WriteElementString("ReportName", (string)drill.ReportName);
                });
        }

        private void WriteParameters(ParameterCollection parameters, System.Xml.XmlWriter writer)
        {
            if (parameters == null || parameters.Count == 0)
                return;

            // Returns when no parameter has a name, then filters. For example, names A and an
            // empty string write only A.
            if (parameters.All(x => String.IsNullOrEmpty(x.Name)))
                return;

            var namedParameters = parameters.Where(x => !String.IsNullOrEmpty(x.Name)).ToList();

            WriteCollection(writer, "Parameters", "Parameter",
                namedParameters,
                (w, parameter) =>
                {
                    w.WriteAttributeString("Name", parameter.Name);
                    // Omit is written only for a non-empty expression other than the literal text
                    // false, so the default false is left out.
                    if (parameter.Omit.Expression.Length > 0 && parameter.Omit.Expression != "false")
                        w.WriteElementString("Omit", (string)parameter.Omit);
                    // Value is always written, and it becomes an empty element when it equals
                    // ExpressionInfo.EmptyString.
                    w.WriteElementString("Value",
                        parameter.Value == GrapeCity.Enterprise.Data.Expressions.ExpressionInfo.EmptyString
                            ? ""
                            : (string)parameter.Value);
                });
        }
    }
}
