/*
 * Supplies the smart-tag panel for a RalraNo component in the forms designer. GetSortedActionItems
 * decides which property and method items appear, based on whether any sheet is visible, whether
 * the active sheet is a chart sheet, whether the control is inherited, a legacy style flag and the
 * current docking state. The public properties back those items, and their setters write through
 * TypeDescriptor property descriptors so that each change passes through the designer's change
 * notifications; DataSource also wraps its change in a designer transaction. The method items open
 * editors, either through the owning SpreadDesigner or by running a property's UITypeEditor with a
 * nested SheetsDescriptorContext, and this class is the IWindowsFormsEditorService those editors
 * receive.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel.Design;
using Microsoft.DotNet.DesignTools.Designers.Actions;
using ComponentChangedEventArgs = System.ComponentModel.Design.ComponentChangedEventArgs;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.Drawing.Design;
///
/// The action list associated with this designer, which
/// shows designer actions associated with this designer
/// when it is known to be in a design-time situation.
///
namespace GrapeCity.Win.Spread.Design.Surface.Core
{
    /// <summary>
    /// Implements IWindowsFormsEditorService itself so that dialogs from UI type editors launched
    /// here are shown through UIUtility with the spread as owner. Drop-down requests do nothing.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Advanced)]
    public class SpreadActionList : DesignerActionList, IWindowsFormsEditorService, IServiceProvider
    {
        /// <summary>
        /// Set with an `as` cast, so it is null when the component is not a RalraNo, while most
        /// members below cast Component directly instead.
        /// </summary>
        FarPoint.Win.Spread.RalraNo theSpread;
    /// <summary>
    /// The owning designer, used to open the Spread designer, the wizard and the Sheets collection
    /// editor.
    /// </summary>
    SpreadDesigner spreadDesigner;
    /// <summary>
    /// Supplies the localized display names looked up by key in GetSortedActionItems.
    /// </summary>
    ResourceManager resMgr = FarPoint.Win.Spread.DesignTime.RalraNoResource.SmartTags;
    internal SpreadActionList(IComponent component, SpreadDesigner spreadDesigner): 
    base(component)
    {
    this.spreadDesigner = spreadDesigner;
    theSpread = component as FarPoint.Win.Spread.RalraNo;

    }PropertyDescriptor GetPropertyByName(string propName)
    {
    // A null component makes the two-argument overload look the name up on theSpread.
    return GetPropertyByName(
    propName, null);
    }PropertyDescriptor GetPropertyByName(string propName, object component)
    {
    PropertyDescriptor result;
    if (component == null)
    {
    result = TypeDescriptor.GetProperties(theSpread)[propName];
    }
    else
    {
    result = TypeDescriptor.GetProperties(component)[propName];
    }
    // A missing property raises ArgumentException with the resource message, passing propName as
    // the parameter name, rather than returning null to callers that call SetValue or GetEditor on
    // the result.
    if (result == null)
    {
    throw new ArgumentException(FarPoint.Win.Spread.DesignTime.ExceptionStrings.RalraNo_PropertyNotFound, propName);
    }
    return result;
    }[AttributeProvider(typeof(IListSource))]

    public object DataSource
    {
    get
    {
    return theSpread.DataSource;
    }
    set
    {
    // The designer host and change service are read from the component's site, so this setter
    // needs a sited component.
    IDesignerHost service = Component.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
    PropertyDescriptor propDesc = GetPropertyByName("DataSource");
    IComponentChangeService componentChangeService = this.Component.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
    // The transaction groups the control and sheet changes into one designer undo unit.
    DesignerTransaction designerTransaction = service.CreateTransaction("DataGridViewChooseDataSourceTransactionString");
    try
    {
    // Changing is raised for the control and then for the active sheet, so both objects are
    // recorded before the value is assigned.
    componentChangeService.OnComponentChanging(base.Component, propDesc);
    FarPoint.Win.Spread.SheetView activeSheet = theSpread.ActiveSheet;
    PropertyDescriptor dsDesciptor = null;
    if (activeSheet != null)
    {
    dsDesciptor = GetPropertyByName("DataSource",activeSheet);
    componentChangeService.OnComponentChanging(activeSheet, dsDesciptor);
    }
    // The sheet's Protect flag is saved, cleared for the assignment and then restored. For
    // example, a protected sheet has Protect set to false while DataSource is assigned and set
    // back to true afterwards.
    bool orgProtect = (activeSheet != null) && activeSheet.Protect;
    if (activeSheet != null)
    {
    activeSheet.Protect = false;
    }
    theSpread.DataSource = value;
    if (activeSheet != null)
    {
    activeSheet.Protect = orgProtect;
    }
    // Clearing the reference after Commit stops the finally block from cancelling. If the
    // assignment throws, the transaction is cancelled and no Changed notification is raised.
    designerTransaction.Commit();
    designerTransaction = null;
    if (activeSheet != null)
    {
    componentChangeService.OnComponentChanged(activeSheet, dsDesciptor, null, null);
    }
    componentChangeService.OnComponentChanged(base.Component, propDesc, null, null);
    }
    finally
    {
    if (designerTransaction != null)
    {
    designerTransaction.Cancel();
    }
    }
    }
    }void RefreshOperationMode(FarPoint.Win.Spread.OperationMode mode)
    {
        // OperationMode is a sheet setting, so the value is written to the active sheet's
        // descriptor rather than to the control.
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        FarPoint.Win.Spread.SheetView activeSheet = ralraNo.ActiveSheet;
        PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(activeSheet)["OperationMode"];
        propertyDescriptor.SetValue(activeSheet, mode);
    }public FarPoint.Win.Spread.OperationMode OperationMode
    {
    get {
		// Reads the active sheet's mode, matching where RefreshOperationMode writes it.
		return ((FarPoint.Win.Spread.RalraNo)Component).ActiveSheet.OperationMode;
    }
    set {
		RefreshOperationMode(value);
    }
    }public bool EditModePermanent
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).EditModePermanent;   
    }
    set
    {
        // This setter and the similar ones below assign through the property descriptor instead of
        // setting the property directly, so the designer is notified of the change and it is
        // serialized.
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("EditModePermanent");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public bool EditModeReplace
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).EditModeReplace;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("EditModeReplace");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public bool AllowColumnMove
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).AllowColumnMove;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("AllowColumnMove");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public bool AllowRowMove
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).AllowRowMove;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("AllowRowMove");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public bool AllowUserZoom
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).AllowUserZoom;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("AllowUserZoom");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public bool AutoClipboard
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).AutoClipboard;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("AutoClipboard");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public FarPoint.Win.Spread.ClipboardOptions ClipboardOptions
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).ClipboardOptions;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("ClipboardOptions");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public bool ClipboardPasteToFill
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).ClipboardPasteToFill;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("ClipboardPasteToFill");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public bool AllowDragDrop
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).AllowDragDrop;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("AllowDragDrop");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public bool AllowDragFill
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).AllowDragFill;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("AllowDragFill");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }public bool AllowUserFormulas
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).AllowUserFormulas;    
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("AllowUserFormulas");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }
    #region "Component"
    public string Name
    {
    get {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
		// When sited, the site name is returned because that is the component name the designer
		// uses.
		if (ralraNo.Site != null)
	    {
		return ralraNo.Site.Name;
	    }
	    return ralraNo.Name;
    }set {
	    // A null or empty name is ignored without any error.
	    if ((value != null) && (value.Length > 0))
	    {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("Name");
		// Resolves to the base DesignerActionList.GetService, because the IServiceProvider
		// implementation below is explicit. The rename runs inside a transaction only when a
		// designer host is available.
		IDesignerHost host = (IDesignerHost)GetService(typeof(IDesignerHost));
		DesignerTransaction dt = null;
		if (host != null)
		{
		    dt = host.CreateTransaction("RenameRalraNo");
		}
		try
		{
        propertyDescriptor.SetValue(ralraNo, value);
		if (dt != null)
		{
		    dt.Commit();
		    dt = null;
		}
		}
		finally
		{
		    if (dt != null)
		    {
			dt.Cancel();
		    }
		}
	    }
	
    }
    }
    #endregion
    public bool AutoLaunchSpreadDesigner
    {
        get
        {
            // Reads the stored designer setting, defaulting to true when none is stored.
            return Convert.ToBoolean(GrapeCity.Win.Spread.Design.Surface.Core.SpreadDesigner.GetDesignerSetting("Startup", "AutoLaunchDesigner", true));
        }
        set
        {
            // The assigned value is not used. The stored setting is read and its opposite is
            // written, so a stored true becomes "False".
            bool flag = Convert.ToBoolean(GrapeCity.Win.Spread.Design.Surface.Core.SpreadDesigner.GetDesignerSetting("Startup", "AutoLaunchDesigner", true));
            bool flag2 = GrapeCity.Win.Spread.Design.Surface.Core.SpreadDesigner.SetDesignerSetting("Startup", "AutoLaunchDesigner", flag ? "False" : "True");
            // SetDesignerSetting reports failure by returning false, which shows the localized
            // message.
            if (!flag2)
            {
                string text = "Unable to set Auto-launch preference. You need write access to the registry to change this preference.";
                text = FarPoint.Win.Spread.DesignTime.Description.SpreadDesigner_UnabletoSaveAutoLaunch;
                MessageBox.Show(text);
            }
        }
    }public FarPoint.Win.VisualStyles VisualStyles
    {
    get {
		return ((FarPoint.Win.Spread.RalraNo)Component).VisualStyles;
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("VisualStyles");
        propertyDescriptor.SetValue(ralraNo, value);
    }
    }///
    /// Helper function to launch the sheets editor
    ///
    public void SheetSkins()
    {
        // Gets the editor for the active sheet's ActiveSkin property and runs it with this list as
        // the service provider, starting from the current skin value.
        PropertyDescriptor propertyByName = GetPropertyByName("ActiveSkin",theSpread.ActiveSheet);
        UITypeEditor uITypeEditor = propertyByName.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
        SheetsDescriptorContext context = new SheetsDescriptorContext(this.theSpread.ActiveSheet, this, "ActiveSkin");
        uITypeEditor.EditValue(context, this, propertyByName.GetValue(this.theSpread.ActiveSheet));
        
    }
    /// 
    /// Helper function to launch the RalraNoSkins dialog
    /// 
    public void RalraNoSkins()
    {
        // Same pattern as SheetSkins, but for the control's own Skin property.
        PropertyDescriptor propertyByName = GetPropertyByName("Skin",theSpread);
        UITypeEditor uITypeEditor = propertyByName.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
        SheetsDescriptorContext context = new SheetsDescriptorContext(this.theSpread, this, "Skin");
        uITypeEditor.EditValue(context, this, propertyByName.GetValue(this.theSpread));
        
    }////// Helper function to open SpreadDesigner
    /// 
    public void SpreadDesigner()
    {
    // The smart tag is refreshed after the designer closes, so the item list is rebuilt from
    // whatever the designer changed.
    spreadDesigner.ShowSpreadDesigner();
    RefreshSmartTag();
    }/// 
    /// Helper function to open SpreadWizard
    /// 
    public void SpreadWizard()
    {
    spreadDesigner.ShowSpreadWizard();
    }/// 
    /// Helper function to open Resource Console
    /// 
    public void ResourcePortal()
    {
    // Used as the value name read from the registry key below.
    const string version = "v6.0.3503";
    string location;
    // The install location comes from the registry when the key exists; otherwise a fixed folder
    // under Program Files is used.
    Microsoft.Win32.RegistryKey common = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"FarPoint.Win.Spread\Common");
    if (common != null)
    {
    location = (string)common.GetValue(version);
    }
    else
    {
    location = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles)
    + @"\MESCIUS\Spread.NET 19\Common\";
    }try
    {
    string rootDrive = System.IO.Directory.GetDirectoryRoot(location);
    System.IO.DirectoryInfo info = new System.IO.DirectoryInfo(location);
    // The portal executable is found relative to the parent of the install location.
    string parent = info.Parent.FullName;
    string portal = parent + @"\Resource Portal\Windows Forms\.NET 3.5\FarPoint.Win.ResourcePortal.exe";
    // Any exception on this path, such as a missing folder, a null location or a missing
    // executable, is caught and discarded, so the action does nothing.
    System.Diagnostics.Process.Start(portal);
    }
    catch
    {
    }}object IServiceProvider.GetService(Type serviceType)
    {
    // UI type editors that ask this provider for IWindowsFormsEditorService get this list. All
    // other requests go to the base list.
    if (serviceType == typeof(IWindowsFormsEditorService))
    {
    return this;
    }
    return base.GetService(serviceType);
    }/// 
    /// Helper function to open the sheets collection editor
    /// 
    public void EditSheets()
    {
    DesignerActionUIService svcRefreshService = this.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
    if (svcRefreshService != null)
    {// Hide the Smart Tag Action List
    // The panel is hidden before the collection editor opens.
    svcRefreshService.HideUI(this.theSpread);
    }// Invoke the Collection Editor
    spreadDesigner.InvokePropertyEditor("Sheets");
    }///
    /// Helper function to open the cells shell editor
    ///
    public void EditCells()
    {
        PropertyDescriptor propertyByName = GetPropertyByName("Cells", theSpread.ActiveSheet);
        UITypeEditor uITypeEditor = propertyByName.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
        SheetsDescriptorContext context = new SheetsDescriptorContext(this.theSpread.ActiveSheet, this, "Cells");
        uITypeEditor.EditValue(context, this, propertyByName.GetValue(this.theSpread.ActiveSheet));
    }    /// 
    /// Helper function to open the Named Styles dialog
    ///     
    public void NamedStyles()
    {
        PropertyDescriptor propertyByName = GetPropertyByName("NamedStyles");
        UITypeEditor uITypeEditor = propertyByName.GetEditor(typeof(UITypeEditor)) as UITypeEditor;
        // Named styles belong to the control, so the control itself is the context instance rather
        // than the active sheet.
        SheetsDescriptorContext context = new SheetsDescriptorContext(this.Component, this, "NamedStyles");
        uITypeEditor.EditValue(context, this, propertyByName.GetValue(this.Component));
    } /// 
    /// Helper function to reset RalraNo
    ///     
    public void Reset()
    {
    FarPoint.Win.Spread.RalraNo fp = Component as FarPoint.Win.Spread.RalraNo;
    fp.Reset();
    }/// 
    /// Helper function to dock RalraNo control in the windows forms designer.
    ///     
    public void Docking()
    {
    // Goes through the private Dock property so the change uses the descriptor. The refresh is
    // needed because GetSortedActionItems shows either Docking or UnDocking depending on Dock.
    Dock =  DockStyle.Fill;
    RefreshSmartTag();
    }/// 
    /// Helper function to un-dock RalraNo control from the windows forms designer.
    ///     
    public void UnDocking()
    {
    Dock = DockStyle.None;
    RefreshSmartTag();
    }void RefreshSmartTag()
    {
    // Refresh makes the panel call GetSortedActionItems again. Without a DesignerActionUIService
    // the panel is left as it is.
    DesignerActionUIService movesvc = this.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
    if (movesvc != null)
    {
    movesvc.Refresh(this.theSpread);
    }
    }///
    /// The property to dock RalraNo control in the windows forms designer.
    ///
    private DockStyle Dock
    {
    get {
		// Reads the Control.Dock value of the component.
		return ((Control)(FarPoint.Win.Spread.RalraNo)Component).Dock;    
    }
    set {
        FarPoint.Win.Spread.RalraNo ralraNo = (FarPoint.Win.Spread.RalraNo)Component;
        PropertyDescriptor propertyDescriptor = GetPropertyByName("Dock");
        propertyDescriptor.SetValue(ralraNo, value);
    }
}

    ///
    /// Property used to fetch the AutoShow value for the ActionList associated with RalraNo at DesignTime
    ///
    public override bool AutoShow
    {
    get
    {
    // The panel opens on its own only when the designer is not set to auto-launch. Assignments to
    // AutoShow are ignored.
    if (AutoLaunchSpreadDesigner)
    {
    return false;
    }
    return true;
    }set
    {
    }}public override DesignerActionItemCollection GetSortedActionItems()
    {
    string localizableString;
    DesignerActionItemCollection designerActionItemCollection = new DesignerActionItemCollection();
    // bFlag ends up true only if at least one sheet is visible. For example, three hidden sheets
    // give false, and zero sheets skip the loop and give false.
    bool bFlag = theSpread.Sheets.Count > 0;
    if (bFlag)
    {
    bFlag = false;
    foreach (FarPoint.Win.Spread.SheetView view in theSpread.Sheets)
    {
    if (view.Visible)
    {
    bFlag = true;
    break;
    }
    }
    }
    bool sheetSheetView = false;
    if (bFlag)
    {
    // The active sheet is matched to its workbook worksheet by name. A chart sheet hides all the
    // data and behaviour items below.
    sheetSheetView = theSpread.AsWorkbook().Sheets[theSpread.ActiveSheet.SheetName].Type == GrapeCity.Spreadsheet.WorksheetType.Chart;
    }
    // The Properties shown if there are more than one sheets.
    if (bFlag && !sheetSheetView)
    {
    string str = resMgr.GetString("setDataSource");
    DesignerActionPropertyItem item = new DesignerActionPropertyItem("DataSource", str, "Data", str);
    // Relating the item to theSpread ties the DataSource item to the control component.
    item.RelatedComponent = theSpread;
    designerActionItemCollection.Add(item);
    }bool isInherited = DesignerUtilities.IsInherited(theSpread);
    if (!isInherited)
    {
    localizableString = resMgr.GetString("editSheets");
    designerActionItemCollection.Add(new DesignerActionMethodItem(this, "EditSheets", localizableString, "Design", localizableString, false));
    }
    // The Properties shown if there are more than one sheets.
    if (bFlag && !sheetSheetView)
    { 
    string str = resMgr.GetString("operationMode");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("OperationMode", str, "Behavior", str));
    str = resMgr.GetString("editModePermanent");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("EditModePermanent", str, "Behavior", str));
    str = resMgr.GetString("editModeReplace");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("EditModeReplace", str, "Behavior", str));
    str = resMgr.GetString("allowColumnMove");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("AllowColumnMove", str, "Behavior", str));
    str = resMgr.GetString("allowRowMove");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("AllowRowMove", str, "Behavior", str));
    str = resMgr.GetString("allowUserZoom");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("AllowUserZoom", str, "Behavior", str));
    str = resMgr.GetString("autoClipboard");
    // The category strings group items in the panel, so these split the behaviour options into
    // three groups.
    designerActionItemCollection.Add(new DesignerActionPropertyItem("AutoClipboard", str, "Behavior1", str));
    str = resMgr.GetString("clipboardOptions");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("ClipboardOptions", str, "Behavior1", str));
    str = resMgr.GetString("allowDragDrop");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("AllowDragDrop", str, "Behavior2", str));
    str = resMgr.GetString("allowDragFill");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("AllowDragFill", str, "Behavior2", str));
    str = resMgr.GetString("allowUserFormulas");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("AllowUserFormulas", str, "Behavior2", str));
    str = resMgr.GetString("visualStyles");
    designerActionItemCollection.Add(new DesignerActionPropertyItem("VisualStyles", str, "autoFormat", str));
    
    // The Property SheetSkins is associated to the smart tag if there exists atleast one sheet.
    str = resMgr.GetString("ralraNoSkins");
    designerActionItemCollection.Add(new DesignerActionMethodItem(this, "RalraNoSkins", str, "autoFormat", str, false));
    // NamedStyles is offered only when the Style bit is set in LegacyBehaviors.
    if (theSpread != null && (theSpread.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.Style) != 0)
    {
        str = resMgr.GetString("namedStyles");
        designerActionItemCollection.Add(new DesignerActionMethodItem(this, "NamedStyles", str, "autoFormat", str, false));
    }
    }
    // The smart tags shown if the RalraNo is local
    if (!isInherited)
    {
    localizableString = resMgr.GetString("openSpreadDesigner");
    designerActionItemCollection.Add(new DesignerActionMethodItem(this, "SpreadDesigner", localizableString, "design1", localizableString, false));
    localizableString = resMgr.GetString("openSpreadWizard");
    designerActionItemCollection.Add(new DesignerActionMethodItem(this, "SpreadWizard", localizableString, "design1", localizableString, false));
    }localizableString = resMgr.GetString("autoLaunchSpreadDesigner");
    // The auto-launch toggle is always listed, whatever the sheet state.
    designerActionItemCollection.Add(new DesignerActionPropertyItem("AutoLaunchSpreadDesigner", localizableString, "design1", localizableString));
    
    // Exactly one of Docking and UnDocking is listed, chosen by whether the control currently
    // fills its parent.
    if (theSpread.Dock != DockStyle.Fill)
    {
    localizableString = resMgr.GetString("docking");
    designerActionItemCollection.Add(new DesignerActionMethodItem(this, "Docking", localizableString, "docking", localizableString, false));
    }
    else
    {
    localizableString = resMgr.GetString("undocking");
    designerActionItemCollection.Add(new DesignerActionMethodItem(this, "UnDocking", localizableString, "undocking", localizableString, false));
    }string aboutConfig = resMgr.GetString("aboutInfo");
    // The final text item shows the localized label followed by the control's About string.
    StringBuilder sb = new StringBuilder(aboutConfig + "  " + theSpread.About);
    designerActionItemCollection.Add(new DesignerActionTextItem(sb.ToString(), "About"));
    return designerActionItemCollection;
    }void IWindowsFormsEditorService.CloseDropDown()
    {
    }
        /// <summary>
        /// Drop-down requests have no effect, so editors that rely on a drop-down show nothing.
        /// </summary>
        void IWindowsFormsEditorService.DropDownControl(Control control)
    {
    }

        DialogResult IWindowsFormsEditorService.ShowDialog(Form dialog)
    {
// Dialogs are shown by UIUtility with theSpread passed as the owner argument.
return FarPoint.Win.Spread.Design.UIUtility.Instance.ShowDialog(dialog, theSpread, null);
    }

    #region Designer Context
    /// <summary>
    /// The ITypeDescriptorContext passed to UI type editors. It exposes the edited object and its
    /// named property, and sends editor-service requests back to the action list.
    /// </summary>
    internal class SheetsDescriptorContext : ITypeDescriptorContext, IServiceProvider
    {
    IComponent component;
    SpreadActionList target;
    string propertyName;
    public SheetsDescriptorContext(IComponent component, SpreadActionList target, string propertyName)
    {
    this.component = component;
    this.target = target;
    this.propertyName = propertyName;
    }public IContainer Container
    {
    get {
	    // Returns null when the component is not sited.
	    if (component.Site != null)
	    {
		return component.Site.Container;
	    }
	    return null;
    }
    }public object Instance
    {
    get {
		return component;
    }
    }public void OnComponentChanged()
    {
    }
        /// <summary>
        /// Together with the empty OnComponentChanged, this context always allows the edit and
        /// raises no change notifications of its own.
        /// </summary>
        public bool OnComponentChanging()
    {
return true;
    }public PropertyDescriptor PropertyDescriptor
    {
    get {
		// The descriptor is looked up on every access and is null if the component has no property
		// with that name.
		PropertyDescriptor pd = TypeDescriptor.GetProperties(component)[propertyName];
		return pd;
    }
    }public object GetService(Type serviceType)
    {
    // The editor service resolves to the action list. Other services come from the component only
    // if it implements IServiceProvider; otherwise null is returned.
    if (serviceType == typeof(IWindowsFormsEditorService))
    {
    return target;
    }
    if (component is IServiceProvider)
    {
    return ((IServiceProvider)component).GetService(serviceType);
    }
    return null;
    }
    }
    #endregion
}
}
