/*
 * Holds a workbook's table of external book references in memory and moves it between a binary
 * record stream and BiffExternalDataBlock objects. FromStream reads book entries with their names,
 * headers and cell records until the sheet reference record ends the table, and ToStream writes
 * them back in the same order. Each sheet reference points into SupBooks by position and into that
 * book's SheetNames by position, so the methods look up, add and retire references through those
 * indices. Several public methods first reload the sheet names of the book named "\x0004" from the
 * ISheetNameSource, so indices resolve against the provider's current sheet list.
 */
using GrapeCity.SharpCells.Implementation.Biff;
using System;
using System.Collections;
using System.IO;

namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
  internal class ExternalLinkTable : BiffExternalData
  {
    /// <summary>
    /// Reserved values for a reference's sheet index fields; the methods below compare against the
    /// same numbers written as literals, so a change here has to be repeated there.
    /// </summary>
    public const ushort DeletedSheetIndex = 65535;
    public const ushort NameSheetIndex = 65534;
    public const ushort MaxSheetIndex = 65533;
    /// <summary>
    /// ExternalWorkbook entries; an ExternSheetReference.SupBookIndex is a position in this list,
    /// so the code here only appends to it and never reorders it.
    /// </summary>
    public ArrayList SupBooks = new ArrayList();
    /// <summary>
    /// Ordered sheet references; a reference's position in Refs is the index that
    /// CreateExternalSheet and DeleteExternalSheet return and that FillExternalData stores as
    /// BiffIndex.
    /// </summary>
    public ExternalLinkTable.ExternSheetRecord ExternSheet = new ExternalLinkTable.ExternSheetRecord();

    /// <summary>
    /// Refreshes the "\x0004" book's sheet names, adds one sheet entry per reference to a new
    /// block, and stores this table in the block so FromExternalDataBlock can get it back.
    /// </summary>
    public override BiffExternalDataBlock ToExternalDataBlock(ISheetNameSource provider)
    {
      this.UpdateSelfSheetNames(provider);
      BiffExternalDataBlock externalDataBlock = new BiffExternalDataBlock(provider);
      this.FillExternalData(externalDataBlock);
      externalDataBlock.BiffExternalData = (object) this;
      return externalDataBlock;
    }

    /// <summary>
    /// Finds the book by its encoded name and appends a new ExternalWorkbook when there is none,
    /// then appends a reference for the sheet pair and returns its position in Refs.
    /// </summary>
    public override int CreateExternalSheet(SheetPairReference p, ISheetNameSource provider)
    {
      ExternalLinkTable.ExternalWorkbook externSheet = this.FindWorkbook(BiffCodec.EncodeBookName(p.Workbook));
      if (externSheet == null)
        externSheet = this.AddWorkbook(p.Workbook);
      // The refresh runs after a possible AddWorkbook and before AddReference, so sheet lookups on
      // the "\x0004" book see the provider's current names.
      this.UpdateSelfSheetNames(provider);
      return this.AddReference(externSheet, p);
    }

    /// <summary>
    /// Returns -1 when no reference matches the book and both sheet names. It handles only
    /// single-sheet references: a pair with different sheet indices throws NotSupportedException.
    /// The entry stays in Refs and is only marked, so the positions of all other references, and
    /// the returned one, stay valid.
    /// </summary>
    public override int DeleteExternalSheet(SheetPairReference p, ISheetNameSource provider)
    {
      ExternalLinkTable.ExternSheetReference supBook = this.FindReference(p);
      if (supBook == null)
        return -1;
      if (supBook.Sheet1Index != supBook.Sheet2Index)
        throw new NotSupportedException();
      // Shifting has to come before marking, while the reference still holds the deleted sheet's
      // index that the comparisons use; after MarkDeleted it would hold 65535 and nothing would
      // shift.
      this.ShiftSheetIndices(supBook);
      return this.MarkDeleted(supBook);
    }

    /// <summary>
    /// Lowers by one every sheet index above the deleted one in references to the same book, as if
    /// that sheet were removed from the list. Example: when sheet 1 is deleted, a reference 2..3
    /// becomes 1..2, 0..2 becomes 0..1, and 0..0 stays as it is; the deleted reference itself
    /// matches neither test.
    /// </summary>
    private void ShiftSheetIndices(ExternalLinkTable.ExternSheetReference supBook)
    {
      foreach (ExternalLinkTable.ExternSheetReference @ref in this.ExternSheet.Refs)
      {
        if (@ref.SupBookIndex == supBook.SupBookIndex)
        {
          // Both tests check Sheet2Index against 65533 (MaxSheetIndex), so references whose
          // Sheet2Index holds a reserved value such as 65534 or 65535 are left alone.
          if (@ref.Sheet1Index > supBook.Sheet1Index && @ref.Sheet2Index <= 65533)
            --@ref.Sheet1Index;
          if (@ref.Sheet2Index > supBook.Sheet1Index && @ref.Sheet2Index <= 65533)
            --@ref.Sheet2Index;
        }
      }
    }

    /// <summary>
    /// Sets both indices to 65535 (DeletedSheetIndex), which GetSheetName maps to a fixed string,
    /// and returns the entry's position found by IndexOf on the same object.
    /// </summary>
    private int MarkDeleted(ExternalLinkTable.ExternSheetReference supBook)
    {
      supBook.Sheet1Index = 65535;
      supBook.Sheet2Index = 65535;
      return this.ExternSheet.Refs.IndexOf((object) supBook);
    }

    /// <summary>
    /// Resolves the reference at externSheetIndex to book and sheet names and returns their uniform
    /// string; an index outside Refs makes ArrayList throw ArgumentOutOfRangeException.
    /// </summary>
    public override string GetUniformString(int externSheetIndex, ISheetNameSource provider)
    {
      this.UpdateSelfSheetNames(provider);
      ExternalLinkTable.ExternSheetReference supBook = (ExternalLinkTable.ExternSheetReference) this.ExternSheet.Refs[externSheetIndex];
      return this.GetSheetPair(supBook).ToUniformString();
    }

    /// <summary>
    /// nameIndex is 1-based, matching the BiffIndex that AddExternalNames gives each name. A name's
    /// own SheetIndex is also 1-based, with 0 meaning no sheet: SheetIndex 2 gives SheetNames[1] +
    /// "!" + Name, and SheetIndex 0 gives Name alone.
    /// </summary>
    public override string GetName(int externSheetIndex, int nameIndex, ISheetNameSource provider)
    {
      this.UpdateSelfSheetNames(provider);
      ExternalLinkTable.ExternSheetReference supBook = (ExternalLinkTable.ExternSheetReference) this.ExternSheet.Refs[externSheetIndex];
      ExternalLinkTable.ExternalWorkbook supBook1 = (ExternalLinkTable.ExternalWorkbook) this.SupBooks[supBook.SupBookIndex];
      ExternalLinkTable.ExternalName externName = (ExternalLinkTable.ExternalName) supBook1.ExternNames[nameIndex - 1];
      return externName.SheetIndex > 0 ? ExternalLinkTable.GetSheetName(supBook1.SheetNames, externName.SheetIndex - 1) + "!" + externName.Name : externName.Name;
    }

    /// <summary>
    /// Only meaningful for blocks built by ToExternalDataBlock, which stored the table there; any
    /// other stored type makes the cast throw InvalidCastException.
    /// </summary>
    public static ExternalLinkTable FromExternalDataBlock(BiffExternalDataBlock data)
    {
      return (ExternalLinkTable) data.BiffExternalData;
    }

    /// <summary>
    /// Reads records, each starting with a UInt16 id, until the sheet reference record, which ends
    /// the table and returns it. ExternName and Xct records attach to the book read last, and Crn
    /// records attach to the header read last, so each has to follow its parent in the stream. Any
    /// other id throws ApplicationException.
    /// </summary>
    public static ExternalLinkTable FromStream(BinaryReader br)
    {
      ExternalLinkTable externalDataReader = new ExternalLinkTable();
      ExternalLinkTable.ExternalWorkbook workbook = null;
      ExternalLinkTable.ExternalCrnHeader crnHeader = null;
      while (true)
      {
        switch ((RecordId) br.ReadUInt16())
        {
          case RecordId.ExternSheet:
            externalDataReader.ExternSheet = ExternalLinkTable.ExternSheetRecord.FromStream(br);
            return externalDataReader;
          case RecordId.SupBook:
            workbook = ExternalLinkTable.ExternalWorkbook.FromStream(br);
            externalDataReader.SupBooks.Add((object) workbook);
            break;
          case RecordId.ExternName:
            ExternalLinkTable.ExternalName externalName = ExternalLinkTable.ExternalName.FromStream(br);
            workbook.ExternNames.Add((object) externalName);
            break;
          case RecordId.Xct:
            crnHeader = ExternalLinkTable.ExternalCrnHeader.FromStream(br);
            workbook.Xcts.Add((object) crnHeader);
            break;
          case RecordId.Crn:
            ExternalLinkTable.ExternalCrn crn = ExternalLinkTable.ExternalCrn.FromStream(br);
            crnHeader.Crns.Add((object) crn);
            break;
          default:
            throw new ApplicationException();
        }
      }
    }

    /// <summary>
    /// Writes each book, then its names, then each of its headers followed by that header's cell
    /// records, and the sheet references last, which is the order FromStream expects. The
    /// provider's sheet count is passed so the "\x0004" book can write it in place of a list of its
    /// own.
    /// </summary>
    public void ToStream(BinaryWriter bw, ISheetNameSource provider)
    {
      int length = provider.SheetNames.Length;
      foreach (ExternalLinkTable.ExternalWorkbook supBook in this.SupBooks)
      {
        supBook.ToStream(bw, length);
        foreach (ExternalLinkTable.ExternalName externName in supBook.ExternNames)
          externName.ToStream(bw);
        foreach (ExternalLinkTable.ExternalCrnHeader xct in supBook.Xcts)
        {
          xct.ToStream(bw);
          foreach (ExternalLinkTable.ExternalCrn crn in xct.Crns)
            crn.ToStream(bw);
        }
      }
      this.ExternSheet.ToStream(bw);
    }

    /// <summary>
    /// Builds the book and sheet names for a reference; reserved sheet indices come back as
    /// GetSheetName's fixed strings rather than as names.
    /// </summary>
    private SheetPairReference GetSheetPair(ExternalLinkTable.ExternSheetReference supBook)
    {
      ExternalLinkTable.ExternalWorkbook supBook1 = (ExternalLinkTable.ExternalWorkbook) this.SupBooks[supBook.SupBookIndex];
      return new SheetPairReference()
      {
        Workbook = BiffCodec.DecodeBookName(supBook1.Name),
        Sheet1 = ExternalLinkTable.GetSheetName(supBook1.SheetNames, supBook.Sheet1Index),
        Sheet2 = ExternalLinkTable.GetSheetName(supBook1.SheetNames, supBook.Sheet2Index)
      };
    }

    /// <summary>
    /// Matches by value: the two sheet names are turned into positions in the book's SheetNames and
    /// compared with every reference's book and sheet triple. A book that is not found gives null
    /// at once.
    /// </summary>
    private ExternalLinkTable.ExternSheetReference FindReference(SheetPairReference p)
    {
      ExternalLinkTable.ExternalWorkbook workbook = this.FindWorkbook(BiffCodec.EncodeBookName(p.Workbook));
      if (workbook == null)
        return null;
      ExternalLinkTable.ExternSheetReference supBook = new ExternalLinkTable.ExternSheetReference();
      supBook.SupBookIndex = this.SupBooks.IndexOf((object) workbook);
      supBook.Sheet1Index = Array.IndexOf<string>(workbook.SheetNames, p.Sheet1);
      supBook.Sheet2Index = Array.IndexOf<string>(workbook.SheetNames, p.Sheet2);
      foreach (ExternalLinkTable.ExternSheetReference @ref in this.ExternSheet.Refs)
      {
        if (supBook.SupBookIndex == @ref.SupBookIndex && supBook.Sheet1Index == @ref.Sheet1Index && supBook.Sheet2Index == @ref.Sheet2Index)
          return @ref;
      }
      return null;
    }

    /// <summary>
    /// Grows SheetNames by one, keeping the existing entries, and returns the new name's position;
    /// for [A, B], adding C returns 2.
    /// </summary>
    private int AddSheetName(ExternalLinkTable.ExternalWorkbook supBook, string sheetName)
    {
      int length = supBook.SheetNames.Length;
      string[] destinationArray = new string[length + 1];
      Array.Copy((Array) supBook.SheetNames, (Array) destinationArray, length);
      destinationArray[length] = sheetName;
      supBook.SheetNames = destinationArray;
      return length;
    }

    /// <summary>
    /// Stores the name in encoded form, the same form FindWorkbook compares against, and appends
    /// the book at the end of SupBooks.
    /// </summary>
    private ExternalLinkTable.ExternalWorkbook AddWorkbook(string workbook)
    {
      ExternalLinkTable.ExternalWorkbook externalWorkbook = new ExternalLinkTable.ExternalWorkbook();
      externalWorkbook.Name = BiffCodec.EncodeBookName(workbook);
      this.SupBooks.Add((object) externalWorkbook);
      return externalWorkbook;
    }

    /// <summary>
    /// Returns the first book whose stored name equals book under ordinal string comparison, or
    /// null when none does.
    /// </summary>
    private ExternalLinkTable.ExternalWorkbook FindWorkbook(string book)
    {
      foreach (ExternalLinkTable.ExternalWorkbook supBook in this.SupBooks)
      {
        if (supBook.Name == book)
          return supBook;
      }
      return null;
    }

    /// <summary>
    /// Adds one ExternalSheetEntry per reference, in Refs order, and tags it with its position as
    /// BiffIndex; references whose Sheet1Index is 65534 (NameSheetIndex) also receive their book's
    /// external names.
    /// </summary>
    private void FillExternalData(BiffExternalDataBlock externalData)
    {
      for (int index = 0; index < this.ExternSheet.Refs.Count; ++index)
      {
        ExternalLinkTable.ExternSheetReference @ref = (ExternalLinkTable.ExternSheetReference) this.ExternSheet.Refs[index];
        ExternalLinkTable.ExternalWorkbook supBook = (ExternalLinkTable.ExternalWorkbook) this.SupBooks[@ref.SupBookIndex];
        ExternalSheetEntry sheet = this.AddExternalSheet(externalData, @ref);
        sheet.BiffIndex = index;
        if (@ref.Sheet1Index == 65534)
          this.AddExternalNames(sheet, supBook);
      }
    }

    /// <summary>
    /// Names without a Name, such as those FromStream read through its raw-data branch, are
    /// skipped, yet BiffIndex still uses the list position plus one, so it keeps matching the
    /// 1-based nameIndex that GetName expects.
    /// </summary>
    private void AddExternalNames(ExternalSheetEntry externalSheet, ExternalLinkTable.ExternalWorkbook supBook)
    {
      for (int index = 0; index < supBook.ExternNames.Count; ++index)
      {
        ExternalLinkTable.ExternalName externName = (ExternalLinkTable.ExternalName) supBook.ExternNames[index];
        if (externName.Name != null)
        {
          ExternalNameEntry nameEntry = new ExternalNameEntry(externalSheet);
          nameEntry.Name = externName.SheetIndex <= 0 ? externName.Name : ExternalLinkTable.GetSheetName(supBook.SheetNames, externName.SheetIndex - 1) + "!" + externName.Name;
          nameEntry.Formula = externName.Formula;
          nameEntry.BiffIndex = index + 1;
          externalSheet.Names.Add(nameEntry);
        }
      }
    }

    /// <summary>
    /// UniformId is the uniform string of the reference's book and sheet names, the same text
    /// GetUniformString returns for that reference.
    /// </summary>
    private ExternalSheetEntry AddExternalSheet(BiffExternalDataBlock externalData, ExternalLinkTable.ExternSheetReference supBook)
    {
      ExternalSheetEntry externalSheet = new ExternalSheetEntry();
      externalSheet.ExternalPart = this.GetSheetPair(supBook);
      externalSheet.UniformId = externalSheet.ExternalPart.ToUniformString();
      externalData.Sheets.Add(externalSheet);
      return externalSheet;
    }

    /// <summary>
    /// Maps the two reserved indices 65534 and 65535 to fixed one-character strings and any
    /// negative index to an empty string; every other index has to lie inside sheetNames, or the
    /// array access throws IndexOutOfRangeException.
    /// </summary>
    private static string GetSheetName(string[] sheetNames, int index)
    {
      switch (index)
      {
        case 65534:
          return "\x0005";
        case 65535:
          return "\x0003";
        default:
          return index >= 0 ? sheetNames[index] : "";
      }
    }

    /// <summary>
    /// Looks up each sheet by name and appends it when absent, so both indices point into
    /// SheetNames. When Sheet1 and Sheet2 are the same new name, the second lookup finds the entry
    /// the first one just appended: with names [A] and the pair B..B, both indices become 1.
    /// </summary>
    private int AddReference(ExternalLinkTable.ExternalWorkbook supBook, SheetPairReference p)
    {
      ExternalLinkTable.ExternSheetReference reference = new ExternalLinkTable.ExternSheetReference();
      reference.SupBookIndex = this.SupBooks.IndexOf((object) supBook);
      reference.Sheet1Index = Array.IndexOf<string>(supBook.SheetNames, p.Sheet1);
      if (reference.Sheet1Index < 0)
        reference.Sheet1Index = this.AddSheetName(supBook, p.Sheet1);
      reference.Sheet2Index = Array.IndexOf<string>(supBook.SheetNames, p.Sheet2);
      if (reference.Sheet2Index < 0)
        reference.Sheet2Index = this.AddSheetName(supBook, p.Sheet2);
      if (this.ExternSheet.Refs.IndexOf((object) reference) >= 0)
        return -1;
      // ArrayList.Add returns the index of the appended entry, which callers receive as the
      // external sheet index.
      return this.ExternSheet.Refs.Add((object) reference);
    }

    /// <summary>
    /// Gives the book named "\x0004" the provider's current SheetNames, replacing whatever it held,
    /// so index lookups and name mapping use the live sheet list; it does nothing when no such book
    /// exists.
    /// </summary>
    private void UpdateSelfSheetNames(ISheetNameSource provider)
    {
      ExternalLinkTable.ExternalWorkbook supBook = this.FindWorkbook("\x0004");
      if (supBook == null)
        return;
      supBook.SheetNames = provider.SheetNames;
    }

    /// <summary>
    /// One external book: its stored name, its sheet names whose positions references point to, its
    /// ExternalName list and its ExternalCrnHeader list.
    /// </summary>
    internal class ExternalWorkbook
    {
      public ArrayList Xcts = new ArrayList();
      public ArrayList ExternNames = new ArrayList();
      public string[] SheetNames = new string[0];
      public string Name;

      /// <summary>
      /// Writes id 430 and a zero placeholder at the position handed to RecordSizePatcher, then the
      /// body, and calls WriteInt16 on the patcher after the body; FromStream reads the field after
      /// the id as the body length. A book named "\x0004" writes only wbSheetsCount and the bytes 1
      /// and 4. That makes a 4-byte body, exactly the length FromStream checks for when it reads
      /// the book back.
      /// </summary>
      public void ToStream(BinaryWriter bw, int wbSheetsCount)
      {
        bw.Write((ushort) 430);
        RecordSizePatcher sizePatcher = new RecordSizePatcher(bw.BaseStream.Position);
        bw.Write((short) 0);
        string name = this.Name;
        if (name != "\x0004")
        {
          string[] sheetNames = this.SheetNames;
          // The sheet count comes before the name, and the sheet names follow in SheetNames order,
          // the order FromStream reads them back.
          bw.Write((ushort) sheetNames.Length);
          BiffCodec.WriteN2UnicodeString(bw, name);
          for (int index = 0; index < sheetNames.Length; ++index)
            BiffCodec.WriteN2UnicodeString(bw, sheetNames[index]);
        }
        else
        {
          bw.Write((ushort) wbSheetsCount);
          bw.Write((byte) 1);
          bw.Write((byte) 4);
        }
        sizePatcher.WriteInt16(bw);
      }

      /// <summary>
      /// Starts at the length field, because ExternalLinkTable.FromStream has already read the id.
      /// A length of 4 is read as the "\x0004" form: the sheet count is skipped and SheetNames
      /// stays empty until UpdateSelfSheetNames fills it.
      /// </summary>
      public static ExternalLinkTable.ExternalWorkbook FromStream(BinaryReader br)
      {
        ushort length = br.ReadUInt16();
        ExternalLinkTable.ExternalWorkbook workbook = new ExternalLinkTable.ExternalWorkbook();
        if (length == 4)
        {
          br.ReadUInt16();
          workbook.Name = ExternalLinkTable.ExternalWorkbook.ReadSelfReferenceMarker(br);
        }
        else
        {
          ushort sheetCount = br.ReadUInt16();
          string name = BiffCodec.ReadN2UnicodeString(br);
          string[] sheetNames = new string[(int) sheetCount];
          for (ushort index = 0; index < sheetCount; ++index)
            sheetNames[(int) index] = BiffCodec.ReadN2UnicodeString(br);
          workbook.Name = name;
          workbook.SheetNames = sheetNames;
        }
        return workbook;
      }

      /// <summary>
      /// Consumes the two trailing bytes without checking them and returns the fixed name.
      /// </summary>
      private static string ReadSelfReferenceMarker(BinaryReader br)
      {
        br.ReadByte();
        br.ReadByte();
        return "\x0004";
      }
    }

    /// <summary>
    /// CrnCount and SheetIndex are kept exactly as read. ToStream writes CrnCount, not Crns.Count,
    /// so adding to Crns does not change the count that is written.
    /// </summary>
    internal class ExternalCrnHeader
    {
      public ArrayList Crns = new ArrayList();
      public int CrnCount;
      public int SheetIndex;

      /// <summary>
      /// Skips the length field, then reads the count and the sheet index: 4 bytes, matching the
      /// fixed length that ToStream writes.
      /// </summary>
      public static ExternalLinkTable.ExternalCrnHeader FromStream(BinaryReader br)
      {
        ExternalLinkTable.ExternalCrnHeader header = new ExternalLinkTable.ExternalCrnHeader();
        br.ReadUInt16();
        header.CrnCount = (int) br.ReadUInt16();
        header.SheetIndex = (int) br.ReadUInt16();
        return header;
      }

      public void ToStream(BinaryWriter bw)
      {
        // Writes id 89 and a fixed body length of 4 for the two UInt16 fields that follow.
        bw.Write((ushort) 89);
        bw.Write((ushort) 4);
        bw.Write((ushort) this.CrnCount);
        bw.Write((ushort) this.SheetIndex);
      }
    }

    /// <summary>
    /// Keeps a cell record's body as raw bytes. FromStream reads the length and that many bytes,
    /// and ToStream writes id 90, the length and the same bytes back.
    /// </summary>
    internal class ExternalCrn
    {
      public byte[] Data;

      public static ExternalLinkTable.ExternalCrn FromStream(BinaryReader br)
      {
        ExternalLinkTable.ExternalCrn crn = new ExternalLinkTable.ExternalCrn();
        int count = (int) br.ReadUInt16();
        crn.Data = br.ReadBytes(count);
        return crn;
      }

      public void ToStream(BinaryWriter bw)
      {
        bw.Write((ushort) 90);
        bw.Write((ushort) this.Data.Length);
        bw.Write(this.Data);
      }
    }

    /// <summary>
    /// Holds the ordered list of sheet references that ends the table in the stream.
    /// </summary>
    internal class ExternSheetRecord
    {
      public ArrayList Refs = new ArrayList();

      /// <summary>
      /// Skips the length field and reads a signed count followed by that many triples; a count of
      /// zero or less reads no entries. The book index is read as Int16 but the sheet indices as
      /// UInt16, so reserved values such as 65535 stay positive and still match the literals
      /// compared elsewhere.
      /// </summary>
      public static ExternalLinkTable.ExternSheetRecord FromStream(BinaryReader br)
      {
        br.ReadInt16();
        ExternalLinkTable.ExternSheetRecord record = new ExternalLinkTable.ExternSheetRecord();
        for (int index = (int) br.ReadInt16(); index > 0; --index)
        {
          ExternalLinkTable.ExternSheetReference reference = new ExternalLinkTable.ExternSheetReference();
          reference.SupBookIndex = br.ReadInt16();
          reference.Sheet1Index = br.ReadUInt16();
          reference.Sheet2Index = br.ReadUInt16();
          record.Refs.Add((object) reference);
        }
        return record;
      }

      public void ToStream(BinaryWriter bw)
      {
        // An empty list writes no record at all, not even the id.
        if (this.Refs.Count == 0)
          return;
        bw.Write((ushort) 23);
        RecordSizePatcher sizePatcher = new RecordSizePatcher(bw.BaseStream.Position);
        bw.Write((short) 0);
        int count = this.Refs.Count;
        bw.Write((ushort) count);
        for (int index = 0; index < count; ++index)
        {
          ExternalLinkTable.ExternSheetReference @ref = (ExternalLinkTable.ExternSheetReference) this.Refs[index];
          // Each triple is written as three UInt16 fields in the order FromStream reads them.
          bw.Write((ushort) @ref.SupBookIndex);
          bw.Write((ushort) @ref.Sheet1Index);
          bw.Write((ushort) @ref.Sheet2Index);
        }
        sizePatcher.WriteInt16(bw);
      }
    }

    /// <summary>
    /// A name entry, held either as parsed formula-name fields or, for other flag values, as the
    /// raw bytes that follow the flags.
    /// </summary>
    internal class ExternalName
    {
      public ushort OptionFlags;
      public string Name;
      public int SheetIndex;
      public FormulaData Formula;
      public byte[] Data;

      /// <summary>
      /// True when bit value 16 of OptionFlags is clear; it decides which fields FromStream reads
      /// and which ToStream writes.
      /// </summary>
      public bool IsFormulaName
      {
        get
        {
          return ((int) this.OptionFlags & 16) == 0;
        }
      }

      /// <summary>
      /// position is taken right after the length field, so consumed counts every body byte read so
      /// far, and the remaining length - consumed bytes are read in one piece. Example: a length of
      /// 20 with 12 bytes consumed leaves 8 bytes. The UInt16 after SheetIndex is read and
      /// discarded, and WriteFormulaName writes 0 in its place.
      /// </summary>
      public static ExternalLinkTable.ExternalName FromStream(BinaryReader br)
      {
        ushort length = br.ReadUInt16();
        long position = br.BaseStream.Position;
        ExternalLinkTable.ExternalName externalName = new ExternalLinkTable.ExternalName();
        externalName.OptionFlags = br.ReadUInt16();
        if (externalName.IsFormulaName)
        {
          externalName.SheetIndex = (int) br.ReadUInt16();
          br.ReadUInt16();
          externalName.Name = BiffCodec.ReadN1UnicodeString(br);
          ushort formulaLength = br.ReadUInt16();
          long consumed = br.BaseStream.Position - position;
          byte[] data = br.ReadBytes((int) ((long) length - consumed));
          // Everything after the formula length field is kept as Formula.Data, so WriteFormulaName
          // writes the body back byte for byte after that field.
          externalName.Formula = new FormulaData(8, formulaLength, data);
        }
        else
        {
          long consumed = br.BaseStream.Position - position;
          externalName.Data = br.ReadBytes((int) ((long) length - consumed));
        }
        return externalName;
      }

      /// <summary>
      /// Uses the same id, placeholder and patcher pattern as ExternalWorkbook.ToStream, here with
      /// id 35, and picks the body form by IsFormulaName, as FromStream does.
      /// </summary>
      public void ToStream(BinaryWriter bw)
      {
        bw.Write((ushort) 35);
        RecordSizePatcher sizePatcher = new RecordSizePatcher(bw.BaseStream.Position);
        bw.Write((ushort) 0);
        if (this.IsFormulaName)
          this.WriteFormulaName(bw);
        else
          this.WriteData(bw);
        sizePatcher.WriteInt16(bw);
      }

      private void WriteData(BinaryWriter bw)
      {
        bw.Write(this.OptionFlags);
        bw.Write(this.Data);
      }

      /// <summary>
      /// Writes the fields in the order FromStream reads them, with 0 where the reader skipped a
      /// UInt16.
      /// </summary>
      private void WriteFormulaName(BinaryWriter bw)
      {
        bw.Write(this.OptionFlags);
        bw.Write((ushort) this.SheetIndex);
        bw.Write((ushort) 0);
        BiffCodec.WriteN1UnicodeString(bw, this.Name);
        bw.Write((ushort) this.Formula.FormulaLength);
        bw.Write(this.Formula.Data);
      }
    }

    /// <summary>
    /// A position in SupBooks plus first and last positions in that book's SheetNames, or the
    /// reserved values 65534 or 65535 in place of sheet positions.
    /// </summary>
    internal class ExternSheetReference
    {
      public int SupBookIndex;
      public int Sheet1Index;
      public int Sheet2Index;
    }
  }
}
