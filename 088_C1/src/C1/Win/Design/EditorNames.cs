/*
 * Holds the fully qualified type names of design-time property and collection editors as string
 * constants. General editors sit at the top level, and the rest are grouped by product in nested
 * static classes. Each group is its own scope, so one constant name can carry different values in
 * different groups: InputMaskEditor, ExpressionEditor, ToolTipEditor and ColumnCollectionEditor
 * each appear twice, and the group prefix decides which string a use gets. As with any const, the
 * values are fixed into callers at compile time, and the compiler never checks them against real
 * types.
 */
#nullable disable
namespace C1.Win.Design
{
  /// <summary>
  /// Static, so it only serves as a container of names and is never instantiated.
  /// </summary>
  internal static class EditorNames
  {
    /// <summary>
    /// These five shared editors live in C1.Win.Design, the namespace this class is declared in.
    /// </summary>
    public const string FlagEditor = "C1.Win.Design.FlagEditor";
    public const string IconCollectionEditor = "C1.Win.Design.IconCollectionEditor";
    /// <summary>
    /// This InputMaskEditor names a different type from FlexGrid.InputMaskEditor; writing
    /// EditorNames.InputMaskEditor yields this value.
    /// </summary>
    public const string InputMaskEditor = "C1.Win.Design.InputMaskEditor";
    public const string C1FormatStringUITypeEditor = "C1.Win.Design.C1FormatStringUITypeEditor";
    public const string DropDownItemsCollectionEditor = "C1.Win.Design.DropDownItemsCollectionEditor";

    /// <summary>
    /// A single band editor under C1.Win.FlexGrid.BandedView.Design, kept apart from the FlexGrid
    /// group below.
    /// </summary>
    public static class BandedView
    {
      public const string FlexGridBandsEditor = "C1.Win.FlexGrid.BandedView.Design.FlexGridBandsEditor";
    }

    /// <summary>
    /// Two editors, one for the calendar type and one for work days.
    /// </summary>
    public static class Calendar
    {
      public const string CalendarTypeEditor = "C1.Win.Calendar.Design.CalendarTypeEditor";
      public const string WorkDaysEditor = "C1.Win.Calendar.Design.WorkDaysEditor";
    }

    /// <summary>
    /// Three collection editors, for commands, command links and radial menu items.
    /// </summary>
    public static class Command
    {
      public const string CommandsCollectionEditor = "C1.Win.Command.Design.CommandsCollectionEditor";
      public const string CommandLinksCollectionEditor = "C1.Win.Command.Design.CommandLinksCollectionEditor";
      public const string RadialMenuItemCollectionEditor = "C1.Win.Command.Design.RadialMenuItemCollectionEditor";
    }

    public static class DataFilter
    {
      public const string FilterCollectionEditor = "C1.Win.DataFilter.Design.FilterCollectionEditor";
    }

    /// <summary>
    /// The value lies under C1.Win.Input.DbNavigator.Design, as in the matching DesignerNames
    /// group.
    /// </summary>
    public static class DbNavigator
    {
      public const string NavItemsCollectionEditor = "C1.Win.Input.DbNavigator.Design.NavItemsCollectionEditor";
    }

    /// <summary>
    /// This is a nested class named ExpressionEditor that holds a category collection editor.
    /// FlexGrid.ExpressionEditor and TreeView.ExpressionEditor are string constants instead.
    /// </summary>
    public static class ExpressionEditor
    {
      public const string ExpressionItemCategoriesCollectionEditor = "C1.Win.ExpressionEditor.Design.ExpressionItemCategoriesCollectionEditor";
    }

    /// <summary>
    /// Six editors, for columns, grid styles, style values, expressions, input masks and combo
    /// lists.
    /// </summary>
    public static class FlexGrid
    {
      public const string GridColumnCollectionEditor = "C1.Win.FlexGrid.Design.GridColumnCollectionEditor";
      public const string GridStyleEditor = "C1.Win.FlexGrid.Design.GridStyleEditor";
      public const string StyleUITypeEditor = "C1.Win.FlexGrid.Design.StyleUITypeEditor";
      /// <summary>
      /// Inside FlexGrid the simple name ExpressionEditor finds this constant first, before the
      /// nested class of the same name in EditorNames.
      /// </summary>
      public const string ExpressionEditor = "C1.Win.FlexGrid.Design.ExpressionEditor";
      public const string InputMaskEditor = "C1.Win.FlexGrid.Design.InputMaskEditor";
      public const string ComboListUITypeEditor = "C1.Win.FlexGrid.Design.ComboListUITypeEditor";
    }

