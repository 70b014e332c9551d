using System;
using System.Xml;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using PageReportModel = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    ///<summary>
    /// Provides methods and properties needed to read and write defined Rdl objects.
    ///</summary>
    internal sealed class VisibilitySurrogate : SurrogateBase
    {
        ///<summary>
        /// Line number of the current Visibility element.
        ///</summary>
        private int _lineNumber;

        ///<summary>
        /// Line position of the current Visibility element.
        ///</summary>
        private int _linePosition;

        ///<summary>
        /// Provides methods and properties needed to read and write defined Rdl objects.
        ///</summary>
        ///<param name="manager">Manager instance.</param>
        public VisibilitySurrogate(Manager manager) : base(manager)
        {
        }

        /// <summary>
        /// Gets the element name that this surrogate is handling. Specifies which element this surrogate will read and write.
        /// </summary>
        ///<value>String name of element.</value>
        public override string ElementName
        {
            get { return "Visibility"; }
        }

        /// <summary>
        /// Gets the concrete Type that this surrogate is representing. Specifies what Type of object the surrogate will be expecting to Read and Write.
        /// </summary>
        ///<value>Type Visibility</value>
        public override Type ObjectType
        {
            get { return typeof (PageReportModel.Visibility); }
        }

        ///<summary>
        /// Read all the child elements of Visibility element.
        /// Returns an instantiated Visibility object.
        ///</summary>
        ///<param name="reader">Managed xml reader.</param>
        ///<returns>Instantiated Visibility object.</returns>
        protected override object OnRead(ManagedXmlReader reader)
        {
            // The reader is assumed to be on the Visibility start element; the loop consumes
            // children until the matching end element, so the caller's reader ends on that end
            // tag.
            Manager.RegisterVerbose("Begin Visibility surrogate OnRead");
            PageReportModel.Visibility visibility = new PageReportModel.Visibility();
            bool skipped = false;

            while (skipped || reader.Read())
            {
                skipped = false;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Position is captured before ReadString advances the reader, so validation
                    // errors point at the start of the Hidden element.
                    _lineNumber = reader.LineNumber;
                    _linePosition = reader.LinePosition;

                    switch (reader.LocalName)
                    {
                        case "Hidden":
                            visibility.Hidden = SurrogateCommon.ValidateBooleanExpression(reader.ReadString(),
                                                                                          "Hidden", _lineNumber,
                                                                                          _linePosition);
                            break;
                        case "ToggleItem":
                            visibility.ToggleItem = reader.ReadString();
                            break;
                        // Unknown children are logged and skipped whole, so one stray element does
                        // not stop the rest of Visibility from loading.
                        default:
                            Manager.RegisterWarning("Unexpected node for Visibility: {0},", reader.LocalName);
                            reader.Skip();
                            skipped = true;
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                {
                    break; // done with this object
                }
            }

            Manager.RegisterVerbose("End Visibility surrogate OnRead");
            return visibility;
        }

        ///<summary>
        /// Write all the child elements of Visibility element.
        ///</summary>
        ///<param name="visibilityObject">Object which will be serialized.</param>
        ///<param name="writer">Xml writer instance.</param>
        protected override void OnWrite(object visibilityObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin Visibility surrogate OnWrite");
            PageReportModel.Visibility visibility = visibilityObject as PageReportModel.Visibility;

            if (visibility == null)
            {
                Manager.RegisterVerbose("Visibility object passed in is null");
                return;
            }

            // Hidden is compared as text so that "False", "false" and "FALSE" are all treated as
            // the default.
            string hidden = visibility.Hidden.ToString();
            // A false or empty Hidden with no ToggleItem is the default state, so no element is
            // written at all; for example Hidden "False" with ToggleItem "" writes nothing.
            if (string.Compare(hidden, Boolean.FalseString, true, System.Globalization.CultureInfo.InvariantCulture) == 0 ||
                visibility.Hidden == ExpressionInfo.EmptyString)
                if (visibility.ToggleItem.Length == 0)
                    return;

            writer.WriteStartElement("Visibility");
            // A false Hidden is left out even when the element is written for a ToggleItem, since
            // false is the default.
            if (string.Compare(hidden, Boolean.FalseString, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
                // A literal true in any casing is normalised to lowercase "true"; any other text
                // is written as given, as an expression.
                if (string.Compare(hidden, Boolean.TrueString, true, System.Globalization.CultureInfo.InvariantCulture) == 0)
                    writer.WriteElementString("Hidden", "true");
                else
                    writer.WriteElementString("Hidden", (string)visibility.Hidden);
            }

            if (visibility.ToggleItem.Length > 0) writer.WriteElementString("ToggleItem", visibility.ToggleItem);
            writer.WriteEndElement();

            Manager.RegisterVerbose("End Visibility surrogate OnWrite");
        }
    }
}
