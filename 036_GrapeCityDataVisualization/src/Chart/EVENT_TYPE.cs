using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Names the converted code reads by key; their text is hidden, so each holds its key.
    /// </summary>
    public static class EVENT_TYPE
    {
        public const string MOUSE_WHEEL = "MOUSE_WHEEL";
        public const string GESTURE_TWO_FINGER_SCROLL = "GESTURE_TWO_FINGER_SCROLL";
        public const string RIGHT_DRAG = "RIGHT_DRAG";
    }
}
