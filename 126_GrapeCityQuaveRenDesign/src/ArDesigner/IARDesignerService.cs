/*
 * Designer service contract covering notifications, commands, report input and output, and
 * settings. The On* methods carry designer events outward, and several take cancel or allowChange
 * by reference so the receiver can veto the action. The OnCall* methods take WinForms input events
 * with their sender, so host controls can forward mouse, drag, key, size and validation events.
 * Actions run through ExecuteAction and are queried through the QueryAction* methods, and reports
 * load and save through either a FileInfo or a Stream.
 */
using GrapeCity.Viewer.Common.Model;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IARDesignerService
    {
        /// <summary>
        /// cancel is passed by reference so the handler can set it to stop the menu; MenuType says
        /// which kind of element the menu opens for.
        /// </summary>
        void OnContextMenuOpen(object source, ContextMenuTypes MenuType, ref bool cancel);

        void OnLayoutChanged(LayoutChangeType type);

        /// <summary>
        /// Passes the old and new value and the old and new section names before the change
        /// happens; allowChange is passed by reference so the handler can set it to false.
        /// </summary>
        void OnLayoutChanging(LayoutChangeType type, SelectionType selectionType, string name, object newValue, object oldValue, string oldSectionName, string newSectionName, ref bool allowChange);

        void OnScriptChanged(string oldValue, string newValue);

        void OnSelectionChanged();

        void OnStatusChanged(object sender);

        void OnToolboxItemChanged(object sender);

        void OnDataSourceIconClick(ref bool cancel);

        void OnDataSourceIconClicked(DialogResult dialogResult);

        void OnEditModeEntering(object item, ref bool cancel);

        void OnEditModeExit(object item, ExitType type);

        /// <summary>
        /// cancel is an out parameter, so each implementation must assign it before returning.
        /// </summary>
        void OnChartDataSourceClicked(SectionReportModel.ChartControl control, out bool cancel);

        void UpdateEUDToolBars();

        void InitToolbox();

        /// <summary>
        /// params lets callers request several DesignerToolStrips values in one call.
        /// </summary>
        ToolStrip[] CreateToolStrips(params DesignerToolStrips[] strips);

        void ExecuteAction(DesignerAction action);

        void ExecuteAction(DesignerAction action, object parameter);

        void LoadReport(FileInfo file);

        void LoadReport(Stream stream);

        void NewReport();

        void NewReport(DesignerReportType type);

        bool QueryActionChecked(DesignerAction action);

        bool QueryActionEnabled(DesignerAction action);

        /// <summary>
        /// The result is typed object, so callers must cast it to whatever the given action yields.
        /// </summary>
        object QueryActionValue(DesignerAction action);

        void SaveReport(Stream stream);

        void SaveReport(FileInfo file);

        MeasurementUnits DesignerUnits { get; set; }

        bool DrawGrid { get; set; }

        bool EnableScripting { get; set; }

        bool EnablePreview { get; set; }

        int GridX { get; set; }

        int GridY { get; set; }

        bool IsDirty { get; set; }

        SectionReport Report { get; }

        bool ReportTabsVisible { get; set; }

        Selection Selection { get; }

        bool ShowDataSourceIcon { get; set; }

        LayoutMode LayoutMode { get; set; }

        object ToolBoxItem { get; set; }

        UndoManager UndoManager { get; }

        IDesignerHost DesignerHost { get; }

        /// <summary>
        /// Obsolete, so any use of it produces a warning; Browsable(false) keeps it out of property
        /// grids.
        /// </summary>
        [Browsable(false)]
        [Obsolete]
        bool LaunchDataSourceWizard { get; set; }

        ScrollingMode ScrollingMode { get; }

        void OnCallMouseDown(object sender, MouseEventArgs e);

        void OnCallMouseMove(object sender, MouseEventArgs e);

        void OnCallMouseUp(object sender, MouseEventArgs e);

        void OnCallClick(object sender, EventArgs e);

        void OnCallDoubleClick(object sender, EventArgs e);

        void OnCallMouseLeave(object sender, EventArgs e);

        void OnCallMouseWheel(object sender, MouseEventArgs e);

        void OnCallMouseEnter(object sender, EventArgs e);

        void OnCallMouseHover(object sender, EventArgs e);

        void OnCallMouseClick(object sender, MouseEventArgs e);

        void OnCallMouseDoubleClick(object sender, MouseEventArgs e);

        void OnCallMouseCaptureChanged(object sender, EventArgs e);

        void OnCallDragEnter(object sender, DragEventArgs drgevent);

        void OnCallDragOver(object sender, DragEventArgs drgevent);

        /// <summary>
        /// Takes plain EventArgs, unlike the other drag callbacks, in the same way WinForms
        /// DragLeave does.
        /// </summary>
        void OnCallDragLeave(object sender, EventArgs drgevent);

        void OnCallDragDrop(object sender, DragEventArgs drgevent);

        void OnCallKeyDown(object sender, KeyEventArgs e);

        void OnCallKeyUp(object sender, KeyEventArgs e);

        void OnCallKeyPress(object sender, KeyPressEventArgs e);

        void OnCallSizeChanged(object sender, EventArgs e);

        void OnCallValidating(object sender, CancelEventArgs e);

        void OnCallGiveFeedback(object sender, GiveFeedbackEventArgs gfbevent);

        bool DestroySection { get; set; }

        void OnScriptErrorsChanged(Exception[] errors);

        void LoadLayout();

        void SaveLayout();

        void ExitEditModeImmediately();

        void OnDesignerTabChanged(DesignerTabChangedEventArgs e);

        /// <summary>
        /// Wizard settings arrive as name/value pairs, and the result is typed object.
        /// </summary>
        object CreateReportviaWizard(NameValueCollection settings);
    }
}
