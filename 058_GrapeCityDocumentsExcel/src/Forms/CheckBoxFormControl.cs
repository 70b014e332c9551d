/*
 * Exposes a check box's tri-state value, its 3D shading flag and its linked cell, and keeps the
 * value in step with the linked worksheet cell through FormCellLinkHelper. Reading Value first
 * pulls the cell's content into the control state. Writing Value updates the control state, then
 * the VML client info, then the cell. After the base imports, ImportProperties applies the shading
 * flag, the linked cell and the initial value from the imported layout text fields, in that order,
 * so the linked cell is already set when the initial value is written to it.
 */
using System;

namespace GrapeCity.Documents.Excel.Forms
{
    internal class CheckBoxFormControl : ContentFormControlBase<CheckBoxFormControl, ICheckBox>, ICheckBox, IControl<ICheckBox>, IControl, IContentControl, ICellLinkControl<bool?>, ICellLinkControl
    {
        public bool Display3DShading
        {
            get => FormCellLinkHelper.IsShadingDisabled(Context);
            // Passing false for isButton makes the inverted flag go to the VML Wrap field instead
            // of ShowBorder.
            set => FormCellLinkHelper.SetSelectionState(Context, value, false);
        }

        /// <summary>
        /// Gets or sets the linked cell.
        /// </summary>
        public IRange LinkedCell
        {
            get => FormCellLinkHelper.GetLinkedRange(Context, Collection);

            set => FormCellLinkHelper.SetLinkedRange(Context, value, Collection.Worksheet);
        }

        public bool? Value
        {
            get
            {
                // The linked cell takes precedence: when it holds a readable value, that value
                // overwrites the stored state before the state is read; otherwise the stored state
                // is returned as it is.
                UpdateLinkedValue();
                switch (Context.ControlState.Anchor)
                {
                    case CheckState.Unchecked:
                        return false;
                    case CheckState.Checked:
                        return true;
                    default:
                        return null;
                }
            }

            set
            {
                if (!value.HasValue)
                {
                    // Opacity in client info carries the state code: 0 for unchecked, 1 for
                    // checked, 2 for mixed.
                    Context.ControlState.Anchor = CheckState.Mixed;
                    Context.VmlShape.ClientInfo.Opacity = 2;
                }
                else
                {
                    if (value.Value)
                    {
                        Context.ControlState.Anchor = CheckState.Checked;
                        Context.VmlShape.ClientInfo.Opacity = 1;
                    }
                    else
                    {
                        Context.ControlState.Anchor = CheckState.Unchecked;
                        Context.VmlShape.ClientInfo.Opacity = 0;
                    }
                }
                // Runs after the state is stored; with no linked cell, nothing more happens.
                SetLinkedValue(value);
            }
        }

        /// <summary>
        /// Writes to the top-left cell of the linked range: a bool for checked or unchecked, and
        /// #N/A for mixed, which TryGetLinkedBool later reads back as mixed.
        /// </summary>
        void SetLinkedValue(bool? value)
        {
            IRange realLinkedCell = FormCellLinkHelper.GetLinkedSingleCell(Context, Collection);
            if (realLinkedCell != null)
            {
                if (!value.HasValue)
                {
                    realLinkedCell.Value = CalcError.NA;
                }
                else
                {
                    realLinkedCell.Value = value;
                }
            }
        }

        /// <summary>
        /// Example: a linked cell holding 1 sets Checked, 0 or an empty cell sets Unchecked, and
        /// #N/A sets Mixed; a string that gives no number, or any other error, leaves the state
        /// unchanged.
        /// </summary>
        void UpdateLinkedValue()
        {
            if (FormCellLinkHelper.TryGetLinkedBool(Context, Collection, out bool? b))
            {
                Context.ControlState.Anchor = b.HasValue ? (b.Value ? CheckState.Checked : CheckState.Unchecked) : CheckState.Mixed;
            }
        }

        public override FormControlType FormControlType => FormControlType.CheckBox;

        public bool? IsChecked { get => Value; set => Value = value; }

        public override ControlBuilderBase CreateAdapter()
        {
            return new CheckBoxBuilder(Culture);
        }

        public override void ImportProperties(ControlImportContext a)
        {
            base.ImportProperties(a);
            ImportPlacement(a);
            ImportPrintObject(a);
            ImportVisible(a);
        }

        public void ImportPlacement(ControlImportContext a)
        {
            // An empty field means shading on, and "0" also means on; any other integer turns it
            // off, so "1" gives false. Non-integer text records a type error and leaves the flag
            // as it was.
            string val = a.Properties.Layout?.Text18;
            if (string.IsNullOrEmpty(val))
            {
                Display3DShading = true;
                return;
            }

            if (!int.TryParse(val, out int result))
            {
                a.AddTypeError("Display3DShading", "Int32");
                return;
            }

            Display3DShading = result == 0;
        }
        public void ImportPrintObject(ControlImportContext a)
        {
            // The field holds a range reference. When it is empty, no link is set and any existing
            // link is kept.
            string val = a.Properties.Layout?.Text04;
            if (!string.IsNullOrEmpty(val))
            {
                IRange iRange = FormCellLinkHelper.ResolveRangeReference(val, Collection);
                if (iRange == null)
                {
                    a.AddImportError("LinkedCell", "Range reference has unrecognizable format.");
                    return;
                }
                LinkedCell = iRange;
            }
        }
        public void ImportVisible(ControlImportContext a)
        {
            // An empty field means unchecked. Text other than the three state names records an
            // error and leaves the value unchanged.
            string text = a.Properties.Layout?.Text16;
            if (string.IsNullOrEmpty(text))
            {
                Value = false;
                return;
            }
            switch (text)
            {
                case "Unchecked":
                    Value = false;
                    break;
                case "Checked":
                    Value = true;
                    break;
                case "Mixed":
                    Value = null;
                    break;
                default:
                    a.AddImportError("IsChecked", "Allowed values are Null,Empty,'Unchecked','Checked','Mixed'");
                    break;
            }
        }
    }
}
