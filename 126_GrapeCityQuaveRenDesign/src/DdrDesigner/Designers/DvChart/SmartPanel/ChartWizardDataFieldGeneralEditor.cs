/*
 * Edits the value encodings of the chart's selected plot. A list box bound to those encodings,
 * paired with a collection toolbar for adding, deleting and reordering, sits above two
 * side-by-side editors for the chosen field's expression and aggregate. Every selection change,
 * add, delete or move runs through OnSelectedDataFieldChanged, which raises the public events and
 * then rebuilds both editors and the control list, so the editors follow SelectedDataField.
 * RefreshDataSource rebinds the list after outside changes, and ApplyProperties copies a lone
 * field's display name into a series axis title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.PageReportModel.DV;
using GrapeCity.QuaveRen.Rendering.Components.DV;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart.SmartPanel
{
    /// <summary>
    /// Implements ISortableCollectionWithAddEditor, and the CollectionToolbar is handed this
    /// instance, which ties the toolbar to AddItem, Delete, MoveUp, MoveDown and the Can* checks
    /// below.
    /// </summary>
    internal class ChartWizardDataFieldGeneralEditor : ChartWizardFieldEditorBase, ISortableCollectionWithAddEditor
    {
        #region Controls

        private ListBoxEx? _dataFields;
        private CollectionToolbar? _fieldsCollectionToolbar;
        private AssociatedControlGroup? _fieldsControlGroup;
        /// <summary>
        /// UpdateDataFieldEditors replaces this editor and _fieldName with new instances on each
        /// selection change, and ReInitControls then swaps them into Controls.
        /// </summary>
        private TypedValueEditor? _fieldAggregate;
        private TypedValueEditor? _fieldName;

        #endregion Controls

        /// <summary>
        /// Dummy property for _fieldName
        /// </summary>
        public string StubProperty { get; set; }

        /// <summary>
        /// Null when there is no chart designer, selected plot or encodings. It is read afresh on
        /// every access, so it always reflects whichever plot is currently selected.
        /// </summary>
        private ValueAggregateEncodingCollection? Values
        {
            get
            {
                return ChartDesigner?.SelectedPlot?.Encodings?.Values;
            }
        }

        public ChartWizardDataFieldGeneralEditor(IServiceProvider provider, DvChartDesigner chartDesigner) : base(provider, chartDesigner)
        {
            AccessibleName = "DataFieldGeneralPanel";
            #region Controls setup
            _dataFields = new ListBoxEx(ServiceProvider, null)
            {
                BorderStyle = BorderStyle.None,
                IntegralHeight = false,
                TabIndex = 0,
            };
            _dataFields.SelectedIndexChanged += OnSelectedDataFieldIndexChanged;
            // Binds the list to the live collection, so list indices match indices into Values
            // throughout this class.
            _dataFields.DataSource = Values;

            _fieldsCollectionToolbar = new CollectionToolbar(this, ServiceProvider);
            // Wraps the toolbar and list into one bordered block, which ArrangeItems places at the
            // top of the panel.
            _fieldsControlGroup = new AssociatedControlGroup(_fieldsCollectionToolbar, _dataFields, ServiceProvider)
            {
                AccessibleName = "ControlGroupPanel",
                BorderStyle = BorderStyle.FixedSingle,
            };
            // The editors have to exist before ReInitControls runs, because its asserts require
            // _fieldName and _fieldAggregate to be set.
            UpdateDataFieldEditors();
            ReInitControls();
            #endregion
        }

        private void ReInitControls()
        {
            Assert.IsNotNull(_fieldName);
            Assert.IsNotNull(_fieldsControlGroup);
            Assert.IsNotNull(_fieldAggregate);

            using (new SuspendLayoutTransaction(this))
            {
                // Clearing first removes the editors built for the previous selection before the
                // new pair is added. Suspending layout avoids arranging the panel while it is half
                // filled.
                Controls.Clear();
                Controls.Add(_fieldsControlGroup);
                Controls.Add(_fieldName);
                Controls.Add(_fieldAggregate);
                ArrangeItems();
            }
        }

        private void UpdateDataFieldEditors()
        {
            // With no selection, both editors bind to StubProperty on this control so they can
            // still be built, and they are then disabled. Otherwise the name editor edits the
            // expression of the field's first Value entry, which needs that list to be non-empty,
            // and the aggregate editor edits the field itself.
            ComponentProperty nameProperty = (SelectedDataField == null) ?
                ComponentProperty.Create(this, nameof(StubProperty)) :
                ComponentProperty.Create(SelectedDataField.Value[0], ExpressionPropertyName);
            ComponentProperty aggregateProperty = (SelectedDataField == null) ?
                ComponentProperty.Create(this, nameof(StubProperty)) :
                ComponentProperty.Create(SelectedDataField, AggregatePropertyName);
            _fieldName = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.ChartWizardFieldLabel, nameProperty);
            _fieldAggregate = new TypedValueEditor(ServiceProvider, LayoutStyle.LabelAbove, DvChartSmartPanel.AggregateLabel, aggregateProperty);
            if (SelectedDataField == null)
            {
                _fieldName.Enabled = false;
                _fieldAggregate.Enabled = false;
            }
            _fieldName.AccessibleName = "NamePanel";
            _fieldAggregate.AccessibleName = "AggregatePanel";
        }

        #region SelectedDataFieldIndexChanged

        /// <summary>
        /// Event raised when selected data field was changed.
        /// </summary>
        public event EventHandler? SelectedDataFieldChanged;

        private void OnSelectedDataFieldIndexChanged(object sender, EventArgs args)
        {
            OnSelectedDataFieldChanged();
        }

        /// <summary>
        /// Listeners are notified before the editors are rebuilt, so during the event the panel
        /// still shows the editors built for the previous selection.
        /// </summary>
        private void OnSelectedDataFieldChanged()
        {
            if (SelectedDataFieldChanged != null)
            {
                SelectedDataFieldChanged(this, EventArgs.Empty);
            }
            OnItemChanged();
            UpdateDataFieldEditors();
            ReInitControls();
        }
        #endregion // SelectedDataFieldIndexChanged

        /// <summary>
        /// Reset the data source binding of the control so it refreshes its entries. Necessary
        /// because potentially entries can be removed or added and we want the control to be up to
        /// date.
        /// </summary>
        public void RefreshDataSource()
        {
            Assert.IsNotNull(_dataFields);
            // Reassigning DataSource forces the list to re-read Values. BeginUpdate and EndUpdate
            // hold off redrawing while it does so.
            _dataFields.BeginUpdate();
            // This is to make the control to refresh it's data.
            _dataFields.DataSource = Values;
            _dataFields.EndUpdate();
        }

        private void OnItemChanged()
        {
            ItemChanged?.Invoke(this, EventArgs.Empty);
        }
        private void ArrangeItems()
        {
            // Skipped until the constructor has created the group, so resize events that arrive
            // earlier do nothing.
            if (_fieldsControlGroup != null)
            {
                Assert.IsNotNull(_fieldName);
                Assert.IsNotNull(_fieldAggregate);

                // For example, with a Width of 400 and a gutter of 10, itemWidth is 195. The name
                // editor then spans 0 to 195 and the aggregate editor spans 205 to 400, both
                // directly under the group.
                int gutter = LayoutUtils.GetGutter(ControlRendering, _fieldName, _fieldAggregate);
                int itemWidth = Width / 2 - gutter / 2;

                _fieldsControlGroup.Top = 0;
                _fieldsControlGroup.Width = Width;
                _fieldsControlGroup.Height = _fieldsControlGroup.GetDesiredSize(Size).Height;

                _fieldName.Top = _fieldsControlGroup.Bottom;
                _fieldName.Width = itemWidth;
                _fieldName.Height = _fieldName.GetDesiredSize(Size).Height;

                _fieldAggregate.Top = _fieldName.Top;
                _fieldAggregate.Left = itemWidth + gutter;
                _fieldAggregate.Width = itemWidth;
                _fieldAggregate.Height = _fieldAggregate.GetDesiredSize(Size).Height;

                // The panel's height ends at the name editor's bottom, so it grows or shrinks with
                // that editor.
                Height = _fieldName.Bottom;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ArrangeItems();
        }

        /// <summary>
        /// With an empty or missing Values this returns null. With three entries, a SelectedIndex
        /// of -1 falls back to the first entry, 1 returns Values[1], and 3 returns null.
        /// </summary>
        public ValueAggregateEncodingDesigner? SelectedDataField
        {
            get
            {
                int selectedIndex = _dataFields != null ? _dataFields.SelectedIndex : -1;

                if (Values != null && Values.Count > 0)
                {
                    if (selectedIndex >= Values.Count)
                    {
                        // We have to make sure that the index is less than the number of
                        // dataFields, if it is not it is because it was never updated when we
                        // removed a field
                        return null;
                    }
                    else if (selectedIndex == -1)
                    {
                        return Values[0];
                    }
                    else
                    {
                        return Values[selectedIndex];
                    }
                }
                else
                {
                    return null;
                }
            }
        }

        #region Item editing functions

        /// <summary>
        /// Moves the selected item up.
        /// </summary>
        public void MoveUp()
        {
            if (!CanMoveUp)
            {
                return;
            }
            Assert.IsNotNull(_dataFields);
            // CanMoveUp guarantees an index of at least 1 here. The item and its index go to
            // MoveUpWithNotify, and the finally block keeps the list from staying frozen if the
            // move throws.
            int moveItemIndex = _dataFields.SelectedIndex;

            _dataFields.BeginUpdate();
            try
            {
                var predicate = Values[_dataFields.SelectedIndex];
                Values.MoveUpWithNotify(predicate, moveItemIndex);
                OnSelectedDataFieldChanged();
            }
            finally
            {
                _dataFields.EndUpdate();
            }
        }

        /// <summary>
        /// Moves the selected item down.
        /// </summary>
        public void MoveDown()
        {
            if (!CanMoveDown)
            {
                return;
            }
            Assert.IsNotNull(_dataFields);
            // CanMoveDown guarantees this is not the last index. With three items, only indices 0
            // and 1 reach this point.
            int moveItemIndex = _dataFields.SelectedIndex;

            _dataFields.BeginUpdate();
            try
            {
                var predicate = Values[_dataFields.SelectedIndex];
                Values.MoveDownWithNotify(predicate, moveItemIndex);
                OnSelectedDataFieldChanged();
            }
            finally
            {
                _dataFields.EndUpdate();
            }
        }

        /// <summary>
        /// Check if the selected item can be moved up.
        /// </summary>
        public bool CanMoveUp
        {
            get
            {
                Assert.IsNotNull(_dataFields);
                return _dataFields.SelectedIndex > 0;
            }
        }

        /// <summary>
        /// Check whether the seleted item can be moved down.
        /// </summary>
        public bool CanMoveDown
        {
            get
            {
                Assert.IsNotNull(_dataFields);
                // With nothing selected (-1), this returns false.
                return _dataFields.SelectedIndex >= 0 && _dataFields.SelectedIndex < _dataFields.Items.Count - 1;
            }
        }

        /// <summary>
        /// Add a new item to the list (a new field).
        /// </summary>
        public void AddItem()
        {
            Assert.IsNotNull(_dataFields);
            _dataFields.BeginUpdate();
            try
            {
                // Adds a value with an empty expression and no aggregate. Selecting the last index
                // assumes the new value appears at the end of the bound list.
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
        /// Delete the selected item from the list(field)
        /// </summary>
        public void Delete()
        {
            if (!CanDelete)
            {
                return;
            }
            Assert.IsNotNull(_dataFields);
            int moveItemIndex = _dataFields.SelectedIndex;

            _dataFields.BeginUpdate();
            try
            {
                var predicate = Values[moveItemIndex];
                Values.RemoveWithNotify((ValueAggregateEncodingDesigner)predicate);
                // With three items, deleting index 2 leaves two, so 2 is out of range and index 1
                // is selected. Deleting index 0 keeps index 0, which is now the next item.
                // Deleting the only item sets -1.
                if (_dataFields.Items.Count > 0 && moveItemIndex >= _dataFields.Items.Count)
                {
                    _dataFields.SelectedIndex = _dataFields.Items.Count - 1;
                }
                else
                {
                    _dataFields.SelectedIndex = (_dataFields.Items.Count == 0) ? -1 : moveItemIndex;
                }
                OnSelectedDataFieldChanged();
            }
            finally
            {
                _dataFields.EndUpdate();
            }
        }

        /// <summary>
        /// Check if its possible to delete the selected item.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                Assert.IsNotNull(Values);
                return Values.Count > 0;
            }
        }

        /// <summary>
        /// Returns the object's entries.
        /// </summary>
        public ICollection GetEntries()
        {
            // Returns the live collection itself, so callers see later additions and removals.
            Assert.IsNotNull(Values);
            return Values;
        }

        /// <summary>
        /// Raised when the selected item has been changed.
        /// </summary>
        public event EventHandler? ItemChanged;

        #endregion // Item Editing Functions

        /// <summary>
        /// This method updates the Series axis(axis that is set as Category axis for general chart) setting the Title property in case the Chart Series count is 1 and Series Title is generic
        /// </summary>
        public override void ApplyProperties()
        {
            // Acts only when there is exactly one field and that field holds at least one value
            // entry. A series axis title is replaced only while it still equals "Value", so a
            // title the user has already set is left alone.
            if (Values.Count == 1)
            {
                if (Values[0].Value.Count > 0)
                {
                    var componentName = Values[0].Value[0].Component.Value.GetDisplayName();
                    // FirstOrDefault can return null when no series axis holds this plot; in that
                    // case no title is changed.
                    var seriesAxis = Chart.PlotArea.Axes.FirstOrDefault(x => x.Type == AxisType.Series && x.Plots.Contains(ChartDesigner.SelectedPlot.Name));
                    if (seriesAxis != null && seriesAxis.Title == "Value")
                        seriesAxis.Title = ExpressionInfo.FromString(componentName);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Drops outside subscribers and unhooks the list handler before base disposal, so a
            // late selection change cannot reach this panel.
            SelectedDataFieldChanged = null;
            _dataFields.SelectedIndexChanged -= OnSelectedDataFieldIndexChanged;
            base.Dispose(disposing);
        }
    }
}
