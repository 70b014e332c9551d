/*
 * Keeps a list of ShapeEffects created as chart effects and stops removals once the list is down
 * to three entries.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    public class ShapeEffectsList : FormattingBagList<ShapeEffects>
    {
        internal ShapeEffectsList(IFormattingSource2 core, string rootKey) : base(core, rootKey,
            (cr, rk) => new ShapeEffects(cr, rk,true))
        {
        }

        public ShapeEffects Add()
        {
            return AddNew();
        }

        /// <summary>
        /// Removal is refused when Count is 3 or fewer. From 4 entries removal works, and then it
        /// throws.
        /// </summary>
        public override void Remove(int index)
        {
            if (Count <= 3)
            {
                throw new InvalidOperationException(string.Format(LocalizedMessages.Message169, 3));
            }
            base.Remove(index);
        }
    }
}
