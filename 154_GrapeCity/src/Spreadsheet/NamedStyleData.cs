using System;

namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// A named (cell) style: its style record, the built-in style it stands for (int.MinValue for
    /// a custom style) and its hidden/customized state. Named styles are told apart by name alone,
    /// ignoring case as the built-in name lookup does, so a record holding only a name finds the
    /// stored style of that name.
    /// </summary>
    internal struct NamedStyleData : IEquatable<NamedStyleData>
    {
        internal static readonly NamedStyleData Empty = new NamedStyleData
        {
            _styleData = StyleData.Empty,
            _builtInID = int.MinValue,
        };

        internal StyleData _styleData;

        internal int _builtInID;

        internal NamedStyleDataState _state;

        internal byte _outlineStyleLevel;

        internal bool Hidden => (_state & NamedStyleDataState.Hidden) != 0;

        /// <summary>
        /// A named style left with nothing set takes every part of the Normal named style and
        /// applies none of them (as the modifiers do for a single unset part); its name and its
        /// own id stay.
        /// </summary>
        internal void Reset(WorkbookStyleStorage workbookStyleStorage)
        {
            string name = _styleData._name;
            int xfId = _styleData._xfId;
            _styleData = workbookStyleStorage._normalNamedStyleData;
            _styleData._name = name;
            _styleData._xfId = xfId;
            _styleData._applyment = StyleFormatApplyment.None;
            _styleData._extended = null;
        }

        public bool Equals(NamedStyleData other)
        {
            return string.Equals(_styleData._name, other._styleData._name, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            return obj is NamedStyleData other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _styleData._name == null ? 0 : StringComparer.OrdinalIgnoreCase.GetHashCode(_styleData._name);
        }

        /// <summary>
        /// Reads a BrtStyle record: the cell style xf, the flags (built-in, hidden, customized),
        /// the built-in style id, the outline level and the name.
        /// </summary>
        internal void ImportBiff12(IO.Biff12.Biff12RecordVisitor record)
        {
            _styleData = StyleData.Empty;
            _styleData._xfId = record.ReadInt32();
            ushort flags = record.ReadUInt16();
            byte builtInID = record.ReadByte();
            _outlineStyleLevel = record.ReadByte();
            _styleData._name = record.ReadXLNullableWideString();
            _state = NamedStyleDataState.None;
            if ((flags & 1) != 0)
            {
                _builtInID = builtInID;
                _state |= NamedStyleDataState.BuiltIn;
            }
            else
            {
                _builtInID = int.MinValue;
            }
            if ((flags & 2) != 0)
            {
                _state |= NamedStyleDataState.Hidden;
            }
            if ((flags & 4) != 0)
            {
                _state |= NamedStyleDataState.BuiltInCustomized;
            }
        }
    }

    /// <summary>
    /// The workbook's named styles. As for cell style records, a stored named style holds one
    /// reference on each of its fill, font, border and number format: Intern/Add/Update take them,
    /// Remove gives them back; the WithoutAffectMember updates leave them as they are.
    /// </summary>
    internal sealed class NamedStyleDataStorage : GenericStorage<NamedStyleData>
    {
        internal WorkbookStyleStorage _workbookStyleStorage;

        public NamedStyleDataStorage(WorkbookStyleStorage styleStorage, int capacity, bool initializeData = true)
            : base(capacity, null, initializeData)
        {
            _workbookStyleStorage = styleStorage;
        }

        /// <summary>
        /// Live styles that are not built-in ones.
        /// </summary>
        internal int CustomStyleCount
        {
            get
            {
                int count = 0;
                NamedStyleData[] values = _valueLookup;
                long[] refCounts = _refCounts;
                for (int i = 0; i < _valuesLength; i++)
                {
                    if (refCounts[i] > 0 && values[i]._builtInID == int.MinValue)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public override int Add(NamedStyleData value, long refCount = 1)
        {
            _workbookStyleStorage._styleDatas.IncreaseMemberReferenceCount(ref value._styleData);
            return base.Add(value, refCount);
        }

        /// <summary>
        /// Members are counted only when this call stored the style (its count is the one given).
        /// </summary>
        public override int Intern(ref NamedStyleData value, long refCount = 1)
        {
            int id = base.Intern(value, refCount);
            if (refCount != 0 && refCount == _refCounts[id])
            {
                _workbookStyleStorage._styleDatas.IncreaseMemberReferenceCount(ref value._styleData);
            }
            return id;
        }

        public override int Intern(NamedStyleData value, long refCount = 1)
        {
            return Intern(ref value, refCount);
        }

        /// <summary>
        /// A count of 0 frees only an unused style and releases its members with 0 as well.
        /// </summary>
        public override bool Remove(int id, long refCount = 1)
        {
            if (_refCounts[id] <= refCount)
            {
                StyleDataStorage styleDatas = _workbookStyleStorage._styleDatas;
                if (refCount == 0)
                {
                    styleDatas.DecreaseUnusedMemberReferenceCount(ref _valueLookup[id]._styleData);
                }
                else
                {
                    styleDatas.DecreaseMemberReferenceCount(ref _valueLookup[id]._styleData);
                }
            }
            return base.Remove(id, refCount);
        }

        /// <summary>
        /// The new members are counted before the old ones are released.
        /// </summary>
        public override void Update(int id, NamedStyleData newValue)
        {
            StyleDataStorage styleDatas = _workbookStyleStorage._styleDatas;
            styleDatas.IncreaseMemberReferenceCount(ref newValue._styleData);
            styleDatas.DecreaseMemberReferenceCount(ref _valueLookup[id]._styleData);
            base.Update(id, newValue);
        }

        /// <summary>
        /// Stores the changed style and passes it on to the cell styles based on it.
        /// </summary>
        internal UI.ActionCategory Update(int id, ref NamedStyleData newValue, bool fontChanged = false)
        {
            Update(id, newValue);
            _workbookStyleStorage.IncreaseVersion();
            _workbookStyleStorage.NotifyToChild(id, fontChanged);
            return UI.ActionCategory.NamedStyle;
        }

        /// <summary>
        /// Copies named style id of another workbook's storage into this one and returns its id
        /// here. A style already here under the same name (a built-in one: for the same built-in
        /// style) is kept as it is, unless overwrite (custom styles) or replaceBuiltIn (built-in
        /// styles) is set: then it takes the source's parts and keeps its own name and id.
        /// </summary>
        internal int Import(WorkbookStyleStorage sourceStorage, int id, bool overwrite = false, bool replaceBuiltIn = false)
        {
            WorkbookStyleStorage workbookStyleStorage = _workbookStyleStorage;
            NamedStyleData namedStyleData = sourceStorage._namedStyleDatas.Get(id);
            int builtInID = namedStyleData._builtInID;
            int existingId;
            if (builtInID != int.MinValue)
            {
                existingId = workbookStyleStorage._builtInStyleIdMap[builtInID];
            }
            else if (!TryGetId(ref namedStyleData, out existingId))
            {
                existingId = int.MinValue;
            }
            if (existingId != int.MinValue && !(builtInID != int.MinValue ? replaceBuiltIn : overwrite))
            {
                return existingId;
            }

            // The members are interned here with no count; storing the style counts them.
            StyleDataStorage.ImportMembers(workbookStyleStorage, sourceStorage, ref namedStyleData._styleData, false, builtInID == (int)BuiltInStyle.Normal);
            if (existingId != int.MinValue)
            {
                namedStyleData._styleData._name = _valueLookup[existingId]._styleData._name;
                namedStyleData._styleData._xfId = existingId;
                Update(existingId, ref namedStyleData);
                return existingId;
            }
            int newId = Intern(ref namedStyleData, 1);
            namedStyleData._styleData._xfId = newId;
            UpdateWithoutAffectMember(newId, ref namedStyleData);
            if (builtInID != int.MinValue)
            {
                workbookStyleStorage._builtInStyleIdMap[builtInID] = newId;
            }
            workbookStyleStorage.IncreaseVersion();
            return newId;
        }

        internal void UpdateWithoutAffectMember(int id, ref NamedStyleData newValue)
        {
            UpdateWithoutAffectMemberCore(id, ref newValue);
        }

        internal void UpdateWithoutAffectMemberCore(int id, ref NamedStyleData newValue)
        {
            base.Update(id, newValue);
        }

        protected override GenericStorage<NamedStyleData> CreateInstance()
        {
            return new NamedStyleDataStorage(_workbookStyleStorage, _capacity, false);
        }
    }
}
