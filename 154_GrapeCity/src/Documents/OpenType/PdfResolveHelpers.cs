/*
 * Resolves raw PDF values (indirect references, dictionary entries and array items) into typed
 * objects, and caches each result under its object ID in the document so that later lookups of
 * that ID return the same instance. ResolveObject does the core work. The dictionary and array
 * getters call it and write the typed result back into their container, the wrapper and inline
 * variants forward to it, and ResolveList and ResolveCollection call it once per element. Each
 * parse step is bracketed by BeginParseValue and EndOperation on the static parser log when one is
 * set. CidSystemInfo holds the registry, ordering and supplement of a CID character collection and
 * converts them to and from a PDF dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Common;

namespace GrapeCity.Documents.OpenType
{
    internal static class PdfResolveHelpers
    {
        /// <summary>
        /// Turns an object already registered under objId into T. If the cast fails, it logs a
        /// warning naming the ID, the actual type and the expected type, then returns func's
        /// result, or null when func is null. That fallback is not registered, so the next lookup
        /// of the same ID hits the same mismatch again.
        /// </summary>
        private static T CastExisting<T>(PdfObjID objId, IPdfObject pdfObject, EldeRaDocument eldeRaDocument, Func<T> func) where T : class, IPdfObject
        {
            T result;
            // This is true when T is WidgetAnnotation or one of its base types or interfaces, so a
            // Field found under the ID is answered with its first widget instead of the field
            // itself.
            if (typeof(T).IsAssignableFrom(typeof(WidgetAnnotation)))
            {
                var field = pdfObject as Field;
                if (field != null && field.Widgets.Count > 0)
                    return (T)(object)field.Widgets[0];
            }
            result = pdfObject as T;
            if ((object)result != null)
                return result;
            EldeRaDocument.ParserLog?.AddItem(
                new LogEntry(LogEntrySeverity.Warning,
                string.Format(Strings.ParserInvalidTypeOfReferencedObject, objId, pdfObject.GetType(), typeof(T))));
            if (func != null)
                result = func();
            else
                result = default(T);
            return result;
        }

        /// <summary>
        /// Builds a fallback with func, marks it WasLoaded and registers it under objId, so later
        /// lookups of that ID reuse it instead of building another. It returns null when func is
        /// null or returns null, and nothing is registered when the ID is empty.
        /// </summary>
        private static T CreateDefault<T>(PdfObjID objId, EldeRaDocument eldeRaDocument, Func<T> func) where T : class, IPdfObject
        {
            var result = default(T);
            if (func != null)
            {
                result = func();
                if (result != null)
                {
                    result.WasLoaded = true;
                    if (!objId.IsEmpty())
                        eldeRaDocument.RegisterObject(objId, result);
                }
            }
            return result;
        }

        /// <summary>
        /// func supplies a default when nothing can be built, and func2 constructs T from a
        /// TPdfBase. A reference is first looked up in the document's cache, then resolved to
        /// TPdfBase, and otherwise replaced by a registered default. A value that is already T is
        /// returned as is. A direct TPdfBase is built under its own ObjID. Anything else is logged
        /// and replaced by an unregistered default.
        /// </summary>
        public static T ResolveObject<T, TPdfBase>(EldeRaDocument eldeRaDocument, IPdfObject pdfObject, Func<T> func, Func<EldeRaDocument, TPdfBase, T> func2)
            where T : class, IPdfObject
            where TPdfBase : class, IPdfObject
        {
            // Null input returns func's default without opening a parse step in the log.
            if (pdfObject == null)
            {
                if (func == null)
                    return default(T);
                return func();
            }
            // No branch returns between here and EndOperation, so every BeginParseValue opened
            // here is closed.
            EldeRaDocument.ParserLog?.BeginParseValue(typeof(T), pdfObject);
            T t = default(T);
            TPdfBase pdfBase = null;
            var objId = PdfObjID.Empty;
            bool create = false;
            if (pdfObject is IPdfRef pdfRef)
            {
                // With no document passed in, the reference's own document is used for every later
                // lookup and registration.
                if (eldeRaDocument == null)
                    eldeRaDocument = pdfRef.Ref.Doc;
                objId = pdfRef.Ref.ObjID;
                // This is checked before resolving, so two references to one object ID yield the
                // same instance.
                var pdfObject2 = eldeRaDocument.FindObject(objId);
                if (pdfObject2 != null)
                {
                    t = CastExisting(objId, pdfObject2, eldeRaDocument, func);
                }
                else if (pdfRef.TryResolve(out pdfBase, false))
                {
                    // The reference resolved to a TPdfBase, so construction is left to the create
                    // block below, under the reference's ID.
                    create = true;
                }
                else
                {
                    // The reference could not be resolved to TPdfBase, so a default is registered
                    // under its ID and later lookups stop retrying.
                    t = CreateDefault(objId, eldeRaDocument, func);
                }
            }
            else if (pdfObject is T)
            {
                t = pdfObject as T;
            }
            else if ((pdfBase = pdfObject as TPdfBase) == null)
            {
                // The value is neither T nor TPdfBase; the default is built under an empty ID, so
                // it is not registered.
                EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidPdfObject.CantConvert(pdfObject, typeof(T)));
                t = CreateDefault(PdfObjID.Empty, eldeRaDocument, func);
            }
            else
            {
                // A direct TPdfBase carries its own ID; if that ID is empty, the result is built
                // but never registered.
                objId = pdfBase.ObjID;
                create = true;
            }
            if (create)
            {
                IPdfObject pdfObject4 = null;
                // For a direct TPdfBase with an ID this is the only cache lookup, and an object
                // already registered there wins over building a new one.
                if (!objId.IsEmpty())
                    pdfObject4 = eldeRaDocument.FindObject(objId);
                if (pdfObject4 != null)
                {
                    t = CastExisting(objId, pdfObject4, eldeRaDocument, func);
                }
                else
                {
                    // func2 is called without a null check, so every caller whose input can reach
                    // this path must supply it.
                    t = func2(eldeRaDocument, pdfBase);
                    if (t != null)
                    {
                        // Registering the result means the FindObject checks above return it on
                        // the next resolve of this ID.
                        t.WasLoaded = true;
                        if (!objId.IsEmpty())
                            eldeRaDocument.RegisterObject(objId, t);
                    }
                }
            }
            EldeRaDocument.ParserLog?.EndOperation();
            return t;
        }

        /// <summary>
        /// A value that is already T is returned without logging. Otherwise the value is resolved,
        /// and a non-null result is written back with SetSilent so that the next read takes the
        /// fast path. When the key is missing and obj comes back null, func's default is returned
        /// and stored under the key.
        /// </summary>
        public static T GetDictObject<T, TPdfBase>(this IPdfDict pdfDict, PdfName pdfName, EldeRaDocument eldeRaDocument, Func<T> func, Func<EldeRaDocument, TPdfBase, T> func2)
        where T : class, IPdfObject where TPdfBase : class, IPdfObject
        {
            if (pdfDict.TryGetValue(pdfName, out var obj) && obj is T t)
                return t;
            var t2 = ResolveObject(eldeRaDocument, obj, func, func2);
            if (t2 != null)
                pdfDict.SetSilent(pdfName, t2);
            return t2;
        }

        /// <summary>
        /// With no default factory, a missing or unconvertible value yields null and nothing is
        /// written back.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T GetDictObjectInline<T, TPdfBase>(this IPdfDict pdfDict, PdfName pdfName, EldeRaDocument eldeRaDocument, Func<EldeRaDocument, TPdfBase, T> func)
            where T : class, IPdfObject
            where TPdfBase : class, IPdfObject =>
            GetDictObject(pdfDict, pdfName, eldeRaDocument, null, func);

        /// <summary>
        /// A negative index or one at or past Count returns null without calling either factory;
        /// for example, index 3 on a 3-element array returns null. A resolved, non-null item
        /// replaces the raw entry in pdfArray.Array at the same index.
        /// </summary>
        public static T GetArrayObject<T, TPdfBase>(
            this IPdfArray pdfArray, int index, EldeRaDocument eldeRaDocument, Func<T> defaultFunc, Func<EldeRaDocument, TPdfBase, T> func)
            where T : class, IPdfObject
            where TPdfBase : class, IPdfObject
        {
            if (index < 0 || index >= pdfArray.Count())
                return default(T);
            var pdfObject = pdfArray.GetItem(index);
            if (pdfObject is T t)
                return t;
            var t2 = ResolveObject(eldeRaDocument, pdfObject, defaultFunc, func);
            if (t2 != null)
                pdfArray.Array[index] = t2;
            return t2;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T GetArrayObjectInline<T, TPdfBase>(this IPdfArray pdfArray, int index, EldeRaDocument eldeRaDocument, Func<EldeRaDocument, TPdfBase, T> func)
                    where T : class, IPdfObject
                    where TPdfBase : class, IPdfObject =>
                    GetArrayObject(pdfArray, index, eldeRaDocument, null, func);

        /// <summary>
        /// Forwards to ResolveObject, narrowing T to PdfWrapperBase.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T ResolveWrapper<T, TPdfBase>(EldeRaDocument eldeRaDocument, IPdfObject pdfObject, Func<T> func, Func<EldeRaDocument, TPdfBase, T> func2)
            where T : PdfWrapperBase
            where TPdfBase : class, IPdfObject =>
            ResolveObject(eldeRaDocument, pdfObject, func, func2);

        /// <summary>
        /// Same as ResolveWrapper with no default factory, so a failed resolve returns null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T ResolveWrapperInline<T, TPdfBase>(EldeRaDocument eldeRaDocument, IPdfObject pdfObject, Func<EldeRaDocument, TPdfBase, T> func)
            where T : PdfWrapperBase
            where TPdfBase : class, IPdfObject =>
            ResolveObject(eldeRaDocument, pdfObject, null, func);

        /// <summary>
        /// Forwards to GetDictObject, including its write-back of the resolved wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T GetDictWrapper<T, TPdfBase>(this IPdfDict pdfDict, PdfName pdfName, EldeRaDocument eldeRaDocument, Func<T> func, Func<EldeRaDocument, TPdfBase, T> func2)
            where T : PdfWrapperBase
            where TPdfBase : class, IPdfObject =>
            GetDictObject(pdfDict, pdfName, eldeRaDocument, func, func2);

        /// <summary>
        /// Uses no default factory; a missing or unconvertible value yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T GetDictWrapperInline<T, TPdfBase>(this IPdfDict pdfDict, PdfName pdfName, EldeRaDocument eldeRaDocument, Func<EldeRaDocument, TPdfBase, T> func)
            where T : PdfWrapperBase
            where TPdfBase : class, IPdfObject =>
            GetDictWrapper(pdfDict, pdfName, eldeRaDocument, null, func);

        /// <summary>
        /// Forwards unchanged to GetArrayObject, including its in-place replacement of the array
        /// item.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T GetArrayWrapper<T, TPdfBase>(
            this IPdfArray pdfArray, int index, EldeRaDocument eldeRaDocument, Func<T> defaultFunc, Func<EldeRaDocument, TPdfBase, T> func)
            where T : class, IPdfObject
            where TPdfBase : class, IPdfObject =>
            GetArrayObject(pdfArray, index, eldeRaDocument, defaultFunc, func);

        /// <summary>
        /// Uses no default factory; an out-of-range or unconvertible item yields null.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static T GetArrayWrapperInline<T, TPdfBase>(this IPdfArray pdfArray, int index, EldeRaDocument eldeRaDocument, Func<EldeRaDocument, TPdfBase, T> func)
            where T : PdfWrapperBase
            where TPdfBase : class, IPdfObject =>
            GetArrayWrapper(pdfArray, index, eldeRaDocument, null, func);

        /// <summary>
        /// Returns a plain IList&lt;T&gt; that is never registered, so each call builds a new list,
        /// although its elements are cached by ResolveObject. A single non-array value becomes a
        /// one-element list. When allowNulls is false, any element that resolves to null discards
        /// the whole list and null is returned.
        /// </summary>
        public static IList<T> ResolveList<T, TPdfBase>(EldeRaDocument eldeRaDocument, IPdfObject pdfObject, bool allowNulls, Func<EldeRaDocument, TPdfBase, T> func)
            where T : class, IPdfObject
            where TPdfBase : class, IPdfObject
        {
            if (pdfObject == null)
                return null;
            EldeRaDocument.ParserLog?.BeginParseValue(typeof(List<T>), pdfObject);
            IList<T> list;
            if (pdfObject is IPdfRef pdfRef)
            {
                if (eldeRaDocument == null)
                    eldeRaDocument = pdfRef.Ref.Doc;
                var objId = pdfRef.Ref.ObjID;
                IPdfObject validObject = eldeRaDocument.FindObject(objId);
                if (validObject != null)
                {
                    // A cached T under the reference ID becomes a one-element list, and any other
                    // cached object is used only if it is an IList<T>; otherwise the result is
                    // null.
                    list = validObject is T t ? new List<T> { t } : validObject as IList<T>;
                    EldeRaDocument.ParserLog?.EndOperation();
                    return list;
                }
                // An unresolvable reference yields a null list.
                pdfObject = pdfRef.Resolve();
                if (pdfObject == null)
                {
                    list = null;
                    EldeRaDocument.ParserLog?.EndOperation();
                    return list;
                }
            }
            else
            {
                // A direct array with an ID reuses a cached object only if it is an IList<T>;
                // otherwise the result is null.
                PdfObjID objId = pdfObject.ObjID;
                if (pdfObject is IPdfArray && !objId.IsEmpty())
                {
                    var pdfObject3 = eldeRaDocument.FindObject(objId);
                    if (pdfObject3 != null)
                    {
                        list = pdfObject3 as IList<T>;
                        EldeRaDocument.ParserLog?.EndOperation();
                        return list;
                    }
                }
            }
            list = new List<T>();
            if (pdfObject is IPdfArray pdfArray)
            {
                foreach (var v in pdfArray.Array)
                {
                    T item = ResolveObject<T, TPdfBase>(eldeRaDocument, v, null, func);
                    // For example, elements [a, x, c] where x resolves to null give null when
                    // allowNulls is false and [a, null, c] when it is true.
                    if (item == null && !allowNulls)
                    {
                        list = null;
                        break;
                    }
                    list.Add(item);
                }
            }
            else
            {
                T item2 = ResolveObject<T, TPdfBase>(eldeRaDocument, pdfObject, null, func);
                if (item2 == null && !allowNulls)
                    list = null;
                else
                    list.Add(item2);
            }
            EldeRaDocument.ParserLog?.EndOperation();
            return list;
        }

        /// <summary>
        /// func creates the collection, func2 builds each item, wrapSingleItem lets a non-array
        /// value become a one-element collection, and skipOwned drops items that already have an
        /// Owner. Items are de-duplicated with Contains. An array-backed collection is registered
        /// under its ID and is indirect exactly when that ID is non-empty.
        /// </summary>
        public static TCollBase ResolveCollection<TCollBase, TItem, TPdfBase>(
            EldeRaDocument eldeRaDocument, IPdfObject pdfObject, bool wrapSingleItem, bool skipOwned, Func<TCollBase> func,
            Func<EldeRaDocument, TPdfBase, TItem> func2)
            where TCollBase : PdfCollection<TItem>
            where TItem : class, IPdfObject
            where TPdfBase : class, IPdfObject
        {
            if (pdfObject == null)
            {
                if (func == null)
                    return default(TCollBase);
                return func();
            }
            EldeRaDocument.ParserLog?.BeginParseValue(typeof(TCollBase), pdfObject);
            TCollBase tCollBase;
            PdfObjID objId;
            if (pdfObject is IPdfRef pdfRef)
            {
                if (eldeRaDocument == null)
                    eldeRaDocument = pdfRef.Ref.Doc;
                objId = pdfRef.Ref.ObjID;
                IPdfObject validObject = eldeRaDocument.FindObject(objId);
                if (validObject != null)
                {
                    // A cached single item reached through a reference is wrapped in a new direct
                    // collection, which is not registered under the ID.
                    if (validObject is TItem tItem && wrapSingleItem)
                    {
                        // func is called without a null check here and at the build step below;
                        // only the null-input path tolerates a null func.
                        tCollBase = func();
                        if (tCollBase != null)
                        {
                            tCollBase.IsIndirect = false;
                            tCollBase.ObjectIdentifier = PdfObjID.Empty;
                            tCollBase.Add(tItem);
                        }
                    }
                    else
                    {
                        tCollBase = CastExisting(objId, validObject, eldeRaDocument, func);
                    }
                    EldeRaDocument.ParserLog?.EndOperation();
                    return tCollBase;
                }
                // An unresolvable reference gets a default collection registered under its ID.
                pdfObject = pdfRef.Resolve();
                if (pdfObject == null)
                {
                    tCollBase = CreateDefault(objId, eldeRaDocument, func);
                    EldeRaDocument.ParserLog?.EndOperation();
                    return tCollBase;
                }
            }
            else
            {
                objId = pdfObject.ObjID;
                if (pdfObject is IPdfArray && !objId.IsEmpty())
                {
                    var pdfObject3 = eldeRaDocument.FindObject(objId);
                    if (pdfObject3 != null)
                    {
                        tCollBase = CastExisting(objId, pdfObject3, eldeRaDocument, func);
                        EldeRaDocument.ParserLog?.EndOperation();
                        return tCollBase;
                    }
                }
            }
            tCollBase = func();
            if (pdfObject is IPdfArray pdfArray)
            {
                // The ID comes either from the reference or from the array itself.
                tCollBase.ObjectIdentifier = objId;
                tCollBase.IsIndirect = !objId.IsEmpty();
                tCollBase.BeginUpdate();
                foreach (IPdfObject v in pdfArray.Array)
                {
                    TItem tItem2 = ResolveObject<TItem, TPdfBase>(eldeRaDocument, v, null, func2);
                    // For example, array [r1, r1, r2] gives two items, because the second r1
                    // resolves to the same cached instance and Contains rejects it.
                    if (tItem2 != null && !tCollBase.Contains(tItem2))
                    {
                        // With skipOwned set, every resolved item must implement IOwnedObject, or
                        // this cast throws InvalidCastException.
                        if (!skipOwned || ((IOwnedObject)tItem2).Owner == null)
                        {
                            tCollBase.Add(tItem2);
                        }
                    }
                }
                tCollBase.EndUpdate();
            }
            else if (wrapSingleItem)
            {
                // A single non-array value is wrapped into a direct collection, and its ID is
                // cleared below so the wrapper is not registered.
                tCollBase.IsIndirect = false;
                tCollBase.ObjectIdentifier = PdfObjID.Empty;
                TItem tItem3 = ResolveObject<TItem, TPdfBase>(eldeRaDocument, pdfObject, null, func2);
                if (tItem3 != null && !tCollBase.Contains(tItem3))
                {
                    if (!skipOwned || ((IOwnedObject)tItem3).Owner == null)
                    {
                        tCollBase.BeginUpdate();
                        tCollBase.Add(tItem3);
                        tCollBase.EndUpdate();
                    }
                }
                objId = PdfObjID.Empty;
            }
            // When the value is neither an array nor wrapped, the collection stays empty but is
            // still marked loaded and, with a non-empty ID, registered.
            tCollBase.IsLoaded = true;
            if (!objId.IsEmpty())
                eldeRaDocument.RegisterObject(objId, tCollBase);
            EldeRaDocument.ParserLog?.EndOperation();
            return tCollBase;
        }

        /// <summary>
        /// Like GetDictWrapperInline, but the result is never written back, and a missing key
        /// returns null without calling ResolveObject.
        /// </summary>
        public static T TryGetDictWrapper<T, TPdfBase>(this IPdfDict pdfDict, PdfName pdfName, EldeRaDocument eldeRaDocument, Func<EldeRaDocument, TPdfBase, T> func)
            where T : PdfWrapperBase
            where TPdfBase : class, IPdfObject
        {
            if (!pdfDict.TryGetValue(pdfName, out IPdfObject obj))
                return default(T);
            if (obj is T t)
                return t;
            var t2 = ResolveObject(eldeRaDocument, obj, null, func);
            return t2;
        }

        /// <summary>
        /// Like GetArrayWrapperInline, but the array item is never replaced with the resolved
        /// wrapper.
        /// </summary>
        public static T TryGetArrayWrapper<T, TPdfBase>(
            this IPdfArray pdfArray, int index, EldeRaDocument eldeRaDocument, Func<EldeRaDocument, TPdfBase, T> func)
            where T : PdfWrapperBase
            where TPdfBase : class, IPdfObject
        {
            if (index < 0 || index >= pdfArray.Count())
                return default;
            var pdfObject = pdfArray.GetItem(index);
            if (pdfObject is T t)
                return t;
            var t2 = ResolveObject(eldeRaDocument, pdfObject, null, func);
            return t2;
        }

        /// <summary>
        /// For example, an indirect list of 3 items gives its type name followed by "3 element(s)
        /// (indirect ID …)".
        /// </summary>
        public static string Describe<T>(T t) where T : System.Collections.IList, IPdfObject
        {
            var text = t.GetType().Name + " " + t.Count.ToString() + " element(s)";
            if (t.Indirect)
                text += " (indirect ID " + t.ObjID.ToString() + ")";
            return text;
        }

        /// <summary>
        /// Returns -1 when the key is missing, the item count when the value is a list, and
        /// otherwise 1, or 0 when onlyOneIfNotArray is false; for example, a lone dictionary value
        /// counts as 1 by default.
        /// </summary>
        public static int CountDictItems(IPdfDict pdfDict, PdfName pdfName, bool onlyOneIfNotArray = true)
        {
            if (pdfDict.TryGet(pdfName, out IPdfObject o, true))
            {
                if (o is System.Collections.IList list)
                    return list.Count;
                return onlyOneIfNotArray ? 1 : 0;
            }
            return -1;
        }
    }

    /// <summary>
    /// Holds the registry, ordering and supplement that name a CID font's character collection; its
    /// fields are readonly, so instances cannot change.
    /// </summary>
    internal class CidSystemInfo
    {
        public readonly string Registry;
        public readonly string Ordering;
        public readonly int Supplement;

        /// <summary>
        /// These are shared static instances with supplement 0, for the Identity and UCS orderings.
        /// </summary>
        public static readonly CidSystemInfo Identity = new CidSystemInfo("Adobe", "Identity", 0);
        public static readonly CidSystemInfo Ucs = new CidSystemInfo("Adobe", "UCS", 0);

        public CidSystemInfo(string registry, string ordering, int supplement)
        {
            this.Registry = registry;
            this.Ordering = ordering;
            this.Supplement = supplement;
        }

        /// <summary>
        /// A missing Registry or Ordering becomes null, and a missing Supplement becomes 0.
        /// </summary>
        internal static CidSystemInfo FromPdfDict(IPdfDict pdfDict)
        {
            return new CidSystemInfo(
                pdfDict.GetString(PdfName.Std.Registry, null),
                pdfDict.GetString(PdfName.Std.Ordering, null),
                pdfDict.GetInt(PdfName.Std.Supplement, 0)
            );
        }

        /// <summary>
        /// Null info removes the key. Otherwise an existing dictionary under key is reused, or a
        /// new one is created and set under PdfName.Std.CIDSystemInfo; all three entries are then
        /// overwritten.
        /// </summary>
        internal static void WriteToPdfDict(CidSystemInfo info, IPdfDict pdfDict, PdfName key)
        {
            if (info == null)
            {
                pdfDict.Remove(key);
                return;
            }
            if (!pdfDict.TryGet(key, out IPdfDict prop, true))
            {
                prop = new PdfDict();
                pdfDict.Set(PdfName.Std.CIDSystemInfo, prop);
            }
            prop.Set(PdfName.Std.Registry, PdfString.FromString(info.Registry));
            prop.Set(PdfName.Std.Ordering, PdfString.FromString(info.Ordering));
            prop.Set(PdfName.Std.Supplement, new PdfNumber(info.Supplement));
        }

        /// <summary>
        /// Builds a fresh dictionary on each call, so changes made to the returned dictionary never
        /// affect this instance.
        /// </summary>
        internal PdfDict ToPdfDict()
        {
            PdfDict pdfCIDSysInfo = new PdfDict();
            pdfCIDSysInfo.Set(PdfName.Std.Registry, PdfString.FromString(Registry));
            pdfCIDSysInfo.Set(PdfName.Std.Ordering, PdfString.FromString(Ordering));
            pdfCIDSysInfo.Set(PdfName.Std.Supplement, new PdfNumber(Supplement));
            return pdfCIDSysInfo;
        }
    }
}
