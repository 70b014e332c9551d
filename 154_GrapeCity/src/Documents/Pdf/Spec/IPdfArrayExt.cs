using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Log;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.Spec
{
  internal static class IPdfArrayExt
  {
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Clear(this IPdfArray array)
    {
      array.Array.Clear();
      // Setting Changed makes NeedsRewrite return true at once, before it looks at any item.
      array.Changed = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int Count(this IPdfArray array) => array.Array.Count;

    /// <summary>
    /// Doesn't call MarkPageContentChanged()
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Insert(this IPdfArray array, int index, IPdfObject item)
    {
      array.Array.Insert(index, item);
      array.Changed = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void RemoveAt(this IPdfArray array, int index)
    {
      array.Array.RemoveAt(index);
      array.Changed = true;
    }

    /// <summary>
    /// A negative count removes everything from startIndex to the end. For example, with 5 items,
    /// startIndex 1 and count 2, endIndex is 2, so items 2 and then 1 are removed. A count of 0
    /// gives endIndex below startIndex and returns without setting Changed.
    /// </summary>
    public static void RemoveRange(this IPdfArray array, int startIndex, int count = -1)
    {
      var items = array.Array;
      int endIndex = count < 0 ? items.Count - 1 : startIndex + count - 1;
      if (endIndex < startIndex)
        return;

      // Removing from the highest index down means each removal leaves the lower, not yet visited
      // indices where they were.
      for (int i = endIndex; i >= startIndex; i--)
      {
        items.RemoveAt(i);
      }

      array.Changed = true;
    }

    /// <summary>
    /// Truncates from the end or pads with PdfNull.Instance until the list holds exactly count
    /// items. For example, 2 items and count 5 appends 3 nulls. Changed is set only when the length
    /// actually differs.
    /// </summary>
    public static void SetCount(this IPdfArray array, int count)
    {
      var items = array.Array;
      var c = items.Count;
      if (c > count)
      {
        for (int i = c - 1; i >= count; i--)
        {
          items.RemoveAt(i);
        }

        array.Changed = true;
      }
      else if (c < count)
      {
        for (int i = count - c; i > 0; i--)
        {
          items.Add(PdfNull.Instance);
        }

        array.Changed = true;
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void SetSilent(this IPdfArray array, int index, IPdfObject item)
    {
      // A null item is stored as PdfNull.Instance, and Changed is not touched, so NeedsRewrite
      // cannot detect this write through the Changed flag.
      if (item == null)
        array.Array[index] = PdfNull.Instance;
      else
        array.Array[index] = item;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Set(this IPdfArray array, int index, IPdfObject item)
    {
      // Unlike SetSilent, a null item is stored as null, and Changed is set.
      array.Array[index] = item;
      array.Changed = true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static void Add(this IPdfArray array, IPdfObject item)
    {
      array.Array.Add(item);
      array.Changed = true;
    }

    /// <summary>
    /// Reads the item without a bounds check and converts it with IPdfObjectExt.TryGetConverted and
    /// conv. When that fails and addWarning is set, it logs the array's ObjID, the index, the raw
    /// item and the expected type T.
    /// </summary>
    internal static bool TryConvertItem<T, TResult>(IPdfArray l, int index, out TResult v, bool addWarning, IDTransformOperator<T, TResult> conv)
      where T : IPdfObject
    {
      var o = l.Array[index];
      if (IPdfObjectExt.TryGetConverted(o, out v, addWarning, conv))
        return true;

      if (addWarning)
        EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidArrayItem.CantConvertArrayItem(l.ObjID, index, o, typeof(T)));
      return false;
    }

    /// <summary>
    /// All-or-nothing: the first item that fails conversion discards the partial result and sets v
    /// to null. An empty array yields a zero-length array and true.
    /// </summary>
    internal static bool TryConvertItems<T, TResult>(IPdfArray l, out TResult[] v, bool addWarning, IDTransformOperator<T, TResult> conv) where T : IPdfObject
    {
      int i, count = l.Array.Count;
      v = new TResult[count];
      for (i = 0; i < count; i++)
      {
        if (TryConvertItem(l, i, out TResult value, addWarning, conv))
          v[i] = value;
        else
        {
          v = null;
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Converts a single item that should hold an array, through
    /// IPdfObjectExt.TryGetArrayConverted. On failure it logs the expected type as TResult[].
    /// </summary>
    internal static bool TryConvertItemArray<T, TResult>(IPdfArray l, int index, out TResult[] v, bool singleToArray, bool addWarning, IDTransformOperator<T, TResult> conv) where T : IPdfObject
    {
      var o = l.Array[index];
      if (IPdfObjectExt.TryGetArrayConverted(o, out v, singleToArray, addWarning, conv))
        return true;

      EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidArrayItem.CantConvertArrayItem(l.ObjID, index, o, typeof(TResult[])));
      return false;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool IsContentEqual(IList<IPdfObject> v1, IList<IPdfObject> v2) => IsContentEqual(v1, v2, false);

    /// <summary>
    /// Checks successive elements of lists for reference equality and <see cref="IPdfObjectExt.IsContentEqual"/>.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static bool IsContentEqual(this IList<IPdfObject> v1, IList<IPdfObject> v2, bool resolveReferences)
    {
      // Two null lists are equal and a single null is not. The same list instance short-circuits
      // to true. Lists of different lengths differ without any item being compared.
      if (v1 == null)
      {
        return v2 == null;
      }

      if (v2 == null)
        return false;

      if (ReferenceEquals(v1, v2))
        return true;

      if (v1.Count != v2.Count)
        return false;

      int i, count = v1.Count;
      for (i = 0; i < count; i++)
      {
        var item = v1[i];
        var other = v2[i];
        // Items that are the same reference skip the deeper content comparison.
        if (!ReferenceEquals(item, other) && !IPdfObjectExt.IsContentEqual(item, other, resolveReferences))
          return false;
      }

      return true;
    }

    /// <summary>
    /// Returns true when the array was edited, or when any item ties it to another document. That
    /// covers an IPdfRef whose resolved object has a foreign DocID, an indirect item with a foreign
    /// DocID, or a direct item whose IsContentChanged is true. A DocID of int.MaxValue, as PdfBool
    /// reports, is treated like the document's own.
    /// </summary>
    internal static bool NeedsRewrite(this IPdfArray a, EldeRaDocument doc)
    {
      if (a.Changed)
        return true;

      int docID = doc.DocId;
      foreach (var item in a.Array)
      {
        var ir = item as IPdfRef;
        if (ir != null)
        {
          var o = doc.FindObject(ir.Ref.ObjID);
          // A reference that doc.FindObject cannot resolve does not force a rewrite.
          if (o == null)
            continue;
          int id = o.DocID;
          if (id == docID || id == int.MaxValue)
            continue;
          return true;
        }

        if (item.Indirect)
        {
          int id = item.DocID;
          if (id == docID || id == int.MaxValue)
            continue;
          return true;
        }

        // This is reached only for direct non-reference items, so a nested array or dictionary
        // decides for itself whether its content changed.
        if (item.IsContentChanged(doc))
          return true;
      }

      return false;
    }

    /// <summary>
    /// Walks the items from last to first, so removals do not shift indices still to be visited.
    /// Foreign references and foreign indirect items are removed when IsCollection is true.
    /// Otherwise they are replaced with PdfNull.Instance to keep positions. For example, with
    /// IsCollection false, [own ref, 5, foreign ref] becomes [own ref, 5, null]. Nested arrays
    /// recurse, and nested dictionaries go to IPdfDictExt.RemoveForeignReferences.
    /// </summary>
    internal static void RemoveForeignItems(this IPdfArray a, EldeRaDocument doc)
    {
      // Changed is cleared up front, so the array itself, and each nested array through recursion,
      // ends with Changed false.
      a.Changed = false;
      int docID = doc.DocId;
      var items = a.Array;
      bool mod = a.IsCollection;
      // When the list supports batched updates, BeginUpdate and EndUpdate enclose all the removals
      // and replacements.
      var ac = items as IObservableCollectionEx;
      if (ac != null)
        ac.BeginUpdate();

      for (int i = items.Count - 1; i >= 0; i--)
      {
        var item = items[i];
        if (item == null)
          continue;
        var ir = item as IPdfRef;
        if (ir != null)
        {
          var o = doc.FindObject(ir.Ref.ObjID);
          // Unresolvable references are kept as they are.
          if (o == null)
            continue;
          int id = o.DocID;
          if (id == docID || id == int.MaxValue)
            continue;

          if (mod)
          {
            items.RemoveAt(i);
          }
          else
          {
            items[i] = PdfNull.Instance;
          }

          continue;
        }

        if (item.Indirect)
        {
          int id = item.DocID;
          if (id == docID || id == int.MaxValue)
            continue;
          if (mod)
          {
            items.RemoveAt(i);
          }
          else
          {
            items[i] = PdfNull.Instance;
          }

          continue;
        }

        IPdfArray ar = item as IPdfArray;
        if (ar != null)
        {
          RemoveForeignItems(ar, doc);
          continue;
        }

        var dict = item as IPdfDict;
        if (dict != null)
        {
          IPdfDictExt.RemoveForeignReferences(dict, doc);
        }
      }

      ac?.EndUpdate();
    }

    /// <summary>
    /// An array counts as empty when it has no items, or when every item is null, an IPdfNull, or
    /// reports Empty. For example, [PdfNull, PdfNull] is effectively empty.
    /// </summary>
    internal static bool IsEffectivelyEmpty(IPdfArray a)
    {
      if (a.Count() <= 0)
        return true;

      foreach (var item in a.Array)
      {
        if (item == null)
          continue;

        if (item is IPdfNull)
          continue;
        if (item.Empty)
          continue;
        return false;
      }

      return true;
    }

    /// <summary>
    /// Returns array item.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IPdfObject GetItem(this IPdfArray array, int index) => array.Array[index];

    /// <summary>
    /// Returns an item at the specified index.
    /// When conversion fails and <paramref name="addWarning"/> is true adds a log entry to ParserLog.
    /// </summary>
    public static bool TryGet<T>(this IPdfArray array, int index, out T value, out bool isNull, bool addWarning)
      where T : IPdfObject
    {
      var items = array.Array;
      var c = items.Count;
      // An out-of-range index fails with isNull false and logs nothing.
      if (index < 0 || index >= c)
      {
        value = default(T);
        isNull = false;
        return false;
      }

      var obj = items[index];
      if (IPdfObjectExt.TryGetObject(obj, out value, out isNull, addWarning))
        return true;

      // A null item fails silently, leaving isNull true so that callers such as TryAsArray can
      // accept it.
      if (isNull)
        return false;

      if (addWarning)
        EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidArrayItem.CantConvertArrayItem(array.ObjID, index, obj, typeof(T)));

      return false;
    }

    /// <summary>
    /// allowNulls turns items reported as null by TryGet into default(T) slots. Any other failure
    /// sets values to null. For example, reading [n1, null, n2] as IPdfNumber with allowNulls gives
    /// [n1, null, n2]; without allowNulls it gives null.
    /// </summary>
    public static bool TryAsArray<T>(this IPdfArray array, out T[] values, bool allowNulls, bool addWarning)
      where T : IPdfObject
    {
      var c = array.Array.Count;
      values = new T[c];
      for (var i = 0; i < c; i++)
      {
        if (TryGet(array, i, out T v, out bool isNull, addWarning))
        {
          values[i] = v;
          continue;
        }

        if (isNull && allowNulls)
          values[i] = default(T);
        else
        {
          values = null;
          return false;
        }
      }

      return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetArray<T>(this IPdfArray array, int index, out T[] value, bool singleToArray, bool allowNulls, bool addWarning)
      where T : IPdfObject
    {
      // No bounds check is made here, and a failure is logged with the expected type T[].
      var o = array.Array[index];
      if (IPdfObjectExt.TryGetArray(o, out value, singleToArray, allowNulls, addWarning))
        return true;

      EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidArrayItem.CantConvertArrayItem(array.ObjID, index, o, typeof(T[])));
      return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T[] GetArray<T>(this IPdfArray array, int index, bool singleToArray, bool allowNulls, bool addWarning)
      where T : IPdfObject
    {
      // Ignores the success flag and returns whatever TryGetArray wrote to its out value.
      array.TryGetArray(index, out T[] v, singleToArray, allowNulls, addWarning);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetArray<T>(this IPdfArray array, int index, out T[] value, bool singleToArray = false) where T : IPdfObject
      => array.TryGetArray(index, out value, singleToArray, true, true);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T Get<T>(this IPdfArray array, int index, bool addWarning = true) where T : IPdfObject
    {
      // An out-of-range index yields default(T).
      array.TryGet<T>(index, out var value, out _, addWarning);
      return value;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGet<T>(this IPdfArray array, int index, out T value, bool addWarning = true)
      where T : IPdfObject =>
      array.TryGet(index, out value, out _, addWarning);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T[] AsArray<T>(this IPdfArray array) where T : IPdfObject
    {
      // Null items are allowed, so the result is null only when some other item fails to convert.
      array.TryAsArray(out T[] v, true, true);
      return v;
    }

    /// <summary>
    /// Requires exactly four number items. It orders them so that left &lt;= right and bottom &lt;=
    /// top, whichever corners the array lists.
    /// </summary>
    public static bool TryAsRect(this IPdfArray array, out IPdfNumber left, out IPdfNumber bottom, out IPdfNumber right, out IPdfNumber top)
    {
      left = bottom = right = top = null;
      if (array.Count() != 4)
        return false;

      if (!array.TryGet(0, out IPdfNumber v0))
        return false;
      if (!array.TryGet(1, out IPdfNumber v1))
        return false;
      if (!array.TryGet(2, out IPdfNumber v2))
        return false;
      if (!array.TryGet(3, out IPdfNumber v3))
        return false;

      // Ties fall to the else branches. For example, [100 50 10 200] gives left 10, right 100,
      // bottom 50 and top 200.
      if (v0.Number.Amount < v2.Number.Amount)
      {
        left = v0;
        right = v2;
      }
      else
      {
        left = v2;
        right = v0;
      }

      if (v3.Number.Amount < v1.Number.Amount)
      {
        top = v1;
        bottom = v3;
      }
      else
      {
        top = v3;
        bottom = v1;
      }

      return true;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IPdfRef[] AsRefArray(this IPdfArray array, bool allowNull = false)
    {
      // With the default allowNull false, a single null slot makes the whole result null.
      array.TryAsArray(out IPdfRef[] v, allowNull, true);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetName(this IPdfArray array, int index, out string value)
    {
      // The name text comes from the IPdfName, and a failed conversion is logged.
      if (array.TryGet(index, out IPdfName pn, out bool _, true))
      {
        value = pn.AsString();
        return true;
      }
      value = null;
      return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string GetName(this IPdfArray array, int index, string defValue)
    {
      if (array.TryGetName(index, out var v))
        return v;
      return defValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static PdfName[] AsNameArray(this IPdfArray array)
    {
      array.TryAsArray(out PdfName[] v, true, true);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetNameArray(this IPdfArray array, int index, out PdfName[] value, bool singleToArray = false)
      => array.TryGetArray(index, out value, singleToArray, true, true);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static PdfName[] GetNameArray(this IPdfArray array, int index, bool singleToArray = false)
    {
      // Returns null when the item is missing or is not a name array.
      if (array.TryGetNameArray(index, out var v, singleToArray))
        return v;
      return null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string[] AsNameArrayStr(this IPdfArray array)
    {
      // Names are converted to their strings item by item, and any failure gives null.
      TryConvertItems<IPdfName, string>(array, out string[] v, true, IPdfObjectExt.TryGetName);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetNameArrayStr(this IPdfArray array, int index, out string[] value, bool singleToArray = false)
      => TryConvertItemArray<IPdfName, string>(array, index, out value, singleToArray, true, IPdfObjectExt.TryGetName);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string[] GetNameArrayStr(this IPdfArray array, int index, bool singleToArray = false)
    {
      array.TryGetNameArrayStr(index, out var v, singleToArray);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static IPdfDict[] AsDictArray(this IPdfArray array)
    {
      array.TryAsArray(out IPdfDict[] v, true, true);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string[] AsStringArray(this IPdfArray array)
    {
      // Any item that cannot be read as a string makes the whole result null.
      TryConvertItems<IPdfString, string>(array, out string[] v, true, IPdfObjectExt.TryGetString);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetString(this IPdfArray array, int index, out string value)
    {
      if (array.TryGet(index, out IPdfString ps, out bool _, true))
      {
        value = ps.AsString();
        return true;
      }
      value = null;
      return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static string GetString(this IPdfArray array, int index, string defValue)
    {
      if (array.TryGetString(index, out var v))
        return v;
      return defValue;
    }

    /// <summary>
    /// Returns the raw bytes of a string item, or null when the item is not a string.
    /// </summary>
    public static byte[] GetPdfStringBytes(this IPdfArray array, int index)
    {
      if (array.TryGet(index, out IPdfString ps))
        return ps.String.Bytes;
      return null;
    }

    public static PdfString SetPdfStringBytes(this IPdfArray array, int index, byte[] value)
    {
      // Non-null bytes are wrapped in a new hex-format PdfString. A null value stores null at
      // index and returns null.
      var ps = value == null ? null : new PdfString(value, PdfStringFlags.HexFormat);
      array.Set(index, ps);
      return ps;
    }

    public static IPdfObject AddString(this IPdfArray array, string value)
    {
      // The created PDF string is returned so the caller can keep using the same object.
      var ps = IPdfObjectExt.PdfStringFromString(value);
      array.Add(ps);
      return ps;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int[] AsIntArray(this IPdfArray array)
    {
      // Any non-number item makes the whole result null.
      TryConvertItems<IPdfNumber, int>(array, out int[] v, true, IPdfObjectExt.TryGetInt);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetInt(this IPdfArray array, int index, out int value, bool addWarning = true)
    {
      if (array.TryGet(index, out IPdfNumber pn, out _, addWarning))
      {
        value = pn.AsInt();
        return true;
      }

      // On failure the out value is 0, so callers must check the return value to tell a real 0
      // from a missing one.
      value = 0;
      return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int GetInt(this IPdfArray array, int index, int defValue)
    {
      if (array.TryGetInt(index, out var v))
        return v;
      return defValue;
    }

    /// <summary>
    /// Lets the caller pass null as the fallback, so a missing item can be told apart from any
    /// integer.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int? GetInt(this IPdfArray array, int index, int? defValue)
    {
      if (array.TryGetInt(index, out var v))
        return v;
      return defValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetIntArray(this IPdfArray array, int index, out int[] value, bool singleToArray = false)
      => TryConvertItemArray<IPdfNumber, int>(array, index, out value, singleToArray, true, IPdfObjectExt.TryGetInt);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static int[] GetIntArray(this IPdfArray array, int index, bool singleToArray = false)
    {
      array.TryGetIntArray(index, out var v, singleToArray);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetFloat(this IPdfArray array, int index, out float value, bool addWarning = true)
    {
      if (array.TryGet(index, out IPdfNumber pn, out _, addWarning))
      {
        value = pn.AsFloat();
        return true;
      }

      value = 0;
      return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float GetFloat(this IPdfArray array, int index, float defValue)
    {
      if (array.TryGetFloat(index, out float v))
        return v;
      return defValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetFloat(this IPdfArray array, int index, out float? value, bool addWarning = true)
    {
      if (array.TryGet(index, out IPdfNumber pn, out _, addWarning))
      {
        // value can be null only when TryGet succeeds but hands back a null number.
        value = pn?.AsFloat();
        return true;
      }

      value = null;
      return false;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float? GetFloat(this IPdfArray array, int index, float? defValue)
    {
      if (array.TryGetFloat(index, out float? v))
        return v;
      return defValue;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float[] AsFloatArray(this IPdfArray array)
    {
      TryConvertItems<IPdfNumber, float>(array, out float[] v, true, IPdfObjectExt.TryGetFloat);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetFloatArray(this IPdfArray array, int index, out float[] value, bool singleToArray = false)
      => TryConvertItemArray<IPdfNumber, float>(array, index, out value, singleToArray, true, IPdfObjectExt.TryGetFloat);

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static float[] GetFloatArray(this IPdfArray array, int index, bool singleToArray = false)
    {
      array.TryGetFloatArray(index, out var v, singleToArray);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool[] AsBoolArray(this IPdfArray array)
    {
      // Any item that is not a boolean makes the whole result null.
      TryConvertItems<IPdfBool, bool>(array, out bool[] v, true, IPdfObjectExt.TryGetBool);
      return v;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static bool TryGetBool(this IPdfArray array, int index, out bool value)
    {
      if (array.TryGet(index, out IPdfBool pb, out _, true))
      {
        value = pb.AsBool();
        return true;
      }

      value = false;
      return false;
    }

    /// <summary>
    /// A missing or non-name item fails through TryGet's own logging. A name is then parsed with
    /// Enum.TryParse, which is case-sensitive and also accepts numeric text. A name that does not
    /// parse logs CantConvertArrayItem here and returns default(T).
    /// </summary>
    public static bool TryGetEnum<T>(this IPdfArray array, int index, out T value)
      where T : struct
    {
      if (!array.TryGet(index, out IPdfName name))
      {
        value = default(T);
        return false;
      }

      if (Enum.TryParse(name.AsString(), out value))
        return true;

      EldeRaDocument.ParserLog?.AddItem(LogEntryInvalidArrayItem.CantConvertArrayItem(array.ObjID, index, name, typeof(T)));
      value = default(T);
      return false;
    }

    public static T? GetEnum<T>(this IPdfArray array, int index, T? defValue)
      where T : struct
    {
      if (array.TryGetEnum(index, out T v))
        return v;
      return defValue;
    }

    public static T GetEnum<T>(this IPdfArray array, int index, T defValue)
      where T : struct
    {
      if (array.TryGetEnum(index, out T v))
        return v;
      return defValue;
    }

    /// <summary>
    /// Falls back to defValue only when TryGet fails; otherwise map.ToEnum alone decides the
    /// result.
    /// </summary>
    internal static T GetConverted<T>(this IPdfArray array, int index, EnumNameMap<T> map, T defValue) where T : struct
    {
      if (!array.TryGet(index, out IPdfObject o))
        return defValue;
      return map.ToEnum(o);
    }

    internal static T? GetConvertedNullable<T>(this IPdfArray array, int index, EnumNameMap<T> map, T? defValue) where T : struct
    {
      if (!array.TryGet(index, out IPdfObject o))
        return defValue;
      return map.TryToEnum(o);
    }

    /// <summary>
    /// A null value stores null. Otherwise the enum member's ToString text becomes the PdfName, so
    /// a member named Foo is written as the name Foo.
    /// </summary>
    internal static void SetEnumName<T>(this IPdfArray array, int index, T? value) where T : struct
    {
      PdfName obj = null;
      if (value.HasValue)
        obj = PdfName.GetOrCreate(value.Value.ToString());

      array.Set(index, obj);
    }

    internal static void SetConverted<T>(this IPdfArray array, int index, T value, EnumNameMap<T> map) where T : struct
    {
      IPdfObject obj = map.ToPdfObject(value);
      array.Set(index, obj);
    }

    /// <summary>
    /// value must have a value, because map converts value.Value directly.
    /// </summary>
    internal static void SetConvertedNullable<T>(this IPdfArray array, int index, T? value, EnumNameMap<T> map) where T : struct
    {
      IPdfObject obj = map.ToPdfObject(value.Value);
      array.Set(index, obj);
    }
  }
}
