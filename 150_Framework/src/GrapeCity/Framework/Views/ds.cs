/*
 * Carries element messages and their routing state, turns gesture input into routed gesture
 * messages, hosts a frame created on first use, and supplies a placeholder IME device. A message
 * travels as ElementMessageEventArgs, which holds a command id, a payload, a RoutingInfo and a
 * resolved target path. GestureDevice registers fourteen gesture command ids and recognises them
 * by id range. MessagePipeGestureDevice hooks its owner's pipe stages to hit-test a target, create
 * begin and end messages when a gesture changes element, track the last arguments and deliver
 * along the path. FrameElementHost raises cancelable events around showing and hiding, and sends
 * or posts messages into its frame's pipe.
 */
using System;
using System.ComponentModel;
using System.Drawing;

/// <summary>
/// Routing state for one message as it moves through the pipe: where it started, where it came from
/// and where it is going. ElementMessageEventArgs keeps the instance it is given, so every holder
/// of the same RoutingInfo sees changes made to it.
/// </summary>
internal class RoutingInfo
{
    /// <summary>
    /// Set by the first SourceElement assignment made while it is still null; later source changes
    /// leave it as it is.
    /// </summary>
    private GrapeCity.Framework.Views.IElement _rootElement;
    private GrapeCity.Framework.Views.IElement _sourceElement;
    private GrapeCity.Framework.Views.IElement _targetElement;
    private bool _isHandled;

    /// <summary>
    /// Builds a new instance on every read, so a caller that changes the result cannot affect other
    /// callers of Empty.
    /// </summary>
    public static RoutingInfo Empty
    {
        get
        {
            return new RoutingInfo();
        }
    }

    public GrapeCity.Framework.Views.IElement RootElement
    {
        get
        {
            return this._rootElement;
        }
    }

    public GrapeCity.Framework.Views.IElement SourceElement
    {
        get
        {
            return this._sourceElement;
        }
        // The first non-null assignment also fixes RootElement; for example, setting A and then B
        // leaves RootElement as A and SourceElement as B. Assigning null while RootElement is null
        // leaves it null, so a later non-null value still becomes the root.
        set
        {
            if (this._rootElement == null)
            {
                this._rootElement = value;
            }
            this._sourceElement = value;
        }
    }

    /// <summary>
    /// Filled in by pipe stages: MessagePipeGestureDevice sets it from a hit test or its tracked
    /// target, and FrameElementHost sets it from GetRouteTarget. Once it is non-null,
    /// OnProcessGesture skips its own targeting.
    /// </summary>
    public GrapeCity.Framework.Views.IElement TargetElement
    {
        get
        {
            return this._targetElement;
        }
        set
        {
            this._targetElement = value;
        }
    }

    public bool IsHandled
    {
        get
        {
            return this._isHandled;
        }
        set
        {
            this._isHandled = value;
        }
    }
}

/// <summary>
/// Event data for one element message: the command id, a payload whose type depends on the message,
/// the routing state, and the element path it is delivered along.
/// </summary>
internal class ElementMessageEventArgs : System.EventArgs
{
    private CommandId _message;
    private object _payload;
    private RoutingInfo _route;
    private GrapeCity.Framework.Views.IElement[] _targets;

    /// <summary>
    /// Starts with a fresh empty RoutingInfo, so source and target are null until a sender such as
    /// DispatchRoutedMessage fills them in.
    /// </summary>
    public ElementMessageEventArgs(CommandId message, object payload)
    {
        this._message = message;
        this._payload = payload;
        this._route = new RoutingInfo();
    }

    /// <summary>
    /// Keeps the given route by reference, so the message shares routing state with whoever else
    /// holds it. The route must not be null for the gesture handlers here, which read Route without
    /// a check.
    /// </summary>
    public ElementMessageEventArgs(CommandId message, object payload, RoutingInfo route)
    {
        this._message = message;
        this._payload = payload;
        this._route = route;
    }

    public CommandId Message
    {
        get
        {
            return this._message;
        }
    }

    public object Payload
    {
        get
        {
            return this._payload;
        }
        // Only code in the same assembly can replace the payload; outside code can only read it.
        internal set
        {
            this._payload = value;
        }
    }

    public RoutingInfo Route
    {
        get
        {
            return this._route;
        }
    }

    /// <summary>
    /// Null until OnResolveTarget fills it with the path from source to target, and
    /// OnNotifierProcessed delivers nothing while it is null. A path set earlier is kept, because
    /// OnResolveTarget only fills an empty value.
    /// </summary>
    public GrapeCity.Framework.Views.IElement[] Targets
    {
        get
        {
            return this._targets;
        }
        set
        {
            this._targets = value;
        }
    }
}

/// <summary>
/// Its HandleMessage does nothing, so a message given to this handler has no effect.
/// </summary>
internal class DefaultMessageHandler : MessageHandler
{
    public void HandleMessage(ElementMessageEventArgs message, object element)
    {
    }
}

