/*
 * Wraps a stream and applies the traditional password-based zip cipher to a zip entry's bytes:
 * Write encrypts in place before passing data on, and Read decrypts in place after reading. Three
 * 32-bit keys, seeded from the owning zip file's password, change after every byte, so each result
 * depends on all earlier bytes and data must pass through in order. CheckPassword or
 * WriteEncryptionHeader must run first to seed the keys; seeking and position go straight to the
 * inner stream and leave the keys untouched.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using C1.Zip;

internal class ZipEntryCryptoStream : Stream
{
    /// <summary>
    /// Ten random bytes followed by two bytes taken from the CRC.
    /// </summary>
    internal const int HeaderSize = 12;
    #region Constructors
    internal ZipEntryCryptoStream(C1ZipEntry entry, Stream stream) : base()
    {
        crypt_keys_ = new uint[3];
        stream_ = stream;
        entry_ = entry;
        zipFile_ = entry._owner;
        // Read once here; later key setup uses this copy.
        password_ = this.zipFile_.PasswordText;
        crypt_encoder_ = new Crc32Checksum();
    }
    #endregion
    #region Properties
    public override bool CanRead
    {
        get
        {
            return stream_.CanRead;
        }
    }
    public override bool CanWrite
    {
        get
        {
            return stream_.CanWrite;
        }
    }
    public override bool CanSeek
    {
        get
        {
            return stream_.CanSeek;
        }
    }
    public override long Length
    {
        get
        {
            return stream_.Length;
        }
    }
    public override long Position
    {
        get
        {
            return stream_.Position;
        }
        set
        {
            stream_.Position = value;
        }
    }
    #endregion
    #region Public & Protected Methods
    public override long Seek(long offset, SeekOrigin origin)
    {
        return stream_.Seek(offset, origin);
    }
    public override void SetLength(long value)
    {
        stream_.SetLength(value);
    }
    public override void Flush()
    {
        stream_.Flush();
    }
    public override void Close()
    {
        stream_.Close();
    }
    public override int Read(byte[] data, int index, int count)
    {
        // Only the count actually returned is decrypted, keeping the key state in step with the
        // bytes consumed.
        count = stream_.Read(data, index, count);
        DecryptBuffer(data, index, count);
        return count;
    }
    public override void Write(byte[] data, int index, int count)
    {
        // The caller's array is overwritten with ciphertext before it is written.
        EncryptBuffer(data, index, count);
        crc_ = crypt_encoder_.ComputeCrc(crc_, data, index, count);
        stream_.Write(data, index, count);
    }
    internal bool CheckPassword()
    {
        InitializeKeys();
        return CheckPasswordHeader();
    }
    internal void DecryptBuffer(byte[] data, int bytesRead)
    {
        DecryptBuffer(data, 0, bytesRead);
    }
    internal byte EncryptByte(byte value)
    {
        // The keystream byte is taken before the keys advance, and they advance with the plaintext
        // byte, just as in DecryptByte, so both directions stay in sync.
        byte temp = DecryptCrypt();
        UpdateKeys((char)value);
        value = (byte)(value ^ temp);

        return value;
    }
    internal void EncryptBuffer(byte[] data, int index, int count)
    {
        for (int n = 0; n < count; n++)
        {
            data[index + n] = EncryptByte(data[index + n]);
        }
    }
    internal void WriteEncryptionHeader(long crc, byte[] buffer)
    {
        InitializeKeys();

        byte temp;
        byte[] randomBytes = new byte[4];

        using (RandomNumberGenerator rnd = RandomNumberGenerator.Create())
        {
            for (int n = 0; n < 10; n++)
            {
                rnd.GetBytes(randomBytes);
                // Clearing the sign bit keeps rand non-negative, so the shift below brings in zero
                // bits.
                int rand = BitConverter.ToInt32(randomBytes, 0) & int.MaxValue;
                temp = (byte)(rand >> 6);

                if (temp == 0)
                {
                    temp = (byte)rand;
                }
                buffer[n] = EncryptByte(temp);
            }
        }
        // Example: a crc of 0x12345678 gives plaintext bytes 0x34 and then 0x12;
        // CheckPasswordHeader compares only the last one.
        temp = (byte)(crc >> 16 & 0xff);
        buffer[10] = EncryptByte(temp);

        temp = (byte)(crc >> 24 & 0xff);
        buffer[11] = EncryptByte(temp);
    }
    #endregion
    #region Protected & Private Methods
    private void DecryptBuffer(byte[] data, int index, int count)
    {
        for (int n = 0; n < count; n++)
        {
            data[index + n] = DecryptByte(data[index + n]);
        }
    }
    private void InitializeKeys()
    {
        // The scheme's fixed starting keys; the password's characters are then mixed in one at a
        // time.
        crypt_keys_[0] = 305419896u;
        crypt_keys_[1] = 591751049u;
        crypt_keys_[2] = 878082192u;

        for (int i = 0; i < password_.Length; ++i)
        {
            UpdateKeys(password_[i]);
        }
    }
    private void UpdateKeys(char value)
    {
        crypt_keys_[0] = UpdateCrc32(crypt_keys_[0], value);

        crypt_keys_[1] = crypt_keys_[1] + (crypt_keys_[0] & 0xff);
        crypt_keys_[1] = crypt_keys_[1] * 134775813 + 1;

        value = (char)(crypt_keys_[1] >> 24);
        crypt_keys_[2] = UpdateCrc32(crypt_keys_[2], value);
    }
    private static uint UpdateCrc32(uint crc, char value)
    {
        // Only the low 8 bits of value take part, so a password character above 255 counts as its
        // low byte.
        return Crc32Checksum.Table[(crc ^ value) & 0xff] ^ (crc >> 8);
    }
    private bool CheckPasswordHeader()
    {
        byte blockbyte = 0;
        byte[] buffer = new byte[262144];

        stream_.Read(buffer, 0, HeaderSize);

        // All twelve bytes are decrypted so the keys advance, but only the last decrypted byte is
        // checked.
        for (int i = 0; i < HeaderSize; ++i)
        {
            blockbyte = DecryptByte(buffer[i]);
        }

        // Without a data descriptor the check byte is the top byte of the CRC; with one it is bits
        // 8 to 15 of the DOS time.
        if (!this.entry_._hasDataDescriptor)
        {
            return ((byte)(this.entry_._crc32 >> 24) == blockbyte);
        }
        else
        {
            return ((byte)(this.entry_._dosTime >> 8) == blockbyte);
        }
    }
    private byte DecryptCrypt()
    {
        // The keystream byte depends only on the low 16 bits of the third key.
        uint temp = crypt_keys_[2] & 0xffff | 2;
        return (byte)(temp * (temp ^ 1) >> 8 & 0xff);
    }
    private byte DecryptByte(byte value)
    {
        value ^= DecryptCrypt();
        UpdateKeys((char)value);

        return value;
    }
    #endregion
    #region Fields
    private Stream stream_;
    private C1ZipFile zipFile_;
    private C1ZipEntry entry_;
    private string password_;
    private uint[] crypt_keys_;
    private long crc_;
    private IChecksumCalculator crypt_encoder_;
    #endregion
}
