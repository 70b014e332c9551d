/*
 * Declares an empty internal class with no members or behavior.
 */
namespace DataVisualization
{
    internal class FrameRequestCallback
    {
    }
}
