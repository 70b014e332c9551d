/*
 * Abstract base for the Win license providers: it supplies the product record used for license
 * checks and shows SplashForm as the about box.
 */
using System;
using System.Security.Permissions;

namespace GrapeCity.Licenses
{
	internal abstract class AR7BaseLicenseProvider : PowerToolsLicenseProvider
	{
		/// <summary>
		/// 製品情報を取得します。
		/// </summary>
		internal override ProductInfo DefaultProductInfo
		{
			get
			{
				// A new record is built on each read, filling the vendor and package slots and the
				// links from LicenseResource.
				return new ProductInfo(5, 63, "FECEF2CA-7CEB-4C5C-99B6-2F55283FD3F6", LicenseResource.GetQuaveRenFAQUrl(), LicenseResource.GetQuaveRenActivationUrl(), LicenseResource.GetQuaveRenShopUrl());
			}
		}

		/// <summary>
		/// 製品のversion情報ダイアログを表示します。
		/// </summary>
		/// <param name="componentType">登録されているコンポーネントの型</param>
		[SmartAssembly.Attributes.DoNotObfuscateAttribute]
		internal override void ShowAboutBox(Type componentType)
		{
			SplashForm box = new SplashForm();
			try
			{
				// Any exception while showing the dialog is swallowed.
				box.ShowDialog();
				box.Dispose();
			}
			catch (Exception)
			{
			}
		}
	}
}
