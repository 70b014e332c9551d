/*
 * Reports design-tool mode as permanently off, so NotInDesignTool is always true.
 */
namespace GrapeCity.Viewer.Common
{
  internal static class DesignModeDetector
  {
    public static bool IsInDesignTool
    {
      get { return false; }
    }

    public static bool NotInDesignTool
    {
      get { return !IsInDesignTool; }
    }
  }
}
