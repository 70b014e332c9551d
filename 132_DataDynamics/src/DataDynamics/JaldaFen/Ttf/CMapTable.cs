/*
 * Parses a 'cmap' table from a font byte array. The constructor first reads every encoding record,
 * then decodes the subtable each record points to and stores the result on that record's
 * EncodeInfo. Macintosh records yield raw glyph bytes, and Microsoft records yield a format 4
 * segment map or a format 12 group list. Unicode-platform and unrecognised records get none.
 * Callers then read records by index through EncodingHeaders and GetEncoding, or ask
 * GetMSUnicodeFormat4 for the preferred Microsoft map.
 */
using System.Collections;
namespace DataDynamics.JaldaFen.Ttf
{
	/// <summary>
	///RAW 'cmap' table reader
	///Besides format 4, reads format 12 tables for the Microsoft 32bit unicode encoding (encodingId=10)
	/// </summary>
	internal sealed class CMapTable
	{
		public ushort version;	//Version number (Set to zero)
		public ushort EncodingCount;	//Number of encoding tables

		/// <summary>
		/// Holds one EncodingHeader per record in file order, so an index given to EncodingHeaders
		/// or GetEncoding matches the record's position in the table.
		/// </summary>
		private readonly ArrayList encodingHeaders;
	
		public CMapTable(byte[] data,int offset)
		{
			// Each record's subtable offset is measured from the start of the cmap table, so that
			// position is kept before offset moves past the header.
			int tableStartOffset = offset;

			this.version = Mot.GetUSHORT(data,offset);
			offset += 2;

			this.EncodingCount = Mot.GetUSHORT(data,offset);
			offset += 2;

			this.encodingHeaders = new ArrayList();

			// Each encoding record takes 8 bytes: platform ID, encoding ID and a 32-bit subtable
			// offset.
			for(int i=0;i<this.EncodingCount;++i)
			{
				EncodingHeader header = new EncodingHeader();

				header.platformID = Mot.GetUSHORT(data,offset);
				offset += 2;

				header.encodingID = Mot.GetUSHORT(data,offset);
				offset += 2;

				header.tableOffset = Mot.GetULONG(data,offset);
				offset += 4;

				this.encodingHeaders.Add(header);
			}

			// A record whose subtable is skipped or fails to parse is not given an EncodeInfo
			// here.
			for(int i=0;i<this.EncodingCount;++i)
			{
				EncodingHeader header = (EncodingHeader)this.encodingHeaders[i];
				switch(header.platformID)
				{
					case EncodingHeader.PlatformIdUnicode:
					{
						continue;
					}
				
					case EncodingHeader.PlatformIdMac:
					{
						AppleByteEncodeInfo encodingInfo = GetAppleEncodeInfo(data,header,tableStartOffset);
						if(encodingInfo == null)
							continue;

						header.EncodeInfo = encodingInfo;
					}
					break;

					case EncodingHeader.PlatformIdMicrosoft:
					{
						int encodeTableOffset = tableStartOffset + (int)header.tableOffset;
						CreateMicrosoftEncodeInfo(header,data,encodeTableOffset);
					}
					break;
				
					default:
					{
						continue;
					}
				}			
			}		
		}	

	
		public EncodingHeader EncodingHeaders(int index)
		{
			return (EncodingHeader)this.encodingHeaders[index];
		}

		/// <summary>
		/// Returns object because the stored value may be an AppleByteEncodeInfo, an
		/// MsUnicodeFormat4 or an MsUnicodeFormat12, so callers must test its type.
		/// </summary>
		public object GetEncoding(int index)
		{
			return this.EncodingHeaders(index).EncodeInfo;
		}

