/*
 * Maps number-format ids to NumberFormat values for a workbook by splitting the id space at 164.
 * Ids at or above 164 live in a reference-counted GenericStorage at slot id minus 164. Lower ids
 * resolve to the built-in table, except customizable built-ins, which can hold a per-id override
 * with its own count. Get, GetRef and TryGet read through this split, while Intern, Add, Remove
 * and IncreaseRefCount keep the counts in step with each id's users. Clone copies both stores for
 * another workbook style storage.
 */
namespace GrapeCity.Spreadsheet
{
    using GrapeCity.CalcEngine;
    using System.Collections.Concurrent;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    sealed class NumberFormatStorage : ICloneable
    {
        /// <summary>
        /// This is the id of inner-storage slot 0, so id 170 maps to slot 6 and slot 6 maps back to
        /// id 170.
        /// </summary>
        internal const int START_CUSTOM_FORMAT_ID = 164;

        internal WorkbookStyleStorage _workbookStyleStorage;
        internal GenericStorage<NumberFormat> _innerStorage;

        /// <summary>
        /// Intern creates both arrays together with length 164 the first time it sees a
        /// customizable built-in. A slot whose _id is 0 counts as empty, and reads of it fall back
        /// to the built-in table.
        /// </summary>
        internal NumberFormat[] _customizableBuiltInFormats;
        internal long[] _customizableBuiltInFormatRefs;

        private NumberFormatStorage(WorkbookStyleStorage workbookStyleStorage)
        {
            _workbookStyleStorage = workbookStyleStorage;
        }

        public NumberFormatStorage(WorkbookStyleStorage workbookStyleStorage,
            int capacity)
            : this(workbookStyleStorage)
        {
            _innerStorage = new GenericStorage<NumberFormat>(capacity, null, true);
        }

        public int Count => _innerStorage.Count;

        public NumberFormat Get(int id)
        {
            // Zero and negative ids return the first built-in entry. An override is used only when
            // the array exists and its slot has a nonzero _id.
            if (id >= START_CUSTOM_FORMAT_ID)
                return _innerStorage.Get(id - START_CUSTOM_FORMAT_ID);

            if (id <= 0)
                return BuiltInNumberFormats._builtInNumberFormats[0];

            var customBuiltInFormats = _customizableBuiltInFormats;

            if ((customBuiltInFormats == null) || (customBuiltInFormats[id]._id == 0))
                return BuiltInNumberFormats.GetBuiltInNumberFormat(id);
            else
                return customBuiltInFormats[id];
        }

        /// <summary>
        /// Returns a reference, so writes through it change the stored value in place rather than a
        /// copy.
        /// </summary>
        public ref NumberFormat GetRef(int id)
        {
            if (id >= START_CUSTOM_FORMAT_ID)
                return ref _innerStorage._valueLookup[id - START_CUSTOM_FORMAT_ID];

            // Only id 0 takes this shortcut here, whereas Get also sends negative ids to entry 0.
            if (id == 0)
                return ref BuiltInNumberFormats._builtInNumberFormats[0];

            var customBuiltInFormats = _customizableBuiltInFormats;

            if ((customBuiltInFormats == null) || (customBuiltInFormats[id]._id == 0))
                return ref BuiltInNumberFormats.GetBuiltInNumberFormatRef(id);
            else
                return ref customBuiltInFormats[id];
        }

        public int Intern(NumberFormat value, int refCount = 1)
        {
            // Ids from 0 to 163 never enter the inner storage. Only customizable ones are counted,
            // and the others just return their own id.
            if ((value._id >= 0) && (value._id < START_CUSTOM_FORMAT_ID))
            {
                if (BuiltInNumberFormats.IsCustomizableBuiltInFormat(value._id))
                {
                    var customBuiltInFormats = _customizableBuiltInFormats;

                    if (customBuiltInFormats == null)
                    {
                        Array.Resize(ref customBuiltInFormats, START_CUSTOM_FORMAT_ID);

                        _customizableBuiltInFormats = customBuiltInFormats;

                        Array.Resize(ref _customizableBuiltInFormatRefs, START_CUSTOM_FORMAT_ID);
                    }

                    // Only the first reference stores the value. Later interns of the same id add
                    // to the count and leave the stored override unchanged.
                    if (_customizableBuiltInFormatRefs[value._id] <= 0)
                    {
                        customBuiltInFormats[value._id] = value;
                        _customizableBuiltInFormatRefs[value._id] = refCount;
                    }
                    else
                    {
                        _customizableBuiltInFormatRefs[value._id] += refCount;
                    }
                }

                return value._id;
            }

            // Negative ids and ids of 164 or more go to the inner storage, which returns a slot
            // index.
            int id = _innerStorage.Intern(value, refCount);

            int calculatedXlsxId = id + START_CUSTOM_FORMAT_ID;

            // When the slot's count equals this call's refCount, no other user holds the entry.
            // The value's _id is then rewritten to match its slot; for example, slot 3 gets _id
            // 167.
            if ((value._id != calculatedXlsxId) && (_innerStorage._refCounts[id] == refCount))
            {
                value._id = calculatedXlsxId;
                _innerStorage.Update(id, value);
            }

            return calculatedXlsxId;
        }

        /// <summary>
        /// Shifts the slot by 164 like Intern, but leaves the value's _id as given.
        /// </summary>
        public int Add(NumberFormat value, int refCount = 1)
        {
            int id = _innerStorage.Add(value, refCount);
            return id + START_CUSTOM_FORMAT_ID;
        }

        public void Remove(int id, int refCount = 1)
        {
            if (id >= START_CUSTOM_FORMAT_ID)
            {
                _innerStorage.Remove(id - START_CUSTOM_FORMAT_ID, refCount);
            }
            else if (_customizableBuiltInFormatRefs != null && BuiltInNumberFormats.IsCustomizableBuiltInFormat(id) && _customizableBuiltInFormatRefs.Length > id)
            {
                // When the count reaches zero or below, both the count and the override are reset.
                // Get then falls back to the built-in format for that id.
                var newrefCount = (_customizableBuiltInFormatRefs[id] -= refCount);
                if (newrefCount <= 0)
                {
                    _customizableBuiltInFormatRefs[id] = 0;
                    _customizableBuiltInFormats[id] = default;
                }
            }
        }

        public void Update(int id, NumberFormat newValue)
        {
            if (id >= START_CUSTOM_FORMAT_ID)
                _innerStorage.Update(id - START_CUSTOM_FORMAT_ID, newValue);
        }

        public void IncreaseRefCount(int id)
        {
            if (id >= START_CUSTOM_FORMAT_ID)
                _innerStorage.IncreaseRefCount(id - START_CUSTOM_FORMAT_ID);
            else if (BuiltInNumberFormats.IsCustomizableBuiltInFormat(id))
            {
                // Counts change only if Intern has already created the arrays; otherwise this call
                // does nothing for built-in ids.
                var customBuiltInRefs = _customizableBuiltInFormatRefs;

                if (customBuiltInRefs != null)
                {
                    if (customBuiltInRefs[id] == 0)
                    {
                        customBuiltInRefs[id] = 1;

                        // On the step from 0 to 1 with an empty slot, the slot is filled with the
                        // built-in format for the workbook set's culture, provided that format has
                        // a nonempty string.
                        if (string.IsNullOrEmpty(_customizableBuiltInFormats[id]._formatString))
                        {
                            var numberFormat = BuiltInNumberFormats.GetBuiltInNumberFormat(id, _workbookStyleStorage._workbookSet.Culture);

                            if (!string.IsNullOrEmpty(numberFormat._formatString))
                                _customizableBuiltInFormats[id] = numberFormat;
                        }
                    }
                    else
                    {
                        customBuiltInRefs[id]++;
                    }
                }
            }
        }

        internal void CleanUp()
        {
            _innerStorage.CleanUp();
        }

        public NumberFormatStorage Clone(WorkbookStyleStorage targetWorkbookStyleStorage)
        {
            var clone = new NumberFormatStorage(targetWorkbookStyleStorage);

            // NumberFormatCloner is handed to the inner storage's Clone to copy each stored value.
            clone._innerStorage = _innerStorage.Clone(new NumberFormatCloner());

            // The override arrays are copied only when they exist. Otherwise the clone keeps them
            // null until its own first Intern of a customizable id.
            if (_customizableBuiltInFormats != null)
            {
                clone._customizableBuiltInFormats = ArrayHelper.Clone(_customizableBuiltInFormats);
                clone._customizableBuiltInFormatRefs = ArrayHelper.Clone(_customizableBuiltInFormatRefs);
            }

            return clone;
        }

        /// <summary>
        /// The untyped clone stays attached to this instance's style storage.
        /// </summary>
        object ICloneable.Clone() => Clone(_workbookStyleStorage);

        internal bool IsValidId(int numFmtId)
        {
            // A custom id is valid only if its slot is in range and still has a positive count.
            // Any id from 0 to 163 is accepted.
            if (numFmtId >= START_CUSTOM_FORMAT_ID)
            {
                numFmtId = numFmtId - START_CUSTOM_FORMAT_ID;
                if (numFmtId >= _innerStorage._valuesLength || _innerStorage._refCounts[numFmtId] <= 0)
                    return false;
                return true;
            }
            else
                return numFmtId >= 0;
        }

        internal bool TryGet(int numFmtId, out NumberFormat numberFormat)
        {
            // Only custom ids are bounds-checked. For example, id 200 with a values length of 30
            // gives slot 36, which is out of range, so the method returns false with Empty. Every
            // other id is passed to Get and reports true.
            if (numFmtId >= START_CUSTOM_FORMAT_ID)
            {
                if (_innerStorage._valuesLength <= (numFmtId - START_CUSTOM_FORMAT_ID))
                {
                    numberFormat = NumberFormat.Empty;
                    return false;
                }
            }

            numberFormat = Get(numFmtId);
            return true;
        }
    }
}
