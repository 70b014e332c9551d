/*
 * Wraps DataGridView so it can take part in the designer's layout: the constructor takes the
 * height and font from the DataGridInfo that a new ControlRendering returns. Layout then gives the
 * grid the full available width at that fixed height. SmartPanelGrid builds an instance preset for
 * manual columns and plain system-colored headers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.UI.Controls
{
    /// <summary>
    /// Extended DataGridView control.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class DataGridEx : DataGridView, ILayoutElement, ILayoutControl, ILayoutIndentable
    {
        #region Fields
        private readonly ControlInfo _controlInfo;
        #endregion
        #region Static
        /// <summary>
        /// Smart panel grid initializing
        /// </summary>
        public static DataGridView SmartPanelGrid(IServiceProvider services)
        {
            // Turning off header visual styles lets the ColumnHeadersDefaultCellStyle colors take
            // effect. Columns must be added by hand, cells enter edit mode on focus, and users
            // cannot reorder columns.
            return new DataGridEx(services)
            {
                AutoGenerateColumns = false,
                BorderStyle = BorderStyle.None,
                EditMode = DataGridViewEditMode.EditOnEnter,
                AllowUserToOrderColumns = false,
                EnableHeadersVisualStyles = false,
                ColumnHeadersDefaultCellStyle =
                {
                    BackColor = SystemColors.Control,
                    ForeColor = SystemColors.ControlText
                }
            };
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Create extended DataGridView control.
        /// </summary>
        public DataGridEx(IServiceProvider serviceProvider)
        {
            // No theme manager is passed, so this rendering is not tied to a theme.
            var controlRendering = new ControlRendering(serviceProvider, null);
            // Height and Font are read right away, so the info returned for DataGridEx must be a
            // DataGridInfo.
            _controlInfo = controlRendering.ControlInfo(typeof(DataGridEx)) as DataGridInfo;
            Height = _controlInfo.Height;
            Font = _controlInfo.Font;
        } 
        #endregion
        #region ILayoutElement
        /// <summary>
        /// Retrieves the desired size of the grid control.
        /// </summary>
        public Size GetDesiredSize(Size availableSize)
        {
            // The grid takes the full available width but keeps its fixed info height: an
            // available size of 300x500 gives 300 by that height.
            return new Size(availableSize.Width, _controlInfo.Height);
        }
        #endregion
        #region ILayoutControl
        /// <summary>
        /// Control info
        /// </summary>
        public ControlInfo ControlInfo { get { return _controlInfo; } }

        /// <summary>
        /// Control indentions info
        /// </summary>
        public int Indentions { get; set; } 
        #endregion
    }
}
