/*
 * Applies, replaces, adds, modifies or removes a workbook table style, and can make a style the
 * workbook's default table or pivot table style, all as one undoable command. Static factories and
 * constructors pick a TableStyleAction and fill only the fields that action uses.
 * SaveUndoStateCore captures what Undo later puts back: the previous style name of each table, the
 * previous element formats, the previous default, and for Replace a copy of the tables' formatting
 * held in a separate workbook set. Style elements travel as a dictionary from element type to a
 * tuple of StyleFormat and stripe size. Execution and Undo both end by notifying the UI manager,
 * when there is one.
 */
#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
namespace GrapeCity.Spreadsheet.Commands
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public sealed class TableStyleCommand : Command
  {
    private TableStyleAction _action;
    /// <summary>
    /// Parallel to _tableNames by index; an empty string records a table that had no style.
    /// </summary>
    private string[] _previousTableStyles;
    private string[] _tableNames;
    private string _tableStyle;
    private string _newName;
    private bool _setAsDefault;
    private string _previousDefaultTableStyle;
    /// <summary>
    /// Maps each element type to its font, fill and border (Item1) and its stripe size (Item2).
    /// </summary>
    private Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> _tableStyleElements;
    private Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> _previousTableStyleElements;
    /// <summary>
    /// Replace only: holds the formatting of each table range at the same cell positions, so Undo
    /// can copy it back after the range was cleared.
    /// </summary>
    private Worksheet _copiedWorksheet;
    /// <summary>
    /// Replace only: table states collected over the union of the table ranges and reapplied on
    /// Undo.
    /// </summary>
    private Dictionary<string, Dictionary<string, object>> _previousTableStates;
    private bool _isPivotTable;

    /// <summary>
    /// Takes the worksheet from the first table, so the array must hold at least one table.
    /// </summary>
    private TableStyleCommand(Table[] tables, string tableStyle)
      : base((IWorksheet) tables[0].Worksheet)
    {
      this._tableNames = this.GetTableNames(tables);
      this._tableStyle = tableStyle;
    }

    /// <summary>
    /// Only names are stored; each step looks the tables up again in the workbook's table
    /// collection, and names no longer found there are skipped.
    /// </summary>
    private string[] GetTableNames(Table[] tables)
    {
      string[] tableNames = new string[tables.Length];
      for (int index = 0; index < tables.Length; ++index)
        tableNames[index] = tables[index].Name;
      return tableNames;
    }

    public static TableStyleCommand Apply(Table[] tables, string tableStyleName)
    {
      return new TableStyleCommand(tables, tableStyleName)
      {
        _action = TableStyleAction.Apply
      };
    }

    public static TableStyleCommand Replace(Table[] tables, string tableStyleName)
    {
      return new TableStyleCommand(tables, tableStyleName)
      {
        _action = TableStyleAction.Replace
      };
    }

    /// <summary>
    /// A true add selects Add; otherwise Modify. A newName equal to name becomes null, so no rename
    /// takes place.
    /// </summary>
    public TableStyleCommand(
      Workbook workbook,
      string name,
      Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> tableStyleElements,
      bool add,
      bool isDefaultTableStyle = false,
      string newName = null)
      : base((IWorkbook) workbook)
    {
      this.targetWorksheet = workbook.ActiveSheet;
      this._tableStyle = name;
      this._tableStyleElements = tableStyleElements;
      this._action = add ? TableStyleAction.Add : TableStyleAction.Modify;
      this._setAsDefault = isDefaultTableStyle;
      this._newName = newName == name ? (string) null : newName;
    }

    /// <summary>
    /// Starts as Remove; the factories below reuse this constructor and overwrite _action in their
    /// initializers.
    /// </summary>
    public TableStyleCommand(Workbook workbook, string name)
      : base((IWorkbook) workbook)
    {
      this.targetWorksheet = workbook.ActiveSheet;
      this._tableStyle = name;
      this._action = TableStyleAction.Remove;
    }

    public static TableStyleCommand Add(
      Workbook workbook,
      Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> tableStyleElements,
      string name,
      bool isDefaultTableStyle = false)
    {
      return new TableStyleCommand(workbook, name)
      {
        _action = TableStyleAction.Add,
        _tableStyle = name,
        _tableStyleElements = tableStyleElements,
        _setAsDefault = isDefaultTableStyle
      };
    }

    public static TableStyleCommand Modify(
      Workbook workbook,
      Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> tableStyleElements,
      string name,
      bool isDefaultTableStyle = false,
      string newName = null)
    {
      return new TableStyleCommand(workbook, name)
      {
        _action = TableStyleAction.Modify,
        _tableStyle = name,
        _tableStyleElements = tableStyleElements,
        _setAsDefault = isDefaultTableStyle,
        _newName = newName == name ? (string) null : newName
      };
    }

    public static TableStyleCommand Remove(Workbook workbook, string name)
    {
      return new TableStyleCommand(workbook, name)
      {
        _action = TableStyleAction.Remove
      };
    }

    /// <summary>
    /// Uses Apply with an empty table list, so the apply loop does nothing and only the default
    /// style is changed and later restored.
    /// </summary>
    public static TableStyleCommand SetAsDefault(
      Workbook workbook,
      string name,
      bool isPivotTable = false)
    {
      return new TableStyleCommand(workbook, name)
      {
        _action = TableStyleAction.Apply,
        _tableStyle = name,
        _setAsDefault = true,
        _isPivotTable = isPivotTable,
        _tableNames = new string[0]
      };
    }

    /// <summary>
    /// Returns this same instance rather than a copy.
    /// </summary>
    public override Command Clone() => (Command) this;

    /// <summary>
    /// Carries over only font, fill and border from the differential format.
    /// </summary>
    internal static StyleFormat GetStyleFormat(DifferentialFormat format)
    {
      return new StyleFormat()
      {
        Font = format.Font,
        Fill = format.Fill,
        Border = format.Border
      };
    }

    /// <summary>
    /// When restoreDefaults is true (undo), a pending rename is reversed from _newName back to
    /// _tableStyle before the elements are written; otherwise the style is renamed forward. The
    /// BeginUpdate and EndUpdate calls bracket all the writes.
    /// </summary>
    private void SetTableStyleElements(
      Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> tableStyleElements,
      bool restoreDefaults = false)
    {
      this.targetWorksheet.WorkbookSet.BeginUpdate();
      TableStyle tableStyle;
      if (this._newName != null)
      {
        if (restoreDefaults)
        {
          this._workbook.Styles._workbookStyleStorage._tableStyles.UpdateTableStyleName(this._newName, this._tableStyle);
          tableStyle = this._workbook.Styles._workbookStyleStorage._tableStyles[this._tableStyle];
        }
        else
        {
          this._workbook.Styles._workbookStyleStorage._tableStyles.UpdateTableStyleName(this._tableStyle, this._newName);
          tableStyle = this._workbook.Styles._workbookStyleStorage._tableStyles[this._newName];
        }
      }
      else
        tableStyle = this._workbook.Styles._workbookStyleStorage._tableStyles[this._tableStyle];
      // Each key comes from the same dictionary, so the TryGetValue lookup below always finds it.
      for (int index = 0; index < tableStyleElements.Count; ++index)
      {
        TableStyleElementType key = tableStyleElements.Keys.ElementAt<TableStyleElementType>(index);
        TableStyleElement tableStyleElement = tableStyle[key];
        Tuple<StyleFormat, int> tableStyleElement1;
        if (tableStyleElements.TryGetValue(key, out tableStyleElement1))
        {
          // An element that is already empty needs no write when the incoming format is empty and
          // its stripe size is 1.
          if (tableStyleElement.Equals((object) TableStyleElement.EmptyInternal) && tableStyleElement1.Item1.IsEmpty() && tableStyleElement1.Item2 == 1)
            continue;
          // An empty incoming format clears border, font and fill on the element rather than
          // leaving the old values.
          if (tableStyleElement1.Item1.IsEmpty())
          {
            DifferentialFormat formatting = tableStyle[key].Formatting;
            formatting.Border = Border.Empty;
            formatting.Font = Font.Empty;
            formatting.Fill = Fill.Empty;
          }
          else
          {
            StyleFormat styleFormat = tableStyleElement1.Item1;
            DifferentialFormat formatting = tableStyle[key].Formatting;
            formatting.Border = styleFormat.Border;
            formatting.Font = styleFormat.Font;
            formatting.Fill = styleFormat.Fill;
          }
          tableStyleElement.StripeSize = tableStyleElement1.Item2;
        }
      }
      this.targetWorksheet.WorkbookSet.EndUpdate();
    }

    internal static void CopyTableStyleElements(
      ITableStyle tableStyle,
      ref Dictionary<TableStyleElementType, Tuple<StyleFormat, int>> tableStyleElements)
    {
      // Only element types up to the last one listed for tables are copied, or up to
      // ReportFilterValues (2) for pivot styles. This relies on the enum order, and the loop stops at the
      // first type past that limit.
      TableStyleElementType tableStyleElementType = tableStyle.ShowAsAvailablePivotTableStyle ? TableStyleElementType.ReportFilterValues : TableStyleElementType.LastColumn;
      foreach (TableStyleElementType tableStyleElementType1 in (TableStyleElementType[])Enum.GetValues(typeof(TableStyleElementType)))
      {
        if (tableStyleElementType1 <= tableStyleElementType)
        {
          // Element types the style does not have are skipped. Elements without a format are
          // recorded as StyleFormat.Empty with their stripe size, which SetTableStyleElements
          // reads back as a clear.
          if (tableStyle[tableStyleElementType1] != null)
          {
            Tuple<StyleFormat, int> tuple = new Tuple<StyleFormat, int>(!tableStyle[tableStyleElementType1].HasFormat ? StyleFormat.Empty : TableStyleCommand.GetStyleFormat(((TableStyle) tableStyle)[tableStyleElementType1].Formatting), tableStyle[tableStyleElementType1].StripeSize);
            tableStyleElements.Add(tableStyleElementType1, tuple);
          }
        }
        else
          break;
      }
    }

    protected internal override void SaveUndoStateCore()
    {
      if (this._setAsDefault)
      {
        // An empty string stands for "no previous default" and is what Undo later looks up.
        this._previousDefaultTableStyle = string.Empty;
        if (this._isPivotTable)
        {
          if (this._workbook.DefaultPivotTableStyle != null)
            this._previousDefaultTableStyle = this._workbook.DefaultPivotTableStyle.Name;
        }
        else if (this._workbook.DefaultTableStyle != null)
          this._previousDefaultTableStyle = this._workbook.DefaultTableStyle.Name;
      }
      switch (this._action)
      {
        // Saves every element of the style, plus the names of all tables in the workbook that use
        // it, so Undo can recreate the style and reassign it to them.
        case TableStyleAction.Remove:
          this._previousTableStyleElements = new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>();
          TableStyleCommand.CopyTableStyleElements(this._workbook.TableStyles[this._tableStyle], ref this._previousTableStyleElements);
          if (this._workbook._tables == null)
            break;
          Table[] array1 = this._workbook._tables.Values.ToArray<Table>();
          List<string> stringList1 = new List<string>();
          int index1 = 0;
          for (int length = array1.Length; index1 < length; ++index1)
          {
            Table table = array1[index1];
            if (table.TableStyle != null && table.TableStyle.Name == this._tableStyle)
              stringList1.Add(table.Name);
          }
          this._tableNames = stringList1.ToArray();
          break;
        // Only element types about to be changed are saved, so Undo rewrites exactly those.
        case TableStyleAction.Modify:
          ITableStyle tableStyle = (ITableStyle) this._workbook.TableStyles[this._tableStyle];
          this._previousTableStyleElements = new Dictionary<TableStyleElementType, Tuple<StyleFormat, int>>();
          for (int index2 = 0; index2 < this._tableStyleElements.Count; ++index2)
          {
            TableStyleElementType key = this._tableStyleElements.Keys.ElementAt<TableStyleElementType>(index2);
            Tuple<StyleFormat, int> tuple = new Tuple<StyleFormat, int>(!tableStyle[key].HasFormat ? StyleFormat.Empty : TableStyleCommand.GetStyleFormat(((TableStyle) tableStyle)[key].Formatting), tableStyle[key].StripeSize);
            this._previousTableStyleElements.Add(key, tuple);
          }
          break;
        // A table name not found leaves a null entry in _previousTableStyles and a default range
        // at that index.
        case TableStyleAction.Apply:
        case TableStyleAction.Replace:
          Worksheet worksheet = this.targetWorksheet;
          this._previousTableStyles = new string[this._tableNames.Length];
          Reference[] array2 = new Reference[this._tableNames.Length];
          for (int index3 = 0; index3 < this._tableNames.Length; ++index3)
          {
            Table source;
            if (this._workbook._tables != null && this._workbook._tables.TryGetValue(this._tableNames[index3], out source))
            {
              this._previousTableStyles[index3] = source.TableStyle != null ? source.TableStyle.Name : string.Empty;
              Reference range = source.Range;
              array2[index3] = range;
            }
          }
          // Builds a new workbook set with the same culture, with a workbook and worksheet of the
          // same names and size, and copies each table range's formatting to the same cells there.
          if (this._action == TableStyleAction.Replace)
          {
            WorkbookSet workbookSet = worksheet._workbookSet._factory.GetWorkbookSet(worksheet._workbookSet.Culture);
            this._copiedWorksheet = workbookSet._workbooks.Add(worksheet._workbook.Name)._worksheets.Add(worksheet.Name, -1, WorksheetType.Worksheet);
            this._copiedWorksheet.RowCount = worksheet.RowCount;
            this._copiedWorksheet.ColumnCount = worksheet.ColumnCount;
            Reference union = Reference.Empty;
            for (int index4 = 0; index4 < array2.Length; ++index4)
            {
              Reference reference = array2[index4];
              worksheet.Copy(reference.Row, reference.Column, reference.Row, reference.Column, reference.RowCount, reference.ColumnCount, ManipulationOptions.Formatting, this._copiedWorksheet);
              union.Union(ref reference);
            }
            Command.CollectTableStates(worksheet, union, ref this._previousTableStates, false);
          }
          break;
      }
    }

    public override string ToString()
    {
      // Only the pivot flag picks the text; every other action uses the apply-style description.
      return !this._isPivotTable ? Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.ApplyStyle", (string) null) : Localizer.ResourceStrings.GetLocalizedText("Action.Description.Table.SetDefaultPivotTableStyle", (string) null);
    }

    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
      TableStyleAction action = this._action;
      switch (action)
      {
        case TableStyleAction.Add:
          // The style is created empty and then filled from _tableStyleElements.
          this._workbook.TableStyles.Add(this._tableStyle);
          this.SetTableStyleElements(this._tableStyleElements);
          break;
        case TableStyleAction.Remove:
          this._workbook.TableStyles[this._tableStyle].Delete();
          break;
        case TableStyleAction.Modify:
          this.SetTableStyleElements(this._tableStyleElements);
          break;
        case TableStyleAction.Apply:
        case TableStyleAction.Replace:
          for (int index = 0; index < this._tableNames.Length; ++index)
          {
            Table table;
            if (this._workbook._tables != null && this._workbook._tables.TryGetValue(this._tableNames[index], out table))
            {
              // Replace first clears the formatting of each table's range and then assigns the
              // style; Undo copies that formatting back from _copiedWorksheet.
              if (this._action == TableStyleAction.Replace)
                ((ITable) table).Range.Clear(ManipulationOptions.Formatting);
              ((ITable) table).TableStyle = this.Workbook.TableStyles[this._tableStyle];
            }
          }
          break;
      }
      if (this._setAsDefault)
      {
        if (this._isPivotTable)
          this._workbook.DefaultPivotTableStyle = this._workbook.TableStyles[this._newName ?? this._tableStyle];
        else
          this._workbook.DefaultTableStyle = this._workbook.TableStyles[this._newName ?? this._tableStyle];
      }
      this.FireStateChanged();
    }

    /// <summary>
    /// Style definition changes report ThemeColors and ThemeFonts on a workbook state event. Apply
    /// and Replace report a table change on a cell state event. Nothing is sent when there is no UI
    /// manager or it declines.
    /// </summary>
    private void FireStateChanged()
    {
      UIManager uiManager = this.targetWorksheet.WorkbookSet._uiManager;
      if (uiManager == null || !uiManager.ShouldFireStateChanged())
        return;
      switch (this._action)
      {
        case TableStyleAction.Add:
        case TableStyleAction.Remove:
        case TableStyleAction.Modify:
          uiManager.OnStateChanged((StateEventArgs) new WorkbookStateEventArgs()
          {
            ThemeColors = true,
            ThemeFonts = true
          });
          break;
        case TableStyleAction.Apply:
        case TableStyleAction.Replace:
          uiManager.OnStateChanged((StateEventArgs) new CellStateEventArgs()
          {
            Table = true
          });
          break;
      }
    }

    public override CommandResult Undo(bool fireEvent)
    {
      TableStyleAction action = this._action;
      switch (action)
      {
        case TableStyleAction.Add:
          // Uses _newName when set, since a rename may have given the style that name.
          this._workbook.TableStyles[this._newName ?? this._tableStyle].Delete();
          break;
        case TableStyleAction.Remove:
          // With no rename pending, restoreDefaults leaves the name as is and only the saved
          // elements are written back.
          this._workbook.TableStyles.Add(this._tableStyle);
          this.SetTableStyleElements(this._previousTableStyleElements, true);
          for (int index = 0; index < this._tableNames.Length; ++index)
          {
            Table table;
            if (this._workbook._tables != null && this._workbook._tables.TryGetValue(this._tableNames[index], out table))
              ((ITable) table).TableStyle = this.Workbook.TableStyles[this._tableStyle];
          }
          break;
        case TableStyleAction.Modify:
          this.SetTableStyleElements(this._previousTableStyleElements, true);
          break;
        case TableStyleAction.Apply:
        case TableStyleAction.Replace:
          // Restores each table's previous style by index. For Replace, the saved formatting is
          // then copied back over the table's current range and the saved table states are
          // reapplied.
          for (int index = 0; index < this._tableNames.Length; ++index)
          {
            Table table;
            if (this._workbook._tables != null && this._workbook._tables.TryGetValue(this._tableNames[index], out table))
            {
              ((ITable) table).TableStyle = this.Workbook.TableStyles[this._previousTableStyles[index]];
              if (this._action == TableStyleAction.Replace)
              {
                Reference range = table.Range;
                this._copiedWorksheet.Copy(range.Row, range.Column, range.Row, range.Column, range.RowCount, range.ColumnCount, ManipulationOptions.Formatting, this.targetWorksheet);
              }
            }
          }
          if (this._action == TableStyleAction.Replace)
            Command.ApplyTableStates(this.targetWorksheet, this._previousTableStates);
          break;
        default:
          // Any other action fails here, without touching the default style or firing an event.
          return CommandResult.Failed;
      }
      if (this._setAsDefault)
      {
        if (this._isPivotTable)
          this._workbook.DefaultPivotTableStyle = this._workbook.TableStyles[this._previousDefaultTableStyle];
        else
          this._workbook.DefaultTableStyle = this._workbook.TableStyles[this._previousDefaultTableStyle];
      }
      this.FireStateChanged();
      return CommandResult.Succeed;
    }
  }
}
