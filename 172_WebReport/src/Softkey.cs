/*
 * Checks the License setting against this machine's network adapters and produces the registration
 * code shown on the status page. The constructor hashes each qualifying adapter address twice with
 * a fixed prefix and sets ReportKey when a result equals the setting. ReportRegCode is the inner
 * hash of the first qualifying adapter. The license for a machine is therefore the MD5 of the
 * prefix plus its registration code.
 */
using System.Text;
using System.Security.Cryptography;
using System.Web;
using System.Net.NetworkInformation;
using System.Collections.Generic;

namespace WebReport
{
    public class Softkey
    {
        public Softkey()
        {
            string register = Properties.Settings.Default.License.ToString();
            // Any length other than 32, the size of a GetMD5_32 result, leaves ReportKey false
            // without looking at the adapters.
            if (register.Length == 32)
             {
                 string[] allinfo = GetReportNetInfo();
                 foreach (string info in allinfo)
                 {
                    string tmpinfo = GetMD5_32(info);
                    tmpinfo = GetMD5_32("WTReport" + tmpinfo);
                    if (tmpinfo == register)
                    {
                            m_reportKey = true;
                            break;
                    }
                }
             }
             return;
          }


            private bool m_reportKey;
            public bool ReportKey
            {
                get { return m_reportKey; }
            }
            public string ReportRegCode
            {
                get { return GetReportFirstNetInfo();}
            }

    /// <summary>
    /// 获取第一个网卡的地址,
    /// </summary>
    /// <returns></returns>
    private string GetReportFirstNetInfo()
    {
        string info = "";
        NetworkInterface[] nets = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface net in nets)
        {
            // An adapter counts only if it passes the Ethernet type test and has a non-empty
            // physical address. GetReportNetInfo uses the same rule, so the code and the check
            // come from the same adapters.
            if (net.NetworkInterfaceType.HasFlag(NetworkInterfaceType.Ethernet))
            {
                if (net.GetPhysicalAddress().ToString() != "")
                {
                    info = GetMD5_32("WTReport" + net.GetPhysicalAddress().ToString());
                    break;
                }
            }
        }
        return info;

    }

    private string[] GetReportNetInfo()
    {
        List<string> info = new List<string>();
        NetworkInterface[] nets = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface net in nets)
        {
            if (net.NetworkInterfaceType.HasFlag(NetworkInterfaceType.Ethernet))
            {
                if (net.GetPhysicalAddress().ToString() != "")
                {
                    info.Add("WTReport" + net.GetPhysicalAddress().ToString());
                }
            }
        }
        return info.ToArray();
    }
                

        public string GetMD5_32(string s)
        {
            MD5 md5 = new MD5CryptoServiceProvider();
            byte[] t = md5.ComputeHash(Encoding.ASCII.GetBytes(s));
            StringBuilder sb = new StringBuilder(32);
            for (int i = 0; i < t.Length; i++)
            {
                // Each byte becomes two uppercase hex digits; for example, 10 gives "A", padded to
                // "0A". Sixteen bytes give 32 characters.
                sb.Append(t[i].ToString("X").PadLeft(2, '0'));
            }
            return sb.ToString();
        }


    }
}
