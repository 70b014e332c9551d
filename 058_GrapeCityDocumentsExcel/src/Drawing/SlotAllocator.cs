/*
 * Hands out small integer slot ids shared across a StyleRegistry and keeps every slot it has
 * created. Reset clears the slots and the set of taken ids, so the same ids can be handed out
 * again.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class SlotAllocator
    {
        public StyleSlot Allocate(HashSet<int> excluded)
        {
            // Takes the smallest id from 1 upward that is neither taken here nor in excluded; with
            // taken {1, 2} and excluded {3}, the result is 4.
            int i = 1;
            while (this.UsedIds.Contains(i) || excluded.Contains(i))
                i++;
            this.UsedIds.Add(i);
            StyleSlot slot = new StyleSlot { Id = i };
            this.slots.Add(slot);
            return slot;
        }

        public void Reset()
        {
            this.Slots.Clear();
            this.UsedIds.Clear();
        }
        private readonly List<StyleSlot> slots = new List<StyleSlot>();
        private readonly HashSet<int> usedIds = new HashSet<int>();
        public List<StyleSlot> Slots => slots;
        public HashSet<int> UsedIds => this.usedIds;
    }
}
