/*
 * Encrypts a BIFF8 record stream in place with RC4. A reader and the writer share one stream: each
 * record is read through the cipher, and the body bytes are then written back over the originals.
 * Every byte read advances the keystream, headers included, which keeps it aligned with the stream
 * offset, and the cipher is rekeyed from the salt, password and block number every 1024 bytes.
 * Nothing happens unless the salt has 16 bytes and the password is non-empty. Call
 * EncryptionBiff8Stream once, because it does not reset the block counters.
 */
using System;
using System.IO;
using System.ComponentModel;

using GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// RC4 Encryption for Biff8
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Biff8RC4Encryption
    {

        #region Field
        Rc4Cipher _rc4;

        BinaryWriter _bw;
        BinaryReader _br;

        /// <summary>
        /// _streamPos counts the bytes read from offset 0. _block is the current 1024-byte key
        /// block, and _nextBlockNum is the offset at which the next rekey happens.
        /// </summary>
        int _streamPos = 0;
        ushort _block = 0;
        int _nextBlockNum = 1024;
        string _password;
        byte[] _salt;
        #endregion

        #region Constructor
        public Biff8RC4Encryption(BinaryWriter bw, string password, byte[] salt)
        {
            _salt = salt;
            _password = password;

            _bw = bw;
            _bw.Seek(0, SeekOrigin.Begin);
            _br = new BinaryReader(bw.BaseStream);


            _rc4 = new Rc4Cipher();

            byte[] key = EncryptionTools.GetRC4Key(_salt, _password, _block);
            _rc4.SetKey(key);
        }
        #endregion

        #region Private Method
        void EncryptionRecord()
        {
            ushort recID;
            ushort recLen;
            SkipRecordHeader(out recID, out recLen);
            
            // startPos is the first body byte. The header was read but is never written back, so
            // it stays unencrypted.
            int startPos = (int)_bw.BaseStream.Position;            
            bool isNeedEcrypt = EncryptionTools.IsRecordNeedEncrypt((BiffRecordID)((short)recID));

            byte orignByte;
            byte rc4Byte;
            byte[] newBytes =new byte[recLen];
            // The whole body is read first, which advances the keystream even for records that are
            // not rewritten.
            for(ushort i = 0; i < recLen ; i++ )
            {
                GetRC4Byte(out orignByte , out rc4Byte);
                newBytes[i] = rc4Byte;
            }
            
            // BoundSheet bodies keep their first four bytes as read, and only the bytes after them
            // are replaced. Other records are rewritten only when EncryptionTools marks them as
            // needing encryption.
            if (((short)recID) == (short)BiffRecordID.BoundSheet)
            {
                _bw.Seek(startPos + 4, SeekOrigin.Begin);
                
                int newContentLength = newBytes.Length - 4;
                byte[] tmpNewContentBytes = new byte[newContentLength];
                Array.Copy(newBytes, 4, tmpNewContentBytes, 0, newContentLength);
                _bw.Write(tmpNewContentBytes);
            }
            else if (isNeedEcrypt)
            {
                _bw.Seek(startPos , SeekOrigin.Begin);
                _bw.Write(newBytes);
            }
        }

        void SkipRecordHeader(out ushort recID, out ushort recLen)
        {
            
            byte b1;
            byte  b2;
            byte  b3;
            byte  b4;
            byte rc4;

            GetRC4Byte(out b1 , out rc4);
            GetRC4Byte(out b2 , out rc4);
            // The fields are little-endian: bytes 0x34 then 0x12 give 0x1234.
            recID = (ushort)(b2 << 8);
            recID = (ushort)(recID + b1);

            GetRC4Byte(out b3 , out rc4);
            GetRC4Byte(out b4 , out rc4);
            recLen = (ushort)(b4 << 8);
            recLen = (ushort)(recLen + b3);
        }

        void GetRC4Byte(out byte origin , out byte rc4Byte)
        {
            // Crossing a block boundary rekeys with the next block number: at offset 1024 the
            // block becomes 1 and the next boundary is 2048.
            if (_streamPos >= _nextBlockNum)
            {
                _block++;
                _nextBlockNum= (_block+1) * 1024;
                byte[] key = EncryptionTools.GetRC4Key(_salt , _password , _block);
                _rc4.SetKey(key);
            }

            origin  = _br.ReadByte();
            rc4Byte = _rc4.TransformByte(origin);
            _streamPos ++;

        }
        #endregion

        #region Public Method
        /// <summary>
        /// Do the biff8 encryption
        /// </summary>
        public void EncryptionBiff8Stream ()
        {
            //check encrypt settting
            if (_salt == null || _salt.Length != 16)
                return;
            if (string.IsNullOrEmpty(_password))
                return;

            _br.BaseStream.Seek(0 , SeekOrigin.Begin);
            while (_br.BaseStream.Position < _br.BaseStream.Length)
                EncryptionRecord();                
        }
        #endregion
    }
}
