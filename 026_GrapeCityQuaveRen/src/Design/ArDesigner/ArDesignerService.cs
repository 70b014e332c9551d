using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.SectionReportModel;
using GrapeCity.QuaveRen.Design.ArDesigner.Behaviors;
using GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors;
using GrapeCity.QuaveRen.Design.ArDesigner.DecorationLayer;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.ArDesigner.DesignerSurface;
using GrapeCity.QuaveRen.Design.ArDesigner.Editor;
using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SnapLines;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors;

namespace GrapeCity.QuaveRen.Design.ArDesigner
{
	/// <summary>
	/// Reserved for internal use - QuaveRen designer core functionality.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IARDesignerService
	{
		/// <summary>
		/// Called before context menu is about to open.
		/// </summary>
		void OnContextMenuOpen(object source, ContextMenuTypes MenuType, ref bool cancel);

		/// <summary>
		/// Called when one or more properties or fields has been changed.
		/// </summary>
		/// <remarks>LayoutChangeType been added because some objects apply multiple changes.</remarks>
		void OnLayoutChanged(LayoutChangeType type);

		/// <summary>
		/// Called when properties or fields are about to change.
		/// </summary>
		void OnLayoutChanging(LayoutChangeType type, SelectionType selectionType, string name, Object newValue, Object oldValue, string oldSectionName, string newSectionName, ref bool allowChange);

		/// <summary>
		/// Called when document script text was changed.
		/// </summary>
		void OnScriptChanged(string oldValue, string newValue);

		/// <summary>
		/// Called when one or more controls in selection was changed.
		/// </summary>
		void OnSelectionChanged();

		/// <summary>
		/// Called when designer status was changed.
		/// </summary>
		void OnStatusChanged(object sender);

		/// <summary>
		/// Called when toolbox selection was changed.
		/// </summary>
		void OnToolboxItemChanged(object sender);

		/// <summary>
		/// Called when the datasource icon is clicked.
		/// </summary>
		void OnDataSourceIconClick(ref bool cancel);

		/// <summary>
		/// Called after the data source dialog has been closed.
		/// </summary>
		/// <param name="dialogResult">DialogResult </param> 
		void OnDataSourceIconClicked(DialogResult dialogResult);

		/// <summary>
		/// Called when edit mode is about to start.
		/// </summary>
		void OnEditModeEntering(object item, ref bool cancel);

		/// <summary>
		/// Called when edit mode is about to stop.
		/// </summary>
		void OnEditModeExit(object item, ExitType type);

		/// <summary>
		/// Called when data source button is clicked.
		/// </summary>
		/// <param name="cancel">Return true for stop all actions</param>
		void OnChartDataSourceClicked(ChartControl control, out bool cancel);

		/// <summary>
		/// Updates tool bar state.
		/// </summary>
		void UpdateEUDToolBars();

		/// <summary>
		/// Initializes toolbox.
		/// </summary>
		void InitToolbox();

		/// <summary>
		/// Creates an array of toolbars with standard buttons.
		/// </summary>
		ToolStrip[] CreateToolStrips(params DesignerToolStrips[] strips);

		/// <summary>
		/// Executes action.
		/// </summary>
		void ExecuteAction(DesignerAction action);

		/// <summary>
		/// Executes action.
		/// </summary>
		void ExecuteAction(DesignerAction action, Object parameter);

		/// <summary>
		/// Loads report file into designer.
		/// </summary>
		void LoadReport(FileInfo file);

		/// <summary>
		/// Loads report from stream into designer.
		/// </summary>
		void LoadReport(Stream stream);

		/// <summary>
		/// Creates new report in designer.
		/// </summary>
		void NewReport();

        /// <summary>
		/// Creates new report in designer with report type
		/// </summary>
        void NewReport(DesignerReportType type);

		/// <summary>
		/// Checks is action enabled.
		/// </summary>
		/// <returns>true if actions is checked.</returns>
		bool QueryActionChecked(DesignerAction action);

		/// <summary>
		/// Checks is action enabled.
		/// </summary>
		/// <returns>true if action is enabled.</returns>
		bool QueryActionEnabled(DesignerAction action);

		/// <summary>
		/// Gets value of action.
		/// </summary>
		/// <returns>action value.</returns>
		object QueryActionValue(DesignerAction action);

		/// <summary>
		/// Saves changes to stream.
		/// </summary>
		void SaveReport(Stream stream);

		/// <summary>
		/// Saves changes to file.
		/// </summary>
		void SaveReport(FileInfo file);

		/// <summary>
		/// Gets or sets designer measument units.
		/// </summary>
		MeasurementUnits DesignerUnits { get; set; }

		/// <summary>
		/// Gets or sets is designer grid visible.
		/// </summary>
		bool DrawGrid { get; set; }

		/// <summary>
		/// Gets or sets is scripting enabled at designer.
		/// </summary>
		bool EnableScripting { get; set; }

		/// <summary>
		/// Gets or sets is preview enabled at designer.
		/// </summary>
		bool EnablePreview { get; set; }

		/// <summary>
		/// Gets or sets designer x grid value in designer units.
		/// </summary>
		int GridX { get; set; }

		/// <summary>
		/// Gets or sets designer y grid value in designer units.
		/// </summary>
		int GridY { get; set; }

		/// <summary>
		/// Gets or sets is designer document was changed.
		/// </summary>
		bool IsDirty { get; set; }

		/// <summary>
		/// Gets currently designed report.
		/// </summary>
		SectionReport Report { get; }

		/// <summary>
		/// Gets or sets is report tabs visible.
		/// </summary>
		bool ReportTabsVisible { get; set; }

		/// <summary>
		/// Gets currently selected controls.
		/// </summary>
		Selection Selection { get; }

		/// <summary>
		/// Gets or sets is datasource icon visible.
		/// </summary>
		bool ShowDataSourceIcon { get; set; }

		/// <summary>
		/// Gets or sets the layout mode.
		/// </summary>
		LayoutMode LayoutMode { get; set; }

		/// <summary>
		/// Gets or sets current toolbox item.
		/// </summary>
		object ToolBoxItem { get; set; }

		/// <summary>
		/// Gets currently designed report undo buffer.
		/// </summary>
		UndoManager UndoManager { get; }

		/// <summary>
		/// Gets service for designer.
		/// </summary>
		IDesignerHost DesignerHost { get; }

		//Events

		/// <summary>
		/// Cals mousedown events
		/// </summary>
		void OnCallMouseDown(object sender, MouseEventArgs e);


		/// <summary>
		/// Cals mousemove events
		/// </summary>
		void OnCallMouseMove(object sender, MouseEventArgs e);

		/// <summary>
		/// Cals mouseup events
		/// </summary>
		void OnCallMouseUp(object sender, MouseEventArgs e);

		/// <summary>
		/// Cals click events
		/// </summary>
		void OnCallClick(object sender, EventArgs e);

		/// <summary>
		/// Cals doubleclick events
		/// </summary>
		void OnCallDoubleClick(object sender, EventArgs e);

		/// <summary>
		/// Cals mouseLeave events
		/// </summary>
		void OnCallMouseLeave(object sender, EventArgs e);

		/// <summary>
		/// Cals mousewheel events
		/// </summary>
		void OnCallMouseWheel(object sender, MouseEventArgs e);

		/// <summary>
		/// Cals mouseenter events
		/// </summary>
		void OnCallMouseEnter(object sender, EventArgs e);

		/// <summary>
		/// Cals mousehover events
		/// </summary>
		void OnCallMouseHover(object sender, EventArgs e);

		/// <summary>
		/// Cals mouseclick events
		/// </summary>
		void OnCallMouseClick(object sender, MouseEventArgs e);

		/// <summary>
		/// Cals mousedoubleclick events
		/// </summary>
		void OnCallMouseDoubleClick(object sender, MouseEventArgs e);

		/// <summary>
		/// Cals mousecapturechanged events
		/// </summary>
		void OnCallMouseCaptureChanged(object sender, EventArgs e);

		/// <summary>
		/// Cals dragenter events
		/// </summary>
		void OnCallDragEnter(object sender, DragEventArgs drgevent);

		/// <summary>
		/// Cals dragover events
		/// </summary>
		void OnCallDragOver(object sender, DragEventArgs drgevent);

		/// <summary>
		/// Cals dragleave events
		/// </summary>
		void OnCallDragLeave(object sender, EventArgs drgevent);

		/// <summary>
		/// Cals drag drop events
		/// </summary>
		void OnCallDragDrop(object sender, DragEventArgs drgevent);

		/// <summary>
		/// Cals keydown events
		/// </summary>
		void OnCallKeyDown(object sender, KeyEventArgs e);

		/// <summary>
		/// Cals keyup events
		/// </summary>
		void OnCallKeyUp(object sender, KeyEventArgs e);

		/// <summary>
		/// Cals keypress events
		/// </summary>
		void OnCallKeyPress(object sender, KeyPressEventArgs e);

		/// <summary>
		/// Cals sizechanged events
		/// </summary>
		void OnCallSizeChanged(object sender, EventArgs e);

		/// <summary>
		/// Cals validating events
		/// </summary>
		void OnCallValidating(object sender, CancelEventArgs e);

		/// <summary>
		/// Cals give feedback events
		/// </summary>
		void OnCallGiveFeedback(object sender, GiveFeedbackEventArgs gfbevent);

		/// <summary>
		/// Flag read and written by the designer host around section handling; callers should set
		/// it back once the operation that needed it is done.
		/// </summary>
		bool DestroySection { get; set; }

		/// <summary>
		/// Receives the current set of script errors; an empty array means the script has no
		/// errors.
		/// </summary>
		void OnScriptErrorsChanged(Exception[] errors);

		/// <summary>
		/// Loads designer layout (window position).
		/// </summary>
		void LoadLayout();

		/// <summary>
		/// Saves designer layout (window position).
		/// </summary>
		void SaveLayout();

        /// <summary>
        /// Exit from edit mode.
        /// </summary>
        void ExitEditModeImmediately();

		/// <summary>
		/// Called when active tab in designer was changed.
		/// </summary>
		/// <param name="e">Contains DesignerTabChangedEventArgs information.</param>
		void OnDesignerTabChanged(DesignerTabChangedEventArgs e);
    }

