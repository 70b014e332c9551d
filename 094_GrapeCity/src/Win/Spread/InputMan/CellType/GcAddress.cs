namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;

    /// <summary>
    /// The address provider of the postal and address box controls: it answers postal code, JIS code, phone code and
    /// region queries from the address data files through the JPAddress lookups (AddressLookup for general postal codes,
    /// AddressLookup2 for company codes, PhoneCodeLookup), copying their records into this assembly's address types.
    /// As an extender of other controls it watches each control given an <see cref="AddressOutputSetting"/> and writes
    /// what its text finds into the setting's output controls (<see cref="AddressMonitor"/>).
    /// </summary>
    [ProvideProperty("AddressOutputSetting", typeof(Control))]
    internal class GcAddress : Component, IExtenderProvider
    {
        private readonly Dictionary<Control, AddressMonitor> _monitors = new Dictionary<Control, AddressMonitor>();

        /// <summary>Built only by this assembly (the postal control and the address box editor).</summary>
        internal GcAddress(object dummy1, object dummy2)
        {
        }

        public event EventHandler<AddressOutputtingEventArgs> AddressOutputting;

        internal virtual void OnAddressOutputting(AddressOutputtingEventArgs e)
        {
            EventHandler<AddressOutputtingEventArgs> handler = this.AddressOutputting;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        bool IExtenderProvider.CanExtend(object extendee)
        {
            return extendee is Control && !(extendee is Form);
        }

        public AddressOutputSetting GetAddressOutputSetting(Control control)
        {
            AddressMonitor monitor;
            return this._monitors.TryGetValue(control, out monitor) ? monitor.AddressOutputSetting : AddressOutputSetting.None;
        }

        /// <summary>
        /// Watches the control with the given setting; the monitor of an earlier setting is dropped first.
        /// </summary>
        public void SetAddressOutputSetting(Control control, AddressOutputSetting setting)
        {
            AddressMonitor monitor;
            if (this._monitors.TryGetValue(control, out monitor))
            {
                monitor.Dispose();
                this._monitors.Remove(control);
            }
            if (setting != null)
            {
                this._monitors[control] = new AddressMonitor(this, control, setting);
            }
        }

        /// <summary>
        /// Addresses of a 7-digit postal code or of every code with a 3-digit prefix; general codes come first.
        /// </summary>
        public IEnumerable<AddressInfo> GetAddress(string zipCode, bool splitAreaDetails, ZipCodeQueryMode queryMode, bool generateCompanyAddressKana)
        {
            List<AddressInfo> addresses = new List<AddressInfo>();
            if ((queryMode & ZipCodeQueryMode.GeneralZipCode) != 0)
            {
                addresses.AddRange(new AddressLookup(this).SearchByPostalCodeCore(zipCode, splitAreaDetails));
            }
            if ((queryMode & ZipCodeQueryMode.CompanyZipCode) != 0)
            {
                addresses.AddRange(new AddressLookup2(this).SearchByPostalCodeRaw(zipCode, generateCompanyAddressKana));
            }
            return addresses;
        }

        /// <summary>The cities of a 2-digit prefecture code, or the city of a 5-digit JIS code.</summary>
        public IEnumerable<RegionInfo> GetCityByJISCode(string jisCode)
        {
            return ToRegions(new AddressLookup(this).FindRegionsByCode(jisCode));
        }

        public IEnumerable<PhoneCodeInfo> GetAddressFromPhoneCode(string phoneCode, bool exactMatch)
        {
            List<PhoneCodeInfo> list = new List<PhoneCodeInfo>();
            foreach (GrapeCity.Win.JPAddress.PhoneCodeInfo info in new PhoneCodeLookup(this).SearchPhoneCodes(phoneCode, exactMatch))
            {
                list.Add(new PhoneCodeInfo(info.PhoneCode, info.Prefecture, info.City, info.Remark));
            }
            return list;
        }

        public IEnumerable<RegionInfo> GetPrefecture()
        {
            return ToRegions(new AddressLookup(this).GetPrefectures());
        }

        public IEnumerable<RegionInfo> GetCity(string prefectureCode)
        {
            return ToRegions(new AddressLookup(this).GetCitiesOfPrefecture(prefectureCode));
        }

        public IEnumerable<RegionInfo> GetTown(string cityCode)
        {
            return ToRegions(new AddressLookup(this).GetTownsOfCity(cityCode));
        }

        public IEnumerable<RegionInfo> GetTownArea(string cityCode, string townName)
        {
            return ToRegions(new AddressLookup(this).GetTownsByCityName(cityCode, townName));
        }

        private static List<RegionInfo> ToRegions(IEnumerable<GrapeCity.Win.JPAddress.RegionInfo> regions)
        {
            List<RegionInfo> list = new List<RegionInfo>();
            foreach (GrapeCity.Win.JPAddress.RegionInfo region in regions)
            {
                list.Add(new RegionInfo(region));
            }
            return list;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (AddressMonitor monitor in this._monitors.Values)
                {
                    monitor.Dispose();
                }
                this._monitors.Clear();
            }
            base.Dispose(disposing);
        }
    }
}
