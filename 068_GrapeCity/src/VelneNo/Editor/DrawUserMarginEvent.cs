/*
 * Handler signature for user-margin drawing, carrying DrawUserMarginEventArgs.
 */
namespace VelneNo.Editor
{
    internal delegate void DrawUserMarginEvent(object sender, DrawUserMarginEventArgs e);
}
