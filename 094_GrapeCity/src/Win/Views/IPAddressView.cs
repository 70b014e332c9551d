/*
 * Hosts an IP address editor inside an input container with a custom border, and passes
 * spin-button presses on to that editor. CreateInnerEditor supplies the IPAddressEditor that
 * Editor later casts back from InnerEditor, and CreateEditorBorder supplies a border whose
 * reserved space depends on its BorderStyle. Both spin handlers read Editor.Spin.AllowSpin before
 * they forward the press.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.Drawing;

namespace GrapeCity.Win.Views
{
    internal class IPAddressView : InputContainer
    {
        /// <summary>
        /// create the border.
        /// </summary>
        protected override ControlBorder CreateEditorBorder()
        {
            return new IPAddressBorder();
        }
        
        /// <summary>
        /// gets the <code>IPAddressEditor</code>
        /// </summary>
        public IPAddressEditor Editor
        {
            get
            {
                // The as cast gives null when the inner editor is some other Control type; the
                // spin handlers use the result without a null check and so depend on
                // CreateInnerEditor having produced an IPAddressEditor.
                IPAddressEditor component = InnerEditor as IPAddressEditor;
                return component;
            }
        }

        /// <summary>
        /// create the inner editor.
        /// </summary>
        protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateInnerEditor()
        {
            return new IPAddressEditor();
        }

        protected override void SpinButtonDefaultBehavior_SpinDown(object sender, EventArgs e)
        {
            // When AllowSpin is false the press is dropped, so the spin button leaves the value
            // unchanged.
            if (Editor.Spin.AllowSpin)
            {
                Editor.DoSpinDown();
            }
        }

        protected override void SpinButtonDefaultBehavior_SpinUp(object sender, EventArgs e)
        {
            if (Editor.Spin.AllowSpin)
            {
                Editor.DoSpinUp();
            }
        }

        /// <summary>
        /// Customize the border painting.
        /// </summary>
        private class IPAddressBorder : ControlBorder
        {
            /// <summary>
            /// Gets the border size.
            /// </summary>
            public override Padding BorderSize
            {
                get
                {
                    // The returned padding sets how much of the control the border takes on each
                    // side.
                    switch (BorderStyle)
                    {
                        case BorderStyle.None:
                            return Padding.Empty;
                        case BorderStyle.FixedSingle:
                            return new Padding(1);
                        case BorderStyle.Fixed3D:
                            // The 3D style reserves the combo border line width plus one pixel; if
                            // ComboBorderLineWidth were 2, each side would get Padding(3).
                            return new Padding(BorderDrawHelper.ComboBorderLineWidth + 1);
                        default:
                            // Any unlisted style reserves no space, the same as None.
                            return Padding.Empty;
                    }
                }
            }
        }
    }
}
