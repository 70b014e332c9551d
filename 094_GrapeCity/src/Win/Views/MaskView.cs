/*
 * Builds a mask-editing view inside an input container. When asked for its inner editor, it
 * creates a MaskEditor, wraps it in a reveal-button container and keeps the editor for later
 * calls. Spin button presses reach the editor only when its spin setting allows spinning. A left
 * mouse press on a frame element gives focus to the hosting control, unless the point hits
 * nothing, a border, a scroll bar part or a symbol button. The border's thickness follows its
 * border style.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    internal class MaskView : InputContainer
    {
        private RevealButtonContainer _revealButtonContainer;
        private MaskEditor _maskEditor;

        protected override ControlBorder CreateEditorBorder()
        {
            return new MaskBorder();
        }

        /// <summary>
        /// Stays null until CreateInnerEditor assigns it.
        /// </summary>
        public virtual MaskEditor Editor
        {
            get
            {
                return _maskEditor;
            }
        }

        protected override GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Control CreateInnerEditor()
        {
            _maskEditor = new MaskEditor();
            // The same editor fills both arguments. The base class gets the reveal container, not
            // the editor, as its inner control.
            _revealButtonContainer = new RevealButtonContainer(_maskEditor, _maskEditor);
            return _revealButtonContainer;
        }

        protected override void SpinButtonDefaultBehavior_SpinDown(object sender, EventArgs e)
        {
            // Spin requests are ignored entirely when spinning is disabled; nothing else handles
            // them here.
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

        protected override void OnPreviewMouseDown(
             MouseEventArgs e,
             GrapeCity.Framework.Spread.InputMan.CellType.Views.ElementMessageContext context)
        {
            if (e.Button.HasFlag(System.Windows.Forms.MouseButtons.Left) &&
                context.Destination is GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.FrameElementContainer)
            {
                var container = Container as GrapeCity.Framework.Spread.InputMan.CellType.Forms.ControlBase;
                // Focus is requested only when the host is not already focused, so repeated
                // presses do not refocus it.
                if (container != null && !container.Focused)
                {
                    var frame = (GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.FrameElementContainer)context.Destination;
                    // The press location is in the host's coordinates, so it is mapped to screen
                    // and then to the frame's client space before hit testing.
                    if (!NonclientHitTestInDropDown(frame, frame.PointToClient(container.PointToScreen(e.Location))))
                    {
                        container.Focus();
                    }
                }
            }
            // Runs whether or not focus moved, so normal mouse handling always continues.
            base.OnPreviewMouseDown(e, context);
        }

        bool IsNoneClientTypes(GrapeCity.Framework.Spread.InputMan.CellType.Views.IElement hitElement)
        {
            // A null hit, meaning the point is on no element, also counts as non-client.
            return
              hitElement == null ||
              hitElement is ControlBorder ||
              hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar ||
              hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarGripper ||
              hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar.ArrowButton ||
              hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.SymbolButton;
        }

        bool NonclientHitTestInDropDown(GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.FrameElementContainer frame, Point point)
        {
            // A null frame is treated as non-client, so no focus change follows.
            if (frame == null)
            {
                return true;
            }

            var isInNoneClientArea = IsNoneClientTypes(
              GrapeCity.Framework.Spread.InputMan.CellType.Views.Visual.HitTest(frame, point));
            if (isInNoneClientArea)
            {
                return true;
            }

            return false;
        }

        private class MaskBorder : ControlBorder
        {
            public override Padding BorderSize
            {
                get 
                {
                    switch (BorderStyle)
                    {
                        case System.Windows.Forms.BorderStyle.None:
                            return Padding.Empty;
                        case System.Windows.Forms.BorderStyle.FixedSingle:
                            return new Padding(1);
                        case System.Windows.Forms.BorderStyle.Fixed3D:
                            // Fixed3D pads every side by the combo border line width plus one
                            // pixel.
                            return new Padding(Drawing.BorderDrawHelper.ComboBorderLineWidth + 1);
                        // Any style outside the three listed gives no border.
                        default:
                            return Padding.Empty; 
                    }
                }
            }
        }
    }
}
