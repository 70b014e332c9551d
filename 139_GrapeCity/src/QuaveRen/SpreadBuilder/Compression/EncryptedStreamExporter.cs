namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	/// <summary>
	/// RC4 keystream generator; SetKey must be called before any transform, and each call restarts
	/// the stream from position zero.
	/// </summary>
	sealed class Rc4Cipher
	{
		// ReSharper disable once InconsistentNaming
		private const int S_BOX_LENGTH = 256;
		byte[] mSBox = new byte[S_BOX_LENGTH];
		int mI, mJ;

		/**
		 * Creates a tuned table using a specified key.
		 *
		 * @param key a key.
		 */
		internal void SetKey(byte[] key)
		{
			mI = 0;
			mJ = 0;
			for (int i = 0; i < S_BOX_LENGTH; ++i)
			{
				mSBox[i] = (byte)i;
			}

			// The key is repeated cyclically to fill 256 bytes, so a key of length 16 is used 16
			// times over; an empty key would fail on the modulo.
			byte[] dataKey = new byte[S_BOX_LENGTH];
			int keyLength = key.Length;
			for (int i = 0; i < S_BOX_LENGTH; i++)
			{
				dataKey[i] = key[i % keyLength];
			}

			int j = 0;
			for (int i = 0; i < S_BOX_LENGTH; ++i)
			{
				// The byte cast already wraps the sum into 0..255, so the mask changes nothing.
				j = (byte)(j + mSBox[i] + dataKey[i]) & 255;
				byte temp = mSBox[i];
				mSBox[i] = mSBox[j];
				mSBox[j] = temp;
			}
		}

		/**
		 * Encrypts one byte using the current table.
		 *
		 * @param b an input byte.
		 * @return an encrypted byte.
		 */
		internal byte TransformByte(byte b)
		{
			// The table state carries over between calls, so bytes must be transformed in stream
			// order to stay in step with the keystream.
			mI = mI + 1 & 255;
			mJ = mJ + mSBox[mI] & 255;
			// swap I J
			byte t = mSBox[mI];
			mSBox[mI] = mSBox[mJ];
			mSBox[mJ] = t;
			// transform
			int k = mSBox[mI] + mSBox[mJ] & 255;
			return (byte)(b ^ mSBox[k]);
		}

		/// <summary>
		/// Same keystream step as TransformByte applied to every byte; null input returns null
		/// without advancing the state.
		/// </summary>
		internal byte[] TransformBuffer(byte[] data)
		{
			if (data == null)
			{
				return null;
			}
			var newData = new byte[data.Length];
			for (int i = 0; i < data.Length; i++)
			{
				mI = mI + 1 & 255;
				mJ = mJ + mSBox[mI] & 255;
				// swap I J
				byte t = mSBox[mI];
				mSBox[mI] = mSBox[mJ];
				mSBox[mJ] = t;
				// transform
				int k = mSBox[mI] + mSBox[mJ] & 255;
				newData[i] = (byte)(data[i] ^ mSBox[k]);
			}
			return newData;
		}
	}

	/// <summary>
	/// Walks the written stream record by record, keeping the RC4 keystream in step with every
	/// byte, and writes encrypted bytes back only for the records handled below.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	sealed class Biff8Encryptor
	{
		private readonly Rc4Cipher mRC4;
		private readonly System.IO.BinaryWriter mWriter;
		private readonly System.IO.BinaryReader mReader;
		private int mEncryptedBytes = 0;
		private ushort mBlockIndex = 0;
		/// <summary>
		/// Threshold on the running byte count, not a per-block size: block n ends once (n + 1) *
		/// 1024 bytes have been read.
		/// </summary>
		private int mBlockSize = 1024;
		private readonly string mPassword;
		private readonly byte[] mSalt;
		public Biff8Encryptor(System.IO.BinaryWriter bw, string password, byte[] salt)
		{
			mSalt = salt;
			mPassword = password;
			mWriter = bw;
			// Starts at the beginning so the byte count, and with it the block index, matches
			// stream offsets.
			mWriter.Seek(0, System.IO.SeekOrigin.Begin);
			mReader = new System.IO.BinaryReader(bw.BaseStream);
			mRC4 = new Rc4Cipher();

			// Block 0 key; ReadEncryptedBiffByte re-keys when crossing each 1024-byte boundary.
			byte[] key = GrapeCity.SpreadBuilder.EncryptionTools.GetRC4Key(mSalt, mPassword, mBlockIndex);
			mRC4.SetKey(key);
		}

		private void ExportRecord()
		{
			//1. read the record
			ushort recordId;
			ushort size;
			ReadRecordHeader(out recordId, out size);
			// Position after the four header bytes, where the record body starts.
			int currpos = (int)mWriter.BaseStream.Position;

			bool isExcludedRec = GrapeCity.SpreadBuilder.EncryptionTools.IsRecordNeedEncrypt((GrapeCity.SpreadBuilder.BiffRecordID)(short)recordId);

			//read the encrypted data
			byte[] encryptedData = new byte[size];
			ushort i;
			for (i = 0; i < size; i++)
			{
				byte data, encryptedByte;
				ReadEncryptedBiffByte(out data, out encryptedByte);
				encryptedData[i] = encryptedByte;
			}

			// BOUNDSHEET: the first four bytes (the stream position) are left as they are.
			if (recordId == 0x85)
			{
				// The body is rewritten from offset 4, yet those encrypted bytes came from the
				// keystream positions of bytes 4 onward, not 0 onward.
				mWriter.Seek(currpos + 4, System.IO.SeekOrigin.Begin);
				int count = encryptedData.Length - 4;
				var newEncryptedData  = new byte[count];
				System.Array.Copy(encryptedData, 4, newEncryptedData, 0, count);
				mWriter.Write(newEncryptedData);
				return;
			}

			// Records that do not pass the IsExcludedRecord check keep their plain bytes in the
			// stream.
			if (isExcludedRec)
			{
				mWriter.Seek(currpos, System.IO.SeekOrigin.Begin);
				mWriter.Write(encryptedData);
			}
		}


		// reads the record header from the untransformed bytes
		private void ReadRecordHeader(out ushort recordId, out ushort size)
		{
			// Header bytes also advance the keystream even though their transformed value is
			// discarded, because the cipher position must follow the absolute stream offset.
			ReadEncryptedBiffByte(out var idLowByte, out _);
			ReadEncryptedBiffByte(out var idHighByte, out _);
			recordId = (ushort)((idLowByte << 0) + (idHighByte << 8));

			ReadEncryptedBiffByte(out var sizeLowByte, out _);
			ReadEncryptedBiffByte(out var sizeHighByte, out _);
			size = (ushort)((sizeLowByte << 0) + (sizeHighByte << 8));
		}

		private void ReadEncryptedBiffByte(out byte data, out byte encryptedByte)
		{
			// reset the encryption based on the block key
			if (mEncryptedBytes >= mBlockSize)
			{
				// create a new key for this block
				mBlockIndex++;
				// After block 0 the threshold becomes 2048, then 3072, matching mEncryptedBytes
				// counting from the stream start.
				mBlockSize = (mBlockIndex + 1) * 1024;
                
				var key = GrapeCity.SpreadBuilder.EncryptionTools.GetRC4Key(mSalt, mPassword, mBlockIndex);
				mRC4.SetKey(key);
			}

			// Read the data
			data = mReader.ReadByte();
			encryptedByte = mRC4.TransformByte(data);
			mEncryptedBytes++;
		}

		public void EncryptionBiff8Stream()
		{
			// do we really need to encrypt? check the password and salt lengths
			if (mSalt == null || (mSalt.Length != 16 || string.IsNullOrEmpty(mPassword)))
			{
				return;
			}

			mReader.BaseStream.Seek(0, System.IO.SeekOrigin.Begin);
			// Assumes the stream holds whole records; a truncated trailing record makes the reader
			// throw at end of stream.
			while (mReader.BaseStream.Position < mReader.BaseStream.Length)
			{
				ExportRecord();
			}
		}
	}
}
