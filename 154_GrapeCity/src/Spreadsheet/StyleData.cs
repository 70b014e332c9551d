/*
 * Holds one cell or named style as integer IDs for fill, border, font and number format, inline
 * alignment and protection values, a name, optional extended data, and a flag set saying which of
 * these categories the style applies itself. The methods resolve styles against a parent, the
 * normal style or another style. They copy or fill in values, strip values that match a reference
 * style, and keep the applyment flags in step with which members are actually set. UNSET_ID in an
 * ID field, or an empty alignment or protection, means that category is not set. ImportBiff12
 * fills a record on load, and the update methods then reconcile it with its parent.
 */
using System;
using System.Runtime.InteropServices;

namespace GrapeCity.Spreadsheet
{
	/// <summary>
	/// LayoutKind.Auto lets the runtime order the fields freely, so this struct has no fixed memory
	/// layout to rely on.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	internal struct StyleData : IEquatable<StyleData>
	{

		/// <summary>
		/// int.MinValue in any of the four ID fields means the category is not set; Merge,
		/// Composite and the Remove methods all test against it.
		/// </summary>
		internal const int UNSET_ID = int.MinValue;

		internal const int UNMODIFIED_ID = -2147483647;


		/// <summary>
		/// Built in the static constructor: all IDs UNSET_ID, _xfId 0, empty alignment and
		/// protection, no applyment.
		/// </summary>
		internal static StyleData Empty;

		/// <summary>
		/// Same as Empty except for the import-specific empty alignment and protection, which
		/// ApplyTo compares against when applying a new style.
		/// </summary>
		internal static StyleData ImportEmpty;


		internal int _fillID;

		internal int _borderID;

		internal int _fontID;

		/// <summary>
		/// ImportBiff12 maps the record value 65535 to 0, and IsEmpty treats any value of 0 or
		/// below as empty.
		/// </summary>
		internal int _xfId;

		internal int _numberFormatID;


		internal Alignment _alignment;

		/// <summary>
		/// Bit set of the categories (Fill, Font, Border, NumberFormat, Alignment, Protection,
		/// Extended) this style applies itself rather than taking from its parent.
		/// </summary>
		internal StyleFormatApplyment _applyment;

		internal CellProtection _protection;

		internal StyleDataState _state;

		/// <summary>
		/// Equals and GetHashCode both branch on whether this is null.
		/// </summary>
		internal string _name;

		/// <summary>
		/// Shared by reference when IsReusable, otherwise cloned, whenever Merge or Composite takes
		/// it from another style.
		/// </summary>
		internal ICompositeExtendData _extended;


		static StyleData()
		{
			// Empty must be fully set up before ImportEmpty copies it below; reversing the order
			// would copy a default struct with zero IDs.
			Empty = default(StyleData);
			Empty._fillID = UNSET_ID;
			Empty._alignment = Alignment.EmptyInternal;
			Empty._borderID = UNSET_ID;
			Empty._fontID = UNSET_ID;
			Empty._xfId = 0;
			Empty._numberFormatID = UNSET_ID;
			Empty._protection = CellProtection.EmptyInternal;
			Empty._applyment = StyleFormatApplyment.None;
			ImportEmpty = Empty;
			ImportEmpty._protection = CellProtection.ImportEmpty;
			ImportEmpty._alignment = Alignment.ImportEmpty;
		}



		/// <summary>
		/// Each ID must be UNSET_ID, not 0, so a default(StyleData) with zero IDs does not count as
		/// empty.
		/// </summary>
		public bool IsEmpty() => _applyment == 0 && _name == null && _fillID == UNSET_ID && _fontID == UNSET_ID && _borderID == UNSET_ID && _numberFormatID == UNSET_ID && _xfId <= 0 && _alignment._flags == 0 && _protection._flags == 0 && _extended == null && _state == StyleDataState.None;


		/// <summary>
		/// The two branches differ only in the name test; with a null _name the other name must
		/// also be null. Extended data is equal when both are null or both are non-null and Equals
		/// holds.
		/// </summary>
		public bool Equals(StyleData other)
		{
			if (_name != null)
			{
				return _applyment == other._applyment && _state == other._state && _fontID == other._fontID && _fillID == other._fillID && _borderID == other._borderID && other._name == _name && _numberFormatID == other._numberFormatID && _xfId == other._xfId && _alignment.Equals(ref other._alignment) && _protection.Equals(other._protection) && (_extended != null && other._extended != null && _extended.Equals(other._extended) || _extended == null && other._extended == null);
			}
			return _applyment == other._applyment && _state == other._state && _fontID == other._fontID && _fillID == other._fillID && _borderID == other._borderID && other._name == null && _numberFormatID == other._numberFormatID && _xfId == other._xfId && _alignment.Equals(ref other._alignment) && _protection.Equals(other._protection) && (_extended != null && other._extended != null && _extended.Equals(other._extended) || _extended == null && other._extended == null);
		}


		/// <summary>
		/// Same comparison as the public Equals, but takes the other style by reference so the
		/// struct is not copied for the call.
		/// </summary>
		internal bool Equals(ref StyleData other)
		{
			if (_name != null)
			{
				return _applyment == other._applyment && _state == other._state && _fontID == other._fontID && _fillID == other._fillID && _borderID == other._borderID && other._name == _name && _numberFormatID == other._numberFormatID && _xfId == other._xfId && _alignment.Equals(ref other._alignment) && _protection.Equals(other._protection) && (_extended != null && other._extended != null && _extended.Equals(other._extended) || _extended == null && other._extended == null);
			}
			return _applyment == other._applyment && _state == other._state && _fontID == other._fontID && _fillID == other._fillID && _borderID == other._borderID && other._name == null && _numberFormatID == other._numberFormatID && _xfId == other._xfId && _alignment.Equals(ref other._alignment) && _protection.Equals(other._protection) && (_extended != null && other._extended != null && _extended.Equals(other._extended) || _extended == null && other._extended == null);
		}


		/// <summary>
		/// Unnamed styles hash their IDs, protection flags, applyment and alignment flags by
		/// repeatedly xoring a field in and multiplying by a constant. Named styles hash only
		/// _state and the name, so styles equal under Equals, which also compares the name, still
		/// give the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			if (_name == null)
			{
				return (((((((((-2128831035 ^ _xfId) * 16777619 ^ _fillID) * 16777619 ^ _fontID) * 16777619 ^ _borderID) * 16777619 ^ _numberFormatID) * 16777619 ^ _xfId) * 16777619 ^ (byte)_protection._flags) * 16777619 ^ (byte)_applyment) * 16777619 ^ (short)_alignment._flags) * 16777619;
			}
			return GrapeCity.CalcEngine.MathOptimizer.Combine((int)_state, _name.GetHashCode());
		}



