/*
 * Names two views, primary and secondary, that can be targeted.
 */
using System.Windows;

namespace GrapeCity.QuaveRen.Viewer.Wpf
{
    public enum TargetView
    {
        Primary,
        Secondary
    }
}
