/*
 * Provides design-time behaviour for a SheetView component on a designer surface. Initialize
 * subscribes to the host's component-change service. When the sheet is renamed, the user is
 * offered a rename of the sheet's charts using the sheet's site name as a prefix, either right
 * away or once the enclosing transaction closes. Removing the component bound as DataSource clears
 * that binding. Verbs builds the context commands from the workbook's legacy-design flag, and the
 * verb handlers open editors or dialogs, wrapping edits in
 * RaiseComponentChanging/RaiseComponentChanged so the designer records them. Dispose destroys the
 * chart components and then unhooks the change-service handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Chart;
using FarPoint.Win.Spread.Design;
using FarPoint.Win.Spread.Model;

using GrapeCity.Spreadsheet;
using Microsoft.DotNet.DesignTools.Designers;
using Microsoft.DotNet.DesignTools.Undo;
using GrapeCity.Win.Spread.Design.Surface.Core;
using Description = FarPoint.Win.Spread.DesignTime.Description;
using UndoEngine = Microsoft.DotNet.DesignTools.Undo.UndoEngine;

namespace GrapeCity.Win.Spread.Design.Surface.Core {
    [System.Reflection.ObfuscationAttribute(Exclude = true)]
    class SheetViewDesigner : Microsoft.DotNet.DesignTools.Designers.ComponentDesigner {
        #region [Values]
        /// <summary>
        /// Kept so that Dispose can detach the same handlers Initialize attached; it stays null
        /// when no host or service was available.
        /// </summary>
        IComponentChangeService changeNotificationService;
        /// <summary>
        /// Set by OnApplied when the cells editor applies changes; OnEditCells reads it so that a
        /// dialog closed with Cancel after an Apply still commits its transaction.
        /// </summary>
        bool applied = false;
        #endregion
        #region [Properties]
        /// <summary>
        /// Returns the sheet's charts as its associated components, except when a method named
        /// DoBeginDrag is anywhere on the current call stack, where the base result is returned
        /// instead.
        /// </summary>
        public override IReadOnlyCollection<IComponent> AssociatedComponents {
            get { 
                var st = new System.Diagnostics.StackTrace();
                // Every frame is inspected and matched by method name only, so the cost grows with
                // stack depth and any method with that name triggers the base result.
                for (int i = 0; i < st.FrameCount; i++) {
                    var sf = new System.Diagnostics.StackFrame(i);
                    var method = sf.GetMethod();
                    if (method.Name.Equals("DoBeginDrag")) {
                        return base.AssociatedComponents;
                    }
                }
                return ((SheetView)Component).Charts; 
            }
        }
        #endregion
        #region [ComponentDesigner members and overrides]
        /// <summary>
        /// If there is no designer host or no change service, no handlers are attached, and renames
        /// and removals go untracked.
        /// </summary>
        public override void Initialize(IComponent component) {
            base.Initialize(component);
            IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
            if (host != null) {
                changeNotificationService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
                if (changeNotificationService != null) {
                    changeNotificationService.ComponentRemoved += new ComponentEventHandler(this.OnComponentRemoved);
                    changeNotificationService.ComponentRename += new ComponentRenameEventHandler(this.OnComponentRenamed);
                }
            }
        }
        /// <summary>
        /// Reacts only to renames of this sheet. Inside a transaction the chart rename is deferred
        /// until the transaction closes, except for a transaction described as "RenameSheetViews",
        /// where nothing is done. Outside a transaction it runs immediately with a null sender.
        /// </summary>
        private void OnComponentRenamed(object sender, ComponentRenameEventArgs e) {
            if (e.Component == Component) {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                if (host != null && host.InTransaction) {
                    if (host.TransactionDescription != "RenameSheetViews") {
                        host.TransactionClosed += host_TransactionClosed;
                    }
                }
                else {
                    host_TransactionClosed(null, null);
                }
            }
        }

        /// <summary>
        /// The host comes from the sender, so it is null on the direct call from
        /// OnComponentRenamed. When it is present the handler removes itself, so each deferred
        /// rename runs once.
        /// </summary>
        private void host_TransactionClosed(object sender, DesignerTransactionCloseEventArgs e) {
            var host = sender as IDesignerHost;
            if (host != null) {
                host.TransactionClosed -= host_TransactionClosed;
            }
            var sheetView = (SheetView)Component;
            if (sheetView == null || sheetView.Charts.Count == 0) { return; }
            var undo = (UndoEngine)GetService(typeof (UndoEngine));
            // Skipped while an undo is in progress, so replaying a rename does not prompt the user
            // again.
            if (undo != null && undo.UndoInProgress) { return; }
            // Only chooses the wording of the prompt: the context-menu variant is used if any
            // chart carries a SpreadChartContextMenuStrip.
            bool hasContextMenuStrips = false;
            foreach (SpreadChart chart in sheetView.Charts) {
                if(chart.ContextMenuStrip is SpreadChartContextMenuStrip) {
                    hasContextMenuStrips = true;
                    break;
                }
            }
            string message = hasContextMenuStrips ? Description.SheetViewDesigner_QueryRenameChartsContextMenuStrips : Description.SheetViewDesigner_QueryRenameCharts;
            string title = Description.SheetViewDesigner_RenameCharts;
            // The prompt is suppressed while the host's current transaction is
            // "edit_ChartCollection". On the direct call the host is null, so the user is always
            // asked.
            if ((host == null || host.TransactionDescription != "edit_ChartCollection") && DialogResult.Yes == MessageBox.Show(message, title, MessageBoxButtons.YesNo)) {
                INameCreationService nameService = (INameCreationService)GetService(typeof(INameCreationService));
                // The sheet's site already holds its new name here, so a sheet renamed to "Sales"
                // with a chart named "Chart1" yields "Sales_Chart1".
                string prefix = ((Component)sheetView).Site.Name+"_";
                string newName;
                DesignerTransaction trans = null;
                if(host != null) {
                    // All chart renames share one "RenameSpreadCharts" transaction, so they are
                    // undone as a unit.
                    trans = host.CreateTransaction("RenameSpreadCharts");
                }
                foreach (SpreadChart chart in sheetView.Charts) {
                    if (chart.Site != null) {
                        var oldName = chart.Site.Name;
                        newName = prefix + chart.Name;
                        // If the name service rejects the prefixed name, a freshly generated
                        // SpreadChart name for the sheet's container is used instead. With no name
                        // service, the prefixed name is used unchecked.
                        if (nameService != null && !nameService.IsValidName(newName)) {
                            newName = nameService.CreateName(((Component)sheetView).Site.Container, typeof(SpreadChart));
                        }
                        // Site name and DesignName are set together so that they match.
                        chart.Site.Name = newName;
                        chart.DesignName = newName;
                        // The context menu is renamed only when SpreadChartDesigner allows it for
                        // the current undo engine; it is given the chart's previous site name.
                        if (SpreadChartDesigner.CanChangeContextMenuName(chart, (UndoEngine)GetService(typeof(UndoEngine)))) {
                            SpreadChartDesigner.ChangeContextMenuName(chart, oldName, nameService);
                        }
                    }
                }
                if (trans != null) {
                    trans.Commit();
                }
            }
        }

        /// <summary>
        /// Fires for every component removed from the container. Only the component currently bound
        /// as DataSource causes a change, so the sheet stops referencing a component that left the
        /// designer.
        /// </summary>
        private void OnComponentRemoved(object sender, ComponentEventArgs e) {
            SheetView sheetView = (SheetView) Component;
            if (e.Component == sheetView.DataSource) {
                sheetView.DataSource = null;
            }
        }

        protected override void Dispose(bool disposing) {
            SheetView sheetView = (SheetView) Component;
            if (disposing) {
                IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
                // Charts are copied into an array first, so the loop does not rely on the Charts
                // collection staying unchanged while components are destroyed.
                if (host != null && sheetView.Charts.Count > 0) {
                    var charts = new SpreadChart[sheetView.Charts.Count];
                    for (int i = 0, count = sheetView.Charts.Count; i < count; i++) {
                        charts[i] = sheetView.Charts[i];
                    }
                    // The previous flag value is saved and restored afterwards rather than reset
                    // to false.
                    var ignoreChartRemove = sheetView.IgnoreRemoveChartFromSheetView;
                    sheetView.IgnoreRemoveChartFromSheetView = true;
                    foreach (var chart in charts) {
                        host.DestroyComponent(chart);
                    }
                    
                    sheetView.IgnoreRemoveChartFromSheetView = ignoreChartRemove;
                }
            }
            if (disposing && changeNotificationService != null) {
                changeNotificationService.ComponentRemoved -= OnComponentRemoved;
                changeNotificationService.ComponentRename -= OnComponentRenamed;
            }
            GC.SuppressFinalize(this);
            base.Dispose(disposing);
        }
        #endregion

        #region [Verbs]
        /// <summary>
        /// Rebuilt on every read. When RalraNo is non-null and its LegacyBehaviors lacks
        /// SpreadLegacyDesign, the chart verb is dropped, and the skin verb is also dropped if the
        /// worksheet named by SheetName has type Spread. For example, a legacy workbook gets Reset,
        /// Skin Editor and Chart, while a non-legacy Spread-type sheet gets only Reset.
        /// </summary>
        public override DesignerVerbCollection Verbs {
            get {
                DesignerVerbCollection dvc = new DesignerVerbCollection();

                bool showClassicVerbs = true;
                bool showChartVerb = true;
                bool hideSpreadSkinVerb = false;

                bool isInheritedComponent = DesignerUtilities.IsInherited(Component);

                SheetView sheetView;
                sheetView = Component as SheetView;
                if (sheetView != null) {
                    var spread = sheetView.RalraNo;
                    if(spread != null && (spread.LegacyBehaviors & LegacyBehaviors.SpreadLegacyDesign) == 0) {
                        showClassicVerbs = false;
                        showChartVerb = false;
                        hideSpreadSkinVerb = (spread.AsWorkbook().Sheets[sheetView.SheetName].Type == WorksheetType.Spread);
                    }
                }


                // Reset is offered only for components that are not inherited.
                if (!isInheritedComponent) {
                    string nameReset = Description.SheetViewDesigner_Reset;
                    dvc.Add(new DesignerVerb(nameReset, OnResetSheet));
                }

                // spread skin editor
                if (!hideSpreadSkinVerb) {
                    string name = Description.SheetViewDesigner_SheetSkinEditor;
                    dvc.Add(new DesignerVerb(name, OnSheetSkins));
                }


                if (showChartVerb) {
                    string nameChart = Description.SheetViewDesigner_EditChart;
                    dvc.Add(new DesignerVerb(nameChart, OnCharts));
                }

                return dvc;
            }
        }
        #endregion

        #region [Verbs Events]
        /// <summary>
        /// Returns without action when the component is not a SheetView or no IUIService is
        /// available; otherwise it opens the base designer's property editor for the Charts
        /// property.
        /// </summary>
        private void OnCharts(object sender, EventArgs e) {
            if (Component == null || !(Component is SheetView)) { return; }
            IUIService ius = (IUIService)GetService(typeof(IUIService));
            if (ius == null) {return;}
            var sheetView = (SheetView)Component;
            var dh = (IDesignerHost)GetService(typeof (IDesignerHost));
            DesignerTransaction dt = null;
            var result = DialogResult.Cancel;
            base.InvokePropertyEditor("Charts");
        }

        /// <summary>
        /// Shows CellsEditorForm modally inside a transaction named "EditCells_" plus the sheet's
        /// site name. While the form is open, its Applying and Applied events raise the change
        /// notifications.
        /// </summary>
        private void OnEditCells(object sender, EventArgs e) {
            var sheetView = ((SheetView)Component);
            var ius = (IUIService)GetService(typeof(IUIService));
            var dh = (IDesignerHost) GetService(typeof (IDesignerHost));
            DesignerTransaction dt = null;
            var result = DialogResult.Cancel;
            if (sheetView == null || ius == null) { return; }
            
            CellsEditorForm cellsEditorForm;
            
            try {
                cellsEditorForm = new CellsEditorForm(sheetView);
            } catch (Exception) {
                throw;
            }
            cellsEditorForm.Applying += OnApplying;
            cellsEditorForm.Applied += OnApplied;
            if (dh != null) {
                dt = dh.CreateTransaction("EditCells_" + sheetView.Site.Name);
            }
            try {
                result = ius.ShowDialog(cellsEditorForm);
            } catch (Exception) {
                throw;
            } finally {
                if (dt != null) {
                    // The transaction is cancelled only when the result is Cancel and nothing was
                    // applied. Any other result, or Cancel after an Apply, commits it.
                    if (result.Equals(DialogResult.Cancel) && !applied) {
                        dt.Cancel();
                    } else {
                        dt.Commit();
                    }
                }
                // Detached in finally so the form stops calling back into this designer once the
                // dialog has closed, even after an exception.
                cellsEditorForm.Applying -= OnApplying;
                cellsEditorForm.Applied -= OnApplied;
            }
        }
        /// <summary>
        /// A null member signals that the whole component is changing.
        /// </summary>
        private void OnApplying(object sender, EventArgs e) {
            RaiseComponentChanging(null);
        }

        private void OnApplied(object sender, EventArgs e) {
            // Recorded before the changed notification so that OnEditCells commits even if the
            // dialog is later cancelled.
            applied = true;
            RaiseComponentChanged(null, null, null);
        }

        /// <summary>
        /// The Yes/No prompt is titled with the sheet's site name; answering No leaves the sheet
        /// untouched. Rename is set before Reset, and the pair is wrapped in change notifications.
        /// </summary>
        internal void OnResetSheet(object sender, EventArgs e) {
            string s = Description.SpreadDesigner_QueryReset;
            if (DialogResult.No == MessageBox.Show(s, Component.Site.Name, MessageBoxButtons.YesNo)) { return; }
            var sv = (SheetView)Component;
            RaiseComponentChanging(null);
            sv.Rename = true;
            sv.Reset();
            RaiseComponentChanged(null, null, null);
        }

        /// <summary>
        /// Picks the loader by lowercased file extension; files with other extensions are ignored.
        /// ".xls" does not match ".xlsx", so both checks are needed.
        /// </summary>
        private void OnOpenFile(object sender, EventArgs e) {
            SheetView sheetView = (SheetView)Component;

            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Title = "Open File...";
            dlg.Filter = "All files (*.*)|*.*|Excel 97-2003 files(*.xls)|*.xls|Excel 2007 files(*.xlsx)|*.xlsx|Text Files (*.txt)|*.txt";
            dlg.FilterIndex = 0;
            dlg.Multiselect = false;
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;

            if (dlg.ShowDialog() == DialogResult.OK) {
                if (dlg.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xlsx") || dlg.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".xls")) {
                    var sv = Component as SheetView;
                    string[] sheetNames = (sv != null)?sv.GetExcelSheetNames(dlg.FileName):null;
                    ArrayList al = new ArrayList(sheetNames);
                    if (al.Count > 0) {
                        OpenExcelSheets oes = new OpenExcelSheets(al);
                        if (oes.ShowDialog() == DialogResult.OK) {
                            if (oes.sheetName != null && oes.sheetName != null) {
                                RaiseComponentChanging(null);
                                // The chosen name's position in the returned array selects the
                                // sheet; for names {"A","B"}, choosing "B" passes 1.
                                sheetView.OpenExcel(dlg.FileName, Array.IndexOf(sheetNames, oes.sheetName));
                                RaiseComponentChanged(null, null, null);
                            }
                        }
                    }
                }
                else if (dlg.FileName.ToLower(CultureInfo.InvariantCulture).EndsWith(".txt")) {
                    RaiseComponentChanging(null);
                    // Loads tab-delimited text, bracketed by change notifications like the Excel
                    // branch.
                    sheetView.LoadTextFile(dlg.FileName, TextFileFlags.LoadRowHeaders, IncludeHeaders.BothCustomOnly, null, "\t", null);
                    RaiseComponentChanged(null, null, null);
                }
            }
        }
        /// <summary>
        /// Writes the sheet as tab-delimited text using the same flags and headers as the text
        /// load. No change notifications are raised, because the sheet itself is not modified.
        /// </summary>
        private void OnSaveFile(object sender, EventArgs e) {
            SheetView sheetView = (SheetView)Component;

            SaveFileDialog dlg = new SaveFileDialog();
            dlg.DefaultExt = "txt";
            dlg.Title = "Save File...";
            dlg.Filter = "Text File (*.txt)|*.txt";
            dlg.FilterIndex = 0;
            dlg.CheckFileExists = false;
            dlg.CheckPathExists = true;

            if (dlg.ShowDialog() == DialogResult.OK) {
                sheetView.SaveTextFile(dlg.FileName, TextFileFlags.LoadRowHeaders, IncludeHeaders.BothCustomOnly, null, "\t", null);
            }
        }

        /// <summary>
        /// The form receives the component's site. With an IUIService from that site, the dialog
        /// goes through UIUtility and its callback marks the sheet changed on OK; otherwise a plain
        /// modal ShowDialog does the same.
        /// </summary>
        private void OnSheetSkins(object sender, EventArgs e) {
            SheetSkinsForm sheetSkinsForm = new SheetSkinsForm((SheetView)Component);
            sheetSkinsForm.Site = Component.Site;
            DialogResult dialogResult;
            IUIService uiService = null;
            if (Component.Site != null) {
                uiService = (IUIService)Component.Site.GetService(typeof(IUIService));
            }
            if (uiService != null) {
                dialogResult = FarPoint.Win.Spread.Design.UIUtility.Instance.ShowDialog(sheetSkinsForm, Component, form => {
                    if(form.DialogResult == DialogResult.OK) {
                        RaiseComponentChanged(null, null, null);
                    }
                });
                
            }
            else {
                dialogResult = sheetSkinsForm.ShowDialog();
                if (DialogResult.OK == dialogResult) {
                    RaiseComponentChanged(null, null, null);
                }
            }

        }

        #endregion
        #region [Public methods]
        /// <summary>
        /// Sets Rename on a newly created sheet before the base initialization runs.
        /// </summary>
        public override void InitializeNewComponent(IDictionary defaultValues) {
            ((SheetView)Component).Rename = true;
            base.InitializeNewComponent(defaultValues);
        }
        /// <summary>
        /// These internal entry points let other designer code raise the protected change
        /// notifications for this sheet.
        /// </summary>
        internal void SetDirty() {
            RaiseComponentChanged(null, null, null);
        }
        internal void DoRaiseComponentChanging() {
            try {
                RaiseComponentChanging(null);
            } catch (Exception) {
                throw;
            }
        }
        internal void DoRaiseComponentChanged() {
            RaiseComponentChanged(null, null, null);
        }
        #endregion

        #region [Internal components]
        /// <summary>
        /// A sheet-picker dialog. sheetName stays null until OK is clicked, so closing the window
        /// any other way leaves it null and DialogResult not OK.
        /// </summary>
        internal class OpenExcelSheets : Form {
            private System.ComponentModel.Container components;
            ListBox listBox1;
            Button okBtn;

            public string sheetName;
            /// <summary>
            /// Each entry is added as its ToString text, so the selected text can be matched
            /// against the original names.
            /// </summary>
            public OpenExcelSheets(ArrayList sheetNames) {
                InitializeComponent();
                
                for (int i = 0; i < sheetNames.Count; i++) {
                    listBox1.Items.Add(sheetNames[i].ToString());
                }
                sheetName = null;

            }
            protected override void Dispose(bool disposing) {
                if (disposing) {
                    if (components != null) {
                        components.Dispose();
                    }
                }
                base.Dispose(disposing);
            }

            /// <summary>
            /// The list box's current text becomes the chosen sheet name, and the OK result closes
            /// the form.
            /// </summary>
            private void okBtn_Click(object sender, System.EventArgs e) {
                sheetName = listBox1.Text;
                DialogResult = DialogResult.OK;
                Close();
            }
            /// <summary>
            /// Lays out the list and button; AcceptButton makes Enter act like clicking OK.
            /// </summary>
            private void InitializeComponent() {
                this.listBox1 = new System.Windows.Forms.ListBox();
                this.okBtn = new System.Windows.Forms.Button();
                this.SuspendLayout();
                // listBox1
                // 
                this.listBox1.Location = new System.Drawing.Point(15, 10);
                this.listBox1.Name = "listBox1";
                this.listBox1.Size = new System.Drawing.Size(170, 100);
                this.listBox1.TabIndex = 1;
                // 
                // okBtn
                // 
                this.okBtn.Location = new System.Drawing.Point(77, 125);
                this.okBtn.Name = "okBtn";
                this.okBtn.Size = new System.Drawing.Size(56, 24);
                this.okBtn.TabIndex = 1;
                this.okBtn.Text = "OK";
                this.okBtn.Click += new System.EventHandler(this.okBtn_Click);
                // 
                // OpenExcelSheets
                // 
                this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
                this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
                this.AcceptButton = this.okBtn;
                this.ClientSize = new System.Drawing.Size(200, 155);
                this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                      this.okBtn,
                                                                      this.listBox1});
                this.Name = "OpenExcelSheets";
                this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                this.Text = "Excel Sheets";
                this.ResumeLayout(false);

            }
        }
        #endregion
    }
}
