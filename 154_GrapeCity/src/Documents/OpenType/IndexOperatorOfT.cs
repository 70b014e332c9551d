using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

#nullable enable

namespace GrapeCity.Documents.OpenType
{
	/// <summary>
	/// Sorted key/value tree kept fully in memory and written either as one flat key/value array
	/// or, from MaxEntriesPerChunk entries up, as Kids pointing to fixed-size chunk objects.
	/// </summary>
	abstract class IndexOperator<T0, T1> : IPdfObject
		where T1 : class, IPdfObject
	{
		const int MaxEntriesPerChunk = 4095; //the number of items in one page

		private protected const int FlagLoaded = 1, FlagObjIDGenerated = 2, FlagIndirect = 4, FlagContentChanged = 8, FlagDirty = 8;

		private protected EldeRaDocument? Document;

		private protected int flags;

		private protected PdfObjID objId;

		//descendants should process these events, e.g. to support iterators when collection changes
		public readonly ObservableSortedList<T0, T1> Entries;

		private protected abstract IndexOperator<T0, T1> CreateForMerge(MergeDocumentsData data);

		private protected readonly List<TreeChunk> chunks = new List<TreeChunk>();

		private protected IndexOperator()
		{
			IsIndirect = true;
			Entries = CreateEntries();
			Entries.ListChanged += OnEntriesChanged;
		}

		protected abstract bool TryReadKey(IPdfArray container, int index, out T0 key);
		protected abstract void WriteKey(PdfStreamWriterBase writer, T0 key);
		protected abstract PdfName GetEntryName();

		/// <summary>
		/// A null dict yields an empty tree that is not marked loaded. With a null resolver no
		/// entries are read, but the tree is still marked loaded and takes the dict's indirectness
		/// and object ID.
		/// </summary>
		private protected static TTree LoadNode<TTree, TKey, TValue, TSource>(EldeRaDocument document, IPdfDict? dict, Func<EldeRaDocument, TSource, TValue?>? resolver)
			where TTree : IndexOperator<TKey, TValue>, new() where TValue : class, IPdfObject where TSource : class, IPdfObject
		{
			var context = default(LoadContext<TTree, TKey, TValue, TSource>);
			context.Document = document;
			context.Resolver = resolver;
			context.Tree = new TTree();
			context.Tree.Document = context.Document;
			if (dict == null)
			{
				//an empty collection
				return context.Tree;
			}
			context.KidsName = context.Tree.GetEntryName();
			if (context.Resolver != null)
			{
				// Entries are filled between BeginLoad/EndLoad and a batched update, so
				// descendants can tell loading apart from user edits.
				context.Tree.BeginLoad();
				context.Tree.Entries.BeginUpdate();
				LoadEntries(dict, ref context);
				context.Tree.Entries.EndUpdate();
				context.Tree.EndLoad();
			}
			context.Tree.IsLoaded = true;
			context.Tree.IsIndirect = dict.Indirect;
			context.Tree.objId = dict.ObjID;
			return context.Tree;
		}

		private protected static TTree GetOrLoadNode<TTree, TKey, TValue, TSource>(EldeRaDocument document, IPdfDict ctx, PdfName name, Func<EldeRaDocument, TSource, TValue?>? resolver)
			where TTree : IndexOperator<TKey, TValue>, new() where TValue : class, IPdfObject where TSource : class, IPdfObject
		{
			IPdfDict? target = null;
			if (ctx.TryGetValue(name, out var value))
			{
				// A tree already stored in the dict is returned as is, so repeated calls share one
				// instance.
				if (value is TTree existing)
				{
					return existing;
				}
				target = IPdfObjectExt.ResolveAs<IPdfDict>(value);
			}
			var result = LoadNode<TTree, TKey, TValue, TSource>(document, target, resolver);
			ctx.SetSilent(name, result);
			return result;
		}

		internal void MarkIndirect()
		{
			IsIndirect = true;
		}

		// The names some callers use for MarkIndirect and Entries.
		internal void c() => MarkIndirect();
		internal ObservableSortedList<T0, T1> k => Entries;

		private protected virtual void BeginLoad() { }

		private protected virtual void EndLoad() { }

		private protected virtual void CopyFrom(IndexOperator<T0, T1> source, MergeDocumentsData data)
		{
			IsIndirect = source.IsIndirect;
			foreach (var chunk in source.chunks)
			{
				// Chunks clone themselves through the owner mapping, which CloneForMerge registers
				// before calling CopyFrom.
				chunks.Add((TreeChunk)chunk.CloneForMerge(data)!);
			}
			Entries.BeginUpdate();
			foreach (var item in source.Entries)
			{
				T1? clone = default;
				// Entries with a null value, or whose clone is not a T1, are dropped from the
				// copy.
				if (item.Value != null)
				{
					clone = item.Value.CloneForMerge(data) as T1;
				}
				if (clone != null)
				{
					Entries.Add(item.Key, clone);
				}
			}
			Entries.EndUpdate();
		}


		public IPdfObject? CloneForMerge(MergeDocumentsData data)
		{
			if (data.TryGetMapping(this, out var dst))
			{
				return dst;
			}
			var ret = CreateForMerge(data);
			// The mapping is registered before copying so that cycles and chunk clones resolve to
			// this new instance.
			data.MapObject(this, ret);
			if (ret != null)
			{
				ret.CopyFrom(this, data);
			}
			return ret;
		}

		protected bool IsLoaded
		{
			get => BitFlags.f(flags, FlagLoaded); set => BitFlags.g(ref flags, FlagLoaded, value);
		}
		protected bool IsIndirect
		{
			get => BitFlags.f(flags, FlagIndirect); set => BitFlags.g(ref flags, FlagIndirect, value);
		}
		internal bool HasChanges
		{
			get => BitFlags.f(flags, FlagContentChanged); set => BitFlags.g(ref flags, FlagContentChanged, value);
		}

		public bool Empty
		{
			get
			{
				// A loaded indirect tree counts as non-empty even with zero entries, so it is
				// still written and its object reference stays valid.
				if (IsIndirect && IsLoaded)
					return false;
				return Entries.Count <= 0;
			}
		}

		public PdfObjID ObjID
		{
			get => objId; set => objId = value;
		}

		public bool IsContentChanged(EldeRaDocument pdfDoc)
		{
			if (HasChanges)
				return true;
			foreach (var item in Entries.Values)
			{
				// Indirect values are tracked as objects of their own; only direct values count
				// toward this tree's changes.
				if (!item.Indirect && item.IsContentChanged(pdfDoc))
					return true;
			}
			return false;
		}

		public void ResetContentChanged(EldeRaDocument pdfDoc)
		{
			HasChanges = false;
			foreach (var item in Entries.Values)
			{
				if (!item.Indirect)
					item.ResetContentChanged(pdfDoc);
			}
		}

		public void Write(PdfStreamWriterBase w)
		{
			w.BeginDict();
			// When chunks exist, only Kids is written and each chunk writes its own slice of
			// Entries.
			if (chunks.Count > 0)
			{
				w.BeginArrayEntry(PdfName.Std.Kids);
				foreach (var chunk in chunks)
				{
					w.Write(chunk);
				}
				w.EndArrayEntry();
			}
			else
			{
				var keys = Entries.Keys;
				var values = Entries.Values;
				var count = Entries.Count;
				w.BeginArrayEntry(GetEntryName());
				for (var i = 0; i < count; i++)
				{
					WriteKey(w, keys[i]);
					w.Write(values[i]);
				}
				w.EndArrayEntry();
			}
			w.EndDict();
		}

		public void WriteIndirectObject(PdfDocStreamWriter w)
		{
			IPdfObjectExt.WriteObject(this, w, true);
		}

		protected virtual ObservableSortedList<T0, T1> CreateEntries()
		{
			return new ObservableSortedList<T0, T1>();
		}

		/// <summary>
		/// Every list change recomputes the chunk count, so the chunks always match Entries.Count.
		/// </summary>
		protected virtual void OnEntriesChanged(object? sender, EventArgs e)
		{
			this.UpdateChunks();
			HasChanges = true;
		}

		static internal void SetIntoDict(IPdfDict dict, PdfName name, IndexOperator<T0, T1>? col)
		{
			if (col == null)
			{
				dict.Remove(name);
				return;
			}
			// An existing entry passes its indirectness and object ID on, so the tree is rewritten
			// under the same object number; an indirect one is replaced silently.
			if (dict.TryGet<IPdfObject>(name, out var elem, true))
			{
				col.IsLoaded = true;
				col.IsIndirect = elem.Indirect;
				col.ObjID = elem.ObjID;
				if (col.IsIndirect)
				{
					dict.SetSilent(name, col);
				}
				else
				{
					dict.Set(name, col);
				}
			}
			else
			{
				dict.Set(name, col);
			}
		}

		// sets the appropriate number of kids dicts (number equals to the number of collection pages)
		public void UpdateChunks()
		{
			// Below MaxEntriesPerChunk the tree is written flat: 4094 entries give no chunks,
			// while 4095 give one.
			var count = Entries.Count;
			if (count < MaxEntriesPerChunk)
			{
				chunks.Clear();
				return;
			}

			// Ceiling division: 8190 entries give 2 chunks, and 8191 give (8191+4094)/4095 = 3.
			var segcn = (count + MaxEntriesPerChunk - 1) / MaxEntriesPerChunk;
			if (chunks.Count > segcn)
			{
				for (int i = chunks.Count - 1; i >= segcn; i--)
				{
					chunks.RemoveAt(i);
				}
			}
			else if (chunks.Count < segcn)
			{
				for (int i = chunks.Count; i < segcn; i++)
				{
					// A chunk stores only its index; its key range is computed from the current
					// count when it is written.
					chunks.Add(new TreeChunk(this, i));
				}
			}
		}

			bool IPdfObject.Indirect => IsIndirect;

			bool IPdfObject.WasLoaded
			{
				get => IsLoaded; set => IsLoaded = value;
			}

			bool IPdfObject.ObjIDGenerated
			{
				get => BitFlags.f(flags, FlagObjIDGenerated); set => BitFlags.g(ref flags, FlagObjIDGenerated, value);
			}

			int IPdfObject.DocID => int.MaxValue;

		/// <summary>
		/// Recursive. Kids takes precedence over the entry array. The array is read as key,value
		/// pairs. A pair whose key cannot be read, or whose value resolves to null, is skipped, and
		/// a repeated key overwrites the earlier value.
		/// </summary>
		static void LoadEntries<TTree, TKey, TValue, TSource>(IPdfDict dict, ref LoadContext<TTree, TKey, TValue, TSource> context)
			where TTree : IndexOperator<TKey, TValue>, new() where TValue : class, IPdfObject where TSource : class, IPdfObject
		{
			if (dict.TryGetArray<IPdfRef>(PdfName.Std.Kids, out var siblings, true))
			{
				foreach (var sib in siblings)
				{
					if (sib.TryResolve<IPdfDict>(out var sibdict, true))
					{
						LoadEntries(sibdict, ref context);
					}
				}
			}
			else
			{
				if (dict.TryGet<IPdfArray>(context.KidsName, out var arr, true))
				{
					var count = arr.Count();
					for (var i = 0; i < count; i += 2)
					{
						if (context.Tree.TryReadKey(arr, i, out var key))
						{
							var value = PdfResolveHelpers.GetArrayObjectInline<TValue, TSource>(arr, i + 1, context.Document, context.Resolver);
							if (value != null)
							{
								context.Tree.Entries[key] = value;
							}
						}
					}
				}
			}
		}

		[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto)]
		struct LoadContext<TTree, TKey, TValue, TSource>
			where TTree : IndexOperator<TKey, TValue>, new() where TValue : class, IPdfObject where TSource : class, IPdfObject
		{
			public PdfName KidsName;
			public TTree Tree;
			public EldeRaDocument Document;
			public Func<EldeRaDocument, TSource, TValue?>? Resolver;
		}

