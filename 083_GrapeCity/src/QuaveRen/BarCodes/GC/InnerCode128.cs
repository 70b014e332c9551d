/*
 * Turns the symbol bytes into a sequence of Code 128 code values and draws them as bars.
 * OnConvertCode walks m_Symbol in segments, picks code set A, B or C for each, and writes start,
 * switch, shift and data values plus a modulo-103 check value into bha. CalculateAutoModuleSize
 * and OnCalculateSize then size the image from the length of bha. OnRender looks each value up in
 * CODEMAP.Datas to draw three bars per value, followed by a fixed end pattern, so conversion must
 * run before sizing and rendering. The derived classes prepend a FUNC1 byte and, in the last one,
 * rewrite line breaks in the input value.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;


namespace GrapeCity.QuaveRen.BarCodes.GC
{
		internal class InnerCode128 : InnerBarCodeBase
		{
				/// <summary>
				/// Each entry holds six widths that OnRender reads in pairs: a bar of Maps[k]+1
				/// modules followed by a space of Maps[k+1]+1 modules. The entry is found by using
				/// a code value from bha as the index into Datas.
				/// </summary>
				struct CODEMAP
				{
						/// <summary>
						/// Datas is indexed directly by code value, so its order must match every
						/// value OnConvertCode can emit, including start, switch, shift and check
						/// values; reordering entries changes the barcode drawn.
						/// </summary>
						public static CODEMAP[] Datas = new CODEMAP[]{
						new CODEMAP(1,0,1,1,1,1),
						new CODEMAP(1,1,1,0,1,1),
						new CODEMAP(1,1,1,1,1,0),
						new CODEMAP(0,1,0,1,1,2),
						new CODEMAP(0,1,0,2,1,1),
						new CODEMAP(0,2,0,1,1,1),
						new CODEMAP(0,1,1,1,0,2),
						new CODEMAP(0,1,1,2,0,1),
						new CODEMAP(0,2,1,1,0,1),
						new CODEMAP(1,1,0,1,0,2),
						new CODEMAP(1,1,0,2,0,1),
						new CODEMAP(1,2,0,1,0,1),
						new CODEMAP(0,0,1,1,2,1),
						new CODEMAP(0,1,1,0,2,1),
						new CODEMAP(0,1,1,1,2,0),
						new CODEMAP(0,0,2,1,1,1),
						new CODEMAP(0,1,2,0,1,1),
						new CODEMAP(0,1,2,1,1,0),
						new CODEMAP(1,1,2,1,0,0),
						new CODEMAP(1,1,0,0,2,1),
						new CODEMAP(1,1,0,1,2,0),
						new CODEMAP(1,0,2,1,0,1),
						new CODEMAP(1,1,2,0,0,1),
						new CODEMAP(2,0,1,0,2,0),
						new CODEMAP(2,0,0,1,1,1),
						new CODEMAP(2,1,0,0,1,1),
						new CODEMAP(2,1,0,1,1,0),
						new CODEMAP(2,0,1,1,0,1),
						new CODEMAP(2,1,1,0,0,1),
						new CODEMAP(2,1,1,1,0,0),
						new CODEMAP(1,0,1,0,1,2),
						new CODEMAP(1,0,1,2,1,0),
						new CODEMAP(1,2,1,0,1,0),
						new CODEMAP(0,0,0,2,1,2),// 4>=
						new CODEMAP(0,2,0,0,1,2),
						new CODEMAP(0,2,0,2,1,0),
						new CODEMAP(0,0,1,2,0,2),
						new CODEMAP(0,2,1,0,0,2),
						new CODEMAP(0,2,1,2,0,0),
						new CODEMAP(1,0,0,2,0,2),
						new CODEMAP(1,2,0,0,0,2),
						new CODEMAP(1,2,0,2,0,0),
						new CODEMAP(0,0,1,0,2,2),
						new CODEMAP(0,0,1,2,2,0),
						new CODEMAP(0,2,1,0,2,0),
						new CODEMAP(0,0,2,0,1,2),
						new CODEMAP(0,0,2,2,1,0),
						new CODEMAP(0,2,2,0,1,0),// 4<=
						new CODEMAP(2,0,2,0,1,0),
						new CODEMAP(1,0,0,2,2,0),//  5>=
						new CODEMAP(1,2,0,0,2,0),
						new CODEMAP(1,0,2,0,0,2),
						new CODEMAP(1,0,2,2,0,0),
						new CODEMAP(1,0,2,0,2,0),
						new CODEMAP(2,0,0,0,1,2),
						new CODEMAP(2,0,0,2,1,0),
						new CODEMAP(2,2,0,0,1,0),
						new CODEMAP(2,0,1,0,0,2),
						new CODEMAP(2,0,1,2,0,0),
						new CODEMAP(2,2,1,0,0,0),// 5<=
						new CODEMAP(2,0,3,0,0,0),// shift 6
						new CODEMAP(1,1,0,3,0,0),// shift 7
						new CODEMAP(3,2,0,0,0,0),// shift 8
						new CODEMAP(0,0,0,1,1,3),//  7>=
						new CODEMAP(0,0,0,3,1,1),
						new CODEMAP(0,1,0,0,1,3),
						new CODEMAP(0,1,0,3,1,0),
						new CODEMAP(0,3,0,0,1,1),
						new CODEMAP(0,3,0,1,1,0),
						new CODEMAP(0,0,1,1,0,3),
						new CODEMAP(0,0,1,3,0,1),
						new CODEMAP(0,1,1,0,0,3),
						new CODEMAP(0,1,1,3,0,0),
						new CODEMAP(0,3,1,0,0,1),
						new CODEMAP(0,3,1,1,0,0),
						new CODEMAP(1,3,0,1,0,0),
						new CODEMAP(1,1,0,0,0,3),
						new CODEMAP(3,0,2,0,0,0),// shift 6
						new CODEMAP(1,3,0,0,0,1),// shift 7
						new CODEMAP(0,2,3,0,0,0),// shift 8
						new CODEMAP(0,0,0,1,3,1),//  8>=
						new CODEMAP(0,1,0,0,3,1),
						new CODEMAP(0,1,0,1,3,0),
						new CODEMAP(0,0,3,1,0,1),
						new CODEMAP(0,1,3,0,0,1),
						new CODEMAP(0,1,3,1,0,0),
						new CODEMAP(3,0,0,1,0,1),
						new CODEMAP(3,1,0,0,0,1),
						new CODEMAP(3,1,0,1,0,0),
						new CODEMAP(1,0,1,0,3,0),
						new CODEMAP(1,0,3,0,1,0),
						new CODEMAP(3,0,1,0,1,0),
						new CODEMAP(0,0,0,0,3,2),// holt
						new CODEMAP(0,0,0,2,3,0),
						new CODEMAP(0,2,0,0,3,0),
						new CODEMAP(0,0,3,0,0,2),
						new CODEMAP(0,0,3,2,0,0),
						new CODEMAP(3,0,0,0,0,2),
						new CODEMAP(3,0,0,2,0,0),
						new CODEMAP(0,0,2,0,3,0),
						new CODEMAP(0,0,3,0,2,0),
						new CODEMAP(2,0,0,0,3,0),
						new CODEMAP(3,0,0,0,2,0),
						new CODEMAP(1,0,0,3,0,1),
						new CODEMAP(1,0,0,1,0,3),
						new CODEMAP(1,0,0,1,2,1)};

						/// <summary>
						/// Each instance gets its own six-byte array from the constructor; a
						/// default CODEMAP has Maps null.
						/// </summary>
						public byte[] Maps;

						public CODEMAP(Byte b1 , Byte b2 , Byte b3 , Byte b4 , Byte b5 , Byte b6)
						{
								Maps = new Byte[6];
								Maps[0] = b1;
								Maps[1] = b2;
								Maps[2] = b3;
								Maps[3] = b4 ;
								Maps[4] = b5;
								Maps[5] = b6;
						}
				};

				/// <summary>
				/// Code values written into the output: 98 for a one-character shift and 102 for
				/// FUNC1. 103 to 105 are start values and also serve as markers for the current
				/// code set A, B or C.
				/// </summary>
				protected const byte CODE_SHIFT = 98;
				protected const byte CODE_FUNC1 = 102;
				protected const byte CODE_A = 103;
				protected const byte CODE_B = 104;
				protected const byte CODE_C = 105;

				/// <summary>
				/// In-band marker bytes in m_Symbol; they carry the high bit, so the binary
				/// detection below has to exclude them explicitly.
				/// </summary>
				protected const byte FUNC1 = 0xF0;
				protected const byte FUNC2 = 0xF1;
				protected const byte FUNC3 = 0xF2;
				protected const byte FUNC4 = 0xF3;

				string m_Message;
				/// <summary>
				/// Covers control bytes 0 to 31. Bytes 32 to 95 fit both A and B, are not
				/// classified by either test, and so never force a set change.
				/// </summary>
				private bool IsCodeSetA(byte c)
				{
						return (c >= 0 && c <= 31);
				}
				/// <summary>
				/// Covers 96 to 127, the range only set B encodes here.
				/// </summary>
				private bool IsCodeSetB(byte c)
				{
						return (c >= 96 && c <= 127);
				}
				/// <summary>
				/// Digits '0' to '9', counted for possible pairing in set C.
				/// </summary>
				private bool IsCodeSetC(byte c)
				{
						return (c >= 48 && c <= 57);
				}
				/// <summary>
				/// Each pass of the outer loop scans forward from nStart to find the next segment
				/// and its code set. It then writes any start, switch or shift value needed
				/// relative to nPrev and encodes the segment, advancing nStart and nIndex together
				/// by the segment length; nIndex is the position read from m_Symbol.
				/// </summary>
				protected override void OnConvertCode()
				{
						base.OnConvertCode();

						int arrayLength = 1; //STOP
						// Allows three values per input byte plus spare slots for the start,
						// leading FUNC1 and check values; only the first nCur entries are copied
						// to bha.
						byte[] newValue = new Byte[m_Symbol.Length * 3 + arrayLength + 2];
						int nStart = 0;
						int nNext;
						int nCur = 0;
						int nPrev = 0;
						byte nCodeSet;
						int nIndex = 0;
						int i = 0;
						bool bFNC1 = false;

						// A leading FUNC1 is consumed here and written later, right after the
						// start value. The scan for high-bit bytes other than FUNC1 to FUNC4 runs
						// only when the data does not open with FUNC1; finding one switches the
						// whole conversion to binary mode.
						if (m_IsBinary == false)
						{
								if (m_Symbol[nIndex] == FUNC1)
								{
										bFNC1 = true;
										nStart++;
										nIndex++;
								}
								else
								{
										for (i = 0; i < m_Symbol.Length; i++)
										{
												if ((m_Symbol[i] & 0x80) == 0x80)
												{
														if (m_Symbol[i] != FUNC1 &&
																m_Symbol[i] != FUNC2 &&
																m_Symbol[i] != FUNC3 &&
																m_Symbol[i] != FUNC4)
														{
																m_IsBinary = true;
																break;
														}
												}
										}
								}
						}

						while (nStart < m_Symbol.Length)
						{
								int nCountA = 0;
								int nCountB = 0;
								int nCountDigit = 0;
								int nCountNmbAndFNC1 = 0;
								int nCountBin = 0;
								int nCountFNC1 = 0;
								bool bHoltCode = false;

								nCodeSet = 0;

								// Scan phase: counts characters by class to decide where the
								// segment ends. It stops at a change between binary and non-binary
								// bytes, at a non-digit after four or more digits, or where an
								// A-only and a B-only character collide.
								for (nNext = nStart, i = nIndex; nNext < m_Symbol.Length; nNext++, i++)
								{
										byte cur = m_Symbol[i];
										if (m_IsBinary && (cur & 0x80) != 0)
										{
												// A binary run must start a segment, so a high-bit
												// byte after other characters ends the current
												// segment and the run gets its own.
												if (nCountBin == 0 && nStart != nNext)
												{
														break;
												}
												nCountBin++;
												cur -= 0x80;
										}
										else
										{
												if (nCountBin != 0)
												{
														break;
												}
												if (IsCodeSetC(cur))
												{
														nCountDigit++;
														continue;
												}
												else if (cur == FUNC1 && nCodeSet == 0 && nCountDigit % 2 == 0) // FNC1 & Digit's pair
												{
														// When no set is chosen yet and the digits so far
														// are paired, FUNC1 fills a digit-pair slot. It
														// counts as two digits and is also tallied in
														// nCountFNC1 so it can be subtracted later.
														nCountFNC1++;
														nCountDigit += 2;
														continue;
												}
												else
												{
														if (nCountDigit >= 4)
																break;
												}
										}
										// Any non-digit resets the digit counters, so only a
										// trailing run of digits can become a set C segment.
										nCountFNC1 = 0;
										nCountDigit = 0;

										if (IsCodeSetA(cur))
										{
												// A set A character after a set B segment. It
												// becomes a one-character holt shift only when the
												// previous emitted set was A, the B segment is a
												// single character and no binary bytes are involved;
												// otherwise the segment simply ends here.
												if (nCodeSet == CODE_B)
												{ // holt code.
														if (nPrev != CODE_A || nCountB != 1 || nCountBin != 0)
																break;
														bHoltCode = true;
														break;
												}
												nCodeSet = CODE_A;
												nCountA++;
										}
										else if (IsCodeSetB(cur))
										{
												if (nCodeSet == CODE_A)
												{ // holt code
														if (nPrev != CODE_B || nCountA != 1 || nCountBin != 0)
																break;
														bHoltCode = true;
														break;
												}
												nCodeSet = CODE_B;
												nCountB++;
										}
										else
										{
												if (!m_IsBinary)
												{
														if (cur == FUNC1)
														{
																switch (nCodeSet)
																{
																		case CODE_A:
																				nCountA++;
																				continue;
																		case CODE_B:
																				nCountB++;
																				continue;
																		default:
																				continue;
																}
														}//if(cur == FUNC1)
														else if (cur == FUNC2 || cur == FUNC3 || cur == FUNC4)
														{
																switch (nCodeSet)
																{
																		case CODE_A:
																				continue;
																		case CODE_B:
																				continue;
																}
																// With no set chosen yet, FUNC2 to FUNC4 pick B when
																// the next byte is in the B-only range, and A
																// otherwise.
																if (nNext + 1 < m_Symbol.Length &&
																		IsCodeSetB(m_Symbol[i + 1]))
																{
																		nCodeSet = CODE_B;
																}
																else
																{
																		nCodeSet = CODE_A;
																}
																continue;
														}
												}
												// A high-bit byte reaching this point is neither a
												// marker nor handled as binary, so it is rejected
												// with BadValue.
												if ((cur & 0x80) != 0)
												{
														throw new GrapeCity.QuaveRen.Options.BarCodeException(GrapeCity.QuaveRen.Options.BarCodeException.EnumErrorCode.BadValue);
												}
										}

								}
								// Four or more digits, or a shorter run that meets the end-of-data
								// test, qualify for set C. An odd count gives up its last digit so
								// only pairs remain. If the digits are only the tail of the
								// scanned range, nNext is pulled back so this segment stops before
								// them and the next pass encodes them in C. For example, "AB1234"
								// gives "AB" in A, then "1234" in C.
								if (nCountDigit >= 4 || (nNext >= m_Symbol.Length &&
										nCountDigit - nCountFNC1 == nNext &&
										nCountDigit > 1))
								{
										if (nCountDigit % 2 != 0)
										{
												nCountDigit--;
												nNext--;
										}
										if ((nNext - nStart) != (nCountDigit - nCountFNC1))
										{
												nNext -= (nCountDigit - nCountFNC1);
										}
										else
										{
												nCodeSet = CODE_C;
										}
										nCountFNC1 = 0;
										nCountDigit = 0;
								}
								// A holt segment is always one character long.
								if (bHoltCode)
										nNext = nStart + 1;

								// A segment made only of characters from 32 to 95 selects no set
								// during the scan and defaults to A.
								if (nCodeSet == 0)
										nCodeSet = CODE_A;

								int nLength = nNext - nStart;
								// starting code
								if (nPrev == 0)
								{
										// For the first segment the set value doubles as the start
										// value, e.g. 104 for B.
										newValue[nCur++] = nCodeSet;
										if (bFNC1 == true)
										{
												bFNC1 = false;
												newValue[nCur++] = CODE_FUNC1;
										}
								}
								else
								{
										// Later segments write a switch value when the set
										// changes: 99 into C, 100 into B and 101 into A. Between A
										// and B, CODE_SHIFT is written instead when the character
										// after this one belongs to the previous set again.
										switch (nPrev)
										{
												case CODE_A:
														if (nCodeSet == CODE_B)
														{
																if (nStart + 1 < m_Symbol.Length && IsCodeSetA(m_Symbol[nIndex + 1]))
																		bHoltCode = true;
																newValue[nCur++] = bHoltCode ? CODE_SHIFT : (byte)100;
														}
														if (nCodeSet == CODE_C)
														{
																newValue[nCur++] = 99;
																break;
														}
														else
																break;
												case CODE_B:
														if (nCodeSet == CODE_A)
														{
																if (nStart + 1 < m_Symbol.Length && IsCodeSetB(m_Symbol[nIndex + 1]))
																		bHoltCode = true;
																newValue[nCur++] = bHoltCode ? CODE_SHIFT : (byte)101;
														}
														if (nCodeSet == CODE_C)
														{
																newValue[nCur++] = 99;
																break;
														}
														else
																break;
												case CODE_C:
														newValue[nCur++] = (nCodeSet == CODE_A) ? (byte)101 : (byte)100;
														break;
										}//switch(nPrev)
								}
								// After a shift nPrev keeps the old set, so the next segment is
								// compared against the set in force before the shift.
								if (bHoltCode == false)
										nPrev = nCodeSet;

								// A binary run of four or more is wrapped with two copies of the
								// value FUNC4 maps to in this set (101 in A, 100 in B), before and
								// after. Shorter runs get one such value in front of each byte
								// inside the loop below.
								if (nCountBin >= 4)
								{
										newValue[nCur++] = (nCodeSet == CODE_A) ? (byte)101 : (byte)100;
										newValue[nCur++] = (nCodeSet == CODE_A) ? (byte)101 : (byte)100;
								}

								// Encoding phase. In A and B, bytes 32 to 95 become cur - 32, e.g.
								// 'A' (65) gives 33. Set A maps 0 to 31 to cur + 64, e.g. 0 gives
								// 64. Set B maps 96 to 127 to cur - 32, e.g. 'a' (97) gives 65.
								for (i = 0; i < nLength; i++, nIndex++, nStart++)
								{
										byte cur = m_Symbol[nIndex];

										if (nCountBin != 0)
										{
												if (nCountBin < 4)
														newValue[nCur++] = (nCodeSet == CODE_A) ? (byte)101 : (byte)100;
												cur -= 0x80;
										}

										switch (nCodeSet)
										{
												case CODE_A:
														if (cur >= 32 && cur <= 95)
														{
																newValue[nCur++] = (byte)(cur - 32);
														}
														else if (!m_IsBinary)
														{
																// Markers map to fixed values; only FUNC4 differs by
																// set, 101 in A and 100 in B.
																if (cur == FUNC1)
																{
																		newValue[nCur++] = 102;
																}
																else if (cur == FUNC2)
																{
																		newValue[nCur++] = 97;
																}
																else if (cur == FUNC3)
																{
																		newValue[nCur++] = 96;
																}
																else if (cur == FUNC4)
																{
																		newValue[nCur++] = 101;
																}
																else
																{
																		newValue[nCur++] = (byte)(cur + 64);
																}
														}
														else
														{
																newValue[nCur++] = (byte)(cur + 64);
														}
														break;
												case CODE_B:
														if (cur >= 32 && cur <= 95)
														{
																newValue[nCur++] = (byte)(cur - 32);
														}
														else if (!m_IsBinary)
														{
																if (cur == FUNC1)
																{
																		newValue[nCur++] = 102;
																}
																else if (cur == FUNC2)
																{
																		newValue[nCur++] = 97;
																}
																else if (cur == FUNC3)
																{
																		newValue[nCur++] = 96;
																}
																else if (cur == FUNC4)
																{
																		newValue[nCur++] = 100;
																}
																else
																{
																		newValue[nCur++] = (byte)(cur - 32);
																}
														}
														else
														{
																newValue[nCur++] = (byte)(cur - 32);
														}
														break;
												// Two digits are packed into one value, e.g. "47"
												// gives 4*10+7 = 47, and the indexes step once more
												// for the second digit. A FUNC1 inside the run takes
												// one value on its own.
												case CODE_C:
														if (!m_IsBinary && cur == FUNC1)
														{
																newValue[nCur++] = 102;
														}
														else
														{
																newValue[nCur++] =
																		(byte)(((m_Symbol[nIndex] - '0')) * 10 + (m_Symbol[nIndex + 1] - '0'));
																nIndex++; nStart++; i++;
														}
														break;
										}
								}

								if (nCountBin >= 4)
								{
										newValue[nCur++] = (nCodeSet == CODE_A) ? (byte)101 : (byte)100;
										newValue[nCur++] = (nCodeSet == CODE_A) ? (byte)101 : (byte)100;
								}
						}

						// The check value is the first value plus each later value times its
						// position, modulo 103. For example, start 104 then 33 gives 104 + 33*1 =
						// 137, and 137 % 103 = 34. It is appended before bha is trimmed to nCur
						// entries.
						int nTmp = newValue[0];
						for (i = 1; i < nCur; i++)
								nTmp += newValue[i] * i;
						newValue[nCur++] = (byte)(nTmp % 103);
						bha = new byte[nCur];
						Array.Copy(newValue, bha, nCur);
				}

				/// <summary>
				/// Returns Value unchanged, keeping a copy in m_Message.
				/// </summary>
				public override string Label
				{
						get
						{
								m_Message = Value;
								return m_Message;
						}
				}

				/// <summary>
				/// minLength counts modules times ten: 11 per value, 13 for the end pattern and 20
				/// for the margins. With four values and a clip width of 1540, minLength is (44 +
				/// 13) * 10 + 200 = 770, so the module size becomes 15400 / 770 = 20. The result
				/// never drops below the current module size, and with no clip width (-1) the size
				/// stays as it is.
				/// </summary>
				protected override void CalculateAutoModuleSize()
				{
						// calc bar length
						double minLength;

						int length = bha.Length;
						minLength = (length * 11 + 2 + 8 + 3) * 10;
						// skip the clipping of foolutput
						minLength += (10 * 20);
						if (DpiX != -1) ConvertModuleSize();
						double maxLength;
						maxLength = ClipSize.Width;
						if (maxLength < 0) maxLength = 0;
						double newModuleSize;
						if (ClipSize.Width == -1)
								newModuleSize = InnerModuleSize;
						else
								newModuleSize = (maxLength * 10) / minLength;
						if (newModuleSize < InnerModuleSize)
								newModuleSize = InnerModuleSize;
						InnerModuleSize = newModuleSize;
				}


				/// <summary>
				/// The width is 11 modules per value, plus 13 for the end pattern, plus 10-module
				/// margins on each side, matching where OnRender starts and stops. The height is 15
				/// percent of the width, scaled by DpiY/DpiX, then raised to MinHeight and, when a
				/// clip width is set, to the clip height.
				/// </summary>
				protected override SizeF OnCalculateSize()
				{
						// calc image size
						double sizeX, sizeY;
						int byteLength = bha.Length;

						m_DataWidth = byteLength * 11 * InnerModuleSize
								+ 8 * InnerModuleSize + 3 * InnerModuleSize + 2 * InnerModuleSize;
						// skip the clipping of foolutput
						sizeX = m_DataWidth + InnerModuleSize * 20;

						m_yModule = InnerModuleSize;
						if (DpiX != -1)
						{
								m_yModule = m_yModule * DpiY / DpiX;
								if (MinHeight == -1)
								{
										// At 96 DPI the default of 18 pixels becomes 18, then 18 *
										// 1440 / 96 = 270 units.
										MinHeight = 18 * DpiX / 96; // 18 pixels
										MinHeight = MinHeight * 1440.0 / DpiX;
								}
						}
						// Module heights below 1 are raised to 1.
						if (m_yModule < 1) m_yModule = 1;
						sizeY =
								(DpiX != -1) ? (sizeX * DpiY * 15 / 100 / DpiX)
								: (sizeX * 15 / 100);

						if (MinHeight != -1 && sizeY < MinHeight)
								sizeY = MinHeight;

						if (ClipSize.Width != -1 && sizeY < ClipSize.Height)
								sizeY = ClipSize.Height;

						// Both sizes are truncated to whole units.
						return new SizeF((int)sizeX, (int) sizeY);
				}

				/// <summary>
				/// Drawing starts after a 10-module margin, and each value draws three bars.
				/// CalcBarRatio adjusts only the drawn bar width, while sum advances by the nominal
				/// bar plus space, so an adjustment never shifts later bars. For widths 1 and 0,
				/// the bar covers 2 modules and sum moves 3 modules.
				/// </summary>
				protected override void OnRender(IDrawingDevice dc)
				{
						double height = m_DrawSize.Height;

						int numByte = bha.Length;
						CODEMAP map;
						double sum;
						double x, y;
						int i;

						sum = InnerModuleSize * 10;
						y = 0.0;

						for (i = 0; i < numByte; i++)
						{
								map = CODEMAP.Datas[bha[i]];
								x = sum + CalcBarRatio(InnerModuleSize * (map.Maps[0] + 1));
								DrawBar(dc, sum, y, x, height);
								sum += InnerModuleSize
										* (map.Maps[0] + map.Maps[1] + 2);

								x = sum + CalcBarRatio(InnerModuleSize * (map.Maps[2] + 1));
								DrawBar(dc, sum, y, x, height);
								sum += InnerModuleSize
										* (map.Maps[2] + map.Maps[3] + 2);

								x = sum + CalcBarRatio(InnerModuleSize * (map.Maps[4] + 1));
								DrawBar(dc, sum, y, x, height);
								sum += InnerModuleSize
										* (map.Maps[4] + map.Maps[5] + 2);
						}
						////////////////OutPut End define
						x = sum + CalcBarRatio(InnerModuleSize * 2);
						// The end pattern is four bars of 2, 3, 1 and 2 modules with spaces of 3,
						// 1 and 1, 13 modules in total.
						DrawBar(dc, sum, y, x, height);
						sum += InnerModuleSize * 5;
						x = sum + CalcBarRatio(InnerModuleSize * 3);
						DrawBar(dc, sum, y, x, height);
						sum += InnerModuleSize * 4;
						x = sum + CalcBarRatio(InnerModuleSize * 1);
						DrawBar(dc, sum, y, x, height);
						sum += InnerModuleSize * 2;
						x = sum + CalcBarRatio(InnerModuleSize * 2);
						DrawBar(dc, sum, y, x, height);
				}

				/// <summary>
				/// Runs only when no module size is set (-1). It picks 250 without a clip width or
				/// 191 with one, lets the base class convert, then scales by 1440 / DpiX.
				/// </summary>
				protected override void ConvertModuleSize()
				{
						// moduleSize userunit convert trim.
						if (InnerModuleSize != -1) return;
						InnerModuleSize = (ClipSize.Width == -1) ? 250 : 191;
						base.ConvertModuleSize();
						InnerModuleSize = InnerModuleSize / DpiX * 1440.0;
				}
		}



		/// <summary>
		/// Prepends a FUNC1 marker so the base conversion writes FUNC1 right after the start value;
		/// as a result the base class skips its binary scan. FixLength, unless -1, grows by one to
		/// count the added byte.
		/// </summary>
		internal class InnerEAN128 : InnerCode128
		{
				protected override void OnConvertCode()
				{
						byte[] newValue;
						newValue = new Byte[m_Symbol.Length + 1];
						newValue[0] = 0xF0; // FNC1
						for (int i = 0; i < m_Symbol.Length; i++)
								newValue[i + 1] = m_Symbol[i];
						m_Symbol = newValue;
						if (FixLength != -1)
								FixLength++;
						base.OnConvertCode();
				}
		}

		internal class InnerEAN128FNC1 : InnerEAN128
		{
				public override bool HasFnc1Support
				{
						get { return true; }
				}
				/// <summary>
				/// Removes carriage returns and replaces each line feed with U+2000 before
				/// processing; null or empty values pass through unchanged.
				/// </summary>
				protected override string OnProcessValue(string value)
				{
						if (!string.IsNullOrEmpty(value))
						{
								value = value.Replace("\r", "");
								return value.Replace('\n', '\u2000');
						}
						return value;
				}
				public InnerEAN128FNC1()
				{
				}
		}
}
