/*
 * Generates CodeDOM statements for a Columns collection whose parent is a sheet, its row header,
 * sheet corner, column header or column footer. Serialize picks the axis, formula-capable data and
 * style models that match that parent. It marks, in a sparse array, the columns that carry axis
 * properties, a formula or a direct style, and adds columns from the sheet's auto-sort,
 * sort-indicator and filter settings. It then writes property statements for the Default column
 * and for each marked column, addressed as target.Default and target.Get(index). A status dialog
 * appears after the cancel flag's delay, and its Cancel button stops the work.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Model;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class ColumnsCodeDomSerializer : Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer
    {
        /// <summary>
        /// Property filter that matches members marked DesignOnly(true).
        /// </summary>
        private static Attribute[] designTimeProperties = new Attribute[1]
                                                              {
                                                                  new DesignOnlyAttribute(true)
                                                              };

        /// <summary>
        /// Property filter passed to SerializeProperties so that only members not marked
        /// design-only are written to code.
        /// </summary>
        private static Attribute[] runTimeProperties = new Attribute[1]
                                                           {
                                                               new DesignOnlyAttribute(false)
                                                           };

        /// <summary>
        /// Set by the Cancel button handler and tested at the top of every loop in Serialize. Once
        /// true, the loop sets the cancel flag, closes the dialog and returns the statements built
        /// so far.
        /// </summary>
        private bool quit;

        private void OnCancel(object sender, EventArgs e)
        {
            quit = true;
        }

        public override object Deserialize(
            IDesignerSerializationManager manager,
            object codeObject)
        {
            return (object)null;
        }

        /// <summary>
        /// Counts a position as styled only when GetDirectInfo returns a non-null StyleInfo. The
        /// callers pass row -1 with the column index.
        /// </summary>
        private bool HasStyle(ISheetStyleModel model, int row, int column)
        {
            StyleInfo directInfo = model.GetDirectInfo(row, column, (StyleInfo)null);
            if (directInfo != null)
                return true;
            return false;
        }

        /// <summary>
        /// Throws ArgumentException for anything that is not a Columns collection. Returns null
        /// when the context gives no target expression; otherwise it returns the statement
        /// collection, which may be empty, or partial after a cancel.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            if (!(value is Columns))
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_ColumnsExpected, "value");

            Assembly designTimeAssembly = typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer).Assembly;
            Columns columns = (Columns)value;
            int count = columns.Count;
            object parent = columns.Parent;
            // Sentinel stored in the sparse array; any non-empty slot means the column at that
            // index is written.
            object marker = new object();
            bool isRowHeader = false;
            bool useModelIndexes = false;

            SerializationStatusDialog dlg = new SerializationStatusDialog();
            // The flag is read from the serialization context so that a cancel and its timing can
            // be shared with other serializers in the same run; a fresh flag is used when none is
            // present.
            CancelSerializationFlag cancelFlag = (CancelSerializationFlag)manager.Context[typeof(CancelSerializationFlag)];
            if (cancelFlag == null)
                cancelFlag = new CancelSerializationFlag();

            SheetView sheetView;
            ISheetAxisModel axisModel = (ISheetAxisModel)null;
            ISheetDataModel sheetDataModel = (ISheetDataModel)null;
            ISheetStyleModel styleModel = (ISheetStyleModel)null;
            CodeStatementCollection statements = (CodeStatementCollection)null;
            string siteName;
            string title = "Serializing";
            string msg = "Gathering information for serialization...";
            bool addState1 = false;
            bool addState2 = false;
            // The literal defaults above are replaced by localized resource strings.
            title = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Serializing;
            msg = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Gatheringinformation;
            if (parent is SheetView)
            {
                sheetView = (SheetView)parent;
                // siteName prefixes the dialog caption and progress labels; for example, a sheet
                // sited as sheet1 gives a caption ending in sheet1.Columns.
                siteName = ((Component)sheetView).Site.Name;
                axisModel = sheetView.Models.ColumnAxis;
                // A data model is kept only if it implements IExpressionSupport, because the
                // marking loops cast it to read column formulas; otherwise formulas are ignored.
                if (sheetView.Models.Data is IExpressionSupport)
                    sheetDataModel = sheetView.Models.Data;
                else
                    sheetDataModel = (ISheetDataModel)null;
                styleModel = sheetView.Models.Style;
            }
            else if (parent is RowHeader)
            {
                isRowHeader = true;
                sheetView = ((RowHeader)parent).SheetView;
                siteName = ((Component)sheetView).Site.Name + ".RowHeader";
                axisModel = sheetView.Models.RowHeaderColumnAxis;
                if (sheetView.Models.RowHeaderData is IExpressionSupport)
                    sheetDataModel = sheetView.Models.RowHeaderData;
                else
                    sheetDataModel = (ISheetDataModel)null;
                styleModel = sheetView.Models.RowHeaderStyle;
            }
            else if (parent is SheetCorner)
            {
                sheetView = ((SheetCorner)parent).SheetView;
                siteName = ((Component)sheetView).Site.Name + ".SheetCorner";
                // The sheet corner shares the row header's column axis but has its own data and
                // style models.
                axisModel = sheetView.Models.RowHeaderColumnAxis;
                if (sheetView.Models.SheetCornerData is IExpressionSupport)
                    sheetDataModel = sheetView.Models.SheetCornerData;
                else
                    sheetDataModel = (ISheetDataModel)null;
                styleModel = sheetView.Models.SheetCornerStyle;
            }
            else if (parent is ColumnFooter)
            {
                // The column footer and column header leave axisModel null, so only formulas and
                // direct styles mark their columns.
                sheetView = ((ColumnFooter)parent).SheetView;
                siteName = ((Component)sheetView).Site.Name + ".ColumnFooter";
                if (sheetView.Models.ColumnFooterData is IExpressionSupport)
                    sheetDataModel = sheetView.Models.ColumnFooterData;
                else
                    sheetDataModel = (ISheetDataModel)null;
                styleModel = sheetView.Models.ColumnFooterStyle;
            }
            else
            {
                // Any parent not matched above is cast to ColumnHeader, so a parent of another
                // type fails at this cast.
                sheetView = ((ColumnHeader)parent).SheetView;
                siteName = ((Component)sheetView).Site.Name + ".ColumnHeader";
                if (sheetView.Models.ColumnHeaderData is IExpressionSupport)
                    sheetDataModel = sheetView.Models.ColumnHeaderData;
                else
                    sheetDataModel = (ISheetDataModel)null;
                styleModel = sheetView.Models.ColumnHeaderStyle;
            }
            if (statements == null)
                statements = new CodeStatementCollection();
            CodeExpression targetObject = (CodeExpression)null;
            Microsoft.DotNet.DesignTools.Serialization.ExpressionContext expressionContext = (Microsoft.DotNet.DesignTools.Serialization.ExpressionContext)manager.Context[typeof(Microsoft.DotNet.DesignTools.Serialization.ExpressionContext)];
            if (expressionContext != null)
                targetObject = expressionContext.Expression;
            // Without an expression for the collection there is nothing to attach statements to,
            // so null is returned rather than an empty collection.
            if (targetObject == null)
                return (object)null;
            // Sort flags are only gathered for the sheet's own columns. The header, row header,
            // corner and footer are excluded.
            if (!isRowHeader && !(parent is ColumnHeader) && !(parent is SheetCorner))
            {
                if (sheetView.InternalShouldSerializeAutoSortColumns())
                {
                    if (!useModelIndexes)
                    {
                        if(!(parent is ColumnFooter))
                            addState1 = true;
                    }
                }
            }
            // Filter columns are gathered when a row filter exists, for parents other than the row
            // header, column header and column footer. Because the empty-model check below is an
            // else branch, this case continues even when all three models are empty or a cancel
            // was already flagged.
            if (!isRowHeader && !(parent is ColumnHeader) && sheetView.RowFilter != null && !useModelIndexes && !(parent is ColumnFooter))
            {
                addState2 = true;
            }
            else if (cancelFlag.Cancel || (axisModel == null || axisModel.IsEmpty()) && (sheetDataModel == null || sheetDataModel.IsEmpty()) && (styleModel == null || styleModel.IsEmpty()))
            {
                // Nothing to write: the still-empty collection is returned when a cancel was
                // already flagged or every selected model is null or empty.
                dlg.Close();
                return (object)statements;
            }
            // The progress bar stays hidden while the columns are scanned; it is shown later, once
            // the number of marked columns is known.
            dlg.progressBar.Visible = false;
            dlg.Text = title + siteName + ".Columns";
            dlg.lblCurrent.Text = msg;
            // The handler sets quit, which the loops below poll.
            dlg.btnCancel.Click += new EventHandler(this.OnCancel);
            // One slot per column in the collection; slots left empty are skipped when writing.
            SparseArray sparseArray = new SparseArray();
            sparseArray.Length = count;
            // Null or empty models are tested once here so that the per-column checks can skip
            // them.
            bool hasAxis = axisModel != null && !axisModel.IsEmpty();
            bool hasData = sheetDataModel != null && !sheetDataModel.IsEmpty();
            bool hasStyle = styleModel != null && !styleModel.IsEmpty();
            // The sheet's own columns are recorded at the view index mapped from the model index.
            // Row header columns fall to the last branch, which records the index unchanged.
            if (!isRowHeader && !useModelIndexes)
            {
                for (int index = 0; index < count; ++index)
                {
                    if (this.quit)
                    {
                        cancelFlag.Cancel = true;
                        dlg.Close();
                        return (object)statements;
                    }
                    // Once visible, the dialog pumps the message queue so that Cancel clicks are
                    // handled; it first appears only after ShowAfter has elapsed since the flag's
                    // Start time.
                    if (dlg.Visible)
                        System.Windows.Forms.Application.DoEvents();
                    else if (DateTime.Now - cancelFlag.Start > cancelFlag.ShowAfter)
                        dlg.Show();
                    // Marks a column that has any axis property set, a non-empty formula or a
                    // direct style. For example, if model column 2 is shown as view column 0, the
                    // marker lands in slot 0.
                    if (hasAxis && axisModel.IsPropertySet(index, SheetAxisProperty.Any) || (hasData && !string.IsNullOrEmpty(((IExpressionSupport)sheetDataModel).GetFormula(-1, index)) || hasStyle && HasStyle(styleModel, -1, index)))
                        sparseArray[sheetView.GetViewColumnFromModelColumn(index)] = marker;
                }
            }
            else if (useModelIndexes)
            {
                for (int index = 0; index < count; ++index)
                {
                    if (this.quit)
                    {
                        cancelFlag.Cancel = true;
                        dlg.Close();
                        return (object)statements;
                    }
                    if (dlg.Visible)
                        System.Windows.Forms.Application.DoEvents();
                    else if (DateTime.Now - cancelFlag.Start > cancelFlag.ShowAfter)
                        dlg.Show();
                    // Same test, but the slot is the model index itself.
                    if (hasAxis && axisModel.IsPropertySet(index, SheetAxisProperty.Any) || (hasData && ((IExpressionSupport)sheetDataModel).GetFormula(-1, index) != string.Empty || hasStyle && HasStyle(styleModel, -1, index)))
                        sparseArray[index] = marker;
                }
            }
            else
            {
                for (int index = 0; index < count; ++index)
                {
                    if (this.quit)
                    {
                        cancelFlag.Cancel = true;
                        dlg.Close();
                        return (object)statements;
                    }
                    if (dlg.Visible)
                        System.Windows.Forms.Application.DoEvents();
                    else if (DateTime.Now - cancelFlag.Start > cancelFlag.ShowAfter)
                        dlg.Show();
                    // Same test for row header columns, keyed by the model index.
                    if (hasAxis && axisModel.IsPropertySet(index, SheetAxisProperty.Any) || (hasData && ((IExpressionSupport)sheetDataModel).GetFormula(-1, index) != string.Empty || hasStyle && HasStyle(styleModel, -1, index)))
                        sparseArray[index] = marker;
                }
            }
            if (addState1)
            {
                // Columns that allow auto-sort or show a sort indicator are stored as true. Any
                // non-empty value counts, so these columns are written even without model
                // settings.
                ArrayList arrayList1 = sheetView.AllowAutoSortIndexes;
                ArrayList arrayList2 = sheetView.ShowIndicatorIndexes;
                foreach (int num in arrayList1)
                    sparseArray[num] = (object)true;
                foreach (int modelColumnIndex in arrayList2)
                    sparseArray[modelColumnIndex] = (object)true;
            }

            if (addState2)
            {
                for (int index = 0; index < count; ++index)
                {
                    // Every column, across the full column count, that allows filtering is marked.
                    if (sheetView.GetColumnAllowFilter(index))
                        sparseArray[index] = (object)true;
                }
            }
            CodeExpression columnExpression = (CodeExpression)new CodePropertyReferenceExpression(targetObject, "Default");
            // SetExpression is non-public on the base serializer, so it is found by reflection. It
            // associates columns.Default with the target.Default expression for later lookups. If
            // the method is not found, the step is skipped.
            MethodInfo method = typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer).GetMethod("SetExpression", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, (Binder)null, new Type[]
            {
                typeof (IDesignerSerializationManager),
                typeof (object),
                typeof (CodeExpression)
            }, (ParameterModifier[])null);
            if (method != (MethodInfo)null)
                method.Invoke((object)this, new object[3]{ (object)manager, (object)columns.Default, (object)columnExpression });

            try
            {
                // The Default column's properties are written before any marked column, even when
                // no column is marked.
                this.SerializeProperties(manager, statements, (object)columns.Default, ColumnsCodeDomSerializer.runTimeProperties);
            }
            finally
            {
            }

            // With no marked columns, only the Default statements are returned.
            int elementCount = sparseArray.ElementCount;
            if (elementCount == 0)
            {
                dlg.Close();
                return (object)statements;
            }
            int progress = 0;
            dlg.progressBar.Visible = true;
            dlg.progressBar.Maximum = elementCount;
            // NextNonEmptyIndex(-1) yields the first marked slot, and each later call steps to the
            // next one; -1 ends the loop.
            int nonEmptyIndex = sparseArray.NextNonEmptyIndex(-1);
            while (nonEmptyIndex != -1)
            {
                if (this.quit)
                {
                    cancelFlag.Cancel = true;
                    dlg.Close();
                    return (object)statements;
                }
                // The label names the column being written, for example sheet1.Columns(3).
                dlg.lblCurrent.Text = siteName + ".Columns(" + nonEmptyIndex.ToString() + ")";
                dlg.progressBar.Value = progress;
                if (dlg.Visible)
                    System.Windows.Forms.Application.DoEvents();
                else if (DateTime.Now - cancelFlag.Start > cancelFlag.ShowAfter)
                    dlg.Show();
                ++progress;
                Column col = columns[nonEmptyIndex];
                // Each column is addressed as target.Get(index); for slot 3 this is target.Get(3).
                columnExpression = (CodeExpression)new CodeMethodInvokeExpression(targetObject, "Get", new CodeExpression[1]
                {
                    (CodeExpression) new CodePrimitiveExpression((object) nonEmptyIndex)
                });
                // Registers that expression for this column, as was done for Default, before its
                // properties are written.
                MethodInfo method2 = typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer).GetMethod("SetExpression", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, (Binder)null, new Type[]
                {
                    typeof (IDesignerSerializationManager),
                    typeof (object),
                    typeof (CodeExpression)
                }, (ParameterModifier[])null);
                if (method2 != (MethodInfo)null)
                    method2.Invoke((object)this, new object[3]
                    {
                        (object)manager,
                        (object)col,
                        (object)columnExpression
                    });

                try
                {
                    this.SerializeProperties(manager, statements, (object)col, ColumnsCodeDomSerializer.runTimeProperties);
                }
                finally
                {
                }

                nonEmptyIndex = sparseArray.NextNonEmptyIndex(nonEmptyIndex);
            }
            dlg.Close();
            return (object)statements;
        }
    }
}