		/// <summary>
		/// Reads the 6-byte subtable header (format, length, language) and copies the rest of the
		/// subtable as raw glyph bytes. Any exception while reading, such as a length running past
		/// the array, returns null so the constructor skips the record.
		/// </summary>
		static AppleByteEncodeInfo GetAppleEncodeInfo(byte[] data,EncodingHeader header,int tableStartOffset)
		{
			try
			{
				AppleByteEncodeInfo encodingInfo = new AppleByteEncodeInfo();

				int encodeTableOffset = tableStartOffset + (int)header.tableOffset;

				//AppleByteEncodeTable

				encodingInfo.Format = Mot.GetUSHORT(data,encodeTableOffset);
				encodeTableOffset += 2;

				encodingInfo.Length = Mot.GetUSHORT(data,encodeTableOffset);
				encodeTableOffset += 2;

				encodingInfo.Language = Mot.GetUSHORT(data,encodeTableOffset);
				encodeTableOffset += 2;

				// The stored length includes the 6 header bytes, so a length of 262 leaves 256
				// glyph bytes to copy.
				encodingInfo.Length -= 6;
				encodingInfo.GlyphIDs = new byte[(int)encodingInfo.Length];
				System.Array.Copy(data, encodeTableOffset, encodingInfo.GlyphIDs, 0, (int)encodingInfo.Length);
			
				return encodingInfo;
			}
			catch(System.Exception)
			{
				return null;
			}
		}
	
        // Returns the 4-byte-per-codepoint unicode map if available,
        //  otherwise returns the 2-byte-per-codepoint map
        public MsUnicodeFormat4 GetMSUnicodeFormat4()
        {
            // Keeps the first Microsoft record whose EncodeInfo casts to MsUnicodeFormat4, but a
            // later record with the UCS-4 encoding ID replaces it. Returns null when no Microsoft
            // record qualifies.
            int cnt = this.EncodingCount;
            MsUnicodeFormat4 unicodeFormat4 = null;

            for (int j = 0; j < cnt; ++j)
            {
                EncodingHeader ehd = (EncodingHeader)this.encodingHeaders[j];
                if (ehd.platformID == EncodingHeader.PlatformIdMicrosoft &&
                    (unicodeFormat4 == null || ehd.encodingID == EncodingHeader.EID_UCS_4))
                {
                    MsUnicodeFormat4 info = ehd.EncodeInfo as MsUnicodeFormat4;
                    if (info != null)
                        unicodeFormat4 = info;
                }
            }
            return unicodeFormat4;
        }

		/// <summary>
		/// Chooses the parser by encoding ID. The UCS-4 and listed CJK encodings take format 12 or
		/// fall back to the format 4 path, symbol and ISO 10646 go straight to format 4, and any
		/// other ID stores nothing.
		/// </summary>
		void CreateMicrosoftEncodeInfo(EncodingHeader header,byte[] data,int encodeTableOffset)
		{
			switch (header.encodingID)
			{
				case EncodingHeader.EID_UCS_4:
				case EncodingHeader.EID_JISX_0208_FONT:
				case EncodingHeader.EID_GB2312:
				case EncodingHeader.EID_BIG5:
				case EncodingHeader.EID_KOREAN_WANGSUNG:
				case EncodingHeader.EID_KOREAN_JOHAB:
				{
					ushort tableFormat = Mot.GetUSHORT(data,encodeTableOffset);
					if(tableFormat == 12)
					{
						// Unicode format 12
						uint nGroups = Mot.GetULONG(data, encodeTableOffset + 12);
						// A format 12 header is 16 bytes with the group count at offset 12, and
						// each group is 12 bytes. With a 1000-byte array and the subtable at 100,
						// at most (1000-100-16)/12 = 73 groups fit, and a larger count leaves the
						// record without EncodeInfo.
						long availableGroups = ((long)data.Length - encodeTableOffset - 16) / 12;
						if (availableGroups < 0 || nGroups > availableGroups)
							break;
						MsUnicodeFormat12 f12 = new MsUnicodeFormat12((int)nGroups);
						int off = 16;
						// Each group holds start code, end code and starting glyph ID. The end
						// code is appended to EndCount32 while the other two are written by index.
						for (uint i = 0; i < nGroups; i++)
						{
							f12.StartCharCode[i] = Mot.GetULONG(data, encodeTableOffset + off + 0);
							f12.EndCount32.Add(Mot.GetULONG(data, encodeTableOffset + off + 4));
							f12.StartGlyphCode[i] = Mot.GetULONG(data, encodeTableOffset + off + 8);
							off += 12;
						}
						header.EncodeInfo = f12;
					}
					else
					{
						// Unicode format 4
						GetMsUnicodeFormat4(header, data, encodeTableOffset, tableFormat);
					}
					break;
				}
				case EncodingHeader.EID_SYMBOL_FONT:
				case EncodingHeader.EID_ISO_10646:
				{
					ushort tableFormat = Mot.GetUSHORT(data,encodeTableOffset);
					GetMsUnicodeFormat4(header, data, encodeTableOffset, tableFormat);
					break;
				}
				default:
					break;
			}		
		}

