/*
 * Encrypts, in place, a BIFF8 record stream already written through the given BinaryWriter, using
 * RC4 keys derived from the password, the salt and the 1024-byte block number.
 * EncryptionBiff8Stream walks the stream record by record. EncryptionRecord reads each header and
 * body through GetRC4Byte, which pulls one byte at a time from a reader on the same stream and
 * rekeys at every block boundary. This keeps the keystream tied to absolute stream position, even
 * for bytes left as plaintext. Encrypted bodies are written back over the bytes just read.
 */
using System;
using System.ComponentModel;
using System.IO;

namespace GrapeCity.SpreadBuilder
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class Biff8RC4Encryption
    {
        private RC4 _rc4;
        private BinaryWriter _bw;
        private BinaryReader _br;
        private int _streamPos;
        private ushort _block;
        /// <summary>
        /// Stream offset at which the next rekey happens; with _block 0 it is 1024, the end of the
        /// first block.
        /// </summary>
        private int _nextBlockNum = 1024;
        private string _password;
        private byte[] _salt;

        public Biff8RC4Encryption(BinaryWriter bw, string password, byte[] salt)
        {
            this._salt = salt;
            this._password = password;
            this._bw = bw;
            this._bw.Seek(0, SeekOrigin.Begin);
            this._br = new BinaryReader(bw.BaseStream);
            this._rc4 = new RC4();
            byte[] key = EncryptionTools.GetRC4Key(this._salt, this._password, this._block);
            this._rc4.SetKey(key);
        }

        private void EncryptionRecord()
        {
            ushort num;
            ushort num2;
            // Header bytes pass through GetRC4Byte only to advance the keystream; they are never
            // written back, so all four header bytes stay plaintext.
            this.SkipRecordHeader(out num, out num2);
            // Offset of the record body, used to seek back once the body has been read.
            int position = (int) this._bw.BaseStream.Position;
            bool flag = EncryptionTools.IsRecordNeedEncrypt((BiffRecordID) ((short) num));
            byte rc4Byte =0;
            byte origin =0;
            byte[] to2 = new byte[num2];
            // Reading the whole body leaves the stream at the record's end, where the next call
            // starts, whether or not anything is rewritten.
            for (ushort i = 0; i < num2; i = (ushort) (i + 1))
            {
                this.GetRC4Byte(out origin, out rc4Byte);
                to2[i] = rc4Byte;
            }
            // Record id 0x85 keeps its first four body bytes plaintext: only the encrypted bytes
            // from offset 4 on are written, starting at position + 4.
            if (((short) num) == 0x85)
            {
                this._bw.Seek(position + 4, SeekOrigin.Begin);
                int length = to2.Length - 4;
                byte[] destinationArray = new byte[length];
                Array.Copy(to2, 4, destinationArray, 0, length);
                this._bw.Write(destinationArray);
            }
            else if (flag)
            {
                this._bw.Seek(position, SeekOrigin.Begin);
                this._bw.Write(to2);
            }
        }

        private void SkipRecordHeader(out ushort recID, out ushort recLen)
        {
            byte num;
            byte num2;
            byte num3;
            byte num4;
            byte rc4Byte =0;
        this.GetRC4Byte(out num, out rc4Byte);
            this.GetRC4Byte(out num2, out rc4Byte);
            this.GetRC4Byte(out num3, out rc4Byte);
            this.GetRC4Byte(out num4, out rc4Byte);
            recID = (ushort) (num2 << 8);
            recID = (ushort) (recID + num);
            recLen = (ushort) (num4 << 8);
            recLen = (ushort) (recLen + num3);
        }

        private void GetRC4Byte(out byte origin, out byte rc4Byte)
        {
            // Rekeys at each 1024-byte boundary: at position 1024 _block becomes 1 and the next
            // boundary is (1 + 1) * 0x400 = 2048.
            if (this._streamPos >= this._nextBlockNum)
            {
                this._block = (ushort) (this._block + 1);
                this._nextBlockNum = (this._block + 1) * 0x400;
                byte[] key = EncryptionTools.GetRC4Key(this._salt, this._password, (uint) this._block);
                this._rc4.SetKey(key);
            }
            origin = this._br.ReadByte();
            rc4Byte = this._rc4.En_De_Crypt(origin);
            this._streamPos++;
        }

        public void EncryptionBiff8Stream()
        {
            // Without a 16-byte salt and a non-empty password the stream is left untouched.
            if (((this._salt != null) && (this._salt.Length == 0x10)) && !string.IsNullOrEmpty(this._password))
            {
                this._br.BaseStream.Seek(0L, SeekOrigin.Begin);
                while (this._br.BaseStream.Position < this._br.BaseStream.Length)
                {
                    this.EncryptionRecord();
                }
            }
        }
    }
}
