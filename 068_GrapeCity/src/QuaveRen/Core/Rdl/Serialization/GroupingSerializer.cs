/*
 * Reads and writes the RDL grouping element of the report model. Reading passes
 * TryReadGroupingElement and a Name-attribute delegate to wvk. TryReadGroupingElement dispatches
 * on each element's namespace and local name, and it hands GroupExpressions and Variables to the
 * instance helpers ReadGroupExpressions and ReadVariables through a cast of its serializer
 * argument. Writing emits a Grouping element, or Group when IsRdl2008 is set, with its Name
 * attribute. It then writes only the children whose values differ from empty or from the
 * bcbg.Defaults values, and ends with the extension elements under the dd prefix. The reader
 * accepts both Label and DocumentMapLabel, so either written form reads back into the same Label
 * property.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.Xml;

using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl.Integrators;

// https://msdn.microsoft.com/en-us/library/aa172930.aspx?f=255&MSPPError=-2147217396

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class GroupingSerializer : ElementSerializer<Grouping>
    {
        public GroupingSerializer(SerializationContext manager) : base(manager, "Grouping") { }

        [SuppressMessage("Microsoft.Performance", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void ReadProperties(XmlElementReader reader, Grouping grouping)
        {
            // The last delegate copies the Name attribute onto the grouping, while
            // TryReadGroupingElement is passed in as the per-element callback.
            wvk(reader, grouping, TryReadGroupingElement, (g, r) => g.Name = r.GetAttribute("Name"));
        }

        /// <summary>
        /// Returns true when the current element was recognised and consumed, and false otherwise.
        /// Elements in the DD RDL extension namespace are checked first, and only NewSection and
        /// PrintFooterAtBottom are accepted there. An extension element whose local name matches a
        /// standard one, such as Label, returns false instead of falling through to the standard
        /// switch.
        /// </summary>
        private static bool TryReadGroupingElement(Grouping grouping, XmlElementReader reader,
            ElementSerializer<Grouping> surr)
        {
            var isExtension = surr.bcbg.IsDDRdlExtensionNamespace(reader.NamespaceURI);
            if (isExtension)
            {
                switch (reader.LocalName)
                {
                case "NewSection":
                    grouping.NewSection = EnumReader.Read(reader, grouping.NewSection);
                    return true;
                case "PrintFooterAtBottom":
                    grouping.PrintFooterAtBottom = EnumReader.Read(reader, grouping.PrintFooterAtBottom);
                    return true;
                default:
                    return false;
                }
            }
            switch (reader.LocalName)
            {
            case "Custom":
                grouping.Custom = surr.wuw<Custom>(reader);
                break;
            case "Filters":
                grouping.Filters.AddRange(surr.wuv<IList<Filter>>("Filters", reader));
                break;
            case "GroupExpressions":
                // The cast assumes surr is a GroupingSerializer, because ReadGroupExpressions is
                // an instance method. Any other ElementSerializer<Grouping> would raise
                // InvalidCastException here, and the same holds for Variables below.
                grouping.GroupExpressions.AddRange(((GroupingSerializer)surr).ReadGroupExpressions(reader));
                break;
            case "Label":
            // Both names land in Label, so a Group written in RDL 2008 form, which emits
            // DocumentMapLabel, reads back into the same property.
            case "DocumentMapLabel":
                grouping.Label = wvh(reader);
                break;
            case "PageBreakAtEnd":
                grouping.PageBreakAtEnd = EnumReader.Read(reader, grouping.PageBreakAtEnd);
                break;
            case "PageBreakAtStart":
                grouping.PageBreakAtStart = EnumReader.Read(reader, grouping.PageBreakAtStart);
                break;
            case "Parent":
                grouping.Parent = wvh(reader);
                break;
            case "DataElementName":
                grouping.DataElementName = reader.ReadString();
                break;
            case "DataCollectionName":
                grouping.DataCollectionName = reader.ReadString();
                break;
            case "DataElementOutput":
                grouping.DataElementOutput = EnumReader.ReadEnum<DataElementOutput>(reader, grouping.DataElementOutput, false);
                break;
            case "DomainScope":
                grouping.DomainScope = reader.ReadString();
                break;
            case "PageName":
                grouping.PageName = ExpressionInfo.Parse(reader.ReadString());
                break;
            case "PageBreak":
                grouping.PageBreak = surr.wuv<PageBreak>("PageBreak", reader);
                break;
            case "Variables":
                // ReadVariables is an iterator, so its reading runs only once the returned
                // sequence is enumerated.
                grouping.Variables.AddRange(((GroupingSerializer)surr).ReadVariables(reader));
                break;
            default:
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects one expression per child element until the end tag with the same local name as
        /// the starting element. Child element names are not checked, so any child element is
        /// parsed as an expression. An empty element such as &lt;GroupExpressions/&gt; returns an
        /// empty collection without calling Read at all.
        /// </summary>
        private ExpressionInfoCollection ReadGroupExpressions(XmlElementReader reader)
        {
            bcbg.RegisterVerbose("Begin ReadGroupExpressions");
            var elementName = reader.LocalName;
            var stringCollection = new ExpressionInfoCollection();
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    var nodeType = reader.NodeType;
                    if (nodeType == XmlNodeType.Element)
                    {
                        // ReadString takes the child's text; for example, =Fields!Region.Value
                        // becomes one ExpressionInfo in the collection.
                        stringCollection.Add(ExpressionInfo.Parse(reader.ReadString()));
                    }
                    else if (nodeType == XmlNodeType.EndElement && reader.LocalName == elementName)
                    {
                        // Stopping on the element's own end tag ends the loop before any following
                        // sibling is read.
                        break;
                    }
                }
            }
            bcbg.RegisterVerbose("End ReadGroupExpressions");
            return stringCollection;
        }
        
        /// <summary>
        /// Loops while wva(reader, elementName) returns true and yields one Variable per Variable
        /// child. Each Variable is read by wvk with a callback that handles Value and Writable,
        /// plus a delegate that takes the Name attribute. Any other child logs a warning and is
        /// skipped with reader.Skip, so its subtree is not read as variables.
        /// </summary>
        private IEnumerable<Variable> ReadVariables(XmlElementReader reader)
        {
            var elementName = reader.LocalName;
            while (wva(reader, elementName))
            {
                switch (reader.LocalName)
                {
                case "Variable":
                    yield return wvk<Variable>(reader, new Variable(), 
                        (v, r, s) =>
                        {
                            switch (r.LocalName)
                            {
                            case "Value":
                                v.Value = wvh(r);
                                break;
                            case "Writable":
                                v.Writable = EnumReader.Read(reader, v.Writable);
                                break;
                            default:
                                return false;
                            }
                            return true;
                        },
                        (v, r) => v.Name = r.GetAttribute("Name")
                        );
                    break;
                default:
                    bcbg.RegisterWarning("Unexpected node for Variables: {0},", reader.LocalName);
                    reader.Skip();
                    break;
                }
            }
        }
        
        /// <summary>
        /// Writes nothing at all when Name is null or empty, so an unnamed grouping drops out of
        /// the output. Child order is fixed: Custom, Filters, GroupExpressions, Label, the
        /// page-break flags, Parent, the data-element settings, DomainScope, PageName, PageBreak,
        /// Variables, and then the dd extension elements.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        protected override void __n1add800a5124b47273590edf(XmlWriter writer, Grouping grouping)
        {
            if (string.IsNullOrEmpty(grouping.Name))
                return;

            // isRdl2008 selects between two forms: it renames the element to Group and Label to
            // DocumentMapLabel, drops PageBreakAtEnd and PageBreakAtStart, and enables the
            // PageBreak element.
            bool isRdl2008 = IsRdl2008;
            writer.WriteStartElement(!isRdl2008 ? "Grouping" : "Group");
            writer.WriteAttributeString("Name", grouping.Name);

            //Custom
            if (grouping.Custom != null)
            {
                // If no surrogate is registered for Custom in this namespace, Custom is left out
                // without any message; Filters below behaves the same.
                ElementSerializerBase custom_sur = bcbg.Surrogates.GetSurrogate("Custom", NamespaceURI);
                if (custom_sur != null)
                    custom_sur.Write(grouping.Custom, writer);
            }

            //Filters
            if (grouping.Filters != null && grouping.Filters.Count > 0)
            {
                ElementSerializerBase filters_sur = bcbg.Surrogates.GetSurrogate("Filters", NamespaceURI);
                if (filters_sur != null)
                    filters_sur.Write(grouping.Filters, writer);
            }

            //GroupExpressions
            WriteGroupExpressions(grouping.GroupExpressions, writer);

            //Label
            if (grouping.Label != ExpressionInfo.EmptyString)
                writer.WriteElementString(isRdl2008 ? "DocumentMapLabel" : "Label", grouping.Label);

            //PageBreakAtEnd
            if (grouping.PageBreakAtEnd != bcbg.Defaults.PageBreakAtEndDefault && !isRdl2008)
                writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(grouping.PageBreakAtEnd));

            //PageBreakAtStart
            if (grouping.PageBreakAtStart != bcbg.Defaults.PageBreakAtStartDefault && !isRdl2008)
                writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString(grouping.PageBreakAtStart));

            //Parent
            if (grouping.Parent != ExpressionInfo.EmptyString)
                writer.WriteElementString("Parent", grouping.Parent.ToString());

            //DataElementOutput
            if (grouping.DataElementOutput != bcbg.Defaults.GroupingDataElementOutputDefault)
                writer.WriteElementString("DataElementOutput", grouping.DataElementOutput.ToString());

            //DataElementName
            if (grouping.DataElementName.Length > 0)
            {
                // DataElementName is left out when it equals Name. For example, a grouping named
                // Region with DataElementName Region writes no DataElementName element.
                if (grouping.DataElementName != grouping.Name)
                    writer.WriteElementString("DataElementName", grouping.DataElementName);
            }

            //DataCollectionName
            if (grouping.DataCollectionName.Length > 0)
                writer.WriteElementString("DataCollectionName", grouping.DataCollectionName);

            //DomainScope
            if (!string.IsNullOrEmpty(grouping.DomainScope))
                writer.WriteElementString("DomainScope", grouping.DomainScope);

            //PageName
            if (null != grouping.PageName && ExpressionInfo.EmptyString != grouping.PageName)
                writer.WriteElementString("PageName", grouping.PageName.ToString());

            // Only the RDL 2008 form writes PageBreak, while only the other form writes the two
            // boolean page-break flags.
            if (isRdl2008 && grouping.PageBreak != null)
                wuy(grouping.PageBreak, "PageBreak", writer);

            // Testing Count first keeps an empty Variables wrapper out of the output, since
            // WriteVariables always opens one.
            if (grouping.Variables.Count > 0)
                WriteVariables(grouping.Variables, writer);

            // Extension settings are written with the dd prefix in the RdlExtension namespace, and
            // only when they differ from bcbg.Defaults. This matches the extension branch of
            // TryReadGroupingElement.
            if (grouping.NewSection != bcbg.Defaults.NewSectionDefault)
                writer.WriteElementString("dd", "NewSection",
                    bcbg.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension),
                    XmlConvert.ToString(grouping.NewSection));
            if (grouping.PrintFooterAtBottom != bcbg.Defaults.PrintAtBottomDefault)
                writer.WriteElementString("dd", "PrintFooterAtBottom",
                    bcbg.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension),
                    XmlConvert.ToString(grouping.PrintFooterAtBottom));

            // End Group/Grouping
            writer.WriteEndElement();
        }
        
        /// <summary>
        /// Writes nothing when the collection is null or empty, so no empty GroupExpressions
        /// wrapper appears. Null entries are dropped, while EmptyString entries still produce an
        /// empty GroupExpression element. For example, [=A, null, EmptyString] writes two elements:
        /// one holding =A and one empty.
        /// </summary>
        private void WriteGroupExpressions(ExpressionInfoCollection groupExpressions, XmlWriter writer)
        {
            bcbg.RegisterVerbose("Begin WriteGroupExpressions");
            if (groupExpressions == null || groupExpressions.Count == 0)
            {
                bcbg.RegisterVerbose("GroupExpressions pass in is null");
                return;
            }

            writer.WriteStartElement("GroupExpressions");

            foreach (ExpressionInfo exprInfo in groupExpressions)
            {
                if(exprInfo !=null)
                {
                    if (exprInfo != ExpressionInfo.EmptyString)
                    {
                        writer.WriteElementString("GroupExpression", exprInfo);
                    } else
                    {
                        writer.WriteElementString("GroupExpression", "");
                    }
                }
            }
            writer.WriteEndElement();
            bcbg.RegisterVerbose("End WriteGroupExpressions");
        }
        
        /// <summary>
        /// Each non-null variable becomes a Variable element. The Name attribute is omitted when
        /// empty, Value is omitted when null or EmptyString, and Writable is written only when
        /// true. So a non-writable variable named x with no value writes just &lt;Variable
        /// Name="x"/&gt;.
        /// </summary>
        private static void WriteVariables(IEnumerable<Variable> variables, XmlWriter writer)
        {
            writer.WriteStartElement("Variables");

            foreach (var variable in variables)
            {
                if (variable != null)
                {
                    writer.WriteStartElement("Variable");
                    if (!string.IsNullOrEmpty(variable.Name))
                        writer.WriteAttributeString("Name", variable.Name);

                    if (null != variable.Value && ExpressionInfo.EmptyString != variable.Value)
                        writer.WriteElementString("Value", variable.Value.ToString());

                    if (variable.Writable)
                        writer.WriteElementString("Writable", XmlConvert.ToString(variable.Writable));

                    writer.WriteEndElement();
                }
            }
            writer.WriteEndElement();
        }
    }
}
