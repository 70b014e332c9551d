/*
 * Distinguishes the before and after stages of a drawing step.
 */
namespace VelneNo.Editor
{
    internal enum DrawStage
    {
        Before,
        After
    }
}
