using System;
using GrapeCity.LicenseManager.Core;

namespace GrapeCity.LicenseManager
{
  /// <summary>
  /// Command line of the licence manager. With no argument it lists the installed products that
  /// CMDUtility found; otherwise it runs the named command with the arguments that follow and
  /// prints the answer. A trailing "true" asks for upgrade or degrade.
  /// </summary>
  internal static class Program
  {
    private static void Main(string[] args)
    {
      if (args.Length == 0)
      {
        foreach (CMDUtility.ProductInfo productInfo in CMDUtility.PRODUCTINFODICT.Values)
          Console.WriteLine("{0}: {1}", (object) productInfo.Name, (object) productInfo.LicenseStatus);
        return;
      }
      switch (args[0])
      {
        case "ActivateOnline":
          Console.WriteLine(CMDUtility.ActivateOnline(args[1], args[2], args[3], args[4], args[5], Program.Flag(args, 6)));
          break;
        case "DeactivateOnline":
          Console.WriteLine(CMDUtility.DeactivateOnline(args[1], Program.Flag(args, 2)));
          break;
        case "ActivateOffline":
          Console.WriteLine(CMDUtility.ActivateOffline(args[1], args[2], args[3], args[4], Program.Flag(args, 5)));
          break;
        case "DeactivateOffline":
          Console.WriteLine(CMDUtility.DeactivateOffline(args[1], args[2], Program.Flag(args, 3)));
          break;
        case "GetAuthenticationNumber":
          Console.WriteLine(CMDUtility.GetAuthenticationNumber(args[1]));
          break;
        default:
          Console.WriteLine("Usage: GrapeCity.LicenseManager [ActivateOnline product key user company email [upgrade] | DeactivateOnline product [degrade] | ActivateOffline product key authNumber licenseKey [upgrade] | DeactivateOffline product key [degrade] | GetAuthenticationNumber product]");
          break;
      }
    }

    private static bool Flag(string[] args, int index) => args.Length > index && bool.Parse(args[index]);
  }
}
