/*
 * Presents several rich values as one: its field names are the ordinal, duplicate-free union of
 * the members' names in first-met order, and a lookup by name asks the members in turn. The union
 * is built on first use of FieldCount or GetFieldName and then cached, with no rebuild afterwards.
 * The scalar getters return fixed defaults without reading any member.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine{
    internal sealed class CombinedRichValue : IRichValue
    {
        private string[] _fieldNames;
        private int _fieldCount;
        private IRichValue[] _values;
        private int _numOfRichValues;

        /// <summary>
        /// Only the first length entries of values are read, so the array may be longer than the
        /// number of members in use.
        /// </summary>
        public CombinedRichValue(IRichValue[] values, int length)
        {
            _values = values;
            _numOfRichValues = length;
        }

        bool? _iconVisibility;
        public bool? ShowDetailsIcon
        {
            get
            {
                return _iconVisibility;
            }
            set
            {
                _iconVisibility = value;
            }
        }


        private string[] EnsureFieldNames()
        {
            var fieldNames = _fieldNames;
            if (fieldNames == null)
            {
                var comparer = StringComparer.Ordinal;
                var set = new HashSet<string>(comparer);
                var array = new DynamicArray<string>(0);
                for (int i = 0, count = _numOfRichValues; i < count; i++)
                {
                    var value = _values[i];
                    for (int j = 0, c = value.FieldCount; j < c; j++)
                    {
                        var fieldName = value.GetFieldName(j);
                        // Add fails for a name already met, so that name keeps its first position:
                        // members with fields {a, b} and {b, c} give a, b, c and a count of 3.
                        if (set.Add(fieldName))
                            array.Add(fieldName);
                    }
                }
                // The count is the dynamic array's size, not its inner array's length, so valid
                // indexes are those below FieldCount.
                _fieldCount = array._size;
                fieldNames = _fieldNames = array._innerArray;
            }
            return fieldNames;
        }
        
        public int FieldCount
        {
            get
            {
                if (_fieldNames == null)
                    EnsureFieldNames();
                return _fieldCount;
            }
        }

        public PrimitiveValueType ValueType => default(PrimitiveValueType);
        

        public DateTime GetDate(IEvaluationContext context = null, bool catchError = true)
        {
            return DateTime.MinValue;
        }

        public CalcError GetError(IEvaluationContext context = null)
        {
            return default(CalcError);
        }

        /// <summary>
        /// Index runs over the merged names in first-met order, not over any single member's
        /// fields.
        /// </summary>
        public string GetFieldName(int index)
        {
            return EnsureFieldNames()[index];
        }

        public bool GetLogical(IEvaluationContext context = null, bool catchError = true)
        {
            return false;
        }

        public double GetNumber(IEvaluationContext context = null, bool catchError = true)
        {
            return double.NaN;
        }

        public object GetObject(IEvaluationContext context = null, bool catchError = true)
        {
            return null;
        }

        public string GetText(IEvaluationContext context = null, bool catchError = true)
        {
            return null;
        }

        public TimeSpan GetTime(IEvaluationContext context = null, bool catchError = true)
        {
            return TimeSpan.MinValue;
        }

        public bool IsSameField(IRichValue value)
        {
            return false;
        }

        public bool TryGetFieldValue(int index, IPrimitiveValue result)
        {
            return false;
        }

        public bool TryGetFieldValue(int index, ref CellValue result)
        {
            return false;
        }

        /// <summary>
        /// The first member holding the name supplies its value, so an earlier member wins a shared
        /// name; with no match, value is null and the result is false.
        /// </summary>
        public bool TryGetFieldValue(string name, out object value)
        {
            var values = _values;
            for (int i = 0, count = _numOfRichValues; i < count; i++)
            {
                if (values[i].TryGetFieldValue(name, out value))
                    return true;
            }
            value = null;
            return false;
        }
    }
}
