/*
 * Builds a TrueType font file in memory from a FontSubSet. One path copies a fixed list of tables
 * unchanged. The other path keeps only the glyphs selected by code ranges or metrics, plus glyph 0
 * and the components of composite glyphs, and rebuilds the glyf and loca tables from them. Glyph
 * ids keep their numbering, so unselected glyphs become zero-length entries. Both paths then write
 * the sfnt header, a table directory with checksums and offsets, and the tables each padded to
 * four bytes. The loca offsets must be read before composite expansion and before the tables are
 * rebuilt.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace C1.Util
{
	/// <summary>
	/// Class for building new font data using font subsetting.
	/// </summary>
	[System.CLSCompliant(false)]
	class FontBuilder
	{
		/// <summary>
		/// Shared single range 0..65535, exposed through FullCodeRange.
		/// </summary>
		private static CodeRanges clm;
		/// <summary>
		/// Tags are listed in ascending byte order, as the table directory requires, so the
		/// directory entries come out sorted.
		/// </summary>
		public static readonly string[] s_tableNamesSimple;
		public static readonly string[] s_tableNamesCMap;
		private FontSubSet _fontInfo;
		private CodeRanges _clyphCodeRanges;
		private byte[] _newClyfTableData;
		private byte[] _newLocaTableData;
		private bool _cmap;
		private byte[] _newFileData;
		/// <summary>
		/// Byte offsets of each glyph in glyf; short-format entries are already doubled. It holds
		/// one entry more than there are glyphs, so glyph n spans [n] to [n+1].
		/// </summary>
		private int[] _locaGlyphTable;
		private Stream _glyfTableStream;
		private Dictionary<ushort, GlyphMetrics> _metrics = new Dictionary<ushort, GlyphMetrics>();
		private List<ushort> _glyphIds = new List<ushort>();
		/// <summary>
		/// Used only as a set of selected glyph ids; every stored byte is 0.
		/// </summary>
		private Dictionary<ushort, byte> _clyphIdToNewIndexMap = new Dictionary<ushort, byte>();
		/// <summary>
		/// Creates a new instance of the FontBuilder class.
		/// </summary>
		public FontBuilder()
		{
		}
		static FontBuilder()
		{
			s_tableNamesSimple = new string[] { "cvt ", "fpgm", "gasp", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "name", "prep" };
			s_tableNamesCMap = new string[] { "OS/2", "cmap", "cvt ", "fpgm", "gasp", "glyf", "head", "hhea", "hmtx", "loca", "maxp", "name", "prep" };
			clm = new CodeRanges();
			clm.AddNoCheck(new CodeRange(0, UInt16.MaxValue));
		}

		private void AddMetricsFromClyphs()
		{
			AddMetricsFromClyphs(_clyphCodeRanges);
		}

		/// <summary>
		/// Turns each character code in the ranges into its glyph index through the font's metrics.
		/// It returns early when the field _clyphCodeRanges, not the argument, is null or empty.
		/// </summary>
		private void AddMetricsFromClyphs(CodeRanges ranges)
		{
			if (_clyphCodeRanges == null || _clyphCodeRanges.Count == 0)
				return;
			foreach (CodeRange c in ranges)
			{
				for (int g = c._first; g <= c._last; g++)
				{
					GlyphMetrics m = _fontInfo.GetMetrics((char)g, false);
					if (m.IsEmpty)
						continue;
					// Several codes can map to the same glyph, so only the first occurrence is
					// recorded; _glyphIds keeps insertion order.
					if (!_metrics.ContainsKey((UInt16)m.Index))
					{
						_metrics.Add((UInt16)m.Index, m);
						_clyphIdToNewIndexMap.Add((UInt16)m.Index, (byte)0);
						_glyphIds.Add((UInt16)m.Index);
					}
				}
			}
		}

		private void AddMetrics(IEnumerable<GlyphMetrics> metrics)
		{
			foreach (GlyphMetrics m in metrics)
			{
				if (m.IsEmpty)
					continue;
				if (!_metrics.ContainsKey((UInt16)m.Index))
				{
					_metrics.Add((UInt16)m.Index, m);
					_clyphIdToNewIndexMap.Add((UInt16)m.Index, (byte)0);
					_glyphIds.Add((UInt16)m.Index);
				}
			}
		}

		/// <summary>
		/// If the glyph is composite, appends each component glyph id not yet selected. The glyf
		/// stream is shared with NewLocaGlyphTables, so the position is set explicitly before
		/// reading.
		/// </summary>
		private void SetCompositeGlyph(int glyphId)
		{
			int ofs = _locaGlyphTable[glyphId];
			// A zero-length glyph (equal consecutive offsets) has no header to inspect.
			if (ofs < 0)
				return;
			int nextOfs = _locaGlyphTable[glyphId + 1];
			if (ofs == nextOfs)
				return;
			using (FontSubSet.BigEndianBinaryReader r = new FontSubSet.BigEndianBinaryReader(_glyfTableStream, true))
			{
				r.BaseStream.Position = ofs;
				// check for "composite glyph" header:
				if (r.ReadInt16() >= 0)
					return;

				// skip boundaries
				r.BaseStream.Position += 8;
				// start iterating components 
				while (true)
				{
					ushort flags = r.ReadUInt16();
					UInt16 glyphIndex = r.ReadUInt16();
					if (!_clyphIdToNewIndexMap.ContainsKey(glyphIndex))
					{
						_clyphIdToNewIndexMap.Add(glyphIndex, (byte)0);
						_glyphIds.Add(glyphIndex);
					}
					// Bit 5 says another component follows. The last component's arguments and
					// transform are not needed, so reading stops here.
					if ((flags & (1 << 5)) == 0)
						return; // no more components

					// Skips the arguments and transform. Word-sized arguments take 4 bytes,
					// otherwise 2. Then one scale adds 2, separate x/y scales add 4, and a 2x2
					// matrix adds 8. For example, flags 0x0029 (bits 0, 3, 5) skip 4+2=6 bytes.
					int blen = ((flags & (1 << 0)) != 0) ? 4 : 2;
					blen += ((flags & (1 << 3)) != 0) ? 2 : (((flags & (1 << 6)) != 0) ? 4 : 0);
					blen += ((flags & (1 << 7)) != 0) ? 8 : 0;
					r.BaseStream.Position += blen;
				}
			}
		}

		/// <summary>
		/// Always includes glyph 0. The loop re-reads _glyphIds.Count each pass, so components
		/// appended by SetCompositeGlyph are expanded in turn, and nested composites are followed
		/// to any depth.
		/// </summary>
		private void GetNew2OldClyphMap()
		{
			if (!_clyphIdToNewIndexMap.ContainsKey(0))
			{
				_clyphIdToNewIndexMap.Add((UInt16)0, (byte)0);
				_glyphIds.Add((UInt16)0);
			}
			for (int i = 0; i < _glyphIds.Count; i++)
			{
				int g = _glyphIds[i];
				SetCompositeGlyph(g);
			}
		}

		/// <summary>
		/// Generates new "loca" and "glyph" tables.
		/// </summary>
		protected void NewLocaGlyphTables()
		{
			// The sorted list is walked in step with every old glyph id, so selected glyphs keep
			// their ids and bytes. For loca [0,10,10,30,50] with glyphs {0,2}, datalen is 10+20=30
			// and the new loca is [0,10,10,30,30].
			int[] newLocaTable = new int[_locaGlyphTable.Length];
			int[] glyphMap = new int[_glyphIds.Count];
			for (int i = 0; i < glyphMap.Length; i++)
				glyphMap[i] = _glyphIds[i];

			// The merge walk below advances through glyphMap in ascending order and would skip ids
			// if it were unsorted.
			Array.Sort(glyphMap);

			// find glyph data length
			int datalen = 0;
			for (int i = 0; i < glyphMap.Length; i++)
			{
				int oldGlyphId = glyphMap[i];
				datalen += _locaGlyphTable[oldGlyphId + 1] - _locaGlyphTable[oldGlyphId];
			}

			_newClyfTableData = new byte[datalen];
			// load old and fill new glyf table and new loca table
			using (FontSubSet.BigEndianBinaryReader r = new FontSubSet.BigEndianBinaryReader(_glyfTableStream, true))
			{
				r.BaseStream.Position = 0;
				int ofs = 0;
				int i = 0;
				for (int _oldGlyphId = 0; _oldGlyphId < newLocaTable.Length; _oldGlyphId++)
				{
					// Every entry, selected or not, points at the current end of the new data.
					// Unselected glyphs therefore get zero length.
					newLocaTable[_oldGlyphId] = ofs;
					if ((i < glyphMap.Length) && (glyphMap[i] == _oldGlyphId))
					{
						i++;
						newLocaTable[_oldGlyphId] = ofs;
						int start = _locaGlyphTable[_oldGlyphId];
						int len = _locaGlyphTable[_oldGlyphId + 1] - start;
						if (len > 0)
						{
							r.BaseStream.Position = start;
							r.Read(_newClyfTableData, ofs, len);
							ofs += len;
						}
					}
				}
			}

			// make new loca table
			int localen = newLocaTable.Length * (_fontInfo.LocaShortTable ? 2 : 4);
			_newLocaTableData = new byte[localen];
			using (MemoryStream memStream = new MemoryStream(_newLocaTableData))
			{
				using (FontSubSet.BigEndianBinaryWriter locaWrier = new FontSubSet.BigEndianBinaryWriter(memStream))
				{
					for (int i = 0; i < newLocaTable.Length; i++)
					{
						if (_fontInfo.LocaShortTable)
						{
							locaWrier.Write((Int16)(newLocaTable[i] / 2));
						}
						else locaWrier.Write(newLocaTable[i]);
					}
				}
			}
		}

		/// <summary>
		/// Computes the sfnt table checksum, the sum of big-endian 32-bit words, by summing each
		/// byte column separately and shifting once at the end. Unchecked int overflow gives the
		/// same wrapped result. It leaves the stream at its end.
		/// </summary>
		private static int ComputeChecksum(Stream stream)
		{
			int quads = (int)(stream.Length / 4);
			int longSum = 0;
			int byte3 = 0;
			int byte2 = 0;
			int byte1 = 0;
			int byte0 = 0;
			stream.Position = 0;
			for (int i = 0; i < quads; i++)
			{
				byte0 += stream.ReadByte() & 0xFF;
				byte1 += stream.ReadByte() & 0xFF;
				byte2 += stream.ReadByte() & 0xFF;
				byte3 += stream.ReadByte() & 0xFF;
			}
			// Completely fill in the declared
			// checksum array.
			if (stream.Position < stream.Length)
				byte0 += (stream.ReadByte() & 0xFF);
			if (stream.Position < stream.Length)
				byte1 += (stream.ReadByte() & 0xFF);
			if (stream.Position < stream.Length)
				byte2 += (stream.ReadByte() & 0xFF);
			// Trailing bytes were added to the leading columns, which equals padding with zeros.
			// For 01 02 03 04 05, the quad sum is 0x01020304 and the fifth byte adds 0x05000000,
			// giving 0x06020304.
			longSum = byte3 + (byte2 << 8) + (byte1 << 16) + (byte0 << 24);
			return longSum;
		}

		/// <summary>
		/// Same checksum as the stream version, computed over an array.
		/// </summary>
		private static int ComputeChecksum(byte[] b)
		{
			int len = b.Length / 4;
			int longSum = 0;
			int byte3 = 0;
			int byte2 = 0;
			int byte1 = 0;
			int byte0 = 0;
			int p = 0;
			for (int i = 0; i < len; i++)
			{
				byte0 += b[p++] & 0xFF;
				byte1 += b[p++] & 0xFF;
				byte2 += b[p++] & 0xFF;
				byte3 += b[p++] & 0xFF;
			}
			if (p < b.Length)
				byte0 += b[p++] & 0xFF;
			if (p < b.Length)
				byte1 += b[p++] & 0xFF;
			if (p < b.Length)
				byte2 += b[p++] & 0xFF;

			longSum = byte3 + (byte2 << 8) + (byte1 << 16) + (byte0 << 24);
			return longSum;
		}

		void ReadFontHeaderWithCMap()
		{
			// Assembles the subset file: glyf and loca come from the rebuilt buffers, and the
			// other tables are copied from the font. Tables the font lacks are left out.
			string[] tables = _cmap ? s_tableNamesCMap : s_tableNamesSimple;

			List<TableData> tableData = new List<TableData>();
			try
			{
				int tablelen = 0;

				for (int i = 0; i < tables.Length; i++)
				{
					string tableName = tables[i];
					TableData td = null;

					if (tableName.Equals("glyf"))
					{
						td = new TableData();
						td._name = "glyf";
						td.buffer = _newClyfTableData;
					}
					else if (tableName.Equals("loca"))
					{
						td = new TableData();
						td._name = "loca";
						td.buffer = _newLocaTableData;
					}
					else
					{
						Stream s = _fontInfo.GetFontTableStream(tableName);
						if (s != null)
						{
							td = new TableData();
							td._name = tableName;
							td.stream = s;
						}
					}
					if (td != null)
					{
						tableData.Add(td);
						// Rounds each length up to a multiple of four, for example 13 to 16,
						// because each table starts on a four-byte boundary.
						tablelen += (td.Length + 3) & (~3);
					}
				}
				// init table directory
				int tableDir = tableData.Count * 16 + 12;
				// The header takes 12 bytes and each directory entry 16, so the first table starts
				// right after them.
				tablelen += tableDir;
				_newFileData = new byte[tablelen];

				// 12 = sizeof(GDIFONTFILEHEADER);
				using (MemoryStream msFile = new MemoryStream(_newFileData))
				{
					using (FontSubSet.BigEndianBinaryWriter fileWriter = new FontSubSet.BigEndianBinaryWriter(msFile))
					{
						fileWriter.Write(0x00010000);
						fileWriter.Write((short)tableData.Count);

						// binExponenList gives floor(log2 n). For 13 tables, v=3, searchRange=128,
						// entrySelector=3 and rangeShift=(13-8)*16=80.
						int v = binExponenList[tableData.Count];
						fileWriter.Write((short)((1 << v) * 16));
						fileWriter.Write((short)v);
						fileWriter.Write((short)((tableData.Count - (1 << v)) * 16));

						// init tables
						foreach (TableData t in tableData)
						{
							// A directory entry holds the tag, the checksum, the offset from file
							// start and the unpadded length. The offset advances by the padded
							// length.
							fileWriter.Write(FontSubSet.GetDefaultBytes(t._name));
							fileWriter.Write(t.GetChecksum());
							fileWriter.Write(tableDir);
							fileWriter.Write(t.Length);
							tableDir = tableDir + ((t.Length + 3) & (~3));
						}

						foreach (TableData table in tableData)
						{
							table.Write(fileWriter);
							// The array is freshly allocated, so skipping forward leaves zero
							// padding bytes.
							fileWriter.BaseStream.Position += ((table.Length + 3) & (~3)) - table.Length;
						}
					}
				}
			}
			finally
			{
				// Disposes the table streams obtained from the font even if writing throws. The
				// glyf and loca entries here hold only buffers.
				foreach (TableData table in tableData)
				{
					if (table.stream != null)
						table.stream.Dispose();
				}
			}
		}

		/// <summary>
		/// Writes the listed tables unchanged, with no subsetting. The rest of the layout is the
		/// same as in ReadFontHeaderWithCMap.
		/// </summary>
		void ReadFontHeaderSimple()
		{
			string[] tables = _cmap ? s_tableNamesCMap : s_tableNamesSimple;

			List<TableData> tableData = new List<TableData>();
			try
			{
				int tablelen = 0;

				for (int i = 0; i < tables.Length; i++)
				{
					string tableName = tables[i];
					Stream s = _fontInfo.GetFontTableStream(tableName);
					if (s != null)
					{
						TableData td = new TableData();
						td._name = tableName;
						td.stream = s;
						tableData.Add(td);
						tablelen += (td.Length + 3) & (~3);
					}
				}
				// init table directory
				int tableDir = tableData.Count * 16 + 12;
				tablelen += tableDir;
				_newFileData = new byte[tablelen];

				// 12 = sizeof(GDIFONTFILEHEADER);
				using (MemoryStream msFile = new MemoryStream(_newFileData))
				{
					using (FontSubSet.BigEndianBinaryWriter fileWriter = new FontSubSet.BigEndianBinaryWriter(msFile))
					{
						fileWriter.Write(0x00010000);
						fileWriter.Write((short)tableData.Count);

						int v = binExponenList[tableData.Count];
						fileWriter.Write((short)((1 << v) * 16));
						fileWriter.Write((short)v);
						fileWriter.Write((short)((tableData.Count - (1 << v)) * 16));
						// init tables
						foreach (TableData t in tableData)
						{
							fileWriter.Write(FontSubSet.GetDefaultBytes(t._name));
							fileWriter.Write(t.GetChecksum());
							fileWriter.Write(tableDir);
							fileWriter.Write(t.Length);
							tableDir = tableDir + ((t.Length + 3) & (~3));
						}

						foreach (TableData table in tableData)
						{
							table.Write(fileWriter);
							fileWriter.BaseStream.Position += ((table.Length + 3) & (~3)) - table.Length;
						}
					}
				}
			}
			finally
			{
				foreach (TableData table in tableData)
				{
					if (table.stream != null)
						table.stream.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns false when the font has no loca table. The entry count comes from the stream
		/// length, so a trailing partial entry is ignored.
		/// </summary>
		private bool FillLocaGlyphTable()
		{
			// read loca
			Stream s = _fontInfo.GetFontTableStream("loca");
			if (s == null)
				return false;
			using (s)
			{
				using (FontSubSet.BigEndianBinaryReader r = new FontSubSet.BigEndianBinaryReader(s))
				{
					if (_fontInfo.LocaShortTable)
					{
						// length in short
						int len = (int)(s.Length / 2);
						_locaGlyphTable = new int[len];
						for (int i = 0; i < len; i++)
						{
							// Short entries store half the offset, so shifting left restores byte
							// offsets.
							_locaGlyphTable[i] = (int)(r.ReadUInt16() << 1);
						}
					}
					else
					{
						int len = (int)(s.Length / 4);
						_locaGlyphTable = new int[len];
						for (int i = 0; i < len; i++)
						{
							_locaGlyphTable[i] = (int)r.ReadInt32();
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Generates new font data from specified FontSubSet object.
		/// </summary>
		/// <param name="fss">FontSubSet object.</param>
		/// <returns>New font data.</returns>
		public byte[] GetFontData(FontSubSet fss)
		{
			// Copies all listed tables, including cmap and OS/2, and skips the embedding and
			// validity checks of the private overload.
			_fontInfo = fss;
			_cmap = true;
			ReadFontHeaderSimple();

			return _newFileData;
		}

		/// <summary>
		/// Full code range.
		/// </summary>
		public static CodeRanges FullCodeRange
		{
			get { return clm; }
		}

		/// <summary>
		/// Generates new font data from specified FontSubSet object, subseting selected font glyphs.
		/// </summary>
		/// <param name="fss">FontSubSet object.</param>
		/// <param name="codeRange">Code range is used to selected glyphs in font for subsetting.</param>
		/// <param name="includeCMap">Flag determines whether the CMAP table should be included in new font data.</param>
		/// <returns>New font data.</returns>
		public byte[] GetFontData(FontSubSet fss, CodeRange codeRange, bool includeCMap)
		{
			// Wraps the single range so it takes the multi-range path.
			CodeRanges r = new CodeRanges();
			r.AddNoCheck(codeRange);
			return GetFontData(fss, r, includeCMap);
		}
		/// <summary>
		/// Generates new font data from specified FontSubSet object, subseting selected font glyphs.
		/// </summary>
		/// <param name="fss">FontSubSet object.</param>
		/// <param name="codeRanges">Code ranges is used to selected glyphs in font for subsetting.</param>
		/// <param name="includeCMap">Flag determines whether the CMAP table should be included in new font data.</param>
		/// <returns>New font data.</returns>
		public byte[] GetFontData(FontSubSet fss, CodeRanges codeRanges, bool includeCMap)
		{
			_clyphCodeRanges = codeRanges;
			return GetFontData(fss, includeCMap);
		}

		/// <summary>
		/// Generates new font data from specified FontSubSet object, subseting selected font glyphs.
		/// </summary>
		/// <param name="fss">FontSubSet object.</param>
		/// <param name="metrics">Glyph metrics is used to selected glyphs in font for subsetting.</param>
		/// <param name="includeCMap">Flag determines whether the CMAP table should be included in new font data.</param>
		/// <returns>New font data.</returns>
		public byte[] GetFontData(FontSubSet fss, IEnumerable<GlyphMetrics> metrics, bool includeCMap)
		{
			// Selected glyphs come from the metrics; _clyphCodeRanges is left unchanged.
			AddMetrics(metrics);
			return GetFontData(fss, includeCMap);
		}

		/// <summary>
		/// Shared entry point. It throws when embedding is disallowed or the subset object is
		/// invalid. It copies the font whole when subsetting is impossible or the ranges cover
		/// every character; otherwise it subsets.
		/// </summary>
		private byte[] GetFontData(FontSubSet fss, bool includeCMap)
		{
			if (!fss.CanEmbed)
			{
				throw new NotSupportedException("Embedding is not allowed for this font.");
			}
			if (fss.IsInvalid)
			{
				throw new NotSupportedException("Specified FontSubSetBase object invalid.");
			}

			_fontInfo = fss;
			_cmap = includeCMap;

			if (!_fontInfo.CanSubset ||
				(_clyphCodeRanges != null && _clyphCodeRanges.ContainsAllChars()))
				ReadFontHeaderSimple();
			else
			{
				if (!FillLocaGlyphTable())
					throw new Exception("Can not get \"loca\" font table.");

				_glyfTableStream = fss.GetFontTableStream("glyf");
				if (_glyfTableStream == null)
					throw new Exception("Can not get \"glyf\" font table.");

				// The glyf stream stays open through composite expansion and table rebuilding, and
				// is disposed afterwards.
				using (_glyfTableStream)
				{
					AddMetricsFromClyphs();
					// When nothing is selected, an empty array is returned and no file is built.
					if (_metrics.Count == 0) // no glyph
						return new byte[0];
					GetNew2OldClyphMap();
					NewLocaGlyphTables();
					ReadFontHeaderWithCMap();
				}
			}
			return _newFileData;
		}
		/// <summary>
		/// Indexed by table count, valid for 0 to 20. Both table lists hold at most 13 names.
		/// </summary>
		static readonly int[] binExponenList = new int[]{0, 0, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 3, 3, 3, 3, 4, 4, 4, 4, 4};

		/// <summary>
		/// One table for output: either a built buffer or a source stream. The buffer is used when
		/// it is not null.
		/// </summary>
		private class TableData
		{
			private const int BufferSize = 65536;
			public string _name;
			public byte[] buffer;
			public Stream stream;

			public void Write(BinaryWriter writer)
			{
				if (buffer == null)
				{
					// The stream is rewound because GetChecksum was called first and left it at
					// its end.
					stream.Position = 0;
					byte[] chunk = new byte[BufferSize];
					while (stream.Position < stream.Length)
					{
						int read = stream.Read(chunk, 0, BufferSize);
						if (read > 0)
							writer.Write(chunk, 0, read);
					}
					return;
				}
				writer.Write(buffer);
			}

			public int GetChecksum()
			{
				if (buffer == null)
					return FontBuilder.ComputeChecksum(stream);
				return FontBuilder.ComputeChecksum(buffer);
			}

			/// <summary>
			/// Unpadded length; the directory records this, and padding is applied only to offsets
			/// and positions.
			/// </summary>
			public int Length
			{
				get
				{
					if (buffer != null)
						return buffer.Length;
					return (int)stream.Length;
				}
			}
		}
	}
}
