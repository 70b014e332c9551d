/*
 * Provides the shared base for these license providers. Each read of DefaultProductInfo builds a
 * new ProductInfo from two fixed numbers, a GUID string and three URLs taken from LicenseResource.
 * ShowAboutBox opens a SplashForm modally.
 */
using System;
using SmartAssembly.Attributes;

namespace GrapeCity.Licenses
{
    /// <summary>
    /// QuaveRen 7 ライセンスプロバイダのベースクラスです。
    /// </summary>
    internal abstract class AR7BaseLicenseProvider : PowerToolsLicenseProvider
    {
        /// <summary>
        /// QuaveRen 用のライセンス情報です。
        /// </summary>
        internal override ProductInfo DefaultProductInfo =>
            new ProductInfo(5, 76, "7C6A0A14-D97D-42B0-8C6E-F70E6A377670",
                LicenseResource.GetQuaveRenFAQUrl(),
                LicenseResource.GetQuaveRenActivationUrl(),
                LicenseResource.GetQuaveRenShopUrl());

        /// <summary>
        /// QuaveRen 用のスプラッシュフォームを表示します。
        /// </summary>
        /// <param name="componentType">コンポーネントの型を格納している <see cref="T:System.Type"/></param>
        [DoNotObfuscate]
        internal override void ShowAboutBox(Type componentType)
        {
            SplashForm splashForm = new SplashForm();
            // ShowDialog blocks until the form closes, and only then is the form disposed. Any
            // exception from either call is caught and dropped, so failures while showing the
            // dialog never reach the caller.
            try
            {
                splashForm.ShowDialog();
                splashForm.Dispose();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// QuaveRen 7 ライセンスプロバイダのベースクラスのコンストラクタです。
        /// </summary>
        protected AR7BaseLicenseProvider()
        {
        }
    }
}