namespace GrapeCity.Framework.Views
{
    /// <summary>
    /// Base for gesture input. It owns the shared gesture command ids and the range check, while
    /// subclasses track the current target, the last begin arguments and the last received
    /// arguments.
    /// </summary>
    internal abstract class GestureDevice : InputDevice
    {
        public static readonly CommandId GestureNotifyMessage;
        public static readonly CommandId GestureBeginMessage;
        public static readonly CommandId GestureEndMessage;
        public static readonly CommandId PanBeginMessage;
        public static readonly CommandId PanMessage;
        public static readonly CommandId PanEndMessage;
        public static readonly CommandId PressAndTapMessage;
        public static readonly CommandId RotateBeginMessage;
        public static readonly CommandId RotateMessage;
        public static readonly CommandId RotateEndMessage;
        public static readonly CommandId TwoFingerTapMessage;
        public static readonly CommandId ZoomBeginMessage;
        public static readonly CommandId ZoomMessage;
        public static readonly CommandId ZoomEndMessage;
        /// <summary>
        /// Ids of the first and last registered gesture messages; they bound the range that
        /// IsGestureMessage accepts.
        /// </summary>
        private static uint _minMessageId;
        private static uint _maxMessageId;

        public abstract bool Enabled
        {
            get;
            set;
        }

        public abstract GrapeCity.Framework.Views.GestureEventArgs LastBeginEventArgs
        {
            get;
        }

        public abstract GrapeCity.Framework.Views.GestureEventArgs LastEventArgs
        {
            get;
        }

        public abstract GrapeCity.Framework.Views.IElement Target
        {
            get;
        }

