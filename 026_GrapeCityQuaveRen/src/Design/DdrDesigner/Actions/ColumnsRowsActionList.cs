/*
 * Runs the designer commands for a grid row or column: background color (typed in or picked from a
 * color chooser), border styles, style name, and the font-style state hooks that the base class
 * asks for. Each command method is bound through UICommand attributes by a command-group GUID and
 * a cookie, and some name a status method that enables the command when the component has the
 * needed property. Background color and style name act on the component's own properties. Border
 * styles act on each report item in the row or column, inside one designer transaction when a
 * designer host is available.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
  /// <summary>
  /// Represents commands used by layout managers.
  /// </summary>
  internal sealed class ColumnsRowsActionList : FormatActionList
  {
    /// <summary>
    /// Constructor of columns and rows action list
    /// </summary>
    /// <param name="component">component for which the action list is attached</param>
    public ColumnsRowsActionList(IComponent component)
      : base(component)
    {
    }

    /// <summary>
    /// Gets the sorted command items
    /// </summary>
    public override DesignerActionItemCollection GetSortedActionItems()
    {
      // InferCommandItems is given this instance and an empty collection to fill, and the
      // collection is returned as filled, with no sorting step here.
      DesignerActionItemCollection actionItems = new DesignerActionItemCollection();
      InferCommandItems((object) this, actionItems);
      return actionItems;
    }

    /// <summary>
    /// Resets the FontStyleChanged flag.
    /// </summary>
    protected override void SetFontStyleChangedState()
    {
      // The casts need Component to be a GridRowColumn, and every member's designer to implement
      // IFontStyleDesigner; otherwise an InvalidCastException is thrown.
      ReportItemCollection members = ((GridRowColumn) this.Component).GetReportItems();
      IDesignerHost designerHost = ((GridRowColumn) this.Component).DesignerHost;
      // Every member of the row or column gets FontStyleChanged set to true, not only the text
      // items.
      for (int index = 0; index < members.Count; ++index)
        ((IFontStyleDesigner) designerHost.GetDesigner((IComponent) members[index])).FontStyleChanged = new bool?(true);
    }

    /// <summary>
    /// Gets binary result of operation with all types of all styles of the same type.
    /// </summary>
    protected override bool GetFontStyleResult()
    {
      // First throws if the row or column holds no TextItem, and only the first text item's
      // designer decides the result, even when other items differ.
      TextItem firstTextMember = ((GridRowColumn) this.Component).GetReportItems().OfType<TextItem>().First<TextItem>();
      return ((IFontStyleDesigner) ((GridRowColumn) this.Component).DesignerHost.GetDesigner((IComponent) firstTextMember)).FontStyleResult;
    }

    /// <summary>
    /// Execution method of the back dialog color command
    /// </summary>
    /// <param name="paramsIn">Input parameters</param>
    /// <param name="paramsOut">Output parameters</param>
    /// <returns>CommandStatus</returns>
    [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 51, "OnBackGroundColorUpdateStatus")]
    private CommandStatus OnBackGroundColor(ICollection paramsIn, out ICollection paramsOut)
    {
      // showDlg is false here, so paramsIn is used as given: null queries the current color and a
      // single string sets it.
      return this.DoSetBackColor(paramsIn, out paramsOut, false);
    }

    /// <summary>
    /// Unlike cookie 51, this command names no status method.
    /// </summary>
    [UICommand("C371F25A-AF52-4752-AB51-F4FF35755815", 1810)]
    private CommandStatus OnBackColorDlg(ICollection paramsIn, out ICollection paramsOut)
    {
      // The chooser opens when paramsIn is null, empty, or holds only nulls. For example, { null }
      // opens the dialog, while { "Red" } skips it and sets "Red" directly.
      return this.DoSetBackColor(paramsIn, out paramsOut, (paramsIn == null) || paramsIn.Cast<object>().All<object>(o => o == null));
    }

    /// <summary>
    /// Same flow as DoSetColor in ColorActionList, but for BackgroundColor, and a missing property
    /// gives UnsupportedCommand instead of NoError.
    /// </summary>
    private CommandStatus DoSetBackColor(ICollection paramsIn, out ICollection paramsOut, bool showDlg)
    {
      paramsOut = paramsIn;
      if (TypeDescriptor.GetProperties((object) this.Component)["BackgroundColor"] == null)
      {
        return CommandStatus.UnsupportedCommand;
      }
      if (showDlg)
      {
        Color colorWithDialog = this.GetColorWithDialog("BackgroundColor");
        // An empty color ends the command with no change and with paramsOut still equal to the
        // original paramsIn.
        if (colorWithDialog.IsEmpty)
        {
          return CommandStatus.NoError;
        }
        // As in DoSetColor, the color is converted to the report color format.
        string ddrColor = Utils.ToDdrColor(colorWithDialog);
        // The picked color replaces paramsIn so that the set branch below writes it, while
        // paramsOut carries the same string back to the caller.
        paramsIn = (ICollection) new string[1]
        {
          ddrColor
        };
        paramsOut = CommandProcessorService.StringToOutputParams(ddrColor);
      }
      // A null paramsIn is a query: the current value is evaluated to a string and returned in
      // paramsOut, and nothing is changed.
      if (paramsIn == null)
      {
        string str = this.Evaluator.EvaluateAsString(this.GetComponentProperty("BackgroundColor") as ExpressionInfo);
        paramsOut = CommandProcessorService.StringToOutputParams(str);
      }
      else
      {
        // Anything other than exactly one string element is ignored, and the command still reports
        // NoError.
        if (paramsIn.Count != 1)
        {
          return CommandStatus.NoError;
        }
        object input = paramsIn.Cast<object>().First<object>();
        if (!(input is string))
        {
          return CommandStatus.NoError;
        }
        this.SetComponentProperty("BackgroundColor", (object) ExpressionInfo.FromString(input as string));
      }
      return CommandStatus.NoError;
    }

    /// <summary>
    /// Execution method of the border style commands
    /// </summary>
    /// <param name="paramsIn">Input parameters</param>
    /// <param name="paramsOut">Output parameters</param>
    /// <returns>CommandStatus</returns>
    [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 277)]
    [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 272)]
    [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 275)]
    [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 276)]
    [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 273)]
    [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 274)]
    private CommandStatus OnBorderStyles(ICollection paramsIn, out ICollection paramsOut)
    {
      // The parameters must be exactly two: an int cookie first, then a BorderStyleElements. The
      // cookie that selects the border action comes from these parameters, not from the attribute
      // that matched.
      paramsOut = (ICollection) null;
      object[] destination = new object[2];
      if (paramsIn == null || paramsIn.Count != 2)
      {
        return CommandStatus.CreateExecutionError("Invalid parameters");
      }
      paramsIn.CopyTo((Array) destination, 0);
      if (!(destination[0] is int) || !(destination[1] is BorderStyles.BorderStyleElements))
      {
        return CommandStatus.CreateExecutionError("Invalid parameters");
      }
      // A component that is not a GridRowColumn is left untouched and still reports NoError.
      GridRowColumn gridRowColumn = this.Component as GridRowColumn;
      if (gridRowColumn == null)
      {
        return CommandStatus.NoError;
      }
      int cookie = (int) destination[0];
      BorderStyles.BorderStyleElements styleElements = (BorderStyles.BorderStyleElements) destination[1];
      // The Style descriptor is taken from the ReportItem type, not from the component, because it
      // is used below to write each member item's Style.
      PropertyDescriptor property = TypeDescriptor.GetProperties(typeof (ReportItem))["Style"];
      if (property == null)
      {
        return CommandStatus.CreateExecutionError("Unknown errors");
      }
      // Border style, color and width are copied from the row or column's computed style into new
      // objects, so each command starts from the current effective values and edits copies, not
      // the computed style.
      IBorderStyle borderStyle = gridRowColumn.StyleDesigner.ComputedStyle.BorderStyle;
      BorderStyle borderStyle1 = new BorderStyle() { Default = (borderStyle.Default), Left = (borderStyle.Left), Right = (borderStyle.Right), Top = (borderStyle.Top), Bottom = (borderStyle.Bottom) };
      IBorderColor borderColor = gridRowColumn.StyleDesigner.ComputedStyle.BorderColor;
      BorderColor borderColor1 = new BorderColor() { Default = (borderColor.Default), Left = (borderColor.Left), Right = (borderColor.Right), Top = (borderColor.Top), Bottom = (borderColor.Bottom) };
      IBorderWidth borderWidth = gridRowColumn.StyleDesigner.ComputedStyle.BorderWidth;
      BorderWidth borderWidth1 = new BorderWidth() { Default = (borderWidth.Default), Left = (borderWidth.Left), Right = (borderWidth.Right), Top = (borderWidth.Top), Bottom = (borderWidth.Bottom) };
      // With a designer host, all per-item style changes share one transaction; without one, each
      // item is changed on its own.
      DesignerTransaction designerTransaction = (DesignerTransaction) null;
      IDesignerHost designerHost = this.GetService(typeof (IDesignerHost)) as IDesignerHost;
      if (designerHost != null)
      {
        designerTransaction = designerHost.CreateTransaction();
      }
      try
      {
        // The width is validated once and reused by every side case below.
        string str = BorderStyles.ValidateWidth(styleElements.Width);
        switch (cookie)
        {
          // Cookies 272 and 277 clear all four sides to empty expressions, so only Default applies
          // afterwards. Cookie 272 resets Default to None, Black and 1pt; cookie 277 applies the
          // supplied style, color and width to Default.
          case 272:
          case 277:
            borderStyle1.Left = borderStyle1.Right = borderStyle1.Top = borderStyle1.Bottom = ExpressionInfo.FromString("");
            borderColor1.Left = borderColor1.Right = borderColor1.Top = borderColor1.Bottom = ExpressionInfo.FromString("");
            borderWidth1.Left = borderWidth1.Right = borderWidth1.Top = borderWidth1.Bottom = ExpressionInfo.FromString("");
            if (272 == cookie)
            {
              borderStyle1.Default = ExpressionInfo.FromString("None");
              borderColor1.Default = ExpressionInfo.FromString("Black");
              borderWidth1.Default = ExpressionInfo.FromString("1pt");
              break;
            }
            borderStyle1.Default = ExpressionInfo.FromString(styleElements.Style);
            borderColor1.Default = ExpressionInfo.FromString(styleElements.Color);
            borderWidth1.Default = ExpressionInfo.FromString(str);
            break;
          // Cookies 273, 274, 275 and 276 set only Top, Bottom, Left or Right, in that order, and
          // keep the other sides and Default from the computed copy.
          case 273:
            borderStyle1.Top = ExpressionInfo.FromString(styleElements.Style);
            borderColor1.Top = ExpressionInfo.FromString(styleElements.Color);
            borderWidth1.Top = ExpressionInfo.FromString(str);
            break;
          case 274:
            borderStyle1.Bottom = ExpressionInfo.FromString(styleElements.Style);
            borderColor1.Bottom = ExpressionInfo.FromString(styleElements.Color);
            borderWidth1.Bottom = ExpressionInfo.FromString(str);
            break;
          case 275:
            borderStyle1.Left = ExpressionInfo.FromString(styleElements.Style);
            borderColor1.Left = ExpressionInfo.FromString(styleElements.Color);
            borderWidth1.Left = ExpressionInfo.FromString(str);
            break;
          case 276:
            borderStyle1.Right = ExpressionInfo.FromString(styleElements.Style);
            borderColor1.Right = ExpressionInfo.FromString(styleElements.Color);
            borderWidth1.Right = ExpressionInfo.FromString(str);
            break;
          // An unknown cookie throws here; the catch below turns this into a cancelled transaction
          // and an execution error.
          default:
            throw new InvalidOperationException("Invalid border style command");
        }
        // Every report item receives the same fifteen border values. Each item's Style is cloned
        // first, so the existing style object is not changed in place, and the clone is written
        // back through the descriptor.
        ReportItemCollection reportItems = gridRowColumn.GetReportItems();
        if (reportItems != null)
        {
          foreach (ReportItem reportItem in reportItems)
          {
            Style style = (Style) Utils.Clone((object) reportItem.Style);
            style.BorderStyle.Default = (borderStyle1.Default);
            style.BorderStyle.Top = (borderStyle1.Top);
            style.BorderStyle.Left = (borderStyle1.Left);
            style.BorderStyle.Right = (borderStyle1.Right);
            style.BorderStyle.Bottom = (borderStyle1.Bottom);
            style.BorderColor.Default = (borderColor1.Default);
            style.BorderColor.Top = (borderColor1.Top);
            style.BorderColor.Left = (borderColor1.Left);
            style.BorderColor.Right = (borderColor1.Right);
            style.BorderColor.Bottom = (borderColor1.Bottom);
            style.BorderWidth.Default = (borderWidth1.Default);
            style.BorderWidth.Top = (borderWidth1.Top);
            style.BorderWidth.Left = (borderWidth1.Left);
            style.BorderWidth.Right = (borderWidth1.Right);
            style.BorderWidth.Bottom = (borderWidth1.Bottom);
            property.SetValue((object) reportItem, (object) style);
          }
        }
      }
      catch
      {
        if (designerTransaction != null)
        {
          designerTransaction.Cancel();
        }
        Trace.TraceError("Failed to change border style properties");
        return CommandStatus.CreateExecutionError("Failed to change border style properties");
      }
      // Commit is reached only after every item has been updated without an exception.
      if (designerTransaction != null)
      {
        designerTransaction.Commit();
      }
      return CommandStatus.NoError;
    }

    /// <summary>
    /// Execution method of the stylename commands
    /// </summary>
    /// <param name="paramsIn">Input parameters</param>
    /// <param name="paramsOut">Output parameters</param>
    /// <returns>CommandStatus</returns>
    [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 81, "OnStyleNameUpdateStatus")]
    private CommandStatus OnStyleName(ICollection paramsIn, out ICollection paramsOut)
    {
      // Same query-or-set pattern as the color commands. Here, though, any non-null paramsIn is
      // turned into one string by InputParamsToString, with no element count or type check.
      paramsOut = (ICollection) null;
      if (TypeDescriptor.GetProperties((object) this.Component)["StyleName"] == null)
        return CommandStatus.UnsupportedCommand;
      if (paramsIn == null)
      {
        string str = this.Evaluator.EvaluateAsString(this.GetComponentProperty("StyleName") as ExpressionInfo);
        paramsOut = CommandProcessorService.StringToOutputParams(str);
      }
      else
        this.SetComponentProperty("StyleName", (object) ExpressionInfo.FromString(CommandProcessorService.InputParamsToString(paramsIn)));
      return CommandStatus.NoError;
    }

    /// <summary>
    /// Updates the status of BackgroundColor commands
    /// </summary>
    /// <param name="cookie">Command cookie</param>
    /// <returns>Updated CommandState</returns>
    private CommandState OnBackGroundColorUpdateStatus(int cookie)
    {
      // The command is enabled exactly when the component has a BackgroundColor property.
      return new CommandState(TypeDescriptor.GetProperties((object) this.Component)["BackgroundColor"] != null, false);
    }

    /// <summary>
    /// Updates the status of StyleName commands
    /// </summary>
    /// <param name="cookie">Command cookie</param>
    /// <returns>Updated CommandState</returns>
    private CommandState OnStyleNameUpdateStatus(int cookie)
    {
      // Style name is enabled only when the property exists and a style sheet service is found
      // whose style sheet holds at least one entry.
      bool enable = TypeDescriptor.GetProperties((object) this.Component)["StyleName"] != null;
      if (enable)
      {
        IStyleSheetService service = this.GetService(typeof (IStyleSheetService)) as IStyleSheetService;
        if (service == null || service.StyleSheet.Count == 0)
          enable = false;
      }
      return new CommandState(enable, false);
    }

    /// <summary>
    /// Gets the component property of the specified name
    /// </summary>
    /// <param name="propertyName">Property name</param>
    protected override object GetComponentProperty(string propertyName)
    {
      // Unlike the base version, the raw property value comes first and the computed value is used
      // only when the raw value is null, so queries return a locally set value when there is one.
      PropertyDescriptor property = TypeDescriptor.GetProperties((object) this.Component)[propertyName];
      if (property == null)
        throw new ArgumentException(propertyName);
      return property.GetValue(this.Component) ?? property.GetComputedValue(this.Component);
    }
  }
}
