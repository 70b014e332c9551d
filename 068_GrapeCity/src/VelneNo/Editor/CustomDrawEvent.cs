/*
 * Handler signature for custom drawing, carrying CustomDrawEventArgs.
 */
namespace VelneNo.Editor
{
    internal delegate void CustomDrawEvent(object sender, CustomDrawEventArgs e);
}
