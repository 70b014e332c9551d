using System;
using System.ComponentModel;
using System.Reflection;

namespace GrapeCity.Licenses
{
    /// <summary>
    /// QuaveRen 7 エンジン 用のライセンスプロバイダ クラスです。
    /// </summary>
    internal class AR7EngineLicenseProvider : AR7BaseLicenseProvider
    {
        /// <summary>
        /// プロフェッショナル製品かどうかを示す値を、常に false で返します。
        /// </summary>
        internal override bool ProfessionalComponent
        {
            // This engine provider is never treated as the professional edition, whatever license
            // is found.
            get
            {
                return false;
            }
        }

        /// <summary>
        /// ダイアログを表示しません。
        /// </summary>
        /// <param name="componentType">コンポーネントの型を格納している <see cref="T:System.Type"/></param>
        /// <param name="product">ライセンス情報</param>
        /// <param name="license">ライセンスを格納する<see cref="License"/></param>
        /// <param name="instance">インスタンス</param>
        internal override void ShowDesignTimeLicenseDialog(Type componentType, ProductInfo product, PowerToolsLicense license, object instance)
        {
        }

        /// <summary>
        /// ダイアログを表示しません。
        /// </summary>
        /// <param name="componentType">コンポーネントの型を格納している <see cref="T:System.Type"/></param>
        /// <param name="license">ライセンスを格納する <see cref="License"/></param>
        /// <param name="licenseLocation">ライセンスファイルの場所</param>
        /// <param name="instance">インスタンス</param>
        internal override void ShowRunTimeLicenseDialog(Type componentType, PowerToolsLicense license, Assembly licenseLocation, object instance)
        {
        }

        /// <summary>
        /// AppTools ライセンスモードでない場合のみ、基本クラスの終了処理を行います。
        /// </summary>
        /// <param name="actualUsageMode">他のコンポーネントから、デザイナホストプロパティの 'LicenseUsageMode' を呼び出した結果得られた値</param>
        /// <param name="componentType">コンポーネントの型を格納している <see cref="Type"/></param>
        /// <param name="license">ライセンスを格納する <see cref="License"/></param>
        internal override void EndApplication(
          LicenseUsageMode actualUsageMode,
          Type componentType,
          PowerToolsLicense license)
        {
            // In AppTools licensing mode this returns early, so the base shutdown is skipped and
            // the host keeps running.
            if (PowerToolsLicenseProvider.IsAppToolsLicensingMode)
                return;
            // Outside AppTools mode, the base class decides whether the application ends.
            base.EndApplication(actualUsageMode, componentType, license);
        }

        /// <summary>
        /// AppTools ライセンスモードでない場合のみ、基本クラスのエラー処理を行います。
        /// </summary>
        /// <param name="actualUsageMode">他のコンポーネントから、デザイナホストプロパティの 'LicenseUsageMode' を呼び出した結果得られた値</param>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="type">The <see cref="Type"/> contains a component type.</param>
        internal override void OnError(LicenseUsageMode actualUsageMode, int errorCode, Type type)
        {
            // Same rule as EndApplication: in AppTools mode errors are not passed to the base
            // handler.
            if (PowerToolsLicenseProvider.IsAppToolsLicensingMode)
                return;
            base.OnError(actualUsageMode, errorCode, type);
        }

        /// <summary>
        /// 現在のアプリケーションで、最適なランタイムライセンスを取得します。ランタイムライセンスが存在しない場合は、Web.config、保存済みライセンス、デザインタイムライセンスの順に取得を試みます。
        /// </summary>
        /// <param name="context">有効な LicenseContext</param>
        /// <param name="componentType">動的コンポーネントの型</param>
        /// <param name="license">ライセンスを格納する <see cref="License"/></param>
        /// <param name="licenseLocation">ライセンスファイルの場所</param>
        /// <returns>0：ライセンス取得を示す／それ以外：基本クラスの取得結果</returns>
        internal override int GetRunTimeLicense(
          LicenseContext context,
          Type componentType,
          out PowerToolsLicense license,
          out Assembly licenseLocation)
        {
            // The base lookup runs first, and its result code is kept. If every fallback below
            // also finds nothing, that same code is returned.
            int runTimeLicense = base.GetRunTimeLicense(context, componentType, out license, out licenseLocation);
            // A non-null license is what counts as success here, not the returned code.
            if (license != null)
                return runTimeLicense;
            // The first fallback is a license from Web.config. Finding one there returns 0,
            // whatever code the base lookup gave.
            license = PowerToolsLicenseProvider.GetLicenseFromWebConfig();
            if (license != null)
                return 0;
            // The second fallback is a saved license. This may also set licenseLocation.
            GetSavedLicenseWithAssert(context, componentType, out license, out licenseLocation);
            if (license != null)
                return 0;
            ProductInfo product;
            // The last fallback accepts a design-time license as a runtime one. The product info
            // it returns is not used.
            base.GetDesignTimeLicense(context, componentType, out product, out license);
            if (license != null)
                return 0;
            // No source gave a license, so the caller sees the original base result with license
            // still null.
            return runTimeLicense;
        }

        public AR7EngineLicenseProvider()
        {
        }
    }
}
