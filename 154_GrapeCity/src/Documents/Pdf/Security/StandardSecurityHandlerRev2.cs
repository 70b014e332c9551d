/*
 * Wraps the standard security handler's encryption dictionary for revisions 2, 3 and 4, with each
 * revision class adding to the one before. Every permission property reads the current
 * EffectivePermissions, changes only its own bits, and writes the result back through Permissions,
 * so other granted bits are kept. Revision 3 adds a key length that is checked and mirrored into
 * the dictionary's Length entry. Revision 4 also keeps a StdCF crypt filter under CF, whose CFM
 * and Length entries are the algorithm and byte length. Revision 4 maps the StrF, StmF, EFF and
 * EncryptMetadata entries to the per-category algorithms used for strings and streams.
 */
using System;
using System.ComponentModel;
using GrapeCity.Documents.Pdf.Spec;
using StdName = GrapeCity.Documents.Pdf.Spec.PdfName.Std;

namespace GrapeCity.Documents.Pdf.Security
{
    /// <summary>
    /// Revision 2 handler with a fixed 40-bit key and four simple permission switches.
    /// </summary>
    internal class StandardSecurityHandlerRev2 : StandardSecurityHandler
    {
        #region object model

        /// <summary>
        /// Wraps an existing encryption dictionary, so it sets no revision or algorithm entries.
        /// </summary>
        internal StandardSecurityHandlerRev2(IPdfDict pdfObject) : base(pdfObject)
        {
        }

        /// <summary>
        /// Used when creating new encryption settings, so it writes revision 2 and algorithm
        /// version 1 into the dictionary.
        /// </summary>
        public StandardSecurityHandlerRev2()
        {
            RevisionNumber = 2;
            AlgorithmVersion = 1;
        }

        /// <summary>
        /// Returns a new handler of the same revision over a null dictionary.
        /// </summary>
        private protected override Wrappers.PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
        {
            return new StandardSecurityHandlerRev2(null);
        }

        private protected override void OnInitialize()
        {
            base.OnInitialize();
            // Runs after base initialization so that the 40-bit length replaces whatever the base
            // set.
            m_EncryptionKeyLength = 40;
        }

        public bool AllowPrint
        {
            get { return (EffectivePermissions & PermissionFlags.Print) != 0; }
            set
            {
                // Setting true ORs in the Print bit and setting false masks it out. Because the
                // value starts from EffectivePermissions, other allowed actions are kept.
                if (value)
                    Permissions = EffectivePermissions | PermissionFlags.Print;
                else
                    Permissions = EffectivePermissions & ~PermissionFlags.Print;
            }
        }

        public bool AllowEditContent
        {
            get { return (EffectivePermissions & PermissionFlags.Modify) != 0; }
            set
            {
                if (value)
                    Permissions = EffectivePermissions | PermissionFlags.Modify;
                else
                    Permissions = EffectivePermissions & ~PermissionFlags.Modify;
            }
        }

        public bool AllowCopyContent
        {
            get { return (EffectivePermissions & PermissionFlags.Copy) != 0; }
            set
            {
                if (value)
                    Permissions = EffectivePermissions | PermissionFlags.Copy;
                else
                    Permissions = EffectivePermissions & ~PermissionFlags.Copy;
            }
        }

        public bool AllowEditAnnotations
        {
            get { return (EffectivePermissions & PermissionFlags.Annotate) != 0; }
            set
            {
                if (value)
                    Permissions = EffectivePermissions | PermissionFlags.Annotate;
                else
                    Permissions = EffectivePermissions & ~PermissionFlags.Annotate;
            }
        }

        #endregion
    }

    /// <summary>
    /// Revision 3 handler with a variable key length from 40 to 128 bits and the finer print, edit
    /// and copy permission groups.
    /// </summary>
    internal class StandardSecurityHandlerRev3 : StandardSecurityHandler
    {
        #region object model

