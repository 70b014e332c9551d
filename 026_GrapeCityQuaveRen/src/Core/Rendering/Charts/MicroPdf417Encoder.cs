/*
 * Builds the bit stream of a MicroPDF417 composite component from a text value, packs it into
 * bytes and passes it to the base encoder with a symbol version taken from the column and row
 * counts. GenerateBinaryString resets the shared bit buffer. It then writes a short header for
 * values that start with date or lot elements (10, 11, 17) or with an AI 90 element, runs a
 * mode-switching encoder over the remaining bytes, and pads the stream to the capacity of the
 * smallest symbol that holds it. Every write goes through PutBits into a buffer of 16-bit words.
 * Each capacity lookup for 2 to 4 columns also sets row, so Row follows the last lookup made.
 * EncodeSymbol reads the text and bytes set through CCB_Value, so that property must be assigned
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using GrapeCity.QuaveRen.BarCodes;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class MicroPdf417Encoder : MicroPdf417Encoder2
	{
		private string _ccbValue;
		private byte[] _binary;
		private int column;
		private ENC_MODE _encMode;
		private int[] _EccBinaryStr;
		/// <summary>
		/// Holds lowercase letters, some punctuation and the space. Meeting one of these in
		/// alphanumeric mode latches to ISO 646 mode. In ISO 646 mode, runs of bytes outside this
		/// set decide when to latch back out.
		/// </summary>
		private const string _AlphaChars = "abcdefghijklmnopqrstuvwxyz!\"%&'()+:;<=>?_ ";
		private int _BinaryStringLength;
		/// <summary>
		/// Byte value standing for FNC1. IsDigit counts it as a digit, so numeric pairs can carry
		/// it as the value 10.
		/// </summary>
		protected const byte Fnc1Codeword = 240;
		/// <summary>
		/// Row count before any encoding; each capacity lookup for 2 to 4 columns overwrites it.
		/// </summary>
		private int row = 11;

		public int Column
		{
			get { return column; }
			set { column = value; }
		}

		public int Row
		{
			get { return row; }
		}

		public string CCB_Value
		{
			get { return _ccbValue; }
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				if (!Regex.IsMatch(value, "^[A-Za-z0-9!\"%&'()+:;<=>?_ *,-./\u2000]*$"))
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.BadValue);
				}

				_binary = BarcodeBase.ToEncodedBytes(value, Encoding);
				_ccbValue = value;
			}
		}

		public int ComponentWidth
		{
			get
			{
				// Only 2, 3 and 4 columns have a width here; any other count yields 0.
				switch (column)
				{
					case 2:
						return 57;
					case 3:
						return 84;
					case 4:
						return 101;
					default:
						return 0;
				}
			}
		}

		public MicroPdf417Encoder()
		{
			// Defaults start encoding in Numeric mode with 4 columns. The barcode class replaces
			// Column right after construction.
			_EccBinaryStr = new int[197];
			_BinaryStringLength = 0;
			_encMode = ENC_MODE.Numeric;
			column = 4;
			SegmentCount = 0;
			SegmentIndex = 0;
			OptionInformation = string.Empty;
			LinkageStatus = Linkage.Linkage920;
			CompactionMode = MicroPDF417SymbolCompactionMode.ByteCompactionMode;
		}

		/// <summary>
		/// The order of steps matters. GenerateBinaryString fills the bit buffer and, through the
		/// capacity lookups, sets row. GetSymbolVersion then reads row along with column, and only
		/// after that does the base class encode the packed bytes.
		/// </summary>
		internal override void EncodeSymbol()
		{
			GenerateBinaryString();
#region Generate Formatting String
			Value = Formatting(_EccBinaryStr, _BinaryStringLength);
			// SymbolVersion
			SymbolVersion = GetSymbolVersion(column, row);
#endregion
			base.EncodeSymbol();
		}
		#region CodingFunction
		/// <summary>
		/// Format the binary code array to MicroPDF417 bytecode
		/// </summary>
		private object Formatting(int[] binaryString, int putBits)
		{
			// Packs the 16-bit words high byte first and stops once putBits bits are covered. For
			// example, 20 bits give 3 bytes: both bytes of word 0 and the high byte of word 1.
			var dataCodeWords = new List<byte>();
			var binLen = putBits;
			for (var i = 0; i < binaryString.Length; i++)
			{
				if (binLen > 0)
				{
					dataCodeWords.Add((byte)((binaryString[i] & 0xFF00) >> 8));
					binLen -= 8;
				}
				if (binLen <= 0)
				{
					break;
				}
				dataCodeWords.Add((byte)(binaryString[i] & 0xFF));
				binLen -= 8;
			}
			return dataCodeWords.ToArray();
		}

		/// <summary>
		/// Generate BinaryString based on BinaryCode
		/// </summary>
		public void GenerateBinaryString()
		{
			// The buffer is rebuilt rather than reused because PutBits ORs bits in and needs
			// zeroed words. pos counts the leading characters that the header branches have
			// already consumed, and it is used as an index into both the text and its bytes.
			var ValueStr = _ccbValue;
			_EccBinaryStr = new int[197];
			_BinaryStringLength = 0;
			_encMode = ENC_MODE.Numeric;
			var pos = 0;

			// Matches a value that starts with 11 or 17 plus six digits, or with 10, optionally
			// followed by a lot element that begins with 10 and runs up to the next separator.
			var AI09Match = Regex.Match(ValueStr, "^(?<DateAI>(((?<ProductDate>11)|(?<ExpireDate>17))[0-9]{6}|(?<NoDate>10)))(?<LotNumber>(10)[^\u2000]+)?");

			if (AI09Match.Success)
			{
				var dateAI = AI09Match.Groups["DateAI"].Value;
				var productDate = AI09Match.Groups["ProductDate"].Value;
				var expireDate = AI09Match.Groups["ExpireDate"].Value;
				var noDate = AI09Match.Groups["NoDate"].Value;
				var lotNumber = AI09Match.Groups["LotNumber"].Value;

				// Header 10 opens this form.
				PutBits(2, 2);
				if (!string.IsNullOrEmpty(productDate) || !string.IsNullOrEmpty(expireDate))
				{
					pos += 2;
					var year = int.Parse(dateAI.Substring(pos, 2));
					var month = int.Parse(dateAI.Substring(pos + 2, 2));
					var day = int.Parse(dateAI.Substring(pos + 4, 2));
					// For "17251231", year 25, month 12 and day 31 give 25*384 + 11*32 + 31 =
					// 9983, which is written in 16 bits.
					var value = (year * 384) + ((month - 1) * 32) + day;
					PutBits(value, 16);
					pos += 6;
					// Flag bit: 1 for the 17 form, 0 for the 11 form.
					PutBits(string.IsNullOrEmpty(productDate) ? 1 : 0, 1);
				}
				else if (!string.IsNullOrEmpty(noDate))
				{
					PutBits(3, 2);
					pos += 2;
				}

				// After a date, a lot element's leading 10 is skipped and its text is left for the
				// main pass.
				if (!string.IsNullOrEmpty(lotNumber) && string.IsNullOrEmpty(noDate))
				{
					pos += 2;
				}
				else if (!string.IsNullOrEmpty(productDate) || !string.IsNullOrEmpty(expireDate))
				{
					// A date with no lot element gets a separator inserted after its eight
					// characters, so the main pass starts on that separator at pos 8.
					_binary = BarcodeBase.ToEncodedBytes(
						ValueStr.Insert(pos, '\u2000'.ToString()), Encoding);
				}
			}

			// Matches 90, then an optional number of one to three digits without a leading zero,
			// then one uppercase letter, then letters, digits and *,-./ up to the first other
			// character.
			var AI90ElementMatch = Regex.Match(ValueStr,
				@"^(?<AI90>90)(?<AI90Data>(?<Numeric>[1-9][0-9]?[0-9]?)?(?<UpperCase>[A-Z])[0-9A-Z\*,-./]*)");
			if (AI90ElementMatch.Success)
			{
				var AI90Data = AI90ElementMatch.Groups["AI90Data"].Value;

				// Header 11 opens the AI 90 form.
				PutBits(3, 2);
				pos += 2;

				var numeric = AI90ElementMatch.Groups["Numeric"].Value != string.Empty ?
					int.Parse(AI90ElementMatch.Groups["Numeric"].Value) : 0;
				var UpperCase = AI90ElementMatch.Groups["UpperCase"].Value[0];

				// Get Continues data after Alpha or Numeric encoding of AI90
				var removedAI90Data = AI90ElementMatch.Groups["Numeric"].Value + AI90ElementMatch.Groups["UpperCase"].Value;
				var followAI90Data = AI90Data.Substring(
					removedAI90Data.Length,
					AI90Data.Length - removedAI90Data.Length);
				ENC_MODE afterEnc;
				// Announces the mode for the data after the number and letter: 10 for Numeric, 0
				// for Alphanumeric, 11 for Alpha, as chosen by GetAfterEncMode.
				switch (afterEnc = GetAfterEncMode(followAI90Data))
				{
					case ENC_MODE.Numeric:
						PutBits(2, 2);
						break;
					case ENC_MODE.Alphanumeric:
						PutBits(0, 1);
						break;
					case ENC_MODE.Alpha:
						PutBits(3, 2);
						break;
				}

				// Next comes whether AI 21 (10), AI 8004 (11) or neither (0) follows the element
				// after a separator.
				var followFlg = GetAI90Following(ValueStr, AI90ElementMatch.Value);
				{
					switch (followFlg)
					{
						case AIFollowAI90.None:
						case AIFollowAI90.Other:
							PutBits(0, 1);
							break;
						case AIFollowAI90.AI21:
							PutBits(2, 2);
							break;
						case AIFollowAI90.AI8004:
							PutBits(3, 2);
							break;
					}
				}

				var UpperCaseVal = GetUpperCaseVal(UpperCase);
				// The short form is the number in 5 bits plus the letter's 4-bit table index, so
				// "905N" gives 00101 0111. A number of 31 or more, or a letter outside the table,
				// takes the long form: 11111, the number in 10 bits, then the letter as 0-25 in 5
				// bits. For example, "90123Z" gives 11111, 123, 25.
				if (numeric >= 31 || UpperCaseVal == -1)
				{
					PutBits(31, 5);							// 11111
					PutBits(numeric, 10);
					PutBits((int)UpperCase - 65, 5);
				}
				else
				{
					PutBits(numeric, 5);
					PutBits(UpperCaseVal, 4);
				}

				pos += removedAI90Data.Length;

				_encMode = afterEnc;

				// The rest of the element after the number and letter; pos now points at its
				// start.
				var afterEncodingStr = ValueStr.Substring(pos, AI90ElementMatch.Length - pos);
				var finishedEnc = false;
				if (!string.IsNullOrEmpty(afterEncodingStr))
				{
					// When an AI follows, the element's own separator is appended so that it is
					// encoded here. In Alpha mode with nothing following, a separator the value
					// lacks is appended, and pos is stepped back one so that the later pos +=
					// Length still lands just past the element.
					if (followFlg != AIFollowAI90.None)
					{
						afterEncodingStr += '\u2000'.ToString();
					}
					else
					{
						if (_encMode == ENC_MODE.Alpha)
						{
							afterEncodingStr += '\u2000'.ToString();
							pos--;
						}
					}

					var FrmEncByte1 = BarcodeBase.ToEncodedBytes(afterEncodingStr, Encoding);
					var cursorPos = 0;
					// The result is true only when a trailing separator was absorbed in Numeric
					// mode without writing bits.
					finishedEnc = FormattingEncode(0, FrmEncByte1, ref cursorPos, ValueStr.Equals(AI90ElementMatch.Value));
					pos += afterEncodingStr.Length;
				}
				else
				{
					finishedEnc = true;
					if (followFlg != AIFollowAI90.None)
					{
						// Skip FNC1 for no encode code
						pos++;
					}
				}

				// The follow flag already encodes AI 21 or 8004, so their digits are skipped. If
				// the element ended cleanly, the bytes are rebuilt with a separator inserted after
				// those digits for the main pass to start on, and the mode resets to Numeric.
				if (followFlg == AIFollowAI90.AI21 || followFlg == AIFollowAI90.AI8004)
				{
					if (followFlg == AIFollowAI90.AI21) pos += 2;		//AI21
					else pos += 4;  //AI8004

					if (finishedEnc)
					{
						_binary = BarcodeBase.ToEncodedBytes(ValueStr.Insert(pos, '\u2000'.ToString()), Encoding);
					}

					_encMode = ENC_MODE.Numeric;
				}
				else if (finishedEnc && followFlg != AIFollowAI90.None)
				{
					// Otherwise pos steps back onto the separator after the element so that the
					// main pass encodes it.
					pos--;
				}
			}

			var purposeSymbolSize = 0;    // Symbol size when change encode mode

			// Values matching neither form start with a single 0 bit; the branches above start
			// with 10 or 11 instead.
			if (_BinaryStringLength == 0)
			{
				PutBits(0, 1);
			}

			// The main pass runs over the bytes from pos, continuing in whatever mode the header
			// left. purposeSymbolSize stays 0 unless a final lone digit forced a capacity choice.
			FormattingEncode(pos, _binary, ref purposeSymbolSize);

			CompleteStringEnc(purposeSymbolSize);
		}
		#region GenerateBinaryString Related Functions

		/// <summary>
		/// Maps the 16 letters of the short AI 90 form to 4-bit indices 0-15. Any other letter
		/// returns -1, which forces the long form.
		/// </summary>
		private int GetUpperCaseVal(char UpperCase)
		{
			var val = -1;
			switch (UpperCase)
			{
				case 'B':
					val = 0;
					break;
				case 'D':
					val = 1;
					break;
				case 'H':
					val = 2;
					break;
				case 'I':
					val = 3;
					break;
				case 'J':
					val = 4;
					break;
				case 'K':
					val = 5;
					break;
				case 'L':
					val = 6;
					break;
				case 'N':
					val = 7;
					break;
				case 'P':
					val = 8;
					break;
				case 'Q':
					val = 9;
					break;
				case 'R':
					val = 10;
					break;
				case 'S':
					val = 11;
					break;
				case 'T':
					val = 12;
					break;
				case 'V':
					val = 13;
					break;
				case 'W':
					val = 14;
					break;
				case 'Z':
					val = 15;
					break;
			}
			return val;
		}

		/// <summary>
		/// Returns None when the value is only the element or when the next character is not the
		/// separator. Otherwise the text after the separator decides, with 21 tested before 8004,
		/// so separator + "21..." gives AI21, separator + "8004..." gives AI8004, and anything else
		/// gives Other.
		/// </summary>
		private AIFollowAI90 GetAI90Following(string strVal, string AI90FullStr)
		{
			if (AI90FullStr.Equals(strVal))
			{
				return AIFollowAI90.None;
			}
			var i = AI90FullStr.Length;
			if (strVal[i] != '\u2000')
			{
				return AIFollowAI90.None;
			}
			if (strVal.Length - i - 1 >= 2)
			{
				if (strVal.Substring(i + 1, 2) == "21")
				{
					return AIFollowAI90.AI21;
				}
			}
			if (strVal.Length - i - 1 >= 4)
			{
				if (strVal.Substring(i + 1, 4) == "8004")
				{
					return AIFollowAI90.AI8004;
				}
			}
			return AIFollowAI90.Other;
		}

		private enum AIFollowAI90
		{
			None = 0,
			Other = 1,
			AI21 = 2,
			AI8004 = 3
		}

		/// <summary>
		/// Any of *,-./ returns Alphanumeric at once. Otherwise Alpha is chosen only when there are
		/// strictly more uppercase letters than digits, so "AB1" is Alpha and "A1" is Numeric.
		/// </summary>
		private ENC_MODE GetAfterEncMode(string ai90Str)
		{
			var UpperCount = 0;
			var NumericCount = 0;
			var specialCharas = new List<char> { '*', ',', '-', '.', '/' };
			foreach (var chr in ai90Str)
			{
				if (specialCharas.Contains(chr))
					return ENC_MODE.Alphanumeric;
				if (Regex.Match(chr.ToString(), "[A-Z]").Success)
					UpperCount++;
				if (Regex.Match(chr.ToString(), "[0-9]").Success)
					NumericCount++;
			}
			if (UpperCount > NumericCount)
			{
				return ENC_MODE.Alpha;
			}
			return ENC_MODE.Numeric;
		}

		/// <summary>
		/// Mode-switching encoder over the data from pos. Each pass either writes a character's
		/// bits and advances pos, or writes a latch and changes _encMode without advancing, so the
		/// next pass rereads the same byte in the new mode. The loop ends when pos reaches the end,
		/// and CompleteStringEnc pads from whatever mode is left.
		/// </summary>
		private void FormattingEncode(int pos, byte[] data, ref int purposeSymbolSize)
		{
			var dataLen = data.Length - pos;

			while (dataLen > 0)
			{
				var cursorRef1 = data[pos];
				switch (_encMode)
				{
					case ENC_MODE.Numeric:
						if (dataLen == 1)    // byte length == 1
						{
							// A lone final digit is sized against the symbol. With 4-6 bits of
							// room it takes digit+1 in 4 bits plus zero fill ('5' with 5 bits free
							// gives 0110 then 0). With 7 or more bits it is paired with the value
							// 10 in the 7-bit form ('5' gives 73). With fewer than 4 bits, the
							// target grows to the capacity that holds 4 more bits.
							if (IsDigit(cursorRef1) && cursorRef1 != Fnc1Codeword)
							{
								purposeSymbolSize = GetSymbolSizeToAccommodateData(column, _BinaryStringLength);
								var diceSymbolSize = purposeSymbolSize - _BinaryStringLength;
								if (4 <= diceSymbolSize && diceSymbolSize <= 6)
								{
									var val = cursorRef1 - 0x30 + 1;
									PutBits(val, 4);
									PutBits(0, diceSymbolSize - 4);
								}
								else if (diceSymbolSize >= 7)
								{
									var val = 11 * (cursorRef1 - 0x30) + 10 + 8;
									PutBits(val, 7);
								}
								else
								{
									purposeSymbolSize = GetSymbolSizeToAccommodateData(column, _BinaryStringLength + 4);
									var val = 11 * (cursorRef1 - 0x30) + 10 + 8;
									PutBits(val, 7);
								}
								pos++; dataLen--;
							}
							else
							{
								PutBits(0, 4);   // Mode latch to Alphanum.
								_encMode = ENC_MODE.Alphanumeric;
							}
						}
						else
						{
							// Two digits become 11*v1 + v2 + 8 in 7 bits, with FNC1 counted as 10,
							// so "12" gives 21 and '1' followed by FNC1 gives 29. Values run from
							// 8 to 127; FNC1 followed by FNC1 is excluded because it would give
							// 128.
							if (IsDigit(cursorRef1) && IsDigit(data[pos + 1]))
							{
								if (cursorRef1 != Fnc1Codeword || data[pos + 1] != Fnc1Codeword)  // Don't encode '\n\n' in Advanced Mode
								{
									var val1 = (cursorRef1 == Fnc1Codeword) ? 10 : cursorRef1 - 0x30;
									pos++;
									cursorRef1 = data[pos];
									var val2 = (cursorRef1 == Fnc1Codeword) ? 10 : cursorRef1 - 0x30;
									pos++;
									var val = 11 * val1 + val2 + 8;
									PutBits(val, 7);
									break;
								}
							}
							// Anything else latches to Alphanumeric with 0000 and rereads the
							// byte.
							PutBits(0, 4);   // Mode latch to Alphanum.
							_encMode = ENC_MODE.Alphanumeric;
						}
						break;

					//====================================================================
					case ENC_MODE.Alphanumeric:
						// FNC1 is written as 15 in 5 bits and switches back to Numeric.
						if (cursorRef1 == Fnc1Codeword)
						{   //FNC1 ch
							PutBits(15, 5);
							_encMode = ENC_MODE.Numeric;
							pos++;
						}
						else if (cursorRef1 >= '0' && cursorRef1 <= '9')
						{
							// if meet "Six or more", switch to Numeric Mode and Exit...
							var j = pos + 1;
							while (j < data.Length && IsDigit(data[j]))
								j++;
							// The counted run includes FNC1 bytes, because IsDigit accepts them. A
							// run of six or more, or of four or more that reaches the end, latches
							// to Numeric with 000. Shorter runs are written one digit at a time as
							// digit+5 in 5 bits, so '0' to '9' give 5 to 14.
							if (j - pos >= 6 || (j - pos >= 4 && j == data.Length))
							{
								PutBits(0, 3);      // 000 Latch to Numeric Mode
								_encMode = ENC_MODE.Numeric;
							}
							else
							{
								PutBits(cursorRef1 - 0x30 + 5, 5);      // ASCII - 48 + 5
								pos++;
							}
						}
						else if (cursorRef1 >= 'A' && cursorRef1 <= 'Z')
						{
							// 'A' to 'Z' give 32 to 57 in 6 bits.
							PutBits(cursorRef1 - 0x41 + 32, 6);      // ASCII - 65 + 32
							pos++;
						}
						else if (_AlphaChars.IndexOf((char)cursorRef1) != -1)
						{
							PutBits(4, 5);    // Latch to ISO 646 Mode
							_encMode = ENC_MODE.ISO646;
						}
						else
						{
							// The characters *,-./ give 58 to 62 in 6 bits.
							var idx = "*,-./".IndexOf((char)cursorRef1);
							if (idx != -1)
							{
								PutBits(idx + 58, 6);
							}
							pos++;
						}
						break;

					case ENC_MODE.ISO646:
						{// ISO 646 Mode
							// Before encoding, checks whether to leave ISO 646 mode. A run of four
							// or more digits latches to Numeric with 000 when the following span
							// outside _AlphaChars reaches the end or is more than 10 long from
							// pos. For other bytes, a span of more than 10 outside _AlphaChars
							// latches back to Alphanumeric with 00100.
							if (IsDigit(cursorRef1))
							{
								var j = pos + 1;
								while (j < data.Length && IsDigit(data[j]))
									j++;

								if (j - pos >= 4)
								{
									while (j < data.Length && _AlphaChars.IndexOf((char)data[j]) == -1)
									{
										j++;
									}
									if (j == data.Length || j - pos > 10)
									{
										PutBits(0, 3);      // 000 Latch to Numeric Mode
										_encMode = ENC_MODE.Numeric;
										break;
									}
								}
							}
							else
							{
								var j = pos;
								while (j < data.Length && _AlphaChars.IndexOf((char)data[j]) == -1)
								{
									j++;
								}
								if (j - pos > 10)
								{
									PutBits(4, 5);      // Latch to Alphanumeric Mode
									_encMode = ENC_MODE.Alphanumeric;
									break;
								}
							}

							if (cursorRef1 == Fnc1Codeword)
							{
								PutBits(15, 5);
								_encMode = ENC_MODE.Numeric;
								pos++;
							}
							else if (cursorRef1 >= '0' && cursorRef1 <= '9')
							{
								// Digits take 5 bits (5-14), uppercase letters 64-89 in 7 bits,
								// lowercase letters 90-115 in 7 bits, and listed punctuation its
								// index plus 232 in 8 bits.
								PutBits((cursorRef1 - 0x30) + 5, 5);
								pos++;
							}
							else if (cursorRef1 >= 'A' && cursorRef1 <= 'Z')
							{
								PutBits((cursorRef1 - 0x41) + 64, 7);
								pos++;
							}
							else if (cursorRef1 >= 'a' && cursorRef1 <= 'z')
							{
								PutBits((cursorRef1 - 0x61) + 90, 7);
								pos++;
							}
							else
							{
								// char is " ! % & ' ( ) * + , - . / : ; < = > ? _ "
								int index;
								if ((index = "!\"%&'()*+,-./:;<=>?_ ".IndexOf((char)cursorRef1)) != -1)
								{
									PutBits(index + 232, 8);
								}
								pos++;
							}
						}
						break;

					default:
						break;
				}
				dataLen = data.Length - pos;
			}
		}

		//==========================================================================
		private bool FormattingEncode(int pos, byte[] data, ref int purposeSymbolSize, bool allIsAI90Element)
		{
			// The same encoder as above with an Alpha mode added and a lone trailing FNC1 handled;
			// it encodes the data inside an AI 90 element. allIsAI90Element is true when that
			// element is the whole value.
			var res = false;
			var dataLen = data.Length - pos;
			while (dataLen > 0)
			{
				var cursorRef1 = data[pos];
				switch (_encMode)
				{
					case ENC_MODE.Numeric:
						if (dataLen == 1)    // Data buffer size == 1
						{
							if (IsDigit(cursorRef1) && cursorRef1 != Fnc1Codeword)
							{
								purposeSymbolSize = GetSymbolSizeToAccommodateData(column, _BinaryStringLength);
								var diceSymbolSize = purposeSymbolSize - _BinaryStringLength;
								if (4 <= diceSymbolSize && diceSymbolSize <= 6)
								{
									var val = cursorRef1 - 0x30 + 1;
									PutBits(val, 4);
									PutBits(0, diceSymbolSize - 4);
								}
								else if (diceSymbolSize >= 7)
								{
									var val = 11 * (cursorRef1 - 0x30) + 10 + 8;
									PutBits(val, 7);
								}
								else
								{
									purposeSymbolSize = GetSymbolSizeToAccommodateData(column, _BinaryStringLength + 4);
									var val = 11 * (cursorRef1 - 0x30) + 10 + 8;
									PutBits(val, 7);
								}
								pos++;
								dataLen--;
							}
							else if (cursorRef1 == Fnc1Codeword)
							{
								// A lone trailing FNC1 in Numeric mode is consumed without bits
								// and reported through the return value.
								res = true;
								pos++;
								dataLen--;
							}
							else
							{
								PutBits(0, 4);   // Mode latch to Alphanum.
								_encMode = ENC_MODE.Alphanumeric;
							}
						}
						else // Data Buffer size > 1
						{
							if (IsDigit(cursorRef1) && IsDigit(data[pos + 1]))
							{
								{
									if (cursorRef1 != Fnc1Codeword ||
										data[pos + 1] != Fnc1Codeword)// Don't encode '\n\n' in Advanced Mode
									{
										var val1 = (cursorRef1 == Fnc1Codeword) ? 10 : cursorRef1 - 0x30;
										pos++;
										cursorRef1 = data[pos];
										var val2 = (cursorRef1 == Fnc1Codeword) ? 10 : cursorRef1 - 0x30;
										pos++;
										var val = 11 * val1 + val2 + 8;
										PutBits(val, 7);
										break;
									}
								}
							}
							PutBits(0, 4);   // Mode latch to Alphanum.
							_encMode = ENC_MODE.Alphanumeric;
						}
						break;

					case ENC_MODE.Alphanumeric:
						if (cursorRef1 == Fnc1Codeword)
						{
							PutBits(15, 5);
							_encMode = ENC_MODE.Numeric;
							pos++;
						}
						else if (cursorRef1 >= '0' && cursorRef1 <= '9')
						{
							// if meet "Six or more", switch to Numeric Mode and Exit...
							var j = pos + 1;
							while (j < data.Length && IsDigit(data[j]))
								j++;
							if (j - pos >= 6 || (j - pos >= 4 && j == data.Length))
							{
								PutBits(0, 3);      // 000 Latch to Numeric Mode
								_encMode = ENC_MODE.Numeric;
							}
							else
							{
								PutBits(cursorRef1 - 0x30 + 5, 5);      // ASCII - 48 + 5
								pos++;
							}
						}
						else if (cursorRef1 >= 'A' && cursorRef1 <= 'Z')
						{
							PutBits(cursorRef1 - 0x41 + 32, 6);       // ASCII - 65 + 32
							pos++;
						}
						else if (_AlphaChars.IndexOf((char)cursorRef1) != -1)
						{
							PutBits(4, 5);    // Latch to ISO 646 Mode
							_encMode = ENC_MODE.ISO646;
						}
						else
						{
							var idx = "*,-./".IndexOf((char)cursorRef1);
							if (idx != -1)
							{
								PutBits(idx + 58, 6);
							}
							pos++;
						}
						break;

					case ENC_MODE.Alpha:
						// Alpha Mode
						var str = ((char)cursorRef1).ToString();
						// In Alpha mode, digits are written as their byte value + 4 in 6 bits ('0'
						// gives 52) and uppercase letters as 0-25 in 5 bits.
						if (Regex.Match(str, "[0-9]").Success)
						{
							PutBits(cursorRef1 + 4, 6);
						}
						else if (Regex.Match(str, "[A-Z]").Success)
						{
							PutBits(cursorRef1 - 65, 5);
						}
						else
						{
							if (cursorRef1 == Fnc1Codeword)
							{
								// FNC1 normally writes 11111 and switches to Numeric. When the
								// element is the whole value and fewer than 5 bits of capacity
								// remain, FNC1 is consumed without bits instead.
								if (allIsAI90Element)
								{
									purposeSymbolSize = GetSymbolSizeToAccommodateData(column, _BinaryStringLength);
									var diceSize = purposeSymbolSize - _BinaryStringLength;
									if (diceSize < 5)
									{
										pos++;
										break;
									}
								}

								PutBits(31, 5);    // 0b11111
								_encMode = ENC_MODE.Numeric;
							}
						}

						// Every byte reaching this point in Alpha mode is consumed, whether or not
						// bits were written for it.
						pos++;
						break;

					default:
						break;
				}

				dataLen = data.Length - pos;
			}

			return res;
		}

		/// <summary>
		/// Pads the stream up to the target capacity, computing that capacity from the current
		/// length when none was chosen earlier. From Numeric mode, a 0000 latch (or fewer zeros if
		/// the gap is smaller) comes first. The rest of the gap is filled with 00100 while 5 or
		/// more bits remain, then 0010 for 4, 001 for 3, and zeros for 1 or 2. A 13-bit gap in
		/// Numeric becomes 0000, 00100, 0010.
		/// </summary>
		private void CompleteStringEnc(int purposeSymbolSize)
		{
			int size;

			if (purposeSymbolSize == 0)
			{
				purposeSymbolSize = GetSymbolSizeToAccommodateData(column, _BinaryStringLength);
			}
			size = purposeSymbolSize - _BinaryStringLength;

			while (size > 0)
			{
				if (_encMode == ENC_MODE.Numeric)
				{
					_encMode = ENC_MODE.Alphanumeric;
					if (size >= 4)
					{
						PutBits(0, 4);
						size -= 4;
					}
					else
					{
						PutBits(0, size);
						size = 0;
					}

				}
				else
				{
					if (size >= 5)
					{
						PutBits(4, 5);
						size -= 5;
					}
					else if (size == 4)
					{
						PutBits(2, 4);
						size -= 4;
					}
					else if (size == 3)
					{
						PutBits(1, 3);
						size -= 3;
					}
					else
					{
						PutBits(0, size);
						size = 0;
					}
				}
			}
		}

		/// <summary>
		/// Get the bit capacity of the smallest symbol that holds the data for the column count, and set the row count.
		/// </summary>
		private int GetSymbolSizeToAccommodateData(int symbolColumn, int putBitsCount)
		{
			// Thresholds are checked from largest to smallest, so the last match is the smallest
			// capacity of at least putBitsCount, and row keeps that capacity's row count. For 4
			// columns, 100 bits yield 152 with 8 rows. For 2 and 4 columns, more bits than the
			// largest capacity throws TooBigValue. A column count outside 2-4 returns 0 and leaves
			// row unchanged.
			var bitCountToAccommodateData = 0;
			switch (symbolColumn)
			{
				case 2:
					if (putBitsCount > 336)
					{
						throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
					}
					bitCountToAccommodateData = 336;
					row = 26;
					if (putBitsCount <= 296)
					{
						bitCountToAccommodateData = 296;
						row = 23;
					}
					if (putBitsCount <= 256)
					{
						bitCountToAccommodateData = 256;
						row = 20;
					}
					if (putBitsCount <= 208)
					{
						bitCountToAccommodateData = 208;
						row = 17;
					}
					if (putBitsCount <= 160)
					{
						bitCountToAccommodateData = 160;
						row = 14;
					}
					if (putBitsCount <= 104)
					{
						bitCountToAccommodateData = 104;
						row = 11;
					}
					if (putBitsCount <= 56)
					{
						bitCountToAccommodateData = 56;
						row = 8;
					}
					break;
				case 3:
					if (_BinaryStringLength > 768)
					{
						throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
					}
					if (putBitsCount <= 768)
					{
						bitCountToAccommodateData = 768;
						row = 44;
					}
					if (putBitsCount <= 648)
					{
						bitCountToAccommodateData = 648;
						row = 38;
					}
					if (putBitsCount <= 536)
					{
						bitCountToAccommodateData = 536;
						row = 32;
					}
					if (putBitsCount <= 416)
					{
						bitCountToAccommodateData = 416;
						row = 26;
					}
					if (putBitsCount <= 304)
					{
						bitCountToAccommodateData = 304;
						row = 20;
					}
					if (putBitsCount <= 208)
					{
						bitCountToAccommodateData = 208;
						row = 15;
					}
					if (putBitsCount <= 152)
					{
						bitCountToAccommodateData = 152;
						row = 12;
					}
					if (putBitsCount <= 112)
					{
						bitCountToAccommodateData = 112;
						row = 10;
					}
					if (putBitsCount <= 72)
					{
						bitCountToAccommodateData = 72;
						row = 8;
					}
					if (putBitsCount <= 32)
					{
						bitCountToAccommodateData = 32;
						row = 6;
					}
					break;
				case 4:
					if (putBitsCount > 1184)
					{
						throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
					}
					if (putBitsCount <= 1184)
					{
						bitCountToAccommodateData = 1184;
						row = 44;
					}
					if (putBitsCount <= 1016)
					{
						bitCountToAccommodateData = 1016;
						row = 38;
					}
					if (putBitsCount <= 840)
					{
						bitCountToAccommodateData = 840;
						row = 32;
					}
					if (putBitsCount <= 672)
					{
						bitCountToAccommodateData = 672;
						row = 26;
					}
					if (putBitsCount <= 496)
					{
						bitCountToAccommodateData = 496;
						row = 20;
					}
					if (putBitsCount <= 352)
					{
						bitCountToAccommodateData = 352;
						row = 15;
					}
					if (putBitsCount <= 264)
					{
						bitCountToAccommodateData = 264;
						row = 12;
					}
					if (putBitsCount <= 208)
					{
						bitCountToAccommodateData = 208;
						row = 10;
					}
					if (putBitsCount <= 152)
					{
						bitCountToAccommodateData = 152;
						row = 8;
					}
					if (putBitsCount <= 96)
					{
						bitCountToAccommodateData = 96;
						row = 6;
					}
					if (putBitsCount <= 56)
					{
						bitCountToAccommodateData = 56;
						row = 4;
					}
					break;
				default:
					break;
			}
			return bitCountToAccommodateData;
		}

		/// <summary>
		/// Judge the chr in normal ASCII between 0-9
		/// </summary>
		private bool IsDigit(byte ch)
		{
			// Counts '0'-'9' and FNC1, so digit runs and pairs can include FNC1.
			return ch >= 0x30 && ch <= 0x39 || ch == Fnc1Codeword;
		}

		private enum ENC_MODE
		{
			Numeric,
			Alphanumeric,
			ISO646,
			Alpha,
		}

		/// <summary>
		/// put the val to len bit area in BinaryBuffer
		/// </summary>
		private void PutBits(int val, int len)
		{
			// Appends val as len bits, most significant first, into 16-bit words. rest is the free
			// space in the current word; each step writes the top part that fits, then moves on to
			// the next word. At length 14, PutBits(5, 3) ORs 10 into the last two bits of word 0
			// and 1 into the top bit of word 1. Because bits are ORed in, words must start at
			// zero, and running past the 197 words throws TooBigValue.
			var idx = (_BinaryStringLength / 16);
			var rest = 16 - (_BinaryStringLength % 16);
			_BinaryStringLength += len;

			for (; len > 0; idx++)
			{
				var shifts = len - rest;

				if (idx >= _EccBinaryStr.Length)
				{
					throw new BarCodeException(BarCodeException.ErrorCodes.TooBigValue);
				}

				_EccBinaryStr[idx] |= (((shifts < 0) ? val << -shifts : val >> shifts) & 0x0000FFFF);

				len -= rest; rest = 16;
			}
		}
		#endregion
		#endregion
	}
}
