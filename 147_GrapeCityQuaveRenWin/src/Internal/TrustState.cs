/*
 * Reports whether the current AppDomain runs with full trust, treating a SecurityException from
 * that query as not fully trusted.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security;

namespace GrapeCity.QuaveRen.Win.Internal
{
    static class TrustState
    {
        private static bool? _isFullTrust;

        public static bool IsFullTrust
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only a failed query stores a result, so after a SecurityException later calls
                // return false without asking the AppDomain again.
                if (_isFullTrust.HasValue) return _isFullTrust.Value;

                try
                {
                    return AppDomain.CurrentDomain.IsFullyTrusted;
                }
                catch (SecurityException)
                {
                    _isFullTrust = false;
                }

                return _isFullTrust.Value;
            }
        }
    }
}