	/// <summary>
	/// Defines codehelper members necessary to allow a custom 
	/// package to provide the services.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface ICodeDomPackageService
	{
		/// <summary>Adds a reference to the project</summary> 
		/// <param name="host">Current IDesigner host</param> 
		/// <param name="type">Type to add to the project</param> 
		void AddReference(IDesignerHost host, Type type);

		/// <summary>Determines whether the project is a web project</summary> 
		/// <param name="host">Current IDesigner host</param> 
		/// <returns>Valur indicating whether the project is a web project</returns> 
		bool IsWebProject(IDesignerHost host);

		/// <summary>Execute the build action for the specified project</summary> 
		void BuildProject();

		/// <summary>
		/// Gets the bin folder for the project
		/// </summary>
		string GetBinPath(IDesignerHost host);

		/// <summary>
		/// Invoke the action while switching High DPI mode to System Aware.
		/// </summary>
		void RunInSystemAwareDpiScope(System.Action action);
	}

	/// <summary>
	/// Defines methods necessary to allow a custom package to provide the 
	/// services used by the report designer.
	/// </summary>
	/// <remarks>The methods on this interface do not change the state of the 
	/// package. They are used by the package to provide services to the 
	/// report designer.</remarks>
	[ComImport,
	 Guid("FCA86846-F59C-4CBF-98DE-6029D7A0F849"),
	 InterfaceType(ComInterfaceType.InterfaceIsDual),
	 EditorBrowsable(EditorBrowsableState.Never)]
	public interface IPackageService : ICodeDomPackageService
	{
		/// <summary>
		/// Adds host
		/// </summary>
		void AddHost(IDesignerHost host);

