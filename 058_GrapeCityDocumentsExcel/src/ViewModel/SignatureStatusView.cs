/*
 * Lays out and renders the block for a signature line: a status row with icon and message, a
 * signature row with an X and an optional image or text, a rule, two suggested-signer lines and a
 * signer line. The constructor loads two status icons from resources and builds the element tree
 * once. Each OnUpdateLayout pass refreshes texts and the image from the signature, derives a
 * SignatureState, then measures and arranges the tree in the bounds converted from pixels to
 * points. ApplyState restyles the shared elements only when the state changes, and both steps
 * write StatusText, so their order matters.
 */
using System.Drawing;
using System.IO.Packaging;
using System.Security.Cryptography.X509Certificates;
using GrapeCity.Documents.Excel.Cryptography;
using GrapeCity.Documents.Excel.Resources;
using GrapeCity.Documents.Excel.ViewModel;
using System;

namespace GrapeCity.Documents.Excel.ViewModel
{
    internal class SignatureStatusView : ElementLayout
    {
        /// <summary>
        /// Initializing is the default value of the state field, and UpdateState never produces it,
        /// so the first computed state always differs and triggers ApplyState.
        /// </summary>
        private enum SignatureState
        {
            Initializing,
            NotSigned,
            ValidSignature,
            ValidSignatureWithoutDate,
            RecoverableSignature,
            InvalidSignature
        }

        private static readonly string InvalidSignatureIconResource = "GrapeCity.Documents.Excel.Resources.DigitalSignatureImages.InvalidSignatureIcon.png";

        private static readonly string RecoverableSignatureIconResource = "GrapeCity.Documents.Excel.Resources.DigitalSignatureImages.RecoverableSignatureIcon.png";

        private readonly ISignature signature;

        private readonly DoubleRect bounds;

        private readonly IValueFactory valueFactory;

        private readonly PageSettings pageSettings;

        private readonly FontStyle2 font;

        private SignatureState state;

        /// <summary>
        /// Icon bytes are read once in the constructor; ApplyState assigns them to StatusIcon.Data
        /// for the recoverable and invalid states.
        /// </summary>
        private readonly byte[] invalidSignatureIcon;

        private readonly byte[] recoverableSignatureIcon;

        /// <summary>
        /// BuildLayout creates these elements and keeps a reference to each, so UpdateContent and
        /// ApplyState can change them later without searching the tree.
        /// </summary>
        private ElementLayout.GridPanel rootPanel;

        private ElementLayout.StackPanel statusPanel;

        private ElementLayout.ImageElement statusIcon;

        private ElementLayout.TextElement statusText;

        private ElementLayout.ImageElement signatureImageElement;

        private ElementLayout.TextElement signatureTextElement;

        private ElementLayout.TextElement signerLine1;

        private ElementLayout.TextElement signerLine2;

        private ElementLayout.TextElement signerElement;

        /// <summary>
        /// The setter calls ApplyState only on a real change, so the current state's styling
        /// persists across layout passes and is not reapplied; assigning the same state again does
        /// nothing.
        /// </summary>
        private SignatureState State
        {
            get
            {
                return state;
            }
            set
            {
                if (state != value)
                {
                    state = value;
                    ApplyState(value);
                }
            }
        }

        private ElementLayout.GridPanel RootPanel
        {
            get
            {
                return this.rootPanel;
            }
            set
            {
                this.rootPanel = value;
            }
        }

        private ElementLayout.StackPanel StatusPanel
        {
            get
            {
                return this.statusPanel;
            }
            set
            {
                this.statusPanel = value;
            }
        }

        private ElementLayout.ImageElement StatusIcon
        {
            get
            {
                return this.statusIcon;
            }
            set
            {
                this.statusIcon = value;
            }
        }

        private ElementLayout.TextElement StatusText
        {
            get
            {
                return this.statusText;
            }
            set
            {
                this.statusText = value;
            }
        }

        private ElementLayout.ImageElement SignatureImageElement
        {
            get
            {
                return this.signatureImageElement;
            }
            set
            {
                this.signatureImageElement = value;
            }
        }

        private ElementLayout.TextElement SignatureTextElement
        {
            get
            {
                return this.signatureTextElement;
            }
            set
            {
                this.signatureTextElement = value;
            }
        }

        private ElementLayout.TextElement SignerLine1
        {
            get
            {
                return this.signerLine1;
            }
            set
            {
                this.signerLine1 = value;
            }
        }

