/*
 * Keeps the drawing-tools ribbon groups in step with the active windowless shape, runs the
 * drawing-tool commands, and builds the Formulas tab. The two Update methods read the active shape
 * and push its colors, or its picture and camera state, into items found by name within a named
 * group. Each Execute handler unboxes the command value to the type its DrawingToolbar call needs,
 * applies it to the spread control and returns true. The picture command also re-runs the arrange
 * refresh so the picture buttons match the new state. The Formulas tab builder adds its groups,
 * then walks the items recursively to set function tooltips from the workbook's language package.
 */
using C1.Win.Ribbon;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.DrawingSpace;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Localization;
using GrapeCity.Spreadsheet.UI;
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        /// <summary>
        /// Expects the spread control's active windowless object to be a PSShape, since the cast
        /// throws otherwise. Each color picker found in the group gets the shape's current color.
        /// </summary>
        private void UpdateShapeStyleItems(RibbonTabItem tab)
        {
            int groupIndex = tab.Groups.IndexOf("ShapeStyles");
            // A tab that has no ShapeStyles group is left unchanged.
            if (groupIndex == -1)
            {
                return;
            }
            RibbonGroup2 group = tab.Groups[groupIndex];
            PSShape shape = (PSShape)(object)this.spreadControl.ActiveWindowlessObject;
            RibbonItem2 backColorItem;
            // Items are looked up by name, so a missing picker is skipped. The item's Tag holds
            // the RibbonColorPicker, and the shape color is passed as its ARGB integer into the
            // Color type the picker takes.
            if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "BackColor", out backColorItem))
            {
                ((RibbonColorPicker)backColorItem.Tag).SetCommandColor(Color.FromArgb(((FarPoint.Win.ElementWindowless)shape).BackColor.ToArgb()), this.spreadControl.AsWorkbook());
            }
            RibbonItem2 foreColorItem;
            if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "ForeColor", out foreColorItem))
            {
                ((RibbonColorPicker)foreColorItem.Tag).SetCommandColor(Color.FromArgb(((FarPoint.Win.ElementWindowless)shape).ForeColor.ToArgb()), this.spreadControl.AsWorkbook());
            }
            RibbonItem2 outlineColorItem;
            if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "OutlineColor", out outlineColorItem))
            {
                ((RibbonColorPicker)outlineColorItem.Tag).SetCommandColor(Color.FromArgb(((PSObject)shape).ShapeOutlineColor.ToArgb()), this.spreadControl.AsWorkbook());
            }
        }

        /// <summary>
        /// Refreshes the enabled state of the picture buttons in the ShapeArrange group for the
        /// active shape. A tab without that group is left unchanged.
        /// </summary>
        private void UpdateShapeArrangeItems(RibbonTabItem tab)
        {
            int groupIndex = tab.Groups.IndexOf("ShapeArrange");
            if (groupIndex == -1)
            {
                return;
            }
            RibbonGroup2 group = tab.Groups[groupIndex];
            PSShape shape = (PSShape)(object)this.spreadControl.ActiveWindowlessObject;
            RibbonItem2 setPictureItem;
            if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "SetPicture", out setPictureItem))
            {
                // A camera shape never allows a picture to be set.
                setPictureItem.Enabled = !((object)shape is SpreadCameraShape);
            }
            RibbonItem2 clearPictureItem;
            if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "ClearPicture", out clearPictureItem))
            {
                // Clearing is offered only for a shape that is not a camera shape and already has
                // a picture.
                clearPictureItem.Enabled = !((object)shape is SpreadCameraShape) && ((FarPoint.Win.ElementWindowless)shape).Picture != null;
            }
        }

        private void OnDrawingToolbarProperty(object sender, EventArgs e)
        {
            DrawingToolbar.Property(this.spreadControl);
        }

        private bool ExecuteBackColor(BuiltInCommands command, object value)
        {
            // The command value must be a boxed Color, because any other type throws here. The
            // workbook's color manager maps it to an ARGB value, and a System.Drawing.Color is
            // rebuilt from that value for the drawing toolbar.
            System.Drawing.Color color = System.Drawing.Color.FromArgb(Workbook.WorkbookSet.ColorManager.ToArgbColor(Workbook, (Color)value).ToArgb());
            DrawingToolbar.BackColor(this.spreadControl, color);
            return true;
        }

        private bool ExecuteForeColor(BuiltInCommands command, object value)
        {
            System.Drawing.Color color = System.Drawing.Color.FromArgb(Workbook.WorkbookSet.ColorManager.ToArgbColor(Workbook, (Color)value).ToArgb());
            DrawingToolbar.ForeColor(this.spreadControl, color);
            return true;
        }

        private bool ExecuteOutlineColor(BuiltInCommands command, object value)
        {
            System.Drawing.Color color = System.Drawing.Color.FromArgb(Workbook.WorkbookSet.ColorManager.ToArgbColor(Workbook, (Color)value).ToArgb());
            DrawingToolbar.OutlineColor(this.spreadControl, color);
            return true;
        }

        private bool ExecuteThickness(BuiltInCommands command, object value)
        {
            // The value is unboxed as float, so a boxed double or int would throw rather than
            // convert.
            DrawingToolbar.Thickness(this.spreadControl, (float)value);
            return true;
        }

        private bool ExecuteOutlineStyle(BuiltInCommands command, object value)
        {
            DrawingToolbar.OutlineStyle(this.spreadControl, (string)value);
            return true;
        }

        private bool ExecuteDropShadow(BuiltInCommands command, object value)
        {
            DrawingToolbar.DropShadow(this.spreadControl, (string)value);
            return true;
        }

        private bool ExecuteBringToFront(BuiltInCommands command, object value)
        {
            DrawingToolbar.BringToFront(this.spreadControl);
            return true;
        }

        private bool ExecuteSendToBack(BuiltInCommands command, object value)
        {
            DrawingToolbar.SendToBack(this.spreadControl);
            return true;
        }

        private bool ExecuteRotate(BuiltInCommands command, object value)
        {
            DrawingToolbar.Rotate(this.spreadControl, (float)value);
            return true;
        }

        private bool ExecuteFlip(BuiltInCommands command, object value)
        {
            // The value is a boxed bool that is passed straight to Flip.
            DrawingToolbar.Flip(this.spreadControl, (bool)value);
            return true;
        }

        private bool ExecuteScale(BuiltInCommands command, object value)
        {
            DrawingToolbar.Scale(this.spreadControl, (float)value);
            return true;
        }

        private bool ExecutePicture(BuiltInCommands command, object value)
        {
            // After the picture is set or cleared, the arrange buttons are refreshed at once.
            // Otherwise ClearPicture would keep its old enabled state until the next refresh.
            DrawingToolbar.Picture(this.spreadControl, (bool)value);
            this.UpdateShapeArrangeItems(this.FindTabContainer(RibbonTabType.DrawingTools, true));
            return true;
        }

        private bool ExecuteMove(BuiltInCommands command, object value)
        {
            DrawingToolbar.Move(this.spreadControl, (string)value);
            return true;
        }

        /// <summary>
        /// With emptyTab set, the tab gets only its resources and no groups. Otherwise the groups
        /// are added, and the sparkline group is added only when HasCascadeSparkline is true.
        /// </summary>
        private RibbonTab CreateFormulasTab(RibbonResourceManager resources, bool emptyTab)
        {
            RibbonTab tab = new RibbonTab(RibbonTabType.Formulas, "Formulas");
            if (!emptyTab)
            {
                RibbonGroup functionLibrary = this.CreateFunctionLibraryGroup(tab, resources);
                this.AddDefinedNamesGroup(tab, resources);
                this.AddFormulaAuditingGroup(tab, resources);
                this.AddCalculationGroup(tab, resources);
                if (this.HasCascadeSparkline)
                {
                    this.AddSparklineGroup(tab, resources);
                }
                // The Sum entry inside the AutoSum split button reuses the split button's own
                // tooltip.
                RibbonSplitButton autoSum = (RibbonSplitButton)functionLibrary.Items["AutoSum"];
                autoSum.Items["Sum"].ToolTip = autoSum.ToolTip;
                // Function tooltips are set only after the groups exist, because the walk reads
                // the items the groups created.
                this.ApplyFunctionToolTips(functionLibrary.NativeGroup.Items, resources);
                // This assignment runs after the recursive pass, so the InsertFunction button
                // keeps this resource tooltip rather than any tooltip the pass might have given
                // it.
                functionLibrary.Items["InsertFunction"].ToolTip = resources.GetString("Formulas.FunctionLibrary.Text.InsertFunction.ToolTip");
            }
            // Tab resources are applied in both cases, so an empty tab is still localized.
            resources.ApplyTabResources(tab.Core);
            return tab;
        }

        /// <summary>
        /// Walks the items depth-first through galleries and drop-downs, and sets a tooltip on each
        /// InsertFunction item whose parameter is a BuiltinFunction. The tooltip comes from the
        /// resource template, filled with a signature and a description.
        /// </summary>
        private void ApplyFunctionToolTips(RibbonItemCollectionBase items, RibbonResourceManager resources)
        {
            string template = resources.GetString("Formulas.FunctionLibrary.FunctionToolTipTemplate");
            IWorkbook workbook = this.Workbook;
            LanguagePackage languagePackage = workbook.WorkbookSet.LanguagePackage;
            foreach (RibbonItem2 item in items)
            {
                RibbonItem ribbonItem = (RibbonItem)item.Tag;
                if (ribbonItem.CommandName == "InsertFunction")
                {
                    object parameter = ribbonItem.CommandParameter;
                    BuiltinFunction builtinFunction;
                    // An InsertFunction item with any other parameter gets no tooltip itself, but
                    // its children are still searched if it is a gallery or drop-down.
                    if (parameter is BuiltinFunction)
                    {
                        builtinFunction = (BuiltinFunction)parameter;
                        GrapeCity.CalcEngine.Function function = BuiltInDatas.GetFunction(builtinFunction);
                        int overloads = LanguagePackage.GetOverloads(function);
                        string signature;
                        // A function with a single overload gets the full IntelliSense signature
                        // text. With several overloads only the name plus empty parentheses is
                        // shown, so a function named SUM with two overloads shows "SUM()".
                        if (overloads == 1)
                        {
                            FunctionIntelliSense functionIntelliSense = IntelliSenseItems.GetFunctionIntelliSense(workbook, function, 0, 1, GrapeCity.Spreadsheet.Font.Empty, false, string.Empty);
                            signature = functionIntelliSense.Text.Text;
                        }
                        else
                        {
                            signature = function.Name + "()";
                        }
                        // The language package's description gets a trailing period before it goes
                        // into the template.
                        string description = languagePackage.GetDescription(function) + ".";
                        // The template receives the signature as {0} and the description as {1}.
                        item.ToolTip = string.Format(template, signature, description);
                    }
                    else
                    {
                        RibbonGallery2 gallery = item as RibbonGallery2;
                        if (gallery != null)
                        {
                            this.ApplyFunctionToolTips(gallery.Items, resources);
                        }
                        else
                        {
                            DropDownBase dropDown = item as DropDownBase;
                            if (dropDown != null)
                            {
                                this.ApplyFunctionToolTips(dropDown.Items, resources);
                            }
                        }
                    }
                }
                else
                {
                    // Items with any other command are not given a tooltip, but galleries and
                    // drop-downs among them are searched so nested function items are still
                    // reached.
                    RibbonGallery2 gallery2 = item as RibbonGallery2;
                    if (gallery2 != null)
                    {
                        this.ApplyFunctionToolTips(gallery2.Items, resources);
                    }
                    else
                    {
                        DropDownBase dropDown2 = item as DropDownBase;
                        if (dropDown2 != null)
                        {
                            this.ApplyFunctionToolTips(dropDown2.Items, resources);
                        }
                    }
                }
            }
        }
    }
}
