/*
 * Gives out index numbers built from a slot id times 1024 plus a use count within that slot.
 * Private slots come from ids this counter picks itself, skipping the ids the shared SlotAllocator
 * has taken. Shared slots come from that allocator, which skips this counter's ids. A new slot is
 * opened once the current one is full.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class StyleCounter
    {
        private readonly List<StyleSlot> slots = new List<StyleSlot>();
        private readonly HashSet<int> usedIds = new HashSet<int>();
        private readonly List<int> sharedIds = new List<int>();

        private StyleSlot currentSlot;
        private StyleSlot currentSharedSlot;

        public List<StyleSlot> Slots => slots;

        public IReadOnlyCollection<int> SharedIds => this.sharedIds;

        public int NextIndex(SlotAllocator allocator)
        {
            if (this.currentSlot == null || this.currentSlot.IsFull)
                this.currentSlot = this.CreateSlot(allocator);
            this.currentSlot.Uses++;
            // For slot Id 2 with Uses now 5, the result is 2 * 1024 + 5 = 2053.
            return this.currentSlot.Uses + this.currentSlot.Id * 1024;
        }

        private StyleSlot CreateSlot(SlotAllocator allocator)
        {
            // The search starts at the current slot count and moves up past ids taken here or in
            // the allocator, so private ids do not clash with shared ones.
            int i = this.Slots.Count;
            while (this.usedIds.Contains(i) || allocator.UsedIds.Contains(i))
                i++;
            this.usedIds.Add(i);
            StyleSlot slot = new StyleSlot { Id = i, Uses = 1 };
            this.Slots.Add(slot);
            return slot;
        }

        public int NextSharedIndex(SlotAllocator allocator)
        {
            if (this.currentSharedSlot == null || this.currentSharedSlot.IsFull)
            {
                // Passing this counter's own ids as excluded stops the allocator from reusing one
                // of them. Each new shared id is recorded in SharedIds.
                this.currentSharedSlot = allocator.Allocate(this.usedIds);
                this.sharedIds.Add(this.currentSharedSlot.Id);
            }
            this.currentSharedSlot.Uses++;
            // A freshly allocated slot starts at Uses 0, so for shared slot Id 1 the first index
            // is 1 * 1024 + 1 = 1025.
            return this.currentSharedSlot.Uses + this.currentSharedSlot.Id * 1024;
        }
    }
}
