/*
 * Fits a GDI+ gradient brush to a target rectangle by appending transforms to the brush's own
 * matrix, with optional mirroring and rotation. IsGradientBrush tells which brushes
 * ApplyGradientTransform can change; any other brush passes through it untouched.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal static class BrushExtensions
{
    internal static bool IsGradientBrush(this Brush brush)
    {
        return brush is LinearGradientBrush || brush is PathGradientBrush;
    }

    /// <summary>
    /// Every transform uses MatrixOrder.Append, so each one applies after the brush's existing
    /// transform and after the ones before it: scale, then translate, then rotate about the origin.
    /// Angle is in degrees.
    /// </summary>
    internal static void ApplyGradientTransform(this Brush brush, Rectangle bounds, float angle, bool flipX = false, bool flipY = false)
    {
        if (brush is LinearGradientBrush linearBrush)
        {
            float scaleX = bounds.Size.Width / (float)linearBrush.Rectangle.Size.Width;
            float scaleY = bounds.Size.Height / (float)linearBrush.Rectangle.Size.Height;
            float signedScaleX = scaleX * (flipX ? -1 : 1);
            float signedScaleY = scaleY * (flipY ? -1 : 1);
            linearBrush.ScaleTransform(signedScaleX, signedScaleY, System.Drawing.Drawing2D.MatrixOrder.Append);
            // Offset that lands the scaled rectangle on bounds. With rectangle X 10, width 20 and
            // bounds X 50, width 40, scale is 2: unflipped, 40 + (1-2)*10 = 30, so x 10 goes to
            // 20+30 = 50. Flipped, 40 + 10 + 30*2 = 110, so 10 goes to -20+110 = 90 and 30 goes to
            // -60+110 = 50, mirroring the gradient across bounds.
            var offsetX = bounds.X - linearBrush.Rectangle.X;
            if (flipX)
                offsetX += linearBrush.Rectangle.X + (linearBrush.Rectangle.X + linearBrush.Rectangle.Width) * scaleX;
            else
                offsetX += (1.0f - scaleX) * linearBrush.Rectangle.X;
            var offsetY = bounds.Y - linearBrush.Rectangle.Y;
            if (flipY)
                offsetY += linearBrush.Rectangle.Y + (linearBrush.Rectangle.Y + linearBrush.Rectangle.Height) * scaleY;
            else
                offsetY += (1.0f - scaleY) * linearBrush.Rectangle.Y;
            linearBrush.TranslateTransform(offsetX, offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
            linearBrush.RotateTransform(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
        }
        else if (brush is PathGradientBrush pathBrush)
        {
            // Path brushes keep their size. A flip is a scale of -1 followed by a shift of
            // 2X+Width, which mirrors the rectangle about its own center: X 10, width 20 sends 10
            // to 30 and 30 to 10.
            float scaleX = flipX ? -1 : 1;
            float scaleY = flipY ? -1 : 1;
            pathBrush.ScaleTransform(scaleX, scaleY, System.Drawing.Drawing2D.MatrixOrder.Append);
            float offsetX = flipX ? pathBrush.Rectangle.X + (pathBrush.Rectangle.X + pathBrush.Rectangle.Width) : 0;
            float offsetY = flipY ? pathBrush.Rectangle.Y + (pathBrush.Rectangle.Y + pathBrush.Rectangle.Height) : 0;
            pathBrush.TranslateTransform(offsetX, offsetY, System.Drawing.Drawing2D.MatrixOrder.Append);
            if (angle != 0)
            {
                // Rotating about the origin moves the rectangle's center along a circle whose
                // radius is its distance from the origin. Chord is the straight distance the
                // center travels for this angle, and shiftAngle sets the direction of the
                // translate built from it.
                double radians = (angle * Math.PI) / 180;
                double halfAngle = radians / 2;
                double centerX = pathBrush.Rectangle.X + pathBrush.Rectangle.Width / 2.0;
                double centerY = pathBrush.Rectangle.Y + pathBrush.Rectangle.Height / 2.0;
                double radius = Math.Sqrt((centerX * centerX) + (centerY * centerY));
                double chord = 2 * radius * Math.Sin(halfAngle);
                double centerAngle = Math.Acos(centerX / radius);
                double baseAngle = (Math.PI - radians) / 2;
                double shiftAngle = centerAngle - baseAngle;
                double shiftX = chord * Math.Cos(shiftAngle);
                double shiftY = chord * Math.Sin(shiftAngle);
                // This translate is appended after the rotation, like the other appended
                // transforms.
                pathBrush.RotateTransform(angle, System.Drawing.Drawing2D.MatrixOrder.Append);
                pathBrush.TranslateTransform((float)shiftX, (float)shiftY, System.Drawing.Drawing2D.MatrixOrder.Append);
            }
        }
    }
}
