/*
 * Base license provider that supplies a fixed product description and an about box for the
 * providers built on it. It creates a new ProductInfo from two numeric IDs, a GUID string and
 * three LicenseResource URLs each time it is read.
 */
using System;

using SmartAssembly.Attributes;

namespace GrapeCity.Licenses
{
	/// <summary>
	/// QuaveRen のコンポーネントのライセンスプロバイダの基礎です。
	/// </summary>
	abstract class AR7BaseLicenseProvider : PowerToolsLicenseProvider
	{

		#region "メソッド"

		#region "Overrides メソッド"

		[DoNotObfuscate]
		internal override void ShowAboutBox(Type componentType)
		{
			SplashForm frmSplash = new SplashForm();
			try{
				// ShowDialog blocks until the splash form closes. Dispose is reached only when
				// ShowDialog returns normally, and any exception is discarded so the caller
				// carries on.
				frmSplash.ShowDialog();
				frmSplash.Dispose();
			}catch(Exception){}
		}

		/// <summary>
		/// QuaveRen のコンポーネントに対する製品情報を取得します。
		/// </summary>
		internal override ProductInfo DefaultProductInfo{
			get{
				return new ProductInfo(
					5, 76, "7C6A0A14-D97D-42B0-8C6E-F70E6A377670",
					LicenseResource.GetQuaveRenFAQUrl(), LicenseResource.GetQuaveRenActivationUrl(), LicenseResource.GetQuaveRenShopUrl());
			}
		}
		#endregion

		#endregion

		#region "コンストラクタ"
		/// <summary>
		/// QuaveRen のコンポーネントライセンスのプロバイダー抽象クラスのインスタンスを初期化します。
		/// </summary>
		protected AR7BaseLicenseProvider() : base(){}
		#endregion

	}

}
