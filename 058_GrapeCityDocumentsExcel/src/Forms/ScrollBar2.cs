/*
 * Scroll bar control that adds a large-change step and an orientation to the shared scroll
 * behavior, each stored in a control state field.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Forms;
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Forms
{
    internal class ScrollBar2 : ScrollControlBase<ScrollBar2, IScrollBar>, IScrollBar
    {
        /// <summary>
        /// Kept in ControlState.Bottom and reads 0 when unset. Values outside 0 to 30000 throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int LargeChange
        {
            get
            {
                return Context.ControlState.Bottom.GetValueOrDefault();
            }
            set
            {
                ValidateScrollValue(value);
                Context.ControlState.Bottom = value;
            }
        }

        /// <summary>
        /// An unset or 0 TabIndex reads as vertical. Horizontal is stored as 1 and vertical as
        /// null, and ClientInfo.Underline is true only for horizontal.
        /// </summary>
        public FormControlOrientation Orientation
        {
            get
            {
                return Context.ControlState.TabIndex.GetValueOrDefault() == 0 ? FormControlOrientation.Vertical : FormControlOrientation.Horizontal;
            }
            set
            {
                bool isHorizontal = value == FormControlOrientation.Horizontal;
                Context.ControlState.TabIndex = isHorizontal ? (int?)1 : null;
                Context.VmlShape.ClientInfo.Underline = isHorizontal;
            }
        }

        public override FormControlType FormControlType
        {
            get
            {
                return FormControlType.ScrollBar;
            }
        }

        public override ControlBuilderBase CreateAdapter()
        {
            return new ScrollBarFactory(Culture);
        }

        /// <summary>
        /// The base call runs the base class's own non-virtual imports for Max, Min, SmallChange
        /// and the rest. The calls after it bind to this class's same-named methods, which read
        /// Text11 and Text19.
        /// </summary>
        public override void ImportProperties(ControlImportContext context)
        {
            base.ImportProperties(context);
            this.ImportDefaults(context);
            this.ImportLocked(context);
        }

        #region Large change

        public void ImportDefaults(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text11;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            // A non-integer value records a type error and leaves LargeChange unchanged.
            if (!int.TryParse(text, out int parsed))
            {
                context.AddTypeError("LargeChange", "Int32");
                return;
            }
            // As in the base imports, an out-of-range value is recorded as an error
            // rather than aborting the import.
            try
            {
                LargeChange = parsed;
            }
            catch (ArgumentOutOfRangeException ex)
            {
                context.AddImportError("LargeChange", ex.Message);
            }
        }

        #endregion

        #region Orientation

        public void ImportLocked(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text19;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (!int.TryParse(text, out int parsed))
            {
                context.AddTypeError("Orientation", "Int32");
                return;
            }
            // Any non-zero integer means horizontal.
            Orientation = (parsed == 0) ? FormControlOrientation.Vertical : FormControlOrientation.Horizontal;
        }
        #endregion
    }
}
