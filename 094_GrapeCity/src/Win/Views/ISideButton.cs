/*
 * Side button contract combining IElement, IChaos and IArrangedElement with placement, width,
 * enablement, cursor, margin, colors and flat appearance. It raises click, mouse, capture-change
 * and paint events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Layout;
using GrapeCity.Win.Spread.InputMan.CellType;

using FlatButtonAppearance = GrapeCity.Win.Spread.InputMan.CellType.FlatButtonAppearance;
namespace GrapeCity.Win.Views
{
    internal interface ISideButton : IElement, IChaos, IArrangedElement
    {
        ButtonPosition Position { get; set; }

        /// <summary>
        /// Takes SideButtonInnerPosition flags, so First | Last gives the combined value 5.
        /// </summary>
        SideButtonInnerPosition InnerPosition { get; set; }

        ButtonVisibility Visibility { get; set; }

        bool Visible { get; set; }

        int ButtonWidth { get; set; }

        int ButtonHeight { get; }

        bool Enabled { get; set; }

        Cursor Cursor { get; set; }

        /// <summary>
        /// Fully qualified so the Windows Forms Padding type is used whatever the other imports
        /// provide.
        /// </summary>
        System.Windows.Forms.Padding Margin { get; set; }

        bool Active { get; set; }

        event EventHandler Click;
        event MouseEventHandler MouseDown;
        event MouseEventHandler MouseUp;
        event MouseEventHandler MouseMove;
        event EventHandler MouseCaptureChanged;
        /// <summary>
        /// Fully qualified because System.Windows.Forms also declares a PaintEventHandler, and both
        /// namespaces are imported.
        /// </summary>
        event GrapeCity.Framework.Spread.InputMan.CellType.Drawing.PaintEventHandler Paint;

        Point LocationOnContainer { get; }

        Color BackColor { get; set; }

        /// <summary>
        /// Resolves through the file's alias to the CellType FlatButtonAppearance.
        /// </summary>
        FlatButtonAppearance FlatAppearance { get; }

        Color ForeColor { get; set; }
    }
}
