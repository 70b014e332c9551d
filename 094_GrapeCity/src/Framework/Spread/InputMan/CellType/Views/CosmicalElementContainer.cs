/*
 * An element container in which every device is inert: getters return zero, empty, null or false,
 * and setters discard their value. Its pump drops Post and Send and its dispatcher drops both
 * dispatch calls, so nothing reaches the filter, processor and notifier stages of its pipe.
 * Environment lookups return each variable's default, and writes are discarded. The only state it
 * builds up is the child collection, made on first access. A shared instance is kept in Default.
 */
using ImeSentenceMode = GrapeCity.Framework.Input.ImeSentenceMode;
using ConvertMode = GrapeCity.Framework.Input.ConvertMode;
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
    internal sealed class CosmicalElementContainer : IElementContainer, IElement, IChaos, IElementEnvironment
    {
        private MouseDevice _mouse;
        private KeyboardDevice _keyboard;
        private CaretDevice _caret;
        private DisplayDevice _display;
        private ImeDevice _ime;
        private DispatchingElementMessagePipe _messagePipe;
        private GestureDevice _gesture;
        private IElementCollection _children;

        /// <summary>
        /// Created when the type is first initialized. The constructor is public as well, so other
        /// instances can exist, each with its own devices and children.
        /// </summary>
        public static readonly CosmicalElementContainer Default = new CosmicalElementContainer();

        /// <summary>
        /// Post and Send discard the message and never raise the pump's Export, so the stages
        /// downstream of it stay idle.
        /// </summary>
        private sealed class CosmicalDispatchingElementMessagePump : DispatchingElementMessagePump
        {
            public override void Post(DispatchingElementMessage m)
            { }
            public override void Send(DispatchingElementMessage m)
            { }
        }

        /// <summary>
        /// Both synchronous and asynchronous dispatch drop the message.
        /// </summary>
        private sealed class CosmicalElementMessageDispatcher : IElementMessageDispatcher
        {
            public void SynchronouslyDispatch(ElementMessage message, object args)
            { }
            public void AsynchronouslyDispatch(ElementMessage message, object args)
            { }
        }

        /// <summary>
        /// The pipe is built first, then each device is created with this container as its owner.
        /// </summary>
        public CosmicalElementContainer()
        {
            this._messagePipe = new DispatchingElementMessagePipe(new CosmicalDispatchingElementMessagePump());
            this._mouse = new CosmicalMouseDevice(this);
            this._keyboard = new CosmicalKeyboardDevice(this);
            this._caret = new CosmicalCaretDevice(this);
            this._display = new CosmicalDisplayDevice(this);
            this._ime = new CosmicalImeDevice(this);
            this._gesture = new CosmicalGestureDevice(this);
        }

        /// <summary>
        /// Reports no buttons pressed, the origin as position, the default cursor, and nothing
        /// captured or hot; setters for cursor and capture are ignored.
        /// </summary>
        private sealed class CosmicalMouseDevice : MouseDevice
        {
            internal CosmicalMouseDevice(IElementContainer owner)
                : base(owner)
            { }

            public override MouseButtons Buttons
            {
                // A zero cast to MouseButtons is MouseButtons.None.
                get { return (MouseButtons)0; }
            }

            public override Point Position
            {
                get { return Point.Empty; }
            }

            public override Cursor Cursor
            {
                get { return Cursors.Default; }
                set { }
            }

            public override IElement CapturedElement
            {
                get { return null; }
                set { }
            }

            public override bool Capture
            {
                get { return false; }
                set { }
            }

            public override IElement HotElement
            {
                get { return null; }
            }
        }

        /// <summary>
        /// Never focused: FocusedElement is always null and Focus() reports failure by returning
        /// false.
        /// </summary>
        private sealed class CosmicalKeyboardDevice : KeyboardDevice
        {
            internal CosmicalKeyboardDevice(IElementContainer owner) : base(owner) { }

            public override Keys Modifiers
            {
                // A zero cast to Keys is Keys.None, so no modifier key is ever reported.
                get { return (Keys)0; }
            }

            public override IElement FocusedElement
            {
                get { return null; }
                set { }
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
        /// Zero blink time, a null face and an origin position; callers reading Face from this
        /// container must handle null.
        /// </summary>
        private sealed class CosmicalCaretDevice : CaretDevice
        {
            public CosmicalCaretDevice(IElementContainer owner) : base(owner) { }

            public override System.TimeSpan BlinkTime
            {
                get { return System.TimeSpan.Zero; }
                set { }
            }

            public override CaretFace Face
            {
                get { return null; }
                set { }
            }

            public override Point Position
            {
                get { return Point.Empty; }
                set { }
            }
        }

        /// <summary>
        /// Invalidate, Validate, Update and Scroll all do nothing, so display requests forwarded to
        /// this container end here.
        /// </summary>
        private sealed class CosmicalDisplayDevice : DisplayDevice
        {
            public CosmicalDisplayDevice(IElementContainer owner) : base(owner) { }

            public override void Invalidate(Rectangle rectangle)
            { }

            public override void Validate(Rectangle rectangle)
            { }

            public override void Update()
            { }

            public override void Scroll(int xOffset, int yOffset, Rectangle scrollRectangle, Rectangle clipRectangle)
            { }
        }

        /// <summary>
        /// Internal rather than private, so it can be named outside this class. It reports
        /// ImeMode.NoControl (the zero value) and NoControl sentence mode, is never open or
        /// enabled, and ignores conversion requests.
        /// </summary>
        internal sealed class CosmicalImeDevice : ImeDevice
        {
            public CosmicalImeDevice(IElementContainer owner) : base(owner) { }

            public override ImeMode ImeMode
            {
                get { return (ImeMode)0; }
                set { }
            }

            public override ImeSentenceMode ImeSentenceMode
            {
                get { return ImeSentenceMode.NoControl; }
                set { }
            }

            public override Point Position
            {
                get { return Point.Empty; }
                set { }
            }

            public override Rectangle WorkArea
            {
                get { return Rectangle.Empty; }
                set { }
            }

            public override FontBuilder Font
            {
                get { return null; }
                set { }
            }

            public override void Convert(string convertString, ConvertMode mode)
            { }
            public override void ReConvert(string convertString)
            { }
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
        /// Gestures are disabled, and no last event arguments or target are ever reported.
        /// </summary>
        private sealed class CosmicalGestureDevice : GestureDevice
        {
            internal CosmicalGestureDevice(IElementContainer owner) : base(owner) { }

            public override bool Enabled
            {
                get { return false; }
                set { }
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

        MouseDevice IElementContainer.Mouse
        {
            get { return this._mouse; }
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
            get { return this._messagePipe; }
        }

        GestureDevice IElementContainer.Gesture
        {
            get { return this._gesture; }
        }

        /// <summary>
        /// Returns a new dispatcher on every read, so two reads do not give the same object; it
        /// holds no state, so either one behaves the same.
        /// </summary>
        IElementMessageDispatcher IElement.Dispatcher
        {
            get { return new CosmicalElementMessageDispatcher(); }
        }

        /// <summary>
        /// Created on the first read and reused afterwards, with this container as the collection's
        /// owner.
        /// </summary>
        IElementCollection IElement.Children
        {
            get
            {
                if (this._children == null)
                {
                    this._children = new ElementCollection(this);
                }
                return this._children;
            }
        }

        /// <summary>
        /// Parent and Container are always null, so this container is always the root of its
        /// element tree; the Parent setter is ignored.
        /// </summary>
        IElement IElement.Parent
        {
            get { return null; }
            set { }
        }

        IElementContainer IElement.Container
        {
            get { return null; }
        }

        /// <summary>
        /// Returns this when T is a type the instance can be cast to, otherwise default(T). For
        /// example, Query&lt;IElementContainer&gt;() returns this, while Query&lt;IVisual&gt;()
        /// returns null because the class does not implement IVisual.
        /// </summary>
        public T Query<T>()
        {
            return (typeof(T).IsAssignableFrom(this.GetType())) ? (T)((object)this) : default(T);
        }

        /// <summary>
        /// Does nothing, so disposing an instance, even the shared Default, leaves it usable.
        /// </summary>
        public void Dispose()
        { }


        #region IElementEnvironment 成员

        /// <summary>
        /// Always returns the variable's own DefaultValue and drops writes, so a value set and then
        /// read back comes out as the default.
        /// </summary>
        public object this[ElementVariable variable]
        {
            get { return variable.DefaultValue; }
            set { }
        }

        /// <summary>
        /// Nothing is stored per variable, so there is nothing to reset.
        /// </summary>
        public void Reset(ElementVariable variable)
        { }

        #endregion
    }
}
