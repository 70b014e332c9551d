/*
 * Converts DrawingML element data between the XML read and write managers of an XLSX part manager
 * and the CT_ model objects used by the Excel serializer. The readers walk the attributes of the
 * element the read manager is positioned on. They resolve each name through the document manager
 * into the strict qualified form the switch compares against, parse known names into local
 * temporaries, and build the CT_ object once the loop ends; unknown attributes are ignored. The
 * writers open an element with the caller's name under the DrawingML main prefix and emit
 * attributes from the instance, usually skipping nullable values that are unset. Percentage types
 * are read and written with the document's conformance class, because their text form depends on
 * it. Every method is static and keeps no state, so the caller must position the reader or own the
 * surrounding write sequence.
 */
using System;
using Infragistics.Documents.OfficeOpenXml.Core.PartManagers;
using Infragistics.Documents.OfficeOpenXml.Core;
using System.Globalization;
using Infragistics.Documents.OfficeOpenXml.Core.NamespaceDefinitions;
using Infragistics.Documents.OfficeOpenXml.Core.DrawingML;
namespace Infragistics.Documents.Excel.Serialization.XLSX.DML
{
    /// <summary>
    /// Stateless holder of the DrawingML attribute readers and element writers; nothing in it is
    /// instantiated or cached, so the methods can be called in any order from any part manager that
    /// has a read or write manager ready.
    /// </summary>
    internal class DMLUtils
    {
        #region Source

        /// <summary>
        /// Being a const, its value is copied into callers at compile time; the methods below pass
        /// ST_XmlNamespacePrefixes.DrawingMLMain directly rather than this field, so both must name
        /// the same prefix.
        /// </summary>
        public const string NamespacePrefix = ST_XmlNamespacePrefixes.DrawingMLMain;

        #endregion //Source

        #region Read_CT_PositivePercentage

        
        /// <summary>
        /// Reads only the val attribute of the current element and does not advance the reader. If
        /// val is absent, the result holds a default-constructed ST_PositivePercentage rather than
        /// null, because the field is a non-nullable struct.
        /// </summary>
        public static CT_PositivePercentage Read_CT_PositivePercentage(XmlPartManagerBase pm)
        {
            ST_PositivePercentage tempProperty = new ST_PositivePercentage();
            // The conformance class is fetched once, before the loop, because
            // ST_PositivePercentage.Parse needs it to know which text form the value uses.
            ST_ConformanceClass conformance = SerializationUtils.GetConformance(pm);
            // Iterating CurrentElementAttributes reads the attributes of whichever element the
            // read manager is currently on, so the caller must invoke this while that element is
            // current.
            foreach (AttributeValue attribute in pm.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                // Resolving through the document manager lets one set of ST_CommonElementNames
                // constants match the attribute regardless of how the document qualified it; any
                // name that resolves to something else falls through the switch untouched.
                string attributeLocalName = attributeName.GetStrictQualifiedName(pm.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Val:
                        // A second val, if one appeared, would overwrite this one, since the loop
                        // keeps the last match.
                        tempProperty = ST_PositivePercentage.Parse(attribute.Value, conformance);
                        break;
                }
            }
            // A new CT_PositivePercentage is built on every call; the parsed struct is copied into
            // it by value.
            return new CT_PositivePercentage { Value = tempProperty };
        }
        #endregion //Read_CT_PositivePercentage

        #region Write_CT_PositivePercentage

        /// <summary>
        /// Writes a complete element with start, val attribute and end, and writes nothing when
        /// instance is null. This lets callers pass optional properties straight through without
        /// checking them.
        /// </summary>
        public static void Write_CT_PositivePercentage(XmlPartManagerBase partManager, CT_PositivePercentage instance, string elementName)
        {
            if (instance == null) return;
            
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            // write out the attributes
            string attributeName = ST_CommonElementNames.Val;
            // The value is formatted by the struct's parameterless ToString, unlike the
            // fixed-percentage writer below, which passes the document's conformance explicitly.
            string value = instance.Value.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            
            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion //Write_CT_PositivePercentage

        #region Write_CT_StyleMatrixReference

        /// <summary>
        /// Emits the start element and the idx attribute of a style matrix reference and returns on
        /// a null instance. Any child content and the element end are left to the code that calls
        /// it.
        /// </summary>
        public static void Write_CT_StyleMatrixReference(XmlPartManagerBase partManager, CT_StyleMatrixReference instance, string elementName)
        {
            if (instance == null)
                return;
            
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);
            //write out the attributes
            string attributeName = ST_CommonElementNames.Idx;
            // Formatting with the invariant culture keeps the integer free of culture-specific
            // signs or digit grouping, so the idx text does not change with the thread culture.
            string value = instance.Idx.ToString(CultureInfo.InvariantCulture);
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
        }

        #endregion //Write_CT_StyleMatrixReference

        #region Read_CT_PositiveFixedPercentage

        /// <summary>
        /// Reads the val attribute of a positive fixed percentage from the current element. The
        /// pattern matches Read_CT_PositivePercentage: a missing val yields the default struct, and
        /// the conformance class is read before the loop.
        /// </summary>
        public static CT_PositiveFixedPercentage Read_CT_PositiveFixedPercentage(XmlPartManagerBase pm)
        {
            ST_PositiveFixedPercentage tempProperty = new ST_PositiveFixedPercentage();
            ST_ConformanceClass conformance = SerializationUtils.GetConformance(pm);
            foreach (AttributeValue attribute in ((XmlPartManagerBase)pm).XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(pm.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Val:
                        // Parse takes the conformance class, so the same text may be read
                        // differently in a strict document than in a transitional one.
                        tempProperty = ST_PositiveFixedPercentage.Parse(attribute.Value, conformance);
                        break;
                }
            }
            return new CT_PositiveFixedPercentage() { Value = tempProperty };
        }

        #endregion //Read_CT_PositiveFixedPercentage

        #region Write_CT_PositiveFixedPercentage

        /// <summary>
        /// Null instances produce no output. Otherwise one self-contained element with a single val
        /// attribute is written.
        /// </summary>
        public static void Write_CT_PositiveFixedPercentage(XmlPartManagerBase partManager, CT_PositiveFixedPercentage instance, string elementName)
        {
            if (instance == null) return;
            
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);
            // write out the attributes
            string attributeName = ST_CommonElementNames.Val;
            // Conformance comes straight from the document manager here, while Write_CT_Percentage
            // obtains it through SerializationUtils.GetConformance; both feed the ToString
            // overload that picks the text form.
            string value = instance.Value.ToString(partManager.DocumentManager.Conformance);
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion //Write_CT_PositiveFixedPercentage

        #region Read_CT_FixedPercentage

        /// <summary>
        /// Reads the val attribute of a fixed percentage. The same attribute loop and
        /// default-on-missing behaviour as the other percentage readers apply.
        /// </summary>
        public static CT_FixedPercentage Read_CT_FixedPercentage(XmlPartManagerBase pm)
        {
            ST_FixedPercentage tempProperty = new ST_FixedPercentage();
            ST_ConformanceClass conformance = SerializationUtils.GetConformance(pm);
            foreach (AttributeValue attribute in pm.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(pm.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Val:
                        // The conformance-aware Parse is used so the value is read in the form the
                        // document's conformance class calls for.
                        tempProperty = ST_FixedPercentage.Parse(attribute.Value, conformance);
                        break;
                }
            }
            return new CT_FixedPercentage() { Value = tempProperty };
        }

