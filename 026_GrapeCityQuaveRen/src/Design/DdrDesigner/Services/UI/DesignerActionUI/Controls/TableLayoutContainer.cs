/*
 * A designer action panel that lays out TypedValueEditor controls in a grid. An optional heading
 * label sits on top. Each row is placed below the previous one, and its editors share the width
 * left after indentation and gutters. Create takes editors as [row, column] and stores them
 * transposed, so cells are read as [column, row]. The computed size is cached until the next
 * layout event and returned by GetDesiredSize.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls
{
    internal class TableLayoutContainer : DesignerActionContainer
    {
        private readonly object _owner;
        private readonly int _columnsCount;
        private readonly int _rowsCount;
        private bool _isInitialized;
        private ControlGroupHeadingLabel _label;

        /// <summary>
        /// Indexed [column, row]; cells may be null and are skipped during layout.
        /// </summary>
        protected TypedValueEditor[,] Editors;

        /// <summary>
        /// Enumerates cells in storage order, column by column, null cells included.
        /// </summary>
        public IEnumerable<TypedValueEditor> Items { get { return Editors.Cast<TypedValueEditor>(); } }
        public string LabelText
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        /// <summary>
        /// A [2, 3] input array gives 3 columns and 2 rows. The object initializer replaces the
        /// array the constructor allocated, and this happens before InitializeComponent runs,
        /// because doInit is false here.
        /// </summary>
        public static TableLayoutContainer Create(IServiceProvider serviceProvider, TypedValueEditor[,] editors)
        {
            var container = new TableLayoutContainer(
                serviceProvider,
                null,
                false,
                editors.GetLength(1),
                editors.GetLength(0)) { Editors = Transpose(editors) };

            container.InitializeComponent();
            return container;
        }

        /// <summary>
        /// Swaps the axes: result[column, row] = array[row, column], so a 2×3 array becomes 3×2.
        /// </summary>
        private static T[,] Transpose<T>(T[,] array)
        {
            var rows = array.GetLength(0);
            var columns = array.GetLength(1);

            var result = new T[columns, rows];

            for (var row = 0; row < rows; row++)
            {
                for (var column = 0; column < columns; column++)
                {
                    result[column, row] = array[row, column];
                }
            }

            return result;
        }

        /// <summary>
        /// Empty means the layout must be computed again; OnLayout clears it, and DoLayout fills
        /// it.
        /// </summary>
        private Size _cachedLayoutSize = Size.Empty;

        protected TableLayoutContainer(IServiceProvider serviceProvider, object owner, bool doInit, int columnsCount, int rowsCount)
            : base(serviceProvider, false)
        {
            Editors = new TypedValueEditor[columnsCount, rowsCount];
            _owner = owner;
            _columnsCount = columnsCount;
            _rowsCount = rowsCount;

            if (doInit)
            {
                InitializeComponent();
            }
        }

        /// <summary>
        /// Creates the label before CreateControls so that subclasses can set its text. The label
        /// is added only when it has text. _isInitialized stays false until every cell has been
        /// added, so layout does nothing before that.
        /// </summary>
        protected void InitializeComponent()
        {
            _isInitialized = false;
            using (new Design.Controls.SuspendLayoutTransaction(this, true))
            {
                _label = new ControlGroupHeadingLabel(ServiceProvider);
                CreateControls(_owner);

                if (!string.IsNullOrEmpty(_label.Text))
                {
                    Controls.Add(_label);
                }

                var array = Editors;
                var upper0 = array.GetUpperBound(0);
                var upper1 = array.GetUpperBound(1);

                for (var i = array.GetLowerBound(0); i <= upper0; i++)
                {
                    for (var j = array.GetLowerBound(1); j <= upper1; j++)
                    {
                        var editor = array[i, j];
                        Controls.Add(editor);
                    }
                }

                _isInitialized = true;
            }
        }

        /// <summary>
        /// Hook for subclasses to fill Editors or the label; does nothing here.
        /// </summary>
        protected virtual void CreateControls(object owner)
        {
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Clears the cache before laying out, so the new client size is used.
            _cachedLayoutSize = Size.Empty;
            DoLayout();
        }

        /// <summary>
        /// Lays out each row in turn, starting below the label when it has text. The first non-null
        /// editor sets the row's height and the row's indentation.
        /// </summary>
        private Size DoLayout()
        {
            if (_isInitialized && _cachedLayoutSize.IsEmpty)
            {

                using (new Design.Controls.SuspendLayoutTransaction(this, true))
                {
                    var needLabel = !string.IsNullOrEmpty(_label.Text);
                    var top = needLabel ? _label.Bottom : 0;
                    for (int rowIndex = 0; rowIndex < _rowsCount; rowIndex++)
                    {
                        // Null cells are dropped, so the editors that remain are packed to the
                        // left with no empty slots.
                        var editors = GetEditorsRow(rowIndex).Where(e => e != null).ToArray();

                        if (editors.Length == 0)
                        {
                            continue;
                        }

                        var firstEditor = editors[0];

                        var desiredSize = firstEditor.GetDesiredSize(Size);

                        var indention = Design.Controls.LayoutUtils.GetIndention(ControlRendering, firstEditor);

                        var gutters = new int[editors.Length - 1];

                        for (var editorIndex = 1; editorIndex < editors.Length; editorIndex++)
                        {
                            gutters[editorIndex - 1] = Design.Controls.LayoutUtils.GetGutter(ControlRendering, editors[editorIndex - 1], editors[editorIndex]);
                        }

                        // With FitColumns false, the width is split over all declared columns,
                        // even if a row has fewer editors.
                        var amountColumns = FitColumns ? editors.Length : _columnsCount;

                        // A row with one editor has no gutters between editors, so the gutter of
                        // the first editor with itself is counted for every missing column gap.
                        var totalGutter = gutters.Length > 0
                            ? gutters.Sum()
                            : Design.Controls.LayoutUtils.GetGutter(ControlRendering, firstEditor, firstEditor) * (amountColumns - 1);

                        // For example, width 300, indentation 10, one editor, a self-gutter of 5
                        // and 3 columns: (300 − 10 − 10) / 3 = 93.
                        var calcWidth = (ClientSize.Width - indention - totalGutter) / amountColumns;

                        firstEditor.SetBounds(indention, top, calcWidth, desiredSize.Height);

                        var bottom = Math.Max(top, firstEditor.Bottom);

                        for (var editorIndex = 1; editorIndex < editors.Length; editorIndex++)
                        {
                            var editor = editors[editorIndex];
                            // Only X, Y and Width are set, so each later editor keeps its own
                            // height. The row's bottom is the tallest editor in it.
                            editor.SetBounds(editors[editorIndex - 1].Right + gutters[editorIndex - 1], top, calcWidth, 0, BoundsSpecified.X | BoundsSpecified.Y | BoundsSpecified.Width);
                            bottom = Math.Max(bottom, editor.Bottom);
                        }

                        top = bottom;
                    }

                    // Caches the container's current width and the bottom of the last row.
                    _cachedLayoutSize = new Size(Width, top);

                    if (needLabel)
                    {
                        _label.Width = Width;
                    }
                }
            }

            return _cachedLayoutSize;
        }

        /// <summary>
        /// Subclasses return true to split the width only among the editors actually present in
        /// each row.
        /// </summary>
        protected virtual bool FitColumns
        {
            get { return false; }
        }

        private IEnumerable<TypedValueEditor> GetEditorsRow(int rowIndex)
        {
            for (var columnIndex = 0; columnIndex < _columnsCount; columnIndex++)
            {
                yield return Editors[columnIndex, rowIndex];
            }
        }

        /// <summary>
        /// Ignores availableSize and returns the cached layout, computing it first if needed.
        /// </summary>
        public override Size GetDesiredSize(Size availableSize)
        {
            return DoLayout();
        }
    }

}
