using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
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
        object this[ElementVariable variable] { get; set; }

        void Reset(ElementVariable variable);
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
        void Process(ElementMessage message, object arguments, ElementMessageContext context);
    }

    /// <summary>Turns a dispatched message into a call on the target object.</summary>
    internal interface IElementMessageTranslator
    {
        void Translate(DispatchingElementMessage m, object obj);
    }

    /// <summary>Decides which children a layout leaves out: true excludes the element.</summary>
    internal interface IElementFilter
    {
        bool Filter(IElement element);
    }

    /// <summary>A helper that joins one element.</summary>
    internal interface IElementAttachment
    {
        void Attach(IElement element);

        void Detach(IElement element);
    }

    /// <summary>An element that a layout engine places.</summary>
    internal interface IArrangedElement
    {
        Rectangle Bounds { get; set; }

        Size GetPreferredSize(Size proposedSize);
    }

    /// <summary>The input an element receives from the mouse, keyboard, focus and touch gestures.</summary>
    internal interface IInputable
    {
        void MouseClick(MouseEventArgs arguments, ElementMessageContext context);
        void MouseDoubleClick(MouseEventArgs arguments, ElementMessageContext context);
        void MouseDown(MouseEventArgs arguments, ElementMessageContext context);
        void MouseUp(MouseEventArgs arguments, ElementMessageContext context);
        void MouseMove(MouseEventArgs arguments, ElementMessageContext context);
        void MouseWheel(MouseEventArgs arguments, ElementMessageContext context);
        void MouseEnter(EventArgs arguments, ElementMessageContext context);
        void MouseHover(EventArgs arguments, ElementMessageContext context);
        void MouseLeave(EventArgs arguments, ElementMessageContext context);
        void MouseCaptureChanged(EventArgs arguments, ElementMessageContext context);
        void KeyDown(KeyEventArgs arguments, ElementMessageContext context);
        void KeyPress(KeyPressEventArgs arguments, ElementMessageContext context);
        void KeyUp(KeyEventArgs arguments, ElementMessageContext context);
        void GotFocus(EventArgs arguments, ElementMessageContext context);
        void LostFocus(EventArgs arguments, ElementMessageContext context);
        void GestureNotify(GestureEventArgs arguments, ElementMessageContext context);
        void GestureBegin(GestureEventArgs arguments, ElementMessageContext context);
        void GestureEnd(GestureEventArgs arguments, ElementMessageContext context);
        void PanBegin(GestureEventArgs arguments, ElementMessageContext context);
        void Pan(GestureEventArgs arguments, ElementMessageContext context);
        void PanEnd(GestureEventArgs arguments, ElementMessageContext context);
        void PressAndTap(GestureEventArgs arguments, ElementMessageContext context);
        void RotateBegin(GestureEventArgs arguments, ElementMessageContext context);
        void Rotate(GestureEventArgs arguments, ElementMessageContext context);
        void RotateEnd(GestureEventArgs arguments, ElementMessageContext context);
        void TwoFingerTap(GestureEventArgs arguments, ElementMessageContext context);
        void ZoomBegin(GestureEventArgs arguments, ElementMessageContext context);
        void Zoom(GestureEventArgs arguments, ElementMessageContext context);
        void ZoomEnd(GestureEventArgs arguments, ElementMessageContext context);
    }

    /// <summary>Content larger than its view port, scrolled by scroll bars and the mouse wheel.</summary>
    internal interface IScrollable
    {
        Size LogicSize { get; }

        Rectangle LogicViewPort { get; set; }

        int VerticalLargeChange { get; }

        int VerticalSmallChange { get; }

        int HorizonalLargeChange { get; }

        int HorizonalSmallChange { get; }

        int MouseWheelChange { get; }

        event EventHandler LogicSizeChanged;

        event EventHandler LogicViewPortChanged;
    }

    /// <summary>Tells whether a press-and-hold at a point should not turn into a right click.</summary>
    internal interface IAwareGestureStatus
    {
        bool ShouldDisablePressAndHoldBehaviorAt(Point p);
    }

    /// <summary>Where a balloon tip's stem points from.</summary>
    internal enum Quadrant
    {
        First,
        Second,
        Third,
        Fourth,
    }

    internal delegate void DispatchingElementMessageProcessEventHandler(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m);

    internal delegate void CancelDispatchingElementMessageProcessEventHandler(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, System.ComponentModel.CancelEventArgs e);
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    /// <summary>An element host that is a Windows control.</summary>
    internal interface IControlElementHost : IWin32Window
    {
        Control Control { get; }
    }

    /// <summary>An element host that receives window messages and lets others see them before and after it.</summary>
    internal interface IWindowElementHost : IControlElementHost
    {
        event WindowMessagePreProcess PreProcess;

        event WindowMessagePostProcess PostProcess;

        void DefaultProcess(ref Message m);

        void Process(ref Message m);
    }

    /// <summary>Sees a window message first; true stops it.</summary>
    internal delegate bool WindowMessagePreProcess(ref Message m);

    internal delegate void WindowMessagePostProcess(ref Message m);
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Input
{
    /// <summary>Sees the messages of a window before (true stops them) and after it handles them.</summary>
    internal interface IMessageProcessor
    {
        bool PreProcess(ref Message m);

        void PostProcess(ref Message m);
    }

    /// <summary>A window whose messages message processors can join; remove a processor with the instance that was added.</summary>
    internal interface IMessageWindow : IWin32Window
    {
        void AddMessageProcessor(IMessageProcessor processor);

        void RemoveMessageProcessor(IMessageProcessor processor);
    }

    /// <summary>Whether the IME only sends to its host or also receives its messages.</summary>
    internal enum ImeType
    {
        Unidirection,
        Bidirection,
    }

    /// <summary>IME hot key identifiers (IME_CHOTKEY_*, IME_JHOTKEY_*, IME_KHOTKEY_*, IME_THOTKEY_*) given to ImmSimulateHotKey.</summary>
    internal enum ImeHotKeys
    {
    }
}

// 094's CellType IME code and 151's ImeDevice share these (151 names them in GrapeCity.Framework.Input).
namespace GrapeCity.Framework.Input
{
    /// <summary>How the IME converts what is typed.</summary>
    [Serializable]
    internal enum ConvertMode
    {
        NoCandidate,
        ShowCandidate,
        FirstInCandidate,
    }

    /// <summary>The sentence mode an editor asks of the IME.</summary>
    [Serializable]
    internal enum ImeSentenceMode
    {
        Inherit,
        NoControl,
        /// <summary>The sentence mode is left alone, as NoControl.</summary>
        None = NoControl,
        Normal,
        BiasForNames,
        BiasForSpeech,
        Direct,
    }
}
