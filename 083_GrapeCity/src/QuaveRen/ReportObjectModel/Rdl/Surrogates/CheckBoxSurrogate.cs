/*
 * Turns a CheckBox element of an RDL report definition into a CheckBox object and writes such an
 * object back out as XML. OnRead creates the component through the Manager and takes its Name
 * attribute. It then walks the child elements until the closing CheckBox tag, parsing expressions,
 * enum names, lengths and integers, and it hands Style and Visibility children to the surrogates
 * the Manager looks up for them. OnWrite emits the element with a Name attribute and writes most
 * children only when they are set or differ from the Manager's defaults, again delegating Style
 * and Visibility. The two position fields are state shared across the read loop, so that parse
 * errors can name where the offending element began.
 */
using System;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    /// <summary>
    /// Surrogate class for reading and writing CheckBox objects to and
    /// from XmlReader and XmlWriter objects.
    /// </summary>
    internal sealed class CheckBoxSurrogate : SurrogateBase
    {
        #region
        /// <summary>
        /// Set from the reader just before each non-extension child element's content is read. The
        /// ReadString calls that follow move the reader on, so error reports use these saved values
        /// to point at the element's start.
        /// </summary>
        private int _lineNumber = 0;
        private int _linePosition = 0;
        #endregion

        /// <summary>
        /// Initializes a new instance of the CheckBoxSurrogate class.
        /// </summary>
        /// <param name="manager">A Manager object</param>
        public CheckBoxSurrogate(Rdl.Persistence.Manager manager)
            : base(manager)
        {
        }

        #region ISurrogate Members

        /// <summary>
        /// Name of CheckBox element tag
        /// </summary>
        public override string ElementName
        {
            get { return "CheckBox"; }
        }

        /// <summary>
        /// Type of object that this surrogate serializes.
        /// </summary>
        public override Type ObjectType
        {
            get { return typeof(CheckBox); }
        }

        /// <summary>
        /// Called to read xml and parse it into CheckBox object. Expected to be 
        /// called with XmlReader position at beginning of business object element.
        /// </summary>
        /// <param name="reader">Xml reader which contains CheckBox element tag and  attributes in it.</param>        
        /// <returns>Object representing the CheckBox element in the XML report definition.</returns>
        protected override object OnRead(Rdl.Persistence.ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin CheckBox surrogate OnRead");
            CheckBox checkBox = (CheckBox)Manager.CreateComponent(typeof(CheckBox));
            // An empty CheckBox element still returns the newly created component, with only its
            // default values and no name taken from the attributes.
            if (reader.IsEmptyElement)
                return checkBox;
            if (reader.AttributeCount > 0)
            {
                // Name also becomes the default DataElementName, so a later DataElementName child
                // overrides it. OnWrite omits DataElementName when it equals Name, which matches
                // this default.
                checkBox.Name = reader.GetAttribute("Name");
                checkBox.DataElementName = checkBox.Name;

                // Returns the reader to the element node before the child loop starts reading.
                reader.MoveToElement();
            }


            //we need to check EndElement first because the <CheckBox /> could be an empty element
            while (reader.Read())
            {
                // Text, whitespace and other non-element nodes are passed over. The loop ends only
                // at an end tag whose local name is CheckBox, or when the reader runs out of
                // input.
                if (reader.NodeType != XmlNodeType.Element)
                {
                    if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                        break;
                    continue;
                }
                // Elements in the extension namespace take this branch. Only LayerName is read
                // from it, and any other extension element is ignored without a warning.
                if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                {
                    switch (reader.LocalName)
                    {
                        case "LayerName":
                            checkBox.LayerName = reader.ReadString();
                            break;
                    }
                }
                else
                {
                    #region
                    _lineNumber = reader.LineNumber;
                    _linePosition = reader.LinePosition;
                    #endregion
                    switch (reader.LocalName)
                    {
                        case "Bookmark":
                            // Bookmark, Label, ToolTip, Checked and Text are stored as parsed
                            // expressions, not evaluated values.
                            checkBox.Bookmark = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "DataElementName":
                            checkBox.DataElementName = reader.ReadString();
                            break;
                        #region
                        case "DataElementOutput":
                            // Enum.Parse with this overload is case-sensitive and throws
                            // ArgumentException for a name that matches no member. The error is
                            // then reported with the saved position, and the assignment is
                            // skipped, so the property keeps the value it already had.
                            try
                            {
                                checkBox.DataElementOutput = (GrapeCity.QuaveRen.PageReportModel.DataElementOutput)
                                    Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.DataElementOutput), 
                                    reader.ReadString());
                            }
                            catch (ArgumentException)
                            {
                                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                            }
                            break;
                        case "DataElementStyle":
                            try
                            {
                                checkBox.DataElementStyle = (GrapeCity.QuaveRen.PageReportModel.DataElementStyle)
                                    Enum.Parse(typeof(GrapeCity.QuaveRen.PageReportModel.DataElementStyle), 
                                    reader.ReadString());
                            }
                            catch (ArgumentException)
                            {
                                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                            }
                            break;
                        #endregion
                        case "Height":
                            // Height, Left, Top and Width all go through ValidateLength with the
                            // same lower bound of 0 and upper bound of 160.
                            checkBox.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0f, 160f);
                            break;
                        case "Label":
                            checkBox.Label = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "Left":
                            checkBox.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0f, 160f);
                            break;
                        case "RepeatWith":
                            checkBox.RepeatWith = reader.ReadString();
                            break;
                        case "Style":
                            Manager.RegisterVerbose("Finding Style Surrogate");
                            // The Style surrogate's Read consumes the Style subtree. Its result is
                            // cast with as, so a non-Style return leaves Style null.
                            SurrogateBase styleSurrogate = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
                            if (styleSurrogate == null)
                                break;
                            checkBox.Style = styleSurrogate.Read(reader) as Style;
                            break;
                        case "ToolTip":
                            checkBox.ToolTip = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "Top":
                            checkBox.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0f, 160f);
                            break;
                        case "Checked":
                            // Checked is kept as an expression, so it may be a literal such as
                            // True or a formula evaluated later.
                            checkBox.Checked = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        #region
                        case "CheckAlignment":
                            try
                            {
                                // CheckAlignment is parsed by ContentAlignment member name, the
                                // same form OnWrite produces with ToString.
                                checkBox.CheckAlignment = (ContentAlignment)
                                    System.Enum.Parse(typeof(ContentAlignment), reader.ReadString());
                            }
                            catch (ArgumentException)
                            {
                                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, _lineNumber, _linePosition);
                            }
                            break;
                        #endregion
                        case "Text":
                            checkBox.Text = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "Visibility":
                            Manager.RegisterVerbose("Finding Visibility Surrogate");
                            SurrogateBase visibilitySurrogate = Manager.Surrogates.GetSurrogate("Visibility", Manager.NamespaceUri);
                            if (visibilitySurrogate == null)
                                break;
                            // Visibility is handled like Style: it is delegated to its registered
                            // surrogate, and nothing is assigned when none is found.
                            checkBox.Visibility = visibilitySurrogate.Read(reader) as Visibility;
                            break;
                        //REPORT ITEMS may optionally Have "width".
                        case "Width":
                            checkBox.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0f, 160f);
                            break;
                        //REPORT ITEMS may optionally Have "ZIndex".
                        case "ZIndex":
                            // ZIndex must parse as an integer between 0 and int.MaxValue, and the
                            // saved position is passed along for error reporting.
                            checkBox.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", 0, int.MaxValue, _lineNumber, _linePosition);
                            break;
                        default:
                            // An unknown element only raises a warning. It is not skipped, so the
                            // loop goes on to read its child nodes.
                            Manager.RegisterWarning("Unexpected node for CheckBox: {0},", reader.LocalName);
                            break;
                    }
                }
            } //while
            Manager.RegisterVerbose("End CheckBox surrogate OnRead");
            return checkBox;
        } //OnRead

        /// <summary>
        /// Called to write CheckBox object in an XML from an instance of the CheckBox object.
        /// </summary>
        /// <param name="checkBoxObject">CheckBox object to be written.</param>
        /// <param name="writer">XML writer object used to write the XML element of CheckBox object.</param>
        protected override void OnWrite(object checkBoxObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin CheckBox Surrogate OnWrite");
            CheckBox checkBox = checkBoxObject as CheckBox;
            // A CheckBox with an empty name is not written at all, the same as a null object, and
            // both cases log the same verbose message.
            if (checkBox == null || checkBox.Name.Length == 0)
            {
                Manager.RegisterVerbose("CheckBox object passed in is null");
                return;
            }


            // The children below mostly appear only when set or non-default. Sizes and positions
            // are written only when the item is not cell-located and the length is defined and
            // valid. Left and Top are also left out when they are zero twips, so a box at the
            // origin writes neither, while Height and Width have no such zero check.
            writer.WriteStartElement("CheckBox");
            writer.WriteAttributeString("Name", checkBox.Name);

            // A null expression or ExpressionInfo.EmptyString counts as no bookmark. Otherwise the
            // string cast writes the expression text.
            if (checkBox.Bookmark != (ExpressionInfo)null && checkBox.Bookmark != ExpressionInfo.EmptyString)
                writer.WriteElementString("Bookmark", (string)checkBox.Bookmark);

            // DataElementName is written only when it is non-empty and differs from Name, because
            // OnRead fills it from Name by default.
            if (checkBox.DataElementName.Length > 0 && checkBox.DataElementName != checkBox.Name)
                writer.WriteElementString("DataElementName", checkBox.DataElementName);

            #region
            // The data element settings are compared against Manager.Defaults, so values equal to
            // the defaults leave no element in the output.
            if (checkBox.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
                writer.WriteElementString("DataElementOutput", checkBox.DataElementOutput.ToString());

            if (checkBox.DataElementStyle != Manager.Defaults.DataElementStyleDefault)
                writer.WriteElementString("DataElementStyle", checkBox.DataElementStyle.ToString());
            #endregion
            //The IsCellLocated check: we do not want to write out Height for RdlDesigner
            //but in case of SaveAsPageRdlx we would want to do this
            #region
            if ((!SurrogateBase.IsCellLocated(checkBox)) && !checkBox.Height.IsUndefined && checkBox.Height.IsValid)
                writer.WriteElementString("Height", (string)checkBox.Height);
            #endregion
            if (checkBox.Label != (ExpressionInfo)null && checkBox.Label != ExpressionInfo.EmptyString)
                writer.WriteElementString("Label", (string)checkBox.Label);
            //The IsCellLocated check: we do not want to write out Left for RdlDesigner
            //but in case of SaveAsPageRdlx we would want to do this
            #region
            if ((!SurrogateBase.IsCellLocated(checkBox)) && !checkBox.Left.IsUndefined && checkBox.Left.IsValid && checkBox.Left.ToTwips() != 0f)
                writer.WriteElementString("Left", (string)checkBox.Left);
            #endregion
            if (checkBox.RepeatWith.Length > 0)
                writer.WriteElementString("RepeatWith", checkBox.RepeatWith);

            Manager.RegisterVerbose("Finding Style Surrogate");

            // Style output is delegated to the registered Style surrogate. Nothing is written for
            // it when no surrogate is found.
            SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Style", this.NamespaceURI);
            if (surrogate != null)
            {
                Manager.RegisterVerbose("Returned Style Surrogate");
                surrogate.Write(checkBox.Style, writer);
            }

            if (checkBox.ToolTip != (ExpressionInfo)null && checkBox.ToolTip != ExpressionInfo.EmptyString)
                writer.WriteElementString("ToolTip", (string)checkBox.ToolTip);
            //The IsCellLocated check: we do not want to write out Top for RdlDesigner
            //but in case of SaveAsPageRdlx we would want to do this
            #region
            if ((!SurrogateBase.IsCellLocated(checkBox)) && !checkBox.Top.IsUndefined && checkBox.Top.IsValid && checkBox.Top.ToTwips() != 0f)
                writer.WriteElementString("Top", (string)checkBox.Top);
            #endregion
            // Checked is left out when it is empty or when its text equals False in any letter
            // case. For example, "false" and "FALSE" are dropped, while "True" or a formula is
            // written.
            if (checkBox.Checked != ExpressionInfo.EmptyString && !string.Equals((string)checkBox.Checked, Boolean.FalseString, StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("Checked", (string)checkBox.Checked);
            #region
            // The alignment is written by member name only when it differs from the Manager's
            // default.
            if (checkBox.CheckAlignment != Manager.Defaults.CheckAlignment)
                writer.WriteElementString("CheckAlignment", checkBox.CheckAlignment.ToString());
            #endregion
            // Text is always written, as an empty element when the expression is empty.
            if (checkBox.Text != ExpressionInfo.EmptyString)
                writer.WriteElementString("Text", (string)checkBox.Text);
            else
                writer.WriteElementString("Text", string.Empty);

            Manager.RegisterVerbose("Finding Visibility Surrogate");
            // Visibility is delegated the same way as Style, after Style and the position and
            // content elements have been written.
            surrogate = Manager.Surrogates.GetSurrogate("Visibility", NamespaceURI);
            if (surrogate != null)
            {
                Manager.RegisterVerbose("Returned Visibility Surrogate");
                surrogate.Write(checkBox.Visibility, writer);
            }
            //The IsCellLocated check: we do not want to write out Width for RdlDesigner
            //but in case of SaveAsPageRdlx we would want to do this
            #region
            if ((!SurrogateBase.IsCellLocated(checkBox)) && !checkBox.Width.IsUndefined && checkBox.Width.IsValid)
                writer.WriteElementString("Width", (string)checkBox.Width);
            #endregion
            #region
            // XmlConvert writes the integer in a culture-independent form, which ValidateInteger
            // parses back on read.
            if (checkBox.ZIndex != Manager.Defaults.ZIndexDefault)
                writer.WriteElementString("ZIndex", System.Xml.XmlConvert.ToString(checkBox.ZIndex));
            // LayerName is left out when it is null, empty or "default" in any letter case.
            // Otherwise it is written with the dd prefix in the RdlExtension namespace.
            if (!String.IsNullOrEmpty(checkBox.LayerName) && !String.Equals(checkBox.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), checkBox.LayerName);
            #endregion

            // Closes the CheckBox element opened above. It is reached only when the start element
            // was written.
            writer.WriteEndElement();
            Manager.RegisterVerbose("End CheckBox Surrogate OnWrite");
        } //Write
        #endregion
    } //class CheckBoxSurrogate 
} //namespace
