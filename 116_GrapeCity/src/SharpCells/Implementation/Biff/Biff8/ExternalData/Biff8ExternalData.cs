using System;
using System.Collections;
using System.IO;
using GrapeCity.SharpCells.Implementation.ExternalData;

namespace GrapeCity.SharpCells.Implementation.Biff.Biff8.ExternalData
{
	internal class Biff8ExternalData : BiffExternalData
	{
		/// <summary>
		/// Sheet indices above MaxSheetIndex are markers rather than positions in SheetNames;
		/// GetSheetName turns the first two into special names.
		/// </summary>
		public const ushort DeletedSheetIndex = 0xFFFF;
		public const ushort NameSheetIndex = 0xFFFE;
		public const ushort MaxSheetIndex = 0xFFFD;

		/// <summary>
		/// Position in this list is what Ref.SupBookIndex stores, so books are only ever appended.
		/// </summary>
		public ArrayList SupBooks = new ArrayList();
		public ExternSheetType ExternSheet = new ExternSheetType();
		
		public Biff8ExternalData()
		{
		}

		public override ExternalDataBlock ToExternalDataBlock(IWorkbookDataProvider provider)
		{
			// Refreshing the marker book's sheet names first lets PopulateExternalSheets build
			// parts from current names.
			SetThisBookSheetNames(provider);
			ExternalDataBlock result = new ExternalDataBlock(provider);
			PopulateExternalSheets(result);
			// Storing this instance lets FromExternalDataBlock recover it from the block later.
			result.BiffExternalData = this;
			return result;
		}
		
		public override int CreateExternalSheet(ExternalPart p, IWorkbookDataProvider provider)
		{
			// Books are stored under their encoded name, so the lookup must encode too.
			SupBook book = FindSupBook(Utility.EncodeBookName(p.Workbook));
			if (book == null)
				book = CreateAndAddBook(p.Workbook);
			SetThisBookSheetNames(provider);
			// Returns the value of ArrayList.Add, the position of the new Ref in ExternSheet.Refs,
			// on the add path.
			return CreateExternalSheetExt(book, p);
		}


		public override int DeleteExternalSheet(ExternalPart p, IWorkbookDataProvider provider)
		{
			// Returns -1 when the book or an identical Ref is not found.
			Ref r = GetRef(p);
			if (r == null)
				return -1;
			// Ref.Sheet1Index == Ref.Sheet2Index - means that we are deleting single
			// worksheet
			if (r.Sheet1Index == r.Sheet2Index)
			{
				// Indices are shifted before the Ref is marked, while its Sheet1Index still holds
				// the deleted position. Ranges covering more than one sheet throw
				// NotImplementedException.
				UpdateRefsAfterDeletion(r);
				return MakeRefDeleted(r);
			}
			else
				throw new NotImplementedException();
		}


		/// <summary>
		/// Example: deleting sheet 2 of book 1 turns a Ref 3..4 of that book into 2..3 and a Ref
		/// 1..3 into 1..2; the deleted Ref 2..2 itself is not greater and stays. Refs whose
		/// Sheet2Index is a marker are not shifted.
		/// </summary>
		private void UpdateRefsAfterDeletion(Ref r)
		{
			// Fix all indices after the deleted one
			foreach(Ref curRef in ExternSheet.Refs)
			{
				if (curRef.SupBookIndex == r.SupBookIndex)
				{
					if (curRef.Sheet1Index > r.Sheet1Index && curRef.Sheet2Index <= Biff8ExternalData.MaxSheetIndex)
						curRef.Sheet1Index--;
					if (curRef.Sheet2Index > r.Sheet1Index && curRef.Sheet2Index <= Biff8ExternalData.MaxSheetIndex)
						curRef.Sheet2Index--;
				}
			}
		}


		/// <summary>
		/// Both indices become DeletedSheetIndex; the Ref stays in the list so the positions of all
		/// other Refs, which formulas use, are unchanged.
		/// </summary>
		private int MakeRefDeleted(Ref r)
		{
			r.Sheet1Index = 0xFFFF;
			r.Sheet2Index = 0xFFFF;
			return ExternSheet.Refs.IndexOf(r);
		}


		public override string GetUniformString(int externSheetIndex, IWorkbookDataProvider provider)
		{
			SetThisBookSheetNames(provider);
			// externSheetIndex is a position in ExternSheet.Refs.
			Ref r = (Ref)ExternSheet.Refs[externSheetIndex];
			return GetExternalPart(r).ToUniformString();
		}


