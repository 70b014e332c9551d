using System;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    /// <summary>How a drop-down lines up with its owner across the direction it opens in.</summary>
    internal enum DropDownAlignment
    {
        Near,
        Center,
        Far,
    }

    /// <summary>The side of its owner a drop-down opens on.</summary>
    internal enum DropDownDirection
    {
        Down,
        Up,
        Left,
        Right,
    }

    /// <summary>How a drop-down appears and disappears.</summary>
    internal enum DropDownAnimation
    {
        None,
        Scroll,
        Slide,
        Fade,
        Extend,
        Drag,
        Center,
    }

    /// <summary>Whether an element sees a message before or after the container that hosts it.</summary>
    internal enum ElementMessageDispatchOrder
    {
        None,
        BeforeContainer,
        AfterContainer,
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    /// <summary>How a drop-down frame is moved when it would leave the screen.</summary>
    [Flags]
    internal enum DropDownAdjustment
    {
        None = 0,
        Flip = 1,
        Slide = 2,
    }

    /// <summary>The directions a frame animation runs in.</summary>
    [Flags]
    internal enum FrameAnimationDirection
    {
        None = 0,
        Up = 1,
        Down = 2,
        Left = 4,
        Right = 8,
    }

    /// <summary>How a frame is shown or hidden.</summary>
    internal enum FrameAnimationType
    {
        Scroll,
        Slide,
        Blend,
        Center,
    }

    /// <summary>ScrollWindowEx flags (SW_*).</summary>
    [Flags]
    internal enum ScrollOption
    {
        SW_SCROLLCHILDREN = 0x0001,
        SW_INVALIDATE = 0x0002,
        SW_ERASE = 0x0004,
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Forms
{
    /// <summary>Which edge or corner of a frame carries its size grip.</summary>
    internal enum SizeGripMode
    {
        None,
        TopLeftCorner,
        TopBorder,
        TopRightConer,
        RightBorder,
        BottomRightConer,
        BottomBorder,
        BottomLeftConer,
        LeftBorder,
    }

    /// <summary>The order in which keyboard hook handlers are called: High first, Low last.</summary>
    internal enum HookPriority
    {
        High,
        Medium,
        Low,
    }

    /// <summary>Sees a window message before the window; true stops it.</summary>
    internal delegate bool PreProcessMessage(ref System.Windows.Forms.Message m);

    /// <summary>Windows hook types (WH_*) given to SetWindowsHookEx.</summary>
    internal enum HookType
    {
        Keyboard = 2,
        CallWindowProcedure = 4,
    }

    /// <summary>Hook codes (HC_*): Action means the hook must process the message.</summary>
    internal enum HookCode
    {
        Action = 0,
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Platform
{
    /// <summary>A hook procedure (HOOKPROC).</summary>
    internal delegate int HookProc(int code, IntPtr wParam, IntPtr lParam);
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>Where a spin button sits in its spin.</summary>
    internal enum SpinButtonAlign
    {
        Top,
        Bottom,
        Left,
        Right,
    }

    /// <summary>Whether a status bar panel shows an element or another object.</summary>
    internal enum StatusBarPanelContentStyle
    {
        ElementContent,
        ObjectContent,
    }

    /// <summary>When a scrollable container shows a scroll bar.</summary>
    internal enum ScrollBarMode
    {
        Automatic,
        Shown,
        Hidden,
        Fixed,
    }

    internal enum ScrollBarType
    {
        Horizontal,
        Vertical,
    }

    /// <summary>The side of a tip its caption bar sits on; the tip casts it to Layout.BorderLayoutLocality.</summary>
    internal enum CaptionBarAlignment
    {
        Left = Layout.BorderLayoutLocality.Left,
        Bottom = Layout.BorderLayoutLocality.Bottom,
    }

    internal enum CaptionBarOrientation
    {
        Horizontal,
        Vertical,
    }

    /// <summary>Finds the element at a point.</summary>
    internal interface IHitTest
    {
        IElement HitTest(System.Drawing.Point point);
    }

    internal delegate void ValueChangingEventHandler(object sender, ValueChangingEventArgs e);

    internal delegate void LinkLabelLinkClickedEventHandler(object sender, LinkLabelLinkClickedEventArgs e);

    /// <summary>The modifier keys as Keys flags, to test KeyboardDevice.Modifiers.</summary>
    internal static class KeyboardModifiers
    {
        public const System.Windows.Forms.Keys Shift = System.Windows.Forms.Keys.Shift;
        public const System.Windows.Forms.Keys Control = System.Windows.Forms.Keys.Control;
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Documents
{
    internal enum UndoActionType
    {
        Empty,
        Insert,
        Delete,
        Replace,
        Overrite,
    }

    internal delegate void TextChangingEventHandler(object sender, TextChangingEventArgs e);
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout
{
    /// <summary>The part of a border layout an element fills; elements without one fill the centre.</summary>
    internal enum BorderLayoutLocality
    {
        Center,
        Top,
        Bottom,
        Left,
        Right,
    }

    /// <summary>Which of the two sides meeting at a corner of a border layout takes the corner.</summary>
    internal enum BorderLayoutCornerStyle
    {
        Empty,
        HorizontalExtended,
        VerticalExtended,
    }

    /// <summary>Where the elements of a flow line up across a line.</summary>
    internal enum FlowBaseLine
    {
        Near,
        Middle,
        Far,
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Text.Lexicons
{
    internal enum RelationDirections
    {
        Normal,
        Reverse,
        Bidirectional,
    }

    /// <summary>A link from one object to another.</summary>
    internal interface IRelation
    {
        object Start { get; }

        object End { get; }

        RelationDirections Direction { get; }
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
    /// <summary>An object that writes and reads its own XML.</summary>
    internal interface IXmlSerializable
    {
        void Serialize(System.Xml.XmlWriter writer, XmlWriterContext context, AttributeAnalysis customAttributeAnalysis);

        void Deserialize(System.Xml.XmlReader reader, XmlReaderContext context, AttributeAnalysis customAttributeAnalysis);
    }

    /// <summary>How a type or member is marked in the XML.</summary>
    internal enum XmlIndicator
    {
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Text.Lexicons
{
    /// <summary>Matches text at a position; the result is the length matched, 0 for none.</summary>
    internal interface IPattern
    {
        int Match(string text, int startIndex);
    }
}

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views
{
    /// <summary>An element that carries out element commands routed to it.</summary>
    internal interface IElementCommandExecutable
    {
        void PreviewExecuteElementCommand(ExecuteElementCommandArgs args, ElementMessageContext context);

        void ExecuteElementCommand(ExecuteElementCommandArgs args, ElementMessageContext context);
    }
}
