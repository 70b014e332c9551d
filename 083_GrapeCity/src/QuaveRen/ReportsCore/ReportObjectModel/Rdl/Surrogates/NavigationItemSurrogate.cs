/*
 * Converts a NavigationItem between its object form and XML: a ReportItemReference string and an
 * optional embedded ReportItem. OnRead reads the embedded item through ReadUsingSurrogate, keyed
 * by the element's local name. If that returns null, OnRead logs an error and skips the element.
 * OnWrite picks a surrogate from the ReportItem object itself, so the element written depends on
 * the item's runtime type. It writes that item before ReportItemReference.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class NavigationItemSurrogate : SurrogateBase
    {
        public NavigationItemSurrogate(Manager manager)
            : base(manager)
        {
            ;
        }

        public override string ElementName
        {
            get { return "NavigationItem"; }
        }

        public override Type ObjectType
        {
            get { return typeof(NavigationItem); }
        }

        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin NavigationItem surrogate OnRead");

            // Created with new, not through Manager.CreateComponent as some other surrogates do.
            NavigationItem navigationItem = new NavigationItem();

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "ReportItemReference":
                                navigationItem.ReportItemReference = reader.ReadString();
                                break;
                            case "ReportItem":
                                // The lookup uses the local name "ReportItem", not the concrete
                                // item type.
                                var repoItem = ReadUsingSurrogate<ReportItem>(reader.LocalName, reader);
                                if (repoItem == null)
                                {
                                    // The message names the element as the surrogate's namespace
                                    // URI, a colon and the local name, for example "ns:ReportItem"
                                    // when the URI is "ns".
                                    Manager.RegisterError("ReportItem deserialization failed for element: [{0}].", NamespaceURI + ':' + reader.LocalName);
                                    reader.Skip();
                                    break;
                                }
                                navigationItem.ReportItem = repoItem;
                                break;
                            // Unknown children are skipped whole, so their nested elements draw no
                            // further warnings.
                            default:
                                Manager.RegisterWarning("Unexpected node for NavigationItem: {0},", reader.LocalName);
                                reader.Skip();
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.LocalName == ElementName)
                            goto End;
                        break;
                }
            }
        End:
            Manager.RegisterVerbose("End NavigationItem surrogate OnRead");
            return navigationItem;
        }

        protected override void OnWrite(object navigationItemObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin NavigationItem surrogate OnWrite");
            var navigationItem = navigationItemObject as NavigationItem;
            if (navigationItem == null)
            {
                Manager.RegisterVerbose("NavigationItem object passing in is null.");
                return;
            }


            writer.WriteStartElement("NavigationItem");

            if (navigationItem.ReportItem != null)
            {
                Manager.RegisterVerbose("Finding ReportItem Surrogate");
                // The surrogate is chosen from the item object. If none is registered for it, the
                // embedded item is left out without any log entry.
                SurrogateBase surrogateElement = Manager.Surrogates.GetSurrogate(navigationItem.ReportItem);
                if (surrogateElement != null)
                    surrogateElement.Write(navigationItem.ReportItem, writer);
            }

            // ReportItemReference is written unconditionally, even when no embedded item was
            // written.
            writer.WriteElementString("ReportItemReference", navigationItem.ReportItemReference);

            writer.WriteEndElement();

            Manager.RegisterVerbose("End NavigationItem surrogate OnWrite");
        }
    }
}
