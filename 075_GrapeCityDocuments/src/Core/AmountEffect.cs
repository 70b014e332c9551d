/*
 * Wraps one effect entry of kind Amount. Its single float value is read and written through the
 * shared formatting store, must lie between -1 and 1 inclusive, and reads 0 when nothing is
 * stored.
 */
using System;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
    internal class AmountEffect : FormattingEffect
    {
        internal AmountEffect(IFormattingSource2 drawingAttributesCache, string rootKey) : base(drawingAttributesCache, rootKey, EffectKind.Amount)
        {
        }
        public float Amount
        {
            get => GetPropertyFormatting(0f);
            set
            {
                // The bounds are inclusive, so -1 and 1 are stored, while -1.01 throws before
                // anything is written.
                if (value < -1f || value > 1f)
                {
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, -1f, 1f, "Amount"));
                }
                SetPropertyFormatting(value);
            }
        }
        internal bool HasDirectAmount => HasDirectPropertyFormatting();
    }
}
