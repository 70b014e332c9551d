/*
 * Shared logic for scroll-style controls. Min, Max, SmallChange and Value are kept as integers in
 * control state fields, and each setter enforces 0 to 30000. Value is tied to an optional linked
 * cell. ImportProperties reads each property from a layout text field and records parse and range
 * problems in the import context instead of throwing. Bounds and the linked cell are imported
 * before the value, so the value is clamped to them and written to the cell.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Forms;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.Forms
{
    internal abstract class ScrollControlBase<TControl, TInterface> : TypedFormControl<TControl, TInterface>, IRangeBase, ICellLinkControl<int>, ICellLinkControl, IControl
        where TControl : TypedFormControl<TControl, TInterface>, TInterface, new()
        where TInterface : IControl<TInterface>
    {
        /// <summary>
        /// Kept in ControlState.Left and reads 0 when unset.
        /// </summary>
        public int Max
        {
            get
            {
                return Context.ControlState.Left.GetValueOrDefault();
            }
            set
            {
                ValidateScrollValue(value);
                Context.ControlState.Left = value;
            }
        }

        /// <summary>
        /// Reads Max from Text07. A non-integer or out-of-range value is recorded as an error and
        /// leaves Max unchanged.
        /// </summary>
        public void ImportDefaults(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text07;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (!int.TryParse(text, out int parsed))
            {
                context.AddTypeError("Max", "Int32");
                return;
            }
            try
            {
                Max = parsed;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                context.AddImportError("Max", ex.Message);
            }
        }

        public int Min
        {
            get
            {
                return Context.ControlState.Top.GetValueOrDefault(0);
            }
            set
            {
                ValidateScrollValue(value);
                Context.ControlState.Top = value;
            }
        }

        /// <summary>
        /// Reads Min from Text06, with the same error handling as ImportDefaults.
        /// </summary>
        public void ImportLocked(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text06;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (!int.TryParse(text, out int parsed))
            {
                context.AddTypeError("Min", "Int32");
                return;
            }
            try
            {
                Min = parsed;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                context.AddImportError("Min", ex.Message);
            }
        }

        /// <summary>
        /// Defaults to 1 and stores null for 1, so only other step sizes are persisted in
        /// ControlState.Right.
        /// </summary>
        public int SmallChange
        {
            get
            {
                return Context.ControlState.Right ?? 1;
            }
            set
            {
                ValidateScrollValue(value);
                Context.ControlState.Right = (value != 1) ? (int?)value : null;
            }
        }

        /// <summary>
        /// Reads SmallChange from Text08.
        /// </summary>
        public void ImportPlacement(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text08;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (!int.TryParse(text, out int parsed))
            {
                context.AddTypeError("SmallChange", "Int32");
                return;
            }
            try
            {
                SmallChange = parsed;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                context.AddImportError("SmallChange", ex.Message);
            }
        }

        /// <summary>
        /// Delegates to FormCellLinkHelper with false as the last argument; the selector controls
        /// pass true.
        /// </summary>
        public bool Display3DShading
        {
            get
            {
                return FormCellLinkHelper.IsShadingDisabled(Context);
            }
            set
            {
                FormCellLinkHelper.SetSelectionState(Context, value, false);
            }
        }

        public IRange LinkedCell
        {
            get
            {
                return FormCellLinkHelper.GetLinkedRange(Context, Collection);
            }
            set
            {
                FormCellLinkHelper.SetLinkedRange(Context, value, Collection.Worksheet);
            }
        }

        /// <summary>
        /// A finite linked number is truncated, clamped and cached in ZIndex, so this getter writes
        /// state. With Min 0 and Max 5, a cell holding 7.9 gives 5. A NaN or infinite result falls
        /// back to ZIndex, clamped but not written back.
        /// </summary>
        public int Value
        {
            get
            {
                var r_value = FormCellLinkHelper.GetLinkedNumber(Context, Collection);
                if (double.IsNaN(r_value) || double.IsInfinity(r_value))
                {
                    // take initial value
                    int
                        loaded_value = Context.ControlState.ZIndex.GetValueOrDefault(0),
                        corrected_value = ClampValue(loaded_value);
                    return corrected_value;
                }
                else
                {
                    int
                        converted_value = (int)r_value,
                        corrected_value = ClampValue(converted_value);
                    Context.ControlState.ZIndex = corrected_value;
                    return corrected_value;
                }
            }
            // The raw value must pass the 0 to 30000 check before clamping. The clamped value goes
            // to ZIndex, to ClientInfo.MarginLeft, and to the linked cell when one resolves.
            set
            {
                ValidateScrollValue(value);
                var vel = ClampValue(value);
                Context.ControlState.ZIndex = vel;
                Context.VmlShape.ClientInfo.MarginLeft = vel;
                var r_range = FormCellLinkHelper.GetLinkedSingleCell(Context, Collection);
                if (r_range != null)
                {
                    r_range.Value = vel;
                }
            }
        }

        /// <summary>
        /// Below Min gives Min, and above Max gives the larger of the two. When Min exceeds Max,
        /// every value yields Min: with Min 10 and Max 5, both 3 and 20 give 10.
        /// </summary>
        private int ClampValue(int value)
        {
            if (value < Min)
            {
                return Min;
            }
            if (value > Max)
            {
                return Math.Max(Min, Max);
            }
            return value;
        }

        /// <summary>
        /// Inclusive range shared by every setter. The imports catch this exception and record it.
        /// </summary>
        protected static void ValidateScrollValue(int value)
        {
            if (value < 0 || value > 30000)
            {
                throw new ArgumentOutOfRangeException("value", @"Scroll value must be between 0 and 30000.");
            }
        }

        public override void ImportProperties(ControlImportContext context)
        {
            base.ImportProperties(context);
            this.ImportDefaults(context);
            this.ImportLocked(context);
            this.ImportPlacement(context);
            ImportName(context);
            LoadLinkedCell(context);
            LoadValue(context);
        }

        /// <summary>
        /// Reads shading from Text18. An absent value or 0 sets Display3DShading to true, and any
        /// other integer sets it to false.
        /// </summary>
        public void ImportName(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text18;
            if (string.IsNullOrEmpty(text))
            {
                Display3DShading = true;
                return;
            }
            if (!int.TryParse(text, out int parsed))
            {
                context.AddTypeError("Display3DShading", "Int32");
                return;
            }
            Display3DShading = parsed == 0;
        }

        /// <summary>
        /// Reads the linked cell reference from Text04. An unresolvable reference is recorded as an
        /// import error.
        /// </summary>
        public void LoadLinkedCell(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text04;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var range = FormCellLinkHelper.ResolveRangeReference(text, Collection);
            if (range == null)
            {
                context.AddImportError("LinkedCell", "Range reference has unrecognizable format.");
                return;
            }
            LinkedCell = range;
        }

        /// <summary>
        /// Checks the range itself, so an out-of-range value becomes an import error rather than
        /// the setter's exception.
        /// </summary>
        public void LoadValue(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text14;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (!int.TryParse(text, out int parsed))
            {
                context.AddTypeError("Value", "Int32");
                return;
            }
            if (parsed < 0 || parsed > 30000)
            {
                context.AddImportError("Value", "Value must be in [0,30000]");
                return;
            }
            Value = parsed;
        }
    }
}
