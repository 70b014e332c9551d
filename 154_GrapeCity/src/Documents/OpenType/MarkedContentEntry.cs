/*
 * Structure-parent entry for a content item whose marked content is tagged by MCIDs. It maps each
 * MCID to its structure element and compares two maps element by element. It writes the map as an
 * array indexed by MCID and stores its own number in the item's StructParents.
 */
using System;

using System.Collections.Generic;

using GrapeCity.Documents.Pdf.Structure;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.OpenType {
    internal class MarkedContentEntry : StructParentEntry {
		public readonly Dictionary<int, StructElement> Elements = new Dictionary<int, StructElement>();

        public override ContentItemKey GetKey()
        {
            return new ContentItemKey(this.ContentItem, false);
        }

        public override bool Matches(StructParentEntry obj)
        {
            var imc = obj as MarkedContentEntry;
            if (imc == null)
                return false;

            if (!base.Matches(obj))
                return false;

            // Equal counts plus every key found with the same element instance means both maps
            // hold exactly the same pairs.
            if (this.Elements.Count != imc.Elements.Count)
                return false;

            foreach (var item in this.Elements)
            {
                StructElement se;
                if (!imc.Elements.TryGetValue(item.Key, out se))
                    return false;

                if (!object.ReferenceEquals(item.Value, se))
                    return false;
            }

            return true;
        }

        public override void Write(PdfStreamWriterBase sw)
        {
            int maxMCID = -1;

            foreach (int mcid in Elements.Keys)
            {
                maxMCID = Math.Max(maxMCID, mcid);
            }

            sw.BeginArray();

            // Slot k holds the element for MCID k, and a null element is passed for gaps. For
            // example, keys {0, 2} write three slots with the middle one null, and an empty map
            // leaves maxMCID at -1 and writes an empty array.
            for (long k = 0; k <= maxMCID; k++)
            {
                StructElement se;
                this.Elements.TryGetValue((int)k, out se);
                sw.Write((IPdfObject)se);
            }

            sw.EndArray();
        }

        public override int? StructParentId
        {
            get
            {
                return this.ContentItem.StructParents;
            }
            set
            {
                this.ContentItem.StructParents = value;
            }
        }
    }
}
