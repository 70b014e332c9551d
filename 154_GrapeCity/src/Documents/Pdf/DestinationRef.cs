/*
 * Wraps a named destination, held in one of three forms: a PDF string, a PDF name, or a deferred
 * token whose written form the document decides at write time. Name returns the text for each of
 * these forms, and NameTree reports which form is held.
 */
using System;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf
{
	internal class DestinationRef : DestinationBase
	{
		private IPdfObject m_o;

		/// <summary>
		/// Written as a name unless the document's WriteDestRefStringObjects setting asks for
		/// string objects.
		/// </summary>
		class DeferredNameRef: PdfNameToken
		{
			public DeferredNameRef(string name) : base(name)
			{
			}

			protected override bool ShouldWriteAsName(PdfStreamWriterBase w)
			{
				return !w.Doc.WriteDestRefStringObjects;
			}
		}

		public DestinationRef(IPdfName name)
		{
			m_o = name;
		}

		public DestinationRef(IPdfString str)
		{
			m_o = str;
		}

		/// <summary>
		/// A null or empty name throws. nameTree true stores a string, false stores a name, and
		/// null leaves the choice to the writer through DeferredNameRef.
		/// </summary>
		public DestinationRef(string name, bool? nameTree = null)
		{
			if (String.IsNullOrEmpty(name)) throw new ArgumentException();
			if (nameTree.HasValue)
			{
				if(nameTree.Value)
					m_o = new PdfString(name);
				else
					m_o = PdfName.GetOrCreate(name);
			}
			else
				m_o = new DeferredNameRef(name);
		}

		/// <summary>
		/// Empty instance; CopyFromForMerge then fills it with a merge clone of the source object.
		/// </summary>
		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			return new DestinationRef((IPdfString)null);
		}

		private protected override void CopyFromForMerge(PdfWrapperBase src, MergeDocumentsData data)
		{
			DestinationRef dest = src as DestinationRef;
			if(dest!=null)
				m_o = dest.m_o.CloneForMerge(data);
		}

		public override IPdfObject PdfObject
		{
			get { return m_o; }
			internal set
			{
				m_o = value;
			}
		}
		public string Name
		{
			get
			{
				IPdfName n = m_o as IPdfName;
				if (n != null)
					return n.AsString();
				IPdfString s = m_o as IPdfString;
				if (s != null)
					return s.AsString();
				PdfNameToken wd = m_o as PdfNameToken;
				if (wd != null)
					return wd.Text;
				return null;
			}
		}
		/// <summary>
		/// Null for a deferred reference, true for a string, false otherwise.
		/// </summary>
		public bool? NameTree
		{
			get
			{
				if (m_o is DeferredNameRef)
					return null;
				return m_o is IPdfString;
			}
		}
	}
}
