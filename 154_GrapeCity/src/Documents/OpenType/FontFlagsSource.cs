/*
 * Wraps an encoding dictionary and builds its 256-entry table lazily. GetTable copies a base
 * table, taken from the BaseEncoding entry or from the standard singleton when that entry is
 * absent, then applies the Differences array over it. The result is cached in table, so
 * AddDifference writes to both the cache and the dictionary to keep them in step. SetTable
 * replaces the cache outright. The IPdfDict members forward to the wrapped dictionary, so the
 * wrapper can stand in for it.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Text;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.OpenType
{
	internal class FontFlagsSource : EncodingSource, IPdfDict, IPdfObject
	{
		private IPdfDict dict;

		private EncodingTable table;

		internal FontFlagsSource(IPdfDict dict)
		{
			this.dict = dict;
		}

		internal FontFlagsSource() : this(new PdfDict())
		{
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			return new FontFlagsSource((IPdfDict)null);
		}

		/// <summary>
		/// Needs table to be set first, through GetTable or SetTable. Each call appends a new
		/// code-name pair at the end of Differences and creates the array when it is missing.
		/// </summary>
		internal void AddDifference(byte code, string glyphName)
		{
			this.table.Add(code, glyphName);
			IPdfArray differences = dict.Get<IPdfArray>(PdfName.Std.Differences, true);
			if (differences == null)
			{
				differences = new PdfArray();
				dict.Set(PdfName.Std.Differences, differences);
			}
			differences.Add(new PdfNumber((int)code));
			differences.Add(PdfName.GetOrCreate(glyphName));
		}

		internal void SetTable(EncodingTable table)
		{
			this.table = table;
		}

		public override IPdfObject PdfObject
		{
			get
			{
				return dict;
			}
			internal set
			{
				dict = (IPdfDict)value;
			}
		}

		/// <summary>
		/// Resolved through Wrap, so a name or a dictionary stored here yields the matching
		/// EncodingSource.
		/// </summary>
		public EncodingSource BaseEncoding
		{
			get
			{
				return PdfResolveHelpers.GetDictWrapperInline<EncodingSource, IPdfObject>(dict, PdfName.Std.BaseEncoding, null, new Func<EldeRaDocument, IPdfObject, EncodingSource>(EncodingSource.Wrap));
			}
			set
			{
				dict.Set(PdfName.Std.BaseEncoding, value);
			}
		}

		internal bool c() => HasDifferences();

		public bool HasDifferences()
		{
			IPdfArray differences;
			if (!dict.TryGet(PdfName.Std.Differences, out differences, true))
			{
				return false;
			}
			return differences.Count() > 0;
		}

		/// <summary>
		/// Example: Differences [32 /space /exclam 65 /A] gives code 32 space, 33 exclam and 65 A,
		/// each replacing the base entry copied first.
		/// </summary>
		public override EncodingTable GetTable()
		{
			if (this.table == null)
			{
				this.table = new EncodingTable();
				EncodingSource baseEncoding = this.BaseEncoding;
				EncodingTable baseTable;
				if (baseEncoding == null)
				{
					baseTable = StandardEncodingBase.StandardEncodingSingleton.Instance.GetTable();
				}
				else
				{
					baseTable = baseEncoding.GetTable();
				}
				for (int i = 0; i < 256; i++)
				{
					this.table.UnicodeStrings[i] = baseTable.UnicodeStrings[i];
					this.table.GlyphNames[i] = baseTable.GlyphNames[i];
				}
				CollectionExtensions.MergeDictionary<string, byte>(this.table.CodeByName, baseTable.CodeByName);
				IPdfArray differences;
				if (dict.TryGet(PdfName.Std.Differences, out differences, true))
				{
					int count = differences.Count();
					int index = 0;
					while (index < count)
					{
						int startCode;
						// A leading name in place of a number is accepted, and codes then start at
						// 0 for the names after it; a non-number anywhere else ends parsing.
						if (!differences.TryGetInt(index, out startCode, true))
						{
							PdfName firstName;
							if (index != 0 || !differences.TryGet(index, out firstName, true))
							{
								break;
							}
							startCode = 0;
						}
						index++;
						int startIndex = index;
						// Names run on from startCode until an entry that isn't a name, which the
						// outer loop then reads as the next start number.
						while (index < count)
						{
							IPdfName glyphName = differences.Get<IPdfName>(index, true);
							if (glyphName == null)
							{
								break;
							}
							int code = startCode + index - startIndex;
							string text = glyphName.AsString();
							this.table.Add((byte)code, text);
							index++;
						}
					}
				}
			}
			return this.table;
		}

		IDictionary<PdfName, IPdfObject> IPdfDict.Dict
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
	}
}
