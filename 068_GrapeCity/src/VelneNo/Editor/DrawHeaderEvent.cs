/*
 * Handler signature for header drawing, carrying DrawHeaderEventArgs.
 */
namespace VelneNo.Editor
{
    internal delegate void DrawHeaderEvent(object sender, DrawHeaderEventArgs e);
}