		/// <summary>
		/// Removes host
		/// </summary>
		void RemoveHost(IDesignerHost host);

		/// <summary>
		/// Updates ui elements state
		/// </summary>
		void UpdateCommandUI(bool immediateUpdate);

		/// <summary>Gets the version of the package</summary> 
		string Version { get; }

		/// <summary>Adds a reference to the project</summary> 
		/// <param name="host">Current IDesigner host</param> 
		/// <param name="name">Name of the reference</param> 
		[Obsolete("Not implemented", true)]
		void AddReference(IDesignerHost host, string name);

		/// <summary>Adds a web reference to the project</summary> 
		/// <param name="host">Current IDesigner host</param> 
		/// <param name="name">Name of the web reference</param> 
		[Obsolete("Not implemented", true)]
		void AddWebReference(IDesignerHost host, string name);

		/// <summary>Outputs errors to the report designer's Output window</summary> 
		/// <param name="errors">Errors generated by the report designer UI</param> 
		void OutputWindow(ArrayList errors);

		/// <summary>Execute a command</summary> 
		/// <param name="command">Command to execute</param> 
		[Obsolete("Not implemented", true)]
		void ExecuteCommand(string command);

		/// <summary>
		/// Theme manager;
		/// </summary>
		GrapeCity.QuaveRen.Viewer.Win.Theming.IThemeManager ThemeManager { get; }

		/// <summary>
		/// Filters component list to display only selectable and visible in designer components or wizards.
		/// </summary>
		/// <param name="allComponents">List of all components.</param>
		/// <param name="isFPL">true if report is FPL, false otherwise.</param>
		/// <returns>Filtered list of components.</returns>
		IComponent[] FilterSelectableComponents(IEnumerable<IComponent> allComponents, bool isFPL);
	}
}
