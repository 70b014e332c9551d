/*
 * Shows the chart's value axes in a list box bound to a `DesignAxisCollection`, with a collection
 * toolbar to add, delete and reorder them and a wizard panel of sub-pages that edit the selected
 * axis. Each selection change goes through `OnSelectedAxisChanged`, which enables the panel,
 * raises `ItemChanged` and hands the selected axis to every registered sub-page. List edits made
 * here go through `_axes`, which copies them into the chart's own axis list. The constructor must
 * create `_axes` before the controls are built and bound.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Windows.Forms;
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
	using GrapeCity.QuaveRen.Design.Controls;
	using GrapeCity.QuaveRen.Design.Resources;
	using GrapeCity.QuaveRen.Design.Win.Internal;
	using PageReportModel;

	internal class ChartYAxesListPage : ChartAxisPageBase, ILayoutElement, ISortableCollectionWithAddEditor
	{
		/// <summary>
		/// Holds every page registered through `Subpage` while the wizard is built; selection
		/// changes and the collection's item-changed callback both work over this list.
		/// </summary>
		private readonly List<ChartAxisPageBase> _subPages = new List<ChartAxisPageBase>();
		private readonly DesignAxisCollection _axes;
		private SmartPanelControl _childPanel;
		private CollectionToolbar _collectionToolbar;
		private AssociatedControlGroup _controlGroup;
		private ListBoxEx _listAxes;

		public ChartYAxesListPage(ChartDesigner chartDesigner)
			: base(chartDesigner, false, "Y-Axes_Panel")
		{
			// When an axis item changes, each axis title page is refreshed so it shows the current
			// values.
			_axes = new DesignAxisCollection(Chart, Properties.GetPropertyDescriptor(nameof(Chart.ChartValueAxes)),
				() =>
				{
					_subPages.OfType<ChartAxisTitlePage>().ForEach(p => p.UpdateUi());
				});

			// `BindListBox` returns early while `_listAxes` is null, so the controls must be
			// created first.
			InitializeComponent(chartDesigner);
			BindListBox();
			base.VisibleChanged += OnVisibleChanged;
		}

		private void OnVisibleChanged(object sender, EventArgs eventArgs)
		{
			// Each visibility change resets the selection to the first axis and resyncs the
			// sub-pages; an empty list is left alone.
			int count = _listAxes.Items.Count;
			if (count > 0)
			{
				_listAxes.SelectedIndex = 0;
				OnSelectedAxisChanged();
			}
		}

		Size ILayoutElement.GetDesiredSize(Size availableSize)
		{
			// The height ends at the child panel's bottom edge, which covers the list group docked
			// above it.
			return new Size(availableSize.Width, _childPanel.Bottom);
		}

		public void Delete()
		{
			// This needs a selection and at least two axes, so the last axis can never be deleted.
			if (!CanDelete)
				return;
			int itemIndex = _listAxes.SelectedIndex;
			_axes.RemoveAt(_listAxes.SelectedIndex);
			// The selection moves back one slot: deleting index 2 of 4 selects index 1, and
			// deleting index 0 keeps index 0, which is now the former second axis.
			_listAxes.SelectedIndex = itemIndex > 0 ? itemIndex - 1 : 0;
			OnSelectedAxisChanged();
		}

		public bool CanDelete => _listAxes.SelectedIndex > -1 && _axes.Count > 1;

		public ICollection GetEntries()
		{
			return _axes;
		}

		public event EventHandler ItemChanged;

		public void MoveUp()
		{
			if (!CanMoveUp)
				return;
			int selectedIndex = _listAxes.SelectedIndex;
			// The move is a remove followed by an insert, and each one changes the chart's list;
			// an axis at index 2 ends at index 1.
			var axis = _axes[selectedIndex];
			_axes.RemoveAt(selectedIndex);
			_axes.Insert(selectedIndex - 1, axis);
			_listAxes.SelectedIndex = selectedIndex - 1;
		}

		public void MoveDown()
		{
			if (!CanMoveDown)
				return;
			int selectedIndex = _listAxes.SelectedIndex;
			var axis = _axes[selectedIndex];
			_axes.RemoveAt(selectedIndex);
			_axes.Insert(selectedIndex + 1, axis);
			_listAxes.SelectedIndex = selectedIndex + 1;
		}

		public bool CanMoveUp => _listAxes.SelectedIndex > 0;

		/// <summary>
		/// With 3 axes only indexes 0 and 1 can move down.
		/// </summary>
		public bool CanMoveDown => _listAxes.SelectedIndex > -1 && _listAxes.SelectedIndex < _axes.Count - 1;

		public void AddItem()
		{
			// No more than six axes can be added.
			if (_axes.Count >= 6)
				return;
			var wizardGroup = _childPanel.WizardGroup;
			// The wizard goes back to its first step, so the new axis opens on the title page.
			wizardGroup.CurrentStepIndex = 0;
			_listAxes.BeginUpdate();
			try
			{
				// `AddNew` gets its item from `DesignAxisCollection.OnAddingNew`, and the new axis
				// is then selected as the last entry.
				_axes.AddNew();
				_listAxes.SelectedIndex = _listAxes.Items.Count - 1;
			}
			finally
			{
				_listAxes.EndUpdate();
			}
		}

		public bool IsUniqueName(string name)
		{
			// The axis that already holds the name counts too, so a name held by one axis is
			// unique and a name held by two is not.
			return _axes.Count(axis => axis.Name == name) < 2;
		}

		protected override void OnSelectedAxisChanged()
		{
			// These two steps run before the index check, so they happen even when nothing is
			// selected.
			SetChildPanelEnabledState();
			OnItemChanged();
			int selectedIndex = _listAxes.SelectedIndex;
			// With no selected axis the pages keep their current axis.
			if (selectedIndex < 0)
				return;
			var selectedAxis = _axes[selectedIndex];
			foreach (var p in _subPages)
			{
				// Every sub-page, including style and labels, is pointed at the same selected
				// axis.
				p.SelectedAxis = selectedAxis;
			}
		}

		private void InitializeComponent(ChartDesigner chartDesigner)
		{
			_listAxes = new ListBoxEx(ServiceProvider, null);
			_collectionToolbar = new CollectionToolbar(this, ServiceProvider);
			_childPanel = new SmartPanelControl(ServiceProvider);
			base.SuspendLayout();
			Controls.Clear();
			_listAxes.BorderStyle = BorderStyle.None;
			_listAxes.IntegralHeight = false;
			_listAxes.TabIndex = 0;
			_listAxes.SelectedIndexChanged += ListAxesOnSelectedIndexChanged;
			_controlGroup = new AssociatedControlGroup(_collectionToolbar, _listAxes, ServiceProvider)
			{
				BorderStyle = BorderStyle.FixedSingle, Dock = DockStyle.Top
			};
			_childPanel.WizardGroup = BuildChildPanel(chartDesigner);
			_childPanel.Style = SmartPanelStyle.DocumentView;
			_childPanel.Enabled = false;
			_childPanel.Dock = DockStyle.Fill;
			Controls.Add(_childPanel);
			Controls.Add(_controlGroup);
			base.ResumeLayout(false);
		}

		private void ListAxesOnSelectedIndexChanged(object sender, EventArgs eventArgs)
		{
			OnSelectedAxisChanged();
		}

		private void BindListBox()
		{
			if (_listAxes == null)
			{
				return;
			}

			// `Name` serves as both display and value, and binding to `_axes` keeps the list in
			// step with adds, removals and resets.
			_listAxes.DisplayMember = nameof(DesignAxis.Name);
			_listAxes.ValueMember = nameof(DesignAxis.Name);
			_listAxes.DataSource = _axes;
		}
		private void OnItemChanged()
		{
			ItemChanged?.Invoke(this, EventArgs.Empty);
		}

		private void SetChildPanelEnabledState()
		{
			// The panel is enabled whenever at least one axis exists, whether or not one is
			// selected.
			_childPanel.Enabled = _axes.Count > 0;
		}

		/// <summary>
		/// Registers the page and returns it, so it can be built inside a `WizardStep` call.
		/// </summary>
		private ChartAxisPageBase Subpage(ChartAxisPageBase page)
		{
			_subPages.Add(page);
			return page;
		}

		private WizardGroup BuildChildPanel(ChartDesigner chartDesigner)
		{
			var wizardGroup = new WizardGroup((IWizardNavigator) null, (Control) null, ((IComponent) chartDesigner.ReportItem).Site);
			var wizardStep1 = new WizardStep(wizardGroup, (DesignerActionPage)Subpage(new ChartAxisTitlePage(chartDesigner, false, this)), ChartAxesSmartPanel.ChartYAxisTitlePageTitle, ChartAxesSmartPanel.ChartYAxisTitlePageTitle, ChartAxesSmartPanel.Title_16);
			wizardGroup.Steps.Add(wizardStep1);
			var chart = chartDesigner.ReportItem;
			// The style and labels pages share one `StyleDesigner`, which is built from the
			// chart's `ValueAxis` and not from a selected axis.
			var styleDesigner = new StyleDesigner(new DesignAxis(chart.ValueAxis.Axis, chart).Style, chart);
			styleDesigner.Site = ((IComponent) chart).Site;
			var wizardStep2 = new WizardStep(wizardGroup, (DesignerActionPage)Subpage(new ChartAxisStylePage(styleDesigner, chartDesigner, false)), ChartAxesSmartPanel.ChartYAxisLineStylePageTitle, ChartAxesSmartPanel.ChartYAxisLineStylePageTitle, ChartAxesSmartPanel.LineStyle_16);
			wizardGroup.Steps.Add(wizardStep2);
			var wizardStep3 = new WizardStep(wizardGroup, (DesignerActionPage)Subpage(new ChartAxisLabelsPage(styleDesigner, chartDesigner, false)), ChartAxesSmartPanel.ChartYAxisLabelsPageTitle, ChartAxesSmartPanel.ChartYAxisLabelsPageTitle, ChartAxesSmartPanel.Labels_16);
			wizardGroup.Steps.Add(wizardStep3);
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, (DesignerActionPage)Subpage(new ChartAxisMajorGridlinesPage(chartDesigner, false)), ChartAxesSmartPanel.ChartYAxisMajorGridLinesPageTitle, ChartAxesSmartPanel.ChartYAxisMajorGridLinesPageTitle, ChartAxesSmartPanel.Major_Gridlines_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, (DesignerActionPage)Subpage(new ChartAxisMinorGridlinesPage(chartDesigner, false)), ChartAxesSmartPanel.ChartYAxisMinorGridLinesPageTitle, ChartAxesSmartPanel.ChartYAxisMinorGridLinesPageTitle, ChartAxesSmartPanel.Minor_Gridlines_16));
			wizardGroup.Steps.Add(new WizardStep(wizardGroup, (DesignerActionPage)Subpage(new ChartAxisScalePage(chartDesigner, false)), ChartAxesSmartPanel.ChartYAxisScalePageTitle, ChartAxesSmartPanel.ChartYAxisScalePageTitle, ChartAxesSmartPanel.Scale_16));
			WizardStep wizardStep4 = new WizardStep(wizardGroup, (DesignerActionPage)Subpage(new ChartAxisOtherPage(chartDesigner, false)), ChartAxesSmartPanel.ChartYAxisOtherPageTitle, ChartAxesSmartPanel.ChartYAxisOtherPageTitle, ChartAxesSmartPanel.Other_16);
			wizardGroup.Steps.Add(wizardStep4);
			// The chart designer's target chooses the opening step; `ReferenceLine` opens the
			// Other step, and any other target keeps the wizard's default step.
			if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYTitle)
				wizardGroup.CurrentStep = wizardStep1;
			else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLabel)
				wizardGroup.CurrentStep = wizardStep3;
			else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLine)
				wizardGroup.CurrentStep = wizardStep2;
			else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.ReferenceLine)
				wizardGroup.CurrentStep = wizardStep4;
			return wizardGroup;
		}
	}
}