    /// <summary>
    /// The largest group in this class, with sixteen editors covering tasks, resources, calendars,
    /// bar and field styles, timescale formats and nullable dates.
    /// </summary>
    public static class GanttView
    {
      public const string BarStyleCollectionEditor = "C1.Win.GanttView.Design.BarStyleCollectionEditor";
      public const string CalendarExceptionCollectionEditor = "C1.Win.GanttView.Design.CalendarExceptionCollectionEditor";
      /// <summary>
      /// This value differs from TreeView.ColumnCollectionEditor, so the GanttView prefix matters.
      /// </summary>
      public const string ColumnCollectionEditor = "C1.Win.GanttView.Design.ColumnCollectionEditor";
      public const string CustomCalendarCollectionEditor = "C1.Win.GanttView.Design.CustomCalendarCollectionEditor";
      public const string FieldStyleCollectionEditor = "C1.Win.GanttView.Design.FieldStyleCollectionEditor";
      public const string PredecessorCollectionEditor = "C1.Win.GanttView.Design.PredecessorCollectionEditor";
      public const string ResourceCollectionEditor = "C1.Win.GanttView.Design.ResourceCollectionEditor";
      public const string ResourceRefCollectionEditor = "C1.Win.GanttView.Design.ResourceRefCollectionEditor";
      public const string TaskCollectionEditor = "C1.Win.GanttView.Design.TaskCollectionEditor";
      public const string TimePortionEditor = "C1.Win.GanttView.Design.TimePortionEditor";
      public const string WorkWeekCollectionEditor = "C1.Win.GanttView.Design.WorkWeekCollectionEditor";
      public const string TimescaleFormatEditor = "C1.Win.GanttView.Design.TimescaleFormatEditor";
      public const string StyleSourceEditor = "C1.Win.GanttView.Design.StyleSourceEditor";
      public const string ShapeEditor = "C1.Win.GanttView.Design.ShapeEditor";
      public const string NullableDateTimeEditor = "C1.Win.GanttView.Design.NullableDateTimeEditor";
      public const string NullableDateEditor = "C1.Win.GanttView.Design.NullableDateEditor";
    }

    /// <summary>
    /// Three general-purpose editors under C1.Win.Input.Design, for multitype values and lists and
    /// for generic collections.
    /// </summary>
    public static class Input
    {
      public const string MultitypeValueEditor = "C1.Win.Input.Design.MultitypeValueEditor";
      public const string GenericCollectionEditor = "C1.Win.Input.Design.GenericCollectionEditor";
      public const string MultitypeListEditor = "C1.Win.Input.Design.MultitypeListEditor";
    }

    /// <summary>
    /// Six editors for the input panel, including its item collection, input masks and tooltips.
    /// </summary>
    public static class InputPanel
    {
      public const string InputCollectionEditor = "C1.Win.InputPanel.Design.InputCollectionEditor";
      public const string NewItemEditor = "C1.Win.InputPanel.Design.NewItemEditor";
      public const string ImageAlignmentEditor = "C1.Win.InputPanel.Design.ImageAlignmentEditor";
      /// <summary>
      /// This ToolTipEditor is a different type from Ribbon.ToolTipEditor, and each is reached only
      /// through its group.
      /// </summary>
      public const string ToolTipEditor = "C1.Win.InputPanel.Design.ToolTipEditor";
      public const string InputMaskPropertyEditor = "C1.Win.InputPanel.Design.InputMaskPropertyEditor";
      public const string InputMaskedTextEditor = "C1.Win.InputPanel.Design.InputMaskedTextEditor";
    }

    /// <summary>
    /// Five collection editors for map layers, legends, legend items, slices and vector items.
    /// </summary>
    public static class Map
    {
      public const string MapLayersCollectionEditor = "C1.Win.Map.Design.MapLayersCollectionEditor";
      public const string MapLegendItemsCollectionEditor = "C1.Win.Map.Design.MapLegendItemsCollectionEditor";
      public const string MapLegendsCollectionEditor = "C1.Win.Map.Design.MapLegendsCollectionEditor";
      public const string MapSlicesCollectionEditor = "C1.Win.Map.Design.MapSlicesCollectionEditor";
      public const string VectorItemsCollectionEditor = "C1.Win.Map.Design.VectorItemsCollectionEditor";
    }

    /// <summary>
    /// The value is under C1.Win.Input.MultiColumnCombo.Design, and the field name is spelled
    /// exactly as the type name inside it.
    /// </summary>
    public static class MultiColumnCombo
    {
      public const string DisplayColumnCollectionEdtor = "C1.Win.Input.MultiColumnCombo.Design.DisplayColumnCollectionEdtor";
    }

