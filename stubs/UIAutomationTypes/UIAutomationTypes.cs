// Stand-in for the .NET Framework's UIAutomationTypes.dll (Mono ships none): the UI Automation identifiers with the
// numbers UI Automation gives them (UIA_*Id), and the enums and event arguments that 088's ribbon and C1.Win.Input
// controls name, so that their types load under Mono. Only the members those callers use.
using System;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Automation
{
    /// <summary>A UI Automation property, event, pattern, attribute or control type: its number and name.</summary>
    public class AutomationIdentifier : IComparable
    {
        internal AutomationIdentifier(int id, string programmaticName)
        {
            Id = id;
            ProgrammaticName = programmaticName;
        }

        public int Id { get; }

        public string ProgrammaticName { get; }

        public int CompareTo(object obj) => Id.CompareTo(((AutomationIdentifier)obj).Id);

        public override string ToString() => ProgrammaticName;
    }

    public class AutomationProperty : AutomationIdentifier
    {
        internal AutomationProperty(int id, string name) : base(id, name) { }
    }

    public class AutomationEvent : AutomationIdentifier
    {
        internal AutomationEvent(int id, string name) : base(id, name) { }
    }

    public class AutomationPattern : AutomationIdentifier
    {
        internal AutomationPattern(int id, string name) : base(id, name) { }
    }

    public class AutomationTextAttribute : AutomationIdentifier
    {
        internal AutomationTextAttribute(int id, string name) : base(id, name) { }
    }

    public class ControlType : AutomationIdentifier
    {
        internal ControlType(int id, string name) : base(id, name) { }

        public static readonly ControlType Button = new ControlType(50000, "ControlType.Button");
        public static readonly ControlType CheckBox = new ControlType(50002, "ControlType.CheckBox");
        public static readonly ControlType ComboBox = new ControlType(50003, "ControlType.ComboBox");
        public static readonly ControlType Edit = new ControlType(50004, "ControlType.Edit");
        public static readonly ControlType ListItem = new ControlType(50007, "ControlType.ListItem");
        public static readonly ControlType List = new ControlType(50008, "ControlType.List");
        public static readonly ControlType RadioButton = new ControlType(50013, "ControlType.RadioButton");
        public static readonly ControlType Spinner = new ControlType(50016, "ControlType.Spinner");
        public static readonly ControlType TabItem = new ControlType(50019, "ControlType.TabItem");
        public static readonly ControlType Text = new ControlType(50020, "ControlType.Text");
        public static readonly ControlType Group = new ControlType(50026, "ControlType.Group");
        public static readonly ControlType SplitButton = new ControlType(50031, "ControlType.SplitButton");
        public static readonly ControlType Pane = new ControlType(50033, "ControlType.Pane");
    }

    public static class AutomationElementIdentifiers
    {
        /// <summary>Returned for a property an element does not support.</summary>
        public static readonly object NotSupported = new object();

        public static readonly AutomationEvent StructureChangedEvent = new AutomationEvent(20002, "AutomationElementIdentifiers.StructureChangedEvent");
        public static readonly AutomationEvent AutomationPropertyChangedEvent = new AutomationEvent(20004, "AutomationElementIdentifiers.AutomationPropertyChangedEvent");
        public static readonly AutomationEvent AutomationFocusChangedEvent = new AutomationEvent(20005, "AutomationElementIdentifiers.AutomationFocusChangedEvent");
        public static readonly AutomationProperty BoundingRectangleProperty = new AutomationProperty(30001, "AutomationElementIdentifiers.BoundingRectangleProperty");
        public static readonly AutomationProperty ControlTypeProperty = new AutomationProperty(30003, "AutomationElementIdentifiers.ControlTypeProperty");
        public static readonly AutomationProperty NameProperty = new AutomationProperty(30005, "AutomationElementIdentifiers.NameProperty");
        public static readonly AutomationProperty AcceleratorKeyProperty = new AutomationProperty(30006, "AutomationElementIdentifiers.AcceleratorKeyProperty");
        public static readonly AutomationProperty IsKeyboardFocusableProperty = new AutomationProperty(30009, "AutomationElementIdentifiers.IsKeyboardFocusableProperty");
        public static readonly AutomationProperty IsEnabledProperty = new AutomationProperty(30010, "AutomationElementIdentifiers.IsEnabledProperty");
        public static readonly AutomationProperty ClassNameProperty = new AutomationProperty(30012, "AutomationElementIdentifiers.ClassNameProperty");
        public static readonly AutomationProperty IsControlElementProperty = new AutomationProperty(30016, "AutomationElementIdentifiers.IsControlElementProperty");
        public static readonly AutomationProperty IsContentElementProperty = new AutomationProperty(30017, "AutomationElementIdentifiers.IsContentElementProperty");
        public static readonly AutomationProperty IsOffscreenProperty = new AutomationProperty(30022, "AutomationElementIdentifiers.IsOffscreenProperty");
        public static readonly AutomationProperty IsTogglePatternAvailableProperty = new AutomationProperty(30041, "AutomationElementIdentifiers.IsTogglePatternAvailableProperty");
    }

    public static class InvokePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10000, "InvokePatternIdentifiers.Pattern");
        public static readonly AutomationEvent InvokedEvent = new AutomationEvent(20009, "InvokePatternIdentifiers.InvokedEvent");
    }

    public static class SelectionPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10001, "SelectionPatternIdentifiers.Pattern");
    }

    public static class ValuePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10002, "ValuePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ValueProperty = new AutomationProperty(30045, "ValuePatternIdentifiers.ValueProperty");
    }

    public static class RangeValuePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10003, "RangeValuePatternIdentifiers.Pattern");
    }

    public static class ScrollPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10004, "ScrollPatternIdentifiers.Pattern");
        public static readonly AutomationProperty VerticalScrollPercentProperty = new AutomationProperty(30055, "ScrollPatternIdentifiers.VerticalScrollPercentProperty");
        public static readonly AutomationProperty VerticalViewSizeProperty = new AutomationProperty(30056, "ScrollPatternIdentifiers.VerticalViewSizeProperty");
        public static readonly AutomationProperty VerticallyScrollableProperty = new AutomationProperty(30058, "ScrollPatternIdentifiers.VerticallyScrollableProperty");
    }

    public static class ExpandCollapsePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10005, "ExpandCollapsePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ExpandCollapseStateProperty = new AutomationProperty(30070, "ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty");
    }

    public static class SelectionItemPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10010, "SelectionItemPatternIdentifiers.Pattern");
        public static readonly AutomationEvent ElementAddedToSelectionEvent = new AutomationEvent(20010, "SelectionItemPatternIdentifiers.ElementAddedToSelectionEvent");
        public static readonly AutomationEvent ElementRemovedFromSelectionEvent = new AutomationEvent(20011, "SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent");
        public static readonly AutomationEvent ElementSelectedEvent = new AutomationEvent(20012, "SelectionItemPatternIdentifiers.ElementSelectedEvent");
    }

    public static class DockPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10011, "DockPatternIdentifiers.Pattern");
    }

    public static class TextPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10014, "TextPatternIdentifiers.Pattern");
        public static readonly AutomationTextAttribute BackgroundColorAttribute = new AutomationTextAttribute(40001, "TextPatternIdentifiers.BackgroundColorAttribute");
        public static readonly AutomationTextAttribute FontNameAttribute = new AutomationTextAttribute(40005, "TextPatternIdentifiers.FontNameAttribute");
        public static readonly AutomationTextAttribute FontSizeAttribute = new AutomationTextAttribute(40006, "TextPatternIdentifiers.FontSizeAttribute");
        public static readonly AutomationTextAttribute FontWeightAttribute = new AutomationTextAttribute(40007, "TextPatternIdentifiers.FontWeightAttribute");
        public static readonly AutomationTextAttribute ForegroundColorAttribute = new AutomationTextAttribute(40008, "TextPatternIdentifiers.ForegroundColorAttribute");
        public static readonly AutomationTextAttribute IsItalicAttribute = new AutomationTextAttribute(40014, "TextPatternIdentifiers.IsItalicAttribute");
        public static readonly AutomationTextAttribute IsReadOnlyAttribute = new AutomationTextAttribute(40015, "TextPatternIdentifiers.IsReadOnlyAttribute");
        public static readonly AutomationTextAttribute StrikethroughStyleAttribute = new AutomationTextAttribute(40026, "TextPatternIdentifiers.StrikethroughStyleAttribute");
        public static readonly AutomationTextAttribute UnderlineStyleAttribute = new AutomationTextAttribute(40030, "TextPatternIdentifiers.UnderlineStyleAttribute");
    }

    public static class TogglePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10015, "TogglePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ToggleStateProperty = new AutomationProperty(30086, "TogglePatternIdentifiers.ToggleStateProperty");
    }

    public static class TransformPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10016, "TransformPatternIdentifiers.Pattern");
    }

    public static class ScrollItemPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10017, "ScrollItemPatternIdentifiers.Pattern");
    }

    public enum ToggleState { Off, On, Indeterminate }

    public enum ExpandCollapseState { Collapsed, Expanded, PartiallyExpanded, LeafNode }

    public enum ScrollAmount { LargeDecrement, SmallDecrement, NoAmount, LargeIncrement, SmallIncrement }

    public enum DockPosition { Top, Left, Bottom, Right, Fill, None }

    [Flags]
    public enum SupportedTextSelection { None = 0, Single = 1, Multiple = 2 }

    public enum StructureChangeType { ChildAdded, ChildRemoved, ChildrenInvalidated, ChildrenBulkAdded, ChildrenBulkRemoved, ChildrenReordered }

    public class AutomationEventArgs : EventArgs
    {
        public AutomationEventArgs(AutomationEvent eventId)
        {
            EventId = eventId;
        }

        public AutomationEvent EventId { get; }
    }

    public sealed class AutomationPropertyChangedEventArgs : AutomationEventArgs
    {
        public AutomationPropertyChangedEventArgs(AutomationProperty property, object oldValue, object newValue)
            : base(AutomationElementIdentifiers.AutomationPropertyChangedEvent)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public AutomationProperty Property { get; }

        public object OldValue { get; }

        public object NewValue { get; }
    }

    public sealed class StructureChangedEventArgs : AutomationEventArgs
    {
        private readonly int[] _runtimeId;

        public StructureChangedEventArgs(StructureChangeType structureChangeType, int[] runtimeId)
            : base(AutomationElementIdentifiers.StructureChangedEvent)
        {
            StructureChangeType = structureChangeType;
            _runtimeId = (int[])runtimeId.Clone();
        }

        public StructureChangeType StructureChangeType { get; }

        public int[] GetRuntimeId() => (int[])_runtimeId.Clone();
    }
}

namespace System.Windows.Automation.Text
{
    public enum TextPatternRangeEndpoint { Start, End }

    public enum TextUnit { Character, Format, Word, Line, Paragraph, Page, Document }

    public enum TextDecorationLineStyle
    {
        None = 0, Single = 1, WordsOnly = 2, Double = 3, Dot = 4, Dash = 5, DashDot = 6, DashDotDot = 7, Wavy = 8,
        ThickSingle = 9, DoubleWavy = 11, ThickWavy = 12, LongDash = 13, ThickDash = 14, ThickDashDot = 15,
        ThickDashDotDot = 16, ThickDot = 17, ThickLongDash = 18, Other = -1
    }
}
