/*
 * Describes cell protection with two parallel bytes: _flags records which attributes (Locked,
 * FormulaHidden) a style layer defines, and _booleanProps holds their values in the FORMULA_HIDDEN
 * (0x01) and LOCKED (0x02) bits. The setters write a value and mark it as defined. Composite lets
 * another layer override the values it defines, Merge only fills values not yet defined here, and
 * RemoveDifferentData drops definitions that disagree with another protection. Equality compares
 * both bytes.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Spreadsheet.IO.Biff12;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Defines cell protection.
    /// </summary>
    public struct CellProtection : IEquatable<CellProtection>
    {
        #region static
        internal const byte FORMULA_HIDDEN = 0x01;
        internal const byte LOCKED = 0x02;
        /// <summary>
        /// Byte complements that clear a single bit: NotFormulaHidden is 0xFE and NotLocked is
        /// 0xFD. Reset also casts them to CellProtectionAttributes to clear the matching flag.
        /// </summary>
        const byte NotFormulaHidden = unchecked((byte)~FORMULA_HIDDEN);
        const byte NotLocked = unchecked((byte)~LOCKED);

        /// <summary>
        /// Define cell protection that implies all cells are 
        /// locked and there are no other protections.
        /// </summary>
        public static readonly CellProtection Empty;

        internal static CellProtection EmptyInternal;

        internal static CellProtection ImportEmpty;

        internal CellProtectionAttributes _flags;

        internal byte _booleanProps;

        /// <summary>
        /// Both presets have the locked bit set and the formula-hidden bit clear. EmptyInternal,
        /// and Empty as its copy, define no attribute, while ImportEmpty defines all of them.
        /// </summary>
        static CellProtection()
        {
            EmptyInternal._booleanProps = LOCKED;
            EmptyInternal._flags = CellProtectionAttributes.None;
            Empty = EmptyInternal;

            ImportEmpty._booleanProps = LOCKED;
            ImportEmpty._flags = CellProtectionAttributes.All;
        }
        #endregion

        #region Equals, GetHashCode
        /// <inheritdoc/>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool Equals(CellProtection other)
        {
            return _flags == other._flags && _booleanProps == other._booleanProps;
        }

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            return (obj is CellProtection) && Equals((CellProtection)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // Uses only _flags; values that Equals treats as equal share their flags, so they hash
            // alike.
            return (byte)_flags;
        }
        #endregion

        #region compositing, merging
        internal void Composite(ref CellProtection other)
        {
            // Chooses by the exact flags of other: for All both value bits are copied from other,
            // for a single flag only its bit, and for any other combination no bit. Example: this
            // 0x02 and other defining FormulaHidden with 0x01 gives (0x02 & 0xFE) | 0x01 = 0x03.
            // The flags are then ORed, so this defines everything either side defined.
            switch (other._flags)
            {
                case CellProtectionAttributes.All:
                    _booleanProps = (byte)((_booleanProps & (0xFF ^ FORMULA_HIDDEN ^ LOCKED)) |
                            (other._booleanProps & (FORMULA_HIDDEN | LOCKED)));
                    break;
                case CellProtectionAttributes.FormulaHidden:
                    _booleanProps = (byte)((_booleanProps & (0xFF ^ FORMULA_HIDDEN)) |
                        (other._booleanProps & FORMULA_HIDDEN));
                    break;
                case CellProtectionAttributes.Locked:
                    _booleanProps = (byte)((_booleanProps & (0xFF ^ LOCKED)) |
                        (other._booleanProps & LOCKED));
                    break;
                default:
                    break;
            }
            _flags |= other._flags;
        }

        internal void Merge(ref CellProtection other)
        {
            // A value bit is copied only when this does not define the attribute and other does,
            // so values already defined here take precedence.
            if (((_flags & CellProtectionAttributes.FormulaHidden) == 0) &&
                 ((other._flags & CellProtectionAttributes.FormulaHidden) != 0))
                _booleanProps = (byte)((_booleanProps & (0xFF ^ FORMULA_HIDDEN)) |
                        (other._booleanProps & FORMULA_HIDDEN));


            if (((_flags & CellProtectionAttributes.Locked) == 0) &&
                 ((other._flags & CellProtectionAttributes.Locked) != 0))
                _booleanProps = (byte)((_booleanProps & (0xFF ^ LOCKED)) |
                        (other._booleanProps & LOCKED));

            _flags |= other._flags;
        }

        internal void RemoveDifferentData(ref CellProtection protection)
        {
            // Keeps defined only those attributes whose value bit matches protection's, leaving
            // the value bits themselves unchanged. Example: with Locked and FormulaHidden defined,
            // props 0x03 against 0x02 drop FormulaHidden.
            var diff = _flags;
            if ((diff & CellProtectionAttributes.Locked) != 0)
            {
                if ((_booleanProps & LOCKED) != (protection._booleanProps & LOCKED))
                {
                    diff &= ~CellProtectionAttributes.Locked;
                }
            }
            if ((diff & CellProtectionAttributes.FormulaHidden) != 0)
            {
                if ((_booleanProps & FORMULA_HIDDEN) != (protection._booleanProps & FORMULA_HIDDEN))
                {
                    diff &= ~CellProtectionAttributes.FormulaHidden;
                }
            }
            _flags = diff;
        }
        #endregion

        #region properties
        /// <summary>
        /// Returns whether cell protection is empty, that is,   
        /// it has CellProtectionAttributes.None.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsEmpty()
        {
            return _flags == CellProtectionAttributes.None;
        }

        /// <summary>
        /// Resets protections defined in attr flags.
        /// </summary>
        public void Reset(CellProtectionAttributes attr)
        {
            // Clearing Locked puts the value back to locked, clearing FormulaHidden also clears
            // its value bit, and All restores the EmptyInternal state. Any attribute value other
            // than these three is ignored.
            switch (attr)
            {
                case CellProtectionAttributes.FormulaHidden:
                    _flags &= (CellProtectionAttributes)NotFormulaHidden;
                    //when a flag is being reseted in some place 
                    //we want the attribute reseted in all the object
                    _booleanProps &= NotFormulaHidden;
                    break;
                case CellProtectionAttributes.Locked:
                    _flags &= (CellProtectionAttributes)NotLocked;
                    _booleanProps |= LOCKED;
                    break;
                case CellProtectionAttributes.All:
                    _flags = CellProtectionAttributes.None;
                    _booleanProps = LOCKED;
                    break;
            }
        }

        /// <summary>
        /// Returns whether protection is set for attribute flag <paramref name="attr"/>.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public bool IsSet(CellProtectionAttributes attr)
        {
            return (_flags & attr) != 0;
        }

        /// <summary>
        /// Represents whether the formulas are hidden.
        /// </summary>
        public bool FormulaHidden
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return (_booleanProps & FORMULA_HIDDEN) != 0; }
            set
            {
                // Both setters also mark the attribute as defined, so assigning false still makes
                // IsEmpty false and still overrides in Composite.
                if (value)
                    _booleanProps |= FORMULA_HIDDEN;
                else
                    _booleanProps &= NotFormulaHidden;
                _flags |= CellProtectionAttributes.FormulaHidden;
            }
        }

        /// <summary>
        /// Represents whether the cells are locked.
        /// </summary>
        public bool Locked
        {
            [MethodImpl(MethodImplOptions.AggressiveInlining)]
            get { return (_booleanProps & LOCKED) != 0; }
            set
            {
                if (value)
                    _booleanProps |= LOCKED;
                else
                    _booleanProps &= NotLocked;
                _flags |= CellProtectionAttributes.Locked;
            }
        }

        #endregion
    }
}
