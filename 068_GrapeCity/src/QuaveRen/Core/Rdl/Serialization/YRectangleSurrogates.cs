/*
 * Reads and writes RDL rectangle-like report items between XML and the page report model.
 * RectangleSurrogate handles elements shared by shape-based items: common report item elements go
 * to the base reader first, then rounding radius and layer name in the extension namespace, then
 * Action and LinkToChild. On write it emits the item element with its children in a fixed order,
 * leaves out values that match defaults, and calls WriteExtraElements just before the extension
 * LayerName so subclasses can add their own children. ContainerRectangleSurrogate plugs Container
 * into this under the Rectangle element, adding page-break, keep-together, nested report items and
 * whitespace settings.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    abstract class RectangleSurrogate<T> : ReportItemSurrogate<T> where T : ShapeBase, new()
    {
        protected RectangleSurrogate(SerializationContext manager, string elementName) : base(manager, elementName) { }

        /// <summary>
        /// Returns true when the current element was consumed. The namespace check comes first, so
        /// an extension element is matched only against the extension names and a standard element
        /// only against the standard names. An unknown name in either case returns false for the
        /// caller to handle.
        /// </summary>
        protected static bool ReadRectangleElement(T rectangle, XmlElementReader reader, ElementSerializer<T> surr)
        {
            if (TryReadReportItemElement(reader, rectangle, surr))
                return true;

            if (surr.SurrogateCore.IsDDRdlExtensionNamespace(reader.NamespaceURI))
            {
                switch (reader.LocalName)
                {
                    case "RoundingRadius":
                        ReadRoundingRadius(reader, rectangle.RoundingRadius, surr);
                        return true;
                    case "LayerName":
                        rectangle.LayerName = reader.ReadString();
                        return true;

                }
                return false;
            }

            switch (reader.LocalName)
            {
                case "Action":
                {
                    rectangle.Action = surr.Read<PageReportModel.Action>(reader); // call to proper surrogate
                    return true;
                }
                case "LinkToChild":
                    rectangle.LinkToChild = reader.ReadString();
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Fills the given RoundingRadius in place from the child elements of the extension
        /// RoundingRadius element. Default and each corner name are read as expressions, and any
        /// other child name makes the callback return false.
        /// </summary>
        static void ReadRoundingRadius(XmlElementReader reader, RoundingRadius parent, ElementSerializer<T> surr)
        {
            surr.ReadElement(reader, parent, (radius, r, s) =>
            {
                switch (reader.LocalName)
                {
                    case "Default":
                        parent.Default = ElementSerializer<T>.ReadExpression(r);
                        break;
                    case "TopLeft":
                        parent.TopLeft = ElementSerializer<T>.ReadExpression(r);
                        break;
                    case "TopRight":
                        parent.TopRight = ElementSerializer<T>.ReadExpression(r);
                        break;
                    case "BottomLeft":
                        parent.BottomLeft = ElementSerializer<T>.ReadExpression(r);
                        break;
                    case "BottomRight":
                        parent.BottomRight = ElementSerializer<T>.ReadExpression(r);
                        break;
                    default:
                        return false;
                }

                return true;
            }, null);
        }

        /// <summary>
        /// Writes the rectangle element with a Name attribute and its children in alphabetical
        /// order of element name, then subclass extras, then the extension LayerName. Optional
        /// children are skipped when they carry a default: for example, a DataElementName equal to
        /// Name, a Label equal to the empty expression, or a ZIndex equal to the configured
        /// default.
        /// </summary>
        protected override void WriteReportItem(XmlWriter writer, T rectangle)
        {
            // A missing name is logged as an error, but writing carries on, so the Name attribute
            // is written with whatever value the property holds.
            if (string.IsNullOrEmpty(rectangle.Name))
            {
                SurrogateCore.RegisterError("Rectangle has no name.");
            }

            writer.WriteStartElement(ElementName);

            writer.WriteAttributeString("Name", rectangle.Name);
            WriteBase(rectangle.Action, "Action", writer);
            ElementSerializer<T>.WriteElement(writer, "Bookmark", rectangle.Bookmark, ElementSerializer<T>.IsEmptyExpression);
            if (rectangle.Custom.InnerXML.Length > 0) WriteBase(rectangle.Custom, "Custom", writer);
            if (rectangle.DataElementName.Length > 0 && rectangle.DataElementName != rectangle.Name)
                writer.WriteElementString("DataElementName", rectangle.DataElementName);
            if (rectangle.DataElementOutput != SurrogateCore.Defaults.DataElementOutputDefault)
                writer.WriteElementString("DataElementOutput", rectangle.DataElementOutput.ToString());
            // Size and position are left out for items outside the page band and for undefined or
            // invalid lengths.
            if (!IsOutOfPageBand(rectangle) && !rectangle.Height.IsUndefined && rectangle.Height.IsValid)
                writer.WriteElementString("Height", rectangle.Height);
            if ((!(rectangle.Label is null)) && rectangle.Label != ExpressionInfo.EmptyString)
                writer.WriteElementString("Label", rectangle.Label);
            // Left and Top are also dropped at zero: a Left of 0in gives 0 twips and is omitted,
            // while 1in gives 1440 twips and is written.
            if (!IsOutOfPageBand(rectangle) && !rectangle.Left.IsUndefined && rectangle.Left.IsValid 
                && rectangle.Left.ToTwips() != 0.0f)
                writer.WriteElementString("Left", rectangle.Left);
            if (rectangle.LinkToChild.Length > 0) writer.WriteElementString("LinkToChild", rectangle.LinkToChild);
            // The extension RoundingRadius element is written only when at least one of its five
            // expressions is non-empty, so a rectangle with square corners produces no empty
            // element.
            if (rectangle.RoundingRadius.Default != ExpressionInfo.EmptyString
                || rectangle.RoundingRadius.TopLeft != ExpressionInfo.EmptyString
                || rectangle.RoundingRadius.TopRight != ExpressionInfo.EmptyString
                || rectangle.RoundingRadius.BottomLeft != ExpressionInfo.EmptyString
                || rectangle.RoundingRadius.BottomRight != ExpressionInfo.EmptyString)
                WriteRoundingRadius(rectangle.RoundingRadius, writer);
            WriteBase(rectangle.Style, "Style", writer);
            ElementSerializer<T>.WriteElement(writer, "ToolTip", rectangle.ToolTip, ElementSerializer<T>.IsEmptyExpression);
            if (!IsOutOfPageBand(rectangle) && !rectangle.Top.IsUndefined && rectangle.Top.IsValid 
                && rectangle.Top.ToTwips() != 0.0f)
                    writer.WriteElementString("Top", rectangle.Top);
            WriteBase(rectangle.Visibility, "Visibility", writer);
            if (!IsOutOfPageBand(rectangle) && !rectangle.Width.IsUndefined && rectangle.Width.IsValid)
                writer.WriteElementString("Width", rectangle.Width);
            // XmlConvert keeps the number culture-invariant in the XML.
            if (rectangle.ZIndex != SurrogateCore.Defaults.ZIndexDefault)
                writer.WriteElementString("ZIndex", XmlConvert.ToString(rectangle.ZIndex));
            WriteExtraElements(writer, rectangle);

            // A layer named default, in any letter case, is treated as the default layer and not
            // written, and an empty name is also skipped.
            if (!string.IsNullOrEmpty(rectangle.LayerName) && !string.Equals(rectangle.LayerName,"default",StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("dd", "LayerName", SurrogateCore.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), rectangle.LayerName);

            writer.WriteEndElement();

            SurrogateCore.RegisterVerbose("End Rectangle Surrogate OnWrite");
        }

        /// <summary>
        /// Hook for subclasses to append children after ZIndex and before LayerName. The base
        /// writes nothing.
        /// </summary>
        protected virtual void WriteExtraElements(XmlWriter writer, T shape) {}

        void WriteRoundingRadius(RoundingRadius roundingRadius, XmlWriter writer)
        {
            SurrogateCore.RegisterVerbose("Begin WriteRoundingRadius");

            // Only the wrapper takes the dd prefix and extension namespace. Each non-empty corner
            // is written as a plain child, using the same names ReadRoundingRadius accepts.
            writer.WriteStartElement("dd", "RoundingRadius", SurrogateCore.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

            if (roundingRadius.Default != ExpressionInfo.EmptyString)
                writer.WriteElementString("Default", roundingRadius.Default);
            if (roundingRadius.TopLeft != ExpressionInfo.EmptyString)
                writer.WriteElementString("TopLeft", roundingRadius.TopLeft);
            if (roundingRadius.TopRight != ExpressionInfo.EmptyString)
                writer.WriteElementString("TopRight", roundingRadius.TopRight);
            if (roundingRadius.BottomLeft != ExpressionInfo.EmptyString)
                writer.WriteElementString("BottomLeft", roundingRadius.BottomLeft);
            if (roundingRadius.BottomRight != ExpressionInfo.EmptyString)
                writer.WriteElementString("BottomRight", roundingRadius.BottomRight);

            writer.WriteEndElement();

            SurrogateCore.RegisterVerbose("End WriteRoundingRadius");
        }
    }

    [SuppressMessage("ReSharper", "UnusedType.Global")]
    internal class ContainerRectangleSurrogate : RectangleSurrogate<Container>
    {
        /// <summary>
        /// Binds Container to the RDL Rectangle element name, reusing the shared rectangle reading
        /// and writing.
        /// </summary>
        public ContainerRectangleSurrogate(SerializationContext manager) : base(manager, "Rectangle")
        {
        }

            protected override void ReadContainerExtras(XmlElementReader reader, Container rectangle)
        {
            // For RDL versions later than 2005, KeepTogether and its stored default both start as
            // false before any child is read, so an absent KeepTogether element leaves it false.
            // For 2005 documents, the values set on the Container before this call stay.
            var rdlVersion = RdlSchema.RdlVersion(reader);
            if (rdlVersion > 2005)
            {
                rectangle.KeepTogether = false;
                rectangle.KeepTogetherDefault = false;
            }
            // Each child goes first to the shared rectangle reader. What it declines is matched
            // against Container's standard elements or, in the extension namespace, against
            // ConsumeWhiteSpace. Elements no branch accepts are passed to SkipElement.
            ReadElement(reader, rectangle, (a,
                                             r,
                                             surrogate) =>
                                               {
                                                   // read rdl properties
                                                   if (ReadRectangleElement(a, r, surrogate))
                                                       return true;
                                                   if (!surrogate.SurrogateCore.IsDDRdlExtensionNamespace(r.NamespaceURI))
                                                   {
                                                   switch (r.LocalName)
                                                       {
                                                           case "KeepTogether":
                                                               a.KeepTogether = EnumReader.Read(r, a.KeepTogether);
                                                               return true;
                                                           case "PageBreakAtEnd":
                                                               a.PageBreakAtEnd = EnumReader.Read(r, a.PageBreakAtEnd);
                                                               return true;
                                                           case "PageBreakAtStart":
                                                               a.PageBreakAtStart = EnumReader.Read(r, a.PageBreakAtStart);
                                                               return true;
                                                           case "PageName":
                                                               // PageName is parsed as an expression, not kept as
                                                               // raw text.
                                                               a.PageName = ExpressionInfo.Parse(r.ReadString());
                                                               return true;
                                                           case "ReportItems":
                                                               // Nested items are read through the serializer
                                                               // registered for ReportItems and appended with
                                                               // AddRange, so items already on the container are
                                                               // kept.
                                                               a.ReportItems.AddRange(surrogate.Read<ICollection<ReportItem>>("ReportItems", r)); // call to proper surrogate
                                                               return true;
                                                       }
                                                   return false;
                                                   }

                                                   // read dd properties
                                                   if (surrogate.SurrogateCore.IsDDRdlExtensionNamespace(r.NamespaceURI))
                                                   {
                                                       if (r.LocalName == "ConsumeWhiteSpace")
                                                       {
                                                           a.ConsumeWhiteSpace = r.ReadBool();
                                                           return true;
                                                       }

                                                       return false;
                                                   }
                                                   return false;
                                               },
                                           ElementSerializer<Container>.SkipElement
                                           );
        }

        /// <summary>
        /// Each child is compared with its default before writing. KeepTogether is compared with
        /// the container's own KeepTogetherDefault, which the reader sets to false for RDL after
        /// 2005, so a false value read from a newer document is written back without a KeepTogether
        /// element.
        /// </summary>
        protected override void WriteExtraElements(XmlWriter writer, Container rectangle)
        {
            ElementSerializer<Container>.WriteElement(writer, "KeepTogether", rectangle.KeepTogether, ElementSerializer<Container>.EqualTo(rectangle.KeepTogetherDefault));
            ElementSerializer<Container>.WriteElement(writer, "PageBreakAtEnd", rectangle.PageBreakAtEnd, ElementSerializer<Container>.EqualTo(SurrogateCore.Defaults.PageBreakAtEndDefault));
            ElementSerializer<Container>.WriteElement(writer, "PageBreakAtStart", rectangle.PageBreakAtStart, ElementSerializer<Container>.EqualTo(SurrogateCore.Defaults.PageBreakAtStartDefault));
            // Nested items are written only when the container holds at least one.
            if (rectangle.ReportItems.Count > 0) WriteBase(rectangle.ReportItems, "ReportItems", writer);
            // ConsumeWhiteSpace is written only when true, as the literal True in the extension
            // namespace.
            if (rectangle.ConsumeWhiteSpace)
                writer.WriteElementString("dd", "ConsumeWhiteSpace", SurrogateCore.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), "True");
            ElementSerializer<Container>.WriteElement(writer, "PageName", rectangle.PageName, ElementSerializer<Container>.IsEmptyExpression);
        }
    }
}
