/*
 * Wraps a PDF font descriptor dictionary and exposes its entries as typed properties that read and
 * write the underlying dictionary in m_PdfObject directly, with no cached copies. Each setter
 * compares with the current value and returns early when nothing changes. The embedded font
 * program sits under one of three keys chosen by its subtype, and the getter resolves whichever
 * key is present and tags the result. GetMetrics turns the stored glyph-space metrics into
 * fractions of the font size.
 */
using GrapeCity.Documents.Pdf.Spec;
using System;
using System.ComponentModel;
using System.Drawing;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf.Text
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FontDescriptor : PdfDictWrapper
	{
		/// <summary>
		/// Wraps an existing dictionary, such as one read from a parsed document.
		/// </summary>
		internal FontDescriptor(IPdfDict obj)
			: base(obj)
		{ }

		/// <summary>
		/// Creates a new descriptor and sets /Type /FontDescriptor, which PDF requires on font
		/// descriptor dictionaries.
		/// </summary>
		internal FontDescriptor()
			: this(new PdfDictObject())
		{
			m_PdfObject.Set(PdfName.Std.Type, PdfName.Std.FontDescriptor);
        }

		internal static FontDescriptor Wrap(EldeRaDocument doc, IPdfDict obj)
		{
			return new FontDescriptor(obj);
		}

		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
		{
			return new FontDescriptor(null);
		}

		/// <summary>
		/// PDF stores these metrics in glyph space, where 1000 units equal one text space unit, so
		/// each is divided by 1000. For example, an Ascent of 750 gives 0.75 and a Descent of -250
		/// gives -0.25. A missing entry gives 0.
		/// </summary>
		internal void GetMetrics(out float ascent, out float descent, out float avgWidth)
		{
			var a = Ascent;
			ascent = a.HasValue ? a.Value / 1000 : 0;

			a = Descent;
			descent = a.HasValue ? a.Value / 1000 : 0;

			a = AvgWidth;
			avgWidth = a.HasValue ? a.Value / 1000 : 0;
		}

		internal string FontName
		{
			get
			{
				return m_PdfObject.GetName(PdfName.Std.FontName, null);

			}
			set
			{
				if (FontName == value)
					return;
				m_PdfObject.SetName(PdfName.Std.FontName, value, null);
			}
		}

		internal float? MissingWidth
		{
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.MissingWidth);
			}
			set
			{
				if (MissingWidth == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.MissingWidth, value, 0);

			}
		}

		internal string CharSet
		{
			get
			{
				return m_PdfObject.GetString(PdfName.Std.CharSet, null);
			}
			set
			{
				if (CharSet == value)
					return;
				m_PdfObject.SetStringNotEmpty(PdfName.Std.CharSet, value);
			}
		}

		internal EmbeddedFont FontFileStream
		{
			get
			{
				PdfName fff;
				// Keys are tried in the order FontFile, FontFile2, FontFile3, and only the first
				// one present is used. A value that is already an EmbeddedFont is returned as is;
				// otherwise the raw stream is wrapped through PdfFontFile.Create.
				if (m_PdfObject.TryGetValue(PdfName.Std.FontFile, out var f))
				{
					if (f is EmbeddedFont s)
						return s;
					fff = PdfName.Std.FontFile;
				}
				else if (m_PdfObject.TryGetValue(PdfName.Std.FontFile2, out f))
				{
					if (f is EmbeddedFont s)
						return s;
					fff = PdfName.Std.FontFile2;
				}
				else if (m_PdfObject.TryGetValue(PdfName.Std.FontFile3, out f))
				{
					if (f is EmbeddedFont s)
						return s;
					fff = PdfName.Std.FontFile3;
				}
				else
					return null;
				var r = PdfResolveHelpers.GetDictWrapperInline<PdfFontFile, PdfStreamObjectBase>(m_PdfObject, fff, null, PdfFontFile.Create);
				if (r != null)
				{
					// The key implies the font program type, since FontFile holds Type 1 and
					// FontFile2 holds TrueType, so the subtype is set from the key. FontFile3
					// streams keep the subtype they carry.
					if (fff == PdfName.Std.FontFile)
						((EmbeddedFont)r).Subtype = PdfName.Std.Type1;
					else if (fff == PdfName.Std.FontFile2)
						((EmbeddedFont)r).Subtype = PdfName.Std.TrueType;
				}
				return r;
            }
			set
			{
				// All three keys are cleared first so the dictionary never holds two font
				// programs; assigning null just removes the embedded font.
				m_PdfObject.Remove(PdfName.Std.FontFile);
				m_PdfObject.Remove(PdfName.Std.FontFile2);
				m_PdfObject.Remove(PdfName.Std.FontFile3);
				if (value != null)
				{
					var t = value.Subtype;
					// Type1 goes under FontFile and TrueType under FontFile2; any other subtype
					// goes under FontFile3.
					if (t == PdfName.Std.Type1)
						m_PdfObject.Set(PdfName.Std.FontFile, value);
					else if(t == PdfName.Std.TrueType)
						m_PdfObject.Set(PdfName.Std.FontFile2, value);
					else
						m_PdfObject.Set(PdfName.Std.FontFile3, value);
				}
			}
		}

		internal PdfCidSet CIDSet
		{
			get
			{
				return PdfResolveHelpers.GetDictWrapperInline<PdfCidSet, DocumentStreamObject>(m_PdfObject, PdfName.Std.CIDSet, null, PdfCidSet.Wrap);

			}
			set
			{
				m_PdfObject.Set(PdfName.Std.CIDSet, value);
			}
		}

		public string FontFamily
		{
			get
			{
				return m_PdfObject.GetString(PdfName.Std.FontFamily, null);
			}
			internal set
			{
				if (FontFamily == value)
					return;
				m_PdfObject.SetStringNotEmpty(PdfName.Std.FontFamily, value);
			}
		}

		public PdfEnum<FontStretch>? FontStretch
		{
			get
			{
				return m_PdfObject.GetPdfEnum<FontStretch>(PdfName.Std.FontStretch);
			}
			internal set
			{
				if (FontStretch == value)
					return;
				m_PdfObject.SetPdfEnum(PdfName.Std.FontStretch, value);
			}
		}

		public FontWeight? FontWeight
		{
			get
			{
				// The stored integer is cast straight to the enum, so a value such as 400 comes
				// back as that number even if no named member matches it.
				var f = m_PdfObject.GetInt(PdfName.Std.FontWeight);
				return f == null ? null : (FontWeight)f;
			}
			internal set
			{
				if (FontWeight == value)
					return;
				m_PdfObject.SetInt(PdfName.Std.FontWeight, (int?)value);

			}
		}

		public FontDescriptorFlags? Flags
		{
			get
			{
				// The integer is a bit mask cast to FontDescriptorFlags; if the entry is absent
				// the result is null, not zero flags.
				var f = m_PdfObject.GetInt(PdfName.Std.Flags);

				return f == null ? null : (FontDescriptorFlags)f;
			}
			internal set
			{
				if (Flags == value)
					return;
				m_PdfObject.SetInt(PdfName.Std.Flags, (int?)value);
			}
		}

		public RectangleF? FontBBox
		{
			get
			{
				return m_PdfObject.GetRect(PdfName.Std.FontBBox);
			}
			internal set
			{
				if (FontBBox == value)
					return;
				m_PdfObject.SetRect(PdfName.Std.FontBBox, value);
			}
		}

		public float? ItalicAngle
		{
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.ItalicAngle);
			}
			internal set
			{
				if (ItalicAngle == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.ItalicAngle, value);
			}
		}

		public float? Ascent
		{
			get
			{
				// GetMetrics reads this value too; Descent is usually negative, because it lies
				// below the baseline.
				return m_PdfObject.GetFloat(PdfName.Std.Ascent);
			}
			internal set
			{
				if (Ascent == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.Ascent, value);
			}
		}

		public float? Descent
		{
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.Descent);
			}
			internal set
			{
				if (Descent == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.Descent, value);
			}
		}

		public float? Leading
		{
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.Leading);
			}
			internal set
			{
				if (Leading == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.Leading, value, 0);

			}
		}

		public float? CapHeight
		{
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.CapHeight);
			}
			internal set
			{
				if (CapHeight == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.CapHeight, value);
			}
		}

		public float? XHeight
		{
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.XHeight);
			}
			internal set
			{
				if (XHeight == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.XHeight, value, 0);
			}
		}

		public float? StemV
		{
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.StemV);
			}
			internal set
			{
				if (StemV == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.StemV, value);
			}
		}

		public float? StemH
		{
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.StemH);
			}
			internal set
			{
				if (StemH == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.StemH, value, 0);
			}
		}

		public float? AvgWidth
		{
			// GetMetrics scales this value by 1/1000 and uses 0 when it is missing.
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.AvgWidth);
			}
			internal set
			{
				if (AvgWidth == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.AvgWidth, value, 0);
            }
		}

		public float? MaxWidth
		{
			get
			{
				return m_PdfObject.GetFloat(PdfName.Std.MaxWidth);
			}
			internal set
			{
				if (MaxWidth == value)
					return;
				m_PdfObject.SetFloat(PdfName.Std.MaxWidth, value, 0);
			}
		}
	}
}
