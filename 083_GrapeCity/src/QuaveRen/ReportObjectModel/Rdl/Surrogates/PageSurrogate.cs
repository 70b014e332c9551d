/*
 * Reads and writes a Page element made of report items, a style and the ThrowIfPlaceHoldersEmpty
 * flag. OnRead creates the Page through the Manager and hands ReportItems and Style to other
 * surrogates looked up by name. The ReportItems target collection is passed by pushing it onto
 * Manager.Context just before the call. OnWrite writes ReportItems only when there are any, always
 * passes Style to its surrogate, and writes the flag only when it is true.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class PageSurrogate : SurrogateBase
    {
        public PageSurrogate(Manager manager)
            : base(manager)
        {
            ;
        }


        public override string ElementName
        {
            get { return "Page"; }
        }

        #region Public/Internal/Protected Methods

        public override Type ObjectType
        {
            get { return typeof(Page); }
        }

        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin Page surrogate OnRead");

            Page page = (Page)Manager.CreateComponent(typeof(Page));
            // A self-closing Page element returns the created page with nothing read into it.
            if (reader.IsEmptyElement)
                return page;

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "ReportItems":
                                Manager.RegisterVerbose("Finding ReportItems surrogate");
                                SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);
                                if (surrogate == null)
                                    break;

                                // The ReportItems surrogate gets its target only through
                                // Manager.Context, and its return value is not used, so the push
                                // must come directly before Read.
                                Manager.Context.Push(page.ReportItems);
                                surrogate.Read(reader);
                                break;
                            case "Style":
                                Manager.RegisterVerbose("Finding Style Surrogate");
                                surrogate = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
                                if (surrogate == null)
                                    break;

                                // The cast with as stores null if the Style surrogate returns any
                                // other type.
                                page.Style = surrogate.Read(reader) as Style;
                                break;
                            case "ThrowIfPlaceHoldersEmpty":
                                // Unlike PageHeaderFooter, no exception is caught here, so
                                // whatever ReadBool throws for a malformed value leaves this
                                // method.
                                page.ThrowIfPlaceHoldersEmpty = reader.ReadBool();
                                break;
                            // Unknown elements are warned about but not skipped, so their children
                            // are visited by this same switch.
                            default:
                                Manager.RegisterWarning("Unexpected node for Page: {0},", reader.LocalName);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Only the local name is compared; an end tag named Page in any namespace
                        // ends the read.
                        if (ElementName == reader.LocalName)
                            goto End;
                        break;
                }
            }
        End:
            Manager.RegisterVerbose("End Page surrogate OnRead");
            return page;
        }

        protected override void OnWrite(object pageObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin Page Surrogate OnWrite");
            var report = pageObject as Page;

            if (report == null)
            {
                Manager.RegisterVerbose("Page object passed in is null");
                return;
            }

            writer.WriteStartElement(ElementName);

            SurrogateBase surrogateElement;
            // Output order is ReportItems when non-empty, then Style, then the flag.
            if (report.ReportItems.Count > 0)
            {
                Manager.RegisterVerbose("Finding ReportItems Surrogate");
                surrogateElement = Manager.Surrogates.GetSurrogate("ReportItems", NamespaceURI);

                if (surrogateElement != null)
                {
                    Manager.RegisterVerbose("Returned ReportItems Surrogate");
                    surrogateElement.Write(report.ReportItems, writer);
                }
            }

            Manager.RegisterVerbose("Finding Style Surrogate");
            surrogateElement = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);

            if (surrogateElement != null)
            {
                Manager.RegisterVerbose("Returned Style Surrogate");
                surrogateElement.Write(report.Style, writer);
            }

            // Only true is written, as the literal "True". A false flag is omitted, and reading
            // the output back then leaves the property at whatever value the created Page starts
            // with.
            if (report.ThrowIfPlaceHoldersEmpty)
                writer.WriteElementString("ThrowIfPlaceHoldersEmpty", "True");

            writer.WriteEndElement();
            Manager.RegisterVerbose("End Page Surrogate OnWrite");
        }
        #endregion
    }
}
