/*
 * Edits the range (start/end) value fields of the chart's selected plot. A list box shows the
 * plot's value encodings, and a collection toolbar drives add, move and delete through this class.
 * Two editors below the list are bound to the "lower" and "upper" subfields of the selected value.
 * Every change of selection raises both change events, then rebuilds those editors and re-lays out
 * the panel. ApplyProperties clears the values when every expression is empty, and with a single
 * filled range it may rename the value axis title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    internal class ChartWizardRangeDataFieldGeneralEditor : ChartWizardFieldEditorBase, ISortableCollectionWithAddEditor
    {
        /// <summary>
        /// Must match the StubProperty property name, because ComponentProperty.Create binds to it
        /// by name.
        /// </summary>
        const string StubPropertyName = "StubProperty";
        ListBoxEx _dataFields;
        CollectionToolbar _fieldsCollectionToolbar;
        AssociatedControlGroup _fieldsControlGroup;
        TypedValueEditor _startFieldName, _endFieldName;

        public string StubProperty
        {
            get;
            set;
        }

        /// <summary>
        /// Re-evaluated on every access, so it yields null whenever the designer, selected plot or
        /// encodings are missing.
        /// </summary>
        ValueAggregateEncodingCollection Values => ChartDesigner?.SelectedPlot?.Encodings?.Values;

        public ChartWizardRangeDataFieldGeneralEditor(IServiceProvider provider, DvChartDesigner chartDesigner) : base(provider, chartDesigner)
        {
            _dataFields = new ListBoxEx(ServiceProvider, null);
            _dataFields.BorderStyle = BorderStyle.None;
            _dataFields.IntegralHeight = false;
            _dataFields.TabIndex = 0;
            _dataFields.SelectedIndexChanged += OnSelectedDataFieldIndexChanged;
            _dataFields.DataSource = Values;
            _fieldsCollectionToolbar = new CollectionToolbar(this, ServiceProvider);
            _fieldsControlGroup = new AssociatedControlGroup(_fieldsCollectionToolbar, _dataFields, ServiceProvider);
            _fieldsControlGroup.BorderStyle = BorderStyle.FixedSingle;
            // The editors must exist before ReInitControls adds them to Controls.
            UpdateDataFieldEditors();
            ReInitControls();
        }

        /// <summary>
        /// Rebuilds the child list from scratch, because UpdateDataFieldEditors replaces both
        /// editor instances on each selection change.
        /// </summary>
        private void ReInitControls()
        {
            using (new SuspendLayoutTransaction(this))
            {
                Controls.Clear();
                if (_fieldsControlGroup != null)
                    Controls.Add(_fieldsControlGroup);
                Controls.Add(_startFieldName);
                Controls.Add(_endFieldName);
                ArrangeItems();
            }
        }

        /// <summary>
        /// Binds the editors to the selected value's subfields when a value exists; otherwise it
        /// binds them to the disabled placeholder property.
        /// </summary>
        private void UpdateDataFieldEditors()
        {
            if (SelectedDataField != null)
            {
                // First throws InvalidOperationException if the value has no subfield keyed
                // "lower"; the same applies to "upper" below.
                var label = ComponentProperty.Create(SelectedDataField.Subfields.First(wrapper => wrapper.Key == "lower"),
                    ExpressionPropertyName);
                _startFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldStartLabel, label);

                var value = ComponentProperty.Create(SelectedDataField.Subfields.First(wrapper => wrapper.Key == "upper"),
                    ExpressionPropertyName);
                _endFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldEndLabel, value);
            }
            else
            {
                var stubFieldNameProperty = ComponentProperty.Create(this, StubPropertyName);
                _startFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldStartLabel, stubFieldNameProperty);
                _startFieldName.Enabled = false;

                stubFieldNameProperty = ComponentProperty.Create(this, StubPropertyName);
                _endFieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldEndLabel, stubFieldNameProperty);
                _endFieldName.Enabled = false;
            }
        }

        public event EventHandler SelectedDataFieldChanged;

        void OnSelectedDataFieldIndexChanged(object sender, EventArgs args)
        {
            OnSelectedDataFieldChanged();
        }

        /// <summary>
        /// The order matters here: listeners are notified first, and then the editors are recreated
        /// for the new selection and added back to the panel.
        /// </summary>
        void OnSelectedDataFieldChanged()
        {
            if (SelectedDataFieldChanged != null)
            {
                SelectedDataFieldChanged(this, EventArgs.Empty);
            }
            OnItemChanged();
            UpdateDataFieldEditors();
            ReInitControls();
        }

        /// <summary>
        /// Rebinds the list to whatever collection Values now resolves to, inside
        /// BeginUpdate/EndUpdate to limit redraws.
        /// </summary>
        public void RefreshDataSource()
        {
            _dataFields.BeginUpdate();
            _dataFields.DataSource = Values;
            _dataFields.EndUpdate();
        }

        public event EventHandler ItemChanged;
        private void OnItemChanged()
        {
            ItemChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The list group spans the full width, and the two editors share one row split around the
        /// gutter. For example, with Width 300 and a gutter of 10: half = 150 - 5 = 145, so the end
        /// editor starts at 155 and is 145 wide. The panel height then shrinks or grows to the
        /// bottom of the start editor.
        /// </summary>
        private void ArrangeItems()
        {
            if (_fieldsControlGroup != null)
            {
                int gutter = LayoutUtils.GetGutter(ControlRendering, _startFieldName, _endFieldName);
                int halfMinGutter = Width / 2 - gutter / 2;
                _fieldsControlGroup.Top = 0;
                _fieldsControlGroup.Width = Width;
                _fieldsControlGroup.Height = _fieldsControlGroup.GetDesiredSize(Size).Height;
                _startFieldName.Top = _fieldsControlGroup.Bottom;
                int evenWidth = halfMinGutter;
                _startFieldName.Width = evenWidth;
                _startFieldName.Height = _startFieldName.GetDesiredSize(Size).Height;
                _endFieldName.Top = _startFieldName.Top;
                _endFieldName.Left = evenWidth + gutter;
                _endFieldName.Width = evenWidth;
                _endFieldName.Height = _endFieldName.GetDesiredSize(Size).Height;
                Height = _startFieldName.Bottom;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ArrangeItems();
        }

        /// <summary>
        /// Resolves the list box selection to a value designer. It is null when Values is null,
        /// when the list is empty, or when the index is past the end.
        /// </summary>
        public ValueAggregateEncodingDesigner SelectedDataField
        {
            get
            {
                int selectedIndex = _dataFields.SelectedIndex;
                if (Values != null)
                {
                    // A selected index at or past Count yields no range. With no selection
                    // (-1), entry 0 is used, so a non-empty list always yields an editable range.
                    if ((Values.Count == 0) || (selectedIndex >= Values.Count))
                        return null;
                    else
                        return Values[selectedIndex != -1 ? selectedIndex : 0];
                }
                return null;
            }
        }

        /// <summary>
        /// Nothing happens unless an item above exists. The selected value is moved through the
        /// collection's notifying move, and then the editors are rebuilt for the selection.
        /// </summary>
        public void MoveUp()
        {
            if (!CanMoveUp)
            {
                return;
            }
            _dataFields.BeginUpdate();
            try
            {
                int selected = _dataFields.SelectedIndex;
                ValueAggregateEncodingDesigner currentRange = Values[_dataFields.SelectedIndex];
                Values.MoveUpWithNotify(currentRange, selected);
                OnSelectedDataFieldChanged();
            }
            finally
            {
                _dataFields.EndUpdate();
            }
        }

        public void MoveDown()
        {
            if (!CanMoveDown)
                return;
            _dataFields.BeginUpdate();
            try
            {
                int selected = _dataFields.SelectedIndex;
                ValueAggregateEncodingDesigner currentRange = Values[_dataFields.SelectedIndex];
                Values.MoveDownWithNotify(currentRange, selected);
                OnSelectedDataFieldChanged();
            }
            finally
            {
                _dataFields.EndUpdate();
            }
        }

        /// <summary>
        /// A selection of -1 or 0 gives false.
        /// </summary>
        public bool CanMoveUp => _dataFields.SelectedIndex > 0;

        /// <summary>
        /// True for any index below the last list entry.
        /// </summary>
        public bool CanMoveDown => _dataFields.SelectedIndex < _dataFields.Items.Count - 1;

        /// <summary>
        /// Appends a value with an empty expression and no aggregate, selects the last list entry,
        /// and rebuilds the editors for it.
        /// </summary>
        public void AddItem()
        {
            _dataFields.BeginUpdate();
            try
            {
                ChartDesigner.AddValueToPlot(ExpressionInfo.EmptyString, AggregateType.None);
                _dataFields.SelectedIndex = _dataFields.Items.Count - 1;
                OnSelectedDataFieldChanged();
            }
            finally
            {
                _dataFields.EndUpdate();
            }
        }

        /// <summary>
        /// Keeps a nearby selection after removal. For example, deleting index 2 of 3 leaves 2
        /// items, so 2 &gt;= 2 selects index 1. Deleting index 0 keeps index 0, which is the former
        /// second item.
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
            {
                return;
            }
            _dataFields.BeginUpdate();
            try
            {
                int selectedIndex = _dataFields.SelectedIndex;
                var currentRange = Values[selectedIndex];
                Values.RemoveWithNotify(currentRange);
                if (_dataFields.Items.Count > 0)
                {
                    if (selectedIndex >= _dataFields.Items.Count)
                        _dataFields.SelectedIndex = _dataFields.Items.Count - 1;
                    else
                        _dataFields.SelectedIndex = selectedIndex;
                }
                else
                {
                    // This branch is reached only when the list is empty, so the selection becomes
                    // -1.
                    _dataFields.SelectedIndex = _dataFields.Items.Count == 0 ? -1 : selectedIndex;
                }
                OnSelectedDataFieldChanged();
            }
            finally
            {
                _dataFields.EndUpdate();
            }
        }

        public bool CanDelete => Values.Count > 0;

        public ICollection GetEntries()
        {
            return Values;
        }

        /// <summary>
        /// All() is true for an empty collection, so an empty Values also takes the clearing
        /// branch.
        /// </summary>
        public override void ApplyProperties()
        {
            bool isEmptyRange = Values.All(v => v.Subfields.All(x => x.Expression == ExpressionInfo.EmptyString));
            if (isEmptyRange)
            {
                ChartDesigner.SelectedPlot.Encodings.Values.ClearWithNotify();
            }
            // The axis is renamed only for exactly one range whose start and end both have a
            // non-blank display name.
            if (Values.Count == 1)
            {
                ValueAggregateEncodingDesigner value = Values[0];
                if (value.Subfields.Count > 1)
                {
                    DictionaryWrapperDesigner start = value.Subfields.First(wrapper => wrapper.Key == "lower");
                    DictionaryWrapperDesigner end = value.Subfields.First(wrapper => wrapper.Key == "upper");
                    string startDisplayName = start.Component.Value.Value.GetDisplayName();
                    string endDisplayName = end.Component.Value.Value.GetDisplayName();
                    if (!string.IsNullOrWhiteSpace(startDisplayName) && !string.IsNullOrWhiteSpace(endDisplayName))
                    {
                        var axis = this.Chart.PlotArea.Axes
                            .FirstOrDefault(x => x.Type == AxisType.Value && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));
                        // The axis is renamed only while its title is still the literal "Value",
                        // so a title the user has set is kept. For example, "Low" and "High" give
                        // "Low-High".
                        if (axis != null && axis.Title == "Value")
                        {
                            axis.Title = ExpressionInfo.FromString(startDisplayName + "-" + endDisplayName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Drops external subscribers and unhooks the list handler before the base dispose, so no
        /// selection callbacks reach a disposed editor.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            SelectedDataFieldChanged = null;
            _dataFields.SelectedIndexChanged -= OnSelectedDataFieldIndexChanged;
            base.Dispose(disposing);
        }
    }
}
