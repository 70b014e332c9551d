/*
 * Shared base for list-style controls whose selection is a one-based index over their items. Items
 * come from one of two sources: a worksheet range, read from its first column and cached as
 * read-only, or an editable collection backed by control state. The index lives in
 * ControlState.Flags and is mirrored in ClientInfo.Row. When the value type is Text it is also
 * synchronized with a linked cell in both directions.
 */
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.Forms;
using GrapeCity.Documents.Excel.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GrapeCity.Documents.Excel.Forms
{
    internal abstract class SelectorControlBase<TControl, TInterface, TItem> : TypedFormControl<TControl, TInterface>, ISelector<TItem>, ISelector, IControl, ICellLinkControl<int>, ICellLinkControl
        where TControl : TypedFormControl<TControl, TInterface>, TInterface, new()
        where TInterface : IControl<TInterface>
        where TItem : SelectorItem, new()
    {
        #region ItemsSourceRangeAddress internals

        /// <summary>
        /// State-backed items, built on first use when no source range is set.
        /// </summary>
        private SelectorItemCollection<TItem> itemCollection;
        /// <summary>
        /// Items read from the source range; dropped whenever the range changes.
        /// </summary>
        private System.Collections.ObjectModel.ReadOnlyCollection<TItem> sourceItems;

        /// <summary>
        /// The address text in ControlState.AltText is resolved again on every read.
        /// </summary>
        public IRange ItemsSourceRange
        {
            get
            {
                return FormCellLinkHelper.ResolveRangeReference(Context.ControlState.AltText, Collection);
            }
            // Stores an absolute A1 address with sheet name in AltText and ClientInfo.Suffix, or
            // clears both for null. Either way the caches are dropped and the selection reset.
            // SelectedIndex -1 stores index 0, and writes 0 to a Text-mode linked cell. The
            // multi-selection lists are also emptied.
            set
            {
                if (value == null)
                {
                    Context.ControlState.AltText = null;
                    Context.VmlShape.ClientInfo.Suffix = null;
                }
                else
                {
                    string txtFmla_A1 = ((CellRange)value).GetAddressWithSheet(true, true, ReferenceStyle.A1, null, Collection.Worksheet);
                    Context.ControlState.AltText = txtFmla_A1;
                    Context.VmlShape.ClientInfo.Suffix = txtFmla_A1;
                }
                itemCollection = null;
                sourceItems = null;
                SelectedIndex = -1;
                Context.ControlState.SelectedIndices.Clear();
                Context.VmlShape.ClientInfo.Indexes.Clear();
            }
        }

        /// <summary>
        /// Reads the items source from Text05. An unresolvable reference is recorded as an import
        /// error.
        /// </summary>
        public void ImportDefaults(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text05;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var range = FormCellLinkHelper.ResolveRangeReference(text, Collection);
            if (range == null)
            {
                context.AddImportError("ItemsSourceRange", "Value is not address of range");
                return;
            }
            ItemsSourceRange = range;
        }

        #endregion

        /// <summary>
        /// One-based index, where 0 means no selection. The setter accepts 0 through Items.Count
        /// and throws ArgumentOutOfRangeException otherwise.
        /// </summary>
        public virtual int StoredIndex
        {
            get
            {
                return Context.ControlState.Flags.GetValueOrDefault();
            }
            set
            {
                if (value < 0 || value > Items.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                int index = value;
                this.SetStoredIndex(index);
            }
        }

        /// <summary>
        /// Writes both stores without bounds checking; import uses it directly.
        /// </summary>
        private void SetStoredIndex(int index)
        {
            Context.ControlState.Flags = index;
            Context.VmlShape.ClientInfo.Row = index;
        }

        /// <summary>
        /// Zero-based view of Value: StoredIndex 3 gives SelectedIndex 2, and -1 means none.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                return Value - 1;
            }
            set
            {
                Value = value + 1;
            }
        }

        /// <summary>
        /// A source range takes precedence. The first call builds items from it, and later calls
        /// refresh their text in place on the same item objects. Without a range, a collection over
        /// control state is created once and reused.
        /// </summary>
        public IList<TItem> Items
        {
            get
            {
                IRange itemsSource = ItemsSourceRange;
                if (itemsSource != null)
                {
                    if (sourceItems == null)
                    {
                        sourceItems = new ReadOnlyCollection<TItem>(this.CreateItems(itemsSource));
                    }
                    else
                    {
                        this.UpdateItemNames(itemsSource, sourceItems);
                    }
                    return sourceItems;
                }
                if (itemCollection == null)
                {
                    itemCollection = new SelectorItemCollection<TItem>(Context.ControlState, Context.VmlShape.ClientInfo);
                }
                return itemCollection;
            }
        }

        /// <summary>
        /// Copies each row's first-cell text into the cached item at the same position. Multi-area
        /// ranges throw ArgumentException.
        /// </summary>
        private void UpdateItemNames(IRange range, System.Collections.ObjectModel.ReadOnlyCollection<TItem> items)
        {
            if (range.Areas.Count > 1)
            {
                throw new System.ArgumentException(ResourceStrings.ExceptionBindingFailurePrefix2 + @"Range.Areas.Count > 1");
            }
            for (int i = 0; i < range.RowCount; i++)
            {
                string name = range[i, 0].Text;
                var item = items[i];
                item.SetValueSilently(name);
            }
        }

        /// <summary>
        /// Builds one read-only item per row from the first column's text. Multi-area ranges throw
        /// ArgumentException.
        /// </summary>
        private IList<TItem> CreateItems(IRange range)
        {
            if (range.Areas.Count > 1)
            {
                throw new ArgumentException(ResourceStrings.ExceptionBindingFailurePrefix2 + @"Range.Areas.Count > 1");
            }
            var result = new List<TItem>();
            for (int i = 0; i < range.RowCount; i++)
            {
                string name = range[i, 0].Text;
                result.Add(new TItem() { Value = name, IsReadOnly = true });
            }
            return result;
        }

        /// <summary>
        /// I.e. get the <see cref="Value"/>-th item.
        /// </summary>
        public TItem SelectedItem
        {
            // Returns default when nothing is selected, otherwise the item at the zero-based
            // index.
            get
            {
                int index = this.SelectedIndex;
                if (index < 0)
                {
                    return default(TItem);
                }
                return Items[index];
            }
            // Null clears the selection. An item that Items.IndexOf cannot find throws
            // ArgumentException.
            set
            {
                if (value == null)
                {
                    SelectedIndex = -1;
                    return;
                }
                int index = Items.IndexOf(value);
                if (index < 0)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionSelectedItemNotFound2);
                }
                SelectedIndex = index;
            }
        }

        public bool Display3DShading
        {
            get
            {
                return FormCellLinkHelper.IsShadingDisabled(Context);
            }
            set
            {
                FormCellLinkHelper.SetSelectionState(Context, value, true);
            }
        }

        /// <summary>
        /// Reads shading from Text18. An absent value or 0 sets Display3DShading true, and other
        /// integers set it false. A non-integer is recorded as a type error.
        /// </summary>
        public void ImportVisible(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text18;
            if (string.IsNullOrEmpty(text))
            {
                Display3DShading = true;
                return;
            }
            if (!int.TryParse(text, out int parsed))
            {
                context.AddTypeError("Display3DShading", "Int32");
                return;
            }
            Display3DShading = parsed == 0;
        }

        public IRange LinkedCell
        {
            get
            {
                return FormCellLinkHelper.GetLinkedRange(Context, Collection);
            }
            set
            {
                FormCellLinkHelper.SetLinkedRange(Context, value, Collection.Worksheet);
            }
        }

        /// <summary>
        /// Reads the linked cell reference from Text04 and records an error if it cannot be
        /// resolved.
        /// </summary>
        public void ImportName(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text04;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var range = FormCellLinkHelper.ResolveRangeReference(text, Collection);
            if (range == null)
            {
                context.AddImportError("LinkedCell", "Range reference has unrecognizable format.");
                return;
            }
            LinkedCell = range;
        }

        /// <summary>
        /// Only in Text mode is the linked cell consulted. A finite number is clamped to 0 through
        /// Items.Count, truncated and stored. With 5 items, a cell holding 7.6 gives 5, -2 gives 0,
        /// and 2.9 gives 2. Otherwise the stored index is returned unchanged.
        /// </summary>
        public int Value
        {
            get
            {
                if ((int)Context.ControlState.ShapeFrame == (int)ControlValuesType.Text)
                {
                    double cellValue = FormCellLinkHelper.GetLinkedNumber(Context, Collection);
                    if (!double.IsNaN(cellValue) && !double.IsInfinity(cellValue))
                    {
                        if (cellValue < 0)
                        {
                            cellValue = 0;
                        }
                        if (cellValue > Items.Count)
                        {
                            cellValue = Items.Count;
                        }
                        StoredIndex = (int)cellValue;
                    }
                }
                return StoredIndex;
            }
            // StoredIndex validates first, so an out-of-range value throws before the linked cell
            // is touched.
            set
            {
                StoredIndex = value;
                if ((int)Context.ControlState.ShapeFrame == (int)ControlValuesType.Text)
                {
                    var linked_cell_range = FormCellLinkHelper.GetLinkedSingleCell(Context, Collection);
                    if (linked_cell_range != null)
                    {
                        linked_cell_range.Value = value;
                    }
                }
            }
        }

        public override void ImportProperties(ControlImportContext context)
        {
            base.ImportProperties(context);
            this.ImportDefaults(context);
            this.LoadExtraProperties(context);
            this.LoadSelectedIndex(context);  // Setting value property after setting ItemsSourceRangeAddress.
            ImportVisible(context);
            ImportName(context);
        }

        /// <summary>
        /// Hook for derived controls, run after the items source and before the selected index.
        /// </summary>
        public virtual void LoadExtraProperties(ControlImportContext context)
        {
        }

        /// <summary>
        /// Reads the one-based index from Text09 and stores it through SetStoredIndex, so values
        /// above Items.Count are not rejected here. Negative values are recorded as errors.
        /// </summary>
        public virtual void LoadSelectedIndex(ControlImportContext context)
        {
            string text = context.Properties.Layout?.Text09;
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            if (!int.TryParse(text, out int parsed))
            {
                context.AddTypeError("SelectedIndex", "Int32");
                return;
            }
            if (parsed < 0)
            {
                context.AddImportError("SelectedIndex", "The value is too small. Check Option Base or integer overflow settings.");
                return;
            }
            this.SetStoredIndex(parsed);
        }
    }
}
