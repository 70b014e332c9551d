/*
 * Handler signature for auto-correct events, carrying AutoCorrectEventArgs.
 */
namespace VelneNo.Editor
{
    internal delegate void AutoCorrectEvent(object sender, AutoCorrectEventArgs e);
}