		/// <summary>
		/// Decodes format 4 only; any other format leaves the header untouched. The fields follow a
		/// 14-byte header of seven 16-bit values.
		/// </summary>
		static void GetMsUnicodeFormat4(EncodingHeader header, byte[] data, int encodeTableOffset, ushort tableFormat)
		{
			if(tableFormat == 4)
			{
				MsUnicodeFormat4 encodingInfo = new MsUnicodeFormat4();
				encodingInfo.format = tableFormat;
				encodingInfo.bSymbolFont = header.encodingID == EncodingHeader.EID_SYMBOL_FONT;
				encodingInfo.length = Mot.GetUSHORT(data,encodeTableOffset+ 2);
				encodingInfo.language = Mot.GetUSHORT(data,encodeTableOffset + 4);
				encodingInfo.segCountX2 = Mot.GetUSHORT(data,encodeTableOffset + 6);
				encodingInfo.searchRange = Mot.GetUSHORT(data,encodeTableOffset + 8);
				encodingInfo.entrySelector = Mot.GetUSHORT(data,encodeTableOffset + 10);
				encodingInfo.rangeShift = Mot.GetUSHORT(data,encodeTableOffset + 12);

				int segCount = encodingInfo.segCountX2 / 2;

				encodingInfo.endCount = new ushort[segCount];
				for(int j=0;j<segCount;++j)
				{
					encodingInfo.endCount[j] = Mot.GetUSHORT(data,encodeTableOffset + 14 + (j * 2));
				}

				// Steps past the endCount array plus the 2-byte field that sits between endCount
				// and startCount.
				encodeTableOffset += 14 + (segCount * 2) + 2; 
				encodingInfo.startCount = new ushort[segCount];
				for(int j=0;j<segCount;++j)
				{
					encodingInfo.startCount[j] = Mot.GetUSHORT(data,encodeTableOffset + (j * 2));
				}

				encodeTableOffset += (segCount * 2); 
				encodingInfo.idDelta = new short[segCount];
				for(int j=0;j<segCount;++j)
				{
					encodingInfo.idDelta[j] = Mot.GetSHORT(data,encodeTableOffset + (j * 2));
				}

				encodeTableOffset += (segCount * 2);
				encodingInfo.idRangeOffset = new ushort[segCount];
				for(int j=0;j<segCount;++j)
				{
					encodingInfo.idRangeOffset[j] = Mot.GetUSHORT(data,encodeTableOffset + (j * 2));
				}

				encodeTableOffset += (segCount * 2);

				// The glyph ID array is whatever the length leaves after 16 bytes of header and
				// padding and the four segCount-sized arrays. For example, length 48 with 2
				// segments gives 24 - 8 - 8 = 8 entries.
				encodingInfo.glyphIdArray = new ushort[(encodingInfo.length / 2) - 8 - (segCount * 4)];
				for(int j=0;j<encodingInfo.glyphIdArray.Length;++j)
				{
					encodingInfo.glyphIdArray[j] = Mot.GetUSHORT(data,encodeTableOffset + (j * 2));
				}

				header.EncodeInfo = encodingInfo;
			}		
		}
	}
}