        private ElementLayout.TextElement SignerLine2
        {
            get
            {
                return this.signerLine2;
            }
            set
            {
                this.signerLine2 = value;
            }
        }

        private ElementLayout.TextElement SignerElement
        {
            get
            {
                return this.signerElement;
            }
            set
            {
                this.signerElement = value;
            }
        }

        /// <summary>
        /// The bounds are kept in pixels and converted to points only in OnUpdateLayout.
        /// </summary>
        public SignatureStatusView(ISignature signature, DoubleRect bounds, IValueFactory valueFactory, PageSettings pageSettings, FontStyle2 font)
        {
            this.signature = signature;
            this.bounds = bounds;
            this.valueFactory = valueFactory;
            this.pageSettings = pageSettings;
            // The view keeps the result of font.Clone(), and every TextElement built in
            // BuildLayout is given that instance.
            this.font = font.Clone();
            recoverableSignatureIcon = LoadResource(RecoverableSignatureIconResource);
            invalidSignatureIcon = LoadResource(InvalidSignatureIconResource);
            BuildLayout();
        }

        /// <summary>
        /// Reads the whole resource stream into a byte array using the stream's Length, so the
        /// stream must be able to report its length.
        /// </summary>
        private static byte[] LoadResource(string name)
        {
            System.IO.Stream stream = GrapeCity.Documents.Excel.Resources.ResourceTable.OpenStream(name);
            return StreamExtensions.ReadBytesLong(stream, stream.Length);
        }

        /// <summary>
        /// The tree is fixed: a white GridPanel root holds a vertically centred StackPanel. That
        /// panel holds, in order, the status row, the signature row, a 2-high black rule, the two
        /// suggested-signer lines and the signer line.
        /// </summary>
        private void BuildLayout()
        {
            ElementLayout.GridPanel grid = new ElementLayout.GridPanel();
            ((ElementLayout.LayoutPanel)grid).Background = Color2.White;
            RootPanel = grid;
            ElementLayout.StackPanel content = new ElementLayout.StackPanel
            {
                VerticalPlacement = ElementLayout.VerticalAlignment.Center
            };
            ((ElementLayout.LayoutPanel)grid).Children.Add(content);
            // The status row is 23 high and holds the 14 by 14 icon and the status message;
            // ApplyState shows, hides and aligns it.
            ElementLayout.StackPanel statusRow = new ElementLayout.StackPanel
            {
                Children = ElementLayout.Orientation.Horizontal,
                Height = 23.0,
                Name = "SignatureStatus"
            };
            StatusPanel = statusRow;
            ((ElementLayout.LayoutPanel)content).Children.Add(statusRow);
            ElementLayout.ImageElement icon = new ElementLayout.ImageElement
            {
                Width = 14.0,
                Height = 14.0,
                Margin = new ElementLayout.Thickness(10.0, 0.0, 0.0, 0.0),
                Name = "SignatureStatusIcon",
                VerticalPlacement = ElementLayout.VerticalAlignment.Top
            };
            StatusIcon = icon;
            ((ElementLayout.LayoutPanel)statusRow).Children.Add(icon);
            // The MISSING: texts are placeholders. UpdateContent or ApplyState overwrites each of
            // them during OnUpdateLayout, before the tree is measured.
            ElementLayout.TextElement status = new ElementLayout.TextElement(valueFactory, font)
            {
                Margin = new ElementLayout.Thickness(11.0, 0.0, 10.0, 0.0),
                Brush = Color2.Red,
                Text = "MISSING:SignatureStatusText",
                Name = "SignatureStatusText"
            };
            StatusText = status;
            ((ElementLayout.LayoutPanel)statusRow).Children.Add(status);
            ElementLayout.StackPanel signatureRow = new ElementLayout.StackPanel
            {
                Children = ElementLayout.Orientation.Horizontal,
                Margin = new ElementLayout.Thickness(10.0, 0.0, 0.0, 0.0)
            };
            ((ElementLayout.LayoutPanel)content).Children.Add(signatureRow);
            // The 30-point X is shown at the start of the signature row in every state.
            ElementLayout.TextElement cross = new ElementLayout.TextElement(valueFactory, font)
            {
                FontSize = 30.0,
                Text = "X"
            };
            ((ElementLayout.LayoutPanel)signatureRow).Children.Add(cross);
            // Starts collapsed; UpdateContent shows it only when the signature is signed and its
            // details carry image bytes. It is 30 high, and MaxWidth limits its width to 202.
            ElementLayout.ImageElement image = new ElementLayout.ImageElement
            {
                VerticalPlacement = ElementLayout.VerticalAlignment.Bottom,
                Margin = new ElementLayout.Thickness(12.0, 0.0, 0.0, 7.0),
                VisibilityState = ElementLayout.Visibility.Collapsed,
                Height = 30.0,
                MaxWidth = 202.0,
                Name = "SignatureImage"
            };
            SignatureImageElement = image;
            ((ElementLayout.LayoutPanel)signatureRow).Children.Add(image);
            ElementLayout.TextElement signatureText = new ElementLayout.TextElement(valueFactory, font)
            {
                FontSize = 17.0,
                VerticalPlacement = ElementLayout.VerticalAlignment.Bottom,
                Margin = new ElementLayout.Thickness(13.0, 0.0, 0.0, 4.0),
                Text = "MISSING:SignatureText",
                Name = "SignatureText"
            };
            SignatureTextElement = signatureText;
            ((ElementLayout.LayoutPanel)signatureRow).Children.Add(signatureText);
            ElementLayout.FillStrokeElement line = new ElementLayout.FillStrokeElement
            {
                FillBrush = Color2.Black,
                Height = 2.0
            };
            ((ElementLayout.LayoutPanel)content).Children.Add(line);
            ElementLayout.TextElement line1 = new ElementLayout.TextElement(valueFactory, font)
            {
                Margin = new ElementLayout.Thickness(10.0, 4.0, 0.0, 0.0),
                Text = "MISSING:SignatureLineText1",
                Name = "SignatureLine1"
            };
            SignerLine1 = line1;
            ((ElementLayout.LayoutPanel)content).Children.Add(line1);
            ElementLayout.TextElement line2 = new ElementLayout.TextElement(valueFactory, font)
            {
                Margin = new ElementLayout.Thickness(10.0, 5.0, 0.0, 0.0),
                Text = "MISSING:SignatureLineText2",
                Name = "SignatureLine2"
            };
            SignerLine2 = line2;
            ((ElementLayout.LayoutPanel)content).Children.Add(line2);
            ElementLayout.TextElement signer = new ElementLayout.TextElement(valueFactory, font)
            {
                Margin = new ElementLayout.Thickness(10.0, 6.0, 0.0, 0.0),
                Text = "MISSING:Signer",
                Name = "SignatureSigner"
            };
            SignerElement = signer;
            ((ElementLayout.LayoutPanel)content).Children.Add(signer);
        }

