/*
 * Reads and writes the subrecords of a BIFF8 OBJ record, for drawing objects and form controls, on
 * a Biff8RecordStream. LoadObj and the Obj Save method drive the sequence. The common FtCmo
 * subrecord comes first, and its object type decides which later subrecords are read or written
 * and in what order: fixed-size subrecords, an optional macro formula, type-specific formula and
 * data subrecords, then a 4-byte terminator. Each subrecord's Load method matches the 2-byte type
 * id through ObjUtilities.ReadAndVerifyFt, skips or reads a 2-byte size, and reads the fields; its
 * Save extension writes type, size and fields in the same order. Formula structures (ObjFmla,
 * ObjectParsedFormula, FtPictFmla) write a zero size placeholder, then seek back and patch it once
 * the content length is known.
 */
using System;
using System.IO;
using Infragistics.Documents.Excel.FormulaUtilities.Tokens;

namespace Infragistics.Documents.Excel.Serialization.BIFF8.OBJRecords
{
    internal static class ObjExtensionMethods
    {
		#region Obj extensions

		/// <summary>
		/// Every step reads from loadManager.CurrentRecordStream at its current position, so the
		/// order of calls here must match the order in which Save writes the subrecords.
		/// </summary>
		public static void LoadObj(this Obj obj, WorkbookLoadManagerExcel2003 loadManager)
		{
			obj.cmo = ObjExtensionMethods.LoadFtCmo(loadManager);

			// Based on the object type, load the remaining subrecords in the appropriate order.
			ObjectType otype = obj.cmo.Ot;

			// This first switch reads the fixed-size subrecords that sit directly after FtCmo;
			// types with no such subrecord read nothing here.
			switch (otype)
			{
				case ObjectType.Group:
					obj.gmo = ObjExtensionMethods.LoadFtGmo(loadManager);
					break;

				case ObjectType.Picture:
					// When the picture format or flags subrecord is absent, a default object is
					// stored instead, so a loaded picture always has both; TryLoadFtPictFmla later
					// reads the owner's PictFlags.
					obj.pictFormat = ObjExtensionMethods.LoadFtCf(loadManager) ?? new FtCf();
					obj.pictFlags = ObjExtensionMethods.LoadFtPioGrbit(loadManager) ?? new FtPioGrbit(false);
					break;

				case ObjectType.OptionButton:
				case ObjectType.CheckBox:
					obj.cbls = ObjExtensionMethods.LoadFtCbls(loadManager);

					if (otype == ObjectType.OptionButton)
						obj.rbo = ObjExtensionMethods.LoadFtRbo(loadManager);

					break;

				case ObjectType.Spinner:
				case ObjectType.ScrollBar:
				case ObjectType.ListBox:
				case ObjectType.ComboBox:
					obj.sbs = ObjExtensionMethods.LoadFtSbs(loadManager);
					break;

				case ObjectType.Comment:
					obj.nts = ObjExtensionMethods.LoadFtNts(loadManager);
					break;

				case ObjectType.GroupBox:
				case ObjectType.DialogBox:
				case ObjectType.Label:
				case ObjectType.EditBox:
				case ObjectType.Polygon:
					break;

				default:
					break;
			}

			// The macro subrecord is optional for every object type: when the next type id does
			// not match, TryLoadFtMacro rewinds and returns null.
			obj.macro = ObjExtensionMethods.TryLoadFtMacro(loadManager);

			// This second switch reads the subrecords that follow the macro: link or picture
			// formulas first, then the type's data subrecord.
			switch (otype)
			{
				case ObjectType.Picture:
					obj.pictFmla = ObjExtensionMethods.TryLoadFtPictFmla(loadManager, obj);
					break;

				case ObjectType.CheckBox:
				case ObjectType.OptionButton:
					obj.linkFmla = ObjExtensionMethods.TryLoadObjLinkFmla(loadManager, obj);
					// Checkbox data comes after the optional link formula; for option buttons the
					// radio data follows it.
					obj.checkBox = ObjExtensionMethods.LoadFtCblsData(loadManager, obj);

					if (otype == ObjectType.OptionButton)
						obj.radioButton = ObjExtensionMethods.LoadFtRboData(loadManager);

					break;

				case ObjectType.Spinner:
				case ObjectType.ScrollBar:
				case ObjectType.ListBox:
				case ObjectType.ComboBox:
					obj.linkFmla = ObjExtensionMethods.TryLoadObjLinkFmla(loadManager, obj);

					if (otype == ObjectType.ListBox || otype == ObjectType.ComboBox)
						obj.list = ObjExtensionMethods.LoadFtLbsData(loadManager, obj);

					break;

				case ObjectType.EditBox:
					obj.edit = ObjExtensionMethods.LoadFtEdoData(loadManager);
					break;

				case ObjectType.GroupBox:
					obj.gbo = ObjExtensionMethods.LoadFtGboData(loadManager);
					break;

				default:
					break;
			}

			switch (otype)
			{
				// Eat the 4 nulls at the end of this object's stream
				case ObjectType.ListBox:
				case ObjectType.ComboBox:
					break;

				default:
					// The 4 bytes are read and discarded; their value is not checked.
					loadManager.CurrentRecordStream.ReadUInt32();
					break;
			}
		}

