/*
 * Reports whether the running Windows is at least Vista, 7 or 8 by comparing
 * Environment.OSVersion.Version, working out each answer on first read and caching it in a
 * nullable field for every later read.
 */
using System;

namespace GrapeCity.Win.MultiTouch
{
    internal static class SystemVersionHelper
    {
        /// <summary>
        /// These stay null until the matching property first runs, and after that they never
        /// change.
        /// </summary>
        private static bool? _upToWindow8;
        private static bool? _upToWindow7;
        private static bool? _upToVista;

        /// <summary>
        /// 現在のマシンがWin8以降かどうかを返す
        /// </summary>
        public static bool UpToWindows8
        {
            get
            {
                if (!_upToWindow8.HasValue)
                {
                    // This is a System.Version comparison: 6.1.7601 is below 6.2, so the answer is
                    // false, while 6.2.9200 is at or above it.
                    if (System.Environment.OSVersion.Version >= new System.Version(6, 2))
                    {
                        _upToWindow8 = true;
                    }
                    else
                    {
                        _upToWindow8 = false;
                    }

                }
                return _upToWindow8.Value;
            }
        }

        /// <summary>
        /// 現在のマシンがWin7以降かどうかを返す
        /// </summary>
        public static bool UpToWindows7
        {
            get
            {
                if (!_upToWindow7.HasValue)
                {
                    // Same test one minor version lower: 6.1 passes and 6.0 does not.
                    if (System.Environment.OSVersion.Version >= new System.Version(6, 1))
                    {
                        _upToWindow7 = true;
                    }
                    else
                    {
                        _upToWindow7 = false;
                    }

                }
                return _upToWindow7.Value;
            }
        }

        /// <summary>
        /// 現在のマシンがWindowsVista以降かどうかを返す
        /// </summary>
        public static bool UpToVista
        {
            get
            {
                if (!_upToVista.HasValue)
                {
                    // Only the major part is tested, so 6.0 and every later 6.x or higher counts.
                    if (System.Environment.OSVersion.Version.Major >= 6)
                    {
                        _upToVista = true;
                    }
                    else
                    {
                        _upToVista = false;
                    }

                }
                return _upToVista.Value;
            }
        }
    }
}
