/*
 * Serializes a Workbook as BIFF records, in Xls95 or Biff8 layout, into a compound document that
 * is saved to a path or copied to a caller's stream. Init captures the workbook and its lookup
 * tables. ExportCore opens the "Book" or "Workbook" stream. ExportCore2 writes the globals block,
 * then each sheet block, and for Biff8 with a password it then encrypts the stream using the
 * FILEPASS salt. Some records get placeholder values whose stream positions are stored on the
 * workbook or sheets and filled in later by seeking back, so the stream must be seekable and the
 * call order kept.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Security.Permissions;
using GrapeCity.SpreadBuilder.Printing;
using GrapeCity.SpreadBuilder.Imaging;
using GrapeCity.SpreadBuilder.Cells;
using GrapeCity.QuaveRen.Export.Excel.AR;
using GrapeCity.SpreadBuilder.Style;
using DataDynamics.StructuredStorage;
using System.Collections.Specialized;
using System.Collections.Generic;
using GrapeCity.QuaveRen.Core.Document.JaldaFen.ZLib;

namespace GrapeCity.SpreadBuilder
{
    /// <summary>
    /// Export state lives in instance fields that every Export call overwrites through Init, so
    /// calls on one instance must not overlap.
    /// </summary>
    internal sealed class BiffExport : IExport
    {
        #region Excel_Hyperlink_Magic, HYPERLINK_DATALEN, excel_hyperlink_serialGUID, excel_hyperlink_uriFlags
        /// <summary>
        /// A constant 40-byte prefix, written unchanged in two places: after the cell coordinates
        /// of each sheet hyperlink record in ExportHyperlinkRecords, and before the link text in an
        /// image's shape options in MakeMsofbtOPT.
        /// </summary>
        private static readonly byte[] Excel_Hyperlink_Magic =
                    new byte[]{ 208, 201, 234, 121, 249, 186, 206, 17, 140, 130, 0, 170, 0, 75, 169, 11 ,
		                        2, 0,   0,   0 , 3, 0,   0,   0  , 224, 201 ,234, 121, 249, 186, 206 , 17,
		                        140, 130 ,0, 170 , 0, 75 ,169 ,  11};
        /// <summary>
        /// Size of the constant part of each hyperlink record's data: four 2-byte cell coordinates
        /// (8), plus the 40-byte prefix, plus the 4-byte descriptor length, so 8 + 40 + 4 = 52. The
        /// variable descriptor length is added to this when the record length is written.
        /// </summary>
        private static readonly ushort HYPERLINK_DATALEN = 52;

        /// <summary>
        /// Sixteen bytes written after each hyperlink's terminating zero character; their length is
        /// counted in cbDescriptor.
        /// </summary>
        internal static readonly byte[] excel_hyperlink_serialGUID =
                    new byte[]{  121 , 88 , 129, 244, 59, 29 , 127, 72, 175, 44,
		                           130 , 93 ,196, 133, 39 , 99 
	                            };
        /// <summary>
        /// Four zero bytes written after the GUID bytes in each hyperlink record and counted in
        /// cbDescriptor.
        /// </summary>
        internal static readonly byte[] excel_hyperlink_serialVersion = new byte[] { 0, 0, 0, 0 };
        /// <summary>
        /// Four bytes that close each hyperlink record; like the GUID and version, their length is
        /// counted in cbDescriptor.
        /// </summary>
        internal static readonly byte[] excel_hyperlink_uriFlags = new byte[] { 0xA5, 0xAB, 0, 0 };
        #endregion

        #region handle XF records

        /// <summary>
        /// Set by Init. The export methods read the workbook through this field rather than a
        /// parameter, so Init must run before any of them.
        /// </summary>
        private Workbook _workbook = null;
        /// <summary>
        /// After Init this is either Xls95 or Biff8. It decides record lengths, string encodings
        /// (ASCII or UTF-16) and which optional records are written at all.
        /// </summary>
        private FileFormat _fileFormat;

        #region Lookup tables
        /// <summary>
        /// Lookup from the XF index stored on a cell, row or column to the XF index written to the
        /// file. It is indexed directly, so every stored XF index must be within its bounds.
        /// </summary>
        private ushort[] _uniqueXFIndexList = null;
        /// <summary>
        /// Lookup from a workbook colour index to a palette position. Every caller adds 8 to the
        /// looked-up value before writing it, so a table entry of 3 is written as colour 11.
        /// </summary>
        private ushort[] _colorTranslationTable = null;
        #endregion

        /// <summary>
        /// Accepts only Xls95 and Biff8. Any other format throws VersionNotImplementedException
        /// before any field is assigned. On success, the workbook, its format and both lookup
        /// tables are stored for the writers that follow.
        /// </summary>
        private void Init(Workbook workbook)
        {
            switch (workbook.FileFormat)
            {
            case FileFormat.Xls95:
            case FileFormat.Biff8:
                {
                    _workbook = workbook;
                    _fileFormat = workbook.FileFormat;
                    break;
                }
            default:
                {
                    throw new VersionNotImplementedException(Resources.BIFFVERSIONNOTYETIMPL);
                }
            }

            // Both arrays are held by reference, not copied.
            _uniqueXFIndexList = workbook.UniqueXfIndexList;
            _colorTranslationTable = workbook.ColorTranslationTable;
        }

        #region Export
        /// <summary>
        /// Writes the workbook to a compound file at path, creating it or replacing an existing one
        /// (STGM.CREATE) and holding it exclusively while writing. A relative path is first made
        /// absolute, so the permission demand and CreateDocFile refer to the same file.
        /// </summary>
        public void Export(Workbook workbook, string path)
        {
            Init(workbook);

            if (!Path.IsPathRooted(path))
            {
                path = Path.GetFullPath(path);
            }
            // Demands write access to the target file through code access security; a denied
            // demand throws before any file is created.
            FileIOPermission ioPermission = new FileIOPermission(FileIOPermissionAccess.Write, path);
            ioPermission.Demand();

            IStorage stg = null;

            try
            {
                try
                {
                    // Any failure to create the storage is rethrown as an IOException that wraps
                    // the original error, so callers see one exception type for creation problems.
                    stg = StructuredStorageHelper.CreateDocFile(path, STGM.READWRITE | STGM.SHARE_EXCLUSIVE | STGM.CREATE);
                }
                catch (System.Exception e)
                {
                    throw new System.IO.IOException(Resources.ERRORCREATINGFILE2, e);
                }
                // Every record is written through a stream inside stg before the commit below
                // runs.
                ExportCore(stg);

                try
                {
                    // A failure in Commit is caught and ignored; the storage is still released in
                    // the finally block.
                    stg.Commit(STGC.DEFAULT);
                }
                catch (System.Exception)
                {
                    // ignore    
                }
            }
            catch (System.Exception e)
            {
                throw e;
            }
            finally
            {
                try
                {
                    // stg stays null when creation failed, so nothing is released in that case.
                    // Otherwise the COM object is released whether writing succeeded or not.
                    if (stg != null)
                    {
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(stg);
                    }
                }
                catch (System.Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// Builds the compound document entirely in memory, then copies all its bytes to
        /// outputStream in one Write call. The caller keeps ownership of outputStream, which is
        /// neither flushed nor closed here.
        /// </summary>
        public void Export(Workbook workbook, Stream outputStream)
        {
            Init(workbook);

            InMemoryDocFileEx stg = new InMemoryDocFileEx();

            // The in-memory storage is disposed only after its bytes have been copied out.
            using (stg)
            {
                ExportCore(stg);

                // Read after ExportCore has disposed its stream builder and before the storage
                // itself is disposed.
                byte[] bytes = stg.GetDocFileBytes();
                outputStream.Write(bytes, 0, bytes.Length);
            }
        }

        /// <summary>
        /// Creates the single record stream inside the storage, named "Book" for Xls95 and
        /// "Workbook" for Biff8, and writes every record through its BinaryWriter. The builder is
        /// disposed at the end of the using block, before the caller commits or reads the storage.
        /// </summary>
        private void ExportCore(IStorage stg)
        {
            string sWorkBook = _fileFormat == FileFormat.Xls95 ? "Book" : "Workbook";

            using (IStreamBuilder sb = new IStreamBuilder(sWorkBook, stg))
            {
                // Write out the cell data
                BinaryWriter biffWriter = sb.Writer;
                ExportCore2(biffWriter);
            }

        }

        /// <summary>
        /// Writes the globals block and then the sheet blocks. A failure in either phase is wrapped
        /// in a SpreadBuilderException whose message names that phase. The same salt and password
        /// feed both the FILEPASS verifier and the encryptor at the end.
        /// </summary>
        private void ExportCore2(BinaryWriter binWriter)
        {
            #region [ExportWorkBookGlobals]
            // Stays null unless ExportFilePass writes a FILEPASS record, which happens only for
            // Biff8 with a non-empty password.
            byte[] salt = null;
            try
            {
                ExportWorkBookGlobals(binWriter, out salt);
            }
            catch (System.Exception ex)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWRITINGWORKBOOKGLOBALS, ex.Message), ex);
            }
            #endregion

            try
            {
                ExportWorksheets(binWriter);
            }
            catch (System.Exception ex)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRRORWRITINGSHEETSCOLLECTION, ex.Message), ex);
            }

            #region [Biff8RC4Encryption]
            string password = _workbook.Security.Password;
            // This condition matches the one in ExportFilePass, so salt is non-null here.
            // Encryption runs only after every record has been written, including the BOUNDSHEET
            // offsets filled in by ExportWorksheets.
            if (_fileFormat == FileFormat.Biff8 && (!string.IsNullOrEmpty(password)))
            {
                // Perform encryption on workbook content
                Biff8RC4Encryption encryptor = new Biff8RC4Encryption(binWriter, password, salt);
                encryptor.EncryptionBiff8Stream();
            }
            #endregion [Biff8RC4Encryption]
        }

        #region BIFF RECORDS
        //  Export Globals Records for WorkBook
        private static void ExportBOF(BinaryWriter binWriter, BofTypes bofType, FileFormat fileVersion)
        {
            // Writes a BOF record whose type field is the BofTypes value; VBMODULE, CHART,
            // MACROSHEET and WORKSPACEFILE are rejected. Every failure, including those rejections
            // and an unsupported format, is rethrown as an IOException that wraps the cause.
            try
            {
                switch (bofType)
                {
                    case BofTypes.VBMODULE:
                    case BofTypes.CHART:
                    case BofTypes.MACROSHEET:
                    case BofTypes.WORKSPACEFILE:
                        throw new NotImplementedException(string.Format(Resources.BOFTYPENOTSUPPORTED, bofType.ToString()));
                }

                #region[BOFRECORD]
                // The data length is four 2-byte words, plus two 4-byte fields for Biff8: 4 × 2 +
                // 2 × 4 = 16. For Xls95 the two 4-byte fields are left out, which gives 8.
                ushort usRecID = 0;
                usRecID = 2057;

                //
                ushort cb = 16;
                // Xls95
                if (fileVersion == FileFormat.Xls95)
                {
                    cb = 8;
                }

                //
                binWriter.Write(usRecID);
                binWriter.Write(cb);

                //
                if (fileVersion == FileFormat.Biff8)
                {
                    // The next word depends on the format (0x600 or 0x500). Any other format
                    // throws, although Init already limits the format to these two.
                    binWriter.Write((short)0x600);
                }
                else if (fileVersion == FileFormat.Xls95)
                {
                    binWriter.Write((short)0x500);
                }
                else
                {
                    throw new VersionNotImplementedException(string.Format(Resources.BEGINNINGOFFILENOTSUPPORTED, fileVersion.ToString()));
                }

                //
                ushort create_version = (ushort)bofType;
                // The BofTypes value is cast and written directly, so the enum's numeric values
                // are exactly what ends up in the file.
                binWriter.Write(create_version);

                //
                ushort create_year = 0;
                // The final else here cannot be reached, because the version check above has
                // already thrown for any format other than Xls95 or Biff8.
                if (fileVersion == FileFormat.Biff8)
                {
                    create_year = 0x10D3;
                }
                else if (fileVersion == FileFormat.Xls95)
                {
                    create_year = 0x1333;
                }
                else
                {
                    create_year = 0x10D3;
                }
                binWriter.Write(create_year);

                ushort file_history_flag;
                if (fileVersion == FileFormat.Xls95)
                {
                    file_history_flag = 1994;
                }
                else
                {
                    switch (fileVersion)
                    {
                        case FileFormat.Biff8:
                            file_history_flag = 1997;
                            break;
                        default:
                            file_history_flag = 1997;
                            break;
                    }
                }
                binWriter.Write(file_history_flag);

                // Biff8 appends two 32-bit fields, zero and 0x600, which account for the extra 8
                // bytes counted in cb.
                if (fileVersion != FileFormat.Xls95)
                {
                    uint file_history = 0;
                    binWriter.Write(file_history);

                    uint lowest_version = 0x600;
                    binWriter.Write(lowest_version);
                }
                #endregion
            }
            catch (System.Exception exc)
            {
                throw new System.IO.IOException(Resources.UNEXPECTEDERRORBOFRECORD, exc);
            }
        }

        /// <summary>
        /// Writes the 4-byte end record: ID 0x000A followed by a zero data length. It closes the
        /// globals block and also each sheet block.
        /// </summary>
        private static void ExportEOF(BinaryWriter binWriter)
        {
            byte[] EOF = new byte[] {
				                    0x0A,  0x00, 0x00, 0x00
			                    };
            binWriter.Write(EOF);
        }

        /// <summary>
        /// Writes the globals block in a set record order, BOF first and EOF last, and wraps each
        /// step's failure in a SpreadBuilderException that names the step. BOUNDSHEET records
        /// written here get placeholder offsets, which ExportWorksheets fills in after the sheets
        /// are written.
        /// </summary>
        private void ExportWorkBookGlobals(BinaryWriter binWriter, out byte[] salt)
        {
            Workbook wk = _workbook;

            // A Seek of 0 from Current only reads the position. It is stored before the BOF is
            // written, because INDEX records later store DBCELL positions relative to this offset.
            long position = binWriter.Seek(0, System.IO.SeekOrigin.Current);
            wk.WorkBookGlobalsBOFOffset = position;
            try
            {
                ExportBOF(binWriter, BofTypes.WORKBOOKGLOBALS, _fileFormat);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSBOF, e.Message), e);
            }
            try
            {
                // FILEPASS must come right after BOF; salt is assigned only when a Biff8 password
                // exists.
                ExportFilePass(binWriter, _workbook.Security.Password, out salt);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKFILEPASS, e.Message), e);
            }
            try
            {
                ExportWRITEACCESS(binWriter, _workbook.Author);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSACCESSRECORD, e.Message), e);
            }
            try
            {
                ExportFileSharing(binWriter, _workbook.Security.WritePassword, _workbook.Security.ReadOnlyRecommended, _workbook.Security.ProtectedBy);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKFILESHARING, e.Message), e);
            }
            try
            {
                ExportCODEPAGE(binWriter);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSCODEPAGE, e.Message), e);
            }
            try
            {
                ExportDSF(binWriter, _workbook.WriteDoubleStreamFileRec);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSDSF, e.Message), e);
            }
            try
            {
                // TABID receives the sheet count and writes one entry per sheet, but only when
                // there are at least two sheets.
                ExportTABID(binWriter, _workbook.Sheets.Count);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSTABID, e.Message), e);
            }
            try
            {
                ExportWINDOWPROTECT(binWriter, _workbook.ProtectWorkbookWindows);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALWINDOWPROTECT, e.Message), e);
            }
            try
            {
                ExportPROTECT(binWriter, _workbook.ProtectWorkBookStructure);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALPROTECT, e.Message), e);
            }

            // PASSWORD is considered only when windows or structure protection is on, and
            // ExportPassword also skips a null or empty password.
            if (_workbook.ProtectWorkbookWindows || _workbook.ProtectWorkBookStructure)
            {
                try
                {
                    ExportPassword(binWriter, _workbook.ProtectWorkbookPassword);
                }
                catch (System.Exception e)
                {
                    throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALPASSWORD, e.Message), e);
                }
            }

            try
            {
                // WINDOW1 reads the selected sheet indexes; the first selected index becomes both
                // the active sheet and the first tab shown.
                ExportWINDOW1(binWriter, _workbook.Sheets);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALWINDOW1, e.Message), e);
            }


            try
            {
                ExportFonts(binWriter, _workbook.m_fonts);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALFONTRECORDS, e.Message), e);
            }
            try
            {
                ExportNumberFormats(binWriter, _workbook.m_formats);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALFORMAT, e.Message), e);
            }

            try
            {
                ExportXFRecords(binWriter, _workbook.XFRecords);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALXF, e.Message), e);
            }
            try
            {
                ExportExcelBuiltInStyles(binWriter, _workbook.GetBuiltInStyles());
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSTYLE, e.Message), e);
            }
            try
            {
                ExportPALETTE(binWriter, _workbook.m_paletteColors);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSTYLE, e.Message), e);
            }
            try
            {
                // BOUNDSHEET comes after the palette and before the shared strings. Each entry
                // stores the position of its offset field on the sheet so the field can be filled
                // in later.
                ExportBOUNDSHEET(binWriter);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALBOUNDSHEET, e.Message), e);
            }
            try
            {
                // The shared string table and its EXTSST are written only for Biff8;
                // ExportSharedStrings returns at once for Xls95.
                ExportSharedStrings(binWriter, _workbook.SharedStrings);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(Resources.ERRORWRITINGSHAREDSTRINGTABLE, e);
            }
            if (_fileFormat == FileFormat.Biff8)
            {
                // mapCRC is cleared so ExportMSODRAWINGGROUP rebuilds the distinct-image list from
                // scratch. The sheet drawing code later looks up blip numbers in this same map.
                _workbook.mapCRC.Clear();
                // The drawing group is written only when GetSheetslinemetaCount reports a non-zero
                // count of images and lines.
                if (_workbook.GetSheetslinemetaCount() != 0)
                {
                    ExportMSODRAWINGGROUP(binWriter);
                }
            }//[Biff8]
            try
            {
                ExportEOF(binWriter);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALEOF, e.Message), e);
            }
        }

        /// <summary>
        /// Writes a 2-byte PASSWORD record holding the 16-bit verifier of p from
        /// CreatePasswordVerifier1. Nothing is written for a null or empty password, even if
        /// protection records were written.
        /// </summary>
        private void ExportPassword(BinaryWriter binWriter, string p)
        {
            if (string.IsNullOrEmpty(p))
                return;

            //
            binWriter.Write((ushort)(int)BiffRecordID.PASSWORD);
            binWriter.Write((ushort)0x00000002);
            binWriter.Write(XORObfuscation.CreatePasswordVerifier1(p));
        }

        /// <summary>
        /// Writes one BOUNDSHEET record per sheet in sheet order, each with a zero stream-position
        /// placeholder. The placeholder's offset is saved in ws.BoundSheetOffset, so
        /// ExportWorksheets can later replace it with the sheet's BOF position.
        /// </summary>
        private void ExportBOUNDSHEET(BinaryWriter binWriter)
        {
            int cSheets = _workbook.Sheets.Count;

            if (cSheets <= 0)
                return;

            ushort rec = (ushort)BiffRecordID.BOUNDSHEET;

            //
            ushort cb = 0;
            string sSheetName = "";

            foreach (DDSheet ws in _workbook.Sheets)
            {
                sSheetName = ws.Name;

                // The name length is stored in one byte, so longer names are cut: a 300-character
                // name is written as its first 255 characters.
                if (sSheetName.Length > 255)
                    sSheetName = sSheetName.Substring(0, 255);

                byte[] sheetNameBytes;

                // Xls95
                if (_fileFormat == FileFormat.Xls95)
                {
                    // Xls95 stores the name as ASCII bytes, and cb = 4 (position) + 2 (flags) + 1
                    // (length) + the name bytes, so a 6-character name gives 7 + 6 = 13.
                    sheetNameBytes = Encoding.ASCII.GetBytes(sSheetName);
                    cb = (ushort)(7 + sheetNameBytes.Length);
                }
                // Other (Biff8)
                else
                {
                    // [Unicode]
                    sheetNameBytes = Encoding.Unicode.GetBytes(sSheetName);
                    // Biff8 adds a one-byte string flag and stores UTF-16 bytes, so a 6-character
                    // name gives cb = 8 + 12 = 20.
                    cb = (ushort)(8 + sheetNameBytes.Length);
                }

                //
                binWriter.Write(rec);
                binWriter.Write(cb);

                // remember where the sheet stream position goes, it is patched after the sheets are written
                int boundSheetOffset = (int)binWriter.BaseStream.Seek(0, System.IO.SeekOrigin.Current);
                ws.BoundSheetOffset = boundSheetOffset;
                binWriter.Write((uint)0x0); // Stream Position

                // Hidden state
                ushort hiddenFlags = 0x000;
                // All hidden-state bits are written clear for every sheet.
                binWriter.Write(hiddenFlags);

                // This is the length in characters, not bytes. The 255 cap above keeps the byte
                // cast from wrapping.
                binWriter.Write((byte)sSheetName.Length); // length of the sheetname

                // Other (Biff8)
                if (_fileFormat != FileFormat.Xls95)
                {
                    byte _16OrCompress = (byte)0x1; // Bit 0: 1 = Unicode, 0 = compressed
                    binWriter.Write(_16OrCompress);
                }

                binWriter.Write(sheetNameBytes);
            }
        }

        /// <summary>
        /// Writes a WINDOW1 record with constant window position, size, options and tab width. Only
        /// the active sheet, the first tab shown and the selected-sheet count come from the
        /// workbook. GetAndInitSelectedIndexes must return at least one index, or the [0] access
        /// throws.
        /// </summary>
        private void ExportWINDOW1(BinaryWriter binWriter, DDSheets sheets)
        {
            IList<int> selectedSheetIndexes = sheets.GetAndInitSelectedIndexes();

            // num of selected sheets
            short selectedItemCount = (short)selectedSheetIndexes.Count;

            // getActiveSheetIndex
            short activeSheetIndex = (short)selectedSheetIndexes[0];

            ushort rec = (ushort)BiffRecordID.WINDOW1;
            ushort cb = 0x0012;

            //
            ushort window1_hpos = 0x0000;
            ushort window1_vpos = 0x0000;

            // These size and option words are constants; they are not read from the workbook or
            // its sheets.
            ushort window1_width = 0x2C4C;
            ushort window1_height = 0x1C89;

            ushort window1_options = 0x0038;
            ushort initial_active_sheet_index = (ushort)activeSheetIndex;
            ushort first_displayed_sheet_tab_in_leftmost = (ushort)activeSheetIndex;
            ushort num_selected_sheets = (ushort)selectedItemCount;
            ushort sheet_tab_width = 0x014E;

            binWriter.Write(rec);
            binWriter.Write(cb);

            //
            binWriter.Write(window1_hpos);
            binWriter.Write(window1_vpos);

            // 
            binWriter.Write(window1_width);
            binWriter.Write(window1_height);

            binWriter.Write(window1_options);
            binWriter.Write(initial_active_sheet_index);
            binWriter.Write(first_displayed_sheet_tab_in_leftmost);
            binWriter.Write(num_selected_sheets);
            binWriter.Write(sheet_tab_width);
        }

        /// <summary>
        /// Writes nothing when structure protection is off. Otherwise it writes a 2-byte PROTECT
        /// record.
        /// </summary>
        private void ExportPROTECT(BinaryWriter binWriter, bool protectWorkBookStructure)
        {
            if (!protectWorkBookStructure)
                return;

            ushort rec = (ushort)BiffRecordID.PROTECT;
            ushort cb = 0x0002;

            ushort protectFlags = 0x0000;

            // After the early return this test is always true, so the flag written is always 1.
            if (protectWorkBookStructure) // protect workbook
                protectFlags = 0x0001;

            binWriter.Write(rec);
            binWriter.Write(cb);
            binWriter.Write(protectFlags);
        }

        /// <summary>
        /// Unlike PROTECT, WINDOWPROTECT is always written, carrying 1 when windows are protected
        /// and 0 otherwise.
        /// </summary>
        private void ExportWINDOWPROTECT(BinaryWriter binWriter, bool protectWorkbookWindows)
        {
            ushort rec = (ushort)BiffRecordID.WINDOWPROTECT;
            ushort cb = 0x0002;
            ushort windowProtectFlags;

            if (protectWorkbookWindows) // protect workbook windows
                windowProtectFlags = 0x0001;
            else
                windowProtectFlags = 0x0000;

            binWriter.Write(rec);
            binWriter.Write(cb);
            binWriter.Write(windowProtectFlags);
        }

        /// <summary>
        /// Skipped for zero or one sheet. Otherwise it writes 2 bytes per sheet holding 0, 1, 2 and
        /// so on: three sheets give cb = 6 and the entries 0, 1, 2.
        /// </summary>
        private void ExportTABID(BinaryWriter binWriter, int sheetsCount)
        {
            if (sheetsCount <= 1)
                return;

            ushort id = (ushort)BiffRecordID.TABID;
            ushort cb = (ushort)(2 * sheetsCount);
            ushort iTabID = 0;

            //
            binWriter.Write(id);
            binWriter.Write(cb);

            for (iTabID = 0; iTabID < sheetsCount; iTabID++)
            {
                binWriter.Write(iTabID);
            }
        }

        /// <summary>
        /// Written only when WriteDoubleStreamFileRec is set, and then with an all-zero options
        /// word.
        /// </summary>
        private void ExportDSF(BinaryWriter binWriter, bool writeDoubleStreamFileRec)
        {
            if (!writeDoubleStreamFileRec)
                return;

            ushort rec = (ushort)BiffRecordID.DSF;
            ushort cb = 0x0002;
            ushort options = 0x0000;

            //
            binWriter.Write(rec);
            binWriter.Write(cb);
            binWriter.Write(options);
        }

        /// <summary>
        /// Writes the ANSI code page of the current thread culture. The same workbook can therefore
        /// produce different bytes under different regional settings.
        /// </summary>
        private void ExportCODEPAGE(BinaryWriter binWriter)
        {
            ushort rec = (ushort)BiffRecordID.CODEPAGE;
            ushort cb = 0x0002;

            binWriter.Write(rec);
            binWriter.Write(cb);

            // The code page is taken from CurrentCulture at export time, not from the workbook.
            ushort CUV = (ushort)System.Globalization.CultureInfo.CurrentCulture.TextInfo.ANSICodePage;

            binWriter.Write(CUV);
        }

        /// <summary>
        /// Biff8 only, and only when read-only is recommended or a write password is set. The user
        /// name is protectedBy, or SpreadUtility.DEFAULT_PROTECTEDBY when that is empty. It is
        /// capped at 109 characters and stored as UTF-16 after a one-byte flag.
        /// </summary>
        private void ExportFileSharing(BinaryWriter binWriter, string writePassword, bool readOnlyRecommended, string protectedBy)
        {
            if (_fileFormat != FileFormat.Biff8)
                return;

            if (!readOnlyRecommended && string.IsNullOrEmpty(writePassword))
                return;

            ushort rec = (ushort)BiffRecordID.FILESHARING;

            string fixWP = protectedBy;

            if (string.IsNullOrEmpty(protectedBy))
                fixWP = SpreadUtility.DEFAULT_PROTECTEDBY;

            string wp = fixWP;
            // wpLen is capped before cb is computed, and the string is cut to the same length
            // below, so the declared length matches the bytes written: a 10-character name gives
            // cb = 4 + 20 + 3 = 27.
            ushort wpLen = (ushort)(Math.Min(109, wp.Length));

            // Length of the record data
            ushort cb = (ushort)(
                                4 /* 1 word flags + 1 word password */
                                + (wpLen * 2) /* The unicode string chars */
                                + 3  /* 2 bytes string length + 1 byte unicode flag */
                                );

            binWriter.Write(rec);
            binWriter.Write(cb);
            binWriter.Write((ushort)(readOnlyRecommended ? 1 : 0));
            // A zero hash is written when only the read-only recommendation is set and there is no
            // write password.
            ushort passwordHash = string.IsNullOrEmpty(writePassword) ? (ushort)0 : XORObfuscation.CreatePasswordVerifier1(writePassword);
            binWriter.Write(passwordHash);
            binWriter.Write(wpLen);
            binWriter.Write((byte)1); // unicode flag
            if (wp.Length > 109)
            {
                wp = wp.Substring(0, 109);
            }
            byte[] wpBytes = Encoding.Unicode.GetBytes(wp);
            binWriter.Write(wpBytes);
        }

        /// <summary>
        /// Writes the author, or SpreadUtility.DEFAULT_AUTHOR when empty, into a constant-size
        /// WRITEACCESS record padded with spaces. Biff8 uses 112 data bytes, Xls95 uses 32, and any
        /// Biff8 failure is rethrown as an IOException.
        /// </summary>
        private void ExportWRITEACCESS(BinaryWriter binWriter, string author)
        {
            if (string.IsNullOrEmpty(author))
            {
                author = SpreadUtility.DEFAULT_AUTHOR;
            }

            //
            switch (_fileFormat)
            {
                case FileFormat.Biff8:
                    {
                        try
                        {
                            ushort rec = 0x005C;
                            ushort cb = 0x0070;
                            // Padding is based on the encoded byte count, not the character count.
                            // If the author encodes to 20 bytes, 92 spaces are appended, and
                            // exactly the first 112 bytes of the re-encoded padded string are
                            // written.
                            StringBuilder sb = new StringBuilder(author, 112);
                            int length = Biff8StringWriter.GetBiff8UnicodeStringByteCount(sb.ToString());

                            if (length < 112)
                            {
                                string tmp = new string(' ', 112 - length);

                                sb.Append(tmp);
                            }

                            binWriter.Write(rec);
                            binWriter.Write(cb);
                            binWriter.Write(Biff8StringWriter.GetBiff8UnicodeStringBytes(sb.ToString()), 0, 112);
                        }
                        catch (System.Exception exc)
                        {
                            throw new System.IO.IOException(Resources.ERRORWRITEACCESS, exc);
                        }
                        break;
                    }
                case FileFormat.Xls95:
                    {
                        // Xls95 cuts the name to 31 characters and pads it with spaces to 31. The
                        // length byte holds the unpadded length, and 1 + 31 = 32 matches the
                        // declared length 0x20.
                        if (author.Length > 31)
                        {
                            author = author.Substring(0, 31);
                        }

                        //
                        string tmp = "";
                        int length = author.Length;

                        if (length < 31)
                        {
                            tmp = new string(' ', 31 - length);
                        }

                        //
                        binWriter.Write((ushort)0x005C);							// Record type
                        binWriter.Write((ushort)0x0020);							// Record length

                        //
                        binWriter.Write((byte)author.Length);						// length of the name string
                        // Encoding.ASCII turns each non-ASCII character into one replacement byte,
                        // so the padded text is always 31 bytes and the 31-byte write stays in
                        // range.
                        byte[] authorBytes = Encoding.ASCII.GetBytes(author + tmp);
                        binWriter.Write(authorBytes, 0, 31);
                        break;
                    }

            }
        }

        /// <summary>
        /// For Biff8 with a non-empty password, writes a FILEPASS record: the RC4 type and version
        /// words, a new random 16-byte salt, and the verifier and verifier hash derived from salt
        /// and password. The salt is returned for the encryptor. For Xls95 or no password, nothing
        /// is written and salt stays null.
        /// </summary>
        private void ExportFilePass(BinaryWriter binWriter, string password, out byte[] salt)
        {
            salt = null;

            switch (_fileFormat)
            {
                case FileFormat.Biff8:
                    {
                        //
                        if (string.IsNullOrEmpty(password))
                        {
                            // No password set
                            return;
                        }

                        const ushort rec = 0x002F;
                        // cb is set at 54. After the three 2-byte words and the 16-byte salt that
                        // leaves 32 bytes, which verifier and verifierHash together must fill
                        // exactly.
                        ushort cb = 0x0036;

                        // Write rec header
                        binWriter.Write(rec);
                        binWriter.Write(cb);

                        // Write EncryptionType
                        ushort encryptionType = 0x0001; // 0x0001 == RC4
                        binWriter.Write(encryptionType);

                        ushort encryptionInfo = 0x0001; // major version
                        ushort encryptionSubType = 0x0001; // minor version
                        binWriter.Write(encryptionInfo);
                        binWriter.Write(encryptionSubType);

                        //
                        salt = StandardEncryption.GenerateRandomBytes(16);
                        binWriter.Write(salt);

                        // Generate password hash & write it out
                        byte[] verifier, verifierHash;
                        EncryptionTools.GenerateVerifier(EncryptionTools.GetRC4Key(salt, password, 0), out verifier, out verifierHash);

                        binWriter.Write(verifier);
                        binWriter.Write(verifierHash);

                        break;
                    }
            }
        }

        /// <summary>
        /// Writes the shared strings as an SST record followed by as many CONTINUE records as
        /// needed. Each record's data is gathered in sharedStringBuffer and flushed when it nears
        /// limitLoc or the strings run out. Every string is UTF-16 with a 2-byte character count
        /// and a flag byte, and a string split across records gets a new flag byte at the start of
        /// the next record.
        /// </summary>
        private void ExportSst(BinaryWriter biffWriter, GrapeCity.SpreadBuilder.Cells.SharedStrings sst)
        {
            byte[] curStringBytes = null;
            Boolean firstContinue = true;
            Boolean bIsThereNeedAExtSSTrecord;
            // limitLoc starts at 8215 because the SST record also carries 8 bytes of string counts
            // (8215 + 8 = 8223). It becomes 8223 for CONTINUE records. The buffer capacity of 8227
            // covers the largest fill before a flush.
            MemoryStream sharedStringBuffer = new MemoryStream(8227);
            int bytesCopied = 0;
            // limitLoc is the max. pos. in the memorystream until a CONTINUE has to be written
            int limitLoc = 8215;
            string curOrigString = null;
            short curStringLength = 0;

            StringEnumerator enumerator = sst.Values.GetEnumerator();

            // An empty table leaves curStringBytes null. The loop then writes nothing into the
            // buffer and flushes one SST record holding only the two zero counts, with a length of
            // 8.
            if (enumerator.MoveNext())
            {
                curOrigString = enumerator.Current;
                curStringLength = (short)curOrigString.Length;
                curStringBytes = Encoding.Unicode.GetBytes(curOrigString);
                bytesCopied = 0;
            }

            bIsThereNeedAExtSSTrecord = false;

            // Each pass writes one piece of the current string, fetches the next string when the
            // current one is done, and flushes when the buffer is nearly full or no strings
            // remain. An empty string still gets its 3-byte header, because bytesCopied (0) then
            // equals its length and the next string is fetched straight away.
            while (!bIsThereNeedAExtSSTrecord)
            {
                //While there are strings left to write

                //Write the current bytes (this string or a continued string)
                if (curStringBytes != null && (bytesCopied < curStringBytes.Length || curStringBytes.Length == 0))
                {
                    //if this string hasn't been completely written yet (start/continue)
                    if (bytesCopied == 0)
                    {
                        //length
                        sharedStringBuffer.WriteByte((byte)curStringLength);
                        sharedStringBuffer.WriteByte((byte)(curStringLength >> 8));
                        //flags: unicode, no phonetic text, rich text or far east data
                        sharedStringBuffer.WriteByte((byte)(0x1));
                    }
                    else
                    {
                        //always unicode
                        sharedStringBuffer.WriteByte((byte)(0x1));
                    }
                    //write what's left, or up to limitloc
                    int copySize = (int)Math.Min((long)(curStringBytes.Length - bytesCopied), limitLoc - sharedStringBuffer.Position);

                    // A UTF-16 character must not be split across records. If 101 bytes remain
                    // before limitLoc and 150 string bytes are left, copySize starts at 101 and
                    // drops to 100.
                    if (copySize > 0 && copySize % 2 == 1)
                    {
                        //if there's only one byte of the character left
                        copySize--;
                    }
                    // bytesCopied carries progress through the current string across passes, so a
                    // string larger than one record is written in several pieces, each preceded by
                    // the flag byte written above.
                    sharedStringBuffer.Write(curStringBytes, bytesCopied, copySize);
                    bytesCopied += copySize;
                }

                // Need to get the next string maybe
                bool shouldGetNextString = false;

                if (curStringBytes == null)
                {
                    shouldGetNextString = true;
                }
                else if (bytesCopied == curStringBytes.Length)
                {
                    shouldGetNextString = true;
                }

                if (shouldGetNextString)
                {
                    bIsThereNeedAExtSSTrecord = !enumerator.MoveNext();
                    if (!bIsThereNeedAExtSSTrecord)
                    {
                        //now that this string is finished, get the next
                        curOrigString = enumerator.Current;
                        curStringBytes = Encoding.Unicode.GetBytes(curOrigString);
                        bytesCopied = 0;

                        curStringLength = (short)curOrigString.Length;
                    }
                }
                // Flushing once Position reaches limitLoc - 5 guarantees at least 6 free bytes at
                // the top of each pass, enough for a 3-byte string header and one 2-byte
                // character.
                if ((sharedStringBuffer.Position >= (limitLoc - 5)) || bIsThereNeedAExtSSTrecord)
                {
                    //if (we're out of room) || (we're out of strings)
                    if (firstContinue)
                    {
                        //if this is the first time we ran out of room, write the sst header
                        biffWriter.Write((short)(int)BiffRecordID.SST);
                        // The SST length counts the two 4-byte totals plus the buffered bytes.
                        // sst.Values.Count is written for both the total and the unique string
                        // counts.
                        biffWriter.Write((short)(8 + sharedStringBuffer.Position));
                        biffWriter.Write(sst.Values.Count); //number of strings written
                        biffWriter.Write(sst.Values.Count); //number of unique strings
                        limitLoc = 8223; //we're in a continue now, so don't use the SST's reserved space
                        firstContinue = false;
                    }
                    else
                    {
                        biffWriter.Write((short)(int)BiffRecordID.CONTINUE);
                        biffWriter.Write((short)sharedStringBuffer.Position);
                    }
                    //write out the current contents of the buffer
                    biffWriter.Write(sharedStringBuffer.GetBuffer(), 0, (int)sharedStringBuffer.Position);
                    //reset the buffer
                    sharedStringBuffer.Position = 0;
                }
            }
        }

        /// <summary>
        /// Writes a 10-byte EXTSST record: the string count as a 2-byte value, the SST's stream
        /// position as a 32-bit value, then the words 12 and 0. Only this one entry is written,
        /// whatever the number of strings.
        /// </summary>
        private void ExporteExtSst(BinaryWriter biffWriter, GrapeCity.SpreadBuilder.Cells.SharedStrings sst, long sstStreamPosition)
        {
            biffWriter.Write((short)BiffRecordID.EXTSST);
            // Length of the record data
            biffWriter.Write((short)10);
            biffWriter.Write((short)sst.Values.Count);
            biffWriter.Write((int)sstStreamPosition);
            biffWriter.Write((short)12);
            biffWriter.Write((short)0);
        }

        private void ExportSharedStrings(BinaryWriter biffWriter, GrapeCity.SpreadBuilder.Cells.SharedStrings sst)
        {
            if (_fileFormat == FileFormat.Xls95)
                return;

            // The position is taken before ExportSst, so EXTSST points back at the SST record
            // header rather than at its data.
            long sstStreamPosition = biffWriter.BaseStream.Seek(0, System.IO.SeekOrigin.Current);

            /*This function exports the sst + extsst*/
            ExportSst(biffWriter, sst);
            ExporteExtSst(biffWriter, sst, sstStreamPosition);
        }

        /// <summary>
        /// Writes one STYLE record per BiffStyle, in the order the workbook supplies them, each
        /// declared as 4 data bytes: the XF index, the built-in style number and the level.
        /// </summary>
        private void ExportExcelBuiltInStyles(BinaryWriter binWriter, System.Collections.IEnumerable styles)
        {
            foreach (BiffStyle biffStyle in styles)
            {
                // Write record header
                binWriter.Write((ushort)(int)BiffRecordID.STYLE);
                binWriter.Write((ushort)0x0004);

                // Write record content
                binWriter.Write(biffStyle.indexXF);
                binWriter.Write(biffStyle.builtInStyleNo);
                binWriter.Write(biffStyle.level);
            }
        }

        /// <summary>
        /// Writes one XF record. For Biff8, the packed fields come prebuilt on the XFRecord8 and
        /// are copied unchanged (20 data bytes). For Xls95, alignment, flags, colours and borders
        /// are packed here from separate fields into 16 data bytes.
        /// </summary>
        private void ExportXFRecord8(BinaryWriter binWriter, XFRecord8 xf)
        {
            const ushort rec = 0x00E0;
            ushort cb;

            binWriter.Write(rec);

            switch (_fileFormat)
            {
                case FileFormat.Biff8:
                    {
                        const ushort cbx = 0x0014; // Length of the record data
                        binWriter.Write((ushort)cbx); //
                        break;
                    }
                case FileFormat.Xls95:
                    {
                        cb = 0x0010; // Length of the record data
                        binWriter.Write(cb);
                        break;
                    }
                default:
                    {
                        cb = 0x0010;
                        binWriter.Write(cb);
                        break;
                    }
            }

            // The font index, format index and the word at offset 8 are shared by both layouts.
            binWriter.Write(xf.fontIndex); //
            binWriter.Write(xf.formatIndex); //
            binWriter.Write(xf.off8TwoBytes); //

            // Biff8
            if (_fileFormat != FileFormat.Xls95)
            {
                binWriter.Write(xf.off10TwoBytes); //
                binWriter.Write(xf.off12TwoBytes); //
                binWriter.Write(xf.off14TwoBytes); //
                binWriter.Write(xf.off16TwoBytes); //
                binWriter.Write(xf.off18FourBytes); //
                binWriter.Write(xf.off22TwoBytes); //

                // Biff8 returns here; everything below builds the five Xls95 words.
                return;
            }

            // Xls95
            //
            //Bit Mask     Contents
            //0x0007       Horizontal alignment
            //0x0008       Wrap text
            //0x0070       Vertical alignment
            //0x0080       Reserved (must be zero)
            //0xFF00       Text rotation
            ushort temp = (ushort)xf.hAlignment;
            // Horizontal alignment goes into the low bits, wrap into 0x8 and vertical alignment,
            // shifted by 4, into bits 4-6. Bit 7 is then cleared explicitly.
            ushort xf2 = 0;
            xf2 |= temp;

            if (xf.bWrap)
            {
                xf2 |= 0x8;
            }
            else
            {
                xf2 = (ushort)(xf2 & ~(0x8));
            }

            temp = (ushort)xf.vAlignment;
            temp <<= 4;
            xf2 |= temp;
            xf2 = (ushort)(xf2 & ~(0x80));
            // Rotation 0 maps to 0, 255 to 1, 90 to 2 and 180 to 3. Any other angle falls back to
            // 0 (horizontal) rather than failing.
            temp = xf.textRotation;
            if (temp == 0)
            {
                temp = 0; // horizontally
            }
            else if (temp == 255)
            {
                temp = 1; // vertically
            }
            else if (temp == 180)
            {
                temp = 3;
            }
            else if (temp == 90)
            {
                temp = 2;
            }
            else
            {
                temp = 0;
            }

            // Rotation lands in bits 8-9, leaving bits 10-15 for the six attribute-used flags set
            // or cleared below, from fAtrNum at 0x0400 to fAtrLockedHidden at 0x8000.
            temp <<= 8;
            xf2 |= temp;

            // ITEMS

            if (xf.fAtrNum)
            {
                xf2 = (ushort)(xf2 | 0x0400);
            }
            else
            {
                xf2 = (ushort)(xf2 & ~0x0400);
            }

            if (xf.fAtrFnt)
            {
                xf2 = (ushort)(xf2 | 0x0800);
            }
            else
            {
                xf2 = (ushort)(xf2 & ~0x0800);
            }

            if (xf.fAtrAlign)
            {
                xf2 = (ushort)(xf2 | 0x1000);
            }
            else
            {
                xf2 = (ushort)(xf2 & ~0x1000);
            }

            if (xf.fAtrBorder)
            {
                xf2 = (ushort)(xf2 | 0x2000);
            }
            else
            {
                xf2 = (ushort)(xf2 & ~0x2000);
            }

            if (xf.fAtrPattern)
            {
                xf2 = (ushort)(xf2 | 0x4000);
            }
            else
            {
                xf2 = (ushort)(xf2 & ~0x4000);
            }

            if (xf.fAtrLockedHidden)
            {
                xf2 = (ushort)(xf2 | 0x8000);
            }
            else
            {
                xf2 = (ushort)(xf2 & ~0x8000);
            }

            binWriter.Write(xf2);

            //
            xf2 = 0;

            // Background & Pattern Data         
            temp = xf.fillForeColor;
            // Second word: the fill foreground colour in the low bits, the background colour
            // shifted left by 7, and fsxButton at 0x2000. ExportXFRecords has already translated
            // these colours.
            xf2 |= temp;
            temp = xf.fillBackColor;
            temp <<= 7;
            xf2 |= temp;

            if (xf.fsxButton)
            {
                xf2 = (ushort)(xf2 | 0x2000);
            }
            else
            {
                xf2 = (ushort)(xf2 & ~0x2000);
            }

            binWriter.Write(xf2);

            xf2 = 0;

            // Third word: the fill pattern in the low bits, the bottom border style shifted by 6
            // and the bottom border colour shifted by 9. Border styles are first converted by
            // BorderStyleToBiff7BorderStyle.
            xf2 |= xf.fillPattern;
            temp = SpreadUtility.BorderStyleToBiff7BorderStyle(xf.bottomblStyle);
            temp <<= 6;
            xf2 |= temp;
            temp = xf.bottomBorderColor;
            temp <<= 9;
            xf2 |= temp;
            binWriter.Write(xf2);

            xf2 = 0;
            // Fourth word: top, left and right border styles at shifts 0, 3 and 6, and the top
            // border colour at shift 9.
            temp = SpreadUtility.BorderStyleToBiff7BorderStyle(xf.topblStyle);
            xf2 |= temp;
            //
            temp = SpreadUtility.BorderStyleToBiff7BorderStyle(xf.leftblStyle);
            temp <<= 3;
            xf2 |= temp;
            //

            temp = SpreadUtility.BorderStyleToBiff7BorderStyle(xf.rightblStyle);
            temp <<= 6;
            xf2 |= temp;
            //
            temp = xf.topBorderColor;
            temp <<= 9;
            xf2 |= temp;
            //
            binWriter.Write(xf2);
            //
            xf2 = 0;
            //
            temp = xf.leftBorderColor;
            // Last word: the left border colour in the low bits and the right border colour
            // shifted left by 7.
            xf2 |= temp;
            temp = xf.rightBorderColor;
            temp <<= 7;

            xf2 |= temp;
            binWriter.Write(xf2);
        }

        /// <summary>
        /// Writes every unique XF. Before each write its seven colour fields are replaced with 8
        /// plus their translated palette index, and afterwards they are restored, so a colour whose
        /// table entry is 3 is written as 11.
        /// </summary>
        private void ExportXFRecords(BinaryWriter binWriter, XFRecords cellXfs)
        {
            foreach (XFRecord8 xf in cellXfs.UniqueXfs)
            {
                ushort oldLeft = xf.leftBorderColor;
                ushort oldRight = xf.rightBorderColor;
                ushort oldTop = xf.topBorderColor;
                ushort oldBottom = xf.bottomBorderColor;
                ushort oldFore = xf.fillForeColor;
                ushort oldBG = xf.fillBackColor;
                ushort oldDiag = xf.icvDiag;

                xf.leftBorderColor = (ushort)(8 + _colorTranslationTable[xf.leftBorderColor]);
                xf.rightBorderColor = (ushort)(8 + _colorTranslationTable[xf.rightBorderColor]);
                xf.topBorderColor = (ushort)(8 + _colorTranslationTable[xf.topBorderColor]);
                xf.bottomBorderColor = (ushort)(8 + _colorTranslationTable[xf.bottomBorderColor]);
                xf.icvDiag = (ushort)(8 + _colorTranslationTable[xf.icvDiag]);
                xf.fillForeColor = (ushort)(8 + _colorTranslationTable[xf.fillForeColor]);
                xf.fillBackColor = (ushort)(8 + _colorTranslationTable[xf.fillBackColor]);

                ExportXFRecord8(binWriter, xf);

                // Restoring matters because the same XFRecord8 objects remain in the workbook; a
                // second export would otherwise translate indexes that were already translated.
                xf.leftBorderColor = oldLeft;
                xf.rightBorderColor = oldRight;
                xf.topBorderColor = oldTop;
                xf.bottomBorderColor = oldBottom;
                xf.fillForeColor = oldFore;
                xf.fillBackColor = oldBG;
                xf.icvDiag = oldDiag;
            }
        }

        /// <summary>
        /// Writes FORMAT records from the parallel FormatStrings and Ids lists. Biff8 starts at
        /// entry 8, skipping the first eight, and writes UTF-16 text. Xls95 writes every entry as
        /// ASCII.
        /// </summary>
        private void ExportNumberFormats(BinaryWriter binWriter, NumberFormats formats)
        {
            int iCnt = formats.Count;

            switch (_fileFormat)
            {
                case FileFormat.Biff8:
                    {
                        for (int i = 8; i < iCnt; i++)
                        {
                            string sValue = formats.FormatStrings[i];
                            ushort idValue = formats.Ids[i];

                            const ushort rec = 0x041E;

                            binWriter.Write(rec);

                            // cb = UTF-16 bytes + 5: the 2-byte id, a character count written as
                            // one byte plus a zero byte, and a 1-byte flag. For "0.00" this is 8 +
                            // 5 = 13.
                            ushort cb = (ushort)Encoding.Unicode.GetByteCount(sValue);
                            cb += 5; // +5 byte 

                            binWriter.Write(cb);

                            binWriter.Write(idValue);
                            binWriter.Write((byte)sValue.Length);
                            binWriter.Write((byte)0);
                            binWriter.Write((byte)1); // double byte char
                            binWriter.Write(Encoding.Unicode.GetBytes(sValue));
                        }
                        break;
                    }
                case FileFormat.Xls95:
                    {
                        for (int i = 0; i < iCnt; i++)
                        {
                            string sValue = formats.FormatStrings[i];
                            ushort idValue = formats.Ids[i];

                            const ushort rec = 0x041E;
                            binWriter.Write(rec);

                            byte[] asciiBytes = Encoding.ASCII.GetBytes(sValue);
                            // Xls95 writes the id, a one-byte length and the ASCII bytes, so cb =
                            // bytes + 3 and "0.00" gives 7.
                            ushort cb = (ushort)(asciiBytes.Length);
                            cb += 3; // 3 bytes 
                            binWriter.Write(cb);

                            binWriter.Write(idValue);
                            binWriter.Write((byte)(sValue.Length));
                            binWriter.Write(asciiBytes);
                        }
                        break;
                    }
                default:
                    {
                        throw new VersionNotImplementedException(Resources.FORMATRECORDDONOTSUPPORTTHISVERSION);
                    }
            }
        }

        /// <summary>
        /// Writes a FONT record from a prepared BiffFont. The length is headerLen plus the encoded
        /// name: a 5-character name gives 16 + 10 = 26 for Biff8 and 15 + 5 = 20 for Xls95. Biff8's
        /// extra header byte is the Unicode flag written after cch.
        /// </summary>
        private void ExportBiffFont(BinaryWriter binWriter, BiffFont bf)
        {
            ushort fontRecord = (ushort)BiffRecordID.FONT;
            ushort headerLen = 15;

            switch (_fileFormat)
            {
                case FileFormat.Biff8:
                default:
                    {
                        headerLen = 16;
                        binWriter.Write(fontRecord);
                        // The default label shares this branch, so any format other than Xls95
                        // gets the Biff8 layout.
                        binWriter.Write((ushort)(headerLen + Encoding.Unicode.GetByteCount(bf.rgch_FontName)));
                        break;
                    }
                case FileFormat.Xls95:
                    {
                        headerLen = 15;
                        binWriter.Write(fontRecord);
                        binWriter.Write((ushort)(headerLen + Encoding.ASCII.GetByteCount(bf.rgch_FontName)));
                        break;
                    }
            }

            binWriter.Write(bf.dyHeight);
            binWriter.Write(bf.grbit);
            binWriter.Write(bf.icv);
            binWriter.Write(bf.bls);
            binWriter.Write((ushort)bf.sss);
            binWriter.Write((byte)bf.uls);
            binWriter.Write(bf.bFamily); //byte
            binWriter.Write(bf.bCharSet); //byte
            binWriter.Write(bf.reserved);//byte
            binWriter.Write(bf.cch);

            // Xls95
            if (_fileFormat == FileFormat.Xls95)
            {
                binWriter.Write(Encoding.ASCII.GetBytes(bf.rgch_FontName));
                return;
            }
            else
            {
                binWriter.Write((byte)1); // unicode flag
            }
            binWriter.Write(Encoding.Unicode.GetBytes(bf.rgch_FontName));
        }

        /// <summary>
        /// Converts an ExcelFont to a BiffFont. Colour 0x7FFF is kept as it is, while other colours
        /// are translated and offset by 8. Italic, strikeout, outline and shadow set grbit bits
        /// 0x02, 0x08, 0x10 and 0x20.
        /// </summary>
        private void ExportFont(BinaryWriter binWriter, ExcelFont font)
        {
            BiffFont bf = new BiffFont();

            // 0x7FFF skips the table lookup, so that value never indexes _colorTranslationTable.
            if (font.colorIndex.Equals((ushort)0x7FFF))
            {
                bf.icv = font.colorIndex;
            }
            else
            {
                bf.icv = (ushort)(8 + _colorTranslationTable[font.colorIndex]);
            }
            bf.dyHeight = font.lfHeight;
            bf.bFamily = 0;

            //
            bf.grbit = 0;
            if (font.lfItalic)
            {
                bf.grbit |= 0x02;
            }

            if (font.lfStrikeOut)
            {
                bf.grbit |= 0x08;
            }

            if (font.bOutline)
            {
                bf.grbit |= 0x10;
            }

            if (font.bShadow)
            {
                bf.grbit |= 0x20;
            }

            //
            bf.bCharSet = (byte)(font.lfCharSet);
            // cch is the face name's character count cast to a byte. ExportBiffFont writes it
            // right before the name bytes.
            bf.cch = (byte)(font.lfFaceName.Length);
            bf.sss = (BiffFont_ScriptStyles)font.superSubscript;
            bf.uls = (BiffFont_UnderlineStyles)font.underlineStyle;
            bf.rgch_FontName = font.lfFaceName;
            // Weight travels in bls; grbit gets no weight bit.
            bf.bls = font.lfWeight;
            bf.reserved = 0;

            ExportBiffFont(binWriter, bf);
        }

        /// <summary>
        /// With six fonts in the list, records are written for positions 0, 1, 2, 3 and 5, in that
        /// order. A list of five or fewer fonts loses only whatever sits at position 4.
        /// </summary>
        private void ExportFonts(BinaryWriter binWriter, ExcelFonts fonts)
        {
            List<ExcelFont> items = fonts.Items;
            int itemCount = items.Count;

            //
            for (int i = 0; i < itemCount; i++)
            {
                // General font
                switch (i)
                {
                    case 4:
                        {
                            break;
                        }
                    default:
                        {
                            // Font index 4 is never written
                            ExportFont(binWriter, items[i]);
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Writes a PALETTE record only for a non-empty list: a 2-byte count, then 4 bytes per
        /// colour (red, green, blue and a zero byte). For 56 colours, cb = 2 + 224 = 226.
        /// </summary>
        private void ExportPALETTE(BinaryWriter binWriter, IList<COLORREF> paletteColors)
        {
            ushort num = (ushort)paletteColors.Count;

            if (num > 0)
            {
                ushort rec = (ushort)BiffRecordID.PALETTE;

                // the length of the record data (4 * length + 2)
                ushort cb = (ushort)(2 + (4 * num));

                binWriter.Write(rec);
                binWriter.Write(cb);

                binWriter.Write(num);

                for (int i = 0; i < num; i++)
                {
                    COLORREF colorValue = paletteColors[i];

                    binWriter.Write(ColorStuff.GetRValue(colorValue));
                    binWriter.Write(ColorStuff.GetGValue(colorValue));
                    binWriter.Write(ColorStuff.GetBValue(colorValue));
                    binWriter.Write((byte)0x00);
                }
            }
        }
        #endregion
        #endregion
        #endregion

        #region Hanle sheet data processing

        #region handle sheet data
        /// <summary>
        /// Writes each sheet's block in workbook order, and each block records its BOF position in
        /// SheetOffset. It then seeks to every BOUNDSHEET placeholder to write that position, and
        /// finally returns to the end so later writes append.
        /// </summary>
        private void ExportWorksheets(BinaryWriter binWriter)
        {
            foreach (DDSheet ws in _workbook.Sheets)
            {
                string wsName = ws.Name;
                ExportWorksheet(binWriter, ws);
            }

            // Patch the stream positions of the worksheets into the BOUNDSHEET records.
            long oldPos = binWriter.Seek(0, System.IO.SeekOrigin.Current);

            foreach (DDSheet ws in _workbook.Sheets)
            {
                // BoundSheetOffset points at the 4-byte placeholder just after the BOUNDSHEET
                // header, so the 32-bit SheetOffset overwrites exactly that field.
                binWriter.Seek(ws.BoundSheetOffset, System.IO.SeekOrigin.Begin);
                binWriter.Write(ws.SheetOffset);
            }

            //
            binWriter.Seek((int)(oldPos), System.IO.SeekOrigin.Begin);
        }

        /// <summary>
        /// Writes one sheet block in this order: BOF, INDEX, page breaks, WSBOOL, page setup,
        /// column info, dimensions with rows and cells, drawings, WINDOW2, hyperlinks, merged
        /// cells, EOF.
        /// </summary>
        private void ExportWorksheet(BinaryWriter biffWriter, DDSheet sheet)
        {
            DDSheet ws = sheet;

            // The BOF position is stored before anything is written, as the 32-bit value that
            // ExportWorksheets places into this sheet's BOUNDSHEET record.
            uint wsBof = (uint)(biffWriter.Seek(0, System.IO.SeekOrigin.Current));
            ws.SheetOffset = wsBof;

            ExportBOF(biffWriter, BofTypes.WORKSHEET, _fileFormat);

            try
            {
                // INDEX reserves the DBCELL offset slots that ExportSheetData fills in, so it has
                // to be written before the rows.
                ExportINDEX(biffWriter, sheet);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.SHEETINDEXERROR, sheet.Name), e);
            }

            try
            {
                ExportPageBreaks(biffWriter, sheet.PageBreaksHorizontal, BiffRecordID.HORIZONTALPAGEBREAKS);
                ExportPageBreaks(biffWriter, sheet.PageBreaksVertical, BiffRecordID.VERTICALPAGEBREAKS);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.SHEETPAGEBREAKERROR, sheet.Name), e);
            }

            ExportWsBool(biffWriter, sheet);
            ExportPageSetup(biffWriter, sheet.PageSetup);

            try
            {
                ExportColInfos(biffWriter, sheet.ColInfos);
            }
            catch (System.Exception e)
            {
                throw new SpreadBuilderException(string.Format(Resources.SHEETCOLINFOERROR, sheet.Name), e);
            }

            ExportSheetData(biffWriter, sheet);

            // biff7 images and lines
            if (_fileFormat != FileFormat.Biff8)
            {
                // For Xls95, images are written as OBJ records with BITMAP data, and lines as OBJ
                // records, after the cell data.
                ExportImagesForBiff7(biffWriter, sheet.imagesList);
                ExportLines(biffWriter, sheet.m_linelist, sheet);
            }

            if (_fileFormat == FileFormat.Biff8)
            {
                // Biff8 writes the drawing container together with the first object in
                // ExportMSODRAWINGMasterHeader, then one MSODRAWING for each further object,
                // numbered 1 to objCount - 1.
                int objCount = sheet.CountMSOObj();
                if (objCount != 0)
                {
                    try
                    {
                        ExportMSODRAWINGMasterHeader(biffWriter, sheet);
                    }
                    catch (System.Exception e)
                    {
                        throw new SpreadBuilderException(string.Format(Resources.SHEETDRAWINGLINEERROR, sheet.Name), e);
                    }

                    for (int j = 1; j < objCount; j++)
                    {
                        ExportMSODRAWING(biffWriter, sheet, j);
                    }
                }
            }

            // WINDOW2 data is 10 bytes for Xls95 and 18 for Biff8, which adds two scale words and
            // a 32-bit reserved value.
            biffWriter.Write((ushort)(int)BiffRecordID.WINDOW2);
            if (_fileFormat == FileFormat.Xls95)
            {
                biffWriter.Write((ushort)0x0A);
            }
            else
            {
                biffWriter.Write((ushort)0x12);
            }
            // The grid flag is set or cleared from DisplayGridLines, and the result is stored back
            // in sheet.Window2 before the fields are written.
            Window2_BIFF8 w2 = sheet.Window2;
            if (sheet.DisplayGridLines)
            {
                w2.grbit |= Window2Flags.DisplayGrid;
            }
            else
            {
                w2.grbit &= ~(Window2Flags.DisplayGrid);
            }
            sheet.Window2 = w2;

            biffWriter.Write((ushort)w2.grbit);
            biffWriter.Write(w2.rwTop);
            biffWriter.Write(w2.colLeft);
            biffWriter.Write((uint)w2.icvHdr);
            if (_fileFormat != FileFormat.Xls95)
            {
                biffWriter.Write(w2.wScaleSLV);
                biffWriter.Write(w2.wScaleNormal);
                biffWriter.Write((uint)w2.reserved);
            }

            // Hyperlink record
            ExportHyperlinkRecords(biffWriter, sheet);

            // Merge record
            if (sheet.FixedMergedCells != null)
            {
                if (sheet.FixedMergedCells.Count > 0)
                {
                    ExportMergeAreasRecord(biffWriter, sheet.FixedMergedCells);
                }
            }

            // export eof
            ExportEOF(biffWriter);
        }

        /// <summary>
        /// Splits the merge areas into MERGECELLS records of at most 1024 areas each, with cb = 2 +
        /// count × MergeArea.SizeOf. For example, 2500 areas give records of 1024, 1024 and 452.
        /// </summary>
        private void ExportMergeAreasRecord(BinaryWriter biffWriter, IList<MergeArea> areas)
        {
            int iCount = areas.Count;

            for (int iStart = 0; iStart < iCount; )
            {
                int iTotal = Math.Min(iCount - iStart, 1024);

                biffWriter.Write((ushort)(int)BiffRecordID.MERGECELLS);
                biffWriter.Write((ushort)(2 + iTotal * MergeArea.SizeOf));
                biffWriter.Write((ushort)iTotal);

                for (int i = iStart; i < iStart + iTotal; ++i)
                {
                    ExportMergeArea(biffWriter, areas[i]);
                }

                iStart += iTotal;
            }
        }

        /// <summary>
        /// Writes one area as first row, last row, first column, last column; the field types set
        /// the width of each value.
        /// </summary>
        private void ExportMergeArea(BinaryWriter writer, MergeArea ma)
        {
            writer.Write(ma.RowFrom);
            writer.Write(ma.RowTo);
            writer.Write(ma.ColumnFrom);
            writer.Write(ma.ColumnTo);
        }

        /// <summary>
        /// Biff8 only. Writes one hyperlink record per entry of m_hyperlinkStrings, reading
        /// m_hyperlinkrow and m_hyperlinkcol at the same index, so those lists must be at least as
        /// long. Each record covers a single cell: its first and last row are equal, as are its
        /// first and last column.
        /// </summary>
        private void ExportHyperlinkRecords(BinaryWriter binWriter, DDSheet sheet)
        {
            if (_fileFormat == FileFormat.Xls95)
                return;

            int _count = sheet.m_hyperlinkStrings.Count;

            for (int curCount = 0; curCount < _count; ++curCount)
            {
                string str = sheet.m_hyperlinkStrings[curCount];
                // cbDescriptor = UTF-16 link bytes + 16 + 4 + 4 + 2 for the terminating zero. A
                // 10-character link gives 20 + 26 = 46, so the record length is 52 + 46 = 98.
                int cbDescriptor = Encoding.Unicode.GetByteCount(str) + excel_hyperlink_serialGUID.Length
                                          + excel_hyperlink_serialVersion.Length + excel_hyperlink_uriFlags.Length + 2;
                binWriter.Write((ushort)440);
                binWriter.Write((ushort)(HYPERLINK_DATALEN + cbDescriptor));
                binWriter.Write((ushort)sheet.m_hyperlinkrow[curCount]);
                binWriter.Write((ushort)sheet.m_hyperlinkrow[curCount]);
                binWriter.Write((ushort)sheet.m_hyperlinkcol[curCount]);
                binWriter.Write((ushort)sheet.m_hyperlinkcol[curCount]);
                binWriter.Write(Excel_Hyperlink_Magic);
                binWriter.Write((uint)cbDescriptor);
                binWriter.Write(Encoding.Unicode.GetBytes(str));
                binWriter.Write((ushort)0);
                binWriter.Write(excel_hyperlink_serialGUID);
                binWriter.Write(excel_hyperlink_serialVersion);
                binWriter.Write(excel_hyperlink_uriFlags);
            }
        }

        /// <summary>
        /// Converts the inclusive last row and column into the exclusive form: rows 0-9 and columns
        /// 0-3 become firstRow 0, lastRowPlus1 10, firstCol 0, lastColPlus1 4.
        /// </summary>
        private BiffDimensions8 GetDimensions(DDDimensions dimensions)
        {
            BiffDimensions8 biffDim = new BiffDimensions8();

            biffDim.firstRow = (uint)dimensions.FirstRow;
            biffDim.lastRowPlus1 = (uint)(dimensions.LastRow + 1);
            biffDim.firstCol = (ushort)dimensions.FirstColumn;
            biffDim.lastColPlus1 = (ushort)(dimensions.LastColumn + 1);
            biffDim.reserved = 0;

            return biffDim;
        }


        /// <summary>
        /// Writes DIMENSIONS, then each row followed by its cells, with a DBCELL after every 32
        /// rows and after a final partial group. The DBCELL positions collected in indexPatch are
        /// then written into the slots ExportINDEX reserved, and the writer returns to the end.
        /// </summary>
        private void ExportSheetData(BinaryWriter binWriter, DDSheet sheet)
        {
            // Write out the Dimension information
            {
                ExportDimensions(binWriter, GetDimensions(sheet.GetDimensions()));

                // Write out the BiffRows; a DBCELL block covers at most 32 rows
                List<uint> indexPatch = new List<uint>();
                // rowOffsets is reused for every group of rows; ExportDBCell reads only its first
                // rowOffsetCount entries.
                ushort[] rowOffsets = new ushort[32];
                int rowOffsetCount = 0;

                //
                foreach (BiffRow _row in sheet.BiffRows)
                {
                    rowOffsetCount++;

                    ExportRow(binWriter, _row);
                    // Each entry is set to the constant 20 once its row is written, so for a full
                    // group ExportDBCell sums 32 × 20 = 640.
                    rowOffsets[rowOffsetCount - 1] = 20;

                    //Write out the DBCELL info
                    if (32 == rowOffsetCount)
                    {
                        ExportDBCell(binWriter, indexPatch, rowOffsets, rowOffsetCount);
                        // Reset rowCount
                        rowOffsetCount = 0;
                    }
                }

                // Write out any remaining DBCELL info
                if (rowOffsetCount > 0)
                {
                    ExportDBCell(binWriter, indexPatch, rowOffsets, rowOffsetCount);
                }

                // Patch the DBCELL offsets into the INDEX record
                long curPos = binWriter.Seek(0, System.IO.SeekOrigin.Current);

                // Slots are filled only when the sheet reports an INDEX record; otherwise the
                // writer simply returns to curPos.
                if (sheet.BWriteanIndexRecord)
                {
                    binWriter.Seek((int)(sheet.IndexRecordOffset), System.IO.SeekOrigin.Begin);

                    // With no rows, ExportINDEX reserved no slots, so none are written.
                    if (sheet.BiffRows.Count != 0)
                    {
                        for (int i = 0; i < indexPatch.Count; ++i)
                        {
                            uint logicalIndexOffset = 0;
                            uint logicalWorkbookGlobalOffset = 0;
                            uint tmp = indexPatch[i];

                            // Offsets are relative to the globals BOF: a DBCELL at stream position
                            // 5000 with the globals BOF at 512 is stored as 4488.
                            logicalWorkbookGlobalOffset = (uint)(_workbook.WorkBookGlobalsBOFOffset);
                            logicalIndexOffset = tmp - logicalWorkbookGlobalOffset;
                            binWriter.Write(logicalIndexOffset);
                        }
                    }
                }

                //
                binWriter.Seek((int)curPos, System.IO.SeekOrigin.Begin);
            }
        }

        // One row per Index Block
        private void ExportRow(BinaryWriter binWriter, BiffRow pRow)
        {
            // Writes a 16-byte ROW record and then that row's cell records straight after it. The
            // column span comes from the row's cell table and the translated XF index is the last
            // word. The translation runs first, so an out-of-range index throws before any byte of
            // the row is written.
            ushort xfIndex = _uniqueXFIndexList[pRow.m_xfIndex];

            // Write out the state of the row.
            ushort rec = (ushort)BiffRecordID.ROW;
            ushort recordSize = 16;

            binWriter.Write(rec);
            binWriter.Write(recordSize);
            binWriter.Write((ushort)(pRow.Row)); // Row number
            binWriter.Write((ushort)(pRow.BiffCells.GetFirstCol()));
            // One past the last column is written, so a row with cells in columns 2 to 5 stores 2
            // and 6.
            binWriter.Write((ushort)(pRow.BiffCells.GetLastCol() + 1));

            binWriter.Write((ushort)(pRow.m_rowHeight)); // Height of the row
            binWriter.Write((ushort)0); // reserved (don't care)
            binWriter.Write((ushort)0); // reserved (don't care)

            binWriter.Write(pRow.m_flags);

            binWriter.Write(pRow.reservedFlag);

            //
            ushort ixfe_and_flags = xfIndex;
            binWriter.Write(ixfe_and_flags);

            // Now Write out the cells
            ExportCells(binWriter, pRow.BiffCells, pRow.Row);
        }

        /// <summary>
        /// Adds its own stream position to indexPatch, then writes a DBCELL whose first field is
        /// the sum of the block's row offsets, followed by those offsets. For 5 rows, cb = 4 + 10 =
        /// 14, and the sum is 5 × 20 = 100 given the values ExportSheetData stores.
        /// </summary>
        private void ExportDBCell(BinaryWriter binWriter, ICollection<uint> indexPatch, ushort[] rowStreamOffsets, int iRowCountInThisBlock)
        {
            // remember the position of the DBCELL record, it is patched into the INDEX record later
            long tempPos = binWriter.Seek(0, System.IO.SeekOrigin.Current);

            indexPatch.Add((uint)tempPos);

            // [DBCELL]
            int myOffset = 0;

            for (int i = 0; i < iRowCountInThisBlock; i++)
            {
                myOffset += rowStreamOffsets[i];
            }

            ushort rec = (ushort)BiffRecordID.DBCELL;
            ushort cb = (ushort)(4 + 2 * iRowCountInThisBlock);

            //
            binWriter.Write(rec);
            binWriter.Write(cb);
            binWriter.Write((uint)myOffset);

            //
            for (int i = 0; i < iRowCountInThisBlock; i++)
            {
                binWriter.Write(rowStreamOffsets[i]);
            }
        }

        // export every cell in the cells table
        private void ExportCells(BinaryWriter binWriter, BiffCellTable cells, int rowIndex)
        {
            // Cells are written in the table's enumeration order, each using rowIndex as its row
            // rather than a row stored on the cell.
            foreach (CellBase cell in cells)
            {
                ExportCell(binWriter, cell, rowIndex);
            }
        }

        /// <summary>
        /// Dispatches on CellValueType to the writer for that type and returns the data length it
        /// reports. Any type not listed throws a plain Exception.
        /// </summary>
        private ushort ExportCell(BinaryWriter binWriter, CellBase cell, int rowIndex)
        {
            ushort storedLength = 0;

            switch (cell.CellValueType)
            {
                case CellValueTypes.Blank:
                    {
                        // convert original generic type to concrete cell
                        CellBlank cb = cell as CellBlank;
                        storedLength = ExportCellBlank(binWriter, cb, rowIndex);
                        break;
                    }
                case CellValueTypes.Boolean:
                    {
                        // convert original generic type to concrete cell
                        CellBool cbool = cell as CellBool;
                        storedLength = ExportCellBool(binWriter, cbool, rowIndex);
                        break;
                    }
                case CellValueTypes.Error:
                    {
                        // convert original generic type to concrete cell
                        CellError cerr = cell as CellError;
                        storedLength = ExportCellError(binWriter, cerr, rowIndex);
                        break;
                    }
                case CellValueTypes.Number:
                    {
                        // convert original generic type to concrete cell
                        CellNumber cnum = cell as CellNumber;
                        storedLength = ExportCellNumber(binWriter, cnum, rowIndex);
                        break;
                    }
                case CellValueTypes.SharedString:
                    {
                        // convert original generic type to concrete cell
                        CellLabel clabel = cell as CellLabel;
                        storedLength = ExportCellLabel(binWriter, clabel, rowIndex);
                        break;
                    }
                default:
                    {
                        throw new System.Exception("Cannot export unsupported cell.");
                    }
            }

            return storedLength;
        }

        // Export a cell label
        private ushort ExportCellLabel(BinaryWriter binWriter, CellLabel cellLabel, int rowIndex)
        {
            // Biff8 writes a 10-byte record that refers to the shared string table, mapping the
            // cell's StringIndex through MapCodeToIndex. Xls95 writes the text inline as ASCII.
            switch (_fileFormat)
            {
                case FileFormat.Biff8:
                    {
                        const ushort rec = 0x00FD;
                        ushort cb = 10; // the length of the record data

                        binWriter.Write(rec);
                        binWriter.Write(cb);

                        // Row Number 
                        binWriter.Write((ushort)(rowIndex));

                        // Column Number
                        binWriter.Write((ushort)(cellLabel.Column));

                        // XF Index
                        ushort formatIndex = (ushort)(_uniqueXFIndexList[cellLabel.XFIndex]);
                        binWriter.Write(formatIndex);

                        // i_string 
                        int putCode = _workbook.SharedStrings.MapCodeToIndex(cellLabel.StringIndex);
                        // putCode is an int, so the string reference takes 4 bytes: 2 + 2 + 2 + 4
                        // = 10 data bytes.
                        binWriter.Write(putCode);

                        return cb;
                    }
                case FileFormat.Xls95:
                    {
                        // Xls95 writes the row, column, XF and a 2-byte length (8 bytes) plus the
                        // text, capped at 255 bytes: a 300-character label is written as its first
                        // 255 bytes with cb = 263.
                        ushort cb = 8; // the length of the record data

                        // for excel 95 (xls-5)           
                        binWriter.Write((short)516);

                        // record the string
                        string text = cellLabel.ValueText;

                        byte[] stringBytes = Encoding.ASCII.GetBytes(text);

                        int maxCount = Math.Min(stringBytes.Length, 255);
                        cb += (ushort)(maxCount);

                        binWriter.Write(cb);
                        binWriter.Write((ushort)(rowIndex));
                        binWriter.Write((ushort)(cellLabel.Column));

                        ushort formatIndex = (ushort)(_uniqueXFIndexList[cellLabel.XFIndex]);
                        binWriter.Write(formatIndex);
                        binWriter.Write((ushort)(maxCount));

                        binWriter.Write(stringBytes, 0, maxCount);

                        return cb;
                    }
                default:
                    {
                        throw new VersionNotImplementedException(Resources.VERSIONNOTIMPLBIFFCELLLABEL);
                    }
            }
        }

        // Export a number cell
        private ushort ExportCellNumber(BinaryWriter binWriter, CellNumber cellNumber, int rowIndex)
        {
            // 14 data bytes: row, column and XF index (6) plus ValueNumber converted to an 8-byte
            // double.
            const ushort rec = 0x0203;

            const ushort cb = 14; // the length of the record data

            binWriter.Write(rec);
            binWriter.Write(cb);

            //
            binWriter.Write((ushort)(rowIndex));
            binWriter.Write((ushort)(cellNumber.Column));

            ushort formatIndex = (ushort)(_uniqueXFIndexList[cellNumber.XFIndex]);
            binWriter.Write(formatIndex);

            //
            double val = (double)(cellNumber.ValueNumber);
            binWriter.Write(val);

            return cb;
        }

        // Export an error cell
        private ushort ExportCellError(BinaryWriter binWriter, CellError cellError, int rowIndex)
        {
            // Shares its layout with ExportCellBool: 6 bytes of row, column and XF, the value
            // byte, and a last byte that is 1 for an error and 0 for a boolean.
            const ushort rec = 0x0205;
            const ushort cb = 8; // the length of the record data

            binWriter.Write(rec);
            binWriter.Write(cb);

            //
            binWriter.Write((ushort)(rowIndex));
            binWriter.Write((ushort)(cellError.Column));

            ushort formatIndex = (ushort)(_uniqueXFIndexList[cellError.XFIndex]);
            binWriter.Write(formatIndex);

            //
            byte cellValue = (byte)(cellError.ValueError);
            binWriter.Write(cellValue);

            binWriter.Write((byte)1); // BOOL_ERR 

            return cb;
        }

        // Export a bool cell
        private ushort ExportCellBool(BinaryWriter binWriter, CellBool cellBool, int rowIndex)
        {
            // True is written as 1 and false as 0, followed by the 0 marker that separates
            // booleans from error cells.
            const ushort rec = 0x0205;
            const ushort cb = 8; // the length of the record data

            binWriter.Write(rec);
            binWriter.Write(cb);

            //
            binWriter.Write((ushort)(rowIndex));
            binWriter.Write((ushort)(cellBool.Column));

            ushort formatIndex = (ushort)(_uniqueXFIndexList[cellBool.XFIndex]);
            binWriter.Write(formatIndex);

            byte cellValue = 0;

            if (cellBool.ValueBool)
                cellValue = 0x1;

            binWriter.Write(cellValue);

            binWriter.Write((byte)0); // BOOL_ERR 

            return cb;
        }

        // Export a blank cell
        private ushort ExportCellBlank(BinaryWriter binWriter, CellBlank cellBlank, int rowIndex)
        {
            // A blank cell carries only its position and translated XF, 6 data bytes in all.
            const ushort rec = 0x0201;
            ushort cb = 6; // the length of the record data

            binWriter.Write(rec);
            binWriter.Write(cb);

            // Write out the cell's row and column information
            binWriter.Write((ushort)(rowIndex));
            binWriter.Write((ushort)(cellBlank.Column));

            ushort formatIndex = (ushort)(_uniqueXFIndexList[cellBlank.XFIndex]);
            binWriter.Write(formatIndex);

            return cb;
        }

        // Export dimension information
        private void ExportDimensions(BinaryWriter binWriter, BiffDimensions8 dim)
        {
            // Rows are written as 2-byte values for Xls95 (cb 10) and as 4-byte values for Biff8
            // (cb 14). In both layouts the two columns and a reserved zero word follow.
            const ushort rec = 0x0200;
            binWriter.Write(rec);

            switch (_fileFormat)
            {
                case FileFormat.Xls95:
                    {
                        const ushort cb = 10; // Length of the record data
                        binWriter.Write(cb);
                        binWriter.Write((ushort)(dim.firstRow));
                        binWriter.Write((ushort)(dim.lastRowPlus1));
                        break;
                    }
                default: //  FileFormat.Biff8:
                    {
                        const ushort cb = 14; // Length of the record data
                        binWriter.Write(cb);
                        binWriter.Write(dim.firstRow);
                        binWriter.Write(dim.lastRowPlus1);
                        break;

                    }
            }

            binWriter.Write(dim.firstCol);
            binWriter.Write(dim.lastColPlus1);
            binWriter.Write((ushort)0);		// Reserved
        }

        /// <summary>
        /// Compact fills arrCols with the column records to write, and each is written in the order
        /// Compact produced.
        /// </summary>
        private void ExportColInfos(BinaryWriter binWriter, BiffColInfos colInfos)
        {
            List<BiffColInfo> arrCols = new List<BiffColInfo>();
            colInfos.Compact(arrCols);

            foreach (BiffColInfo bf in arrCols)
            {
                ExportColInfo(binWriter, bf);
            }

            arrCols.Clear();
        }

        // export column width
        private void ExportColInfo(BinaryWriter binWriter, BiffColInfo oColInfo)
        {
            // The translated index is assigned back to oColInfo.xfIndex, and that field is then
            // written.
            oColInfo.xfIndex = _uniqueXFIndexList[oColInfo.xfIndex];

            // Start the column record
            const ushort rec = (ushort)BiffRecordID.COLINFO;
            // 11 data bytes: first and last column, width, XF index, options word and one trailing
            // zero byte.
            const ushort cb = 11;   // Length of the record data

            // Write out the data for the column
            binWriter.Write(rec);
            binWriter.Write(cb);
            binWriter.Write((ushort)(oColInfo.firstCol));
            binWriter.Write((ushort)(oColInfo.lastCol));
            binWriter.Write(oColInfo.width);
            binWriter.Write((ushort)oColInfo.xfIndex);
            binWriter.Write(oColInfo.Grbit);
            binWriter.Write((byte)(0));
        }

        /// <summary>
        /// Margins are written only when AreMarginsDirty reports a change, and the setup record
        /// only when IsSetupRecordDirty does. Every margin, including header and footer, is divided
        /// by 72 before writing, so 54 is written as 0.75.
        /// </summary>
        private void ExportPageSetup(BinaryWriter biffWriter, PageSetup pageSetup)
        {
            // [BiffMargin] First Write out the margin information
            if (pageSetup.AreMarginsDirty())
            {
                try
                {
                    // One MarginRecord is reused for all four margins, changing RecordID and Value
                    // before each write.
                    MarginRecord mr = new MarginRecord(BiffRecordID.LEFTMARGIN);

                    mr.Value = pageSetup.LeftMargin / 72d;

                    ExportMarginRecord(biffWriter, mr);

                    mr.RecordID = BiffRecordID.RIGHTMARGIN;
                    mr.Value = pageSetup.RightMargin / 72d;
                    ExportMarginRecord(biffWriter, mr);

                    mr.RecordID = BiffRecordID.TOPMARGIN;
                    mr.Value = pageSetup.TopMargin / 72d;
                    ExportMarginRecord(biffWriter, mr);

                    mr.RecordID = BiffRecordID.BOTTOMMARGIN;
                    mr.Value = pageSetup.BottomMargin / 72d;
                    ExportMarginRecord(biffWriter, mr);
                }
                catch (System.Exception e)
                {
                    throw new SpreadBuilderException(Resources.ERRORSERIALIZINGMARGINS, e);
                }
            }

            // [BiffPageSetup] 
            if (pageSetup.IsSetupRecordDirty())
            {
                try
                {
                    short biffPaperSize = 0;

                    // The declared length 0x22 (34) must equal what follows, so Zoom and the two
                    // fit-to-page values must each be 2-byte types.
                    biffWriter.Write((ushort)161); // rec
                    biffWriter.Write((ushort)0x0022); // cb: Length of the record data

                    biffPaperSize = (short)(pageSetup.PaperSize);

                    biffWriter.Write(biffPaperSize);
                    biffWriter.Write(pageSetup.Zoom);

                    // When FirstPageNumber is the auto value, 1 is written and flag 0x0080 stays
                    // clear. Otherwise the number itself is written and 0x0080 is set below.
                    if (PageSetup.FirstPageNumberAuto == pageSetup.FirstPageNumber)
                    {
                        biffWriter.Write((short)1);
                    }
                    else
                    {
                        biffWriter.Write(pageSetup.FirstPageNumber);
                    }

                    biffWriter.Write(pageSetup.FitToPagesWide);
                    biffWriter.Write(pageSetup.FitToPagesTall);

                    // Flag bits: 0x01 for over-then-down order, 0x02 for portrait, 0x08 for black
                    // and white, 0x10 for draft, 0x20 for notes. A portrait draft sheet with an
                    // auto first page gives 0x12.
                    ushort setupRecordFlags = 0;

                    if (PagePrintOrder.OverThenDown == pageSetup.Order)
                    {
                        setupRecordFlags |= 0x0001;
                    }

                    if (PagePrintOrientation.Portrait == pageSetup.Orientation)
                    {
                        setupRecordFlags |= 0x0002;
                    }

                    if (pageSetup.BlackAndWhite)
                    {
                        setupRecordFlags |= 0x0008;
                    }

                    if (pageSetup.Draft)
                    {
                        setupRecordFlags |= 0x0010;
                    }

                    if (pageSetup.PrintNotes)
                    {
                        setupRecordFlags |= 0x0020;
                    }

                    if (PageSetup.FirstPageNumberAuto != pageSetup.FirstPageNumber)
                    {
                        setupRecordFlags |= 0x0080;
                    }

                    biffWriter.Write(setupRecordFlags);

                    // Horizontal print resolution
                    // Vertical print resolution
                    biffWriter.Write((ushort)600);
                    biffWriter.Write((ushort)600);

                    // Header margin
                    // Footer margin
                    biffWriter.Write((double)(pageSetup.HeaderMargin / 72d));
                    biffWriter.Write((double)(pageSetup.FooterMargin / 72d));

                    // The docs for this record say to use 1 for the number of copies of each page.
                    biffWriter.Write((ushort)(1));
                }
                catch (System.Exception e)
                {
                    throw new SpreadBuilderException(Resources.ERRORWRITINGSERUPRECORD, e);
                }
            }
        }

        /// <summary>
        /// Writes a margin record only for the four margin IDs, with 8 data bytes holding the value
        /// as a double; any other RecordID writes nothing at all.
        /// </summary>
        private void ExportMarginRecord(BinaryWriter binWriter, MarginRecord mr)
        {
            // Make sure that the id is valid
            switch (mr.RecordID)
            {
                case BiffRecordID.LEFTMARGIN:
                case BiffRecordID.RIGHTMARGIN:
                case BiffRecordID.TOPMARGIN:
                case BiffRecordID.BOTTOMMARGIN:
                    {
                        binWriter.Write((short)(int)(mr.RecordID)); // rec
                        binWriter.Write((short)(0x0008)); // Length of the record data

                        // Write out the data of the record
                        binWriter.Write((double)(mr.Value));
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Writes WSBOOL with 0x0001, 0x0040, 0x0080 and 0x0400 always set, plus 0x0100 when the
        /// page setup fits to page, so the word is 0x04C1 or 0x05C1.
        /// </summary>
        private void ExportWsBool(BinaryWriter biffWriter, DDSheet sheet)
        {
            // WSBOOL
            ushort wsFlag = 0;

            wsFlag |= 0x0001;		// fShowAutoBreaks - Display automatic page breaks

            wsFlag |= 0x0040;		// Automatic formatting in an outline - fAutoOutline

            wsFlag |= 0x0080;

            if (sheet.PageSetup.FitToPage)
            {
                wsFlag |= 0x0100;
            }

            wsFlag |= 0x0400;		// "row + col below and on right" - fBelow+fRight


            biffWriter.Write((ushort)(int)(BiffRecordID.WSBOOL));
            biffWriter.Write((ushort)0x0002);						// Length of the record data
            biffWriter.Write(wsFlag);
        }

        // For 'BiffRecordID.HORIZONTALPAGEBREAKS' or 'BiffRecordID.VERTICALPAGEBREAKS'
        private void ExportPageBreaks(BinaryWriter binWriter, PageBreaks pageBreaks, BiffRecordID recHorizontalOrVertical)
        {
            // Accepts only the horizontal and vertical page-break IDs and throws ArgumentException
            // for any other. The breaks are sorted in place on the sheet's collection before
            // writing, so the sheet's order changes as a side effect.
            if ((recHorizontalOrVertical != BiffRecordID.HORIZONTALPAGEBREAKS)
                    && (recHorizontalOrVertical != BiffRecordID.VERTICALPAGEBREAKS))
            {
                throw new System.ArgumentException(Resources.SPECIFYPAGEBREAKS, "recHorizontalOrVertical");
            }

            int pbCount = pageBreaks.Count;

            // otherwise, export records
            if (pbCount != 0)
            {
                // Sort the breaks which is necessary for the interface
                pageBreaks.Sort();

                binWriter.Write((ushort)recHorizontalOrVertical);

                // 2 + 6 * n for Biff8, 2 + 2 * n for Xls95
                ushort cb = (ushort)(2 + 6 * pbCount);

                // Three breaks give cb = 2 + 18 = 20 for Biff8 and 2 + 6 = 8 for Xls95.
                if (_fileFormat == FileFormat.Xls95)
                {
                    cb = (ushort)(2 + 2 * pbCount);
                }

                binWriter.Write(cb);
                binWriter.Write((ushort)pbCount);

                // Now Write out the the value of the break
                for (int i = 0; i < pbCount; i++)
                {
                    PageBreaks.PageBreak pb = pageBreaks[i];
                    binWriter.Write(pb.pri);

                    // Xls95
                    if (_fileFormat == FileFormat.Xls95)
                    {
                        // For Xls95 the continue skips secStart and secEnd, so each entry is just
                        // pri.
                        continue;
                    }
                    //else :FileFormat.Biff8
                    {
                        binWriter.Write(pb.secStart);
                    }
                    binWriter.Write(pb.secEnd);
                }
            }
        }     

        /// <summary>
        /// Writes an INDEX record with the sheet's row range and one zero 4-byte slot per block of
        /// 32 rows, and stores the first slot's position in sheet.IndexRecordOffset. For Biff8, 70
        /// rows give 3 blocks, so cb = 16 + 12 = 28.
        /// </summary>
        private void ExportINDEX(BinaryWriter binWriter, DDSheet sheet)
        {
            const ushort rec = (ushort)BiffRecordID.INDEX;
            const ushort cbDbCellOffset = 4;

            ushort cbRowNumber = 4;
            if (_fileFormat == FileFormat.Xls95)
            {
                cbRowNumber = 2;
            }

            ushort cb = (ushort)(4 + cbRowNumber + cbRowNumber + 4);

            BiffRowTable Rows = sheet.BiffRows;

            // one DBCELL offset for each block of 32 rows
            ushort blockCount = (ushort)Math.Ceiling(Rows.Count / 32d);
            if (Rows.Count != 0)
            {
                cb += (ushort)(blockCount * cbDbCellOffset);
            }

            ushort firstRow = 0, lastRowPlus1 = 0;

            if (Rows.Count == 0)
            {
                firstRow = 0;
                lastRowPlus1 = 0;
            }
            else
            {
                firstRow = (ushort)Rows.GetFirstRow();
                lastRowPlus1 = (ushort)((Rows.GetLastRow()) + 1);
            }

            binWriter.Write(rec);
            binWriter.Write(cb);
            binWriter.Write((uint)0); // reserved
            // Biff8 stores the row range as 32-bit values and Xls95 as 16-bit values, which is
            // what cbRowNumber counted.
            if (_fileFormat == FileFormat.Biff8)
            {
                binWriter.Write((uint)firstRow);
                binWriter.Write((uint)lastRowPlus1);
            }
            else
            {
                binWriter.Write(firstRow);
                binWriter.Write(lastRowPlus1);
            }
            binWriter.Write((uint)0); // reserved

            // The slots begin right after the second reserved field, so this position is where
            // ExportSheetData writes the first DBCELL offset.
            sheet.IndexRecordOffset = (uint)binWriter.Seek(0, System.IO.SeekOrigin.Current);

            // placeholders for the DBCELL offsets, patched in ExportSheetData
            if (Rows.Count != 0)
            {
                for (int i = 0; i < blockCount; ++i)
                {
                    binWriter.Write((uint)0);
                }
            }
        }  // end of 'ExportINDEX'                    

        /// <summary>
        /// Builds the drawing group in a memory buffer and writes it as one MSODRAWINGGROUP record,
        /// followed by CONTINUE records of at most 8224 data bytes. Each distinct image is
        /// collected once through mapCRC: EMF data is deflated and PNG data is kept unchanged. Then
        /// the group header, id clusters, a blip store with one FBSE and blip per distinct image,
        /// the default options and the split menu colours are written.
        /// </summary>
        private void ExportMSODRAWINGGROUP(BinaryWriter biffWriter)
        {
            OBJImage image = null;
            uint size;
            int totalImageSize = 0;
            int emfCount = 0;
            int pngCount = 0;
            List<byte[]> msodrawinggroup = new List<byte[]>(); // the blip data of every distinct image
            // Entries are appended only when mapCRC grows, so positions follow the order in which
            // distinct images were first met. The writing loop reads them by the same index k it
            // passes to mapCRC.GetImageAt.
            List<uint> mSodrawinggroupImageSize = new List<uint>();

            int imageCount = _workbook.GetSheetsmetaCount();

            for (int j = 0; j < imageCount; j++)
            {
                image = _workbook.GetOBJImageAt(j);

                int imgCnt = _workbook.mapCRC.GetSize();

                _workbook.mapCRC.AddToMap(image);

                // A change in the map's size is how a new distinct image is detected. A repeated
                // image adds nothing here; its uses are counted later through GetRefCount.
                if (_workbook.mapCRC.GetSize() != imgCnt)
                {
                    // a new distinct image
                    if (image.ImageType == MSOBLIPTYPE.msoblipEMF)//EMF
                    {
                        using (MemoryStream srcMS = new MemoryStream(image.pmf))
                        using (MemoryStream tempMS = GrapeCity.QuaveRen.Core.Document.JaldaFen.ZLib.ZlibExtensions.Compress(srcMS))
                        {
                            // A compressed result of 6 bytes or fewer is rejected with a
                            // CompressionException rather than written.
                            if (tempMS.Length <= 6)
                            {
                                throw new CompressionException(String.Format(Resources.ERRORCOMPRESSINGMETAFILE, tempMS.Length.ToString()));
                            }

                            byte[] tempBytes = tempMS.ToArray();
                            size = (uint)(tempBytes.Length);

                            msodrawinggroup.Add(tempBytes);
                            mSodrawinggroupImageSize.Add(size);

                            emfCount++;
                            totalImageSize += (int)size;

                            tempMS.Close();
                        }
                    }
                    else if (image.ImageType == MSOBLIPTYPE.msoblipPNG)
                    {
                        size = (uint)image.pmf.Length;
                        msodrawinggroup.Add(image.pmf);
                        mSodrawinggroupImageSize.Add(size);

                        pngCount++;
                        totalImageSize += (int)size;
                    }
                    else
                    {
                        throw new SpreadBuilderException(Resources.UNEXCEPTEDIMAGETYPE);
                    }
                }
            }

            int writeW = _workbook.mapCRC.GetSize();
            int sheetsCountHaveOBJ = _workbook.GetCountofSheetswithOBJ_metasorOBJ_lines();

            // Eight bytes for the blip store header are reserved only when there is at least one
            // distinct image.
            int Mb = (writeW != 0) ? 8 : 0;
            int writeSumLen = 102 * emfCount;
            writeSumLen += 69 * pngCount;
            // write bytes cnt
            int needMalloc = 32 + Mb + 50 + writeSumLen + totalImageSize + sheetsCountHaveOBJ * 8;
            // needMalloc sums 32 bytes for the container and FDGG headers with their four fields,
            // 50 for the closing option and colour records, 8 per sheet with drawings, and 102 per
            // EMF or 69 per PNG blip plus the image bytes. The outer container length is taken
            // from it, so it must equal what is written.
            MemoryStream arrOfMSODrawingGroup = new MemoryStream(needMalloc);
            BinaryWriter bufWriter = new BinaryWriter(arrOfMSODrawingGroup);
            MSOFBH hd = new MSOFBH();

            hd.ver = 0xf;
            hd.inst = 0;
            hd.fbt = 0XF000;
            hd.cbLength = (uint)(needMalloc - 8);
            ExportMSOFBH(bufWriter, hd);

            hd.ver = 0;
            // FDGG data is 16 bytes of fields plus one 8-byte cluster per sheet with drawings.
            hd.cbLength = (uint)(0x10 + (8 * sheetsCountHaveOBJ));
            hd.fbt = 0XF006;
            ExportMSOFBH(bufWriter, hd);

            FDGGcustom fdgg = new FDGGcustom();
            // These counts follow from the sheet counts: two sheets with drawings give cidcl 3 and
            // cdgSaved 2.
            fdgg.spidMax.igroup = (uint)sheetsCountHaveOBJ;
            fdgg.spidMax.ichild = (ushort)(1 + _workbook.getNumberofOBJ_metasandOBJ_linesOnLastSheetWithOBJ_metasandOBJ_lines());
            fdgg.cidcl = (uint)(sheetsCountHaveOBJ + 1);
            fdgg.cspSaved = (uint)(sheetsCountHaveOBJ + _workbook.GetSheetslinemetaCount());
            fdgg.cdgSaved = (uint)(sheetsCountHaveOBJ);
            ExportFDGGcustom(bufWriter, fdgg);

            // Each cluster pairs a 1-based drawing id with GetChildSpidFromGroupSpid(id) + 1.
            for (int id = 1; id <= sheetsCountHaveOBJ; id++)
            {
                bufWriter.Write(id);
                bufWriter.Write(_workbook.GetChildSpidFromGroupSpid(id) + 1);
            }

            if (writeW != 0)
            {
                hd.ver = 0xf;
                hd.inst = (ushort)writeW;
                hd.fbt = 0XF001;
                // The blip store length is the per-blip header sizes times the PNG and EMF counts,
                // plus all the image bytes.
                uint blipStoreLength = (uint)((MSOPNGHeader.SizeOf + FBSE.SizeOf + MSOFBH.SizeOf + MSOFBH.SizeOf) * pngCount);
                blipStoreLength += (uint)((MSOMetaHeader.SizeOf + FBSE.SizeOf + MSOFBH.SizeOf + MSOFBH.SizeOf) * emfCount);
                hd.cbLength = (uint)(blipStoreLength + totalImageSize);
                ExportMSOFBH(bufWriter, hd);

                hd.ver = 0x2;
                hd.inst = 6;
                hd.fbt = 0XF007;

                MSOFBH hd2 = new MSOFBH(); // blip record header
                hd2.ver = 0;

                MSOPNGHeader header1 = new MSOPNGHeader();

                MSOMetaHeader header2 = new MSOMetaHeader();
                header2.m_fFilter = 0xFE;
                header2.m_fCompression = MSOBLIPCOMPRESSION.msocompressionDeflate;
                header2.m_ptSize.X = 0;
                header2.m_ptSize.Y = 0;

                int koef = SpreadUtility.EMUS_PER_POINT;

                for (int k = 0; k < writeW; k++)
                {
                    image = _workbook.mapCRC.GetImageAt(k);

                    byte[] ptrW = msodrawinggroup[k];
                    size = mSodrawinggroupImageSize[k];

                    FBSE Fbse = new FBSE();
                    if (image.ImageType == MSOBLIPTYPE.msoblipEMF)
                    {
                        // The FBSE header's inst carries the blip type. Its length covers the
                        // FBSE, the blip header, and the blip data with its metafile or PNG
                        // header.
                        hd.inst = (byte)(image.ImageType);
                        hd.cbLength = (uint)(size + MSOMetaHeader.SizeOf + FBSE.SizeOf + MSOFBH.SizeOf);

                        Fbse.btWin32 = MSOBLIPTYPE.msoblipEMF;
                        Fbse.btMacOS = MSOBLIPTYPE.msoblipPICT;
                        Fbse.size = (uint)(size + MSOMetaHeader.SizeOf + MSOFBH.SizeOf);

                        // EMF blip
                        hd2.fbt = 0xF01A;
                        hd2.inst = 0x3D4;
                        hd2.cbLength = (uint)(ptrW.Length + MSOMetaHeader.SizeOf);
                    }
                    else if (image.ImageType == MSOBLIPTYPE.msoblipPNG)  // export png images
                    {
                        hd.inst = (byte)(image.ImageType);
                        hd.cbLength = (uint)(size + MSOPNGHeader.SizeOf + FBSE.SizeOf + MSOFBH.SizeOf);

                        Fbse.btWin32 = MSOBLIPTYPE.msoblipPNG;
                        Fbse.btMacOS = MSOBLIPTYPE.msoblipPNG;
                        Fbse.size = (uint)(size + MSOPNGHeader.SizeOf + MSOFBH.SizeOf);

                        // PNG blip
                        hd2.fbt = 0xF01E;
                        hd2.inst = 0x6E0;
                        hd2.cbLength = (uint)(size + MSOPNGHeader.SizeOf);
                    }

                    ExportMSOFBH(bufWriter, hd);

                    // The image's CRC bytes serve as the blip identifier in both the FBSE and the
                    // blip header; each use gets its own Clone of the array.
                    byte[] biff8xcrcnumlist = image.GetCRC();
                    Fbse.rgbUid = (byte[])biff8xcrcnumlist.Clone();
                    Fbse.tag = 0xFF;
                    // cRef is how many times this CRC is referenced across the workbook, as
                    // counted by GetRefCount.
                    Fbse.cRef = _workbook.GetRefCount(biff8xcrcnumlist);
                    Fbse.foDelay = 0;
                    Fbse.usage = MSOBLIPUSAGE.msoblipUsageDefault;
                    Fbse.cbName = 0;
                    Fbse.unused2 = 0;
                    Fbse.unused3 = 0;
                    ExportFBSE(bufWriter, Fbse);
                    ExportMSOFBH(bufWriter, hd2);

                    if (image.ImageType == MSOBLIPTYPE.msoblipEMF)
                    {
                        header2.m_rgbUid = (byte[])biff8xcrcnumlist.Clone();
                        header2.m_cb = (int)(image.pmf.Length);
                        header2.m_cbSave = (int)size;
                        header2.m_rcBounds = image.m_EMFextents;
                        // The size fields are the EMF extents multiplied by EMUS_PER_POINT.
                        header2.m_ptSize.X = image.m_EMFextents.Width * koef;
                        header2.m_ptSize.Y = image.m_EMFextents.Height * koef;

                        ExportMSOMetaHeader(bufWriter, header2);
                    }
                    else if (image.ImageType == MSOBLIPTYPE.msoblipPNG)  // export png images
                    {
                        header1.m_rgbUid = (byte[])biff8xcrcnumlist.Clone();
                        ExportMSOPNGHeader(bufWriter, header1);
                    }

                    bufWriter.Write(ptrW);
                }
            }
            // The default shape options record: a header with a length of 18, followed by 18
            // constant bytes.
            hd.ver = 0x3;
            hd.inst = 0x3;
            hd.fbt = 0XF00B;
            hd.cbLength = 18;
            ExportMSOFBH(bufWriter, hd);

            byte[] array = new byte[]{
				      0xBF, 0x00, 0x08, 0x00, 0x08, 0x00, 0x81, 0x01, 0x09, 0x00, 0x00, 0x08,
				      0xC0, 0x01, 0x40, 0x00, 0x00, 0x08 }; //X18

            bufWriter.Write(array);

            // split menu colors
            hd.ver = 0;
            // Split menu colours: a header with inst 4 and length 16, followed by four constant
            // 32-bit values.
            hd.inst = 4;
            hd.fbt = 0xF11E;
            hd.cbLength = 16;
            ExportMSOFBH(bufWriter, hd);

            bufWriter.Write(0x0800000D);
            bufWriter.Write(0x0800000C);
            bufWriter.Write(0x08000017);
            bufWriter.Write(0x100000F7);

            BiffRecordID tempRecIDcont = BiffRecordID.MSODRAWINGGROUP;
            byte[] baMG = arrOfMSODrawingGroup.ToArray();
            long docContLen = baMG.Length;
            long maxContBlock = 8224;// 8228 - 4
            long docContOffset = 0;
            // The buffer goes out in chunks: 20000 bytes become MSODRAWINGGROUP 8224, CONTINUE
            // 8224 and CONTINUE 3552.
            while (docContLen != 0)
            {
                maxContBlock = Math.Min(maxContBlock, docContLen);
                biffWriter.Write((ushort)((int)tempRecIDcont));
                biffWriter.Write((ushort)maxContBlock);
                biffWriter.Write(baMG, (int)docContOffset, (int)maxContBlock);
                docContOffset = docContOffset + maxContBlock;
                docContLen = docContLen - maxContBlock;
                tempRecIDcont = BiffRecordID.CONTINUE;
                maxContBlock = 8224;//8228 - 4
            }
            // Closing bufWriter also closes arrOfMSODrawingGroup; its bytes were already copied
            // out by ToArray.
            bufWriter.Close();
        }

        // Writes the drawing records of one image or line after the first one
        private void ExportMSODRAWING(BinaryWriter binWriter, DDSheet sheet, int cnt)
        {
            // cnt indexes a sheet's objects with images first and lines after, so with 3 images
            // cnt 3 is the first line and cnt 4 the second. This writes that shape's MSODRAWING
            // record (container, FSP, prebuilt options, anchor, client data) and then the start of
            // its OBJ record.
            List<OBJImage> sheetOBJImages = sheet.imagesList;
            OBJImage objImage = null;
            OBJ_line objLine = new OBJ_line();

            if (cnt >= sheetOBJImages.Count)
            {
                objLine = sheet.m_linelist[cnt - sheetOBJImages.Count];
            }
            else
            {
                objImage = sheetOBJImages[cnt];
            }

            //
            int sObjimagesOptLen = 0;

            if (objImage != null)
            {
                sObjimagesOptLen = objImage.MsofbtOPTSize;
            }
            else
            {
                sObjimagesOptLen = objLine.MsofbtOPTSize;
            }

            {
                const ushort rec = (ushort)BiffRecordID.MSODRAWING;
                // The record length is LMSODRAWING plus this object's option bytes. The container
                // header below uses the same total minus its own 8-byte header.
                ushort cbFOPT = (ushort)(EscherGlobals.LMSODRAWING + sObjimagesOptLen);

                binWriter.Write(rec);
                binWriter.Write((ushort)cbFOPT);
            }

            // OfficeArtSpContainer + Header
            {
                MSOFBH hd = new MSOFBH();
                hd.ver = 0xF;
                hd.inst = 0;
                hd.fbt = 0XF004;
                hd.cbLength = (uint)(EscherGlobals.LMSODRAWING - 8 + sObjimagesOptLen);

                ExportMSOFBH(binWriter, hd);
            }

            // OfficeArtFSP + Header
            FSP fsp = new FSP();

            MSOFBH fsp_hd = new MSOFBH();
            fsp_hd.ver = 2;

            if (objImage != null)
            {
                // picture frame
                fsp_hd.inst = 0x4B;
            }
            else
            {
                // line
                fsp_hd.inst = 0x14;
            }

            fsp_hd.fbt = 0xF00A;
            fsp_hd.cbLength = 8;

            ExportMSOFBH(binWriter, fsp_hd);
            {
                fsp.spid.igroup = (uint)_workbook.GetGroupIDFromSheetPtr(sheet);
                // Shape ids within a drawing are cnt + 1: the first object, written by the master
                // header, is 1, and later objects count up from 2.
                fsp.spid.ichild = (ushort)(cnt + 1);

                fsp.fHaveAnchor = true;
                fsp.fHaveSpt = true;

                // Lines take their flip flags from the quadrant value tail.iqu; pictures keep the
                // default flags.
                if (objImage == null)
                {
                    fsp.fFlipH = EscherGlobals.map_iqu_to_fFlipH(objLine.tail.iqu);
                    fsp.fFlipV = EscherGlobals.map_iqu_to_fFlipV(objLine.tail.iqu);
                }

                ExportFSP(binWriter, fsp);
            }

            // shape options
            if (objImage != null)
            {
                // MsofbtOPT must already be built by MakeMsofbtOPT, which
                // ExportMSODRAWINGMasterHeader does for every image and line before this method
                // runs.
                binWriter.Write(objImage.MsofbtOPT);
            }
            else
            {
                binWriter.Write(objLine.MsofbtOPT);
            }

            // OfficeArtClientAnchor
            {
                MSOFBH hd = new MSOFBH();

                hd.ver = 0;
                hd.inst = 0;
                hd.fbt = 0XF010;
                hd.cbLength = 18;

                ExportMSOFBH(binWriter, hd);
            }

            // The anchor record holds 18 bytes: a 2-byte value from transform_fmove_tobiff8, then
            // the 16-byte cell anchor copied from the head coordinates.
            ushort tileLeft;

            gridratio fmove;
            if (objImage != null)
            {
                tileLeft = EscherGlobals.transform_fmove_tobiff8(objImage);
                fmove.colL = objImage.head.colL;
                fmove.dxL = objImage.head.dxL;
                fmove.rwT = objImage.head.rwT;
                fmove.dyT = objImage.head.dyT;
                fmove.colR = objImage.head.colR;
                fmove.dxR = objImage.head.dxR;
                fmove.rwB = objImage.head.rwB;
                fmove.dyB = objImage.head.dyB;
            }
            else
            {
                tileLeft = EscherGlobals.transform_fmove_tobiff8(objLine);
                fmove.colL = objLine.head.colL;
                fmove.dxL = objLine.head.dxL;
                fmove.rwT = objLine.head.rwT;
                fmove.dyT = objLine.head.dyT;
                fmove.colR = objLine.head.colR;
                fmove.dxR = objLine.head.dxR;
                fmove.rwB = objLine.head.rwB;
                fmove.dyB = objLine.head.dyB;
            }

            binWriter.Write(tileLeft);
            ExportGridratio(binWriter, fmove);

            // OfficeArtClientData
            {
                MSOFBH hd = new MSOFBH();

                hd.ver = 0;
                hd.inst = 0;
                hd.fbt = 0XF011;
                hd.cbLength = (uint)(0);
                ExportMSOFBH(binWriter, hd);
            }          

            // OBJ record
            {
                // Only the OBJ record ID is written here; ExportImageObj or ExportLineObj writes
                // the length and subrecords.
                const ushort rec = (ushort)BiffRecordID.OBJ;
                binWriter.Write(rec);
            }

            // The OBJ id equals the shape id cnt + 1, tying the OBJ record to its shape.
            if (objImage != null)
            {
                // image obj rec
                ExportImageObj(binWriter, (ushort)(cnt + 1));
            }
            else
            {
                // line obj rec
                ExportLineObj(binWriter, (ushort)(cnt + 1));
            }
           
        }

        // Writes the drawing container of the sheet together with its first image or line
        private void ExportMSODRAWINGMasterHeader(BinaryWriter binWriter, DDSheet sheet)
        {
            // First builds option bytes for every image and line on the sheet, because the
            // container lengths below need their total size. Then it writes the drawing container,
            // drawing record, group container and group shape, and finally the first object's
            // shape and OBJ record. That object is the first image, or the first line when there
            // are no images.
            OBJImage objImage = null;
            OBJ_line objLine = new OBJ_line();

            List<OBJ_line> sheetOBJLines = sheet.m_linelist;

            int imageCnt = sheet.imagesList.Count;

            int OfficeArtRecordHeader_and_OfficeArtFOPT_bytesum = 0;

            for (int i = 0; i < imageCnt; i++)
            {
                objImage = sheet.imagesList[i];
                byte[] crc = objImage.GetCRC();

                try
                {
                    // An image's blip reference is its position in mapCRC plus one, so the first
                    // distinct image is blip 1.
                    MakeMsofbtOPT(objImage, (uint)(_workbook.mapCRC.map(crc) + 1));
                }
                catch (System.Exception e)
                {
                    throw new SpreadBuilderException(string.Format(Resources.MSOFBTOPTDATA, sheet.Name), e);
                }

                OfficeArtRecordHeader_and_OfficeArtFOPT_bytesum += objImage.MsofbtOPTSize;
            }

            int linessCnt = sheetOBJLines.Count;

            for (int i = 0; i < linessCnt; i++)
            {
                objLine = sheetOBJLines[i];

                try
                {
                    MakeMsofbtOPT(objLine);
                }
                catch (System.Exception e)
                {
                    throw new SpreadBuilderException(string.Format(Resources.MSOFBTOPTDATA, sheet.Name), e);
                }

                OfficeArtRecordHeader_and_OfficeArtFOPT_bytesum += objLine.MsofbtOPTSize;
            }

            int sObjimagesOptLen;
            if (sheet.imagesList.Count != 0)
            {
                objImage = sheet.imagesList[0];
                sObjimagesOptLen = objImage.MsofbtOPTSize;
            }
            else
            {
                objLine = sheetOBJLines[0];
                sObjimagesOptLen = objLine.MsofbtOPTSize;
                objImage = null;
            }

            const ushort rec = (ushort)BiffRecordID.MSODRAWING;

            ushort cbFOPT = (ushort)(EscherGlobals.LMSODRAWINGMH + sObjimagesOptLen);

            binWriter.Write(rec);
            binWriter.Write(cbFOPT);

            MSOFBH hd = new MSOFBH();

            // OfficeArtDgContainer
            int OfficeArtSpgrContainer_Concat_OfficeArtSpgrFileHeader_SumOf_cbLength;

            hd.ver = 0xF;
            hd.inst = 0;
            hd.fbt = 0XF002;
            // The drawing container length adds the master part, every object's option bytes, and
            // LMSODRAWING for each object after the first. With 2 objects it is LMSODRAWINGMH - 8
            // + options + LMSODRAWING.
            OfficeArtSpgrContainer_Concat_OfficeArtSpgrFileHeader_SumOf_cbLength = EscherGlobals.LMSODRAWINGMH - 8
                                        + OfficeArtRecordHeader_and_OfficeArtFOPT_bytesum
                                        + EscherGlobals.LMSODRAWING * (sheetOBJLines.Count + sheet.imagesList.Count - 1);
            hd.cbLength = (uint)OfficeArtSpgrContainer_Concat_OfficeArtSpgrFileHeader_SumOf_cbLength;

            ExportMSOFBH(binWriter, hd);

            // OfficeArtFDG
            hd.ver = 0;
            // The drawing id from GetGroupIDFromSheetPtr goes into inst and is reused as the group
            // part of every shape id on this sheet.
            hd.inst = (ushort)_workbook.GetGroupIDFromSheetPtr(sheet);
            hd.fbt = 0xF008;
            hd.cbLength = 8;

            ExportMSOFBH(binWriter, hd);

            // number of shapes
            int obj = sheet.CountMSOObj() + 1;
            // The shape count includes the group shape, so 3 objects give 4.
            binWriter.Write(obj);

            // last shape id
            FPSPLcustom _FPSPL = new FPSPLcustom();
            _FPSPL.igroup = hd.inst;
            // The last shape id equals the object count, because ids run from 1 for the first
            // object.
            _FPSPL.ichild = (ushort)(sheet.CountMSOObj());

            ExportFPSPLcustom(binWriter, _FPSPL);

            // OfficeArtSpgrContainer
            hd.ver = 0xF;
            hd.inst = 0;
            hd.fbt = 0XF003;
            // The group container is 24 bytes shorter than the drawing container: the drawing
            // record's header and 8 data bytes (16) plus this container's own 8-byte header.
            hd.cbLength = (uint)(OfficeArtSpgrContainer_Concat_OfficeArtSpgrFileHeader_SumOf_cbLength - 24);

            ExportMSOFBH(binWriter, hd);

            // group shape container
            hd.fbt = 0XF004;
            // The group shape's container holds 40 bytes: the FSPGR header with its 16-byte
            // rectangle (24) plus an FSP header with 8 data bytes (16).
            hd.cbLength = 40;

            ExportMSOFBH(binWriter, hd);

            // OfficeArtFSPGR
            hd.ver = 1;
            hd.fbt = 0xF009;
            hd.cbLength = 16;

            ExportMSOFBH(binWriter, hd);

            // An empty Rectangle writes four zeros as the group bounds.
            Rectangle groupBounds = new Rectangle();
            binWriter.Write(groupBounds.Left);
            binWriter.Write(groupBounds.Top);
            binWriter.Write(groupBounds.Right);
            binWriter.Write(groupBounds.Bottom);

            // group shape OfficeArtFSP
            hd.ver = 2;
            hd.fbt = 0xF00A;
            hd.cbLength = 8;

            ExportMSOFBH(binWriter, hd);

            // The group shape takes ichild 0 within the same drawing id.
            _FPSPL.ichild = 0;
            ExportFPSPLcustom(binWriter, _FPSPL);

            // fGroup | fPatriarch
            byte[] groupFlags = new byte[] { 5, 0, 0, 0 };
            binWriter.Write(groupFlags);

            // OfficeArtSpContainer of the first object
            hd.ver = 0XF;
            hd.inst = 0;
            hd.fbt = 0XF004;
            hd.cbLength = (uint)(EscherGlobals.LMSODRAWING - 8 + sObjimagesOptLen);

            ExportMSOFBH(binWriter, hd);

            // OfficeArtFSP of the first object
            FSP fsp = new FSP();
            MSOFBH fsp_hd = new MSOFBH();

            fsp_hd.ver = 0x2;

            if (objImage != null)
            {
                fsp_hd.inst = 0x4B;
            }
            else
            {
                fsp_hd.inst = 0x14;
            }

            fsp_hd.fbt = 0xF00A;
            fsp_hd.cbLength = 8;

            ExportMSOFBH(binWriter, fsp_hd);
            {
                fsp.spid.igroup = _FPSPL.igroup;
                fsp.spid.ichild = 1;

                fsp.fHaveAnchor = true;
                fsp.fHaveSpt = true;

                if (objImage == null)
                {
                    fsp.fFlipH = EscherGlobals.map_iqu_to_fFlipH(objLine.tail.iqu);
                    fsp.fFlipV = EscherGlobals.map_iqu_to_fFlipV(objLine.tail.iqu);
                }

                ExportFSP(binWriter, fsp);
            }

            // shape options
            if (objImage != null)
            {
                binWriter.Write(objImage.MsofbtOPT);
            }
            else
            {
                binWriter.Write(objLine.MsofbtOPT);
            }

            // OfficeArtClientAnchor
            {
                MSOFBH anchorHd = new MSOFBH();
                anchorHd.ver = 0;
                anchorHd.inst = 0;
                anchorHd.fbt = 0XF010;
                anchorHd.cbLength = 18;

                ExportMSOFBH(binWriter, anchorHd);
            }

            ushort tileLeft;

            gridratio fmove;
            if (objImage != null)
            {
                tileLeft = EscherGlobals.transform_fmove_tobiff8(objImage);

                fmove.colL = objImage.head.colL;
                fmove.dxL = objImage.head.dxL;
                fmove.rwT = objImage.head.rwT;
                fmove.dyT = objImage.head.dyT;
                fmove.colR = objImage.head.colR;
                fmove.dxR = objImage.head.dxR;
                fmove.rwB = objImage.head.rwB;
                fmove.dyB = objImage.head.dyB;
            }
            else
            {
                tileLeft = EscherGlobals.transform_fmove_tobiff8(objLine);

                fmove.colL = objLine.head.colL;
                fmove.dxL = objLine.head.dxL;
                fmove.rwT = objLine.head.rwT;
                fmove.dyT = objLine.head.dyT;
                fmove.colR = objLine.head.colR;
                fmove.dxR = objLine.head.dxR;
                fmove.rwB = objLine.head.rwB;
                fmove.dyB = objLine.head.dyB;
            }

            binWriter.Write(tileLeft);
            ExportGridratio(binWriter, fmove);

            // OfficeArtClientData
            {
                MSOFBH clientDataHd = new MSOFBH();

                clientDataHd.fbt = 0XF011;
                clientDataHd.cbLength = (uint)(0);

                ExportMSOFBH(binWriter, clientDataHd);
            }

            // OBJ record
            {
                const ushort recOBJ = (ushort)BiffRecordID.OBJ;
                binWriter.Write(recOBJ);
            }

            if (objImage != null)
            {
                // The first object always gets OBJ id 1, matching its shape id.
                ExportImageObj(binWriter, 1);
            }
            else
            {
                ExportLineObj(binWriter, 1);
            }
        }

        /// <summary>
        /// Writes the OBJ length 38 and then four subrecords: common data with type 8, clipboard
        /// format, picture flags and end. That is 22 + 6 + 6 + 4 = 38.
        /// </summary>
        private void ExportImageObj(BinaryWriter binWriter, ushort objid)
        {
            const ushort rec = 38;
            binWriter.Write(rec);

            ExportFtCmo(binWriter, 8, objid);
            ExportFtCF(binWriter);
            ExportFtPioGrbit(binWriter);
            ExportFtEnd(binWriter);
        }

        /// <summary>
        /// Common data with type 1 plus the end subrecord: 22 + 4 = 26, which is the 0x1A written
        /// as the length.
        /// </summary>
        private void ExportLineObj(BinaryWriter binWriter, ushort objid)
        {
            const ushort rec = 0x1A;
            binWriter.Write(rec);

            ExportFtCmo(binWriter, 1, objid);
            ExportFtEnd(binWriter);
        }

        // For line export
        private void ExportLines(BinaryWriter binWriter, IList<OBJ_line> lines, DDSheet sheet)
        {
            // Xls95 path: sets each line's colour byte to 8 plus its translated colorIndex, then
            // writes the line as OBJ number i + 1. A failure is wrapped in a
            // SpreadBuilderException naming the sheet.
            int iLinesCount = lines.Count;

            for (int i = 0; i < iLinesCount; i++)
            {
                OBJ_line line;
                line = lines[i];

                line.tail.icv = (byte)(8 + _colorTranslationTable[line.colorIndex]);

                try
                {
                    ExportOBJ_line(binWriter, line, (uint)(i + 1));
                }
                catch (System.Exception e)
                {
                    throw new SpreadBuilderException(string.Format(Resources.SHEETLINEERROR, sheet.Name), e);
                }
            }
        }

        // For Biff7
        private void ExportImagesForBiff7(BinaryWriter binWriter, IList<OBJImage> imagesList)
        {
            // Sets each image's line colour byte to 8 plus the translated linecolorindex, then
            // writes the image with object number and id i + 1.
            int iImagesCount = imagesList.Count;

            for (int i = 0; i < iImagesCount; i++)
            {
                OBJImage image = imagesList[i];

                OBJmetafiletail tail = image.tail;
                tail.icvFore = (byte)(8 + (byte)_colorTranslationTable[image.backcolorindex]);

                image.tail.icv = (byte)(8 + (byte)_colorTranslationTable[image.linecolorindex]);

                ExportOBJImage(binWriter, image, (uint)(i + 1), (ushort)(i + 1));
            }
        }
        #endregion


        #region Handle object and structure
        /////////////////////////////////////////////////////////////////////////////
        // Start of record specific code
        private void ExportFtEnd(BinaryWriter binWriter)
        {
            const int ftEnd = (unchecked((int)0x00000000));
            binWriter.Write(ftEnd);
        }

        private void ExportFtCF(BinaryWriter binWriter)
        {
            // The clipboard format subrecord is a 32-bit header value followed by the 2-byte
            // format value 0xFFFF.
            const int ClipboardFormat = unchecked((int)0x00020007);
            const ushort metafileClipboardFormat = 0xFFFF;

            binWriter.Write(ClipboardFormat);
            binWriter.Write(metafileClipboardFormat);
        }

        private void ExportFtPioGrbit(BinaryWriter binWriter)
        {
            const int PictureFormatBits = unchecked((int)0x00020008);
            const ushort noFlagsSet = 0;

            binWriter.Write(PictureFormatBits);
            binWriter.Write(noFlagsSet);
        }

        // Common object data
        private void ExportFtCmo(BinaryWriter binWriter, ushort objType, ushort objid)
        {
            // 22 bytes in all: a 4-byte header value, object type, object id, option flags 0x6011
            // and 12 reserved zero bytes.
            const int id = 0x00120015;

            ushort type;
            type = objType;

            const ushort grbit = 0x6011;

            binWriter.Write(id);
            binWriter.Write(type);
            binWriter.Write(objid);
            binWriter.Write(grbit);

            // reserved
            binWriter.Write(0);
            binWriter.Write(0);
            binWriter.Write(0);
        }

        // OfficeArtFBSE
        private void ExportFBSE(BinaryWriter binWriter, FBSE fbse)
        {
            // Writes the FBSE fields in field order. rgbUid is written at its array length, so its
            // size changes the record size.
            binWriter.Write((byte)(fbse.btWin32));
            binWriter.Write((byte)fbse.btMacOS);
            binWriter.Write(fbse.rgbUid);
            binWriter.Write(fbse.tag);
            binWriter.Write(fbse.size);
            binWriter.Write(fbse.cRef);
            binWriter.Write(fbse.foDelay);
            binWriter.Write((byte)(fbse.usage));
            binWriter.Write(fbse.cbName);
            binWriter.Write(fbse.unused2);
            binWriter.Write(fbse.unused3);
        }

        /// <summary>
        /// Writes spidMax packed into one 32-bit value, then the three 32-bit counts, 16 bytes in
        /// all.
        /// </summary>
        private void ExportFDGGcustom(BinaryWriter binWriter, FDGGcustom fDGGcustom)
        {
            ExportFPSPLcustom(binWriter, fDGGcustom.spidMax);
            binWriter.Write(fDGGcustom.cidcl);
            binWriter.Write(fDGGcustom.cspSaved);
            binWriter.Write(fDGGcustom.cdgSaved);
        }

        /// <summary>
        /// Packs ichild into the low bits and igroup shifted left by 10 into one 32-bit value:
        /// igroup 2 with ichild 3 gives 2 × 1024 + 3 = 2051.
        /// </summary>
        private void ExportFPSPLcustom(BinaryWriter binWriter, FPSPLcustom fPSPLcustom)
        {
            uint values = 0;

            values |= (uint)(fPSPLcustom.ichild);
            values |= ((uint)(fPSPLcustom.igroup << 10));

            binWriter.Write((uint)(values));
        }

        /// <summary>
        /// Writes the property id with fBid at 0x4000 and fComplex at 0x8000, then the 32-bit op.
        /// For example, pid 0x0104 with fBid set gives 0x4104.
        /// </summary>
        private void ExportFOPTE(BinaryWriter binWriter, FOPTE fOPTE)
        {
            ushort values = 0;

            values |= fOPTE.pid;

            if (fOPTE.fBid)
            {
                values |= 0x4000;
            }
            else
            {
                values &= 0xbfff;
            }

            if (fOPTE.fComplex)
            {
                values |= 0x8000;
            }
            else
            {
                values &= 0x7fff;
            }

            binWriter.Write(values);

            //
            binWriter.Write(fOPTE.op);
        }

        /// <summary>
        /// Writes the shape id, then a flags value in which each flag sets one of the low 12 bits.
        /// Each set also adds 0x00010000, which the final mask removes. fHaveAnchor and fHaveSpt
        /// alone give 0x0A00.
        /// </summary>
        private void ExportFSP(BinaryWriter binWriter, FSP fsp)
        {
            uint values = 0;

            ExportFPSPLcustom(binWriter, fsp.spid);

            if (fsp.fGroup)
            {
                values |= 0x00010001;
            }
            else
            {
                values &= 0xfffffffe;
            }

            if (fsp.fChild)
            {
                values |= 0x00010002;
            }
            else
            {
                values &= 0xfffffffd;
            }

            if (fsp.fPatriarch)
            {
                values |= 0x00010004;
            }
            else
            {
                values &= 0xfffffffb;
            }

            if (fsp.fDeleted)
            {
                values |= 0x00010008;
            }
            else
            {
                values &= 0xfffffff7;
            }

            if (fsp.fOleShape)
            {
                values |= 0x00010010;
            }
            else
            {
                values &= 0xffffffef;
            }

            if (fsp.fHaveMaster)
            {
                values |= 0x00010020;
            }
            else
            {
                values &= 0xffffffdf;
            }

            if (fsp.fFlipH)
            {
                values |= 0x00010040;
            }
            else
            {
                values &= 0xffffffbf;
            }

            if (fsp.fFlipV)
            {
                values |= 0x00010080;
            }
            else
            {
                values &= 0xffffff7f;
            }

            if (fsp.fConnector)
            {
                values |= 0x00010100;
            }
            else
            {
                values &= 0xfffffeff;
            }

            if (fsp.fHaveAnchor)
            {
                values |= 0x00010200;
            }
            else
            {
                values &= 0xfffffdff;
            }

            if (fsp.fBackground)
            {
                values |= 0x00010400;
            }
            else
            {
                values &= 0xfffffbff;
            }

            if (fsp.fHaveSpt)
            {
                values |= 0x00010800;
            }
            else
            {
                values &= 0xfffff7ff;
            }

            values &= 0x00000FFF;

            binWriter.Write(values);
        }

        /// <summary>
        /// Writes the anchor as column/offset and row/offset pairs for the left-top corner, then
        /// the right-bottom corner, with columns and rows cast to ushort.
        /// </summary>
        private void ExportGridratio(BinaryWriter binWriter, gridratio gr)
        {
            binWriter.Write((ushort)gr.colL);
            binWriter.Write(gr.dxL);
            binWriter.Write((ushort)gr.rwT);
            binWriter.Write(gr.dyT);
            binWriter.Write((ushort)gr.colR);
            binWriter.Write(gr.dxR);
            binWriter.Write((ushort)gr.rwB);
            binWriter.Write(gr.dyB);
        }

        // Writes an OfficeArt record header
        private void ExportMSOFBH(BinaryWriter binWriter, MSOFBH msofbh)
        {
            // Packs ver into the low 4 bits and inst into the upper 12 bits of the first word,
            // then writes fbt and the 32-bit length. ver 0xF with inst 0 gives 0x000F, and ver 2
            // with inst 0x4B gives 0x04B2.
            ushort val = 0;

            val |= (ushort)(msofbh.ver & 0xf);
            val |= (ushort)(msofbh.inst << 4);
            binWriter.Write(val);

            val = msofbh.fbt;

            binWriter.Write(val);
            binWriter.Write(msofbh.cbLength);
        }

        /// <summary>
        /// Writes the metafile blip header in field order; the identifier is written only when it
        /// is non-null.
        /// </summary>
        private void ExportMSOMetaHeader(BinaryWriter binWriter, MSOMetaHeader header)
        {
            if (header.m_rgbUid != null)
            {
                binWriter.Write(header.m_rgbUid);
            }

            binWriter.Write(header.m_cb);
            binWriter.Write(header.m_rcBounds.Left);
            binWriter.Write(header.m_rcBounds.Top);
            binWriter.Write(header.m_rcBounds.Right);
            binWriter.Write(header.m_rcBounds.Bottom);
            binWriter.Write(header.m_ptSize.X);
            binWriter.Write(header.m_ptSize.Y);
            binWriter.Write(header.m_cbSave);
            binWriter.Write((byte)(header.m_fCompression));
            binWriter.Write(header.m_fFilter);
        }

        // PNG blip header
        private void ExportMSOPNGHeader(BinaryWriter binWriter, MSOPNGHeader header)
        {
            // Writes the identifier and a tag byte, replacing a zero tag with 0xFF on the header
            // value before it is written.
            binWriter.Write(header.m_rgbUid);
            if (header.m_bTag == 0)
            {
                header.m_bTag = 0xFF;
            }
            binWriter.Write(header.m_bTag);
        }

        // picture object flags
        private void ExportOBJ_MFtail_grbit(BinaryWriter binWriter, OBJ_MFtail_grbit obj)
        {
            // Packs fAutoPict, fDde and fIcon into bits 0-2, with reserved shifted into the bits
            // above, then writes Reserved2.
            byte val = 0;

            if (obj.fAutoPict)
            {
                val |= 0x01;
            }
            else
            {
                val &= 0xfe;
            }

            if (obj.fDde)
            {
                val |= 0x02;
            }
            else
            {
                val &= 0xfd;
            }

            if (obj.fIcon)
            {
                val |= 0x04;
            }
            else
            {
                val &= 0xfb;
            }

            val |= (byte)(obj.reserved << 3);

            binWriter.Write(val);
            binWriter.Write(obj.Reserved2);
        }

        //OBJHeader header
        private void ExportOBJhead(BinaryWriter binWriter, OBJhead head)
        {
            // Writes the object header: count, type, id, flag word, the anchor coordinates and
            // cbMacro, then a zero word.
            binWriter.Write((uint)(head.cObj));
            binWriter.Write(head.OT);
            binWriter.Write(head.id);
            ExportOBJ_grbit(binWriter, head.grbit);
            binWriter.Write((ushort)(head.colL));
            binWriter.Write(head.dxL);
            binWriter.Write((ushort)(head.rwT));
            binWriter.Write(head.dyT);
            binWriter.Write((ushort)(head.colR));
            binWriter.Write(head.dxR);
            binWriter.Write((ushort)(head.rwB));
            binWriter.Write(head.dyB);
            binWriter.Write(head.cbMacro);
            binWriter.Write((ushort)0);
        }

        // Output object info(property)
        private void ExportOBJ_grbit(BinaryWriter binWriter, OBJ_grbit grbit)
        {
            // Sets bits 0x01, 0x02, 0x04, 0x10, 0x80, 0x100, 0x200 and 0x400 from fSel, fAutoSize,
            // fMove, fLocked, fGrouped, fHidden, fVisible and fPrint. Bits 0x08, 0x20 and 0x40 are
            // always cleared, and the final mask keeps only the low 11 bits.
            ushort val = 0;

            if (grbit.fSel)
            {
                val |= 0x01;
            }
            else
            {
                val &= 0xfffe;
            }

            if (grbit.fAutoSize)
            {
                val |= 0x02;
            }
            else
            {
                val &= 0xfffd;
            }

            if (grbit.fMove)
            {
                val |= 0x04;
            }
            else
            {
                val &= 0xfffb;
            }

            val &= 0xfff7;

            if (grbit.fLocked)
            {
                val |= 0x0010;
            }
            else
            {
                val &= 0x0FFE;
            }

            val &= 0xffdf;

            val &= 0xffbf;

            if (grbit.fGrouped)
            {
                val |= 0x0080;
            }
            else
            {
                val &= 0xff7f;
            }

            if (grbit.fHidden)
            {
                val |= 0x0100;
            }
            else
            {
                val &= 0xfeff;
            }

            if (grbit.fVisible)
            {
                val |= 0x0200;
            }
            else
            {
                val &= 0xfdff;
            }

            if (grbit.fPrint)
            {
                val |= 0x0400;
            }
            else
            {
                val &= 0xfBff;
            }

            val &= 0x07ff;

            binWriter.Write(val);
        }

        /// <summary>
        /// Sets line.head.cObj and line.head.id to objectNumber, then writes an OBJ record of 42
        /// data bytes: the header, a 4-byte zero and the line tail.
        /// </summary>
        private void ExportOBJ_line(BinaryWriter binWriter, OBJ_line line, uint objectNumber)
        {
            ushort rec = (ushort)BiffRecordID.OBJ;

            ushort id = (ushort)objectNumber;

            line.head.cObj = objectNumber;
            line.head.id = id;

            ushort cbString = 42;

            binWriter.Write(rec);
            binWriter.Write(cbString);

            ExportOBJhead(binWriter, line.head);

            binWriter.Write(0);
            ExportOBJlinetail(binWriter, line.tail);
        }

        /// <summary>
        /// Builds the image's shape options in memory and stores them in image.MsofbtOPT: a header,
        /// the simple properties, then complex data (a blip name and an optional hyperlink). The
        /// header's count and length are rewritten at the end. count starts at 2 for the blip
        /// reference and the name, and each optional property adds one.
        /// </summary>
        private void MakeMsofbtOPT(OBJImage image, uint cnt)
        {
            MemoryStream mStreamTemp = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(mStreamTemp, Encoding.Unicode);

            // The header sits at position 0 of the fresh stream and is rewritten there once the
            // total length is known.
            int chgOffsetOfSumFopt = (int)writer.Seek(0, System.IO.SeekOrigin.Current);

            uint count = 2; // the blip and the blip name are always written
            MSOFBH hd = new MSOFBH();
            hd.ver = 0x3;
            hd.fbt = 0XF00B;
            // the header is patched once all properties are written
            ExportMSOFBH(writer, hd);

            // now supplying the parameters one by one.
            FOPTE fOPTE = new FOPTE();
            if (image.CropFromTop != 0)
            {
                fOPTE.pid = 0x0100;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                // A non-zero crop value goes through CreateFixedPoint and is stored as the
                // resulting 32-bit value; a zero crop adds no property.
                fOPTE.op = BitConverter.ToUInt32(SpreadUtility.CreateFixedPoint(image.CropFromTop), 0);
                ExportFOPTE(writer, fOPTE);
                count++;
            }
            if (image.CropFromBottom != 0)
            {
                fOPTE.pid = 0x0101;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                fOPTE.op = BitConverter.ToUInt32(SpreadUtility.CreateFixedPoint(image.CropFromBottom), 0);
                ExportFOPTE(writer, fOPTE);
                count++;
            }
            if (image.CropFromLeft != 0)
            {
                fOPTE.pid = 0x0102;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                fOPTE.op = BitConverter.ToUInt32(SpreadUtility.CreateFixedPoint(image.CropFromLeft), 0);
                ExportFOPTE(writer, fOPTE);
                count++;
            }
            if (image.CropFromRight != 0)
            {
                fOPTE.pid = 0x0103;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                fOPTE.op = BitConverter.ToUInt32(SpreadUtility.CreateFixedPoint(image.CropFromRight), 0);
                ExportFOPTE(writer, fOPTE);
                count++;
            }
            fOPTE.pid = 0x0104;
            fOPTE.fComplex = false;
            fOPTE.fBid = true;
            // cnt is the 1-based blip number from mapCRC, which links the shape to its FBSE in the
            // drawing group.
            fOPTE.op = cnt;
            ExportFOPTE(writer, fOPTE);

            // The name property's value is the UTF-16 byte count including the trailing zero, 16
            // bytes for these 8 characters. The bytes themselves follow the simple properties.
            string st = "PNGTEST\0";
            fOPTE.pid = 0x0105;
            fOPTE.fBid = true;
            fOPTE.fComplex = true;
            fOPTE.op = (uint)(Encoding.Unicode.GetByteCount(st));
            ExportFOPTE(writer, fOPTE);

            #region fill options
            // When fls is 1, three fill properties are added, with the fill colour taken from
            // biff8backcolor.
            if (image.tail.fls == 1)
            {
                fOPTE.pid = 0x0180;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                fOPTE.op = 0;
                ExportFOPTE(writer, fOPTE);
                count++;

                fOPTE.pid = 0x0181;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                // the fill color of this object
                fOPTE.op = image.biff8backcolor.val;
                ExportFOPTE(writer, fOPTE);
                count++;

                fOPTE.pid = 0x01BF;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                {
                    // The value holds 16 in both 16-bit halves, giving 0x00100010.
                    byte[] b = new byte[4];
                    byte[] a = BitConverter.GetBytes((Int16)(16));
                    a.CopyTo(b, 0);
                    a.CopyTo(b, 2);
                    fOPTE.op = BitConverter.ToUInt32(b, 0);
                }
                ExportFOPTE(writer, fOPTE);
                count++;
            }

            // line options
            if (image.LineWidth > 0)
            {
                fOPTE.pid = 0x01C0;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                fOPTE.op = image.biff8linecolor.val;
                ExportFOPTE(writer, fOPTE);
                count++;

                fOPTE.pid = 0x01C4;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                fOPTE.op = 0;
                ExportFOPTE(writer, fOPTE);
                count++;

                fOPTE.pid = 0x01CB;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;

                // LineWidth is divided by 96, multiplied by EMUS_PER_INCH and truncated to uint: a
                // width of 2 gives 2/96 of EMUS_PER_INCH.
                fOPTE.op = (uint)((image.LineWidth / 96f) * SpreadUtility.EMUS_PER_INCH); // Width of line
                ExportFOPTE(writer, fOPTE);
                count++;

                fOPTE.pid = 0x01CE;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                fOPTE.op = (uint)image.biff8linestyle;
                ExportFOPTE(writer, fOPTE);
                count++;

                fOPTE.pid = 0x01FF;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                {
                    byte[] temp = new byte[4];
                    // The value holds 24 in both 16-bit halves, giving 0x00180018.
                    byte[] itemp = BitConverter.GetBytes((Int16)(24));
                    itemp.CopyTo(temp, 0);
                    itemp.CopyTo(temp, 2);
                    fOPTE.op = BitConverter.ToUInt32(temp, 0);
                }
                ExportFOPTE(writer, fOPTE);
                count++;
            }
            #endregion

            #region Add Hyperlink attribute
            string sHyperlink = image.m_hyperlink;

            if (sHyperlink.Length > 0)
            {
                fOPTE.pid = 0x382;
                fOPTE.fBid = true;
                fOPTE.fComplex = true;

                // The value is the length of the complex hyperlink data: the 40-byte prefix, a
                // 4-byte length, and the UTF-16 text with a trailing zero, so 2 × length + 46. A
                // 10-character link gives 66.
                fOPTE.op = (uint)((sHyperlink.Length) * 2 + 46);
                ExportFOPTE(writer, fOPTE);
                count++;
            }

            if (sHyperlink.Length > 0)
            {
                fOPTE = new FOPTE();
                fOPTE.pid = 959;
                fOPTE.fBid = false;
                fOPTE.fComplex = false;
                fOPTE.op = 0x80008;
                ExportFOPTE(writer, fOPTE);
                count++;
            }
            #endregion

            // Complex data follows all simple entries, in the order of their entries: the name
            // first, then the hyperlink data.
            writer.Write(Encoding.Unicode.GetBytes(st));

            #region output the hyperlink address
            if (sHyperlink.Length > 0)
            {
                writer.Write(Excel_Hyperlink_Magic);
                sHyperlink += '\x0000';

                // The length written includes the zero character just appended.
                writer.Write(sHyperlink.Length * 2);
                writer.Write(Encoding.Unicode.GetBytes(sHyperlink));
            }
            #endregion

            int tCurOffset = (int)writer.Seek(0, System.IO.SeekOrigin.Current);
            // cbLength excludes the 8-byte header, and inst holds the number of property entries
            // counted above.
            hd.cbLength = (uint)(tCurOffset - 8);
            hd.inst = (ushort)count;
            writer.Seek(chgOffsetOfSumFopt, System.IO.SeekOrigin.Begin);
            ExportMSOFBH(writer, hd);

            image.MsofbtOPT = mStreamTemp.ToArray();

            writer.Close();
        }

        /// <summary>
        /// Builds the line's shape options: eight properties that are always written, plus optional
        /// style, dash and arrowhead properties counted into hd.inst. It then rewrites the header
        /// and stores the bytes and the total size on the line.
        /// </summary>
        private void MakeMsofbtOPT(OBJ_line line)
        {
            MemoryStream mStreamTemp = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(mStreamTemp);

            long chgOffsetOfSumFopt = writer.Seek(0, System.IO.SeekOrigin.Current);

            MSOFBH hd = new MSOFBH();

            // eight properties are always written, the optional ones are counted below
            hd.ver = 3;
            hd.inst = 8;
            hd.fbt = 0XF00B;
            // the header is patched once all properties are written
            ExportMSOFBH(writer, hd);

            // now supply parameters one by one.
            FOPTE fOPTE;

            fOPTE = new FOPTE();
            fOPTE.pid = 191;
            fOPTE.op = 0x80008;
            ExportFOPTE(writer, fOPTE);

            fOPTE = new FOPTE();
            fOPTE.pid = 324;
            fOPTE.op = 0X4;
            ExportFOPTE(writer, fOPTE);

            fOPTE = new FOPTE();
            fOPTE.pid = (ushort)(383);
            fOPTE.op = 0X10000;
            ExportFOPTE(writer, fOPTE);

            fOPTE = new FOPTE();
            fOPTE.pid = (ushort)(447);
            fOPTE.op = 0x110000;
            ExportFOPTE(writer, fOPTE);

            // [line color]
            fOPTE = new FOPTE();
            fOPTE.pid = (ushort)(448);
            fOPTE.op = (uint)line.biff8linecolor;
            ExportFOPTE(writer, fOPTE);

            #region [line_thickness]
            fOPTE = new FOPTE();
            fOPTE.pid = (ushort)(459);
            fOPTE.op = (uint)(line.biff8lineweight * SpreadUtility.EMUS_PER_POINT);
            ExportFOPTE(writer, fOPTE);
            #endregion

            // [line_style]
            int linestyle = line.biff8linestyle;
            // Styles 0 and 12 add no style property. Style 11 writes the value 2 and adds a second
            // property, 471, with value 0. Any other style is written as its own value.
            switch (linestyle)
            {
                case 0:
                case 12:
                    {
                        break;
                    }
                default:
                    {
                        fOPTE = new FOPTE();
                        fOPTE.pid = (ushort)(462);
                        if (linestyle == 11)
                        {
                            fOPTE.op = 2;
                        }
                        else
                        {
                            fOPTE.op = (uint)linestyle;
                        }
                        ExportFOPTE(writer, fOPTE);
                        hd.inst++;
                        break;
                    }
            }
            if (linestyle == 11)
            {
                fOPTE = new FOPTE();
                fOPTE.pid = (ushort)(471);
                fOPTE.op = 0;
                ExportFOPTE(writer, fOPTE);
                hd.inst++;
            }

            // [arrow heads]
            if (line.hasstartAH())
            {
                // A start arrowhead adds style, width and length (three entries) and an end
                // arrowhead another three. A line with both arrowheads and style 0 therefore has 8
                // + 6 = 14 entries.
                fOPTE = new FOPTE();
                fOPTE.pid = (ushort)(464);
                fOPTE.op = line.ah.startstyle;
                ExportFOPTE(writer, fOPTE);
                hd.inst++;
            }

            if (line.hasendAH())
            {
                fOPTE = new FOPTE();
                fOPTE.pid = (ushort)(465);
                fOPTE.op = line.ah.endstyle;
                ExportFOPTE(writer, fOPTE);
                hd.inst++;
            }

            if (line.hasstartAH())
            {
                fOPTE = new FOPTE();
                fOPTE.pid = (ushort)(466);
                fOPTE.op = line.ah.startwidth;
                ExportFOPTE(writer, fOPTE);
                hd.inst++;

                fOPTE = new FOPTE();
                fOPTE.pid = (ushort)(467);
                fOPTE.op = line.ah.startlength;
                ExportFOPTE(writer, fOPTE);
                hd.inst++;
            }
            if (line.hasendAH())
            {
                fOPTE = new FOPTE();
                fOPTE.pid = (ushort)(468);
                fOPTE.op = line.ah.endwidth;
                ExportFOPTE(writer, fOPTE);
                hd.inst++;

                fOPTE = new FOPTE();
                fOPTE.pid = (ushort)(469);
                fOPTE.op = line.ah.endlength;
                ExportFOPTE(writer, fOPTE);
                hd.inst++;
            }

            fOPTE = new FOPTE();
            fOPTE.pid = (ushort)(511);
            fOPTE.op = 0X180018;
            ExportFOPTE(writer, fOPTE);

            fOPTE = new FOPTE();
            fOPTE.pid = (ushort)(959);
            fOPTE.op = 0x80000;
            ExportFOPTE(writer, fOPTE);

            // MsofbtOPTSize is the full size including the header. It is read before seeking back,
            // because the header's length field is derived from it.
            line.MsofbtOPTSize = (int)writer.Seek(0, System.IO.SeekOrigin.Current);
            writer.Seek((int)chgOffsetOfSumFopt, System.IO.SeekOrigin.Begin);

            hd.cbLength = (uint)(line.MsofbtOPTSize - 8);
            ExportMSOFBH(writer, hd);

            line.MsofbtOPT = mStreamTemp.ToArray();

            writer.Close();
        }

        /// <summary>
        /// Writes the Xls95 line tail: colour, style, weight, auto flag, end style and quadrant,
        /// then a zero byte.
        /// </summary>
        private void ExportOBJlinetail(BinaryWriter binWriter, OBJlinetail obj)
        {
            binWriter.Write(obj.icv);
            binWriter.Write(obj.lns);
            binWriter.Write(obj.lnw);
            binWriter.Write(obj.fAuto);
            binWriter.Write(obj.es);
            binWriter.Write(obj.iqu);
            binWriter.Write((byte)0);
        }

        /// <summary>
        /// Writes an Xls95 picture: an OBJ record with a 60-byte layout built from the image's
        /// anchor, then the picture converted to WMF. The WMF is wrapped in a short header and
        /// trailer and written as BITMAP data continued in CONTINUE records.
        /// </summary>
        private void ExportOBJImage(BinaryWriter binWriter, OBJImage oImage, uint objectNumber, ushort objectID)
        {
            BiffRecordID rec = BiffRecordID.OBJ;
            binWriter.Write((ushort)(int)rec);

            const ushort cb = 60;
            binWriter.Write(cb);

            binWriter.Write(objectNumber);
            binWriter.Write((ushort)(8));
            binWriter.Write(objectID);

            // Both option bytes after the object id are written as 0x06.
            byte objFlags = 0x00;
            objFlags |= 0x02; // fac
            objFlags |= 0x04; // fci
            binWriter.Write(objFlags);

            objFlags = 0x00;
            objFlags |= 0x02;   // fac
            objFlags |= 0x04;   // fci

            binWriter.Write(objFlags);
            binWriter.Write((ushort)(oImage.head.colL));
            binWriter.Write(oImage.head.dxL);
            binWriter.Write((ushort)(oImage.head.rwT));
            binWriter.Write(oImage.head.dyT);
            binWriter.Write((ushort)(oImage.head.colR));
            binWriter.Write(oImage.head.dxR);
            binWriter.Write((ushort)(oImage.head.rwB));
            binWriter.Write(oImage.head.dyB);
            binWriter.Write((ushort)(0));

            byte[] tmp = new byte[6];
            binWriter.Write(tmp);

            binWriter.Write((byte)(0x0));            // [6]
            binWriter.Write((byte)(0));              // [7]
            binWriter.Write((byte)(0));              // [8]
            binWriter.Write((byte)(0));              // [9]
            binWriter.Write((byte)(0));              // [10]
            binWriter.Write((byte)(0));              // [11]
            binWriter.Write((byte)(0));              // [12]
            binWriter.Write((byte)(0));              // [13]
            binWriter.Write((ushort)(0x0));	 // [14][15]

            {
                const int cFunctionCode = 0x0002;
                binWriter.Write((ushort)(cFunctionCode));
            }

            const uint pictureOptions = (uint)0x00400552;
            binWriter.Write(pictureOptions);

            binWriter.Write((ushort)(0x0));
            binWriter.Write((ushort)(0x0));
            binWriter.Write((ushort)(0x100));
            binWriter.Write((uint)(0x0));

            // OriginalImageObject is converted when present. Otherwise the stored pmf bytes are
            // decoded into an Image, which is disposed after conversion.
            byte[] pmfData;

            // export with converting to the wmf format
            if (oImage.OriginalImageObject != null)
            {
                pmfData = MetafileSaver.UnmanagedWmfFromImage(oImage.OriginalImageObject);
            }
            else
            {
                using (Image img = Image.FromStream(new MemoryStream(oImage.pmf)))
                {
                    pmfData = MetafileSaver.UnmanagedWmfFromImage(img);
                }
            }

            // Nothing follows the OBJ record when the conversion returns no bytes.
            if (pmfData.Length > 0) // only WMF REC EXPORTED HERE
            {
                MemoryStream BM = new MemoryStream();
                BinaryWriter bufWriter = new BinaryWriter(BM);

                bufWriter.Write((ushort)2);
                bufWriter.Write((ushort)1);
                // The length field is the metafile byte count plus 16, so 1000 metafile bytes give
                // 1016.
                bufWriter.Write((uint)(pmfData.Length + 8 + 8));
                bufWriter.Write((ushort)8);
                bufWriter.Write((ushort)0x59B);
                bufWriter.Write((ushort)0x565);
                bufWriter.Write((ushort)0);

                bufWriter.Write(pmfData);

                pmfData = null;

                bufWriter.Write(0);
                bufWriter.Write(0x0083001C);

                byte[] mempicData = BM.ToArray();

                bufWriter.Close();
                BM = null;

                int cleft = mempicData.Length;

                // The first chunk carries up to 2076 bytes under the BITMAP ID, and later chunks
                // up to 2068 under CONTINUE: 5000 bytes go out as 2076, 2068 and 856.
                int maxContBlock = 2076;
                int docContOffset = 0;

                BiffRecordID tempRecIDcont = BiffRecordID.BITMAP;	// 7f

                do
                {
                    maxContBlock = Math.Min(maxContBlock, cleft);

                    binWriter.Write((ushort)((int)tempRecIDcont));
                    binWriter.Write((ushort)maxContBlock);
                    binWriter.Write(mempicData, docContOffset, maxContBlock);

                    docContOffset = docContOffset + maxContBlock;
                    cleft = cleft - maxContBlock;

                    if (cleft == 0)
                    {
                        break;
                    }

                    tempRecIDcont = BiffRecordID.CONTINUE;  // 3c

                    maxContBlock = 2068;

                } while (true);
            }
        }     // end of 'ExportOBJImage'     

        /// <summary>
        /// Writes a tail of constant layout in which only the background, foreground and line
        /// colours come from obj.
        /// </summary>
        private void ExportOBJmetafiletail(BinaryWriter binWriter, OBJmetafiletail obj)
        {
            binWriter.Write(obj.icvBack);
            binWriter.Write(obj.icvFore);
            binWriter.Write((byte)1);
            binWriter.Write((byte)1);
            binWriter.Write(obj.icv);
            binWriter.Write((byte)0);
            binWriter.Write((byte)0);
            binWriter.Write((byte)1);
            binWriter.Write((ushort)(0x0));
            binWriter.Write((ushort)0x02);
            binWriter.Write((uint)(0x00400552));
            binWriter.Write((uint)0);
            binWriter.Write((ushort)0);
            binWriter.Write((ushort)1);
            binWriter.Write((uint)0);
        }
        #endregion

        #endregion
    }
}
