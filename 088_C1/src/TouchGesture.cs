/*
 * Tracks one touch gesture for one destination. AdvanceTime feeds the current touch points to a
 * ManipulationProcessor, timed in milliseconds since the gesture began. The begin, update and end
 * methods turn manipulation results into TouchManipulation reports on the destination. A gesture
 * that ends with velocity and a set deceleration starts a FlingScroller and registers itself with
 * the TouchProcessor as an inertia session; ContinueInertia, TranslateBy and MoveAndRotate then
 * move the saved final transform until that session ends. Every report also passes through
 * DetectOverscroll, which begins, updates and ends panning on the processor.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using C1.Win.Touch;

internal class TouchGesture
{
    #region Fields

    /// <summary>
    /// Start timestamp, in Ticks (100-nanosecond).
    /// </summary>
    long _firstTimestamp;

    internal TouchProcessor processor;
    internal ITouchDestination destination;
    ManipulationProcessor _manipulationProcessor;
    internal TouchConfiguration configuration;
    /// <summary>
    /// touchPoints goes to the manipulation processor on each AdvanceTime; an empty touchIds lets
    /// MoveAndRotate detach the destination.
    /// </summary>
    internal List<TouchPoint> touchPoints = new List<TouchPoint>(3);
    internal List<int> touchIds = new List<int>(3);

    FlingScroller _momentum;
    /// <summary>
    /// Origin and cumulative transform saved when the gesture ends; inertia offsets are added to
    /// these values, not to the last ones reported.
    /// </summary>
    ManipulationTransform _cumulativeXf;
    float _originX, _originY;
    bool _translating;
    bool _rotating;
    /// <summary>
    /// True while panning started by DetectOverscroll is active on the processor.
    /// </summary>
    bool _detectOverscroll;

    #endregion

    #region Constructor

    internal TouchGesture(TouchProcessor p, ITouchDestination d)
    {
        processor = p;
        destination = d;
        _manipulationProcessor = new ManipulationProcessor(this);
        configuration = new TouchConfiguration(_manipulationProcessor);

        // Expect and anticipate all inputs (and outputs) in our time base, so set the milliseconds
        // offset to the processor's last event timestamp.
        _firstTimestamp = p.LastEventTimestamp;
    }

    #endregion

    #region Processing conditions

    /// <summary>
    /// Phase of a manipulation reported to the destination.
    /// </summary>
    [Flags]
    internal enum ManipulationPhase
    {
        /// <summary>
        /// Update is zero, so it cannot be tested as a bit; it means that no other flag is set.
        /// MoveAndRotate combines End and Move.
        /// </summary>
        Update = 0x0000,
        Begin  = 0x0001,
        End    = 0x0002,
        Move   = 0x0004
    }

    #endregion

    #region Controller methods

    /// <summary>
    /// Converts the tick timestamp into whole milliseconds since the gesture began; 25,000 ticks
    /// later gives 2 ms.
    /// </summary>
    internal void AdvanceTime(long timestamp)
    {
        long ms = (timestamp - _firstTimestamp) / TimeSpan.TicksPerMillisecond;

        // CD option: anticipate inputs before the start (negative)?  Of course not.
        if (ms < 0)
        {
            return;
        }

        // DC option: when the timestamps will overflow the manipulation processor, reset.
        // This occurs at approximately 24 days of continuous input.
        if (ms > int.MaxValue)
        {
            Reset(timestamp);
            return;
        }

        _manipulationProcessor.ProcessContacts((int)ms, touchPoints);
    }

    /// <summary>
    /// Drops all tracked touch ids, ends any active manipulation, and brings a running fling up to
    /// the given time with true, the same call BeginManipulation makes before a new gesture.
    /// </summary>
    internal void Reset(long timestamp)
    {
        touchIds.Clear();

        // Complete any manipulation in progress.
        if (_manipulationProcessor.IsActive)
        {
            _manipulationProcessor.EndManipulation();
        }

        if (_momentum != null && _momentum.IsRunning)
        {
            _momentum.Update(timestamp, true);
        }
    }

    internal bool HasTranslationInertia
    {
        get { return _translating; }
    }

    internal bool HasRotationInertia
    {
        get { return _rotating; }
    }

    /// <summary>
    /// Sends a Begin report with an identity transform at the start point. Whether translation or
    /// rotation inertia is allowed is fixed here, and a NaN deceleration disables that kind.
    /// Without a destination both flags keep their earlier values.
    /// </summary>
    internal void BeginManipulation(float x, float y)
    {
        // Clean up the (old) momentum before starting this new event.
        if (_momentum != null && _momentum.IsRunning)
        {
            _momentum.Update(processor.LastEventTimestamp, true);
        }

        // Invoke the initial/start callback with the Begin phase.
        if (destination != null)
        {
            TouchManipulation tm = new TouchManipulation(
                configuration, ManipulationTransform.Identity, ManipulationPhase.Begin, x, y);

            destination.StartManipulation(tm);
            DetectOverscroll(tm);

            _translating = (_manipulationProcessor.IsTranslating || _manipulationProcessor.RailsEnabled) &&
                !float.IsNaN(configuration.TranslationDeceleration);
            _rotating = _manipulationProcessor.CanRotate && !float.IsNaN(configuration.AngularDeceleration);
        }
    }

    internal void UpdateManipulation(float originX, float originY, ManipulationTransform cumulativeTransform)
    {
        // Simply update the destination.
        if (destination != null)
        {
            TouchManipulation tm = new TouchManipulation(
                configuration, cumulativeTransform, ManipulationPhase.Update, originX, originY);

            destination.ProcessManipulation(tm);
            DetectOverscroll(tm);
        }
    }

    /// <summary>
    /// Chooses between inertia and finishing. Velocity is measured only for the kinds allowed at
    /// begin, and a zero velocity turns that kind off. With inertia, the origin and transform are
    /// saved, the reused FlingScroller starts at the processor's last event time, and the gesture
    /// joins the inertia sessions with no End report yet. Otherwise the End report is sent and the
    /// destination is detached before overscroll is checked.
    /// </summary>
    internal void EndManipulation(float originX, float originY, ManipulationTransform tot)
    {
        if (destination == null)
        {
            return;
        }

        // Any physics?
        float dX = 0;
        float dY = 0;
        float dR = 0;

        if (_translating)
        {
            _manipulationProcessor.ComputeAverageVelocity(out dX, out dY);
            if (dX == 0 && dY == 0)
            {
                _translating = false;
            }
        }

        if (_rotating)
        {
            dR = _manipulationProcessor.ComputeAngularVelocity();
            if (dR == 0)
            {
                _rotating = false;
            }
        }

        if (_translating || _rotating)
        {
            _originX = originX;
            _originY = originY;
            _cumulativeXf = tot;

            // Register this gesture for inertia processing.
            if (_momentum == null)
            {
                _momentum = new FlingScroller(this);
            }
            _momentum.Start(processor.LastEventTimestamp);

            _momentum.Friction = configuration.TranslationDeceleration;
            _momentum.AngularVelocity = configuration.AngularDeceleration;
            if (_translating)
            {
                _momentum.VelocityX = dX;
                _momentum.VelocityY = dY;
            }
            if (_rotating)
            {
                _momentum.Angle = dR;
            }
            processor.AddInertiaSession(this);
        }
        else
        {
            // Invoke the final/completing callback with the End phase.
            TouchManipulation tm = new TouchManipulation(
                configuration, tot, ManipulationPhase.End, originX, originY);
            destination.ProcessManipulation(tm);
            processor.DetachDestination(destination);
            DetectOverscroll(tm);
        }
    }

    /// <summary>
    /// Advances the fling while a destination exists; once it is gone, the gesture removes itself
    /// from the inertia sessions.
    /// </summary>
    internal void ContinueInertia(long timestamp)
    {
        if (destination != null)
        {
            _momentum.Update(timestamp, false);
        }
        else
        {
            processor.RemoveInertiaSession(this);
        }
    }

    /// <summary>
    /// Reports a Move whose offsets are added to the transform saved at the end, which is never
    /// updated here, so dX, dY and dR are totals since inertia began. For example, saved
    /// TranslationX 100 with dX 30 gives 130, and a later dX 45 gives 145, not 175.
    /// </summary>
    internal void TranslateBy(float dX, float dY, float dR)
    {
        if (destination != null)
        {
            // Scale and expansion stay constant.  Just add the new translations
            // and rotation to the initial cumulative transform.
            ManipulationTransform mt = _cumulativeXf;
            mt = new ManipulationTransform(
                mt.TranslationX + dX, mt.TranslationY + dY,
                mt.Scale, mt.Expansion, mt.Rotation + dR);

            TouchManipulation tm = new TouchManipulation(
                configuration, mt, ManipulationPhase.Move, _originX + dX, _originY + dY);
            destination.ProcessManipulation(tm);
            DetectOverscroll(tm);
        }
    }

    /// <summary>
    /// Ends inertia by removing the session first, then sends the final offsets with End and Move
    /// set. The destination is detached only when touchIds is empty.
    /// </summary>
    internal void MoveAndRotate(float dX, float dY, float dR)
    {
        // Obviously include the requested translation.
        processor.RemoveInertiaSession(this);
        if (destination != null)
        {
            ManipulationTransform mt = _cumulativeXf;
            mt = new ManipulationTransform(
                mt.TranslationX + dX, mt.TranslationY + dY,
                mt.Scale, mt.Expansion, mt.Rotation + dR);

            TouchManipulation tm = new TouchManipulation(
                configuration, mt, ManipulationPhase.End | ManipulationPhase.Move,
                _originX + dX, _originY + dY);
            destination.ProcessManipulation(tm);

            DetectOverscroll(tm);

            if (touchIds.Count == 0)
            {
                processor.DetachDestination(destination);
            }
        }
    }
    #endregion

    #region OverScrolling

    /// <summary>
    /// Two-state tracker for processor panning. When idle, it starts once a report has overpan and
    /// BeginPanning accepts it. When active, an End report calls EndPanning, and an UpdatePanning
    /// that returns false stops tracking; either way it goes back to idle. The report that starts
    /// tracking is not also passed to UpdatePanning.
    /// </summary>
    void DetectOverscroll(TouchManipulation tm)
    {
        if (_detectOverscroll)
        {
            if (tm.End)
            {
                processor.EndPanning(tm);
                _detectOverscroll = false;
                return;
            }

            if (!processor.UpdatePanning(tm))
            {
                _detectOverscroll = false;
                return;
            }
        }
        else if (tm.HasOverpan && processor.BeginPanning(tm))
        {
            _detectOverscroll = true;
        }
    }

    #endregion
}
