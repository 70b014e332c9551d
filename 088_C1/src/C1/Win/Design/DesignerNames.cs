/*
 * Holds the fully qualified type names of design-time designer classes as string constants. The
 * shared names sit at the top level, and per-product names sit in nested static classes, read as
 * DesignerNames.Input.C1ButtonDesigner and the like. Because each value is const, it can be used
 * as an attribute argument and is compiled into every place that uses it, so changing a string
 * takes effect only where the user is rebuilt. The compiler never checks a string against a real
 * type, so a name that does not match shows up only when something resolves it.
 */
#nullable disable
namespace C1.Win.Design
{
  /// <summary>
  /// Static, so it only serves as a container of names and is never instantiated.
  /// </summary>
  internal static class DesignerNames
  {
    /// <summary>
    /// These three sit outside any group and name types in C1.Win.Design, the same namespace this
    /// class is declared in.
    /// </summary>
    public const string C1ComponentDesigner = "C1.Win.Design.C1ComponentDesigner";
    public const string C1ControlDesigner = "C1.Win.Design.C1ControlDesigner";
    public const string C1ParentControlDesigner = "C1.Win.Design.C1ParentControlDesigner";

    /// <summary>
    /// Each nested class groups one product's designers. The group name need not match the
    /// namespace inside its values, as DbNavigator and FlexChart below show.
    /// </summary>
    public static class BarCode
    {
      public const string C1BarCodeDesigner = "C1.Win.BarCode.Design.C1BarCodeDesigner";
    }

    /// <summary>
    /// Only the calendar view designer is here; a different C1CalendarDesigner lives under
    /// Schedule, so choose the group by the namespace in the value.
    /// </summary>
    public static class Calendar
    {
      public const string C1CalendarViewDesigner = "C1.Win.Calendar.Design.C1CalendarViewDesigner";
    }

    /// <summary>
    /// Ten designers, for docking tabs, main and context menus, command holders and links, toolbars
    /// and the radial menu, all under C1.Win.Command.Design.
    /// </summary>
    public static class Command
    {
      public const string C1DockingTabDesigner = "C1.Win.Command.Design.C1DockingTabDesigner";
      public const string C1DockingTabPageDesigner = "C1.Win.Command.Design.C1DockingTabPageDesigner";
      public const string C1MainMenuDesigner = "C1.Win.Command.Design.C1MainMenuDesigner";
      public const string C1CommandHolderDesigner = "C1.Win.Command.Design.C1CommandHolderDesigner";
      public const string C1CommandLinkDesigner = "C1.Win.Command.Design.C1CommandLinkDesigner";
      public const string C1CommandDesigner = "C1.Win.Command.Design.C1CommandDesigner";
      public const string C1CommandMenuDesigner = "C1.Win.Command.Design.C1CommandMenuDesigner";
      public const string C1ContextMenuDesigner = "C1.Win.Command.Design.C1ContextMenuDesigner";
      public const string C1ToolBarDesigner = "C1.Win.Command.Design.C1ToolBarDesigner";
      public const string C1RadialMenuDesigner = "C1.Win.Command.Design.C1RadialMenuDesigner";
    }

    /// <summary>
    /// Two designers, one for the data filter and one for the filter editor, both under
    /// C1.Win.DataFilter.Design.
    /// </summary>
    public static class DataFilter
    {
      public const string C1DataFilterDesigner = "C1.Win.DataFilter.Design.C1DataFilterDesigner";
      public const string C1FilterEditorDesigner = "C1.Win.DataFilter.Design.C1FilterEditorDesigner";
    }

    /// <summary>
    /// The group is DbNavigator, but its value lies under C1.Win.Input.DbNavigator.Design.
    /// MultiColumnCombo, MultiSelect and Pickers below also resolve into the C1.Win.Input
    /// namespace.
    /// </summary>
    public static class DbNavigator
    {
      public const string C1DbNavigatorDesigner = "C1.Win.Input.DbNavigator.Design.C1DbNavigatorDesigner";
    }

    public static class Editor
    {
      public const string C1EditorDesigner = "C1.Win.Editor.Design.C1EditorDesigner";
      public const string C1EditorRibbonDesigner = "C1.Win.Editor.Design.C1EditorRibbonDesigner";
    }

