using GrapeCity.QuaveRen.Licensing;
using System.ComponentModel;

namespace GrapeCity.Licenses.Web
{
    /// <summary>
    /// Web アプリケーションで QuaveRen デザイナをライセンスします。
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class QuaveRenWebDesignerLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// 指定されたモードで、コンポーネントのライセンスを取得します。
        /// </summary>
        /// <param name="context">ライセンスを取得するための型依存のコンテキスト情報を格納している LicenseContext。</param>
        /// <param name="type">ライセンスが要求された型。</param>
        /// <param name="instance">グラフィカルな表示を行うオブジェクト</param>
        /// <param name="allowExceptions">例外を throw するかどうかを示します。</param>
        /// <returns>型の情報が含まれる LicenseManager。</returns>
        public override License GetLicense(LicenseContext context, System.Type type, object instance, bool allowExceptions)
        {
            // A new provider is built on every call, so no state is kept between checks. Failures
            // surface as a LicenseException from WebFormLicenseProvider.OnError.
            return (new WebFormLicenseProvider(Features.WebDesigner))
                .GetLicense(context, type, instance, allowExceptions);
        }

        /// <summary>
        /// ライセンスが利用可能かどうかをチェックします。
        /// </summary>
        public static bool IsLicensed(License license)
        {
            // Only the WebDesigner feature is checked; a WinDesigner license alone does not pass
            // this check.
            return license.IsLicensed(Features.WebDesigner);
        }
    }
}
