/*
 * Holds one paragraph's bullet and writes it as at most one DrawingML bullet element. Export picks
 * by precedence: an autonumber scheme gives buAutoNum; otherwise a picture that differs from the
 * defaults goes through ImageBrush.WriteBlip; otherwise the stored character gives buChar, and a
 * stored value of 1 gives buNone. The autonumber start and the bullet character share one int
 * field, so setting either property replaces the other. Import reads only the attributes of a
 * buAutoNum element. Picture and character bullets are filled in by
 * TextParagraphProperties.Import.
 */
using System;
using System.Xml;
using GrapeCity.IO.Packaging;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.IO.OpenXml;

namespace GrapeCity.Drawing
{
    internal struct BulletSettings
    {
        internal BulletType _type;
        internal TextAutonumberScheme _autonumberingType;
        /// <summary>
        /// Shared storage for Character and StartNumberingAt. Whichever was set last wins, and
        /// Export reads the field both as a number and as a character.
        /// </summary>
        private int startNumberingAt;
        /// <summary>
        /// Picture bullet. It counts as present only when it differs from ChartTextStyle.defaults,
        /// and it is passed by reference to WriteBlip during export.
        /// </summary>
        internal ChartTextStyle _picture;
        
        /// <summary>
        /// Reads and writes the shared field as a UTF-16 code unit. Setting 'A' makes
        /// StartNumberingAt 65, and StartNumberingAt 66 reads back as 'B'. The cast keeps only the
        /// low 16 bits of larger values.
        /// </summary>
        public char Character
        {
            get => ((char)this.startNumberingAt);
            set => this.startNumberingAt = value;
        }
        
        /// <summary>
        /// Plain access to the same field Character uses, with no range check.
        /// </summary>
        public int StartNumberingAt
        {
            get => this.startNumberingAt;
            set => this.startNumberingAt = value;
        }
        