		/// <summary>
		/// Adds the flag for each category that is not yet flagged but differs from the parent's
		/// value, and returns true only if some flag was added. With All set it returns false and
		/// changes nothing. Example: applyment Font, font 3, parent font 5, border equal: Font is
		/// already set, so nothing changes and the result is false.
		/// </summary>
		internal bool UpdateApplymentAfterImport(ref StyleData parrent)
		{
			bool flag = false;
			switch (_applyment)
			{
			// With no flags yet, every category is compared against the parent.
			case StyleFormatApplyment.None:
				if (!_alignment.Equals(ref parrent._alignment))
				{
					_applyment |= StyleFormatApplyment.Alignment;
					flag = true;
				}
				if (_borderID != parrent._borderID)
				{
					_applyment |= StyleFormatApplyment.Border;
					flag = true;
				}
				if (_fontID != parrent._fontID)
				{
					_applyment |= StyleFormatApplyment.Font;
					flag = true;
				}
				if (_fillID != parrent._fillID)
				{
					_applyment |= StyleFormatApplyment.Fill;
					flag = true;
				}
				if (_numberFormatID != parrent._numberFormatID)
				{
					_applyment |= StyleFormatApplyment.NumberFormat;
					flag = true;
				}
				if (!_protection.Equals(parrent._protection))
				{
					_applyment |= StyleFormatApplyment.Protection;
					flag = true;
				}
				break;
			case StyleFormatApplyment.All:
				return false;
			default:
			{
				// The flags are captured before the checks, so flags added here do not affect the
				// later tests.
				StyleFormatApplyment flags = _applyment;
				if ((flags & StyleFormatApplyment.Alignment) == 0 && !_alignment.Equals(parrent._alignment))
				{
					_applyment |= StyleFormatApplyment.Alignment;
					flag = true;
				}
				if ((flags & StyleFormatApplyment.Border) == 0 && _borderID != parrent._borderID)
				{
					_applyment |= StyleFormatApplyment.Border;
					flag = true;
				}
				if ((flags & StyleFormatApplyment.Font) == 0 && _fontID != parrent._fontID)
				{
					_applyment |= StyleFormatApplyment.Font;
					flag = true;
				}
				if ((flags & StyleFormatApplyment.Fill) == 0 && _fillID != parrent._fillID)
				{
					_applyment |= StyleFormatApplyment.Fill;
					flag = true;
				}
				if ((flags & StyleFormatApplyment.NumberFormat) == 0 && _numberFormatID != parrent._numberFormatID)
				{
					_applyment |= StyleFormatApplyment.NumberFormat;
					flag = true;
				}
				if ((flags & StyleFormatApplyment.Protection) == 0 && !_protection.Equals(parrent._protection))
				{
					_applyment |= StyleFormatApplyment.Protection;
					flag = true;
				}
				break;
			}
			}
			return flag;
		}


