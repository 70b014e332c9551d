/*
 * Reads and writes a sheet's page header, one Unicode string whose &L, &C and &R markers divide it
 * into the PageSetup's left, centre and right headers, parsed the same way as the footer.
 */
using GrapeCity.SharpCells.Implementation.Biff.Formulas;
using GrapeCity.SharpCells.Implementation.Formulas;
using System;

namespace GrapeCity.SharpCells.Implementation.Biff
{
	/// <summary>
	/// Summary description for HeaderRecordSerializer.
	/// </summary>
	internal class HeaderRecordSerializer : RecordSerializer
	{
		public HeaderRecordSerializer() : base(RecordId.Header)
		{
		}

		public override void Read(SerializationManager manager, Context context)
		{
			System.IO.BinaryReader br = manager.BinaryReader;
			SheetContext c = (SheetContext) context;

			int count = br.ReadUInt16();

			// With a zero length nothing follows, and the existing header parts stay as they were.
			if(count != 0)
			{
				string footer = Utility.ReadN2UnicodeString(br);
				string center;
				string left;
				string right;

				ParseString(footer, out center, out left, out right);

				c.Sheet.PageSetup.CenterHeader = center;
				c.Sheet.PageSetup.LeftHeader = left;
				c.Sheet.PageSetup.RightHeader = right;
			}
		}

		/// <summary>
		/// Splits text on the &amp;L, &amp;C and &amp;R markers. Other &amp;-codes are kept as
		/// written in the current part. Text before the first marker is discarded.
		/// </summary>
		void ParseString(string footer, out string c, out string l, out string r)
		{
			System.IO.StringReader sr = new System.IO.StringReader(footer);
			int ch = ' ';
			char pos = ' ';

			c = String.Empty;
			l = String.Empty;
			r = String.Empty;

			while(ch != -1)
			{
				ch = sr.Read();

				// After an ampersand the next character is consumed. L, C or R in either case
				// switches the part, anything else is appended together with its ampersand, and an
				// ampersand at the very end of the text is dropped.
				if(ch == '&')
				{
					ch = sr.Read();

					switch ((char)ch)
					{
						case 'c':
						case 'C':
							pos = 'c';
							continue;
						case 'l':
						case 'L':
							pos = 'l';
							continue;
						case 'r':
						case 'R':
							pos = 'r';
							continue;
						default:
							if(ch != -1)
							{
								string code = "&" + ((char) ch).ToString();
								if(pos == 'c') c += code;
								else if(pos == 'l') l += code;
								else if(pos == 'r') r += code;
							}
							continue;
					}


				}
				// Example: &CPage &P of &N puts Page &P of &N in the centre and leaves left and
				// right empty.
				if(ch != -1)
				switch (pos)
				{
					case 'c':
						c += ((char) ch).ToString();
						continue;
					case 'l':
						l += ((char) ch).ToString();
						continue;
					case 'r':
						r += ((char) ch).ToString();
						continue;
				}
			}
		}

		public override void Write(SerializationManager manager, Context context)
		{
			System.IO.BinaryWriter bw = manager.BinaryWriter;
            var sheet = ((SheetContext)context).Sheet;
            PageSetupData pageSetup = sheet.PageSetup;

			string footer = "&L" + pageSetup.LeftHeader + "&C" + pageSetup.CenterHeader + "&R" + pageSetup.RightHeader;
			bw.Write(Id);

			// Length 6 is just &L&C&R, so with every part empty a zero-length record is written,
			// which Read skips.
			if (footer.Length != 6)
            {
				bw.Write((short)(Utility.UnicodeCountBytes(footer) + 3));
				Utility.WriteN2UnicodeString(bw, footer);
			}
			else
			{
				bw.Write((short)0);
			}
		}
	}
}
