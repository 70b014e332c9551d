/*
 * Supplies TrueType font data read from a file for PDF rendering. Each CreateReader call opens a
 * fresh read-only stream at the pointer's offset. CheckRetrieveFontData reads, once and on first
 * need, the code pages from the OS/2 table and the outline metrics from the head, hhea, post and
 * OS/2 tables, caching both in base-class fields.
 */
namespace GrapeCity.QuaveRen.Export.Pdf.Section.PDFRender
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.IO;
	using DataDynamics.JaldaFen.PdfEngine;
	using DataDynamics.JaldaFen.Ttf;
	using GrapeCity.QuaveRen;

	sealed class FileFontDataAdapter : FontDataAdapter
	{
		private readonly FilePointer _fontFile;

		public FileFontDataAdapter( FilePointer pointer )
		{
			_fontFile = pointer;
		}

		public FileFontDataAdapter( FileInfo fontFile )
		{
			if ( fontFile == null )
				throw new ArgumentNullException( "fontFile" );

			_fontFile = new FilePointer( fontFile );
		}


		public override ITtfReader CreateReader()
		{
			// FileShare.Read lets other readers open the same file; the returned reader owns the
			// stream, and CheckRetrieveFontData disposes it through using.
			return new FileTtfReader( _fontFile.File.Open(FileMode.Open, FileAccess.Read, FileShare.Read), _fontFile.Offset );
		}

		protected override void CheckRetrieveFontData()
		{
			// A non-null _codePages marks the data as loaded; both fields are filled together from
			// the same reader.
			if ( _codePages != null ) return;

			using ( var reader = CreateReader() )
			{
				_codePages = GetCodePages( reader );
				_metrics = new TtfOutlineMetric(reader);
			}
		}

		public override void Dispose()
		{
		}

		private static IList<int> GetCodePages( ITtfReader reader )
		{
			var list = new List<int>();
			byte[] data = reader.ReadTable( TtfTableId.OS2 );
			long pageMask = 0;
			if ( data != null )
			{
				ushort os2version = Mot.GetUSHORT( data, 0 );
				if ( os2version > 0 )
				{
					int ulCodePageRange1 = Mot.GetLONG ( data, 78 );
					int ulCodePageRange2 = Mot.GetLONG ( data, 82 );
					// Joins ulCodePageRange1 (offset 78) and ulCodePageRange2 (offset 82) into one
					// 64-bit mask, masking the low word so its sign does not spread into the high
					// bits; an OS/2 version 0 table lacks these fields, so the mask stays 0 and no
					// code pages result.
					pageMask = ((long)ulCodePageRange2 << 32) + (ulCodePageRange1 & 0xFFFFFFFFL);
				}
			}
			long mask = 1;
			// Bit i selects CodePagesList[i], and zero entries are skipped; e.g. mask 0b101 adds
			// entries 0 and 2 when they are nonzero.
			for ( int i = 0; i < 64; i++ )
			{
				if ( (pageMask & mask) != 0 && CodePagesList[i] != 0 )
					list.Add( CodePagesList[i] );
				mask <<= 1;
			}
			return list.AsReadOnly();
		}


		sealed class TtfOutlineMetric : OutlineMetricBase
		{			
			public TtfOutlineMetric( ITtfReader reader )
			{
				if ( reader == null )
					throw new ArgumentNullException("reader");

				byte[] head = reader.ReadTable(TtfTableId.HEAD);
				if (head == null)
					throw new Exception("Invalid TTF file, no HEAD table");

				// EMSquare is unitsPerEm, and the scaled metrics below are multiplied by
				// 1000/unitsPerEm with truncating integer division; e.g. xMin -250 at 2048 units
				// gives -122. The box takes yMax as top and yMin as bottom.
				int temp = EMSquare = Mot.GetSHORT(head, 18);
				short xMin = Mot.GetSHORT(head, 36);
				short yMin = Mot.GetSHORT(head, 38);
				short xMax = Mot.GetSHORT(head, 40);
				short yMax = Mot.GetSHORT(head, 42);
				FontBBox = Rectangle.FromLTRB( 
					((int)xMin)*1000/temp, 
					((int)yMax)*1000/temp, 
					((int) xMax)*1000/temp, 
					((int)yMin)*1000/temp );

				head = reader.ReadTable(TtfTableId.HHEA);
				if (head == null)
					throw new Exception("Invalid TTF file, no HHEA table");

				Ascent = Mot.GetSHORT(head, 4 ) * 1000 / temp;

				DescentOrg = Mot.GetSHORT(head, 6 ) * 1000 / temp;
				// DescentOrg keeps the hhea descender's sign; Descent is its magnitude.
				Descent = Math.Abs(DescentOrg);
				LineGap = Mot.GetSHORT(head, 8) * 1000 / temp;
                short caretSlopeRise = Mot.GetSHORT(head, 18);
                short caretSlopeRun = Mot.GetSHORT(head, 20);

				byte[] post = reader.ReadTable(TtfTableId.POST);
				if (post == null)
				{
					// Without a post table the angle comes from the caret slope: rise 1 and run 0
					// give 0 degrees, while rise 4 and run 1 give about -14.
					ItalicAngle = Convert.ToInt32( -Math.Atan2(caretSlopeRun, caretSlopeRise)*180/Math.PI );
				}
				else
				{
					short mainVersion = Mot.GetSHORT(post, 4);
					int remainder = Mot.GetUSHORT(post, 6);
					// italicAngle is 16.16 fixed point, read as a signed integer part plus an
					// unsigned fraction; e.g. -12 with 0x8000 gives -11.5, which Convert.ToInt32
					// rounds to even, giving -12. The underscore and strike-out values stay in raw
					// font units.
					ItalicAngle = Convert.ToInt32(mainVersion + remainder/16384.0 );
					UnderscorePosition = Mot.GetSHORT(post, 8);
					UnderscoreSize = Mot.GetSHORT(post, 10);
					FixedPitch = ( Mot.GetLONG(post, 12) != 0 );
				}

				head = reader.ReadTable(TtfTableId.OS2);
				if (head == null)
					throw new Exception("Invalid TTF file, no OS/2 table");

				ushort os2version = Mot.GetUSHORT(head, 0);
				StrikeOutSize = Mot.GetSHORT(head, 26);
				StrikeOutPosition = Mot.GetSHORT(head, 28);
				// The character range is fixed at 32..255 for every font; CapHeight reads
				// sCapHeight at offset 88 only for OS/2 version 2 or later, otherwise it is 700.
				FirstChar = 32;
				LastChar = 255;
				// for OS2 version 2
				if ( os2version > 1 ) //  OS/2 version 2 CapHeigh					
					CapHeight = (Mot.GetSHORT ( head, 88 ) * 1000) / temp;
				else
					CapHeight = 700;
				
				Valid = true;
			}

		}
	}
}