		#region inner classes
		/// <summary>
		/// One page of the owner's entries, always indirect and always reported as changed, so it
		/// is rewritten on every save.
		/// </summary>
		private protected sealed class TreeChunk : IPdfObject
		{
			const int FlagIdGenerated = 0x00000001;

			public readonly IndexOperator<T0, T1> Owner;

			public readonly int Index;

			int flags;

			PdfObjID objId;

			public TreeChunk(IndexOperator<T0, T1> owner, int index)
			{
				this.Owner = owner;
				this.Index = index;
			}

			// page content invariant index range
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			public void GetRange(out int start, out int end)
			{
				// For Index 2 with 9000 entries: start = 8190, end = 8190 + min(810, 4095) - 1 =
				// 8999.
				start = this.Index * IndexOperator<T0, T1>.MaxEntriesPerChunk;
				end = start + Math.Min((this.Owner.Entries.Count - start), IndexOperator<T0, T1>.MaxEntriesPerChunk) - 1;
			}

			public bool WasLoaded
			{
				get => false; set { }
			}

			public bool Indirect => true;

			public PdfObjID ObjID
			{
				get => this.objId;
				set => this.objId = value;
			}

			public bool ObjIDGenerated
			{
				get => BitFlags.f(flags, FlagIdGenerated);
				set => BitFlags.g(ref flags, FlagIdGenerated, value);
			}

