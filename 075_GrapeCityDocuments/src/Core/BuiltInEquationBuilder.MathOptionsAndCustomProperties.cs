/*
 * Converts a Word package's math settings and custom-properties part to and from the library's own
 * option and property objects. ReadMathProperties walks the children of a math-properties element
 * and fills an OMathOptions. CreateMathProperties builds such an element back, writing the font
 * plus only the settings flagged as set directly. ReadCustomProperties and WriteCustomProperties
 * loop over the properties and call the per-property reader or writer, and CreateDocumentProperty
 * turns one value element into a DocumentProperty, unwrapping variants. These methods share the
 * wordDocument, currentPart and pendingParts fields, and the collection's Label carries the part's
 * relationship id from reading to writing.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Math;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using DocumentFormat.OpenXml.CustomProperties;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    // 058's spreadsheet CustomDocumentProperty stands in the global namespace and would be found first.
    using CustomDocumentProperty = DocumentFormat.OpenXml.CustomProperties.CustomDocumentProperty;

    internal partial class BuiltInEquationBuilder
    {
        /// <summary>
        /// Children are matched by local name and read in document order, so when an element
        /// repeats, or when wrapIndent and wrapRight both appear, the later one decides the value.
        /// Names not listed here are skipped. A listed element that has no val attribute gets the
        /// fallback in its branch rather than leaving the option unchanged.
        /// </summary>
        private void ReadMathProperties(MathProperties mathProperties, OMathOptions options)
        {
            foreach (var child in mathProperties.Elements())
            {
                switch (child.LocalName)
                {
                    case "mathFont":
                        var mathFont = child as MathFont;
                        // A mathFont element with no val gives an empty font name, not the
                        // previous one.
                        options.Font = mathFont.Val != null ? mathFont.Val.Value : string.Empty;
                        break;
                    case "brkBin":
                        var brkBin = child as BreakBinary;
                        // A missing val falls back to the zero value of the library enumeration,
                        // which is then cast to the options enumeration.
                        options.BreakBinaryOperator = (OMathBreakBinaryOperator)(brkBin.Val != null ? brkBin.Val.Value : default);
                        break;
                    case "brkBinSub":
                        var brkBinSub = child as BreakBinarySubtraction;
                        options.BreakBinarySubtraction = (OMathBreakBinarySubtraction)(brkBinSub.Val != null ? brkBinSub.Val.Value : default);
                        break;
                    case "smallFrac":
                        // A smallFrac element with no val counts as on, so the bare element
                        // enables it. CreateMathProperties relies on this by writing a bare
                        // element for true.
                        options.SmallNestedFraction = IsOnOffEnabled((child as SmallFraction).Val, true);
                        break;
                    case "dispDef":
                        options.UseDisplayDefaults = IsOnOffEnabled((child as DisplayDefaults).Val, true);
                        break;
                    case "lMargin":
                        var lMargin = child as LeftMargin;
                        // Margins arrive in twips and are converted with TwipsToPoints, while the
                        // 72 fallback is assigned as it stands, in the unit the options hold.
                        options.LeftMargin = lMargin.Val != null ? TwipsToPoints(lMargin.Val.Value) : 72f;
                        break;
                    case "rMargin":
                        var rMargin = child as RightMargin;
                        options.RightMargin = rMargin.Val != null ? TwipsToPoints(rMargin.Val.Value) : 72f;
                        break;
                    case "wrapIndent":
                        var wrapIndent = child as WrapIndent;
                        options.WrapIndent = wrapIndent.Val != null ? TwipsToPoints(wrapIndent.Val.Value) : 72f;
                        break;
                    case "wrapRight":
                        // An enabled wrapRight replaces the indent with the sentinel -1, which
                        // CreateMathProperties turns back into a wrapRight element. A disabled one
                        // leaves WrapIndent as it was.
                        if (IsOnOffEnabled((child as WrapRight).Val, true))
                            options.WrapIndent = -1;
                        break;
                    case "defJc":
                        var defJc = child as DefaultJustification;
                        // Without val the justification falls back to CenterGroup, not to the
                        // enumeration's zero value.
                        options.Justification = (OMathJustification)(defJc.Val != null ? defJc.Val.Value : JustificationValues.CenterGroup);
                        break;
                    case "intLim":
                        var intLim = child as IntegralLimitLocation;
                        // Integral limits fall back to SubscriptSuperscript when val is missing,
                        // while the n-ary limits below fall back to the zero value.
                        options.IntegralLimitLocation = (OMathLimitLocation)(intLim.Val != null ? intLim.Val.Value : LimitLocationValues.SubscriptSuperscript);
                        break;
                    case "naryLim":
                        var naryLim = child as NaryLimitLocation;
                        options.NaryLimitLocation = (OMathLimitLocation)(naryLim.Val != null ? naryLim.Val.Value : default);
                        break;
                    case "interSp":
                        var interSp = child as InterSpacing;
                        // The four spacing settings become 0 when val is missing and are otherwise
                        // converted from twips.
                        options.InterSpacing = interSp.Val != null ? TwipsToPoints(interSp.Val.Value) : 0;
                        break;
                    case "intraSp":
                        var intraSp = child as IntraSpacing;
                        options.IntraSpacing = intraSp.Val != null ? TwipsToPoints(intraSp.Val.Value) : 0;
                        break;
                    case "postSp":
                        var postSp = child as PostSpacing;
                        options.PostSpacing = postSp.Val != null ? TwipsToPoints(postSp.Val.Value) : 0;
                        break;
                    case "preSp":
                        var preSp = child as PreSpacing;
                        options.PreSpacing = preSp.Val != null ? TwipsToPoints(preSp.Val.Value) : 0;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds a new math-properties element from options. Only settings whose HasDirect flag is
        /// set are written, so values the options carry without that flag stay out of the output.
        /// The font is written in every case.
        /// </summary>
        private MathProperties CreateMathProperties(OMathOptions options)
        {
            MathProperties mathProperties = new MathProperties
            {
                MathFont = new MathFont
                {
                    Val = options.Font
                }
            };
            if (options.HasDirectBreakBinaryOperator)
            {
                mathProperties.BreakBinary = new BreakBinary
                {
                    Val = (BreakBinaryOperatorValues)options.BreakBinaryOperator
                };
            }
            if (options.HasDirectBreakBinarySubtraction)
            {
                mathProperties.BreakBinarySubtraction = new BreakBinarySubtraction
                {
                    Val = (BreakBinarySubtractionValues)options.BreakBinarySubtraction
                };
            }
            // Because a bare smallFrac reads as enabled, true is written as an element without
            // val, and only false adds val set to Zero. The dispDef branch below follows the same
            // rule.
            if (options.HasDirectSmallNestedFraction)
            {
                SmallFraction smallFraction = mathProperties.SmallFraction = new SmallFraction();
                if (!options.SmallNestedFraction)
                {
                    smallFraction.Val = BooleanValues.Zero;
                }
            }
            if (options.HasDirectUseDisplayDefaults)
            {
                DisplayDefaults displayDefaults = mathProperties.DisplayDefaults = new DisplayDefaults();
                if (!options.UseDisplayDefaults)
                {
                    displayDefaults.Val = BooleanValues.Zero;
                }
            }
            if (options.HasDirectLeftMargin)
            {
                // Points are converted back to twips and cast to uint before being stored in the
                // element.
                mathProperties.LeftMargin = new LeftMargin
                {
                    Val = (uint)PointsToTwips(options.LeftMargin)
                };
            }
            if (options.HasDirectRightMargin)
            {
                mathProperties.RightMargin = new RightMargin
                {
                    Val = (uint)PointsToTwips(options.RightMargin)
                };
            }
            if (options.HasDirectJustification)
            {
                mathProperties.DefaultJustification = new DefaultJustification
                {
                    Val = (JustificationValues)options.Justification
                };
            }
            if (options.HasDirectPreSpacing)
            {
                mathProperties.PreSpacing = new PreSpacing
                {
                    Val = (uint)PointsToTwips(options.PreSpacing)
                };
            }
            if (options.HasDirectPostSpacing)
            {
                mathProperties.PostSpacing = new PostSpacing
                {
                    Val = (uint)PointsToTwips(options.PostSpacing)
                };
            }
            if (options.HasDirectInterSpacing)
            {
                mathProperties.InterSpacing = new InterSpacing
                {
                    Val = (uint)PointsToTwips(options.InterSpacing)
                };
            }
            // The sentinel -1, which ReadMathProperties stores for an enabled wrapRight, is
            // written back as a bare wrapRight element. Any other value becomes wrapIndent in
            // twips.
            if (options.HasDirectWrapIndent)
            {
                if (options.WrapIndent == -1f)
                {
                    // From here on, elements are added with AppendChild, which puts each one after
                    // every child already set in this method, in the order of these calls.
                    mathProperties.AppendChild(new WrapRight());
                }
                else
                {
                    mathProperties.AppendChild(new WrapIndent
                    {
                        Val = (uint)PointsToTwips(options.WrapIndent)
                    });
                }
            }
            if (options.HasDirectIntegralLimitLocation)
            {
                mathProperties.AppendChild(new IntegralLimitLocation
                {
                    Val = (LimitLocationValues)options.IntegralLimitLocation
                });
            }
            if (options.HasDirectNaryLimitLocation)
            {
                mathProperties.AppendChild(new NaryLimitLocation
                {
                    Val = (LimitLocationValues)options.NaryLimitLocation
                });
            }
            return mathProperties;
        }

        /// <summary>
        /// A missing attribute returns defaultValue. True, on and one count as enabled and every other value
        /// as disabled. The object must be an EnumValue&lt;BooleanValues&gt;, or the cast throws.
        /// </summary>
        private bool IsOnOffEnabled(object attributeValue, bool defaultValue)
        {
            if (attributeValue == null)
                return defaultValue;
            // Example: a smallFrac whose val is off reaches the default branch and returns false,
            // while a smallFrac with no val returns defaultValue.
            BooleanValues value = ((EnumValue<BooleanValues>)attributeValue).Value;
            switch (value)
            {
                case BooleanValues.True:
                case BooleanValues.On:
                case BooleanValues.One:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Reads the custom-properties part, if the package has one, into the document's
        /// collection. The part's relationship id is stored as the collection's Label before any
        /// property is read, so WriteCustomProperties can request the same id.
        /// </summary>
        private void ReadCustomProperties(BrabeVelDocument document)
        {
            if (wordDocument.CustomFilePropertiesPart == null)
                return;
            currentPart = wordDocument.CustomFilePropertiesPart;
            CustomPropertyCollection customProperties = document.Settings.CustomProperties;
            customProperties.Label = wordDocument.GetIdOfPart(wordDocument.CustomFilePropertiesPart);
            Properties properties = wordDocument.CustomFilePropertiesPart.Properties;
            // A part without a properties root returns here and stays in pendingParts. Removal
            // happens only after every child element has been read.
            if (properties == null)
                return;
            foreach (OpenXmlElement openXmlElement in properties.Elements())
                ReadCustomProperty(openXmlElement as CustomDocumentProperty, customProperties);
            pendingParts.Remove(wordDocument.CustomFilePropertiesPart);
        }

        /// <summary>
        /// Creates and fills the custom-properties part and returns it. When the settings report no
        /// custom properties, it returns null and adds no part.
        /// </summary>
        private CustomFilePropertiesPart WriteCustomProperties(BrabeVelDocument document)
        {
            if (!document.Settings.HasCustomProperties)
                return null;
            CustomPropertyCollection customProperties = document.Settings.CustomProperties;
            // A Label kept from reading is requested as the relationship id. When Label is null,
            // the package chooses the id, and it is then stored back into Label.
            CustomFilePropertiesPart customFilePropertiesPart = wordDocument.AddNewPart<CustomFilePropertiesPart>(customProperties.Label);
            currentPart = customFilePropertiesPart;
            if (customProperties.Label == null)
                customProperties.Label = wordDocument.GetIdOfPart(customFilePropertiesPart);
            Properties properties = customFilePropertiesPart.Properties = new Properties();
            // Declares the vt prefix on the root for the variant-type value elements written under
            // each property.
            properties.AddNamespaceDeclaration("vt", "http://schemas.openxmlformats.org/officeDocument/2006/docPropsVTypes");
            customProperties.AssignRanks();
            foreach (DocumentProperty documentProperty in customProperties)
                WriteCustomProperty(documentProperty, properties);
            // Save writes the finished Properties tree into the part.
            properties.Save();
            return customFilePropertiesPart;
        }

        /// <summary>
        /// Turns one custom-property element into a DocumentProperty and adds it to the collection.
        /// Entries with no name attribute or no child value element are skipped. The value comes
        /// from the first child, read as a top-level value. The id, format id and link target are
        /// copied only when present, so an absent attribute leaves the DocumentProperty's own
        /// value.
        /// </summary>
        private void ReadCustomProperty(CustomDocumentProperty property, CustomPropertyCollection customProperties)
        {
            if (property.Name == null)
                return;
            if (property.FirstChild == null)
                return;
            DocumentProperty documentProperty = CreateDocumentProperty(property.FirstChild, false);
            documentProperty.Name = property.Name.Value;
            if (property.PropertyId != null)
                documentProperty.PropertyId = property.PropertyId.Value;
            if (property.FormatId != null)
                documentProperty.FormatId = property.FormatId.Value;
            if (property.LinkTarget != null)
                documentProperty.LinkSource = property.LinkTarget.Value;
            customProperties.AddProperty(documentProperty);
        }

        /// <summary>
        /// Appends a new custom-property element to parent and fills it from property. The name and
        /// property id are copied as they stand, a null format id is replaced by a fixed identifier
        /// string, and linkTarget is written only when LinkSource is set. The value elements come
        /// from AppendPropertyValue, called with true.
        /// </summary>
        private CustomDocumentProperty WriteCustomProperty(DocumentProperty property, Properties parent)
        {
            CustomDocumentProperty customDocumentProperty = parent.AppendChild(new CustomDocumentProperty());
            customDocumentProperty.Name = property.Name;
            customDocumentProperty.PropertyId = property.PropertyId;
            customDocumentProperty.FormatId = property.FormatId ?? "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}";
            if (property.LinkSource != null)
                customDocumentProperty.LinkTarget = property.LinkSource;
            AppendPropertyValue(customDocumentProperty, property, true);
            return customDocumentProperty;
        }

        /// <summary>
        /// Builds a DocumentProperty from one value element, or returns null when the element is
        /// null. Array and vector elements go to their own readers, and every other format stores a
        /// single string taken from the element.
        /// </summary>
        private DocumentProperty CreateDocumentProperty(OpenXmlElement element, bool isTypePropOfVariant)
        {
            if (element == null)
                return null;
            // A variant only wraps one value, so it is unwrapped and the inner value is read with
            // isTypePropOfVariant set to true. An element at the top level is read with false.
            if (element.LocalName == "variant")
                return CreateDocumentProperty((element as Variant).FirstOrDefault(), true);
            // LocalName2Format maps the element's local name to a PropertyFormat, which selects
            // the branch below.
            PropertyFormat format = DocumentProperty.LocalName2Format(element.LocalName);
            switch (format)
            {
                case PropertyFormat.Array:
                    return ReadArrayProperty(element as VTArray, isTypePropOfVariant);
                case PropertyFormat.Vector:
                    return ReadVectorProperty(element as VTVector, isTypePropOfVariant);
                case PropertyFormat.Empty:
                    // The Empty and Null formats ignore the element's content: Empty stores an
                    // empty string and Null stores null.
                    return new DocumentProperty(string.Empty, format, isTypePropOfVariant);
                case PropertyFormat.Null:
                    return new DocumentProperty(null, format, isTypePropOfVariant);
                case PropertyFormat.VStream:
                    // A stream keeps its inner text as the value and copies the version attribute,
                    // leaving VersionOfVStream null when the attribute is absent.
                    return new DocumentProperty(element.InnerText, format, isTypePropOfVariant)
                    {
                        VersionOfVStream = (element as VTVStreamData).Version?.Value
                    };
                default:
                    // Every other format stores the element's InnerText as it stands, without
                    // parsing it.
                    return new DocumentProperty(element.InnerText, format, isTypePropOfVariant);
            }
        }
    }
}