        /// <summary>
        /// Writes nothing or one bullet element into the paragraph-properties element the caller
        /// has open. Each branch returns, so a later branch runs only when the earlier ones do not
        /// apply. rImageId is passed by reference so any change WriteBlip makes to it reaches the
        /// caller.
        /// </summary>
        internal void Export(XmlWriter writer, PackagePart packagePart, ExportContext context, TextParagraphProperties textParaProps, ref int rImageId)
        {
            // An autonumber scheme takes precedence over a picture or character, even when the
            // branch below ends up writing nothing.
            if (_autonumberingType != TextAutonumberScheme.Unspecified)
            {
                // AlphaLcParenBoth with a start of 0 is left out entirely. For example, buAutoNum
                // with type alphaLcParenBoth and no startAt, read into a fresh struct, gives that
                // scheme with the field still 0. This test then fails and no element is written.
                if (_autonumberingType != TextAutonumberScheme.AlphaLcParenBoth || startNumberingAt != 0)
                {
                    writer.WriteStartElement("a", "buAutoNum", null);
                    // Adds the type attribute. Unspecified or an unmapped value adds none.
                    OtpDeserialize(writer, this._autonumberingType);
                    // startAt is written on every buAutoNum as a plain integer in the invariant
                    // culture; a start of 3 gives startAt="3".
                    writer.WriteAttributeString("startAt", StartNumberingAt.ToString(SpreadsheetHelper.InvariantCultureInfo));
                    writer.WriteEndElement();
                }
                return;
            }
            // A picture is written only when no autonumber scheme is set.
            if (!_picture.Equals(ChartTextStyle.defaults))
            {
                // These locals start null and are only passed by reference to WriteBlip. Their
                // values are dropped after the call.
                string mediaExt = null;
                string mediaRel = null;
                string isSharedMedia = null;
                GrapeCity.Drawing.ImageBrush.WriteBlip(writer, packagePart, context, textParaProps, ref _picture, ref mediaExt, ref mediaRel, ref rImageId, ref isSharedMedia);
                return;
            }
            // Here the shared field serves as the character. Any value other than 1 is written as
            // a character bullet, and 1 falls through to buNone.
            if (startNumberingAt != '\u0001')
            {
                writer.WriteStartElement("a", "buChar", null);
                // The character itself is written, not its numeric code. For
                // example '•' is written as "•".
                writer.WriteAttributeString("char", Character.ToString());
                writer.WriteEndElement();
                return;
            }
            // Reached only with no scheme, a default picture and the field equal to 1.
            writer.WriteStartElement("a", "buNone", null);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Maps a buAutoNum type value to the enum by exact, case-sensitive match. A null or
        /// unrecognized name, such as "AlphaLcPeriod" with a capital A, gives AlphaLcParenBoth.
        /// </summary>
        private TextAutonumberScheme OtpSerialize(string name)
        {
            if (name != null)
            {
                switch (name)
                {
                    case "alphaLcParenBoth":
                        return TextAutonumberScheme.AlphaLcParenBoth;
                    case "alphaUcParenBoth":
                        return TextAutonumberScheme.AlphaUcParenBoth;
                    case "alphaLcParenR":
                        return TextAutonumberScheme.AlphaLcParenR;
                    case "alphaUcParenR":
                        return TextAutonumberScheme.AlphaUcParenR;
                    case "alphaLcPeriod":
                        return TextAutonumberScheme.AlphaLcPeriod;
                    case "alphaUcPeriod":
                        return TextAutonumberScheme.AlphaUcPeriod;
                    case "arabicParenBoth":
                        return TextAutonumberScheme.ArabicParenBoth;
                    case "arabicParenR":
                        return TextAutonumberScheme.ArabicParenR;
                    case "arabicPeriod":
                        return TextAutonumberScheme.ArabicPeriod;
                    case "arabicPlain":
                        return TextAutonumberScheme.ArabicPlain;
                    case "romanLcParenBoth":
                        return TextAutonumberScheme.RomanLcParenBoth;
                    case "romanUcParenBoth":
                        return TextAutonumberScheme.RomanUcParenBoth;
                    case "romanLcParenR":
                        return TextAutonumberScheme.RomanLcParenR;
                    case "romanUcParenR":
                        return TextAutonumberScheme.RomanUcParenR;
                    case "romanLcPeriod":
                        return TextAutonumberScheme.RomanLcPeriod;
                    case "romanUcPeriod":
                        return TextAutonumberScheme.RomanUcPeriod;
                    case "circleNumDbPlain":
                        return TextAutonumberScheme.CircleNumDbPlain;
                    case "circleNumWdBlackPlain":
                        return TextAutonumberScheme.CircleNumWdBlackPlain;
                    case "circleNumWdWhitePlain":
                        return TextAutonumberScheme.CircleNumWdWhitePlain;
                    case "arabicDbPeriod":
                        return TextAutonumberScheme.ArabicDbPeriod;
                    case "arabicDbPlain":
                        return TextAutonumberScheme.ArabicDbPlain;
                    case "ea1ChsPeriod":
                        return TextAutonumberScheme.Ea1ChsPeriod;
                    case "ea1ChsPlain":
                        return TextAutonumberScheme.Ea1ChsPlain;
                    case "ea1ChtPeriod":
                        return TextAutonumberScheme.Ea1ChtPeriod;
                    case "ea1ChtPlain":
                        return TextAutonumberScheme.Ea1ChtPlain;
                    case "ea1JpnChsDbPeriod":
                        return TextAutonumberScheme.Ea1JpnChsDbPeriod;
                    case "ea1JpnKorPlain":
                        return TextAutonumberScheme.Ea1JpnKorPlain;
                    case "ea1JpnKorPeriod":
                        return TextAutonumberScheme.Ea1JpnKorPeriod;
                    case "arabic1Minus":
                        return TextAutonumberScheme.Arabic1Minus;
                    case "arabic2Minus":
                        return TextAutonumberScheme.Arabic2Minus;
                    case "hebrew2Minus":
                        return TextAutonumberScheme.Hebrew2Minus;
                    case "thaiAlphaPeriod":
                        return TextAutonumberScheme.ThaiAlphaPeriod;
                    case "thaiAlphaParenR":
                        return TextAutonumberScheme.ThaiAlphaParenR;
                    case "thaiAlphaParenBoth":
                        return TextAutonumberScheme.ThaiAlphaParenBoth;
                    case "thaiNumPeriod":
                        return TextAutonumberScheme.ThaiNumPeriod;
                    case "thaiNumParenR":
                        return TextAutonumberScheme.ThaiNumParenR;
                    case "thaiNumParenBoth":
                        return TextAutonumberScheme.ThaiNumParenBoth;
                    case "hindiAlphaPeriod":
                        return TextAutonumberScheme.HindiAlphaPeriod;
                    case "hindiNumPeriod":
                        return TextAutonumberScheme.HindiNumPeriod;
                    case "hindiNumParenR":
                        return TextAutonumberScheme.HindiNumParenR;
                    case "hindiAlpha1Period":
                        return TextAutonumberScheme.HindiAlpha1Period;
                }
            }
            return TextAutonumberScheme.AlphaLcParenBoth;
        }

        /// <summary>
        /// Inverse of OtpSerialize. It writes the matching type attribute on the element Export has
        /// just opened, so it must run before that element gets content or an end tag.
        /// </summary>
        private void OtpDeserialize(XmlWriter writer, TextAutonumberScheme type)
        {
            switch (type)
            {
                case TextAutonumberScheme.AlphaLcParenBoth:
                    writer.WriteAttributeString("type", "alphaLcParenBoth");
                    break;
                case TextAutonumberScheme.AlphaUcParenBoth:
                    writer.WriteAttributeString("type", "alphaUcParenBoth");
                    break;
                case TextAutonumberScheme.AlphaLcParenR:
                    writer.WriteAttributeString("type", "alphaLcParenR");
                    break;
                case TextAutonumberScheme.AlphaUcParenR:
                    writer.WriteAttributeString("type", "alphaUcParenR");
                    break;
                case TextAutonumberScheme.AlphaLcPeriod:
                    writer.WriteAttributeString("type", "alphaLcPeriod");
                    break;
                case TextAutonumberScheme.AlphaUcPeriod:
                    writer.WriteAttributeString("type", "alphaUcPeriod");
                    break;
                case TextAutonumberScheme.ArabicParenBoth:
                    writer.WriteAttributeString("type", "arabicParenBoth");
                    break;
                case TextAutonumberScheme.ArabicParenR:
                    writer.WriteAttributeString("type", "arabicParenR");
                    break;
                case TextAutonumberScheme.ArabicPeriod:
                    writer.WriteAttributeString("type", "arabicPeriod");
                    break;
                case TextAutonumberScheme.ArabicPlain:
                    writer.WriteAttributeString("type", "arabicPlain");
                    break;
                case TextAutonumberScheme.RomanLcParenBoth:
                    writer.WriteAttributeString("type", "romanLcParenBoth");
                    break;
                case TextAutonumberScheme.RomanUcParenBoth:
                    writer.WriteAttributeString("type", "romanUcParenBoth");
                    break;
                case TextAutonumberScheme.RomanLcParenR:
                    writer.WriteAttributeString("type", "romanLcParenR");
                    break;
                case TextAutonumberScheme.RomanUcParenR:
                    writer.WriteAttributeString("type", "romanUcParenR");
                    break;
                case TextAutonumberScheme.RomanLcPeriod:
                    writer.WriteAttributeString("type", "romanLcPeriod");
                    break;
                case TextAutonumberScheme.RomanUcPeriod:
                    writer.WriteAttributeString("type", "romanUcPeriod");
                    break;
                case TextAutonumberScheme.CircleNumDbPlain:
                    writer.WriteAttributeString("type", "circleNumDbPlain");
                    break;
                case TextAutonumberScheme.CircleNumWdBlackPlain:
                    writer.WriteAttributeString("type", "circleNumWdBlackPlain");
                    break;
                case TextAutonumberScheme.CircleNumWdWhitePlain:
                    writer.WriteAttributeString("type", "circleNumWdWhitePlain");
                    break;
                case TextAutonumberScheme.ArabicDbPeriod:
                    writer.WriteAttributeString("type", "arabicDbPeriod");
                    break;
                case TextAutonumberScheme.ArabicDbPlain:
                    writer.WriteAttributeString("type", "arabicDbPlain");
                    break;
                case TextAutonumberScheme.Ea1ChsPeriod:
                    writer.WriteAttributeString("type", "ea1ChsPeriod");
                    break;
                case TextAutonumberScheme.Ea1ChsPlain:
                    writer.WriteAttributeString("type", "ea1ChsPlain");
                    break;
                case TextAutonumberScheme.Ea1ChtPeriod:
                    writer.WriteAttributeString("type", "ea1ChtPeriod");
                    break;
                case TextAutonumberScheme.Ea1ChtPlain:
                    writer.WriteAttributeString("type", "ea1ChtPlain");
                    break;
                case TextAutonumberScheme.Ea1JpnChsDbPeriod:
                    writer.WriteAttributeString("type", "ea1JpnChsDbPeriod");
                    break;
                case TextAutonumberScheme.Ea1JpnKorPlain:
                    writer.WriteAttributeString("type", "ea1JpnKorPlain");
                    break;
                case TextAutonumberScheme.Ea1JpnKorPeriod:
                    writer.WriteAttributeString("type", "ea1JpnKorPeriod");
                    break;
                case TextAutonumberScheme.Arabic1Minus:
                    writer.WriteAttributeString("type", "arabic1Minus");
                    break;
                case TextAutonumberScheme.Arabic2Minus:
                    writer.WriteAttributeString("type", "arabic2Minus");
                    break;
                case TextAutonumberScheme.Hebrew2Minus:
                    writer.WriteAttributeString("type", "hebrew2Minus");
                    break;
                case TextAutonumberScheme.ThaiAlphaPeriod:
                    writer.WriteAttributeString("type", "thaiAlphaPeriod");
                    break;
                case TextAutonumberScheme.ThaiAlphaParenR:
                    writer.WriteAttributeString("type", "thaiAlphaParenR");
                    break;
                case TextAutonumberScheme.ThaiAlphaParenBoth:
                    writer.WriteAttributeString("type", "thaiAlphaParenBoth");
                    break;
                case TextAutonumberScheme.ThaiNumPeriod:
                    writer.WriteAttributeString("type", "thaiNumPeriod");
                    break;
                case TextAutonumberScheme.ThaiNumParenR:
                    writer.WriteAttributeString("type", "thaiNumParenR");
                    break;
                case TextAutonumberScheme.ThaiNumParenBoth:
                    writer.WriteAttributeString("type", "thaiNumParenBoth");
                    break;
                case TextAutonumberScheme.HindiAlphaPeriod:
                    writer.WriteAttributeString("type", "hindiAlphaPeriod");
                    break;
                case TextAutonumberScheme.HindiNumPeriod:
                    writer.WriteAttributeString("type", "hindiNumPeriod");
                    break;
                case TextAutonumberScheme.HindiNumParenR:
                    writer.WriteAttributeString("type", "hindiNumParenR");
                    break;
                case TextAutonumberScheme.HindiAlpha1Period:
                    writer.WriteAttributeString("type", "hindiAlpha1Period");
                    break;
                // Unspecified and any unlisted value write no type attribute, which leaves the
                // element with startAt only.
                default:
                    break;
            }
        }

        /// <summary>
        /// Expects the reader on a buAutoNum element and reads only its attributes. The reader is
        /// left on the last attribute. Attributes missing from the element leave their fields as
        /// they were.
        /// </summary>
        internal void Import(XmlReader reader, PackagePart packagePart, UnitConverter unitConverter)
        {
            if (reader.MoveToFirstAttribute())
            {
                do
                {
                    // Attributes are told apart by the first letter of the name alone: s is read
                    // as startAt and t as type. Any other attribute is skipped, and any other name
                    // starting with s or t would be read the same way.
                    switch (reader.LocalName[0])
                    {
                        case 's':
                            // int.Parse throws FormatException on a non-integer startAt. The
                            // parsed value overwrites any character already held in the shared
                            // field.
                            startNumberingAt = int.Parse(reader.Value, GrapeCity.Spreadsheet.SpreadsheetHelper.InvariantCultureInfo);
                            break;
                        case 't':
                            {
                                // An unknown type value becomes AlphaLcParenBoth through the
                                // fallback in OtpSerialize.
                                this._autonumberingType = OtpSerialize(reader.Value);
                                break;
                            }

                    }
                } while (reader.MoveToNextAttribute());
            }
        }
    }
}
