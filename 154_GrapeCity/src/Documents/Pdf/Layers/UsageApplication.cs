/*
 * Wraps one PDF usage-application dictionary (an event name, its optional content groups and a
 * list of category names) and a collection of such dictionaries that can be searched by category.
 * Category comparison goes through HasSameCategories, which the Category setter and the list's
 * IndexByCategory both use. As a result, two category arrays with the same names in a different
 * order count as equal. FindByCategory builds on IndexByCategory and turns its -1 into null.
 */
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GrapeCity.Documents.Pdf.Layers
{
	public class UsageApplication: PdfDictWrapper
	{
		private readonly EldeRaDocument m_Doc;
		internal UsageApplication(EldeRaDocument doc, IPdfDict dict): base(dict)
		{
			this.m_Doc = doc;
		}
		public UsageApplication() : this(null, new PdfDict())
		{
		}
		internal static UsageApplication Create(EldeRaDocument doc, IPdfDict dict)
		{
			return new UsageApplication(doc, dict);
		}
		private protected override PdfWrapperBase CreateForMerge(MergeDocumentsData mergeData)
		{
			return new UsageApplication(null, null);
		}
		/// <summary>
		/// Compares as sets, ignoring order and repeats: null and empty count as the same,
		/// ["A","B"] matches ["B","A"], and ["View"] matches ["View","View"]. Both directions are
		/// checked, so ["A"] versus ["A","B"] fails in the second loop.
		/// </summary>
		internal static bool HasSameCategories(string[]? first, string[]? second)
		{
			int lenA = first == null ? 0 : first.Length;
			int lenB = second == null ? 0 : second.Length;
			// Exactly one side empty means they differ.
			if ( (lenA == 0) ^ (lenB == 0) )
				return false;
			// Here both are empty or both are non-empty, so checking one covers both.
			if (lenA == 0)
				return true;
			foreach (string s in first)
			{
				if (!second.Contains(s))
					return false;
			}
			foreach (string s in second)
			{
				if (!first.Contains(s))
					return false;
			}
			return true;
		}
		public string? Event
		{
			get => this.GetName(PdfName.Std.Event);
			set 
			{
				if (Event == value)
					return;
				this.SetNameNotEmpty(PdfName.Std.Event, value);
			}
		}
		/// <summary>
		/// Loads on every access, with the create flag set to true.
		/// </summary>
		public OptionalContentGroupList Groups => OptionalContentGroupList.Load(m_Doc, m_PdfObject, PdfName.Std.OCGs, true);
		public string[]? Category
		{
			get => this.GetNameArrayStr(PdfName.Std.Category, true);
			set
			{
				// Skips the write when the new array holds the same names, even in a different
				// order.
				if (HasSameCategories(Category, value))
					return;
				this.SetNameArray(PdfName.Std.Category, value);
			}
		}
	}

	public class UsageApplicationList: PdfCollection<UsageApplication>
	{
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static UsageApplicationList LoadFromObject(EldeRaDocument doc, IPdfObject pdfObject, bool createIfMissing)
		{
			return CreateCollection<UsageApplicationList, UsageApplication, IPdfDict>(doc, pdfObject, createIfMissing, false,
				UsageApplication.Create);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		internal static UsageApplicationList LoadFromDict(EldeRaDocument doc, IPdfDict dict, PdfName name, bool createIfMissing)
		{
			// Hands LoadFromObject to GetOrCreateCollection to build the list from the entry under
			// the given name.
			return GetOrCreateCollection<UsageApplicationList>(doc, dict, name, createIfMissing, LoadFromObject);
		}
		private protected override PdfCollection<UsageApplication> CreateEmpty(MergeDocumentsData mergeData)
		{
			return new UsageApplicationList();
		}

		/// <summary>
		/// Returns the first index whose Category is set-equal to the argument, or -1; calling with
		/// no arguments matches an item with no categories.
		/// </summary>
		public int IndexByCategory(params string[]? category)
		{
			var li = this;

			for (int i = 0; i < Count; i++)
			{
				var item = li[i];
				if (UsageApplication.HasSameCategories(item.Category, category))
					return i;
			}

			return -1;
		}
		
		/// <summary>
		/// Returns null where IndexByCategory would return -1.
		/// </summary>
		public UsageApplication? FindByCategory(params string[]? category)
		{
			int i = IndexByCategory(category);
			if (i >= 0)
				return this[i];
			return null;
		}
	}
}
