/*
 * Converts a PageBreak between its object form and a PageBreak XML element with BreakLocation,
 * Disabled and ResetPageNumber children. OnRead creates the object with new, not through the
 * Manager, and fills it from child elements until the PageBreak end tag. Before each value is
 * read, it stores the element's line and position in instance fields so that error reports can
 * point at the source. OnWrite writes nothing when BreakLocation is None, and it drops Disabled
 * and ResetPageNumber when their text equals false.
 */
using System;
using System.Xml;
using System.Globalization;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class PageBreakSurrogate : SurrogateBase
    {
        #region CONSTRUCTORS
        public PageBreakSurrogate(Manager manager)
            : base(manager)
        {
            ;
        }
        #endregion

        #region PROPERTIES
        public override string ElementName { get { return "PageBreak"; } }

        public override Type ObjectType { get { return typeof(PageBreak); } }
        #endregion

        #region METHODS
        /// <summary>
        /// Source position of the element most recently started by OnRead, passed to
        /// SurrogateCommon when a value is rejected.
        /// </summary>
        int _lineNumber = 0, _linePosition = 0;

        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin PageBreak surrogate OnRead");
            PageBreak pageBreak = new PageBreak();
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:

                        // The position is captured before ReadString, because ReadString moves the
                        // reader past the element.
                        _lineNumber = reader.LineNumber;
                        _linePosition = reader.LinePosition;

                        switch (reader.LocalName)
                        {
                            case "BreakLocation":

                                try
                                {
                                    // Enum.Parse here is case-sensitive, so "start" fails where
                                    // "Start" matches, and a numeric string is accepted as the
                                    // underlying value. A failure throws ArgumentException, which
                                    // is reported as an invalid data type and leaves BreakLocation
                                    // unchanged.
                                    pageBreak.BreakLocation = (BreakLocation)Enum.Parse(typeof(BreakLocation), reader.ReadString());
                                }
                                catch (ArgumentException)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                                }
                                break;
                            case "Disabled":
                                // The raw text goes through ValidateBooleanExpression together
                                // with the captured position, so both constants and expressions
                                // can be stored.
                                pageBreak.Disabled = SurrogateCommon.ValidateBooleanExpression(reader.ReadString(), "Disabled", _lineNumber, _linePosition);
                                break;
                            case "ResetPageNumber":
                                pageBreak.ResetPageNumber = SurrogateCommon.ValidateBooleanExpression(reader.ReadString(), "ResetPageNumber", _lineNumber, _linePosition);
                                break;
                            // Unknown children are skipped whole. Skip can leave the reader on the
                            // PageBreak end tag itself; the next Read would step past it, so that
                            // tag is checked here.
                            default:
                                Manager.RegisterWarning("Unexpected node for PageBreak: {0},", reader.LocalName);
                                reader.Skip();
                                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == ElementName)
                                    goto End;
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
            Manager.RegisterVerbose("End PageBreak surrogate OnRead");
            return pageBreak;
        }

        protected override void OnWrite(object pageBreakObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin PageBreak surrogate OnWrite");
            var pageBreak = pageBreakObject as PageBreak;

            if (pageBreak == null)
            {
                Manager.RegisterVerbose("PageBreak object passing in is null.");
                return;
            }
            // A break with location None writes nothing at all, so any Disabled or ResetPageNumber
            // values it holds are not written either.
            if (pageBreak.BreakLocation == BreakLocation.None)
            {
                Manager.RegisterVerbose("PageBreak object passing in is empty.");
                return;
            }

            writer.WriteStartElement("PageBreak");
            writer.WriteElementString("BreakLocation", pageBreak.BreakLocation.ToString());

            // The text of Disabled is compared with "False" without regard to case, and a false
            // value is omitted. A true value in any casing is written as "true", for example
            // "TRUE" becomes "true". Any other text, such as an expression, is written unchanged.
            string str = pageBreak.Disabled.ToString();
            if (string.Compare(str, bool.FalseString, true, CultureInfo.InvariantCulture) != 0)
            {
                if (string.Compare(str, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
                    writer.WriteElementString("Disabled", bool.TrueString.ToLowerInvariant());
                else
                    writer.WriteElementString("Disabled", pageBreak.Disabled);
            }

            // ResetPageNumber follows the same rule as Disabled: false is omitted, true is written
            // as "true", and other text is written as it is.
            str = pageBreak.ResetPageNumber.ToString();
            if (string.Compare(str, bool.FalseString, true, CultureInfo.InvariantCulture) != 0)
            {
                if (string.Compare(str, bool.TrueString, true, CultureInfo.InvariantCulture) == 0)
                    writer.WriteElementString("ResetPageNumber", bool.TrueString.ToLowerInvariant());
                else
                    writer.WriteElementString("ResetPageNumber", pageBreak.ResetPageNumber);
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End PageBreak surrogate OnWrite");
        }
        #endregion
    }
}