        /// <summary>
        /// Not signed gives NotSigned. A signed signature starts as InvalidSignature. If IsValid is
        /// false but the signature info is still reachable, the check falls back to skipping
        /// validation or to verifying the certificate chain. A passing result gives
        /// RecoverableSignature, which is raised to ValidSignature or ValidSignatureWithoutDate
        /// when validation is skipped or the item has a valid certificate; the setup's ShowSignDate
        /// chooses between those two.
        /// </summary>
        private void UpdateState()
        {
            SignatureState newState = SignatureState.NotSigned;
            if (signature.IsSigned)
            {
                newState = SignatureState.InvalidSignature;
                bool flag = signature.IsValid;
                SignatureInfo info;
                // Example: the signature is signed, IsValid is false, its shape is still in the
                // store, validation is not skipped and the chain reports NoError. The flag becomes
                // true, so the state is at least RecoverableSignature.
                if (!flag && TryGetSignatureInfo(signature, out info))
                {
                    if (signature.Parent.SkipCertificateValidationOnExporting)
                    {
                        flag = true;
                    }
                    else
                    {
                        flag = IsCertificateValid(info.Certificate);
                    }
                }
                if (flag)
                {
                    newState = SignatureState.RecoverableSignature;
                    // The cast requires the signature to be a SignatureItem; any other ISignature
                    // makes it throw InvalidCastException.
                    SignatureItem item = (SignatureItem)signature;
                    if (item.Parent.SkipCertificateValidationOnExporting || item.HasValidCertificate)
                    {
                        ISignatureSetup setup = signature.Setup;
                        // A null setup is treated the same as one with ShowSignDate off, giving
                        // ValidSignatureWithoutDate.
                        if (setup != null && setup.ShowSignDate)
                        {
                            newState = SignatureState.ValidSignature;
                        }
                        else
                        {
                            newState = SignatureState.ValidSignatureWithoutDate;
                        }
                    }
                }
            }
            State = newState;
        }

        /// <summary>
        /// VerifyCertificate reports the chain status as X509ChainStatusFlags, and only NoError
        /// counts as valid, so any set flag makes this false.
        /// </summary>
        private bool IsCertificateValid(X509Certificate2 certificate)
        {
            return System.IO.Packaging.PackageDigitalSignatureManager.VerifyCertificate(certificate) == X509ChainStatusFlags.NoError;
        }

