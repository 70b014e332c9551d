/*
 * Generates CodeDom statements for the cells of a sheet's filter bar, writing properties only for
 * columns whose filter-bar style model holds content. Serialize reads the filter bar's non-public
 * style model by reflection and saves its default style. It then clears that default so only
 * per-column styles count, and collects the non-empty columns in a sparse array. Each of those
 * cells is serialized through an instance.Get(index) expression. A progress dialog appears once
 * the cancel flag's delay has passed, and its Cancel button sets the quit field that both loops
 * poll. Deserialize produces nothing.
 */
using FarPoint.Win.Spread;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.DotNet.DesignTools.Serialization;
using CodeDomSerializer = Microsoft.DotNet.DesignTools.Serialization.CodeDomSerializer;
using ExpressionContext = Microsoft.DotNet.DesignTools.Serialization.ExpressionContext;

namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    [Obfuscation(Exclude = true)]
    internal class FilterBarCellCollectionCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Set only by OnCancel; both loops in Serialize check it on each pass, then abort and mark
        /// the cancel flag.
        /// </summary>
        private bool quit;

		private void OnCancel(object sender, EventArgs e)
        {
            quit = true;
		}

        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            // Always returns null; this serializer only writes code.
            return null;
        }

#region Serialize
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // The flag comes from the manager's context so a cancel reaches other serializers that
            // read it. When none is present, a local one is created and a cancel then affects only
            // this call.
            CancelSerializationFlag cancelFlag = (CancelSerializationFlag)manager.Context[typeof(CancelSerializationFlag)];
            if (cancelFlag == null)
                cancelFlag = new CancelSerializationFlag();
            
            if (!(value is FilterBarCellCollection))
                throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_CellCollectionExpected, "value");
            
            string statusCaption = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Serializing;
            string statusMessage = FarPoint.Win.Spread.DesignTime.Description.SerializationStatusDialog_Gatheringinformation;

            // initialize
            FilterBarCellCollection FiterBarCells = (FilterBarCellCollection)value;
            object obj = FiterBarCells.Parent;
            SheetView sheetView = ((FarPoint.Win.Spread.FilterBar)obj).SheetView;
            string compName = ((Component)sheetView).Site.Name + ".FilterBar";
            int n = sheetView.ColumnCount;
            
            Type t = typeof(FarPoint.Win.Spread.FilterBar);
            // styleModel is a non-public instance field of FilterBar, so it is read through
            // reflection.
            FieldInfo field = t.GetField("styleModel", BindingFlags.NonPublic | BindingFlags.Instance);
            FarPoint.Win.Spread.Model.DefaultSheetStyleModel defaultStyleModel = field.GetValue(sheetView.FilterBar) as FarPoint.Win.Spread.Model.DefaultSheetStyleModel;

            // make sure we have something to set things on
            CodeExpression instance = null;
            // The caller must push an ExpressionContext naming the collection; without one nothing
            // is emitted and null is returned.
            ExpressionContext ctx = (ExpressionContext)manager.Context[typeof(ExpressionContext)];
            if (ctx != null)
            {
                instance = ctx.Expression;
            }
            if (instance == null)
                return null;

            CodeStatementCollection statements = null;
            if (statements == null)
                statements = new CodeStatementCollection();

            // Get the existing direct style info. If there is a named style who is defaultStyle for the FilterBarCell then
            // its name is stored rather than itself. So we must serialize it as a StyleInfo. The DC serializer cannot do that
            // because it only understands the style as a name. So we must save the actual DefaultStyle. If not null, we will
            // serialize it into FilterBarCells collection.
            StyleInfo presetDefault = null;
            if (defaultStyleModel != null)
            {
                // Row and column -1,-1 address the model's default style. A named default is
                // stored only by name, so it is looked up in NamedStyles; if no named style is
                // found, the direct info is used below.
                string styleName = defaultStyleModel.GetDirectName(-1, -1);
                presetDefault = null == sheetView.NamedStyles ? null : sheetView.NamedStyles.Find(styleName);
            }

            if (presetDefault == null)
                presetDefault = defaultStyleModel.GetDirectInfo(-1, -1, null);

            // Set DefaultStyle to null so the normal SheetView serializer knows to ignore the default column in
            // the style model
            defaultStyleModel.SetDirectInfo(-1, -1, null);

            // The default was cleared just above so IsEmpty and NextNonEmptyColumnInRow see only
            // per-column styles. The saved default is put back before every later return.
            if (cancelFlag.Cancel || defaultStyleModel.IsEmpty())
            {
                defaultStyleModel.SetDirectInfo(-1, -1, presetDefault);
                return statements;
            }

            // configure the progress dialog
            SerializationStatusDialog dlg = new SerializationStatusDialog();
            ((Control)(object)dlg.progressBar).Visible = false;
			((Control)(object)dlg).Text = statusCaption + compName + ".Cells";
			((Control)(object)dlg.lblCurrent).Text = statusMessage;
			((Control)(object)dlg.btnCancel).Click += new System.EventHandler(this.OnCancel);

            // iterate all cells to create a list of non-Empty Cells
            FarPoint.Win.Spread.Model.SparseArray filterBarCellsWithContent = new FarPoint.Win.Spread.Model.SparseArray();
            // Length equals the column count, so view-column indexes 0 to ColumnCount-1 fit.
            filterBarCellsWithContent.Length = n;

            if (defaultStyleModel != null && !defaultStyleModel.IsEmpty())
            {
                int r = -1;
                // Scans row 0 of the style model: passing the previous column yields the next
                // non-empty one, starting from -1, and a result of -1 means none remain.
                r = defaultStyleModel.NextNonEmptyColumnInRow(0, r);
                while (r != -1)
                {
                    if (quit)
                    {
                        cancelFlag.Cancel = true;
                        dlg.Close();
                        defaultStyleModel.SetDirectInfo(-1, -1, presetDefault);
                        return statements;
                    }


                    // The dialog stays hidden until ShowAfter has elapsed since the flag's Start,
                    // so short runs show no UI. Once it is visible, DoEvents keeps it painted and
                    // lets a Cancel click reach OnCancel.
                    if (((Control)(object)dlg).Visible)
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }
                    else if ((DateTime.Now - cancelFlag.Start) > cancelFlag.ShowAfter)
                    {
                        ((Control)(object)dlg).Show();
                    }
                    
                    // The array is keyed by view column but stores the model column. The second
                    // loop walks these keys in view order and uses the view index to pick the
                    // cell.
                    filterBarCellsWithContent[sheetView.GetViewColumnFromModelColumn(r)] = r;

                    r = defaultStyleModel.NextNonEmptyColumnInRow(0, r);
                }
            }

            // restore the default style of the filter bar
            sheetView.FilterBar.DefaultStyle = presetDefault;

            // initialize the progress bar for the total number of non-Empty cells
            int c = filterBarCellsWithContent.ElementCount;
            // With no per-column content the dialog is closed and the empty statement collection
            // is returned.
            if (c == 0)
            {
                dlg.Close();
                return statements;
            }

            int j = 0;
            ((Control)(object)dlg.progressBar).Visible = true;
            // j counts the cells already processed, so the bar runs from 0 up to c-1.
            dlg.progressBar.Maximum = c;

            // now, loop through the non-empty cells serializing as we go
            int i = -1;
            i = filterBarCellsWithContent.NextNonEmptyIndex(i);
            while (i != -1)
            {
                if (quit)
                {
                    cancelFlag.Cancel = true;
                    dlg.Close();
                    return statements;
                }

                // update the progress bar
                ((Control)(object)dlg.lblCurrent).Text = compName + ".Cells(" + i.ToString() + ")";
                dlg.progressBar.Value = j;
                if (((Control)(object)dlg).Visible)
                {
                    Application.DoEvents();
                }
                else if ((DateTime.Now - cancelFlag.Start) > cancelFlag.ShowAfter)
                {
                    ((Control)(object)dlg).Show();
                }
                j++;

                FilterBarCell cell = FiterBarCells[i];
                // Each cell is addressed as instance.Get(i); for view column 3 the emitted target
                // is the collection expression followed by Get(3).
                CodeExpression ce = new CodeMethodInvokeExpression(instance, "Get", new CodePrimitiveExpression(i));

                // SetExpression is non-public on the base serializer, so it is found by
                // reflection. It ties the Get expression to the cell so SerializeProperties writes
                // assignments against that target. If the method is not found, the call is
                // skipped.
                MethodInfo setExpressionMethod = typeof(CodeDomSerializer).GetMethod("SetExpression", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null,
                    new Type[] { typeof(IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);
                if (setExpressionMethod != null)
                    setExpressionMethod.Invoke(this, new object[] { manager, cell, ce });

                // serialize the object's properties
                SerializeProperties(manager, statements, cell, runTimeProperties);
                
                i = filterBarCellsWithContent.NextNonEmptyIndex(i);
            }
            
            dlg.Close();
            return statements;
        }
#endregion
        /// <summary>
        /// Passed to SerializeProperties so that only properties marked DesignOnly(false) are
        /// written.
        /// </summary>
        private static Attribute[] runTimeProperties = new Attribute[] { new DesignOnlyAttribute(false) };
    }
    
}
