/*
 * Tracks one gesture at a time for an element container by hooking the filter, processor and
 * notifier stages of the owner's message pipe. Before processing, each gesture message gets a
 * destination by hit-testing the owner. A begin message captures the element under it as the
 * target, after first closing any gesture still open on the previous target. A mid-stream message
 * with nothing captured starts a gesture on the hit element. After processing, an end message
 * clears the captured state and other messages record the latest arguments. At notification time
 * the route from source to destination is resolved and then walked.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using GrapeCity.Framework;
using GrapeCity.Framework.Views;

internal class DefaultGestureDevice : GestureDevice 
{
    #region Private Fields

    private bool _enabled;

    /// <summary>
    /// The arguments of the last begin gesture.
    /// </summary>
    private GestureEventArgs _latestBeginEventArgs;

    /// <summary>
    /// The arguments of last gesture.
    /// </summary>
    private GestureEventArgs _latestEventArgs;

    /// <summary>
    /// Element captured by the current gesture; set when a GestureBegin message is pre-processed
    /// and cleared once a GestureEnd message has been post-processed.
    /// </summary>
    private IElement _target;
    #endregion
    #region Constructor

    /// <summary>
    /// Subscribes to the owner's pipe stages. The notifier's Processed handler resolves the route
    /// that its PostNotifying handler later walks.
    /// </summary>
    internal DefaultGestureDevice(IElementContainer owner) 
    : base(owner) 
	{
        DispatchingElementMessagePipe messagePipe = this.Owner.MessagePipe;
        //Filter
        messagePipe.ProcessFilter.Processed += this.ProcessFilter_BeforeProcess;

        //Processor
        messagePipe.Processor.Processed += this.Processor_BeforeProcess;
        messagePipe.Processor.PostProcessing += this.Processor_AfterProcess;

        //Notifier
        messagePipe.Notifier.Processed += this.Notifier_BeforeNotify;
        messagePipe.Notifier.PostNotifying += this.Notifier_AfterNotify;
    }
    #endregion
    
    #region Properties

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

    public override GestureEventArgs LastBeginEventArgs 
	{
        get 
		{
            return _latestBeginEventArgs;
        }
    }

    public override GestureEventArgs LastEventArgs 
	{
        get 
		{
            return _latestEventArgs;
        }
    }

    public override IElement Target 
	{
        get 
		{
            return _target;
        }
    }
    #endregion

    #region ProcessFilter_BeforeProcess
    /// <summary>
    /// Each pipe handler returns early for messages outside the gesture id range, so only gesture
    /// messages reach the overridable steps.
    /// </summary>
    private void ProcessFilter_BeforeProcess(DispatchStage sender, MessageEventArgs e, CancelEventArgs args) 
	{
        if(!GestureDevice.IsGestureMessage(e.Message)) 
		{
            return;
        }
        
        this.FilterGestureMessage(sender, e, args);
    }
    
    protected virtual void FilterGestureMessage(DispatchStage sender, MessageEventArgs e, CancelEventArgs args) 
	{
        GestureEventArgs gestureArgs = e.Arguments as GestureEventArgs;
        
        if(gestureArgs != null) 
		{
            if(gestureArgs.Type == GestureType.END || gestureArgs.IsEnd) 
			{
                IElement target = this.Target;
            }
        }
    }
    #endregion

    #region Processor_BeforeProcess
    private void Processor_BeforeProcess(DispatchStage sender, MessageEventArgs e, CancelEventArgs args) 
	{
        if(!GestureDevice.IsGestureMessage(e.Message))
		{
            return;
        }
        
        this.PreProcessGestureMessage(sender, e, args);
    }
    
    protected virtual void PreProcessGestureMessage(DispatchStage sender, MessageEventArgs e, CancelEventArgs args) 
	{
        // A destination already chosen upstream is left alone; only unaddressed gesture messages
        // are routed here.
        if(e.Context.Destination != null) 
		{
            return;
        }
        
        GestureEventArgs arguments = e.Arguments as GestureEventArgs;
        // The result may be null when no element lies under the gesture location.
        IElement hitTestResult = VisualElement.HitTest(this.Owner, arguments.Location);
        
        // GestureNotify goes straight to the hit element, skipping capture and the recording of
        // begin arguments below.
        if(e.Message == GestureDevice.GestureNotifyMessage) 
		{
            e.Context.Destination = hitTestResult;
            return;
        }
        // Before a new target is captured, any existing target has its gesture closed. If the last
        // recorded arguments lack the END flag, it gets the pan, rotate or zoom end message built
        // from the last begin arguments. It then always gets a GestureEnd carrying the END flag.
        // For example, if a ZOOM is still open on element A when a GestureBegin arrives over B, A
        // receives ZoomEnd then GestureEnd, and B becomes the target, or null if nothing was hit.
        if(e.Message == GestureDevice.GestureBeginMessage) 
		{
            if(this.Target != null) 
			{
                if(_latestEventArgs != null && !_latestEventArgs.IsEnd) 
				{
                    var updateMesaage = default(ElementMessage);
                    var updateArguments = default(GestureEventArgs);
                    if (this.CreateAdaptedGestureMessageInfomation(false, _latestBeginEventArgs, ref updateMesaage, ref updateArguments))
                    {
                        this.Target.Dispatcher.SynchronouslyDispatch(updateMesaage, updateArguments);
                    }
                }
                this.Target.Dispatcher.SynchronouslyDispatch(
		            GestureDevice.GestureEndMessage,
		            new GestureEventArgs(this, GestureEventArgs.END, 0, 0, new Point()));
            }

            _target = hitTestResult;
        }
        else if(
		e.Message != GestureDevice.GestureEndMessage &&
		!arguments.IsEnd &&
		this.Target == null &&
		hitTestResult != null) {
            
            // Reached by a message other than GestureEnd, without the END flag, with no target,
            // over an element. A synthetic GestureBegin with the BEGIN flag and the current
            // location goes to the hit element. Then the adapted pan, rotate or zoom begin message
            // is sent to whatever Target is after that synchronous dispatch.
            hitTestResult.Dispatcher.SynchronouslyDispatch(
	            GestureDevice.GestureBeginMessage,
	            new GestureEventArgs(this, GestureEventArgs.BEGIN, 0, 0, arguments.Location));

            ElementMessage updateMessage = null;
            GestureEventArgs updateArgs = null;
            
            if(this.CreateAdaptedGestureMessageInfomation(true, arguments, ref updateMessage, ref updateArgs))
            {
                this.Target.Dispatcher.SynchronouslyDispatch(updateMessage, updateArgs);
            }
        }
        
        // Anything not routed earlier goes to the captured target, or back to its own source when
        // nothing is captured.
        if(this.Target != null) 
		{
            e.Context.Destination = this.Target;
        }
        else 
		{
            e.Context.Destination = e.Context.Source;
        }
        
        // Arguments carrying the BEGIN flag replace both remembered sets. This runs after the
        // capture logic so the open-gesture check above still sees the previous gesture's
        // arguments.
        if(arguments.IsBegin) 
		{
            _latestBeginEventArgs = arguments;
            _latestEventArgs = arguments;
        }
    }
    
    /// <summary>
    /// Maps a PAN, ROTATE or ZOOM gesture to its begin message (begin true) or end message (begin
    /// false). It copies that type's fields into new arguments owned by this device, with the BEGIN
    /// flag and the same gesture id. For any other type it returns false and leaves both ref values
    /// untouched, so callers dispatch only on true.
    /// </summary>
    private bool CreateAdaptedGestureMessageInfomation(bool begin, GestureEventArgs origArgs, ref ElementMessage newMessage, ref GestureEventArgs newArgs)
    {
        bool hasConverted = false;
        // The numeric gesture id, reused as the gestureID of the new arguments.
        uint type = (uint)origArgs.Type;
        switch (origArgs.Type)
        {
            case GestureType.PAN:
            {
                hasConverted = true;
                newMessage = begin ? PanBeginMessage : PanEndMessage;
                newArgs = new GestureEventArgs(
                                    this,
                                    GestureEventArgs.BEGIN,
                                    type,
                                    origArgs.GestureArguments,
                                    origArgs.Location,
                                    origArgs.PanTranslation,
                                    origArgs.PanVelocity,
                                    origArgs.OverPan,
                                    origArgs.DistanceBetweenFingers);

                break;
            }
            case GestureType.ROTATE:
            {
                hasConverted = true;
                newMessage = begin ? RotateBeginMessage : RotateEndMessage;
                newArgs = new GestureEventArgs(
                                    this,
                                    GestureEventArgs.BEGIN,
                                    type,
                                    origArgs.GestureArguments,
                                    origArgs.Location,
                                    origArgs.RotateAngle);
                break;
            }
            case GestureType.ZOOM:
            {
                hasConverted = true;
                newMessage = begin ? ZoomBeginMessage : ZoomEndMessage;
                newArgs = new GestureEventArgs(
                                    this,
                                    GestureEventArgs.BEGIN,
                                    type,
                                    origArgs.GestureArguments,
                                    origArgs.Location,
                                    origArgs.Center,
                                    origArgs.ZoomFactor,
                                    origArgs.DistanceBetweenFingers);
                break;
            }
            default:
            {
                break;
            }
        }

        return hasConverted;
    }
    
    #endregion

    #region Processor_AfterProcess
    private void Processor_AfterProcess(DispatchStage sender, MessageEventArgs e) {
        if(!GestureDevice.IsGestureMessage(e.Message)) 
		{
            return;
        }
        this.PostProcessGestureMessage(sender, e);
    }
    
    /// <summary>
    /// GestureEnd resets all capture state so the next gesture hit-tests afresh. Any other message
    /// except GestureBegin becomes LastEventArgs, which the open-gesture check in pre-processing
    /// reads.
    /// </summary>
    protected virtual void PostProcessGestureMessage(DispatchStage sender, MessageEventArgs e) 
	{
        if(e.Message == GestureDevice.GestureEndMessage) 
		{
            _target = null;
            _latestBeginEventArgs = null;
            _latestEventArgs = null;
        }
        else if (e.Message != GestureDevice.GestureBeginMessage)
        {
            // The as cast stores null for arguments that are not GestureEventArgs; the
            // open-gesture check then treats the gesture as finished.
            _latestEventArgs = e.Arguments as GestureEventArgs;
        }
    }
    #endregion

    #region Notifier_BeforeNotify
    private void Notifier_BeforeNotify(DispatchStage sender, MessageEventArgs e, CancelEventArgs args) 
	{
        // Route resolution needs both ends, so messages lacking a source or destination pass
        // through untouched.
        if(!GestureDevice.IsGestureMessage(e.Message) ||
           e.Context.Source == null ||
           e.Context.Destination == null)
        {
            return;
        }
        
        PreNotifyGestureMessage(sender, e, args);
    }
    
    protected virtual void PreNotifyGestureMessage(DispatchStage sender, MessageEventArgs e, CancelEventArgs args) 
	{      
        // A route already present on the arguments is kept; the default resolver runs only when
        // none is set.
        if(e.Route == null) 
		{
            e.Route = RouteResolver.Default.GetRoute(
		                e.Context.Source,
		                e.Context.Destination);
        }
    }
    #endregion

    #region Notifier_AfterNotify
    private void Notifier_AfterNotify(DispatchStage sender, MessageEventArgs e) 
	{
        if(e.Route == null || !GestureDevice.IsGestureMessage(e.Message)) 
		{
            return;
        }
        
        this.NotifyGestureMessage(sender, e);
    }
    
    /// <summary>
    /// Walks the route in order. The first element other than the owner that is itself a container
    /// takes over: the arguments are re-dispatched through its dispatcher and the walk stops. For
    /// example, with route [owner, panel, cell] where panel is a container, the owner is handled
    /// here and cell is never visited by this loop. Every element handled here is queried for a
    /// message processor, falling back to the message's default translator.
    /// </summary>
    protected virtual void NotifyGestureMessage(DispatchStage sender, MessageEventArgs e) 
	{
        IElement[] route = e.Route;
        
        for(int i = 0; i < route.Length; i++) 
		{
            IElement element = route[i];
            if(element != this.Owner) 
			{
                var container = element as IElementContainer;
                if(container != null) 
				{
                    container.Dispatcher.SynchronouslyDispatch(DispatchTargets.ReDispatchMessage, e);
                    return;
                }
            }
            
            // The cast throws InvalidCastException for any route element that does not implement
            // IChaos.
            var processor = ((IChaos)route[i]).Query<IElementMessageProcessor>();
            if(processor != null) 
			{
                processor.Process(e.Message, e.Arguments, e.Context);
            }
            else 
			{
                e.Message.DefaultTranslator.Translate(e, route[i]);
            }
        }
    }
    #endregion
}
