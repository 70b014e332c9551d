/*
 * Reports design-tool mode as a constant: IsInDesignTool always returns false, so NotInDesignTool
 * always returns true.
 */
using System.Windows;

namespace GrapeCity.Viewer.Common
{
    /// <summary>
    /// 判断是否处于设计时环境中。
    /// </summary>
    internal static class DesignModeDetector
    {
        #region Public Properties

        public static bool IsInDesignTool
        {
            get { return false; }
        }

        public static bool NotInDesignTool
        {
            get { return !IsInDesignTool; }
        }

        #endregion
    }
}
