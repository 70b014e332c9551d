/*
 * Keeps a compact byte list of formatting modifiers and converts between it and CharFormat and
 * ParaFormat objects. Each entry is a little-endian 2-byte code followed by an operand, whose
 * length is fixed by the code's top nibble or given by a length byte inside the entry. The Set
 * methods go through AddByte, AddShort, AddUShort, AddI4 or AddVarLen. Those use FindEntry either
 * to overwrite an entry that has the same code or to insert a new one ahead of the first larger
 * code, so codes stay unique and ascending as long as entries are only added this way.
 * ApplyCharFormat, ApplyParaFormat, GetOverrideFlags, Dump and Merge all walk the array from
 * offset 0, stepping by GetEntrySize, so every entry must be well-formed for the ones after it to
 * be found. An empty list is held as a null array, which each reader treats as having no entries.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Drawing;
using System.Text;

namespace DataDynamics.EvviRio
{
	internal sealed class WPModifierList : ICloneable
	{
		/// <summary>
		/// Values of a code's top nibble (code &amp; 0xF000) that GetEntrySize maps to an operand
		/// size; for example 0x4843 &amp; 0xF000 = 0x4000 gives a 4-byte entry, 2 bytes of code
		/// plus a 2-byte operand.
		/// </summary>
		const int OPERSIZE_BIT = 0x0;
		const int OPERSIZE_3BYTES = 0xE000;
		const int OPERSIZE_VAR = 0xC000;
		const int OPERSIZE_2BYTESC = 0xA000;
		const int OPERSIZE_2BYTESB = 0x8000;
		const int OPERSIZE_4BYTES = 0x6000;
		const int OPERSIZE_2BYTES = 0x4000;
		const int OPERSIZE_BYTE = 0x2000;

		const int MODTYPE_EX = 0x200;
		const int MODTYPE_PAP = 0x400;
		const int MODTYPE_CHP = 0x800;
		const int MODTYPE_PIC = 0xC00;
		const int MODTYPE_SEP = 0x1000;
		const int MODTYPE_TAP = 0xD00;
		const int MODTYPE_TROW = 0xE00;
		const int MODTYPE_TCELL = 0xF00;

		const int MODCODE_SIZE = 0x2;

		const int sprmTDefTable = 0xD608;
		const int sprmTDefTable10 = 0xD606;

		/// <summary>
		/// Character modifier codes; their entry size comes only from the top nibble, so 0x835
		/// (nibble 0) falls to GetEntrySize's default of 3 bytes and matches the AddByte used by
		/// its setter.
		/// </summary>
		const int sprmCFBold = 0x835;
		const int sprmCFItalic = 0x836;
		const int sprmCFStrike = 0x837;
		const int sprmCKul = 0x2A3E;
		const int sprmCIco2 = 0x4842;
		const int sprmCHps = 0x4843;
		const int sprmCHighlight2 = 0x4A0C;
		const int sprmCFVanish = 0x83C;
		const int sprmCFRMarkDel = 0x800;
		const int sprmCProtect = 0x0880;
		const int sprmCIss = 0x2A48;
		const int sprmCRgFtc0 = 0x4A4F;
		const int sprmCFSpec = 0x855;
		const int sprmCPicLocation = 0x6A03;
		const int sprmCTableLocation = 0x6A04;
		const int sprmCFCaps = 0x0881;
		const int sprmCHpsPos = 0x4845;

		/// <summary>
		/// Paragraph modifier codes; 0x840E has nibble 0x8000 and so a 2-byte operand, 0x6412 has
		/// nibble 0x6000 and a 4-byte one, and 0xC615 is variable-length.
		/// </summary>
		const int sprmPJc = 0x2403;
		const int sprmPDxaRight = 0x840E;
		const int sprmPDxaLeft = 0x840F;
		const int sprmPDxaLeft1 = 0x8411;
		const int sprmPChgTabsPapx = 0xC60D;
		const int sprmPChgTabs = 0xC615;
		const int sprmPDyaBefore = 0xA413;
		const int sprmPDyaAfter = 0xA414;
		const int sprmPFWordWrap = 0x2434;
		const int sprmPFWordBreak = 0x2480;
		const int sprmPFOverflowPunct = 0x2435;
		const int sprmPdyaLine = 0x6412;
		const int sprmPFBidi = 0x2441;

		const int sprmTap = 0xCF01;
		const int sprmTableRow = 0xCE01;
		const int sprmTableCell = 0xCF01;

		const int sprmPLanguage = 0x8443;

		/// <summary>
		/// Bullet and numbering codes that ApplyParaFormat reads into m_bulletFormat; the three
		/// 0xC65x text codes are variable-length entries holding a byte count followed by UTF-16
		/// bytes.
		/// </summary>
		const int sprmPPn = 0x444;
		const int sprmPPnLevel = 0x4445;
		const int sprmPPnNumbering = 0x4446;
		const int sprmPPnIndent = 0x4447;
		const int sprmPPnStart = 0x4448;
		const int sprmPPnF = 0x4449;
		const int sprmPPnFs = 0x4450;
		const int sprmPPnTxtb = 0xC651;
		const int sprmPPnTxta = 0xC652;
		const int sprmPPnText = 0xC653;

		/// <summary>
		/// Hyperlink index code; ApplyCharFormat reads it, but GetOverrideFlags and Dump have no
		/// case for it.
		/// </summary>
		const int sprmHyperlink = 0x4860;

		const int MODSIZE = 0x2;

		/// <summary>
		/// Packed entries in ascending code order, or null when the list is empty; Length reports 0
		/// for null.
		/// </summary>
		private byte[] m_data;
		/// <summary>
		/// Returns the internal array itself rather than a copy, so writing to it changes this
		/// list; it is null when the list is empty.
		/// </summary>
		public byte[] GetData()
		{
			return m_data;
		}

		/// <summary>
		/// Drops all entries by returning to the null state that every reader checks for.
		/// </summary>
		public void Clear()
		{
			m_data = null;
		}

		public int Length
		{
			get
			{
				return m_data != null ? m_data.Length : 0;
			}
		}

		/// <summary>
		/// Replaces this list's contents with a separate copy of the source bytes; a source with no
		/// data leaves this list empty (null).
		/// </summary>
		public void CopyFrom(WPModifierList sourceList)
		{
			Clear();
			if (sourceList.m_data == null)
			{
				return;
			}
			m_data = new byte[sourceList.Length];
			Array.Copy(sourceList.GetData(), m_data, sourceList.Length);
		}

		/// <summary>
		/// Reads the little-endian code at pos: the bytes 0x43, 0x48 give 0x4843.
		/// </summary>
		private ushort GetModCode(int pos)
		{
			return (ushort)(m_data[pos] | Convert.ToUInt16(m_data[pos + 1]) << 8);
		}

		/// <summary>
		/// Little-endian signed 32-bit read; pos+3 must lie inside the array.
		/// </summary>
		private int GetI4(int pos)
		{
			return m_data[pos] | (m_data[pos + 1] << 8) | (m_data[pos + 2] << 16) | (m_data[pos + 3] << 24);
		}

		/// <summary>
		/// Little-endian 16-bit read cast to short, so the bytes 0xFF, 0xFF give -1 and stored
		/// values above 32767 come back negative.
		/// </summary>
		private short GetShort(int pos)
		{
			return (short)(m_data[pos] | Convert.ToUInt16(m_data[pos + 1]) << 8);
		}

		private byte GetByte(int pos)
		{
			return m_data[pos];
		}

		/// <summary>
		/// Takes the offset of a variable-length entry's code; the byte after the code is a byte
		/// count, and that many following bytes are decoded as UTF-16LE, so a count of 6 yields
		/// three characters.
		/// </summary>
		private string GetVarString(int offset)
		{
			byte size = m_data[offset + 2];
			byte[] bytes = new byte[size];
			Array.Copy(m_data, offset + 3, bytes, 0, size);
			return Encoding.Unicode.GetString(bytes);
		}

		/// <summary>
		/// Copies each fixed-size entry of the source into this list through the Add methods, so a
		/// code already present here takes the source value and a new code is inserted in order.
		/// Entries of sizes 6, 4 and 3 are copied; variable-length and 5-byte entries are stepped
		/// over without being copied.
		/// </summary>
		public void Merge(WPModifierList sourceList)
		{
			int length = sourceList.Length;

			for (int i = 0; i < length;)
			{
				int size = sourceList.GetEntrySize(i);
				switch (size)
				{
					case 6:
						AddI4(sourceList.GetModCode(i), sourceList.GetI4(i + 0x2));
						break;
					case 4:
						AddShort(sourceList.GetModCode(i), sourceList.GetShort(i + 0x2));
						break;
					case 3:
						AddByte(sourceList.GetModCode(i), sourceList.GetByte(i + 0x2));
						break;
				}
				// Advances by the entry size even when the switch did not copy the entry, which
				// keeps the walk on entry boundaries.
				i += size;
			}
		}

		/// <summary>
		/// Writes each recognised character modifier into the matching CharFormat field and leaves
		/// fields with no entry untouched; unknown codes, paragraph codes among them, are skipped.
		/// A boolean modifier counts as true only when its operand byte is exactly 1, so the 128 or
		/// 129 written by the Style setters reads as false here.
		/// </summary>
		public void ApplyCharFormat(CharFormat targetObject)
		{
			if (m_data == null)
			{
				return;
			}
			for (int i = 0; i < m_data.Length;)
			{
				// Same little-endian code read as GetModCode, repeated inline in each method that
				// walks the list.
				ushort modCode = (ushort)((m_data[i] & 0xff) + ((m_data[i + 1] & 0xff) << 8));
				switch (modCode)
				{
					case sprmCFBold:
						targetObject.bBold = m_data[i + 2] == 1;
						break;
					case sprmCFItalic:
						targetObject.bItalic = m_data[i + 2] == 1;
						break;
					case sprmCFStrike:
						targetObject.bStrike = m_data[i + 2] == 1;
						break;
					case sprmCKul:
						targetObject.underlineStyle = m_data[i + 2];
						break;
					case sprmCIco2:
						targetObject.textColor = GetShort(i + 2);
						break;
					case sprmCHighlight2:
						targetObject.backColor = GetShort(i + 2);
						break;
					case sprmCFVanish:
						targetObject.bHidden = m_data[i + 2] == 1;
						break;
					case sprmCFRMarkDel:
						targetObject.bRMarkDel = m_data[i + 2] == 1;
						break;
					case sprmCProtect:
						targetObject.bProtect = m_data[i + 2] == 1;
						break;
					case sprmCRgFtc0:
						targetObject.iFontIndex = GetShort(i + 2);
						break;
					case sprmCHps:
						targetObject.fontSizeH = GetShort(i + 2);
						break;
					case sprmCHpsPos:
						targetObject.vPosition = GetShort(i + 2);
						break;
					case sprmCIss:
						targetObject.supersubscript = m_data[i + 2];
						break;
					case sprmCFSpec:
						targetObject.fSpec = m_data[i + 2];
						break;
					case sprmCFCaps:
						targetObject.bCaps = m_data[i + 2] == 1;
						break;
					case sprmHyperlink:
						targetObject.hrefIndex = GetShort(i + 2);
						break;
				}
				// The step is taken from the code at i, not from whichever case matched, so
				// unknown codes are passed over at their proper size; a negative size ends the
				// walk.
				int size = GetEntrySize(i);
				if (size < 0)
				{
					return;
				}
				i += size;
			}
		}

		/// <summary>
		/// Writes each recognised paragraph or bullet modifier into ParaFormat. Unlike
		/// ApplyCharFormat, boolean operands here are true for any nonzero byte. Space before and
		/// after are read as signed shorts even though their setters store unsigned values.
		/// </summary>
		public void ApplyParaFormat(ParaFormat targetObject)
		{
			if (m_data == null)
			{
				return;
			}
			for (int i = 0; i < m_data.Length;)
			{
				ushort modCode = (ushort)((m_data[i] & 0xff) + ((m_data[i + 1] & 0xff) << 8));
				switch (modCode)
				{
					case sprmPJc:
						targetObject.jc = m_data[i + 2];
						break;
					case sprmPFWordWrap:
						targetObject.nowordwrap = m_data[i + 2] != 0;
						break;
					case sprmPFBidi:
						targetObject.righttoleft = m_data[i + 2] != 0;
						break;
					case sprmPFWordBreak:
						targetObject.nowordbreak = m_data[i + 2] != 0;
						break;
					case sprmPFOverflowPunct:
						targetObject.overflowpunc = m_data[i + 2] != 0;
						break;
					// The 4-byte operand packs dyaLine into its high 16 bits and the multiple-line
					// flag into bit 0, matching SetLineSpace; 0x01680001 gives dyaLine 360 with
					// the flag set.
					case sprmPdyaLine:
					{
						int value = GetI4(i + 2);
						short dyaLine = (short)((value >> 16) & 0xFFFF);
						targetObject.lineSpacing.fMultLinespace = (value & 1) != 0;
						targetObject.lineSpacing.dyaLine = dyaLine;
					}
						break;
					case sprmPDxaLeft:
						targetObject.dxaLeft = GetShort(i + 2);
						break;
					case sprmPDxaRight:
						targetObject.dxaRight = GetShort(i + 2);
						break;
					case sprmPDxaLeft1:
						targetObject.dxaFirst = GetShort(i + 2);
						break;
					case sprmPDyaBefore:
						targetObject.dyaBefore = GetShort(i + 2);
						break;
					case sprmPDyaAfter:
						targetObject.dyaAfter = GetShort(i + 2);
						break;
					// The byte after the code is the payload byte count; that many bytes are
					// copied out and passed to ApplyTabChanges, so a 12-byte payload copies bytes
					// i+3 through i+14.
					case sprmPChgTabs:
					{
						int size = m_data[i + 2];
						byte[] data = new byte[size];
						Array.Copy(m_data, i + 3, data, 0, size);
						ApplyTabChanges(targetObject, data);
					}
						break;
					case sprmPLanguage:
						targetObject.language = GetShort(i + 2);
						break;
					case sprmPPn:
						targetObject.m_bulletFormat.pn = m_data[i + 2] != 0;
						break;
					case sprmPPnLevel:
						targetObject.m_bulletFormat.pnlevel = GetShort(i + 2);
						break;
					case sprmPPnNumbering:
						targetObject.m_bulletFormat.pnnumbering = (PnNumberingStyle)GetShort(i + 2);
						break;
					case sprmPPnIndent:
						targetObject.m_bulletFormat.pnindent = GetShort(i + 2);
						break;
					case sprmPPnStart:
						targetObject.m_bulletFormat.pnstart = GetShort(i + 2);
						break;
					case sprmPPnF:
						targetObject.m_bulletFormat.m_pn_chp.iFontIndex = GetShort(i + 2);
						break;
					case sprmPPnFs:
						targetObject.m_bulletFormat.m_pn_chp.fontSizeH = GetShort(i + 2);
						break;
					// These entries carry their own length byte, so GetVarString is given the
					// entry start i rather than i+2.
					case sprmPPnTxtb:
						targetObject.m_bulletFormat.pntxtb = GetVarString(i);
						break;
					case sprmPPnTxta:
						targetObject.m_bulletFormat.pntxta = GetVarString(i);
						break;
					case sprmPPnText:
						targetObject.m_bulletFormat.pntext = GetVarString(i);
						break;
				}
				int size2 = GetEntrySize(i);
				if (size2 < 0)
				{
					return;
				}
				i += size2;
			}

		}
		/// <summary>
		/// ORs in one bit for every recognised code present, covering both character and paragraph
		/// codes, so the caller learns which properties this list overrides. Bits the caller
		/// already set are kept, which lets several lists accumulate into the same pair of flags.
		/// Bullet codes set bits in the first flags, while FSpec sets a bit in the second.
		/// </summary>
		public void GetOverrideFlags(ref OverrideFlag flags1, ref FormatOverrideFlag flags2)
		{
			if (m_data == null)
			{
				return;
			}
			for (int i = 0; i < m_data.Length;)
			{
				ushort modCode = (ushort)((m_data[i] & 0xff) + ((m_data[i + 1] & 0xff) << 8));
				switch (modCode)
				{
					case sprmCFBold:
						flags1 |= OverrideFlag.Bold;
						break;
					case sprmCFItalic:
						flags1 |= OverrideFlag.Italic;
						break;
					case sprmCFStrike:
						flags1 |= OverrideFlag.Strike;
						break;
					case sprmCKul:
						flags1 |= OverrideFlag.Underline;
						break;
					case sprmCIco2:
						flags1 |= OverrideFlag.TextColor;
						break;
					case sprmCHighlight2:
						flags1 |= OverrideFlag.BackColor;
						break;
					case sprmCFVanish:
						flags1 |= OverrideFlag.Hidden;
						break;
					case sprmCFRMarkDel:
						flags1 |= OverrideFlag.RevisionMarkDel;
						break;
					case sprmCProtect:
						flags1 |= OverrideFlag.Protected;
						break;
					case sprmCRgFtc0:
						flags1 |= OverrideFlag.FontIndex;
						break;
					case sprmCHps:
						flags1 |= OverrideFlag.FontSize;
						break;
					case sprmCHpsPos:
						flags1 |= OverrideFlag.VPosition;
						break;
					case sprmCIss:
						flags1 |= OverrideFlag.SuperSubScript;
						break;
					case sprmCFSpec:
						flags2 |= FormatOverrideFlag.FSpec;
						break;
					case sprmCFCaps:
						flags1 |= OverrideFlag.Caps;
						break;
					case sprmPJc:
						flags2 |= FormatOverrideFlag.Justify;
						break;
					case sprmPdyaLine:
						flags2 |= FormatOverrideFlag.LineSpacing;
						break;
					case sprmPDxaLeft:
						flags2 |= FormatOverrideFlag.LeftIndent;
						break;
					case sprmPDxaRight:
						flags2 |= FormatOverrideFlag.RightIndent;
						break;
					case sprmPDxaLeft1:
						flags2 |= FormatOverrideFlag.HangIndent;
						break;
					case sprmPDyaBefore:
						flags2 |= FormatOverrideFlag.SpaceBefore;
						break;
					case sprmPDyaAfter:
						flags2 |= FormatOverrideFlag.SpaceAfter;
						break;
					case sprmPChgTabs:
						flags2 |= FormatOverrideFlag.Tabs;
						break;
					case sprmPFWordBreak:
						flags2 |= FormatOverrideFlag.WordBreak;
						break;
					case sprmPLanguage:
						flags2 |= FormatOverrideFlag.Language;
						break;
					case sprmPFWordWrap:
						flags2 |= FormatOverrideFlag.WordWrap;
						break;
					case sprmPFOverflowPunct:
						flags2 |= FormatOverrideFlag.Overflow;
						break;
					case sprmPFBidi:
						flags2 |= FormatOverrideFlag.RightToLeft;
						break;
					case sprmPPn:
						flags1 |= OverrideFlag.Pn;
						break;
					case sprmPPnLevel:
						flags1 |= OverrideFlag.PnLevel;
						break;
					case sprmPPnNumbering:
						flags1 |= OverrideFlag.PnNumbering;
						break;
					case sprmPPnF:
						flags1 |= OverrideFlag.PnF;
						break;
					case sprmPPnFs:
						flags1 |= OverrideFlag.PnFs;
						break;
					case sprmPPnIndent:
						flags1 |= OverrideFlag.PnIndent;
						break;
					case sprmPPnStart:
						flags1 |= OverrideFlag.PnStart;
						break;
					case sprmPPnTxtb:
						flags1 |= OverrideFlag.PnTxtb;
						break;
					case sprmPPnTxta:
						flags1 |= OverrideFlag.PnTxta;
						break;
					case sprmPPnText:
						flags1 |= OverrideFlag.PnText;
						break;
				}
				int size = GetEntrySize(i);
				if (size < 0)
				{
					return;
				}
				i += size;
			}
		}

		/// <summary>
		/// Appends one readable line per recognised modifier to outList, in the list's stored
		/// ascending-code order; unrecognised codes add nothing, and a null list adds nothing at
		/// all.
		/// </summary>
		public void Dump(WpStyleSheet styleSheet, int baseStyleIndex, ArrayList outList)
		{
			if (m_data == null)
			{
				return;
			}
			for (int i = 0; i < m_data.Length;)
			{
				ushort modCode = (ushort)((m_data[i] & 0xff) + ((m_data[i + 1] & 0xff) << 8));
				switch (modCode)
				{
					case sprmCFBold:
					{
						bool val = m_data[i + 0x2] == 1;
						outList.Add(string.Format("Bold = {0}", val.ToString()));
					}
					break;
					case sprmCFItalic:
					{
						bool val = m_data[i + 0x2] == 1;
						outList.Add(string.Format("Italic = {0}", val.ToString()));
					}
					break;
					case sprmCFStrike:
					{
						bool val = m_data[i + 0x2] == 1;
						outList.Add(string.Format("Strike = {0}", val.ToString()));
					}
					break;
					case sprmCKul:
					{
						int val = m_data[i + 0x2];
						outList.Add(string.Format("Underline = {0}", val));
					}
					break;
					case sprmCIco2:
					{
						// The stored 16-bit value is passed to Color.FromArgb as a packed ARGB
						// integer; negative values are sign-extended first.
						Color val = Color.FromArgb(GetShort(i + 0x2));
						outList.Add(string.Format("TextColor = {0}", val.ToString()));
					}
					break;
					case sprmCHighlight2:
					{
						Color val = Color.FromArgb(GetShort(i + 0x2));
						outList.Add(string.Format("BackColor = {0}", val.ToString()));
					}
					break;
					case sprmCFVanish:
					{
						bool val = m_data[i + 0x2] == 1;
						outList.Add(string.Format("Hidden = {0}", val.ToString()));
					}
					break;
					case sprmCFRMarkDel:
					{
						bool val = m_data[i + 0x2] == 1;
						outList.Add(string.Format("RevMarkDel = {0}", val.ToString()));
					}
					break;
					case sprmCProtect:
					{
						bool val = m_data[i + 0x2] == 1;
						outList.Add(string.Format("Protect = {0}", val.ToString()));
					}
					break;
					case sprmCRgFtc0:
					{
						int val = GetShort(i + 0x2);
						outList.Add(string.Format("FontIndex = {0}", val.ToString()));
					}
					break;
					case sprmCHps:
					{
						int val = GetShort(i + 0x2);
						// Prints twice the stored value.
						outList.Add(string.Format("FontSize = {0}", val * 2));
					}
					break;
					case sprmCHpsPos:
					{
						short val = GetShort(i + 0x2);
						outList.Add(string.Format("VPosition = {0}", val));
					}
					break;
					case sprmCIss:
					{
						int val = m_data[i + 0x2];
						outList.Add(string.Format("SuperSubScript = {0}", val.ToString()));
					}
					break;
					case sprmCFSpec:
					{
						int val = m_data[i + 0x2];
						outList.Add(string.Format("FSpec = {0}", val.ToString()));
					}
					break;
					case sprmCFCaps:
					{
						bool val = m_data[i + 0x2] == 1;
						outList.Add(string.Format("Caps = {0}", val.ToString()));
					}
					break;
					case sprmPJc:
					{
						int val = m_data[i + 0x2];
						outList.Add(string.Format("Justify = {0}", val.ToString()));
					}
					break;
					// Line spacing is shown in one of three forms, all decoded from the operand
					// that SetLineSpace packs.
					case sprmPdyaLine:
					{
						int lineSpacing = GetI4(i + 0x2);
						short dyaLine = (short)((lineSpacing >> 16) & 0xFFFF);
						if ((lineSpacing & 1) != 0)
						{
							// fMultLinespace
							float val = dyaLine / 240.0f;
							// With the multiple flag set, dyaLine is divided by 240, so 360 is
							// shown as 1.5 Lines.
							outList.Add(string.Format("LineSpacing = {0} Lines", val.ToString()));
						}
						else
						{
							// Without the flag, 0 means single spacing; other values are divided
							// by 20, and a negative result (-240 gives -12) is shown as Exactly
							// while a positive one (240 gives 12) is shown as At least.
							if (dyaLine == 0)
							{
								outList.Add("LineSpacing = Single");
							}
							else
							{
								float val = dyaLine / 20.0f;
								if (val < 0)
								{
									outList.Add(string.Format("LineSpacing = Exactly {0} pt", val.ToString()));
								}
								else
								{
									outList.Add(string.Format("LineSpacing = At least {0} pt", val.ToString()));
								}
							}
						}
					}
					break;
					case sprmPDxaLeft:
					{
						int val = GetShort(i + 0x2);
						// Indents are divided by 1440 for display, so 720 is shown as 0.5.
						float val2 = val / 1440.0f;
						outList.Add(string.Format("Left indent= {0}", val2.ToString()));
					}
					break;
					case sprmPDxaRight:
					{
						int val = GetShort(i + 0x2);
						float val2 = val / 1440.0f;
						outList.Add(string.Format("Right indent= {0}", val2.ToString()));
					}
					break;
					case sprmPDxaLeft1:
					{
						int val = GetShort(i + 0x2);
						float val2 = val / 1440.0f;
						outList.Add(string.Format("First line indent= {0}", val2.ToString()));
					}
					break;
					case sprmPDyaBefore:
					{
						int val = GetShort(i + 0x2);
						// Space before and after is printed as the raw stored number, with no
						// scaling.
						outList.Add(string.Format("Space before= {0}", val.ToString()));
					}
					break;
					case sprmPDyaAfter:
					{
						int val = GetShort(i + 0x2);
						outList.Add(string.Format("Space after= {0}", val.ToString()));
					}
					break;
					case sprmPChgTabs:
					{
						// Offset i+2 is the payload length byte, so the tab layout starts at i+3:
						// delete count, delete positions, delete-close values, add count, add
						// positions, then add descriptor bytes. With delNum 1 the add count sits
						// at i+4+4 = i+8.
						byte delNum = m_data[i + 0x3];
						byte n = m_data[i + 4 + 4 * delNum];
						short[] delPlace = new short[delNum];
						short[] delClose = new short[delNum];
						short[] addPlace = new short[n];
						byte[] addDesc = new byte[n];
						int k = i + 0x4;
						for (int j = 0; j < delNum; j++)
						{
							delPlace[j] = BitConverter.ToInt16(m_data, k + j * 2);
						}
						k += delNum * 2;
						for (int j = 0; j < delNum; j++)
						{
							delClose[j] = BitConverter.ToInt16(m_data, k + j * 2);
						}
						// Skips the delete-close values and the add-count byte to reach the add
						// positions.
						k += delNum * 2 + 1;
						for (int j = 0; j < n; j++)
						{
							addPlace[j] = BitConverter.ToInt16(m_data, k + j * 2);
						}
						// Add descriptors follow the add positions; for delNum 1 and n 2 they
						// start at i+4+4+4+1 = i+13.
						Array.Copy(m_data, i + 0x4 + delNum * 4 + n * 2 + 1, addDesc, 0, n);
						StringBuilder sb = new StringBuilder();
						if (n != 0)
						{
							sb.Append("Add tabs: ");
							for (int j = 0; j < n; j++)
							{
								// Tab positions are divided by 1440 for display, and each added
								// tab is followed by its descriptor byte in brackets.
								float val2 = addPlace[j] / 1440.0f;
								sb.Append(val2.ToString());
								sb.Append(String.Format("[{0}]", addDesc[j]));
								if (j != n - 1)
								{
									sb.Append(", ");
								}
							}
							outList.Add(sb.ToString());
						}
						if (delNum != 0)
						{
							sb = new StringBuilder();
							sb.Append("Delete tabs: ");
							for (int j = 0; j < delNum; j++)
							{
								float val2 = delPlace[j] / 1440.0f;
								sb.Append(val2.ToString());
								if (j != delNum - 1)
								{
									sb.Append(", ");
								}
							}
							outList.Add(sb.ToString());
						}
					}
					break;
					case sprmPFWordBreak:
					{
						bool val = m_data[i + 0x2] != 0;
						outList.Add(String.Format("Nowordbreak={0}", val));
					}
					break;
					case sprmPFWordWrap:
					{
						bool val = m_data[i + 0x2] != 0;
						outList.Add(String.Format("Nowordwrap={0}", val));
					}
					break;
					case sprmPFOverflowPunct:
					{
						bool val = m_data[i + 0x2] != 0;
						outList.Add(String.Format("Overflow punctuation={0}", val));
					}
					break;
					case sprmPFBidi:
					{
						// Zero means left to right; any other byte means right to left.
						string val = m_data[i + 0x2] == 0 ? "Left to right" : "Right to left";
						outList.Add(String.Format("Text direction= {0}", val));
					}
					break;
				}
				int size = GetEntrySize(i);
				if (size < 0)
				{
					return;
				}
				i += size;
			}
		}

		/// <summary>
		/// Character setters store the flag as operand 1 or 0 and replace any earlier value stored
		/// under the same code.
		/// </summary>
		public void SetBold(bool flag)
		{
			AddByte(sprmCFBold, flag ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// Stores 0x80, or 0x81 when inverse is true, rather than the plain 0 or 1 that SetBold
		/// writes.
		/// </summary>
		public void SetBoldStyle(bool inverse)
		{
			AddByte(sprmCFBold, inverse ? (byte)(128 | 1) : (byte)128);
		}

		public void SetItalic(bool flag)
		{
			AddByte(sprmCFItalic, Convert.ToByte(flag));
		}

		public void SetItalicStyle(bool inverse)
		{
			AddByte(sprmCFItalic, inverse ? (byte)(128 | 1) : (byte)128);
		}

		public void SetCaps(bool flag)
		{
			AddByte(sprmCFCaps, Convert.ToByte(flag));
		}

		public void SetStrike(bool flag)
		{
			AddByte(sprmCFStrike, flag ? (byte)1 : (byte)0);
		}

		public void SetStrikeStyle(bool inverse)
		{
			AddByte(sprmCFStrike, inverse ? (byte)(128 | 1) : (byte)128);
		}

		public void SetUnderlineStyle(byte style)
		{
			AddByte(sprmCKul, style);
		}

		public void SetHidden(bool flag)
		{
			AddByte(sprmCFVanish, flag ? (byte)1 : (byte)0);
		}

		public void SetFontIndex(short index)
		{
			AddShort(sprmCRgFtc0, index);
		}

		public void SetFontSize(short fontSizeH)
		{
			AddShort(sprmCHps, fontSizeH);
		}

		public void SetTextColor(short colorIndex)
		{
			AddShort(sprmCIco2, colorIndex);
		}

		public void SetBackColor(short colorIndex)
		{
			AddShort(sprmCHighlight2, colorIndex);
		}

		public void SetRevDeleted(bool flag)
		{
			AddByte(sprmCFRMarkDel, flag ? (byte)1 : (byte)0);
		}

		public void SetProtect(bool flag)
		{
			AddByte(sprmCProtect, flag ? (byte)1 : (byte)0);
		}

		public void SetSupersubscript(byte val)
		{
			AddByte(sprmCIss, val);
		}

		public void SetFSpec(bool val)
		{
			AddByte(sprmCFSpec, val ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// 4-byte entries, sized 6 by their 0x6000 nibble; none of the walking methods here read
		/// these two codes.
		/// </summary>
		public void SetPicLocation(int ptr)
		{
			AddI4(sprmCPicLocation, ptr);
		}

		public void SetTableLocation(int ptr)
		{
			AddI4(sprmCTableLocation, ptr);
		}

		public void SetVPosition(short vpos)
		{
			AddShort(sprmCHpsPos, vpos);
		}

		public void SetHyperlink(short linkIndex)
		{
			AddShort(sprmHyperlink, linkIndex);
		}

		/// <summary>
		/// Stored unsigned, but ApplyParaFormat reads it back as signed, so 40000 becomes -25536.
		/// </summary>
		public void SetParaSpaceBefore(ushort val)
		{
			AddUShort(sprmPDyaBefore, val);
		}

		public void SetParaSpaceAfter(ushort val)
		{
			AddUShort(sprmPDyaAfter, val);
		}

		public void SetJustify(byte jc)
		{
			AddByte(sprmPJc, jc);
		}

		public void SetIndent(short val)
		{
			AddShort(sprmPDxaLeft, val);
		}

		public void SetRightToLeft(bool val)
		{
			AddByte(sprmPFBidi, val ? (byte)1 : (byte)0);
		}

		public void SetHangIndent(short val)
		{
			AddShort(sprmPDxaLeft1, val);
		}

		public void SetRightIndent(short val)
		{
			AddShort(sprmPDxaRight, val);
		}

		public void SetWordBreak(bool flag)
		{
			AddByte(sprmPFWordBreak, flag ? (byte)1 : (byte)0);
		}

		public void SetWordWrap(bool flag)
		{
			AddByte(sprmPFWordWrap, flag ? (byte)1 : (byte)0);
		}

		public void SetOverflowPunc(bool flag)
		{
			AddByte(sprmPFOverflowPunct, flag ? (byte)1 : (byte)0);
		}

		/// <summary>
		/// The data must begin with its own payload byte count, because GetEntrySize sizes this
		/// entry as 3 plus that byte while AddVarLen writes the data straight after the code. For
		/// example, 13 bytes that start with 12 make a 15-byte entry on both counts.
		/// </summary>
		public void SetTabChanges(byte[] data)
		{
			AddVarLen(sprmPChgTabs, data);
		}

		public void SetLineSpace(LineSpace ls)
		{
			// Packs the flag into bit 0 and dyaLine into the high 16 bits; dyaLine 240 without the
			// flag gives 0x00F00000.
			int value = ((ls.fMultLinespace) ? 1 : 0) + (ls.dyaLine << 16);
			AddI4(sprmPdyaLine, value);
		}

		public void SetLanguage(short language)
		{
			AddShort(sprmPLanguage, language);
		}

		public void SetPnStatus(bool flag)
		{
			AddByte(sprmPPn, flag ? (byte)1 : (byte)0);
		}

		public void SetPnLevel(short level)
		{
			AddShort(sprmPPnLevel, level);
		}

		public void SetPnNumberingStyle(short numbering)
		{
			AddShort(sprmPPnNumbering, numbering);
		}

		public void SetPnIndent(short indent)
		{
			AddShort(sprmPPnIndent, indent);
		}

		public void SetPnStart(short start)
		{
			AddShort(sprmPPnStart, start);
		}

		public void SetPnFontIndex(short index)
		{
			AddShort(sprmPPnF, index);
		}

		public void SetPnFontSize(short size)
		{
			AddShort(sprmPPnFs, size);
		}

		/// <summary>
		/// As with SetTabChanges, the data must start with a count of the UTF-16 bytes that follow,
		/// which both GetVarString and GetEntrySize rely on.
		/// </summary>
		public void SetPnTextb(byte[] data)
		{
			AddVarLen(sprmPPnTxtb, data);
		}

		public void SetPnTexta(byte[] data)
		{
			AddVarLen(sprmPPnTxta, data);
		}

		public void SetPnText(byte[] data)
		{
			AddVarLen(sprmPPnText, data);
		}

		/// <summary>
		/// Returns the offset of the entry whose code equals findCode and sets bExists. Otherwise
		/// it returns the offset where that code belongs: the first entry with a larger code, or
		/// the array end if no code is larger. On a null array it returns 0, so the first insert
		/// starts the array. The ascending order depends on every insert using this position.
		/// </summary>
		private int FindEntry(ushort findCode, ref bool bExists)
		{
			if (m_data == null)
			{
				bExists = false;
				return 0;
			}

			int insertPos = -1;
			for (int i = 0; i < m_data.Length;)
			{
				ushort code = (ushort)((m_data[i + 0] & 0xff) + ((m_data[i + 1] & 0xff) << 8));
				// Only the first larger code is remembered; the scan goes on in case an equal code
				// appears later.
				if (insertPos == -1 && (code > findCode))
				{
					insertPos = i;
				}
				if (code == findCode)
				{
					bExists = true;
					return i;
				}
				int size = GetEntrySize(i);
				if (size < 0)
				{
					return -1;
				}
				i += size;
			}
			bExists = false;
			if (insertPos == -1)
			{
				insertPos = m_data.Length;
			}
			return insertPos;
		}

		/// <summary>
		/// Gives the size of the whole entry at offset, code included, chosen by the code's top
		/// nibble: 0x2000 gives 3; 0x4000, 0x8000 and 0xA000 give 4; 0x6000 gives 6; 0xE000 gives
		/// 5; and nibbles with no case, such as 0 or 0xD000, give 3.
		/// </summary>
		private int GetEntrySize(int offset)
		{
			ushort modCode = (ushort)((Convert.ToUInt32(m_data[offset + 1]) << 8) + m_data[offset]);
			int operType = modCode & 0xF000;
			switch (operType)
			{
				case OPERSIZE_3BYTES /*0xE000*/:
					return 5;
				// Variable-length codes read their size from the entry itself; the bullet text
				// codes use a single count byte, so a count of 6 gives a 9-byte entry.
				case OPERSIZE_VAR /*0xC000*/:
					switch (modCode)
					{
						case sprmPPnTxtb:
						case sprmPPnTxta:
						case sprmPPnText:
							return 3 + m_data[offset + 0x2];
						case sprmTDefTable10:
						case sprmTDefTable:
							return 4 + ((((int)Convert.ToUInt32(m_data[offset + 3]) << 8) + m_data[offset + 0x2]) - 1);
						case sprmPChgTabs:
						{
							// A length byte of 0xFF means the size is rebuilt from the tab counts
							// instead. The payload is then the delete count, four bytes per
							// deleted tab, the add count and three bytes per added tab, so 1
							// delete and 2 adds give 2+4+6 = 12 and a 15-byte entry.
							int size = m_data[offset + 2];
							if (size == 0xFF)
							{
								byte n3 = m_data[offset + 3];
								byte n = m_data[offset + 4 + 4 * n3];
								int endOffs = 2 + n3 * 4 + n * 3;
								return 3 + endOffs;
							}
							return 3 + size;
						}
						// Other variable codes carry a 2-byte little-endian length after the code,
						// so the bytes 0x10, 0x00 give 4 + 16 = 20.
						default:
							return 4 + ((m_data[offset + 3] & 0xFF) << 8) + m_data[offset + 2];
					}
				case OPERSIZE_2BYTESC /*0xA000*/:
					return 4;
				case OPERSIZE_2BYTESB /*0x8000*/:
					return 4;
				case OPERSIZE_4BYTES /*0x6000*/:
					return 6;
				case OPERSIZE_2BYTES /*0x4000*/:
					return 4;
				case OPERSIZE_BYTE /*0x2000*/:
					return 3;
			}
			return 3;
		}

		/// <summary>
		/// If the code already exists, its operand is overwritten in place, since a fixed-size code
		/// keeps the same size; otherwise a 3-byte gap is opened at the sorted position first. The
		/// code bytes are rewritten either way, which changes nothing for an existing entry and is
		/// needed for a new one.
		/// </summary>
		private void AddByte(ushort code, byte data)
		{
			bool bExists = false;
			int insertPos = FindEntry(code, ref bExists);
			if (!(bExists))
			{
				InsertBytes(insertPos, 3);
			}
			m_data[insertPos + 0] = (byte)(code & 0xff);
			m_data[insertPos + 1] = (byte)((code >> 8) & 0xff);
			m_data[insertPos + 2] = data;
		}

		/// <summary>
		/// Works like AddByte but with a 4-byte entry, storing the operand low byte first.
		/// </summary>
		private void AddShort(ushort code, short data)
		{
			bool bExists = false;
			int insertPos = FindEntry(code, ref bExists);
			if (!(bExists))
			{
				InsertBytes(insertPos, 4);
			}
			m_data[insertPos + 0] = (byte)(code & 0xff);
			m_data[insertPos + 1] = (byte)((code >> 8) & 0xff);
			m_data[insertPos + 2] = (byte)(data & 0xff);
			m_data[insertPos + 3] = (byte)((data >> 8) & 0xff);
		}

		private void AddUShort(ushort code, ushort data)
		{
			bool bExists = false;
			int insertPos = FindEntry(code, ref bExists);
			if (!(bExists))
			{
				InsertBytes(insertPos, 4);
			}
			m_data[insertPos + 0] = (byte)(code & 0xff);
			m_data[insertPos + 1] = (byte)((code >> 8) & 0xff);
			m_data[insertPos + 2] = (byte)(data & 0xff);
			m_data[insertPos + 3] = (byte)((data >> 8) & 0xff);
		}

		/// <summary>
		/// Writes a 6-byte entry with the operand stored little-endian, matching GetI4.
		/// </summary>
		private void AddI4(ushort code, int data)
		{
			bool bExists = false;
			int insertPos = FindEntry(code, ref bExists);
			if (!(bExists))
			{
				InsertBytes(insertPos, 6);
			}
			m_data[insertPos + 0] = (byte)(code & 0xff);
			m_data[insertPos + 1] = (byte)((code >> 8) & 0xff);
			m_data[insertPos + 2] = (byte)(data & 0xff);
			m_data[insertPos + 3] = (byte)((data >> 8) & 0xff);
			m_data[insertPos + 4] = (byte)((data >> 16) & 0xff);
			m_data[insertPos + 5] = (byte)((data >> 24) & 0xff);
		}

		/// <summary>
		/// Writes the code followed by data, so the entry is data.Length + 2 bytes. An existing
		/// entry is resized at its own start by inserting or deleting the difference, and the whole
		/// new entry is then written over it; an old 8-byte entry and 9 data bytes give a delta of
		/// 3 inserted bytes.
		/// </summary>
		private void AddVarLen(ushort code, byte[] data)
		{
			bool bExists = false;
			int size = data.Length;
			int insertPos = FindEntry(code, ref bExists);
			if (bExists)
			{
				int oldSize = GetEntrySize(insertPos);
				if (oldSize != size + 2)
				{
					int delta = size + 2 - oldSize;
					if (delta > 0)
					{
						InsertBytes(insertPos, delta);
					}
					else
					{
						DeleteBytes(insertPos, -delta);
					}
				}
			}
			else
			{
				InsertBytes(insertPos, 2 + size);
			}
			m_data[insertPos + 0] = (byte)(code & 0xff);
			m_data[insertPos + 1] = (byte)((code >> 8) & 0xff);
			data.CopyTo(m_data, insertPos + 2);
		}

		/// <summary>
		/// Grows the array by incr and shifts the bytes from pos onward up by incr, leaving old
		/// bytes in the gap for the caller to overwrite. On a null array it only allocates incr
		/// bytes, so pos must then be 0.
		/// </summary>
		private void InsertBytes(int pos, int incr)
		{
			int oldSize = m_data != null ? m_data.Length : 0;
			int newSize = oldSize + incr;
			if (m_data == null)
			{
				m_data = new byte[incr];
				return;
			}
			byte[] buf = new byte[newSize];
			Array.Copy(m_data, 0, buf, 0, m_data.Length);
			m_data = buf;
			if (pos != oldSize)
			{
				// Array.Copy handles a source and destination that overlap in the same array, so
				// the tail moves up intact.
				Array.Copy(m_data, pos, m_data, pos + incr, oldSize - pos);
			}
		}

		/// <summary>
		/// Removes size bytes at pos by copying the parts before and after them into a smaller
		/// array; removing every byte sets the array back to null, the empty state the readers
		/// check for.
		/// </summary>
		private void DeleteBytes(int pos, int size)
		{
			int oldSize = m_data != null ? m_data.Length : 0;
			if (pos == 0 && size == oldSize)
			{
				m_data = null;
				return;
			}
			byte[] data = new byte[oldSize - size];
			if (pos != 0)
			{
				Array.Copy(m_data, 0, data, 0, pos);
			}
			if (pos + size != oldSize)
			{
				Array.Copy(m_data, pos + size, data, pos, oldSize - pos - size);
			}
			m_data = data;
		}

		private void Grow(int incr)
		{
			if (m_data == null)
			{
				m_data = new byte[incr];
				return;
			}
			byte[] buf = new byte[m_data.Length + incr];
			m_data = buf;
		}

		/// <summary>
		/// Decodes a tab-change payload laid out as delete count, delete positions, delete-close
		/// values, add count, add positions and add descriptor bytes. It removes existing tabs at
		/// the listed positions and then appends the added ones. For 1 delete and 2 adds, the add
		/// count is at 5, the positions at 6 to 9 and the descriptors at 10 and 11; an empty
		/// payload changes nothing.
		/// </summary>
		private static void ApplyTabChanges(ParaFormat pap, byte[] data)
		{
			if (data.Length == 0)
			{
				return;
			}

			byte delNum = data[0];
			byte addNum = data[1 + 4 * delNum];
			short[] delPlace = new short[delNum];
			short[] delClose = new short[delNum];
			short[] addPlace = new short[addNum];
			byte[] addDesc = new byte[addNum];

			int n = 1;
			for (int i = 0; i < delNum; i++)
			{
				delPlace[i] = BitConverter.ToInt16(data, n + i * 2);
			}
			n += delNum * 2;
			for (int i = 0; i < delNum; i++)
			{
				delClose[i] = BitConverter.ToInt16(data, n + i * 2);
			}
			n += delNum * 2 + 1;
			for (int i = 0; i < addNum; i++)
			{
				addPlace[i] = BitConverter.ToInt16(data, n + i * 2);
			}
			Array.Copy(data, 1 + delNum * 4 + addNum * 2 + 1, addDesc, 0, addNum);

			// dxTab and tabDesc are parallel lists and are removed from together; i-- rechecks the
			// element that moved into slot i. The delete-close values are decoded but take no part
			// in matching.
			if (delNum != 0 && pap.dxTab != null)
			{
				for (int i = 0; i < pap.dxTab.Count; i++)
				{
					for (int j = 0; j < delNum; j++)
					{
						if (delPlace[j] == (short)pap.dxTab[i])
						{
							pap.dxTab.RemoveAt(i);
							pap.tabDesc.RemoveAt(i);
							i--;
							break;
						}
					}
				}
			}

			// Added tabs are appended in payload order, with no sorting or duplicate check, and
			// both lists are created if they are absent.
			if (addNum != 0)
			{
				if (pap.dxTab == null)
				{
					pap.dxTab = new List<int>();
				}

				if (pap.tabDesc == null)
				{
					pap.tabDesc = new List<byte>();
				}

				for (int i = 0; i < addNum; i++)
				{
					pap.dxTab.Add(addPlace[i]);
					pap.tabDesc.Add(addDesc[i]);
				}
			}
		}

		/// <summary>
		/// Copies the byte array so the clone and this list change independently; an empty list
		/// clones to an empty one.
		/// </summary>
		public object Clone()
		{
			WPModifierList m = new WPModifierList();
			if (m_data != null)
			{
				m.m_data = (byte[])m_data.Clone();
			}

			return m;
		}

		/// <summary>
		/// Paragraph-level override bits set by GetOverrideFlags, plus FSpec, which comes from the
		/// character code sprmCFSpec.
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
			Language = 0x2000
		}

		/// <summary>
		/// Character and bullet override bits set by GetOverrideFlags, one for each code it
		/// recognises.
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
			PnText = 0x800000
		}
	}
}
