namespace GrapeCity.SpreadBuilder
{
	using CompoundDocument;
	using SpreadBuilder.Cells;
	using SpreadBuilder.Imaging;
	using SpreadBuilder.Printing;
	using SpreadBuilder.Style;
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Text;

	/// <summary>
	/// Export Workbbook to biff file
	/// </summary>
	internal sealed class BiffExport : IExport
	{
		static readonly byte[] Excel_Hyperlink_Magic = new byte[] {
			0xD0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11, 0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B,
			0x02, 0x00, 0x00, 0x00, 0x03, 0x00, 0x00, 0x00, 0xE0, 0xC9, 0xEA, 0x79, 0xF9, 0xBA, 0xCE, 0x11,
			0x8C, 0x82, 0x00, 0xAA, 0x00, 0x4B, 0xA9, 0x0B
		};

		static readonly ushort HYPERLINK_DATALEN = 0x34;

		internal static readonly byte[] excel_hyperlink_serialGUID = new byte[]
		{
			0x79, 0x58, 0x81, 0xF4, 0x3B, 0x1D, 0x7F, 0x48,
			0xAF, 0x2C, 0x82, 0x5D, 0xC4, 0x85, 0x27, 0x63,
		};

		internal static readonly byte[] excel_hyperlink_serialVersion = new byte[]
		{
			0x00, 0x00, 0x00, 0x00,
		};

		internal static readonly byte[] excel_hyperlink_uriFlags = new byte[]
		{
			0xA5, 0xAB, 0x00, 0x00,
		};

		private Workbook _workbook = null;

		/// <summary>
		/// BIFF FileFormat Version, Could be Excel 97(Biff8)--FileFormat.Xls, or Excel 95(Biff5)--FileFormat.Xls95
		/// </summary>
		private FileFormat _fileFormat = 0;

		/// <summary>
		/// [Index to XF][Old XF index]->Val to find what the index is in XFRecord for one certain Cell
		/// </summary>
		private ushort[] _uniqueXFIndexList = null;

		/// <summary>
		///  ICV in BIFF
		//  the Color Index comes from (ICV + 8) map to the color entry in Color Name-Value Pair above
		/// </summary>
		private ushort[] _colorTranslationTable = null;

		/// <summary>
		/// Initialize properties in the class
		/// </summary>
		/// <param name="workbook"></param>
		private void Init(Workbook workbook)
		{
			// Only the two BIFF variants are supported. Anything else fails before any output is
			// started.
			if (workbook.FileFormat != FileFormat.Xls && workbook.FileFormat != FileFormat.Xls95)
				throw new VersionNotImplementedException(Resources.BIFFVERSIONNOTYETIMPL);
			_workbook = workbook;
			_fileFormat = workbook.FileFormat;
			_uniqueXFIndexList = workbook.UniqueXfIndexList;
			_colorTranslationTable = workbook.ColorTranslationTable;
		}

		#region Public Members for IExport
		/// <summary>
		/// Export Assembled Workbook to a Biff file
		/// </summary>
		/// <param name="workbook"></param>
		/// <param name="path"></param>
		public void Export(Workbook workbook, string path)
		{
			this.Init(workbook);
			// Relative paths are resolved against the current directory.
			if (!Path.IsPathRooted(path))
				path = Path.GetFullPath(path);
			// FileMode.Create overwrites an existing file, and FileShare.Read lets other readers
			// open it while it is being written.
			using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				this.Export(workbook, fs);
			}
		}

		/// <summary>
		/// Export Assembled Workbook to a stream
		/// </summary>
		/// <param name="workbook">Workbook</param>
		/// <param name="outputStream">File stream to save the Workbook</param>
		public void Export(Workbook workbook, System.IO.Stream outputStream)
		{
			this.Init(workbook);

			IStorage stg = Storage.CreateStorage(StorageType.Managed);

			using (stg)
			{
				this.ExportCore(stg);

				stg.WriteToStream(outputStream);
			}
		}

		#endregion



		private void ExportCore(IStorage stg)
		{
			string sWorkbookStreamName = @"Workbook";
			// The stream name differs by format: "Book" for BIFF5 and "Workbook" for BIFF8.
			if (_fileFormat == FileFormat.Xls95)
				sWorkbookStreamName = @"Book";

			// leaveOpen is true, so disposing the writer leaves the stream owned by the storage,
			// which writes it out afterwards.
			using (BinaryWriter binWriter = new BinaryWriter(stg.CreateStream(sWorkbookStreamName), Encoding.Unicode, true))
			{
				this.ExportCore2(binWriter);
			}
		}

