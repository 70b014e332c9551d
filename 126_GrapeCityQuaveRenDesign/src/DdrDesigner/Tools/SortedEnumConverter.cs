/*
 * An enum converter whose standard values are ordered by member name, compared as strings, so
 * drop-down lists show the enum names sorted as text.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    internal sealed class SortedEnumConverter : EnumConverter
    {
        public SortedEnumConverter(Type type) : base(type)
        {
        }

        /// <summary>
        /// A new comparer is created on each read; it uses the converter only for its EnumType.
        /// </summary>
        protected override IComparer Comparer => new EnumSortComparer(this);

        private class EnumSortComparer : IComparer
        {
            private readonly SortedEnumConverter _converter;

            internal EnumSortComparer(SortedEnumConverter converter)
            {
                _converter = converter;
            }

            public int Compare(object x, object y)
            {
                var tmpX = string.Empty;
                var tmpY = string.Empty;

                // A value not of the enum type compares as an empty string, so it sorts before
                // named members. The comparison is culture-sensitive string ordering.
                if(x.GetType() == _converter.EnumType)
                    tmpX = Enum.GetName(_converter.EnumType, x);

                if (y.GetType() == _converter.EnumType)
                    tmpY = Enum.GetName(_converter.EnumType, y);

                return tmpX.CompareTo(tmpY);
            }
        }
    }
}
