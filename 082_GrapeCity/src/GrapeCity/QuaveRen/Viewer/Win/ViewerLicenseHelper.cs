/*
 * Maps a license object to a LicenseLevel. A license that is not a PowerToolsLicense, or one that
 * is empty, missing, invalid or expired, gives Unlicensed. Otherwise full-function versus
 * evaluation and the presence of a valid standard license choose one of four levels.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.Licenses;
namespace GrapeCity.QuaveRen.Viewer.Win
{
  internal static class ViewerLicenseHelper
  {
    public static LicenseLevel GetLicenseLevel(System.ComponentModel.License license)
    {
      if (license is PowerToolsLicense prLicense)
      {
        bool correct = !prLicense.IsEmpty && prLicense.Exist && prLicense.Valid && !prLicense.Expired;
        if (!correct)
          return LicenseLevel.Unlicensed;
      
        // With no valid standard license the result is one of the viewer-only levels.
        bool containsViewerLicence = !prLicense.HasValidStandardLicense;
      
        if (!prLicense.FullFunction)
        {
          return containsViewerLicence ? LicenseLevel.EvalViewer : LicenseLevel.EvalStandard;
        }
        else
        {
          return containsViewerLicence ? LicenseLevel.StandardViewer : LicenseLevel.StandardDesigner;
        }
      }
      return LicenseLevel.Unlicensed;
    }
  }
}
