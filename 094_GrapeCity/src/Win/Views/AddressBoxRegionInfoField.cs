namespace GrapeCity.Win.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
    using Ime = GrapeCity.Framework.Spread.InputMan.CellType.Input.Ime;
    using GrapeCity.Win.Spread.InputMan.CellType;
    using GrapeCity.Win.Text;

    /// <summary>
    /// The choice-list field of the address box that holds one level of the address (prefecture, city, town, area): its
    /// items are the region names of the level, kept by an <see cref="AddressBoxRegionInfoSegment"/>, which filters them
    /// by the reading typed and can be made read-only.
    /// </summary>
    internal class AddressBoxRegionInfoField : MaskEnumerationField
    {
        public AddressBoxRegionInfoField()
        {
        }

        protected override EnumSegment CreateSegment(string[] items)
        {
            return new AddressBoxRegionInfoSegment(items);
        }

        internal AddressBoxRegionInfoSegment RegionInfoSegment
        {
            get { return (AddressBoxRegionInfoSegment)Segment; }
        }

        /// <summary>Whether the region can't be typed or chosen, only shown.</summary>
        public bool ReadOnly
        {
            get { return RegionInfoSegment.ReadOnly; }
            set
            {
                if (RegionInfoSegment.ReadOnly == value)
                    return;
                RegionInfoSegment.ReadOnly = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ReadOnly"));
            }
        }

        /// <summary>The region of the chosen item (or, read-only, of the text shown); null when there is none.</summary>
        internal RegionInfo SelectedRegionInfo
        {
            get { return RegionInfoSegment.SelectedRegionInfo; }
        }

        /// <summary>Raised for "Items", "SelectedIndex", "ReadOnly" and "Visible" (and what the base fields report).</summary>
        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        protected override void OnPropertyChanged(PropertyChangedEventArgs args)
        {
            base.OnPropertyChanged(args);
            PropertyChanged?.Invoke(this, args);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            OnPropertyChanged(new PropertyChangedEventArgs("Visible"));
        }

        private int _lastSelectedIndex = -1;

        protected override void OnOwnerAttach()
        {
            base.OnOwnerAttach();
            if (Owner != null)
                Owner.TextChanged += Owner_TextChanged;
        }

        protected override void OnOwnerDetach()
        {
            if (Owner != null)
                Owner.TextChanged -= Owner_TextChanged;
            base.OnOwnerDetach();
        }

        // The segment raises nothing itself: a change of its chosen item shows as a change of the editor's text.
        private void Owner_TextChanged(object sender, EventArgs e)
        {
            int index = RegionInfoSegment.SelectedIndex;
            if (index == _lastSelectedIndex)
                return;
            _lastSelectedIndex = index;
            OnPropertyChanged(new PropertyChangedEventArgs("SelectedIndex"));
        }

        /// <summary>
        /// Puts the regions' names in as the items (none for null). With <paramref name="occurValueChanged"/> the change
        /// goes through the editor (the text re-entered into the new items, "Items" raised); without, only the segment's
        /// items change.
        /// </summary>
        internal void UpdateItems(List<RegionInfo> regionInfos, bool occurValueChanged = true)
        {
            List<RegionInfo> regions = regionInfos ?? new List<RegionInfo>();
            string[] names = new string[regions.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = regions[i].Name;
            RegionInfoSegment.RegionInfoList = regions;
            if (occurValueChanged)
                SetItemsCore(names);
            else
                RegionInfoSegment.Items = names;
        }

        // The drop-down shows only the items the reading filter left, its indexes mapped onto the items'.
        protected override string[] InternalDropDownItems
        {
            get { return RegionInfoSegment.IsAutoFilterted ? RegionInfoSegment.GetVisibleItems() : base.InternalDropDownItems; }
        }

        protected override int InternalDropDownSelectedIndex
        {
            get { return RegionInfoSegment.ItemIndexToVisibleIndex(base.InternalDropDownSelectedIndex); }
            set { base.InternalDropDownSelectedIndex = RegionInfoSegment.VisibleIndexToItemIndex(value); }
        }

        private Ime Ime
        {
            get
            {
                WindowsImeDevice device = Owner != null && Owner.Container != null ? Owner.Container.Ime as WindowsImeDevice : null;
                return device != null ? device.Ime : null;
            }
        }

        /// <summary>Shows all items again.</summary>
        internal void ClearFiltering()
        {
            RegionInfoSegment.FilterByCompositeReading(0, null);
            RefreshDropDown();
        }

        /// <summary>Filters the items by the reading being composed in the IME, after the text before the caret.</summary>
        internal void OnCompositionChanged()
        {
            Ime ime = Ime;
            if (ime == null || Owner.Segments.SelectionEnd.SegmentIndex != SegmentIndex)
                return;
            RegionInfoSegment.FilterByCompositeReading(Owner.Segments.SelectionEnd.Offset, ime.CompositionWindow.ReadingString);
            RefreshDropDown();
        }

        /// <summary>The reading is typed: the items it left are offered in the drop-down; when it left none, all come back.</summary>
        internal void OnCompositionEnd()
        {
            if (!RegionInfoSegment.IsAutoFilterted)
                return;
            if (!RegionInfoSegment.HasVisibleItems)
            {
                ClearFiltering();
                return;
            }
            if (Owner != null)
                Owner.FieldDropDownAssistant.Show(this);
        }

        /// <summary>
        /// A key the keyboard hook caught while the editor has the focus: while the IME composes, the keys don't reach the
        /// editor, so the navigation keys are passed to the open (filtered) drop-down here.
        /// </summary>
        internal void OnHookedKeyDown(KeyEventArgs e)
        {
            Ime ime = Ime;
            if (ime == null || !ime.IsEditing || Owner == null)
                return;
            FieldDropDownAssistant assistant = Owner.FieldDropDownAssistant;
            if (!assistant.DroppedDown || assistant.CurrentDropDownField != this)
                return;
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                    assistant.NotifyNavigateKey(e);
                    break;
            }
        }

        // An open list of this field is filled again with what the filter leaves (closed when nothing is left).
        private void RefreshDropDown()
        {
            if (Owner == null)
                return;
            FieldDropDownAssistant assistant = Owner.FieldDropDownAssistant;
            if (!assistant.DroppedDown || assistant.CurrentDropDownField != this)
                return;
            assistant.Hide();
            if (RegionInfoSegment.HasVisibleItems)
                assistant.Show(this);
        }
    }
}