        /// <summary>
        /// Each id is registered with GestureEventArgs as its payload type and with its own
        /// InputMessageRouter instance. The range bounds are read from the first and last
        /// registrations, so IsGestureMessage recognises only messages whose ids fall between
        /// GestureNotify's and ZoomEnd's.
        /// </summary>
        static GestureDevice()
        {
            GestureNotifyMessage = VisualRegistry.Registry.Register("GestureNotify", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            GestureBeginMessage = VisualRegistry.Registry.Register("GestureBegin", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            GestureEndMessage = VisualRegistry.Registry.Register("GestureEnd", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            PanBeginMessage = VisualRegistry.Registry.Register("PanBegin", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            PanMessage = VisualRegistry.Registry.Register("Pan", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            PanEndMessage = VisualRegistry.Registry.Register("PanEnd", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            PressAndTapMessage = VisualRegistry.Registry.Register("PressAndTap", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            RotateBeginMessage = VisualRegistry.Registry.Register("RotateBegin", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            RotateMessage = VisualRegistry.Registry.Register("Rotate", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            RotateEndMessage = VisualRegistry.Registry.Register("RotateEnd", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            TwoFingerTapMessage = VisualRegistry.Registry.Register("TwoFingerTap", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            ZoomBeginMessage = VisualRegistry.Registry.Register("ZoomBegin", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            ZoomMessage = VisualRegistry.Registry.Register("Zoom", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            ZoomEndMessage = VisualRegistry.Registry.Register("ZoomEnd", typeof(GrapeCity.Framework.Views.GestureEventArgs), new InputMessageRouter());
            _minMessageId = GestureNotifyMessage.Id;
            _maxMessageId = ZoomEndMessage.Id;
        }

        internal GestureDevice(GrapeCity.Framework.Views.IElementContainer container) : base(container)
        {
        }

        /// <summary>
        /// Inclusive range test on the numeric id. GestureNotify's id and ZoomEnd's id both count,
        /// and so does any id in between, whatever message it belongs to.
        /// </summary>
        public static bool IsGestureMessage(CommandId messageId)
        {
            return messageId.Id >= _minMessageId && messageId.Id <= _maxMessageId;
        }
    }
}

/// <summary>
/// Gesture device that works entirely through handlers on its owner's message pipe. The handlers
/// share the target and last-argument fields: OnProcessGesture sets them, and OnTrackLastEvent
/// clears them when GestureEnd goes through.
/// </summary>
internal class MessagePipeGestureDevice : GrapeCity.Framework.Views.GestureDevice
{
    private bool _enabled;
    private GrapeCity.Framework.Views.GestureEventArgs _lastEventArgs;
    private GrapeCity.Framework.Views.GestureEventArgs _lastBeginEventArgs;
    private GrapeCity.Framework.Views.IElement _target;

    /// <summary>
    /// Subscribes to five events on the owner's pipe. Each handler first checks IsGestureMessage,
    /// so other messages pass through untouched.
    /// </summary>
    internal MessagePipeGestureDevice(GrapeCity.Framework.Views.IElementContainer container) : base(container)
    {
        GrapeCity.Framework.Views.DispatchingElementMessagePipe messagePipe = Owner.MessagePipe;
        messagePipe.ProcessFilter.ProcessBy += new CancelableMessageHandler(this.OnFilterProcess);
        messagePipe.Processor.ProcessBy += new CancelableMessageHandler(this.OnProcessorProcess);
        messagePipe.Processor.Processing += new CancelableHandler(this.OnProcessorProcessing);
        messagePipe.Notifier.ProcessBy += new CancelableMessageHandler(this.OnNotifierProcess);
        messagePipe.Notifier.Processed += new CancelableHandler(this.OnNotifierProcessed);
    }

    public override bool Enabled
    {
        get
        {
            return _enabled;
        }
        set
        {
            _enabled = value;
        }
    }

    public override GrapeCity.Framework.Views.GestureEventArgs LastBeginEventArgs
    {
        get
        {
            return this._lastBeginEventArgs;
        }
    }

    public override GrapeCity.Framework.Views.GestureEventArgs LastEventArgs
    {
        get
        {
            return _lastEventArgs;
        }
    }

    public override GrapeCity.Framework.Views.IElement Target
    {
        get
        {
            return this._target;
        }
    }

    /// <summary>
    /// Filter-stage handler that passes gesture messages to the overridable OnGestureEnded hook,
    /// which does nothing here.
    /// </summary>
    private void OnFilterProcess(PipeContext context, ElementMessageEventArgs message, System.ComponentModel.CancelEventArgs e)
    {
        if (GrapeCity.Framework.Views.GestureDevice.IsGestureMessage(message.Message))
        {
            this.OnGestureEnded(context, message, e);
        }
    }

    /// <summary>
    /// Hook for subclasses; the base does nothing and leaves e uncancelled.
    /// </summary>
    protected virtual void OnGestureEnded(PipeContext context, ElementMessageEventArgs message, System.ComponentModel.CancelEventArgs e)
    {
    }

    private void OnProcessorProcess(PipeContext context, ElementMessageEventArgs message, System.ComponentModel.CancelEventArgs e)
    {
        if (GrapeCity.Framework.Views.GestureDevice.IsGestureMessage(message.Message))
        {
            this.OnProcessGesture(context, message, e);
        }
    }

    /// <summary>
    /// Picks the element a gesture message goes to and keeps the device's target in step with it. A
    /// route that already has a target is left alone; otherwise the payload's location is
    /// hit-tested against the owner.
    /// </summary>
    protected virtual void OnProcessGesture(PipeContext context, ElementMessageEventArgs message, System.ComponentModel.CancelEventArgs e)
    {
        if (message.Route.TargetElement != null)
        {
            return;
        }
        // Precondition: gesture messages carry GestureEventArgs, because gesture is dereferenced
        // below without a null check.
        GrapeCity.Framework.Views.GestureEventArgs gesture = message.Payload as GrapeCity.Framework.Views.GestureEventArgs;
        GrapeCity.Framework.Views.IElement hitElement = GrapeCity.Framework.Views.Visual.HitTest(Owner, gesture.Location);
        // A notify message only records which element is under the point; it does not change the
        // tracked target or the last arguments.
        if (message.Message == GrapeCity.Framework.Views.GestureDevice.GestureNotifyMessage)
        {
            message.Route.TargetElement = hitElement;
            return;
        }
        // A new gesture begins while an element may still hold the previous one. Any old target is
        // closed first, and then the hit element becomes the target; that target can be null if
        // nothing was hit.
        if (message.Message == GrapeCity.Framework.Views.GestureDevice.GestureBeginMessage)
        {
            if (Target != null)
            {
                // If the last tracked arguments are not flagged as an end (flag 4), the old target
                // receives a created Pan, Rotate or Zoom end message built from the last begin
                // arguments. For other gesture types TryCreateGestureMessage returns false, and
                // only the GestureEnd below is sent.
                if (_lastEventArgs != null && !_lastEventArgs.IsEnd)
                {
                    CommandId endMessage = null;
                    GrapeCity.Framework.Views.GestureEventArgs endEventArgs = null;
                    if (this.TryCreateGestureMessage(false, this._lastBeginEventArgs, ref endMessage, ref endEventArgs))
                    {
                        Target.Dispatcher.SynchronouslyDispatch(endMessage, endEventArgs);
                    }
                }
                // Flags value 4 makes IsEnd true and IsBegin false on this GestureEnd; it carries
                // type 0, no arguments and an empty point.
                Target.Dispatcher.SynchronouslyDispatch(GrapeCity.Framework.Views.GestureDevice.GestureEndMessage, new GrapeCity.Framework.Views.GestureEventArgs(this, 4u, 0u, 0ul, default(System.Drawing.Point)));
            }
            this._target = hitElement;
        }
        else if (message.Message != GrapeCity.Framework.Views.GestureDevice.GestureEndMessage && !gesture.IsEnd && Target == null && hitElement != null)
        {
            // This branch handles a continuing gesture with no target yet and an element under the
            // point. The hit element first receives a created GestureBegin (flags 1, so IsBegin is
            // true), then the specific Pan, Rotate or Zoom begin built from the current arguments.
            // Target was null on entry and is read again after the synchronous dispatch, so this
            // step depends on that dispatch having set Target, as the GestureBegin branch above
            // does.
            hitElement.Dispatcher.SynchronouslyDispatch(GrapeCity.Framework.Views.GestureDevice.GestureBeginMessage, new GrapeCity.Framework.Views.GestureEventArgs(this, 1u, 0u, 0ul, gesture.Location));
            CommandId beginMessage = null;
            GrapeCity.Framework.Views.GestureEventArgs beginEventArgs = null;
            if (this.TryCreateGestureMessage(true, gesture, ref beginMessage, ref beginEventArgs))
            {
                Target.Dispatcher.SynchronouslyDispatch(beginMessage, beginEventArgs);
            }
        }
        // Gesture messages follow the tracked element; without one they fall back to the source
        // element, so the route target stays null only when both are null.
        if (Target != null)
        {
            message.Route.TargetElement = Target;
        }
        else
        {
            message.Route.TargetElement = message.Route.SourceElement;
        }
        // Only arguments flagged as a begin (bit 1) are remembered here. For example, flags 3
        // (begin plus inertia) count, but flags 2 do not.
        if (gesture.IsBegin)
        {
            this._lastBeginEventArgs = gesture;
            _lastEventArgs = gesture;
        }
    }

    /// <summary>
    /// Maps a gesture's type to its specific begin or end message and copies the type-specific
    /// values into new arguments. Only PAN, ROTATE and ZOOM produce a message; any other type
    /// returns false and leaves both ref arguments unchanged. Every created argument object carries
    /// flags value 1, so its IsBegin is true whatever begin is.
    /// </summary>
    private bool TryCreateGestureMessage(bool begin, GrapeCity.Framework.Views.GestureEventArgs gesture, ref CommandId messageId, ref GrapeCity.Framework.Views.GestureEventArgs eventArgs)
    {
        bool created = false;
        // The id is taken back from the type, so the copy reports the same Type as the source.
        uint gestureId = (uint)gesture.Type;
        switch (gesture.Type)
        {
            case GrapeCity.Framework.Views.GestureType.PAN:
                created = true;
                messageId = begin ? GrapeCity.Framework.Views.GestureDevice.PanBeginMessage : GrapeCity.Framework.Views.GestureDevice.PanEndMessage;
                eventArgs = new GrapeCity.Framework.Views.GestureEventArgs(this, 1u, gestureId, gesture.GestureArguments, gesture.Location, gesture.PanTranslation, gesture.PanVelocity, gesture.OverPan, gesture.DistanceBetweenFingers);
                break;
            case GrapeCity.Framework.Views.GestureType.ROTATE:
                created = true;
                messageId = begin ? GrapeCity.Framework.Views.GestureDevice.RotateBeginMessage : GrapeCity.Framework.Views.GestureDevice.RotateEndMessage;
                eventArgs = new GrapeCity.Framework.Views.GestureEventArgs(this, 1u, gestureId, gesture.GestureArguments, gesture.Location, gesture.RotateAngle);
                break;
            case GrapeCity.Framework.Views.GestureType.ZOOM:
                created = true;
                messageId = begin ? GrapeCity.Framework.Views.GestureDevice.ZoomBeginMessage : GrapeCity.Framework.Views.GestureDevice.ZoomEndMessage;
                eventArgs = new GrapeCity.Framework.Views.GestureEventArgs(this, 1u, gestureId, gesture.GestureArguments, gesture.Location, gesture.Center, gesture.ZoomFactor, gesture.DistanceBetweenFingers);
                break;
        }
        return created;
    }

    /// <summary>
    /// Processing-stage handler that passes gesture messages to OnTrackLastEvent.
    /// </summary>
    private void OnProcessorProcessing(PipeContext context, ElementMessageEventArgs message)
    {
        if (GrapeCity.Framework.Views.GestureDevice.IsGestureMessage(message.Message))
        {
            this.OnTrackLastEvent(context, message);
        }
    }

    /// <summary>
    /// GestureEnd clears the target and both remembered argument sets, so the next hit element can
    /// start a new gesture. GestureBegin itself is not recorded. Every other gesture message
    /// replaces the last arguments with its payload, which becomes null if the payload is not
    /// GestureEventArgs.
    /// </summary>
    protected virtual void OnTrackLastEvent(PipeContext context, ElementMessageEventArgs message)
    {
        if (message.Message == GrapeCity.Framework.Views.GestureDevice.GestureEndMessage)
        {
            this._target = null;
            this._lastBeginEventArgs = null;
            _lastEventArgs = null;
            return;
        }
        if (message.Message != GrapeCity.Framework.Views.GestureDevice.GestureBeginMessage)
        {
            _lastEventArgs = message.Payload as GrapeCity.Framework.Views.GestureEventArgs;
        }
    }

    /// <summary>
    /// In the notifier stage, only a gesture message whose route has both a source and a target
    /// gets its element path resolved.
    /// </summary>
    private void OnNotifierProcess(PipeContext context, ElementMessageEventArgs message, System.ComponentModel.CancelEventArgs e)
    {
        if (GrapeCity.Framework.Views.GestureDevice.IsGestureMessage(message.Message) && message.Route.SourceElement != null && message.Route.TargetElement != null)
        {
            this.OnResolveTarget(context, message, e);
        }
    }

    /// <summary>
    /// Fills Targets with the path GetElementPath computes between the route's source and target; a
    /// path that is already set is kept.
    /// </summary>
    protected virtual void OnResolveTarget(PipeContext context, ElementMessageEventArgs message, System.ComponentModel.CancelEventArgs e)
    {
        if (message.Targets == null)
        {
            message.Targets = ElementUtilities.Instance.GetElementPath(message.Route.SourceElement, message.Route.TargetElement);
        }
    }

    /// <summary>
    /// Messages with a resolved path are delivered after the notifier stage.
    /// </summary>
    private void OnNotifierProcessed(PipeContext context, ElementMessageEventArgs message)
    {
        if (message.Targets != null && GrapeCity.Framework.Views.GestureDevice.IsGestureMessage(message.Message))
        {
            this.OnDispatchToElements(context, message);
        }
    }

    /// <summary>
    /// Delivers the message to each element on the path in order. An element other than the owner
    /// that is itself a container receives the whole message as a ForwardMessage, and the loop
    /// returns there, so later path elements are not visited by this loop.
    /// </summary>
    protected virtual void OnDispatchToElements(PipeContext context, ElementMessageEventArgs message)
    {
        GrapeCity.Framework.Views.IElement[] targets = message.Targets;
        for (int index = 0; index < targets.Length; index++)
        {
            GrapeCity.Framework.Views.IElement element = targets[index];
            GrapeCity.Framework.Views.IElementMessageProcessor processor;
            if (!object.ReferenceEquals(element, Owner))
            {
                GrapeCity.Framework.Views.IElementContainer container = element as GrapeCity.Framework.Views.IElementContainer;
                if (container != null)
                {
                    container.Dispatcher.SynchronouslyDispatch(MessageConstants.ForwardMessage, message);
                    return;
                }
            }
            // Every path element is cast to IChaos, so each one must implement it or the cast
            // throws InvalidCastException. Elements that expose an IElementMessageProcessor get
            // the message id, payload and route; the rest go to the handler attached to the
            // message id.
            processor = ((GrapeCity.Framework.Views.IChaos)targets[index]).Query<GrapeCity.Framework.Views.IElementMessageProcessor>();
            if (processor != null)
            {
                processor.Process(message.Message, message.Payload, message.Route);
            }
            else
            {
                message.Message.Handler.HandleMessage(message, targets[index]);
            }
        }
    }
}

namespace GrapeCity.Framework.Views
{
    /// <summary>
    /// Gesture input data: a flag word, a gesture type id, a raw argument value, a location, and
    /// values that only pan, rotate or zoom fill in. Fields that a constructor does not take keep
    /// their default zero values.
    /// </summary>
    internal class GestureEventArgs : System.EventArgs
    {
        private GrapeCity.Framework.Views.GestureDevice _device;
        private readonly uint _dwFlags;
        private uint _gestureID;
        private ulong _gestureArguments;
        private System.Drawing.Point _location;
        private System.Drawing.Point _center;
        private double _rotateAngle;
        private double _zoomFactor;
        private System.Drawing.Size _panTranslation;
        private System.Drawing.Size _panVelocity;
        private uint _distanceBetweenFingers;
        private System.Drawing.Size _overPan;

        /// <summary>
        /// Every overload chains to this constructor. Center starts equal to location, so only the
        /// zoom overload gives it a separate value.
        /// </summary>
        internal GestureEventArgs(GrapeCity.Framework.Views.GestureDevice device, uint flags, uint gestureId, ulong gestureArguments, System.Drawing.Point location)
        {
            _device = device;
            _dwFlags = flags;
            _gestureID = gestureId;
            _gestureArguments = gestureArguments;
            _location = location;
            _center = location;
        }

        /// <summary>
        /// Pan arguments: translation, velocity, over-pan and finger distance, on top of the base
        /// values.
        /// </summary>
        internal GestureEventArgs(GrapeCity.Framework.Views.GestureDevice device, uint flags, uint gestureId, ulong gestureArguments, System.Drawing.Point location, System.Drawing.Size panTranslation, System.Drawing.Size panVelocity, System.Drawing.Size overPan, uint distanceBetweenFingers) : this(device, flags, gestureId, gestureArguments, location)
        {
            _panTranslation = panTranslation;
            _panVelocity = panVelocity;
            _overPan = overPan;
            _distanceBetweenFingers = distanceBetweenFingers;
        }

        /// <summary>
        /// Zoom arguments: a separate center point, the zoom factor and the finger distance.
        /// </summary>
        internal GestureEventArgs(GrapeCity.Framework.Views.GestureDevice device, uint flags, uint gestureId, ulong gestureArguments, System.Drawing.Point location, System.Drawing.Point centerPoint, double zoomFactor, uint distanceBetweenFingers) : this(device, flags, gestureId, gestureArguments, location)
        {
            _center = centerPoint;
            _zoomFactor = zoomFactor;
            _distanceBetweenFingers = distanceBetweenFingers;
        }

        /// <summary>
        /// Rotate arguments: the rotation angle only.
        /// </summary>
        internal GestureEventArgs(GrapeCity.Framework.Views.GestureDevice device, uint flags, uint gestureId, ulong gestureArguments, System.Drawing.Point location, double rotateAngle) : this(device, flags, gestureId, gestureArguments, location)
        {
            _rotateAngle = rotateAngle;
        }

        /// <summary>
        /// The stored id cast to GestureType. An id with no matching member still casts, and such a
        /// value takes the default path in Offset and TryCreateGestureMessage.
        /// </summary>
        public GrapeCity.Framework.Views.GestureType Type
        {
            get
            {
                return (GrapeCity.Framework.Views.GestureType)_gestureID;
            }
        }

        public GrapeCity.Framework.Views.GestureDevice Device
        {
            get
            {
                return _device;
            }
        }

        public uint Flags
        {
            get
            {
                return _dwFlags;
            }
        }

        public ulong GestureArguments
        {
            get
            {
                return _gestureArguments;
            }
        }

        public System.Drawing.Point Location
        {
            get
            {
                return _location;
            }
        }

        /// <summary>
        /// Flag word bits: 1 means begin, 2 means inertia and 4 means end. They can combine; for
        /// example, flags 5 reports both IsBegin and IsEnd.
        /// </summary>
        public bool IsBegin
        {
            get
            {
                return (_dwFlags & 1u) != 0u;
            }
        }

        public bool IsEnd
        {
            get
            {
                return (_dwFlags & 4u) != 0u;
            }
        }

        public bool IsInertia
        {
            get
            {
                return (_dwFlags & 2u) != 0u;
            }
        }

        public double RotateAngle
        {
            get
            {
                return _rotateAngle;
            }
        }

        public System.Drawing.Point Center
        {
            get
            {
                return _center;
            }
        }

        public double ZoomFactor
        {
            get
            {
                return _zoomFactor;
            }
        }

        public System.Drawing.Size PanTranslation
        {
            get
            {
                return _panTranslation;
            }
        }

        public System.Drawing.Size PanVelocity
        {
            get
            {
                return _panVelocity;
            }
        }

        public uint DistanceBetweenFingers
        {
            get
            {
                return _distanceBetweenFingers;
            }
        }

        /// <summary>
        /// OverPan is the only value that can change after construction.
        /// </summary>
        public System.Drawing.Size OverPan
        {
            get
            {
                return _overPan;
            }
            set
            {
                _overPan = value;
            }
        }

        /// <summary>
        /// Returns a copy moved by diff, rebuilt through the overload for the gesture's type so its
        /// type-specific values carry over. For example, location (10, 20) with diff (5, -3) gives
        /// (15, 17). Only ZOOM shifts Center as well; PAN and ROTATE copies get Center equal to the
        /// new location through the base constructor, and other types keep only the base values.
        /// </summary>
        public static GrapeCity.Framework.Views.GestureEventArgs Offset(GrapeCity.Framework.Views.GestureEventArgs gesture, System.Drawing.Point diff)
        {
            uint gestureId = (uint)gesture.Type;
            System.Drawing.Point location = new System.Drawing.Point(gesture.Location.X + diff.X, gesture.Location.Y + diff.Y);
            switch (gesture.Type)
            {
                case GrapeCity.Framework.Views.GestureType.PAN:
                    return new GrapeCity.Framework.Views.GestureEventArgs(gesture.Device, gesture.Flags, gestureId, gesture.GestureArguments, location, gesture.PanTranslation, gesture.PanVelocity, gesture.OverPan, gesture.DistanceBetweenFingers);
                case GrapeCity.Framework.Views.GestureType.ROTATE:
                    return new GrapeCity.Framework.Views.GestureEventArgs(gesture.Device, gesture.Flags, gestureId, gesture.GestureArguments, location, gesture.RotateAngle);
                case GrapeCity.Framework.Views.GestureType.ZOOM:
                    System.Drawing.Point center = new System.Drawing.Point(gesture.Center.X + diff.X, gesture.Center.Y + diff.Y);
                    return new GrapeCity.Framework.Views.GestureEventArgs(gesture.Device, gesture.Flags, gestureId, gesture.GestureArguments, location, center, gesture.ZoomFactor, gesture.DistanceBetweenFingers);
            }
            return new GrapeCity.Framework.Views.GestureEventArgs(gesture.Device, gesture.Flags, gestureId, gesture.GestureArguments, location);
        }
    }
}

/// <summary>
/// Hosts an element in a frame container that is created on first use. The _inShowing and _inHiding
/// flags stop the cancelable show and hide events from being raised again by calls made from their
/// own handlers.
/// </summary>
internal abstract class FrameElementHost : System.IDisposable
{
    private GrapeCity.Framework.Views.IElement _element;
    private GrapeCity.Framework.Views.IElement _currentElement;
    private GrapeCity.Framework.Views.Windows.FrameElementContainer _frame;
    private bool _inShowing;
    private bool _inHiding;
    /// <summary>
    /// When true, Hide posts its closing window message instead of sending it.
    /// </summary>
    private bool _postHideMessage;
    /// <summary>
    /// Kept even when there is no frame, and applied to each new frame in InitializeFrame.
    /// </summary>
    private bool _visible = true;

    public FrameElementHost(GrapeCity.Framework.Views.IElement element)
    {
        this._element = element;
    }

    public FrameElementHost(GrapeCity.Framework.Views.IElement element, bool postHideMessage)
    {
        this._element = element;
        this._postHideMessage = postHideMessage;
    }

    /// <summary>
    /// Suppresses finalization, then releases the frame through Dispose(true).
    /// </summary>
    public void Dispose()
    {
        System.GC.SuppressFinalize(this);
        Dispose(true);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ReleaseFrame();
        }
    }

    public GrapeCity.Framework.Views.IElement Element
    {
        get
        {
            return this._element;
        }
    }

    public GrapeCity.Framework.Views.IElement CurrentElement
    {
        get
        {
            return this._currentElement;
        }
    }

    /// <summary>
    /// Creates the frame on first read. CreateFrame builds it and the field is assigned before
    /// InitializeFrame runs, because InitializeFrame reads the field rather than taking the frame
    /// as an argument. Reading Frame after a release creates a fresh frame.
    /// </summary>
    protected GrapeCity.Framework.Views.Windows.FrameElementContainer Frame
    {
        get
        {
            if (this._frame == null)
            {
                this._frame = this.CreateFrame();
                this.InitializeFrame();
            }
            return this._frame;
        }
    }

    /// <summary>
    /// When the frame closes itself, this handler detaches and releases it, so HasFrame turns false
    /// and the next Frame read builds a new one.
    /// </summary>
    private void OnFrameClosed(object sender, System.EventArgs e)
    {
        this._frame.FrameClosed -= new System.EventHandler(this.OnFrameClosed);
        this.ReleaseFrame();
    }

    protected bool HasFrame
    {
        get
        {
            return this._frame != null;
        }
    }

    public bool Visible
    {
        get
        {
            return this._visible;
        }
        set
        {
            this._visible = value;
            if (this._frame != null)
            {
                this._frame.ContentVisible = value;
            }
        }
    }

    /// <summary>
    /// The default factory wraps Element in a FrameElementContainer.
    /// </summary>
    protected virtual GrapeCity.Framework.Views.Windows.FrameElementContainer CreateFrame()
    {
        return new GrapeCity.Framework.Views.Windows.FrameElementContainer(Element);
    }

    /// <summary>
    /// Overrides that add setup should call the base, which syncs content visibility and subscribes
    /// to FrameClosed so that a closed frame gets released.
    /// </summary>
    protected virtual void InitializeFrame()
    {
        this._frame.ContentVisible = Visible;
        this._frame.FrameClosed += new System.EventHandler(this.OnFrameClosed);
    }

    /// <summary>
    /// Clears the field before disposing, so HasFrame is already false during DisposeFrame and a
    /// nested release returns at once. Calling it with no frame does nothing.
    /// </summary>
    protected void ReleaseFrame()
    {
        if (this._frame == null)
        {
            return;
        }
        GrapeCity.Framework.Views.Windows.FrameElementContainer frame = this._frame;
        this._frame = null;
        this.DisposeFrame(frame);
    }

    /// <summary>
    /// The handle is read before Dispose because DestroyWindow needs it afterwards. Any exception
    /// from these three calls is swallowed, so the caller never sees a disposal error.
    /// </summary>
    protected virtual void DisposeFrame(GrapeCity.Framework.Views.Windows.FrameElementContainer frame)
    {
        try
        {
            IntPtr handle = frame.Handle;
            ((System.ComponentModel.Component)frame).Dispose();
            NativeMethods.DestroyWindow(handle);
        }
        catch
        {
        }
    }

    /// <summary>
    /// Shows the frame for element. It returns at once if a frame is already showing; otherwise it
    /// records element as current, creates the frame if needed, raises CanActivate and, unless that
    /// is cancelled, shows the frame and raises Shadow.
    /// </summary>
    public void Hiding(GrapeCity.Framework.Views.IElement element)
    {
        if (this.HasFrame && this._frame.IsShowing)
        {
            return;
        }
        if (this._currentElement != null)
        {
            this._currentElement = null;
        }
        this._currentElement = element;
        // Reading Frame creates and initializes the frame and stores it in the field.
        if (!this.HasFrame)
        {
            GrapeCity.Framework.Views.Windows.FrameElementContainer frame = Frame;
            if (frame != this._frame)
            {
                this._frame = frame;
            }
        }
        // When this is called from within a CanActivate handler, the event is not raised a second
        // time and the frame is shown directly. A handler may cancel, or may release or dispose
        // the frame; any of these clears the current element and stops here.
        if (!this._inShowing)
        {
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            this.OnShowing(e);
            if (e.Cancel || !this.HasFrame || this._frame.IsDisposed)
            {
                this._currentElement = null;
                return;
            }
        }
        this.ShowFrame();
        this.OnShown(System.EventArgs.Empty);
    }

    protected virtual void ShowFrame()
    {
        if (this.HasFrame)
        {
            this._frame.Show();
        }
    }

    /// <summary>
    /// Hides the frame if one is showing. Unless called from within an Inset handler, it raises
    /// Inset first and stops if that is cancelled; it then hides the frame and raises Placement.
    /// </summary>
    public void Hide()
    {
        if (!this.HasFrame || !this._frame.IsShowing)
        {
            return;
        }
        if (!_inHiding)
        {
            System.ComponentModel.CancelEventArgs e = new System.ComponentModel.CancelEventArgs();
            this.OnHiding(e);
            if (e.Cancel)
            {
                return;
            }
        }
        this.HideFrame();
        this.OnHidden(System.EventArgs.Empty);
        // Placement handlers may release the frame or show it again, so the state is checked
        // afresh. Only a frame that still exists and is hidden gets the window message and has the
        // current element cleared.
        if (this.HasFrame && !this._frame.IsShowing)
        {
            if (!this._frame.IsDisposed)
            {
                if (this._postHideMessage)
                {
                    // Win32 PostMessage queues message 3031 and returns; the SendMessage branch
                    // waits until the frame's window has handled it.
                    NativeMethods.PostMessage(this._frame.Handle, 3031, 0, 0);
                }
                else
                {
                    NativeMethods.SendMessage(this._frame.Handle, 3031, 0, 0);
                }
            }
            this._currentElement = null;
        }
    }

    protected virtual void HideFrame()
    {
        if (this.HasFrame)
        {
            this._frame.Hide();
        }
    }

    /// <summary>
    /// Wraps the message and payload in new event args with a fresh route and hands them to
    /// DispatchRoutedMessage.
    /// </summary>
    public void DispatchMessage(CommandId message, object payload, bool synchronous)
    {
        this.DispatchRoutedMessage(new ElementMessageEventArgs(message, payload), synchronous);
    }

    /// <summary>
    /// Without a frame the message is dropped; this method does not create one. A missing source
    /// becomes Element, which also fixes the route's RootElement if it is unset. The target is
    /// always replaced by GetRouteTarget, which returns the frame itself by default.
    /// </summary>
    public void DispatchRoutedMessage(ElementMessageEventArgs message, bool synchronous)
    {
        if (this.HasFrame)
        {
            if (message.Route.SourceElement == null)
            {
                message.Route.SourceElement = Element;
            }
            message.Route.TargetElement = this.GetRouteTarget(message);
            // Asynchronous delivery goes through the pump's Post; synchronous delivery uses Send.
            if (!synchronous)
            {
                ((GrapeCity.Framework.Views.IElementContainer)this._frame).MessagePipe.Pump.Post(message);
                return;
            }
            ((GrapeCity.Framework.Views.IElementContainer)this._frame).MessagePipe.Pump.Send(message);
        }
    }

    protected virtual GrapeCity.Framework.Views.IElement GetRouteTarget(ElementMessageEventArgs message)
    {
        return this._frame;
    }

    /// <summary>
    /// Sets _inShowing while CanActivate handlers run and clears it in finally, so a throwing
    /// handler does not leave the guard set.
    /// </summary>
    protected virtual void OnShowing(System.ComponentModel.CancelEventArgs e)
    {
        this._inShowing = true;
        try
        {
            if (this.CanActivate != null)
            {
                this.CanActivate(this, e);
            }
        }
        finally
        {
            this._inShowing = false;
        }
    }

    protected virtual void OnShown(System.EventArgs e)
    {
        if (this.Shadow != null)
        {
            this.Shadow(this, e);
        }
    }

    /// <summary>
    /// Uses the same guard pattern as OnShowing: _inHiding stays set only while Inset handlers run.
    /// </summary>
    protected virtual void OnHiding(System.ComponentModel.CancelEventArgs e)
    {
        _inHiding = true;
        try
        {
            if (this.Inset != null)
            {
                this.Inset(this, e);
            }
        }
        finally
        {
            _inHiding = false;
        }
    }

    protected virtual void OnHidden(System.EventArgs e)
    {
        if (this.Placement != null)
        {
            this.Placement(this, e);
        }
    }

    public event System.ComponentModel.CancelEventHandler CanActivate;

    public event System.EventHandler Shadow;

    public event System.ComponentModel.CancelEventHandler Inset;

    public event System.EventHandler Placement;
}

namespace GrapeCity.Framework.Views
{
    /// <summary>
    /// Abstract IME settings for an element container: mode, sentence mode, position, work area,
    /// font, text conversion and state queries.
    /// </summary>
    internal abstract class ImeDevice : ElementDevice
    {
        public abstract System.Windows.Forms.ImeMode ImeMode
        {
            get;
            set;
        }

        public abstract GrapeCity.Framework.Input.ImeSentenceMode ImeSentenceMode
        {
            get;
            set;
        }

        public abstract System.Drawing.Point Position
        {
            get;
            set;
        }

        public abstract System.Drawing.Rectangle WorkArea
        {
            get;
            set;
        }

        public abstract GrapeCity.Framework.Drawing.Gdi.FontBuilder Font
        {
            get;
            set;
        }

        public abstract void ConvertText(string text, GrapeCity.Framework.Input.ConvertMode convertMode);

        public abstract void SetText(string text);

        public abstract bool Enable
        {
            get;
        }

        public abstract bool Opened
        {
            get;
        }

        public ImeDevice(GrapeCity.Framework.Views.IElementContainer element) : base(element)
        {
        }
    }
}

/// <summary>
/// Placeholder implementation: setters only store values, ConvertText and SetText do nothing, and
/// Enable is always false.
/// </summary>
internal class DefaultImeDevice : GrapeCity.Framework.Views.ImeDevice
{
    /// <summary>
    /// Starts at the enum's zero value, NoControl, so Opened is false until another mode is set.
    /// </summary>
    private System.Windows.Forms.ImeMode _imeMode;
    private System.Drawing.Point _position;
    private GrapeCity.Framework.Drawing.Gdi.FontBuilder _font;
    private System.Drawing.Rectangle _workArea;
    private GrapeCity.Framework.Input.ImeSentenceMode _imeSentenceMode = GrapeCity.Framework.Input.ImeSentenceMode.NoControl;

    public DefaultImeDevice(GrapeCity.Framework.Views.IElementContainer element) : base(element)
    {
    }

    public override System.Windows.Forms.ImeMode ImeMode
    {
        get
        {
            return _imeMode;
        }
        set
        {
            _imeMode = value;
        }
    }

    public override GrapeCity.Framework.Input.ImeSentenceMode ImeSentenceMode
    {
        get
        {
            return _imeSentenceMode;
        }
        set
        {
            _imeSentenceMode = value;
        }
    }

    public override System.Drawing.Point Position
    {
        get
        {
            return this._position;
        }
        set
        {
            this._position = value;
        }
    }

    public override System.Drawing.Rectangle WorkArea
    {
        get
        {
            return this._workArea;
        }
        set
        {
            this._workArea = value;
        }
    }

    public override GrapeCity.Framework.Drawing.Gdi.FontBuilder Font
    {
        get
        {
            return _font;
        }
        set
        {
            _font = value;
        }
    }

    public override void ConvertText(string text, GrapeCity.Framework.Input.ConvertMode convertMode)
    {
    }

    public override void SetText(string text)
    {
    }

    public override bool Enable
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// NoControl, Off, Disable and Close report closed. Inherit defers to the owner's container IME
    /// and is false when the container or its IME is missing. Every other mode, such as On or
    /// Hiragana, reports open.
    /// </summary>
    public override bool Opened
    {
        get
        {
            switch (_imeMode)
            {
                case System.Windows.Forms.ImeMode.NoControl:
                case System.Windows.Forms.ImeMode.Off:
                case System.Windows.Forms.ImeMode.Disable:
                case System.Windows.Forms.ImeMode.Close:
                    return false;
                case System.Windows.Forms.ImeMode.Inherit:
                    return Owner.Container != null && Owner.Container.Ime != null && Owner.Container.Ime.Opened;
            }
            return true;
        }
    }
}
