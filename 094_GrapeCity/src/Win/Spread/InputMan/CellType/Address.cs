/*
 * Watches a source control's text, keeps only its digits, and looks them up through GcAddress
 * using the query mode in an AddressOutputSetting. AddressMonitor wraps the results in
 * AddressOutputtingEventArgs, which derives default output strings from the first result. It
 * raises the outputting event through GcAddress.OnAddressOutputting, then writes the strings into
 * up to five target controls unless a handler cancels. The monitor remembers whether the previous
 * lookup was empty and which mode it used, and uses this to decide whether to raise the event at
 * all. AddressOutputSettingConverter and ExcludeMeReferenceConverter let the designer edit the
 * setting and choose its target controls.
 */
namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;
	using System.Windows.Forms;
	using System.Globalization;
	using System.ComponentModel;
	using System.Collections.Generic;
	using GrapeCity.Win.Spread.InputMan;
	using System.Text;
	using System.Reflection;

	/// <summary>
	/// Ties one source control to a GcAddress and an output setting. The constructor subscribes to
	/// the source's text changes and to each target's Disposed event, and Dispose removes the same
	/// handlers.
	/// </summary>
	internal class AddressMonitor : IDisposable
	{
		GcAddress _gcAddress;
		Control _sourceControl;
		AddressOutputSetting _addressOutputSetting;

		/// <summary>
		/// True when the previous text change found nothing. It starts true, so a first change that
		/// finds nothing raises no event.
		/// </summary>
		bool _lastQueryIsEmtpy = true;
		/// <summary>
		/// The mode of the previous non-empty lookup. A change of mode in the setting resets the
		/// empty flag in OnSourceControl_TextChanged.
		/// </summary>
		AddressQuerymode _lastQueryMode = AddressQuerymode.ByZipCodeForGeneral;

		public AddressMonitor(GcAddress gcAddress, Control sourceControl, AddressOutputSetting addressOutputSetting)
		{
			// A null setting becomes a fresh default instance, so later property reads need no
			// null checks.
			if (addressOutputSetting == null)
			{
				addressOutputSetting = AddressOutputSetting.None;
			}
			this._gcAddress = gcAddress;
			this._sourceControl = sourceControl;
			this._addressOutputSetting = addressOutputSetting;

			// Text changes drive the lookups. Disposed on a target lets the monitor remove that
			// target from the setting GcAddress keeps for the source.
			if (this._sourceControl != null)
			{
				this._sourceControl.TextChanged += new EventHandler(this.OnSourceControl_TextChanged);
			}
			
			if (this._addressOutputSetting.AddressOutput != null)
			{
				this._addressOutputSetting.AddressOutput.Disposed += new EventHandler(this.OnAddressOutput_Disposed);
			}
			if (this._addressOutputSetting.AddressKanaOutput != null)
			{
				this._addressOutputSetting.AddressKanaOutput.Disposed += new EventHandler(this.OnAddressKanaOutput_Disposed);
			}
			if (this._addressOutputSetting.ZipCodeOutput != null)
			{
				this._addressOutputSetting.ZipCodeOutput.Disposed += new EventHandler(this.OnZipCodeOutput_Disposed);
			}
			if (this._addressOutputSetting.JISCodeOutput != null)
			{
				this._addressOutputSetting.JISCodeOutput.Disposed += new EventHandler(this.OnJISCodeOutput_Disposed);
			}
			if (this._addressOutputSetting.PhoneCodeOutput != null)    
			{
				this._addressOutputSetting.PhoneCodeOutput.Disposed += new EventHandler(this.OnPhoneCodeOutput_Disposed);
			}

		}

		/// <summary>
		/// Unsubscribes from the source and from whichever targets the setting holds when this is
		/// called.
		/// </summary>
		public void Dispose()
		{
			if (this._sourceControl != null)
			{
				this._sourceControl.TextChanged -= new EventHandler(this.OnSourceControl_TextChanged);
			}

			if (this._addressOutputSetting.AddressOutput != null)
			{
				this._addressOutputSetting.AddressOutput.Disposed -= new EventHandler(this.OnAddressOutput_Disposed);
			}
			if (this._addressOutputSetting.AddressKanaOutput != null)
			{
				this._addressOutputSetting.AddressKanaOutput.Disposed -= new EventHandler(this.OnAddressKanaOutput_Disposed);
			}
			if (this._addressOutputSetting.ZipCodeOutput != null)
			{
				this._addressOutputSetting.ZipCodeOutput.Disposed -= new EventHandler(this.OnZipCodeOutput_Disposed);
			}
			if (this._addressOutputSetting.JISCodeOutput != null)
			{
				this._addressOutputSetting.JISCodeOutput.Disposed -= new EventHandler(this.OnJISCodeOutput_Disposed);
			}
			if (this._addressOutputSetting.PhoneCodeOutput != null)
			{
				this._addressOutputSetting.PhoneCodeOutput.Disposed -= new EventHandler(this.OnPhoneCodeOutput_Disposed);
			}
			GC.SuppressFinalize(this);
		}

		public AddressOutputSetting AddressOutputSetting
		{
			get { return this._addressOutputSetting; }
		}

		/// <summary>
		/// Builds a digits-only query, so "100-0001" becomes "1000001". Char.IsDigit accepts any
		/// Unicode decimal digit, full-width digits included.
		/// </summary>
		void OnSourceControl_TextChanged(object sender, EventArgs e)
		{
			string source = string.Empty;
			for (int i = 0; i < this._sourceControl.Text.Length; i++)
			{
				if (Char.IsDigit(this._sourceControl.Text, i))
				{
					source += this._sourceControl.Text[i];
				}
			}

			IEnumerable<AddressInfo> addressInfos = null;
			IEnumerable<RegionInfo> regionInfos = null;
			IEnumerable<PhoneCodeInfo> phoneCodeInfos = null;
			bool queryIsEmpty = true;
			// When the text has no digits, no lookup runs: all three result sets stay null and
			// queryIsEmpty stays true.
			if (!string.IsNullOrEmpty(source))
			{
				// After a mode change, the previous result counts as empty. An empty lookup under
				// the new mode then raises no event and leaves the targets as they are.
				if (this._lastQueryMode != this._addressOutputSetting.AddressQuerymode)
				{
					this._lastQueryIsEmtpy = true;
					this._lastQueryMode = this._addressOutputSetting.AddressQuerymode;
				}

				// Each case fills only its own result set. The foreach only checks for at least
				// one item and stops at the first. The three zip-code cases differ only in the
				// ZipCodeQueryMode passed.
				switch (this._addressOutputSetting.AddressQuerymode)
				{
					case AddressQuerymode.ByZipCodeForGeneral:
						addressInfos = this._gcAddress.GetAddress(source,
							this._addressOutputSetting.SplitAreaDetails,
							ZipCodeQueryMode.GeneralZipCode,
							this._addressOutputSetting.GenerateCompanyAddressKana
						);
						if (addressInfos != null)
						{
							foreach (AddressInfo addressInfo in addressInfos)
							{
								queryIsEmpty = false;
								break;
							}
						}
						break;
					case AddressQuerymode.ByZipCodeForCompany:
						addressInfos = this._gcAddress.GetAddress(source,
							this._addressOutputSetting.SplitAreaDetails,
							ZipCodeQueryMode.CompanyZipCode,
							this._addressOutputSetting.GenerateCompanyAddressKana
						);
						if (addressInfos != null)
						{
							foreach (AddressInfo addressInfo in addressInfos)
							{
								queryIsEmpty = false;
								break;
							}
						}
						break;
					case AddressQuerymode.ByZipCodeForAll:
						addressInfos = this._gcAddress.GetAddress(source,
							this._addressOutputSetting.SplitAreaDetails,
							ZipCodeQueryMode.Both,
							this._addressOutputSetting.GenerateCompanyAddressKana
						);
						if (addressInfos != null)
						{
							foreach (AddressInfo addressInfo in addressInfos)
							{
								queryIsEmpty = false;
								break;
							}
						}
						break;
					case AddressQuerymode.ByJISCode:
						regionInfos = this._gcAddress.GetCityByJISCode(source);
						if (regionInfos != null)
						{
							foreach (RegionInfo regionInfo in regionInfos)
							{
								queryIsEmpty = false;
								break;
							}
						}
						break;
					case AddressQuerymode.ByPhoneCode:
						phoneCodeInfos = this._gcAddress.GetAddressFromPhoneCode(
							source,
							this._addressOutputSetting.ExactMatchPhoneCode
						);
						if (phoneCodeInfos != null)
						{
							foreach (PhoneCodeInfo phoneCodeInfo in phoneCodeInfos)
							{
								queryIsEmpty = false;
								break;
							}
						}
						break;
				}

			}

			// Built even when no event is raised, so that the Cancel check below has an object to
			// read.
			AddressOutputtingEventArgs ev = new AddressOutputtingEventArgs(
				this._sourceControl, addressInfos, regionInfos, phoneCodeInfos, false);
			// Raises the event when this lookup found something, or when it found nothing but the
			// previous one did, so the targets are cleared once. Typing "1" (empty, previous
			// empty) raises nothing, "1000001" (found) raises it, "100000" (empty after found)
			// raises it with empty strings, and "10000" raises nothing again.
			bool needFireOutputtingEvent = !queryIsEmpty || (this._lastQueryIsEmtpy == false);
			if (needFireOutputtingEvent)
			{
				this._gcAddress.OnAddressOutputting(ev);
			}

			// Recorded before the Cancel check, so a cancelled event still counts for the next
			// comparison.
			this._lastQueryIsEmtpy = queryIsEmpty;

			// A handler can cancel to skip every write, or replace the Output strings, which are
			// written as they stand.
			if (ev.Cancel)
			{
				return;
			}
			if (needFireOutputtingEvent)
			{
				this.OutputInfoToControl(this._addressOutputSetting.AddressOutput, ev.OutputAddress);
				this.OutputInfoToControl(this._addressOutputSetting.AddressKanaOutput, ev.OutputAddressKana);
				this.OutputInfoToControl(this._addressOutputSetting.ZipCodeOutput, ev.OutputZipCode);
				this.OutputInfoToControl(this._addressOutputSetting.JISCodeOutput, ev.OutputJISCode);
				this.OutputInfoToControl(this._addressOutputSetting.PhoneCodeOutput, ev.OutputPhoneCode);
			}
		}

		/// <summary>
		/// Skips null targets and targets whose handle is not yet created. An empty string is
		/// written only when ClearTarget is true; otherwise the target keeps its text. Exceptions
		/// are swallowed, so one failing target does not stop the remaining calls.
		/// </summary>
		void OutputInfoToControl(Control outputControl, string outputInfo)
		{
			try
			{
				if (outputControl != null && outputControl.IsHandleCreated)
				{
					if (this._addressOutputSetting.ClearTarget ||
						!string.IsNullOrEmpty(outputInfo))
					{
						outputControl.Text = outputInfo;
					}
				}
			}
			catch
			{ }

		}

		/// <summary>
		/// Reads the setting GcAddress holds for the source, nulls the disposed target and stores
		/// the setting back. The four handlers below do the same for their own property.
		/// </summary>
		void OnAddressOutput_Disposed(object sender, EventArgs e)
		{
			AddressOutputSetting setting = this._gcAddress.GetAddressOutputSetting(this._sourceControl);
			setting.AddressOutput = null;
			this._gcAddress.SetAddressOutputSetting(this._sourceControl, setting);
		}

		void OnAddressKanaOutput_Disposed(object sender, EventArgs e)
		{
			AddressOutputSetting setting = this._gcAddress.GetAddressOutputSetting(this._sourceControl);
			setting.AddressKanaOutput = null;
			this._gcAddress.SetAddressOutputSetting(this._sourceControl, setting);
		}

		void OnZipCodeOutput_Disposed(object sender, EventArgs e)
		{
			AddressOutputSetting setting = this._gcAddress.GetAddressOutputSetting(this._sourceControl);
			setting.ZipCodeOutput = null;
			this._gcAddress.SetAddressOutputSetting(this._sourceControl, setting);
		}

		void OnJISCodeOutput_Disposed(object sender, EventArgs e)
		{
			AddressOutputSetting setting = this._gcAddress.GetAddressOutputSetting(this._sourceControl);
			setting.JISCodeOutput = null;
			this._gcAddress.SetAddressOutputSetting(this._sourceControl, setting);
		}

		void OnPhoneCodeOutput_Disposed(object sender, EventArgs e)
		{
			AddressOutputSetting setting = this._gcAddress.GetAddressOutputSetting(this._sourceControl);
			setting.PhoneCodeOutput = null;
			this._gcAddress.SetAddressOutputSetting(this._sourceControl, setting);
		}
	}

	/// <summary>
	/// Holds the query mode, the five target controls and the lookup flags. The converter attribute
	/// makes the designer show it as an expandable object.
	/// </summary>
	[TypeConverter(typeof(AddressOutputSettingConverter))]
	internal class AddressOutputSetting
	{
		private bool _clearTarget = true;
		private AddressQuerymode _addressQuerymode = AddressQuerymode.ByZipCodeForGeneral;
		private Control _addressOutput;
		private Control _addressKanaOutput;
		private Control _zipCodeOutput;
		private Control _JISCodeOutput;
		private Control _phoneCodeOutput;
		private bool _splitAreaDetails = true;
		private bool _generateCompanyAddressKana = false;
		private bool _exactMatchPhoneCode = false;

		public AddressOutputSetting()
		{
		}

		/// <summary>
		/// Returns a new default instance on every read, never a shared one.
		/// </summary>
		public static AddressOutputSetting None
		{
			get { return new AddressOutputSetting(); }
		}

		[DefaultValue(true), SRDescription("AddressOutputSetting.ClearTarget")]
		public bool ClearTarget
		{
			get { return this._clearTarget; }
			set
			{
				this._clearTarget = value;
			}
		}

		[DefaultValue(AddressQuerymode.ByZipCodeForGeneral), SRDescription("AddressOutputSetting.AddressQuerymode")]
		public AddressQuerymode AddressQuerymode
		{
			get { return this._addressQuerymode; }
			set
			{
				// Rejects values the enum does not declare, such as an arbitrary integer cast to
				// AddressQuerymode.
				if (!Enum.IsDefined(typeof(AddressQuerymode), value))
				{
					throw new InvalidEnumArgumentException("value", (int)value, typeof(AddressQuerymode));
				}
				this._addressQuerymode = value;
			}
		}

		/// <summary>
		/// The converter limits which controls the designer offers for this target. The same
		/// attribute is on all five target properties.
		/// </summary>
		[TypeConverter(typeof(ExcludeMeReferenceConverter))]
		[SRDescription("AddressOutputSetting.AddressOutput"), DefaultValue(null)]
		public Control AddressOutput
		{
			get { return this._addressOutput; }
			set { this._addressOutput = value; }
		}

		[TypeConverter(typeof(ExcludeMeReferenceConverter))]
		[SRDescription("AddressOutputSetting.AddressKanaOutput"), DefaultValue(null)]
		public Control AddressKanaOutput
		{
			get { return this._addressKanaOutput; }
			set { this._addressKanaOutput = value; }
		}

		[TypeConverter(typeof(ExcludeMeReferenceConverter))]
		[SRDescription("AddressOutputSetting.ZipCodeOutput"), DefaultValue(null)]
		public Control ZipCodeOutput
		{
			get { return this._zipCodeOutput; }
			set { this._zipCodeOutput = value; }
		}

		[TypeConverter(typeof(ExcludeMeReferenceConverter))]
		[SRDescription("AddressOutputSetting.JISCodeOutput"), DefaultValue(null)]
		public Control JISCodeOutput
		{
			get { return this._JISCodeOutput; }
			set { this._JISCodeOutput = value; }
		}

		[TypeConverter(typeof(ExcludeMeReferenceConverter))]
		[SRDescription("AddressOutputSetting.PhoneCodeOutput"), DefaultValue(null)]
		public Control PhoneCodeOutput
		{
			get { return this._phoneCodeOutput; }
			set { this._phoneCodeOutput = value; }
		}

		[SRDescription("AddressOutputSetting.SplitAreaDetails"), DefaultValue(true)]
		public bool SplitAreaDetails
		{
			get { return this._splitAreaDetails; }
			set
			{
				this._splitAreaDetails = value;
			}
		}

		[SRDescription("AddressOutputSetting.GenerateCompanyAddressKana"), DefaultValue(false)]
		public bool GenerateCompanyAddressKana
		{
			get { return this._generateCompanyAddressKana; }
			set
			{
				this._generateCompanyAddressKana = value;
			}
		}

		[SRDescription("AddressOutputSetting.ExactMatchPhoneCode"), DefaultValue(false)]
		public bool ExactMatchPhoneCode
		{
			get { return this._exactMatchPhoneCode; }
			set
			{
				this._exactMatchPhoneCode = value;
			}
		}		
		
		/// <summary>
		/// Equal only when all ten properties match. Target controls are compared by reference, and
		/// null or any other type gives false.
		/// </summary>
		internal bool ValueEquals(object obj)
		{
			AddressOutputSetting setting = obj as AddressOutputSetting;
			if (setting != null)
			{
				if (this.ClearTarget != setting.ClearTarget
					|| this.AddressQuerymode != setting.AddressQuerymode
					|| this.AddressOutput != setting.AddressOutput
					|| this.AddressKanaOutput != setting.AddressKanaOutput
					|| this.ZipCodeOutput != setting.ZipCodeOutput
					|| this.JISCodeOutput != setting.JISCodeOutput
					|| this.PhoneCodeOutput != setting.PhoneCodeOutput
					|| this.SplitAreaDetails != setting.SplitAreaDetails
					|| this.GenerateCompanyAddressKana != setting.GenerateCompanyAddressKana
					|| this.ExactMatchPhoneCode != setting.ExactMatchPhoneCode
					)
				{
					return false;
				}
				return true;
			}
			return false;
		}
	}	

	/// <summary>
	/// Carries the lookup results and the five strings AddressMonitor writes to the targets.
	/// Handlers may set Cancel or overwrite any Output string.
	/// </summary>
	internal class AddressOutputtingEventArgs : System.ComponentModel.CancelEventArgs
	{
		private Control _sourceControl;
		private AddressInfo[] _addressInfos;
		private RegionInfo[] _regionInfos;
		private PhoneCodeInfo[] _phoneCodeInfos;
		/// <summary>
		/// All outputs start empty, so a field the results do not fill clears its target when
		/// ClearTarget is true.
		/// </summary>
		private string _outputAddress = string.Empty;
		private string _outputAddressKana = string.Empty;
		private string _outputZipCode = string.Empty;
		private string _outputJISCode = string.Empty;
		private string _outputPhoneCode = string.Empty;

		/// <summary>
		/// Each non-null sequence is enumerated once into an array, and the private setters then
		/// derive the outputs. The setters run in the order addresses, regions, phone codes, so a
		/// later set overwrites the address a former one wrote. AddressMonitor passes at most one
		/// non-null set.
		/// </summary>
		internal AddressOutputtingEventArgs(Control sourceControl, IEnumerable<AddressInfo> addressInfos, IEnumerable<RegionInfo> regionInfos, IEnumerable<PhoneCodeInfo> phoneCodeInfos, bool cancel)
			: base(cancel)
		{
			this._sourceControl = sourceControl;
			if (addressInfos != null)
			{
				this.AddressInfos = new List<AddressInfo>(addressInfos).ToArray();
			}
			if (regionInfos != null)
			{
				this.RegionInfos = new List<RegionInfo>(regionInfos).ToArray();
			}
			if (phoneCodeInfos != null)
			{
				this.PhoneCodeInfos = new List<PhoneCodeInfo>(phoneCodeInfos).ToArray();
			}
		}

		public Control SourceControl
		{
			get { return this._sourceControl; }
		}

		public AddressInfo[] AddressInfos
		{
			get { return this._addressInfos; }
			// Uses only the first entry. The address is prefecture, city, town and area joined
			// without separators, and the kana is built the same way. A company entry also appends
			// its name and kana. Zip and JIS codes come from the entry, and the phone code stays
			// empty.
			private set
			{
				this._addressInfos = value;
				if (this._addressInfos == null || this._addressInfos.Length == 0)
				{
					return;
				}
				AddressInfo addressInfo = this._addressInfos[0];
				if (addressInfo == null)
				{
					return;
				}
				this._outputAddress = string.Format("{0}{1}{2}{3}",
					addressInfo.Prefecture, addressInfo.City, addressInfo.Town, addressInfo.Area);
				this._outputAddressKana = string.Format("{0}{1}{2}{3}",
					addressInfo.PrefectureKana, addressInfo.CityKana, addressInfo.TownKana, addressInfo.AreaKana);
				CompanyAddressInfo comAddrInfo = addressInfo as CompanyAddressInfo;
				if (comAddrInfo != null)
				{
					this._outputAddress += comAddrInfo.CompanyName;
					this._outputAddressKana += comAddrInfo.CompanyKana;
				}
				this._outputZipCode = addressInfo.ZipCode;
				this._outputJISCode = addressInfo.JISCode;
			}
		}

		public RegionInfo[] RegionInfos
		{
			get { return this._regionInfos; }
			// Uses only the first region: its Name, Kana and Code fill the address, kana and JIS
			// outputs. The zip and phone codes stay empty.
			private set
			{
				this._regionInfos = value;
				if (this._regionInfos == null || this._regionInfos.Length == 0)
				{
					return;
				}
				RegionInfo region = this._regionInfos[0];
				if (region == null)
				{
					return;
				}
				this._outputAddress = region.Name;
				this._outputAddressKana = region.Kana;
				this._outputJISCode = region.Code;
			}
		}

		public PhoneCodeInfo[] PhoneCodeInfos
		{
			get { return this._phoneCodeInfos; }
			// Uses only the first entry. The address is prefecture, city and remark joined. The
			// kana, zip and JIS outputs keep their empty defaults.
			private set
			{
				this._phoneCodeInfos = value;
				if (this._phoneCodeInfos == null || this._phoneCodeInfos.Length == 0)
				{
					return;
				}
				PhoneCodeInfo phoneCodeInfo = this._phoneCodeInfos[0];
				if (phoneCodeInfo == null)
				{
					return;
				}
				this._outputAddress = string.Format("{0}{1}{2}",
					phoneCodeInfo.Prefecture, phoneCodeInfo.City, phoneCodeInfo.Remark);
				this._outputPhoneCode = phoneCodeInfo.PhoneCode;
			}
		}		
		
		public string OutputAddress
		{
			get { return this._outputAddress; }
			set {
				this._outputAddress = value;
			}
		}

		public string OutputAddressKana
		{
			get { return this._outputAddressKana; }
			set { 
				this._outputAddressKana = value;
			}
		}

		public string OutputZipCode
		{
			get { return this._outputZipCode; }
			set { 
				this._outputZipCode = value;
			}
		}

		public string OutputJISCode
		{
			get { return this._outputJISCode; }
			set { 
				this._outputJISCode = value;
			}
		}

		public string OutputPhoneCode
		{
			get { return this._outputPhoneCode; }
			set { 
				this._outputPhoneCode = value;
			}
		}
	}

	/// <summary>
	/// Lets the designer rebuild a setting from its sub-property values and shows those
	/// sub-properties in a fixed order.
	/// </summary>
	internal class AddressOutputSettingConverter : TypeConverter
	{
		public override bool GetCreateInstanceSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}
		/// <summary>
		/// Every key must be present with a value of the matching type, because each is cast
		/// directly. The setter for AddressQuerymode still rejects undeclared values.
		/// </summary>
		public override object CreateInstance(ITypeDescriptorContext context, System.Collections.IDictionary propertyValues)
		{
			AddressOutputSetting setting = new AddressOutputSetting();
			setting.ClearTarget = (bool)propertyValues["ClearTarget"];
			setting.AddressQuerymode = (AddressQuerymode)propertyValues["AddressQuerymode"];
			setting.AddressOutput = (Control)propertyValues["AddressOutput"];
			setting.AddressKanaOutput = (Control)propertyValues["AddressKanaOutput"];
			setting.ZipCodeOutput = (Control)propertyValues["ZipCodeOutput"];
			setting.JISCodeOutput = (Control)propertyValues["JISCodeOutput"];
			setting.PhoneCodeOutput = (Control)propertyValues["PhoneCodeOutput"];
			setting.SplitAreaDetails = (bool)propertyValues["SplitAreaDetails"];
			setting.GenerateCompanyAddressKana = (bool)propertyValues["GenerateCompanyAddressKana"];
			setting.ExactMatchPhoneCode = (bool)propertyValues["ExactMatchPhoneCode"];
			return setting;
		}
		public override bool GetPropertiesSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			return true;
		}
		public override PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			// Shows the properties in this fixed order, targets first, instead of alphabetically.
			return TypeDescriptor.GetProperties(value, attributes).Sort(new string[] { "AddressQuerymode", "AddressOutput", "AddressKanaOutput", "ZipCodeOutput", "JISCodeOutput", "PhoneCodeOutput", "ClearTarget", "SplitAreaDetails", "GenerateCompanyAddressKana", "ExactMatchPhoneCode" });
		}
	}
	
	/// <summary>
	/// Offers the Control components of the design container as choices for a target, minus the
	/// kinds filtered out below.
	/// </summary>
	internal class ExcludeMeReferenceConverter : ReferenceConverter
	{
		public ExcludeMeReferenceConverter() : base(typeof(Control))
		{
		}

		protected override bool IsValueAllowed(System.ComponentModel.ITypeDescriptorContext context, object value)
		{
			// Forms and other container controls are never offered.
			if (value is ContainerControl)
			{
				return false;
			}

			// Excludes the component that is the only current selection in the designer, so a
			// control cannot pick itself as a target.
			System.ComponentModel.Design.ISelectionService selectionService = context.GetService(typeof(System.ComponentModel.Design.ISelectionService)) as System.ComponentModel.Design.ISelectionService;
			if (selectionService != null && selectionService.SelectionCount == 1 && selectionService.PrimarySelection == value)
			{
				return false;
			}
			// Scrollable controls, such as panels, are excluded as well.
			if (value is ScrollableControl)
			{
				return false;
			}

			return base.IsValueAllowed(context, value);
		}
	}
}
