using System;

// The argument and settings types of the touch layer, written from their callers (TouchProcessor, TouchGesture,
// ManipulationProcessor): only the members those callers read and write.
namespace C1.Win.Touch
{
    /// <summary>A tap or touch at a client point (TouchProcessor's Touch, Tap, DoubleTap ... events).</summary>
    internal class TouchEventArgs : EventArgs
    {
        public TouchEventArgs(int x, int y)
        {
            X = x;
            Y = y;
        }

        public int X { get; }

        public int Y { get; }
    }

    /// <summary>
    /// Asked when Windows queries the tablet status of a point; a handler can refuse press-and-hold (right-click by
    /// holding). The third argument, whether the point is where a mouse or pen input just was, is the starting answer.
    /// </summary>
    internal class QueryStatusEventArgs : EventArgs
    {
        public QueryStatusEventArgs(int x, int y, bool allowPressAndHold)
        {
            X = x;
            Y = y;
            AllowPressAndHold = allowPressAndHold;
        }

        public int X { get; }

        public int Y { get; }

        public bool AllowPressAndHold { get; set; }
    }

    /// <summary>
    /// The settings of one gesture. A NaN deceleration turns that kind of inertia off (TouchGesture), and none is set
    /// until a destination sets it.
    /// </summary>
    internal class TouchConfiguration
    {
        public TouchConfiguration(ManipulationProcessor processor)
        {
        }

        public bool AllowPanningFeedback { get; set; }

        public bool PanningAnimateBack { get; set; }

        public float TranslationDeceleration { get; set; } = float.NaN;

        public float AngularDeceleration { get; set; } = float.NaN;

        public float RailsDisplacement { get; set; }

        public float MinimumScaleRotateRadius { get; set; }
    }

    /// <summary>The cumulative transform of a manipulation: translation, scale, expansion and rotation.</summary>
    internal struct ManipulationTransform
    {
        public static readonly ManipulationTransform Identity = new ManipulationTransform(0f, 0f, 1f, 0f, 0f);

        public ManipulationTransform(float translationX, float translationY, float scale, float expansion, float rotation)
        {
            TranslationX = translationX;
            TranslationY = translationY;
            Scale = scale;
            Expansion = expansion;
            Rotation = rotation;
        }

        public float TranslationX { get; }

        public float TranslationY { get; }

        public float Scale { get; }

        public float Expansion { get; }

        public float Rotation { get; }
    }

    /// <summary>
    /// One step of a manipulation handed to its destination. The destination reports how far it was moved past its
    /// bounds (the overpan), which TouchGesture turns into the panning feedback.
    /// </summary>
    internal class TouchManipulation
    {
        readonly TouchGesture.ManipulationPhase phase;

        public TouchManipulation(TouchConfiguration configuration, ManipulationTransform transform, TouchGesture.ManipulationPhase phase, float x, float y)
        {
            Configuration = configuration;
            Transform = transform;
            this.phase = phase;
            X = x;
            Y = y;
        }

        public TouchConfiguration Configuration { get; }

        public ManipulationTransform Transform { get; }

        public float X { get; }

        public float Y { get; }

        /// <summary>The last step of the manipulation.</summary>
        public bool End => (phase & TouchGesture.ManipulationPhase.End) != 0;

        /// <summary>A step of the fling after the fingers left (TouchGesture sends those as Move).</summary>
        public bool Inertia => (phase & TouchGesture.ManipulationPhase.Move) != 0;

        public int OverpanOffsetX { get; set; }

        public int OverpanOffsetY { get; set; }

        public bool HasOverpan => OverpanOffsetX != 0 || OverpanOffsetY != 0;
    }
}
