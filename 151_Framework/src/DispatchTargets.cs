/*
 * Acts as both an element and an element container: it owns its own mouse, keyboard, caret,
 * display, IME and gesture devices, plus a message pipe driven by the nested ContainerMessagePump.
 * Messages dispatched to it go through ElementDispatcher. That dispatcher handles
 * container-changed and child added or removed messages through empty virtual hooks, and wraps
 * everything else for the pump. Posting queues the message in the pump and, when this element sits
 * inside another container, asks that container to dispatch AsynDispatchMessage, whose handler
 * sends the message back to its source synchronously. Setting Parent keeps the parent's Children
 * in step and raises ParentChanged, plus ContainerChanged when the nearest container differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Framework.Views;

internal class DispatchTargets: IElementContainer, IElement, IChaos, IElementEnvironment, IDisposable
{
	/// <summary>
	/// When dispatched synchronously, the MessageEventArgs passed as argument is rebuilt into a new
	/// one and sent through the pump, and its Handled flag is copied back afterwards.
	/// </summary>
	public static readonly ElementMessage ReDispatchMessage;
	/// <summary>
	/// Carries a posted MessageEventArgs; synchronous dispatch of it forwards the inner message and
	/// arguments to the dispatcher of the message's source.
	/// </summary>
	public static readonly ElementMessage AsynDispatchMessage;

	private EventHandlerList m_Events;
	private MouseDevice m_Mouse;
	private KeyboardDevice m_Keyboard;
	private CaretDevice m_Caret;
	private DisplayDevice m_Display;
	private ImeDevice m_Ime;
	private DispatchingElementMessagePipe m_MessagePipe;
	private GestureDevice m_GestureDevice;
	private IElement m_Parent;
	private IElementCollection m_Children;
	/// <summary>
	/// Re-entrancy guard: while a parent change is in progress, nested Parent sets, such as ones
	/// caused by Children.Add or Remove, return at once.
	/// </summary>
	private bool m_SettingParent;

	/// <summary>
	/// Key under which ParentChanged handlers are stored in m_Events.
	/// </summary>
	private static readonly object k_ParentChangedPrefix;

	static DispatchTargets()
	{
		k_ParentChangedPrefix = new object();
		ReDispatchMessage = SharedEvents.Events.Register( "ReDispatch", typeof(EventArgs), new DefaultMessageTranslator() );
		AsynDispatchMessage = SharedEvents.Events.Register( "AsynDispatch", typeof(EventArgs), new DefaultMessageTranslator() );
	}

	public DispatchTargets()
	{
		// Every device and the pump receive this instance as their owner.
		this.m_MessagePipe = new DispatchingElementMessagePipe( new ContainerMessagePump( this ) );
		this.m_Mouse = new ElementMouseDevice( this );
		this.m_Keyboard = new ElementKeyboardDevice( this );
		this.m_Caret = new CaretBase( this );
		this.m_Display = new ContainerDisplayDevice( this );
		this.m_Ime = new DefaultImeDevice( this );
		this.m_GestureDevice = new DefaultGestureDevice( this );
	}

	#region IElementContainer Interface
	MouseDevice IElementContainer.Mouse
	{
		get{ return this.m_Mouse; }
	}

	KeyboardDevice IElementContainer.Keyboard
	{
		get{ return this.m_Keyboard; }
	}

	CaretDevice IElementContainer.Caret
	{
		get{ return this.m_Caret; }
	}

	DisplayDevice IElementContainer.Display
	{
		get{ return this.m_Display; }
	}

	ImeDevice IElementContainer.Ime
	{
		get{ return this.m_Ime; }
	}

	DispatchingElementMessagePipe IElementContainer.MessagePipe
	{
		get{ return this.m_MessagePipe; }
	}
	
	GestureDevice IElementContainer.Gesture
	{
		get{return this.m_GestureDevice;}
	}

	#endregion

	IElementMessageDispatcher IElement.Dispatcher
	{
		// Each access builds a new dispatcher that holds only a reference to this element.
		get{ return new ElementDispatcher( this ); }
	}

	IElementCollection IElement.Children
	{
		get
		{
			if( this.m_Children == null )
			{
				// Created lazily on first access, so this getter never returns null.
				this.m_Children = new ChildElementCollection( this );
			}
			return this.m_Children;
		}
	}

	IElement IElement.Parent
	{
		get{ return this.m_Parent; }
		set
		{
			if( this.m_SettingParent )
			{
				return ;
			}
			if( this.m_Parent != value )
			{
				this.m_SettingParent = true;
				try
				{
					// Captured before detaching, so the container seen before and after the move
					// can be compared once the move is done.
					IElementContainer oOldContainer = ((IElement)this).Container;
					if( this.m_Parent != null )
					{
						this.m_Parent.Children.Remove( this );
					}
					// The element has no parent while it is being added to the new one.
					this.m_Parent = null;
					if( value != null )
					{
						value.Children.Add( this );
					}
					this.m_Parent = value;
					this.OnParentChanged( EventArgs.Empty );
					// Example: moving from a plain element under container A to another element
					// under A leaves Container as A, so nothing is sent; moving under container B
					// sends ContainerChanged.
					if( oOldContainer != ((IElement)this).Container )
					{
						((IElement)this).Dispatcher.SynchronouslyDispatch( SharedEvents.EventKeys.ContainerChanged, EventArgs.Empty );
					}
				}
				finally
				{
					this.m_SettingParent = false;
				}
			}
		}
	}

	IElementContainer IElement.Container
	{
		get
		{
			// Walks upward: a parent that is itself a container is returned; otherwise the
			// parent's own Container is used, and null is returned with no parent.
			if( this.m_Parent != null )
			{
				IElementContainer oContainer = this.m_Parent as IElementContainer;
				if( oContainer == null )
				{
					return this.m_Parent.Container;
				}
				return oContainer;
			}
			return null;
		}
	}

	/// <summary>
	/// Returns this instance when it implements T, otherwise default(T), which is null for
	/// reference types.
	/// </summary>
	public T Query<T>()
	{
		if( this is T )
		{
			return (T)(object)this;
		}
		return default(T);
	}

	/// <summary>
	/// Empty hooks reached from ElementDispatcher for ContainerChanged, ElementAdded and
	/// ElementRemoved messages.
	/// </summary>
	protected virtual void OnElementContainerChanged( EventArgs a )
	{
	}
	
	protected virtual void OnElementAdded( ElementEventArgs a )
	{
	}
	
	protected virtual void OnElementRemoved( ElementEventArgs a )
	{
	}

	#region Finalization
	/// <summary>
	/// Dispose(true) disposes every child that implements IDisposable; the finalizer path disposes
	/// nothing.
	/// </summary>
	public void Dispose()  
	{
		GC.SuppressFinalize( this );
		this.Dispose( true );
	}

	~DispatchTargets()
	{
		this.Dispose( false );
	}

	protected virtual void Dispose( bool disposing ) 
	{
		if( disposing )
		{
			IElementCollection elements = ((IElement)this ).Children;
			if( elements!= null )
			{
				for(int i=0; i<elements.Count; i++)
				{
					IDisposable objElement = elements[i] as System.IDisposable;
					if( objElement != null )
					{
						objElement.Dispose();
					}
				}
			}
		}
	}
	#endregion

	protected EventHandlerList Events
	{
		get
		{
			if( this.m_Events == null )
			{
				this.m_Events = new EventHandlerList();
			}
			return this.m_Events;
		}
	}

	protected virtual void OnParentChanged( EventArgs a )
	{
		// Looks up the delegate stored under the ParentChanged key; it is null when no handler is
		// attached.
		EventHandler p = (EventHandler)this.Events[DispatchTargets.k_ParentChangedPrefix];
		if( p != null )
			p(this, a);
	}

	public event EventHandler ParentChanged
	{
		add
		{
			this.Events.AddHandler( DispatchTargets.k_ParentChangedPrefix, value );
		}
		remove
		{
			this.Events.RemoveHandler( DispatchTargets.k_ParentChangedPrefix, value );
		}
	}

	/// <summary>
	/// Every variable reads as its default value; the setter and Reset discard input unless a
	/// subclass overrides them.
	/// </summary>
	public virtual object this[EnvironmentVariable variable]
	{
		get{ return variable.DefaultValue; }
		set{}
	}

	public virtual void Reset( EnvironmentVariable a ){}

	internal class ContainerMessagePump: DispatchingElementMessagePump
	{
		public const int PumpMessageId = 3030;

		private Queue<MessageEventArgs> m_Queue;
		private IElementContainer m_Owner;

		public ContainerMessagePump( IElementContainer owner )
		{
			this.m_Owner = owner;
			this.m_Queue = new Queue<MessageEventArgs>();
		}

		protected Queue<MessageEventArgs> Queue
		{
			get{ return this.m_Queue; }
		}
		
		protected IElementContainer Owner
		{
			get{ return this.m_Owner; }
		}

		/// <summary>
		/// The message waits in the queue until a RunPump message is sent; with no enclosing
		/// container, nothing is asked to send it.
		/// </summary>
		public override void Post( MessageEventArgs arg )
		{
			if( arg.Message == DispatchingElementMessagePump.RunPumpMessage )
			{
				throw new System.ExecutionEngineException( "You can not post a RunPump message" );
			}
			
			this.m_Queue.Enqueue( arg );

			//消息本身没有激活源
			if( this.Owner.Container != null )
				this.Owner.Container.Dispatcher.AsynchronouslyDispatch( AsynDispatchMessage, arg );
		}
		
		/// <summary>
		/// A RunPump message is replaced by the oldest queued message (FIFO); any other message is
		/// processed at once without touching the queue.
		/// </summary>
		public override void Send( MessageEventArgs arg )
		{
			if( arg.Message == DispatchingElementMessagePump.RunPumpMessage )
			{
				if( this.m_Queue.Count == 0 )
				{
					throw new System.ExecutionEngineException("Invalid RunPump message");
				}
				
				arg = this.m_Queue.Dequeue();
			}

			this.InnerProcess( arg );
		}
	}

	private sealed class ElementDispatcher : IElementMessageDispatcher
	{
		private DispatchTargets m_Owner;
		public ElementDispatcher( DispatchTargets own )
		{
			this.m_Owner = own;
		}

		/// <summary>
		/// The structural messages are checked first, so they never reach the pump.
		/// </summary>
		public void SynchronouslyDispatch( ElementMessage m, object c )
		{
			if( m == SharedEvents.EventKeys.ContainerChanged )
			{
				this.m_Owner.OnElementContainerChanged( EventArgs.Empty );
				return ;
			}
			if( m == ChildElementCollection.ElementAddedMessage )
			{
				this.m_Owner.OnElementAdded( c as ElementEventArgs );
				return ;
			}
			if( m == ChildElementCollection.ElementRemovedMessage )
			{
				this.m_Owner.OnElementRemoved( c as ElementEventArgs );
				return ;
			}

			MessageEventArgs arg;
			if( m == AsynDispatchMessage )
			{
				MessageEventArgs asynArg = c as MessageEventArgs;
				if( asynArg != null )
				{
					// Hands the posted message back to its source's dispatcher, which processes it
					// synchronously through its own pump.
					asynArg.Context.Source.Dispatcher.SynchronouslyDispatch( asynArg.Message, asynArg.Arguments );
					return ;
				}
			}

			MessageEventArgs oArg = null;
			if( m == ReDispatchMessage )
			{
				//验证重新分发情况
				oArg = c as MessageEventArgs;
				arg = new MessageEventArgs( oArg.Message, oArg.Arguments );
			}
			else
			{
				arg = new MessageEventArgs( m, c );
			}
			
			if( oArg != null )
			{
				arg.Context.Source = oArg.Context.OriginalSource;
				arg.Context.Destination = oArg.Context.Destination;
			}
			
			// Whatever the branch above assigned, Source is this element when the pump processes
			// the message.
			arg.Context.Source = this.m_Owner;

			((IElementContainer)this.m_Owner).MessagePipe.Pump.Send( arg );
			// Propagates the handled result back to the message that requested the re-dispatch.
			if( oArg != null )
			{
				oArg.Context.Handled = arg.Context.Handled;
			}
			
			// After a mouse-up has been processed, any mouse capture held on this container's
			// mouse device is released.
			if( arg.Message == MouseDevice.MouseUpMessage )
			{
				MouseDevice oDevice = ((IElementContainer)this.m_Owner).Mouse;
				if( oDevice.CapturedElement != null )
				{
					oDevice.CapturedElement = null;
				}
			}
		}

		public void AsynchronouslyDispatch( ElementMessage m, object c)
		{
			// Structural messages are only meaningful synchronously, so the asynchronous path
			// drops them.
			if( m == SharedEvents.EventKeys.ContainerChanged || m == ChildElementCollection.ElementAddedMessage || m == ChildElementCollection.ElementRemovedMessage )
			{
				return ;
			}
			//发送消息 : 只发送第一个事件. 事件本身实现分发流程.
			MessageEventArgs arg = new MessageEventArgs( m, c );
			// Marks this element as the source, so the later AsynDispatch handler routes the
			// message back here.
			arg.Context.Source = this.m_Owner;

			((IElementContainer)this.m_Owner).MessagePipe.Pump.Post( arg );
		}
	}
}
