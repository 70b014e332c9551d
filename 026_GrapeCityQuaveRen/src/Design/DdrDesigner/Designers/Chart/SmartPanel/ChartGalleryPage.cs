/*
 * Builds the gallery page of the chart smart panel, where the user picks a chart type and subtype
 * that are written back to the designer's Type and Subtype properties. The page starts in simple
 * mode when the current type is one of the five simple types and 3D is not enabled. Simple mode
 * shows one gallery and an advanced button; otherwise the page shows the advanced gallery below a
 * 3D check box. Both galleries derive from BaseChartGalleryPanel, which stacks ChartTypePanel
 * children in a scrolling host panel and raises ChartTypeChanged and ChartSubtypeChanged. The
 * _isInitialized flag stops events raised while the page loads the current values from being
 * written back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	/// <summary>
	/// Chart SmartPanel Gallery TabPage
	/// </summary>
	internal class ChartGalleryPage : ChartPageBase
	{
		#region Fields

		private CheckBoxEx checkBoxThreeD;
		private BaseChartGalleryPanel chartGallery;
		/// <summary>
		/// False while Init builds the controls and loads the current type, so every change handler
		/// ignores the events that setup raises.
		/// </summary>
		private bool _isInitialized = false;

		//This button switch UI presentation from Simple to Advanced chart gallery
		private ButtonEx _advancedButton;

		/// <summary>
		/// Chosen once in the constructor; only the advanced button clears it afterwards, and the
		/// page is then rebuilt through Init.
		/// </summary>
		private bool _useSimpleMode;

		#endregion
		public ChartGalleryPage(ChartDesigner chartDesigner)
			: base(chartDesigner, false, "Gallery_Panel")
		{
			// For example, a Line chart qualifies for simple mode and a Pie chart does not; an
			// enabled 3D setting below then forces advanced mode, since only advanced mode has the
			// 3D check box.
			var chartTypes = SimpleChartGalleryPanel.GetChartTypes();
			var currentChartType = (ChartType) Properties["Type"];
			foreach (var chartType in chartTypes)
			{
				if (chartType == currentChartType)
				{
					_useSimpleMode = true;
					break;
				}
			}

			var threeDProperties = Properties["ThreeDProperties"] as DesignThreeDProperties;
			if (threeDProperties != null)
			{
				object enabled = threeDProperties.GetValue("Enabled");
				// A missing or non-bool value leaves the mode as chosen above.
				if (enabled is bool && (bool)enabled)
				{
					_useSimpleMode = false;
				}
			}

			Init();
		}

		private void Init()
		{
			_isInitialized = false;
			InitializeComponent();
			// Setting the gallery's type and subtype raises change events; they are ignored here
			// because _isInitialized is still false.
			SetSelectedChartTypes();
			_isInitialized = true;
		}

		/// <summary>
		/// Clearing Controls drops the old gallery and button when the advanced button triggers a
		/// rebuild. The check box is created before the gallery because CreatePanel positions the
		/// advanced gallery from its Bottom.
		/// </summary>
		private void InitializeComponent()
		{
			Controls.Clear();
			using (GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction.Create(this))
			{
				
				if (!_useSimpleMode)
				{
					checkBoxThreeD = new CheckBoxEx(ServiceProvider) 
					{
					    Text = ChartHomeSmartPanel.ChartGalleryThreeDRadioButtonText,
					    TabStop = true,
					    TabIndex = 1,
					    Anchor = AnchorStyles.Top | AnchorStyles.Left
					};
                    checkBoxThreeD.CheckedChanged += ThreeDRadioButtonChangedHandler;
                    
					SetInitialSelected2D3D();
					Controls.Add(checkBoxThreeD);

				}
				chartGallery = CreatePanel();
				Controls.Add(chartGallery);
				if (_useSimpleMode)
				{
					_advancedButton = new ButtonEx(ServiceProvider, null);
					_advancedButton.Text = ChartHomeSmartPanel.ChartAdvancedButtonLabel;
					_advancedButton.Click += OnAdvancedButtonClick;
					_advancedButton.TextAlign = ContentAlignment.MiddleCenter;
					Controls.Add(_advancedButton);
				}
			}
		}

		/// <summary>
		/// The simple panel is as tall as the sum of its child panels. The advanced panel fills the
		/// space below the 3D check box and stretches with the page.
		/// </summary>
		private BaseChartGalleryPanel CreatePanel()
		{
			BaseChartGalleryPanel panel;
			if (_useSimpleMode)
			{
				panel = new SimpleChartGalleryPanel(ServiceProvider);
				panel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
				panel.Width = this.ClientSize.Width;
				panel.Height = panel.HostPanelHeight;
			}
			else
			{
				panel = new AdvancedChartGalleryPanel(ServiceProvider);
				panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
				panel.Top = checkBoxThreeD.Bottom + ControlRendering.ChartGalleryInfo.ThreeDControlListBoxSpacing;
				panel.Width = ClientSize.Width;
				panel.Height = ClientSize.Height - panel.Top;
			}

			panel.TabStop = false;
			panel.ChartSubtypeChanged += OnChartSubtypeChanged;
			panel.ChartTypeChanged += OnChartTypeChanged;
			return panel;
		}

		/// <summary>
		/// In simple mode this sizes the advanced button to its measured text plus padding and
		/// places it right-aligned just below the gallery. It is skipped until Init finishes.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			if (!_useSimpleMode)
			{
				return;
			}

			if (!_isInitialized)
				return;
			
			using (var g = this.CreateGraphics())
			{
				// Passing ClientSize.Width as the layout width lets long text wrap to the page
				// width before it is measured.
				var buttonSize = g.MeasureString(_advancedButton.Text, _advancedButton.Font, ClientSize.Width);
				var padding = _advancedButton.ControlInfo.ButtonTextPadding;
				_advancedButton.Size = new Size(Convert.ToInt32(buttonSize.Width) + padding,
					Convert.ToInt32(buttonSize.Height) + padding);


				int left = ClientSize.Width - _advancedButton.Width;
				int top = chartGallery.Bottom + ControlRendering.ChartGalleryInfo.AdvancedButtonControlListBoxSpacing;
				_advancedButton.SetBounds(left, top, 0, 0, BoundsSpecified.Location);
			}
		}

		void OnAdvancedButtonClick(object sender, System.EventArgs e)
		{
			if (!_isInitialized)
				return;

			// The switch goes one way only: Init rebuilds the page in advanced mode, and advanced
			// mode has no button to return.
			_useSimpleMode = false;
			Init();
		}

		private void OnChartSubtypeChanged(object sender, EventArgs e)
		{
			if (!_isInitialized)
				return;
			
			Properties["Subtype"] = chartGallery.ChartSubtype;
		}

		private void OnChartTypeChanged(object sender, EventArgs e)
		{
			if (!_isInitialized)
				return;
			
			Properties["Type"] = chartGallery.ChartType;
		}

		private void ThreeDRadioButtonChangedHandler(object sender, EventArgs e)
		{
			if (!_isInitialized)
				return;
			
			var threeDProperties = Properties["ThreeDProperties"] as DesignThreeDProperties;
			if (threeDProperties != null)
			{
				threeDProperties.SetValue("Enabled", checkBoxThreeD.Checked, true);
			}
		}

		/// <summary>
		/// Type is applied before Subtype so that the stored subtype is what remains, not the Plain
		/// that the simple gallery assigns when its type changes.
		/// </summary>
		private void SetSelectedChartTypes()
		{
			var subtype = (ChartSubtype)Properties["Subtype"];
			chartGallery.ChartType = (ChartType)Properties["Type"];
			
			chartGallery.ChartSubtype = subtype;
		}

		private void SetInitialSelected2D3D()
		{
			var threeDProperties = Properties["ThreeDProperties"] as DesignThreeDProperties;
			if (threeDProperties != null)
			{
				object enabled = threeDProperties.GetValue("Enabled");
				if (enabled is bool)
				{
					if ((bool)enabled)
					{
						checkBoxThreeD.Checked = true;
					}
					else
					{
						checkBoxThreeD.Checked = false;
					}
				}
			}
		}

		/// <summary>
		/// Name of the context that associated with smart panel for Help F1
		/// </summary>
		public override Guid UserContext
		{
			get { return SmartPanelHelpConstants.ChartSPGalleryContext; }
		}
	}

	/// <summary>
	/// Base gallery control that hosts a vertical stack of ChartTypePanel children inside an
	/// auto-scrolling panel. It keeps the selected type and subtype and pushes each change to every
	/// child through UpdateSelectedItem.
	/// </summary>
	internal abstract class BaseChartGalleryPanel : Control
	{
		/// <summary>
		/// Static and reassigned by every new panel's constructor; the static ControlRendering and
		/// ChartTypePanelHeight members read whichever instance was created last.
		/// </summary>
		private static GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.ControlRendering _controlRendering;

		protected Panel hostPanel;
		/// <summary>
		/// The host panel is inset 1 pixel on each side, so it is 2 pixels smaller than this
		/// control and leaves room for the outline drawn in OnPaint.
		/// </summary>
		private const int hostPanelSizeAdjustment = 2;
		private const int hostPanelOffset = 1;

		ChartType _chartType = ChartType.Bar;
		ChartSubtype _chartSubtype = ChartSubtype.Plain;

		protected abstract void CreateChartTypePanels();

		internal BaseChartGalleryPanel(IServiceProvider serviceProvider)
		{
			_controlRendering = new GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.ControlRendering(serviceProvider, null);
			InitializeComponent();

		}

		private void InitializeComponent()
		{
			SuspendLayout();
			hostPanel = new PanelEx();
			hostPanel.AutoScroll = true;
			hostPanel.BackColor = ControlRendering.Colors.Window;
			hostPanel.Size = new System.Drawing.Size(Width - hostPanelSizeAdjustment, Height - hostPanelSizeAdjustment);
			hostPanel.Location = new Point(hostPanelOffset, hostPanelOffset);
			hostPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.BackColor = ControlRendering.Colors.Window;
			this.Controls.Add(hostPanel);

			CreateChartTypePanels();

			ResumeLayout(false);
		}
		/// <summary>
		/// ChartType value property
		/// </summary>
		/// <remarks>
		/// Raises the ChartTypeChanged event
		/// </remarks>
		internal ChartType ChartType
		{
			get { return _chartType; }
			set
			{
				// Assigning the current type raises nothing, whereas the ChartSubtype setter
				// raises its event on every assignment.
				if (_chartType != value)
				{
					_chartType = value;
					OnChartTypeChanged();
				}
			}
		}

		/// <summary>
		/// Sums the heights of the child panels plus the 2-pixel inset. For example, children of 40
		/// and 120 give 162.
		/// </summary>
		internal int HostPanelHeight
		{
			get
			{
				int height = 0;
				foreach (var panel in hostPanel.Controls)
				{
					height += ((ChartTypePanel)panel).Height;
				}

				return height + hostPanelSizeAdjustment ; 
			}
		}

		protected virtual void OnChartTypeChanged()
		{
			if (ChartTypeChanged != null)
				ChartTypeChanged(this, EventArgs.Empty);
			foreach (var panel in hostPanel.Controls)
			{
				((ChartTypePanel)panel).UpdateSelectedItem(ChartType, ChartSubtype);
			}
		}

		public event EventHandler ChartTypeChanged;
			
		/// <summary>
		/// ChartSubtype value property
		/// </summary>
		/// <remarks>
		/// Raises the ChartSubtypeChanged event
		/// </remarks>
		public ChartSubtype ChartSubtype
		{
			get { return _chartSubtype; }
			set
			{
				_chartSubtype = value;
				OnChartSubtypeChanged();
			}
		}

		private void OnChartSubtypeChanged()
		{
			if (ChartSubtypeChanged != null)
				ChartSubtypeChanged(this, EventArgs.Empty);
			foreach (var panel in hostPanel.Controls)
			{
				((ChartTypePanel)panel).UpdateSelectedItem(ChartType, ChartSubtype);
			}
		}
		public event EventHandler ChartSubtypeChanged;

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			LayoutSubPanels();
		}

		protected override void SetBoundsCore(int x, int y, int width, int height,
			BoundsSpecified specified)
		{
			base.SetBoundsCore(x, y, width, height, specified);
			LayoutSubPanels();
		}

		private void LayoutSubPanels()
		{
			using (new GrapeCity.QuaveRen.Design.Controls.SuspendLayoutTransaction(this, true))
			{
				// AutoScrollPosition values are zero or negative, so starting at Y shifts the
				// stack up by the scrolled amount and subtracting X widens the panels by the
				// horizontal scroll. Heights are left unchanged.
				var top = hostPanel.AutoScrollPosition.Y;

				foreach (Panel panel in hostPanel.Controls)
				{
					panel.SetBounds(0, top, hostPanel.ClientSize.Width - hostPanel.AutoScrollPosition.X, 0, BoundsSpecified.X
						| BoundsSpecified.Y
						| BoundsSpecified.Width);
					top = panel.Bottom;
				}
			}

			hostPanel.PerformLayout();
		}

		internal static int ChartTypePanelHeight
		{
			get
			{
				return ControlRendering.ChartGalleryInfo.ListBoxInfo.ChartAreaTitleBarInfo.ChartAreaTitleBarHeight
					+ ControlRendering.ChartGalleryInfo.ListBoxInfo.ChartTypeSectionInfo.ChartTypeButtonInfo.InitialHeight;
			}
		}

		internal static GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.ControlRendering ControlRendering
		{
			get
			{
				return _controlRendering;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Shrinks the control to its content height when the content is shorter; it never
			// grows it.
			if (HostPanelHeight < ClientSize.Height)
			{
				this.Height = HostPanelHeight;
			}

			hostPanel.Size = new System.Drawing.Size(Size.Width - hostPanelSizeAdjustment, Size.Height - hostPanelSizeAdjustment);
			hostPanel.Location = new Point(hostPanelOffset, hostPanelOffset);

			LayoutSubPanels();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// One pixel is taken off the width and height so the 1-pixel outline falls inside the
			// control.
			var rect = new Rectangle(0, 0, this.Bounds.Width - 1, this.Bounds.Height - 1);
			using (var pen = new Pen(ControlRendering.Colors.SelectedText, 1))
			{
				e.Graphics.DrawRectangle(pen, rect);
			}
		}
	}

	internal sealed class AdvancedChartGalleryPanel : BaseChartGalleryPanel
	{
		internal AdvancedChartGalleryPanel(IServiceProvider serviceProvider) : base(serviceProvider)
		{
		}

		protected override void CreateChartTypePanels()
		{
			this.CreateControl(new[] { default(ChartType) });
			this.CreateControl(new[] { ChartType.Bar });
			this.CreateControl(new[] { ChartType.Area });
			this.CreateControl(new[] { ChartType.Line });
			this.CreateControl(new[] { ChartType.DotPlot });
			this.CreateControl(new[] { ChartType.Pie, ChartType.Doughnut });
			this.CreateControl(new[] { ChartType.Scatter, ChartType.Bubble });
			// Several related types share one panel.
			this.CreateControl(new[] { ChartType.Stock, ChartType.Renko, ChartType.Kagi, ChartType.PointAndFigure, ChartType.ThreeLineBreak });
			this.CreateControl(new[] { ChartType.Funnel, ChartType.Pyramid, ChartType.Gantt });
		}

		private void CreateControl(ChartType[] chartTypes)
		{
			var chartTypeControl = new ChartTypePanel(this, chartTypes, null, new ChartTypePanel.AdvancedSubtypePanelBuilder());
			hostPanel.Controls.Add(chartTypeControl);
		}
	}

	internal sealed class SimpleChartGalleryPanel : BaseChartGalleryPanel
	{
		internal SimpleChartGalleryPanel(IServiceProvider serviceProvider) : base(serviceProvider)
		{
		}

		internal static ChartType[] GetChartTypes()
		{
			return new ChartType[] { ChartType.Bar, ChartType.Column, ChartType.Scatter, ChartType.Line, ChartType.DotPlot };
		}

		protected override void CreateChartTypePanels()
		{
			var chartTypeControl = new ChartTypePanel(this, GetChartTypes(), null, new ChartTypePanel.SimpleTypePanelBuilder());
			hostPanel.Controls.Add(chartTypeControl);
			// The second child shows the subtypes of the current type; OnChartTypeChanged replaces
			// it at index 1.
			chartTypeControl = new ChartTypePanel(this, new[] { ChartType }, null, new ChartTypePanel.SimpleSubypePanelBuilder());
			hostPanel.Controls.Add(chartTypeControl);
		}

		/// <summary>
		/// On every type change, the subtype panel at index 1 is replaced. For a simple type the
		/// subtype resets to Plain and no explicit subtype list is passed; for any other type, the
		/// current subtype becomes the only entry. The base call then raises ChartTypeChanged and
		/// updates every child.
		/// </summary>
		protected override void OnChartTypeChanged()
		{
			SuspendLayout();
			if (hostPanel.Controls.Count > 1 && hostPanel.Controls[1] is ChartTypePanel)
			{
				hostPanel.Controls.RemoveAt(1);
				bool found = false;
				foreach (var chartType in GetChartTypes())
				{
					if (chartType == ChartType)
					{
						found = true;
						//No subtype is selected in this case
						this.ChartSubtype = ChartSubtype.Plain;
						break;
					}
				}

				ChartSubtype[] charSubtypes = null;
				if (!found)
				{
					charSubtypes = new ChartSubtype[] { ChartSubtype };
				}
				var chartTypeControl = new ChartTypePanel(this, new[] { ChartType }, charSubtypes, new ChartTypePanel.SimpleSubypePanelBuilder());
				hostPanel.Controls.Add(chartTypeControl);
			}
			PerformLayout();
			ResumeLayout(true);
			base.OnChartTypeChanged();
		}
	}
}