		/// <summary>
		/// For each category this style does not apply: if the parent applies it, the parent's
		/// value is copied in; otherwise a value that differs from the parent's marks the category
		/// as this style's own. Returns false only when All is already set.
		/// </summary>
		internal bool UpdateFromParrent(ref StyleData parrent)
		{
			StyleFormatApplyment flags = _applyment;
			switch (_applyment)
			{
			case StyleFormatApplyment.None:
				if ((parrent._applyment & StyleFormatApplyment.Alignment) != StyleFormatApplyment.None)
				{
					_alignment = parrent._alignment;
				}
				else if (!_alignment.Equals(ref parrent._alignment))
				{
					_applyment |= StyleFormatApplyment.Alignment;
				}
				if ((parrent._applyment & StyleFormatApplyment.Border) != StyleFormatApplyment.None)
				{
					_borderID = parrent._borderID;
				}
				else if (_borderID != parrent._borderID)
				{
					_applyment |= StyleFormatApplyment.Border;
				}
				if ((parrent._applyment & StyleFormatApplyment.Font) != StyleFormatApplyment.None)
				{
					_fontID = parrent._fontID;
				}
				else if (_fontID != parrent._fontID)
				{
					_applyment |= StyleFormatApplyment.Font;
				}
				if ((parrent._applyment & StyleFormatApplyment.Fill) != StyleFormatApplyment.None)
				{
					_fillID = parrent._fillID;
				}
				else if (_fillID != parrent._fillID)
				{
					_applyment |= StyleFormatApplyment.Fill;
				}
				if ((parrent._applyment & StyleFormatApplyment.NumberFormat) != StyleFormatApplyment.None)
				{
					_numberFormatID = parrent._numberFormatID;
				}
				else if (_numberFormatID != parrent._numberFormatID)
				{
					_applyment |= StyleFormatApplyment.NumberFormat;
				}
				if ((parrent._applyment & StyleFormatApplyment.Protection) != StyleFormatApplyment.None)
				{
					_protection = parrent._protection;
				}
				else if (!_protection.Equals(parrent._protection))
				{
					_applyment |= StyleFormatApplyment.Protection;
				}
				break;
			case StyleFormatApplyment.All:
				return false;
			default:
				// A category already applied here skips the copy and falls to the difference test,
				// which only re-sets a flag that is already set.
				if ((flags & StyleFormatApplyment.Alignment) == 0 && (parrent._applyment & StyleFormatApplyment.Alignment) != 0)
				{
					_alignment = parrent._alignment;
				}
				else if (!_alignment.Equals(parrent._alignment))
				{
					_applyment |= StyleFormatApplyment.Alignment;
				}
				if ((flags & StyleFormatApplyment.Border) == 0 && (parrent._applyment & StyleFormatApplyment.Border) != 0)
				{
					_borderID = parrent._borderID;
				}
				else if (_borderID != parrent._borderID)
				{
					_applyment |= StyleFormatApplyment.Border;
				}
				if ((flags & StyleFormatApplyment.Font) == 0 && (parrent._applyment & StyleFormatApplyment.Font) != 0)
				{
					_fontID = parrent._fontID;
				}
				else if (_fontID != parrent._fontID)
				{
					_applyment |= StyleFormatApplyment.Font;
				}
				if ((flags & StyleFormatApplyment.Fill) == 0 && (parrent._applyment & StyleFormatApplyment.Fill) != 0)
				{
					_fillID = parrent._fillID;
				}
				else if (_fillID != parrent._fillID)
				{
					_applyment |= StyleFormatApplyment.Fill;
				}
				if ((flags & StyleFormatApplyment.NumberFormat) == 0 && (parrent._applyment & StyleFormatApplyment.NumberFormat) != 0)
				{
					_numberFormatID = parrent._numberFormatID;
				}
				else if (_numberFormatID != parrent._numberFormatID)
				{
					_applyment |= StyleFormatApplyment.NumberFormat;
				}
				if ((flags & StyleFormatApplyment.Protection) == 0 && (parrent._applyment & StyleFormatApplyment.Protection) != 0)
				{
					_protection = parrent._protection;
				}
				else if (!_protection.Equals(parrent._protection))
				{
					_applyment |= StyleFormatApplyment.Protection;
				}
				break;
			}
			return true;
		}


		/// <summary>
		/// Categories this style does not apply and whose value equals the parent's are reset to
		/// normalNamedStyleData's value; a differing value instead marks the category as applied.
		/// Applied categories are left alone. Returns false, with no change, only when All is set.
		/// </summary>
		internal bool RemoveFromParrent(ref StyleData parrent, ref StyleData normalNamedStyleData)
		{
			StyleFormatApplyment flags = _applyment;
			if (flags == StyleFormatApplyment.All)
			{
				return false;
			}
			if ((flags & StyleFormatApplyment.Alignment) == 0)
			{
				if (_alignment.Equals(parrent._alignment))
				{
					_alignment = normalNamedStyleData._alignment;
				}
				else
				{
					flags |= StyleFormatApplyment.Alignment;
				}
			}
			if ((flags & StyleFormatApplyment.Border) == 0)
			{
				if (_borderID == parrent._borderID)
				{
					_borderID = normalNamedStyleData._borderID;
				}
				else
				{
					flags |= StyleFormatApplyment.Border;
				}
			}
			if ((flags & StyleFormatApplyment.Font) == 0)
			{
				if (_fontID == parrent._fontID)
				{
					_fontID = normalNamedStyleData._fontID;
				}
				else
				{
					flags |= StyleFormatApplyment.Font;
				}
			}
			if ((flags & StyleFormatApplyment.Fill) == 0)
			{
				if (_fillID == parrent._fillID)
				{
					_fillID = normalNamedStyleData._fillID;
				}
				else
				{
					flags |= StyleFormatApplyment.Fill;
				}
			}
			if ((flags & StyleFormatApplyment.NumberFormat) == 0)
			{
				if (_numberFormatID == parrent._numberFormatID)
				{
					_numberFormatID = normalNamedStyleData._numberFormatID;
				}
				else
				{
					flags |= StyleFormatApplyment.NumberFormat;
				}
			}
			if ((flags & StyleFormatApplyment.Protection) == 0)
			{
				if (_protection.Equals(parrent._protection))
				{
					_protection = normalNamedStyleData._protection;
				}
				else
				{
					flags |= StyleFormatApplyment.Protection;
				}
			}
			// The flags are accumulated in a local and written back once, so every test above sees
			// only the flags set before the call or by earlier categories.
			_applyment = flags;
			return true;
		}



        /// <summary>
        /// Leaves set only the categories that are applied and differ from the normal style.
        /// Unapplied categories are cleared to UNSET_ID or the empty value. Applied ones equal to
        /// the normal style are cleared as well and lose their flag. Example: Border applied,
        /// border 2, normal border 2: _borderID becomes UNSET_ID and the Border flag is dropped.
        /// </summary>
        internal void ResetBaseOnApplyment(ref StyleData normalStyleData)
        {
			StyleFormatApplyment applyment = _applyment;
			if ((applyment & StyleFormatApplyment.Alignment) == 0)
			{
				_alignment = Alignment.EmptyInternal;
			}
			else if (_alignment.Equals(ref normalStyleData._alignment))
			{
				_alignment = Alignment.EmptyInternal;
				applyment &= ~StyleFormatApplyment.Alignment;
			}
			if ((applyment & StyleFormatApplyment.Border) == 0)
			{
				_borderID = UNSET_ID;
			}
			else if (_borderID == normalStyleData._borderID)
			{
				_borderID = UNSET_ID;
				applyment &= ~StyleFormatApplyment.Border;
			}
			if ((applyment & StyleFormatApplyment.Fill) == 0)
			{
				_fillID = UNSET_ID;
			}
			else if (_fillID == normalStyleData._fillID)
			{
				_fillID = UNSET_ID;
				applyment &= ~StyleFormatApplyment.Fill;
			}
			if ((applyment & StyleFormatApplyment.Font) == 0)
			{
				_fontID = UNSET_ID;
			}
			else if (_fontID == normalStyleData._fontID)
			{
				_fontID = UNSET_ID;
				applyment &= ~StyleFormatApplyment.Font;
			}
			if ((applyment & StyleFormatApplyment.NumberFormat) == 0)
			{
				_numberFormatID = UNSET_ID;
			}
			else if (_numberFormatID == normalStyleData._numberFormatID)
			{
				_numberFormatID = UNSET_ID;
				applyment &= ~StyleFormatApplyment.NumberFormat;
			}
			if ((applyment & StyleFormatApplyment.Protection) == 0)
			{
				_protection = CellProtection.EmptyInternal;
			}
			else if (_protection.Equals(normalStyleData._protection))
			{
				_protection = CellProtection.EmptyInternal;
				applyment &= ~StyleFormatApplyment.Protection;
			}
			_applyment = applyment;
		}


