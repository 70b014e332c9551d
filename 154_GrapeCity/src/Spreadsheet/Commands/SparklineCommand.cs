using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Localization;


namespace GrapeCity.Spreadsheet.Commands
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public sealed class SparklineCommand : MultiRangeCommand
  {
    /// <summary>
    /// Represents Sparkline style presets to be used in SparklineCommand.ChangeStyle method.
    /// </summary>
    public enum SparklineStylePreset
    {
      Preset1,
      Preset2,
      Preset3,
      Preset4,
      Preset5,
      Preset6,
      Preset7,
      Preset8,
      Preset9,
      Preset10,
      Preset11,
      Preset12,
      Preset13,
      Preset14,
      Preset15,
      Preset16,
      Preset17,
      Preset18,
      Preset19,
      Preset20,
      Preset21,
      Preset22,
      Preset23,
      Preset24,
      Preset25,
      Preset26,
      Preset27,
      Preset28,
      Preset29,
      Preset30,
      Preset31,
      Preset32,
      Preset33,
      Preset34,
      Preset35,
      Preset36
    }

    /// <summary>
    /// The action chosen by the factory method decides what execution, undo-state saving and undo
    /// each do.
    /// </summary>
    enum SparklineAction
    {
      SetType, ApplyStyle, SetAxisType, ToggleHighPoint2, ToggleLowPoint2, ToggleNegativePoints2,
      ToggleFirstPoint2, ToggleLastPoint2, ToggleMarkers2, ToggleXAxis, SetRightToLeft,
      SetMinValueOption, SetMaxValueOption, GroupSparklines, UngroupSparklines, ClearSparklines,
      ClearSparklineGroups, SwitchRowColumn2, ChangeDisplayEmpty2, ApplyStylePreset,
      AddSparklineGroup2, ModifySparklineGroup2, ModifyDataSparkline2
    }
    SparklineAction _action = SparklineAction.SetType;
    SparklineSetting _setting;
    SparkType _type;

    string _dateRangeFormula;

    string _dataRange;

    /// <summary>
    /// Holds the selection taken before a group modification. It is used to find the old group,
    /// save its state and restore the selection on undo.
    /// </summary>
    Reference[] _previousSelection;

    int _sparklineRow = +0;

    int _sparklineColumn = +0;

    /// <summary>
    /// Saved group state keyed by GroupId, filled before execution and read by undo.
    /// </summary>
    Dictionary<int, SparklineGroup> _savedGroups;

    /// <summary>
    /// Row and Column start at -1, meaning no active cell. CreateSelectResult then leaves the
    /// active cell unset.
    /// </summary>
    private SparklineCommand(Worksheet worksheet, Reference[] references) : base(worksheet, references)
    {
      Row = -1;
      Column = -1;
    }

    public static SparklineCommand ChangeType(IWorksheet worksheet, SparkType type)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._type = type;
      command._action = SparklineAction.SetType;
      return command;
    }

    public static SparklineCommand ChangeStyle(IWorksheet worksheet, Reference[] references, SparklineSetting setting)
    {
      var command = new SparklineCommand((Worksheet)worksheet, references);
      command._setting = setting;
      command._action = SparklineAction.ApplyStyle;
      return command;
    }

    public static SparklineCommand ChangeStyle(IWorksheet worksheet, Reference[] references, SparklineStylePreset preset)
    {
      var command = new SparklineCommand((Worksheet)worksheet, references);
      command._setting = GetSparklineStylePreset(preset);
      command._action = SparklineAction.ApplyStylePreset;
      return command;
    }

    public static SparklineCommand SwitchRowColumn(IWorksheet worksheet, Reference[] references)
    {
      var command = new SparklineCommand((Worksheet)worksheet, references);
      command._action = SparklineAction.SwitchRowColumn2;
      return command;
    }

    public static SparklineCommand AddSparklineGroup(IWorksheet worksheet, SparkType type, string dataRange, string locationRange)
    {
      var ws = (Worksheet)worksheet;
      bool isA1Reference = ws._workbook._formulaEngine._isA1Reference;
      // Only the first character of the culture's list separator is used to split the location
      // text. When the text cannot be parsed, the factory returns null instead of a command.
      char listSeprator = ws._workbookSet.Culture.TextInfo.ListSeparator[0];
      Reference[] references = OpenXmlHelper.ParseSequenceReferences(locationRange, listSeprator, isA1Reference, false);
      if (references != null)
      {
        var command = new SparklineCommand(ws, references);
        command._dataRange = dataRange;
        command._action = SparklineAction.AddSparklineGroup2;
        command._type = type;
        return command;
      }
      else
      {
        return null;
      }
    }

    public static SparklineCommand ModifySparklineGroup(IWorksheet worksheet, string dataRange, string locationRange)
    {
      var ws = (Worksheet)worksheet;
      bool isA1Reference = ws._workbook._formulaEngine._isA1Reference;
      char listSeprator = ws._workbookSet.Culture.TextInfo.ListSeparator[0];
      Reference[] references = OpenXmlHelper.ParseSequenceReferences(locationRange, listSeprator, isA1Reference, false);
      if (references != null)
      {
        var command = new SparklineCommand(ws, references);
        command._dataRange = dataRange;
        command._action = SparklineAction.ModifySparklineGroup2;
        return command;
      }
      else
      {
        return null;
      }
    }

    public static SparklineCommand ModifyDataSparkline(IWorksheet worksheet, string dataRange, string locationRange)
    {
      var ws = (Worksheet)worksheet;
      bool isA1Reference = ws._workbook._formulaEngine._isA1Reference;
      char listSeprator = ws._workbookSet.Culture.TextInfo.ListSeparator[0];
      Reference[] references = OpenXmlHelper.ParseSequenceReferences(locationRange, listSeprator, isA1Reference, false);
      if (references != null)
      {
        var command = new SparklineCommand(ws, references);
        command._dataRange = dataRange;
        command._action = SparklineAction.ModifyDataSparkline2;
        return command;
      }
      else
      {
        return null;
      }
    }

    public static SparklineCommand ChangeDisplayEmpty(IWorksheet worksheet, Reference[] references, DisplayBlanksAs blankValStyle, bool displayHidden)
    {
      var command = new SparklineCommand((Worksheet)worksheet, references);
      command._action = SparklineAction.ChangeDisplayEmpty2;
      var setting = new SparklineSetting();
      setting.DisplayBlanksAs = blankValStyle;
      setting.DisplayHidden = displayHidden;
      command._setting = setting;
      return command;
    }

    /// <summary>
    /// Validation runs only on the first execution. A redo replays a command that already passed
    /// these checks, and it relies on the state captured here, such as _previousSelection and the
    /// sparkline cell.
    /// </summary>
    protected internal override CommandResult BeforeExecute(bool redo)
    {
      if (!redo)
      {
        switch (_action)
        {
          case SparklineAction.SwitchRowColumn2:
          case SparklineAction.ChangeDisplayEmpty2:
            {
              Reference[] references = GetReferences();
              // Switching plot direction and changing empty-cell display both act on Get(0) only.
              // Failing here when several groups are selected keeps them from silently changing
              // just one.
              var groups = new SparklineGroupsImpl(targetWorksheet, references);
              if (groups.Count != 1)
              {
                return CommandResult.Failed;
              }
              break;
            }

          // The selection is read before execution because the command's own references are the
          // new location range. The group being changed is found through the old selection. That
          // old selection is also used later to save undo state and to restore the selection on
          // undo.
          case SparklineAction.ModifySparklineGroup2:
            {
              Reference[] selections = targetWorksheet._view.GetSelections(true);
              _previousSelection = selections;
              // Exactly one group must be under the old selection, because ExecuteCoreInternal
              // modifies Get(0) of these groups.
              var groups = new SparklineGroupsImpl(targetWorksheet, selections);
              if (groups.Count != 1)
              {
                return CommandResult.Failed;
              }
              break;
            }

          case SparklineAction.ModifyDataSparkline2:
            {
              int row, column;
              // The row and column found here identify the one sparkline whose source data is
              // replaced. Undo later clears and rebuilds that same cell.
              if (!IsSingleSparklineSelected(targetWorksheet, out row, out column, GetReferences()))
              {
                return CommandResult.Failed;
              }
              _sparklineRow = row;
              _sparklineColumn = column;
              break;
            }
        }
      }
      return base.BeforeExecute(redo);
    }

    #region Show Markers.
    public static SparklineCommand ToggleHighPoint(IWorksheet worksheet, bool value)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.ShowHigh = value;
      command._action = SparklineAction.ToggleHighPoint2;
      return command;
    }

    public static SparklineCommand ToggleLowPoint(IWorksheet worksheet, bool value)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.ShowLow = value;
      command._action = SparklineAction.ToggleLowPoint2;
      return command;
    }

    public static SparklineCommand ToggleNegativePoints(IWorksheet worksheet, bool value)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.ShowNegative = value;
      command._action = SparklineAction.ToggleNegativePoints2;
      return command;
    }

    public static SparklineCommand ToggleFirstPoint(IWorksheet worksheet, bool value)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.ShowFirst = value;
      command._action = SparklineAction.ToggleFirstPoint2;
      return command;
    }

    public static SparklineCommand ToggleLastPoint(IWorksheet worksheet, bool value)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.ShowLast = value;
      command._action = SparklineAction.ToggleLastPoint2;
      return command;
    }

    public static SparklineCommand ToggleMarkers(IWorksheet worksheet, bool value)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.ShowMarkers = value;
      command._action = SparklineAction.ToggleMarkers2;
      return command;
    }
    #endregion

    #region Axis.
    public static SparklineCommand ChangeAxisType(IWorksheet worksheet, bool isDateAxis, string formula = "")
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.IsDateAxis = isDateAxis;
      command._dateRangeFormula = formula;
      command._action = SparklineAction.SetAxisType;
      return command;
    }

    /// <summary>
    /// With no selection, the active cell becomes the single target range, so toggles still act on
    /// the sparkline under the cursor.
    /// </summary>
    static SparklineCommand FromSelection(IWorksheet worksheet)
    {
      Worksheet ws = (Worksheet)worksheet;
      Reference[] refs = ws.View.GetSelections(false);
      if (refs.Length == 0)
      {
        int row, col;
        worksheet.View.GetActiveCell(out row, out col);
        refs = new Reference[] { new Reference(row, col) };
      }
      return new SparklineCommand(ws, refs);
    }

    public static SparklineCommand ChangeShowAxis(IWorksheet worksheet, bool showAxis)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.DisplayXAxis = showAxis;
      command._action = SparklineAction.ToggleXAxis;
      return command;
    }

    public static SparklineCommand ChangeRighToLeft(IWorksheet worksheet, bool righToLeft)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.RightToLeft = righToLeft;
      command._action = SparklineAction.SetRightToLeft;
      return command;
    }

    public static SparklineCommand ChangeMinValueOption(IWorksheet worksheet, SparkScale minAxisType, double value = 0.0)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.MinAxisType = minAxisType;
      command._setting.ManualMin = value;
      command._action = SparklineAction.SetMinValueOption;
      return command;
    }

    public static SparklineCommand ChangeMaxValueOption(IWorksheet worksheet, SparkScale maxAxisType, double value = 0.0)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._setting = new SparklineSetting();
      command._setting.MaxAxisType = maxAxisType;
      command._setting.ManualMax = value;
      command._action = SparklineAction.SetMaxValueOption;
      return command;
    }
    #endregion

    public static SparklineCommand Group(IWorksheet worksheet, bool ungroup = false)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._action = ungroup ? SparklineAction.UngroupSparklines : SparklineAction.GroupSparklines;
      return command;
    }

    public static SparklineCommand Clear(IWorksheet worksheet, bool clearGroup = false)
    {
      SparklineCommand command = FromSelection(worksheet);
      command._action = clearGroup ? SparklineAction.ClearSparklineGroups : SparklineAction.ClearSparklines;
      return command;
    }

    public override string ToString()
    {
      return Localizer.ResourceStrings.GetLocalizedText("Action.Description.Insert.Sparkline", null);
    }

    internal override void ExecuteCoreInternal(ref CommandResult commandResult, bool redo)
    {
      Reference[] references;
      bool fireStateChanged = true;
      switch (_action)
      {
        case SparklineAction.ApplyStyle:
          ApplySetting();
          if (redo)
            commandResult = CreateSelectResult();
          break;
        case SparklineAction.ApplyStylePreset:
          ApplyPreset();
          if (redo)
            commandResult = CreateSelectResult();
          break;
        case SparklineAction.SetAxisType:
          var groups = SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences());
          foreach (var group in groups)
          {
            group.IsDateAxis = _setting.IsDateAxis;
            // A date axis takes the given formula. Switching back clears the date range, which is
            // why this action's undo snapshot keeps date ranges.
            if (_setting.IsDateAxis)
              group.ModifyDateRange(_dateRangeFormula);
            else
              group.DateRange = null;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.ToggleHighPoint2:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.ShowHigh = _setting.ShowHigh;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.ToggleLowPoint2:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.ShowLow = _setting.ShowLow;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.ToggleNegativePoints2:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.ShowNegative = _setting.ShowNegative;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.ToggleFirstPoint2:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.ShowFirst = _setting.ShowFirst;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.ToggleLastPoint2:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.ShowLast = _setting.ShowLast;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.ToggleMarkers2:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.ShowMarkers = _setting.ShowMarkers;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.ToggleXAxis:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.DisplayXAxis = _setting.DisplayXAxis;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.SetRightToLeft:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.RightToLeft = _setting.RightToLeft;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.SetMinValueOption:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.MinAxisType = _setting.MinAxisType;
            // A manual minimum is kept only for the Custom scale, and any other scale resets it to
            // 0. Undo restores the earlier value from the snapshot.
            group.ManualMin = group.MinAxisType == SparkScale.Custom ? _setting.ManualMin : 0;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.SetMaxValueOption:
          foreach (var group in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
          {
            group.MaxAxisType = _setting.MaxAxisType;
            // Same rule as the minimum: only the Custom scale keeps the manual maximum.
            group.ManualMax = group.MaxAxisType == SparkScale.Custom ? _setting.ManualMax : 0;
          }
          InvalidateSparklines();
          break;
        case SparklineAction.GroupSparklines:
          var sparklineGroups = new SparklineGroupsImpl(targetWorksheet, GetReferences());
          // Row and Column come from the active cell saved in SaveGroups. When grouping reports no
          // change, the default result is left as it is.
          if (sparklineGroups.Group(Row, Column))
          {
            InvalidateSparklines();
            commandResult = CreateSelectResult();
          }

          break;
        case SparklineAction.UngroupSparklines:
          var sparklineGroups1 = new SparklineGroupsImpl(targetWorksheet, GetReferences());
          sparklineGroups1.Ungroup();
          InvalidateSparklines();
          commandResult = CreateSelectResult();
          break;
        case SparklineAction.ClearSparklines:
          var sparklineGroups2 = new SparklineGroupsImpl(targetWorksheet, GetReferences());
          sparklineGroups2.Clear();
          break;
        case SparklineAction.ClearSparklineGroups:
          var sparklineGroups3 = new SparklineGroupsImpl(targetWorksheet, GetReferences());
          sparklineGroups3.ClearGroups();
          break;
        case SparklineAction.SwitchRowColumn2:
          commandResult.Success = SwitchPlotBy();
          // No state-changed event is raised here. SetDisplayEmpty raises its own UI notification
          // instead.
          fireStateChanged = false;
          break;
        case SparklineAction.SetType:
          // The type change on every group is batched into one update, so dependents react once.
          targetWorksheet.WorkbookSet.BeginUpdate();

          var sparklineGroups4 = new SparklineGroupsImpl(targetWorksheet, GetReferences());
          for (int i = 0, count = sparklineGroups4.Count; i < count; i++)
          {
            var group = sparklineGroups4.Get(i);
            group.Type = _type;
          }
          targetWorksheet.WorkbookSet.EndUpdate();
          break;
        case SparklineAction.ChangeDisplayEmpty2:
          SetDisplayEmpty(_setting.DisplayBlanksAs, _setting.DisplayHidden);
          fireStateChanged = false;
          break;
        case SparklineAction.AddSparklineGroup2:
          var sparklineGroups5 = new SparklineGroupsImpl(targetWorksheet, GetReferences());
          sparklineGroups5.Add(_type, _dataRange);
          break;
        case SparklineAction.ModifySparklineGroup2:
          references = GetReferences();
          var groups6 = new SparklineGroupsImpl(targetWorksheet, _previousSelection);
          // Only the first group under the old selection is modified. BeforeExecute ensured there
          // is exactly one.
          commandResult.Success = groups6.Get(0).Modify(references, _dataRange, true);
          if (commandResult.Success)
          {
            commandResult.SetSelection(targetWorksheet, references);
            commandResult.CommandAction = CommandActions.SelectScroll;
          }
          else
          {
            // On failure, the partial change is rolled back right away from the state saved before
            // execution. No state-changed event is raised for a command that did nothing.
            Undo(false);
            fireStateChanged = false;
          }
          break;
        case SparklineAction.ModifyDataSparkline2:
          {
            // The loop stops at the first sparkline matching the saved cell. If none matches,
            // nothing changes.
            var group = new SparklineGroupsImpl(targetWorksheet, GetReferences()).Get(0);
            for (int i = 0, cnt = group.Count; i < cnt; i++)
            {
              var sl = group[i];
              if (sl.Row == _sparklineRow && sl.Column == _sparklineColumn)
              {
                sl.ModifySourceData(_dataRange, true);
                break;
              }
            }
            break;
          }
      }
      if (fireStateChanged)
        FireStateChanged();

      // References are read again after the action, because the action may have changed what the
      // command's ranges cover.
      references = GetReferences();

      // A redo keeps any result set by the action above, so the select-and-scroll selection is not
      // overwritten.
      if (!redo)
      {
        commandResult.SetSelection(targetWorksheet, references);
        commandResult.CommandAction = CommandActions.Select;
      }

      targetWorksheet.NotifyPaintingChange2CalcEngine(references);
    }

    /// <summary>
    /// True only when exactly one group is found and exactly one single cell of its ranges lies in
    /// the references. Any overlap wider than one cell, or a second single-cell hit, gives false.
    /// On any false result, row and column stay -1.
    /// </summary>
    public static bool IsSingleSparklineSelected(IWorksheet worksheet, out int row, out int column, params Reference[] references)
    {
      row = column = -1;
      var ws = (Worksheet)worksheet;
      var groups = new SparklineGroupsImpl(ws, references);

      if (groups.Count == 1)
      {
        Reference[] refs = groups.Get(0).GetRanges();
        bool result = false;

        foreach (var r in refs)
        {
          for (int i = 0; i < references.Length; i++)
          {
            var inter = r.IntersectWith(ref references[i]);
            if (inter.RowCount > 1 || inter.ColumnCount > 1)
              return false;

            if (!inter.IsEmpty())
            {
              if (result)
                return false;

              result = true;

              row = inter.Row;
              column = inter.Column;
            }
          }
        }

        return result;
      }
      return false;
    }

    void FireStateChanged()
    {
      UIManager uim = targetWorksheet._workbookSet._uiManager;
      if (uim != null && uim.ShouldFireStateChanged())
      {
        CellStateEventArgs e = new CellStateEventArgs();
        e.Sparkline = true;
        uim.OnStateChanged(e);
      }
    }

    CommandResult CreateSelectResult(Reference[] refs = null)
    {
      var result = new CommandResult(true, CommandActions.SelectScroll, targetWorksheet, refs ?? GetReferences());
      if (Row != -1)
      {
        result.ActiveCell = new CellReference(Row, Column);
      }
      return result;
    }

    void InvalidateSparklines()
    {
      // Repaints one rectangle bounding every sparkline cell of the affected groups, rather than
      // each cell separately. Sparklines at (1,1) and (5,3) repaint rows 1 to 5 and columns 1 to
      // 3.
      List<SparklineGroup> groups = SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences());
      Reference refs = Reference.Empty;
      foreach (SparklineGroup group in groups)
      {
        Sparkline[] innerArray = group._sparklines._innerArray;
        int size = group._sparklines._size;
        for (int i = 0; i < size; i++)
        {
          Sparkline sparkline = innerArray[i];
          refs.Union(sparkline.Row, sparkline.Column);
        }
      }
      targetWorksheet._workbook._workbookSet._uiManager.Invalidate((IWorksheet)targetWorksheet, refs.Row, refs.Column, refs.Row2, refs.Column2, ActionCategory.General, null);
    }

    /// <summary>
    /// Undo is always supported. Any value assigned to this property is ignored.
    /// </summary>
    public sealed override UndoSupport UndoSupport
    {
      get { return GrapeCity.Spreadsheet.Commands.UndoSupport.Supported; }
      set { }
    }

    protected internal override void SaveUndoStateCore()
    {
      switch (_action)
      {
        // Only the blank and hidden display options are saved, keyed by the id of the single
        // group. Undo reapplies just these two values.
        case SparklineAction.ChangeDisplayEmpty2:
          var gr = new SparklineGroupsImpl(targetWorksheet, GetReferences()).Get(0);
          var sg = new SparklineGroup(null);
          sg.DisplayBlanksAs = gr.DisplayBlanksAs;
          sg.DisplayHidden = gr.DisplayHidden;
          _savedGroups = new Dictionary<int, SparklineGroup>();
          _savedGroups.Add(gr.GroupId, sg);
          break;
        // These actions either recreate groups or change date ranges. Their snapshot keeps date
        // ranges so restore can reapply them.
        case SparklineAction.SetAxisType:
        case SparklineAction.GroupSparklines:
        case SparklineAction.UngroupSparklines:
        case SparklineAction.ClearSparklines:
        case SparklineAction.ClearSparklineGroups:
          SaveGroups(true);
          break;
        case SparklineAction.ModifySparklineGroup2:
          // Groups are saved from the old selection, because the command's references already
          // point at the new location.
          SaveGroups(false, _previousSelection);
          break;
        default:
          SaveGroups(false);
          break;
      }
    }

    /// <summary>
    /// Takes a snapshot of every group under the references: settings, id and each sparkline's cell
    /// and source data. The snapshot goes into _savedGroups, which the undo paths rebuild from.
    /// </summary>
    private void SaveGroups(bool keepDateRange = false, Reference[] references = null)
    {
      int act_r, act_c;
      // The active cell is stored in Row and Column. GroupSparklines uses it as the anchor, and
      // CreateSelectResult uses it to restore the active cell. Until this runs, both stay -1 from
      // the constructor.
      targetWorksheet.View.GetActiveCell(out act_r, out act_c);
      Row = act_r;
      Column = act_c;
      // An existing dictionary is reused. If it already holds one of these group ids, Add throws.
      var groups = _savedGroups ?? (_savedGroups = new Dictionary<int, SparklineGroup>());
      var list = SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, references ?? GetReferences());
      if (list == null)
        return;

      foreach (var e in list)
      {
        var grp = new SparklineGroup(null, e);
        grp.GroupId = e.GroupId;
        groups.Add(grp.GroupId, grp);
        // For the actions that pass true, a group without a date range gets a placeholder. This
        // makes CopySettings always reapply a date range on restore, so one set by the action is
        // replaced too. For the other actions DateRange is dropped, and restore leaves the date
        // range alone.
        if (keepDateRange)
        {
          if (grp.DateRange == null)
          {
            grp.DateRange = SparklineDataSource.Create(null, "", grp, null, double.NaN, true);
          }
        }
        else
        {
          grp.DateRange = null;
        }

        int num = e._sparklines._size;
        Sparkline[] array = e._sparklines._innerArray;
        for (int i = 0; i < num; i++)
        {
          var sparkline = array[i];
          // Each copy is attached to the snapshot group, not the live one. Later edits to the
          // sheet therefore do not alter the saved state.
          var sl = new Sparkline(sparkline.Row, sparkline.Column, grp, ((ISparkline)sparkline).SourceData, true);
          grp._sparklines.Add(sl);
        }
      }
    }

    public static SparklineSetting GetSparklineStylePreset(SparklineStylePreset preset)
    {
      var setting = new SparklineSetting();
      GrapeCity.Core.ThemeColors baseColor;
      GrapeCity.Core.ThemeColors negColor;
      switch (preset)
      {
        case SparklineStylePreset.Preset1:
        case SparklineStylePreset.Preset2:
        case SparklineStylePreset.Preset3:
        case SparklineStylePreset.Preset4:
        case SparklineStylePreset.Preset5:
          // Presets 1 to 5 each step one accent from Accent1, and the negative colour is the next
          // accent. Preset3 gives Accent3, with Accent4 for negatives. Presets 6, 12 and 18 pair
          // Accent6 with Accent1 for negatives.
          baseColor = GrapeCity.Core.ThemeColors.Accent1 + (preset - SparklineStylePreset.Preset1);
          negColor = baseColor + 1;
          setting.SeriesColor = Color.FromThemeColor(baseColor, -0.499984740745262);
          setting.NegativeColor = Color.FromThemeColor(negColor, 0);
          setting.MarkersColor = Color.FromThemeColor(baseColor, 0.499984740745262);
          setting.HighColor = Color.FromThemeColor(baseColor, 0);
          setting.LowColor = Color.FromThemeColor(baseColor, 0);
          var color = Color.FromThemeColor(baseColor, 0.399975585192419);
          setting.FirstColor = color;
          setting.LastColor = color;
          break;
        case SparklineStylePreset.Preset6:
          baseColor = GrapeCity.Core.ThemeColors.Accent6;
          negColor = GrapeCity.Core.ThemeColors.Accent1;
          setting.SeriesColor = Color.FromThemeColor(baseColor, -0.499984740745262);
          setting.NegativeColor = Color.FromThemeColor(negColor, 0);
          setting.MarkersColor = Color.FromThemeColor(baseColor, 0.499984740745262);
          setting.HighColor = Color.FromThemeColor(baseColor, 0);
          setting.LowColor = Color.FromThemeColor(baseColor, 0);
          var color1 = Color.FromThemeColor(baseColor, 0.399975585192419);
          setting.FirstColor = color1;
          setting.LastColor = color1;
          break;
        case SparklineStylePreset.Preset7:
        case SparklineStylePreset.Preset8:
        case SparklineStylePreset.Preset9:
        case SparklineStylePreset.Preset10:
        case SparklineStylePreset.Preset11:
          // Same accent stepping as Presets 1 to 5, starting at Preset7. The marker colours here
          // come from the negative colour.
          baseColor = GrapeCity.Core.ThemeColors.Accent1 + (preset - SparklineStylePreset.Preset7);
          negColor = baseColor + 1;
          setting.SeriesColor = Color.FromThemeColor(baseColor, -0.249977111117893);
          setting.NegativeColor = Color.FromThemeColor(negColor, 0);
          var color2 = Color.FromThemeColor(negColor, 0.249977111117893);
          setting.MarkersColor = color2;
          setting.HighColor = color2;
          setting.LowColor = color2;
          setting.FirstColor = color2;
          setting.LastColor = color2;
          break;
        case SparklineStylePreset.Preset12:
          baseColor = GrapeCity.Core.ThemeColors.Accent6;
          negColor = GrapeCity.Core.ThemeColors.Accent1;
          setting.SeriesColor = Color.FromThemeColor(baseColor, -0.249977111117893);
          setting.NegativeColor = Color.FromThemeColor(negColor, 0);
          var color3 = Color.FromThemeColor(negColor, 0.249977111117893);
          setting.MarkersColor = color3;
          setting.HighColor = color3;
          setting.LowColor = color3;
          setting.FirstColor = color3;
          setting.LastColor = color3;
          break;
        case SparklineStylePreset.Preset13:
        case SparklineStylePreset.Preset14:
        case SparklineStylePreset.Preset15:
        case SparklineStylePreset.Preset16:
        case SparklineStylePreset.Preset17:
          // Same accent stepping, starting at Preset13.
          baseColor = GrapeCity.Core.ThemeColors.Accent1 + (preset - SparklineStylePreset.Preset13);
          negColor = baseColor + 1;
          setting.SeriesColor = Color.FromThemeColor(baseColor, 0);
          setting.NegativeColor = Color.FromThemeColor(negColor, 0);
          var color4 = Color.FromThemeColor(baseColor, 0.249977111117893);
          setting.MarkersColor = color4;
          setting.HighColor = color4;
          setting.LowColor = color4;
          setting.FirstColor = color4;
          setting.LastColor = color4;
          break;
        case SparklineStylePreset.Preset18:
          baseColor = GrapeCity.Core.ThemeColors.Accent6;
          negColor = GrapeCity.Core.ThemeColors.Accent1;
          setting.SeriesColor = Color.FromThemeColor(baseColor, 0);
          setting.NegativeColor = Color.FromThemeColor(negColor, 0);
          var color6 = Color.FromThemeColor(baseColor, 0.249977111117893);
          setting.MarkersColor = color6;
          setting.HighColor = color6;
          setting.LowColor = color6;
          setting.FirstColor = color6;
          setting.LastColor = color6;
          break;
        case SparklineStylePreset.Preset19:
        case SparklineStylePreset.Preset20:
        case SparklineStylePreset.Preset21:
        case SparklineStylePreset.Preset22:
        case SparklineStylePreset.Preset23:
          // Same accent stepping, starting at Preset19. The negative colour is always derived from
          // Text1, not from the next accent.
          baseColor = GrapeCity.Core.ThemeColors.Accent1 + (preset - SparklineStylePreset.Preset19);
          setting.SeriesColor = Color.FromThemeColor(baseColor, 0.399975585192419);
          setting.NegativeColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text1, 0.499984740745262);
          setting.MarkersColor = Color.FromThemeColor(baseColor, 0.799981688894314);
          var color7 = Color.FromThemeColor(baseColor, 0.499984740745262);
          setting.HighColor = color7;
          setting.LowColor = color7;
          var color8 = Color.FromThemeColor(baseColor, 0.249977111117893);
          setting.FirstColor = color8;
          setting.LastColor = color8;
          break;
        case SparklineStylePreset.Preset24:
          baseColor = GrapeCity.Core.ThemeColors.Accent6;
          setting.SeriesColor = Color.FromThemeColor(baseColor, 0.399975585192419);
          setting.NegativeColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text1, 0.499984740745262);
          setting.MarkersColor = Color.FromThemeColor(baseColor, 0.799981688894314);
          var color9 = Color.FromThemeColor(baseColor, 0.499984740745262);
          setting.HighColor = color9;
          setting.LowColor = color9;
          var color10 = Color.FromThemeColor(baseColor, 0.249977111117893);
          setting.FirstColor = color10;
          setting.LastColor = color10;
          break;
        case SparklineStylePreset.Preset25:
          setting.SeriesColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text2, 0.499984740745262);
          Color minMax = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text1, 0.249977111117893);
          setting.NegativeColor = minMax;
          setting.MarkersColor = minMax;
          setting.HighColor = minMax;
          setting.LowColor = minMax;
          setting.FirstColor = minMax;
          setting.LastColor = minMax;
          break;
        case SparklineStylePreset.Preset26:
          setting.SeriesColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text2, 0.349986266670736);
          Color minMax1 = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text1, 0.249977111117893);
          setting.NegativeColor = minMax1;
          setting.MarkersColor = minMax1;
          setting.HighColor = minMax1;
          setting.LowColor = minMax1;
          setting.FirstColor = minMax1;
          setting.LastColor = minMax1;
          break;
        case SparklineStylePreset.Preset27:
          setting.SeriesColor = Color.FromArgb(-13487566);
          Color minMax2 = Color.FromArgb(-3145728);
          setting.NegativeColor = minMax2;
          setting.MarkersColor = minMax2;
          setting.HighColor = minMax2;
          setting.LowColor = minMax2;
          setting.FirstColor = minMax2;
          setting.LastColor = minMax2;
          break;
        case SparklineStylePreset.Preset28:
          setting.SeriesColor = Color.FromArgb(-16777216);
          Color minMax3 = Color.FromArgb(-16748352);
          setting.NegativeColor = minMax3;
          setting.MarkersColor = minMax3;
          setting.HighColor = minMax3;
          setting.LowColor = minMax3;
          setting.FirstColor = minMax3;
          setting.LastColor = minMax3;
          break;
        case SparklineStylePreset.Preset29:
          setting.SeriesColor = Color.FromArgb(-13148014);
          Color minMax4 = Color.FromArgb(-3145728);
          setting.NegativeColor = minMax4;
          setting.MarkersColor = minMax4;
          setting.HighColor = minMax4;
          setting.LowColor = minMax4;
          setting.FirstColor = minMax4;
          setting.LastColor = minMax4;
          break;
        case SparklineStylePreset.Preset30:
          setting.SeriesColor = Color.FromArgb(-16748352);
          Color minMax5 = Color.FromArgb(-16777216);
          setting.NegativeColor = minMax5;
          setting.MarkersColor = minMax5;
          setting.HighColor = minMax5;
          setting.LowColor = minMax5;
          setting.FirstColor = minMax5;
          setting.LastColor = minMax5;
          break;
        case SparklineStylePreset.Preset31:
          setting.SeriesColor = Color.FromArgb(-10526881);
          setting.NegativeColor = Color.FromArgb(-18912);
          setting.MarkersColor = Color.FromArgb(-2686857);
          setting.HighColor = Color.FromArgb(-11092359);
          setting.LowColor = Color.FromArgb(-44971);
          setting.FirstColor = Color.FromArgb(-11106366);
          setting.LastColor = Color.FromArgb(-13263637);
          break;
        case SparklineStylePreset.Preset32:
          setting.SeriesColor = Color.FromArgb(-11106366);
          setting.NegativeColor = Color.FromArgb(-18912);
          setting.MarkersColor = Color.FromArgb(-2686857);
          setting.HighColor = Color.FromArgb(-11092359);
          setting.LowColor = Color.FromArgb(-44971);
          setting.FirstColor = Color.FromArgb(-8947849);
          setting.LastColor = Color.FromArgb(-13263637);
          break;
        case SparklineStylePreset.Preset33:
          setting.SeriesColor = Color.FromArgb(-3739698);
          setting.NegativeColor = Color.FromArgb(-14386);
          setting.MarkersColor = Color.FromArgb(-7557674);
          setting.HighColor = Color.FromArgb(-10431882);
          setting.LowColor = Color.FromArgb(-44185);
          setting.FirstColor = Color.FromArgb(-9145);
          setting.LastColor = Color.FromArgb(-5220);
          break;
        case SparklineStylePreset.Preset34:
          setting.SeriesColor = Color.FromArgb(-16732080);
          setting.NegativeColor = Color.FromArgb(-65536);
          setting.MarkersColor = Color.FromArgb(-16748352);
          setting.HighColor = Color.FromArgb(-16732080);
          setting.LowColor = Color.FromArgb(-65536);
          setting.FirstColor = Color.FromArgb(-16384);
          setting.LastColor = Color.FromArgb(-16384);
          break;
        case SparklineStylePreset.Preset35:
          setting.SeriesColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text2, 0);
          setting.NegativeColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent6, 0);
          setting.MarkersColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent5, 0);
          setting.HighColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent3, 0);
          setting.LowColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent4, 0);
          setting.FirstColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0);
          setting.LastColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent2, 0);
          break;
        case SparklineStylePreset.Preset36:
          {
            setting.SeriesColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Text2, 0);
            setting.NegativeColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0);
            setting.MarkersColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent6, 0);
            setting.HighColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent4, 0);
            setting.LowColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent5, 0);
            setting.FirstColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent2, 0);
            setting.LastColor = Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent3, 0);
            break;
          }
      }
      return setting;
    }

    void ApplySetting()
    {
      targetWorksheet.WorkbookSet.BeginUpdate();

      var sparklineGroups = new SparklineGroupsImpl(targetWorksheet, GetReferences());
      SparklineSetting setting = this._setting;
      for (int i = 0, count = sparklineGroups.Count; i < count; i++)
      {
        var group = sparklineGroups.Get(i);
        // An empty colour in the setting leaves that colour as it is. A colour that is given also
        // turns on the matching point, so it becomes visible.
        if (!setting.NegativeColor.IsEmpty())
        {
          group.ShowNegative = true;
          group.NegativeColor = setting.NegativeColor;
        }
        if (!setting.MarkersColor.IsEmpty())
        {
          group.ShowMarkers = true;
          group.MarkersColor = setting.MarkersColor;
        }
        if (!setting.HighColor.IsEmpty())
        {
          group.ShowHigh = true;
          group.HighColor = setting.HighColor;
        }
        if (!setting.LowColor.IsEmpty())
        {
          group.ShowLow = true;
          group.LowColor = setting.LowColor;
        }
        if (!setting.FirstColor.IsEmpty())
        {
          group.ShowFirst = true;
          group.FirstColor = setting.FirstColor;
        }
        if (!setting.LastColor.IsEmpty())
        {
          group.ShowLast = true;
          group.LastColor = setting.LastColor;
        }
        group.SeriesColor = setting.SeriesColor.IsEmpty() ? group.SeriesColor : setting.SeriesColor;
        // A weight of 0 or less keeps the group's current line weight.
        group.LineWeight = _setting.LineWeight > 0 ? _setting.LineWeight : group.LineWeight;
      }
      targetWorksheet.WorkbookSet.EndUpdate();
    }

    void ApplyPreset()
    {
      targetWorksheet.WorkbookSet.BeginUpdate();

      var groups = new SparklineGroupsImpl(targetWorksheet, GetReferences());
      SparklineSetting setting = this._setting;
      for (int i = 0, count = groups.Count; i < count; i++)
      {
        var group = groups.Get(i);
        // A preset replaces all seven colours but never touches the Show flags. Points that are
        // off stay off.
        group.SeriesColor = setting.SeriesColor;
        group.MarkersColor = setting.MarkersColor;
        group.NegativeColor = setting.NegativeColor;
        group.HighColor = setting.HighColor;
        group.LowColor = setting.LowColor;
        group.FirstColor = setting.FirstColor;
        group.LastColor = setting.LastColor;
      }
      targetWorksheet.WorkbookSet.EndUpdate();
    }

    /// <summary>
    /// Returns false only when PlotBy is neither Rows nor Columns, leaving the group unchanged.
    /// </summary>
    bool SwitchPlotBy()
    {
      var groups = new SparklineGroupsImpl(targetWorksheet, GetReferences());
      var group = groups.Get(0);
      switch (group.PlotBy)
      {
        case SparklineRowCol.Rows:
          group.PlotBy = SparklineRowCol.Columns;
          return true;
        case SparklineRowCol.Columns:
          group.PlotBy = SparklineRowCol.Rows;
          return true;
        default:
          return false;
      }
    }

    void SetDisplayEmpty(DisplayBlanksAs blankVal, bool displayHidden)
    {
      var groups = new SparklineGroupsImpl(targetWorksheet, GetReferences());
      var group = groups.Get(0);
      group.DisplayBlanksAs = blankVal;
      group.DisplayHidden = displayHidden;
      // The data range is marked dirty because blank and hidden handling change which values are
      // plotted. The union of the group's ranges is then repainted.
      group.DirtyDataRange(true);
      Reference refs = group.GetUnionedRange();
      group._worksheet.NotifyUIManager(refs.Row, refs.Column, refs.Row2, refs.Column2, ActionCategory.General, true);
    }

    public override CommandResult Undo(bool fireEvent)
    {
      switch (_action)
      {
        case SparklineAction.ChangeDisplayEmpty2:
          {
            // Display settings were saved under the id of the group that was then at Get(0). The
            // lookup assumes that group still has the same id.
            var groups = new SparklineGroupsImpl(targetWorksheet, GetReferences());
            var g = groups.Get(0);
            var setting = _savedGroups[g.GroupId];
            SetDisplayEmpty(setting.DisplayBlanksAs, setting.DisplayHidden);
            break;
          }
        case SparklineAction.SetType:
          // Restoring settings is batched like the original type change. Restoring the type itself
          // goes through CopySettings.
          targetWorksheet.WorkbookSet.BeginUpdate();
          RestoreSettings();
          targetWorksheet.WorkbookSet.EndUpdate();
          FireStateChanged();
          break;
        case SparklineAction.SwitchRowColumn2:
          // Toggling plot direction is its own inverse, so running it again restores the previous
          // state.
          SwitchPlotBy();
          break;
        case SparklineAction.SetAxisType:
        case SparklineAction.ToggleHighPoint2:
        case SparklineAction.ToggleLowPoint2:
        case SparklineAction.ToggleNegativePoints2:
        case SparklineAction.ToggleFirstPoint2:
        case SparklineAction.ToggleLastPoint2:
        case SparklineAction.ToggleMarkers2:
        case SparklineAction.ToggleXAxis:
        case SparklineAction.SetRightToLeft:
        case SparklineAction.SetMinValueOption:
        case SparklineAction.SetMaxValueOption:
          RestoreSettings();
          InvalidateSparklines();
          FireStateChanged();
          break;
        case SparklineAction.GroupSparklines:
          // Grouping merged several groups into one. That group is cleared, and the original
          // groups are rebuilt from the snapshot before their settings are matched back by
          // position.
          var sparklineGroups = new SparklineGroupsImpl(targetWorksheet, GetReferences());
          sparklineGroups.Clear();
          RestoreSparklines();
          return RestoreGroupSettings();

        case SparklineAction.UngroupSparklines:
          // Ungrouping keeps the sparklines in place, so only the regrouping step is needed, not
          // re-adding.
          RestoreSparklines(empty: false);
          return RestoreGroupSettings();

        case SparklineAction.ApplyStyle:
        case SparklineAction.ApplyStylePreset:
          return RestoreGroupSettings();

        case SparklineAction.ClearSparklines:
        case SparklineAction.ClearSparklineGroups:
          RestoreSparklines();
          return RestoreGroupSettings();

        case SparklineAction.AddSparklineGroup2:
        case SparklineAction.ModifySparklineGroup2:
          // Undo for add and modify removes whatever groups are now at the location and rebuilds
          // the saved ones. When adding, _previousSelection is null, so the selection falls back
          // to the command's references.
          var sparklineGroups1 = new SparklineGroupsImpl(targetWorksheet, GetReferences());
          sparklineGroups1.ClearGroups();
          RestoreSparklines();
          FireStateChanged();
          targetWorksheet.NotifyPaintingChange2CalcEngine(GetReferences());
          return CreateSelectResult(_previousSelection);

        case SparklineAction.ModifyDataSparkline2:
          // Only the cell whose data was changed is cleared. RestoreSparklines then re-adds it,
          // because it adds only to empty cells.
          targetWorksheet.Cells[_sparklineRow, _sparklineColumn].SparklineGroups.Clear();
          RestoreSparklines();
          FireStateChanged();
          break;
      }

      targetWorksheet.NotifyPaintingChange2CalcEngine(GetReferences());

      return CommandResult.Succeed;
    }

    /// <summary>
    /// Settings are matched by position, because the groups may have been rebuilt with new ids.
    /// Then the affected cells are repainted, and the selection returns to the command's ranges.
    /// </summary>
    CommandResult RestoreGroupSettings()
    {
      RestoreSettings(true);
      InvalidateSparklines();
      targetWorksheet.NotifyPaintingChange2CalcEngine(GetReferences());
      return CreateSelectResult();
    }

    void RestoreSettings(bool restore = false)
    {
      SparklineGroup group;
      if (restore)
      {
        // After grouping, ungrouping or clearing, the restored groups are new objects with new
        // ids. Saved settings are therefore matched by position key, not by GroupId. Two saved
        // groups with the same key would make Add throw, and a current group whose key was not
        // saved makes the lookup throw.
        var dict = new Dictionary<string, SparklineGroup>();
        foreach (var item in _savedGroups)
          dict.Add(GetPositionKey(item.Value), item.Value);

        foreach (var item in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
        {
          group = dict[GetPositionKey(item)];
          CopySettings(item, group);
        }
      }
      else
      {
        // This path needs each current group to keep the id it had when saved. A group missing
        // from _savedGroups throws KeyNotFoundException.
        foreach (var item in SparklineGroupsImpl.GetSparklineGroups(targetWorksheet, GetReferences()))
        {
          group = _savedGroups[item.GroupId];
          CopySettings(item, group);
        }
      }
    }

    void CopySettings(SparklineGroup sparklineGroup, SparklineGroup setting)
    {
      // The saved id is copied back first, so a later undo that looks groups up by id still finds
      // them.
      sparklineGroup.GroupId = setting.GroupId;
      sparklineGroup.CopySettingsFrom(setting);

      // A saved DateRange exists only when SaveGroups ran with keepDateRange. Otherwise the
      // group's current date range is left untouched.
      if (setting.DateRange != null)
      {
        sparklineGroup.ModifyDateRange(setting.DateRange._refersTo);
      }

      // Type is assigned only when it differs, so an unchanged type does not trigger the setter's
      // work.
      if (sparklineGroup.Type != setting.Type)
      {
        sparklineGroup.Type = setting.Type;
      }
    }

    /// <summary>
    /// Builds a key from the smallest row and the smallest column over all sparklines of the group.
    /// Each minimum is taken separately, so sparklines at (2,5) and (4,3) give "2_3". A group with
    /// no sparklines gives the int.MaxValue pair.
    /// </summary>
    string GetPositionKey(SparklineGroup group)
    {
      int size = group._sparklines._size;
      Sparkline[] all = group._sparklines._innerArray;
      Sparkline sparkline;
      Reference r = new Reference(int.MaxValue, int.MaxValue);
      for (int i = 0; i < size; i++)
      {
        sparkline = all[i];
        if (r.Row > sparkline.Row)
        {
          r.Row = sparkline.Row;
        }
        if (r.Column > sparkline.Column)
        {
          r.Column = sparkline.Column;
        }
      }
      return r.Row + "_" + r.Column;
    }

    /// <summary>
    /// Rebuilds saved sparklines. With empty set, a sparkline is added only to a cell that
    /// currently has none, so cells still holding a sparkline are not doubled. Then any saved group
    /// with more than one member is regrouped, anchored at its first range.
    /// </summary>
    void RestoreSparklines(bool empty = true, bool deleteGroup = true)
    {
      if (_savedGroups == null)
        return;

      foreach (var item in _savedGroups)
      {
        var grp = item.Value;
        int num = grp._sparklines._size;
        if (empty)
        {
          Sparkline[] array = grp._sparklines._innerArray;
          for (int i = 0; i < num; i++)
          {
            var groups = (SparklineGroupsImpl)targetWorksheet.Cells[array[i].Row, array[i].Column].SparklineGroups;
            if (groups.Count == 0)
              groups.Add(item.Value.Type, ((ISparkline)array[i]).SourceData, false);
          }
        }

        // The single & evaluates both operands, and no side effects depend on it. A group of one
        // sparkline needs no regrouping.
        if (num > 1 & deleteGroup)
        {
          Reference[] refs = grp.GetRanges();
          var groups = new SparklineGroupsImpl(targetWorksheet, refs);
          groups.Group(refs[0].Row, refs[0].Column);
        }
      }
    }
  }
}