		public override string GetName(int externSheetIndex, int nameIndex, IWorkbookDataProvider provider)
		{
			SetThisBookSheetNames(provider);
			Ref r = (Ref)ExternSheet.Refs[externSheetIndex];
			SupBook book = (SupBook)SupBooks[r.SupBookIndex];
			// nameIndex is one-based, matching BiffIndex = i + 1 in PopulateNames. A positive
			// SheetIndex is also one-based: SheetIndex 2 with Name "X" yields SheetNames[1] +
			// "!X".
			ExternName name = (ExternName)book.ExternNames[nameIndex - 1];
			if(name.SheetIndex>0)
				return  GetSheetName(book.SheetNames, name.SheetIndex - 1) +"!" +  name.Name;
			else
				return name.Name;
		}


		public static Biff8ExternalData FromExternalDataBlock(ExternalDataBlock data)
		{
			// Returns the instance stored by ToExternalDataBlock.
			return (Biff8ExternalData)data.BiffExternalData;
		}


		public static Biff8ExternalData FromStream(BinaryReader br)
		{
			Biff8ExternalData result = new Biff8ExternalData();
			// book and xct track the most recently read SupBook and Xct; later ExternName and Xct
			// records attach to that book and Crn records to that Xct, so the stream must present
			// each parent before its children.
			SupBook book = null;
			Xct xct = null;
			while(true)
			{

				RecordId id = (RecordId)br.ReadUInt16();
				switch(id)
				{
					case RecordId.SupBook:
						book = SupBook.FromStream(br);
						result.SupBooks.Add(book);
						break;
					case RecordId.ExternName:
						ExternName name = ExternName.FromStream(br);
						book.ExternNames.Add(name);
						break;
					case RecordId.Xct:
						xct = Xct.FromStream(br);
						book.Xcts.Add(xct);
						break;
					case RecordId.Crn:
						Crn crn = Crn.FromStream(br);
						xct.Crns.Add(crn);
						break;
					case RecordId.ExternSheet:
						result.ExternSheet = ExternSheetType.FromStream(br);
						// The ExternSheet record ends the block; any unknown record id throws
						// ApplicationException.
						return result;
					default:
						throw new ApplicationException();
				}
			}
		}


		/// <summary>
		/// Writes records in the same nesting order that FromStream reads: each book, its names,
		/// its Xcts each followed by their Crns, then the ExternSheet table.
		/// </summary>
		public void ToStream(BinaryWriter bw, IWorkbookDataProvider provider)
		{
			int sheetsCount = provider.SheetNames.Length;
			foreach (SupBook book in SupBooks)
			{
				book.ToStream(bw, sheetsCount);
				foreach (ExternName name in book.ExternNames)
					name.ToStream(bw);
				foreach (Xct xct in book.Xcts)
				{
					xct.ToStream(bw);
					foreach (Crn crn in xct.Crns)
						crn.ToStream(bw);
				}
			}

			ExternSheet.ToStream(bw);
		}


		private ExternalPart GetExternalPart(Ref r)
		{
			SupBook book = (SupBook)SupBooks[r.SupBookIndex];
			ExternalPart p = new ExternalPart();
			// Both sheet indices go through GetSheetName, so markers become special names and -1
			// becomes an empty string.
			p.Workbook = Utility.DecodeBookName(book.Name);
			p.Sheet1 = GetSheetName(book.SheetNames, r.Sheet1Index);
			p.Sheet2 = GetSheetName(book.SheetNames, r.Sheet2Index);
			return p;
		}
		
		
		/// <summary>
		/// Builds a probe Ref by value and returns the stored instance that matches, so callers can
		/// change the Ref inside the list. Missing sheet names give index -1 from Array.IndexOf.
		/// </summary>
		private Ref GetRef(ExternalPart p)
		{
			SupBook book = FindSupBook(Utility.EncodeBookName(p.Workbook));
			if (book == null)
				return null;
			Ref r = new Ref();
			r.SupBookIndex = SupBooks.IndexOf(book);
			r.Sheet1Index = Array.IndexOf(book.SheetNames, p.Sheet1);
			r.Sheet2Index = Array.IndexOf(book.SheetNames, p.Sheet2);
			foreach(Ref curRef in ExternSheet.Refs)
				if (r.SupBookIndex == curRef.SupBookIndex &&
					r.Sheet1Index == curRef.Sheet1Index &&
					r.Sheet2Index == curRef.Sheet2Index)
					return curRef;
			return null;
		}

