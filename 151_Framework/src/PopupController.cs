using System;
using System.ComponentModel;
using GrapeCity.Framework.Views;

using System.Windows.Forms;
using GrapeCity.Framework;

/// <summary>
/// Control's implicit popup window.
/// </summary>
internal abstract class PopupController : IDisposable 
{
    #region Private Members
    
    /// <summary>
    /// These two flags are true only while the opening or closing handlers are running, so a Show
    /// or Hide made from inside a handler skips raising the event again.
    /// </summary>
    private bool _asyncOpening;
    
    private bool _asyncClosing;
    
    private bool _blocking;
    
    /// <summary>
    ///  element that owns this popupwindow.
    /// </summary>
    private IElement _owner;
    
    private IElement _element;
    
    //Window.
    private ElementFrame _frame;
    
    /// <summary>
    /// inform about Popup.Opening event to outer world.
    /// </summary>
    private CancelEventHandler _openingEventHandler;
    
    /// <summary>
    ///  inform about Popup.Opened event to outer world.
    /// </summary>
    private EventHandler _openedEventHandler;
    
    /// <summary>
    /// inform about Popup.Closing event to outer world.
    /// </summary>
    private CancelEventHandler _closingEventHandler;
    
    /// <summary>
    /// inform about Popup.Closed event to outer world.
    /// </summary>
    private EventHandler _closedEventHandler;
    
    /// <summary>
    /// flag that indicate whether it should create a shadow as a part of popup window or not.
    /// </summary>
    private bool _showShadow = true;
    #endregion
    
    #region Constructor
    public PopupController(IElement owner) 
	{
        _owner = owner;
    }
    
    public PopupController(IElement owner, bool blocking) 
	{
        _owner = owner;
        _blocking = blocking;
    }
    #endregion
    
    #region IDisposable members

    /// <summary>
    /// Finalization is suppressed first, then the frame is destroyed.
    /// </summary>
    public void Dispose() 
	{
        GC.SuppressFinalize(this);
        this.Dispose(true);
    }
    
    protected virtual void Dispose(bool disposing) 
	{
        if(disposing) {
            this.DestroyFrame();
        }
    }
    #endregion

    #region Properties
    public IElement Owner 
	{
        get 
		{
            return _owner;
        }
    }
    
    public IElement Element 
	{
        get 
		{
            return _element;
        }
    }
    
    protected ElementFrame Frame 
	{
        get 
		{
            // Created lazily; OnInitializeFrame sees the new frame already stored in _frame.
            if(_frame == null) 
			{
                _frame = this.OnCreateFrame();
                this.OnInitializeFrame();
            }
            return _frame;
        }
    }
    
    /// <summary>
    /// When the frame destroys itself, this unsubscribes and drops the reference so the next access
    /// creates a new frame.
    /// </summary>
    private void _frame_Destoryed(object sender, EventArgs e) 
	{
        if(_frame != null) 
		{
            _frame.Destroyed -= this._frame_Destoryed;
        }
        this.DestroyFrame();
    }

    protected bool HasFrame 
	{
        get 
		{
            return _frame != null;
        }
    }

    public bool ShowShadow 
	{
        get 
		{
            return _showShadow;
        }
        set 
		{
            _showShadow = value;
            if(_frame != null) 
			{
                _frame.ShowShadow = value;
            }
        }
    }
    #endregion
    
    #region Frame Management Methods

    /// <summary>
    /// Creates the frame that will have the contents.
    /// </summary>
    /// <returns>The frame that is used to contain the content of popup.</returns>
    protected virtual ElementFrame OnCreateFrame() 
	{
        return new ElementFrame(Owner);
    }
    
    /// <summary>
    /// Handles the initialization process of the frame here.
    /// </summary>
    protected virtual void OnInitializeFrame() 
	{
        _frame.ShowShadow = ShowShadow;
        _frame.Destroyed += this._frame_Destoryed;
    }
    
    protected void DestroyFrame() 
	{
        if(_frame == null) 
		{
            return;
        }
        
        // _frame is cleared before OnDestroyFrame runs, so callbacks made during disposal see no
        // frame and no second destroy is started.
        var orgFrame = _frame;
        _frame = null;
        this.OnDestroyFrame(orgFrame);
    }
    
    /// <summary>
    /// Assumes every frame is a Component.
    /// </summary>
    protected virtual void OnDestroyFrame(ElementFrame window) 
	{
        ((Component)window).Dispose();
    }
    #endregion
    
    #region Show Methods
    public void Show(IElement element) 
	{
        // An open drop-down is left as it is.
        if(this.HasFrame && _frame.IsDropDown) 
		{
            return;
        }
        
        if(_element != null) {
            _element = null;
        }
        _element = element;
        
        if(!this.HasFrame) {
            var curFrame = this.Frame;
            if(curFrame != _frame) {
                _frame = curFrame;
            }
        }
        
        if(!_asyncOpening) 
		{
            var args = new CancelEventArgs();
            this.OnOpening(args);
            
            // Opening handlers can cancel, or destroy or dispose the frame; in every such case the
            // element is cleared and nothing is shown.
            if(args.Cancel || !this.HasFrame || _frame.IsDisposed) 
			{
                _element = null;
                return;
            }
        }
        
        this.ShowFrame();
        this.OnOpened(EventArgs.Empty);
    }
    
    protected virtual void ShowFrame() 
	{
        if(this.HasFrame) 
		{
            _frame.Show();   
        }
    }
    #endregion
    