		/// <summary>
		/// Makes each category flag match whether its member is set: a set ID, non-empty alignment
		/// or protection, or non-null extended data turns the flag on, otherwise off. Bits outside
		/// these categories keep their value.
		/// </summary>
		internal void UpdateApplymentBaseOnMembers()
		{
			StyleFormatApplyment flags = _applyment;
			if (_fillID == UNSET_ID)
			{
				flags &= ~StyleFormatApplyment.Fill;
			}
			else
			{
				flags |= StyleFormatApplyment.Fill;
			}
			if (_fontID == UNSET_ID)
			{
				flags &= ~StyleFormatApplyment.Font;
			}
			else
			{
				flags |= StyleFormatApplyment.Font;
			}
			if (_borderID == UNSET_ID)
			{
				flags &= ~StyleFormatApplyment.Border;
			}
			else
			{
				flags |= StyleFormatApplyment.Border;
			}
			if (_numberFormatID == UNSET_ID)
			{
				flags &= ~StyleFormatApplyment.NumberFormat;
			}
			else
			{
				flags |= StyleFormatApplyment.NumberFormat;
			}
			if (_alignment.IsEmpty())
			{
				flags &= ~StyleFormatApplyment.Alignment;
			}
			else
			{
				flags |= StyleFormatApplyment.Alignment;
			}
			if (_protection.IsEmpty())
			{
				flags &= ~StyleFormatApplyment.Protection;
			}
			else
			{
				flags |= StyleFormatApplyment.Protection;
			}
			if (_extended == null)
			{
				flags &= ~StyleFormatApplyment.Extended;
			}
			else
			{
				flags |= StyleFormatApplyment.Extended;
			}
			_applyment = flags;
		}


		/// <summary>
		/// Computes the same flags as UpdateApplymentBaseOnMembers but returns them without
		/// storing.
		/// </summary>
		internal StyleFormatApplyment GetApplymentBaseOnMembers()
		{
			StyleFormatApplyment result = _applyment;
			if (_fillID == UNSET_ID)
			{
				result &= ~StyleFormatApplyment.Fill;
			}
			else
			{
				result |= StyleFormatApplyment.Fill;
			}
			if (_fontID == UNSET_ID)
			{
				result &= ~StyleFormatApplyment.Font;
			}
			else
			{
				result |= StyleFormatApplyment.Font;
			}
			if (_borderID == UNSET_ID)
			{
				result &= ~StyleFormatApplyment.Border;
			}
			else
			{
				result |= StyleFormatApplyment.Border;
			}
			if (_numberFormatID == UNSET_ID)
			{
				result &= ~StyleFormatApplyment.NumberFormat;
			}
			else
			{
				result |= StyleFormatApplyment.NumberFormat;
			}
			if (_alignment.IsEmpty())
			{
				result &= ~StyleFormatApplyment.Alignment;
			}
			else
			{
				result |= StyleFormatApplyment.Alignment;
			}
			if (_protection.IsEmpty())
			{
				result &= ~StyleFormatApplyment.Protection;
			}
			else
			{
				result |= StyleFormatApplyment.Protection;
			}
			if (_extended == null)
			{
				result &= ~StyleFormatApplyment.Extended;
			}
			else
			{
				result |= StyleFormatApplyment.Extended;
			}
			return result;
		}



        /// <summary>
        /// Only clears flags, for categories whose value equals the parent's; member values and
        /// differing categories stay as they are.
        /// </summary>
        internal void ResetApplyment(ref StyleData parentStyleData)
        {
			StyleFormatApplyment applyment = _applyment;
			if (_borderID == parentStyleData._borderID)
			{
				applyment &= ~StyleFormatApplyment.Border;
			}
			if (_fillID == parentStyleData._fillID)
			{
				applyment &= ~StyleFormatApplyment.Fill;
			}
			if (_fontID == parentStyleData._fontID)
			{
				applyment &= ~StyleFormatApplyment.Font;
			}
			if (_numberFormatID == parentStyleData._numberFormatID)
			{
				applyment &= ~StyleFormatApplyment.NumberFormat;
			}
			if (_alignment.Equals(ref parentStyleData._alignment))
			{
				applyment &= ~StyleFormatApplyment.Alignment;
			}
			if (_protection.Equals(parentStyleData._protection))
			{
				applyment &= ~StyleFormatApplyment.Protection;
			}
			_applyment = applyment;
		}


