/*
 * Calls the GDI+ flat function GdipWindingModeOutline on a managed GraphicsPath, since the managed
 * class does not expose it. It reads the native handles of the path and of a shared 1 by 1
 * measurement Graphics from their non-public fields through reflection.
 * ReflectionHelper.GetNewName supplies the field names. Both handles are passed with a flatness of
 * 0.25.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;

internal static class GraphicsPathNative
{
    private static FieldInfo nativePath;

    /// <summary>
    /// Looked up once and cached in nativePath; later reads reuse the same FieldInfo.
    /// </summary>
    private static FieldInfo NativePath
    {
        get
        {
            if (nativePath == null)
            {
                nativePath = typeof(GraphicsPath).GetField(GrapeCity.Framework.ReflectionHelper.GetNewName(GrapeCity.Framework.ReflectionType.Field, typeof(GraphicsPath), "nativePath"), (BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField | BindingFlags.SetField));
            }
            return nativePath;
        }
    }
    /// <summary>
    /// Created once for the type and shared by every call, serving as the graphics context the
    /// outline call needs.
    /// </summary>
    public static readonly Graphics MeasurementGraphics = Graphics.FromImage(new Bitmap(1, 1));
    private const float figureTolerance = 0.25f;
    public static void OutlineGraphicsPath(GraphicsPath graphicsPath)
    {
        // The path passed in is changed in place, and nothing is returned to the caller.
        NativeStatusCode status = WindingModeOutline((IntPtr)graphicsPath.GetType().GetField(GrapeCity.Framework.ReflectionHelper.GetNewName(GrapeCity.Framework.ReflectionType.Field,typeof(GraphicsPath),"nativePath"), BindingFlags.GetField|BindingFlags.Instance | BindingFlags.NonPublic).GetValue(graphicsPath), (IntPtr)MeasurementGraphics.GetType().GetField(GrapeCity.Framework.ReflectionHelper.GetNewName(GrapeCity.Framework.ReflectionType.Field, typeof(Graphics), "nativeGraphics"), BindingFlags.GetField | BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MeasurementGraphics), 0.25f);
    }  
    [DllImport("gdiplus.dll", CharSet = CharSet.Unicode, SetLastError = true, ExactSpelling = true, EntryPoint = "GdipWindingModeOutline")]
    private static extern NativeStatusCode WindingModeOutline(IntPtr path, IntPtr graphics, float flatness);

    private enum NativeStatusCode
    {
        Code0 = 0,
        Code1 = 1,
        Code2 = 2,
        Code3 = 3,
        Code4 = 4,
        Code5 = 5,
        Code6 = 6,
        Code7 = 7,
        Code8 = 8,
        Code9 = 9,
        Code10 = 10,
        Code11 = 11,
        Code12 = 12,
        Code13 = 13,
        Code14 = 14,
        Code15 = 15,
        Code16 = 16,
        Code17 = 17,
        Code18 = 18,
        Code19 = 19,
        Code20 = 20,
        Code21 = 21,
    }
}
