/*
 * Edits a list of custom palette colours in a one-column grid. SetColors wraps each ExpressionInfo
 * in an editable DesignColor row, binds the rows to the grid, and Colors reads the non-null
 * expressions back out. The class implements the editor interfaces that CollectionToolbar drives.
 * The Can properties inspect the grid's current row, and MoveUp, MoveDown and Delete change the
 * list and then reposition the current cell. A current-cell change raises ItemChanged so the
 * toolbar can refresh. List edits raise ListChanged, but only after SetColors has finished.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using System.Collections.Generic;
using System.Drawing.Design;
using Container = System.ComponentModel.Container;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal sealed class CustomColorsGrid : UserControl, ISortableCollectionEditor, INonSortableCollectionEditor
    {
        private readonly IServiceProvider _serviceProvider;
        private DataGridView _dataGrid;
        
        private const string CustomColorsMappingName = "DesignColors";

        public event EventHandler ItemChanged;
        public event EventHandler ListChanged;

        /// <summary>
        /// Null until SetColors runs; the move, delete and Can members check for that first.
        /// </summary>
        private DesignColors _designColors;

        #region Constructor, Initialization and Dispose

        public CustomColorsGrid(IServiceProvider serviceProvider)
        {
            // Forwarding of list changes stays off through construction and the first binding;
            // SetColors turns it on once the rows are in place.
            _suppressChangeEvents = true;
            _serviceProvider = serviceProvider;
            InitializeComponent();
            InitializeControls();
            HookGridEvents();
        }

        private void HookGridEvents()
        {
            _dataGrid.CurrentCellChanged += CurrentCellChangedHandler; 
        }

        private void UnhookGridEvents()
        {
            if (_dataGrid == null)
            {
                return;
            }

            _dataGrid.CurrentCellChanged -= CurrentCellChangedHandler;
        }

        private void CurrentCellChangedHandler(object sender, EventArgs e)
        {
            OnItemChanged();
        }

        private void OnItemChanged()
        {
            if (ItemChanged != null)
            {
                ItemChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// While true, list changes caused by building and binding the rows are dropped instead of
        /// reaching ListChanged subscribers.
        /// </summary>
        private bool _suppressChangeEvents = true;
        private void ListChangedHandler(object sender, EventArgs e)
        {
            if (_suppressChangeEvents)
            {
                return;
            }
            if (ListChanged != null)
            {
                ListChanged(sender, e);
            }
        }

        #region ISortableCollection Members

        /// <summary>
        /// Moves the current row up and selects the same column one row higher, so the moved colour
        /// stays current. The cell move then raises ItemChanged through CurrentCellChanged.
        /// </summary>
        public void MoveUp()
        {
            if (_designColors == null)
            {
                Trace.TraceError("Colors collection has not been initialized.");
                return;
            }
            if (!CanMoveUp)
            {
                return;
            }

            int idx = _dataGrid.CurrentCell.RowIndex;
            int col = _dataGrid.CurrentCell.ColumnIndex;

            _designColors.MoveUp(idx);
            _dataGrid.CurrentCell = _dataGrid[col, idx - 1];
        }

        public void MoveDown()
        {
            if (_designColors == null)
            {
                Trace.TraceError("Colors collection has not been initialized.");
                return;
            }
            
            if (!CanMoveDown)
            {
                return;
            }

            int idx = _dataGrid.CurrentCell.RowIndex;
            int col = _dataGrid.CurrentCell.ColumnIndex;

            _designColors.MoveDown(idx);
            _dataGrid.CurrentCell = _dataGrid[col, idx + 1];
        }

        /// <summary>
        /// Requires a current row from 1 to Count-1 that is not an uncommitted new row. Row 0
        /// cannot move up, and rows at or past Count have no backing item.
        /// </summary>
        public bool CanMoveUp
        {
            get
            {
                if (_designColors == null)
                {
                    return false;
                }

                if (_dataGrid.CurrentCell == null || _dataGrid.CurrentCell.RowIndex <= 0 ||
                    _dataGrid.CurrentCell.RowIndex >= _designColors.Count)
                {
                    return false;
                }

                return !_designColors[_dataGrid.CurrentCell.RowIndex].IsNew;
            }
        }

        /// <summary>
        /// Valid rows run from 0 to Count-2; with three colours, row 2 is last and returns false.
        /// Unlike CanMoveUp, this check ignores IsNew.
        /// </summary>
        public bool CanMoveDown
        {
            get
            {
                if (_designColors == null)
                {
                    return false;
                }

                if (_dataGrid.CurrentCell == null || _dataGrid.CurrentCell.RowIndex < 0 ||
                    _dataGrid.CurrentCell.RowIndex >= _designColors.Count - 1)
                {
                    return false;
                }
                return true;
            }
        }

        #endregion

        #region ICollectionWithDelete Members

        /// <summary>
        /// If the deleted row was last and not at index 0, the previous row becomes current.
        /// Otherwise the current cell resets to the first cell and ItemChanged is raised directly,
        /// so listeners refresh even when the cell stays put. Example with three rows: deleting row
        /// 2 selects row 1, and deleting row 1 selects row 0.
        /// </summary>
        public void Delete()
        {
            if (_designColors == null)
            {
                Trace.TraceError("Filters collection has not been initialized.");
                return;
            }
            if (!CanDelete)
            {
                return;
            }

            int idx = _dataGrid.CurrentCell.RowIndex;
            int col = _dataGrid.CurrentCell.ColumnIndex;

            _designColors.RemoveAt(idx);

            if (idx >= _designColors.Count && idx > 0)
            {
                _dataGrid.CurrentCell = _dataGrid[col, idx - 1];
            }
            else
            {
                _dataGrid.CurrentCell = _dataGrid[0, 0];
                OnItemChanged();
            }
        }

        /// <summary>
        /// Uses the same range as CanMoveUp but starts at row 0, so any committed row with a
        /// backing item can be removed.
        /// </summary>
        public bool CanDelete
        {
            get
            {
                if (_designColors == null)
                {
                    return false;
                }

                if (_dataGrid.CurrentCell == null || _dataGrid.CurrentCell.RowIndex < 0 ||
                    _dataGrid.CurrentCell.RowIndex >= _designColors.Count)
                {
                    return false;
                }
                return !_designColors[_dataGrid.CurrentCell.RowIndex].IsNew;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            if (disposing)
            {
                UnhookGridEvents();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region INonSortableCollectionEditor Members

        public ICollection GetEntries()
        {
            return Colors;
        }

        /// <summary>
        /// Builds a new array on each read and leaves out rows whose expression is null, such as a
        /// row added without a colour.
        /// </summary>
        public ExpressionInfo[] Colors
        {
            get
            {
                var toRet = new List<ExpressionInfo>();
                foreach (DesignColor color in _designColors)
                {
                    if (color.ColorExpression != null) toRet.Add(color.ColorExpression);
                }

                return toRet.ToArray();
            }
        }

        /// <summary>
        /// Replaces the row list instead of editing it. A null collection gives an empty list, and
        /// each expression becomes a DesignColor (a null entry starts as IsNew). The grid is
        /// rebound before change forwarding is enabled.
        /// </summary>
        public void SetColors(CustomPaletteColorsCollection colors)
        {
            var lst = new List<DesignColor>(colors != null ? colors.Count : 0);
            if (colors != null)
            {
                foreach (ExpressionInfo color in colors)
                {
                    lst.Add(new DesignColor(color, _serviceProvider));
                }
            }
            _designColors = new DesignColors(lst, _serviceProvider);
            _designColors.ListChangedEvent += ListChangedHandler;
            RebindGrid();

            _suppressChangeEvents = false;
        }

        #endregion

        #region Component Designer generated code

        private IContainer components = null;

        private void InitializeComponent()
        {
            components = new Container();
            AutoScaleMode = AutoScaleMode.Font;

        }

        /// <summary>
        /// Creates the grid through DataGridEx.SmartPanelGrid and docks it to fill this control.
        /// The BeginInit/EndInit and SuspendLayout/ResumeLayout pairs batch the setup.
        /// </summary>
        private void InitializeControls()
        {
            _dataGrid = DataGridEx.SmartPanelGrid(_serviceProvider);

            ((System.ComponentModel.ISupportInitialize)(_dataGrid)).BeginInit();
            SuspendLayout();
            // 
            // colorsGrid
            // 
            _dataGrid.Dock = DockStyle.Fill;
            _dataGrid.Location = new Point(0, 0);
            _dataGrid.Name = "colorsGrid";
            _dataGrid.RowHeadersWidth = 20;
            _dataGrid.Size = new Size(224, 152);
            _dataGrid.TabIndex = 0;
            _dataGrid.RowHeadersWidth = 16;

            // 
            // ColorsGrid
            // 
            Controls.Add(_dataGrid);
            Name = "ColorsGrid";
            Size = new Size(224, 152);
            ((System.ComponentModel.ISupportInitialize)(_dataGrid)).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Hides the grid while rebinding, and the finally block shows it again even if a step
        /// throws. Columns are cleared after the data source is set, so only the single fill-width
        /// colour column bound to DesignColor.Color remains.
        /// </summary>
        private void RebindGrid()
        {
            _dataGrid.Hide();
            try
            {
                _dataGrid.DataSource = _designColors;
                _dataGrid.Columns.Clear();

                var colorCol = new DataGridColorColumn(_serviceProvider){ AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
                colorCol.DataPropertyName = DesignColor.CustomColorProperty;
                colorCol.HeaderText = CommonResources.CustomColorHeader;
                _dataGrid.Columns.Add(colorCol);
                _dataGrid.RowTemplate.Height = DataGridViewComboboxColumnEx.ComboHeight;
            }
            finally
            {                
                _dataGrid.Show();
            }
        }

        #endregion

        #region Property holder classes

        /// <summary>
        /// One grid row. It holds a colour expression, exposes it to the grid as a string, and
        /// follows the grid's begin/cancel/end edit cycle by saving the value on the first
        /// BeginEdit. Service requests go to the provider it was built with.
        /// </summary>
        private sealed class DesignColor : IEditableObject, IServiceProvider
        {
            private ExpressionInfo _color;
            private ExpressionInfo _oldColor;

            private readonly IServiceProvider _serviceProvider;
            private bool _editing = false;

            public const string CustomColorProperty = "Color";

            /// <summary>
            /// A row added through the grid starts with no color and stays new until EndEdit.
            /// </summary>
            bool isNew = false;    

            public DesignColor(ExpressionInfo color, IServiceProvider serviceProvider)
            {
                _color = color;
                _serviceProvider = serviceProvider;
                isNew = color == null;
            }
            
            /// <summary>
            /// The grid binds to this string; reads and writes convert through
            /// StringExpressionInfoConverter. The attributes name the type converter and type
            /// editor that property-based UIs use for the value.
            /// </summary>
            [TypeConverter(typeof(ColorAlphaExpressionInfoConverter))]
            [Editor(typeof(ColorTypeEditor), typeof(UITypeEditor))]
            public string Color
            {
                
                get
                {
                    var converter = new StringExpressionInfoConverter();
                    return converter.ConvertToString(_color);
                }
                set
                {
                    var converter = new StringExpressionInfoConverter();
                    _color = (ExpressionInfo)converter.ConvertFromString(value);
                }
            }

            internal ExpressionInfo ColorExpression
            {
                get { return _color; }
            }

            public object GetService(Type serviceType)
            {
                return _serviceProvider.GetService(serviceType);
            }

            public bool IsNew
            {
                get { return isNew; }
            }

            #region IEditableObject Members

            /// <summary>
            /// Committing clears IsNew, which lets CanMoveUp and CanDelete accept the row.
            /// </summary>
            public void EndEdit()
            {
                isNew = false;
                _editing = false;
            }

            /// <summary>
            /// Restores the value saved by BeginEdit through the Color setter.
            /// </summary>
            public void CancelEdit()
            {
                _editing = false;
                Color = (string)_oldColor;
            }

            /// <summary>
            /// Repeated BeginEdit calls during one edit keep the first saved value, so CancelEdit
            /// returns to the value from before the edit began.
            /// </summary>
            public void BeginEdit()
            {
                if (_editing)
                {
                    return;
                }

                _editing = true;
                _oldColor = (ExpressionInfo)Color;
            }

            #endregion
        }

        /// <summary>
        /// BindingList of rows that allows add, edit and remove. It re-raises every list change,
        /// and each EndNew, as a plain ListChangedEvent.
        /// </summary>
        private sealed class DesignColors : BindingList<DesignColor>
        {
            public event EventHandler ListChangedEvent;
            private readonly IServiceProvider _serviceProvider;
            public DesignColors(IList<DesignColor> colors, IServiceProvider serviceProvider): base(colors)
            {
                AllowNew = true;
                AllowEdit = true;
                AllowRemove = true;
                _serviceProvider = serviceProvider;
            }

            /// <summary>
            /// After the base AddingNew handling, the new object is always a DesignColor with no
            /// colour, so it starts as IsNew.
            /// </summary>
            protected override void OnAddingNew(AddingNewEventArgs e)
            {
                base.OnAddingNew(e);
                e.NewObject = new DesignColor(null, _serviceProvider);
            }

            /// <summary>
            /// Inserts the same row one slot earlier, then removes the original, which now sits one
            /// place further down. Example: [A,B,C] with rowNum 1 becomes [B,A,B,C] and then
            /// [B,A,C]. Two list changes fire. Needs rowNum of at least 1.
            /// </summary>
            public void MoveUp(int rowNum)
            {
                DesignColor currentVal = this[rowNum];
                Insert(rowNum - 1, currentVal);
                RemoveAt(rowNum + 1);
            }

            /// <summary>
            /// Inserts the row after the following item, then removes the original at its unchanged
            /// index. Example: [A,B,C] with rowNum 1 becomes [A,B,C,B] and then [A,C,B]. Needs
            /// rowNum below Count-1.
            /// </summary>
            public void MoveDown(int rowNum)
            {
                DesignColor currentVal = this[rowNum];
                Insert(rowNum + 2, currentVal);
                RemoveAt(rowNum);
            }

            public override void EndNew(int itemIndex)
            {
                base.EndNew(itemIndex);

                if (ListChangedEvent != null)
                {
                    ListChangedEvent(this, EventArgs.Empty);
                }
            }

            protected override void OnListChanged(ListChangedEventArgs e)
            {
                base.OnListChanged(e);

                if (ListChangedEvent != null)
                {
                    ListChangedEvent(this, EventArgs.Empty);
                }
            }
        }

        #endregion
    }
}