    #region Hide Methods
    public void Hide() 
	{
        // Only an open drop-down is hidden.
        if(!this.HasFrame || !_frame.IsDropDown) 
		{
            return;
        }
        
        if(!_asyncClosing) 
		{
            var args = new CancelEventArgs();
            this.OnClosing(args);
            
            if(args.Cancel) 
			{
                return;
            }
        }
        
        this.HideFrame();
        this.OnClosed(EventArgs.Empty);

        // After a successful hide, the window message 3031 is sent synchronously in blocking mode
        // or posted otherwise. The frame must still exist, and is checked again because Closed
        // handlers can change it.
        if(this.HasFrame && !_frame.IsDropDown) 
		{
            if(!_frame.IsDisposed) 
			{
                if(_blocking) 
				{
                    NativeMethods.SendMessage(_frame.Handle, 3031, 0, 0);
                }
                else 
				{
                    NativeMethods.PostMessage(_frame.Handle, 3031, 0, 0);
                }
            }
            _element = null;
        }
    }
    
    private void messagePump(int min, int max) 
	{
        const int PM_REMOVE = 1;
        if(!_frame.IsDisposed) 
		{
            NativeTypes.MessageBuffer msg;
            msg = new NativeTypes.MessageBuffer();
            // Removes every pending message in the given range for the frame window.
            while(NativeMethods.PeekMessage(ref msg, _frame.Handle, min, max, PM_REMOVE)) {}
        }
    }
    
    protected virtual void HideFrame() 
	{
        if(this.HasFrame) 
		{
            _frame.Hide();
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Sends the specified message and its arguments to the frame.
    /// </summary>
    /// <param name="message">
    /// The specified message that will be notified.
    /// </param>
    /// <param name="args">
    /// The param that will be passed to the handlers when the notifying message is sent.
    /// </param>
    /// <param name="synchronously">
    /// Whether to send the specified message synchronously or asynchronously.
    /// </param>
    public void Notify(ElementMessage message, object args, bool synchronously) 
	{
        this.Notify(new MessageEventArgs(message, args), synchronously);
    }

    /// <summary>
    /// Sends the specified message arguments to the frame.
    /// </summary>
    /// <param name="args">
    /// A MessageEventArgs object that indicates the notifying message and the passed-in
    /// arguments.
    /// </param>
    /// <param name="synchronously">
    /// Whether to send the specified message synchronously or asynchronously.
    /// </param>
    public void Notify(MessageEventArgs args, bool synchronously) 
	{          
        // Does nothing without a frame; Notify never creates one.
        if(this.HasFrame) {
            var context = (RoutingContext) args.Context;
            if(context.Source == null) 
			{
                // A caller-set source is kept; only a missing source defaults to the owner.
                context.Source = this.Owner;
            }
            // The destination is always overwritten with the target returned by
            // GetNotifiedTargetElement.
            context.Destination = this.GetNotifiedTargetElement(args);
            if(!synchronously) 
			{
                ((IElementContainer)_frame).MessagePipe.Pump.Post(args);
                return;
            }
            ((IElementContainer)_frame).MessagePipe.Pump.Send(args);
        }
    }
    
    protected virtual IElement GetNotifiedTargetElement(MessageEventArgs args) 
	{
        return _frame;
    }
    #endregion

    #region Event Raising
    protected virtual void OnOpening(CancelEventArgs args) 
	{
        _asyncOpening = true;
        try {
            if(_openingEventHandler != null) 
			{
                _openingEventHandler(this, args);
            }
        }
        finally {
            _asyncOpening = false;
        }
    }
    
    protected virtual void OnOpened(EventArgs args) 
	{
        if(_openedEventHandler != null) 
		{
            _openedEventHandler(this, args);
        }
    }
    
    protected virtual void OnClosing(CancelEventArgs args) 
	{
        _asyncClosing = true;
        try {
            if(_closingEventHandler != null) 
			{
                _closingEventHandler(this, args);
            }
        }
        finally {
            _asyncClosing = false;
        }
    }
    
    protected virtual void OnClosed(EventArgs args) 
	{
        if(_closedEventHandler != null) 
		{
            _closedEventHandler(this, args);
        }
    }

    public event CancelEventHandler Opening 
	{ 
        add 
		{ 
            // Handler changes lock on this instance, so outside code locking the same object can
            // block them.
            lock(this) 
			{ 
                _openingEventHandler += value; 
            } 
        } 
        remove 
		{ 
            lock(this) 
			{ 
                _openingEventHandler -= value; 
			} 
		} 
	}
    
    public event EventHandler Opened 
	{ 
        add 
		{ 
            lock(this) 
			{ 
                _openedEventHandler += value; 
            } 
        } 
        remove 
		{ 
            lock(this) 
			{ 
                _openedEventHandler -= value; 
			} 
		} 
	}
    
    public event CancelEventHandler Closing 
	{ 
        add 
		{ 
            lock(this) 
			{ 
                _closingEventHandler += value; 
            } 
        } 
        remove 
		{ 
            lock(this) 
			{ 
                _closingEventHandler -= value;
			} 
		} 
	}
    
    public event EventHandler Closed 
	{ 
        add 
		{ 
            lock(this) 
			{ 
                _closedEventHandler += value; 
            } 
        } 
        remove 
		{ 
            lock(this) 
			{ 
                _closedEventHandler -= value; 
			} 
		} 
	}
    #endregion
}