		/// <summary>
		/// Writes the subrecords in the same order LoadObj reads them. Nothing is written when cmo
		/// is null. A missing required subrecord stops writing at that point, so everything after
		/// it is omitted, including the 4-byte terminator.
		/// </summary>
		public static void Save(this Obj obj, WorkbookSaveManagerExcel2003 saveManager)
		{
			if (obj.cmo == null)
				return;

			obj.cmo.Save(saveManager);

			ObjectType otype = obj.cmo.Ot;

			switch (otype)
			{
				case ObjectType.Group:
					if (obj.gmo == null) return;
					obj.gmo.Save(saveManager);
					break;

				case ObjectType.Picture:
					if (obj.pictFormat == null) return;
					if (obj.pictFlags == null) return;

					obj.pictFormat.Save(saveManager);
					obj.pictFlags.Save(saveManager);
					break;

				case ObjectType.CheckBox:
				case ObjectType.OptionButton:
					if (obj.cbls == null) return;
					obj.cbls.Save(saveManager);

					if (otype == ObjectType.OptionButton)
					{
						if (obj.rbo == null)
							return;

						obj.rbo.Save(saveManager);
					}

					break;

				case ObjectType.Spinner:
				case ObjectType.ScrollBar:
				case ObjectType.ListBox:
				case ObjectType.ComboBox:
					if (obj.sbs == null) return;
					obj.sbs.Save(saveManager);
					break;

				case ObjectType.Comment:
					if (obj.nts == null) return;
					obj.nts.Save(saveManager);
					break;

				case ObjectType.GroupBox:
				case ObjectType.DialogBox:
				case ObjectType.Label:
				case ObjectType.EditBox:
				case ObjectType.Polygon:
					break;

				default:
					break;
			}

			// The macro is optional; FtMacro.Save itself writes nothing when its formula is null.
			if (obj.macro != null)
				obj.macro.Save(saveManager);


			switch (otype)
			{
				case ObjectType.Picture:
					if (obj.pictFmla != null)
						obj.pictFmla.Save(saveManager, obj);
					break;

				case ObjectType.CheckBox:
				case ObjectType.OptionButton:

					if (obj.linkFmla != null)
						obj.linkFmla.Save(saveManager, obj);

					if (obj.checkBox == null) 
						return;

					obj.checkBox.Save(saveManager, obj);

					if (otype == ObjectType.OptionButton)
					{
						if (obj.radioButton == null) 
							return;

						obj.radioButton.Save(saveManager);
					}

					break;

				case ObjectType.Spinner:
				case ObjectType.ScrollBar:
				case ObjectType.ListBox:
				case ObjectType.ComboBox:
					if (obj.linkFmla != null)
						obj.linkFmla.Save(saveManager, obj);

					if (otype == ObjectType.ListBox || otype == ObjectType.ComboBox)
					{
						if (obj.list == null) 
							return;

						obj.list.Save(saveManager, obj);
					}

					break;

				case ObjectType.EditBox:
					if (obj.edit == null)
						return;

					obj.edit.Save(saveManager);
					break;

				case ObjectType.GroupBox:
					if (obj.gbo == null) 
						return;

					obj.gbo.Save(saveManager);
					break;

				default:
					break;
			}

			switch (otype)
			{
				// no padding for list or dropdown
				case ObjectType.ListBox:
				case ObjectType.ComboBox:
					break;

				default:
					// Write out 4 nulls at the end of this object's stream
					saveManager.CurrentRecordStream.Write(((uint)0));
					break;
			}
		}
		#endregion 

		#region FtCbls extensions
		/// <summary>
		/// Reads the subrecord under the HasMacro id: the size word is skipped and three 4-byte
		/// fields are read, which Save writes back with a size of 12.
		/// </summary>
		public static FtCbls LoadFtCbls(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.HasMacro) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			FtCbls ftcbls = new FtCbls();

			// skip cbFmcbls
			bs.ReadUInt16();

			ftcbls.unused1 = bs.ReadUInt32();

			ftcbls.unused2 = bs.ReadUInt32();

			ftcbls.unused3 = bs.ReadUInt32();

			return ftcbls;
		}

		public static void Save(this FtCbls ftcbls, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			bs.Write(((ushort)(OBJRecordType.HasMacro)));
			// 12 is the three 4-byte fields that follow.
			bs.Write(((ushort)12));

			// save the contents
			bs.Write(ftcbls.unused1);
			bs.Write(ftcbls.unused2);
			bs.Write(ftcbls.unused3);
		}
		#endregion 

