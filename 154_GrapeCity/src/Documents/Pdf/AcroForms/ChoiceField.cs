using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	internal abstract class ChoiceField : Field
	{
		#region object model

		internal static readonly Font DefaultFont = AppearanceRendererBase.StandardFont;
		internal const float DefaultFontSize = 9;

		private ObservableCollectionEx<ChoiceFieldItem> m_Items;

		/// <summary>
		/// Wraps an existing field dictionary; its options are not read until Items is first used.
		/// </summary>
		internal ChoiceField(IPdfDict pdfObject) : base(pdfObject)
		{
		}

		public ChoiceField()
		{
			OwnFieldType = FieldType.Ch;
		}

        #region PdfMerge

        private protected override void CopyFromForMerge(PdfWrapperBase src, MergeDocumentsData mergeData)
        {
            base.CopyFromForMerge(src, mergeData);

            // Only another choice field carries an item list; for any other source the target's
            // items are left as they are.
            if (src is ChoiceField srcChoice)
            {
                // A source whose list was never loaded leaves the target with no list either, so
                // Items rebuilds it from the target's own dictionary on next access.
                if (srcChoice.m_Items == null)
                {
                    m_Items = null;
                }
                else
                {
                    // Items creates m_Items on first access, so the target list is loaded before
                    // the merge copy runs.
                    Items.Clear();
                    foreach (var item in srcChoice.m_Items)
					{
						// Each Add raises CollectionChanged, so the target ends up marked changed
						// and its widgets refreshed.
						Items.Add(item.Clone());
					}
                }
            }
        }
        #endregion PdfMerge

        internal override void SyncWidgetTree()
		{
			base.SyncWidgetTree();

			// Reading Items below loads the list from Opt if only the dictionary was flagged
			// changed.
			if (m_PdfObject.Changed || m_Items?.Changed == true)
			{
				var items = Items;
				if (items.Count > 0)
				{
					if (items.Changed)
					{
						// Pairs are written only if at least one item has a non-empty export
						// value; e.g. items Red and Green with export values r and g give [[r Red]
						// [g Green]], and with no export values they give [Red Green].
						bool exportValues = items.FirstOrDefault(i => !string.IsNullOrEmpty(i.Value)) != null;
						PdfArray pdfOpt = new PdfArray(items.Count);
						if (exportValues)
						{
							foreach (var item in items)
							{
								pdfOpt.Add(
									new PdfArray(
										PdfString.FromString(item.Value), PdfString.FromString(item.Text)));
							}
						}
						else
						{
							foreach (var item in items)
							{
								pdfOpt.Add(new PdfString(item.Text));
							}
						}
						// Opt is rebuilt only when the list itself changed; a change to the
						// dictionary alone keeps the existing Opt.
						m_PdfObject.Set(PdfName.Std.Opt, pdfOpt);
					}

					int[] pdfIndices = null;
					if (HasFlag(FieldFlags.MultiSelect))
					{
						if (PdfValue is IPdfArray pdfValue)
						{
							pdfIndices = FieldValueConverter.GetSelectedIndices(this, pdfValue);
							if (pdfIndices != null && pdfIndices.Length == 0)
							{
								pdfIndices = null;
							}
						}
					}

					m_PdfObject.SetIntArray(PdfName.Std.I, pdfIndices);
				}
				else
				{
					// An empty list leaves no options and no selection indices in the dictionary.
					m_PdfObject.Remove(PdfName.Std.Opt);
					m_PdfObject.Remove(PdfName.Std.I);
				}
			}
		}

		/// <summary>
		/// A string entry gives text only, and a two-element array gives export value then display
		/// text; any other entry still adds an empty item, so list positions match Opt positions.
		/// </summary>
		ObservableCollectionEx<ChoiceFieldItem> getItems()
		{
			var items = new ObservableCollectionEx<ChoiceFieldItem>();

			if (m_PdfObject.TryGet(PdfName.Std.Opt, out IPdfArray opt, true))
			{
				int count = opt.Count();
				if (count > 0)
				{
					items.BeginUpdate();

					for (int index = 0; index < count; index++)
					{
						ChoiceFieldItem item = new ChoiceFieldItem();

						if (opt.TryGet(index, out IPdfString optText, false))
						{
							item.Text = optText.AsString();
						}
						else if (opt.TryGetArray(index, out IPdfString[] optArray, false) && optArray.Length == 2)
						{
							item.Value = optArray[0].AsString();
							item.Text = optArray[1].AsString();
						}

						items.Add(item);
					}

					items.EndUpdate();
				}
			}

			// The handler is attached after loading, so filling the list here does not mark the
			// dictionary changed.
			items.CollectionChanged += Items_CollectionChanged;

			return items;
		}

		private void Items_CollectionChanged(object sender, System.EventArgs e)
		{
			m_PdfObject.Changed = true;
			RefreshWidgets();
		}

		internal override IPdfObject GetCustomObject()
		{
			return PdfString.Empty;
		}

		/// <summary>
		/// One export value is stored as a string, and any other count, zero included, as an array
		/// of strings; e.g. ["A"] gives (A) and ["A","B"] gives [(A) (B)]. It always reports
		/// success.
		/// </summary>
		internal override bool TryGetExportValue(IList<string> strings, out IPdfObject v)
		{
			if (strings.Count == 1)
			{
				v = PdfString.FromString(strings[0]);
			}
			else
			{
				v = PdfArray.CreateStringsArray(strings, true);
			}
			return true;
		}

		private protected override IPdfObject ConvertToPdf(object value)
		{
			if (value is null)
			{
				return null;
			}
			if (value is IPdfString pdfStr)
			{
				return pdfStr;
			}
			if (value is IPdfArray pdfArr)
			{
				return pdfArr;
			}
			// An index becomes that item's export value; an index outside 0..Count-1 yields null.
			if (value is int index)
			{
				var items = Items;
				if (index >= 0 && index < items.Count)
				{
					return PdfString.FromString(items[index].GetExportValue());
				}
				return null;
			}
			// Out-of-range indices are skipped, so {0, 5} on a three-item list gives a one-element
			// array.
			if (value is int[] indices)
			{
				var items = Items;
				var result = new PdfArray();
				foreach (var i in indices)
				{
					if (i >= 0 && i < items.Count)
					{
						result.Add(PdfString.FromString(items[i].GetExportValue()));
					}
				}
				return result;
			}
			if (value is string s)
			{
				return PdfString.FromString(s);
			}
			return null;
		}

		private protected override object ConvertFromPdf(IPdfObject pdfVal)
		{
			if (pdfVal is null)
			{
				return null;
			}
			// A string that matches an item comes back as its int index; one that matches none
			// comes back as the raw string.
			if (pdfVal is IPdfString pdfStr)
			{
				var i = FieldValueConverter.FindItemByPdfValue(this, pdfStr.AsString());
				if (i == -1)
				{
					return pdfStr.AsString();
				}
				return i;
			}
			if (pdfVal is IPdfArray pdfArr)
			{
				return FieldValueConverter.GetSelectedIndices(this, pdfArr);
			}
			return null;
		}

		/// <summary>
		/// Reduces a stored value to one index: a string is looked up among the items, an int is
		/// returned without a range check, an int[] gives its first element, and anything else
		/// gives -1.
		/// </summary>
		internal int ValueToIndex(object value)
		{
			if (value is string s)
			{
				return FieldValueConverter.FindItemByPdfValue(this, s);
			}
			if (value is int index)
			{
				return index;
			}
			if (value is int[] indices)
			{
				if (indices.Length > 0)
				{
					return indices[0];
				}

				return -1;
			}
			return -1;
		}

		/// <summary>
		/// Wraps a single index in a one-element array, passes an int[] through, and returns null
		/// for any other value.
		/// </summary>
		internal static int[] ToIndexArray(object value)
		{
			if (value is int index)
			{
				return new int[] { index };
			}
			return value as int[];
		}

		/// <summary>
		/// Reading this on a field with no widgets adds one with a solid border.
		/// </summary>
		public GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation Widget
		{
			get
			{
				int wc = Widgets.Count;
				if (wc <= 0)
				{
					var widget = new GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation();
					widget.Border.Style = Annotations.BorderStyle.Solid;
					Widgets.Add(widget);
				}
				return Widgets[0];
			}
		}

		public ObservableCollectionEx<ChoiceFieldItem> Items
		{
			get
			{
				if (m_Items == null)
				{
					m_Items = getItems();
				}
				return m_Items;
			}
		}

		public int SelectedIndex
		{
			get { return ValueToIndex(GetCustomValue()); }
			set { SetCustomValue(value); }
		}

		public int DefaultSelectedIndex
		{
			get { return ValueToIndex(GetCustomDefaultValue()); }
			set { SetCustomDefaultValue(value); }
		}

		public bool Sort
		{
			get { return HasFlag(FieldFlags.Sort); }
			set { SetFlag(FieldFlags.Sort, value); }
		}

		public bool SpellCheck
		{
			// Stored inverted: true here means the DoNotSpellCheck flag is clear.
			get { return !HasFlag(FieldFlags.DoNotSpellCheck); }
			set { SetFlag(FieldFlags.DoNotSpellCheck, !value); }
		}

		public bool CommitOnSelChange
		{
			get { return HasFlag(FieldFlags.CommitOnSelChange); }
			set { SetFlag(FieldFlags.CommitOnSelChange, value); }
		}

		#endregion
	}
}
