/*
 * Converts plain .NET values into PDF objects, follows references, and runs typed lookups that
 * return a success flag instead of throwing. The TryGet family builds up in layers. TryGetObject
 * unwraps a reference through IPdfRefExt.TryResolve, then accepts either a direct T or the T held
 * inside a PdfIndirectObjectBase. TryGetByPath walks dictionaries and arrays one path element at a
 * time down to a final typed lookup, and the Converted variants pass the fetched value through a
 * transform delegate. TryGetArray and TryGetArrayConverted take a real array or, when asked,
 * promote a single value to a one-element array; IsContentEqual compares two objects structurally,
 * dispatching on the first object's kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Spec
{
    internal static class IPdfObjectExt
    {
        /// <summary>
        /// Puts an object into the state of one just read: its content-changed tracking for doc is
        /// reset, it is flagged as loaded, and its ObjID is marked as not generated.
        /// </summary>
        internal static void MarkLoaded(this IPdfObject pdfObj, EldeRaDocument doc)
        {
            pdfObj.ResetContentChanged(doc);
            pdfObj.WasLoaded = true;
            pdfObj.ObjIDGenerated = false;
        }

        /// <summary>
        /// Unlike IPdfRefExt.Resolve this takes only one step: a reference yields the object cached
        /// or loadable from its xref entry (see TryGetLoadedObject), or null if there is none,
        /// while any non-reference is returned unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static IPdfObject? ResolveRef(IPdfObject ipo)
        {
            IPdfRef ipr = ipo as IPdfRef;
            if (ipr != null)
            {
                IPdfObject ipdfObj;
                if (ipr.TryGetLoadedObject(out ipdfObj))
                    return ipdfObj;
                return null;
            }
            return ipo;
        }

        /// <summary>
        /// Writes obj as a numbered indirect object under its own ObjID; Write must run between
        /// BeginObj and EndObj so the body sits inside the object's bracketing. When the document
        /// asks for comments, the runtime type name is written first.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static void WriteObject(this IPdfObject obj, PdfDocStreamWriter writer, bool addNewLine)
        {
            if (writer.Doc.WriteComments)
                writer.WriteComment(obj.GetType().Name);
            writer.BeginObj(obj.ObjID, addNewLine);
            obj.Write(writer);
            writer.EndObj();
        }

        /// <summary>
        /// Converts object to PdfObject.
        /// </summary>
        public static IPdfObject FromObject(object obj)
        {
            // An existing PDF object passes through untouched, so the conversions below only apply
            // to plain .NET values.
            if (obj is IPdfObject)
                return (IPdfObject)obj;

            // Strings become names, not PDF strings; use PdfStringFromString for text values.
            if (obj is string)
                return new PdfName((string)obj);

            // Booleans map to the shared PdfBool.True and PdfBool.False instances rather than new
            // objects.
            if (obj is bool)
                return (bool)obj ? PdfBool.True : PdfBool.False;

            if (obj is RectangleF)
                return new PdfArray((RectangleF)obj);

            double d;
            // Numeric conversion is tried before the list and dictionary checks, so whatever
            // BitFlags.TryToDouble accepts becomes a single PdfNumber.
            if (BitFlags.TryToDouble(obj, out d))
                return new PdfNumber(d);
            
            // Lists are converted element by element through this same method, so nested lists
            // give nested arrays, and one unsupported element makes the whole call throw.
            if (obj is IList)
            {
                IList list = (IList)obj;
                PdfArray array = new PdfArray();
                foreach (object value in list)
                    array.Add(FromObject(value));
                return array;
            }

            // Only dictionaries keyed by PdfName qualify; for example a Dictionary<string, object>
            // matches none of the checks and reaches the exception.
            IDictionary<PdfName, object> dict = obj as IDictionary<PdfName, object>;
            if (dict != null)
            {
                PdfDict pdict = new PdfDict();
                foreach (KeyValuePair<PdfName, object> p in dict)
                    pdict.Add(p.Key, FromObject(p.Value));
                return pdict;
            }

            throw new ArgumentException("obj");
        }

        /// <summary>
        /// Convert from string to PdfObject.
        /// If s is null returns PdfNull.Instance
        /// If s is an empty string returns PdfString.Empty
        /// Returns PdfString object constructed from s.
        /// </summary>
        public static IPdfObject PdfStringFromString(string s)
        {
            if (s == null)
                return PdfNull.Instance;
            if (s.Length == 0)
                return PdfString.Empty;
            return new PdfString(s);
        }

        /// <summary>
        /// Convert from string to PdfObject.
        /// If s is null returns PdfNull.Instance
        /// If s is an empty string returns PdfName.Std.EmptyName
        /// Returns PdfName object constructed from s.
        /// </summary>
        public static IPdfObject PdfNameFromString(string s)
        {
            if (s == null)
                return PdfNull.Instance;
            if (s.Length == 0)
                return PdfName.Std.EmptyName;
            return new PdfName(s);
        }

        /// <summary>
        /// Succeeds for any non-null name; on null, result is null and false is returned, so a
        /// missing value can be told apart from an empty name.
        /// </summary>
        internal static bool TryGetName(IPdfName? pdfname, bool addWarning, out string? result)
        {
            if (pdfname != null)
            {
                result = pdfname.AsString();
                return true;
            }
            result = null;
            return false;
        }

        internal static bool TryGetString(IPdfString? pdfstring, bool addWarning, out string? result)
        {
            if (pdfstring != null)
            {
                result = pdfstring.AsString();
                return true;
            }
            result = null;
            return false;
        }

        /// <summary>
        /// On null the result is 0 and false; otherwise whatever AsInt yields is returned with
        /// true.
        /// </summary>
        internal static bool TryGetInt(IPdfNumber? pdfnumber, bool addWarning, out int result)
        {
            if (pdfnumber != null)
            {
                result = pdfnumber.AsInt();
                return true;
            }
            result = 0;
            return false;
        }

        /// <summary>
        /// Same contract as TryGetInt, with the value taken through AsFloat.
        /// </summary>
        internal static bool TryGetFloat(IPdfNumber? pdfnumber, bool addWarning, out float result)
        {
            if (pdfnumber != null)
            {
                result = pdfnumber.AsFloat();
                return true;
            }
            result = 0;
            return false;
        }

        /// <summary>
        /// On null the result is false and the method returns false, so callers must use the return
        /// value, not result, to detect a missing entry.
        /// </summary>
        internal static bool TryGetBool(IPdfBool? pdfbool, bool addWarning, out bool result)
        {
            if (pdfbool != null)
            {
                result = pdfbool.AsBool();
                return true;
            }
            result = false;
            return false;
        }

        /// <summary>
        /// A reference is resolved only when T cannot hold the reference itself. If T is IPdfRef or
        /// implements it, the reference is returned as is; any other T goes to TryResolve, which
        /// follows chains and sets isNull for a target PDF null. For a non-reference, isNull tells
        /// whether the object is a PDF null whatever the cast gives. For example, asking for
        /// IPdfDict on a PdfNull returns false with isNull true.
        /// </summary>
        internal static bool TryGetObject<T>(IPdfObject? pdfobj, out T? value, out bool isNull, bool addWarning) where T : IPdfObject
        {
            value = default(T);
            if (pdfobj is IPdfRef ipr)
            {
                if (typeof(IPdfRef).IsAssignableFrom(typeof(T)))
                    isNull = false;
                else
                    return ipr.TryResolve<T>(out value, out isNull, addWarning);
            }
            else
                isNull = pdfobj is IPdfNull;

            T? v;
            if (pdfobj is T)
            {
                v = (T)pdfobj;
                value = v;
                return true;
            }
            else if (pdfobj is PdfIndirectObjectBase obj)
            {
                T? indirectValue;
                IPdfObject innerPdfobj = obj.Value;
                if (innerPdfobj is T)
                {
                    indirectValue = (T)innerPdfobj;
                    value = indirectValue;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// f receives the fetched value plus the isNull flag and decides success itself, so it can
        /// map a null to a default; when the fetch fails, f is not called and value is default(R).
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool TryGetConverted<T, R>(IPdfObject? pdfobj, out R? value, bool addWarning, IDTransformOperator<T, R> f) where T : IPdfObject
        {
            T v;
            bool isNull;
            if (TryGetObject<T>(pdfobj, out v, out isNull, addWarning))
                return f(v, isNull, out value);
            value = default(R);
            return false;
        }

        /// <summary>
        /// path holds PdfName keys for dictionary steps and int indexes for array steps, starting
        /// at pathStartIndex; each recursion consumes one element. Example: path (name A, 2, name
        /// B) on a dictionary looks up A, takes element 2 of that array, then fetches B typed as T.
        /// A step whose element kind does not match the container, or a value midway that is
        /// neither dictionary nor array, ends with false and isNull false.
        /// </summary>
        internal static bool TryGetByPath<T>(IPdfObject? pdfobj, out T? value, out bool isNull, bool addWarning, int pathStartIndex, params object[] path) where T : IPdfObject
        {
            IPdfDict? dict = pdfobj as IPdfDict;
            if (dict != null)
            {
                IPdfName? key = path[pathStartIndex] as IPdfName;
                if (key != null)
                {
                    // Only the last path element uses the typed lookup, so T is checked there
                    // alone; earlier steps fetch any IPdfObject.
                    if (pathStartIndex == path.Length - 1)
                        return dict.TryGet<T>(key.Name, out value, out isNull, addWarning);
                    else
                    {
                        IPdfObject? pdfvalue;
                        if (dict.TryGet<IPdfObject>(key.Name, out pdfvalue, out bool flag, addWarning))
                            return TryGetByPath<T>(pdfvalue, out value, out isNull, addWarning, pathStartIndex + 1, path);
                    }
                }
            }
            else
            {
                IPdfArray? arr = pdfobj as IPdfArray;
                if (arr != null)
                {
                    int nIndex;
                    object oIndex = path[pathStartIndex];
                    // Array steps need a boxed int; a long or any other numeric type ends the walk
                    // with false.
                    if (oIndex is int)
                    {
                        nIndex = (int)oIndex;
                        if (pathStartIndex == path.Length - 1)
                            return arr.TryGet<T>(nIndex, out value, out isNull, addWarning);
                        else
                        {
                            IPdfObject? pdfvalue;
                            if (arr.TryGet<IPdfObject>(nIndex, out pdfvalue, out bool flag, addWarning))
                                return TryGetByPath<T>(pdfvalue, out value, out isNull, addWarning, pathStartIndex + 1, path);
                        }
                    }
                }
            }
            value = default(T);
            isNull = false;
            return false;
        }

        /// <summary>
        /// Same contract as TryGetConverted, with the lookup done by TryGetByPath.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        internal static bool TryGetByPathConverted<T, R>(IPdfObject? pdfobj, out R value, bool addWarning, IDTransformOperator<T, R> f, int pathStartIndex, params object[] path) where T : IPdfObject
        {
            T v;
            bool isNull;
            if (TryGetByPath<T>(pdfobj, out v, out isNull, addWarning, pathStartIndex, path))
                return f(v, isNull, out value);
            value = default(R);
            return false;
        }

        /// <summary>
        /// Can be called if T is a class.
        /// </summary>
        internal static bool TryGetArray<T>(IPdfObject? pdfobj, out T?[]? value, bool alwaysCreateArray, bool addWarning, bool resolveIndirect) where T : IPdfObject
        {
            // Accepts an array, a reference to one, or, with alwaysCreateArray, a single T wrapped
            // as a one-element array; array items are extracted by TryAsArray. When T is a
            // reference type, a reference that does not resolve, or resolves to a non-array,
            // becomes a one-element array holding the reference itself. For other T an unresolved
            // reference fails, and a resolved non-array continues below as if the target had been
            // passed directly.
            IPdfRef? ipr = pdfobj as IPdfRef;
            if (ipr != null)
            {
                IPdfObject? pdfobj2;
                bool isNull;
                if (!ipr.TryResolve<IPdfObject>(out pdfobj2, out isNull, resolveIndirect))
                {
                    if (typeof(IPdfRef).IsAssignableFrom(typeof(T)))
                    {
                        if (alwaysCreateArray)
                        {
                            value = new T?[1];
                            value[0] = (T)(object)ipr;
                            return true;
                        }
                    }
                    value = null;
                    return false;
                }
                else
                {
                    IPdfArray? arr = pdfobj2 as IPdfArray;
                    if (arr != null)
                        return arr.TryAsArray(out value, addWarning, resolveIndirect);
                    // Resolved to something other than an array: a reference-typed T keeps the
                    // reference rather than its target.
                    if (typeof(IPdfRef).IsAssignableFrom(typeof(T)))
                    {
                        if (alwaysCreateArray)
                        {
                            value = new T?[1];
                            value[0] = (T)(object)ipr;
                            return true;
                        }
                        value = null;
                        return false;
                    }
                    else
                        pdfobj = pdfobj2;
                }
            }

            IPdfArray? ipo = pdfobj as IPdfArray;
            if (ipo != null)
                return ipo.TryAsArray(out value, addWarning, resolveIndirect);

            // A lone value is promoted only when alwaysCreateArray is set; for example a single
            // PdfName with T = PdfName gives a one-element array, while without the flag the same
            // input fails.
            if (alwaysCreateArray)
            {
                T? v;
                if (pdfobj is T)
                {
                    v = (T)pdfobj;
                    value = new T?[] { v };
                    return true;
                }
                else if (pdfobj is PdfIndirectObjectBase obj)
                {
                    T? indirectValue;
                    IPdfObject innerPdfobj = obj.Value;
                    if (innerPdfobj is T)
                    {
                        indirectValue = (T)innerPdfobj;
                        value = new T?[] { indirectValue };
                        return true;
                    }
                }
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Can be called if T is a struct.
        /// </summary>
        internal static bool TryGetArrayConverted<T, R>(IPdfObject? pdfobj, out R[]? value, bool alwaysCreateArray, bool addWarning, IDTransformOperator<T, R> f) where T : IPdfObject
        {
            // Mirrors TryGetArray, but each element goes through f and the result holds converted
            // R values, so value types such as numbers can be produced. When a reference is kept
            // in place of its target because T is a reference type, it is converted with isNull
            // false. A single value promoted under alwaysCreateArray succeeds only if f accepts
            // it.
            bool isNull;
            IPdfRef? ipr = pdfobj as IPdfRef;
            if (ipr != null)
            {
                IPdfObject? pdfobj2;
                if (!ipr.TryResolve<IPdfObject>(out pdfobj2, out isNull, addWarning))
                {
                    if (typeof(IPdfRef).IsAssignableFrom(typeof(T)))
                    {
                        R v;
                        if (alwaysCreateArray && f((T)(object)ipr, isNull, out v))
                        {
                            value = new R[] { v };
                            return true;
                        }
                    }
                    value = null;
                    return false;
                }
                else
                {
                    IPdfArray? arr = pdfobj2 as IPdfArray;
                    if (arr != null)
                        return IPdfArrayExt.TryConvertItems<T, R>(arr, out value, addWarning, f);
                    if (typeof(IPdfRef).IsAssignableFrom(typeof(T)))
                    {
                        R v;
                        if (alwaysCreateArray && f((T)(object)ipr, false, out v))
                        {
                            value = new R[] { v };
                            return true;
                        }
                        value = null;
                        return false;
                    }
                    else
                        pdfobj = pdfobj2;
                }
            }

            IPdfArray? ipo = pdfobj as IPdfArray;
            if (ipo != null)
                return IPdfArrayExt.TryConvertItems<T, R>(ipo, out value, addWarning, f);

            // isNull is computed here because the reference branch above may have replaced pdfobj
            // with its resolved target.
            isNull = pdfobj is IPdfNull;
            if (alwaysCreateArray)
            {
                T? v;
                if (pdfobj is T)
                {
                    v = (T)pdfobj;
                    R rValue;
                    if (f(v, isNull, out rValue))
                    { 
                        value = new R[] { rValue };
                        return true;
                    }
                }
                else if (pdfobj is PdfIndirectObjectBase obj)
                {
                    T? indirectValue;
                    IPdfObject innerPdfobj = obj.Value;
                    if (innerPdfobj is T)
                    {
                        indirectValue = (T)innerPdfobj;
                        R rValue;
                        if (f(indirectValue, isNull, out rValue))
                        {
                            value = new R[] { rValue };
                            return true;
                        }
                    }
                }
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Follows the full reference chain through Resolve and then casts, so a cycle, an
        /// unresolvable reference or a type mismatch all give null.
        /// </summary>
        internal static T? ResolveAs<T>(this IPdfObject ipo) where T : class, IPdfObject
        {
            IPdfRef? ipr = ipo as IPdfRef;
            if (ipr != null)
                ipo = ipr.Resolve();
            return ipo as T;
        }
        
        /// <summary>
        /// Picks the indirect wrapper that matches the concrete direct class. The checks test
        /// concrete classes, not interfaces, so null or an object that only implements an interface
        /// such as IPdfDict gets InvalidOperationException.
        /// </summary>
        internal static PdfIndirectObjectBase WrapAsIndirect(this IPdfObject? v)
        {
            PdfArray? arr = v as PdfArray;
            if (arr != null)
                return new PdfArrayObject(arr);
            PdfDict? dict = v as PdfDict;
            if (dict != null)
                return new PdfDictObject(dict);
            PdfNumber? num = v as PdfNumber;
            if (num != null)
                return new PdfNumberObject(num);
            PdfString? str = v as PdfString;
            if (str != null)
                return new PdfStringObject(str);
            PdfName? name = v as PdfName;
            if (name != null)
                return new PdfNameObject(name);
            PdfRef? r = v as PdfRef;
            if (r != null)
                return new PdfRefObject(r);
            PdfBool? b = v as PdfBool;
            if (b != null)
                return new PdfBoolObject(b);
            PdfNull? n = v as PdfNull;
            if (n != null)
                return new PdfNullObject(n);
            throw new InvalidOperationException();
        }

        /// <summary>
        /// References are not followed, so two references are equal only if their PdfRef values
        /// match in object ID and document.
        /// </summary>
        public static bool IsContentEqual(IPdfObject v1, IPdfObject v2)
        {
            return IsContentEqual(v1, v2, false);
        }

        /// <summary>
        /// Both null count as equal, one null as unequal, and identical instances short-circuit.
        /// The kind of v1 selects the comparison and v2 must be of the same kind, so a PdfName
        /// never equals a PdfString with the same text.
        /// </summary>
        public static bool IsContentEqual(IPdfObject v1, IPdfObject v2, bool resolveReferences)
        {
            if (v1 == null)
                return v2 == null;

            if (v2 == null)
                return false;

            if (v1 == v2)
                return true;

            // Each side that is a reference is replaced by its fully resolved target, so a
            // reference and the object it names compare equal. A target that cannot be resolved
            // becomes null, which then matches none of the kinds below and gives false.
            if (resolveReferences)
            {
                IPdfRef? r;
                
                r = v1 as IPdfRef;
                if (r != null)
                    v1 = r.Resolve();

                r = v2 as IPdfRef;
                if (r != null)
                    v2 = r.Resolve();
            }

            // Stream objects are handled first so that their data, not just their dictionaries,
            // takes part. The dictionaries are compared first, and only if they match are both
            // streams decoded and compared with BitFlags.IsContentEqual; the using blocks dispose
            // both decoded streams even if the comparison throws.
            PdfStreamObjectBase? stmv1 = v1 as PdfStreamObjectBase;
            if (stmv1 != null)
            {
                PdfStreamObjectBase? stmv2 = v2 as PdfStreamObjectBase;
                if (stmv2 != null)
                {
                    if (!((IDictionary<PdfName, IPdfObject>)stmv1.Dict).IsContentEqual((IDictionary<PdfName, IPdfObject>)stmv2.Dict, resolveReferences))
                        return false;

                    using (Stream strm1 = stmv1.OpenDecodedStream(false))
                    {
                        using (Stream strm2 = stmv2.OpenDecodedStream(false))
                        {
                            return BitFlags.IsContentEqual(strm1, strm2);
                        }
                    }


                }
                return false;
            }

            IPdfDict? dictv1 = v1 as IPdfDict;
            if (dictv1 != null)
            {
                IPdfDict? dictv2 = v2 as IPdfDict;
                if (dictv2 != null)
                    return dictv1.Dict.IsContentEqual(dictv2.Dict, resolveReferences);
                return false;
            }

            IPdfArray? arrv1 = v1 as IPdfArray;
            if (arrv1 != null)
            {
                IPdfArray? arrv2 = v2 as IPdfArray;
                if (arrv2 != null)
                    return arrv1.Array.IsContentEqual(arrv2.Array, resolveReferences);
                return false;
            }

            IPdfBool? boolv1 = v1 as IPdfBool;
            if (boolv1 != null)
            {
                IPdfBool? boolv2 = v2 as IPdfBool;
                if (boolv2 != null)
                    return boolv1.Bool.Equals(boolv2.Bool);
                return false;
            }

            // Raw tokens and name tokens use their own Equals rather than a field comparison.
            RawPdfToken? rawTokenV1 = v1 as RawPdfToken;
            if (rawTokenV1 != null)
            {
                RawPdfToken? rawTokenV2 = v2 as RawPdfToken;
                if (rawTokenV2 != null)
                    return rawTokenV1.Equals(rawTokenV2);
                return false;
            }

            IPdfName? nameV1 = v1 as IPdfName;
            if (nameV1 != null )
            {
                IPdfName? nameV2 = v2 as IPdfName;

                if(nameV2 !=null)
                {
                    return nameV1.Name.Equals(nameV2.Name);
                }
                return false;
            }

            IPdfNull? nullV1 = v1 as IPdfNull;
            if (nullV1 != null)
            {
                IPdfNull? nullV2 = v2 as IPdfNull;
                if (nullV2 != null)
                    return nullV1.Null.Equals(nullV2.Null);
                return false;
            }

            IPdfNumber? numberV1 = v1 as IPdfNumber;
            if (numberV1 != null)
            {
                IPdfNumber? numberV2 = v2 as IPdfNumber;
                if (numberV2 != null)
                    return numberV1.Number.Equals(numberV2.Number);
                return false;
            }

            IPdfRef? refV1 = v1 as IPdfRef;
            if (refV1 != null)
            {
                IPdfRef? refV2 = v2 as IPdfRef;
                if (refV2 != null)
                    return refV1.Ref.Equals(refV2.Ref);
                return false;
            }

            IPdfString? stringV1 = v1 as IPdfString;
            if (stringV1 != null)
            {
                IPdfString? stringV2 = v2 as IPdfString;
                if (stringV2 != null)
                    return stringV1.String.Equals(stringV2.String);
                return false;
            }

            PdfNameToken? nameTokenV1 = v1 as PdfNameToken;
            if (nameTokenV1 != null)
            {
                PdfNameToken? nameTokenV2 = v2 as PdfNameToken;
                if (nameTokenV2 != null)
                    return nameTokenV1.Equals(nameTokenV2);
                return false;
            }

            // Any kind not listed above is equal only to the identical instance, which was caught
            // earlier.
            return false;
        }
    }
}
