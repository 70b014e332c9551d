/*
 * Shows the data output settings of the group selected on the owning groups page. The editor
 * starts on a standalone GroupWrapper with no owner, so edits to it report nothing. Each selection
 * change rebinds the editor to the selected group's wrapper, or to a new placeholder with the
 * editor disabled when nothing is selected, then refreshes the custom report item. The handler
 * added at construction is removed on dispose.
 */
using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.BandedList.SmartPanel
{
internal sealed class BandedListGroupsDataOutputPage : BandedListPageBase
{
private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.ChildPanelHeadingLabel _headingLabel;
private DesignBandedListGroup _activeGroup;
private GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls.GroupingDataOutputEditor _dataOutputEditor;
private BandedListGroupsPageBase _owner;

public BandedListGroupsDataOutputPage(BandedListDesigner bandedListDesigner, BandedListGroupsPageBase owner)
: base(bandedListDesigner, "GroupDataOutput_Panel")
{
_owner = owner;
InitializeComponent();
}

private void InitializeComponent()
{
_headingLabel = new ChildPanelHeadingLabel(ServiceProvider);
this._dataOutputEditor = new GroupingDataOutputEditor(ServiceProvider, new GroupWrapper(this.BandedListComponent));
using (new SuspendLayoutTransaction(this))
{
Controls.Clear();

_headingLabel.TabIndex = 0;
_headingLabel.Text = GrapeCity.QuaveRen.Design.Resources.ChartDataSmartPanel.DataOutput;

Controls.Add(_headingLabel);
Controls.Add(this._dataOutputEditor);

_owner.SelectedBandedListGroupChanged += OnSelectedGroupChanged;
}
}

private void OnSelectedGroupChanged(object sender, EventArgs e)
{
_activeGroup = _owner.SelectedBandedListGroup;

bool hasGroup = _activeGroup != null;
this._dataOutputEditor.Enabled = hasGroup;
if (hasGroup)
{
// The group's cached wrapper is reused, so edits reach that group's model and its report item.
this._dataOutputEditor.RebindComponent(_activeGroup.Group);
}
else
{
this._dataOutputEditor.RebindComponent(new GroupWrapper(this.BandedListComponent));
}
this.BandedListComponent.UpdateCustomReportItemAndNotify();
}

protected override void Dispose(bool disposing)
{
if (disposing)
{
_owner.SelectedBandedListGroupChanged -= OnSelectedGroupChanged;
}
base.Dispose(disposing);
}

public override Guid UserContext
{
get { return SmartPanelHelpConstants.BandedListGroupsSPDataOutputContext; }
}
}
}
