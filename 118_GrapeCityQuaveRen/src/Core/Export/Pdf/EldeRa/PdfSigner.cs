/*
 * Adds a digital signature to a PDF document and writes the signed result to a stream. Sign first
 * builds a signature form field and registers it in the document's form. For a visible stamp, the
 * field's widget appearance holds an image, text or both. Sign then builds the signing properties
 * from the signing info, attaches the same field and signs. Stamp positions and sizes arrive in
 * inches and are converted to PDF points. Report-side values for alignment, hash algorithm and
 * certification level are mapped onto the PDF library's types.
 */
namespace GrapeCity.QuaveRen.Core.Export.Pdf.EldeRa
{
    using System;
    using System.Drawing;
    using System.Globalization;
    using System.Linq;
    using System.ComponentModel;
    using System.IO;
    using GrapeCity.QuaveRen.Drawing;
    using GrapeCity.QuaveRen.Export.Pdf.Settings;
    using TextAlignment = GrapeCity.Documents.Text.TextAlignment;
    using GrapeCity.Documents.Drawing;
    using GrapeCity.Documents.Imaging;
    using GrapeCity.Documents.Pdf;
    using GrapeCity.Documents.Pdf.AcroForms;
    using GrapeCity.QuaveRen.Drawing.Core;
    using GrapeCity.Documents.Pdf.Annotations;
    using GrapeCity.Documents.Pdf.Graphics;
    using GrapeCity.Documents.Pdf.Security;
    using GrapeCity.Documents.Text;
    using ReportsFontDecoration = GrapeCity.QuaveRen.Drawing.FontDecoration;
    using VisibilityType = GrapeCity.QuaveRen.Export.Pdf.Settings.VisibilityType;
    using FontStyle = GrapeCity.QuaveRen.Drawing.FontStyle;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class PdfSigner
    {
        public static void Sign(
            EldeRaDocument doc,
            SigningInfo info,
            Stream output,
            IFontsFactory? fonts = null)
        {
            // Without a supplied factory, the shared factory instance resolves the stamp's fonts.
            fonts ??= FontsFactory.Instance;
            //Create Signature Field and appearance
            var field = CreateSignatureField(doc, info.Stamp, fonts);
            // The field joins the form's fields before signing, and the same object is then set on
            // the signature properties, so the signature goes into this field.
            doc.AcroForm.Fields.Add(field);

            //Sign document
            var signatureProperties = CreateSignatureProperties(info);
            signatureProperties.SignatureField = field;
            doc.Sign(signatureProperties, output);
        }

        /// <summary>
        /// Builds the signature field on the stamp's page. An invisible stamp gets a zero
        /// rectangle. Otherwise the widget's normal appearance holds the image, the text or both,
        /// depending on the visibility type.
        /// </summary>
        private static SignatureField CreateSignatureField(
            EldeRaDocument doc,
            SignatureStamp stamp,
            IFontsFactory fontsFactory)
        {
            var signatureField = new SignatureField();

            // Stamp page indexes are 1-based and clamped into range. An index of 0 or less picks
            // the first page; with 3 pages, an index of 5 gives 4, which the next line lowers to
            // 2, the last page.
            int pageNumber = stamp.PageIndex < 1 ? 0 : stamp.PageIndex - 1;
            pageNumber = (pageNumber > doc.Pages.Count - 1) ? doc.Pages.Count - 1 : pageNumber;
            signatureField.Widget.Page = doc.Pages[pageNumber];

            if (stamp.VisibilityType == VisibilityType.Invisible)
            {
                // An invisible stamp still gets a page and a rectangle, but the zero-size
                // rectangle gives it no visible area.
                signatureField.Widget.Rect = new RectangleF(0, 0, 0, 0);
            }
            else
            {
                signatureField.Widget.Rect = ConvertRectangle(stamp.Bounds);
                // The appearance form spans the widget's size with its origin at 0,0, so the image
                // and text rectangles are placed relative to the widget's corner.
                var appearance =
                    new RectangleF(
                        0, 0, signatureField.Widget.Rect.Width, signatureField.Widget.Rect.Height);
                var widgetAppearance = new FormXObject(doc, appearance);
                if (stamp.VisibilityType == VisibilityType.ImageText ||
                    stamp.VisibilityType == VisibilityType.Image)
                {
                    var imageRect = ConvertRectangle(stamp.ImageRectangle);
                    // The converted image rectangle is passed both as the target bounds and as the
                    // clip bounds.
                    widgetAppearance.Graphics.DrawImage(
                        stamp.Image,
                        imageRect,
                        imageRect,
                        new ImageAlign()
                        {
                            AlignHorz = ConvertImageAlignment(stamp.ImageAlignment),
                            AlignVert = ImageAlignVert.Center,
                            // Best fit: stretched both ways, keeping the aspect ratio.
                            StretchHorz = true,
                            StretchVert = true,
                            KeepAspectRatio = true
                        });
                }

                // This form object already holds any image and also receives the text drawn below.
                signatureField.Widget.AppearanceStreams.Normal.Default = widgetAppearance;

                if (stamp.VisibilityType == VisibilityType.ImageText ||
                    stamp.VisibilityType == VisibilityType.Text)
                {
                    var textRect = ConvertRectangle(stamp.TextRectangle);
                    // Size, bold weight, underline, strikethrough and italic are carried over from
                    // the stamp's report font.
                    var textFormat = new TextFormat()
                    {
                        ForeColor = stamp.TextColor,
                        FontSize = stamp.Font.Size,
                        FontBold = stamp.Font.Weight == FontWeight.Bold,
                        Underline = stamp.Font.Decoration.HasFlag(ReportsFontDecoration.Underline),
                        Strikethrough = stamp.Font.Decoration.HasFlag(ReportsFontDecoration.Linethrough),
                        FontItalic = stamp.Font.Style == FontStyle.Italic
                    };

                    // When the factory resolves at least one font, the first is used directly;
                    // otherwise only the family name is set on the format.
                    var fonts = fontsFactory.GetFonts(stamp.Font);
                    if (fonts.Count > 0)
                    {
                        textFormat.Font = fonts[0];
                    }
                    else
                    {
                        textFormat.FontName = stamp.Font.Family;
                    }

                    // Text is laid out at the appearance's resolution and bounded by the text
                    // rectangle; Far paragraph alignment places the lines at the bottom of that
                    // rectangle.
                    var layout = new TextLayout(widgetAppearance.Graphics.Resolution)
                    {
                        FontCollection = fonts,
                        ParagraphAlignment = ParagraphAlignment.Far,
                        TextAlignment = ConvertTextAlignment(stamp.TextAlignment),
                        MaxWidth = textRect.Width,
                        MaxHeight = textRect.Height,
                    };

                    // Only factories that also implement IFontScope supply a fallback scope to the
                    // layout.
                    if (fontsFactory is IFontScope fontScope)
                    {
                        layout.FontFallbackScope = fontScope.FontFallbackScope;
                    }

                    layout.Append(stamp.Text, textFormat);
                    // Drawn from the text rectangle's top-left corner in the widget's local
                    // coordinates.
                    widgetAppearance.Graphics.DrawTextLayout(layout, textRect.Location);
                }
            }

            return signatureField;
        }

        /// <summary>
        /// Gathers the certificate, signature format, hash algorithm, descriptive fields and
        /// permissions into the properties that doc.Sign consumes.
        /// </summary>
        private static SignatureProperties CreateSignatureProperties(SigningInfo signingInfo)
        {
            // A null or empty hash name selects SHA-256; any other string is parsed as an OID and
            // mapped, and an unlisted OID also ends up as SHA-256.
            var signatureBuilder = new Pkcs7SignatureBuilder(signingInfo.Certificate)
            {
                Format = signingInfo.Pkcs7SignatureFormat,
                HashAlgorithm =
                    string.IsNullOrEmpty(signingInfo.HashAlgorithms) ?
                        OID.HashAlgorithms.SHA256 : //Default
                        ConvertHashAlgorithm(new OID(signingInfo.HashAlgorithms))
            };

            // SignatureAppearance stays null; the visible stamp is the widget appearance built in
            // CreateSignatureField.
            var properties = new SignatureProperties()
            {
                ContactInfo = signingInfo.ContactInfo,
                Location = signingInfo.Location,
                Reason = signingInfo.Reason,
                TimeStamp = signingInfo.TimeStamp,
                DocumentAccessPermissions =
                    ConvertCertificationLevel(signingInfo.SignatureCertificationLevel),
                SignatureBuilder = signatureBuilder,
                SignatureAppearance = null
            };
            // A null or empty signer name leaves SignerName unset.
            if (!string.IsNullOrEmpty(signingInfo.SignerName))
            {
                properties.SignerName = signingInfo.SignerName;
            }

            // The date string is parsed with the invariant culture and read as local time when it
            // carries no zone. A string that fails to parse is ignored, leaving SigningDateTime
            // unset.
            if (!string.IsNullOrEmpty(signingInfo.SigningDateTime) && DateTime.TryParse(
                signingInfo.SigningDateTime,
                CultureInfo.InvariantCulture,
                DateTimeStyles.AssumeLocal,
                out var parsedSigningDateTime))
            {
                properties.SigningDateTime = parsedSigningDateTime;
            }

            return properties;

        }

        /// <summary>
        /// Compares the OID against each listed algorithm by equality and returns the library's
        /// matching instance; an OID matching none of them yields SHA-256.
        /// </summary>
        private static OID ConvertHashAlgorithm(OID hashAlgorithm)
        {
            if (hashAlgorithm.Equals(OID.HashAlgorithms.MD2))
            {
                return OID.HashAlgorithms.MD2;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.MD5))
            {
                return OID.HashAlgorithms.MD5;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.SHA1))
            {
                return OID.HashAlgorithms.SHA1;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.SHA224))
            {
                return OID.HashAlgorithms.SHA224;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.SHA256))
            {
                return OID.HashAlgorithms.SHA256;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.SHA384))
            {
                return OID.HashAlgorithms.SHA384;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.SHA512))
            {
                return OID.HashAlgorithms.SHA512;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.RIPEMD128))
            {
                return OID.HashAlgorithms.RIPEMD128;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.RIPEMD160))
            {
                return OID.HashAlgorithms.RIPEMD160;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.RIPEMD256))
            {
                return OID.HashAlgorithms.RIPEMD256;
            }
            if (hashAlgorithm.Equals(OID.HashAlgorithms.GOST3411))
            {
                return OID.HashAlgorithms.GOST3411;
            }
            return OID.HashAlgorithms.SHA256;
        }

        /// <summary>
        /// Maps the certification level to document access permissions. Null, or a level other than
        /// the three listed, returns null, so DocumentAccessPermissions is left null.
        /// </summary>
        private static AccessPermissions? ConvertCertificationLevel(CertificationLevel? permissions)
        {
            if (permissions != null)
            {
                switch (permissions)
                {
                    case CertificationLevel.FormFilling:
                        return AccessPermissions.FormFilling;
                    case CertificationLevel.FormFillingAnnotations:
                        return AccessPermissions.FormFillingAndAnnotations;
                    case CertificationLevel.NoChangesAllowed:
                        return AccessPermissions.NoChanges;
                }
            }

            return null;
        }
        /// <summary>
        /// Left, Center and Right map directly; any other value falls back to right alignment.
        /// </summary>
        private static ImageAlignHorz ConvertImageAlignment(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Center:
                    return ImageAlignHorz.Center;
                case Alignment.Left:
                    return ImageAlignHorz.Left;
                case Alignment.Right:
                    return ImageAlignHorz.Right;
                default:
                    return ImageAlignHorz.Right; //Default
            }
        }

        /// <summary>
        /// Left and Right become Leading and Trailing; any other value also gives Trailing.
        /// </summary>
        private static TextAlignment ConvertTextAlignment(Alignment alignment)
        {
            switch (alignment)
            {
                case Alignment.Center:
                    return TextAlignment.Center;
                case Alignment.Left:
                    return TextAlignment.Leading;
                case Alignment.Right:
                    return TextAlignment.Trailing;
                default:
                    return TextAlignment.Trailing; //Default
            }
        }

        /// <summary>
        /// An Empty rectangle, with all four values zero, gives a zero rectangle. Otherwise each
        /// value is scaled: for example, X 0.5 in and Width 2 in become 36 and 144 points.
        /// </summary>
        private static RectangleF ConvertRectangle(RectangleF rect)
        {
            //Convert rectangle if exist. Otherwise return Rectangle with 0 size.
            return rect != RectangleF.Empty
                ? new RectangleF(
                    InchesToPoints(rect.X),
                    InchesToPoints(rect.Y),
                    InchesToPoints(rect.Width),
                    InchesToPoints(rect.Height))
                : new Rectangle(0, 0, 0, 0);
        }

        /// <summary>
        /// PDF uses 72 points per inch, so 1.5 inches gives 108 points.
        /// </summary>
        private static float InchesToPoints(float inches)
        {
            return inches * 72;
        }
    }
}
