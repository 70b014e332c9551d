/*
 * Touch hit testing maps a point to a destination that receives start and process calls for a
 * manipulation.
 */
using System;

namespace C1.Win.Touch
{
    internal delegate ITouchDestination HitTestDelegate(int x, int y);

    internal interface ITouchDestination
    {
        void StartManipulation(TouchManipulation mp);
        void ProcessManipulation(TouchManipulation mp);
    }

    [Flags]
    internal enum Manipulations
    {
        None = 0,
        TranslateX = 1,
        TranslateY = 2,
        /// <summary>
        /// Translate combines TranslateX and TranslateY (1 | 2 = 3), and All is 1 | 2 | 4 | 8 = 15.
        /// </summary>
        Translate = 3,
        Scale = 4,
        Rotate = 8,
        All = 15,
    }
}
