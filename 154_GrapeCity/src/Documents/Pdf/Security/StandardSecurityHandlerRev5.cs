/*
 * Implements the PDF standard security handler at revision 5, which encrypts with a 256-bit AES
 * file key. When writing, ComputeEncryptionValues hashes the user and owner passwords with salts
 * into the U and O values. The salts are random unless preset through the salt properties. It then
 * wraps the file key under password-derived keys into UE and OE and seals the permissions into
 * Perms. When reading, ValidateEntries requires OE, UE and Perms, then CheckPasswords tests the
 * supplied password against O and U, unwraps the file key and confirms it against Perms. The
 * generated or recovered key is kept in m_AesKey, which EncryptBytes and DecryptBytes require
 * before processing any data.
 */
using GrapeCity.Documents.Pdf.Spec;
using System;
using ComponentModel = System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Security
{
  /// <summary>
  /// This encryption handler can be used to encrypt the PDF file 
  /// with EncryptMetadata mode and AES-256 algorithm with a key length of 256 bits as described in 
  /// ISO 32000-1 Extension Level 3.
  /// </summary>
  /// <seealso cref="GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase" />
  internal class StandardSecurityHandlerRev5 : StandardSecurityHandlerRev4
  {
    /// <summary>
    /// Optional preset values for key generation. GetOrGenerateBytes uses a field as-is when it is
    /// non-null; otherwise fresh random bytes are drawn on each ComputeEncryptionValues call. The
    /// public properties below enforce the lengths: 32 bytes for the file key, 8 per salt and 4 for
    /// the Perms filler.
    /// </summary>
    private protected byte[] _fileEncryptionKey;
    private protected byte[] _userValidationSalt;
    private protected byte[] _userKeySalt;
    private protected byte[] _ownerValidationSalt;
    private protected byte[] _ownerKeySalt;
    private protected byte[] _permsBytes;

    /// <summary>
    /// Wraps an existing encryption dictionary; this constructor itself only passes dict to the
    /// base and sets none of the revision-5 values.
    /// </summary>
    internal StandardSecurityHandlerRev5(IPdfDict dict)
      : base(dict)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="StandardSecurityHandlerRev5"/> class.
    /// </summary>
    public StandardSecurityHandlerRev5()
    {
      // Revision, algorithm version and key length are fixed at their revision-5 values. The
      // standard crypt filter is then set to use AESV3 with a length entry of 32, the key size in
      // bytes.
      RevisionNumber = 5;
      AlgorithmVersion = 5;
      StoredKeyLength = 256;
      var dict = EnsureStdCryptFilter();
      dict.Set(PdfName.Std.CFM, PdfName.Std.AESV3);
      dict.Set(PdfName.Std.Length, PdfNumber.Std.V32);
    }

    private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
    {
      // Merge copies are built through the dictionary constructor with a null dictionary, so none
      // of this instance's fields are carried over here.
      return new StandardSecurityHandlerRev5((IPdfDict)null);
    }

    /// <summary>
    /// Rejects passwords longer than 127 bytes. Raw bytes are measured directly; otherwise the
    /// string's UTF-8 length is counted, so 64 two-byte characters (128 bytes) throw. A null
    /// credential passes.
    /// </summary>
    void CheckPassword(PasswordCredential s)
    {
      if (s == null)
        return;

      if (s.Bytes != null)
      {
        if (s.Bytes.Length > 127)
          throw new ArgumentException(Strings.SecuritySSH5PasswordTooLong);
      }
      else
      {
        var count = System.Text.Encoding.UTF8.GetByteCount(s.String);
        if (count > 127)
          throw new ArgumentException(Strings.SecuritySSH5PasswordTooLong);
      }
    }

    private protected override void OnInitialize()
    {
      base.OnInitialize();

      // Set after base initialization so that any key length assigned there is replaced by 256.
      m_EncryptionKeyLength = 256;
    }

    private protected override void SetUserCredential(PasswordCredential userPassword)
    {
      // The length check runs first, so an over-long password throws before the base setter is
      // reached and nothing is stored.
      CheckPassword(userPassword);
      base.SetUserCredential(userPassword);
    }

    private protected override void SetOwnerCredential(PasswordCredential ownerPassword)
    {
      CheckPassword(ownerPassword);
      base.SetOwnerCredential(ownerPassword);
    }

    /// <summary>
    /// Sets the encryption key length.
    /// </summary>
    /// <param name="value">The encryption key length.</param>
    protected override void SetEncryptionKeyLength(int value)
    {
      // Only 256 is allowed. The value is not stored, because the constructor and OnInitialize
      // already fix the length.
      if (value != 256)
        throw new ArgumentException(Strings.SecuritySSH5InvalidKeyLength);
    }

    /// <summary>
    /// Sets the encryption algorithm.
    /// </summary>
    /// <param name="value">The encryption algorithm.</param>
    protected override void SetEncryptionAlgorithm(EncryptionAlgorithm value)
    {
      // AES is the only accepted algorithm; like the key-length setter, this override only
      // validates and stores nothing.
      if (value != EncryptionAlgorithm.AES)
        throw new ArgumentException(Strings.SecuritySSH5EncryptionAlgorithm);
    }

    /// <summary>
    /// OE entry holds the file key encrypted under a key derived from the owner password and owner
    /// key salt. It is null when absent, which ValidateEntries treats as invalid.
    /// </summary>
    private protected IPdfString OwnerEncryptedKey
    {
      get => m_PdfObject.Get<IPdfString>(PdfName.Std.OE, null);
      set => m_PdfObject.Set(PdfName.Std.OE, value);
    }

    /// <summary>
    /// UE entry holds the file key encrypted under a key derived from the user password and user
    /// key salt.
    /// </summary>
    private protected IPdfString UserEncryptedKey
    {
      get => m_PdfObject.Get<IPdfString>(PdfName.Std.UE, null);
      set => m_PdfObject.Set(PdfName.Std.UE, value);
    }

    /// <summary>
    /// Perms entry is one 16-byte block of permissions and marker bytes, encrypted with the file
    /// key. CheckPasswords uses it to confirm the unwrapped key.
    /// </summary>
    private protected IPdfString EncryptedPerms
    {
      get => m_PdfObject.Get<IPdfString>(PdfName.Std.Perms, null);
      set => m_PdfObject.Set(PdfName.Std.Perms, value);
    }

    /// <summary>
    /// Produces the password bytes hashed into U and O. Without an owner credential, the owner
    /// bytes are the same array as the user bytes, so O is then derived from the user password.
    /// </summary>
    private protected void ComputePasswordHashes(out byte[] userBytes, out byte[] ownerBytes)
    {
      userBytes = GetPasswordBytes(UserPasswordBytes, UserPassword);

      if (HasNoOwnerCredential())
      {
        ownerBytes = userBytes;
        return;
      }

      ownerBytes = GetPasswordBytes(OwnerPasswordBytes, OwnerPassword);
    }

    /// <summary>
    /// Returns the preset array itself, not a copy, when one is given; otherwise it returns n bytes
    /// from a cryptographic random generator.
    /// </summary>
    private protected byte[] GetOrGenerateBytes(byte[] source, int n)
    {
      if (source != null)
        return source;

      var res = new byte[n];
      using (var rng = RandomNumberGenerator.Create())
        rng.GetBytes(res);
      return res;
    }

    private protected override bool ValidateCryptMethod(PdfName cf, EldeRaDocument doc, DecryptionOptions options)
    {
      // AESV3 is accepted here; any other method is left to the revision-4 rules.
      if (cf == PdfName.Std.AESV3)
        return true;
      return base.ValidateCryptMethod(cf, doc, options);
    }

    /// <summary>
    /// After the base checks pass, OE, UE and Perms must all be present. Each is flagged
    /// NotEncrypt, the same flag ComputeEncryptionValues sets when it writes these strings.
    /// </summary>
    private protected override bool ValidateEntries(EldeRaDocument doc, DecryptionOptions options)
    {
      if (!base.ValidateEntries(doc, options))
        return false;

      var str = OwnerEncryptedKey;
      if (str == null)
      {
        ReportUnsupported(doc, options, Strings.ParserInvalidStandardSecurityHandler);
        return false;
      }
      str.String.Flags |= PdfStringFlags.NotEncrypt;

      str = UserEncryptedKey;
      if (str == null)
      {
        ReportUnsupported(doc, options, Strings.ParserInvalidStandardSecurityHandler);
        return false;
      }
      str.String.Flags |= PdfStringFlags.NotEncrypt;

      str = EncryptedPerms;
      if (str == null)
      {
        ReportUnsupported(doc, options, Strings.ParserInvalidStandardSecurityHandler);
        return false;
      }
      str.String.Flags |= PdfStringFlags.NotEncrypt;

      return true;
    }

    /// <summary>
    /// Tests the supplied password as owner and as user, and records which matched and whether the
    /// empty password also matches. It then unwraps the file key along the owner or user path and
    /// checks it against Perms. On success m_AesKey holds the key; on any failure a report is made
    /// and false is returned.
    /// </summary>
    private protected override bool CheckPasswords(EldeRaDocument doc, DecryptionOptions options)
    {
      var ctx = new PasswordCheckState();
      ctx.Handler = this;

      PasswordCredential passwordData = options.PasswordData;
      byte[] password;

      // A missing credential is treated as the empty password, and raw bytes take precedence over
      // the string.
      if (passwordData == null)
        password = BitFlags.EmptyBytes;
      else if (passwordData.Bytes != null)
      {
        password = passwordData.Bytes;
      }
      else
      {
        password = System.Text.Encoding.UTF8.GetBytes(passwordData.String);
      }

      // Longer input is cut to 127 bytes here rather than rejected.
      if (password.Length > 127)
        Array.Resize(ref password, 127);

      // O and U are read once, so every verification below works on the same byte arrays.
      ctx.OwnerValue = OwnerValue.String.Bytes;
      ctx.UserValue = UserValue.String.Bytes;

      m_PasswordMatches = PasswordMatches.None;

      if (VerifyPassword(password, ref ctx))
        m_PasswordMatches |= PasswordMatches.OwnerPasswordMatch;

      if (VerifyUserPassword(password, ref ctx))
        m_PasswordMatches |= PasswordMatches.UserPasswordMatch;

      // With an empty password, a match already proves the empty password works. Otherwise the
      // empty password is tried separately, so the flags can show, for example, that a user
      // password was given while the owner password is empty.
      if (password.Length == 0)
      {
        if ((m_PasswordMatches & PasswordMatches.OwnerPasswordMatch) != 0)
          m_PasswordMatches |= PasswordMatches.OwnerPasswordEmpty;

        if ((m_PasswordMatches & PasswordMatches.UserPasswordMatch) != 0)
          m_PasswordMatches |= PasswordMatches.UserPasswordEmpty;
      }
      else
      {
        if (VerifyPassword(BitFlags.EmptyBytes, ref ctx))
          m_PasswordMatches |= PasswordMatches.OwnerPasswordEmpty;

        if (VerifyUserPassword(BitFlags.EmptyBytes, ref ctx))
          m_PasswordMatches |= PasswordMatches.UserPasswordEmpty;
      }

      m_AccessType = GetAccessType();

      // m_AccessType comes from the match flags via GetAccessType; InvalidPassword ends the check
      // before any key is unwrapped.
      if (m_AccessType == GrapeCity.Documents.Pdf.Security.AccessType.InvalidPassword)
      {
        ReportPasswordFailure(doc, options);
        return false;
      }

      var encryptedFileKey = OwnerEncryptedKey.String.Bytes;
      var encryptedFileKeyU = UserEncryptedKey.String.Bytes;

      byte[] intermediateKey;

      // Owner path: SHA-256 of the password, O bytes 40 to 47 and all of U gives the key that
      // decrypts OE. AES runs in its default mode with a zero IV and no padding, so a 32-byte OE
      // yields a 32-byte file key.
      if (m_AccessType == GrapeCity.Documents.Pdf.Security.AccessType.Owner)
      {
        byte[] tmp;
        using (var sha = SHA256.Create())
        {
          // m_Buf is scratch space for the hash input, and only its used prefix is hashed. For
          // example, a 10-byte password and a 48-byte U hash 10 + 8 + 48 = 66 bytes.
          Array.Copy(password, 0, m_Buf, 0, password.Length);
          Array.Copy(ctx.OwnerValue, 40, m_Buf, password.Length, 8);
          Array.Copy(ctx.UserValue, 0, m_Buf, password.Length + 8, ctx.UserValue.Length);
          tmp = sha.ComputeHash(m_Buf, 0, password.Length + 8 + ctx.UserValue.Length);
        }

        using (var aes = Aes.Create())
        {
          aes.Key = tmp;
          aes.Padding = PaddingMode.None;
          aes.IV = new byte[aes.BlockSize / 8];
          using (var decryptor = aes.CreateDecryptor())
            intermediateKey = decryptor.TransformFinalBlock(encryptedFileKey, 0, encryptedFileKey.Length);
        }
      }
      else
      {
        // User path: SHA-256 of the password and U bytes 40 to 47 gives the key that decrypts UE,
        // with the same zero IV and no padding.
        byte[] tmp;
        using (var sha = SHA256.Create())
        {
          Array.Copy(password, 0, m_Buf, 0, password.Length);
          Array.Copy(ctx.UserValue, 40, m_Buf, password.Length, 8);
          tmp = sha.ComputeHash(m_Buf, 0, password.Length + 8);
        }

        using (var aes = Aes.Create())
        {
          aes.Key = tmp;
          aes.Padding = PaddingMode.None;
          aes.IV = new byte[aes.BlockSize / 8];
          using (var decryptor = aes.CreateDecryptor())
            intermediateKey = decryptor.TransformFinalBlock(encryptedFileKeyU, 0, encryptedFileKeyU.Length);
        }
      }

      var encryptedPerms = EncryptedPerms.String.Bytes;

      // Perms is decrypted in ECB mode with the unwrapped key. Bytes 9 to 11 must equal the marker
      // bytes written by ComputeEncryptionValues, and bytes 0 to 3 hold the permissions.
      using (var aes = Aes.Create())
      {
        aes.Key = intermediateKey;
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.None;
        using (var decryptor = aes.CreateDecryptor())
        {
          var decryptedPerms = decryptor.TransformFinalBlock(encryptedPerms, 0, encryptedPerms.Length);

          if (decryptedPerms[9] != 0x61 || decryptedPerms[10] != 0x64 || decryptedPerms[11] != 0x62)
          {
            ReportUnsupported(doc, options, Strings.SecurityInvalidStandardSecurityHandler5);
            return false;
          }

          // Bytes 0 to 3 are little-endian: FC F0 FF FF gives 0xFFFFF0FC.
          var p = unchecked((uint)(
            ((uint)decryptedPerms[0] << 0) |
            ((uint)decryptedPerms[1] << 8) |
            ((uint)decryptedPerms[2] << 16) |
            ((uint)decryptedPerms[3] << 24)));

          // The decoded value must equal EffectivePermissions; a mismatch is reported as an
          // invalid handler rather than as a wrong password.
          if (p != (uint)EffectivePermissions)
          {
            ReportUnsupported(doc, options, Strings.SecurityInvalidStandardSecurityHandler5);
            return false;
          }
        }
      }

      m_AesKey = intermediateKey;

      return true;
    }

    /// <summary>
    /// Builds U, UE, O, OE and Perms for writing and sets m_AesKey to the file key. The order
    /// matters, because both O hashes include the finished U.
    /// </summary>
    private protected override void ComputeEncryptionValues(EldeRaDocument pdfDocument)
    {
      ComputePasswordHashes(out var userBytes, out var ownerBytes);

      var fileEncryptionKey = GetOrGenerateBytes(_fileEncryptionKey, 32);
      var userValidationSalt = GetOrGenerateBytes(_userValidationSalt, 8);
      var userKeySalt = GetOrGenerateBytes(_userKeySalt, 8);

      byte[] tmp;

      // encryptedFileKeyU (function calculates values U and UE)

      using (var sha = SHA256.Create())
      {
        // U is SHA-256 of the user password and validation salt, followed by that salt and the key
        // salt: 32 + 8 + 8 = 48 bytes.
        Array.Copy(userBytes, 0, m_Buf, 0, userBytes.Length);
        Array.Copy(userValidationSalt, 0, m_Buf, userBytes.Length, userValidationSalt.Length);
        tmp = sha.ComputeHash(m_Buf, 0, userBytes.Length + userValidationSalt.Length);
      }

      var u = new byte[48];
      Array.Copy(tmp, u, tmp.Length);
      Array.Copy(userValidationSalt, 0, u, tmp.Length, userValidationSalt.Length);
      Array.Copy(userKeySalt, 0, u, tmp.Length + userValidationSalt.Length, userKeySalt.Length);

      // The wrapping key is SHA-256 of the user password and key salt. With a zero IV and no
      // padding, the 32-byte file key becomes a 32-byte UE.
      using (var sha = SHA256.Create())
      {
        Array.Copy(userBytes, 0, m_Buf, 0, userBytes.Length);
        Array.Copy(userKeySalt, 0, m_Buf, userBytes.Length, userKeySalt.Length);
        tmp = sha.ComputeHash(m_Buf, 0, userBytes.Length + userKeySalt.Length);
      }

      using (var aes = Aes.Create())
      {
        aes.Key = tmp;
        aes.Padding = PaddingMode.None;
        aes.IV = new byte[aes.BlockSize / 8];
        using (var encryptor = aes.CreateEncryptor())
        {
          var encryptedFilekeyU = encryptor.TransformFinalBlock(fileEncryptionKey, 0, fileEncryptionKey.Length);
          UserEncryptedKey = new PdfString(encryptedFilekeyU, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);
        }
      }

      // encryptedFileKey (function calculates value O, OE)

      byte[] ownerValidationSalt1 = null, ownerKeySalt1 = null;
      ownerValidationSalt1 = GetOrGenerateBytes(_ownerValidationSalt, 8);
      ownerKeySalt1 = GetOrGenerateBytes(_ownerKeySalt, 8);

      byte[] c1;

      // O mirrors U, but each hash also takes the full 48-byte U, so changing the user password or
      // its salts changes O too.
      using (var sha = SHA256.Create())
      {
        Array.Copy(ownerBytes, 0, m_Buf, 0, ownerBytes.Length);
        Array.Copy(ownerValidationSalt1, 0, m_Buf, ownerBytes.Length, ownerValidationSalt1.Length);
        Array.Copy(u, 0, m_Buf, ownerBytes.Length + ownerValidationSalt1.Length, u.Length);
        tmp = sha.ComputeHash(m_Buf, 0, ownerBytes.Length + ownerValidationSalt1.Length + u.Length);
      }

      c1 = new byte[48];
      Array.Copy(tmp, c1, tmp.Length);

      Array.Copy(ownerValidationSalt1, 0, c1, tmp.Length, ownerValidationSalt1.Length);
      Array.Copy(ownerKeySalt1, 0, c1, tmp.Length + ownerValidationSalt1.Length, ownerKeySalt1.Length);

      // The owner wrapping key is SHA-256 of the owner password, owner key salt and U, and it
      // encrypts the same file key into OE.
      using (var sha = SHA256.Create())
      {
        Array.Copy(ownerBytes, 0, m_Buf, 0, ownerBytes.Length);
        Array.Copy(ownerKeySalt1, 0, m_Buf, ownerBytes.Length, ownerKeySalt1.Length);
        Array.Copy(u, 0, m_Buf, ownerBytes.Length + ownerKeySalt1.Length, u.Length);
        tmp = sha.ComputeHash(m_Buf, 0, ownerBytes.Length + ownerKeySalt1.Length + u.Length);
      }

      using (var aes = Aes.Create())
      {
        aes.Key = tmp;
        aes.Padding = PaddingMode.None;
        aes.IV = new byte[aes.BlockSize / 8];
        using (var encryptor = aes.CreateEncryptor())
        {
          var encryptedFileKey = encryptor.TransformFinalBlock(fileEncryptionKey, 0, fileEncryptionKey.Length);
          OwnerEncryptedKey = new PdfString(encryptedFileKey, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);
        }
      }

      // Perms value

      ulong filePermissions = (uint)EffectivePermissions;
      // The 32 permission bits fill the low half and the high half is set to all ones; the value
      // is then written little-endian into m_Buf[0..7]. For example, 0xFFFFF0FC gives FC F0 FF FF
      // FF FF FF FF.
      filePermissions |= 0xFFFFFFFF00000000UL;
      for (int i = 0; i < 8; i++)
      {
        m_Buf[i] = (byte)(filePermissions & 0xff);
        filePermissions >>= 8;
      }

      // Permissions: T/F, a, d, b
      m_Buf[8] = EncryptMetadata ? (byte)'T' : (byte)'F';
      m_Buf[9] = 0x61;
      m_Buf[10] = 0x64;
      m_Buf[11] = 0x62;

      // Bytes 12 to 15 are filler: the preset PermsBytes or four random bytes.
      var rnd = GetOrGenerateBytes(_permsBytes, 4);
      m_Buf[12] = rnd[0];
      m_Buf[13] = rnd[1];
      m_Buf[14] = rnd[2];
      m_Buf[15] = rnd[3];

      // Perms is encrypted with the file key itself in ECB mode as a single 16-byte block, which
      // is why CheckPasswords can verify an unwrapped key by decrypting it.
      using (var aes = Aes.Create())
      {
        aes.Key = fileEncryptionKey;
        aes.Mode = CipherMode.ECB;
        aes.Padding = PaddingMode.None;
        using (var encryptor = aes.CreateEncryptor())
        {
          var encryptedPerms = encryptor.TransformFinalBlock(m_Buf, 0, 16);
          EncryptedPerms = new PdfString(encryptedPerms, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);
        }
      }

      // U and O are the 48-byte arrays built above, stored unencrypted in hex form.
      UserValue = new PdfString(u, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);
      OwnerValue = new PdfString(c1, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt);

      // Content is later encrypted with the file key, not with any password-derived key.
      m_AesKey = fileEncryptionKey;
    }

    /// <summary>
    /// Expects data to be a 16-byte IV followed by ciphertext, and decrypts the remaining length -
    /// 16 bytes with the file key. Throws until CheckPasswords or ComputeEncryptionValues has set
    /// m_AesKey.
    /// </summary>
    private protected override byte[] DecryptBytes(byte[] data, int length, EncryptionAlgorithm algorithm, int keyLength, int revision)
    {
      if (m_AesKey == null)
        throw new PdfSecurityException(Strings.SecurityInvalidOperationEncryptedDocument);

      m_Aes.Key = m_AesKey;
      var iv = new byte[16];
      Array.Copy(data, iv, iv.Length);
      m_Aes.IV = iv;

      using (var decryptor = m_Aes.CreateDecryptor())
      {
        var decrypted = decryptor.TransformFinalBlock(data, 16, length - 16);
        return decrypted;
      }
    }

    /// <summary>
    /// Output is the IV followed by the ciphertext, the layout DecryptBytes reads. When
    /// encryptionIv is set it replaces the IV; otherwise m_Aes keeps the IV it already holds.
    /// </summary>
    private protected override byte[] EncryptBytes(byte[] data, int length, EncryptionAlgorithm algorithm, int keyLength, int revision)
    {
      if (m_AesKey == null)
        throw new PdfSecurityException(Strings.SecurityInvalidOperationEncryptedDocument);

      m_Aes.Key = m_AesKey;
      if (encryptionIv != null)
      {
        m_Aes.IV = encryptionIv;
      }

      using (var encryptor = m_Aes.CreateEncryptor())
      {
        byte[] encrypted = encryptor.TransformFinalBlock(data, 0, length);
        var encryptedPacket = new byte[m_Aes.IV.Length + encrypted.Length];
        Array.Copy(m_Aes.IV, encryptedPacket, m_Aes.IV.Length);
        Array.Copy(encrypted, 0, encryptedPacket, m_Aes.IV.Length, encrypted.Length);
        return encryptedPacket;
      }
    }

    /// <summary>
    /// Fixed at AES; assignments are ignored.
    /// </summary>
    internal EncryptionAlgorithm DefaultEncryptionAlgorithm
    {
      get => EncryptionAlgorithm.AES;
      set { }
    }

    /// <summary>
    /// Fixed at 256; assignments are ignored.
    /// </summary>
    internal int DefaultKeyLength
    {
      get => 256;
      set { }
    }

    /// <summary>
    /// Assigns the state from the specified <see cref="SecurityHandlerBase"/> instance
    /// to this instance.
    /// </summary>
    public override void AssignFrom(SecurityHandlerBase source)
    {
      // The preset arrays are copied by reference, so both handlers then share them. A source of
      // another type leaves these fields unchanged.
      base.AssignFrom(source);

      var srev5 = source as StandardSecurityHandlerRev5;
      if (srev5 == null)
        return;

      _fileEncryptionKey = srev5._fileEncryptionKey;
      _userValidationSalt = srev5._userValidationSalt;
      _userKeySalt = srev5._userKeySalt;
      _ownerValidationSalt = srev5._ownerValidationSalt;
      _ownerKeySalt = srev5._ownerKeySalt;
      _permsBytes = srev5._permsBytes;
    }

    /// <summary>
    /// Preset for the Perms filler bytes. Null means generate; any other value must be exactly 4
    /// bytes or ArgumentException is thrown.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    public byte[] PermsBytes
    {
      get => _permsBytes;
      set
      {
        if (value != null)
        {
          if (value.Length != 4)
            throw new ArgumentException();
        }
        _permsBytes = value;
      }
    }

    /// <summary>
    /// Preset for the user validation salt (U bytes 32 to 39); null or exactly 8 bytes.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    public byte[] UserValidationSalt
    {
      get => _userValidationSalt;
      set
      {
        if (value != null)
        {
          if (value.Length != 8)
            throw new ArgumentException();
        }
        _userValidationSalt = value;
      }
    }

    /// <summary>
    /// Preset for the user key salt (U bytes 40 to 47); null or exactly 8 bytes.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    public byte[] UserKeySalt
    {
      get => _userKeySalt;
      set
      {
        if (value != null)
        {
          if (value.Length != 8)
            throw new ArgumentException();
        }
        _userKeySalt = value;
      }
    }

    /// <summary>
    /// Preset for the owner validation salt (O bytes 32 to 39); null or exactly 8 bytes.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    public byte[] OwnerValidationSalt
    {
      get => _ownerValidationSalt;
      set
      {
        if (value != null)
        {
          if (value.Length != 8)
            throw new ArgumentException();
        }
        _ownerValidationSalt = value;
      }
    }

    /// <summary>
    /// Preset for the owner key salt (O bytes 40 to 47); null or exactly 8 bytes.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    public byte[] OwnerKeySalt
    {
      get => _ownerKeySalt;
      set
      {
        if (value != null)
        {
          if (value.Length != 8)
            throw new ArgumentException();
        }
        _ownerKeySalt = value;
      }
    }

    /// <summary>
    /// Preset file key; null or exactly 32 bytes, the AES-256 key size. Presetting all these values
    /// makes ComputeEncryptionValues repeatable.
    /// </summary>
    [ComponentModel.EditorBrowsable(ComponentModel.EditorBrowsableState.Never)]
    public byte[] FileEncryptionKey
    {
      get => _fileEncryptionKey;
      set
      {
        if (value != null)
        {
          if (value.Length != 32)
            throw new ArgumentException();
        }
        _fileEncryptionKey = value;
      }
    }

    /// <summary>
    /// Non-empty bytes win over the string, and a null or empty pair yields the empty byte array.
    /// No truncation is applied here.
    /// </summary>
    internal static byte[] GetPasswordBytes(byte[] passwordBytes, string passwordString)
    {
      if (passwordBytes != null && passwordBytes.Length > 0)
        return passwordBytes;

      if (!string.IsNullOrEmpty(passwordString))
        return System.Text.Encoding.UTF8.GetBytes(passwordString);

      return BitFlags.EmptyBytes;
    }

    /// <summary>
    /// Owner check: SHA-256 of the password, O bytes 32 to 39 and the whole U, compared with the
    /// first 32 bytes of O.
    /// </summary>
    bool VerifyPassword(byte[] password, ref PasswordCheckState ctx)
    {
      byte[] hash;
      using (var sha = SHA256.Create())
      {
        Array.Copy(password, 0, m_Buf, 0, password.Length);
        Array.Copy(ctx.OwnerValue, 32, m_Buf, password.Length, 8);
        Array.Copy(ctx.UserValue, 0, m_Buf, password.Length + 8, ctx.UserValue.Length);
        hash = sha.ComputeHash(m_Buf, 0, password.Length + 8 + ctx.UserValue.Length);
      }
      return BitFlags.EqualsFrom(hash, 0, ctx.OwnerValue, 0, 32);
    }

    /// <summary>
    /// User check: SHA-256 of the password and U bytes 32 to 39, compared with the first 32 bytes
    /// of U.
    /// </summary>
    bool VerifyUserPassword(byte[] password, ref PasswordCheckState ctx)
    {
      byte[] hash;
      using (var sha = SHA256.Create())
      {
        Array.Copy(password, 0, m_Buf, 0, password.Length);
        Array.Copy(ctx.UserValue, 32, m_Buf, password.Length, 8);
        hash = sha.ComputeHash(m_Buf, 0, password.Length + 8);
      }
      return BitFlags.EqualsFrom(hash, 0, ctx.UserValue, 0, 32);
    }

    /// <summary>
    /// Carries the O and U bytes through the verification calls, and is passed by ref so it is not
    /// copied on each call.
    /// </summary>
    [StructLayout(LayoutKind.Auto)]
    struct PasswordCheckState
    {
      public StandardSecurityHandlerRev5 Handler;

      public byte[] OwnerValue;
      public byte[] UserValue;
    }

  }
}
