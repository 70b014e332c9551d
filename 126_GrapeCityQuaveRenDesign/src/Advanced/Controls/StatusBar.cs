/*
 * A user control that serves as the designer's status bar. Setting ReportDesigner builds the grid
 * popups, links the zoom panel, and subscribes to designer events so the buttons stay in step with
 * the designer. Setting MainForm lets the corner picture box resize that form by dragging.
 * ReportDesigner must be set before any click or designer event, because the handlers use its
 * fields unchecked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.Advanced.Controls
{
	internal class StatusBar : UserControl
	{
		private DesignerForm _mainForm;
		private FlatDesigner _reportDesigner;

		internal DesignerForm MainForm
		{
			get
			{
				return _mainForm;
			}
			set
			{
				// Subscribes to the form's Resize so the corner's visibility follows the maximized
				// state.
				_mainForm = value;
				if (_mainForm != null)
					_mainForm.Resize += MainForm_Resize;
			}
		}

		public FlatDesigner ReportDesigner
		{
			get { return _reportDesigner; }
			set
			{
				_reportDesigner = value;

				if (_reportDesigner != null)
				{
					// The popups are built once per assigned designer, and UpdateSettings depends
					// on them existing.
					_gridSettingsPanel = new GridSettingsPanel(_reportDesigner);
					gridSettingsBtn.PopUpPanel = _gridSettingsPanel;

					_gridModePopup = new GridModeSettingsPopup(_reportDesigner);
					gridBtn.PopUpPanel = _gridModePopup;

					zoomStatusBarPanel.ReportDesigner = _reportDesigner;

					// Only grid mode changes and report clears refresh the popups; other layout
					// changes are ignored.
					_reportDesigner.LayoutChanged += (_, args) =>
					{
						switch (args.Type)
						{
							case LayoutChangeType.GridModeChanged:
							case LayoutChangeType.ReportClear:
								UpdateSettings();
								break;
						}
					};

					// Buttons also follow mouse-mode changes made outside this bar.
					_reportDesigner.StatusChanged += (_, __) =>
					{
						UpdateMouseModeButtonsStates();
					};
				}
			}
		}

		private GridSettingsPanel _gridSettingsPanel;
		private GridModeSettingsPopup _gridModePopup;
		private bool _resizing;
		private Point _offset;

		public StatusBar()
		{
			InitializeComponent();
			InitTooltips();
		}

		private void MainForm_Resize(object sender, EventArgs e)
		{
			// Do not show the "Resize corner" when Form is maximized
			resizeCorner.Visible = MainForm.WindowState != FormWindowState.Maximized;
		}

		private void InitTooltips()
		{
			toolTip.SetToolTip(gridBtn, AdvancedResources.GridMode);
			toolTip.SetToolTip(gridSettingsBtn, AdvancedResources.GridSettings);
			toolTip.SetToolTip(resizeCorner, AdvancedResources.Resize);
		}

		private void UpdateSettings()
		{
			_gridSettingsPanel.UpdateGridSpacingVisibility();
			_gridModePopup.Sync();
		}

		private void UpdateMouseModeButtonsStates()
		{
			// Active state is read back from the designer rather than toggled locally.
			selectModeBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.MouseModeSelect);
			panModeBtn.Active = _reportDesigner.QueryActionChecked(DesignerAction.MouseModePan);
		}

		private void selectModeBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.MouseModeSelect);
			// Refreshes right after the action, regardless of whether StatusChanged fires.
			UpdateMouseModeButtonsStates();
		}

		private void panModeBtn_Click(object sender, EventArgs e)
		{
			_reportDesigner.ExecuteAction(DesignerAction.MouseModePan);
			UpdateMouseModeButtonsStates();
		}

		private void resizeCorner_MouseDown(object sender, MouseEventArgs e)
		{
			_resizing = true;
			// The press point, in corner-local coordinates, anchors each move.
			_offset = new System.Drawing.Point(e.X, e.Y);
			// Capture keeps moves arriving after the pointer leaves the small corner.
			resizeCorner.Capture = true;
		}

		private void resizeCorner_MouseMove(object sender, MouseEventArgs e)
		{
			if (_resizing)
			{
				// The corner moves with the form's edge, so each offset is a fresh delta: pressing
				// at (4,4) and moving to (10,7) adds 6 to the width and 3 to the height.
				MainForm.Width += e.X - _offset.X;
				MainForm.Height += e.Y - _offset.Y;
				MainForm.Update();
			}
		}

		private void resizeCorner_MouseUp(object sender, MouseEventArgs e)
		{
			_resizing = false;
			resizeCorner.Capture = false;
		}

		[System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.Demand)]
		protected override void WndProc(ref Message m)
		{
			// Answering hit tests with HTTRANSPARENT passes mouse input over the bar to the window
			// beneath it in the same thread.
			const Int32 WM_NCHITTEST = 0x84;
			const Int32 HTTRANSPARENT = -1;

			if (m.Msg == WM_NCHITTEST)
				m.Result = (IntPtr)HTTRANSPARENT;
			else
				base.WndProc(ref m);
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing && ( components != null ) )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( StatusBar ) );
			this.mainPanel = new PassThroughPanel();
			this.toolModePanel = new System.Windows.Forms.Panel();
			this.panModeBtn = new ImageHoverButton();
			this.selectModeBtn = new ImageHoverButton();
			this.resizeBtn = new System.Windows.Forms.Button();
			this.gridBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton( false, 3, 0 );
			this.gridSettingsBtn = new GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton( false, 3, 0 );
			this.zoomStatusBarPanel = new ZoomStatusBarPanel();
			this.resizeCorner = new PassThroughPictureBox();
			this.toolTip = new System.Windows.Forms.ToolTip( this.components );
			this.mainPanel.SuspendLayout();
			this.toolModePanel.SuspendLayout();
			( ( System.ComponentModel.ISupportInitialize )( this.resizeCorner ) ).BeginInit();
			this.SuspendLayout();
			// 
			// mainPanel
			// 
			this.mainPanel.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( byte )( 38 ) ) ), ( ( int )( ( byte )( 45 ) ) ), ( ( int )( ( byte )( 64 ) ) ) );
			this.mainPanel.Controls.Add( this.toolModePanel );
			this.mainPanel.Controls.Add( this.resizeBtn );
			this.mainPanel.Controls.Add( this.gridBtn );
			this.mainPanel.Controls.Add( this.gridSettingsBtn );
			this.mainPanel.Controls.Add( this.zoomStatusBarPanel );
			this.mainPanel.Controls.Add( this.resizeCorner );
			resources.ApplyResources( this.mainPanel, "mainPanel" );
			this.mainPanel.Name = "mainPanel";
			// 
			// toolModePanel
			// 
			this.toolModePanel.Controls.Add( this.panModeBtn );
			this.toolModePanel.Controls.Add( this.selectModeBtn );
			resources.ApplyResources( this.toolModePanel, "toolModePanel" );
			this.toolModePanel.Name = "toolModePanel";
			// 
			// panModeBtn
			// 
			this.panModeBtn.Active = false;
			this.panModeBtn.blockClick = true;
			this.panModeBtn.ActiveColor = System.Drawing.Color.Empty;
			this.panModeBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.panModeBtn.ActiveImage = ( ( System.Drawing.Image )( resources.GetObject( "panModeBtn.ActiveImage" ) ) );
			this.panModeBtn.ActiveText = null;
			resources.ApplyResources( this.panModeBtn, "panModeBtn" );
			this.panModeBtn.FlatAppearance.BorderSize = 0;
			this.panModeBtn.HoverColor = System.Drawing.Color.Empty;
			this.panModeBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.panModeBtn.InActiveImage = ( ( System.Drawing.Image )( resources.GetObject( "panModeBtn.InActiveImage" ) ) );
			this.panModeBtn.InActiveText = null;
			this.panModeBtn.IsTextShown = false;
			this.panModeBtn.Name = "panModeBtn";
			this.panModeBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.panModeBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip( this.panModeBtn, resources.GetString( "panModeBtn.ToolTip" ) );
			this.panModeBtn.UseVisualStyleBackColor = true;
			this.panModeBtn.Click += new System.EventHandler( this.panModeBtn_Click );
			// 
			// selectModeBtn
			// 
			this.selectModeBtn.Active = false;
			this.selectModeBtn.blockClick = true;
			this.selectModeBtn.ActiveColor = System.Drawing.Color.Empty;
			this.selectModeBtn.ActiveFontColor = System.Drawing.Color.Empty;
			this.selectModeBtn.ActiveImage = ( ( System.Drawing.Image )( resources.GetObject( "selectModeBtn.ActiveImage" ) ) );
			this.selectModeBtn.ActiveText = null;
			resources.ApplyResources( this.selectModeBtn, "selectModeBtn" );
			this.selectModeBtn.FlatAppearance.BorderSize = 0;
			this.selectModeBtn.HoverColor = System.Drawing.Color.Empty;
			this.selectModeBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.selectModeBtn.InActiveImage = ( ( System.Drawing.Image )( resources.GetObject( "selectModeBtn.InActiveImage" ) ) );
			this.selectModeBtn.InActiveText = null;
			this.selectModeBtn.IsTextShown = false;
			this.selectModeBtn.Name = "selectModeBtn";
			this.selectModeBtn.NonActiveColor = System.Drawing.Color.Empty;
			this.selectModeBtn.NonActiveFontColor = System.Drawing.Color.Empty;
			this.toolTip.SetToolTip( this.selectModeBtn, resources.GetString( "selectModeBtn.ToolTip" ) );
			this.selectModeBtn.UseVisualStyleBackColor = true;
			this.selectModeBtn.Click += new System.EventHandler( this.selectModeBtn_Click );
			// 
			// resizeBtn
			// 
			this.resizeBtn.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			resources.ApplyResources( this.resizeBtn, "resizeBtn" );
			this.resizeBtn.FlatAppearance.BorderSize = 0;
			this.resizeBtn.Name = "resizeBtn";
			this.resizeBtn.UseVisualStyleBackColor = true;
			// 
			// gridBtn
			// 
			resources.ApplyResources( this.gridBtn, "gridBtn" );
			this.gridBtn.FlatAppearance.BorderSize = 0;
			this.gridBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.gridBtn.Image = global::GrapeCity.QuaveRen.Design.Resources.AdvancedResources.grid_small;
			this.gridBtn.Name = "gridBtn";
			this.gridBtn.UseVisualStyleBackColor = true;
			this.gridBtn.ShowArrow = false;
			this.gridBtn.HoverColor = System.Drawing.Color.FromArgb( ( ( int )( ( byte )( 45 ) ) ), ( ( int )( ( byte )( 54 ) ) ), ( ( int )( ( byte )( 76 ) ) ) );
			// 
			// gridSettingsBtn
			// 
			resources.ApplyResources( this.gridSettingsBtn, "gridSettingsBtn" );
			this.gridSettingsBtn.FlatAppearance.BorderSize = 0;
			this.gridSettingsBtn.HoverFontColor = System.Drawing.Color.Empty;
			this.gridSettingsBtn.Image = global::GrapeCity.QuaveRen.Design.Resources.AdvancedResources.magnet_small;
			this.gridSettingsBtn.Name = "gridSettingsBtn";
			this.gridSettingsBtn.UseVisualStyleBackColor = true;
			this.gridSettingsBtn.ShowArrow = false;
			this.gridSettingsBtn.HoverColor = System.Drawing.Color.FromArgb( ( ( int )( ( byte )( 45 ) ) ), ( ( int )( ( byte )( 54 ) ) ), ( ( int )( ( byte )( 76 ) ) ) );
			// 
			// zoomStatusBarPanel
			// 
			this.zoomStatusBarPanel.BackColor = System.Drawing.Color.FromArgb( ( ( int )( ( byte )( 38 ) ) ), ( ( int )( ( byte )( 45 ) ) ), ( ( int )( ( byte )( 64 ) ) ) );
			resources.ApplyResources( this.zoomStatusBarPanel, "zoomStatusBarPanel" );
			this.zoomStatusBarPanel.ForeColor = System.Drawing.Color.WhiteSmoke;
			this.zoomStatusBarPanel.Name = "zoomStatusBarPanel";
			this.zoomStatusBarPanel.ReportDesigner = null;
			// 
			// resizeCorner
			// 
			resources.ApplyResources( this.resizeCorner, "resizeCorner" );
			this.resizeCorner.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
			this.resizeCorner.Name = "resizeCorner";
			this.resizeCorner.TabStop = false;
			this.resizeCorner.MouseDown += new System.Windows.Forms.MouseEventHandler( this.resizeCorner_MouseDown );
			this.resizeCorner.MouseMove += new System.Windows.Forms.MouseEventHandler( this.resizeCorner_MouseMove );
			this.resizeCorner.MouseUp += new System.Windows.Forms.MouseEventHandler( this.resizeCorner_MouseUp );
			// 
			// StatusBar
			// 
			resources.ApplyResources( this, "$this" );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.mainPanel );
			this.Name = "StatusBar";
			this.mainPanel.ResumeLayout( false );
			this.toolModePanel.ResumeLayout( false );
			( ( System.ComponentModel.ISupportInitialize )( this.resizeCorner ) ).EndInit();
			this.ResumeLayout( false );
		}
		#endregion

		private IContainer components;
		private PassThroughPanel mainPanel;
		private Button resizeBtn;
		private PassThroughPictureBox resizeCorner;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton gridBtn;
		private GrapeCity.QuaveRen.Viewer.Win.Controls.DropDownButton gridSettingsBtn;
		private ZoomStatusBarPanel zoomStatusBarPanel;
		private ToolTip toolTip;
		private ImageHoverButton selectModeBtn;
		private ImageHoverButton panModeBtn;
		private Panel toolModePanel;
	}
}
