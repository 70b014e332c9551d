/*
 * Edits one chart Legend at a time inside a designer collection editor. The host passes in the
 * chart through Control, which fills the dock-area list from its chart areas, and the editor
 * through CollMgr. OnCollectionChange refills that list when the legends collection changes.
 * OnSelectionChange keeps the selected Legend in currentItem, enables the tab control only when
 * there is one, and copies its properties into the inputs; from then on the inputs' event handlers
 * write their values straight back to that legend. OnItemAddEvent builds new legends, and
 * ActivateItem picks a trailing legend out of a list.
 */
using GrapeCity.QuaveRen.Chart.Win.Designer.ChartDesigner.Dialogs;using System;using System.Collections;using System.Drawing;using System.Windows.Forms;using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;using GrapeCity.QuaveRen.Chart.Win.Descriptors;namespace GrapeCity.QuaveRen.Chart.Win.Designer.Pages{internal class LegendsPage:UserControl,IDesignerPage{
/// <summary>
/// These child controls are built in InitializeComponent. The components field is the designer
/// container released in Dispose, and it stays null here because InitializeComponent never creates
/// it.
/// </summary>
private FlatTextBox textBoxName;private Label labelName;private YaPanel panelCaption;private Toolbars.ToolBarFont tbarFont;private YaPanel panelPosition;private FlatComboBox comboBoxDockTo;private Label label2;private Label label1;private CheckBox cbInsideArea;private CheckBox cbVisible;private FlatComboBox comboBoxAlign;private Label label4;private FlatNumericUpDown nudMarginX;private FlatNumericUpDown nudMarginY;private RadioButton rbStyleColumn;private RadioButton rbStyleRow;private RadioButton rbStyleTable;private Label label5;private FlatNumericUpDown nudRows;private FlatNumericUpDown nudColumns;private Label label6;private YaPanel panelGridLayout;private TabControlEx tabControlProperties;private TabPage tabPage1;private TabPage tabPageTitles;private YaPanel panelHeader;private YaPanel panel1;private FlatTextBox textBoxFooter;private Toolbars.ToolBarFont toolBarFontFooter;private FlatTextBox textBoxHeader;private Toolbars.ToolBarFont toolBarFontHeader;private CheckBox checkBoxFooterVisible;private CheckBox checkBoxHeaderVisible;private System.ComponentModel.Container components=null;
/// <summary>
/// graphControl supplies the chart areas for the dock list. collMgr resolves new names and is told
/// about renames and selections. currentItem is the legend being edited, or null when the selection
/// is not a Legend. The constructor localizes captions after InitializeComponent, so they replace
/// the texts applied from resources.
/// </summary>
private SharpGraph graphControl;private CollectionEditor collMgr;private Legend currentItem=null;public LegendsPage(){
// This call is required by the Windows.Forms Designer.
InitializeComponent();
// Apply font to the dialog
this.Font=DefaultFontFactory.DefaultWinFormsFont;LocalizeComponent();
// Every property input sits inside this tab control, so it stays disabled until OnSelectionChange
// receives a Legend. The alignment list offers only the nine values below, in this order, each
// wrapped as an EnumItem. OnSelectionChange selects an entry by building a fresh EnumItem for the
// legend's alignment.
tabControlProperties.Enabled=false;
// Fill in align combo box
comboBoxAlign.Items.Clear();Alignment[]alignments=new Alignment[]{Alignment.TopLeft,Alignment.TopRight,Alignment.BottomLeft,Alignment.BottomRight,Alignment.TopCenter,Alignment.BottomCenter,Alignment.MiddleLeft,Alignment.MiddleRight,Alignment.MiddleCenter};foreach(Alignment alignment in alignments)
comboBoxAlign.Items.Add(new ChartUtilities.EnumItem(alignment,typeof(Alignment)));}private void LocalizeComponent(){label1.Text=Globalization.strings.brh;label2.Text=Globalization.strings.bri;label4.Text=Globalization.strings.brj;label5.Text=Globalization.strings.brk;label6.Text=Globalization.strings.brl;panelGridLayout.Text=Globalization.strings.brp;labelName.Text=Globalization.strings.brm;panelCaption.Text=Globalization.strings.bro;panelPosition.Text=Globalization.strings.brr;cbInsideArea.Text=Globalization.strings.brd;
// Captions for the visibility checkboxes, the footer and header panels and both tab pages follow
// the same pattern as the labels above.
cbVisible.Text=Globalization.strings.bre;tabPage1.Text=Globalization.strings.brv;checkBoxFooterVisible.Text=Globalization.strings.brf;panel1.Text=Globalization.strings.brn;checkBoxHeaderVisible.Text=Globalization.strings.brg;panelHeader.Text=Globalization.strings.brq;tabPageTitles.Text=Globalization.strings.brw;
// These three radio buttons stand for the layouts that OnSelectionChange picks from the GridLayout
// row and column counts.
rbStyleColumn.Text=Globalization.strings.brs;rbStyleRow.Text=Globalization.strings.brt;rbStyleTable.Text=Globalization.strings.bru;}
/// <summary> 
/// Clean up any resources being used.
/// </summary>
protected override void Dispose(bool disposing){if(disposing){if(components!=null){components.Dispose();}}base.Dispose(disposing);}private void InitializeComponent(){System.ComponentModel.ComponentResourceManager resources=new System.ComponentModel.ComponentResourceManager(typeof(LegendsPage));this.panelGridLayout=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();this.rbStyleColumn=new System.Windows.Forms.RadioButton();this.rbStyleRow=new System.Windows.Forms.RadioButton();this.rbStyleTable=new System.Windows.Forms.RadioButton();this.label5=new System.Windows.Forms.Label();this.nudRows=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();this.nudColumns=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();this.label6=new System.Windows.Forms.Label();this.textBoxName=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();this.labelName=new System.Windows.Forms.Label();this.panelCaption=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();this.tbarFont=new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();this.panelPosition=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();this.nudMarginY=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();this.nudMarginX=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatNumericUpDown();this.label4=new System.Windows.Forms.Label();this.comboBoxDockTo=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();this.comboBoxAlign=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatComboBox();this.label2=new System.Windows.Forms.Label();this.label1=new System.Windows.Forms.Label();this.cbInsideArea=new System.Windows.Forms.CheckBox();this.cbVisible=new System.Windows.Forms.CheckBox();this.tabControlProperties=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.TabControlEx();this.tabPage1=new System.Windows.Forms.TabPage();this.tabPageTitles=new System.Windows.Forms.TabPage();this.panel1=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();this.textBoxFooter=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();this.toolBarFontFooter=new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();this.checkBoxFooterVisible=new System.Windows.Forms.CheckBox();this.panelHeader=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.YaPanel();this.textBoxHeader=new GrapeCity.QuaveRen.Chart.Win.Designer.Controls.FlatTextBox();this.toolBarFontHeader=new GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars.ToolBarFont();this.checkBoxHeaderVisible=new System.Windows.Forms.CheckBox();this.panelGridLayout.SuspendLayout();((System.ComponentModel.ISupportInitialize)(this.nudRows)).BeginInit();((System.ComponentModel.ISupportInitialize)(this.nudColumns)).BeginInit();this.panelCaption.SuspendLayout();this.panelPosition.SuspendLayout();((System.ComponentModel.ISupportInitialize)(this.nudMarginY)).BeginInit();((System.ComponentModel.ISupportInitialize)(this.nudMarginX)).BeginInit();this.tabControlProperties.SuspendLayout();this.tabPage1.SuspendLayout();this.tabPageTitles.SuspendLayout();this.panel1.SuspendLayout();this.panelHeader.SuspendLayout();this.SuspendLayout();
// 
// panelGridLayout
// 
resources.ApplyResources(this.panelGridLayout,"panelGridLayout");this.panelGridLayout.BorderColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(45)))),((int)(((byte)(150)))));this.panelGridLayout.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;this.panelGridLayout.BorderWidth=1;this.panelGridLayout.Controls.Add(this.rbStyleColumn);this.panelGridLayout.Controls.Add(this.rbStyleRow);this.panelGridLayout.Controls.Add(this.rbStyleTable);this.panelGridLayout.Controls.Add(this.label5);this.panelGridLayout.Controls.Add(this.nudRows);this.panelGridLayout.Controls.Add(this.nudColumns);this.panelGridLayout.Controls.Add(this.label6);this.panelGridLayout.EndColor=System.Drawing.Color.FromArgb(((int)(((byte)(3)))),((int)(((byte)(56)))),((int)(((byte)(147)))));this.panelGridLayout.Expandable=false;this.panelGridLayout.GradientMode=System.Drawing.Drawing2D.LinearGradientMode.Vertical;this.panelGridLayout.Name="panelGridLayout";this.panelGridLayout.PanelState=GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;this.panelGridLayout.StartColor=System.Drawing.Color.FromArgb(((int)(((byte)(89)))),((int)(((byte)(135)))),((int)(((byte)(214)))));this.panelGridLayout.TabStop=false;this.panelGridLayout.TitleColor=System.Drawing.Color.White;this.panelGridLayout.TitleFont=new System.Drawing.Font("Microsoft Sans Serif",9F);
// 
// rbStyleColumn
// 
resources.ApplyResources(this.rbStyleColumn,"rbStyleColumn");this.rbStyleColumn.Name="rbStyleColumn";this.rbStyleColumn.CheckedChanged+=new System.EventHandler(this.rbStyleColumn_CheckedChanged);
// 
// rbStyleRow
// 
resources.ApplyResources(this.rbStyleRow,"rbStyleRow");this.rbStyleRow.Name="rbStyleRow";this.rbStyleRow.CheckedChanged+=new System.EventHandler(this.rbStyleRow_CheckedChanged);
// 
// rbStyleTable
// 
resources.ApplyResources(this.rbStyleTable,"rbStyleTable");this.rbStyleTable.Name="rbStyleTable";this.rbStyleTable.CheckedChanged+=new System.EventHandler(this.rbStyleTable_CheckedChanged);
// 
// label5
// 
resources.ApplyResources(this.label5,"label5");this.label5.Name="label5";
// 
// nudRows
// 
resources.ApplyResources(this.nudRows,"nudRows");this.nudRows.Maximum=new decimal(new int[]{10,0,0,0});this.nudRows.Name="nudRows";this.nudRows.ValueChanged+=new System.EventHandler(this.nudRows_ValueChanged);this.nudRows.Validated+=new System.EventHandler(this.nudRows_ValueChanged);
// 
// nudColumns
// 
resources.ApplyResources(this.nudColumns,"nudColumns");this.nudColumns.Maximum=new decimal(new int[]{10,0,0,0});this.nudColumns.Name="nudColumns";this.nudColumns.ValueChanged+=new System.EventHandler(this.nudColumns_ValueChanged);this.nudColumns.Validated+=new System.EventHandler(this.nudColumns_ValueChanged);
// 
// label6
// 
resources.ApplyResources(this.label6,"label6");this.label6.Name="label6";
// 
// textBoxName
// 
resources.ApplyResources(this.textBoxName,"textBoxName");this.textBoxName.Name="textBoxName";this.textBoxName.Validated+=new System.EventHandler(this.textBoxName_Validated);
// 
// labelName
// 
resources.ApplyResources(this.labelName,"labelName");this.labelName.Name="labelName";
// 
// panelCaption
// 
resources.ApplyResources(this.panelCaption,"panelCaption");this.panelCaption.BorderColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(45)))),((int)(((byte)(150)))));this.panelCaption.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;this.panelCaption.BorderWidth=1;this.panelCaption.Controls.Add(this.tbarFont);this.panelCaption.EndColor=System.Drawing.Color.FromArgb(((int)(((byte)(3)))),((int)(((byte)(56)))),((int)(((byte)(147)))));this.panelCaption.Expandable=false;this.panelCaption.GradientMode=System.Drawing.Drawing2D.LinearGradientMode.Vertical;this.panelCaption.Name="panelCaption";this.panelCaption.PanelState=GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;this.panelCaption.StartColor=System.Drawing.Color.FromArgb(((int)(((byte)(89)))),((int)(((byte)(135)))),((int)(((byte)(214)))));this.panelCaption.TabStop=false;this.panelCaption.TitleColor=System.Drawing.Color.White;this.panelCaption.TitleFont=new System.Drawing.Font("Microsoft Sans Serif",9F);
// 
// tbarFont
// 
resources.ApplyResources(this.tbarFont,"tbarFont");this.tbarFont.IsStyleAvailable=false;this.tbarFont.Name="tbarFont";
// 
// panelPosition
// 
this.panelPosition.BorderColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(45)))),((int)(((byte)(150)))));this.panelPosition.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;this.panelPosition.BorderWidth=1;this.panelPosition.Controls.Add(this.nudMarginY);this.panelPosition.Controls.Add(this.nudMarginX);this.panelPosition.Controls.Add(this.label4);this.panelPosition.Controls.Add(this.comboBoxDockTo);this.panelPosition.Controls.Add(this.comboBoxAlign);this.panelPosition.Controls.Add(this.label2);this.panelPosition.Controls.Add(this.label1);this.panelPosition.Controls.Add(this.cbInsideArea);this.panelPosition.EndColor=System.Drawing.Color.FromArgb(((int)(((byte)(3)))),((int)(((byte)(56)))),((int)(((byte)(147)))));this.panelPosition.Expandable=false;resources.ApplyResources(this.panelPosition,"panelPosition");this.panelPosition.GradientMode=System.Drawing.Drawing2D.LinearGradientMode.Vertical;this.panelPosition.Name="panelPosition";this.panelPosition.PanelState=GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;this.panelPosition.StartColor=System.Drawing.Color.FromArgb(((int)(((byte)(89)))),((int)(((byte)(135)))),((int)(((byte)(214)))));this.panelPosition.TabStop=false;this.panelPosition.TitleColor=System.Drawing.Color.White;this.panelPosition.TitleFont=new System.Drawing.Font("Microsoft Sans Serif",9F);
// 
// nudMarginY
// 
this.nudMarginY.Increment=new decimal(new int[]{4,0,0,0});resources.ApplyResources(this.nudMarginY,"nudMarginY");this.nudMarginY.Maximum=new decimal(new int[]{999,0,0,0});this.nudMarginY.Name="nudMarginY";this.nudMarginY.ValueChanged+=new System.EventHandler(this.nudMarginY_ValueChanged);this.nudMarginY.Validated+=new System.EventHandler(this.nudMarginY_ValueChanged);
// 
// nudMarginX
// 
this.nudMarginX.Increment=new decimal(new int[]{4,0,0,0});resources.ApplyResources(this.nudMarginX,"nudMarginX");this.nudMarginX.Maximum=new decimal(new int[]{999,0,0,0});this.nudMarginX.Name="nudMarginX";this.nudMarginX.ValueChanged+=new System.EventHandler(this.nudMarginX_ValueChanged);this.nudMarginX.Validated+=new System.EventHandler(this.nudMarginX_ValueChanged);
// 
// label4
// 
resources.ApplyResources(this.label4,"label4");this.label4.Name="label4";
// 
// comboBoxDockTo
// 
this.comboBoxDockTo.DropDownStyle=System.Windows.Forms.ComboBoxStyle.DropDownList;resources.ApplyResources(this.comboBoxDockTo,"comboBoxDockTo");this.comboBoxDockTo.Name="comboBoxDockTo";this.comboBoxDockTo.SelectedIndexChanged+=new System.EventHandler(this.comboBoxDockTo_SelectedIndexChanged);
// 
// comboBoxAlign
// 
this.comboBoxAlign.DropDownStyle=System.Windows.Forms.ComboBoxStyle.DropDownList;resources.ApplyResources(this.comboBoxAlign,"comboBoxAlign");this.comboBoxAlign.Name="comboBoxAlign";this.comboBoxAlign.SelectedIndexChanged+=new System.EventHandler(this.comboBoxAlign_SelectedIndexChanged);
// 
// label2
// 
resources.ApplyResources(this.label2,"label2");this.label2.Name="label2";
// 
// label1
// 
resources.ApplyResources(this.label1,"label1");this.label1.Name="label1";
// 
// cbInsideArea
// 
resources.ApplyResources(this.cbInsideArea,"cbInsideArea");this.cbInsideArea.Name="cbInsideArea";this.cbInsideArea.CheckedChanged+=new System.EventHandler(this.cbInsideArea_CheckedChanged);
// 
// cbVisible
// 
resources.ApplyResources(this.cbVisible,"cbVisible");this.cbVisible.Name="cbVisible";this.cbVisible.CheckedChanged+=new System.EventHandler(this.cbVisible_CheckedChanged);
// 
// tabControlProperties
// 
this.tabControlProperties.ActiveFrameColor=System.Drawing.Color.AliceBlue;resources.ApplyResources(this.tabControlProperties,"tabControlProperties");this.tabControlProperties.Controls.Add(this.tabPage1);this.tabControlProperties.Controls.Add(this.tabPageTitles);this.tabControlProperties.InactiveColor=System.Drawing.Color.FromArgb(((int)(((byte)(125)))),((int)(((byte)(165)))),((int)(((byte)(224)))));this.tabControlProperties.InactiveFrameColor=System.Drawing.Color.FromArgb(((int)(((byte)(202)))),((int)(((byte)(225)))),((int)(((byte)(252)))));this.tabControlProperties.Name="tabControlProperties";this.tabControlProperties.OutlineColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(45)))),((int)(((byte)(150)))));this.tabControlProperties.SelectedIndex=0;this.tabControlProperties.TabFont=new System.Drawing.Font("Microsoft Sans Serif",8F);this.tabControlProperties.TextColor=System.Drawing.Color.Black;
// 
// tabPage1
// 
this.tabPage1.BackColor=System.Drawing.Color.AliceBlue;this.tabPage1.Controls.Add(this.panelCaption);this.tabPage1.Controls.Add(this.panelPosition);this.tabPage1.Controls.Add(this.panelGridLayout);this.tabPage1.Controls.Add(this.cbVisible);this.tabPage1.Controls.Add(this.textBoxName);this.tabPage1.Controls.Add(this.labelName);resources.ApplyResources(this.tabPage1,"tabPage1");this.tabPage1.Name="tabPage1";
// 
// tabPageTitles
// 
this.tabPageTitles.BackColor=System.Drawing.Color.AliceBlue;this.tabPageTitles.Controls.Add(this.panel1);this.tabPageTitles.Controls.Add(this.panelHeader);resources.ApplyResources(this.tabPageTitles,"tabPageTitles");this.tabPageTitles.Name="tabPageTitles";
// 
// panel1
// 
resources.ApplyResources(this.panel1,"panel1");this.panel1.BorderColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(45)))),((int)(((byte)(150)))));this.panel1.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;this.panel1.BorderWidth=1;this.panel1.Controls.Add(this.textBoxFooter);this.panel1.Controls.Add(this.toolBarFontFooter);this.panel1.Controls.Add(this.checkBoxFooterVisible);this.panel1.EndColor=System.Drawing.Color.FromArgb(((int)(((byte)(3)))),((int)(((byte)(56)))),((int)(((byte)(147)))));this.panel1.Expandable=false;this.panel1.GradientMode=System.Drawing.Drawing2D.LinearGradientMode.Vertical;this.panel1.Name="panel1";this.panel1.PanelState=GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;this.panel1.StartColor=System.Drawing.Color.FromArgb(((int)(((byte)(89)))),((int)(((byte)(135)))),((int)(((byte)(214)))));this.panel1.TabStop=false;this.panel1.TitleColor=System.Drawing.Color.White;this.panel1.TitleFont=new System.Drawing.Font("Microsoft Sans Serif",9F);
// 
// textBoxFooter
// 
resources.ApplyResources(this.textBoxFooter,"textBoxFooter");this.textBoxFooter.Name="textBoxFooter";this.textBoxFooter.TextChanged+=new System.EventHandler(this.textBoxFooter_TextChanged);
// 
// toolBarFontFooter
// 
resources.ApplyResources(this.toolBarFontFooter,"toolBarFontFooter");this.toolBarFontFooter.IsStyleAvailable=false;this.toolBarFontFooter.Name="toolBarFontFooter";
// 
// checkBoxFooterVisible
// 
resources.ApplyResources(this.checkBoxFooterVisible,"checkBoxFooterVisible");this.checkBoxFooterVisible.Name="checkBoxFooterVisible";this.checkBoxFooterVisible.CheckedChanged+=new System.EventHandler(this.checkBoxFooterVisible_CheckedChanged);
// 
// panelHeader
// 
resources.ApplyResources(this.panelHeader,"panelHeader");this.panelHeader.BorderColor=System.Drawing.Color.FromArgb(((int)(((byte)(0)))),((int)(((byte)(45)))),((int)(((byte)(150)))));this.panelHeader.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;this.panelHeader.BorderWidth=1;this.panelHeader.Controls.Add(this.textBoxHeader);this.panelHeader.Controls.Add(this.toolBarFontHeader);this.panelHeader.Controls.Add(this.checkBoxHeaderVisible);this.panelHeader.EndColor=System.Drawing.Color.FromArgb(((int)(((byte)(3)))),((int)(((byte)(56)))),((int)(((byte)(147)))));this.panelHeader.Expandable=false;this.panelHeader.GradientMode=System.Drawing.Drawing2D.LinearGradientMode.Vertical;this.panelHeader.Name="panelHeader";this.panelHeader.PanelState=GrapeCity.QuaveRen.Chart.Win.Designer.Controls.PanelState.Expanded;this.panelHeader.StartColor=System.Drawing.Color.FromArgb(((int)(((byte)(89)))),((int)(((byte)(135)))),((int)(((byte)(214)))));this.panelHeader.TabStop=false;this.panelHeader.TitleColor=System.Drawing.Color.White;this.panelHeader.TitleFont=new System.Drawing.Font("Microsoft Sans Serif",9F);
// 
// textBoxHeader
// 
resources.ApplyResources(this.textBoxHeader,"textBoxHeader");this.textBoxHeader.Name="textBoxHeader";this.textBoxHeader.TextChanged+=new System.EventHandler(this.textBoxHeader_TextChanged);
// 
// toolBarFontHeader
// 
resources.ApplyResources(this.toolBarFontHeader,"toolBarFontHeader");this.toolBarFontHeader.IsStyleAvailable=false;this.toolBarFontHeader.Name="toolBarFontHeader";
// 
// checkBoxHeaderVisible
// 
resources.ApplyResources(this.checkBoxHeaderVisible,"checkBoxHeaderVisible");this.checkBoxHeaderVisible.Name="checkBoxHeaderVisible";this.checkBoxHeaderVisible.CheckedChanged+=new System.EventHandler(this.checkBoxHeaderVisible_CheckedChanged);
// 
// LegendsPage
// 
resources.ApplyResources(this,"$this");this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Dpi;this.BackColor=System.Drawing.Color.AliceBlue;this.Controls.Add(this.tabControlProperties);this.Name="LegendsPage";this.panelGridLayout.ResumeLayout(false);this.panelGridLayout.PerformLayout();((System.ComponentModel.ISupportInitialize)(this.nudRows)).EndInit();((System.ComponentModel.ISupportInitialize)(this.nudColumns)).EndInit();this.panelCaption.ResumeLayout(false);this.panelPosition.ResumeLayout(false);this.panelPosition.PerformLayout();((System.ComponentModel.ISupportInitialize)(this.nudMarginY)).EndInit();((System.ComponentModel.ISupportInitialize)(this.nudMarginX)).EndInit();this.tabControlProperties.ResumeLayout(false);this.tabPage1.ResumeLayout(false);this.tabPage1.PerformLayout();this.tabPageTitles.ResumeLayout(false);this.panel1.ResumeLayout(false);this.panel1.PerformLayout();this.panelHeader.ResumeLayout(false);this.panelHeader.PerformLayout();this.ResumeLayout(false);}public CollectionEditor CollMgr{set{collMgr=value;}}public ChartDesignerForm Form{set{}}public SharpGraph Control{set{graphControl=value;
// Fill in align area combo box
ChartUtilities.PopulateComboBox(graphControl.ChartAreas,comboBoxDockTo,true);}}public void OnCollectionChange(CollectionType type){if(type!=CollectionType.Legends) return;if(graphControl==null)return;
// Fill in align area combo box
ChartUtilities.PopulateComboBox(graphControl.ChartAreas,comboBoxDockTo,true);}public void OnSelectionChange(object selectedItem){if(currentItem==selectedItem)return;currentItem=selectedItem as Legend;tabControlProperties.Enabled=currentItem!=null;if(currentItem!=null){
// Returning early when the same object is selected again skips reloading the inputs. currentItem
// is set before the inputs are filled, so the checkbox and combo assignments here raise handlers
// that write the same values back to the legend. When the legend has no dock area, or its area is
// not in the list, index 0 is chosen. comboBoxDockTo_SelectedIndexChanged then stores that entry
// as DockArea, or null if it is not a ChartArea.
cbVisible.Checked=currentItem.Visible;cbInsideArea.Checked=currentItem.DockInsideArea;textBoxName.Text=currentItem.Name;tbarFont.InitFrom(currentItem.LabelsFont);comboBoxAlign.SelectedItem=new ChartUtilities.EnumItem(currentItem.Alignment,typeof(Alignment));if(currentItem.DockArea==null||!comboBoxDockTo.Items.Contains(currentItem.DockArea))comboBoxDockTo.SelectedIndex=0;else
comboBoxDockTo.SelectedItem=currentItem.DockArea;// Position / custom margins are only alowed when DockToChartArea is set
// Margins are editable only while the legend docks inside its area, and
// cbInsideArea_CheckedChanged keeps this in step later. The layout style follows from the counts:
// Rows 0 means column style, otherwise Columns 0 means row style, otherwise table. So Rows 0 with
// Columns 3 gives column style, and Rows 2 with Columns 3 gives table. The radio handlers run on
// every state change, including when a button is unchecked, and do not test Checked. The column
// handler forces Rows to 0 and Columns to at least 1, then writes both counts to the legend.
nudMarginX.Enabled=nudMarginY.Enabled=currentItem.DockInsideArea;nudMarginX.Value=currentItem.MarginX;nudMarginY.Value=currentItem.MarginY;nudRows.Value=currentItem.GridLayout.Rows;nudColumns.Value=currentItem.GridLayout.Columns;if(currentItem.GridLayout.Rows==0)rbStyleColumn.Checked=true;else if(currentItem.GridLayout.Columns==0)rbStyleRow.Checked=true;else
rbStyleTable.Checked=true;
// title tab
checkBoxHeaderVisible.Checked=currentItem.Header.Visible;//title
// Setting Text raises textBoxHeader_TextChanged, which stores the same text in Header. The header
// font toolbar is initialised from the Header object, while the caption toolbar above is
// initialised from LabelsFont.
textBoxHeader.Text=currentItem.Header.Text;toolBarFontHeader.InitFrom(currentItem.Header);
// footer
checkBoxFooterVisible.Checked=currentItem.Footer.Visible;
// OnItemAddEvent names a new legend through ResolveItemName with the base Legend, copies that name
// into the header text, and sets BottomLeft alignment and visibility. ActivateItem looks only at
// the last element: a non-Legend returns false and an empty list returns true. A Legend is
// selected in the editor and removed, and if a Title now ends the list the Titles tab is shown.
// For example, a list holding a Title then a Legend ends as just the Title, with the Titles tab
// active, and returns true. The name is stored on Validated, while header and footer texts update
// on every text change.
textBoxFooter.Text=currentItem.Footer.Text;toolBarFontFooter.InitFrom(currentItem.Footer);}}public void OnItemAddEvent(out object newItem){Legend legend=new Legend();legend.Name=ChartUtilities.ResolveItemName("Legend",collMgr);legend.Header.Text=legend.Name;legend.Alignment=Alignment.BottomLeft;legend.Visible=true;newItem=legend;}
/// <summary>
/// Selects the last legend of the collection and removes it from the collection.
/// </summary>
/// <param name="parentCollection"></param>
public bool ActivateItem(ArrayList parentCollection){for(int i=parentCollection.Count;i>0;){if(parentCollection[i-1].GetType()==typeof(Legend)){if(collMgr!=null)collMgr.SelectedItem=parentCollection[i-1];parentCollection.RemoveAt(--i);if(i>0&&parentCollection[i-1].GetType()==typeof(Title)){tabControlProperties.SelectedTab=tabPageTitles;}return true;}else{return false;}}return true;}private void textBoxName_Validated(object sender,System.EventArgs e){currentItem.Name=((TextBox)sender).Text;if(collMgr!=null)collMgr.UpdateItemName(currentItem);}private void comboBoxAlign_SelectedIndexChanged(object sender,System.EventArgs e){ChartUtilities.EnumItem alignment=(ChartUtilities.EnumItem)comboBoxAlign.SelectedItem;if(currentItem!=null)currentItem.Alignment=(Alignment)alignment.Value;}private void comboBoxDockTo_SelectedIndexChanged(object sender,System.EventArgs e){ChartArea area=comboBoxDockTo.SelectedItem as ChartArea;if(currentItem!=null&&currentItem.DockArea!=area)currentItem.DockArea=area;}private void cbInsideArea_CheckedChanged(object sender,System.EventArgs e){if(currentItem!=null){currentItem.DockInsideArea=cbInsideArea.Checked;
// Position / custom margins are only alowed when DockToChartArea is set
nudMarginX.Enabled=nudMarginY.Enabled=currentItem.DockInsideArea;}}private void cbVisible_CheckedChanged(object sender,System.EventArgs e){if(currentItem!=null)currentItem.Visible=cbVisible.Checked;}private void nudMarginX_ValueChanged(object sender,System.EventArgs e){if(currentItem!=null)currentItem.MarginX=(int)nudMarginX.Value;}private void nudMarginY_ValueChanged(object sender,System.EventArgs e){currentItem.MarginY=(int)nudMarginY.Value;}private void rbStyleColumn_CheckedChanged(object sender,System.EventArgs e){nudColumns.Minimum=1;nudRows.Minimum=0;nudRows.Value=0;nudColumns.Value=Math.Max(nudColumns.Value,1);nudColumns.Enabled=true;nudRows.Enabled=false;currentItem.GridLayout.Rows=(int)nudRows.Value;currentItem.GridLayout.Columns=(int)nudColumns.Value;}private void rbStyleRow_CheckedChanged(object sender,System.EventArgs e){nudColumns.Minimum=0;nudRows.Minimum=1;nudColumns.Value=0;nudRows.Value=Math.Max(nudRows.Value,1);nudRows.Enabled=true;nudColumns.Enabled=false;currentItem.GridLayout.Rows=(int)nudRows.Value;currentItem.GridLayout.Columns=(int)nudColumns.Value;}private void rbStyleTable_CheckedChanged(object sender,System.EventArgs e){nudColumns.Minimum=0;nudRows.Minimum=0;nudRows.Enabled=true;nudColumns.Enabled=true;}private void nudRows_ValueChanged(object sender,System.EventArgs e){currentItem.GridLayout.Rows=(int)nudRows.Value;}private void nudColumns_ValueChanged(object sender,System.EventArgs e){currentItem.GridLayout.Columns=(int)nudColumns.Value;}private void checkBoxHeaderVisible_CheckedChanged(object sender,System.EventArgs e){currentItem.Header.Visible=((CheckBox)sender).Checked;}private void checkBoxFooterVisible_CheckedChanged(object sender,System.EventArgs e){currentItem.Footer.Visible=((CheckBox)sender).Checked;}private void textBoxHeader_TextChanged(object sender,System.EventArgs e){currentItem.Header.Text=((TextBox)sender).Text;}private void textBoxFooter_TextChanged(object sender,System.EventArgs e){currentItem.Footer.Text=((TextBox)sender).Text;}}}
