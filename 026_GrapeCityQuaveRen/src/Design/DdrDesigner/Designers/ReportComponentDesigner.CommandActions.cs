/*
 * Exposes the designer's commands to the UI command system. Each method marked with UICommand is
 * bound to a command group and id, and a named status method decides whether that command is
 * enabled. The background color and style name commands read or write the designer's shadow
 * properties. For these, a null paramsIn is a query that answers in paramsOut, and any other input
 * applies the value. The border commands clone the component's Style, edit its per-side and
 * Default entries, and write the whole style back through its property descriptor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Rendering;

using ARPgReports = GrapeCity.QuaveRen.PageReportModel;
using ExpressionInfo = GrapeCity.Enterprise.Data.Expressions.ExpressionInfo;
using BorderStylesHelper = GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.BorderStyles;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    partial class ReportComponentDesigner
    {

        /// <summary>
        /// Provides UI service commands and associated command statuses
        /// </summary>
        sealed class ReportComponentActionList : DesignerActionList
        {
            /// <summary>
            /// Source of the shadow properties, the expression evaluator and the style designer
            /// that every command and status method here relies on.
            /// </summary>
            private readonly ReportComponentDesigner designer;

            /// <summary>
            /// The conditional avoids dereferencing a null designer while the base call is
            /// evaluated, so the body's ArgumentNullException is what the caller sees.
            /// </summary>
            public ReportComponentActionList(ReportComponentDesigner designer) : base(designer == null ? null : designer.Component)
            {
                if (designer == null) throw new ArgumentNullException("designer");

                this.designer = designer;
            }
            /// <summary>
            /// Gets the collection of designer action items for the control.
            /// </summary>
            /// <returns></returns>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                DesignerActionItemCollection items = new DesignerActionItemCollection();
                // A fresh collection is built on every call. Nothing is cached in this list.
                InferCommandItems(this, items);
                return items;
            }

            #region designer services
            #region BackgroundColor
            /// <summary>
            /// Both background commands share this status method, so both are enabled only when a
            /// BackgroundColor shadow property exists.
            /// </summary>
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 51, "OnBackGroundColorUpdateStatus")]
            CommandStatus OnBackGroundColor(ICollection paramsIn, out ICollection paramsOut)
            {
                return DoSetBackColor(paramsIn, out paramsOut, false);
            }

            [UICommand("C371F25A-AF52-4752-AB51-F4FF35755815", 1810, "OnBackGroundColorUpdateStatus")]
            CommandStatus OnBackColorDlg(ICollection paramsIn, out ICollection paramsOut)
            {
                // The chooser is used only when there are no parameters or all of them are null.
                // For example, {null} goes through the chooser, while {"Red"} is applied directly.
                return DoSetBackColor(paramsIn, out paramsOut, paramsIn == null || paramsIn.Cast<object>().All(o => o == null));
            }
            private CommandStatus DoSetBackColor(ICollection paramsIn, out ICollection paramsOut, bool showDlg)
            {
                // By default the input is echoed back as the output.
                paramsOut = paramsIn;
                if (showDlg)
                {

                    Color color = GetColorWithDialog("BackgroundColor");
                    // The color is empty when the property is not shadowed. In that case nothing
                    // is changed and the command still succeeds.
                    if (color.IsEmpty)
                        return CommandStatus.NoError;

                    var colorName = Utils.ToDdrColor(color);
                    // Replacing paramsIn makes the apply branch below write the chosen color,
                    // while paramsOut reports that same color to the caller.
                    paramsIn = new object[] { colorName };

                    paramsOut = CommandProcessorService.StringToOutputParams(colorName);
                }

                if (paramsIn == null)
                {
                    string result = string.Empty;
                    // get specific value for current report object
                    if (this.ContainsShadowProperty("BackgroundColor"))
                    {
                        // The value is read from the style designer's computed style, not the raw
                        // shadow value. If the property is absent, the result stays an empty
                        // string.
                        result = this.designer.Evaluator.EvaluateAsString(this.designer.StyleDesigner.ComputedStyle.BackgroundColor);
                    }
                    paramsOut = CommandProcessorService.StringToOutputParams(result);
                }
                else
                {
                    // Input with zero or several values is ignored, but the command still reports
                    // NoError.
                    if (paramsIn.Count != 1)
                    {
                        return CommandStatus.NoError;
                    }

                    if (this.designer == null || this.designer.Component == null)
                    {
                        return CommandStatus.CreateExecutionError("Unknown error");
                    }
                    // apply the specific value for current report object
                    var val = paramsIn.Cast<object>().First();
                    // Non-string values are ignored silently. A string becomes an expression
                    // through ExpressionInfo.FromString.
                    if (!(val is string))
                        return CommandStatus.NoError;

                    this.designer.SetShadowProperty("BackgroundColor", ExpressionInfo.FromString(val as string));
                }
                return CommandStatus.NoError;
            }
            private Color GetColorWithDialog(string propertyName)
            {
                if (!ContainsShadowProperty(propertyName))
                    return Color.Empty;
                // The chooser is seeded with the current value, evaluated to a string and passed
                // through Color.FromName. Whatever Color it holds afterwards is returned.
                ColorChooser colorChooser = new ColorChooser(this.Component.Site);
                string rewColor = this.designer.Evaluator.EvaluateAsString(this.designer.GetShadowProperty(propertyName) as ExpressionInfo);
                colorChooser.Color = Color.FromName(rewColor);
                return colorChooser.Color;
            }

            #endregion
            #region Properties
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397)]
            CommandStatus OnProperties(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                //Properties window will be displayed and assigned as the default UI handler on return
                return CommandStatus.UnsupportedCommand;
            }
            #endregion
            #region BorderStyle for all(3) dialogs
            /// <summary>
            /// These three ids share the border status check but do nothing and always report
            /// success.
            /// </summary>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 269, "OnBorderStylesUpdateStatus")]
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 267, "OnBorderStylesUpdateStatus")]
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 265, "OnBorderStylesUpdateStatus")]
            CommandStatus OnBorderStylesDummy(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;
                return CommandStatus.NoError;
            }


            /// <summary>
            /// Applies a border style to all borders, removes all borders or styles an individual border
            /// </summary>
            /// <param name="paramsIn"></param>
            /// <param name="paramsOut"></param>
            /// <returns></returns>
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 272, "OnBorderStylesUpdateStatus")]
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 277, "OnBorderStylesUpdateStatus")]
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 275, "OnBorderStylesUpdateStatus")]
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 276, "OnBorderStylesUpdateStatus")]
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 273, "OnBorderStylesUpdateStatus")]
            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 274, "OnBorderStylesUpdateStatus")]
            CommandStatus OnBorderStyles(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                var parms = new object[2];

                // Exactly two values are required: the command id and a BorderStyleElements
                // carrying the style, color and width to apply.
                if (paramsIn == null || paramsIn.Count != 2)
                    return CommandStatus.CreateExecutionError("Invalid parameters");

                paramsIn.CopyTo(parms, 0);
                if (!(parms[0] is int) || !(parms[1] is BorderStylesHelper.BorderStyleElements))
                    return CommandStatus.CreateExecutionError("Invalid parameters");

                // The branch is picked from this parameter, not from the attribute that routed the
                // call, so callers must pass one of the ids handled below.
                int cmdid = (int)parms[0];
                var element = (BorderStylesHelper.BorderStyleElements)parms[1];

                PropertyDescriptor pd = TypeDescriptor.GetProperties(designer.Component.GetType())["Style"];
                if (pd == null)
                {
                    return CommandStatus.CreateExecutionError("Unknown errors");
                }
                // All edits are made on a copy, and the component only sees them through the
                // single SetValue at the end. On any failure inside the try block the copy is
                // discarded.
                var style = Utils.Clone(pd.GetValue(designer.Component)) as ARPgReports.Style;
                var borderStyle = style.BorderStyle;
                var borderColor = style.BorderColor;
                var borderWidth = style.BorderWidth;
                try
                {
                    // The width is validated before the switch, so a bad width ends in the catch
                    // block and returns an execution error.
                    string width = BorderStylesHelper.ValidateWidth(element.Width);

                    switch (cmdid)
                    {
                        case 277:
                        case 272:
                            // Clearing every side lets the Default values below govern all four
                            // borders.
                            borderStyle.Left = borderStyle.Right = borderStyle.Top = borderStyle.Bottom = ExpressionInfo.FromString(string.Empty);
                            borderColor.Left = borderColor.Right = borderColor.Top = borderColor.Bottom = ExpressionInfo.FromString(string.Empty);
                            borderWidth.Left = borderWidth.Right = borderWidth.Top = borderWidth.Bottom = ExpressionInfo.FromString(string.Empty);

                            // Id 277 applies the chosen element to all sides. Id 272 resets
                            // Default to None, Black and 1pt.
                            if (cmdid == 277)
                            {
                                borderStyle.Default = ExpressionInfo.FromString(element.Style);
                                borderColor.Default = ExpressionInfo.FromString(element.Color);
                                borderWidth.Default = ExpressionInfo.FromString(width);
                            }
                            else
                            {
                                borderStyle.Default = ExpressionInfo.FromString("None");
                                borderColor.Default = ExpressionInfo.FromString("Black");
                                borderWidth.Default = ExpressionInfo.FromString("1pt");
                            }

                            break;
                        // Single-side ids change only that side. The other sides and Default keep
                        // their values.
                        case 273:
                            borderStyle.Top = ExpressionInfo.FromString(element.Style);
                            borderColor.Top = ExpressionInfo.FromString(element.Color);
                            borderWidth.Top = ExpressionInfo.FromString(width);
                            break;
                        case 274:
                            borderStyle.Bottom = ExpressionInfo.FromString(element.Style);
                            borderColor.Bottom = ExpressionInfo.FromString(element.Color);
                            borderWidth.Bottom = ExpressionInfo.FromString(width);
                            break;
                        case 275:
                            borderStyle.Left = ExpressionInfo.FromString(element.Style);
                            borderColor.Left = ExpressionInfo.FromString(element.Color);
                            borderWidth.Left = ExpressionInfo.FromString(width);
                            break;
                        case 276:
                            borderStyle.Right = ExpressionInfo.FromString(element.Style);
                            borderColor.Right = ExpressionInfo.FromString(element.Color);
                            borderWidth.Right = ExpressionInfo.FromString(width);
                            break;
                        // An unknown id returns before SetValue, so the component is left
                        // untouched.
                        default:
                            return CommandStatus.CreateExecutionError("Invalid parameter");
                    }
                    pd.SetValue(this.designer.Component, style);
                } 
                catch 
                {
                    Trace.TraceError("Failed to change border style properties");
                    return CommandStatus.CreateExecutionError("Failed to change border style properties");
                }
                return CommandStatus.NoError;
            }
            #endregion
            #region StyleName
            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 81, "OnStyleNameUpdateStatus")]
            CommandStatus OnStyleName(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                // Without a StyleName shadow property this is a no-op, and paramsOut stays null.
                if (!ContainsShadowProperty("StyleName"))
                {
                    return CommandStatus.NoError;
                }

                if (paramsIn == null)
                {
                    ExpressionInfo styleName = this.designer.GetShadowProperty("StyleName") as ExpressionInfo;
                    string result = this.designer.Evaluator.EvaluateAsString(styleName);
                    paramsOut = CommandProcessorService.StringToOutputParams(result);
                }
                else
                {
                    // The whole input collection is flattened into one string before it becomes
                    // the style name expression.
                    ExpressionInfo styleName = ExpressionInfo.FromString(CommandProcessorService.InputParamsToString(paramsIn));
                    this.designer.SetShadowProperty("StyleName", styleName);
                }
                return CommandStatus.NoError;
            }
            #endregion
            #endregion

            #region designer services status
            #region StyleName

            CommandState OnStyleNameUpdateStatus(int cookie)
            {
                // The command is enabled only if StyleName is shadowed and a stylesheet service
                // exists with at least one style. A missing service or an empty sheet disables it.
                bool supported = ContainsShadowProperty("StyleName");
                if (supported)
                {
                    var shareStylesService = this.GetService(typeof(IStyleSheetService)) as IStyleSheetService;
                    if (shareStylesService == null || shareStylesService.StyleSheet.Count == 0)
                        supported = false;
                }
                return new CommandState(supported, false);
            }
            #endregion
            #region BorderStyles
            CommandState OnBorderStylesUpdateStatus(int cookie)
            {
                // Unlike the other checks, this one uses the component's own TypeDescriptor
                // properties, not the designer's shadow properties.
                return new CommandState(this.ContainsProperty("BorderStyle"), false);
            }
            #endregion
            private bool ContainsProperty(string propertyName)
            {
                if (string.IsNullOrEmpty(propertyName))
                    return false;

                return TypeDescriptor.GetProperties(this.Component)[propertyName] != null;
            }

            private bool ContainsShadowProperty(string propertyName)
            {
                // Relies on the ShadowProperties indexer yielding null for a name that is not
                // registered.
                return designer.ShadowProperties[propertyName] != null;
            }
            CommandState OnBackGroundColorUpdateStatus(int cookie) 
            { 
                return new CommandState(ContainsShadowProperty("BackgroundColor"), false); 
            }
            #endregion
        }

    }

}
