// Stand-in for the .NET Framework's UIAutomationClient.dll (Mono ships none): the client classes' identifiers that
// 088's UI Automation items name (the same objects UIAutomationTypes holds), so that their types load under Mono.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Automation
{
    public sealed class AutomationElement
    {
        private AutomationElement() { }

        public static readonly AutomationEvent AutomationFocusChangedEvent = AutomationElementIdentifiers.AutomationFocusChangedEvent;
    }

    public class ExpandCollapsePattern
    {
        private ExpandCollapsePattern() { }

        public static readonly AutomationPattern Pattern = ExpandCollapsePatternIdentifiers.Pattern;
        public static readonly AutomationProperty ExpandCollapseStateProperty = ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty;
    }

    public class RangeValuePattern
    {
        private RangeValuePattern() { }

        public static readonly AutomationPattern Pattern = RangeValuePatternIdentifiers.Pattern;
    }

    public class SelectionPattern
    {
        private SelectionPattern() { }

        public static readonly AutomationPattern Pattern = SelectionPatternIdentifiers.Pattern;
    }

    public class SelectionItemPattern
    {
        private SelectionItemPattern() { }

        public static readonly AutomationEvent ElementAddedToSelectionEvent = SelectionItemPatternIdentifiers.ElementAddedToSelectionEvent;
        public static readonly AutomationEvent ElementRemovedFromSelectionEvent = SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent;
        public static readonly AutomationEvent ElementSelectedEvent = SelectionItemPatternIdentifiers.ElementSelectedEvent;
    }
}
