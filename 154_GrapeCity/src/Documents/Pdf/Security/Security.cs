using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using System;

namespace GrapeCity.Documents.Pdf.Security
{
    /// <summary>
    /// Represents document security of the <see cref="EldeRaDocument"/> object.
    /// </summary>
    public class Security
    {
        /// <summary>
        /// Holds the parse-time decryptor and write-time encryptor separately, so a document can be
        /// read with one handler and saved with another.
        /// </summary>
        private EldeRaDocument _Document;
        internal SecurityHandlerBase Decryptor;
        internal SecurityHandlerBase Encryptor;
        internal DecryptionStatus Status;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="doc"><see cref="EldeRaDocument"/> to which this object will be the security for.</param>
        internal Security(EldeRaDocument doc)
        {
            _Document = doc;
        }

        /// <summary>
        /// Reset.
        /// </summary>
        internal void Reset()
        {
            Decryptor = null;
            Encryptor = null;
            // Reset returns to a state with no handlers and no encryption.
            Status = DecryptionStatus.NotEncrypted;
        }

        /// <summary>
        /// Tells whether encrypted PDF document was decrypted and authenticated successfully.
        /// </summary>
        public DecryptionStatus DecryptionStatus { get => Status; internal set => Status = value; }

        // The names the parser and the writer use: a() resets, b and c are the decrypting and
        // encrypting handlers, d (DecryptStatus) the decryption status.
        internal void a() => Reset();
        internal SecurityHandlerBase b { get => Decryptor; set => Decryptor = value; }
        internal SecurityHandlerBase c { get => Encryptor; set => Encryptor = value; }
        internal DecryptionStatus d { get => Status; set => Status = value; }
        internal DecryptionStatus DecryptStatus => Status;

        /// <summary>
        /// The document owning this Security object.
        /// </summary>
        public EldeRaDocument Doc => _Document;

        /// <summary>
        /// Gets the decryption security handler for the document being parsed.
        /// Typically a security handler that uses password to decrypt a document.
        /// <br/> Not null if the document does not have security options.
        /// <br/> Only valid while the document is being parsed. 
        /// </summary>
        public SecurityHandlerBase DecryptHandler
        {
            get
            {
                return Decryptor;
            }
        }

        /// <summary>
        /// Gets the encryption security handler for the document being created.
        /// <br/>Gets null is the document is not to be encrypted.
        /// <br/>By default, the document is encrypted with <see cref="StandardSecurityHandlerRev6"/>
        /// using <see cref="EldeRaDocument.Password"/> and <see cref="EldeRaDocument.OwnerPassword"/>.
        /// It is also possible to change the handler.
        /// </summary>
        /// <remarks>The usual use case is to let the document be encrypted according to the default rules.
        /// In this case you just have to set <see cref="EldeRaDocument.Password"/>
        /// (or <see cref="EldeRaDocument.OwnerPassword"/>) to a non-empty string.
        /// <br/><br/>To gain more control over the encryption settings,
        /// create a new object of one the following classes:
        /// <list type="bullet">
        /// <item><see cref="StandardSecurityHandlerRev2"/></item>
        /// <item><see cref="StandardSecurityHandlerRev3"/></item>
        /// <item><see cref="StandardSecurityHandlerRev4"/></item>
        /// <item><see cref="StandardSecurityHandlerRev5"/></item>
        /// <item><see cref="StandardSecurityHandlerRev6"/></item>
        /// </list>
        /// and set it to this EncryptHandler property.
        /// </remarks>
        public SecurityHandlerBase EncryptHandler
        {
            get
            {
                return Encryptor;
            }
            set
            {
                if (value == Encryptor)
                {
                    return;
                }
                // Reusing the decrypting handler for writing is rejected; a separate handler
                // object is needed.
                if (value != null && value == Decryptor)
                {
                    // because there will no additional encryption
                    throw new ArgumentException();
                }

                // The handler cannot change once writing has begun, since earlier objects would
                // already be encrypted with the old one.
                if (Doc.CurrentWriteState == DocumentMode.StartDoc)
                {
                    throw new InvalidOperationException(Localization.Strings.SecurityEncryptionHandlerStartDoc);
                }

                // After a failed decryption the content was never decrypted, so re-encrypting it
                // is refused.
                if (Status == DecryptionStatus.Failed)
                {
                    throw new InvalidOperationException(Localization.Strings.SecurityEncryptionHandlerDecryptFailed);
                }

                Encryptor = value;
            }
        }
    }
}
