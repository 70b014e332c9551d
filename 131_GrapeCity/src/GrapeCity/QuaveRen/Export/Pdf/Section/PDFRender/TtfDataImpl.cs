/*
 * Parses raw TrueType tables obtained through an ITtfReader. GetFontInfo walks the name table's
 * records and decodes the matching strings as UTF-16 or code page 1252, depending on platform.
 * ReadFeatureSubst finds one GSUB feature by tag and follows its lookup indexes through the lookup
 * list. It then turns each single-substitution lookup, via its coverage table, into a
 * glyph-to-glyph map.
 */
namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using DataDynamics.JaldaFen.Ttf;
	using GrapeCity.QuaveRen;
	using System.Text;

	static class TtfDataImpl
	{
		/// <summary>
		/// Returns a new empty map when the font has no GSUB table, so callers receive a non-null
		/// dictionary in both branches.
		/// </summary>
		public static IDictionary<ushort, ushort> ReadFeatureSubst( ITtfReader reader, string featureTag )
		{
			var gsub = reader.ReadTable( TtfTableId.GSUB );
			if ( gsub != null )
				return ReadFeatureSubst( gsub, featureTag );
			else
				return new Dictionary<ushort, ushort>();
		}


		[DebuggerDisplay( "Id={NameId}, lang={LanguageId}, value={Value}" )]
		public sealed class FontInfoPiece
		{
			public readonly FontStringId NameId;
			public readonly int PlatformId;
			public readonly int PlatformEncodingId;
			public readonly int LanguageId;
			public readonly string Value;

			/// <summary>
			/// nameId is cast straight to FontStringId, so IDs outside the enum, such as 3 or 6,
			/// are kept as plain numeric values.
			/// </summary>
			internal FontInfoPiece( string name, int nameId, int platformId, int platformEncodingId, int languageId )
			{
				Value = name;
				LanguageId = languageId;
				PlatformEncodingId = platformEncodingId;
				PlatformId = platformId;
				NameId = (FontStringId)nameId;
			}
		}

		public enum FontStringId
		{
			/// <summary>
			/// All exists only as a GetFontInfo filter meaning no nameID filter; the other members
			/// equal name-table nameID values.
			/// </summary>
			All = -1,
			Copyright = 0,
			FamilyName = 1,
			SubfamilyName = 2,
			FullName = 4
		}

		public static IList<FontInfoPiece> GetFontInfo( ITtfReader reader, FontStringId requestNameId )
		{
			var data = reader.ReadTable( TtfTableId.NAME );
			// The header holds count at 2 and the string storage offset at 4; 12-byte records
			// begin at 6, so e.g. the third record starts at 6 + 2*12 = 30.
			int tableEntryCount = Mot.GetUSHORT( data, 2 );
			int stringTableOffset = Mot.GetUSHORT( data, 4 );
			int entryOffset = 6;
			var result = new List<FontInfoPiece>();

			for ( int nameIndex = 0; nameIndex < tableEntryCount; nameIndex++ )
			{
				int platformId = Mot.GetUSHORT( data, entryOffset );
				int platformEncodingId = Mot.GetUSHORT( data, entryOffset + 2 );
				int languageId = Mot.GetUSHORT( data, entryOffset + 4 );
				int metaName = Mot.GetUSHORT( data, entryOffset + 6 );
				int stringLength = Mot.GetUSHORT( data, entryOffset + 8 );
				int stringOffset = Mot.GetUSHORT( data, entryOffset + 10 );
				// The offset advances before the filter check, so skipped records still move on to
				// the next entry.
				entryOffset += 12;
				if ( requestNameId != FontStringId.All && (int)requestNameId != metaName )
					continue;

				// Record offsets are relative to the string storage area, so the header's storage
				// offset is added.
				int dataOffset = stringTableOffset + stringOffset;
				string str;
				switch ( platformId )
				{
					case (int)StringPlatform.Unicode:
					case (int)StringPlatform.Microsoft:
					// Unicode and Microsoft platform strings, and Custom platform strings with
					// Unicode BMP encoding, are two bytes per character; every other record is
					// decoded one byte per character.
					case (int)StringPlatform.Custom when platformEncodingId == (int)StringPlatformSpecificEncoding.UnicodeBmp:
						str = ReadUnicodeString( data, dataOffset, stringLength );
						break;

					default:
						str = ReadStandardString( data, dataOffset, stringLength );
						break;
				}

				result.Add( new FontInfoPiece( str, metaName, platformId, platformEncodingId, languageId ));
			}
			return result.AsReadOnly();
		}

		/// <summary>
		/// Reads either an ANSI,8-bit, sequence of bytes as a C# string. The encoding used is Windows Cp-1252 ('Windows Latin 1'), designed for Western European.
		/// See http://en.wikipedia.org/wiki/Windows-1252 
		/// </summary>
		/// <param name="data">The table data.</param>
		/// <param name="offset">The offset of the string.</param>
		/// <param name="length">The length of the string in bytes.</param>
		/// <returns>The decoded string.</returns>
		private static string ReadStandardString( byte[] data, int offset, int length )
		{
			// Copies exactly length bytes; code page 1252 maps each byte to one character, so the
			// result has length characters.
			var stringData = new byte[length];
			Array.Copy(data, offset, stringData, 0, length );
			return Encoding.GetEncoding(1252).GetString( stringData );
		}

		private static string ReadUnicodeString( byte[] data, int offset, int length )
		{
			var sb = new StringBuilder( );
			// length is in bytes; halving gives the code unit count and drops an odd trailing
			// byte. Each unit is built high byte first, e.g. 0x00 0x41 gives 'A', and surrogate
			// pairs pass through as two chars.
			length /= 2;
			for ( int i = 0; i < length; i++ )
			{
				var utf16 = (data[offset] << 8) + data[offset + 1];
				offset += 2;
				sb.Append( (char)utf16 );
			}
			return sb.ToString();
		}

		private static IDictionary<ushort, ushort> ReadFeatureSubst( byte[] data, string featureTag )
		{
			// The GSUB header holds the FeatureList offset at 6 and the LookupList offset at 8,
			// both relative to the table start.
			var featureOffset = Mot.GetUSHORT( data, 6 );
			var lookupListOffset = Mot.GetUSHORT( data, 8 );
			var lookupIndexes = new List<ushort>();
			var featureCount = Mot.GetUSHORT( data, featureOffset );
			for ( int i = 0; i < featureCount; i++ )
			{
				// Each FeatureRecord is 6 bytes, a 4-byte ASCII tag and then an offset from the
				// FeatureList start; e.g. record 2 begins at featureOffset + 14. The comparison is
				// case-sensitive, and only the first matching record is used.
				var tag_offset = featureOffset + 2 + (i * 6);
				string tag = Encoding.ASCII.GetString( data, tag_offset, 4 );
				if ( featureTag == tag )
				{
					var feat_offset = featureOffset + Mot.GetUSHORT( data, tag_offset + 4 );
					// In the Feature table the lookup count follows the 2-byte FeatureParams
					// offset, and the 2-byte lookup indexes follow the count.
					var lookupindexcount = Mot.GetUSHORT( data, feat_offset + 2 );
					for ( int j = 0; j < lookupindexcount; j++ )
					{
						lookupIndexes.Add( Mot.GetUSHORT( data, feat_offset + 4 + (j * 2) ) );
					}
					break;
				}
			}

			var result = new Dictionary<ushort, ushort>();
			var lookupCount = Mot.GetUSHORT( data, lookupListOffset );
			foreach ( var lookupIndex in lookupIndexes )
			{
				// Indexes at or beyond the LookupList count are skipped; each Lookup table's
				// offset is relative to the LookupList start.
				if ( lookupIndex < lookupCount )
				{
					var offset = Mot.GetUSHORT( data, lookupListOffset + (2 * lookupIndex) + 2 ) + lookupListOffset;
					var subLookupType = Mot.GetUSHORT( data, offset );
					var subLookupFlag = Mot.GetUSHORT( data, offset + 2 );
					var subTableCount = Mot.GetUSHORT( data, offset + 4 );
					var subTableOffsets = new ushort[subTableCount];
					for ( int i = 0; i < subTableCount; i++ )
					{
						subTableOffsets[i] = Mot.GetUSHORT( data, offset + 6 + (i * 2) );
					}

					// Only lookup type 1 adds entries; lookups of any other type contribute
					// nothing.
					if ( subLookupType == 1 ) // Single-Substitution Table
					{
						// Subtable offsets are relative to the Lookup table, so copying the bytes
						// from offset onward lets them be used unchanged.
						var lookupData = new byte[data.Length - offset];
						Array.Copy( data, offset, lookupData, 0, lookupData.Length );
						ReadSingleSubstTable( lookupData, subTableOffsets, result );
					}
				}
			}

			return result;
		}

		private static IList<ushort> ReadCoverageTable( byte[] data, int coverageTableOffset )
		{
			IList<ushort> result;
			// Format 1 lists glyph IDs directly. Format 2 lists 6-byte ranges, each expanded in
			// order, e.g. 10..12 adds 10, 11 and 12. Any other format yields an empty list.
			var type = Mot.GetUSHORT( data, coverageTableOffset );
			if ( type == 1 )
			{
				var glyphCount = Mot.GetUSHORT( data, coverageTableOffset + 2 );
				result = new ushort[glyphCount];
				for ( int i = 0; i < result.Count; i++ )
				{
					result[i] = Mot.GetUSHORT( data, coverageTableOffset + 4 + (i * 2) );
				}
			}
			else if ( type == 2 )
			{
				result = new List<ushort>();
				var rangeCount = Mot.GetUSHORT( data, coverageTableOffset + 2 );
				for ( int i = 0; i < rangeCount; i++ )
				{
					var frstidx = coverageTableOffset + 4 + 6 * i;
					var frstGlyph = Mot.GetUSHORT( data, frstidx );
					var lastGlyph = Mot.GetUSHORT( data, frstidx + 2 );
					for (var j = frstGlyph; j <= lastGlyph; j++)
					{
						result.Add(j);
					}
				}
			}
			else
			{
				result = new ushort[0];
			}

			return result;
		}

		private static void ReadSingleSubstTable( byte[] bytes, IEnumerable<ushort> subtables, IDictionary<ushort, ushort> glyphMap )
		{
			foreach ( ushort table in subtables )
			{
				var format = Mot.GetUSHORT( bytes, table );
				var coverage = Mot.GetUSHORT( bytes, table + 2 );
				var covTable = ReadCoverageTable( bytes, table + coverage );
				if ( format == 1 )
				{
					// Format 1 adds one signed delta to each covered glyph, and the ushort cast
					// wraps modulo 65536; e.g. glyph 20 with delta 5 maps to 25, and with delta
					// -30 it maps to 65526. A later subtable overwrites an earlier entry for the
					// same glyph.
					var delta = Mot.GetSHORT( bytes, table + 4 );
					foreach ( var idx in covTable )
					{
						glyphMap[idx] = (ushort)(idx + delta);
					}
				}
				else if ( format == 2 )
				{
					var count = Mot.GetUSHORT( bytes, table + 4 );
					// Format 2 pairs the i-th substitute with the i-th covered glyph; a count
					// mismatch stops processing of this subtable and all remaining ones.
					if ( count != covTable.Count )
						break;
					for ( int i = 0; i < count; i++ )
					{
						var subst = Mot.GetUSHORT( bytes, table + 6 + (i * 2) );
						glyphMap[covTable[i]] = subst;
					}
				}
			}
		}
	}
}
