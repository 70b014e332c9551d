/*
 * Holds the workbook's fills and ties the life of each fill's gradient effect to the fill's own
 * reference count. When a fill's count rises from zero, through Intern or IncreaseRefCount, one
 * reference is added to its gradient effect. When Remove drops the fill, that gradient reference
 * is released. Interning with a count of zero registers the fill without touching the gradient
 * storage.
 */
using GrapeCity.CalcEngine;
using System.Collections.Generic;

#nullable disable
namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// This class is not thread safe.
    /// </summary>
    sealed internal class FillStorage : GenericStorage<Fill>
    {
        /// <summary>
        /// Gives access to the gradient effect storage; Clone points it at a new owner.
        /// </summary>
        private WorkbookStyleStorage _workbookStyleStorage;
        /// <summary>
        /// Uses a null comparer and initializeData true for the base storage.
        /// </summary>
        public FillStorage(WorkbookStyleStorage workbookStyleStorage, int capacity)
            : base(capacity, null, true)
        {
            _workbookStyleStorage = workbookStyleStorage;
        }

        public FillStorage(WorkbookStyleStorage workbookStyleStorage, int capacity,
           IEqualityComparer<Fill> comparer, bool initializeData)
            : base(capacity, comparer, initializeData)
        {
            _workbookStyleStorage = workbookStyleStorage;
        }


        /// <summary>
        /// A count of zero only registers the value. Otherwise, if the count after interning equals
        /// the amount added, the fill was unused before, e.g. a new fill interned with 1 has count
        /// 1, and its gradient gets one reference; interning it again gives 2 and adds nothing.
        /// </summary>
        public override int Intern(Fill value, long refCount = 1)
        {
            if (refCount == 0)
                return base.Intern(value, refCount);

            var id = base.Intern(value, refCount);
            if (value._gradientEffectId != int.MinValue && _refCounts[id] == refCount)
            {
                _workbookStyleStorage
                   ._gradientFillEffects.IncreaseRefCount(value._gradientEffectId);
            }
            return id;
        }
        public override int Intern(ref Fill value, long refCount = 1)
        {
            if (refCount == 0)
                return base.Intern(value, refCount);
            var id = base.Intern(value, refCount);
            if (value._gradientEffectId != int.MinValue && _refCounts[id] == refCount)
            {
                _workbookStyleStorage
                   ._gradientFillEffects.IncreaseRefCount(value._gradientEffectId);
            }
            return id;
        }
        /// <summary>
        /// The gradient reference is taken only on the step from zero to one, which matches what
        /// Remove releases.
        /// </summary>
        public void IncreaseRefCount(int id)
        {
            if (_valueLookup[id]._gradientEffectId != int.MinValue && _refCounts[id] == 0)
            {
                _workbookStyleStorage
                    ._gradientFillEffects.IncreaseRefCount(_valueLookup[id]._gradientEffectId);
            }
            ++_refCounts[id];
        }
        /// <summary>
        /// Same zero check as above, but the count can grow by any amount in one call.
        /// </summary>
        public void IncreaseRefCount(int id, long refCount)
        {
            if (_valueLookup[id]._gradientEffectId != int.MinValue && _refCounts[id] == 0)
            {
                _workbookStyleStorage
                    ._gradientFillEffects.IncreaseRefCount(_valueLookup[id]._gradientEffectId);
            }
            _refCounts[id] += refCount;
        }
        /// <summary>
        /// A removal that reaches zero or below drops the fill and releases its gradient first.
        /// Otherwise only the count is lowered, e.g. count 3 minus 1 leaves 2 and returns false.
        /// With refCount 0 only a fill whose count is already zero is dropped.
        /// </summary>
        public override bool Remove(int id, long refCount = 1)
        {
            long oldRefCount = _refCounts[id];
            if (oldRefCount <= refCount)
            {
                var gradientEffectId = _valueLookup[id]._gradientEffectId;
                if (gradientEffectId != int.MinValue)
                {
                    _workbookStyleStorage
                        ._gradientFillEffects.Remove(gradientEffectId);
                }
                base.Remove(id, refCount);
                return true;
            }
            _refCounts[id] = oldRefCount - refCount;
            return false;
        }
        /// <summary>
        /// Empty instances keep this storage's comparer and skip data initialization.
        /// </summary>
        protected override GenericStorage<Fill> CreateInstance()
        {
            return new FillStorage(_workbookStyleStorage, 32,
               _idRefLookup.Comparer, false);
        }
        /// <summary>
        /// After the base copy the clone is pointed at the new WorkbookStyleStorage, so its
        /// gradient reference changes go to that storage's gradient effects rather than this one's.
        /// </summary>
        internal FillStorage Clone(WorkbookStyleStorage newStyleStorage)
        {
            var data = (FillStorage)base.Clone(null);
            data._workbookStyleStorage = newStyleStorage;
            return data;
        }
    }
}