		/// <summary>
		/// Fills only this style's unset slots from other, so this side wins where both are set.
		/// Example: fill 3 here and 5 in other keeps 3, while Composite would give 5. Alignment and
		/// protection that are set on both sides are combined by their own Merge.
		/// </summary>
		public void Merge(ref StyleData other)
		{
			if (_fillID == UNSET_ID)
			{
				_fillID = other._fillID;
			}
			if (_borderID == UNSET_ID)
			{
				_borderID = other._borderID;
			}
			if (_fontID == UNSET_ID)
			{
				_fontID = other._fontID;
			}
			if (_numberFormatID == UNSET_ID)
			{
				_numberFormatID = other._numberFormatID;
			}
			if (!other._alignment.IsEmpty())
			{
				if (_alignment.IsEmpty())
				{
					_alignment = other._alignment;
				}
				else
				{
					_alignment.Merge(ref other._alignment);
				}
			}
			if (!other._protection.IsEmpty())
			{
				if (_protection.IsEmpty())
				{
					_protection = other._protection;
				}
				else
				{
					_protection.Merge(ref other._protection);
				}
			}
			if (other._extended != null)
			{
				if (_extended == null)
				{
					if (other._extended.IsReusable)
					{
						_extended = other._extended;
					}
					else
					{
						_extended = other._extended.Clone();
					}
				}
				else
				{
					_extended.Merge(other._extended);
				}
			}
		}


		/// <summary>
		/// Applies this style to childStyle. With applyNewStyle, the child first loses every flag
		/// this style sets, then gets this style's value for each category this style applies. For
		/// a category this style does not apply, the child flags it as its own unless both IDs are
		/// 0. Without applyNewStyle, only the child's unset IDs are filled, and this style's flag
		/// is carried over when the copied ID is not 0.
		/// </summary>
		internal void ApplyTo(ref StyleData childStyle, bool applyNewStyle)
		{
			StyleFormatApplyment parentApplyment = childStyle._applyment;
			StyleFormatApplyment applymentFlags = _applyment;
			if (applyNewStyle)
			{
				// The complement is taken on the low byte, so the mask only reaches the first
				// eight flag bits.
				parentApplyment &= (StyleFormatApplyment)(byte)~(byte)applymentFlags;
			}
			int num = _fillID;
			if (num != UNSET_ID)
			{
				if (applyNewStyle)
				{
					if ((applymentFlags & StyleFormatApplyment.Fill) != 0)
					{
						childStyle._fillID = num;
					}
					else if (childStyle._fillID != 0 || num != childStyle._fillID)
					{
						parentApplyment |= StyleFormatApplyment.Fill;
					}
				}
				else if (childStyle._fillID == UNSET_ID)
				{
					childStyle._fillID = num;
					if (num != 0)
					{
						parentApplyment |= applymentFlags & StyleFormatApplyment.Fill;
					}
				}
			}
			if (_fontID != UNSET_ID)
			{
				if (applyNewStyle)
				{
					if ((applymentFlags & StyleFormatApplyment.Font) != 0)
					{
						childStyle._fontID = _fontID;
					}
					else if (childStyle._fontID != 0 || _fontID != childStyle._fontID)
					{
						parentApplyment |= StyleFormatApplyment.Font;
					}
				}
				else if (childStyle._fontID == UNSET_ID)
				{
					childStyle._fontID = _fontID;
					if (_fontID != 0)
					{
						parentApplyment |= applymentFlags & StyleFormatApplyment.Font;
					}
				}
			}
			if (_borderID != UNSET_ID)
			{
				if (applyNewStyle)
				{
					if ((applymentFlags & StyleFormatApplyment.Border) != 0)
					{
						childStyle._borderID = _borderID;
					}
					else if (childStyle._borderID != 0 || _borderID != childStyle._borderID)
					{
						parentApplyment |= StyleFormatApplyment.Border;
					}
				}
				else if (childStyle._borderID == UNSET_ID)
				{
					childStyle._borderID = _borderID;
					if (_borderID != 0)
					{
						parentApplyment |= applymentFlags & StyleFormatApplyment.Border;
					}
				}
			}
			if (_numberFormatID != UNSET_ID)
			{
				if (applyNewStyle)
				{
					if ((applymentFlags & StyleFormatApplyment.NumberFormat) != 0)
					{
						childStyle._numberFormatID = _numberFormatID;
					}
					else if (childStyle._numberFormatID != 0 || _numberFormatID != childStyle._numberFormatID)
					{
						parentApplyment |= StyleFormatApplyment.NumberFormat;
					}
				}
				else if (childStyle._numberFormatID == UNSET_ID)
				{
					childStyle._numberFormatID = _numberFormatID;
					if (_numberFormatID != 0)
					{
						parentApplyment |= applymentFlags & StyleFormatApplyment.NumberFormat;
					}
				}
			}
			if (applyNewStyle)
			{
				if ((applymentFlags & StyleFormatApplyment.Alignment) != 0)
				{
					childStyle._alignment = _alignment;
				}
				else if (!childStyle._alignment.Equals(ref Alignment.ImportEmpty) || !childStyle._alignment.Equals(ref _alignment))
				{
					parentApplyment |= StyleFormatApplyment.Alignment;
				}
				if ((applymentFlags & StyleFormatApplyment.Protection) != 0)
				{
					childStyle._protection = _protection;
				}
				else if (!childStyle._protection.Equals(CellProtection.ImportEmpty) || !childStyle._protection.Equals(_protection))
				{
					parentApplyment |= StyleFormatApplyment.Protection;
				}
			}
			else
			{
				// An empty child alignment is replaced with this style's, and all its attribute
				// flags are marked set so it no longer reads as empty.
				if (childStyle._alignment.IsEmpty())
				{
					childStyle._alignment = _alignment;
					childStyle._alignment._flags = AlignmentAttributes.All;
				}
				if (childStyle._protection.IsEmpty())
				{
					childStyle._protection = _protection;
					childStyle._protection._flags = CellProtectionAttributes.All;
				}
			}
			childStyle._applyment = parentApplyment;
		}

