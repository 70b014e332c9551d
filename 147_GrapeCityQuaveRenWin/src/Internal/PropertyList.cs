/*
 * Stores a set of character and paragraph formatting overrides as one packed byte array of
 * entries. Each entry is a two-byte little-endian code followed by an operand whose size the
 * code's top four bits decide. The Set methods route through AddByte, AddShort, AddUShort, AddI4
 * or AddVarLen, which use FindEntry to overwrite an entry with the same code or to insert a new
 * one, so entries stay in ascending code order. ApplyCharFormat, ApplyParaFormat, GetOverrideFlags
 * and Dump walk the array from offset 0, stepping by GetEntrySize, and copy each known code's
 * operand into a properties object, a flag set or text lines. Merge, CopyFrom and Clone move whole
 * lists, and a null array stands for an empty list throughout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using GrapeCity.QuaveRen.Win.EvviRio;

namespace GrapeCity.QuaveRen.Win.Internal
{
	/// <summary>
	/// Clone gives the copy its own array, so later edits to one list do not reach the other.
	/// </summary>
	internal sealed class PropertyList : ICloneable
	{
		public PropertyList()
		{
		}

		/// <summary>
		/// One bit per character or bullet property; GetOverrideFlags sets a bit when the list
		/// holds the matching code, so callers can tell which properties this list overrides.
		/// </summary>
		[Flags]
		public enum OverrideFlag : uint
		{
			Bold = 1,
			Caps = 2,
			Italic = 4,
			Strike = 8,
			Underline = 0x10,
			TextColor = 0x20,
			BackColor = 0x40,
			FontIndex = 0x80,
			FontSize = 0x100,
			VPosition = 0x200,
			Hidden = 0x400,
			RevisionMarkDel = 0x800,
			Protected = 0x1000,
			SuperSubScript = 0x2000,
			Pn = 0x4000,
			PnLevel = 0x8000,
			PnNumbering = 0x10000,
			PnIndent = 0x20000,
			PnStart = 0x40000,
			PnF = 0x80000,
			PnFs = 0x100000,
			PnTxtb = 0x200000,
			PnTxta = 0x400000,
			PnText = 0x800000,
		}

		/// <summary>
		/// Paragraph-level counterpart of OverrideFlag, also filled by GetOverrideFlags; sprmCFSpec
		/// sets FSpec here rather than in OverrideFlag.
		/// </summary>
		[Flags]
		public enum FormatOverrideFlag : uint
		{
			Justify = 1,
			FSpec = 2,
			LineSpacing = 4,
			LeftIndent = 8,
			RightToLeft = 0x10,
			RightIndent = 0x20,
			HangIndent = 0x40,
			SpaceBefore = 0x80,
			SpaceAfter = 0x100,
			Tabs = 0x200,
			WordBreak = 0x400,
			WordWrap = 0x800,
			Overflow = 0x1000,
			Language = 0x2000,
		}

		/// <summary>
		/// GetEntrySize compares code &amp; 0xF000 against these values to choose an entry's total
		/// length. BIT and BYTE give 3 bytes; 2BYTES, 2BYTESB and 2BYTESC give 4; 3BYTES gives 5;
		/// 4BYTES gives 6; VAR reads a length from the entry itself.
		/// </summary>
		private const int OPERSIZE_BIT = 0;
		private const int OPERSIZE_3BYTES = 0xE000;
		private const int OPERSIZE_VAR = 0xC000; //110x xxxx xxxx xxxx		
		private const int OPERSIZE_2BYTESC = 0xA000; //101x xxxx xxxx xxxx		
		private const int OPERSIZE_2BYTESB = 0x8000;       //100x xxxx 
		private const int OPERSIZE_4BYTES = 0x6000;//011x xxxx 
		private const int OPERSIZE_2BYTES = 0x4000;//010x xxxx 
		private const int OPERSIZE_BYTE = 0x2000; //001x xxxx xxxx xxxx
		private const int MODTYPE_EX = 0x0200;
		private const int MODTYPE_PAP = 0x0400;
		private const int MODTYPE_CHP = 0x0800;
		private const int MODTYPE_PIC = 0x0C00;
		private const int MODTYPE_SEP = 0x1000; //0001 xxxx xxxx xxxx
		private const int MODTYPE_TAP = 0x0D00;
		private const int MODTYPE_TROW = 0x0E00;
		private const int MODTYPE_TCELL = 0x0F00;
		private const int MODCODE_SIZE = 2;

		/// <summary>
		/// The top four bits of each code fix its entry size. For example, 0x0835 masks to 0x0000
		/// and takes 3 bytes, 0x4843 masks to 0x4000 and takes 4, 0x6412 masks to 0x6000 and takes
		/// 6, and 0xC615 masks to 0xC000 and is variable length.
		/// </summary>
		private const int sprmTDefTable = 0xD608;
		private const int sprmTDefTable10 = 0xD606;
		private const int sprmCFBold = 0x0835;
		private const int sprmCFItalic = 0x0836;
		private const int sprmCFStrike = 0x0837;
		private const int sprmCKul = 0x2A3E;
		private const int sprmCIco2 = 0x4842;
		private const int sprmCHps = 0x4843;
		private const int sprmCHighlight2 = 0x4A0C;
		private const int sprmCFVanish = 0x083C;
		private const int sprmCFRMarkDel = 0x0800;
		private const int sprmCProtect = 0x0880;
		private const int sprmCIss = 0x2A48;
		private const int sprmCRgFtc0 = 0x4A4F;
		private const int sprmCFSpec = 0x0855;
		private const int sprmCPicLocation = 0x6A03;
		private const int sprmCTableLocation = 0x6A04;
		private const int sprmCFCaps = 0x0881;
		private const int sprmCHpsPos = 0x4845;
		private const int sprmPJc = 0x2403;
		private const int sprmPDxaRight = 0x840E;
		private const int sprmPDxaLeft = 0x840F;
		private const int sprmPDxaLeft1 = 0x8411;
		private const int sprmPChgTabsPapx = 0xC60D;
		private const int sprmPChgTabs = 0xC615;
		private const int sprmPDyaBefore = 0xA413;
		private const int sprmPDyaAfter = 0xA414;
		private const int sprmPFWordWrap = 0x2434;
		private const int sprmPFWordBreak = 0x2480;
		private const int sprmPFOverflowPunct = 0x2435;
		private const int sprmPdyaLine = 0x6412;
		private const int sprmPFBidi = 0x2441;
		private const int sprmTap = 0xCF01;
		private const int sprmTableRow = 0xCE01;
		private const int sprmTableCell = 0xCF01;
		private const int sprmPLanguage = 0x8443;
		private const int sprmPPn = 0x0444;
		private const int sprmPPnLevel = 0x4445;
		private const int sprmPPnNumbering = 0x4446;
		private const int sprmPPnIndent = 0x4447;
		private const int sprmPPnStart = 0x4448;
		private const int sprmPPnF = 0x4449;
		private const int sprmPPnFs = 0x4450;
		private const int sprmPPnTxtb = 0xC651;
		private const int sprmPPnTxta = 0xC652;
		private const int sprmPPnText = 0xC653;
		private const int sprmHyperlink = 0x4860;
		private const int MODSIZE = 2;

		// Actual data of modifications -- byte array stored in little Endian
		// format. sample structure below
		// 
		// LowByte HighByte Data1--LowByte HighByte Data2--------------
		private byte[] m_data;

		/// <summary>
		/// Returns the live array, not a copy, so changes a caller makes to it change this list;
		/// the result is null when the list is empty.
		/// </summary>
		public byte[] GetData()
		{
			return this.m_data;
		}

		/// <summary>
		/// Setting the array to null is how the list is emptied; every reader checks for null
		/// first, and Length then reports 0.
		/// </summary>
		public void Clear()
		{
			this.m_data = null;
		}

		public int Length
		{
			get
			{
				if (this.m_data != null)
					return this.m_data.Length;
				else
					return 0;
			}
		}

		/// <summary>
		/// Gives this list its own copy of the source bytes, so later edits to either list stay
		/// separate; an empty source clears this list.
		/// </summary>
		public void CopyFrom(PropertyList sourceList)
		{
			if (sourceList.m_data != null)
			{
				this.m_data = new byte[sourceList.Length];
				Array.Copy(sourceList.GetData(), this.m_data, sourceList.Length);
			}
			else
				this.Clear();
		}

		/// <summary>
		/// Reads the two-byte little-endian code at pos; for example, bytes 0x35 0x08 give 0x0835.
		/// </summary>
		private ushort GetModCode(int pos)
		{
			return (ushort)(this.m_data[pos] | (Convert.ToUInt16(this.m_data[pos + 1]) << 8));
		}

		/// <summary>
		/// Assembles four little-endian bytes into an int; a top byte of 0x80 or more makes the
		/// result negative.
		/// </summary>
		private int GetI4(int pos)
		{
			return (
				this.m_data[pos]
				| (this.m_data[pos + 1] << 8)
				| (this.m_data[pos + 2] << 16)
				| (this.m_data[pos + 3] << 24)
				);
		}

		/// <summary>
		/// Reads a little-endian 16-bit operand; the cast to short sign-extends, so bytes 0xFF 0xFF
		/// give -1.
		/// </summary>
		private short GetShort(int pos)
		{
			return (short)(
				this.m_data[pos]
				| (Convert.ToUInt16(this.m_data[pos + 1]) << 8)
				);
		}

		private byte GetByte(int pos)
		{
			return this.m_data[pos];
		}

		/// <summary>
		/// The byte at offset + 2, right after the code, holds the byte count. That many bytes from
		/// offset + 3 are decoded as UTF-16 little-endian text, so a count of 4 yields two
		/// characters.
		/// </summary>
		private string GetVarString(int offset)
		{
			//block size
			int size;
			byte data = this.m_data[offset + 2];
			size = data;

			byte[] buff = new byte[size];
			Array.Copy(this.m_data, offset + 3, buff, 0, size);
			return System.Text.Encoding.Unicode.GetString(buff);
		}

		//gets all modifications from the list 'sourceList'
		//and merges them to the current list.
		//Overwrites duplicates.
		public void Merge(PropertyList sourceList)
		{
			// Steps through the source by entry size and re-adds each entry through the Add helper
			// matching its size. Codes already present here take the source operand, and new ones
			// are inserted in code order. Only entries whose total size is 3, 4 or 6 bytes are
			// copied; others, such as 5-byte or longer variable-length entries, are stepped over.
			for (int pos = 0, size = sourceList.Length; pos < size; )
			{
				int entrySize = sourceList.GetEntrySize(pos);
				if (entrySize == 6)
				{
					this.AddI4(sourceList.GetModCode(pos), sourceList.GetI4(pos + 2));
				}
				else if (entrySize == 4)
				{
					this.AddShort(sourceList.GetModCode(pos), sourceList.GetShort(pos + 2));
				}
				else if (entrySize == 3)
				{
					this.AddByte(sourceList.GetModCode(pos), sourceList.GetByte(pos + 2));
				}
				pos += entrySize;
			}
		}

		public void ApplyCharFormat(CharacterProperties targetObject)
		{
			// Fields whose code is absent keep their current values. Flag operands count as true
			// only when exactly 1, so the 0x80 and 0x81 values written by SetBoldStyle,
			// SetItalicStyle and SetStrikeStyle come out false here.
			if (m_data == null)
				return;
			for (int pos = 0; pos < this.m_data.Length; )
			{
				UInt16 code = (UInt16)(this.m_data[pos] + (this.m_data[pos + 1] << 8));
				switch (code)
				{
					case sprmCFBold:
						targetObject.bBold = (this.m_data[pos + 2] == 1);
						break;
					case sprmCFItalic:
						targetObject.bItalic = (this.m_data[pos + 2] == 1);
						break;
					case sprmCFStrike:
						targetObject.bStrike = (this.m_data[pos + 2] == 1);
						break;
					case sprmCFVanish:
						targetObject.bHidden = (this.m_data[pos + 2] == 1);
						break;
					case sprmCFRMarkDel:
						targetObject.bRMarkDel = (this.m_data[pos + 2] == 1);
						break;
					case sprmCFCaps:
						targetObject.bCaps = (this.m_data[pos + 2] == 1);
						break;
					case sprmCProtect:
						targetObject.bProtect = (this.m_data[pos + 2] == 1);
						break;
					case sprmCFSpec:
						targetObject.fSpec = this.m_data[pos + 2];
						break;
					case sprmCKul:
						targetObject.underlineStyle = this.m_data[pos + 2];
						break;
					case sprmCIco2:
						targetObject.textColor = this.GetShort(pos + 2);
						break;
					case sprmCHighlight2:
						targetObject.backColor = this.GetShort(pos + 2);
						break;
					case sprmCRgFtc0:
						targetObject.iFontIndex = this.GetShort(pos + 2);
						break;
					case sprmCHps:
						targetObject.fontSizeH = this.GetShort(pos + 2);
						break;
					case sprmCHpsPos:
						targetObject.vPosition = this.GetShort(pos + 2);
						break;
					case sprmCIss:
						targetObject.supersubscript = this.m_data[pos + 2];
						break;
					case sprmHyperlink:
						targetObject.hrefIndex = this.GetShort(pos + 2);
						break;
				}
				// The step comes from the code rather than the switch, so unrecognised entries are
				// skipped by their proper length.
				int size = this.GetEntrySize(pos);
				if (size < 0)
					return;
				pos += size;
			}
		}

		public void ApplyParaFormat(ParagraphProperties targetObject)
		{
			// Paragraph counterpart of ApplyCharFormat. Flag operands count as true when non-zero,
			// bullet settings go into m_bulletFormat, and a tab-change entry edits the existing
			// tab lists rather than replacing them.
			if (m_data == null)
				return;
			for (int pos = 0; pos < this.m_data.Length; )
			{
				UInt16 code = (UInt16)(this.m_data[pos] + (this.m_data[pos + 1] << 8));
				switch (code)
				{

					case sprmPJc:
						targetObject.jc = this.m_data[pos + 2];
						break;
					case sprmPFWordWrap:
						targetObject.nowordwrap = this.m_data[pos + 2] != 0;
						break;
					case sprmPPn:
						targetObject.m_bulletFormat.pn = this.m_data[pos + 2] != 0;
						break;
					case sprmPFBidi:
						targetObject.righttoleft = this.m_data[pos + 2] != 0;
						break;
					case sprmPFWordBreak:
						targetObject.nowordbreak = this.m_data[pos + 2] != 0;
						break;
					case sprmPFOverflowPunct:
						targetObject.overflowpunc = this.m_data[pos + 2] != 0;
						break;
					case sprmPPnLevel:
						targetObject.m_bulletFormat.pnlevel = this.GetShort(pos + 2);
						break;
					case sprmPPnNumbering:
						targetObject.m_bulletFormat.pnnumbering = (PnNumberingStyle)this.GetShort(pos + 2);
						break;
					case sprmPPnIndent:
						targetObject.m_bulletFormat.pnindent = this.GetShort(pos + 2);
						break;
					case sprmPPnStart:
						targetObject.m_bulletFormat.pnstart = this.GetShort(pos + 2);
						break;
					case sprmPPnF:
						targetObject.m_bulletFormat.m_pn_chp.iFontIndex = this.GetShort(pos + 2);
						break;
					case sprmPdyaLine:
						// The 4-byte operand packs the multiple-spacing flag in bit 0 and the
						// spacing in the top 16 bits. For example, 0x01680001 gives fMultLinespace
						// true and dyaLine 360, the reverse of SetLineSpace.
						int dya = this.GetI4(pos + 2);
						Int16 ls = (Int16)((dya >> 16) & 0x00FFFF);
						targetObject.lineSpacing.fMultLinespace = ((dya & 1) != 0);
						targetObject.lineSpacing.dyaLine = ls;
						break;
					case sprmPDxaLeft:
						targetObject.dxaLeft = this.GetShort(pos + 2);
						break;
					case sprmPDxaRight:
						targetObject.dxaRight = this.GetShort(pos + 2);
						break;
					case sprmPDxaLeft1:
						targetObject.dxaFirst = this.GetShort(pos + 2);
						break;
					case sprmPDyaBefore:
						targetObject.dyaBefore = this.GetShort(pos + 2);
						break;
					case sprmPDyaAfter:
						targetObject.dyaAfter = this.GetShort(pos + 2);
						break;
					case sprmPChgTabs:
						// The byte after the code counts the tab-change bytes that follow. Those
						// bytes, starting with the delete count, are copied out and handed to
						// ApplyTabChanges.
						int size = this.m_data[pos + 2];
						byte[] buff = new byte[size];
						Array.Copy(this.m_data, pos + 3, buff, 0, size);
						ApplyTabChanges(targetObject, buff);
						break;
					case sprmPLanguage:
						targetObject.language = this.GetShort(pos + 2);
						break;
					case sprmPPnFs:
						targetObject.m_bulletFormat.m_pn_chp.fontSizeH = this.GetShort(pos + 2);
						break;
					case sprmPPnTxtb:
						// The three bullet text entries share the length-prefixed UTF-16 layout
						// read by GetVarString.
						targetObject.m_bulletFormat.pntxtb = GetVarString(pos);
						break;
					case sprmPPnTxta:
						targetObject.m_bulletFormat.pntxta = GetVarString(pos);
						break;
					case sprmPPnText:
						targetObject.m_bulletFormat.pntext = GetVarString(pos);
						break;
				}
				int spr_size = this.GetEntrySize(pos);
				if (spr_size < 0)
					return;
				pos += spr_size;
			}
		}

		public void GetOverrideFlags(ref OverrideFlag flags1, ref FormatOverrideFlag flags2)
		{
			// Only ORs bits in and never clears them, so flags the caller already set stay set,
			// and several lists can be folded into one pair of values. Codes with no case, such as
			// the picture location, table location and hyperlink entries, add nothing.
			if (this.m_data == null)
				return;

			for (int pos = 0; pos < this.m_data.Length; )
			{
				UInt16 code = (UInt16)(this.m_data[pos] + (this.m_data[pos + 1] << 8));
				switch (code)
				{
					case sprmCFBold: flags1 |= OverrideFlag.Bold; break;
					case sprmCFItalic: flags1 |= OverrideFlag.Italic; break;
					case sprmCFStrike: flags1 |= OverrideFlag.Strike; break;
					case sprmCFVanish: flags1 |= OverrideFlag.Hidden; break;
					case sprmCFRMarkDel: flags1 |= OverrideFlag.RevisionMarkDel; break;
					case sprmCProtect: flags1 |= OverrideFlag.Protected; break;
					case sprmCFSpec: flags2 |= FormatOverrideFlag.FSpec; break;
					case sprmPPn: flags1 |= OverrideFlag.Pn; break;
					case sprmCFCaps: flags1 |= OverrideFlag.Caps; break;
					case sprmCKul: flags1 |= OverrideFlag.Underline; break;
					case sprmPJc: flags2 |= FormatOverrideFlag.Justify; break;
					case sprmPFBidi: flags2 |= FormatOverrideFlag.RightToLeft; break;
					case sprmPFWordBreak: flags2 |= FormatOverrideFlag.WordBreak; break;
					case sprmPFWordWrap: flags2 |= FormatOverrideFlag.WordWrap; break;
					case sprmPFOverflowPunct: flags2 |= FormatOverrideFlag.Overflow; break;
					case sprmCIco2: flags1 |= OverrideFlag.TextColor; break;
					case sprmCHighlight2: flags1 |= OverrideFlag.BackColor; break;
					case sprmCRgFtc0: flags1 |= OverrideFlag.FontIndex; break;
					case sprmCHps: flags1 |= OverrideFlag.FontSize; break;
					case sprmCHpsPos: flags1 |= OverrideFlag.VPosition; break;
					case sprmCIss: flags1 |= OverrideFlag.SuperSubScript; break;
					case sprmPdyaLine: flags2 |= FormatOverrideFlag.LineSpacing; break;
					case sprmPDxaLeft: flags2 |= FormatOverrideFlag.LeftIndent; break;
					case sprmPDxaRight: flags2 |= FormatOverrideFlag.RightIndent; break;
					case sprmPDxaLeft1: flags2 |= FormatOverrideFlag.HangIndent; break;
					case sprmPDyaBefore: flags2 |= FormatOverrideFlag.SpaceBefore; break;
					case sprmPDyaAfter: flags2 |= FormatOverrideFlag.SpaceAfter; break;
					case sprmPChgTabs: flags2 |= FormatOverrideFlag.Tabs; break;
					case sprmPLanguage: flags2 |= FormatOverrideFlag.Language; break;
					case sprmPPnLevel: flags1 |= OverrideFlag.PnLevel; break;
					case sprmPPnNumbering: flags1 |= OverrideFlag.PnNumbering; break;
					case sprmPPnF: flags1 |= OverrideFlag.PnF; break;
					case sprmPPnFs: flags1 |= OverrideFlag.PnFs; break;
					case sprmPPnIndent: flags1 |= OverrideFlag.PnIndent; break;
					case sprmPPnStart: flags1 |= OverrideFlag.PnStart; break;
					case sprmPPnTxtb: flags1 |= OverrideFlag.PnTxtb; break;
					case sprmPPnTxta: flags1 |= OverrideFlag.PnTxta; break;
					case sprmPPnText: flags1 |= OverrideFlag.PnText; break;
				}
				int size = this.GetEntrySize(pos);
				if (size < 0)
					return;
				pos += size;
			}
		}

		//Dump modifications
		public void Dump(StyleSheet styleSheet, int baseStyleIndex, ArrayList outList)
		{
			// Appends one readable line per recognised entry to outList, matching literal codes
			// equal to the sprm constants. Unknown codes add nothing, and a tab-change entry can
			// add two lines.
			if (this.m_data == null)
				return;
			for (int pos = 0; pos < this.m_data.Length; )
			{
				ushort code = (ushort)(this.m_data[pos] + (this.m_data[pos + 1] << 8));
				bool tmp;
				int tmp2;
				switch (code)
				{
					case 0x0835:
						tmp = (this.m_data[pos + 2] == 1);
						outList.Add(string.Format("Bold = {0}", tmp.ToString()));
						break;
					case 0x0881:
						tmp = (this.m_data[pos + 2] == 1);
						outList.Add(string.Format("Caps = {0}", tmp.ToString()));
						break;
					case 0x0836:
						tmp = (this.m_data[pos + 2] == 1);
						outList.Add(string.Format("Italic = {0}", tmp.ToString()));
						break;
					case 0x0837:
						tmp = (this.m_data[pos + 2] == 1);
						outList.Add(string.Format("Strike = {0}", tmp.ToString()));
						break;
					case 0x2A3E:
						tmp2 = this.m_data[pos + 2];
						outList.Add(string.Format("Underline = {0}", tmp2));
						break;
					case 0x4842:
						// The stored 16-bit value is widened to an int and read as a packed ARGB
						// colour.
						Color clr = Color.FromArgb(this.GetShort(pos + 2));
						outList.Add(string.Format("TextColor = {0}", clr.ToString()));
						break;
					case 0x4A0C:
						clr = Color.FromArgb(this.GetShort(pos + 2));
						outList.Add(string.Format("BackColor = {0}", clr.ToString()));
						break;
					case 0x4A4F:
						tmp2 = this.GetShort(pos + 2);
						outList.Add(string.Format("FontIndex = {0}", tmp2.ToString()));
						break;
					case 0x4843:
						tmp2 = this.GetShort(pos + 2);
						// The logged size is twice the stored value, so 12 prints as 24.
						outList.Add(string.Format("FontSize = {0}", tmp2 * 2));
						break;
					case 0x4845:
						tmp2 = this.GetShort(pos + 2);
						outList.Add(string.Format("VPosition = {0}", tmp2));
						break;
					case 0x083C:
						tmp = (this.m_data[pos + 2] == 1);
						outList.Add(string.Format("Hidden = {0}", tmp.ToString()));
						break;
					case 0x0800:
						tmp = (this.m_data[pos + 2] == 1);
						outList.Add(string.Format("RevMarkDel = {0}", tmp.ToString()));
						break;
					case 0x0880:
						tmp = (this.m_data[pos + 2] == 1);
						outList.Add(string.Format("Protect = {0}", tmp.ToString()));
						break;
					case 0x2A48:
						tmp2 = this.m_data[pos + 2];
						outList.Add(string.Format("SuperSubScript = {0}", tmp2.ToString()));
						break;
					case 0x0855:
						tmp2 = this.m_data[pos + 2];
						outList.Add(string.Format("FSpec = {0}", tmp2.ToString()));
						break;
					case 0x2403:
						tmp2 = this.m_data[pos + 2];
						outList.Add(string.Format("Justify = {0}", tmp2.ToString()));
						break;
					case 0x6412:
						float lineSpace;
						int dya = this.GetI4(pos + 2);
						Int16 ls = (Int16)((dya >> 16) & 0x00FFFF);
						// Bit 0 chooses the reading. Multiple spacing divides by 240, so 360
						// prints as 1.5 Lines. Otherwise 0 prints Single, and other values divide
						// by 20: a negative result prints as Exactly and a positive one as At
						// least, so -240 prints Exactly -12 pt.
						if ((dya & 1) != 0)
						{
							lineSpace = ls / 240.0F;
							outList.Add(string.Format("LineSpacing = {0} Lines", lineSpace.ToString()));
						}
						else if (ls == 0)
						{
							outList.Add("LineSpacing = Single");
						}
						else
						{
							lineSpace = ls / 20.0F;
							if (lineSpace < 0)
								outList.Add(string.Format("LineSpacing = Exactly {0} pt", lineSpace.ToString()));
							else
								outList.Add(string.Format("LineSpacing = At least {0} pt", lineSpace.ToString()));
						}
						break;
					case 0x840F:
						tmp2 = this.GetShort(pos + 2);
						// Indents are divided by 1440 before printing, so 720 shows as 0.5.
						float val = (float)tmp2 / 1440.0F;
						outList.Add(string.Format("Left indent= {0}", val.ToString()));
						break;
					case 0x2441:
						int val1 = this.m_data[pos + 2];
						outList.Add(string.Format("Text direction= {0}", val1 == 0 ? "Left to right" : "Right to left"));
						break;
					case 0x840E:
						tmp2 = this.GetShort(pos + 2);
						val = (float)tmp2 / 1440.0F;
						outList.Add(string.Format("Right indent= {0}", val.ToString()));
						break;
					case 0x8411:
						tmp2 = this.GetShort(pos + 2);
						val = (float)tmp2 / 1440.0F;
						outList.Add(string.Format("First line indent= {0}", val.ToString()));
						break;
					case 0xA413:
						tmp2 = this.GetShort(pos + 2);
						outList.Add(string.Format("Space before= {0}", tmp2.ToString()));
						break;
					case 0xA414:
						tmp2 = this.GetShort(pos + 2);
						outList.Add(string.Format("Space after= {0}", tmp2.ToString()));
						break;
					case 0xC615:
						// Both tab-change forms keep the delete count at pos + 3, after the code
						// and the length byte. The add count follows the delete positions and
						// their paired values, at pos + 4 + 4 * count.
						byte sizeDelete = this.m_data[pos + 3];
						byte sizeAdd = this.m_data[pos + 4 + 4 * sizeDelete];

						short[] posDelete = new short[sizeDelete];
						short[] posClose = new short[sizeDelete];
						short[] posAdd = new short[sizeAdd];
						byte[] tbd = new byte[sizeAdd];

						int offset = pos + 4;

						for (tmp2 = 0; tmp2 < sizeDelete; tmp2++)
							posDelete[tmp2] = System.BitConverter.ToInt16(this.m_data, offset + tmp2 * 2);
						offset += sizeDelete * 2;
						for (tmp2 = 0; tmp2 < sizeDelete; tmp2++)
							posClose[tmp2] = System.BitConverter.ToInt16(this.m_data, offset + tmp2 * 2);
						offset += (sizeDelete * 2 + 1);
						for (tmp2 = 0; tmp2 < sizeAdd; tmp2++)
							posAdd[tmp2] = System.BitConverter.ToInt16(this.m_data, offset + tmp2 * 2);
						// The descriptor bytes sit after the add count and the add positions. For
						// example, one delete and two adds put them at pos + 4 + 4 + 4 + 1 = pos +
						// 13.
						offset = pos + 4 + sizeDelete * 4 + sizeAdd * 2 + 1;
						System.Array.Copy(this.m_data, offset, tbd, 0, sizeAdd);

						StringBuilder sbStr = new StringBuilder();

						// Added tabs print first as position[descriptor] pairs and deleted tabs
						// second; each line is left out when its count is zero.
						if (sizeAdd != 0)
						{
							sbStr.Append("Add tabs: ");
							for (tmp2 = 0; tmp2 < sizeAdd; tmp2++)
							{
								float tab = (float)posAdd[tmp2] / 1440.0F;
								sbStr.Append(tab.ToString());
								sbStr.Append(string.Format("[{0}]", tbd[tmp2]));
								if (tmp2 != sizeAdd - 1)
									sbStr.Append(", ");
							}
							outList.Add(sbStr.ToString());
						}
						if (sizeDelete != 0)
						{
							sbStr = new StringBuilder();
							sbStr.Append("Delete tabs: ");
							for (tmp2 = 0; tmp2 < sizeDelete; tmp2++)
							{
								float tab = (float)posDelete[tmp2] / 1440.0F;
								sbStr.Append(tab.ToString());
								if (tmp2 != sizeDelete - 1)
									sbStr.Append(", ");
							}
							outList.Add(sbStr.ToString());
						}
						break;
					case 0x2480:
						tmp = (this.m_data[pos + 2] != 0);
						outList.Add(string.Format("Nowordbreak={0}", tmp));
						break;
					case 0x2434:
						tmp = (this.m_data[pos + 2] != 0);
						outList.Add(string.Format("Nowordwrap={0}", tmp));
						break;
					case 0x2435:
						tmp = (this.m_data[pos + 2] != 0);
						outList.Add(string.Format("Overflow punctuation={0}", tmp));
						break;
				}
				int size = this.GetEntrySize(pos);
				if (size < 0)
					return;
				pos += size;
			}

		}

		//Add bold char format modification flag to list
		public void SetBold(bool flag)
		{
			// Operand 1 or 0 in a 3-byte entry; calling again overwrites the same entry in place.
			this.AddByte(sprmCFBold, (byte)(flag ? 1 : 0));
		}

		/// <summary>
		/// Writes 0x81 when inverse is set and 0x80 otherwise, under the same bold code, so this
		/// method and SetBold replace each other's entry.
		/// </summary>
		public void SetBoldStyle(bool inverse)
		{
			this.AddByte(sprmCFBold, inverse ? (byte)0x81 : (byte)0x80);
		}

		//Add italic char format modification flag to list
		public void SetItalic(bool flag)
		{
			// Convert.ToByte maps true to 1 and false to 0, the same operand SetBold writes.
			this.AddByte(sprmCFItalic, Convert.ToByte(flag));
		}

		public void SetItalicStyle(bool inverse)
		{
			// Same 0x80/0x81 scheme as SetBoldStyle, under the italic code shared with SetItalic.
			this.AddByte(sprmCFItalic, inverse ? (byte)0x81 : (byte)0x80);
		}

		//Add caps char format modification flag to list
		public void SetCaps(bool flag)
		{
			this.AddByte(sprmCFCaps, Convert.ToByte(flag));
		}

		//Add strikeout char format modification flag to list
		public void SetStrike(bool flag)
		{
			this.AddByte(sprmCFStrike, (byte)(flag ? 1 : 0));
		}

		public void SetStrikeStyle(bool inverse)
		{
			// Same 0x80/0x81 scheme as SetBoldStyle, under the strike code shared with SetStrike.
			this.AddByte(sprmCFStrike, inverse ? (byte)0x81 : (byte)0x80);
		}

		//Add underline char format modification flag to list
		public void SetUnderlineStyle(byte style)
		{
			// The style byte is stored unchanged, and ApplyCharFormat reads it back into
			// underlineStyle.
			this.AddByte(sprmCKul, style);
		}

		//Add hidden char format modification flag to list
		public void SetHidden(bool flag)
		{
			this.AddByte(sprmCFVanish, (byte)(flag ? 1 : 0));
		}

		//Add font index char format modification flag to list
		public void SetFontIndex(short index)
		{
			this.AddShort(sprmCRgFtc0, index);
		}

		//Add font size char format modification flag to list
		public void SetFontSize(short fontSizeH)
		{
			// fontSizeH is stored as given; Dump prints it doubled.
			this.AddShort(sprmCHps, fontSizeH);
		}

		//Add text color char format modification flag to list
		public void SetTextColor(short colorIndex)
		{
			this.AddShort(sprmCIco2, colorIndex);
		}

		//Add background color char format modification flag to list
		public void SetBackColor(short colorIndex)
		{
			this.AddShort(sprmCHighlight2, colorIndex);
		}

		//Add delete revision mark char format modification flag to list
		public void SetRevDeleted(bool flag)
		{
			this.AddByte(sprmCFRMarkDel, (byte)(flag ? 1 : 0));
		}

		//Add protection char format modification flag to list
		public void SetProtect(bool flag)
		{
			this.AddByte(sprmCProtect, (byte)(flag ? 1 : 0));
		}

		//add Superscript/Subscript
		public void SetSupersubscript(byte val)
		{
			this.AddByte(sprmCIss, val);
		}

		public void SetFSpec(bool val)
		{
			this.AddByte(sprmCFSpec, (byte)(val ? 1 : 0));
		}

		public void SetPicLocation(int ptr)
		{
			// Code 0x6A03 masks to 0x6000, so the int is kept in a 6-byte entry. ApplyCharFormat,
			// GetOverrideFlags and Dump have no case for it.
			this.AddI4(sprmCPicLocation, ptr);
		}

		public void SetTableLocation(int ptr)
		{
			// Code 0x6A04 also takes a 6-byte entry and, like the picture location, is only
			// stored.
			this.AddI4(sprmCTableLocation, ptr);
		}

		public void SetVPosition(short vpos)
		{
			AddShort(sprmCHpsPos, vpos);
		}

		public void SetHyperlink(short linkIndex)
		{
			// Code 0x4860 masks to 0x4000, giving a 4-byte entry that ApplyCharFormat copies into
			// hrefIndex.
			AddShort(sprmHyperlink, linkIndex);
		}

		public void SetParaSpaceBefore(ushort val)
		{
			// Stored through AddUShort, but readers use GetShort, so a value above 32767 reads
			// back negative; for example, 40000 reads as -25536.
			AddUShort(sprmPDyaBefore, val);
		}

		public void SetParaSpaceAfter(ushort val)
		{
			AddUShort(sprmPDyaAfter, val);
		}

		public void SetJustify(byte jc)
		{
			// The justification byte is stored unchanged and copied to jc by ApplyParaFormat.
			this.AddByte(sprmPJc, jc);
		}

		public void SetIndent(short val)
		{
			this.AddShort(sprmPDxaLeft, val);
		}

		public void SetRightToLeft(bool val)
		{
			this.AddByte(sprmPFBidi, (byte)(val ? 1 : 0));
		}

		public void SetHangIndent(short val)
		{
			// Written under code 0x8411, which ApplyParaFormat copies into dxaFirst and
			// GetOverrideFlags reports as HangIndent.
			this.AddShort(sprmPDxaLeft1, val);
		}

		public void SetRightIndent(short val)
		{
			this.AddShort(sprmPDxaRight, val);
		}

		public void SetWordBreak(bool flag)
		{
			this.AddByte(sprmPFWordBreak, (byte)(flag ? 1 : 0));
		}

		public void SetWordWrap(bool flag)
		{
			this.AddByte(sprmPFWordWrap, (byte)(flag ? 1 : 0));
		}

		public void SetOverflowPunc(bool flag)
		{
			this.AddByte(sprmPFOverflowPunct, (byte)(flag ? 1 : 0));
		}

		public void SetTabChanges(byte[] data)
		{
			// data must start with a byte counting the bytes after it, then the delete count, the
			// delete positions, their paired values, the add count, the add positions and one
			// descriptor byte per add. GetEntrySize takes 3 plus that first byte, so it must equal
			// data.Length - 1, or be 255 for the form whose size is computed from the counts.
			this.AddVarLen(sprmPChgTabs, data);
		}

		public void SetLineSpace(LineSpacing ls)
		{
			// Puts the multiple-spacing flag in bit 0 and dyaLine in the top 16 bits; for example,
			// 360 with the flag gives 0x01680001. A negative value survives because
			// ApplyParaFormat takes the top 16 bits back as Int16.
			int value = (ls.fMultLinespace ? 0x00000001 : 0x00000000) + (ls.dyaLine << 16);
			this.AddI4(sprmPdyaLine, value);
		}

		public void SetLanguage(short language)
		{
			this.AddShort(sprmPLanguage, language);
		}

		public void SetPnStatus(bool flag)
		{
			this.AddByte(sprmPPn, (byte)(flag ? 1 : 0));
		}

		public void SetPnLevel(short level)
		{
			this.AddShort(sprmPPnLevel, level);
		}

		public void SetPnNumberingStyle(short numbering)
		{
			this.AddShort(sprmPPnNumbering, numbering);
		}

		public void SetPnIndent(short indent)
		{
			this.AddShort(sprmPPnIndent, indent);
		}

		public void SetPnStart(short start)
		{
			this.AddShort(sprmPPnStart, start);
		}

		public void SetPnFontIndex(short index)
		{
			this.AddShort(sprmPPnF, index);
		}

		public void SetPnFontSize(short size)
		{
			this.AddShort(sprmPPnFs, size);
		}


		public void SetPnTextb(byte[] data)
		{
			// data must begin with a byte giving the number of UTF-16 bytes that follow, since
			// GetEntrySize and GetVarString both read it. For example, two characters give a
			// 5-byte array starting with 4.
			this.AddVarLen(sprmPPnTxtb, data);
		}

		public void SetPnTexta(byte[] data)
		{
			this.AddVarLen(sprmPPnTxta, data);
		}


		public void SetPnText(byte[] data)
		{
			this.AddVarLen(sprmPPnText, data);
		}

		#region Private Functions

		//Finds the 'findCode' in the list.
		//Returns an index to 'findCode' code or
		//new code placeholder index. (if 'findCode'
		//is not found in the list, or its value is
		//less then the 'findCode'.)
		private int FindEntry(UInt16 findCode, ref bool bExists)
		{
			// Relies on entries being in ascending code order, which the Add helpers keep by
			// inserting at the returned position. For example, with 0x0835 at 0 and 0x4843 at 3,
			// looking for 0x2403 records 3 as the first larger code and returns 3 with bExists
			// false, while looking for 0x4843 returns 3 with bExists true.
			if (this.m_data == null)
			{
				bExists = false;
				return 0;
			}
			//next new code placeholder.
			int nextCode = -1;
			int pos;
			for (pos = 0; pos < this.m_data.Length; )
			{
				UInt16 tmp = (UInt16)(this.m_data[pos] | (this.m_data[pos + 1] << 8));
				if ((nextCode == -1) && (tmp > findCode))
				{
					nextCode = pos;
				}
				if (tmp == findCode)
				{
					bExists = true;
					return pos;
				}
				else
				{
					int size = this.GetEntrySize(pos);
					if (size < 0)
						return -1;
					pos += size;
				}
			}
			bExists = false;
			// No larger code was seen, so a new entry goes at the end of the array.
			if (nextCode == -1)
				nextCode = pos;
			return nextCode;
		}

		// Calcutates the size of the entry
		private int GetEntrySize(int offset)
		{
			//Property ID 
			UInt16 sprm = (UInt16)((Convert.ToUInt32(this.m_data[offset + 1]) << 8) + this.m_data[offset]);
			// Only the top four bits pick the size; masks not listed below fall to the default of
			// 3 bytes, the code plus one operand byte.
			int mask = sprm & 0xF000;
			switch (mask)
			{
				case OPERSIZE_BIT:
					return 3;
				case OPERSIZE_BYTE:
					return 3;
				case OPERSIZE_2BYTES:
					return 4;
				case OPERSIZE_4BYTES:
					return 6;
				case OPERSIZE_3BYTES:
					return 5;
				case OPERSIZE_2BYTESC:
					return 4;
				case OPERSIZE_2BYTESB:
					return 4;
				// Variable entries carry their own length after the code, and which layout applies
				// depends on the full code.
				case OPERSIZE_VAR:
					switch (sprm)
					{
						case sprmPPnTxtb:
						case sprmPPnTxta:
						case sprmPPnText:
							{
								//special length bytes at script begin
								return 3 + this.m_data[offset + 2];
							}
						case sprmTDefTable:
						case sprmTDefTable10:
							{
								//fixed word length bytes after code and instruction
								return 4 + (((int)Convert.ToUInt32(this.m_data[offset + 3]) << 8) + this.m_data[offset + 2]) - 1;
							}
						// A length byte of 255 marks the counted form, whose size is rebuilt from
						// the delete and add counts; one delete and two adds give 3 + 2 + 4 + 6 =
						// 15 bytes. Any other value is the number of bytes after it.
						case sprmPChgTabs:
							{
								// size of PChgTabs structure
								int dxDel = this.m_data[offset + 2];
								if (dxDel == 255)
								{
									int itbdDelMax = m_data[offset + 3];
									// number of tabs to add
									int itbdAddMax = m_data[offset + 4 + itbdDelMax * 4];
									// Size is computed by adding spr, sprm and size to 2 + itbdDelMax * 4 + itbdAddMax * 3
									return 3 + 2 + itbdDelMax * 4 + itbdAddMax * 3;
								}
								else
								{
									return 3 + dxDel;
								}
							}
						// The 16-bit little-endian length after the code counts the bytes that
						// follow it, so a length of 5 gives 4 + 5 = 9 bytes.
						default:
							{
								//size of modification - default procedure
								return 4 + ((int)Convert.ToUInt32(this.m_data[offset + 3]) << 8) + this.m_data[offset + 2];
							}
					}
				default:
					return 3;
			}
		}

		/// <summary>
		/// A new code gets three bytes opened at its sorted position. An existing one is
		/// overwritten in place, since an entry with the same code already has the same size.
		/// </summary>
		private void AddByte(UInt16 code, byte data)
		{
			bool bExists = false;
			int pos = FindEntry(code, ref bExists);
			if (!bExists)
				this.InsertBytes(pos, 3);
			this.m_data[pos] = (byte)(code & 0x00FF);
			this.m_data[pos + 1] = (byte)((code >> 8) & 0x00FF);
			this.m_data[pos + 2] = (byte)(data);
		}

		/// <summary>
		/// Same pattern as AddByte with a 4-byte entry; the operand is written low byte first,
		/// matching GetShort.
		/// </summary>
		private void AddShort(UInt16 code, short data)
		{
			bool bExists = false;
			int pos = FindEntry(code, ref bExists);
			if (!bExists)
				this.InsertBytes(pos, 4);
			this.m_data[pos] = (byte)(code & 0x00FF);
			this.m_data[pos + 1] = (byte)((code >> 8) & 0x00FF);
			this.m_data[pos + 2] = (byte)(data & 0x00FF);
			this.m_data[pos + 3] = (byte)((data >> 8) & 0x00FF);
		}

		/// <summary>
		/// Identical layout to AddShort, for an unsigned value.
		/// </summary>
		private void AddUShort(UInt16 code, UInt16 data)
		{
			bool bExists = false;
			int pos = FindEntry(code, ref bExists);
			if (!bExists)
				this.InsertBytes(pos, 4);
			this.m_data[pos] = (byte)(code & 0x00FF);
			this.m_data[pos + 1] = (byte)((code >> 8) & 0x00FF);
			this.m_data[pos + 2] = (byte)(data & 0x00FF);
			this.m_data[pos + 3] = (byte)((data >> 8) & 0x00FF);
		}

		/// <summary>
		/// 6-byte entry with the int written low byte first, matching GetI4.
		/// </summary>
		private void AddI4(UInt16 code, int data)
		{
			bool bExists = false;
			int pos = FindEntry(code, ref bExists);
			if (!bExists)
				this.InsertBytes(pos, 6);
			this.m_data[pos] = (byte)(code & 0x00FF);
			this.m_data[pos + 1] = (byte)((code >> 8) & 0x00FF);
			this.m_data[pos + 2] = (byte)(data & 0x000000FF);
			this.m_data[pos + 3] = (byte)((data >> 8) & 0x000000FF);
			this.m_data[pos + 4] = (byte)((data >> 16) & 0x000000FF);
			this.m_data[pos + 5] = (byte)((data >> 24) & 0x000000FF);
		}

		/// <summary>
		/// Resizes an existing entry to data.Length + 2 by inserting or deleting the difference at
		/// its start, then rewrites the code and data over the whole span. The new size must agree
		/// with what GetEntrySize reads from data's leading bytes, or later walks will step to the
		/// wrong offset.
		/// </summary>
		private void AddVarLen(UInt16 code, byte[] data)
		{
			bool bExists = false;
			int start = FindEntry(code, ref bExists);
			int length = data.Length;

			if (bExists)
			{
				int size = GetEntrySize(start);
				if (size != length + 2)
				{
					// For example, an old 7-byte entry replaced by 9 bytes of data needs 11, so 4
					// bytes are inserted at start; data of 3 bytes needs 5, so 2 bytes are
					// deleted.
					int distance = length + 2 - size;
					if (distance > 0)
						InsertBytes(start, distance);
					else
						DeleteBytes(start, -distance);
				}
			}
			else
				InsertBytes(start, 2 + length);

			this.m_data[start] = (byte)(code & 0x00FF);
			this.m_data[start + 1] = (byte)((code >> 8) & 0x00FF);
			data.CopyTo(this.m_data, start + 2);
		}

		// Inserts specified number of bytes after the position
		private void InsertBytes(int pos, int incr)
		{
			// FindEntry returns 0 for an empty list, so the new array is just the gap.
			if (this.m_data == null)
			{
				this.m_data = new byte[incr];
			}
			else
			{
				int oldSize = this.m_data.Length;
				int newSize = oldSize + incr;
				byte[] tmp = new byte[newSize];
				System.Array.Copy(this.m_data, 0, tmp, 0, this.m_data.Length);
				this.m_data = tmp;
				//shift existing bytes to the right
				if (pos != oldSize)
				{
					// Array.Copy handles the overlapping source and target, moving the tail right
					// by incr. The gap keeps the old bytes until the caller overwrites them. When
					// pos equals the old length, the gap is at the end and no shift is needed.
					System.Array.Copy(m_data, pos, m_data, pos + incr, oldSize - pos);
				}
			}
		}

		//shifts left,truncates
		private void DeleteBytes(int pos, int size)
		{
			// Removing the whole array from position 0 sets it to null, so the list reads as empty
			// as after Clear. Otherwise a shorter array is built from the bytes before pos and
			// after pos + size.
			int atSize;
			if (this.m_data != null)
				atSize = this.m_data.Length;
			else
				atSize = 0;
			if (pos == 0)
			{
				if (size == atSize)
				{
					this.m_data = null;
					return;
				}
			}
			byte[] tmp = new byte[atSize - size];
			if (pos != 0)
			{
				System.Array.Copy(this.m_data, 0, tmp, 0, pos);
			}
			if (pos + size != atSize)
			{
				System.Array.Copy(this.m_data, pos + size, tmp, pos, atSize - pos - size);
			}
			this.m_data = tmp;
		}

		/// <summary>
		/// data starts with the delete count, then 2-byte delete positions, an equal number of
		/// paired 2-byte values, the add count, 2-byte add positions and one descriptor byte per
		/// add. For example, one delete and one add put the add count at index 5, the add position
		/// at 6 and the descriptor at 8.
		/// </summary>
		private static void ApplyTabChanges(ParagraphProperties pap, byte[] data)
		{
			if (data.Length == 0)
				return;
			byte sizeDelete = data[0];
			byte sizeAdd = data[1 + 4 * sizeDelete];
			short[] posDelete = new short[sizeDelete];
			short[] posClose = new short[sizeDelete];
			short[] posAdd = new short[sizeAdd];
			byte[] tbd = new byte[sizeAdd];
			int offset = 1;

			for (int i = 0; i < sizeDelete; i++)
				posDelete[i] = BitConverter.ToInt16(data, offset + i * 2);

			offset += sizeDelete * 2;

			for (int i = 0; i < sizeDelete; i++)
				posClose[i] = BitConverter.ToInt16(data, offset + i * 2);

			offset += (sizeDelete * 2 + 1);

			for (int i = 0; i < sizeAdd; i++)
				posAdd[i] = BitConverter.ToInt16(data, offset + i * 2);

			Array.Copy(data, 1 + sizeDelete * 4 + sizeAdd * 2 + 1, tbd, 0, sizeAdd);

			// Each current tab position is compared with every delete position. A match removes
			// the position and its descriptor at the same index, which keeps dxTab and tabDesc
			// parallel, and i-- rechecks the element that moved into that index.
			if (sizeDelete != 0 && pap.dxTab != null)
			{
				for (int i = 0; i < pap.dxTab.Count; i++)
				{
					for (int j = 0; j < sizeDelete; j++)
					{
						if (posDelete[j] == (short)pap.dxTab[i])
						{
							pap.dxTab.RemoveAt(i);
							pap.tabDesc.RemoveAt(i);
							i--;
							break;
						}
					}
				}
			}
			// Added tabs are appended at the end in the order given, without sorting or checking
			// for a tab already at that position; missing lists are created first.
			if (sizeAdd != 0)
			{
				if (pap.dxTab == null)
					pap.dxTab = new List<int>();
				if (pap.tabDesc == null)
					pap.tabDesc = new List<byte>();
				for (int i = 0; i < sizeAdd; i++)
				{
					pap.dxTab.Add((int)posAdd[i]);
					pap.tabDesc.Add(tbd[i]);
				}
			}
		}

		/// <summary>
		/// Copies the array so the clone is independent; an empty list clones to another empty
		/// list.
		/// </summary>
		public object Clone()
		{
			PropertyList list = new PropertyList();
			if (this.m_data != null)
				list.m_data = (byte[])this.m_data.Clone();
			return list;
		}

		#endregion

	}
}
