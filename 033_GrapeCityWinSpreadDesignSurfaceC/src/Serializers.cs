/*
 * Design-time CodeDOM serializers for a spreadsheet control. CustomSpreadCodeDomSerializer wraps
 * the base deserialization in three ways: it registers itself as a host service while each
 * instance is built, loads design-only properties from resources afterwards, and suspends layout
 * on the container's controls for the whole pass. AlternatingRowsCodeDomSerializer and
 * RowsCodeDomSerializer work only in the serializing direction. They take the target expression
 * from the manager's ExpressionContext and emit property statements for each item, addressed as
 * target.Get(index). RowsCodeDomSerializer first scans the rows to pick which ones need output,
 * showing a delayed, cancelable status dialog and honouring a CancelSerializationFlag taken from
 * the manager context.
 */
namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.DesignTime;
    using FarPoint.Win.Spread.Model;
    using Microsoft.DotNet.DesignTools.Serialization;
    using System;
    using System.CodeDom;
    using System.Collections;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;

    internal class CustomSpreadCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Selects only properties marked DesignOnly, so DeserializePropertiesFromResources reads
        /// just the design-time values from resources.
        /// </summary>
        private static readonly System.Attribute[] _designTimeFilter = new System.Attribute[] { System.ComponentModel.DesignOnlyAttribute.Yes };

        protected override object DeserializeInstance(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, System.Type type, object[] parameters, string name, bool addToContainer)
        {
            IDesignerHost service = ((System.IServiceProvider)manager).GetService(typeof(IDesignerHost)) as IDesignerHost;
            if (service != null)
            {
                // The serializer is visible as a host service only while the base call creates the
                // instance, and it is removed straight afterwards. Lookups made during
                // construction can find it, but it does not stay registered once this method
                // returns.
                service.AddService(typeof(CustomSpreadCodeDomSerializer), this);
            }
            object obj2 = base.DeserializeInstance(manager, type, parameters, name, addToContainer);
            if (service != null)
            {
                service.RemoveService(typeof(CustomSpreadCodeDomSerializer));
            }
            if (obj2 != null)
            {
                // Resource-backed design-only properties are applied after the instance exists and
                // are skipped when the base returns null.
                base.DeserializePropertiesFromResources(manager, obj2, _designTimeFilter);
            }
            FarPoint.Win.Spread.RalraNo spread = obj2 as FarPoint.Win.Spread.RalraNo;
            if (spread != null)
            {
                // Only RalraNo instances get CodeDomDeserializing set, and only after resources
                // are applied. Other objects are returned unchanged, and nothing in this method
                // clears the flag.
                spread.CodeDomDeserializing = true;
            }
            return obj2;
        }

        public override object Deserialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object codeObject)
        {
            // When both arguments are null, the exception names "manager", because that check
            // comes first.
            if ((manager == null) || (codeObject == null))
            {
                throw new System.ArgumentNullException((manager == null) ? "manager" : "codeObject");
            }
            System.ComponentModel.IContainer service = (System.ComponentModel.IContainer)((System.IServiceProvider)manager).GetService(typeof(System.ComponentModel.IContainer));
            ArrayList list = null;
            if (service != null)
            {
                // Takes a snapshot of the controls already in the container and suspends their
                // layout, so that the many property assignments made during deserialization do not
                // each trigger a layout pass. Controls created during the base call are not in
                // this list.
                list = new ArrayList(service.Components.Count);
                foreach (System.ComponentModel.IComponent component in service.Components)
                {
                    System.Windows.Forms.Control control = component as System.Windows.Forms.Control;
                    if (control != null)
                    {
                        control.SuspendLayout();
                        list.Add(control);
                    }
                }
            }
            object obj2 = null;
            try
            {
                obj2 = base.Deserialize(manager, codeObject);
            }
            finally
            {
                // The finally block resumes layout with an immediate layout pass even when the
                // base Deserialize throws. When the manager has no IContainer service, the list is
                // null and no control is suspended or resumed.
                if (list != null)
                {
                    foreach (System.Windows.Forms.Control control2 in list)
                    {
                        control2.ResumeLayout(true);
                    }
                }
            }
            return obj2;
        }
    }

    [ObfuscationAttribute(Exclude=true)]
    internal class AlternatingRowsCodeDomSerializer : CodeDomSerializer
    {
        private static System.Attribute[] designTimeProperties = new System.Attribute[] { new System.ComponentModel.DesignOnlyAttribute(true) };
        /// <summary>
        /// Properties not marked design-only; this is the filter passed to SerializeProperties, so
        /// only run-time values become code.
        /// </summary>
        private static System.Attribute[] runTimeProperties = new System.Attribute[] { new System.ComponentModel.DesignOnlyAttribute(false) };

        public override object Deserialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object codeObject)
        {
            // Reading back is left entirely to other serializers; this one returns null for any
            // input.
            return null;
        }

        public override object Serialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value)
        {
            if (!(value is FarPoint.Win.Spread.AlternatingRows))
            {
                throw new System.ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_AlternatingRowsExpected, "value");
            }
            FarPoint.Win.Spread.AlternatingRows rows = (FarPoint.Win.Spread.AlternatingRows) value;
            object parent = rows.Parent;
            // count marks where the Count assignment is later inserted. Because the collection is
            // created fresh just below, count stays 0.
            int count = 0;
            System.CodeDom.CodeStatementCollection result = null;
            if (result == null)
            {
                result = new System.CodeDom.CodeStatementCollection();
            }
            else
            {
                count = result.Count;
            }
            System.CodeDom.CodeExpression targetObject = null;
            // Without an expression for the AlternatingRows object in the context, nothing can be
            // addressed, so null is returned instead of statements.
            ExpressionContext context = (ExpressionContext) manager.Context[typeof(ExpressionContext)];
            if (context != null)
            {
                targetObject = context.Expression;
            }
            if (targetObject == null)
            {
                return null;
            }
            for (int i = 0; i < rows.Count; i++)
            {
                AlternatingRow item = rows[i];
                CodeExpression expression2 = new CodeMethodInvokeExpression(targetObject, "Get", new CodeExpression[] { new CodePrimitiveExpression(i) });
                // SetExpression is located by reflection on the base serializer type and binds the
                // item to target.Get(i). Generated property statements then read like
                // target.Get(0).BackColor = .... If the method is not found, the binding step is
                // skipped.
                MethodInfo method = typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer).GetMethod("SetExpression", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new System.Type[] { typeof(System.ComponentModel.Design.Serialization.IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);
                if (method != null)
                {
                    method.Invoke(this, new object[] { manager, item, expression2 });
                }
                try
                {
                    base.SerializeProperties(manager, result, item, runTimeProperties);
                }
                finally
                {
                }
            }
            // The Count assignment is emitted only when the row count differs from 2. For 3 rows
            // that produced statements, count is 0 < result.Count, so "target.Count = 3" is
            // inserted first, ahead of any target.Get(2) statements. For 3 rows with no other
            // statements, it is simply added.
            if ((rows.Count != 2) && (result != null))
            {
                if (count < result.Count)
                {
                    result.Insert(count, new CodeAssignStatement(new CodePropertyReferenceExpression(targetObject, "Count"), new CodePrimitiveExpression(rows.Count)));
                }
                else
                {
                    result.Add(new CodeAssignStatement(new CodePropertyReferenceExpression(targetObject, "Count"), new CodePrimitiveExpression(rows.Count)));
                }
            }
            return result;
        }
    }

    [ObfuscationAttribute(Exclude=true)]
    internal class RowsCodeDomSerializer : CodeDomSerializer
    {
        private static System.Attribute[] designTimeProperties = new System.Attribute[] { new System.ComponentModel.DesignOnlyAttribute(true) };
        /// <summary>
        /// Properties not marked design-only; each row's statements and the Default row's
        /// statements are filtered by this.
        /// </summary>
        private static System.Attribute[] runTimeProperties = new System.Attribute[] { new System.ComponentModel.DesignOnlyAttribute(false) };
        /// <summary>
        /// Set by the status dialog's Cancel button through OnCancel and polled at each step of
        /// every loop below.
        /// </summary>
        private bool quit;

        private void OnCancel(object sender, EventArgs e)
        {
            quit = true;
        }

        public override object Deserialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object codeObject)
        {
            return null;
        }

        private bool HasStyle(ISheetStyleModel model, int row, int column)
        {
            StyleInfo directInfo = model.GetDirectInfo(row, column, null);
            // True when the style model holds a directly assigned StyleInfo for the given cell.
            // Callers in this class pass -1 as the column.
            return (directInfo != null);
        }

        public override object Serialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value)
        {
            ISheetAxisModel rowAxis = null;
            ISheetDataModel iModel = null;
            ISheetStyleModel styleModel = null;
            FarPoint.Win.Spread.Rows rows;
            FarPoint.Win.Spread.Row row;
            FarPoint.Win.Spread.SheetView view;
            object obj2;
            // notSer is a marker object stored in serializedRows. Only the presence of an entry
            // matters, and each marked index is later serialized as a row.
            object notSer = new object();
            SparseArray serializedRows = new SparseArray();
            bool flag = false;
            bool flag5 = false;
            bool flag6 = false;
            CodeStatementCollection statements = null;
            CodeExpression targetObject = null;
            SerializationStatusDialog statusDialog = new SerializationStatusDialog();
            // Reuses the cancel flag held in the serialization context, so its Cancel, Start and
            // ShowAfter values are shared through the context. When none is present, a new flag is
            // used for this call only.
            CancelSerializationFlag flag7 = (CancelSerializationFlag) manager.Context[typeof(CancelSerializationFlag)];
            if (flag7 == null)
            {
                flag7 = new CancelSerializationFlag();
            }
            string serializingPrefix = "Serializing";
            string gatheringInformation = "Gathering information for serialization...";
            if (!(value is FarPoint.Win.Spread.Rows))
            {
                throw new System.ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_SpreadRowsExpected, "value");
            }
            // The literal texts above are replaced by the resource strings once the value has
            // passed the type check.
            serializingPrefix = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Serializing;
            gatheringInformation = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Gatheringinformation;
            rows = (FarPoint.Win.Spread.Rows) value;
            int count = rows.Count;
            object parent = rows.Parent;
            string name = "";
            // Chooses the axis, data and style models according to the kind of parent; the name is
            // used only in dialog text. A RowHeader parent leaves rowAxis null, so its rows are
            // judged on data and style alone. A parent that matches none of the listed types falls
            // to the final branch, whose ColumnHeader cast throws InvalidCastException.
            if (parent is FarPoint.Win.Spread.SheetView)
            {
                view = (FarPoint.Win.Spread.SheetView) parent;
                name = view.Site.Name;
                rowAxis = view.Models.RowAxis;
                if (view.Models.Data is IExpressionSupport)
                {
                    iModel = view.Models.Data;
                }
                styleModel = view.Models.Style;
            }
            else if (parent is FarPoint.Win.Spread.RowHeader)
            {
                view = ((FarPoint.Win.Spread.RowHeader) parent).SheetView;
                name = view.Site.Name + ".RowHeader";
                if (view.Models.RowHeaderData is IExpressionSupport)
                {
                    iModel = view.Models.RowHeaderData;
                }
                styleModel = view.Models.RowHeaderStyle;
            }
            else if (parent is FarPoint.Win.Spread.SheetCorner)
            {
                view = ((FarPoint.Win.Spread.SheetCorner) parent).SheetView;
                name = view.Site.Name;
                rowAxis = view.Models.ColumnHeaderRowAxis;
                if (view.Models.SheetCornerData is IExpressionSupport)
                {
                    iModel = view.Models.SheetCornerData;
                }
                styleModel = view.Models.SheetCornerStyle;
            }
            else if (parent is FarPoint.Win.Spread.ColumnFooter)
            {
                // flag6 marks a column footer and flag marks a column header. Either one sends the
                // scan to the last loop, which stores model row indexes as they are.
                flag6 = true;
                view = ((FarPoint.Win.Spread.ColumnFooter) parent).SheetView;
                name = view.Site.Name + ".ColumnFooter";
                rowAxis = view.Models.ColumnFooterRowAxis;
                if (view.Models.ColumnFooterData is IExpressionSupport)
                {
                    iModel = view.Models.ColumnFooterData;
                }
                styleModel = view.Models.ColumnFooterStyle;
            }
            else
            {
                flag = true;
                view = ((FarPoint.Win.Spread.ColumnHeader) parent).SheetView;
                name = view.Site.Name + ".ColumnHeader";
                rowAxis = view.Models.ColumnHeaderRowAxis;
                if (view.Models.ColumnHeaderData is IExpressionSupport)
                {
                    iModel = view.Models.ColumnHeaderData;
                }
                styleModel = view.Models.ColumnHeaderStyle;
            }
            if (statements == null)
            {
                statements = new System.CodeDom.CodeStatementCollection();
            }
            ExpressionContext context = (ExpressionContext) manager.Context[typeof(ExpressionContext)];
            if (context != null)
            {
                targetObject = context.Expression;
            }
            if (targetObject == null)
            {
                return null;
            }
            // Returns the empty collection without showing any dialog when cancellation was
            // already requested or when all three models are absent or empty.
            if (flag7.Cancel || (((rowAxis == null) || rowAxis.IsEmpty()) && ((iModel == null) || iModel.IsEmpty()) && ((styleModel == null) || styleModel.IsEmpty())))
            {
                return statements;
            }
            statusDialog.progressBar.Visible = false;
            statusDialog.Text = serializingPrefix + name + ".Rows";
            statusDialog.lblCurrent.Text = gatheringInformation;
            statusDialog.btnCancel.Click += new System.EventHandler(OnCancel);
            // The sparse array spans every row index, but it holds entries only for rows marked
            // during the scan.
            serializedRows.Length = count;
            // These three flags are computed once, so the loops skip absent or empty models
            // without repeating the checks.
            bool flag8 = (rowAxis != null) && !rowAxis.IsEmpty();
            bool flag9 = (iModel != null) && !iModel.IsEmpty();
            bool flag10 = (styleModel != null) && !styleModel.IsEmpty();
            if (!flag && !flag5 && !flag6)
            {
                // Used for sheet, row header and sheet corner parents. Marked rows are stored at
                // their view index, so if model row 5 is displayed as view row 2, entry 2 is
                // marked. That same index is later read back through rows[index].
                for (int j = 0; j < count; j++)
                {
                    if (this.quit)
                    {
                        flag7.Cancel = true;
                        statusDialog.Close();
                        return statements;
                    }
                    // Once the dialog is visible, DoEvents pumps messages so a Cancel click can
                    // reach OnCancel. The dialog is shown only after the time since flag7.Start
                    // exceeds ShowAfter.
                    if (statusDialog.Visible)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    else if ((System.DateTime.Now - flag7.Start) > flag7.ShowAfter)
                    {
                        statusDialog.Show();
                    }
                    // A row is marked if it has any axis property set, a row-level formula, a
                    // direct style, or non-empty row error text when the data model supports error
                    // text.
                    if ((((flag8 && rowAxis.IsPropertySet(j, SheetAxisProperty.Any)) || (flag9 && (((IExpressionSupport) iModel).GetFormula(j, -1) != string.Empty))) || ((flag10 && this.HasStyle(styleModel, j, -1)) || ((flag9 && (iModel is IErrorTextSupport)) && !System.String.IsNullOrEmpty(((IErrorTextSupport) iModel).GetRowErrorText(j))))))
                    {
                        serializedRows[view.GetViewRowFromModelRow(j)] = notSer;
                    }
                }
            }
            else if (flag5)
            {
                for (int j = 0; j < count; j++)
                {
                    if (this.quit)
                    {
                        flag7.Cancel = true;
                        statusDialog.Close();
                        return statements;
                    }
                    if (statusDialog.Visible)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    else if ((System.DateTime.Now - flag7.Start) > flag7.ShowAfter)
                    {
                        statusDialog.Show();
                    }
                    // Applies the same test as the sheet loop, without the error-text check, and
                    // marks the model row index directly.
                    if (((flag8 && rowAxis.IsPropertySet(j, SheetAxisProperty.Any)) || (flag9 && (((IExpressionSupport) iModel).GetFormula(j, -1) != string.Empty))) || (flag10 && this.HasStyle(styleModel, j, -1)))
                    {
                        serializedRows[j] = notSer;
                    }
                }
            }
            else
            {
                for (int j = 0; j < count; j++)
                {
                    if (this.quit)
                    {
                        flag7.Cancel = true;
                        statusDialog.Close();
                        return statements;
                    }
                    if (statusDialog.Visible)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    else if ((System.DateTime.Now - flag7.Start) > flag7.ShowAfter)
                    {
                        statusDialog.Show();
                    }
                    // For header and footer parents, the row index is used as is and error text is
                    // not considered.
                    if (((flag8 && rowAxis.IsPropertySet(j, SheetAxisProperty.Any)) || (flag9 && (((IExpressionSupport) iModel).GetFormula(j, -1) != string.Empty))) || (flag10 && this.HasStyle(styleModel, j, -1)))
                    {
                        serializedRows[j] = notSer;
                    }
                }
            }
            // The Default row is bound to target.Default, and its properties are written before
            // any individual rows, whether or not any row was marked.
            CodeExpression expression2 = new CodePropertyReferenceExpression(targetObject, "Default");
            MethodInfo method = typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer).GetMethod("SetExpression", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new System.Type[] { typeof(System.ComponentModel.Design.Serialization.IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);
            if (method != null)
            {
                method.Invoke(this, new object[] { manager, rows.Default, expression2 });
            }
            try
            {
                base.SerializeProperties(manager, statements, rows.Default, runTimeProperties);
            }
            finally
            {
            }
            int elementCount = serializedRows.ElementCount;
            // With no marked rows, only the Default statements are returned.
            if (elementCount == 0)
            {
                statusDialog.Close();
                return statements;
            }
            int num4 = 0;
            statusDialog.progressBar.Visible = false;
            // The progress maximum is the number of marked rows, and num4 counts the rows handled
            // so far.
            statusDialog.progressBar.Maximum = elementCount;
            int index = -1;
            // Starting from -1, NextNonEmptyIndex yields the first marked index and returns -1
            // when none remain. With rows 3 and 7 marked, the loop visits 3, then 7, then stops.
            index = serializedRows.NextNonEmptyIndex(index);
            while (index != -1)
            {
                if (this.quit)
                {
                    flag7.Cancel = true;
                    statusDialog.Close();
                    return statements;
                }
                statusDialog.lblCurrent.Text = name + ".Rows(" + index.ToString() + ")";
                statusDialog.progressBar.Value = num4;
                if (statusDialog.Visible)
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                else if ((System.DateTime.Now - flag7.Start) > flag7.ShowAfter)
                {
                    statusDialog.Show();
                }
                num4++;
                row = rows[index];
                // Each marked row is addressed as target.Get(index), so its property statements
                // are written against that call.
                expression2 = new CodeMethodInvokeExpression(targetObject, "Get", new CodeExpression[] { new CodePrimitiveExpression(index) });
                MethodInfo info2 = typeof(Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer).GetMethod("SetExpression", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new System.Type[] { typeof(System.ComponentModel.Design.Serialization.IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);
                if (info2 != null)
                {
                    info2.Invoke(this, new object[] { manager, row, expression2 });
                }
                try
                {
                    base.SerializeProperties(manager, statements, row, runTimeProperties);
                }
                finally
                {
                }
                index = serializedRows.NextNonEmptyIndex(index);
            }
            // The dialog is closed on normal completion just as on each cancel return, so it never
            // outlives the call.
            statusDialog.Close();
            return statements;
        }
    }
}