        internal StandardSecurityHandlerRev3(IPdfDict pdfObject) : base(pdfObject)
        {
        }

        /// <summary>
        /// Writes revision 3, version 2 and a Length entry of 128 so a new dictionary matches the
        /// 128-bit key set in OnInitialize.
        /// </summary>
        public StandardSecurityHandlerRev3()
        {
            RevisionNumber = 3;
            AlgorithmVersion = 2;
            StoredKeyLength = 128;
        }

        private protected override Wrappers.PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
        {
            return new StandardSecurityHandlerRev3(null);
        }

        /// <summary>
        /// Reads or writes the encryption dictionary's Length entry in bits. Null means the entry
        /// is absent, which CheckPasswords replaces with a default.
        /// </summary>
        private protected int? StoredKeyLength
        {
            get => m_PdfObject.GetInt(StdName.Length);
            set => m_PdfObject.SetInt(StdName.Length, value);
        }

        private protected override void OnInitialize()
        {
            base.OnInitialize();
            // Starts the in-memory key at 128 bits. The dictionary's Length entry is written
            // separately through StoredKeyLength.
            m_EncryptionKeyLength = 128;
        }

        /// <summary>
        /// Virtual hook that updates only the in-memory length. EncryptionKeyLength calls it after
        /// range checks, and revision 4 overrides it to validate against the algorithm and mirror
        /// the value into its crypt filter.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected virtual void SetEncryptionKeyLength(int value)
        {
            m_EncryptionKeyLength = value;
        }

        private protected override bool CheckPasswords(EldeRaDocument doc, DecryptionOptions options)
        {
            // When reading, the key length comes from the dictionary rather than the constructor
            // default, so a document with Length 40 is checked with a 40-bit key. A missing entry
            // falls back to 40, the format's default for V 2 and 3; a V 4 handler keeps 128.
            m_EncryptionKeyLength = StoredKeyLength ?? (AlgorithmVersion >= 4 ? 128 : 40);
            return base.CheckPasswords(doc, options);
        }

        #region Permissions

        /// <summary>
        /// Gets or sets printing permissions.
        /// </summary>
        /// <seealso cref="PrintingPermissions" />
        public PrintingPermissions PrintingPermissions
        {
            get
            {
                PermissionFlags permissions = EffectivePermissions;
                // Without the Print bit the result is Disabled even if PrintHighQuality is set.
                // For example, Print set and PrintHighQuality clear gives LowResolution.
                if ((permissions & PermissionFlags.Print) == 0)
                {
                    return PrintingPermissions.Disabled;
                }

                if ((permissions & PermissionFlags.PrintHighQuality) == 0)
                {
                    return PrintingPermissions.LowResolution;
                }

                return PrintingPermissions.Enabled;
            }
            set
            {
                // Disabled, or any value not listed in the switch, leaves this at zero, so both
                // print bits end up cleared.
                PermissionFlags permissions = 0;
                switch (value)
                {
                    case PrintingPermissions.Enabled:
                        permissions = PermissionFlags.PrintPermissions;
                        break;
                    case PrintingPermissions.LowResolution:
                        permissions = PermissionFlags.Print;
                        break;
                }
                // Both print bits are cleared before the chosen ones are ORed in, so moving from
                // Enabled to LowResolution drops PrintHighQuality. Non-print bits are kept.
                Permissions = EffectivePermissions & ~(PermissionFlags.Print | PermissionFlags.PrintHighQuality) | permissions;
            }
        }

