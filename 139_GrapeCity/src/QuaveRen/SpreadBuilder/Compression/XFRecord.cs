/*
 * Holds one formatting record as four plain 16-bit index fields and five packed flag words. Each
 * property reads or writes a fixed bit range inside one of those words. Every setter of a
 * multi-bit field checks its range, clears its bits, then ORs in the shifted value, so the other
 * sub-fields sharing that word are kept. Equality comes in two forms. Equals, == and GetHashCode
 * cover FontIndex, NumberFormatIndex and the raw flag words. EqualsStyleFields compares the four
 * index fields plus selected alignment parts. Clone produces an independent copy that can be
 * edited separately.
 */
using System;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class XFRecord
	{
		#region Struct Declarations

		/// <summary>
		/// FontIndex and NumberFormatIndex are the only index fields that take part in Equals and
		/// GetHashCode as well as EqualsStyleFields.
		/// </summary>
		internal ushort FontIndex;
		internal ushort NumberFormatIndex;
		/// <summary>
		/// ParentIndex and ProtectionIndex are copied by Clone and compared by EqualsStyleFields,
		/// but Equals and GetHashCode ignore them, so two records differing only here still compare
		/// equal under ==.
		/// </summary>
		internal ushort ParentIndex;
		internal ushort ProtectionIndex;
		/// <summary>
		/// Bit layout: bit 0 locked, bit 1 hidden, bit 2 style flag, bit 3 cell-style flag, bits
		/// 4-15 StyleIndex.
		/// </summary>
		internal ushort LockFlags;
		/// <summary>
		/// Bit layout: bits 0-2 horizontal alignment, bit 3 wrap, bits 4-6 vertical alignment, bit
		/// 7 shrink-to-fit, bits 8-15 indent level. For example, horizontal 2, wrap on, vertical 1
		/// and indent 3 give 0x002 | 0x008 | 0x010 | 0x300 = 0x031A.
		/// </summary>
		internal ushort AlignmentFlags;
		/// <summary>
		/// Bit layout: bits 0-3 fill pattern, bits 4-5 background and foreground fill flags, bits
		/// 6-7 and 8-9 the two direction fields, bits 10-11 diagonal flags, bits 12-15 the left,
		/// right, top and bottom border flags.
		/// </summary>
		internal ushort FillFlags;
		/// <summary>
		/// Four 4-bit border line styles: left in bits 0-3, right in 4-7, top in 8-11, bottom in
		/// 12-15.
		/// </summary>
		internal ushort BorderFlags;
		/// <summary>
		/// Bits 0-6 background color index, bits 7-13 foreground color index, bits 14-15
		/// PatternType.
		/// </summary>
		internal ushort ColorFlags;
		/// <summary>
		/// A 32-bit word. Bits 0-6, 7-13 and 14-20 hold the left, right and top border colors, and
		/// bits 21-24 the bottom color. Bit 25 is the diagonal flag and bits 26-31 the diagonal
		/// color.
		/// </summary>
		internal uint ColorFlagsExtended;
		/// <summary>
		/// Bits 0-6 ExtendedColorIndex, bits 7-13 ExtendedPatternIndex, bit 14 IsIndentRelative,
		/// bit 15 IsPatternIndexed.
		/// </summary>
		internal ushort ColorFlagsPattern;

		#endregion

		#region Private Methods

		/// <summary>
		/// All eleven fields are value types, so the copy shares no state with the source and
		/// property writes on either one leave the other unchanged.
		/// </summary>
		internal XFRecord Clone()
		{
			return new XFRecord
			{
				FontIndex = FontIndex,
				NumberFormatIndex = NumberFormatIndex,
				ParentIndex = ParentIndex,
				ProtectionIndex = ProtectionIndex,
				LockFlags = LockFlags,
				AlignmentFlags = AlignmentFlags,
				FillFlags = FillFlags,
				BorderFlags = BorderFlags,
				ColorFlags = ColorFlags,
				ColorFlagsExtended = ColorFlagsExtended,
				ColorFlagsPattern = ColorFlagsPattern,
			};
		}

		/// <summary>
		/// Compares the four index fields and, from AlignmentFlags, only horizontal and vertical
		/// alignment, indent and wrap. The shrink-to-fit bit and all fill, border and color words
		/// are ignored. other is dereferenced directly, so it must not be null.
		/// </summary>
		internal bool EqualsStyleFields(XFRecord other)
		{
			return ProtectionIndex.Equals(other.ProtectionIndex)
				&& ParentIndex.Equals(other.ParentIndex)
				&& FontIndex.Equals(other.FontIndex)
				&& NumberFormatIndex.Equals(other.NumberFormatIndex)
				&& HorizontalAlignment.Equals(other.HorizontalAlignment)
				&& VerticalAlignment.Equals(other.VerticalAlignment)
				&& IndentLevel.Equals(other.IndentLevel)
				&& IsTextWrapped.Equals(other.IsTextWrapped);
		}

		#endregion

		#region Equality Members

		public override bool Equals(object obj)
		{
			// The as-cast turns any object that is not an XFRecord into null, which the typed
			// overload answers with false.
			return Equals(obj as XFRecord);
		}

		public bool Equals(XFRecord other)
		{
			// The cast to object makes this a reference test. Writing other == null would call
			// operator ==, which calls Equals again and would never return.
			if ((object)other == null) return false;
			if (ReferenceEquals(this, other)) return true;

			// The && chain stops at the first differing field.
			return other.FontIndex.Equals(FontIndex)
				&& other.NumberFormatIndex.Equals(NumberFormatIndex)
				&& other.LockFlags.Equals(LockFlags)
				&& other.AlignmentFlags.Equals(AlignmentFlags)
				&& other.FillFlags.Equals(FillFlags)
				&& other.BorderFlags.Equals(BorderFlags)
				&& other.ColorFlags.Equals(ColorFlags)
				&& other.ColorFlagsExtended.Equals(ColorFlagsExtended)
				&& other.ColorFlagsPattern.Equals(ColorFlagsPattern);
		}

		#endregion
		#region Operators

		public static bool operator ==(XFRecord lhs, XFRecord rhs)
		{
			// Two null operands are equal, and a null left side never equals a non-null right
			// side.
			if ((object)lhs == null)
			{
				return (object)rhs == null;
			}

			// A non-null lhs delegates to Equals, which returns false for a null rhs.
			return lhs.Equals(rhs);
		}

		public static bool operator !=(XFRecord lhs, XFRecord rhs)
		{
			// Defined through == so the two operators cannot disagree.
			return !(lhs == rhs);
		}
		#endregion

		#region Object Members.

		public override int GetHashCode()
		{
			// Uses exactly the fields Equals compares, so equal records get equal hashes. XOR lets
			// equal values cancel: FontIndex 5 with NumberFormatIndex 5 hashes like both being 0.
			return (int)(FontIndex ^ NumberFormatIndex ^ LockFlags ^ AlignmentFlags ^ FillFlags ^ BorderFlags ^ ColorFlags ^ ColorFlagsExtended ^ ColorFlagsPattern);
		}

		#endregion

		#region Public Properties

		#region Attributes

		internal bool IsLocked
		{
			// Bit 0 of LockFlags. Clearing uses a mask with only that bit off, so the other three
			// flags and StyleIndex stay as they were.
			get { return (LockFlags & 0x0001) != 0; }
			set
			{
				// A positive constant such as 0xFFFE fits in ushort, so the compound &= compiles
				// without a cast.
				if (value) LockFlags |= 0x0001;
				else LockFlags &= 0xFFFE;
			}

		}

		internal bool IsHidden
		{
			get { return (LockFlags & 0x0002) != 0; }
			set
			{
				if (value) LockFlags |= 0x0002;
				else LockFlags &= 0xFFFD;
			}
		}

		internal bool IsStyleXf
		{
			get { return (LockFlags & 0x0004) != 0; }
			set
			{
				if (value) LockFlags |= 0x0004;
				else LockFlags &= 0xFFFB;
			}
		}

		internal bool IsCellStyle
		{
			get { return (LockFlags & 0x0008) != 0; }
			set
			{
				if (value) LockFlags |= 0x0008;
				else LockFlags &= 0xFFF7;
			}
		}

		internal ushort StyleIndex
		{
			// Shifting out the four flag bits leaves the 12-bit index.
			get { return (ushort)(LockFlags >> 4); }
			set
			{
				const int maxValue = 0x0FFF;

				// Twelve bits allow at most 0x0FFF, and this check is what keeps the shift from
				// overflowing the word.
				if (value < 0 || value > maxValue)
				{
					// The parameter name and the message both come from resource lookups.
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(9158), GrapeCity.SpreadBuilder.Resources.LocalizedText101);
				}

				ushort shifted = (ushort)((value & maxValue) << 4);

				// The mask (1 << 4) - 1 = 0xF keeps the four flags. Adding works like OR because
				// the ranges do not overlap: LockFlags 0x0005 with index 0x123 gives 0x0005 +
				// 0x1230 = 0x1235.
				LockFlags = (ushort)((LockFlags & ((1 << 4) - 1)) + shifted);
			}
		}

		#endregion

		#region Justification

		/// <summary>
		/// Get the horizontal justification used for this <see cref="XFRecord"/>.
		/// </summary>
		internal GrapeCity.SpreadBuilder.Style.XFRecord8_hAlignments HorizontalAlignment
		{
			// The low three bits are read as the enum value.
			get { return (GrapeCity.SpreadBuilder.Style.XFRecord8_hAlignments)(ushort)(AlignmentFlags & 0x7); }
			set
			{
				// Values above 7 would spill into the wrap bit, so they are rejected.
				if ((ushort)value > 0x7)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(9120), GrapeCity.SpreadBuilder.Resources.LocalizedText105);
				}

				// ~0x7 is a negative int constant, which cannot convert implicitly to ushort. The
				// unchecked cast turns it into 0xFFF8, and the same pattern recurs in later
				// setters.
				AlignmentFlags &= unchecked((ushort)~0x7);
				AlignmentFlags |= (ushort)value;
			}
		}

		internal bool IsTextWrapped
		{
			get { return (AlignmentFlags & 0x0008) != 0; }
			set
			{
				if (value) AlignmentFlags |= 0x0008;
				else AlignmentFlags &= 0xFFF7;
			}
		}

		/// <summary>
		/// Get the vertical justification used for this <see cref="XFRecord"/>.
		/// </summary>
		internal GrapeCity.SpreadBuilder.Style.XFRecord8_vAlignments VerticalAlignment
		{
			// Masks bits 4-6 and shifts down. AlignmentFlags 0x031A gives (0x031A & 0x70) >> 4 =
			// 1.
			get { return (GrapeCity.SpreadBuilder.Style.XFRecord8_vAlignments)(ushort)(((ushort)(AlignmentFlags & 0x70)) >> 4); }
			set
			{
				const int maxValue = 7;

				if ((ushort)value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(9113), GrapeCity.SpreadBuilder.Resources.LocalizedText105);
				}

				// Bits 4-6 are cleared first so the old vertical value cannot merge with the new
				// one.
				AlignmentFlags &= unchecked((ushort)(~0x70));
				ushort shifted = (ushort)((ushort)value << 4);
				AlignmentFlags |= shifted;
			}
		}

		internal bool IsShrinkToFit
		{
			get { return (AlignmentFlags & 0x0080) != 0; }
			set
			{
				if (value) AlignmentFlags |= 0x0080;
				else AlignmentFlags &= 0xFF7F;
			}
		}

		#endregion

		#region Indent

		/// <summary>
		/// Get or set the indent for this <see cref="XFRecord"/>.
		/// </summary>
		internal ushort IndentLevel
		{
			// The indent occupies the whole high byte, so a shift alone extracts it.
			get { return (ushort)(AlignmentFlags >> 8); }
			set
			{
				const int maxValue = (1 << 8) - 1;

				if (value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8318), GrapeCity.SpreadBuilder.Resources.LocalizedText103);
				}
				// Keeps bits 0-7 (the alignment, wrap and shrink parts) and zeroes the old indent.
				// With 0x031A and value 5, the result is 0x001A | 0x0500 = 0x051A.
				AlignmentFlags &= 0xFF;
				ushort shifted = (ushort)(value << 8);
				AlignmentFlags |= shifted;
			}
		}

		#endregion

		#region Rotation

		internal ushort FillPattern
		{
			// Fill pattern is the low nibble of FillFlags, range 0-15.
			get { return (ushort)(FillFlags & 0xF); }
			set
			{
				const int maxValue = 0xF;

				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8225), GrapeCity.SpreadBuilder.Resources.LocalizedText106);
				}

				FillFlags &= unchecked((ushort)(~0xF));
				FillFlags |= (ushort)value;
			}
		}
		#endregion

		#region Shrink
		internal bool HasBackgroundFill
		{
			get { return (FillFlags & 0x0010) != 0; }
			set
			{
				if (value) FillFlags |= 0x0010;
				else FillFlags &= 0xFFEF;
			}
		}

		#endregion
		#region MergeCell

		internal bool HasForegroundFill
		{
			get { return (FillFlags & 0x0020) != 0; }
			set
			{
				if (value) FillFlags |= 0x0020;
				else FillFlags &= 0xFFDF;
			}
		}

		#endregion

		#region Text Direction
		internal ushort BorderDirectionA
		{
			// Reads bits 6-7, range 0-3. FillFlags 0x00C0 gives 3.
			get { return (ushort)(((ushort)(FillFlags & 0xC0)) >> 6); }
			set
			{
				const int maxValue = 0x03;
				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8210), GrapeCity.SpreadBuilder.Resources.LocalizedText104);
				}
				FillFlags &= unchecked((ushort)~(0x03 << 6));
				// The compound shift narrows back to ushort. Since value is at most 3, the result
				// is at most 0xC0 and lands only in bits 6-7.
				value <<= 6;
				FillFlags |= value;
			}
		}
		#endregion
		#region Rotation and Stacked Alignment

		internal ushort BorderDirectionB
		{
			// Reads bits 8-9, range 0-3.
			get { return (ushort)(((ushort)(FillFlags & 0x300)) >> 8); }
			set
			{
				const int maxValue = 0x03;

				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8398), GrapeCity.SpreadBuilder.Resources.LocalizedText104);
				}
				FillFlags &= unchecked((ushort)~(0x03 << 8));
				ushort shifted = (ushort)(value << 8);
				FillFlags |= shifted;
			}
		}

		#endregion
		#region Whole Text Alignment
		/// <summary>
		/// Bit 10 of FillFlags, with the mask 0xFBFF clearing only that bit.
		/// </summary>
		internal bool IsDiagonalDown
		{
			get { return (FillFlags & 0x0400) != 0; }
			set
			{
				if (value) FillFlags |= 0x0400;
				else FillFlags &= 0xFBFF;
			}
		}

		#endregion
		#region Flags
		/// <summary>
		/// Bit 11 of FillFlags.
		/// </summary>
		internal bool IsDiagonalUp
		{
			get { return (FillFlags & 0x0800) != 0; }
			set
			{
				if (value) FillFlags |= 0x0800;
				else FillFlags &= unchecked((ushort)~0x0800);
			}
		}

		/// <summary>
		/// Bits 12 to 15 of FillFlags hold one flag each, for left, right, top and bottom in that
		/// order.
		/// </summary>
		internal bool IsLeftBorderFlag
		{
			get { return (FillFlags & 0x1000) != 0; }
			set
			{
				if (value) FillFlags |= 0x1000;
				else FillFlags &= unchecked((ushort)~0x1000);
			}
		}

		internal bool IsRightBorderFlag
		{
			get { return (FillFlags & 0x2000) != 0; }
			set
			{
				if (value) FillFlags |= 0x2000;
				else FillFlags &= unchecked((ushort)~0x2000);
			}
		}

		internal bool IsTopBorderFlag
		{
			get { return (FillFlags & 0x4000) != 0; }
			set
			{
				if (value) FillFlags |= 0x4000;
				else FillFlags &= unchecked((ushort)~0x4000);
			}
		}

		internal bool IsBottomBorderFlag
		{
			get { return (FillFlags & 0x8000) != 0; }
			set
			{
				if (value) FillFlags |= 0x8000;
				else FillFlags &= unchecked((ushort)~0x8000);
			}
		}
		#endregion
		#region Borders
		internal GrapeCity.SpreadBuilder.Style.BorderLineStyle LeftBorderStyle
		{
			// The left style is the low nibble, cast to the enum through short.
			get { return (GrapeCity.SpreadBuilder.Style.BorderLineStyle)(short)(BorderFlags & 0x0F); }
			set
			{
				// Casting through short and then ushort turns a negative enum value into 0x8000 or
				// more, so it fails the range check instead of wrapping into a small nibble.
				ushort styleValue = (ushort)(short)value;
				if (styleValue < 0 || styleValue > 0x0F)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8549), GrapeCity.SpreadBuilder.Resources.LocalizedText106);
				}
				BorderFlags &= unchecked((ushort)~0x0F);
				BorderFlags |= styleValue;
			}
		}

		internal GrapeCity.SpreadBuilder.Style.BorderLineStyle RightBorderStyle
		{
			// Masks the second nibble and shifts it down by 4.
			get { return (GrapeCity.SpreadBuilder.Style.BorderLineStyle)(short)(((ushort)(BorderFlags & 0xF0)) >> 4); }
			set
			{
				ushort styleValue = (ushort)(short)value;
				if (styleValue > 0x0F)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8502), GrapeCity.SpreadBuilder.Resources.LocalizedText106);
				}
				BorderFlags &= unchecked((ushort)~0xF0);
				BorderFlags |= (ushort)(styleValue << 4);
			}
		}

		internal GrapeCity.SpreadBuilder.Style.BorderLineStyle TopBorderStyle
		{
			get { return (GrapeCity.SpreadBuilder.Style.BorderLineStyle)(short)(((ushort)(BorderFlags & 0xF00)) >> 8); }
			set
			{
				ushort styleValue = (ushort)(short)value;
				if (styleValue > 0x0F)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8692), GrapeCity.SpreadBuilder.Resources.LocalizedText106);
				}
				BorderFlags &= unchecked((ushort)~0xF00);
				BorderFlags |= (ushort)(styleValue << 8);
			}
		}

		internal GrapeCity.SpreadBuilder.Style.BorderLineStyle BottomBorderStyle
		{
			// The bottom style sits in the top nibble, so shifting right by 12 needs no mask.
			get { return (GrapeCity.SpreadBuilder.Style.BorderLineStyle)(BorderFlags >> 12); }
			set
			{
				ushort styleValue = (ushort)(short)value;
				if (styleValue > 0x0F)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8661), GrapeCity.SpreadBuilder.Resources.LocalizedText106);
				}
				BorderFlags &= unchecked((ushort)~0xF000);
				BorderFlags |= (ushort)(styleValue << 12);
			}
		}

		internal ushort BackgroundColorIndex
		{
			// Low seven bits, range 0-127.
			get { return (ushort)(ColorFlags & 0x7F); }
			set
			{
				const int maxValue = 0x7F;
				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(8591), GrapeCity.SpreadBuilder.Resources.LocalizedText108);
				}
				ColorFlags &= unchecked((ushort)~0x7F);
				ColorFlags |= value;
			}
		}

		internal ushort ForegroundColorIndex
		{
			// Mask 0x3F80 equals 0x7F << 7. ColorFlags 0x4488 yields (0x0488) >> 7 = 9.
			get { return (ushort)(((ushort)(ColorFlags & 0x3F80)) >> 7); }
			set
			{
				const int maxValue = 0x7F;
				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6972), GrapeCity.SpreadBuilder.Resources.LocalizedText108);
				}
				ColorFlags &= unchecked((ushort)~(0x7F << 7));
				ushort shifted = (ushort)(value << 7);
				ColorFlags |= shifted;
			}
		}

		internal ushort PatternType
		{
			// The top two bits of ColorFlags, range 0-3.
			get { return (ushort)(ColorFlags >> 14); }
			set
			{
				const int maxValue = 0x3;

				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(6936), GrapeCity.SpreadBuilder.Resources.LocalizedText104);
				}

				ushort shifted = (ushort)((value & maxValue) << 14);
				ColorFlags &= unchecked((ushort)~0xC000);
				ColorFlags |= shifted;
			}
		}

		#region XFRecord8Style.BorderHolderUint1
		internal ushort LeftBorderColorIndex
		{
			// Low seven bits of the 32-bit word.
			get { return (ushort)(ColorFlagsExtended & 0x7f); }
			set
			{
				const int maxValue = 0x7f;
				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7138), GrapeCity.SpreadBuilder.Resources.LocalizedText108);
				}
				ColorFlagsExtended &= unchecked((uint)~0x7F);
				ColorFlagsExtended |= value;
			}
		}

		internal ushort RightBorderColorIndex
		{
			// Bits 7-13, the same layout as the foreground index in ColorFlags.
			get { return (ushort)((ColorFlagsExtended & 0x3F80) >> 7); }
			set
			{
				const ushort maxValue = 0x7f;
				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7140), GrapeCity.SpreadBuilder.Resources.LocalizedText108);
				}
				ColorFlagsExtended &= unchecked((uint)~(0x7f << 7));
				uint shifted = (uint)value << 7;
				ColorFlagsExtended |= shifted;
			}
		}

		internal ushort TopBorderColorIndex
		{
			// Mask 0x1FC000 equals 0x7F << 14, so bits 14-20 are read.
			get { return (ushort)((ColorFlagsExtended & 0x1FC000) >> 14); }
			set
			{
				const ushort maxValue = 0x7f;
				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7114), GrapeCity.SpreadBuilder.Resources.LocalizedText108);
				}
				uint shifted = (uint)value << 14;
				ColorFlagsExtended &= unchecked((uint)~(0x7F << 14));
				ColorFlagsExtended |= shifted;
			}
		}

		internal ushort BottomBorderColorIndex
		{
			// Only four bits, 21-24, are available here, so unlike the other border colors the
			// limit is 15.
			get { return (ushort)((ColorFlagsExtended & 0x1E00000) >> 21); }
			set
			{
				const ushort maxValue = 0xF;
				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7122), GrapeCity.SpreadBuilder.Resources.LocalizedText108);
				}
				uint shifted = (uint)value << 21;
				// The unsigned literal 0xFu keeps the complement a uint, so no unchecked cast is
				// needed.
				ColorFlagsExtended &= ~(0xFu << 21);
				ColorFlagsExtended |= shifted;
			}
		}

		internal bool HasDiagonalBorder
		{
			// Bit 25 of the extended word.
			get { return (ColorFlagsExtended & 0x2000000) != 0u; }
			set
			{
				if (value) ColorFlagsExtended |= 0x2000000;
				else ColorFlagsExtended &= unchecked((uint)~0x2000000);
			}
		}

		internal ushort DiagonalBorderColorIndex
		{
			// The top six bits, range 0-63, reached by a plain shift.
			get { return (ushort)(ColorFlagsExtended >> 26); }
			set
			{
				const ushort maxValue = 0x3f;

				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7130), GrapeCity.SpreadBuilder.Resources.LocalizedText107);
				}

				uint shifted = (uint)(value & maxValue) << 26;
				ColorFlagsExtended &= ~(0x3Fu << 26);
				ColorFlagsExtended |= shifted;
			}
		}
		#endregion

		#region XFRecord8Style.BorderHolderUint2

		internal ushort ExtendedColorIndex
		{
			// Low seven bits of ColorFlagsPattern.
			get { return (ushort)(ColorFlagsPattern & 0x7F); }
			set
			{
				const int maxValue = 0x7F;
				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7080), GrapeCity.SpreadBuilder.Resources.LocalizedText108);
				}
				ColorFlagsPattern &= unchecked((ushort)~0x7F);
				ColorFlagsPattern |= value;
			}
		}

		internal ushort ExtendedPatternIndex
		{
			// Bits 7-13, range 0-127.
			get { return (ushort)((ColorFlagsPattern & 0x3F80) >> 7); }
			set
			{
				const int maxValue = 0x7F;
				if (value < 0 || value > maxValue)
				{
					throw new ArgumentOutOfRangeException(ResourceStrings.GetString(7090), GrapeCity.SpreadBuilder.Resources.LocalizedText108);
				}
				ushort shifted = (ushort)(value << 7);
				ColorFlagsPattern &= unchecked((ushort)~(0x7F << 7));
				ColorFlagsPattern |= shifted;
			}
		}

		internal bool IsIndentRelative
		{
			// Bit 14 of ColorFlagsPattern.
			get { return (ColorFlagsPattern & 0x4000) != 0; }
			set
			{
				if (value) ColorFlagsPattern |= 0x4000;
				else ColorFlagsPattern &= unchecked((ushort)~0x4000);
			}
		}

		internal bool IsPatternIndexed
		{
			// Bit 15, the top bit of ColorFlagsPattern.
			get { return (ColorFlagsPattern & 0x8000) != 0; }
			set
			{
				if (value) ColorFlagsPattern |= 0x8000;
				else ColorFlagsPattern &= unchecked((ushort)~0x8000);
			}
		}
		#endregion
		#endregion
		#endregion
	}
}