        #endregion //Read_CT_FixedPercentage

        #region Write_CT_FixedPercentage

        /// <summary>
        /// Writes a fixed-percentage element, or nothing on null. The value goes through the
        /// parameterless ToString, with no conformance argument.
        /// </summary>
        public static void Write_CT_FixedPercentage(XmlPartManagerBase partManager, CT_FixedPercentage instance, string elementName)
        {
            if (instance == null) return;
            
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);
            // write out the attributes
            string attributeName = ST_CommonElementNames.Val;
            string value = instance.Value.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion //Write_CT_FixedPercentage

        #region Read_CT_Percentage

        /// <summary>
        /// Reads the val attribute of a general percentage. Read_CT_RelativeRect and
        /// Read_CT_TileInfoProperties also rely on ST_Percentage.Parse with the conformance class,
        /// so any change to the parsing rules affects all three.
        /// </summary>
        public static CT_Percentage Read_CT_Percentage(XmlPartManagerBase pm)
        {
            ST_Percentage tempProperty = new ST_Percentage();
            ST_ConformanceClass conformance = SerializationUtils.GetConformance(pm);
            foreach (AttributeValue attribute in pm.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(pm.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Val:
                        // If the attribute text does not fit the format expected for this
                        // conformance, whatever Parse does on bad input propagates out of this
                        // method unchanged, since there is no catch here.
                        tempProperty = ST_Percentage.Parse(attribute.Value, conformance);
                        break;
                }
            }
            return new CT_Percentage() { Value = tempProperty };
        }

        #endregion //Read_CT_Percentage

        #region Write_CT_Percentage

        /// <summary>
        /// Writes a percentage element with its val attribute, and nothing on a null instance.
        /// </summary>
        public static void Write_CT_Percentage(XmlPartManagerBase partManager, CT_Percentage instance, string elementName)
        {
            if (instance == null)
                return;

            //We need conformance since ST_Percentage is EitherRangeOrPositiveFixedPercentage and the format for strict is ##%
            ST_ConformanceClass conf = SerializationUtils.GetConformance(partManager);

            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);
            // write out the attributes
            string attributeName = ST_CommonElementNames.Val;
            // Passing conf makes the written text follow the document's conformance, which keeps
            // it in step with the conformance-aware parse in Read_CT_Percentage.
            string value = instance.Value.ToString(conf);
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion //Write_CT_Percentage

        #region Read_CT_PositiveFixedAngle

        /// <summary>
        /// Reads the val attribute of a positive fixed angle. Angles are parsed without a
        /// conformance class, so the same text is accepted for any document.
        /// </summary>
        public static CT_PositiveFixedAngle Read_CT_PositiveFixedAngle(XmlPartManagerBase pm)
        {
            ST_PositiveFixedAngle tempProperty = new ST_PositiveFixedAngle();
            foreach (AttributeValue attribute in ((XmlPartManagerBase)pm).XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(pm.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Val:
                        // The result is whatever ST_PositiveFixedAngle.Parse returns; with no val
                        // attribute, the default struct is kept.
                        tempProperty = ST_PositiveFixedAngle.Parse(attribute.Value);
                        break;
                }
            }
            return new CT_PositiveFixedAngle() { Value = tempProperty };
        }

        #endregion //Read_CT_PositiveFixedAngle

        #region Write_CT_PositiveFixedAngle

        /// <summary>
        /// Writes a positive fixed angle element, or nothing on null. The attribute name comes from
        /// the CT_ type's own constant instead of ST_CommonElementNames.
        /// </summary>
        public static void Write_CT_PositiveFixedAngle(XmlPartManagerBase partManager, CT_PositiveFixedAngle instance, string elementName)
        {
            if (instance == null) 
                return;

            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);
            // write out the attributes
            string attributeName = CT_PositiveFixedAngle.STR_Val; // "val";
            string value = instance.Value.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion //Write_CT_PositiveFixedAngle

        #region Read_CT_Angle

        /// <summary>
        /// Reads the val attribute of an angle, the signed counterpart of
        /// Read_CT_PositiveFixedAngle, with the same default-on-missing rule and no conformance
        /// argument.
        /// </summary>
        public static CT_Angle Read_CT_Angle(XmlPartManagerBase pm)
        {
            ST_Angle tempProperty = new ST_Angle();
            foreach (AttributeValue attribute in pm.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(pm.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Val:
                        tempProperty = ST_Angle.Parse(attribute.Value);
                        break;
                }
            }
            return new CT_Angle { Value = tempProperty };
        }
        #endregion //Read_CT_Angle

        #region Write_CT_Angle

        /// <summary>
        /// The whole write is wrapped in a non-null check instead of an early return; the effect is
        /// the same, because a null instance writes nothing.
        /// </summary>
        public static void Write_CT_Angle(XmlPartManagerBase partManager, CT_Angle instance, string elementName)
        {
            if (instance != null)
            {
                
                partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);
                // write out the attributes
                string attributeName = CT_Angle.STR_Val;// "val";
                string value = instance.Value.ToString();
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
                partManager.XmlWriteManager.WriteEndElement();
            }
        }
        #endregion //Write_CT_Angle

        #region Read_CT_TextFont

        /// <summary>
        /// Unlike the attribute-loop readers, this hands the work to
        /// DrawingMLMain.ReadCT_TextFontElement, which fills the ref locals. The element name is
        /// passed on so that method knows which element it is reading.
        /// </summary>
        public static CT_TextFont Read_CT_TextFont(XmlPartManagerBase pm, string elementName)
        {
            
            
                // Every local starts as null, so any field the delegated reader leaves unset stays
                // null in the result and is later skipped by Write_CT_TextFont.
                ST_Panose tempST_Panose = null;
                sbyte? tempSbyte1 = null;
                sbyte? tempSbyte2 = null;
                
                string tempTypeface = null;
                // The order of the ref arguments decides the mapping: the third ref lands in
                // tempSbyte1, which becomes PitchFamily, and the fourth lands in tempSbyte2, which
                // becomes Charset. Swapping them here would silently exchange the two font
                // properties.
                DrawingMLMain.ReadCT_TextFontElement(pm, elementName, ref tempTypeface, ref tempST_Panose, ref tempSbyte1, ref tempSbyte2, true);
                return new CT_TextFont { Charset = tempSbyte2, Panose = tempST_Panose, PitchFamily = tempSbyte1, Typeface = tempTypeface };
            
        }
        #endregion //Read_CT_ TextFont

        #region Read_CT_Hyperlink

