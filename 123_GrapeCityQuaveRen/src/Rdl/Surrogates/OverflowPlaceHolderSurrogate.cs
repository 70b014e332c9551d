/*
 * Serializes an OverflowPlaceHolder, a named rectangle with a size and position, an overflow name,
 * a layer and custom properties. Reading takes the Name attribute through ReadNode's attribute
 * callback. It takes child elements through ReadElementProp, which accepts them in any order.
 * Writing emits the attribute first, then the children in a fixed order. Several children are left
 * out when empty or default, and reading them back then leaves the model's initial values.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using R = GrapeCity.QuaveRen.Rdl.ReportStructure;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
    /// <summary>
    /// Handles serialization/deserialization of OverflowPlaceHolders.
    /// </summary>
    internal sealed class OverflowPlaceHolderSurrogate : SurrogateBase<OverflowPlaceHolder>
    {
        /// <summary>
        /// Surrogate's object constructor.
        /// </summary>
        /// <param name="manager">Manager instance</param>
        public OverflowPlaceHolderSurrogate(Manager manager) : base(manager, R.Element.OverflowPlaceHolder) { }

        /// <summary>
        /// Reads overflowPlaceHolder.
        /// </summary>
        /// <param name="reader">Xml reader.</param>
        /// <param name="element">OverflowPlaceHolder.</param>
        protected override void ReadElement(ManagedXmlReader reader, OverflowPlaceHolder element)
        {
            // The second lambda reads the attributes of the start element; the first handles its
            // children.
            ReadNode(reader, element, ReadElementProp, (o, r) =>
            {
                // Name is stored as an attribute, not as a child element, matching what
                // WriteElement emits.
                o.Name = r.GetAttribute("Name");
            });
        }

        private static bool ReadElementProp(OverflowPlaceHolder region, ManagedXmlReader reader, SurrogateBase<OverflowPlaceHolder> surr)
        {
            switch (reader.LocalName)
            {
                // LayerName comes from the DD element set, unlike the standard RDL elements around
                // it.
                case R.DDElement.LayerName:
                    region.LayerName = reader.ReadString();
                    break;
                case R.Element.Height:
                    region.Height = ReadLength(reader);
                    break;
                case R.Element.Left:
                    region.Left = ReadLength(reader);
                    break;
                case R.Element.Top:
                    region.Top = ReadLength(reader);
                    break;
                case R.Element.Width:
                    region.Width = ReadLength(reader);
                    break;
                case R.Element.OverflowName:
                    region.OverflowName = reader.ReadString();
                    break;
                case R.Element.CustomProperties:
                    // The parsed properties are appended to the existing collection. Two
                    // CustomProperties elements therefore add up, rather than the second one
                    // replacing the first.
                    region.CustomProperties.AddRange(surr.ReadUsingSurrogate<CustomPropertyDefinitionCollection>(reader.LocalName, reader));
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Writes overflowPlaceHolder.
        /// </summary>
        /// <param name="writer">Xml writer.</param>
        /// <param name="region">OverflowPlaceHolder.</param>
        protected override void WriteElement(XmlWriter writer, OverflowPlaceHolder region)
        {
            writer.WriteStartElement(ElementName);
            // The attribute must be written before any child element, since attributes belong to
            // the open start tag.
            writer.WriteAttributeString(R.Element.Name, region.Name);
            WriteLengthIf(writer, region.Height, R.Element.Height);
            // Left and Top pass Condition.SkipDefault; Height and Width use WriteLengthIf's own
            // default condition.
            WriteLengthIf(writer, region.Left, R.Element.Left, Condition.SkipDefault);
            WriteLengthIf(writer, region.Top, R.Element.Top, Condition.SkipDefault);
            WriteLengthIf(writer, region.Width, R.Element.Width);
            // An empty or null OverflowName produces no element at all.
            if (!String.IsNullOrEmpty(region.OverflowName))
            {
                writer.WriteElementString(R.Element.OverflowName, region.OverflowName);
            }
            // A layer named "default", in any letter case such as "Default", is not written.
            // Reading the file back leaves LayerName at the model's initial value.
            if (!String.IsNullOrEmpty(region.LayerName) && !String.Equals(region.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
            {
                writer.WriteDDElementString(R.DDElement.LayerName, region.LayerName, Manager);
            }
            // An empty collection produces no CustomProperties element.
            if (region.CustomProperties.Count > 0)
            {
                WriteUsingSurrogate(region.CustomProperties, R.Element.CustomProperties, writer);
            }
            writer.WriteEndElement();
        }
    }
}
