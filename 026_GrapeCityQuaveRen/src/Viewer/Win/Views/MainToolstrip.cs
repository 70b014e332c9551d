/*
 * Builds a report viewer's main toolbar and ties each item to a ToolbarViewModel. The constructor
 * creates and lays out the items, sets localized tooltips, hides the grip and cancel button, and
 * scales the zoom list's item height to the screen DPI. BindToModel is then called once to wire
 * clicks and keys to model commands and to push model property changes back into each item's
 * Checked, Enabled, Visible or Text state. The _disposed flag, set in Dispose, is read by several
 * bound callbacks so late model notifications skip the page box. GetElements and GetChildControls
 * expose the hosted controls' parts to the theming code.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.QuaveRen.Viewer.Win.Internal;
using GrapeCity.QuaveRen.Viewer.Win.Properties;
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using GrapeCity.QuaveRen.Viewer.Win.Views;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	/// <summary>
	/// Implements IColorableControl so theming can recolor the page box, the multi-page drop-down
	/// and the zoom combo, which paint themselves rather than through the strip's renderer.
	/// </summary>
	[Obfuscation(Feature = "renaming", Exclude = true)]
	internal class MainToolstrip : ToolStrip, IColorableControl
	{
		private IContainer components;
		/// <summary>
		/// Set by Dispose and checked in the page-box bindings, which can still fire after the
		/// toolbar has been disposed.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// The "as" cast gives null if the host holds another control type; InitializeComponent
		/// always hosts a ZoomComboBox, so this is non-null after construction.
		/// </summary>
		private ZoomComboBox CurrentZoomComboBox => tstbCurrentZoom.Control as ZoomComboBox;

		public MainToolstrip()
		{
			// Must run before LocalizeComponent, because that method sets tooltips on item fields
			// that are created here.
			InitializeComponent();

			LocalizeComponent();

            ToolStripTextBoxDisposeHelper.CreateToolStripDisposeHelpers(this);

			GripStyle = ToolStripGripStyle.Hidden;
            // Stays hidden until the model's AllowCancel notification in BindToModel shows it in
            // place of refresh.
            cancelButton.Visible = false;
			// Scales a 17-pixel height from the 96 DPI baseline, e.g. at 144 DPI 17 * 144 / 96 =
			// 25.5, which the int cast truncates to 25.
			CurrentZoomComboBox.ItemHeight = (int)(17f * CurrentZoomComboBox.DpiX / 96f);
        }

		/// <summary>
		/// Runs after ApplyResources, so these strings replace any tooltip the resource file set;
		/// tsbGalleyMode is not listed and keeps its resource tooltip.
		/// </summary>
		private void LocalizeComponent()
		{
            cancelButton.ToolTipText = Globalization.strings.MainToolstrip_cancelButtonToolTipText;
            tsbAnnotations.ToolTipText = Globalization.strings.MainToolstrip_tsbAnnotationsToolTipText;
			tsbBackToParent.ToolTipText = Globalization.strings.MainToolstrip_tsbBackToParentToolTipText;
			tsbContinuousMode.ToolTipText = Globalization.strings.MainToolstrip_tsbContinuousModeToolTipText;
			tsbCopySelect.ToolTipText = Globalization.strings.MainToolstrip_tsbCopySelectToolTipText;
			tsbCopy.ToolTipText = Globalization.strings.MainToolstrip_tsbCopyToolTipText;
			tsbFind.ToolTipText = Globalization.strings.MainToolstrip_tsbFindToolTipText;
			tsbFirstPage.ToolTipText = Globalization.strings.MainToolstrip_tsbFirstPageToolTipText;
			tsbFitPage.ToolTipText = Globalization.strings.MainToolstrip_tsbFitPageToolTipText;
			tsbFitWidth.ToolTipText = Globalization.strings.MainToolstrip_tsbFitWidthToolTipText;
			tsbHistoryBack.ToolTipText = Globalization.strings.MainToolstrip_tsbHistoryBackToolTipText;
			tsbHistoryForward.ToolTipText = Globalization.strings.MainToolstrip_tsbHistoryForwardToolTipText;
			tsbLastPage.ToolTipText = Globalization.strings.MainToolstrip_tsbLastPageToolTipText;
			tsbMultiPageMode.ToolTipText = Globalization.strings.MainToolstrip_tsbMultiPageModeToolTipText;
			tsbNextPage.ToolTipText = Globalization.strings.MainToolstrip_tsbNextPageToolTipText;
			tsbPanMode.ToolTipText = Globalization.strings.MainToolstrip_tsbPanModeToolTipText;
			tsbPrevPage.ToolTipText = Globalization.strings.MainToolstrip_tsbPrevPageToolTipText;
			tsbPrint.ToolTipText = Globalization.strings.MainToolstrip_tsbPrintToolTipText;
			tsbRefresh.ToolTipText = Globalization.strings.MainToolstrip_tsbRefreshToolTipText;
			tsbSinglePage.ToolTipText = Globalization.strings.MainToolstrip_tsbSinglePageToolTipText;
			tsbSnapshot.ToolTipText = Globalization.strings.MainToolstrip_tsbSnapshotToolTipText;
			tsbToogleSidebar.ToolTipText = Globalization.strings.MainToolstrip_tsbToogleSidebarToolTipText;
			tsbTouchMode.ToolTipText = Globalization.strings.MainToolstrip_tsbTouchModeToolTipText;
			tsbZoomIn.ToolTipText = Globalization.strings.MainToolstrip_tsbZoomInToolTipText;
			tsbZoomOut.ToolTipText = Globalization.strings.MainToolstrip_tsbZoomOutToolTipText;
			tstbCurrent.ToolTipText = Globalization.strings.MainToolstrip_tstbCurrentToolTipText;
		}

		/// <summary>
		/// Two binding forms are used: Bind(command, parameter) runs a model command when the item
		/// is used, and Bind(model, selector, setter) copies a model property onto the item
		/// whenever it changes. Handlers are added with +=, so a second call would attach every
		/// handler twice.
		/// </summary>
		public void BindToModel(ToolbarViewModel model, bool isTouchSupported)
		{
			if (model == null) throw new ArgumentNullException("model");
			// A negative Delta (wheel turned toward the user) goes to the next page; zero or
			// positive goes to the previous page. CanExecute is checked first so nothing runs at
			// the first or last page.
			tstbCurrent.TextBox.MouseWheel += (_, e) =>
			{
				if (e.Delta < 0)
				{
					if (model.GoNextPage.CanExecute(null)) model.GoNextPage.Execute(null);
				}
				else
				{
					if (model.GoPreviousPage.CanExecute(null)) model.GoPreviousPage.Execute(null);
				}
			};
			tsbZoomIn.Bind(model.ZoomIn);
			tsbZoomOut.Bind(model.ZoomOut);
			CurrentZoomComboBox.BindToModel(model);
			// CheckOnClick toggles the button locally, but this binding resets Checked from
			// IsFitWidth, so the model decides the final state.
			tsbFitWidth.Bind(model, m => m.IsFitWidth, (btn, b) => btn.Checked = b);
			tsbFitWidth.Bind(model.SetZoomMode, ZoomMode.FitWidth);
			tsbFitPage.Bind(model, m => m.IsFitPage, (btn, b) => btn.Checked = b);
			tsbFitPage.Bind(model.SetZoomMode, ZoomMode.FitPage);
			tsbPrint.Bind(model.Print);
			tsbToogleSidebar.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
			tsbToogleSidebar.Bind(model, m => m.SidebarVisible, (btn, b) => btn.Checked = b);
			// Together with the binding above this is a two-way link; when the model changes
			// SidebarVisible, the setter fires CheckedChanged, which writes the same value back.
			tsbToogleSidebar.CheckedChanged += (a, b) => model.SidebarVisible = tsbToogleSidebar.Checked;
			tsbSinglePage.Bind(model, m => m.IsSinglePage, (btn, b) => btn.Checked = b);
			tsbSinglePage.Bind(model.SetViewType, new ViewTypeParameters(ViewType.SinglePage));
			tsbSinglePage.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
			tsbMultiPageMode.Bind(model, m => m.IsUIEnabled, (btn, hd) => btn.Enabled = hd);
			// The multi-page button raises no command on click; the model is updated only when a
			// grid size is picked, passing the grid's Height and then its Width.
			tsbMultiPageMode.GridSizeSelected += (sender, args) => model.SetViewType.Execute(new ViewTypeParameters(ViewType.MultiPage, args.NewGridSize.Height, args.NewGridSize.Width));
			tsbContinuousMode.Bind(model, m => m.IsContinuous, (btn, b) => btn.Checked = b);
			tsbContinuousMode.Bind(model.SetViewType, new ViewTypeParameters(ViewType.Continuous));
			tsbContinuousMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
			tsbFind.Bind(model.DisplayFindDialog);
			tsbGalleyMode.Bind(model, m => m.AllowGalleyMode, (btn, b) => btn.Visible = b);
			tsbGalleyMode.Bind(model, m => m.GalleyMode, (btn, b) => btn.Checked = b);
			tsbGalleyMode.Bind(model.SetGalleyMode);
			tsbCopy.Bind(model.CopySelection);
			// Both page-box bindings check _disposed because the model can raise changes after
			// this toolbar has been disposed.
			tstbCurrent.Bind(model, m => m.IsUIEnabled, (t, hd) =>
			{
				if (!_disposed)
					t.Enabled = hd;
			});
			tstbCurrent.Bind(model, m => m.CurrentPageAndCount, (box, s) =>
			{
				if (!_disposed)
				{
					Viewer.SafeWin32Call(() => box.Text = s);
				}
			});
			// Only true moves focus; the LostFocus handler below resets the flag to false so a
			// later true is again a change.
			tstbCurrent.Bind(model, m => m.PageNumberHasFocus, (box, b) =>
			{
				if (b) box.Focus();
			});
			// Return hands the raw typed text to the model's CurrentPageAndCount setter. Up and
			// Down mark the key handled so the text box does no further processing, then step
			// pages the same way the wheel does.
			tstbCurrent.KeyDown += (_, e) =>
			{
				switch (e.KeyCode)
				{
					case Keys.Return:
						model.CurrentPageAndCount = tstbCurrent.Text;
						break;
					case Keys.Up:
						e.Handled = true;
						if (model.GoPreviousPage.CanExecute(null)) model.GoPreviousPage.Execute(null);
						break;
					case Keys.Down:
						e.Handled = true;
						if (model.GoNextPage.CanExecute(null)) model.GoNextPage.Execute(null);
						break;
				}
			};
			tstbCurrent.LostFocus += (_, e) => model.PageNumberHasFocus = false;
			tsbFirstPage.Bind(model.GoFirstPage);
			tsbPrevPage.Bind(model.GoPreviousPage);
			tsbNextPage.Bind(model.GoNextPage);
			tsbLastPage.Bind(model.GoLastPage);
			tsbHistoryBack.Bind(model.GoHistoryBack);
			tsbHistoryForward.Bind(model.GoHistoryNext);
			// The separator follows the same flag as the back-to-parent button, so no empty
			// separator is left when the button is hidden.
			tsSep9.Bind(model, a => a.AllowBackToParent, (btn, b) => btn.Visible = b);
			tsbBackToParent.Bind(model.BackToParentReport);
			tsbBackToParent.Bind(model, m => m.AllowBackToParent, (btn, b) => btn.Visible = b);
			tsbRefresh.Bind(model.RefreshReport);
			cancelButton.Bind(model.CancelLoading);
			// Refresh and cancel swap visibility in the same slot; layout is suspended so the
			// strip is re-laid out once rather than after each change.
			model.Listen(m => m.AllowCancel, () =>
			{
				SuspendLayout();
				tsbRefresh.Visible = !model.AllowCancel;
				cancelButton.Visible = model.AllowCancel;
				ResumeLayout(true);
			});
			// The pan, snapshot and copy-select buttons act as a radio group: each is checked only
			// while MouseMode equals its own value, and all three share the
			// MouseModeButtonsVisible flag with this separator.
			tsSep6.Bind(model, m => m.MouseModeButtonsVisible, (a, b) => a.Visible = b);
			tsbPanMode.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Pan);
			tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);
			tsbPanMode.Bind(model, m => m.MouseModeButtonsVisible, (a, b) => a.Visible = b);
			tsbSnapshot.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Snapshot);
			tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);
			tsbSnapshot.Bind(model, m => m.MouseModeButtonsVisible, (a, b) => a.Visible = b);
			tsbCopySelect.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.CopySelect);
			tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);
			tsbCopySelect.Bind(model, m => m.MouseModeButtonsVisible, (a, b) => a.Visible = b);
			tsSep11.Bind(model, a => a.AnnotationButtonVisible, (btn, b) => btn.Visible = b);
			tsbAnnotations.Bind(model, m => m.AnnotationButtonsAvailable, (btn, b) => btn.Enabled = b);
			tsbAnnotations.Bind(model, m => m.AnnotationButtonVisible, (btn, b) => btn.Visible = b);
			annotationsDropdown.BindToModel(model);
			// Visibility and checked state for touch mode combine the model value with
			// isTouchSupported through Utility.ToBool, so the separator and button are given the
			// same inputs.
			tsSep12.Bind(model, m => m.TouchModeButtonVisibility, (s, v) => s.Visible = Utility.ToBool(v, isTouchSupported));
			tsbTouchMode.Bind(model, m => m.TouchMode, (btn, mode) => btn.Checked = Utility.ToBool(mode, isTouchSupported));
			tsbTouchMode.Bind(model, m => m.TouchModeButtonVisibility, (btn, v) => btn.Visible = Utility.ToBool(v, isTouchSupported));
			// The parameter is a delegate, so Checked is read when the command runs rather than at
			// binding time.
			tsbTouchMode.Bind(model.SetTouchMode, () => Utility.ToTouchMode(tsbTouchMode.Checked));
			tsbTouchMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
		}

		/// <summary>
		/// Assigning Renderer is a side effect repeated on every call; the returned sequence lists
		/// the page box's elements, then the multi-page button's, then the zoom combo's.
		/// </summary>
		public IEnumerable<ColorableElement> GetElements()
		{
			Renderer = ColorableToolStrip.Instance;
			return tstbCurrent.GetComponentElements()
				.Concat(tsbMultiPageMode.GetComponentElements())
				.Concat(CurrentZoomComboBox.GetComponentElements());
		}

		/// <summary>
		/// Returns no child controls; the hosted controls' parts reach the theming code through
		/// GetElements instead.
		/// </summary>
		public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();

		public Action<IColorableControl> ReApplyColors { get; set; }

		/// <summary>
		/// _disposed is set whether or not disposing is true, before the base class disposes the
		/// items.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				components?.Dispose();
			_disposed = true;
			base.Dispose(disposing);
		}

		#region Initialization stuff
        /// <summary>
        /// Items are created in one order but added to Items in another; the AddRange order alone
        /// sets their left-to-right order on screen. Layout is suspended until all items are added
        /// and resumed without an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainToolstrip));
            this.tsbToogleSidebar = new System.Windows.Forms.ToolStripButton();
            this.tsSep1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPrint = new System.Windows.Forms.ToolStripButton();
            this.tsSep5 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbCopy = new System.Windows.Forms.ToolStripButton();
            this.tsSep4 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbZoomOut = new System.Windows.Forms.ToolStripButton();
            this.tstbCurrentZoom = new System.Windows.Forms.ToolStripControlHost(new GrapeCity.QuaveRen.Viewer.Win.Controls.ZoomComboBox());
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
            this.tsbMultiPageMode = new GrapeCity.QuaveRen.Viewer.Win.Controls.MultiPageDropDownButton();
            this.cancelButton = new System.Windows.Forms.ToolStripButton();
            this.tsSep6 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbPanMode = new System.Windows.Forms.ToolStripButton();
            this.tsbCopySelect = new System.Windows.Forms.ToolStripButton();
            this.tsbSnapshot = new System.Windows.Forms.ToolStripButton();
            this.tsSep7 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbFirstPage = new System.Windows.Forms.ToolStripButton();
            this.tsbPrevPage = new System.Windows.Forms.ToolStripButton();
            this.tstbCurrent = new System.Windows.Forms.ToolStripTextBox();
            this.tsbNextPage = new System.Windows.Forms.ToolStripButton();
            this.tsbLastPage = new System.Windows.Forms.ToolStripButton();
            this.tsSep8 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbHistoryBack = new System.Windows.Forms.ToolStripButton();
            this.tsbHistoryForward = new System.Windows.Forms.ToolStripButton();
            this.tsSep9 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbBackToParent = new System.Windows.Forms.ToolStripButton();
            this.tsSep10 = new System.Windows.Forms.ToolStripSeparator();
            this.tsSep11 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbAnnotations = new System.Windows.Forms.ToolStripDropDownButton();
            this.annotationsDropdown = new GrapeCity.QuaveRen.Viewer.Win.Controls.ToolStripAnnotationDropDown();
            this.tsSep12 = new System.Windows.Forms.ToolStripSeparator();
            this.tsbTouchMode = new System.Windows.Forms.ToolStripButton();
            this.SuspendLayout();
            // 
            // tsbToogleSidebar
            // 
            this.tsbToogleSidebar.CheckOnClick = true;
            this.tsbToogleSidebar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbToogleSidebar.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_toc;
            resources.ApplyResources(this.tsbToogleSidebar, "tsbToogleSidebar");
            this.tsbToogleSidebar.Name = "tsbToogleSidebar";
            // 
            // tsSep1
            // 
            this.tsSep1.Name = "tsSep1";
            resources.ApplyResources(this.tsSep1, "tsSep1");
            // 
            // tsbPrint
            // 
            this.tsbPrint.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_print;
            resources.ApplyResources(this.tsbPrint, "tsbPrint");
            this.tsbPrint.Name = "tsbPrint";
            // 
            // tsSep5
            // 
            this.tsSep5.Name = "tsSep5";
            resources.ApplyResources(this.tsSep5, "tsSep5");
            // 
            // tsbCopy
            // 
            this.tsbCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCopy.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Copy;
            resources.ApplyResources(this.tsbCopy, "tsbCopy");
            this.tsbCopy.Name = "tsbCopy";
            // 
            // tsSep4
            // 
            this.tsSep4.Name = "tsSep4";
            resources.ApplyResources(this.tsSep4, "tsSep4");
            // 
            // tsbZoomOut
            // 
            this.tsbZoomOut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomOut.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_zoomout;
            resources.ApplyResources(this.tsbZoomOut, "tsbZoomOut");
            this.tsbZoomOut.Name = "tsbZoomOut";
            // 
            // tstbCurrentZoom
            // 
            this.tstbCurrentZoom.Name = "tstbCurrentZoom";
            resources.ApplyResources(this.tstbCurrentZoom, "tstbCurrentZoom");
            // 
            // tsbZoomIn
            // 
            this.tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbZoomIn.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_zoomin;
            resources.ApplyResources(this.tsbZoomIn, "tsbZoomIn");
            this.tsbZoomIn.Name = "tsbZoomIn";
            // 
            // tsSep2
            // 
            this.tsSep2.Name = "tsSep2";
            resources.ApplyResources(this.tsSep2, "tsSep2");
            // 
            // tsbFitWidth
            // 
            this.tsbFitWidth.CheckOnClick = true;
            this.tsbFitWidth.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFitWidth.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_fitWidth;
            resources.ApplyResources(this.tsbFitWidth, "tsbFitWidth");
            this.tsbFitWidth.Name = "tsbFitWidth";
            // 
            // tsbFitPage
            // 
            this.tsbFitPage.CheckOnClick = true;
            this.tsbFitPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFitPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_fitPage;
            resources.ApplyResources(this.tsbFitPage, "tsbFitPage");
            this.tsbFitPage.Name = "tsbFitPage";
            // 
            // tsSep3
            // 
            this.tsSep3.Name = "tsSep3";
            resources.ApplyResources(this.tsSep3, "tsSep3");
            // 
            // tsbGalleyMode
            // 
            this.tsbGalleyMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbGalleyMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_GalleyMode;
            resources.ApplyResources(this.tsbGalleyMode, "tsbGalleyMode");
            this.tsbGalleyMode.Name = "tsbGalleyMode";
            // 
            // tsbSinglePage
            // 
            this.tsbSinglePage.CheckOnClick = true;
            this.tsbSinglePage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSinglePage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_singlepage;
            resources.ApplyResources(this.tsbSinglePage, "tsbSinglePage");
            this.tsbSinglePage.Name = "tsbSinglePage";
            // 
            // tsbContinuousMode
            // 
            this.tsbContinuousMode.CheckOnClick = true;
            this.tsbContinuousMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbContinuousMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Continuous;
            resources.ApplyResources(this.tsbContinuousMode, "tsbContinuousMode");
            this.tsbContinuousMode.Name = "tsbContinuousMode";
            // 
            // tsbFind
            // 
            this.tsbFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFind.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_search;
            resources.ApplyResources(this.tsbFind, "tsbFind");
            this.tsbFind.Name = "tsbFind";
            // 
            // tsbRefresh
            // 
            this.tsbRefresh.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Refresh;
            resources.ApplyResources(this.tsbRefresh, "tsbRefresh");
            this.tsbRefresh.Name = "tsbRefresh";
            // 
            // tsbMultiPageMode
            // 
            this.tsbMultiPageMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbMultiPageMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_multipage;
            resources.ApplyResources(this.tsbMultiPageMode, "tsbMultiPageMode");
            this.tsbMultiPageMode.Name = "tsbMultiPageMode";
            // 
            // cancelButton
            // 
            this.cancelButton.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.Close;
            resources.ApplyResources(this.cancelButton, "cancelButton");
            this.cancelButton.Name = "cancelButton";
            // 
            // tsSep6
            // 
            this.tsSep6.Name = "tsSep6";
            resources.ApplyResources(this.tsSep6, "tsSep6");
            // 
            // tsbPanMode
            // 
            this.tsbPanMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPanMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModePan;
            resources.ApplyResources(this.tsbPanMode, "tsbPanMode");
            this.tsbPanMode.Name = "tsbPanMode";
            // 
            // tsbCopySelect
            // 
            this.tsbCopySelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbCopySelect.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeCopySelect;
            resources.ApplyResources(this.tsbCopySelect, "tsbCopySelect");
            this.tsbCopySelect.Name = "tsbCopySelect";
            // 
            // tsbSnapshot
            // 
            this.tsbSnapshot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbSnapshot.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeSnapshot;
            resources.ApplyResources(this.tsbSnapshot, "tsbSnapshot");
            this.tsbSnapshot.Name = "tsbSnapshot";
            // 
            // tsSep7
            // 
            this.tsSep7.Name = "tsSep7";
            resources.ApplyResources(this.tsSep7, "tsSep7");
            // 
            // tsbFirstPage
            // 
            this.tsbFirstPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbFirstPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_firstpage;
            resources.ApplyResources(this.tsbFirstPage, "tsbFirstPage");
            this.tsbFirstPage.Name = "tsbFirstPage";
            // 
            // tsbPrevPage
            // 
            this.tsbPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbPrevPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_previouspage;
            resources.ApplyResources(this.tsbPrevPage, "tsbPrevPage");
            this.tsbPrevPage.Name = "tsbPrevPage";
            // 
            // tstbCurrent
            // 
            resources.ApplyResources(this.tstbCurrent, "tstbCurrent");
            this.tstbCurrent.Name = "tstbCurrent";
            // 
            // tsbNextPage
            // 
            this.tsbNextPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbNextPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_nextpage;
            resources.ApplyResources(this.tsbNextPage, "tsbNextPage");
            this.tsbNextPage.Name = "tsbNextPage";
            // 
            // tsbLastPage
            // 
            this.tsbLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbLastPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_lastpage;
            resources.ApplyResources(this.tsbLastPage, "tsbLastPage");
            this.tsbLastPage.Name = "tsbLastPage";
            // 
            // tsSep8
            // 
            this.tsSep8.Name = "tsSep8";
            resources.ApplyResources(this.tsSep8, "tsSep8");
            // 
            // tsbHistoryBack
            // 
            this.tsbHistoryBack.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHistoryBack.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Backward;
            resources.ApplyResources(this.tsbHistoryBack, "tsbHistoryBack");
            this.tsbHistoryBack.Name = "tsbHistoryBack";
            // 
            // tsbHistoryForward
            // 
            this.tsbHistoryForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbHistoryForward.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_forward;
            resources.ApplyResources(this.tsbHistoryForward, "tsbHistoryForward");
            this.tsbHistoryForward.Name = "tsbHistoryForward";
            // 
            // tsSep9
            // 
            this.tsSep9.Name = "tsSep9";
            resources.ApplyResources(this.tsSep9, "tsSep9");
            // 
            // tsbBackToParent
            // 
            this.tsbBackToParent.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbBackToParent.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_BackToParent;
            resources.ApplyResources(this.tsbBackToParent, "tsbBackToParent");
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
            // annotationsDropdown
            // 
            this.annotationsDropdown.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.annotationsDropdown.Name = "annotationsDropdown";
            resources.ApplyResources(this.annotationsDropdown, "annotationsDropdown");
            // 
            // tsbAnnotations
            // 
            this.tsbAnnotations.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbAnnotations.DropDown = this.annotationsDropdown;
            this.tsbAnnotations.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation;
            resources.ApplyResources(this.tsbAnnotations, "tsbAnnotations");
            this.tsbAnnotations.Name = "tsbAnnotations";
            // 
            // tsSep12
            // 
            this.tsSep12.Name = "tsSep12";
            resources.ApplyResources(this.tsSep12, "tsSep12");
            // 
            // tsbTouchMode
            // 
            this.tsbTouchMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.tsbTouchMode.CheckOnClick = true;  
            this.tsbTouchMode.Overflow = System.Windows.Forms.ToolStripItemOverflow.Never;
            this.tsbTouchMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_TouchMode;
            resources.ApplyResources(this.tsbTouchMode, "tsbTouchMode");
            this.tsbTouchMode.Name = "tsbTouchMode";
            // 
            // MainToolstrip
            // 
            this.AccessibleName = "toolStripMain";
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
            this.tsbTouchMode
            });
            this.ResumeLayout(false);

        }

        /// <summary>
        /// All these fields are assigned only in InitializeComponent; of the separators, only
        /// tsSep6, tsSep9, tsSep11 and tsSep12 have their visibility bound in BindToModel.
        /// </summary>
        private System.Windows.Forms.ToolStripButton tsbCopy;
        private System.Windows.Forms.ToolStripSeparator tsSep1;
        private System.Windows.Forms.ToolStripButton tsbPrint;
        private System.Windows.Forms.ToolStripButton tsbZoomOut;
        private System.Windows.Forms.ToolStripControlHost tstbCurrentZoom;
        private System.Windows.Forms.ToolStripButton tsbZoomIn;
        private System.Windows.Forms.ToolStripSeparator tsSep2;
        private System.Windows.Forms.ToolStripButton tsbFitWidth;
        private System.Windows.Forms.ToolStripButton tsbFitPage;
        private System.Windows.Forms.ToolStripSeparator tsSep3;
        private System.Windows.Forms.ToolStripButton tsbSinglePage;
        private System.Windows.Forms.ToolStripButton tsbContinuousMode;
        private GrapeCity.QuaveRen.Viewer.Win.Controls.MultiPageDropDownButton tsbMultiPageMode;
        private System.Windows.Forms.ToolStripButton tsbFind;
        private System.Windows.Forms.ToolStripButton tsbRefresh;
        private System.Windows.Forms.ToolStripButton tsbGalleyMode;
        private System.Windows.Forms.ToolStripSeparator tsSep4;
        private System.Windows.Forms.ToolStripSeparator tsSep5;
        private System.Windows.Forms.ToolStripButton tsbToogleSidebar;
        private System.Windows.Forms.ToolStripButton cancelButton;
        private System.Windows.Forms.ToolStripSeparator tsSep6;
        private System.Windows.Forms.ToolStripButton tsbPanMode;
        private System.Windows.Forms.ToolStripButton tsbCopySelect;
        private System.Windows.Forms.ToolStripButton tsbSnapshot;
        private System.Windows.Forms.ToolStripSeparator tsSep7;
        private System.Windows.Forms.ToolStripButton tsbFirstPage;
        private System.Windows.Forms.ToolStripButton tsbPrevPage;
        private System.Windows.Forms.ToolStripTextBox tstbCurrent;
        private System.Windows.Forms.ToolStripButton tsbNextPage;
        private System.Windows.Forms.ToolStripButton tsbLastPage;
        private System.Windows.Forms.ToolStripSeparator tsSep8;
        private System.Windows.Forms.ToolStripButton tsbHistoryBack;
        private System.Windows.Forms.ToolStripButton tsbHistoryForward;
        private System.Windows.Forms.ToolStripSeparator tsSep9;
        private System.Windows.Forms.ToolStripButton tsbBackToParent;
        private System.Windows.Forms.ToolStripSeparator tsSep10;
        private System.Windows.Forms.ToolStripSeparator tsSep11;
        private System.Windows.Forms.ToolStripSeparator tsSep12;
        private System.Windows.Forms.ToolStripButton tsbTouchMode;
        private System.Windows.Forms.ToolStripDropDownButton tsbAnnotations;
        private GrapeCity.QuaveRen.Viewer.Win.Controls.ToolStripAnnotationDropDown annotationsDropdown;

        #endregion
    }
}
