/*
 * Stores named formula operands and lets callers read, assign, hide, remove and serialize them by
 * name. Reads go through Lookup. Writes go through Assign: it asks host to turn the value text
 * into a PropertyDefinition, binds that to a found or newly created operand, and stores it via
 * AddItem. An empty value goes to Find instead, which reads, removes and reports the entry. When
 * IsNested is true, a name may also denote a group from Repository.gou whose members are stored
 * separately, and lookup, hiding, removal and WriteTo expand or recombine those members. Find, a
 * successful Assign and a Text assignment raise Changed with freshly serialized Text; SetHidden,
 * ReplaceAll and MergeAll do not raise it themselves.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Enumerating yields the stored FormulaOperand objects as IEntry values. base.a may hold other
    /// objects, but every member of this class sees only the FormulaOperand ones, through Items.
    /// </summary>
    internal sealed class PropertyCollection : ItemContainer, IDataRecord, IEnumerable<IEntry>
    {
        /// <summary>
        /// Supplies the value conversion in Assign (host.f), the publish target in Publish (host.n)
        /// and the flag behind IsNested. It must be non-null before IsNested, Publish or a
        /// non-empty Assign runs, because each of them reads it; the parameterless constructor
        /// leaves it null.
        /// </summary>
        private readonly HostContext host;

        /// <summary>
        /// Handlers receive the whole serialized collection, not the name that changed, so they
        /// cannot tell from the argument which entry was touched.
        /// </summary>
        public event Action<string>? Changed;

        /// <summary>
        /// Every other constructor ends here. The parent goes into p, which the Parent property
        /// hands back; host is kept for the lifetime of the collection.
        /// </summary>
        private PropertyCollection(ParentContext? parent, HostContext host)
        {
            p = parent;
            this.host = host;
        }

        /// <summary>
        /// A top-level collection: p stays null, so Parent returns null, while host drives
        /// conversion and nested mode.
        /// </summary>
        internal PropertyCollection(HostContext host)
            : this(null, host)
        {
            // nothing to do
        }

        /// <summary>
        /// Leaves host null as well as the parent. Only paths that never read host fit this
        /// instance, such as Items, Size, FindByName, or Lookup of a name that is already stored,
        /// which returns before IsNested is consulted.
        /// </summary>
        internal PropertyCollection()
            : this(null, null!)
        {
            // nothing to do
        }

        /// <summary>
        /// Takes host from parent.eu_, so this collection and its parent share one host and
        /// therefore one nested-mode flag and one conversion in Assign.
        /// </summary>
        internal PropertyCollection(ParentContext parent)
            : this(parent, parent.eu_)
        {
            // nothing to do
        }

        /// <summary>
        /// base.g() runs first in every case. Only non-empty text is then passed to host.n together
        /// with this collection, so null or empty text stops after the base call. Publish does not
        /// raise Changed itself; the Text setter raises it right afterwards.
        /// </summary>
        public void Publish(string? text)
        {
            base.g();

            // The null-forgiving operator below only silences the nullable warning; IsNullOrEmpty
            // has already excluded null here.
            if (!string.IsNullOrEmpty(text))
            {
                host.n(this, text!);
            }
        }

        /// <summary>
        /// Serializes the items into one string through formatter. Outside nested mode every item
        /// is written on its own. In nested mode, members that together form a complete, uniformly
        /// hidden group are collapsed into one group entry, placed where the first of them appears
        /// in Items. Example: with items A, B, C and groups G1 {A,B,C} and G2 {A,B}, all visible,
        /// one G1 entry is written. If only C is hidden, G1 is skipped, one G2 entry covers A and
        /// B, and C is written alone.
        /// </summary>
        public override void WriteTo(TextWriter writer, ITextFormatter formatter)
        {
            // Keys already written, alone or as part of a group. Both the outer loop and the
            // candidate snapshot consult it, so a member absorbed into a group entry is never
            // written a second time when the outer loop reaches it.
            List<string> visitedNames = new();
            // Entries in output order. A group entry lands at the position of the first member the
            // outer loop meets, and later members add nothing.
            List<string> result = new();
            // Items is enumerated lazily here, but nothing in the loop changes the container, so
            // the enumeration stays valid throughout.
            foreach (FormulaOperand namedCell in Items)
            {
                // The key is read once because it is checked before and after group processing,
                // which may mark it visited in between.
                string name = namedCell.Key;

                // In this branch visitedNames stays empty and group definitions are ignored
                // entirely, so duplicate keys are written as they are.
                if (!IsNested)
                {
                    // go straight through names
                    result.Add(Serializer.b(namedCell, formatter));
                }
                else
                {
                    // The item was claimed by a group that was written while handling an earlier
                    // item.
                    if (visitedNames.Contains(name))
                    {
                        continue;
                    }

                    // The group names Repository.gou.l returns for this key. Each one is tried
                    // below with its member list from k and its function from g. An empty list
                    // sends the item straight to individual output.
                    List<string> groups = Repository.gou.l(name).ToList();

                    // Only items not yet written are candidates for any group in this pass; the
                    // snapshot is taken once per outer item and then shrinks as groups claim
                    // members.
                    if (groups.Any())
                    {
                        // process a named cell group
                        List<FormulaOperand> namedCells = Items.Where(nc => !visitedNames.Contains(nc.Key)).ToList();
                        // Groups are tried from most to fewest members, so a larger group wins
                        // over a smaller one that shares members. With G1 {A,B,C} and G2 {A,B}, G1
                        // goes first; if it succeeds, G2 finds no candidates. Ties in length keep
                        // the order l returned, because OrderByDescending is stable.
                        foreach (string groupName in groups.OrderByDescending(g => Repository.gou.k(g).Length))
                        {
                            // g supplies the object that rebuilds the group's text from member
                            // operands; k supplies the member names it expects.
                            ArgumentFunction group = Repository.gou.g(groupName);
                            string[] memberNames = Repository.gou.k(groupName);
                            // Candidates are unclaimed items whose key appears in memberNames
                            // under ordinal comparison. Their order follows Items, not
                            // memberNames, and Evaluate receives them in that order.
                            var names = namedCells.Where(nc => StringHelper.b(memberNames, nc.Key, StringComparison.Ordinal)).ToArray();

                            // None of this group's members is left, for example G2 after G1 has
                            // claimed A and B.
                            if (!names.Any())
                            {
                                continue;
                            }

                            // A group is written only when its found members share one hidden
                            // state. If A and B are visible and C is hidden, G1 is skipped here,
                            // and the smaller G2 can still combine A and B.
                            int hiddenCount = names.Count(n => n.IsHidden);
                            if (hiddenCount != 0 && hiddenCount != names.Length)
                            {
                                // group partly hidden, skip
                                continue;
                            }

                            // Every listed member must be present and still unclaimed. If G1 lists
                            // three names but only two remain, the group is skipped and its items
                            // fall back to individual output.
                            if (memberNames.Length != names.Length)
                            {
                                // cell names in formula do not match names in the group, skip
                                continue;
                            }

                            // An empty evaluation result is treated like a failed match: the
                            // members stay unclaimed and are written one by one.
                            string transformedFormula = group.Evaluate(names);
                            if (string.IsNullOrEmpty(transformedFormula))
                            {
                                continue;
                            }

                            // The third argument is true only when every member is hidden, since
                            // groups with a mix of hidden and visible members were skipped above.
                            result.Add(FormatHelper.gwh.ao(groupName, transformedFormula, hiddenCount != 0));

                            // Claiming a member marks it written for the outer loop and removes it
                            // from namedCells. Without the removal, a later, smaller group in this
                            // same pass could combine a member that is already in the output.
                            foreach (FormulaOperand member in names)
                            {
                                visitedNames.Add(member.Key);
                                namedCells.Remove(member);
                            }
                        }
                    }

                    // The current item may have just been absorbed by one of its groups; writing
                    // it here as well would duplicate it.
                    if (visitedNames.Contains(name))
                    {
                        continue;
                    }

                    // Recording the key keeps groups tried for later items from picking this item
                    // up again, because their snapshot filters on visitedNames.
                    visitedNames.Add(name);
                    result.Add(Serializer.b(namedCell, formatter));
                }
            }

            // All entries are built before anything is written, and the formatter joins them in a
            // single Write call.
            writer.Write(formatter.JoinStrings(result));
        }

        /// <summary>
        /// Read and remove in one step. The value is captured first; for a group name in nested
        /// mode, that is the evaluated text of its members. Then the name and any group members are
        /// removed and Changed is raised. Changed fires even when nothing matched, in which case
        /// the result is an empty string.
        /// </summary>
        public string Find(string name)
        {
            string result = Lookup(name);
            RemoveName(name);
            RaiseChanged();
            return result;
        }

        /// <summary>
        /// Removes at most one stored item whose key matches name. In nested mode, when name is a
        /// group, it then repeats the removal for each member, recursing so that members which are
        /// groups themselves are expanded too.
        /// </summary>
        private void RemoveName(string name)
        {
            foreach (FormulaOperand named in Items)
            {
                // Keys are matched here with StringHelper.c, while FindByName uses StringHelper.d.
                // Changing one comparison does not change the other.
                if (StringHelper.c(named.Key, name))
                {
                    base.f(named);
                    // Stops right after the removal, so the loop never continues over the
                    // container it has just changed, and only the first match is removed.
                    break;
                }
            }

            // Plain names end here. A group name is still expanded when no item with that exact
            // key existed, so its members are removed regardless.
            if (!IsNested || !Repository.gou.i(name))
            {
                return;
            }

            // Member names come from Repository.gou.k, the same source Lookup and Resolve use, so
            // removal covers the items those methods would have read.
            string[] names = Repository.gou.k(name);
            foreach (string member in names)
            {
                RemoveName(member);
            }
        }

        /// <summary>
        /// Gets a value indicating whether a named cell is hidden.
        /// </summary>
        /// <param name="name">The name of the cell.</param>
        /// <returns>Value indicating whether the named cell is hidden.</returns>
        public string Resolve(string name)
        {
            // Reports the hidden state as a string: Defaults.a for hidden, an empty string
            // otherwise. A stored item marked hidden decides at once. A visible stored item falls
            // through to the group test when, in nested mode, its key is also a group name.
            FormulaOperand? item = FindByName(name);
            if (item != null && item.IsHidden)
            {
                return Defaults.a;
            }

            // Absent or visible plain names count as not hidden, as does everything outside nested
            // mode.
            if (!IsNested || !Repository.gou.i(name))
            {
                return string.Empty;
            }

            // A group counts as hidden only when none of its members is visible. IsNotHidden calls
            // back into Resolve, so nested groups are judged member by member. An absent member
            // resolves to empty and counts as visible. A group with no members counts as hidden,
            // because Any over an empty array is false.
            string[] names = Repository.gou.k(name);
            return !names.Any(IsNotHidden) ? Defaults.a : string.Empty;
        }


        /// <summary>
        /// A stored item's Value takes priority. Otherwise, in nested mode, a group name is
        /// answered by evaluating its function over its stored members in memberNames order. Hidden
        /// state is not consulted here, unlike WriteTo, and the collection is never changed by a
        /// lookup.
        /// </summary>
        public string Lookup(string name)
        {
            FormulaOperand? item = FindByName(name);
            if (item != null)
            {
                return item.Value;
            }

            // Outside nested mode, or for a name that is not a group, an unknown name yields an
            // empty string rather than null or an exception.
            if (!IsNested || !Repository.gou.i(name))
            {
                return string.Empty;
            }

            ArgumentFunction group = Repository.gou.g(name);
            var names = Repository.gou.k(name);
            List<FormulaOperand> namedCells = new();
            // Every member must be stored. A single missing one ends the lookup with an empty
            // string instead of evaluating the group with the members that are present.
            foreach (string member in names)
            {
                item = FindByName(member);
                if (item == null)
                {
                    return string.Empty;
                }

                namedCells.Add(item);
            }

            // Members are passed in memberNames order here, whereas WriteTo passes them in Items
            // order. The two calls can see different orders for the same group.
            return group.Evaluate(namedCells.ToArray());
        }

        /// <summary>
        /// Passes no hidden argument, so a successful set leaves the item visible even if it was
        /// hidden before. An empty value removes the name through Find.
        /// </summary>
        public void SetValue(string name, string value)
        {
            Assign(name, value);
        }

        /// <summary>
        /// Sets the hidden state of a named cell.
        /// </summary>
        /// <param name="name">The name of the cell.</param>
        /// <param name="value">The hidden setting.</param>
        public void SetHidden(string name, string value)
        {
            // Only an empty value, or one that StringHelper.d matches to Defaults.a, is accepted.
            // Any other value leaves every item untouched.
            if (!string.IsNullOrEmpty(value) && !StringHelper.d(value, Defaults.a))
            {
                // unknown value
                return;
            }

            // A non-empty value, which can only be the Defaults.a marker at this point, hides; an
            // empty or null value unhides.
            bool newValue = !string.IsNullOrEmpty(value);

            // In nested mode a group name applies the flag to its direct members only. Members
            // that are groups are not expanded further, and a stored item keyed by the group name
            // itself is left as it is.
            IEnumerable<string> names = !IsNested || !Repository.gou.i(name)
                ? new List<string> { name }
                : Repository.gou.k(name);

            // Names without a stored item are skipped silently, and Changed is not raised for any
            // of the changes.
            foreach (string member in names)
            {
                FormulaOperand? target = FindByName(member);
                if (target != null)
                {
                    target.IsHidden = newValue;
                }
            }
        }

        /// <summary>
        /// With a non-empty value, Assign validates hidden, converts value through host.f, binds it
        /// to an existing or new operand, stores the operand and raises Changed. Any failed step
        /// returns without storing anything or raising Changed. With an empty or null value, hidden
        /// is ignored and the name is removed through Find, which raises Changed even if nothing
        /// was stored.
        /// </summary>
        public void Assign(string name, string value, string? hidden = null)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // user visible name, validate
                if (hidden != null && !StringHelper.d(hidden, Defaults.a))
                {
                    // unknown value
                    return;
                }

                // host.f turns the value text into a definition. A null result means the text was
                // not accepted, and the call ends quietly.
                PropertyDefinition range = host.f(value);
                if (range == null)
                {
                    return;
                }

                // An existing item is rebound in place. A new one comes from FindOrCreate, which
                // in nested mode returns null for names Repository.gou.c does not know.
                FormulaOperand? nc = FindOrCreate(name);
                if (nc == null || !nc.TryBind(range))
                {
                    return;
                }

                // Validation above leaves hidden either null or a match for Defaults.a, so any
                // non-null value hides and null clears the flag, including on an item that was
                // already stored.
                nc.IsHidden = hidden != null;

                // AddItem replaces any item with the same key. Rebinding an existing operand
                // therefore removes it and adds it again through base.b. A group operand is not
                // stored itself; its members are stored instead.
                AddItem(nc);
                RaiseChanged();
            }
            else
            {
                // validated name
                Find(name);
            }
        }

        /// <summary>
        /// Returns a stored item first, then whatever Repository.gou.c yields for the name. Outside
        /// nested mode, a name c does not know gets a new TextOperand, so the result is never null
        /// there; in nested mode it can be null. A newly created object is not stored here; Assign
        /// stores it after binding succeeds.
        /// </summary>
        internal FormulaOperand? FindOrCreate(string name)
        {
            FormulaOperand? item = FindByName(name);
            if (item != null)
            {
                return item;
            }

            item = Repository.gou.c(name);
            if (item != null || IsNested)
            {
                return item;
            }

            return new TextOperand(name);
        }

        /// <summary>
        /// Returns the first match in Items order, or null. Every read path uses it, so when
        /// duplicate keys exist, only the first is ever read or hidden.
        /// </summary>
        internal FormulaOperand? FindByName(string name)
        {
            return Items.FirstOrDefault(nc => StringHelper.d(nc.Key, name));
        }

        /// <summary>
        /// ArgumentFunction operands are never stored themselves; AddGroup stores their members.
        /// Every other operand replaces the stored item with the same key.
        /// </summary>
        internal void AddItem(FormulaOperand item)
        {
            if (item is ArgumentFunction x)
            {
                AddGroup(x);
            }
            else
            {
                ReplaceItem(item);
            }
        }

        /// <summary>
        /// Every incoming item is considered. One whose key already exists replaces the stored item
        /// unless the stored one is hidden and the incoming one visible. Existing visible →
        /// replaced; both hidden → replaced; existing hidden and incoming visible → existing kept
        /// and incoming dropped. Items with no match are added.
        /// </summary>
        internal void ReplaceAll(IEnumerable<FormulaOperand> items)
        {
            MergeItems(items, new Predicate<FormulaOperand>(_ => false), new Func<FormulaOperand, FormulaOperand, bool>((existing, incoming) => !existing.IsHidden || incoming.IsHidden));
        }

        /// <summary>
        /// Non-public incoming items are never added. A matching stored item is replaced only when
        /// its NeedsRefresh is true; otherwise the stored item stays and the incoming one is
        /// dropped.
        /// </summary>
        internal void MergeAll(IEnumerable<FormulaOperand> items)
        {
            MergeItems(items, new Predicate<FormulaOperand>(p => !p.IsPublic), new Func<FormulaOperand, FormulaOperand, bool>((existing, incoming) => existing.NeedsRefresh));
        }

        /// <summary>
        /// For each incoming item, finds the first stored item with the same key. If shouldReplace
        /// is false, the stored item stays and the incoming one is dropped; if true, the stored
        /// item is removed and the incoming one queued. Additions wait until every incoming item is
        /// processed, so incoming items are matched only against what was stored, never against
        /// each other: two incoming items with one key are both added.
        /// </summary>
        private void MergeItems(IEnumerable<FormulaOperand> items, Predicate<FormulaOperand> skip, Func<FormulaOperand, FormulaOperand, bool> shouldReplace)
        {
            List<FormulaOperand> toAdd = new();

            foreach (FormulaOperand newCell in items)
            {
                // skip only keeps the item out of toAdd. The search below still runs, so a
                // matching stored item can still be removed when shouldReplace returns true.
                bool added = skip(newCell);
                foreach (FormulaOperand cell in Items)
                {
                    if (StringHelper.c(cell.Key, newCell.Key))
                    {
                        // The stored item is passed first and the incoming one second, matching
                        // the lambdas in ReplaceAll and MergeAll.
                        bool replace = shouldReplace(cell, newCell);
                        if (!replace)
                        {
                            added = true;
                            break;
                        }

                        // The removal happens during the scan, but the break right after it stops
                        // the scan before the changed container is read again.
                        base.f(cell);
                        break;
                    }
                }

                if (!added)
                {
                    toAdd.Add(newCell);
                }
            }

            // Queued items are added in their incoming order, each through base.b, after all
            // comparisons are done.
            foreach (FormulaOperand newCell in toAdd)
            {
                base.b(newCell);
            }
        }

        /// <summary>
        /// Removes the first stored item with the same key, compared with StringHelper.c, then adds
        /// item through base.b. With no match it is a plain add. Only one old item is removed, so
        /// any further duplicates stay.
        /// </summary>
        private void ReplaceItem(FormulaOperand item)
        {
            foreach (FormulaOperand named in Items)
            {
                if (!StringHelper.c(named.Key, item.Key))
                {
                    continue;
                }

                base.f(named);
                break;
            }

            base.b(item);
        }

        /// <summary>
        /// Members come from Repository.gou.h for the group's key, not from the group object.
        /// BindArguments receives the same member objects that are then stored one by one, each
        /// replacing a stored item with the same key.
        /// </summary>
        private void AddGroup(ArgumentFunction group)
        {
            FormulaOperand[] members = Repository.gou.h(group.Key);
            group.BindArguments(members);
            foreach (FormulaOperand member in members)
            {
                ReplaceItem(member);
            }
        }

        /// <summary>
        /// Text is serialized only when a handler is attached, because the null-conditional call
        /// skips evaluating its argument when Changed is null.
        /// </summary>
        private void RaiseChanged()
        {
            Changed?.Invoke(this.Text);
        }

        /// <summary>
        /// Items yields FormulaOperand. Interface covariance turns its enumerator into
        /// IEnumerator&lt;IEntry&gt;, so each entry is the stored object itself.
        /// </summary>
        public IEnumerator<IEntry> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Null for collections built without a parent, that is, through the host-only or
        /// parameterless constructor.
        /// </summary>
        public INode Parent
        {
            get
            {
                return p;
            }
        }

        /// <summary>
        /// Positions count only FormulaOperand items, in Items order. Indexing.b picks the element,
        /// and its Key is returned.
        /// </summary>
        public string this[int index]
        {
            get
            {
                return Indexing.b(Items, index).Key;
            }
        }

        /// <summary>
        /// Same as Lookup: a stored value, an evaluated group in nested mode, or an empty string
        /// for an unknown name.
        /// </summary>
        public string this[string name]
        {
            get
            {
                return Lookup(name);
            }
        }

        /// <summary>
        /// Counts by enumerating Items on each read, so the cost grows with the container, and
        /// objects in base.a that are not FormulaOperand are excluded.
        /// </summary>
        public int Size
        {
            get
            {
                return this.Items.Count();
            }
        }

        /// <summary>
        /// Recomputed from host on every access, not cached. It switches on group handling in
        /// WriteTo, RemoveName, Resolve, Lookup, SetHidden and FindOrCreate, and it needs a
        /// non-null host.
        /// </summary>
        public bool IsNested
        {
            get
            {
                return !host.et_.h;
            }
        }

        /// <summary>
        /// A lazy filter over base.a. Each enumeration reads base.a afresh, so a sequence obtained
        /// earlier reflects later additions and removals.
        /// </summary>
        public IEnumerable<FormulaOperand> Items
        {
            get
            {
                return base.a.OfType<FormulaOperand>();
            }
        }

        /// <summary>
        /// The getter serializes the whole collection through Serializer.a on every read; nothing
        /// is cached between reads.
        /// </summary>
        public string Text
        {
            get
            {
                return Serializer.a(this);
            }

            // Publishes first, then raises Changed unconditionally, so handlers see Text as it
            // stands after Publish, even when value was empty and only base.g() ran.
            set
            {
                this.Publish(value);
                this.RaiseChanged();
            }
        }

        /// <summary>
        /// The numbered properties below share this shape. Reading returns Lookup's result for one
        /// PropertyKeys field, or an empty string when nothing is stored. Writing goes through
        /// SetValue: an empty value removes the name, and a non-empty one must pass host.f and
        /// clears any hidden flag.
        /// </summary>
        public string Value001
        {
            get
            {
                return this.Lookup(PropertyKeys.a);
            }

            set
            {
                this.SetValue(PropertyKeys.a, value);
            }
        }

        public string Value002
        {
            get
            {
                return this.Lookup(PropertyKeys.b);
            }

            set
            {
                this.SetValue(PropertyKeys.b, value);
            }
        }

        /// <summary>
        /// Keys do not follow alphabetical order: this property reads PropertyKeys.d, while
        /// Value005 reads c. Check the key itself rather than a neighbour when adding or moving a
        /// property.
        /// </summary>
        public string Value003
        {
            get
            {
                return this.Lookup(PropertyKeys.d);
            }

            set
            {
                this.SetValue(PropertyKeys.d, value);
            }
        }

        public string Value004
        {
            get
            {
                return this.Lookup(PropertyKeys.e);
            }

            set
            {
                this.SetValue(PropertyKeys.e, value);
            }
        }

        public string Value005
        {
            get
            {
                return this.Lookup(PropertyKeys.c);
            }

            set
            {
                this.SetValue(PropertyKeys.c, value);
            }
        }

        /// <summary>
        /// Reading a property never changes the collection; only writing, or a call to Find,
        /// removes a name.
        /// </summary>
        public string Value006
        {
            get
            {
                return this.Lookup(PropertyKeys.f);
            }

            set
            {
                this.SetValue(PropertyKeys.f, value);
            }
        }

        public string Value007
        {
            get
            {
                return this.Lookup(PropertyKeys.g);
            }

            set
            {
                this.SetValue(PropertyKeys.g, value);
            }
        }

        public string Value008
        {
            get
            {
                return this.Lookup(PropertyKeys.h);
            }

            set
            {
                this.SetValue(PropertyKeys.h, value);
            }
        }

        public string Value009
        {
            get
            {
                return this.Lookup(PropertyKeys.i);
            }

            set
            {
                this.SetValue(PropertyKeys.i, value);
            }
        }

        public string Value010
        {
            get
            {
                return this.Lookup(PropertyKeys.j);
            }

            set
            {
                this.SetValue(PropertyKeys.j, value);
            }
        }

        public string Value011
        {
            get
            {
                return this.Lookup(PropertyKeys.k);
            }

            set
            {
                this.SetValue(PropertyKeys.k, value);
            }
        }

        public string Value012
        {
            get
            {
                return this.Lookup(PropertyKeys.l);
            }

            set
            {
                this.SetValue(PropertyKeys.l, value);
            }
        }

        public string Value013
        {
            get
            {
                return this.Lookup(PropertyKeys.m);
            }

            set
            {
                this.SetValue(PropertyKeys.m, value);
            }
        }

        public string Value014
        {
            get
            {
                return this.Lookup(PropertyKeys.n);
            }

            set
            {
                this.SetValue(PropertyKeys.n, value);
            }
        }

        /// <summary>
        /// Key aq sits between n and y in this sequence, so the property numbers cannot be derived
        /// from the key names.
        /// </summary>
        public string Value015
        {
            get
            {
                return this.Lookup(PropertyKeys.aq);
            }

            set
            {
                this.SetValue(PropertyKeys.aq, value);
            }
        }

        public string Value016
        {
            get
            {
                return this.Lookup(PropertyKeys.y);
            }

            set
            {
                this.SetValue(PropertyKeys.y, value);
            }
        }

        public string Value017
        {
            get
            {
                return this.Lookup(PropertyKeys.o);
            }

            set
            {
                this.SetValue(PropertyKeys.o, value);
            }
        }

        public string Value018
        {
            get
            {
                return this.Lookup(PropertyKeys.q);
            }

            set
            {
                this.SetValue(PropertyKeys.q, value);
            }
        }

        public string Value019
        {
            get
            {
                return this.Lookup(PropertyKeys.p);
            }

            set
            {
                this.SetValue(PropertyKeys.p, value);
            }
        }

        public string Value020
        {
            get
            {
                return this.Lookup(PropertyKeys.t);
            }

            set
            {
                this.SetValue(PropertyKeys.t, value);
            }
        }

        public string Value021
        {
            get
            {
                return this.Lookup(PropertyKeys.r);
            }

            set
            {
                this.SetValue(PropertyKeys.r, value);
            }
        }

        public string Value022
        {
            get
            {
                return this.Lookup(PropertyKeys.u);
            }

            set
            {
                this.SetValue(PropertyKeys.u, value);
            }
        }

        public string Value023
        {
            get
            {
                return this.Lookup(PropertyKeys.v);
            }

            set
            {
                this.SetValue(PropertyKeys.v, value);
            }
        }

        public string Value024
        {
            get
            {
                return this.Lookup(PropertyKeys.w);
            }

            set
            {
                this.SetValue(PropertyKeys.w, value);
            }
        }

        public string Value025
        {
            get
            {
                return this.Lookup(PropertyKeys.x);
            }

            set
            {
                this.SetValue(PropertyKeys.x, value);
            }
        }

        public string Value026
        {
            get
            {
                return this.Lookup(PropertyKeys.s);
            }

            set
            {
                this.SetValue(PropertyKeys.s, value);
            }
        }

        public string Value027
        {
            get
            {
                return this.Lookup(PropertyKeys.aa);
            }

            set
            {
                this.SetValue(PropertyKeys.aa, value);
            }
        }

        public string Value028
        {
            get
            {
                return this.Lookup(PropertyKeys.z);
            }

            set
            {
                this.SetValue(PropertyKeys.z, value);
            }
        }

        public string Value029
        {
            get
            {
                return this.Lookup(PropertyKeys.bp);
            }

            set
            {
                this.SetValue(PropertyKeys.bp, value);
            }
        }

        public string Value030
        {
            get
            {
                return this.Lookup(PropertyKeys.bo);
            }

            set
            {
                this.SetValue(PropertyKeys.bo, value);
            }
        }

        /// <summary>
        /// Every successful set raises Changed with the full serialized Text. Setting many
        /// properties in a row while a handler is attached therefore serializes the whole
        /// collection once per set.
        /// </summary>
        public string Value031
        {
            get
            {
                return this.Lookup(PropertyKeys.az);
            }

            set
            {
                this.SetValue(PropertyKeys.az, value);
            }
        }

        public string Value032
        {
            get
            {
                return this.Lookup(PropertyKeys.be);
            }

            set
            {
                this.SetValue(PropertyKeys.be, value);
            }
        }

        public string Value033
        {
            get
            {
                return this.Lookup(PropertyKeys.ai);
            }

            set
            {
                this.SetValue(PropertyKeys.ai, value);
            }
        }

        public string Value034
        {
            get
            {
                return this.Lookup(PropertyKeys.aj);
            }

            set
            {
                this.SetValue(PropertyKeys.aj, value);
            }
        }

        public string Value035
        {
            get
            {
                return this.Lookup(PropertyKeys.bi);
            }

            set
            {
                this.SetValue(PropertyKeys.bi, value);
            }
        }

        public string Value036
        {
            get
            {
                return this.Lookup(PropertyKeys.bm);
            }

            set
            {
                this.SetValue(PropertyKeys.bm, value);
            }
        }

        public string Value037
        {
            get
            {
                return this.Lookup(PropertyKeys.ad);
            }

            set
            {
                this.SetValue(PropertyKeys.ad, value);
            }
        }

        public string Value038
        {
            get
            {
                return this.Lookup(PropertyKeys.ab);
            }

            set
            {
                this.SetValue(PropertyKeys.ab, value);
            }
        }

        public string Value039
        {
            get
            {
                return this.Lookup(PropertyKeys.ar);
            }

            set
            {
                this.SetValue(PropertyKeys.ar, value);
            }
        }

        public string Value040
        {
            get
            {
                return this.Lookup(PropertyKeys.@as);
            }

            set
            {
                this.SetValue(PropertyKeys.@as, value);
            }
        }

        public string Value041
        {
            get
            {
                return this.Lookup(PropertyKeys.at);
            }

            set
            {
                this.SetValue(PropertyKeys.at, value);
            }
        }

        public string Value042
        {
            get
            {
                return this.Lookup(PropertyKeys.av);
            }

            set
            {
                this.SetValue(PropertyKeys.av, value);
            }
        }

        public string Value043
        {
            get
            {
                return this.Lookup(PropertyKeys.au);
            }

            set
            {
                this.SetValue(PropertyKeys.au, value);
            }
        }

        public string Value044
        {
            get
            {
                return this.Lookup(PropertyKeys.aw);
            }

            set
            {
                this.SetValue(PropertyKeys.aw, value);
            }
        }

        public string Value045
        {
            get
            {
                return this.Lookup(PropertyKeys.ba);
            }

            set
            {
                this.SetValue(PropertyKeys.ba, value);
            }
        }

        public string Value046
        {
            get
            {
                return this.Lookup(PropertyKeys.bc);
            }

            set
            {
                this.SetValue(PropertyKeys.bc, value);
            }
        }

        public string Value047
        {
            get
            {
                return this.Lookup(PropertyKeys.bg);
            }

            set
            {
                this.SetValue(PropertyKeys.bg, value);
            }
        }

        public string Value048
        {
            get
            {
                return this.Lookup(PropertyKeys.bk);
            }

            set
            {
                this.SetValue(PropertyKeys.bk, value);
            }
        }

        public string Value049
        {
            get
            {
                return this.Lookup(PropertyKeys.af);
            }

            set
            {
                this.SetValue(PropertyKeys.af, value);
            }
        }

        /// <summary>
        /// If a key here named a group in nested mode, the getter would return the evaluated group
        /// text, and a set would store the group's members through AddItem rather than a single
        /// item.
        /// </summary>
        public string Value050
        {
            get
            {
                return this.Lookup(PropertyKeys.ay);
            }

            set
            {
                this.SetValue(PropertyKeys.ay, value);
            }
        }

        public string Value051
        {
            get
            {
                return this.Lookup(PropertyKeys.bd);
            }

            set
            {
                this.SetValue(PropertyKeys.bd, value);
            }
        }

        public string Value052
        {
            get
            {
                return this.Lookup(PropertyKeys.bh);
            }

            set
            {
                this.SetValue(PropertyKeys.bh, value);
            }
        }

        public string Value053
        {
            get
            {
                return this.Lookup(PropertyKeys.bl);
            }

            set
            {
                this.SetValue(PropertyKeys.bl, value);
            }
        }

        public string Value054
        {
            get
            {
                return this.Lookup(PropertyKeys.ac);
            }

            set
            {
                this.SetValue(PropertyKeys.ac, value);
            }
        }

        public string Value055
        {
            get
            {
                return this.Lookup(PropertyKeys.ae);
            }

            set
            {
                this.SetValue(PropertyKeys.ae, value);
            }
        }

        public string Value056
        {
            get
            {
                return this.Lookup(PropertyKeys.ax);
            }

            set
            {
                this.SetValue(PropertyKeys.ax, value);
            }
        }

        public string Value057
        {
            get
            {
                return this.Lookup(PropertyKeys.bb);
            }

            set
            {
                this.SetValue(PropertyKeys.bb, value);
            }
        }

        public string Value058
        {
            get
            {
                return this.Lookup(PropertyKeys.ag);
            }

            set
            {
                this.SetValue(PropertyKeys.ag, value);
            }
        }

        public string Value059
        {
            get
            {
                return this.Lookup(PropertyKeys.ah);
            }

            set
            {
                this.SetValue(PropertyKeys.ah, value);
            }
        }

        public string Value060
        {
            get
            {
                return this.Lookup(PropertyKeys.bf);
            }

            set
            {
                this.SetValue(PropertyKeys.bf, value);
            }
        }

        public string Value061
        {
            get
            {
                return this.Lookup(PropertyKeys.bj);
            }

            set
            {
                this.SetValue(PropertyKeys.bj, value);
            }
        }

        public string Value062
        {
            get
            {
                return this.Lookup(PropertyKeys.bn);
            }

            set
            {
                this.SetValue(PropertyKeys.bn, value);
            }
        }

        public string Value063
        {
            get
            {
                return this.Lookup(PropertyKeys.ak);
            }

            set
            {
                this.SetValue(PropertyKeys.ak, value);
            }
        }

        public string Value064
        {
            get
            {
                return this.Lookup(PropertyKeys.al);
            }

            set
            {
                this.SetValue(PropertyKeys.al, value);
            }
        }

        public string Value065
        {
            get
            {
                return this.Lookup(PropertyKeys.an);
            }

            set
            {
                this.SetValue(PropertyKeys.an, value);
            }
        }

        public string Value066
        {
            get
            {
                return this.Lookup(PropertyKeys.ao);
            }

            set
            {
                this.SetValue(PropertyKeys.ao, value);
            }
        }

        public string Value067
        {
            get
            {
                return this.Lookup(PropertyKeys.ap);
            }

            set
            {
                this.SetValue(PropertyKeys.ap, value);
            }
        }

        public string Value068
        {
            get
            {
                return this.Lookup(PropertyKeys.ca);
            }

            set
            {
                this.SetValue(PropertyKeys.ca, value);
            }
        }

        public string Value069
        {
            get
            {
                return this.Lookup(PropertyKeys.cb);
            }

            set
            {
                this.SetValue(PropertyKeys.cb, value);
            }
        }

        public string Value070
        {
            get
            {
                return this.Lookup(PropertyKeys.cc);
            }

            set
            {
                this.SetValue(PropertyKeys.cc, value);
            }
        }

        public string Value071
        {
            get
            {
                return this.Lookup(PropertyKeys.cg);
            }

            set
            {
                this.SetValue(PropertyKeys.cg, value);
            }
        }

        public string Value072
        {
            get
            {
                return this.Lookup(PropertyKeys.cd);
            }

            set
            {
                this.SetValue(PropertyKeys.cd, value);
            }
        }

        public string Value073
        {
            get
            {
                return this.Lookup(PropertyKeys.ch);
            }

            set
            {
                this.SetValue(PropertyKeys.ch, value);
            }
        }

        public string Value074
        {
            get
            {
                return this.Lookup(PropertyKeys.cf);
            }

            set
            {
                this.SetValue(PropertyKeys.cf, value);
            }
        }

        public string Value075
        {
            get
            {
                return this.Lookup(PropertyKeys.ci);
            }

            set
            {
                this.SetValue(PropertyKeys.ci, value);
            }
        }

        public string Value076
        {
            get
            {
                return this.Lookup(PropertyKeys.ce);
            }

            set
            {
                this.SetValue(PropertyKeys.ce, value);
            }
        }

        public string Value077
        {
            get
            {
                return this.Lookup(PropertyKeys.cj);
            }

            set
            {
                this.SetValue(PropertyKeys.cj, value);
            }
        }

        public string Value078
        {
            get
            {
                return this.Lookup(PropertyKeys.ck);
            }

            set
            {
                this.SetValue(PropertyKeys.ck, value);
            }
        }

        public string Value079
        {
            get
            {
                return this.Lookup(PropertyKeys.br);
            }

            set
            {
                this.SetValue(PropertyKeys.br, value);
            }
        }

        public string Value080
        {
            get
            {
                return this.Lookup(PropertyKeys.bs);
            }

            set
            {
                this.SetValue(PropertyKeys.bs, value);
            }
        }

        public string Value081
        {
            get
            {
                return this.Lookup(PropertyKeys.bt);
            }

            set
            {
                this.SetValue(PropertyKeys.bt, value);
            }
        }

        public string Value082
        {
            get
            {
                return this.Lookup(PropertyKeys.bu);
            }

            set
            {
                this.SetValue(PropertyKeys.bu, value);
            }
        }

        public string Value083
        {
            get
            {
                return this.Lookup(PropertyKeys.bv);
            }

            set
            {
                this.SetValue(PropertyKeys.bv, value);
            }
        }

        public string Value084
        {
            get
            {
                return this.Lookup(PropertyKeys.bw);
            }

            set
            {
                this.SetValue(PropertyKeys.bw, value);
            }
        }

        public string Value085
        {
            get
            {
                return this.Lookup(PropertyKeys.bx);
            }

            set
            {
                this.SetValue(PropertyKeys.bx, value);
            }
        }

        public string Value086
        {
            get
            {
                return this.Lookup(PropertyKeys.bq);
            }

            set
            {
                this.SetValue(PropertyKeys.bq, value);
            }
        }

        public string Value087
        {
            get
            {
                return this.Lookup(PropertyKeys.by);
            }

            set
            {
                this.SetValue(PropertyKeys.by, value);
            }
        }

        public string Value088
        {
            get
            {
                return this.Lookup(PropertyKeys.bz);
            }

            set
            {
                this.SetValue(PropertyKeys.bz, value);
            }
        }

        public string Value089
        {
            get
            {
                return this.Lookup(PropertyKeys.cl);
            }

            set
            {
                this.SetValue(PropertyKeys.cl, value);
            }
        }

        public string Value090
        {
            get
            {
                return this.Lookup(PropertyKeys.cm);
            }

            set
            {
                this.SetValue(PropertyKeys.cm, value);
            }
        }

        public string Value091
        {
            get
            {
                return this.Lookup(PropertyKeys.cn);
            }

            set
            {
                this.SetValue(PropertyKeys.cn, value);
            }
        }

        /// <summary>
        /// Key df appears here between cn and co, while dq, which follows de, shows up only at
        /// Value110.
        /// </summary>
        public string Value092
        {
            get
            {
                return this.Lookup(PropertyKeys.df);
            }

            set
            {
                this.SetValue(PropertyKeys.df, value);
            }
        }

        public string Value093
        {
            get
            {
                return this.Lookup(PropertyKeys.co);
            }

            set
            {
                this.SetValue(PropertyKeys.co, value);
            }
        }

        public string Value094
        {
            get
            {
                return this.Lookup(PropertyKeys.cp);
            }

            set
            {
                this.SetValue(PropertyKeys.cp, value);
            }
        }

        public string Value095
        {
            get
            {
                return this.Lookup(PropertyKeys.cq);
            }

            set
            {
                this.SetValue(PropertyKeys.cq, value);
            }
        }

        public string Value096
        {
            get
            {
                return this.Lookup(PropertyKeys.cr);
            }

            set
            {
                this.SetValue(PropertyKeys.cr, value);
            }
        }

        public string Value097
        {
            get
            {
                return this.Lookup(PropertyKeys.cs);
            }

            set
            {
                this.SetValue(PropertyKeys.cs, value);
            }
        }

        public string Value098
        {
            get
            {
                return this.Lookup(PropertyKeys.ct);
            }

            set
            {
                this.SetValue(PropertyKeys.ct, value);
            }
        }

        public string Value099
        {
            get
            {
                return this.Lookup(PropertyKeys.cu);
            }

            set
            {
                this.SetValue(PropertyKeys.cu, value);
            }
        }

        public string Value100
        {
            get
            {
                return this.Lookup(PropertyKeys.cv);
            }

            set
            {
                this.SetValue(PropertyKeys.cv, value);
            }
        }

        public string Value101
        {
            get
            {
                return this.Lookup(PropertyKeys.cw);
            }

            set
            {
                this.SetValue(PropertyKeys.cw, value);
            }
        }

        public string Value102
        {
            get
            {
                return this.Lookup(PropertyKeys.cx);
            }

            set
            {
                this.SetValue(PropertyKeys.cx, value);
            }
        }

        public string Value103
        {
            get
            {
                return this.Lookup(PropertyKeys.cy);
            }

            set
            {
                this.SetValue(PropertyKeys.cy, value);
            }
        }

        public string Value104
        {
            get
            {
                return this.Lookup(PropertyKeys.cz);
            }

            set
            {
                this.SetValue(PropertyKeys.cz, value);
            }
        }

        public string Value105
        {
            get
            {
                return this.Lookup(PropertyKeys.da);
            }

            set
            {
                this.SetValue(PropertyKeys.da, value);
            }
        }

        public string Value106
        {
            get
            {
                return this.Lookup(PropertyKeys.db);
            }

            set
            {
                this.SetValue(PropertyKeys.db, value);
            }
        }

        public string Value107
        {
            get
            {
                return this.Lookup(PropertyKeys.dc);
            }

            set
            {
                this.SetValue(PropertyKeys.dc, value);
            }
        }

        public string Value108
        {
            get
            {
                return this.Lookup(PropertyKeys.dd);
            }

            set
            {
                this.SetValue(PropertyKeys.dd, value);
            }
        }

        public string Value109
        {
            get
            {
                return this.Lookup(PropertyKeys.de);
            }

            set
            {
                this.SetValue(PropertyKeys.de, value);
            }
        }

        /// <summary>
        /// Key dq is placed ahead of dg through dp, so the keys in this stretch are not in
        /// alphabetical order.
        /// </summary>
        public string Value110
        {
            get
            {
                return this.Lookup(PropertyKeys.dq);
            }

            set
            {
                this.SetValue(PropertyKeys.dq, value);
            }
        }

        public string Value111
        {
            get
            {
                return this.Lookup(PropertyKeys.dg);
            }

            set
            {
                this.SetValue(PropertyKeys.dg, value);
            }
        }

        public string Value112
        {
            get
            {
                return this.Lookup(PropertyKeys.dh);
            }

            set
            {
                this.SetValue(PropertyKeys.dh, value);
            }
        }

        public string Value113
        {
            get
            {
                return this.Lookup(PropertyKeys.di);
            }

            set
            {
                this.SetValue(PropertyKeys.di, value);
            }
        }

        public string Value114
        {
            get
            {
                return this.Lookup(PropertyKeys.dj);
            }

            set
            {
                this.SetValue(PropertyKeys.dj, value);
            }
        }

        public string Value115
        {
            get
            {
                return this.Lookup(PropertyKeys.dk);
            }

            set
            {
                this.SetValue(PropertyKeys.dk, value);
            }
        }

        public string Value116
        {
            get
            {
                return this.Lookup(PropertyKeys.dm);
            }

            set
            {
                this.SetValue(PropertyKeys.dm, value);
            }
        }

        public string Value117
        {
            get
            {
                return this.Lookup(PropertyKeys.dl);
            }

            set
            {
                this.SetValue(PropertyKeys.dl, value);
            }
        }

        public string Value118
        {
            get
            {
                return this.Lookup(PropertyKeys.dn);
            }

            set
            {
                this.SetValue(PropertyKeys.dn, value);
            }
        }

        public string Value119
        {
            get
            {
                return this.Lookup(PropertyKeys.dp);
            }

            set
            {
                this.SetValue(PropertyKeys.dp, value);
            }
        }

        public string Value120
        {
            get
            {
                return this.Lookup(PropertyKeys.dr);
            }

            set
            {
                this.SetValue(PropertyKeys.dr, value);
            }
        }

        public string Value121
        {
            get
            {
                return this.Lookup(PropertyKeys.ds);
            }

            set
            {
                this.SetValue(PropertyKeys.ds, value);
            }
        }

        public string Value122
        {
            get
            {
                return this.Lookup(PropertyKeys.dt);
            }

            set
            {
                this.SetValue(PropertyKeys.dt, value);
            }
        }

        public string Value123
        {
            get
            {
                return this.Lookup(PropertyKeys.du);
            }

            set
            {
                this.SetValue(PropertyKeys.du, value);
            }
        }

        public string Value124
        {
            get
            {
                return this.Lookup(PropertyKeys.dv);
            }

            set
            {
                this.SetValue(PropertyKeys.dv, value);
            }
        }

        public string Value125
        {
            get
            {
                return this.Lookup(PropertyKeys.dw);
            }

            set
            {
                this.SetValue(PropertyKeys.dw, value);
            }
        }

        public string Value126
        {
            get
            {
                return this.Lookup(PropertyKeys.dx);
            }

            set
            {
                this.SetValue(PropertyKeys.dx, value);
            }
        }

        /// <summary>
        /// Keys ea, dz and dy appear here in reverse order, another point where the property
        /// numbering and the key names diverge.
        /// </summary>
        public string Value127
        {
            get
            {
                return this.Lookup(PropertyKeys.ea);
            }

            set
            {
                this.SetValue(PropertyKeys.ea, value);
            }
        }

        public string Value128
        {
            get
            {
                return this.Lookup(PropertyKeys.dz);
            }

            set
            {
                this.SetValue(PropertyKeys.dz, value);
            }
        }

        public string Value129
        {
            get
            {
                return this.Lookup(PropertyKeys.dy);
            }

            set
            {
                this.SetValue(PropertyKeys.dy, value);
            }
        }

        public string Value130
        {
            get
            {
                return this.Lookup(PropertyKeys.eb);
            }

            set
            {
                this.SetValue(PropertyKeys.eb, value);
            }
        }

        public string Value131
        {
            get
            {
                return this.Lookup(PropertyKeys.ec);
            }

            set
            {
                this.SetValue(PropertyKeys.ec, value);
            }
        }

        public string Value132
        {
            get
            {
                return this.Lookup(PropertyKeys.ed);
            }

            set
            {
                this.SetValue(PropertyKeys.ed, value);
            }
        }

        public string Value133
        {
            get
            {
                return this.Lookup(PropertyKeys.eh);
            }

            set
            {
                this.SetValue(PropertyKeys.eh, value);
            }
        }

        public string Value134
        {
            get
            {
                return this.Lookup(PropertyKeys.ee);
            }

            set
            {
                this.SetValue(PropertyKeys.ee, value);
            }
        }

        public string Value135
        {
            get
            {
                return this.Lookup(PropertyKeys.ef);
            }

            set
            {
                this.SetValue(PropertyKeys.ef, value);
            }
        }

        public string Value136
        {
            get
            {
                return this.Lookup(PropertyKeys.eg);
            }

            set
            {
                this.SetValue(PropertyKeys.eg, value);
            }
        }

        public string Value137
        {
            get
            {
                return this.Lookup(PropertyKeys.em);
            }

            set
            {
                this.SetValue(PropertyKeys.em, value);
            }
        }

        public string Value138
        {
            get
            {
                return this.Lookup(PropertyKeys.el);
            }

            set
            {
                this.SetValue(PropertyKeys.el, value);
            }
        }

        public string Value139
        {
            get
            {
                return this.Lookup(PropertyKeys.ej);
            }

            set
            {
                this.SetValue(PropertyKeys.ej, value);
            }
        }

        public string Value140
        {
            get
            {
                return this.Lookup(PropertyKeys.ei);
            }

            set
            {
                this.SetValue(PropertyKeys.ei, value);
            }
        }

        public string Value141
        {
            get
            {
                return this.Lookup(PropertyKeys.ek);
            }

            set
            {
                this.SetValue(PropertyKeys.ek, value);
            }
        }

        public string Value142
        {
            get
            {
                return this.Lookup(PropertyKeys.en);
            }

            set
            {
                this.SetValue(PropertyKeys.en, value);
            }
        }

        public string Value143
        {
            get
            {
                return this.Lookup(PropertyKeys.eo);
            }

            set
            {
                this.SetValue(PropertyKeys.eo, value);
            }
        }

        public string Value144
        {
            get
            {
                return this.Lookup(PropertyKeys.ep);
            }

            set
            {
                this.SetValue(PropertyKeys.ep, value);
            }
        }

        public string Value145
        {
            get
            {
                return this.Lookup(PropertyKeys.eq);
            }

            set
            {
                this.SetValue(PropertyKeys.eq, value);
            }
        }

        public string Value146
        {
            get
            {
                return this.Lookup(PropertyKeys.er);
            }

            set
            {
                this.SetValue(PropertyKeys.er, value);
            }
        }

        public string Value147
        {
            get
            {
                return this.Lookup(PropertyKeys.es);
            }

            set
            {
                this.SetValue(PropertyKeys.es, value);
            }
        }

        public string Value148
        {
            get
            {
                return this.Lookup(PropertyKeys.et);
            }

            set
            {
                this.SetValue(PropertyKeys.et, value);
            }
        }

        public string Value149
        {
            get
            {
                return this.Lookup(PropertyKeys.eu);
            }

            set
            {
                this.SetValue(PropertyKeys.eu, value);
            }
        }

        public string Value150
        {
            get
            {
                return this.Lookup(PropertyKeys.ev);
            }

            set
            {
                this.SetValue(PropertyKeys.ev, value);
            }
        }

        public string Value151
        {
            get
            {
                return this.Lookup(PropertyKeys.ew);
            }

            set
            {
                this.SetValue(PropertyKeys.ew, value);
            }
        }

        public string Value152
        {
            get
            {
                return this.Lookup(PropertyKeys.ex);
            }

            set
            {
                this.SetValue(PropertyKeys.ex, value);
            }
        }

        public string Value153
        {
            get
            {
                return this.Lookup(PropertyKeys.ey);
            }

            set
            {
                this.SetValue(PropertyKeys.ey, value);
            }
        }

        public string Value154
        {
            get
            {
                return this.Lookup(PropertyKeys.fc);
            }

            set
            {
                this.SetValue(PropertyKeys.fc, value);
            }
        }

        public string Value155
        {
            get
            {
                return this.Lookup(PropertyKeys.ez);
            }

            set
            {
                this.SetValue(PropertyKeys.ez, value);
            }
        }

        public string Value156
        {
            get
            {
                return this.Lookup(PropertyKeys.fa);
            }

            set
            {
                this.SetValue(PropertyKeys.fa, value);
            }
        }

        public string Value157
        {
            get
            {
                return this.Lookup(PropertyKeys.fb);
            }

            set
            {
                this.SetValue(PropertyKeys.fb, value);
            }
        }

        public string Value158
        {
            get
            {
                return this.Lookup(PropertyKeys.fd);
            }

            set
            {
                this.SetValue(PropertyKeys.fd, value);
            }
        }

        public string Value159
        {
            get
            {
                return this.Lookup(PropertyKeys.fe);
            }

            set
            {
                this.SetValue(PropertyKeys.fe, value);
            }
        }

        public string Value160
        {
            get
            {
                return this.Lookup(PropertyKeys.ff);
            }

            set
            {
                this.SetValue(PropertyKeys.ff, value);
            }
        }

        /// <summary>
        /// Key hx appears here, far from the h keys near the end. It is read and written through
        /// the same Lookup and SetValue path as every other property.
        /// </summary>
        public string Value161
        {
            get
            {
                return this.Lookup(PropertyKeys.hx);
            }

            set
            {
                this.SetValue(PropertyKeys.hx, value);
            }
        }

        public string Value162
        {
            get
            {
                return this.Lookup(PropertyKeys.fl);
            }

            set
            {
                this.SetValue(PropertyKeys.fl, value);
            }
        }

        public string Value163
        {
            get
            {
                return this.Lookup(PropertyKeys.fk);
            }

            set
            {
                this.SetValue(PropertyKeys.fk, value);
            }
        }

        public string Value164
        {
            get
            {
                return this.Lookup(PropertyKeys.fj);
            }

            set
            {
                this.SetValue(PropertyKeys.fj, value);
            }
        }

        public string Value165
        {
            get
            {
                return this.Lookup(PropertyKeys.fi);
            }

            set
            {
                this.SetValue(PropertyKeys.fi, value);
            }
        }

        public string Value166
        {
            get
            {
                return this.Lookup(PropertyKeys.fh);
            }

            set
            {
                this.SetValue(PropertyKeys.fh, value);
            }
        }

        public string Value167
        {
            get
            {
                return this.Lookup(PropertyKeys.fm);
            }

            set
            {
                this.SetValue(PropertyKeys.fm, value);
            }
        }

        public string Value168
        {
            get
            {
                return this.Lookup(PropertyKeys.fn);
            }

            set
            {
                this.SetValue(PropertyKeys.fn, value);
            }
        }

        public string Value169
        {
            get
            {
                return this.Lookup(PropertyKeys.fo);
            }

            set
            {
                this.SetValue(PropertyKeys.fo, value);
            }
        }

        public string Value170
        {
            get
            {
                return this.Lookup(PropertyKeys.fp);
            }

            set
            {
                this.SetValue(PropertyKeys.fp, value);
            }
        }

        public string Value171
        {
            get
            {
                return this.Lookup(PropertyKeys.fq);
            }

            set
            {
                this.SetValue(PropertyKeys.fq, value);
            }
        }

        public string Value172
        {
            get
            {
                return this.Lookup(PropertyKeys.fr);
            }

            set
            {
                this.SetValue(PropertyKeys.fr, value);
            }
        }

        public string Value173
        {
            get
            {
                return this.Lookup(PropertyKeys.fs);
            }

            set
            {
                this.SetValue(PropertyKeys.fs, value);
            }
        }

        public string Value174
        {
            get
            {
                return this.Lookup(PropertyKeys.fu);
            }

            set
            {
                this.SetValue(PropertyKeys.fu, value);
            }
        }

        public string Value175
        {
            get
            {
                return this.Lookup(PropertyKeys.ft);
            }

            set
            {
                this.SetValue(PropertyKeys.ft, value);
            }
        }

        public string Value176
        {
            get
            {
                return this.Lookup(PropertyKeys.fv);
            }

            set
            {
                this.SetValue(PropertyKeys.fv, value);
            }
        }

        public string Value177
        {
            get
            {
                return this.Lookup(PropertyKeys.fw);
            }

            set
            {
                this.SetValue(PropertyKeys.fw, value);
            }
        }

        public string Value178
        {
            get
            {
                return this.Lookup(PropertyKeys.fx);
            }

            set
            {
                this.SetValue(PropertyKeys.fx, value);
            }
        }

        public string Value179
        {
            get
            {
                return this.Lookup(PropertyKeys.fy);
            }

            set
            {
                this.SetValue(PropertyKeys.fy, value);
            }
        }

        public string Value180
        {
            get
            {
                return this.Lookup(PropertyKeys.fz);
            }

            set
            {
                this.SetValue(PropertyKeys.fz, value);
            }
        }

        public string Value181
        {
            get
            {
                return this.Lookup(PropertyKeys.ga);
            }

            set
            {
                this.SetValue(PropertyKeys.ga, value);
            }
        }

        public string Value182
        {
            get
            {
                return this.Lookup(PropertyKeys.gb);
            }

            set
            {
                this.SetValue(PropertyKeys.gb, value);
            }
        }

        public string Value183
        {
            get
            {
                return this.Lookup(PropertyKeys.gc);
            }

            set
            {
                this.SetValue(PropertyKeys.gc, value);
            }
        }

        public string Value184
        {
            get
            {
                return this.Lookup(PropertyKeys.gd);
            }

            set
            {
                this.SetValue(PropertyKeys.gd, value);
            }
        }

        public string Value185
        {
            get
            {
                return this.Lookup(PropertyKeys.ge);
            }

            set
            {
                this.SetValue(PropertyKeys.ge, value);
            }
        }

        public string Value186
        {
            get
            {
                return this.Lookup(PropertyKeys.gf);
            }

            set
            {
                this.SetValue(PropertyKeys.gf, value);
            }
        }

        public string Value187
        {
            get
            {
                return this.Lookup(PropertyKeys.gg);
            }

            set
            {
                this.SetValue(PropertyKeys.gg, value);
            }
        }

        public string Value188
        {
            get
            {
                return this.Lookup(PropertyKeys.gh);
            }

            set
            {
                this.SetValue(PropertyKeys.gh, value);
            }
        }

        public string Value189
        {
            get
            {
                return this.Lookup(PropertyKeys.gi);
            }

            set
            {
                this.SetValue(PropertyKeys.gi, value);
            }
        }

        public string Value190
        {
            get
            {
                return this.Lookup(PropertyKeys.gj);
            }

            set
            {
                this.SetValue(PropertyKeys.gj, value);
            }
        }

        public string Value191
        {
            get
            {
                return this.Lookup(PropertyKeys.gk);
            }

            set
            {
                this.SetValue(PropertyKeys.gk, value);
            }
        }

        public string Value192
        {
            get
            {
                return this.Lookup(PropertyKeys.gl);
            }

            set
            {
                this.SetValue(PropertyKeys.gl, value);
            }
        }

        public string Value193
        {
            get
            {
                return this.Lookup(PropertyKeys.gm);
            }

            set
            {
                this.SetValue(PropertyKeys.gm, value);
            }
        }

        public string Value194
        {
            get
            {
                return this.Lookup(PropertyKeys.gn);
            }

            set
            {
                this.SetValue(PropertyKeys.gn, value);
            }
        }

        public string Value195
        {
            get
            {
                return this.Lookup(PropertyKeys.go);
            }

            set
            {
                this.SetValue(PropertyKeys.go, value);
            }
        }

        public string Value196
        {
            get
            {
                return this.Lookup(PropertyKeys.gp);
            }

            set
            {
                this.SetValue(PropertyKeys.gp, value);
            }
        }

        public string Value197
        {
            get
            {
                return this.Lookup(PropertyKeys.gq);
            }

            set
            {
                this.SetValue(PropertyKeys.gq, value);
            }
        }

        public string Value198
        {
            get
            {
                return this.Lookup(PropertyKeys.gr);
            }

            set
            {
                this.SetValue(PropertyKeys.gr, value);
            }
        }

        public string Value199
        {
            get
            {
                return this.Lookup(PropertyKeys.gs);
            }

            set
            {
                this.SetValue(PropertyKeys.gs, value);
            }
        }

        public string Value200
        {
            get
            {
                return this.Lookup(PropertyKeys.gt);
            }

            set
            {
                this.SetValue(PropertyKeys.gt, value);
            }
        }

        public string Value201
        {
            get
            {
                return this.Lookup(PropertyKeys.gu);
            }

            set
            {
                this.SetValue(PropertyKeys.gu, value);
            }
        }

        public string Value202
        {
            get
            {
                return this.Lookup(PropertyKeys.gv);
            }

            set
            {
                this.SetValue(PropertyKeys.gv, value);
            }
        }

        /// <summary>
        /// The sequence goes from gv straight to gz, and gw through gy are not read by any property
        /// in this class.
        /// </summary>
        public string Value203
        {
            get
            {
                return this.Lookup(PropertyKeys.gz);
            }

            set
            {
                this.SetValue(PropertyKeys.gz, value);
            }
        }

        public string Value204
        {
            get
            {
                return this.Lookup(PropertyKeys.ha);
            }

            set
            {
                this.SetValue(PropertyKeys.ha, value);
            }
        }

        public string Value205
        {
            get
            {
                return this.Lookup(PropertyKeys.hb);
            }

            set
            {
                this.SetValue(PropertyKeys.hb, value);
            }
        }

        public string Value206
        {
            get
            {
                return this.Lookup(PropertyKeys.hc);
            }

            set
            {
                this.SetValue(PropertyKeys.hc, value);
            }
        }

        public string Value207
        {
            get
            {
                return this.Lookup(PropertyKeys.hd);
            }

            set
            {
                this.SetValue(PropertyKeys.hd, value);
            }
        }

        public string Value208
        {
            get
            {
                return this.Lookup(PropertyKeys.he);
            }

            set
            {
                this.SetValue(PropertyKeys.he, value);
            }
        }

        public string Value209
        {
            get
            {
                return this.Lookup(PropertyKeys.hf);
            }

            set
            {
                this.SetValue(PropertyKeys.hf, value);
            }
        }

        /// <summary>
        /// Key ho sits before hg through hn; as elsewhere, only the field named in the getter and
        /// setter matters.
        /// </summary>
        public string Value210
        {
            get
            {
                return this.Lookup(PropertyKeys.ho);
            }

            set
            {
                this.SetValue(PropertyKeys.ho, value);
            }
        }

        public string Value211
        {
            get
            {
                return this.Lookup(PropertyKeys.hg);
            }

            set
            {
                this.SetValue(PropertyKeys.hg, value);
            }
        }

        public string Value212
        {
            get
            {
                return this.Lookup(PropertyKeys.hh);
            }

            set
            {
                this.SetValue(PropertyKeys.hh, value);
            }
        }

        public string Value213
        {
            get
            {
                return this.Lookup(PropertyKeys.hi);
            }

            set
            {
                this.SetValue(PropertyKeys.hi, value);
            }
        }

        public string Value214
        {
            get
            {
                return this.Lookup(PropertyKeys.hj);
            }

            set
            {
                this.SetValue(PropertyKeys.hj, value);
            }
        }

        public string Value215
        {
            get
            {
                return this.Lookup(PropertyKeys.hk);
            }

            set
            {
                this.SetValue(PropertyKeys.hk, value);
            }
        }

        public string Value216
        {
            get
            {
                return this.Lookup(PropertyKeys.hl);
            }

            set
            {
                this.SetValue(PropertyKeys.hl, value);
            }
        }

        public string Value217
        {
            get
            {
                return this.Lookup(PropertyKeys.hn);
            }

            set
            {
                this.SetValue(PropertyKeys.hn, value);
            }
        }

        public string Value218
        {
            get
            {
                return this.Lookup(PropertyKeys.hm);
            }

            set
            {
                this.SetValue(PropertyKeys.hm, value);
            }
        }

        public string Value219
        {
            get
            {
                return this.Lookup(PropertyKeys.hp);
            }

            set
            {
                this.SetValue(PropertyKeys.hp, value);
            }
        }

        public string Value220
        {
            get
            {
                return this.Lookup(PropertyKeys.hq);
            }

            set
            {
                this.SetValue(PropertyKeys.hq, value);
            }
        }

        public string Value221
        {
            get
            {
                return this.Lookup(PropertyKeys.hr);
            }

            set
            {
                this.SetValue(PropertyKeys.hr, value);
            }
        }

        public string Value222
        {
            get
            {
                return this.Lookup(PropertyKeys.hs);
            }

            set
            {
                this.SetValue(PropertyKeys.hs, value);
            }
        }

        public string Value223
        {
            get
            {
                return this.Lookup(PropertyKeys.ht);
            }

            set
            {
                this.SetValue(PropertyKeys.ht, value);
            }
        }

        public string Value224
        {
            get
            {
                return this.Lookup(PropertyKeys.hu);
            }

            set
            {
                this.SetValue(PropertyKeys.hu, value);
            }
        }

        public string Value225
        {
            get
            {
                return this.Lookup(PropertyKeys.hv);
            }

            set
            {
                this.SetValue(PropertyKeys.hv, value);
            }
        }

        public string Value226
        {
            get
            {
                return this.Lookup(PropertyKeys.hw);
            }

            set
            {
                this.SetValue(PropertyKeys.hw, value);
            }
        }

        /// <summary>
        /// Writing with a host that rejects the text through host.f leaves the stored value
        /// unchanged and raises no Changed.
        /// </summary>
        public string Value227
        {
            get
            {
                return this.Lookup(PropertyKeys.hy);
            }

            set
            {
                this.SetValue(PropertyKeys.hy, value);
            }
        }

        public string Value228
        {
            get
            {
                return this.Lookup(PropertyKeys.hz);
            }

            set
            {
                this.SetValue(PropertyKeys.hz, value);
            }
        }

        public string Value229
        {
            get
            {
                return this.Lookup(PropertyKeys.ia);
            }

            set
            {
                this.SetValue(PropertyKeys.ia, value);
            }
        }

        /// <summary>
        /// Used with Any in Resolve to test group members. It is true for any name whose Resolve
        /// result does not match Defaults.a, which includes names that are not stored at all.
        /// </summary>
        private bool IsNotHidden(string name)
        {
            return !StringHelper.d(Resolve(name), Defaults.a);
        }
    }
}
