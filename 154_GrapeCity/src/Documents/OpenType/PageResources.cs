using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Layers;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using Font = GrapeCity.Documents.Pdf.Text.Font;
using GroupKind = GrapeCity.Documents.Core.GroupKind;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// The Resources dictionary of a page, form or pattern: named fonts, graphics states, external
    /// objects, patterns, shadings, colour spaces and marked content properties, each kept in its
    /// sub-dictionary and read into wrapper objects on demand (the wrapper replaces the raw entry,
    /// so every later read gets the same instance).
    /// </summary>
    internal partial class PageResources : PdfDictWrapper
    {
        private cey m_Fonts;
        private cez m_ExtGStates;
        private cfa m_XObjects;
        private cfb m_Shadings;
        private cfc m_Patterns;
        private cfd m_ColorSpaces;
        private PropertyMap m_Properties;

        public PageResources()
            : this(new PdfDict())
        {
        }

        public PageResources(IPdfDict dict)
            : base(dict ?? new PdfDict())
        {
        }

        internal static PageResources Create() => new PageResources();

        internal static PageResources Create(EldeRaDocument doc, IPdfDict dict) => new PageResources(dict) { Document = doc };

        internal static PageResources FromDict(EldeRaDocument doc, IPdfDict dict) => Create(doc, dict);

        internal static PageResources Wrap(EldeRaDocument doc, IPdfDict dict) => Create(doc, dict);

        internal static PageResources a(EldeRaDocument doc, IPdfDict dict) => Create(doc, dict);

        /// <summary>The document the resources belong to (it resolves indirect objects); may be null.</summary>
        internal EldeRaDocument Document { get; set; }

        private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData) => new PageResources((IPdfDict)null);

        #region Maps
        /// <summary>The /Font map.</summary>
        internal cey f => m_Fonts ??= new cey(this);
        /// <summary>The /ExtGState map.</summary>
        internal cez h => m_ExtGStates ??= new cez(this);
        /// <summary>The /XObject map (images and forms).</summary>
        internal cfa j => m_XObjects ??= new cfa(this);
        /// <summary>The /Shading map.</summary>
        internal cfb l => m_Shadings ??= new cfb(this);
        /// <summary>The /Pattern map.</summary>
        internal cfc n => m_Patterns ??= new cfc(this);
        /// <summary>The /ColorSpace map.</summary>
        internal cfd ColorSpaces => m_ColorSpaces ??= new cfd(this);
        /// <summary>The /Properties map (marked content property lists, optional content groups).</summary>
        internal PropertyMap Properties => m_Properties ??= new PropertyMap(this);

        internal cey Fonts => f;
        internal cez ExtGStates => h;
        internal cfa XObjects => j;
        internal cfc Patterns => n;
        internal cfb ColorSpaces2 => l;

        /// <summary>The /ProcSet array (kept as it is; merges clone it).</summary>
        internal PdfArray PieceInfo
        {
            get => m_PdfObject.TryGet(PdfName.Std.ProcSet, out PdfArray a, false) ? a : null;
            set => m_PdfObject.Set(PdfName.Std.ProcSet, value);
        }
        #endregion

        #region Lookups
        internal GroupKind o(PdfName name) => ColorSpaces.Get(name);

        internal GroupKind GetColorSpace(PdfName name) => ColorSpaces.Get(name);

        internal ExtGStateWrapper p(PdfName name) => h.Get(name);

        internal ExtGStateWrapper GetGS(PdfName name) => h.Get(name);

        internal Font q(PdfName name) => f.Get(name);

        internal Font GetFont(PdfName name) => f.Get(name);

        internal PatternResource r(PdfName name) => l.Get(name);

        internal PatternResource GetShading(PdfName name) => l.Get(name);

        internal ColorSpaceResource s(PdfName name) => n.Get(name);

        internal ColorSpaceResource GetPatternResource(PdfName name) => n.Get(name);

        internal PdfWrapperBase t(PdfName name) => j.Get(name);

        internal PdfWrapperBase GetXObject(PdfName name) => j.Get(name);

        /// <summary>A /Properties entry: an optional content group or membership, or the raw dictionary.</summary>
        internal IPdfObject GetProperty(PdfName name) => Properties.Get(name);
        #endregion

        #region Adding
        /// <summary>The name of the font, added under a new name (prefix + number) when not yet present.</summary>
        internal PdfName GetFontName(Font font, string prefix) => f.Add(font, prefix);

        /// <summary>The name of the graphics state; graphics states are shared by the document, so equal ones are one object.</summary>
        internal PdfName GetExtGStateName(ExtGStateWrapper extGState) => h.Add(extGState, "GS");

        /// <summary>Adds a font to a form's default resources (AcroForm /DR).</summary>
        internal PdfName CreateNameInDRFont(Font font, string prefix) => f.Add(font, prefix);

        internal PdfName AddPattern(ColorSpaceResource pattern) => n.Add(pattern, "P");

        internal PdfName AddXObject(PdfWrapperBase xobject) => j.Add(xobject, xobject is FormXObject ? "Fm" : "Im");

        internal PdfName AddProperties(IPdfObject properties) => Properties.Add(properties, "MC");

        internal PdfName GetName(GroupKind colorSpace) => ColorSpaces.Add(colorSpace, "CS");
        #endregion

        #region Nested resources
        /// <summary>True when this dictionary, or the resources of a form it holds, names the font.</summary>
        internal bool g(Font font) => UsesFont(font);

        internal bool UsesFont(Font font)
        {
            bool found = false;
            Visit(this, r =>
            {
                found = r.f.d(font);
                return !found;
            }, new HashSet<PageResources>());
            return found;
        }

        /// <summary>Calls the callback for the resources of each form and tiling pattern reached from here (not for this one); stops at the first false.</summary>
        internal bool VisitNested(Func<PageResources, bool> callback) => VisitChildren(callback, new HashSet<PageResources> { this });

        internal bool VisitResources(Func<PageResources, bool> callback) => VisitNested(callback);

        private static bool Visit(PageResources resources, Func<PageResources, bool> callback, HashSet<PageResources> seen)
        {
            if (!seen.Add(resources))
                return true;
            if (!callback(resources))
                return false;
            return resources.VisitChildren(callback, seen);
        }

        private bool VisitChildren(Func<PageResources, bool> callback, HashSet<PageResources> seen)
        {
            foreach (var xobject in j.Items)
            {
                var nested = (xobject as FormXObject)?.Resources;
                if (nested != null && !Visit(nested, callback, seen))
                    return false;
            }
            foreach (var pattern in n.Items)
            {
                var nested = pattern.PatternType == 1 ? pattern.Resources : null;
                if (nested != null && !Visit(nested, callback, seen))
                    return false;
            }
            return true;
        }

        /// <summary>Adds the fonts of this dictionary and of the forms it holds; resources already in the set are skipped.</summary>
        internal void CollectResources(HashSet<Font> fonts, HashSet<PageResources> resources)
        {
            Visit(this, x =>
            {
                foreach (var font in x.f.Items)
                    fonts.Add(font);
                return true;
            }, resources);
        }

        /// <summary>Drops the /Properties entries that are the layer.</summary>
        internal void RemoveLayer(OptionalContentGroup layer) => Properties.j(layer);
        #endregion

        #region Map classes
        /// <summary>
        /// One named sub-dictionary of the resources. Raw entries are turned into T by the factory
        /// the first time they are read, and the result is stored back in their place.
        /// </summary>
        internal abstract class ResourceMap<T> where T : class, IPdfObject
        {
            private protected readonly PageResources m_Owner;
            private readonly PdfName m_Key;

            private protected ResourceMap(PageResources owner, PdfName key)
            {
                m_Owner = owner;
                m_Key = key;
            }

            private protected abstract T Convert(EldeRaDocument doc, IPdfObject raw);

            private IPdfDict GetDict(bool create)
            {
                var dict = m_Owner.m_PdfObject;
                if (dict.TryGet(m_Key, out IPdfDict sub, false))
                    return sub;
                if (!create)
                    return null;
                sub = new PdfDict();
                dict.Set(m_Key, sub);
                return sub;
            }

            /// <summary>The value under the name, or null.</summary>
            internal T Get(PdfName name)
            {
                var dict = GetDict(false);
                if (dict == null || name == null || !dict.TryGetValue(name, out var raw) || raw == null)
                    return null;
                if (raw is T t)
                    return t;
                var doc = m_Owner.Document ?? (raw as IPdfRef)?.Ref.Doc;
                var value = PdfResolveHelpers.ResolveObject<T, IPdfObject>(doc, raw, null, Convert);
                if (value != null)
                    dict.SetSilent(name, value);
                return value;
            }

            internal bool TryGet(PdfName name, out T value)
            {
                value = Get(name);
                return value != null;
            }

            internal IEnumerable<PdfName> Names
            {
                get
                {
                    var dict = GetDict(false);
                    return dict == null ? Enumerable.Empty<PdfName>() : dict.Dict.Keys.ToList();
                }
            }

            /// <summary>Every value (entries that can't be read are skipped).</summary>
            internal IEnumerable<T> Items => Names.Select(Get).Where(_ => _ != null).ToList();

            internal IEnumerable<T> b => Items;

            internal int GetCount() => GetDict(false)?.Count() ?? 0;

            internal int c() => GetCount();

            /// <summary>True when the value is held under some name.</summary>
            internal bool d(T value) => h(value, out _);

            internal bool Contains(T value) => d(value);

            /// <summary>The name under which the value is held.</summary>
            internal bool h(T value, out PdfName name)
            {
                foreach (var n in Names)
                {
                    if (ReferenceEquals(Get(n), value))
                    {
                        name = n;
                        return true;
                    }
                }
                name = null;
                return false;
            }

            internal void Set(PdfName name, T value)
            {
                if (value == null)
                    i(name);
                else
                    GetDict(true).Set(name, value);
            }

            internal void e(T value, PdfName name) => Set(name, value);

            internal void k(PdfName name, T value) => Set(name, value);

            /// <summary>Removes the name.</summary>
            internal void i(PdfName name) => GetDict(false)?.Remove(name);

            /// <summary>Removes every name that holds the value.</summary>
            internal void j(T value)
            {
                foreach (var n in Names)
                {
                    if (ReferenceEquals(Get(n), value))
                        i(n);
                }
            }

            /// <summary>Points every name that holds oldValue at newValue.</summary>
            internal void l(T oldValue, T newValue)
            {
                foreach (var n in Names)
                {
                    if (ReferenceEquals(Get(n), oldValue))
                        Set(n, newValue);
                }
            }

            /// <summary>The value's name; a value not yet held gets the first free name prefix1, prefix2...</summary>
            internal PdfName Add(T value, string prefix)
            {
                if (h(value, out var name))
                    return name;
                var dict = GetDict(true);
                for (int i = 1; ; i++)
                {
                    name = new PdfName(prefix + i.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    if (!dict.ContainsKey(name))
                        break;
                }
                dict.Set(name, value);
                return name;
            }
        }

        internal class cey : ResourceMap<Font>
        {
            internal cey(PageResources owner) : base(owner, PdfName.Std.Font) { }

            private protected override Font Convert(EldeRaDocument doc, IPdfObject raw) => raw is IPdfDict d ? Font.CreateFromDict(doc, d) : null;

            internal bool TryGetFont(PdfName name, out Font font) => TryGet(name, out font);
        }

        internal class cez : ResourceMap<ExtGStateWrapper>
        {
            internal cez(PageResources owner) : base(owner, PdfName.Std.ExtGState) { }

            private protected override ExtGStateWrapper Convert(EldeRaDocument doc, IPdfObject raw) => raw is IPdfDict d ? ExtGStateWrapper.Create(doc, d) : null;
        }

        internal class cfa : ResourceMap<PdfWrapperBase>
        {
            internal cfa(PageResources owner) : base(owner, PdfName.Std.XObject) { }

            private protected override PdfWrapperBase Convert(EldeRaDocument doc, IPdfObject raw) => raw is PdfStreamObjectBase s ? XObjectFactory.CreateXObject(doc, s) : null;
        }

        internal class cfb : ResourceMap<PatternResource>
        {
            internal cfb(PageResources owner) : base(owner, PdfName.Std.Shading) { }

            private protected override PatternResource Convert(EldeRaDocument doc, IPdfObject raw) => raw is IPdfDict d ? PatternResource.Create(doc, d) : null;
        }

        internal class cfc : ResourceMap<ColorSpaceResource>
        {
            internal cfc(PageResources owner) : base(owner, PdfName.Std.Pattern) { }

            private protected override ColorSpaceResource Convert(EldeRaDocument doc, IPdfObject raw) => raw is IPdfDict d ? ColorSpaceResource.Create(doc, d) : null;
        }

        internal class cfd : ResourceMap<GroupKind>
        {
            internal cfd(PageResources owner) : base(owner, PdfName.Std.ColorSpace) { }

            private protected override GroupKind Convert(EldeRaDocument doc, IPdfObject raw) => GroupKind.Parse(doc, raw);
        }

        internal class PropertyMap : ResourceMap<IPdfObject>
        {
            internal PropertyMap(PageResources owner) : base(owner, PdfName.Std.Properties) { }

            /// <summary>Optional content dictionaries (/Type /OCG or /OCMD) become their wrappers; other property lists stay dictionaries.</summary>
            private protected override IPdfObject Convert(EldeRaDocument doc, IPdfObject raw)
            {
                if (!(raw is IPdfDict d))
                    return raw;
                if (d.TryGet(PdfName.Std.Type, out PdfName type, false) && (type == PdfName.Std.OCG || type == PdfName.Std.OCMD))
                    return OptionalContentIdentifier.CreateTyped(doc, d);
                return d;
            }
        }
        #endregion
    }
}