    /// <summary>
    /// Ten editors, covering the item, gallery item, group, tab and tab group collections, icon
    /// sets, the Qat lists and tooltips.
    /// </summary>
    public static class Ribbon
    {
      public const string RibbonItemCollectionEditor = "C1.Win.Ribbon.Design.RibbonItemCollectionEditor";
      public const string RibbonGalleryItemCollectionEditor = "C1.Win.Ribbon.Design.RibbonGalleryItemCollectionEditor";
      public const string RibbonGroupCollectionEditor = "C1.Win.Ribbon.Design.RibbonGroupCollectionEditor";
      public const string RibbonTabCollectionEditor = "C1.Win.Ribbon.Design.RibbonTabCollectionEditor";
      public const string RibbonTabGroupCollectionEditor = "C1.Win.Ribbon.Design.RibbonTabGroupCollectionEditor";
      public const string IconSetEditor = "C1.Win.Ribbon.Design.IconSetEditor";
      public const string QatItemsEditor = "C1.Win.Ribbon.Design.QatItemsEditor";
      public const string QatMenuItemsEditor = "C1.Win.Ribbon.Design.QatMenuItemsEditor";
      public const string QatCustomButtonCollectionEditor = "C1.Win.Ribbon.Design.QatCustomButtonCollectionEditor";
      public const string ToolTipEditor = "C1.Win.Ribbon.Design.ToolTipEditor";
    }

    /// <summary>
    /// Two editors under C1.Win.RulesManager.Design, one for rules and one for selection ranges.
    /// </summary>
    public static class RulesManager
    {
      public const string RulesUITypeEditor = "C1.Win.RulesManager.Design.RulesUITypeEditor";
      public const string SelectionRangeUITypeEditor = "C1.Win.RulesManager.Design.SelectionRangeUITypeEditor";
    }

    /// <summary>
    /// A single grid editor for the sizer.
    /// </summary>
    public static class Sizer
    {
      public const string GridEditor = "C1.Win.Sizer.Design.GridEditor";
    }

    /// <summary>
    /// A single collection editor for the split container's panels.
    /// </summary>
    public static class SplitContainer
    {
      public const string PanelCollectionEditor = "C1.Win.SplitContainer.Design.PanelCollectionEditor";
    }

    /// <summary>
    /// Three editors for the super label, the super tooltip and an image collection.
    /// </summary>
    public static class SuperTooltip
    {
      public const string SuperLabelEditor = "C1.Win.SuperTooltip.Design.SuperLabelEditor";
      public const string SuperTooltipEditor = "C1.Win.SuperTooltip.Design.SuperTooltipEditor";
      public const string ImageCollectionEditor = "C1.Win.SuperTooltip.Design.ImageCollectionEditor";
    }

    /// <summary>
    /// A single theme property editor under C1.Win.Themes.Design.
    /// </summary>
    public static class Themes
    {
      public const string ThemePropertyEditor = "C1.Win.Themes.Design.ThemePropertyEditor";
    }

    /// <summary>
    /// Eight editors. ColumnCollectionEditor and ExpressionEditor here carry different values from
    /// the GanttView and FlexGrid constants of the same names.
    /// </summary>
    public static class TreeView
    {
      public const string C1CheckListItemCollectionEditor = "C1.Win.TreeView.Design.C1CheckListItemCollectionEditor";
      public const string TreeNodesCollectionEditor = "C1.Win.TreeView.Design.TreeNodesCollectionEditor";
      public const string ColumnCollectionEditor = "C1.Win.TreeView.Design.ColumnCollectionEditor";
      public const string CheckImageListEditor = "C1.Win.TreeView.Design.CheckImageListEditor";
      public const string ButtonImageListEditor = "C1.Win.TreeView.Design.ButtonImageListEditor";
      public const string CheckListCheckImageListEditor = "C1.Win.TreeView.Design.CheckListCheckImageListEditor";
      public const string DisplayFieldNameEditor = "C1.Win.TreeView.Design.DisplayFieldNameEditor";
      public const string ExpressionEditor = "C1.Win.TreeView.Design.ExpressionEditor";
    }

    /// <summary>
    /// A single collection editor for accordion pages.
    /// </summary>
    public static class Accordion
    {
      public const string AccordionPageCollectionEditor = "C1.Win.Accordion.Design.AccordionPageCollectionEditor";
    }

    /// <summary>
    /// The last group, with seven editors for tile elements, groups, mappings, slides, templates,
    /// tiles and symbols.
    /// </summary>
    public static class Tile
    {
      public const string ElementCollectionEditor = "C1.Win.Tile.Design.ElementCollectionEditor";
      public const string GroupCollectionEditor = "C1.Win.Tile.Design.GroupCollectionEditor";
      public const string MappingCollectionEditor = "C1.Win.Tile.Design.MappingCollectionEditor";
      public const string SlideCollectionEditor = "C1.Win.Tile.Design.SlideCollectionEditor";
      public const string TemplateCollectionEditor = "C1.Win.Tile.Design.TemplateCollectionEditor";
      public const string TileCollectionEditor = "C1.Win.Tile.Design.TileCollectionEditor";
      public const string SymbolEditor = "C1.Win.Tile.Design.SymbolEditor";
    }
  }
}
