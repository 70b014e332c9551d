/*
 * Provides a designer panel for editing a list of filters. A binding list of DesignFilter wrappers
 * feeds a list box, and the expression, operator, value, between and in-values editors are rebound
 * to whichever wrapper is selected. Every list change or editor change converts all wrappers to
 * Filter objects. The provider's real list is then rewritten inside a component-update scope, so
 * the model always mirrors the panel. Controls must exist before the data source is attached,
 * which is why the constructor runs InitializeComponents before binding the list box and
 * subscribing to ListChanged. Layout stacks the controls vertically and caches the result until
 * the next layout pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSet;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
// ReSharper disable once CheckNamespace

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    public abstract class FiltersPageBase :DesignerActionPage, INonSortableCollectionWithAddEditor, ILayoutElement
    {
        /// <summary>
        /// Editable wrappers shown in the list box; the provider's Filter list is rebuilt from
        /// these.
        /// </summary>
        protected BindingList<DesignFilter> _designFiltersCollection;

        protected ListBoxEx _filtersListBox;

        private CollectionToolbar _toolbar;

        private AssociatedControlGroup _filtersListGroup;

        /// <summary>
        /// Stays false while controls are being created, so DoLayout does not touch controls that
        /// do not exist yet.
        /// </summary>
        private bool _initialized;

        private TypedValueEditor _expressionEditor;

        private TypedValueEditor _operatorEditor;

        private TypedValueEditor _singleValueEditor;

        private TypedValueEditor _between1Editor;

        private TypedValueEditor _between2Editor;

        private LabelEx _valuesLabel;

        private LabelEx _andLabel;

        private DataGridView _inValuesEditor;

        /// <summary>
        /// Wraps the provider's current filters in a new design collection and delegates to the
        /// main constructor.
        /// </summary>
        protected FiltersPageBase(IServiceProvider serviceProvider, IFiltersPropertyProvider filtersPropertyProvider) : this(serviceProvider, new DesignFiltersCollection(filtersPropertyProvider.Filters), filtersPropertyProvider)
        {
        }

        /// <summary>
        /// Empty means layout must be recomputed; otherwise it holds the width and bottom of the
        /// last completed layout.
        /// </summary>
        private Size _cachedSize = Size.Empty;

        protected FiltersPageBase(IServiceProvider serviceProvider, BindingList<DesignFilter> designFilters, IFiltersPropertyProvider filtersPropertyProvider) : base(serviceProvider, "Filters_Panel")
        {
            var layoutManager = new StackLayoutManager(this, this.ServiceProvider) { Direction = StackLayoutDirection.Vertical };
            ComponentsToDispose.Add(layoutManager);
            this.FiltersPropertyProvider = filtersPropertyProvider;
            this._designFiltersCollection = designFilters;
            InitializeComponents();
            this._filtersListBox.DataSource = this._designFiltersCollection;
            this._designFiltersCollection.ListChanged += this.ListChangedHandler;
        }

        /// <summary>
        /// Any add, remove or item change rewrites the whole model list.
        /// </summary>
        private void ListChangedHandler(object sender, ListChangedEventArgs e)
        {
            UpdateActualCollection();
        }

        /// <summary>
        /// Converts every wrapper first, then clears the provider's list and refills it in the same
        /// order. Update runs before the scope closes, so provider-specific work happens inside the
        /// same change. For example, three wrappers always yield exactly three filters, whatever
        /// the list held before.
        /// </summary>
        protected void UpdateActualCollection()
        {
            var actual = GetFilters();
            using (new GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate.ComponentUpdate(FiltersPropertyProvider.Owner, FiltersPropertyProvider.PropertyDescriptor))
            {
                FiltersPropertyProvider.Filters.Clear();
                foreach (var filter in actual)
                {
                    FiltersPropertyProvider.Filters.Add(filter);
                }
                FiltersPropertyProvider.Update();
            }
        }

        protected void InitializeComponents()
        {
            // Reset here, so that layout stays suppressed while controls are recreated.
            this._initialized = false;

            this._toolbar = new CollectionToolbar(this, GrapeCity.QuaveRen.Design.Resources.DataSetSmartPanel.DataSetFilters, this.ServiceProvider);

            this._filtersListBox = new ListBoxEx(this.ServiceProvider, null)
            {
                BorderStyle = System.Windows.Forms.BorderStyle.None
            };
            // The toolbar is refreshed only when something is selected, but editor state is
            // refreshed on every change.
            this._filtersListBox.SelectedIndexChanged += (s, e) =>
            {
                if (this._filtersListBox.SelectedIndices.Count != 0)
                {
                    this._toolbar.UpdateButtonState();
                }
                SetChildEnabledState();
            };

            this._filtersListGroup = new AssociatedControlGroup(this._toolbar, this._filtersListBox, this.ServiceProvider)
            {
                BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle
            };

            // A placeholder filter gives the editors something to bind to at creation;
            // SetChildEnabledState rebinds them to the real selection.
            var filter = CreateFilter();

            this._expressionEditor = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Expression, filter, "FilterExpression");
            this._expressionEditor.ValueChanged += (s, e) =>
            {
                UpdateActualCollection();
                this._filtersListBox.Refresh();
            };

            this._operatorEditor = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, GrapeCity.QuaveRen.Design.Resources.CommonSmartPanel.Operator, filter, "FilterOperator");
            // Changing the operator also re-evaluates which value editors are enabled, so the
            // visible operands match the new operator.
            this._operatorEditor.ValueChanged += (s, e) =>
            {
                UpdateActualCollection();
                SetChildEnabledState();
                this._filtersListBox.Refresh();
            };

            this._singleValueEditor = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, GrapeCity.QuaveRen.Design.Resources.ChartDataSmartPanel.Value, filter, "SingleValue");
            this._singleValueEditor.ValueChanged += (s, e) =>
            {
                UpdateActualCollection();
                this._filtersListBox.Refresh();
            };

            this._between1Editor = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, string.Empty, filter, "BetweenValue1");
            this._between1Editor.ValueChanged += (s, e) =>
            {
                UpdateActualCollection();
                this._filtersListBox.Refresh();
            };

            this._between2Editor = new TypedValueEditor(this.ServiceProvider, LayoutStyle.LabelAbove, string.Empty, filter, "BetweenValue2");
            this._between2Editor.ValueChanged += (s, e) =>
            {
                UpdateActualCollection();
                this._filtersListBox.Refresh();
            };

            this._inValuesEditor = DataGridEx.SmartPanelGrid(this.ServiceProvider);
            this._inValuesEditor.RowHeadersVisible = false;
            // Rows are made three pixels taller than a default combo box, so the combo-box cells
            // fit.
            this._inValuesEditor.RowTemplate.Height = new ComboBox().Height + 3;
            var column = new Design.Controls.DataGridViewComboboxColumnEx(this.ServiceProvider)
            {
                DataPropertyName = "Expression",
                HeaderText = ExpressionInfoWrapper.ExpressionColumnHeaderText,
                AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill,
                DropDownStyle = ComboBoxStyle.DropDown
            };
            this._inValuesEditor.Columns.Add(column);
            // The in-values grid has no value-changed event here, so the model is pushed whenever
            // the current cell moves and when the grid loses focus.
            this._inValuesEditor.CurrentCellChanged += (s, e) =>
            {
                UpdateActualCollection();
                this._filtersListBox.Refresh();
            };
            this._inValuesEditor.Leave += (s, e) =>
            {
                UpdateActualCollection();
                this._filtersListBox.Refresh();
            };

            this._valuesLabel = new LabelEx(this.ServiceProvider, null)
            {
                Text = GrapeCity.QuaveRen.Design.Resources.ChartDataSmartPanel.Values
            };

            this._andLabel = new LabelEx(this.ServiceProvider, null)
            {
                Text = GrapeCity.QuaveRen.Design.Resources.ChartDataSmartPanel.AndLabel
            };

            // Clearing first means that a repeated call does not keep the previous set of controls
            // alongside the new one.
            this.Controls.Clear();
            this.Controls.AddRange(new Control[] { this._filtersListGroup, this._expressionEditor, this._operatorEditor, this._singleValueEditor,
                this._between1Editor, this._between2Editor, this._andLabel, this._valuesLabel, this._inValuesEditor});

            // Set before OnItemChanged, so that later layout passes can run.
            _initialized = true;
            OnItemChanged();
        }

        private void OnItemChanged()
        {
            this.SetChildEnabledState();
            if (this.ItemChanged != null)
            {
                this.ItemChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// With no selection (-1), the first wrapper is used. For example, index -1 over three
        /// items returns item 0. An empty list returns null, as does an index at or past the count,
        /// such as 5 over three items.
        /// </summary>
        private DesignFilter SelectedFilter
        {
            get
            {
                var idx = this._filtersListBox.SelectedIndex;
                if (this._designFiltersCollection == null || this._designFiltersCollection.Count == 0 || idx >= this._designFiltersCollection.Count)
                {
                    return null;
                }
                if (idx == -1 && this._designFiltersCollection.Count > 0)
                {
                    return this._designFiltersCollection[0];
                }
                return this._designFiltersCollection[idx];
            }
        }

        /// <summary>
        /// With nothing selected, the editors bind to a throwaway filter and stay disabled.
        /// Otherwise they bind to the selection, and only the operand editors that match its
        /// operator are enabled. For example, a Between filter enables the expression, operator and
        /// both between editors, and disables the single value and the grid.
        /// </summary>
        private void SetChildEnabledState()
        {
            var enabled = (this.SelectedFilter != null);
            var designFilter = enabled ? this.SelectedFilter : CreateFilter();

            this.SuspendLayout();

            this._expressionEditor.Enabled = this._operatorEditor.Enabled = this._singleValueEditor.Enabled = enabled;

            this._expressionEditor.ComponentProperty =
                ComponentProperty.Create(designFilter, "FilterExpression");
            this._operatorEditor.ComponentProperty =
                ComponentProperty.Create(designFilter, "FilterOperator");
            this._singleValueEditor.ComponentProperty =
                ComponentProperty.Create(designFilter, "SingleValue");
            this._between1Editor.ComponentProperty =
                ComponentProperty.Create(designFilter, "BetweenValue1");
            this._between2Editor.ComponentProperty =
                ComponentProperty.Create(designFilter, "BetweenValue2");

            // Overrides the value set a few lines earlier, so the single value editor is also off
            // for Between and In.
            this._singleValueEditor.Enabled = !designFilter.FilterOperator.Equals(FilterOperator.Between)
                && !designFilter.FilterOperator.Equals(FilterOperator.In) && enabled;
            this._between1Editor.Enabled = this._between2Editor.Enabled =
                designFilter.FilterOperator.Equals(FilterOperator.Between) && enabled;

            this.BindGrid(designFilter);
            this._inValuesEditor.Enabled = designFilter.FilterOperator.Equals(FilterOperator.In) && enabled;

            this.ResumeLayout();
        }

        /// <summary>
        /// The grid is rebound on every selection change. Its combo column offers the parent data
        /// set's fields plus a value-expression entry.
        /// </summary>
        private void BindGrid(DesignFilter designFilter)
        {
            var designBindingList = new ExpressionInfoCollectionBindingList(designFilter.InValues, null);
            this._inValuesEditor.DataSource = designBindingList;
            var expressionColumn = this._inValuesEditor.Columns[0] as Controls.DataGridViewComboboxColumnEx;
            expressionColumn.DropDownItems = GetDropDownItems().Cast<object>().ToArray();
        }

        /// <summary>
        /// Lazily yields the fields, if there are any, and then always ends with the
        /// value-expression entry. So a null field list still gives one item.
        /// </summary>
        private IEnumerable<string> GetDropDownItems()
        {
            var fields = Utils.GetFieldsForParentComponentsDataSet(this.ServiceProvider);
            if (fields != null)
            {
                foreach (string field in fields)
                {
                    yield return field;
                }
            }
            yield return CommonResources.ValueExpression;
        }

        #region IDesignerActionPageEditor Members
        /// <summary>
        /// RemoveAt raises ListChanged, which rewrites the model. The selection then stays at the
        /// same index, moves to the new last item, or is cleared. For example, removing index 2 of
        /// three selects index 1. Removing index 0 of three selects the next item at index 0.
        /// Removing the only item sets -1.
        /// </summary>
        public void Delete()
        {
            if (!this.CanDelete)
            {
                return;
            }
            var selectedIndex = this._filtersListBox.SelectedIndex;
            this._designFiltersCollection.RemoveAt(selectedIndex);

            if (this._filtersListBox.Items.Count > 0 && selectedIndex >= this._filtersListBox.Items.Count)
            {
                this._filtersListBox.SelectedIndex = this._filtersListBox.Items.Count - 1;
            }
            else if (this._filtersListBox.Items.Count > 0)
            {
                this._filtersListBox.SelectedIndex = selectedIndex;
            }
            else
            {
                this._filtersListBox.SelectedIndex = -1;
            }

            OnItemChanged();
        }
        #endregion

        #region INonSortableCollectionEditor Members
        public bool CanDelete
        {
            get
            {
                return (this._designFiltersCollection.Count > 0);
            }
        }

        public ICollection GetEntries()
        {
            return this._designFiltersCollection;
        }
        #endregion

        #region INonSortableCollectionWithAddEditor Members

        public event EventHandler ItemChanged;
        #endregion

        #region INonSortableCollectionWithAddEditor Members
        /// <summary>
        /// AddNew appends a wrapper and raises ListChanged, which rewrites the model. The new last
        /// row is then selected, so the editors bind to it.
        /// </summary>
        public void AddItem()
        {
            this._designFiltersCollection.AddNew();
            this._filtersListBox.SelectedIndex = this._filtersListBox.Items.Count - 1;
            OnItemChanged();
        }
        #endregion

        /// <summary>
        /// Converts the wrappers in list order into new Filter objects.
        /// </summary>
        protected IList<Filter> GetFilters()
        {
            return this._designFiltersCollection.Select(designFilter => DesignFilter.ToFilter(designFilter)).ToList();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);

            // Clearing the cache forces DoLayout to recompute on every layout event.
            _cachedSize = Size.Empty;
            DoLayout();
        }

        /// <summary>
        /// When only Y and Width are specified, height is left to each control, so the 0 height
        /// passed is ignored. Expression and operator share one row, each (W - 3*indent - 6)/2
        /// wide. For example, with W=300 and indent 8, each is 135 wide and the operator starts at
        /// x=157. The between editors are (W-50)/2 wide, which is 125 at W=300. The second one is
        /// right-aligned, and the "and" label sits between them, 20 pixels below the row top.
        /// </summary>
        private void DoLayout()
        {
            if (_initialized && _cachedSize == Size.Empty)
            {
                using (new SuspendLayoutTransaction(this, true))
                {
                    var sideIndent = LayoutUtils.GetIndention(ControlRendering, _filtersListGroup);
                    this._filtersListGroup.SetBounds(sideIndent, 0, ClientSize.Width - (sideIndent * 2), 0, BoundsSpecified.Y | BoundsSpecified.Width);

                    var gap = LayoutUtils.GetGap(ControlRendering, _filtersListGroup, _expressionEditor);
                    var currentY = this._filtersListGroup.Bottom + gap;

                    this._expressionEditor.SetBounds(sideIndent,
                        currentY, (ClientSize.Width - (sideIndent * 3) - 6) / 2, 0, BoundsSpecified.Y | BoundsSpecified.Width);

                    this._operatorEditor.SetBounds((sideIndent * 2) + _expressionEditor.Width + 6,
                        currentY, _expressionEditor.Width, _expressionEditor.Height, BoundsSpecified.All);

                    currentY = (this._expressionEditor.Bottom + LayoutUtils.GetGap(ControlRendering, this._expressionEditor, this._filtersListGroup));
                    this._singleValueEditor.SetBounds(sideIndent, currentY, ClientSize.Width - (sideIndent * 2), 0,
                        BoundsSpecified.Y | BoundsSpecified.Width);

                    currentY = this._singleValueEditor.Bottom + LayoutUtils.GetGap(ControlRendering, this._singleValueEditor, this._expressionEditor);

                    var itemWidth = (ClientSize.Width - 50) / 2;
                    this._andLabel.SetBounds(sideIndent + itemWidth + 13, currentY + 20, 0, 0, BoundsSpecified.Location);

                    this._between1Editor.SetBounds(sideIndent, currentY, itemWidth, 0, BoundsSpecified.Y | BoundsSpecified.Width);

                    this._between2Editor.SetBounds(ClientSize.Width - itemWidth - sideIndent, currentY, itemWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);

                    currentY = this._between1Editor.Bottom + LayoutUtils.GetGap(ControlRendering, _singleValueEditor, _valuesLabel);
                    this._valuesLabel.SetBounds(sideIndent, currentY, ClientSize.Width - (sideIndent * 2), 0, BoundsSpecified.Y | BoundsSpecified.Width);

                    currentY = this._valuesLabel.Bottom + LayoutUtils.GetGap(ControlRendering, _valuesLabel, _inValuesEditor);
                    this._inValuesEditor.SetBounds(sideIndent, currentY, ClientSize.Width - (sideIndent * 2), 0, BoundsSpecified.Y | BoundsSpecified.Width);

                    _cachedSize = new Size(ClientSize.Width, _inValuesEditor.Bottom);
                }
            }
        }

        /// <summary>
        /// Ignores the available height and reports the grid's bottom, which is the lowest control
        /// in the layout.
        /// </summary>
        public Size GetDesiredSize(Size availableSize)
        {
            return new Size(availableSize.Width, _inValuesEditor.Bottom);
        }

        /// <summary>
        /// Subclasses can return a derived DesignFilter; it is used for placeholder bindings when
        /// nothing is selected.
        /// </summary>
        public virtual DesignFilter CreateFilter()
        {
            return new DesignFilter();
        }

        protected IFiltersPropertyProvider FiltersPropertyProvider { get; private set; }

        /// <summary>
        /// Detaches the old collection first, so its changes no longer write into the new provider.
        /// It then wraps the new provider's filters and rebinds the list box.
        /// </summary>
        protected void SetFiltersPropertyProvider(IFiltersPropertyProvider filtersPropertyProvider)
        {
            if (_designFiltersCollection != null)
            {
                _designFiltersCollection.ListChanged -= ListChangedHandler;
            }
            FiltersPropertyProvider = filtersPropertyProvider;
            _designFiltersCollection = new DesignFiltersCollection(filtersPropertyProvider.Filters);
            _filtersListBox.DataSource = _designFiltersCollection;
            _designFiltersCollection.ListChanged += ListChangedHandler;
        }
    }
}
