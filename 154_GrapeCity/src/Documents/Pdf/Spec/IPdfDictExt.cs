/*
 * Static extension helpers that read and write typed values in a PDF dictionary through its Dict
 * map. Getters look the key up and convert the stored object with IPdfObjectExt or IPdfArrayExt.
 * On a type mismatch they add an entry to EldeRaDocument.ParserLog, which is skipped when that log
 * is null, and the Get variants wrap a Try variant and fall back to a default. Setters build a PDF
 * object and pass it to Set, which removes the key for null and raises the dictionary's Changed
 * flag; the Silent variants leave Changed alone. Many setters also drop the key when the value
 * equals the supplied default. The Rotated and Reversed helpers pair a bit in a caller-owned flags
 * word with page flipping, so stored and returned geometry can differ in orientation.
 */
namespace GrapeCity.Documents.Pdf.Spec
{
	internal static class IPdfDictExt
	{
		/// <summary>
		/// Reads an array entry whose TItem items are turned into TValue by converter. A missing
		/// key yields false and null without logging. A present value that
		/// IPdfObjectExt.TryGetArrayConverted rejects is logged as a failed conversion to
		/// typeof(TValue[]) and yields false. singleToArray and allowNulls are handed through
		/// unchanged, so acceptance of a lone item or of null items is decided there.
		/// </summary>
		internal static bool TryGetConvertedArray<TItem, TValue>(IPdfDict dict, PdfName key, out TValue[] value, bool singleToArray, bool allowNulls, GrapeCity.Documents.OpenType.IDTransformOperator<TItem, TValue> converter) where TItem : IPdfObject
		{
			IPdfObject obj;
			if (!TryGetValue(dict, key, out obj))
			{
				value = null;
				return false;
			}

			if (IPdfObjectExt.TryGetArrayConverted<TItem, TValue>(obj, out value, singleToArray, allowNulls, converter))
			{
				return true;
			}

			// Logged with the dictionary's ObjID so the entry identifies the object that held the
			// bad value; value stays as the inner call set it.
			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, obj, typeof(TValue[])));
			return false;
		}

		/// <summary>Whether the two dictionaries hold equal entries.</summary>
		public static bool IsContentEqual(this IPdfDict v1, IPdfDict v2) => IsContentEqual(v1?.Dict, v2?.Dict);

		/// <summary>
		/// Shorthand for the three-argument overload with resolveReferences false; the attribute
		/// hides it from editor completion lists.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static bool IsContentEqual(System.Collections.Generic.IDictionary<PdfName, IPdfObject> v1, System.Collections.Generic.IDictionary<PdfName, IPdfObject> v2)
		{
			return IsContentEqual(v1, v2, false);
		}

		/// <summary>
		/// Null equals only null, and the same instance is equal to itself. Otherwise the counts
		/// must match and every key of v1 must exist in v2 with an equal value. Because the counts
		/// are equal and each v1 key is found in v2, the key sets coincide, so v2 is never walked
		/// on its own. resolveReferences is forwarded to the per-value comparison.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static bool IsContentEqual(this System.Collections.Generic.IDictionary<PdfName, IPdfObject> v1, System.Collections.Generic.IDictionary<PdfName, IPdfObject> v2, bool resolveReferences)
		{
			if (v1 == null)
			{
				return v2 == null;
			}

			if (v2 == null)
			{
				return false;
			}

			if ((object)v1 == (object)v2)
			{
				return true;
			}

			// Cheap rejection before any lookups: {/A 1} against {/A 1 /B 2} stops here.
			if (v1.Count != v2.Count)
			{
				return false;
			}

			foreach (System.Collections.Generic.KeyValuePair<PdfName, IPdfObject> entry in v1)
			{
				IPdfObject other;
				// A key of v1 that v2 lacks means unequal; for example, {/A 1} against {/B 1}
				// fails here even though the counts match.
				if (!v2.TryGetValue(entry.Key, out other))
				{
					return false;
				}

				// Reference identity is checked first as a shortcut, so only distinct value
				// objects reach the deep comparison.
				if ((object)entry.Value != (object)other && !IPdfObjectExt.IsContentEqual(entry.Value, other, resolveReferences))
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Builds one line of text for debugging: "&lt;&lt;", then each entry as key text, a space
		/// and value text, with one space between entries, then "&gt;&gt;". An empty dictionary
		/// gives "&lt;&lt;&gt;&gt;". Entries appear in the enumeration order of Dict.
		/// </summary>
		public static string DictToString(IPdfDict dict)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder("<<");
			bool needSpace = false;
			foreach (System.Collections.Generic.KeyValuePair<PdfName, IPdfObject> entry in dict.Dict)
			{
				// needSpace keeps the separator off the first entry, so no space follows "<<".
				if (needSpace)
				{
					sb.Append(' ');
				}

				sb.Append(entry.Key.ToString());
				sb.Append(" ");
				sb.Append(entry.Value.ToString());
				needSpace = true;
			}

			sb.Append(">>");
			return sb.ToString();
		}

		/// <summary>
		/// Copies every entry of dict whose key is not in propsToExclude into dest, handing each
		/// value object itself to dest.Add. dest is created only when the first entry is actually
		/// copied. A caller passing null therefore still has null if dict is empty or every key is
		/// excluded. A null propsToExclude copies all entries.
		/// </summary>
		public static void CopyToExcluding(
			this IPdfDict dict, ref PdfDict dest,
			System.Collections.Generic.HashSet<PdfName> propsToExclude)
		{
			foreach (System.Collections.Generic.KeyValuePair<PdfName, IPdfObject> entry in dict.Dict)
			{
				if (propsToExclude == null || !propsToExclude.Contains(entry.Key))
				{
					if (dest == null)
					{
						dest = new PdfDict();
					}

					dest.Add(entry.Key, entry.Value);
				}
			}
		}

		/// <summary>
		/// Empties the map and raises Changed only when there was something to remove. Clearing an
		/// empty dictionary returns false and leaves Changed as it was.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool Clear(this IPdfDict dict)
		{
			if (dict.Dict.Count > 0)
			{
				dict.Dict.Clear();
				dict.Changed = true;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Number of entries in Dict, counting keys whose value is a PDF null object as well.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static int Count(this IPdfDict dict)
		{
			return dict.Dict.Count;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool ContainsKey(this IPdfDict dict, PdfName key)
		{
			return dict.Dict.ContainsKey(key);
		}

		/// <summary>
		/// Raises Changed only when the key was present, so removing an absent key is not recorded
		/// as an edit.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool Remove(this IPdfDict dict, PdfName key)
		{
			bool removed = dict.Dict.Remove(key);
			if (removed)
			{
				dict.Changed = true;
			}

			return removed;
		}

		/// <summary>
		/// Same removal as Remove but leaves Changed untouched.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		internal static bool RemoveSilent(this IPdfDict dict, PdfName key)
		{
			return dict.Dict.Remove(key);
		}

		/// <summary>
		/// Writes the value, or removes the key for null, without raising Changed. The
		/// rotate-in-place helpers below use it to rewrite stored geometry in its new orientation.
		/// </summary>
		public static void SetSilent(this IPdfDict dict, PdfName key, IPdfObject value)
		{
			System.Collections.Generic.IDictionary<PdfName, IPdfObject> items = dict.Dict;
			if (value == null)
			{
				items.Remove(key);
				return;
			}

			items[key] = value;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void Set(this IPdfDict dict, PdfName key, IPdfObject value)
		{
			System.Collections.Generic.IDictionary<PdfName, IPdfObject> items = dict.Dict;
			if (value == null)
			{
				if (items.Remove(key))
				{
					dict.Changed = true;
				}
			}
			else
			{
				items[key] = value;
				dict.Changed = true;
			}
		}

		/// <summary>
		/// Compares by reference, not by content. It returns true when the map was touched: an
		/// existing key receiving a different object, where null removes it through Set, or a
		/// missing key receiving a non-null value. A missing key with null, or the identical
		/// reference, returns false and leaves Changed alone.
		/// </summary>
		internal static bool SetIfDifferent(this IPdfDict dict, PdfName key, IPdfObject value)
		{
			IPdfObject current;
			if (TryGetValue(dict, key, out current))
			{
				if ((object)current == (object)value)
				{
					return false;
				}

				Set(dict, key, value);
				return true;
			}
			else
			{
				if (value == null)
				{
					return false;
				}

				Set(dict, key, value);
				return true;
			}
		}

		/// <summary>
		/// Reports whether the dictionary, or anything reachable through its values, belongs to or
		/// points into a document other than doc. Changed short-circuits to true. A DocID equal to
		/// doc.DocId or to int.MaxValue counts as local. Direct values are asked recursively
		/// through IsContentChanged with the same doc.
		/// </summary>
		internal static bool HasExternalChanges(this IPdfDict dict, EldeRaDocument doc)
		{
			if (dict.Changed)
			{
				return true;
			}

			int docId = doc.DocId;
			foreach (IPdfObject item in dict.Dict.Values)
			{
				GrapeCity.Documents.Pdf.Spec.IPdfRef pdfRef = item as GrapeCity.Documents.Pdf.Spec.IPdfRef;
				if (pdfRef != null)
				{
					// References are resolved through doc.FindObject, and one that cannot be
					// resolved is skipped rather than treated as foreign.
					IPdfObject target = doc.FindObject(pdfRef.Ref.ObjID);
					if (target == null)
					{
						continue;
					}

					int targetDocId = target.DocID;
					// int.MaxValue is accepted alongside the document's own id, so objects
					// carrying it are not counted as foreign.
					if (targetDocId == docId || targetDocId == int.MaxValue)
					{
						continue;
					}

					return true;
				}
				else if (item.Indirect)
				{
					int itemDocId = item.DocID;
					if (itemDocId == docId || itemDocId == int.MaxValue)
					{
						continue;
					}

					return true;
				}
				else if (item.IsContentChanged(doc))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Strips entries that point at objects of another document, using the same locality rule
		/// as HasExternalChanges: a DocID equal to doc.DocId or int.MaxValue is local. Changed is
		/// reset to false at the start. Removals here go straight to Dict and do not set Changed
		/// again. Direct arrays and dictionaries are cleaned recursively, and references that
		/// doc.FindObject cannot resolve are kept.
		/// </summary>
		internal static void RemoveForeignReferences(this IPdfDict dict, EldeRaDocument doc)
		{
			dict.Changed = false;
			int docId = doc.DocId;
			System.Collections.Generic.IDictionary<PdfName, IPdfObject> items = dict.Dict;
			// Keys are collected first and removed after the loop, because the map is being
			// enumerated and standard dictionaries do not allow removal during enumeration.
			System.Collections.Generic.List<PdfName> keysToRemove = new System.Collections.Generic.List<PdfName>(10);
			foreach (System.Collections.Generic.KeyValuePair<PdfName, IPdfObject> entry in items)
			{
				IPdfObject item = entry.Value;
				// Null values are skipped.
				if (item != null)
				{
					GrapeCity.Documents.Pdf.Spec.IPdfRef pdfRef = item as GrapeCity.Documents.Pdf.Spec.IPdfRef;
					if (pdfRef != null)
					{
						IPdfObject target = doc.FindObject(pdfRef.Ref.ObjID);
						if (target != null)
						{
							int targetDocId = target.DocID;
							if (targetDocId != docId && targetDocId != int.MaxValue)
							{
								keysToRemove.Add(entry.Key);
							}
						}
					}
					else if (item.Indirect)
					{
						int itemDocId = item.DocID;
						if (itemDocId != docId && itemDocId != int.MaxValue)
						{
							keysToRemove.Add(entry.Key);
						}
					}
					else
					{
						// A direct container is never dropped as a whole; its foreign items are
						// pruned in place and the key stays.
						GrapeCity.Documents.Pdf.Spec.IPdfArray array = item as GrapeCity.Documents.Pdf.Spec.IPdfArray;
						if (array != null)
						{
							IPdfArrayExt.RemoveForeignItems(array, doc);
						}
						else
						{
							GrapeCity.Documents.Pdf.Spec.IPdfDict childDict = item as GrapeCity.Documents.Pdf.Spec.IPdfDict;
							if (childDict != null)
							{
								RemoveForeignReferences(childDict, doc);
							}
						}
					}
				}
			}

			// Second pass deletes the collected keys through Dict directly, so this does not raise
			// Changed.
			foreach (PdfName name in keysToRemove)
			{
				items.Remove(name);
			}
		}

		/// <summary>
		/// Dispatches on the concrete class: a PdfDict goes to CloneEntriesWhere and a
		/// PdfDictObject to CloneObjectWhere, each receiving data and filter. A null dict, or any
		/// other IPdfDict implementation, yields null.
		/// </summary>
		internal static GrapeCity.Documents.Pdf.Spec.IPdfDict CopyForMerge(this IPdfDict dict, MergeDocumentsData data, System.Func<PdfName, IPdfObject, bool> filter)
		{
			if (dict == null)
			{
				return null;
			}

			GrapeCity.Documents.Pdf.Spec.PdfDict pdfDict = dict as GrapeCity.Documents.Pdf.Spec.PdfDict;
			if (pdfDict != null)
			{
				return PdfDict.CloneEntriesWhere(pdfDict, data, filter);
			}

			GrapeCity.Documents.Pdf.Spec.PdfDictObject dictObject = dict as GrapeCity.Documents.Pdf.Spec.PdfDictObject;
			if (dictObject != null)
			{
				return PdfDictObject.CloneObjectWhere(dictObject, data, filter);
			}

			return null;
		}

		/// <summary>
		/// True when there are no entries, or when every value is null, a PDF null object or
		/// reports Empty. For example, a map whose only values are a PDF null and an object with
		/// Empty true counts as empty. A single value with Empty false makes it non-empty.
		/// </summary>
		internal static bool IsEffectivelyEmpty(IPdfDict dict)
		{
			// Fast path for a map with no entries.
			if (Count(dict) <= 0)
			{
				return true;
			}

			foreach (IPdfObject item in dict.Dict.Values)
			{
				if (item != null && !(item is IPdfNull)
					&& !item.Empty)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Removes Length, Filter and DecodeParms directly from Dict, bypassing Set, so Changed is
		/// not raised.
		/// </summary>
		public static void RemoveStreamEntries(this IPdfDict dict)
		{
			System.Collections.Generic.IDictionary<PdfName, IPdfObject> items = dict.Dict;
			items.Remove(PdfName.Std.Length);
			items.Remove(PdfName.Std.Filter);
			items.Remove(PdfName.Std.DecodeParms);
		}

		/// <summary>
		/// Raw data of a stream object. Any dictionary that is not a PdfStreamObjectBase yields
		/// null rather than an empty array.
		/// </summary>
		public static byte[] GetStreamData(IPdfDict dict)
		{
			GrapeCity.Documents.Pdf.Spec.PdfStreamObjectBase stream = dict as GrapeCity.Documents.Pdf.Spec.PdfStreamObjectBase;
			if (stream != null)
			{
				return stream.GetDataBytes();
			}

			return null;
		}

		/// <summary>
		/// Plain lookup with no type conversion and no logging.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool TryGetValue(this IPdfDict dict, PdfName key, out IPdfObject value)
		{
			return dict.Dict.TryGetValue(key, out value);
		}

		/// <summary>
		/// Core typed lookup used by most getters here. A missing key returns false with isNull
		/// false and logs nothing. For a present key, IPdfObjectExt.TryGetObject does the
		/// conversion and sets isNull. If that fails and addWarning is true, a conversion entry
		/// naming typeof(T) is logged against dict.ObjID.
		/// </summary>
		public static bool TryGet<T>(this IPdfDict dict, PdfName key, out T value, out bool isNull, bool addWarning) where T : IPdfObject
		{
			IPdfObject obj;
			if (!dict.Dict.TryGetValue(key, out obj))
			{
				value = default(T);
				isNull = false;
				return false;
			}

			if (IPdfObjectExt.TryGetObject<T>(obj, out value, out isNull, addWarning))
			{
				return true;
			}

			if (addWarning)
			{
				EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, obj, typeof(T)));
			}

			return false;
		}

		/// <summary>
		/// Array lookup for items of type T. When a present value fails to convert, it is logged
		/// here whatever addWarning is; addWarning is only passed on to IPdfObjectExt.TryGetArray.
		/// A missing key logs nothing.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool TryGetArray<T>(
			IPdfDict dict, PdfName key, out T[] value, bool singleToArray, bool allowNulls, bool addWarning)
			where T : IPdfObject
		{
			IPdfObject obj;
			if (!dict.Dict.TryGetValue(key, out obj))
			{
				value = null;
				return false;
			}

			if (IPdfObjectExt.TryGetArray<T>(obj, out value, singleToArray, allowNulls, addWarning))
			{
				return true;
			}

			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, obj, typeof(T[])));
			return false;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool TryGetAtPath<T>(IPdfDict dict, out T value, out bool isNull, bool addWarning, params object[] path) where T : IPdfObject
		{
			return IPdfObjectExt.TryGetByPath<T>(dict, out value, out isNull, addWarning, 0, path);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static T Get<T>(this IPdfDict dict, PdfName key, bool addWarning = true) where T : IPdfObject
		{
			T result;
			bool isNull;
			TryGet<T>(dict, key, out result, out isNull, addWarning);
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static T Get<T>(this IPdfDict dict, PdfName key, T defValue) where T : IPdfObject
		{
			T result;
			bool isNull;
			if (TryGet<T>(dict, key, out result, out isNull, true))
			{
				return result;
			}

			return defValue;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool TryGet<T>(this IPdfDict dict, PdfName key, out T value, bool addWarning = true) where T : IPdfObject
		{
			bool isNull;
			return TryGet<T>(dict, key, out value, out isNull, addWarning);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static T GetAtPath<T>(this IPdfDict dict, params object[] path) where T : IPdfObject
		{
			T result;
			bool isNull;
			TryGetAtPath<T>(dict, out result, out isNull, true, path);
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool TryGetArray<T>(this IPdfDict dict, PdfName key, out T[] value, bool singleToArray = false)
			where T : IPdfObject
		{
			return TryGetArray<T>(dict, key, out value, singleToArray, true, true);
		}

		/// <summary>
		/// Null when the key is absent or its value is unconvertible.
		/// </summary>
		public static T[] GetArray<T>(this IPdfDict dict, PdfName key, bool singleToArray = false)
			where T : IPdfObject
		{
			T[] result;
			TryGetArray<T>(dict, key, out result, singleToArray);
			return result;
		}

		/// <summary>
		/// Only a string entry qualifies, and it is wrapped in PdfDateTime; whether the text is a
		/// valid date is left to PdfDateTime.
		/// </summary>
		public static bool TryGetPdfDateTime(this IPdfDict dict, PdfName key, out System.Nullable<PdfDateTime> value)
		{
			IPdfString str;
			bool isNull;
			if (TryGet<IPdfString>(dict, key, out str, out isNull, true))
			{
				value = new System.Nullable<PdfDateTime>(new PdfDateTime(str));
				return true;
			}

			value = default(System.Nullable<PdfDateTime>);
			return false;
		}

		public static System.Nullable<PdfDateTime> GetPdfDateTime(this IPdfDict dict, PdfName key, System.Nullable<PdfDateTime> defValue = null)
		{
			System.Nullable<PdfDateTime> result;
			if (TryGetPdfDateTime(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		/// <summary>
		/// Stores the date's Value string, or removes the key. Since value is known to be present,
		/// the condition reduces to "defValue is null or differs from value". Value D with defValue
		/// D removes the key, value D with no default writes D, and a null value removes the key.
		/// </summary>
		public static void SetPdfDateTime(this IPdfDict dict, PdfName key, System.Nullable<PdfDateTime> value, System.Nullable<PdfDateTime> defValue = null)
		{
			PdfString str = null;
			if (value.HasValue)
			{
				System.Nullable<PdfDateTime> val = value;
				System.Nullable<PdfDateTime> def = defValue;
				if (val.HasValue == def.HasValue ? val.HasValue ? val.GetValueOrDefault() != def.GetValueOrDefault() : false : true)
				{
					str = value.Value.Value;
				}
			}

			Set(dict, key, str);
		}

		/// <summary>
		/// Reads only a name entry as text through IPdfNameExt.AsString; a string entry fails here
		/// (TryGetStringOrName accepts both).
		/// </summary>
		public static bool TryGetName(this IPdfDict dict, PdfName key, out string value)
		{
			IPdfName name;
			bool isNull;
			if (TryGet<IPdfName>(dict, key, out name, out isNull, true))
			{
				value = IPdfNameExt.AsString(name);
				return true;
			}

			value = null;
			return false;
		}

		public static string GetName(this IPdfDict dict, PdfName key, string defValue = null)
		{
			string result;
			if (TryGetName(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static void Set(this IPdfDict dict, PdfName key, IPdfName value, IPdfName defValue = null)
		{
			if (((value != null) ? value.Name : null) == ((defValue != null) ? defValue.Name : null))
			{
				value = null;
			}

			Set(dict, key, (IPdfObject)value);
		}

		/// <summary>
		/// The key is removed when value is null or equal to defValue under ordinal string
		/// comparison; otherwise the name comes from PdfName.GetOrCreate.
		/// </summary>
		public static void SetName(this IPdfDict dict, PdfName key, string value, string defValue = null)
		{
			PdfName name = null;
			if (value != null && value != defValue)
			{
				name = PdfName.GetOrCreate(value);
			}

			Set(dict, key, name);
		}

		/// <summary>
		/// Both null and empty text remove the key.
		/// </summary>
		public static void SetNameNotEmpty(this IPdfDict dict, PdfName key, string value)
		{
			PdfName name = null;
			if (!string.IsNullOrEmpty(value))
			{
				name = PdfName.GetOrCreate(value);
			}

			Set(dict, key, name);
		}

		/// <summary>
		/// With singleToArray, a one-element array is stored as a bare name instead of a one-item
		/// array; any other length, zero included, becomes a names array. For example, {"A"} stores
		/// the name A and {"A","B"} stores an array of two names. A null value removes the key.
		/// </summary>
		public static void SetNameArray(this IPdfDict dict, PdfName key, string[] value, bool singleToArray = true)
		{
			IPdfObject obj = null;
			if (value != null)
			{
				if (singleToArray && value.Length == 1)
				{
					obj = PdfName.GetOrCreate(value[0]);
				}
				else
				{
					obj = PdfArray.CreateNamesArray(value, true);
				}
			}

			Set(dict, key, obj);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool TryGetNameArrayStr(this IPdfDict dict, PdfName key, out string[] value, bool singleToArray = false)
		{
			return TryGetConvertedArray<IPdfName, string>(dict, key, out value, singleToArray, true, new GrapeCity.Documents.OpenType.IDTransformOperator<IPdfName, string>(
				IPdfObjectExt.TryGetName));
		}

		public static string[] GetNameArrayStr(this IPdfDict dict, PdfName key, bool singleToArray = false)
		{
			string[] result;
			TryGetNameArrayStr(dict, key, out result, singleToArray);
			return result;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static bool TryGetNameArray(this IPdfDict dict, PdfName key, out PdfName[] value, bool singleToArray = false)
		{
			return TryGetArray<PdfName>(dict, key, out value, singleToArray, true, true);
		}

		public static PdfName[] GetNameArray(this IPdfDict dict, PdfName key, bool singleToArray = false)
		{
			PdfName[] result;
			TryGetNameArray(dict, key, out result, singleToArray);
			return result;
		}

		/// <summary>
		/// The text comes from IPdfStringExt.AsString applied to the string's String member.
		/// </summary>
		public static bool TryGetString(this IPdfDict dict, PdfName key, out string value)
		{
			IPdfString str;
			bool isNull;
			if (TryGet<IPdfString>(dict, key, out str, out isNull, true))
			{
				value = IPdfStringExt.AsString(str.String);
				return true;
			}

			value = null;
			return false;
		}

		public static string GetString(this IPdfDict dict, PdfName key, string defValue = null)
		{
			string result;
			if (TryGetString(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		/// <summary>
		/// The key is removed when value is null or equal to defValue under ordinal comparison.
		/// </summary>
		public static void SetString(this IPdfDict dict, PdfName key, string value, string defValue = null)
		{
			PdfString str = null;
			if (value != null && value != defValue)
			{
				str = new PdfString(value);
			}

			Set(dict, key, str);
		}

		public static void SetStringNotEmpty(this IPdfDict dict, PdfName key, string value)
		{
			PdfString str = null;
			if (!string.IsNullOrEmpty(value))
			{
				str = new PdfString(value);
			}

			Set(dict, key, str);
		}

		/// <summary>
		/// Stores rich text. Content lacking the substring "&lt;body" is first wrapped in a body
		/// element preceded by an XML declaration. The check is case-sensitive, so text containing
		/// "&lt;BODY" is still wrapped. For example, "Hi" becomes the header constant, then Hi,
		/// then "&lt;/body&gt;". Null or empty text removes the key.
		/// </summary>
		public static void SetRichTextNotEmpty(this IPdfDict dict, PdfName key, string value)
		{
			PdfString str = null;
			if (!string.IsNullOrEmpty(value))
			{
				if (!value.Contains("<body"))
				{
					const string xml1Head = @"<?xml version=""1.0""?><body xmlns=""http://www.w3.org/1999/xhtml"" xmlns:xfa=""http://www.xfa.org/schema/xfa-data/1.0/"">";
					const string xml1Tail = "</body>";
					value = xml1Head + value + xml1Tail;
				}

				str = new PdfString(value);
			}

			Set(dict, key, str);
		}

		/// <summary>
		/// Each item is converted with IPdfObjectExt.TryGetString, with allowNulls fixed to true.
		/// </summary>
		public static bool TryGetStringArray(this IPdfDict dict, PdfName key, out string[] value, bool singleToArray = false)
		{
			return TryGetConvertedArray<IPdfString, string>(dict, key, out value, singleToArray, true, new GrapeCity.Documents.OpenType.IDTransformOperator<IPdfString, string>(
				IPdfObjectExt.TryGetString));
		}

		public static string[] GetStringArray(this IPdfDict dict, PdfName key, bool singleToArray = false)
		{
			string[] result;
			TryGetStringArray(dict, key, out result, singleToArray);
			return result;
		}

		/// <summary>
		/// With singleToArray, a sequence of exactly one element is stored as a bare string;
		/// otherwise all elements go into a strings array. The sequence is counted first and then
		/// read again by First or CreateStringsArray, so a lazily produced sequence runs more than
		/// once. A null value removes the key.
		/// </summary>
		public static void SetStringArray(
			this IPdfDict dict, PdfName key, System.Collections.Generic.IEnumerable<string> value, bool singleToArray = true)
		{
			IPdfObject obj = null;
			if (value != null)
			{
				if (singleToArray && System.Linq.Enumerable.Count(value) == 1)
				{
					obj = new PdfString(System.Linq.Enumerable.First(value));
				}
				else
				{
					obj = PdfArray.CreateStringsArray(value, true);
				}
			}

			Set(dict, key, obj);
		}

		/// <summary>
		/// A missing or non-boolean entry gives false, so only the return value separates absence
		/// from a stored false.
		/// </summary>
		public static bool TryGetBool(this IPdfDict dict, PdfName key, out bool value)
		{
			IPdfBool pdfBool;
			if (TryGet<IPdfBool>(dict, key, out pdfBool, true))
			{
				value = IPdfBoolExt.AsBool(pdfBool);
				return true;
			}

			value = false;
			return false;
		}

		public static bool GetBool(this IPdfDict dict, PdfName key, bool defValue)
		{
			bool result;
			if (TryGetBool(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		/// <summary>
		/// Nullable form: with the default null default, a missing entry stays distinguishable from
		/// false.
		/// </summary>
		public static System.Nullable<bool> GetBool(this IPdfDict dict, PdfName key, System.Nullable<bool> defValue = null)
		{
			bool result;
			if (TryGetBool(dict, key, out result))
			{
				return new System.Nullable<bool>(result);
			}

			return defValue;
		}

		/// <summary>
		/// Writes the key unless value is null or equals defValue. The test negates "same value and
		/// same HasValue"; because value is present, it fails only when defValue holds the same
		/// bool. Value false with defValue null compares false==false, but HasValue true differs
		/// from false, so false is written. Value true with defValue true removes the key.
		/// </summary>
		public static void SetBool(this IPdfDict dict, PdfName key, System.Nullable<bool> value, System.Nullable<bool> defValue = null)
		{
			PdfBool pdfBool = null;
			if (value.HasValue)
			{
				System.Nullable<bool> val = value;
				System.Nullable<bool> def = defValue;
				if (!(val.GetValueOrDefault() == def.GetValueOrDefault() & val.HasValue == def.HasValue))
				{
					pdfBool = value.Value ? PdfBool.True : PdfBool.False;
				}
			}

			Set(dict, key, pdfBool);
		}

		public static bool TryGetBoolArray(this IPdfDict dict, PdfName key, out bool[] value, bool singleToArray = false)
		{
			return TryGetConvertedArray<IPdfBool, bool>(dict, key, out value, singleToArray, true, new GrapeCity.Documents.OpenType.IDTransformOperator<IPdfBool, bool>(
				IPdfObjectExt.TryGetBool));
		}

		public static bool[] GetBoolArray(this IPdfDict dict, PdfName key, bool singleToArray = false)
		{
			bool[] result;
			TryGetBoolArray(dict, key, out result, singleToArray);
			return result;
		}

		/// <summary>
		/// Any PDF number is read as double through IPdfNumberExt.AsDouble; a missing or non-number
		/// entry gives 0.0 and false.
		/// </summary>
		public static bool TryGetDouble(this IPdfDict dict, PdfName key, out double value)
		{
			IPdfNumber number;
			if (TryGet<IPdfNumber>(dict, key, out number, true))
			{
				value = IPdfNumberExt.AsDouble(number);
				return true;
			}

			value = 0.0;
			return false;
		}

		public static System.Nullable<double> GetDouble(this IPdfDict dict, PdfName key, System.Nullable<double> defValue = null)
		{
			double result;
			if (TryGetDouble(dict, key, out result))
			{
				return new System.Nullable<double>(result);
			}

			return defValue;
		}

		/// <summary>
		/// Same default rule as SetBool, using exact double equality. Value 1.5 with defValue 1.5
		/// removes the key, and value 0 with defValue null writes 0.
		/// </summary>
		public static void SetDouble(this IPdfDict dict, PdfName key, System.Nullable<double> value, System.Nullable<double> defValue = null)
		{
			PdfNumber number = null;
			if (value.HasValue)
			{
				System.Nullable<double> val = value;
				System.Nullable<double> def = defValue;
				if (!(val.GetValueOrDefault() == def.GetValueOrDefault() & val.HasValue == def.HasValue))
				{
					number = new PdfNumber(value.Value);
				}
			}

			Set(dict, key, number);
		}

		/// <summary>
		/// A number is read as float through IPdfNumberExt.AsFloat; failure gives 0 and false.
		/// </summary>
		public static bool TryGetFloat(this IPdfDict dict, PdfName key, out float value)
		{
			IPdfNumber number;
			if (TryGet<IPdfNumber>(dict, key, out number, true))
			{
				value = IPdfNumberExt.AsFloat(number);
				return true;
			}

			value = 0.0f;
			return false;
		}

		public static System.Nullable<float> GetFloat(this IPdfDict dict, PdfName key, System.Nullable<float> defValue = null)
		{
			float result;
			if (TryGetFloat(dict, key, out result))
			{
				return new System.Nullable<float>(result);
			}

			return defValue;
		}

		public static float GetFloat(this IPdfDict dict, PdfName key, float defValue)
		{
			float result;
			if (TryGetFloat(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		/// <summary>
		/// The float is compared with defValue before the widening cast to double used for
		/// PdfNumber.
		/// </summary>
		public static void SetFloat(this IPdfDict dict, PdfName key, System.Nullable<float> value, System.Nullable<float> defValue = null)
		{
			PdfNumber number = null;
			if (value.HasValue)
			{
				System.Nullable<float> val = value;
				System.Nullable<float> def = defValue;
				if (!(val.GetValueOrDefault() == def.GetValueOrDefault() & val.HasValue == def.HasValue))
				{
					number = new PdfNumber((double)value.Value);
				}
			}

			Set(dict, key, number);
		}

		/// <summary>
		/// Each number item is converted with IPdfObjectExt.TryGetFloat, with allowNulls fixed to
		/// true.
		/// </summary>
		public static bool TryGetFloatArray(this IPdfDict dict, PdfName key, out float[] value, bool singleToArray = false)
		{
			return TryGetConvertedArray<IPdfNumber, float>(dict, key, out value, singleToArray, true, new GrapeCity.Documents.OpenType.IDTransformOperator<IPdfNumber, float>(
				IPdfObjectExt.TryGetFloat));
		}

		public static float[] GetFloatArray(this IPdfDict dict, PdfName key, bool singleToArray = false)
		{
			float[] result;
			TryGetFloatArray(dict, key, out result, singleToArray);
			return result;
		}

		/// <summary>
		/// No default handling: null removes the key, and any array, even an empty one, is stored.
		/// </summary>
		public static void SetFloatArray(this IPdfDict dict, PdfName key, float[] value)
		{
			PdfArray array = null;
			if (value != null)
			{
				array = new PdfArray(value);
			}

			Set(dict, key, array);
		}

		/// <summary>
		/// A number is read as int through IPdfNumberExt.AsInt, which decides how a non-integer
		/// number is turned into an int.
		/// </summary>
		public static bool TryGetInt(this IPdfDict dict, PdfName key, out int value)
		{
			IPdfNumber number;
			if (TryGet<IPdfNumber>(dict, key, out number, true))
			{
				value = IPdfNumberExt.AsInt(number);
				return true;
			}

			value = 0;
			return false;
		}

		public static System.Nullable<int> GetInt(this IPdfDict dict, PdfName key, System.Nullable<int> defValue = null)
		{
			int result;
			if (TryGetInt(dict, key, out result))
			{
				return new System.Nullable<int>(result);
			}

			return defValue;
		}

		public static int GetInt(this IPdfDict dict, PdfName key, int defValue)
		{
			int result;
			if (TryGetInt(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		/// <summary>
		/// Same default rule as SetBool. Value 0 with defValue 0 removes the key, and value 0 with
		/// no default writes 0.
		/// </summary>
		public static void SetInt(this IPdfDict dict, PdfName key, System.Nullable<int> value, System.Nullable<int> defValue = null)
		{
			PdfNumber number = null;
			if (value.HasValue)
			{
				System.Nullable<int> val = value;
				System.Nullable<int> def = defValue;
				if (!(val.GetValueOrDefault() == def.GetValueOrDefault() & val.HasValue == def.HasValue))
				{
					number = new PdfNumber(value.Value);
				}
			}

			Set(dict, key, number);
		}

		public static bool TryGetIntArray(this IPdfDict dict, PdfName key, out int[] value, bool singleToArray = false)
		{
			// Each number item is converted with IPdfObjectExt.TryGetInt, with allowNulls fixed to
			// true.
			return TryGetConvertedArray<IPdfNumber, int>(dict, key, out value, singleToArray, true, new GrapeCity.Documents.OpenType.IDTransformOperator<IPdfNumber, int>(
				IPdfObjectExt.TryGetInt));
		}

		public static int[] GetIntArray(this IPdfDict dict, PdfName key, bool singleToArray = false)
		{
			int[] result;
			TryGetIntArray(dict, key, out result, singleToArray);
			return result;
		}

		/// <summary>
		/// Null removes the key; otherwise the ints are stored as a PdfArray with no default check.
		/// </summary>
		public static void SetIntArray(this IPdfDict dict, PdfName key, int[] value)
		{
			PdfArray array = null;
			if (value != null)
			{
				array = new PdfArray(value);
			}

			Set(dict, key, array);
		}

		/// <summary>
		/// Raw bytes of a string entry, with no text decoding; null when the key is missing or not
		/// a string.
		/// </summary>
		public static byte[] GetPdfStringBytes(this IPdfDict dict, PdfName key)
		{
			IPdfString str;
			if (TryGet<IPdfString>(dict, key, out str, true))
			{
				return str.String.Bytes;
			}

			return null;
		}

		/// <summary>
		/// Returns the PdfString it stored, or null after removing the key, so the caller can keep
		/// hold of the stored object.
		/// </summary>
		public static GrapeCity.Documents.Pdf.Spec.PdfString SetPdfStringBytes(this IPdfDict dict, PdfName key, byte[] value)
		{
			GrapeCity.Documents.Pdf.Spec.PdfString str = (value == null) ? null : new PdfString(value);
			Set(dict, key, str);
			return str;
		}

		/// <summary>
		/// Accepts either a PDF name or a PDF string, trying the name first. Both inner lookups run
		/// with warnings off, so a mismatch is logged once, described as "PDF name or PDF string",
		/// and only when addWarning is true. A missing key returns false without logging.
		/// </summary>
		public static bool TryGetStringOrName(this IPdfDict dict, PdfName key, out string value, bool addWarning = true)
		{
			IPdfObject obj;
			if (!dict.Dict.TryGetValue(key, out obj))
			{
				value = null;
				return false;
			}

			IPdfName name;
			bool isNull;
			if (IPdfObjectExt.TryGetObject<IPdfName>(obj, out name, out isNull, false))
			{
				value = IPdfNameExt.AsString(name);
				return true;
			}

			IPdfString str;
			if (IPdfObjectExt.TryGetObject<IPdfString>(obj, out str, out isNull, false))
			{
				value = IPdfStringExt.AsString(str);
				return true;
			}

			if (addWarning)
			{
				EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, obj, "PDF name or PDF string"));
			}

			value = null;
			return false;
		}

		public static string GetStringOrName(this IPdfDict dict, PdfName key, string defValue = null)
		{
			string result;
			if (TryGetStringOrName(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		/// <summary>
		/// Maps the stored text to a HighlightingMode, accepting full words and one-letter forms;
		/// "T" maps to Push just like "P". Matching is case-sensitive, and unknown text or a
		/// missing key gives defValue.
		/// </summary>
		internal static GrapeCity.Documents.Pdf.Annotations.HighlightingMode GetHighlightingMode(this IPdfDict dict, PdfName key, GrapeCity.Documents.Pdf.Annotations.HighlightingMode defValue)
		{
			string name;
			if (TryGetStringOrName(dict, key, out name))
			{
				switch (name)
				{
					case "None":
					case "N":
						return GrapeCity.Documents.Pdf.Annotations.HighlightingMode.None;

					case "Invert":
					case "I":
						return GrapeCity.Documents.Pdf.Annotations.HighlightingMode.Invert;

					case "Outline":
					case "O":
						return GrapeCity.Documents.Pdf.Annotations.HighlightingMode.Outline;

					case "Push":
					case "P":
					case "T":
						return GrapeCity.Documents.Pdf.Annotations.HighlightingMode.Push;
				}
			}

			return defValue;
		}

		/// <summary>
		/// Stores the first letter of the member name, so Outline gives O and Push gives P, which
		/// GetHighlightingMode reads back. A value equal to defValue removes the key.
		/// </summary>
		internal static void SetHighlightingMode(this IPdfDict dict, PdfName key, GrapeCity.Documents.Pdf.Annotations.HighlightingMode value, GrapeCity.Documents.Pdf.Annotations.HighlightingMode defValue)
		{
			PdfName name = null;
			if (value != defValue)
			{
				name = PdfName.GetOrCreate(value.ToString().Substring(0, 1));
			}

			Set(dict, key, name);
		}

		/// <summary>
		/// Parses the name text with Enum.TryParse&lt;T&gt;, which here matches member names
		/// case-sensitively and also accepts numeric text. Text that does not parse is logged
		/// against typeof(T). A missing or non-name entry is handled by TryGet.
		/// </summary>
		public static bool TryGetEnum<T>(this IPdfDict dict, PdfName key, out T value) where T : struct
		{
			IPdfName name;
			if (!TryGet<IPdfName>(dict, key, out name, true))
			{
				value = default(T);
				return false;
			}

			if (System.Enum.TryParse<T>(IPdfNameExt.AsString(name), out value))
			{
				return true;
			}

			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, name, typeof(T)));

			value = default(T);
			return false;
		}

		public static System.Nullable<T> GetEnum<T>(this IPdfDict dict, PdfName key, System.Nullable<T> defValue = null) where T : struct
		{
			T result;
			if (TryGetEnum<T>(dict, key, out result))
			{
				return new System.Nullable<T>(result);
			}

			return defValue;
		}

		public static T GetEnum<T>(this IPdfDict dict, PdfName key, T defValue) where T : struct
		{
			T result;
			if (TryGetEnum<T>(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		/// <summary>
		/// Reads any object and lets map.ToEnum turn it into T. Only a failed lookup gives
		/// defValue, so handling of an unknown value is up to the map.
		/// </summary>
		internal static T GetStruct<T>(this IPdfDict dict, PdfName key, GrapeCity.Documents.OpenType.EnumNameMap<T> map, T defValue) where T : struct
		{
			IPdfObject obj;
			if (!TryGet<IPdfObject>(dict, key, out obj, true))
			{
				return defValue;
			}

			return map.ToEnum(obj);
		}

		/// <summary>
		/// Like GetStruct but through map.TryToEnum, whose result, null included, is returned
		/// unchanged instead of falling back to defValue.
		/// </summary>
		internal static System.Nullable<T> GetNullableStruct<T>(this IPdfDict dict, PdfName key, GrapeCity.Documents.OpenType.EnumNameMap<T> map, System.Nullable<T> defValue = null) where T : struct
		{
			IPdfObject obj;
			if (!TryGet<IPdfObject>(dict, key, out obj, true))
			{
				return defValue;
			}

			return map.TryToEnum(obj);
		}

		/// <summary>
		/// Writes the member name from ToString. value.Equals(defValue) boxes defValue; when
		/// defValue is null the boxed argument is null, so any present value is written. A null
		/// value removes the key.
		/// </summary>
		internal static void SetEnumName<T>(this IPdfDict dict, PdfName key, System.Nullable<T> value, System.Nullable<T> defValue = null) where T : struct
		{
			PdfName name = null;
			if (value.HasValue && !value.Equals(defValue))
			{
				name = PdfName.GetOrCreate(value.Value.ToString());
			}

			Set(dict, key, name);
		}

		/// <summary>
		/// A value equal to defValue is removed through Remove, which raises Changed only if the
		/// key existed. Any other value is stored as map.ToPdfObject(value).
		/// </summary>
		internal static void SetStructOrRemove<T>(this IPdfDict dict, PdfName key, T value, GrapeCity.Documents.OpenType.EnumNameMap<T> map, T defValue) where T : struct
		{
			if (value.Equals(defValue))
			{
				Remove(dict, key);
			}
			else
			{
				IPdfObject obj = map.ToPdfObject(value);
				Set(dict, key, obj);
			}
		}

		/// <summary>
		/// A null value, or one equal to defValue, removes the key. defValue is boxed for Equals,
		/// so a null default never matches and any present value is written.
		/// </summary>
		internal static void SetNullableStruct<T>(this IPdfDict dict, PdfName key, System.Nullable<T> value, GrapeCity.Documents.OpenType.EnumNameMap<T> map, System.Nullable<T> defValue = null) where T : struct
		{
			if (!value.HasValue || value.Value.Equals(defValue))
			{
				Remove(dict, key);
			}
			else
			{
				IPdfObject obj = map.ToPdfObject(value.Value);
				Set(dict, key, obj);
			}
		}

		/// <summary>
		/// Always writes whatever map.ToPdfObject returns, with no default check; Set removes the
		/// key if that result is null.
		/// </summary>
		internal static void SetStruct<T>(this IPdfDict dict, PdfName key, T value, GrapeCity.Documents.OpenType.EnumNameMap<T> map) where T : struct
		{
			IPdfObject obj = map.ToPdfObject(value);
			Set(dict, key, obj);
		}

		/// <summary>
		/// Requires a concrete PdfName and wraps it in PdfEnum&lt;T&gt;; any check of the name
		/// against T is left to PdfEnum&lt;T&gt;.
		/// </summary>
		public static bool TryGetPdfEnum<T>(this IPdfDict dict, PdfName key, out PdfEnum<T> value) where T : struct
		{
			PdfName name;
			if (TryGet<PdfName>(dict, key, out name, true))
			{
				value = new PdfEnum<T>(name);
				return true;
			}

			value = default(PdfEnum<T>);
			return false;
		}

		/// <summary>
		/// A missing or wrong-typed entry gives a PdfEnum&lt;T&gt; built from defValue when one is
		/// supplied, and null otherwise.
		/// </summary>
		public static System.Nullable<PdfEnum<T>> GetPdfEnum<T>(this IPdfDict dict, PdfName key, System.Nullable<T> defValue = null) where T : struct
		{
			PdfEnum<T> result;
			if (TryGetPdfEnum<T>(dict, key, out result))
			{
				return new System.Nullable<PdfEnum<T>>(result);
			}
			else if (defValue.HasValue)
			{
				return new System.Nullable<PdfEnum<T>>(new PdfEnum<T>(defValue.Value));
			}

			return null;
		}

		/// <summary>
		/// Always returns a value: the stored name, or a PdfEnum&lt;T&gt; built from defValue.
		/// </summary>
		public static PdfEnum<T> GetPdfEnum<T>(this IPdfDict dict, PdfName key, T defValue) where T : struct
		{
			PdfEnum<T> result;
			if (TryGetPdfEnum<T>(dict, key, out result))
			{
				return result;
			}
			else
			{
				return new PdfEnum<T>(defValue);
			}
		}

		/// <summary>
		/// Writes value.ToPdfName() unless value is null or PdfEnum&lt;T&gt;.Equals judges it equal
		/// to defValue; in those cases the key is removed.
		/// </summary>
		public static void SetPdfEnum<T>(this IPdfDict dict, PdfName key, System.Nullable<PdfEnum<T>> value, System.Nullable<T> defValue = null) where T : struct
		{
			PdfName name = null;
			if (value.HasValue && !PdfEnum<T>.Equals(value, defValue))
			{
				name = value.Value.ToPdfName();
			}

			Set(dict, key, name);
		}

		/// <summary>
		/// Reference items only, with null items allowed and warnings on.
		/// </summary>
		public static bool TryGetRefArray(this IPdfDict dict, PdfName key, out IPdfRef[] value, bool singleToArray = false)
		{
			return TryGetArray<IPdfRef>(dict, key, out value, singleToArray, true, true);
		}

		public static IPdfRef[] GetRefArray(this IPdfDict dict, PdfName key, bool singleToArray = false)
		{
			IPdfRef[] result;
			TryGetRefArray(dict, key, out result, singleToArray);
			return result;
		}

		/// <summary>
		/// Dictionary items only, with null items allowed and warnings on.
		/// </summary>
		public static bool TryGetDictArray(this IPdfDict dict, PdfName key, out IPdfDict[] value, bool singleToArray = false)
		{
			return TryGetArray<IPdfDict>(dict, key, out value, singleToArray, true, true);
		}

		public static IPdfDict[] GetDictArray(this IPdfDict dict, PdfName key, bool singleToArray = false)
		{
			IPdfDict[] result;
			TryGetDictArray(dict, key, out result, singleToArray);
			return result;
		}

		/// <summary>
		/// If flag is set in flags, the points are returned as stored; if it is clear, they are
		/// flipped for page first. FlipPointsForPage works on the fresh array built by
		/// TryGetPointArray, so the dictionary itself is not altered. A missing or unreadable entry
		/// gives null.
		/// </summary>
		internal static System.Drawing.PointF[] GetPointArrayRotated(this IPdfDict dict, PdfName key, int flags, int flag, GrapeCity.Documents.Pdf.Page page)
		{
			System.Drawing.PointF[] points;
			if (!TryGetPointArray(dict, key, out points))
			{
				return null;
			}

			if (GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return points;
			}

			GrapeCity.Documents.OpenType.DocumentUtilities.FlipPointsForPage(page, points);
			return points;
		}

		/// <summary>
		/// Stores value as given, without flipping, and sets flag in the caller's flags. The
		/// Rotated getter then returns it unchanged and the Reversed getter flips it. Later reads
		/// agree only if the caller passes the same flags word back.
		/// </summary>
		internal static void SetPointArrayRotated(this IPdfDict dict, PdfName key, System.Collections.Generic.IReadOnlyList<System.Drawing.PointF> value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, true);
			SetPointArray(dict, key, value);
		}

		/// <summary>
		/// Mirror of GetPointArrayRotated: points are flipped when flag is set and returned as
		/// stored when it is clear.
		/// </summary>
		internal static System.Drawing.PointF[] GetPointArrayReversed(this IPdfDict dict, PdfName key, int flags, int flag, Page page)
		{
			System.Drawing.PointF[] points;
			if (!TryGetPointArray(dict, key, out points))
			{
				return null;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return points;
			}

			GrapeCity.Documents.OpenType.DocumentUtilities.FlipPointsForPage(page, points);
			return points;
		}

		/// <summary>
		/// Stores value as given and clears flag, so GetPointArrayReversed returns it unchanged.
		/// </summary>
		internal static void SetPointArrayReversed(this IPdfDict dict, PdfName key, System.Collections.Generic.IReadOnlyList<System.Drawing.PointF> value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
			SetPointArray(dict, key, value);
		}

		/// <summary>
		/// Moves stored points to the flag-clear state. When flag is set, the points are flipped
		/// for page, written back through SetSilent so Changed is not raised, and flag is cleared.
		/// The stored array then matches what GetPointArrayReversed returned before, so with the
		/// same page that getter's result is unchanged. With flag already clear, or no readable
		/// array, nothing happens.
		/// </summary>
		internal static void RotatePointArray(this IPdfDict dict, PdfName key, ref int flags, int flag, Page page)
		{
			System.Drawing.PointF[] points;
			if (!TryGetPointArray(dict, key, out points))
			{
				return;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return;
			}

			GrapeCity.Documents.OpenType.DocumentUtilities.FlipPointsForPage(page, points);
			SetSilent(dict, key, new PdfArray(points));
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
		}

		/// <summary>
		/// Reads a flat number array as (x, y) pairs. The item count must be even, otherwise the
		/// failure is logged; AsFloatArray returning null fails without a log here. For example,
		/// [10 20 30 40] gives (10,20) and (30,40). An empty array gives an empty point array and
		/// true.
		/// </summary>
		internal static bool TryGetPointArray(this IPdfDict dict, PdfName key, out System.Drawing.PointF[] value)
		{
			IPdfArray array;
			if (!TryGet<IPdfArray>(dict, key, out array, true))
			{
				value = null;
				return false;
			}

			if (IPdfArrayExt.Count(array) % 2 == 0)
			{
				float[] values = IPdfArrayExt.AsFloatArray(array);
				if (values == null)
				{
					value = null;
					return false;
				}

				value = new System.Drawing.PointF[values.Length / 2];
				for (int i = 0; i < value.Length; i++)
				{
					// i << 1 equals i * 2, the index of point i's x value.
					int index = i << 1;
					value[i] = new System.Drawing.PointF(values[index], values[index + 1]);
				}

				return true;
			}

			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, array, typeof(System.Drawing.PointF[])));
			value = null;
			return false;
		}

		internal static System.Drawing.PointF[] GetPointArrayOrNull(this IPdfDict dict, PdfName key)
		{
			System.Drawing.PointF[] points;
			if (TryGetPointArray(dict, key, out points))
			{
				return points;
			}

			return null;
		}

		/// <summary>
		/// Null removes the key; otherwise the points go into a PdfArray with no default check.
		/// </summary>
		internal static void SetPointArray(this IPdfDict dict, PdfName key, System.Collections.Generic.IReadOnlyList<System.Drawing.PointF> value)
		{
			PdfArray array = null;
			if (value != null)
			{
				array = new PdfArray(value);
			}

			Set(dict, key, array);
		}

		/// <summary>
		/// Same flag rule as GetPointArrayRotated, applied to quadrilaterals through
		/// FlipQuadsForPage.
		/// </summary>
		internal static GrapeCity.Documents.Common.Quadrilateral[] GetQuadArrayRotated(this IPdfDict dict, PdfName key, int flags, int flag, Page page)
		{
			GrapeCity.Documents.Common.Quadrilateral[] quads;
			if (!TryGetQuadArray(dict, key, out quads))
			{
				return null;
			}

			if (GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return quads;
			}

			GrapeCity.Documents.OpenType.DocumentUtilities.FlipQuadsForPage(page, quads);
			return quads;
		}

		/// <summary>
		/// Stores value unflipped and sets flag, like SetPointArrayRotated.
		/// </summary>
		internal static void SetQuadArrayRotated(this IPdfDict dict, PdfName key, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Common.Quadrilateral> value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, true);
			SetQuadArray(dict, key, value);
		}

		/// <summary>
		/// Flips when flag is set, as GetPointArrayReversed does.
		/// </summary>
		internal static GrapeCity.Documents.Common.Quadrilateral[] GetQuadArrayReversed(this IPdfDict dict, PdfName key, int flags, int flag, Page page)
		{
			GrapeCity.Documents.Common.Quadrilateral[] quads;
			if (!TryGetQuadArray(dict, key, out quads))
			{
				return null;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return quads;
			}

			GrapeCity.Documents.OpenType.DocumentUtilities.FlipQuadsForPage(page, quads);
			return quads;
		}

		/// <summary>
		/// Stores value unflipped and clears flag.
		/// </summary>
		internal static void SetQuadArrayReversed(this IPdfDict dict, PdfName key, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Common.Quadrilateral> value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
			SetQuadArray(dict, key, value);
		}

		/// <summary>
		/// Quadrilateral counterpart of RotatePointArray: flip when flag is set, silent write, then
		/// clear flag.
		/// </summary>
		internal static void RotateQuadArray(this IPdfDict dict, PdfName key, ref int flags, int flag, Page page)
		{
			GrapeCity.Documents.Common.Quadrilateral[] quads;
			if (!TryGetQuadArray(dict, key, out quads))
			{
				return;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return;
			}

			GrapeCity.Documents.OpenType.DocumentUtilities.FlipQuadsForPage(page, quads);
			SetSilent(dict, key, new PdfArray(quads));
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
		}

		/// <summary>
		/// Reads groups of eight numbers as quadrilaterals; the count must be a multiple of 8,
		/// otherwise the failure is logged. Within each group, points go to the Quadrilateral
		/// constructor in the order (4,5), (0,1), (2,3), (6,7), not in stored order. For example,
		/// 16 numbers give two quadrilaterals, the first built from items 4 and 5, then 0 and 1, 2
		/// and 3, 6 and 7.
		/// </summary>
		internal static bool TryGetQuadArray(this IPdfDict dict, PdfName key, out GrapeCity.Documents.Common.Quadrilateral[] value)
		{
			IPdfArray array;
			if (!TryGet<IPdfArray>(dict, key, out array, true))
			{
				value = null;
				return false;
			}

			if (IPdfArrayExt.Count(array) % 8 == 0)
			{
				float[] values = IPdfArrayExt.AsFloatArray(array);
				if (values == null)
				{
					value = null;
					return false;
				}

				value = new GrapeCity.Documents.Common.Quadrilateral[values.Length / 8];
				for (int i = 0; i < value.Length; i++)
				{
					// i << 3 equals i * 8, the first index of group i.
					int index = i << 3;
					value[i] = new GrapeCity.Documents.Common.Quadrilateral(
						new System.Drawing.PointF(values[index + 4], values[index + 5]),
						new System.Drawing.PointF(values[index], values[index + 1]),
						new System.Drawing.PointF(values[index + 2], values[index + 3]),
						new System.Drawing.PointF(values[index + 6], values[index + 7]));
				}

				return true;
			}

			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, array, typeof(GrapeCity.Documents.Common.Quadrilateral[])));
			value = null;
			return false;
		}

		internal static GrapeCity.Documents.Common.Quadrilateral[] GetQuadArrayOrNull(this IPdfDict dict, PdfName key)
		{
			GrapeCity.Documents.Common.Quadrilateral[] quads;
			if (TryGetQuadArray(dict, key, out quads))
			{
				return quads;
			}

			return null;
		}

		/// <summary>
		/// Null removes the key; otherwise the PdfArray constructor decides the point order written
		/// back.
		/// </summary>
		internal static void SetQuadArray(this IPdfDict dict, PdfName key, System.Collections.Generic.IReadOnlyList<GrapeCity.Documents.Common.Quadrilateral> value)
		{
			PdfArray array = null;
			if (value != null)
			{
				array = new PdfArray(value);
			}

			Set(dict, key, array);
		}

		/// <summary>
		/// Builds an array of arrays, one per path, each holding x then y for every point. For
		/// example, paths {(1,2),(3,4)} and {(5,6)} give [[1 2 3 4] [5 6]]. Capacities are preset
		/// from the counts.
		/// </summary>
		private static PdfArray CreatePointPathsArray(System.Collections.Generic.IReadOnlyList<System.Collections.Generic.IReadOnlyList<System.Drawing.PointF>> paths)
		{
			PdfArray result = new PdfArray(paths.Count);
			foreach (System.Collections.Generic.IReadOnlyList<System.Drawing.PointF> path in paths)
			{
				PdfArray pathArray = new PdfArray(path.Count * 2);
				result.Add(pathArray);

				foreach (System.Drawing.PointF point in path)
				{
					pathArray.Add(new PdfNumber(point.X));
					pathArray.Add(new PdfNumber(point.Y));
				}
			}

			return result;
		}

		/// <summary>
		/// Same flag rule as the point-array getters, applied to every path through
		/// FlipPointArraysForPage.
		/// </summary>
		internal static System.Drawing.PointF[][] GetPointPathsRotated(this IPdfDict dict, PdfName key, int flags, int flag, Page page)
		{
			System.Drawing.PointF[][] paths;
			if (!TryGetPointPaths(dict, key, out paths))
			{
				return null;
			}

			if (GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return paths;
			}

			GrapeCity.Documents.OpenType.DocumentUtilities.FlipPointArraysForPage(page, paths);
			return paths;
		}

		/// <summary>
		/// Stores the paths unflipped and sets flag.
		/// </summary>
		internal static void SetPointPathsRotated(this IPdfDict dict, PdfName key, System.Collections.Generic.IReadOnlyList<System.Collections.Generic.IReadOnlyList<System.Drawing.PointF>> value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, true);
			SetPointPaths(dict, key, value);
		}

		/// <summary>
		/// Flips the paths when flag is set and returns them as stored when it is clear.
		/// </summary>
		internal static System.Drawing.PointF[][] GetPointPathsReversed(this IPdfDict dict, PdfName key, int flags, int flag, Page page)
		{
			System.Drawing.PointF[][] paths;
			if (!TryGetPointPaths(dict, key, out paths))
			{
				return null;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return paths;
			}

			GrapeCity.Documents.OpenType.DocumentUtilities.FlipPointArraysForPage(page, paths);
			return paths;
		}

		/// <summary>
		/// Stores the paths unflipped and clears flag.
		/// </summary>
		internal static void SetPointPathsReversed(this IPdfDict dict, PdfName key, System.Collections.Generic.IReadOnlyList<System.Collections.Generic.IReadOnlyList<System.Drawing.PointF>> value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
			SetPointPaths(dict, key, value);
		}

		/// <summary>
		/// Path counterpart of RotatePointArray. The flipped paths are rebuilt with
		/// CreatePointPathsArray and written silently before flag is cleared.
		/// </summary>
		internal static void RotatePointPaths(this IPdfDict dict, PdfName key, ref int flags, int flag, Page page)
		{
			System.Drawing.PointF[][] paths;
			if (!TryGetPointPaths(dict, key, out paths))
			{
				return;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return;
			}

			GrapeCity.Documents.OpenType.DocumentUtilities.FlipPointArraysForPage(page, paths);
			SetSilent(dict, key, CreatePointPathsArray(paths));
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
		}

		/// <summary>
		/// Reads an array of arrays as paths. Every inner item must convert to a float array with a
		/// non-zero, even length; the first one that does not fails the whole read and logs the
		/// outer array. An empty outer array succeeds with zero paths. For example, [[0 0 10 10] [5
		/// 5 6 6 7 7]] gives paths of 2 and 3 points, while [[0 0 1]] fails on its odd length.
		/// </summary>
		internal static bool TryGetPointPaths(this IPdfDict dict, PdfName key, out System.Drawing.PointF[][] value)
		{
			IPdfArray array;
			if (!TryGet<IPdfArray>(dict, key, out array, true))
			{
				value = null;
				return false;
			}

			int count = IPdfArrayExt.Count(array);
			System.Drawing.PointF[][] paths = new System.Drawing.PointF[count][];
			for (int i = 0; i < count; i++)
			{
				float[] values;
				if (!IPdfArrayExt.TryGetFloatArray(array, i, out values, false) || values.Length == 0 || (values.Length & 1) != 0)
				{
					EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, array, typeof(System.Drawing.PointF[][])));
					value = null;
					return false;
				}

				int pointCount = values.Length / 2;
				System.Drawing.PointF[] points = new System.Drawing.PointF[pointCount];
				for (int j = 0; j < pointCount; j++)
				{
					int index = j << 1;
					points[j] = new System.Drawing.PointF(values[index], values[index + 1]);
				}

				paths[i] = points;
			}

			value = paths;
			return true;
		}

		internal static System.Drawing.PointF[][] GetPointPathsOrNull(this IPdfDict dict, PdfName key)
		{
			System.Drawing.PointF[][] paths;
			if (TryGetPointPaths(dict, key, out paths))
			{
				return paths;
			}

			return null;
		}

		internal static void SetPointPaths(this IPdfDict dict, PdfName key, System.Collections.Generic.IReadOnlyList<System.Collections.Generic.IReadOnlyList<System.Drawing.PointF>> value)
		{
			PdfArray array = null;
			if (value != null)
			{
				array = CreatePointPathsArray(value);
			}

			Set(dict, key, array);
		}

		/// <summary>
		/// A missing key returns defValue as given, unflipped. A stored rect is flipped with
		/// FlipRectForPage only when flag is clear.
		/// </summary>
		internal static System.Drawing.RectangleF GetRectRotated(this IPdfDict dict, PdfName key, System.Drawing.RectangleF defValue, int flags, int flag, Page page)
		{
			System.Drawing.RectangleF rect;
			if (!TryGetRect(dict, key, out rect))
			{
				return defValue;
			}

			if (GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return rect;
			}

			return GrapeCity.Documents.OpenType.DocumentUtilities.FlipRectForPage(page, rect);
		}

		/// <summary>
		/// Stores value unflipped, with no default, and sets flag.
		/// </summary>
		internal static void SetRectRotated(this IPdfDict dict, PdfName key, System.Drawing.RectangleF value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, true);
			SetRect(dict, key, value, null);
		}

		/// <summary>
		/// As SetRectRotated, but writes through SetRectSilent, so Changed is not raised.
		/// </summary>
		internal static void SetRectRotatedSilent(this IPdfDict dict, PdfName key, System.Drawing.RectangleF value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, true);
			SetRectSilent(dict, key, value, null);
		}

		/// <summary>
		/// Unlike the Rotated getter, a missing key returns FlipRectForPage(page, defValue), so the
		/// default goes through the same flip as a flagged stored value.
		/// </summary>
		internal static System.Drawing.RectangleF GetRectReversed(this IPdfDict dict, PdfName key, System.Drawing.RectangleF defValue, int flags, int flag, Page page)
		{
			System.Drawing.RectangleF rect;
			if (!TryGetRect(dict, key, out rect))
			{
				return GrapeCity.Documents.OpenType.DocumentUtilities.FlipRectForPage(page, defValue);
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return rect;
			}

			return GrapeCity.Documents.OpenType.DocumentUtilities.FlipRectForPage(page, rect);
		}

		/// <summary>
		/// Stores value unflipped and clears flag.
		/// </summary>
		internal static void SetRectReversed(this IPdfDict dict, PdfName key, System.Drawing.RectangleF value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
			SetRect(dict, key, value, null);
		}

		/// <summary>
		/// Nullable form of GetRectRotated; a missing key returns defValue unflipped, null
		/// included.
		/// </summary>
		internal static System.Nullable<System.Drawing.RectangleF> GetNullableRectRotated(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.RectangleF> defValue, int flags, int flag, Page page)
		{
			System.Drawing.RectangleF rect;
			if (!TryGetRect(dict, key, out rect))
			{
				return defValue;
			}

			if (GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return rect;
			}

			return GrapeCity.Documents.OpenType.DocumentUtilities.FlipRectForPage(page, rect);
		}

		/// <summary>
		/// Sets flag and stores value against defValue, both unflipped; page is not used.
		/// </summary>
		internal static void SetNullableRectRotated(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.RectangleF> value, System.Nullable<System.Drawing.RectangleF> defValue, ref int flags, int flag, Page page)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, true);
			SetRect(dict, key, value, defValue);
		}

		/// <summary>
		/// For a missing key, a non-null defValue is flipped for page and a null one stays null.
		/// </summary>
		internal static System.Nullable<System.Drawing.RectangleF> GetNullableRectReversed(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.RectangleF> defValue, int flags, int flag, Page page)
		{
			System.Drawing.RectangleF rect;
			if (!TryGetRect(dict, key, out rect))
			{
				return defValue.HasValue ? GrapeCity.Documents.OpenType.DocumentUtilities.FlipRectForPage(page, defValue.Value) : null;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return rect;
			}

			return GrapeCity.Documents.OpenType.DocumentUtilities.FlipRectForPage(page, rect);
		}

		/// <summary>
		/// Clears flag and flips defValue for page before the comparison, so the default is
		/// compared in the orientation the value is stored in; value itself is stored as given.
		/// </summary>
		internal static void SetNullableRectReversed(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.RectangleF> value, System.Nullable<System.Drawing.RectangleF> defValue, ref int flags, int flag, Page page)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
			if (defValue.HasValue)
			{
				defValue = GrapeCity.Documents.OpenType.DocumentUtilities.FlipRectForPage(page, defValue.Value);
			}

			SetRect(dict, key, value, defValue);
		}

		/// <summary>
		/// Rect counterpart of RotatePointArray: when flag is set the rect is flipped, rewritten
		/// silently, and flag is cleared.
		/// </summary>
		internal static void RotateRectInPlace(this IPdfDict dict, PdfName key, ref int flags, int flag, Page page)
		{
			System.Drawing.RectangleF rect;
			if (!TryGetRect(dict, key, out rect))
			{
				return;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return;
			}

			rect = GrapeCity.Documents.OpenType.DocumentUtilities.FlipRectForPage(page, rect);
			SetSilent(dict, key, new PdfArray(rect));
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
		}

		/// <summary>
		/// Reads exactly four numbers as two corners and orders them so left &lt;= right and top
		/// &lt;= bottom before building the rectangle. For example, [100 50 20 80] gives left 20,
		/// right 100, top 50 and bottom 80, which is X 20, Y 50, width 80, height 30. Any other
		/// count is logged; AsFloatArray returning null fails without a log.
		/// </summary>
		public static bool TryGetRect(this IPdfDict dict, PdfName key, out System.Drawing.RectangleF value)
		{
			IPdfArray array;
			if (!TryGet<IPdfArray>(dict, key, out array, true))
			{
				value = default(System.Drawing.RectangleF);
				return false;
			}

			if (IPdfArrayExt.Count(array) == 4)
			{
				float[] values = IPdfArrayExt.AsFloatArray(array);
				if (values == null)
				{
					value = default(System.Drawing.RectangleF);
					return false;
				}

				float left = values[0];
				float right = values[2];
				if (left > right)
				{
					GrapeCity.Documents.OpenType.BitFlags.Swap<float>(ref left, ref right);
				}

				float top = values[1];
				float bottom = values[3];
				if (top > bottom)
				{
					GrapeCity.Documents.OpenType.BitFlags.Swap<float>(ref top, ref bottom);
				}

				value = System.Drawing.RectangleF.FromLTRB(left, top, right, bottom);
				return true;
			}

			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, array, typeof(System.Drawing.RectangleF)));
			value = default(System.Drawing.RectangleF);
			return false;
		}

		public static System.Drawing.RectangleF GetRect(this IPdfDict dict, PdfName key, System.Drawing.RectangleF defValue)
		{
			System.Drawing.RectangleF result;
			if (TryGetRect(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		public static System.Nullable<System.Drawing.RectangleF> GetRect(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.RectangleF> defValue = null)
		{
			System.Drawing.RectangleF result;
			if (TryGetRect(dict, key, out result))
			{
				return new System.Nullable<System.Drawing.RectangleF>(result);
			}

			return defValue;
		}

		/// <summary>
		/// Removes the key for a null value or one equal to defValue; otherwise stores the rect
		/// through the PdfArray constructor. For example, value (0,0,10,10) with no default is
		/// written, and with the same defValue it is removed.
		/// </summary>
		public static void SetRect(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.RectangleF> value, System.Nullable<System.Drawing.RectangleF> defValue = null)
		{
			PdfArray array = null;
			if (value.HasValue)
			{
				System.Nullable<System.Drawing.RectangleF> val = value;
				System.Nullable<System.Drawing.RectangleF> def = defValue;
				if (val.HasValue == def.HasValue ? val.HasValue ? (val.GetValueOrDefault() != def.GetValueOrDefault()) : false : true)
				{
					array = new PdfArray((System.Drawing.RectangleF)value);
				}
			}

			Set(dict, key, array);
		}

		/// <summary>
		/// Same logic as SetRect, but through SetSilent, leaving Changed untouched.
		/// </summary>
		internal static void SetRectSilent(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.RectangleF> value, System.Nullable<System.Drawing.RectangleF> defValue = null)
		{
			PdfArray array = null;
			if (value.HasValue)
			{
				System.Nullable<System.Drawing.RectangleF> val = value;
				System.Nullable<System.Drawing.RectangleF> def = defValue;
				if (val.HasValue == def.HasValue ? val.HasValue ? (val.GetValueOrDefault() != def.GetValueOrDefault()) : false : true)
				{
					array = new PdfArray((System.Drawing.RectangleF)value);
				}
			}

			SetSilent(dict, key, array);
		}

		/// <summary>
		/// Offsets counterpart of GetRectRotated. The orientation change is SwapOffsetTopBottom
		/// rather than a page flip, so no page is needed.
		/// </summary>
		internal static GrapeCity.Documents.Common.Offsets GetOffsetsRotated(this IPdfDict dict, PdfName key, GrapeCity.Documents.Common.Offsets defValue, int flags, int flag)
		{
			GrapeCity.Documents.Common.Offsets offsets;
			if (!TryGetOffsets(dict, key, out offsets))
			{
				return defValue;
			}

			if (GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return offsets;
			}

			return GrapeCity.Documents.OpenType.DocumentUtilities.SwapOffsetTopBottom(offsets);
		}

		/// <summary>
		/// Stores value unswapped, with no default, and sets flag.
		/// </summary>
		internal static void SetOffsetsRotated(this IPdfDict dict, PdfName key, GrapeCity.Documents.Common.Offsets value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, true);
			SetOffsets(dict, key, value, null);
		}

		/// <summary>
		/// A missing key returns defValue with top and bottom swapped, as GetRectReversed flips its
		/// default.
		/// </summary>
		internal static GrapeCity.Documents.Common.Offsets GetOffsetsReversed(this IPdfDict dict, PdfName key, GrapeCity.Documents.Common.Offsets defValue, int flags, int flag)
		{
			GrapeCity.Documents.Common.Offsets offsets;
			if (!TryGetOffsets(dict, key, out offsets))
			{
				return GrapeCity.Documents.OpenType.DocumentUtilities.SwapOffsetTopBottom(defValue);
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return offsets;
			}

			return GrapeCity.Documents.OpenType.DocumentUtilities.SwapOffsetTopBottom(offsets);
		}

		/// <summary>
		/// Stores value unswapped and clears flag.
		/// </summary>
		internal static void SetOffsetsReversed(this IPdfDict dict, PdfName key, GrapeCity.Documents.Common.Offsets value, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
			SetOffsets(dict, key, value, null);
		}

		/// <summary>
		/// Nullable form; a missing key returns defValue unchanged.
		/// </summary>
		internal static System.Nullable<GrapeCity.Documents.Common.Offsets> GetNullableOffsetsRotated(this IPdfDict dict, PdfName key, System.Nullable<GrapeCity.Documents.Common.Offsets> defValue, int flags, int flag)
		{
			GrapeCity.Documents.Common.Offsets offsets;
			if (!TryGetOffsets(dict, key, out offsets))
			{
				return defValue;
			}

			if (GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return offsets;
			}

			return GrapeCity.Documents.OpenType.DocumentUtilities.SwapOffsetTopBottom(offsets);
		}

		/// <summary>
		/// Sets flag and compares value with defValue, both unswapped.
		/// </summary>
		internal static void SetNullableOffsetsRotated(this IPdfDict dict, PdfName key, System.Nullable<GrapeCity.Documents.Common.Offsets> value, System.Nullable<GrapeCity.Documents.Common.Offsets> defValue, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, true);
			SetOffsets(dict, key, value, defValue);
		}

		/// <summary>
		/// For a missing key, a non-null defValue is swapped and a null one stays null.
		/// </summary>
		internal static System.Nullable<GrapeCity.Documents.Common.Offsets> GetNullableOffsetsReversed(this IPdfDict dict, PdfName key, System.Nullable<GrapeCity.Documents.Common.Offsets> defValue, int flags, int flag)
		{
			GrapeCity.Documents.Common.Offsets offsets;
			if (!TryGetOffsets(dict, key, out offsets))
			{
				return defValue.HasValue ? GrapeCity.Documents.OpenType.DocumentUtilities.SwapOffsetTopBottom(defValue.Value) : null;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return offsets;
			}

			return GrapeCity.Documents.OpenType.DocumentUtilities.SwapOffsetTopBottom(offsets);
		}

		/// <summary>
		/// Clears flag and swaps defValue before the comparison, so it matches the stored
		/// orientation.
		/// </summary>
		internal static void SetNullableOffsetsReversed(this IPdfDict dict, PdfName key, System.Nullable<GrapeCity.Documents.Common.Offsets> value, System.Nullable<GrapeCity.Documents.Common.Offsets> defValue, ref int flags, int flag)
		{
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
			if (defValue.HasValue)
			{
				defValue = GrapeCity.Documents.OpenType.DocumentUtilities.SwapOffsetTopBottom(defValue.Value);
			}

			SetOffsets(dict, key, value, defValue);
		}

		/// <summary>
		/// Normalises stored offsets as RotateRectInPlace does for rects: swap when flag is set,
		/// silent write, clear flag.
		/// </summary>
		internal static void RotateOffsetsInPlace(this IPdfDict dict, PdfName key, ref int flags, int flag)
		{
			GrapeCity.Documents.Common.Offsets offsets;
			if (!TryGetOffsets(dict, key, out offsets))
			{
				return;
			}

			if (!GrapeCity.Documents.OpenType.BitFlags.HasFlag(flags, flag))
			{
				return;
			}

			offsets = GrapeCity.Documents.OpenType.DocumentUtilities.SwapOffsetTopBottom(offsets);
			SetSilent(dict, key, new PdfArray(offsets));
			GrapeCity.Documents.OpenType.BitFlags.SetFlag(ref flags, flag, false);
		}

		/// <summary>
		/// Reads four numbers as Left, Top, Right and Bottom in that order, with no reordering,
		/// unlike TryGetRect. For example, [1 2 3 4] gives Left 1, Top 2, Right 3, Bottom 4.
		/// </summary>
		public static bool TryGetOffsets(this IPdfDict dict, PdfName key, out GrapeCity.Documents.Common.Offsets value)
		{
			IPdfArray array;
			if (!TryGet<IPdfArray>(dict, key, out array, true))
			{
				value = default(GrapeCity.Documents.Common.Offsets);
				return false;
			}

			if (IPdfArrayExt.Count(array) == 4)
			{
				float[] values = IPdfArrayExt.AsFloatArray(array);
				if (values == null)
				{
					value = default(GrapeCity.Documents.Common.Offsets);
					return false;
				}

				value = default(GrapeCity.Documents.Common.Offsets);
				value.Left = values[0];
				value.Top = values[1];
				value.Right = values[2];
				value.Bottom = values[3];

				return true;
			}

			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, array, typeof(GrapeCity.Documents.Common.Offsets)));
			value = default(GrapeCity.Documents.Common.Offsets);
			return false;
		}

		public static GrapeCity.Documents.Common.Offsets GetOffsets(this IPdfDict dict, PdfName key, GrapeCity.Documents.Common.Offsets defValue)
		{
			GrapeCity.Documents.Common.Offsets result;
			if (TryGetOffsets(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		public static System.Nullable<GrapeCity.Documents.Common.Offsets> GetOffsets(this IPdfDict dict, PdfName key, System.Nullable<GrapeCity.Documents.Common.Offsets> defValue = null)
		{
			GrapeCity.Documents.Common.Offsets result;
			if (TryGetOffsets(dict, key, out result))
			{
				return new System.Nullable<GrapeCity.Documents.Common.Offsets>(result);
			}

			return defValue;
		}

		/// <summary>
		/// Same default rule as SetRect: null or a value equal to defValue removes the key.
		/// </summary>
		public static void SetOffsets(this IPdfDict dict, PdfName key, System.Nullable<GrapeCity.Documents.Common.Offsets> value, System.Nullable<GrapeCity.Documents.Common.Offsets> defValue = null)
		{
			PdfArray array = null;
			if (value.HasValue)
			{
				System.Nullable<GrapeCity.Documents.Common.Offsets> val = value;
				System.Nullable<GrapeCity.Documents.Common.Offsets> def = defValue;
				if (val.HasValue == def.HasValue ? val.HasValue ? val.GetValueOrDefault() != def.GetValueOrDefault() : false : true)
				{
					array = new PdfArray(value.Value);
				}
			}

			Set(dict, key, array);
		}

		/// <summary>
		/// Reads exactly six numbers into Matrix3x2 in constructor order M11, M12, M21, M22, M31,
		/// M32, so [a b c d e f] puts a in M11 and f in M32. Any other count is logged.
		/// </summary>
		public static bool TryGetMatrix(this IPdfDict dict, PdfName key, out System.Numerics.Matrix3x2 value)
		{
			IPdfArray array;
			if (!TryGet<IPdfArray>(dict, key, out array, true))
			{
				value = default(System.Numerics.Matrix3x2);
				return false;
			}

			if (IPdfArrayExt.Count(array) == 6)
			{
				float[] values = IPdfArrayExt.AsFloatArray(array);
				if (values == null)
				{
					value = default(System.Numerics.Matrix3x2);
					return false;
				}

				value = new System.Numerics.Matrix3x2(values[0], values[1], values[2], values[3], values[4], values[5]);
				return true;
			}

			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, array, typeof(System.Numerics.Matrix3x2)));
			value = default(System.Numerics.Matrix3x2);
			return false;
		}

		public static System.Numerics.Matrix3x2 GetMatrix(this IPdfDict dict, PdfName key, System.Numerics.Matrix3x2 defValue)
		{
			System.Numerics.Matrix3x2 result;
			if (TryGetMatrix(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		public static System.Nullable<System.Numerics.Matrix3x2> GetMatrix(this IPdfDict dict, PdfName key, System.Nullable<System.Numerics.Matrix3x2> defValue = null)
		{
			System.Numerics.Matrix3x2 result;
			if (TryGetMatrix(dict, key, out result))
			{
				return new System.Nullable<System.Numerics.Matrix3x2>(result);
			}

			return defValue;
		}

		/// <summary>
		/// Same default rule as SetRect, with exact per-component Matrix3x2 equality.
		/// </summary>
		public static void SetMatrix(this IPdfDict dict, PdfName key, System.Nullable<System.Numerics.Matrix3x2> value, System.Nullable<System.Numerics.Matrix3x2> defValue = null)
		{
			PdfArray array = null;
			if (value.HasValue)
			{
				System.Nullable<System.Numerics.Matrix3x2> val = value;
				System.Nullable<System.Numerics.Matrix3x2> def = defValue;
				if (val.HasValue == def.HasValue ? val.HasValue ? val.GetValueOrDefault() != def.GetValueOrDefault() : false : true)
				{
					array = new PdfArray((System.Numerics.Matrix3x2)value);
				}
			}

			Set(dict, key, array);
		}

		/// <summary>
		/// Exactly three numbers are converted with RgbToColor. Other counts are logged with the
		/// description "DeviceRGB color".
		/// </summary>
		public static bool TryGetDeviceRGBColor(this IPdfDict dict, PdfName key, out System.Drawing.Color value)
		{
			IPdfArray array;
			if (!TryGet<IPdfArray>(dict, key, out array, true))
			{
				value = default(System.Drawing.Color);
				return false;
			}

			if (IPdfArrayExt.Count(array) == 3)
			{
				float[] values = IPdfArrayExt.AsFloatArray(array);
				if (values == null)
				{
					value = default(System.Drawing.Color);
					return false;
				}

				value = GrapeCity.Documents.OpenType.DocumentUtilities.RgbToColor(values[0], values[1], values[2]);
				return true;
			}

			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, array, "DeviceRGB color"));
			value = default(System.Drawing.Color);
			return false;
		}

		public static System.Drawing.Color GetDeviceRGBColor(this IPdfDict dict, PdfName key, System.Drawing.Color defValue)
		{
			System.Drawing.Color result;
			if (TryGetDeviceRGBColor(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		/// <summary>
		/// Null or a value equal to defValue removes the key; otherwise the array comes from
		/// ToPdfRgbArray.
		/// </summary>
		public static void SetDeviceRGBColor(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.Color> value, System.Nullable<System.Drawing.Color> defValue = null)
		{
			PdfArray array = null;
			if (value.HasValue)
			{
				System.Nullable<System.Drawing.Color> val = value;
				System.Nullable<System.Drawing.Color> def = defValue;
				if (val.HasValue == def.HasValue ? val.HasValue ? val.GetValueOrDefault() != def.GetValueOrDefault() : false : true)
				{
					array = GrapeCity.Documents.OpenType.DocumentUtilities.ToPdfRgbArray(value.Value);
				}
			}

			Set(dict, key, array);
		}

		/// <summary>
		/// Chooses a colour model by component count: 1 is gray via ToGrayColor, 3 is RGB via
		/// RgbToColor and 4 is CMYK via CmykToColor. A lone number is accepted as a one-item array
		/// (singleToArray true), but null items are not (allowNulls false). An empty array returns
		/// false without a log here. Any other count, such as 2 or 5, is logged against
		/// typeof(Color).
		/// </summary>
		public static bool TryGetColor(this IPdfDict dict, PdfName key, out System.Drawing.Color value)
		{
			IPdfObject obj;
			if (!TryGetValue(dict, key, out obj))
			{
				value = default(System.Drawing.Color);
				return false;
			}

			IPdfNumber[] numbers;
			// A failed conversion returns without an extra entry from this method; any warning
			// comes from TryGetArray itself, called with addWarning true.
			if (!IPdfObjectExt.TryGetArray<IPdfNumber>(obj, out numbers, true, false, true))
			{
				value = default(System.Drawing.Color);
				return false;
			}

			if (numbers.Length == 0)
			{
				value = default(System.Drawing.Color);
				return false;
			}

			if (numbers.Length == 1)
			{
				value = GrapeCity.Documents.OpenType.DocumentUtilities.ToGrayColor(IPdfNumberExt.AsFloat(numbers[0]));
				return true;
			}

			if (numbers.Length == 3)
			{
				value = GrapeCity.Documents.OpenType.DocumentUtilities.RgbToColor(IPdfNumberExt.AsFloat(numbers[0]), IPdfNumberExt.AsFloat(numbers[1]), IPdfNumberExt.AsFloat(numbers[2]));
				return true;
			}

			if (numbers.Length == 4)
			{
				value = GrapeCity.Documents.OpenType.DocumentUtilities.CmykToColor(IPdfNumberExt.AsFloat(numbers[0]), IPdfNumberExt.AsFloat(numbers[1]), IPdfNumberExt.AsFloat(numbers[2]), IPdfNumberExt.AsFloat(numbers[3]));
				return true;
			}

			EldeRaDocument.ParserLog?.AddItem(GrapeCity.Documents.Pdf.Log.LogEntryInvalidDictProp.CantConvertDictProp(dict.ObjID, key, obj, typeof(System.Drawing.Color)));
			value = default(System.Drawing.Color);
			return false;
		}

		public static System.Drawing.Color GetColor(this IPdfDict dict, PdfName key, System.Drawing.Color defValue)
		{
			System.Drawing.Color result;
			if (TryGetColor(dict, key, out result))
			{
				return result;
			}

			return defValue;
		}

		public static System.Nullable<System.Drawing.Color> GetColor(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.Color> defValue = null)
		{
			System.Drawing.Color result;
			if (TryGetColor(dict, key, out result))
			{
				return new System.Nullable<System.Drawing.Color>(result);
			}

			return defValue;
		}

		/// <summary>
		/// Removes the key for null or for a value equal to defValue under Color equality.
		/// Otherwise it stores the PdfArray built from the colour, whose component layout that
		/// constructor decides.
		/// </summary>
		public static void SetColor(this IPdfDict dict, PdfName key, System.Nullable<System.Drawing.Color> value, System.Nullable<System.Drawing.Color> defValue = null)
		{
			PdfArray array = null;
			if (value.HasValue)
			{
				System.Nullable<System.Drawing.Color> val = value;
				System.Nullable<System.Drawing.Color> def = defValue;
				if (val.HasValue == def.HasValue ? val.HasValue ? val.GetValueOrDefault() != def.GetValueOrDefault() : false : true)
				{
					array = new PdfArray(value.Value);
				}
			}

			Set(dict, key, array);
		}
	}
}
