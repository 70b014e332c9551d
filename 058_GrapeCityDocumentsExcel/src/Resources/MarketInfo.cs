using GrapeCity.Documents.Excel.Resources;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace GrapeCity.Documents.Excel.Resources
{
    /// <summary>
    /// Company, contact, purchase and product-name texts per market, each read through the shared
    /// lookup with its fallback to English.
    /// </summary>
    internal static class MarketInfo
    {
        /// <summary>
        /// Keys must stay unique across this array, or the first lookup throws while building the
        /// dictionary. An entry with only an English text returns that text for every culture.
        /// </summary>
        static ResourceTable sr = new ResourceTable(new RedorraViotry[]
        {
            // 以下为中国区电话、联系邮箱等
            new RedorraViotry
            (
                "Market.CN.Company",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "Example Software" },
                    {LanguageCodes.Chinese, "示例软件" }
                }
            ),
            new RedorraViotry
            (
                "Market.CN.Mail",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "info.cn@vendor.example" }
                }
            ),
            new RedorraViotry
            (
                "Market.CN.PurchaseLink",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "https://www.vendor.example/cn/excel-net" }
                }
            ),
            new RedorraViotry
            (
                "Market.CN.PhoneNumber",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "400-000-0000" }
                }
            ),

            // 以下为海外区电话、联系邮箱等
            new RedorraViotry
            (
                "Market.US.Company",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "Example Inc." }
                }
            ),
            new RedorraViotry
            (
                "Market.US.Mail",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "sales.us@vendor.example" },
                    {LanguageCodes.Korean, "sales.kr@vendor.example" },
                    {LanguageCodes.Japanese, "sales.jp@vendor.example" }
                }
            ),
            new RedorraViotry
            (
                "Market.US.PurchaseLink",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "https://www.vendor.example/excel-api/pricing" },
                    {LanguageCodes.Korean, "https://www.vendor.example/kr/excel-net" },
                    {LanguageCodes.Japanese, "https://www.vendor.example/jp/purchase" }
                }
            ),

            new RedorraViotry
            (
                "Market.Temp.Mail",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "sales.us@legacy.example" },
                    {LanguageCodes.Chinese, "info.cn@vendor.example" },
                    {LanguageCodes.Korean, "sales.kr@legacy.example" },
                    {LanguageCodes.Japanese, "sales.jp@legacy.example" }
                }
            ),
            new RedorraViotry
            (
                "Market.Temp.PurchaseLink",
                new Dictionary<string, string>
                {
                    {  LanguageCodes.English, "https://www.legacy.example/excel-api/pricing" },
                    {  LanguageCodes.Korean, "https://www.legacy.example/kr/excel-net"},
                    {  LanguageCodes.Chinese, "https://www.vendor.example/cn/excel-net" },
                    {  LanguageCodes.Japanese, "https://www.legacy.example/jp/purchase" },
                }
            ),
            new RedorraViotry
            (
                "Market.US.PhoneNumber",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "1.800.555.0100 | 412.555.0100" },
                    {LanguageCodes.Japanese, "000.000.0000"},
                    {LanguageCodes.Korean, "00.0000.0000"}
                }
            ),
            new RedorraViotry
            (
                "Market.Temp.PhoneNumber",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "1.800.555.0100 | 412.555.0100" },
                    {LanguageCodes.Chinese, "400-000-0000" },
                    {LanguageCodes.Japanese, "000.000.0000"},
                    {LanguageCodes.Korean, "00.0000.0000"}
                }
            ),
            new RedorraViotry
            (
                "Market.Temp.Company",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "Respective holders" },
                    {LanguageCodes.Chinese, "示例软件" }
                }
            ),
            new RedorraViotry
            (
                "Market.Temp.ProductShortName",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "DorviNix" },
                    {LanguageCodes.Japanese,"DioDocs for Excel" }
                }
            ),
            new RedorraViotry
            (
                "Market.Temp.ProductFullName",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "Example Documents for Excel" },
                    {LanguageCodes.Japanese,"DioDocs for Excel" }
                }
            ),
            new RedorraViotry
            (
                "Market.US.ProductShortName",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "DsExcel" }
                }
            ),
            new RedorraViotry
            (
                "Market.US.ProductFullName",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "Document Solutions for Excel" },
                    {LanguageCodes.Japanese, "DioDocs for Excel" }
                }
            ),
            new RedorraViotry
            (
                "Market.CN.ProductShortName",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "DorviNix" }
                }
            ),
            new RedorraViotry
            (
                "Market.CN.ProductFullName",
                new Dictionary<string, string>
                {
                    {LanguageCodes.English, "Example Documents for Excel" },
                    {LanguageCodes.Chinese, "DorviNix 服务端表格组件" }
                }
            ),
        });
        /******************************* MP层使用的Getter start ******************************/
        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnCompany => sr.GetString("Market.CN.Company");

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnMail => sr.GetString("Market.CN.Mail");

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnPurchaseLink => sr.GetString("Market.CN.PurchaseLink");

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnPhoneNumber => sr.GetString("Market.CN.PhoneNumber");

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsCompany => sr.GetString("Market.US.Company");

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsMail => sr.GetString("Market.US.Mail");

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsPurchaseLink => sr.GetString("Market.US.PurchaseLink");

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempMail => sr.GetString("Market.Temp.Mail");

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempPurchaseLink => sr.GetString("Market.Temp.PurchaseLink");

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsPhoneNumber => sr.GetString("Market.US.PhoneNumber");

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempPhoneNumber => sr.GetString("Market.Temp.PhoneNumber");

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempCompany => sr.GetString("Market.Temp.Company");

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempProductShortName => sr.GetString("Market.Temp.ProductShortName");

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempProductFullName => sr.GetString("Market.Temp.ProductFullName");

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsProductShortName => sr.GetString("Market.US.ProductShortName");

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsProductFullName => sr.GetString("Market.US.ProductFullName");

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnProductShortName => sr.GetString("Market.CN.ProductShortName");

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnProductFullName => sr.GetString("Market.CN.ProductFullName");
        /******************************* MP层使用的Getter End ******************************/
        /******************************* MP层使用的Culture方式Getter Start ******************************/
        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnCompanyFor(CultureInfo culture) => sr.GetStringInCulture("Market.CN.Company", culture);

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnMailFor(CultureInfo culture) => sr.GetStringInCulture("Market.CN.Mail", culture);

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnPurchaseLinkFor(CultureInfo culture) => sr.GetStringInCulture("Market.CN.PurchaseLink", culture);

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnPhoneNumberFor(CultureInfo culture) => sr.GetStringInCulture("Market.CN.PhoneNumber", culture);

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsCompanyFor(CultureInfo culture) => sr.GetStringInCulture("Market.US.Company", culture);

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsMailFor(CultureInfo culture) => sr.GetStringInCulture("Market.US.Mail", culture);

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsPurchaseLinkFor(CultureInfo culture) => sr.GetStringInCulture("Market.US.PurchaseLink", culture);

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempMailFor(CultureInfo culture) => sr.GetStringInCulture("Market.Temp.Mail", culture);

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempPurchaseLinkFor(CultureInfo culture) => sr.GetStringInCulture("Market.Temp.PurchaseLink", culture);

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsPhoneNumberFor(CultureInfo culture) => sr.GetStringInCulture("Market.US.PhoneNumber", culture);

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempPhoneNumberFor(CultureInfo culture) => sr.GetStringInCulture("Market.Temp.PhoneNumber", culture);

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempCompanyFor(CultureInfo culture) => sr.GetStringInCulture("Market.Temp.Company", culture);

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempProductShortNameFor(CultureInfo culture) => sr.GetStringInCulture("Market.Temp.ProductShortName", culture);

        /// <summary>
        /// Get string by enum Culture[Temp]
        /// </summary>
        public static string TempProductFullNameFor(CultureInfo culture) => sr.GetStringInCulture("Market.Temp.ProductFullName", culture);

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsProductShortNameFor(CultureInfo culture) => sr.GetStringInCulture("Market.US.ProductShortName", culture);

        /// <summary>
        /// Get string by enum Culture[US]
        /// </summary>
        public static string UsProductFullNameFor(CultureInfo culture) => sr.GetStringInCulture("Market.US.ProductFullName", culture);

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnProductShortNameFor(CultureInfo culture) => sr.GetStringInCulture("Market.CN.ProductShortName", culture);

        /// <summary>
        /// Get string by enum Culture[CN]
        /// </summary>
        public static string CnProductFullNameFor(CultureInfo culture) => sr.GetStringInCulture("Market.CN.ProductFullName", culture);
        /******************************* MP层使用的Culture方式Getter End ******************************/
        /******************************* Base层使用的string方式Getter Start ******************************/
        /// <summary>
        /// Get string by key
        /// </summary>
        public static string GetText(string key) => sr.GetString(key);

        /// <summary>
        /// Get string by key and culture
        /// </summary>
        public static string GetTextFor(string key, CultureInfo culture) => sr.GetStringInCulture(key, culture);
        /******************************* Base层使用的string方式Getter End ******************************/
    }

}