        /// <summary>
        /// Returns false when the signature's shape has been removed from the workbook's signatures, so a
        /// detached shape's stale signature info is never used.
        /// </summary>
        private bool TryGetSignatureInfo(ISignature signature, out SignatureInfo info)
        {
            SignatureShape shape = ((SignatureItem)signature).Entry;
            if (!((WorksheetSignatureSet)signature.Parent).SignatureStore.Signatures.Contains(shape))
            {
                info = null;
                return false;
            }
            info = shape.Signature;
            return true;
        }

        private void ApplyState(SignatureState newState)
        {
            switch (newState)
            {
                case SignatureState.NotSigned:
                    {
                        StatusPanel.VisibilityState = ElementLayout.Visibility.Collapsed;
                        SignerLine2.Margin = new ElementLayout.Thickness(10.0, 6.0, 0.0, 0.0);
                        SignerElement.VisibilityState = ElementLayout.Visibility.Collapsed;
                        break;
                    }
                case SignatureState.ValidSignature:
                    {
                        StatusPanel.VisibilityState = ElementLayout.Visibility.Visible;
                        SignerLine2.Margin = new ElementLayout.Thickness(10.0, 5.0, 0.0, 0.0);
                        SignerElement.VisibilityState = ElementLayout.Visibility.Visible;
                        StatusPanel.HorizontalPlacement = ElementLayout.HorizontalAlignment.Right;
                        StatusIcon.Data = null;
                        StatusText.Brush = Color2.Black;
                        StatusText.VisibilityState = ElementLayout.Visibility.Visible;
                        // The date uses the short date pattern of the culture reached through
                        // signature.Parent.Parent; with no SignDate the status text is empty.
                        string str = string.Empty;
                        DateTime? signDate = signature.SignDate;
                        if (signDate.HasValue)
                        {
                            string shortDatePattern = signature.Parent.Parent.Culture.DateTimeFormat.ShortDatePattern;
                            str = signDate.Value.ToString(shortDatePattern);
                        }
                        StatusText.Text = str;
                        break;
                    }
                case SignatureState.ValidSignatureWithoutDate:
                    {
                        StatusPanel.VisibilityState = ElementLayout.Visibility.Visible;
                        SignerLine2.Margin = new ElementLayout.Thickness(10.0, 5.0, 0.0, 0.0);
                        SignerElement.VisibilityState = ElementLayout.Visibility.Visible;
                        StatusIcon.Data = null;
                        StatusText.VisibilityState = ElementLayout.Visibility.Collapsed;
                        break;
                    }
                case SignatureState.RecoverableSignature:
                    {
                        StatusPanel.VisibilityState = ElementLayout.Visibility.Visible;
                        SignerLine2.Margin = new ElementLayout.Thickness(10.0, 5.0, 0.0, 0.0);
                        SignerElement.VisibilityState = ElementLayout.Visibility.Visible;
                        StatusPanel.HorizontalPlacement = ElementLayout.HorizontalAlignment.Left;
                        StatusIcon.Data = recoverableSignatureIcon;
                        StatusText.Brush = Color2.Red;
                        StatusText.VisibilityState = ElementLayout.Visibility.Visible;
                        // The message is a localized string from ResourceStrings in the same
                        // culture.
                        StatusText.Text = GrapeCity.Documents.Excel.Resources.ResourceStrings.SignatureLineRecoverableSignature(signature.Parent.Parent.Culture);
                        break;
                    }
                case SignatureState.InvalidSignature:
                    {
                        StatusPanel.VisibilityState = ElementLayout.Visibility.Visible;
                        SignerLine2.Margin = new ElementLayout.Thickness(10.0, 5.0, 0.0, 0.0);
                        SignerElement.VisibilityState = ElementLayout.Visibility.Visible;
                        StatusPanel.HorizontalPlacement = ElementLayout.HorizontalAlignment.Left;
                        StatusIcon.Data = invalidSignatureIcon;
                        StatusText.Brush = Color2.Red;
                        StatusText.VisibilityState = ElementLayout.Visibility.Visible;
                        StatusText.Text = GrapeCity.Documents.Excel.Resources.ResourceStrings.SignatureLineInvalidSignature(signature.Parent.Parent.Culture);
                        break;
                    }
                case SignatureState.Initializing:
                    break;
            }
        }

