using System;
using System.Drawing;
using System.Windows.Forms;

// The element interfaces of this framework, written from their implementers (RootElementContainer, DispatchTargets,
// ElementContainerControl, ElementInputHandler, MessageFilterWindow, ImeController) and from the older copy of the framework
// in 094 (GrapeCity.Framework.Spread.InputMan.CellType.Views), which has the same shape.
namespace GrapeCity.Framework.Views
{
    /// <summary>Answers a query for a service: the object itself or one of its helpers that is a T, else default(T).</summary>
    internal interface IChaos
    {
        T Query<T>();
    }

    /// <summary>A node of the element tree: its children, its parent, the container it lives in and the dispatcher of its messages.</summary>
    internal interface IElement : IChaos
    {
        IElementMessageDispatcher Dispatcher { get; }

        IElementCollection Children { get; }

        IElement Parent { get; set; }

        IElementContainer Container { get; }
    }

    /// <summary>The children of an element.</summary>
    internal interface IElementCollection
    {
        bool IsReadOnly { get; }

        int Count { get; }

        IElement this[int index] { get; }

        /// <summary>The position of a child; setting it moves the child.</summary>
        int this[IElement element] { get; set; }

        void Add(IElement element);

        void Remove(IElement element);

        void Clear();

        bool Contains(IElement element);

        /// <summary>True when the children are not held but produced on demand; they are then walked through VirtuallyBrowse.</summary>
        bool IsVirtual { get; }

        void VirtuallyBrowse(Action<IElement> action);
    }

    /// <summary>An element that owns the input devices and the message pipe of the elements below it.</summary>
    internal interface IElementContainer : IElement, IElementEnvironment
    {
        MouseDevice Mouse { get; }

        KeyboardDevice Keyboard { get; }

        CaretDevice Caret { get; }

        DisplayDevice Display { get; }

        ImeDevice Ime { get; }

        DispatchingElementMessagePipe MessagePipe { get; }

        GestureDevice Gesture { get; }
    }

    /// <summary>Values that elements inherit from their ancestors (fonts, colours, themes).</summary>
    internal interface IElementEnvironment
    {
        object this[EnvironmentVariable variable] { get; set; }

        void Reset(EnvironmentVariable variable);
    }

    /// <summary>Sends a message to an element now, or queues it for later.</summary>
    internal interface IElementMessageDispatcher
    {
        void SynchronouslyDispatch(ElementMessage message, object args);

        void AsynchronouslyDispatch(ElementMessage message, object args);
    }

    /// <summary>Handles the messages that reach an element in place of the message's default translator.</summary>
    internal interface IElementMessageProcessor
    {
        void Process(ElementMessage message, object arguments, RoutingContext context);
    }

    /// <summary>The input an element receives from the mouse, keyboard, focus and touch gestures.</summary>
    internal interface IInputable
    {
        void MouseClick(MouseEventArgs arguments, RoutingContext context);
        void MouseDoubleClick(MouseEventArgs arguments, RoutingContext context);
        void MouseDown(MouseEventArgs arguments, RoutingContext context);
        void MouseUp(MouseEventArgs arguments, RoutingContext context);
        void MouseMove(MouseEventArgs arguments, RoutingContext context);
        void MouseWheel(MouseEventArgs arguments, RoutingContext context);
        void MouseEnter(EventArgs arguments, RoutingContext context);
        void MouseHover(EventArgs arguments, RoutingContext context);
        void MouseLeave(EventArgs arguments, RoutingContext context);
        void MouseCaptureChanged(EventArgs arguments, RoutingContext context);
        void KeyDown(KeyEventArgs arguments, RoutingContext context);
        void KeyPress(KeyPressEventArgs arguments, RoutingContext context);
        void KeyUp(KeyEventArgs arguments, RoutingContext context);
        void GotFocus(EventArgs arguments, RoutingContext context);
        void LostFocus(EventArgs arguments, RoutingContext context);
        void GestureNotify(GestureEventArgs arguments, RoutingContext context);
        void GestureBegin(GestureEventArgs arguments, RoutingContext context);
        void GestureEnd(GestureEventArgs arguments, RoutingContext context);
        void PanBegin(GestureEventArgs arguments, RoutingContext context);
        void Pan(GestureEventArgs arguments, RoutingContext context);
        void PanEnd(GestureEventArgs arguments, RoutingContext context);
        void PressAndTap(GestureEventArgs arguments, RoutingContext context);
        void RotateBegin(GestureEventArgs arguments, RoutingContext context);
        void Rotate(GestureEventArgs arguments, RoutingContext context);
        void RotateEnd(GestureEventArgs arguments, RoutingContext context);
        void TwoFingerTap(GestureEventArgs arguments, RoutingContext context);
        void ZoomBegin(GestureEventArgs arguments, RoutingContext context);
        void Zoom(GestureEventArgs arguments, RoutingContext context);
        void ZoomEnd(GestureEventArgs arguments, RoutingContext context);
    }

    /// <summary>Hands a message on from one stage of a dispatching chain to the next (DispatchStage.Processed).</summary>
    internal delegate void MessageHandler(DispatchStage sender, MessageEventArgs context);

    /// <summary>A stage that may stop a message: setting e.Cancel keeps the later stages from seeing it.</summary>
    internal delegate void MessageFilterHandler(DispatchStage sender, MessageEventArgs context, System.ComponentModel.CancelEventArgs e);

    /// <summary>Turns a dispatched message into a call on the element it is meant for (ElementMessage.DefaultTranslator).</summary>
    internal interface MessageTranslator
    {
        void Translate(MessageEventArgs context, object element);
    }

    /// <summary>The handler of the ElementAdded and ElementRemoved events.</summary>
    internal delegate void ElementEventHandler(object sender, ElementEventArgs e);

    /// <summary>The handler of a visual element's Paint event.</summary>
    internal delegate void PaintEventHandler(object sender, ClipPaintEventArgs e);

    /// <summary>Names the element that joined or left a collection.</summary>
    internal class ElementEventArgs : EventArgs
    {
        private IElement _element;

        public ElementEventArgs(IElement element)
        {
            _element = element;
        }

        public IElement Element
        {
            get { return _element; }
        }
    }
}

namespace GrapeCity.Framework.Views.Layout
{
    /// <summary>An element that a layout engine places.</summary>
    internal interface IArrangedElement
    {
        Rectangle Bounds { get; set; }

        Size GetPreferredSize(Size proposedSize);
    }
}
