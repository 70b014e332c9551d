/*
 * Top-level placeholder container with no parent and no container of its own. Its devices are
 * private or internal null implementations that report empty or false values and ignore every
 * setter. Its message pipe is fed by a pump whose Post and Send do nothing. Environment lookups
 * always give the variable's default, and Query returns the container itself only when it matches
 * the requested type. A shared instance is available as Default.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using GrapeCity.Framework.Views;
using GrapeCity.Framework.Input;
using GrapeCity.Framework.Drawing.Gdi;

internal sealed class RootElementContainer : IElementContainer, IElement, IChaos, IElementEnvironment
{
	/// <summary>
	/// A single shared instance, built at type initialisation; the public constructor still allows
	/// more instances to be created.
	/// </summary>
	public static readonly RootElementContainer Default = new RootElementContainer();

	MouseDevice _mouse = null;
	KeyboardDevice _keyboard = null;
	CaretDevice _caret = null;
	DisplayDevice _display = null;
	ImeDevice _ime = null;
	GestureDevice _gesture = null;
	DispatchingElementMessagePipe _pipe = null;

	IElementCollection _children = null;

	/// <summary>
	/// The pipe's five stages are real objects, but messages handed to its pump through Post or
	/// Send never reach them.
	/// </summary>
	public RootElementContainer()
	{
		_pipe = new DispatchingElementMessagePipe(new NullMessagePump());
		_mouse = new NullMouseDevice(this);
		_keyboard = new NullKeyboardDevice(this);
		_caret = new NullCaretDevice(this);
		_display = new NullDisplayDevice(this);
		_ime = new NullImeDevice(this);
		_gesture=new NullGestureDevice(this);
	}

	#region IElementContainer メンバ

	MouseDevice IElementContainer.Mouse
	{
		get { return _mouse; }
	}
	KeyboardDevice IElementContainer.Keyboard
	{
		get { return this._keyboard; }
	}
	CaretDevice IElementContainer.Caret
	{
		get { return this._caret; }
	}
	DisplayDevice IElementContainer.Display
	{
		get { return this._display; }
	}
	ImeDevice IElementContainer.Ime
	{
		get { return this._ime; }
	}
	DispatchingElementMessagePipe IElementContainer.MessagePipe
	{
		get { return _pipe; }
	}

	GestureDevice IElementContainer.Gesture
	{
		get { return this._gesture; }
	}

	#endregion

	#region IElement メンバ
	IElementMessageDispatcher IElement.Dispatcher
	{
		// A new do-nothing dispatcher is returned on every read, so two reads never give the same
		// object.
		get { return new NullElementDispatcher(); }
	}

	IElementCollection IElement.Children
	{
		get
		{
			// Created on first read and then kept, so later reads return the same collection.
			if (_children == null)
				_children = new ChildElementCollection(this);
			return _children;
		}
	}

	/// <summary>
	/// 親Elementを取得。
	/// </summary>
	/// <remarks>
	/// Container型は親となることはありえないので、常にnullが戻り値。
	/// </remarks>
	IElement IElement.Parent
	{
		get { return null; }
		// Assignments are ignored, so the root can never be given a parent.
		set { return; }
	}

	/// <summary>
	/// 紐付けられているコンテナを返す。
	/// </summary>
	/// <remarks>
	/// Container型は紐付けられているコンテナは無いので、常にnullが戻り値。
	/// </remarks>
	IElementContainer IElement.Container
	{
		get { return null; }
	}


	public T Query<T>()
	{
		// The cast goes through object because this cannot be converted directly to an
		// unconstrained T. For a type the container does not implement, default(T) is returned,
		// which is null for reference types.
		if (this is T)
			return (T)(object)this;
		return default(T);
	}

	/// <summary>
	/// Dispose does nothing, so the shared Default stays usable after it is called.
	/// </summary>
	public void Dispose()
	{
	}

	public object this[EnvironmentVariable variable]
	{
		// Reads always return the variable's own default and writes are dropped, so Reset has
		// nothing to clear.
		get { return variable.DefaultValue; }
		set
		{
			/* nullのためset処理は行わない。*/
			return;
		}
	}

	public void Reset(EnvironmentVariable a)
	{
		/* nullのため値保持を行わない。*/
		return;
	}
	#endregion

	#region NullContainer Element用各種内部クラス
	/*
	 * 以下、RootElementContainer専用の MouseDevice等、
	 * 各種Deviceクラスのサブクラスを定義する。
	 */
    private sealed class NullMessagePump :
        DispatchingElementMessagePump
    {
        /// <summary>
        /// Post and Send both drop the message without calling the stage chain.
        /// </summary>
        public override void Post(MessageEventArgs a)
        {
        }

        public override void Send(MessageEventArgs a)
        {
        }
    }

    private sealed class NullElementDispatcher : IElementMessageDispatcher
    {
        public void SynchronouslyDispatch(ElementMessage a, object b)
        {
            // 何もしない
        }

        public void AsynchronouslyDispatch(ElementMessage a, object b)
        {
            // 何もしない
        }
    }

	/// <summary>
	/// Reports no buttons, an empty position, the default cursor, and no captured or hot element,
	/// whatever is assigned.
	/// </summary>
	private sealed class NullMouseDevice : MouseDevice
	{
		internal NullMouseDevice(IElementContainer a) : base(a)
		{ }

		public override MouseButtons Buttons
		{
			// 0 means no MouseButtons flag is set.
			get { return 0; }
		}
		public override Point Position
		{
			get { return Point.Empty; }
		}

		public override Cursor Cursor
		{
			get { return Cursors.Default; }
			set
			{
				/* 何もしない*/
				return;
			}
		}
		public override IElement CapturedElement
		{
			get
			{
				return null;
			}
			set
			{
				/* 何もしない*/
				return;
			}
		}
		public override bool Capture
		{
			get
			{
				return false;
			}
			set
			{
				/* 何もしない*/
				return;
			}
		}
		public override IElement HotElement
		{
			get { return null; }
		}
	}

	/// <summary>
	/// Nothing can take focus: Focus returns false, and FocusedElement stays null whatever is
	/// assigned.
	/// </summary>
	private sealed class NullKeyboardDevice : KeyboardDevice
	{
		internal NullKeyboardDevice( IElementContainer a ) : base( a )
		{ }

		public override Keys Modifiers
		{
			get { return 0; }
		}

		public override IElement FocusedElement
		{
			get
			{
				return null;
			}
			set
			{
				/* 何もしない*/
				return;
			}
		}
		public override bool Focused
		{
			get { return false; }
		}

		public override bool Focus()
		{
			return false;
		}
	}

	/// <summary>
	/// Reports a zero blink time, no face and an empty position, whatever is set.
	/// </summary>
	private sealed class NullCaretDevice : CaretDevice
	{
		public NullCaretDevice(IElementContainer a) : base(a)
		{
		}

		public override TimeSpan BlinkTime
		{
			get	{ return TimeSpan.Zero;	}
    		set
			{
				/* 何もしない*/
				return;
			}
		}

		public override CaretFace Face
		{
			get { return null; }
			set
			{
				/* 何もしない*/
				return;
			}
		}

		public override Point Position
		{
			get { return Point.Empty; }
			set
			{
				/* 何もしない*/
				return;
			}
		}
	}

	/// <summary>
	/// All display requests are dropped. A ContainerDisplayDevice whose parent container is this
	/// root forwards into these no-ops.
	/// </summary>
	private sealed class NullDisplayDevice : DisplayDevice
	{
		public NullDisplayDevice(IElementContainer a) : base(a)
		{ }

		public override void Invalidate( Rectangle a )
		{
			return;
		}

		public override void Validate( Rectangle a )
		{
			return;
		}
		public override void Update()
		{
			return;
		}
		public override void Scroll(int a, int b, Rectangle c, Rectangle d)
		{
			return;
		}
	}

	/// <summary>
	/// Unlike the other null devices this one is internal rather than private. It reports closed
	/// and disabled, ImeMode 0 and NoControl sentence mode, and its Convert and ReConvert calls do
	/// nothing.
	/// </summary>
	internal sealed class NullImeDevice : ImeDevice
	{
		public NullImeDevice(IElementContainer a) : base(a)
		{ }

		public override ImeMode ImeMode
		{
			get { return 0; }
			set
			{
				/* なんもしない*/
				return;
			}
		}

		public override ImeSentenceMode ImeSentenceMode
		{
			get { return ImeSentenceMode.NoControl; }
			set
			{
				/* なんもしない*/
				return;
			}
		}

		public override Point Position
		{
			get { return Point.Empty; }
			set
			{
				/* なんもしない*/
				return;
			}
		}

		public override Rectangle WorkArea
		{
			get { return Rectangle.Empty; }
			set
			{
				/* なんもしない*/
				return;
			}
		}

		public override FontBuilder Font
		{
			get { return null; }
			set
			{
				/* なんもしない*/
				return;
			}
		}

		public override void Convert(string a, ConvertMode b)
		{
			return;
		}

		public override void ReConvert(string a)
		{
			return;
		}

		public override bool Opened
		{
			get { return false; }
		}

		public override bool Enable
		{
			get { return false; }
		}
	}

	/// <summary>
	/// Always reports disabled, with no target and no recorded gesture arguments.
	/// </summary>
	private sealed class NullGestureDevice : GestureDevice
	{
		internal NullGestureDevice(IElementContainer a) : base(a)
		{ }

		public override bool Enabled
		{
			set
			{
				/* 何もしない*/
				return;
			}
			get
			{
				return false;
			}
		}

		public override GestureEventArgs LastBeginEventArgs
		{
			get { return null; }
		}

		public override GestureEventArgs LastEventArgs
		{
			get { return null; }
		}

		public override IElement Target
		{
			get { return null; }
		}
	}
	#endregion
}
