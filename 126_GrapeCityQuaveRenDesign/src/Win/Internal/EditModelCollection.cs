/*
 * ModelEditor holds a typed view model, and its setter clears bindings before swapping and then
 * calls OnSetViewModel so subclasses bind to the new model. EditModelCollection places the items
 * list on the left and the editor on the right, with an optional header across the top. It listens
 * to SelectedItem and pushes each selection into the editor, disabling it when nothing is
 * selected, and focuses the editor when an item is added.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Forms;
using GrapeCity.Viewer.Common.Model;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    ///<exclude/>
    internal abstract class ModelEditor<TModel> : caj where TModel : ActiveModel
    {
        protected ModelEditor(cal ui) : base(ui)
        {
        }

        private TModel _viewModel;
        public TModel ViewModel
        {
            get => _viewModel;
            set
            {
                // Setting the same instance returns early, so existing bindings are neither
                // cleared nor rebuilt.
                if (_viewModel == value) return;
                ClearBindings();
                _viewModel = value;
                OnSetViewModel(_viewModel);
            }
        }

        /// <summary>
        /// May receive null when the selection is cleared, because SelectedItem is passed through
        /// unchecked.
        /// </summary>
        protected abstract void OnSetViewModel(TModel viewModel);
    }

    ///<exclude/>
    internal class EditModelCollection<TModel> : caj where TModel : ActiveModel
    {
        private readonly ccx<TModel> _viewModel;
        private cah<TModel> _items;
        private readonly ModelEditor<TModel> _editor;
        private readonly string _title;

        /// <summary>
        /// Without a title no header row is added.
        /// </summary>
        public EditModelCollection(ccx<TModel> viewModel, cal ui, cah<TModel> items, ModelEditor<TModel> editor) : this(null, viewModel, ui, items, editor)
        {
        }

        public EditModelCollection(string title, ccx<TModel> viewModel, cal ui, cah<TModel> items, ModelEditor<TModel> editor) : base(ui)
        {
            _title = title;
            _viewModel = viewModel;
            _items = items;
            _editor = editor;

            // Layout runs first and disables the editor; BindToModel then sets Enabled from the
            // current selection, and that value wins.
            InitializeComponent();
            BindToModel();
        }

        private void BindToModel()
        {
            var bindings = new System.IDisposable[]
            {
                _viewModel.Listen(x => x.SelectedItem, () =>
                {
                    _editor.Enabled = _viewModel.SelectedItem != null;
                    _editor.ViewModel = _viewModel.SelectedItem;
                })
            };
            AddBindings(bindings);
            _viewModel.Items.ListChanged += (sender, args) =>
            {
                if (args.ListChangedType == ListChangedType.ItemAdded) _editor.Focus();
            };
            // Applies the current selection right away, so the editor matches the model at
            // construction.
            _editor.Enabled = _viewModel.SelectedItem != null;
            _editor.ViewModel = _viewModel.SelectedItem;
        }

        /// <summary>
        /// Column 0 is 174 px for the list, column 1 is a 24 px gap and column 2 fills the rest;
        /// row 0 sizes to the optional header and row 1 fills.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.Margin = System.Windows.Forms.Padding.Empty;
            this.Padding = System.Windows.Forms.Padding.Empty;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);

            var tableLayoutEditor = new System.Windows.Forms.TableLayoutPanel();
            tableLayoutEditor.ColumnCount = 3;
            tableLayoutEditor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 174F));
            tableLayoutEditor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            tableLayoutEditor.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            tableLayoutEditor.RowCount = 2;
            tableLayoutEditor.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutEditor.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutEditor.Margin = System.Windows.Forms.Padding.Empty;
            tableLayoutEditor.Padding = System.Windows.Forms.Padding.Empty;

            tableLayoutEditor.Controls.Add(this._items, 0, 1);
            tableLayoutEditor.Controls.Add(this._editor, 2, 1);

            _items.Dock = DockStyle.Fill;
            _editor.Enabled = false;
            _editor.Dock = DockStyle.Fill;

            if (!string.IsNullOrWhiteSpace(_title))
            {
                var label = Ui.Header(_title);
                label.Dock = DockStyle.Top;
                tableLayoutEditor.Controls.Add(label, 0, 0);
                tableLayoutEditor.SetColumnSpan(label, 3);
            }

            this.Controls.Add(tableLayoutEditor);

            _editor.Focus();
            this.ResumeLayout(true);
        }
    }
}
