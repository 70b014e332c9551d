using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Actions
{
  /// <summary>
  /// Represents commands used by layout managers.
  /// </summary>
  internal abstract class ColorActionList : DesignerActionList
  {
    /// <summary>
    /// Constructor of color action list
    /// </summary>
    /// <param name="component">component for which the action list is attached</param>
    protected ColorActionList(IComponent component)
      : base(component)
    {
    }

    /// <summary>
    /// Execution method of the color command
    /// </summary>
    /// <param name="paramsIn">Input parameters</param>
    /// <param name="paramsOut">Output parameters</param>
    /// <returns>CommandStatus</returns>
    [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 69, "GenericStatusCheck")]
    protected virtual CommandStatus OnColor(ICollection paramsIn, out ICollection paramsOut)
    {
      return this.DoSetColor(paramsIn, out paramsOut, false);
    }

    /// <summary>
    /// Execution method of the color dialog command
    /// </summary>
    /// <param name="paramsIn">Input parameters</param>
    /// <param name="paramsOut">Output parameters</param>
    /// <returns>CommandStatus</returns>
    [UICommand("C371F25A-AF52-4752-AB51-F4FF35755815", 1809, "GenericStatusCheck")]
    protected virtual CommandStatus OnColorDlg(ICollection paramsIn, out ICollection paramsOut)
    {
      // The dialog opens only when no parameters were given or every parameter is null; a supplied
      // value is applied directly.
      return this.DoSetColor(paramsIn, out paramsOut, (paramsIn == null) || paramsIn.Cast<object>().All<object>(o => o == null));
    }

    private CommandStatus DoSetColor(ICollection paramsIn, out ICollection paramsOut, bool showDlg)
    {
      // Echoes the input by default, so callers get their own parameters back on the early-return
      // paths.
      paramsOut = paramsIn;
      if (!this.ContainsProperty("Color"))
      {
        // Components without a Color property ignore the command and still report success.
        return CommandStatus.NoError;
      }
      if (showDlg)
      {
        Color colorWithDialog = this.GetColorWithDialog("Color");
        if (colorWithDialog.IsEmpty)
        {
          // An empty color means nothing was chosen, so the property is left unchanged.
          return CommandStatus.NoError;
        }
        string ddrColor = Utils.ToDdrColor(colorWithDialog);
        // The picked color is converted to the report color format and fed into the normal set
        // path below, which applies it the same way as a passed value.
        paramsIn = (ICollection) new string[1]
        {
          ddrColor
        };
        paramsOut = CommandProcessorService.StringToOutputParams(ddrColor);
      }
      // With no input the command acts as a query: it returns the current color evaluated as a
      // string.
      if (paramsIn == null)
      {
        string str = this.Evaluator.EvaluateAsString(this.GetComponentProperty("Color") as ExpressionInfo);
        paramsOut = CommandProcessorService.StringToOutputParams(str);
      }
      else
      {
        // Anything other than exactly one string parameter is ignored without error.
        if (paramsIn.Count != 1)
        {
          return CommandStatus.NoError;
        }
        object input = paramsIn.Cast<object>().First<object>();
        if (!(input is string))
        {
          return CommandStatus.NoError;
        }
        this.SetComponentProperty("Color", (object) ExpressionInfo.FromString(input as string));
      }
      return CommandStatus.NoError;
    }

    /// <summary>
    /// Starts the color chooser and gets a picked color.
    /// </summary>
    /// <param name="propertyName">Name of the property to show as default in the color chooser</param>
    protected Color GetColorWithDialog(string propertyName)
    {
      ColorChooser colorChooser = new ColorChooser(this.Component.Site);
      // The current value is evaluated so the chooser starts on the color already set;
      // Color.FromName yields an unknown named color if the string is not a known name.
      string str = this.Evaluator.EvaluateAsString(this.GetComponentProperty(propertyName) as ExpressionInfo);
      colorChooser.Color = Color.FromName(str);
      return colorChooser.Color;
    }

    /// <summary>
    /// Common status updater for all standard commands. 
    /// Inverts status of the standard commands
    /// </summary>
    /// <param name="cookie">Command cookie</param>
    /// <returns>Command state</returns>
    protected virtual CommandState GenericStatusCheck(int cookie)
    {
      // A cookie other than 69 or 1809 leaves the name null, and ContainsProperty returns false
      // for null, so the command is reported disabled.
      string propertyName = (string) null;
      switch (cookie)
      {
        case 69:
        case 1809:
          propertyName = "Color";
          break;
      }
      if (!this.ContainsProperty(propertyName))
      {
        return new CommandState(true, false, false);
      }
      return new CommandState(false);
    }

    /// <summary>
    /// Gets the component property of the specified name
    /// </summary>
    /// <param name="propertyName">Property name</param>
    protected virtual object GetComponentProperty(string propertyName)
    {
      PropertyDescriptor property = TypeDescriptor.GetProperties((object) this.Component)[propertyName];
      if (property == null)
        throw new ArgumentException(propertyName);
      // Returns the computed value rather than the raw stored one, so an unset property still
      // yields what applies in effect.
      return property.GetComputedValue(this.Component);
    }

    /// <summary>
    /// Sets a new value to the component property of the specified name
    /// </summary>
    /// <param name="propertyName">Property name</param>
    /// <param name="propertyValue">New value</param>
    protected virtual void SetComponentProperty(string propertyName, object propertyValue)
    {
      PropertyDescriptor property = TypeDescriptor.GetProperties((object) this.Component)[propertyName];
      if (property == null)
        throw new ArgumentException(propertyName);
      property.SetValue(this.Component, propertyValue);
    }

    /// <summary>
    /// Verifies if the current component contains the property with the given name.
    /// </summary>
    /// <param name="propertyName">Property name</param>
    /// <returns>True if the component has the property</returns>
    protected virtual bool ContainsProperty(string propertyName)
    {
      if (!string.IsNullOrEmpty(propertyName))
        return TypeDescriptor.GetProperties((object) this.Component)[propertyName] != null;
      return false;
    }

    /// <summary>
    /// Gets the expression evaluator
    /// </summary>
    protected ExpressionEvaluator Evaluator
    {
      get
      {
        // Created on first use and then reused for the lifetime of the action list.
        return this.expressionEvaluator ?? (this.expressionEvaluator = new ExpressionEvaluator(this.Component));
      }
    }

    #region Fields

    private ExpressionEvaluator expressionEvaluator;

    #endregion Fields
  }
}