		/// <summary>
		/// Grows SheetNames by one and returns the new index, equal to the old length: a book with
		/// 3 names returns 3.
		/// </summary>
		private int CreateAndAddSheet(SupBook book, string sheet1)
		{
			int oldLen = book.SheetNames.Length;
			string[] newNames = new string[oldLen + 1];
			Array.Copy(book.SheetNames, newNames, oldLen);
			newNames[oldLen] = sheet1;
			book.SheetNames = newNames;
			return oldLen;
		}

		private SupBook CreateAndAddBook(string bookName)
		{
			SupBook book = new SupBook();
			book.Name = Utility.EncodeBookName(bookName);
			SupBooks.Add(book);
			return book;
		}

		private SupBook FindSupBook(string workbook)
		{
			// Linear search with ordinal string equality; the first book with a matching name
			// wins.
			foreach(SupBook book in SupBooks)
				if (book.Name == workbook)
					return book;
			return null;
		}



		private void PopulateExternalSheets(ExternalDataBlock b)
		{
			// Creates one ExternalSheet per Ref in table order and records that order in
			// BiffIndex.
			for (int i = 0; i < ExternSheet.Refs.Count; i++)
			{
				Ref curRef = (Ref)ExternSheet.Refs[i];
				SupBook book = (SupBook)SupBooks[curRef.SupBookIndex];
				ExternalSheet sheet = AddExternalSheet(b, curRef);
				sheet.BiffIndex = i;
				// If external sheet is also a ExternName reference add names
				if (curRef.Sheet1Index == NameSheetIndex)
					PopulateNames(sheet, book);
			}
		}

		private void PopulateNames(ExternalSheet sheet, SupBook book)
		{
			for (int i = 0; i < book.ExternNames.Count; i++)
			{
				ExternName name = (ExternName)book.ExternNames[i];
				// Names read without the formula layout have no Name and are skipped, but the
				// index i still advances so BiffIndex keeps the one-based record position.
				if (name.Name != null)
				{
					ExternalName externalName = new ExternalName(sheet);
					if (name.SheetIndex > 0)
						externalName.Name = GetSheetName(book.SheetNames, name.SheetIndex - 1) + "!" + name.Name;
					else
						externalName.Name = name.Name;
					externalName.Formula = name.Formula;
					externalName.BiffIndex = i + 1;
					sheet.Names.Add(externalName);
				}
			}
		}

		private ExternalSheet AddExternalSheet(ExternalDataBlock b, Ref r)
		{
			ExternalSheet sheet = new ExternalSheet();
			sheet.ExternalPart = GetExternalPart(r);
			// UniformId is the part's uniform string, the same form GetUniformString returns.
			sheet.UniformId = sheet.ExternalPart.ToUniformString();
			b.Sheets.Add(sheet);
			return sheet;
		}

		private static string GetSheetName(string[] sheetNames, int index)
		{
			switch(index)
			{
				case NameSheetIndex:
					return "\u0005";	// Special name for names in (ext. refs.)
				case DeletedSheetIndex:
					return "\u0003";	// Special name for deleted refs.
			}
			// Index -1 comes from Array.IndexOf when a sheet name is not found.
			if(index >= 0)
				return sheetNames[index];
			else
				return ""; // match any sheet, always true in comparing.
		}

		private int CreateExternalSheetExt(SupBook book,
			ExternalPart p)
		{
			Ref r = new Ref();
			r.SupBookIndex = SupBooks.IndexOf(book);
			// Sheet names the book does not yet list are appended, so both indices point to real
			// entries before the Ref is added.
			r.Sheet1Index = Array.IndexOf(book.SheetNames, p.Sheet1);
			if (r.Sheet1Index < 0)
				r.Sheet1Index = CreateAndAddSheet(book, p.Sheet1);
			r.Sheet2Index = Array.IndexOf(book.SheetNames, p.Sheet2);
			if (r.Sheet2Index < 0)
				r.Sheet2Index = CreateAndAddSheet(book, p.Sheet2);
			if(ExternSheet.Refs.IndexOf(r)<0) return ExternSheet.Refs.Add(r);
			else return -1; // the external sheet is already in the list.
		}

