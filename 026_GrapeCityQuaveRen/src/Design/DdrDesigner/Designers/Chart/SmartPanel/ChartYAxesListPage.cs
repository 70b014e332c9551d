/*
 * Edits a chart's list of value (Y) axes in a smart panel. The top of the page is a list box with
 * an add, delete and reorder toolbar, and below it sits a wizard of sub-pages for the selected
 * axis: title, line style, labels, major and minor gridlines, scale and other settings. The list
 * box is data-bound to a DesignAxisCollection, a binding list of DesignAxis wrappers that copies
 * each insert and delete into the chart's ChartValueAxes list inside a ComponentUpdate scope.
 * Selecting an entry raises ItemChanged and hands the matching DesignAxis to every sub-page.
 * DesignAxis forwards each property to the model axis and reports edits through the owner's
 * IComponentChangeService; Name and Location also raise PropertyChanged, which the binding list
 * turns into an ItemChanged refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.Enums;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Chart.SmartPanel
{
    using BorderStyle = System.Windows.Forms.BorderStyle;
    /// <summary>
    /// Page that lists the chart's Y axes with add, delete and reorder commands, and drives a
    /// wizard of per-axis sub-pages from the current list selection.
    /// </summary>
    internal class ChartYAxesListPage : ChartAxisPageBase, ILayoutElement, ISortableCollectionWithAddEditor
    {
        /// <summary>
        /// Data source of the list box and the list that every toolbar command edits; its inserts
        /// and deletes are copied into the chart model.
        /// </summary>
        private readonly DesignAxisCollection _axes;
        /// <summary>
        /// Every sub-page registered through Subpage while the wizard is built; each one receives
        /// the selected axis.
        /// </summary>
        private readonly List<ChartAxisPageBase> _subPages = new List<ChartAxisPageBase>();
        private SmartPanelControl _childPanel;
        private CollectionToolbar _collectionToolbar;
        private AssociatedControlGroup _controlGroup;
        private ListBoxEx _listAxes;

        public ChartYAxesListPage(ChartDesigner chartDesigner)
            : base(chartDesigner, false, "Y-Axes_Panel")
        {
            // The callback refreshes every ChartAxisTitlePage when a bound axis reports a property
            // change, such as a rename. BindListBox must run after InitializeComponent, because it
            // needs the list box created there.
            _axes = new DesignAxisCollection(Chart, Properties.GetPropertyDescriptor("ChartValueAxes"), () => _subPages.OfType<ChartAxisTitlePage>().ForEach(p => p.UpdateUi()));
            InitializeComponent(chartDesigner);
            BindListBox();
            VisibleChanged += OnVisibleChanged;
        }

        /// <summary>
        /// Runs on both show and hide. If any axes exist, it selects the first one and calls
        /// OnSelectedAxisChanged directly, so the sub-pages are refreshed even when index 0 was
        /// already selected and no selection event fires.
        /// </summary>
        private void OnVisibleChanged(object sender, EventArgs eventArgs)
        {
            if (_listAxes.Items.Count > 0)
            {
                _listAxes.SelectedIndex = 0;
                OnSelectedAxisChanged();
            }
        }

        /// <summary>
        /// The width takes all available space, and the height ends at the bottom of the wizard
        /// panel.
        /// </summary>
        Size ILayoutElement.GetDesiredSize(Size availableSize)
        {
            return new Size(availableSize.Width, _childPanel.Bottom);
        }

        #region ICollectionWithAddEditor members

        /// <summary>
        /// CanDelete keeps at least one axis. The removal reaches the chart through the
        /// collection's ItemDeleted handler. The selection then moves to the previous entry:
        /// deleting index 2 selects 1, and deleting index 0 selects the new index 0. The sub-pages
        /// are then refreshed explicitly.
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
            {
                return;
            }

            int selectedIndex = _listAxes.SelectedIndex;
            _axes.RemoveAt(_listAxes.SelectedIndex);
            _listAxes.SelectedIndex = selectedIndex > 0 ? selectedIndex - 1 : 0;
            OnSelectedAxisChanged();
        }

        /// <summary>
        /// Requires a selection and more than one axis, so the last remaining axis can never be
        /// deleted.
        /// </summary>
        public bool CanDelete => _listAxes.SelectedIndex > -1 && _axes.Count > 1;

        /// <summary>
        /// Returns the live binding list itself, not a copy.
        /// </summary>
        public ICollection GetEntries()
        {
            return _axes;
        }

        public event EventHandler ItemChanged;

        #endregion ICollectionWithAddEditor members

        #region ISortableCollectionEditor Members

        /// <summary>
        /// Implements the move as a removal followed by an insert, and the chart list mirrors both
        /// steps. For example, moving index 2 up removes it at 2, inserts it at 1 and selects 1.
        /// The chart's ValueCategoryAxis entry is recreated around the same model axis.
        /// </summary>
        public void MoveUp()
        {
            if (!CanMoveUp)
            {
                return;
            }

            int selectedIndex = _listAxes.SelectedIndex;
            var axis = _axes[selectedIndex];
            _axes.RemoveAt(selectedIndex);
            _axes.Insert(selectedIndex - 1, axis);
            _listAxes.SelectedIndex = selectedIndex - 1;
        }

        /// <summary>
        /// Mirror of MoveUp: the item at index 1 is removed and reinserted at 2, and the selection
        /// follows it to 2.
        /// </summary>
        public void MoveDown()
        {
            if (!CanMoveDown)
            {
                return;
            }

            int selectedIndex = _listAxes.SelectedIndex;
            var axis = _axes[selectedIndex];
            _axes.RemoveAt(selectedIndex);
            _axes.Insert(selectedIndex + 1, axis);
            _listAxes.SelectedIndex = selectedIndex + 1;
        }

        /// <summary>
        /// Moving up needs a selection below the first entry, and moving down needs a selection
        /// above the last entry.
        /// </summary>
        public bool CanMoveUp => _listAxes.SelectedIndex > 0;
        public bool CanMoveDown => _listAxes.SelectedIndex > -1 && _listAxes.SelectedIndex < _axes.Count - 1;

        #endregion ISortableCollectionEditor Members

        #region IAddNew Members

        /// <summary>
        /// The list holds at most six axes; a seventh add is ignored without notice. The wizard
        /// returns to its first step. AddNew builds the axis in OnAddingNew, and the ItemAdded
        /// handler inserts it into the chart at the same index. The finally block ensures EndUpdate
        /// runs even if adding throws.
        /// </summary>
        public void AddItem()
        {
            if (_axes.Count >= 6)
                return;

            _childPanel.WizardGroup.CurrentStepIndex = 0;
            _listAxes.BeginUpdate();
            try
            {
                _axes.AddNew();
                _listAxes.SelectedIndex = _listAxes.Items.Count - 1;
            }
            finally
            {
                _listAxes.EndUpdate();
            }
        }

        /// <summary>
        /// Counts the axes that already carry the name, so a name held by one axis (usually the one
        /// being edited) still passes. For example, "Y1" on one axis gives a count of 1 and returns
        /// true, while "Y1" on two axes returns false.
        /// </summary>
        public bool IsUniqueName(string name)
        {
            return _axes.Count(axis => axis.Name == name) < 2;
        }

        #endregion IAddNew Members

        /// <summary>
        /// The panel state and ItemChanged are updated before the index check, so toolbar state
        /// refreshes even when nothing is selected (index -1). Only a valid selection is pushed to
        /// the sub-pages.
        /// </summary>
        protected override void OnSelectedAxisChanged()
        {
            SetChildPanelEnabledState();
            OnItemChanged();
            int selectedIndex = _listAxes.SelectedIndex;
            if (selectedIndex < 0)
                return;
            var axis = _axes[selectedIndex];
            foreach (ChartAxisPageBase subPage in _subPages)
            {
                subPage.SelectedAxis = axis;
            }
        }

        /// <summary>
        /// Removes any controls already on the page, then builds the list, the toolbar group and
        /// the wizard panel. The wizard panel starts disabled until a selection shows that axes
        /// exist. The Fill panel is added before the Top group so that, under WinForms docking
        /// order, the group takes the top strip first and the panel fills the rest.
        /// </summary>
        private void InitializeComponent(ChartDesigner chartDesigner)
        {
            _listAxes = new ListBoxEx(ServiceProvider);
            _collectionToolbar = new CollectionToolbar(this, ServiceProvider);
            _childPanel = new SmartPanelControl(ServiceProvider);

            SuspendLayout();

            Controls.Clear();

            _listAxes.BorderStyle = BorderStyle.None;
            _listAxes.IntegralHeight = false;
            _listAxes.TabIndex = 0;
            _listAxes.SelectedIndexChanged += ListAxesOnSelectedIndexChanged;

            _controlGroup = new AssociatedControlGroup(_collectionToolbar, _listAxes, ServiceProvider)
            {
                BorderStyle = BorderStyle.FixedSingle,
                Dock = DockStyle.Top
            };

            _childPanel.WizardGroup = BuildChildPanel(chartDesigner);
            _childPanel.Style = SmartPanelStyle.DocumentView;
            _childPanel.Enabled = false;
            _childPanel.Dock = DockStyle.Fill;

            Controls.Add(_childPanel);
            Controls.Add(_controlGroup);

            ResumeLayout(false);
        }

        private void ListAxesOnSelectedIndexChanged(object sender, EventArgs eventArgs)
        {
            OnSelectedAxisChanged();
        }

        /// <summary>
        /// DisplayMember and ValueMember are set before DataSource, so the list shows axis names
        /// from the first binding.
        /// </summary>
        private void BindListBox()
        {
            if (_listAxes == null)
                return;

            _listAxes.DisplayMember = "Name";
            _listAxes.ValueMember = "Name";
            _listAxes.DataSource = _axes;
        }

        private void OnItemChanged()
        {
            ItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The wizard panel is enabled only while at least one axis exists.
        /// </summary>
        private void SetChildPanelEnabledState()
        {
            _childPanel.Enabled = _axes.Count > 0;
        }

        /// <summary>
        /// Registers the page for selection updates and returns it, so it can be used inline when
        /// building a wizard step.
        /// </summary>
        private ChartAxisPageBase Subpage(ChartAxisPageBase page)
        {
            _subPages.Add(page);
            return page;
        }

        /// <summary>
        /// Builds seven steps in a fixed order. The line style and labels pages share one
        /// StyleDesigner, built over a DesignAxis for chart.ValueAxis rather than over a list
        /// entry. The designer's SmartPanelTarget then picks the starting step; any other target
        /// leaves the group's default step.
        /// </summary>
        private WizardGroup BuildChildPanel(ChartDesigner chartDesigner)
        {
            var group = new WizardGroup(null, null, chartDesigner.ReportItem.Site);

            var titlePage = new WizardStep(group, Subpage(new ChartAxisTitlePage(chartDesigner, false, this)),
                ChartAxesSmartPanel.ChartYAxisTitlePageTitle, ChartAxesSmartPanel.ChartYAxisTitlePageTitle,
                ChartAxesSmartPanel.Title_16);
            group.Steps.Add(titlePage);

            var chart = chartDesigner.ReportItem;
            var designAxis = new DesignAxis(chart.ValueAxis.Axis, chart);
            var styleDesigner = new StyleDesigner(designAxis.Style, chart) {Site = chart.Site};
            var linePage = new WizardStep(group, Subpage(new ChartAxisStylePage(styleDesigner, chartDesigner, false)),
                ChartAxesSmartPanel.ChartYAxisLineStylePageTitle, ChartAxesSmartPanel.ChartYAxisLineStylePageTitle,
                ChartAxesSmartPanel.LineStyle_16);
            group.Steps.Add(linePage);

            var typePage = new WizardStep(group, Subpage(new ChartAxisLabelsPage(styleDesigner, chartDesigner, false)),
                ChartAxesSmartPanel.ChartYAxisLabelsPageTitle, ChartAxesSmartPanel.ChartYAxisLabelsPageTitle,
                ChartAxesSmartPanel.Labels_16);
            group.Steps.Add(typePage);

            group.Steps.Add(new WizardStep(group, Subpage(new ChartAxisMajorGridlinesPage(chartDesigner, false)),
                ChartAxesSmartPanel.ChartYAxisMajorGridLinesPageTitle, ChartAxesSmartPanel.ChartYAxisMajorGridLinesPageTitle,
                ChartAxesSmartPanel.Major_Gridlines_16));

            group.Steps.Add(new WizardStep(group, Subpage(new ChartAxisMinorGridlinesPage(chartDesigner, false)),
                ChartAxesSmartPanel.ChartYAxisMinorGridLinesPageTitle, ChartAxesSmartPanel.ChartYAxisMinorGridLinesPageTitle,
                ChartAxesSmartPanel.Minor_Gridlines_16));

            group.Steps.Add(new WizardStep(group, Subpage(new ChartAxisScalePage(chartDesigner, false)),
                ChartAxesSmartPanel.ChartYAxisScalePageTitle, ChartAxesSmartPanel.ChartYAxisScalePageTitle,
                ChartAxesSmartPanel.Scale_16));

            var otherPage = new WizardStep(group, Subpage(new ChartAxisOtherPage(chartDesigner, false)),
                ChartAxesSmartPanel.ChartYAxisOtherPageTitle, ChartAxesSmartPanel.ChartYAxisOtherPageTitle,
                ChartAxesSmartPanel.Other_16);
            group.Steps.Add(otherPage);

            if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYTitle)
                group.CurrentStep = titlePage;
            else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLabel)
                group.CurrentStep = typePage;
            else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.AxisYLine)
                group.CurrentStep = linePage;
            else if (chartDesigner.SmartPanelTarget == ChartDesigner.SmartPanelPage.ReferenceLine)
                group.CurrentStep = otherPage;

            return group;
        }
    }

    /// <summary>
    /// Binding list of DesignAxis wrappers that stays index-aligned with chart.ChartValueAxes by
    /// copying adds and deletes into it.
    /// </summary>
    internal sealed class DesignAxisCollection : BindingList<DesignAxis>
    {
        private readonly GrapeCity.QuaveRen.PageReportModel.Chart _chart;
        private readonly PropertyDescriptor _descriptor;
        private readonly List<ValueCategoryAxis> _realCollection;
        private readonly Action _onItemChanged;

        public DesignAxisCollection(GrapeCity.QuaveRen.PageReportModel.Chart chart, PropertyDescriptor descriptor, Action onItemChanged)
        {
            _chart = chart;
            _realCollection = chart.ChartValueAxes;
            _descriptor = descriptor;
            // The list is filled before ListChanged is subscribed, so these initial adds are not
            // inserted into the chart a second time.
            foreach (ValueCategoryAxis axis in _realCollection)
                Add(new DesignAxis(axis.Axis, _chart));
            ListChanged += OnListChanged;
            // A null callback becomes a no-op, so OnListChanged can call it without a check.
            _onItemChanged = onItemChanged ?? (() => { });
        }

        /// <summary>
        /// ItemAdded inserts a new ValueCategoryAxis at the same index, wrapping the added item's
        /// model axis through the explicit cast. ItemDeleted removes the same index, which the
        /// event reports in NewIndex. ItemChanged runs the callback and then rebinds, so displayed
        /// names update after a rename. Other change types are ignored.
        /// </summary>
        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    using (new ComponentUpdate(_chart, _descriptor))
                        _realCollection.Insert(e.NewIndex, new ValueCategoryAxis {Axis = (GrapeCity.QuaveRen.PageReportModel.Axis)this[e.NewIndex]});
                    break;

                case ListChangedType.ItemDeleted:
                    using (new ComponentUpdate(_chart, _descriptor))
                        _realCollection.RemoveAt(e.NewIndex);
                    break;

                case ListChangedType.ItemChanged:
                    _onItemChanged();
                    ResetBindings();
                    break;
            }
        }

        /// <summary>
        /// Supplies the object for AddNew, named by GetName with the caption "Axis " plus that
        /// name. The first axis gets no offset, and every later axis gets a 0.5in offset; the two
        /// branches are otherwise the same.
        /// </summary>
        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            var newIndex = GetName();
            GrapeCity.QuaveRen.PageReportModel.Axis axX;
            if (Count == 0)
                axX = new GrapeCity.QuaveRen.PageReportModel.Axis
                {
                    Name = newIndex,
                    Title = new ChartAxisTitle
                    {
                        Caption = "Axis " + newIndex
                    },
                    Visible = true,
                };
            else
                axX = new GrapeCity.QuaveRen.PageReportModel.Axis
                {
                    Name = newIndex,
                    Title = new ChartAxisTitle
                    {
                        Caption = "Axis " + newIndex,
                    },
                    Offset = new Length("0.5in"),
                    Visible = true,
                };

            var designAxis = new DesignAxis(axX, _chart);

            e.NewObject = designAxis;
        }

        /// <summary>
        /// Returns the smallest unused "Y" + n, starting at 1. For example, with Y1 and Y3 present,
        /// the loop stops at 2 and returns "Y2".
        /// </summary>
        private string GetName()
        {
            int index = 1;
            while (this.Any(da => da.Name == "Y" + index))
                index++;
            return "Y" + index;
        }
    }

    /// <summary>
    /// Wrapper that exposes a model axis to the designer. Each setter skips values equal to the
    /// current one and otherwise writes through to the model axis and raises a component change on
    /// the owner. The parameterless constructor leaves the owner null, so its edits raise no change
    /// notification.
    /// </summary>
    internal sealed class DesignAxis : INotifyPropertyChanged
    {
        private GrapeCity.QuaveRen.PageReportModel.Axis _realAxis;
        private ReportItem _owner;

        public DesignAxis()
        {
            _realAxis = new GrapeCity.QuaveRen.PageReportModel.Axis();
        }

        public DesignAxis(GrapeCity.QuaveRen.PageReportModel.Axis axis, ReportItem owner)
        {
            Initialize(axis, owner);
        }

        public void Initialize(GrapeCity.QuaveRen.PageReportModel.Axis realAxis, ReportItem owner)
        {
            _realAxis = realAxis;
            _owner = owner;
        }

        /// <summary>
        /// Does nothing without an owner or a site. Otherwise it reports a change on the whole
        /// owner, passing no member and no old or new value.
        /// </summary>
        private void RaiseComponentChanged()
        {
            if (_owner?.Site == null)
                return;

            var changeService = _owner.Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
            changeService?.OnComponentChanged(_owner, null, null, null);
        }

        [TypeConverter(typeof(FieldsListVariantExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo CrossAt
        {
            get => _realAxis.CrossAt;
            set
            {
                if (_realAxis.CrossAt == value)
                    return;

                _realAxis.CrossAt = value;
                RaiseComponentChanged();
            }
        }

        public bool Interlaced
        {
            get => _realAxis.Interlaced;
            set
            {
                if (_realAxis.Interlaced == value)
                    return;

                _realAxis.Interlaced = value;
                RaiseComponentChanged();
            }
        }

        public bool LogScale
        {
            get => _realAxis.LogScale;
            set
            {
                if (_realAxis.LogScale == value)
                    return;

                _realAxis.LogScale = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Each access returns a new wrapper around the same model gridlines and owner.
        /// </summary>
        public DesignGridLines MajorGridLines => new DesignGridLines(_realAxis.MajorGridLines, _owner);

        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListVariantExpressionInfoConverter))]
        public ExpressionInfo MajorInterval
        {
            get => _realAxis.MajorInterval;
            set
            {
                if (_realAxis.MajorInterval == value)
                    return;

                _realAxis.MajorInterval = value;
                RaiseComponentChanged();
            }
        }

        public TickMark MajorTickMarks
        {
            get => _realAxis.MajorTickMarks;
            set
            {
                if (_realAxis.MajorTickMarks == value)
                    return;

                _realAxis.MajorTickMarks = value;
                RaiseComponentChanged();
            }
        }

        public bool Margin
        {
            get => _realAxis.Margin;
            set
            {
                if (_realAxis.Margin == value)
                    return;

                _realAxis.Margin = value;
                RaiseComponentChanged();
            }
        }

        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListDoubleExpressionInfoConverter))]
        public ExpressionInfo Max
        {
            get => _realAxis.Max;
            set
            {
                if (_realAxis.Max == value)
                    return;

                _realAxis.Max = value;
                RaiseComponentChanged();
            }
        }

        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        [TypeConverter(typeof(FieldsListDoubleExpressionInfoConverter))]
        public ExpressionInfo Min
        {
            get => _realAxis.Min;
            set
            {
                if (_realAxis.Min == value)
                    return;

                _realAxis.Min = value;
                RaiseComponentChanged();
            }
        }

        public DesignGridLines MinorGridLines => new DesignGridLines(_realAxis.MinorGridLines, _owner);

        [TypeConverter(typeof(FieldsListVariantExpressionInfoConverter))]
        [Editor(typeof(ExpressionInfoUITypeEditor), typeof(UITypeEditor))]
        public ExpressionInfo MinorInterval
        {
            get => _realAxis.MinorInterval;
            set
            {
                if (_realAxis.MinorInterval == value)
                    return;

                _realAxis.MinorInterval = value;
                RaiseComponentChanged();
            }
        }

        public TickMark MinorTickMarks
        {
            get => _realAxis.MinorTickMarks;
            set
            {
                if (_realAxis.MinorTickMarks == value)
                    return;

                _realAxis.MinorTickMarks = value;
                RaiseComponentChanged();
            }
        }

        public bool Reverse
        {
            get => _realAxis.Reverse;
            set
            {
                if (_realAxis.Reverse == value)
                    return;

                _realAxis.Reverse = value;
                RaiseComponentChanged();
            }
        }

        public bool Scalar
        {
            get => _realAxis.Scalar;
            set
            {
                if (_realAxis.Scalar == value)
                    return;

                _realAxis.Scalar = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Uses reference equality, so assigning an equal but distinct Style object still writes
        /// and raises a change.
        /// </summary>
        public GrapeCity.QuaveRen.PageReportModel.Style Style
        {
            get => _realAxis.Style;
            set
            {
                if (ReferenceEquals(_realAxis.Style, value))
                    return;

                _realAxis.Style = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Each access returns a new title wrapper over the same model title.
        /// </summary>
        public DesignTitle Title => new DesignTitle(_realAxis.Title, _owner);

        public bool Visible
        {
            get => _realAxis.Visible;
            set
            {
                if (_realAxis.Visible == value)
                    return;

                _realAxis.Visible = value;
                RaiseComponentChanged();
            }
        }

        [ExpressionBaseType(typeof(AxisEndCap))]
        [TypeConverter(typeof(EnumExpressionInfoConverter))]
        [Browsable(false)]
        public ExpressionInfo AxisEndCap
        {
            get => _realAxis.EndCap;
            set
            {
                if (_realAxis.EndCap == value)
                    return;

                _realAxis.EndCap = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// The equality check reads through this property's getter, which returns the model axis
        /// value.
        /// </summary>
        public AxisLabelOrientation LabelsTextOrientation
        {
            get => _realAxis.LabelsTextOrientation;
            set
            {
                if (LabelsTextOrientation == value)
                    return;

                _realAxis.LabelsTextOrientation = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Renames the axis and keeps its series attached to it. It then raises PropertyChanged,
        /// which the binding list turns into ItemChanged, refreshing the list text and the title
        /// pages.
        /// </summary>
        public string Name
        {
            get => _realAxis.Name;
            set
            {
                if (Name == value)
                    return;

                // Series are relinked only when the owner is a chart. Every series whose
                // ValueAxisName equals the old name is pointed at the new name.
                if (_owner is GrapeCity.QuaveRen.PageReportModel.Chart chart)
                {
                    // This loop must run before the model name changes, because the Name getter
                    // supplies the old name it compares against.
                    foreach (var series in chart.ChartData.Where(s => s.ValueAxisName == Name))
                        series.ValueAxisName = value;
                }

                _realAxis.Name = value;
                RaiseComponentChanged();
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Also raises PropertyChanged, so list bindings see location changes.
        /// </summary>
        public GrapeCity.QuaveRen.PageReportModel.Axis.AxisLocation Location
        {
            get => _realAxis.Location;
            set
            {
                if (Location == value)
                    return;

                _realAxis.Location = value;
                RaiseComponentChanged();
                RaisePropertyChanged(() => Location);
            }
        }

        [TypeConverter(typeof(LengthConverter))]
        public Length Offset
        {
            get => _realAxis.Offset;
            set
            {
                if (Offset == value)
                    return;

                _realAxis.Offset = value;
                RaiseComponentChanged();
            }
        }

        /// <summary>
        /// Returns the model reference line directly, so edits made to it do not pass through
        /// RaiseComponentChanged.
        /// </summary>
        public ReferenceLine ReferenceLine => _realAxis.ReferenceLine;

        /// <summary>
        /// Exposes the wrapped model axis; the collection uses this cast when inserting into the
        /// chart list.
        /// </summary>
        public static explicit operator GrapeCity.QuaveRen.PageReportModel.Axis(DesignAxis axis)
        {
            return axis._realAxis;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Reads the property name from the lambda body; for example, () =&gt; Name yields "Name".
        /// The lambda body must be a plain member access.
        /// </summary>
        private void RaisePropertyChanged<T>(Expression<Func<T>> changedProperty)
        {
            string propertyName = ((MemberExpression)changedProperty.Body).Member.Name;
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        private void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChanged?.Invoke(this, e);
        }

        #endregion INotifyPropertyChanged Members
    }
}
