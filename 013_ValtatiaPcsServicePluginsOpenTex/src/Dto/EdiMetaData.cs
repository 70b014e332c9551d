/*
 * Groups the local EDI address and sender ABN with three company lookups keyed by EDI address,
 * name and vendor number. The values are set once through the full constructor, while the
 * parameterless one leaves every property null. All properties are get-only and virtual.
 */
using System.Collections.Generic;
using Valtatia.PcsServicePlugins.OpenText.Database.SMS;

namespace Valtatia.PcsServicePlugins.OpenText.Dto
{
    public class EdiMetaData
    {
        public EdiMetaData()
        {
        }

        /// <summary>
        /// The dictionaries are stored as given, not copied, so later changes to them by the caller
        /// show through these properties.
        /// </summary>
        public EdiMetaData(string ediAddress, string senderAbn, Dictionary<string, DbSmsCompany.CompanyDetails> companiesByEdiAddress, Dictionary<string, DbSmsCompany.CompanyDetails> companiesByName, Dictionary<string, DbSmsCompany.CompanyDetails> companiesByVendorNo)
        {
            EdiAddress = ediAddress;
            SenderAbn = senderAbn;
            CompaniesByEdiAddress = companiesByEdiAddress;
            CompaniesByName = companiesByName;
            CompaniesByVendorNo = companiesByVendorNo;
        }

        public virtual string EdiAddress { get; }
        public virtual string SenderAbn { get; }
        public virtual Dictionary<string, DbSmsCompany.CompanyDetails> CompaniesByEdiAddress { get; }
        public virtual Dictionary<string, DbSmsCompany.CompanyDetails> CompaniesByName { get; }
        public virtual Dictionary<string, DbSmsCompany.CompanyDetails> CompaniesByVendorNo { get; }
    }
}
