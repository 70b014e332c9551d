/*
 * Reads and writes the encryption header of a password-protected package, and decrypts or encrypts
 * its payload with AES. ParseEncryptionInfo fills the instance's fields from either a binary
 * header (minor version 2) or an XML descriptor (version 4.4), and every later call reads that
 * shared state. For the XML form, VerifyPassword must run before DecryptAgileStream, because it
 * stores the password that the stream key is derived from again. For the binary form, Key must
 * hold the file key before DecryptStandardStream. Writing runs the other way: CreateEncryptionInfo
 * derives a fresh 128-bit Key, and EncryptStream then encrypts with that same Key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.Xml;

namespace GrapeCity.Documents.Excel.Encryption
{
    internal class OfficeEncryption
    {
        /// <summary>
        /// The values are key lengths in bytes, so a cast gives the byte count SetKey allocates;
        /// Bits192 gives 24.
        /// </summary>
        internal enum KeySize
        {
            Bits128 = 16,
            Bits192 = 24,
            Bits256 = 32,
        }
        /// <summary>
        /// Written only by SetKey, with the byte length of the chosen KeySize.
        /// </summary>
        int keyLength = 0;
        const int BlockLength = 16;

        /// <summary>
        /// DecryptStandardStream reads this to pick the AES key size; ParseEncryptionInfo changes
        /// it only when the header's key-bit field is 128, 192 or 256.
        /// </summary>
        KeySize keySize = KeySize.Bits128;
        /// <summary>
        /// Holds the standard-encryption key, or, after LoadAgileKey, the key recovered from the
        /// XML descriptor; DecryptBlock, EncryptEcb and DecryptStandardStream take their AES key
        /// size from its length.
        /// </summary>
        byte[] key = null;
        bool isValid;
        /// <summary>
        /// Stored by VerifyPassword and read again by DecryptAgileStream.
        /// </summary>
        string password;
        /// <summary>
        /// Salt from the keyData element; DecryptAgile hashes it with each segment index to build
        /// the IV for each segment.
        /// </summary>
        byte[] keyDataSalt;
        /// <summary>
        /// This field and the two verifier fields below are copied from the first keyEncryptor's
        /// encryptedKey element during parsing.
        /// </summary>
        byte[] encryptedKeyValue;
        byte[] encryptedVerifierHashInput;
        byte[] encryptedVerifierHashValue;

        internal KeySize KeyBits
        { 
            get { return keySize; }
            set { keySize = value;}
        }

        internal byte[] Key
        {
            get { return key; }
            set { key = value; }
        }

        /// <summary>
        /// Key is replaced before the copy, so passing the current Key as keyBytes still copies its
        /// old bytes, as GenerateVerifier does; keyBytes longer than the size throws.
        /// </summary>
        internal void SetKey(KeySize size, byte[] keyBytes)
        {
            keyLength = (int)size;
            Key = new byte[keyLength];
            keyBytes.CopyTo(Key, 0);
        }
        /// <summary>
        /// Decrypts exactly one 16-byte block in ECB mode without padding, with the AES key size
        /// taken from Key's length; bytes of data after the first block are not returned.
        /// </summary>
        internal byte[] DecryptBlock(byte[] data)
        {
            byte[] currentKey = Key;
            Aes aes = Aes.Create();
            aes.KeySize = currentKey.Length * 8;
            aes.Mode = CipherMode.ECB;
            aes.Padding = PaddingMode.None;
            // ECB uses no IV, so null is passed.
            ICryptoTransform ct = aes.CreateDecryptor(currentKey, null);
            CryptoStream cs = new CryptoStream(new MemoryStream(data), ct, CryptoStreamMode.Read);
            byte[] decrypted = new byte[BlockLength];
            cs.Read(decrypted, 0, BlockLength);
            return decrypted;
        }

        /// <summary>
        /// Returns true when the header is accepted and its values are stored in fields; returns
        /// false for an unknown version, a bad size field or a rejected XML descriptor.
        /// </summary>
        internal bool ParseEncryptionInfo(Stream stream)
        {
            BinaryReader br = new BinaryReader(stream);

            // The version numbers are read from the current position, but the seeks below use
            // absolute offsets, so the stream must start at the header's first byte.
            int majorVersion = br.ReadInt16();
            int minorVersion = br.ReadInt16();

            // Major version 3 or 4 with minor version 2 is the binary header; other minor versions
            // fall through to the 4.4 check.
            if (majorVersion == 3 || majorVersion == 4)
            {
                if (minorVersion == 2)
                {

                    // Offset 8 holds the header length. The salt-size field follows the first 12
                    // bytes plus that length, for example 0xA4 + 12 = 176 in headers that
                    // CreateEncryptionInfo writes.
                    stream.Seek(8, SeekOrigin.Begin);

                    long position = br.ReadUInt32() + 12;

                    stream.Seek(28, SeekOrigin.Begin);

                    // Offset 28 holds the key length in bits; any value other than 128, 192 or 256
                    // leaves KeyBits as it was.
                    int bits = br.ReadInt32();

                    if (bits == 128)
                    {
                        KeyBits = KeySize.Bits128;
                    }
                    else if (bits == 192)
                    {
                        KeyBits = KeySize.Bits192;
                    }
                    else if (bits == 256)
                    {
                        KeyBits = KeySize.Bits256;
                    }
                    stream.Seek(position, SeekOrigin.Begin);
                    int size = br.ReadInt32();
                    // The fields after position take 4 + size + size + 4 + 2 * size = 8 + 4 * size
                    // bytes, so this check covers every read below; a salt size of 16 needs 72
                    // bytes.
                    if (size < 0 || position + 8 + (long)size * 4 > stream.Length)
                    {
                        return false;
                    }
                    position = position + 4;
                    stream.Seek(position, SeekOrigin.Begin);
                    salt = br.ReadBytes(size);
                    position = position + size;
                    stream.Seek(position, SeekOrigin.Begin);
                    encryptedVerifier = br.ReadBytes(size);
                    position = position + size;
                    stream.Seek(position, SeekOrigin.Begin);
                    // The verifier-hash length field is read and discarded; the hash is taken as
                    // twice the salt size, which is 32 bytes for a 16-byte salt.
                    br.ReadInt32();
                    position = position + 4;
                    stream.Seek(position, SeekOrigin.Begin);
                    encryptedVerifierHash = br.ReadBytes(size*2);

                    // Closing the BinaryReader also closes stream; the size-check failure above
                    // returns with the stream still open.
                    br.Close();
                    return true;
                }
            }
            // A 4.4 header is followed by a 4-byte reserved value, which must be 0x40, and then by
            // the XML descriptor.
            if (majorVersion == 4 && minorVersion == 4)
            {

                if (br.ReadUInt32() != 0x40)
                {
                    return false;
                }

                // The 8 bytes already read are skipped, so Length - 8 is the rest of the stream
                // only when it began at offset 0.
                byte[] xmlBytes = br.ReadBytes((int)stream.Length - 8);

                if (xmlBytes != null)
                {
                    XmlReader xr = XmlReader.Create(new MemoryStream(xmlBytes));
                    AgileEncryptionInfo info = new AgileEncryptionInfo();
                    // These start as defaults, so info always has both parts; a default KeyData
                    // has a null SaltValue, so a descriptor with no keyData element fails the
                    // check below.
                    info.KeyData = new KeyData();
                    info.DataIntegrity = new DataIntegrity();
                    List<KeyEncryptor> encryptors = new List<KeyEncryptor>();

                    while (xr.Read())
                    {
                        if (xr.NodeType == XmlNodeType.Element)
                        {
                            // Attributes are read one at a time and unknown names are ignored;
                            // saltValue is base64-decoded, which throws FormatException on
                            // malformed text.
                            if (xr.LocalName == "keyData")
                            {
                                KeyData keyData = new KeyData();

                                while (xr.MoveToNextAttribute())
                                {
                                    switch (xr.LocalName)
                                    {
                                        case "saltSize":
                                            keyData.SaltSize = xr.ReadContentAsInt();
                                            break;
                                        case "blockSize":
                                            keyData.BlockSize = xr.ReadContentAsInt();
                                            break;
                                        case "keyBits":
                                            keyData.KeyBits = xr.ReadContentAsInt();
                                            break;
                                        case "hashSize":
                                            keyData.HashSize = xr.ReadContentAsInt();
                                            break;
                                        case "cipherAlgorithm":
                                            keyData.CipherAlgorithm = xr.ReadContentAsString();
                                            break;
                                        case "cipherChaining":
                                            keyData.CipherChaining = xr.ReadContentAsString();
                                            break;
                                        case "hashAlgorithm":
                                            keyData.HashAlgorithm = xr.ReadContentAsString();
                                            break;
                                        case "saltValue":
                                            keyData.SaltValue = Convert.FromBase64String(xr.ReadContentAsString());
                                            break;
                                    }
                                }
                                // Moves back from the attributes to the element so that the outer
                                // Read continues past it.
                                xr.MoveToElement();

                                info.KeyData = keyData;
                            }
                            else if (xr.LocalName == "dataIntegrity")
                            {
                                DataIntegrity integrity = new DataIntegrity();
                                while (xr.MoveToNextAttribute())
                                {
                                    switch (xr.LocalName)
                                    {
                                        case "encryptedHmacKey":
                                            integrity.EncryptedHmacKey = Convert.FromBase64String(xr.ReadContentAsString());
                                            break;
                                        case "encryptedHmacValue":
                                            integrity.EncryptedHmacValue = Convert.FromBase64String(xr.ReadContentAsString());
                                            break;
                                    }
                                }
                                xr.MoveToElement();
                                info.DataIntegrity = integrity;
                            }
                            else if (xr.LocalName == "keyEncryptor")
                            {
                                // Each keyEncryptor gets a fresh EncryptedKey, and Uri keeps its
                                // default when the element has no uri attribute.
                                KeyEncryptor encryptor = new KeyEncryptor();
                                if (xr.MoveToAttribute("uri"))
                                {
                                    encryptor.Uri = xr.ReadContentAsString();
                                    xr.MoveToElement();
                                }
                                EncryptedKey encryptedKey = new EncryptedKey();

                                // Reads children until a node at or above the keyEncryptor's
                                // depth; if several encryptedKey elements appear, later attributes
                                // overwrite earlier ones in the same object.
                                int depth = xr.Depth;
                                while (xr.Read())
                                {
                                    if (xr.Depth <= depth)
                                    {
                                        break;
                                    }
                                    if (xr.NodeType == XmlNodeType.Element)
                                    {
                                        if (xr.LocalName == "encryptedKey")
                                        {
                                            while (xr.MoveToNextAttribute())
                                            {
                                                switch (xr.LocalName)
                                                {
                                                    case "spinCount":
                                                        encryptedKey.SpinCount = xr.ReadContentAsInt();
                                                        break;
                                                    case "saltSize":
                                                        encryptedKey.SaltSize = xr.ReadContentAsInt();
                                                        break;
                                                    case "blockSize":
                                                        encryptedKey.BlockSize = xr.ReadContentAsInt();
                                                        break;
                                                    case "keyBits":
                                                        encryptedKey.KeyBits = xr.ReadContentAsInt();
                                                        break;
                                                    case "hashSize":
                                                        encryptedKey.HashSize = xr.ReadContentAsInt();
                                                        break;
                                                    case "cipherAlgorithm":
                                                        encryptedKey.CipherAlgorithm = xr.ReadContentAsString();
                                                        break;
                                                    case "cipherChaining":
                                                        encryptedKey.CipherChaining = xr.ReadContentAsString();
                                                        break;
                                                    case "hashAlgorithm":
                                                        encryptedKey.HashAlgorithm = xr.ReadContentAsString();
                                                        break;
                                                    case "saltValue":
                                                        encryptedKey.SaltValue = Convert.FromBase64String(xr.ReadContentAsString());
                                                        break;
                                                    case "encryptedVerifierHashInput":
                                                        encryptedKey.EncryptedVerifierHashInput = Convert.FromBase64String(xr.ReadContentAsString());
                                                        break;
                                                    case "encryptedVerifierHashValue":
                                                        encryptedKey.EncryptedVerifierHashValue = Convert.FromBase64String(xr.ReadContentAsString());
                                                        break;
                                                    case "encryptedKeyValue":
                                                        encryptedKey.EncryptedKeyValue = Convert.FromBase64String(xr.ReadContentAsString());
                                                        break;
                                                }
                                            }
                                            xr.MoveToElement();
                                        }
                                    }
                                }
                                encryptor.EncryptedKey = encryptedKey;
                                encryptors.Add(encryptor);
                            }
                        }
                    }

                    xr.Close();
                    // A descriptor with no keyEncryptor element is rejected.
                    if (encryptors.Count == 0)
                    {
                        return false;
                    }
                    info.KeyEncryptors = encryptors.ToArray();

                    if (info != null)
                    {
                        // Only the first key encryptor is used; its values replace the instance
                        // defaults for every later hash, key and decryption step.
                        EncryptedKey first = info.KeyEncryptors[0].EncryptedKey;
                        spinCount = first.SpinCount;
                        blockSize = first.BlockSize;
                        saltSize = first.SaltSize;
                        hashSize = first.HashSize;
                        keyBitLength = first.KeyBits;
                        hashAlgorithm = first.HashAlgorithm;
                        cipherAlgorithm = first.CipherAlgorithm;
                        cipherChaining = first.CipherChaining;
                        encryptedKeyValue = first.EncryptedKeyValue;
                        encryptedVerifierHashInput = first.EncryptedVerifierHashInput;
                        encryptedVerifierHashValue = first.EncryptedVerifierHashValue;
                        salt = first.SaltValue;

                        keyDataSalt = info.KeyData.SaltValue;

                        // These bounds guard later steps. spinCount caps the loop in
                        // DerivePasswordKey. saltSize bytes are copied from the decrypted verifier
                        // input, and keyBitLength / 8 bytes from the decrypted key value, so both
                        // encrypted arrays must be at least that long. For example, 256 key bits
                        // need an encryptedKeyValue of at least 32 bytes.
                        if (spinCount < 0 || spinCount > MaxSpinCount
                            || saltSize < 1 || saltSize > MaxSaltSize
                            || blockSize < 2 || blockSize > MaxBlockSize
                            || keyBitLength <= 0
                            || hashAlgorithm == null
                            || salt == null || keyDataSalt == null
                            || encryptedKeyValue == null
                            || encryptedVerifierHashInput == null
                            || encryptedVerifierHashValue == null
                            || saltSize > encryptedVerifierHashInput.Length
                            || keyBitLength / 8 > encryptedKeyValue.Length)
                        {
                            br.Close();
                            return false;
                        }
                        // IsValid is raised here, once the descriptor's sizes and required values
                        // pass.
                        isValid = true;

                        br.Close();

                        // The cipherMode chosen here is the one EncryptAgile and DecryptAgile use.
                        switch (cipherChaining)
                        {
                            case "ChainingModeCBC":
                                cipherMode = System.Security.Cryptography.CipherMode.CBC;
                                break;
                            case "ChainingModeCFB":
                                break;
                        }

                        // Only the exact, case-sensitive name AES is accepted.
                        if (cipherAlgorithm != "AES")
                        {
                            return false;
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a version 3.2 standard-encryption header for 128-bit AES with a fresh random salt
        /// and verifier. The values are written in the field order that ParseEncryptionInfo reads
        /// back. A null password, or one over 255 characters, yields null.
        /// </summary>
        internal MemoryStream CreateEncryptionInfo(string password)
        {
            if (password == null || password.Length > 256)
            {
                return null;
            }

            MemoryStream co = new MemoryStream();
            BinaryWriter cj = new BinaryWriter(co);
            // Version 3.2, written as two unsigned 16-bit values that ParseEncryptionInfo reads
            // back as 3 and 2.
            cj.Write((ushort)3);
            cj.Write((ushort)2);
            cj.Write(0x24);
            // ParseEncryptionInfo reads this value at offset 8 and adds 12 to it. It must equal
            // the bytes written from offset 12 through the terminating short: 24 + 8 + 130 + 2 =
            // 164.
            cj.Write(0xA4);
            cj.Write(0x24);
            cj.Write(0x00);
            cj.Write(26126);
            cj.Write(32772);
            // The key bits land at offset 28, which ParseEncryptionInfo maps to KeySize.Bits128.
            cj.Write(128);
            cj.Write(24);
            cj.Write(0L);
            string text = "Microsoft Enhanced RSA and AES Cryptographic Provider (Prototype)";
            // The 65-character name takes 130 bytes in UTF-16; changing it moves the salt-size
            // field, so the header length above must change with it.
            cj.Write(Encoding.Unicode.GetBytes(text));
            cj.Write((short)0);
            // A salt size of 16, written at offset 176, where ParseEncryptionInfo's position
            // arithmetic lands.
            cj.Write(16);
            if (!GenerateVerifier(password))
            {
                return null;
            }
            // The new verifier is decrypted and checked before it is written; if the check fails,
            // the stream ends at the salt-size field.
            if (VerifyVerifier())
            {
                cj.Write(salt);
                cj.Write(encryptedVerifier);
                // ParseEncryptionInfo reads and discards this int; the 32-byte hash after it
                // matches that method's read of 2 * size bytes.
                cj.Write(0x14);
                cj.Write(encryptedVerifierHash);
            }
            // Rewound so the caller reads from the first header byte.
            co.Seek(0L, SeekOrigin.Begin);
            return co;
        }

        /// <summary>
        /// Sets salt, Key, encryptedVerifier and encryptedVerifierHash as side effects. Key becomes
        /// the 16-byte standard key derived from the password and the new salt. This rejects more
        /// than 255 characters, and CreateEncryptionInfo then yields null.
        /// </summary>
        private bool GenerateVerifier(string password)
        {
            if (password == null || (password != null && password.Length > 0xFF))
            {
                return false;
            }
            // Two random 16-byte buffers: the first becomes the salt and the second the plain
            // verifier.
            byte[] array = new byte[16];
            byte[] array2 = new byte[16];
            RandomNumberGenerator rng = RandomNumberGenerator.Create();
            rng.GetBytes(array);
            rng.GetBytes(array2);
            salt = array;
            // salt must be assigned first, because DeriveAgileKey reads that field.
            Key = DeriveAgileKey(password);
            this.SetKey(KeySize.Bits128, Key);
            // SHA1 gives 20 bytes, which EncryptEcb zero-pads to 32, the default size of
            // encryptedVerifierHash; the 16-byte verifier encrypts to 16 bytes.
            byte[] bytes = SHA1.Create().ComputeHash(array2);
            encryptedVerifier = EncryptEcb(array2);
            encryptedVerifierHash = EncryptEcb(bytes);
            return true;
        }

        /// <summary>
        /// ParseEncryptionInfo sets this once an XML descriptor passes its bounds.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return isValid;
            }
            set
            {
                isValid = value;
            }
        }
        /// <summary>
        /// Builds an IV of exactly size bytes from source, or from the hash of source followed by
        /// blockKey, cut to size or extended with bytes of value 54. With SHA1 and size 16, the
        /// 20-byte hash is cut to 16; with size 32, it gets 12 bytes of 54.
        /// </summary>
        private byte[] GenerateIv(byte[] source, byte[] blockKey, int size)
        {
            byte[] array = source;
            if (blockKey != null)
            {
                array = this.HashConcat(array, blockKey);
            }
            byte[] array2 = new byte[size];
            int num = array.Length;
            if (num >= size)
            {
                System.Array.Copy(array, 0, array2, 0, size);
            }
            else
            {
                System.Array.Copy(array, 0, array2, 0, num);
            }
            // When num >= size this loop does not run, so padding happens only for short input.
            for (int i = num; i < size; i++)
            {
                array2[i] = 54;
            }
            return array2;
        }

        /// <summary>
        /// Hashes the salt followed by the UTF-16 password, hashes spinCount more times with each
        /// 4-byte iteration index prepended, then hashes once more with blockKey appended. The
        /// result is cut to keyBitLength / 8 bytes or padded with 54. SHA1 with 256 key bits gives
        /// 20 hash bytes plus 12 bytes of 54, and SHA512 with 128 bits keeps the first 16.
        /// </summary>
        private byte[] DerivePasswordKey(string password, byte[] blockKey, byte[] saltValue)
        {
            if (password == null || password.Length < 0)
            {
                return null;
            }
            byte[] bytes = Encoding.Unicode.GetBytes(password);
            byte[] array = this.HashConcat(saltValue, bytes);
            // With the default spinCount of 100000, this makes 100002 hash computations per
            // derived key; VerifyPassword derives two keys and LoadAgileKey one.
            for (int i = 0; i < this.spinCount; i++)
            {
                // BitConverter gives the index as four bytes in the platform's byte order.
                byte[] bytes2 = BitConverter.GetBytes(i);
                array = this.HashConcat(bytes2, array);
            }
            array = this.HashConcat(array, blockKey);
            int num = this.keyBitLength / 8;
            byte[] array2 = new byte[num];
            int num2 = array.Length;
            if (num2 >= num)
            {
                System.Array.Copy(array, 0, array2, 0, num);
            }
            else
            {
                System.Array.Copy(array, 0, array2, 0, num2);
            }
            for (int j = num2; j < num; j++)
            {
                array2[j] = 54;
            }
            return array2;
        }

        /// <summary>
        /// The hash comes from the descriptor's hashAlgorithm, compared case-insensitively. Any
        /// unlisted name falls back to the 128-bit DualLineHash128.
        /// </summary>
        private HashAlgorithm CreateHashAlgorithm()
        {
            HashAlgorithm result;
            switch (this.hashAlgorithm.ToUpperInvariant())
            {
                case "SHA1":
                    result = SHA1.Create();
                    return result;
                case "SHA256":
                    result = SHA256.Create();
                    return result;
                case "SHA384":
                    result = SHA384.Create();
                    return result;
                case "SHA512":
                    result = SHA512.Create();
                    return result;
                default:
                    result = new DualLineHash128();
                    return result;
            }
        }
        /// <summary>
        /// Decrypts the stored verifier input with a key built from VerifierInputBlockKey and
        /// hashes it. It then encrypts the first saltSize hash bytes with a key built from
        /// VerifierValueBlockKey and compares the result with the stored verifier hash value. The
        /// password stored here is reused by DecryptAgileStream.
        /// </summary>
        internal bool VerifyPassword(string password)
        {
            this.password = password;
            // With no block key, the IV is the salt cut or padded to blockSize; a 16-byte salt
            // with blockSize 16 is used unchanged.
            byte[] array = this.GenerateIv(this.salt, null, this.blockSize);
            byte[] array2 = this.DerivePasswordKey(password, this.VerifierInputBlockKey, this.salt);
            // Keeps saltSize bytes of the decrypted input; the parse checks ensure the encrypted
            // input is at least that long.
            byte[] bytes = this.DecryptAgile(this.saltSize, array2, this.encryptedVerifierHashInput, array);
            bytes = this.CreateHashAlgorithm().ComputeHash(bytes);
            // A hash shorter than the salt cannot supply saltSize bytes, so the password is
            // refused.
            if (bytes.Length < this.saltSize)
            {
                return false;
            }
            byte[] array3 = new byte[this.saltSize];
            Array.Copy(bytes, 0, array3, 0, this.saltSize);
            array2 = this.DerivePasswordKey(password, this.VerifierValueBlockKey, this.salt);
            // EncryptAgile uses no padding, so saltSize must be a multiple of the AES block for
            // this call to succeed.
            byte[] array4 = this.EncryptAgile(array3, array2, array);
            // Only the shorter of the two lengths is compared: 16 encrypted bytes checked against
            // a 64-byte stored value compares 16 bytes.
            int num = this.encryptedVerifierHashValue.Length;
            if (num > array4.Length)
            {
                num = array4.Length;
            }
            for (int i = 0; i < num; i++)
            {
                if (array4[i] != this.encryptedVerifierHashValue[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Recovers the stream key. A key built from KeyValueBlockKey decrypts encryptedKeyValue
        /// with the salt as IV, and the first keyBitLength / 8 bytes of the result replace Key.
        /// </summary>
        private void LoadAgileKey(string password)
        {
            byte[] passwordKey = this.DerivePasswordKey(password, this.KeyValueBlockKey, this.salt);
            byte[] iv = this.GenerateIv(this.salt, null, this.blockSize);
            int num = this.keyBitLength / 8;
            this.Key = this.DecryptAgile(num, passwordKey, this.encryptedKeyValue, iv);
        }

        /// <summary>
        /// AES with the parsed chaining mode and no padding, so data must be a whole number of
        /// 16-byte blocks.
        /// </summary>
        private byte[] EncryptAgile(byte[] data, byte[] keyBytes, byte[] iv)
        {
            Aes aes = System.Security.Cryptography.Aes.Create();
            aes.Mode = this.cipherMode;
            aes.Padding = PaddingMode.None;
            aes.KeySize = this.keyBitLength;
            ICryptoTransform transform = aes.CreateEncryptor(keyBytes, iv);
            MemoryStream memoryStream = new MemoryStream();
            CryptoStream cryptoStream = new CryptoStream(memoryStream, transform, CryptoStreamMode.Write);
            cryptoStream.Write(data, 0, data.Length);
            cryptoStream.FlushFinalBlock();
            // MemoryStream.ToArray still returns the contents after disposal, so the result
            // survives these Dispose calls.
            memoryStream.Dispose();
            cryptoStream.Dispose();
            return memoryStream.ToArray();
        }

        /// <summary>
        /// Decrypts data in 4096-byte segments and returns its first length bytes. A given iv is
        /// reused for every segment; with null, segment i uses the hash of keyDataSalt and the
        /// 4-byte index i, cut or padded to blockSize. Example: 10000 bytes give segments 0 and 1
        /// of 4096 bytes and segment 2 of 1808 bytes.
        /// </summary>
        private byte[] DecryptAgile(int length, byte[] keyBytes, byte[] data, byte[] iv)
        {
            SymmetricAlgorithm symmetricAlgorithm = System.Security.Cryptography.Aes.Create();
            symmetricAlgorithm.Mode = this.cipherMode;
            symmetricAlgorithm.KeySize = this.keyBitLength;
            if (keyBytes != null)
            {
                symmetricAlgorithm.Key = keyBytes;
            }
            // With no padding, each segment length must be a multiple of the AES block, or
            // TransformFinalBlock throws.
            symmetricAlgorithm.Padding = PaddingMode.None;
            byte[] array = null;
            byte[] array2 = new byte[data.Length];
            int num = 0;
            int num2 = 4096;
            int num3 = data.Length / num2;
            for (int i = 0; i < num3; i++)
            {
                if (iv != null)
                {
                    symmetricAlgorithm.IV = iv;
                }
                else
                {
                    symmetricAlgorithm.IV = this.GenerateIv(this.keyDataSalt, BitConverter.GetBytes(i), this.blockSize);
                }
                // A new decryptor for each segment picks up that segment's IV, so CBC chaining
                // restarts at every 4096-byte boundary.
                Array.Copy(symmetricAlgorithm.CreateDecryptor().TransformFinalBlock(data, num, num2), 0, array2, num, num2);
                num += num2;
            }
            int num4 = data.Length % num2;
            if (num4 > 0)
            {
                if (iv != null)
                {
                    symmetricAlgorithm.IV = iv;
                }
                else
                {
                    symmetricAlgorithm.IV = this.GenerateIv(this.keyDataSalt, BitConverter.GetBytes(num3), this.blockSize);
                }
                Array.Copy(symmetricAlgorithm.CreateDecryptor().TransformFinalBlock(data, num, num4), 0, array2, num, num4);
            }
            if (array2 != null)
            {
                array = new byte[length];
                // Array.Copy throws if length exceeds data.Length; each caller here relies on a
                // check made earlier, either in the parse bounds or in DecryptAgileStream.
                Array.Copy(array2, 0, array, 0, length);
            }
            return array;
        }
        /// <summary>
        /// Reads an 8-byte little-endian plain length, decrypts the rest with a separate IV for
        /// each segment, and trims the result to that length. Example: a length of 5000 with 5008
        /// encrypted bytes decrypts segments of 4096 and 912 bytes and returns 5000.
        /// </summary>
        internal bool DecryptAgileStream(Stream input, out Stream output)
        {
            output = null;
            if (input == null)
            {
                return false;
            }
            BinaryReader br = new BinaryReader(input);

            ulong length = br.ReadUInt64();
            // ReadBytes takes Length - 8 bytes, which is the rest of the stream only when input
            // started at position 0.
            byte[] data = br.ReadBytes((int)input.Length - 8);
            if (length > (ulong)data.Length)
            {
                return false;
            }

            // Derives the stream key again from the password that VerifyPassword stored.
            this.LoadAgileKey(this.password);

            byte[] tempb = this.DecryptAgile((int)length, this.Key, data, null);

            if (tempb != null)
            {
                output = new MemoryStream(tempb);
                // Closing the reader also closes input; the result is a new MemoryStream over the
                // plain bytes.
                br.Close();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds the 16-byte standard key. It hashes the salt followed by the UTF-16 password,
        /// then hashes 50000 times with the iteration index prepended, then once more with a zero
        /// index appended. That hash is XORed into 64 bytes of value 54, hashed with SHA1, and cut
        /// to 16 bytes. HashConcat uses the hashAlgorithm field, which is SHA1 unless a parsed
        /// descriptor changed it, while the last step is SHA1 in every case.
        /// </summary>
        internal byte[] DeriveAgileKey(string password)
        {
            if (password == null || password.Length < 0)
            {
                return null;
            }
            byte[] bytes = Encoding.Unicode.GetBytes(password);
            byte[] array = this.HashConcat(this.salt, bytes);

            for (int i = 0; i < 50000; i++)
            {
                byte[] bytes2 = BitConverter.GetBytes(i);
                array = this.HashConcat(bytes2, array);
            }

            array = this.HashConcat(array, BitConverter.GetBytes(0));
            SHA1 sHA = SHA1.Create();
            byte[] array2 = new byte[64];
            for (int j = 0; j < array2.Length; j++)
            {
                array2[j] = 54;
            }
            // The hash must not exceed 64 bytes; the listed SHA hashes are 20 to 64 bytes, and
            // with SHA1 only the first 20 buffer bytes change.
            for (int k = 0; k < array.Length; k++)
            {
                array2[k] = (byte)(array2[k] ^ array[k]);
            }
            array = sHA.ComputeHash(array2);
            byte[] array3 = new byte[16];
            Array.Copy(array, array3, 16);
            return array3;
        }

        /// <summary>
        /// Hashes first followed by second, with a new instance from CreateHashAlgorithm on each
        /// call, so no hash state carries over between calls.
        /// </summary>
        private byte[] HashConcat(byte[] first, byte[] second)
        {
            HashAlgorithm hashAlgorithm = this.CreateHashAlgorithm();
            byte[] array = new byte[first.Length + second.Length];
            first.CopyTo(array, 0);
            second.CopyTo(array, first.Length);
            return hashAlgorithm.ComputeHash(array);
        }

        /// <summary>
        /// Decrypts the first block of both verifier fields, hashes the verifier with SHA1, and
        /// compares the first encryptedVerifier.Length bytes with the decrypted hash block; for
        /// 16-byte fields, that is 16 of the 20 SHA1 bytes.
        /// </summary>
        internal bool VerifyVerifier()
        {
            byte[] verifier = this.DecryptBlock(this.encryptedVerifier);
            byte[] verifierHash = this.DecryptBlock(this.encryptedVerifierHash);

            var v = SHA1.Create();

            verifier = v.ComputeHash(verifier);


            for (int i = 0; i < this.encryptedVerifier.Length; i++)
            {
                if (verifier[i] != verifierHash[i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Reads an 8-byte plain length, decrypts the whole remaining payload as AES-ECB without
        /// padding using Key, and copies out that many bytes. Key must hold the file key before the
        /// call. Example: 5000 declared bytes with a 5008-byte payload return 5000 bytes.
        /// </summary>
        internal bool DecryptStandardStream(Stream input, out Stream output)
        {
            output = null;
            if (input == null)
            {
                return false;
            }

            BinaryReader br = new BinaryReader(input);
            long len = br.ReadInt64();
            byte[] test = br.ReadBytes((int)input.Length - 8);
            // A negative or oversized length is refused before any decryption.
            if (len < 0 || len > test.Length)
            {
                return false;
            }

            byte[] arb = null;
            byte[] arYs = null;
            Aes b1 = Aes.Create();

            // The AES key size follows KeyBits, so Key's length must match it.
            if (this.KeyBits == KeySize.Bits192)
            {
                b1.KeySize = 192;
            }
            else if (this.KeyBits == KeySize.Bits256)
            {
                b1.KeySize = 256;
            }
            else
            {
                b1.KeySize = 128;
            }
            b1.Key = this.Key;
            b1.Mode = CipherMode.ECB;
            b1.Padding = PaddingMode.None;
            // Without padding, the payload must be a multiple of 16 bytes, or the transform
            // throws.
            arb = b1.CreateDecryptor().TransformFinalBlock(test, 0, test.Length);
            byte[] ss = new byte[len];
            if (arb != null)
            {
                Array.Copy(arb, ss, ss.Length);
            }
            else
            {
                Array.Copy(arYs, ss, ss.Length);
            }

            output = new MemoryStream(ss);

            // Closing the reader also closes input.
            br.Close();

            return true;
        }

        /// <summary>
        /// Writes the plain length as 8 bytes, followed by the zero-padded AES-ECB encryption of
        /// input under Key; this is the layout DecryptStandardStream reads. 5000 bytes become 8 +
        /// 5008 = 5016. A null input yields an empty stream.
        /// </summary>
        internal MemoryStream EncryptStream(Stream input)
        {
            MemoryStream result = new MemoryStream();
            if (input == null)
            {
                return result;
            }
            try
            {
                BinaryReader binaryReader = new BinaryReader(input);
                // Reads Length bytes from the current position, which is the whole stream only
                // when input starts at 0.
                int num = (int)input.Length;
                byte[] data = binaryReader.ReadBytes(num);
                byte[] array = this.EncryptEcb(data);
                byte[] array2 = new byte[array.Length + 8];
                Array.Copy(BitConverter.GetBytes((long)num), array2, 8);
                Array.Copy(array, 0, array2, 8, array.Length);
                result.Write(array2, 0, array2.Length);
                result.Seek(0L, SeekOrigin.Begin);
            }
            catch (Exception)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// AES-ECB with zero padding under Key, with the key size taken from Key's length. Data is
        /// padded up to a multiple of 16: 20 bytes become 32, while 16 bytes stay 16.
        /// </summary>
        private byte[] EncryptEcb(byte[] data)
        {
            Aes aes = Aes.Create();
            aes.KeySize = this.Key.Length * 8;
            aes.Mode = System.Security.Cryptography.CipherMode.ECB;
            aes.Padding = PaddingMode.Zeros;
            System.Security.Cryptography.ICryptoTransform crTr = aes.CreateEncryptor(this.Key, null);
            MemoryStream ms = new MemoryStream();
            CryptoStream cco = new CryptoStream(ms, crTr, CryptoStreamMode.Write);

            cco.Write(data, 0, data.Length);
            cco.FlushFinalBlock();
            return ms.ToArray();
        }

        /// <summary>
        /// Defaults sized for the standard header: a 16-byte salt and verifier and a 32-byte
        /// verifier hash, the sizes CreateEncryptionInfo writes.
        /// </summary>
        private byte[] salt = new byte[16];
        private byte[] encryptedVerifier = new byte[16];
        private byte[] encryptedVerifierHash = new byte[32];

        /// <summary>
        /// These and the numeric fields below keep their defaults until ParseEncryptionInfo copies
        /// in the first key encryptor's values; hashing, key derivation and DecryptAgile read them.
        /// </summary>
        private string hashAlgorithm = "SHA1";
        private string cipherChaining = "ChainingModeCBC";
        private string cipherAlgorithm = "AES";

        /// <summary>
        /// The mode used by EncryptAgile and DecryptAgile; parsing sets it only for CBC chaining.
        /// </summary>
        private CipherMode cipherMode = CipherMode.CBC;

        private int spinCount = 100000;
        private int blockSize = 16;
        private int keyBitLength = 128;
        private int saltSize = 16;
        private int hashSize = 20;

        /// <summary>
        /// Upper bounds that ParseEncryptionInfo enforces before any loop or buffer uses the
        /// descriptor's values.
        /// </summary>
        private const int MaxSpinCount = 10000000;
        private const int MaxSaltSize = 65536;
        private const int MaxBlockSize = 4096;

        /// <summary>
        /// A fixed eight-byte value that DerivePasswordKey appends when deriving the key that
        /// decrypts encryptedKeyValue.
        /// </summary>
        private readonly byte[] KeyValueBlockKey = new byte[]
        {
        20,
        110,
        11,
        231,
        171,
        172,
        208,
        214
        };

        /// <summary>
        /// The same role, for the key that decrypts the verifier hash input.
        /// </summary>
        private readonly byte[] VerifierInputBlockKey = new byte[]
        {
        254,
        167,
        210,
        118,
        59,
        75,
        158,
        121
        };

        /// <summary>
        /// The same role, for the key that encrypts the verifier hash for comparison.
        /// </summary>
        private readonly byte[] VerifierValueBlockKey = new byte[]
        {
        215,
        170,
        15,
        109,
        48,
        97,
        52,
        78
        };
    }
    /// <summary>
    /// Collects the parsed keyData, dataIntegrity and keyEncryptor parts of an XML descriptor;
    /// ParseEncryptionInfo reads the first encryptor and KeyData's salt from it.
    /// </summary>
    internal class AgileEncryptionInfo
    {
        private KeyData keyData;
        private KeyEncryptor[] keyEncryptors;
        private DataIntegrity dataIntegrity;

        internal KeyData KeyData
        {
            get
            {
                return this.keyData;
            }
            set
            {
                this.keyData = value;
            }
        }
        internal DataIntegrity DataIntegrity
        {
            get
            {
                return this.dataIntegrity;
            }
            set
            {
                this.dataIntegrity = value;
            }
        }
        internal KeyEncryptor[] KeyEncryptors
        {
            get
            {
                return this.keyEncryptors;
            }
            set
            {
                this.keyEncryptors = value;
            }
        }
    }

    /// <summary>
    /// Attributes of the keyData element, starting from defaults; SaltValue starts null, so a
    /// missing saltValue attribute makes parsing fail.
    /// </summary>
    internal class KeyData
    {
        private int saltSize = 16;
        private int blockSize = 16;
        private int keyBits = 128;
        private int hashSize = 20;
        private string cipherAlgorithm = "AES";
        private string cipherChaining = "ChainingModeCBC";
        private string hashAlgorithm = "SHA1";
        private byte[] saltValue;

        internal int SaltSize
        {
            get
            {
                return this.saltSize;
            }
            set
            {
                this.saltSize = value;
            }
        }

        internal int BlockSize
        {
            get
            {
                return this.blockSize;
            }
            set
            {
                this.blockSize = value;
            }
        }

        internal int KeyBits
        {
            get
            {
                return this.keyBits;
            }
            set
            {
                this.keyBits = value;
            }
        }

        internal int HashSize
        {
            get
            {
                return this.hashSize;
            }
            set
            {
                this.hashSize = value;
            }
        }

        internal string CipherAlgorithm
        {
            get
            {
                return this.cipherAlgorithm;
            }
            set
            {
                this.cipherAlgorithm = value;
            }
        }

        internal string CipherChaining
        {
            get
            {
                return this.cipherChaining;
            }
            set
            {
                this.cipherChaining = value;
            }
        }

        internal string HashAlgorithm
        {
            get
            {
                return this.hashAlgorithm;
            }
            set
            {
                this.hashAlgorithm = value;
            }
        }

        internal byte[] SaltValue
        {
            get
            {
                return this.saltValue;
            }
            set
            {
                this.saltValue = value;
            }
        }
    }

    /// <summary>
    /// The base64-decoded values of the dataIntegrity element's two attributes.
    /// </summary>
    internal class DataIntegrity
    {
        private byte[] encryptedHmacKey;
        private byte[] encryptedHmacValue;

        internal byte[] EncryptedHmacKey
        { 
            get { return this.encryptedHmacKey; }
            set { this.encryptedHmacKey = value; }
        }

        internal byte[] EncryptedHmacValue 
        {
            get { return this.encryptedHmacValue; }
            set { this.encryptedHmacValue = value; }
        }
    }

    /// <summary>
    /// One keyEncryptor element: its uri attribute and the attributes of its nested encryptedKey
    /// element.
    /// </summary>
    internal class KeyEncryptor
    {
        private EncryptedKey encryptedKey;
        /// <summary>
        /// The default used when the element has no uri attribute.
        /// </summary>
        private string uri = "http://schemas.microsoft.com/office/2006/keyEncryptor/password";
        internal EncryptedKey EncryptedKey
        {
            get
            {
                return this.encryptedKey;
            }
            set
            {
                this.encryptedKey = value;
            }
        }

        internal string Uri
        { 
            get
            {
                return this.uri;
            }
            set
            {
                this.uri = value;
            }
        }
    }

    /// <summary>
    /// Attributes of an encryptedKey element. The defaults stand when an attribute is absent, and
    /// SaltValue starts as an empty array rather than null.
    /// </summary>
    internal class EncryptedKey
    {
        private int saltSize = 16;
        private int blockSize = 16;
        private int keyBits = 128;
        private int hashSize = 20;
        private string cipherAlgorithm = "AES";
        private string cipherChaining = "ChainingModeCBC";
        private string hashAlgorithm = "SHA1";
        private byte[] saltValue = new byte[0];
        /// <summary>
        /// The default of 100000 matches OfficeEncryption's own spinCount default.
        /// </summary>
        private int spinCount = 100000;
        /// <summary>
        /// The three encrypted values have no default and stay null unless present;
        /// ParseEncryptionInfo rejects a descriptor where any of them is null.
        /// </summary>
        private byte[] encryptedVerifierHashInput;
        private byte[] encryptedVerifierHashValue;
        private byte[] encryptedKeyValue;

        internal int SaltSize
        {
            get
            {
                return this.saltSize;
            }
            set
            {
                this.saltSize = value;
            }
        }

        internal int BlockSize
        {
            get
            {
                return this.blockSize;
            }
            set
            {
                this.blockSize = value;
            }
        }

        internal int KeyBits
        {
            get
            {
                return this.keyBits;
            }
            set
            {
                this.keyBits = value;
            }
        }

        internal int HashSize
        {
            get
            {
                return this.hashSize;
            }
            set
            {
                this.hashSize = value;
            }
        }

        internal string CipherAlgorithm
        {
            get
            {
                return this.cipherAlgorithm;
            }
            set
            {
                this.cipherAlgorithm = value;
            }
        }

        internal string CipherChaining
        {
            get
            {
                return this.cipherChaining;
            }
            set
            {
                this.cipherChaining = value;
            }
        }

        internal string HashAlgorithm
        {
            get
            {
                return this.hashAlgorithm;
            }
            set
            {
                this.hashAlgorithm = value;
            }
        }

        internal byte[] SaltValue
        {
            get
            {
                return this.saltValue;
            }
            set
            {
                this.saltValue = value;
            }
        }

        internal int SpinCount
        {
            get
            {
                return this.spinCount;
            }
            set
            {
                this.spinCount = value;
            }
        }

        internal byte[] EncryptedVerifierHashInput
        {
            get
            {
                return this.encryptedVerifierHashInput;
            }
            set
            {
                this.encryptedVerifierHashInput = value;
            }
        }

        internal byte[] EncryptedVerifierHashValue
        {
            get
            {
                return this.encryptedVerifierHashValue;
            }
            set
            {
                this.encryptedVerifierHashValue = value;
            }
        }

        internal byte[] EncryptedKeyValue
        {
            get
            {
                return this.encryptedKeyValue;
            }
            set
            {
                this.encryptedKeyValue = value;
            }
        }
    }
}
