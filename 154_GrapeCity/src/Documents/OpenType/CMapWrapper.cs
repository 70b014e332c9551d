/*
 * Wraps a PDF CMap entry and gives one interface for turning byte strings into codes, codes into
 * CIDs and Unicode text, and text back into codes; the entry may be a bare name, a name object, a
 * dictionary or anything else. Create picks the subclass from the object's runtime type. Each
 * subclass supplies its CMapTable through GetCMapTable, and every public operation delegates to
 * that table or reports failure when it is null. The named wrappers fetch a cached table when
 * constructed, the stream wrapper parses its stream on first use, and the raw wrapper never has a
 * table.
 */
using System;
using System.Runtime.CompilerServices;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text.CMap;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal abstract class CMapWrapper : PdfWrapperBase
	{
		/// <summary>
		/// The type tests run in this order and the first match wins, so a PdfName never reaches
		/// the dictionary test; anything matching none of them, including null, becomes a
		/// RawCMapWrapper with no table.
		/// </summary>
		internal static CMapWrapper Create(EldeRaDocument document, IPdfObject obj)
		{
			PdfName pdfName = obj as PdfName;
			CMapWrapper result;
			if (pdfName != null)
			{
				result = new CMapWrapper.NamedCMapWrapper(pdfName);
			}
			else
			{
				PdfNameObject pdfNameObject = obj as PdfNameObject;
				if (pdfNameObject != null)
				{
					result = new CMapWrapper.NamedCMapObjectWrapper(pdfNameObject);
				}
				else
				{
					IPdfDict pdfDict = obj as IPdfDict;
					if (pdfDict != null)
					{
						result = new CMapWrapper.StreamCMapWrapper(pdfDict);
					}
					else
					{
						result = new CMapWrapper.RawCMapWrapper(obj);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Reads the next code from str starting at offset, which the table advances; without a
		/// table, offset is reset to zero and code is zero, so a caller looping on offset must stop
		/// on false.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool TryDecode(PdfString str, ref int offset, out uint code)
		{
			CMapTable cmapTable = this.GetCMapTable();
			bool result;
			if (cmapTable != null)
			{
				result = cmapTable.TryDecodeString(str, ref offset, out code);
			}
			else
			{
				offset = 0;
				code = 0U;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Finds the code for the start of text, with length telling how many characters the code
		/// covers; both outputs are zero when there is no table.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool TryEncode(string text, out uint code, out int length)
		{
			CMapTable cmapTable = this.GetCMapTable();
			bool result;
			if (cmapTable != null)
			{
				result = cmapTable.TryGetCode(text, out code, out length);
			}
			else
			{
				code = 0U;
				length = 0;
				result = false;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool TryGetUnicode(uint code, out string text)
		{
			CMapTable cmapTable = this.GetCMapTable();
			bool result;
			if (cmapTable != null)
			{
				result = cmapTable.TryGetUnicode(code, out text);
			}
			else
			{
				text = null;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// Maps a character code to a CID through the table; cid is zero when there is no table.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public bool TryMapCode(uint code, out uint cid)
		{
			CMapTable cmapTable = this.GetCMapTable();
			bool result;
			if (cmapTable != null)
			{
				result = cmapTable.TryGetCid(code, out cid);
			}
			else
			{
				cid = 0U;
				result = false;
			}
			return result;
		}

		/// <summary>
		/// False whenever there is no table, so a wrapper whose table failed to load behaves as
		/// horizontal.
		/// </summary>
		public bool IsVertical
		{
			get
			{
				CMapTable cmapTable = this.GetCMapTable();
				return cmapTable != null && cmapTable.Vertical;
			}
		}

		/// <summary>
		/// Builds the two shared Identity wrappers, each doing its cache lookup once here.
		/// </summary>
		static CMapWrapper()
		{
			CMapWrapper.IdentityH = new CMapWrapper.NamedCMapWrapper(PdfName.Std.IdentityH);
			CMapWrapper.IdentityV = new CMapWrapper.NamedCMapWrapper(PdfName.Std.IdentityV);
		}

		public abstract CMapTable GetCMapTable();

		/// <summary>
		/// Set by the named wrappers at construction and by StreamCMapWrapper on first parse or
		/// from a supplied table; RawCMapWrapper never sets it.
		/// </summary>
		private protected CMapTable cMapTable;

		public static readonly CMapWrapper IdentityH;

		public static readonly CMapWrapper IdentityV;

		/// <summary>
		/// The table comes from the cache lookup in the constructor; assigning PdfObject later
		/// changes only the name, not the table.
		/// </summary>
		internal class NamedCMapWrapper : CMapWrapper, IPdfName, IPdfObject
		{
			private PdfName name;

			public NamedCMapWrapper(PdfName name)
			{
				this.name = name;
				this.cMapTable = CMapTable.GetCached(name);
			}

			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
			{
				return null;
			}

			/// <summary>
			/// Merging reuses this same instance instead of building a copy.
			/// </summary>
			internal override IPdfObject CloneForMerge(MergeDocumentsData data)
			{
				return this;
			}

			public override IPdfObject PdfObject
			{
				get
				{
					return this.name;
				}
				internal set
				{
					this.name = (PdfName)value;
				}
			}

			public override CMapTable GetCMapTable()
			{
				return this.cMapTable;
			}

			PdfName IPdfName.Name
			{
				get
				{
					return this.name;
				}
			}
		}

		/// <summary>
		/// Like NamedCMapWrapper but for a name object; merging builds a new wrapper over the same
		/// name object, which repeats the cache lookup.
		/// </summary>
		internal class NamedCMapObjectWrapper : CMapWrapper, IPdfName, IPdfObject
		{
			private PdfNameObject nameObject;

			public NamedCMapObjectWrapper(PdfNameObject nameObject)
			{
				this.nameObject = nameObject;
				// Dereferences nameObject, so it must not be null.
				this.cMapTable = CMapTable.GetCached(nameObject.Name);
			}

			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
			{
				return new CMapWrapper.NamedCMapObjectWrapper(this.nameObject);
			}

			public override IPdfObject PdfObject
			{
				get
				{
					return this.nameObject;
				}
				internal set
				{
					this.nameObject = (PdfNameObject)value;
				}
			}

			public override CMapTable GetCMapTable()
			{
				return this.cMapTable;
			}

			PdfName IPdfName.Name
			{
				get
				{
					return this.nameObject.Name;
				}
			}
		}

		internal class StreamCMapWrapper : CMapWrapper, IPdfDict, IPdfObject
		{
			private IPdfDict dict;

			public StreamCMapWrapper(IPdfDict dict)
			{
				this.dict = dict;
			}

			/// <summary>
			/// Builds a new stream whose content is produced from table and fills in its Type,
			/// CIDSystemInfo and CMapName entries. It marks the wrapper parsed, so GetCMapTable
			/// returns table without reading the stream back.
			/// </summary>
			public StreamCMapWrapper(CMapTable table)
			{
				this.dict = new DataSourceStreamObject(new CMapWrapper.StreamCMapWrapper.CMapTableStreamSource(table));
				IPdfDictExt.SetSilent(this.dict, PdfName.Std.Type, PdfName.Std.CMap);
				IPdfDictExt.SetSilent(this.dict, PdfName.Std.CIDSystemInfo, table.CMapDict);
				IPdfDictExt.SetSilent(this.dict, PdfName.Std.CMapName, table.CMapName);
				this.cMapTable = table;
				IsParsed = true;
			}

			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
			{
				return new CMapWrapper.StreamCMapWrapper((IPdfDict)null);
			}

			public override IPdfObject PdfObject
			{
				get
				{
					return this.dict;
				}
				internal set
				{
					this.dict = (IPdfDict)value;
				}
			}

			/// <summary>
			/// Parses lazily, once. IsParsed is set before loading, so a failed load, or a
			/// dictionary that is not a stream, leaves the table null for good instead of being
			/// retried on each call. Any exception from reading or parsing is swallowed.
			/// </summary>
			public override CMapTable GetCMapTable()
			{
				if (!this.IsParsed)
				{
					this.IsParsed = true;
					PdfStreamObjectBase pdfStreamObjectBase = this.dict as PdfStreamObjectBase;
					if (pdfStreamObjectBase != null)
					{
						try
						{
							// The detached stream is disposed as soon as the table has been
							// loaded.
							using (System.IO.Stream stream = pdfStreamObjectBase.DetachStream2())
							{
								this.cMapTable = CMapTable.Load(stream);
							}
						}
						catch
						{
							this.cMapTable = null;
						}
					}
					else
					{
						this.cMapTable = null;
					}
				}
				return this.cMapTable;
			}

			/// <summary>
			/// The IPdfDict members forward to the wrapped dictionary.
			/// </summary>
			System.Collections.Generic.IDictionary<PdfName, IPdfObject> IPdfDict.Dict
			{
				get
				{
					return this.dict.Dict;
				}
			}

			bool IPdfDict.Changed
			{
				get
				{
					return this.dict.Changed;
				}
				set
				{
					this.dict.Changed = value;
				}
			}

			/// <summary>
			/// Serializes the table on demand. Each OpenStream call writes a fresh MemoryStream and
			/// rewinds it to position zero, so the reader starts at the table's first byte.
			/// </summary>
			private class CMapTableStreamSource : IStreamProvider
			{
				public CMapTableStreamSource(CMapTable table)
				{
					this.Table = table;
				}

				public System.IO.Stream OpenStream()
				{
					System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
					this.Table.Save(memoryStream);
					memoryStream.Seek(0L, System.IO.SeekOrigin.Begin);
					return memoryStream;
				}

				public readonly CMapTable Table;
			}
		}

		internal class RawCMapWrapper : CMapWrapper
		{
			public RawCMapWrapper(IPdfObject pdfObject)
			{
				this.pdfObject = pdfObject;
			}

			private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
			{
				return new CMapWrapper.RawCMapWrapper(null);
			}

			public override IPdfObject PdfObject
			{
				get
				{
					return this.pdfObject;
				}
				internal set
				{
					this.pdfObject = value;
				}
			}

			/// <summary>
			/// Always null, so every lookup on a raw wrapper fails.
			/// </summary>
			public override CMapTable GetCMapTable()
			{
				return null;
			}

			private IPdfObject pdfObject;
		}
	}
}