			public bool Empty => false;

			public int DocID => int.MaxValue;

			public IPdfObject? CloneForMerge(MergeDocumentsData data)
			{
				// Returns null when the owner has not been mapped in this merge.
				if (data.TryGetMappedObject<IndexOperator<T0, T1>>(this.Owner, out var dst))
				{
					return new TreeChunk(dst, this.Index);
				}
				return null;
			}

			public bool IsContentChanged(EldeRaDocument pdfDoc) => true;

			public void ResetContentChanged(EldeRaDocument pdfDoc)
			{
			}

			public void Write(PdfStreamWriterBase w)
			{
				GetRange(out var beg, out var end);
				var keys = Owner.Entries.Keys;
				var values = Owner.Entries.Values;
				w.BeginDict();
				w.BeginArrayEntry(PdfName.Std.Limits);
				// Entries are sorted, so the first and last keys of the slice form its Limits.
				Owner.WriteKey(w, keys[beg]);
				Owner.WriteKey(w, keys[end]);
				w.EndArrayEntry();
				w.BeginArrayEntry(Owner.GetEntryName());
				for (int i = beg; i <= end; i++)
				{
					Owner.WriteKey(w, keys[i]);
					w.Write(values[i]);
				}
				w.EndArrayEntry();
				w.EndDict();
			}

			public void WriteIndirectObject(PdfDocStreamWriter w)
			{
				IPdfObjectExt.WriteObject(this, w, true);
			}
		}
		#endregion inner classes
	}
}
