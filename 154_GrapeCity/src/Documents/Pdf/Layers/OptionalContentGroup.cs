using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.Layers
{
    /// <summary>
    /// Base of the two kinds of optional content (PDF 8.11): a group (OCG, a layer) and a
    /// membership dictionary (OCMD) whose visibility depends on groups. Written from its callers.
    /// </summary>
    public abstract class OptionalContentIdentifier : PdfDictWrapper
    {
        internal EldeRaDocument m_Doc;

        private protected OptionalContentIdentifier(EldeRaDocument doc, IPdfDict dict) : base(dict)
        {
            m_Doc = doc;
        }

        /// <summary>The document the object belongs to (null until it is added to one).</summary>
        public EldeRaDocument Doc => m_Doc;

        /// <summary>Wraps an /OC value by its /Type: OCMD gives a membership, anything else a group.</summary>
        internal static OptionalContentIdentifier CreateTyped(EldeRaDocument doc, IPdfDict dict)
        {
            if (dict == null)
            {
                return null;
            }
            if (dict.TryGet(PdfName.Std.Type, out PdfName type, true) && type == PdfName.Std.OCMD)
            {
                return new OptionalContentMembership(doc, dict);
            }
            return new OptionalContentGroup(doc, dict);
        }
    }

    /// <summary>An optional content group (/Type /OCG): a layer.</summary>
    public class OptionalContentGroup : OptionalContentIdentifier
    {
        internal OptionalContentGroup(EldeRaDocument doc, IPdfDict dict) : base(doc, dict)
        {
        }

        public OptionalContentGroup() : this(null, new PdfDict())
        {
            IPdfDictExt.Set(m_PdfObject, PdfName.Std.Type, PdfName.Std.OCG);
        }

        internal static OptionalContentGroup Create(EldeRaDocument doc, IPdfDict dict) => new OptionalContentGroup(doc, dict);

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new OptionalContentGroup(null, new PdfDict());

        /// <summary>The layer name (/Name).</summary>
        public string Name
        {
            get => IPdfDictExt.GetString(m_PdfObject, PdfName.Std.Name, null);
            set => IPdfDictExt.SetString(m_PdfObject, PdfName.Std.Name, value, null);
        }

        /// <summary>The usage dictionary (/Usage), created when missing.</summary>
        public OptionalContentUsage Usage
        {
            get => PdfResolveHelpers.GetDictWrapper<OptionalContentUsage, IPdfDict>(m_PdfObject, PdfName.Std.Usage, Doc, () => new OptionalContentUsage(), OptionalContentUsage.Create);
            set => IPdfDictExt.Set(this, PdfName.Std.Usage, value);
        }

        public bool HasUsage => IPdfDictExt.ContainsKey(m_PdfObject, PdfName.Std.Usage);

        public override string ToString() => Name;
    }

    /// <summary>
    /// An optional content membership dictionary (/Type /OCMD): visible by the states of its
    /// groups (/OCGs) under its policy (/P: AllOn, AnyOn (default), AnyOff, AllOff).
    /// </summary>
    public class OptionalContentMembership : OptionalContentIdentifier
    {
        internal OptionalContentMembership(EldeRaDocument doc, IPdfDict dict) : base(doc, dict)
        {
        }

        public OptionalContentMembership() : this(null, new PdfDict())
        {
            IPdfDictExt.Set(m_PdfObject, PdfName.Std.Type, PdfName.Std.OCMD);
        }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new OptionalContentMembership(null, new PdfDict());

        /// <summary>The groups (/OCGs: one group or an array of them).</summary>
        public OptionalContentGroupList Groups => OptionalContentGroupList.Load(m_Doc, m_PdfObject, PdfName.Std.OCGs, true);

        public bool HasGroups => PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.OCGs, true) > 0;

        /// <summary>The visibility policy (/P), the name of an <see cref="OptionalContentMembershipVisibilityPolicy"/>.</summary>
        public string VisibilityPolicy
        {
            get => IPdfDictExt.GetName(m_PdfObject, PdfName.Std.P, "AnyOn");
            set => IPdfDictExt.SetName(m_PdfObject, PdfName.Std.P, value, "AnyOn");
        }

        /// <summary>Takes the group out of the membership's groups.</summary>
        public void RemoveGroup(OptionalContentGroup group) => Groups.Remove(group);

        /// <summary>Whether the membership is visible when each group's visibility is given by isGroupOn.</summary>
        public bool IsVisible(Func<OptionalContentGroup, bool> isGroupOn)
        {
            if (!HasGroups)
            {
                return true;
            }
            int on = 0, count = 0;
            foreach (var g in Groups)
            {
                if (g == null)
                {
                    continue;
                }
                count++;
                if (isGroupOn(g))
                {
                    on++;
                }
            }
            if (count == 0)
            {
                return true;
            }
            switch (VisibilityPolicy)
            {
                case "AllOn": return on == count;
                case "AnyOff": return on < count;
                case "AllOff": return on == 0;
                default: return on > 0;
            }
        }
    }

    /// <summary>A list of optional content groups (an /OCGs, /ON, /OFF, /Locked or /Order array).</summary>
    public class OptionalContentGroupList : PdfCollection<OptionalContentGroup>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static OptionalContentGroupList LoadFromObject(EldeRaDocument doc, IPdfObject pdfObject, bool createIfMissing)
        {
            return CreateCollection<OptionalContentGroupList, OptionalContentGroup, IPdfDict>(doc, pdfObject, createIfMissing, false, OptionalContentGroup.Create);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static OptionalContentGroupList Load(EldeRaDocument doc, IPdfDict dict, PdfName name, bool createIfMissing)
        {
            return GetOrCreateCollection<OptionalContentGroupList>(doc, dict, name, createIfMissing, LoadFromObject);
        }

        private protected override PdfCollection<OptionalContentGroup> CreateEmpty(MergeDocumentsData mergeData) => new OptionalContentGroupList();

        /// <summary>The first group with the name, or null.</summary>
        public OptionalContentGroup FindByName(string name)
        {
            foreach (var g in this)
            {
                if (g != null && g.Name == name)
                {
                    return g;
                }
            }
            return null;
        }
    }

    /// <summary>The document's groups (/OCGs of the optional content properties); each added group gets the document.</summary>
    public class OptionalContentGroupCollection : PdfOwnedCollectionBase<OptionalContentGroup>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static OptionalContentGroupCollection LoadFromObject(EldeRaDocument doc, IPdfObject pdfObject, OptionalContentProperties owner, bool createIfMissing)
        {
            var res = CreateOwnedCollection<OptionalContentGroupCollection, OptionalContentGroup, IPdfDict, OptionalContentProperties>(doc, pdfObject, owner, createIfMissing, false, OptionalContentGroup.Create);
            if (res != null)
            {
                res.m_Doc = doc;
            }
            return res;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static OptionalContentGroupCollection Load(EldeRaDocument doc, IPdfDict dict, PdfName name, OptionalContentProperties owner, bool createIfMissing)
        {
            return GetOrCreateOwnedCollection<OptionalContentGroupCollection, OptionalContentProperties>(doc, dict, name, owner, createIfMissing, LoadFromObject);
        }

        private EldeRaDocument m_Doc;

        private protected override PdfCollection<OptionalContentGroup> CreateEmpty(MergeDocumentsData mergeData) => new OptionalContentGroupCollection();

        protected override void InsertItem(int index, OptionalContentGroup item)
        {
            base.InsertItem(index, item);
            if (item != null && item.m_Doc == null)
            {
                item.m_Doc = m_Doc ?? (Owner as OptionalContentProperties)?.Doc;
            }
        }

        /// <summary>The first group with the name, or null.</summary>
        public OptionalContentGroup FindByName(string name)
        {
            foreach (var g in this)
            {
                if (g != null && g.Name == name)
                {
                    return g;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// An optional content configuration dictionary (/D or an entry of /Configs): base state,
    /// the ON/OFF/Locked lists, the display /Order and the usage applications (/AS).
    /// </summary>
    public class OptionalContentConfiguration : PdfDictWrapper
    {
        internal EldeRaDocument m_Doc;

        internal OptionalContentConfiguration(EldeRaDocument doc, IPdfDict dict) : base(dict)
        {
            m_Doc = doc;
        }

        public OptionalContentConfiguration() : this(null, new PdfDict())
        {
        }

        internal static OptionalContentConfiguration Wrap(EldeRaDocument doc, IPdfDict dict) => new OptionalContentConfiguration(doc, dict);

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new OptionalContentConfiguration();

        /// <summary>The optional content properties this configuration belongs to.</summary>
        internal IPdfObject OwnerObject { get; set; }

        public string Name
        {
            get => IPdfDictExt.GetString(m_PdfObject, PdfName.Std.Name, null);
            set => IPdfDictExt.SetString(m_PdfObject, PdfName.Std.Name, value, null);
        }

        /// <summary>The base state (/BaseState: ON (default), OFF or Unchanged).</summary>
        public LayersBaseState BaseState
        {
            get
            {
                switch (IPdfDictExt.GetName(m_PdfObject, PdfName.Std.BaseState, "ON"))
                {
                    case "OFF": return LayersBaseState.OFF;
                    case "Unchanged": return LayersBaseState.Unchanged;
                    default: return LayersBaseState.ON;
                }
            }
            set => IPdfDictExt.SetName(m_PdfObject, PdfName.Std.BaseState, value.ToString(), "ON");
        }

        public OptionalContentGroupList ON => OptionalContentGroupList.Load(m_Doc, m_PdfObject, PdfName.Std.ON, true);
        public bool HasON => PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.ON, true) > 0;
        public OptionalContentGroupList OFF => OptionalContentGroupList.Load(m_Doc, m_PdfObject, PdfName.Std.OFF, true);
        public bool HasOFF => PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.OFF, true) > 0;
        public OptionalContentGroupList Locked => OptionalContentGroupList.Load(m_Doc, m_PdfObject, PdfName.Std.Locked, true);
        public bool HasLocked => PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.Locked, true) > 0;
        public OptionalContentGroupList Order => OptionalContentGroupList.Load(m_Doc, m_PdfObject, PdfName.Std.Order, true);
        public bool HasOrder => PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.Order, true) > 0;

        /// <summary>The usage applications (/AS).</summary>
        public UsageApplicationList UsageApplications => UsageApplicationList.LoadFromDict(m_Doc, m_PdfObject, PdfName.Std.AS, true);
        public bool HasUsageApplications => PdfResolveHelpers.CountDictItems(m_PdfObject, PdfName.Std.AS, true) > 0;

        /// <summary>Takes the group out of every list of this configuration.</summary>
        public void RemoveGroupReferences(OptionalContentGroup group)
        {
            if (HasON) ON.Remove(group);
            if (HasOFF) OFF.Remove(group);
            if (HasLocked) Locked.Remove(group);
            if (HasOrder) Order.Remove(group);
        }
    }

    /// <summary>The alternate configurations (/Configs).</summary>
    public class OptionalContentConfigurationCollection : PdfOwnedCollectionBase<OptionalContentConfiguration>
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static OptionalContentConfigurationCollection LoadFromObject(EldeRaDocument doc, IPdfObject pdfObject, OptionalContentProperties owner, bool createIfMissing)
        {
            return CreateOwnedCollection<OptionalContentConfigurationCollection, OptionalContentConfiguration, IPdfDict, OptionalContentProperties>(doc, pdfObject, owner, createIfMissing, false, OptionalContentConfiguration.Wrap);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static OptionalContentConfigurationCollection Load(EldeRaDocument doc, IPdfDict dict, PdfName name, OptionalContentProperties owner, bool createIfMissing)
        {
            return GetOrCreateOwnedCollection<OptionalContentConfigurationCollection, OptionalContentProperties>(doc, dict, name, owner, createIfMissing, LoadFromObject);
        }

        private protected override PdfCollection<OptionalContentConfiguration> CreateEmpty(MergeDocumentsData mergeData) => new OptionalContentConfigurationCollection();
    }
}