        /// <summary>
        /// Gets or sets editing permissions.
        /// </summary>
        /// <seealso cref="EditingPermissions" />
        public EditingPermissions EditingPermissions
        {
            get
            {
                PermissionFlags permissions = EffectivePermissions;
                // Each of the four permission bits maps to exactly one editing flag, so a document
                // with only Annotate and FillForms yields those two editing flags combined.
                EditingPermissions editing = EditingPermissions.Disabled;
                if ((permissions & PermissionFlags.Modify) != 0)
                    editing |= EditingPermissions.CreateModifyFormFields;
                if ((permissions & PermissionFlags.Annotate) != 0)
                    editing |= EditingPermissions.CreateModifyAnnotationsFillFieldValues;
                if ((permissions & PermissionFlags.FillForms) != 0)
                    editing |= EditingPermissions.FillFieldValues;
                if ((permissions & PermissionFlags.Assemble) != 0)
                    editing |= EditingPermissions.AssembleDocument;
                return editing;
            }
            set
            {
                PermissionFlags permissions = 0;
                if ((value & EditingPermissions.CreateModifyFormFields) != 0)
                    permissions |= PermissionFlags.Modify;
                if ((value & EditingPermissions.CreateModifyAnnotationsFillFieldValues) != 0)
                    permissions |= PermissionFlags.Annotate;
                if ((value & EditingPermissions.FillFieldValues) != 0)
                    permissions |= PermissionFlags.FillForms;
                if ((value & EditingPermissions.AssembleDocument) != 0)
                    permissions |= PermissionFlags.Assemble;
                // Clears all four editing bits and then sets only the requested ones. Print, copy
                // and accessibility bits pass through unchanged.
                Permissions = EffectivePermissions & ~(PermissionFlags.Modify | PermissionFlags.Annotate | PermissionFlags.FillForms | PermissionFlags.Assemble) | permissions;
            }
        }

        /// <summary>
        /// Gets or sets content copying permissions.
        /// </summary>
        /// <remarks>This method of gettings/setting permissions is obsolete.
        /// Use <see cref="CopyContent"/> and <see cref="CopyContentAccessibility"/> properties instead.
        /// </remarks>
        /// <seealso cref="CopyContentPermissions" />
        [Obsolete("Use CopyContent and CopyContentAccessibility")]
        public CopyContentPermissions CopyContentPermissions
        {
            // Reports Enabled if any bit of the combined CopyPermissions mask is set, so a
            // document with only Accessibility still reads as Enabled.
            get { return (EffectivePermissions & PermissionFlags.CopyPermissions) != 0 ? CopyContentPermissions.Enabled : CopyContentPermissions.Disabled; }
            // Clears both Copy and Accessibility, then restores the combined mask only for
            // Enabled.
            set { Permissions = EffectivePermissions & ~(PermissionFlags.Copy | PermissionFlags.Accessibility) | (value == CopyContentPermissions.Enabled ? PermissionFlags.CopyPermissions : 0); }
        }

        /// <summary>
        /// Gets or sets value of permission to copy or otherwise extract text and graphics from the document.
        /// </summary>
        public bool CopyContent
        {
            get { return (EffectivePermissions & PermissionFlags.Copy) != 0; }
            set
            {
                // Touches only the Copy bit, so Accessibility is left as it was.
                if (value)
                    Permissions = EffectivePermissions | PermissionFlags.Copy;
                else
                    Permissions = EffectivePermissions & ~PermissionFlags.Copy;
            }
        }

        /// <summary>
        /// Gets or sets value of permission to extract text and graphics (in support of accessibility to users with disabilities or for other purposes).
        /// </summary>
        public bool CopyContentAccessibility
        {
            get { return (EffectivePermissions & PermissionFlags.Accessibility) != 0; }
            set
            {
                // Touches only the Accessibility bit, so Copy is left as it was.
                if (value)
                    Permissions = EffectivePermissions | PermissionFlags.Accessibility;
                else
                    Permissions = EffectivePermissions & ~PermissionFlags.Accessibility;
            }
        }

        #endregion

