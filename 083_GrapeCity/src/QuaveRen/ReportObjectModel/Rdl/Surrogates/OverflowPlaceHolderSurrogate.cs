/*
 * Reads and writes an OverflowPlaceHolder as one XML element with a Name attribute and child
 * elements. OnRead creates the object through the Manager, takes the Name attribute, then loops
 * over child elements until the OverflowPlaceHolder end tag. Elements in the extension namespace
 * are matched before the core names, so LayerName is handled apart from Height, Left, Top, Width
 * and OverflowName. OnWrite emits the same shape back, leaving out lengths that are undefined or
 * invalid, Left and Top at zero twips, and a LayerName of "default".
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class OverflowPlaceHolderSurrogate : SurrogateBase
    {
        #region constructors
        public OverflowPlaceHolderSurrogate(Manager manager)
            : base(manager)
        {
            ;
        }
        #endregion

        #region properties
        public override string ElementName
        {
            get { return "OverflowPlaceHolder"; }
        }

        public override Type ObjectType
        {
            get { return typeof(OverflowPlaceHolder); }
        }
        #endregion

        #region methods
        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin OverflowPlaceHolder surrogate OnRead");

            OverflowPlaceHolder region = (OverflowPlaceHolder)Manager.CreateComponent(typeof(OverflowPlaceHolder));
            // A self-closing element returns the newly created object with nothing set, because
            // the child loop below is never entered.
            if (reader.IsEmptyElement)
                return region;

            // Only the Name attribute is read and any others are ignored. MoveToElement puts the
            // reader back on the element itself before Read steps into the children.
            if (reader.AttributeCount > 0)
            {
                region.Name = reader.GetAttribute("Name");
                reader.MoveToElement();
            }

            // The loop ends only at the OverflowPlaceHolder end tag; without one, reading runs on
            // to the end of the input.
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        // An extension-namespace element is matched only against LayerName. Any
                        // other name in that namespace is dropped without a warning, and the break
                        // below stops it from reaching the core switch.
                        if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                        {
                            switch (reader.LocalName)
                            {
                                case "LayerName":
                                    region.LayerName = reader.ReadString();
                                    break;
                            }
                            break;
                        }

                        switch (reader.LocalName)
                        {
                            case "Height":
                                // ValidateLength gets the raw text, the element name for its
                                // messages, and the bounds 0 and 160.
                                region.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0.0f, 160.0f);
                                break;
                            case "Left":
                                region.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0.0f, 160.0f);
                                break;
                            case "Top":
                                region.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0.0f, 160.0f);
                                break;
                            case "Width":
                                region.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0.0f, 160.0f);
                                break;
                            case "OverflowName":
                                region.OverflowName = reader.ReadString();
                                break;
                            // Unknown core elements get a warning but are not skipped. The reader
                            // then walks into their content, so each nested element is fed through
                            // this same switch.
                            default:
                                Manager.RegisterWarning("Unexpected node for OverflowPlaceHolder: {0},", reader.LocalName);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Only the local name is compared, so an end tag named OverflowPlaceHolder
                        // in any namespace ends the read.
                        if (ElementName == reader.LocalName)
                            goto End;
                        break;
                }
            }
        End:
            Manager.RegisterVerbose("End OverflowPlaceHolder surrogate OnRead");
            return region;
        }

        protected override void OnWrite(object regionObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin OverflowPlaceHolder Surrogate OnWrite");
            var report = regionObject as OverflowPlaceHolder;

            // A placeholder with no Name produces no output at all, not even an empty element,
            // since every written element carries the Name attribute.
            if (report == null || string.IsNullOrEmpty(report.Name))
            {
                Manager.RegisterVerbose("OverflowPlaceHolder object passed in is null");
                return;
            }

            writer.WriteStartElement(ElementName);
            writer.WriteAttributeString("Name", report.Name);

            // Height and Width are written even when zero, unlike Left and Top below.
            if (!report.Height.IsUndefined && report.Height.IsValid)
                writer.WriteElementString("Height", report.Height);

            // A Left or Top of zero twips is left out. Reading the output back then leaves that
            // property at whatever value the created component starts with.
            if (!report.Left.IsUndefined && report.Left.IsValid && report.Left.ToTwips() != 0)
                writer.WriteElementString("Left", report.Left);

            if (!report.Top.IsUndefined && report.Top.IsValid && report.Top.ToTwips() != 0)
                writer.WriteElementString("Top", report.Top);

            if (!report.Width.IsUndefined && report.Width.IsValid)
                writer.WriteElementString("Width", report.Width);

            if (!string.IsNullOrEmpty(report.OverflowName))
                writer.WriteElementString("OverflowName", report.OverflowName);

            // A LayerName of "default" in any casing, such as "Default", is not written. Any other
            // LayerName is written with the "dd" prefix under the RdlExtension namespace URI, not
            // in the report's own namespace.
            if (!string.IsNullOrEmpty(report.LayerName) && !string.Equals(report.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), report.LayerName);

            writer.WriteEndElement();
            Manager.RegisterVerbose("End OverflowPlaceHolder Surrogate OnWrite");
        }
        #endregion
    }
}