		/// <summary>
		/// Copies each category this style applies and has set onto the child, and ORs this style's
		/// flags into the child's. Child flags are never cleared.
		/// </summary>
		internal void ApplyTo(ref StyleData childStyle)
		{
			StyleFormatApplyment applyment = _applyment;
			if (_fillID != UNSET_ID && (applyment & StyleFormatApplyment.Fill) != 0)
			{
				childStyle._fillID = _fillID;
			}
			if (_fontID != UNSET_ID && (applyment & StyleFormatApplyment.Font) != 0)
			{
				childStyle._fontID = _fontID;
			}
			if (_borderID != UNSET_ID && (applyment & StyleFormatApplyment.Border) != 0)
			{
				childStyle._borderID = _borderID;
			}
			if (_numberFormatID != UNSET_ID && (applyment & StyleFormatApplyment.NumberFormat) != 0)
			{
				childStyle._numberFormatID = _numberFormatID;
			}
			if ((applyment & StyleFormatApplyment.Alignment) != 0)
			{
				childStyle._alignment = _alignment;
			}
			if ((applyment & StyleFormatApplyment.Protection) != 0)
			{
				childStyle._protection = _protection;
			}
			childStyle._applyment |= applyment;
		}

		/// <summary>
		/// Layers other over this style: every ID, alignment, protection or extended value other
		/// sets replaces or is combined into this one. Applyment, name, state and _xfId are not
		/// touched.
		/// </summary>
		public void Composite(ref StyleData other)
		{
			if (other._fillID != UNSET_ID)
			{
				_fillID = other._fillID;
			}
			if (other._fontID != UNSET_ID)
			{
				_fontID = other._fontID;
			}
			if (other._borderID != UNSET_ID)
			{
				_borderID = other._borderID;
			}
			if (other._numberFormatID != UNSET_ID)
			{
				_numberFormatID = other._numberFormatID;
			}
			if (!other._alignment.IsEmpty())
			{
				if (_alignment.IsEmpty())
				{
					_alignment = other._alignment;
				}
				else
				{
					_alignment.Composite(ref other._alignment);
				}
			}
			if (!other._protection.IsEmpty())
			{
				if (_protection.IsEmpty())
				{
					_protection = other._protection;
				}
				else
				{
					_protection.Composite(ref other._protection);
				}
			}
			if (other._extended == null)
			{
				return;
			}
			if (_extended == null)
			{
				if (other._extended.IsReusable)
				{
					_extended = other._extended;
				}
				else
				{
					_extended = other._extended.Clone();
				}
			}
			else
			{
				_extended.Composite(other._extended);
			}
		}


		/// <summary>
		/// Like Composite, but each category other supplies also takes other's flag for that
		/// category, set or cleared. Categories other leaves unset keep this style's flag, and the
		/// Extended flag is not changed.
		/// </summary>
		public void CompositeAutoTableStyle(ref StyleData other)
		{
			StyleFormatApplyment otherApplyment = other._applyment;
			StyleFormatApplyment applyment = _applyment;
			if (other._fillID != UNSET_ID)
			{
				_fillID = other._fillID;
				if ((otherApplyment & StyleFormatApplyment.Fill) != 0)
				{
					applyment |= StyleFormatApplyment.Fill;
				}
				else
				{
					applyment &= ~StyleFormatApplyment.Fill;
				}
			}
			if (other._fontID != UNSET_ID)
			{
				_fontID = other._fontID;
				if ((otherApplyment & StyleFormatApplyment.Font) != 0)
				{
					applyment |= StyleFormatApplyment.Font;
				}
				else
				{
					applyment &= ~StyleFormatApplyment.Font;
				}
			}
			if (other._borderID != UNSET_ID)
			{
				_borderID = other._borderID;
				if ((otherApplyment & StyleFormatApplyment.Border) != 0)
				{
					applyment |= StyleFormatApplyment.Border;
				}
				else
				{
					applyment &= ~StyleFormatApplyment.Border;
				}
			}
			if (other._numberFormatID != UNSET_ID)
			{
				_numberFormatID = other._numberFormatID;
				if ((otherApplyment & StyleFormatApplyment.NumberFormat) != 0)
				{
					applyment |= StyleFormatApplyment.NumberFormat;
				}
				else
				{
					applyment &= ~StyleFormatApplyment.NumberFormat;
				}
			}
			if (!other._alignment.IsEmpty())
			{
				if (_alignment.IsEmpty())
				{
					_alignment = other._alignment;
				}
				else
				{
					_alignment.Composite(ref other._alignment);
				}
				if ((otherApplyment & StyleFormatApplyment.Alignment) != 0)
				{
					applyment |= StyleFormatApplyment.Alignment;
				}
				else
				{
					applyment &= ~StyleFormatApplyment.Alignment;
				}
			}
			if (!other._protection.IsEmpty())
			{
				if (_protection.IsEmpty())
				{
					_protection = other._protection;
				}
				else
				{
					_protection.Composite(ref other._protection);
				}
				if ((otherApplyment & StyleFormatApplyment.Protection) != 0)
				{
					applyment |= StyleFormatApplyment.Protection;
				}
				else
				{
					applyment &= ~StyleFormatApplyment.Protection;
				}
			}
			if (other._extended != null)
			{
				if (_extended == null)
				{
					if (other._extended.IsReusable)
					{
						_extended = other._extended;
					}
					else
					{
						_extended = other._extended.Clone();
					}
				}
				else
				{
					_extended.Composite(other._extended);
				}
			}
			_applyment = applyment;
		}


		/// <summary>
		/// other is a copy, so Composite on it does not change the caller's value. The result is
		/// true when layering this over other yields exactly this style, so any member other sets
		/// that this leaves unset, or a differing name, state, applyment or _xfId, makes it false.
		/// </summary>
		internal bool IsOverrideSetting(StyleData other)
		{
			other.Composite(ref this);
			return Equals(ref other);
		}


