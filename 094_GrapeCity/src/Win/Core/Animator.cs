/*
 * Drives a value from start to end by calling an action synchronously on the calling thread,
 * sizing each step from the measured average frame time so the run ends near the requested
 * duration.
 */
using System;

namespace GrapeCity.Win.Core
{
    internal static class Animator
    {

        public static void SynchronouslyAnimate(int start, int end, double duration, Action<int> action)
        {
            SynchronouslyAnimate(start, end, new TimeSpan(0, 0, 0, 0, (int)duration), action);
        }

        public static void SynchronouslyAnimate(int start, int end, System.TimeSpan duration, Action<int> action)
        {
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            try
            {
                var frameCount = 0;
                var current = start;
                while (true)
                {
                    ++frameCount;

                    action(current);
                    // This is the average time per frame so far, kept at one tick or more so the
                    // division below is never by zero.
                    var ticksPerFrame = Math.Max(1L, stopwatch.Elapsed.Ticks / frameCount);
                    var remainingFrames = (int)((duration.Ticks - stopwatch.Elapsed.Ticks) / ticksPerFrame);

                    if (remainingFrames <= 0)
                        break;

                    // Integer division spreads the remaining distance over the remaining frames:
                    // at 0 heading to 100 with 4 frames left, current becomes 25.
                    current += (end - current) / remainingFrames;
                }
                if (current != end)
                {
                    action(end);
                }
            }
            finally
            {
                stopwatch.Stop();
            }
        }

    }
}
