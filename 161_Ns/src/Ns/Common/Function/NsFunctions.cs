using System.Net.NetworkInformation;

namespace Ns.Common.Function;

public static class NsFunctions
{
    /// <summary>
    /// Looks for a settings file beside the program, the developer's copy first: for
    /// "Connection.json" that is "Connection.dev.json", then "Connection.json". Returns null when
    /// neither exists.
    /// </summary>
    public static string? FindPrioritizedExistingFile(string fileName)
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        string dev = Path.Combine(folder, Path.GetFileNameWithoutExtension(fileName) + ".dev" + Path.GetExtension(fileName));
        string plain = Path.Combine(folder, fileName);
        return File.Exists(dev) ? dev : File.Exists(plain) ? plain : null;
    }

    /// <summary>
    /// The hardware addresses of this PC's network adapters, loopback and adapters without an
    /// address left out, e.g. "00155D012345".
    /// </summary>
    public static List<string> GetMacAddressList()
    {
        return NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
            .Select(n => n.GetPhysicalAddress().ToString())
            .Where(mac => mac.Length != 0)
            .ToList();
    }

    /// <summary>Opens a web address or HTML file in the default browser.</summary>
    public static void OpenBrowser(string url) => OpenWithDefaultApp(url);

    public static void OpenPDF(string path) => OpenWithDefaultApp(path);

    /// <summary>Opens a file or address with the program the system has for it.</summary>
    public static void OpenWithDefaultApp(string path)
    {
        using (System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(path) { UseShellExecute = true })) { }
    }
}