		private void SetThisBookSheetNames(IWorkbookDataProvider provider)
		{
			SupBook book = FindSupBook("\u0004");
			if (book != null)
				book.SheetNames = provider.SheetNames;
		}

		#region internal class SupBook
		/// <summary>
		/// One referenced book; Name holds the encoded book name, and SheetNames starts empty so
		/// Array.IndexOf and Array.Copy work on new books.
		/// </summary>
		internal class SupBook
		{
			public string Name;
			public ArrayList Xcts = new ArrayList();
			public ArrayList ExternNames = new ArrayList();
			public string[] SheetNames = new string[0];

			public void ToStream(BinaryWriter bw, int wbSheetsCount)
			{
				bw.Write((ushort)0x1AE);
				// The label captures the position of the zero placeholder written next;
				// l.WriteInt16 is called only after the whole record body is written.
				Label l = new Label(bw.BaseStream.Position);
				bw.Write((short)0);
				string a = Name;
				// The marker book writes the provider's sheet count and two fixed bytes instead of
				// its name and sheet names.
				if (a != "\u0004")
				{
					string[] sheets = SheetNames;
					bw.Write((ushort)sheets.Length);
					Utility.WriteN2UnicodeString(bw, a);
					for (int i = 0; i < sheets.Length; i++)
						Utility.WriteN2UnicodeString(bw, sheets[i]);
				}
				else
				{
					bw.Write((ushort)wbSheetsCount);
					bw.Write((byte)0x01);
					bw.Write((byte)0x04);
				}
				l.WriteInt16(bw);
			}

			public static SupBook FromStream(BinaryReader br)
			{
				ushort wbSheetsCount = br.ReadUInt16();
				
				string name = null;
				string[] sheetNames = null;

				SupBook b = new SupBook();
				
				// The first value read decides the layout: when it is 4, one more ushort and two
				// bytes are consumed and the book gets the marker name; otherwise a sheet count,
				// the book name and that many sheet names follow.
				if (wbSheetsCount == 4)
				{
					ushort nameLen = br.ReadUInt16();
					name = ReadDefaultSupBook(br);
					b.Name = name;
				}
				else
				{
					ushort sheetsCount = br.ReadUInt16();
					name = Utility.ReadN2UnicodeString(br);
					sheetNames = new string[sheetsCount];
					for (ushort i = 0; i < sheetsCount; i++)
						sheetNames[i] = Utility.ReadN2UnicodeString(br);
					b.Name = name;
					b.SheetNames = sheetNames;
				}
				return b;
			}


			private static string ReadDefaultSupBook(BinaryReader br)
			{
				byte dummy1 = br.ReadByte();
				byte dummy2 = br.ReadByte();
				return "\u0004";
			}
		}
		#endregion

		#region nested class Xct

		/// <summary>
		/// Holds a CRN count and a sheet index; its Crn records are kept in Crns.
		/// </summary>
		internal class Xct
		{
			public int CrnCount;
			public int SheetIndex;
			public ArrayList Crns = new ArrayList();

			public static Xct FromStream(BinaryReader br)
			{
				Xct x = new Xct();
				// One leading ushort is skipped before the two fields.
				br.ReadUInt16();
				x.CrnCount = br.ReadUInt16();
				x.SheetIndex = br.ReadUInt16();
				return x;
			}

			public void ToStream(BinaryWriter bw)
			{
				bw.Write((ushort)RecordId.Xct);
				// The body is always the two ushort fields, 4 bytes.
				bw.Write((ushort)4);
				bw.Write((ushort)CrnCount);
				bw.Write((ushort)SheetIndex);
			}
		}

		#endregion

		#region nested class Crn
		/// <summary>
		/// Keeps the record body as raw bytes and writes it back unchanged, prefixed by id and
		/// length.
		/// </summary>
		internal class Crn
		{
			public byte[] Data;

			public static Crn FromStream(BinaryReader br)
			{
				Crn c = new Crn();
				ushort dataLen = br.ReadUInt16();
				c.Data = br.ReadBytes(dataLen);
				return c;
			}

			public void ToStream(BinaryWriter bw)
			{
				bw.Write((ushort)RecordId.Crn);
				bw.Write((ushort)Data.Length);
				bw.Write(Data);
			}
		}