    /// <summary>
    /// Three names under C1.Win.ExpressionEditor.Design; the last one names a collection designer
    /// rather than a control designer.
    /// </summary>
    public static class ExpressionEditor
    {
      public const string C1ExpressionEditorDesigner = "C1.Win.ExpressionEditor.Design.C1ExpressionEditorDesigner";
      public const string C1ExpressionEditorPanelDesigner = "C1.Win.ExpressionEditor.Design.C1ExpressionEditorPanelDesigner";
      public const string ExpressionEditorCollectionDesigner = "C1.Win.ExpressionEditor.Design.ExpressionEditorCollectionDesigner";
    }

    /// <summary>
    /// The group is named FlexChart, yet all five values, which include the pie, radar, tree map
    /// and financial chart designers, lie under C1.Win.Chart.Design.
    /// </summary>
    public static class FlexChart
    {
      public const string FlexChartDesigner = "C1.Win.Chart.Design.FlexChartDesigner";
      public const string FlexPieDesigner = "C1.Win.Chart.Design.FlexPieDesigner";
      public const string FlexRadarDesigner = "C1.Win.Chart.Design.FlexRadarDesigner";
      public const string TreeMapDesigner = "C1.Win.Chart.Design.TreeMapDesigner";
      public const string FinancialChartDesigner = "C1.Win.Chart.Design.FinancialChartDesigner";
    }

    public static class FlexGrid
    {
      public const string C1FlexGridDesigner = "C1.Win.FlexGrid.Design.C1FlexGridDesigner";
    }

    /// <summary>
    /// BandedView is a sibling of FlexGrid here, although its value is nested under
    /// C1.Win.FlexGrid.BandedView.Design.
    /// </summary>
    public static class BandedView
    {
      public const string C1FlexGridBandedViewDesigner = "C1.Win.FlexGrid.BandedView.Design.C1FlexGridBandedViewDesigner";
    }

    public static class TrueDBGrid
    {
      public const string C1TrueDBGridDesigner = "C1.Win.TrueDBGrid.Design.C1TrueDBGridDesigner";
    }

    public static class GanttView
    {
      public const string C1GanttViewDesigner = "C1.Win.GanttView.Design.C1GanttViewDesigner";
    }

    /// <summary>
    /// The largest group in this class, with twelve designers, all under C1.Win.Input.Design.
    /// </summary>
    public static class Input
    {
      public const string C1ButtonDesigner = "C1.Win.Input.Design.C1ButtonDesigner";
      public const string C1CheckBoxDesigner = "C1.Win.Input.Design.C1CheckBoxDesigner";
      public const string C1ComboBoxDesigner = "C1.Win.Input.Design.C1ComboBoxDesigner";
      public const string C1DropDownControlDesigner = "C1.Win.Input.Design.C1DropDownControlDesigner";
      public const string C1LabelDesigner = "C1.Win.Input.Design.C1LabelDesigner";
      public const string C1NumericEditDesigner = "C1.Win.Input.Design.C1NumericEditDesigner";
      public const string C1PictureBoxDesigner = "C1.Win.Input.Design.C1PictureBoxDesigner";
      public const string C1RadioButtonDesigner = "C1.Win.Input.Design.C1RadioButtonDesigner";
      public const string C1RangeSliderDesigner = "C1.Win.Input.Design.C1RangeSliderDesigner";
      public const string C1SplitButtonDesigner = "C1.Win.Input.Design.C1SplitButtonDesigner";
      public const string C1TextBoxDesigner = "C1.Win.Input.Design.C1TextBoxDesigner";
      public const string C1MaskedTextBoxDesigner = "C1.Win.Input.Design.C1MaskedTextBoxDesigner";
    }

    /// <summary>
    /// One designer is for the panel itself and one is for the components placed in it.
    /// </summary>
    public static class InputPanel
    {
      public const string C1InputPanelDesigner = "C1.Win.InputPanel.Design.C1InputPanelDesigner";
      public const string InputComponentDesigner = "C1.Win.InputPanel.Design.InputComponentDesigner";
    }

    public static class Map
    {
      public const string C1MapDesigner = "C1.Win.Map.Design.C1MapDesigner";
    }

    public static class MultiColumnCombo
    {
      public const string C1MultiColumnComboDesigner = "C1.Win.Input.MultiColumnCombo.Design.C1MultiColumnComboDesigner";
    }

    public static class MultiSelect
    {
      public const string C1MultiSelectDesigner = "C1.Win.Input.MultiSelect.Design.C1MultiSelectDesigner";
      public const string C1TagEditorDesigner = "C1.Win.Input.MultiSelect.Design.C1TagEditorDesigner";
    }

