/*
 * Copies report designer components to and from XML, for the clipboard, for design-surface tray
 * items and for cloning a single control. Report controls are written as namespaced Control
 * elements holding their type, their Modifiers value and whatever the control writes about itself,
 * while other components go through the general-purpose serializer. On the way back, each element
 * with a Type attribute becomes a new component created through the designer host. Because the
 * host creates them, names are checked against the host's container and dropped on a clash. The
 * clipboard path adds a root attribute for the primary selection's name and one flag telling
 * whether any cross-section control was copied.
 */
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.CodeDom;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace GrapeCity.QuaveRen.Design.ArDesigner
{
    /// <summary>
    /// Works against a single designer host, which both creates pasted components and supplies the
    /// name and type services used while reading them back.
    /// </summary>
    internal class SerializationManager
    {
        /// <summary>
        /// Used for component creation, the container name check and type resolution, so every
        /// deserializing method depends on it.
        /// </summary>
        private readonly IDesignerHost _host;
        public SerializationManager(IDesignerHost host)
        {
            _host = host;
        }

        #region Constants
        /// <summary>
        /// Root attribute holding "True" or "False", written from bool.ToString and read back with
        /// bool.Parse.
        /// </summary>
        private const string CSCAttributeName = "ContainsCSC";
        private const string TypeAttributeName = "Type";
        /// <summary>
        /// Also the name of the property looked up on controls, matched ignoring case, so the
        /// attribute and the property it round-trips share this one constant.
        /// </summary>
        private const string ModifiersAttributeName = "Modifiers";
        #endregion

        #region Private Methods
        #region Serialization
        private static XmlAttribute CreateTypeAttribute(ARControl control, XmlDocument document)
        {
            var typeAttribute = document.CreateAttribute(TypeAttributeName);
            typeAttribute.Value = control.GetType().FullName;
            return typeAttribute;
        }

        private static XmlAttribute CreateModifiersAttribute(ARControl control, XmlDocument document)
        {
            var attribute = document.CreateAttribute(ModifiersAttributeName);
            // The property is found through TypeDescriptor, so a design-time property added by the
            // designer is found as well as one declared on the control; when none exists the value
            // falls back to Private.
            var attributeProperty = TypeDescriptor.GetProperties(control).Find(ModifiersAttributeName, true);
            // The enum's ToString name is stored, which SetControlModifiers parses back
            // case-sensitively.
            attribute.Value = (attributeProperty?.GetValue(control) ?? MemberAttributes.Private).ToString();
            return attribute;
        }
        #endregion
        #endregion

        #region Public Methods
        public MemoryStream Serialize(IComponent[] controls)
        {
            var doc = SerializeToXmlDocument(controls);

            var stream = new MemoryStream();
            doc.Save(stream);
            // Rewound so the caller can read the document from the start; the caller owns the
            // stream.
            stream.Position = 0;

            return stream;
        }

        /// <summary>
        /// Serializes components into XML document, wrapping top-level components into "QuaveRenClipboardV1" element with saved ContainsCSC attribute.
        /// ARControls are serialized into document with QuaveRenClipboardV1/Control element and "GrapeCity" namespace, 
        /// containing control properties in attributes, in contrast with arbitrary components, serialized using <see cref="GrapeCity.QuaveRen.SerializationManager"/>.
        /// </summary>
        private static XmlDocument SerializeToXmlDocument(IComponent[] controls)
        {
            var doc = new XmlDocument();

            doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" + "<QuaveRenClipboardV1></QuaveRenClipboardV1>");
            XmlNode rootNode = doc.DocumentElement;
            // Becomes true once any copied control is a cross-section control, no matter where it
            // sits in the input.
            var containsCSC = false;
            foreach (var comp in controls)
            {
                if (comp is ARControl)
                {
                    var control = (ARControl)comp;
                    // Create an XML element that contains the control info we're copying
                    var node = doc.CreateNode(XmlNodeType.Element, "Control", "GrapeCity");
                    ((IPersistControl)control).WriteXml((XmlElement)node);
                    // Append the control type attribute to the control node
                    node.Attributes.Append(CreateTypeAttribute(control, doc));
                    // Added after WriteXml, so these attributes sit beside the control's own
                    // attributes and are not passed through the control's writer.
                    node.Attributes.Append(CreateModifiersAttribute(control, doc));
                    // Append the control node to the document element
                    rootNode.AppendChild(node);
                    containsCSC |= comp is CrossSectionControl;
                }
                else
                {
                    // A fresh serializer and name table are made for each non-control component,
                    // so nothing is shared between them here, unlike SerializeTrayItems.
                    var mngr = new GrapeCity.QuaveRen.SerializationManager();
                    var nameTable = new Hashtable();
                    var node = mngr.WriteObject(doc, nameTable, comp);
                    // Components the general serializer returns no node for are left out of the
                    // clipboard document.
                    if (node != null)
                        rootNode.AppendChild(node);
                }
            }
            var attribute = doc.CreateAttribute(CSCAttributeName);
            attribute.Value = containsCSC.ToString();
            // Written even when no control was copied, in which case the value is "False".
            rootNode.Attributes.Append(attribute);
            return doc;
        }

        public Stream SerializeTrayItems(IComponent[] controls)
        {
            var doc = new XmlDocument();
            doc.LoadXml("<?xml version=\"1.0\" encoding=\"UTF-8\" ?>" + "<QuaveRenClipboardV1></QuaveRenClipboardV1>");
            XmlNode rootNode = doc.DocumentElement;
            // One serializer and one name table are shared by all tray components in this call.
            var mngr = new GrapeCity.QuaveRen.SerializationManager();
            var nameTable = new Hashtable();
            foreach (var node in controls.Select(component => mngr.WriteObject(doc, nameTable, component)).Where(node => node != null))
            {
                rootNode.AppendChild(node);
            }

            var stream = new MemoryStream();
            doc.Save(stream);
            stream.Position = 0;

            return stream;
        }

        /// <summary>
        /// Lets optional attributes read as null instead of needing a null check at each call site.
        /// </summary>
        private static string SafeGetAttributeValue(XmlAttribute attribute)
        {
            return attribute?.Value;
        }

        public IList<ARControl> Deserialize(Stream stream, Func<string, string> adjustName = null)
        {
            ARControl result = null;
            var xmlDoc = new XmlDocument();
            var tr = new XmlTextReader(stream);
            // With no resolver, external resources referenced by the document are not fetched
            // during loading.
            tr.XmlResolver = null;
            try
            {
                xmlDoc.Load(tr);
                tr.Close();
            }
            catch (Exception) //note: an empty file creates an exception.
            {
                // Any load failure, an empty stream included, is reported as null rather than an
                // empty list.
                return null;
            }

            // No primary selection name is passed, so the primary selection out value is never set
            // on this path.
            return DeserializeFromXmlDocument(xmlDoc, null, ref result, adjustName);
        }

        /// <summary>
        /// Deserializes controls from <paramref name="xmlDoc"/> with saved ContainsCSC attribute.
        /// Control is deserialized into <see cref="ARControl"/> when XmlNode name is "Control" XmlNamespace is "GrapeCity",
        /// otherwise it is deserialized into common component using <see cref="SerializationManager"/> and added to <see cref="IDesignerHost"/>
        /// </summary>
        /// <param name="xmlDoc">XmlDocument to deserialize controls from.</param>
        /// <param name="primarySelectionName">Primary selection control name.</param>
        /// <param name="primarySelection">Deserialized primary selection control.</param>
        /// <param name="adjustName">Func delegate, used for adjusting deserialized control name if specified.</param>
        /// <returns>Array of deserialized controls.</returns>
        private IList<ARControl> DeserializeFromXmlDocument(XmlDocument xmlDoc, string primarySelectionName, ref ARControl primarySelection, Func<string, string> adjustName)
        {
            // Only the clipboard path supplies a name; without one the per-control comparison
            // below is skipped.
            var checkForPrimarySelection = !string.IsNullOrEmpty(primarySelectionName);
            XmlNodeList nodes = xmlDoc.DocumentElement.ChildNodes;
            // Controls are collected in document order. Children without a Type attribute are not
            // ARControls and are skipped.
            var controls = new List<ARControl>();
            for (var i = 0; i < nodes.Count; i++)
            {
                XmlNode child = nodes[i];
                var typeAttribute = child.Attributes?[TypeAttributeName];
                if (typeAttribute == null)
                {
                    continue;
                }
                var typeName = typeAttribute.Value;
                // A missing Modifiers attribute leaves the modifiers the host gave the new control
                // unchanged.
                var modifiers = SafeGetAttributeValue(child.Attributes[ModifiersAttributeName]);
                var controlName = SafeGetAttributeValue(child.Attributes["Name"]);
                if (adjustName != null)
                {
                    // The adjusted name is what CreateControl tries to keep and what the primary
                    // selection is matched against.
                    controlName = adjustName(controlName);
                }
                // Creation comes before ReadXml so the component is already sited in the host when
                // it loads its properties.
                ARControl control = CreateControl(typeName, controlName);
                if (modifiers != null)
                {
                    SetControlModifiers(control, modifiers);
                }

                // Read data from the control XML element
                XmlAttribute attr = child.Attributes["Name"];
                if (attr != null)
                {
                    // The stored name is replaced with the name the host actually gave the
                    // control, so ReadXml does not restore a name that clashed; e.g. pasting
                    // "TextBox1" into a report that already has "textbox1" leaves a host-generated
                    // name here.
                    attr.Value = control.Name;
                }
                ((IPersistControl)control).ReadXml(child);
                controls.Add(control);

                // Matched against the name from the document, not the final one, so a control
                // renamed on a clash is still found as the primary selection.
                if (checkForPrimarySelection && string.Equals(primarySelectionName, controlName, StringComparison.CurrentCulture))
                {
                    primarySelection = control;
                }
            }

            return controls;
        }

        private static void SetControlModifiers(ARControl control, string modifiers)
        {
            var attributeProperty = TypeDescriptor.GetProperties(control).Find(ModifiersAttributeName, true);
            // Enum.Parse throws on a name that is not a MemberAttributes member; the call is
            // skipped when the control has no such property.
            attributeProperty?.SetValue(control, Enum.Parse(typeof(MemberAttributes), modifiers, false));
        }

        private ARControl CreateControl(string controlTypeName, string controlName)
        {
            var container = _host as IContainer;
            // A host that is not also a container, or an empty name, leads to creation without a
            // name, and the host picks one.
            if (container != null && !string.IsNullOrEmpty(controlName))
            {
                var keepName = true;
                foreach (var comp in container.Components)
                {
                    var component = (IComponent)comp;
                    // The comparison ignores case, so "Label1" clashes with an existing "label1"
                    // and the requested name is dropped.
                    if (string.Compare(component.Site.Name, controlName, StringComparison.InvariantCultureIgnoreCase) == 0)
                    {
                        keepName = false;
                        break;
                    }
                }

                controlName = keepName ? controlName : null;
            }
            else
            {
                controlName = null;
            }

            // GetTypeFromString gives null for type names it does not list, so only the listed
            // report control types come out of this method.
            return controlName == null
                ? (ARControl)_host.CreateComponent(GetTypeFromString(controlTypeName))
                : (ARControl)_host.CreateComponent(GetTypeFromString(controlTypeName), controlName);
        }

        public IComponent[] DeserializeTrayItems(Stream stream, string[] controlNames)
        {
            var xmlDoc = new XmlDocument();
            var tr = new XmlTextReader(stream);
            tr.XmlResolver = null;
            try
            {
                xmlDoc.Load(tr);
                tr.Close();
            }
            catch (Exception) //note: an empty file creates an exception.
            {
                return null;
            }

            XmlNodeList nodes = xmlDoc.DocumentElement.ChildNodes;
            // One slot per child node; the names array must match that count, each entry lining up
            // with the child at the same index.
            IComponent[] components = new IComponent[nodes.Count];
            var mngr = new GrapeCity.QuaveRen.SerializationManager();
            var nameTable = new Hashtable();
            ArrayList toInit = new ArrayList();
            // A count mismatch gives null before any component is created.
            if (components.Length != controlNames.Length)
                return null;
            var type = (ITypeResolutionService)_host.GetService(typeof(ITypeResolutionService));
            for (var i = 0; i < nodes.Count; i++)
            {
                var child = nodes[i];
                // Reads the lowercase "type" attribute, not the "Type" attribute that marks report
                // controls.
                var attr = child.Attributes["type"];
                var ctype = attr.Value;
                var cname = controlNames[i];
                IComponent component;
                if (cname != null)
                    component = _host.CreateComponent(type.GetType(ctype), cname);
                else
                    component = _host.CreateComponent(type.GetType(ctype));
                // The component is created and named before its properties are read from the
                // element.
                mngr.ReadObject(component, child, toInit);
                components[i] = component;
            }

            return components;
        }

        public void SetClipboard(IComponent[] controls, string primarySelectionName)
        {
            try
            {
                //set ARControls into clipboard, serializing the controls into XmlDocument,
                //and storing them in memory stream as an array of bytes.
                //set primary selection control name as an attribute of 
                //QuaveRenClipboardV1 element, serialized in clipboard XmlDocument.
                var doc = SerializeToXmlDocument(controls);
                // Stored on the root so GetClipboardControls can return the matching pasted
                // control as the primary selection.
                doc.DocumentElement.SetAttribute("primarySelectionName", primarySelectionName);
                using (var ms = new MemoryStream())
                {
                    doc.Save(ms);
                    // Data is stored under a fixed custom format string as raw bytes, and every
                    // clipboard reader in this class looks up that same string.
                    DataObject data = new DataObject("BF71D0F6-E746-11E1-BD07-D4076288709B",
                        ms.ToArray());
                    // The true argument asks the clipboard to keep the data after the application
                    // exits.
                    Clipboard.SetDataObject(data, true);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Gets controls from clipboard as a list of <see cref="ARControl"/>
        /// </summary>
        /// <param name="primarySelection">Primary selection control if specified in an XmlDocument stored in clipboard.</param>
        /// <returns>List of controls.</returns>
        public IList<ARControl> GetClipboardControls(out ARControl primarySelection)
        {
            primarySelection = null;
            //get clipboard data as an array of bytes.
            var dataArray = Clipboard.GetDataObject().GetData("BF71D0F6-E746-11E1-BD07-D4076288709B") as byte[];
            // Clipboard contents in other formats give null, not an empty list.
            if (dataArray == null)
            {
                return null;
            }

            var report = _host?.RootComponent as SectionReport;
            if (report != null)
            {
                // The flag is raised only for the span of deserialization and only when the root
                // component is a section report.
                report.IsSerializing = true;
            }

            //load clipboard array of bytes into XmlDocument
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(new MemoryStream(dataArray));
            // Checked with HasAttribute because GetAttribute returns an empty string for a missing
            // attribute, and null is what turns the primary selection lookup off.
            var primarySelectionName = doc.DocumentElement.HasAttribute("primarySelectionName")
                ? doc.DocumentElement.GetAttribute("primarySelectionName")
                : null;
            var result = DeserializeFromXmlDocument(doc, primarySelectionName, ref primarySelection, null);

            if (report != null)
            {
                report.IsSerializing = false;
            }

            return result;
        }

        /// <summary>
        /// defines if an ARControl.UniqueId value is available, so copying and then pasting may occur.
        /// </summary>
        public static bool ControlsAvailable
        {
            get
            {
                var clipboardData = Clipboard.GetDataObject();
                if (clipboardData == null)
                {
                    return false;
                }
                // Either this class's format or a second format name counts as available, even
                // though only the first is read back by GetClipboardControls.
                return clipboardData.GetDataPresent("BF71D0F6-E746-11E1-BD07-D4076288709B") || clipboardData.GetDataPresent("CF_ARDESIGNERCOMPONENTS");
            }
        }

        public static bool HasCSCInClipboard()
        {
            var dataArray = Clipboard.GetDataObject().GetData("BF71D0F6-E746-11E1-BD07-D4076288709B") as byte[];
            if (dataArray == null)
            {
                return false;
            }
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            try
            {
                doc.Load(new MemoryStream(dataArray));
            }
            catch (Exception)
            {
                return false;
            }
            // Reads the flag that SerializeToXmlDocument always writes on the root.
            return bool.Parse(doc.DocumentElement.Attributes[CSCAttributeName].Value);
        }

        public static Type GetTypeFromString(string controlTypeName)
        {
            // Type names are lowercased before matching, so "TextBox", "textbox" and "TEXTBOX" all
            // select the same case.
            controlTypeName = controlTypeName.ToLower(CultureInfo.InvariantCulture);
            // The comparison ignores case because the name is already lowercase while the literal
            // prefix is mixed case; a full name ending in ".TextBox" in the report model namespace
            // is reduced to "textbox".
            if (controlTypeName.StartsWith("GrapeCity.QuaveRen.SectionReportModel.", StringComparison.InvariantCultureIgnoreCase))
            {
                controlTypeName = controlTypeName.Substring("GrapeCity.QuaveRen.SectionReportModel.".Length);
            }
            switch (controlTypeName)
            {
                case "textbox":
                    return typeof(GrapeCity.QuaveRen.SectionReportModel.TextBox);
                case "label":
                    return typeof(GrapeCity.QuaveRen.SectionReportModel.Label);
                case "checkbox":
                    return typeof(GrapeCity.QuaveRen.SectionReportModel.CheckBox);
                // Two spellings map to the rich text type, as do "chart" and "chartcontrol" below.
                case "richtext":
                case "richtextbox":
                    return typeof(GrapeCity.QuaveRen.SectionReportModel.RichTextBox);
                case "shape":
                    return typeof(Shape);
                case "picture":
                    return typeof(Picture);
                case "line":
                    return typeof(Line);
                case "pagebreak":
                    return typeof(PageBreak);
                case "barcode":
                    return typeof(Barcode);
                case "oleobject":
                    return typeof(OleObject);
                case "chart":
                case "chartcontrol":
                    return typeof(ChartControl);
                case "reportinfo":
                    return typeof(ReportInfo);
                case "customcontrol":
                    return typeof(CustomControl);
                case "subreport":
                    return typeof(GrapeCity.QuaveRen.SectionReportModel.SubReport);
                case "crosssectionbox":
                    return typeof(CrossSectionBox);
                case "crosssectionline":
                    return typeof(CrossSectionLine);
                default:
                    // Unknown names, including full names from other namespaces that keep their
                    // prefix, give null.
                    return null;
            }
        }

        private static readonly Attribute[] propertyAttributes = { DesignOnlyAttribute.No };
        #endregion

        /// <summary>
        /// Duplicates a control by the same XML round trip as copy and paste, without touching the
        /// clipboard.
        /// </summary>
        public ARControl Clone(ARControl controlOrginal)
        {
            ARControl primarySelection = null;
            IComponent[] controls = { controlOrginal };
            XmlDocument doc = SerializeToXmlDocument(controls);
            // The clone is created through the host like a pasted control, so if the original sits
            // in the host's container its name clashes and the clone gets a host-generated name.
            return DeserializeFromXmlDocument(doc, null, ref primarySelection, null)[0];
        }
    }
}
