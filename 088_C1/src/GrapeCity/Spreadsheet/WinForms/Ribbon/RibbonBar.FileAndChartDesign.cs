/*
 * Implements the ribbon's file commands and the chart design tab. ShowSaveAsDialog picks a target
 * file, prompting unless it can reuse the current path. It appends the extension for the chosen
 * filter and writes the workbook as .xls, .xlsx, PDF or XML, recording the path in currentFilePath
 * and in the workbook's Path and Name when the write succeeds. The print, print-to-PDF and preview
 * commands save the active sheet's Preview, PdfFileName and PrintToPdf values in
 * isLayoutSuspended, commandName and isDesignMode, and RestorePrintSettings writes them back,
 * called from the PrintMessageBox handler or on failure. The chart section builds the ChartDesign
 * tabs, keeps their groups' state in step with worksheet, chart and shape events, and sends chart
 * commands either to OnChartUndoAction or to DispatchChartAction.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    #region using
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design.Serialization;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing.Design;
    using System.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Xml;
    using System.Reflection;
    using System.Drawing.Printing;
    using System.Globalization;
    using C1.Win.Ribbon;
    using FarPoint.Win;
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Chart;
    using GrapeCity.Common;
    using FarPoint.Win.Spread.Model;
    using System.ComponentModel.Design;
    using System.Resources;
    using FarPoint.Excel;
    using GrapeCity.Spreadsheet.Charts;
    using GrapeCity.Spreadsheet;
    #endregion
    /// <summary>
    /// Define a ribbon bar.
    /// </summary>
    public partial class RibbonBar : Control, IC1RibbonHolder
    {
#region Save/Open

        /// <summary>
        /// Returns false when the dialog is cancelled or saving throws, and true otherwise,
        /// including when a write fails and a message box reports it, or when the user declines an
        /// XML save without extension. When userChosePath is false and a current path exists, no
        /// dialog is shown and the file is written straight to currentFilePath using the stored
        /// saveFlags; with no current path the dialog is forced.
        /// </summary>
        private bool ShowSaveAsDialog(bool userChosePath)
        {
            // Ends an active cell edit first so the value being typed is committed before the
            // workbook is written.
            if (spreadControl.EditMode)
            {
                spreadControl.StopCellEditing();
            }

            // Ends shape editing too, but only under the enhanced shape engine and only when there
            // is an active worksheet, so the shape being edited is saved in its current state.
            if (spreadControl.Features.EnhancedShapeEngine && ActiveWorksheet != null)
            {
                ActiveWorksheet.Drawing.StopEditingShape();
            }
            // Get resource string (excel, xml files)
            ResourceManager resources = GetResourceManager();

            SaveFlagsFileDialog sf = new SaveFlagsFileDialog();

            // The flags dialog wraps a standard SaveFileDialog; filter and file name are set on
            // the inner instance, while ShowDialog and SelectedFlags are used on the wrapper.
            System.Windows.Forms.SaveFileDialog saveFileDialog = (System.Windows.Forms.SaveFileDialog)sf.Instance;
            //Set filter for file extension and default file extension 
            saveFileDialog.Filter = resources.GetString("sf.Filter_1");

            saveFileDialog.FilterIndex = 0;
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.DefaultExt = "xml";
            // A known current path pre-fills the name, and its extension preselects the filter:
            // .xls gives index 2 and .xlsx gives index 3, the same indexes tested below when an
            // extension is appended. With no current path the dialog must be shown, so
            // userChosePath is forced true.
            if(currentFilePath != null)
            {
                saveFileDialog.FileName = currentFilePath;
                // A .xlsx name does not end with .xls, so at most one of these two branches
                // changes the index.
                if (currentFilePath.EndsWith(".xls"))
                {
                    saveFileDialog.FilterIndex = 2;
                }
                if (currentFilePath.EndsWith(".xlsx"))
                {
                    saveFileDialog.FilterIndex = 3;
                }
            }
            else
                userChosePath = true;

            if (userChosePath)
            {
                if (currentFilePath != null)
                {
                    // Inserts the copy prefix after the last backslash: for C:\docs\Book.xlsx the
                    // backslash is at index 7, so the text goes in at 8, giving C:\docs\Copy of
                    // Book.xlsx; a name with no backslash gives -1 + 1 = 0 and the prefix goes at
                    // the start.
                    saveFileDialog.FileName = saveFileDialog.FileName.Insert(
                            saveFileDialog.FileName.LastIndexOf("\\") + 1, "Copy of ");
                }
                // Activates the owning form and passes it as the dialog owner, so the dialog opens
                // modal to that form.
                var parentForm = FindForm();
                parentForm.Activate();
                // The wrapper's SelectedFlags from this dialog supply the Excel save flags below
                // whenever the user chose the path.
                DialogResult saveDialogResult = sf.ShowDialog(parentForm);

                // Cancelling leaves currentFilePath, saveFlags and the workbook unchanged.
                if (saveDialogResult != DialogResult.OK)
                {
                    sf.Dispose();
                    return false;
                }
            }


            // Backup active sheet, because it is changed due saving procedure
            int activeSheetIndex = spreadControl.ActiveSheetIndex;


            // Every exit from here runs the finally block, which restores the active sheet,
            // disposes the dialog and rebinds Tab and Shift+Tab; an exception shows its message
            // and returns false.
            try
            {
                // Save file
                if (saveFileDialog.FileName != null && saveFileDialog.FileName.Length > 0)
                {
                    // The inner dialog's FilterIndex is 1-based, and each check appends its own
                    // extension: 1 for .xml, 2 for .xls, 3 for .xlsx, 4 for .pdf. Comparison uses
                    // the invariant lowercase name, so Book.XML already counts as ending in .xml
                    // and is left as is.
                    if (saveFileDialog.FilterIndex == 1 && !saveFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xml"))
                    {
                        // xml files selected (append default .xml extension)
                        saveFileDialog.FileName = saveFileDialog.FileName + ".xml";
                    }
                    if (saveFileDialog.FilterIndex == 2 && !saveFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xls"))
                    {
                        // excel2003 selected
                        saveFileDialog.FileName = saveFileDialog.FileName + ".xls";
                    }
                    if (saveFileDialog.FilterIndex == 3 && !saveFileDialog.FileName.ToLower( CultureInfo.InvariantCulture ).EndsWith( ".xlsx" ) )
                    {
                        // excel2007 selected
                        saveFileDialog.FileName = saveFileDialog.FileName + ".xlsx";
                    }
                    if (saveFileDialog.FilterIndex == 4 && !saveFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".pdf"))
                    {
                        // pdf selected
                        saveFileDialog.FileName = saveFileDialog.FileName + ".pdf";
                    }

                    // Passes the final name, with any appended extension, to commandHost before
                    // any format branch runs, so this happens even if the write below fails.
                    commandHost.Add(saveFileDialog.FileName);
                    // save as Excel?
                    if (saveFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xls"))
                    {
                        // The wait cursor covers only the Excel write and is reset after it,
                        // whether SaveExcel succeeded or not.
                        Cursor.Current = Cursors.WaitCursor;

                        // A freshly chosen path takes the flags ticked in the dialog. On a direct
                        // save to the current path, previously stored flags are kept only if the
                        // user confirms; answering anything but Yes clears them to zero.
                        if (userChosePath)
                        {
                            // just chosen path and save as excel 2003 - do not ask about saving style flags
                            saveFlags = sf.SelectedFlags;
                        }
                        else if (saveFlags != 0)
                        {
                            // excel2003 - check saving style flags and message if we will lose them
                            string sflagscontents = string.Empty;
                            // Builds a comma-separated list of the set flags and counts them to
                            // pick the message text. NoFlagsSet and UseOOXMLFormat are left out.
                            // For example, two set flags A and B first give "A, B, ", which the
                            // trims below reduce to "A, B" with flagscount 2.
                            int flagscount = 0;
                            foreach (FarPoint.Excel.ExcelSaveFlags sflag in Enum.GetValues(typeof(FarPoint.Excel.ExcelSaveFlags)))
                            {
                                switch (sflag)
                                {
                                    case FarPoint.Excel.ExcelSaveFlags.NoFlagsSet:
                                    case FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat:
                                        // skip these ones
                                        break;
                                    default:
                                        // A non-zero AND means at least one bit of this enum
                                        // member is present in the stored flags.
                                        if ((sflag & saveFlags) != 0)
                                        {
                                            sflagscontents += sflag.ToString() + ", ";
                                            flagscount++;
                                        }
                                        break;
                                }
                            }
                            // The first TrimEnd removes the trailing space, the second the
                            // trailing comma.
                            sflagscontents = Convert.ToString(sflagscontents.TrimEnd().TrimEnd(",".ToCharArray()));
                            // A count above 1 takes the ConfirmSaveFlags2 text; a count of 1 or 0
                            // takes ConfirmSaveFlags3.
                            string plural = Convert.ToString(flagscount > 1 ? resources.GetString("ConfirmSaveFlags2") : resources.GetString("ConfirmSaveFlags3"));

                            if (MessageBox.Show(
                                    resources.GetString("ConfirmSaveFlags")
                                    + sflagscontents + " " + plural + Environment.NewLine + resources.GetString("ConfirmSaveFlags1"),
                                    resources.GetString("ConfirmSaveFlagsCaption"),
                                    MessageBoxButtons.YesNo) != DialogResult.Yes)
                                saveFlags = 0;
                        }
                        // Excel2003 Quick save
                        if (!(spreadControl.SaveExcel(saveFileDialog.FileName, saveFlags)))
                        {
                            // A failed write clears the stored flags, and currentFilePath and the
                            // workbook path keep their old values.
                            saveFlags = 0;
                            MessageBox.Show(resources.GetString("SaveFileError"), Spread.MessageBoxCaption);
                        }
                        else
                        {
                            // Only a successful write moves the workbook's Path and Name and
                            // currentFilePath to the new file, which later direct saves reuse.
                            UpdateWorkbookPath(saveFileDialog.FileName);
                            currentFilePath = saveFileDialog.FileName;
                        }

                        Cursor.Current = Cursors.Default;
                        // Restore active sheet after saving to Excel
                        spreadControl.ActiveSheetIndex = activeSheetIndex;
                    }
                    // save as excel 2007+
                    else if (saveFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xlsx"))
                    {
                        Cursor.Current = Cursors.WaitCursor;

                        // Mirrors the .xls branch, but UseOOXMLFormat is always ORed into the
                        // flags passed to SaveExcel; declining the confirmation leaves only that
                        // bit set.
                        if (userChosePath)
                        {
                            // just chosen path and save as excel 2007 - do not ask about saving style flags
                            saveFlags = sf.SelectedFlags | ExcelSaveFlags.UseOOXMLFormat;
                        }
                        else
                        {
                            if (saveFlags != 0)
                            {
                                // excel2007 - check saving style flags and message if we will lose them
                                string sflagscontents = string.Empty;
                                int flagscount = 0;
                                foreach (FarPoint.Excel.ExcelSaveFlags sflag in Enum.GetValues(typeof(FarPoint.Excel.ExcelSaveFlags)))
                                {
                                    switch (sflag)
                                    {
                                        case FarPoint.Excel.ExcelSaveFlags.NoFlagsSet:
                                        case FarPoint.Excel.ExcelSaveFlags.UseOOXMLFormat:
                                            // skip these ones
                                            break;
                                        default:
                                            if ((sflag & saveFlags) != 0)
                                            {
                                                sflagscontents += sflag.ToString() + ", ";
                                                flagscount++;
                                            }
                                            break;
                                    }
                                }
                                sflagscontents = Convert.ToString(sflagscontents.TrimEnd().TrimEnd(",".ToCharArray()));
                                string plural = Convert.ToString(flagscount > 1 ? resources.GetString("ConfirmSaveFlags2") : resources.GetString("ConfirmSaveFlags3"));

                                sflagscontents = Convert.ToString(sflagscontents.TrimEnd().TrimEnd(",".ToCharArray()));
                                if (MessageBox.Show(
                                        resources.GetString("ConfirmSaveFlags")
                                        + sflagscontents + " " + plural + Environment.NewLine + resources.GetString("ConfirmSaveFlags1"),
                                        resources.GetString("ConfirmSaveFlagsCaption"),
                                        MessageBoxButtons.YesNo) != DialogResult.Yes)
                                    saveFlags = ExcelSaveFlags.UseOOXMLFormat;
                            }
                            // Applied after the confirmation, so a direct save to .xlsx passes
                            // UseOOXMLFormat even when no other flags were stored.
                            saveFlags |= ExcelSaveFlags.UseOOXMLFormat;
                        }
                        if (!(spreadControl.SaveExcel(saveFileDialog.FileName, saveFlags)))
                        {
                            // A failure clears every flag, UseOOXMLFormat included; the next .xlsx
                            // save ORs it back in.
                            saveFlags = 0;
                            MessageBox.Show(resources.GetString("SaveFileError"), Spread.MessageBoxCaption);
                        }
                        else
                        {
                            UpdateWorkbookPath(saveFileDialog.FileName);
                            currentFilePath = saveFileDialog.FileName;
                        }

                        Cursor.Current = Cursors.Default;
                        // Restore active sheet after saving to Excel
                        spreadControl.ActiveSheetIndex = activeSheetIndex;
                    }
                    else if (saveFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".pdf"))
                    {
                        // With the legacy Style behavior on, or with BorderCollapse not Enhanced,
                        // the PDF is produced through the SaveAs command; the workbook-level
                        // exporter is tried only otherwise.
                        if ((this.spreadControl.LegacyBehaviors & LegacyBehaviors.Style) != 0
                            || this.spreadControl.BorderCollapse != BorderCollapse.Enhanced) 
                            {
                                InvokeCommandExecuting("SaveAs", saveFileDialog.FileName);
                            }
                        else
                        {
                            // Assemblies loaded by full display name before the workbook PDF
                            // export is attempted; if any fails to load, the SaveAs command is
                            // used instead.
                            List<string> refs = new List<string> {
                                "BouncyCastle.Cryptography, Version=2.0.0.0, Culture=neutral, PublicKeyToken=072edcf4a5328938",
                                "System.Runtime.CompilerServices.Unsafe, Version=6.0.1.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
                                "System.Buffers, Version=4.0.4.0, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51",
                                "System.Memory, Version=4.0.2.0, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51",
                                "System.Numerics.Vectors, Version=4.1.5.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a",
                                "System.ValueTuple, Version=4.0.3.0, Culture=neutral, PublicKeyToken=cc7b13ffcd2ddd51"
                            };
                            bool success = true;
                            // Stops at the first assembly that fails; any exception from
                            // Assembly.Load counts as failure.
                            for (int i = 0, l = refs.Count; i < l; i++)
                            {
                                try
                                {
                                    Assembly.Load(refs[i]);
                                }
                                catch
                                {
                                    success = false;
                                    break;
                                }
                            }
                            if (!success)
                            {
                                InvokeCommandExecuting("SaveAs", saveFileDialog.FileName);
                            }
                            else
                            {
                                // Exports through the IWorkbook view with PDF/A-3b conformance,
                                // print areas honored and document properties included.
                                IWorkbook xBook = this.spreadControl.AsWorkbook();
                                var xPdfExportContext = new GrapeCity.Spreadsheet.IO.Pdf.PdfExportContext();
                                xPdfExportContext.ConformanceLevel = GrapeCity.Spreadsheet.IO.Pdf.PdfAConformanceLevel.PdfA3b;

                                // Only the workbook's selected sheets are exported, so selecting
                                // several sheets produces a PDF that covers all of them.
                                xPdfExportContext.ExportedSheets = xBook.SelectedSheets;
                                xPdfExportContext.IgnorePrintAreas = false;
                                xPdfExportContext.IncludeDocProperties = true;
                                // The PDF export prints the context's selected sheets. Neither
                                // currentFilePath nor the workbook path is updated for PDF output.
                                xBook.SaveAs(saveFileDialog.FileName, GrapeCity.Spreadsheet.IO.FileFormat.PDF, null, xPdfExportContext);
                            }
                        }
                    }
                    else // Save as XML
                    {
                        // Reached for any final name not ending in .xls, .xlsx or .pdf. Filter 1
                        // has already appended .xml, so the question appears only for other
                        // indexes. Answering No, the default button, abandons the save but still
                        // returns true.
                        if (!saveFileDialog.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xml") &&
                            MessageBox.Show(resources.GetString("SaveXMLNoExtension"), 
                            Spread.MessageBoxCaption, 
                            MessageBoxButtons.YesNo, 
                            MessageBoxIcon.Question, 
                            MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            sf.Dispose();
                            return true;
                        }

                        Cursor.Current = Cursors.WaitCursor;
                        // As in the Excel branches, a failed Save keeps the old path and a
                        // successful one records the new path.
                        if (!(spreadControl.Save(saveFileDialog.FileName, false)))
                        {
                            MessageBox.Show(resources.GetString("SaveFileError"), Spread.MessageBoxCaption);
                        }
                        else
                        {
                            UpdateWorkbookPath(saveFileDialog.FileName);
                            currentFilePath = saveFileDialog.FileName;
                        }

                        Cursor.Current = Cursors.Default;

                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from a write, the PDF export or the extension handling
                // above, shows its message and returns false; the finally block still runs.
                MessageBox.Show(ex.Message);
                sf.Dispose();
                return false;
            }
            finally
            {
                // restore active sheet index
                spreadControl.ActiveSheetIndex = activeSheetIndex;
                
                sf.Dispose();
                // After every save attempt, Tab and Shift+Tab are mapped to no action in the
                // normal-mode WhenAncestorOfFocused input map, so those keys do nothing in the
                // control once this method has run.
                InputMap imap =  spreadControl.GetInputMap(InputMapMode.WhenAncestorOfFocused, OperationMode.Normal);
                imap.Put(new Keystroke(Keys.Tab, Keys.None, false), SpreadActions.None);
                imap.Put(new Keystroke(Keys.Tab, Keys.Shift, false), SpreadActions.None);
            }
            return true;
        }



        /// <summary>
        /// Splits the full file name into the workbook's Path and Name: C:\docs\Book.xlsx gives
        /// Path C:\docs and Name Book.xlsx. Workbook must be a Workbook instance or the cast
        /// throws.
        /// </summary>
        private void UpdateWorkbookPath(string fileName)
        {
            var book = (Workbook)Workbook;
            book.Path = System.IO.Path.GetDirectoryName(fileName);
            book.Name = System.IO.Path.GetFileName(fileName);
        }

        /// <summary>
        /// Stores the sheet's current Preview value in isLayoutSuspended before printing so
        /// RestorePrintSettings can write it back. Returns false without printing when there is no
        /// active sheet.
        /// </summary>
        private bool PrintActiveSheet(BuiltInCommands cmd, object args)
        {
            var sheet = spreadControl.ActiveSheet;
            if (sheet != null)
            {
                isLayoutSuspended = sheet.PrintInfo.Preview;
                spreadControl.PrintSheet(spreadControl.ActiveSheetIndex, false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the active sheet's printing to a PDF file the user picks. The sheet's PdfFileName,
        /// PrintToPdf and Preview values are first stored in commandName, isDesignMode and
        /// isLayoutSuspended, and hasPendingUpdate is set. Returns true once PrintSheet returns,
        /// and false on cancel, on a missing sheet or after a print exception.
        /// </summary>
        private bool PrintToPdfFile(BuiltInCommands cmd, object args)
        {
            var sheet = spreadControl.ActiveSheet;

            if (sheet != null)
            {
                System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
                var resources = GetResourceManager();
                saveFileDialog.Filter = resources.GetString("DesignerMain.menuFile_PrintPDF_Click.Filter");

                if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
                {
                    this.commandName = sheet.PrintInfo.PdfFileName;
                    this.isDesignMode = sheet.PrintInfo.PrintToPdf;
                    isLayoutSuspended = sheet.PrintInfo.Preview;

                    sheet.PrintInfo.PdfFileName = saveFileDialog.FileName;
                    sheet.PrintInfo.PrintToPdf = true;
                    // hasPendingUpdate tells RestorePrintSettings that the PDF settings were
                    // overridden; when Preview is on it makes that method return early, leaving
                    // the finally block below to put them back.
                    this.hasPendingUpdate = true;
                    try
                    {
                        // Only the PrintMessageBox handler is attached here; the control's Error
                        // event is not hooked for PDF printing.
                        SubscribePrintEvents(false);
                        spreadControl.PrintSheet(spreadControl.ActiveSheetIndex);
                        return true;
                    }
                    catch (Exception)
                    {
                        // On failure the stored settings are restored and the PrintMessageBox
                        // handler is removed before the error message is shown.
                        RestorePrintSettings();
                        MessageBox.Show(resources.GetString("ExportPDFError"), spreadControl.MessageBoxCaption, MessageBoxButtons.OK);
                    }
                    finally
                    {
                        // With Preview on, RestorePrintSettings leaves the PDF settings alone, so
                        // they are put back here right after PrintSheet returns, and
                        // hasPendingUpdate is cleared.
                        if (sheet.PrintInfo.Preview)
                        {
                            sheet.PrintInfo.PdfFileName = this.commandName;
                            sheet.PrintInfo.PrintToPdf = this.isDesignMode;
                            this.hasPendingUpdate = false;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shows print preview for the active sheet. If a preview is already visible it is brought
        /// to the front and the method returns false. Otherwise both print handlers are attached,
        /// Preview is forced on, and the print runs; the handlers are removed in finally even if
        /// printing throws.
        /// </summary>
        private bool ShowPrintPreview(BuiltInCommands cmd, object args)
        {
            RalraNo spread = spreadControl;
            SheetView sheetView = spread.ActiveSheet;
            if (sheetView != null)
            {
                if (spread.EditMode)
                {
                    spread.StopCellEditing();
                }
                // Shape editing is committed under the enhanced shape engine before the preview is
                // built.
                if (spread.Features.EnhancedShapeEngine)
                {
                    ActiveWorksheet.Drawing.StopEditingShape();
                }
                PrintPreviewDialog dialog = spread.GetPrintPreview();
                bool show = false;

                if (dialog != null)
                {
                    if (dialog.Visible)
                    {
                        dialog.BringToFront();
                        show = false;
                    }
                    else
                    {
                        show = true;
                    }

                }
                else
                {
                    show = true;
                }
                // A new preview is built only when none is visible and the workbook has at least
                // one sheet.
                if (show && spread.Sheets.Count > 0)
                {
                    // Stores Preview, PdfFileName and PrintToPdf before Preview is forced on, so
                    // RestorePrintSettings can put the original values back when a PrintMessageBox
                    // event arrives with BeginPrinting false.
                    isLayoutSuspended = sheetView.PrintInfo.Preview;

                    commandName = sheetView.PrintInfo.PdfFileName;
                    isDesignMode = sheetView.PrintInfo.PrintToPdf;

                    SubscribePrintEvents(true);
                    sheetView.PrintInfo.Preview = true;
                    var sheets = spread.AsWorkbook().SelectedSheets;
                    // A null selection counts as zero sheets and takes the single-sheet path; more
                    // than one selected sheet prints with index -1 and the workbook print area.
                    int sheetsCount = sheets == null ? 0 : sheets.Count;
                    try
                    {
                        if (sheetsCount > 1)
                        {
                            spread.PrintSheet(-1, true, PrintArea.WorkbookPrintArea);
                        }
                        else
                        {
                            spread.PrintSheet(spread.ActiveSheetIndex);
                        }
                    }
                    finally
                    {
                        UnsubscribePrintEvents(true);
                    }
                    return true;
                }

            }
            return false;
        }
        /// <summary>
        /// The error flag also hooks the control's Error event. Print-to-PDF passes false and
        /// preview passes true. The Error handler is removed only by an unsubscribe call that
        /// passes true, as the preview command's finally block does.
        /// </summary>
        private void SubscribePrintEvents(bool error)
        {
            spreadControl.PrintMessageBox += OnPrintMessageBox;
            if (error) spreadControl.Error += OnSpreadError;
        }
        private void UnsubscribePrintEvents(bool error)
        {
            spreadControl.PrintMessageBox -= OnPrintMessageBox;
            if (error) spreadControl.Error -= OnSpreadError;
        }
        /// <summary>
        /// For every error except OutOfMemoryException, shows the error text and sets Cancel;
        /// out-of-memory errors are left to the control.
        /// </summary>
        private void OnSpreadError(object sender, ErrorEventArgs e)
        {
            if (!(e.Exception is OutOfMemoryException))
            {
                MessageBox.Show(e.ErrorMessage, spreadControl.MessageBoxCaption, MessageBoxButtons.OK);
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Any PrintMessageBox event with BeginPrinting false triggers the restore; events with
        /// BeginPrinting true are ignored.
        /// </summary>
        private void OnPrintMessageBox(object sender, PrintMessageBoxEventArgs e)
        {
            if (!e.BeginPrinting)
                RestorePrintSettings();
        }

        /// <summary>
        /// Writes back the settings stored by the print commands, and always restores Preview. When
        /// hasPendingUpdate is set and the restored Preview is off, the flag is cleared and the PDF
        /// settings are restored too; when Preview is on it returns early. Example: print-to-PDF
        /// from a sheet whose Preview was false restores PrintToPdf and PdfFileName here.
        /// </summary>
        private void RestorePrintSettings()
        {
            // Removes only the PrintMessageBox handler; the Error handler hooked by preview is
            // removed by that command's finally block.
            UnsubscribePrintEvents(false);
            spreadControl.ActiveSheet.PrintInfo.Preview = isLayoutSuspended;
            if (hasPendingUpdate)
            {
                if (!spreadControl.ActiveSheet.PrintInfo.Preview)
                {
                    //printing
                    hasPendingUpdate = false;
                }
                else
                {
                    return;
                }
            }
            spreadControl.ActiveSheet.PrintInfo.PrintToPdf = isDesignMode;
            spreadControl.ActiveSheet.PrintInfo.PdfFileName = commandName;
        }
        /// <summary>
        /// Returns true only when the properties form closes with OK.
        /// </summary>
        private bool ShowDocumentProperties(BuiltInCommands cmd, object args)
        {
            IWorkbook workbook = spreadControl.AsWorkbook();
            DocumentPropertiesForm dp = new DocumentPropertiesForm(workbook);
            return dp.ShowDialog(this) == DialogResult.OK;
        }
       /// <summary>
       /// Always returns true; the dialog is disposed after the modal call returns.
       /// </summary>
       private bool ShowAboutDialog(BuiltInCommands cmd, object args)
        {
            ResourceManager resources = GetResourceManager();
            AboutDialog ab = new AboutDialog(null, "GrapeCity Spread for Windows Forms " + spreadControl.ProductVersion + resources.GetString("DesignerMain"), "", String.Empty);
            ab.ShowDialog(this);
            ab.Dispose();
            return true;
        }

        #endregion

        #region Chart
        /// <summary>
        /// Builds the ChartDesign tab from its Data, Type, Location, Arrange and Properties groups,
        /// then applies resource text, using a fresh resource manager when storage is null.
        /// AutoSizeComboLabels runs after the resources are applied, so it sizes the Properties
        /// labels from the applied text.
        /// </summary>
        private RibbonTab CreateChartDesignTab(RibbonResourceManager storage)
        {
            RibbonTab ribbonTab = new RibbonTab(RibbonTabType.ChartDesign, "ChartDesign");
            AddDataGroup(ribbonTab, storage);
            AddTypeGroup(ribbonTab, storage);
            AddLocationGroup(ribbonTab, storage);
            CreateArrangeGroup(ribbonTab, storage);
            CreatePropertiesGroup(ribbonTab, storage);
            if (storage == null)
                storage = CreateRibbonResources();
            storage.ApplyTabResources(ribbonTab.Core);
            AutoSizeComboLabels(ribbonTab.Groups["Properties"]);
            return ribbonTab;
        }

        /// <summary>
        /// Switch runs SwitchChartRowColumn and Select runs SelectChartData; UpdateDataGroup looks
        /// up the Switch button by this name to enable or disable it.
        /// </summary>
        private void AddDataGroup(RibbonTab ribbonTab, RibbonResourceManager storage)
        {
            RibbonGroup group = new RibbonGroup("Data");
            RibbonButton switchButton = new RibbonButton("Switch");
            switchButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.SwitchData);
            switchButton.CommandName = "SwitchChartRowColumn";
            group.Add(switchButton);
            RibbonButton selectButton = new RibbonButton("Select");
            selectButton.IsLarge = true;
            selectButton.CommandName = "SelectChartData";
            group.Add(selectButton);
            ribbonTab.Groups.Add(group);
        }

        /// <summary>
        /// Single large Change button bound to the ChangeChartType command.
        /// </summary>
        private void AddTypeGroup(RibbonTab ribbonTab, RibbonResourceManager storage)
        {
            RibbonGroup group = new RibbonGroup("Type");
            RibbonButton changeButton = new RibbonButton("Change");
            changeButton.IsLarge = true;
            changeButton.CommandName = "ChangeChartType";
            group.Add(changeButton);
            ribbonTab.Groups.Add(group);
        }

        /// <summary>
        /// Single large Move button bound to MoveChart; UpdateLocationGroup enables or disables the
        /// whole group.
        /// </summary>
        private void AddLocationGroup(RibbonTab ribbonTab, RibbonResourceManager storage)
        {
            RibbonGroup group = new RibbonGroup("Location");
            RibbonButton moveButton = new RibbonButton("Move");
            moveButton.IsLarge = true;
            moveButton.CommandName = "MoveChart";
            group.Add(moveButton);
            ribbonTab.Groups.Add(group);
        }

        /// <summary>
        /// Refreshes the chart design tab when the spreadsheet reports a state change. If that tab
        /// is not the selected one, it is only marked stale through InvalidateState. Otherwise
        /// IsUpdatingState is set during the update; the enhanced tab hands off to
        /// UpdateChartRibbonState, and the classic tab updates only the groups the event kind
        /// affects.
        /// </summary>
        private void OnStateChanged(GrapeCity.Spreadsheet.UI.StateEventArgs e)
        {
            // IsChartEnhanced picks which tab type is looked up; the container's Tag is cast to
            // the RibbonTab built by the tab factories.
            RibbonTabItem currentTab = this.FindTabContainer(IsChartEnhanced ? RibbonTabType.ChartDesignEnhanced : RibbonTabType.ChartDesign, true);
            if (!object.ReferenceEquals(currentTab, this.ribbonHost.SelectedTab))
            {
                ((RibbonTab)currentTab.Tag).InvalidateState();
                return;
            }

            //Start Update
            if (IsChartEnhanced)
            {
                IsUpdatingState = true;
                this.UpdateChartRibbonState(e, currentTab);
                IsUpdatingState = false;
            }
            else
            {
                IsUpdatingState = true;
                // The event type decides what refreshes. A worksheet selection event, only without
                // the enhanced shape engine, refreshes Arrange, Properties and Data. A chart data
                // event refreshes Data. A shape event refreshes Arrange and Properties, plus Data
                // when its data changed. RefreshAll refreshes those and Location. The first
                // matching type wins.
                GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs sheetEvent = e as GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs;
                GrapeCity.Spreadsheet.UI.ChartStateEventArgs chartEvent;
                GrapeCity.Spreadsheet.UI.ShapeStateEventArgs shapeEvent;
                if (sheetEvent != null)
                {
                    if (!this.spreadControl.Features.EnhancedShapeEngine && sheetEvent.Selection)
                    {
                        this.UpdateArrangeGroup(currentTab);
                        this.UpdatePropertiesGroup(currentTab);
                        this.UpdateDataGroup(currentTab);
                    }
                }
                else if ((chartEvent = e as GrapeCity.Spreadsheet.UI.ChartStateEventArgs) != null)
                {
                    if (chartEvent.Data)
                        this.UpdateDataGroup(currentTab);
                }
                else if ((shapeEvent = e as GrapeCity.Spreadsheet.UI.ShapeStateEventArgs) != null)
                {
                    if (shapeEvent.DataChanged)
                        UpdateDataGroup(currentTab);
                    UpdateArrangeGroup(currentTab);
                    UpdatePropertiesGroup(currentTab);
                }
                else if (e.RefreshAll)
                {
                    UpdateDataGroup(currentTab);
                    UpdateLocationGroup(currentTab);
                    UpdateArrangeGroup(currentTab);
                    UpdatePropertiesGroup(currentTab);
                }
                IsUpdatingState = false;
            }
        }
        /// <summary>
        /// Location is enabled on unprotected sheets, and on protected ones only when the
        /// ChartTabContextPopup legacy behavior is set; a tab without a Location group is skipped.
        /// </summary>
        private void UpdateLocationGroup(RibbonTabItem ribbonTab)
        {
            int groupIndex = ribbonTab.Groups.IndexOf("Location");
            if (groupIndex == -1)
                return;
            Worksheet sheet = this.ActiveWorksheet;
            ribbonTab.Groups[groupIndex].Enabled = sheet.ProtectionMode == ProtectionMode.None || (Spread.LegacyBehaviors & LegacyBehaviors.ChartTabContextPopup) != 0;
        }
        /// <summary>
        /// Switch is enabled only when the active SpreadChart has a non-empty DataFormula and
        /// reports CanSwitchRowColumn; with no active SpreadChart the button keeps its current
        /// state.
        /// </summary>
        private void UpdateDataGroup(RibbonTabItem ribbonTab)
        {
            int groupIndex = ribbonTab.Groups.IndexOf("Data");
            if (groupIndex == -1)
                return;
            var group = ribbonTab.Groups[groupIndex];
            SpreadChart chart = ActiveSpreadChart;
            if (chart != null)
                SetNamedItemEnabled(group.Items, "Switch", !string.IsNullOrEmpty(chart.DataFormula) && chart.CanSwitchRowColumn, null);
        }
        /// <summary>
        /// Finds the Arrange group by name and passes it to the two-argument overload; nothing
        /// happens if the tab has no such group.
        /// </summary>
        private void UpdateArrangeGroup(RibbonTabItem ribbonTab)
        {
            int groupIndex = ribbonTab.Groups.IndexOf("Arrange");
            if (groupIndex == -1)
                return;
            var group = ribbonTab.Groups[groupIndex];
            UpdateArrangeGroup(ribbonTab, group);
        }
        private void UpdatePropertiesGroup(RibbonTabItem ribbonTab)
        {
            int groupIndex = ribbonTab.Groups.IndexOf("Properties");
            if (groupIndex == -1)
                return;
            var group = ribbonTab.Groups[groupIndex];
            // The assignment both sets and tests visibility: the Properties group is shown only on
            // ordinary worksheets, and its shape properties are refreshed only then.
            if (group.Visible = ((ISheet)ActiveWorksheet).Type == WorksheetType.Worksheet)
                UpdateShapePropertiesGroup(ribbonTab, group);
        }

        /// <summary>
        /// True only for a ChartObject whose AssociatedObject is a SpreadChart; null and any other
        /// IChart give false.
        /// </summary>
        private bool IsSpreadChart(IChart chart)
        {
            ChartObject chartObject = chart as ChartObject;
            return chartObject != null && chartObject.AssociatedObject is SpreadChart;
        }

        /// <summary>
        /// Every chart command takes the same route: in a chart context whose active chart is not a
        /// SpreadChart, OnChartUndoAction handles it; otherwise DispatchChartAction acts on
        /// ActiveSpreadChart. The command always reports success.
        /// </summary>
        private bool ExecuteUndoChartAction(BuiltInCommands cmd, object args)
        {
            if (IsChartContext && !IsSpreadChart(Chart))
                OnChartUndoAction(SpreadChartUndoAction.ActionType.SwitchRowColumn);
            else
                DispatchChartAction(SpreadChartUndoAction.ActionType.SwitchRowColumn);
            return true;
        }

        private bool ShowSelectDataSource(BuiltInCommands cmd, object args)
        {
            if (IsChartContext && !IsSpreadChart(Chart))
                OnChartUndoAction(SpreadChartUndoAction.ActionType.SelectData);
            else
                DispatchChartAction(SpreadChartUndoAction.ActionType.SelectData);
            return true;
        }

        private bool ShowChangeChartType(BuiltInCommands cmd, object args)
        {
            if (IsChartContext && !IsSpreadChart(Chart))
                OnChartUndoAction(SpreadChartUndoAction.ActionType.ChangeChartType);
            else
                DispatchChartAction(SpreadChartUndoAction.ActionType.ChangeChartType);
            return true;
        }

        private bool ShowMoveChart(BuiltInCommands cmd, object args)
        {
            if (IsChartContext && !IsSpreadChart(Chart))
                OnChartUndoAction(SpreadChartUndoAction.ActionType.MoveChart);
            else
                DispatchChartAction(SpreadChartUndoAction.ActionType.MoveChart);
            return true;
        }

        /// <summary>
        /// Handles each chart action against ActiveSpreadChart; ChangeChartType is passed on to
        /// ChangeChartFromDialog with a null argument.
        /// </summary>
        private void DispatchChartAction(SpreadChartUndoAction.ActionType actionType)
        {
            SpreadChart chart = ActiveSpreadChart;
            switch (actionType)
            {
                case SpreadChartUndoAction.ActionType.SwitchRowColumn:
                    // The switch is handed to the root workbook's UndoManager rather than applied
                    // to the chart directly.
                    SpreadChartUndoAction action = new SpreadChartUndoAction(chart, actionType);
                    SpreadView rootView = spreadControl.GetRootWorkbook();
                    rootView.UndoManager.Perform(action);
                    break;
                case SpreadChartUndoAction.ActionType.SelectData:
                    ChartSelectDataSource selectDataSource = new ChartSelectDataSource(spreadControl, chart);
                    // The dialog's result is handled in OnSelectDataSourceClosed, which is
                    // attached before the dialog is shown.
                    selectDataSource.FormClosed += OnSelectDataSourceClosed;
                    ShowModelessDialog(selectDataSource);
                    break;
                case SpreadChartUndoAction.ActionType.ChangeChartType:
                    ChangeChartFromDialog(null);
                    break;
                case SpreadChartUndoAction.ActionType.MoveChart:
                    // A chart sheet is not moved while the workbook structure is protected; a
                    // warning is shown instead of the dialog.
                    if (((IWorkbook)Workbook).ProtectStructure && ((ISheet)ActiveWorksheet).Type == WorksheetType.Chart)
                    {
                        RibbonResourceManager resources = CreateRibbonResources();
                        MessageBox.Show(resources.GetString("Warning.CannotBeChanged"), spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        break;
                    }
                    // The using block disposes the MoveChart dialog once its modal ShowDialog
                    // returns.
                    using (MoveChart moveChart = new MoveChart(spreadControl, chart))
                    {
                        moveChart.ShowDialog(this);
                    }
                    break;
            }
        }

        /// <summary>
        /// Detaches itself so it runs once per dialog, refreshes the active SpreadChart only when
        /// the dialog closed with OK, and disposes the form in every case.
        /// </summary>
        private void OnSelectDataSourceClosed(object sender, FormClosedEventArgs e)
        {
            Form form = (Form)sender;
            form.FormClosed -= OnSelectDataSourceClosed;
            if (form.DialogResult == DialogResult.OK)
            {
                SpreadChart chart = ActiveSpreadChart;
                if (chart != null)
                    chart.Refresh(true);
            }
            form.Dispose();
        }

        /// <summary>
        /// The workbook view's active chart; the command handlers test it with IsSpreadChart to
        /// pick their route.
        /// </summary>
        private IChart Chart
        {
            get
            {
                return Spread.AsWorkbook().ActiveChart;
            }
        }
        /// <summary>
        /// Enhanced variant of the chart design tab, built from layout, style and data groups. It
        /// reuses the ChartDesign name, and OnStateChanged picks between the two tab types by
        /// IsChartEnhanced. Unlike the classic tab, no combo labels are auto-sized here.
        /// </summary>
        private RibbonTab CreateChartDesignEnhancedTab(RibbonResourceManager storage)
        {
            RibbonTab ribbonTab = new RibbonTab(RibbonTabType.ChartDesignEnhanced, "ChartDesign");
            AddChartLayoutsGroup(ribbonTab, storage);
            AddChartStylesGroup(ribbonTab, storage);
            AddEnhancedChartDataGroup(ribbonTab, storage);
            if (storage == null)
                storage = CreateRibbonResources();
            storage.ApplyTabResources(ribbonTab.Core);
            return ribbonTab;
        }
        #endregion
 



    }

}