        /// <summary>
        /// Reads the hyperlink attributes of the current element. The elementName parameter is not
        /// used; string attributes are kept verbatim and the three flags are parsed as on/off
        /// values.
        /// </summary>
        public static CT_Hyperlink Read_CT_Hyperlink(XmlPartManagerBase pm, string elementName)
        {
            string tempStr = null;
            bool? tempBool1 = null;
            bool? tempBool2 = null;
            bool? tempBool3 = null;
            string tempStr2 = null;
            string tempStr3 = null;
            string tempStr4 = null;
            string tempStr5 = null;
            // Each local is null until its attribute is found, so absent attributes stay null. The
            // writer then omits them instead of writing defaults.
            foreach (AttributeValue attribute in ((XmlPartManagerBase)pm).XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(pm.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Action:
                        tempStr = attribute.Value;
                        break;
                    case ST_CommonElementNames.EndSnd:
                        // The three flags share ST_OnOff.ParseBool, so they accept whatever on/off
                        // spellings that parser accepts.
                        tempBool1 = ST_OnOff.ParseBool(attribute.Value);
                        break;
                    case ST_CommonElementNames.HighlightClick:
                        tempBool2 = ST_OnOff.ParseBool(attribute.Value);
                        break;
                    case ST_CommonElementNames.History:
                        tempBool3 = ST_OnOff.ParseBool(attribute.Value);
                        break;
                    case ST_CommonElementNames.Id:
                        tempStr2 = attribute.Value;
                        break;
                    case ST_CommonElementNames.InvalidUrl:
                        tempStr3 = attribute.Value;
                        break;
                    case ST_CommonElementNames.TgtFrame:
                        tempStr4 = attribute.Value;
                        break;
                    case ST_CommonElementNames.Tooltip:
                        tempStr5 = attribute.Value;
                        break;
                }
            }
            // The id attribute is stored as the raw string. Any lookup it needs happens elsewhere.
            return new CT_Hyperlink { Action = tempStr, EndSnd = tempBool1, HighlightClick = tempBool2, History = tempBool3, Id = tempStr2, InvalidUrl = tempStr3, TgtFrame = tempStr4, Tooltip = tempStr5 };
        }
        #endregion //Read_CT_ Hyperlink

        #region Read_CT_RelativeRect

        /// <summary>
        /// Reads the b, l, r and t percentage edges of a relative rectangle. Each edge is a
        /// non-nullable struct initialised to its default, so a missing edge becomes the default
        /// percentage rather than being marked absent.
        /// </summary>
        public static CT_RelativeRect Read_CT_RelativeRect(XmlPartManagerBase pm)
        {
            ST_Percentage tempSTPerc = new ST_Percentage();
            ST_Percentage tempST_Perc1 = new ST_Percentage();
            ST_Percentage tempST_Perc2 = new ST_Percentage();
            ST_Percentage tempST_Perc3 = new ST_Percentage();
            ST_ConformanceClass conformance = SerializationUtils.GetConformance(pm);
            foreach (AttributeValue attribute in ((XmlPartManagerBase)pm).XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(pm.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.B:
                        // The temporary names carry no meaning: tempSTPerc holds b, tempST_Perc1
                        // holds l, tempST_Perc2 holds r and tempST_Perc3 holds t, matching the
                        // initializer at the return.
                        tempSTPerc = ST_Percentage.Parse(attribute.Value, conformance);
                        break;
                    case ST_CommonElementNames.L:
                        tempST_Perc1 = ST_Percentage.Parse(attribute.Value, conformance);
                        break;
                    case ST_CommonElementNames.R:
                        tempST_Perc2 = ST_Percentage.Parse(attribute.Value, conformance);
                        break;
                    case ST_CommonElementNames.T:
                        tempST_Perc3 = ST_Percentage.Parse(attribute.Value, conformance);
                        break;
                }
            }
            // Because the edges are never null, Write_CT_RelativeRect later writes all four
            // attributes even if the source element had none.
            return new CT_RelativeRect { B = tempSTPerc, L = tempST_Perc1, R = tempST_Perc2, T = tempST_Perc3 };
        }
        #endregion //Read_CT_ RelativeRect

        #region Read_CT_TileInfoProperties

        /// <summary>
        /// Reads tile settings where every field is nullable, so the object records which
        /// attributes were present; Write_CT_TileInfoProperties writes back only those.
        /// </summary>
        public static CT_TileInfoProperties Read_CT_TileInfoProperties(XmlPartManagerBase pm)
        {
            ST_RectAlignment? tempAlignment = null;
            ST_TileFlipMode? tempTileFlipMode = null;
            ST_Percentage? tempPerc1 = null;
            ST_Percentage? tempPerc2 = null;
            ST_Coordinate? tempCoord1 = null;
            ST_Coordinate? tempCoord2 = null;
            ST_ConformanceClass conformance = SerializationUtils.GetConformance(pm);

            foreach (AttributeValue attribute in ((XmlPartManagerBase)pm).XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(pm.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Algn:
                        // Alignment and flip are enum attributes parsed by name. The second
                        // argument gives the parser tl and none as the default value for each
                        // enum.
                        tempAlignment = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_RectAlignment>(attribute.Value, ST_RectAlignment.tl);
                        break;
                    case ST_CommonElementNames.Flip:
                        tempTileFlipMode = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_TileFlipMode>(attribute.Value, ST_TileFlipMode.none);
                        break;
                    case ST_CommonElementNames.Sx:
                        // Scale factors sx and sy go through the conformance-aware percentage
                        // parser, while the offsets tx and ty below use ST_Coordinate.Parse, which
                        // takes no conformance.
                        tempPerc1 = ST_Percentage.Parse(attribute.Value, conformance);
                        break;
                    case ST_CommonElementNames.Sy:
                        tempPerc2 = ST_Percentage.Parse(attribute.Value, conformance);
                        break;
                    case ST_CommonElementNames.Tx:
                        tempCoord1 = ST_Coordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.Ty:
                        tempCoord2 = ST_Coordinate.Parse(attribute.Value);
                        break;
                }
            }
            // Algn and Flip are nullable enums, so a present attribute parsed to its default is
            // still kept apart from one that was missing.
            return new CT_TileInfoProperties { Algn = tempAlignment, Flip = tempTileFlipMode, Sx = tempPerc1, Sy = tempPerc2, Tx = tempCoord1, Ty = tempCoord2 };
        }
        #endregion //Read_CT_ TileInfoProperties

        #region Read_CT_EmbeddedWAVAudioFile

