using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType
{
    /// <summary>
    /// Windows versions in release order, so they compare with &lt; and &gt;=. The value is
    /// ((major - 5) &lt;&lt; 8) | (minor &lt;&lt; 4) | (service pack + 1): Vista is 257 and Windows 8 is 289.
    /// Windows 10 releases from 1709 on rank above plain Windows 10.
    /// </summary>
    internal enum OSName
    {
        Unknown = 0,
        Win2k = 0x001,
        WindowsXP = 0x011,
        Windows_XP = WindowsXP,
        XPSP1 = 0x012,
        XPSP2 = 0x013,
        XPSP3 = 0x014,
        Windows2003 = 0x021,
        Vista = 0x101,
        VistaSP1 = 0x102,
        VistaSP2 = 0x103,
        Windows7 = 0x111,
        Windows7SP1 = 0x112,
        Windows8 = 0x121,
        Windows81 = 0x131,
        Windows10 = 0x501,
        Win10v1709 = 0x502,
    }

    /// <summary>Named versions some callers compare with.</summary>
    internal static class OSLevel
    {
        public const OSName Win10v1709 = OSName.Win10v1709;
    }

    /// <summary>The Windows version the process runs on; IsAvailable is false elsewhere (Name is then Unknown).</summary>
    internal sealed class OSInfo
    {
        private static OSInfo _current;

        private readonly OSName _name;
        private readonly bool _isAvailable;

        private OSInfo(OperatingSystem os)
        {
            this._isAvailable = os.Platform == PlatformID.Win32NT;
            this._name = this._isAvailable ? NameOf(os.Version, os.ServicePack) : OSName.Unknown;
        }

        public static OSInfo Current
        {
            get { return _current ?? (_current = new OSInfo(Environment.OSVersion)); }
        }

        public OSName Name
        {
            get { return this._name; }
        }

        public bool IsAvailable
        {
            get { return this._isAvailable; }
        }

        private static OSName NameOf(Version version, string servicePack)
        {
            int sp = 0;
            if (!string.IsNullOrEmpty(servicePack))
            {
                string digits = servicePack.Substring(servicePack.LastIndexOf(' ') + 1);
                int.TryParse(digits, out sp);
            }
            if (version.Major >= 10)
            {
                // 16299 is the build of the Fall Creators Update (1709)
                return version.Build >= 16299 ? OSName.Win10v1709 : OSName.Windows10;
            }
            if (version.Major == 6)
            {
                switch (version.Minor)
                {
                    case 0: return sp >= 2 ? OSName.VistaSP2 : sp == 1 ? OSName.VistaSP1 : OSName.Vista;
                    case 1: return sp >= 1 ? OSName.Windows7SP1 : OSName.Windows7;
                    case 2: return OSName.Windows8;
                    default: return OSName.Windows81;
                }
            }
            if (version.Major == 5)
            {
                switch (version.Minor)
                {
                    case 0: return OSName.Win2k;
                    case 1: return sp >= 3 ? OSName.XPSP3 : sp == 2 ? OSName.XPSP2 : sp == 1 ? OSName.XPSP1 : OSName.WindowsXP;
                    default: return OSName.Windows2003;
                }
            }
            return OSName.Unknown;
        }
    }
}