		#region FtCblsData extensions
		/// <summary>
		/// After the skipped count word, reads the checked state, the accelerator, 2 reserved bytes
		/// and a flags word. Only bit 0 of the flags word is kept, as fNo3d; other bits are dropped
		/// and come back as zero on Save.
		/// </summary>
		public static FtCblsData LoadFtCblsData(WorkbookLoadManagerExcel2003 loadManager, Obj owner)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.MacroData) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			FtCblsData ftcblsdata = new FtCblsData();

			// skip cFmla
			bs.ReadUInt16();

			ftcblsdata.fChecked = bs.ReadUInt16();
			ftcblsdata.accel = bs.ReadUInt16();

			// skip 2 bytes
			bs.ReadUInt16();

			// obtain the flags
			ushort flags = bs.ReadUInt16();
			ftcblsdata.fNo3d = (flags & 1) == 1;

			return ftcblsdata;
		}

		public static void Save(this FtCblsData ftcblsdata, WorkbookSaveManagerExcel2003 saveManager, Obj obj)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			// construct the flags first
			ushort flags = 0;
			// For example, fNo3d true gives flags 0x0001, and false gives 0.
			if (ftcblsdata.fNo3d)
				flags |= 1;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.MacroData)));

			// save a size of 8
			bs.Write(((ushort)8));

			// The 8 bytes are fChecked, accel, a zero word and the flags word, each 2 bytes.
			bs.Write(ftcblsdata.fChecked);
			bs.Write(ftcblsdata.accel);

			// write a skip of 2 bytes
			bs.Write(((ushort)(0)));

			// write the flags
			bs.Write(flags);
		}
		#endregion 

		#region FtCf extensions

		/// <summary>
		/// Skips the size word and reads one 2-byte clipboard format, cast to
		/// PictureClipboardFormat.
		/// </summary>
		public static FtCf LoadFtCf(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.Picture) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;

			FtCf ftcf = new FtCf();
			bs.ReadUInt16();

			ftcf.format = (PictureClipboardFormat)bs.ReadUInt16();

			return ftcf;
		}

		public static void Save(this FtCf ftcf, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			bs.Write(((ushort)(OBJRecordType.Picture)));
			bs.Write(((ushort)2));
			bs.Write(((ushort)ftcf.format));
		}
		#endregion 

		#region FtCmo extensions

		/// <summary>
		/// Returns null when the next id is not Common. Otherwise reads ot, which LoadObj uses to
		/// choose the layout of everything after it.
		/// </summary>
		public static FtCmo LoadFtCmo(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.Common) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;

			FtCmo ftcmo = new FtCmo();
			// skip cbFmcmo
			bs.ReadUInt16();

			ftcmo.ot = (ObjectType)bs.ReadUInt16();
			ftcmo.id = bs.ReadUInt16();
			ftcmo.optionFlags = bs.ReadUInt16();
			ftcmo.unused1 = bs.ReadUInt32();
			ftcmo.unused2 = bs.ReadUInt32();
			ftcmo.unused3 = bs.ReadUInt32();

			return ftcmo;
		}

		public static void Save(this FtCmo ftcmo, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.Common)));

			// save fixed size of 18 bytes which is the size of the contents minus cbFmcmo
			bs.Write(((ushort)18));

			// Write out the data of the structure
			bs.Write(((ushort)ftcmo.ot));
			// With ot, these make up the 18 bytes: three 2-byte words and three 4-byte fields.
			bs.Write(ftcmo.id);
			bs.Write(ftcmo.optionFlags);
			bs.Write(ftcmo.unused1);
			bs.Write(ftcmo.unused2);
			bs.Write(ftcmo.unused3);
		}
		#endregion 

		#region FtEdoData extensions

		/// <summary>
		/// The two boolean flags are stored as whole words, and any nonzero value reads as true.
		/// Save writes them as 1 or 0, so a stored 2 comes back as 1.
		/// </summary>
		public static FtEdoData LoadFtEdoData(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.EditData) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;

			FtEdoData ftedodata = new FtEdoData();

			// skip cFEdo
			bs.ReadUInt16();

			ftedodata.ivEdit = bs.ReadUInt16();

			ushort wTmp = bs.ReadUInt16();
			ftedodata.fMultiLine = wTmp != 0;

			wTmp = bs.ReadUInt16();
			ftedodata.fVScroll = wTmp != 0;

			ftedodata.id = bs.ReadUInt16();

			return ftedodata;
		}

		public static void Save(this FtEdoData data, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.EditData)));

			// save fixed size of 8 bytes which is the size of the contents minus cbFmcmo
			bs.Write(((ushort)8));

			// Write out the data of the structure
			bs.Write(data.ivEdit);
			bs.Write(((ushort)(data.fMultiLine ? 0x0001 : 0x0000)));
			bs.Write(((ushort)(data.fVScroll ? 0x0001 : 0x0000)));
			bs.Write(data.id);
		}
		#endregion 

		#region FtGboData extensions

		/// <summary>
		/// Reads accel, skips a reserved word, and keeps only bit 0 of the flags word as fNo3d.
		/// </summary>
		public static FtGboData LoadFtGboData(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.GroupboxData) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;

			FtGboData ftgbodata = new FtGboData();

			// skip cb
			bs.ReadUInt16();

			ftgbodata.accel = bs.ReadUInt16();
			bs.ReadUInt16();
			ushort flags = bs.ReadUInt16();
			ftgbodata.fNo3d = (flags & 1) == 1;

			return ftgbodata;
		}

		public static void Save(this FtGboData data, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.GroupboxData)));

			// save fixed size of 6 bytes which is the size of the contents minus cbFmcmo
			bs.Write(((ushort)6));

			// Write out the data of the structure
			bs.Write(data.accel);
			bs.Write(((ushort)0));
			// The 6 bytes are accel, a zero word and the flags word, with only bit 0 set when
			// fNo3d is true.
			bs.Write((ushort)(data.fNo3d ? 1 : 0));
		}
		#endregion 

		#region FtGmo extensions
		/// <summary>
		/// Reads the group marker: the size word is skipped and one 2-byte field is kept.
		/// </summary>
		public static FtGmo LoadFtGmo(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.GroupMarker) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			FtGmo ftgmo = new FtGmo();

			// skip cb
			bs.ReadUInt16();

			ftgmo.unused = bs.ReadUInt16();

			return ftgmo;
		}

		public static void Save(this FtGmo gmo, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.GroupMarker)));

			// save fixed size of 2
			bs.Write(((ushort)2));

			// Write out the data of the structure
			bs.Write(gmo.unused);
		}
		#endregion 

		#region FtLbsData extensions
		/// <summary>
		/// When the first word, cbFContinued, is 0, only that word is read. Otherwise the order is:
		/// formula, line count, selection, flags, idEdit, drop-down data for combo boxes, then
		/// optional strings and selection bytes, each repeated cLines times.
		/// </summary>
		public static FtLbsData LoadFtLbsData(WorkbookLoadManagerExcel2003 loadManager, Obj owner)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.ListboxData) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;

			FtLbsData ftlbsdata = new FtLbsData();

			// obtain the continuation size
			ftlbsdata.cbFContinued = bs.ReadUInt16();

			if (ftlbsdata.cbFContinued != 0)
			{
				#region load based on continuation size

				ftlbsdata.fmla = ObjExtensionMethods.LoadObjFmla(loadManager);

				ftlbsdata.cLines = bs.ReadUInt16();
				ftlbsdata.iSel = bs.ReadUInt16();
				ftlbsdata.flags = bs.ReadUInt16();

				// For example, flags 0x0012 gives fuseb true (bit 0x0002) and wSelType 1 (bits
				// 4–5), so cLines strings and then cLines selection bytes are read.
				bool fuseb = (ftlbsdata.flags & 0x0002) == 0x0002;
				byte wSelType = (byte)((ftlbsdata.flags & 0x0030) >> 4);

				ftlbsdata.idEdit = bs.ReadUInt16();

				// The owner's FtCmo must already be loaded, because its type decides whether
				// drop-down data sits at this point.
				if (owner.Cmo.Ot == ObjectType.ComboBox)
					ftlbsdata.dropData = ObjExtensionMethods.LoadLbsDropData(loadManager);

				if (fuseb)
				{
					ftlbsdata.rgLines = new string[ftlbsdata.cLines];
					for (int i = 0; i < ftlbsdata.cLines; i++)
					{
						ftlbsdata.rgLines[i] = bs.ReadXLUnicodeString();
					}
				}

				if (wSelType != 0)
				{
					ftlbsdata.bsels = new bool[ftlbsdata.cLines];
					for (int i = 0; i < ftlbsdata.cLines; i++)
					{
						byte isel = (byte)bs.ReadByte();
						ftlbsdata.bsels[i] = isel != 0;
					}
				}
				#endregion
			}
			return ftlbsdata;
		}

		/// <summary>
		/// Mirrors LoadFtLbsData. The flags word is written as loaded rather than rebuilt, while
		/// strings and selection bytes are written whenever their arrays are non-null. Both loops
		/// run cLines times, so each array must hold at least cLines entries.
		/// </summary>
		public static void Save(this FtLbsData data, WorkbookSaveManagerExcel2003 saveManager, Obj owner)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;
			bs.Write(((ushort)(OBJRecordType.ListboxData)));

			// save the continuation size
			bs.Write(data.cbFContinued);

			// With a zero continuation size only the type and size words are written, matching
			// what Load reads.
			if (data.cbFContinued == 0)
				return;

			// Write out the data of the structure
			data.fmla.Save(saveManager);

			bs.Write(data.cLines);
			bs.Write(data.iSel);
			bs.Write(data.flags);
			bs.Write(data.idEdit);

			if (owner.Cmo.Ot == ObjectType.ComboBox)
			{
				if (data.dropData != null)
					data.dropData.Save(bs);
			}

			if (data.rgLines != null)
			{
				for (int i = 0; i < data.cLines; i++)
					bs.WriteXLUnicodeString(data.rgLines[i]);
			}

			if (data.bsels != null)
			{
				for (int i = 0; i < data.cLines; i++)
					bs.Write((byte)(data.bsels[i] ? 1 : 0));
			}
		}
		#endregion 

		#region FtMacro extensions

		/// <summary>
		/// Only the type id is written here; the ObjFmla writes its own size word and contents.
		/// </summary>
		public static void Save(this FtMacro macro, WorkbookSaveManagerExcel2003 saveManager)
		{
			if (macro.Fmla == null)
				return;

			saveManager.CurrentRecordStream.Write(unchecked((ushort)OBJRecordType.MacroFormula));
			macro.Fmla.Save(saveManager);

		}

		public static FtMacro TryLoadFtMacro(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.MacroFormula, false) == false)
				return null;

			var macro = new FtMacro();
			macro.fmla = ObjExtensionMethods.LoadObjFmla(loadManager);

			return macro;
		}
		#endregion 

		#region FtNts extensions

		/// <summary>
		/// Reads 22 bytes after the size word: a 16-byte GUID, the fSharedNote word and a 4-byte
		/// field.
		/// </summary>
		public static FtNts LoadFtNts(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.Note) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			FtNts ftnts = new FtNts();

			// skip cbFmNts
			bs.ReadUInt16();

			// Guid(byte[]) takes the same byte layout that Guid.ToByteArray produces in Save, so
			// the id round-trips unchanged.
			ftnts.guid = new Guid(bs.ReadBytes(16));
			ftnts.fSharedNote = bs.ReadUInt16();
			ftnts.unused = bs.ReadUInt32();

			return ftnts;
		}

		public static void Save(this FtNts ftnts, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.Note)));

			// save the fixed size of 22 bytes minus first 2
			bs.Write(((ushort)22));

			// Write out the data of the structure
			bs.Write(ftnts.guid.ToByteArray());
			bs.Write(ftnts.fSharedNote);
			bs.Write(ftnts.unused);
		}
		#endregion 

		#region FtPictFmla extensions

		/// <summary>
		/// Writes nothing when there is no formula, or when the control flag is set and there is no
		/// key. The size word starts as 0 and is patched after the formula, the optional
		/// stream-position fields and the key are written. The position fields are written only
		/// when the formula's first token is a TblToken, and cbBufInCtlStm only when FPrstm is set.
		/// </summary>
		public static void Save(this FtPictFmla pictfmla, WorkbookSaveManagerExcel2003 saveManager, Obj owner)
		{
			if (pictfmla.fmla == null)
				return;

			if (owner.PictFlags.FCtl && pictfmla.Key == null)
				return;

			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			bs.Write(((ushort)(OBJRecordType.PictureFormula)));
			bs.Write(((ushort)0));

			long fmlaPos    = bs.Position;
			pictfmla.fmla.Save(saveManager);

			Formula fmla = pictfmla.GetFormula();
			if (fmla != null && fmla.PostfixTokenList.Length >= 1 && fmla.PostfixTokenList[0] is TblToken)
			{
				bs.Write(pictfmla.lPosInCtlStm);

				if (owner.PictFlags.FPrstm)
					bs.Write(pictfmla.cbBufInCtlStm);
			}

			if (owner.PictFlags.FCtl)
				pictfmla.key.Save(saveManager);

			long newPos = bs.Position;

			// For example, if fmlaPos is 100 and writing ends at 130, size 30 is written at 98
			// over the placeholder and the position returns to 130.
			ushort size = (ushort)(newPos - fmlaPos);

			bs.Position = (fmlaPos - 2);
			bs.Write(((ushort)(size)));

			bs.Position = newPos;
		}

		/// <summary>
		/// Skips the size word and relies on the parts to consume the data. It applies the same
		/// TblToken test and PictFlags checks as Save to decide which fields follow the formula.
		/// </summary>
		public static FtPictFmla TryLoadFtPictFmla(WorkbookLoadManagerExcel2003 loadManager, Obj owner)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.PictureFormula, false) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			FtPictFmla ftpictfmla = new FtPictFmla();

			bs.ReadUInt16();

			// Read the formula
			ftpictfmla.fmla = ObjExtensionMethods.LoadObjFmla(loadManager);
			Formula fmla = ftpictfmla.GetFormula();
			if (fmla != null && fmla.PostfixTokenList.Length >= 1 && fmla.PostfixTokenList[0] is TblToken)
			{
				ftpictfmla.lPosInCtlStm = bs.ReadUInt32();
				if (owner.PictFlags.FPrstm)
					ftpictfmla.cbBufInCtlStm = bs.ReadUInt32();
			}

			if (owner.PictFlags.FCtl)
			{
				ftpictfmla.key = ObjExtensionMethods.LoadPictFmlaKey(loadManager);
			}

			return ftpictfmla;
		}
		#endregion 

		#region FtPioGrbit extensions

		/// <summary>
		/// Skips the size word and reads a single 2-byte flags word.
		/// </summary>
		public static FtPioGrbit LoadFtPioGrbit(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.PictFrmFlags) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			FtPioGrbit pioflags = new FtPioGrbit(true);

			// skip cbFmcmo
			bs.ReadUInt16();

			pioflags.data = bs.ReadUInt16();

			return pioflags;
		}

		public static void Save(this FtPioGrbit data, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.PictFrmFlags)));

			// save fixed size of 2 bytes which is the size of the contents minus cbFmcmo
			bs.Write(((ushort)2));

			// write the data
			bs.Write(data.data);
		}
		#endregion

		#region FtRbo extensions

		/// <summary>
		/// Skips the size word and reads a 4-byte and a 2-byte field, the 6 bytes Save writes back.
		/// </summary>
		public static FtRbo LoadFtRbo(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.Radio) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			FtRbo ftrbo = new FtRbo();

			// skip cbFmcmo
			bs.ReadUInt16();

			ftrbo.unused1 = bs.ReadUInt32();
			ftrbo.unused2 = bs.ReadUInt16();

			return ftrbo;
		}

		public static void Save(this FtRbo data, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.Radio)));

			// save fixed size of 6 bytes which is the size of the contents minus cbFmcmo
			bs.Write(((ushort)6));

			// Write out the data of the structure
			bs.Write(data.unused1);
			bs.Write(data.unused2);
		}
		#endregion 

		#region FtRboData extensions

		/// <summary>
		/// Skips the count word, then reads the next radio button's id and a word in which any
		/// nonzero value sets fFirstBtn.
		/// </summary>
		public static FtRboData LoadFtRboData(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.RadioData) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;

			FtRboData ftrbodata = new FtRboData();

			// skip cFRbo
			bs.ReadUInt16();

			ftrbodata.idRadNext = bs.ReadUInt16();
			ushort wTmp = bs.ReadUInt16();
			ftrbodata.fFirstBtn = wTmp != 0;

			return ftrbodata;
		}

		/// <summary>
		/// idRadNext is recomputed at save time, replacing the loaded value. It takes the Cmo id of
		/// the linked shape when that shape is on a sheet, and is 0 otherwise.
		/// </summary>
		public static void Save(this FtRboData data, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			if (null != data.idRadNextShape && null != data.idRadNextShape.Sheet)
				data.idRadNext = data.idRadNextShape.Obj.Cmo.Id;
			else
				data.idRadNext = 0;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.RadioData)));

			// save fixed size of 4 bytes
			bs.Write(((ushort)4));

			bs.Write(data.idRadNext);
			bs.Write(((ushort)(data.fFirstBtn ? 1 : 0)));
		}
		#endregion 

		#region FtSbs extensions

		/// <summary>
		/// Read under the CheckboxFlags id: a 4-byte field plus eight 2-byte words, the 20 bytes
		/// Save declares.
		/// </summary>
		public static FtSbs LoadFtSbs(WorkbookLoadManagerExcel2003 loadManager)
		{
			if (ObjUtilities.ReadAndVerifyFt(loadManager, OBJRecordType.CheckboxFlags) == false)
				return null;

			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			FtSbs ftsbs = new FtSbs();

			// skip cb
			bs.ReadUInt16();

			ftsbs.unused1 = bs.ReadUInt32();
			ftsbs.iVal = bs.ReadUInt16();
			ftsbs.iMin = bs.ReadUInt16();
			ftsbs.iMax = bs.ReadUInt16();
			ftsbs.dInc = bs.ReadUInt16();
			ftsbs.dPage = bs.ReadUInt16();
			ftsbs.fHoriz = bs.ReadUInt16();
			ftsbs.dxScroll = bs.ReadUInt16();
			ftsbs.flags = bs.ReadUInt16();

			return ftsbs;
		}

		public static void Save(this FtSbs data, WorkbookSaveManagerExcel2003 saveManager)
		{
			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			// save the subrecord type
			bs.Write(((ushort)(OBJRecordType.CheckboxFlags)));

			// save fixed size which is the size of the contents minus cbFmcmo
			bs.Write(((ushort)20));

			// Write out the data of the structure
			bs.Write(data.unused1);
			bs.Write(data.iVal);
			bs.Write(data.iMin);
			bs.Write(data.iMax);
			bs.Write(data.dInc);
			bs.Write(data.dPage);
			bs.Write(data.fHoriz);
			bs.Write(data.dxScroll);
			bs.Write(data.flags);
		}
		#endregion 

		#region ObjectParsedFormula extensions

		/// <summary>
		/// Reads a length word and clears bit 0x1000 of it, then reads a 4-byte field and that many
		/// bytes of formula tokens. For example, 0x1007 gives 7 token bytes.
		/// </summary>
		public static ObjectParsedFormula LoadObjectParsedFormula(WorkbookLoadManagerExcel2003 loadManager)
		{
			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			ObjectParsedFormula parsedFmla = new ObjectParsedFormula();

			ushort cbfmla = bs.ReadUInt16();
			cbfmla &= 0xEFFF;

			parsedFmla.unused = bs.ReadUInt32();
			parsedFmla.rgce = ObjExtensionMethods.LoadRgce(loadManager, cbfmla);

			return parsedFmla;
		}

		/// <summary>
		/// Writes nothing when rgce is null. Otherwise writes a zero length and the 4-byte field,
		/// then the tokens; rgcePos - 6 steps back over those 4 bytes and the 2-byte placeholder to
		/// patch in the token length.
		/// </summary>
		public static void Save(this ObjectParsedFormula fmla, WorkbookSaveManagerExcel2003 saveManager)
		{
			if (fmla.rgce == null)
				return;

			var bs = saveManager.CurrentRecordStream;

			bs.Write(((ushort)0));
			bs.Write(fmla.unused);

			var rgcePos = bs.Position;

			fmla.rgce.Save(saveManager);

			long newPos = bs.Position;

			ushort size = (ushort)(newPos - rgcePos);

			bs.Position = rgcePos - 6;
			bs.Write(((ushort)size));

			bs.Position = newPos;
		}
		#endregion 

		#region ObjFmla extensions
		/// <summary>
		/// Reads a size word. When it is nonzero, reads the parsed formula, plus embed info when
		/// the first token is a TblToken. It then skips whatever is left of the declared size, so
		/// the stream ends after the structure. For example, fmlaSize 12 with 9 bytes consumed
		/// skips 3.
		/// </summary>
		public static ObjFmla LoadObjFmla(WorkbookLoadManagerExcel2003 loadManager)
		{
			Biff8RecordStream bs = loadManager.CurrentRecordStream;
			ObjFmla objFmla = new ObjFmla();

			ushort fmlaSize = bs.ReadUInt16();

			long startPos = bs.Position;
			if (0 < fmlaSize)
			{
				objFmla.fmla = ObjExtensionMethods.LoadObjectParsedFormula(loadManager);
				Formula fmla = objFmla.GetFormula();
				if (fmla != null && fmla.PostfixTokenList.Length >= 1 && fmla.PostfixTokenList[0] is TblToken)
				{
					objFmla.embedInfo = ObjExtensionMethods.LoadPictFmlaEmbedInfo(loadManager);
				}
			}

			int bytesRead = (int)(bs.Position - startPos);
			int bytesToEat = fmlaSize - bytesRead;
			bs.ReadBytes(bytesToEat);

			return objFmla;
		}

		/// <summary>
		/// Writes nothing when the formula is wrapped in a TblToken but has no embed info. When
		/// there is no parsed formula, only the zero size word is written, which LoadObjFmla reads
		/// back as an empty formula.
		/// </summary>
		public static void Save(this ObjFmla fmla, WorkbookSaveManagerExcel2003 saveManager)
		{
			var fmlaRecord = fmla.GetFormula();

			var wrappedInTblToken = null != fmlaRecord && fmlaRecord.PostfixTokenList.Length >= 1 &&
									fmlaRecord.PostfixTokenList[0] is TblToken;

			if (wrappedInTblToken && fmla.embedInfo == null)
				return;

			var bs = saveManager.CurrentRecordStream;

			// Write out an empty formula size to start
			bs.Write(((ushort)0));

			if (fmla.fmla == null)
				return;

			var fmlaSize = bs.Position;

			fmla.fmla.Save(saveManager);

			if (wrappedInTblToken)
				ObjExtensionMethods.Save(fmla.embedInfo, bs);

			// For example, 9 bytes written gives 3 zero pad bytes and a stored size of 12.
			var size = bs.Position - fmlaSize;
			if (size % 4 != 0)
			{
				// Pad until this structure is a multiple of 4
				int pad = (int)((4 - (size % 4)));
				bs.Write(new Byte[pad]);
				size += pad;
			}

			bs.Position = (fmlaSize - 2);
			bs.Write(((ushort)size));
			// Writing the size word leaves the position at fmlaSize again, so seeking forward by
			// size lands at the end of the padded structure.
			bs.Seek(size, SeekOrigin.Current);
		}
		#endregion 

		#region ObjLinkFmla extensions

		/// <summary>
		/// The type id depends on the owner's control type: CheckboxLink for check boxes and option
		/// buttons, ObjectLink for spinners, scroll bars, list boxes and combo boxes. Other types
		/// write nothing.
		/// </summary>
		public static void Save(this ObjLinkFmla link, WorkbookSaveManagerExcel2003 saveManager, Obj owner)
		{
			if (link.fmla == null)
				return;

			OBJRecordType type = OBJRecordType.ObjectLink;

			switch (owner.Cmo.Ot)
			{
				case ObjectType.CheckBox:
				case ObjectType.OptionButton:
					type = OBJRecordType.CheckboxLink;
					break;
				case ObjectType.Spinner:
				case ObjectType.ScrollBar:
				case ObjectType.ListBox:
				case ObjectType.ComboBox:
					type = OBJRecordType.ObjectLink;
					break;
				default:
					return;
			}

			saveManager.CurrentRecordStream.Write(((ushort)(type)));
			link.fmla.Save(saveManager);
		}

		/// <summary>
		/// Uses the same type-to-id choice as Save. Other object types return null without reading,
		/// and a mismatched id is rewound by ReadAndVerifyFt.
		/// </summary>
		public static ObjLinkFmla TryLoadObjLinkFmla(WorkbookLoadManagerExcel2003 loadManager, Obj owner)
		{
			OBJRecordType tryHex = OBJRecordType.ObjectLink;

			switch (owner.Cmo.Ot)
			{
				case ObjectType.CheckBox:
				case ObjectType.OptionButton:
					tryHex = OBJRecordType.CheckboxLink;
					if (ObjUtilities.ReadAndVerifyFt(loadManager, tryHex, false) == false)
						return null;
					break;
				case ObjectType.Spinner:
				case ObjectType.ScrollBar:
				case ObjectType.ListBox:
				case ObjectType.ComboBox:
					tryHex = OBJRecordType.ObjectLink;
					if (ObjUtilities.ReadAndVerifyFt(loadManager, tryHex, false) == false)
						return null;
					break;
				default:
					return null;
			}

			ObjLinkFmla objLink = new ObjLinkFmla();
			objLink.fmla = ObjExtensionMethods.LoadObjFmla(loadManager);

			return objLink;
		}
		#endregion 

		#region PictFmlaKey extensions

		/// <summary>
		/// Reads a 4-byte key length, then the key bytes, then the linked-cell and list-fill-range
		/// formulas.
		/// </summary>
		public static PictFmlaKey LoadPictFmlaKey(WorkbookLoadManagerExcel2003 loadManager)
		{
			PictFmlaKey key = new PictFmlaKey();

			uint cbKey = loadManager.CurrentRecordStream.ReadUInt32();

			// The key buffer cannot extend past the data remaining in the record stream
			long remaining = Math.Max(0L, loadManager.CurrentRecordStream.Length - loadManager.CurrentRecordStream.Position);
			// For example, cbKey 100 with 40 bytes remaining reads 40. The int.MaxValue bound
			// keeps the cast in range.
			int keyLength = (int)Math.Min((long)cbKey, Math.Min(remaining, (long)int.MaxValue));

			key.keyBuf = loadManager.CurrentRecordStream.ReadBytes(keyLength);
			key.fmlaLinkedCell = ObjExtensionMethods.LoadObjFmla(loadManager);
			key.fmlaListFillRange = ObjExtensionMethods.LoadObjFmla(loadManager);

			return key;
		}

		/// <summary>
		/// Writes nothing unless both formulas are present. The length prefix comes from the actual
		/// buffer length, not from a stored count.
		/// </summary>
		public static void Save(this PictFmlaKey key, WorkbookSaveManagerExcel2003 saveManager)
		{
			if (key.fmlaLinkedCell == null)
				return;

			if (key.fmlaListFillRange == null)
				return;

			Biff8RecordStream bs = saveManager.CurrentRecordStream;

			bs.Write(((uint)key.keyBuf.Length));
			bs.Write(key.keyBuf);

			key.fmlaLinkedCell.Save(saveManager);
			key.fmlaListFillRange.Save(saveManager);
		}
		#endregion 

		#region Rgce extensions
		/// <summary>
		/// Reads exactly length bytes and parses them as an Excel97RGCE formula starting at offset
		/// 0.
		/// </summary>
		public static Rgce LoadRgce(WorkbookLoadManagerExcel2003 loadManager, ushort length)
		{
			Rgce rgce = new Rgce();
			int offset = 0;

			byte[] data = loadManager.CurrentRecordStream.ReadBytes(length);
			rgce.formula = loadManager.LoadFormula(FormulaType.Excel97RGCE, length, ref data, ref offset);

			return rgce;
		}

		/// <summary>
		/// Writes nothing when there is no formula; the token length is patched afterwards by
		/// ObjectParsedFormula.Save.
		/// </summary>
		public static void Save(this Rgce rgce, WorkbookSaveManagerExcel2003 saveManager)
		{
			if (rgce.formula == null)
				return;

			saveManager.SaveFormula(rgce.formula, false, false, true);
		}
		#endregion 

		#region LbsDropData extensions
		/// <summary>
		/// Reads a flags word, keeping only its low 2 bits as wStyle, then the line count, the
		/// minimum width and a string. A pad byte is read when the string took an odd number of
		/// bytes; for example, 7 bytes gets 1 pad byte, making 8.
		/// </summary>
		public static LbsDropData LoadLbsDropData(WorkbookLoadManagerExcel2003 loadManager)
		{
			var bs = loadManager.CurrentRecordStream;
			var dropData = new LbsDropData();

			ushort flags = bs.ReadUInt16();

			dropData.wStyle = (byte)(flags & 3);

			dropData.cLine = bs.ReadUInt16();
			dropData.dxMin = bs.ReadUInt16();

			long pos = bs.Position;
			dropData.str = bs.ReadXLUnicodeString();

			if (((bs.Position - pos) % 2) == 1)
				bs.ReadByte();

			return dropData;
		}

		/// <summary>
		/// The flags word carries only wStyle, and padding follows the same odd-length rule as the
		/// load.
		/// </summary>
		public static void Save(this LbsDropData data, Biff8RecordStream stream)
		{
			ushort flags = 0;
			flags |= data.wStyle;

			stream.Write(flags);
			stream.Write(data.cLine);
			stream.Write(data.dxMin);

			long pos = stream.Position;
			stream.WriteXLUnicodeString(data.str);

			if (((stream.Position - pos) % 2) == 1)
				stream.WriteByte(0);
		}
		#endregion 

		#region PictFmlaEmbedInfo extensions

		/// <summary>
		/// Reads three single bytes, the middle one a character count, then a string of that many
		/// characters with no count prefix. No string is read when the count is 0.
		/// </summary>
		public static PictFmlaEmbedInfo LoadPictFmlaEmbedInfo(WorkbookLoadManagerExcel2003 loadManager)
		{
			PictFmlaEmbedInfo info = new PictFmlaEmbedInfo();

			loadManager.CurrentRecordStream.ReadByte(); // Delimeter
			byte cch = (byte)(loadManager.CurrentRecordStream.ReadByte()) ;
			loadManager.CurrentRecordStream.ReadByte(); // Reserved

			if (cch != 0)
			{
				info.strClass = loadManager.CurrentRecordStream.ReadXLUnicodeStringNoCch(cch);
			}

			return info;
		}

		public static void Save(this PictFmlaEmbedInfo info, Biff8RecordStream stream)
		{
			// cch is the strClass length cast to a byte, and 0 when strClass is null.
			byte cch = (byte)0;
			if (info.strClass != null)
				cch = (byte)info.strClass.Length;

			stream.WriteByte((byte)3); // Delimeter
			stream.WriteByte(cch);
			stream.WriteByte((byte)0); // Reserved

			stream.WriteXLUnicodeStringNoCch(info.strClass);
		}
		#endregion
	}
}
