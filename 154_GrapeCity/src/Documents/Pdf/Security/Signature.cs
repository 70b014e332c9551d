/*
 * Builds, writes and reads PDF signature dictionaries. When saving, Write reserves fixed-width
 * blanks for the Contents and ByteRange entries and records their stream offsets on the document.
 * After the rest of the output is written, WriteSignatureContents goes back to those offsets. It
 * fills in the byte ranges, signs or time-stamps the bytes they cover, and writes the padded
 * result into the Contents blank. When reading, CreateParser feeds the bytes named by ByteRange
 * from the document's source into a parser that checks the value held in Contents. Static helpers
 * build the reference, locked-field and permission dictionaries used alongside a signature.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.OpenType;
using Strings = GrapeCity.Documents.Pdf.Localization.Strings;

namespace GrapeCity.Documents.Pdf.Security
{
	#region Signature

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Signature : PdfDictWrapper
	{
		#region SubFilter

		/// <summary>
		/// Name values matched against the SubFilter and Type entries; CreateParser chooses how to
		/// set up its parser by comparing SubFilter with X509RsaSha1SubFilter.
		/// </summary>
		internal const string
			// https://opensource.adobe.com/dc-acrobat-sdk-docs/standards/pdfstandards/pdf/PDF32000_2008.pdf, 12.8.3.3, Correctness of signature
			PpkLiteSubFilter = "Adobe.PPKLite",
			PpkMsSubFilter = "Adobe.PPKMS",
			// https://opensource.adobe.com/dc-acrobat-sdk-docs/standards/pdfstandards/pdf/PDF32000_2008.pdf, 12.8.3.3, Public-key cryptographic ﬁlters
			X509RsaSha1SubFilter = "adbe.x509.rsa_sha1",
			Pkcs7DetachedSubFilter = "adbe.pkcs7.detached",
			// https://web.archive.org/web/20110725064918/http://www.adobe.com/devnet/acrobat/pdfs/PPKAppearances.pdf, 'Other requirements if doctimestamp'
			EtsiCadesDetachedSubFilter = "ETSI.CAdES.detached",
			// https://web.archive.org/web/20110725064918/http://www.adobe.com/devnet/acrobat/pdfs/PPKAppearances.pdf, 'Other requirements if doctimestamp'
			EtsiRfc3161SubFilter = "ETSI.RFC3161",
			// https://web.archive.org/web/20110725064918/http://www.adobe.com/devnet/acrobat/pdfs/PPKAppearances.pdf, 'TransformMethod Names'
			Pkcs7Sha1SubFilter = "adbe.pkcs7.sha1",
			// https://opensource.adobe.com/dc-acrobat-sdk-docs/standards/pdfstandards/pdf/PDF32000_2008.pdf, 12.8.3.3, Public-key cryptographic ﬁlters, Table 257 — Entries in the signature dictionary
			DocTimeStampType = "DocTimeStamp";
		#endregion

		/// <summary>
		/// Owning document. Write and WriteSignatureContents pass placeholder offsets to each other
		/// through its fields and use its stream writer, and CreateParser reads its incremental
		/// source.
		/// </summary>
		EldeRaDocument doc;

		#region Ctor

		internal Signature(EldeRaDocument doc, IPdfDict d) : base(d)
		{
			this.doc = doc;
		}

		/// <summary>
		/// Starts an empty dictionary for a new signature, marked with Type Sig.
		/// </summary>
		internal Signature(EldeRaDocument doc) : base(new PdfDictObject())
		{
			this.doc = doc;
			m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.Sig);
		}

		internal static Signature Create(EldeRaDocument doc, IPdfDict d)
		{
			return new Signature(doc, d);
		}
		#endregion


		internal override void Write(PdfStreamWriterBase writer)
		{
			writer.BeginDict();
			// A dictionary that already carries Contents is written as is; otherwise Contents and
			// ByteRange are left out and replaced by reserved blanks that WriteSignatureContents
			// fills later.
			if (m_PdfObject.ContainsKey(PdfName.Std.Contents))
			{
				writer.AddDictEntries(m_PdfObject);
			}
			else
			{
				writer.AddDictEntries(m_PdfObject, PdfName.Std.Contents, PdfName.Std.ByteRange);

				// The Contents width is two hex digits per reserved byte plus the two angle
				// brackets, so 8192 bytes reserve 16386 characters; the blank's start is kept in
				// doc.SignatureObjectOffset.
				writer.AddDictEntryPlaceHolder(PdfName.Std.Contents, doc.SignatureByteRangeOffset * 2 + 2, out doc.SignatureObjectOffset);
				// The ByteRange width fits the brackets, four numbers of at most MaxInt64Length
				// digits and three separators; its start is kept in doc.SignatureContentsOffset.
				// Both blanks are placed before the final output length is known.
				writer.AddDictEntryPlaceHolder(PdfName.Std.ByteRange, 2 + PdfStreamWriterBase.MaxInt64Length * 4 + 3, out doc.SignatureContentsOffset);
			}

			writer.EndDict();
		}

		internal override void WriteIndirectObject(PdfDocStreamWriter writer)
		{
			((IPdfObject)this).WriteObject(writer, false);
		}

		/// <summary>
		/// Always reports unchanged, so change tracking never treats this dictionary as modified;
		/// ResetContentChanged has nothing to clear.
		/// </summary>
		internal override bool IsContentChanged(EldeRaDocument doc)
		{
			return false;
		}

		internal override void ResetContentChanged(EldeRaDocument doc)
		{
		}

		/// <summary>
		/// Must run after Write has reserved the blanks and after all signed output is in the
		/// stream, since the current position marks the end of the second range.
		/// </summary>
		internal void WriteSignatureContents(long byteRangeStart, object signer)
		{
			var writer = doc.streamWriter;

			long positionEnd = writer.GetPosition();

			// The ByteRange values are written before hashing; they sit after the Contents blank,
			// so they fall inside the second range and are covered by the signature.
			writer.Seek(doc.SignatureContentsOffset, SeekOrigin.Begin);

			writer.BeginArray();
			// The first range runs from byteRangeStart up to the Contents placeholder. Its length
			// is SignatureObjectOffset minus byteRangeStart, so it always ends at the placeholder.
			LongSpan rg1 = new LongSpan(byteRangeStart, doc.SignatureObjectOffset - byteRangeStart);
			writer.WriteLong(rg1.Start);
			writer.WriteLong(rg1.Length);

			// The second range skips the whole Contents blank. With byteRangeStart 0,
			// SignatureObjectOffset 1000, 8192 reserved bytes and positionEnd 20000, it starts at
			// 1000 + 16386 = 17386 and is 2614 long.
			LongSpan rg2 = new LongSpan((rg1.Start + rg1.Length + doc.SignatureByteRangeOffset * 2 + 2), positionEnd - (rg1.Start + rg1.Length + doc.SignatureByteRangeOffset * 2 + 2));
			writer.WriteLong(rg2.Start);
			writer.WriteLong(rg2.Length);

			writer.EndArray();

			// The same ranges are also stored in the dictionary, so the in-memory object matches
			// what was written.
			m_PdfObject.Set(PdfName.Std.ByteRange, new PdfArray
			{
				new PdfNumber(rg1.Start),
				new PdfNumber(rg1.Length),
				new PdfNumber(rg2.Start),
				new PdfNumber(rg2.Length)
			});

			byte[] bytes;
			// Exposes only the two ranges as one stream, so the signer sees the output without the
			// Contents blank.
			using (Stream streamForSigning = new ByteRangeStream(doc.streamWriter.Stream, new[] { rg1, rg2 }))
			{
				// With SignatureProps set a signature is built; otherwise a document time-stamp
				// token is requested over the same bytes, and a null token aborts the save.
				if (Doc.SignatureProps != null)
				{
					bytes = Doc.SignatureProps.SignatureBuilder.Build(doc, streamForSigning, signer);
				}
				else
				{
					bytes = Doc.TimeStampProps.TimeStamp.GetTimeStampToken(streamForSigning);

					if (bytes == null)
					{
						throw new Exception("Can't generate Time-Stamp token.");
					}
				}

				// A result larger than the reserved capacity cannot fit the blank.
				if (bytes.Length > doc.SignatureByteRangeOffset)
				{
					throw new PdfSecurityException(Strings.SignatureSignatureTooBig);
				}

				// Zero padding to exactly the reserved size makes the hex string fill the blank
				// exactly, so every offset after it stays valid.
				byte[] bytes2 = new byte[doc.SignatureByteRangeOffset];
				Array.Copy(bytes, bytes2, bytes.Length);
				bytes = bytes2;
			}
			writer.Seek(doc.SignatureObjectOffset, SeekOrigin.Begin);
			writer.WriteHexString(bytes, false);
			this.Set(PdfName.Std.Contents, new PdfString(bytes, PdfStringFlags.HexFormat | PdfStringFlags.NotEncrypt));
		}


		/// <summary>
		/// Creates the Reference array on first use and then appends; the same dictionary added
		/// twice appears twice.
		/// </summary>
		internal void AddReference(IPdfDict obj)
		{
			if (!this.TryGet(PdfName.Std.Reference, out IPdfArray array, false))
			{
				array = new PdfArray();
				this.Set(PdfName.Std.Reference, array);
			}

			array.Add(obj);
		}

		/// <summary>
		/// Builds a SigRef entry. DigestLocation is the given offset and length pair, and the other
		/// values are stored as passed.
		/// </summary>
		internal static PdfDict CreateSigRefDict(PdfName digestMethodName, PdfString digestValue, PdfNumber digestLocOffset, PdfNumber digestLocLength, PdfName transformMethodName, PdfDict transformParams)
		{
			var r = new PdfDict();
			r.Set(PdfName.Std.Type, PdfName.Std.SigRef);
			r.Set(PdfName.Std.DigestMethod, digestMethodName);
			r.Set(PdfName.Std.DigestValue, digestValue);
			r.Set(PdfName.Std.DigestLocation, new PdfArray(new IPdfObject[] { digestLocOffset, digestLocLength }));
			r.Set(PdfName.Std.TransformMethod, transformMethodName);
			r.Set(PdfName.Std.TransformParams, transformParams);
			return r;
		}

		/// <summary>
		/// Always sets V. With null lockFields the dictionary carries only that entry; otherwise it
		/// also copies the Action and the field names.
		/// </summary>
		internal static PdfDict CreateLockedFieldsDict(SignatureLockedFields lockFields)
		{
			var r = new PdfDict();
			r.Set(PdfName.Std.V, PdfName.Std.Version1_2);
			if (lockFields != null)
			{
				r.Set(PdfName.Std.Action, lockFields.Get<PdfName>(PdfName.Std.Action, true));
				r.Set(PdfName.Std.Fields, PdfArray.CreateStringsArray(lockFields.FieldNames, true));
			}
			return r;
		}

		internal static PdfDict CreatePermissionsDict(AccessPermissions permissions)
		{
			var r = new PdfDict();
			r.Set(PdfName.Std.V, PdfName.Std.Version1_2);
			// P holds the permission flags as their integer value.
			r.Set(PdfName.Std.P, new PdfNumber((int)permissions));
			return r;
		}


		internal PdfString[] Certificates
		{
			get { return this.GetArray<PdfString>(PdfName.Std.Cert, true); }
		}

		internal LongSpan[] ByteRanges
		{
			get
			{
				// Returns null when ByteRange is missing, empty or has an odd count, since entries
				// pair up as start and length. For example, [0, 1000, 17386, 2614] gives two
				// spans.
				if (!this.TryGetIntArray(PdfName.Std.ByteRange, out int[] byteRange, false) || byteRange.Length == 0 || byteRange.Length % 2 != 0)
				{
					return null;
				}

				LongSpan[] result = new LongSpan[byteRange.Length / 2];

				for (int i = 0; i < result.Length; i++)
				{
					result[i] = new LongSpan { Start = byteRange[i * 2], Length = byteRange[i * 2 + 1] };
				}

				return result;
			}
		}

		internal int? Revision
		{
			get { return this.GetInt(PdfName.Std.R, default(int?)); }
		}

		internal int Version
		{
			// Zero when V is absent, unlike Revision, which yields null.
			get { return this.GetInt(PdfName.Std.V, 0); }
		}

		internal int? AuthTime
		{
			get { return this.GetInt(PdfName.Std.Prop_AuthTime, default(int?)); }
		}

		internal PdfName AuthType
		{
			get { return this.Get<PdfName>(PdfName.Std.Prop_AuthType, true); }
		}

		#region IPdfSignature implementation

		/// <summary>
		/// Returns an <see cref="ISignatureParser"/> object, that can be used to verify the signature,
		/// and to determine who signed it and when.
		/// </summary>
		public ISignatureParser CreateParser()
		{
			SignatureParser parser;

			string subFilter = SubFilter;
			// For this subfilter the parser takes the signer's certificate from the first Cert
			// entry; for every other subfilter the subfilter name is passed to the parser.
			if (subFilter == X509RsaSha1SubFilter)
			{
				// Pre-Pdf 1.5 format
				parser = new SignatureParser(Contents.ToArray(), Certificates[0].Bytes);
			}
			else
			{
				parser = new SignatureParser(Contents.ToArray(), subFilter);
			}

			// Streams the bytes named by ByteRange from the source in 8192-byte blocks into the
			// parser until Read returns zero. The caller owns the returned parser and must dispose
			// it.
			using var ranged = new ByteRangeStream(doc.IncrementalSource.Source, ByteRanges);
			byte[] buf = new byte[8192];
			while (true)
			{
				int rdlen = ranged.Read(buf, 0, buf.Length);
				if (rdlen <= 0)
					break;

				parser.Update(buf, 0, rdlen);
			}

			return parser;
		}


		/// <summary>
		/// Returns true if the signature value is authentic.
		/// </summary>
		public bool VerifySignatureValue()
		{
			// Disposes the parser once the value has been checked.
			using (ISignatureParser parser = CreateParser())
			{
				return parser.VerifySignatureValue();
			}
		}

		/// <summary>
		/// Returns true if the signature value is authentic.
		/// </summary>
		[Obsolete("Use VerifySignatureValue() instead")]
		public bool VerifySignature()
		{
			return VerifySignatureValue();
		}
		#endregion


		public string Type
		{
			get { return this.GetName(PdfName.Std.Type, null); }
			internal set { this.SetNameNotEmpty(PdfName.Std.Type, value); }
		}

		public string Filter
		{
			get { return this.GetName(PdfName.Std.Filter, null); }
			internal set { this.SetNameNotEmpty(PdfName.Std.Filter, value); }
		}

		public string SubFilter
		{
			get { return this.GetName(PdfName.Std.SubFilter, null); }
			internal set { this.SetNameNotEmpty(PdfName.Std.SubFilter, value); }
		}

		public byte[] Contents
		{
			get { return this.GetPdfStringBytes(PdfName.Std.Contents); }
			internal set { this.SetPdfStringBytes(PdfName.Std.Contents, value); }
		}

		public EldeRaDocument Doc
		{
			get { return doc; }
		}

		public string Name
		{
			get { return this.GetString(PdfName.Std.Name, null); }
			internal set { this.SetStringNotEmpty(PdfName.Std.Name, value); }
		}

		public PdfDateTime? SigningTime
		{
			get { return this.GetPdfDateTime(PdfName.Std.M, default(PdfDateTime?)); }
			internal set { this.SetPdfDateTime(PdfName.Std.M, value, default(PdfDateTime?)); }
		}

		public string Location
		{
			get { return this.GetString(PdfName.Std.Location, null); }
			internal set { this.SetStringNotEmpty(PdfName.Std.Location, value); }
		}

		public string Reason
		{
			get { return this.GetString(PdfName.Std.Reason, null); }
			internal set { this.SetStringNotEmpty(PdfName.Std.Reason, value); }
		}

		public string ContactInfo
		{
			get { return this.GetString(PdfName.Std.ContactInfo, null); }
			internal set { this.SetStringNotEmpty(PdfName.Std.ContactInfo, value); }
		}

	}
	#endregion
}
