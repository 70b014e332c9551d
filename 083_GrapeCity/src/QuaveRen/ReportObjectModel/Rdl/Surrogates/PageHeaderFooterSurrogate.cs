/*
 * Reads and writes PageHeaderFooter objects for whichever header or footer element the caller is
 * handling. OnRead remembers the local name of the element it starts on and stops at the end tag
 * with that name, so the same code serves more than one element name. Style and ReportItems are
 * read by other surrogates found by name in Manager.Surrogates. The ReportItems target collection
 * is handed over by pushing it onto Manager.Context just before the call. OnWrite takes its
 * element name from a string the caller must push onto Manager.Context first. Without one, it logs
 * a warning and uses "PageHeaderFooter".
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class PageHeaderFooterSurrogate : SurrogateBase
    {
        public PageHeaderFooterSurrogate(Manager manager)
            : base(manager)
        {
            ;
        }

        public override string ElementName
        {
            get { return "PageHeaderFooter"; }
        }

        public override Type ObjectType
        {
            get { return typeof(PageHeaderFooter); }
        }

        /// <summary>
        /// Source position of the element being read, used in the invalid-value reports for the two
        /// print flags.
        /// </summary>
        int _lineNumber = 0, _linePosition = 0;

        protected override object OnRead(ManagedXmlReader reader)
        {
            // The name must be captured before the first Read, which moves the reader off the
            // start element.
            string xmlElementName = reader.LocalName;

            Manager.RegisterVerbose("Begin ReadPageHeaderFooter");
            PageHeaderFooter headerFooter = (PageHeaderFooter)Manager.CreateComponent(typeof(PageHeaderFooter));

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:

                        _lineNumber = reader.LineNumber;
                        _linePosition = reader.LinePosition;

                        switch (reader.LocalName)
                        {
                            case "PrintOnFirstPage":
                                try
                                {
                                    // When ReadBool rejects a value with FormatException, the
                                    // error is reported at the captured position and
                                    // PrintOnFirstPage keeps its previous value.
                                    headerFooter.PrintOnFirstPage = reader.ReadBool();
                                }
                                catch (FormatException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError("PrintOnFirstPage", _lineNumber, _linePosition);
                                }
                                break;
                            case "PrintOnLastPage":
                                try
                                {
                                    headerFooter.PrintOnLastPage = reader.ReadBool();
                                }
                                catch (FormatException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError("PrintOnLastPage", _lineNumber, _linePosition);
                                }
                                break;
                            case "Style":
                                Manager.RegisterVerbose("Finding Style Surrogate for PageHeaderFooter");
                                // If no Style surrogate is registered, the Style element is not
                                // consumed here. Its children are then visited by this loop and
                                // each one draws an unexpected-node warning.
                                SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
                                if (surrogate == null)
                                    break;
                                // The cast with as stores null if the surrogate returns anything
                                // other than a Style.
                                headerFooter.Style = surrogate.Read(reader) as Style;
                                break;
                            case "ReportItems":
                                Manager.RegisterVerbose("Finding  ReportItems Surrogate for PageHeaderFooter");
                                SurrogateBase rptItemsSurrogate = Manager.Surrogates.GetSurrogate("ReportItems", Manager.NamespaceUri);
                                if (rptItemsSurrogate == null)
                                    break;

                                // The collection reaches the ReportItems surrogate only through
                                // Manager.Context, and the return value of Read is not used. The
                                // push must therefore come directly before Read.
                                Manager.Context.Push(headerFooter.ReportItems);
                                rptItemsSurrogate.Read(reader);
                                break;
                            case "Height":
                                headerFooter.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0.0f, 160.0f);
                                break;
                            // Unknown elements get a warning but are not skipped, so the loop goes
                            // on to read their content.
                            default:
                                Manager.RegisterWarning("Unexpected node for PageHeaderFooter: {0},", reader.LocalName);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        if (reader.LocalName == xmlElementName)
                            goto End;
                        break;
                }
            }
        End:
            Manager.RegisterVerbose("End ReadPageHeaderFooter");
            return headerFooter;
        }

        protected override void OnWrite(object headerFooterObject, XmlWriter writer)
        {
            SurrogateBase surrogate = null;
            if (headerFooterObject == null)
            {
                Manager.RegisterWarning("PageHeaderFooterSurrogate: PageHeader/Footer object is null. Cannont Serialize object to XML");
                return;
            }

            // A direct cast, so an object of another type throws InvalidCastException instead of
            // being ignored.
            PageHeaderFooter headerFooter = (PageHeaderFooter)headerFooterObject;
            string element = string.Empty;
            // The element name is taken from the top of Context only when that entry is a string.
            // Pop removes it so that it does not affect later writes. A non-string entry on top is
            // left where it is.
            if (Manager.Context.Count != 0 && Manager.Context.Peek() is string)
                element = Manager.Context.Pop().ToString();
            else
            {
                Manager.RegisterWarning("PageHeaderFooterSurrogate: Unable to detect if the element is a page header or footer.");
                element = ElementName;
            }

            Manager.RegisterVerbose("Begin WritePageHeader for {0}", element);
            writer.WriteStartElement(element);
            // Height is always written. The print flags are written only when they differ from
            // Manager.Defaults, and XmlConvert renders them as "true" or "false".
            writer.WriteElementString("Height", headerFooter.Height);

            if (headerFooter.PrintOnFirstPage != Manager.Defaults.PrintOnFirstPageDefault)
                writer.WriteElementString("PrintOnFirstPage", XmlConvert.ToString(headerFooter.PrintOnFirstPage));

            if (headerFooter.PrintOnLastPage != Manager.Defaults.PrintOnLastPageDefault)
                writer.WriteElementString("PrintOnLastPage", XmlConvert.ToString(headerFooter.PrintOnLastPage));

            // ReportItems are written only when the collection is non-empty. Style is then always
            // passed to its surrogate, so the output order is Height, flags, ReportItems, Style.
            if (headerFooter.ReportItems.Count > 0)
            {
                Manager.RegisterVerbose("Finding ReportItems Surrogate");
                surrogate = Manager.Surrogates.GetSurrogate("ReportItems", this.NamespaceURI);
                if (surrogate != null)
                {
                    Manager.RegisterVerbose("Returned ReportItems Surrogate");
                    surrogate.Write(headerFooter.ReportItems, writer);
                }
            }

            surrogate = Manager.Surrogates.GetSurrogate("Style", this.NamespaceURI);
            if (surrogate != null)
            {
                Manager.RegisterVerbose("Returned Style Surrogate");
                surrogate.Write(headerFooter.Style, writer);
            }

            writer.WriteEndElement();
            Manager.RegisterVerbose("End WritePageHeader for {0}", element);
        }
    }
}