        /// <summary>
        /// Reads the embedded-sound attributes. The embed reference is matched by its full
        /// namespaced name, not a short common-name constant, so it only matches when the resolved
        /// attribute name equals that full string.
        /// </summary>
        public static CT_EmbeddedWAVAudioFile Read_CT_EmbeddedWAVAudioFile(XmlPartManagerBase partManager)
        {
            bool? tempBool = null;
            string tempStr = null;
            string tempStr2 = null;

            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.BuiltIn:
                        // builtIn is kept as a nullable bool, so a missing attribute stays
                        // distinguishable from one set off.
                        tempBool = ST_OnOff.ParseBool(attribute.Value);
                        break;
                    case "http://purl.oclc.org/ooxml/officeDocument/relationships/embed":
                        tempStr = attribute.Value;
                        break;
                    case ST_CommonElementNames.Name:
                        tempStr2 = attribute.Value;
                        break;
                }
            }
            return new CT_EmbeddedWAVAudioFile { BuiltIn = tempBool, Embed = tempStr, Name = tempStr2 };
        }
        #endregion //Read_CT_EmbeddedWAVAudioFile

        #region Read_CT_LineEndProperties

        /// <summary>
        /// Reads the len, type and w attributes of a line end. Each is nullable and is left null
        /// when absent.
        /// </summary>
        public static CT_LineEndProperties Read_CT_LineEndProperties(XmlPartManagerBase partManager)
        {
            ST_LineEndLength? tempLength = null;
            ST_LineEndType? tempType = null;
            ST_LineEndWidth? tempWidth = null;

            foreach (AttributeValue attribute in ((XmlPartManagerBase)partManager).XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Len:
                        // The enum values passed as the second argument are sm, none and sm; they
                        // are given to the parser as defaults and are not stored unless the
                        // attribute is present.
                        tempLength = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_LineEndLength>(attribute.Value, ST_LineEndLength.sm);
                        break;
                    case ST_CommonElementNames.Type:
                        tempType = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_LineEndType>(attribute.Value, ST_LineEndType.none);
                        break;
                    case ST_CommonElementNames.W:
                        tempWidth = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_LineEndWidth>(attribute.Value, ST_LineEndWidth.sm);
                        break;
                }
            }
            return new CT_LineEndProperties { Len = tempLength, Type = tempType, W = tempWidth };
        }
        #endregion //Read_CT_LineEndProperties

        #region Read_CT_LineJoinMiterProperties

        /// <summary>
        /// Reads the lim attribute of a miter join. The value stays null when lim is missing, so
        /// Write_CT_LineJoinMiterProperties can emit an empty element in that case.
        /// </summary>
        public static CT_LineJoinMiterProperties Read_CT_LineJoinMiterProperties(XmlPartManagerBase partManager)
        {
            ST_PositivePercentage? tempST_PositivePerc = null;
            ST_ConformanceClass conformance = SerializationUtils.GetConformance(partManager);

            foreach (AttributeValue attribute in ((XmlPartManagerBase)partManager).XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Lim:
                        // The limit is a positive percentage parsed with the conformance class
                        // read before the loop.
                        tempST_PositivePerc = ST_PositivePercentage.Parse(attribute.Value, conformance);
                        break;
                }
            }
            return new CT_LineJoinMiterProperties { Lim = tempST_PositivePerc };
        }
        #endregion //Read_CT_LineJoinMiterProperties

        #region Read_CT_PresetLineDashProperties

        /// <summary>
        /// Reads the preset dash style from val. The value is nullable and stays null if val is
        /// absent.
        /// </summary>
        public static CT_PresetLineDashProperties Read_CT_PresetLineDashProperties(XmlPartManagerBase partManager)
        {
            ST_PresetLineDashVal? voilet = null;
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Val:
                        // solid is passed to the enum parser as the default value for this
                        // attribute.
                        voilet = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_PresetLineDashVal>(attribute.Value, ST_PresetLineDashVal.solid);
                        break;
                }
            }
            return new CT_PresetLineDashProperties { Val = voilet };
        }
        #endregion //Read_CT_ PresetLineDashProperties

        #region Read_CT_DashStop

        /// <summary>
        /// Reads one dash stop: d is the dash length and sp the space length, both positive
        /// percentages. Missing values fall back to the default struct, never null.
        /// </summary>
        public static CT_DashStop Read_CT_DashStop(XmlPartManagerBase partManager)
        {
            ST_PositivePercentage tempD = new ST_PositivePercentage();
            ST_PositivePercentage tempSp = new ST_PositivePercentage();
            ST_ConformanceClass conformance = SerializationUtils.GetConformance(partManager);

            foreach (AttributeValue attribute in ((XmlPartManagerBase)partManager).XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.D:
                        // Both values use the same conformance-aware parser, so d and sp always
                        // share one text form within a document.
                        tempD = ST_PositivePercentage.Parse(attribute.Value, conformance);
                        break;
                    case ST_CommonElementNames.Sp:
                        tempSp = ST_PositivePercentage.Parse(attribute.Value, conformance);
                        break;
                }
            }
            return new CT_DashStop { D = tempD, Sp = tempSp };
        }
        #endregion //Read_CT_DashStop

        #region Read_CT_PresetGeometry2D

        /// <summary>
        /// Reads the prst attribute naming a preset shape geometry. Any child content is not read
        /// here.
        /// </summary>
        public static CT_PresetGeometry2D Read_CT_PresetGeometry2D(XmlPartManagerBase partManager)
        {
            // Starts from the default ST_ShapeType, so a missing prst yields the enum's default
            // member; line is only the value passed to the parser.
            ST_ShapeType predefined = new ST_ShapeType();
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Prst:
                        predefined = XmlNamespaceDefinitionBase.ParseAttributeEnumValue<ST_ShapeType>(attribute.Value, ST_ShapeType.line);
                        break;
                }
            }
            return new CT_PresetGeometry2D { Prst = predefined };
        }
        #endregion //Read_CT_PresetGeometry2D
        

        #region Read_CT_Transform2D

        /// <summary>
        /// Reads flipH, flipV and rot into nullable fields. A transform with no attributes yields
        /// an object whose three properties are all null.
        /// </summary>
        public static CT_Transform2D Read_CT_Transform2D(XmlPartManagerBase partManager)
        {
            bool? tempFlipHorizontal = null;
            bool? tempFlipVertical = null;
            ST_Angle? tempRotation = null;
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.FlipH:
                        tempFlipHorizontal = ST_OnOff.ParseBool(attribute.Value);
                        break;
                    case ST_CommonElementNames.FlipV:
                        tempFlipVertical = ST_OnOff.ParseBool(attribute.Value);
                        break;
                    case ST_CommonElementNames.Rot:
                        // Rotation is parsed as a signed ST_Angle without conformance, matching
                        // Read_CT_Angle.
                        tempRotation = ST_Angle.Parse(attribute.Value);
                        break;
                }
            }
            return new CT_Transform2D { HorizontalFlip = tempFlipHorizontal, VerticalFlip = tempFlipVertical, Rotation = tempRotation };
        }
        #endregion //Read_CT_Transform2D

        #region Read_CT_GeomRect

        /// <summary>
        /// Reads the four edges of a shape text rectangle as adjustable coordinates. Any edge that
        /// is missing stays at the default ST_AdjCoordinate.
        /// </summary>
        public static CT_GeomRect Read_CT_GeomRect(XmlPartManagerBase partManager)
        {
            ST_AdjCoordinate tempAdjCoord = new ST_AdjCoordinate();
            ST_AdjCoordinate tempAdjCoord1 = new ST_AdjCoordinate();
            ST_AdjCoordinate tempAdjCoord2 = new ST_AdjCoordinate();
            ST_AdjCoordinate tempAdjCoord3 = new ST_AdjCoordinate();
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.B:
                        // ST_AdjCoordinate.Parse receives the raw attribute text; as in
                        // Read_CT_RelativeRect, the local names are positional, and the return
                        // maps them to b, l, r and t.
                        tempAdjCoord = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.L:
                        tempAdjCoord1 = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.R:
                        tempAdjCoord2 = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.T:
                        tempAdjCoord3 = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                }
            }
            return new CT_GeomRect { B = tempAdjCoord, L = tempAdjCoord1, R = tempAdjCoord2, T = tempAdjCoord3 };
        }
        #endregion //Read_CT_GeomRect

        #region Read_CT_ConnectionSite

        /// <summary>
        /// Reads the ang attribute of a connection site as an adjustable angle. The position child
        /// of the element is not read here.
        /// </summary>
        public static CT_ConnectionSite Read_CT_ConnectionSite(XmlPartManagerBase partManager)
        {
            ST_AdjAngle tempAdjAngle = new ST_AdjAngle();
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.Ang:
                        tempAdjAngle = ST_AdjAngle.Parse(attribute.Value);
                        break;
                }
            }
            return new CT_ConnectionSite { Ang = tempAdjAngle };
        }
        #endregion //Read_CT_ConnectionSite

        #region Read_CT_AdjPoint2D

        /// <summary>
        /// Reads the x and y attributes of a point whose coordinates are adjustable. Each axis
        /// falls back to the default ST_AdjCoordinate when missing.
        /// </summary>
        public static CT_AdjPoint2D Read_CT_AdjPoint2D(XmlPartManagerBase partManager)
        {
            ST_AdjCoordinate tempAdjCoordinate1 = new ST_AdjCoordinate();
            ST_AdjCoordinate tempAdjCoordinate2 = new ST_AdjCoordinate();
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.X:
                        tempAdjCoordinate1 = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.Y:
                        tempAdjCoordinate2 = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                }
            }
            return new CT_AdjPoint2D { X = tempAdjCoordinate1, Y = tempAdjCoordinate2 };
        }
        #endregion //Read_CT_AdjPoint2D


        #region Read_CT_Point2D

        /// <summary>
        /// Reads plain integer x and y coordinates into longs, using 0 when an attribute is
        /// missing.
        /// </summary>
        public static CT_Point2D Read_CT_Point2D(XmlPartManagerBase partManager)
        {
            long temp_x = 0;
            long temp_y = 0;
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.X:
                        // Invariant-culture parsing makes the result independent of the thread
                        // culture: x="-914400" yields -914400 on any machine. Text such as "1.5"
                        // makes long.Parse throw FormatException, and values beyond the Int64
                        // range make it throw OverflowException; neither is caught here.
                        temp_x = long.Parse(attribute.Value, CultureInfo.InvariantCulture);
                        break;
                    case ST_CommonElementNames.Y:
                        temp_y = long.Parse(attribute.Value, CultureInfo.InvariantCulture);
                        break;
                }
            }
            return new CT_Point2D { X = temp_x, Y = temp_y };
        }

        #endregion //Read_CT_Point2D


        #region Read_CT_PositiveSize2D

        /// <summary>
        /// Reads the cx and cy extents with the same rules as Read_CT_Point2D: invariant-culture
        /// longs, 0 when missing, and exceptions from long.Parse passed on.
        /// </summary>
        public static CT_PositiveSize2D Read_CT_PositiveSize2D(XmlPartManagerBase partManager)
        {
            long temp_x = 0;
            long temp_y = 0;
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.CX:
                        temp_x = long.Parse(attribute.Value, CultureInfo.InvariantCulture);
                        break;
                    case ST_CommonElementNames.CY:
                        temp_y = long.Parse(attribute.Value, CultureInfo.InvariantCulture);
                        break;
                }
            }
            return new CT_PositiveSize2D { CX = temp_x, CY = temp_y };
        }

        #endregion //Read_CT_PositiveSize2D

        #region Save_CT_Color

        /// <summary>
        /// Writes a colour element that wraps whichever colour choices are set in instance.Group.
        /// instance.Group itself must be non-null, because its six members are read without a
        /// check.
        /// </summary>
        public static void Save_CT_Color(XmlPartManagerBase partManager, WorkbookSaveManagerExcel2007 saveManager, CT_Color_DML instance, string elementName)
        {
            if (instance == null)
                return;

            //As we need the qualified name first, a:majofont the partManager cannot write the name, so we need to call the WriteElement here;
            CT_DMLColorBase[] allColors = new CT_DMLColorBase[6]
            {
                instance.Group.HslClr,
                instance.Group.PrstClr,
                instance.Group.SchemeClr,
                instance.Group.ScrgbClr,
                instance.Group.SrgbClr,
                instance.Group.SysClr
            };

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            // The array order fixes the output order: HSL, preset, scheme, scRGB, sRGB, system. If
            // more than one choice is set, each is written in that order inside the same element.
            for (int i = 0; i < allColors.Length; i++)
            {
                CT_DMLColorBase col = allColors[i];
                // Unset choices are skipped. If all six are null, the result is an empty element
                // that opens and closes with no colour child.
                if (col != null)
                {                    
                    // Each colour writes itself through its own Save, using the shared write
                    // manager, so its output lands between the start and end written here.
                    col.Save(partManager, saveManager, writeManager);
                }
            }
            writeManager.WriteEndElement();
        }

        #endregion //Save_CT_Color

        #region Write_CT_RelativeRect

        /// <summary>
        /// Writes all four edges in the fixed order b, l, r, t, with no per-edge presence check,
        /// because the edges are non-nullable structs.
        /// </summary>
        public static void Write_CT_RelativeRect(XmlPartManagerBase partManager, CT_RelativeRect instance, string elementName)
        {
            if (instance == null)
                return;

            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = null;
            string value = null;
            attributeName = ST_CommonElementNames.B;
            // Each edge is formatted by its parameterless ToString, which passes no conformance
            // class, unlike Write_CT_Percentage.
            value = instance.B.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            attributeName = ST_CommonElementNames.L;
            value = instance.L.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            attributeName = ST_CommonElementNames.R;
            value = instance.R.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            attributeName = ST_CommonElementNames.T;
            value = instance.T.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion //Write_CT_ RelativeRect

        #region Write_CT_TileInfoProperties

        /// <summary>
        /// Writes tile settings, emitting each attribute only when its nullable field has a value.
        /// An instance with every field null still produces an empty element.
        /// </summary>
        public static void Write_CT_TileInfoProperties(XmlPartManagerBase partManager, CT_TileInfoProperties instance, string elementName)
        {
            if (instance == null)
                return;

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = null;
            string value = null;
            
            if (instance.Algn.HasValue)
            {
                attributeName = ST_CommonElementNames.Algn;
                // Enum ToString yields the member name, so ST_RectAlignment.tl is written as "tl";
                // the enum member names therefore have to match the attribute spellings exactly.
                value = instance.Algn.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.Flip.HasValue)
            {
                attributeName = ST_CommonElementNames.Flip;
                value = instance.Flip.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.Sx.HasValue)
            {
                attributeName = ST_CommonElementNames.Sx;
                // The scale percentages are formatted without a conformance class, unlike the
                // reader, which parses them with one.
                value = instance.Sx.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.Sy.HasValue)
            {
                attributeName = ST_CommonElementNames.Sy;
                value = instance.Sy.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.Tx.HasValue)
            {
                attributeName = ST_CommonElementNames.Tx;
                value = instance.Tx.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.Ty.HasValue)
            {
                attributeName = ST_CommonElementNames.Ty;
                value = instance.Ty.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }
            writeManager.WriteEndElement();
        }
        #endregion //Write_ CT_TileInfoProperties

        #region Write_CT_LineEndProperties

        /// <summary>
        /// Writes line-end len, type and w only when set. For example, an instance with only Type
        /// set to none produces a single type="none" attribute.
        /// </summary>
        public static void Write_CT_LineEndProperties(XmlPartManagerBase partManager, CT_LineEndProperties instance, string elementName)
        {
            if (instance == null)
                return;

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = null;
            string value = null;
            if (instance.Len.HasValue)
            {
                attributeName = ST_CommonElementNames.Len;
                value = instance.Len.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.Type.HasValue)
            {
                attributeName = ST_CommonElementNames.Type;
                value = instance.Type.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.W.HasValue)
            {
                attributeName = ST_CommonElementNames.W;
                value = instance.W.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }            
            writeManager.WriteEndElement();
        }
        #endregion //Write_CT_ LineEndProperties

        #region Write_CT_LineJoinMiterProperties

        /// <summary>
        /// Writes the miter element, adding lim only when a limit was read or set.
        /// </summary>
        public static void Write_CT_LineJoinMiterProperties(XmlPartManagerBase partManager, CT_LineJoinMiterProperties instance, string elementName)
        {
            if (instance == null) 
                return;

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = null;
            string value = null;
            if (instance.Lim.HasValue)
            {
                attributeName = ST_CommonElementNames.Lim;
                value = instance.Lim.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }

            writeManager.WriteEndElement();
        }
        #endregion //Write_CT_LineJoinMiterProperties

        #region Write_CT_PresetLineDashProperties

        /// <summary>
        /// Writes the preset dash element. When Val is null it produces an empty element with no
        /// val attribute.
        /// </summary>
        public static void Write_CT_PresetLineDashProperties(XmlPartManagerBase partManager, CT_PresetLineDashProperties instance, string elementName)
        {
            if (instance == null)
                return;

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = null;
            string value = null;
            if (instance.Val.HasValue)
            {
                attributeName = ST_CommonElementNames.Val;
                // The enum name is the attribute text, so ST_PresetLineDashVal.solid becomes
                // "solid".
                value = instance.Val.Value.ToString();
                writeManager.WriteAttribute(attributeName, value);
            }

            writeManager.WriteEndElement();

        }
        #endregion //Write_CT_PresetLineDashProperties

        #region Write_CT_DashStop

        /// <summary>
        /// Writes d then sp unconditionally. Both are non-nullable, so a dash stop read without
        /// attributes is written back with default values.
        /// </summary>
        public static void Write_CT_DashStop(XmlPartManagerBase partManager, CT_DashStop instance, string elementName)
        {
            if (instance == null)
                return;

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = null;
            string value = null;
            attributeName = ST_CommonElementNames.D;
            value = instance.D.ToString();
            writeManager.WriteAttribute(attributeName, value);
            attributeName = ST_CommonElementNames.Sp;
            value = instance.Sp.ToString();
            writeManager.WriteAttribute(attributeName, value);

            writeManager.WriteEndElement();
        }

        #endregion//Write_CT_DashStop

        #region Write_CT_TextFont

        /// <summary>
        /// Writes a text font element. instance must not be null, because its properties are read
        /// directly without a guard.
        /// </summary>
        public static void Write_CT_TextFont(XmlPartManagerBase partManager, string elementName, CT_TextFont instance)
        {
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            // write out the attributes
            string value = null;
            string attributeName = null;
            if (instance.Charset.HasValue)
            {
                attributeName = ST_CommonElementNames.Charset;
                // Charset is a nullable sbyte, so only values from -128 to 127 can be held; it is
                // formatted with the invariant culture so a negative sign appears in its plain
                // form.
                value = instance.Charset.Value.ToString(CultureInfo.InvariantCulture);
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.Panose != null)
            {
                attributeName = ST_CommonElementNames.Panose;
                // Panose is a reference type, so it is tested against null rather than HasValue
                // and written through its own ToString.
                value = instance.Panose.ToString();
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.PitchFamily.HasValue)
            {
                attributeName = ST_CommonElementNames.PitchFamily;
                value = instance.PitchFamily.Value.ToString();
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.Typeface != null)
            {
                attributeName = ST_CommonElementNames.Typeface;
                value = instance.Typeface;
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            partManager.XmlWriteManager.WriteEndElement();
        }

        #endregion //Write_CT_TextFont

        #region Write_CT_Hyperlink

        /// <summary>
        /// Writes the start element and hyperlink attributes for a non-null instance. Each string
        /// is written only when non-null, and the three flags go through ST_OnOff.ToString.
        /// </summary>
        public static void Write_CT_Hyperlink(XmlPartManagerBase partManager, string elementName, CT_Hyperlink instance)
        {
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            // write out the attributes
            string value = null;
            string attributeName = null;
            if (instance.Action != null)
            {
                attributeName = ST_CommonElementNames.Action;
                value = instance.Action;
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.EndSnd.HasValue)
            {
                attributeName = ST_CommonElementNames.EndSnd;
                // ST_OnOff.ToString turns the bool into the on/off text that ST_OnOff.ParseBool
                // reads back in Read_CT_Hyperlink.
                value = ST_OnOff.ToString(instance.EndSnd.Value);
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.HighlightClick.HasValue)
            {
                attributeName = ST_CommonElementNames.HighlightClick;
                value = ST_OnOff.ToString(instance.HighlightClick.Value);
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.History.HasValue)
            {
                attributeName = ST_CommonElementNames.History;
                value = ST_OnOff.ToString(instance.History.Value);
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.Id != null)
            {
                attributeName = ST_CommonElementNames.Id;
                value = instance.Id;
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.InvalidUrl != null)
            {
                attributeName = ST_CommonElementNames.InvalidUrl;
                value = instance.InvalidUrl;
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.TgtFrame != null)
            {
                attributeName = ST_CommonElementNames.TgtFrame;
                value = instance.TgtFrame;
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.Tooltip != null)
            {
                attributeName = ST_CommonElementNames.Tooltip;
                value = instance.Tooltip;
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
        }

        #endregion //Write_CT_Hyperlink

        #region Write_CT_EmbeddedWAVAudioFile

        /// <summary>
        /// Writes the embedded-sound element with builtIn, embed and name, each only when set.
        /// instance must be non-null.
        /// </summary>
        public static void Write_CT_EmbeddedWAVAudioFile(XmlPartManagerBase partManager, string elementName, CT_EmbeddedWAVAudioFile instance)
        {
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            // write out the attributes
            string value = null;
            string attributeName = null;
            if (instance.BuiltIn.HasValue)
            {
                attributeName = ST_CommonElementNames.BuiltIn;
                value = ST_OnOff.ToString(instance.BuiltIn.Value);
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.Embed != null)
            {
                // The embed attribute is written under the same full namespaced name string that
                // Read_CT_EmbeddedWAVAudioFile matches, rather than a short constant.
                attributeName = "http://purl.oclc.org/ooxml/officeDocument/relationships/embed";
                value = instance.Embed;
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.Name != null)
            {
                attributeName = ST_CommonElementNames.Name;
                value = instance.Name;
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            partManager.XmlWriteManager.WriteEndElement();
        }

        #endregion //Write_CT_ EmbeddedWAVAudioFile

        #region Write_CT_Transform2D

        /// <summary>
        /// Writes the start element and the flipH, flipV and rot attributes of a transform, each
        /// only when set. The offset and extent children are not written here.
        /// </summary>
        public static void Write_CT_Transform2D(XmlPartManagerBase partManager, string elementName, CT_Transform2D instance)
        {
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            // write out the attributes
            string value = null;
            string attributeName = null;
            if (instance.HorizontalFlip.HasValue)
            {
                attributeName = ST_CommonElementNames.FlipH;
                value = ST_OnOff.ToString(instance.HorizontalFlip.Value);
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.VerticalFlip.HasValue)
            {
                attributeName = ST_CommonElementNames.FlipV;
                value = ST_OnOff.ToString(instance.VerticalFlip.Value);
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.Rotation.HasValue)
            {
                attributeName = ST_CommonElementNames.Rot;
                // The rotation is formatted by ST_Angle's own ToString, the counterpart of
                // ST_Angle.Parse used by Read_CT_Transform2D.
                value = instance.Rotation.Value.ToString();
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
        }
        #endregion //Write_CT_Transform2D

        #region Write_CT_GeomGuide

        /// <summary>
        /// Writes a shape guide with fmla before name. Both are written unconditionally, so a null
        /// Fmla or Name is handed to WriteAttribute as is.
        /// </summary>
        public static void Write_CT_GeomGuide(XmlPartManagerBase partManager, string elementName, CT_GeomGuide instance)
        {
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            // write out the attributes
            string value = null;
            string attributeName = null;

            attributeName = ST_CommonElementNames.Fmla;
            value = instance.Fmla;
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);

            attributeName = ST_CommonElementNames.Name;
            value = instance.Name;
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion //Write_CT_GeomGuide

        #region Write_CT_PresetGeometry2D

        /// <summary>
        /// Writes the start element of a preset geometry with its prst attribute. Any children such
        /// as the adjust value list are written by the caller.
        /// </summary>
        public static void Write_CT_PresetGeometry2D(XmlPartManagerBase partManager, string elementName, CT_PresetGeometry2D instance)
        {
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            // write out the attributes
            string value = null;
            string attributeName = null;
            attributeName = ST_CommonElementNames.Prst;
            // Enum ToString gives the member name, so ST_ShapeType.line is written as "line".
            value = instance.Prst.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            
        }
        #endregion //Write_CT_PresetGeometry2D

        #region Write_CT_Path2D

        /// <summary>
        /// Writes the start element of a path and its optional attributes. extrusionOk and stroke
        /// are on/off flags, fill is an enum written by name, and h and w use their own ToString.
        /// </summary>
        public static void Write_CT_Path2D(XmlPartManagerBase partManager, string elementName, CT_Path2D instance)
        {
            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            // write out the attributes
            string value = null;
            string attributeName = null;
            if (instance.ExtrusionOk.HasValue)
            {
                attributeName = ST_CommonElementNames.ExtrusionOk;
                value = ST_OnOff.ToString(instance.ExtrusionOk.Value);
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.Fill.HasValue)
            {
                attributeName = ST_CommonElementNames.Fill;
                value = instance.Fill.Value.ToString();
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.H.HasValue)
            {
                attributeName = ST_CommonElementNames.H;
                value = instance.H.Value.ToString();
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.Stroke.HasValue)
            {
                attributeName = ST_CommonElementNames.Stroke;
                value = ST_OnOff.ToString(instance.Stroke.Value);
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
            if (instance.W.HasValue)
            {
                attributeName = ST_CommonElementNames.W;
                value = instance.W.Value.ToString();
                partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            }
        }

        #endregion //Write_CT_Path2D

        #region Write_CT_GeomRect

        /// <summary>
        /// Writes the four shape text rectangle edges in b, l, r, t order. Null instances produce
        /// no output.
        /// </summary>
        public static void Write_CT_GeomRect(XmlPartManagerBase partManager, CT_GeomRect instance, string elementName)
        {
            if (instance == null) 
                return;

            partManager.XmlWriteManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = null;
            string value = null;
            // Each edge uses ST_AdjCoordinate's instance ToString here, while the adjust-handle
            // writers call the static ST_AdjCoordinate.ToString instead.
            attributeName = ST_CommonElementNames.B;
            value = instance.B.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            attributeName = ST_CommonElementNames.L;
            value = instance.L.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            attributeName = ST_CommonElementNames.R;
            value = instance.R.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);
            attributeName = ST_CommonElementNames.T;
            value = instance.T.ToString();
            partManager.XmlWriteManager.WriteAttribute(attributeName, value);            
            partManager.XmlWriteManager.WriteEndElement();
        }
        #endregion //Write_CT_ GeomRect

        #region Write_CT_PolarAdjustHandle

        /// <summary>
        /// Writes the start element and optional attributes of a polar adjust handle. Guide
        /// references are written as names; angle and radius limits go through the static
        /// adjustable ToString helpers.
        /// </summary>
        public static void Write_CT_PolarAdjustHandle(XmlPartManagerBase partManager, CT_PolarAdjustHandle instance, string elementName)
        {
            if (instance == null)
                return;

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = null;
            string value = null;
            if (instance.GdRefAng.HasValue)
            {
                attributeName = ST_CommonElementNames.GdRefAng;
                // The first Value unwraps the nullable; the second reads the guide name's text,
                // the same string Read_CT_PolarAdjustHandle passed to the ST_GeomGuideName
                // constructor.
                value = instance.GdRefAng.Value.Value;
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.GdRefR.HasValue)
            {
                attributeName = ST_CommonElementNames.GdRefR;
                value = instance.GdRefR.Value.Value;
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.MaxAng.HasValue)
            {
                attributeName = ST_CommonElementNames.MaxAng;
                // Angle limits use ST_AdjAngle.ToString and radius limits
                // ST_AdjCoordinate.ToString. The angle and radius pairs alternate in the order max
                // angle, max radius, min angle, min radius.
                value = ST_AdjAngle.ToString(instance.MaxAng.Value);
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.MaxR.HasValue)
            {
                attributeName = ST_CommonElementNames.MaxR;
                value = ST_AdjCoordinate.ToString(instance.MaxR.Value);
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.MinAng.HasValue)
            {
                attributeName = ST_CommonElementNames.MinAng;
                value = ST_AdjAngle.ToString(instance.MinAng.Value);
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.MinR.HasValue)
            {
                attributeName = ST_CommonElementNames.MinR;
                value = ST_AdjCoordinate.ToString(instance.MinR.Value);
                writeManager.WriteAttribute(attributeName, value);
            }
        }
        #endregion //Write_ CT_PolarAdjustHandle
        
        #region Write_CT_XYAdjustHandle

        /// <summary>
        /// Writes the start element and optional attributes of an XY adjust handle: two guide
        /// references followed by the four coordinate limits, each only when set.
        /// </summary>
        public static void Write_CT_XYAdjustHandle(XmlPartManagerBase partManager, CT_XYAdjustHandle instance, string elementName)
        {
            if (instance == null)
                return;

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = null;
            string value = null;
            if (instance.GdRefX.HasValue)
            {
                attributeName = ST_CommonElementNames.GdRefX;
                // As in the polar writer, the double Value unwraps the nullable and then takes the
                // guide name's text.
                value = instance.GdRefX.Value.Value;
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.GdRefY.HasValue)
            {
                attributeName = ST_CommonElementNames.GdRefY;
                value = instance.GdRefY.Value.Value;
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.MaxX.HasValue)
            {
                attributeName = ST_CommonElementNames.MaxX;
                value = ST_AdjCoordinate.ToString(instance.MaxX.Value);
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.MaxY.HasValue)
            {
                attributeName = ST_CommonElementNames.MaxY;
                value = ST_AdjCoordinate.ToString(instance.MaxY.Value);
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.MinX.HasValue)
            {
                attributeName = ST_CommonElementNames.MinX;
                value = ST_AdjCoordinate.ToString(instance.MinX.Value);
                writeManager.WriteAttribute(attributeName, value);
            }
            if (instance.MinY.HasValue)
            {
                attributeName = ST_CommonElementNames.MinY;
                value = ST_AdjCoordinate.ToString(instance.MinY.Value);
                writeManager.WriteAttribute(attributeName, value);
            }
        }
        #endregion //Write_CT_XYAdjustHandle  

        #region Write_CT_ConnectionSite

        /// <summary>
        /// Writes the start element and the ang attribute of a connection site. The position child
        /// is written by the caller.
        /// </summary>
        public static void Write_CT_ConnectionSite(XmlPartManagerBase partManager, CT_ConnectionSite instance, string elementName)
        {
            if (instance == null)
                return;

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = ST_CommonElementNames.Ang;
            // Ang is non-nullable, so it is always written, even when it holds the default angle
            // kept by Read_CT_ConnectionSite for a missing attribute.
            string value = ST_AdjAngle.ToString(instance.Ang);
            writeManager.WriteAttribute(attributeName, value);
            
        }
        #endregion //Write_ CT_ConnectionSite

        #region Write_CT_Point2D

        /// <summary>
        /// Writes x and y as plain integers. Both are always written, since they are non-nullable
        /// longs.
        /// </summary>
        public static void Write_CT_Point2D(XmlPartManagerBase partManager, CT_Point2D instance, string elementName)
        {
            if (instance == null)
                return;

            XmlWriteManager writeManager = partManager.XmlWriteManager;
            writeManager.WriteStartElement(elementName, ST_XmlNamespacePrefixes.DrawingMLMain);

            //Write out the attributes
            string attributeName = ST_CommonElementNames.X;
            // X is a long formatted with the parameterless ToString, so its text follows the
            // current culture's number formatting.
            string value = instance.X.ToString();
            writeManager.WriteAttribute(attributeName, value);

            attributeName = ST_CommonElementNames.Y;
            value = instance.Y.ToString();
            writeManager.WriteAttribute(attributeName, value);

            writeManager.WriteEndElement();
        }

        #endregion //Write_CT_Point2D


        #region Read_CT_XYAdjustHandle

        /// <summary>
        /// Reads an XY adjust handle into nullable fields. Guide references are wrapped as
        /// ST_GeomGuideName and limits are parsed as adjustable coordinates.
        /// </summary>
        public static CT_XYAdjustHandle Read_CT_XYAdjustHandle(XmlPartManagerBase partManager)
        {
            ST_GeomGuideName? tempGdRefX = null;
            ST_GeomGuideName? tempGdRefY = null;
            ST_AdjCoordinate? tempMaxX = null;
            ST_AdjCoordinate? tempMaxY = null;
            ST_AdjCoordinate? tempMinX = null;
            ST_AdjCoordinate? tempMinY = null;
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.GdRefX:
                        // The guide name is wrapped from the raw attribute text without further
                        // parsing.
                        tempGdRefX = new ST_GeomGuideName(attribute.Value);
                        break;
                    case ST_CommonElementNames.GdRefY:
                        tempGdRefY = new ST_GeomGuideName(attribute.Value);
                        break;
                    case ST_CommonElementNames.MaxX:
                        tempMaxX = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.MaxY:
                        tempMaxY = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.MinX:
                        tempMinX = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.MinY:
                        tempMinY = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                }
            }
            // Any attribute left unset stays null, so Write_CT_XYAdjustHandle writes back exactly
            // the attributes that were found.
            return new CT_XYAdjustHandle { GdRefX = tempGdRefX, GdRefY = tempGdRefY, MaxX = tempMaxX, MaxY = tempMaxY, MinX = tempMinX, MinY = tempMinY };
        }
        #endregion //Read_ CT_XYAdjustHandle

        #region Read_CT_PolarAdjustHandle

        /// <summary>
        /// Reads a polar adjust handle. It mirrors Read_CT_XYAdjustHandle, but the angle limits are
        /// parsed as ST_AdjAngle and the radius limits as ST_AdjCoordinate.
        /// </summary>
        public static CT_PolarAdjustHandle Read_CT_PolarAdjustHandle(XmlPartManagerBase partManager)
        {
            ST_GeomGuideName? tempGdRefAng = null;
            ST_GeomGuideName? tempGdRefR = null;
            ST_AdjAngle? tempMaxAng = null;
            ST_AdjCoordinate? tempMaxR = null;
            ST_AdjAngle? tempMinAng = null;
            ST_AdjCoordinate? tempMinR = null;
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.GdRefAng:
                        tempGdRefAng = new ST_GeomGuideName(attribute.Value);
                        break;
                    case ST_CommonElementNames.GdRefR:
                        tempGdRefR = new ST_GeomGuideName(attribute.Value);
                        break;
                    case ST_CommonElementNames.MaxAng:
                        // Confusing the two parsers here would read an angle limit as a
                        // coordinate; the switch pairs each max/min name with the matching type.
                        tempMaxAng = ST_AdjAngle.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.MaxR:
                        tempMaxR = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.MinAng:
                        tempMinAng = ST_AdjAngle.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.MinR:
                        tempMinR = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                }
            }
            return new CT_PolarAdjustHandle { GdRefAng = tempGdRefAng, GdRefR = tempGdRefR, MaxAng = tempMaxAng, MaxR = tempMaxR, MinAng = tempMinAng, MinR = tempMinR };
        }
        #endregion //Read_ CT_PolarAdjustHandle



        #region Read_CT_Path2DArcTo

        /// <summary>
        /// Reads an arc segment: the height and width radii as adjustable coordinates and the start
        /// and swing angles as adjustable angles. Missing attributes keep their default struct
        /// values.
        /// </summary>
        public static CT_Path2DArcTo Read_CT_Path2DArcTo(XmlPartManagerBase partManager)
        {
            ST_AdjCoordinate tempHR = new ST_AdjCoordinate();
            ST_AdjAngle tempStAng = new ST_AdjAngle();
            ST_AdjAngle tempSwAng = new ST_AdjAngle();
            ST_AdjCoordinate tempWR = new ST_AdjCoordinate();
            foreach (AttributeValue attribute in partManager.XmlReadManager.CurrentElementAttributes)
            {
                QualifiedNameInfo attributeName = attribute.AttributeName;
                string attributeLocalName = attributeName.GetStrictQualifiedName(partManager.DocumentManager);
                switch (attributeLocalName)
                {
                    case ST_CommonElementNames.HR:
                        tempHR = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.StAng:
                        tempStAng = ST_AdjAngle.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.SwAng:
                        tempSwAng = ST_AdjAngle.Parse(attribute.Value);
                        break;
                    case ST_CommonElementNames.WR:
                        tempWR = ST_AdjCoordinate.Parse(attribute.Value);
                        break;
                }
            }
            // The four values are copied into a new CT_Path2DArcTo. Because the fields are
            // non-nullable, the result cannot record which attributes were absent.
            return new CT_Path2DArcTo { HR = tempHR, StAng = tempStAng, SwAng = tempSwAng, WR = tempWR };
        }

        #endregion //Read_CT_Path2DArcTo
    }
}
