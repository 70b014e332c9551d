/*
 * Drives a masked address entry of nine fields: prefecture, city, town and area pickers, each
 * level after the first preceded by a separator field, then a block code. Choosing an entry at one
 * level queries the per-thread address provider for the next level's items and shows or hides that
 * level together with its separator. The zip code comes from the selected area or town and decides
 * whether the block code is shown. A thread-shared keyboard hook and, while focused, IME
 * composition events are forwarded to the active region field. Fields must keep their fixed index
 * order, since every field accessor casts by position.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Input;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows;
using static GrapeCity.Framework.Spread.InputMan.CellType.Input.Ime;
using GrapeCity.Framework.Resources;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using System.ComponentModel;
using System.Threading;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Core;
using GrapeCity.Win.Text;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    // 151's global KeyboardHook hid the input editors' one (its thread slot name is DataSlotName, as GcShortcut's).
    using KeyboardHook = GrapeCity.Win.Core.KeyboardHook;
    internal class AddressBoxEditor : MaskEditor
    {
        private string _prefectureFilter = string.Empty;
        /// <summary>
        /// One provider per thread, created on the first read of AddressProvider; all editors on
        /// the same thread share it.
        /// </summary>
        [ThreadStatic()]
        private static GcAddress _addressProvider = null;
        private string[] _prefectures = null;
        /// <summary>
        /// Cached reference to the thread's shared hook, filled by the KeyboardHook property and
        /// cleared in Dispose.
        /// </summary>
        private KeyboardHook _keyboardHook = null;
        private bool _autoFilter = false;
        public AddressBoxEditor()
        {
            Initialize();
        }

        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        void Initialize()
        {
            // Reading the KeyboardHook property here installs the thread's hook on first use.
            KeyboardHook.KeyDown += new KeyEventHandler(KeyboardHook_KeyDown);
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed by delegate equality, so a new delegate for the same method
            // detaches the one added in Initialize.
            KeyboardHook.KeyDown -= new KeyEventHandler(KeyboardHook_KeyDown);
            // The hook is shared by every editor on the thread, so it is uninstalled only when no
            // key-down or key-up targets remain.
            if (KeyboardHook.Installed && KeyboardHook.KeyDownTargetList.Count == 0 && KeyboardHook.KeyUpTargetList.Count == 0)
            {
                KeyboardHook.Uninstall();
            }
            _keyboardHook = null;
            base.Dispose(disposing);
        }

        public static GcAddress AddressProvider
        {
            get
            {
                if (_addressProvider == null)
                {
                    // Built with null arguments; this one instance then serves every editor on
                    // this thread.
                    _addressProvider = new GcAddress(null, null);
                }
                return _addressProvider;
            }
        }

        private AddressBoxView ContainerControl
        {
            // Null when the container is not an AddressBoxView.
            get { return Container as AddressBoxView; }
        }

        private AddressBoxRegionInfoField Prefecture
        {
            // Fields are read by fixed position and cast with as, so a collection in another order
            // makes these accessors return null.
            get { return Fields[0] as AddressBoxRegionInfoField; }
        }

        private AddressBoxSeparatorField CitySeparator
        {
            get { return Fields[1] as AddressBoxSeparatorField; }
        }

        private AddressBoxRegionInfoField City
        {
            get { return Fields[2] as AddressBoxRegionInfoField; }
        }

        private AddressBoxSeparatorField TownSeparator
        {
            get { return Fields[3] as AddressBoxSeparatorField; }
        }

        private AddressBoxRegionInfoField Town
        {
            get { return Fields[4] as AddressBoxRegionInfoField; }
        }

        private AddressBoxSeparatorField AreaSeparator
        {
            get { return Fields[5] as AddressBoxSeparatorField; }
        }

        private AddressBoxRegionInfoField Area
        {
            get { return Fields[6] as AddressBoxRegionInfoField; }
        }

        private AddressBoxSeparatorField BlockCodeSeparator
        {
            get { return Fields[7] as AddressBoxSeparatorField; }
        }

        private AddressBoxBlockCodeField BlockCode
        {
            get { return Fields[8] as AddressBoxBlockCodeField; }
        }

        public string[] SupportedPrefectures
        {
            get
            {
                // Replaces a null backing field with an empty array so callers never get null.
                if (_prefectures == null)
                {
                    _prefectures = new string[0];
                }
                return _prefectures;
            }
        }

        public string PrefectureFilter
        {
            get { return _prefectureFilter; }
            set
            {
                if (_prefectureFilter == value)
                {
                    return;
                }
                // Passes true, unlike the false used during field initialization, and the flag is
                // forwarded to the prefecture field's UpdateItems.
                _prefectureFilter = value;
                UpdatePrefectures(true);
            }
        }

        protected override bool SupportRecommendedValue
        {
            get
            {
                return false;
            }
        }

        public override string Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                // Null and empty are both stored as empty, and an unchanged value returns early so
                // the base setter is not called.
                string toSet = value;
                if (string.IsNullOrEmpty(toSet))
                {
                    toSet = string.Empty;
                }
                if (toSet == Value)
                {
                    return;
                }
                base.Value = toSet;
            }
        }

        /// <summary>
        /// Raised by OnZipCodeChanged(string, string) only after a real zip code change.
        /// </summary>
        public event EventHandler ZipCodeChanged;

        protected virtual void OnZipCodeChanged(EventArgs e)
        {
            if (ZipCodeChanged != null)
                ZipCodeChanged(this, e);
        }

        public string ZipCode
        {
            get
            {
                return (Segments as AddressBoxSegments).ZipCode;
            }
            private set
            {
                // The old value is kept so OnZipCodeChanged can compare it with the value just
                // stored on the segments.
                string oldZipCode = ZipCode;
                (Segments as AddressBoxSegments).ZipCode = value;
                OnZipCodeChanged(oldZipCode, ZipCode);
            }
        }

        private KeyboardHook KeyboardHook
        {
            [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
            get
            {
                // A hook stored in a named thread data slot lets every editor on the thread reuse
                // one hook; the first editor creates, installs and stores it, and a stored hook
                // that was uninstalled is installed again.
                if (_keyboardHook == null)
                {
                    LocalDataStoreSlot slot = Thread.GetNamedDataSlot(KeyboardHook.DataSlotName);
                    _keyboardHook = Thread.GetData(slot) as KeyboardHook;
                    if (_keyboardHook == null)
                    {
                        _keyboardHook = new KeyboardHook();
                        _keyboardHook.Install();
                        Thread.SetData(slot, _keyboardHook);
                    }
                    else if (!_keyboardHook.Installed)
                    {
                        _keyboardHook.Install();
                    }
                }
                return _keyboardHook;
            }
        }

        private bool ThrowOnQueryExceptions
        {
            get
            {
                // At design time provider query failures are swallowed; at run time they are
                // rethrown to the caller.
                return !DesignMode;
            }
        }

        public bool AutoFilter
        {
            get
            {
                return _autoFilter;
            }
            set
            {
                _autoFilter = value;
            }
        }

        /// <summary>
        /// Last exception caught by UpdatePrefectures; a later successful update does not clear it.
        /// </summary>
        private System.Exception _cachedException;

        protected override SegmentsActionExecutor CreateSegmentsActionExecutor()
        {
            // The segments are created with this editor as owner, and ZipCode is kept on them.
            return new SegmentsActionExecutor(new AddressBoxSegments(this));
        }

        private void InitFields()
        {
            // Runs on every Fields collection change: reloads prefectures with the value-change
            // flag off, shows the prefecture field when it is read-only or has items, then
            // subscribes to the region fields now at indexes 0, 2, 4 and 6.
            UpdatePrefectures(false);
            if (Prefecture.ReadOnly || Prefecture.Items.Length != 0)
            {
                Prefecture.Visible = true;
            }
            RegistEvent();
        }

        private void RegistEvent()
        {
            Prefecture.PropertyChanged += new EventHandler<PropertyChangedEventArgs>(OnPrefectureField_PropertyChanged);
            City.PropertyChanged += new EventHandler<PropertyChangedEventArgs>(OnCityField_PropertyChanged);
            Town.PropertyChanged += new EventHandler<PropertyChangedEventArgs>(OnTownField_PropertyChanged);
            Area.PropertyChanged += new EventHandler<PropertyChangedEventArgs>(OnAreaField_PropertyChanged);
        }

        internal override void OnFieldsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            // Fields are initialized before the base handler runs.
            InitFields();
            base.OnFieldsCollectionChanged(sender, e);
        }

        internal System.Exception ExceptionCaught
        {
            get
            {
                return _cachedException;
            }
        }

        internal void UpdatePrefectures(bool occurValueChanged)
        {
            try
            {
                List<RegionInfo> prefectureList = new List<RegionInfo>(AddressProvider.GetPrefecture());

                // Example: filter "A,,B" splits to A and B; only provider prefectures whose Name
                // equals one of them exactly, with no trimming, are kept, in provider order. If
                // none match, the full list is kept instead of an empty one.
                string[] prefectureNames = PrefectureFilter.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                if (prefectureNames.Length != 0)
                {
                    List<RegionInfo> netFrameworkInitializedPrefectures = new List<RegionInfo>();
                    List<string> toDisplayPrefectureList = new List<string>(prefectureNames);
                    for (int index = 0; index < prefectureList.Count; index++)
                    {
                        if (toDisplayPrefectureList.Contains(prefectureList[index].Name))
                            netFrameworkInitializedPrefectures.Add(prefectureList[index]);
                    }
                    if (netFrameworkInitializedPrefectures.Count != 0)
                        prefectureList = netFrameworkInitializedPrefectures;
                }

                Prefecture.UpdateItems(prefectureList, occurValueChanged);
            }
            catch (Exception ex)
            {
                // Failures, provider errors included, are stored rather than thrown and can be
                // read through ExceptionCaught.
                _cachedException = ex;
            }
        }

        private string GenerateZipCode()
        {
            // The area code wins when it is non-empty; otherwise the town code is used. Example:
            // an area with empty Code and a town with Code "T" give "T"; nothing selected gives an
            // empty string.
            bool isCodeGotten = false;
            string zipCode = string.Empty;
            RegionInfo areaInfo = Area.SelectedRegionInfo;
            if (areaInfo != null &&
                !string.IsNullOrEmpty(areaInfo.Code))
            {
                zipCode = areaInfo.Code;
                isCodeGotten = true;
            }
            RegionInfo townInfo = Town.SelectedRegionInfo;
            if (!isCodeGotten &&
                townInfo != null &&
                !string.IsNullOrEmpty(townInfo.Code))
            {
                zipCode = townInfo.Code;
            }
            return zipCode;
        }

        internal void OnZipCodeChanged(string oldZipCode, string newZipCode)
        {
            // Null and empty count as the same value, so a change from null to empty raises
            // nothing; any other difference refreshes block code visibility and then raises
            // ZipCodeChanged.
            if (string.IsNullOrEmpty(oldZipCode) && string.IsNullOrEmpty(newZipCode))
            {
                return;
            }
            if (oldZipCode == newZipCode)
            {
                return;
            }
            UpdateBlockCodeVisible();
            OnZipCodeChanged(EventArgs.Empty);
        }

        protected override bool SupportShowLiterals()
        {
            return false;
        }

        private bool IsThePropertyExistValueAndSame(IEnumerable<AddressInfo> addresses, string propertyName, out string propertyValue, out bool existValue)
        {
            // True only when every address has a non-empty, equal value for the named property,
            // read by reflection. Example: values A, A give true and A; A, B give false with
            // existValue true; an empty sequence gives false with existValue false. An empty value
            // returns false at once, leaving existValue as earlier items set it.
            bool isFirst = true;
            propertyValue = null;
            existValue = false;

            foreach (AddressInfo address in addresses)
            {
                object value = address.GetType().GetProperty(propertyName).GetValue(address, null);
                if (value == null || value.ToString() == "")
                {
                    propertyValue = null;
                    return false;
                }
                else
                {
                    if (isFirst)
                    {
                        propertyValue = value.ToString();

                        isFirst = false;
                        existValue = true;
                    }
                    else
                    {
                        if (propertyValue != value.ToString())
                        {
                            propertyValue = null;
                            return false;
                        }
                    }
                }
            }

            if (isFirst)
            {
                propertyValue = null;
                return false;
            }
            return true;
        }

        protected override bool CanActiveFieldInput()
        {
            // A region field accepts input only when it is not read-only; any other field, or no
            // active field, falls back to the base rule.
            if (ActiveField != null)
            {
                AddressBoxRegionInfoField addressField = ActiveField as AddressBoxRegionInfoField;
                if (addressField != null)
                {
                    return addressField.ReadOnly == false;
                }
            }
            return base.CanActiveFieldInput();
        }

        private void KeyboardHook_KeyDown(object sender, KeyEventArgs e)
        {
            // The hook reports keys for the whole thread, so only the editor that contains focus
            // forwards them, and only to an active region field.
            if (ContainsFocus == false)
            {
                return;
            }
            AddressBoxRegionInfoField addressField = ActiveField as AddressBoxRegionInfoField;
            if (addressField != null)
            {
                addressField.OnHookedKeyDown(e);
            }
        }

        internal void ProcessInput(CharPosition cp, string inputText)
        {
            // The selection is collapsed to cp first so the character command inserts inputText
            // there instead of replacing an earlier selection.
            SelectionCommand command1 = new SelectionCommand(this, cp, cp);
            command1.Run();
            CharKeyCommand command2 = new CharKeyCommand(this, inputText);
            command2.Run();
        }

        protected override void ProcessShowSelectionGripper()
        {
            // BeginInvoke defers showing the gripper until the current message has been processed,
            // and needs the control's handle to exist.
            BeginInvoke(new MethodInvoker(() =>
            {
                ShowSelectionGripper();
            }));
        }

        private void OnPrefectureField_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A new item list and a new selection both re-run the cascade into the city field; a
            // visibility change needs a layout pass.
            switch (e.PropertyName)
            {
                case "Items":
                case "SelectedIndex":
                    {
                        OnPrefectureField_SelectedIndexChanged();
                        break;
                    }
                case "ReadOnly":
                    {
                        OnPrefectureField_ReadOnlyChanged();
                        break;
                    }
                case "Visible":
                    {
                        PerformLayout();
                        break;
                    }
            }
        }

        private void OnCityField_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Same dispatch as the prefecture handler, without the layout case; the town and area
            // handlers below follow it too.
            switch (e.PropertyName)
            {
                case "Items":
                case "SelectedIndex":
                    {
                        OnCityField_SelectedIndexChanged();
                        break;
                    }
                case "ReadOnly":
                    {
                        OnCityField_ReadOnlyChanged();
                        break;
                    }
            }
        }

        private void OnTownField_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Items":
                case "SelectedIndex":
                    {
                        OnTownField_SelectedIndexChanged();
                        break;
                    }
                case "ReadOnly":
                    {
                        OnTownField_ReadOnlyChanged();
                        break;
                    }
            }
        }

        private void OnAreaField_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Items":
                case "SelectedIndex":
                    {
                        OnAreaField_SelectedIndexChanged();
                        break;
                    }
                case "ReadOnly":
                    {
                        OnAreaField_ReadOnlyChanged();
                        break;
                    }
            }
        }

        private void OnPrefectureField_SelectedIndexChanged()
        {
            // With no prefecture the city items are cleared; an editable city is hidden with its
            // separator, while a read-only one keeps its visibility.
            RegionInfo prefectureInfo = Prefecture.SelectedRegionInfo;
            if (prefectureInfo == null)
            {
                City.UpdateItems(null);

                if (City.ReadOnly == false)
                {
                    SetCityFieldVisible(false);
                }
            }
            else
            {
                // If the query throws at design time, the city keeps its previous items, and those
                // then decide its visibility below.
                try
                {
                    IEnumerable<RegionInfo> cities = AddressProvider.GetCity(prefectureInfo.Code);
                    City.UpdateItems(new List<RegionInfo>(cities));
                }
                catch
                {
                    if (ThrowOnQueryExceptions)
                    {
                        throw;
                    }
                }
                // An empty city list hides the city even when read-only; a non-empty list shows it
                // only when editable, leaving a read-only city as it was.
                if (City.Items.Length == 0)
                {
                    SetCityFieldVisible(false);
                }
                else
                {
                    if (City.ReadOnly == false)
                    {
                        SetCityFieldVisible(true);
                    }
                }
            }
        }

        private void OnCityField_SelectedIndexChanged()
        {
            // Mirrors the prefecture step one level down, querying towns by the selected city's
            // code.
            RegionInfo cityInfo = City.SelectedRegionInfo;
            if (cityInfo == null)
            {
                Town.UpdateItems(null);

                if (Town.ReadOnly == false)
                {
                    SetTownFieldVisible(false);
                }
            }
            else
            {
                try
                {
                    IEnumerable<RegionInfo> towns = AddressProvider.GetTown(cityInfo.Code);
                    Town.UpdateItems(new List<RegionInfo>(towns));
                }
                catch
                {
                    if (ThrowOnQueryExceptions)
                    {
                        throw;
                    }
                }
                if (Town.Items.Length == 0)
                {
                    SetTownFieldVisible(false);
                }
                else
                {
                    if (Town.ReadOnly == false)
                    {
                        SetTownFieldVisible(true);
                    }
                }
            }
        }

        private void OnTownField_SelectedIndexChanged()
        {
            // Areas are queried by the city's code together with the town's name, not the town's
            // code.
            RegionInfo cityInfo = City.SelectedRegionInfo;
            RegionInfo townInfo = Town.SelectedRegionInfo;
            if (townInfo == null)
            {
                Area.UpdateItems(null);

                if (Area.ReadOnly == false)
                {
                    SetAreaFieldVisible(false);
                }
            }
            else
            {
                try
                {
                    IEnumerable<RegionInfo> areas = AddressProvider.GetTownArea(cityInfo.Code, townInfo.Name);
                    Area.UpdateItems(new List<RegionInfo>(areas));
                }
                catch
                {
                    if (ThrowOnQueryExceptions)
                    {
                        throw;
                    }
                }
                if (Area.Items.Length == 0)
                {
                    SetAreaFieldVisible(false);
                }
                else if (Area.ReadOnly == false)
                {
                    SetAreaFieldVisible(true);
                }
            }
            // Runs in both branches because the town's code is the fallback GenerateZipCode uses
            // when no area code exists.
            UpdateBlockCodeVisible();
        }

        private void OnAreaField_SelectedIndexChanged()
        {
            // The area code takes priority in GenerateZipCode, so a new area selection can change
            // block code visibility.
            UpdateBlockCodeVisible();
        }

        private void OnPrefectureField_ReadOnlyChanged()
        {
            // The prefecture field is only ever made visible here, never hidden.
            if (Prefecture.ReadOnly || Prefecture.Items.Length != 0)
            {
                Prefecture.Visible = true;
            }
        }

        private void OnCityField_ReadOnlyChanged()
        {
            // A read-only city is always shown; an editable one is hidden only when it has no
            // items and otherwise keeps its visibility.
            if (City.ReadOnly)
            {
                SetCityFieldVisible(true);
            }
            else
            {
                if (City.Items.Length == 0)
                {
                    SetCityFieldVisible(false);
                }
            }
        }

        private void OnTownField_ReadOnlyChanged()
        {
            // Same rule as the city field, applied to the town and its separator.
            if (Town.ReadOnly)
            {
                SetTownFieldVisible(true);
            }
            else
            {
                if (Town.Items.Length == 0)
                {
                    SetTownFieldVisible(false);
                }
            }
        }

        private void OnAreaField_ReadOnlyChanged()
        {
            // Same rule again, for the area and its separator.
            if (Area.ReadOnly)
            {
                SetAreaFieldVisible(true);
            }
            else
            {
                if (Area.Items.Length == 0)
                {
                    SetAreaFieldVisible(false);
                }
            }
        }

        internal void UpdateBlockCodeVisible()
        {
            // The block code and its separator are shown exactly when a zip code can be derived.
            string zipCode = GenerateZipCode();
            bool existZipCode = string.IsNullOrEmpty(zipCode) == false;
            SetBlockCodeFieldVisible(existZipCode);
        }

        private void SetCityFieldVisible(bool visible)
        {
            // Each level is shown or hidden together with the separator before it.
            City.Visible = visible;
            CitySeparator.Visible = visible;
        }

        private void SetTownFieldVisible(bool visible)
        {
            Town.Visible = visible;
            TownSeparator.Visible = visible;
        }

        private void SetAreaFieldVisible(bool visible)
        {
            Area.Visible = visible;
            AreaSeparator.Visible = visible;
        }

        private void SetBlockCodeFieldVisible(bool visible)
        {
            BlockCode.Visible = visible;
            BlockCodeSeparator.Visible = visible;
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            // The zip code is recomputed after the base handling on every value change; the
            // ZipCode setter filters out non-changes.
            ZipCode = GenerateZipCode();
        }

        protected override void OnAfterEditing(EventArgs e)
        {
            base.OnAfterEditing(e);
            // With AutoFilter on, ending an edit after keyboard focus left the container clears
            // the active region field's filtering; while focus stays inside, the filtering is
            // kept.
            if (AutoFilter == false)
            {
                return;
            }
            AddressBoxRegionInfoField field = ActiveField as AddressBoxRegionInfoField;
            if (field != null && Container.Keyboard.Focused == false)
            {
                field.ClearFiltering();
            }
        }

        protected override void OnFocusIn(EventArgs e)
        {
            base.OnFocusIn(e);
            // Composition handlers are attached only while focused and detached before the base
            // focus-out, so they stay paired with focus changes.
            AddImeCompositionEventTracker();
        }

        protected override void OnFocusOut(EventArgs e)
        {
            RemoveImeCompositionEventTracker();
            base.OnFocusOut(e);
        }

        private void AddImeCompositionEventTracker()
        {
            // Only a WindowsImeDevice exposes the composition window; any other IME device gets no
            // tracking.
            WindowsImeDevice ime = Container.Ime as WindowsImeDevice;
            if (ime == null)
            {
                return;
            }
            ime.Ime.CompositionWindow.CompositionChanged += new ImeCompositionChangedEventHandler(OnCompositionWindowCompositionChanged);
            ime.Ime.CompositionWindow.EndComposition += new EventHandler(OnCompositionWindowEndComposition);
        }

        private void RemoveImeCompositionEventTracker()
        {
            WindowsImeDevice ime = Container.Ime as WindowsImeDevice;
            if (ime == null)
            {
                return;
            }
            ime.Ime.CompositionWindow.EndComposition -= new EventHandler(OnCompositionWindowEndComposition);
            ime.Ime.CompositionWindow.CompositionChanged -= new ImeCompositionChangedEventHandler(OnCompositionWindowCompositionChanged);
        }

        private void OnCompositionWindowEndComposition(object sender, EventArgs e)
        {
            // Composition events are forwarded only while this editor contains focus and only to a
            // region field.
            if (ContainsFocus == false)
            {
                return;
            }
            AddressBoxRegionInfoField addressField = ActiveField as AddressBoxRegionInfoField;
            if (addressField != null)
            {
                addressField.OnCompositionEnd();
            }
        }

        private void OnCompositionWindowCompositionChanged(object sender, ImeCompositionChangedEventArgs e)
        {
            if (ContainsFocus == false)
            {
                return;
            }
            AddressBoxRegionInfoField addressField = ActiveField as AddressBoxRegionInfoField;
            if (addressField != null)
            {
                addressField.OnCompositionChanged();
            }
        }

        internal override bool ShouldTabNavigationSkipZeroLengthFields()
        {
            // Returns false, so tab navigation does not skip zero-length fields.
            return false;
        }
    }
}
