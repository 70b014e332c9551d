/*
 * Wraps explicit PDF destination arrays, laid out as [page, type name, parameters...], with one
 * subclass per destination type and a factory that picks the subclass from the type name or, when
 * the name is absent, from the array length. A destination built from a Page object stores its
 * vertical values in top-left page space and sets the UsesPageCoords flag. On the first Write,
 * each subclass's ApplyPendingFixups flips those stored values into PDF space, and then the flag
 * is cleared. The Top/Bounds getters and the PdfTop/PdfBounds getters read the same slots and flip
 * or not depending on that flag, so both views stay correct before and after writing. For merging,
 * CreateForMerge makes an empty copy, and CopyFromForMerge then fills it with a cloned array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Writer;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.OpenType;

namespace GrapeCity.Documents.Pdf
{
	abstract class Destination : DestinationBase, IPdfArray,IDestination
	{
		/// <summary>
		/// Bit in the inherited m_PdfFlags that marks stored Y values as still being in top-left
		/// page coordinates.
		/// </summary>
		private protected const int c_flgTopLeftCoords = 2;
		private protected const int c_flgMax = c_flgTopLeftCoords;
		/// <summary>
		/// The wrapped array. Slot 0 holds the page as an object, reference or index, and slot 1
		/// holds the type name; Page, PageIndex and FromPdfArray all read these slots.
		/// </summary>
		private protected IPdfArray m_Array;

		/// <summary>
		/// Returns an instance of the same subclass with no array, which CopyFromForMerge fills
		/// afterwards, so the destination kind survives a merge.
		/// </summary>
		private protected abstract Destination
			CreateEmptyCopy(MergeDocumentsData data);
	
		private protected Destination(IPdfArray a)
		{
			m_Array = a;
		}

		/// <summary>
		/// Index-based form: callers pass coordinates already in PDF space, so the flag is cleared
		/// and no fixup is pending. Slot 0 gets the page number.
		/// </summary>
		private protected Destination(int count,
			PdfName type, int pageIndex)
			: this(new PdfArray(count))
		{
			m_Array.SetCount(count);
			m_Array.Set(0, new PdfNumber(pageIndex));
			m_Array.Set(1, type);
			UsesPageCoords = false;
		}

		/// <summary>
		/// Page-based form: Y values that subclasses put into slots 2 and up count as top-left page
		/// coordinates until Write converts them.
		/// </summary>
		private protected Destination(int count,
			PdfName type, Page page)
			: this(new PdfArray(count))
		{
			m_Array.SetCount(count);

			m_Array.Set(0, page);
			m_Array.Set(1, type);

			UsesPageCoords = true;
		}

		/// <summary>
		/// Maps a raw array to a wrapper and never returns null: fewer than two items, or an
		/// unrecognised type name, gives DestinationUnknown. When slot 1 is not a name, the length
		/// decides. Five items, as in [pageRef x 10 700 0], becomes DestinationXYZ. Three or four
		/// items becomes DestinationFitBV. Exactly two becomes DestinationFit.
		/// </summary>
		internal static Destination FromPdfArray(EldeRaDocument doc,
			IPdfArray arr)
		{
			int count = arr.Count();
			if (count >= 2)
			{
				var type = arr.Get<PdfName>(1, true);
				if(type == null)
				{
					//some apps may not set the second item.
					if (count == 5)
						return new DestinationXYZ(arr);
					if (count > 2)
						return new DestinationFitBV(arr);//don't know which one we should 
					//choose so pick the one that has fewest parameters of the "B" family. 
					return new DestinationFit(arr);
				}
				
				//destination types, ISO 32000-2:2020, 12.3.2.2 Table 151, p.378 
				if (type == PdfName.Std.XYZ)
					return new DestinationXYZ(arr);
				if (type == PdfName.Std.Fit)
					return new DestinationFit(arr);
				if (type == PdfName.Std.FitH)
					return new DestinationFitH(arr);
				if (type == PdfName.Std.FitV)
					return new DestinationFitV(arr);
				if (type == PdfName.Std.FitR)
					return new DestinationFitR(arr);
				if (type == PdfName.Std.FitB)
					return new DestinationFitB(arr);
				if (type == PdfName.Std.FitBH)
					return new DestinationFitBH(arr);
				if (type == PdfName.Std.FitBV)
					return new DestinationFitBV(arr);
			}
		 
			return new DestinationUnknown(arr);
		}


		/// <summary>
		/// Returns null, meaning nothing is copied, when the page resolves and needs no mapping
		/// into the target document. A destination whose page does not resolve, such as one that
		/// only gives an index, is always copied.
		/// </summary>
		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			var p = this.Page;
			if (p != null && !data.NeedsMapping(p))
				return null;

			return CreateEmptyCopy(data);
		}

		/// <summary>
		/// Takes a merge clone of the source's array; a source that is not a Destination leaves
		/// this copy without an array.
		/// </summary>
		private protected override void CopyFromForMerge(PdfWrapperBase src, MergeDocumentsData data)
		{
			var dest = src as Destination;
			if (dest != null)
			{
				m_Array = (IPdfArray)dest.m_Array.CloneForMerge(data);
			}
		}

		/// <summary>
		/// Hook for subclasses that store Y values. Fit, FitB, FitV, FitBV and Unknown keep this
		/// no-op because they store no vertical coordinate.
		/// </summary>
		private protected virtual void ApplyPendingFixups()
		{
		}

		/// <summary>
		/// Converts pending top-left values once and then clears the flag, so a second Write does
		/// not flip them back and the getters read the slots as PDF values from then on.
		/// </summary>
		internal override void Write(PdfStreamWriterBase w)
		{
			if (UsesPageCoords)
			{
				ApplyPendingFixups();
				UsesPageCoords = false;
			}
			base.Write(w);
		}

		/// <summary>
		/// Resolves slot 0 to a page in three ways: a Page object; a reference that fetches to a
		/// Page; or a reference to a dictionary whose D array is itself a destination, which is
		/// searched recursively. A page number or anything else gives null.
		/// </summary>
		private static Page GetPage(IPdfArray arr)
		{
			var cnt = arr.Count();
			if (cnt < 2)
				return null;
			var start = arr.GetItem(0);
			if (start == null)
				return null;
			var p = start as Page;
			if (p != null)
				return p;

			var iref = start as IPdfRef;
			if (iref != null)
			{
				if (iref.TryFetchObject(out start))
				{ 
					p = start as Page;
					if (p != null)
						return p;
				}

				if (iref.TryResolve(out IPdfDict dpl) && dpl.TryGet(
					PdfName.Std.D, out IPdfArray darr))
				{
					return GetPage(darr);
				}
			}

			return null;
		}

		/// <summary>
		/// Stored as a bit in m_PdfFlags rather than in a field of its own.
		/// </summary>
		private protected bool UsesPageCoords
		{
			get { return BitFlags.IsSet(m_PdfFlags, c_flgTopLeftCoords); }
			set { BitFlags.SetValue(ref m_PdfFlags, c_flgTopLeftCoords, value); }
		}

		/// <summary>
		/// Horizontal values need no flip, so they are read as stored; the null default is returned
		/// when the slot gives no number.
		/// </summary>
		private protected float? GetRawFloat(int index)
		{
			return m_Array.GetFloat(index, (float?)null);
		}

		/// <summary>
		/// Top-left view of a Y slot: returned as stored while still pending, otherwise flipped
		/// from PDF space against the page.
		/// </summary>
		private protected float? GetDisplayFloat(int index)
		{
			var v = m_Array.GetFloat(index, (float?)null);
			if (!v.HasValue || UsesPageCoords)
				return v;
			return DocumentUtilities.FlipYForPage(Page, v.Value);
		}

		/// <summary>
		/// PDF-space view, the mirror of GetDisplayFloat: flips only while the stored value is
		/// still top-left.
		/// </summary>
		private protected float? GetPdfFloat(int index)
		{
			var v = m_Array.GetFloat(index, (float?)null);
			if (!v.HasValue || !UsesPageCoords)
				return v;
			return DocumentUtilities.FlipYForPage(Page, v.Value);
		}

		/// <summary>
		/// Rewrites one Y slot in place from top-left to PDF space. Slots with no number, and
		/// destinations whose page does not resolve, keep their value.
		/// </summary>
		private protected void ConvertStoredFloat(int index)
		{
			var oldV = m_Array.GetFloat(index, (float?)null);
			if (oldV.HasValue)
			{
				var page = Page;
				if (page != null)
				{
					var v = oldV.Value;
					v = DocumentUtilities.FlipYForPage(page, v);
					m_Array.SetSilent(index, new PdfNumber(v));
				}
			}
		}

		#region overrides
		/// <summary>
		/// The setter swaps the wrapped array directly and leaves the coordinate flag as it was.
		/// </summary>
		public override IPdfObject PdfObject
		{
			get { return m_Array; }
			internal set { m_Array = (IPdfArray)value; }
		}

		/// <summary>
		/// Has a value only when slot 0 is a number, as in index-based destinations; a page object
		/// or reference gives null.
		/// </summary>
		public int? PageIndex
		{
			get
			{
				var cnt = m_Array.Count();
				if (cnt < 2)
					return null;
				var start = m_Array.GetItem(0);
				if (start == null)
					return null;
				var inr = start as IPdfNumber;
				if (inr != null)
					return inr.AsInt();

				return null;
			}
		}

		public Page Page
		{
			get
			{
				return GetPage(m_Array);
			}
		}

		/// <summary>
		/// These explicit IPdfArray members forward to the wrapped array, so a destination can be
		/// inspected as the array itself.
		/// </summary>
		IList<IPdfObject> IPdfArray.Array { get { return m_Array.Array; } }
		bool IPdfArray.Changed { get { return m_Array.Changed; } set { m_Array.Changed = value; } }
		bool IPdfArray.IsCollection { get { return false; } }
		#endregion
	}

	/// <summary>
	/// Five items: page, /XYZ, left, top, zoom. Index constructors take top in PDF space (pdfTop).
	/// Page constructors take top in top-left space, and that value is flipped in slot 3 at write.
	/// </summary>
	internal class DestinationXYZ : Destination
	{
		internal DestinationXYZ(IPdfArray a) : base(a) { }

		#region Top-left coordinates
		public DestinationXYZ(int pageIndex)
			: base(5, PdfName.Std.XYZ, pageIndex)
		{
		}
		public DestinationXYZ(int pageIndex, float? left, float? pdfTop, float? zoom)
			:this(pageIndex)
		{
			this.Set(2, PdfNumber.Create(left));
			this.Set(3, PdfNumber.Create(pdfTop));
			this.Set(4, PdfNumber.Create(zoom));
		}

		public DestinationXYZ(int pageIndex, float? left, float? pdfTop) :
			this(pageIndex, left, pdfTop, zoom: null)
		{
		}
		public DestinationXYZ(int pageIndex, float? pdfTop) :
			this(pageIndex, left: null, pdfTop, zoom: null)
		{
		}

		public DestinationXYZ(Page page)
			: base(5, PdfName.Std.XYZ, page)
		{
		}
		public DestinationXYZ(Page page, float? left, float? top, float? zoom)
			:this(page) 
		{
			this.Set(2, PdfNumber.Create(left));
			this.Set(3, PdfNumber.Create(top));
			this.Set(4, PdfNumber.Create(zoom));
		}

		public DestinationXYZ(Page page, float? left, float? top) :
			this(page, left, top, zoom: null)
		{
		}

		public DestinationXYZ(Page page, float? top):
			this(page, left: null, top, zoom: null)
		{
		}

		private protected override Destination CreateEmptyCopy(MergeDocumentsData data)
		{
			return new DestinationXYZ((IPdfArray)null);
		}
		#endregion
		/// <summary>
		/// Only top (slot 3) is vertical; left and zoom stay as given.
		/// </summary>
		private protected override void ApplyPendingFixups()
		{
			ConvertStoredFloat(3);
		}

		public float? Left
		{
			get { return GetRawFloat(2); }
		}
		public float? Top
		{
			get { return GetDisplayFloat(3); }
		}
		public float? PdfTop
		{
			get { return GetPdfFloat(3);}
		}
		public float? Zoom
		{
			get { return m_Array.GetFloat(4, (float?)null); }
		}
	}

	/// <summary>
	/// Only two items, page and /Fit, so nothing needs converting.
	/// </summary>
	internal class DestinationFit : Destination
	{
		internal DestinationFit(IPdfArray a) : base(a) { }

		public DestinationFit(int pageIndex)
			: base(2, PdfName.Std.Fit, pageIndex)
		{
		}

		public DestinationFit(Page page)
			: base(2, PdfName.Std.Fit, page)
		{
		}

		private protected override Destination CreateEmptyCopy(MergeDocumentsData data)
		{
			return new DestinationFit((IPdfArray)null);
		}
	}

	/// <summary>
	/// Three items: page, /FitH, top. The single parameter is vertical, so it is flipped at write
	/// when it was given in page space.
	/// </summary>
	internal class DestinationFitH : Destination
	{
		internal DestinationFitH(IPdfArray a) : base(a) { }

		#region top-left specific
		public DestinationFitH(int pageIndex, float? pdfTop = null)
			: base(3, PdfName.Std.FitH, pageIndex)
		{
			this.Set(2, PdfNumber.Create(pdfTop));
		}

		public DestinationFitH(Page page, float? top = null)
			: base(3, PdfName.Std.FitH, page)
		{
			this.Set(2, PdfNumber.Create(top));
		}

		private protected override Destination CreateEmptyCopy(MergeDocumentsData data)
		{
			return new DestinationFitH(null);
		}
		#endregion

		private protected override void ApplyPendingFixups()
		{
			ConvertStoredFloat(2);
		}

		public float? Top
		{
			get { return GetDisplayFloat(2); }
		}
		public float? PdfTop
		{
			get { return GetPdfFloat(2); }
		}
	}

	/// <summary>
	/// Three items: page, /FitV, left. Left is horizontal, so there is no fixup and Left reads the
	/// value raw.
	/// </summary>
	internal class DestinationFitV : Destination
	{
		internal DestinationFitV(IPdfArray a) : base(a) { }

		#region top-left specific
		public DestinationFitV(int pageIndex, float? left = null)
			: base(3, PdfName.Std.FitV, pageIndex)
		{
			this.Set(2, PdfNumber.Create(left));
		}

		public DestinationFitV(Page page, float? left = null)
			: base(3, PdfName.Std.FitV, page)
		{
			this.Set(2, PdfNumber.Create(left));
		}

		private protected override Destination CreateEmptyCopy(MergeDocumentsData data)
		{
			return new DestinationFitV(null);
		}
		#endregion

		public float? Left
		{
			get { return GetRawFloat(2); }
		}
	} 

	/// <summary>
	/// Six items: page, /FitR, left, bottom, right, top. Slots 3 and 5 are vertical, and both are
	/// converted at write.
	/// </summary>
	internal class DestinationFitR : Destination
	{
		internal DestinationFitR(IPdfArray a) : base(a) { }

		#region top-left coods
		/// <summary>
		/// pdfBounds is already in PDF space, so its Bottom and Top go into slots 3 and 5
		/// unchanged.
		/// </summary>
		public DestinationFitR(int pageIndex, RectangleF pdfBounds)
			: base(6, PdfName.Std.FitR, pageIndex)
		{

			m_Array.Set(2, new PdfNumber(pdfBounds.Left));
			m_Array.Set(3, new PdfNumber(pdfBounds.Bottom));
			m_Array.Set(4, new PdfNumber(pdfBounds.Right));
			m_Array.Set(5, new PdfNumber(pdfBounds.Top));
		}

		/// <summary>
		/// bounds is in top-left space. Its Bottom and Top go into slots 3 and 5, and
		/// ApplyPendingFixups flips them before the array is written.
		/// </summary>
		public DestinationFitR(Page page, RectangleF bounds)
			: base(6, PdfName.Std.FitR, page)
		{
			m_Array.Set(2, new PdfNumber(bounds.Left));
			m_Array.Set(3, new PdfNumber(bounds.Bottom));
			m_Array.Set(4, new PdfNumber(bounds.Right));
			m_Array.Set(5, new PdfNumber(bounds.Top));
		}

		private protected override Destination CreateEmptyCopy(MergeDocumentsData data)
		{
			return new DestinationFitR(null);
		}
		private protected override void ApplyPendingFixups()
		{
			ConvertStoredFloat(3);
			ConvertStoredFloat(5);
		}

		/// <summary>
		/// Missing slots count as 0. Slots 2 and 4 are read raw and slots 3 and 5 through the
		/// top-left view, then RectFromLTRB combines the four values.
		/// </summary>
		public RectangleF Bounds
		{
			get {
				var left = GetRawFloat(2).GetValueOrDefault(); var bottom = GetDisplayFloat(3).GetValueOrDefault();
				var right = GetRawFloat(4).GetValueOrDefault(); var top = GetDisplayFloat(5).GetValueOrDefault();
				return BitFlags.RectFromLTRB(left, bottom, right, top);
			}
		}
		/// <summary>
		/// Reads the same slots as Bounds, but with the Y values in PDF space.
		/// </summary>
		public RectangleF PdfBounds
		{
			get {
				var left = GetRawFloat(2).GetValueOrDefault(); var bottom = GetPdfFloat(3).GetValueOrDefault();
				var right = GetRawFloat(4).GetValueOrDefault(); var top = GetPdfFloat(5).GetValueOrDefault();
				return BitFlags.RectFromLTRB(left, bottom, right, top);
			}
		}
		#endregion
	}

	/// <summary>
	/// Two items, page and /FitB, with no parameters to convert.
	/// </summary>
	internal class DestinationFitB : Destination
	{
		internal DestinationFitB(IPdfArray a) : base(a) { }
		public DestinationFitB(int pageIndex)
			: base(2, PdfName.Std.FitB, pageIndex)
		{
		}

		public DestinationFitB(Page page)
			: base(2, PdfName.Std.FitB, page)
		{
		}

		private protected override Destination CreateEmptyCopy(MergeDocumentsData data)
		{
			return new DestinationFitB((IPdfArray)null);
		}
	}

	/// <summary>
	/// Three items: page, /FitBH, top. Top is vertical and is converted like FitH.
	/// </summary>
	internal class DestinationFitBH : Destination
	{
		internal DestinationFitBH(IPdfArray a) : base(a) { }

		public DestinationFitBH(int pageIndex, float? pdfTop)
			:base(3, PdfName.Std.FitBH, pageIndex)
		{
			m_Array.Set(2, PdfNumber.Create(pdfTop));
		}

		public DestinationFitBH(Page page, float? top)
			: base(3, PdfName.Std.FitBH, page)
		{
			m_Array.Set(2, PdfNumber.Create(top));
		}

		private protected override Destination CreateEmptyCopy(MergeDocumentsData data)
		{
			return new DestinationFitBH(null);
		}

		private protected override void ApplyPendingFixups()
		{
			ConvertStoredFloat(2);
		}

		public float? Top { get { return GetDisplayFloat(2);} }

		public float? PdfTop { get { return GetPdfFloat(2); } }
	}

	/// <summary>
	/// Three items: page, /FitBV, left. FromPdfArray also uses this type for untyped arrays of
	/// three or four items.
	/// </summary>
	internal class DestinationFitBV : Destination
	{
		internal DestinationFitBV(IPdfArray a) : base(a) { }

		#region Top-left coordinates
		public DestinationFitBV(int pageIndex, float? left)
			: base(3, PdfName.Std.FitBV, pageIndex)
		{
			m_Array.Set(2, PdfNumber.Create(left));
		}

		public DestinationFitBV(Page page, float? left)
			: base(3, PdfName.Std.FitBV, page)
		{
			m_Array.Set(2, PdfNumber.Create(left));
		}

		private protected override Destination CreateEmptyCopy(MergeDocumentsData data)
		{
			return new DestinationFitBV(null);
		}
		#endregion

		public float? Left
		{
			get { return GetRawFloat(2); }
		}
	}

	/// <summary>
	/// Holds any array that FromPdfArray cannot classify, with only the base members and no typed
	/// accessors.
	/// </summary>
	internal class DestinationUnknown : Destination
	{
		internal DestinationUnknown(IPdfArray a) : base(a) { }

		private protected override Destination CreateEmptyCopy(MergeDocumentsData data)
		{
			return new DestinationUnknown(null);
		}
	}
}