		/// <summary>
		/// Keeps only what matches otherStyleData: differing border, fill and number format IDs
		/// become UNSET_ID, and alignment, protection and extended data are reduced by their own
		/// RemoveDifferentData.
		/// </summary>
		internal void RemoveDifferentData(ref StyleData otherStyleData)
		{
			if (!_alignment.IsEmpty())
			{
				_alignment.RemoveDifferentData(ref otherStyleData._alignment);
			}
			if (_borderID != otherStyleData._borderID)
			{
				_borderID = UNSET_ID;
			}
			if (_fillID != otherStyleData._fillID)
			{
				_fillID = UNSET_ID;
			}
			if (_numberFormatID != otherStyleData._numberFormatID)
			{
				_numberFormatID = UNSET_ID;
			}
			if (!_protection.IsEmpty())
			{
				_protection.RemoveDifferentData(ref otherStyleData._protection);
			}
			if (_extended != null)
			{
				_extended = _extended.RemoveDifferentData(otherStyleData._extended);
			}
			else if (otherStyleData._extended != null)
			{
				_extended = otherStyleData._extended.RemoveDifferentData(null);
			}
		}


		/// <summary>
		/// Clears values that add nothing over the normal style. A border or fill of 0 is always
		/// cleared. A border equal to the normal one is cleared only when Border is not applied,
		/// and fill, font and number format are cleared whenever they equal the normal ones.
		/// </summary>
		internal void RemoveSimilarData(ref StyleData normalStyleData)
        {
			if (!_alignment.IsEmpty() && _alignment.Equals(ref normalStyleData._alignment))
			{
				_alignment = Alignment.EmptyInternal;
			}
			if (_borderID == 0 || (_borderID == normalStyleData._borderID && (_applyment & StyleFormatApplyment.Border) == 0))
			{
				_borderID = UNSET_ID;
			}
			if (_fillID == 0 || _fillID == normalStyleData._fillID)
			{
				_fillID = UNSET_ID;
			}
			if (_fontID == normalStyleData._fontID)
			{
				_fontID = UNSET_ID;
			}
			if (_numberFormatID == normalStyleData._numberFormatID)
			{
				_numberFormatID = UNSET_ID;
			}
			if (!_protection.IsEmpty() && _protection.Equals(normalStyleData._protection))
			{
				_protection = CellProtection.EmptyInternal;
			}
		}


        /// <summary>
        /// Applies only the border rule of RemoveSimilarData.
        /// </summary>
        internal void RemoveSimilarBorder(ref StyleData normalStyleData)
        {
			if (_borderID == 0 || (_borderID == normalStyleData._borderID && (_applyment & StyleFormatApplyment.Border) == 0))
			{
				_borderID = UNSET_ID;
			}
        }


		/// <summary>
		/// The flags of this style and parentNameStyle are joined, so a category applied by either
		/// one is kept unless it matches the normal named style. A value is cleared when it is set
		/// and equals the normal named style's, or when neither style applies it and it equals the
		/// parent's. Each clear also resets parentNameStyle's value to normalStyleData's, which
		/// changes the caller's parent.
		/// </summary>
		internal void RemoveSimilarData(ref StyleData parentNameStyle, ref StyleData normalNamdedStyleData, ref StyleData normalStyleData)
		{
			StyleFormatApplyment applyment = _applyment | parentNameStyle._applyment;
			if ((!_alignment.IsEmpty() && _alignment.Equals(ref normalNamdedStyleData._alignment)) || ((applyment & StyleFormatApplyment.Alignment) == 0 && _alignment.Equals(ref parentNameStyle._alignment)))
			{
				_alignment = Alignment.EmptyInternal;
				parentNameStyle._alignment = normalStyleData._alignment;
			}
			if ((_borderID == normalNamdedStyleData._borderID && _borderID != UNSET_ID) || ((applyment & StyleFormatApplyment.Border) == 0 && _borderID == parentNameStyle._borderID))
			{
				_borderID = UNSET_ID;
				parentNameStyle._borderID = normalStyleData._borderID;
			}
			if ((_fillID == normalNamdedStyleData._fillID && _fillID != UNSET_ID) || ((applyment & StyleFormatApplyment.Fill) == 0 && _fillID == parentNameStyle._fillID))
			{
				_fillID = UNSET_ID;
				parentNameStyle._fillID = normalStyleData._fillID;
			}
			if ((_fontID == normalNamdedStyleData._fontID && _fontID != UNSET_ID) || ((applyment & StyleFormatApplyment.Font) == 0 && _fontID == parentNameStyle._fontID))
			{
				_fontID = UNSET_ID;
				parentNameStyle._fontID = normalStyleData._fontID;
			}
			if ((_numberFormatID == normalNamdedStyleData._numberFormatID && _numberFormatID != UNSET_ID) || ((applyment & StyleFormatApplyment.NumberFormat) == 0 && _numberFormatID == parentNameStyle._numberFormatID))
			{
				_numberFormatID = UNSET_ID;
				parentNameStyle._numberFormatID = normalStyleData._numberFormatID;
			}
			if ((!_protection.IsEmpty() && _protection.Equals(normalNamdedStyleData._protection)) || ((applyment & StyleFormatApplyment.Protection) == 0 && _protection.Equals(parentNameStyle._protection)))
			{
				parentNameStyle._protection = normalStyleData._protection;
				_protection = CellProtection.EmptyInternal;
			}
		}


