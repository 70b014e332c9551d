namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.QuaveRen.Viewer.Win.Controls;
    using GrapeCity.QuaveRen.Viewer.Win.Properties;
    using Controls = GrapeCity.QuaveRen.Viewer.Win.Controls;

    internal partial class TouchModeToolstrip
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TouchModeToolstrip));
            this.tsbToogleSidebar = new System.Windows.Forms.ToolStripButton();
            this.tsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.tsSep5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbCopy = new System.Windows.Forms.ToolStripButton();
            this.tsSep4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.tsbZoomIn = new System.Windows.Forms.ToolStripButton();
            this.tsSep2 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbFitWidth = new System.Windows.Forms.ToolStripButton();
            this.tsbFitPage = new System.Windows.Forms.ToolStripButton();
            this.tsSep3 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbGalleyMode = new System.Windows.Forms.ToolStripButton();
            this.tsbSinglePage = new System.Windows.Forms.ToolStripButton();
            this.tsbContinuousMode = new System.Windows.Forms.ToolStripButton();
            this.tsbFind = new System.Windows.Forms.ToolStripButton();
            this.tsbRefresh = new System.Windows.Forms.ToolStripButton();
            this.cancelButton = new System.Windows.Forms.ToolStripButton();
            this.tsSep6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPanMode = new System.Windows.Forms.ToolStripButton();
            this.tsbCopySelect = new System.Windows.Forms.ToolStripButton();
            this.tsbSnapshot = new System.Windows.Forms.ToolStripButton();
            this.tsSep7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbFirstPage = new System.Windows.Forms.ToolStripButton();
            this.tsbPrevPage = new System.Windows.Forms.ToolStripButton();
            this.tstbCurrent = new Controls.TouchModeToolStripTextBox();
            this.tsbNextPage = new System.Windows.Forms.ToolStripButton();
            this.tsbLastPage = new System.Windows.Forms.ToolStripButton();
            this.tsSep8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbHistoryBack = new System.Windows.Forms.ToolStripButton();
            this.tsbHistoryForward = new System.Windows.Forms.ToolStripButton();
            this.tsSep9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbBackToParent = new System.Windows.Forms.ToolStripButton();
            this.tsSep10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsSep11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsSep12 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTouchMode = new System.Windows.Forms.ToolStripButton();
            this.tstbCurrentZoom = new System.Windows.Forms.ToolStripControlHost(new TouchModeZoomComboBox());
            this.tsbMultiPageMode = new GrapeCity.QuaveRen.Viewer.Win.Controls.MultiPageDropDownButton();
            this.tsbAnnotations = new System.Windows.Forms.ToolStripDropDownButton();
            this.annotationsDropdown = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolStripAnnotationDropDown();
            this.SuspendLayout();
            // 
            // tsbToogleSidebar
            // 
            resources.ApplyResources(this.tsbToogleSidebar, "tsbToogleSidebar");
            this.tsbToogleSidebar.CheckOnClick = true;
            this.tsbToogleSidebar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToogleSidebar.Image = Resources.CmdIcon_toc_24px;
            this.tsbToogleSidebar.Name = "tsbToogleSidebar";
            // 
            // tsSep1
            // 
            this.tsSep1.Name = "tsSep1";
            resources.ApplyResources(this.tsSep1, "tsSep1");
            // 
            // tsbPrint
            // 
            resources.ApplyResources(this.tsbPrint, "tsbPrint");
            this.tsbPrint.Image = Resources.CmdIcon_print_24px;
            this.tsbPrint.Name = "tsbPrint";
            // 
            // tsSep5
            // 
            this.tsSep5.Name = "tsSep5";
            resources.ApplyResources(this.tsSep5, "tsSep5");
            // 
            // tsbCopy
            // 
            resources.ApplyResources(this.tsbCopy, "tsbCopy");
            this.tsbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCopy.Image = Resources.CmdIcon_Copy_24px;
            this.tsbCopy.Name = "tsbCopy";
            // 
            // tsSep4
            // 
            this.tsSep4.Name = "tsSep4";
            resources.ApplyResources(this.tsSep4, "tsSep4");
            // 
            // tsbZoomOut
            // 
            resources.ApplyResources(this.tsbZoomOut, "tsbZoomOut");
            this.tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomOut.Image = Resources.CmdIcon_zoomout_24px;
            this.tsbZoomOut.Name = "tsbZoomOut";
            // 
            // tsbZoomIn
            // 
            resources.ApplyResources(this.tsbZoomIn, "tsbZoomIn");
            this.tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomIn.Image = Resources.CmdIcon_zoomin_24px;
            this.tsbZoomIn.Name = "tsbZoomIn";
            // 
            // tsSep2
            // 
            this.tsSep2.Name = "tsSep2";
            resources.ApplyResources(this.tsSep2, "tsSep2");
            // 
            // tsbFitWidth
            // 
            resources.ApplyResources(this.tsbFitWidth, "tsbFitWidth");
            this.tsbFitWidth.CheckOnClick = true;
            this.tsbFitWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFitWidth.Image = Resources.CmdIcon_fitWidth_24px;
            this.tsbFitWidth.Name = "tsbFitWidth";
            // 
            // tsbFitPage
            // 
            resources.ApplyResources(this.tsbFitPage, "tsbFitPage");
            this.tsbFitPage.CheckOnClick = true;
            this.tsbFitPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFitPage.Image = Resources.CmdIcon_fitPage_24px;
            this.tsbFitPage.Name = "tsbFitPage";
            // 
            // tsSep3
            // 
            this.tsSep3.Name = "tsSep3";
            resources.ApplyResources(this.tsSep3, "tsSep3");
            // 
            // tsbGalleyMode
            // 
            resources.ApplyResources(this.tsbGalleyMode, "tsbGalleyMode");
            this.tsbGalleyMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGalleyMode.Image = Resources.CmdIcon_GalleyMode_24px;
            this.tsbGalleyMode.Name = "tsbGalleyMode";
            // 
            // tsbSinglePage
            // 
            resources.ApplyResources(this.tsbSinglePage, "tsbSinglePage");
            this.tsbSinglePage.CheckOnClick = true;
            this.tsbSinglePage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSinglePage.Image = Resources.CmdIcon_singlepage_24px;
            this.tsbSinglePage.Name = "tsbSinglePage";
            // 
            // tsbContinuousMode
            // 
            resources.ApplyResources(this.tsbContinuousMode, "tsbContinuousMode");
            this.tsbContinuousMode.CheckOnClick = true;
            this.tsbContinuousMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbContinuousMode.Image = Resources.CmdIcon_Continuous_24px;
            this.tsbContinuousMode.Name = "tsbContinuousMode";
            // 
            // tsbFind
            // 
            resources.ApplyResources(this.tsbFind, "tsbFind");
            this.tsbFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFind.Image = Resources.CmdIcon_search_24px;
            this.tsbFind.Name = "tsbFind";
            // 
            // tsbRefresh
            // 
            resources.ApplyResources(this.tsbRefresh, "tsbRefresh");
            this.tsbRefresh.Image = Resources.CmdIcon_Refresh_24px;
            this.tsbRefresh.Name = "tsbRefresh";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Image = Resources.Close_24px;
            this.cancelButton.Name = "cancelButton";
            // 
            // tsSep6
            // 
            this.tsSep6.Name = "tsSep6";
            resources.ApplyResources(this.tsSep6, "tsSep6");
            // 
            // tsbPanMode
            // 
            resources.ApplyResources(this.tsbPanMode, "tsbPanMode");
            this.tsbPanMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPanMode.Image = Resources.CmdIcon_MouseModePan_24px;
            this.tsbPanMode.Name = "tsbPanMode";
            // 
            // tsbCopySelect
            // 
            resources.ApplyResources(this.tsbCopySelect, "tsbCopySelect");
            this.tsbCopySelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCopySelect.Image = Resources.CmdIcon_MouseModeCopySelect_24px;
            this.tsbCopySelect.Name = "tsbCopySelect";
            // 
            // tsbSnapshot
            // 
            resources.ApplyResources(this.tsbSnapshot, "tsbSnapshot");
            this.tsbSnapshot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSnapshot.Image = Resources.CmdIcon_MouseModeSnapshot_24px;
            this.tsbSnapshot.Name = "tsbSnapshot";
            // 
            // tsSep7
            // 
            this.tsSep7.Name = "tsSep7";
            resources.ApplyResources(this.tsSep7, "tsSep7");
            // 
            // tsbFirstPage
            // 
            resources.ApplyResources(this.tsbFirstPage, "tsbFirstPage");
            this.tsbFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFirstPage.Image = Resources.CmdIcon_firstpage_24px;
            this.tsbFirstPage.Name = "tsbFirstPage";
            // 
            // tsbPrevPage
            // 
            resources.ApplyResources(this.tsbPrevPage, "tsbPrevPage");
            this.tsbPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPrevPage.Image = Resources.CmdIcon_previouspage_24px;
            this.tsbPrevPage.Name = "tsbPrevPage";
            // 
            // tstbCurrent
            // 
            resources.ApplyResources(this.tstbCurrent, "tstbCurrent");
            this.tstbCurrent.Name = "tstbCurrent";
            // 
            // tsbNextPage
            // 
            resources.ApplyResources(this.tsbNextPage, "tsbNextPage");
            this.tsbNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbNextPage.Image = Resources.CmdIcon_nextpage_24px;
            this.tsbNextPage.Name = "tsbNextPage";
            // 
            // tsbLastPage
            // 
            resources.ApplyResources(this.tsbLastPage, "tsbLastPage");
            this.tsbLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLastPage.Image = Resources.CmdIcon_lastpage_24px;
            this.tsbLastPage.Name = "tsbLastPage";
            // 
            // tsSep8
            // 
            this.tsSep8.Name = "tsSep8";
            resources.ApplyResources(this.tsSep8, "tsSep8");
            // 
            // tsbHistoryBack
            // 
            resources.ApplyResources(this.tsbHistoryBack, "tsbHistoryBack");
            this.tsbHistoryBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHistoryBack.Image = Resources.CmdIcon_Backward_24px;
            this.tsbHistoryBack.Name = "tsbHistoryBack";
            // 
            // tsbHistoryForward
            // 
            resources.ApplyResources(this.tsbHistoryForward, "tsbHistoryForward");
            this.tsbHistoryForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHistoryForward.Image = Resources.CmdIcon_forward_24px;
            this.tsbHistoryForward.Name = "tsbHistoryForward";
            // 
            // tsSep9
            // 
            this.tsSep9.Name = "tsSep9";
            resources.ApplyResources(this.tsSep9, "tsSep9");
            // 
            // tsbBackToParent
            // 
            resources.ApplyResources(this.tsbBackToParent, "tsbBackToParent");
            this.tsbBackToParent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbBackToParent.Image = Resources.CmdIcon_BackToParent_24px;
            this.tsbBackToParent.Name = "tsbBackToParent";
            // 
            // tsSep10
            // 
            this.tsSep10.Name = "tsSep10";
            resources.ApplyResources(this.tsSep10, "tsSep10");
            // 
            // tsSep11
            // 
            this.tsSep11.Name = "tsSep11";
            resources.ApplyResources(this.tsSep11, "tsSep11");
            // 
            // tsSep12
            // 
            this.tsSep12.Name = "tsSep12";
            resources.ApplyResources(this.tsSep12, "tsSep12");
            // 
            // tsbTouchMode
            // 
            resources.ApplyResources(this.tsbTouchMode, "tsbTouchMode");
            this.tsbTouchMode.CheckOnClick = true;
            this.tsbTouchMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTouchMode.Image = Resources.CmdIcon_TouchMode_24px;
            this.tsbTouchMode.Name = "tsbTouchMode";
            this.tsbTouchMode.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            // 
            // tstbCurrentZoom
            // 
            this.tstbCurrentZoom.Name = "tstbCurrentZoom";
            resources.ApplyResources(this.tstbCurrentZoom, "tstbCurrentZoom");
            // 
            // tsbMultiPageMode
            // 
            resources.ApplyResources(this.tsbMultiPageMode, "tsbMultiPageMode");
            this.tsbMultiPageMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbMultiPageMode.Image = Resources.CmdIcon_multipage_24px;
            this.tsbMultiPageMode.Name = "tsbMultiPageMode";
            // 
            // tsbAnnotations
            // 
            resources.ApplyResources(this.tsbAnnotations, "tsbAnnotations");
            this.tsbAnnotations.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAnnotations.DropDown = this.annotationsDropdown;
            this.tsbAnnotations.Image = Resources.CmdIcon_Annotation_24px;
            this.tsbAnnotations.Name = "tsbAnnotations";
            // 
            // annotationsDropdown
            // 
            this.annotationsDropdown.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            this.annotationsDropdown.Name = "annotationsDropdown";
            this.annotationsDropdown.OwnerItem = this.tsbAnnotations;
            resources.ApplyResources(this.annotationsDropdown, "annotationsDropdown");
            // 
            // TouchModeToolstrip
            // 
            this.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsbToogleSidebar,
            this.tsSep1,
            this.tsbPrint,
            this.tsbGalleyMode,
            this.tsSep5,
            this.tsbCopy,
            this.tsbFind,
            this.tsSep4,
            this.tsbZoomOut,
            this.tsbZoomIn,
            this.tstbCurrentZoom,
            this.tsSep2,
            this.tsbFitWidth,
            this.tsbFitPage,
            this.tsSep3,
            this.tsbSinglePage,
            this.tsbContinuousMode,
            this.tsbMultiPageMode,
            this.tsSep7,
            this.tsbFirstPage,
            this.tsbPrevPage,
            this.tstbCurrent,
            this.tsbNextPage,
            this.tsbLastPage,
            this.tsSep8,
            this.tsbHistoryBack,
            this.tsbHistoryForward,
            this.tsSep9,
            this.tsbBackToParent,
            this.tsSep10,
            this.tsbRefresh,
            this.cancelButton,
            this.tsSep6,
            this.tsbPanMode,
            this.tsbCopySelect,
            this.tsbSnapshot,
            this.tsSep11,
            this.tsbAnnotations,
            this.tsSep12,
            this.tsbTouchMode});
            this.ResumeLayout(false);
        }

        #endregion
        private ToolStripButton tsbCopy;
        private ToolStripSeparator tsSep1;
        private ToolStripButton tsbPrint;
        private ToolStripButton tsbZoomOut;
        private ToolStripControlHost tstbCurrentZoom;
        private ToolStripButton tsbZoomIn;
        private ToolStripSeparator tsSep2;
        private ToolStripButton tsbFitWidth;
        private ToolStripButton tsbFitPage;
        private ToolStripSeparator tsSep3;
        private ToolStripButton tsbSinglePage;
        private ToolStripButton tsbContinuousMode;
        private MultiPageDropDownButton tsbMultiPageMode;
        private ToolStripButton tsbFind;
        private ToolStripButton tsbRefresh;
        private ToolStripButton tsbGalleyMode;
        private ToolStripSeparator tsSep4;
        private ToolStripSeparator tsSep5;
        private ToolStripButton tsbToogleSidebar;
        private ToolStripButton cancelButton;
        private ToolStripSeparator tsSep6;
        private ToolStripButton tsbPanMode;
        private ToolStripButton tsbCopySelect;
        private ToolStripButton tsbSnapshot;
        private ToolStripSeparator tsSep7;
        private ToolStripButton tsbFirstPage;
        private ToolStripButton tsbPrevPage;
        private TouchModeToolStripTextBox tstbCurrent;
        private ToolStripButton tsbNextPage;
        private ToolStripButton tsbLastPage;
        private ToolStripSeparator tsSep8;
        private ToolStripButton tsbHistoryBack;
        private ToolStripButton tsbHistoryForward;
        private ToolStripSeparator tsSep9;
        private ToolStripButton tsbBackToParent;
        private ToolStripSeparator tsSep10;
        private ToolStripSeparator tsSep11;
        private ToolStripDropDownButton tsbAnnotations;
        private ToolStripAnnotationDropDown annotationsDropdown;
        private ToolStripSeparator tsSep12;
        private ToolStripButton tsbTouchMode;
    }
}