    /// <summary>
    /// The font picker and color picker designers resolve under C1.Win.Input.Pickers.Design, not
    /// under a Pickers root namespace.
    /// </summary>
    public static class Pickers
    {
      public const string C1FontPickerDesigner = "C1.Win.Input.Pickers.Design.C1FontPickerDesigner";
      public const string C1ColorPickerDesigner = "C1.Win.Input.Pickers.Design.C1ColorPickerDesigner";
    }

    /// <summary>
    /// Seven ribbon-related designers, covering the ribbon, status bar, items, groups, tabs, tab
    /// groups and the backstage view.
    /// </summary>
    public static class Ribbon
    {
      public const string C1RibbonDesigner = "C1.Win.Ribbon.Design.C1RibbonDesigner";
      public const string C1StatusBarDesigner = "C1.Win.Ribbon.Design.C1StatusBarDesigner";
      public const string RibbonItemDesigner = "C1.Win.Ribbon.Design.RibbonItemDesigner";
      public const string RibbonGroupDesigner = "C1.Win.Ribbon.Design.RibbonGroupDesigner";
      public const string RibbonTabDesigner = "C1.Win.Ribbon.Design.RibbonTabDesigner";
      public const string RibbonTabGroupDesigner = "C1.Win.Ribbon.Design.RibbonTabGroupDesigner";
      public const string C1BackstageViewDesigner = "C1.Win.Ribbon.Design.C1BackstageViewDesigner";
    }

    public static class RulesManager
    {
      public const string C1RulesManagerDesigner = "C1.Win.RulesManager.Design.C1RulesManagerDesigner";
    }

    /// <summary>
    /// Schedule holds two names, and its C1CalendarDesigner is a different type from
    /// Calendar.C1CalendarViewDesigner above.
    /// </summary>
    public static class Schedule
    {
      public const string C1ScheduleDesigner = "C1.Win.Schedule.Design.C1ScheduleDesigner";
      public const string C1CalendarDesigner = "C1.Win.Schedule.Design.C1CalendarDesigner";
    }

    public static class Sizer
    {
      public const string C1SizerDesigner = "C1.Win.Sizer.Design.C1SizerDesigner";
      public const string C1SizerLightDesigner = "C1.Win.Sizer.Design.C1SizerLightDesigner";
    }

    public static class Sparkline
    {
      public const string C1SparklineDesigner = "C1.Win.Sparkline.Design.C1SparklineDesigner";
    }

    /// <summary>
    /// One designer is for the container and one is for each of its panels.
    /// </summary>
    public static class SplitContainer
    {
      public const string C1SplitContainerDesigner = "C1.Win.SplitContainer.Design.C1SplitContainerDesigner";
      public const string C1SplitterPanelDesigner = "C1.Win.SplitContainer.Design.C1SplitterPanelDesigner";
    }

    /// <summary>
    /// Three designers in C1.Win.SuperTooltip.Design, for the tooltip, the label and the error
    /// provider.
    /// </summary>
    public static class SuperTooltip
    {
      public const string C1SuperTooltipDesigner = "C1.Win.SuperTooltip.Design.C1SuperTooltipDesigner";
      public const string C1SuperLabelDesigner = "C1.Win.SuperTooltip.Design.C1SuperLabelDesigner";
      public const string C1SuperErrorProviderDesigner = "C1.Win.SuperTooltip.Design.C1SuperErrorProviderDesigner";
    }

    public static class Themes
    {
      public const string C1ThemeControllerDesigner = "C1.Win.Themes.Design.C1ThemeControllerDesigner";
    }

    /// <summary>
    /// One designer is for the accordion and one is for each of its pages.
    /// </summary>
    public static class Accordion
    {
      public const string C1AccordionDesigner = "C1.Win.Accordion.Design.C1AccordionDesigner";
      public const string C1AccordionPageDesigner = "C1.Win.Accordion.Design.C1AccordionPageDesigner";
    }

    public static class Tile
    {
      public const string C1TileControlDesigner = "C1.Win.Tile.Design.C1TileControlDesigner";
    }

    /// <summary>
    /// The check list designer is grouped with the tree view because both values share
    /// C1.Win.TreeView.Design.
    /// </summary>
    public static class TreeView
    {
      public const string C1CheckListDesigner = "C1.Win.TreeView.Design.C1CheckListDesigner";
      public const string C1TreeViewDesigner = "C1.Win.TreeView.Design.C1TreeViewDesigner";
    }
  }
}
