using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	// Kept apart from the other alternate texts and auto-complete settings (AlternateText.cs): the postal
	// auto-complete and its address formatter are built on the address lookup (Address.cs).
	internal class PostalAutoComplete : AutoComplete
	{
		int _defaultWidth;
		string _separator = ",";
		IAddressInfoFormatter _formatter = new AddressInfoFormatter();

		public PostalAutoComplete()
		{
			// The width is computed once here from the default font and afterwards only when the
			// candidate font changes, so DropDownDefaultWidth never measures on read.
			this._defaultWidth = CalculateDropdownDefaultWidth();
		}

		[DefaultValue(",")]
		internal string AdditionalAddressSeparator
		{
			get
			{
				return this._separator;
			}
			set
			{
				this._separator = value;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal IAddressInfoFormatter AdditionalAddressFormatter
		{
			get
			{
				return this._formatter;
			}
			set
			{
				this._formatter = value;
			}
		}

		internal int DropDownDefaultWidth
		{
			get
			{
				return this._defaultWidth;
			}
		}

		/// <summary>
		/// Every change to CandidateListItemFont, including a reset to null, recomputes the cached
		/// default width before listeners are told, so handlers reading DropDownDefaultWidth see
		/// the width for the new font.
		/// </summary>
		internal override void NotifyPropertyChanged(string propertyName)
		{
			if (propertyName == "CandidateListItemFont")
			{
				this._defaultWidth = this.CalculateDropdownDefaultWidth();
			}
			base.NotifyPropertyChanged(propertyName);
		}

		int CalculateDropdownDefaultWidth()
		{
			// The sample string is a wide reference address row of digits and CJK text; its
			// rendered width in the current candidate font sets the drop-down's default width.
			int baseWidth = TextRenderer.MeasureText(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics.Default.DeviceContext, "1234567,道道道,市市市,条条条条,丁目丁目", this.CandidateListItemFont).Width
				+ GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.ScaleX(30);

			// The width is the text width plus two DPI-scaled margins of 30 each. At 96 DPI a
			// 300-pixel text width gives 300 + 30 + 30 = 360; at 144 DPI each margin scales to 45,
			// giving 390.
			return baseWidth + GrapeCity.Framework.Spread.InputMan.CellType.Views.DpiHelper.ScaleX(30);
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new AutoCompleteMatchingMode MatchingMode
		{
			get
			{
				return AutoCompleteMatchingMode.MatchStartWith;
			}
			set
			{
				throw new NotSupportedException(SR.GetString("GcPostal.Exception.NotSupportMatchingMode", "GcPostal", "AutoComplete.MatchingMode"));
			}
		}

	}

	internal class AddressInfoFormatter : IAddressInfoFormatter
	{
		/// <summary>
		/// The comma is written literally here, so AdditionalAddressSeparator has no effect on this
		/// formatter's output.
		/// </summary>
		string IAddressInfoFormatter.Format(AddressInfo arg)
		{
			// A null entry formats to an empty string rather than throwing.
			if (arg == null)
			{
				return string.Empty;
			}
			string result = string.Empty;
			CompanyAddressInfo companyAddressInfo = arg as CompanyAddressInfo;
			if (companyAddressInfo == null)
			{
				// Plain addresses become four comma-joined fields. Empty fields leave adjacent or
				// trailing commas, which TrimCommas is left to tidy.
				result = string.Format("{0},{1},{2},{3}", arg.Prefecture, arg.City, arg.Town, arg.Area);
			}
			else
			{
				// A company entry puts the company name before the same four address fields,
				// giving five comma-joined parts.
				result = string.Format("{0},{1},{2},{3},{4}", companyAddressInfo.CompanyName, companyAddressInfo.Prefecture, companyAddressInfo.City, companyAddressInfo.Town, companyAddressInfo.Area);
			}
			return AddressInfo.TrimCommas(result);
		}
	}
}
