/*
 * Holds row and column limits in static fields that one of the Initialize overloads sets and the
 * properties read. The parameterless overload uses the XlsLimits set, the enum overload copies one
 * of the two constant sets, and the int overload takes counts and derives the largest zero-based
 * row and column numbers as count minus one. Until an Initialize call the properties return zero.
 */
using System;
using System.Diagnostics;

namespace GrapeCity.SharpCells
{
    internal class WorksheetLimits
    {
        // Fields
        private static int _maxRowsCount;
        private static int _maxColumnsCount;
        private static int _maxRowNumber;
        private static int _maxColumnNumber;
        private static bool _initialized;

        // Methods
        public static void Initialize()
        {
            Initialize(Limits.XlsLimits);
        }

        public static void Initialize(Limits limits)
        {
            // The flag is set even when limits matches neither case, and the four values then keep
            // whatever they held before.
            _initialized = true;

            switch (limits)
            {
                case Limits.XlsLimits:
                    _maxRowsCount = XlsLimits.MaxRowsCount;
                    _maxColumnsCount = XlsLimits.MaxColumnsCount;
                    _maxRowNumber = XlsLimits.MaxRowNumber;
                    _maxColumnNumber = XlsLimits.MaxColumnNumber;
                    return;
                case Limits.XlsxLimits:
                    _maxRowsCount = XlsxLimits.MaxRowsCount;
                    _maxColumnsCount = XlsxLimits.MaxColumnsCount;
                    _maxRowNumber = XlsxLimits.MaxRowNumber;
                    _maxColumnNumber = XlsxLimits.MaxColumnNumber;
                    return;
            }
        }

        internal static void Initialize(int maxRowsCount, int maxColumnsCount)
        {
            _initialized = true;
            _maxRowsCount = maxRowsCount;
            _maxColumnsCount = maxColumnsCount;
            // Numbers are zero-based, so the largest is one below the count; counts 1000 and 50
            // give 999 and 49.
            _maxRowNumber = maxRowsCount - 1;
            _maxColumnNumber = maxColumnsCount - 1;
        }

        public static void Reset()
        {
            // Clears only the flag; the four limit values stay as they were.
            _initialized = false;
        }

        // Properties
        public static int MaxRowsCount
        {
            get { return _maxRowsCount; }
        }
        public static int MaxColumnsCount
        {
            get { return _maxColumnsCount; }
        }
        public static int MaxRowNumber
        {
            get { return _maxRowNumber; }
        }
        public static int MaxColumnNumber
        {
            get { return _maxColumnNumber; }
        }

        /// <summary>
        /// Calls to a Conditional("DEBUG") method are left out unless the DEBUG symbol is defined
        /// where the call is made.
        /// </summary>
        [Conditional("DEBUG")]
        private static void EnsureInitialized()
        {
            if (!_initialized)
                throw new Exception("Worksheet limits should be initialized before use.");
        }

        internal static class XlsLimits
        {
            /// <summary>
            /// Each Max*Number is its Max*Count minus one, the same relation the int overload of
            /// Initialize derives.
            /// </summary>
            public const int MaxRowsCount = 0x10000;
            public const int MaxColumnsCount = 0x100;
            public const int MaxRowNumber = 0xffff;
            public const int MaxColumnNumber = 0xff;
        }
        /// <summary>
        /// Same layout as XlsLimits with larger values; Initialize copies one set or the other.
        /// </summary>
        internal static class XlsxLimits
        {
            public const int MaxRowsCount = 0x100000;
            public const int MaxColumnsCount = 0x4000;
            public const int MaxRowNumber = 0xfffff;
            public const int MaxColumnNumber = 0x3fff;
        }
    }
}
