/*
 * Implements password-based document encryption: it pads passwords to 32 bytes, derives an
 * MD5-based file key, builds and checks the owner (O) and user (U) entries, and encrypts or
 * decrypts strings and streams with RC4 or AES using keys specific to each object. When reading,
 * InitializeDecryption runs ValidateEntries and then CheckPasswords, which records PasswordMatches
 * and AccessType and builds the per-object key buffers. When writing, PrepareDocument runs
 * ComputeEncryptionValues instead. Both paths end in SetDefaultAlgorithms. One MD5 digest, one RC4
 * cipher and one AES instance are created in OnInitialize and are rekeyed on every call, so each
 * call overwrites the state the previous one left.
 */
namespace GrapeCity.Documents.Pdf.Security
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using GrapeCity.Documents.Pdf.Localization;
    using GrapeCity.Documents.Pdf.Log;
    using GrapeCity.Documents.Pdf.Spec;
    using Org.BouncyCastle.Crypto.Digests;
    using GrapeCity.Documents.OpenType;
   
    internal abstract class StandardSecurityHandler : SecurityHandlerBase
    {
        /// <summary>
        /// Fixed 32-byte padding. It fills short passwords, it is the whole padded form of a null
        /// password, and it is the input that GetUValue hashes or encrypts.
        /// </summary>
        static readonly byte[] Pad = { 0x28, 0xBF, 0x4E, 0x5E, 0x4E, 0x75, 0x8A, 0x41, 0x64, 0x00, 0x4E, 0x56, 0xFF, 0xFA, 0x01, 0x08, 0x2E, 0x2E, 0x00, 0xB6, 0xD0, 0x68, 0x3E, 0x80, 0x2F, 0x0C, 0xA9, 0xFE, 0x64, 0x53, 0x69, 0x7A };
      
        /// <summary>
        /// Scratch buffer for the 50 MD5 rehash rounds in ComputeEncryptionKey; only the first
        /// key-length bytes (at most 16) are used.
        /// </summary>
        private protected readonly byte[] m_Buf = new byte[1024];
        /// <summary>
        /// File key followed by five slots for the object number and generation; these slots are
        /// rewritten before every RC4 hash.
        /// </summary>
        byte[] m_Arc4Buf;
        MD5Digest m_MdHash;
        Rc4Cipher m_Arc4;

        /// <summary>
        /// Same layout as m_Arc4Buf plus four trailing constant bytes, so it holds key + 5 + 4
        /// bytes; MD5 of the whole array becomes the AES key.
        /// </summary>
        private protected byte[] m_AesKey;
        private protected System.Security.Cryptography.Aes m_Aes;
        private protected int m_EncryptionKeyLength;
        /// <summary>
        /// Algorithm for strings; null means strings pass through untouched and
        /// RequiresUserPassword reports false.
        /// </summary>
        private protected EncryptionAlgorithm? m_StringsAlgorithm;
        /// <summary>
        /// Indexed by (int)EncryptionStreamType; a null slot leaves that stream type unencrypted.
        /// </summary>
        private protected readonly EncryptionAlgorithm?[] m_StreamsAlgorithms = new EncryptionAlgorithm?[4];
        /// <summary>
        /// When set, it is the AES IV used by EncryptBytes; otherwise the IV the Aes instance
        /// already holds is used.
        /// </summary>
        internal byte[] encryptionIv;

        /// <summary>
        /// Stays null until CheckPasswords runs, which is how the obsolete
        /// HasUserPassword/HasOwnerPassword tell "not yet checked" apart from a result.
        /// </summary>
        private protected AccessType? m_AccessType;
        private protected PasswordMatches m_PasswordMatches;
        PasswordCredential m_UserPassword;
        PasswordCredential m_OwnerPassword;

        internal StandardSecurityHandler(IPdfDict dict) : base(dict)
        {
        }

        /// <summary>
        /// New handler for writing: the dictionary gets the Standard filter, and the permission
        /// bits start with every bit set except the two lowest.
        /// </summary>
        public StandardSecurityHandler()
        {
            m_PdfObject.Set(PdfName.Std.Filter, PdfName.Std.Standard);

            Permissions = PermissionFlags.Reserved;
        }

        /// <summary>
        /// Builds the 32-byte form: raw Bytes if given, otherwise the string in the system default
        /// encoding. Example: a 5-byte password yields those 5 bytes followed by the first 27 Pad
        /// bytes; anything longer than 32 bytes is cut to 32.
        /// </summary>
        byte[] PadPassword(PasswordCredential password)
        {
            var paddedPassword = new byte[32];

            if(password == null)
                Array.Copy(Pad, paddedPassword, 32);
            else
            {
                byte[] passBytes;
                if(password.Bytes != null)
                    passBytes = password.Bytes;
                else
                {
                    // If the encoding conversion throws, each char is cast to a byte, which keeps
                    // only its low 8 bits.
                    try
                    {
                        passBytes = Encoding.Convert(Encoding.Unicode, Encoding.Default, Encoding.Unicode.GetBytes(password.String));
                    }
                    catch
                    {
                        passBytes = new byte[password.String.Length];
                        for (int i = 0; i < password.String.Length; i++)
                            passBytes[i] = (byte)password.String[i];
                    }
                }

                if(passBytes.Length < 32)
                {
                    Array.Copy(passBytes, paddedPassword, passBytes.Length);
                    Array.Copy(Pad, 0, paddedPassword, passBytes.Length, 32 - passBytes.Length);
                }
                else
                    Array.Copy(passBytes, paddedPassword, 32);
            }

            return paddedPassword;
        }

        /// <summary>
        /// Derives the value stored as U from the file key. Revision 2 RC4-encrypts Pad with the
        /// key. Revision 3 and later hash Pad plus the document ID, then encrypt that hash. Other
        /// revisions throw. The result is 32 bytes either way.
        /// </summary>
        byte[] GetUValue(byte[] documentId, byte[] key)
        {
            int revision = (int)this.Revision;

            if (revision == 2)
            {
                m_Arc4.ChangeKey(key);
                var data = (byte[])Pad.Clone();
                m_Arc4.Process(data);
                return data;
            }

            // m_MdHash.DoFinal resets the digest, so leftover input from an earlier call cannot
            // leak in here.
            if (revision >= 3)
            {
                m_MdHash.BlockUpdate(Pad, 0, Pad.Length);

                if (documentId != null)
                    m_MdHash.BlockUpdate(documentId, 0, documentId.Length);

                var digest = new byte[16];
                m_MdHash.DoFinal(digest, 0);
                // Only the first 16 bytes carry the hash; the zero tail is encrypted too, but
                // IsLiteralPasswordMatch compares only the first 16 bytes for these revisions.
                byte[] state = new byte[32];
                Array.Copy(digest, 0, state, 0, 16);
                for (int k = 16; k < 32; k++)
                    state[k] = 0;

                var otmp = new byte[key.Length];
                // 20 RC4 passes, each with every key byte XORed with the pass index: pass 0 uses
                // the key itself, and pass 19 uses key ^ 0x13.
                for (int i = 0; i < 20; ++i)
                {
                    for (int j = 0; j < key.Length; ++j)
                        otmp[j] = (byte)(key[j] ^ i);

                    m_Arc4.ChangeKey(otmp);
                    m_Arc4.Process(state);
                }

                return state;
            }

            throw new PdfException(string.Format(Strings.ParserStandardSecurityHandlerUnsupportedRevision, revision));
        }

        /// <summary>
        /// MD5 over the padded password, the O bytes, P as four little-endian bytes and the
        /// document ID, truncated to m_EncryptionKeyLength/8 bytes (at most 16). OwnerValue must
        /// already be set, which is why ComputeEncryptionValues computes O first. A key length of
        /// 40 bits gives a 5-byte key.
        /// </summary>
        byte[] ComputeEncryptionKey(byte[] documentId, byte[] password)
        {
            var bytes = OwnerValue.String.Bytes;
            // A missing P is hashed as Reserved. Example: 0xFFFFFFFC is fed as the bytes FC FF FF
            // FF.
            var cStandard = (uint)Permissions.GetValueOrDefault(PermissionFlags.Reserved);
            int revision = (int)this.Revision;
            bool encryptMetadata = IsPasswordValid();

            m_MdHash.BlockUpdate(password, 0, password.Length);
            m_MdHash.BlockUpdate(bytes, 0, bytes.Length);

            m_MdHash.Update((byte)cStandard);
            m_MdHash.Update((byte)(cStandard >> 8));
            m_MdHash.Update((byte)(cStandard >> 16));
            m_MdHash.Update((byte)(cStandard >> 24));

            if (documentId != null)
                m_MdHash.BlockUpdate(documentId, 0, documentId.Length);

            // When IsPasswordValid() reports false at revision 4 or later, four 0xFF bytes join
            // the hash, so the key differs from the one made when it reports true.
            if (revision >= 4 && !encryptMetadata)
            {
                m_MdHash.Update(255);
                m_MdHash.Update(255);
                m_MdHash.Update(255);
                m_MdHash.Update(255);
            }

            var digest = new byte[16];
            m_MdHash.DoFinal(digest, 0);

            int length = System.Math.Min(this.m_EncryptionKeyLength / 8, digest.Length);
            

            // Revision 3 and later rehash only the first `length` bytes 50 times; revision 2 uses
            // a single MD5.
            if (revision >= 3)
            {
                for (int k = 0; k < 50; ++k)
                {
                    Array.Copy(digest, m_Buf, length);
                    digest = ComputeMd5Hash(m_Buf, 0, length);
                }
            }

            var hash = new byte[length];
            System.Array.Copy(digest, hash, length);
            return hash;
        }

        /// <summary>
        /// Derives the RC4 key that protects O from the padded owner password: one MD5, 50 more
        /// rounds for revision 3 and later, cut to the key length.
        /// </summary>
        byte[] ComputeOwnerRc4Key(byte[] password)
        {
            var digest = ComputeMd5(password);
            int revision = (int)this.Revision;
            if (revision >= 3)
            {
                for (int k = 0; k < 50; ++k)
                    digest = ComputeMd5(digest);
            }

            var key = new byte[System.Math.Min(m_EncryptionKeyLength / 8, digest.Length)];
            System.Array.Copy(digest, key, key.Length);
            return key;
        }

        /// <summary>
        /// Tests a padded password as the user password by recomputing U and comparing it with the
        /// stored U. The stored U must have the same length as the computed one (32 bytes), and
        /// only 32 bytes (revision 2) or 16 bytes are compared.
        /// </summary>
        bool IsLiteralPasswordMatch(byte[] documentId, byte[] password)
        {
            var key = ComputeEncryptionKey(documentId, password);
            var userKey = GetUValue(documentId, key);
            var userValue = UserValue.String.Bytes;
            if (userValue.Length != userKey.Length)
                return false;

            int L = ((int)Revision == 2) ? 32 : 16;
            for (int k = 0; k < L; k++)
            {
                if (userValue[k] != userKey[k])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Builds O by RC4-encrypting the padded user password with the owner-derived key. For
        /// revision 3 and later it adds 19 more passes, with keys XORed with 1 through 19.
        /// </summary>
        byte[] ComputeOValue(byte[] ownerPassword, byte[] userPassword)
        {
            var ownerKey = ComputeOwnerRc4Key(ownerPassword);
            var encrypted = (byte[])userPassword.Clone();

            m_Arc4.ChangeKey(ownerKey);

            m_Arc4.Process(encrypted);
            int revision = (int)this.Revision;
            if (revision >= 3)
            {
                var mkey = new byte[ownerKey.Length];
                for (int i = 1; i <= 19; ++i)
                {
                    for (int j = 0; j < mkey.Length; ++j)
                        mkey[j] = (byte)(ownerKey[j] ^ i);

                    m_Arc4.ChangeKey(mkey);
                    m_Arc4.Process(encrypted);
                }
            }

            return encrypted;
        }

        /// <summary>
        /// Undoes ComputeOValue on the stored O. RC4 applies an XOR keystream, so running the
        /// passes with indices 19 down to 0 recovers the padded user password; index 0 equals the
        /// plain owner key. That result goes out through plainOwnerKey, and the owner password is
        /// accepted if the result passes as a user password.
        /// </summary>
        bool ComputeIsOwnerKeyValid(byte[] documentId, byte[] password, out byte[] plainOwnerKey)
        {
            var ownerKey = ComputeOwnerRc4Key(password);
            var encrypted = (byte[])OwnerValue.String.Bytes.Clone();
            plainOwnerKey = encrypted;
            int revision = (int)this.Revision;

            if (revision == 2)
            {
                m_Arc4.ChangeKey(ownerKey);
                m_Arc4.Process(encrypted);
            }
            else if (revision >= 3)
            {
                var mkey = new byte[ownerKey.Length];
                for (int i = 19; i >= 0; --i)
                {
                    for (int j = 0; j < mkey.Length; ++j)
                        mkey[j] = (byte)(ownerKey[j] ^ i);

                    m_Arc4.ChangeKey(mkey);
                    m_Arc4.Process(encrypted);
                }
            }
            else
                throw new PdfException(string.Format(Strings.ParserStandardSecurityHandlerUnsupportedRevision, revision));

            return IsLiteralPasswordMatch(documentId, encrypted);
        }

        private protected byte[] ComputeMd5(byte[] input)
        {
            return ComputeMd5Hash(input, 0, input.Length);
        }

        /// <summary>
        /// Hashes through the shared digest; DoFinal returns the 16-byte hash and resets the digest
        /// for the next caller.
        /// </summary>
        private protected byte[] ComputeMd5Hash(byte[] input, int offset, int count)
        {
            this.m_MdHash.BlockUpdate(input, offset, count);

            var hash = new byte[16];
            this.m_MdHash.DoFinal(hash, 0);
            return hash;
        }

        /// <summary>
        /// Either throws PdfPasswordException or, if the options allow, only logs an error to
        /// ParserLog.
        /// </summary>
        private protected static void ReportPasswordFailure(EldeRaDocument document, DecryptionOptions options)
        {
            if (options.ThrowExceptionIfInvalidPassword)
                throw new PdfPasswordException();

            EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Error, Strings.ParserInvalidPassword));
        }

        /// <summary>
        /// Creates the shared digest, cipher and AES instance; every key-deriving method above
        /// depends on these existing.
        /// </summary>
        private protected override void OnInitialize()
        {
            base.OnInitialize();
            m_MdHash = new MD5Digest();
            m_Arc4 = new Rc4Cipher();
            m_Aes = Aes.Create();
        }

        /// <summary>
        /// Both the read path and the write path finish here, so strings and all four stream types
        /// default to RC4; overrides can pick other algorithms.
        /// </summary>
        private protected virtual void SetDefaultAlgorithms()
        {
            m_StringsAlgorithm = EncryptionAlgorithm.RC4;
            for (int i = 0; i < m_StreamsAlgorithms.Length; i++)
                m_StreamsAlgorithms[i] = EncryptionAlgorithm.RC4;
        }

        private protected virtual void SetUserCredential(PasswordCredential password)
        {
            m_UserPassword = password;
        }

        private protected virtual void SetOwnerCredential(PasswordCredential password)
        {
            m_OwnerPassword = password;
        }

        /// <summary>
        /// Per-object decryption. The file key in the shared buffer is extended with 3 bytes of the
        /// object number and 2 of the generation, then hashed with MD5. Example: object 0x012345,
        /// generation 0 appends 45 23 01 00 00. With a 40-bit key n = 5.
        /// </summary>
        private protected virtual byte[] DecryptBytes(byte[] data, int length, EncryptionAlgorithm algorithm, int objectNum, int objectGeneration)
        {
            int n = System.Math.Min(this.m_EncryptionKeyLength / 8, 16);
            int keySize = n;

            switch (algorithm)
            {
                case EncryptionAlgorithm.AES:
                    {
                        if (m_AesKey == null)
                            throw new PdfSecurityException(Strings.SecurityInvalidOperationEncryptedDocument);

                        // The first block of AES data is its IV; data shorter than one block
                        // decrypts to an empty array.
                        var blockSizeBytes = m_Aes.BlockSize / 8;
                        if (data.Length < blockSizeBytes)
                            return BitFlags.EmptyBytes;

                        byte[] IV = new byte[blockSizeBytes];
                        Array.Copy(data, 0, IV, 0, IV.Length);

                        m_AesKey[keySize++] = (byte)(objectNum);
                        m_AesKey[keySize++] = (byte)(objectNum >> 8);
                        m_AesKey[keySize++] = (byte)(objectNum >> 16);
                        m_AesKey[keySize++] = (byte)(objectGeneration);
                        m_AesKey[keySize++] = (byte)(objectGeneration >> 8);

                        var hashedKey = ComputeMd5(m_AesKey);
                        m_Aes.Key = hashedKey;
                        m_Aes.IV = IV;

                        // Decryption starts after the IV and uses `length`, not data.Length, so
                        // callers may pass a larger buffer.
                        using (var decryptor = m_Aes.CreateDecryptor())
                            return decryptor.TransformFinalBlock(data, blockSizeBytes, length - blockSizeBytes);
                    }

                case EncryptionAlgorithm.RC4:
                    {
                        if(m_Arc4Buf == null)
                            throw new PdfSecurityException(Strings.SecurityInvalidOperationEncryptedDocument);

                        m_Arc4Buf[keySize++] = (byte)(objectNum);
                        m_Arc4Buf[keySize++] = (byte)(objectNum >> 8);
                        m_Arc4Buf[keySize++] = (byte)(objectNum >> 16);
                        m_Arc4Buf[keySize++] = (byte)(objectGeneration);
                        m_Arc4Buf[keySize++] = (byte)(objectGeneration >> 8);

                        var hashedKey = ComputeMd5(m_Arc4Buf);

                        // The RC4 key is key length + 5 bytes of the hash, at most 16: 10 bytes
                        // for a 40-bit key, 16 bytes for 128 bits.
                        m_Arc4.ChangeKey(hashedKey, 0, System.Math.Min(n + 5, 16));

                        var decrypted = (byte[])data.Clone();
                        m_Arc4.Process(decrypted);
                        return decrypted;
                    }
            }

            throw new InvalidOperationException();
        }

        /// <summary>
        /// Mirror of DecryptBytes with the same per-object key derivation. AES output is IV
        /// followed by ciphertext, the layout that DecryptBytes expects to read.
        /// </summary>
        private protected virtual byte[] EncryptBytes(byte[] data, int length, EncryptionAlgorithm algorithm, int objectNum, int objectGeneration)
        {
            int n = System.Math.Min(this.m_EncryptionKeyLength / 8, 16);
            int keySize = n;

            switch (algorithm)
            {
                case EncryptionAlgorithm.AES:
                    {
                        if (m_AesKey == null)
                            throw new PdfSecurityException(Strings.SecurityInvalidOperationEncryptedDocument);

                        m_AesKey[keySize++] = (byte)(objectNum);
                        m_AesKey[keySize++] = (byte)(objectNum >> 8);
                        m_AesKey[keySize++] = (byte)(objectNum >> 16);
                        m_AesKey[keySize++] = (byte)(objectGeneration);
                        m_AesKey[keySize++] = (byte)(objectGeneration >> 8);

                        var hashedKey = ComputeMd5(m_AesKey);
                        m_Aes.Key = hashedKey;
                        if (encryptionIv != null)
                            m_Aes.IV = encryptionIv;
                        // The Aes instance's padding mode applies, so the ciphertext may be up to
                        // one block longer than `length`.
                        using (var encryptor = m_Aes.CreateEncryptor())
                        {
                            var source = encryptor.TransformFinalBlock(data, 0, length);

                            var encrypted = new byte[m_Aes.IV.Length + source.Length];
                            Array.Copy(m_Aes.IV, encrypted, m_Aes.IV.Length);
                            Array.Copy(source, 0, encrypted, m_Aes.IV.Length, source.Length);

                            return encrypted;
                        }
                    }

                case EncryptionAlgorithm.RC4:
                    {
                        if (m_Arc4Buf == null)
                            throw new PdfSecurityException(Strings.SecurityInvalidOperationEncryptedDocument);

                        m_Arc4Buf[keySize++] = (byte)(objectNum);
                        m_Arc4Buf[keySize++] = (byte)(objectNum >> 8);
                        m_Arc4Buf[keySize++] = (byte)(objectNum >> 16);
                        m_Arc4Buf[keySize++] = (byte)(objectGeneration);
                        m_Arc4Buf[keySize++] = (byte)(objectGeneration >> 8);

                        // RC4 is symmetric, so this is the same keystream XOR as in decryption; it
                        // works on a copy and leaves the caller's array unchanged.
                        var hashedKey = ComputeMd5(m_Arc4Buf);

                        m_Arc4.ChangeKey(hashedKey, 0, System.Math.Min(n + 5, 16));

                        var decrypted = (byte[])data.Clone();
                        m_Arc4.Process(decrypted);
                        return decrypted;
                    }
            }

            throw new InvalidOperationException();
        }

        private protected bool HasNoOwnerCredential()
        {
            return m_OwnerPassword == null;
        }

        /// <summary>
        /// Invalid if neither password matched, or if the flags are exactly
        /// OwnerPasswordEmpty|OwnerPasswordMatch, meaning the owner check passed only through the
        /// empty password while the user check failed. Otherwise an owner match grants Owner and a
        /// user-only match grants User.
        /// </summary>
        private protected AccessType GetAccessType()
        {
            if ((m_PasswordMatches & (PasswordMatches.UserPasswordMatch | PasswordMatches.OwnerPasswordMatch)) == 0 ||
                (m_PasswordMatches == (PasswordMatches.OwnerPasswordEmpty | PasswordMatches.OwnerPasswordMatch)))
            {
                return GrapeCity.Documents.Pdf.Security.AccessType.InvalidPassword;
            }

            if ((m_PasswordMatches & PasswordMatches.OwnerPasswordMatch) != 0)
                return GrapeCity.Documents.Pdf.Security.AccessType.Owner;

            return GrapeCity.Documents.Pdf.Security.AccessType.User;
        }

        /// <summary>
        /// Writing path: computes O from the padded owner and user passwords, then the file key
        /// (which hashes O), then U, and finally the two per-object key buffers.
        /// </summary>
        private protected virtual void ComputeEncryptionValues(EldeRaDocument document)
        {
            var userPass = PadPassword(m_UserPassword);
            // Without an owner credential the padded user password serves as the owner password,
            // so O is still defined.
            var ownerPass = HasNoOwnerCredential() ? userPass : PadPassword(m_OwnerPassword);
            
            var documentID = document.FileID == null ? null : document.FileID.PermanentID;

            var oValue = ComputeOValue(ownerPass, userPass);
            OwnerValue = new PdfString(oValue, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);

            var key = ComputeEncryptionKey(documentID, userPass);

            var hash = GetUValue(documentID, key);
            UserValue = new PdfString(hash, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);

            // The same buffer layout as in CheckPasswords; reading and writing must stay in step
            // for the same key to decrypt.
            m_Arc4Buf = new byte[key.Length + 5];
            Array.Copy(key, m_Arc4Buf, key.Length);

            m_AesKey = new byte[key.Length + 5 + 4];
            Array.Copy(key, m_AesKey, key.Length);
            m_AesKey[m_AesKey.Length - 4] = 0x73;
            m_AesKey[m_AesKey.Length - 3] = 0x41;
            m_AesKey[m_AesKey.Length - 2] = 0x6C;
            m_AesKey[m_AesKey.Length - 1] = 0x54;
        }

        /// <summary>
        /// Rejects a missing revision, a revision below 2, or a missing O or U, reporting through
        /// ReportUnsupported. It marks O and U NotEncrypt so they are never passed through
        /// decryption themselves.
        /// </summary>
        private protected virtual bool ValidateEntries(EldeRaDocument document, DecryptionOptions options)
        {
            var revision = RevisionNumber;

            if(revision == null)
            {
                SecurityHandlerBase.ReportUnsupported(document, options, Strings.ParserInvalidStandardSecurityHandler);
                return false;
            }

            if(revision < 2)
            {
                SecurityHandlerBase.ReportUnsupported(document, options, string.Format(Strings.ParserStandardSecurityHandlerUnsupportedRevision, revision));
                return false;
            }

            var O = this.OwnerValue;
            if(O == null)
            {
                SecurityHandlerBase.ReportUnsupported(document, options, Strings.ParserInvalidStandardSecurityHandler);
                return false;
            }

            O.String.Flags |= PdfStringFlags.NotEncrypt;

            var U = this.UserValue;
            if(U == null)
            {
                SecurityHandlerBase.ReportUnsupported(document, options, Strings.ParserInvalidStandardSecurityHandler);
                return false;
            }

            U.String.Flags |= PdfStringFlags.NotEncrypt;

            return true;
        }

        /// <summary>
        /// Reading path: tests the supplied password first as owner and then as user. It also
        /// checks whether the empty password would pass each test, so PasswordMatches can show
        /// which passwords are blank.
        /// </summary>
        private protected virtual bool CheckPasswords(EldeRaDocument document, DecryptionOptions options)
        {
            var userPass = PadPassword(options.PasswordData);
            var documentID = document.FileID == null ? null : document.FileID.PermanentID;

            m_PasswordMatches = PasswordMatches.None;
            if (ComputeIsOwnerKeyValid(documentID, userPass, out var computedOwner))
            {
                m_PasswordMatches |= PasswordMatches.OwnerPasswordMatch;
                if (IsLiteralPasswordMatch(documentID, userPass))
                    m_PasswordMatches |= PasswordMatches.UserPasswordMatch;

                // After an owner match the recovered padded user password replaces the input,
                // because the file key is always derived from the user password.
                userPass = computedOwner;
            }
            else if (IsLiteralPasswordMatch(documentID, userPass))
                m_PasswordMatches |= PasswordMatches.UserPasswordMatch;

            // With no password supplied, the checks above already used the empty pad, so their
            // match flags double as the "empty" flags.
            if (options.PasswordData == null)
            {
                if ((m_PasswordMatches & PasswordMatches.OwnerPasswordMatch) != 0)
                    m_PasswordMatches |= PasswordMatches.OwnerPasswordEmpty;

                if ((m_PasswordMatches & PasswordMatches.UserPasswordMatch) != 0)
                    m_PasswordMatches |= PasswordMatches.UserPasswordEmpty;
            }
            else
            {
                var emptyPass = PadPassword(null);

                if (ComputeIsOwnerKeyValid(documentID, emptyPass, out var _))
                    m_PasswordMatches |= PasswordMatches.OwnerPasswordEmpty;

                if (IsLiteralPasswordMatch(documentID, emptyPass))
                    m_PasswordMatches |= PasswordMatches.UserPasswordEmpty;
            }

            m_AccessType = GetAccessType();

            if (m_AccessType == GrapeCity.Documents.Pdf.Security.AccessType.InvalidPassword)
            {
                ReportPasswordFailure(document, options);
                return false;
            }

            // The file key is built only after access is granted; on failure m_Arc4Buf and
            // m_AesKey stay null, and Encrypt/DecryptBytes then throw PdfSecurityException.
            var key = ComputeEncryptionKey(documentID, userPass);

            m_Arc4Buf = new byte[key.Length + 5];
            Array.Copy(key, m_Arc4Buf, key.Length);

            m_AesKey = new byte[key.Length + 5 + 4];
            Array.Copy(key, m_AesKey, key.Length);
            m_AesKey[m_AesKey.Length - 4] = 0x73;
            m_AesKey[m_AesKey.Length - 3] = 0x41;
            m_AesKey[m_AesKey.Length - 2] = 0x6C;
            m_AesKey[m_AesKey.Length - 1] = 0x54;

            return true;
        }

        /// <summary>
        /// Clears keys left from an earlier run before checking. Algorithms are set on failure as
        /// well, so later calls reach the null-key exception rather than silently passing data
        /// through.
        /// </summary>
        private protected override bool InitializeDecryption(EldeRaDocument document, DecryptionOptions options)
        {
            m_AesKey = null;
            m_Arc4Buf = null;

            if (ValidateEntries(document, options) &&
                CheckPasswords(document, options))
            {
                SetDefaultAlgorithms();
                document.Security.DecryptionStatus = DecryptionStatus.Success;
                return true;
            }

            SetDefaultAlgorithms();
            document.Security.DecryptionStatus = DecryptionStatus.Failed;
            return false;
        }

        private protected int? RevisionNumber
        {
            get { return m_PdfObject.GetInt(PdfName.Std.R); }
            set { m_PdfObject.SetInt(PdfName.Std.R, value); }
        }

        private protected int? AlgorithmVersion
        {
            get { return m_PdfObject.GetInt(PdfName.Std.V); }
            set { m_PdfObject.SetInt(PdfName.Std.V, value); }
        }

        /// <summary>
        /// Bit values of the P entry. Reserved sets every bit except the two lowest and is also the
        /// default when P is absent.
        /// </summary>
        internal enum PermissionFlags : uint
        {
            Reserved             = 0xFFFFFFFC,
            ExtendedPermissions  = 0x00000F00,
            PrintPermissions     = 0x00000804,
            EditPermissions      = 0x00000528,
            CopyPermissions      = 0x00000210,
            Print                = 0x00000004,
            Modify               = 0x00000008,
            Copy                 = 0x00000010,
            Annotate             = 0x00000020,
            FillForms            = 0x00000100,
            Accessibility        = 0x00000200,
            Assemble             = 0x00000400,
            PrintHighQuality     = 0x00000800,
        }

        /// <summary>
        /// P is stored as a signed int and reinterpreted through uint, so 0xFFFFFFFC round-trips as
        /// -4.
        /// </summary>
        private protected PermissionFlags? Permissions
        {
            get
            {
                var P = m_PdfObject.GetInt(PdfName.Std.P);
                if (P == null)
                    return null;

                return (PermissionFlags)(uint)P;
            }
            set { m_PdfObject.SetInt(PdfName.Std.P, value == null ? default(int?) : (int)(uint)value); }
        }

        private protected PermissionFlags EffectivePermissions => Permissions ?? PermissionFlags.Reserved;

        private protected IPdfString OwnerValue
        {
            get { return m_PdfObject.Get<IPdfString>(PdfName.Std.O, true); }
            set { m_PdfObject.Set(PdfName.Std.O, value); }
        }

        private protected IPdfString UserValue
        {
            get { return m_PdfObject.Get<IPdfString>(PdfName.Std.U, true); }
            set { m_PdfObject.Set(PdfName.Std.U, value); }
        }

        internal override bool IsKeyAvailable() => true;
        
        internal override bool IsPasswordValid() => true;

        /// <summary>
        /// True whenever a string algorithm is set, which happens after SetDefaultAlgorithms.
        /// </summary>
        internal override bool RequiresUserPassword() => m_StringsAlgorithm != null;

        internal override bool ShouldEncryptStream(EncryptionStreamType streamType) => m_StreamsAlgorithms[(int)streamType] != null;

        /// <summary>
        /// Writing path: discards any keys from decryption, then builds new O, U and key buffers
        /// from the credentials.
        /// </summary>
        internal override void PrepareDocument(EldeRaDocument document)
        {
            m_AesKey = null;
            m_Arc4Buf = null;

            ComputeEncryptionValues(document);

            SetDefaultAlgorithms();
        }

        /// <summary>
        /// Empty strings, or a handler with no string algorithm, leave the string untouched.
        /// </summary>
        internal override void DecryptString(PdfString pdfString, int objectNum, int objectGeneration)
        {
            if (pdfString.Count <= 0 || m_StringsAlgorithm == null)
                return;

            var data = DecryptBytes(pdfString.Bytes, pdfString.Count, (EncryptionAlgorithm)m_StringsAlgorithm, objectNum, objectGeneration);

            pdfString.Bytes = data;
        }

        /// <summary>
        /// Reads objectStreamLength bytes from the source into one array, decrypts them if that
        /// stream type has an algorithm, and writes the result.
        /// </summary>
        internal override void TransformStream(Stream sourceStream, Stream destinationStream, int objectStreamLength, EncryptionStreamType streamType, int objectNum, int objectGeneration)
        {
            var data = new byte[objectStreamLength];
            sourceStream.Read(data, 0, data.Length);

            var algorithm = m_StreamsAlgorithms[(int)streamType];
            if(algorithm != null)
                data = DecryptBytes(data, data.Length, (EncryptionAlgorithm)algorithm, objectNum, objectGeneration);

            destinationStream.Write(data, 0, data.Length);
        }

        internal override byte[] DecryptBytes(byte[] data, int objectNum, int objectGeneration)
        {
            if (m_StringsAlgorithm != null)
                return EncryptBytes(data, data.Length, (EncryptionAlgorithm)m_StringsAlgorithm, objectNum, objectGeneration);

            return data;
        }

        /// <summary>
        /// Encrypts with the algorithm chosen for the stream type; data.Length is used and the
        /// length argument is ignored.
        /// </summary>
        internal override byte[] EncryptBytes(byte[] data, int length, EncryptionStreamType streamType, int objectNum, int objectGeneration)
        {
            var algorithm = m_StreamsAlgorithms[(int)streamType];
            if (algorithm != null)
                return EncryptBytes(data, data.Length, (EncryptionAlgorithm)algorithm, objectNum, objectGeneration);

            return data;
        }

        /// <summary>
        /// Disposes the AES instance and drops the digest and cipher; any later key derivation on
        /// this handler fails.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            m_MdHash = null;
            if (m_Aes != null)
            {
                m_Aes.Dispose();
                m_Aes = null;
            }
            m_Arc4 = null;
        }

        /// <summary>
        /// Copies only the key length and credentials; O, U and derived keys are rebuilt later by
        /// PrepareDocument.
        /// </summary>
        public override void AssignFrom(SecurityHandlerBase source)
        {
            base.AssignFrom(source);

            if(!(source is StandardSecurityHandler standard))
                return;

            m_EncryptionKeyLength = standard.m_EncryptionKeyLength;
            m_OwnerPassword  = standard.m_OwnerPassword;
            m_UserPassword = standard.m_UserPassword;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPdfName Filter
        {
            get { return m_PdfObject.Get<IPdfName>(PdfName.Std.Filter, true); }
            private protected set { m_PdfObject.Set(PdfName.Std.Filter, value); }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Version => AlgorithmVersion.Value;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IPdfName SubFilter
        {
            get { return m_PdfObject.Get<IPdfName>(PdfName.Std.SubFilter, true); }
            private protected set { m_PdfObject.Set(PdfName.Std.SubFilter, value); }
        }

        /// <summary>
        /// Null before passwords are checked; otherwise true unless the empty password matched as
        /// user password.
        /// </summary>
        [Obsolete("Use PasswordMatches instead.")]
        public bool? HasUserPassword
        {
            get
            {
                if (m_AccessType == null)
                    return null;
                return (m_PasswordMatches & PasswordMatches.UserPasswordEmpty) == 0;
            }
        }

        [Obsolete("Use PasswordMatches instead.")]
        public bool? HasOwnerPassword
        {
            get
            {
                if (m_AccessType == null)
                    return null;

                return (m_PasswordMatches & PasswordMatches.OwnerPasswordEmpty) == 0;
            }
        }

        public PasswordMatches PasswordMatches => m_PasswordMatches;

        public AccessType? AccessType => m_AccessType;

        /// <summary>
        /// Throws InvalidOperationException when R is missing; the key methods read it after
        /// ValidateEntries has confirmed it.
        /// </summary>
        public int Revision => RevisionNumber.Value;

        /// <summary>
        /// Unchanged values are ignored; otherwise the credential goes through the virtual
        /// SetUserCredential so subclasses can react.
        /// </summary>
        public string UserPassword
        {
            get => m_UserPassword?.String;
            set
            {
                if (m_UserPassword?.String == value)
                    return;
                SetUserCredential(PasswordCredential.Create(value));
            }
        }

        public byte[] UserPasswordBytes
        {
            get => m_UserPassword?.Bytes;
            set
            {
                // For byte arrays this compares references, so an equal but distinct array still
                // replaces the credential.
                if (m_UserPassword?.Bytes == value)
                    return;
                SetUserCredential(PasswordCredential.Create(value));
            }
        }

        public string OwnerPassword
        {
            get => m_OwnerPassword?.String;
            set
            {
                if (m_OwnerPassword?.String == value)
                    return;
                SetOwnerCredential(PasswordCredential.Create(value));
            }
        }

        public byte[] OwnerPasswordBytes
        {
            get => m_OwnerPassword?.Bytes;
            set
            {
                if (m_OwnerPassword?.Bytes == value)
                    return;
                SetOwnerCredential(PasswordCredential.Create(value));
            }
        }
    }
}
