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

	// Kept apart from Address.cs (the address monitor and output settings of GcAddress): the address records
	// serve the postal lookup and the address box's region segment as well.
	internal class AddressInfo
	{
		internal string _prefecture = null;
		internal string _prefectureKana = null;
		internal string _city = null;
		internal string _cityKana = null;
		internal string _town = null;
		internal string _townKana = null;
		internal string _area = null;
		internal string _areaKana = null;
		internal string _zipcode = null;
		internal string _jisCode = null;

		public AddressInfo()
		{
		}

		public AddressInfo(string prefecture, string prefectureKana, string city, string cityKana, string town, string townKana, string area, string areaKana, string zipCode, string jisCode)
		{
			this._prefecture = prefecture;
			this._prefectureKana = prefectureKana;
			this._city = city;
			this._cityKana = cityKana;
			this._town = town;
			this._townKana = townKana;
			this._area = area;
			this._areaKana = areaKana;
			this._zipcode = zipCode;
			this._jisCode = jisCode;
		}

		public string Prefecture
		{
			get { return this._prefecture; }
		}

		public string PrefectureKana
		{
			get { return this._prefectureKana; }
		}

		public string City
		{
			get { return this._city; }
		}

		public string CityKana
		{
			get { return this._cityKana; }
		}

		public string Town
		{
			get { return this._town; }
		}

		public string TownKana
		{
			get { return this._townKana; }
		}

		public string Area
		{
			get { return this._area; }
		}

		public string AreaKana
		{
			get { return this._areaKana; }
		}

		public string ZipCode
		{
			get { return this._zipcode; }
		}

		public string JISCode
		{
			get { return this._jisCode; }
		}

		public override string ToString()
		{
			// Fields are joined zip code first, then kanji parts, then kana parts. Null fields
			// format as empty and are removed by TrimCommas.
			string retAddress = string.Format(System.Globalization.CultureInfo.CurrentCulture, "{0},{1},{2},{3},{4},{5},{6},{7},{8}", this._zipcode, this._prefecture, this._city, this._town, this._area, this._prefectureKana, this._cityKana, this._townKana, this._areaKana);
			retAddress = TrimCommas(retAddress);
			return retAddress;
		}

		/// <summary>
		/// Strips leading and trailing commas and spaces, then collapses runs of commas into one.
		/// This hides empty fields, so "1000001,,X,," becomes "1000001,X". Spaces between commas
		/// are kept, so ", ," stays as it is.
		/// </summary>
		internal static string TrimCommas(string source)
		{
			StringBuilder sb = new StringBuilder();
			bool lastIsComma = false;
			source = source.TrimStart(',', ' ');
			source = source.TrimEnd(',', ' ');
			for (int i = 0; i < source.Length; i++)
			{
				char current = source[i];
				if (current == ',')
				{
					if (lastIsComma)
					{
						continue;
					}
					else
					{
						lastIsComma = true;
					}
				}
				else
				{
					lastIsComma = false;
				}
				sb.Append(current);
			}
			
			source = sb.ToString();
			return source;
		}

		/// <summary>
		/// Copies values by property name from an object of any type. Properties with no matching
		/// name are ignored, and fields stay null when the source lacks them. A matching property
		/// that is not a string throws an InvalidCastException.
		/// </summary>
		internal AddressInfo(object source)
		{
			foreach (PropertyInfo propInfo in source.GetType().GetProperties())
			{
				switch (propInfo.Name)
				{
					case "Prefecture":
						this._prefecture = (string)propInfo.GetValue(source, null);
						break;
					case "PrefectureKana":
						this._prefectureKana = (string)propInfo.GetValue(source, null);
						break;
					case "City":
						this._city = (string)propInfo.GetValue(source, null);
						break;
					case "CityKana":
						this._cityKana = (string)propInfo.GetValue(source, null);
						break;
					case "Town":
						this._town = (string)propInfo.GetValue(source, null);
						break;
					case "TownKana":
						this._townKana = (string)propInfo.GetValue(source, null);
						break;
					case "Area":
						this._area = (string)propInfo.GetValue(source, null);
						break;
					case "AreaKana":
						this._areaKana = (string)propInfo.GetValue(source, null);
						break;
					case "ZipCode":
						this._zipcode = (string)propInfo.GetValue(source, null);
						break;
					case "JISCode":
						this._jisCode = (string)propInfo.GetValue(source, null);
						break;
					default:
						break;
				}
			}
		}
	}

	internal class CompanyAddressInfo : AddressInfo
	{
		internal string _companyName = null;
		internal string _companyKana = null;
		internal string _branchName = null;
		internal ZipCodeType _zipcodeType = ZipCodeType.Office;

		public CompanyAddressInfo()
		{ }

		public CompanyAddressInfo(
			string company,
			string companyKana,
			string prefecture,
			string prefectureKana,
			string city,
			string cityKana,
			string town,
			string townKana,
			string area,
			string areaKana,
			string zipCode,
			string jisCode,
			string branchName,
			ZipCodeType zipCodeType
		) 
			: base(prefecture, prefectureKana, city, cityKana, town, townKana, area, areaKana, zipCode, jisCode)
		{
			this._companyName = company;
			this._companyKana = companyKana;
			this._zipcodeType = zipCodeType;
			this._branchName = branchName;
		}

		public string CompanyName
		{
			get { return this._companyName; }
		}

		public string CompanyKana
		{
			get { return this._companyKana; }
		}

		public string BranchName
		{
			get { return this._branchName; }
		}

		public ZipCodeType ZipCodeType
		{
			get { return this._zipcodeType; }
		}

		public override string ToString()
		{
			string info = base.ToString();
			return TrimCommas(string.Format(
				System.Globalization.CultureInfo.CurrentCulture, "{0},{1},{2},{3},{4}",
				info,
				this._companyName,
				this._companyKana,
				(this._zipcodeType == ZipCodeType.Office) ? "大口事業所" : "私書箱",
				this._branchName
				));
		}

		/// <summary>
		/// The base constructor first fills the address fields from the same source. This loop adds
		/// only the company-specific ones.
		/// </summary>
		internal CompanyAddressInfo(object source)
			: base (source)
		{
			foreach (PropertyInfo propInfo in source.GetType().GetProperties())
			{
				switch (propInfo.Name)
				{
					case "CompanyName":
						this._companyName = (string)propInfo.GetValue(source, null);
						break;
					case "CompanyKana":
						this._companyKana = (string)propInfo.GetValue(source, null);
						break;
					case "BranchName":
						this._branchName = (string)propInfo.GetValue(source, null);
						break;
					case "ZipCodeType":
						this._zipcodeType = (ZipCodeType)propInfo.GetValue(source, null);
						break;
					default:
						break;
				}
			}
		}
	}

	internal class PhoneCodeInfo
	{
		string _phoneCode;
		string _prefecture;
		string _city;
		string _remark;

		public PhoneCodeInfo(string phoneCode, string prefecture, string city, string remark)
		{
			this._phoneCode = phoneCode;
			this._prefecture = prefecture;
			this._city = city;
			this._remark = remark;
		}

		public string PhoneCode
		{
			get { return this._phoneCode; }
		}

		public string Prefecture
		{
			get { return this._prefecture; }
		}

		public string City
		{
			get { return this._city; }
		}

		public string Remark
		{
			get { return this._remark; }
		}

		public override string ToString()
		{
			return AddressInfo.TrimCommas(string.Format(CultureInfo.CurrentCulture, "{0},{1},{2},{3}",
				this._phoneCode, this._prefecture, this._city, this._remark
				));
		}

		internal PhoneCodeInfo(object source)
		{
			foreach (PropertyInfo propInfo in source.GetType().GetProperties())
			{
				switch (propInfo.Name)
				{
					case "PhoneCode":
						this._phoneCode = (string)propInfo.GetValue(source, null);
						break;
					case "Prefecture":
						this._prefecture = (string)propInfo.GetValue(source, null);
						break;
					case "City":
						this._city = (string)propInfo.GetValue(source, null);
						break;
					case "Remark":
						this._remark = (string)propInfo.GetValue(source, null);
						break;
					default:
						break;
				}
			}
		}
	}

}