        /// <summary>
        /// Gets or sets encryption key length. Value must be a multiple of 8, in the range 40 to 128 bits.
        /// </summary>
        public int EncryptionKeyLength
        {
            get => m_EncryptionKeyLength;
            set
            {
                // An unchanged value returns before validation, so reassigning the current length
                // never throws, even if it was read from a document.
                if (m_EncryptionKeyLength == value)
                {
                    return;
                }

                // For example, 56 passes, while 36, 136 and 100 (remainder 4 when divided by 8)
                // throw.
                if (value < 40 || value > 128 || value % 8 != 0)
                {
                    throw new ArgumentException();
                }

                // The hook runs first, and Length is then written from the field it set. An
                // override that throws leaves both the field and the dictionary unchanged.
                SetEncryptionKeyLength(value);
                StoredKeyLength = m_EncryptionKeyLength;
            }
        }

        #endregion
    }

    /// <summary>
    /// Revision 4 handler that adds crypt filters, choosing RC4 or AES through the StdCF filter's
    /// CFM entry and controlling encryption of strings, streams, metadata and embedded files
    /// separately.
    /// </summary>
    internal class StandardSecurityHandlerRev4 : StandardSecurityHandlerRev3
    {
        internal StandardSecurityHandlerRev4(IPdfDict pdfObject) : base(pdfObject)
        {
        }

        /// <summary>
        /// The revision 3 constructor runs first and writes Length 128. Its revision and version
        /// entries are then replaced with 4 and 4, and StrF and StmF are pointed at StdCF.
        /// </summary>
        public StandardSecurityHandlerRev4()
        {
            RevisionNumber = 4;
            AlgorithmVersion = 4;
            EncryptStrings = true;
            EncryptStreams = true;
            var stdCF = EnsureStdCryptFilter();
            // PDF spec says:
            // "For security handlers of Revision 4, the value of CFM shall be V2 (RC4, 40 to 128 bits) or AESV2 (AES, 128 bits)."
            // We'll use AES
            stdCF.Set(StdName.CFM, StdName.AESV2);
            // The crypt filter's Length is in bytes, matching SetEncryptionKeyLength, which writes
            // value / 8 (128 bits gives 16).
            stdCF.Set(StdName.Length, PdfNumber.Std.V16);
        }

        private protected override Wrappers.PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
        {
            return new StandardSecurityHandlerRev4(null);
        }

        protected override void SetEncryptionKeyLength(int value)
        {
            // With AES only 128 bits are accepted, so RC4 must be selected before any shorter key
            // can be set.
            if (EncryptionAlgorithm == EncryptionAlgorithm.AES && value != 128)
            {
                throw new ArgumentException(Localization.Strings.SecurityInvalidEncriptionKeyLength2);
            }

            var stdCF = EnsureStdCryptFilter();
            // Bits are converted to bytes for the filter (for example 40 gives 5), and then the
            // base stores the bit length.
            stdCF.SetInt(StdName.Length, value / 8);
            base.SetEncryptionKeyLength(value);
        }

        protected virtual void SetEncryptionAlgorithm(EncryptionAlgorithm value)
        {
            var stdCF = EnsureStdCryptFilter();
            // Only AES maps to AESV2. Every other value is written as V2, the RC4 method.
            if (value == EncryptionAlgorithm.AES)
            {
                stdCF.Set(StdName.CFM, StdName.AESV2);
            }
            else
            {
                stdCF.Set(StdName.CFM, StdName.V2);
            }
            // CFM is written first, so the AES check in SetEncryptionKeyLength already sees AES
            // and accepts 128. If the length is already 128, the setter returns at once.
            if (value == EncryptionAlgorithm.AES)
            {
                // AES in revision 4 uses a 128 bit key.
                EncryptionKeyLength = 128;
            }
        }

        /// <summary>
        /// Read-only lookup that returns null when CF is missing and never creates entries, unlike
        /// EnsureStdCryptFilter.
        /// </summary>
        private protected IPdfDict FindCryptFilter()
        {
            if (!m_PdfObject.TryGet<IPdfDict>(StdName.CF, out var cfDict)) return null;
            return cfDict.Get<IPdfDict>(StdName.StdCF);
        }

