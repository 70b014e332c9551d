/*
 * Abstract source of market-specific texts (company, mail, purchase link, phone and product names)
 * and of extra locale names. Current is set once by the static constructor to a TempMarketInfo and
 * has only a private setter, so the CN and US variants are not selected anywhere here. Each text
 * is a fixed dotted string such as "Market.Temp.Company". TempMarketInfo overrides every member it
 * inherits from UsMarketInfo.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal abstract class MarketInfo
    {
        private static MarketInfo current;

        public abstract string Company { get; }
        public abstract string Mail { get; }
        public abstract string PurchaseLink { get; }
        public abstract string PhoneNumber { get; }
        public abstract string ProductShortName { get; }
        public abstract string ProductFullName { get; }
        public abstract void FillLocales(IList<string> locales);

        /// <summary>
        /// Only the static constructor assigns this, so reads see the TempMarketInfo instance.
        /// </summary>
        public static MarketInfo Current { get=>current; private set=>current=value; }

        static MarketInfo()
        {
            Current = new TempMarketInfo();
        }

        private sealed class CnMarketInfo : MarketInfo
        {
            public override string Company => "Market.CN.Company";
            public override string Mail => "Market.CN.Mail";
            public override string PurchaseLink => "Market.CN.PurchaseLink";
            public override string PhoneNumber => "Market.CN.PhoneNumber";
            public override string ProductShortName => "Market.CN.ProductShortName";
            public override string ProductFullName => "Market.CN.ProductFullName";
            /// <summary>
            /// Appends four locale names to the caller's list without clearing it first; the list
            /// must be non-null and writable.
            /// </summary>
            public override void FillLocales(IList<string> locales)
            {
                locales.Add("ja");
                locales.Add("ja-JP");
                locales.Add("ko");
                locales.Add("ko-KR");
            }
        }
        private class UsMarketInfo : MarketInfo
        {
            public override string Company => "Market.US.Company";
            public override string Mail => "Market.US.Mail";
            public override string PurchaseLink => "Market.US.PurchaseLink";
            public override string PhoneNumber => "Market.US.PhoneNumber";
            public override string ProductShortName => "Market.US.ProductShortName";
            public override string ProductFullName => "Market.US.ProductFullName";
            /// <summary>
            /// Appends two locale names and leaves existing entries in place.
            /// </summary>
            public override void FillLocales(IList<string> locales)
            {
                locales.Add("zh");
                locales.Add("zh-CN");
            }
        }
        /// <summary>
        /// Derives from UsMarketInfo but overrides every member, so no US text reaches callers
        /// through it.
        /// </summary>
        private sealed class TempMarketInfo : UsMarketInfo
        {
            public override string Company => "Market.Temp.Company";
            public override string ProductFullName => "Market.Temp.ProductFullName";
            public override string ProductShortName => "Market.Temp.ProductShortName";
            public override string Mail => "Market.Temp.Mail";
            public override string PurchaseLink => "Market.Temp.PurchaseLink";
            public override string PhoneNumber => "Market.Temp.PhoneNumber";
            /// <summary>
            /// Adds nothing, so the caller's list comes back unchanged.
            /// </summary>
            public override void FillLocales(IList<string> locales) { }
        }
    }
}
