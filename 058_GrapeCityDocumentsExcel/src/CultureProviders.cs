/*
 * Supplies WorkbookContext3 objects whose Culture property yields an InvariantFormats value. Two
 * shared instances return the fixed values e and f, and Create returns one that calls the given
 * delegate each time Culture is read.
 */
using System;

namespace GrapeCity.Documents.Excel
{
    internal static class CultureProviders
    {
        private sealed class CallbackCultureProvider : WorkbookContext3
        {
            private readonly Func<InvariantFormats> getCulture;

            public CallbackCultureProvider(Func<InvariantFormats> getCulture)
            {
                this.getCulture = getCulture;
            }

            public InvariantFormats Culture => getCulture();
        }

        private sealed class DefaultCultureProvider : WorkbookContext3
        {
            public InvariantFormats Culture => InvariantFormats.e;
        }

        private sealed class AlternateCultureProvider : WorkbookContext3
        {
            public InvariantFormats Culture => InvariantFormats.f;
        }

        public static WorkbookContext3 Default => defaultProvider;

        public static WorkbookContext3 Alternate => alternateProvider;

        public static WorkbookContext3 Create(Func<InvariantFormats> getCulture)
        {
            // A null delegate is rejected here, so a CallbackCultureProvider never holds null.
            if (getCulture == null) throw new ArgumentNullException(nameof(getCulture));
            return new CallbackCultureProvider(getCulture);
        }

        /// <summary>
        /// Created once with the class and shared, so Default and Alternate return the same
        /// instance on every read.
        /// </summary>
        private static readonly WorkbookContext3 defaultProvider = new DefaultCultureProvider();

        private static readonly WorkbookContext3 alternateProvider = new AlternateCultureProvider();
    }
}
