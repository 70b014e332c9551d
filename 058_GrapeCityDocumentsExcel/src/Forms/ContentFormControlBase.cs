/*
 * Adds the caption text and the locked-text flag shared by form controls that show a caption. The
 * caption lives in the first run of the model shape's first paragraph and is mirrored into the VML
 * text style's Target.Suffix. The locked flag lives in the control state's Row and the VML
 * IsEnabled field. T is the deriving control class itself, and ImportProperties runs the base
 * imports before reading both values from the imported control.
 */
using System;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Forms
{
    /// <summary>
    /// Control class that has captions.
    /// </summary>
    /// <typeparam name="T">The class that derives this class.</typeparam>
    /// <typeparam name="T2"><see cref="IControl{T}"/></typeparam>
    internal abstract class ContentFormControlBase<T, T2> : TypedFormControl<T, T2>, IContentControl, IControl
        where T : TypedFormControl<T, T2>, T2, new()
        where T2 : IControl<T2>
    {
        #region LockedText

        /// <summary>
        /// Stores 1 for true and null for false; the getter treats null as 0, so any non-zero
        /// stored value reads as true.
        /// </summary>
        public bool LockedText
        {
            get => Context.ControlState.Row.GetValueOrDefault() != 0;
            set
            {
                int? test = null;
                if (value)
                {
                    test = 1;
                }
                Context.ControlState.Row = test;
                Context.VmlShape.ClientInfo.IsEnabled = value;
            }
        }

        public void ImportDefaults(ControlImportContext fs)
        {
            // Missing or empty text gives false; otherwise BaseFormControl.ParseBool decides the
            // value.
            string val = fs.Properties?.Layout?.Text17;
            if (string.IsNullOrEmpty(val))
            {
                LockedText = false;
                return;
            }
            LockedText = BaseFormControl.ParseBool(val);
        }

        #endregion

        #region Text

        public string Text
        {
            get
            {
                // A missing caption run and an empty name both read as the empty string, never
                // null.
                string c = GetCaption()?.Name;
                if (string.IsNullOrEmpty(c))
                {
                    return string.Empty;
                }
                return c;
            }
            set
            {
                // Null is rejected; use the empty string to clear the caption.
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }
                LinkInfo fields = Context.VmlShape.TextStyle;
                LinkTarget2 p = fields.Target;
                if (p == null)
                {
                    p = new LinkTarget2();
                    fields.Target = p;
                }
                // When the model has no caption run, only the VML copy is updated, so the getter
                // keeps returning the empty string.
                var tb = GetCaption();
                if (tb != null)
                {
                    tb.Name = value;
                }
                p.Suffix = value;
            }
        }

        public void ImportLocked(ControlImportContext fs)
        {
            DrawingNamedOptions t = GetCaption(fs.Model);
            if (t != null)
            {
                // A null imported name is stored as the empty string, which also passes the
                // setter's null check.
                Text = (t.Name == null) ? string.Empty : t.Name;
            }
        }

        DrawingNamedOptions GetCaption()
        {
            return GetCaption(Context.ModelShape);
        }

        /// <summary>
        /// The explicit cast requires the first item to be a DrawingNamedOptions, or an
        /// InvalidCastException is thrown; a missing link anywhere in the chain gives null.
        /// </summary>
        static DrawingNamedOptions GetCaption(AnchoredShape gs)
        {
            return (DrawingNamedOptions)gs?.Definition?.ExtraData?.Items?.FirstOrDefault()?.Items?.FirstOrDefault();
        }

        #endregion

        public override void ImportProperties(ControlImportContext fs)
        {
            base.ImportProperties(fs);
            ImportDefaults(fs);
            ImportLocked(fs);
        }
    }
}
