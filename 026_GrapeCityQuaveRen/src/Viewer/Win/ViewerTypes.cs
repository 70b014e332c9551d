using System;

namespace GrapeCity.QuaveRen.Viewer.Win
{
    /// <summary>
    /// Represents the method that handles the <see cref="Viewer.Find"/> event.
    /// </summary>
    public delegate void FindEventHandler(object sender, FindEventArgs e);

    /// <summary>
    /// Represents the method that handles the ZoomChanged events of the viewer and its thumbnails.
    /// </summary>
    public delegate void ZoomChangedEventHandler(object sender, ZoomChangedEventArgs e);

    /// <summary>
    /// Names the viewer's report pane an operation applies to.
    /// </summary>
    public enum TargetView
    {
        Primary,
        Secondary
    }

    /// <summary>
    /// The type of the obsolete <see cref="Viewer.DisplayUnits"/> property, which nothing reads.
    /// </summary>
    public enum DisplayUnits
    {
    }

    /// <summary>
    /// Marks members that tests leave uncovered (drawing and handle-bound code).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    internal sealed class OutsideCodeCoverageAttribute : Attribute
    {
    }
}
