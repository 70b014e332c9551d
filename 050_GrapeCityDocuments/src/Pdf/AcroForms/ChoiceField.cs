using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Core;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	public abstract class ChoiceField : Field
    {
        //Edit, indicating whether the combo box shall include an editable text box as well as a drop list;
        //Sort, indicating whether the field’s options shall be sorted alphabetically.
        //MultiSelect, indicating if more than one option may be selected simultaneously in choice boxes
        //DoNotSpellCheck, indicating if the spell checker should be bypassed
        //CommitOnSelChange, indicating that the field's value shall be set immediately when selected.

        #region fields

        internal const float DefaultFontSize = 9;

        #endregion

        #region object model

        internal ChoiceField(IPdfDict pdfFieldDict)
            : base(pdfFieldDict)
        {

        }

        public ChoiceField()
        {
            fieldType = FieldType.Ch;
        }

        #endregion

        #region Items

        /// <summary>
        /// Null until Items is first read; CopyFrom and SaveToPdf test this field directly so that
        /// checking it doesn't force the list to be built.
        /// </summary>
        private ObservableCollectionEx<ChoiceFieldItem> _items;

        private protected override void CopyFrom(PdfWrapperBase srcFormField, MergeDocumentsData docsMergeObj)
        {
            base.CopyFrom(srcFormField, docsMergeObj);

            if (srcFormField is ChoiceField src)
            {
                // A source that never built its list leaves the copy unbuilt too, so the copy
                // builds its own list from its dictionary's Opt on first access.
                if (src._items == null)
                    _items = null;
                else
                {
                    // Items creates _items on first access, so the target list exists before the
                    // copy runs.
                    Items.Clear();
                    foreach (var e in src._items)
                    {
                        Items.Add(e.Clone());
                    }
                }
            }
        }
        internal override void SaveToPdf()
        {
            base.SaveToPdf();

            // Options are rewritten when either the dictionary or the item list changed; && binds
            // tighter than ||, so a null list is only tested when the dictionary is unchanged.
            if (m_PdfObject.Changed || _items != null && _items.Changed)
                PrepareOptions();
        }
        private void PrepareOptions()
        {
            var items = Items;
            if (items.Count > 0)
            {
                if (items.Changed)
                {
                    // If any item has a non-empty Value, every item is written as a [value text]
                    // pair; otherwise each is a plain text string. E.g. Red with value R plus Blue
                    // without one gives two pairs, while Red and Blue with no values give [(Red)
                    // (Blue)].
                    var hasValues = items.FirstOrDefault(i => !string.IsNullOrEmpty(i.Value)) != null;
                    var arr = new PdfArray(items.Count);
                    if (hasValues)
                    {
                        foreach (var e in items)
                        {
                            arr.Add(new PdfArray(new IPdfObject[] { PdfString.FromString(e.Value), PdfString.FromString(e.Text) }));
                        }
                    }
                    else
                    {
                        foreach (var e in items)
                        {
                            arr.Add(new PdfString(e.Text));
                        }
                    }
                    m_PdfObject.Set(PdfName.Std.Opt, arr);      //Annex T.1
                }

                // I (Optional; PDF 1.4; indirect; sorted array of integers; applicable only if the V key is an array)
                // The sort order shall match that of the V key. Each integer shall be the (0-based) index of the corresponding (same element order) 
                // string within the Opt key.This property allows export plug-ins to indicate which options are selected, 
                // if the DisplayValue option is selected.
                int[] I = null;
                if (GetFlag(FieldFlags.MultiSelect))
                {
                    if (PdfValue is IPdfArray arr)
                    {
                        I = Utils.GetSelectedIndices(this, arr);
                        if (I != null && I.Length == 0)
                            I = null;
                    }
                }
                m_PdfObject.SetIntArray(PdfName.Std.I, I);
            }
            else
            {
                m_PdfObject.Remove(PdfName.Std.Opt);
                m_PdfObject.Remove(PdfName.Std.I);
            }
        }

        /// <summary>
        /// A plain string entry becomes an item with Text only; a two-element string array becomes
        /// Value then Text.
        /// </summary>
        private ObservableCollectionEx<ChoiceFieldItem> createItems()
        {
            ObservableCollectionEx<ChoiceFieldItem> res = new ObservableCollectionEx<ChoiceFieldItem>();

            if (m_PdfObject.TryGet(PdfName.Std.Opt, out IPdfArray opt))
            {
                int cnt = opt.Count();
                if (cnt > 0)
                {
                    res.BeginUpdate();
                    for (int i = 0; i < cnt; i++)
                    {
                        ChoiceFieldItem fi = new ChoiceFieldItem();
                        if (opt.TryGet(i, out IPdfString text, false))
                            fi.Text = text.AsString();
                        else if (opt.TryGetArray(i, out IPdfString[] arr, false) && arr.Length == 2)
                        {
                            fi.Value = arr[0].AsString();
                            fi.Text = arr[1].AsString();
                        }
                        res.Add(fi);
                    }
                    res.EndUpdate();
                }
            }
            // The handler is attached after filling, so loading from Opt does not mark the
            // dictionary changed; only later edits do.
            res.CollectionChanged += Items_CollectionChanged;
            return res;
        }

        private void Items_CollectionChanged(object sender, EventArgs e)
        {
            m_PdfObject.Changed = true;
            InvalidateAppearance();
        }

        #endregion

        #region Value

        internal override IPdfObject GetDefaultPdfValue() => PdfString.Empty;

        /// <summary>
        /// One value becomes a single string; any other count, zero included, becomes a string
        /// array. Always reports success.
        /// </summary>
        internal override bool TryMakeValue(IList<string> values, out IPdfObject pdfValue)
        {
            if (values.Count == 1)
            {
                pdfValue = PdfString.FromString(values[0]);
            }
            else
            {
                pdfValue = PdfArray.CreateStringsArray(values, true);
            }

            return true;
        }

        /// <summary>
        /// Strings and arrays pass through; an index or index array is replaced by the items'
        /// GetExportValue strings. Null or any other type gives null.
        /// </summary>
        private protected override IPdfObject ConvertToPdfValue(object value)
        {
            if (value == null)
                return null;

            // string
            if (value is IPdfString pdfStr)
                return pdfStr;
            if (value is IPdfArray arr)
                return arr;

            // item index
            if (value is int index)
            {
                var items = Items;
                // An out-of-range index gives null instead of throwing, e.g. index 3 with three
                // items.
                if (index >= 0 && index < items.Count)
                    return PdfString.FromString(items[index].GetExportValue());
                return null;
            }

            // Out-of-range indices are skipped: {0, 5} over three items gives an array with only
            // the first item's export value.
            if(value is int[] arr1)
            {
                var items = Items;
                PdfArray pdfArr = new PdfArray();
                foreach (var ind in arr1)
                {
                    if (ind >= 0 && ind < items.Count)
                        pdfArr.Add(PdfString.FromString(items[ind].GetExportValue()));
                }
                return pdfArr;
            }

            if (value is string s)
                return PdfString.FromString(s);

            return null;
        }

        /// <summary>
        /// A string matching an item becomes its index and an unmatched string is returned as is;
        /// an array becomes indices from GetSelectedIndices.
        /// </summary>
        private protected override object ConvertFromPdfValue(IPdfObject pdfValue)
        {
            if (pdfValue == null)
                return null;

            // string value
            if (pdfValue is IPdfString pdfStr)
            {
                int index = Utils.GetItemIndex(this, pdfStr.AsString());
                if (index == -1)
                    return pdfStr.AsString();
                return index;
            }

            if (pdfValue is IPdfArray pdfArr)
            {
                return Utils.GetSelectedIndices(this, pdfArr);
            }
            return null;
        }

        /// <summary>
        /// A string is looked up among the items, an int is returned without a range check, an
        /// index array gives its first element, and an empty array or any other value gives -1.
        /// </summary>
        internal int GetIndexOf(object value)
        {
            if (value is string str)
                return Utils.GetItemIndex(this, str);
            if (value is int i)
                return i;
            if(value is int[] arr)
            {
                if (arr.Length == 0)
                    return -1;
                return arr[0];
            }
            return -1;
        }
        internal static int[] ToIndexArray(object value)
        {
            if(value is int i)
            {
                return new int[] { i };
            }
            return value as int[];
        }
        #endregion

        #region public

        /// <summary>
        /// A field with no widgets gets a new solid-bordered one added on read, so the getter never
        /// returns null but can change Widgets.
        /// </summary>
        public WidgetAnnotation Widget
        {
            get
            {
                if (Widgets.Count <= 0)
                {
                    var w = new WidgetAnnotation();
                    w.Border.Style = BorderStyle.Solid;
                    Widgets.Add(w);
                }

                return Widgets[0];
            }
        }

        public ObservableCollectionEx<ChoiceFieldItem> Items
        {
            get
            {
                if (_items == null)
                    _items = createItems();
                return _items;
            }
        }

        /// <summary>
        /// For a multi-selection the getter gives only the first selected index; an unmatched
        /// string value gives -1.
        /// </summary>
        public int SelectedIndex
        {
            get => GetIndexOf(GetValueCore());
            set => SetValueCore(value);
        }

        public int DefaultSelectedIndex
        {
            get => GetIndexOf(GetDefaultValueCore());
            set => SetDefaultValueCore(value);
        }

        internal static readonly Font DefaultFont = FontDefaults.CourierStandard;

        #endregion

        #region flags
        public bool Sort
        {
            get => GetFlag(FieldFlags.Sort);
            set => SetFlag(FieldFlags.Sort, value);
        }

        public bool SpellCheck
        {
            get => !GetFlag(FieldFlags.DoNotSpellCheck);
            set => SetFlag(FieldFlags.DoNotSpellCheck, !value);
        }

        public bool CommitOnSelChange
        {
            get => GetFlag(FieldFlags.CommitOnSelChange);
            set => SetFlag(FieldFlags.CommitOnSelChange, value);
        }
        #endregion
    }
}