        /// <summary>
        /// Creates CF and StdCF only if they are missing, and reuses existing dictionaries. A newly
        /// created StdCF gets AuthEvent DocOpen.
        /// </summary>
        private protected IPdfDict EnsureStdCryptFilter()
        {
            if (!m_PdfObject.TryGet<IPdfDict>(StdName.CF, out var cfDict))
            {
                cfDict = new PdfDict();
                m_PdfObject.Set(StdName.CF, cfDict);
            }
            if (!cfDict.TryGet<IPdfDict>(StdName.StdCF, out var stdCFDict))
            {
                stdCFDict = new PdfDict();
                stdCFDict.Set(StdName.AuthEvent, StdName.DocOpen);
                cfDict.Set(StdName.StdCF, stdCFDict);
            }
            return stdCFDict;
        }

        /// <summary>
        /// Returns true if the crypt filter method specified in the CFM key is supported (V2 or AESV2).
        /// </summary>
        private protected virtual bool ValidateCryptMethod(PdfName encryptedString, EldeRaDocument doc, DecryptionOptions options)
        {
            // Only the V2 and AESV2 method names are accepted. Any other name is reported as an
            // unknown algorithm, with the name filled into the message.
            if (encryptedString == StdName.AESV2 || encryptedString == StdName.V2)
                return true;

            ReportUnsupported(doc, options, string.Format(Localization.Strings.ParserUnknownEncryptionAlgorithm, encryptedString));
            return false;
        }

        private protected override bool ValidateEntries(EldeRaDocument doc, DecryptionOptions options)
        {
            // Base entry checks must pass before the crypt filter is examined.
            if (!base.ValidateEntries(doc, options))
                return false;

            // rev. 4 specific check for decryption of strings/streams...
            IPdfDict stdCF;
            // A missing CF passes this check. When CF is present it must hold exactly one filter,
            // and if that filter is StdCF its CFM must be present and supported.
            if (m_PdfObject.TryGet<IPdfDict>(StdName.CF, out stdCF))
            {
                if (stdCF.Count() != 1)
                {
                    ReportUnsupported(doc, options, Localization.Strings.ParserInvalidStandardSecurityHandler);
                    return false;
                }
                IPdfDict stdCFDict;
                if (stdCF.TryGet<IPdfDict>(StdName.StdCF, out stdCFDict))
                {
                    PdfName encryptedString;
                    if (stdCFDict.TryGet<PdfName>(StdName.CFM, out encryptedString))
                    {
                        if (!ValidateCryptMethod(encryptedString, doc, options))
                            return false;
                    }
                    else
                    {
                        ReportUnsupported(doc, options, Localization.Strings.ParserInvalidStandardSecurityHandler);
                        return false;
                    }
                }
            }

            return true;
        }

        private protected override void SetDefaultAlgorithms()
        {
            // Each category gets the same algorithm when its flag is on and null when it is off.
            // Index 0 holds streams, 1 metadata, 2 embedded files, and 3 is always null.
            var algorithm = EncryptionAlgorithm;
            m_StringsAlgorithm = EncryptStrings ? algorithm : (EncryptionAlgorithm?)null;
            m_StreamsAlgorithms[0] = EncryptStreams ? algorithm : (EncryptionAlgorithm?)null;
            m_StreamsAlgorithms[1] = EncryptMetadata ? algorithm : (EncryptionAlgorithm?)null;
            var eff = EncryptEmbeddedFiles;
            // An explicit EFF entry decides the embedded-files slot. Without one, embedded files
            // follow EncryptStreams.
            if (eff is bool effBool)
            {
                m_StreamsAlgorithms[2] = effBool ? algorithm : (EncryptionAlgorithm?)null;
            }
            else
            {
                m_StreamsAlgorithms[2] = EncryptStreams ? algorithm : (EncryptionAlgorithm?)null;
            }
            m_StreamsAlgorithms[3] = null;
        }

