/*
 * Collects, for every content item referenced from a structure tree, the structure elements that
 * own it, keyed by item and kind. Build walks the tree recursively. MCID and MCR links add
 * MCID-to-element pairs to the item's marked-content entry, and OBJR links give the item a
 * whole-item entry. A conflicting second association is logged as a warning and dropped.
 * IsEquivalentTo compares two maps entry by entry, and Renumber assigns distinct structure-parent
 * numbers before a parent tree is built from the map.
 */
using System.Collections.Generic;

using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Structure;
using System;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Log;

namespace GrapeCity.Documents.OpenType
{
    internal class StructParentMap : Dictionary<ContentItemKey, StructParentEntry>
    {
        private StructParentMap() { }

        private void AddObjectEntry(IContentItem ic, StructElement mve)
        {
            var ick = new ContentItemKey(ic, true);

            // An item may belong to only one element as a whole; a second association keeps the
            // first and logs a warning.
            if (this.ContainsKey(ick))
            {
                EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, "Object " + ic.GetType().FullName + " already associated with StructureElement."));
                return;
            }

            StructElementEntry imci = new StructElementEntry()
            {
                ContentItem = ic,
                Element = mve,
            };
            this.Add(ick, imci);
        }

        private void AddMarkedContentEntry(IContentItem ic, StructElement se, int mcid)
        {
            var ick = new ContentItemKey(ic, false);

            MarkedContentEntry imci;
            StructParentEntry c1;
            // All MCIDs of one item share a single entry, which is created the first time the item
            // appears.
            if (this.TryGetValue(ick, out c1))
            {
                imci = (MarkedContentEntry)c1;
            }
            else
            {
                imci = new MarkedContentEntry()
                {
                    ContentItem = ic,
                };
                this.Add(ick, imci);
            }

            StructElement se1;
            if (imci.Elements.TryGetValue(mcid, out se1))
            {
                // Repeating an MCID for the same element changes nothing; for a different element
                // the first mapping wins and a warning is logged.
                if (!object.ReferenceEquals(se1, se))
                {
                    EldeRaDocument.ParserLog?.AddItem(new LogEntry(LogEntrySeverity.Warning, $"MCID [{mcid}] of object {ic.GetType().FullName} already associated with StructureElement."));
                }
            }
            else
            {
                imci.Elements.Add(mcid, se);
            }
        }

        /// <summary>
        /// Depth-first walk: the links directly under an element are recorded before its child
        /// elements are visited, and items that are not elements are skipped.
        /// </summary>
        private void Collect(StructTreeItemCollection tlist)
        {
            foreach (StructTreeItem item in tlist)
            {
                StructElement mve = item as StructElement;
                if (null != mve)
                {
                    if (mve.HasItems)
                    {
                        foreach (StructTreeItem ing in mve.Items)
                        {
                            ContentItemLink ci = ing as ContentItemLink;
                            // Empty links are skipped, as are link kinds other than MCID, MCR and
                            // OBJR.
                            if (null != ci && !ci.Empty)
                            {
                                McidContentItemLink mci = ci as McidContentItemLink;
                                if (null != mci)
                                {
                                    this.AddMarkedContentEntry(ci.GetContentItem(), mve, mci.MCID);
                                }
                                else
                                {
                                    McrContentItemLink mcr = ci as McrContentItemLink;
                                    if (null != mcr)
                                    {
                                        this.AddMarkedContentEntry(ci.GetContentItem(), mve, mcr.MCID);
                                    }
                                    else
                                    {
                                        if (ci is ObjrContentItemLink)
                                        {
                                            this.AddObjectEntry(ci.GetContentItem(), mve);
                                        }
                                    }
                                }
                            }
                        }

                        this.Collect(mve.Items);
                    }
                }
            }
        }

        /// <summary>
        /// Equal counts plus, for each entry here, an entry under the same key that it Matches,
        /// means the maps agree. Because keys are unique, no entry in cis can be left unmatched.
        /// </summary>
        public bool IsEquivalentTo(StructParentMap cis)
        {
            if (this.Count != cis.Count)
                return false;

            foreach (var item in this.Values)
            {
                var ic1 = item.GetKey();

                StructParentEntry imc;
                if (!cis.TryGetValue(ic1, out imc))
                    return false;

                if (!item.Matches(imc))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps the first occurrence of each existing number and queues any entry with no number
        /// or a repeated one. The queued entries then get consecutive numbers above the largest
        /// kept number.
        /// </summary>
        public void Renumber()
        {
            HashSet<int> hs = new HashSet<int>();
            List<StructParentEntry> list = new List<StructParentEntry>();
            int key = 0;
            foreach (var item in this.Values)
            {
                var k = item.StructParentId;
                if (k.HasValue)
                {
                    if (hs.Contains(k.Value))
                    {
                        list.Add(item);
                    }
                    else
                    {
                        hs.Add(k.Value);
                        key = Math.Max(key, k.Value);
                    }
                }
                else
                {
                    list.Add(item);
                }
            }

            // Example: numbers 3, 3, none, 1 in enumeration order keep 3 and 1, and then the
            // second 3 and the unnumbered entry become 4 and 5. With no numbers at all, numbering
            // starts at 1.
            key++;

            foreach (var item in list)
            {
                item.StructParentId = key;
                key++;
            }
        }

        /// <summary>
        /// The constructor is private, so this is the only way to create a map, and every instance
        /// is filled from a tree.
        /// </summary>
        public static StructParentMap Build(StructTreeItemCollection tree)
        {
            var ret = new StructParentMap();
            ret.Collect(tree);
            return ret;
        }
    }
}
