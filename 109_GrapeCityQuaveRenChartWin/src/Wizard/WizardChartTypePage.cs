/*
 * Lets the user pick a chart type from 2D and 3D image lists, filtered by a group combo box, and
 * can apply that choice to the wizard's preview chart as the selection changes. The flag
 * skipControlValidation is shared by the constructor, the group handler and the WizardForm setter.
 * While it is set, selections made by code change only the lists and leave the preview alone.
 * Switching tabs changes the projection of the first chart area and moves the chosen type to the
 * matching entry in the other list. applyChartType detaches each area's series, resets the X axis
 * type, reapplies the type, then adjusts palette and rotation based on two remembered flags.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Designer.Controls;
using GrapeCity.QuaveRen.Chart.Win.Designer.Toolbars;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win.Wizard
{
	internal class WizardChartTypePage : UserControl, IWizardPage
	{
		/// <summary>
		/// When true, listBoxChartType_SelectedIndexChanged returns at once, so filling lists or
		/// selecting by code never rewrites the preview chart.
		/// </summary>
		private bool skipControlValidation;
		private Label label1;
		private ImageListBox listBoxChartType;
		private TabControlEx tabControl3D;
		private TabPage tabPage2D;
		private TabPage tabPage3D;
		private FlatComboBox comboBoxGroup;
		private ImageListBox listBoxChartType3D;
		private YaPanel yaPanelProjection;
		private ToolBarChartView toolBarViewProperties;
		private CheckBox checkBoxApplyToExisting;
		private CheckBox checkBoxSwapAxes;
		private IContainer components;
		private WizardForm wizardForm;
		/// <summary>
		/// Records whether the last applied type was a pie, doughnut or funnel variant, so series
		/// palettes are reset only when that family changes; starts false.
		/// </summary>
		private bool previousChartIsDFP;
		/// <summary>
		/// Records whether the last applied type was Doughnut3D, so projection rotation is changed
		/// only on entering or leaving that type.
		/// </summary>
		private bool previousChartIsDoughnut3D;

		/// <summary>
		/// Reads the list on the active tab and returns ChartDescriptor.Empty when nothing is
		/// selected, otherwise the result of Clone on the selected item's descriptor.
		/// </summary>
		public ChartDescriptor SelectedChartType
		{
			get
			{
				var tabPage = tabControl3D.SelectedTab;
				ListBox chartTypeList = tabPage == tabPage2D
					? (ListBox)listBoxChartType
					: listBoxChartType3D;
				return chartTypeList.SelectedIndex < 0
					? ChartDescriptor.Empty
					: ((ChartDescriptor)((TypeListItem)chartTypeList.SelectedItem).PuttedValue).Clone();
			}
		}

		public WizardChartTypePage()
		{
			skipControlValidation = true;

			InitializeComponent();

			Font = DefaultFontFactory.DefaultWinFormsFont;

			LocalizeComponent();

			// Each ChartTypeGroup value becomes a combo entry; selecting All below fires
			// comboBoxGroup_SelectedIndexChanged, which fills both lists while the flag is still
			// true.
			foreach (ChartTypeGroup chartGroup in Enum.GetValues(typeof(ChartTypeGroup)))
			{
				comboBoxGroup.Items.Add(
					new ChartUtilities.EnumItem(chartGroup, typeof(ChartTypeGroup))
				);
			}
			// Item size comes from the first image, so ChartDescriptor.ImageList must hold at
			// least one image.
			listBoxChartType.ImageSize = listBoxChartType3D.ImageSize = ((Image)ChartDescriptor.ImageList[0]).Size;
			listBoxChartType.ImageList = listBoxChartType3D.ImageList = ChartDescriptor.ImageList;
			// A fresh EnumItem is assigned, so it must compare equal to one of the items added
			// above for the selection to take effect.
			comboBoxGroup.SelectedItem = new ChartUtilities.EnumItem(
				ChartTypeGroup.All, typeof(ChartTypeGroup)
			);
			listBoxChartType.Select();
			skipControlValidation = false;
		}

		private void LocalizeComponent()
		{
			label1.Text = strings.Chart_Type;
			tabPage2D.Text = strings.Chart_2D;
			tabPage3D.Text = strings.Chart_3D;
			yaPanelProjection.Text = strings.Projection;
			checkBoxApplyToExisting.Text = strings.ApplyChartTypeToExisting;
			checkBoxSwapAxes.Text = strings.SwapAxesDirection;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		internal void SetCanvasFactory(Func<System.Drawing.Graphics, GrapeCity.QuaveRen.Chart.Graphics.Canvas> canvasFactory)
		{
			toolBarViewProperties.SetCanvasFactory(canvasFactory);
		}

		#region Wizard designer-generated fields
		/// CAUTION!!! Changing something in this region could break GUI!

		/// <summary>
		/// Initializes the designer-generated data and events of an instance.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(WizardChartTypePage));
			this.label1 = new Label();
			this.listBoxChartType = new ImageListBox();
			this.tabControl3D = new TabControlEx();
			this.tabPage2D = new TabPage();
			this.tabPage3D = new TabPage();
			this.listBoxChartType3D = new ImageListBox();
			this.yaPanelProjection = new YaPanel();
			this.toolBarViewProperties = new ToolBarChartView();
			this.comboBoxGroup = new FlatComboBox();
			this.checkBoxApplyToExisting = new CheckBox();
			this.checkBoxSwapAxes = new CheckBox();
			this.tabControl3D.SuspendLayout();
			this.tabPage2D.SuspendLayout();
			this.tabPage3D.SuspendLayout();
			this.yaPanelProjection.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// listBoxChartType
			// 
			resources.ApplyResources(this.listBoxChartType, "listBoxChartType");
			this.listBoxChartType.BorderStyle = BorderStyle.None;
			this.listBoxChartType.DrawMode = DrawMode.OwnerDrawFixed;
			this.listBoxChartType.ImageList = null;
			this.listBoxChartType.ImageSize = new Size(0, 0);
			this.listBoxChartType.MultiColumn = true;
			this.listBoxChartType.Name = "listBoxChartType";
			this.listBoxChartType.Sorted = true;
			this.listBoxChartType.SelectedIndexChanged += listBoxChartType_SelectedIndexChanged;
			this.listBoxChartType.DoubleClick += listBoxChartType_DoubleClick;
			// 
			// tabControl3D
			// 
			this.tabControl3D.ActiveFrameColor = Color.AliceBlue;
			resources.ApplyResources(this.tabControl3D, "tabControl3D");
			this.tabControl3D.Controls.Add(this.tabPage2D);
			this.tabControl3D.Controls.Add(this.tabPage3D);
			this.tabControl3D.InactiveColor = Color.FromArgb(125, 165, 224);
			this.tabControl3D.InactiveFrameColor = Color.FromArgb(202, 225, 252);
			this.tabControl3D.Name = "tabControl3D";
			this.tabControl3D.OutlineColor = Color.FromArgb(89, 135, 214);
			this.tabControl3D.SelectedIndex = 0;
			this.tabControl3D.TabFont = new Font(Globalization.Utils.DefaultFontName, 8F);
			this.tabControl3D.TextColor = Color.Black;
			this.tabControl3D.SelectedIndexChanged += tabControl3D_SelectedIndexChanged;
			// 
			// tabPage2D
			// 
			this.tabPage2D.BackColor = Color.AliceBlue;
			this.tabPage2D.Controls.Add(this.listBoxChartType);
			resources.ApplyResources(this.tabPage2D, "tabPage2D");
			this.tabPage2D.Name = "tabPage2D";
			// 
			// tabPage3D
			// 
			this.tabPage3D.BackColor = Color.AliceBlue;
			this.tabPage3D.Controls.Add(this.listBoxChartType3D);
			this.tabPage3D.Controls.Add(this.yaPanelProjection);
			resources.ApplyResources(this.tabPage3D, "tabPage3D");
			this.tabPage3D.Name = "tabPage3D";
			// 
			// listBoxChartType3D
			// 
			this.listBoxChartType3D.BorderStyle = BorderStyle.None;
			resources.ApplyResources(this.listBoxChartType3D, "listBoxChartType3D");
			this.listBoxChartType3D.DrawMode = DrawMode.OwnerDrawFixed;
			this.listBoxChartType3D.ImageList = null;
			this.listBoxChartType3D.ImageSize = new Size(0, 0);
			this.listBoxChartType3D.MultiColumn = true;
			this.listBoxChartType3D.Name = "listBoxChartType3D";
			this.listBoxChartType3D.Sorted = true;
			this.listBoxChartType3D.SelectedIndexChanged += listBoxChartType_SelectedIndexChanged;
			this.listBoxChartType3D.DoubleClick += listBoxChartType_DoubleClick;
			// 
			// yaPanelProjection
			// 
			this.yaPanelProjection.BorderColor = Color.FromArgb(0, 45, 150);
			this.yaPanelProjection.BorderStyle = BorderStyle.FixedSingle;
			this.yaPanelProjection.BorderWidth = 1;
			this.yaPanelProjection.Controls.Add(this.toolBarViewProperties);
			resources.ApplyResources(this.yaPanelProjection, "yaPanelProjection");
			this.yaPanelProjection.EndColor = Color.FromArgb(3, 56, 147);
			this.yaPanelProjection.Expandable = false;
			this.yaPanelProjection.GradientMode = LinearGradientMode.Vertical;
			this.yaPanelProjection.Name = "yaPanelProjection";
			this.yaPanelProjection.PanelState = PanelState.Expanded;
			this.yaPanelProjection.StartColor = Color.FromArgb(89, 135, 214);
			this.yaPanelProjection.TabStop = false;
			this.yaPanelProjection.TitleColor = Color.White;
			this.yaPanelProjection.TitleFont = new Font(Globalization.Utils.DefaultFontName, 8F);
			// 
			// toolBarViewProperties
			// 
			resources.ApplyResources(this.toolBarViewProperties, "toolBarViewProperties");
			this.toolBarViewProperties.Name = "toolBarViewProperties";
			// 
			// comboBoxGroup
			// 
			this.comboBoxGroup.DropDownStyle = ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.comboBoxGroup, "comboBoxGroup");
			this.comboBoxGroup.Name = "comboBoxGroup";
			this.comboBoxGroup.Sorted = true;
			this.comboBoxGroup.SelectedIndexChanged += comboBoxGroup_SelectedIndexChanged;
			// 
			// checkBoxApplyToExisting
			// 
			this.checkBoxApplyToExisting.Checked = true;
			this.checkBoxApplyToExisting.CheckState = CheckState.Checked;
			resources.ApplyResources(this.checkBoxApplyToExisting, "checkBoxApplyToExisting");
			this.checkBoxApplyToExisting.Name = "checkBoxApplyToExisting";
			// 
			// checkBoxSwapAxes
			// 
			this.checkBoxSwapAxes.Checked = true;
			this.checkBoxSwapAxes.CheckState = CheckState.Checked;
			resources.ApplyResources(this.checkBoxSwapAxes, "checkBoxSwapAxes");
			this.checkBoxSwapAxes.Name = "checkBoxSwapAxes";
			this.checkBoxSwapAxes.CheckedChanged += checkBoxSwapAxes_CheckedChanged;
			// 
			// WizardChartTypePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.checkBoxApplyToExisting);
			this.Controls.Add(this.comboBoxGroup);
			this.Controls.Add(this.tabControl3D);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.checkBoxSwapAxes);
			this.Name = "WizardChartTypePage";
			this.tabControl3D.ResumeLayout(false);
			this.tabPage2D.ResumeLayout(false);
			this.tabPage3D.ResumeLayout(false);
			this.yaPanelProjection.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion Wizard designer-generated fields

		private void comboBoxGroup_SelectedIndexChanged(object sender, EventArgs e)
		{
			// The old value is restored rather than cleared, so a call made during construction
			// stays suppressed until the constructor itself resets the flag.
			bool oldSkip = skipControlValidation;
			skipControlValidation = true;
			this.populateChartTypes(listBoxChartType, false);
			this.populateChartTypes(listBoxChartType3D, true);
			skipControlValidation = oldSkip;
		}

		/// <summary>
		/// Keeps the selection across a rebind by matching item text: if "Bar" was selected and the
		/// new group still lists "Bar", it is reselected; otherwise the selection is cleared.
		/// </summary>
		private void populateChartTypes(ListBox listBox, bool is3D)
		{
			string selectedItem = string.Empty;
			if (listBox.SelectedItem != null)
			{
				selectedItem = listBox.SelectedItem.ToString();
			}
			ChartTypeGroup chartGroup = (ChartTypeGroup)
				((ChartUtilities.EnumItem)comboBoxGroup.SelectedItem).Value;
			listBox.DataSource = ChartDescriptor.GetByGroup(chartGroup, is3D);
			((ImageListBox)listBox).RecalcItemWidth(true);
			if (listBox.Items.Count > 0)
			{
				int selIndex = -1;
				for (int i = 0; i < listBox.Items.Count; i++)
				{
					if (listBox.Items[i].ToString() == selectedItem)
					{
						selIndex = i;
						break;
					}
				}
				if (selIndex >= 0)
				{
					listBox.SelectedIndex = selIndex;
				}
				else
				{
					listBox.ClearSelected();
				}
			}
		}

		/// <summary>
		/// A double-click on a selected item moves the wizard past this step; a double-click with
		/// no selection does nothing.
		/// </summary>
		private void listBoxChartType_DoubleClick(object sender, EventArgs e)
		{
			if (((ListBox)sender).SelectedIndex >= 0)
			{
				wizardForm.LeaveCurrentStep();
			}
		}

		public WizardForm WizardForm
		{
			set
			{
				wizardForm = value;

				var chartArea = wizardForm.PreviewControl.ChartAreas[0];
				toolBarViewProperties.InitFrom(chartArea);

				// Selecting the 3D tab here fires tabControl3D_SelectedIndexChanged, which needs
				// wizardForm, so the field is assigned first.
				if (chartArea.Projection.ProjectionType == ProjectionType.Perspective)
				{
					tabControl3D.SelectedTab = tabPage3D;
				}

				checkBoxSwapAxes.Checked = chartArea.SwapAxesDirection;

				var activeListBox = tabControl3D.SelectedTab == tabPage2D ? listBoxChartType : listBoxChartType3D;
				// Only when nothing is selected yet, the first series' type is looked up and
				// selected with the flag set, so showing the current type doesn't reapply it.
				if (activeListBox.SelectedIndex < 0 && wizardForm.PreviewControl.Series.Count > 0)
				{
					var currentTypeDescr = ChartDescriptor.FindBySeries(wizardForm.PreviewControl.Series[0]);

					skipControlValidation = true;

					UpdateTypeSelection(currentTypeDescr);

					skipControlValidation = false;
				}
			}
		}

		/// <summary>
		/// Clears the active list, then selects the first item whose descriptor Equals typeDesc; an
		/// empty descriptor or no match leaves nothing selected.
		/// </summary>
		private void UpdateTypeSelection(ChartDescriptor typeDesc)
		{
			var tabPage = tabControl3D.SelectedTab;
			ListBox chartTypeList = tabPage == tabPage2D
				? (ListBox)listBoxChartType
				: listBoxChartType3D;
			chartTypeList.ClearSelected();
			if (!typeDesc.IsEmpty())
			{
				for (int i = 0; i < chartTypeList.Items.Count; i++)
				{
					var desc = (ChartDescriptor)
						((TypeListItem)chartTypeList.Items[i]).PuttedValue;

					if (desc.Equals(typeDesc))
					{
						chartTypeList.SelectedIndex = i;
						break;
					}
				}
			}
		}

		public void OnDatasourceChanged()
		{
		}

		private void listBoxChartType_SelectedIndexChanged(object sender, EventArgs e)
		{
			// With the apply box unchecked, selection only records the choice and the preview is
			// left as it is.
			if (skipControlValidation || !checkBoxApplyToExisting.Checked)
			{
				return;
			}

			ListBox chartTypeList = tabControl3D.SelectedTab == tabPage2D
				? listBoxChartType
				: listBoxChartType3D;

			if (chartTypeList.SelectedIndex < 0)
			{
				return;
			}

			try
			{
				SharpGraph chart = wizardForm.PreviewControl;
				var typeDesc = (ChartDescriptor)
					((TypeListItem)chartTypeList.SelectedItem).PuttedValue;

				applyChartType(chart, typeDesc, null);
			}
			catch (Exception ex)
			{
				MessageBox.Show(TopLevelControl, ex.Message, wizardForm.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void applyChartType(SharpGraph chart, ChartDescriptor typeDesc, ChartArea area)
		{
			// A null area means every chart area in turn, via one recursive call per area.
			if (area == null)
			{
				foreach (ChartArea currentChartArea in chart.ChartAreas)
				{
					applyChartType(chart, typeDesc, currentChartArea);
				}
				return;
			}

			//detaching series to avoid multiple invalidations...
			var savedSeries = new SeriesCollection();
			foreach (Series series in chart.Series)
			{
				if (series.ChartArea == area)
				{
					savedSeries.Add(series);
					series.AxisY = series.AxisX = null;
					series.ChartArea = null;
				}
			}
			// Removal runs in a second loop so chart.Series is not changed while it is being
			// enumerated.
			foreach (Series series in savedSeries)
			{
				chart.Series.Remove(series);
			}
			// Types where IsAvailable is true put the X axis on Secondary, others on Primary;
			// Axes[0] serves as X and Axes[2] as Y for the reattached series.
			var newXAxisType = typeDesc.IsAvailable ? AxisType.Secondary : AxisType.Primary;
			area.Axes[0].AxisType = newXAxisType;
			//reattaching them to the chart-area...
			foreach (Series series in savedSeries)
			{
				typeDesc.ApplyToSeries(series);
				chart.Series.Add(series);
				series.ChartArea = area;
				series.AxisX = area.Axes[0];
				series.AxisY = area.Axes[2];
			}

			bool chartIsDFP = typeDesc.NativeChartType == ChartType.Pie
				|| typeDesc.NativeChartType == ChartType.Pie3D
				|| typeDesc.NativeChartType == ChartType.Doughnut
				|| typeDesc.NativeChartType == ChartType.Doughnut3D
				|| typeDesc.NativeChartType == ChartType.Funnel
				|| typeDesc.NativeChartType == ChartType.Funnel3D;

			// Entering the pie/doughnut/funnel family gives each series in the area the chart
			// palette; leaving it sets ColorPalette.None.
			if (previousChartIsDFP != chartIsDFP)
			{
				foreach (Series series in chart.Series)
				{
					if (series.ChartArea == area)
					{
						series.ColorPalette = chartIsDFP ? chart.ColorPalette : ColorPalette.None;
					}
				}
				previousChartIsDFP = chartIsDFP;
			}

			// Entering Doughnut3D sets rotations to 37 vertical and 0 horizontal; leaving it sets
			// vertical rotation back to 0.
			if (previousChartIsDoughnut3D != (typeDesc.NativeChartType == ChartType.Doughnut3D))
			{
				if (typeDesc.NativeChartType == ChartType.Doughnut3D)
				{
					area.Projection.VerticalRotation = 37;
					area.Projection.HorizontalRotation = 0;
				}
				else
				{
					area.Projection.VerticalRotation = 0;
				}

				previousChartIsDoughnut3D = typeDesc.NativeChartType == ChartType.Doughnut3D;
			}
		}

		/// <summary>
		/// The selection is read from the list of the tab that was just left, then
		/// ResolveDescriptor supplies the entry to select in the new list; unless the flag is set,
		/// that selection reaches the preview through listBoxChartType_SelectedIndexChanged.
		/// </summary>
		private void tabControl3D_SelectedIndexChanged(object sender, EventArgs e)
		{
			bool is3d = tabControl3D.SelectedTab == tabPage2D ? false : true;
			ChartDescriptor typeDesc = ChartDescriptor.Empty;
			// the list of the tab that was active before the switch
			ListBox chartTypeList = tabControl3D.SelectedTab == tabPage2D
				? (ListBox)listBoxChartType3D
				: listBoxChartType;
			if (chartTypeList.SelectedIndex >= 0)
			{
				typeDesc = (ChartDescriptor)
					((TypeListItem)chartTypeList.SelectedItem).PuttedValue;
			}
			ChartArea chartArea = wizardForm.PreviewControl.ChartAreas[0];
			chartArea.Projection.ProjectionType = is3d ? ProjectionType.Perspective : ProjectionType.Orthogonal;
			if (is3d)
			{
				// The view toolbar is reloaded from the area only on entering 3D, after the
				// projection has been changed.
				toolBarViewProperties.InitFrom(chartArea);
			}
			UpdateTypeSelection(ChartDescriptor.ResolveDescriptor(typeDesc));
		}

		private void checkBoxSwapAxes_CheckedChanged(object sender, EventArgs e)
		{
			// Only the first chart area follows this check box.
			wizardForm.PreviewControl.ChartAreas[0].SwapAxesDirection = ((CheckBox)sender).Checked;
		}
	}
}
