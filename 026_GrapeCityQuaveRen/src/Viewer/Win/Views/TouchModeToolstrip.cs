/*
 * Builds a touch-oriented viewer toolbar and connects each item to a ToolbarViewModel. The
 * constructor runs InitializeComponent to create, style and order the items, then adjusts a few of
 * them. BindToModel wires commands to buttons and makes checked, enabled and visible states follow
 * model properties. A few handlers push user input back into the model: page text, the sidebar
 * toggle, grid size, and wheel and arrow keys. Callbacks that write to the page box check
 * _disposed, which Dispose sets, so model updates arriving after disposal are ignored there.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Viewer.Win.Controls;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel;

namespace GrapeCity.QuaveRen.Viewer.Win.Views
{
	[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
	internal class TouchModeToolstrip : ToolStrip
	{
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Set by Dispose and read by the page-box binding callbacks so they stop writing to a
		/// disposed control.
		/// </summary>
		private bool _disposed;

		#region ToolStripItems

		private System.Windows.Forms.ToolStripButton tsbCopy;
		private System.Windows.Forms.ToolStripSeparator tsSep1;
		private System.Windows.Forms.ToolStripButton tsbPrint;
		private System.Windows.Forms.ToolStripButton tsbZoomOut;
		private System.Windows.Forms.ToolStripControlHost tstbCurrentZoom;

		/// <summary>
		/// Yields null if the hosted control is not a ZoomComboBox; the constructor and BindToModel
		/// use it without a null check.
		/// </summary>
		private ZoomComboBox CurrentZoomComboBox => tstbCurrentZoom.Control as ZoomComboBox;

		private System.Windows.Forms.ToolStripButton tsbZoomIn;
		private System.Windows.Forms.ToolStripSeparator tsSep2;
		private System.Windows.Forms.ToolStripButton tsbFitWidth;
		private System.Windows.Forms.ToolStripButton tsbFitPage;
		private System.Windows.Forms.ToolStripSeparator tsSep3;
		private System.Windows.Forms.ToolStripButton tsbSinglePage;
		private System.Windows.Forms.ToolStripButton tsbContinuousMode;
		private MultiPageDropDownButton tsbMultiPageMode;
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
		private TouchModeToolStripTextBox tstbCurrent;
		private System.Windows.Forms.ToolStripButton tsbNextPage;
		private System.Windows.Forms.ToolStripButton tsbLastPage;
		private System.Windows.Forms.ToolStripSeparator tsSep8;
		private System.Windows.Forms.ToolStripButton tsbHistoryBack;
		private System.Windows.Forms.ToolStripButton tsbHistoryForward;
		private System.Windows.Forms.ToolStripSeparator tsSep9;
		private System.Windows.Forms.ToolStripButton tsbBackToParent;
		private System.Windows.Forms.ToolStripSeparator tsSep10;
		private System.Windows.Forms.ToolStripSeparator tsSep11;
		private System.Windows.Forms.ToolStripDropDownButton tsbAnnotations;
		private ToolStripAnnotationDropDown annotationsDropdown;
		private System.Windows.Forms.ToolStripSeparator tsSep12;
		private System.Windows.Forms.ToolStripButton tsbTouchMode;

		#endregion //end of ToolStripItems

		public TouchModeToolstrip()
		{
			InitializeComponent();
			this.CreateToolStripDisposeHelpers();
			this.GripStyle = ToolStripGripStyle.Hidden;
			this.cancelButton.Visible = false;
			// Scales the 17-pixel item height from the 96 DPI baseline to the combo box's DPI,
			// truncated by the int cast: at 144 DPI, 17*144/96 ends as 25; at 120 DPI it ends as
			// 21.
			this.CurrentZoomComboBox.ItemHeight = (int)(17 * this.CurrentZoomComboBox.DpiX / 96);
			// Because the box is multiline, the KeyPress handler in BindToModel swallows Return so
			// Enter does not add a line break to the page text.
			this.tstbCurrent.TextBox.Multiline = true;
		}

		/// <summary>
		/// Throws on a null model. Each call attaches another set of handlers and bindings, and
		/// none are removed here. isTouchSupported is combined with every touch-mode value through
		/// Utility.ToBool.
		/// </summary>
		public void BindToModel(ToolbarViewModel model, bool isTouchSupported)
		{
			if (model == null)
			{
				throw new ArgumentNullException(nameof(model));
			}

			// Wheeling down (negative Delta) goes to the next page. Wheeling up, or a zero Delta,
			// goes to the previous page. Each happens only when the command's CanExecute allows
			// it.
			this.tstbCurrent.TextBox.MouseWheel += (_, e) =>
			{
				if (e.Delta < 0)
				{
					if (model.GoNextPage.CanExecute(null))
					{
						model.GoNextPage.Execute(null);
					}
				}
				else
				{
					if (model.GoPreviousPage.CanExecute(null))
					{
						model.GoPreviousPage.Execute(null);
					}
				}
			};

			//zoom
			tsbZoomIn.Bind(model.ZoomIn);
			tsbZoomOut.Bind(model.ZoomOut);
			this.CurrentZoomComboBox.BindToModel(model);

			//fitWidth
			tsbFitWidth.Bind(model, m => m.IsFitWidth, (btn, b) => btn.Checked = b);
			tsbFitWidth.Bind(model.SetZoomMode, ZoomMode.FitWidth);

			//fitPage
			this.tsbFitPage.Bind(model, m => m.IsFitPage, (btn, b) => btn.Checked = b);
			this.tsbFitPage.Bind(model.SetZoomMode, ZoomMode.FitPage);

			tsbPrint.Bind(model.Print);

			//toc
			this.tsbToogleSidebar.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
			this.tsbToogleSidebar.Bind(model, m => m.SidebarVisible, (btn, b) => btn.Checked = b);

			// Completes a two-way link: the binding above sets Checked from SidebarVisible, and a
			// user toggle through CheckOnClick writes Checked back to the model.
			this.tsbToogleSidebar.CheckedChanged += (a, b) =>
			{
				model.SidebarVisible = this.tsbToogleSidebar.Checked;
			};

			//single page
			this.tsbSinglePage.Bind(model, m => m.IsSinglePage, (btn, b) => btn.Checked = b);
			this.tsbSinglePage.Bind(model.SetViewType, new ViewTypeParameters(ViewType.SinglePage));
			this.tsbSinglePage.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
			this.tsbMultiPageMode.Bind(model, m => m.IsUIEnabled, (btn, hd) => btn.Enabled = hd);
			// Turns the grid picked in the dropdown into a MultiPage view type, passing the grid's
			// Height and then its Width as the extra parameters.
			this.tsbMultiPageMode.GridSizeSelected += (sender, args) =>
			{
				model.SetViewType.Execute(new ViewTypeParameters(ViewType.MultiPage, args.NewGridSize.Height, args.NewGridSize.Width));
			};

			//continuous
			this.tsbContinuousMode.Bind(model, m => m.IsContinuous, (btn, b) => btn.Checked = b);
			this.tsbContinuousMode.Bind(model.SetViewType, new ViewTypeParameters(ViewType.Continuous));
			this.tsbContinuousMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);

			//search
			this.tsbFind.Bind(model.DisplayFindDialog);

			//galleyMode
			this.tsbGalleyMode.Bind(model, m => m.AllowGalleyMode, (btn, b) => btn.Visible = b);
			this.tsbGalleyMode.Bind(model, m => m.GalleyMode, (btn, b) => btn.Checked = b);
			this.tsbGalleyMode.Bind(model.SetGalleyMode);

			//copy selection
			this.tsbCopy.Bind(model.CopySelection);

			tstbCurrent.Bind(model, m => m.IsUIEnabled, (t, hd) =>
			{
				if (_disposed)
				{
					return;
				}

				t.Enabled = hd;
			});

			// Once disposed, the box is left untouched; otherwise the model's page-and-count
			// string is assigned inside Viewer.SafeWin32Call.
			tstbCurrent.Bind(model, m => m.CurrentPageAndCount, (box, s) =>
			 {

				 if (_disposed)
				 {
					 return;
				 }

				 Viewer.SafeWin32Call(() =>
				 {
					 box.Text = s;
				 });
			 });

			// Only a true value acts, moving focus to the box. LostFocus below sets the property
			// back to false, so a later true is a change again.
			tstbCurrent.Bind(model, m => m.PageNumberHasFocus, (box, b) =>
			{
				if (b)
				{
					box.Focus();
				}
			});

			tstbCurrent.KeyDown += (_, e) =>
			{
				switch (e.KeyCode)
				{
					// The raw text the user typed, whatever it contains, is handed to the model's
					// CurrentPageAndCount.
					case Keys.Return:
						model.CurrentPageAndCount = tstbCurrent.Text;
						break;

					// Marking the arrow keys handled keeps them from the text box; Up pages back
					// and Down pages forward, each only when allowed.
					case Keys.Up:
						e.Handled = true;
						if (model.GoPreviousPage.CanExecute(null))
						{
							model.GoPreviousPage.Execute(null);
						}
						break;

					case Keys.Down:
						e.Handled = true;
						if (model.GoNextPage.CanExecute(null))
						{
							model.GoNextPage.Execute(null);
						}
						break;

				}
			};

			tstbCurrent.KeyPress += (_, e) =>
			{
				// Suppresses the Enter character that follows KeyDown, so the multiline box never
				// receives a line break after the text has been committed.
				if (e.KeyChar == (char)Keys.Return)
				{
					e.Handled = true;
				}
			};

			tstbCurrent.LostFocus += (_, e) =>
			{
				model.PageNumberHasFocus = false;
			};

			tsbFirstPage.Bind(model.GoFirstPage);
			tsbPrevPage.Bind(model.GoPreviousPage);
			tsbNextPage.Bind(model.GoNextPage);
			tsbLastPage.Bind(model.GoLastPage);
			tsbHistoryBack.Bind(model.GoHistoryBack);
			tsbHistoryForward.Bind(model.GoHistoryNext);

			// The separator shares the AllowBackToParent rule with the button, so it is hidden
			// whenever the button is.
			this.tsSep9.Bind(model, m => m.AllowBackToParent, (btn, b) => btn.Visible = b);
			this.tsbBackToParent.Bind(model.BackToParentReport);
			this.tsbBackToParent.Bind(model, m => m.AllowBackToParent, (btn, b) => btn.Visible = b);

			tsbRefresh.Bind(model.RefreshReport);
			this.cancelButton.Bind(model.CancelLoading);
			// Refresh and cancel share one slot, and exactly one of them is visible: cancel while
			// AllowCancel is true, refresh otherwise. Layout is suspended so that both visibility
			// changes lay out once.
			model.Listen(m => m.AllowCancel, () =>
			{
				this.SuspendLayout();
				this.tsbRefresh.Visible = !model.AllowCancel;
				this.cancelButton.Visible = model.AllowCancel;
				this.ResumeLayout(true);
			});

			//input mode
			tsbPanMode.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Pan);
			tsbPanMode.Bind(model.SetMouseMode, MouseMode.Pan);

			tsbSnapshot.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.Snapshot);
			tsbSnapshot.Bind(model.SetMouseMode, MouseMode.Snapshot);

			tsbCopySelect.Bind(model, m => m.MouseMode, (btn, mode) => btn.Checked = mode == MouseMode.CopySelect);
			tsbCopySelect.Bind(model.SetMouseMode, MouseMode.CopySelect);

			annotationsDropdown.BindToModel(model);

			//Touch button
			tsSep12.Bind(model, m => m.TouchModeButtonVisibility, (s, v) => s.Visible = Utility.ToBool(v, isTouchSupported));
			tsbTouchMode.Bind(model, m => m.TouchMode, (btn, mode) => btn.Checked = Utility.ToBool(mode, isTouchSupported));
			tsbTouchMode.Bind(model, m => m.TouchModeButtonVisibility, (btn, v) => btn.Visible = Utility.ToBool(v, isTouchSupported));
			// Passes a function rather than a value, so the touch mode is computed from Checked
			// when the command runs, not when binding.
			tsbTouchMode.Bind(model.SetTouchMode, () => Utility.ToTouchMode(this.tsbTouchMode.Checked));
			tsbTouchMode.Bind(model, m => m.IsUIEnabled, (btn, hrd) => btn.Enabled = hrd);
		}

		/// <summary>
		/// _disposed is set on both the disposing and the finalizer path, before base.Dispose runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			this._disposed = true;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Items are created in one order but shown in the AddRange order at the end.
		/// tsbAnnotations and annotationsDropdown are linked both ways, through DropDown and
		/// OwnerItem, and tsbTouchMode is kept out of the overflow menu.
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
			this.tstbCurrent = new GrapeCity.QuaveRen.Viewer.Win.Controls.TouchModeToolStripTextBox();
			this.tsbNextPage = new System.Windows.Forms.ToolStripButton();
			this.tsbLastPage = new System.Windows.Forms.ToolStripButton();
			this.tsSep8 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbHistoryBack = new System.Windows.Forms.ToolStripButton();
			this.tsbHistoryForward = new System.Windows.Forms.ToolStripButton();
			this.tsSep9 = new System.Windows.Forms.ToolStripSeparator();
			this.tsbBackToParent = new System.Windows.Forms.ToolStripButton();
			this.tsSep10 = new ToolStripSeparator();
			this.tsSep11 = new ToolStripSeparator();
			this.tsSep12 = new ToolStripSeparator();
			this.tsbTouchMode = new System.Windows.Forms.ToolStripButton();

			this.tstbCurrentZoom = new System.Windows.Forms.ToolStripControlHost(new GrapeCity.QuaveRen.Viewer.Win.Controls.TouchModeZoomComboBox());
			this.tsbMultiPageMode = new MultiPageDropDownButton();

			this.tsbAnnotations = new System.Windows.Forms.ToolStripDropDownButton();
			this.annotationsDropdown = new Controls.ToolStripAnnotationDropDown();

			this.SuspendLayout();
			// 
			// tsbToogleSidebar
			// 
			resources.ApplyResources(this.tsbToogleSidebar, "tsbToogleSidebar");
			this.tsbToogleSidebar.CheckOnClick = true;
			this.tsbToogleSidebar.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbToogleSidebar.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_toc_24px;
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
			this.tsbPrint.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_print_24px;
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
			this.tsbCopy.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Copy_24px;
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
			this.tsbZoomOut.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_zoomout_24px;
			this.tsbZoomOut.Name = "tsbZoomOut";
			// 
			// tsbZoomIn
			// 
			resources.ApplyResources(this.tsbZoomIn, "tsbZoomIn");
			this.tsbZoomIn.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbZoomIn.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_zoomin_24px;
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
			this.tsbFitWidth.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_fitWidth_24px;
			this.tsbFitWidth.Name = "tsbFitWidth";
			// 
			// tsbFitPage
			// 
			resources.ApplyResources(this.tsbFitPage, "tsbFitPage");
			this.tsbFitPage.CheckOnClick = true;
			this.tsbFitPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbFitPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_fitPage_24px;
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
			this.tsbGalleyMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_GalleyMode_24px;
			this.tsbGalleyMode.Name = "tsbGalleyMode";
			// 
			// tsbSinglePage
			// 
			resources.ApplyResources(this.tsbSinglePage, "tsbSinglePage");
			this.tsbSinglePage.CheckOnClick = true;
			this.tsbSinglePage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSinglePage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_singlepage_24px;
			this.tsbSinglePage.Name = "tsbSinglePage";
			// 
			// tsbContinuousMode
			// 
			resources.ApplyResources(this.tsbContinuousMode, "tsbContinuousMode");
			this.tsbContinuousMode.CheckOnClick = true;
			this.tsbContinuousMode.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbContinuousMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Continuous_24px;
			this.tsbContinuousMode.Name = "tsbContinuousMode";
			// 
			// tsbFind
			// 
			resources.ApplyResources(this.tsbFind, "tsbFind");
			this.tsbFind.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbFind.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_search_24px;
			this.tsbFind.Name = "tsbFind";
			// 
			// tsbRefresh
			// 
			resources.ApplyResources(this.tsbRefresh, "tsbRefresh");
			this.tsbRefresh.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Refresh_24px;
			this.tsbRefresh.Name = "tsbRefresh";
			// 
			// cancelButton
			// 
			resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.Close_24px;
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
			this.tsbPanMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModePan_24px;
			this.tsbPanMode.Name = "tsbPanMode";
			// 
			// tsbCopySelect
			// 
			resources.ApplyResources(this.tsbCopySelect, "tsbCopySelect");
			this.tsbCopySelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbCopySelect.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeCopySelect_24px;
			this.tsbCopySelect.Name = "tsbCopySelect";
			// 
			// tsbSnapshot
			// 
			resources.ApplyResources(this.tsbSnapshot, "tsbSnapshot");
			this.tsbSnapshot.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbSnapshot.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_MouseModeSnapshot_24px;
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
			this.tsbFirstPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_firstpage_24px;
			this.tsbFirstPage.Name = "tsbFirstPage";
			// 
			// tsbPrevPage
			// 
			resources.ApplyResources(this.tsbPrevPage, "tsbPrevPage");
			this.tsbPrevPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbPrevPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_previouspage_24px;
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
			this.tsbNextPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_nextpage_24px;
			this.tsbNextPage.Name = "tsbNextPage";
			// 
			// tsbLastPage
			// 
			resources.ApplyResources(this.tsbLastPage, "tsbLastPage");
			this.tsbLastPage.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbLastPage.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_lastpage_24px;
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
			this.tsbHistoryBack.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Backward_24px;
			this.tsbHistoryBack.Name = "tsbHistoryBack";
			// 
			// tsbHistoryForward
			// 
			resources.ApplyResources(this.tsbHistoryForward, "tsbHistoryForward");
			this.tsbHistoryForward.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbHistoryForward.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_forward_24px;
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
			this.tsbBackToParent.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_BackToParent_24px;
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
			this.tsbTouchMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_TouchMode_24px;
			this.tsbTouchMode.Name = "tsbTouchMode";
			this.tsbTouchMode.Overflow = ToolStripItemOverflow.Never;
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
			this.tsbMultiPageMode.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_multipage_24px;
			this.tsbMultiPageMode.Name = "tsbMultiPageMode";
			// 
			// tsbAnnotations
			// 
			resources.ApplyResources(this.tsbAnnotations, "tsbAnnotations");
			this.tsbAnnotations.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.tsbAnnotations.DropDown = this.annotationsDropdown;
			this.tsbAnnotations.Image = global::GrapeCity.QuaveRen.Viewer.Win.Properties.Resources.CmdIcon_Annotation_24px;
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
				this.tsbTouchMode
			});
			this.ResumeLayout(false);
		}
	}
}
