/*
 * Abstract node of a formula token tree. Each token keeps its source span, its value-kind flags
 * and its state flags, plus child Arguments and ArgumentGroups lists that are created on first
 * access. Subclasses supply CreateInstance for a bare copy of their own data and Write for text
 * output. CloneTree calls CreateInstance, then copies the shared flags and recursively clones the
 * children, while IsArrayResult gives a default answer that FunctionToken overrides.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal abstract class FormulaToken2
    {
        protected List<FormulaToken2> arguments;
        protected List<FormulaToken2> argumentGroups;

        private short startIndex;
        private short endIndex;
        private bool isOmitted;
        private bool needsPrefix;
        private ValueKindFlags valueType;
        private ValueKindFlags secondaryValueType;
        private bool isVolatile;
        private bool isDynamic;
        private bool isCollapsed;
        private bool isImplicit;

        public short StartIndex
        {
            get => startIndex;
            set => startIndex = value;
        }

        public short EndIndex
        {
            get => endIndex;
            set => endIndex = value;
        }

        public bool IsOmitted
        {
            get => isOmitted;
            set => isOmitted = value;
        }

        /// <summary>
        /// Reading Arguments or ArgumentGroups allocates an empty list, so even a read on a leaf
        /// token creates one.
        /// </summary>
        public IList<FormulaToken2> Arguments => arguments ?? (arguments = new List<FormulaToken2>());

        public List<FormulaToken2> ArgumentGroups
        {
            get => argumentGroups ?? (argumentGroups = new List<FormulaToken2>());
            set => argumentGroups = value;
        }

        public bool NeedsPrefix
        {
            get => needsPrefix;
            set => needsPrefix = value;
        }

        public virtual ValueKindFlags ValueType
        {
            get => valueType;
            set => valueType = value;
        }

        public virtual ValueKindFlags SecondaryValueType
        {
            get => secondaryValueType;
            set => secondaryValueType = value;
        }

        public virtual bool IsVolatile
        {
            get => isVolatile;
            set => isVolatile = value;
        }

        public virtual bool IsDynamic
        {
            get => isDynamic;
            set => isDynamic = value;
        }

        public bool IsCollapsed
        {
            get => isCollapsed;
            set => isCollapsed = value;
        }

        public bool IsImplicit
        {
            get => isImplicit;
            set => isImplicit = value;
        }

        public virtual bool IsArrayResult(bool includeReferences, bool includeCollapsed)
        {
            if (!includeCollapsed && IsCollapsed) return false;

            // && binds tighter than ||, so an Array kind always counts, while range and
            // reference-collection kinds count only when includeReferences is true. For example, a
            // RangeReference token with includeReferences false gives false.
            return ValueType == ValueKindFlags.Array || (ValueType & (ValueKindFlags.RangeReference | ValueKindFlags.ReferenceCollection)) != 0 && includeReferences;
        }

        protected FormulaToken2(int startIndex, int endIndex)
        {
            // Indexes are cast to short, so spans beyond short.MaxValue do not keep their value.
            StartIndex = (short)startIndex;
            EndIndex = (short)endIndex;
        }

        public FormulaToken2 CloneTree(bool deep = true)
        {
            var result = CreateInstance();

            // ParenthesisToken forwards these properties to its first argument, and the fresh copy
            // has no arguments yet, so setting them would have no effect. With a deep clone they
            // arrive with the cloned argument instead.
            if (!(this is ParenthesisToken))
            {
                result.ValueType = ValueType;
                result.SecondaryValueType = SecondaryValueType;
                result.IsVolatile = IsVolatile;
            }

            result.IsDynamic = IsDynamic;

            result.IsCollapsed = IsCollapsed;
            result.IsImplicit = IsImplicit;

            result.IsOmitted = IsOmitted;
            // The group list is new, but its elements are the same token objects, not clones.
            result.ArgumentGroups = new List<FormulaToken2>(ArgumentGroups);

            if (deep)
            {
                foreach (var parm in Arguments)
                {
                    // Null entries are kept so that argument positions, such as an omitted middle
                    // argument, stay aligned. Children are cloned with the default deep setting.
                    if (parm == null)
                    {
                        result.Arguments.Add(null);
                    }
                    else
                    {
                        result.Arguments.Add(parm.CloneTree());
                    }
                }
            }

            return result;
        }

        public abstract FormulaToken2 CreateInstance();

        /// <summary>
        /// Writes the token as formula text into the specified builder
        /// </summary>
        /// <param name="builder">Builder to write formula into</param>
        /// <param name="context">Formula context</param>
        public abstract void Write(FragmentBuilder builder, FormulaCell context);
    }
}
