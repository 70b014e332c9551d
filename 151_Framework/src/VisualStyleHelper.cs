/*
 * Static wrappers over VisualStyleRenderer: an element check that turns any exception into false,
 * a one-off background draw, and a support test matching Animator.CanAnimate.
 */
using System;
using System.Runtime;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;

sealed class VisualStyleHelper
{
    // Methods
    public static bool IsElementDefined(VisualStyleElement element)
    {
        try
        {
            return VisualStyleRenderer.IsElementDefined(element);
        }
        catch
        {
            return false;
        }
    }

    public static void DrawBackground(Graphics g, Rectangle bounds, VisualStyleElement element)
    {
        // A new renderer is built on every call; checking IsElementDefined first lets callers
        // avoid passing an element the renderer rejects.
        VisualStyleRenderer renderer = new VisualStyleRenderer(element);
        renderer.DrawBackground((IDeviceContext)g, bounds);
    }
    public static bool IsSupported
    {
        get
        {
            return (((Application.RenderWithVisualStyles) && (Environment.OSVersion.Version.Major >= 6)));
        }
    }
}