        internal override bool IsKeyAvailable()
        {
            return EncryptStreams;
        }

        internal override bool IsPasswordValid()
        {
            return EncryptMetadata;
        }

        #region object model

        /// <summary>
        /// Gets or sets a value that determines if metadata should be encrypted.
        /// The default value is true.
        /// </summary>
        public bool EncryptMetadata
        {
            // A missing EncryptMetadata entry reads as true.
            get => m_PdfObject.GetBool(StdName.EncryptMetadata, true);
            set
            {
                // An unchanged value writes nothing, so an absent entry is not added just by
                // assigning the default.
                if (EncryptMetadata == value)
                {
                    return;
                }
                m_PdfObject.SetBool(StdName.EncryptMetadata, value, true);
            }
        }

        /// <summary>
        /// Gets or sets encryption algorithm.
        /// </summary>
        public EncryptionAlgorithm EncryptionAlgorithm
        {
            get
            {
                // Without a StdCF filter the algorithm reads as AES. With one, only CFM V2 reads
                // as RC4, and any other method name reads as AES.
                var stdCFDict = FindCryptFilter();
                // if the Filter's CF entry is missing, use AES
                if (stdCFDict == null) return EncryptionAlgorithm.AES;

                var cFM = stdCFDict.Get<IPdfName>(StdName.CFM);
                return cFM.Name == StdName.V2 ? EncryptionAlgorithm.RC4 : EncryptionAlgorithm.AES;
            }
            set { SetEncryptionAlgorithm(value); }
        }

        /// <summary>
        /// Gets or sets a value that determines if strings in the document should be encrypted.
        /// </summary>
        public bool EncryptStrings
        {
            // Strings count as encrypted only when StrF names StdCF. A missing StrF or Identity
            // both read as false.
            get => m_PdfObject.Get<PdfName>(StdName.StrF) == StdName.StdCF;
            set
            {
                if (EncryptStrings == value)
                {
                    return;
                }
                // Turning encryption off writes Identity rather than removing StrF.
                m_PdfObject.Set(StdName.StrF, value ? StdName.StdCF : StdName.Identity);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines if streams in the document should be encrypted.
        /// </summary>
        public bool EncryptStreams
        {
            // Works like EncryptStrings but uses the StmF entry, which also drives the
            // embedded-files default in SetDefaultAlgorithms.
            get => m_PdfObject.Get<PdfName>(StdName.StmF) == StdName.StdCF;
            set
            {
                if (EncryptStreams == value)
                {
                    return;
                }
                m_PdfObject.Set(StdName.StmF, value ? StdName.StdCF : StdName.Identity);
            }
        }

        /// <summary>
        /// Gets or sets a value that determines if embedded files in the document should be encrypted.
        /// </summary>
        /// <remarks>
        /// When no value is set, embedded files encryption depends on <see cref="EncryptStreams"/> value.
        /// Setting EncryptEmbeddedFiles to null removes the EFF key.
        /// </remarks>
        internal bool? EncryptEmbeddedFiles
        {
            get
            {
                // Three states are possible: EFF naming StdCF gives true, any other name gives
                // false, and no EFF entry gives null.
                if (m_PdfObject.TryGet<IPdfName>(StdName.EFF, out var effValue))
                {
                    return effValue.Name == StdName.StdCF;
                }
                return null;
            }
            set
            {
                // Null is compared too, so setting null when EFF is already absent does nothing.
                var current = EncryptEmbeddedFiles;
                if (current == value)
                {
                    return;
                }
                if (value.HasValue)
                {
                    m_PdfObject.Set(StdName.EFF, value.Value ? StdName.StdCF : StdName.Identity);
                }
                else
                {
                    m_PdfObject.Remove(StdName.EFF);
                }
            }
        }

        /// <summary>
        /// Gets or sets the value for Initialization Vector.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public byte[] AesIV { get => encryptionIv; set => encryptionIv = value; }
        #endregion
    }
}
