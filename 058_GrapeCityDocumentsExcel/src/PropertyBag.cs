/*
 * Stores style settings for fonts, fills, borders, alignment, number formats and padding as keyed
 * property bags that serialize to name-sorted JSON, and that JSON also serves as their identity
 * for equality and hashing. Each bag subclass declares static PropertyKey fields, which register
 * themselves per owner type as the class's statics initialize, and typed properties that read
 * through GetValue and write through SetValue. Nested bags and ChildList containers keep a Parent
 * link, so SetValue, RemoveValue and ChildList Add or Insert clear the cached JSON of each
 * PropertyBag above them. Bags can be cloned, or merged with MergeFrom, which fills gaps, or
 * MergeReplacing, which lets the other bag win.
 */
namespace GrapeCity.Documents.Excel {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Text.Json;
    using System.IO;
    using System.Text.Encodings.Web;
    using System.Collections;
    using System.Reflection;
    /// <summary>
    /// Holds values keyed by PropertyKey, with a lazily built JSON cache and a parent link;
    /// subclasses add typed accessors over their own keys. Unset keys are not stored and reads fall
    /// back to the key's default, so an unset property and one set to its default serialize
    /// differently: an HtmlFontStyle with Bold unset gives {} but with Bold = false gives
    /// {"Bold":false}.
    /// </summary>
    internal class PropertyBag : IHasParent, ICloneable, IJsonWritable {
        private Dictionary<PropertyKey, object> entries = new Dictionary<PropertyKey, object>();
        /// <summary>
        /// Cached result of ToJsonString; null means the next Json read rebuilds it.
        /// </summary>
        private string json;
        /// <summary>
        /// Consulted by MergeFrom and MergeReplacing through IsSealed, where a sealed nested bag is
        /// handled as one value instead of being merged key by key.
        /// </summary>
        private bool isSealed = false;
        /// <summary>
        /// Set by SetValue, GetValue or ChildList to the object that stores this bag;
        /// InvalidateJson follows it upward.
        /// </summary>
        private IHasParent parent = null;
        public static readonly object SentinelValue = new object();
        /// <summary>
        /// Exposes the live dictionary; writes through it skip SetValue, so no parent links are
        /// made and the JSON cache is not cleared.
        /// </summary>
        public Dictionary<PropertyKey, object> Entries {
            get {
                return this.entries;
            }
        }
        /// <summary>
        /// Counts stored entries, including empty containers created by GetValue, so reading
        /// FontFamily on a fresh HtmlFontStyle makes this true while its Json is still {}.
        /// </summary>
        public bool HasEntries {
            get {
                return this.entries.Count > 0;
            }
        }
        public bool IsSealed {
            get {
                return this.isSealed;
            }
            set {
                this.isSealed = value;
            }
        }
        /// <summary>
        /// Built on first read and reused until InvalidateJson clears it; Equals and GetHashCode
        /// both read it, so a bag is serialized at most once per change.
        /// </summary>
        public string Json {
            get {
                if (this.json == null) {
                    this.json = this.ToJsonString();
                }
                return this.json;
            }
        }
        public IHasParent Parent {
            get {
                return this.parent;
            }
            set {
                this.parent = value;
            }
        }
        public void InvalidateJson() {
            // The ancestors are visited even when this cache is already null, because a parent's
            // JSON is produced by serializing its children without building their own caches.
            {
                this.json = null;
                // Stops at the first PropertyBag ancestor because that bag's own InvalidateJson
                // continues the climb; holders in between, such as a ChildList, are passed over.
                // Example: a GradientStop2 in a GradientFill's Stops list clears its own cache,
                // skips the list, then clears the fill's cache and those above it.
                for (IHasParent currentNode = this.Parent; currentNode != null; currentNode = currentNode.Parent) {
                    if (currentNode is PropertyBag node) {
                        node.InvalidateJson();
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Stores b under a. The check against the old value is reference equality, so only the
        /// very same object is a no-op; a freshly boxed bool or double of equal value is stored
        /// again and still clears the caches.
        /// </summary>
        public void SetValue(PropertyKey a, object b) {
            if (this.entries.TryGetValue(a, out var old)) {
                if (b == old) {
                    return;
                } else {
                    // The replaced child loses its link, so its later edits no longer clear this
                    // bag's JSON.
                    if (old is IHasParent childNode) {
                        childNode.Parent = null;
                    }
                }
            }
            this.entries[a] = b;
            // The new child points at this bag so its own edits clear this bag's JSON too.
            if (b is IHasParent childNode2) {
                childNode2.Parent = this;
            }
            // Runs after the dictionary update so the next Json read sees the new value.
            this.InvalidateJson();
        }
        /// <summary>
        /// Does nothing, not even clearing the cache, when the key is absent; afterwards reads of a
        /// fall back to the default or, for container keys, to a fresh empty instance.
        /// </summary>
        public void RemoveValue(PropertyKey a) {
            if (this.entries.TryGetValue(a, out var old)) {
                this.entries.Remove(a);
                if (old is IHasParent childNode) {
                    childNode.Parent = null;
                }
                this.InvalidateJson();
            }
        }
        /// <summary>
        /// Reports only stored entries: an auto-created container counts as present, a key still at
        /// its default does not.
        /// </summary>
        public bool HasValue(PropertyKey a) {
            return this.entries.ContainsKey(a);
        }
        /// <summary>
        /// The cast unboxes value-type entries, so a stored null or a value of another boxed type
        /// throws; a double key holding a boxed int fails the cast to double.
        /// </summary>
        public T GetTypedValue<T>(PropertyKey a) {
            return (T)GetValue(a);
        }
        /// <summary>
        /// Lookup order: a stored value wins, even when it is null; otherwise a container key
        /// creates and stores an empty instance; otherwise the key's default is returned without
        /// being stored.
        /// </summary>
        public object GetValue(PropertyKey a) {
            if (this.entries.TryGetValue(a, out var value)) {
                return value;
            } else if (a.IsAutoCreated) {
                // When a container key has no value yet, reading it creates an empty instance and
                // stores it. A later Add on the returned list then goes into this bag, not into a
                // throwaway object. The stored instance gets this bag as its parent, and the cached
                // JSON is not cleared.
                object obj = Activator.CreateInstance(a.ValueType);
                // Leaving the cache intact stays consistent because ToKeyValueList omits empty
                // containers, so the JSON is the same with or without this entry.
                this.entries.Add(a, obj);
                if (obj is IHasParent childNode) {
                    childNode.Parent = this;
                }
                return obj;
            }
            return a.DefaultValue;
        }
        private static readonly JsonWriterOptions jsonWriterOptions = new JsonWriterOptions { Encoder = JavaScriptEncoder.Create(System.Text.Unicode.UnicodeRanges.All) };
        /// <summary>
        /// Flattens the bag into name/value pairs sorted by key name, recursing into nested bags,
        /// so output does not depend on insertion order and bags with the same content yield the
        /// same JSON. Null values are kept and later written as JSON null.
        /// </summary>
        public virtual object ToKeyValueList() {
            List<(string, object)> result = new List<(string, object)>();
            foreach (var kv in this.entries) {
                // Drops empty collections, either a non-generic ICollection with Count 0 or an
                // item container whose enumerator yields nothing, so an auto-created but unused
                // list leaves no trace; a null value passes both tests and is kept.
                if (kv.Value is ICollection c && c.Count == 0 || kv.Value is IItemContainer && kv.Value is IEnumerable e && !e.GetEnumerator().MoveNext()) {
                    continue;
                }
                var value = kv.Value;
                // Nested bags become pair lists here, so WriteJsonValue writes them as objects
                // through its tuple-list branch.
                if (value is PropertyBag groupNode) {
                    value = groupNode.ToKeyValueList();
                    // The base method always returns a list; this check lets an override drop a
                    // nested bag from the output by returning null.
                    if (value == null) {
                        continue;
                    }
                }
                result.Add((kv.Key.Name, value));
            }
            // string.CompareTo uses the current culture, so the key order follows that culture's
            // comparison rather than ordinal order.
            result.Sort((a, b) => a.Item1.CompareTo(b.Item1));
            return result;
        }
        /// <summary>
        /// Writes {} when an override of ToKeyValueList returns null, so a bag still yields a JSON
        /// object.
        /// </summary>
        public virtual void WriteJson(ref Utf8JsonWriter jsonWriter) {
            var obj = this.ToKeyValueList();
            if (obj != null) {
                PropertyBag.WriteJsonValue(obj, ref jsonWriter);
            } else {
                jsonWriter.WriteStartObject();
                jsonWriter.WriteEndObject();
            }
        }
        /// <summary>
        /// Picks the JSON form by runtime type, testing branches in order; the order matters
        /// because one value can match several of them.
        /// </summary>
        public static void WriteJsonValue(object a, ref Utf8JsonWriter b) {
            if (a == null) {
                b.WriteNullValue();
                return;
            }
            // Taken for a bag passed in directly and for any other writable value stored in a bag.
            if (a is IJsonWritable node) {
                node.WriteJson(ref b);
            }
            else if (a is IEnumerable<(string, object)> list) {
                b.WriteStartObject();
                foreach (var kv in list) {
                    b.WritePropertyName(kv.Item1);
                    PropertyBag.WriteJsonValue(kv.Item2, ref b);
                }
                b.WriteEndObject();
            }
            // string before enumerable
            else if (a is string) {
                b.WriteStringValue((string)a);
            }
            else if (a is IEnumerable e) {
                b.WriteStartArray();
                foreach (var obj in e) {
                    PropertyBag.WriteJsonValue(obj, ref b);
                }
                b.WriteEndArray();
            }
            else {
                // Only int, uint, double and float become JSON numbers; long, decimal and other
                // numeric types reach the last branch and are written as strings. Utf8JsonWriter
                // rejects NaN and infinities, so such a double or float throws here.
                if (a is int) {
                    b.WriteNumberValue((int)a);
                } else if (a is uint) {
                    b.WriteNumberValue((uint)a);
                }
                else if (a is double) {
                    b.WriteNumberValue((double)a);
                } else if (a is float) {
                    b.WriteNumberValue((float)a);
                } else if (a is bool) {
                    b.WriteBooleanValue((bool)a);
                }
                else if (a is Enum) {
                    b.WriteStringValue(a.ToString());
                } else {
                    b.WriteStringValue(a.ToString());
                }
            }
        }
        /// <summary>
        /// Serializes into an in-memory UTF-8 stream with the shared options, then decodes it back
        /// to a string.
        /// </summary>
        public string ToJsonString() {
            var stream = new MemoryStream();
            var writer = new Utf8JsonWriter(stream, PropertyBag.jsonWriterOptions);
            this.WriteJson(ref writer);
            // Utf8JsonWriter buffers its output, so without Flush the stream can still be empty;
            // rewinding is needed because the reader starts at the current position, which is the
            // end after writing.
            writer.Flush();
            stream.Position = 0;
            return new StreamReader(stream).ReadToEnd();
        }
        /// <summary>
        /// Creates the runtime type through its parameterless constructor, so subclass constructors
        /// run again: a FlaggedPropertyBag clone is sealed by its constructor, while an IsSealed
        /// value changed on the source is not carried over. The clone starts with no JSON cache and
        /// no parent.
        /// </summary>
        public virtual object Clone() {
            PropertyBag clone = Activator.CreateInstance(this.GetType()) as PropertyBag;
            foreach (var kv in this.entries) {
                var value = null as object;
                // A ChildList or nested bag is cloned deeply; strings are ICloneable but their
                // Clone returns the same instance, and non-cloneable values such as boxed numbers
                // are shared as they are.
                if (kv.Value is ICloneable cloneValue) {
                    value = cloneValue.Clone();
                } else {
                    value = kv.Value;
                }
                // Added straight to the dictionary rather than through SetValue, so this loop
                // makes no parent links and runs no invalidation.
                clone.entries.Add(kv.Key, value);
            }
            return clone;
        }
        /// <summary>
        /// Hashes the JSON text, so equal bags hash alike; a bag used as a dictionary or set key
        /// must not change afterwards, since its hash follows its content.
        /// </summary>
        public override int GetHashCode() {
            return this.Json.GetHashCode();
        }
        /// <summary>
        /// Equal means same runtime type and identical JSON: an empty ReservedStyleOne and an empty
        /// ReservedStyleTwo both serialize to {} yet differ, while a bag holding an auto-created
        /// empty list equals one without it.
        /// </summary>
        public override bool Equals(object obj) {
            if (obj == null || obj.GetType() != this.GetType()) {
                return false;
            }
            return (obj as PropertyBag).Json == this.Json;
        }
        /// <summary>
        /// Fills gaps here from other and reports whether anything changed; values already present
        /// here win. Returns false without changes when other is null or of another runtime type.
        /// </summary>
        public bool MergeFrom(PropertyBag other) {
            if (other == null || other.GetType() != this.GetType()) {
                return false;
            }
            var changed = false;
            foreach (var kv in other.entries) {
                // Null values in other never overwrite anything here.
                if (kv.Value != null) {
                    // A key counts as missing when absent or stored as null; the copy is cloned
                    // when possible so the two bags do not share cloneable children, and SetValue
                    // makes this bag its parent.
                    if (!(this.entries.ContainsKey(kv.Key) && this.entries[kv.Key] != null)) {
                        // this doesn't have a value, copy from other.
                        if (kv.Value is ICloneable oc) {
                            this.SetValue(kv.Key, oc.Clone());
                        } else {
                            this.SetValue(kv.Key, kv.Value);
                        }
                        changed = true;
                    } else {
                        var this_value = this.entries[kv.Key];
                        if (kv.Value == null) {
                            if (kv.Value is ICloneable oc) {
                                this.SetValue(kv.Key, oc.Clone());
                            } else {
                                this.SetValue(kv.Key, kv.Value);
                            }
                            changed = true;
                        } else {
                            // Only unsealed bags of the same type on both sides are merged
                            // further; a sealed bag, a list or a plain value already here is kept.
                            // Example: this BorderSet has only Left, other's has Left and Top: Top
                            // is copied and the two Left lines are merged in turn. An auto-created
                            // empty ChildList here also counts as present, so other's items are
                            // not taken.
                            if (this_value is PropertyBag gn && !gn.IsSealed && this_value.GetType() == kv.Value.GetType()) {
                                if (gn.MergeFrom(kv.Value as PropertyBag)) {
                                    changed = true;
                                }
                            }
                        }
                    }
                }
            }
            return changed;
        }
        /// <summary>
        /// Copies other onto this bag with other's values winning, descending only into unsealed
        /// nested bags of matching type; returns false without changes when other is null or of
        /// another runtime type. Unlike MergeFrom, nulls in other are copied too.
        /// </summary>
        public bool MergeReplacing(PropertyBag other) {
            if (other == null || other.GetType() != this.GetType()) {
                return false;
            }
            var changed = false;
            foreach (var kv in other.entries) {
                // A missing or null slot here takes other's value even when that value is null,
                // leaving the key stored as null rather than absent.
                if (!(this.entries.ContainsKey(kv.Key) && this.entries[kv.Key] != null)) {
                    // this doesn't have a value, copy from other.
                    if (kv.Value is ICloneable oc) {
                        this.SetValue(kv.Key, oc.Clone());
                    } else {
                        this.SetValue(kv.Key, kv.Value);
                    }
                    changed = true;
                } else {
                    var this_value = this.entries[kv.Key];
                    // A null from other or a different runtime type replaces the whole value, e.g.
                    // this holding a PatternFill and other a GradientFill under the same key.
                    if (kv.Value == null ||
                        this_value.GetType() != kv.Value.GetType()) {
                        if (kv.Value is ICloneable oc) {
                            this.SetValue(kv.Key, oc.Clone());
                        } else {
                            this.SetValue(kv.Key, kv.Value);
                        }
                        changed = true;
                    } else {
                        // Only unsealed bags recurse; sealed bags such as a PatternFill, lists and
                        // plain values are replaced wholesale.
                        if (this_value is PropertyBag gn && !gn.IsSealed) {
                            if (gn.MergeReplacing(kv.Value as PropertyBag)) {
                                changed = true;
                            }
                        } else {
                            // sealed values are not compared but directly copied.
                            if (kv.Value is ICloneable oc) {
                                this.SetValue(kv.Key, oc.Clone());
                            } else {
                                this.SetValue(kv.Key, kv.Value);
                            }
                            // Set even when the copied value equals the one replaced, e.g. both
                            // sides holding Bold = true, so a true result does not prove the
                            // content differs.
                            changed = true;
                        }
                    }
                }
            }
            return changed;
        }
    }
}
namespace GrapeCity.Documents.Excel {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Reflection;
    /// <summary>
    /// Describes one property: its name, which is also the JSON property name and the registry key,
    /// its default, its value type and its owning bag type. Equality is not overridden, so bag
    /// dictionaries match keys by reference and every accessor must use the same static instance.
    /// </summary>
    internal class PropertyKey {
        private string name;
        private Type valueType;
        private Type ownerType;
        private object defaultValue;
        /// <summary>
        /// Set by the constructor for container types; GetValue then creates the value on first
        /// read instead of returning DefaultValue.
        /// </summary>
        private bool isAutoCreated = false;
        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }
        public Type ValueType {
            get {
                return this.valueType;
            }
            set {
                this.valueType = value;
            }
        }
        public Type OwnerType {
            get {
                return this.ownerType;
            }
            set {
                this.ownerType = value;
            }
        }
        public object DefaultValue {
            get {
                return this.defaultValue;
            }
            set {
                this.defaultValue = value;
            }
        }
        public bool IsAutoCreated {
            get {
                return this.isAutoCreated;
            }
            set {
                this.isAutoCreated = value;
            }
        }
        /// <summary>
        /// Arguments are, in order, name, default, value type and owner type. A value type
        /// implementing IItemContainer, such as ChildList&lt;string&gt;, marks the key
        /// auto-created, so GetValue builds an instance rather than returning the default.
        /// </summary>
        public PropertyKey(string a, object b, Type c, Type d) {
            this.Name = a;
            this.DefaultValue = b;
            this.ValueType = c;
            this.OwnerType = d;
            if (typeof(IItemContainer).IsAssignableFrom(c)) {
                this.IsAutoCreated = true;
            }
        }
        /// <summary>
        /// Maps each owner type to its keys by lower-cased name; filled as bag classes initialize
        /// their static key fields.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, PropertyKey>> registry = new Dictionary<Type, Dictionary<string, PropertyKey>>();
        /// <summary>
        /// Returns only keys registered with exactly this owner, not those of base classes; throws
        /// KeyNotFoundException when none are registered, including before the class's key fields
        /// have been initialized.
        /// </summary>
        public static Dictionary<string, PropertyKey> GetRegistry(Type a) {
            return registry[a];
        }
        /// <summary>
        /// Used by the static key fields of each bag class, so registration is a side effect of
        /// field initialization.
        /// </summary>
        public static PropertyKey Create(string a, object b, Type c, Type d) {
            var pd = new PropertyKey(a, b, c, d);
            PropertyKey.Register(pd);
            return pd;
        }
        /// <summary>
        /// Names are lower-cased with the invariant culture before Add, so two keys of one owner
        /// that differ only in case, such as Left and left, throw ArgumentException; one name under
        /// different owners, like Left on BorderSet and on CellPadding2, is allowed.
        /// </summary>
        public static void Register(PropertyKey a) {
            Dictionary<string, PropertyKey> typePds;
            if (!registry.TryGetValue(a.OwnerType, out typePds)) {
                typePds = new Dictionary<string, PropertyKey>();
                registry[a.OwnerType] = typePds;
            }
            typePds.Add(a.Name.ToLowerInvariant(), a);
        }
    }
}
namespace GrapeCity.Documents.Excel {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// List that keeps parent links: added items point at the list, and additions are reported up
    /// to the nearest PropertyBag so its cached JSON is cleared. Implementing IItemContainer makes
    /// keys of this type auto-created and lets ToKeyValueList drop the list while empty.
    /// </summary>
    internal class ChildList<T> : IItemContainer, IHasParent, IList<T>, ICloneable {
        public Type ItemType {
            get {
                return typeof(T);
            }
        }
        private List<T> items = new List<T>();
        /// <summary>
        /// Set by the PropertyBag that stores this list; NotifyChanged starts its climb here.
        /// </summary>
        private IHasParent parent = null;
        public IHasParent Parent {
            get {
                return this.parent;
            }
            set {
                this.parent = value;
            }
        }
        /// <summary>
        /// Only items implementing IHasParent, such as bag subclasses, get a link; strings and
        /// numbers are stored without one.
        /// </summary>
        private void Attach(object a) {
            if (a is IHasParent node) {
                node.Parent = this;
            }
        }
        /// <summary>
        /// Same climb as PropertyBag.InvalidateJson: stops at the first bag, whose own invalidation
        /// continues upward. A list with no parent, such as a fresh clone, reaches no bag.
        /// </summary>
        private void NotifyChanged() {
            for (IHasParent node = this.parent; node != null; node = node.Parent) {
                if (node is PropertyBag bag) {
                    bag.InvalidateJson();
                    return;
                }
            }
        }
        /// <summary>
        /// Clears the link only when it points at this list, so an item since attached elsewhere
        /// keeps its current parent.
        /// </summary>
        private void Detach(object a) {
            if (a is IHasParent node && node.Parent == this) {
                node.Parent = null;
            }
        }
        public T this[int index] {
            get {
                return this.items[index];
            }
            set {
                this.items[index] = value;
            }
        }
        public int Count {
            get {
                return this.items.Count;
            }
        }
        public bool IsReadOnly {
            get {
                return false;
            }
        }
        /// <summary>
        /// Untyped overload; the cast throws InvalidCastException for an item that is not a T,
        /// before anything is added.
        /// </summary>
        public void Add(object item) {
            this.items.Add((T)item);
            this.Attach(item);
            this.NotifyChanged();
        }
        public void Add(T item) {
            this.items.Add(item);
            this.Attach(item);
            this.NotifyChanged();
        }
        public void Clear() {
            foreach (var item in this.items) {
                if (item is IHasParent node) {
                    node.Parent = null;
                }
            }
            this.items.Clear();
        }
        /// <summary>
        /// Rebuilds through Add, so cloned items get the new list as parent; the new list itself
        /// has no parent until a bag stores it. Cloneable items are deep copied, others shared.
        /// </summary>
        public object Clone() {
            var newList = new ChildList<T>();
            foreach (T item in this) {
                if (item is ICloneable clone) {
                    newList.Add((T)clone.Clone());
                } else {
                    newList.Add((T)item);
                }
            }
            return newList;
        }
        /// <summary>
        /// Contains, IndexOf and Remove compare with the items' Equals, which for PropertyBag items
        /// is JSON equality, so two distinct stops with the same position and color match each
        /// other.
        /// </summary>
        public bool Contains(T a) {
            return this.items.Contains(a);
        }
        public void CopyTo(T[] a, int b) {
            this.items.CopyTo(a, b);
        }
        public IEnumerator<T> GetEnumerator() {
            return this.items.GetEnumerator();
        }
        public int IndexOf(T a) {
            return this.items.IndexOf(a);
        }
        public void Insert(int a, T b) {
            this.items.Insert(a, b);
            this.Attach(b);
            this.NotifyChanged();
        }
        public bool Remove(T a) {
            this.Detach(a);
            return this.items.Remove(a);
        }
        public void RemoveAt(int a) {
            this.Detach(this.items[a]);
            this.items.RemoveAt(a);
        }
        IEnumerator IEnumerable.GetEnumerator() {
            return this.items.GetEnumerator();
        }
    }
}
namespace GrapeCity.Documents.Excel {
    using System.Linq;
    /// <summary>
    /// Font settings in which family name and variant share one stored string of the form
    /// name:variant; the FamilyName and FamilyVariant accessors split and rebuild it.
    /// </summary>
    internal class HtmlFontInfo : PropertyBag {
        /// <summary>
        /// Neither a container key nor given a default, so HtmlFont reads null until a style bag is
        /// set; setting one makes this bag its parent.
        /// </summary>
        public static readonly PropertyKey HtmlFontKey = PropertyKey.Create("HtmlFont", null, typeof(HtmlFontStyle), typeof(HtmlFontInfo));
        public HtmlFontStyle HtmlFont {
            get {
                return this.GetTypedValue<HtmlFontStyle>(HtmlFontInfo.HtmlFontKey);
            }
            set {
                this.SetValue(HtmlFontInfo.HtmlFontKey, value);
            }
        }
        public static readonly PropertyKey ColorKey = PropertyKey.Create("Color", null, typeof(string), typeof(HtmlFontInfo));
        public string Color {
            get {
                return this.GetTypedValue<string>(HtmlFontInfo.ColorKey);
            }
            set {
                this.SetValue(HtmlFontInfo.ColorKey, value);
            }
        }
        /// <summary>
        /// Holds both family parts: "Sans:Bold" gives FamilyName Sans and FamilyVariant Bold, while
        /// "Bold" with no colon gives no name and variant Bold.
        /// </summary>
        public static readonly PropertyKey FamilyKey = PropertyKey.Create("Family", null, typeof(string), typeof(HtmlFontInfo));
        public string FamilyName {
            get {
                var value = this.GetTypedValue<string>(HtmlFontInfo.FamilyKey);
                // A value without a colon counts as a bare variant, so the name reads null.
                if (value != null && value.Contains(':')) {
                    return value.Split(':')[0];
                } else {
                    return null;
                }
            }
            set {
                // Keeps the current variant: with "Sans:Bold" stored, setting Serif gives
                // "Serif:Bold"; with nothing stored, setting Sans gives "Sans:" because a null
                // variant concatenates as empty. A null or empty name stores the variant alone,
                // without a colon.
                var famValueOrig = this.FamilyVariant;
                var famValueNew = famValueOrig;
                if (!string.IsNullOrEmpty(value)) {
                    famValueNew = value + ':' + famValueOrig;
                }
                this.SetValue(HtmlFontInfo.FamilyKey, famValueNew);
            }
        }
        public string FamilyVariant {
            get {
                var value = this.GetTypedValue<string>(HtmlFontInfo.FamilyKey);
                if (value != null && value.Contains(':')) {
                    // Takes the segment after the first colon; an empty segment, as in "Sans:",
                    // reads as null.
                    value = value.Split(':')[1];
                }
                if (string.IsNullOrEmpty(value)) {
                    return null;
                }
                return value;
            }
            set {
                // Keeps the current name: with "Sans:" stored, setting Bold gives "Sans:Bold", and
                // setting null gives "Sans:" again. Without a name the variant is stored alone.
                var tmp = this.FamilyName;
                if (!string.IsNullOrEmpty(tmp)) {
                    value = tmp + ':' + value;
                }
                this.SetValue(HtmlFontInfo.FamilyKey, value);
            }
        }
        public static readonly PropertyKey StyleKey = PropertyKey.Create("Style", null, typeof(string), typeof(HtmlFontInfo));
        public string Style {
            get {
                return this.GetTypedValue<string>(HtmlFontInfo.StyleKey);
            }
            set {
                this.SetValue(HtmlFontInfo.StyleKey, value);
            }
        }
        public static readonly PropertyKey WeightKey = PropertyKey.Create("Weight", null, typeof(string), typeof(HtmlFontInfo));
        public string Weight {
            get {
                return this.GetTypedValue<string>(HtmlFontInfo.WeightKey);
            }
            set {
                this.SetValue(HtmlFontInfo.WeightKey, value);
            }
        }
        public static readonly PropertyKey SizeKey = PropertyKey.Create("Size", null, typeof(string), typeof(HtmlFontInfo));
        public string Size {
            get {
                return this.GetTypedValue<string>(HtmlFontInfo.SizeKey);
            }
            set {
                this.SetValue(HtmlFontInfo.SizeKey, value);
            }
        }
        /// <summary>
        /// Unset reads return Bottom.
        /// </summary>
        public static readonly PropertyKey VerticalAlignmentKey = PropertyKey.Create("VerticalAlignment", global::GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2.Bottom, typeof(global::GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2), typeof(HtmlFontInfo));
        public global::GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2 VerticalAlignment {
            get {
                return this.GetTypedValue<global::GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>(HtmlFontInfo.VerticalAlignmentKey);
            }
            set {
                this.SetValue(HtmlFontInfo.VerticalAlignmentKey, value);
            }
        }
        /// <summary>
        /// Unset reads return None.
        /// </summary>
        public static readonly PropertyKey TextDecorationKey = PropertyKey.Create("TextDecoration", global::GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration.None, typeof(global::GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration), typeof(HtmlFontInfo));
        public global::GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration TextDecoration {
            get {
                return this.GetTypedValue<global::GrapeCity.Documents.Excel.AutoIo.Styles.TextDecoration>(HtmlFontInfo.TextDecorationKey);
            }
            set {
                this.SetValue(HtmlFontInfo.TextDecorationKey, value);
            }
        }
    }
}
namespace GrapeCity.Documents.Excel {
    using System.Collections.Generic;
    /// <summary>
    /// Italic, bold, size and family list of a font; unset flags read false and the size 0.
    /// </summary>
    internal class HtmlFontStyle : PropertyBag {
        public static readonly PropertyKey ItalicKey = PropertyKey.Create("Italic", false, typeof(bool), typeof(HtmlFontStyle));
        public bool Italic {
            get {
                return this.GetTypedValue<bool>(HtmlFontStyle.ItalicKey);
            }
            set {
                this.SetValue(HtmlFontStyle.ItalicKey, value);
            }
        }
        public static readonly PropertyKey BoldKey = PropertyKey.Create("Bold", false, typeof(bool), typeof(HtmlFontStyle));
        public bool Bold {
            get {
                return this.GetTypedValue<bool>(HtmlFontStyle.BoldKey);
            }
            set {
                this.SetValue(HtmlFontStyle.BoldKey, value);
            }
        }
        public static readonly PropertyKey SizeKey = PropertyKey.Create("Size", 0d, typeof(double), typeof(HtmlFontStyle));
        public double Size {
            get {
                return this.GetTypedValue<double>(HtmlFontStyle.SizeKey);
            }
            set {
                this.SetValue(HtmlFontStyle.SizeKey, value);
            }
        }
        public static readonly PropertyKey FontFamilyKey = PropertyKey.Create("FontFamily", null, typeof(ChildList<string>), typeof(HtmlFontStyle));
        /// <summary>
        /// Getter only: GetValue creates and stores the list on first read and callers fill it in
        /// place; the cast works because ChildList&lt;string&gt; implements IList&lt;string&gt;.
        /// </summary>
        public IList<string> FontFamily {
            get {
                return this.GetTypedValue<IList<string>>(HtmlFontStyle.FontFamilyKey);
            }
        }
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Base for bags whose instances start sealed, so merges treat each one as a single value:
    /// MergeFrom keeps one already present and MergeReplacing swaps it whole. Clone runs this
    /// constructor again, so clones are sealed as well.
    /// </summary>
    internal class FlaggedPropertyBag : PropertyBag {
        public FlaggedPropertyBag() {
            base.IsSealed = true;
        }
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Sealed fill made of a pattern and two colors; the pattern reads None and the colors null
    /// when unset.
    /// </summary>
    internal class PatternFill : FlaggedPropertyBag {
        /// <summary>
        /// The name string given here, not the property name PatternType, is what appears in the
        /// JSON and the registry.
        /// </summary>
        public static readonly PropertyKey PatternTypeKey = PropertyKey.Create("PatterType", global::GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern.None, typeof(global::GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern), typeof(PatternFill));
        public global::GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern PatternType {
            get {
                return this.GetTypedValue<global::GrapeCity.Documents.Excel.AutoIo.Styles.BrushPattern>(PatternFill.PatternTypeKey);
            }
            set {
                this.SetValue(PatternFill.PatternTypeKey, value);
            }
        }
        public static readonly PropertyKey ForegroundKey = PropertyKey.Create("Foreground", null, typeof(string), typeof(PatternFill));
        public string Foreground {
            get {
                return this.GetTypedValue<string>(PatternFill.ForegroundKey);
            }
            set {
                this.SetValue(PatternFill.ForegroundKey, value);
            }
        }
        public static readonly PropertyKey BackgroundKey = PropertyKey.Create("Background", null, typeof(string), typeof(PatternFill));
        public string Background {
            get {
                return this.GetTypedValue<string>(PatternFill.BackgroundKey);
            }
            set {
                this.SetValue(PatternFill.BackgroundKey, value);
            }
        }
    }
}
namespace GrapeCity.Documents.Excel {
    using System.Collections;
    /// <summary>
    /// Sealed gradient with a list of stops and five numeric settings, each reading 0 when unset.
    /// </summary>
    internal class GradientFill : FlaggedPropertyBag {
        /// <summary>
        /// Container key: reading Stops on a new fill creates an empty list, and assigning a list
        /// through the setter makes this fill its parent, so later Add calls on it clear the fill's
        /// JSON.
        /// </summary>
        public static readonly PropertyKey StopsKey = PropertyKey.Create("Stops", null, typeof(ChildList<GradientStop2>), typeof(GradientFill));
        public ChildList<GradientStop2> Stops {
            get {
                return this.GetTypedValue<ChildList<GradientStop2>>(GradientFill.StopsKey);
            }
            set {
                this.SetValue(GradientFill.StopsKey, value);
            }
        }
        public static readonly PropertyKey LeftKey = PropertyKey.Create("Left", 0d, typeof(double), typeof(GradientFill));
        public double Left {
            get {
                return this.GetTypedValue<double>(GradientFill.LeftKey);
            }
            set {
                this.SetValue(GradientFill.LeftKey, value);
            }
        }
        public static readonly PropertyKey RightKey = PropertyKey.Create("Right", 0d, typeof(double), typeof(GradientFill));
        public double Right {
            get {
                return this.GetTypedValue<double>(GradientFill.RightKey);
            }
            set {
                this.SetValue(GradientFill.RightKey, value);
            }
        }
        public static readonly PropertyKey TopKey = PropertyKey.Create("Top", 0d, typeof(double), typeof(GradientFill));
        public double Top {
            get {
                return this.GetTypedValue<double>(GradientFill.TopKey);
            }
            set {
                this.SetValue(GradientFill.TopKey, value);
            }
        }
        public static readonly PropertyKey BottomKey = PropertyKey.Create("Bottom", 0d, typeof(double), typeof(GradientFill));
        public double Bottom {
            get {
                return this.GetTypedValue<double>(GradientFill.BottomKey);
            }
            set {
                this.SetValue(GradientFill.BottomKey, value);
            }
        }
        public static readonly PropertyKey DegreeKey = PropertyKey.Create("Degree", 0d, typeof(double), typeof(GradientFill));
        public double Degree {
            get {
                return this.GetTypedValue<double>(GradientFill.DegreeKey);
            }
            set {
                this.SetValue(GradientFill.DegreeKey, value);
            }
        }
        public GradientFill() {
            base.IsSealed = true;
        }
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// One stop of a gradient's Stops list; merges reach it only as part of a list, which is kept
    /// or replaced whole.
    /// </summary>
    internal class GradientStop2 : PropertyBag {
        public static readonly PropertyKey PositionKey = PropertyKey.Create("Position", 0d, typeof(double), typeof(GradientStop2));
        public double Position {
            get {
                return this.GetTypedValue<double>(GradientStop2.PositionKey);
            }
            set {
                this.SetValue(GradientStop2.PositionKey, value);
            }
        }
        public static readonly PropertyKey ColorKey = PropertyKey.Create("Color", null, typeof(string), typeof(GradientStop2));
        public string Color {
            get {
                return this.GetTypedValue<string>(GradientStop2.ColorKey);
            }
            set {
                this.SetValue(GradientStop2.ColorKey, value);
            }
        }
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Eight border lines, none auto-created, so each reads null until a BorderLine is set.
    /// </summary>
    internal class BorderSet : PropertyBag {
        public static readonly PropertyKey LeftKey = PropertyKey.Create("Left", null, typeof(BorderLine), typeof(BorderSet));
        public BorderLine Left {
            get {
                return this.GetTypedValue<BorderLine>(BorderSet.LeftKey);
            }
            set {
                this.SetValue(BorderSet.LeftKey, value);
            }
        }
        public static readonly PropertyKey RightKey = PropertyKey.Create("Right", null, typeof(BorderLine), typeof(BorderSet));
        public BorderLine Right {
            get {
                return this.GetTypedValue<BorderLine>(BorderSet.RightKey);
            }
            set {
                this.SetValue(BorderSet.RightKey, value);
            }
        }
        public static readonly PropertyKey TopKey = PropertyKey.Create("Top", null, typeof(BorderLine), typeof(BorderSet));
        public BorderLine Top {
            get {
                return this.GetTypedValue<BorderLine>(BorderSet.TopKey);
            }
            set {
                this.SetValue(BorderSet.TopKey, value);
            }
        }
        public static readonly PropertyKey BottomKey = PropertyKey.Create("Bottom", null, typeof(BorderLine), typeof(BorderSet));
        public BorderLine Bottom {
            get {
                return this.GetTypedValue<BorderLine>(BorderSet.BottomKey);
            }
            set {
                this.SetValue(BorderSet.BottomKey, value);
            }
        }
        public static readonly PropertyKey HorizontalKey = PropertyKey.Create("Horizontal", null, typeof(BorderLine), typeof(BorderSet));
        public BorderLine Horizontal {
            get {
                return this.GetTypedValue<BorderLine>(BorderSet.HorizontalKey);
            }
            set {
                this.SetValue(BorderSet.HorizontalKey, value);
            }
        }
        public static readonly PropertyKey VerticalKey = PropertyKey.Create("Vertical", null, typeof(BorderLine), typeof(BorderSet));
        public BorderLine Vertical {
            get {
                return this.GetTypedValue<BorderLine>(BorderSet.VerticalKey);
            }
            set {
                this.SetValue(BorderSet.VerticalKey, value);
            }
        }
        public static readonly PropertyKey DiagonalDownKey = PropertyKey.Create("DiagonalDown", null, typeof(BorderLine), typeof(BorderSet));
        /// <summary>
        /// Hides the base Entries: through a BorderSet reference it reads the DiagonalDown line,
        /// and HasEntries below reads DiagonalUp, while code typed as PropertyBag still reaches the
        /// dictionary and the count check.
        /// </summary>
        public BorderLine Entries {
            get {
                return this.GetTypedValue<BorderLine>(BorderSet.DiagonalDownKey);
            }
            set {
                this.SetValue(BorderSet.DiagonalDownKey, value);
            }
        }
        public static readonly PropertyKey DiagonalUpKey = PropertyKey.Create("DiagonalUp", null, typeof(BorderLine), typeof(BorderSet));
        public BorderLine HasEntries {
            get {
                return this.GetTypedValue<BorderLine>(BorderSet.DiagonalUpKey);
            }
            set {
                this.SetValue(BorderSet.DiagonalUpKey, value);
            }
        }
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Style and color of one border; an unset style reads Empty and an unset color null.
    /// </summary>
    internal class BorderLine : PropertyBag {
        public static readonly PropertyKey StyleKey = PropertyKey.Create("Style", global::GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2.Empty, typeof(global::GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2), typeof(BorderLine));
        public global::GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2 Style {
            get {
                return this.GetTypedValue<global::GrapeCity.Documents.Excel.AutoIo.Styles.BorderLineStyle2>(BorderLine.StyleKey);
            }
            set {
                this.SetValue(BorderLine.StyleKey, value);
            }
        }
        public static readonly PropertyKey ColorKey = PropertyKey.Create("Color", null, typeof(string), typeof(BorderLine));
        public string Color {
            get {
                return this.GetTypedValue<string>(BorderLine.ColorKey);
            }
            set {
                this.SetValue(BorderLine.ColorKey, value);
            }
        }
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Alignment settings; unset reads give, in declaration order, Left, Bottom, false, -1, false
    /// and -1.
    /// </summary>
    internal class CellAlignment : PropertyBag {
        public static readonly PropertyKey HalignKey = PropertyKey.Create("Halign", global::GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2.Left, typeof(global::GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2), typeof(CellAlignment));
        public global::GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2 Halign {
            get {
                return this.GetTypedValue<global::GrapeCity.Documents.Excel.AutoIo.Styles.HorizontalAlignment2>(CellAlignment.HalignKey);
            }
            set {
                this.SetValue(CellAlignment.HalignKey, value);
            }
        }
        public static readonly PropertyKey ValignKey = PropertyKey.Create("Valign", global::GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2.Bottom, typeof(global::GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2), typeof(CellAlignment));
        public global::GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2 Valign {
            get {
                return this.GetTypedValue<global::GrapeCity.Documents.Excel.AutoIo.Styles.VerticalAlignment2>(CellAlignment.ValignKey);
            }
            set {
                this.SetValue(CellAlignment.ValignKey, value);
            }
        }
        public static readonly PropertyKey WordWrapKey = PropertyKey.Create("WordWrap", false, typeof(bool), typeof(CellAlignment));
        public bool WordWrap {
            get {
                return this.GetTypedValue<bool>(CellAlignment.WordWrapKey);
            }
            set {
                this.SetValue(CellAlignment.WordWrapKey, value);
            }
        }
        public static readonly PropertyKey TextIndentKey = PropertyKey.Create("TextIndent", -1, typeof(int), typeof(CellAlignment));
        public int TextIndent {
            get {
                return this.GetTypedValue<int>(CellAlignment.TextIndentKey);
            }
            set {
                this.SetValue(CellAlignment.TextIndentKey, value);
            }
        }
        public static readonly PropertyKey ShrinkToFitKey = PropertyKey.Create("ShrinkToFit", false, typeof(bool), typeof(CellAlignment));
        public bool ShrinkToFit {
            get {
                return this.GetTypedValue<bool>(CellAlignment.ShrinkToFitKey);
            }
            set {
                this.SetValue(CellAlignment.ShrinkToFitKey, value);
            }
        }
        /// <summary>
        /// The default is written -1d so it is boxed as a double; a plain -1 would box an int and
        /// the getter's cast to double would throw.
        /// </summary>
        public static readonly PropertyKey TextOrientationKey = PropertyKey.Create("TextOrientation", -1d, typeof(double), typeof(CellAlignment));
        public double TextOrientation {
            get {
                return this.GetTypedValue<double>(CellAlignment.TextOrientationKey);
            }
            set {
                this.SetValue(CellAlignment.TextOrientationKey, value);
            }
        }
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Format code and standard flag; an unset code reads null and the flag false.
    /// </summary>
    internal class NumberFormatInfo2 : PropertyBag {
        public static readonly PropertyKey FormatCodeKey = PropertyKey.Create("FormatCode", null, typeof(string), typeof(NumberFormatInfo2));
        public string FormatCode {
            get {
                return this.GetTypedValue<string>(NumberFormatInfo2.FormatCodeKey);
            }
            set {
                this.SetValue(NumberFormatInfo2.FormatCodeKey, value);
            }
        }
        public static readonly PropertyKey IsStandardKey = PropertyKey.Create("IsStandard", false, typeof(bool), typeof(NumberFormatInfo2));
        public bool IsStandard {
            get {
                return this.GetTypedValue<bool>(NumberFormatInfo2.IsStandardKey);
            }
            set {
                this.SetValue(NumberFormatInfo2.IsStandardKey, value);
            }
        }
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Declares no keys, so GetRegistry for this type throws unless some key is registered with it
    /// as owner.
    /// </summary>
    internal class ReservedStyleOne : PropertyBag {
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Same shape as ReservedStyleOne but a separate type, so the two never compare equal.
    /// </summary>
    internal class ReservedStyleTwo : PropertyBag {
    }
}
namespace GrapeCity.Documents.Excel {
    /// <summary>
    /// Four integer paddings, each read as -1 when unset; the defaults are boxed ints, matching the
    /// int value type that the getters unbox.
    /// </summary>
    internal class CellPadding2 : PropertyBag {
        public static readonly PropertyKey LeftKey = PropertyKey.Create("Left", (-1), typeof(int), typeof(CellPadding2));
        public int Left {
            get {
                return this.GetTypedValue<int>(CellPadding2.LeftKey);
            }
            set {
                this.SetValue(CellPadding2.LeftKey, value);
            }
        }
        public static readonly PropertyKey RightKey = PropertyKey.Create("Right", (-1), typeof(int), typeof(CellPadding2));
        public int Right {
            get {
                return this.GetTypedValue<int>(CellPadding2.RightKey);
            }
            set {
                this.SetValue(CellPadding2.RightKey, value);
            }
        }
        public static readonly PropertyKey TopKey = PropertyKey.Create("Top", (-1), typeof(int), typeof(CellPadding2));
        public int Top {
            get {
                return this.GetTypedValue<int>(CellPadding2.TopKey);
            }
            set {
                this.SetValue(CellPadding2.TopKey, value);
            }
        }
        public static readonly PropertyKey BottomKey = PropertyKey.Create("Bottom", (-1), typeof(int), typeof(CellPadding2));
        public int Bottom {
            get {
                return this.GetTypedValue<int>(CellPadding2.BottomKey);
            }
            set {
                this.SetValue(CellPadding2.BottomKey, value);
            }
        }
    }
}
