/*
 * Keeps a font's list of alternate names and rejects any set, add or insert that is attempted
 * while the document is read-only, or whose name is blank, contains a comma or is already in the
 * list; the copy constructor passes an identity selector, so each name carries over as the same
 * string.
 */
using System;
using GrapeCity.Documents.Word;

namespace GrapeCity.Documents.Core
{
	/// <summary>
	/// フォントの代替名のリストを表します。
	/// </summary>
	internal class AlternateNameCollection : FixedList<string>
	{
		internal AlternateNameCollection(DocumentBase document)
			: base(document)
		{
		}

		internal AlternateNameCollection(DocumentBase document, AlternateNameCollection source)
			: base(document, source, name => name)
		{
		}

		public override string this[int index]
		{
			get => base[index];
			set
			{
				ValidateItem(value);
				base[index] = value;
			}
		}

		public override void Add(string item)
		{
			ValidateItem(item);
			base.Add(item);
		}

		public override void Insert(int index, string item)
		{
			ValidateItem(item);
			base.Insert(index, item);
		}

		/// <summary>
		/// The checks run in this order, so a read-only list throws InReadingModeException even for
		/// a name that would also fail the later checks.
		/// </summary>
		void ValidateItem(string item)
		{
			if (IsReadOnly)
				throw new InReadingModeException();

			if (string.IsNullOrWhiteSpace(item))
				throw new ArgumentException(string.Format(LocalizedMessages.Message043, "item"));

			if (item.Contains(","))
				throw new ArgumentException(string.Format(LocalizedMessages.Message118, "','"));

			// The setter runs this check as well, so assigning a name back to the index that
			// already holds it throws, because Contains finds the existing entry.
			if (Contains(item))
				throw new ArgumentException(string.Format(LocalizedMessages.Message119, item));
		}
	}
}
