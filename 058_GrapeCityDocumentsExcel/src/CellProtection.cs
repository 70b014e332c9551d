/*
 * Holds the cell's locked and hidden values together with Modified bits that mark which of the two
 * values are explicitly set. It supplies the same equality, default, merge and compare operations
 * that CellFormat3 calls on its Protection field. Being a struct, every assignment or by-value
 * pass works on an independent copy.
 */
namespace GrapeCity.Documents.Excel
{
    internal struct CellProtection : ICollectionList<CellProtection>, System.IEquatable<CellProtection>
    {
        /// <summary>
        /// The Hidden and Locked bits mark the values that count as set; the values themselves live
        /// in the private bools.
        /// </summary>
        public ProtectionState Modified;
        private bool _Locked;
        private bool _Hidden;

        public bool IsHidden
        {
            get { return _Hidden; }
            set { _Hidden = value; }
        }

        public bool IsLocked
        {
            get { return _Locked; }
            set { _Locked = value; }
        }

        /// <summary>
        /// True when every modified value still equals DefaultValue (locked, not hidden);
        /// unmodified values are ignored.
        /// </summary>
        public bool IsApplicable
        {
            get
            {
                if (Modified.HasFlag(ProtectionState.Hidden))
                {
                    if (IsHidden != DefaultValue.IsHidden)
                        return false;
                }
                if (Modified.HasFlag(ProtectionState.Locked))
                {
                    if (IsLocked != DefaultValue.IsLocked)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Locked true, hidden false, Modified None: the baseline that IsApplicable and
        /// ApplyDefaults compare against.
        /// </summary>
        static readonly CellProtection DefaultValue = new CellProtection()
        {
            IsLocked = true
        };

        /// <summary>
        /// Uses only the two values, not Modified. For hidden false and locked true this gives
        /// (17*31+0)*31+1 = 16338.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = (int)17;
            hash = hash * 31 + (IsHidden ? 1 : 0);
            hash = hash * 31 + (IsLocked ? 1 : 0);
            return hash;
        }

        public override bool Equals(object obj)
        {
            return obj is CellProtection other
                   && Equals(other);
        }

        public bool Equals(CellProtection other)
        {
            return Matches(other, true);
        }

        /// <summary>
        /// With withinAllProps true the Modified bits must also match; otherwise only the two
        /// values are compared.
        /// </summary>
        public bool Matches(CellProtection other, bool withinAllProps)
        {
            if (withinAllProps && other.Modified != Modified)
                return false;
            return IsHidden == other.IsHidden &&
                IsLocked == other.IsLocked;
        }

        /// <summary>
        /// Rebuilds Modified from scratch so that it marks exactly the values that differ from
        /// DefaultValue. ResetDefaults below only adds these bits and never clears any.
        /// </summary>
        public void ApplyDefaults()
        {
            Modified = ProtectionState.None;
            if (IsHidden)
                Modified |= ProtectionState.Hidden;
            if (!IsLocked)
                Modified |= ProtectionState.Locked;
        }

        public void ResetDefaults()
        {
            if (IsHidden)
                Modified |= ProtectionState.Hidden;
            if (!IsLocked)
                Modified |= ProtectionState.Locked;
        }

        // Applies only modifed values - and applies possibly the default value again.
        public void Merge(CellProtection other, bool and = true)
        {
            if (other.Modified == ProtectionState.None)
                return;
            if (and)
                MergeAnd(other);
            else
                MergeOr(other);
        }

        /// <summary>
        /// Copies each value other marks as modified and unions the bits.
        /// </summary>
        private void MergeAnd(CellProtection other)
        {
            if ((other.Modified & ProtectionState.Hidden) == ProtectionState.Hidden)
                IsHidden = other.IsHidden;
            if ((other.Modified & ProtectionState.Locked) == ProtectionState.Locked)
                IsLocked = other.IsLocked;
            Modified |= other.Modified;
        }

        /// <summary>
        /// Copies each value this side has not marked, whether or not other marked it, then unions
        /// the bits.
        /// </summary>
        private void MergeOr(CellProtection other)
        {
            if ((Modified & ProtectionState.Hidden) != ProtectionState.Hidden)
                IsHidden = other.IsHidden;
            if ((Modified & ProtectionState.Locked) != ProtectionState.Locked)
                IsLocked = other.IsLocked;
            Modified |= other.Modified;
        }

        public bool Intersects(CellProtection other)
        {
            return CompareFlags(other, false);
        }
        public bool Subsumes(CellProtection other)
        {
            return CompareFlags(other, true);
        }

        /// <summary>
        /// Same rule as CellFormat3.CompareFlags: with diff true a bit is cleared when other lacks
        /// it or the value differs, and with diff false it is cleared when both match. Returns true
        /// if any bit was cleared.
        /// </summary>
        private bool CompareFlags(CellProtection other, bool diff)
        {
            var hasChanged = true;
            bool noMoreChanges = false;

            if ((Modified & ProtectionState.Hidden) == ProtectionState.Hidden)
            {
                var c2 = (other.Modified & ProtectionState.Hidden) != ProtectionState.Hidden || IsHidden != other.IsHidden;
                if (diff ? c2 : !c2)
                {
                    Modified &= ~ProtectionState.Hidden;
                    noMoreChanges |= hasChanged;
                }
            }
            if ((Modified & ProtectionState.Locked) == ProtectionState.Locked)
            {
                var c1 = (other.Modified & ProtectionState.Locked) != ProtectionState.Locked || IsLocked != other.IsLocked;
                if (diff ? c1 : !c1)
                {
                    Modified &= ~ProtectionState.Locked;
                    noMoreChanges |= hasChanged;
                }
            }
            return noMoreChanges;
        }

        public void ClearFeatures()
        {
            Modified = ProtectionState.None;
        }

        public void SetAllFeatures()
        {
            Modified = ProtectionState.All;
        }

        public bool HasAllFeatures()
        {
            return Modified == ProtectionState.All;
        }
    }
}
