using System.Windows;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Provides data for the scroll event.
    /// </summary>
    public abstract class C1ScrollEventArgs : C1InputEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1ScrollEventArgs"/> class.
        /// </summary>
        /// <param name="scrollHelper">The scroll helper which is creating this event.</param>
        /// <param name="originalArgs">The Mouse or Touch event which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        internal C1ScrollEventArgs(C1ScrollHelper scrollHelper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType)
            : base(originalArgs, pointerType)
        {
            // Internal, so only this assembly can reach the helper. Complete on the delta args
            // goes through it.
            ScrollHelper = scrollHelper;
        }

        /// <summary>
        /// Gets the scroll helper which is creating this event.
        /// </summary>
        internal C1ScrollHelper ScrollHelper { get; private set; }
    }

    /// <summary>
    /// Provides data for the scroll started event.
    /// </summary>
    public class C1ScrollStartedEventArgs : C1ScrollEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1ScrollStartedEventArgs"/> class.
        /// </summary>
        /// <param name="helper">The scroll helper which is generating this event.</param>
        /// <param name="originalArgs">The original input event arg which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        internal C1ScrollStartedEventArgs(C1ScrollHelper helper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType)
            : base(helper, originalArgs, pointerType)
        {
        }
    }

    /// <summary>
    /// Provides data for the scroll delta event.
    /// </summary>
    public class C1ScrollDeltaEventArgs : C1ScrollEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1ScrollDeltaEventArgs"/> class.
        /// </summary>
        /// <param name="helper">The scroll helper which is generating this event.</param>
        /// <param name="originalArgs">The original input event arg which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        /// <param name="deltaScroll">The delta scroll operation.</param>
        /// <param name="cumulativeScroll">The cumulative scroll operation.</param>
        internal C1ScrollDeltaEventArgs(C1ScrollHelper helper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType, double deltaScroll, double cumulativeScroll)
            : base(helper, originalArgs, pointerType)
        {
            // Both values share the sign of MouseWheelEventArgs.Delta. CumulativeScroll already
            // includes DeltaScroll.
            DeltaScroll = deltaScroll;
            CumulativeScroll = cumulativeScroll;
        }

        /// <summary>
        /// Gets the delta scroll operation.
        /// </summary>
        public double DeltaScroll { get; private set; }

        /// <summary>
        /// Gets the cumulative scroll operation.
        /// </summary>
        public double CumulativeScroll { get; private set; }

        /// <summary>
        /// Completes the scroll operation.
        /// </summary>
        public void Complete()
        {
            // Stops the per-frame animation and raises ScrollCompleted with null original args.
            // Any wheel distance not yet animated is dropped, because the next wheel event resets
            // the target to zero.
            ScrollHelper.Complete();
        }
    }

    /// <summary>
    /// Provides data for the scroll completed event.
    /// </summary>
    public class C1ScrollCompletedEventArgs : C1ScrollEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="C1ScrollCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="helper">The scroll helper which is generating this event.</param>
        /// <param name="originalArgs">The original input event arg which triggered this event.</param>
        /// <param name="pointerType">Device type that triggered this event.</param>
        /// <param name="cumulativeScroll">The cumulative scroll operation.</param>
        internal C1ScrollCompletedEventArgs(C1ScrollHelper helper, RoutedEventArgs originalArgs, C1PointerDeviceType pointerType, double cumulativeScroll)
            : base(helper, originalArgs, pointerType)
        {
            // In animated mode the total can fall up to about 0.9 short of the summed wheel
            // deltas, or more if the scroll was completed early.
            CumulativeScroll = cumulativeScroll;
        }

        /// <summary>
        /// Gets the total cumulative scroll ocurred between Pointer Start and Pointer End.
        /// </summary>
        public double CumulativeScroll { get; private set; }
    }
}