		#endregion

		#region internal class ExternSheet
		internal class ExternSheetType
		{
			public ArrayList Refs = new ArrayList();

			public static ExternSheetType FromStream(BinaryReader br)
			{
				// The length is skipped; the count and one three-field entry per Ref follow.
				br.ReadInt16(); // Record length
				ExternSheetType result = new ExternSheetType();
				short refsCount = br.ReadInt16();
				for (int i = 0; i < refsCount; i++)
				{
					Ref r = new Ref();
					r.SupBookIndex = br.ReadInt16();
					r.Sheet1Index = br.ReadUInt16();
					r.Sheet2Index = br.ReadUInt16();
					result.Refs.Add(r);
				}
				return result;
			}

			public void ToStream(BinaryWriter bw)
			{
				// With no Refs, no ExternSheet record is written at all.
				if (Refs.Count == 0)
				{
					return;
				}
					
				bw.Write((ushort)RecordId.ExternSheet);
				Label l = new Label(bw.BaseStream.Position);
				bw.Write((short)0);
				int count = Refs.Count;
				bw.Write((ushort)count);
				for (int i = 0; i < count; i++)
				{
					Ref r = (Ref)Refs[i];
					bw.Write((ushort)r.SupBookIndex);
					bw.Write((ushort)r.Sheet1Index);
					bw.Write((ushort)r.Sheet2Index);
				}
				l.WriteInt16(bw);
			}
		}
		#endregion

		#region nested class ExternName
		internal class ExternName
		{
			public ushort OptionFlags;
			public string Name;
			public int SheetIndex;

			public FormulaData Formula;

			public byte[] Data;

			public static ExternName FromStream(BinaryReader br)
			{
				// pos marks the start of the body so the remaining bytes can be computed. Example:
				// with RecordLen 20 and 12 bytes already read, pos1 is 12 and the last 8 bytes are
				// read.
				ushort RecordLen = br.ReadUInt16();
				long pos = br.BaseStream.Position;
				ExternName n = new ExternName();
				n.OptionFlags = br.ReadUInt16();
				if (n.IsFormulaName)
				{
					n.SheetIndex = br.ReadUInt16();
					br.ReadUInt16(); // Signal encoded
					n.Name = Utility.ReadN1UnicodeString(br);
					ushort formulaLen = br.ReadUInt16();
					long pos1 = br.BaseStream.Position - pos;
					byte[] formula = br.ReadBytes((int)(RecordLen - pos1));
					
					// The formula bytes are the rest of the record after the declared length
					// field.
					n.Formula = new FormulaData(8, formulaLen, formula);
				}
				else
				{
					long pos1 = br.BaseStream.Position - pos;
					n.Data = br.ReadBytes((int)(RecordLen - pos1));
				}
				return n;
			}

			public void ToStream(BinaryWriter bw)
			{
				bw.Write((ushort)RecordId.ExternName);
				Label l = new Label(bw.BaseStream.Position);
				bw.Write((ushort)0);
				if (IsFormulaName)
					WriteFormulaName(bw);
				else
					WriteOtherName(bw);
				l.WriteInt16(bw);
			}

			private void WriteOtherName(BinaryWriter bw)
			{
				bw.Write(OptionFlags);
				bw.Write(Data);
			}

			private void WriteFormulaName(BinaryWriter bw)
			{
				bw.Write(OptionFlags);
				bw.Write((ushort)SheetIndex);
				// Writes 0 where FromStream skips a ushort after the sheet index.
				bw.Write((ushort)0); // encoding flag for name and formula
				Utility.WriteN1UnicodeString(bw, Name);
				bw.Write((ushort)Formula.FormulaLength);
				bw.Write(Formula.Data);
			}

			public bool IsFormulaName
			{
				get
				{
					// True when bit 0x0010 is clear: flags 0x0000 give a formula name, 0x0010 do
					// not.
					return (OptionFlags & 0x0010) == 0;
				}
			}

		}
		#endregion

		#region nested class Ref

		/// <summary>
		/// SupBookIndex is a position in SupBooks; the sheet indices are positions in that book's
		/// SheetNames or marker values above MaxSheetIndex.
		/// </summary>
		internal class Ref
		{
			public int SupBookIndex;
			public int Sheet1Index;
			public int Sheet2Index;
		}
		#endregion

	}
}
