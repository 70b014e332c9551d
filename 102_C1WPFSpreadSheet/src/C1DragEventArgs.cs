using System.Windows;
using System.Windows.Input;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Provides data for the drag event.
    /// </summary>
    public abstract class C1DragEventArgs : C1InputEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1DragEventArgs"/> class.
        /// </summary>
        /// <param name="dragHelper">The drag helper which is creating this event.</param>
        /// <param name="originalArgs">The Mouse or Touch event which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        internal C1DragEventArgs(C1DragHelper dragHelper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType)
            : base(originalArgs, pointerType)
        {
            // Kept so that Complete on the delta args can end the drag through the helper that
            // raised the event.
            DragHelper = dragHelper;
        }

        /// <summary>
        /// Gets the drag helper which is creating this event.
        /// </summary>
        public C1DragHelper DragHelper { get; private set; }
    }

    /// <summary>
    /// Provides data for the <see cref="C1DragHelper.DragStarting"/> event.
    /// </summary>
    public class C1DragStartingEventArgs : C1DragEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1DragStartingEventArgs"/> class.
        /// </summary>
        /// <param name="helper">The drag helper which is generating this event.</param>
        /// <param name="originalArgs">The original input event arg which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        /// <param name="mode">Specifies which drag movements this helper responds to.</param>
        /// <param name="captureElementOnPointerPressed">Specifies whether the element should capture the mouse pointer when it's down on this element.</param>
        /// <param name="initialThreshold">Specifies an initial threshold the pointer needs to move to start sending delta events.</param>
        internal C1DragStartingEventArgs(C1DragHelper helper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType, C1DragHelperMode mode, bool captureElementOnPointerPressed, double initialThreshold)
            : base(helper, originalArgs, pointerType)
        {
            // Seeded from the helper's current settings. All three stay settable, and Cancel
            // starts false, so a handler sees these defaults unless it changes them.
            Mode = mode;
            CaptureElementOnPointerPressed = captureElementOnPointerPressed;
            InitialThreshold = initialThreshold;
        }

        /// <summary>
        /// Gets or sets which drag movements this helper responds to.
        /// </summary>
        public C1DragHelperMode Mode { get; set; }

        /// <summary>Gets/Sets the where the element should capture the mouse pointer.</summary>
        public bool CaptureElementOnPointerPressed { get; set; }

        /// <summary>
        /// Gets or sets the initial threshold the pointer needs to move to start sending delta events.
        /// </summary>
        public double InitialThreshold { get; set; }

        /// <summary>
        /// Gets or sets if the drag operation should be canceled before it starts.
        /// </summary>
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Provides data for the <see cref="C1DragHelper.DragStarted"/> event.
    /// </summary>
    public class C1DragStartedEventArgs : C1DragEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1DragStartedEventArgs"/> class.
        /// </summary>
        /// <param name="helper">The drag helper which is generating this event.</param>
        /// <param name="originalArgs">The original input event arg which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        /// <param name="origin">The screen position where the drag event started.</param>
        /// <param name="direction">One of the values of <see cref="C1DragDirection" /> specifying the initial direction of the drag operation.</param>
        internal C1DragStartedEventArgs(C1DragHelper helper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType, Point origin, C1DragDirection direction)
            : base(helper, originalArgs, pointerType)
        {
            // Origin and Direction are fixed at construction. Direction is internal, so outside
            // handlers only see Origin.
            Origin = origin;
            Direction = direction;
        }

        /// <summary>
        /// Gets the screen position where the drag event started.
        /// </summary>
        public Point Origin { get; private set; }
        /// <summary>
        /// Gets one of the values of <see cref="C1DragDirection" /> specifying the initial direction of the drag operation.
        /// </summary>
        internal C1DragDirection Direction { get; private set; }
    }

    /// <summary>
    /// Provides data for the <see cref="C1DragHelper.DragDelta"/> event.
    /// </summary>
    public class C1DragDeltaEventArgs : C1DragEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1DragDeltaEventArgs"/> class.
        /// </summary>
        /// <param name="helper">The drag helper which is generating this event.</param>
        /// <param name="originalArgs">The original input event arg which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        /// <param name="deltaTranslation">The total translation since the last event.</param>
        /// <param name="cumulativeTranslation">The acumulated translations since the drag started.</param>
        /// <param name="isInertial">If the delta event is inertial.</param>
        internal C1DragDeltaEventArgs(C1DragHelper helper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType, Point deltaTranslation, Point cumulativeTranslation, bool isInertial)
            : base(helper, originalArgs, pointerType)
        {
            // DeltaTranslation is the step since the previous delta event, and
            // CumulativeTranslation is the running total since the drag started. For example,
            // moves of (3,0) then (2,1) give deltas (3,0) and (2,1), and cumulative values (3,0)
            // and (5,1).
            DeltaTranslation = deltaTranslation;
            CumulativeTranslation = cumulativeTranslation;
            IsInertial = isInertial;
        }

        /// <summary>
        /// Gets the total translation since the last event.
        /// </summary>
        public Point DeltaTranslation { get; private set; }

        /// <summary>
        /// Gets the acumulated translations since the drag started.
        /// </summary>
        public Point CumulativeTranslation { get; private set; }

        /// <summary>
        /// If the delta event is inertial.
        /// </summary>
        public bool IsInertial { get; private set; }

        /// <summary>
        /// Completes the drag operation.
        /// </summary>
        public void Complete()
        {
            // No input event causes this completion, so null is passed as the original args.
            // Completed handlers must not rely on OriginalArgs being set.
            DragHelper.Complete(null);
        }
    }

    /// <summary>
    /// Provides data for the <see cref="C1DragHelper.DragInertiaStarted"/> event.
    /// </summary>
    public class C1DragInertiaStartedEventArgs : C1DragEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1DragInertiaStartedEventArgs"/> class.
        /// </summary>
        /// <param name="helper">The drag helper which is generating this event.</param>
        /// <param name="originalArgs">The original input event arg which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        /// <param name="finalVelocity">The final velocity of the pointer as it left the screen.</param>
        /// <param name="desiredDeceleration">The desired rate in device independent pixels per second squared to reduce the velocity by.</param>
        internal C1DragInertiaStartedEventArgs(C1DragHelper helper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType, Point finalVelocity, double desiredDeceleration)
            : base(helper, originalArgs, pointerType)
        {
            // Velocity is read-only, but DesiredDeceleration has a public setter so a handler can
            // change the deceleration. It is in device independent pixels per second squared.
            Velocity = finalVelocity;
            DesiredDeceleration = desiredDeceleration;
        }

        /// <summary>
        /// Gets the final velocity of the pointer as it left the screen.
        /// </summary>
        public Point Velocity { get; private set; }

        /// <summary>
        /// Gets the desired rate in device independent pixels per second squared to reduce the velocity by.
        /// </summary>
        public double DesiredDeceleration { get; set; }
    }

    /// <summary>
    /// Provides data for the <see cref="C1DragHelper.DragCompleted"/> event.
    /// </summary>
    public class C1DragCompletedEventArgs : C1DragEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1DragCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="helper">The drag helper which is generating this event.</param>
        /// <param name="originalArgs">The original input event arg which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        /// <param name="cumulativeTranslation">The total amount the pointer has been moved during the manipulation.</param>
        internal C1DragCompletedEventArgs(C1DragHelper helper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType, Point cumulativeTranslation)
            : base(helper, originalArgs, pointerType)
        {
            // The setter is internal, so code in this assembly may adjust the total after the args
            // are created.
            CumulativeTranslation = cumulativeTranslation;
        }

        /// <summary>
        /// Gets the total amount the pointer has been moved during the manipulation.
        /// </summary>
        public Point CumulativeTranslation { get; internal set; }
    }
}