		/// <summary>
		/// Applies only the border rule of the three-argument RemoveSimilarData.
		/// </summary>
		internal void RemoveSimilarBorder(ref StyleData parentNameStyle, ref StyleData normalNamdedStyleData, ref StyleData normalStyleData)
		{
			StyleFormatApplyment applyment = _applyment | parentNameStyle._applyment;
			if ((_borderID == normalNamdedStyleData._borderID && _borderID != UNSET_ID) || ((applyment & StyleFormatApplyment.Border) == 0 && _borderID == parentNameStyle._borderID))
			{
				_borderID = UNSET_ID;
				parentNameStyle._borderID = normalStyleData._borderID;
			}
		}



        /// <summary>
        /// Every category left empty or UNSET_ID takes the parent's value, and alignment, border,
        /// fill, font and protection are flagged as applied when filled this way.
        /// </summary>
        internal void Normalize(ref StyleData parentStyleData)
        {
			if (_alignment.IsEmpty())
			{
				_alignment = parentStyleData._alignment;
				_applyment |= StyleFormatApplyment.Alignment;
			}
			if (_borderID == UNSET_ID)
			{
				_borderID = parentStyleData._borderID;
				_applyment |= StyleFormatApplyment.Border;
			}
			if (_fillID == UNSET_ID)
			{
				_fillID = parentStyleData._fillID;
				_applyment |= StyleFormatApplyment.Fill;
			}
			if (_fontID == UNSET_ID)
			{
				_fontID = parentStyleData._fontID;
				_applyment |= StyleFormatApplyment.Font;
			}
			if (_numberFormatID == UNSET_ID)
			{
				_numberFormatID = parentStyleData._numberFormatID;
			}
			if (_protection.IsEmpty())
			{
				_protection = parentStyleData._protection;
				_applyment |= StyleFormatApplyment.Protection;
			}
		}




        /// <summary>
        /// Reads the fill for _fillID from the storage. Solid swaps the pattern and background
        /// colours. Automatic becomes Solid: when one colour is empty, the other is moved into the
        /// opposite slot and the empty side gets a fixed indexed colour; when both are set they are
        /// swapped. Any other pattern type returns with _fillID unchanged.
        /// </summary>
        internal void SwapColorIfNeed(FillStorage fills)
        {
			if (_fillID != UNSET_ID)
			{
				Fill fill = fills.Get(_fillID);
				switch (fill._patternType)
				{
				case PatternType.Solid:
				{
					Color patternColor = fill._patternColor;
					fill._patternColor = fill._backgroundColor;
					fill._backgroundColor = patternColor;
					break;
				}
				case PatternType.Automatic:
				{
					fill._patternType = PatternType.Solid;
					Color patternColor = fill._patternColor;
					if (patternColor.IsEmpty())
					{
						fill._patternColor = fill._backgroundColor;
						fill._backgroundColor = Color.FromIndexedColorInternal(64, 0.0);
					}
					else if (fill._backgroundColor.IsEmpty())
					{
						fill._patternColor = Color.FromIndexedColorInternal(65, 0.0);
						fill._backgroundColor = patternColor;
					}
					else
					{
						fill._patternColor = fill._backgroundColor;
						fill._backgroundColor = patternColor;
					}
					break;
				}
				default:
					return;
				}
				// The changed fill goes back through Intern, and _fillID takes the ID it returns.
				_fillID = fills.Intern(fill);
			}
		}


		/// <summary>
		/// Reads the fields in the record's order: five 16-bit values (parent xf, number format,
		/// font, fill, border), rotation and indent bytes, a 16-bit bit field, then one applyment
		/// byte. Calls must follow this order because each read advances the record.
		/// </summary>
		internal void ImportBiff12(IO.Biff12.Biff12RecordVisitor record)
		{
			ushort num = record.ReadUInt16();
			_xfId = ((num == 65535) ? 0 : num);
			_numberFormatID = record.ReadUInt16();
			_fontID = record.ReadUInt16();
			_fillID = record.ReadUInt16();
			_borderID = record.ReadUInt16();
			byte b = record.ReadByte();
			// 255 becomes sbyte.MinValue, values up to 90 are kept, and larger values map to 90 -
			// b, so 135 becomes -45.
			_alignment._textRotation = ((b == byte.MaxValue) ? sbyte.MinValue : ((sbyte)((b <= 90) ? b : (90 - b))));
			_alignment._indent = record.ReadByte();
			// Bits 0 to 2 give horizontal alignment, bits 3 to 5 vertical, bits 6 to 8 the wrap,
			// justify-last-line and shrink flags, bits 10 and 11 reading order, bits 12 and 13 the
			// protection flags and bits 14 and 15 the state. Example: 73 gives horizontal 1,
			// vertical 1 and wrap on.
			ushort num2 = record.ReadUInt16();
			_alignment._hAlignment = GrapeCity.Spreadsheet.IO.Biff12.Readers.StylesReader.ToHorizontalAlignment(num2 & 7);
			_alignment._vAlignment = (VerticalAlignment)(byte)(num2 >> 3 & 7);
			if ((num2 & 64) != 0)
			{
				_alignment._booleanProps |= Alignment.BooleanProps.WrapText;
			}
			if ((num2 & 128) != 0)
			{
				_alignment._booleanProps |= Alignment.BooleanProps.JustifyLastLine;
			}
			if ((num2 & 256) != 0)
			{
				_alignment._booleanProps |= Alignment.BooleanProps.ShrinkToFit;
			}
			_alignment._readingOrder = (TextReadingOrder)(byte)(num2 >> 10 & 3);
			// All alignment attributes are marked set, so the imported alignment never counts as
			// empty, even when every value is 0.
			_alignment._flags = AlignmentAttributes.All;
			if ((num2 & 4096) != 0)
			{
				_protection._booleanProps |= 2;
			}
			if ((num2 & 8192) != 0)
			{
				_protection._booleanProps |= 1;
			}
			_protection._flags = CellProtectionAttributes.All;
			_state = (StyleDataState)(byte)(num2 >> 14);
			_applyment = (StyleFormatApplyment)record.ReadByte();
		}
	}
}
