namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
  partial class MainToolstrip
  {
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainToolstrip));
            this._tsbToogleSidebar = new System.Windows.Forms.ToolStripButton();
            this._tsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbPrint = new System.Windows.Forms.ToolStripButton();
            this._tsSep5 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbCopy = new System.Windows.Forms.ToolStripButton();
            this._tsSep4 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbZoomOut = new System.Windows.Forms.ToolStripButton();
            this._tstbCurrentZoom = new System.Windows.Forms.ToolStripControlHost(new global::GrapeCity.QuaveRen.Viewer.Win.Controls.ZoomComboBox());
            this._tsbZoomIn = new System.Windows.Forms.ToolStripButton();
            this._tsSep2 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbFitWidth = new System.Windows.Forms.ToolStripButton();
            this._tsbFitPage = new System.Windows.Forms.ToolStripButton();
            this._tsSep3 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbSinglePage = new System.Windows.Forms.ToolStripButton();
            this._tsbContinuousMode = new System.Windows.Forms.ToolStripButton();
            this._tsbMultiPageMode = new global::GrapeCity.QuaveRen.Viewer.Win.Controls.MultiPageDropDownButton();
            this._tsbFind = new System.Windows.Forms.ToolStripButton();
            this._tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this._tsbGalleyMode = new System.Windows.Forms.ToolStripButton();
            this._cancelButton = new System.Windows.Forms.ToolStripButton();
            this._tsSep6 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbPanMode = new System.Windows.Forms.ToolStripButton();
            this._tsbCopySelect = new System.Windows.Forms.ToolStripButton();
            this._tsbSnapshot = new System.Windows.Forms.ToolStripButton();
            this._tsSep7 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbFirstPage = new System.Windows.Forms.ToolStripButton();
            this._tsbPrevPage = new System.Windows.Forms.ToolStripButton();
            this._tstbCurrent = new System.Windows.Forms.ToolStripTextBox();
            this._tsbNextPage = new System.Windows.Forms.ToolStripButton();
            this._tsbLastPage = new System.Windows.Forms.ToolStripButton();
            this._tsSep8 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbHistoryBack = new System.Windows.Forms.ToolStripButton();
            this._tsbHistoryForward = new System.Windows.Forms.ToolStripButton();
            this._tsSep9 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbBackToParent = new System.Windows.Forms.ToolStripButton();
            this._tsSep10 = new System.Windows.Forms.ToolStripSeparator();
            this._tsSep11 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbAnnotations = new System.Windows.Forms.ToolStripDropDownButton();
            this.annotationsDropdown = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolStripAnnotationDropDown();
            this._tsSep12 = new System.Windows.Forms.ToolStripSeparator();
            this._tsbTouchMode = new System.Windows.Forms.ToolStripButton();
            this.SuspendLayout();
            // 
            // _tsbToogleSidebar
            // 
            this._tsbToogleSidebar.CheckOnClick = true;
            this._tsbToogleSidebar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbToogleSidebar.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_toc;
            resources.ApplyResources(this._tsbToogleSidebar, "tsbToogleSidebar");
            this._tsbToogleSidebar.Name = "tsbToogleSidebar";
            // 
            // _tsSep1
            // 
            this._tsSep1.Name = "tsSep1";
            resources.ApplyResources(this._tsSep1, "tsSep1");
            // 
            // _tsbPrint
            // 
            this._tsbPrint.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_print;
            resources.ApplyResources(this._tsbPrint, "tsbPrint");
            this._tsbPrint.Name = "tsbPrint";
            // 
            // _tsSep5
            // 
            this._tsSep5.Name = "tsSep5";
            resources.ApplyResources(this._tsSep5, "tsSep5");
            // 
            // _tsbCopy
            // 
            this._tsbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbCopy.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Copy;
            resources.ApplyResources(this._tsbCopy, "tsbCopy");
            this._tsbCopy.Name = "tsbCopy";
            // 
            // _tsSep4
            // 
            this._tsSep4.Name = "tsSep4";
            resources.ApplyResources(this._tsSep4, "tsSep4");
            // 
            // _tsbZoomOut
            // 
            this._tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbZoomOut.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_zoomout;
            resources.ApplyResources(this._tsbZoomOut, "tsbZoomOut");
            this._tsbZoomOut.Name = "tsbZoomOut";
            // 
            // _tstbCurrentZoom
            // 
            this._tstbCurrentZoom.Name = "tstbCurrentZoom";
            resources.ApplyResources(this._tstbCurrentZoom, "tstbCurrentZoom");
            // 
            // _tsbZoomIn
            // 
            this._tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbZoomIn.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_zoomin;
            resources.ApplyResources(this._tsbZoomIn, "tsbZoomIn");
            this._tsbZoomIn.Name = "tsbZoomIn";
            // 
            // _tsSep2
            // 
            this._tsSep2.Name = "tsSep2";
            resources.ApplyResources(this._tsSep2, "tsSep2");
            // 
            // _tsbFitWidth
            // 
            this._tsbFitWidth.CheckOnClick = true;
            this._tsbFitWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbFitWidth.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_fitWidth;
            resources.ApplyResources(this._tsbFitWidth, "tsbFitWidth");
            this._tsbFitWidth.Name = "tsbFitWidth";
            // 
            // _tsbFitPage
            // 
            this._tsbFitPage.CheckOnClick = true;
            this._tsbFitPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbFitPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_fitPage;
            resources.ApplyResources(this._tsbFitPage, "tsbFitPage");
            this._tsbFitPage.Name = "tsbFitPage";
            // 
            // _tsSep3
            // 
            this._tsSep3.Name = "tsSep3";
            resources.ApplyResources(this._tsSep3, "tsSep3");
            // 
            // _tsbSinglePage
            // 
            this._tsbSinglePage.CheckOnClick = true;
            this._tsbSinglePage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSinglePage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_singlepage;
            resources.ApplyResources(this._tsbSinglePage, "tsbSinglePage");
            this._tsbSinglePage.Name = "tsbSinglePage";
            // 
            // _tsbContinuousMode
            // 
            this._tsbContinuousMode.CheckOnClick = true;
            this._tsbContinuousMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbContinuousMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Continuous;
            resources.ApplyResources(this._tsbContinuousMode, "tsbContinuousMode");
            this._tsbContinuousMode.Name = "tsbContinuousMode";
            // 
            // _tsbFind
            // 
            this._tsbFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbFind.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_search;
            resources.ApplyResources(this._tsbFind, "tsbFind");
            this._tsbFind.Name = "tsbFind";
            // 
            // _tsbRefresh
            // 
            this._tsbRefresh.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Refresh;
            resources.ApplyResources(this._tsbRefresh, "tsbRefresh");
            this._tsbRefresh.Name = "tsbRefresh";
            // 
            // _tsbGalleyMode
            // 
            this._tsbGalleyMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbGalleyMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_GalleyMode;
            resources.ApplyResources(this._tsbGalleyMode, "tsbGalleyMode");
            this._tsbGalleyMode.Name = "tsbGalleyMode";
            // 
            // _tsbMultiPageMode
            // 
            this._tsbMultiPageMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbMultiPageMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_multipage;
            resources.ApplyResources(this._tsbMultiPageMode, "tsbMultiPageMode");
            this._tsbMultiPageMode.Name = "tsbMultiPageMode";
            // 
            // _cancelButton
            // 
            this._cancelButton.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.Close;
            resources.ApplyResources(this._cancelButton, "cancelButton");
            this._cancelButton.Name = "cancelButton";
            // 
            // _tsSep6
            // 
            this._tsSep6.Name = "tsSep6";
            resources.ApplyResources(this._tsSep6, "tsSep6");
            // 
            // _tsbPanMode
            // 
            this._tsbPanMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbPanMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModePan;
            resources.ApplyResources(this._tsbPanMode, "tsbPanMode");
            this._tsbPanMode.Name = "tsbPanMode";
            // 
            // _tsbCopySelect
            // 
            this._tsbCopySelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbCopySelect.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeCopySelect;
            resources.ApplyResources(this._tsbCopySelect, "tsbCopySelect");
            this._tsbCopySelect.Name = "tsbCopySelect";
            // 
            // _tsbSnapshot
            // 
            this._tsbSnapshot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbSnapshot.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeSnapshot;
            resources.ApplyResources(this._tsbSnapshot, "tsbSnapshot");
            this._tsbSnapshot.Name = "tsbSnapshot";
            // 
            // _tsSep7
            // 
            this._tsSep7.Name = "tsSep7";
            resources.ApplyResources(this._tsSep7, "tsSep7");
            // 
            // _tsbFirstPage
            // 
            this._tsbFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbFirstPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_firstpage;
            resources.ApplyResources(this._tsbFirstPage, "tsbFirstPage");
            this._tsbFirstPage.Name = "tsbFirstPage";
            // 
            // _tsbPrevPage
            // 
            this._tsbPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbPrevPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_previouspage;
            resources.ApplyResources(this._tsbPrevPage, "tsbPrevPage");
            this._tsbPrevPage.Name = "tsbPrevPage";
            // 
            // _tstbCurrent
            // 
            resources.ApplyResources(this._tstbCurrent, "tstbCurrent");
            this._tstbCurrent.Name = "tstbCurrent";
            // 
            // _tsbNextPage
            // 
            this._tsbNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbNextPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_nextpage;
            resources.ApplyResources(this._tsbNextPage, "tsbNextPage");
            this._tsbNextPage.Name = "tsbNextPage";
            // 
            // _tsbLastPage
            // 
            this._tsbLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbLastPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_lastpage;
            resources.ApplyResources(this._tsbLastPage, "tsbLastPage");
            this._tsbLastPage.Name = "tsbLastPage";
            // 
            // _tsSep8
            // 
            this._tsSep8.Name = "tsSep8";
            resources.ApplyResources(this._tsSep8, "tsSep8");
            // 
            // _tsbHistoryBack
            // 
            this._tsbHistoryBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbHistoryBack.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Backward;
            resources.ApplyResources(this._tsbHistoryBack, "tsbHistoryBack");
            this._tsbHistoryBack.Name = "tsbHistoryBack";
            // 
            // _tsbHistoryForward
            // 
            this._tsbHistoryForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbHistoryForward.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_forward;
            resources.ApplyResources(this._tsbHistoryForward, "tsbHistoryForward");
            this._tsbHistoryForward.Name = "tsbHistoryForward";
            // 
            // _tsSep9
            // 
            this._tsSep9.Name = "tsSep9";
            resources.ApplyResources(this._tsSep9, "tsSep9");
            // 
            // _tsbBackToParent
            // 
            this._tsbBackToParent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbBackToParent.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_BackToParent;
            resources.ApplyResources(this._tsbBackToParent, "tsbBackToParent");
            this._tsbBackToParent.Name = "tsbBackToParent";
            // 
            // _tsSep10
            // 
            this._tsSep10.Name = "tsSep10";
            resources.ApplyResources(this._tsSep10, "tsSep10");
            // 
            // _tsSep11
            // 
            this._tsSep11.Name = "tsSep11";
            resources.ApplyResources(this._tsSep11, "tsSep11");
            // 
            // _tsbAnnotations
            // 
            this.annotationsDropdown.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.annotationsDropdown.Name = "annotationsDropdown";
            resources.ApplyResources(this.annotationsDropdown, "annotationsDropdown");
            this._tsbAnnotations.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbAnnotations.DropDown = this.annotationsDropdown;
            this._tsbAnnotations.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation;
            resources.ApplyResources(this._tsbAnnotations, "tsbAnnotations");
            this._tsbAnnotations.Name = "tsbAnnotations";
            // 
            // _tsSep12
            // 
            this._tsSep12.Name = "tsSep12";
            resources.ApplyResources(this._tsSep12, "tsSep12");
            // 
            // _tsbTouchMode
            // 
            this._tsbTouchMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this._tsbTouchMode.CheckOnClick = true;
            this._tsbTouchMode.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this._tsbTouchMode.Image = GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_TouchMode;
            resources.ApplyResources(this._tsbTouchMode, "tsbTouchMode");
            this._tsbTouchMode.Name = "tsbTouchMode";
            // 
            // MainToolstrip
            // 
            this.AccessibleName = "toolStripMain";
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsbToogleSidebar,
            this._tsSep1,
            this._tsbPrint,
            this._tsbGalleyMode,
            this._tsSep5,
            this._tsbCopy,
            this._tsbFind,
            this._tsSep4,
            this._tsbZoomOut,
            this._tsbZoomIn,
            this._tstbCurrentZoom,
            this._tsSep2,
            this._tsbFitWidth,
            this._tsbFitPage,
            this._tsSep3,
            this._tsbSinglePage,
            this._tsbContinuousMode,
            this._tsbMultiPageMode,
            this._tsSep7,
            this._tsbFirstPage,
            this._tsbPrevPage,
            this._tstbCurrent,
            this._tsbNextPage,
            this._tsbLastPage,
            this._tsSep8,
            this._tsbHistoryBack,
            this._tsbHistoryForward,
            this._tsSep9,
            this._tsbBackToParent,
            this._tsSep10,
            this._tsbRefresh,
            this._cancelButton,
            this._tsSep6,
            this._tsbPanMode,
            this._tsbCopySelect,
            this._tsbSnapshot,
            this._tsSep11,
            this._tsbAnnotations,
            this._tsSep12,
            this._tsbTouchMode});
            this.ResumeLayout(false);

    }

    private System.Windows.Forms.ToolStripButton _tsbCopy;
    private System.Windows.Forms.ToolStripSeparator _tsSep1;
    private System.Windows.Forms.ToolStripButton _tsbPrint;
    private System.Windows.Forms.ToolStripButton _tsbZoomOut;
    private System.Windows.Forms.ToolStripControlHost _tstbCurrentZoom;
    private System.Windows.Forms.ToolStripButton _tsbZoomIn;
    private System.Windows.Forms.ToolStripSeparator _tsSep2;
    private System.Windows.Forms.ToolStripButton _tsbFitWidth;
    private System.Windows.Forms.ToolStripButton _tsbFitPage;
    private System.Windows.Forms.ToolStripSeparator _tsSep3;
    private System.Windows.Forms.ToolStripButton _tsbSinglePage;
    private System.Windows.Forms.ToolStripButton _tsbContinuousMode;
    private System.Windows.Forms.ToolStripButton _tsbFind;
    private System.Windows.Forms.ToolStripButton _tsbRefresh;
    private System.Windows.Forms.ToolStripButton _tsbGalleyMode;
    private System.Windows.Forms.ToolStripSeparator _tsSep4;
    private System.Windows.Forms.ToolStripSeparator _tsSep5;
    private System.Windows.Forms.ToolStripButton _tsbToogleSidebar;
    private System.Windows.Forms.ToolStripButton _cancelButton;
    private System.Windows.Forms.ToolStripSeparator _tsSep6;
    private System.Windows.Forms.ToolStripButton _tsbPanMode;
    private System.Windows.Forms.ToolStripButton _tsbCopySelect;
    private System.Windows.Forms.ToolStripButton _tsbSnapshot;
    private System.Windows.Forms.ToolStripSeparator _tsSep7;
    private System.Windows.Forms.ToolStripButton _tsbFirstPage;
    private System.Windows.Forms.ToolStripButton _tsbPrevPage;
    private System.Windows.Forms.ToolStripTextBox _tstbCurrent;
    private System.Windows.Forms.ToolStripButton _tsbNextPage;
    private System.Windows.Forms.ToolStripButton _tsbLastPage;
    private System.Windows.Forms.ToolStripSeparator _tsSep8;
    private System.Windows.Forms.ToolStripButton _tsbHistoryBack;
    private System.Windows.Forms.ToolStripButton _tsbHistoryForward;
    private System.Windows.Forms.ToolStripSeparator _tsSep9;
    private System.Windows.Forms.ToolStripButton _tsbBackToParent;
    private System.Windows.Forms.ToolStripSeparator _tsSep10;
    private System.Windows.Forms.ToolStripSeparator _tsSep11;
    private System.Windows.Forms.ToolStripSeparator _tsSep12;
    private System.Windows.Forms.ToolStripButton _tsbTouchMode;

    private Controls.MultiPageDropDownButton _tsbMultiPageMode;
    private System.Windows.Forms.ToolStripDropDownButton _tsbAnnotations;
    private Controls.ToolStripAnnotationDropDown annotationsDropdown;
  }
}