        /// <summary>
        /// Runs before UpdateState on each pass, so the State checks below see the previous pass's
        /// state, or Initializing on the first pass.
        /// </summary>
        private void UpdateContent()
        {
            string str = null;
            DateTime? signDate = signature.SignDate;
            if (signDate.HasValue)
            {
                str = signDate.Value.ToShortDateString();
            }
            // For ValidSignature, RecoverableSignature and InvalidSignature, ApplyState has
            // already set the status text. It does not run again while the state stays the same,
            // so the text is left alone here. Every other state gets the short date from
            // ToShortDateString, which uses the current culture.
            if (State != SignatureState.ValidSignature && State != SignatureState.RecoverableSignature && State != SignatureState.InvalidSignature)
            {
                StatusText.Text = OrEmpty(str);
            }
            byte[] array = null;
            IReadOnlySignatureDetails details = signature.Details;
            if (details != null)
            {
                array = details.SignatureImage;
            }
            SignatureImageElement.Data = array;
            // The image is shown only when the signature is signed and its details carry image
            // bytes; Data is assigned even when the element stays hidden.
            if (array == null || !signature.IsSigned)
            {
                SignatureImageElement.VisibilityState = ElementLayout.Visibility.Collapsed;
            }
            else
            {
                SignatureImageElement.VisibilityState = ElementLayout.Visibility.Visible;
            }
            string str2 = null;
            if (details != null)
            {
                str2 = details.SignatureText;
            }
            SignatureTextElement.Text = OrEmpty(str2);
            // The same rule applies to the signature text: it must be non-empty and the signature
            // must be signed.
            if (string.IsNullOrEmpty(str2) || !signature.IsSigned)
            {
                SignatureTextElement.VisibilityState = ElementLayout.Visibility.Collapsed;
            }
            else
            {
                SignatureTextElement.VisibilityState = ElementLayout.Visibility.Visible;
            }
            ISignatureSetup setup = signature.Setup;
            string str3 = null;
            if (setup != null)
            {
                str3 = setup.SuggestedSigner;
            }
            SignerLine1.Text = OrEmpty(str3);
            string str4 = null;
            if (setup != null)
            {
                str4 = setup.SuggestedSignerLine2;
            }
            SignerLine2.Text = OrEmpty(str4);
            // The signer line is a localized prefix followed by the common name from the
            // certificate's Issuer; without details or a certificate it is empty.
            string str5 = null;
            if (details != null)
            {
                X509Certificate2 signatureCertificate = details.SignatureCertificate;
                if (signatureCertificate != null)
                {
                    string commonName = GetCommonName(signatureCertificate.Issuer);
                    str5 = ResourceStrings.SignatureLineSigner(signature.Parent.Parent.Culture) + commonName;
                }
            }
            SignerElement.Text = OrEmpty(str5);
        }

        /// <summary>
        /// Splits on commas, trims each part and returns the text after the first part that starts
        /// with CN=. For "CN=Example CA, O=Org" it returns "Example CA". With no CN part it returns
        /// an empty string, and because the match is ordinal, a lowercase "cn=" is not found.
        /// </summary>
        private string GetCommonName(string distinguishedName)
        {
            string[] array = distinguishedName.Split(',');
            foreach (string text in array)
            {
                string text2 = text.Trim();
                if (text2.StartsWith("CN=", StringComparison.Ordinal))
                {
                    return text2.Substring(3);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Maps null to an empty string so no element receives a null Text.
        /// </summary>
        private string OrEmpty(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            return text;
        }

        /// <summary>
        /// Content and state are updated first so that measuring sees the final texts and
        /// visibility. The pixel bounds are converted to points, the root is measured at that size
        /// and then arranged in that rectangle, and its visual becomes Content.
        /// </summary>
        protected override void OnUpdateLayout()
        {
            base.OnUpdateLayout();
            UpdateContent();
            UpdateState();
            DoubleRect z = ToPoints(bounds);
            RootPanel.Measure(new DoubleSize(z.Width, z.Height));
            RootPanel.Arrange(z);
            Content = RootPanel.Visual;
        }

        /// <summary>
        /// Each coordinate, including the origin, goes through FormulaUtil.PixelsToPoints.
        /// </summary>
        private DoubleRect ToPoints(DoubleRect rect)
        {
            return new DoubleRect(FormulaUtil.PixelsToPoints(rect.X), FormulaUtil.PixelsToPoints(rect.Y), FormulaUtil.PixelsToPoints(rect.Width), FormulaUtil.PixelsToPoints(rect.Height));
        }
    }
}
