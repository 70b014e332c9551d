/*
 * Defines a form-control button with editable text that can be auto-sized through its parent
 * ControlShape and that hands its painting to the workbook skin's button renderer. It keeps a
 * border and a corner radius as plain fields for the renderer to read, and supports no linked
 * cell. The constructor starts the radius at -1 and the border at Border.Empty as initial markers.
 * CreateInstance produces a button with no text, and DrawShape throws NotSupportedException.
 */
using System;
using System.ComponentModel;
using System.Xml;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;

namespace GrapeCity.Spreadsheet.FormControls
{
    /// <summary>
    /// Represents a Button object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class Button : Control, IButton
    {
        private Border _border;
        private double _roundRadius;

        internal Button(string text = null) : base()
        {
            if (text != null)
            {
                Text = new RichText(text);
            }

            this.RoundRadius = -1; // Initially rect
            this.Border = Border.Empty; // To distinguish original skin from new one.
        }

        /// <inheritdoc/>
        public override bool IsLinkedCellSupported()
        {
            return false;
        }

        internal override GrapeCity.Spreadsheet.Drawing.FormControl FormControlType
        {
            get { return GrapeCity.Spreadsheet.Drawing.FormControl.Button; }
        }

        internal override bool CanEditText => true;

        internal override bool CanAutoSize()
        {
            return true;
        }

        bool IButton.AutoSize
        {
            get
            {
                // AutoSize is stored on the hosting ControlShape, so with no such parent the
                // getter reports false and the setter does nothing.
                var ctl = _parent as ControlShape;
                return ctl != null && ctl.AutoSize;
            }
            set
            {
                var ctl = _parent as ControlShape;
                if(ctl != null)
                {
                    // The change is bracketed by two NotifyUI calls: one with both notification
                    // flags off before the parent's AutoSize is set, and one with default
                    // arguments after it.
                    NotifyUI(notifyCalcEngine: false, notifyUI: false);
                    ctl.AutoSize = value;
                    NotifyUI();
                }
            }
        }

        /// <inheritdoc/>
        protected internal override Placement AutoPlacement => Placement.MoveAndSize;

        /// <summary>
        /// The index is counted only among controls of the IButton kind.
        /// </summary>
        private protected override int ResolveIndex() => WorksheetDrawing.GetControlIndex<IButton>(this);

        internal Border Border { get => _border; set => _border = value; }
        internal double RoundRadius { get => _roundRadius; set => _roundRadius = value; }

        protected internal override void PaintCore(Workbook workbook, IDrawingContext drawingContext, Rectangle rect)
        {
            // Painting goes through the workbook's current skin, so the button's look follows the
            // active skin.
            workbook._styles._skin.ButtonRenderer.PaintButton(workbook, drawingContext, this, rect);
        }

        /// <inheritdoc/>
        private protected override DrawingObject CreateInstance() => new Button(null);
        private protected override bool HasTextLinkFormula => true;
        private protected override void ExportVmlValues(XmlWriter writer)
        {
        }

        internal override IVisualShape DrawShape(Workbook workbook, IDrawingContext drawingContext, Size shapeSize)
        {
            throw new NotSupportedException();
        }
    }
}