		private void ExportCore2(BinaryWriter binWriter)
		{
			byte[] salt;

			try
			{
				// The salt comes out of the FILEPASS record written inside the globals and is
				// needed later by the encryption pass.
				this.ExportWorkBookGlobals(binWriter, out salt);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWRITINGWORKBOOKGLOBALS, e.Message), e);
			}

			try
			{
				this.ExportWorksheets(binWriter);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRRORWRITINGSHEETSCOLLECTION, e.Message), e);
			}

			string sWritePassword = _workbook.Security.Password;
			// Encryption runs only after the whole stream, globals and all sheets, has been
			// written and patched, because it works on the finished record stream.
			if (_fileFormat == FileFormat.Xls && false == string.IsNullOrEmpty(sWritePassword))
			{
				Biff8RC4Encryption biff8Encryption = new Biff8RC4Encryption(binWriter, sWritePassword, salt);
				biff8Encryption.EncryptionBiff8Stream();
			}
		}

		/// <summary>
		/// Export a BOF BIFF block to BIFF file
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="bofType"></param>
		/// <param name="fileVersion"></param>
		private static void ExportBOF(BinaryWriter binWriter, BofTypes bofType, FileFormat fileVersion)
		{
			try
			{
				switch (bofType)
				{
					case BofTypes.VBMODULE:
					case BofTypes.CHART:
					case BofTypes.MACROSHEET:
					case BofTypes.WORKSPACEFILE:
						throw new System.NotImplementedException(string.Format(Resources.BOFTYPENOTSUPPORTED, bofType.ToString()));
					case BofTypes.WORKBOOKGLOBALS:
					case BofTypes.WORKSHEET:
					default:
						// record type
						ushort sid = 0x809;

						// record length
						ushort reclen = 0x10;
						if (fileVersion == FileFormat.Xls95)
							reclen = 0x08;

						// fill the stream
						binWriter.Write(sid);
						binWriter.Write(reclen);

						if (fileVersion == FileFormat.Xls)
							binWriter.Write((short)0x0600);
						else if (fileVersion == FileFormat.Xls95)
							binWriter.Write((short)0x0500);
						else
							throw new VersionNotImplementedException(string.Format(Resources.BEGINNINGOFFILENOTSUPPORTED, fileVersion.ToString()));

						// BIFF substream
						ushort substream = (ushort)bofType;
						binWriter.Write(substream);

						// buildId
						ushort buildId;
						if (fileVersion == FileFormat.Xls95)
							buildId = 0x1333;
						else if (fileVersion == FileFormat.Xls)
							buildId = 0x10D3;
						else
							buildId = 0x10D3;

						binWriter.Write(buildId);

						// buildYear
						ushort buildYear;
						if (fileVersion == FileFormat.Xls95)
							buildYear = 0x07CA;
						else if (fileVersion == FileFormat.Xls)
							buildYear = 0x07CD;
						else
							buildYear = 0x07CD;

						binWriter.Write(buildYear);

						// fileHistoryFlags and lowestBiff only for Xls,Biff8
						if (fileVersion != FileFormat.Xls95)
						{
							uint fileHistoryFlags = 0x0;
							binWriter.Write(fileHistoryFlags);
							uint lowestBiff = 0x600;
							binWriter.Write(lowestBiff);
						}
						break;
				}

			}
			catch (Exception e)
			{
				throw new IOException(Resources.UNEXPECTEDERRORBOFRECORD, e);
			}
		}

		/// <summary>
		/// Export the EOF BIFF record
		/// </summary>
		/// <param name="binWriter"></param>
		static void ExportEOF(BinaryWriter binWriter)
		{
			binWriter.Write(new Byte[] { 0x0A, 0x00, 0x00, 0x00 });
		}

		/// <summary>
		/// Export the BIFF record of workbook globals to the binary format file.
		/// </summary>
		/// <param name="binWriter"></param>
		private void ExportWorkBookGlobals(BinaryWriter binWriter, out byte[] salt)
		{
			// This position serves as the base for the DBCell offsets that ExportSheetData patches
			// into each INDEX record, so it must be read before anything in the globals is
			// written.
			_workbook.WorkBookGlobalsBOFOffset = binWriter.Seek(0, SeekOrigin.Current);

			// BOF WorkBookGlobals
			try
			{
				ExportBOF(binWriter, BofTypes.WORKBOOKGLOBALS, _fileFormat);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSBOF, e.Message), e);
			}


			// FilePass
			try
			{
				this.ExportFilePass(binWriter, _workbook.Security.Password, out salt);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKFILEPASS, e.Message), e);
			}

			// WriteAccess
			try
			{
				this.ExportWRITEACCESS(binWriter, _workbook.Author);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSACCESSRECORD, e.Message), e);
			}


			// FileSharing
			try
			{
				ExportFileSharing(binWriter,
								  _workbook.Security.WritePassword,
								  _workbook.Security.ReadOnlyRecommended,
								  _workbook.Security.ProtectedBy);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKFILESHARING, e.Message), e);
			}

			// CodePage
			try
			{
				ExportCODEPAGE(binWriter);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSCODEPAGE, e.Message), e);
			}

			// DSF
			try
			{
				this.ExportDSF(binWriter, _workbook.WriteDoubleStreamFileRec);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSDSF, e.Message), e);
			}

			// WriteTab
			try
			{
				this.ExportTABID(binWriter, _workbook.Sheets.Count);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSTABID, e.Message), e);
			}

			// WindowProtect
			try
			{
				this.ExportWINDOWPROTECT(binWriter, _workbook.ProtectWorkbookWindows);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALWINDOWPROTECT, e.Message), e);
			}

			// Protect
			try
			{
				this.ExportPROTECT(binWriter, _workbook.ProtectWorkBookStructure);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALPROTECT, e.Message), e);
			}

			// Password
			if (_workbook.ProtectWorkbookWindows || _workbook.ProtectWorkBookStructure)
			{
				try
				{
					this.ExportPassword(binWriter, _workbook.ProtectWorkbookPassword);
				}
				catch (Exception e)
				{
					throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALPASSWORD, e.Message), e);
				}
			}

			// Window1
			try
			{
				ExportWINDOW1(binWriter, _workbook.Sheets);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALWINDOW1, e.Message), e);
			}


			// FONT
			try
			{
				ExportFonts(binWriter, _workbook.m_fonts);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALFONTRECORDS, e.Message), e);
			}

			// FORMAT
			try
			{
				ExportNumberFormats(binWriter, _workbook.m_formats);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALFORMAT, e.Message), e);
			}

			// XF
			try
			{
				ExportXFRecords(binWriter, _workbook.XFRecords);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALXF, e.Message), e);
			}

			// Style
			try
			{
				ExportExcelBuiltInStyles(binWriter, _workbook.GetBuiltInStyles());
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSTYLE, e.Message), e);
			}

			// PALETTE
			try
			{
				ExportPALETTE(binWriter, _workbook.m_paletteColors);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALSTYLE, e.Message), e);
			}

			// BoundSheet
			try
			{
				this.ExportBOUNDSHEET(binWriter);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALBOUNDSHEET, e.Message), e);
			}


			// Shared String Table
			try
			{
				ExportSharedStrings(binWriter, _workbook.SharedStrings);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(Resources.ERRORWRITINGSHAREDSTRINGTABLE, e);
			}

			if (_fileFormat == FileFormat.Xls)
			{
				//clear mapCRC after use
				_workbook.mapCRC.Clear();

				//only save the MSODRAWINGGROUP must exist record when sheets  lines&metafiles are exist
				if (_workbook.GetSheetslinemetaCount() != 0)
				{
					// MSODRAWINGGROUP
					ExportMSODRAWINGGROUP(binWriter);
				}
			}

			// EOF
			try
			{
				ExportEOF(binWriter);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.ERRORWORKBOOKGLOBALEOF, e.Message), e);
			}
		}

		private void ExportPassword(BinaryWriter binWriter, string p)
		{
			if (string.IsNullOrEmpty(p))
				return;

			binWriter.Write((ushort)0x13);
			binWriter.Write((ushort)0x02);
			binWriter.Write(XORObfuscation.CreatePasswordVerifier1(p));
		}

		/// <summary>
		/// Export the Bound Sheet Section
		/// </summary>
		/// <param name="binWriter"></param>
		private void ExportBOUNDSHEET(BinaryWriter binWriter)
		{
            if (_workbook.Sheets.Count > 0)
            {
                ushort sid = 0x85;
                ushort reclen = 0x0;
                string sheetName = "";
                int boundSheetOffsetPosition = 0;

                foreach (DDSheet sheet in _workbook.Sheets)
                {
                    sheetName = sheet.Name;

                    // The name length is stored in one byte, so names are cut to 255 characters.
                    if (sheetName.Length > 255)
                        sheetName = sheetName.Substring(0, 255);
                    byte[] bytes;
                    if (_fileFormat == FileFormat.Xls95)
                    {
                        bytes = Encoding.ASCII.GetBytes(sheetName);
                        // BIFF5 has 4 bytes of offset, 2 of visibility and 1 length byte, plus 1
                        // byte per ASCII character.
                        reclen = (ushort)(7 + bytes.Length);
                    }
                    else
                    {
                        bytes = Encoding.Unicode.GetBytes(sheetName);
                        // BIFF8 adds a flag byte and uses 2 bytes per character. A 6-character
                        // name gives 8 + 12 = 20.
                        reclen = (ushort)(8 + bytes.Length);
                    }

                    binWriter.Write(sid);
                    binWriter.Write(reclen);


                    // Remember where the 4-byte sheet position field starts. Its real value is
                    // unknown until the sheet itself is written, so zero goes in for now and
                    // ExportWorksheets patches it later.
                    boundSheetOffsetPosition = (int)binWriter.BaseStream.Seek(0, SeekOrigin.Current);
                    sheet.BoundSheetOffset = boundSheetOffsetPosition;

                    uint sheetOffsetBoundSheetPosition = 0x00000000;
                    binWriter.Write(sheetOffsetBoundSheetPosition);

                    ushort biffSheetVisibility = 0x0000;
                    binWriter.Write(biffSheetVisibility);

                    // The character count is written, not the byte count.
                    binWriter.Write((byte)sheetName.Length);


                    //Only for Xls,Biff8
                    if (_fileFormat != FileFormat.Xls95)
                    {
                        // The 0x01 flag says the name that follows is UTF-16.
                        byte unicodeOptionByte = 0x01;
                        binWriter.Write(unicodeOptionByte);
                    }

                    binWriter.Write(bytes);
                }
            }
		}

		private void ExportWINDOW1(BinaryWriter binWriter, DDSheets sheets)
		{
			// The first selected sheet becomes the active tab. The assert expects at least one
			// selected sheet, otherwise indexing [0] throws.
			IList<int> selectedIndexes = sheets.GetAndInitSelectedIndexes();
			Debug.Assert(selectedIndexes.Count > 0);

			short numActives = (short)selectedIndexes.Count;
			short itabCur = (short)(selectedIndexes[0]);

			ushort sid = (ushort)BiffRecordID.Window1;
			ushort record_len = 0x12;
			ushort xWn = 0x0;
			ushort yWn = 0x0;
			ushort dxWn = 0x2C4C;
			ushort dyWn = 0x1C89;
			ushort grbit = 0x38;
			ushort itabCurVal = (ushort)itabCur;
			ushort itabFirst = (ushort)itabCur;
			ushort cActive = (ushort)numActives;
			ushort itabVal = 0x14E;

			binWriter.Write(sid);
			binWriter.Write(record_len);
			binWriter.Write(xWn);
			binWriter.Write(yWn);
			binWriter.Write(dxWn);
			binWriter.Write(dyWn);
			binWriter.Write(grbit);
			binWriter.Write(itabCurVal);
			binWriter.Write(itabFirst);
			binWriter.Write(cActive);
			binWriter.Write(itabVal);
		}

		/// <summary>
		/// protectWorkBookStructure is bound to ProtectWorkBookStructure that can be set by the API.
		/// </summary>
		/// <param name="binWriter"></param>
		private void ExportPROTECT(BinaryWriter binWriter, bool protectWorkBookStructure)
		{
			if (false == protectWorkBookStructure)
				return;

			ushort sid = 0x12;
			ushort reclen = 0x02;
			ushort fLock = 0x0;

			if (protectWorkBookStructure)
				fLock = 0x01;

			binWriter.Write(sid);
			binWriter.Write(reclen);
			binWriter.Write(fLock);
		}

		void ExportWINDOWPROTECT(BinaryWriter binWriter, bool protectWorkbookWindows)
		{
			//WINDOWPROTECT if protected
			ushort sid = 0x19;
			ushort reclen = 0x02;
			ushort fLockVal = 0x0;

			if (protectWorkbookWindows == true)
				fLockVal = 0x01;
			else
				fLockVal = 0x0;

			binWriter.Write(sid);
			binWriter.Write(reclen);
			binWriter.Write(fLockVal);

		}

		/// <summary>
		/// TabID is the identity of sheets
		/// </summary>
		/// <param name="binWriter"></param>
		private void ExportTABID(BinaryWriter binWriter, int sheetsCount)
		{
            // TABID is only written when there are two or more sheets. Its ids are 0 to n-1, 2
            // bytes each.
            if (sheetsCount > 1)
            {
                ushort sid = 0x013D;
                ushort reclen = (ushort)(0x0002 * sheetsCount);

                binWriter.Write(sid);
                binWriter.Write(reclen);

                for (ushort sheetId = 0x0000; sheetId < sheetsCount; sheetId++)
                {
                    binWriter.Write(sheetId);
                }
            }
		}

		private void ExportDSF(BinaryWriter binWriter, bool writeDoubleStreamFileRec)
		{
			if (writeDoubleStreamFileRec == true)
			{
				ushort sid = 0x161;
				ushort reclen = 0x02;
				ushort fDSF = 0x00;

				binWriter.Write(sid);
				binWriter.Write(reclen);
				binWriter.Write(fDSF);
			}
		}

		private void ExportCODEPAGE(BinaryWriter binWriter)
		{
			ushort sid = 0x42;
			ushort reclen = 0x2;
			binWriter.Write(sid);
			binWriter.Write(reclen);

			// The code page comes from the culture of the machine running the export, so the same
			// workbook can be written with different values on different machines.
			ushort codepage = (ushort)CultureInfo.CurrentCulture.TextInfo.ANSICodePage;
			binWriter.Write(codepage);
		}

		/// <summary>
		/// Export FileSharing Section
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="writePassword"></param>
		/// <param name="readOnlyRecommended"></param>
		private void ExportFileSharing(BinaryWriter binWriter,
										string writePassword,
										bool readOnlyRecommended,
										string protectedBy)
		{
			//FileSharing recommended for Xls, Biff8
			if (_fileFormat != FileFormat.Xls)
				return;

			// The record is only written when there is something to state, either a read-only
			// recommendation or a write password.
			if ((readOnlyRecommended == false) && string.IsNullOrEmpty(writePassword))
				return;

			ushort sid = 0x5B;

			string tmpProtectedByString = string.IsNullOrEmpty(protectedBy) == true ? SpreadUtility.DEFAULT_PROTECTEDBY : protectedBy;
			// The user name is capped at 0x6D characters. The cap, the cchUN field and the
			// Substring below must all agree.
			ushort protectedbyStringLength = (ushort)Math.Min(0x006D, tmpProtectedByString.Length);

			// 4 bytes of flags and verifier, 2 bytes per UTF-16 character, then 2 bytes of cchUN
			// and 1 byte of fDenyBinary. For a 10-character name that is 4 + 20 + 3 = 27.
			ushort reclen = (ushort)(0x04 + protectedbyStringLength * 2 + 0x03);

			binWriter.Write(sid);
			binWriter.Write(reclen);
			binWriter.Write((ushort)(readOnlyRecommended == true ? 0x01 : 0x00)); // fReadOnlyRecommended

			// A zero verifier stands for no write password.
			ushort wResPass = string.IsNullOrEmpty(writePassword) ? (ushort)0 : XORObfuscation.CreatePasswordVerifier1(writePassword);
			binWriter.Write(wResPass);  // wResPass
			binWriter.Write(protectedbyStringLength);  // cchUN

			/* fDenyBinary */
			byte fDenyBinary = 0x01;  // must be 0x01
			binWriter.Write(fDenyBinary);

			if (tmpProtectedByString.Length > 0x006D)
			{
				tmpProtectedByString = tmpProtectedByString.Substring(0, 0x6D);
			}

			byte[] protectedByBytes = System.Text.Encoding.Unicode.GetBytes(tmpProtectedByString);

			binWriter.Write(protectedByBytes);
		}

		/// <summary>
		/// Export the BIFF file WriteAccess Record, just written as default
		/// </summary>
		/// <param name="binWriter"></param>
		private void ExportWRITEACCESS(BinaryWriter binWriter, string author)
		{
			author = string.IsNullOrEmpty(author) ? SpreadUtility.DEFAULT_AUTHOR : author;

			if (_fileFormat == FileFormat.Xls)
			{
				try
				{
					ushort sid = 0x5C;
					ushort reclen = 0x70; // 112 bytes used for the Author's name.

					// The name is a BIFF8 Unicode string (3 header bytes, 2 bytes a character), so
					// 54 characters fit; the rest of the 0x70 bytes is filled with spaces that are
					// not part of the string.
					if (author.Length > 54)
						author = author.Substring(0, 54);
					byte[] body = new byte[0x70];
					for (int i = 0; i < body.Length; i++)
						body[i] = 0x20;
					byte[] name = Biff8StringWriter.GetBiff8UnicodeStringBytes(author);
					Array.Copy(name, body, name.Length);

					binWriter.Write(sid);
					binWriter.Write(reclen);
					binWriter.Write(body);
				}
				catch (Exception e)
				{
					throw new IOException(Resources.ERRORWRITEACCESS, e);
				}

			}
			else if (_fileFormat == FileFormat.Xls95)
			{
				// The BIFF5 body is a 1-byte length followed by 31 characters, 32 bytes in all, so
				// longer names are cut at 31.
				if (author.Length > 31)
					author = author.Substring(0, 31);

				string spaces = "";
				int authorLength = author.Length;
				// Shorter names are padded with spaces so that exactly 31 bytes can be copied
				// below.
				if (authorLength < 31)
				{
					//Should be of 32 chars, the first byte is left for the length, we pad it with spaces                    
					spaces = new string(' ', (31 - authorLength));
				}

				binWriter.Write((ushort)0x5C);
				binWriter.Write((ushort)32);

				// The length byte holds the real name length, not the padded length.
				binWriter.Write((byte)author.Length);
				byte[] bytes = Encoding.ASCII.GetBytes((author + spaces));
				binWriter.Write(bytes, 0, 31);
			}
		}

		/// <summary>
		/// Export the BIFF file FilePass Record
		/// </summary>
		/// <param name="binWriter"></param>
		private void ExportFilePass(BinaryWriter binWriter, string password, out byte[] salt)
		{
			// salt stays null unless a BIFF8 FILEPASS is written. ExportCore2 only encrypts under
			// the same condition, so it never receives a null salt.
			salt = null;

			// Encryption is only written for BIFF8 and only when there is a password.
			if (_fileFormat != FileFormat.Xls || string.IsNullOrEmpty(password))
				return;

			ushort sid = 0x2F;
			ushort reclen = 0x36;
			binWriter.Write(sid);
			binWriter.Write(reclen);

			ushort wEncryptionType = 1;
			binWriter.Write(wEncryptionType);

			// Encryption header inside FilePass
			// EncryptionInfo
			ushort encryptionInfo = 1;
			ushort subType = 1;
			binWriter.Write(encryptionInfo);
			binWriter.Write(subType);

			// prepare the salt for key
			salt = StandardEncryption.GenerateRandomBytes(16);
			// fill the Verifier
			binWriter.Write(salt);
			byte[] encryptedVerifier;
			byte[] encryptedVerifierHash;
			// The verifier is encrypted with the key made from this salt and password, so a reader
			// can check a password without decrypting the rest of the file.
			EncryptionTools.GenerateVerifier(EncryptionTools.GetRC4Key(salt, password, 0), out encryptedVerifier, out encryptedVerifierHash);

			// wirte to stream
			binWriter.Write(encryptedVerifier);
			binWriter.Write(encryptedVerifierHash);
		}

		/// <summary>
		/// Export SST for Xls
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="sharedStrings"></param>
		private void ExportSst(BinaryWriter binWriter, SharedStrings sharedStrings)
		{
			byte[] sBytes = null; //The remaining part of the String that is to be written.
			bool bLastStringWasWritten = false;
			bool bIsFirstContinueRecord = true;

			// Staging buffer for one SST or CONTINUE body. Text is collected here first so the
			// record length can be written before the data.
			System.IO.MemoryStream outboundSSTData = new System.IO.MemoryStream(8192 + 35);

			int startHere = 0;
			// The first SST body also carries the two 4-byte counts, so it holds 8 fewer string
			// bytes than later CONTINUE records (8215 versus 8223).
			int recordMaxLength = 8215;

			string sstring = null;
			short charLength = 0;

			// Writing until the end of the list is encountered.
			System.Collections.Specialized.StringEnumerator stringEnu = sharedStrings.Values.GetEnumerator();

			// Initialize: Get the first string
			if (stringEnu.MoveNext())
			{
				sstring = stringEnu.Current;
				charLength = (short)sstring.Length;
				sBytes = System.Text.Encoding.Unicode.GetBytes(sstring);
				startHere = 0;
			}

			//Writing at the the end of the list is encountered as well as if the writing was a part.
			while (!bLastStringWasWritten)
			{
				if ((sBytes != null) && (startHere < sBytes.Length))
				{
					//Writing the Header for a single String Until the the complete string is written.
					if (startHere == 0)
					{
						// New string header: a 16-bit character count (low byte first) and the
						// 0x01 flag, meaning the characters are stored as 2-byte UTF-16.
						outboundSSTData.WriteByte((byte)charLength);
						outboundSSTData.WriteByte((byte)(charLength >> 8));
						outboundSSTData.WriteByte(0x01);
					}
					else
					{
						// A string split across records restarts in the next CONTINUE with only
						// the option byte, with no repeated character count.
						outboundSSTData.WriteByte(0x01);
					}

					// Copy as much of the string as fits in the space left in this record.
					int Length = (int)Math.Min(sBytes.Length - startHere, recordMaxLength - outboundSSTData.Position);
					if (Length > 0)
					{
						// Keep the chunk even so that no UTF-16 character is split between two
						// records.
						if (Length % 2 != 0)
							Length--;
						outboundSSTData.Write(sBytes, startHere, Length);
						startHere += Length;
					}
				}


				bool bIsStringWritten = false;
				if (sBytes == null)
					bIsStringWritten = true;
				else if (startHere == sBytes.Length)
					bIsStringWritten = true;

				if (bIsStringWritten)
				{
					bLastStringWasWritten = !(stringEnu.MoveNext());   // Read Next String.
					//Within the while loop because store the Strings always in a Unicode form.
					if (!bLastStringWasWritten)
					{
						sstring = stringEnu.Current;
						sBytes = System.Text.Encoding.Unicode.GetBytes(sstring);
						startHere = 0;
						charLength = (short)sstring.Length;
					}
				}

				// Flush when the list is done or fewer than 5 bytes remain. The 5 bytes leave room
				// for the 3-byte header of the next string.
				if (bLastStringWasWritten || (outboundSSTData.Position >= (recordMaxLength - 5)))
				{
					if (bIsFirstContinueRecord)
					{
						//Writing the header for the Continue-Record.
						binWriter.Write((ushort)BiffRecordID.Sst);
						// The SST length is the 8 bytes of the two counts plus the buffered string
						// data.
						binWriter.Write((ushort)(8 + outboundSSTData.Position));
						// The total count and the unique count are both the number of stored
						// strings.
						binWriter.Write(sharedStrings.Values.Count);
						binWriter.Write(sharedStrings.Values.Count);

						//Modifying the Values for the Rest of the Records to be written.
						recordMaxLength = 8223;
						bIsFirstContinueRecord = false;
					}
					else
					{
						binWriter.Write((ushort)BiffRecordID.Continue);
						binWriter.Write((ushort)(outboundSSTData.Position));
					}

					//Use Internal Format of a BinaryWriter to write the wHole stream to the Pasted BinaryWriter.
					Byte[] buffer = outboundSSTData.GetBuffer();
					// GetBuffer is used with Position, so only the bytes written for this record
					// go out, not stale data from earlier, longer records.
					binWriter.Write(buffer, 0, (int)outboundSSTData.Position);

					//Reset the Position of the Stream.
					outboundSSTData.Position = 0;
				}
			}
		}

		/// <summary>
		/// Export the ExtSST for Xls
		/// </summary>
		/// <param name="binWriter"></param>
		private void ExporteExtSst(BinaryWriter binWriter, SharedStrings sharedStrings, long sstStreamPosition)
		{
			binWriter.Write((ushort)BiffRecordID.ExtSst);
			binWriter.Write((ushort)0x0A);
			binWriter.Write((ushort)((sharedStrings.Values.Count)));
			binWriter.Write((int)sstStreamPosition);
			binWriter.Write((ushort)0x0C);
			binWriter.Write((ushort)0x0000);
		}

		/// <summary>
		/// Export Shared String Table BIFf Record
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="sharedStrings"></param>
		void ExportSharedStrings(BinaryWriter binWriter, SharedStrings sharedStrings)
		{
			//Biff7 does not support Shared Strings
			if (_fileFormat == FileFormat.Xls95)
				return;

			// The stream position of the SST start is passed on to the EXTSST record.
			long sstStreamPosition = binWriter.BaseStream.Seek(0, SeekOrigin.Current);

			ExportSst(binWriter, sharedStrings);

			// Export ExtSst
			ExporteExtSst(binWriter, sharedStrings, sstStreamPosition);
		}

		/// <summary>
		/// Only for Biff8
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="styles"></param>
		private void ExportExcelBuiltInStyles(BinaryWriter binWriter, System.Collections.IEnumerable styles)
		{
			foreach (BiffStyle oStyle in styles)
			{
				ushort sid = (ushort)BiffRecordID.Style;
				binWriter.Write(sid);
				ushort record_len = 0x04;
				binWriter.Write(record_len);
				binWriter.Write(oStyle.indexXF);
				binWriter.Write(oStyle.builtInStyleNo);
				binWriter.Write(oStyle.level);
			}
		}

		/// <summary>
		/// Export one XF record
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="xf"></param>
		private void ExportXFRecord8(BinaryWriter binWriter, XFRecord8 xf)
		{
			// write the header and length
			binWriter.Write((ushort)BiffRecordID.XF);

			// length 0x14, 20 bytes
			if (_fileFormat == FileFormat.Xls)
				binWriter.Write((ushort)0x0014);
			else if (_fileFormat == FileFormat.Xls95)
				binWriter.Write((ushort)0x0010);

			// Font reference
			binWriter.Write(xf.fontIndex);
			// index to the format string for the cell
			binWriter.Write(xf.formatIndex);
			// Options Info
			binWriter.Write(xf.off8TwoBytes);	// off8: two bytes containing option flags and indentation:

			if (_fileFormat != FileFormat.Xls95)
			{
				binWriter.Write(xf.off10TwoBytes);  // off10: two bytes containing the index to the "parent cell format"
				binWriter.Write(xf.off12TwoBytes);  // off12: two bytes: Colour for Pattern,right and left border etc.
				binWriter.Write(xf.off14TwoBytes);  // off14: two bytes continued...
				binWriter.Write(xf.off16TwoBytes);  // off16: two bytes: Some More colours(for patterns and border lines)  
				binWriter.Write(xf.off18FourBytes); // off18: four bytes:line sty les and border colour
				binWriter.Write(xf.off22TwoBytes);  // off22: two bytes: patternstyle and background colour
			}
			else
			{
				//biff7 has its own 8-byte part
				ushort reserved;
				//horizontal text alignment mask
				reserved = (ushort)xf.hAlignment;

				ushort off8TwoBytes_biff7 = 0x0000;
				//combine horizontal text alignment mask

				off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 |= reserved);

				//word wrap, biff7
				if (xf.bWrap)
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 | 0x08);
				else
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 & 0xFFF7);

				//vertical text alignment
				reserved = (ushort)(xf.vAlignment);
				// Vertical alignment sits at bits 4 and up, and rotation at bits 8 and up.
				reserved = (ushort)(reserved << 4);
				//combine Vertical text alignment
				off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 | reserved);

				//clear out the 7th bit, merge status.
				off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 & 0xFF7F);

				//BIFF7 can only support 90 rotatin, 180 rotatin, and 270 rotatin.
				reserved = xf.textRotation;
				// BIFF7 has only four rotation codes: 0 → 0, 255 → 1, 90 → 2, 180 → 3. Any other
				// angle is written as 0.
				if (reserved == 0)
					reserved = 0;
				else if (reserved == 255)
					reserved = 1;
				else if (reserved == 180)
					reserved = 3;
				else if (reserved == 90)
					reserved = 2;
				else
					reserved = 0;

				reserved = (ushort)(reserved << 8);
				//combine text rotation
				off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 | reserved);

				//set masks : fAtrNum, fAtrFnt, fAtrAlign, fAtrBorder, fAtrPattern, fAtrLockedHidden
				if (xf.fAtrNum)
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 | 0x0400);
				else
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 & 0xFBFF);

				if (xf.fAtrFnt)
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 | 0x0800);
				else
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 & 0xF7FF);

				if (xf.fAtrAlign)
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 | 0x1000);
				else
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 & 0xEFFF);

				if (xf.fAtrBorder)
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 | 0x2000);
				else
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 & 0xDFFF);

				if (xf.fAtrPattern)
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 | 0x4000);
				else
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 & 0xBFFF);

				if (xf.fAtrLockedHidden)
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 | 0x8000);
				else
					off8TwoBytes_biff7 = (ushort)(off8TwoBytes_biff7 & 0x7FFF);

				binWriter.Write(off8TwoBytes_biff7);

				ushort off12TwoBytes_biff7 = 0x0000;
				reserved = xf.fillForeColor;
				off12TwoBytes_biff7 = (ushort)(off12TwoBytes_biff7 | reserved);

				reserved = xf.fillBackColor;
				// The background colour starts at bit 7, above the 7-bit foreground index.
				reserved = (ushort)(reserved << 7);
				off12TwoBytes_biff7 = (ushort)(off12TwoBytes_biff7 | reserved);

				if (xf.fsxButton)
					off12TwoBytes_biff7 = (ushort)(off12TwoBytes_biff7 | 0x2000);
				else
					off12TwoBytes_biff7 = (ushort)(off12TwoBytes_biff7 & 0xDFFF);

				binWriter.Write(off12TwoBytes_biff7);

				ushort off14TwoBytes_biff7 = 0x0000;
				reserved = xf.fillPattern;
				off14TwoBytes_biff7 = (ushort)(off14TwoBytes_biff7 | reserved);

				reserved = SpreadUtility.BorderStyleToBiff7BorderStyle(xf.bottomblStyle);
				// The bottom border style starts at bit 6 and its colour at bit 9.
				reserved = (ushort)(reserved << 6);
				off14TwoBytes_biff7 = (ushort)(off14TwoBytes_biff7 | reserved);

				reserved = xf.bottomBorderColor;
				reserved = (ushort)(reserved << 9);
				off14TwoBytes_biff7 = (ushort)(off14TwoBytes_biff7 | reserved);

				binWriter.Write(off14TwoBytes_biff7);

				ushort off16TwoBytes_biff7 = 0x0000;
				reserved = SpreadUtility.BorderStyleToBiff7BorderStyle(xf.topblStyle);
				off16TwoBytes_biff7 = (ushort)(off16TwoBytes_biff7 | reserved);

				reserved = SpreadUtility.BorderStyleToBiff7BorderStyle(xf.leftblStyle);
				reserved = (ushort)(reserved << 3);
				off16TwoBytes_biff7 = (ushort)(off16TwoBytes_biff7 | reserved);
				reserved = SpreadUtility.BorderStyleToBiff7BorderStyle(xf.rightblStyle);
				reserved = (ushort)(reserved << 6);
				off16TwoBytes_biff7 = (ushort)(off16TwoBytes_biff7 | reserved);

				reserved = xf.topBorderColor;
				reserved = (ushort)(reserved << 9);
				off16TwoBytes_biff7 = (ushort)(off16TwoBytes_biff7 | reserved);

				binWriter.Write(off16TwoBytes_biff7);

				ushort off18TwoBytes_biff7 = 0x0000;
				reserved = xf.leftBorderColor;
				off18TwoBytes_biff7 = (ushort)(off18TwoBytes_biff7 | reserved);

				reserved = xf.rightBorderColor;
				reserved = (ushort)(reserved << 7);
				off18TwoBytes_biff7 = (ushort)(off18TwoBytes_biff7 | reserved);

				binWriter.Write(off18TwoBytes_biff7);
			}
		}

		/// <summary>
		/// Export all unique XF records
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="cellXfs"></param>
		private void ExportXFRecords(BinaryWriter binWriter, XFRecords cellXfs)
		{
			foreach (XFRecord8 xf in cellXfs.UniqueXfs)
			{
				ushort sv = xf.leftBorderColor;
				ushort su = xf.rightBorderColor;
				ushort sx = xf.topBorderColor;
				ushort sw = xf.bottomBorderColor;
				ushort sp = xf.fillForeColor;
				ushort sn = xf.fillBackColor;
				ushort sy = xf.icvDiag;

				// Stored colours are palette positions. The table maps each one to an ICV, and 8
				// is added because the colour indexes written to the file are offset by 8. A table
				// entry of 3 becomes 11.
				xf.leftBorderColor = (ushort)(0x08 + this._colorTranslationTable[xf.leftBorderColor]);
				xf.rightBorderColor = (ushort)(0x08 + this._colorTranslationTable[xf.rightBorderColor]);
				xf.topBorderColor = (ushort)(0x08 + this._colorTranslationTable[xf.topBorderColor]);
				xf.bottomBorderColor = (ushort)(0x08 + this._colorTranslationTable[xf.bottomBorderColor]);
				xf.icvDiag = (ushort)(0x08 + this._colorTranslationTable[xf.icvDiag]);
				xf.fillForeColor = (ushort)(0x08 + this._colorTranslationTable[xf.fillForeColor]);
				xf.fillBackColor = (ushort)(0x08 + this._colorTranslationTable[xf.fillBackColor]);

				this.ExportXFRecord8(binWriter, xf);

				// The original indexes are put back so that the XF objects keep untranslated
				// values. Without this, a second export would translate them twice.
				xf.leftBorderColor = sv;
				xf.rightBorderColor = su;
				xf.topBorderColor = sx;
				xf.bottomBorderColor = sw;
				xf.fillForeColor = sp;
				xf.fillBackColor = sn;
				xf.icvDiag = sy;
			}
		}


		/// <summary>
		/// Export the Format Section to BIFF file
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="formats"></param>
		private void ExportNumberFormats(BinaryWriter binWriter, NumberFormats formats)
		{
			int count = formats.Count;
			if (_fileFormat == FileFormat.Xls)
			{
				// the ids from 0 to 7 are already defined, don't need to say more
				for (int i = 8; i < count; i++)
				{
					string sFormat = formats.FormatStrings[i];
					ushort id = formats.Ids[i];

					binWriter.Write((ushort)BiffRecordID.Format);
					ushort formatLength = (ushort)Encoding.Unicode.GetByteCount(sFormat);
					// 5 extra bytes: a 2-byte id, a 2-byte character count and a 1-byte flag. For
					// example, "0.00" gives 8 + 5 = 13.
					formatLength += (ushort)5;
					binWriter.Write(formatLength);
					binWriter.Write(id);

					// length and the empty biff flag 
					binWriter.Write((byte)sFormat.Length);
					binWriter.Write((byte)0x00);
					// The 0x01 flag says the text that follows is UTF-16.
					binWriter.Write((byte)0x01);

					byte[] decBytes = Encoding.Unicode.GetBytes(sFormat);

					binWriter.Write(decBytes);
				}
			}
			else if (_fileFormat == FileFormat.Xls95)
			{
				// BIFF5 writes every format, including the first eight.
				for (int i = 0; i < count; i++)
				{
					string sFormat = formats.FormatStrings[i];
					ushort id = formats.Ids[i];

					//Format record, 1054 in decimal, 0x41E in Hexadecimal.
					binWriter.Write((ushort)BiffRecordID.Format);

					byte[] decBytes = Encoding.ASCII.GetBytes(sFormat);
					ushort formatLength = (ushort)decBytes.Length;
					// BIFF5 adds only the 2-byte id and a 1-byte length to the ASCII bytes. For
					// example, "0.00" gives 4 + 3 = 7.
					formatLength += (ushort)3;
					binWriter.Write(formatLength);

					binWriter.Write(id);

					// length of the string
					binWriter.Write((byte)sFormat.Length);

					//Add the Strings in ASCII for Biff7(5.0)
					binWriter.Write(decBytes);
				}
			}
			else
			{
				throw new VersionNotImplementedException(Resources.FORMATRECORDDONOTSUPPORTTHISVERSION);
			}
		}

		/// <summary>
		/// Export the biff font record
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="bf"></param>
		private void ExportBiffFont(BinaryWriter binWriter, BiffFont bf)
		{
			binWriter.Write((ushort)0x31);

			ushort record_len = 0x00;
			// The lengths differ because BIFF8 has one extra string-flag byte and stores the name
			// as UTF-16.
			if (_fileFormat == FileFormat.Xls95)
				record_len = (ushort)(15 + Encoding.ASCII.GetByteCount(bf.rgch_FontName));
			else
				record_len = (ushort)(16 + Encoding.Unicode.GetByteCount(bf.rgch_FontName));

			binWriter.Write(record_len);


			binWriter.Write(bf.dyHeight);
			binWriter.Write(bf.grbit);
			binWriter.Write(bf.icv);
			binWriter.Write(bf.bls);

			binWriter.Write((ushort)bf.sss);
			binWriter.Write((byte)bf.uls);
			binWriter.Write(bf.bFamily);
			binWriter.Write(bf.bCharSet);
			binWriter.Write(bf.reserved);

			binWriter.Write(bf.cch);

			if (_fileFormat == FileFormat.Xls95)
				binWriter.Write(Encoding.ASCII.GetBytes(bf.rgch_FontName));
			else
			{
				binWriter.Write((byte)0x01);    //string flag
				binWriter.Write(Encoding.Unicode.GetBytes(bf.rgch_FontName));
			}
		}

		/// <summary>
		/// Export the font record at ExcelFont
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="font"></param>
		private void ExportFont(BinaryWriter binWriter, ExcelFont font)
		{
			BiffFont biffFont = new BiffFont();

			biffFont.bCharSet = (byte)font.lfCharSet;
			// 0x7FFF is written as it is, without translation. Every other index goes through the
			// table plus 8.
			if (font.colorIndex.Equals((ushort)0x7FFF))
			{
				biffFont.icv = font.colorIndex;
			}
			else
			{
				// Font colours are translated the same way as XF colours: table value plus 8.
				biffFont.icv = (ushort)(0x08 + this._colorTranslationTable[font.colorIndex]);
			}

			biffFont.dyHeight = font.lfHeight;

			// always here, assume no family
			biffFont.bFamily = 0x00;
			biffFont.grbit = 0x00;
			// italic
			if (font.lfItalic)
				biffFont.grbit |= 0x0002;

			// strike out
			if (font.lfStrikeOut)
				biffFont.grbit |= 0x0008;

			// bOutline
			if (font.bOutline)
				biffFont.grbit |= 0x0010;

			// shadow
			if (font.bShadow)
				biffFont.grbit |= 0x0020;

			// cch is a character count and must match the length of the name written below.
			biffFont.cch = (byte)font.lfFaceName.Length;

			// superscropt or subscribt style
			biffFont.sss = (BiffFont_ScriptStyles)(font.superSubscript);

			// underline style u or ul
			biffFont.uls = (BiffFont_UnderlineStyles)(font.underlineStyle);

			// FaceName
			biffFont.rgch_FontName = font.lfFaceName;

			biffFont.bls = font.lfWeight;

			// reserved token
			biffFont.reserved = 0x00;

			ExportBiffFont(binWriter, biffFont);
		}

		/// <summary>
		/// Export all the font in dds font collection
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="fonts"></param>
		private void ExportFonts(BinaryWriter binWriter, ExcelFonts fonts)
		{
			List<ExcelFont> flist = fonts.Items;

			// the fifth font will not be used, as in the Biff file
			// there is not such font at index 4
			for (int i = 0; i < flist.Count; i++)
			{
				// export certain font
				if (4 != i)
					this.ExportFont(binWriter, flist[i]);
			}
		}

		/// <summary>
		/// Export the customized palette record, only used in Biff8
		/// and while any cell use any color not in the default 56, 
		/// then the palette record will come into usage
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="paletteColors"></param>
		void ExportPALETTE(BinaryWriter binWriter, IList<COLORREF> paletteColors)
		{
			ushort colorCount = (ushort)paletteColors.Count;

			// color list length should be > 0
			if (colorCount != 0)
			{
				binWriter.Write((ushort)BiffRecordID.Palette);
				ushort record_len = (ushort)((0x2 + 4 * colorCount));
				binWriter.Write(record_len);
				binWriter.Write((ushort)colorCount);

				// export the custom palette
				// Palette structure: ColorCount(2):ColorValues(4*ColorCount)
				// ColorValue structure: R(1):G(1):B(1):0x00

				for (int i = 0; i < colorCount; i++)
				{
					COLORREF colorRef = paletteColors[i];
					//RGB in the order of R:G:B:0x00
					binWriter.Write(ColorStuff.GetRValue(colorRef));
					binWriter.Write(ColorStuff.GetGValue(colorRef));
					binWriter.Write(ColorStuff.GetBValue(colorRef));
					binWriter.Write((byte)0);
				}
			}


		}

		/// <summary>
		/// Export worksheets to BIFF file
		/// </summary>
		/// <param name="binWriter"></param>
		private void ExportWorksheets(BinaryWriter binWriter)
		{
			long holder;
			foreach (DDSheet sheet in _workbook.Sheets)
			{
				string name = sheet.Name;
				ExportWorksheet(binWriter, sheet);
			}
			// Every sheet body has now been written, so each sheet's real start offset is known.
			// Keep the end position, because the loop below seeks backwards to patch the
			// BOUNDSHEET records and the stream has to be left at its end afterwards.
			holder = binWriter.Seek(0, SeekOrigin.Current);
			// write the offset of each sheet into boundsheets now
			foreach (DDSheet sheet in _workbook.Sheets)
			{
				// BoundSheetOffset was recorded in ExportBOUNDSHEET. It points at the 4-byte
				// placeholder that was written as zero there, and this write overwrites that
				// placeholder with the sheet's BOF position.
				binWriter.Seek(sheet.BoundSheetOffset, SeekOrigin.Begin);
				binWriter.Write(sheet.SheetOffset);
			}
			// Return to the end of the data so that anything written or encrypted later works on
			// the whole stream and not on the middle of the globals.
			binWriter.Seek((int)holder, SeekOrigin.Begin);
		}

		/// <summary>
		/// Export a worksheet
		/// </summary>
		/// <param name="biffWriter"></param>
		/// <param name="sheet"></param>
		private void ExportWorksheet(BinaryWriter biffWriter, DDSheet sheet)
		{
			// The offset is taken before the BOF record, so the patched BOUNDSHEET entry points at
			// the sheet's BOF.
			sheet.SheetOffset = (uint)biffWriter.Seek(0, SeekOrigin.Current);
			BinaryWriter binWriter = biffWriter;
			ExportBOF(binWriter, BofTypes.WORKSHEET, _fileFormat);
			BiffColInfos colInfos;

			try
			{
				this.ExportINDEX(binWriter, sheet);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.SHEETINDEXERROR, sheet.Name), e);
			}

			//Page Break records
			try
			{
				this.ExportPageBreaks(binWriter, sheet.PageBreaksHorizontal, BiffRecordID.HorizontalPageBreaks);
				this.ExportPageBreaks(binWriter, sheet.PageBreaksVertical, BiffRecordID.VerticalPageBreaks);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.SHEETPAGEBREAKERROR, sheet.Name), e);
			}


			//WSBOOL record
			ExportWsBool(binWriter, sheet);

			//Page setup Properties
			this.ExportPageSetup(binWriter, sheet.PageSetup);


			// Export COL records
			try
			{
				colInfos = sheet.ColInfos;
				this.ExportColInfos(binWriter, colInfos);
			}
			catch (Exception e)
			{
				throw new SpreadBuilderException(string.Format(Resources.SHEETCOLINFOERROR, sheet.Name), e);
			}

			//export dimension , all rows information and cell information
			this.ExportSheetData(binWriter, sheet);

			//Export the Images.(only for Xls95)
			if (_fileFormat != FileFormat.Xls)	//for xls95
				this.ExportImagesForBiff7(binWriter, sheet.imagesList);

			//Lines
			this.ExportLines(binWriter, sheet.m_linelist, sheet);

			//drawing group
			if (_fileFormat == FileFormat.Xls)
			{
				int numberofmsoobj = sheet.CountMSOObj();
				if (numberofmsoobj != 0)
				{
					// MSODRAWING
					try
					{
						this.ExportMSODRAWINGMasterHeader(binWriter, sheet);
					}
					catch (Exception e)
					{
						throw new SpreadBuilderException(string.Format(Resources.SHEETDRAWINGLINEERROR, sheet.Name), e);
					}

					// OBJ_image
					for (int i = 1; i < numberofmsoobj; ++i)
					{
						this.ExportMSODRAWING(binWriter, sheet, i);
					}
				}
			}

			// WINDOW2 worksheet record
			binWriter.Write((ushort)BiffRecordID.Window2);
			// BIFF5 WINDOW2 stops after the grid colour, while BIFF8 adds zoom values and a
			// reserved field.
			if (_fileFormat == FileFormat.Xls95)
				binWriter.Write(((ushort)10));
			else
				binWriter.Write(((ushort)0x12));	//0x12

			Window2_BIFF8 wnd2 = sheet.Window2;

			if (sheet.DisplayGridLines)
			{
				wnd2.grbit |= Window2Flags.DisplayGrid;
			}
			else
			{
				wnd2.grbit &= Window2Flags.DisplayFormula |
							  Window2Flags.DisplayRowColHeaders |
							  Window2Flags.FreezePanes |
							  Window2Flags.DisplayZeroValues |
							  Window2Flags.DefaultHeader |
							  Window2Flags.IsArabic |
							  Window2Flags.DisplayOutline |
							  Window2Flags.ForzenNoSplits | Window2Flags.IsSelected | Window2Flags.IsPaged | Window2Flags.Reserved;
			}

			// The updated flags are stored back on the sheet.
			sheet.Window2 = wnd2;


			binWriter.Write((ushort)wnd2.grbit);
			// Top Row
			binWriter.Write(wnd2.rwTop);
			// Left Column
			binWriter.Write(wnd2.colLeft);
			// grid color
			binWriter.Write((uint)wnd2.icvHdr);

			if (_fileFormat != FileFormat.Xls95)
			{
				// zoom factor in page break
				binWriter.Write(wnd2.wScaleSLV);
				// normal
				binWriter.Write(wnd2.wScaleNormal);

				// reserved 0x00
				binWriter.Write((uint)wnd2.reserved);
			}

			//Hyperlink Records
			this.ExportHyperlinkRecords(binWriter, sheet);

			// MERGECELLS is only written when at least one merged range exists.
			if (sheet.FixedMergedCells != null && sheet.FixedMergedCells.Count > 0)
			{
				ExportMergeAreasRecord(binWriter, sheet.FixedMergedCells);
			}



			// EOF worksheet record
			ExportEOF(binWriter);
		}

		private void ExportMergeAreasRecord(System.IO.BinaryWriter biffWriter, IList<SpreadBuilder.Cells.MergeArea> areas)
		{
			int count = areas.Count;
			int start = 0;
			while (start < count)
			{
				// Each MERGECELLS record holds at most 1024 ranges, which is 2 + 1024 × 8 = 8194
				// bytes. For example, 2500 ranges are written as 1024, 1024 and 452.
				int batchCount = Math.Min(count - start, 1024);
				biffWriter.Write((ushort)BiffRecordID.MergeAreas);
				biffWriter.Write((ushort)(2 + batchCount * 8));
				biffWriter.Write((ushort)batchCount);
				for (int i = start; i < start + batchCount; i++)
				{
					this.ExportMergeArea(biffWriter, areas[i]);
				}
				start = start + batchCount;
			}

		}

		private void ExportMergeArea(System.IO.BinaryWriter writer, SpreadBuilder.Cells.MergeArea ma)
		{
			writer.Write(ma.RowFrom);
			writer.Write(ma.RowTo);
			writer.Write(ma.ColumnFrom);
			writer.Write(ma.ColumnTo);
		}

		private void ExportHyperlinkRecords(BinaryWriter binWriter, DDSheet sheet)
		{
			//no hyperlink feature for Biff7
			if (_fileFormat == FileFormat.Xls95)
				return;

			int hyperlinkCount = sheet.m_hyperlinkStrings.Count;
			for (int i = 0; i < hyperlinkCount; i++)
			{
				string url = sheet.m_hyperlinkStrings[i];

				/* use big list count, as the item may encapsulated with a redundant '\0' */
				int len = Encoding.Unicode.GetByteCount(url) +
					excel_hyperlink_serialGUID.Length +
					excel_hyperlink_serialVersion.Length +
					excel_hyperlink_uriFlags.Length + 2;
				binWriter.Write((ushort)BiffRecordID.HLink);
				// The record length adds the fixed part (HYPERLINK_DATALEN) to the variable part.
				binWriter.Write((ushort)(HYPERLINK_DATALEN + len));
				// The row is written twice and then the column twice, so the link covers a range
				// of a single cell.
				binWriter.Write((ushort)sheet.m_hyperlinkrow[i]);

				binWriter.Write((ushort)sheet.m_hyperlinkrow[i]);
				binWriter.Write((ushort)sheet.m_hyperlinkcol[i]);
				binWriter.Write((ushort)sheet.m_hyperlinkcol[i]);

				binWriter.Write(Excel_Hyperlink_Magic);
				binWriter.Write((uint)len);

				binWriter.Write(Encoding.Unicode.GetBytes(url));
				// Terminates the URL. These 2 bytes are the "+ 2" in len.
				binWriter.Write((ushort)0);

				binWriter.Write(excel_hyperlink_serialGUID);
				binWriter.Write(excel_hyperlink_serialVersion);
				binWriter.Write(excel_hyperlink_uriFlags);
			}

		}

		/// <summary>
		/// Convert DDDimensions to BIFF8 Dimension
		/// </summary>
		/// <param name="dimensions"></param>
		/// <returns></returns>
		private BiffDimensions8 GetDimensions(DDDimensions dimensions)
		{
			BiffDimensions8 bDim = new BiffDimensions8();

			bDim.firstRow = (uint)dimensions.FirstRow;
			// Dimension bounds are exclusive at the end. Rows 0 to 9 give firstRow 0 and
			// lastRowPlus1 10.
			bDim.lastRowPlus1 = (uint)(dimensions.LastRow + 1);

			bDim.firstCol = (ushort)dimensions.FirstColumn;
			bDim.lastColPlus1 = (ushort)(dimensions.LastColumn + 1);

			bDim.reserved = 0x00;

			return bDim;
		}



		/// <summary>
		/// Export and Assembled Worksheet to BIFF file
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="sheet">Input Worksheet to be assembled to the file</param>
		private void ExportSheetData(BinaryWriter binWriter, DDSheet sheet)
		{
			//Export dimension
			ExportDimensions(binWriter, this.GetDimensions(sheet.GetDimensions()));

			//Export Cell addresses.
			int blockIndex;
			List<uint> indexPatch = new List<uint>();
			ushort[] rowStreamOffsets = new ushort[32];
			long beginOffset = binWriter.Seek(0, SeekOrigin.Current);

			// write row and cells
			int rowCountInThisBlock = 0;

			foreach (BiffRow row in sheet.BiffRows)
			{
				rowCountInThisBlock++;
				ExportRow(binWriter, row);
				rowStreamOffsets[rowCountInThisBlock - 1] = 20;
				// Flush a DBCell after every 32 ROW records. This must match the 32-row block size
				// used to size the INDEX record, or the patched slots will not line up.
				if (32 == rowCountInThisBlock)
				{
					// export DBCell
					ExportDBCell(binWriter, indexPatch, rowStreamOffsets, rowCountInThisBlock);
					rowCountInThisBlock = 0;
				}
			}

			// export the remainning rows that is top under 32
			if (rowCountInThisBlock > 0)
			{
				// export DBCell
				ExportDBCell(binWriter, indexPatch, rowStreamOffsets, rowCountInThisBlock);
			}


			long currentStreamPos = binWriter.Seek(0, SeekOrigin.Current);
			if (sheet.BWriteanIndexRecord)
			{
				//Patch the previously reserved records in the Index Record
				binWriter.Seek((int)sheet.IndexRecordOffset, SeekOrigin.Begin);
				if (sheet.BiffRows.Count != 0)
				{
					for (blockIndex = 0; blockIndex < indexPatch.Count; ++blockIndex)
					{
						uint relativeOffset = 0;
						uint absoluteOffset = 0;
						uint indexPatchBlock = indexPatch[blockIndex];

						//fill the offset address for each DB cells
						absoluteOffset = (uint)_workbook.WorkBookGlobalsBOFOffset;
						relativeOffset = indexPatchBlock - absoluteOffset;
						binWriter.Write(relativeOffset);

					}
				}
			}
			binWriter.Seek((int)currentStreamPos, SeekOrigin.Begin);
		}

		private void ExportRow(BinaryWriter binWriter, BiffRow pRow)
		{
			// fill the XF record index
			ushort xfIndex;
			ushort oldXfIndex = pRow.m_xfIndex;

			// The index stored on the row is turned into its position in the list of unique XF
			// records that were written. The same lookup is used for every cell and column XF
			// below.
			xfIndex = this._uniqueXFIndexList[(int)oldXfIndex];

			// BIFF8 Specified Row
			// write record type (SID)
			binWriter.Write((ushort)BiffRecordID.Row);

			// record length
			binWriter.Write((ushort)0x0010);

			// Row
			binWriter.Write((ushort)pRow.Row);

			// first used column
			binWriter.Write((ushort)pRow.BiffCells.GetFirstCol());
			// last used column plus one
			binWriter.Write((ushort)(pRow.BiffCells.GetLastCol() + 1));

			// row height
			binWriter.Write((ushort)pRow.m_rowHeight);

			// reserved will be filled with 0x00
			binWriter.Write((ushort)0x00);

			// not useful 0x00
			binWriter.Write((ushort)0x00);

			// Options
			binWriter.Write(pRow.m_flags);

			// reserved will be filled with 0x00
			binWriter.Write(pRow.reservedFlag);

			// style index, not used in xml
			binWriter.Write(xfIndex);


			//Export Cells
			this.ExportCells(binWriter, pRow.BiffCells, pRow.Row);
		}

		private void ExportDBCell(BinaryWriter binWriter, ICollection<uint> indexPatch, ushort[] rowStreamOffsets, int iRowCountInThisBlock)
		{
			long posOffset = 0;
			posOffset = binWriter.Seek(0, SeekOrigin.Current);
			// Record this DBCell's absolute position before writing it. ExportSheetData later
			// turns it into a globals-relative offset for the INDEX record.
			indexPatch.Add((uint)posOffset);

			// DB cell
			ushort record_len;
			int blockStreamPosition = 0;

			// Get the stream position offset where the rows are
			for (int i = 0; i < iRowCountInThisBlock; ++i)
			{
				blockStreamPosition += rowStreamOffsets[i];
			}


			// write DBCell header,sid and reclen
			binWriter.Write((ushort)BiffRecordID.DBCell);
			// The header is a 4-byte row address plus 2 bytes per row. A full block of 32 rows
			// gives 4 + 64 = 68 bytes.
			record_len = (ushort)(4 + 2 * iRowCountInThisBlock);
			binWriter.Write(record_len);

			// 4 bytes RowAddress is the offset from the first row's ROW record 
			// to the beginning of this block record,negative offset int
			binWriter.Write((uint)blockStreamPosition);

			// write row offsets
			for (int i = 0; i < iRowCountInThisBlock; i++)
			{
				binWriter.Write(rowStreamOffsets[i]);
			}
		}

		/// <summary>
		/// Export cell row by row
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="cells"></param>
		private void ExportCells(BinaryWriter binWriter, BiffCellTable cells, int rowIndex)
		{
			foreach (CellBase cell in cells)
				this.ExportCell(binWriter, cell, rowIndex);
		}

		/// <summary>
		/// Export Cell value to document stream
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="cell"></param>
        private ushort ExportCell(BinaryWriter binWriter, CellBase cell, int rowIndex)
        {
            switch (cell.CellValueType)
            {
                case CellValueTypes.Blank:
                    return ExportCellBlank(binWriter, cell as CellBlank, rowIndex);

                case CellValueTypes.Boolean:
                    return ExportCellBool(binWriter, cell as CellBool, rowIndex);

                case CellValueTypes.Error:
                    return ExportCellError(binWriter, cell as CellError, rowIndex);

                case CellValueTypes.Number:
                    return ExportCellNumber(binWriter, cell as CellNumber, rowIndex);

                case CellValueTypes.SharedString:
                    return ExportCellLabel(binWriter, cell as CellLabel, rowIndex);

                default:
                    // Only the five value types above are exported, and any other type stops the
                    // export.
                    throw new Exception("Cannot export unsupported cell.");
            }
        }

		/// <summary>
		/// Export Cell LabelSST(biff8) or Cell Label(biff5) to disk
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="cellLabel"></param>
		/// <returns></returns>
        private ushort ExportCellLabel(BinaryWriter binWriter, CellLabel cellLabel, int rowIndex)
        {
            if (this._fileFormat == FileFormat.Xls)
            {
                // record type
                binWriter.Write((ushort)BiffRecordID.LabelSst);

                // record length 10
                ushort record_len = 0x000A;
                binWriter.Write(record_len);

                // write rw
                binWriter.Write((ushort)rowIndex);
                // write no of column
                binWriter.Write((ushort)cellLabel.Column);

                // write ixfe
                ushort ixfe = this._uniqueXFIndexList[cellLabel.XFIndex];
                binWriter.Write(ixfe);

                // index to string in sst
                int cols = _workbook.SharedStrings.MapCodeToIndex(cellLabel.StringIndex);

                // write isst
                binWriter.Write(cols);

                return record_len;
            }
            else if (this._fileFormat == FileFormat.Xls95)
            {
                ushort record_len = 0x08;

                binWriter.Write((Int16)516);
                string m_currentRecord = cellLabel.ValueText;

                byte[] bytes = Encoding.ASCII.GetBytes(m_currentRecord);
                int byteslen = bytes.Length;

                // BIFF5 label text is cut to 255 bytes, and the record length and length field
                // follow that cut.
                int stringExportLength = Math.Min(bytes.Length, 255);

                record_len = (ushort)(record_len + stringExportLength);
                binWriter.Write(record_len);

                // write rw
                binWriter.Write((ushort)rowIndex);

                // write no of column
                binWriter.Write((ushort)cellLabel.Column);

                // write ixfe
                ushort ixfe = this._uniqueXFIndexList[cellLabel.XFIndex];
                binWriter.Write(ixfe);

                // write string length and string
                binWriter.Write((ushort)stringExportLength);
                binWriter.Write(bytes, 0, stringExportLength);
                return record_len;
            }
			throw new VersionNotImplementedException(Resources.VERSIONNOTIMPLBIFFCELLLABEL);
        }

		/// <summary>
		/// Export Biff cell number
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="cellNumber"></param>
		/// <returns></returns>
        private ushort ExportCellNumber(BinaryWriter binWriter, CellNumber cellNumber, int rowIndex)
        {
            // write record type
            binWriter.Write((ushort)BiffRecordID.Number);

            // record length
            ushort record_len = 0x0E;

            // write record length
            binWriter.Write(record_len);

            // write rw
            binWriter.Write((ushort)rowIndex);

            // write no of column
            binWriter.Write((ushort)cellNumber.Column);

            // write ixfe
            binWriter.Write(this._uniqueXFIndexList[cellNumber.XFIndex]);

            // write content
            binWriter.Write((double)cellNumber.ValueNumber);

            return record_len;
        }

        private ushort ExportCellError(BinaryWriter binWriter, CellError cellError, int rowIndex)
        {
            //Write record type
            binWriter.Write((ushort)BiffRecordID.BoolErr);
            ushort record_len = 0x08;
            binWriter.Write(record_len);

            binWriter.Write((ushort)rowIndex);

            // write no of column
            binWriter.Write((ushort)cellError.Column);

            // write ixfe
            binWriter.Write(this._uniqueXFIndexList[cellError.XFIndex]);

            // write content
            // write is err
            byte isErr = (byte)cellError.ValueError;
            binWriter.Write(isErr);

            // 1 for error
            binWriter.Write((byte)0x01);
            return record_len;
        }

        private ushort ExportCellBool(BinaryWriter binWriter, CellBool cellBool, int rowIndex)
        {
            // write record type
            binWriter.Write((ushort)BiffRecordID.BoolErr);
            ushort record_len = 0x08;
            binWriter.Write(record_len);
            binWriter.Write((ushort)rowIndex);

            // write no of column
            binWriter.Write((ushort)cellBool.Column);

            // write ixfe
            binWriter.Write(this._uniqueXFIndexList[cellBool.XFIndex]);

            // write content
            byte errorFlag = 0x00;
            if (cellBool.ValueBool)
                errorFlag = 0x01;

            binWriter.Write(errorFlag);

            // 0 for bool
            binWriter.Write((byte)0x00);
            return record_len;
        }

        private ushort ExportCellBlank(BinaryWriter binWriter, CellBlank cellBlank, int rowIndex)
        {
            // Blank record
            // write record type
            binWriter.Write((ushort)BiffRecordID.Blank);

            // record length 6
            ushort record_len = 0x06;
            binWriter.Write(record_len);

            // FIRST move to "rw"
            binWriter.Write((ushort)rowIndex);

            // write no of column
            binWriter.Write((ushort)cellBlank.Column);

            // write ifxe
            ushort ixfe = this._uniqueXFIndexList[cellBlank.XFIndex];
            binWriter.Write(ixfe);

            return record_len;
        }

		/// <summary>
		/// Export the dimensions 
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="dim"></param>
		private void ExportDimensions(BinaryWriter binWriter, BiffDimensions8 dim)
		{
			binWriter.Write((ushort)BiffRecordID.Dimensions);

			// BIFF5 stores row bounds in 16 bits, so the 32-bit values are narrowed, and the
			// record is 4 bytes shorter.
			if (_fileFormat == FileFormat.Xls95)
			{
				binWriter.Write((ushort)0x0A);
				binWriter.Write((ushort)dim.firstRow);
				binWriter.Write((ushort)dim.lastRowPlus1);
			}
			else
			{
				binWriter.Write((ushort)0x0E);
				binWriter.Write(dim.firstRow);
				binWriter.Write(dim.lastRowPlus1);
			}

			binWriter.Write(dim.firstCol);
			binWriter.Write(dim.lastColPlus1);
			binWriter.Write((ushort)0x00);
		}

		/// <summary>
		/// Export the Column informations
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="colInfos"></param>
		private void ExportColInfos(BinaryWriter binWriter, BiffColInfos colInfos)
		{
			List<BiffColInfo> compactedColInfos = new List<BiffColInfo>();
			colInfos.Compact(compactedColInfos);

			foreach (BiffColInfo compactColInfo in compactedColInfos)
			{
				this.ExportColInfo(binWriter, compactColInfo);
			}
			compactedColInfos.Clear();
		}

		/// <summary>
		/// Export One Column info(COLINFO) to the file stream
		/// </summary>
		/// <param name="binWriter"></param>
		/// <param name="oColInfo"></param>
		private void ExportColInfo(BinaryWriter binWriter, BiffColInfo oColInfo)
		{
			//fill the col XF
			oColInfo.xfIndex = this._uniqueXFIndexList[oColInfo.xfIndex];

			binWriter.Write((ushort)BiffRecordID.ColInfo);
			binWriter.Write((ushort)0x0B);

			// firstCol : first column of the column range: zero-based
			binWriter.Write((ushort)oColInfo.firstCol);
			// lastCol : last column of the column range: zero-based
			binWriter.Write((ushort)oColInfo.lastCol);
			// width
			binWriter.Write(oColInfo.width);

			// write ixfe
			// xfIndex : BIFF8xf index of the default cell formatting
			binWriter.Write(oColInfo.xfIndex);
			// grbit option flags
			binWriter.Write(oColInfo.Grbit);

			// 0x00 reserved
			binWriter.Write((byte)0x00);
		}

		/// <summary>
		/// Export the PageSetupSection to biff file
		/// This method only used for generating record: Margins,SetUp.
		/// </summary>
		/// <param name="biffWriter"></param>
		/// <param name="pageSetup"></param>
        private void ExportPageSetup(BinaryWriter biffWriter, PageSetup pageSetup)
        {
            //Export the Margin Records
            if (pageSetup.AreMarginsDirty() == true)
            {
                try
                {
                    MarginRecord margins = new MarginRecord(BiffRecordID.LeftMargin);
                    // Margins are kept in points and written in inches. A 54-point margin becomes
                    // 0.75.
                    margins.Value = pageSetup.LeftMargin / 72.0;
                    this.ExportMarginRecord(biffWriter, margins);
                    margins.RecordID = BiffRecordID.RightMargin;
                    margins.Value = pageSetup.RightMargin / 72.0;
                    this.ExportMarginRecord(biffWriter, margins);
                    margins.RecordID = BiffRecordID.TopMargin;
                    margins.Value = pageSetup.TopMargin / 72.0;
                    this.ExportMarginRecord(biffWriter, margins);
                    margins.RecordID = BiffRecordID.BottomMargin;
                    margins.Value = pageSetup.BottomMargin / 72.0;
                    this.ExportMarginRecord(biffWriter, margins);
                }
                catch (Exception e)
                {
                    throw new SpreadBuilderException(Resources.ERRORSERIALIZINGMARGINS, e);
                }
            }

            if (pageSetup.IsSetupRecordDirty() == true)
            {
                try
                {
                    ushort record_len = 0x22;
                    short printerpaperSize;

                    biffWriter.Write((ushort)BiffRecordID.Setup);
                    biffWriter.Write(record_len);
                    printerpaperSize = (short)pageSetup.PaperSize;
                    biffWriter.Write(printerpaperSize);
                    //scalingFactor
                    biffWriter.Write(pageSetup.Zoom);

                    if (pageSetup.FirstPageNumber == Printing.PageSetup.FirstPageNumberAuto)
                        biffWriter.Write((ushort)1); //we simply write it as 1, even if print buildings use auto page numbering
                    else
                        biffWriter.Write(pageSetup.FirstPageNumber);

                    biffWriter.Write(pageSetup.FitToPagesWide);
                    biffWriter.Write(pageSetup.FitToPagesTall);


                    ushort sOptions = 0x00;
                    if (PagePrintOrder.OverThenDown == pageSetup.Order)
                        sOptions |= 0x0001;

                    if (PagePrintOrientation.Portrait == pageSetup.Orientation)
                        sOptions |= 0x0002;

                    if (pageSetup.BlackAndWhite == true)
                        sOptions |= 0x0008;

                    if (pageSetup.Draft == true)
                        sOptions |= 0x0010;

                    if (pageSetup.PrintNotes == true)
                        sOptions |= 0x0020;

                    if (pageSetup.FirstPageNumber != Printing.PageSetup.FirstPageNumberAuto)
                        sOptions |= 0x0080;

                    biffWriter.Write(sOptions);

                    ushort tmp_resolution = 0x02D8, tmp_vResolution = 0x02D8;
                    biffWriter.Write(tmp_resolution);
                    biffWriter.Write(tmp_vResolution);

                    // Header and footer margins are also converted from points to inches.
                    double headerMargin = (double)pageSetup.HeaderMargin / 72.0;
                    double footerMargin = (double)pageSetup.FooterMargin / 72.0;

                    biffWriter.Write(headerMargin);
                    biffWriter.Write(footerMargin);
                    biffWriter.Write((ushort)0x01);// 1 copy by default
                }
                catch (Exception e)
                {
                    throw new SpreadBuilderException(Resources.ERRORWRITINGSERUPRECORD, e);
                }
            }
        }

        private void ExportMarginRecord(BinaryWriter binWriter, MarginRecord mr)
        {
            binWriter.Write((ushort)mr.RecordID);
            binWriter.Write((ushort)0x08);
            binWriter.Write(mr.Value);
        }

        /// <summary>
        /// Export the WsBool Record
        /// </summary>
        /// <param name="biffWriter"></param>
        /// <param name="sheet"></param>
        private void ExportWsBool(BinaryWriter biffWriter, DDSheet sheet)
        {
            // default value 
            ushort wsBoolValue = 0x00;
            // fRowSumsBelow
            wsBoolValue |= 0x0001;
            // fObjProtect
            wsBoolValue |= 0x0040;
            // fScenProtect,the protective settings of the document are recognized by protect-settings,works also for autofilter
            wsBoolValue |= 0x0080;
            // save scale option,default setted false
            if (sheet.PageSetup.FitToPage)
                wsBoolValue |= 0x0100;
            // fRowSumsRight
            wsBoolValue |= 0x0400;

            biffWriter.Write((ushort)BiffRecordID.WSBool);
            biffWriter.Write((ushort)0x02);
            biffWriter.Write(wsBoolValue);
        }

        /// <summary>
        /// Export the PageBreak record
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="pageBreaks"></param>
        /// <param name="recHorizontalOrVertical"></param>
        private void ExportPageBreaks(BinaryWriter binWriter,
                                       PageBreaks pageBreaks,
                                       BiffRecordID recHorizontalOrVertical)
        {
            // Only the horizontal and vertical page break record IDs are accepted.
            if (recHorizontalOrVertical != BiffRecordID.HorizontalPageBreaks &&
                recHorizontalOrVertical != BiffRecordID.VerticalPageBreaks)
            {
                throw new System.ArgumentException(Resources.SPECIFYPAGEBREAKS, "recHorizontalOrVertical");
            }

            //No PageBreaks have been specified
            int nPageBreaks = pageBreaks.Count;
            if (nPageBreaks == 0)
                return;

            //Sort the list in ascending order
            pageBreaks.Sort();

            //Write the record ID(0x1A,0x1B)
            binWriter.Write((ushort)recHorizontalOrVertical);


            // In BIFF8 each break takes 6 bytes (position, start and end), while BIFF5 keeps only
            // the 2-byte position. Three breaks give 20 bytes or 8 bytes.
            ushort reclen = (ushort)(2 + 6 * nPageBreaks);
            //only written in Biff8
            if (_fileFormat == FileFormat.Xls95)
                reclen = (ushort)(2 + 2 * nPageBreaks);

            //write the record length and the number of Page Breaks
            binWriter.Write(reclen);
            binWriter.Write((ushort)nPageBreaks);

            //write the Page Breaks
            for (int i = 0; i < nPageBreaks; i++)
            {
                PageBreaks.PageBreak pageBreak = pageBreaks[i];
                binWriter.Write((ushort)pageBreak.pri);
                //record is not written in biff5
                if (_fileFormat != FileFormat.Xls95)
                {
                    binWriter.Write((ushort)pageBreak.secStart);
                    binWriter.Write((ushort)pageBreak.secEnd);
                }
            }
        }


        /// <summary>
        /// This method will add the INDEX record to the current Biff document
        /// It caches the relative offsets of the offset of the rows in the file stream
        /// Advantage: The entire information need not be loaded at once and could be used to stream write out a file in various cache sizes.
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="sheet"></param>
        private void ExportINDEX(BinaryWriter binWriter, DDSheet sheet)
        {
            // write the INDEX recordId = 0x020B and recordLength.

            ushort firstRow = 0;
            ushort lastRowPlus1 = 0;

            ushort cbCalcEntry = 4;
            ushort cbDbExist = 4;
            // Due to Biff7 IndexRecord
            if (_fileFormat == FileFormat.Xls95)
                cbDbExist = 2;

            // The fixed part is 4 unused bytes, two row bounds and a 4-byte file offset. That
            // makes 16 bytes for BIFF8 with 32-bit row bounds and 12 bytes for BIFF7 with 16-bit
            // ones.
            ushort rec_len = (ushort)(4 + cbDbExist + cbDbExist + 4);	//4: Unused 4: File Offset.
            ushort dbCellBlocks = 0;
            BiffRowTable rows = sheet.BiffRows;
            // One DBCell block covers up to 32 rows. For example, 70 rows give ceil(70/32) = 3
            // blocks, 32 rows give 1 block, and 0 rows give 0 blocks.
            dbCellBlocks = (ushort)Math.Ceiling(((double)rows.Count) / 32d);

            // fill the rec_len
            if (rows.Count != 0)
            {
                // Each block adds a 4-byte offset. With 3 blocks in BIFF8 the record length is 16
                // + 12 = 28.
                rec_len += (ushort)(dbCellBlocks * cbCalcEntry);
            }


            // Write the row range
            if (rows.Count != 0)
            {
                firstRow = (ushort)rows.GetFirstRow();
                lastRowPlus1 = (ushort)(rows.GetLastRow() + 1);
            }
            else
            {
                firstRow = 0x00;
                lastRowPlus1 = 0x00;
            }

            binWriter.Write((ushort)BiffRecordID.Index);
            binWriter.Write((ushort)(rec_len));

            binWriter.Write((uint)0x00);//An unused 4 byte Integer.
            if (_fileFormat == FileFormat.Xls)
            {
                binWriter.Write((uint)firstRow);
                binWriter.Write((uint)lastRowPlus1);
            }
            else
            {
                binWriter.Write(firstRow);
                binWriter.Write(lastRowPlus1);
            }

            binWriter.Write((uint)0x00); //File Offset not determined.At this moment.
            // Store the position right after the file-offset field, which is where the per-block
            // DBCell slots begin. ExportSheetData seeks back to this point to fill them in.
            sheet.IndexRecordOffset = (uint)binWriter.Seek(0, SeekOrigin.Current);

            //write DbCells blocks if rows exist
            // reserve for row offsets now
            if (rows.Count != 0)
            {
                // Write one zero placeholder per 32-row block. ExportDBCell adds exactly one entry
                // to indexPatch per block, so the slot count and the patch count stay equal.
                for (int i = 0; i < dbCellBlocks; ++i)
                {
                    binWriter.Write((uint)0x00);
                }
            }
        }

        /// <summary>
        /// Export all the OBJ_image in Workbooks
        /// </summary>
        /// <param name="biffWriter"></param>
        private void ExportMSODRAWINGGROUP(System.IO.BinaryWriter biffWriter)
        {
            //collect metafiles & pngs
            int sheets_metascount = _workbook.GetSheetsmetaCount();
            int a;
            OBJImage msoimage;

            //loop over the images and add metafile & png image into PDBImageslist
            int totalsize = 0;
            int emfImageCount = 0;
            int pngImageCount = 0;
            List<byte[]> metasandImagesforPdb = new List<byte[]>();
            List<uint> metasandImagesforPdbSizes = new List<uint>();
            a = 0;
            while (a < sheets_metascount)
            {
                msoimage = _workbook.GetOBJImageAt(a);
                int count = _workbook.mapCRC.GetSize();
                _workbook.mapCRC.AddToMap(msoimage);
                // Images are deduplicated by CRC. Only an image whose CRC is new grows the map and
                // gets its data stored, so repeated pictures share one blip.
                if (_workbook.mapCRC.GetSize() != count)					//new image
                {
                    if (msoimage.ImageType == MSOBLIPTYPE.msoblipEMF)
                    {
                        //Compress metafiles with DeflateCompress algorithm.
                        MemoryStream garbageMst = new MemoryStream(msoimage.pmf);
                        MemoryStream mst = garbageMst.Compress();
                        // Compressed output of 6 bytes or fewer is treated as a failure and stops
                        // the export.
                        if (mst.Length <= 6)
                        {
                            throw new CompressionException(string.Format(Resources.ERRORCOMPRESSINGMETAFILE, mst.Length.ToString()));
                        }

                        byte[] rawdata = mst.ToArray();
                        uint bytestowrite = (uint)rawdata.Length;
                        metasandImagesforPdb.Add(rawdata);
                        metasandImagesforPdbSizes.Add(bytestowrite);
                        ++emfImageCount;
                        totalsize += (int)bytestowrite;
                        mst.Close();
                        garbageMst.Close();
                    }
                    else if (msoimage.ImageType == MSOBLIPTYPE.msoblipPNG)
                    {
                        uint bytestowrite = (uint)(msoimage.pmf.Length);
                        metasandImagesforPdb.Add(msoimage.pmf);
                        metasandImagesforPdbSizes.Add(bytestowrite);
                        ++pngImageCount;
                        totalsize += (int)bytestowrite;
                    }
                    else
                        throw new SpreadBuilderException(Resources.UNEXCEPTEDIMAGETYPE);

                }

                ++a;
            }


            int numberofmeta_images = _workbook.mapCRC.GetSize();
            int numberOfsheetswithOBJ_metasorOBJ_lines = _workbook.GetCountofSheetswithOBJ_metasorOBJ_lines();
            uint extensionin;
            if (numberofmeta_images != 0)
                extensionin = 0x8;
            else
                extensionin = 0x0;

            uint temp;
            temp = (uint)(102 * emfImageCount);	//metafiles
            temp += (uint)(69 * pngImageCount);		//pngs
            // The total size is made of fixed headers (32 + 50), 8 more bytes when any blip
            // exists, 102 bytes of overhead per EMF, 69 per PNG, the blip data, and 8 bytes per
            // drawing cluster.
            uint length_field = (uint)(32 + extensionin + 50 + temp + totalsize + (numberOfsheetswithOBJ_metasorOBJ_lines * 8));

            System.IO.MemoryStream ms = new MemoryStream((int)length_field);
            System.IO.BinaryWriter binWriter = new BinaryWriter(ms);

            MSOFBH msofbh = new MSOFBH();

            // write MsofbtDggContainer
            msofbh.ver = 0x0F;
            msofbh.inst = 0x0000;
            msofbh.fbt = 0xF000;
            // A container's cbLength does not include its own 8-byte header.
            msofbh.cbLength = (uint)length_field - 0x08;
            this.ExportMSOFBH(binWriter, msofbh);

            // write msofbtDgg
            msofbh.ver = 0x00;
            // 16 bytes of FDGG plus one 8-byte cluster entry per sheet that has drawings.
            msofbh.cbLength = (uint)(0x10 + 8 * numberOfsheetswithOBJ_metasorOBJ_lines);
            msofbh.fbt = 0xF006;
            this.ExportMSOFBH(binWriter, msofbh);

            // write MSO Fdgg structure
            FDGGcustom dgg;
            dgg.spidMax.igroup = (uint)numberOfsheetswithOBJ_metasorOBJ_lines;
            dgg.spidMax.ichild = (ushort)(1 + _workbook.getNumberofOBJ_metasandOBJ_linesOnLastSheetWithOBJ_metasandOBJ_lines());
            dgg.cidcl = (uint)(numberOfsheetswithOBJ_metasorOBJ_lines + 1);
            dgg.cspSaved = (uint)(numberOfsheetswithOBJ_metasorOBJ_lines + _workbook.GetSheetslinemetaCount());
            dgg.cdgSaved = (uint)(numberOfsheetswithOBJ_metasorOBJ_lines);
            this.ExportFDGGcustom(binWriter, dgg);
            a = 1;
            // One cluster entry per drawing sheet, using 1-based group ids, with the next free
            // child id.
            while (a <= numberOfsheetswithOBJ_metasorOBJ_lines)
            {
                binWriter.Write(a);
                binWriter.Write(_workbook.GetChildSpidFromGroupSpid(a) + 1);
                ++a;
            }


            // write BLIP Store Entry
            if (numberofmeta_images != 0)
            {
                //write msofbtBstoreContainer
                msofbh.ver = 0x0F;
                msofbh.inst = (ushort)numberofmeta_images;
                msofbh.fbt = 0xF001;
                temp = (uint)(69 * pngImageCount);	//pngs
                temp += (uint)(102 * emfImageCount);		//metafiles
                // The blip store length is the per-blip overhead plus the image data. It matches
                // the part of length_field that covers blips.
                msofbh.cbLength = (uint)(temp + totalsize);
                this.ExportMSOFBH(binWriter, msofbh);

                // write msofbtBSE
                msofbh.ver = 0x02;
                msofbh.inst = 0x06;
                msofbh.fbt = 0xF007;
                byte[] uid;

                // write OfficeArtFBSE
                // write uid's and flags and then write PDB Images sequentially

                //Structures Common to the Office ArtBlips Records.
                // write header
                MSOFBH tempmsofbh = new MSOFBH();
                tempmsofbh.ver = 0x0;

                //MSOfbtBlipMetafileHeader
                MSOMetaHeader metaHeader = new MSOMetaHeader();
                metaHeader.m_fFilter = 0xFE;
                metaHeader.m_fCompression = MSOBLIPCOMPRESSION.msocompressionDeflate;
                metaHeader.m_ptSize.X = 0;
                metaHeader.m_ptSize.Y = 0;
                // Multiplier from extent units to EMU, 12700 per point. A width of 100 gives
                // 1270000.
                int mul = 1 * 12700;//Generate a multiple factor
                //MSOfbtBlipPNG
                MSOPNGHeader pngHeader = new MSOPNGHeader();
                FBSE fbse;

                a = 0;
                while (a < metasandImagesforPdb.Count)
                {
                    msoimage = _workbook.mapCRC.GetImageAt(a);
                    byte[] rawdata = metasandImagesforPdb[a];	// get image stored in a compressed form
                    uint bytestowrite = metasandImagesforPdbSizes[a];
                    fbse = new FBSE();

                    //meta image file data
                    if (msoimage.ImageType == MSOBLIPTYPE.msoblipEMF)
                    {
                        // determine available options for meta file
                        msofbh.inst = (byte)msoimage.ImageType;
                        // EMF entry: data, 50-byte metafile header, 36-byte FBSE and the 8-byte
                        // blip record header.
                        msofbh.cbLength = (uint)(bytestowrite + 50 + 36 + 0x8);

                        //Fill the BLIP Store ENTRY for EMF
                        fbse.btWin32 = MSOBLIPTYPE.msoblipEMF; ;
                        fbse.btMacOS = MSOBLIPTYPE.msoblipPICT;
                        fbse.size = bytestowrite + 50 + 8;
                        tempmsofbh.fbt = 61466;
                        tempmsofbh.inst = 0x3D4;
                        tempmsofbh.cbLength = (uint)(rawdata.Length + 50);
                    }
                    //png image file data
                    else if (msoimage.ImageType == MSOBLIPTYPE.msoblipPNG)
                    {
                        msofbh.inst = (byte)msoimage.ImageType;
                        // PNG entry: data, 17-byte header (16-byte uid and 1-byte tag), 36-byte
                        // FBSE and the 8-byte header.
                        msofbh.cbLength = (uint)(bytestowrite + 17 + 36 + 0x8);
                        //Fill the BLIP Store ENTRY for PNG
                        fbse.btWin32 = MSOBLIPTYPE.msoblipPNG; ;
                        fbse.btMacOS = MSOBLIPTYPE.msoblipPNG;
                        fbse.size = bytestowrite + 17 + 8;
                        tempmsofbh.fbt = 61470;
                        tempmsofbh.inst = 0x6E0;
                        tempmsofbh.cbLength = (uint)(bytestowrite + 17);
                    }
                    this.ExportMSOFBH(binWriter, msofbh);
                    //fill an array with pdb image uids.
                    uid = msoimage.GetCRC();
                    fbse.rgbUid = (byte[])uid.Clone();
                    fbse.tag = 0xFF;
                    fbse.cRef = _workbook.GetRefCount(uid);
                    fbse.foDelay = 0;
                    fbse.usage = MSOBLIPUSAGE.msoblipUsageDefault;
                    fbse.cbName = 0;
                    fbse.unused2 = 0;
                    fbse.unused3 = 0;
                    this.ExportFBSE(binWriter, fbse);
                    this.ExportMSOFBH(binWriter, tempmsofbh);
                    //Write meta related data before the image file data
                    if (msoimage.ImageType == MSOBLIPTYPE.msoblipEMF)
                    {
                        metaHeader.m_rgbUid = (byte[])uid.Clone();
                        // m_cb is the uncompressed size and m_cbSave is the compressed size. Both
                        // must describe the same image as rawdata.
                        metaHeader.m_cb = msoimage.pmf.Length;				//size in bytes of the uncompressed metafile, includes this header.
                        metaHeader.m_cbSave = (int)bytestowrite;			//size in bytes of the compressed metafile
                        metaHeader.m_rcBounds = msoimage.m_EMFextents;
                        //Size of graphic in a device-dependent emf file.
                        metaHeader.m_ptSize.X = msoimage.m_EMFextents.Width * mul;
                        metaHeader.m_ptSize.Y = msoimage.m_EMFextents.Height * mul;
                        this.ExportMSOMetaHeader(binWriter, metaHeader);
                    }
                    else if (msoimage.ImageType == MSOBLIPTYPE.msoblipPNG)
                    {
                        pngHeader.m_rgbUid = (byte[])uid.Clone();
                        this.ExportMSOPNGHeader(binWriter, pngHeader);
                    }

                    //write the image.
                    binWriter.Write(rawdata);
                    ++a;
                }//end of while loop
            }

            // and finally write msofbtOPT , pinmapMgr->msofbtOPTFillColor is always  applied
            // defaultPide
            msofbh.ver = 0x03;
            msofbh.inst = 0x03;
            msofbh.fbt = 0xF00B;
            msofbh.cbLength = 18;
            this.ExportMSOFBH(binWriter, msofbh);

            byte[] pinmapMgrmsofbtOPTFillColor = new byte[]{0xBF,0x00,
                                                            0x08,0x00,
                                                            0x08,0x00,
                                                            0x81,0x01,
                                                            0x09,0x00,
                                                            0x00,0x08,
                                                            0xC0,0x01,
                                                            0x40,0x00,
                                                            0x00,0x08};

            binWriter.Write(pinmapMgrmsofbtOPTFillColor);
            // end of pinmapMgr



            // write SplitMenuColors (up to Biff8)
            msofbh.ver = 0x00;
            msofbh.inst = 0x04;
            msofbh.fbt = 0xF11E;
            msofbh.cbLength = 16;
            this.ExportMSOFBH(binWriter, msofbh);
            binWriter.Write(0x0800000D);
            binWriter.Write(0x0800000C);
            binWriter.Write(0x08000017);
            binWriter.Write(0x100000F7);
            // end of SplitMenuColors

            BiffRecordID recordId = BiffRecordID.MsoDrawingGroup;
            byte[] rawmsodale = ms.ToArray();
            long length = rawmsodale.Length;
            // The drawing group data is split into record bodies of at most 8224 bytes. The first
            // chunk uses the MSODRAWINGGROUP ID and every later one uses CONTINUE. For example,
            // 20000 bytes become 8224 + 8224 + 3552.
            int j = 8224;
            int startno = 0;
            while (length != 0)
            {
                j = (int)Math.Min(j, length);
                biffWriter.Write((ushort)recordId);
                biffWriter.Write((ushort)j);
                biffWriter.Write(rawmsodale, startno, j);
                startno += j;
                length -= j;
                recordId = BiffRecordID.Continue;
            }
            binWriter.Close();
        }

        /// <summary>
        /// Export normal or arced line MSODRAWINGS to the stream buffer
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="sheet"></param>
        /// <param name="cnt">This is used to write the shape id.</param>
        private void ExportMSODRAWING(BinaryWriter binWriter, DDSheet sheet, int cnt)
        {
            List<OBJImage> images = sheet.imagesList;
            OBJImage image = null;
            OBJ_line line = new OBJ_line();

            int size;
            // Shape numbers cover images first and then lines. With 3 images, cnt 4 refers to line
            // 1.
            if (cnt >= images.Count)
            {
                line = sheet.m_linelist[cnt - images.Count];
                size = line.MsofbtOPTSize;
            }
            else
            {
                image = images[cnt];
                size = image.MsofbtOPTSize;
            }

            //Write the MSODRAWING-Record.
            ushort record_len = (ushort)BiffRecordID.MsoDrawing;
            binWriter.Write(record_len);
            // 58 fixed bytes plus the property block. Together they match the container length of
            // 50 + size plus its 8-byte header.
            record_len = (ushort)(58 + size);
            binWriter.Write(record_len);

            // MsofbtSpContainer
            MSOFBH msofbh = new MSOFBH();
            msofbh.ver = 0x0F;
            msofbh.inst = 0x0000;
            msofbh.fbt = 0xF004;
            msofbh.cbLength = (uint)(50 + size);
            this.ExportMSOFBH(binWriter, msofbh);

            //MSO FSP
            FSP fsp = new FSP();
            msofbh.ver = 0x02;

            if (image != null)
                msofbh.inst = 75;	//Picture
            else
                msofbh.inst = 20;	//Straightline
            msofbh.fbt = 0xF00A;
            msofbh.cbLength = 0x08;
            this.ExportMSOFBH(binWriter, msofbh);

            //stream, OBJ_line and OBJimage only
            fsp.spid.igroup = (uint)this._workbook.GetGroupIDFromSheetPtr(sheet);
            // Child ids are 1-based, so shape cnt gets id cnt + 1.
            fsp.spid.ichild = (ushort)(cnt + 1);
            fsp.fHaveAnchor = true;
            fsp.fHaveSpt = true;
            if (image == null)
            {
                fsp.fFlipH = EscherGlobals.map_iqu_to_fFlipH(line.tail.iqu);
                fsp.fFlipV = EscherGlobals.map_iqu_to_fFlipV(line.tail.iqu);
            }
            this.ExportFSP(binWriter, fsp);

            //packed and nonpacked versions of pinmapmsofbt are ready we just need to write them in accordance with the value of size
            if (image != null)
                binWriter.Write(image.MsofbtOPT);
            else
                binWriter.Write(line.MsofbtOPT);

            //client anchor
            msofbh.ver = 0x00;
            msofbh.inst = 0x00;
            msofbh.fbt = 0xF010;
            msofbh.cbLength = 18;
            this.ExportMSOFBH(binWriter, msofbh);
            //store gridratio based on image or arc object
            ushort tempfmovefromto;
            gridratio grid;
            //grid fmove and moveto for each object
            if (image != null)
            {
                tempfmovefromto = EscherGlobals.transform_fmove_tobiff8(image);
                grid.colL = image.head.colL;
                grid.dxL = image.head.dxL;
                grid.rwT = image.head.rwT;
                grid.dyT = image.head.dyT;
                grid.colR = image.head.colR;
                grid.dxR = image.head.dxR;
                grid.rwB = image.head.rwB;
                grid.dyB = image.head.dyB;
            }
            else  //Line
            {
                tempfmovefromto = EscherGlobals.transform_fmove_tobiff8(line);
                grid.colL = line.head.colL;
                grid.dxL = line.head.dxL;
                grid.rwT = line.head.rwT;
                grid.dyT = line.head.dyT;
                grid.colR = line.head.colR;
                grid.dxR = line.head.dxR;
                grid.rwB = line.head.rwB;
                grid.dyB = line.head.dyB;
            }
            binWriter.Write(tempfmovefromto);

            this.ExportGridratio(binWriter, grid);

            msofbh.ver = 0x00;
            msofbh.inst = 0x00;
            msofbh.fbt = 0xF011;
            msofbh.cbLength = 0;
            this.ExportMSOFBH(binWriter, msofbh);

            binWriter.Write((ushort)BiffRecordID.Obj);
            if (image != null)
            {
                this.ExportImageObj(binWriter, (ushort)(cnt + 1));
            }
            else
            {
                this.ExportLineObj(binWriter, (ushort)(cnt + 1));
            }
        }

        /// <summary>
        /// Export the first masterHeader MSODRAWING with all objects.
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="sheet"></param>
        private void ExportMSODRAWINGMasterHeader(BinaryWriter binWriter, DDSheet sheet)
        {
            OBJImage image;
            OBJ_line line = new OBJ_line();
            List<OBJImage> images = sheet.imagesList;
            List<OBJ_line> lines = sheet.m_linelist;
            int size;
            int totalsize = 0;

            int i;
            i = 0;
            int lineheader = images.Count;
            while (i < lineheader)
            {
                image = sheet.imagesList[i];
                byte[] crc = image.GetCRC();
                try
                {
                    // Property blocks for every image and line are built first, because their
                    // total size goes into the master container length below.
                    this.MakeMsofbtOPT(image, (uint)(_workbook.mapCRC.map(crc) + 1));
                }
                catch (Exception e)
                {
                    throw new SpreadBuilderException(string.Format(Resources.MSOFBTOPTDATA, sheet.Name), e);
                }

                totalsize += image.MsofbtOPTSize;
                ++i;
            }

            lineheader = lines.Count;

            i = 0;
            while (i < lineheader)
            {
                line = lines[i];
                try
                {
                    this.MakeMsofbtOPT(line);
                }
                catch (Exception e)
                {
                    throw new SpreadBuilderException(string.Format(Resources.MSOFBTOPTDATA, sheet.Name), e);
                }

                totalsize += line.MsofbtOPTSize;
                ++i;
            }

            // The master shape is the first image, or the first line when there are no images.
            if (sheet.imagesList.Count != 0)
            {
                image = sheet.imagesList[0]; //just masters
                size = image.MsofbtOPTSize;
            }
            else
            {
                line = lines[0];
                size = line.MsofbtOPTSize;
                image = null;
            }

            //OBJ_image masteralways(or line)
            BiffRecordID recordnumber;
            recordnumber = BiffRecordID.MsoDrawing;
            binWriter.Write((ushort)recordnumber);
            // 138 bytes of master headers plus the first shape's property block.
            binWriter.Write((ushort)(138 + size));

            MSOFBH msofbh = new MSOFBH();
            msofbh.ver = 0x0F;
            msofbh.inst = 0x0000;
            msofbh.fbt = 0xF002;
            int length;
            // 130 fixed bytes, all property blocks, and 58 bytes for each shape after the first.
            // For example, 2 images and 1 line with a total size of 300 give 130 + 300 + 116 =
            // 546.
            length = (int)(130 + totalsize + 58 * (lines.Count + sheet.imagesList.Count - 1));
            msofbh.cbLength = (uint)length;
            this.ExportMSOFBH(binWriter, msofbh);

            msofbh.ver = 0x00;
            //spgr of master always the first	spgr
            msofbh.inst = (ushort)(this._workbook.GetGroupIDFromSheetPtr(sheet));
            msofbh.fbt = 0xF008;
            msofbh.cbLength = 8;
            this.ExportMSOFBH(binWriter, msofbh);
            int numberofmsoobj = sheet.CountMSOObj() + 1;
            binWriter.Write(numberofmsoobj);
            FPSPLcustom fpsplc;
            fpsplc.igroup = msofbh.inst;	//igroup of master
            fpsplc.ichild = (ushort)sheet.CountMSOObj();	//ichild of master=shapecount
            this.ExportFPSPLcustom(binWriter, fpsplc);

            //automatic layout msofbtSpgrContainer
            msofbh.ver = 0x0F;
            msofbh.inst = 0x0000;
            msofbh.fbt = 0xF003;
            // The group container excludes the 24 bytes of drawing header and FDG that come before
            // it.
            msofbh.cbLength = (uint)(length - 24);
            this.ExportMSOFBH(binWriter, msofbh);

            //master newly added
            msofbh.fbt = 0xF004;
            msofbh.cbLength = 40;
            this.ExportMSOFBH(binWriter, msofbh);

            //master newly added
            msofbh.ver = 0x01;
            msofbh.fbt = 0xF009;
            msofbh.cbLength = 16;
            this.ExportMSOFBH(binWriter, msofbh);

            Rectangle tempRect = new Rectangle();
            binWriter.Write(tempRect.Left);
            binWriter.Write(tempRect.Top);
            binWriter.Write(tempRect.Right);
            binWriter.Write(tempRect.Bottom);

            //master newly added second child
            msofbh.ver = 0x02;
            msofbh.fbt = 0xF00A;
            msofbh.cbLength = 8;
            this.ExportMSOFBH(binWriter, msofbh);
            fpsplc.ichild = 0x00;
            this.ExportFPSPLcustom(binWriter, fpsplc);

            //master newly added 2.1 (last in master spgr)
            byte[] lastinlines = new byte[] { 0x05, 0x00, 0x00, 0x00 };
            binWriter.Write(lastinlines);

            //master end
            //write any one pinmapmsofbtopt here.....at the last for each shape for each child
            //write flipping data accordingly.

            //master descriptor1 begin
            msofbh.ver = 0x0F;
            msofbh.inst = 0x0000;
            msofbh.fbt = 0xF004;
            msofbh.cbLength = (uint)(50 + size);
            this.ExportMSOFBH(binWriter, msofbh);

            //FSP image
            msofbh.ver = 0x02;
            if (image != null)
                msofbh.inst = 75;
            else
                msofbh.inst = 20;
            msofbh.fbt = 0xF00A;
            msofbh.cbLength = 8;
            this.ExportMSOFBH(binWriter, msofbh);
            //pmsofbtspt ok ver is 0
            FSP fsp = new FSP();
            fsp.spid.igroup = fpsplc.igroup;
            fsp.spid.ichild = 1;
            fsp.fHaveAnchor = true;
            fsp.fHaveSpt = true;
            if (image == null)
            {
                fsp.fFlipH = EscherGlobals.map_iqu_to_fFlipH(line.tail.iqu);
                fsp.fFlipV = EscherGlobals.map_iqu_to_fFlipV(line.tail.iqu);
            }
            this.ExportFSP(binWriter, fsp);

            //msofbtopt write
            if (image != null)
                binWriter.Write(image.MsofbtOPT);
            else
                binWriter.Write(line.MsofbtOPT);

            //SP 2.2 data=18
            msofbh.ver = 0x00;
            msofbh.inst = 0x00;
            msofbh.fbt = 0xF010;
            msofbh.cbLength = 18;
            this.ExportMSOFBH(binWriter, msofbh);

            //grid fmove and moveto for each object
            ushort tempfmovefromto;
            gridratio grid;
            if (image != null)
            {
                tempfmovefromto = EscherGlobals.transform_fmove_tobiff8(image);
                grid.colL = image.head.colL;
                grid.dxL = image.head.dxL;
                grid.rwT = image.head.rwT;
                grid.dyT = image.head.dyT;
                grid.colR = image.head.colR;
                grid.dxR = image.head.dxR;
                grid.rwB = image.head.rwB;
                grid.dyB = image.head.dyB;
            }
            else  //Line
            {
                tempfmovefromto = EscherGlobals.transform_fmove_tobiff8(line);
                grid.colL = line.head.colL;
                grid.dxL = line.head.dxL;
                grid.rwT = line.head.rwT;
                grid.dyT = line.head.dyT;
                grid.colR = line.head.colR;
                grid.dxR = line.head.dxR;
                grid.rwB = line.head.rwB;
                grid.dyB = line.head.dyB;
            }
            binWriter.Write(tempfmovefromto);
            this.ExportGridratio(binWriter, grid);

            //sp 2.3 data=0;
            msofbh.ver = 0x00;
            msofbh.inst = 0x00;
            msofbh.fbt = 0xF011;
            msofbh.cbLength = 0;
            this.ExportMSOFBH(binWriter, msofbh);

            recordnumber = BiffRecordID.Obj;
            binWriter.Write((ushort)recordnumber);
            if (image != null)
            {
                this.ExportImageObj(binWriter, (ushort)1);
            }
            else
            {
                this.ExportLineObj(binWriter, (ushort)0x01);
            }
        }

        private void ExportImageObj(BinaryWriter binWriter, ushort objid)
        {
            binWriter.Write((ushort)0x26);	//record length
            this.ExportFtCmo(binWriter, (ushort)0x08, objid);
            this.ExportFtCF(binWriter);
            this.ExportFtPioGrbit(binWriter);
            this.ExportFtEnd(binWriter);
        }

        private void ExportLineObj(BinaryWriter binWriter, ushort objid)
        {
            binWriter.Write((ushort)0x1A);	//record length
            this.ExportFtCmo(binWriter, (ushort)0x01, objid);
            this.ExportFtEnd(binWriter);
        }

        /// <summary>
        /// Export all OBJ_Line Records in the worksheet
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="lines"></param>
        /// <param name="sheet"></param>
        private void ExportLines(BinaryWriter binWriter, IList<OBJ_line> lines, DDSheet sheet)
        {
            int totallines = lines.Count;
            OBJ_line line;

            for (int j = 0; j < totallines; ++j)
            {
                line = lines[j];
                //Translate ICV color index
                line.tail.icv = (byte)(0x08 + (byte)(this._colorTranslationTable[line.colorIndex]));
                try
                {
                    this.ExportOBJ_line(binWriter, line, (uint)(j + 1));
                }
                catch (Exception e)
                {
                    throw new SpreadBuilderException(string.Format(Resources.SHEETLINEERROR, sheet.Name), e);
                }
            }
        }

        /// <summary>
        /// This is called only for Biff5 instead of MSODrawings, etc...
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="imagesList"></param>
        private void ExportImagesForBiff7(BinaryWriter binWriter, IList<OBJImage> imagesList)
        {
            int totalimages = imagesList.Count;
            OBJImage tOBJImage;

            for (int j = 0; j < totalimages; ++j)
            {
                tOBJImage = imagesList[j];
                //Translate ICV color index
                tOBJImage.tail.icvFore = (byte)(0x08 + (byte)this._colorTranslationTable[tOBJImage.backcolorindex]);
                tOBJImage.tail.icv = (byte)(0x08 + (byte)this._colorTranslationTable[tOBJImage.linecolorindex]);
                this.ExportOBJImage(binWriter, tOBJImage, (uint)(j + 1), (ushort)(j + 1));
            }
        }

        /// <summary>
        /// Export the ftend member of the OBJ8
        /// </summary>
        /// <param name="binWriter"></param>
        void ExportFtEnd(BinaryWriter binWriter)
        {
            //ft and length of the end subrecord
            int len = 0;
            binWriter.Write(len);
        }


        /// <summary>
        /// Export the ftCf member of the OBJ8
        /// </summary>
        /// <param name="binWriter"></param>
        void ExportFtCF(BinaryWriter binWriter)
        {
            //Clipboard Format
            ushort cf = (ushort)0xFFFF;

            // ft sits in the low word and cb in the high word: ft 7 with 2 data bytes.
            int len = 0x00020007;	//ft 0x07, length 2
            binWriter.Write(len);
            binWriter.Write(cf);
        }

        /// <summary>
        /// Export the ftPioGrbit member of the OBJ8
        /// </summary>
        /// <param name="binWriter"></param>
        void ExportFtPioGrbit(BinaryWriter binWriter)
        {
            int len = 0x00020008;	//ft 0x08, length 2
            ushort grbit = 0x0000;
            binWriter.Write(len);
            binWriter.Write(grbit);
        }

        /// <summary>
        /// Export the ftCmo member of the OBJ8
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="objType">Object Type</param>
        /// <param name="objid">Object Id</param>
        void ExportFtCmo(BinaryWriter binWriter, ushort objType, ushort objid)
        {
            //Common Object Data Record, ft 0x15, length 0x12
            int len = 0x00120015;
            binWriter.Write(len);
            int type = objType;
            binWriter.Write((ushort)type);
            binWriter.Write(objid);

            int option = 0x6011;
            binWriter.Write((ushort)option);

            binWriter.Write((int)0x0);
            binWriter.Write((int)0x0);
            binWriter.Write((int)0x0);
        }

        /// <summary>
        /// Export the FBSE (Binary Storage) to the Biff file
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="fbse"></param>
        /// <remarks>Ver: 8</remarks>
        void ExportFBSE(BinaryWriter binWriter, FBSE fbse)
        {
            binWriter.Write((byte)fbse.btWin32);
            binWriter.Write((byte)fbse.btMacOS);
            binWriter.Write(fbse.rgbUid);
            binWriter.Write(fbse.tag);
            binWriter.Write(fbse.size);
            binWriter.Write(fbse.cRef);
            binWriter.Write(fbse.foDelay);
            binWriter.Write((byte)fbse.usage);
            binWriter.Write(fbse.cbName);
            binWriter.Write(fbse.unused2);
            binWriter.Write(fbse.unused3);
        }

        /// <summary>
        /// Export the Drawing Group Table
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="fDGGcustom"></param>
        /// <remarks>two dwords with intricate bit fields</remarks>
        void ExportFDGGcustom(BinaryWriter binWriter, FDGGcustom fDGGcustom)
        {
            this.ExportFPSPLcustom(binWriter, fDGGcustom.spidMax);
            binWriter.Write(fDGGcustom.cidcl);
            binWriter.Write(fDGGcustom.cspSaved);
            binWriter.Write(fDGGcustom.cdgSaved);
        }

        /// <summary>
        /// Export the FPSPLcustom to the Biff file
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="fPSPLcustom"></param>
        void ExportFPSPLcustom(BinaryWriter binWriter, FPSPLcustom fPSPLcustom)
        {
            uint fPSPLcustomBytes = 0x00;
            fPSPLcustomBytes |= fPSPLcustom.ichild;
            // ichild takes the low 10 bits and igroup the bits above them. igroup 1 with ichild 3
            // packs to 0x403.
            fPSPLcustomBytes |= (fPSPLcustom.igroup << 10);
            binWriter.Write(fPSPLcustomBytes);
        }

        /// <summary>
        /// Export the FOPTE record to the Biff file
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="fOPTE"></param>
        void ExportFOPTE(BinaryWriter binWriter, FOPTE fOPTE)
        {

            ushort binvalcaster = 0;
            binvalcaster |= fOPTE.pid;

            if (fOPTE.fBid == true)
                binvalcaster |= 0x4000;//16384
            else
                binvalcaster &= 0xBFFF;//49151  

            if (fOPTE.fComplex == true)
                binvalcaster |= 0x8000;//32768
            else
                binvalcaster &= 0x7FFF;//32767

            binWriter.Write(binvalcaster);
            binWriter.Write(fOPTE.op);
        }

        /// <summary>
        /// Export the FSP structure
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="fsp"></param>
        void ExportFSP(BinaryWriter binWriter, FSP fsp)
        {
            this.ExportFPSPLcustom(binWriter, fsp.spid);

            uint bytecaster = 0x0;

            if (fsp.fGroup == true)
                bytecaster |= 0xFFFFF001u;
            else
                bytecaster &= 0xFFEu;

            if (fsp.fChild == true)
                bytecaster |= 0xFFFFF002u;
            else
                bytecaster &= 0xFFDu;

            if (fsp.fPatriarch == true)
                bytecaster |= 0xFFFFF004u;
            else
                bytecaster &= 0xFFBu;

            if (fsp.fDeleted == true)
                bytecaster |= 0xFFFFF008u;
            else
                bytecaster &= 0xFF7u;

            if (fsp.fOleShape == true)
                bytecaster |= 0xFFFFF010u;
            else
                bytecaster &= 0xFEFu;

            if (fsp.fHaveMaster == true)
                bytecaster |= 0xFFFFF020u;
            else
                bytecaster &= 0xFDFu;

            if (fsp.fFlipH == true)
                bytecaster |= 0xFFFFF040u;
            else
                bytecaster &= 0xFBFu;

            if (fsp.fFlipV == true)
                bytecaster |= 0xFFFFF080u;
            else
                bytecaster &= 0xF7Fu;

            if (fsp.fConnector == true)
                bytecaster |= 0xFFFFF100u;
            else
                bytecaster &= 0xEFFu;

            if (fsp.fHaveAnchor == true)
                bytecaster |= 0xFFFFF200u;
            else
                bytecaster &= 0xDFFu;

            if (fsp.fBackground == true)
                bytecaster |= 0xFFFFF400u;
            else
                bytecaster &= 0xBFFu;

            if (fsp.fHaveSpt == true)
                bytecaster |= 0xFFFFF800u;
            else
                bytecaster &= 0x7FFu;

            bytecaster &= 0xFFFu;//4095

            binWriter.Write(bytecaster);
        }

        /// <summary>
        /// Export the gridratio structure
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="gr"></param>
        void ExportGridratio(BinaryWriter binWriter, gridratio gr)
        {
            //Ratio in the grid
            binWriter.Write((ushort)gr.colL);
            binWriter.Write(gr.dxL);
            binWriter.Write((ushort)gr.rwT);
            binWriter.Write(gr.dyT);
            binWriter.Write((ushort)gr.colR);
            binWriter.Write(gr.dxR);
            binWriter.Write((ushort)gr.rwB);
            binWriter.Write(gr.dyB);	//gridratio fmovefrom structure
        }

        /// <summary>
        /// Export the MSOFBH Structure
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="msofbh"></param>
        /// <remarks>FBT is ushort.
        ///          cbLength is uint.
        ///          length of the total record.
        ///          ver continue upto 0th bit, i.e 0x000F
        ///          inst continue upto 11th bit, i.e.0FFF0
        /// </remarks>
        void ExportMSOFBH(BinaryWriter binWriter, MSOFBH msofbh)
        {
            ushort usavecaster = 0x00;
            usavecaster |= (ushort)(msofbh.ver & 0x0F);
            // ver takes the low 4 bits and inst the upper 12. ver 0xF with inst 3 packs to 0x003F.
            usavecaster |= (ushort)(msofbh.inst << 4);
            binWriter.Write(usavecaster);
            usavecaster = msofbh.fbt;
            binWriter.Write(usavecaster);
            binWriter.Write(msofbh.cbLength);
        }

        /// <summary>
        /// export the metafile header
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="header"></param>
        void ExportMSOMetaHeader(BinaryWriter binWriter, MSOMetaHeader header)
        {
            if (header.m_rgbUid != null)
                binWriter.Write(header.m_rgbUid);
            binWriter.Write(header.m_cb);
            binWriter.Write(header.m_rcBounds.Left);
            binWriter.Write(header.m_rcBounds.Top);
            binWriter.Write(header.m_rcBounds.Right);
            binWriter.Write(header.m_rcBounds.Bottom);
            binWriter.Write(header.m_ptSize.X);
            binWriter.Write(header.m_ptSize.Y);
            binWriter.Write((int)(header.m_cbSave));
            binWriter.Write((byte)header.m_fCompression);
            binWriter.Write(header.m_fFilter);
        }

        /// <summary>
        /// export the PNG header
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="header"></param>
        void ExportMSOPNGHeader(BinaryWriter binWriter, MSOPNGHeader header)
        {

            binWriter.Write(header.m_rgbUid);
            // A zero tag is written as 0xFF.
            if (header.m_bTag == 0)
            {
                header.m_bTag = 0xFF;
            }
            binWriter.Write(header.m_bTag);
        }

        /// <summary>
        /// Export OBJ Bit Field part grBit 2.
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="obj"></param>
        void ExportOBJ_MFtail_grbit(BinaryWriter binWriter, OBJ_MFtail_grbit obj)
        {
            byte t;
            t = 0;
            if (obj.fAutoPict)
                t |= 0x01;
            else
                t &= 0xFE;
            if (obj.fDde)
                t |= 0x02;
            else
                t &= 0xFD;
            if (obj.fIcon)
                t |= 0x04;
            else
                t &= 0xFB;

            byte temp;
            temp = obj.reserved;
            t |= (byte)(temp << 3);

            binWriter.Write(t);

            binWriter.Write(obj.Reserved2);
        }

        /// <summary>
        /// Export the OBJhead
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="head"></param>
        void ExportOBJhead(BinaryWriter binWriter, OBJhead head)
        {
            binWriter.Write((int)head.cObj);
            binWriter.Write(head.OT);
            binWriter.Write(head.id);
            ExportOBJ_grbit(binWriter, head.grbit);
            binWriter.Write((ushort)head.colL);
            binWriter.Write(head.dxL);
            binWriter.Write((ushort)head.rwT);
            binWriter.Write(head.dyT);
            binWriter.Write((ushort)head.colR);
            binWriter.Write(head.dxR);
            binWriter.Write((ushort)head.rwB);
            binWriter.Write(head.dyB);
            binWriter.Write(head.cbMacro);
            binWriter.Write((ushort)0x00);
        }

        /// <summary>
        /// Export the OBJ_grbit
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="grbit"></param>
        void ExportOBJ_grbit(BinaryWriter binWriter, OBJ_grbit grbit)
        {
            ushort usBinFieldCaster;
            usBinFieldCaster = 0;

            if (grbit.fSel)
                usBinFieldCaster |= 0x0001;
            else
                usBinFieldCaster &= 0xFFFE;

            if (grbit.fAutoSize)
                usBinFieldCaster |= 0x0002;
            else
                usBinFieldCaster &= 0xFFFD;

            if (grbit.fMove)
                usBinFieldCaster |= 0x0004;
            else
                usBinFieldCaster &= 0xFFFB;

            usBinFieldCaster &= 0xFFF7;

            if (grbit.fLocked)
                usBinFieldCaster |= 0x0010;
            else
                usBinFieldCaster &= 0x0FFE;

            usBinFieldCaster &= 0xFFDF;

            usBinFieldCaster &= 0xFFBF;

            if (grbit.fGrouped)
                usBinFieldCaster |= 0x0080;
            else
                usBinFieldCaster &= 0xFF7F;

            if (grbit.fHidden)
                usBinFieldCaster |= 0x0100;
            else
                usBinFieldCaster &= 0xFEFF;

            if (grbit.fVisible)
                usBinFieldCaster |= 0x0200;
            else
                usBinFieldCaster &= 0xFDFF;

            if (grbit.fPrint)
                usBinFieldCaster |= 0x0400;
            else
                usBinFieldCaster &= 0xFBFF;

            usBinFieldCaster &= 0x07FF;

            binWriter.Write(usBinFieldCaster);
        }

        /// <summary>
        /// export OBJ_line here.
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="line"></param>
        /// <param name="objectNumber"></param>
        void ExportOBJ_line(BinaryWriter binWriter, OBJ_line line, uint objectNumber)
        {
            // The object number and id are both the 1-based position of the line in the sheet.
            ushort BIFF_objectId = (ushort)objectNumber;
            line.head.cObj = objectNumber;
            line.head.id = BIFF_objectId;

            ushort recordnumber = (ushort)BiffRecordID.Obj;
            binWriter.Write(recordnumber);
            //length
            ushort recordlength = 0x2A;
            binWriter.Write(recordlength);
            this.ExportOBJhead(binWriter, line.head);
            //append reserved 4bytes
            binWriter.Write((uint)0x00);
            //tail
            this.ExportOBJlinetail(binWriter, line.tail);
        }

        /// <summary>
        /// MSODRAWING MakeMsofbtOPT
        /// </summary>
        /// <param name="image"></param>
        /// <param name="cnt"></param>
        void MakeMsofbtOPT(OBJImage image, uint cnt)
        {
            //write this ms to stream
            System.IO.MemoryStream ms;
            ms = new System.IO.MemoryStream();
            System.IO.BinaryWriter biffWriter = new BinaryWriter(ms, Encoding.Unicode);
            int posOffset;
            posOffset = (int)biffWriter.Seek(0, SeekOrigin.Current);
            MSOFBH msofbh = new MSOFBH();
            uint inst;
            // Two properties are always written (the blip reference and the name), so counting
            // starts at 2. Each optional property adds 1.
            inst = 0x02;
            msofbh.ver = 0x03;
            msofbh.fbt = 0xF00B;
            this.ExportMSOFBH(biffWriter, msofbh);

            //cropping data fopte
            FOPTE fopte = new FOPTE();

            //  msoTrue, In Biff8, it equal that  FixedPoint.fixed == 0 and FixedPoint.float != 0
            //  In order to simplified, use msoTrue to represent fixed point value greate than zero

            if (image.CropFromTop != 0.0)
            {
                fopte.pid = 0x100;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = BitConverter.ToUInt32(SpreadUtility.CreateFixedPoint(image.CropFromTop), 0);
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            if (image.CropFromBottom != 0.0)
            {
                fopte.pid = 0x101;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = BitConverter.ToUInt32(SpreadUtility.CreateFixedPoint(image.CropFromBottom), 0);
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            if (image.CropFromLeft != 0.0)
            {
                fopte.pid = 0x102;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = BitConverter.ToUInt32(SpreadUtility.CreateFixedPoint(image.CropFromLeft), 0);
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            if (image.CropFromRight != 0.0)
            {
                fopte.pid = 0x103;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = BitConverter.ToUInt32(SpreadUtility.CreateFixedPoint(image.CropFromRight), 0);
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            //fill reference to actual metafile/image stored in the PDB file offset to this Metafile
            //uid's reference relative to their respective PDB images
            fopte.pid = 0x104;
            fopte.fComplex = false;
            fopte.fBid = true;
            // A 1-based index into the deduplicated blip store. The caller passes map(crc) + 1.
            fopte.op = cnt;
            this.ExportFOPTE(biffWriter, fopte);

            //creation name
            string name = "PNGTEST\0";
            fopte.pid = 0x105;
            fopte.fBid = true;
            fopte.fComplex = true;
            // A complex property. Its value is the byte length of the UTF-16 name written after
            // the fixed entries, "PNGTEST\0" being 16 bytes.
            fopte.op = (uint)Encoding.Unicode.GetByteCount(name);
            this.ExportFOPTE(biffWriter, fopte);

            //fill background color
            if (image.tail.fls == 1)//fext+
            {
                //write associated msofbtOPTs
                fopte.pid = 0x180;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = 0x00000000;
                this.ExportFOPTE(biffWriter, fopte);
                inst += 1;

                fopte.pid = 0x181;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = image.biff8backcolor.val;
                this.ExportFOPTE(biffWriter, fopte);
                inst += 1;

                fopte.pid = 0x1BF;
                fopte.fBid = false;
                fopte.fComplex = false;
                byte[] protection = new byte[4];
                byte[] snippet = BitConverter.GetBytes((short)0x10);
                snippet.CopyTo(protection, 0);
                snippet.CopyTo(protection, 2);

                fopte.op = BitConverter.ToUInt32(protection, 0);
                this.ExportFOPTE(biffWriter, fopte);
                inst += 1;
            }

            //7linex,20arc,75pic
            if (image.LineWidth > 0)
            {
                fopte.pid = 0x1C0;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = image.biff8linecolor.val;				//ie default blue or its some other color
                this.ExportFOPTE(biffWriter, fopte);
                inst += 1;

                //shape without outline,0 arrowheads,no brushtype
                fopte.pid = 0x1C4;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = 0x00000000;
                this.ExportFOPTE(biffWriter, fopte);
                inst += 1;

                fopte.pid = 0x1CB;
                fopte.fBid = false;
                fopte.fComplex = false;
                // Converts the width from pixels at 96 per inch to EMU at 914400 per inch. A
                // 2-pixel line becomes 19050.
                fopte.op = (uint)((((float)image.LineWidth) / 96f) * 914400f);
                this.ExportFOPTE(biffWriter, fopte);
                inst += 1;

                fopte.pid = 0x1CE;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = (uint)image.biff8linestyle;
                this.ExportFOPTE(biffWriter, fopte);
                inst += 1;

               

                fopte.pid = 0x1FF;
                fopte.fBid = false;
                fopte.fComplex = false;
                byte[] protection = new byte[4];
                byte[] snippet = BitConverter.GetBytes((short)0x18);
                snippet.CopyTo(protection, 0);
                snippet.CopyTo(protection, 2);
                fopte.op = BitConverter.ToUInt32(protection, 0);
                this.ExportFOPTE(biffWriter, fopte);
                inst += 1;
            }

           

            string temp = image.m_hyperlink;

            if (temp.Length != 0)
            {
                fopte.pid = 0x382;
                fopte.fBid = true;
                fopte.fComplex = true;
                // Twice the character count plus 46. The 46 is the 40-byte link block, 4 bytes of
                // length and a 2-byte terminator. A 10-character link gives 66.
                fopte.op = (uint)(temp.Length * 2) + (46);
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            if (temp.Length != 0)
            {
                fopte = new FOPTE();
                fopte.pid = 0x3BF;
                fopte.fBid = false;
                fopte.fComplex = false;
                fopte.op = 0x00080008;
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }


            biffWriter.Write(Encoding.Unicode.GetBytes(name));

            if (temp.Length != 0)
            {
                biffWriter.Write(Excel_Hyperlink_Magic);
                // A terminator is added before writing, so the length written is (characters + 1)
                // × 2.
                temp += '\0';
                biffWriter.Write(temp.Length * 2);
                biffWriter.Write(Encoding.Unicode.GetBytes(temp));
                temp.TrimEnd('\0');
            }

            int length;
            length = (int)biffWriter.Seek(0, SeekOrigin.Current);
            // cbLength excludes the 8-byte header.
            msofbh.cbLength = (uint)(length - 8);
            msofbh.inst = (ushort)inst;
            // The header is written first as a placeholder and rewritten here with the real byte
            // length and property count, because both are known only after the properties have
            // been written.
            biffWriter.Seek(posOffset, SeekOrigin.Begin);
            this.ExportMSOFBH(biffWriter, msofbh);
            image.MsofbtOPT = ms.ToArray();
            ms.Close();
            ms = null;
            //store this byte array to be written in sheet msodrawing
        }

        /// <summary>
        /// MSODRAWING MakeMsofbtOPT for lines
        /// </summary>
        /// <param name="line"></param>
        void MakeMsofbtOPT(OBJ_line line)
        {
            //write this ms to stream
            System.IO.MemoryStream ms;
            ms = new System.IO.MemoryStream();
            BinaryWriter biffWriter = new BinaryWriter(ms);

            int posOffset;
            posOffset = (int)biffWriter.Seek(0, SeekOrigin.Current);
            MSOFBH msofbh = new MSOFBH();
            uint inst;

            // 8 entries are always written for a line. Line style, dashing and arrowheads add to
            // this count.
            inst = 0x08;
            msofbh.ver = 0x03;
            msofbh.inst = (ushort)(inst);
            msofbh.fbt = 0xF00B;
            msofbh.cbLength = 0;
            this.ExportMSOFBH(biffWriter, msofbh);

            //linepart one properties are all values
            FOPTE fopte = new FOPTE();
            fopte.pid = 0xBF;	//beginPropertyRecord
            fopte.op = 0x00080008;
            this.ExportFOPTE(biffWriter, fopte);

            fopte.pid = 0x144;	//fillStyleBooleanProperties
            fopte.op = 0x00000004;
            this.ExportFOPTE(biffWriter, fopte);

            fopte.pid = 0x17F;	//fillStyleBooleanProperties
            fopte.op = 0x00010000;
            this.ExportFOPTE(biffWriter, fopte);

            //optional(shape without outline)
            fopte.pid = 0x1BF;	//shapeLockBooleanProperties
            fopte.op = 0x00110000;	//shapeLockBooleanProperties
            this.ExportFOPTE(biffWriter, fopte);

            fopte.pid = 0x1C0;	//lineColor
            fopte.op = (uint)line.biff8linecolor;
            this.ExportFOPTE(biffWriter, fopte);

            fopte.pid = 0x1CB;	//lineWidth
            // Converts line weight to EMU at 12700 per point. A weight of 2 gives 25400.
            fopte.op = (uint)(line.biff8lineweight) * 12700;
            this.ExportFOPTE(biffWriter, fopte);

            int linestyle = line.biff8linestyle;
            switch (linestyle)
            {
                // Styles 0 and 0x0C write no line-style property.
                case 0x00:
                case 0x0C:
                    break;
                default:
                    {
                        fopte.pid = 0x1CE;  //lineStyle
                        // Style 0x0B is written as 2 and is followed by a dashing property of 0.
                        if (0x0B == linestyle)
                            fopte.op = 0x00000002;
                        else
                            fopte.op = (uint)linestyle;
                        this.ExportFOPTE(biffWriter, fopte);
                        inst++;
                    }
                    break;
            }

            if (0x0B == linestyle)
            {
                fopte.pid = 0x1D7;  //lineDashing
                fopte.op = 0x00000000;
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            if (line.hasstartAH())
            {
                fopte.pid = 0x1D0;  //lineStartArrowhead,
                fopte.op = line.ah.startstyle;
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            if (line.hasendAH())
            {
                fopte.pid = 0x1D1;	//lineEndArrowhead
                fopte.op = line.ah.endstyle;
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            if (line.hasstartAH())
            {
                fopte.pid = 0x1D2;	//lineStartArrowWidth
                fopte.op = line.ah.startwidth;
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
                fopte.pid = 0x1D3;	//lineStartArrowLength
                fopte.op = line.ah.startlength;
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            if (line.hasendAH())
            {
                fopte.pid = 0x1D4;	//lineEndArrowWidth
                fopte.op = line.ah.endwidth;
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
                fopte.pid = 0x1D5;	//lineEndArrowLength
                fopte.op = line.ah.endlength;
                this.ExportFOPTE(biffWriter, fopte);
                inst++;
            }

            fopte.pid = 0x1FF;		//lineBooleanProperties
            fopte.op = 0x00180018;
            this.ExportFOPTE(biffWriter, fopte);

            fopte.pid = 0x3BF;		//hitTestBooleanProperties
            fopte.op = 0x00080000;
            this.ExportFOPTE(biffWriter, fopte);

            // The buffer position after the last property is the full size including the header.
            // It is saved so that shape records can reserve space for it.
            line.MsofbtOPTSize = (int)biffWriter.Seek(0, SeekOrigin.Current);
            biffWriter.Seek(posOffset, SeekOrigin.Begin);
            msofbh.cbLength = (uint)((line.MsofbtOPTSize) - 8);
            msofbh.inst = (ushort)inst;
            this.ExportMSOFBH(biffWriter, msofbh);
            line.MsofbtOPT = ms.ToArray();
            ms.Close();
            ms = null;
        }

        /// <summary>
        /// OBJ image LineTail declaration for OBJ Image
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="obj"></param>
        void ExportOBJlinetail(BinaryWriter binWriter, OBJlinetail obj)
        {
            // Biff5: ICV, Biff8: ICVT(without flag fAuto), One DWORD. BIFF8 (0x500) NOTE: 
            binWriter.Write(obj.icv);
            binWriter.Write(obj.lns);
            binWriter.Write(obj.lnw);
            binWriter.Write(obj.fAuto);
            binWriter.Write(obj.es);
            binWriter.Write(obj.iqu);

            binWriter.Write((byte)0x00);	// rgchTail reserved only 1 byte
        }

        /// <summary>
        /// OBJ image header declaration for OBJ Image
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="oImage"></param>
        void ExportOBJImage(BinaryWriter binWriter, OBJImage oImage, uint objectNumber, ushort objectID)
        {
            //First Record,Record Number=0x5D=93
            BiffRecordID sheetRecord = BiffRecordID.Obj;
            ushort recordlength = 0x003C;
            binWriter.Write((ushort)sheetRecord);
            binWriter.Write(recordlength);

            //Fill in the OBJ header for the IMAGE, #define OBJ_IMAGE 0x0008
            binWriter.Write(objectNumber);
            binWriter.Write((ushort)0x0008);
            binWriter.Write(objectID);

            //Specify in what direction it can be moved and resized.
            byte temp;
            temp = 0;
            temp |= (byte)0x02;		// lock become true, we can copy/move/modify in the Excel
            temp |= (byte)0x04;		// object will be move if the cell move.
            binWriter.Write(temp);

            temp = 0;
            temp |= (byte)0x02;
            temp |= (byte)0x04;
            binWriter.Write(temp);

            // Write the Reference,colL:RowTweakRatio:colR:rwB in GridRatio.
            binWriter.Write((ushort)oImage.head.colL);
            binWriter.Write(oImage.head.dxL);
            binWriter.Write((ushort)oImage.head.rwT);
            binWriter.Write(oImage.head.dyT);
            binWriter.Write((ushort)oImage.head.colR);
            binWriter.Write(oImage.head.dxR);
            binWriter.Write((ushort)oImage.head.rwB);
            binWriter.Write(oImage.head.dyB);

            // Write Null-Bytes 6 Bytes+1 Byte as per Biff 5 Doc Errata
            binWriter.Write((ushort)0x00);
            byte[] tempNull = new byte[6];
            binWriter.Write(tempNull);
            binWriter.Write((byte)0x00);

            // ole Objects are not used.
            binWriter.Write((byte)0x00);
            binWriter.Write((byte)0x00);
            binWriter.Write((byte)0x00);
            binWriter.Write((byte)0x00);
            binWriter.Write((byte)0x00);
            binWriter.Write((byte)0x00);
            binWriter.Write((byte)0x00);

            // Write Other Statistics, i.e. 18 Additional Bytes .
            binWriter.Write((ushort)0x00);
            binWriter.Write((ushort)0x02);
            binWriter.Write((uint)0x400552);
            binWriter.Write((ushort)0x00);
            binWriter.Write((ushort)0x00);
            binWriter.Write((ushort)0x100);
            binWriter.Write((uint)0);

            byte[] metabuffer = new byte[0];	//Store image in a buffer
            //Metafile or bmp should be supplied.
            if (null != oImage.OriginalImageObject)
            {
                // The original image is used when it exists. Otherwise the image is rebuilt from
                // its stored bytes so that it can be converted to a metafile.
                metabuffer = MetafileSaver.UnmanagedWmfFromImage(oImage.OriginalImageObject);
            }
            else
            {
                using (Image oIt = System.Drawing.Image.FromStream(new MemoryStream(oImage.pmf)))
                {
                    metabuffer = MetafileSaver.UnmanagedWmfFromImage(oIt);
                }
            }

            if (metabuffer.Length != 0)
            {
                //Construct IMDATA Stream from UnmanagedWmfBuffer
                System.IO.MemoryStream stIm = new MemoryStream();
                BinaryWriter bwImage = new BinaryWriter(stIm);

                bwImage.Write((ushort)0x02);
                bwImage.Write((ushort)0x01);
                // The size field covers the metafile plus 16 bytes of header and trailer fields
                // written around it.
                bwImage.Write((uint)(metabuffer.Length + (8 + 8)));
                bwImage.Write((ushort)0x08);
                //OleImpl	:	if you change write the changes in the following code also
                bwImage.Write((ushort)0x059B);
                bwImage.Write((ushort)0x0565);
                bwImage.Write((ushort)0x00);

                //Write the Actual Metafile Buffer here
                bwImage.Write(metabuffer);
                metabuffer = null;

                bwImage.Write((uint)0x00);	//Document type = Metafile
                bwImage.Write((uint)0x83001C);	//End Marker

                byte[] rawdata1 = stIm.ToArray();
                bwImage.Close();
                stIm = null;
                int length = rawdata1.Length;

                // IMDATA is split in the same way. The first record takes 0x81C bytes and each
                // CONTINUE takes 0x814.
                int thelimit = 0x81C;
                int i = 0;
                #region Continue records for arbitrarily long data
                //When surpassing the limit, We need to write out Continue Records
                thelimit = 0x81C;
                BiffRecordID sheetRecord2 = BiffRecordID.IMData;	//Excel Record Type Default
                while (0 < length)
                {
                    thelimit = Math.Min(thelimit, length);
                    binWriter.Write((ushort)sheetRecord2);
                    binWriter.Write((ushort)thelimit);
                    binWriter.Write(rawdata1, i, thelimit);
                    i += thelimit;
                    length -= thelimit;
                    sheetRecord2 = BiffRecordID.Continue;
                    thelimit = 0x814;
                }
                #endregion
            }
        }


        /// <summary>
        /// OBJ image MetafileTail declaration for OBJ Image
        /// </summary>
        /// <param name="binWriter"></param>
        /// <param name="obj"></param>
        void ExportOBJmetafiletail(BinaryWriter binWriter, OBJmetafiletail obj)
        {
            //Biff5: icvBack:icvFore, Biff8: fls,fAuto,ICVF:ICV Reversed:ICVT

            binWriter.Write(obj.icvBack);
            binWriter.Write(obj.icvFore);
            binWriter.Write((byte)0x01);    //fls
            binWriter.Write((byte)0x01);    //fAuto
            binWriter.Write(obj.icv);
            binWriter.Write((byte)0x00);
            binWriter.Write((byte)0x00);
            binWriter.Write((byte)0x01);

            binWriter.Write((ushort)0x00);
            binWriter.Write((ushort)0x02);
            binWriter.Write((uint)0x400552);
            binWriter.Write((uint)0x00);
            binWriter.Write((ushort)0x00);
            binWriter.Write((ushort)0x01);
            binWriter.Write((uint)0x00);
        }

        public BiffExport()
        {
        }
    }

}
