using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Controls
{
    /// <summary>
    /// A drop-down control used for selecting the number of pages displayed in the report viewer.
    /// </summary>
    internal sealed class MultiPageDropdown : ToolStripDropDown
    {
        /// <summary>
        /// The editor is the only item in this drop-down, hosted through a ToolStripControlHost.
        /// </summary>
        private readonly GridSizeEditor _editor;

        /// <summary>
        /// Gets or sets the size in pixels of the cell.
        /// </summary>
        /// <value>The size of the cell.</value>
        public int CellSize
        {
            // Passed straight to the editor without any checks here.
            get => _editor.CellSize;
            set => _editor.CellSize = value;
        }

        /// <summary>
        /// Gets or sets the size in pixels of the cell padding.
        /// </summary>
        public int CellSpacing
        {
            get => _editor.CellSpacing;
            set => _editor.CellSpacing = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MultiPageDropdown"/> class.
        /// </summary>
        public MultiPageDropdown()
        {
            _editor = new GridSizeEditor();
            // The editor's events are raised again with this drop-down as the sender.
            _editor.GridSizeSelected += (sender, args) => InvokeGridSizeSelected(args);
            _editor.GridSizeSelectionCancelled += (sender, args) => InvokeGridSizeCancelled(args);

            var host = new ToolStripControlHost(_editor);
            Items.Add(host);
        }

        /// <summary>
        /// Occurs when the grid size is selected.
        /// </summary>
        public event EventHandler<GridSizeEventArgs> GridSizeSelected;

        /// <summary>
        /// Occurs when grid size selection is cancelled.
        /// </summary>
        public event EventHandler<EventArgs> GridSizeCancelled;

        /// <summary>
        /// Subscribers are notified while the drop-down is still open. The close reason
        /// (CloseCalled here, ItemClicked on selection) lets Closing handlers tell cancel from
        /// selection apart.
        /// </summary>
        private void InvokeGridSizeCancelled(EventArgs e)
        {
            GridSizeCancelled?.Invoke(this, e);
            Close(ToolStripDropDownCloseReason.CloseCalled);
        }

        private void InvokeGridSizeSelected(GridSizeEventArgs e)
        {
            GridSizeSelected?.Invoke(this, e);
            Close(ToolStripDropDownCloseReason.ItemClicked);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.ToolStrip.Opening"/> event.
        /// </summary>
        /// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
        protected override void OnOpening(CancelEventArgs e)
        {
            // The editor background is refreshed on every opening so it matches the current
            // renderer. Renderers that are not professional leave it as it was.
            base.OnOpening(e);
            if (Renderer is ToolStripProfessionalRenderer renderer)
            {
                _editor.BackColor = renderer.ColorTable.ToolStripDropDownBackground;
            }
        }
    }
}
