/*
 * Generates CodeDom statements that rebuild, at design time, the cells of a spreadsheet sheet or
 * of its row header, column header, sheet corner or column footer. Serialize picks the data, span
 * and style models that belong to the Cells collection's parent and temporarily clears that area's
 * default style. It then marks, in a SparseMatrix keyed by view coordinates, every span anchor and
 * every cell that the data or style model enumerates as non-empty. Next it walks the matrix, emits
 * a Get(row, column) expression for each marked cell, serializes the cell's run-time properties,
 * and rewrites the footer aggregation and parse-format statements. A progress dialog may appear
 * after a delay; its Cancel button sets the shared quit field, which every loop checks before
 * returning the statements built so far.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.CodeDom;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.DotNet.DesignTools.Serialization;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.DesignTime;
using FarPoint.Win.Spread.Model;
using ColumnHeader = FarPoint.Win.Spread.ColumnHeader;


namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    /// <summary>Serializes a Cells collection to code.</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    internal class CellsCodeDomSerializer : CodeDomSerializer
    {
        /// <summary>
        /// Set by OnCancel and read at the top of each iteration of the collection and emission
        /// loops in Serialize, which then stop and return early.
        /// </summary>
        private bool quit;

        /// <summary>
        /// Handles the progress dialog's Cancel click, wired in Serialize. It only raises the flag;
        /// the loop notices it on its next iteration. While the dialog is visible, each iteration
        /// calls Application.DoEvents, and that is how the click gets delivered during the loop.
        /// </summary>
        private void OnCancel(object sender, EventArgs e)
        {
            quit = true;
        }

        /// <summary>
        /// Always returns null, so this serializer never turns emitted statements back into a Cells
        /// object.
        /// </summary>
        public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
        {
            return null;
        }

        /// <summary>
        /// Replaces the statement at index jStatement with an equivalent assignment whose target is
        /// cast to CellFooter. The caller passes the statement's own index, so Remove shifts the
        /// tail left by one and Insert fills the same slot again. The collection's count and the
        /// caller's loop index therefore stay valid. Example: with the statement at index 4 of 6,
        /// removal leaves 5 statements and the insert puts the new one back at 4, giving 6 again.
        /// </summary>
        private void AddCellFooterStatement(CodeStatementCollection csc, CodeExpression targetObject, CodeExpression right, string propertyName, int jStatement, CodeStatement statement)
        {
            // The cast makes the emitted code resolve propertyName on the CellFooter type rather
            // than on whatever type targetObject has. The right-hand value expression is reused as
            // it is.
            CodeAssignStatement statement2 = new CodeAssignStatement(new CodePropertyReferenceExpression(new CodeCastExpression(typeof(CellFooter), targetObject), propertyName), right);

            csc.Remove(statement);
            csc.Insert(jStatement, statement2);
        }

        /// <summary>
        /// The static attribute instances used to determine which properties and events are containable at design time.
        /// </summary>
        private static Attribute[] designTimeProperties = new Attribute[] 
        { new DesignOnlyAttribute(true) }; 
		/// <summary>
		/// Passed as the filter to SerializeProperties in Serialize, so only properties marked
		/// DesignOnly(false) are written for each cell.
		/// </summary>
		private static Attribute[] runTimeProperties = new Attribute[] 
        { new DesignOnlyAttribute(false) };

        /// <summary>
        /// Serializes the given object to a CodeDom object.
        /// </summary>
        public override object Serialize(IDesignerSerializationManager manager, object value)
        {
            // Any other type, including null (for which 'is' is false), is rejected before any
            // model is touched.
            if (!(value is Cells))
                throw new ArgumentException(ExceptionStrings.RalraNo_CellCollectionExpected, "value");
            
            // title is prefixed to the dialog caption, as title + name + ".Cells". message is the
            // label text shown while cells are still being collected, before per-cell progress
            // replaces it.
            string title = Description.SerializationStatusDialog_Serializing, message = Description.SerializationStatusDialog_Gatheringinformation;

            Cells cells;
            Cell cell;
            SheetView sheetView;
            FarPoint.Win.Spread.Model.CellRange range;
            // At most one of these four flags is set; all false means the sheet body. They decide
            // which model coordinates are mapped to view coordinates and which area's DefaultStyle
            // receives the saved style.
            bool isRowHeader = false;
            bool isColumnHeader = false;
            bool isSheetCorner = false;
            bool isColumnFooter = false;
            // The two enumeration supports stay null when the matching model lacks
            // IOptimizedEnumerationSupport2, and then that model's cells are not collected.
            // dataModel, spanModel and styleModel are always assigned by the branches below.
            IOptimizedEnumerationSupport2 datasup = null;
            ISheetDataModel dataModel = null;
            ISheetSpanModel spanModel = null;
            IOptimizedEnumerationSupport2 stylesup = null;
            ISheetStyleModel styleModel = null;
            string name;
            int rowCnt, colCnt;

            cells = (Cells)value;
            object parent = cells.Parent;
            // Property descriptors for the two format-info types. They let the code read the same
            // property by name from both a cell's parse format and the host culture's format, so
            // the two can be compared.
            PropertyDescriptorCollection dtfiProps = TypeDescriptor.GetProperties(typeof(DateTimeFormatInfo));    //4924 2005-09-21
            PropertyDescriptorCollection nfiProps = TypeDescriptor.GetProperties(typeof(NumberFormatInfo));   //4924 2005-09-21
            // Creating the culture with useUserOverride false gives the culture's default formats,
            // unaffected by the user's regional settings. dtfi and nfi are the reference values
            // that a cell's ParseFormatInfo properties are compared against.
            CultureInfo hostCulture = new CultureInfo(CultureInfo.CurrentCulture.Name, false);
            DateTimeFormatInfo dtfi = hostCulture.DateTimeFormat;
            NumberFormatInfo nfi = hostCulture.NumberFormat;

            // Sheet body: the grid spans RowCount by ColumnCount, and all three models are the
            // sheet's main ones.
            if (parent is SheetView)
            {
                sheetView = (SheetView)parent;
                // name is used only in the progress dialog's caption and in its per-cell label.
                name = sheetView.Site.Name;
                rowCnt = sheetView.RowCount;
                colCnt = sheetView.ColumnCount;
                if (sheetView.Models.Data is IOptimizedEnumerationSupport2)
                    datasup = (IOptimizedEnumerationSupport2)sheetView.Models.Data;
                spanModel = sheetView.Models.Span;
                if (sheetView.Models.Style is IOptimizedEnumerationSupport2)
                    stylesup = (IOptimizedEnumerationSupport2)sheetView.Models.Style;
                styleModel = sheetView.Models.Style;
                dataModel = sheetView.Models.Data;
            }
            else if (parent is RowHeader)
            {
                // Row header: it shares the sheet's rows, and its width is RowHeaderColumnCount.
                isRowHeader = true;
                sheetView = ((RowHeader)parent).SheetView;
                name = sheetView.Site.Name + ".RowHeader";
                rowCnt = sheetView.RowCount;
                colCnt = sheetView.RowHeaderColumnCount;
                if (sheetView.Models.RowHeaderData is IOptimizedEnumerationSupport2)
                    datasup = (IOptimizedEnumerationSupport2)sheetView.Models.RowHeaderData;
                spanModel = sheetView.Models.RowHeaderSpan;
                if (sheetView.Models.RowHeaderStyle is IOptimizedEnumerationSupport2)
                    stylesup = (IOptimizedEnumerationSupport2)sheetView.Models.RowHeaderStyle;
                styleModel = sheetView.Models.RowHeaderStyle;
                dataModel = sheetView.Models.RowHeaderData;
            }
            else if (parent is SheetCorner)
            {
                // Sheet corner: ColumnHeaderRowCount rows by RowHeaderColumnCount columns, the
                // block where the two headers meet.
                isSheetCorner = true;
                sheetView = ((SheetCorner)parent).SheetView;
                name = sheetView.Site.Name + ".SheetCorner";
                rowCnt = sheetView.ColumnHeaderRowCount;
                colCnt = sheetView.RowHeaderColumnCount;
                if (sheetView.Models.SheetCornerData is IOptimizedEnumerationSupport2)
                    datasup = (IOptimizedEnumerationSupport2)sheetView.Models.SheetCornerData;
                spanModel = sheetView.Models.SheetCornerSpan;
                if (sheetView.Models.SheetCornerStyle is IOptimizedEnumerationSupport2)
                    stylesup = (IOptimizedEnumerationSupport2)sheetView.Models.SheetCornerStyle;
                styleModel = sheetView.Models.SheetCornerStyle;
                dataModel = sheetView.Models.SheetCornerData;
            }
            else if (parent is ColumnFooter)
            {
                // Column footer: ColumnFooterRowCount rows across all sheet columns.
                isColumnFooter = true;
                sheetView = ((ColumnFooter)parent).SheetView;
                name = sheetView.Site.Name + ".ColumnFooter";
                rowCnt = sheetView.ColumnFooterRowCount;
                colCnt = sheetView.ColumnCount;
                if (sheetView.Models.ColumnFooterData is IOptimizedEnumerationSupport2)
                    datasup = (IOptimizedEnumerationSupport2)sheetView.Models.ColumnFooterData;
                spanModel = sheetView.Models.ColumnFooterSpan;
                if (sheetView.Models.ColumnFooterStyle is IOptimizedEnumerationSupport2)
                    stylesup = (IOptimizedEnumerationSupport2)sheetView.Models.ColumnFooterStyle;
                styleModel = sheetView.Models.ColumnFooterStyle;
                dataModel = sheetView.Models.ColumnFooterData;
            }
            else // should be ColumnHeader
            {
                // Any parent that is not one of the four earlier types is cast to ColumnHeader
                // here. A parent of another type makes the cast throw InvalidCastException, and a
                // null parent fails on .SheetView.
                isColumnHeader = true;
                sheetView = ((ColumnHeader)parent).SheetView;
                name = sheetView.Site.Name + ".ColumnHeader";
                rowCnt = sheetView.ColumnHeaderRowCount;
                colCnt = sheetView.ColumnCount;
                if (sheetView.Models.ColumnHeaderData is IOptimizedEnumerationSupport2)
                    datasup = (IOptimizedEnumerationSupport2)sheetView.Models.ColumnHeaderData;
                spanModel = sheetView.Models.ColumnHeaderSpan;
                if (sheetView.Models.ColumnHeaderStyle is IOptimizedEnumerationSupport2)
                    stylesup = (IOptimizedEnumerationSupport2)sheetView.Models.ColumnHeaderStyle;
                styleModel = sheetView.Models.ColumnHeaderStyle;
                dataModel = sheetView.Models.ColumnHeaderData;
            }

            // The statements collection is what the method returns. It is empty on every early
            // return that happens before any cell is emitted.
            CodeStatementCollection statements = null;

            // Find our expression.
            CodeExpression targetCellsRef = null;
            // The ExpressionContext supplied by the serialization manager holds the expression
            // that refers to this Cells collection in the generated code. Every emitted Get call
            // is built on that expression.
            ExpressionContext ec = (ExpressionContext)manager.Context[typeof(ExpressionContext)];
            if (ec != null)
            {
                targetCellsRef = ec.Expression;
            }
            // If null then don't generate any code for this.
            if (targetCellsRef == null)
                return null;

            // Create a new collection and populate it.
            if (statements == null)
                statements = new CodeStatementCollection();

            // This returns before the default style is cleared, so no model state needs restoring.
            if (sheetView.AsWorksheet() == null)
                return null;

            // Determine if we need to add a default cell style SSS35733
            StyleInfo si = null;
            // If the style model supports named styles, the default style comes from the named
            // style whose name is stored at (-1, -1). If that name is not found, or there are no
            // named styles, the direct style info stored at (-1, -1) is used instead.
            if (stylesup is INamedStyleSupport)
            {
                string sName = ((INamedStyleSupport)stylesup).GetDirectName(-1, -1);
                si = (sheetView.NamedStyles == null) ? null : sheetView.NamedStyles.Find(sName);
            }
            if (si == null)
            {
                si = styleModel.GetDirectInfo(-1, -1, null);
            }
            // Clearing the default style before the emptiness check and the enumerations keeps it
            // out of both. si is put back at the early returns below or through DefaultStyle
            // after collection.
            styleModel.SetDirectInfo(-1, -1, null);

            // The cancel flag is shared through the manager's context, so a Cancel in one
            // serializer is seen by later ones. When the context has none, a local flag is used
            // and the cancel does not reach other serializers. Its Start and ShowAfter values
            // decide when the dialog appears: with ShowAfter at two seconds, a loop iteration
            // three seconds after Start shows it.
            CancelSerializationFlag cancel = (CancelSerializationFlag)manager.Context[typeof(CancelSerializationFlag)];
            if (cancel == null)
                cancel = new CancelSerializationFlag();
            // An earlier cancel, or an area whose data, span and style models are all empty,
            // yields an empty collection rather than null. Before returning, the default style is
            // put back.
            if (cancel.Cancel || (dataModel.IsEmpty() && spanModel.IsEmpty() && styleModel.IsEmpty()))
            {
                styleModel.SetDirectInfo(-1, -1, si);
                return statements;
            }

            // Display the progress bar
            SerializationStatusDialog serializationStatusDialog = new SerializationStatusDialog();
            // The bar stays hidden while cells are collected, because the total is not known until
            // the matrix is complete.
            serializationStatusDialog.progressBar.Visible = false;
            serializationStatusDialog.Text = title + name + ".Cells";
            serializationStatusDialog.lblCurrent.Text = message;
            // Connects the Cancel button to OnCancel, which sets quit.
            serializationStatusDialog.btnCancel.Click += new System.EventHandler(OnCancel);

            // A single sentinel object that is stored in every marked matrix slot. Only whether a
            // slot is set matters, so a cell marked by both its data and its style just writes the
            // same slot again.
            object CellSet = new object();
            // Collect into a sparse matrix the cells from the spans, data model and style model
            SparseMatrix matrix = new SparseMatrix();
            // The matrix takes the dimensions of the area chosen above.
            matrix.Columns = colCnt;
            matrix.Rows = rowCnt;


            //Collect the cells that have been modified.
            if (!isRowHeader && !isColumnHeader && !isSheetCorner && !isColumnFooter)
            {
                // In the sheet body, the span, data and style models report model coordinates.
                // Both the row and the column are mapped to view coordinates, and those same
                // numbers are later passed to the Cells indexer and written into each Get(row,
                // column) call.
                if (!spanModel.IsEmpty())
                {
                    // Passing -1 for all four bounds enumerates every span. Only the top-left cell
                    // of each returned CellRange is marked; the span's other cells are not added.
                    IEnumerator enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                    while (enumerator.MoveNext())
                    {
                        // On cancel, the shared flag is recorded for later serializers, the
                        // default style is restored and the dialog is closed. The returned
                        // statements are still empty at this stage, because nothing is emitted
                        // until collection finishes.
                        if (quit)
                        {
                            cancel.Cancel = true;
                            styleModel.SetDirectInfo(-1, -1, si);
                            serializationStatusDialog.Close();
                            return statements;
                        }
                        // The dialog is shown at most once, after the delay. Once it is visible,
                        // DoEvents on each iteration repaints it and lets a Cancel click reach
                        // OnCancel.
                        if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                        {
                            serializationStatusDialog.Show();
                        }
                        else if (serializationStatusDialog.Visible)
                        {
                            Application.DoEvents();
                        }
                        range = (CellRange)enumerator.Current;
                        matrix[sheetView.GetViewRowFromModelRow(range.Row), sheetView.GetViewColumnFromModelColumn(range.Column)] = CellSet;
                    }
                }
                if (datasup != null && !((ISheetDataModel)datasup).IsEmpty())
                {
                    // Only the sheet body's data walk touches this setting. When the model
                    // supports it, IgnoreFormula is turned off for the walk, and the finally block
                    // puts back the previous value even on an early return or an exception. When
                    // the model lacks the interface, the initial true is never written anywhere.
                    IOptimizedEnumerationSupport3 c1support = datasup as IOptimizedEnumerationSupport3;
                    bool oldIgnoreFormula = true;
                    try
                    {
                        if (c1support != null)
                        {
                            oldIgnoreFormula = c1support.IgnoreFormula;
                            c1support.IgnoreFormula = false;
                        }
                        int row;
                        int col;
                        row = -1;
                        // The walk protocol: NextNonEmptyRow(-1) gives the first non-empty row,
                        // and -1 means there are no more. NextNonEmptyColumnInRow(row, -1) starts
                        // each row. Example: if only (0,2) and (3,1) hold values, the rows visited
                        // are 0 and then 3, with column 2 in row 0 and column 1 in row 3.
                        row = datasup.NextNonEmptyRow(row);
                        while (row != -1)
                        {
                            col = -1;
                            col = datasup.NextNonEmptyColumnInRow(row, col);
                            while (col != -1)
                            {
                                if (quit)
                                {
                                    cancel.Cancel = true;
                                    styleModel.SetDirectInfo(-1, -1, si);
                                    serializationStatusDialog.Close();
                                    return statements;
                                }
                                if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                                {
                                    serializationStatusDialog.Show();
                                }
                                else if (serializationStatusDialog.Visible)
                                {
                                    Application.DoEvents();
                                }
                                matrix[sheetView.GetViewRowFromModelRow(row), sheetView.GetViewColumnFromModelColumn(col)] = CellSet;
                                col = datasup.NextNonEmptyColumnInRow(row, col);
                            }
                            row = datasup.NextNonEmptyRow(row);
                        }
                    }
                    finally
                    {
                        if (c1support != null)
                        {
                            c1support.IgnoreFormula = oldIgnoreFormula;
                        }
                    }
                }
                // The same walk over cells that have a direct style. The default style cleared
                // earlier sits at (-1, -1), outside this grid.
                if (stylesup != null && !((ISheetStyleModel)stylesup).IsEmpty())
                {
                    int row;
                    int col;
                    row = -1;
                    row = stylesup.NextNonEmptyRow(row);
                    while (row != -1)
                    {
                        col = -1;
                        col = stylesup.NextNonEmptyColumnInRow(row, col);
                        while (col != -1)
                        {
                            if (quit)
                            {
                                cancel.Cancel = true;
                                styleModel.SetDirectInfo(-1, -1, si);
                                serializationStatusDialog.Close();
                                return statements;
                            }
                            if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                            {
                                serializationStatusDialog.Show();
                            }
                            else if (serializationStatusDialog.Visible)
                            {
                                Application.DoEvents();
                            }
                            matrix[sheetView.GetViewRowFromModelRow(row), sheetView.GetViewColumnFromModelColumn(col)] = CellSet;
                            col = stylesup.NextNonEmptyColumnInRow(row, col);
                        }
                        row = stylesup.NextNonEmptyRow(row);
                    }
                }
            }
            else if (isRowHeader)
            {
                // In the row header, only rows are mapped to the view. Header column indexes are
                // stored in the matrix as the models report them.
                if (!spanModel.IsEmpty())
                {
                    IEnumerator enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                    while (enumerator.MoveNext())
                    {
                        if (quit)
                        {
                            cancel.Cancel = true;
                            styleModel.SetDirectInfo(-1, -1, si);
                            serializationStatusDialog.Close();
                            return statements;
                        }
                        if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                        {
                            serializationStatusDialog.Show();
                        }
                        else if (serializationStatusDialog.Visible)
                        {
                            Application.DoEvents();
                        }
                        range = (CellRange)enumerator.Current;
                        // The row is mapped because header rows follow the sheet's rows; the
                        // header column is used unchanged.
                        matrix[sheetView.GetViewRowFromModelRow(range.Row), range.Column] = CellSet;
                    }
                }
                if (datasup != null && !((ISheetDataModel)datasup).IsEmpty())
                {
                    int row;
                    int col;
                    row = -1;
                    row = datasup.NextNonEmptyRow(row);
                    while (row != -1)
                    {
                        col = -1;
                        col = datasup.NextNonEmptyColumnInRow(row, col);
                        while (col != -1)
                        {
                            if (quit)
                            {
                                cancel.Cancel = true;
                                styleModel.SetDirectInfo(-1, -1, si);
                                serializationStatusDialog.Close();
                                return statements;
                            }
                            if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                            {
                                serializationStatusDialog.Show();
                            }
                            else if (serializationStatusDialog.Visible)
                            {
                                Application.DoEvents();
                            }
                            matrix[sheetView.GetViewRowFromModelRow(row), col] = CellSet;
                            col = datasup.NextNonEmptyColumnInRow(row, col);
                        }
                        row = datasup.NextNonEmptyRow(row);
                    }
                }
                if (stylesup != null && !((ISheetStyleModel)stylesup).IsEmpty())
                {
                    int row;
                    int col;
                    row = -1;
                    row = stylesup.NextNonEmptyRow(row);
                    while (row != -1)
                    {
                        col = -1;
                        col = stylesup.NextNonEmptyColumnInRow(row, col);
                        while (col != -1)
                        {
                            if (quit)
                            {
                                cancel.Cancel = true;
                                styleModel.SetDirectInfo(-1, -1, si);
                                serializationStatusDialog.Close();
                                return statements;
                            }
                            if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                            {
                                serializationStatusDialog.Show();
                            }
                            else if (serializationStatusDialog.Visible)
                            {
                                Application.DoEvents();
                            }
                            matrix[sheetView.GetViewRowFromModelRow(row), col] = CellSet;
                            col = stylesup.NextNonEmptyColumnInRow(row, col);
                        }
                        row = stylesup.NextNonEmptyRow(row);
                    }
                }
            }
            else if (isSheetCorner)
            {
                // In the sheet corner, neither axis is mapped, so model and matrix coordinates are
                // the same.
                if (!spanModel.IsEmpty())
                {
                    IEnumerator enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                    while (enumerator.MoveNext())
                    {
                        if (quit)
                        {
                            cancel.Cancel = true;
                            styleModel.SetDirectInfo(-1, -1, si);
                            serializationStatusDialog.Close();
                            return statements;
                        }
                        if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                        {
                            serializationStatusDialog.Show();
                        }
                        else if (serializationStatusDialog.Visible)
                        {
                            Application.DoEvents();
                        }
                        range = (CellRange)enumerator.Current;
                        // The span anchor is stored at its model coordinates.
                        matrix[range.Row, range.Column] = CellSet;
                    }
                }
                if (datasup != null && !((ISheetDataModel)datasup).IsEmpty())
                {
                    int row;
                    int col;
                    row = -1;
                    row = datasup.NextNonEmptyRow(row);
                    while (row != -1)
                    {
                        col = -1;
                        col = datasup.NextNonEmptyColumnInRow(row, col);
                        while (col != -1)
                        {
                            if (quit)
                            {
                                cancel.Cancel = true;
                                styleModel.SetDirectInfo(-1, -1, si);
                                serializationStatusDialog.Close();
                                return statements;
                            }
                            if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                            {
                                serializationStatusDialog.Show();
                            }
                            else if (serializationStatusDialog.Visible)
                            {
                                Application.DoEvents();
                            }
                            matrix[row, col] = CellSet;
                            col = datasup.NextNonEmptyColumnInRow(row, col);
                        }
                        row = datasup.NextNonEmptyRow(row);
                    }
                }
                if (stylesup != null && !((ISheetStyleModel)stylesup).IsEmpty())
                {
                    int row;
                    int col;
                    row = -1;
                    row = stylesup.NextNonEmptyRow(row);
                    while (row != -1)
                    {
                        col = -1;
                        col = stylesup.NextNonEmptyColumnInRow(row, col);
                        while (col != -1)
                        {
                            if (quit)
                            {
                                cancel.Cancel = true;
                                styleModel.SetDirectInfo(-1, -1, si);
                                serializationStatusDialog.Close();
                                return statements;
                            }
                            if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                            {
                                serializationStatusDialog.Show();
                            }
                            else if (serializationStatusDialog.Visible)
                            {
                                Application.DoEvents();
                            }
                            matrix[row, col] = CellSet;
                            col = stylesup.NextNonEmptyColumnInRow(row, col);
                        }
                        row = stylesup.NextNonEmptyRow(row);
                    }
                }
            }
            else
            {
                // This branch handles both the column footer and the column header. Columns are
                // mapped to the view because these areas follow the sheet's columns; their own
                // rows are used unchanged.
                if (!spanModel.IsEmpty())
                {
                    IEnumerator enumerator = spanModel.GetEnumerator(-1, -1, -1, -1);
                    while (enumerator.MoveNext())
                    {
                        if (quit)
                        {
                            cancel.Cancel = true;
                            styleModel.SetDirectInfo(-1, -1, si);
                            serializationStatusDialog.Close();
                            return statements;
                        }
                        if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                        {
                            serializationStatusDialog.Show();
                        }
                        else if (serializationStatusDialog.Visible)
                        {
                            Application.DoEvents();
                        }
                        range = (CellRange)enumerator.Current;
                        // Example: a span anchored at header row 0 and model column 7 that shows
                        // as view column 3 marks (0, 3).
                        matrix[range.Row, sheetView.GetViewColumnFromModelColumn(range.Column)] = CellSet;
                    }
                }
                if (datasup != null && !((ISheetDataModel)datasup).IsEmpty())
                {
                    int row;
                    int col;
                    row = -1;
                    row = datasup.NextNonEmptyRow(row);
                    while (row != -1)
                    {
                        col = -1;
                        col = datasup.NextNonEmptyColumnInRow(row, col);
                        while (col != -1)
                        {
                            if (quit)
                            {
                                cancel.Cancel = true;
                                styleModel.SetDirectInfo(-1, -1, si);
                                serializationStatusDialog.Close();
                                return statements;
                            }
                            if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                            {
                                serializationStatusDialog.Show();
                            }
                            else if (serializationStatusDialog.Visible)
                            {
                                Application.DoEvents();
                            }
                            matrix[row, sheetView.GetViewColumnFromModelColumn(col)] = CellSet;
                            col = datasup.NextNonEmptyColumnInRow(row, col);
                        }
                        row = datasup.NextNonEmptyRow(row);
                    }
                }
                if (stylesup != null && !((ISheetStyleModel)stylesup).IsEmpty())
                {
                    int row;
                    int col;
                    row = -1;
                    row = stylesup.NextNonEmptyRow(row);
                    while (row != -1)
                    {
                        col = -1;
                        col = stylesup.NextNonEmptyColumnInRow(row, col);
                        while (col != -1)
                        {
                            if (quit)
                            {
                                cancel.Cancel = true;
                                styleModel.SetDirectInfo(-1, -1, si);
                                serializationStatusDialog.Close();
                                return statements;
                            }
                            if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                            {
                                serializationStatusDialog.Show();
                            }
                            else if (serializationStatusDialog.Visible)
                            {
                                Application.DoEvents();
                            }
                            matrix[row, sheetView.GetViewColumnFromModelColumn(col)] = CellSet;
                            col = stylesup.NextNonEmptyColumnInRow(row, col);
                        }
                        row = stylesup.NextNonEmptyRow(row);
                    }
                }
            }

            // Now that we have a list of cells to change we need to reset the style model cell 
            if (isColumnHeader)
            {
                // The saved default style is put back through the matching area's DefaultStyle
                // property. From here on, the cancel path in the emission loop no longer restores
                // it.
                sheetView.ColumnHeader.DefaultStyle = si;
            }
            else if (isColumnFooter)
            {
                sheetView.ColumnFooter.DefaultStyle = si;
            }
            else if (isRowHeader)
            {
                sheetView.RowHeader.DefaultStyle = si;
            }
            else if (isSheetCorner)
            {
                sheetView.SheetCorner.DefaultStyle = si;
            }
            else
            {
                sheetView.DefaultStyle = si;
            }

            // Gather up all the used and dirty cells in the Cells collection
            int nElemCount = matrix.ElementCount;
            // No marked cells means there is nothing to emit. The dialog is closed whether or not
            // it was ever shown.
            if (nElemCount == 0)
            {
                serializationStatusDialog.Close();
                return statements;
            }
            int nCount = 0;
            // The bar's Maximum is the marked-cell count. Value is set to nCount before nCount is
            // incremented, so it runs from 0 up to one less than Maximum.
            serializationStatusDialog.progressBar.Visible = true;
            serializationStatusDialog.progressBar.Maximum = nElemCount;
            // True when a "cultureInfo" instance is already registered with the manager, for
            // example by an earlier Serialize call. In that case the emitted code already declares
            // the variable, and this call must not declare it again.
            bool cultureInfoCreated = (manager.GetInstance("cultureInfo") != null);
            int srow, scol;
            srow = -1;
            // The emission walk uses the same next-row and next-column protocol as the collection
            // loops, so cells are emitted in the matrix's order.
            srow = matrix.NextNonEmptyRow(srow);
            while (srow != -1)
            {
                scol = -1;
                scol = matrix.NextNonEmptyColumnInRow(srow, scol);
                while (scol != -1)
                {
                    // A cancel here returns the statements of the cells already emitted. The
                    // default style has already been put back, so it is not restored again.
                    if (quit)
                    {
                        cancel.Cancel = true;
                        serializationStatusDialog.Close();
                        return statements;
                    }
                    // The label shows the cell being emitted, for example the sheet name followed
                    // by ".Cells(2, 5)".
                    serializationStatusDialog.lblCurrent.Text = name + ".Cells(" + srow.ToString() + ", " + scol.ToString() + ")";
                    serializationStatusDialog.progressBar.Value = nCount;
                    if (!serializationStatusDialog.Visible && DateTime.Now - cancel.Start > cancel.ShowAfter)
                    {
                        serializationStatusDialog.Show();
                    }
                    else if (serializationStatusDialog.Visible)
                    {
                        Application.DoEvents();
                    }
                    nCount++;
                    // The cell is fetched with the matrix (view) coordinates, the same pair that
                    // goes into the Get call.
                    cell = cells[srow, scol];

                    // Cell.Get(r, c)
                    CodeExpression newexp;
                    // Builds the expression for this cell. For row 2, column 5 it is the Cells
                    // expression followed by .Get(2, 5).
                    newexp = new CodeMethodInvokeExpression(targetCellsRef, "Get",
                        new CodePrimitiveExpression(srow), new CodePrimitiveExpression(scol));
                    // SetExpression is looked up by reflection as a non-public instance method
                    // taking a manager, an object and a CodeExpression. When found, it registers
                    // the Get expression for this cell, giving SerializeProperties an expression
                    // to write the cell's property assignments against. When it is not found, no
                    // expression is registered.
                    MethodInfo method = typeof(CodeDomSerializer).GetMethod("SetExpression", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { typeof(IDesignerSerializationManager), typeof(object), typeof(CodeExpression) }, null);
                    if (method != null)
                    {
                        method.Invoke(this, new object[] { manager, cell, newexp });
                    }
                    // startIndex records where this cell's statements begin, so the rewrites below
                    // only scan and alter statements produced for this cell.
                    int startIndex = 0;
                    try
                    {
                        startIndex = statements.Count;
                        // Set the flag so any EventHandler will be not null
                        cell.IsInCodeDomSerialize = true;
                        // Appends to statements the assignments for this cell's run-time
                        // properties, as chosen by the runTimeProperties filter.
                        SerializeProperties(manager, statements, cell, runTimeProperties);
                        cell.IsInCodeDomSerialize = false;

                        int tempCount = startIndex;
                        // For footer cells, each AggregationType and AggregationFormatString
                        // assignment produced for this cell is swapped in place for an assignment
                        // made through a CellFooter cast.
                        if (cell is CellFooter)
                        {
                            // Taking the count once is valid here, because each replacement leaves
                            // the number of statements unchanged.
                            int cnt = statements.Count;
                            for (; tempCount < cnt; tempCount++)
                            {
                                CodeStatement assignStatement = statements[tempCount] as CodeStatement;
                                if (assignStatement is CodeAssignStatement)
                                {
                                    CodeAssignStatement cas = (CodeAssignStatement)assignStatement;
                                    if (cas.Left is CodePropertyReferenceExpression)
                                    {
                                        CodePropertyReferenceExpression cpre = (CodePropertyReferenceExpression)cas.Left;
                                        string pname = cpre.PropertyName;
                                        if (pname == "AggregationType" || pname == "AggregationFormatString")
                                        {
                                            // we need to serialize this after AggregationFunction
                                            AddCellFooterStatement(statements, cpre.TargetObject, cas.Right, cpre.PropertyName, tempCount, (CodeStatement)assignStatement);
                                        }
                                    }
                                }
                            }
                        }

                        // A cell with a parse format provider gets its parse-format statements
                        // rewritten. The comparison source is the host's date-time format info for
                        // a DateTimeFormatInfo provider and the host's number format info for a
                        // NumberFormatInfo provider.
                        IFormatProvider pfInfo = cell.ParseFormatInfo;
                        if (pfInfo != null)
                        {
                            // tempCount goes back to the first statement of this cell for the
                            // ParseFormatString scan further down, while startIndex becomes the
                            // cursor of the main rewrite loop.
                            tempCount = startIndex;
                            // The cultureInfo variables. formatInfo variables.
                            bool hostParseRequired = false;

                            IFormatProvider hostInfo = null;
                            PropertyDescriptorCollection pdc = null;

                            if (pfInfo is DateTimeFormatInfo)
                            {
                                hostInfo = dtfi;
                                pdc = dtfiProps;
                            }
                            else if (pfInfo is NumberFormatInfo)
                            {
                                hostInfo = nfi;
                                pdc = nfiProps;
                            }

                            // This loop will go through all the ParseFormat generated statements.
                            for (; startIndex < statements.Count; startIndex++)
                            {
                                // Each statement is examined in turn. foundProp decides whether a
                                // ParseFormatInfo sub-property assignment is kept, in a rewritten
                                // form, or removed.
                                CodeStatement stmt = statements[startIndex];
                                bool foundProp = false;
                                if (stmt is CodeAssignStatement)
                                {
                                    CodeAssignStatement cas = (CodeAssignStatement)stmt;
                                    if (cas.Left is CodePropertyReferenceExpression)
                                    {
                                        CodePropertyReferenceExpression cpre = (CodePropertyReferenceExpression)cas.Left;
                                        // When the whole ParseFormatInfo is assigned a newly
                                        // created object, the emitted code already builds its own
                                        // format info. No base assignment from cultureInfo is
                                        // inserted for the sub-properties that follow.
                                        if (cpre.PropertyName.Equals("ParseFormatInfo") && cas.Right is CodeObjectCreateExpression)
                                        {
                                            hostParseRequired = true;
                                        }
                                        else if (cpre.TargetObject is CodePropertyReferenceExpression &&
                                            ((CodePropertyReferenceExpression)cpre.TargetObject).PropertyName.Equals("ParseFormatInfo"))
                                        {
                                            // This branch handles an assignment such as
                                            // ...ParseFormatInfo.ShortDatePattern = value. prop
                                            // keeps the sub-property name, and cpre is moved up to
                                            // the ParseFormatInfo reference itself.
                                            string prop = cpre.PropertyName;
                                            cpre = (CodePropertyReferenceExpression)cpre.TargetObject;

                                            // Before the first sub-property assignment, a base
                                            // assignment is needed: target.ParseFormatInfo = a
                                            // cast clone of cultureInfo's DateTimeFormat or
                                            // NumberFormat. The cultureInfo declaration is also
                                            // added at index 0 if it does not exist yet. Each
                                            // insertion ahead of stmt moves stmt one slot right,
                                            // so startIndex is bumped to keep pointing at it.
                                            // Example: stmt at 5, declaration inserted gives 6,
                                            // base assignment inserted gives 7.
                                            if (!hostParseRequired)
                                            {
                                                if (!cultureInfoCreated)
                                                {
                                                    // The declaration goes to the very start of the
                                                    // returned collection, ahead of every cell's
                                                    // statements, so the variable exists before any
                                                    // statement uses it.
                                                    statements.Insert(0, new CodeVariableDeclarationStatement(typeof(CultureInfo), "cultureInfo",
                                                        new CodeObjectCreateExpression(typeof(CultureInfo),
                                                        new CodePrimitiveExpression(System.Threading.Thread.CurrentThread.CurrentCulture.Name),
                                                        new CodePrimitiveExpression(false))));

                                                    // Registering the name with the manager lets the
                                                    // GetInstance check at the start of later Serialize
                                                    // calls see that the variable has already been
                                                    // declared.
                                                    manager.CreateInstance(typeof(CultureInfo),
								                            new object[] { System.Threading.Thread.CurrentThread.CurrentCulture.Name, false },
								                            "cultureInfo", false);
                                                    cultureInfoCreated = true;
                                                    startIndex++;
                                                }
                                                if (hostInfo is DateTimeFormatInfo)
                                                {
                                                    // IndexOf finds stmt's current position after any
                                                    // earlier insertions, so the base assignment lands
                                                    // directly before it.
                                                    statements.Insert(statements.IndexOf(stmt), new CodeAssignStatement(
                                                        new CodePropertyReferenceExpression(cpre.TargetObject, "ParseFormatInfo"),
                                                        new CodeCastExpression(typeof(DateTimeFormatInfo),
                                                        new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(
                                                        new CodeVariableReferenceExpression("cultureInfo"), "DateTimeFormat"), "Clone")
                                                        )));
                                                }
                                                else
                                                {
                                                    statements.Insert(statements.IndexOf(stmt), new CodeAssignStatement(
                                                        new CodePropertyReferenceExpression(cpre.TargetObject, "ParseFormatInfo"),
                                                       new CodeCastExpression(typeof(NumberFormatInfo),
                                                        new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(
                                                        new CodeVariableReferenceExpression("cultureInfo"), "NumberFormat"), "Clone")
                                                        )));
                                                }
                                                // Only one base assignment is emitted per cell; the
                                                // later sub-property statements reuse it.
                                                hostParseRequired = true;
                                                startIndex++;
                                            }

                                            // Calendar assignments are never kept: foundProp stays
                                            // false and the statement is removed below.
                                            if (prop.Equals("Calendar")) // 20965
                                            {
                                                foundProp = false;
                                            }
                                            else  // when parse format is different from culture's
                                            {
                                                // The sub-property is read from both the cell's
                                                // format info and the host's, through the same
                                                // descriptor. Only values that differ from the host
                                                // culture need emitting.
                                                PropertyDescriptor pd = pdc[prop];
                                                object objPF = pd.GetValue(pfInfo);
                                                object objH = pd.GetValue(hostInfo);

                                                // Arrays are compared by length and then element by
                                                // element. Example: two day-name arrays of seven
                                                // entries that differ only in the third entry set
                                                // foundProp.
                                                if (objPF is Array)
                                                {
                                                    if (((Array)objPF).Length != ((Array)objH).Length)
                                                    {
                                                        foundProp = true;
                                                    }
                                                    else
                                                    {
                                                        for (int i = 0; i < ((Array)objPF).Length; i++)
                                                        {
                                                            if (!((Array)objPF).GetValue(i).Equals(((Array)objH).GetValue(i)))
                                                            {
                                                                foundProp = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // Values that are not arrays are compared with
                                                    // Equals.
                                                    if (!objPF.Equals(objH))
                                                    {
                                                        foundProp = true;
                                                    }
                                                }
                                            }

                                            // A kept assignment is rebuilt to go through a cast to
                                            // the format-info type and written back into stmt's
                                            // own slot. A dropped one is removed, and startIndex
                                            // is decremented so that the loop's increment lands on
                                            // the statement that slid into the freed slot.
                                            if (foundProp)
                                            {
                                                cpre = (CodePropertyReferenceExpression)cas.Left;
                                                if (hostInfo is DateTimeFormatInfo)
                                                {
                                                    stmt = new CodeAssignStatement(
                                                        new CodePropertyReferenceExpression(
                                                        new CodeCastExpression(typeof(DateTimeFormatInfo), cpre.TargetObject), cpre.PropertyName), cas.Right);
                                                }
                                                else
                                                {
                                                    stmt = new CodeAssignStatement(
                                                        new CodePropertyReferenceExpression(
                                                        new CodeCastExpression(typeof(NumberFormatInfo), cpre.TargetObject), cpre.PropertyName), cas.Right);
                                                }

                                                statements[startIndex] = stmt;
                                            }
                                            else if (foundProp == false)
                                            {
                                                // Remove matches stmt by reference, so it removes
                                                // exactly the statement examined in this iteration.
                                                statements.Remove(stmt);
                                                startIndex--;
                                            }
                                        }
                                    }
                                }
                            }

                            // When no ParseFormatInfo statement was handled above, a
                            // ParseFormatString assignment still needs a culture-based
                            // ParseFormatInfo. The scan looks for the first ParseFormatString
                            // assignment of this cell and inserts the base assignment directly
                            // before it.
                            if (!hostParseRequired)
                            {
                                // Look for ParseFormatString statement.  If there is one, add culture specific ParseFormatInfo.
                                for (; tempCount < statements.Count; tempCount++)
                                {
                                    CodeStatement assignStatement = statements[tempCount] as CodeStatement;
                                    if (assignStatement is CodeAssignStatement)
                                    {
                                        CodeAssignStatement cas = (CodeAssignStatement)assignStatement;
                                        if (cas.Left is CodePropertyReferenceExpression)
                                        {
                                            CodePropertyReferenceExpression cpre = (CodePropertyReferenceExpression)cas.Left;
                                            if (cpre.PropertyName.Equals("ParseFormatString"))
                                            {
                                                if (!cultureInfoCreated)
                                                {
                                                    // The name cultureInfo is also registered with the
                                                    // manager, so neither later cells in this call nor
                                                    // later Serialize calls declare it again.
                                                    statements.Insert(0, new CodeVariableDeclarationStatement(typeof(CultureInfo), "cultureInfo",
                                                        new CodeObjectCreateExpression(typeof(CultureInfo),
                                                        new CodePrimitiveExpression(System.Threading.Thread.CurrentThread.CurrentCulture.Name),
                                                        new CodePrimitiveExpression(false))));

                                                    manager.CreateInstance(typeof(CultureInfo),
                                                            new object[] { System.Threading.Thread.CurrentThread.CurrentCulture.Name, false },
                                                            "cultureInfo", false);
                                                    cultureInfoCreated = true;
                                                    // The declaration at index 0 moves the
                                                    // ParseFormatString statement one slot right.
                                                    tempCount++;
                                                }

                                                // The clone comes from cultureInfo's DateTimeFormat
                                                // when the cell's provider is a DateTimeFormatInfo,
                                                // and from its NumberFormat otherwise.
                                                if (hostInfo is DateTimeFormatInfo)
                                                {
                                                    assignStatement = new CodeAssignStatement(
                                                        new CodePropertyReferenceExpression(cpre.TargetObject, "ParseFormatInfo"),
                                                        new CodeCastExpression(typeof(DateTimeFormatInfo),
                                                        new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(
                                                        new CodeVariableReferenceExpression("cultureInfo"), "DateTimeFormat"), "Clone")
                                                        ));
                                                }
                                                else
                                                {
                                                    assignStatement = new CodeAssignStatement(
                                                        new CodePropertyReferenceExpression(cpre.TargetObject, "ParseFormatInfo"),
                                                       new CodeCastExpression(typeof(NumberFormatInfo),
                                                        new CodeMethodInvokeExpression(new CodePropertyReferenceExpression(
                                                        new CodeVariableReferenceExpression("cultureInfo"), "NumberFormat"), "Clone")
                                                        ));
                                                }
                                                // Inserting at the ParseFormatString statement's
                                                // index places the ParseFormatInfo assignment ahead
                                                // of it in the generated code. The break ensures
                                                // that only the first such statement gets one.
                                                statements.Insert(tempCount, (CodeStatement)assignStatement);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Exceptions from property serialization or from the rewrites propagate to
                        // the caller unchanged.
                        throw;
                    }
                    finally
                    {
                    }
                    // Moves on to the next marked column in this row, and to the next row once the
                    // row is done.
                    scol = matrix.NextNonEmptyColumnInRow(srow, scol);
                }
                srow = matrix.NextNonEmptyRow(srow);
            }

            // Close the progress dialog
            serializationStatusDialog.Close();
            // The result holds the cultureInfo declaration first when this call created it,
            // followed by each marked cell's property statements in matrix order.
            return statements;
        }
    }
}
