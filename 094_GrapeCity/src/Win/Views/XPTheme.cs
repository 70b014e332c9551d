/*
 * Static queries about Windows visual styles: whether the OS version can support them, whether the
 * application currently renders with them, and the current theme file and colour scheme names. The
 * names come from a native call that fills preallocated buffers, and they are trimmed at the first
 * null. Both names are empty whenever visual styles are not in use.
 */
using System;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;

namespace GrapeCity.Win.Views
{
    internal sealed class XPTheme
    {
        private static bool _isSupport;
        private static bool _isSupportProcess = false;

        /// <summary>
        /// 是否支持 Windows XP 主题
        /// </summary>
        public static bool IsSupported
        {
            get
            {
                // The OS check runs once, and later calls return the cached result. Win32NT with
                // version 5.1 or above counts as supported.
                if (!_isSupportProcess)
                {
                    OperatingSystem osInfo = Environment.OSVersion;
                    _isSupport = osInfo.Platform == PlatformID.Win32NT && osInfo.Version >= new Version(5, 1);
                    _isSupportProcess = true;
                }

                return _isSupport;
            }
        }

        /// <summary>
        /// 是否启用 Windows XP 主题
        /// </summary>
        public static bool IsActive
        {
            get
            {
                // Read fresh on each call, so it follows visual styles being turned on or off
                // while the program runs.
                return Application.RenderWithVisualStyles;
            }
        }

        /// <summary>
        /// 获取 Windows XP 主题名称
        /// </summary>
        public static string ThemeName
        {
            get
            {
                if (!IsActive)
                {
                    return string.Empty;
                }

                // Both buffers are passed even though only one name is returned, because the
                // native call fills the theme and colour names together.
                string themeFileName = new String('$', 4096);
                string colorFileName = new String(' ', 255);
                UnsafeNativeMethods.GetCurrentThemeName(themeFileName, 4096, colorFileName, 255, string.Empty, 0);

                return themeFileName.Substring(0, themeFileName.IndexOf('\0'));
            }
        }

        /// <summary>
        /// 获取当前 Windows XP 主题的颜色名称
        /// </summary>
        public static string ColorSchemeName
        {
            get
            {
                if (!IsActive)
                {
                    return string.Empty;
                }

                string themeFileName = new String('$', 4096);
                string colorFileName = new String(' ', 255);
                UnsafeNativeMethods.GetCurrentThemeName(themeFileName, 4096, colorFileName, 255, string.Empty, 0);

                return colorFileName.Substring(0, colorFileName.IndexOf('\0'));
            }
        }
      
    }
}
