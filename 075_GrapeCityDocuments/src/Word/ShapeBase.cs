/*
 * Represents a drawing shape whose properties live in formatting dictionaries and are resolved
 * through a chain of layers. Named properties read and write through the ShapeFormatting bag that
 * each constructor creates. A lookup checks the shape's own direct-formatting dictionary first. It
 * then tries the fill, line or effects styler that matches the key prefix, or, for an inheriting
 * fill, the nearest group whose fill is Direct. When the document caches formatting, a flattened
 * list of layers is scanned instead and rebuilt whenever the document Version changes. Shape IDs
 * are drawn from the document's shared UintIds set; the Copying flag holds back refreshes while
 * formatting is copied into a new shape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word {
    /// <summary>
    /// Allowed parents are Run, GroupShape and CanvasShape; see _allowedParentTypes.
    /// </summary>
    public class ShapeBase : ContentObject, IFormattingChain, IFormattingSource2, IHyperlinkShape, IDrawingProperties {

        /// <summary>
        /// Zero means no ID has been claimed yet; a nonzero value is also present in
        /// ParentBody.Document.UintIds.
        /// </summary>
        private uint _id;
        /// <summary>
        /// The document Version at which _cachedLayers was last built; GetCachedLayers compares the
        /// two to decide whether to rebuild.
        /// </summary>
        private ulong _cachedVersion;
        private WrapFormat _wrapFormat;
        private ShapePosition _position;
        private ShapeRotation _rotation;
        private ShapeSize _size;
        internal ShapeFormatting formatting;
        /// <summary>
        /// Flattened formatting layers ordered from nearest (index 0) to farthest, used only when
        /// the document caches formatting.
        /// </summary>
        private List<Dictionary<string, object>> _cachedLayers;
        /// <summary>
        /// Created on first access through IFormattingSource2.DirectFormatting; HasDirectFormatting
        /// treats null and empty the same.
        /// </summary>
        private Dictionary<string, object> _directFormatting;
        private FillStyleFormatting _fillFormatting;
        private LineFormatStyler _lineFormatting;
        private EffectsStyler _effectsFormatting;
        private HyperlinkOnAction _hyperlinkOnClick;
        private HyperlinkOnAction _hyperlinkOnHover;
        /// <summary>
        /// While true, RefreshFormatting returns early unless forced, so bulk copies do not trigger
        /// a refresh per entry.
        /// </summary>
        private bool _copying;

        /// <summary>
        /// A formatting bag whose keys are rooted at "Shape"; the shape passes itself as owner, so
        /// the bag reads and writes through this shape's IFormattingSource2 members.
        /// </summary>
        internal class ShapeFormatting : FormattingBag {

            internal ShapeFormatting(IFormattingSource2 owner, string key)
                : base(owner, key) {
            }

            internal static string ShapeKey {
                get {
                    return "Shape";
                }
            }

            protected internal override string BaseKey {
                get {
                    return ShapeKey;
                }
            }
        }

        internal ShapeBase(Body parent)
            : base(parent, true) {
            formatting = new ShapeFormatting(this, string.Empty);
        }

        internal ShapeBase(Body parent, bool firstFlag, bool secondFlag)
            : base(parent, firstFlag, secondFlag) {
            formatting = new ShapeFormatting(this, string.Empty);
            // Zero marks the ID as unassigned, so the first read of ID claims a free one.
            _id = 0;
        }

        internal ShapeBase(Body parent, ShapeBase source)
            : base(parent, true) {
            formatting = new ShapeFormatting(this, string.Empty);
            // Named-property values are copied first, then the raw direct entries, including those
            // of any stylers the source has already created.
            source.formatting.CopyFormattingsTo(this);
            // Suppresses the RefreshFormatting call that each SetDirectFormatting would otherwise
            // make; clearing the flag below then updates any stylers that exist.
            Copying = true;
            ((IFormattingSource2)source).CopyDirectFormattingTo(this);
            Copying = false;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the alternative text.
        /// </summary>
        public virtual string AlternativeText {
            get { return formatting.GetPropertyFormatting<string>(defaultValue: null, propName: nameof(AlternativeText)); }
            set { formatting.SetPropertyFormatting(value, nameof(AlternativeText)); }
        }

        /// <summary>
        /// Gets or sets whether the shape is hidden.
        /// The default is false.
        /// </summary>
        public virtual bool Hidden {
            get {
                return formatting.GetPropertyFormatting(
                    defaultValue: false, propName: nameof(Hidden));
            }
            set {
                formatting.SetPropertyFormatting(value, nameof(Hidden));
            }
        }

        /// <summary>
        /// Gets the id of the shape.
        /// </summary>
        public virtual uint ID {
            get {
                // In test mode, a shape whose wrap format was never created or is inline reports 0
                // and claims no ID. The check reads the field, so it does not create a WrapFormat.
                if (BrabeVelDocument.TestMode && (_wrapFormat == null || _wrapFormat.Type == WrapType.Inline))
                    return 0;

                // Lazy assignment goes through the setter, so the new ID is also added to the
                // document set.
                if (_id == 0)
                    ID = NextFreeId();
                return _id;
            }
            internal set {
                // Reassigning the current nonzero ID does nothing, which keeps it from being
                // treated as a clash with itself.
                if (_id == value && value != 0)
                    return;

                // The old ID is released before the clash test. For example, with UintIds
                // {1,2,3,5} and _id 5, setting 2 removes 5, finds 2 taken and takes NextFreeId,
                // which gives 4.
                if (_id != 0)
                    ParentBody.Document.UintIds.Remove(_id);

                if (ParentBody.Document.UintIds.Contains(value))
                    _id = NextFreeId();
                else
                    _id = value;

                ParentBody.Document.UintIds.Add(_id);
            }
        }

        /// <summary>
        /// Gets the name of the shape.
        /// </summary>
        public virtual string Name {
            // Mirrors the test-mode rule in ID: inline or unwrapped shapes report no name.
            get {
                if (BrabeVelDocument.TestMode && (_wrapFormat == null || _wrapFormat.Type == WrapType.Inline))
                    return null;

                return formatting.GetPropertyFormatting<string>(defaultValue: null, propName: nameof(Name));
            }
            set {
                formatting.SetPropertyFormatting(value, nameof(Name));
            }
        }

        #region PE API

        public ShapePosition Position {
            get {
                // Created once and then reused, so every caller sees the same position object for
                // this shape.
                if (_position == null)
                    _position = new ShapePosition(this, string.Empty);
                return _position;
            }
        }

        #endregion // PE API

        public ShapeRotation Rotation {
            get {
                // Lazily created and kept, like Position and Size.
                if (_rotation == null)
                    _rotation = new ShapeRotation(this, string.Empty);
                return _rotation;
            }
        }

        #region PE API
        public ShapeSize Size {
            get {
                if (_size == null)
                    _size = new ShapeSize(this, string.Empty);
                return _size;
            }
        }

        #endregion // PE API

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public virtual string Title {
            get { return formatting.GetPropertyFormatting<string>(defaultValue: null, propName: nameof(Title)); }
            set { formatting.SetPropertyFormatting(value, nameof(Title)); }
        }

        /// <summary>
        /// Gets the WrapFormat of the shape.
        /// </summary>
        public WrapFormat WrapFormat {
            get {
                // Created on first access; until then the field stays null, which ID and Name
                // treat as inline in test mode.
                if (_wrapFormat == null)
                    _wrapFormat = new WrapFormat(this, string.Empty);
                return _wrapFormat;
            }
        }
        #endregion

        [Navigation]
        public BlackWhiteMode BlackWhiteMode {
            get {
                // Falls back to Auto when no layer supplies a value.
                return formatting.GetPropertyFormatting<BlackWhiteMode>(defaultValue: BlackWhiteMode.Auto, propName: nameof(BlackWhiteMode));
            }
            set {
                formatting.SetPropertyFormatting(value, nameof(BlackWhiteMode));
            }
        }

        #region HyperlinkOnClick

        /// <summary>
        /// Gets the hyperlink that is followed when the shape is clicked.
        /// </summary>
        public virtual HyperlinkOnAction HyperlinkOnClick {
            // Goes through the explicit interface member, which creates the HyperlinkOnAction on
            // first use.
            get { return ((IHyperlinkShape)this).HyperlinkOnClick; }
        }
        #endregion
        #region HyperlinkOnHover

        /// <summary>
        /// Gets the hyperlink that is followed when the mouse is over the shape.
        /// </summary>
        public virtual HyperlinkOnAction HyperlinkOnHover {
            get { return ((IHyperlinkShape)this).HyperlinkOnHover; }
        }
        #endregion

        #region ParentRun

        /// <summary>
        /// Gets the Run.
        /// </summary>
        [Navigation]
        public Run ParentRun {
            // Searches the ancestors for the nearest Run.
            get { return this.FindAncestor<Run>(); }
        }
        #endregion

        private protected FillStyleFormatting FillFormatting {
            get {
                // Stylers exist only for shapes that implement IShapeFormat. Elsewhere a null
                // field means the styler has not been touched yet, and such stylers are left out
                // of copying and of layer lookup.
                if (_fillFormatting == null && this is IShapeFormat)
                    _fillFormatting = new FillStyleFormatting(this as IShapeFormat);

                return _fillFormatting;
            }
        }

        private protected LineFormatStyler LineFormatting {
            get {
                if (_lineFormatting == null && this is IShapeFormat)
                    _lineFormatting = new LineFormatStyler(this as IShapeFormat);

                return _lineFormatting;
            }
        }

        private protected EffectsStyler EffectsFormatting {
            get {
                if (_effectsFormatting == null && this is IShapeFormat)
                    _effectsFormatting = new EffectsStyler(this as IShapeFormat);

                return _effectsFormatting;
            }
        }

        Dictionary<string, object> IFormattingSource2.DirectFormatting => _directFormatting ?? (_directFormatting = new Dictionary<string, object>());

        bool IFormattingSource2.HasDirectFormatting(string key) {
            // A missing or empty dictionary means no direct formatting, checked without creating
            // the dictionary.
            if (_directFormatting == null || _directFormatting.Count == 0)
                return false;

            // A null or empty key asks whether any entry exists at all, including FinalRGB
            // entries.
            if (string.IsNullOrEmpty(key))
                return true;

            // The key is wrapped and matched as a prefix, so a group key such as the rotation key
            // matches every entry beneath it; entries ending in FinalRGB do not count.
            key = FormattingBag.WrapKey(key);

            foreach (string item in _directFormatting.Keys)
                if (item.StartsWith(key) && !item.EndsWith("FinalRGB"))
                    return true;

            return false;
        }

        void IFormattingSource2.CopyDirectFormattingTo(IFormattingSource2 clone) {

            // With no direct entries on the shape itself, the method returns before the stylers
            // are consulted as well.
            if (!((IFormattingSource2)this).HasDirectFormatting(null)) {
                return;
            }

            var thisLocalValues = ((IFormattingSource2)this).DirectFormatting;
            var cloneLocalValues = clone.DirectFormatting;

            foreach (var key in thisLocalValues.Keys) {
                // Each entry is copied one by one through FormattingBag.CopyFormattingEntry, and
                // the clone's dictionary is created if needed.
                FormattingBag.CopyFormattingEntry(thisLocalValues, cloneLocalValues, key);
            }

            // Stylers already created also write their direct entries into the same clone.
            if (_fillFormatting != null) ((IFormattingSource2)_fillFormatting).CopyDirectFormattingTo(clone);
            if (_lineFormatting != null) ((IFormattingSource2)_lineFormatting).CopyDirectFormattingTo(clone);
            if (_effectsFormatting != null) ((IFormattingSource2)_effectsFormatting).CopyDirectFormattingTo(clone);
        }

        M IFormattingSource2.GetProperty<M>(string key, M defaultValue) {
            return ((IFormattingSource2)this).GetProperty(key, defaultValue, out _);
        }

        M IFormattingSource2.GetProperty<M>(string key, M defaultValue, out int distance) {
            // Without caching, the chain is walked on every call. Distance starts at 0 and grows
            // with each level the chain passes through; a miss reports int.MaxValue and the
            // default.
            if (!((IFormattingSource2)this).Document.CacheFormatting)
            {
                distance = 0;
                if (((IFormattingChain)this).TryGetPropertyValue(key, defaultValue, out M direct, out _, ref distance, true, true, TableStyleOverride.WholeTable))
                    return direct;

                distance = int.MaxValue;
                return defaultValue;
            }
            else
            {
                distance = int.MaxValue;
                M ret = defaultValue;
                var bags = GetCachedLayers();

                // Layers are scanned from farthest to nearest and each hit overwrites the last, so
                // the nearest layer wins. For example, if the key is in layers 0 and 2, the result
                // comes from layer 0 with distance 0. The stored object is cast to M, so it must
                // be of that type.
                for (int i = bags.Count - 1; i >= 0; i--) {
                    Dictionary<string, object> bag = bags[i];
                    if (bag.ContainsKey(key)) {
                        ret = (M)bag[key];
                        distance = i;
                    }
                }
                return ret;
            }

        }

        Dictionary<string, object> IFormattingSource2.GetProperties(string preRootKey) {

            Dictionary<string, object> ret = new Dictionary<string, object>();

            var bags = GetCachedLayers();

            // Farther layers are written first and nearer ones overwrite them, giving one merged
            // view of every key that starts with preRootKey.
            for (int i = bags.Count - 1; i >= 0; i--) {
                Dictionary<string, object> bag = bags[i];
                foreach (string key in bag.Keys)
                    if (key.StartsWith(preRootKey))
                        ret[key] = bag[key];
            }

            return ret;
        }

        void IFormattingSource2.SetDirectFormatting(string key, object value) {
            // For IShapeFormat shapes, a key under the style root raises the level counter of the
            // matching fill, line or effects style part before the value is stored. The counter
            // rises on every call, even when the same key is overwritten.
            IShapeFormat shapeFormat = this as IShapeFormat;
            if (shapeFormat != null) {
                if (key.StartsWith(shapeFormat.Style.RootKey)) {
                    if (key.StartsWith(shapeFormat.Style.Fill.RootKey))
                        shapeFormat.Style.Fill.NestingLevel++;
                    if (key.StartsWith(shapeFormat.Style.Line.RootKey))
                        shapeFormat.Style.Line.NestingLevel++;
                    if (key.StartsWith(shapeFormat.Style.Effects.RootKey))
                        shapeFormat.Style.Effects.StackLevel++;
                }
            }

            ((IFormattingSource2)this).DirectFormatting[key] = value;
            // Skipped while Copying, because RefreshFormatting returns early unless forced.
            RefreshFormatting(false);
        }

        void IFormattingSource2.RemoveDirectFormatting(string key) {
            // Refreshes only when an entry was actually removed.
            if (((IFormattingSource2)this).DirectFormatting.ContainsKey(key)) {
                ((IFormattingSource2)this).DirectFormatting.Remove(key);
                RefreshFormatting(false);
            }
        }

        int IFormattingSource2.GetFormattingLevel(string key) {
            var distance = 0;
            // Returns the number of chain levels passed before the key was found, with 0 for
            // direct formatting, or int.MaxValue when no level has it.
            if (!((IFormattingChain)this).TryGetPropertyValue<object>(key, null,
                out _, out _, ref distance, true, true, TableStyleOverride.WholeTable))
                return int.MaxValue;

            return distance;
        }

        List<Dictionary<string, object>> IFormattingChain.GetInheritedFormattingLayers(bool effective, bool download, TableStyleOverride tableStyleOverride) {

            // By default the shape's own direct dictionary is the only layer.
            var ret = new List<Dictionary<string, object>> {
                ((IFormattingSource2)this).DirectFormatting
            };

            var ths = this as Shape;
            if (ths != null) {

                var fillBag = _fillFormatting != null ? (ShapeFormatBase)((FormattingBag)ths.Fill).Store : null;
                // The line bag is left out when the fill level is Inherit, even if a line styler
                // exists.
                var lineBag = _lineFormatting != null && ths.Fill.FillLevel != ThemeDefaults.Inherit ? (ShapeFormatBase)((FormattingBag)ths.Line).Store : null;
                var effectBag = _effectsFormatting != null ? (ShapeFormatBase)((FormattingBag)ths.Effects).Store : null;

                // When any styler store is present, the single direct layer is replaced by the
                // merged layers built by ShapeFormatBase.MergeLayers.
                if (lineBag != null || fillBag != null || effectBag != null) {
                    ret.Clear();
                    ret.AddRange(ShapeFormatBase.MergeLayers(((IFormattingSource2)this).DirectFormatting, new ShapeFormatBase[] { fillBag, lineBag, effectBag }));
                }
            }

            // Group fill layers are appended after the shape's own layers, so the shape's entries
            // still take precedence in the nearest-wins scan.
            if (this is IShapeFormatBase ths2 && ths2.Fill.FillLevel == ThemeDefaults.Inherit) {
                AddGroupFillLayers(ret);
            }

            return ret;
        }

        /// <summary>
        /// Walks up through GroupShape ancestors, skipping groups whose fill is not Direct, and
        /// appends the layers of the first Direct one. For example, a shape in group A (Inherit)
        /// inside group B (Direct) gets B's layers. The walk ends at the first ancestor that is not
        /// a group.
        /// </summary>
        private void AddGroupFillLayers(List<Dictionary<string, object>> list) {
            //X_ap_ShapeFillプロパティが「継承」の場合は、親グループの設定を反映する
            ContentObject parent = ParentContent;
            while (parent != null) {
                if (!(parent is GroupShape parentGroup))
                    break;

                if (parentGroup.Fill.FillLevel != ThemeDefaults.Direct) {
                    parent = parent.ParentContent;
                    continue;
                }

                if (!(parent is IFormattingChain parentEffective))
                    break;

                list.AddRange(
                    parentEffective.GetInheritedFormattingLayers(false, false, TableStyleOverride.WholeTable));

                break;
            }
        }

        IFormattingSource2 IFormattingSource2.GetFormattingSource(string key) {
            var outDistance = 0;
            var res = ((IFormattingChain)this).TryGetPropertyValue<object>(key, null, out object _, out IFormattingSource2 directFormattingSource, ref outDistance, true, true, TableStyleOverride.WholeTable);
            // Null when no level in the chain holds the key.
            return res ? directFormattingSource : null;
        }

        bool IFormattingChain.
            TryGetPropertyValue<M>(string key, M defaultValue, out M result, out IFormattingSource2 source, ref int distanceParent, bool effective, bool download, TableStyleOverride tableStyleOverride) {
            // HasDirectFormatting is checked first so that a lookup does not create an empty
            // direct dictionary.
            if (((IFormattingSource2)this).HasDirectFormatting(null) && ((IFormattingSource2)this).DirectFormatting.ContainsKey(key)) {
                result = (M)((IFormattingSource2)this).DirectFormatting[key];
                source = this;

                return true;
            }

            // Every lookup past this shape's own dictionary counts one level before it passes on,
            // so a direct hit leaves the caller's count unchanged.
            distanceParent++;

            var ths = this as IShapeFormat;

            if (ths != null) {
                // Each styler is consulted only when its key prefix matches and its own pair of
                // guard flags allows it: IsVisible or IsClosed for fill, IsFilled or IsClosed for
                // line, IsLocked or IsClosed for effects.
                if ((ths.IsVisible || ths.IsClosed) && key.StartsWith(ths.Fill.RootKey)) {
                    if (_fillFormatting != null
                    && ((IFormattingChain)_fillFormatting).TryGetPropertyValue(key, defaultValue, out result, out source, ref distanceParent, true, true, TableStyleOverride.WholeTable))
                        return true;
                }

                if ((ths.IsFilled || ths.IsClosed) && key.StartsWith(ths.Line.RootKey)) {
                    if (_lineFormatting != null
                        && ((IFormattingChain)_lineFormatting).TryGetPropertyValue<M>(key, defaultValue, out result, out source, ref distanceParent, true, true, TableStyleOverride.WholeTable))
                        return true;
                }

                if ((ths.IsLocked || ths.IsClosed) && key.StartsWith(ths.Effects.RootKey)) {
                    if (_effectsFormatting != null
                        && ((IFormattingChain)_effectsFormatting).TryGetPropertyValue(key, defaultValue, out result, out source, ref distanceParent, true, true, TableStyleOverride.WholeTable))
                        return true;
                }
            }
            else {
                // Shapes that have no stylers can still inherit fill keys from an enclosing group,
                // using the same walk as AddGroupFillLayers.
                IShapeFormatBase ths2 = this as IShapeFormatBase;

                if (ths2 != null && ths2.IsVisible &&
                    key.StartsWith(ths2.Fill.RootKey) &&
                    ths2.Fill.FillLevel == ThemeDefaults.Inherit) {
                    //X_ap_ShapeFillプロパティが「継承」の場合は、親グループの設定を反映する
                    ContentObject parent = ParentContent;
                    // The loop ends at a null parent or any parent that is not a group, because
                    // neither matches GroupShape.
                    while (true) {
                        if (!(parent is GroupShape parentGroup))
                            break;

                        if (parentGroup.Fill.FillLevel != ThemeDefaults.Direct) {
                            parent = parent.ParentContent;
                            continue;
                        }

                        if (parent is IFormattingChain parentChain
                            && parentChain.TryGetPropertyValue(key, defaultValue, out result, out source, ref distanceParent, true, true, TableStyleOverride.WholeTable))
                            return true;

                        break;
                    }
                }
            }

            // A miss resets distance to int.MaxValue, so callers can tell it apart from a direct
            // hit at 0.
            distanceParent = int.MaxValue;
            source = null;
            result = default;

            return false;
        }

        private List<Dictionary<string, object>> GetCachedLayers() {

            var d = ((IFormattingSource2)this).Document;
            // With caching off, the cache is dropped and the layers are rebuilt on every call.
            if (!d.CacheFormatting)
            {
                _cachedLayers = null;
                return ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
            }

            // With caching on, the layers are rebuilt only when the document Version differs from
            // the one recorded, so any change that bumps Version invalidates every shape's cache.
            if (_cachedVersion != d.Version) {
                _cachedVersion = ((IFormattingSource2)this).Document.Version;
                _cachedLayers = ((IFormattingChain)this).GetInheritedFormattingLayers(true, true, TableStyleOverride.WholeTable);
            }

            return _cachedLayers;
        }

        internal uint NextFreeId() {

            // Counting starts at the number of IDs in use and moves up to the first free value.
            // For example, {2,3,4} gives 4 as the first candidate, which is taken, then 5. The ID
            // is not registered here; the ID setter adds it.
            uint id = (uint)ParentBody.Document.UintIds.Count;
            HashSet<uint> idList;
            do {
                idList = ParentBody.Document.UintIds;
                id = id + 1;
            } while (idList.Contains(id));

            return id;
        }

        internal override ContentKind ContentKind {
            get {
                return ContentKind.Shape;
            }
        }

        internal override ContentObject Clone(Body parent) {
            // The clone is always a plain ShapeBase whatever the runtime type, gets only direct
            // formatting, and claims a fresh ID on first read because _id starts at 0.
            ShapeBase ret = new ShapeBase(parent);

            ret.Copying = true;
            ((IFormattingSource2)this).CopyDirectFormattingTo(ret);
            ret.Copying = false;
            return ret;
        }

        internal int AnchorId {
            get {
                // Reads 0 when the value has not been set.
                return formatting.GetPropertyFormatting(
                    defaultValue: 0, propName: nameof(AnchorId));
            }
            set {
                formatting.SetPropertyFormatting(value, nameof(AnchorId));
            }
        }

        internal int EditId {
            get {
                return formatting.GetPropertyFormatting(
                    defaultValue: 0, propName: nameof(EditId));
            }
            set {
                formatting.SetPropertyFormatting(value, nameof(EditId));
            }
        }

        internal bool Copying {
            get => _copying;
            set {
                // Setting true only records the flag; setting false pushes current formatting into
                // each styler that already exists.
                _copying = value;
                if (value)
                    return;
                if (_fillFormatting != null)
                    _fillFormatting.Update(_fillFormatting.Shape);
                if (_lineFormatting != null)
                    _lineFormatting.Update(_lineFormatting.Shape);
                if (_effectsFormatting != null)
                    _effectsFormatting.Update(_effectsFormatting.Shape);
            }
        }

        internal void FlushFormatting() {
            // Only stylers that have been created are cleared.
            _fillFormatting?.ClearFormats();
            _lineFormatting?.ClearFormats();
            _effectsFormatting?.ClearFormats();
        }

        internal override Type[] AllowedParentTypes => _allowedParentTypes;

        internal override bool IsWholeOnly => false;

        /// <summary>
        /// True when the rotation is set directly on the shape.
        /// </summary>
        internal bool HasDirectRotation {
            get {
                // True when any direct entry lies under the ShapeRotation key prefix.
                return ((IFormattingSource2)this).HasDirectFormatting(nameof(ShapeRotation));
            }
        }

        internal bool HasFormatting(string key) {
            // Checks the bag's direct entries under an empty prefix for the given key.
            return formatting.HasDirectFormatting(string.Empty, key);
        }

        internal bool HasFormattingExcept(string key, string ignore) {
            return formatting.HasDirectFormattingWithIgnore(
                string.Empty, key, ignore);
        }

        internal bool HasHyperlinkOnClick => ((IHyperlinkShape)this).HasHyperlinkOnClick;

        internal bool HasHyperlinkOnHover => ((IHyperlinkShape)this).HasHyperlinkOnHover;

        private static readonly Type[] _allowedParentTypes = new Type[] {
            typeof(Run),
            typeof(GroupShape),
            typeof(CanvasShape),
        };

        internal virtual void RefreshFormatting(bool force = false) {

            // A forced refresh runs even during a copy.
            if (Copying && !force)
                return;

            // Shapes whose IsLocked flag is set have their effect DAG cleared before the entries
            // below are dropped.
            if (this is IShapeFormatBase shapeFormat && shapeFormat.IsLocked)
                shapeFormat.Effects.ClearEffectDag();

            // Every unsuppressed refresh removes these entries, so values set through Requires,
            // Fallback or the extension list last only until the next refresh.
            formatting.RemoveDirectFormatting(nameof(Requires));
            formatting.RemoveDirectFormatting(nameof(Fallback));
            formatting.RemoveDirectFormatting("ShapePropertiesExtensionList");
            formatting.RemoveDirectFormatting("CustomGeometry");
            formatting.RemoveDirectFormatting("PresetGeometryAdjustValueList");
            formatting.RemoveDirectFormatting(nameof(HyperlinkOnHover));
            formatting.RemoveDirectFormatting("NonVisualDrawingPropertiesExtensionList");
            // The refresh then climbs through each parent that is a ShapeBase, unforced, and stops
            // at the first parent that is not.
            var shape = ParentContent as ShapeBase;
            shape?.RefreshFormatting(false);
        }

        internal string Requires {
            set {
                // Removed again on every refresh; see RefreshFormatting.
                formatting.SetPropertyFormatting(value, nameof(Requires));
            }
            get {
                return formatting.GetPropertyFormatting<string>(defaultValue: null, propName: nameof(Requires));
            }
        }

        internal AdjustValueCollection NonVisualGraphicFrameDrawingProperties {
            set {
                // Stored under its own name in the shape bag; the null default means it was never
                // set.
                formatting.SetPropertyFormatting(value, nameof(NonVisualGraphicFrameDrawingProperties));
            }
            get {
                return formatting.GetPropertyFormatting<AdjustValueCollection>(defaultValue: null, propName: nameof(NonVisualGraphicFrameDrawingProperties));
            }
        }

        internal AdjustValueCollection Graphic {
            set {
                formatting.SetPropertyFormatting(value, nameof(Graphic));
            }
            get {
                return formatting.GetPropertyFormatting<AdjustValueCollection>(defaultValue: null, propName: nameof(Graphic));
            }
        }

        internal AdjustValueCollection Fallback {
            set {
                formatting.SetPropertyFormatting(value, nameof(Fallback));
            }
            get {
                return formatting.GetPropertyFormatting<AdjustValueCollection>(defaultValue: null, propName: nameof(Fallback));
            }
        }

        /// <summary>
        /// The extension list of the shape's non-visual drawing properties, kept as read.
        /// </summary>
        internal AdjustValueCollection NonVisualDrawingPropertiesExtensionList {
            set {
                formatting.SetPropertyFormatting(value, nameof(NonVisualDrawingPropertiesExtensionList));
            }
            get {
                return formatting.GetPropertyFormatting<AdjustValueCollection>(defaultValue: null, propName: nameof(NonVisualDrawingPropertiesExtensionList));
            }
        }

        bool IDrawingProperties.HasHyperlinkOnClick => HasHyperlinkOnClick;

        bool IDrawingProperties.HasHyperlinkOnHover => HasHyperlinkOnHover;

        uint IDrawingProperties.ID {
            get => ID;
            set => ID = value;
        }

        /// <summary>
        /// Maps the interface Parent slot onto the shape's non-visual drawing extension list.
        /// </summary>
        AdjustValueCollection IDrawingProperties.Parent {
            get => NonVisualDrawingPropertiesExtensionList;
            set => NonVisualDrawingPropertiesExtensionList = value;
        }

        internal AdjustValueCollection GraphicFrame {
            set {
                formatting.SetPropertyFormatting(value, nameof(GraphicFrame));
            }
            get {
                return formatting.GetPropertyFormatting<AdjustValueCollection>(defaultValue: null, propName: nameof(GraphicFrame));
            }
        }

        internal override void Remove(bool pureDelete) {
            // Releases the ID in the document set before detaching, so another shape can claim it.
            ParentBody.Document.UintIds.Remove(_id);
            base.Remove(pureDelete);
        }

        uint IHyperlinkShape.ID {
            // Routes through the public ID, so the same claim and clash rules apply.
            get { return ID; }
            set { ID = value; }
        }

        HyperlinkOnAction IHyperlinkShape.HyperlinkOnClick {
            get {
                if (_hyperlinkOnClick == null)
                    _hyperlinkOnClick = new HyperlinkOnAction(this, string.Empty, nameof(HyperlinkOnClick));
                return _hyperlinkOnClick;
            }
        }

        HyperlinkOnAction IHyperlinkShape.HyperlinkOnHover {
            get {
                if (_hyperlinkOnHover == null)
                    _hyperlinkOnHover = new HyperlinkOnAction(this, string.Empty, nameof(HyperlinkOnHover));
                return _hyperlinkOnHover;
            }
        }

        AdjustValueCollection IHyperlinkShape.NonVisualDrawingPropertiesExtensionList {
            get {
                // Uses the same storage key as the internal
                // NonVisualDrawingPropertiesExtensionList property, so both accessors read and
                // write one value.
                return formatting.GetPropertyFormatting<AdjustValueCollection>(defaultValue: null, propName: "NonVisualDrawingPropertiesExtensionList");
            }
            set {
                formatting.SetPropertyFormatting(value, "NonVisualDrawingPropertiesExtensionList");
            }
        }

        /// <summary>
        /// True only when the bag holds a direct HyperlinkOnClick entry; creating the
        /// HyperlinkOnAction object alone does not count.
        /// </summary>
        bool IHyperlinkShape.HasHyperlinkOnClick => HasFormatting("HyperlinkOnClick");

        bool IHyperlinkShape.HasHyperlinkOnHover => HasFormatting(nameof(HyperlinkOnHover));
    }
}
